/*
 * Runs the form's sensor connection life cycle and its image intake. ResetState returns the editor
 * to an empty first step. The connect and disconnect methods start a timer, show a progress
 * message and queue argument 0 (connect) or 1 (disconnect) on connectionWorker or
 * simConnectionWorker. Sensor events reach SVSStatusChanged, which loads each new frame file into
 * the film strip through LoadImages; with the focusing tool on in step 1, it draws a row diagram
 * through SetDiagram instead, and a type 5 event leads to UpdateAfterCrash. The resolution found
 * in loaded images sets the shared frame sizes, the inspection's CMOS resolution and the zoom
 * scale through AdjustResolution. Methods that touch controls call themselves again through Invoke
 * when reached from another thread.
 */
namespace LayoutEFbis
{
    using InspManagerDLL;
    using LayoutEFbis.Properties;
    using Microsoft.Win32;
    using PelraLor;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.IO.Compression;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Timers;
    using System.Windows.Forms;
    using VisionToolLibrary5;
    using VisionToolLibrary5.Utils;
    using WPFResourceLibrary.Shared;

    public partial class Form1 : Form
    {
        /// <summary>
        /// Tears down the current inspection, images and tool drawings and brings the UI back to
        /// step 1. A flag of 0 also resets the task box; any other value keeps the task selection.
        /// </summary>
        private void ResetState(int flag)
        {
            LogUtilities.PrintLogMessage("Reset state");
            this._newTaskPending = -1;
            this.modelSelected = false;
            // Live acquisition is stopped before the inspection and images it uses are torn down
            // below.
            if (this._live)
            {
                this.StopLive();
            }
            this.stepsPanel1.TestButtonEnabled = true;
            this.stepsPanel1.SettingsButtonEnabled = true;
            // The Start button follows RunEnabled, which is checked here while _curInspection is
            // still set.
            if (this.RunEnabled())
            {
                this.stepsPanel1.StartButtonEnabled = true;
            }
            else
            {
                this.stepsPanel1.StartButtonEnabled = false;
            }
            // Tool drawings must be removed while _curInspection still lists them; it is set to
            // null further down, and the pool can no longer be reached after that. Logical tools
            // are skipped. Every other entry is cast to Tool, and its ROI, plus its inner and
            // outer ROIs when present, is taken off the drawing container and its menu.
            if (this._curInspection != null)
            {
                foreach (LogicalTool tool in this._curInspection.InspectionToolsPool)
                {
                    if (!SVSToolFactory.IsLogicalTool(tool.ToolType))
                    {
                        this.toolContainer1.RemoveTool(((Tool) tool).ToolRoi);
                        this.toolContainer1.RemoveToolToMenu((Tool) tool);
                        if (((Tool) tool).ToolRoi.InternalROI != null)
                        {
                            this.toolContainer1.RemoveTool(((Tool) tool).ToolRoi.InternalROI);
                        }
                        if (((Tool) tool).ToolRoi.ExternalROI != null)
                        {
                            this.toolContainer1.RemoveTool(((Tool) tool).ToolRoi.ExternalROI);
                        }
                    }
                }
                this.toolContainer1.Invalidate();
            }
            // Only flag 0 clears the task box; the locator and tool combo boxes are reset in every
            // case.
            if (flag == 0)
            {
                this.stepsPanel1.ResetTaskBox();
            }
            this.stepsPanel1.ResetLocatorComboBox();
            this.stepsPanel1.ResetToolComboBox();
            if (this.logicalToolContainer != null)
            {
                this.logicalToolContainer.ResetLogicalToolComboBoxIndex();
                this.logicalToolContainer.Reset();
            }
            // Zoom goes back to 1:1 and the frame size goes back to 640x480. Setting _firstImg to
            // true lets the next loaded image set the resolution again, through
            // CheckImageResolution or LoadBitmap.
            this.zoomOutToolStripButton.Enabled = false;
            this.zoomInToolStripButton.Enabled = false;
            this._zoomCounter = 0;
            this._zoomValue = 1f;
            this._firstImg = true;
            this._curHeight = 480;
            this._curWidth = 640;
            this._mouseCapture = false;
            this._curToolType = ToolType.None;
            this._curToolName = "";
            this._toolCounter = 0;
            this._curToolFocused = null;
            this._currentTask = -1;
            // The panels drop their reference to the reference image as it is disposed, so they
            // keep no link to a disposed bitmap.
            if (this._refImage != null)
            {
                this._refImage.Dispose();
                this.runPanel2.ReferenceImage = null;
                this.diagnosticPanel.ReferenceImage = null;
            }
            this._refImage = null;
            if (this._curImage != null)
            {
                this._curImage.Dispose();
            }
            this._curImage = null;
            // Fresh frames have no size; AdjustResolution fills in width, height and byte count
            // when the next image arrives.
            this._imageFrame = new BitmapUtilities.SVSFrame();
            this._refImageFrame = new BitmapUtilities.SVSFrame();
            this._curInspection = null;
            this._nLocators = 0;
            this.toolStripNameTextBox.Text = "";
            this.toolStripNameTextBox.Enabled = false;
            this.errorLabel.Visible = false;
            this.jobExplorer.Model = null;
            this.outputsPane.Model = null;
            this.outputsPanelAdv.Model = null;
            this.runSettingsPanelAdv.Model = null;
            this.runPanel2.Model = null;
            this.diagnosticPanel.Model = null;
            // The diagnostic view is disposed and nulled, so the next diagnostic run has to build
            // a new one.
            if (this.diagnosticView != null)
            {
                this.diagnosticView.Dispose();
                this.diagnosticView = null;
            }
            this._step = 1;
            this.Teaching = false;
            this.livePanel2.Reset();
            // The film strip is emptied and shown again, and its load, unload and shift buttons
            // are disabled until images are added.
            this.filmStripContainer1.FilmStrip.LiveEnabled = false;
            this.filmStripContainer1.FilmStrip.Clear();
            this.filmStripContainer1.FilmStrip.Visible = true;
            this.filmStripContainer1.FilmStrip.Oscurated = false;
            this.FSLoadImage.Enabled = false;
            this.FSUnload.Enabled = false;
            this.FSUpToolStripButton.Enabled = false;
            this.FSDownToolStripButton.Enabled = false;
            this.newToolStripButton.Enabled = true;
            this.newToolStripMenuItem.Enabled = true;
            this.modelToolStripSplit.Enabled = true;
            this.saveOnPCToolStripMenuItem.Enabled = false;
            this.saveOnPCToolStripMenuItem1.Enabled = false;
            this.saveOnPCMonitorCompatibilityModeToolStripMenuItem.Enabled = false;
            this.saveOnPCMonitorCompatibilityModeToolStripMenuItem1.Enabled = false;
            this.saveOnSVSToolStripMenuItem.Enabled = false;
            this.saveOnSVSToolStripMenuItem1.Enabled = false;
            this.saveOnPCToolStripMenuItem.Enabled = false;
            this.saveOnPCToolStripMenuItem1.Enabled = false;
            this.saveOnPCMonitorCompatibilityModeToolStripMenuItem.Enabled = false;
            this.saveOnPCMonitorCompatibilityModeToolStripMenuItem1.Enabled = false;
            this.FSUpToolStripButton.Enabled = false;
            this.FSDownToolStripButton.Enabled = false;
            this._curSVSInspId = -1;
            this._curSVSInspPath = "";
            // A set gaddonataEnabled skips clearing the image, resetting the splitter and showing
            // the welcome panel for this call only, because the flag is cleared right after.
            if (!this.gaddonataEnabled)
            {
                this.SetImage(null);
                this.splitter221.Reset();
                this.AdjustControlPanel(this.welcomePanel);
            }
            this.gaddonataEnabled = false;
            this.AdjustHelpFile();
            // Working paths are rebuilt from _initialDir, so path changes made during the session
            // are undone.
            this.RestorePaths();
            this.SetEnableOutputs(false);
            this.SetEnableStatistics(false);
            this.SetButtonSelected(this.ipButton, this.toolContainer1);
            this.stepsPanel1.TaskBoxEnabled = true;
            // The steps panel is forced back to step 1, with steps 2 and 3 and the output button
            // disabled, before ChangeStep(1) lays out the first step.
            if (this.stepsPanel1.StepSelected != 1)
            {
                this.stepsPanel1.StepSelected = 1;
            }
            if (this.stepsPanel1.StepEnabled(2))
            {
                this.stepsPanel1.SetStepEnabled(2, false);
            }
            if (this.stepsPanel1.StepEnabled(3))
            {
                this.stepsPanel1.SetStepEnabled(3, false);
            }
            if (this.stepsPanel1.OutputButtonEnabled)
            {
                this.stepsPanel1.OutputButtonEnabled = false;
            }
            this.ChangeStep(1);
        }

        /// <summary>
        /// Builds every working file and folder path from _initialDir. _rescueInsp and
        /// _OR_collaudoInsp resolve to the same file.
        /// </summary>
        private void RestorePaths()
        {
            _curImageName = Path.Combine(_initialDir, @"SYSTEM/CurImage.bmp");
            _curRefImageName = Path.Combine(_initialDir, @"SYSTEM/RefImage.bmp");
            _setupImagesDir = Path.Combine(_initialDir, @"Images");
            _downLoadImagesDir = Path.Combine(_initialDir, @"DLoadImages");
            _diagnDir = Path.Combine(_initialDir, @"Diagnosys");
            _configPath = Path.Combine(_initialDir, @"SYSTEM/config.ini");
            _sensorConfigPath = Path.Combine(_initialDir, @"SYSTEM/sensorconfig.ini");
            _rescueInsp = Path.Combine(_initialDir, @"Projects/ORRescueInspection.svs");
            _OR_collaudoInsp = Path.Combine(_initialDir, @"Projects/ORRescueInspection.svs");
            _AOR_collaudoInsp = Path.Combine(_initialDir, @"Projects/AORRescueInspection.svs2");
            _ID_collaudoInsp = Path.Combine(_initialDir, @"Projects/IDRescueInspection.svs2");
            _PRO_collaudoInsp = Path.Combine(_initialDir, @"Projects/PRORescueInspection.svs2");
        }

        /// <summary>
        /// Queues a connect, argument 0, on simConnectionWorker. A true result means only that the
        /// work was queued; the outcome arrives through the worker's handlers.
        /// </summary>
        private bool ConnectToSVSSimulator()
        {
            try
            {
                // When displaySimMessage is set, the timer and the info message start before the
                // busy check, so they run even when this call returns false.
                if (this.displaySimMessage)
                {
                    this.simConnectionTimer.Start();
                    this.workerWindowMessage = this.workerWindow_message11;
                    this.DisplayMessage((int)LogMessageType.INFO_MSG, this.workerWindowMessage);
                }
                // RunWorkerAsync on a BackgroundWorker that is still busy throws
                // InvalidOperationException, so a busy worker is reported and the call gives up.
                if (this.simConnectionWorker.IsBusy)
                {
                    this.DisplayMessage((int)LogMessageType.ERROR_MSG, this.workerWindow_message32);
                    LogUtilities.PrintLogMessage("Connect To SVS Simulator: simConnectionWorker is Busy. ");
                    return false;
                }
                this.simConnectionWorker.RunWorkerAsync(0);
                return true;
            }
            catch (Exception exception)
            {
                LogUtilities.PrintLogMessage(exception);
                return false;
            }
        }

        /// <summary>
        /// Queues a disconnect, argument 1, only while simCommManager reports a connection. When no
        /// connection is open, nothing is queued and the result is still true.
        /// </summary>
        private bool DisconnectFromSVSSimulator()
        {
            try
            {
                if (this.simCommManager.IsConnected)
                {
                    if (this.simConnectionWorker.IsBusy)
                    {
                        this.DisplayMessage((int)LogMessageType.ERROR_MSG, this.workerWindow_message32);
                        LogUtilities.PrintLogMessage("Disconnect From SVS Simulator: simConnectionWorker is Busy. ");
                        return false;
                    }
                    this.simConnectionWorker.RunWorkerAsync(1);
                }
                return true;
            }
            catch (Exception exception)
            {
                LogUtilities.PrintLogMessage(exception);
                return false;
            }
        }

        /// <summary>
        /// Puts a new connectionWorker, wired as the designer wires it, in place of a busy one.
        /// </summary>
        private void ReplaceConnectionWorker()
        {
            // The caller has already asked the old worker to cancel. The new worker gets the same
            // progress and cancellation settings and the same three handlers, so results of later
            // RunWorkerAsync calls still reach connectionWorker_RunWorkerCompleted and
            // connectionWorker_ProgressChanged.
            this.connectionWorker.Dispose();
            this.connectionWorker = new BackgroundWorker();
            this.connectionWorker.WorkerReportsProgress = true;
            this.connectionWorker.WorkerSupportsCancellation = true;
            this.connectionWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.connectionWorker_RunWorkerCompleted);
            this.connectionWorker.DoWork += new DoWorkEventHandler(this.connectionWorker_DoWork);
            this.connectionWorker.ProgressChanged += new ProgressChangedEventHandler(this.connectionWorker_ProgressChanged);
        }

        /// <summary>
        /// Stores the target address and name, disables the offline and online toggles and queues a
        /// connect, argument 0, on connectionWorker. A true result means the work was started, not
        /// that the sensor is connected.
        /// </summary>
        private bool ConnectToSVS(string svsIP)
        {
            LogUtilities.PrintLogMessage("Connect to SVS: " + svsIP);
            this._currentSVSIP = svsIP;

            // The name is taken from the discovery panel's current selection, not derived from
            // svsIP.
            this._currentSVSName = this.discoveryPanel.currentName;
            try
            {
                this.stepsPanel1.OffLineEnabled = false;
                this.stepsPanel1.OnLineEnabled = false;
                // RunWorkerAsync would throw on a busy worker, so a busy one is cancelled and
                // swapped for a new one. After that the steps are the same as in the path below.
                if (this.connectionWorker.IsBusy)
                {
                    LogUtilities.PrintLogMessage("Connect To SVS: connectionWorker is Busy. ");
                    this.connectionWorker.CancelAsync();
                    this.ReplaceConnectionWorker();
                    this.connectionTimer.Start();
                    Console.WriteLine("CONNECTION TIMER: start");
                    // The progress text shows the address and _currentSVSMask; the mask is not set
                    // in this method.
                    this.workerWindowMessage = this.workerWindow_message12 + "\n" + this.workerWindow_message28 + " " + this._currentSVSIP + "\n" + this.workerWindow_message13 + " " + this._currentSVSMask;
                    this.DisplayMessage((int)LogMessageType.INFO_MSG, this.workerWindowMessage, false);
                    this.connectionWorker.RunWorkerAsync(0);
                    return true;
                }
                this.connectionTimer.Start();
                Console.WriteLine("CONNECTION TIMER: start");
                this.workerWindowMessage = this.workerWindow_message12 + "\n" + this.workerWindow_message28 + " " + this._currentSVSIP + "\n" + this.workerWindow_message13 + " " + this._currentSVSMask;
                this.DisplayMessage((int)LogMessageType.INFO_MSG, this.workerWindowMessage, false);
                this.connectionWorker.RunWorkerAsync(0);
                return true;
            }
            catch (Exception exception)
            {
                LogUtilities.PrintLogMessage(exception);
                return false;
            }
        }

        /// <summary>
        /// Queues a disconnect, argument 1, only while svsConnManager reports a connection. It
        /// returns true when not connected, and false only if a step throws.
        /// </summary>
        private bool DisconnectFromSVS()
        {
            LogUtilities.PrintLogMessage("Disconnect from SVS");
            try
            {
                if (this.svsConnManager.IsConnected)
                {
                    // These four fields are set to fixed values before the disconnect; the
                    // overload below leaves them unchanged.
                    this._headerString = "\x0002";
                    this._terminatorString = "\r\n";
                    this._okResString = true;
                    this._lenghtResString = true;
                    // Pending diagnostics, settings and connect work is cancelled before the
                    // disconnect is queued. A busy connectionWorker is replaced by a new one so
                    // that RunWorkerAsync(1) below can run.
                    if ((this._state == 2) || this.diagnosticWorker.IsBusy)
                    {
                        LogUtilities.PrintLogMessage("Disconnect From SVS: diagnosticWorker is Busy. ");
                        this.diagnosticWorker.CancelAsync();
                    }
                    if (this.settingsWorker.IsBusy)
                    {
                        LogUtilities.PrintLogMessage("Disconnect From SVS: SettingsWorker busy. \nPrevious work: " + SensorSettingsWindow.GetWork(this.settingsWorkerWork));
                        this.settingsWorker.CancelAsync();
                    }
                    if (this.connectionWorker.IsBusy)
                    {
                        LogUtilities.PrintLogMessage("Disconnect From SVS: connectionWorker is Busy. ");
                        this.connectionWorker.CancelAsync();
                        this.ReplaceConnectionWorker();
                    }
                    // Live acquisition is stopped before the disconnect message and the worker
                    // run.
                    if (this._live)
                    {
                        this.StopLive();
                    }
                    this.connectionTimer.Start();
                    this.workerWindowMessage = this.workerWindow_message14;
                    this.DisplayMessage((int)LogMessageType.INFO_MSG, this.workerWindowMessage);
                    this.connectionWorker.RunWorkerAsync(1);
                }
                return true;
            }
            catch (Exception exception)
            {
                LogUtilities.PrintLogMessage(exception);
                return false;
            }
        }

        /// <summary>
        /// Runs the same cancel, replace and queue sequence as the overload without parameters, but
        /// does not reset the header, terminator and result fields. With showPreviousmessages true,
        /// the text already in workerWindow stays above the disconnect message.
        /// </summary>
        private bool DisconnectFromSVS(bool showPreviousmessages)
        {
            Console.WriteLine("DISCONNECT");
            LogUtilities.PrintLogMessage("Disconnect from SVS");
            try
            {
                if (this.svsConnManager.IsConnected)
                {
                    if ((this._state == 2) || this.diagnosticWorker.IsBusy)
                    {
                        LogUtilities.PrintLogMessage("Disconnect From SVS: diagnosticWorker is Busy. ");
                        this.diagnosticWorker.CancelAsync();
                    }
                    if (this.settingsWorker.IsBusy)
                    {
                        LogUtilities.PrintLogMessage("Disconnect From SVS: SettingsWorker busy. \nPrevious work: " + SensorSettingsWindow.GetWork(this.settingsWorkerWork));
                        this.settingsWorker.CancelAsync();
                    }
                    if (this.connectionWorker.IsBusy)
                    {
                        LogUtilities.PrintLogMessage("DisconnectFromSVS: connectionWorker is Busy. ");
                        this.connectionWorker.CancelAsync();
                        this.ReplaceConnectionWorker();
                    }
                    if (this._live)
                    {
                        this.StopLive();
                    }
                    this.connectionTimer.Start();
                    if (showPreviousmessages)
                    {
                        this.workerWindowMessage = this.workerWindow.Message + "\n\n" + this.workerWindow_message14;
                    }
                    else
                    {
                        this.workerWindowMessage = this.workerWindow_message14;
                    }
                    this.DisplayMessage((int)LogMessageType.INFO_MSG, this.workerWindowMessage);
                    this.connectionWorker.RunWorkerAsync(1);
                }
                return true;
            }
            catch (Exception exception)
            {
                LogUtilities.PrintLogMessage(exception);
                return false;
            }
        }

        /// <summary>
        /// Brings the UI back to an offline state after the sensor connection is lost;
        /// SVSStatusChanged calls it for a type 5 event. Called off the UI thread, it runs itself
        /// again through Invoke.
        /// </summary>
        private void UpdateAfterCrash()
        {
            if (this.InvokeRequired)
            {
                UpdateAfterCrashCallBack method = new UpdateAfterCrashCallBack(this.UpdateAfterCrash);
                this.Invoke(method);
            }
            else
            {
                LogUtilities.PrintLogMessage("Update after crash");
                // The live timer is stopped and the count of live rounds is cleared.
                if (this.liveTimer.Enabled)
                {
                    this.liveTimer.Stop();
                    Console.WriteLine("UPDATE AFTER CRASH: LIVETIMER STOP " + this._nTimesLive);
                }
                this._nTimesLive = 0;
                // A diagnostic run that has not started is dropped, and its Run button becomes
                // usable again.
                if (this.diagnosticPending)
                {
                    this.diagnosticPending = false;
                    this.diagnosticPanel.RunButtonEnabled = true;
                }
                // In state 2, any running diagnostic worker is cancelled with its Run button
                // disabled. The open and film strip buttons are then enabled to match the strip's
                // shift flags, and the image panel is selected again.
                if (this._state == 2)
                {
                    if (this.diagnosticWorker.IsBusy)
                    {
                        this.diagnosticPanel.RunButtonEnabled = false;
                        this.diagnosticWorker.CancelAsync();
                    }
                    if (this.fastDiagnosticWorker.IsBusy)
                    {
                        this.diagnosticPanel.RunButtonEnabled = false;
                        this.fastDiagnosticWorker.CancelAsync();
                    }
                    this.openToolStripButton.Enabled = true;
                    this.openToolStripMenuItem.Enabled = true;
                    this.FSUpToolStripButton.Enabled = this.filmStripContainer1.FilmStrip.ShiftBEnabled;
                    this.FSDownToolStripButton.Enabled = this.filmStripContainer1.FilmStrip.ShiftFEnabled;
                    this.filmStripContainer1.ButtonBackEnabled = this.filmStripContainer1.FilmStrip.ShiftBEnabled;
                    this.filmStripContainer1.ButtonFwEnabled = this.filmStripContainer1.FilmStrip.ShiftFEnabled;
                    if (this._activePanel != 0)
                    {
                        this.SetButtonSelected(this.ipButton, this.toolContainer1);
                    }
                }
                if (this._live)
                {
                    this.StopLive();
                }
                // State 0 is written before the status label and runPanel2.State are updated from
                // it.
                this._state = 0;
                this.status_sensor_message = " Sensor [" + this.svsName + " - " + this._currentSVSIP + "]";
                this.UpdateStatus(this.fwVersionLabel, this.status_sensor_disconnect + this.status_sensor_message);
                // An open settings window is disposed, and the menus, toolbar and step 1 that it
                // had disabled are enabled again; any pending task change is dropped.
                if ((this.sensorSettingsWindow != null) && this.sensorSettingsWindow.Visible)
                {
                    this.sensorSettingsWindow.Dispose();
                    this._newTaskPending = -1;
                    this.menuStrip1.Enabled = true;
                    this.toolStrip1.Enabled = true;
                    this.stepsPanel1.SetStepEnabled(1, true);
                }
                if (this.settingsWorker.IsBusy)
                {
                    LogUtilities.PrintLogMessage("Update After Crash: SettingsWorker busy. \nPrevious work: " + SensorSettingsWindow.GetWork(this.settingsWorkerWork));
                    this.settingsWorker.CancelAsync();
                }
                // The same clean-up applies to the other settings window.
                if ((this.talronorSettingsWindow != null) && this.talronorSettingsWindow.Visible)
                {
                    this.talronorSettingsWindow.Dispose();
                    this._newTaskPending = -1;
                    this.menuStrip1.Enabled = true;
                    this.toolStrip1.Enabled = true;
                    this.stepsPanel1.SetStepEnabled(1, true);
                }
                // With an inspection loaded, steps 2 and 3 and the Test and Settings buttons stay
                // usable offline; without one, step 3 is disabled.
                if (this._curInspection != null)
                {
                    this.stepsPanel1.TestButtonEnabled = true;
                    this.stepsPanel1.SettingsButtonEnabled = true;
                    this.stepsPanel1.SetStepEnabled(3, true);
                    if (!this.stepsPanel1.StepEnabled(2))
                    {
                        this.stepsPanel1.SetStepEnabled(2, true);
                    }
                }
                else
                {
                    this.stepsPanel1.SetStepEnabled(3, false);
                }
                this.newToolStripButton.Enabled = true;
                this.newToolStripMenuItem.Enabled = true;
                this.modelToolStripSplit.Enabled = true;
                this.stepsPanel1.SetStepEnabled(1, true);
                // Start stays disabled while offline, and the offline toggle is checked.
                this.stepsPanel1.StartButtonEnabled = false;
                this.SetEnableStatistics(false);
                this.stepsPanel1.TaskBoxEnabled = true;
                this.stepsPanel1.OffLineChecked = true;
                this.stepsPanel1.OnLineChecked = false;
                // The connect menu items read "connect" again, and items that need a live sensor,
                // such as settings, factory reset and download, are disabled.
                this.connectToolStripMenuItem.Text = this.connectMenuItem_connect;
                this.connectToolStripMenuItem1.Text = this.connectMenuItem_connect;
                this.connectToolStripMenuItem.Enabled = true;
                this.connectToolStripMenuItem1.Enabled = true;
                this.findToolStripMenuItem1.Enabled = true;
                this.findToolStripMenuItem.Enabled = true;
                this.settingsToolStripMenuItem.Enabled = false;
                this.factoryResetToolStripMenuItem.Enabled = false;
                this.FSUpToolStripButton.Enabled = this.filmStripContainer1.FilmStrip.ShiftBEnabled;
                this.FSDownToolStripButton.Enabled = this.filmStripContainer1.FilmStrip.ShiftFEnabled;
                this.saveOnSVSToolStripMenuItem.Enabled = false;
                this.factoryResetToolStripMenuItem.Enabled = false;
                this.downloadAllInspectionsToPCToolStripMenuItem.Enabled = false;
                this.downloadAllInspectionsToPCToolStripMenuItem1.Enabled = false;
                this.livePanel2.Enabled = true;
                this.livePanel2.TriggerIndexEnabled = false;
                this.livePanel2.TriggerDelayEnabled = false;
                this.livePanel2.ResolutionIndexEnabled = false;
                this.livePanel2.SetTriggerSoftwareEnabled(true);
                this.refImageSetupPanel.TriggerIndexEnabled = true;
                // Only trigger modes 1 and 2 enable trigger delay and duration on the reference
                // image panel; mode 0 or any mode above 2, such as 3, disables both.
                if ((this._currentTriggerMode == 0) || (this._currentTriggerMode > 2))
                {
                    this.refImageSetupPanel.TriggerDelayEnabled = false;
                    this.refImageSetupPanel.TriggerDurationEnabled = false;
                }
                else
                {
                    this.refImageSetupPanel.TriggerDelayEnabled = true;
                    this.refImageSetupPanel.TriggerDurationEnabled = true;
                }
                this.runPanel2.State = this._state;
                this._imagePanelEnabled = true;
                this.SetEnableStatistics(false);
                this.SetConsoleEnabled(false);
                if (this._activePanel != 0)
                {
                    this.SetButtonSelected(this.ipButton, this.toolContainer1);
                }
                // Only in step 1 with a task chosen does the reference image setup panel come
                // back, together with its help file.
                switch (this._step)
                {
                    case 1:
                        if (this._currentTask != -1)
                        {
                            this.AdjustControlPanel(this.refImageSetupPanel);
                            this.AdjustHelpFile();
                        }
                        break;
                }
                this.RESCUE_FW = false;
            }
        }

        /// <summary>
        /// Writes a message to a status bar label, through Invoke when called off the UI thread. A
        /// non-empty message gets a left border, and an empty one gets none, so a blank label shows
        /// no separator.
        /// </summary>
        private void UpdateStatus(ToolStripStatusLabel label, string statusMessage)
        {
            if (this.InvokeRequired)
            {
                UpdateStatuscallBack method = new UpdateStatuscallBack(this.UpdateStatus);
                this.Invoke(method, new object[] { label, statusMessage });
            }
            else
            {
                if (statusMessage.Length > 0)
                {
                    label.BorderSides = ToolStripStatusLabelBorderSides.Left;
                }
                else
                {
                    label.BorderSides = ToolStripStatusLabelBorderSides.None;
                }
                label.Text = statusMessage;
            }
        }

        /// <summary>
        /// Handles sensor events by type: 0 is a new frame, 2 a live acquisition timeout and 5 a
        /// lost connection; other types are ignored.
        /// </summary>
        private void SVSStatusChanged(object sender, SVSEventArgs evt)
        {
            int type = evt.type;
            switch (type)
            {
                case 0:
                    try
                    {
                        this._frameCounter = this.svsConnManager.ImageCounter;
                        this.absoluteFrameCounter++;
                        // In step 3 with Updating set, the counters still advance but nothing is
                        // shown.
                        if ((this._step != 3) || !this.Updating)
                        {
                            // Frames per second is absoluteFrameCounter divided by
                            // frameRateCounter, and the text is cut to four characters; for
                            // example 150 / 12 gives "12.5", and 7.123456 becomes "7.12". A
                            // frameRateCounter of 0 skips the rate and frame labels.
                            if (this.frameRateCounter != 0)
                            {
                                string str = (((float)this.absoluteFrameCounter) / ((float)this.frameRateCounter)).ToString();
                                if (str.Length > 4)
                                {
                                    str = str.Substring(0, 4);
                                }
                                this.status_frameRate_message = " " + str + " fps";
                                this.UpdateStatus(this.frameRateLabel, this.status_frameRate + this.status_frameRate_message);
                                this.UpdateStatus(this.frameNbrLabel, "FRAME N: " + this.absoluteFrameCounter);
                            }
                            // With the focusing tool on in step 1, valueArray[1] is used as a raw
                            // frame for the diagram. Otherwise valueArray[0] is turned into a file
                            // path and loaded as a one-image batch.
                            if (this.focusingToolVisible && (this._step == 1))
                            {
                                this.SetDiagram((BitmapUtilities.SVSFrame)evt.valueArray[1]);
                            }
                            else
                            {
                                string[] images = new string[] { Convert.ToString(evt.valueArray[0]) };
                                this.LoadImages(images);
                            }
                        }
                        return;
                    }
                    catch (Exception exception)
                    {
                        if (this._live)
                        {
                            this.StopLive();
                        }
                        this.stepsPanel1.TestButtonEnabled = true;
                        this.stepsPanel1.SettingsButtonEnabled = true;
                        if (this.RunEnabled())
                        {
                            this.stepsPanel1.StartButtonEnabled = true;
                        }
                        LogUtilities.PrintLogMessage("Eccezione durante caricamento immagine: ");
                        LogUtilities.PrintLogMessage(exception);
                        return;
                    }

                // After the timeout is handled, the handler's thread waits 500 ms. The error
                // message is shown only if the sensor is still connected; if the connection has
                // dropped by then, the method returns without a message.
                case 2:
                    this.ManageLiveTimeout();
                    Thread.Sleep(500);
                    if (!this.svsConnManager.IsConnected)
                    {
                        return;
                    }
                    {
                        string workerWindowMessage = this.workerWindow_message25;
                        this.DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindowMessage);
                    }
                    LogUtilities.PrintLogMessage("Scattato timer di acquisizione immagini: fermato live");
                    return;

                // A lost connection is reported with the sensor address before the UI is reset
                // offline.
                case 5:
                    this.workerWindowMessage = this.workerWindow_message15 + " " + this._currentSVSIP;
                    this.DisplayMessage((int)LogMessageType.INFO_MSG, this.workerWindowMessage);
                    this.UpdateAfterCrash();
                    return;
            }
        }

        /// <summary>
        /// On a type 0 event, unless the simulator connection is being closed, starts the simulator
        /// program and then connects to it. displaySimMessage is set so that ConnectToSVSSimulator
        /// shows its progress message and timer.
        /// </summary>
        private void SVSSimStatusChanged(object sender, SVSEventArgs evt)
        {
            int type = evt.type;
            if ((type == 0) && !this.ClosingConnectionWithSimulator)
            {
                ProcessStartInfo info;
                this.displaySimMessage = true;
                info = new ProcessStartInfo();
                info.FileName = this._simulatorName;
                // With _debugMODE at 0 the simulator runs with no window and without the shell;
                // other modes keep the default start settings.
                if (this._debugMODE == 0)
                {
                    info.CreateNoWindow = true;
                    info.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                    info.UseShellExecute = false;
                    info.ErrorDialog = true;
                }
                try
                {
                    // EnableRaisingEvents must be true for the Exited handler to fire when the
                    // simulator process ends.
                    this.SVSsimulator = Process.Start(info);
                    this.SVSsimulator.EnableRaisingEvents = true;
                    this.SVSsimulator.Exited += new EventHandler(this.SVSsimulator_Exited);
                }
                catch (Exception exception)
                {
                    LogUtilities.PrintLogMessage(exception);
                }
                // Waits one second on the calling thread for the simulator to come up, then
                // connects even if the process failed to start.
                Thread.Sleep(0x3e8);
                this.ConnectToSVSSimulator();
                // Outside step 1 the UI moves to step 2 right after the connect is queued.
                if (this._step != 1)
                {
                    this.ChangeStep(2);
                }
            }
        }

        /// <summary>
        /// Sets the form cursor, through Invoke when called off the UI thread.
        /// </summary>
        private void SetCursor(Cursor cursor)
        {
            if (this.InvokeRequired)
            {
                SetCursorCallBack method = new SetCursorCallBack(this.SetCursor);
                this.Invoke(method, new object[] { cursor });
            }
            else
            {
                this.Cursor = cursor;
            }
        }

        /// <summary>
        /// Only 8-bit indexed images pass; LoadImages drops any other format and reports it.
        /// </summary>
        private bool CheckImageFormat(Image img)
        {
            return img.PixelFormat.Equals(PixelFormat.Format8bppIndexed);
        }

        /// <summary>
        /// Return codes: 0 means accepted, 1 means getResolutionFromImage gave -1, 2 means a
        /// non-zero resolution while _currentModelType is 0, and 3 means the resolution differs
        /// from _currentResolution. The first image after a reset adopts its own resolution through
        /// AdjustResolution, which clears _firstImg, so later images must match it. For example, a
        /// first image at code 1 sets 320x240, and a later code 0 image returns 3.
        /// </summary>
        private int CheckImageResolution(Image img)
        {
            int resolutionFromImage = this.getResolutionFromImage(img);
            if (resolutionFromImage == -1)
            {
                return 1;
            }
            if ((resolutionFromImage != 0) && (this._currentModelType == 0))
            {
                return 2;
            }
            if (this._firstImg)
            {
                this.AdjustResolution(resolutionFromImage);
                return 0;
            }
            if (resolutionFromImage != this._currentResolution)
            {
                return 3;
            }
            return 0;
        }

        /// <summary>
        /// Loads image files into the film strip, through Invoke when called off the UI thread. An
        /// image is added only when it is 8-bit indexed and its resolution check returns 0.
        /// </summary>
        private void LoadImages(string[] images)
        {
            if (this.InvokeRequired)
            {
                LoadImagesCallBack method = new LoadImagesCallBack(this.LoadImages);
                this.Invoke(method, new object[] { images });
            }
            else
            {
                // _loading is set for batches of more than one file and cleared once the
                // second-to-last file has been handled; a single-file load leaves it as it was.
                if (images.Length > 1)
                {
                    this._loading = true;
                }
                bool flag2 = true;
                int num = 0;
                for (int i = 0; i < images.Length; i++)
                {
                    // Each file is read fully into memory before decoding, so the file itself is
                    // not held open by the Image.
                    Image image = Image.FromStream(new MemoryStream(System.IO.File.ReadAllBytes(images[i])));
                    num = CheckImageResolution(image);
                    bool flag = CheckImageFormat(image);
                    if (flag && (num == 0))
                    {
                        this.filmStripContainer1.FilmStrip.LoadImage(image);
                    }
                    else if (!flag)
                    {
                        flag2 = false;
                    }
                    if (i == (images.Length - 2))
                    {
                        this._loading = false;
                    }
                }
                // A format error is reported once for the whole batch. The resolution message
                // comes only from the check result of the last file.
                string workerWindowMessage2 = "";
                if (!flag2)
                {
                    workerWindowMessage2 = this.workerWindow_message62;
                    this.DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindowMessage2);
                }
                switch (num)
                {
                    case 1:
                        workerWindowMessage2 = this.workerWindow_message63;
                        this.DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindowMessage2);
                        break;

                    case 2:
                        workerWindowMessage2 = this.workerWindow_message64;
                        this.DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindowMessage2);
                        break;

                    case 3:
                        workerWindowMessage2 = this.workerWindow_message65;
                        this.DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindowMessage2);
                        break;
                }
            }
        }

        /// <summary>
        /// Reads a bitmap file into bmp as a copy that does not depend on the file. On IOException
        /// the stream is closed and false is returned with bmp null; other exceptions reach the
        /// caller.
        /// </summary>
        private bool LoadBitmap(out Bitmap bmp, string fileName)
        {
            bmp = null;
            Bitmap bitmap = null;
            Stream additionalStreamForSaving = null;
            try
            {
                // FileShare.ReadWrite allows the file to be read while another process has it open
                // for writing; the stream uses a 256-byte buffer and synchronous reads.
                additionalStreamForSaving = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 0x100, false);
                bitmap = new Bitmap(additionalStreamForSaving);
                // A Bitmap built from a stream needs that stream for its whole lifetime, so a copy
                // is made before the original bitmap and the file stream are released.
                this.CopyBitmap(out bmp, bitmap);
                bitmap.Dispose();
                additionalStreamForSaving.Close();
                // Only the first image after a reset sets the working resolution.
                if (this._firstImg)
                {
                    this.ManageResolution(bmp);
                }
            }
            catch (IOException exception)
            {
                LogUtilities.PrintLogMessage(exception);
                if (additionalStreamForSaving != null)
                {
                    additionalStreamForSaving.Close();
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets the working resolution from an image, through Invoke when called off the UI thread.
        /// A result of -1 is ignored, and the current size stays.
        /// </summary>
        private void ManageResolution(Bitmap img)
        {
            if (this.InvokeRequired)
            {
                ManageResolutionCallBack method = new ManageResolutionCallBack(this.ManageResolution);
                this.Invoke(method, new object[] { img });
            }
            else
            {
                int resolutionFromImage = this.getResolutionFromImage(img);
                if (resolutionFromImage != -1)
                {
                    this.AdjustResolution(resolutionFromImage);
                }
            }
        }

        /// <summary>
        /// Codes 0, 1 and 2 give 640x480, 320x240 and 160x120; any other code falls back to
        /// 640x480, while _currentResolution keeps the raw code. Both frames get that size at 1
        /// byte per pixel, so SizeImg is width times height, for example 160 * 120 = 19200.
        /// </summary>
        private void AdjustResolution(int resolution)
        {
            this._currentResolution = resolution;
            switch (resolution)
            {
                case 0:
                    this._curWidth = 640;
                    this._curHeight = 480;
                    break;

                case 1:
                    this._curWidth = 320;
                    this._curHeight = 240;
                    break;

                case 2:
                    this._curWidth = 160;
                    this._curHeight = 120;
                    break;

                default:
                    this._curWidth = 640;
                    this._curHeight = 480;
                    break;
            }
            this._firstImg = false;
            this._imageFrame.FrameWidth = (uint)this._curWidth;
            this._imageFrame.FrameHeight = (uint)this._curHeight;
            this._imageFrame.SizeImg = this._curWidth * this._curHeight;
            this._imageFrame.FrameBPP = 1;
            this._refImageFrame.FrameWidth = (uint)this._curWidth;
            this._refImageFrame.FrameHeight = (uint)this._curHeight;
            this._refImageFrame.SizeImg = this._imageFrame.SizeImg;
            this._refImageFrame.FrameBPP = 1;
            // The inspection's CMOS parameters are read, their frame resolution is changed and the
            // whole value is assigned back, so the inspection matches the image and its other CMOS
            // fields keep their values.
            if (this._curInspection != null)
            {
                InspCmosParams inspectionCmosParams = this._curInspection.InspectionCmosParams;
                inspectionCmosParams.FrameResolution = Convert.ToByte(this._currentResolution);
                this._curInspection.InspectionCmosParams = inspectionCmosParams;
            }
            this.AdjustZoomResolution();
        }

        /// <summary>
        /// The display factor is 1, 2 or 4 for codes 0, 1 and 2, so 320 * 2 and 160 * 4 both fill
        /// the 640-pixel width; unknown codes use 1. The factor is multiplied by
        /// m_ScaleResolution4MultiDisplay and passed with the current zoom to the tool container.
        /// </summary>
        private void AdjustZoomResolution()
        {
            float num = 1f;
            switch (this._currentResolution)
            {
                case 0:
                    num = 1f;
                    break;

                case 1:
                    num = 2f;
                    break;

                case 2:
                    num = 4f;
                    break;

                default:
                    num = 1f;
                    break;
            }
            this.toolContainer1.SetMaxDim(this._curWidth, this._curHeight);
            this.toolContainer1.zoomScaleWithDiffResolution(this._zoomValue, num * this.m_ScaleResolution4MultiDisplay);
        }

        /// <summary>
        /// Makes a copy by saving bmpIn as BMP into a memory stream and decoding it again; the new
        /// bitmap reads from that stream, which stays open. A null input gives a null output.
        /// </summary>
        private void CopyBitmap(out Bitmap bmpOut, Bitmap bmpIn)
        {
            if (bmpIn == null)
            {
                bmpOut = null;
            }
            else
            {
                Stream additionalStreamForSaving = new MemoryStream();
                if (additionalStreamForSaving != null)
                {
                    bmpIn.Save(additionalStreamForSaving, ImageFormat.Bmp);
                    bmpOut = new Bitmap(additionalStreamForSaving);
                }
                else
                {
                    bmpOut = null;
                }
            }
        }

        /// <summary>
        /// Draws one row of the frame, starting at half its pixel count and spanning one frame
        /// width, and labels it with the row's spread. For a 640x480 frame that is pixels 153600 to
        /// 154240, the start of row 240. Called off the UI thread, it runs itself again through
        /// Invoke.
        /// </summary>
        private void SetDiagram(BitmapUtilities.SVSFrame imageFrame)
        {
            if (this.InvokeRequired)
            {
                SetDiagramCallBack method = new SetDiagramCallBack(this.SetDiagram);
                this.Invoke(method, new object[] { imageFrame });
            }
            else
            {
                int x = Convert.ToInt32((imageFrame.FrameWidth * imageFrame.FrameHeight) / 2);
                int x2 = Convert.ToInt32(((imageFrame.FrameWidth * imageFrame.FrameHeight) / 2) + imageFrame.FrameWidth);
                this.toolContainer1.DrawDiagram(imageFrame.FramePixel, x, x2, "SD 2: " + string.Format("{0:0.0}", GetSD(imageFrame.FramePixel, x, x2)));
            }
        }

        /// <summary>
        /// Computes the spread of buffer[x1] to buffer[x2 - 1], dividing both sums by (x2 - x1 + 1)
        /// with long integer division, so the mean and variance are truncated before Math.Sqrt.
        /// Example: bytes 10, 20, 30 with x1 0 and x2 3 give sum 60, mean 60 / 4 = 15, squares 25 +
        /// 25 + 225 = 275, 275 / 4 = 68, and a result of about 8.25.
        /// </summary>
        private double GetSD(byte[] buffer, int x1, int x2)
        {
            long num = 0L;
            long num2 = 0L;
            long num3 = 0L;
            for (int i = x1; i < x2; i++)
            {
                num += buffer[i];
            }
            num3 = num / ((long)((x2 - x1) + 1));
            for (int j = x1; j < x2; j++)
            {
                num2 += ((buffer[j] - num3) * (buffer[j] - num3));
            }
            return Math.Sqrt((double)(num2 / ((long)((x2 - x1) + 1))));
        }

        /// <summary>
        /// Root mean square of the steps between neighbouring bytes, buffer[i] - buffer[i + 1], for
        /// i from x1 to x2 - 1, so buffer[x2] is read too. Example: 10, 20, 40 with x1 0 and x2 2
        /// give 100 + 400 = 500, then 500 / 2 = 250 and the square root 15.81, which
        /// Convert.ToInt32 rounds to 16.
        /// </summary>
        private int GetEnergy(byte[] buffer, int x1, int x2)
        {
            long num = 0L;
            long num2 = 0L;
            for (int i = x1; i < x2; i++)
            {
                num2 = buffer[i] - buffer[i + 1];
                num += num2 * num2;
            }
            return Convert.ToInt32(Math.Sqrt((double)num / (double)(x2 - x1)));
        }

        /// <summary>
        /// Turns the focusing tool on or off, both in the form and in svsConnManager;
        /// SVSStatusChanged reads the form flag to send step 1 frames to SetDiagram instead of the
        /// film strip. Turning it on clears the canvas behind a black background, and turning it
        /// off clears the canvas and the image.
        /// </summary>
        private void focusingToolBtn_CheckedChanged(object sender, EventArgs e)
        {
            if (this.focusingToolBtn.Checked)
            {
                this.toolContainer1.ClearCanvas();
                Image image = Resources.schermata_nera;
                this.toolContainer1.BackgroundImage = image;
                this.focusingToolVisible = true;
                this.svsConnManager.FocusingToolVisible = true;
            }
            else
            {
                this.toolContainer1.ClearCanvas();
                this.SetImage(null);
                this.focusingToolVisible = false;
                this.svsConnManager.FocusingToolVisible = false;
            }
        }
    }
}
