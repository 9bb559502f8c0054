/*
 * Handles the action events raised by the film strip, the reference image setup panel, the steps
 * panel and the question, connection and startup windows, plus two helpers: one that keeps a tool
 * rectangle inside the drawing canvas and one that checks whether a step change is allowed. Each
 * event carries an integer _action that selects a branch and an optional _value payload. The
 * handlers share the form's state: _step, _state, _curInspection, _refImage, the zoom counters and
 * the _savedOnPC/_savedOnSensor flags. Most branches call ChangeStep, swap the control panel or
 * start a background worker, then refresh button enablement. Film strip events may come from
 * another thread and are marshalled onto the UI thread before any control is touched.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Windows.Interop;
using System.Threading;
using System.Runtime.InteropServices;


using WPFResourceLibrary.Shared;
using VisionToolLibrary5;
using VisionToolLibrary5.Utils;
using CustomSteps;
using ImageComboBox;
using PelraLor;
using static LayoutEFbis.SVSDiscoveryManager;
using System.Security.Principal;

namespace LayoutEFbis
{
    /// <summary>
    /// Summary description for Form1.
    /// </summary>
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Clamps a desired top-left point so that a tool of the given size ends inside
        /// toolContainer1, whose size is first divided by a resolution multiplier. Only the right
        /// and bottom edges are checked, so a point that already fits is returned unchanged.
        /// Example: container width 800 and _currentResolution 1 give multiplier 2 and a limit of
        /// 400; X 350 with width 100 reaches 450, so X becomes 400 - 100 - 5 = 295.
        /// </summary>
        private System.Drawing.Point GetToolPosition(System.Drawing.Point desiredToolPosition, int toolHeight, int toolWidth)
        {
            // Starts from a copy of the request so that an axis that fits keeps its requested
            // coordinate.
            System.Drawing.Point retVal = new System.Drawing.Point(desiredToolPosition.X, desiredToolPosition.Y);
            // Writes the requested horizontal and vertical span to the console, to compare with
            // the adjusted span printed before returning.
            Console.WriteLine("VOLUTO POSIZIONE: " + retVal.X + " " + (retVal.X + toolWidth) + ", " + retVal.Y + " " + (retVal.Y + toolHeight));
            // _currentResolution 0, 1 and 2 map to multipliers 1, 2 and 4; any other value falls
            // back to 1, so the full container size is used.
            int resoltuionMultiplier = 1;
            switch (_currentResolution)
            {
                case 0:
                    resoltuionMultiplier = 1;
                    break;
                case 1:
                    resoltuionMultiplier = 2;
                    break;
                case 2:
                    resoltuionMultiplier = 4;
                    break;
                default:
                    resoltuionMultiplier = 1;
                    break;
            }
            // The 5-pixel margin keeps a clamped tool slightly inside the edge rather than flush
            // against it.
            if (desiredToolPosition.X + toolWidth > toolContainer1.Width / resoltuionMultiplier)
            {
                retVal.X = toolContainer1.Width / resoltuionMultiplier - toolWidth - 5;
            }
            // The vertical axis is clamped independently, so a tool can be moved on one axis, on
            // both or on neither.
            if (desiredToolPosition.Y + toolHeight > toolContainer1.Height / resoltuionMultiplier)
            {
                retVal.Y = toolContainer1.Height / resoltuionMultiplier - toolHeight - 5;
            }
            // Logs the final span after clamping.
            Console.WriteLine("REALE POSIZIONE: " + retVal.X + " " + (retVal.X + toolWidth) + ", " + retVal.Y + " " + (retVal.Y + toolHeight));
            return retVal;
        }


        #region Events Management for the Dynamic Loaded Objects

        /// <summary>
        /// Applies a film strip notification to the form's controls. Codes 0, 1, 2, 5 and 6 are
        /// handled and any other code is ignored. 0 refreshes the navigation buttons, 1 and 2 show
        /// the image carried in _value, 5 clears the view, and 6 clears it unless step 2 is active.
        /// </summary>
        private void ManageFSUpdates(UserEventArgs evt)
        {
            // Controls may only be touched on the UI thread, so a call from another thread
            // re-enters this method through Invoke with the same arguments. Invoke is synchronous,
            // so the caller waits until the UI thread has run it.
            if (this.InvokeRequired)
            {
                ManageFSUpdatesCallBack cb = new ManageFSUpdatesCallBack(ManageFSUpdates);
                this.Invoke(cb, new object[] { evt });
            }
            else
            {
                try
                {
                    // The action code picks the branch; _value is read only by codes 1 and 2.
                    int action = evt._action;
                    switch (action)
                    {
                        case 0:
                            // Navigation is left untouched while the connection manager has live
                            // enabled or _state is 2. Otherwise the film strip's shift flags are
                            // copied to both the toolbar buttons and the container's own buttons,
                            // so the two sets stay in agreement.
                            if (!((this.svsConnManager.IsLiveEnabled) || _state == 2))
                            {
                                this.FSUpToolStripButton.Enabled = this.filmStripContainer1.FilmStrip.ShiftBEnabled;
                                this.FSDownToolStripButton.Enabled = this.filmStripContainer1.FilmStrip.ShiftFEnabled;
                                this.filmStripContainer1.ButtonBackEnabled = this.filmStripContainer1.FilmStrip.ShiftBEnabled;
                                this.filmStripContainer1.ButtonFwEnabled = this.filmStripContainer1.FilmStrip.ShiftFEnabled;
                                // The unload and load buttons are managed only in step 1. Load is
                                // only ever enabled here, never disabled.
                                if (_step == 1)
                                {
                                    if (filmStripContainer1.FilmStrip.IsEmpty)
                                    {
                                        FSUnload.Enabled = false;
                                    }
                                    else
                                    {
                                        FSUnload.Enabled = true;
                                    }
                                    if (_curInspection != null)
                                    {
                                        FSLoadImage.Enabled = true;
                                    }
                                }
                            }
                            break;

                        case 1:
                            // _value must be an Image or null. Any other type throws
                            // InvalidCastException, which the catch below logs.
                            Image im = (Image)(evt._value);
                            SetImage(im);
                            // The reference image button is offered only in step 1 with an
                            // inspection loaded, since that is where a reference image is chosen.
                            if (_step == 1 && _curInspection != null)
                            {
                                stepsPanel1.RefImageButtonEnabled = true;
                            }
                            if (!saveImageButton.Enabled)
                            {
                                saveImageButton.Enabled = true;
                            }
                            // Zoom buttons follow _zoomCounter over the range 0 to 5. With 0 (or
                            // below) only zoom in is enabled, with 3 both are enabled, and with 5
                            // (or above) only zoom out is enabled.
                            if ((_zoomCounter > 0) && (_zoomCounter < 5))
                            {
                                zoomOutToolStripButton.Enabled = true;
                                zoomInToolStripButton.Enabled = true;
                            }
                            else if (_zoomCounter <= 0)
                            {
                                zoomInToolStripButton.Enabled = true;
                                zoomOutToolStripButton.Enabled = false;
                            }
                            else if (_zoomCounter >= 5)
                            {
                                zoomInToolStripButton.Enabled = false;
                                zoomOutToolStripButton.Enabled = true;
                            }
                            break;

                        case 2:
                            // Code 2 runs exactly the same steps as code 1 for the image it
                            // carries.
                            Image im_black = (Image)(evt._value);
                            SetImage(im_black);
                            if (_step == 1 && _curInspection != null)
                            {
                                stepsPanel1.RefImageButtonEnabled = true;
                            }
                            if (!saveImageButton.Enabled)
                            {
                                saveImageButton.Enabled = true;
                            }
                            if ((_zoomCounter > 0) && (_zoomCounter < 5))
                            {
                                zoomOutToolStripButton.Enabled = true;
                                zoomInToolStripButton.Enabled = true;
                            }
                            else if (_zoomCounter <= 0)
                            {
                                zoomInToolStripButton.Enabled = true;
                                zoomOutToolStripButton.Enabled = false;
                            }
                            else if (_zoomCounter >= 5)
                            {
                                zoomInToolStripButton.Enabled = false;
                                zoomOutToolStripButton.Enabled = true;
                            }
                            break;

                        case 5:
                            // Clearing the image also disables every image-dependent button and
                            // resets zoom to counter 0 and value 1.0, so the next image shown
                            // starts unzoomed.
                            SetImage(null);
                            toolContainer1.Invalidate();
                            FSUnload.Enabled = false;
                            saveImageButton.Enabled = false;
                            zoomOutToolStripButton.Enabled = false;
                            zoomInToolStripButton.Enabled = false;
                            _zoomCounter = 0;
                            _zoomValue = 1.0f;

                            //if l'immagine e' vuota, e l'inspection e' null, significa che o si è liberata la memoria in modello on-line
                            //oppure il modello è off-line (altrimenti non ci sarebbe il controllo per immagine nulla nella lista)
                            //In questo modo viene consentito il Checkout sul primo step anche con filmstrip senza immagine, ma attiva solo nei casi di ope-line(vuota) off-line (ico)
                            if (_step == 1 && _refImage == null)
                            {
                                _firstImg = true;
                            }
                            break;

                        case 6:

                            // Same reset as code 5, but skipped in step 2 so the image being
                            // worked on there stays on the canvas.
                            if (_step != 2)
                            {
                                SetImage(null);
                                toolContainer1.Invalidate();
                                FSUnload.Enabled = false;
                                saveImageButton.Enabled = false;
                                zoomOutToolStripButton.Enabled = false;
                                zoomInToolStripButton.Enabled = false;
                                _zoomCounter = 0;
                                _zoomValue = 1.0f;
                                if (_step == 1 && _refImage == null)
                                {
                                    _firstImg = true;
                                }
                            }

                            break;
                    }
                }
                catch (Exception e)
                {
                    // Any exception raised while updating controls is logged here and not passed
                    // back to the film strip that raised the event.
                    LogUtilities.PrintLogMessage(e);
                }
            }
        }

        // ManageFSUpdates
        private void filmStrip1_UserEvent(object sender, UserEventArgs se)
        {
            // Forwards the film strip event unchanged; the switch to the UI thread happens inside
            // ManageFSUpdates.
            ManageFSUpdates(se);
        } // filmStrip1_UserEvent


        /// <summary>
        /// Handles the reference image setup panel. Code 1 reloads the film strip, 2 promotes the
        /// current image to reference image and moves to step 2, 3 sets the trigger mode and 4 sets
        /// the trigger delay. Codes 3 and 4 also push the change to the sensor and mark the work
        /// unsaved.
        /// </summary>
        private void refImageSetupPanel_UserEvent(object sender, UserEventArgs se)
        {
            int action = se._action;
            switch (action)
            {
                case 1:
                    LoadImagesIntoFilmStrip();
                    break;

                case 2:
                    // The old reference bitmap is disposed before it is replaced.
                    if (_refImage != null)
                    {
                        _refImage.Dispose();
                    }

                    // The current image file is loaded, written to the reference path, then read
                    // back both as a frame and as a new bitmap. _refImage therefore comes from the
                    // saved file, not from the working bitmap. The save must happen before
                    // FileBmpToFrame, which reads that file.
                    Bitmap bmp = null;
                    LoadBitmap(out bmp, _curImageName);
                    bmp.Save(_curRefImageName);
                    _refImageFrame = BitmapUtilities.FileBmpToFrame(_curRefImageName);
                    Bitmap im = null;
                    LoadBitmap(out im, _curRefImageName);
                    _refImage = im;
                    bmp.Dispose();
                    // Step 2 is enabled and selected on the panel first, so the panel already
                    // shows step 2 when ChangeStep(2) runs.
                    if (!stepsPanel1.StepEnabled(2))
                    {
                        stepsPanel1.SetStepEnabled(2, true);
                    }
                    if (stepsPanel1.StepSelected != 2)
                    {
                        stepsPanel1.StepSelected = 2;
                    }
                    ChangeStep(2);
                    break;


                case 3:

                    // _value is the trigger index from the panel, converted with Convert.ToInt32;
                    // it is stored and mirrored on the live panel even when no inspection is
                    // loaded.
                    int val = Convert.ToInt32(se._value);
                    _currentTriggerMode = val;
                    livePanel2.TriggerIndex = _currentTriggerMode;
                    if (_curInspection != null)
                    {
                        // Changes go into tmp, which is assigned back to the inspection's
                        // InspectionTriggerParams after the switch.
                        InspManagerDLL.InspTriggerParams tmp = _curInspection.InspectionTriggerParams;
                        // Index 0 is continuous, 1 is hardware on rising edge, 2 is hardware on
                        // falling edge, and 3 and 4 are both software. Delay and duration controls
                        // are enabled only for 1 and 2, and the software-trigger flags on the
                        // diagnostic and run panels are set only for 3 and 4. An index outside 0
                        // to 4 leaves tmp as it was, though it is still written back.
                        switch (val)
                        {
                            case 0:
                                // ParamsTable.GetByte turns a mode or polarity name into the byte
                                // code stored in the trigger parameters.
                                tmp.TriggerMode = InspManagerDLL.ParamsTable.GetByte("CONTINUOUS");
                                livePanel2.TriggerDelayEnabled = false;
                                refImageSetupPanel.TriggerDurationEnabled = false;
                                refImageSetupPanel.TriggerDelayEnabled = false;
                                livePanel2.SetLiveButtonText("START LIVE");
                                runPanel2.RunButtonText = "START";
                                diagnosticPanel.TriggerSoftware = false;
                                runPanel2.TriggerSoftware = false;
                                break;
                            case 1:
                                tmp.TriggerMode = InspManagerDLL.ParamsTable.GetByte("HARDWARE");
                                tmp.TriggerPolarity = InspManagerDLL.ParamsTable.GetByte("RISING");
                                livePanel2.TriggerDelayEnabled = true;
                                refImageSetupPanel.TriggerDurationEnabled = true;
                                refImageSetupPanel.TriggerDelayEnabled = true;
                                livePanel2.SetLiveButtonText("START LIVE");
                                runPanel2.RunButtonText = "START";
                                diagnosticPanel.TriggerSoftware = false;
                                runPanel2.TriggerSoftware = false;
                                break;
                            case 2:
                                tmp.TriggerMode = InspManagerDLL.ParamsTable.GetByte("HARDWARE");
                                tmp.TriggerPolarity = InspManagerDLL.ParamsTable.GetByte("FALLING");
                                livePanel2.TriggerDelayEnabled = true;
                                refImageSetupPanel.TriggerDurationEnabled = true;
                                refImageSetupPanel.TriggerDelayEnabled = true;
                                livePanel2.SetLiveButtonText("START LIVE");
                                runPanel2.RunButtonText = "START";
                                diagnosticPanel.TriggerSoftware = false;
                                runPanel2.TriggerSoftware = false;
                                break;
                            case 3:
                                tmp.TriggerMode = InspManagerDLL.ParamsTable.GetByte("SOFTWARE");
                                livePanel2.TriggerDelayEnabled = false;
                                refImageSetupPanel.TriggerDurationEnabled = false;
                                refImageSetupPanel.TriggerDelayEnabled = false;
                                livePanel2.SetLiveButtonText("START LIVE");
                                runPanel2.RunButtonText = "START";
                                diagnosticPanel.TriggerSoftware = true;
                                runPanel2.TriggerSoftware = true;
                                break;
                            case 4:
                                tmp.TriggerMode = InspManagerDLL.ParamsTable.GetByte("SOFTWARE");
                                livePanel2.TriggerDelayEnabled = false;
                                refImageSetupPanel.TriggerDurationEnabled = false;
                                refImageSetupPanel.TriggerDelayEnabled = false;
                                livePanel2.SetLiveButtonText("START LIVE");
                                runPanel2.RunButtonText = "START";
                                diagnosticPanel.TriggerSoftware = true;
                                runPanel2.TriggerSoftware = true;
                                break;
                        }
                        // The trigger change affects whether saving on the sensor is allowed, so
                        // both save menu items are recomputed together.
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

                        // The start button is recomputed from RunEnabled after the trigger change.
                        this.stepsPanel1.StartButtonEnabled = RunEnabled();
                        _curInspection.InspectionTriggerParams = tmp;
                    }

                    // The inspection's mode is pushed to the connected sensor unless FW_114 is set
                    // or no inspection is loaded. In every case both saved flags are cleared, so the
                    // change counts as unsaved.
                    if (!this.FW_114 && _curInspection != null)
                    {
                        // Mode and polarity are read back from the inspection after the
                        // write-back, then converted to strings for the sensor call, so the sensor
                        // gets the values just stored.
                        string mode = InspManagerDLL.ParamsTable.GetTriggerModeAsString(_curInspection.InspectionTriggerParams.TriggerMode);
                        string polarity = InspManagerDLL.ParamsTable.GetTriggerPolarityAsString(_curInspection.InspectionTriggerParams.TriggerPolarity);

                        svsConnManager.SetTriggerMode(mode, polarity);
                    }
                    _savedOnPC = false;
                    _savedOnSensor = false;
                    break;

                case 4:
                    // The delay arrives as an int but is stored in the inspection with
                    // Convert.ToUInt32, which throws OverflowException for a negative value.
                    int val2 = Convert.ToInt32(se._value);
                    _currentTriggerDelay = val2;
                    livePanel2.TriggerDelay = _currentTriggerDelay;
                    if (_curInspection != null)
                    {
                        InspManagerDLL.InspTriggerParams tmp = _curInspection.InspectionTriggerParams;
                        tmp.TriggerDelay = Convert.ToUInt32(_currentTriggerDelay);
                        _curInspection.InspectionTriggerParams = tmp;

                    }

                    // Unlike the trigger mode, the delay is sent to the sensor whenever FW_114 is
                    // false, even with no inspection loaded.
                    if (!this.FW_114)
                    {
                        svsConnManager.SetTriggerDelay(val2);
                    }
                    // Any delay change, whether or not it reached an inspection, marks the work
                    // unsaved on both PC and sensor.
                    _savedOnPC = false;
                    _savedOnSensor = false;
                    break;

            }

        } // refImageSetupPanel_UserEvent

        /// <summary>
        /// Handles every action from the steps panel: step selection, new/open requests, off-line
        /// and on-line choice, tool addition, run, diagnostics, outputs, reference image and
        /// advanced run settings. Every case that completes resets _step3ButtonClicked to -1 at the
        /// end; the early returns skip that reset.
        /// </summary>
        private void stepsPanel1_UserEvent(object sender, UserEventArgs evt)
        {
            int action = evt._action;
            // Events raised while _updatingCulture is set are dropped, so refreshing the panel's
            // texts cannot trigger step changes.
            if (_updatingCulture)
            {
                return;
            }
            switch (action)
            {
                case 0:

                    // For step selection, _value is the requested step. Choosing step 3 clears
                    // _step3ButtonClicked to 0 first, ChangeStep runs only when the step really
                    // changes, and a refused change ends the handler at once.
                    int newStep = Convert.ToInt32(evt._value);
                    if (newStep == 3)
                    {
                        _step3ButtonClicked = 0;
                    }

                    if (newStep != _step)
                    {
                        if (!ChangeStep(newStep))
                        {
                            return;
                        }
                    }
                    break;

                case 1:
                    // _value picks the request. Any value above 0 locks the menu, the toolbar and
                    // step 1 until the request is handled or undone.
                    if ((int)evt._value > 0)
                    {
                        this.menuStrip1.Enabled = false;
                        this.toolStrip1.Enabled = false;
                        stepsPanel1.SetStepEnabled(1, false);
                    }

                    // Unsaved work (an inspection and a reference image not saved on PC) first
                    // opens a modal question window. _value 0, 1 or 2 attaches the matching
                    // handler, and ShowDialog blocks until that window closes.
                    if (_curInspection != null && _refImage != null && !_savedOnPC)
                    {
                        questionWindow = new QuestionWindowVariableDim(culture, this);
                        questionWindow.Message = questionWindow_message2;
                        switch ((int)evt._value)
                        {
                            case 0:
                                questionWindow.UserEvent += ManageRequestForSavingOnNewInspection;
                                break;
                            case 1:
                                questionWindow.UserEvent += ManageRequestForSavingOnOpenFromPC;
                                break;
                            case 2:
                                questionWindow.UserEvent += ManageRequestForSavingOnOpenFromSVS;
                                break;
                        }
                        //MODAL
                        questionWindow.ShowDialog();
                    }
                    else if ((int)evt._value == 2)
                    {

                        // For value 2, a failed settings-window setup undoes the request: the
                        // pending task is cleared to -1, the task box goes back to _currentTask,
                        // and the controls locked above are re-enabled.
                        if (!(initSettingsWindow()))
                        {

                            this._newTaskPending = -1;
                            stepsPanel1.TaskBoxIndex = _currentTask;
                            this.menuStrip1.Enabled = true;
                            this.toolStrip1.Enabled = true;
                            stepsPanel1.SetStepEnabled(1, true);
                        }
                        else
                        {
                            // The settings window is set to open-only mode and shown modeless, so
                            // Show returns at once and the rest happens in that window.
                            sensorSettingsWindow.OPEN_ONLY_ENABLED = true;
                            sensorSettingsWindow.WORK = WorkRequested.WORK_OPEN_FROM_V;


                            sensorSettingsWindow.Show();
                        }
                    }
                    else if ((int)evt._value == 0)
                    {                       

                        // Value 0 opens the model selection modally; its choice comes back through
                        // modelSelection_UserEvent.
                        this.modelSelection = new ModelWindowPRO(this._currentModelType, culture, this);
                        ((ModelWindowPRO)modelSelection).UserEvent += modelSelection_UserEvent;

                        //MODAL
                        this.modelSelection.ShowDialog();


                    }
                    else
                    {
                        // Every other value, including 1 and any negative value, goes to
                        // StartNewTask.
                        StartNewTask((int)evt._value);
                    }

                    break;

                case 2:

                    // Off-line choice: _state becomes 0 and the simulator connection is ensured
                    // before returning to step 1. A real sensor connection is dropped only when it
                    // is not still being set up.
                    _state = 0;

                    if (!simCommManager.IsConnected)
                    {
                        ConnectToSVSSimulator();
                    }
                    ChangeStep(1);
                    if (svsConnManager.IsConnected && !(this.IsConnectingToSVS))
                    {
                        DisconnectFromSVS();
                    }
                    // Off-line mode gives back the task box and the new/open commands that the
                    // on-line case disables.
                    stepsPanel1.TaskBoxEnabled = true;
                    this.newToolStripButton.Enabled = true;
                    this.newToolStripMenuItem.Enabled = true;
                    this.openToolStripButton.Enabled = true;
                    this.openToolStripMenuItem.Enabled = true;
                    // With no inspection loaded the welcome panel is shown; otherwise the
                    // reference image setup panel is shown.
                    if (_curInspection == null)
                    {
                        AdjustControlPanel(welcomePanel);
                    }
                    else
                    {
                        AdjustControlPanel(refImageSetupPanel);
                    }
                    this.openToolStripButton.Enabled = true;
                    this.newToolStripButton.Enabled = true;
                    // A connection window left open from an on-line attempt is closed, and the
                    // toolbar it locked is re-enabled.
                    if (connectionWindow != null && connectionWindow.Visible)
                    {
                        toolStrip1.Enabled = true;
                        connectionWindow.Close();
                    }

                    break;

                case 3:
                    // On-line choice: returns to step 1, sets _state to 1 and ensures the
                    // simulator connection.
                    ChangeStep(1);
                    _state = 1;
                    if (!simCommManager.IsConnected)
                    {
                        ConnectToSVSSimulator();
                    }
                    // While startingUp is set, the choice came from the startup window, which
                    // handles the connection itself; here the flag is only cleared.
                    if (!startingUp)
                    {
                        if (_chooseOnLineOption == true)
                        {
                            // After the first on-line choice, the connection window is shown
                            // unless the discovery pane is already the control panel. The window
                            // is reused unless it is null or disposed, so its handler is attached
                            // only once.
                            if (!(this.splitter221.ControlPanel is PelraLor.DiscoveryPane))
                            {
                                if (connectionWindow == null || (connectionWindow.IsDisposed == true))
                                {
                                    this.connectionWindow = new ConnectWindow(culture, this);
                                    connectionWindow.UserEvent += connectionWindow_UserEvent;
                                }
                                connectionWindow.IPText = _currentSVSIP;
                                connectionWindow.Visible = true;
                                toolStrip1.Enabled = false;
                                connectionWindow.Show();
                            }
                            Console.WriteLine("VISUALIZZAZIONE FINESTRA IN CORSO");
                        }
                        else
                        {
                            // Discovery cannot start while its worker is busy. Returning here also
                            // leaves the task box and new/open commands enabled.
                            if (discoveryWorker.IsBusy)
                            {
                                DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message32);
                                LogUtilities.PrintLogMessage("Steps Panel - on line selection: discoveryWorker is Busy. ");
                                return;
                            }
                            // Setting _chooseOnLineOption makes every later on-line choice open
                            // the connection window instead of starting discovery directly.
                            _chooseOnLineOption = true;
                            workerWindowMessage = workerWindow_message10;
                            DisplayMessage((int)LogMessageType.INFO_MSG, workerWindowMessage, false);
                            this.stepsPanel1.OffLineEnabled = false;
                            this.stepsPanel1.OnLineEnabled = false;
                            // Discovery runs the same sequence as in the connection and startup
                            // handlers: set the command, start the timer, start the worker, block
                            // the UI thread for 100 ms, then clear and show the discovery panel.
                            this._discoveryCommand = DISCOVERY_COMMANDS.FINDSVS;
                            this.discoveryTimer.Interval = DISCOVERY_TIMER_INTERVAL;
                            this.discoveryTimer.Start();
                            this.discoveryWorker.RunWorkerAsync();
                            System.Threading.Thread.Sleep(100);
                            this.discoveryPanel.ClearView();
                            AdjustControlPanel(discoveryPanel);
                        }
                    }
                    else
                    {
                        startingUp = false;
                    }

                    // On-line mode disables the task box and the new/open commands.
                    stepsPanel1.TaskBoxEnabled = false;
                    this.newToolStripButton.Enabled = false;
                    this.newToolStripMenuItem.Enabled = false;
                    this.openToolStripButton.Enabled = false;
                    this.openToolStripMenuItem.Enabled = false;

                    break;

                case 5:

                    // Adds a tool named by _value: switches the active panel back to the image
                    // canvas, makes sure step 2 is active, and aborts if that is refused.
                    if (_activePanel != 0)
                    {
                        SetButtonSelected(ipButton, toolContainer1);
                    }
                    if (_step != 2)
                    {
                        if (!ChangeStep(2))
                        {
                            return;
                        }
                    }
                    ToolType type = ToolType.NOTHING;

                    // A null _value keeps ToolType.NOTHING, so only the saved flags are cleared
                    // below.
                    if (evt._value != null)
                    {
                        type = InspManagerDLL.ParamsTable.GetToolTypeFromString(evt._value.ToString());
                    }

                    if (type != ToolType.NOTHING)
                    {
                        // The direct cast requires _value to be a string; the upper-cased name
                        // gives the base tool name, which PerformPreToolAdditionSteps receives by
                        // reference.
                        string toolname = VisionToolLibrary5.Utils.ToolName.GetToolName(((string)evt._value).ToUpper());
                        PerformPreToolAdditionSteps(ref toolname, type);
                        // The canvas cursor is built from _curToolType, and _mouseCapture is set
                        // so the canvas captures the mouse.
                        SetCursor(CursorsFactory.CreateToolCursor(this._curToolType));
                        toolContainer1.SetCursorTypeOnCanvas(this._curToolType);
                        _mouseCapture = true;
                    }
                    _savedOnSensor = false;
                    _savedOnPC = false;
                    break;

                case 6:

                    // Selects a tool type without the pre-addition steps. In step 2 with another
                    // panel active only the panel is switched; in every other case ChangeStep(2)
                    // runs, including when step 2 is already current, and a refusal aborts.
                    if ((_step == 2) && (_activePanel != 0))
                    {
                        SetButtonSelected(ipButton, toolContainer1);
                    }
                    else
                    {
                        if (!ChangeStep(2))
                        {

                            return;
                        }
                    }
                    // The value "NONE", in any letter case, selects no tool but still marks the
                    // work unsaved.
                    if (!evt._value.ToString().ToUpper().Equals("NONE"))
                    {
                        ToolType t = InspManagerDLL.ParamsTable.GetToolTypeFromString(evt._value.ToString());
                        if (t != ToolType.NOTHING)
                        {
                            this._curToolType = t;
                            this._toolCounter++;
                            // The running counter is appended to the base name. If _toolCounter
                            // was 2, the new tool's name is the base name followed by 3.
                            this._curToolName = VisionToolLibrary5.Utils.ToolName.GetToolName(((string)evt._value).ToUpper()) + this._toolCounter;

                            SetCursor(CursorsFactory.CreateToolCursor(this._curToolType));
                            toolContainer1.SetCursorTypeOnCanvas(this._curToolType);
                            _mouseCapture = true;
                        }
                    }
                    _savedOnPC = false;
                    _savedOnSensor = false;
                    break;

                case 7:
                    // _step3ButtonClicked is 2 only while this call runs, because the handler
                    // resets it to -1 at the end.
                    _step3ButtonClicked = 2;

                    // The result of ChangeStep(3) is ignored. If the step did not change, step 3
                    // is forced below by setting the panel selection and _step directly.
                    ChangeStep(3);

                    this.Teaching = false;

                    if (_step != 3)
                    {
                        stepsPanel1.StepSelected = 3;
                        _step = 3;
                    }
                    if (_curInspection != null)
                    {
                        FSLoadImage.Enabled = true;
                    }
                    // Unload is enabled only when the film strip holds images.
                    if (filmStripContainer1.FilmStrip.IsEmpty)
                    {
                        FSUnload.Enabled = false;
                    }
                    else
                    {
                        FSUnload.Enabled = true;
                    }
                    AdjustControlPanel(runPanel2);
                    AdjustHelpFile();
                    UpdateOutputs();
                    // When active panel 2 is shown, the image canvas is selected instead.
                    if (_activePanel == 2)
                    {
                        SetButtonSelected(ipButton, toolContainer1);
                    } // if
                    break;

                case 9:
                    // Diagnostics: unlike the run case, a refused ChangeStep(3) aborts the
                    // handler.
                    _step3ButtonClicked = 3;

                    if (!ChangeStep(3))
                    {
                        return;
                    }

                    // If the diagnostic graphics are already enabled, only the canvas panel is
                    // reselected; otherwise the diagnostic view is initialised first.
                    if (diagnosticPanel.IsGraphicEnabled())
                    {
                        if (_activePanel == 2)
                        {
                            SetButtonSelected(ipButton, toolContainer1);
                        }
                    }
                    else
                    {
                        InitDiagnosticView();
                    }
                    // Loading and unloading film strip images are disabled while diagnostics are
                    // shown.
                    FSLoadImage.Enabled = false;
                    FSUnload.Enabled = false;

                    AdjustControlPanel(diagnosticPanel);
                    AdjustHelpFile();
                    UpdateOutputs();

                    break;

                case 10:
                    // oButtonPressed is true only while this case runs.
                    oButtonPressed = true;
                    ChangeStep(2);
                    AdjustControlPanel(outputsPane);
                    AdjustHelpFile();

                    // The outputs and statistics panels are enabled only if they are not enabled
                    // yet.
                    if (!_outputsPanelEnabled)
                    {
                        SetEnableOutputs(true);
                    }
                    if (!_statisticsPanelEnabled)
                    {
                        SetEnableStatistics(true);
                    }
                    // The logical tool container is selected unless panel 1 is already active or
                    // the model type is 0.
                    if (_activePanel != 1 && _currentModelType != 0)
                    {
                        SetButtonSelected(oButton, logicalToolContainer);
                    }
                    oButtonPressed = false;
                    break;

                case 11:
                    LogUtilities.PrintLogMessage("Premuto Set Reference Image");
                    // Live acquisition is stopped before the current image is taken as the new
                    // reference.
                    if ((_live))
                    {
                        StopLive();
                    }
                    LogUtilities.PrintLogMessage("Live Stopped");
                    stepsPanel1.TestButtonEnabled = true;
                    this.stepsPanel1.SettingsButtonEnabled = true;
                    // The start button follows RunEnabled, while test and settings are always
                    // enabled here.
                    if (RunEnabled())
                    {
                        stepsPanel1.StartButtonEnabled = true;
                    }
                    else
                    {
                        stepsPanel1.StartButtonEnabled = false;
                    }

                    // The old reference is disposed and removed from the run and diagnostic
                    // panels, so they do not keep the disposed bitmap.
                    if (_refImage != null)
                    {
                        _refImage.Dispose();
                        runPanel2.ReferenceImage = null;
                        diagnosticPanel.ReferenceImage = null;
                    }
                    // The same save-and-reload sequence as code 2 of the reference image setup
                    // panel: the current image file becomes the reference file, and the frame and
                    // bitmap are read back from it.
                    Bitmap bmp = null;
                    LoadBitmap(out bmp, _curImageName);
                    bmp.Save(_curRefImageName);
                    _refImageFrame = BitmapUtilities.FileBmpToFrame(_curRefImageName);
                    Bitmap im = null;
                    LoadBitmap(out im, _curRefImageName);
                    bmp.Dispose();
                    _refImage = im;
                    if (_curInspection != null)
                    {
                        // Each non-logical tool in the pool has its ROI reset, since it was placed
                        // on the previous reference image. Logical tools are skipped because the
                        // cast to Tool applies only to the others.
                        foreach (LogicalTool t in _curInspection.InspectionToolsPool)
                        {
                            if (!InspManagerDLL.SVSToolFactory.IsLogicalTool(t.ToolType))
                            {
                                ((Tool)t).resetRoi();
                            }  // if it's not a LogicalTool
                        } // foreach Tool of the pool
                    }  // curInspection is not null
                    // The save menu items are enabled when SaveOnSVSEnabled allows it, but are not
                    // disabled here otherwise.
                    if (SaveOnSVSEnabled())
                    {
                        saveOnSVSToolStripMenuItem1.Enabled = true;
                        saveOnSVSToolStripMenuItem.Enabled = true;
                    }
                    if (!stepsPanel1.StepEnabled(2))
                    {
                        stepsPanel1.SetStepEnabled(2, true);
                    }
                    if (stepsPanel1.StepSelected != 2)
                    {
                        stepsPanel1.StepSelected = 2;
                    }
                    // The film strip records the reference image before the step change. A refused
                    // change returns before the saved flags are cleared.
                    filmStripContainer1.FilmStrip.StoreReferenceImage();
                    if (!ChangeStep(2))
                    {
                        return;
                    }

                    _savedOnSensor = false;
                    _savedOnPC = false;
                    break;

                case 12:

                    // The advanced run settings panel is shown before ChangeStep(3), whose result
                    // is ignored.
                    AdjustControlPanel(runSettingsPanelAdv);

                    ChangeStep(3);

                    if (_curInspection != null)
                    {
                        FSLoadImage.Enabled = true;
                    }
                    if (filmStripContainer1.FilmStrip.IsEmpty)
                    {
                        FSUnload.Enabled = false;
                    }
                    else
                    {
                        FSUnload.Enabled = true;
                    }

                    AdjustHelpFile();

                    // As with outputs, the outputs and statistics panels are enabled if they are
                    // not enabled yet.
                    if (!_outputsPanelEnabled)
                    {
                        SetEnableOutputs(true);
                    }
                    if (!_statisticsPanelEnabled)
                    {
                        SetEnableStatistics(true);
                    }


                    break;
            }
            // Runs after every completed case and after unknown action codes, so
            // _step3ButtonClicked keeps a non-negative value only during the call that set it.
            _step3ButtonClicked = -1;
        }

        /// <summary>
        /// Closes the question window first, then acts only when _state is 2. Action 0 sets
        /// diagnosticPending and calls SaveInspectionOnline. Action 1 restarts diagnostics on the
        /// full worker when the diagnostic graphics are enabled, or on the fast worker otherwise.
        /// Any other action just closes the window.
        /// </summary>
        private void questionWindow_UserEvent(object sender, UserEventArgs se)
        {
            int action = se._action;

            questionWindow.Close();

            switch (action)
            {
                case 0:
                    if (_state == 2)
                    {
                        diagnosticPending = true;
                        SaveInspectionOnline();

                    }
                    break;
                case 1:

                    if (_state == 2)
                    {
                        if (diagnosticPanel.IsGraphicEnabled())
                        {
                            // A busy worker cannot be started again, so an error message is shown
                            // and nothing runs.
                            if (diagnosticWorker.IsBusy)
                            {
                                DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message32);
                                LogUtilities.PrintLogMessage("Question Window - save on SVS: diagnosticWorker is Busy. ");
                                return;
                            }
                            System.Console.WriteLine("diagnosticWorker.RunWorkerAsync");
                            diagnosticWorker.RunWorkerAsync();

                        }
                        else
                        {
                            
                                if (fastDiagnosticWorker.IsBusy)
                                {
                                    DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message32);
                                    LogUtilities.PrintLogMessage("Question Window - save on SVS: fastDiagnosticWorker is Busy. ");
                                    return;
                                }
                                fastDiagnosticWorker.RunWorkerAsync();
                            

                        }// else
                    }
                    break;

            } // switch

        } // questionWindow_UserEvent


        /// <summary>
        /// Handles the connection window. Code 0 starts discovery, code 1 connects to the address
        /// carried in _value, and code 2 switches the steps panel to off-line. The window is only
        /// hidden, so the on-line case of the steps handler can show it again.
        /// </summary>
        private void connectionWindow_UserEvent(object sender, UserEventArgs se)
        {
            int action = se._action;

            switch (action)
            {
                case 0:

                    // A busy discovery worker ends the handler with the window still visible and
                    // the toolbar still disabled.
                    if (discoveryWorker.IsBusy)
                    {
                        DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message32);
                        LogUtilities.PrintLogMessage("Connection Window - activate discovery: discoveryWorker is Busy. ");
                        return;
                    }
                    // Same discovery sequence as the on-line case, after which the toolbar is
                    // re-enabled and the window is hidden.
                    workerWindowMessage = workerWindow_message10;
                    DisplayMessage((int)LogMessageType.INFO_MSG, workerWindowMessage, false);
                    this.stepsPanel1.OffLineEnabled = false;
                    this.stepsPanel1.OnLineEnabled = false;
                    this._discoveryCommand = DISCOVERY_COMMANDS.FINDSVS;
                    this.discoveryTimer.Interval = DISCOVERY_TIMER_INTERVAL;
                    this.discoveryTimer.Start();
                    this.discoveryWorker.RunWorkerAsync();
                    System.Threading.Thread.Sleep(100);
                    this.discoveryPanel.ClearView();
                    this.AdjustControlPanel(this.discoveryPanel);
                    this.toolStrip1.Enabled = true;
                    this.connectionWindow.Visible = false;
                    break;
                case 1:
                    this.toolStrip1.Enabled = true;
                    connectionWindow.Visible = false;
                    // The address is taken from _value as a string and passed straight to
                    // ConnectToSVS.
                    string ip = Convert.ToString(se._value);
                    System.Console.WriteLine("Valore IP: " + ip);
                    ConnectToSVS(ip);
                    break;
                case 2:
                    this.toolStrip1.Enabled = true;
                    connectionWindow.Visible = false;
                    // Code 2 only checks the off-line option on the steps panel.
                    this.stepsPanel1.OffLineChecked = true;
                    break;
            }

        } // connectionWindow_UserEvent

        /// <summary>
        /// Handles the startup window's choice. The on-line/off-line options and the toolbar are
        /// re-enabled and the window is closed before the switch. startingUp is set so that the
        /// steps panel's on-line case skips its own connection prompt and clears the flag.
        /// </summary>
        private void startup_UserEvent(object sender, UserEventArgs se)
        {
            int action = se._action;
            this.stepsPanel1.OnLineEnabled = true;
            this.stepsPanel1.OffLineEnabled = true;
            this.toolStrip1.Enabled = true;
            startup.Close();
            startingUp = true;
            switch (action)
            {


                case 0:
                    // This busy check shows workerWindow_message59 rather than the message used by
                    // the other discovery triggers, and it returns with startingUp still set.
                    if (discoveryWorker.IsBusy)
                    {
                        DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message59);
                        LogUtilities.PrintLogMessage("StartUp Window - activate discovery: discoveryWorker is Busy. ");
                        return;
                    }
                    // The on-line option is checked before discovery starts, which then runs the
                    // usual sequence.
                    this.stepsPanel1.OnLineChecked = true;
                    workerWindowMessage = workerWindow_message10;
                    DisplayMessage((int)LogMessageType.INFO_MSG, workerWindowMessage, false);
                    this.stepsPanel1.OffLineEnabled = false;
                    this.stepsPanel1.OnLineEnabled = false;
                    this._discoveryCommand = DISCOVERY_COMMANDS.FINDSVS;
                    this.discoveryTimer.Interval = DISCOVERY_TIMER_INTERVAL;
                    this.discoveryTimer.Start();
                    this.discoveryWorker.RunWorkerAsync();
                    System.Threading.Thread.Sleep(100);
                    this.discoveryPanel.ClearView();
                    this.AdjustControlPanel(this.discoveryPanel);
                    break;
                case 1:
                    // Code 1 checks on-line and connects directly to the address in _value.
                    this.stepsPanel1.OnLineChecked = true;
                    string ip = Convert.ToString(se._value);
                    ConnectToSVS(ip);
                    break;
                case 2:
                    // Off-line needs no startup handling, so startingUp is cleared right away.
                    this.stepsPanel1.OffLineChecked = true;
                    startingUp = false;
                    break;
            }


        } // startup_UserEvent

        /// <summary>
        /// Returns 0 when leaving curStep for newStep is allowed, 1 when step 1 to 2 lacks an
        /// inspection or a reference image, and 2 when no inspection or an empty tool pool blocks
        /// the move. A curStep outside 1 to 3 gives -1. Examples: 1 to 2 with an inspection but no
        /// reference image gives 1; 2 to 3 with zero tools gives 2; 2 to 1 and any move from 3 give
        /// 0.
        /// </summary>
        private int VerifyStepPreconditions(int curStep, int newStep)
        {
            int retVal = -1;
            switch (curStep)
            {
                case 1:
                    if (newStep == 2)
                    {
                        if (_curInspection != null && _refImage != null)
                        {
                            retVal = 0;
                        }
                        else
                        {
                            retVal = 1;
                        }

                    }
                    else
                    {// al passaggio da step 1 a step 3 o 4
                        // From step 1, every target other than 2, including 1 itself, needs an
                        // inspection with at least one tool.
                        if (_curInspection != null && _curInspection.InspectionToolsPool.Count > 0)
                        {
                            retVal = 0;
                        }
                        else
                        {
                            retVal = 2;
                        }
                    }
                    break;
                case 2:
                    if (newStep == 1)
                    {
                        retVal = 0;
                    }
                    else
                    {
                        // From step 2, every target other than 1 needs the same tool check.
                        if (_curInspection != null && _curInspection.InspectionToolsPool.Count > 0)
                        {
                            retVal = 0;
                        }
                        else
                        {
                            retVal = 2;
                        }
                    }
                    break;
                case 3:
                    //passaggio da 3 agli altri due
                    retVal = 0;
                    break;
            }
            return retVal;
        }

        #endregion
    } // class Form1
} // Namespace LayoutEFbis
