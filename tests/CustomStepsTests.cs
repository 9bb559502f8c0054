/*
 * Checks through xUnit that the configuration steps, the steps panel and a counter parameter view
 * raise events only for actions that stand in for the user, and with the expected values. User
 * input is imitated by setting SelectedIndex, by PerformClick or by a reflected OnMouseUp call.
 * Each event is recorded as one comma-joined string, so one assertion checks a whole sequence.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using CustomSteps;
using VisionToolLibrary5;
using WPFResourceLibrary.Shared;
using Xunit;

public class CustomStepsTests
{
    /// <summary>
    /// Searches all nested children and takes the first match that Controls.Find returns; no match
    /// throws IndexOutOfRangeException, and a control of another type throws InvalidCastException.
    /// </summary>
    private static T Find<T>(Control parent, string name) where T : Control
    {
        return (T)parent.Controls.Find(name, true)[0];
    }

    /// <summary>
    /// OnMouseUp is protected, so it is called through reflection; because it is virtual, the call
    /// still runs the control's own override, here for one left-button release at (5, 5).
    /// </summary>
    private static void MouseUp(Control control)
    {
        typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
    }

    [Fact]
    public void StepsReportUserChoicesWithTheirTypeNamesAndNotTheIndexesSetFromCode()
    {
        ConfigurationStep2 step2 = new ConfigurationStep2();
        step2.ModelType = 255;
        List<string> events = new List<string>();
        step2.StepEvent += (s, e) => events.Add(e._type + "," + e._action + "," + e._value);
        ComboBox locators = Find<ComboBox>(step2, "imageComboBox3"), tools = Find<ComboBox>(step2, "imageComboBox2");

        // These Set calls, and the later choice of the last locator item followed by
        // ResetLocatorComboBox, must add no entry; only the changes to indexes 2 and 8 are
        // reported, in that order.
        step2.SetLocatorComboBoxIndex(ToolType.PatternLocator);
        step2.SetToolComboBoxIndex(ToolType.PatternMatch2D);
        Assert.Equal("Pattern Match", locators.SelectedItem.ToString());
        Assert.Equal("Adv Contour Counter", tools.SelectedItem.ToString());
        locators.SelectedIndex = 2;
        tools.SelectedIndex = 8;
        locators.SelectedIndex = locators.Items.Count - 1;
        step2.ResetLocatorComboBox();
        Assert.Equal(new[] { "2,4,PATTERNMATCHLOCATOR", "2,3,SHAPEMATCHQUALITY" }, events);

        ConfigurationStep step = new ConfigurationStep();
        events.Clear();
        step.StepEvent += (s, e) => events.Add(e._type + "," + e._action + "," + e._value);
        ComboBox triggers = Find<ComboBox>(step, "imageComboBox1");
        tools = Find<ComboBox>(step, "imageComboBox2");
        step.SetTriggerComboBoxIndex(2);
        step.SetToolComboBoxIndex(ToolType.EdgeCount);
        triggers.SelectedIndex = 1;
        tools.SelectedIndex = 5;
        Assert.Equal(new[] { "2,5,HardwareRising", "2,3,SVEPATTERNMATCH" }, events);
    }

    [Fact]
    public void ShortMenuListsKeepTheSelectionForTypesTheyLack()
    {
        ConfigurationStep2 step2 = new ConfigurationStep2();
        step2.MenuType = 0;
        step2.ModelType = 255;
        ComboBox locators = Find<ComboBox>(step2, "imageComboBox3"), tools = Find<ComboBox>(step2, "imageComboBox2");
        step2.SetToolComboBoxIndex(ToolType.Brightness);
        foreach (ToolType t in new[] { ToolType.GmcPatternLocator, ToolType.NgSearchPattern, ToolType.AdvancedContourMatch })
        {
            // Find is selected first so that each run starts from the same item; each type the
            // short list lacks must then leave Position selected.
            step2.SetLocatorComboBoxIndex(ToolType.Find);
            step2.SetLocatorComboBoxIndex(t);
            Assert.Equal("Position", locators.SelectedItem.ToString());
        }
        step2.SetToolComboBoxIndex(ToolType.PatternMatch);
        Assert.Equal("Brightness", tools.SelectedItem.ToString());
    }

    [Fact]
    public void StepsPanelRaisesTheActionsTheMainWindowSwitchesOn()
    {
        using (Form form = new Form())
        {
            StepsPanel panel = new StepsPanel();
            form.Controls.Add(panel);
            // The form is shown so the buttons are visible: PerformClick raises Click only on a
            // button that can be selected, which needs it to be visible and enabled.
            form.Show();
            panel.Culture = new CultureInfo("en");
            List<string> events = new List<string>();
            panel.UserEvent += (s, e) => events.Add(e._action + "," + e._value);

            panel.TaskBoxIndex = 1;
            panel.ResetTaskBox();
            Find<ComboBox>(panel, "taskComboBox").SelectedIndex = 2;
            panel.OffLineChecked = true;
            panel.OnLineChecked = true;
            panel.RefImageButtonEnabled = true;
            Find<Button>(panel, "refImageButton").PerformClick();
            // TaskBoxIndex and ResetTaskBox must add no entry, and setting OnLineChecked must
            // clear OffLineChecked.
            Assert.Equal(new[] { "1,2", "2,", "3,", "11," }, events);
            Assert.False(panel.OffLineChecked);

            events.Clear();
            panel.SetStepEnabled(2, true);
            panel.OutputButtonEnabled = true;
            panel.StepSelected = 1;
            // The table is looked up inside configurationStep2 alone, so the release lands on that
            // step's own table; it yields the "0,2" entry.
            MouseUp(Find<Control>(panel, "configurationStep2").Controls.Find("tableLayoutPanel2", true)[0]);
            Find<ComboBox>(panel, "imageComboBox2").SelectedIndex = 0;
            Find<ComboBox>(panel, "imageComboBox3").SelectedIndex = 0;
            Find<Button>(panel, "customButton4").PerformClick();
            Assert.Equal(new[] { "0,2", "5,BRIGHTNESS", "6,POSITIONLOCATOR", "10," }, events);

            events.Clear();
            panel.SetStepEnabled(3, true);
            panel.TestButtonEnabled = panel.StartButtonEnabled = panel.SettingsButtonEnabled = true;
            Find<Button>(panel, "testButton").PerformClick();
            Find<Button>(panel, "startButton").PerformClick();
            Find<Button>(panel, "settingsButton").PerformClick();
            // A release on step3Panel is reported as "0,3", while one on step1Panel must add
            // nothing.
            MouseUp(Find<Control>(panel, "step3Panel"));
            MouseUp(Find<Control>(panel, "step1Panel"));
            Assert.Equal(new[] { "7,", "9,", "12,", "0,3" }, events);
        }
    }

    [Fact]
    public void ContourCounterViewSendsTheThresholdAndCountsToItsTool()
    {
        ShapeMatchTool tool = new ShapeMatchTool();
        SMCounterParams view = new SMCounterParams();
        tool.SetView(view, 0);
        MyColorSlider threshold = Find<MyColorSlider>(view, "colorSlider1"), min = Find<MyColorSlider>(view, "colorSlider5");

        // In MyColorSlider neither setting Value nor this release raises Scroll, since Capture is
        // false, so the tool must get both values from the control's MouseUp event.
        threshold.Value = 70;
        MouseUp(threshold);
        min.Value = 2;
        MouseUp(min);
        Assert.Equal(70, tool.MATCH_THRESHOLD);
        Assert.Equal(2, tool.MIN_COUNT);
    }
}
