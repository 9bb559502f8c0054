/*
 * Keeps the sensor settings window in step with the sensor and reports the user's choices back as
 * events. Methods that may be called from worker threads check InvokeRequired and re-run
 * themselves on the UI thread through a callback delegate and Invoke. Those methods fill the
 * network fields, the slot grid, the progress bars and the localized texts. Button handlers record
 * the requested job in _work, where they set one, and raise UserEvent with a UserEventArgs code.
 * Two shared flags, _userInput and _userCheck, mark the spans where the code itself changes the
 * grid selection or the image radio buttons. The trigger, header and terminator boxes show control
 * characters as their decimal code in angle brackets, which the getters turn back into raw
 * characters.
 */
namespace PelraLor
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Management;
	using System.Reflection;
	using System.Resources;
	using DotNetSkin.SkinControls;
	using VisionToolLibrary5;


	/// <summary>
	/// Window for viewing and changing the settings of a sensor.
	/// </summary>
	public partial class SensorSettingsWindow : System.Windows.Forms.Form
	{
        /// <summary>
        /// Maps a WorkRequested value to a string spelled like its member name, for example
        /// CHANGE_IP to "CHANGE_IP". Any value without a case here, including an integer cast to
        /// the enum, yields an empty string rather than a number.
        /// </summary>
        public static string GetWork(WorkRequested work)
        {
            switch (work)
            {
                case WorkRequested.CHANGE_IP:
                    return "CHANGE_IP";
                case WorkRequested.CHANGE_INSPECTION:
                    return "CHANGE_INSPECTION";
                case WorkRequested.DELETE_SELECTED_SLOT:
                    return "DELETE_SELECTED_SLOT";
                case WorkRequested.DELETE_ALL_SLOT:
                    return "DELETE_ALL_SLOT";
                case WorkRequested.SAVE_INSPECTION:
                    return "SAVE_INSPECTION";
                case WorkRequested.UPDATE_FIRMWARE:
                    return "UPDATE_FIRMWARE";
                case WorkRequested.OPEN_INSPECTION:
                    return "OPEN_INSPECTION";
                case WorkRequested.SELECTION_PROTOCOL:
                    return "SELECTION_PROTOCOL";
                case WorkRequested.SPEED:
                    return "SPEED";
                case WorkRequested.UPDATE_RESCUE_FIRMWARE:
                    return "UPDATE_RESCUE_FIRMWARE";
                case WorkRequested.SERIAL_CONFIGURATION:
                    return "SERIAL_CONFIGURATION";
                case WorkRequested.COMMUNICATION_CONFIGURATION:
                    return "COMMUNICATION_CONFIGURATION";
                default:
                    return "";
            }

        }

        #region Private Methods

        /// <summary>
        /// Updates the various Network IP TextBoxes.
        /// </summary>
        /// <param name="value">indicates the component to update</param>
        private void UpdateNetworkSettings(int value)
        {
            // Invoke blocks the calling thread until the delegate has run on the UI thread, so the
            // caller sees the boxes already updated when this returns.
            if (this.InvokeRequired)
            {
                UpdateNetworkSettingsCallBack d = new UpdateNetworkSettingsCallBack(UpdateNetworkSettings);
                this.Invoke(d, new object[] { value });
                return;    // The stuff below will be called by the main thread via the delegate
            }
            // sp is reused by every dotted-address case below; each case splits its own field into
            // it.
            string[] sp;
            switch (value)
            {
                case (int)NetworkValues.IP:
                    if (!ip.Equals(String.Empty))
                    {
                        sp = ip.Split('.');
                        if (sp.Length >= 4)
                        {
                            textBox18.Text = sp[0];
                            textBox17.Text = sp[1];
                            textBox16.Text = sp[2];
                            textBox15.Text = sp[3];
                        }
                    }
                    break;
                // Same pattern as the IP case, written into textBox14, textBox13, textBox2 and
                // textBox1 in that order.
                case (int)NetworkValues.MASK:
                    if (!mask.Equals(String.Empty))
                    {
                        sp = mask.Split('.');
                        if (sp.Length >= 4)
                        {
                            textBox14.Text = sp[0];
                            textBox13.Text = sp[1];
                            textBox2.Text = sp[2];
                            textBox1.Text = sp[3];
                        }
                    }
                    break;
                // The name goes into both the read-only display and the editable nameTextBox, so
                // the edit box starts from the sensor's current name.
                case (int)NetworkValues.NAME:
                    if (!name.Equals(String.Empty))
                    {
                        textBox19.Text = name;
                        nameTextBox.Text = name;
                    }
                    break;
                case (int)NetworkValues.MAC:
                    if (!mac.Equals(String.Empty))
                    {
                        textBox3.Text = mac;
                    }
                    break;
                // Both radio buttons are set explicitly so exactly one of them is checked,
                // whatever their earlier state.
                case (int)NetworkValues.DHCP:
                    if (dhcpOn)
                    {
                        skinRadioButton1.Checked = true;
                        skinRadioButton2.Checked = false;
                    }
                    else
                    {
                        skinRadioButton1.Checked = false;
                        skinRadioButton2.Checked = true;
                    }
                    if (dhcpErrLabelVisible)
                    {
                        // UpdateCulture runs first so serverLabel gets its normal or rescue-mode
                        // text, chosen by dhcpRescueLabelText, before the label and its picture
                        // are shown.
                        UpdateCulture();
                        serverLabel.Visible = true;
                        pictureBox1.Visible = true;
                    }
                    else
                    {
                        serverLabel.Visible = false;
                        pictureBox1.Visible = false;
                    }
                    break;
                // Each part is converted with Convert.ToDecimal. A part that is not a number
                // throws FormatException, and a value outside the up-down's Minimum and Maximum
                // throws ArgumentOutOfRangeException, which ends the update part way.
                case (int)NetworkValues.SIP:
                    if (!sIp.Equals(String.Empty))
                    {
                        sp = sIp.Split('.');
                        if (sp.Length >= 4)
                        {
                            sIp0.Value = Convert.ToDecimal(sp[0]);
                            sIp1.Value = Convert.ToDecimal(sp[1]);
                            sIp2.Value = Convert.ToDecimal(sp[2]);
                            sIp3.Value = Convert.ToDecimal(sp[3]);
                        }
                    }
                    break;
                // Same conversion and failure cases as the static IP, written into the four sMask
                // up-downs.
                case (int)NetworkValues.SMASK:
                    if (!sMask.Equals(String.Empty))
                    {
                        sp = sMask.Split('.');
                        if (sp.Length >= 4)
                        {
                            sMask0.Value = Convert.ToDecimal(sp[0]);
                            sMask1.Value = Convert.ToDecimal(sp[1]);
                            sMask2.Value = Convert.ToDecimal(sp[2]);
                            sMask3.Value = Convert.ToDecimal(sp[3]);
                        }
                    }
                    break;
                default:                    // ERRORE: operazione non riconosciuta
                    break;
            }
        }

        /// <summary>
        /// This method sets the values to show on dataGridV
        /// </summary>
        /// <param name="rows">values to show in the grid</param>
        /// <param name="rowsLen">number of slots in use</param>
        public void SetRows(Object[,] rows, int rowsLen)
        {
            // _userInput is cleared before the grid is rebuilt so that SelectionChanged, raised by
            // Clear, Add and the selection set below, skips its button logic. On the worker path
            // the UI-thread call sets it back to true at its end.
            _userInput = false;
            if (dataGridView1.InvokeRequired)
            {
                SetRowsCallBack d = new SetRowsCallBack(SetRows);
                this.Invoke(d, new object[] { rows, rowsLen });
                return;    // The stuff below will be called by the main thread via the delegate
            }
            else
            {
                // Stays true only when no slot has an image, which later disables eraseAllButton.
                bool oneImageSlot = true;
                // The grid is rebuilt from scratch on every call; only the first rowsLen rows of
                // the array are read.
                dataGridView1.Rows.Clear();
                for (int i = 0; i < rowsLen; i++)
                {
                    Object[] imageCell;
                    // Convert.ToInt32 turns a char into its code, so '1' becomes 49 and still
                    // matches the '1' test. A numeric 1 or the string "1" matches the second test.
                    // A value other than 0 or 1 in either form adds no row for that slot.
                    int imageEnable = Convert.ToInt32(rows[i, (int)DataGridColumn.IMAGE_COLUNM]);
                    if (imageEnable == '1' || imageEnable == 1)
                    {
                        oneImageSlot = false;
                        // A slot with an image gets the 1-based number (slot 0 shows "1"), its
                        // name, the redSlot picture and its check value.
                        imageCell = new Object[]{
													(i + 1).ToString(),
													rows[i, (int)DataGridColumn.NAME_COLUMN],
													redSlot,
													rows[i, (int)DataGridColumn.CHECK_COLUMN]
												};
                        dataGridView1.Rows.Add(imageCell);
                    }
                    else if (imageEnable == '0' || imageEnable == 0)
                    {
                        // An empty slot gets the greenSlot picture instead; SelectionChanged later
                        // tells the two kinds apart by comparing this cell with redSlot.
                        imageCell = new Object[]{
													(i + 1).ToString(),
													rows[i, (int)DataGridColumn.NAME_COLUMN],
													greenSlot,
													rows[i, (int)DataGridColumn.CHECK_COLUMN]
												};
                        dataGridView1.Rows.Add(imageCell);
                    }
                    // Only a boxed bool true matches; the checked slot becomes both the checked
                    // row and the selected row.
                    if (rows[i, (int)DataGridColumn.CHECK_COLUMN].Equals(true))
                    {
                        checkedRow = i;
                        _selectedRow = checkedRow;
                        if (checkedRow == _selectedRow)
                        {
                            // A nonzero _imagesToLoad selects the image-and-open option, otherwise
                            // the no-image option.
                            if (_imagesToLoad != 0)
                            {
                                this.SetButtonImagesChecked((int)InspectionType.LOAD_AND_OPEN);
                            }
                            else
                            {
                                this.SetButtonImagesChecked((int)InspectionType.NONE);
                            }
                        }
                        else
                        {
                            this.SetButtonImagesChecked((int)InspectionType.NONE);
                        }

                        // Selecting the row and moving CurrentCell to column 2 may raise
                        // SelectionChanged, which does nothing here because _userInput is still
                        // false.
                        dataGridView1.Rows[i].Selected = true;
                        dataGridView1.CurrentCell = dataGridView1.Rows[i].Cells[2];

                        // For the checked slot: no image disables erase and open, a name equal to
                        // ERROR in any case disables only open, any other name enables open.
                        if (imageEnable == '0' || imageEnable == 0)
                        {
                            eraseSelectedButton.Enabled = false;
                            openButton.Enabled = false;
                        }
                        else if (rows[i, 1].ToString().ToUpper().Equals("ERROR"))
                        {
                            openButton.Enabled = false;
                        }
                        else
                        {
                            openButton.Enabled = true;
                        }
                    }
                }

                // Only disables; when an image slot exists, eraseAllButton keeps whatever state it
                // already had.
                if (oneImageSlot)
                {
                    eraseAllButton.Enabled = false;
                }
            }
            // This runs only on the UI thread, since the worker path returns after Invoke.
            changeInspectionButton.Enabled = false;

            // From here on, selection changes come from the user and SelectionChanged handles them
            // again.
            _userInput = true;
        }
        /// <summary>
        /// Selects one of three radio buttons in the panel
        /// </summary>
        /// <param name="button">Button to select: NONE=No image,LOAD=Image,LOAD_AND_OPEN = Image and open inspection</param>
        public void SetButtonImagesChecked(int button)
        {
            // There is no return after Invoke; the else branch keeps the worker thread from
            // touching the controls.
            if (this.InvokeRequired)
            {
                SetButtonImagesCheckedCallBack d = new SetButtonImagesCheckedCallBack(SetButtonImagesChecked);
                this.Invoke(d, new object[] { button });
            }
            else
            {
                // _userCheck is false while the radios are set below and true again at the end, so
                // code testing it can tell these assignments from user clicks.
                _userCheck = false;
                switch (button)
                {
                    // Image and open: loadImg is checked, loadImg and noLoadImg can be changed,
                    // noImg is disabled, and _loadIm records that the image is loaded.
                    case (int)InspectionType.LOAD_AND_OPEN:
                        {
                            loadImgRadioButton.Checked = true;
                            loadImgRadioButton.Enabled = true;
                            noLoadImgRadioButton.Checked = false;
                            noLoadImgRadioButton.Enabled = true;
                            noImgRadioButton.Checked = false;
                            noImgRadioButton.Enabled = false;
                            _loadIm = true;
                            break;
                        }
                    // Image without opening: noLoadImg is checked instead and _loadIm is false.
                    case (int)InspectionType.LOAD:
                        {
                            loadImgRadioButton.Checked = false;
                            loadImgRadioButton.Enabled = true;
                            noLoadImgRadioButton.Checked = true;
                            noLoadImgRadioButton.Enabled = true;
                            noImgRadioButton.Checked = false;
                            noImgRadioButton.Enabled = false;
                            _loadIm = false;
                            break;
                        }
                    // No image: noImg is checked and all three radios are disabled. An integer
                    // matching none of the cases leaves the radios untouched.
                    case (int)InspectionType.NONE:
                        {
                            noImgRadioButton.Checked = true;
                            noImgRadioButton.Enabled = false;
                            noLoadImgRadioButton.Checked = false;
                            noLoadImgRadioButton.Enabled = false;
                            loadImgRadioButton.Checked = false;
                            loadImgRadioButton.Enabled = false;
                            _loadIm = false;
                            break;
                        }
                }
                _userCheck = true;
            }
        }
        /// <summary>
        /// Occurs when the selection changes inside dataGridView1.
        /// </summary>
        /// <param name="sender">Object that raise the event</param>
        /// <param name="e">Event arguments</param>
        private void dataGridView1_SelectionChanged(object sender, System.EventArgs e)
        {
            // CurrentRow is null when the grid has no rows, and under Mono while the window is
            // first shown (its grid clears the current cell): nothing is selected then.
            if (_userInput && dataGridView1.CurrentRow != null)
            {
                // The row index is zero-based and is what GetSelectedSlot returns.
                _selectedRow = dataGridView1.CurrentRow.Index;
                // Open is offered only for a slot whose name is not ERROR, whose image cell equals
                // the redSlot object SetRows placed in image rows, and only when saveOnlyEnabled
                // is false.
                if (!dataGridView1.CurrentRow.Cells[1].Value.ToString().ToUpper().Equals("ERROR")
                    && dataGridView1.CurrentRow.Cells[2].Value.Equals(redSlot) && !saveOnlyEnabled)
                {
                    openButton.Enabled = true;
                    // Erasing one slot additionally needs deleteEnable and must not be in
                    // open-only mode.
                    if (deleteEnable && !openOnlyEnabled)
                    {
                        eraseSelectedButton.Enabled = true;
                    }
                    // On the slot marked as checked in the last SetRows, changing the inspection
                    // is disabled and the image radios follow _imagesToLoad. On any other slot the
                    // radios show no image and the change button is enabled unless in open-only
                    // mode.
                    if (checkedRow == _selectedRow)
                    {
                        changeInspectionButton.Enabled = false;
                        if (_imagesToLoad != 0)
                        {
                            this.SetButtonImagesChecked((int)InspectionType.LOAD_AND_OPEN);
                        }
                        else
                        {
                            this.SetButtonImagesChecked((int)InspectionType.NONE);
                        }
                    }
                    else
                    {
                        this.SetButtonImagesChecked((int)InspectionType.NONE);
                        if (!openOnlyEnabled)
                        {
                            changeInspectionButton.Enabled = true;
                        }
                    }
                }
                else
                {
                    // Error, empty or save-only case: every slot action is disabled and the radios
                    // show no image.
                    openButton.Enabled = false;
                    eraseSelectedButton.Enabled = false;
                    this.SetButtonImagesChecked((int)InspectionType.NONE);
                    changeInspectionButton.Enabled = false;
                }
            }
        }
        /// <summary>
        /// Occurs when the check state changes on skinRadioButton2.
        /// </summary>
        /// <param name="sender">Object that raise the event</param>
        /// <param name="e">Event arguments</param>
        private void skinRadioButton2_CheckedChanged(object sender, System.EventArgs e)
        {
            // Acts only when skinRadioButton1 is the checked one: DHCP is turned on, the static
            // address and mask up-downs and the suggest button are disabled, and skinRadioButton2
            // is unchecked.
            if (skinRadioButton1.Checked)
            {
                dhcpOn = true;
                sIp0.Enabled = false;
                sIp1.Enabled = false;
                sIp2.Enabled = false;
                sIp3.Enabled = false;
                sMask0.Enabled = false;
                sMask1.Enabled = false;
                sMask2.Enabled = false;
                sMask3.Enabled = false;
                suggIPButton.Enabled = false;
                skinRadioButton2.Checked = false;
            }
        }
        /// <summary>
        /// Occurs when the check state changes on skinRadioButton1.
        /// </summary>
        /// <param name="sender">Object that raise the event</param>
        /// <param name="e">Event arguments</param>
        private void skinRadioButton1_CheckedChanged(object sender, System.EventArgs e)
        {
            // Acts only when skinRadioButton2 is checked: DHCP is off, the static fields become
            // editable, skinRadioButton1 is unchecked and a user event with code 5 is raised.
            if (skinRadioButton2.Checked)
            {
                dhcpOn = false;
                sIp0.Enabled = true;
                sIp1.Enabled = true;
                sIp2.Enabled = true;
                sIp3.Enabled = true;
                sMask0.Enabled = true;
                sMask1.Enabled = true;
                sMask2.Enabled = true;
                sMask3.Enabled = true;
                suggIPButton.Enabled = true;
                skinRadioButton1.Checked = false;
                ActivateUserEvent(new UserEventArgs(25, 5, null));
            }
        }
        /// <summary>
        /// Occurs when key is pressed while nameTestBox has the focus
        /// </summary>
        /// <param name="sender">Object that raise the event</param>
        /// <param name="e">Event arguments</param>
        private void nameTextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Any character above 127, for example 'é' with code 233, is rejected by setting
            // Handled and the error label is shown. Every other key, control keys such as
            // backspace (8) included, hides the label.
            if (e.KeyChar > 127)
            {
                nameErrorLabel.Visible = true;
                e.Handled = true;
            }
            else
            {
                nameErrorLabel.Visible = false;
            }
        }
        /// <summary>
        /// Change the value of a progress bar (it could be for firmware, internal memory or network)
        /// </summary>
        /// <param name="value">New value of the progress bar</param>
        /// <param name="progressType">Type of the progress bar</param>
        public void UpdateProgress(int value, ProgressType progressType)
        {
            // The value goes straight to the chosen bar; a value outside that bar's Minimum and
            // Maximum throws ArgumentOutOfRangeException on the UI thread.
            if (this.InvokeRequired)
            {
                UpdateProgressCallBack d = new UpdateProgressCallBack(UpdateProgress);
                this.Invoke(d, new object[] { value, progressType });
                return;    // The stuff below will be called by the main thread via the delegate
            }
            switch (progressType)
            {
                case ProgressType.NETWORK:
                    networkProgressBar.Value = value;
                    break;
                case ProgressType.MEMORY:
                    memoryProgressBar.Value = value;
                    break;
                case ProgressType.FIRMWARE:
                    firmwareProgressBar.Value = value;
                    break;
                case ProgressType.GENERAL:
                    generalSettingsProgressBar.Value = value;
                    break;
                case ProgressType.COMMUNICATION:
                    communicationProgressBar.Value = value;
                    break;
                // SERIAL has no bar of its own, so it is accepted and ignored like an unknown
                // type.
                case ProgressType.SERIAL:
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Sets the langueage used by the graphic interface.
        /// </summary>
        private void UpdateCulture()
        {
            if (this.InvokeRequired)
            {
                UpdateCultureCallBack d = new UpdateCultureCallBack(UpdateCulture);
                this.Invoke(d);
                return;    // The stuff below will be called by the main thread via the delegate
            }
            // A new ResourceManager is built on every call; each GetString below looks its key up
            // for the culture field.
            ResourceManager LabelManager = new ResourceManager("PelraLor.Labels.SensorSettingsWindow.culture", this.GetType().Assembly);
            // Layout is suspended while dozens of texts change and resumed once at the end.
            this.SuspendLayout();
            this.Text = LabelManager.GetString("title", culture);
            tabPage1.Text = LabelManager.GetString("tabPage1", culture);
            curConfigGroupBox.Text = LabelManager.GetString("curConfigGroupBox", culture);
            nameLabel.Text = LabelManager.GetString("nameLabel", culture);
            MACLabel.Text = LabelManager.GetString("MACLabel", culture);
            IPLabel.Text = LabelManager.GetString("IPLabel", culture);
            maskLabel.Text = LabelManager.GetString("maskLabel", culture);
            desiredConfigGroupBox.Text = LabelManager.GetString("desiredConfigGroupBox", culture);
            nameLabel2.Text = LabelManager.GetString("nameLabel2", culture);
            // The long and short name texts are kept in fields so SetLongName can switch
            // nameLabel3 later without reading the resources again.
            nameLong = LabelManager.GetString("nameLong", culture);
            nameShort = LabelManager.GetString("nameShort", culture);
            if (_longName)
            {
                nameLabel3.Text = nameLong;
            }
            else
            {
                nameLabel3.Text = nameShort;
            }
            skinRadioButton2.Text = LabelManager.GetString("skinRadioButton2", culture);
            skinRadioButton1.Text = LabelManager.GetString("skinRadioButton1", culture);
            // serverLabel gets the rescue-mode text when dhcpRescueLabelText is set.
            if (!dhcpRescueLabelText)
            {
                serverLabel.Text = LabelManager.GetString("serverLabel", culture);
            }
            else
            {
                serverLabel.Text = LabelManager.GetString("serverLabelRescueMode", culture);
            }
            IPLabel2.Text = LabelManager.GetString("IPLabel2", culture);
            maskLabel2.Text = LabelManager.GetString("maskLabel2", culture);
            suggIPButton.Text = LabelManager.GetString("suggIPButton", culture);
            networkChangesButton.Text = LabelManager.GetString("networkChangesButton", culture);
            tabPage2.Text = LabelManager.GetString("tabPage2", culture);
            SlotNumber.HeaderText = LabelManager.GetString("dataGridView1_column1", culture);
            InspName.HeaderText = LabelManager.GetString("dataGridView1_column2", culture);
            ImageCol.HeaderText = LabelManager.GetString("dataGridView1_column3", culture);
            runStatus.HeaderText = LabelManager.GetString("dataGridView1_column4", culture);
            loadImgRadioButton.Text = LabelManager.GetString("loadImgRadioButton", culture);
            noImgRadioButton.Text = LabelManager.GetString("noImgRadioButton", culture);
            noLoadImgRadioButton.Text = LabelManager.GetString("noLoadImgRadioButton", culture);
            changeInspectionButton.Text = LabelManager.GetString("changeInspectionButton", culture);
            eraseAllButton.Text = LabelManager.GetString("eraseAllButton", culture);
            eraseSelectedButton.Text = LabelManager.GetString("eraseSelectedButton", culture);
            saveButton.Text = LabelManager.GetString("saveButton", culture);
            openButton.Text = LabelManager.GetString("openButton", culture);
            inspNameLabel.Text = LabelManager.GetString("inspNameLabel", culture);
            tabPage3.Text = LabelManager.GetString("tabPage3", culture);
            curFWLabel.Text = LabelManager.GetString("curFWLabel", culture);
            desiredFWLabel.Text = LabelManager.GetString("desiredFWLabel", culture);
            chooseFileButton.Text = LabelManager.GetString("chooseFileButton", culture);
            updateFWButton.Text = LabelManager.GetString("updateFWButton", culture);
            updateRescueButton.Text = LabelManager.GetString("updateRescueButton", culture);
            tabPage4.Text = LabelManager.GetString("tabPage4", culture);
            speedGroupBox.Text = LabelManager.GetString("speedGroupBox", culture);
            turboSpeedRadioButton.Text = LabelManager.GetString("turboSpeedRadioButton", culture);
            normalSpeedRadioButton.Text = LabelManager.GetString("normalSpeedRadioButton", culture);
            // speedLabel and speedError are stored as strings, not shown in a control here.
            speedLabel = LabelManager.GetString("speedLabel", culture);
            speedError = LabelManager.GetString("speedError", culture);
            protocolGroupBox.Text = LabelManager.GetString("protocolGroupBox", culture);
            protocolLabel.Text = LabelManager.GetString("protocolLabel", culture);
            protocolComboBoxItem1 = LabelManager.GetString("oldProtocolRadioButton", culture);
            protocolComboBoxItem2 = LabelManager.GetString("newProtocolRadioButton", culture);
            protocolComboBoxItem3 = LabelManager.GetString("newProtocolAndTeachInRadioButton", culture);
            protocolComboBoxItem4 = LabelManager.GetString("teachInRadioButton", culture);
            // Clearing the items drops the selection, so the index is saved first and restored
            // after the translated items are added. An index of -1 (nothing selected) is restored
            // as -1.
            int selectedProtocol = protocolComboBox.SelectedIndex;
            protocolComboBox.Items.Clear();
            protocolComboBox.Items.AddRange(new object[] {
															 protocolComboBoxItem1,
															 protocolComboBoxItem2,
															 protocolComboBoxItem3,
															 protocolComboBoxItem4});
            protocolComboBox.SelectedIndex = selectedProtocol;
            durationLabel.Text = LabelManager.GetString("durationLabel", culture);
            msLabel.Text = LabelManager.GetString("msLabel", culture);
            generalSettingsButton.Text = LabelManager.GetString("protocolSelectionButton", culture);
            teachWarning.Text = LabelManager.GetString("teachWarning", culture);
            disableTeachRadioButton.Text = LabelManager.GetString("disableTeachRadioButton", culture);
            enableTeachRadioButton.Text = LabelManager.GetString("enableTeachRadioButton", culture);
            teachButtonGroupBox.Text = LabelManager.GetString("teachButtonGroupBox", culture);
            baudRateLabel.Text = LabelManager.GetString("baudRateLabel", culture);
            dataBitsLabel.Text = LabelManager.GetString("dataBitsLabel", culture);
            stopBitLabel.Text = LabelManager.GetString("stopBitLabel", culture);
            parityLabel.Text = LabelManager.GetString("parityLabel", culture);
            // The three parity entries are replaced in place, which needs the combo box to already
            // hold at least three items.
            parityComboBox.Items[0] = LabelManager.GetString("parity_item0", culture);
            parityComboBox.Items[1] = LabelManager.GetString("parity_item1", culture);
            parityComboBox.Items[2] = LabelManager.GetString("parity_item2", culture);
            triggerLabel.Text = LabelManager.GetString("trigger_label", culture);
            headerLabel.Text = LabelManager.GetString("header_label", culture);
            terminatorLabel.Text = LabelManager.GetString("terminator_label", culture);
            communicationButton.Text = LabelManager.GetString("comunication_button", culture);
            // One resource key supplies the text of both DEC labels, and another both SYM labels.
            DEC_label1.Text = LabelManager.GetString("DEC_label", culture);
            DEC_label2.Text = LabelManager.GetString("DEC_label", culture);
            SYM_label1.Text = LabelManager.GetString("SYMBOL_label", culture);
            SYM_label2.Text = LabelManager.GetString("SYMBOL_label", culture);
            tabPage6.Text = LabelManager.GetString("tabPage6", culture);
            groupBox1.Text = LabelManager.GetString("groupBox1", culture);
            groupBox2.Text = LabelManager.GetString("groupBox2", culture);
            commComboBoxItem1 = LabelManager.GetString("commComboBoxItem1", culture);
            commComboBoxItem2 = LabelManager.GetString("commComboBoxItem2", culture);
            // Same save, rebuild and restore of the selected index as for protocolComboBox.
            int commSelected = comProtocolComboBox.SelectedIndex;
            comProtocolComboBox.Items.Clear();
            comProtocolComboBox.Items.AddRange(new object[] {
																commComboBoxItem1,
																commComboBoxItem2});
            comProtocolComboBox.SelectedIndex = commSelected;
            comProtocolLabel.Text = LabelManager.GetString("comProtocolLabel", culture);
            lenghtResStringCheckBox.Text = LabelManager.GetString("lenghtResStringCheckBox", culture);
            okResStringCheckBox.Text = LabelManager.GetString("okResStringCheckBox", culture);
            this.updateBootButton.Text = LabelManager.GetString("updateBootButton", culture);
            this.ResumeLayout();
        }
        #endregion

        /// <summary>
        /// Returns the current selected slot.
        /// </summary>
        /// <returns>The current selected slot as an int value</returns>
        public int GetSelectedSlot()
        {
            // Zero-based: the grid row showing slot "3" gives 2.
            return _selectedRow;
        }
        /// <summary>
        /// Activates or deactivates the buttons (eraseAllButton,eraseSelectedButton,changeInspectionButton,openButton)
        /// </summary>
        /// <param name="enabled">true to activate the buttons</param>
        public void SetButtonsEnabled(bool enabled)
        {
            if (this.InvokeRequired)
            {
                SetButtonEnabledCallBack d = new SetButtonEnabledCallBack(SetButtonsEnabled);
                this.Invoke(d, new object[] { enabled });
            }
            else
            {
                // The two erase buttons change only when deleteEnable is set; otherwise they keep
                // their current state.
                if (deleteEnable)
                {
                    eraseAllButton.Enabled = enabled;
                    eraseSelectedButton.Enabled = enabled;
                }
                // These are set to the given value without the slot checks SelectionChanged
                // applies, so enabling turns open and change-inspection on for any slot.
                changeInspectionButton.Enabled = enabled;
                openButton.Enabled = enabled;
                chooseFileButton.Enabled = enabled;
                networkChangesButton.Enabled = enabled;
                suggIPButton.Enabled = enabled;
            }
        }
        /// <summary>
        /// Returns the name introduced in the vision tool
        /// </summary>
        /// <returns>The inspection Name as a string</returns>
        public string GetInspectionName()
        {
            return inspectionName;
        }

        /// <summary>
        /// Only stores the flag in _canClose.
        /// </summary>
        public void CanClose(bool canClose)
        {
            _canClose = canClose;
        }
        /// <summary>
        /// This method sets the text of the firmware update information label
        /// </summary>
        /// <param name="message">text to visualize</param>
        public void SetUpdateFWLabel(string message)
        {
            if (this.InvokeRequired)
            {
                SetUpdateFWLabelCallBack d = new SetUpdateFWLabelCallBack(SetUpdateFWLabel);
                this.Invoke(d, new object[] { message });
            }
            else
            {
                infoFWLabel.Text = message;
                // Text is assigned first, even when null; the 3D border appears only for a
                // non-empty message.
                if (message != null && message.Length > 0)
                    infoFWLabel.BorderStyle = BorderStyle.Fixed3D;
                else
                    infoFWLabel.BorderStyle = BorderStyle.None;
                this.ResumeLayout();
            }
        }
        /// <summary>
        /// This method sets the state of the UpdateFW enable, for instance, when the user has 
        /// selected a valid version for the firmware to be updated.
        /// </summary>
        public bool FWUpdateEnable
        {
            // The stored flag and the button's Enabled state are kept equal only through this
            // setter.
            get { return _fwUpdateEnable; }
            set
            {
                _fwUpdateEnable = value;
                updateFWButton.Enabled = value;
            }
        }
        /// <summary>
        /// Write-only: the button's own Enabled state is the only record of the value.
        /// </summary>
        public bool RescueUpdateEnable
        {
            set
            {
                updateRescueButton.Enabled = value;
            }
        }
        /// <summary>
        /// Write-only, like RescueUpdateEnable, and bound to updateBootButton.
        /// </summary>
        public bool BootloaderUpdateEnable
        {
            set
            {
                updateBootButton.Enabled = value;
            }
        }
        /// <summary>
        /// Write-only; hides or shows the rescue update button.
        /// </summary>
        public bool UpdateRescueVisible
        {
            set
            {
                updateRescueButton.Visible = value;
            }
        }
        /// <summary>
        /// Write-only; hides or shows the boot update button.
        /// </summary>
        public bool BootloaderUpdateVisible
        {
            set
            {
                updateBootButton.Visible = value;
            }
        }
        /// <summary>
        /// Plain access to the path that chooseFileButton_Click also writes; nothing here checks
        /// the path.
        /// </summary>
        public string FirmwareFile
        {
            get { return firmwareFile; }
            set { firmwareFile = value; }
        }
        public string RescueFirmwareFile
        {
            get { return rescueFirmwareFile; }
            set { rescueFirmwareFile = value; }
        }
        public string BootFirmwareFile
        {
            get { return bootFirmwareFile; }
            set { bootFirmwareFile = value; }
        }

        /// <summary>
        /// Sets whether the long or the short sensor name label is shown.
        /// </summary>
        /// <param name="longName">true to show the long name label</param>
        public void SetLongName(bool longName)
        {
            // Both branches set the same MaxLength of 20; only the label text differs. The texts
            // come from the fields filled by UpdateCulture.
            _longName = longName;
            if (_longName)
            {
                nameTextBox.MaxLength = 20;
                nameLabel3.Text = nameLong;
            }
            else
            {
                nameTextBox.MaxLength = 20;
                nameLabel3.Text = nameShort;
            }
        }

        /// <summary>
        /// Sets or gets the state of the Serial configuration panel (TAB 4).
        /// </summary>
        public bool SerialConfigurationEnabled
        {
            get
            {
                // Reports enabled only when all four serial combo boxes are enabled.
                return baudRateComboBox.Enabled &&
                    dataBitComboBox.Enabled &&
                    parityComboBox.Enabled &&
                    stopBitComboBox.Enabled;
            }
            set
            {
                baudRateComboBox.Enabled = value;
                dataBitComboBox.Enabled = value;
                parityComboBox.Enabled = value;
                stopBitComboBox.Enabled = value;
                // The protocol selector follows the value except for an Ethernet connection, where
                // it is always disabled.
                if (paramSelected.Communication != (int)CommunicationType.ETHERNET)
                {
                    comProtocolComboBox.Enabled = value;
                }
                else
                {
                    comProtocolComboBox.Enabled = false;
                }
                // These four controls are also set by EthCommConfigurationEnabled, so whichever
                // setter runs last decides their state.
                headerStringRadioButton.Enabled = value;
                headerStringTextBox.Enabled = value;
                terminatorStringRadioButton.Enabled = value;
                terminatorStringTextBox.Enabled = value;
            }
        }

        /// <summary>
        /// Sets or gets the state of the Ethernet configuration panel (TAB 5).
        /// </summary>
        public bool EthCommConfigurationEnabled
        {
            set
            {
                // Write-only; it changes only the header and terminator boxes and their radios,
                // the same controls as the serial setter's last lines.
                headerStringTextBox.Enabled = value;
                terminatorStringTextBox.Enabled = value;
                headerStringRadioButton.Enabled = value;
                terminatorStringRadioButton.Enabled = value;
            }
        }
        /// <summary>
        /// Returns the state of the Communication Configuration Tab
        /// </summary>
        public bool CommunicationConfigurationEnabled
        {
            // The panel's own Enabled state is both the stored value and what the getter returns.
            get { return panel4.Enabled; }
            set
            {
                panel4.Enabled = value;
                // Enabling adds tabPage6 only when it is absent, so repeated calls do not add it
                // twice; disabling removes it from the tab control.
                if (panel4.Enabled)
                {
                    if (!gradientTab1.TabPages.Contains(this.tabPage6))
                        gradientTab1.TabPages.Add(tabPage6);
                }
                else
                {
                    gradientTab1.TabPages.Remove(tabPage6);
                }
            }
        }

        /// <summary>
        /// Sets or gets the serial parameters selected.
        /// </summary>
        public SerialParam SERIAL_PARAM
        {
            get { return paramSelected; }
            set
            {
                // The parameters are stored first, then pushed into the controls. Baud rate, data
                // bits and stop bits are matched as strings, so BaudRate 9600 selects the item
                // "9600".
                paramSelected = value;
                baudRateComboBox.SelectedItem = paramSelected.BaudRate.ToString();
                dataBitComboBox.SelectedItem = paramSelected.DataBits.ToString();
                // ParityType is used directly as an index and has to fall within the parity combo
                // box's item count.
                parityComboBox.SelectedIndex = paramSelected.ParityType;
                stopBitComboBox.SelectedItem = paramSelected.StopBits.ToString();
                switch (paramSelected.Communication)
                {
                    // The CommunicationType value is used as the combo index, so the item order
                    // has to match the enum order.
                    case (int)CommunicationType.SERIAL422:
                        comProtocolComboBox.Enabled = true;
                        comProtocolComboBox.SelectedIndex = (int)CommunicationType.SERIAL422;
                        break;
                    case (int)CommunicationType.SERIAL232:
                        comProtocolComboBox.Enabled = true;
                        comProtocolComboBox.SelectedIndex = (int)CommunicationType.SERIAL232;
                        break;
                    // Ethernet disables the selector and clears its selection with -1. An unknown
                    // value leaves the selector as it was.
                    case (int)CommunicationType.ETHERNET:
                        comProtocolComboBox.Enabled = false;
                        comProtocolComboBox.SelectedIndex = -1;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Sets or gets the input trigger string
        /// </summary>
        public string TriggerString
        {
            get
            {
                // Returns the decoded string, with codes such as <13> turned into the raw
                // characters.
                return GetStringFromTextBox(triggerStringTextBox);
            }
            set
            {
                // Stores the string encoded, truncated to its first 7 characters.
                SetTextBoxText(triggerStringTextBox, value);
            }
        }
        /// <summary>
        /// Sets or gets the result header string
        /// </summary>
        public string HeaderString
        {
            get
            {
                // Decoded like TriggerString.
                return GetStringFromTextBox(headerStringTextBox);
            }
            set
            {
                // Encoded and truncated like TriggerString.
                SetTextBoxText(headerStringTextBox, value);
            }
        }
        /// <summary>
        /// Sets or gets the result terminator string
        /// </summary>
        public string TerminatorString
        {
            get
            {
                // Decoded like TriggerString.
                return GetStringFromTextBox(terminatorStringTextBox);
            }
            set
            {
                // Encoded and truncated like TriggerString.
                SetTextBoxText(terminatorStringTextBox, value);
            }
        }

        /// <summary>
        /// This method translates the text of a textbox, where characters may be written
        /// as their decimal code between angle brackets, into the corresponding string.
        /// i.e. <13><10> will be translated into a carriage return and a line feed
        /// </summary>
        /// <param name="tb">textBox to analyze</param>
        /// <returns>String value to be used</returns>
        private string GetStringFromTextBox(TextBox tb)
        {
            // Builds the result one character at a time; an empty box gives an empty string.
            string str = "";
            for (int i = 0; i < tb.Text.Length; i++)
            {
                char c = tb.Text[i];
                if (c == '<')
                {
                    // A code is recognised only when the first '>' after the '<' is at most three
                    // positions away, so at most two characters can lie between them. "<13>"
                    // qualifies, while in "<127>" the '<' is copied literally and the rest follows
                    // character by character.
                    int end = tb.Text.IndexOf('>', i);
                    if (end >= 0 && end <= i + 3)
                    {
                        // Worked example: "A<13><10>" yields 'A', a carriage return and a line
                        // feed.
                        string temp = tb.Text.Substring(i + 1, end - (i + 1));
                        try
                        {
                            // A number becomes the character with that code. Text that does not
                            // parse, as in "<ab>", is kept without its brackets, and "<>"
                            // disappears entirely.
                            int t = int.Parse(temp);
                            str += ((char)t).ToString();
                        }
                        catch
                        {
                            str += temp;
                        }
                        // Jumps to the '>'; the loop's increment then continues after it.
                        i = end;
                    }
                    else
                    {
                        str += c.ToString();
                    }
                }
                else
                {
                    str += c.ToString();
                }
            }
            return str;
        }


        /// <summary>
        /// Places in the textbox the characters contained on the string, writing the control
        /// characters as their decimal code between angle brackets (see GetStringFromTextBox).
        /// If the length of the input exceeds 7 chars, only the first 7 will be placed.
        /// </summary>
        /// <param name="tb">textBox to use</param>
        /// <param name="text">string to write as TRIGGER, HEADER, TRAILER component</param>
        private void SetTextBoxText(TextBox tb, string text)
        {
            // The box is cleared first and rebuilt one character at a time.
            tb.Text = "";
            // The cap applies to the raw string before encoding, so the box can show more than 7
            // characters: "\r\n" becomes "<13><10>", which is 8.
            if (text.Length > 7)
                text = text.Substring(0, 7);
            foreach (char c in text)
            {
                // Only characters below a space (codes 0 to 31) are encoded, and their codes have
                // at most two digits, which is what GetStringFromTextBox accepts back.
                if (c < ' ')
                {
                    tb.Text += "<"
                        + ((int)c).ToString()
                        + ">";
                }
                else
                {
                    tb.Text += c.ToString();
                }
            }
        }


        /// <summary>
        /// Checks if the length of the content of the textbox is valid
        /// </summary>
        /// <param name="tb">TextBox to check </param>
        /// <returns>True if the length of the string given by tb is valid</returns>
        private bool CheckLen(TextBox tb)
        {
            string str = GetStringFromTextBox(tb);
            // Measured on the decoded string, so "<13><10>" counts as 2. Valid means 6 characters
            // or fewer.
            return str.Length < 7;
        }
        /// <summary>
        /// Gets the text box currently selected as TRIGGER, HEADER or TERMINATOR
        /// </summary>
        /// <returns>Text box currently selected</returns>
        private TextBox GetSelectedTextBox()
        {
            // The first checked radio decides the box. With none checked, the trigger radio gets
            // checked as a side effect and its box is returned.
            if (triggerStringRadioButton.Checked)
                return this.triggerStringTextBox;
            else if (headerStringRadioButton.Checked)
                return this.headerStringTextBox;
            else if (terminatorStringRadioButton.Checked)
                return this.terminatorStringTextBox;
            else
                triggerStringRadioButton.Checked = true;
            return this.triggerStringTextBox;
        }
        /// <summary>
        /// Adds a character to the textbox currently selected
        /// </summary>
        /// <param name="c">character to be inserted</param>
        private void AddChar(char c)
        {
            // The box is decoded, the character appended and the result re-encoded, so a control
            // character such as 13 appears as "<13>". When the decoded text already has 7
            // characters, SetTextBoxText's cap drops the new one.
            TextBox tb = GetSelectedTextBox();
            string str = GetStringFromTextBox(tb);
            str += c.ToString();
            SetTextBoxText(tb, str);
        }

        /// <summary>
        /// This method sends a user event for deleting all slots
        /// </summary>
        /// <param name="sender">Object that raise the event</param>
        /// <param name="e">Event arguments</param>
        private void eraseAllButton_Click(object sender, System.EventArgs e)
        {
            // _work is set before the event is raised, so it already holds the request while
            // subscribers run. The memory bar is reset only after they return.
            _work = WorkRequested.DELETE_ALL_SLOT;
            ActivateUserEvent(new UserEventArgs(25, 0, null));
            memoryProgressBar.Value = 0;
        }

        /// <summary>
        /// This method sends a user event for deleting the current slot
        /// </summary>
        /// <param name="sender">Object that raise the event</param>
        /// <param name="e">Event arguments</param>
        private void eraseSelectedButton_Click(object sender, System.EventArgs e)
        {
            _work = WorkRequested.DELETE_SELECTED_SLOT;
            // Same order as erase all, with code 1 for the selected slot.
            ActivateUserEvent(new UserEventArgs(25, 1, null));
            memoryProgressBar.Value = 0;
        }

        /// <summary>
        /// This method send a user event for changing the current inspection
        /// </summary>
        /// <param name="sender">Object that raise the event</param>
        /// <param name="e">Event arguments</param>
        private void changeInspectionButton_Click(object sender, System.EventArgs e)
        {
            _work = WorkRequested.CHANGE_INSPECTION;
            // Same order again, with code 2 for changing the inspection.
            ActivateUserEvent(new UserEventArgs(25, 2, null));
            memoryProgressBar.Value = 0;
        }
        /// <summary>
        /// This method sends a user event for changing the network settings
        /// </summary>
        /// <param name="sender">Object that raise the event</param>
        /// <param name="e">Event arguments</param>
        private void networkChangesButton_Click(object sender, System.EventArgs e)
        {

            if (this.sIp0.Value == 0 || this.sIp3.Value == 255 ||
                (this.sIp0.Value == 0 && this.sIp1.Value == 0 && this.sIp2.Value == 0 && this.sIp3.Value == 0) ||
                (this.sIp0.Value == 255 && this.sIp1.Value == 255 && this.sIp2.Value == 255 && this.sIp3.Value == 255) ||
                (this.sIp0.Value == 127 && this.sIp1.Value == 0 && this.sIp2.Value == 0 && this.sIp3.Value == 1))
            {
                ActivateUserEvent(new UserEventArgs(25, 14, this.S_IP));
            }
            else if (this.sMask0.Value == 255 && this.sMask1.Value == 255 &&
                   this.sMask2.Value == 255 && this.sMask3.Value == 255)
            {
                ActivateUserEvent(new UserEventArgs(25, 14, this.S_MASK));
            }
            else
            {
                // Only a valid address and mask record CHANGE_IP and reset the network bar.
                _work = WorkRequested.CHANGE_IP;
                ActivateUserEvent(new UserEventArgs(25, 3, null));
                networkProgressBar.Value = 0;
            }
        }
        /// <summary>
        /// This method sends a user event for suggesting a valid IP to the sensor
        /// </summary>
        /// <param name="sender">Object that raise the event</param>
        /// <param name="e">Event arguments</param>
        private void suggIPButton_Click(object sender, System.EventArgs e)
        {
            // Raises code 4 without changing _work.
            ActivateUserEvent(new UserEventArgs(25, 4, null));
            networkProgressBar.Value = 0;
        }

        /// <summary>
        /// Subscribers receive this window as the sender and the UserEventArgs built by the
        /// handlers here.
        /// </summary>
        public event UserEventHandler UserEvent;
        /// <summary>
        /// This method activates a User Event 
        /// </summary>  
        public virtual void ActivateUserEvent(UserEventArgs eventArgs)
        {
            // Subscribers run synchronously on the calling thread; with none attached, nothing
            // happens. Being virtual, a derived form can change how events are raised.
            if (UserEvent != null)
            {
                UserEvent(this, eventArgs);
            }
        }
        /// <summary>
        /// This method sends a user event for firing the save job
        /// </summary>
        /// <param name="sender">Object that raise the event</param>
        /// <param name="e">Event arguments</param>
        private void saveButton_Click(object sender, System.EventArgs e)
        {
            _work = WorkRequested.SAVE_INSPECTION;
            // The inspection name typed by the user travels as the event's data.
            ActivateUserEvent(new UserEventArgs(25, 6, inspNameTextBox.Text));
            memoryProgressBar.Value = 0;
        }


        /// <summary>
        /// This method sends the user event for choosing a firmware file.
        /// </summary>
        /// <param name="sender">Object that raise the event</param>
        /// <param name="e">Event arguments</param>
        private void chooseFileButton_Click(object sender, System.EventArgs e)
        {
            // The dialog opens in _firmwareDir and offers .sfw2 files first, selected by
            // FilterIndex 1, then .sfw files, one file at a time.
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.InitialDirectory = _firmwareDir;
            openFileDialog.Filter =
                "Firmware Files (*.sfw2)|*.sfw2" +
                "|Firmware Files (*.sfw)|*.sfw";
            openFileDialog.FilterIndex = 1;
            openFileDialog.Multiselect = false;
            // Cancelling the dialog changes nothing and raises no event.
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The chosen path becomes FirmwareFile and FW_DIR also receives the full file
                // path; then the event with code 11 is raised.
                firmwareFile = openFileDialog.FileName;
                FW_DIR = firmwareFile;
                ActivateUserEvent(new UserEventArgs(25, 11, null));
            }
        }
    }
}
