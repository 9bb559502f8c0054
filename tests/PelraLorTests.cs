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
        SensorSettingsWindow window = new SensorSettingsWindow(CultureInfo.InvariantCulture, false, null);
        window.UserEvent += (sender, e) => events.Add(e);
        return window;
    }

    [Fact]
    public void SettingsButtonsRaiseTheRequestsTheMainWindowHandles()
    {
        List<UserEventArgs> events = new List<UserEventArgs>();
        SensorSettingsWindow window = NewSettingsWindow(events);
        // button, action Form1's sensorSettingsWindow_UserEvent switches on, every name of the work
        var cases = new[] {
            Tuple.Create("eraseAllButton", 0, new[] { WorkRequested.DELETE_ALL_SLOT, WorkRequested.ERASE_ALL, WorkRequested.DeleteAllInspections, WorkRequested.allDelete }),
            Tuple.Create("eraseSelectedButton", 1, new[] { WorkRequested.ERASE_SELECTED, WorkRequested.DeleteInspection, WorkRequested.checkedItemDelete }),
            Tuple.Create("changeInspectionButton", 2, new[] { WorkRequested.CHANGE_INSPECTION, WorkRequested.SetCurrentScript, WorkRequested.statusUpdate }),
            Tuple.Create("networkChangesButton", 3, new[] { WorkRequested.CHANGE_NETWORK_SETTINGS, WorkRequested.SetTCPIP, WorkRequested.none }),
            Tuple.Create("saveButton", 6, new[] { WorkRequested.SAVE_INSPECTION, WorkRequested.SaveInspection, WorkRequested.sensorSave }),
            Tuple.Create("updateFWButton", 8, new[] { WorkRequested.UPDATE_FIRMWARE, WorkRequested.UpdateFw, WorkRequested.FirmwareUpdate }),
            Tuple.Create("openButton", 9, new[] { WorkRequested.LOAD_INSPECTION, WorkRequested.LoadInspection, WorkRequested.loadOneEF, WorkRequested.DOWNLOAD }),
            Tuple.Create("updateRescueButton", 15, new[] { WorkRequested.UPDATE_BOOT_FIRMWARE, WorkRequested.UpdateRescueFw, WorkRequested.RescueFirmwareUpdate }),
            Tuple.Create("updateBootButton", 18, new[] { WorkRequested.UPDATE_BOOTLOADER_FIRMWARE, WorkRequested.UpdateBootFw, WorkRequested.BootFirmwareUpdate }),
        };
        window.S_IP = "192.168.1.20";
        window.S_MASK = "255.255.255.0";
        foreach (var c in cases)
        {
            events.Clear();
            Click(window, c.Item1);
            Assert.Equal(new[] { 25, c.Item2 }, new[] { events[0]._type, events[0]._action });
            foreach (WorkRequested name in c.Item3)
                Assert.Equal(name, window.WORK);
        }
        Assert.Equal("192.168.1.20", window.S_IP);

        // The address typed is refused as the code checks it: event 14 with it, no network job.
        events.Clear();
        window.S_IP = "0.1.2.3";
        Click(window, "networkChangesButton");
        window.S_IP = "10.0.0.4";
        window.S_MASK = "255.255.255.255";
        Click(window, "networkChangesButton");
        Assert.Equal(new[] { 14, 14 }, events.ConvertAll(e => e._action).ToArray());
        Assert.Equal(new object[] { "0.1.2.3", "255.255.255.255" }, events.ConvertAll(e => e._value).ToArray());

        // The current address reads back as set; the desired one stays apart.
        window.IP = "10.0.0.9";
        window.Mask = "255.255.0.0";
        Assert.Equal("10.0.0.9 255.255.0.0 10.0.0.4", window.IP + " " + window.Mask + " " + window.S_IP);
    }

    [Fact]
    public void GeneralAndCommunicationTabsSendTheValuesSet()
    {
        List<UserEventArgs> events = new List<UserEventArgs>();
        SensorSettingsWindow window = NewSettingsWindow(events);
        window.INSPECTION_SELECTION_PROTOCOL = Protocol.BASIC;
        window.TURBO_STATUS = 0;
        window.TURBO_ENABLED = true;
        Field<ComboBox>(window, "protocolComboBox").SelectedIndex = 2;
        Field<RadioButton>(window, "turboSpeedRadioButton").Checked = true;
        Click(window, "generalSettingsButton");
        Assert.Equal(10, events[0]._action);
        Assert.Equal(new[] { false, true, true }, (bool[])events[0]._value);
        Assert.Equal(Protocol.ADVANCED_TEACH, window.INSPECTION_SELECTION_PROTOCOL);
        Assert.Equal(Protocol.ADVANCED_ISP_TEACH_ENABLED, window.INSPECTION_SELECTION_PROTOCOL);
        Assert.Equal(1, window.TURBO_STATUS);

        events.Clear();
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
        typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(Field<LinkLabel>(window, "label_CR"), new object[] { new LinkLabelLinkClickedEventArgs(null) });
        Click(window, "communicationButton");
        Assert.Equal(new[] { 16, 17 }, events.ConvertAll(e => e._action).ToArray());
        Assert.Equal("AB\r", window.HeaderString);
        Assert.Equal("AB<13>", Field<TextBox>(window, "headerStringTextBox").Text);
    }

    [Fact]
    public void SettingsWindowOpensAndShowsProgressUnderTheMainWindowsNames()
    {
        List<UserEventArgs> events = new List<UserEventArgs>();
        SensorSettingsWindow window = NewSettingsWindow(events);
        window.Show();
        window.UpdateProgress(40, SensorSettingsWindow.ProgressType.INSPECTION);
        window.UpdateProgress(60, SensorSettingsWindow.ProgressType.PROTOCOL);
        window.UpdateProgress(70, SensorSettingsWindow.ProgressType.BARS);
        Assert.Equal(new[] { 40, 60, 70 }, new[] {
            Field<ColorProgressBar.ColorProgressBar>(window, "memoryProgressBar").Value,
            Field<ColorProgressBar.ColorProgressBar>(window, "generalSettingsProgressBar").Value,
            Field<ColorProgressBar.ColorProgressBar>(window, "firmwareProgressBar").Value });

        // Closing asks the main window (event 7), which keeps it open while work runs.
        window.CanClose(false);
        window.Close();
        Assert.True(window.Visible);
        window.CanClose(true);
        window.Close();
        Assert.Equal(new[] { 7, 7 }, events.ConvertAll(e => e._action).ToArray());
        Assert.True(window.IsDisposed);
    }
}
