/*
 * Runs the sensor's diagnostic run and live image modes from the main form and keeps the form's
 * controls in step with them. diagnosticPanel_UserEvent starts or cancels one of two background
 * workers. The graphic one, diagnosticWorker_DoWork, passes the script slot to the sensor, turns
 * run mode on, pulls images and result maps in a loop until it is cancelled or fails, and then
 * puts the sensor back in live mode. Helpers that touch controls check InvokeRequired and call
 * themselves again on the form's thread through Invoke. runPanel2_UserEvent switches live mode
 * with StartLive and StopLive, ManageLiveTimeout tears live mode down after a timeout, and shared
 * fields such as _live, _state, the frame counters and the two timers tie these paths together.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;
using DotNetSkin;
using DotNetSkin.SkinControls;
using PelraLor;
using VisionToolLibrary5;
using VisionToolLibrary5.Utils;
using CustomSteps;
using LayoutEFbis;
using ICSharpCode.SharpZipLib.Zip;
using InspManagerDLL;


namespace LayoutEFbis
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Worker body for the graphic run. It sets e.Result to 1 only once run mode is on. A frame
        /// that cannot be written, two timeouts in a row, an unknown return code, a failed
        /// SetLiveStatus or an exception each leave it at 0. The steps run in a fixed order (script
        /// slot, run status, frame loop, live status), and each is tried only if the one before it
        /// succeeded.
        /// </summary>
        private void diagnosticWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            LogUtilities.PrintLogMessage("Start RUN - grafica. ");
            // Records whether SetRunStatus succeeded, so the catch block knows whether it must try
            // to put the sensor back in live mode.
            bool runStatusSet = false;

            try
            {
                System.Console.WriteLine("diagnosticWorker_DoWork");

                // _state 2 marks run mode for the rest of the form; StopLive, for example,
                // restores the console only while _state is 1.
                _state = 2;
                // Runs synchronously on the UI thread, so controls are locked and the frame
                // counters and frameTimer are reset before the first frame arrives.
                ManageDiagnosticStatus();

                // The worker running this method; its CancellationPending is polled after each
                // result from the sensor.
                BackgroundWorker w = sender as BackgroundWorker;

                // A missing connection or no loaded inspection ends the run at once with result 0,
                // and nothing is sent to the sensor.
                if (!svsConnManager.IsConnected || _curInspection == null)
                {
                    e.Result = 0;
                    LogUtilities.PrintLogMessage("ERRORE BW DIAGNOSTICA (grafica): sensore non connesso. ");
                }
                else
                {
                    // Passes _savingSlot to SetCurrentScriptIP before run mode is requested; a
                    // false return ends the run with result 0.
                    if (!svsConnManager.SetCurrentScriptIP(_savingSlot))
                    {
                        e.Result = 0;
                        LogUtilities.PrintLogMessage("BW DIAGNOSTICA (grafica): ERRORE in SetCurrentScriptIP. ");
                    }
                    else
                    {
                        LogUtilities.PrintLogMessage("BW DIAGNOSTICA (grafica) - SetCurrentScriptIP: correct! ");

                        if (!svsConnManager.SetRunStatus())
                        {
                            e.Result = 0;
                            LogUtilities.PrintLogMessage("BW DIAGNOSTICA (grafica): ERRORE in SetRunStatus. ");
                        }
                        else
                        {
                            LogUtilities.PrintLogMessage("BW DIAGNOSTICA (grafica) - SetRunStatus: correct! ");
                            // From here on, any exception must also restore live mode.
                            runStatusSet = true;

                            // frameIndex picks the file name in _diagnDir that each frame is
                            // written to and cycles as a ring; timeoutCount counts consecutive
                            // timeouts.
                            int frameIndex = 0;
                            byte[] inspMapData;
                            bool continueRun = true;
                            string getGraphicResultsError = "";

                            // Success is assumed once run mode is on; the loop and the return to
                            // live can still lower it to 0.
                            e.Result = 1;

                            int ret = -1;
                            int timeoutCount = 0;


                            while (continueRun)
                            {
                                    // Fills _imageFrame and returns the inspection map bytes and
                                    // an error text. Return codes 0, 1 and 2 are handled below,
                                    // and any other value ends the run.
                                    ret = svsConnManager.GetGraphicResult(ref _imageFrame, out inspMapData, out getGraphicResultsError);
                                
                                    switch (ret)
                                    {
                                        // Code 2 is counted as a timeout, and only two in a row
                                        // stop the run. The sequence 2, 1, 2 resets the count at
                                        // the 1 and keeps going, while 2, 2 ends the run with
                                        // result 0 and logs the error text with
                                        // absoluteFrameCounter.
                                        case 2:
                                            {
                                                timeoutCount++;
                                                if(timeoutCount >= 2) // dopo due timeout di seguito mi fermo
                                                {
                                                    e.Result = 0;
                                                    continueRun = false;
                                                    LogUtilities.PrintLogMessage("BW DIAGNOSTICA (grafica) - ERRORE in GetGraphicResult dopo " + absoluteFrameCounter + " frame: " + getGraphicResultsError);
                                                }
                                                break;
                                            }
                                        // Code 0 carries a frame. It clears the timeout count,
                                        // writes the frame to a bitmap file, shows it, loads the
                                        // result map into the inspection and, when enabled, saves
                                        // a copy of the displayed image.
                                        case 0:
                                            {
                                                //resetto il contatore
                                                timeoutCount = 0;

                                                //salva le immagini da visualizzare
                                                String graphicPath = _diagnDir + @"/image" + frameIndex + ".bmp";
                                                // A return of 1 from FrameToBmpFile ends the run
                                                // with result 0; the frame index and counters below
                                                // are still advanced for this pass.
                                                if (BitmapUtilities.FrameToBmpFile(_imageFrame, graphicPath) == 1)
                                                {
                                                    e.Result = 0;
                                                    continueRun = false;
                                                }
                                                else
                                                {
                                                    /* Imposto le immagini */
                                                    toolContainer1.Invalidate();
                                                    // The frame is read back from the file just written;
                                                    // a null bitmap is only reported on the console and
                                                    // is still passed to the film strip.
                                                    System.Drawing.Bitmap bmpIn = null;
                                                    LoadBitmap(out bmpIn, graphicPath);
                                                    if (bmpIn == null) System.Console.WriteLine("Bitmap null");
                                                    filmStripContainer1.FilmStrip.LoadImage(bmpIn);
                                                    // ResultString is emptied before the new result map
                                                    // is loaded into the inspection.
                                                    _curInspection.ResultString = "";
                                                    // Goes through Invoke, since this method runs on the
                                                    // worker thread while the inspection belongs to the
                                                    // form.
                                                    LoadInspectionResultFromStream(inspMapData, _curInspection);
                                                    UpdateImgSaving();

                                                    // Image saving happens only when PreRunMode is 0 and
                                                    // ImageSavingMode gives 1. The saved picture is the
                                                    // tool container's background image, not the frame
                                                    // file written above.
                                                    if (_curInspection.PreRunMode == 0 && _curInspection.ImageSavingMode.IntResult == 1)
                                                    {
                                                        try
                                                        {
                                                            // The background image is cloned and the clone is
                                                            // disposed by the using block, so the save works on
                                                            // a separate copy.
                                                            using (System.Drawing.Image img = (System.Drawing.Image)toolContainer1.BackgroundImage.Clone())
                                                            {
                                                                img.Save(_savingRunImagesDir + @"/image" + _imageSavingCounter + ".bmp");

                                                                // _imageSavingCounter numbers the saved files. With
                                                                // _nRunImagesSaving 0 it only grows. With
                                                                // _nRunImagesSaving 2 the files go image0, image1,
                                                                // image2 and then back to image0, so three files are
                                                                // reused.
                                                                if (_nRunImagesSaving == 0 || _imageSavingCounter != _nRunImagesSaving)
                                                                {
                                                                    _imageSavingCounter++;
                                                                }
                                                                else
                                                                {
                                                                    _imageSavingCounter = 0;
                                                                }
                                                            }
                                                            


                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            //se il salvataggio va in errore, loggo e continuo
                                                            LogUtilities.PrintLogMessage(ex);
                                                            Console.WriteLine("ECCEZIONE IN SALVATAGGIO IMMAGINI: " + ex.Message + " " + ex.StackTrace);
                                                        }
                                                    }
                                                }

                                                // gestione dei buffer circolari
                                                if (frameIndex == _bufferSize)
                                                {
                                                    // frameIndex runs from 0 up to and including
                                                    // _bufferSize. With _bufferSize 3, image0 to image3
                                                    // are written in turn (four files) before image0 is
                                                    // overwritten.
                                                    frameIndex = 0;
                                                }
                                                else
                                                {
                                                    frameIndex++;
                                                }

                                                absoluteFrameCounter++; // Contatore dei frame visualizzati in GUI
                                                // The fps figure is absoluteFrameCounter divided by
                                                // frameRateCounter. While frameRateCounter is 0,
                                                // both status labels are left unchanged, which also
                                                // avoids dividing by zero.
                                                if (frameRateCounter != 0)
                                                {
                                                    string FRString = "" + absoluteFrameCounter / (float)frameRateCounter;
                                                    // The text is cut to four characters. For example,
                                                    // 25 frames over 3 gives 8.333333, shown as 8.33
                                                    // fps, and 125 over 3 gives 41.66667, shown as 41.6
                                                    // fps.
                                                    if (FRString.Length > 4)
                                                        FRString = FRString.Substring(0, 4);
                                                    status_frameRate_message = " " + FRString + " fps";
                                                    UpdateStatus(frameRateLabel, (status_frameRate + status_frameRate_message));
                                                    UpdateStatus(frameNbrLabel, "FRAME N: " + absoluteFrameCounter);
                                                }

                                                getGraphicResultsError = "";

                                                break;
                                            }

                                        // Code 1 only clears the timeout count, so it breaks a run
                                        // of timeouts without showing a frame.
                                        case 1:
                                            {
                                                //resetto il contatore
                                                timeoutCount = 0;
                                                break;
                                            }
                                        // Any code other than 0, 1 or 2 ends the run with result
                                        // 0, with no log entry here.
                                        default:
                                            {
                                                //se ci sono altri errori, mi fermo e restituisco errore
                                                e.Result = 0;
                                                continueRun = false;
                                                break;
                                            }
                                    }

                                    // Cancellation is checked once per GetGraphicResult call, so a
                                    // stop request takes effect only after the current call
                                    // returns.
                                    if (w.CancellationPending)
                                    {
                                        continueRun = false;
                                    }
                            }

                            // Live mode is restored only while the connection is up. If the
                            // connection is gone, this is logged and e.Result keeps whatever the
                            // loop left.
                            if (svsConnManager.IsConnected)
                            {
                                if (!svsConnManager.SetLiveStatus())
                                {
                                    e.Result = 0;
                                    LogUtilities.PrintLogMessage("BW DIAGNOSTICA (grafica): ERRORE in SetLiveStatus. ");
                                }
                                else
                                {
                                    LogUtilities.PrintLogMessage("BW DIAGNOSTICA (grafica) - SetLiveStatus: correct! ");
                                }
                            }
                            else
                            {
                                LogUtilities.PrintLogMessage("BW DIAGNOSTICA (grafica) - SetLiveStatus: sensor not connected. ");
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Any exception ends the run with result 0. If run mode was set, live mode is put
                // back while the sensor is still connected.
                e.Result = 0;
                LogUtilities.PrintLogMessage("ECCEZIONE BW DIAGNOSTICA (grafica)");
                LogUtilities.PrintLogMessage(exc);
                if (runStatusSet)
                    PutLiveBackAfterFailedRun("grafica");
            }
        }

        /// <summary>
        /// After an exception in a run that had set run mode, puts the sensor back in live while
        /// it is still connected; a failure here is only logged.
        /// </summary>
        private void PutLiveBackAfterFailedRun(string run)
        {
            try
            {
                // The connection is checked first, so SetLiveStatus is called only on a connected
                // sensor.
                if (svsConnManager.IsConnected && !svsConnManager.SetLiveStatus())
                    LogUtilities.PrintLogMessage("BW DIAGNOSTICA (" + run + "): ERRORE in SetLiveStatus. ");
            }
            catch (Exception liveExc)
            {
                // Logged and swallowed, so the catch block in diagnosticWorker_DoWork returns
                // normally with result 0.
                LogUtilities.PrintLogMessage(liveExc);
            }
        }

        /// <summary>
        /// Replaces each character below space, that is each control character, with its code in
        /// angle brackets, so "OK\r\n" becomes "OK&lt;13&gt;&lt;10&gt;". Other characters pass
        /// through unchanged, and an empty string gives an empty string. The result is built by
        /// concatenation, one new string per character.
        /// </summary>
        private string ConvertString(string _stringResult)
        {
            char[] array = _stringResult.ToCharArray();
            string _convertResult = "";
            for (int i = 0; (i<array.Length); i++)
            {
                if (array[i] < ' ')
                {
                    _convertResult += "<" + (int)array[i] + ">";
                }
                else
                {
                    _convertResult += array[i].ToString();
                }
            }

            return _convertResult;

        }

        #region DIAGNOSTICWORKER_HELPER
        // CallBacks and methods to be used by diagnosticWorker thread, if the thread must modify the form (GUI) directly, it musts use the following
        //CallBack methods (if it is not the same thread of the GUI)
        private void LoadInspectionResultFromStream(byte[] results, SVSInspection inspection)
        {
            // On a thread other than the form's, it calls itself again through Invoke, which
            // blocks the caller until the UI thread has loaded the bytes into the inspection.
            if (this.InvokeRequired)
            {
                LoadInspectionResultFromStreamCallback d = new LoadInspectionResultFromStreamCallback(LoadInspectionResultFromStream);
                Invoke(d, new object[] { results, inspection });
            }
            else
            {
                inspection.LoadInspectionResultFromStream(results);
            }
        }
        /// <summary>
        /// Switches the form into the graphic run state. The run button becomes an enabled Stop
        /// button; the step, film strip navigation, save, sensor, tool strip and menu controls are
        /// disabled; and the frame statistics are zeroed. It is called from the worker, so it first
        /// moves itself to the form's thread.
        /// </summary>
        private void ManageDiagnosticStatus() {
            if(InvokeRequired) 
            {
                ManageDiagnosticStatusCallBack d = new ManageDiagnosticStatusCallBack(ManageDiagnosticStatus);
                // Invoke blocks until the UI changes are done, so the worker does not count frames
                // before the counters are reset.
                Invoke(d, new object[] { });
            } 
            else 
            {                
                diagnosticPanel.RunButtonEnabled = true;
                diagnosticPanel.RunButtonText = "Stop";
                stepsPanel1.TestButtonEnabled = false;
                stepsPanel1.SettingsButtonEnabled = false;
                stepsPanel1.OutputButtonEnabled = false;
                splitter221.ButtonsVisible = false;
                stepsPanel1.TaskBoxEnabled = false;
                FSUpToolStripButton.Enabled = false;
                FSDownToolStripButton.Enabled = false;
                filmStripContainer1.ButtonBackEnabled = false;
                filmStripContainer1.ButtonFwEnabled = false;
                // The film strip is emptied so it shows only frames from this run.
                filmStripContainer1.FilmStrip.Clear();
                // Steps 1 and 2 are turned off only when they are currently on.
                if (stepsPanel1.StepEnabled(1))
                    stepsPanel1.SetStepEnabled(1, false);
                if (stepsPanel1.StepEnabled(2))
                    stepsPanel1.SetStepEnabled(2, false);
                filmStripContainer1.FilmStrip.RUNNING = true;
                saveImageButton.Enabled = false;
                filmStripContainer1.FilmStrip.LiveEnabled = true;
                sensorToolStripMenuItem.Enabled = false;
                sensorToolStripSplitButton.Enabled = false;
                toolStrip1.Enabled = false;
                menuStrip1.Enabled = false;

                absoluteFrameCounter = 0; //Inizializzo la variabile del frame counter
                frameRateCounter = 0;
                // frameRateCounter starts again from 0 here together with absoluteFrameCounter;
                // the worker's fps figure divides one by the other.
                frameTimer.Start();
            }
        }

        /// <summary>
        /// Creates the diagnostic view on first use, with fixed layout values, the current
        /// inspection as its model and its user event hooked. It then selects the view with sButton
        /// unless _activePanel is already 2. Later calls reuse the same view, and its Model is
        /// assigned only at creation.
        /// </summary>
        private void InitDiagnosticView()
        {
            if (diagnosticView == null)
            {
                diagnosticView = new DiagnosticView(culture);
                this.diagnosticView.BackColor = System.Drawing.Color.WhiteSmoke;
                this.diagnosticView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
                this.diagnosticView.Dock = System.Windows.Forms.DockStyle.Fill;
                this.diagnosticView.Location = new System.Drawing.Point(61, 1);
                this.diagnosticView.Margin = new System.Windows.Forms.Padding(1);
                this.diagnosticView.Name = "diagnosticView";
                this.diagnosticView.Size = new System.Drawing.Size(642, 465);
                this.diagnosticView.TabIndex = 1;
                this.diagnosticView.Model = _curInspection;
                diagnosticView.UserEvent += new DiagnosticView.UserEventHandler(diagnosticView_UserEvent);
            }
            if (_activePanel != 2)
                SetButtonSelected(sButton, diagnosticView);
        }

        /// <summary>
        /// Counterpart of ManageDiagnosticStatus for the fast run. It makes sure the diagnostic
        /// view exists, blocks its input selection and clears its graph points. It leaves the film
        /// strip content, RUNNING flag, live flag and frame counters alone, and it does not start
        /// frameTimer.
        /// </summary>
        private void ManageFastDiagnosticStatus()
        {
            if (InvokeRequired)
            {
                ManageFastDiagnosticStatusCallBack d = new ManageFastDiagnosticStatusCallBack(ManageFastDiagnosticStatus);
                Invoke(d, new object[] { });
            }
            else
            {
                diagnosticPanel.RunButtonEnabled = true;
                diagnosticPanel.RunButtonText = "Stop";
                // Must come before the lines that use diagnosticView, because it creates the view
                // while it is still null.
                InitDiagnosticView();
                stepsPanel1.TestButtonEnabled = false;
                stepsPanel1.SettingsButtonEnabled = false;
                stepsPanel1.OutputButtonEnabled = false;
                splitter221.ButtonsVisible = false;
                stepsPanel1.TaskBoxEnabled = false;
                diagnosticView.EnableInputSelection = false;
                diagnosticView.ResetGraphPoints();
                FSUpToolStripButton.Enabled = false;
                FSDownToolStripButton.Enabled = false;
                filmStripContainer1.ButtonBackEnabled = false;
                filmStripContainer1.ButtonFwEnabled = false;
                if (stepsPanel1.StepEnabled(1))
                    stepsPanel1.SetStepEnabled(1, false);
                if (stepsPanel1.StepEnabled(2))
                    stepsPanel1.SetStepEnabled(2, false);
                saveImageButton.Enabled = false;
                sensorToolStripMenuItem.Enabled = false;
                sensorToolStripSplitButton.Enabled = false;
                toolStrip1.Enabled = false;
                menuStrip1.Enabled = false;
            }
        }
        #endregion DIAGNOSTICWORKER_HELPER

        #region LIVE AND DIAGNOSTIC TIMERS
        /// <summary>
        /// Shows a message in a modal message box for types 0 and 1, or in the worker window for
        /// ERROR_MSG, INFO_MSG and type 4. This overload always uses true for the window's AutoHide
        /// value. Any other type shows nothing but still brings the worker window to the front.
        /// </summary>
        private void DisplayMessage(int type, string message)
        {
            bool autoShow = true;

            // Both the worker window and the form are checked, and the call is made again on the
            // form's thread with type, message and autoShow as arguments.
            if (workerWindow.InvokeRequired || this.InvokeRequired)
            {
                DisplayMessageCallBack d = new DisplayMessageCallBack(DisplayMessage);
                Invoke(d, new Object[] { type, message, autoShow });
            }
            else
            {
                // A hidden worker window is replaced by a new one, so an existing window is reused
                // only while it is still visible.
                if (!workerWindow.Visible)
                    workerWindow = new WorkerWindowVariableDim(culture, autoShow, this);
                workerWindow.AutoHide = autoShow;
                switch (type)
                {
                    // Type 0 is a modal box with an empty caption and the Hand icon, while type 1
                    // uses the ERROR caption and the Exclamation icon. Both block until the user
                    // presses OK.
                    case 0:
                        System.Windows.Forms.MessageBox.Show(this, message, "", System.Windows.Forms.MessageBoxButtons.OK,
                                            System.Windows.Forms.MessageBoxIcon.Hand,
                                            System.Windows.Forms.MessageBoxDefaultButton.Button1);
                        break;
                    case 1:
                        System.Windows.Forms.MessageBox.Show(this, message, "ERROR", System.Windows.Forms.MessageBoxButtons.OK,
                                            System.Windows.Forms.MessageBoxIcon.Exclamation,
                                            System.Windows.Forms.MessageBoxDefaultButton.Button1);
                        break;
                    // Error text goes to ErrorMessage and info text goes to Message; both show the
                    // window's button and hide the do-not-show-again option.
                    case (int)LogMessageType.ERROR_MSG:
                        workerWindow.DoNotShowAgainVisible = false;
                        workerWindow.ErrorMessage = message;
                        workerWindow.WindowImage = LayoutEFbis.Properties.Resources.errorIcon;
                        workerWindow.ButtonVisible = true;
                        workerWindow.Show();
                        break;
                    case (int)LogMessageType.INFO_MSG:
                        workerWindow.DoNotShowAgainVisible = false;
                        workerWindow.Message = message;
                        workerWindow.WindowImage = LayoutEFbis.Properties.Resources.infoIcon;
                        workerWindow.ButtonVisible = true;
                        workerWindow.Show();
                        break;
                    // Type 4 is a warning the user can silence. Nothing is shown while
                    // _disableWarnings is set; otherwise the window offers the do-not-show-again
                    // option and NotShowAgain is hooked to its user event.
                    case 4:
                        {
                            if (!_disableWarnings)
                            {
                                workerWindow.DoNotShowAgainVisible = true;
                                workerWindow.Message = message;
                                workerWindow.WindowImage = LayoutEFbis.Properties.Resources.infoIcon;
                                workerWindow.ButtonVisible = true;
                                // NotShowAgain removes one such subscription when it runs.
                                workerWindow.UserEvent += new WorkerWindowVariableDim.UserEventHandler(NotShowAgain);
                                workerWindow.Show();
                            }
                            break;
                        }
                }
                // Runs for every type, after a message box has closed or after the worker window
                // was shown.
                workerWindow.BringToFront();
            }
        }

        /// <summary>
        /// Same as the two-argument overload, except that the caller chooses the worker window's
        /// AutoHide value, and a new window is built with that value.
        /// </summary>
        private void DisplayMessage(int type, string message, bool autoHide)
        {
            if (workerWindow.InvokeRequired || this.InvokeRequired)
            {
                DisplayMessageCallBack d = new DisplayMessageCallBack(DisplayMessage);
                Invoke(d, new Object[] { type, message, autoHide });
            }
            else
            {
                if (!workerWindow.Visible)
                    workerWindow = new WorkerWindowVariableDim(culture, autoHide, this);
                workerWindow.AutoHide = autoHide;
                switch (type)
                {
                    case 0:
                        System.Windows.Forms.MessageBox.Show(this, message, "", System.Windows.Forms.MessageBoxButtons.OK,
                                            System.Windows.Forms.MessageBoxIcon.Hand,
                                            System.Windows.Forms.MessageBoxDefaultButton.Button1);
                        break;
                    case 1:
                        System.Windows.Forms.MessageBox.Show(this, message, "ERROR", System.Windows.Forms.MessageBoxButtons.OK,
                                            System.Windows.Forms.MessageBoxIcon.Exclamation,
                                            System.Windows.Forms.MessageBoxDefaultButton.Button1);
                        break;
                    case (int)LogMessageType.ERROR_MSG:
                        workerWindow.DoNotShowAgainVisible = false;
                        workerWindow.ErrorMessage = message;
                        workerWindow.WindowImage = LayoutEFbis.Properties.Resources.errorIcon;
                        workerWindow.ButtonVisible = true;
                        workerWindow.Show();
                        break;
                    case (int)LogMessageType.INFO_MSG:
                        workerWindow.DoNotShowAgainVisible = false;
                        workerWindow.Message = message;
                        workerWindow.WindowImage = LayoutEFbis.Properties.Resources.infoIcon;
                        workerWindow.ButtonVisible = true;
                        workerWindow.Show();
                        break;
                    case 4:
                        {
                            if (!_disableWarnings)
                            {
                                workerWindow.DoNotShowAgainVisible = true;
                                workerWindow.Message = message;
                                workerWindow.WindowImage = LayoutEFbis.Properties.Resources.infoIcon;
                                workerWindow.ButtonVisible = true;
                                workerWindow.UserEvent += new WorkerWindowVariableDim.UserEventHandler(NotShowAgain);
                                workerWindow.Show();
                            }
                            break;
                        }
                }
                workerWindow.BringToFront();
            }
        }
        /// <summary>
        /// Handles the worker window's user event after a type 4 warning. It hides the option,
        /// unhooks itself, copies the checkbox state into _disableWarnings and closes the window,
        /// so an unchecked box sets _disableWarnings back to false.
        /// </summary>
        private void NotShowAgain(object sender, EventArgs se)
        {
            workerWindow.DoNotShowAgainVisible = false;
            // Removing a newly built delegate works because delegates compare equal by target and
            // method, so the handler added in DisplayMessage is the one removed.
            workerWindow.UserEvent -= new WorkerWindowVariableDim.UserEventHandler(NotShowAgain);
            if (workerWindow.DoNotShowAgainChecked == true)
                _disableWarnings = true;
            else
                _disableWarnings = false;
            workerWindow.Close();
        }
        #endregion
        #region DIAGNOSTICPANEL
        /// <summary>
        /// 
        /// Metodo che gestisce gli eventi generati dal pannello di diagnostica. A seconda del tipo
        /// di azione effettuata dall'utente, esso avvia o ferma le varie schede di run.
        /// 
        /// </summary>

        private void diagnosticPanel_UserEvent(object sender, UserEventArgs se)
        {
            // Each action first checks the run button text without regard to case: a start is
            // ignored while the button reads Stop, and a stop is ignored while it reads Start.
            switch (se._action)
            { 
                case (int)PelraLor.DiagnosticPanel.EventAction.START_RUN:
                    LogUtilities.PrintLogMessage("Start run.");
                    if (diagnosticPanel.RunButtonText.ToUpper().Equals("STOP"))
                        break;
                    // A fast worker that is still busy is sent a cancel request, disposed and
                    // replaced by a new worker wired to the same three handlers, so the new run
                    // does not wait for the old one.
                    if (fastDiagnosticWorker.IsBusy)
                    {
                        LogUtilities.PrintLogMessage("Start run (graphic disabled): fastDiagnosticWorker is Busy. ");
                        fastDiagnosticWorker.CancelAsync();
                        fastDiagnosticWorker.Dispose();
                        fastDiagnosticWorker = new BackgroundWorker();
                        fastDiagnosticWorker.WorkerReportsProgress = true;
                        fastDiagnosticWorker.WorkerSupportsCancellation = true;
                        fastDiagnosticWorker.DoWork += new DoWorkEventHandler(fastDiagnosticWorker_DoWork);
                        fastDiagnosticWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(fastDiagnosticWorker_RunWorkerCompleted);
                        fastDiagnosticWorker.ProgressChanged += new ProgressChangedEventHandler(fastDiagnosticWorker_ProgressChanged);
                    }
                    // The button stays disabled here; ManageDiagnosticStatus enables it again as a
                    // Stop button when the graphic worker starts.
                    diagnosticPanel.RunButtonEnabled = false;
                    // When the inspection is not yet saved on the sensor, no worker is started
                    // here. diagnosticPending is set and SaveInspectionOnline is called instead.
                    if (!_savedOnSensor)
                    {
                        diagnosticPending = true;
                        SaveInspectionOnline();
                    } else
                    {
                        SetConsoleEnabled(false);
                        SetEnableImagePanel(false);
                        SetEnableOutputs(false);
                        // The console, image panel and outputs are disabled before the fast worker
                        // starts.
                        fastDiagnosticWorker.RunWorkerAsync();
                    }
                    break;

                case (int)PelraLor.DiagnosticPanel.EventAction.STOP_RUN:
                    LogUtilities.PrintLogMessage("Stop run.");

                    if (diagnosticPanel.RunButtonText.ToUpper().Equals("START"))
                        break;
                    diagnosticPanel.RunButtonEnabled = false;
                    // Only requests cancellation and disables the button; the worker has to notice
                    // the request and stop.
                    fastDiagnosticWorker.CancelAsync();
                    break;

                case (int)PelraLor.DiagnosticPanel.EventAction.START_RUN_G:
                    LogUtilities.PrintLogMessage("Start run.");
                    if (diagnosticPanel.RunButtonText.ToUpper().Equals("STOP"))
                        break;
                    // Same replacement as for the fast worker: the busy graphic worker is
                    // cancelled, disposed and replaced by a new one with the same DoWork,
                    // RunWorkerCompleted and ProgressChanged handlers.
                    if (diagnosticWorker.IsBusy)
                    {
                        String message = "Start run (graphic enabled): diagnosticWorker is Busy. ";
                        Console.WriteLine(message);
                        LogUtilities.PrintLogMessage(message);

                        diagnosticWorker.CancelAsync();
                        diagnosticWorker.Dispose();
                        diagnosticWorker = new BackgroundWorker();
                        diagnosticWorker.WorkerReportsProgress = true;
                        diagnosticWorker.WorkerSupportsCancellation = true;
                        diagnosticWorker.DoWork += new DoWorkEventHandler(diagnosticWorker_DoWork);
                        diagnosticWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(diagnosticWorker_RunWorkerCompleted);
                        diagnosticWorker.ProgressChanged += new ProgressChangedEventHandler(diagnosticWorker_ProgressChanged);
                    }
                    diagnosticPanel.RunButtonEnabled = false;

                    if (!_savedOnSensor)
                    {
                        diagnosticPending = true;
                        SaveInspectionOnline();
                    }
                    else
                    {
                        SetConsoleEnabled(false);
                        SetEnableStatistics(false);
                        Console.WriteLine("diagnosticWorker.RunWorkerAsync");
                        // The graphic run disables the console and statistics, whereas the fast
                        // run disables the console, image panel and outputs.
                        diagnosticWorker.RunWorkerAsync();
                    }

                    break;

                case (int)PelraLor.DiagnosticPanel.EventAction.STOP_RUN_G:
                    LogUtilities.PrintLogMessage("Stop run.");
                    if (diagnosticPanel.RunButtonText.ToUpper().Equals("START"))
                        break;
                    diagnosticPanel.RunButtonEnabled = false;
                    // diagnosticWorker_DoWork polls CancellationPending after each
                    // GetGraphicResult, so its loop ends after the current call and then puts the
                    // sensor back in live mode.
                    diagnosticWorker.CancelAsync();
                    break;
                case (int)PelraLor.DiagnosticPanel.EventAction.UPDATE_VIEW:
                    InitDiagnosticView();
                    break;
                case (int)PelraLor.DiagnosticPanel.EventAction.RESIZE_VIEW:
                    // Only while _activePanel is 2 are ipButton and toolContainer1 selected.
                    if (_activePanel == 2)
                        SetButtonSelected(ipButton, toolContainer1);
                    break;
                case (int)PelraLor.DiagnosticPanel.EventAction.INTERRUPT_RUN:
                    // Sends a software trigger to the sensor.
                    svsConnManager.SendTrigger();
                    break;
                default:
                    break;
            }
        }
        #endregion DIAGNOSTICPANEL

        #region RUNPANEL
        /// <summary>
        /// 
        /// Metodo che gestisce gli eventi generati dal pannello di in linea. A seconda del tipo
        /// di azione effettuata dall'utente, esso avvia o ferma le immagini live, la routine di 
        /// ispezione o genera una trigger software per acquisire un'immagine.
        /// 
        /// </summary>
        
        private void runPanel2_UserEvent(object sender, UserEventArgs se)
        {
            // Start and stop switch live mode and the start and output buttons, the trigger action
            // sends a trigger, and three display actions refresh the outputs only on the OUTPUTS
            // step. LOAD_CURRENT calls FSLoad.
            switch (se._action)
            {
                // Pulsante "Esegui"
                case (int)PelraLor.RunPanel2.EventAction.START_RUN:
                    LogUtilities.PrintLogMessage("Start test.");
                    stepsPanel1.StartButtonEnabled = false;
                    stepsPanel1.OutputButtonEnabled = false;
                    SetEnableStatistics(false);
                    // StartLive is skipped when live mode is already on, and StopLive is skipped
                    // when it is off, so repeated clicks do not restart the sensor.
                    if (!_live)
                        StartLive();
                    break;
                
                case (int)PelraLor.RunPanel2.EventAction.STOP_RUN:
                    LogUtilities.PrintLogMessage("Stop test.");
                    if (_live)
                        StopLive();
                    SetEnableStatistics(true);
                    // The start button comes back only if RunEnabled allows it, while the output
                    // button is always re-enabled.
                    if (RunEnabled())
                        stepsPanel1.StartButtonEnabled = true;
                    stepsPanel1.OutputButtonEnabled = true;
                    break;

                case (int)PelraLor.RunPanel2.EventAction.RUNTRIGGER:
                    svsConnManager.SendTrigger();
                    break;

                case (int)PelraLor.RunPanel2.EventAction.CLEARCOUNT:
                    // These three display actions take effect only on the outputs step and do
                    // nothing elsewhere.
                    if (_step == (int)MainStep.OUTPUTS)
                                UpdateOutputs();
                    break;

                case (int)PelraLor.RunPanel2.EventAction.GROUPS_VISIBLE:
                    if (_step == (int)MainStep.OUTPUTS)
                                UpdateOutputs();
                    break;

                case (int)PelraLor.RunPanel2.EventAction.COUNTERS_VISIBLE:
                    if (_step == (int)MainStep.OUTPUTS)
                                UpdateOutputs();
                    break;

                case (int)PelraLor.RunPanel2.EventAction.LOAD_CURRENT:
                    FSLoad();
                    break;

                default:
                    break;

            }

        }
        #endregion RUNPANEL
        #region LIVEPANEL

        /// <summary>
        /// 
        /// Metodo che permette la gestione della modalità live. In questa sezione viene gestita sia
        /// l'acquisizione delle immagini live che l'acquisizione di immagini in base alla trigger 
        /// impostata in precedenza.
        /// 
        /// </summary>

        private bool StartLive()
        {
            // Locks most controls the user could reach during live mode and gives the buttons and
            // LED their live look. It then resets the frame statistics, starts live mode on the
            // sensor and starts liveTimer. _live becomes true right away.
            SetConsoleEnabled(false);
            bool ret = true;
            _live = true;
            filmStripContainer1.FilmStrip.Clear();
            filmStripContainer1.FilmStrip.LiveEnabled = true;
            FSUpToolStripButton.Enabled = false;
            FSDownToolStripButton.Enabled = false;
            filmStripContainer1.ButtonFwEnabled = false;
            filmStripContainer1.ButtonBackEnabled = false;
            FSLoadImage.Enabled = false;
            FSUnload.Enabled = false;
            scrImageButton.Enabled = false;
            saveImageButton.Enabled = false;
            aboutToolStripMenuItem.Enabled = false;
            outputsPane.ControlsEnabled = false;
            runPanel2.OutputsEnabled = false;
            toolStrip1.Enabled = false;
            menuStrip1.Enabled = false;
            stepsPanel1.TaskBoxEnabled = false;
            stepsPanel1.SettingsButtonEnabled = false;
            livePanel2.SetLiveButtonText("Stop Live");
            livePanel2.SetLedColor(4);
            runPanel2.RunButtonText = "Stop";
            livePanel2.TriggerIndexEnabled = false;
            livePanel2.TriggerDelayEnabled = false;
            refImageSetupPanel.TriggerIndexEnabled = false;
            refImageSetupPanel.TriggerDurationEnabled = false;
            refImageSetupPanel.TriggerDelayEnabled = false;
            livePanel2.ResolutionIndexEnabled = false;
            // Only the return value reflects a missing connection; the timers and the sensor start
            // call below run either way.
            if (!svsConnManager.IsConnected) ret = false;


            absoluteFrameCounter = 0;
            frameRateCounter = 0;
            frameTimer.Start();

            
            // FW_114 selects StartOldLive instead of StartLive.
            if (FW_114)
            {
                svsConnManager.StartOldLive();
            }
            else
            {
                svsConnManager.StartLive();
            }

            // These are the same starting values that StopLive and ManageLiveTimeout put back.
            // liveTimer starts only after the sensor has been told to go live.
            _frameCounter = -1;
            liveTimer.Start();
            _nTimesLive = 0;
            Console.WriteLine("LIVE TIMER START");

            return ret;
        }

        /// <summary>
        /// Ends live mode and restores the controls StartLive locked. It returns false when there
        /// is no connection or live mode is not enabled on the sensor, but the controls, timers and
        /// _live are reset in every case.
        /// </summary>
        private bool StopLive()
        {
            bool ret = true;
            if (svsConnManager.IsConnected && svsConnManager.IsLiveEnabled)
            {
                svsConnManager.StopLive();
            }
            else ret = false;
            
            LogUtilities.PrintLogMessage("SVS Live Stopped");
            livePanel2.SetLiveButtonText("Start Live");
            livePanel2.SetLedColor(5);
            livePanel2.TriggerIndexEnabled = true;
            livePanel2.TriggerDelayEnabled = true;
            refImageSetupPanel.TriggerIndexEnabled = true;

            
            // Trigger mode 0, or any value above 2, disables the delay and duration fields, while
            // modes 1 and 2 enable them. For example, mode 3 disables them and mode 2 enables
            // them.
            if ((_currentTriggerMode == 0) /*ImageRequest*/
                            || _currentTriggerMode > 2)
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

            // The resolution choice is enabled only when neither _modelType nor _currentModelType
            // is 0 or 2; otherwise the index is forced to 0 and locked. With 1 and 3 it is
            // enabled; with 1 and 2 it is reset.
            if ((_modelType != 0 && _currentModelType != 0) &&
                (_modelType != 2 && _currentModelType != 2))
            {
                livePanel2.ResolutionIndexEnabled = true;
            }
            else
            {
                livePanel2.ResolutionIndex = 0;
                livePanel2.ResolutionIndexEnabled = false;
            }


            stepsPanel1.SettingsButtonEnabled = true;
            runPanel2.RunButtonText = "Start";
            filmStripContainer1.FilmStrip.LiveEnabled = false;
            _frameCounter = -1;

            // Both timers stop here; frameTimer may have been started by StartLive or by
            // ManageDiagnosticStatus.
            liveTimer.Stop();
            _nTimesLive = 0;
            Console.WriteLine("StopLive(): _nTimesLive = "+_nTimesLive);

            frameTimer.Stop();
            Console.WriteLine("STOP LIVE: LIVETIMER STOP");
            _live = false;

            // The console is restored only in state 1; _live was just set to false, so the second
            // test always holds here.
            if (_state == 1 && !_live)
                SetConsoleEnabled(_consoleEnabled);
            // The film strip's own shift flags decide the navigation buttons, so they follow the
            // strip's current content.
            FSUpToolStripButton.Enabled = filmStripContainer1.FilmStrip.ShiftBEnabled;
            FSDownToolStripButton.Enabled = filmStripContainer1.FilmStrip.ShiftFEnabled;
            filmStripContainer1.ButtonBackEnabled = filmStripContainer1.FilmStrip.ShiftBEnabled;
            filmStripContainer1.ButtonFwEnabled = filmStripContainer1.FilmStrip.ShiftFEnabled;
            toolStrip1.Enabled = true;
            menuStrip1.Enabled = true;
            stepsPanel1.TaskBoxEnabled = true;
            // On step 2 the load and unload buttons stay as StartLive left them. On other steps,
            // loading needs a current inspection and unloading needs a non-empty film strip.
            if (_step != 2)
            {
                if (_curInspection != null)
                    FSLoadImage.Enabled = true;
                if (filmStripContainer1.FilmStrip.IsEmpty)
                    FSUnload.Enabled = false;
                else
                    FSUnload.Enabled = true;
            }
            outputsPane.ControlsEnabled = true;
            runPanel2.OutputsEnabled = true;
            aboutToolStripMenuItem.Enabled = true;
            scrImageButton.Enabled = true;
            saveImageButton.Enabled = true;
            // Clearing the message and the label removes the last fps value from the status bar.
            status_frameRate_message = "";
            UpdateStatus(frameRateLabel, "");


            return ret;
        }

        /// <summary>
        /// Tears live mode down after a timeout. It calls StopAndKillLive instead of StopLive,
        /// resets the same controls as StopLive, and also re-enables the save menus, the test and
        /// settings buttons and, if RunEnabled allows it, the start button. It does not touch the
        /// console or the fps text, and it returns false only when the sensor is not connected.
        /// </summary>
        private bool ManageLiveTimeout()
        {
            bool ret = true;

                if (svsConnManager.IsConnected)
                {
                    svsConnManager.StopAndKillLive();
                }
                else ret = false;


                LogUtilities.PrintLogMessage("Timeout: SVS Live Stopped");
                livePanel2.SetLiveButtonText("Start Live");
                livePanel2.SetLedColor(5);
                livePanel2.TriggerDelayEnabled = true;
                refImageSetupPanel.TriggerIndexEnabled = true;


                if ((_currentTriggerMode == 0) /*ImageRequest*/
                                || _currentTriggerMode > 2)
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

                if ((_modelType != 0 && _currentModelType != 0) &&
                    (_modelType != 2 && _currentModelType != 2))
                {
                    livePanel2.ResolutionIndexEnabled = true;
                }
                else
                {
                    livePanel2.ResolutionIndex = 0;
                    livePanel2.ResolutionIndexEnabled = false;
                }

                runPanel2.RunButtonText = "Start";
                filmStripContainer1.FilmStrip.LiveEnabled = false;
                _frameCounter = -1;

                liveTimer.Stop();
                _nTimesLive = 0;

                Console.WriteLine("ManageLiveTimeout(): _nTimesLive = " + _nTimesLive);

                frameTimer.Stop();
                Console.WriteLine("MANAGE LIVE TIMEOUTLIVETIMER STOP");
                _live = false;

                FSUpToolStripButton.Enabled = filmStripContainer1.FilmStrip.ShiftBEnabled;
                FSDownToolStripButton.Enabled = filmStripContainer1.FilmStrip.ShiftFEnabled;
                filmStripContainer1.ButtonBackEnabled = filmStripContainer1.FilmStrip.ShiftBEnabled;
                filmStripContainer1.ButtonFwEnabled = filmStripContainer1.FilmStrip.ShiftFEnabled;
                toolStrip1.Enabled = true;
                menuStrip1.Enabled = true;
                stepsPanel1.TaskBoxEnabled = true;
                if (_step != 2)
                {
                    if (_curInspection != null)
                        FSLoadImage.Enabled = true;
                    if (filmStripContainer1.FilmStrip.IsEmpty)
                        FSUnload.Enabled = false;
                    else
                        FSUnload.Enabled = true;
                }
                outputsPane.ControlsEnabled = true;
                runPanel2.OutputsEnabled = true;
                aboutToolStripMenuItem.Enabled = true;
                scrImageButton.Enabled = true;
                saveImageButton.Enabled = true;
                // The save menus are enabled on any step except 1, and on step 1 only when
                // SaveOnSVSEnabled allows it.
                if ((_step != 1) || (SaveOnSVSEnabled()))
                {
                    saveOnPCToolStripMenuItem.Enabled = true;
                    saveOnPCToolStripMenuItem1.Enabled = true;
                    saveOnPCMonitorCompatibilityModeToolStripMenuItem.Enabled = true;
                    saveOnPCMonitorCompatibilityModeToolStripMenuItem1.Enabled = true;
                    saveOnSVSToolStripMenuItem.Enabled = true;
                    saveOnSVSToolStripMenuItem1.Enabled = true;
                }
                stepsPanel1.TestButtonEnabled = true;
                stepsPanel1.SettingsButtonEnabled = true;
                if (RunEnabled())
                    stepsPanel1.StartButtonEnabled = true;
            return ret;
        }
        #endregion LIVEPANEL
        
    }
}
