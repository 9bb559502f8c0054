/*
 * Handles the user events raised by the sensor settings window, switching on the event's action
 * code. Most actions first check that settingsWorker is idle, copy the window's values into form
 * fields, start settingsTimer as a watchdog and then start the background worker with a
 * WorkRequested value that names the job. A few actions act at once on the UI thread: suggesting
 * an IP, setting the teach button or the result-string options, and checking a chosen firmware
 * file. The firmware check reads either a plain SFW file name or an SFW2 ZIP package, and turns
 * the outcome into labels and enable flags on the window. If the watchdog fires, the tick handler
 * cancels the worker and closes the window, while progress reports go to the window's matching
 * progress bar.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using InspManagerDLL;
using VisionToolLibrary5;
using VisionToolLibrary5.Utils;
using ICSharpCode.SharpZipLib.Zip;
using PelraLor;
using CustomSteps;
using System.Net.NetworkInformation;
using System.Resources;

namespace LayoutEFbis
{
    public partial class Form1 : Form
    {
        #region SettingsEvents

        /// <summary>
        /// Reads se._action and, for some actions, se._value, which holds a string for action 6 and
        /// a bool array for action 10. Every branch that calls RunWorkerAsync starts settingsTimer
        /// just before it, so each background job has a time limit. Codes 12 and 13 have no case
        /// and are ignored.
        /// </summary>
        private void sensorSettingsWindow_UserEvent(object sender, VisionToolLibrary5.UserEventArgs se)
        {
            switch(se._action)
            {
                case 0: //ERASE ALL
                    // RunWorkerAsync throws InvalidOperationException while the worker is still
                    // running. This check instead shows an error and logs which job is still
                    // running, using settingsWorkerWork.
                    if(settingsWorker.IsBusy)
                    {
                        DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message32);
                        LogUtilities.PrintLogMessage("SettingsWorker busy. \nWork request: ERASE ALL \nPrevious work: " + SensorSettingsWindow.GetWork(settingsWorkerWork));
                    }
                    else
                    {
                        // The job starts only when the confirmation returns true. Passing true
                        // here and false in ERASE SELECTED lets the prompt tell the two kinds of
                        // delete apart.
                        if(AskBeforeDelete(true))
                        {
                            // This watchdog interval is much longer than the one for erasing a
                            // single slot. If the worker has not finished when it elapses,
                            // settingsTimer_Tick cancels the job and closes the window.
                            settingsTimer.Interval = 100000;
                            settingsTimer.Start();
                            settingsWorker.RunWorkerAsync(PelraLor.WorkRequested.ERASE_ALL);
                        }
                    }
                    break;

                case 1: //ERASE SELECTED
                    if(settingsWorker.IsBusy)
                    {
                        DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message32);
                        LogUtilities.PrintLogMessage("SettingsWorker busy. \nWork request: ERASE SELECTED \nPrevious work: " + SensorSettingsWindow.GetWork(settingsWorkerWork));
                    }
                    else
                    {
                        if(AskBeforeDelete(false))
                        {
                            // The selected slot is copied into a field before the worker starts,
                            // so the job reads a value that later clicks in the window cannot
                            // change.
                            _deletingSlot = sensorSettingsWindow.GetSelectedSlot();
                            settingsTimer.Interval = 6000;
                            settingsTimer.Start();
                            settingsWorker.RunWorkerAsync(PelraLor.WorkRequested.ERASE_SELECTED);
                        }
                    }
                    break;

                case 2: //CHANGE INSPECTION
                    if(settingsWorker.IsBusy)
                    {
	                    DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message32);
	                    LogUtilities.PrintLogMessage("SettingsWorker busy. \nWork request: CHANGE INSPECTION \nPrevious work: " + SensorSettingsWindow.GetWork(settingsWorkerWork));
                    }
                    else
                    {
                        // CHANGE INSPECTION works on the slot captured here in _savingSlot, which
                        // is the same field that SAVE INSPECTION and the image load sequence use.
                        _savingSlot = sensorSettingsWindow.GetSelectedSlot();
                        settingsTimer.Interval = 10000;
                        settingsTimer.Start();
                        settingsWorker.RunWorkerAsync(PelraLor.WorkRequested.CHANGE_INSPECTION);
                    }
                    break;

                case 3: //CHANGE NETWORK SETTINGS
                    if(settingsWorker.IsBusy)
                    {
                        DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message32);
                        LogUtilities.PrintLogMessage("SettingsWorker busy. \nWork request: CHANGE NETWORK SETTINGS \nPrevious work: " + SensorSettingsWindow.GetWork(settingsWorkerWork));
                    }
                    else
                    {
                        // A DHCP_STATUS of 0 takes the static-address path, which checks the
                        // address and mask. Any other value goes to the branch that blanks newIP
                        // and newMask.
                        _dhcpStatus = sensorSettingsWindow.DHCP_STATUS;
                        if(_dhcpStatus == 0)
                        {
                            newIP = sensorSettingsWindow.S_IP;
                            newMask = sensorSettingsWindow.S_MASK;
                            if(newIP.Equals("0.0.0.0") || newMask.Equals("0.0.0.0"))
                            {
                                //NOTIFY USER THAT THERE WERE SOME PROBLEMS
                                DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message33);
                                //SUGGEST STATIC IP
                                string[] hostIP = LogUtilities.GetMyAddresses().Split('&');
                                // GetMyAddresses is split on '&'. Part 1 is used to work out the
                                // suggested IP and part 2 is used as the mask as it stands, so the
                                // string must have at least three parts.
                                sensorSettingsWindow.S_IP = LogUtilities.CalculateSuggestedIP(hostIP[1]);
                                sensorSettingsWindow.S_MASK = hostIP[2];

                                return;
                            }
                        }
                        else
                        {
                            // In DHCP mode the worker receives empty address and mask strings.
                            newIP = "";
                            newMask = "";
                        }

                        newName = sensorSettingsWindow.SVSName;
                        // An empty sensor name puts back the current name, both in the field and
                        // in the window, shows an info message and starts no job. The user can
                        // then try again.
                        if (newName.Length <= 0)
                        {
                            newName = _currentSVSName;
                            sensorSettingsWindow.SVSName = _currentSVSName;
                            DisplayMessage((int)LogMessageType.INFO_MSG, workerWindow_message74);
                            return;
                        }

                        // The name, address and mask have been checked by this point. The worker
                        // reads them from newName, newIP and newMask.
                        settingsTimer.Interval = 10000;
                        settingsTimer.Start();
                        settingsWorker.RunWorkerAsync(PelraLor.WorkRequested.CHANGE_NETWORK_SETTINGS);
                    }
                    break;

                case 4: //SUGGEST STATIC IP
                    // Works the same way as the suggestion inside CHANGE NETWORK SETTINGS, but
                    // only fills the window. Nothing is sent to the sensor.
                    string[] hostIp = LogUtilities.GetMyAddresses().Split('&');
                    sensorSettingsWindow.S_IP = LogUtilities.CalculateSuggestedIP(hostIp[1]);
                    sensorSettingsWindow.S_MASK = hostIp[2];
                    break;

                case 5: //SET IP STATUS
                    // Only records the DHCP choice. The value is read again when network settings
                    // are applied.
                    _dhcpStatus = sensorSettingsWindow.DHCP_STATUS;
                    break;

                case 6: //SAVE INSPECTION TO SYSTEM
                    if (settingsWorker.IsBusy)
                    {
                        DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message32);
                        LogUtilities.PrintLogMessage("SettingsWorker busy. \nWork request: SAVE INSPECTION \nPrevious work: " + SensorSettingsWindow.GetWork(settingsWorkerWork));
                    }
                    else
                    {
                        _savingSlot = sensorSettingsWindow.GetSelectedSlot();
                        // se._value must be a string for this action. An empty name is replaced
                        // with _defaultInspName before it is shown in the toolbar.
                        _curInspection.InspectionName = (string)se._value;
                        if (_curInspection.InspectionName.Length <= 0)
                        {
                            _curInspection.InspectionName = _defaultInspName;
                        }
                        toolStripNameTextBox.Text = _curInspection.InspectionName;

                        // Each character above 127 in the original name removes the first
                        // remaining copy of that character from strippedName, so repeated
                        // characters are all removed. For example, "Pèzzè" becomes "Pzz". found
                        // records whether any character was removed.
                        bool found = false;
                        string strippedName = _curInspection.InspectionName;
                        //remove non-ASCII characters from the name
                        foreach (char insp in _curInspection.InspectionName.ToCharArray())
                        {
                            if (insp > 127)
                            {
                                found = true;
                                strippedName = strippedName.Remove(strippedName.IndexOf(insp), 1);
                            }
                        }
                        // The stripped name is used only when CompareVersions returns zero or less
                        // against "1.2" and something was removed. For other inspection versions
                        // the name keeps its non-ASCII characters and errorLabel stays as it is.
                        if (InspVersion.CompareVersions(_curInspection.InspectionVersion.ToString(), "1.2") <= 0 && found)
                        {
                            errorLabel.Visible = true;
                            toolStripNameTextBox.Text = strippedName;
                            _curInspection.InspectionName = toolStripNameTextBox.Text;
                        }

                        // SAVE INSPECTION uses the inspection name and _savingSlot set above. It
                        // gets a 30000 watchdog interval.
                        settingsTimer.Interval = 30000;
                        settingsTimer.Start();
                        settingsWorker.RunWorkerAsync(PelraLor.WorkRequested.SAVE_INSPECTION);
                    }

                    break;

                case 7: //CLOSE WINDOW
                    if (settingsWorker.IsBusy)
                    {
                        // When a job is still running, CanClose(false) keeps the window open, so a
                        // job never loses its window. Menus and console stay disabled until a
                        // later close request.
                        LogUtilities.PrintLogMessage("Close sensor settings window: SettingsWorker busy. \nPrevious work: " + PelraLor.SensorSettingsWindow.GetWork(settingsWorkerWork));
                        sensorSettingsWindow.CanClose(false);
                    }
                    else
                    {
                        sensorSettingsWindow.CanClose(true);

                        // Resets the form state when the window was opened for LOAD_INSPECTION and
                        // performedOperation is still false.
                        if (sensorSettingsWindow.WORK == PelraLor.WorkRequested.LOAD_INSPECTION && !performedOperation)
                        {
                            ResetState();
                        }

                        menuStrip1.Enabled = true;
                        toolStrip1.Enabled = true;
                        // Closing the window enables the menu, the toolbar and step 1 again.
                        stepsPanel1.SetStepEnabled(1, true);

                        // The console is enabled again only when the sensor is not OFFLINE, not in
                        // RESCUE_15 and not live. It goes back to its saved _consoleEnabled
                        // setting.
                        if (_state != State.OFFLINE && !_live && _state != State.RESCUE_15)
                        {
                            SetConsoleEnabled(_consoleEnabled);
                        }

                        // A diagnostic run that was waiting for the window to close is released by
                        // enabling its Run button and clearing the pending flag.
                        if (diagnosticPending)
                        {
                            diagnosticPending = false;
                            diagnosticPanel.RunButtonEnabled = true;
                        }
                    }
                    break;

                case 8: //UPDATE FIRMWARE
                    if (settingsWorker.IsBusy)
                    {
                        LogUtilities.PrintLogMessage("SettingsWorker busy. \nWork request: UPDATE FIRMWARE \nPrevious work: " + SensorSettingsWindow.GetWork(settingsWorkerWork));
                        DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message32);
                    }
                    else
                    {
                        // Firmware updates get the longest watchdog interval in this handler,
                        // 800000.
                        settingsTimer.Interval = 800000;
                        settingsTimer.Start();
                        settingsWorker.RunWorkerAsync(PelraLor.WorkRequested.UPDATE_FIRMWARE);
                    }
                    break;

                case 9: //UPDATE IMAGE LOAD SEQUENCE
                    // This action skips the IsBusy check and does not use settingsWorker. It
                    // starts the watchdog and runs the load through StartNewTask with the selected
                    // slot and image count.
                    settingsTimer.Interval = 30000;
                    settingsTimer.Start();
                    _savingSlot = sensorSettingsWindow.GetSelectedSlot();
                    _curSVSInspId = _savingSlot;
                    _imagesToLoad = sensorSettingsWindow.ImagesToLoad;
                    StartNewTask((int)TaskType.TASK_LOAD_CLOSE_SETTINGS); 
                    break;

                case 10:
                    if (settingsWorker.IsBusy)
                    {
                        DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message32);
                        LogUtilities.PrintLogMessage("SettingsWorker busy. \nWork request: INSPECTION SELECTION PROTOCOL \nPrevious work: " + SensorSettingsWindow.GetWork(settingsWorkerWork));
                    }
                    else
                    {
                        // se._value is a three-element bool array. Index 0 asks to set the teach
                        // button, index 1 asks for the IR touch system setup (pulse and protocol),
                        // and index 2 asks for the turbo clock mode.
                        bool[] tmp = (bool[])se._value;
                        if (tmp[1])
                        {
                            _digIODuration = sensorSettingsWindow.DigitalIOPulse;
                            // Turns the window's protocol enum into the text stored in
                            // _inspSelProt. Any value not listed falls back to "BASIC".
                            switch(sensorSettingsWindow.INSPECTION_SELECTION_PROTOCOL)
                            {
                                case PelraLor.Protocol.BASIC_ISP:
                                    _inspSelProt = "BASIC";
                                    break;
                                case PelraLor.Protocol.ADVANCED_ISP:
                                    _inspSelProt = "ADVANCED";
                                    break;
                                case PelraLor.Protocol.ADVANCED_ISP_TEACH_ENABLED:
                                    _inspSelProt = "ADVANCEDTEACH";
                                    break;
                                case PelraLor.Protocol.TEACH_BY_SIGNAL:
                                    _inspSelProt = "TEACH";
                                    break;
                                default:
                                    _inspSelProt = "BASIC";
                                    break;
                            }
                            // Only the interval is set here. The timer starts further down, when
                            // one of the worker jobs is chosen.
                            settingsTimer.Interval = 10000;
                        }

                        if (tmp[0])
                        {
                            bool res = false;
                            string str = "";
                            // The teach button is set directly through svsConnManager on the UI
                            // thread, not through the worker. TEACH_BTN_STATUS 0 sends 0 and any
                            // other value sends 1.
                            if (sensorSettingsWindow.TEACH_BTN_STATUS == 0)
                            {
                                res = svsConnManager.SetTeachButton(0);
                                str = workerWindow_message66;
                            }
                            else
                            {
                                res = svsConnManager.SetTeachButton(1);
                                str = workerWindow_message67;
                            }
                            if (res)
                            {
                                DisplayMessage((int)LogMessageType.INFO_MSG, str, true);
                            }
                            else
                            {
                                DisplayMessage((int)LogMessageType.INFO_MSG, workerWindow_message55);
                            }
                            // When the teach button is the only change, no worker job follows, so
                            // the window is closed here.
                            if (tmp[0] && !tmp[1] && !tmp[2])
                            {
                                sensorSettingsWindow.Close();
                            }
                        }
                        if (tmp[2])
                        {
                            Console.WriteLine("Turbo selection: "+sensorSettingsWindow.TURBO_STATUS);
                            if (sensorSettingsWindow.TURBO_STATUS == 1)
                            {
                                // TURBO_STATUS 1 selects "TURBO". Any other value selects
                                // "NORMAL".
                                _clockMode = "TURBO";
                            }
                            else
                            {
                                _clockMode = "NORMAL";
                            }
                            settingsTimer.Interval = 10000;
                        }
                        // Picks one job from flags 1 and 2. Both flags start the combined job,
                        // only flag 1 starts IRTOUCHSYSTEM_SETUP, and only flag 2 starts
                        // INSPECTION_SELECTION_PROTOCOL. When both are false, no job or timer is
                        // started.
                        if (tmp[2] && tmp[1]) //IRTOUCHSYSTEM_PROTOCOL_SETUP
                        {
                            settingsTimer.Start();
                            settingsWorker.RunWorkerAsync(PelraLor.WorkRequested.IRTOUCHSYSTEM_PROTOCOL_SETUP);
                        }
                        else if (tmp[1]) //IRTOUCHSYSTEM_SETUP
                        {
                            settingsTimer.Start();
                            settingsWorker.RunWorkerAsync(PelraLor.WorkRequested.IRTOUCHSYSTEM_SETUP);
                        }
                        else if (tmp[2]) //INSPECTION_SELECTION_PROTOCOL
                        {
                            settingsTimer.Start();
                            settingsWorker.RunWorkerAsync(PelraLor.WorkRequested.INSPECTION_SELECTION_PROTOCOL);
                        }
                    }
                    break;
                case 11:
                    {
                        // All outcome flags start as false, and knownVer starts as true. Each
                        // check below can only set its own flag, so a failed or skipped check
                        // leaves the matching update disabled.
                        compatible = fwCompatible = hwCompatible = rescueEnabled = bootEnabled = false;
                        knownVer = true;
                        int hwRev = 0;

                        // hwRev stays 0 when FW_114 is true. Zero counts as a compatible revision
                        // in the SFW branch.
                        if (!FW_114)
                        {
                            hwRev = svsConnManager.GetHardwareRevision();
                        }
                        string temp = sensorSettingsWindow.FW_DIR;
                        _firmwareDir = temp;
                        // The path is split on slashes, '-' and '.'. The last token is the
                        // extension and the one before it is read as the version. For example,
                        // ".../fw-ABC.sfw" gives "sfw" and "ABC".
                        string[] split = temp.Split(new char[] { '\\', '/', '-', '.' });

                        if (split[split.Length - 1].ToLower().Equals("sfw"))
                        {
                            //file is SFW
                            string newFwModel = InspManagerDLL.Versions.GetModelTypeFromBsVersion(split[split.Length - 2]);
                            newFw = InspManagerDLL.Versions.GetBytestreamVersion(split[split.Length - 2]);

                            // For a plain SFW file, only hardware revisions 0 and 1 are accepted.
                            if (hwRev == 0 || hwRev == 1)
                            {
                                hwCompatible = true;
                            }
                            else
                            {
                                hwCompatible = false;
                            }

                            // A version token starting with "SV" skips the version lookup.
                            // Compatibility then depends only on _modelType being 0.
                            if (split[split.Length - 2].StartsWith("SV"))
                            {
                                sensorSettingsWindow.NEW_FW = "SV: ";

                                compatible = (_modelType == 0);
                                if (!compatible)
                                {
                                    sensorSettingsWindow.SetUpdateFWLabel(settingsLabel_message1 + InspManagerDLL.ParamsTable.GetModelType(System.Convert.ToByte(_modelType), culture) + settingsLabel_message2);
                                }
                                else
                                {
                                    sensorSettingsWindow.SetUpdateFWLabel("");
                                }

                                // The hardware message is set after the model message. When both
                                // checks fail, the window receives both calls in that order.
                                if (!hwCompatible)
                                {
                                    sensorSettingsWindow.SetUpdateFWLabel(settingsLabel_message6);
                                }

                                // newFw is overwritten with "SV" after NEW_FW was set to "SV: ".
                                // fwCompatible is never set in this branch, so FWUpdateEnable ends
                                // up false for SV files.
                                newFw = "SV";
                            }
                            else
                            {
                                sensorSettingsWindow.NEW_FW = newFw;

                                // An empty model from the version lookup means the version is
                                // unknown. The model and firmware checks are skipped and only the
                                // unknown-version message is shown.
                                if (newFwModel.Equals(""))
                                {
                                    knownVer = false;
                                    sensorSettingsWindow.SetUpdateFWLabel(settingsLabel_message0);
                                }
                                else
                                {
                                    compatible = ModelCompatibility(newFw, _modelType);

                                    if (!compatible)
                                    {
                                        sensorSettingsWindow.SetUpdateFWLabel(settingsLabel_message1 + InspManagerDLL.ParamsTable.GetModelType(System.Convert.ToByte(_modelType), culture) + settingsLabel_message2);
                                    }
                                    else
                                    {
                                        sensorSettingsWindow.SetUpdateFWLabel("");
                                    }
                                    
                                    if (!hwCompatible)
                                    {
                                        sensorSettingsWindow.SetUpdateFWLabel(settingsLabel_message6);
                                    }

                                    // The update-routine code worked out from the new and current
                                    // versions must be zero or more for the firmware to count as
                                    // compatible.
                                    if(InspManagerDLL.Versions.CalculateFirmwareUpdateRoutine(newFw, _fwVersion)>=0)
                                    {
                                        fwCompatible = true;
                                    }

                                    if (!fwCompatible)
                                    {
                                        sensorSettingsWindow.SetUpdateFWLabel(settingsLabel_message12);
                                    }
                                }
                            }
                        }
                        else if (split[split.Length - 1].ToLower().Equals("sfw2"))
                        {
                            //file is SFW2
                            try
                            {
                                // Makes sure the extraction folder exists and marks it hidden. A
                                // failure here is only logged, and the ZIP reading below still
                                // runs.
                                if (!Directory.Exists(_tempFWPath))
                                {
                                    Directory.CreateDirectory(_tempFWPath);
                                }
                                DirectoryInfo info = new DirectoryInfo(_tempFWPath);
                                info.Attributes = info.Attributes | FileAttributes.Hidden;
                            }
                            catch (Exception ex)
                            {
                                LogUtilities.PrintLogMessage(ex);
                            }
                            try
                            {
                                // Reads the SFW2 file as a ZIP stream, one entry at a time, until
                                // GetNextEntry returns null. Any exception stops the loop and
                                // keeps the flags set so far.
                                using (ZipInputStream s = new ZipInputStream(File.OpenRead(temp)))
                                {
                                    while (true)
                                    {
                                        ZipEntry theEntry;

                                        if ((theEntry = s.GetNextEntry()) != null)
                                        {
                                            split = theEntry.Name.Split(new char[] { '.' });
                                            // For entries whose name ends in a slash the file name
                                            // is empty. Such entries are skipped in the XML
                                            // branch.
                                            string directoryName = Path.GetFileName(theEntry.Name);

                                            // Entry extensions are compared exactly, without
                                            // lowercasing, unlike the outer file extension. An
                                            // entry named "CONFIG.XML" is therefore ignored.
                                            if (split[split.Length - 1].Equals("xml")) //CONTROLLO IL FILE DI CONFIGURAZIONE
                                            {
                                                if (directoryName != String.Empty)
                                                {
                                                    XmlDocument xmld = new XmlDocument();
                                                    // With no resolver, loading the descriptor does not
                                                    // fetch external DTDs or entities it may reference.
                                                    xmld.XmlResolver = null;
                                                    xmld.Load(s);

                                                    // Only the first ROOT element is read. If there is
                                                    // none, elm is null and the resulting exception goes
                                                    // to the general catch below.
                                                    XmlElement elm = (XmlElement)xmld.GetElementsByTagName("ROOT").Item(0);
                                                    foreach (XmlNode n in elm.ChildNodes)
                                                    {
                                                        if (n.Name.ToUpper().Equals("DESCRIPTION"))
                                                        {
                                                            // The DESCRIPTION text becomes the offered version.
                                                            // It sets knownVer and fwCompatible the same way the
                                                            // plain SFW check does.
                                                            newFw = n.InnerText;
                                                            sensorSettingsWindow.NEW_FW = newFw;
                                                            if (newFw.Equals(""))
                                                            {
                                                                knownVer = false;
                                                            }

                                                            if (InspManagerDLL.Versions.CalculateFirmwareUpdateRoutine(newFw, _fwVersion) >= 0)
                                                            {
                                                                fwCompatible = true;
                                                            }
                                                        }
                                                        else if (n.Name.ToUpper().Equals("MODEL")) //visualizzo il modello che il fw supporta
                                                        {
                                                            // MODEL must match the current model's name exactly,
                                                            // as ModelCompatibilityXml shows.
                                                            if (ModelCompatibilityXml(n.InnerText, _modelType))
                                                            {
                                                                compatible = true;
                                                            }
                                                        }
                                                    else if (n.Name.ToUpper().Equals("HW_REVISIONS") && HWCompatibility(n, hwRev) )
                                                    {
                                                          // hwCompatible becomes true when HWCompatibility
                                                          // finds a HW_REVISION child equal to the sensor's
                                                          // hwRev.
                                                          hwCompatible = true;
                                                    }
                                                }

                                                    // The labels are set once per XML entry after all
                                                    // ROOT children are read. Checks run in the order
                                                    // unknown version, model, hardware, firmware, and
                                                    // each failing one makes its own call.
                                                    if (!knownVer)
                                                    {
                                                        sensorSettingsWindow.SetUpdateFWLabel(settingsLabel_message0);
                                                    }
                                                    else
                                                    {
                                                        if (!compatible)
                                                        {
                                                            sensorSettingsWindow.SetUpdateFWLabel(settingsLabel_message1 + InspManagerDLL.ParamsTable.GetModelType(System.Convert.ToByte(_modelType), culture) + settingsLabel_message2);
                                                        }
                                                        else
                                                        {
                                                            sensorSettingsWindow.SetUpdateFWLabel("");
                                                        }


                                                    if (!hwCompatible)
                                                    {
                                                            sensorSettingsWindow.SetUpdateFWLabel(settingsLabel_message6);
                                                        }

                                                        if (!fwCompatible)
                                                        {
                                                            sensorSettingsWindow.SetUpdateFWLabel(settingsLabel_message12);
                                                        }
                                                    }
                                                }
                                            }
                                            else if (split[split.Length - 1].Equals("sfw"))
                                            {
                                                byte[] data = new byte[4096];
                                                // Each firmware entry is written under _tempFWPath
                                                // only if GetFirmwareEntryPath accepts its name.
                                                string filepath = GetFirmwareEntryPath(_tempFWPath, theEntry.Name);
                                                if (filepath == null)
                                                {
                                                    // A rejected name skips this entry. The loop goes on
                                                    // with the next entry, and the window's file path
                                                    // stays unset for it.
                                                    continue;
                                                }

                                                using (FileStream streamWriter = File.Open(filepath, FileMode.Create))
                                                {
                                                    // Copies the entry in chunks of 4096 bytes until
                                                    // Read returns 0. FileMode.Create overwrites any
                                                    // earlier file with the same name.
                                                    int size = s.Read(data, 0, 4096);
                                                    while (size > 0)
                                                    {
                                                        streamWriter.Write(data, 0, size);
                                                        size = s.Read(data, 0, 4096);
                                                    }
                                                }
                                                sensorSettingsWindow.FirmwareFile = filepath;
                                            }
                                            else if (split[split.Length - 1].Equals("rfw"))
                                            {
                                                byte[] data = new byte[4096];
                                                // Rescue firmware uses the same extraction. Finding
                                                // it sets rescueEnabled, which the rescue update
                                                // needs.
                                                string filepath = GetFirmwareEntryPath(_tempFWPath, theEntry.Name);
                                                if (filepath == null)
                                                {
                                                    continue;
                                                }

                                                using (FileStream streamWriter = File.Open(filepath, FileMode.Create))
                                                {
                                                    int size = s.Read(data, 0, 4096);
                                                    while (size > 0)
                                                    {
                                                        streamWriter.Write(data, 0, size);
                                                        size = s.Read(data, 0, 4096);
                                                    }
                                                }
                                                sensorSettingsWindow.RescueFirmwareFile = filepath;
                                                rescueEnabled = true;
                                            }
                                            else if (split[split.Length - 1].Equals("bfw"))
                                            {
                                                byte[] data = new byte[4096];
                                                // Boot firmware uses the same extraction. Finding it
                                                // sets bootEnabled, which the bootloader update
                                                // needs.
                                                string filepath = GetFirmwareEntryPath(_tempFWPath, theEntry.Name);
                                                if (filepath == null)
                                                {
                                                    continue;
                                                }

                                                using (FileStream streamWriter = File.Open(filepath, FileMode.Create))
                                                {
                                                    int size = s.Read(data, 0, 4096);
                                                    while (size > 0)
                                                    {
                                                        streamWriter.Write(data, 0, size);
                                                        size = s.Read(data, 0, 4096);
                                                    }
                                                }
                                                sensorSettingsWindow.BootFirmwareFile = filepath;
                                                bootEnabled = true;
                                            }
                                        }
                                        else
                                        {
                                            // GetNextEntry returned null, so every entry has been
                                            // read.
                                            break;
                                        }
                                    }
                                }
                            }
                            catch (System.UnauthorizedAccessException e)
                            {
                                LogUtilities.PrintLogMessage(e);
                                // A permission error on the file or folder is the only failure
                                // shown to the user. Other exceptions are logged and nothing else
                                // happens.
                                sensorSettingsWindow.SetUpdateFWLabel(workerWindow_message75);
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine("ECCEZIONE ZIP");
                                LogUtilities.PrintLogMessage(e);
                            }
                        }

                        //CONTROLLO SE SONO IN UNA DI QUESTE CONDIZIONI:
                        //-FIRMWARE NON RICONOSCIUTO
                        //-ELECTRICAL RECOVERY
                        //-MECHANICAL RECOVERY
                        //se è così visualizzo la willdcard
                        int RCFWRES = InspManagerDLL.Versions.CalculateFirmwareUpdateRoutine(sensorSettingsWindow.NEW_FW, _fwVersion);
                         // The routine code is worked out again from the version the window now
                         // shows: "SV: " for SV files, the DESCRIPTION text for SFW2 files, or
                         // newFw for other SFW files. Codes 1, 2, 3 and 5 show the extra message
                         // built below.
                         if (RCFWRES == 1 || RCFWRES == 2 || RCFWRES == 3 || RCFWRES == 5)
                        {
                            string path = settingsLabel_message4;

                            _rescueInsp = "";
                            // Picks the test inspection for the current model. Models not listed
                            // leave _rescueInsp empty.
                            switch (_modelType)
                            {
                                case (int)Model.OR_MODEL:
                                    _rescueInsp = _OR_collaudoInsp;
                                    break;
                                case (int)Model.AOR_MODEL:
                                    _rescueInsp = _AOR_collaudoInsp;
                                    break;
                                case (int)Model.ID_MODEL:
                                    _rescueInsp = _ID_collaudoInsp;
                                    break;
                                case (int)Model.PRO_MODEL:
                                    _rescueInsp = _PRO_collaudoInsp;
                                    break;
                            }

                            // When the inspection is empty or missing on disk, a note naming its
                            // path is added to the message.
                            if ((!File.Exists(_rescueInsp)) || (_rescueInsp.Equals("")))
                            {
                                path += ("\n" + settingsLabel_message5a + _rescueInsp + settingsLabel_message5b);
                            }

                            // The message is shown only when the model, version and hardware
                            // checks all passed. It replaces the result of the earlier label
                            // calls.
                            if (compatible && knownVer && hwCompatible) 
                            {
                                sensorSettingsWindow.SetUpdateFWLabel(path);
                            }
                        }

                        // The normal update needs all four checks to pass.
                        sensorSettingsWindow.FWUpdateEnable = fwCompatible && compatible && knownVer && hwCompatible;
                        // The rescue update also needs a rescue entry from an SFW2 package and
                        // debug mode. A plain SFW file never enables it.
                        sensorSettingsWindow.RescueUpdateEnable = ( (fwCompatible && compatible && knownVer && hwCompatible && rescueEnabled && (_debugMODE == (int)Debug.DEBUG_ON) ) );
                        // The bootloader update adds FW_130 and a boot entry to the rescue
                        // conditions.
                        sensorSettingsWindow.BootloaderUpdateEnable = ( FW_130 && fwCompatible && compatible && knownVer && hwCompatible && bootEnabled && (_debugMODE == (int)Debug.DEBUG_ON));
                    }
                    break;

                case 14:
                    // se._value must be a string here. It is shown before workerWindow_message69
                    // as an info message, with the third argument false.
                    DisplayMessage((int)LogMessageType.INFO_MSG, (string)se._value + workerWindow_message69, false);
                    break;

                case 15: //UPDATE BOOT FIRMWARE
                    if (settingsWorker.IsBusy)
                    {
                        LogUtilities.PrintLogMessage("SettingsWorker busy. \nWork request: UPDATE FIRMWARE \nPrevious work: " + SensorSettingsWindow.GetWork(settingsWorkerWork));
                        DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message32);
                    }
                    else
                    {
                        // This job is logged as an UPDATE FIRMWARE request when busy, but it
                        // starts UPDATE_BOOT_FIRMWARE with the same long watchdog.
                        settingsTimer.Interval = 800000;
                        settingsTimer.Start();
                        settingsWorker.RunWorkerAsync(PelraLor.WorkRequested.UPDATE_BOOT_FIRMWARE);
                    }
                    break;
                case 16:
                    if (settingsWorker.IsBusy)
                    {
                        LogUtilities.PrintLogMessage("SettingsWorker busy. \nWork request: SERIAL CONFIGURATION \nPrevious work: " + SensorSettingsWindow.GetWork(settingsWorkerWork));
                        DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message32);
                    }
                    else
                    {
                        // The worker reads the serial parameters from _serialPar.
                        _serialPar = sensorSettingsWindow.SERIAL_PARAM;

                        settingsTimer.Interval = 10000;
                        settingsTimer.Start();
                        settingsWorker.RunWorkerAsync(PelraLor.WorkRequested.SERIAL_CONFIGURATION);
                    }
                    break;
                case 17:
                    if (settingsWorker.IsBusy)
                    {
                        LogUtilities.PrintLogMessage("SettingsWorker busy. \nWork request: COMMUNICATION CONFIGURATION \nPrevious work: " + SensorSettingsWindow.GetWork(settingsWorkerWork));
                        DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message32);
                    }
                    else
                    {
                        // The communication strings are copied before the job starts. When serial
                        // configuration is enabled, the serial job runs; otherwise the
                        // communication job runs.
                        _serialPar = sensorSettingsWindow.SERIAL_PARAM;
                        _triggerString = sensorSettingsWindow.TriggerString;
                        _headerString = sensorSettingsWindow.HeaderString;
                        _terminatorString = sensorSettingsWindow.TerminatorString;

                        settingsTimer.Interval = 10000;
                        if (sensorSettingsWindow.SerialConfigurationEnabled)
                        {
                            settingsTimer.Start();
                            settingsWorker.RunWorkerAsync(PelraLor.WorkRequested.SERIAL_CONFIGURATION);
                        }
                        else
                        {
                            settingsTimer.Start();
                            settingsWorker.RunWorkerAsync(PelraLor.WorkRequested.COMMUNICATION_CONFIGURATION);
                        }
                        // These settings are sent directly through svsConnManager while the worker
                        // job may still be running. The window flag and _okResString are updated
                        // only when the call returns true; otherwise they are left unchanged.
                        if (sensorSettingsWindow.OK_RES_STRING)
                        {
                            if (svsConnManager.SetOkResString(1))
                            {
                                sensorSettingsWindow.OK_RES_STRING = true;
                                _okResString = true;
                            }
                        }
                        else
                        {
                            if (svsConnManager.SetOkResString(0))
                            {
                                sensorSettingsWindow.OK_RES_STRING = false;
                                _okResString = false;
                            }
                        }

                        // The length result option follows the same pattern. On a failed call the
                        // window keeps the value the user chose, while _lenghtResString keeps its
                        // old value.
                        if (sensorSettingsWindow.LENGHT_RES_STRING)
                        {
                            if (svsConnManager.SetLenghtResString(1))
                            {
                                sensorSettingsWindow.LENGHT_RES_STRING = true;
                                _lenghtResString = true;
                            }
                        }
                        else
                        {
                            if (svsConnManager.SetLenghtResString(0))
                            {
                                sensorSettingsWindow.LENGHT_RES_STRING = false;
                                _lenghtResString = false;
                            }
                        }

                        // Runs after both options are sent, so the result display uses the updated
                        // flags.
                        UpdateInspectionResults();
                    }
                    break;
                case 18:
                    //UPDATE BOOTLOADER FIRMWARE
                    if (settingsWorker.IsBusy)
                    {
                        LogUtilities.PrintLogMessage("SettingsWorker busy. \nWork request: UPDATE BOOT FIRMWARE \nPrevious work: " + SensorSettingsWindow.GetWork(settingsWorkerWork));
                        DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message32);
                    }
                    else
                    {
                        // Starts UPDATE_BOOTLOADER_FIRMWARE with the same 800000 watchdog as the
                        // other firmware updates.
                        settingsTimer.Interval = 800000;
                        settingsTimer.Start();
                        settingsWorker.RunWorkerAsync(PelraLor.WorkRequested.UPDATE_BOOTLOADER_FIRMWARE);
                    }
                break;
            }
        }
        /// <summary>
        /// Compares the model name worked out from the bytestream version with the name of
        /// modelInt. Version "0.0.6B" is accepted for every model except modelInt 3.
        /// </summary>
        private bool ModelCompatibility(string fwVer, int modelInt)
        {
            bool res = false;
            res = InspManagerDLL.Versions.GetModelTypeFromBsVersion(fwVer).Equals(InspManagerDLL.ParamsTable.GetModelType(System.Convert.ToByte(modelInt)));
            //include cases V in order to go back if a user updates to cutomer and want to go back if customer.
            if (fwVer.Equals("0.0.6B") && modelInt != 3)
            {
                // Overrides the comparison result for the special version.
                res = true;
            }
            return res; 
        }
        /// <summary>
        /// Exact, case-sensitive match between the package's MODEL text and the model name for
        /// modelInt.
        /// </summary>
        private bool ModelCompatibilityXml(string modelString, int modelInt)
        {
            return modelString.Equals(InspManagerDLL.ParamsTable.GetModelType(System.Convert.ToByte(modelInt)));
        }
        /// <summary>
        /// Returns true if any HW_REVISION child, with the tag matched in any letter case, has a
        /// value equal to hwRev. An empty list gives false.
        /// </summary>
        private bool HWCompatibility(XmlNode Revisions, int hwRev)
        {
            bool res = false;
            foreach(XmlNode Rev in Revisions.ChildNodes)
            {
                if(Rev.Name.ToUpper().Equals("HW_REVISION"))
                {
                    // Convert.ToInt32 throws on text that is not a number. In case 11 this is
                    // caught by the general catch, which stops reading the package.
                    int xmlRev = Convert.ToInt32(Rev.InnerText);
                    if (xmlRev == hwRev)
                    {
                        res = true;
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// Returns the extraction path for a ZIP entry, or null when the entry would resolve
        /// outside baseDir. For example, with baseDir "tmp", "a.sfw" gives "tmp\a.sfw" and
        /// "..\a.sfw" gives null.
        /// </summary>
        private static string GetFirmwareEntryPath(string baseDir, string entryName)
        {
            // An empty or null baseDir is checked against the current directory. The trailing
            // separator stops a sibling such as "tmp2" from matching a root of "tmp".
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            string full = Path.GetFullPath(Path.Combine(root, entryName));
            // The prefix check ignores case. Resolving ".." segments and rooted entry names before
            // the check makes them fail when they leave the root.
            if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            // Returns the path built from baseDir as given, which may be relative, not the full
            // path used for the check.
            return Path.Combine(baseDir, entryName);
        }
        #endregion

        #region SettingsWorkerEvt
        /// <summary>
        /// Watchdog for every settings job. When it fires, it cancels the job, closes the window
        /// and shows an error.
        /// </summary>
        private void settingsTimer_Tick(object sender, EventArgs e)
        {
            Console.WriteLine("SENSOR SETTINGS TIMER!!!");
            // CancelAsync only sets CancellationPending. The running job stops only when it checks
            // that flag.
            settingsWorker.CancelAsync();
            sensorSettingsWindow.Close();
            DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message20);
            // Clears the pending network values so a later job does not reuse them.
            newIP = newName = newMask = "";
        }
        /// <summary>
        /// Sends worker progress to the progress bar that matches the current job.
        /// </summary>
        private void settingsWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Uses settingsWorkerWork, which the busy messages also report. Jobs not listed, such
            // as COMMUNICATION_CONFIGURATION and UPDATE_BOOTLOADER_FIRMWARE, update no bar.
            switch (settingsWorkerWork)
            {
                case PelraLor.WorkRequested.CHANGE_NETWORK_SETTINGS:
                    sensorSettingsWindow.UpdateProgress(e.ProgressPercentage, PelraLor.SensorSettingsWindow.ProgressType.NETWORK);
                    break;

                case PelraLor.WorkRequested.CHANGE_INSPECTION:
                    sensorSettingsWindow.UpdateProgress(e.ProgressPercentage,PelraLor.SensorSettingsWindow.ProgressType.INSPECTION);
                    break;
                case PelraLor.WorkRequested.ERASE_SELECTED:
                    sensorSettingsWindow.UpdateProgress(e.ProgressPercentage, PelraLor.SensorSettingsWindow.ProgressType.INSPECTION);
                    break;
                case PelraLor.WorkRequested.ERASE_ALL:
                    sensorSettingsWindow.UpdateProgress(e.ProgressPercentage, PelraLor.SensorSettingsWindow.ProgressType.INSPECTION);
                    break;
                case PelraLor.WorkRequested.SAVE_INSPECTION:
                    sensorSettingsWindow.UpdateProgress(e.ProgressPercentage, PelraLor.SensorSettingsWindow.ProgressType.INSPECTION);
                    break;
                case PelraLor.WorkRequested.UPDATE_FIRMWARE:
                    sensorSettingsWindow.UpdateProgress(e.ProgressPercentage, PelraLor.SensorSettingsWindow.ProgressType.FIRMWARE);
                    break;
                case PelraLor.WorkRequested.LOAD_INSPECTION:
                    sensorSettingsWindow.UpdateProgress(e.ProgressPercentage, PelraLor.SensorSettingsWindow.ProgressType.INSPECTION);
                    break;
                case PelraLor.WorkRequested.IRTOUCHSYSTEM_SETUP:
                    sensorSettingsWindow.UpdateProgress(e.ProgressPercentage, PelraLor.SensorSettingsWindow.ProgressType.PROTOCOL);
                    break;
                case PelraLor.WorkRequested.INSPECTION_SELECTION_PROTOCOL:
                    sensorSettingsWindow.UpdateProgress(e.ProgressPercentage, PelraLor.SensorSettingsWindow.ProgressType.PROTOCOL);
                    break;
                case PelraLor.WorkRequested.IRTOUCHSYSTEM_PROTOCOL_SETUP:
                    sensorSettingsWindow.UpdateProgress(e.ProgressPercentage, PelraLor.SensorSettingsWindow.ProgressType.PROTOCOL);
                    break;
                case PelraLor.WorkRequested.UPDATE_BOOT_FIRMWARE:
                    sensorSettingsWindow.UpdateProgress(e.ProgressPercentage, PelraLor.SensorSettingsWindow.ProgressType.FIRMWARE);
                    break;
                case PelraLor.WorkRequested.SERIAL_CONFIGURATION:
                    sensorSettingsWindow.UpdateProgress(e.ProgressPercentage, PelraLor.SensorSettingsWindow.ProgressType.SERIAL);
                    break;
            }
        }
        #endregion
    }

}
