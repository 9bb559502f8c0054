/*
 * Finishes the settings worker's job on the form once its background work ends. The pending
 * request in settingsWorkerWork picks the branch, and e.Result carries an integer code whose
 * meaning depends on that request. Cancel and error end early. The other branches show messages,
 * drive the sensor settings window, may disconnect from the sensor, fill the inspection status
 * table, rebuild an inspection and reference image from a loaded byte stream, or start a
 * diagnostic worker after a save. A branch that falls out of the switch resets settingsWorkerWork
 * to idle. The early returns inside the save and load branches leave it as it was.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Imaging;
using InspManagerDLL;
using PelraLor;
using VisionToolLibrary5.Utils;

namespace LayoutEFbis
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        #region SVS Connection
        
        /// <summary>
        /// BackgroundWorker raises this after DoWork ends. The code first restores the controls,
        /// then checks e.Cancelled and e.Error, and only then reads e.Result for the requested
        /// work.
        /// </summary>
        private void settingsWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Stopping the timer and re-enabling the menu, toolbar, step 1 and the window buttons
            // comes before any branch. That way cancel, error and every result code all leave the
            // form usable again.
            settingsTimer.Stop();
            menuStrip1.Enabled = true;
            toolStrip1.Enabled = true;
            stepsPanel1.SetStepEnabled(1, true);
            sensorSettingsWindow.SetButtonsEnabled(true);

            // On cancel, the pending new IP, mask and name are cleared only when the request was
            // none; any other request keeps them. The settings window stays open.
            if (e.Cancelled)
            {
                if (settingsWorkerWork == WorkRequested.none)
                    newIP = newMask = newName = "";
                settingsWorkerWork = WorkRequested.idle;
                return;
            }
            // Error must be checked before e.Result is read, because BackgroundWorker throws when
            // Result is read after the work failed or was cancelled. On error the window is closed
            // and the pending network values are cleared.
            if (e.Error != null)
            {
                sensorSettingsWindow.Close();
                DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message20);
                newIP = newName = newMask = "";
                settingsWorkerWork = WorkRequested.idle;
                return;
            } 
            // Each case casts e.Result to int, so the worker must have stored a boxed int. Most
            // cases treat 1 as success; the serial and trigger cases treat 0 as success; the
            // firmware cases map a set of codes to messages.
            switch (settingsWorkerWork)
            {
                // With result 1, the message shown depends on _autoReboot (message18bis when set,
                // message18 otherwise), then the form disconnects from the sensor. Any other
                // result shows message17. The window closes in both cases.
                case WorkRequested.none:

                    if ((int) e.Result == 1)
                    {

                        if (!_autoReboot)
                        {
                            DisplayMessage((int)LogMessageType.INFO_MSG, workerWindow_message18);
                        }
                        else
                        {
                            DisplayMessage((int)LogMessageType.INFO_MSG, workerWindow_message18bis);
                        }
                        // Thread.Sleep here runs on the form's thread, so the whole form is frozen
                        // for the pause.
                        Thread.Sleep(100);
                        DisconnectFromSVS(true);
                    }                      
                    else
                        DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message17);
                    sensorSettingsWindow.Close();
                    break;

                // Rebuilds _svsInspStatus from the status array the connection manager returns.
                // Each slot becomes one row: index as text, inspection name, raw status, and a
                // flag for the current script.
                case WorkRequested.statusUpdate:

                    if ((int) e.Result == 1)
                    {
                        object[] s = svsConnManager.GetInspStatus();
                        _svsInspStatus = new object[s.Length, 4];
                        for (int i = 0; i < s.Length; i++)
                        {
                            // The three-item row is copied into columns 0 to 2. Column 3 starts
                            // false for every row, and at most one row is flagged true below.
                            object[] row = new object[3];
                            row[0] = Convert.ToString(i);
                            row[1] = "";                           
                            row[2] = s[i];

                            // A name is fetched from the sensor only when the slot's status
                            // converts to 1 or 49; every other slot keeps an empty name.
                            if (Convert.ToInt32(s[i]) == 1 || Convert.ToInt32(s[i]) == 49)
                                row[1] = svsConnManager.GetInspName(Convert.ToInt32(i));                           

                            _svsInspStatus[i, 0] = row[0];
                            _svsInspStatus[i, 1] = row[1];
                            _svsInspStatus[i, 2] = row[2];
                            _svsInspStatus[i, 3] = false;
                        }

                        int current = svsConnManager.GetCurrentScriptID();
                        // Script IDs of 48 and above belong to the second range and are folded
                        // onto the same row index. For example, ID 50 marks row 2. An ID of -1
                        // means no current script and marks no row, nor does an ID outside the
                        // reported slots.
                        if (current >= 48) //primo passo al secondo range di inspection
                            current = current - 48;
                        if (current >= 0 && current < s.Length)
                            _svsInspStatus[current, 3] = true;
                        // _curSVSInspId keeps the folded ID even when no row was flagged, such as
                        // -1 or an ID beyond the reported slots.
                        _curSVSInspId = current;
                        // A fresh status read clears _savedOnSensor; only a successful save or
                        // load sets it again.
                        _savedOnSensor = false;
                        if (s != null)
                        {
                            // SetRows gets the four-column table and its row count, which equals
                            // the number of slots the sensor reported.
                            sensorSettingsWindow.SetRows(_svsInspStatus, s.Length);
                        }
                        // Shows the status bar full for one second, then resets it to 0. The form
                        // is blocked during that second.
                        sensorSettingsWindow.UpdateProgress(100, SensorSettingsWindow.ProgressType.InspStatus);
                        Thread.Sleep(1000);
                        sensorSettingsWindow.UpdateProgress(0, SensorSettingsWindow.ProgressType.InspStatus);
                        DisplayMessage((int)LogMessageType.INFO_MSG, workerWindow_message19);                       
                    }                      
                    else
                        DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message20);
                    break;

                // With result 1, the delete of the checked items fills the bar, waits one second,
                // closes the window and shows message56. On failure the window stays open with
                // message20.
                case WorkRequested.checkedItemDelete:

                    if ((int) e.Result == 1)
                    {
                        sensorSettingsWindow.UpdateProgress(100, SensorSettingsWindow.ProgressType.InspStatus);
                        Thread.Sleep(1000);
                        sensorSettingsWindow.Close();
                        DisplayMessage((int)LogMessageType.INFO_MSG, workerWindow_message56);
                    }                    
                    else
                        DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message20);
                    break;

                // Same flow as the checked-item delete, but for deleting everything; success shows
                // message57.
                case WorkRequested.allDelete:

                    if ((int) e.Result == 1)
                    {
                        sensorSettingsWindow.UpdateProgress(100, SensorSettingsWindow.ProgressType.InspStatus);
                        Thread.Sleep(1000);
                        sensorSettingsWindow.Close();
                        DisplayMessage((int)LogMessageType.INFO_MSG, workerWindow_message57);
                    }                      
                    else
                        DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message20);
                    break;

                // With result 1, a save re-reads the current script ID, folds IDs of 48 and above
                // as the status update does (for example 49 becomes 1), flags that row and sets
                // _savedOnSensor.
                case WorkRequested.sensorSave:
                    LogUtilities.PrintLogMessage("Save inspection on SVS");
                    if ((int) e.Result == 1)
                    {
                        int current = svsConnManager.GetCurrentScriptID();
                        if (current >= 48) //primo passo al secondo range di inspection
                            current = current - 48;
                        // Only -1 is excluded here. The code relies on _svsInspStatus already
                        // holding a row for the folded ID, as filled by the statusUpdate branch.
                        if (current != -1)
                            _svsInspStatus[current, 3] = true;
                        _curSVSInspId = current;
                        Thread.Sleep(100);
                       
                        _savedOnSensor = true;

                        Thread.Sleep(1000);

                        // When a diagnostic run waits on this save, the flag is cleared and the
                        // run button re-enabled. Then the graphic or fast diagnostic worker
                        // starts, depending on the panel's graphic setting. _state is set to 2
                        // before either worker starts.
                        if (diagnosticPending)
                        {
                            diagnosticPending = false;
                            diagnosticPanel.RunButtonEnabled = true;
                            if (diagnosticPanel.IsGraphicEnabled())
                            {
                                // If the chosen diagnostic worker is still busy, an error is shown
                                // and the method returns. The settings window stays open and
                                // settingsWorkerWork is not reset to idle.
                                if (diagnosticWorker.IsBusy)
                                {
                                    DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message32);
                                    LogUtilities.PrintLogMessage("Save inspection on SVS: diagnosticWorker is Busy. ");
                                    return;
                                }
                                Console.WriteLine("diagnosticWorker.RunWorkerAsync");
                                SetConsoleEnabled(false);
                                SetEnableStatistics(false);
                                _state = 2;
                                diagnosticWorker.RunWorkerAsync();
                            }
                            else if (fastDiagnosticWorker.IsBusy)
                            {
                                DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message32);
                                LogUtilities.PrintLogMessage("Save inspection on SVS: fastDiagnosticWorker is Busy. ");
                                return;
                            }
                            else
                            {
                                SetConsoleEnabled(false);
                                SetEnableImagePanel(false);
                                SetEnableOutputs(false);
                                _state = 2;
                                fastDiagnosticWorker.RunWorkerAsync();
                            }
                        }

                        // Reached when no diagnostic was pending or after a diagnostic worker was
                        // started; the window closes in both cases.
                        sensorSettingsWindow.Close();
                    }
                    else
                        DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message20);
                    break;
                    // The window closes before the result is read, and the sensor is disconnected
                    // after the code switch whatever the code. Codes 0 to 7 and -2 each have a
                    // message. Any other code shows nothing but still disconnects.
                    case WorkRequested.FirmwareUpdate:
                        LogUtilities.PrintLogMessage("Firmware Updated");
                        sensorSettingsWindow.Close();

                        int res_Type = (int)e.Result;

                        switch (res_Type)
                        {
                            case 0:
                                Console.WriteLine("UPDATE OK");
                                // When eraseInspectionPerformed is set, the text is replaced with
                                // Message, a blank line and settingsLabel_message11. Otherwise the
                                // reboot text below is appended to whatever workerWindowMessage
                                // already held.
                                if(eraseInspectionPerformed)
                                    workerWindowMessage = workerWindow.Message + "\n\n" + settingsLabel_message11;
                                
                                // Each reboot choice appends Message again before its own text.
                                // For example, with the erase flag and _2reboot both set, the text
                                // is Message, blank line, label11, Message, blank line,
                                // message23b.
                                if (_2reboot)
                                    workerWindowMessage = workerWindowMessage + workerWindow.Message + "\n\n" + workerWindow_message23b;
                                else                               
                                    if (!FW_140)
                                        workerWindowMessage = workerWindowMessage + workerWindow.Message + "\n\n" + workerWindow_message23;
                                else
                                    workerWindowMessage = workerWindowMessage + workerWindow.Message + "\n\n" + workerWindow_message23ter;
                                
                                DisplayMessage((int)LogMessageType.INFO_MSG, workerWindowMessage, false);
                                break;
                            case 1:
                                // Codes 1 to 3 share the message49 prefix with suffix a, b or c;
                                // code 4 uses message48. Codes 5 to 7 and -2 add their text with
                                // no blank line, and codes 6 and 7 also append _rescueInsp.
                                workerWindowMessage = workerWindow.Message + "\n\n" + workerWindow_message49 + workerWindow_message49a;
                                DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindowMessage, false);
                                break;
                            case 2:
                                workerWindowMessage = workerWindow.Message + "\n\n" + workerWindow_message49 + workerWindow_message49b;
                                DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindowMessage, false);
                                break;
                            case 3:
                                workerWindowMessage = workerWindow.Message + "\n\n" + workerWindow_message49 + workerWindow_message49c;
                                DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindowMessage, false);
                                break;
                            case 4:
                                workerWindowMessage = workerWindow.Message + "\n\n" + workerWindow_message48 + "\n";
                                DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindowMessage, false);
                                break;
                            case 5:
                                workerWindowMessage = workerWindow.Message + workerWindow_message51;
                                DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindowMessage, false);
                                break;
                            case 6:
                                workerWindowMessage = workerWindow.Message + workerWindow_message71 + _rescueInsp;
                                DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindowMessage, false);
                                break;
                            case 7:
                                workerWindowMessage = workerWindow.Message + workerWindow_message72 + _rescueInsp;
                                DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindowMessage, false);
                                break;
                            case -2:
                                workerWindowMessage = workerWindow.Message + workerWindow_message84;
                                DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindowMessage, false);
                                break;
                        }
                        Console.WriteLine("Chiamo la DisconnectFromSVS");
                        // Disconnect runs after every firmware result, success or failure.
                        DisconnectFromSVS(true);


                        break;
                    // _loadResult holds an inspection stream followed by a raw image frame. The
                    // Int32 read at byte 8, plus 8, gives where the frame starts, and all bytes
                    // from there to the end are pixels.
                    case WorkRequested.loadOneEF:
                        if ((int)e.Result == 1)
                        {
                            try
                            {                              
                                int resultOffset = 0;
                                int startIndex = 8;
                                ByteStreamUtilities.ReadInt32LI(out resultOffset, ref _loadResult, ref startIndex);

                                // Worked example: a stored value of 1000 gives a 1008-byte prefix.
                                // A 77808-byte buffer then leaves 76800 = 320*240 pixel bytes, so
                                // resolution code 1; 19200 = 160*120 bytes gives code 2, and any
                                // other length gives 0.
                                resultOffset += 8;

                                int totalFrameLength = _loadResult.Length - resultOffset;
                                int _result = 0;
                                switch (totalFrameLength)
                                {
                                    case (320 * 240):
                                        _result = 1;
                                        
                                        break;
                                    case (160 * 120):
                                        _result = 2;
                                       
                                        break;
                                }

                                AdjustResolution(_result);
                               
                                // If the offset runs past the buffer, the frame length is
                                // negative, the array allocation throws, and the catch below
                                // resets the state.
                                _imageFrame.FramePixel = new byte[totalFrameLength];
                                byte[] bisp = new byte[resultOffset];

                                // bisp receives exactly the prefix bytes, and the loop after it
                                // copies the remaining bytes one to one into FramePixel starting
                                // at index 0.
                                for (int i=0; i< resultOffset; i++)
                                {
                                    bisp[i] = _loadResult[i];
                                }

                                int arrayIndex = resultOffset;
                                int imageIndex = 0;

                                while (arrayIndex < _loadResult.Length)
                                {
                                    _imageFrame.FramePixel[imageIndex] = _loadResult[arrayIndex];
                                    arrayIndex++;
                                    imageIndex++;
                                }

                                // The frame is written to the file at _curImageName and read back
                                // as a bitmap. That bitmap becomes the current image, is shown in
                                // the film strip and is stored as its reference image.
                                BitmapUtilities.FrameToBmpFile(_imageFrame, _curImageName);
                                Bitmap currentImage = null;

                                LoadBitmap(out currentImage, _curImageName);
                                _curImage = currentImage;

                                filmStripContainer1.FilmStrip.LoadImage(_curImage);
                                filmStripContainer1.FilmStrip.StoreReferenceImage();

                                // The inspection is parsed from the prefix bytes only after the
                                // image is in place. The reference image is then set from the
                                // current one, and the form and the sensor are synchronized with
                                // the inspection.
                                _curInspection.LoadSVSInspectionFromStream(bisp);

                                SetReferenceImageFromCurrent();

                                SynchronizeForm1WithInspection();

                                // If the sensor cannot be synchronized, state and resolution are
                                // reset to 0 and the method returns. This skips the window close
                                // below and the final idle reset.
                                if (!SynchronizeSensorWithInspection())
                                {
                                    DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message58);
                                    ResetState(0);
                                    _currentResolution = 0;
                                    return;
                                }

                                // If step 2 cannot be entered, the method returns with no message,
                                // also skipping the window close and the idle reset.
                                if (!ChangeStep(2))
                                {
                                    return;
                                }

                                if (_curInspection.HasLocator)
                                {                                           
                                    stepsPanel1.LocatorBoxEnabled = false;
                                }

                                // With RESCUE_FW set, task editing, step 3, new and model commands
                                // are disabled. Otherwise they are enabled, Start is enabled only
                                // when RunEnabled() allows it, and statistics are switched on if
                                // they were off.
                                if (RESCUE_FW)
                                {
                                    stepsPanel1.TaskBoxEnabled = false;
                                    stepsPanel1.SetStepEnabled(3, false);
                                    newToolStripButton.Enabled = false;
                                    newToolStripMenuItem.Enabled = false;
                                    modelToolStripSplit.Enabled = false;
                                }
                                else
                                {
                                    newToolStripButton.Enabled = true;
                                    newToolStripMenuItem.Enabled = true;
                                    modelToolStripSplit.Enabled = true;
                                    stepsPanel1.TestButtonEnabled = true;
                                    stepsPanel1.SettingsButtonEnabled = true;
                                    stepsPanel1.SetStepEnabled(3, true);
                                    if (RunEnabled())
                                        stepsPanel1.StartButtonEnabled = true;
                                    if (!_statisticsPanelEnabled)
                                        SetEnableStatistics(true);
                                }

                                if (!stepsPanel1.OutputButtonEnabled)
                                    stepsPanel1.OutputButtonEnabled = true;

                                AdjustSteps2Controls();

                                // Reached only when every step above succeeded.
                                _savedOnSensor = true;
                                
                            }
                            catch (Exception e1)
                            {
                                LogUtilities.PrintLogMessage(e1);
                                Console.WriteLine("ERRORE IN CARICAMENTO ISPE: " + e1.Message);
                                ResetState();
                                string eText = workerWindow_message45;
                                DisplayMessage((int)LogMessageType.ERROR_MSG, eText);
                            }
                            // Runs after success and after a caught exception: a one-second pause,
                            // then the window closes.
                            Thread.Sleep(1000);
                            sensorSettingsWindow.Close();
                        }
                        else
                        {
                            DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message20);
                        }
                        break;
                    // The protocol (inspection selection) was set: result 1.
                    case WorkRequested.SetDigitalIO:
                        // Success flashes the flasher bar at 100 for one second and resets it; the
                        // window stays open. Failure only shows message20.
                        if ((int)e.Result == 1)
                        {
                            DisplayMessage((int)LogMessageType.INFO_MSG, workerWindow_message70);
                            sensorSettingsWindow.UpdateProgress(100, SensorSettingsWindow.ProgressType.Flasher);
                            Thread.Sleep(1000);
                            sensorSettingsWindow.UpdateProgress(0, SensorSettingsWindow.ProgressType.Flasher);
                        }
                        else
                        {
                            DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message20);
                        }
                        break;

                    // The clock mode was set. The progress bar is set to full even when that
                    // failed. Disconnecting happens only on success (result 1).
                    case WorkRequested.SetClockMode:
                        sensorSettingsWindow.UpdateProgress(100, SensorSettingsWindow.ProgressType.Flasher);
                        if ((int)e.Result == 1)
                        {
                            // _autoReboot picks message60b over message60; the short pause then
                            // precedes the disconnect.
                            if(!_autoReboot)
                                DisplayMessage((int)LogMessageType.INFO_MSG, workerWindow_message60);
                            else
                                DisplayMessage((int)LogMessageType.INFO_MSG, workerWindow_message60b);
                            Thread.Sleep(100);
                            DisconnectFromSVS(true);
                        }
                        else
                        {
                            DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message17);
                        }
                        sensorSettingsWindow.Close();
                        break;

                // Result codes for protocol and clock set together: 0 and 1 (clock set) both
                // disconnect and close the window, with a success or failure first part in the
                // message. Codes 2 and 3 (clock not set) leave the connection and the window open.
                case WorkRequested.SetAllDigitalIO:
                        
                        // The flasher bar is set full before the code is read, so it shows full
                        // for every outcome, including codes not listed below.
                        sensorSettingsWindow.UpdateProgress(100, SensorSettingsWindow.ProgressType.Flasher);

                        int res_Type1 = (int)e.Result;
                        switch (res_Type1)
                        {
                            case 0:
                                string rebootReboot_message0;

                                // The second part of the message depends on _autoReboot, as in the
                                // clock-mode case. Both disconnecting codes wait one second before
                                // disconnecting.
                                if (!_autoReboot)
                                    rebootReboot_message0 = workerWindow_message70 + "\n\n" + workerWindow_message60;
                                else
                                    rebootReboot_message0 = workerWindow_message70 + "\n\n" + workerWindow_message60b;
                                DisplayMessage((int)LogMessageType.INFO_MSG, rebootReboot_message0);

                                Thread.Sleep(1000);
                                DisconnectFromSVS(true);
                                sensorSettingsWindow.Close();
                                break;
                            case 1:
                                string rebootReboot_message1;

                                if (!_autoReboot)
                                    rebootReboot_message1 = workerWindow_message20 + "\n\n" + workerWindow_message60;
                                else
                                    rebootReboot_message1 = workerWindow_message20 + "\n\n" + workerWindow_message60b;
                                 
                                DisplayMessage((int)LogMessageType.ERROR_MSG, rebootReboot_message1);                              
                                Thread.Sleep(1000);
                                DisconnectFromSVS(true);
                                sensorSettingsWindow.Close();
                                break;
                            case 2:
                                string rebootReboot_message2 = workerWindow_message70 + "\n\n" + workerWindow_message17;
                                DisplayMessage((int)LogMessageType.ERROR_MSG, rebootReboot_message2);
                                Thread.Sleep(100);
                                break;
                            case 3:
                                string rebootReboot_message3 = workerWindow_message20 + "\n\n" + workerWindow_message17;
                                DisplayMessage((int)LogMessageType.ERROR_MSG, rebootReboot_message3);
                                Thread.Sleep(100);
                                break;
                        }
                        break;

                    // Same flow as the firmware update: the window closes first, and the form
                    // disconnects after any code. Only codes 0, 1, 2 and -2 show a message, and -2
                    // uses message75.
                    case WorkRequested.RescueFirmwareUpdate:
                        LogUtilities.PrintLogMessage("Rescue Firmware Updated");
                        sensorSettingsWindow.Close();

                        int resultValue = (int)e.Result;
                        switch (resultValue)
                        {
                            case 0:
                                Console.WriteLine("UPDATE OK");

                                // Here FW_140 false appends message23ter to the existing text, and
                                // FW_140 true replaces the text with Message and message23. This
                                // is the reverse pairing of the firmware update branch.
                                if (!FW_140)
                                {
                                    workerWindowMessage = workerWindowMessage + workerWindow.Message + "\n\n" + workerWindow_message23ter;
                                }
                                else
                                    workerWindowMessage = workerWindow.Message + "\n\n" + workerWindow_message23;
                                DisplayMessage((int)LogMessageType.INFO_MSG, workerWindowMessage, false);
                                break;
                            case 1:
                                workerWindowMessage = workerWindow.Message + "\n\n" + workerWindow_message49 + workerWindow_message49a;
                                DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindowMessage, false);
                                break;
                            case 2:
                                workerWindowMessage = workerWindow.Message + "\n\n" + workerWindow_message49 + workerWindow_message49b;
                                DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindowMessage, false);
                                break;                      
                            case -2:
                                workerWindowMessage = workerWindow.Message + workerWindow_message75;
                                DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindowMessage, false);
                                break;
                        }
                        Console.WriteLine("Chiamo la DisconnectFromSVS");
                        DisconnectFromSVS(true);
                        break;

                    // Handled exactly like the rescue update, with only the log text differing.
                    case WorkRequested.BootFirmwareUpdate:
                        LogUtilities.PrintLogMessage("Boot Firmware Updated");
                        sensorSettingsWindow.Close();

                        int _resultValue = (int)e.Result;
                        switch (_resultValue)
                        {
                            case 0:
                                Console.WriteLine("UPDATE OK");

                                if (!FW_140)
                                {
                                    workerWindowMessage = workerWindowMessage + workerWindow.Message + "\n\n" + workerWindow_message23ter;
                                }
                                else
                                    workerWindowMessage = workerWindow.Message + "\n\n" + workerWindow_message23;
                                DisplayMessage((int)LogMessageType.INFO_MSG, workerWindowMessage, false);
                                break;
                            case 1:
                                workerWindowMessage = workerWindow.Message + "\n\n" + workerWindow_message49 + workerWindow_message49a;
                                DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindowMessage, false);
                                break;
                            case 2:
                                workerWindowMessage = workerWindow.Message + "\n\n" + workerWindow_message49 + workerWindow_message49b;
                                DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindowMessage, false);
                                break;
                            case -2:
                                workerWindowMessage = workerWindow.Message + workerWindow_message75;
                                DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindowMessage, false);
                                break;
                        }
                        Console.WriteLine("Chiamo la DisconnectFromSVS");
                        DisconnectFromSVS(true);
                        break;

                // Serial and trigger-string settings treat 0 as success. Both outcomes show
                // message type 3.
                case WorkRequested.SetSerialParam:
                        // The window closes before the result is read. Success shows message82 and
                        // any non-zero code shows message83, both through the same info display.
                        sensorSettingsWindow.Close();
                        if ((int)e.Result == 0)
                        {
                            workerWindowMessage = workerWindow.Message + "\n\n" + workerWindow_message82;
                            DisplayMessage((int)LogMessageType.INFO_MSG, workerWindowMessage, false);
                        }
                        else
                        {
                            workerWindowMessage = workerWindow.Message + "\n\n" + workerWindow_message83;
                            DisplayMessage((int)LogMessageType.INFO_MSG, workerWindowMessage, false);
                        }
                        break;
                // Same handling as the serial parameters: 0 shows message82 and any other code
                // shows message83.
                case WorkRequested.SetTriggerOnly:
                        sensorSettingsWindow.Close();
                        if ((int)e.Result == 0)
                        {
                            workerWindowMessage = workerWindow.Message + "\n\n" + workerWindow_message82;
                            DisplayMessage((int)LogMessageType.INFO_MSG, workerWindowMessage, false);
                        }
                        else
                        {
                            workerWindowMessage = workerWindow.Message + "\n\n" + workerWindow_message83;
                            DisplayMessage((int)LogMessageType.INFO_MSG, workerWindowMessage, false);
                        }
                        break;
                   }

            // Reached after every case that ends with break, including any request value with no
            // case, so the next request starts from idle.
            settingsWorkerWork = WorkRequested.idle;
        }
        #endregion
    }
}
