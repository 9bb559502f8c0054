/*
 * Exercises the logical-tool graph and the tools around it as xunit facts. It covers AND, OR and
 * NOT gates, output and image-saving tools, a view that records its callbacks, the singleton
 * mediator, ROI masks and zoom mapping, and barcode renaming. Each fact builds fresh objects and
 * hooks events with lambdas that record what fired. It then drives the object through
 * ParamChanged, AddInput/RemoveInput or property setters and asserts both the resulting state and
 * the recorded events. Inputs and modes are picked from their allowed pools by ToolName strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VisionToolLibrary5;
using VisionToolLibrary5.LogicalTools;
using Xunit;

public class VisionToolLibrary5Tests
{
    /// <summary>
    /// Every tool gets its own ROI(true) and a name; that name is the key that ParamChanged strings
    /// and AddInput/RemoveInput look up.
    /// </summary>
    private static BrightnessTool NewTool(string name)
    {
        BrightnessTool tool = new BrightnessTool();
        tool.ToolRoi = new ROI(true);
        tool.ToolName = name;
        return tool;
    }

    [Fact]
    public void LogicGraphTracksInputsLevelConnectionAndResult()
    {
        BrightnessTool a = NewTool("A"), b = NewTool("B");
        LogicalAND and = new LogicalAND();
        // ADD_INPUT and REMOVE_INPUT strings are resolved against this pool, so only "A" and "B"
        // can be added.
        and.AllowedInputs = new ArrayList { a, b };
        List<LogicalToolAction> actions = new List<LogicalToolAction>();
        List<int> events = new List<int>();
        int results = 0;
        and.InputChanged += (tool, input, action) => actions.Add(action);
        and.ToolEvent += (sender, args) => events.Add(args.valueType);
        and.ResultChanged += () => results++;

        // With one input the AND is not yet Connected; the second input connects it and sets Level
        // to 1.
        and.ParamChanged(null, new ParamEventArgs((int)PARAM_TYPE.ADD_INPUT, "A"));
        Assert.False(and.Connected);
        and.ParamChanged(null, new ParamEventArgs((int)PARAM_TYPE.ADD_INPUT, "B"));
        Assert.Equal(1, and.Level);
        Assert.True(and.Connected);
        // Adding "A" again returns false, so a duplicate never enters the input list.
        Assert.False(and.AddInput("A"));

        and.ParamChanged(null, new ParamEventArgs((int)PARAM_TYPE.REMOVE_INPUT, "B"));
        Assert.False(and.Connected);
        Assert.Equal(new[] { LogicalToolAction.InputAdded, LogicalToolAction.InputAdded, LogicalToolAction.InputRemoved }, actions.ToArray());
        // Adds and removes alike raised a ToolEvent with valueType 50, one per change, three in
        // all.
        Assert.Equal(new[] { 50, 50, 50 }, events);

        // The counter is reset so that only the IntResult assignment below is counted.
        results = 0;
        // IntResult 3 maps to Result false and fires ResultChanged exactly once.
        and.IntResult = 3;
        Assert.False(and.Result);
        Assert.Equal(1, results);
        // After "B" was removed, only "A" still counts as an input.
        Assert.True(and.IsMyInput(a) && !and.IsMyInput(b));
    }

    /// <summary>
    /// Overrides the four update hooks so a test can check which of them a tool calls, and in what
    /// order.
    /// </summary>
    private class RecordingView : ParamView
    {
        public readonly List<string> Calls = new List<string>();
        public override void UpdateName() { Calls.Add("name"); }
        public override void UpdatePreRunModeFlag() { Calls.Add("mode"); }
        public override void UpdateResult() { Calls.Add("result"); }
        public override void UpdateCulture() { Calls.Add("culture"); }
    }

    [Fact]
    public void ToolAndViewTalkThroughTheirCodes()
    {
        RecordingView view = new RecordingView();
        IntPtr handle = view.Handle;
        LogicalOR or = new LogicalOR();
        or.SetView(view, 0);
        // Drops whatever SetView itself triggered, so only the four setters below are counted.
        view.Calls.Clear();

        or.ToolName = "X";
        or.PreRunMode = 0;
        or.Result = true;
        or.Culture = System.Globalization.CultureInfo.InvariantCulture;
        // Each setter triggers exactly one matching view hook, in the same order the properties
        // were set.
        Assert.Equal(new[] { "name", "mode", "result", "culture" }, view.Calls.ToArray());

        string oldName = null;
        or.ToolEvent += (sender, args) => oldName = (string)args.value;
        // A rename raised from the view flows back into the tool, and the ToolEvent carries the
        // previous name "X".
        view.ActivateParamEvent(new ParamEventArgs((int)PARAM_TYPE.TOOL_NAME_CHANGED, "Y"));
        Assert.Equal("Y", or.ToolName);
        Assert.Equal("X", oldName);
    }

    [Fact]
    public void OutputTakesAModeAsInputAndMapsItsResult()
    {
        LogicalOutputMode toggle = new LogicalOutputMode(OUTPUT_MODES.TOGGLE);
        LogicalOutputMode busy = new LogicalOutputMode(OUTPUT_MODES.BUSY_RDY);
        LogicalOutput output = new LogicalOutput();
        // Mode is set before AllowedModes, and assigning the pool then puts the matching BUSY_RDY
        // mode into Inputs[0], named "BUSYREADY".
        output.Mode = OUTPUT_MODES.BUSY_READY;
        output.AllowedModes = new ArrayList { toggle, busy };
        Assert.Same(busy, output.Inputs[0]);
        Assert.Equal("BUSYREADY", busy.ToolName);

        LogicalTool changed = null;
        output.ModeChanged += (tool, mode, action) => changed = mode;
        // "TOGGLE" is found by name among AllowedModes and reported through ModeChanged.
        Assert.True(output.AddInput("TOGGLE"));
        Assert.Same(toggle, changed);
        Assert.True(output.RemoveInput("BUSYREADY"));
        // Inputs ends empty even though TOGGLE was added, as asserted here.
        Assert.Empty(output.Inputs);

        // Results map as 1 to true and 0 to false.
        output.IntResult = 1;
        Assert.True(output.Result);
        output.IntResult = 0;
        Assert.False(output.Result);
    }

    [Fact]
    public void ImageSavingSwitchesModeByName()
    {
        LogicalImgSaving saving = new LogicalImgSaving();
        LogicalOutputMode error = new LogicalOutputMode(OUTPUT_MODES.ERROR);
        saving.AllowedModes = new ArrayList { error };
        saving.AllowedInputs = new ArrayList { NewTool("T") };
        LogicalTool changed = null;
        int imgSavingEvents = 0;
        saving.ModeChanged += (tool, mode, action) => changed = mode;
        saving.ToolEvent += (sender, args) => { if (args.valueType == (int)ToolEventType.ImgSaving) imgSavingEvents++; };

        // INPUT_ADDED with a mode name switches the mode instead of adding an input, so only the
        // later tool name lands in Inputs.
        saving.ParamChanged(null, new ParamEventArgs((int)LogicalParamChange.INPUT_ADDED, "ERROR"));
        Assert.Same(error, changed);
        saving.ParamChanged(null, new ParamEventArgs((int)LogicalParamChange.INPUT_ADDED, "T"));
        Assert.Single(saving.Inputs);
        // Each of the two changes raised one ImgSaving event.
        Assert.Equal(2, imgSavingEvents);
    }

    [Fact]
    public void MediatorRegistersImagePanelToolsOnce()
    {
        // Instance is process-wide, so handlers are removed in finally and every entry added here
        // is taken out again.
        ToolContainerAndLogicalToolContainerMediator mediator = ToolContainerAndLogicalToolContainerMediator.Instance;
        BrightnessTool tool = NewTool("M");
        int added = 0, removed = 0;
        ToolContainerAndLogicalToolContainerMediator.OnToolAddedOnImagePanel onAdded = t => { if (t == tool) added++; };
        ToolContainerAndLogicalToolContainerMediator.OnToolRemovedOnImagePanel onRemoved = t => { if (t == tool) removed++; };
        mediator.ToolAddedOnImagePanel += onAdded;
        mediator.ToolRemovedOnImagePanel += onRemoved;
        try
        {
            mediator.AddImagePanelROITool(tool);
            // The second registration is ignored; the list is keyed by LogicalToolGraphicID and
            // onAdded runs once.
            mediator.AddImagePanelROITool(tool);
            Assert.Same(tool, mediator.ImagePanelRoiElementList[tool.LogicalToolGraphicID]);
            // A rename onto an ID already registered keeps both tools.
            mediator.ImagePanelRoiElementList["OTHER"] = tool;
            mediator.RenameImagePanelROITool("OTHER", tool.LogicalToolGraphicID);
            // Clears the extra entry by hand so the shared list is left as it started.
            Assert.True(mediator.ImagePanelRoiElementList.Remove("OTHER"));
            mediator.RemoveImagePanelROITool(tool);
            // A second removal is a no-op, so onRemoved also fires only once.
            mediator.RemoveImagePanelROITool(tool);
            Assert.Equal(1, added);
            Assert.Equal(1, removed);
            Assert.Same(mediator, ToolContainerAndLogicalToolContainerMediator.Instance);
        }
        finally
        {
            mediator.ToolAddedOnImagePanel -= onAdded;
            mediator.ToolRemovedOnImagePanel -= onRemoved;
        }
    }

    [Fact]
    public void RemovingAnInputMatchesItByName()
    {
        BrightnessTool input = NewTool("IN");
        LogicalNOT not = new LogicalNOT();
        not.AddInput(input);
        bool removedEvent = false;
        not.InputChanged += (tool, changed, action) => removedEvent = action == LogicalToolAction.InputRemoved;

        // A different BrightnessTool with the same name removes the input, showing that matching
        // goes by name, not reference.
        Assert.True(not.RemoveInput(NewTool("IN")));
        Assert.Empty(not.Inputs);
        Assert.True(removedEvent);
        Assert.False(not.Connected);
    }

    [Fact]
    public void CircleMaskFollowsAFlatRegion()
    {
        BrightnessTool tool = NewTool("C");
        // The mask is indexed [width, height] = [10, 6], so (5,3) is the centre and lies inside
        // the ellipse, while corner (0,0) lies outside.
        ROI roi = new ROI(true) { Type = (int)RoiTypes.CIRCULAR, RifSize = new System.Drawing.Size(10, 6) };
        tool.ToolRoi = roi;
        byte[,] mask = tool.ToolMask;
        Assert.Equal(10, mask.GetLength(0));
        Assert.Equal(6, mask.GetLength(1));
        Assert.Equal(1, mask[5, 3]);
        Assert.Equal(0, mask[0, 0]);
    }

    [Fact]
    public void RegionFollowsTheToolAndZoom()
    {
        BrightnessTool tool = NewTool("R");
        tool.XRoi = 10;
        tool.YRoi = 20;
        // RoiPositionX changes only X, so (10,20) becomes (30,20).
        tool.ParamChanged(null, new ParamEventArgs((int)ParamEventType.RoiPositionX, 30));
        Assert.Equal(new System.Drawing.Point(30, 20), tool.ToolRoi.RifLocation);

        // At this zoom the current location is twice the reference location: (30,20) becomes
        // (60,40).
        tool.ToolRoi.changeAdorner(1);
        Assert.Equal(new System.Drawing.Point(60, 40), tool.ToolRoi.CurrentLocation);
        // Setting the current location maps back by halving, so (100,50) gives a reference
        // location of (50,25).
        tool.ToolRoi.CurrentLocation = new System.Drawing.Point(100, 50);
        Assert.Equal(new System.Drawing.Point(50, 25), tool.ToolRoi.RifLocation);
        Assert.StartsWith("R\nROI: \nX: 50  Y: 25", tool.GetInfo());

        // An external region assigned twice moves the tool once.
        ROI outer = new ROI(false);
        tool.ExternalToolRoi = outer;
        // Assigning the same outer ROI twice must not subscribe twice, so a single move raises one
        // ToolEvent.
        tool.ExternalToolRoi = outer;
        tool.PreRunMode = 1;
        int moves = 0;
        tool.ToolEvent += (sender, args) => moves++;
        outer.UpdateRoiPosition(new System.Windows.Point(4, 4));
        Assert.Equal(1, moves);
    }

    [Fact]
    public void BarcodeRenameTellsItsListeners()
    {
        BarcodeTool tool = new BarcodeTool();
        int results = 0;
        string oldName = null;
        tool.ResultChanged += () => results++;
        tool.ToolEvent += (sender, args) => oldName = (string)args.value;
        // The rename reports the default name "BarcodeTool" as the old value and fires
        // ResultChanged once.
        tool.ParamChanged(null, new ParamEventArgs((int)ParamEventType.ToolName, "CODE1"));
        Assert.Equal("CODE1", tool.ToolName);
        Assert.Equal("BarcodeTool", oldName);
        Assert.Equal(1, results);
    }
}
