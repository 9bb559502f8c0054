/*
 * Shows camera images, shuts the form down, sets the menu mode, handles connect commands and the
 * IP change worker, and fills the sensor settings window. SetImage moves itself to the UI thread
 * and sets the image to 96 dpi. It shows a clone on the tool container and, outside state 2,
 * writes the frame to disk and refreshes inspection results. OnClosing may ask the user to save
 * before closeForm1 stops the workers, live view and both connections, writes the configuration
 * and kills the simulator. The IP window puts the new IP, mask and name into shared fields, which
 * commandWorker_DoWork or the discovery worker use and commandWorker_RunWorkerCompleted clears on
 * failure. initSettingsWindow copies sensor state from svsConnManager into the settings window
 * before it is shown.
 */
namespace LayoutEFbis
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.IO;
    using System.IO.Compression;
    using System.Windows;
    using System.Windows.Forms;
    using ColorProgressBar;

    public partial class Form1 : Form
    {
        #region Set immagini
        /// <summary>
        /// Shows a new image, or the built-in background when image is null. It can be called from
        /// any thread: off the UI thread it calls itself again through Invoke, which is
        /// synchronous. The caller therefore waits until the display, the file save and the result
        /// refresh are all finished.
        /// </summary>
        private void SetImage(System.Drawing.Image image)
        {
            if (this.InvokeRequired)
            {
                SetImageCallBack d = new SetImageCallBack(SetImage);
                this.Invoke(d, new object[] { image });
            }
            else
            {
                // _curImage is the same object as image, so the in-place resolution change below
                // also applies to _curImage.
                _curImage = image;
                if (image != null)
                {
                    if (toolContainer1.BackgroundimageLayout != VisionToolLibrary5.BackGroundImageLayout.NORMAL)
                        toolContainer1.BackgroundimageLayout = VisionToolLibrary5.BackGroundImageLayout.NORMAL;

                    // Only the dpi metadata changes and pixels are not resampled. A 640x480 image
                    // at 72 dpi keeps 640x480 pixels, but GDI+ now draws it at the same size as a
                    // 96 dpi image.
                    if (image.HorizontalResolution != 96 || image.VerticalResolution != 96)
                    {
                        Bitmap bm = (Bitmap)image;
                        bm.SetResolution(96, 96);
                        image = bm;
                    }

                    // The container gets a clone, so it holds its own copy and later saves or
                    // disposal of image do not change what is displayed.
                    toolContainer1.BackgroundImage = (Image)image.Clone();
                    // Zoom is applied again after the background changes, so the view scales to
                    // the new image.
                    AdjustZoomResolution();

                    // ROIs that were hidden are shown again with the new image, except at step 1.
                    if((_invisibleROI) && (_step != 1))
                        SetROIVisible(true);

                    // Conitnuo
                    if (_state != 2) // ok in tutti i casi tranne che nel caso siamo in Test mode e viene scattata una foto
                    {
                        // The image is written to _curImageName and the frame is then built from
                        // that file, so _imageFrame matches the file just written.
                        image.Save(_curImageName);
                        _imageFrame = BitmapUtilities.FileBmpToFrame(_curImageName);

                        // While teaching, the same image also becomes the reference image. The
                        // panels drop their reference first, then the old bitmap is disposed, the
                        // file is overwritten and the bitmap is loaded again.
                        if (Teaching)
                        {
                            // The panels let go of the old reference before it is disposed a few
                            // lines below.
                            runPanel2.ReferenceImage = null;
                            diagnosticPanel.ReferenceImage = null;

                            if (_refImage != null)
                                _refImage.Dispose();

                            image.Save(_curRefImageName);

                            // The reference pixels are a cloned array, so later changes to the
                            // pixels of _imageFrame do not change the reference frame.
                            _refImageFrame.FramePixel = (byte[])_imageFrame.FramePixel.Clone();
                            Bitmap temp = null;
                            // The reference bitmap is loaded from the saved file rather than
                            // reusing image, so _refImage is not the object that was just
                            // displayed.
                            LoadBitmap(out temp, _curRefImageName);

                            _refImage = temp;
                        }

                        // Results are recomputed only when an inspection exists and holds tools,
                        // the step is not 1, nothing is loading and the simulator link is
                        // connected.
                        if (_curInspection != null)
                            if ((_step != 1) && (!_loading) && (_curInspection.InspectionToolsPool.Count != 0) && (simCommManager.IsConnected))
                                UpdateInspectionResults();
                    }

                }
                else
                {
                    // With no image, the background resource is set to 96 dpi and cloned onto the
                    // container. The container is capped at 640 by 480, and zoom is applied again
                    // with the multi-display scale.
                    System.Drawing.Image bkgrd = LayoutEFbis.Properties.Resources.svs_interfaccia;
                    if (bkgrd.HorizontalResolution != 96 || bkgrd.VerticalResolution != 96)
                    {
                        // As in the image branch, SetResolution changes the resource object
                        // itself.
                        Bitmap bm = (Bitmap)bkgrd;
                        bm.SetResolution(96, 96);
                        bkgrd = bm;
                    }
                    toolContainer1.BackgroundImage = (Image)bkgrd.Clone();
                    toolContainer1.BackgroundimageLayout = VisionToolLibrary5.BackGroundImageLayout.NORMAL;
                    toolContainer1.SetMaxDim(640, 480);
                    toolContainer1.zoomScaleWithDiffResolution(_zoomValue, m_ScaleResolution4MultiDisplay);
                }
            }
        }
        #endregion

        /// <summary>
        /// Closing is stopped only when an inspection with a reference image exists, it is not
        /// saved on the PC, and the user does not answer OK. In that case IsClosing is set back to
        /// false and e.Cancel is set, so the form stays open.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            IsClosing = true;

            if ((_curInspection != null) && (_refImage != null) && (!_savedOnPC))
            {
                questionWindow = new QuestionWindowVariableDim(culture, this);
                questionWindow.Message = questionWindow_message4;
                // A new dialog is built on each close attempt, so the save handler is attached to
                // that instance only.
                questionWindow.UserEvent += new QuestionWindowVariableDim.UserEventHandler(ManageRequestForSavingOnClosing);
                if (questionWindow.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Cleanup runs before the base method raises the Closing event.
                    closeForm1();
                    base.OnClosing(e);
                }
                else
                {
                    IsClosing = false;
                    e.Cancel = true;
                }
            }
            else
            {
                closeForm1();
                base.OnClosing(e);
            }
        }

        /// <summary>
        /// Shuts down in a fixed order: diagnostic workers in state 2, then live view, the SVS
        /// link, the simulator link, the configuration write, the simulator process and last the
        /// temporary firmware folder. Each link is closed only if it is connected. Errors from
        /// killing the simulator or deleting the folder are logged so the remaining steps still
        /// run.
        /// </summary>
        private void closeForm1()
        {
            VisionToolLibrary5.Utils.LogUtilities.PrintLogMessage("Start ON_CLOSING");
            // In state 2 the diagnostic workers are only asked to cancel, and this method does not
            // wait for them. Both saved flags are then set to true.
            if (_state == 2)
            {
                if (diagnosticWorker.IsBusy)
                {
                    VisionToolLibrary5.Utils.LogUtilities.PrintLogMessage("Close Form1: diagnosticWorker is Busy. ");
                    diagnosticWorker.CancelAsync();
                }

                if (fastDiagnosticWorker.IsBusy)
                {
                    VisionToolLibrary5.Utils.LogUtilities.PrintLogMessage("Close Form1: fastDiagnosticWorker is Busy. ");
                    fastDiagnosticWorker.CancelAsync();
                }

                _savedOnPC = true;
                _savedOnSensor = true;
            }

            if (svsConnManager.IsConnected)
            {
                // Live view is stopped before the disconnect below, so the link is not dropped
                // while it is streaming.
                svsConnManager.StopAndKillLive();
            }

            ClosingConnectionWithSimulator = true;
            if (svsConnManager.IsConnected)
            {
                svsConnManager.DisconnectFromSVS();
            }

            if (simCommManager.IsConnected)
            {
                simCommManager.Disconnect();
            }
            WriteConfig();

            try
            {
                // Any exception from Kill is logged and shutdown continues.
                SVSsimulator.Kill();
            }
            catch (System.Exception ex)
            {
                VisionToolLibrary5.Utils.LogUtilities.PrintLogMessage("ERRORE IN CHIUSURA EMULATORE: ");
                VisionToolLibrary5.Utils.LogUtilities.PrintLogMessage(ex);
            }

            try
            {
                if (Directory.Exists(_tempFWPath))
                {
                    // The recursive delete removes the folder and its contents. A file that cannot
                    // be removed throws, which is only logged.
                    Directory.Delete(_tempFWPath, true);
                }
            }
            catch (System.Exception ex)
            {
                VisionToolLibrary5.Utils.LogUtilities.PrintLogMessage(ex);
            }
            VisionToolLibrary5.Utils.LogUtilities.PrintLogMessage("End ON_CLOSING");
            VisionToolLibrary5.Utils.LogUtilities.PrintLogMessage("************* END SESSION ***********************");
            VisionToolLibrary5.Utils.LogUtilities.PrintLogMessage();
        }

        /// <summary>
        /// Applies _menuMode to the steps panel and to the current control panel: 0 is beginner, 1
        /// is advanced. It then sets the steps panel combo boxes to the tool types of the loaded
        /// inspection. Any other mode value skips the panel changes but still updates the combo
        /// boxes.
        /// </summary>
        private void AdjustMenu()
        {
            switch (_menuMode)
            {
                case 0://Beginner
                    stepsPanel1.AdvancedMode = false;

                    // AdjustControlPanel runs only when the splitter holds a ControlPanel. Other
                    // panel types are left unchanged.
                    if (splitter221.ControlPanel is VisionToolLibrary5.ControlPanel)
                    {
                        AdjustControlPanel((VisionToolLibrary5.ControlPanel)splitter221.ControlPanel);
                    }
                    break;
                case 1://Advanced
                    stepsPanel1.AdvancedMode = true;
                    if (splitter221.ControlPanel is VisionToolLibrary5.ControlPanel)
                    {
                        AdjustControlPanel((VisionToolLibrary5.ControlPanel)splitter221.ControlPanel);
                    }
                    break;
            }

            if (_curInspection != null)
            {
                //Allineamento
                if (_curInspection.HasLocator)
                {
                    // With a locator, tool 0 is read as the locator. Its type selects the locator
                    // combo entry, and the locator box is then disabled.
                    WPFResourceLibrary.Shared.ToolType locType = ((VisionToolLibrary5.LogicalTool)_curInspection.GetToolAt(0)).ToolType;
                    stepsPanel1.SetLocatorComboBoxIndex(locType);
                    stepsPanel1.LocatorBoxEnabled = false;
                }
                //ispezione
                for (int i = 0; i < _curInspection.InspectionToolsPool.Count; i++)
                {
                    // Each tool type is passed to the tool combo in pool index order, starting at
                    // index 0.
                    WPFResourceLibrary.Shared.ToolType toolType = ((VisionToolLibrary5.LogicalTool)_curInspection.GetToolAt(i)).ToolType;
                    stepsPanel1.SetToolComboBoxIndex(toolType);
                }
            }
        }

        #region Connect/Disconnect

        /// <summary>
        /// The item's caption decides the action: if it matches the connect text, ignoring case, it
        /// connects, and any other caption disconnects. From the discovery panel it opens a
        /// ConnectWindow with the current IP filled in and disables the toolbar. From any other
        /// panel it only sets the online option of the steps panel.
        /// </summary>
        private void connectToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (connectToolStripMenuItem.Text.ToUpper().Equals(connectMenuItem_connect.ToUpper()))
            {
                if (splitter221.ControlPanel != null && splitter221.ControlPanel.Equals(discoveryPanel))
                {
                    // The window is rebuilt only when it is missing or disposed, so its event
                    // handler is attached once per instance.
                    if ((connectionWindow == null) || (connectionWindow.IsDisposed))
                    {
                        connectionWindow = new ConnectWindow(culture, this);
                        connectionWindow.UserEvent += new ConnectWindow.UserEventHandler(connectionWindow_UserEvent);
                    }

                    connectionWindow.IPText = _currentSVSIP;
                    connectionWindow.Visible = true;
                    toolStrip1.Enabled = false;
                    // Show is modeless, so this method returns while the window is open and the
                    // toolbar stays disabled.
                    connectionWindow.Show();
                }
                else
                {
                    stepsPanel1.OnLineChecked = true;
                }
            }
            else
            {
                DisconnectFromSVS();
            }
        }

        private void findSVSToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // The flag is cleared before OnLineChecked is set, so anything that setter triggers
            // sees false.
            _chooseOnLineOption = false;
            stepsPanel1.OnLineChecked = true;
        }

        #endregion

        //Save on SVS
        private bool SaveInspectionOnline()
        {
            // Returns false without doing anything when not connected. When connected, live view
            // is stopped and the test, settings and, if runnable, start buttons are enabled before
            // the inspection is checked. The buttons therefore change state even when no
            // inspection exists.
            if (!svsConnManager.IsConnected)
                return false;

            if (_live)
                StopLive();

            stepsPanel1.TestButtonEnabled = true;
            stepsPanel1.SettingsButtonEnabled = true;

            if (RunEnabled())
                 stepsPanel1.StartButtonEnabled = true;

            if (_curInspection == null)
                return false;

            // If the inspection version does not match the firmware, the user is asked about
            // conversion and shown both version strings; otherwise the inspection is saved
            // directly. A result of true means a save or a prompt was started, not that the data
            // reached the sensor.
            if (!CheckInspectionVersion())
            {

                string insVersion = _curInspection.InspectionVersion.ToString();
                string fwVersion = InspManagerDLL.Versions.GetBytestreamVersionFromFwVersion(_fwVersion);
                AskForConversionBeforeSave(insVersion, fwVersion);
            }
            else
            {
                DoSaveOnSvS();
            }
            return true;
        }

        #region Callback non riadattate

        /// <summary>
        /// Builds the inspection byte stream for the firmware's bytestream version into the shared
        /// stream field. PreRunMode is forced to 1 only while the stream is built and then
        /// restored, so the inspection keeps its own mode. Runs on the UI thread through Invoke.
        /// </summary>
        private void ManageSaveInspection()
        {
            if (this.InvokeRequired)
            {
                ManageSaveInspectionCallBack d = new ManageSaveInspectionCallBack(ManageSaveInspection);
                this.Invoke(d);
            }
            else
            {
                int presPreRun = _curInspection.PreRunMode;
                _curInspection.PreRunMode = 1;
                stream = _curInspection.GetSVSInspectionAsStream(InspManagerDLL.Versions.GetBytestreamVersion(_fwVersion));
                _curInspection.PreRunMode = presPreRun;



                // Results are refreshed after the stream is built. ROIs are hidden when the step
                // is 1.
                UpdateInspectionResults();

                if (_step == 1)
                    SetROIVisible(false);
            }
        }
        #endregion

        #region WORKER WINDOWS GESTIONE
        /// <summary>
        /// Action 0 applies the IP, mask and name entered in the IP window. Action 1 cancels the
        /// command worker. Action 2 shows an info message made of the event text and a fixed
        /// suffix. The new values go into fields that commandWorker_DoWork reads on its own thread.
        /// </summary>
        private void ipWorkerWindow_UserEvent(object sender, VisionToolLibrary5.UserEventArgs se)
        {
            switch (se._action)
            {
                case 0:
                    newIP = ipWorkerWindow.IP;
                    newMask = ipWorkerWindow.Mask;
                    newName = ipWorkerWindow.SensorName;

                    // Without discovery, the change goes to the connected sensor through
                    // commandWorker with argument 0. If the worker is busy, an error is shown and
                    // the request is dropped.
                    if (!_discovery)
                    {
                        if (commandWorker.IsBusy)
                        {
                            DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message32);
                            VisionToolLibrary5.Utils.LogUtilities.PrintLogMessage("Ip Worker Window User Event: commandWorker is Busy. ");
                        }
                        else
                        {
                            commandWorker.RunWorkerAsync(0);
                        }
                    }
                    else
                    {
                        if (!discoveryWorker.IsBusy)
                        {
                            // The discovery data is split on '&', and only its first field is
                            // kept. For example "ID&oldIP&oldMask&more" becomes
                            // "ID&newIP&newMask&SENSORNAME&newName".
                            string[] temp = _currentDiscoveryData.Split('&');
                            string newData = temp[0] + "&" + newIP + "&" + newMask + "&SENSORNAME&" + newName;
                            _currentDiscoveryData = newData;

                            // The command, timer interval and data are set before the discovery
                            // worker starts, so that run carries the change request.
                            _discoveryCommand = SVSDiscoveryManager.DISCOVERY_COMMANDS.CHANGEIPCONFIG;
                            discoveryTimer.Interval = DISCOVERY_TIMER_INTERVAL;
                            discoveryTimer.Start();
                            discoveryWorker.RunWorkerAsync(_currentDiscoveryData);
                        }
                        else
                        {
                            // When discovery is busy, the request is dropped and only an empty log
                            // line is written.
                            VisionToolLibrary5.Utils.LogUtilities.PrintLogMessage("");
                        }
                    }
                    break;
                case 1:
                    // CancelAsync only sets a request. DoWork checks it after its work, so a
                    // running IP change still completes and is then reported as cancelled.
                    commandWorker.CancelAsync();
                    break;
                case 2:
                    string message = (string)se._value + workerWindow_message69;
                    DisplayMessage((int)LogMessageType.INFO_MSG, message, false);
                    break;
            }
        }

        private void noSensorFoundWindow_UserEvent(object sender, VisionToolLibrary5.UserEventArgs se)
        {
            switch (se._action)
            {
                case 0: //Retry
                    // Retry stores the mask typed in this window and connects again to the IP
                    // typed in it.
                    noSensorFoundWindow.Visible = false;
                    _currentSVSMask = noSensorFoundWindow.Mask;
                    string ip = noSensorFoundWindow.IP;
                    ConnectToSVS(ip);
                    break;
                case 1: //Abort
                    // ora la stata usciti dalla connessione ripristinando la precedene scelta offline/online
                    stepsPanel1.OffLineEnabled = true;
                    stepsPanel1.OnLineEnabled = true;
                    stepsPanel1.OffLineChecked = true;
                    stepsPanel1.OnLineChecked = false;
                    break;
            }
        }
        #endregion

        #region backgroundworker IP di fabbrica

        private void commandWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            switch (commandWorkerWork)
            {
                case 0://set ip

                    break;
                case 1://diagnostica

                    break;
                case 2://diagnostica fast

                    break;
            }
        }

        // Change network worker finished
        private void commandWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread after DoWork ends. Cancelled and Error are checked before
            // Result, because reading Result after either of them throws. A cancelled or failed IP
            // change clears the new IP, mask and name. A failed job with code 1 shows an error. A
            // completed IP change shows success when Result is 1 and an error otherwise.
            // commandWorkerWork is set to -1 on every path.
            if (e.Cancelled)
            {
                switch (commandWorkerWork)
                {
                    case 0:
                        newIP = newMask = newName = "";
                        break;
                }
            }
            else if (e.Error != null)
            {
                switch (commandWorkerWork)
                {
                    case 0:
                        newIP = newMask = newName = "";
                        break;
                    case 1:
                        DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message20);
                        break;
                }
            }
            else//Command worker finished
            {
                switch (commandWorkerWork)
                {
                    // set IP
                    case 0:
                        // Result is 1 only when both the IP step and the name step succeeded.
                        if ((int)e.Result == 1)
                            DisplayMessage((int)LogMessageType.INFO_MSG, workerWindow_message18);
                        else
                            DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message17);
                        break;
                }
            }
            //work done
            commandWorkerWork = -1;
        }

        // Change network worker
        private void commandWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Get the BackgroundWorker that raised this event.
            BackgroundWorker worker = sender as BackgroundWorker;

            // Assign the result of the computation
            // to the Result property of the DoWorkEventArgs
            // object. This is will be available to the
            // RunWorkerCompleted eventhandler.
            int temp = (int)e.Argument;

            // Runs on a worker thread. Code 0 sets commandWorkerWork so the completed handler
            // knows the job, then sends the IP and mask. The sensor is renamed only when the new
            // name differs from _currentSVSName. step2 starts as true, so an unchanged name cannot
            // fail the result.
            switch (temp)
            {
                case 0: //set IP
                    {
                        commandWorkerWork = 0;
                        Console.WriteLine("CommandWorker SETIPADDRESS: " + newIP);
                        bool step1 = svsConnManager.SetIPAddress(newIP, newMask, worker);
                        bool step2 = true;
                        if (!newName.Equals(_currentSVSName))
                        {
                            step2 = svsConnManager.SetSensorName(newName);
                        }
                        // Both calls have already run, so the non-short-circuit & only combines
                        // them: true & false gives 0, true & true gives 1.
                        e.Result = Convert.ToInt32(step1 & step2);
                    }
                    break;

            }

            // Cancellation is checked once, after the work. Setting e.Cancel makes the completed
            // handler see Cancelled and not read Result.
            if (worker.CancellationPending)
            {
                e.Cancel = true;
            }
        }
        #endregion

        /// <summary>
        /// Disposes any earlier window and builds a new one from the current connection, model,
        /// versions and debug mode. ShowDialog blocks until the window closes, and the sensor is
        /// then disconnected no matter what was done in it.
        /// </summary>
        private void ShowTALRONORWindow()
        {

            if (talronorSettingsWindow != null)
            {
                talronorSettingsWindow.Dispose();
                talronorSettingsWindow = null;
            }

            talronorSettingsWindow = new TALRONORSettingsWindow(culture, this, svsConnManager, _initialDir, _modelType, _hwVersion, _fwVersion, _debugMODE);
            talronorSettingsWindow.ShowDialog();

            DisconnectFromSVS();
        }

        /// <summary>
        /// Fills the sensor settings window from the sensor, the firmware flags and the model type
        /// before it is shown, and returns true when done. Sensor queries run only while connected;
        /// offline, the network, protocol and clock controls are disabled. A NullReferenceException
        /// anywhere is logged, the cursor is restored and false is returned. Other exception types
        /// are passed to the caller.
        /// </summary>
        private bool initSettingsWindow()
        {
            try
            {
                SetConsoleEnabled(false);

                // The window is created once and reused until it is disposed, so its event handler
                // is attached once per instance.
                if ((sensorSettingsWindow == null) || (sensorSettingsWindow.IsDisposed))
                {
                    sensorSettingsWindow = new PelraLor.SensorSettingsWindow(culture, FW_114, this);
                    sensorSettingsWindow.UserEvent += new PelraLor.SensorSettingsWindow.UserEventHandler(sensorSettingsWindow_UserEvent);
                }

                sensorSettingsWindow.SAVE_ONLY_ENABLED = false;
                sensorSettingsWindow.OPEN_ONLY_ENABLED = false;

                #region Gestione Stringa Trigger

                if (FW_130)
                {
                    // The trigger string is read only with FW_130. If the read fails, the window
                    // keeps its previous value.
                    if (svsConnManager.GetTriggerString(out _triggerString))
                    {
                        sensorSettingsWindow.TriggerString = _triggerString;
                    }
                }

                #endregion

                #region Gestione Stringa Seriali in TCP/UDP v.1.1.0

                if (FW_130)
                {
                    // dipende dalla tipologia del SensorSettingsWindow mostra/nasconde
                    // controllo sugli item contenuti in SerialParity ecc
                    // di default propone la prima scelta tra i due

                    if (_modelType == 2 || _modelType == 255) // v.1.3.0: per il modulo 255 dobbiamo permettere di cambiare la stringa di start o di stop
                    {
                        // Models 2 and 255 show the serial configuration read from the sensor.
                        // Header and terminator are copied only when GetStartStop succeeds; any
                        // other model gets empty strings and the serial controls disabled.
                        sensorSettingsWindow.SerialConfigurationEnabled = true;

                        //set dei valori
                        svsConnManager.GetSerialConfiguration(out _serialPar);
                        sensorSettingsWindow.SERIAL_PARAM = _serialPar;

                        // get parametri start e stop
                        if (svsConnManager.GetStartStop(out _headerString, out _terminatorString))
                        {
                            sensorSettingsWindow.HeaderString = _headerString;
                            sensorSettingsWindow.TerminatorString = _terminatorString;
                        }

                    }
                    else
                    {
                        // per i moduli diversi dalla Seriale disabilito anche la interfaccia
                        sensorSettingsWindow.HeaderString = "";
                        sensorSettingsWindow.TerminatorString = "";
                        sensorSettingsWindow.SerialConfigurationEnabled = false;
                    }

                    // abilitiamo o meno la tab di configurazione della comunicazione
                    if (_modelType == 0) // OFF_LINE
                    {
                        // With FW_130 only model 0 disables the communication tab; without FW_130
                        // it is disabled for every model.
                        sensorSettingsWindow.CommunicationConfigurationEnabled = false;
                    }
                    else
                    { 
                        sensorSettingsWindow.CommunicationConfigurationEnabled = true;
                    }




                }
                else
                {
                    sensorSettingsWindow.CommunicationConfigurationEnabled = false;
                }

                #endregion



                // The wait cursor set here is restored on both the success path and the exception
                // path.
                this.Cursor = Cursors.WaitCursor;
                sensorSettingsWindow.IP = _currentSVSIP;
                sensorSettingsWindow.Mask = _currentSVSMask;
                // The name is cleared before it is read, so offline or after a failed read it
                // stays empty. commandWorker_DoWork later compares the new name against this value
                // to decide whether to rename.
                _currentSVSName = "";
                // Long names are allowed unless FW_114 is set.
                sensorSettingsWindow.SetLongName(!FW_114);

                #region Gestione DHCP e Static IP

                string _staticIP;

                //MOD S_NAME
                if (svsConnManager.IsConnected)
                {
                    if (svsConnManager.GetSensorName(out _currentSVSName))
                    {
                        sensorSettingsWindow.SVSName = _currentSVSName;
                    }
                    string macAddress = svsConnManager.GetMacAddress();
                    // An empty MAC leaves the window's MAC field unchanged.
                    if (!macAddress.Equals(String.Empty))
                    {
                        sensorSettingsWindow.MAC = macAddress;
                    }
                }
                // MOD DHCP

                _staticIP = _currentSVSIP;
                sensorSettingsWindow.S_MASK = _currentSVSMask;
                // DHCP, static IP, protocol and turbo data are read only when connected and FW_114
                // is not set. Otherwise DHCP status is 0, the clock mode is NORMAL, and DHCP,
                // delete, protocol and turbo controls are disabled.
                if (!FW_114 && svsConnManager.IsConnected)
                {
                    string dhcpstatus = "";
                    // The DHCP text is compared ignoring case: ON, OFF and ERROR map to their
                    // statuses and any other text maps to unknown.
                    svsConnManager.GetDHCPStatus(out dhcpstatus);

                    // settaggio dello staccato di status del DHCP
                    if (dhcpstatus.ToUpper().Equals("ON"))
                        _dhcpStatus = (int)DHCP_STATUS.DHCP_ON;
                    else if (dhcpstatus.ToUpper().Equals("OFF"))
                        _dhcpStatus = (int)DHCP_STATUS.DHCP_OFF;
                    else if (dhcpstatus.ToUpper().Equals("ERROR"))
                        _dhcpStatus = (int)DHCP_STATUS.DHCP_ERROR;
                    else
                        _dhcpStatus = (int)DHCP_STATUS.DHCP_UNKNOWN;

                    // With DHCP off, the stored static IP should equal the connected IP. A
                    // mismatch is shown only in debug mode 1 and not on rescue firmware.
                    _staticIP = svsConnManager.GetStaticIP();
                    if ((_dhcpStatus == (int)DHCP_STATUS.DHCP_OFF) && (!_staticIP.Equals(_currentSVSIP)) && _debugMODE == 1 && RESCUE_FW == false)
                        DisplayMessage((int)LogMessageType.INFO_MSG, "ERRORE: gli IP non coincidono!");
                    sensorSettingsWindow.DELETE_ENABLED = true;

                    if (_modelType == 2 || _modelType == 255)
                    {
                        // modulo seriale
                        sensorSettingsWindow.DIG_PROTOCOL_ENABLED = false;
                    }
                    else
                    {
                        sensorSettingsWindow.DIG_PROTOCOL_ENABLED = true;
                        sensorSettingsWindow.INSP_SEL_PROT_ENABLED = true;
                        // The protocol name is compared exactly, including case. An unrecognised
                        // name leaves the window's current protocol selection.
                        string protName = svsConnManager.GetInspSelMode();
                        if (protName.Equals("BASIC"))
                            sensorSettingsWindow.INSPECTION_SELECTION_PROTOCOL = PelraLor.Protocol.BASIC;
                        else if (protName.Equals("ADVANCED"))
                            sensorSettingsWindow.INSPECTION_SELECTION_PROTOCOL = PelraLor.Protocol.ADVANCED;
                        else if (protName.Equals("ADVANCEDTEACH"))
                            sensorSettingsWindow.INSPECTION_SELECTION_PROTOCOL = PelraLor.Protocol.ADVANCED_TEACH;
                        else if (protName.Equals("TEACH"))
                            sensorSettingsWindow.INSPECTION_SELECTION_PROTOCOL = PelraLor.Protocol.TEACH;
                    }
                    

                    // Aggiungo il controllo sul bootloader per capire se è disponibile la funzione di IPerf2 e ClockMode
                    int bootLoaderType = svsConnManager.GetBootLoaderType();
                    // Turbo clock control is offered only with the rescue bootloader. NORMAL or
                    // TURBO, compared ignoring case, sets both _clockMode and the window. Any
                    // other text keeps _clockMode at NORMAL but shows unknown in the window.
                    if (bootLoaderType == (int)SVSConnectionHandler.BOOTLOADER_TYPES.RESCUE_BOOTLOADER)
                    {
                        sensorSettingsWindow.TURBO_ENABLED = true;
                        string clockmode = "";
                        svsConnManager.GetClockMode(out clockmode);
                        if (clockmode.ToUpper().Equals("NORMAL"))
                        {
                            _clockMode = "NORMAL";
                            sensorSettingsWindow.TURBO_STATUS = (int)ClockMode.NORMAL;
                        }
                        else if (clockmode.ToUpper().Equals("TURBO"))
                        {
                            _clockMode = "TURBO";
                            sensorSettingsWindow.TURBO_STATUS = (int)ClockMode.TURBO;
                        }
                        else
                        {
                            _clockMode = "NORMAL";
                            sensorSettingsWindow.TURBO_STATUS = (int)ClockMode.UNKNOWN;
                        }
                        
                    }
                    else
                    {
                        sensorSettingsWindow.TURBO_ENABLED = false;
                    }
                }
                else
                {
                    _dhcpStatus = 0;
                    _clockMode = "NORMAL";
                    sensorSettingsWindow.DHCP_ENABLED = false;
                    sensorSettingsWindow.DELETE_ENABLED = false;

                    // in caso di offline non proponiamo la scelta del protocollo di aggiornamento
                    sensorSettingsWindow.INSP_SEL_PROT_ENABLED = false;

                    sensorSettingsWindow.TURBO_ENABLED = false;
                }
                
                // The static IP stays _currentSVSIP unless it was read from the sensor above.
                sensorSettingsWindow.S_IP = _staticIP;
                sensorSettingsWindow.DHCP_STATUS = _dhcpStatus;

                #endregion


                // The count is reset so that, when offline, the field is 0 rather than a count
                // from an earlier call.
                _imagesToLoad = 0;
                if (svsConnManager.IsConnected)
                {
                    //Images Num
                    svsConnManager.GetimagesNum(out _imagesToLoad);
                    sensorSettingsWindow.ImagesToLoad = _imagesToLoad;

                    //GESTIONE INSPECTIONS IN COLLECTOR   

                    object[] insp_status = svsConnManager.GetInspStatus();
                    _svsInspStatus = new object[insp_status.Length, 4]; //metto 4 campi: 1. indice ispezione. 2. nome ispezione 3. valore restituito da SeSk (per la tabella). 4. isInUso: vale true se l'ispezione è caricata

                    for (int i = 0; i < insp_status.Length; i++)
                    {
                        // Only slots whose status converts to 1 or 49 get a name. Firmware 0.0.3B
                        // gets a generated one-based name, so slot 0 becomes Inspection_1; other
                        // firmware asks the sensor for the name by slot index.
                        object[] oneRow = new Object[] { i + "", "", insp_status[i] };
                        if (Convert.ToInt32(insp_status[i]) == 1 || Convert.ToInt32(insp_status[i]) == 49)
                        {
                            

                            if (_fwVersion.Equals("0.0.3B"))
                                oneRow[1] = "Inspection_" + (i + 1);
                            else
                                oneRow[1] = svsConnManager.GetInspName(Convert.ToInt32(i));
                        }

                        //devo copiarmi la row in un array, perche non posso settare il quarto campo
                        _svsInspStatus[i, 0] = oneRow[0];
                        _svsInspStatus[i, 1] = oneRow[1];
                        _svsInspStatus[i, 2] = oneRow[2];
                        _svsInspStatus[i, 3] = false;
                    }

                    // The script ID may arrive as a character code. Values of 48 or more are
                    // shifted down by 48, so 50 becomes slot 2. After the shift, -1 still means no
                    // current script, and no row is marked in use for it or for any ID outside the
                    // reported slots.
                    int currInspID = svsConnManager.GetCurrentScriptID();
                    if (currInspID >= 48)
                        currInspID -= 48;
                    if (currInspID >= 0 && currInspID < insp_status.Length)
                        _svsInspStatus[currInspID, 3] = true;

                    if (insp_status != null)
                    {
                        sensorSettingsWindow.SetRows(_svsInspStatus, insp_status.Length);
                    }
                }

                //Update Version
                sensorSettingsWindow.CURRENT_FW = svsConnManager.GetFwVersion();
                //Update Firmware
                sensorSettingsWindow.FW_DIR = _firmwareDir;
                    // The update label and the new firmware text are cleared on every opening.
                    // Rescue and bootloader update controls are visible only in debug mode 1.
                    sensorSettingsWindow.SetUpdateFWLabel("");
                    sensorSettingsWindow.NEW_FW = "";

                    if (_debugMODE == 1)
                    {
                        sensorSettingsWindow.UpdateRescueVisible = true;
                        sensorSettingsWindow.BootloaderUpdateVisible = true;
                    }
                    else
                    {
                        sensorSettingsWindow.UpdateRescueVisible = false;
                        sensorSettingsWindow.BootloaderUpdateVisible = false;
                    }

                #region Digital IO Pulse
                // Disabling the general tab
                if (RESCUE_FW == false)
                {
                    // On rescue firmware the whole general tab is disabled. Otherwise the digital
                    // IO pulses are read from the sensor, unless FW_113 is set, which disables
                    // that control instead.
                    if (!FW_113)
                    {
                        sensorSettingsWindow.DigitalIOPulse = svsConnManager.GetDigitalIOPulses();
                    }
                    else
                    {
                        sensorSettingsWindow.DIGITAL_IO_PULSE_ENABLED = false;
                    }
                }
                else
                {
                    sensorSettingsWindow.GENERAL_TAB_ENABLED = false;
                }

                #endregion

                // Settaggio del bottone di teaching
                if (FW_140)//1.7.0 and greater
                {
                    sensorSettingsWindow.TEACH_BTN_ENABLED = true;
                    // Lettura stato attuale
                    int btnStatus = -1;
                    // The teach button needs FW_140 and stays enabled if the read fails. A
                    // successful read that returns -1 disables it; any other value becomes its
                    // status.
                    if (svsConnManager.GetTeachButton(out btnStatus))
                    {
                        if (btnStatus != -1)
                        {
                            // Posiziono lo stato nella finestra
                            sensorSettingsWindow.TEACH_BTN_STATUS = btnStatus;
                        }
                        else
                        {
                            sensorSettingsWindow.TEACH_BTN_ENABLED = false;
                        }
                    }
                }
                else
                {
                    sensorSettingsWindow.TEACH_BTN_ENABLED = false;
                }


                // gestione delle stringhe di ok/ko
                if (_okResStringEnabled)
                {
                    // The OK and length result strings come from stored fields when enabled.
                    // Otherwise the matching fields in the window are disabled.
                    sensorSettingsWindow.OK_RES_STRING = _okResString;
                }
                else
                {
                    sensorSettingsWindow.OkResStringDisabled();
                }

                if (_lenghtResStringEnabled)
                {
                    sensorSettingsWindow.LENGHT_RES_STRING = _lenghtResString;
                }
                else
                {
                    sensorSettingsWindow.LenghtResStringDisabled();
                }

                // azzeramento delle progress bar
                sensorSettingsWindow.UpdateProgress(0, PelraLor.SensorSettingsWindow.ProgressType.FW);
                sensorSettingsWindow.UpdateProgress(0, PelraLor.SensorSettingsWindow.ProgressType.FTP);
                sensorSettingsWindow.UpdateProgress(0, PelraLor.SensorSettingsWindow.ProgressType.IPerf2);
                this.Cursor = Cursors.Default;
                // performedOperation is reset each time the window is prepared.
                performedOperation = false;
                return true;
            }
            catch (NullReferenceException e)
            {
                VisionToolLibrary5.Utils.LogUtilities.PrintLogMessage("Eccezione durante init settings window: ");
                VisionToolLibrary5.Utils.LogUtilities.PrintLogMessage(e);
                this.Cursor = Cursors.Default;
                return false;
            }
        }

        private void settingsToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
        }
    }
}
