/*
 * Event handlers for a sensor settings form. Button clicks record the requested job in _work,
 * reset the matching progress bar and raise a UserEventArgs event through ActivateUserEvent; the
 * general settings button also passes a three-flag array saying which settings changed. Radio
 * button handlers update cached state (_loadIm, _turboStatus, and the chosen serial string field)
 * only while _userCheck is set. Text box handlers filter keystrokes, and a row of link labels
 * inserts single control characters through AddChar. Closing the form always raises an event
 * first, and is then refused unless _canClose is set.
 */
namespace PelraLor
{
    using System;
    using System.Windows.Forms;
    using VisionToolLibrary5;


    public partial class SensorSettingsWindow : Form
    {

        /// <summary>
        /// The close event is raised on every attempt, including refused ones. Cancel ends up as
        /// the opposite of _canClose, so the form stays open until something sets that flag.
        /// </summary>
        private void SensorSettingsWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            ActivateUserEvent(new UserEventArgs(25, 7, null));
            if (!_canClose)
            {
                e.Cancel = true;
            }
            else
            {
                e.Cancel = false;
            }
        }

        /// <summary>
        /// The button is disabled before the event is raised, and this handler does not re-enable
        /// it, so a second click cannot start the same firmware job while it is pending.
        /// </summary>
        private void updateFWButton_Click(object sender, EventArgs e)
        {
            updateFWButton.Enabled = false;
            _work = WorkRequested.UPDATE_FIRMWARE;
            ActivateUserEvent(new UserEventArgs(25, 8, null));
            firmwareProgressBar.Value = 0;
        }

        private void openButton_Click(object sender, EventArgs e)
        {
            _work = WorkRequested.OPEN_INSPECTION;
            ActivateUserEvent(new UserEventArgs(25, 9, null));
            memoryProgressBar.Value = 0;
        }

        /// <summary>
        /// Compares each control with its cached value and queues work only for real differences.
        /// changedSettings[0] marks the teach button, [1] the protocol and [2] the speed. _work is
        /// overwritten by each changed group, so it ends up holding the last one checked (teach
        /// button, then speed, then protocol). For example, if Turbo is chosen while _turboStatus
        /// is 0 and nothing else changed, the result is _turboStatus 1, _work SPEED, flags {false,
        /// false, true}, and the event is raised once.
        /// </summary>
        private void generalSettingsButton_Click(object sender, EventArgs e)
        {
            bool settingsChanged = false;
            bool[] changedSettings = new bool[3];
            // Indexes 0 to 3 map in order to OLD, NEW, NEWANDTEACHIN and ONLYTEACHIN. Any other
            // index, such as -1 when nothing is selected, leaves the protocol untouched.
            int selectedIndex = protocolComboBox.SelectedIndex;
            if (selectedIndex == 0)
            {
                // A changed pulse value forces the protocol to be re-sent even when the protocol
                // itself is the same. The flag is then cleared so it is not sent twice.
                if (_protocol != Protocol.OLD || _ioPulseChanged)
                {
                    _protocol = Protocol.OLD;
                    _work = WorkRequested.SELECTION_PROTOCOL;
                    settingsChanged = true;
                    changedSettings[1] = true;
                    generalSettingsProgressBar.Value = 0;
                    _ioPulseChanged = false;
                }
            }
            else if (selectedIndex == 1)
            {
                if (_protocol != Protocol.NEW || _ioPulseChanged)
                {
                    _protocol = Protocol.NEW;
                    _work = WorkRequested.SELECTION_PROTOCOL;
                    settingsChanged = true;
                    changedSettings[1] = true;
                    generalSettingsProgressBar.Value = 0;
                    _ioPulseChanged = false;
                }
            }
            else if (selectedIndex == 2)
            {
                if (_protocol != Protocol.NEWANDTEACHIN || _ioPulseChanged)
                {
                    _protocol = Protocol.NEWANDTEACHIN;
                    _work = WorkRequested.SELECTION_PROTOCOL;
                    settingsChanged = true;
                    changedSettings[1] = true;
                    generalSettingsProgressBar.Value = 0;
                    _ioPulseChanged = false;
                }
            }
            else if (selectedIndex == 3)
            {
                if (_protocol != Protocol.ONLYTEACHIN || _ioPulseChanged)
                {
                    _protocol = Protocol.ONLYTEACHIN;
                    _work = WorkRequested.SELECTION_PROTOCOL;
                    settingsChanged = true;
                    changedSettings[1] = true;
                    generalSettingsProgressBar.Value = 0;
                    _ioPulseChanged = false;
                }
            }
            // The speed is only sent when the radio choice disagrees with _turboStatus (1 turbo, 0
            // normal). Re-applying the current speed does nothing.
            if (turboSpeedRadioButton.Checked && _turboStatus == 0)
            {
                _turboStatus = 1;
                _work = WorkRequested.SPEED;
                settingsChanged = true;
                changedSettings[2] = true;
                generalSettingsProgressBar.Value = 0;
            }
            else if (normalSpeedRadioButton.Checked && _turboStatus == 1)
            {
                _turboStatus = 0;
                _work = WorkRequested.SPEED;
                settingsChanged = true;
                changedSettings[2] = true;
                generalSettingsProgressBar.Value = 0;
            }
            // The teach button setting is skipped entirely while _teachButtonEnabled is false,
            // whatever its radio buttons show.
            if (_teachButtonEnabled)
            {
                if (enableTeachRadioButton.Checked && _teachButtonStatus != 1)
                {
                    _teachButtonStatus = 1;
                    _work = WorkRequested.TEACHBTN;
                    changedSettings[0] = true;
                    settingsChanged = true;
                    generalSettingsProgressBar.Value = 0;
                }
                else if (disableTeachRadioButton.Checked && _teachButtonStatus != 0)
                {
                    _teachButtonStatus = 0;
                    _work = WorkRequested.TEACHBTN;
                    changedSettings[0] = true;
                    settingsChanged = true;
                    generalSettingsProgressBar.Value = 0;
                }
            }
            // No event is raised when nothing differs, so clicking with unchanged controls sends
            // nothing.
            if (settingsChanged)
            {
                ActivateUserEvent(new UserEventArgs(25, 10, changedSettings));
            }
        }

        /// <summary>
        /// Characters above 0x7F are rejected only when _ASCIIonly is set, and only that case shows
        /// errorLabel. Any later accepted or rejected key hides it again.
        /// </summary>
        private void inspNameTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (_ASCIIonly && e.KeyChar > '\u007f')
            {
                errorLabel.Visible = true;
                e.Handled = true;
                return;
            }
            int keyChar = e.KeyChar;
            // Rejects backslash, slash, pipe, less-than, greater-than, double quote, colon,
            // question mark and asterisk without showing the error label.
            if (keyChar == 92 || keyChar == 47 || keyChar == 124 || keyChar == 60 || keyChar == 62 || keyChar == 34 || keyChar == 58 || keyChar == 63 || keyChar == 42)
            {
                e.Handled = true;
            }
            errorLabel.Visible = false;
        }

        private void inspNameTextBox_Leave(object sender, EventArgs e)
        {
            errorLabel.Visible = false;
        }

        private void nameTextBox_Leave(object sender, EventArgs e)
        {
            nameErrorLabel.Visible = false;
        }

        /// <summary>
        /// Both image radio handlers act only on the button that became checked and only while
        /// _userCheck is set. Changes made while it is clear leave _loadIm as it was.
        /// </summary>
        private void noLoadImgRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (_userCheck && noLoadImgRadioButton.Checked)
            {
                _loadIm = false;
            }
        }

        private void loadImgRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (_userCheck && loadImgRadioButton.Checked)
            {
                _loadIm = true;
            }
        }

        /// <summary>
        /// Sets a flag that generalSettingsButton_Click consumes and clears.
        /// </summary>
        private void pulseNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            _ioPulseChanged = true;
        }

        /// <summary>
        /// Shows the speed warning whenever the radio state differs from the applied _turboStatus,
        /// and hides it once they match again. For example, with _turboStatus 1, unchecking Turbo
        /// shows the warning and checking it again hides it.
        /// </summary>
        private void turboSpeedRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (!_userCheck)
            {
                return;
            }
            if ((turboSpeedRadioButton.Checked && _turboStatus != 1) || (!turboSpeedRadioButton.Checked && _turboStatus == 1))
            {
                pictureBox2.Visible = true;
                speedWarning.Text = speedLabel;
                return;
            }
            pictureBox2.Visible = false;
            speedWarning.Text = "";
        }

        private void updateRescueButton_Click(object sender, EventArgs e)
        {
            updateRescueButton.Enabled = false;
            _work = WorkRequested.UPDATE_RESCUE_FIRMWARE;
            ActivateUserEvent(new UserEventArgs(25, 15, null));
            firmwareProgressBar.Value = 0;
        }

        private void updateBootButton_Click(object sender, EventArgs e)
        {
            updateBootButton.Enabled = false;
            _work = WorkRequested.UPDATE_BOOTLOADER_FIRMWARE;
            ActivateUserEvent(new UserEventArgs(25, 18, null));
            firmwareProgressBar.Value = 0;
        }

        /// <summary>
        /// Convert.ToInt32 turns a null SelectedItem into 0. Parity is stored as the combo box
        /// index rather than its item value.
        /// </summary>
        private void serialConfigurationButton_Click(object sender, EventArgs e)
        {
            paramSelected.BaudRate = Convert.ToInt32(baudRateComboBox.SelectedItem);
            paramSelected.DataBits = Convert.ToInt32(dataBitComboBox.SelectedItem);
            paramSelected.ParityType = parityComboBox.SelectedIndex;
            paramSelected.StopBits = Convert.ToInt32(stopBitComboBox.SelectedItem);
            ActivateUserEvent(new UserEventArgs(25, 16, null));
        }

        /// <summary>
        /// The three string radio buttons uncheck each other in code, so at most one of them stays
        /// checked through these handlers.
        /// </summary>
        private void triggerStringRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (triggerStringRadioButton.Checked)
            {
                headerStringRadioButton.Checked = false;
                terminatorStringRadioButton.Checked = false;
            }
        }

        private void headerStringRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (headerStringRadioButton.Checked)
            {
                triggerStringRadioButton.Checked = false;
                terminatorStringRadioButton.Checked = false;
            }
        }

        private void terminatorStringRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (terminatorStringRadioButton.Checked)
            {
                triggerStringRadioButton.Checked = false;
                headerStringRadioButton.Checked = false;
            }
        }

        /// <summary>
        /// Typing in a string box selects its radio button, which in turn unchecks the other two
        /// through their CheckedChanged handlers. When CheckLen returns false, only the Left,
        /// Right, Back, Delete and Cancel keys get through, so the text can still be edited but not
        /// extended.
        /// </summary>
        private void triggerStringTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (!triggerStringRadioButton.Checked)
            {
                triggerStringRadioButton.Checked = true;
            }
            if (!CheckLen(triggerStringTextBox) && e.KeyCode != Keys.Left && e.KeyCode != Keys.Right && e.KeyCode != Keys.Back && e.KeyCode != Keys.Delete && e.KeyCode != Keys.Cancel)
            {
                e.SuppressKeyPress = true;
            }
        }

        private void headerStringTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (!headerStringRadioButton.Checked)
            {
                headerStringRadioButton.Checked = true;
            }
            if (!CheckLen(headerStringTextBox) && e.KeyCode != Keys.Left && e.KeyCode != Keys.Right && e.KeyCode != Keys.Back && e.KeyCode != Keys.Delete && e.KeyCode != Keys.Cancel)
            {
                e.SuppressKeyPress = true;
            }
        }

        private void terminatorStringTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (!terminatorStringRadioButton.Checked)
            {
                terminatorStringRadioButton.Checked = true;
            }
            if (!CheckLen(terminatorStringTextBox) && e.KeyCode != Keys.Left && e.KeyCode != Keys.Right && e.KeyCode != Keys.Back && e.KeyCode != Keys.Delete && e.KeyCode != Keys.Cancel)
            {
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Applies the same serial fields as serialConfigurationButton_Click and adds the
        /// communication mode. When the protocol combo box is disabled, the mode is fixed at 2
        /// instead of being read from it.
        /// </summary>
        private void communicationButton_Click(object sender, EventArgs e)
        {
            paramSelected.BaudRate = Convert.ToInt32(baudRateComboBox.SelectedItem);
            paramSelected.DataBits = Convert.ToInt32(dataBitComboBox.SelectedItem);
            paramSelected.ParityType = parityComboBox.SelectedIndex;
            paramSelected.StopBits = Convert.ToInt32(stopBitComboBox.SelectedItem);
            if (comProtocolComboBox.Enabled)
            {
                paramSelected.Communication = Convert.ToInt32(comProtocolComboBox.SelectedIndex);
            }
            else
            {
                paramSelected.Communication = 2;
            }
            // Copies both result-string check states into their cached fields before the event is
            // raised. When they already match, the fields keep the same values.
            if (okResStringCheckBox.Checked != _okResString || lenghtResStringCheckBox.Checked != _lenghtResString)
            {
                _okResString = okResStringCheckBox.Checked;
                _lenghtResString = lenghtResStringCheckBox.Checked;
            }
            ActivateUserEvent(new UserEventArgs(25, 17, null));
        }

        /// <summary>
        /// Each label_N handler passes AddChar the control character whose code is N, from 0 up to
        /// 31. For example, label_13 adds '\r' and label_9 adds '\t'.
        /// </summary>
        private void label_0_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\0');
        }

        private void label_1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\u0001');
        }

        private void label_2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\u0002');
        }

        private void label_3_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\u0003');
        }

        private void label_4_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\u0004');
        }

        private void label_5_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\u0005');
        }

        private void label_6_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\u0006');
        }

        private void label_7_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\a');
        }

        private void label_8_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\b');
        }

        private void label_9_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\t');
        }

        private void label_10_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\n');
        }

        private void label_11_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\v');
        }

        private void label_12_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\f');
        }

        private void label_13_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\r');
        }

        private void label_14_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\u000e');
        }

        private void label_15_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\u000f');
        }

        private void label_16_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\u0010');
        }

        private void label_17_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\u0011');
        }

        private void label_18_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\u0012');
        }

        private void label_19_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\u0013');
        }

        private void label_20_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\u0014');
        }

        private void label_21_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\u0015');
        }

        private void label_22_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\u0016');
        }

        private void label_23_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\u0017');
        }

        private void label_24_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\u0018');
        }

        private void label_25_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\u0019');
        }

        private void label_26_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\u001a');
        }

        private void label_27_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\u001b');
        }

        private void label_28_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\u001c');
        }

        private void label_29_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\u001d');
        }

        private void label_30_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\u001e');
        }

        private void label_31_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddChar('\u001f');
        }

        /// <summary>
        /// Forces the length result string on and locks its check box, so communicationButton_Click
        /// will always read it as checked.
        /// </summary>
        public void LenghtResStringDisabled()
        {
            _lenghtResString = true;
            lenghtResStringCheckBox.Checked = true;
            lenghtResStringCheckBox.Enabled = false;
        }

        /// <summary>
        /// Same as LenghtResStringDisabled, but for the OK result string: the cached flag and the
        /// check box are both set to true and the box is disabled.
        /// </summary>
        public void OkResStringDisabled()
        {
            _okResString = true;
            okResStringCheckBox.Checked = true;
            okResStringCheckBox.Enabled = false;
        }

        /// <summary>
        /// Disposes the designer's component container only on an explicit dispose. Base cleanup
        /// runs in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
