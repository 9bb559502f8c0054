/*
 * Turns user events from the live, discovery, outputs, advanced-outputs and run-settings panels of
 * the main form into sensor commands through svsConnManager and into parameter changes on
 * _curInspection, and adds new tools to that inspection. Most live-panel cases follow the same
 * shape: cache the value in a _current field, send it to the sensor, read the matching parameter
 * block from the inspection, change one field, assign the block back, and clear _savedOnSensor and
 * _savedOnPC. Tool addition runs from toolContainer2_UserEvent through CreateTool into AddTool,
 * which then calls ChangeAdorner, UpdateToolViews, UpdateLists, UpdateInputs and
 * UpdateSplitterViews in that order. AddTool and UpdateToolViews share the _adornerChanged flag so
 * that the adorner is applied once per addition.
 */
#region Namespace Inclusions

using ImageComboBox;

using InspManagerDLL;



using PelraLor;

using System;
using System.Xml.Serialization;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;

using System.Windows;
using System.Windows.Controls;

using ICSharpCode.SharpZipLib.Zip;

using System.Runtime.Remoting;
using System.Runtime.CompilerServices;
using System.Diagnostics.Eventing.Reader;
using VisionToolLibrary5;
using VisionToolLibrary5.Utils;

#endregion

namespace LayoutEFbis
{
    /// <summary>
    /// Class that represents the main form of the program
    /// </summary>
    public partial class Form1 : Form
    {
        #region Private Methods

        /// <summary>
        /// This method updates all the values that are relative to the live panel.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="se"></param>
        private void livePanel_UserEvent(object sender, VisionToolLibrary5.UserEventArgs se)
        {
            // While settingsWorker is running, the whole event is dropped rather than queued, so a
            // panel change made during a background settings job is lost. The log line names the
            // work the worker was last given, taken from settingsWorkerWork.
            if (settingsWorker.IsBusy)
            {
                LogUtilities.PrintLogMessage("Live Panel User Event: SettingsWorker busy. \nPrevious work: " + SensorSettingsWindow.GetWork(settingsWorkerWork));
                return;
            }

            // se._action carries a USEREVENT_ENUM value cast to int. An action with no matching
            // case falls through the switch and changes nothing, not even the saved flags.
            switch (se._action)
            {
                #region "START LIVE"

                case (int)USEREVENT_ENUM.START_LIVE:
                    // Remove the reference image from the images panel.
                    runPanel2.ReferenceImage = null;
                    // The diagnostic panel's reference image is cleared as well. StartLive is
                    // called only when _live is false, so a repeated start request does nothing
                    // beyond clearing the two images.
                    diagnosticPanel.ReferenceImage = null;
                    if (!_live)
                        StartLive();
                    break;

                #endregion
                #region "STOP LIVE"

                // StopLive is called only when live is running, but the test and settings buttons
                // are re-enabled every time. The Start button is switched on when RunEnabled
                // returns true. It is never switched off here, so it keeps its earlier state when
                // RunEnabled is false.
                case (int)USEREVENT_ENUM.STOP_LIVE:
                    if (_live)
                        StopLive();
                    stepsPanel1.TestButtonEnabled = true;
                    stepsPanel1.SettingsButtonEnabled = true;
                    if (RunEnabled())
                        stepsPanel1.StartButtonEnabled = true;
                    break;

                #endregion
                #region "EXPOSURE TIME"

                // se._value is converted with Convert.ToInt32, cached in _currentExpTime and sent
                // to the sensor. It is then stored in the inspection through Convert.ToUInt32,
                // which throws OverflowException for a negative value.
                case (int)USEREVENT_ENUM.EXPOSURE_TIME_CHANGED:
                    int nExpTime = Convert.ToInt32(se._value);
                    _currentExpTime = nExpTime;
                    svsConnManager.SetExposureTime(nExpTime);
                    if (_curInspection != null)
                    {
                        // The parameter block is read, changed and assigned back through the
                        // property, so the inspection receives the new value whether the getter
                        // returns a copy or the stored object. The same read-change-assign pattern
                        // is used for every parameter block in this file.
                        InspCmosParams cmosParams = _curInspection.InspectionCmosParams;
                        cmosParams.ExposureTime = Convert.ToUInt32(nExpTime);
                        _curInspection.InspectionCmosParams = cmosParams;
                    }
                    // Clearing both flags marks the configuration as unsaved on the sensor and on
                    // the PC. Every case that alters a setting does this; CONNECT, DISCONNECT and
                    // SOFTWARE_TRIGGER do not.
                    _savedOnSensor = false;
                    _savedOnPC = false;
                    break;

                #endregion
                #region "GAIN"

                // Gain follows the same path as exposure time. It is cached in _currentGain, sent
                // with SetGain and stored as unsigned in the CMOS parameter block.
                case (int)USEREVENT_ENUM.GAIN_CHANGED:
                    int nGain = Convert.ToInt32(se._value);
                    _currentGain = nGain;
                    svsConnManager.SetGain(nGain);
                    if (_curInspection != null)
                    {
                        InspCmosParams cmosParams = _curInspection.InspectionCmosParams;
                        cmosParams.Gain = Convert.ToUInt32(nGain);
                        _curInspection.InspectionCmosParams = cmosParams;
                    }
                    _savedOnPC = false;
                    _savedOnSensor = false;
                    break;

                #endregion
                #region "UPDATE_LIVE_VALUES"

                // Both values are read back from livePanel2 instead of from se._value. Each one is
                // sent to the sensor and the inspection only when it differs from its cached
                // value. For example, with 500 cached and 500 on the panel for exposure, and 4
                // cached against 6 on the panel for gain, only SetGain(6) is called. The saved
                // flags are cleared even when neither value changed.
                case (int)USEREVENT_ENUM.UPDATE_LIVE_VALUES:
                    // nExpTime and nGain were declared in the earlier cases; C# scopes them to the
                    // whole switch block, so they can be reassigned here.
                    nExpTime = livePanel2.ExposureTime;
                    if (nExpTime != _currentExpTime)
                    {
                        _currentExpTime = nExpTime;
                        svsConnManager.SetExposureTime(nExpTime);
                        if (_curInspection != null)
                        {
                            InspCmosParams cmosParams = _curInspection.InspectionCmosParams;
                            cmosParams.ExposureTime = Convert.ToUInt32(nExpTime);
                            _curInspection.InspectionCmosParams = cmosParams;
                        }
                    }
                    nGain = livePanel2.Gain;
                    if (nGain != _currentGain)
                    {
                        _currentGain = nGain;
                        svsConnManager.SetGain(nGain);
                        if (_curInspection != null)
                        {
                            InspCmosParams cmosParams = _curInspection.InspectionCmosParams;
                            cmosParams.Gain = Convert.ToUInt32(nGain);
                            _curInspection.InspectionCmosParams = cmosParams;
                        }
                    }

                    _savedOnSensor = false;
                    _savedOnPC = false;
                    break;

                #endregion
                #region "SAVE REFERENCE IMAGE"

                // Any previous reference bitmap is disposed first. The current image file named by
                // _curImageName is loaded, written out under _curRefImageName, and then that
                // written file is loaded again to become _refImage.
                case (int)USEREVENT_ENUM.SAVE_REF_IMAGE:
                    if (_refImage != null)
                        _refImage.Dispose();
                    Bitmap bmp = null;
                    // LoadBitmap fills bmp through its out parameter. bmp is disposed right after
                    // it is saved; the bitmap kept as the reference is the one loaded from the
                    // written file below.
                    LoadBitmap(out bmp, _curImageName);
                    bmp.Save(_curRefImageName);
                    bmp.Dispose();
                    _refImageFrame = BitmapUtilities.FileBmpToFrame(_curRefImageName);
                    Bitmap bmpRef = null;
                    LoadBitmap(out bmpRef, _curRefImageName);
                    _refImage = bmpRef;
                    _refImageFrame = _imageFrame;
                    // Enable the setup page.
                    if (!stepsPanel1.StepEnabled((int)WIZARD_STEPS.SETUP))
                        stepsPanel1.SetStepEnabled((int)WIZARD_STEPS.SETUP, true);
                    // The steps panel is moved to SETUP if needed, and ChangeStep is then called.
                    // If ChangeStep returns false, the handler returns before the saved flags are
                    // cleared, although the reference image has already been replaced.
                    if (stepsPanel1.StepSelected != (int)WIZARD_STEPS.SETUP)
                        stepsPanel1.StepSelected = (int)WIZARD_STEPS.SETUP;
                    if (!ChangeStep((int)WIZARD_STEPS.SETUP))
                        return;
                    _savedOnPC = false;
                    _savedOnSensor = false;
                    break;

                #endregion
                #region "CONNECT"

                // The reconnection uses the address last stored in _currentSVSIP, not a value
                // carried by the event.
                case (int)USEREVENT_ENUM.CONNECT:
                    ConnectToSVS(_currentSVSIP);
                    break;

                #endregion
                #region "DISCONNECT"

                // Disconnecting changes no inspection setting, so the saved flags are left as they
                // are.
                case (int)USEREVENT_ENUM.DISCONNECT:
                    DisconnectFromSVS();
                    break;

                #endregion
                #region "NORMAL"

                // NORMAL internal lighting is requested by sending "ON" to the sensor. On success,
                // both the inspection's IntIllMode and _currentIntIllStatus record NORMAL. On
                // failure, the panel selector is set to OFF and _currentIntIllStatus keeps its old
                // value.
                case (int)USEREVENT_ENUM.NORMAL:
                    if (svsConnManager.SetIntIll("ON"))
                    {
                        if (_curInspection != null)
                        {
                            InspIllParams illParams = _curInspection.InspectionIlluminatorParams;
                            illParams.IntIllMode = ParamsTable.GetByte("NORMAL");
                            _curInspection.InspectionIlluminatorParams = illParams;
                        }

                        _currentIntIllStatus = "NORMAL";
                    }
                    else
                    {
                        // Change the int ill setting in the Live View pane
                        livePanel2.IntIll = "OFF";
                    }

                    // The exposure ceiling is reset to the NORMAL limit whether or not the sensor
                    // command succeeded. The panel's exposure is then compared with the cached
                    // one; if they differ, the panel value is sent to the sensor and stored in the
                    // inspection.
                    livePanel2.MaximumExpTime = NORMAL_MaximumExpTime;

                    if (_currentExpTime != livePanel2.ExposureTime)
                    {
                        _currentExpTime = livePanel2.ExposureTime;
                        svsConnManager.SetExposureTime(_currentExpTime);
                        if (_curInspection != null)
                        {
                            InspCmosParams cmosParams = _curInspection.InspectionCmosParams;
                            cmosParams.ExposureTime = Convert.ToUInt32(_currentExpTime);
                            _curInspection.InspectionCmosParams = cmosParams;
                        }
                    }
                    _savedOnSensor = false;
                    _savedOnPC = false;
                    break;

                #endregion
                #region "OFF"

                // If the sensor refuses "OFF", the panel selector is set to NORMAL regardless of
                // which mode it showed before the click.
                case (int)USEREVENT_ENUM.OFF:
                    if (svsConnManager.SetIntIll("OFF"))
                    {
                        if (_curInspection != null)
                        {
                            InspIllParams illParams = _curInspection.InspectionIlluminatorParams;
                            illParams.IntIllMode = ParamsTable.GetByte("OFF");
                            _curInspection.InspectionIlluminatorParams = illParams;
                        }

                        _currentIntIllStatus = "OFF";
                    }
                    else
                    {
                        // Change the int ill setting in the Live View pane
                        livePanel2.IntIll = "NORMAL";
                    }

                    // OFF uses the same ceiling as NORMAL; only PWR uses a separate one.
                    livePanel2.MaximumExpTime = NORMAL_MaximumExpTime;

                    if (_currentExpTime != livePanel2.ExposureTime)
                    {
                        _currentExpTime = livePanel2.ExposureTime;
                        svsConnManager.SetExposureTime(_currentExpTime);
                        if (_curInspection != null)
                        {
                            InspCmosParams cmosParams = _curInspection.InspectionCmosParams;
                            cmosParams.ExposureTime = Convert.ToUInt32(_currentExpTime);
                            _curInspection.InspectionCmosParams = cmosParams;
                        }
                    }
                    _savedOnPC = false;
                    _savedOnSensor = false;
                    break;

                #endregion
                #region "PWR"

                // For PWR, a refused command sets the panel back to NORMAL, as in OFF.
                case (int)USEREVENT_ENUM.PWR:
                    if (svsConnManager.SetIntIll("PWR"))
                    {
                        if (_curInspection != null)
                        {
                            InspIllParams illParams = _curInspection.InspectionIlluminatorParams;
                            illParams.IntIllMode = ParamsTable.GetByte("PWR");
                            _curInspection.InspectionIlluminatorParams = illParams;
                        }
                        _currentIntIllStatus = "PWR";
                    }
                    else
                    {
                        // Change the int ill setting in the Live View pane
                        livePanel2.IntIll = "NORMAL";
                    }

                    // PWR_MaximumExpTime is filled in by the SET_RESOLUTION case from the hardware
                    // version and the resolution index, so this ceiling depends on the last
                    // resolution chosen.
                    livePanel2.MaximumExpTime = PWR_MaximumExpTime;

                    if (_currentExpTime != livePanel2.ExposureTime)
                    {
                        _currentExpTime = livePanel2.ExposureTime;
                        svsConnManager.SetExposureTime(_currentExpTime);
                        if (_curInspection != null)
                        {
                            InspCmosParams cmosParams = _curInspection.InspectionCmosParams;
                            cmosParams.ExposureTime = Convert.ToUInt32(_currentExpTime);
                            _curInspection.InspectionCmosParams = cmosParams;
                        }
                    }
                    _savedOnPC = false;
                    _savedOnSensor = false;
                    break;

                #endregion
                #region "EXT OFF"

                // External lighting off: on success, ExtIllMode and _currentExtIllStatus record
                // OFF. On failure, the panel selector is set back to ON.
                case (int)USEREVENT_ENUM.EXT_OFF:
                    if (svsConnManager.SetExtIll("OFF"))
                    {
                        if (_curInspection != null)
                        {
                            InspIllParams illParams = _curInspection.InspectionIlluminatorParams;
                            illParams.ExtIllMode = ParamsTable.GetByte("OFF");
                            _curInspection.InspectionIlluminatorParams = illParams;
                        }
                        _currentExtIllStatus = "OFF";
                    }
                    else
                    {
                        // Change the ext strobe setting in the Live View pane
                        livePanel2.ExtIll = "ON";
                    }
                    _savedOnPC = false;
                    _savedOnSensor = false;

                    // OUT4 is enabled only when an inspection is loaded, its version compares at
                    // or above "3.0", and _hwVersion is at least 2. For example, inspection
                    // version 2.5 on hardware 3 leaves OUT4 disabled, and version 3.0 on hardware
                    // 1 does too.
                    if (_curInspection != null && InspVersion.CompareVersions(_curInspection.InspectionVersion.ToString(), "3.0") >= 0 && _hwVersion >= 2)
                        outputsPane.OUT4ENABLED = true;
                    else
                        outputsPane.OUT4ENABLED = false;

                    break;

                #endregion
                #region "EXT ON"

                // This case reads _curInspection directly with no null test, so it expects an
                // inspection to be loaded. HW_Revision is set to 2 by the OUTPUT4_MODE handler
                // when output 4 is not in Normal mode. In that case the user must confirm a dialog
                // with its No button hidden before "ON" is sent, and any result other than OK sets
                // the panel back to OFF.
                case (int)USEREVENT_ENUM.EXT_ON:
                    if (_curInspection.HW_Revision >= 2)
                    {
                        questionWindow = new QuestionWindowVariableDim(culture, this);
                        questionWindow.NO_VISIBLE = false;
                        questionWindow.Message = _LayoutEFbis.questionWindow_message11;
                        if (questionWindow.ShowDialog() == DialogResult.OK)
                        {
                            if (!svsConnManager.SetExtIll("ON"))
                            {
                                // Change the ext strobe setting in the Live View pane
                                livePanel2.ExtIll = "OFF";
                            }
                            else
                            {
                                InspIllParams illParams = _curInspection.InspectionIlluminatorParams;
                                // The external light being on is stored as the NORMAL mode byte.
                                // OUT4 is disabled on success, in contrast with EXT_OFF, which may
                                // enable it.
                                illParams.ExtIllMode = ParamsTable.GetByte("NORMAL");
                                _curInspection.InspectionIlluminatorParams = illParams;
                                _currentExtIllStatus = "NORMAL";
                                outputsPane.OUT4ENABLED = false;
                            }
                        }
                        else
                            livePanel2.ExtIll = "OFF";
                    }
                    else if (!svsConnManager.SetExtIll("ON"))
                    {
                        // Change the ext strobe setting in the Live View pane
                        livePanel2.ExtIll = "OFF";
                    }
                    else
                    {
                        InspIllParams illParams = _curInspection.InspectionIlluminatorParams;
                        illParams.ExtIllMode = ParamsTable.GetByte("NORMAL");
                        _curInspection.InspectionIlluminatorParams = illParams;
                        _currentExtIllStatus = "NORMAL";
                        outputsPane.OUT4ENABLED = false;
                    }
                    // The flags are cleared even when the dialog was cancelled or the sensor
                    // refused the command.
                    _savedOnPC = false;
                    _savedOnSensor = false;
                    break;

                #endregion
                #region "SET TRIGGER MODE"

                // Trigger index mapping: 0 is continuous, 1 is hardware on the rising edge, 2 is
                // hardware on the falling edge, and 3 and 4 are both software. Only 1 and 2 enable
                // the delay and duration controls, and only 3 and 4 enable the software-trigger
                // buttons. Cases 0, 3 and 4 leave TriggerPolarity at its previous value. An index
                // outside 0–4 changes no field, but the block is still assigned back.
                case (int)USEREVENT_ENUM.SET_TRIGGER_MODE:
                    int triggerIndex = Convert.ToInt32(se._value);
                    _currentTriggerMode = triggerIndex;
                    // The cached mode and the setup panel's index are updated even when no
                    // inspection is loaded.
                    refImageSetupPanel.TriggerIndex = _currentTriggerMode;

                    if (_curInspection != null)
                    {
                        InspTriggerParams triggerParams = _curInspection.InspectionTriggerParams;
                        switch (triggerIndex)
                        {
                            case 0:
                                triggerParams.TriggerMode = ParamsTable.GetByte("CONTINUOUS");
                                livePanel2.TriggerDelayEnabled = false;
                                refImageSetupPanel.TriggerDurationEnabled = false;
                                refImageSetupPanel.TriggerDelayEnabled = false;
                                livePanel2.SetLiveButtonText("START LIVE");
                                runPanel2.RunButtonText = "START";
                                diagnosticPanel.TriggerSoftware = false;
                                runPanel2.TriggerSoftware = false;
                                break;

                            case 1:
                                triggerParams.TriggerMode = ParamsTable.GetByte("HARDWARE");
                                triggerParams.TriggerPolarity = ParamsTable.GetByte("RISING");
                                livePanel2.TriggerDelayEnabled = true;
                                refImageSetupPanel.TriggerDurationEnabled = true;
                                refImageSetupPanel.TriggerDelayEnabled = true;
                                livePanel2.SetLiveButtonText("START LIVE");
                                runPanel2.RunButtonText = "START";
                                diagnosticPanel.TriggerSoftware = false;
                                runPanel2.TriggerSoftware = false;
                                break;

                            case 2:     // Falling
                                triggerParams.TriggerMode = ParamsTable.GetByte("HARDWARE");
                                triggerParams.TriggerPolarity = ParamsTable.GetByte("FALLING");
                                livePanel2.TriggerDelayEnabled = true;
                                refImageSetupPanel.TriggerDurationEnabled = true;
                                refImageSetupPanel.TriggerDelayEnabled = true;
                                livePanel2.SetLiveButtonText("START LIVE");
                                runPanel2.RunButtonText = "START";
                                diagnosticPanel.TriggerSoftware = false;
                                runPanel2.TriggerSoftware = false;
                                break;

                            case 3:     // Single image
                                triggerParams.TriggerMode = ParamsTable.GetByte("SOFTWARE");
                                livePanel2.TriggerDelayEnabled = false;
                                refImageSetupPanel.TriggerDurationEnabled = false;
                                refImageSetupPanel.TriggerDelayEnabled = false;
                                livePanel2.SetLiveButtonText("START LIVE");
                                runPanel2.RunButtonText = "START";
                                diagnosticPanel.TriggerSoftware = true;
                                runPanel2.TriggerSoftware = true;
                                break;

                            case 4:     // Burst Software
                                triggerParams.TriggerMode = ParamsTable.GetByte("SOFTWARE");
                                livePanel2.TriggerDelayEnabled = false;
                                refImageSetupPanel.TriggerDurationEnabled = false;
                                refImageSetupPanel.TriggerDelayEnabled = false;
                                livePanel2.SetLiveButtonText("START LIVE");
                                runPanel2.RunButtonText = "START";
                                diagnosticPanel.TriggerSoftware = true;
                                runPanel2.TriggerSoftware = true;
                                break;
                        }
                        
                        // The two save-on-sensor menu items follow SaveOnSVSEnabled, and Start
                        // follows RunEnabled. Both checks run before triggerParams is assigned
                        // back at the end of this block.
                        if (SaveOnSVSEnabled())
                        {
                            saveOnSVSToolStripMenuItem1.Enabled = true;
                            saveOnSVSToolStripMenuItem.Enabled = true;
                        }
                        else
                        {
                            saveOnSVSToolStripMenuItem1.Enabled = false;
                            saveOnSVSToolStripMenuItem.Enabled = false;
                        }

                        if (RunEnabled())
                        {
                            stepsPanel1.StartButtonEnabled = true;
                        }
                        else
                        {
                            stepsPanel1.StartButtonEnabled = false;
                        }
                        _curInspection.InspectionTriggerParams = triggerParams;
                    }
                    // The sensor gets the trigger command only when FW_114 is false and an
                    // inspection exists. The strings are built from the parameters just stored in
                    // the inspection, so the sensor and the inspection receive the same mode and
                    // polarity.
                    if (FW_114 == false && _curInspection != null)
                    {
                        string triggerModeString = ParamsTable.GetTriggerModeAsString(_curInspection.InspectionTriggerParams.TriggerMode);
                        string triggerPolarityString = ParamsTable.GetTriggerPolarityAsString(_curInspection.InspectionTriggerParams.TriggerPolarity);
                        svsConnManager.SetTriggerMode(triggerModeString, triggerPolarityString);
                    }                        
                    _savedOnPC = false;
                    _savedOnSensor = false;
                    break;

                #endregion
                #region "SET TRIGGER DELAY"

                // The delay is cached, mirrored to the setup panel and stored as TriggerDelay.
                // Unlike the trigger mode, it is sent to the sensor whenever FW_114 is false, even
                // with no inspection loaded.
                case (int)USEREVENT_ENUM.SET_TRIGGER_DELAY:
                    int triggerDelay = Convert.ToInt32(se._value);
                    _currentTriggerDelay = triggerDelay;
                    refImageSetupPanel.TriggerDelay = _currentTriggerDelay;

                    if (_curInspection != null)
                    {
                        InspTriggerParams triggerParams = _curInspection.InspectionTriggerParams;
                        triggerParams.TriggerDelay = Convert.ToUInt32(_currentTriggerDelay);
                        _curInspection.InspectionTriggerParams = triggerParams;
                    }
                    if (FW_114 == false)
                    {
                        svsConnManager.SetTriggerDelay(triggerDelay);
                    }                        
                    _savedOnPC = false;
                    _savedOnSensor = false;
                    break;

                #endregion
                #region "SET TRIGGER DURATION"

                // The duration value is stored in the inspection's TriggerDivide field. It is sent
                // with SetTriggerDuration whenever FW_114 is false.
                case (int)USEREVENT_ENUM.SET_TRIGGER_DURATION:
                    int triggerDuration = Convert.ToInt32(se._value);
                    _currentTriggerDuration = triggerDuration;
                    refImageSetupPanel.TriggerDuration = _currentTriggerDuration;

                    if (_curInspection != null)
                    {
                        InspTriggerParams triggerParams = _curInspection.InspectionTriggerParams;
                        triggerParams.TriggerDivide = Convert.ToUInt32(_currentTriggerDuration);
                        _curInspection.InspectionTriggerParams = triggerParams;
                    }
                    if (FW_114 == false)
                    {
                        svsConnManager.SetTriggerDuration(triggerDuration);
                    }
                    _savedOnPC = false;
                    _savedOnSensor = false;
                    break;

                #endregion
                #region "SET_RESOLUTION"

                case (int)USEREVENT_ENUM.SET_RESOLUTION:
                    // newResolution is held in a field, not a local, so it stays available after
                    // this handler returns while the question window below is answered.
                    gaddonataEnabled = true;
                    newResolution = Convert.ToInt32(se._value);

                    // The PWR exposure ceiling depends on the hardware version and on the
                    // resolution chosen. For example, hardware 4 gives 5000, 2000 and 1000 for
                    // indexes 0, 1 and 2, hardware 3 gives 16000, 6000 and 3000, and any other
                    // hardware gives 100000.
                    switch (newResolution)
                    {
                        case 0: //RESOLUTION_FULL_INDEX
                            if (_hwVersion == 4)       // SXGA
                                PWR_MaximumExpTime = 5000;
                            else if (_hwVersion == 3)  // VGA
                                PWR_MaximumExpTime = 16000;
                            else
                                PWR_MaximumExpTime = 100000;
                            break;
                        case 1:
                            if (_hwVersion == 4)
                                PWR_MaximumExpTime = 2000;
                            else if (_hwVersion == 3)
                                PWR_MaximumExpTime = 6000;
                            else
                                PWR_MaximumExpTime = 100000;
                            break;
                        case 2:
                            if (_hwVersion == 4)
                                PWR_MaximumExpTime = 1000;
                            else if (_hwVersion == 3)
                                PWR_MaximumExpTime = 3000;
                            else
                                PWR_MaximumExpTime = 100000;
                            break;
                        // The default branch repeats index 0, so any index outside 0–2 gets the
                        // full-resolution ceilings.
                        default: //RESOLUTION_FULL_INDEX
                            if (_hwVersion == 4)       // SXGA
                                PWR_MaximumExpTime = 5000;
                            else if (_hwVersion == 3)  // VGA
                                PWR_MaximumExpTime = 16000;
                            else
                                PWR_MaximumExpTime = 100000;
                            break;
                    }
                    // The ceiling applies only in PWR mode. Setting the maximum may make the panel
                    // change its own exposure value. If it did, the new value is sent to the
                    // sensor and stored in the inspection below.
                    if (_currentIntIllStatus.Equals("PWR"))
                    {
                        livePanel2.MaximumExpTime = PWR_MaximumExpTime;
                    }

                    // This check runs even when the lighting mode is not PWR. In that case the
                    // ceiling is not changed, and the exposure is resent only if the panel already
                    // differed from the cache.
                    if (_currentExpTime != livePanel2.ExposureTime)
                    {
                        _currentExpTime = livePanel2.ExposureTime;
                        svsConnManager.SetExposureTime(_currentExpTime);
                        if (_curInspection != null)
                        {
                            InspCmosParams cmosParams = _curInspection.InspectionCmosParams;
                            cmosParams.ExposureTime = Convert.ToUInt32(_currentExpTime);
                            _curInspection.InspectionCmosParams = cmosParams;
                        }
                    }

                    // A resolution change while a reference image exists opens a question window
                    // whose answer is handled in ManageRequestForSavingOnChangeResolution;
                    // _currentResolution is not updated here in that path. With no reference
                    // image, the new resolution is applied at once: _firstImg is set and task 0 is
                    // started. Choosing the current resolution again does nothing more, and this
                    // case never clears the saved flags.
                    if (newResolution != _currentResolution)
                    {
                        if (_refImage != null)
                        {
                            questionWindow = new QuestionWindowVariableDim(culture, this);
                            questionWindow.Message = _LayoutEFbis.questionWindow_message6;
                            questionWindow.UserEvent +=
                                new QuestionWindowVariableDim.UserEventHandler(ManageRequestForSavingOnChangeResolution);
                            questionWindow.ShowDialog();
                        }
                        else
                        {
                            _currentResolution = newResolution;
                            _firstImg = true;
                            stepsPanel1.TaskBoxIndex = 0;
                            StartNewTask(0);
                        }
                    }
                    break;

                #endregion
                #region "AUTO EXPOSURE"
                // Auto exposure runs only when FW_114 is false; otherwise the case does nothing,
                // not even clear the flags. A return value of 0 is taken as success. The exposure
                // is then read back from the sensor and accepted only if positive, and that sensor
                // value is pushed into the cache, the inspection and the panel. The flags are
                // cleared even when the auto exposure call returned non-zero.
                case (int)USEREVENT_ENUM.AUTO_EXPOSURE:
                    if (FW_114 == false)
                    {
                        int autoExpTime = svsConnManager.AutoExposure();
                        if (autoExpTime == 0)
                        {
                            int expTimeOnSensor = svsConnManager.GetExposureTime();
                            if (expTimeOnSensor > 0)
                            {
                                _currentExpTime = expTimeOnSensor;
                                if (_curInspection != null)
                                {
                                    InspCmosParams cmosParams = _curInspection.InspectionCmosParams;
                                    cmosParams.ExposureTime = Convert.ToUInt32(_currentExpTime);
                                    _curInspection.InspectionCmosParams = cmosParams;
                                }

                                livePanel2.ExposureTime = _currentExpTime;
                            }
                        }
                        _savedOnPC = false;
                        _savedOnSensor = false;
                    }
                    break;
                #endregion
                #region "SOFTWARE TRIGGER"

                // A single trigger is sent with no parameter change, so the saved flags stay as
                // they are.
                case (int)USEREVENT_ENUM.SOFTWARE_TRIGGER:
                    svsConnManager.SendTrigger();
                    break;

                #endregion
            }
        }
        /// <summary>
        /// This method handles the UserEvents sent by the discovery panel.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="se"></param>
        private void discoveryPanel_UserEvent(object sender, VisionToolLibrary5.UserEventArgs se)
        {
            // Discovery actions use DISCOVERYUSEREVENT_ENUM; an unmatched action does nothing.
            switch (se._action)
            {
                #region "CONNECT"

                case (int)DISCOVERYUSEREVENT_ENUM.CONNECT:
                    // The IP and mask come from the discovery panel's current selection. The mask
                    // is stored in _currentSVSMask before ConnectToSVS is called with the IP.
                    string newIP = this.discoveryPanel.currentIp;
                    _currentSVSMask = discoveryPanel.currentMask;
                    Console.WriteLine("Valore IP: " + newIP);
                    ConnectToSVS(newIP);
                    break;

                #endregion
                #region "START BROADCAST"

                case (int)DISCOVERYUSEREVENT_ENUM.START_BROADCAST:
                    // A new search starts only when discoveryWorker is idle; otherwise an error is
                    // shown and logged. While searching, the online and offline buttons are
                    // disabled. The timer is started before the worker, and Thread.Sleep(100) then
                    // blocks the calling thread for 100 ms.
                    if (!discoveryWorker.IsBusy)
                    {
                        workerWindowMessage = _LayoutEFbis.workerWindow_message10;
                        DisplayMessage((int)LogMessageType.INFO_MSG, workerWindowMessage, false);
                        stepsPanel1.OffLineEnabled = false;
                        stepsPanel1.OnLineEnabled = false;
                        _discoveryCommand = SVSDiscoveryManager.DISCOVERY_COMMANDS.FINDSVS;
                        discoveryTimer.Interval = DISCOVERY_TIMER_INTERVAL;
                        discoveryTimer.Start();
                        discoveryWorker.RunWorkerAsync();
                        Thread.Sleep(100);
                    }
                    else
                    {
                        DisplayMessage((int)LogMessageType.ERROR_MSG, _LayoutEFbis.workerWindow_message32, false);
                        LogUtilities.PrintLogMessage("Discovery Panel User Event: discoveryWorker is Busy. ");
                    }
                    break;

                #endregion
                #region "CONFIGURE IP"

                case (int)DISCOVERYUSEREVENT_ENUM.CONFIGURE_IP:
                    _discovery = true;
                    // se._value must be a string of '&'-separated fields. Field index 3 is used as
                    // the sensor name, so a string with fewer than four fields throws
                    // IndexOutOfRangeException here.
                    string discoveryData = (string)se._value;
                    string[] testo = discoveryData.Split('&');
                    string winSensorName = testo[3];
                    ipWorkerWindow = new IPWorkerWindow(culture, this);
                    ipWorkerWindow.UserEvent += new IPWorkerWindow.UserEventHandler(ipWorkerWindow_UserEvent);

                    ipWorkerWindow.SensorName = winSensorName;

                    // The PC's own addresses are also split on '&'. Field 1 is shown as the
                    // current IP and field 2 as the mask. The suggested IP is calculated from
                    // field 1, and the suggested mask is the same as the current one. Both
                    // suggestions are preloaded as the window's editable values.
                    testo = LogUtilities.GetMyAddresses().Split('&');
                    ipWorkerWindow.CURRENT_IP = testo[1];
                    ipWorkerWindow.CURRENT_MASK = testo[2];
                    ipWorkerWindow.SUGGESTED_IP = LogUtilities.CalculateSuggestedIP(testo[1]);
                    ipWorkerWindow.SUGGESTED_MASK = testo[2];
                    ipWorkerWindow.IP = ipWorkerWindow.SUGGESTED_IP;
                    ipWorkerWindow.Mask = ipWorkerWindow.SUGGESTED_MASK;
                    ipWorkerWindow.UpdateProgress(0);
                    ipWorkerWindow.Visible = true;
                    // The window is shown non-modally, so this handler returns at once; results
                    // come back through ipWorkerWindow_UserEvent. The raw discovery string is kept
                    // in _currentDiscoveryData, and _discovery is set to true.
                    ipWorkerWindow.Show();
                    _currentDiscoveryData = discoveryData;
                    break;

                #endregion
            }
        }

        /// <summary>
        /// This method updates all the values in the outputs panel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="se"></param>
        private void outputPane_UserEvent(object sender, VisionToolLibrary5.UserEventArgs se)
        {
            switch (se._action)
            {
                #region "OUTPUT4 MODE"

                // Index 3 of InspectionOutputParams is the fourth output. Its mode sets
                // HW_Revision to 2 when it is not Normal and to 0 when it is, and the EXT_ON case
                // uses that value to decide whether to ask for confirmation. UpdateOutputs runs
                // after the revision is set.
                case (int)SVSPROPERTIESPANEL_ENUM.OUTPUT4_MODE:
                    if (((LogicalOutput)_curInspection.InspectionOutputParams[3]).Mode != OUTPUT_MODES.Normal)
                        _curInspection.HW_Revision = 2;
                    else
                        _curInspection.HW_Revision = 0;

                    UpdateOutputs();
                    break;

                #endregion
                #region "SAVING OPTIONS"

                case (int)OUTPUTSPANEL_ENUM.SAVING_OPTIONS:
                    UpdateImgSaving();
                    break;

                #endregion
                #region "IN4 MODE"

                // IN4 and PASS_FAIL do nothing inside the switch, but they still reach the flag
                // reset below.
                case (int)OUTPUTSPANEL_ENUM.IN4_MODE:
                    break;

                #endregion
                #region "PASS FAIL MODE"

                case (int)OUTPUTSPANEL_ENUM.PASS_FAIL:
                    break;

                #endregion
            }
            // The saved flags are cleared after every outputs-panel event, including actions with
            // no case.
            _savedOnPC = false;
            _savedOnSensor = false;
        }
        /// <summary>
        /// This method updates all the values in the advance outputs panel.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="se"></param>
        private void outputsAdvPanel_UserEvent(object sender, VisionToolLibrary5.UserEventArgs se)
        {
            // Any change in the advanced outputs panel triggers a full recomputation of the
            // inspection results and marks the configuration unsaved.
            UpdateInspectionResults();
            _savedOnPC = false;
            _savedOnSensor = false;
        }
        /// <summary>
        /// This method updates all the values in run settings panel.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="se"></param>
        private void runSettingsPanel_UserEvent(object sender, VisionToolLibrary5.UserEventArgs se)
        {
            // Run settings changes only mark the configuration unsaved on both targets; nothing is
            // sent to the sensor here.
            _savedOnPC = false;
            _savedOnSensor = false;
        }
        /// <summary>
        /// This method changes the toolADG and the auxiliaryADG attributes of the tool, 
        /// based on the current sensor resolution.
        /// </summary>
        /// <param name="currentTool"></param>
        private void ChangeAdorner(Tool currentTool)
        {
            // The adorner index equals _currentResolution for 0, 1 and 2. Any other resolution
            // value leaves index at 0. The external ROI, when present, receives the same index as
            // the main ROI.
            int index = 0;
            switch (_currentResolution)
            {
                case 0:     // RESOLUTION_FULL_INDEX
                    index = 0;
                    break;
                case 1:     // RESOLUTION_QUARTER_INDEX
                    index = 1;
                    break;
                case 2:     // RESOLUTION_SIXTEENTH_INDEX
                    index = 2;
                    break;
            }
            currentTool.ToolRoi.changeAdorner(index);
            if (currentTool.ExternalToolRoi != null)
                currentTool.ExternalToolRoi.changeAdorner(index);
        }
        /// <summary>
        /// This methods sets the bitmap adorners of the tool, adds the current tool to the containers
        /// and creates its parameter views
        /// </summary>
        /// <param name="currentTool"></param>
        private void UpdateToolViews(LogicalTool currentTool)
        {

            // Image tools, meaning Tool instances, are registered with toolContainer1 through
            // their ROI, their optional external ROI and a menu entry. Any other LogicalTool goes
            // to logicalToolContainer. The adorner is skipped when _adornerChanged is true, which
            // AddTool sets after calling ChangeAdorner itself, so one addition applies it only
            // once.
            if (currentTool is Tool)
            {
                if (!_adornerChanged)
                    ChangeAdorner((Tool)currentTool);
                this.toolContainer1.AddTool(((Tool)currentTool).ToolRoi);
                if (((Tool)currentTool).ExternalToolRoi != null)
                {
                    this.toolContainer1.AddTool(((Tool)currentTool).ExternalToolRoi);
                    this.toolContainer1.Invalidate();
                    ((Tool)currentTool).ExternalToolRoi.Visible = ((Tool)currentTool).ROIVisibleEnabled;
                }
                this.toolContainer1.AddToolToMenu((Tool)currentTool);
                ((Tool)currentTool).ToolRoi.Visible = ((Tool)currentTool).ROIVisibleEnabled;
                ((Tool)currentTool).DebugView = _debugView;
            }
            else
            {
                this.logicalToolContainer.AddTool(currentTool);
            }

            // The loop reads exactly slots 0–2 of the array returned by the factory, so that array
            // must have at least three entries. Null entries are skipped. Each view gets a layout
            // derived from the inspection's firmware version and is stored at its own slot;
            // UpdateSplitterViews later shows slot 0.
            ParamView[] views = ParamViewFactory.CreateParamView(currentTool.ToolType);
            for (int i = 0; i < 3; i++)
            {
                if (views[i] != null)
                {
                    views[i].Layout = Versions.GetLayoutTypeFromFwVersion(_curInspection.InspectionVersion.ToString());
                    currentTool.SetView(views[i], i);
                }
            }
        }
        /// <summary>
        /// This methods sets the bitmap adorners of the tool and adds the current tool to the containers
        /// </summary>
        /// <param name="currentTool"></param>
        private void UpdateToolViews_Convert(LogicalTool currentTool)
        {

            // Registers the tool with the containers in the same way as UpdateToolViews, but
            // creates and attaches no parameter views.
            if (currentTool is Tool)
            {
                if (!_adornerChanged)
                    ChangeAdorner((Tool)currentTool);
                this.toolContainer1.AddTool(((Tool)currentTool).ToolRoi);
                if (((Tool)currentTool).ExternalToolRoi != null)
                {
                    this.toolContainer1.AddTool(((Tool)currentTool).ExternalToolRoi);
                    this.toolContainer1.Invalidate();
                    ((Tool)currentTool).ExternalToolRoi.Visible = ((Tool)currentTool).ROIVisibleEnabled;
                }
                this.toolContainer1.AddToolToMenu((Tool)currentTool);
                ((Tool)currentTool).ToolRoi.Visible = ((Tool)currentTool).ROIVisibleEnabled;
                ((Tool)currentTool).DebugView = _debugView;
            }
            else
            {
                this.logicalToolContainer.AddTool(currentTool);
            }
        }
        /// <summary>
        /// This method updates all the allowed inputs and allowed modes of the the current layout.
        /// </summary>
        private void UpdateLists()
        {
            // Every tool and every output gets the whole tool pool as its allowed inputs, and this
            // includes a tool's own entry. Outputs also receive the inspection's output modes, and
            // the image-saving mode receives the pool. AddTool calls this after
            // _curInspection.AddTool, so the new tool already appears in these lists.
            foreach (LogicalTool t in _curInspection.InspectionToolsPool)
            {
                t.AllowedInputs = _curInspection.InspectionToolsPool;
            }
            foreach (LogicalOutput o in _curInspection.InspectionOutputParams)
            {
                o.AllowedInputs = _curInspection.InspectionToolsPool;
                o.AllowedModes = _curInspection.OUTPUTMODES;
            }
            _curInspection.ImageSavingMode.AllowedInputs = _curInspection.InspectionToolsPool;
        }
        /// <summary>
        /// This methods updates the inputs of the current tool by setting, if the current tool is a Locator,
        /// all the tool that do not have any input to be its input. If the current tool is not a Locator,
        /// this will set the Locator to be its input.
        /// </summary>
        /// <param name="currentTool"></param>
        private void UpdateInputs(LogicalTool currentTool)
        {

            // When the current tool is the locator, it becomes the input of every other tool that
            // is not a logical tool, has no inputs yet, and is neither Parcheggio nor UserAlgo;
            // each such tool is then repositioned. For example, with tool A having no inputs, tool
            // B already linked, and a logical tool C, adding locator L links only A. A non-logical
            // tool added after a locator exists gets the locator as its input instead.
            if (_curInspection.Locator != null && _curInspection.Locator.Equals(currentTool))
            {
                foreach (LogicalTool t in _curInspection.InspectionToolsPool)
                {
                    if (!SVSToolFactory.IsLogicalTool(t.ToolType) &&
                        !t.Equals(currentTool) && t.Inputs.Count == 0 &&
                        t.ToolType != WPFResourceLibrary.Shared.ToolType.Parcheggio &&
                        t.ToolType != WPFResourceLibrary.Shared.ToolType.UserAlgo)
                    {
                        t.AddInput(currentTool);
                        this.logicalToolContainer.SetXPos(t);
                    }
                }
            }
            else 
            {
                // If the tool is not a Locator, set the locator to be his input.
                if (!SVSToolFactory.IsLogicalTool(currentTool.ToolType) && _curInspection.Locator != null && !_curInspection.Locator.Equals(currentTool))
                {
                    currentTool.AddInput((LogicalTool)_curInspection.Locator);
                    this.logicalToolContainer.SetXPos(currentTool);
                }
            }
        }
        /// <summary>
        /// This methods updates the views of the current tool
        /// </summary>
        /// <param name="currentTool"></param>
        private void UpdateSplitterViews(LogicalTool currentTool)
        {
            // A null tool leaves the panel untouched. Otherwise, the first splitter button is
            // selected and the control panel shows the view stored at slot 0, followed by its help
            // file.
            if (currentTool != null)
            {
                splitter221.ButtonSelected = 0;
                AdjustControlPanel(currentTool.GetView(0));
                AdjustHelpFile();
            }
        }
        /// <summary>
        /// This method adds a tool to the current sensor, to do this it starts
        /// by upgrading all the different values that are linked to the user interface.
        /// </summary>
        /// <param name="currentTool"></param>
        /// <returns></returns>
        private bool AddTool(SVSInspectionElement currentTool)
        {
            // The limit check happens before anything changes. When the pool already holds
            // MAXTOOLS or more tools, a message naming the limit is shown and false is returned
            // with no tool added.
            LogUtilities.PrintLogMessage("ADD TOOL: " + ToolName.GetToolName(((LogicalTool)(currentTool)).ToolType));

            int maxTools = MAXTOOLS;

            if ((_curInspection.InspectionToolsPool.Count >= maxTools))
            {
                string message = _LayoutEFbis.workerWindow_message68a + maxTools + _LayoutEFbis.workerWindow_message68b;
                DisplayMessage((int)LogMessageType.INFO_MSG, message, true);
                return false;

            }

            ((LogicalTool)(currentTool)).ToolEvent += new LogicalTool.ToolEventHandler(this.Form1_ToolEvent);

            // Add tool to the inspection.
            _curInspection.AddTool(currentTool);

            // debugUpdate stays true for the rest of the addition and is reset before the method
            // returns.
            debugUpdate = true;
            // ChangeAdorner is applied here and _adornerChanged is then set, so UpdateToolViews
            // skips it. The flag is reset below so that later calls to UpdateToolViews apply the
            // adorner themselves.
            if (currentTool is Tool)
            {
                ChangeAdorner((Tool)currentTool);
                _adornerChanged = true;
            }

            // Increment the number of locators of 1.
            if (SVSToolFactory.IsLocator(((LogicalTool)(currentTool)).ToolType))
                _nLocators++;

            // Change the views accordingly to the current tool type.
            UpdateToolViews((LogicalTool)(currentTool));
            // Lists are refreshed before inputs are wired, so the new tool is already among the
            // allowed inputs when UpdateInputs links it.
            UpdateLists();
            UpdateInputs((LogicalTool)(currentTool));

            // A false result from UpdateInspectionResults only writes to the console and skips the
            // splitter view update. The tool stays in the inspection, and the method still returns
            // true.
            if (!UpdateInspectionResults())
            {
                Console.WriteLine("Errore..");
            }
            else
            {
                UpdateSplitterViews((LogicalTool)(currentTool));
            }
            _adornerChanged = false;
            _mouseCapture = false;

            // Focus moves to the new tool. The previously focused tool loses HasFocus only if it
            // is a Tool, and the new one gains it only if it is a Tool.
            if (_curToolFocused is Tool) ((Tool)_curToolFocused).HasFocus = false;
            _curToolFocused = (LogicalTool)currentTool;
            if (_curToolFocused is Tool) ((Tool)_curToolFocused).HasFocus = true;

            // Once the inspection has a locator, the locator choice in the steps panel is
            // disabled.
            if (_curInspection.HasLocator) stepsPanel1.LocatorBoxEnabled = false;
            debugUpdate = false;

            SetCursor(Cursors.Default);

            // After any successful addition, the run step, the output button, the outputs panel
            // and the statistics panel are each enabled if they are not already.
            if (!stepsPanel1.StepEnabled((int)WIZARD_STEPS.RUN))
                stepsPanel1.SetStepEnabled((int)WIZARD_STEPS.RUN, true);

            if (!stepsPanel1.OutputButtonEnabled)
                stepsPanel1.OutputButtonEnabled = true;

            if(!_outputsPanelEnabled)
                SetEnableOutputs(true);

            if(!_statisticsPanelEnabled)
                SetEnableStatistics(true);


            return true;
        }
        /// <summary>
        /// This methods creates a new SVSInspectionElement different types
        /// </summary>
        /// <param name="toolType"></param>
        /// <param name="toolName"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        private SVSInspectionElement CreateTool(WPFResourceLibrary.Shared.ToolType toolType, string toolName,CultureInfo culture)
        {
            // The factory may return null, in which case null is returned unchanged.
            SVSInspectionElement tool = SVSToolFactory.CreateSVSTool(toolType);
            if (tool != null)
            {
                ((LogicalTool)(tool)).ToolName = _curToolName;
                ((LogicalTool)(tool)).Culture = culture;

                // Inspections whose version compares at or below "1.2" restrict tool text to
                // ASCII. For example, "1.0" and "1.2" give true and "1.3" gives false.
                // _curInspection must be loaded for this comparison.
                if (InspVersion.CompareVersions(_curInspection.InspectionVersion.ToString(), "1.2") <= 0)
                {
                    ((LogicalTool)(tool)).ASCIIOnly = true;
                }
                else
                {
                    ((LogicalTool)(tool)).ASCIIOnly = false;
                }
            }
            return tool;
        }
        /// <summary>
        /// This methods handles the event of the user selecting a particular tool from the Tool Contained
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="se"></param>
        /// <param name="mouseArgs"></param>
        private void toolContainer2_UserEvent(object sender, VisionToolLibrary5.UserEventArgs se, MouseEventArgs mouseArgs)
        {
            // The wizard is switched to SETUP first; if ChangeStep refuses, no tool is created.
            if (!ChangeStep((int)WIZARD_STEPS.SETUP))
                return;

            WPFResourceLibrary.Shared.ToolType toolType = ParamsTable.GetToolTypeFromString(se._value.ToString());
            // A tool type of -1 marks a string that does not name any tool, and such a string is
            // ignored.
            if (toolType != (WPFResourceLibrary.Shared.ToolType)(-1))
            {
                string toolName = ToolName.GetToolName((((string)se._value).ToUpper()));
                PerformPreToolAdditionSteps(ref toolName, toolType);
                // CreateTool is given _curToolType and _curToolName, not the local toolType and
                // toolName. The created tool therefore follows those fields as they stand after
                // PerformPreToolAdditionSteps.
                LogicalTool newTool = CreateTool(_curToolType, _curToolName, culture) as LogicalTool;
                if (newTool != null)
                {
                    // The mouse position inside the container becomes the tool's top-left corner.
                    // AddTool's result is not checked, so a tool refused by the MAXTOOLS limit
                    // produces only AddTool's message.
                    newTool.TopLeftX = mouseArgs.X;
                    newTool.TopLeftY = mouseArgs.Y;
                    AddTool((SVSInspectionElement)newTool);
                }
                else
                {
                    Console.WriteLine("Error. tool type is not as expected. expected logical tool but did not find it");
                }
            }
        }
        #endregion
    }
}
