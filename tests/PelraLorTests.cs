/*
 * Drives the sensor settings window and the main window's panes through their private controls,
 * and checks the UserEventArgs each raises as _action and _value pairs, plus the properties they
 * leave set. Field reads a private instance field by reflection, and Click calls Control.OnClick
 * on it, so buttons fire without a visible tab or real mouse input. Each test subscribes a list to
 * UserEvent, performs its steps and compares the recorded actions in order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using PelraLor;
using VisionToolLibrary5;
using Xunit;

public class PelraLorTests
{
    /// <summary>
    /// The lookup covers non-public instance fields of the owner's runtime type; a name that
    /// matches no field makes GetField return null, and the call then throws
    /// NullReferenceException.
    /// </summary>
    private static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    /// <summary>Raises a control's Click as a mouse click would, whether or not its tab is shown.</summary>
    private static void Click(object owner, string control)
    {
        typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Field<Control>(owner, control), new object[] { EventArgs.Empty });
    }

    private static SensorSettingsWindow NewSettingsWindow(List<UserEventArgs> events)
    {
        // The handler only records events, so nothing answers the window's requests during a test.
        SensorSettingsWindow window = new SensorSettingsWindow(CultureInfo.InvariantCulture, false, null);
        window.UserEvent += (sender, e) => events.Add(e);
        return window;
    }

    [Fact]
    public void SettingsButtonsRaiseTheRequestsTheMainWindowHandles()
    {
        List<UserEventArgs> events = new List<UserEventArgs>();
        SensorSettingsWindow window = NewSettingsWindow(events);
        // button, action Form1's sensorSettingsWindow_UserEvent switches on
        var cases = new[] {
            Tuple.Create("eraseAllButton", 0),
            Tuple.Create("eraseSelectedButton", 1),
            Tuple.Create("changeInspectionButton", 2),
            Tuple.Create("networkChangesButton", 3),
            Tuple.Create("saveButton", 6),
            Tuple.Create("updateFWButton", 8),
            Tuple.Create("openButton", 9),
            Tuple.Create("updateRescueButton", 15),
            Tuple.Create("updateBootButton", 18),
        };
        // A valid address and mask are set first so networkChangesButton passes its check; the
        // typed name is expected only in the save request's value.
        window.S_IP = "192.168.1.20";
        window.S_MASK = "255.255.255.0";
        Field<TextBox>(window, "inspNameTextBox").Text = "Job1";
        foreach (var c in cases)
        {
            events.Clear();
            Click(window, c.Item1);
            // Every button raises type 25 with the action listed for it in cases, and all but
            // saveButton carry a null value.
            Assert.Equal(new[] { 25, c.Item2 }, new[] { events[0]._type, events[0]._action });
            Assert.Equal(c.Item1 == "saveButton" ? "Job1" : null, events[0]._value);
        }
        Assert.Equal("192.168.1.20", window.S_IP);

        // Suggest IP asks for an address (4); an address typed is refused as the code checks it:
        // event 14 with it, no network job.
        events.Clear();
        Click(window, "suggIPButton");
        window.S_IP = "0.1.2.3";
        Click(window, "networkChangesButton");
        window.S_IP = "10.0.0.4";
        window.S_MASK = "255.255.255.255";
        Click(window, "networkChangesButton");
        Assert.Equal(new[] { 4, 14, 14 }, events.ConvertAll(e => e._action).ToArray());
        Assert.Equal(new object[] { null, "0.1.2.3", "255.255.255.255" }, events.ConvertAll(e => e._value).ToArray());

        // The current address reads back as set; the desired one stays apart.
        window.IP = "10.0.0.9";
        // IP and Mask hold the current network values, so setting them leaves the desired S_IP at
        // 10.0.0.4.
        window.Mask = "255.255.0.0";
        Assert.Equal("10.0.0.9 255.255.0.0 10.0.0.4", window.IP + " " + window.Mask + " " + window.S_IP);
    }

    [Fact]
    public void GeneralAndCommunicationTabsSendTheValuesSet()
    {
        List<UserEventArgs> events = new List<UserEventArgs>();
        SensorSettingsWindow window = NewSettingsWindow(events);
        // Starting from BASIC with turbo off, protocol index 2 and the turbo speed option become
        // ADVANCED_TEACH and TURBO_STATUS 1 once the general settings request, action 10, is
        // raised with three flags.
        window.INSPECTION_SELECTION_PROTOCOL = Protocol.BASIC;
        window.TURBO_STATUS = 0;
        window.TURBO_ENABLED = true;
        Field<ComboBox>(window, "protocolComboBox").SelectedIndex = 2;
        Field<RadioButton>(window, "turboSpeedRadioButton").Checked = true;
        Click(window, "generalSettingsButton");
        Assert.Equal(10, events[0]._action);
        Assert.Equal(new[] { false, true, true }, (bool[])events[0]._value);
        Assert.Equal(Protocol.ADVANCED_TEACH, window.INSPECTION_SELECTION_PROTOCOL);
        // Both protocol assertions hold, so ADVANCED_TEACH and ADVANCED_ISP_TEACH_ENABLED share
        // one value.
        Assert.Equal(Protocol.ADVANCED_ISP_TEACH_ENABLED, window.INSPECTION_SELECTION_PROTOCOL);
        Assert.Equal(1, window.TURBO_STATUS);

        events.Clear();
        // Baud, data and stop bits are picked by their text and parity by index; the request
        // copies them into SERIAL_PARAM as numbers, with index 2 giving ParityType 2.
        Field<ComboBox>(window, "baudRateComboBox").SelectedItem = "9600";
        Field<ComboBox>(window, "dataBitComboBox").SelectedItem = "8";
        Field<ComboBox>(window, "parityComboBox").SelectedIndex = 2;
        Field<ComboBox>(window, "stopBitComboBox").SelectedItem = "1";
        Click(window, "serialConfigurationButton");
        SerialParam serial = window.SERIAL_PARAM;
        Assert.Equal(new[] { 9600, 8, 2, 1 }, new[] { serial.BaudRate, serial.DataBits, serial.ParityType, serial.StopBits });

        // Control characters are added to the selected string as their code in brackets.
        Field<TextBox>(window, "headerStringTextBox").Text = "AB";
        Field<RadioButton>(window, "headerStringRadioButton").Checked = true;
        // LinkLabel.OnLinkClicked is protected, so it is called by reflection as a click on the CR
        // link would raise it. The link raises no event of its own, since only actions 16 and 17
        // are recorded after the clear.
        typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(Field<LinkLabel>(window, "label_CR"), new object[] { new LinkLabelLinkClickedEventArgs(null) });
        Click(window, "communicationButton");
        Assert.Equal(new[] { 16, 17 }, events.ConvertAll(e => e._action).ToArray());
        // The stored header holds the real carriage return, while the text box shows it as <13>.
        Assert.Equal("AB\r", window.HeaderString);
        Assert.Equal("AB<13>", Field<TextBox>(window, "headerStringTextBox").Text);
    }

    [Fact]
    public void SettingsWindowOpensAndShowsProgressUnderTheMainWindowsNames()
    {
        List<UserEventArgs> events = new List<UserEventArgs>();
        SensorSettingsWindow window = NewSettingsWindow(events);
        window.Show();
        // Each ProgressType drives its own bar: INSPECTION the memory bar, PROTOCOL the general
        // settings bar and BARS the firmware bar.
        window.UpdateProgress(40, SensorSettingsWindow.ProgressType.INSPECTION);
        window.UpdateProgress(60, SensorSettingsWindow.ProgressType.PROTOCOL);
        window.UpdateProgress(70, SensorSettingsWindow.ProgressType.BARS);
        Assert.Equal(new[] { 40, 60, 70 }, new[] {
            Field<ColorProgressBar.ColorProgressBar>(window, "memoryProgressBar").Value,
            Field<ColorProgressBar.ColorProgressBar>(window, "generalSettingsProgressBar").Value,
            Field<ColorProgressBar.ColorProgressBar>(window, "firmwareProgressBar").Value });

        // Closing asks the main window (event 7), which keeps it open while work runs.
        window.CanClose(false);
        // With CanClose(false) the close is refused and the window stays visible. With
        // CanClose(true) it closes, and as a form opened with Show it is then disposed.
        window.Close();
        Assert.True(window.Visible);
        window.CanClose(true);
        window.Close();
        Assert.Equal(new[] { 7, 7 }, events.ConvertAll(e => e._action).ToArray());
        Assert.True(window.IsDisposed);
    }

    [Fact]
    public void LivePaneRaisesTheCameraSettingsSet()
    {
        LivePane pane = new LivePane();
        Form form = new Form();
        form.Controls.Add(pane);
        form.Show();
        List<UserEventArgs> events = new List<UserEventArgs>();
        pane.UserEvent += (sender, e) => events.Add(e);

        // Each spinner change raises its camera action with the value on the sensor's scale. An
        // exposure of 12.34 becomes 12340, and a gain of 2.0 becomes 40, since 1.0 to 3.0 maps
        // onto 16 to 64 at 24 per unit (16 + 24 × 1.0). Trigger index and delay pass through
        // unchanged.
        Field<NumericUpDown>(pane, "numericUpDown1").Value = 12.34m;
        Field<NumericUpDown>(pane, "numericUpDown2").Value = 2.0m;
        Field<ComboBox>(pane, "imageComboBox1").SelectedIndex = 2;
        Field<NumericUpDown>(pane, "numericUpDown3").Value = 25;
        Assert.Equal(new[] { (int)SVSGUILib.Camera.EXPOSURETIME, (int)SVSGUILib.Camera.GAIN, (int)SVSGUILib.Camera.TRIGGERINDEX, (int)SVSGUILib.Camera.TRIGGERDELAY },
            events.ConvertAll(e => e._action).ToArray());
        Assert.Equal(new object[] { 12340, 40, 2, 25 }, events.ConvertAll(e => e._value).ToArray());
        Assert.Equal(new[] { 12340, 40, 2, 25 }, new[] { pane.ExposureTime, pane.Gain, pane.TriggerIndex, pane.TriggerDelay });

        // Values set by the main window raise nothing; a gain past the range is kept on the
        // sensor's scale (16 to 64), as the spinner shows it (1.0 to 3.0).
        events.Clear();
        // A gain of 100 is clamped to 64 and moves the spinner to its 3.0 top; a gain of 0 is
        // clamped up to 16.
        pane.Gain = 100;
        pane.ExposureTime = 5000;
        Assert.Empty(events);
        Assert.Equal(64, pane.Gain);
        Assert.Equal(3.0m, Field<NumericUpDown>(pane, "numericUpDown2").Value);
        pane.Gain = 0;
        Assert.Equal(16, pane.Gain);
        form.Close();
    }

    [Fact]
    public void SingleOutputPaneTicksTheRowOfTheOutputsMode()
    {
        LogicalOutput output = new LogicalOutput();
        SingleOutputPane pane = new SingleOutputPane();
        pane.Culture = CultureInfo.InvariantCulture;
        // Reading Handle creates the pane's window handle before the view is attached.
        IntPtr handle = pane.Handle;
        output.SetView(pane, 0);
        DataGridView grid = Field<DataGridView>(pane, "dataGridView1");
        var modes = new[] {
            Tuple.Create(OUTPUT_MODES.TOGGLE, "TOGGLE"), Tuple.Create(OUTPUT_MODES.PART_DETECT, "PART DETECT"),
            Tuple.Create(OUTPUT_MODES.PART_PASS, "PART PASS"), Tuple.Create(OUTPUT_MODES.PART_FAIL, "PART FAIL"),
            Tuple.Create(OUTPUT_MODES.ERROR, "ERROR") };
        foreach (var mode in modes)
        {
            // Row labels use spaces where the mode names use underscores, and for each mode only
            // that mode's row may be ticked in column 1.
            output.Mode = mode.Item1;
            pane.UpdateParams();
            List<string> ticked = new List<string>();
            foreach (DataGridViewRow row in grid.Rows)
            {
                if (Convert.ToBoolean(row.Cells[1].Value))
                    ticked.Add((string)row.Cells[0].Value);
            }
            Assert.Equal(new[] { mode.Item2 }, ticked.ToArray());
        }

        // Disabling the output removes the mode it had, whose name is not a row's label.
        output.Mode = OUTPUT_MODES.BUSY_READY;
        // AllowedModes is replaced with a list holding only the current mode before DisableOutput
        // runs.
        output.AllowedModes = new System.Collections.ArrayList { new LogicalOutputMode(OUTPUT_MODES.BUSY_READY) };
        pane.DisableOutput();
        Assert.Empty(output.Inputs);
        Assert.Equal(OUTPUT_MODES.DISABLED, output.Mode);
    }

    [Fact]
    public void PanelsRaiseTheActionsTheMainWindowHandles()
    {
        List<UserEventArgs> events = new List<UserEventArgs>();
        DiscoveryPane discovery = new DiscoveryPane();
        IntPtr handle = discovery.Handle;
        discovery.UserEvent += (sender, e) => events.Add(e);
        // The discovery reply is one &-separated string; its address, name and mask become
        // currentIp, currentName and currentMask once row 0 is selected and acted on.
        discovery.SetRow("SVSDISCOVERREPLY&00:11&10.0.0.7&CAM7&255.255.255.0&TRUE");
        Field<DataGridView>(discovery, "dataGridView1").CurrentCell = Field<DataGridView>(discovery, "dataGridView1").Rows[0].Cells[0];
        Click(discovery, "connectButton");
        Click(discovery, "configureButton");
        Assert.Equal("10.0.0.7 255.255.255.0 CAM7", discovery.currentIp + " " + discovery.currentMask + " " + discovery.currentName);
        // The configure request's value is also &-separated, with the name at index 3, its place
        // in the reply.
        Assert.Equal("CAM7", ((string)events[1]._value).Split('&')[3]);

        RefImageSetupPane refImage = new RefImageSetupPane();
        refImage.UserEvent += (sender, e) => events.Add(e);
        // TriggerIndex and TriggerDelay set in code raise nothing. The trigger choice at index 3
        // and the delay of 12 raise actions 3 and 4 with those values, then the load and reference
        // image buttons raise 1 and 2.
        refImage.TriggerIndex = 1;
        refImage.TriggerDelay = 30;
        Field<ComboBox>(refImage, "comboBox1").SelectedIndex = 3;
        Field<NumericUpDown>(refImage, "numericUpDown1").Value = 12;
        Click(refImage, "loadButton");
        Click(refImage, "refImageButton");
        Assert.Equal(new[] { (int)DiscoveryPane.EventAction.CONNECT, (int)DiscoveryPane.EventAction.CONFIGURE_IP, 3, 4, 1, 2 },
            events.ConvertAll(e => e._action).ToArray());
        Assert.Equal(new object[] { 3, 12 }, new[] { events[2]._value, events[3]._value });
    }

    [Fact]
    public void InspectionPanelsRaiseTheActionsTheMainWindowHandles()
    {
        List<UserEventArgs> events = new List<UserEventArgs>();
        InspManagerDLL.SVSInspection inspection = new InspManagerDLL.SVSInspection();
        inspection.CurPartCounter = 5;
        OutputsPane2 outputs = new OutputsPane2();
        outputs.UserEvent += (sender, e) => events.Add(e);
        outputs.Model = inspection;
        Field<ComboBox>(outputs, "imageComboBox4").SelectedIndex = 3;
        // Activating the fourth output's view with a PARAM_ADDED of TOGGLE raises OUTPUT4_MODE,
        // after the saving choice at index 3 has raised SAVING_OPTIONS and set the image saving
        // mode to PASS.
        inspection.InspectionOutputParams[3].GetView(0).ActivateParamEvent(new ParamEventArgs((int)ParamEventHandling.PARAM_ADDED, "TOGGLE"));
        Assert.Equal(IMG_SAVING_MODES.PASS, inspection.ImageSavingMode.Mode);

        // The expert view lists the inspection's result-string items under their labels.
        OutputsPanelAdv adv = new OutputsPanelAdv();
        adv.Model = inspection;
        Assert.Equal("Nome del tool", Field<TreeView>(adv, "treeView1").Nodes[0].Text);

        RunPanel2 run = new RunPanel2();
        run.UserEvent += (sender, e) => events.Add(e);
        run.Model = inspection;
        // The run button's action follows its text: Start raises START_RUN and Stop raises
        // STOP_RUN. Clearing raises CLEARCOUNT and resets the counter of 5 set above to 0.
        run.State = 1;
        run.RunButtonText = "Start";
        Click(run, "runButton");
        run.RunButtonText = "Stop";
        Click(run, "runButton");
        Click(run, "clearButton");
        Assert.Equal(0, inspection.CurPartCounter);

        DiagnosticPanel diagnostic = new DiagnosticPanel();
        diagnostic.UserEvent += (sender, e) => events.Add(e);
        // The button text stays Start for both run clicks, so only the graphic box tells them
        // apart: checked gives START_RUN_G and unchecked the plain START_RUN. The trigger click
        // ends the list with INTERRUPT_RUN.
        diagnostic.RunButtonText = "Start";
        Field<CheckBox>(diagnostic, "graphicCheckBox").Checked = true;
        Click(diagnostic, "runButton");
        Field<CheckBox>(diagnostic, "graphicCheckBox").Checked = false;
        Click(diagnostic, "runButton");
        Click(diagnostic, "triggerButton");
        Assert.Equal(new[] {
            (int)OutputsPane2.EventAction.SAVING_OPTIONS, (int)OutputsPane2.EventAction.OUTPUT4_MODE,
            (int)RunPanel2.EventAction.START_RUN, (int)RunPanel2.EventAction.STOP_RUN, (int)RunPanel2.EventAction.CLEARCOUNT,
            (int)DiagnosticPanel.EventAction.RESIZE_VIEW, (int)DiagnosticPanel.EventAction.START_RUN_G,
            (int)DiagnosticPanel.EventAction.UPDATE_VIEW, (int)DiagnosticPanel.EventAction.START_RUN, (int)DiagnosticPanel.EventAction.INTERRUPT_RUN },
            events.ConvertAll(e => e._action).ToArray());
    }
}
