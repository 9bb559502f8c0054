/*
 * Runs sensor discovery, simulator connection and sensor connection on BackgroundWorker threads,
 * with timers that guard them, and also routes job-explorer and splitter events into the control
 * panel. Each DoWork handler makes blocking calls and leaves a bool or an int code in e.Result.
 * The matching RunWorkerCompleted handler runs on the UI thread, reads that code and updates
 * _state, the step panel and the menus. The IsConnectingToSVS and IsConnectingToSimulator flags
 * are set in DoWork and tell the completed handlers whether a connect or a disconnect has
 * finished. connectionTimer is restarted before each sensor query. When it expires, its handler
 * forces a disconnect and cancels the worker, so the completed handler then sees a cancelled run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Imaging;
using System.Resources;
using System.Threading;

using System.Net.Sockets;
using System.Net.NetworkInformation;

using System.Windows.Forms;

using InspManagerDLL;

using VisionToolLibrary5;
using VisionToolLibrary5.Utils;

using CustomSteps;
using ImageComboBox;
using System.Diagnostics.Eventing.Reader;

namespace LayoutEFbis
{
	public partial class Form1 : System.Windows.Forms.Form 
  {
    #region GesFinestre
    #region CONNECTION

    /// <summary>
    /// Completes discoveryWorker on the UI thread. A successful FINDSVS fills discoveryPanel with
    /// one row per sensor found. A successful CHANGEIPCONFIG closes the IP window and reports
    /// whether the sensor is rebooting. A false result or an empty list opens the no-sensor window
    /// for FINDSVS, or shows an error for CHANGEIPCONFIG.
    /// </summary>
    private void discoveryWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        // The discovery timer is stopped first, whatever the outcome, so it cannot fire after the
        // request has already finished.
        discoveryTimer.Stop();
        // DoWork disabled the close button while a FINDSVS broadcast ran. It is enabled again here
        // on every completion path.
        if (workerWindow != null)
            workerWindow.CloseButtonEnabled = true;

        // The result is unboxed as a bool, so it must be the bool that SendSyncBroadcastRequest
        // returned in discoveryWorker_DoWork.
        if ((bool)e.Result)
        {
            ArrayList list = discoveryManager.Results;
            // A null list and an empty list are handled the same way as a failed request: the else
            // branch below repeats the failure branch.
            if (( list != null) && (list.Count>0))
            {   
                // _discoveryCommand was set before the worker started and is read again here, so
                // it must not change while a discovery is running.
                switch (_discoveryCommand) 
                {
                    case SVSDiscoveryManager.DISCOVERY_COMMANDS.FINDSVS :

                        // At least one sensor answered, so both the offline and the online modes
                        // become selectable.
                        stepsPanel1.OffLineEnabled = true;
                        stepsPanel1.OnLineEnabled = true;
                        workerWindowMessage = workerWindowMessage + "\n\n" + workerWindow_message0;
                        DisplayMessage((int)LogMessageType.INFO_MSG, workerWindowMessage);

                        // Add items to discoveryPanel
                        string[] results = new string[list.Count];
                        // Copies the ArrayList into a string array in order. MoveNext is called
                        // once before the loop so that Current points at the first item; each pass
                        // then reads Current before advancing. Three results give results[0..2] in
                        // list order.
                        IEnumerator myEnumerator = list.GetEnumerator();
                        myEnumerator.MoveNext();
                        for (int j = 0; j < results.Length; j++)
                        {
                            results[j] = (string)myEnumerator.Current;
                            myEnumerator.MoveNext();
                        }

                        // The panel is cleared again just before rows are added, so rows from an
                        // earlier discovery do not stay mixed with the new ones.
                        discoveryPanel.ClearAll();
                        Ping pingSender = new Ping();
                        PingOptions options = new PingOptions();
                        options.DontFragment = true;

                        // Each discovered row is pinged in turn on the UI thread. With N sensors,
                        // a slow or absent sensor can hold the form for up to N times _pingTimeout
                        // milliseconds.
                        foreach (string result in results)
                        {
                            // Rows are '&'-separated, and the third field (index 2) is used as the
                            // ping target. A row with fewer than three fields would throw
                            // IndexOutOfRangeException here.
                            string[] nickip = result.Split('&');
                            PingReply reply = pingSender.Send(nickip[2], _pingTimeout);
                            string ss = "";
                            // The ping outcome is appended as one extra field, "TRUE" or "FALSE",
                            // so the panel receives the original fields plus a reachability flag.
                            // Failed pings are also logged with their status and the timeout used.
                            if (reply.Status == IPStatus.Success)
                                ss = result + "&" + "TRUE"; // aggiungo campo riguardante il ping
                            else
                            {
                                LogUtilities.PrintLogMessage("Ping error: " + reply.Status.ToString() + " _pingTimeout: " + _pingTimeout + " " + result);
                                ss = result + "&" + "FALSE"; // aggiungo campo riguardante il ping
                            }
                            discoveryPanel.SetRow(ss);
                        }
                        // Called once after all rows have been added, rather than once per row.
                        discoveryPanel.Adjust4ResizeWhenCompleted();

                        // Connect becomes available only after a discovery returned at least one
                        // sensor. The no-sensor branches disable it again.
                        connectToolStripMenuItem.Enabled = true;
                        connectToolStripMenuItem1.Enabled = true;

                        break;
                    case SVSDiscoveryManager.DISCOVERY_COMMANDS.CHANGEIPCONFIG:
                        // The IP-change progress window is closed on every CHANGEIPCONFIG outcome,
                        // both here and in the two failure branches.
                        ipWorkerWindow.Close();

                        // Only the first reply is inspected. Its fifth field (index 4), when
                        // present, carries the sensor's state after the configuration change.
                        string[] parts = list[0].ToString().Split('&');
                        // The length check keeps a reply with four or fewer fields from throwing.
                        // Such a reply gets the plain confirmation message, workerWindow_message1.
                        if ((parts.Length > 4) && (parts[4] == "REBOOTING"))
                            workerWindowMessage = workerWindow_message18bis;
                        else
                            workerWindowMessage = workerWindow_message1;
                        DisplayMessage((int)LogMessageType.INFO_MSG, workerWindowMessage);
                        break;
                    default:
                        break;

                }
            }
            else
            {
                switch (_discoveryCommand)
                {
                    case SVSDiscoveryManager.DISCOVERY_COMMANDS.FINDSVS:

                        // The window is rebuilt only if the user closed it, which disposes it. A
                        // new instance has no handlers, so UserEvent is subscribed again; a live
                        // instance is reused as it is.
                        if (noSensorFoundWindow.IsDisposed)
                        {
                            noSensorFoundWindow = new NoSensorFoundWindow(culture, this);
                            noSensorFoundWindow.UserEvent += new NoSensorFoundWindow.UserEventHandler(noSensorFoundWindow_UserEvent);
                        }
                        // The window is given the IP and mask currently in use before it is shown.
                        noSensorFoundWindow.IP = this._currentSVSIP;
                        noSensorFoundWindow.Mask = this._currentSVSMask;
                        noSensorFoundWindow.Show();
                        connectToolStripMenuItem.Enabled = false;
                        connectToolStripMenuItem1.Enabled = false;

                        break;
                    case SVSDiscoveryManager.DISCOVERY_COMMANDS.CHANGEIPCONFIG:
                        ipWorkerWindow.Close();
                        workerWindowMessage = workerWindow_message29;
                        DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindowMessage);
                        break;
                    default:
                        break;

                }
            }

        }
        else
        {
            // The request itself returned false. This is handled exactly like an empty result
            // list.
            switch (_discoveryCommand)
            {
                case SVSDiscoveryManager.DISCOVERY_COMMANDS.FINDSVS:
                    if (noSensorFoundWindow.IsDisposed)
                    {
                        noSensorFoundWindow = new NoSensorFoundWindow(culture, this);
                        noSensorFoundWindow.UserEvent += new NoSensorFoundWindow.UserEventHandler(noSensorFoundWindow_UserEvent);
                    }
                    noSensorFoundWindow.IP = this._currentSVSIP;
                    noSensorFoundWindow.Mask = this._currentSVSMask;
                    noSensorFoundWindow.Show();
                    connectToolStripMenuItem.Enabled = false;
                    connectToolStripMenuItem1.Enabled = false;

                    break;
                case SVSDiscoveryManager.DISCOVERY_COMMANDS.CHANGEIPCONFIG:
                    ipWorkerWindow.Close();
                    workerWindowMessage = workerWindow_message29;
                    DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindowMessage);
                    break;
                default:
                    break;

            }
        }
          
    }

    /// <summary>
    /// Runs on the worker thread. It forwards _discoveryCommand to the discovery manager's
    /// synchronous broadcast and stores that call's return value as e.Result for
    /// discoveryWorker_RunWorkerCompleted. The worker is passed along so the manager can use it for
    /// progress or cancellation.
    /// </summary>
    private void discoveryWorker_DoWork(object sender, DoWorkEventArgs e)
    {
        BackgroundWorker worker = sender as BackgroundWorker;
        discoveryPanel.ClearAll();
        switch (_discoveryCommand)
        {
            case SVSDiscoveryManager.DISCOVERY_COMMANDS.FINDSVS:
                // Keeps the progress window from being closed while a FINDSVS broadcast is
                // running. The completed handler enables the button again.
                if(workerWindow!=null)
                    workerWindow.CloseButtonEnabled = false;
                e.Result = discoveryManager.SendSyncBroadcastRequest(SVSDiscoveryManager.DISCOVERY_COMMANDS.FINDSVS, "", worker);
                break;
            case SVSDiscoveryManager.DISCOVERY_COMMANDS.CHANGEIPCONFIG:
                // CHANGEIPCONFIG needs its payload string in e.Argument, so the caller must start
                // the worker with a string argument. FINDSVS sends an empty payload.
                string arg = (string)e.Argument;
                e.Result = discoveryManager.SendSyncBroadcastRequest(SVSDiscoveryManager.DISCOVERY_COMMANDS.CHANGEIPCONFIG, arg, worker);
                break;
            default:
                break;
        }
    }

    
    
    #endregion
    #endregion
    #region ControlPanel_Events
    /// <summary>
    /// Handles a selection in the job explorer by name. The name is compared, ignoring case,
    /// against tool names, output tool names and the literal "OUTPUT", and the matching panel is
    /// shown in the control area. No change is made during the acquisition step. Right-click is
    /// ignored.
    /// </summary>
    private void jobExplorer_UserEvent(object sender, UserEventArgs se)
    {
        int i;
        switch (se._action)
        {
            case (int)ExplorerPanel.UserEvents.selected :
                string name = Convert.ToString(se._value);
                // Every tool whose name matches is processed, so if two tools share a name, the
                // last one in the pool ends up focused.
                foreach (LogicalTool tool in _curInspection.InspectionToolsPool) 
                {
                    if (tool.ToolName.ToUpper().Equals(name.ToUpper()))
                    {
                        // Tools can be focused while not in LIVE state, or during LIVE when
                        // graphics diagnostics are enabled.
                        if (_state != (int)SystemState.LIVE || diagnosticPanel.IsGraphicEnabled())
                        {
                            if (_step != STEP_ACQUISITION)
                            {

                                // Focus moves only between different tools. The previously focused
                                // tool has its ROI handles hidden and loses focus before the new
                                // tool takes it.
                                if(_curToolFocused is Tool && _curToolFocused != null && !_curToolFocused.Equals(tool))
                                {
                                    ((Tool)_curToolFocused).ToolRoi.HideAdorners();
                                    ((Tool) _curToolFocused).HasFocus = false;
                                }
                                
                                    // Any LogicalTool can be focused, but only Tool instances have
                                    // a HasFocus flag to set.
                                    _curToolFocused = tool;
                                if(_curToolFocused is Tool)
                                        ((Tool)_curToolFocused).HasFocus = true;
                                // The control panel shows the tool's first view, index 0.
                                AdjustControlPanel(tool.GetView(0));
                            }
                        }
                    }
                }
                // i is raised before the name test, so it is a 1-based position. If the third
                // output in InspectionOutputParams matches, SelectOutput(3) is called.
                i = 0;
                foreach (InspOutputParams output in _curInspection.InspectionOutputParams)
                {
                    i = i + 1;
                    if (output.ToolName.ToUpper().Equals(name.ToUpper()) )
                    {
                        // Output entries open the outputs pane only while the configuration panel
                        // is active.
                        if (_activePanel == (int)PANEL.CONFIGURATION) //the output icon is clicked form filmstrip
                        {
                            if (_step != STEP_ACQUISITION)
                            {
                                AdjustControlPanel(outputsPane);
                                outputsPane.SelectOutput(i);
                            }
                        }
                    }
                }
                // The "OUTPUT" entry opens the outputs pane without selecting a specific output.
                if (name.ToUpper().Equals("OUTPUT"))
                {
                    if (_activePanel == (int)PANEL.CONFIGURATION)   //the output icon is in the Jobs Explorer
                    {
                        if (_step != STEP_ACQUISITION)
                            AdjustControlPanel(outputsPane);
                    }
                }
                // Help content is refreshed after every selection, even when nothing matched.
                AdjustHelpFile();
                break;
            case (int)ExplorerPanel.UserEvents.right_click:
                break;
        }
    }
    
    /// <summary>
    /// Only writes a console trace when the simulator process exits. Nothing else reacts to the
    /// exit here.
    /// </summary>
    private void SVSsimulator_Exited(object sender, EventArgs e)
    {
        Console.WriteLine("EXITED");
    }
    #endregion
    #region Splitter_Events

    /// <summary>
    /// Switches the splitter's control panel between its standard and expert views when a split
    /// button is pressed. A panel without multiple views falls back to its standard view when
    /// expert is requested.
    /// </summary>
    private void splitter221_UserEvent(object sender, UserEventArgs se)
    {
        if (se._action == Splitter221.SPLITEVENT)
        {
            int button = splitter221.ButtonSelected;
            // The current control panel is cast to ControlPanel before it is replaced, so only
            // ControlPanel-derived panels may be placed in the splitter.
            ControlPanel cp = (ControlPanel)splitter221.ControlPanel;
            switch (button)
            {
                case Splitter221.BUTTON_STD:
                    splitter221.ControlPanel = cp.GetStandardView();
                    break;
                case Splitter221.BUTTON_EXP:
                    if (cp.HasMultipleView())
                        splitter221.ControlPanel = cp.GetExpertView();
                    else
                        splitter221.ControlPanel = cp.GetStandardView();
                    break;
                default:
                    break;
            }

            // The view returned by GetStandardView or GetExpertView replaces the previous control.
            // It is docked to fill so that it takes up the whole splitter area.
            splitter221.ControlPanel.Dock = DockStyle.Fill;

            AdjustHelpFile();
        }
    }
    #endregion
  
    #region LiveWorker
    /// <summary>
    /// Watchdog for live acquisition. Only every FILTERING_TIMES_LIVE-th tick actually checks for
    /// frames; each earlier tick just restarts the timer. With FILTERING_TIMES_LIVE = 3, ticks 1
    /// and 2 restart it, and tick 3 resets the count and runs the check.
    /// </summary>
    private void liveTimer_Tick(object sender, System.EventArgs e)
    {
        Console.WriteLine("LIVE TIMER TICK " + _nTimesLive);
        _nTimesLive++;
        Console.WriteLine("TIMER: _nTimesLive = " + _nTimesLive);

        if (_nTimesLive < FILTERING_TIMES_LIVE)
        {
            Console.WriteLine("TIMER: RESTART");
            LogUtilities.PrintLogMessage("LIVE TIMEOUT: tentativo numero " + _nTimesLive + " -> RIPROVO!");
            // Stopping and starting the timer restarts its interval from zero, so each retry waits
            // one full period.
            liveTimer.Stop();
            liveTimer.Start();

        }
        else
        {
            _nTimesLive = 0;
            // _frameCounter is set to -1 by this handler. If it is still -1 at the next check, it
            // has not been changed since then, and a hardware-triggered live session is stopped.
            // Otherwise it is set back to -1 to arm the next check.
            if (_frameCounter == -1)
            {
                // The timeout stops live only in hardware-trigger mode. Software-trigger sessions
                // are left running.
                if (_curInspection != null && _curInspection.InspectionTriggerParams.TriggerMode == (int)TriggerParams.TriggerModes.HardwareTrigger)
                {
                    // _nTimesLive has already been reset to 0, so this log line always reports
                    // attempt 0.
                    LogUtilities.PrintLogMessage("LIVE TIMEOUT: tentativo numero " + _nTimesLive + " -> INTERROMPO!");
                    ManageLiveTimeout();
                    // After ManageLiveTimeout, the thread waits 500 ms before checking the
                    // connection. The error is shown only if the sensor is still connected at that
                    // point.
                    Thread.Sleep(500);
                    if (svsConnManager.IsConnected)
                    {
                        string msg = workerWindow_message25;
                        DisplayMessage((int)LogMessageType.ERROR_MSG, msg);
                        LogUtilities.PrintLogMessage("Scattato timer di acquisizione immagini: fermato live");
                    }
                }
            }
            else
                _frameCounter = -1;
        }
    }
    #endregion LiveWorker
    #region CommTimers
    /// <summary>
    /// Fires when a simulator connect or disconnect runs past its time limit. If the simulator is
    /// still connected, the timeout is reported as a failed disconnect in the worker window;
    /// otherwise it is only traced to the console as a failed connect.
    /// </summary>
    private void simConnectionTimer_Tick(object sender, System.EventArgs e)
    {
        // The timer is a one-shot guard: it stops itself on its first tick.
        simConnectionTimer.Stop();

        // Timeout expired. 
        if (simCommManager.IsConnected)
        { // disconnessione fallita
            workerWindowMessage = workerWindowMessage + "\n" + workerWindow_message3;
            workerWindow.Message = workerWindowMessage;
            workerWindow.ProgressValue = 100;
            DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindowMessage);
            Console.WriteLine("Fallita disconnessione da simulatore");
        }
        else
        { // connessione fallita (gia tentata!)
            Console.WriteLine("Fallita connessione a simulatore");
        }

    }


    /// <summary>
    /// Completes simConnectionWorker on the UI thread. A successful connect enables test and
    /// settings, reads the simulator version and sets SIM_140. A successful disconnect disables the
    /// test, settings and start buttons.
    /// </summary>
    private void simConnectionWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        // The worker finished, so the timeout guard is stopped before its tick can report a false
        // failure.
        simConnectionTimer.Stop();

        // First, handle the case where an exception was thrown.
        if (e.Cancelled)
        {
            // A cancelled run only clears the connecting flag. e.Result is not read here, because
            // reading it on a cancelled run throws.
            if (IsConnectingToSimulator)
                IsConnectingToSimulator = false;
        }
        else if (e.Error != null)
        {
            if (IsConnectingToSVS)
            {
                IsConnectingToSimulator = false;

                Console.WriteLine("An ERROR occurred while connecting to sensor Simulator");
            }
            else
                Console.WriteLine("An ERROR occurred while disconnecting from sensor Simulator.");
        }
        else
        {
            // IsConnectingToSimulator was set in simConnectionWorker_DoWork: true for connect,
            // false for disconnect.
            if (IsConnectingToSimulator)    // Connessione simulatore
            {
                IsConnectingToSimulator = false;
                // The result is Convert.ToInt32 of Connect's bool, so 1 means the connection
                // succeeded and 0 means it failed.
                if ((int)e.Result == 1)
                { // connessione ok

                    // With no sensor connected, offline mode is checked and the start button stays
                    // disabled.
                    if (_state == (int)SystemState.NOT_CONNECTED)
                    {
                        stepsPanel1.OnLineChecked = false;
                        stepsPanel1.OffLineChecked = true;
                    }

                    stepsPanel1.TestButtonEnabled = true;
                    stepsPanel1.SettingsButtonEnabled = true;

                    if (_state == (int)SystemState.NOT_CONNECTED)
                        stepsPanel1.StartButtonEnabled = false;

                    // GET SIMULATOR VERSION
                    _simVersion = "";
                    // A failed version request is only traced to the console. The parsing below
                    // then works on whatever _simVersion holds.
                    if (!simCommManager.GetSimulatorVersion(out _simVersion))
                        Console.WriteLine("Problema in comunicazione con simulatore");

                    // Only the text before the first NUL character is kept, so trailing NUL
                    // padding from the reply is dropped.
                    string[] rows = _simVersion.Split('\0');

                    _simVersion = rows[0];

                    rows = _simVersion.Split('.');

                    if ((rows.Length >= 4) && (Convert.ToInt32(rows[1]) >= 4))
                    {
                        SIM_140 = true;
                    }

                    status_simulator_message = " Sensor [" + _simVersion + "]";

					// The progress message is appended only while displaySimMessage is set. It is
					// cleared after a successful connect, so later reconnects do not add the text
					// again.
					if (displaySimMessage)
                    {
                        workerWindowMessage = workerWindowMessage + "\n" + workerWindow_message4;
                        workerWindow.Message = workerWindowMessage;
                        workerWindow.ProgressValue = 100;
                    }
                    displaySimMessage = false;
                }
                else
                {
                    // On a failed connect, displaySimMessage is not cleared. Errors raised while
                    // updating the window are logged instead of being allowed to escape the event
                    // handler.
                    if (displaySimMessage)
                    {
                        try
                        {
                            workerWindowMessage = workerWindowMessage + "\n" + workerWindow_message3;
                            workerWindow.ProgressValue = 100;
                            DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindowMessage);
                        }
                        catch (Exception ee)
                        {
                            LogUtilities.PrintLogMessage(ee);
                        }
                    }

                    Console.WriteLine("An ERROR occurred while connecting to sensor Simulator");
                }
            }
            else    // Disconnessione simulatore
            {
                // Disconnect returns a bool converted to 1 or 0 in DoWork, so 1 means the
                // disconnection succeeded.
                if ((int)e.Result == 1)
                { // disconnessione ok
                    stepsPanel1.TestButtonEnabled = false;
                    stepsPanel1.SettingsButtonEnabled = false;
                    stepsPanel1.StartButtonEnabled = false;
                }
                else
                {
                    Console.WriteLine("An ERROR occurred while disconnecting from sensor Simulator.");
                }
            }
        }
    }

    /// <summary>
    /// Runs on the worker thread. It connects to or disconnects from the simulator depending on the
    /// int in e.Argument. The outcome is stored as 1 for success or 0 for failure, and the
    /// direction is recorded in IsConnectingToSimulator for the completed handler.
    /// </summary>
    private void simConnectionWorker_DoWork(object sender, DoWorkEventArgs e)
    {

        BackgroundWorker worker = sender as BackgroundWorker;
        // e.Argument must be a boxed int: SIMULATOR_CONNECT or SIMULATOR_DISCONNECT. Any other
        // value leaves e.Result unset.
        int arg = (int)e.Argument;

        switch (arg)
        {
            // SIM_140 is reset before connecting, so the completed handler sets it again from the
            // version of the simulator now connected.
            case SIMULATOR_CONNECT:

                // si assicura che non ci sia un SVS-140 ma un 130
                SIM_140 = false;

                // The flag is set before the blocking Connect call, so the completed handler knows
                // a connect attempt finished even if Connect fails.
                IsConnectingToSimulator = true;
                e.Result = Convert.ToInt32(simCommManager.Connect());
                break;

            case SIMULATOR_DISCONNECT:

                IsConnectingToSimulator = false;
                e.Result = Convert.ToInt32(simCommManager.Disconnect());
                break;
        }

        // Cancellation is checked only after the blocking call has returned. A cancelled run then
        // takes the e.Cancelled branch in the completed handler, which does not read e.Result.
        if (worker.CancellationPending == true)
        {
            e.Cancel = true;
        }
    }

    #endregion
    #region ConnectionWorker

    /// <summary>
    /// Fires when a sensor connection takes longer than connectionTimer's interval. It kills the
    /// connection manager's threads, disconnects, and puts the menus, step panel and run panel back
    /// into the not-connected layout. It then asks connectionWorker to cancel so its completed
    /// handler takes the cancelled path.
    /// </summary>
    private void connectionTimer_Tick(object sender, System.EventArgs e)
    {
        // The timer stops itself first, so a timeout is handled once. RestartConnectionTimer only
        // restarts a timer that is still enabled, so it cannot revive this one.
        connectionTimer.Stop();
        Console.WriteLine("CONNECTION TIMER: stop");

        // Timeout expired. Try disconnect from SVS
        // KILL ALL THREAD
        svsConnManager.KillAllThread();
        // Disconnects right after the threads are killed, so no connection is left half open.
        svsConnManager.DisconnectFromSVS();

        string msg = workerWindow_message5;
        // The timeout message is appended to the text currently shown in the worker window.
        workerWindowMessage = workerWindow.Message + "\n" + msg;
        DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindowMessage, false);

        System.Threading.Thread.Sleep(100);

        stepsPanel1.OffLineEnabled = true;
        stepsPanel1.OnLineEnabled = true;
        stepsPanel1.OffLineChecked = true;
        stepsPanel1.OnLineChecked = false;

        connectToolStripMenuItem.Text = connectMenuItem_connect;
        connectToolStripMenuItem1.Text = connectMenuItem_connect;

        connectToolStripMenuItem.Enabled = true;
        connectToolStripMenuItem1.Enabled = true;

        findToolStripMenuItem1.Enabled = true;
        findToolStripMenuItem.Enabled = true;

        System.Console.WriteLine("CONNECTION TIMER: uccido bw");
        // CancelAsync only sets CancellationPending. The worker finishes its current blocking call
        // and then marks itself cancelled at the end of DoWork.
        connectionWorker.CancelAsync();
        // IsConnectingToSVS is cleared here, so if the cancelled worker ends up completing
        // normally, the connect-success branch is not run.
        IsConnectingToSVS = false;
        _state = (int)SystemState.NOT_CONNECTED;
        runPanel2.State = _state;

        // The film-strip buttons are set to the strip's own shift flags, so each is enabled only
        // when the strip can shift in that direction.
        FSUpToolStripButton.Enabled = filmStripContainer1.FilmStrip.ShiftBEnabled;
        FSDownToolStripButton.Enabled = filmStripContainer1.FilmStrip.ShiftFEnabled;

        if (workerWindow != null)
            workerWindow.CloseButtonEnabled = true;
    }

    /// <summary>
    /// Runs on the UI thread for each ReportProgress call. On the first report, it shows the hidden
    /// worker window with the current message at 0%; every report then sets the bar to the reported
    /// percentage.
    /// </summary>
    void connectionWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
        if (!workerWindow.Visible)
        {
            workerWindow.Message = workerWindowMessage;
            workerWindow.ProgressValue = 0;
            workerWindow.BringToFront();
            workerWindow.Show();
        }
        workerWindow.ProgressValue = e.ProgressPercentage;
    }


    /// <summary>
    /// Completes connectionWorker on the UI thread. Codes for a connect are 0 for connected, 2 for
    /// an exception while querying the sensor, and 3 for a failed connection or live-status setup.
    /// A disconnect gives 1 for success. The last step enables the console only when connected, in
    /// SETTINGS state and not in live.
    /// </summary>
    private void connectionWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        // A cancellation comes from connectionTimer_Tick, which has already reset the UI, so only
        // _state is set here.
        if (e.Cancelled)
        {
            _state = (int)SystemState.NOT_CONNECTED;
        }   
        // First, handle the case where an exception was thrown.
        else if (e.Error != null)
        {
            // The worker threw an exception. The timeout guard is stopped, and the UI is reset
            // according to whether a connect or a disconnect was running.
            _state = (int)SystemState.NOT_CONNECTED;
            
            connectionTimer.Stop();

            System.Console.WriteLine("CONNECTION WORKER: fermato timer, e.Error!=null");

            // A failed connect restores the not-connected menus. A failed disconnect only reports
            // an error and leaves the menus as they are.
            if (IsConnectingToSVS)
            {
                IsConnectingToSVS = false;

                string msg = workerWindow_message6;
                workerWindowMessage = workerWindow.Message + "\n" + msg;
                DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindowMessage, false);

                if (workerWindow != null)
                    workerWindow.CloseButtonEnabled = true;

                stepsPanel1.OffLineChecked = true;
                stepsPanel1.OnLineChecked = false;

                connectToolStripMenuItem.Text = connectMenuItem_connect;
                connectToolStripMenuItem1.Text = connectMenuItem_connect;

                connectToolStripMenuItem.Enabled = true;
                connectToolStripMenuItem1.Enabled = true;

                findToolStripMenuItem1.Enabled = true;
                findToolStripMenuItem.Enabled = true;

                runPanel2.State = _state;
            }
            else
            {
                string msg = workerWindow_message7;
                workerWindowMessage = workerWindow.Message + "\n" + msg;
                DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindowMessage, false);

                if (workerWindow != null)
                    workerWindow.CloseButtonEnabled = true;
            }
        }
        else
        {
            // The worker completed without an exception, so its timeout guard is stopped before
            // the result is handled.
            connectionTimer.Stop();

            System.Console.WriteLine("CONNECTION WORKER: fermato timer");

            if (IsConnectingToSVS)
            {
                IsConnectingToSVS = false;
                // The code comes from connectionWorker_DoWork. 0 is a full connect, 3 means the
                // connection or live setup failed, and 2 means an exception was caught while
                // querying the sensor.
                switch ((int)e.Result)
                {
                    case 0:
                        System.Console.WriteLine("CONNECTION WORKER: no errori in connessione");

                        // Connection completed

                        workerWindowMessage = workerWindowMessage + " " + workerWindow_message4;
                        DisplayMessage((int)LogMessageType.INFO_MSG, workerWindowMessage, false);

                        if (workerWindow != null)
                            workerWindow.CloseButtonEnabled = true;

                        // _state is set to SETTINGS before ManageConnectionHandshake runs.
                        // runPanel2 is updated after the handshake, so it receives _state as the
                        // handshake leaves it.
                        _state = (int)SystemState.SETTINGS;

                        ManageConnectionHandshake();

                        runPanel2.State = _state;

                        stepsPanel1.OffLineEnabled = true;
                        stepsPanel1.OnLineEnabled = true;
                        stepsPanel1.OnLineChecked = true;
                        stepsPanel1.OffLineChecked = false;

                        // When RESCUE_FW is set, step 3, the task box and the new/model commands
                        // are disabled. Otherwise step 3 and test/settings depend on whether an
                        // inspection is loaded.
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
                            if (_curInspection != null)
                            {
                                stepsPanel1.TestButtonEnabled = true;
                                stepsPanel1.SettingsButtonEnabled = true;
                                stepsPanel1.SetStepEnabled(3, true);

                                // Start is enabled only if RunEnabled allows it. Statistics are
                                // switched on only if they are not already enabled.
                                if (RunEnabled())
                                    stepsPanel1.StartButtonEnabled = true;

                                if (!_statisticsPanelEnabled)
                                    SetEnableStatistics(true);
                            }
                            else
                                stepsPanel1.SetStepEnabled(3, false);

                            newToolStripButton.Enabled = true;
                            newToolStripMenuItem.Enabled = true;
                            modelToolStripSplit.Enabled = true;
                        }

                        openFromSVSToolStripMenuItem.Enabled = true;
                        openFromSVSToolStripMenuItem1.Enabled = true;

                        openToolStripButton.Enabled = true;
                        openToolStripMenuItem.Enabled = true;

                        // Saving to the sensor also enables saving to the PC. Otherwise, PC saving
                        // depends on a reference image being present, and sensor saving is
                        // disabled.
                        if (SaveOnSVSEnabled())
                        {
                            saveOnPCToolStripMenuItem.Enabled = true;
                            saveOnPCToolStripMenuItem1.Enabled = true;
                            saveOnPCMonitorCompatibilityModeToolStripMenuItem.Enabled = true;
                            saveOnPCMonitorCompatibilityModeToolStripMenuItem1.Enabled = true;
                            saveOnSVSToolStripMenuItem.Enabled = true;
                            saveOnSVSToolStripMenuItem1.Enabled = true;
                        }
                        else
                        {
                            //salvataggio su pc
                            if (_refImage != null)
                            {
                                saveOnPCToolStripMenuItem.Enabled = true;
                                saveOnPCToolStripMenuItem1.Enabled = true;
                                saveOnPCMonitorCompatibilityModeToolStripMenuItem.Enabled = true;
                                saveOnPCMonitorCompatibilityModeToolStripMenuItem1.Enabled = true;
                            }
                            else
                            {
                                saveOnPCToolStripMenuItem.Enabled = false;
                                saveOnPCToolStripMenuItem1.Enabled = false;
                                saveOnPCMonitorCompatibilityModeToolStripMenuItem.Enabled = false;
                                saveOnPCMonitorCompatibilityModeToolStripMenuItem1.Enabled = false;
                            }


                            //salvataggio su sensore
                            saveOnSVSToolStripMenuItem.Enabled = false;
                            saveOnSVSToolStripMenuItem1.Enabled = false;
                        }

                        // While connected, the same menu item acts as Disconnect, and Find is
                        // disabled.
                        connectToolStripMenuItem.Text = connectMenuItem_disconnect;
                        connectToolStripMenuItem1.Text = connectMenuItem_disconnect;

                        connectToolStripMenuItem.Enabled = true;
                        connectToolStripMenuItem1.Enabled = true;

                        findToolStripMenuItem1.Enabled = false;
                        findToolStripMenuItem.Enabled = false;

                        settingsToolStripMenuItem.Enabled = true;
                        factoryResetToolStripMenuItem.Enabled = true;


                        editToolStripMenuItem.Enabled = true;
                        downloadAllInspectionsToPCToolStripMenuItem.Enabled = true;
                        downloadAllInspectionsToPCToolStripMenuItem1.Enabled = true;

                        // Download to and upload from the sensor are offered only for FW_140
                        // firmware that is not in rescue mode.
                        if (FW_140 && !RESCUE_FW)
                        {
                            downloadFromSensorToolStripMenuItem.Enabled = true;
                            uploadToSensorToolStripMenuItem.Enabled = true;
                        }
                        else
                        {
                            downloadFromSensorToolStripMenuItem.Enabled = false;
                            uploadToSensorToolStripMenuItem.Enabled = false;
                        }
                        _savedOnSensor = false;                       

                        // TALRONOR was set in DoWork, either from the firmware code or from the
                        // model type. Those units get their own window after connecting.
                        if (TALRONOR)
                            ShowTALRONORWindow();

                        break;

                    // Code 3 only reports the error. The common reset below restores the
                    // not-connected UI.
                    case 3:
                        System.Console.WriteLine("CONNECTION WORKER: errore in connessione");
                        string msg = workerWindow_message6;
                        workerWindowMessage = workerWindow.Message + "\n" + msg;
                        DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindowMessage, false);

                        if (workerWindow != null)
                            workerWindow.CloseButtonEnabled = true;
                        break;

                    // Code 2 is set when an exception is caught during the firmware, hardware or
                    // live queries. It is reported as an unknown firmware.
                    case 2:
                        System.Console.WriteLine("CONNECTION WORKER: firmware sconosciuto");
                        string unknown = workerWindow_message29 + "\n" + workerWindow_message30;
                        workerWindowMessage = workerWindow.Message + "\n" + unknown;
                        DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindowMessage, false);

                        if (workerWindow != null)
                            workerWindow.CloseButtonEnabled = true;
                        break;

                    default:
                        break;
                }

                // Any nonzero connect code falls back to the not-connected layout. A code outside
                // 0, 2 and 3 gets this reset with no message.
                if ((int)e.Result != 0)
                {
                    stepsPanel1.OffLineEnabled = true;
                    stepsPanel1.OnLineEnabled = true;
                    stepsPanel1.OffLineChecked = true;
                    stepsPanel1.OnLineChecked = false;

                    connectToolStripMenuItem.Text = connectMenuItem_connect;
                    connectToolStripMenuItem1.Text = connectMenuItem_connect;

                    connectToolStripMenuItem.Enabled = true;
                    connectToolStripMenuItem1.Enabled = true;

                    findToolStripMenuItem1.Enabled = true;
                    findToolStripMenuItem.Enabled = true;

                    IsConnectingToSVS = false;
                    _state = (int)SystemState.NOT_CONNECTED;

                    runPanel2.State = _state;
                }

            }
            else
            {
                // Disconnect returns a bool converted to 1 or 0. 1 means the sensor was
                // disconnected cleanly.
                if ((int)e.Result == 1)
                {
                    // Disconnection completed
                    workerWindowMessage = workerWindow.Message + "\n" + workerWindow_message9;
                    DisplayMessage((int)LogMessageType.INFO_MSG, workerWindowMessage);

                    if (workerWindow != null)
                        workerWindow.CloseButtonEnabled = true;

                    _state = (int)SystemState.NOT_CONNECTED;

                    runPanel2.State = _state;

                    stepsPanel1.OnLineChecked = false;
                    // Offline mode stays checked only while the simulator is still connected.
                    if (simCommManager.IsConnected)
                    {
                        stepsPanel1.OffLineChecked = true;
                    }

                    if (_curInspection != null)
                    {
                        stepsPanel1.TestButtonEnabled = true;
                        stepsPanel1.SettingsButtonEnabled = true;
                        stepsPanel1.SetStepEnabled(3, true);
                    }
                    else
                        stepsPanel1.SetStepEnabled(3, false);

                    newToolStripButton.Enabled = true;
                    newToolStripMenuItem.Enabled = true;
                    modelToolStripSplit.Enabled = true;

                    stepsPanel1.StartButtonEnabled = false;

                    SetEnableStatistics(false);

                    stepsPanel1.TaskBoxEnabled = true;

                    connectToolStripMenuItem.Text = connectMenuItem_connect;
                    connectToolStripMenuItem1.Text = connectMenuItem_connect;

                    findToolStripMenuItem1.Enabled = true;
                    findToolStripMenuItem.Enabled = true;

                    connectToolStripMenuItem.Enabled = true;
                    connectToolStripMenuItem1.Enabled = true;

                    settingsToolStripMenuItem.Enabled = false;
                    factoryResetToolStripMenuItem.Enabled = false;

                    openFromSVSToolStripMenuItem.Enabled = false;
                    openFromSVSToolStripMenuItem1.Enabled = false;

                    saveOnSVSToolStripMenuItem.Enabled = false;
                    saveOnSVSToolStripMenuItem1.Enabled = false;

                    downloadAllInspectionsToPCToolStripMenuItem.Enabled = false;
                    downloadAllInspectionsToPCToolStripMenuItem1.Enabled = false;
                    livePanel2.SetTriggerSoftwareEnabled(true);                                        

                    // In the reference-image step with a task selected, the reference image setup
                    // panel is shown again after disconnecting.
                    switch (_step)
                    {
                        case STEP_REFIMAGE:
                            if (_currentTask != TASK_NONE)
                            {
                                AdjustControlPanel(refImageSetupPanel);
                                AdjustHelpFile();
                            }
                            break;
                    }
                    // Firmware details are reset to a placeholder version and empty parts, and
                    // rescue mode is cleared, so the next connect starts from blank values.
                    _fwVersion = "0.0.0";
                    _fwVersionCode = "";
                    _fwVersionY = "";
                    _fwVersionW = "";
                    _fwVersionR = "";
                    _fwVersionT = "";

                    RESCUE_FW = false;

                    // The status bar keeps the name and IP of the last sensor, with the
                    // disconnected prefix.
                    status_sensor_message = " Sensor [" + svsName + " - " + _currentSVSIP + "]";
                    UpdateStatus(fwVersionLabel, status_sensor_disconnect + status_sensor_message);

                }
                else    //server connection going down
                {
                    // A disconnect result other than 1 is reported as an error and leaves the rest
                    // of the UI untouched.
                    string msg = workerWindow_message6;
                    workerWindowMessage = workerWindow.Message + "\n" + msg;
                    DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindowMessage);

                    if (workerWindow != null)
                        workerWindow.CloseButtonEnabled = true;
                }

            }
        }

        // Checked after every outcome, including cancelled and failed runs. The console keeps its
        // setting only in SETTINGS state, outside live, with the sensor actually connected.
        if (_state == (int)SystemState.SETTINGS && !_live && svsConnManager.IsConnected)
            SetConsoleEnabled(_consoleEnabled);
        else
            SetConsoleEnabled(false);
    }


    /// <summary>
    /// Restarts a running connectionTimer on the UI thread that owns it: a Windows Forms timer
    /// stopped and started from the worker thread never ticks again. A timer already stopped by
    /// its timeout stays stopped.
    /// </summary>
    private void RestartConnectionTimer()
    {
        if (InvokeRequired)
        {
            // Control.Invoke blocks the worker thread until the UI thread has run the restart, so
            // the next sensor query starts with a full interval.
            Invoke(new MethodInvoker(RestartConnectionTimer));
            return;
        }
        if (connectionTimer.Enabled)
        {
            connectionTimer.Stop();
            connectionTimer.Start();
        }
    }

    /// <summary>
    /// Runs on the worker thread. For a connect, it opens the sensor link, then reads firmware,
    /// hardware, model and name, restarting the timeout guard before each blocking query. It sets
    /// the pointer and live status on units that are not TALRONOR, and stores an int code in
    /// e.Result. For a disconnect, it stores 1 or 0.
    /// </summary>
    private void connectionWorker_DoWork(object sender, DoWorkEventArgs e)
    {
        // Get the BackgroundWorker that raised this event.
        BackgroundWorker worker = sender as BackgroundWorker;

        // e.Argument must be a boxed int: CONNECT_TO_SVS or DISCONNECT_FROM_SVS. Any other value
        // leaves e.Result unset.
        int arg = (int)e.Argument;


        // Keeps the progress window from being closed while the worker is running. Each completion
        // path enables the button again.
        if (workerWindow != null)
            workerWindow.CloseButtonEnabled = false;

        switch (arg)
        {
            case CONNECT_TO_SVS:
                // The per-sensor values are reset before connecting: hardware and model are set to
                // -1, and the version parts to empty. This way, values from a previously connected
                // sensor cannot carry over.
                TALRONOR = false;

                _fwVersionCode = string.Empty;
                _fwVersionY = string.Empty;
                _fwVersionW = string.Empty;
                _fwVersionR = string.Empty;
                _fwVersionT = string.Empty;

                _hwVersion = -1;
                _modelType = -1;

                // Set before the blocking connect, so both connectionWorker_RunWorkerCompleted and
                // connectionTimer_Tick can tell that a connect is in progress.
                IsConnectingToSVS = true;
                int result = 0;

                Console.WriteLine("CONNECTION WORKER: connetto");

                // A cancellation that arrives during ConnectToSVS counts as a failed connect,
                // result 3.
                if (svsConnManager.ConnectToSVS(_currentSVSIP, _SVSPort, worker) && !worker.CancellationPending)
                {

                    // The progress values reported are, in order, 80, 10, 20, 30, 40, 50, 60, 75,
                    // 85 and 100, and the bar is set to each value as it arrives.
                    worker.ReportProgress(80);

                    try
                    {
                        workerWindowMessage = workerWindowMessage + " " + workerWindow_message8 + "\n\n";
                        DisplayMessage((int)LogMessageType.INFO_MSG, workerWindowMessage, false);

						worker.ReportProgress(10);
                        workerWindowMessage = workerWindowMessage + "\n" + workerWindow_message31;
                        DisplayMessage((int)LogMessageType.INFO_MSG, workerWindowMessage, false);
                        // Each restart gives the next blocking query the full timer interval, so
                        // only a single stalled query can trip the timeout.
                        RestartConnectionTimer();
                        _fwVersion = svsConnManager.GetFwVersion();
						// At least four dotted parts are needed to split the version into code, Y,
						// W, R and an optional fifth part T. For "V.4.2.7.1", the code is "V", Y
						// is "4", W is "2", R is "7" and T is "1".
						string[] parts = _fwVersion.Split('.');
						if (parts.Length > 3)
                        {
                            _fwVersionCode = parts[0];
                            _fwVersionY = parts[1];
                            _fwVersionW = parts[2];
                            _fwVersionR = parts[3];
                            if (parts.Length > 4)
                                _fwVersionT = parts[4];

                            // Y sets both firmware flags. Y = 3 sets FW_130 only; Y = 4 or more
                            // sets FW_130 and FW_140. A non-numeric Y throws, and the catch below
                            // turns that into result 2.
                            if (Convert.ToUInt32(_fwVersionY) >= 3)
                                FW_130 = true;
                            else
                                FW_130 = false;

							if (Convert.ToInt32(_fwVersionY) >= 4)
                                FW_140 = true;
                            else
                                FW_140 = false;
                        }
                        else
                        {
                            // With three or fewer parts, the code stays empty and FW_130 and
                            // FW_140 keep their previous values.
                            _fwVersionCode = string.Empty;
                            _fwVersionY = string.Empty;
                            _fwVersionW = string.Empty;
                            _fwVersionR = string.Empty;
                            _fwVersionT = string.Empty;
                        }

                        worker.ReportProgress(20);

                        // No version string at all is treated as a failed connection, result 3.
                        // The steps below still run and can set result 3 again.
                        if (_fwVersion.Equals(string.Empty))
                        {
                            _fwVersion = string.Empty;
                            _fwVersionCode = string.Empty;
                            _fwVersionY = string.Empty;
                            _fwVersionW = string.Empty;
                            _fwVersionR = string.Empty;
                            _fwVersionT = string.Empty;

                            result = 3;
                        }
                        else
                        {
                            worker.ReportProgress(30);
                            // Hardware revision, model and sensor name are read only when the
                            // version had a code part. A version string without one sets hardware
                            // and model to 0 and the name to empty.
                            if (!_fwVersionCode.Equals(string.Empty))
                            {
                                RestartConnectionTimer();
                                _hwVersion = svsConnManager.GetHardwareRevision();
                                worker.ReportProgress(40);
                                RestartConnectionTimer();
                                _modelType = svsConnManager.GetModelType();
                                worker.ReportProgress(50);
                                RestartConnectionTimer();
                                svsConnManager.GetSensorName(out svsName);
                                _currentSVSName = svsName;
                                worker.ReportProgress(60);
                            }
                            else
                            {
                                _hwVersion = 0;
                                _modelType = 0;

                                svsName = string.Empty;
                            }
                        }

                        // TALRONOR units skip the pointer and live setup.
                        if (_fwVersionCode.Equals("TALRONOR") || _modelType == ParamsTable.GetByte("TALRONOR"))
                        {
                            // A model type equal to the ParamsTable byte for "TALRONOR" also marks
                            // the unit, even when the firmware code differs.
                            TALRONOR = true;
                        }
                        else
                        {
                            RestartConnectionTimer();
                            // Hardware revisions below 3 get the pointer turned off. This includes
                            // the 0 set when the code part is missing, and the -1 left when the
                            // version is empty.
                            if (this._hwVersion < 3)
                                svsConnManager.SetPointer("OFF");
                            RestartConnectionTimer();

                            worker.ReportProgress(75);

							// If live status cannot be set, the connect is reported as failed with
							// code 3, even though the link itself was opened.
							if (!svsConnManager.SetLiveStatus())
                                result = 3;

                            worker.ReportProgress(85);
                        }

                        worker.ReportProgress(100);
                    }
                    catch (Exception ex)
                    {
                        LogUtilities.PrintLogMessage(ex);
                        worker.ReportProgress(100);
                        // Code 2 covers any exception thrown by the sensor queries or by the
                        // version parsing. The bar is still moved to 100 first.
                        result = 2;
                    }
                }
                else
                    result = 3;

                // The code is read by connectionWorker_RunWorkerCompleted only when the run was
                // not cancelled.
                e.Result = result;

                break;

            case DISCONNECT_FROM_SVS:
                IsConnectingToSVS = false;
                // Convert.ToInt32 turns the disconnect's bool into 1 or 0, which the completed
                // handler tests against 1.
                e.Result = Convert.ToInt32(svsConnManager.DisconnectFromSVS(worker));
                break;
        }

        // CancellationPending is set by connectionTimer_Tick. Marking the run cancelled sends the
        // completed handler to its cancelled branch, so the stored result is ignored.
        if (worker.CancellationPending == true)
        {
            e.Cancel = true;
            System.Console.WriteLine("CONNECTION WORKER: muoio...");
        }
    }
    #endregion
  }
}
