/*
 * Runs the connection handshake with a sensor and copies the current inspection's camera,
 * illumination and trigger settings to the sensor through svsConnManager and to the UI panels.
 * ManageConnectionHandshake first calls SynchronizeFwVersions, which turns the firmware version
 * strings into the RESCUE_FW, FwSynchronizable and FW_* flags. It then reads the result-string
 * settings and calls SynchronizeSensorWithInspection, whose boolean result says whether the loaded
 * inspection can run on this sensor, and uses it to adjust panels, ask to save, or reset.
 * SynchronizeModels is an entry point that may ask the user about an unsaved reference image
 * before resetting and re-running the handshake. The two SynchronizeForm1WithInspection methods
 * bind the panels and tool views to _curInspection without talking to the sensor, and they share
 * the cached _current* fields with the handshake. The diagnostic worker's completion handler
 * restores the UI after a run.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml.XPath;
using System.Resources;
using System.Media;
using System.Net.Sockets;

using VisionToolLibrary5;
using VisionToolLibrary5.Utils;
using WPFResourceLibrary;

using InspManagerDLL;

using PelraLor;
using CustomSteps;

namespace LayoutEFbis
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        #region CONNECTION
        //------------------------------------------

        // OPERATIVE

        private bool ManageConnectionHandshake()
        {
            // The result is true when every step ran without an exception, including when TALRONOR
            // skips the handshake. Any exception is logged and turned into false, and on that path
            // the reset of IsHandshakingWithSensor at the end is not reached.
            try
            {
                Console.WriteLine("Manage connection Handshake");

                // The flag stays set for the whole handshake and is cleared only just before the
                // normal return.
                IsHandshakingWithSensor = true;

                // This call must come first, because it sets RESCUE_FW, FwSynchronizable and
                // FW_12/FW_114/FW_113, which the branches below and
                // SynchronizeSensorWithInspection all read.
                SynchronizeFwVersions();

                if (FW_130)
                {
                    // The net mask is read only when FW_130 is set. The call's return value is
                    // ignored, so _currentSVSMask holds whatever the call left in it.
                    svsConnManager.GetNETMASK(out _currentSVSMask);
                }

                // When TALRONOR is set, the whole handshake is skipped and the method still returns
                // true.
                if (!TALRONOR)
                {
                    // The result strings are read only when neither FW_114 nor FW_113 is set. For
                    // example, "0.0.5B" clears both flags, so these queries run. "0.0.5" sets
                    // FW_114, so they are skipped and the fields keep their earlier values.
                    if (!FW_114 && !FW_113)
                    {
                        // Each enabled flag records whether its query succeeded, so later code can
                        // tell a missing setting from an empty one.
                        if (svsConnManager.GetOkResString(out _okResString))
                        {
                            _okResStringEnabled = true;
                        }
                        else
                        {
                            _okResStringEnabled = false;
                        }

                        if (svsConnManager.GetLenghtResString(out _lenghtResString))
                        {
                            _lenghtResStringEnabled = true;
                        }
                        else
                        {
                            _lenghtResStringEnabled = false;
                        }

                        // Reads the header and terminator strings. The return value is not
                        // checked.
                        svsConnManager.GetStartStop(out _headerString, out _terminatorString);
                    }


                    // The firmware state picks one of three paths. Recognized, non-rescue firmware
                    // syncs the inspection. Rescue firmware, whether or not it is recognized,
                    // disables the live panel. Unrecognized, non-rescue firmware disconnects.
                    if (FwSynchronizable && !RESCUE_FW)
                    {
                        livePanel2.Enabled = true;

                        // This call sends the inspection settings to the sensor. It returns false
                        // when the inspection cannot run here: a non-zero resolution for model
                        // MODEL_FREE or 2, a hardware revision above the sensor's, a trigger index
                        // above TRIGGER_BURST on firmware with an FW_* flag set, or an exception.
                        bool syncSensorPossible = SynchronizeSensorWithInspection();

                        // Only step 1 has actions here. Steps 2 and 3, and any other value, leave
                        // the UI as it is.
                        switch (_step)
                        {
                            case 1:
                                                                
                                    // A task and an inspection are present and compatible, so the
                                    // live panel becomes the control panel and the help file and
                                    // task box are updated.
                                    if ((_currentTask != TASK_NULL) && (_curInspection != null) && syncSensorPossible)
                                {
                                    AdjustControlPanel(livePanel2);
                                    AdjustHelpFile();

                                    stepsPanel1.TaskBoxEnabled = true;

                                    // Output 4 is switched off on hardware versions below 2.
                                    if (_hwVersion < 2)
                                    {
                                        outputsPane.OUT4ENABLED = false;
                                    }
                                }
                                else if( ( (_currentTask != TASK_NULL) && (_curInspection != null) && !syncSensorPossible))
                                {

                                    // The inspection is incompatible. If a reference image exists,
                                    // the user is asked through a dialog whose answer is handled
                                    // by ManageRequestForSavingOnConnectionHandshake. Otherwise
                                    // the resolution is set back to 0 and ResetState(1) runs at
                                    // once.
                                    if (_refImage != null)
                                    {
                                        questionWindow = new QuestionWindowVariableDim(culture, this);
                                        questionWindow.Message = questionWindow_message7;
                                        questionWindow.UserEvent += new QuestionWindowVariableDim.UserEventHandler(ManageRequestForSavingOnConnectionHandshake);
                                        questionWindow.ShowDialog();
                                    }
                                    else
                                    {
                                        _currentResolution = 0;
                                        ResetState(1);
                                    }
                                }
                                else
                                {
                                    
                                    // This branch is reached when there is no task or no
                                    // inspection. The control panel is cleared and the current
                                    // model type is selected again.
                                    if (_hwVersion < 2)
                                    {
                                        outputsPane.OUT4ENABLED = false;
                                    }

                                    splitter221.ControlPanel = null;
                                    stepsPanel1.TaskBoxEnabled = true;

                                    
                                    SelectModelType(_modelType);

                                    // A new tool task starts by itself only when _fwVersion
                                    // matches _simVersion exactly and the model type is neither 10
                                    // nor 11.
                                    if (_fwVersion.Equals(_simVersion)&&( _modelType != 10) && 
                                        _modelType != 11)
                                    {
                                        stepsPanel1.TaskBoxIndex = TOOLTASK;
                                        StartNewTask(TOOLTASK);
                                    }
                                }
                                break;
                            case 2:
                                break;
                            case 3:
                                break;
                        }

                        // The software trigger is enabled only when _fwVersionY parses as an
                        // integer of at least 3. For example, "2" gives false, "3" or "5" give
                        // true, and text that does not parse also gives false.
                        int fwYear = 0;
                        if( int.TryParse(_fwVersionY,out fwYear))
                        {
                            if ( fwYear >= 3)
                            {
                                livePanel2.SetTriggerSoftwareEnabled(true);
                            }
                            else
                            {
                                livePanel2.SetTriggerSoftwareEnabled(false);
                            }
                        }
                        else
                        {
                            livePanel2.SetTriggerSoftwareEnabled(false);
                        }
                        
                    }

                    else if (RESCUE_FW)
                    {

                        // Rescue firmware keeps the live panel disabled, but the control panel is
                        // still adjusted when an inspection is loaded.
                        livePanel2.Enabled = false;

                        if (_curInspection != null)
                        {
                            AdjustControlPanel(livePanel2);
                        }

                    }
                    else
                    {
                        // For unrecognized firmware, the live panel is left enabled and the sensor
                        // connection is closed.
                        livePanel2.Enabled = true;
                        DisconnectFromSVS();
                    }

                    // Decides whether the sensor firmware is older than _simVersion. If either
                    // string has fewer than four dot-separated parts, any text difference counts
                    // as old, so "0.0.4B" against any other string is old. With four parts, fields
                    // 1, 2 and 3 are checked one by one and field 0 is ignored.
                    bool fwVersionIsOld = false;
                    string[] fwSplit = _fwVersion.Split(new[] { '.' });
                    string[] simSplit = _simVersion.Split(new[] { '.' });

                    if (fwSplit.Length < 4 || simSplit.Length < 4)
                    {
                        fwVersionIsOld = !_fwVersion.Equals(_simVersion);
                    }
                    else
                    {
                        int linVersionFW = 0;
                        // A field that does not parse becomes 0 through TryParse, so it can mark
                        // the firmware old but never newer.
                        int.TryParse(fwSplit[1], out linVersionFW);

                        int linVersionSIM = 0;
                        int.TryParse(simSplit[1], out linVersionSIM);

                        int colVersionFW = 0;
                        int.TryParse(fwSplit[2], out colVersionFW);

                        int colVersionSIM = 0;
                        int.TryParse(simSplit[2], out colVersionSIM);

                        if (linVersionFW < linVersionSIM) fwVersionIsOld = true;
                        if (colVersionFW < colVersionSIM) fwVersionIsOld = true;


                        int iterVersionFW;
                        bool iterVersionFWCheck = int.TryParse(fwSplit[3], out iterVersionFW);

                        int iterVersionSIM;
                        bool iterVersionSIMCheck = int.TryParse(simSplit[3], out iterVersionSIM);

                        // The fourth field is compared only when both sides parse, so a suffix
                        // such as "2B" on either side leaves this field out of the check.
                        if (iterVersionFWCheck && iterVersionSIMCheck)
                        {
                            if (iterVersionFW < iterVersionSIM) fwVersionIsOld = true;
                        }
                    }

                    if (fwVersionIsOld)
                    {
                        // Both messages extend the current worker window text with the model name
                        // and firmware version. The old-firmware message also adds _simVersion and
                        // the closing text workerWindow_message37.
                        string fwIncompatibilityMessage = workerWindow.Message + "\n\n" +
                                                          workerWindow_message34 + " " + ParamsTable.GetModelType(Convert.ToByte(_modelType), culture) + "\n" +
                                                          workerWindow_message35 + " " + _fwVersion + "\n" +
                                                          workerWindow_message36 + _simVersion + "\n\n" +
                                                          workerWindow_message37;

                        DisplayMessage(WorkerWindowVariableDim.MESSAGE_WITH_ONLY_MESSAGE, fwIncompatibilityMessage, false);

                    }
                    else
                    {
                        string c = workerWindow.Message + "\n\n" +
                                                          workerWindow_message34 + " " + ParamsTable.GetModelType(Convert.ToByte(_modelType), culture) + "\n" +
                                                          workerWindow_message35 + " " + _fwVersion;
                        DisplayMessage(WorkerWindowVariableDim.MESSAGE_WITH_ONLY_MESSAGE, c, false);
                    }


                    // The status label shows the sensor name and IP address after the connect
                    // text.
                    status_sensor_message = " Sensor [" + svsName + " - " + _currentSVSIP + "]";
                    UpdateStatus(fwVersionLabel, status_sensor_connect + status_sensor_message);


                }
                // This line is reached only when no exception was thrown, whether or not TALRONOR
                // skipped the handshake.
                IsHandshakingWithSensor = false;
                return true;
            }
            catch (Exception c)
            {
                LogUtilities.PrintLogMessage(c);
                return false;
            }
        }

        private void SynchronizeModels()
        {
            // Stores _modelType as _currentModelType, then either asks the user about an unsaved
            // reference image or resets to state 0 and runs the handshake. When the dialog is
            // shown, ManageRequestForSavingOnSynchronizeModels decides what happens next. The
            // handshake's boolean result is ignored here.
            try
            {
                // This must be set before the handshake, because SynchronizeSensorWithInspection
                // checks _currentModelType when it decides whether resolution can be changed.
                _currentModelType = _modelType;
                // The question is asked only when a reference image exists and has not been saved
                // on the PC.
                if (_refImage != null && _savedOnPC == false)
                {
                    questionWindow = new QuestionWindowVariableDim(culture, this);
                    questionWindow.Message = questionWindow_message3;
                    questionWindow.UserEvent += new QuestionWindowVariableDim.UserEventHandler(ManageRequestForSavingOnSynchronizeModels);
                    questionWindow.ShowDialog();
                }
                else
                {
                    ResetState(0);
                    ManageConnectionHandshake();
                }
            }
            catch (Exception e)
            {
                LogUtilities.PrintLogMessage(e);
            }
        }

        private void SynchronizeFwVersions()
        {
            // Turns _fwVersion into the firmware flags. The exact version strings are checked
            // first, then the major value in _fwVersionY from "2" to "5". When nothing matches,
            // FwSynchronizable becomes false and the three FW_* flags keep their earlier values.
            try
            {

                Console.WriteLine("SynchronizeFwVersions");
                // RESCUE_FW is cleared on each call so its value never carries over. It is set
                // again only when Versions.IsRescueMode reports rescue for _fwVersion.
                RESCUE_FW = false;

                if (InspManagerDLL.Versions.IsRescueMode(_fwVersion))
                {
                    RESCUE_FW = true;
                }


                // Synchronizable is assumed until the final else clears it.
                FwSynchronizable = true;

                // The exact strings are tested before _fwVersionY, so these versions take their
                // listed flags even if _fwVersionY would match a later branch. For example,
                // "0.0.5" sets FW_12 and FW_114 but clears FW_113.
                if (_fwVersion.Equals("0.0.4B"))
                {
                    FW_12 = true; FW_114 = true; FW_113 = true;
                }
                else if (_fwVersion.Equals("0.0.3B"))
                {
                    FW_12 = true; FW_114 = true; FW_113 = true;
                }
                else if (_fwVersion.Equals("0.0.4C"))
                {
                    FW_12 = true; FW_114 = true; FW_113 = true;
                }
                else if (_fwVersion.Equals("0.0.5"))
                {
                    FW_12 = true; FW_114 = true; FW_113 = false;
                }
                else if (_fwVersion.Equals("0.0.5B"))
                {
                    FW_12 = true; FW_114 = false; FW_113 = false;
                }
                else if (_fwVersion.Equals("0.0.6B"))
                {
                    FW_12 = true; FW_114 = false; FW_113 = false;
                }
                else if (_fwVersion.Equals("0.0.1A"))
                {
                    FW_12 = true; FW_114 = true; FW_113 = true;
                }
                else if (_fwVersion.Equals("0.0.1B"))
                {
                    FW_12 = true; FW_114 = false; FW_113 = true;
                }
                else if (_fwVersion.Equals("0.0.1C"))
                {
                    FW_12 = true; FW_114 = false; FW_113 = true;
                }
                else if (_fwVersionY.Equals("2"))
                {
                    FW_12 = true; FW_114 = false; FW_113 = false;
                }
                else if (_fwVersionY.Equals("3"))
                {
                    FW_12 = false; FW_114 = false; FW_113 = false;
                }
                else if (_fwVersionY.Equals("4"))
                {
                    FW_12 = false; FW_114 = false; FW_113 = false;
                }
                else if (_fwVersionY.Equals("5"))
                {
                    FW_12 = false; FW_114 = false; FW_113 = false;
                }
                else
                {
                    // Unknown firmware is not synchronizable. The FW_* flags are not touched here.
                    FwSynchronizable = false;
                }

            }
            catch (Exception e)
            {
                LogUtilities.PrintLogMessage(e);
            }
        }

        private bool SynchronizeSensorWithInspection()
        {
            // The result starts true and is set false by each failed compatibility check or by an
            // exception. With no inspection loaded, nothing is sent and the result is true. The
            // method may also change _curInspection, for a PWR downgrade or an exposure change,
            // and then sets _notifyChanges.
            bool _result = true;

            try
            {
                Console.WriteLine("SynchronizeSensorWithInspection");
                if (_curInspection != null)
                {


                    // The exposure in the panel is written only when it differs, but it is always
                    // sent to the sensor. Gain and resolution below follow the same pattern.
                    _currentExpTime = (int)_curInspection.InspectionCmosParams.ExposureTime;

                    if (livePanel2.ExposureTime != _currentExpTime)
                    {
                        livePanel2.ExposureTime = _currentExpTime;
                    }

                    svsConnManager.SetExposureTime(_currentExpTime);


                    

                    _currentGain = (int)_curInspection.InspectionCmosParams.Gain;

                    if (livePanel2.Gain != _currentGain)
                    {
                        livePanel2.Gain = _currentGain;
                    }

                    svsConnManager.SetGain(_currentGain);

                    _currentResolution = _curInspection.InspectionCmosParams.FrameResolution;

                    if (livePanel2.ResolutionIndex != _currentResolution)
                    {
                        livePanel2.ResolutionIndex = _currentResolution;
                    }

                    // The resolution index goes to the sensor twice: as a number through SetFrame
                    // and as the string that ParamsTable gives for it through SetResolution.
                    svsConnManager.SetFrame(_currentResolution);
                    svsConnManager.SetResolution(InspManagerDLL.ParamsTable.GetResolutionString(Convert.ToByte(_currentResolution)));

                    _currentIntIllStatus = InspManagerDLL.ParamsTable.GetIllModeAsString(_curInspection.InspectionIlluminatorParams.IntIllMode);
                    livePanel2.IntIll = _currentIntIllStatus;
                    // The inspection's "NORMAL" mode is sent to the sensor as "ON". Any other mode
                    // string is passed through unchanged, and external illumination below follows
                    // the same rule.
                    if (_currentIntIllStatus.Equals("NORMAL"))
                    {
                        svsConnManager.SetIntIll("ON");
                    }
                    else
                    {
                        svsConnManager.SetIntIll(_currentIntIllStatus);
                    }
                    

                    _currentExtIllStatus = InspManagerDLL.ParamsTable.GetIllModeAsString(_curInspection.InspectionIlluminatorParams.ExtIllMode);
                    livePanel2.ExtIll = _currentExtIllStatus;
                    if (_currentExtIllStatus.Equals("NORMAL"))
                    {
                        svsConnManager.SetExtIll("ON");
                    }
                    else
                    {
                        svsConnManager.SetExtIll(_currentExtIllStatus);
                    }

                    // Hardware below HW_PWR cannot use power illumination. An inspection set to
                    // internal "PWR" is changed to "NORMAL" on the panel, on the sensor (sent as
                    // "ON") and in the stored inspection, and _notifyChanges is set so a message
                    // appears at the end.
                    if (_hwVersion < HW_PWR)
                    {
                        livePanel2.PowerIllEnabled = false;

                        if (_currentIntIllStatus.Equals("PWR"))
                        {
                            _currentIntIllStatus = "NORMAL";
                            livePanel2.IntIll = _currentIntIllStatus;
                            svsConnManager.SetIntIll("ON");
                            if (_curInspection != null)
                            {
                                // The illuminator params are copied out, edited and written back
                                // through the property setter.
                                InspManagerDLL.InspIllParams pars = _curInspection.InspectionIlluminatorParams;
                                pars.IntIllMode = InspManagerDLL.ParamsTable.GetByte("NORMAL");
                                _curInspection.InspectionIlluminatorParams = pars;
                            }

                            _notifyChanges = true;
                        }
                    }
                    else
                    {
                        livePanel2.PowerIllEnabled = true;
                    }



                    // Sets the exposure limit for PWR illumination by resolution index and
                    // hardware. HW_4MP gives 5000, 2000 and 1000 for indexes 0, 1 and 2. HW_PWR
                    // gives 16000, 6000 and 3000. Any other hardware gives 100000. Any other index
                    // uses the index-0 values.
                    switch (_currentResolution)
                    {
                        case 0:
                            if (_hwVersion == HW_4MP)
                            {
                                PWR_MaximumExpTime = 5000;
                            }
                            else if(_hwVersion == HW_PWR)
                            {
                                PWR_MaximumExpTime = 16000;
                            }
                            else
                            {
                                PWR_MaximumExpTime = 100000;
                            }
                            break;
                        case 1:
                            if (_hwVersion == HW_4MP)
                            {
                                PWR_MaximumExpTime = 2000;
                            }
                            else if (_hwVersion == HW_PWR)
                            {
                                PWR_MaximumExpTime = 6000;
                            }
                            else
                            {
                                PWR_MaximumExpTime = 100000;
                            }
                            break;
                        case 2:
                            if (_hwVersion == HW_4MP)
                            {
                                PWR_MaximumExpTime = 1000;
                            }
                            else if (_hwVersion == HW_PWR)
                            {
                                PWR_MaximumExpTime = 3000;
                            }
                            else
                            {
                                PWR_MaximumExpTime = 100000;
                            }
                            break;
                        default:
                            if (_hwVersion == HW_4MP)
                            {
                                PWR_MaximumExpTime = 5000;
                            }
                            else if (_hwVersion == HW_PWR)
                            {
                                PWR_MaximumExpTime = 16000;
                            }
                            else
                            {
                                PWR_MaximumExpTime = 100000;
                            }
                            break;
                    }

                    // The limit reaches the panel only when internal illumination is "PWR". If the
                    // panel's exposure then differs from the inspection's, the panel value wins:
                    // it is sent to the sensor, stored in the inspection, and _notifyChanges is
                    // set.
                    if (_currentIntIllStatus.Equals("PWR"))
                    {
                        livePanel2.MaximumExpTime = PWR_MaximumExpTime;

                        if (_currentExpTime != Convert.ToInt32(_curInspection.InspectionCmosParams.ExposureTime) ||
                            _currentExpTime != livePanel2.ExposureTime)
                        {
                            _currentExpTime = livePanel2.ExposureTime;
                            svsConnManager.SetExposureTime(_currentExpTime);
                            if (_curInspection != null)
                            {
                                InspManagerDLL.InspCmosParams pars = _curInspection.InspectionCmosParams;
                                pars.ExposureTime = Convert.ToUInt32(_currentExpTime);
                                _curInspection.InspectionCmosParams = pars;
                            }

                            _notifyChanges = true;
                        }
                    }



                    // This holds exactly when FW_114 is false; TALRONOR does not change the outcome.
                    // This branch sends the trigger settings to the sensor. The other branch only
                    // updates the panels.
                    if ( !FW_114 && TALRONOR || !FW_114)
                    {
                        // Builds the trigger index shown on the panels. External mode is offset by
                        // the polarity, and burst mode is offset by 1. For example, external with
                        // polarity 1 becomes TRIGGER_EXTERNAL + 1.
                        _currentTriggerMode = _curInspection.InspectionTriggerParams.TriggerMode;

                        if (_currentTriggerMode == TriggerModeCode.TRIGGER_EXTERNAL)
                        {
                            _currentTriggerMode += _curInspection.InspectionTriggerParams.TriggerPolarity;
                        }
                        else if (_currentTriggerMode == TriggerModeCode.TRIGGER_BURST)
                        {
                            _currentTriggerMode += 1;
                        }

                        _currentTriggerDelay = (int)_curInspection.InspectionTriggerParams.TriggerDelay;
                        _currentTriggerDuration = (int)_curInspection.InspectionTriggerParams.TriggerDivide;
                        livePanel2.TriggerIndexEnabled = true;
                        refImageSetupPanel.TriggerIndexEnabled = true;
                        // The sensor gets the raw mode and polarity as strings, not the combined
                        // index. The panels change only when the sensor accepts the mode, and the
                        // delay is treated the same way below. The trigger duration is stored but
                        // not sent or shown on this path.
                        if (svsConnManager.SetTriggerMode(
                            InspManagerDLL.ParamsTable.GetTriggerModeAsString(_curInspection.InspectionTriggerParams.TriggerMode),
                            InspManagerDLL.ParamsTable.GetTriggerPolarityAsString(_curInspection.InspectionTriggerParams.TriggerPolarity)))
                        {
                            livePanel2.TriggerIndex = _currentTriggerMode;
                            refImageSetupPanel.TriggerIndex = _currentTriggerMode;
                            // Delay and duration controls are disabled for internal trigger and
                            // for any combined index above TRIGGER_BURST. They are enabled
                            // otherwise.
                            if ((_currentTriggerMode == TriggerModeCode.TRIGGER_INTERNAL) ||
                                (_currentTriggerMode > TriggerModeCode.TRIGGER_BURST))
                            {
                                livePanel2.TriggerDelayEnabled = false;
                                refImageSetupPanel.TriggerDelayEnabled = false;
                                refImageSetupPanel.TriggerDurationEnabled = false;
                            }
                            else
                            {
                                livePanel2.TriggerDelayEnabled = true;
                                refImageSetupPanel.TriggerDelayEnabled = true;
                                refImageSetupPanel.TriggerDurationEnabled = true;
                            }
                        }

                        if (svsConnManager.SetTriggerDelay(_currentTriggerDelay))
                        {
                            livePanel2.TriggerDelay = _currentTriggerDelay;
                            refImageSetupPanel.TriggerDelay = _currentTriggerDelay;
                        }


                        // Auto exposure is turned on only on this path, where trigger settings
                        // were sent to the sensor.
                        livePanel2.AutoExposureEnabled = true;

                    }
                    else
                    {
                        // FW_114 firmware: nothing is sent to the sensor. The panels take the
                        // inspection's trigger mode, delay and duration directly.
                        _currentTriggerMode = _curInspection.InspectionTriggerParams.TriggerMode;

                        if (_currentTriggerMode == TriggerModeCode.TRIGGER_EXTERNAL)
                        {
                            _currentTriggerMode += _curInspection.InspectionTriggerParams.TriggerPolarity;
                        }
                        else if (_currentTriggerMode == TriggerModeCode.TRIGGER_BURST)
                        {
                            _currentTriggerMode += 1;
                        }

                        _currentTriggerDelay = (int)_curInspection.InspectionTriggerParams.TriggerDelay;
                        _currentTriggerDuration = (int)_curInspection.InspectionTriggerParams.TriggerDivide;
                        livePanel2.TriggerIndexEnabled = true;
                        refImageSetupPanel.TriggerIndexEnabled = true;
                        livePanel2.TriggerIndex = _currentTriggerMode;
                        refImageSetupPanel.TriggerIndex = _currentTriggerMode;
                        if ((_currentTriggerMode == TriggerModeCode.TRIGGER_INTERNAL) ||
                            (_currentTriggerMode > TriggerModeCode.TRIGGER_BURST))
                        {
                            livePanel2.TriggerDelayEnabled = false;
                            refImageSetupPanel.TriggerDelayEnabled = false;
                            refImageSetupPanel.TriggerDurationEnabled = false;
                        }
                        else
                        {
                            livePanel2.TriggerDelayEnabled = true;
                            refImageSetupPanel.TriggerDelayEnabled = true;
                            refImageSetupPanel.TriggerDurationEnabled = true;
                        }
                        livePanel2.TriggerDelay = _currentTriggerDelay;
                        refImageSetupPanel.TriggerDelay = _currentTriggerDelay;
                        refImageSetupPanel.TriggerDuration = _currentTriggerDuration;
                    }

                    // Resolution can be chosen unless either model type is MODEL_FREE or 2. For
                    // those types, a non-zero resolution fails only when _modelType itself is one
                    // of them. For example, _modelType 2 at resolution 1 returns false. If only
                    // _currentModelType is MODEL_FREE at resolution 1, the panel is forced to
                    // index 0 and locked instead.
                    if (_modelType != ModelTypeCode.MODEL_FREE &&
                        _currentModelType != ModelTypeCode.MODEL_FREE &&
                        _modelType != 2 &&
                        _currentModelType != 2)
                    {
                        livePanel2.ResolutionIndexEnabled = true;
                    }
                    else
                    {
                        if ((_modelType == ModelTypeCode.MODEL_FREE || _modelType == 2) && _currentResolution != 0)
                        {
                            _result = false;
                        }
                        else
                        {
                            livePanel2.ResolutionIndex = 0;
                            livePanel2.ResolutionIndexEnabled = false;
                        }
                    }


                    if(_curInspection != null)
                    {
                        // An inspection made for a higher hardware revision than the sensor's is
                        // incompatible.
                        if(_curInspection.HW_Revision > _hwVersion)
                        {
                            _result = false;
                        }
                    }

                    if (_curInspection != null)
                    {
                        // A combined trigger index above TRIGGER_BURST makes the inspection
                        // incompatible when any of FW_113, FW_114 or FW_12 is set.
                        if (_currentTriggerMode > TriggerModeCode.TRIGGER_BURST)
                        {
                            if ((FW_113 || FW_114 || FW_12))
                            {
                                _result = false;
                            }
                        }
                    }

                    // One message is shown per call when settings were changed:
                    // workerWindow_message81 below HW_PWR, where the PWR downgrade happens, and
                    // workerWindow_message80 otherwise. The flag is then cleared so the message is
                    // not repeated.
                    if (_notifyChanges)
                    {
                        if (_hwVersion < HW_PWR)
                        {
                            DisplayMessage(WorkerWindowVariableDim.MESSAGE_WITH_ONLY_MESSAGE, workerWindow_message81, false);
                        }
                        else
                        {
                            DisplayMessage(WorkerWindowVariableDim.MESSAGE_WITH_ONLY_MESSAGE, workerWindow_message80, false);
                        }

                        _notifyChanges = false;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception makes the result false. Settings already sent to the sensor or the
                // panels before the exception stay in place.
                LogUtilities.PrintLogMessage(e);
                _result = false;
            }

            return _result;
        }

        private void SynchronizeForm1WithInspection()
        {
            // Binds the form to _curInspection without sending anything to the sensor: name
            // cleanup, model type, panel models, the cached _current* values, trigger controls,
            // tool views and output 4. _curInspection must not be null, since it is used at once.
            // _currentResolution is only read here, so the resolution warning compares against the
            // value left by earlier code.
            toolStripNameTextBox.Text = _curInspection.InspectionName;

            bool toolNameHasChanged = false;
            string modifiedName = _curInspection.InspectionName;
            // Each character above 127 is removed from modifiedName. IndexOf finds the first
            // match, so repeated characters go one per iteration. For example, "Tëst ë" becomes
            // "Tst ".
            foreach(char c in _curInspection.InspectionName.ToCharArray())
            {
                if(c > 127)
                {
                    toolNameHasChanged = true;
                    modifiedName = modifiedName.Remove(modifiedName.IndexOf(c), 1);
                }
            }

            // The cleaned name is applied only to inspections of version 1.2 or lower. Doing so
            // shows errorLabel and marks the inspection unsaved on both PC and sensor. Newer
            // inspections keep non-ASCII names.
            if ((InspVersion.CompareVersions(_curInspection.InspectionVersion.ToString(), "1.2") <= 0) && toolNameHasChanged)
            {
                errorLabel.Visible = true;
                toolStripNameTextBox.Text = modifiedName;
                _curInspection.InspectionName = toolStripNameTextBox.Text;
                _savedOnPC = false;
                _savedOnSensor = false;
            }
            

            _currentModelType = _curInspection.ModelType;
            SelectModelType(_currentModelType);

            jobExplorer.Model = _curInspection;
            outputsPane.Model = _curInspection;
            outputsPanelAdv.Model = _curInspection;
            // For MODEL_FREE, the standard and expert outputs views are unlinked. For other
            // models, each view is linked to the other.
            if (_currentModelType == ModelTypeCode.MODEL_FREE)
            {
                outputsPane.ExpertView = null;
                outputsPanelAdv.StandardView = null;
            }
            else
            {
                outputsPane.ExpertView = outputsPanelAdv;
                outputsPanelAdv.StandardView = outputsPane;
            }
            runSettingsPanelAdv.Model = _curInspection;
            runPanel2.Model = _curInspection;
            diagnosticPanel.Model = _curInspection;
            splitter221.JobPanel = jobExplorer;


            // Warns when the inspection's resolution differs from _currentResolution, except while
            // _firstImg is set.
            if (_curInspection.InspectionCmosParams.FrameResolution != _currentResolution && !_firstImg)
            {
                workerWindowMessage = workerWindow_message54;
                DisplayMessage(WorkerWindowVariableDim.MESSAGE_WITH_ONLY_MESSAGE, workerWindowMessage, false);
            }

            _currentExpTime = (int)_curInspection.InspectionCmosParams.ExposureTime;
            _currentGain = (int)_curInspection.InspectionCmosParams.Gain;
            _currentIntIllStatus = InspManagerDLL.ParamsTable.GetIllModeAsString(_curInspection.InspectionIlluminatorParams.IntIllMode);
            _currentExtIllStatus = InspManagerDLL.ParamsTable.GetIllModeAsString(_curInspection.InspectionIlluminatorParams.ExtIllMode);
            // The combined trigger index is derived exactly as in SynchronizeSensorWithInspection,
            // so the panels match what the handshake would show.
            _currentTriggerMode = _curInspection.InspectionTriggerParams.TriggerMode;
            if (_currentTriggerMode == TriggerModeCode.TRIGGER_EXTERNAL)
            {
                _currentTriggerMode += _curInspection.InspectionTriggerParams.TriggerPolarity;
            }
            else if (_currentTriggerMode == TriggerModeCode.TRIGGER_BURST)
            {
                _currentTriggerMode += 1;
            }

            _currentTriggerDelay = (int)_curInspection.InspectionTriggerParams.TriggerDelay;
            _currentTriggerDuration = (int)_curInspection.InspectionTriggerParams.TriggerDivide;
            livePanel2.TriggerIndexEnabled = true;
            refImageSetupPanel.TriggerIndexEnabled = true;
            livePanel2.TriggerIndex = _currentTriggerMode;
            refImageSetupPanel.TriggerIndex = _currentTriggerMode;
            if ((_currentTriggerMode == TriggerModeCode.TRIGGER_INTERNAL) ||
                (_currentTriggerMode > TriggerModeCode.TRIGGER_BURST))
            {
                livePanel2.TriggerDelayEnabled = false;
                refImageSetupPanel.TriggerDelayEnabled = false;
                refImageSetupPanel.TriggerDurationEnabled = false;
            }
            else
            {
                livePanel2.TriggerDelayEnabled = true;
                refImageSetupPanel.TriggerDelayEnabled = true;
                refImageSetupPanel.TriggerDurationEnabled = true;
            }
            // The run and diagnostic panels switch to software trigger for any combined index
            // above TRIGGER_BURST, the same condition that disables the delay controls.
            if(_currentTriggerMode > TriggerModeCode.TRIGGER_BURST)
            {
                runPanel2.TriggerSoftware = true;
                diagnosticPanel.TriggerSoftware = true;
            }
            else
            {
                runPanel2.TriggerSoftware = false;
                diagnosticPanel.TriggerSoftware = false;
            }
            livePanel2.TriggerDelay = _currentTriggerDelay;
            refImageSetupPanel.TriggerDelay = _currentTriggerDelay;
            refImageSetupPanel.TriggerDuration = _currentTriggerDuration;

            // The tool counters are reset and counted again from the pool. Each tool gets the
            // culture and a subscription to Form1_ToolEvent, and locators are counted by tool
            // type.
            PrepareLogicalToolContainer();
            _toolCounter = 0;
            _nLocators = 0;
            foreach (LogicalTool tool in _curInspection.InspectionToolsPool)
            {
                _toolCounter++;
                tool.Culture = culture;
                tool.ToolEvent += new LogicalTool.ToolEventHandler(Form1_ToolEvent);
                if (InspManagerDLL.SVSToolFactory.IsLocator(tool.ToolType))
                {
                    _nLocators++;
                }
                UpdateToolViews(tool);
            }
            // UpdateLists runs after every tool view is built. Inputs are then updated in a
            // separate pass, so all views and lists exist before any input is set.
            UpdateLists();
            
            foreach (LogicalTool tool in _curInspection.InspectionToolsPool)
            {
                UpdateInputs(tool);
            }

            // Output 4 is disabled for inspections older than 3.0, when external illumination is
            // anything but "OFF", or when _state is non-zero on hardware below 2. It is enabled
            // otherwise.
            if (InspVersion.CompareVersions(_curInspection.InspectionVersion.ToString(), "3.0") < 0 ||
                !_curInspection.InspectionIlluminatorParams.ExtIllMode.Equals(ParamsTable.GetByte("OFF")) ||
                (_state != 0 && _hwVersion < 2))
            {
                outputsPane.OUT4ENABLED = false;
            }
            else
            {
                outputsPane.OUT4ENABLED = true;
            }
        }

        private void SynchronizeForm1WithInspection_AfterConvert()
        {
            // Does the same steps as SynchronizeForm1WithInspection, except that tool views are
            // built with UpdateToolViews_Convert. A change to one method's shared steps has to be
            // repeated in the other to keep them alike.
            toolStripNameTextBox.Text = _curInspection.InspectionName;

            bool toolNameHasChanged = false;
            string modifiedName = _curInspection.InspectionName;
            // Characters above 127 are removed one at a time, using the first match each time,
            // just as in the non-convert method.
            foreach (char c in _curInspection.InspectionName.ToCharArray())
            {
                if (c > 127)
                {
                    toolNameHasChanged = true;
                    modifiedName = modifiedName.Remove(modifiedName.IndexOf(c), 1);
                }
            }

            // The cleaned name is kept only for inspections of version 1.2 or lower, which are
            // then marked unsaved on PC and sensor.
            if ((InspVersion.CompareVersions(_curInspection.InspectionVersion.ToString(), "1.2") <= 0) && toolNameHasChanged)
            {
                errorLabel.Visible = true;
                toolStripNameTextBox.Text = modifiedName;
                _curInspection.InspectionName = toolStripNameTextBox.Text;
                _savedOnPC = false;
                _savedOnSensor = false;
            }

            _currentModelType = _curInspection.ModelType;
            SelectModelType(_currentModelType);

            jobExplorer.Model = _curInspection;
            outputsPane.Model = _curInspection;
            outputsPanelAdv.Model = _curInspection;
            if (_currentModelType == ModelTypeCode.MODEL_FREE)
            {
                outputsPane.ExpertView = null;
                outputsPanelAdv.StandardView = null;
            }
            else
            {
                outputsPane.ExpertView = outputsPanelAdv;
                outputsPanelAdv.StandardView = outputsPane;
            }
            runSettingsPanelAdv.Model = _curInspection;
            runPanel2.Model = _curInspection;
            diagnosticPanel.Model = _curInspection;
            splitter221.JobPanel = jobExplorer;


            // The resolution warning is skipped while _firstImg is set. _currentResolution is not
            // updated here.
            if (_curInspection.InspectionCmosParams.FrameResolution != _currentResolution && !_firstImg)
            {
                workerWindowMessage = workerWindow_message54;
                DisplayMessage(WorkerWindowVariableDim.MESSAGE_WITH_ONLY_MESSAGE, workerWindowMessage, false);
            }

            _currentExpTime = (int)_curInspection.InspectionCmosParams.ExposureTime;
            _currentGain = (int)_curInspection.InspectionCmosParams.Gain;
            _currentIntIllStatus = InspManagerDLL.ParamsTable.GetIllModeAsString(_curInspection.InspectionIlluminatorParams.IntIllMode);
            _currentExtIllStatus = InspManagerDLL.ParamsTable.GetIllModeAsString(_curInspection.InspectionIlluminatorParams.ExtIllMode);
            // The trigger index is offset by polarity for external mode and by 1 for burst mode,
            // before the comparisons against TRIGGER_BURST below.
            _currentTriggerMode = _curInspection.InspectionTriggerParams.TriggerMode;
            if (_currentTriggerMode == TriggerModeCode.TRIGGER_EXTERNAL)
            {
                _currentTriggerMode += _curInspection.InspectionTriggerParams.TriggerPolarity;
            }
            else if (_currentTriggerMode == TriggerModeCode.TRIGGER_BURST)
            {
                _currentTriggerMode += 1;
            }

            _currentTriggerDelay = (int)_curInspection.InspectionTriggerParams.TriggerDelay;
            _currentTriggerDuration = (int)_curInspection.InspectionTriggerParams.TriggerDivide;
            livePanel2.TriggerIndexEnabled = true;
            refImageSetupPanel.TriggerIndexEnabled = true;
            livePanel2.TriggerIndex = _currentTriggerMode;
            refImageSetupPanel.TriggerIndex = _currentTriggerMode;
            if ((_currentTriggerMode == TriggerModeCode.TRIGGER_INTERNAL) ||
                (_currentTriggerMode > TriggerModeCode.TRIGGER_BURST))
            {
                livePanel2.TriggerDelayEnabled = false;
                refImageSetupPanel.TriggerDelayEnabled = false;
                refImageSetupPanel.TriggerDurationEnabled = false;
            }
            else
            {
                livePanel2.TriggerDelayEnabled = true;
                refImageSetupPanel.TriggerDelayEnabled = true;
                refImageSetupPanel.TriggerDurationEnabled = true;
            }
            if (_currentTriggerMode > TriggerModeCode.TRIGGER_BURST)
            {
                runPanel2.TriggerSoftware = true;
                diagnosticPanel.TriggerSoftware = true;
            }
            else
            {
                runPanel2.TriggerSoftware = false;
                diagnosticPanel.TriggerSoftware = false;
            }
            livePanel2.TriggerDelay = _currentTriggerDelay;
            refImageSetupPanel.TriggerDelay = _currentTriggerDelay;
            refImageSetupPanel.TriggerDuration = _currentTriggerDuration;

            // The counters are rebuilt from the pool, and each tool gets the form's event handler,
            // just as in the non-convert method.
            PrepareLogicalToolContainer();
            _toolCounter = 0;
            _nLocators = 0;
            foreach (LogicalTool tool in _curInspection.InspectionToolsPool)
            {
                _toolCounter++;
                tool.Culture = culture;
                tool.ToolEvent += new LogicalTool.ToolEventHandler(Form1_ToolEvent);
                if (InspManagerDLL.SVSToolFactory.IsLocator(tool.ToolType))
                {
                    _nLocators++;
                }
                UpdateToolViews_Convert(tool);
            }
            UpdateLists();

            foreach (LogicalTool tool in _curInspection.InspectionToolsPool)
            {
                UpdateInputs(tool);
            }

            // The output 4 rule is the same: older than 3.0, external illumination not "OFF", or
            // non-zero _state below hardware 2 disables it.
            if (InspVersion.CompareVersions(_curInspection.InspectionVersion.ToString(), "3.0") < 0 ||
                !_curInspection.InspectionIlluminatorParams.ExtIllMode.Equals(ParamsTable.GetByte("OFF")) ||
                (_state != 0 && _hwVersion < 2))
            {
                outputsPane.OUT4ENABLED = false;
            }
            else
            {
                outputsPane.OUT4ENABLED = true;
            }
        }

        // GUI

        private void AdjustLayout()
        {
            // Off the UI thread, the call is passed to the form's thread with a blocking Invoke.
            // That second call sees InvokeRequired as false and returns without doing anything
            // else.
            if (this.InvokeRequired)
            {
                AdjustLayoutCallBack d = new AdjustLayoutCallBack(AdjustLayout);
                this.Invoke(d, new object[] { });

            }
        }
        #endregion

        #region EVENTS
        //------------------------------------------

        private void diagnosticWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        private void diagnosticWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Restores the UI after the diagnostic worker ends. LIVE state goes back to IDLE, and
            // other states are kept. The frame timer stops, live mode on the film strip is turned
            // off, and the buttons and menus are enabled again.
            Console.WriteLine("diagnosticWorker_RunWorkerCompleted");
            if (_state == LIVE)
            {
                _state = IDLE;
            }

            saveImageButton.Enabled = true;
            frameTimer.Stop();
            filmStripContainer1.FilmStrip.LiveEnabled = false;

            SetConsoleEnabled(_consoleEnabled);
            SetEnableStatistics(true);
            diagnosticPanel.RunButtonText = "Start";

            stepsPanel1.TestButtonEnabled = true;
            stepsPanel1.SettingsButtonEnabled = true;
            stepsPanel1.OutputButtonEnabled = true;
            stepsPanel1.TaskBoxEnabled = true;
            // The film strip navigation buttons follow whether the strip can currently shift back
            // or forward.
            FSUpToolStripButton.Enabled = filmStripContainer1.FilmStrip.ShiftBEnabled;
            FSDownToolStripButton.Enabled = filmStripContainer1.FilmStrip.ShiftFEnabled;
            filmStripContainer1.ButtonBackEnabled = filmStripContainer1.FilmStrip.ShiftBEnabled;
            filmStripContainer1.ButtonFwEnabled = filmStripContainer1.FilmStrip.ShiftFEnabled;
            toolStrip1.Enabled = true;
            menuStrip1.Enabled = true;

            filmStripContainer1.FilmStrip.RUNNING = false;



            // Steps 1 and 2 are turned back on only if they are currently disabled.
            if (!stepsPanel1.StepEnabled(1))
            {
                stepsPanel1.SetStepEnabled(1, true);
            }
            if (!stepsPanel1.StepEnabled(2))
            {
                stepsPanel1.SetStepEnabled(2, true);
            }
            // The locator box stays disabled when the inspection already has a locator.
            if (_curInspection != null && _curInspection.HasLocator)
            {
                stepsPanel1.LocatorBoxEnabled = false;
            }
            diagnosticPanel.RunButtonEnabled = true;

            // The error path covers cancellation, an exception in the worker, or a result equal to
            // VID_ERROR. The short-circuit order matters: Result is read only when the run was
            // neither cancelled nor failed, because RunWorkerCompletedEventArgs.Result throws in
            // those cases. The worker must return a boxed int for the cast to work.
            if (e.Cancelled || (e.Error != null) || ((int)e.Result == VID_ERROR))
            {

                // Only a worker exception shows a message. Cancellation and VID_ERROR restore the
                // statistics silently.
                if (e.Error != null)
                {
                    workerWindowMessage = e.Error.Message;
                    DisplayMessage(WorkerWindowVariableDim.MESSAGE_WITH_ONLY_MESSAGE, workerWindowMessage);
                }

                SetEnableStatistics(true);

                // Unless the output pane is active, the selection falls back to ipButton and
                // toolContainer1.
                if (_activePanel != OUTPUT_PANE_SELECTED)
                {
                    SetButtonSelected(ipButton, toolContainer1);
                }
            }

            // The sensor menu and split button are enabled again on every path, success or error.
            sensorToolStripMenuItem.Enabled = true;
            sensorToolStripSplitButton.Enabled = true;
        }

        #endregion

    }
}
