/*
 * UI tests for the layout windows and controls. Each creates a window, subscribes to the event
 * through which it reports user actions, clicks named controls and checks the codes and values
 * raised. Click finds a control by name and invokes its PerformClick by reflection. Record hooks a
 * window's UserEvent whatever its delegate type and returns the live list of events. The
 * filmstrip, image panel, splitter and diagnostic view tests also check the state these controls
 * keep between events, including the shared mediator instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using InspManagerDLL;
using LayoutEFbis;
using VisionToolLibrary5;
using Xunit;

/// <summary>
/// Tests in this collection run one at a time and not alongside other collections, because they
/// show real forms and the image panel test uses the shared mediator Instance.
/// </summary>
[CollectionDefinition("LayoutWindows", DisableParallelization = true)]
public class LayoutWindowsCollection
{
}

[Collection("LayoutWindows")]
public class LayoutWindowsTests
{
    /// <summary>
    /// A fixed en-US culture keeps window texts and parsing the same on any machine.
    /// </summary>
    private static readonly CultureInfo English = CultureInfo.CreateSpecificCulture("en-US");

    private static void Click(Control root, string name)
    {
        // The search covers nested controls; the first match is used, and a missing name throws on
        // the index.
        Control control = root.Controls.Find(name, true)[0];
        // PerformClick is looked up by reflection because Control itself does not declare it,
        // while buttons and radio buttons do.
        control.GetType().GetMethod("PerformClick").Invoke(control, null);
    }

    private class Recorder
    {
        /// <summary>
        /// Events are kept in the order raised, so tests can index them by position.
        /// </summary>
        public readonly List<UserEventArgs> Events = new List<UserEventArgs>();
        /// <summary>
        /// The signature matches every window's UserEvent delegate, which lets CreateDelegate bind
        /// this one method to each of them.
        /// </summary>
        public void Add(object sender, UserEventArgs se) { Events.Add(se); }
    }

    // Records what a window raises through its UserEvent (each window has its own delegate type).
    private static List<UserEventArgs> Record(Form window)
    {
        System.Reflection.EventInfo userEvent = window.GetType().GetEvent("UserEvent");
        Recorder recorder = new Recorder();
        // The returned list is the recorder's own, so events raised later appear in it.
        userEvent.AddEventHandler(window, Delegate.CreateDelegate(userEvent.EventHandlerType, recorder, "Add"));
        return recorder.Events;
    }

    [Fact]
    public void DialogsAnswerWithTheCodesTheirHandlersSwitchOn()
    {
        string[] buttons = { "yesButton", "noButton", "cancelButton" };
        DialogResult[] results = { DialogResult.OK, DialogResult.OK, DialogResult.Cancel };
        // Yes, no and cancel raise actions 0, 1 and 2. Yes and no both close with OK, so only the
        // action tells them apart.
        for (int i = 0; i < 3; i++)
        {
            QuestionWindowVariableDim question = new QuestionWindowVariableDim(English, null);
            question.Message = "Save?";
            List<UserEventArgs> events = Record(question);
            question.Show();
            Click(question, buttons[i]);
            Assert.Equal(i, events[0]._action);
            Assert.Equal(results[i], question.DialogResult);
            question.Dispose();
        }

        XmlDocument settings = new XmlDocument();
        settings.LoadXml("<SensorSettings><Name>S1</Name><DHCP>OFF</DHCP></SensorSettings>");
        QuestionWindowUploadSettings upload = new QuestionWindowUploadSettings(English, null, settings);
        // NO_VISIBLE false must hide the no button once the window is shown.
        upload.NO_VISIBLE = false;
        ListView list = (ListView)upload.Controls.Find("settingsListView", true)[0];
        // Rows follow the settings' child elements in order, so DHCP, the second child, is row 1,
        // with its value OFF beside it.
        Assert.Equal("DHCP", list.Items[1].Text);
        Assert.Equal("OFF", list.Items[1].SubItems[1].Text);
        List<UserEventArgs> uploadEvents = Record(upload);
        upload.Show();
        Assert.False(upload.Controls.Find("noButton", true)[0].Visible);
        Click(upload, "yesButton");
        Assert.Equal(0, uploadEvents[0]._action);
        upload.Dispose();

        // The value passed to the constructor, 255, comes back as the event value when OK is
        // clicked.
        ModelWindowPRO model = new ModelWindowPRO(255, English, null);
        List<UserEventArgs> modelEvents = Record(model);
        model.Show();
        Click(model, "okButton");
        Click(model, "cancelButton");
        Assert.Equal(ModelWindowPRO.MODEL_SELECTED, modelEvents[0]._action);
        Assert.Equal(255, modelEvents[0]._value);
        Assert.Equal(ModelWindowPRO.CANCEL, modelEvents[1]._action);
        model.Dispose();

        StartupWindow startup = new StartupWindow(English, null);
        List<UserEventArgs> startupEvents = Record(startup);
        startup.Show();
        // The first OK, before an address is typed, asks to find sensors. With an address, OK asks
        // to connect and carries that address. After the offline option is chosen, it raises
        // OFFLINE.
        Click(startup, "okButton");
        startup.Controls.Find("ipTextBox", true)[0].Text = "127.0.0.1";
        Click(startup, "okButton");
        Click(startup, "offlineRadioButton");
        Click(startup, "okButton");
        Assert.Equal(new[] { StartupWindow.FIND_SENSORS, StartupWindow.CONNECT, StartupWindow.OFFLINE },
            startupEvents.ConvertAll(e => e._action).ToArray());
        Assert.Equal("127.0.0.1", startupEvents[1]._value);
        startup.Dispose();
    }

    [Fact]
    public void IPWorkerWindowRefusesAddressesASensorCannotTake()
    {
        IPWorkerWindow window = new IPWorkerWindow(English, null);
        List<UserEventArgs> events = Record(window);
        window.Show();
        // Each pair is an address and a mask. The first five break a rule and raise action 2:
        // first octet 0, host part all ones, loopback, an octet above 255, an all-ones mask. The
        // last is accepted with action 0.
        string[,] cases = { { "0.1.2.3", "255.255.255.0" }, { "10.0.0.255", "255.255.255.0" }, { "127.0.0.1", "255.255.255.0" },
            { "10.0.0.300", "255.255.255.0" }, { "10.0.0.7", "255.255.255.255" }, { "10.0.0.7", "255.255.255.0" } };
        for (int i = 0; i < cases.GetLength(0); i++)
        {
            window.IP = cases[i, 0];
            window.Mask = cases[i, 1];
            Click(window, "applyButton");
        }
        Assert.Equal(new[] { 2, 2, 2, 2, 2, 0 }, events.ConvertAll(e => e._action).ToArray());
        // A refusal carries the offending value: the address in the broadcast case, the mask in
        // the all-ones case.
        Assert.Equal("10.0.0.255", events[1]._value);
        Assert.Equal("255.255.255.255", events[4]._value);
        window.Dispose();
    }

    [Fact]
    public void FilmStripKeepsTheNewestImagesAndShowsTheOneBrowsed()
    {
        FilmStrip strip = new FilmStripContainer().FilmStrip;
        // A buffer of two means the third image pushes out the first.
        strip.BufferSize = 2;
        List<UserEventArgs> events = new List<UserEventArgs>();
        strip.UserEvent += (sender, se) => events.Add(se);
        Image first = new Bitmap(8, 6), second = new Bitmap(8, 6), third = new Bitmap(8, 6);

        strip.LoadImage(first);
        strip.LoadImage(second);
        strip.LoadImage(third);
        // Each load raises several events; the fifth recorded is the newest image being shown.
        Assert.Same(third, events[4]._value);
        Assert.True(strip.ShiftBEnabled && !strip.ShiftFEnabled);

        events.Clear();
        // A shift of 5 stops at the oldest image kept, here the second, and the backward button
        // then turns off.
        strip.ShiftBackward(5);
        Assert.Same(second, events[0]._value);
        Assert.Equal(FilmStrip.NAVIGATION, events[1]._action);
        Assert.False(strip.ShiftBEnabled);

        events.Clear();
        // A null image shows a black frame sized like the images loaded so far.
        strip.LoadImage(null);
        Assert.Equal(FilmStrip.SHOW_BLACK, events[0]._action);
        Assert.Equal(new Size(8, 6), ((Image)events[0]._value).Size);

        events.Clear();
        strip.Clear();
        Assert.True(strip.IsEmpty);
        Assert.Equal(FilmStrip.CLEARED, events[0]._action);

        events.Clear();
        strip.LoadImage(first);
        // Unloading after a load raises UNLOADED as the third event recorded since the list was
        // cleared.
        strip.UnloadImage();
        Assert.Equal(FilmStrip.UNLOADED, events[2]._action);
    }

    [Fact]
    public void ImagePanelMenuCopiesAToolAndPastes()
    {
        ToolContainer panel = new ToolContainer();
        BrightnessTool tool = new BrightnessTool();
        tool.ToolRoi = new ROI(true);
        tool.ToolName = "Brightness1";
        Tool copied = null;
        int pasted = 0;
        panel.ToolCopyFired += t => copied = t;
        panel.ToolPasteFired += () => pasted++;

        // Adding a tool to the menu also registers it in the mediator's list under its graphic id,
        // which the Same check reads back.
        panel.AddToolToMenu(tool);
        Assert.Same(tool, ToolContainerAndLogicalToolContainerMediator.Instance.ImagePanelRoiElementList[tool.LogicalToolGraphicID]);
        ToolStripMenuItem copy = (ToolStripMenuItem)panel.ContextMenuStrip.Items[0];
        // The first copy submenu entry reports its tool through ToolCopyFired; the second
        // top-level item raises ToolPasteFired.
        copy.DropDownItems[0].PerformClick();
        panel.ContextMenuStrip.Items[1].PerformClick();
        Assert.Same(tool, copied);
        Assert.Equal(1, pasted);

        // Removing the tool must clear both the menu entry and the mediator entry; otherwise the
        // shared Instance would still hold it for later tests.
        panel.RemoveToolToMenu(tool);
        Assert.Equal(0, copy.DropDownItems.Count);
        Assert.False(ToolContainerAndLogicalToolContainerMediator.Instance.ImagePanelRoiElementList.ContainsKey(tool.LogicalToolGraphicID));
    }

    [Fact]
    public void SplitterViewButtonsTellTheHostWhichView()
    {
        Form form = new Form();
        Splitter221 splitter = new Splitter221();
        form.Controls.Add(splitter);
        List<UserEventArgs> events = new List<UserEventArgs>();
        splitter.UserEvent += (sender, se) => events.Add(se);
        splitter.ButtonsVisible = true;
        form.Show();

        // Clicking the expand button selects it and raises SPLITEVENT for the host.
        Click(splitter, "expButton");
        Assert.Equal(Splitter221.BUTTON_EXP, splitter.ButtonSelected);
        Assert.Equal(Splitter221.SPLITEVENT, events[0]._action);

        Control panel = new Panel();
        splitter.ControlPanel = panel;
        // Reset drops the control panel, detaching it from its parent, and returns the selection
        // to the standard view.
        splitter.Reset();
        Assert.Null(splitter.ControlPanel);
        Assert.Null(panel.Parent);
        Assert.Equal(Splitter221.BUTTON_STD, splitter.ButtonSelected);
        form.Dispose();
    }

    [Fact]
    public void OptionsWindowHandsBackTheLanguageChosen()
    {
        OptionsWindow options = new OptionsWindow(CultureInfo.CreateSpecificCulture("it-IT"), null);
        List<UserEventArgs> events = Record(options);
        options.Show();
        // The window starts on the language of the culture it was given.
        Assert.Equal("it", options.Language.TwoLetterISOLanguageName);
        Click(options, "deRadioButton");
        Click(options, "applyButton");
        Assert.Equal(OptionsWindow.APPLY, events[0]._action);
        // Apply hands back the full specific culture for the chosen language and closes with OK.
        Assert.Equal("de-DE", ((CultureInfo)events[0]._value).Name);
        Assert.Equal(DialogResult.OK, options.DialogResult);
    }

    [Fact]
    public void DiagnosticViewCountsThePassesAndFailsOfTheInputChosen()
    {
        SVSInspection inspection = new SVSInspection();
        DiagnosticView view = new DiagnosticView(English);
        // The model is set before the tool is added, so the input list must follow the inspection
        // as it changes.
        view.Model = inspection;
        LogicalTool tool = (LogicalTool)SVSToolFactory.CreateSVSTool(WPFResourceLibrary.Shared.ToolType.AND);
        tool.ToolName = "AND1";
        inspection.AddTool((SVSInspectionElement)tool);
        ComboBox inputs = (ComboBox)view.Controls.Find("inputComboBox", true)[0];
        // Index 1 holds the tool, so index 0 is already filled before any tool is added.
        Assert.Same(tool, inputs.Items[1]);

        inputs.SelectedIndex = 1;
        tool.Result = true;
        inspection.ActivateInspectionEvent(new InspectionEventArgs(InspectionChanged.ResultsMsg));
        tool.Result = false;
        inspection.ActivateInspectionEvent(new InspectionEventArgs(InspectionChanged.ProdMsg));
        inspection.ActivateInspectionEvent(new InspectionEventArgs(InspectionChanged.InspName));
        // Three events are raised but the counts add up to two: the pass on ResultsMsg and one
        // fail. One of the two later events therefore is not counted.
        Assert.Equal("Pass: 1   Fail: 1", view.Controls.Find("countersLabel", true)[0].Text);

        // ResetGraphPoints also zeroes the counters shown.
        view.ResetGraphPoints();
        Assert.Equal("Pass: 0   Fail: 0", view.Controls.Find("countersLabel", true)[0].Text);
    }
}
