/*
 * Runs the sensor-settings commands on a BackgroundWorker and backs up or restores the sensor's
 * inspection memory. settingsWorker_DoWork reads a PelraLor.WorkRequested argument and dispatches
 * it to svsConnManager calls, which cover network, scripts, slots, firmware, digital I/O, clock
 * and serial settings. Each case puts its outcome code in e.Result and sets the form flags
 * _autoReboot and eraseInspectionPerformed. A firmware update first calls BackupSensorMemory,
 * which writes each used slot to a zip file through DumpInspection and points _restoreDir at that
 * folder for RestoreSensorMemory. Both directions share the _tempInspection field, so dumps and
 * restores must not overlap. The other handlers drive zoom, film strip and online saving.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Net.NetworkInformation;
using System.ComponentModel;
using System.Runtime.InteropServices;  
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using InspManagerDLL;
using VisionToolLibrary5.Utils;
using System.Windows.Forms.Integration;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Threading;
using System.Runtime.InteropServices;
using VisionToolLibrary5.Utils;

namespace LayoutEFbis
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Performs all the operations inside the special panel. The DoWork method is called 
        /// by the window when clicking on the 'apply' buttons.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">Operation to be performed</param>
        #region Settings WorkerThread
        private void settingsWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The three flags are reset at the start of every command, so a reboot or erase marked
            // by an earlier run does not carry over. Only the cases below that actually reboot or
            // erase set them again.
            _autoReboot = false;
            performedOperation = true;
            eraseInspectionPerformed = false;
            BackgroundWorker bw = sender as BackgroundWorker;
            // The worker argument must be a PelraLor.WorkRequested value, or the cast throws. A
            // value with no matching case reaches the default branch and leaves e.Result unset.
            PelraLor.WorkRequested command = (PelraLor.WorkRequested)e.Argument;
            // The settings window's buttons are disabled before any sensor call is made. Nothing
            // in this method enables them again.
            sensorSettingsWindow.SetButtonsEnabled(false);
            switch (command)
            {
                #region TCPIP
                // Network settings: the DHCP mode, the address and the name are sent in sequence,
                // with an optional reboot afterwards.
                case PelraLor.WorkRequested.SetTCPIP:
                    sensorSettingsWindow.UpdateProgress(0, PelraLor.SensorSettingsWindow.ProgressType.TCPIP);
                    // settingsWorkerWork records which command is running, in a field the rest of
                    // the form can read once the worker has finished. Every case that sets it does
                    // so right after choosing its progress display.
                    settingsWorkerWork = PelraLor.WorkRequested.SetTCPIP;
                    // A _dhcpStatus of 0 selects a static address. Any other value takes the DHCP
                    // branch, which sends no address or mask.
                    if (_dhcpStatus == 0) //fix IP
                    {
                        bool dhcpOff = true;
                        // On FW_114 sensors the switch-off call is not sent, and the step counts
                        // as successful.
                        if (!FW_114)
                        {
                            dhcpOff = svsConnManager.SetDHCPStatus("OFF", bw);
                        }
                        // newIP and newMask are sent in both firmware variants. The call reports
                        // its outcome as a bool that feeds the combined result below.
                        bool ip = svsConnManager.SetIPAddress(newIP, newMask, bw);
                        bool svsName = true;
                        // The sensor name is sent only when it differs from _currentSVSName. An
                        // unchanged name counts as success.
                        if (!newName.Equals(_currentSVSName))
                        {
                            svsName = svsConnManager.SetSensorName(newName); 
                        }			
                        // The step results are ANDed and converted to 1 for full success or 0
                        // otherwise. For example, dhcpOff true, ip false and svsName true give 0.
                        // All the calls have already run before the AND is taken.
                        e.Result = Convert.ToInt32(dhcpOff & ip & svsName);

                    }
                    else // Dhcp
                    {
                        // In DHCP mode only the mode switch and the optional name change are sent.
                        // The result is again 1 only when both succeed.
                        bool dhcpOn = svsConnManager.SetDHCPStatus("ON", bw);
                        bool svsName = true;
                        if (!newName.Equals(_currentSVSName))
                        {
                            svsName = svsConnManager.SetSensorName(newName);
                        }
                        e.Result = Convert.ToInt32(dhcpOn & svsName);

                    }
                    
                    // A reboot is requested only on FW_140 sensors that are not running rescue
                    // firmware. _autoReboot becomes true only when Reboot reports success, and
                    // e.Result is not affected by the reboot.
                    if (FW_140 && !RESCUE_FW)
                    {
                        if (svsConnManager.Reboot())
                        {
                            _autoReboot = true;
                        }
                    }
                    break;
                #endregion

                #region CIM SCRIPT SAVING
                // The slot chosen for saving (_savingSlot) is made the sensor's current script.
                // The bool outcome becomes 1 or 0.
                case PelraLor.WorkRequested.SetCurrentScript:
                    sensorSettingsWindow.UpdateProgress(0, PelraLor.SensorSettingsWindow.ProgressType.BAR);
                    settingsWorkerWork = PelraLor.WorkRequested.SetCurrentScript;
                    e.Result = Convert.ToInt32(svsConnManager.SetCurrentScriptIP(_savingSlot,bw));
                    break;

                #endregion

                #region DELETE_INSPECTION


                case PelraLor.WorkRequested.DeleteInspection:
                    sensorSettingsWindow.UpdateProgress(0, PelraLor.SensorSettingsWindow.ProgressType.BAR);
                    settingsWorkerWork = PelraLor.WorkRequested.DeleteInspection;
                    // DeleteSlot is called here with 0 and the chosen slot. The all-inspections
                    // case and the firmware-update paths call it with 1 and slot 0 instead.
                    e.Result = Convert.ToInt32(svsConnManager.DeleteSlot(0, _deletingSlot, bw));
                    break;

                case PelraLor.WorkRequested.DeleteAllInspections:
                    sensorSettingsWindow.UpdateProgress(0, PelraLor.SensorSettingsWindow.ProgressType.BAR);
                    settingsWorkerWork = PelraLor.WorkRequested.DeleteAllInspections;
                    e.Result = Convert.ToInt32(svsConnManager.DeleteSlot(1, 0, bw));
                    break;

                #endregion

                #region SAVE INSPECTION

                case PelraLor.WorkRequested.SaveInspection:
                    sensorSettingsWindow.UpdateProgress(0, PelraLor.SensorSettingsWindow.ProgressType.BAR);
                    settingsWorkerWork = PelraLor.WorkRequested.SaveInspection;
                    // ManageSaveInspection runs before the save, which then sends the stream field
                    // and the reference image pixels to _savingSlot.
                    ManageSaveInspection();
                    bool b1 = false;
                    bool b2 = false;
                    b1 = svsConnManager.SaveInspection(_savingSlot, stream, bw, _refImageFrame.FramePixel);
                    // The saved slot is then made current. This call is made even when the save
                    // itself failed.
                    b2 = svsConnManager.SetCurrentScriptIP(_savingSlot);
                    // _curSVSInspId follows the sensor's current script, so it is updated whenever
                    // the set-current call succeeds, whatever the outcome of the save.
                    if (b2)
                    {
                        _curSVSInspId = _savingSlot;
                    }
                    // e.Result is 1 only when both the save and the set-current call succeeded.
                    e.Result = Convert.ToInt32(b1 & b2);
                    break;

                #endregion

                #region UPDATE FIRMWARE

                case PelraLor.WorkRequested.UpdateFw:
                    // _2reboot is true only when the installed firmware counts as old and the new
                    // file counts as new or special. Every other combination clears it.
                    if (InspManagerDLL.Versions.IsOldFirmware(_fwVersion))
                    {
						if (InspManagerDLL.Versions.IsNewFirmware(sensorSettingsWindow.NEW_FW) || InspManagerDLL.Versions.IsSpecialVersion(sensorSettingsWindow.NEW_FW))
                        {
                            _2reboot = true;
                        }
                        else
                        {
                            _2reboot = false;
                        }
                    }
                    else
                    {
                        _2reboot = false;
                    }
                    // This case reports 0 for success and positive or negative codes for failures.
                    // That is the reverse of the 1-or-0 convention used by the simpler cases
                    // above.
                    sensorSettingsWindow.UpdateProgress(0, PelraLor.SensorSettingsWindow.ProgressType.BARS);
                    settingsWorkerWork = PelraLor.WorkRequested.UpdateFw;
                    int result = 0;
                    workerWindowMessage = settingsLabel_message8;
                    sensorSettingsWindow.SetUpdateFWLabel(workerWindowMessage);
                    // The code returned here selects the preparation steps before flashing and the
                    // follow-up steps after it. Both switches below branch on the same value.
                    int newFwVersion = InspManagerDLL.Versions.CalculateFirmwareUpdateRoutine(sensorSettingsWindow.NEW_FW, _fwVersion);
                    try
                    {
                        workerWindowMessage = "\n"+settingsLabel_message3;
                        sensorSettingsWindow.SetUpdateFWLabel(workerWindowMessage);
                        // A backup of all used slots always runs first. A nonzero result skips the
                        // preparation switch, and the check after it then ends the command with
                        // that code.
                        result = BackupSensorMemory(bw);
					        
                        if (result == 0)
                        {
                            // The preparation switch sets result. Any case that leaves it nonzero
                            // stops the update before the firmware is flashed.
                            switch (newFwVersion)
                            {
                                // For this code all slots are deleted before flashing. A failed
                                // delete gives 4.
                                case (int)InspManagerDLL.Codes.NEW_FW_UPDATE:
                                    if (result == 0)
                                    {
                                        workerWindowMessage = workerWindowMessage + "OK" + "\n" + settingsLabel_message8;
                                        sensorSettingsWindow.SetUpdateFWLabel(workerWindowMessage);
                                        bool b11 = svsConnManager.DeleteSlot(1, 0, bw);
                                        if (b11)
                                        {
                                            result = 0;
                                        }
                                        else
                                        {
                                            result = 4;
                                        }
                                    }
                                    break;
                                case (int)InspManagerDLL.Codes.SPEC_FW_UPDATE:
                                    if (result == 0)
                                    {
                                        workerWindowMessage = workerWindowMessage + "OK" + "\n" + settingsLabel_message8;
                                        sensorSettingsWindow.SetUpdateFWLabel(workerWindowMessage);
                                        bool b11 = svsConnManager.DeleteSlot(1, 0, bw);
                                        if (b11)
                                        {
                                            result = 0;
                                        }
                                        else
                                        {
                                            result = 4;
                                        }
                                    }
                                    // This break only leaves the inner switch. The check after the
                                    // switch then copies result into e.Result and ends the
                                    // command.
                                    if (result != 0)
                                    {
                                        e.Result = result;
                                        break;
                                    }
                                    // Erase Memory Slots
                                    b1 = svsConnManager.EraseMemorySlots(bw);
                                    // The memory slots are erased only after the delete step
                                    // succeeded. The erase outcome replaces result with 0 or 4.
                                    if (b1)
                                    {
                                        result = 0;
                                    }
                                    else
                                    {
                                        result = 4;
                                    }
                                    if (result != 0)
                                    {
                                        e.Result = result;
                                        break;
                                    }
                                    // After the erase, the label shows the rescue-firmware message
                                    // before the rescue image is sent.
                                    workerWindowMessage = workerWindowMessage + "OK" + "\n" + workerWindow_message21b;
                                    sensorSettingsWindow.SetUpdateFWLabel(workerWindowMessage);
                                    string rescueFirmwareFile = sensorSettingsWindow.RescueFirmwareFile;
                                    // An empty RescueFirmwareFile gives -2, and the command stops
                                    // without flashing either image.
                                    if (rescueFirmwareFile.Equals(string.Empty))
                                    {
                                        result = -2;
                                        e.Result = result;
                                        break;
                                    }
                                    // The rescue firmware is flashed before the main firmware. Its
                                    // return value becomes result, so any nonzero code stops the
                                    // update at the check that follows the switch.
                                    result = UpdateRescueFirmware(rescueFirmwareFile, bw, e);
                                        if (result != 0)
                                        {
                                            e.Result = result;
                                        }
                                    break;
                                // For this code the slots are deleted, and then the rescue
                                // firmware is flashed without the memory-slot erase.
                                case (int)InspManagerDLL.Codes.RESCUE_FW_UPDATE:
                                    if (result == 0)
                                    {
                                        workerWindowMessage = workerWindowMessage + "OK" + "\n" + settingsLabel_message8;
                                        sensorSettingsWindow.SetUpdateFWLabel(workerWindowMessage);
                                        bool b11 = svsConnManager.DeleteSlot(1, 0, bw);
                                        if (b11)
                                        {
                                            result = 0;
                                        }
                                        else
                                        {
                                            result = 4;
                                        }
                                    }
                                    workerWindowMessage = workerWindowMessage + "OK" + "\n" + workerWindow_message21b;
                                    sensorSettingsWindow.SetUpdateFWLabel(workerWindowMessage);
                                    // rescueFirmwareFile is the variable declared in the SPEC
                                    // case. C# scopes it to the whole switch block, and it is
                                    // assigned afresh here.
                                    rescueFirmwareFile = sensorSettingsWindow.RescueFirmwareFile;
                                    if (rescueFirmwareFile.Equals(string.Empty))
                                    {
                                        result = -2;
                                        e.Result = result;
                                        break;
                                    }
                                    result = UpdateRescueFirmware(rescueFirmwareFile, bw, e);
                                    if (result != 0)
                                    {
                                        e.Result = result;
                                    }
                                    break;
                                // Standard and old-format updates need no preparation. result
                                // stays 0 and the flow goes straight to the main firmware.
                                case (int)InspManagerDLL.Codes.STD_FW_UPDATE:
                                case (int)InspManagerDLL.Codes.OLD_FW_UPDATE:
                                    break;
                                // For a factory upgrade, the delete step and the erase step must
                                // both succeed. Either failure gives 4, and the erase is skipped
                                // when the delete already failed.
                                case (int)InspManagerDLL.Codes.FACTORY_UPGRADE:
                                    if (result == 0)
                                    {
                                        workerWindowMessage = workerWindowMessage + "OK" + "\n" + settingsLabel_message8;
                                        sensorSettingsWindow.SetUpdateFWLabel(workerWindowMessage);
                                        bool b11 = svsConnManager.DeleteSlot(1, 0, bw);
                                        if (b11)
                                        {
                                            b11 = svsConnManager.EraseMemorySlots(bw);
                                            if (b11)
                                            {
                                                result = 0;
                                            }
                                            else
                                            {
                                                result = 4;
                                            }
                                        }
                                        else
                                        {
                                            result = 4;
                                        }
                                    }
                                    break;
                                // A code not listed above gives 2, so the main firmware is never
                                // flashed for an unrecognised routine.
                                default:
                                    result = 2;
                                    break;
                            }
                        }
						// This is the single exit point for a failed backup or preparation. The
						// break leaves the outer switch, so the assignment at the end of the case
						// is not reached, but e.Result is already set.
						if (result != 0)
                        {
                            e.Result = result;
                            break;
                        }
                        
                        workerWindowMessage = workerWindowMessage + "OK" + "\n" + workerWindow_message21;
                        sensorSettingsWindow.SetUpdateFWLabel(workerWindowMessage);
                        string firmwareFile = sensorSettingsWindow.FirmwareFile;
                        // The main firmware file is flashed here. A nonzero return ends the
                        // command before any follow-up step.
                        result = UpdateFirmware(firmwareFile, bw, e);
                        
						if (result != 0)
                        {
                            e.Result = result;
                            break;
                        }
                        // The follow-up steps run only after a successful flash. For the NEW, SPEC
                        // and FACTORY codes they mark eraseInspectionPerformed.
                        switch (newFwVersion)
                        {
                            case (int)InspManagerDLL.Codes.NEW_FW_UPDATE:
                                workerWindowMessage = workerWindowMessage + "OK" + "\n" + settingsLabel_message9;
                                sensorSettingsWindow.SetUpdateFWLabel(workerWindowMessage);
                                SVSInspection newImportedInspection = new SVSInspection();

                                // _rescueInsp is restored into a fresh SVSInspection. It is
                                // converted to the bytestream version that matches the new
                                // firmware string.
                                int restoreRes = RestoreInspection(ref newImportedInspection, _rescueInsp, InspManagerDLL.Versions.GetBytestreamVersionFromFwVersion(sensorSettingsWindow.NEW_FW), bw);
                                // A restore code of 1 maps to 6 and a code of 2 maps to 7. Every
                                // other code leaves result at 0, so the update still counts as
                                // successful.
                                switch (restoreRes)
								{
                                    case 1://Loaded inspection has no more Input
                                        result = 6;
                                        break;
                                    case 2://Zip File corrupted 
                                        result = 7;
                                        break;
                                    case 0:// Loaded Insp OK!
                                        break;
                                    default:
                                        break;
                                }

                                // This flag is set after the restore whatever restoreRes returned.
                                eraseInspectionPerformed = true;
                                break;
                            case (int)InspManagerDLL.Codes.SPEC_FW_UPDATE:
                                eraseInspectionPerformed = true;
                                break;
                            case (int)InspManagerDLL.Codes.FACTORY_UPGRADE:
                                eraseInspectionPerformed = true;
                                break;
                            case (int)InspManagerDLL.Codes.STD_FW_UPDATE:
                                break;
                            default:
                                break;
                        }

                    }
                    catch (Exception ex)
                    {
                        // Any exception during backup, preparation, flashing or restore is logged
                        // and turned into 8.
                        LogUtilities.PrintLogMessage(ex);
                        result = 8;
                    }
                    // This line is reached only when no earlier break fired. It stores 0, or the 6
                    // or 7 code from the restore, or the 8 from the catch.
                    e.Result = result;
                    break;
                #endregion

                #region LOAD INSPECTION FROM SVS
                // The inspection in _savingSlot is loaded. When _imagesToLoad is nonzero, that
                // many stored images are then fetched into the film strip.
                case PelraLor.WorkRequested.LoadInspection:
                    sensorSettingsWindow.UpdateProgress(0, PelraLor.SensorSettingsWindow.ProgressType.BAR);
                    settingsWorkerWork = PelraLor.WorkRequested.LoadInspection;
                    bw.ReportProgress(10);
                    // In this case 1 means success and 0 means failure. The early returns store 0
                    // and skip the cancellation check at the end of the method.
                    result = 1;
                    _loadResult = null;
                    // _loadResult receives the raw inspection bytes. Its header is parsed below to
                    // find where the reference image starts.
                    bool b = svsConnManager.LoadInspection(out _loadResult, _savingSlot, bw); 
                    if (!b)
                    {
                        result = 0;
                        e.Result = 0;
                        return;
                    }
                    bw.ReportProgress(100);
                    if (_imagesToLoad != 0)
                    {
                        bw.ReportProgress(10);
                        int refImageStartChar = 0, offset = 8;
                        // The Int32 read at offset 8 locates the reference image. Adding 8 gives
                        // the first pixel byte, and the image size is whatever remains. For
                        // example, a read value of 992 in a 77,800-byte stream gives a start of
                        // 1,000 and a size of 76,800.
                        InspManagerDLL.ByteStreamUtilities.ReadInt32LI(out refImageStartChar,ref _loadResult,ref offset);
                        refImageStartChar += 8;
                        int imageSize = _loadResult.Length - refImageStartChar;
                        int resolution = 0;
                        // The pixel count picks the resolution: 76,800 maps to 320x240, 19,200 to
                        // 160x120 and 307,200 to 640x480. Any other size falls back to 640x480.
                        switch (imageSize)
                        {
                            case 76800:
                                resolution = (int)BitmapUtilities.Resolution.RES_320_240;
                                break;
                            case 19200:
                                resolution = (int)BitmapUtilities.Resolution.RES_160_120;
                                break;
                            case 307200:
                                resolution = (int)BitmapUtilities.Resolution.RES_640_480;
                                break;
                            default:
                                resolution = (int)BitmapUtilities.Resolution.RES_640_480;
                                break;
                        }
                        // The resolution is adjusted before _imageFrame gets a pixel buffer of the
                        // measured size. LoadImages then fills that frame once per image.
                        AdjustResolution(resolution);
                        _imageFrame.FramePixel = new byte[imageSize];
                        Bitmap newImg = null;
                        _loading = true;
                        // _loading stays true while images are fetched. It is cleared only after
                        // the whole loop has completed.
                        for (int i = 0; i < _imagesToLoad; i++)
                        {
                            b1 = svsConnManager.LoadImages(ref _imageFrame, i, bw);
                            if (!b1)
                            {
                                result = 0;
                                e.Result = 0;
                                return;
                            }
                            // Each image is written as image<i>.bmp in _downLoadImagesDir and then
                            // read back as a Bitmap for the film strip. A return of 1 from
                            // FrameToBmpFile counts as failure.
                            string s = _downLoadImagesDir + "/" + "image" + i + ".bmp";
                            if (BitmapUtilities.FrameToBmpFile(_imageFrame, s) == 1)
                            {
                                result = 0;
                                e.Result = 0;
                                return;
                            }
                            LoadBitmap(out newImg, s);
                            filmStripContainer1.FilmStrip.LoadImage(newImg);
                            // Progress goes 10, 20, 30 and so on with the loop index. With eight
                            // images the last value reported in the loop is 80, before the fixed
                            // 90.
                            bw.ReportProgress(10 + i*10);
                        }
                        _loading = false;
                        bw.ReportProgress(90);
                    }
                    e.Result = result;
                    bw.ReportProgress(100);
                    break;
                #endregion

                #region DIGITALIO_PARAMETERS
                // The pulse duration and the inspection-selection mode are sent in that order. The
                // result is 1 only when both succeed.
                case PelraLor.WorkRequested.SetDigitalIO:
                    sensorSettingsWindow.UpdateProgress(0, PelraLor.SensorSettingsWindow.ProgressType.DIG_IO);
                    settingsWorkerWork = PelraLor.WorkRequested.SetDigitalIO;
                    b1 = svsConnManager.SetDigitalIOPulses(_digIODuration, bw);
                    b2 = svsConnManager.SetInspSelMode(_inspSelProt, bw);
                    e.Result = Convert.ToInt32(b1 & b2);
                    break;
                #endregion
                #region CLOCK_PARAMETER
                case PelraLor.WorkRequested.SetClockMode:
                    sensorSettingsWindow.UpdateProgress(0, PelraLor.SensorSettingsWindow.ProgressType.DIG_IO);
                    settingsWorkerWork = PelraLor.WorkRequested.SetClockMode;
                    bw.ReportProgress(10);
                    // Only the clock mode is sent. e.Result holds its outcome before the pause and
                    // the optional reboot, so a failed reboot does not change the result.
                    bool b3 = svsConnManager.SetClockMode(_clockMode);
                    bw.ReportProgress(70);
                    e.Result = Convert.ToInt32(b3);
                    System.Threading.Thread.Sleep(1000);
                    // Unlike the network case, this reboot is not skipped for RESCUE_FW. It
                    // depends on FW_140 alone.
                    if(FW_140 && svsConnManager.Reboot())
                    {
                        _autoReboot = true;
                    }
                    bw.ReportProgress(80);
                    break;
                #endregion
                #region ALL_DIGIO
                // Pulses, selection mode and clock are all sent, each call made whatever the
                // earlier ones returned. The reboot then follows exactly as in the clock-only
                // case.
                case PelraLor.WorkRequested.SetAllDigitalIO:
                    sensorSettingsWindow.UpdateProgress(0, PelraLor.SensorSettingsWindow.ProgressType.DIG_IO);
                    settingsWorkerWork = PelraLor.WorkRequested.SetAllDigitalIO;
                    bool b4 = svsConnManager.SetDigitalIOPulses(_digIODuration, bw);
                    bw.ReportProgress(20);
                    bool b5 = svsConnManager.SetInspSelMode(_inspSelProt, bw);
                    bw.ReportProgress(40);
                    bool b6 = svsConnManager.SetClockMode(_clockMode);
                    bw.ReportProgress(60);
                    // 0 means all three succeeded. 1 means the clock succeeded but pulses or
                    // selection failed, and 2 means pulses and selection succeeded but the clock
                    // failed. 3 means the clock failed along with at least one of the other two.
                    if ( b4 && b5 && b6)
                    {
                        e.Result = 0;
                    }
                    else if (b6)
                    {
                        e.Result = 1;
                    }
                    else if (b4 && b5)
                    {
                        e.Result = 2;
                    }
                    else
                    {
                        e.Result = 3;
                    }
                    System.Threading.Thread.Sleep(1000);
                    if(FW_140 && svsConnManager.Reboot())
                    {
                        _autoReboot = true;
                    }
                    bw.ReportProgress(80);
                    break;
                #endregion

                #region FW_UPDATE_RESCUE
                // Only the rescue image is flashed here, without the backup, delete or erase steps
                // of the full update. Its return code is stored unchanged.
                case PelraLor.WorkRequested.UpdateRescueFw:
                    sensorSettingsWindow.UpdateProgress(0, PelraLor.SensorSettingsWindow.ProgressType.BARS);
                    settingsWorkerWork = PelraLor.WorkRequested.UpdateRescueFw;
                    int result1 = 0;
                    // The label starts from the backup message and has "OK" appended at once, even
                    // though no backup runs on this path.
                    workerWindowMessage = settingsLabel_message3;
                    sensorSettingsWindow.SetUpdateFWLabel(workerWindowMessage);
                    workerWindowMessage = workerWindowMessage + "OK" + "\n" + workerWindow_message21;
                    sensorSettingsWindow.SetUpdateFWLabel(workerWindowMessage);
                    string rescueFirmwareFile1 = sensorSettingsWindow.RescueFirmwareFile;
                    result1 = UpdateRescueFirmware(rescueFirmwareFile1, bw, e);
                    e.Result = result1;
                    if (FW_140 && svsConnManager.Reboot())
                    {
                        _autoReboot = true;
                    }
                    break;
                #endregion
                #region BOOT_UPDATE_RESCUE
                // This path mirrors the rescue-only update but sends BootFirmwareFile through
                // UpdateBootFirmware. The FW_140 reboot rule is the same.
                case PelraLor.WorkRequested.UpdateBootFw:
                    sensorSettingsWindow.UpdateProgress(0, PelraLor.SensorSettingsWindow.ProgressType.BARS);
                    settingsWorkerWork = PelraLor.WorkRequested.UpdateBootFw;
                    result1 = 0;
                    workerWindowMessage = settingsLabel_message3;
                    sensorSettingsWindow.SetUpdateFWLabel(workerWindowMessage);
                    workerWindowMessage = workerWindowMessage + "OK" + "\n" + workerWindow_message21;
                    sensorSettingsWindow.SetUpdateFWLabel(workerWindowMessage);
                    string bootFirmwareFile1 = sensorSettingsWindow.BootFirmwareFile;
                    result1 = UpdateBootFirmware(bootFirmwareFile1, bw, e);
                    e.Result = result1;
                    if (FW_140 && svsConnManager.Reboot())
                    {
                        _autoReboot = true;
                    }
                    break;
                #endregion
                #region SERIAL_PARAMETERS
                // The serial parameters are sent one by one, and every call is made even after a
                // failure. The progress bar is not reset here, unlike most other cases.
                case PelraLor.WorkRequested.SetSerialParam:
                    settingsWorkerWork = PelraLor.WorkRequested.SetSerialParam;
                    int returnValue = 0;
              
                    bw.ReportProgress(10);
                    // Each failure overwrites returnValue, so the last failing step decides the
                    // code. For example, if both the baud rate and the stop bits fail, the result
                    // is 4.
                    if (!svsConnManager.SetBaudRate(_serialPar.BaudRate)) {returnValue = 1;}
                    bw.ReportProgress(20);
                    if (!svsConnManager.SetDataBits(_serialPar.DataBits)) {returnValue = 2;}
                    bw.ReportProgress(30);
                    // ParityType is converted to a byte and then to the string form that SetParity
                    // expects.
                    if (!svsConnManager.SetParity(InspManagerDLL.ParamsTable.GetParityAsString(Convert.ToByte(_serialPar.ParityType)))) {returnValue = 3;}
                    bw.ReportProgress(40);
                    if (!svsConnManager.SetStopBits(_serialPar.StopBits)) {returnValue = 4;}
                    bw.ReportProgress(50);
					// A Communication value of 2 is never sent. Any other value is sent only to
					// FW_140 sensors.
					if (_serialPar.Communication != 2)
                    {
                        if (FW_140)
                        {
                            if (!svsConnManager.SetSerialCommunication(_serialPar.Communication))
                            {returnValue = 5;}
                        }
                    }
                    bw.ReportProgress(60);
                    // An empty trigger string is not sent and does not count as a failure. The
                    // start and stop strings are always sent, even when empty.
                    if (_triggerString.Length > 0)
                    {  
                        if (!svsConnManager.SetTriggerString(_triggerString)) { returnValue = 11; }
                    }
                    bw.ReportProgress(70);
                    if (!svsConnManager.SetStartString(_headerString)) { returnValue = 12; }
                    bw.ReportProgress(80);
                    if (!svsConnManager.SetStopString(_terminatorString)) { returnValue = 13; }
                    bw.ReportProgress(90);
                    e.Result = returnValue;
                    bw.ReportProgress(100);
                    break;
                #endregion
                #region TRIGGER_ONLY
                // Only the trigger string is sent, under the same rule as above: empty is skipped
                // and a failure gives 11.
                case PelraLor.WorkRequested.SetTriggerOnly:
                    settingsWorkerWork = PelraLor.WorkRequested.SetTriggerOnly;
                    int returnValue1 = 0;

                    bw.ReportProgress(25);
                    if (_triggerString.Length > 0)
                    {  
                        if (!svsConnManager.SetTriggerString(_triggerString)) { returnValue1 = 11; }
                    }
                    bw.ReportProgress(50);
                    e.Result = returnValue1;
                    bw.ReportProgress(100);
                    break;
                #endregion
                default:
                    break;
            }
            // Cancellation is checked only after the whole command has run, so a cancel request
            // never interrupts a sensor step. When e.Cancel is set, the completed handler sees
            // Cancelled, and reading Result there throws.
            if (bw.CancellationPending)
            {
                e.Cancel = true;
            }
        }
        #endregion

        /// <summary>
        /// Both menu entries lead to the same online save.
        /// </summary>
        private void saveOnSVSSensorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveInspectionOnline();
        }

        private void saveOnSVSToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveInspectionOnline();
        }

        /// <summary>
        /// Each zoom-out divides _zoomValue by 1.5 and decrements _zoomCounter, which ranges from 0
        /// to 5.
        /// </summary>
        private void zoomOutToolStripButton_Click(object sender, EventArgs e)
        {
            if (_zoomCounter > 0)
            {
                _zoomValue /= 1.5f;
                float localRes = 1f;
                // localRes scales lower resolutions up to the 640x480 display size: 1 for 640x480,
                // 2 for 320x240 and 4 for 160x120. Any other resolution keeps 1.
                switch (_currentResolution)
                {
                    case (int)BitmapUtilities.Resolution.RES_640_480:
                        localRes = 1f;
                        break;
                    case (int)BitmapUtilities.Resolution.RES_320_240:
                        localRes = 2f;
                        break;
                    case (int)BitmapUtilities.Resolution.RES_160_120:
                        localRes = 4f;
                        break;
                }
                // The zoom and the resolution factor are combined with
                // m_ScaleResolution4MultiDisplay before the tool container rescales.
                toolContainer1.zoomScaleWithDiffResolution(_zoomValue, localRes * m_ScaleResolution4MultiDisplay);
                _zoomCounter--;
                zoomOutToolStripButton.Enabled = true;
                zoomInToolStripButton.Enabled = true;
            }
            // At counter 0 zoom-out is disabled, so the value can never drop below its starting
            // level.
            if (_zoomCounter == 0)
            {
                zoomOutToolStripButton.Enabled = false;
            }
        }

        /// <summary>
        /// Zoom-in multiplies by 1.5, at most five times. From a start of 1 the largest value is
        /// about 7.59.
        /// </summary>
        private void zoomInToolStripButton_Click(object sender, EventArgs e)
        {
            if (_zoomCounter < 5)
            {
                _zoomValue *= 1.5f;
                float localRes = 1f;
                switch (_currentResolution)
                {
                    case (int)BitmapUtilities.Resolution.RES_640_480:
                        localRes = 1f;
                        break;
                    case (int)BitmapUtilities.Resolution.RES_320_240:
                        localRes = 2f;
                        break;
                    case (int)BitmapUtilities.Resolution.RES_160_120:
                        localRes = 4f;
                        break;
                }
                toolContainer1.zoomScaleWithDiffResolution(_zoomValue, localRes * m_ScaleResolution4MultiDisplay);
                _zoomCounter++;
                zoomInToolStripButton.Enabled = true;
                zoomOutToolStripButton.Enabled = true;
            }
            // At counter 5 zoom-in is disabled. Zooming out once re-enables it.
            if (_zoomCounter == 5)
            {
                zoomInToolStripButton.Enabled = false;
            }
        }

        /// <summary>
        /// Moves the film strip back by one image.
        /// </summary>
        private void FSUpToolStripButton_Click(object sender, EventArgs e)
        {
            filmStripContainer1.FilmStrip.ShiftBackward(1);

        }

        /// <summary>
        /// Moves the film strip forward by one image.
        /// </summary>
        private void FSDownToolStripButton_Click(object sender, EventArgs e)
        {
            filmStripContainer1.FilmStrip.ShiftForeward(1);
        }


        /// <summary>
        /// This method uploads to the sensor all the inspection files found in the restore directory
        /// </summary>
        /// <param name="bw">Worker used to report the progress</param>
        /// <param name="version">Inspection version to convert to</param>
        /// <returns>-2 if the "restore" directory does not exist,
        /// -3 if an inspection could not be restored, 0 otherwise</returns>
        private int RestoreSensorMemory(BackgroundWorker bw, string version)
        {
            int result = -1;
            // _restoreDir is the folder that the last BackupSensorMemory run created. Every file
            // in it is treated as one inspection archive.
            DirectoryInfo dir = new DirectoryInfo(_restoreDir);
            if (dir.Exists)
            {
                bw.ReportProgress(0);
                int slot = 0;
                bw.ReportProgress(20);
                int actToAdd = 20;
                result = 0;
                foreach (FileInfo file in dir.GetFiles())
                {
                    // A file name that splits into exactly three parts gives its slot from the
                    // middle part. For example, "SLOT_3.svs2" splits into SLOT, 3 and svs2, giving
                    // slot 3. Any other name takes the previous slot plus one.
                    string[] info = file.Name.Split(new char[] { '_', '.' });
                    if (info.Length == 3)
                    {
                        slot = Convert.ToInt32(info[1]);
                    }
                    else
                    {
                        slot++;
                    }
                    // A failed slot sets -3 and the loop goes on with the next file.
                    if (!RestoreInspection(slot, dir.FullName + "\\" + file.Name, version))
                    {
                        // A failed slot sets -3 but does not stop the remaining files, so one bad
                        // archive does not block the others.
                        result = -3;
                    }
                    // Progress grows by the file count divided by 60 in integer arithmetic. With
                    // 30 files the step is 0, so the bar stays at 20 until the final 100.
                    actToAdd = actToAdd + dir.GetFiles().Length / (60);
                    bw.ReportProgress(actToAdd);
                }
            }
            else
            {
                result = -2;
            }
            bw.ReportProgress(100);
            return result;
        }
        /// <summary>
        /// Restores one zip archive into a sensor slot. When called from the worker thread, the
        /// whole method reruns on the UI thread through Invoke and its bool is passed back.
        /// </summary>
        private bool RestoreInspection(int slot, string inspectionPath, string version)
        {
            bool result = true;
            if (this.InvokeRequired)
            {
                RestoreInspectionCallback restoreCallback = new RestoreInspectionCallback(RestoreInspection);
                result = (bool)this.Invoke(restoreCallback, new object[] { slot, inspectionPath, version });
            }
            else
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    // With XmlResolver set to null, Load does not fetch any external resources
                    // referenced by the archived XML.
                    doc.XmlResolver = null;
                    BitmapUtilities.SVSFrame frame = new BitmapUtilities.SVSFrame();
                    // LOAD INSPECTION FROM FILE
                    //
                    _tempInspection = new SVSInspection();
                    ZipInputStream m_Zis = new ZipInputStream(File.OpenRead(inspectionPath));
                    ZipEntry m_ZipEntry = null;
                    // Entries are read in stream order. An entry whose name ends in "xml" fills
                    // the inspection, and one whose name starts with "RefImage" supplies the
                    // pixels. These are the two names that DumpInspection writes.
                    while ((m_ZipEntry = m_Zis.GetNextEntry()) != null)
                    {
                        string[] splittedName = m_ZipEntry.Name.Split(new char[] { '.' });
                        string nomeFile = Path.GetFileName(m_ZipEntry.Name);
                        if (splittedName[splittedName.Length - 1].Equals("xml"))
                        {
                            // An XML entry with an empty file name, such as a directory entry, is
                            // skipped.
                            if (nomeFile != String.Empty)
                            {
                                doc.Load(m_Zis);

                                LoadSVSInspectionFromXmlDocument(ref doc);
                            }
                        }
                        else if (splittedName[0].Equals("RefImage"))
                        {
                            // The image is decoded straight from the zip stream and saved to
                            // _tempImgPath. That temporary file is the source of the frame below.
                            Image img = Image.FromStream(m_Zis);
                            GC.Collect();
                            Thread.Sleep(100);
                            img.Save(_tempImgPath);
                            // The pixel count picks the frame size, with the same table the loader
                            // uses: 76,800 maps to 320x240, 19,200 to 160x120, and anything else
                            // to 640x480.
                            int resDim = img.Width * img.Height;
                            switch (resDim)
                            {
                                case 76800:
                                    frame.FrameWidth = 320;
                                    frame.FrameHeight = 240;
                                    break;
                                case 19200:
                                    frame.FrameWidth = 160;
                                    frame.FrameHeight = 120;
                                    break;
                                case 307200:
                                    frame.FrameWidth = 640;
                                    frame.FrameHeight = 480;
                                    break;
                                default:
                                    frame.FrameWidth = 640;
                                    frame.FrameHeight = 480;
                                    break;
                            }
                            frame.SizeImg = resDim;
                            frame.FrameBPP = 1;
                            frame.FramePixel = new byte[resDim];
                            // The frame sent to the sensor is the one FileBmpToFrame reads back
                            // from the temporary BMP. If the archive has no RefImage entry, the
                            // frame stays as constructed.
                            frame = BitmapUtilities.FileBmpToFrame(_tempImgPath);
                        }
                    }
                    // The inspection is converted to the requested version before serialisation.
                    // GetSVSInspectionAsStream is then called with the converted
                    // InspectionVersion.
                    _tempInspection.ConvertVersion(version);
                    // Converting to Stream
                    byte[] b = _tempInspection.GetSVSInspectionAsStream(_tempInspection.InspectionVersion.ToString());
                    // SAVE INSPECTION ON SENSOR
                    //
                    if (!svsConnManager.SaveInspection(slot, b, frame.FramePixel))
                    {
                        // A failed sensor save is logged with its slot number and returns false.
                        // No exception is raised.
                        LogUtilities.PrintLogMessage("Fallito salvataggio ispezione: " + slot);
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, from the zip, the XML, the image or the sensor call, is
                    // logged and turned into false.
                    LogUtilities.PrintLogMessage(ex);
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Fills _tempInspection from the XML on the UI thread, marshalling through Invoke when
        /// needed. When reached from RestoreInspection, it already runs on that thread.
        /// </summary>
        private void LoadSVSInspectionFromXmlDocument(ref XmlDocument doc)
        {
            if (this.InvokeRequired)
            {
                LoadSVSInspectionFromXmlDocumentCallBack c1 = new LoadSVSInspectionFromXmlDocumentCallBack(LoadSVSInspectionFromXmlDocument);
                this.Invoke(c1, new object[] { doc });
            }
            else
            {
                _tempInspection.LoadSVSInspectionFromXmlDocument(doc);
            }
        }

        /// <summary>
        /// Serialises _tempInspection in the bytestream version of the installed firmware
        /// (_fwVersion), converting it first. The call is marshalled to the UI thread like the
        /// other helpers.
        /// </summary>
        private byte[] GetSVSInspectionAsStream()
        {
            byte[] result = null;
            if (this.InvokeRequired)
            {
                GetSVSInspectionAsStreamCallBack c1 = new GetSVSInspectionAsStreamCallBack(GetSVSInspectionAsStream);
                result = (byte[])this.Invoke(c1);
            }
            else
            {
                string version = InspManagerDLL.Versions.GetBytestreamVersionFromFwVersion(_fwVersion);
                _tempInspection.ConvertVersion(version);
                result = _tempInspection.GetSVSInspectionAsStream(_tempInspection.InspectionVersion.ToString());
            }
            return result;
        }

        /// <summary>
        /// The "Backup" routine dumps a sensor memory to a folder located in the Backup subdirectory
        /// </summary>
        /// <param name="bw">Worker used to report the progress</param>
        /// <returns>1. 1 if the sensor is not connected
        /// 2. 2 if the inspection version is not recognized
        /// 3. 3 if an inspection cannot be dumped to its file
        /// 4. 4 in the general case of error
        /// </returns>
        private int BackupSensorMemory(BackgroundWorker bw)
        {
            int result = -1;
            try
            {
                // Without a connection the method returns 1 at once. No folder is created and
                // _backupDir is not reset.
                if (svsConnManager.IsConnected)
                {
                    bw.ReportProgress(10);

                    string extension = "";
                    // The bytestream version picks the archive extension: 1.1 and 1.2 give .svs,
                    // while 2.1, 3.0, 4.0 and 5.0 give .svs2. Any other version gives 2.
                    string version = InspManagerDLL.Versions.GetBytestreamVersionFromFwVersion(_fwVersion);
                    // Checking version
                    if (version.Equals("1.1") || version.Equals("1.2"))
                    {
                        extension = ".svs";
                    }
                    else if (version.Equals("2.1") || version.Equals("3.0") || version.Equals("4.0") || version.Equals("5.0"))
                    {
                        extension = ".svs2";
                    }
                    else
                    {
                        LogUtilities.PrintLogMessage("BackupSensorMemory ABORTED: unrecognized Inspection version");
                        result = 2;
                    }
                    bw.ReportProgress(30);

                    // An unrecognised version leaves the extension empty, so no folder is made and
                    // the result stays 2.
                    if (!extension.Equals(String.Empty))
                    {
                        // The folder suffix is the current hour, minute and second without zero
                        // padding. For example, 9:05:07 gives "_9.5.7" appended to _backupDir.
                        string dirName = "" + DateTime.Now.Hour + "." + DateTime.Now.Minute + "." + DateTime.Now.Second;
                        DirectoryInfo dir = new DirectoryInfo(_backupDir + "_" + dirName);
                        // If that folder exists, the name is rebuilt until the clock gives one
                        // that does not. This can wait up to a second.
                        while (dir.Exists)
                        {
                            dirName = "" + DateTime.Now.Hour + "." + DateTime.Now.Minute + "." + DateTime.Now.Second;
                            dir = new DirectoryInfo(_backupDir + "_" + dirName);
                        }
                        dir.Create();
                        // _restoreDir keeps pointing at the new folder after _backupDir is reset
                        // below. That is how RestoreSensorMemory finds this backup.
                        _backupDir = dir.FullName;
                        _restoreDir = _backupDir;

                        bw.ReportProgress(40);
                        int actToAdd = 40;
                        result = 0;
                        // Get the slot statuses
                        object[] status = svsConnManager.GetInspStatus();
                        for (int i = 0; i < status.Length; i++)
                        {
                            if (Convert.ToInt32(status[i]) == 1 || Convert.ToInt32(status[i]) == 49)
                            {
                                if (!DumpInspection(i, _backupDir + "\\SLOT_" + i + extension))
                                {
                                    result = 3;
                                    // The first failed dump stops the loop.
                                    break;
                                }
                            }
                            // Progress rises by 2 for every slot checked, whether it was dumped or
                            // not.
                            actToAdd = actToAdd + 2;
                            bw.ReportProgress(actToAdd);
                        }
                    }
                    // _backupDir goes back to the base Projects/Backup path so the next backup
                    // appends its suffix to the base again. This also happens when the version was
                    // not recognised.
                    _backupDir = Path.Combine(_initialDir, "Projects/Backup");
                }
                else
                {
                    result = 1;
                }
            }
            catch (Exception ex)
            {
                LogUtilities.PrintLogMessage("BackupSensorMemory exception: " + ex.Message);
                result = 4;
            }
            return result;
        }

        /// <summary>
        /// This method dumps a single inspection residing inside SVS memory at the position "slot".
        /// The inspection is dumped inside the file "projectName"
        /// </summary>
        /// <param name="slot">Inspection position inside the SVS memory</param>
        /// <param name="projectName">Name of the file in which the inspection is dumped</param>
        /// <returns>True if returning without errors, false otherwise</returns>
        private bool DumpInspection(int slot, string projectName)
        {
            // Dumps one slot into a zip holding RefImage.bmp and an XML copy of the inspection. It
            // returns false when the sensor is disconnected, live mode is on, the load fails, or
            // an exception is thrown.
            bool returnResult = true;
            try
            {
                // _tempInspection is replaced before the connection check, even when the method
                // then returns false.
                _tempInspection = new SVSInspection();
                if (!svsConnManager.IsConnected || svsConnManager.IsLiveEnabled) // Check
                {
                    returnResult = false;
                }
                else
                {
                    byte[] result = null;
                    if (!svsConnManager.LoadInspection(out result, slot))
                    {
                        returnResult = false;
                    }
                    else
                    {
                        int refImgStartId = 0;
                        int tmpOffSet = 8;
                        // The image start is read from the same header position the LoadInspection
                        // case uses.
                        ByteStreamUtilities.ReadInt32LI(out refImgStartId, ref result, ref tmpOffSet);
                        refImgStartId += 8; // Adding 8 to pass the data size (4 bytes) and the source id (4 bytes)
                        // Everything after the image start is pixel data. For example, a start of
                        // 1,000 in a 77,800-byte stream leaves 76,800 bytes, which the table below
                        // maps to 320x240.
                        int imageSize = result.Length - refImgStartId;
                        // The bytes before the image start, including the header, form the
                        // inspection stream passed to LoadSVSInspectionFromStream.
                        byte[] imgStream = new byte[refImgStartId];
                        for (int i = 0; i < refImgStartId; i++)
                        {
                            imgStream[i] = result[i];
                        }
                        BitmapUtilities.SVSFrame refImage = new BitmapUtilities.SVSFrame();
                        switch (imageSize)
                        {
                            case 76800:
                                refImage.FrameWidth = 320;
                                refImage.FrameHeight = 240;
                                break;
                            case 19200:
                                refImage.FrameWidth = 160;
                                refImage.FrameHeight = 120;
                                break;
                            case 307200:
                                refImage.FrameWidth = 640;
                                refImage.FrameHeight = 480;
                                break;
                            default:
                                refImage.FrameWidth = 640;
                                refImage.FrameHeight = 480;
                                break;
                        }
                        refImage.SizeImg = imageSize;
                        refImage.FrameBPP = 1;
                        refImage.FramePixel = new byte[imageSize];
                        // The remaining bytes are copied one by one into the frame buffer, which
                        // was sized to exactly imageSize.
                        int j = refImgStartId;
                        int tempCounter = 0;
                        while (j < result.Length)
                        {
                            refImage.FramePixel[tempCounter] = result[j];
                            j++;
                            tempCounter++;
                        }
                        // The stream is loaded before GetSVSInspectionAsXmlDocument, which
                        // serialises _tempInspection. Reversing the two calls would export the
                        // empty inspection created at the start.
                        LoadSVSInspectionFromStream(ref imgStream);
                        FileStream fsCompressed = File.Open(projectName, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                        XmlDocument xmlToSave = GetSVSInspectionAsXmlDocument();
                        ZipOutputStream s = new ZipOutputStream(fsCompressed);
                        // The image entry is written before the XML entry. RestoreInspection
                        // recognises both entries by name, not by position.
                        ZipEntry image = new ZipEntry("RefImage.bmp");
                        s.PutNextEntry(image);
                        // The frame is written to _tempImgPath first and then read back from there
                        // into the zip entry.
                        BitmapUtilities.FrameToBmpFile(refImage, _tempImgPath);
                        // Writing image
                        FileStream fs = new FileStream(_tempImgPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                        BinaryReader br = new BinaryReader(fs);
                        BinaryWriter brw = new BinaryWriter(s);
                        byte[] buffer = new byte[309248];
                        int length = buffer.Length;
                        int ofs = 0;
                        int read = br.Read(buffer, ofs, length);
                        while (read != 0)
                        {
                            length -= read;
                            read = br.Read(buffer, ofs, length);
                        }
                        brw.Write(buffer);
                        // Writing xml
                        XmlTextWriter m_XmlWriter = new XmlTextWriter(s, System.Text.Encoding.UTF8);
                        m_XmlWriter.Formatting = Formatting.Indented;

                        // The XML entry is named after the full archive path plus ".xml". Its
                        // final extension is what RestoreInspection checks.
                        ZipEntry projectZipEntry = new ZipEntry(projectName + ".xml");
                        s.PutNextEntry(projectZipEntry);
                        xmlToSave.WriteContentTo(m_XmlWriter);
                        // The XML writer is closed first so its buffered text is flushed into the
                        // entry. The zip stream and the file are closed after it.
                        m_XmlWriter.Close();
                        br.Close();
                        fs.Close();
                        brw.Close();
                        s.Close();
                        fsCompressed.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while loading, converting or writing is logged and reported as
                // false. Streams opened before the failure are not closed here.
                LogUtilities.PrintLogMessage(ex);
                returnResult = false;
            }
            return returnResult;
        }

        /// <summary>
        /// Returns _tempInspection as an XmlDocument, marshalling to the UI thread through Invoke
        /// when called from the worker.
        /// </summary>
        private XmlDocument GetSVSInspectionAsXmlDocument()
        {
            XmlDocument result = null;
            if (this.InvokeRequired)
            {
                GetSVSInspectionAsXmlDocumentCallBack c1 = new GetSVSInspectionAsXmlDocumentCallBack(GetSVSInspectionAsXmlDocument);
                result = (XmlDocument)this.Invoke(c1);
            }
            else
            {
                result = _tempInspection.GetSVSInspectionAsXmlDocument();
            }
            return result;
        }
    }
}
