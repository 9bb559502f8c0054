/*
 * Handlers for the main form's menus and tool bar. Most of them forward to form methods such as
 * PreSavingOnPC or stepsPanel1_UserEvent, or open a secondary window that is reused while it is
 * still open. Options travel both ways: they are copied into a modal OptionsWindow and read back
 * from it in its UserEvent handler. The factory reset runs on resetWorker, with resetTimer started
 * alongside it and stopped when it completes.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using VisionToolLibrary5;
using VisionToolLibrary5.Utils;

namespace LayoutEFbis
{
    public partial class Form1
    {
        #region Menu and tool bar

        /// <summary>
        /// New, open from PC and open from sensor items ask for their task (Tag 0, 1, 2) as the
        /// steps panel's task box does.
        /// </summary>
        private void taskToolStripItem_Click(object sender, EventArgs e)
        {
            // The item's Tag is passed unchanged as the event value, so each item must carry its
            // task number in Tag; an item without a Tag passes null.
            stepsPanel1_UserEvent(sender, new UserEventArgs(1, 1, ((ToolStripItem)sender).Tag));
        }

        private void saveOnPCToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The result is ignored because PreSavingOnPC logs and shows its own error, and a
            // cancelled dialog returns before any state changes.
            PreSavingOnPC();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FSLoadImage_Click(object sender, EventArgs e)
        {
            FSLoad();
        }

        private void FSUnload_Click(object sender, EventArgs e)
        {
            filmStripContainer1.FilmStrip.UnloadImage();
        }

        /// <summary>
        /// Image, outputs and statistics buttons show their view in the image area.
        /// </summary>
        private void panelButton_Click(object sender, EventArgs e)
        {
            // Senders are matched by reference, so any sender other than sButton and oButton,
            // including an unknown one, selects the image view.
            if (sender == sButton)
                InitDiagnosticView();
            else if (sender == oButton)
                SetButtonSelected(oButton, logicalToolContainer);
            else
                SetButtonSelected(ipButton, toolContainer1);
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A window is created only when none exists or the previous one was closed and
            // disposed; otherwise the open one is shown again.
            if (infoWindow == null || infoWindow.IsDisposed)
                infoWindow = new InfoWindow(culture, this);
            infoWindow.Show();
        }

        private void dataVS2OPMToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (manualWindow == null || manualWindow.IsDisposed)
                manualWindow = new PDFWindow();
            // The file and title are set on every click, so a reused window gets them again too.
            manualWindow.PDFFile = dataVS2manualPath;
            manualWindow.WindowTitle = dataVSOPMText;
            manualWindow.Show();
        }

        private void talroNorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (talronor_manualWindow == null || talronor_manualWindow.IsDisposed)
                talronor_manualWindow = new PDFWindow();
            talronor_manualWindow.PDFFile = vSMmanualPath;
            talronor_manualWindow.WindowTitle = talronorOPMText;
            talronor_manualWindow.Show();
        }

        #endregion

        #region Options

        /// <summary>
        /// The options window shows the values config.ini keeps; they are taken back on Apply.
        /// </summary>
        private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A new window is built on every call, so the handler below is attached to that
            // instance only and the previous window's subscription plays no further part.
            optionsWindow = new OptionsWindow(culture, this);
            optionsWindow.DebugView = _debugView;
            optionsWindow.SaveFilmStrip = _saveFilmStrip;
            optionsWindow.DisableWarnings = _disableWarnings;
            optionsWindow.BufferSize = _bufferSize;
            optionsWindow.MenuMode = _menuMode;
            optionsWindow.RunImagesDir = _savingRunImagesDir;
            optionsWindow.RunImagesCount = _nRunImagesSaving;
            optionsWindow.UserEvent += optionsWindow_UserEvent;
            optionsWindow.ShowDialog();
        }

        private void optionsWindow_UserEvent(object sender, UserEventArgs se)
        {
            // Every option is read back on Apply, even ones the user did not change.
            _debugView = optionsWindow.DebugView;
            _saveFilmStrip = optionsWindow.SaveFilmStrip;
            _disableWarnings = optionsWindow.DisableWarnings;
            _bufferSize = optionsWindow.BufferSize;
            // The buffer size goes both to the connection handler's static Buffer and to the film
            // strip, so both use the same value.
            SVSConnectionHandler.Buffer = _bufferSize;
            filmStripContainer1.FilmStrip.BufferSize = _bufferSize;
            _savingRunImagesDir = optionsWindow.RunImagesDir;
            _nRunImagesSaving = optionsWindow.RunImagesCount;
            _menuMode = optionsWindow.MenuMode;
            AdjustMenu();
            // The event value must be a CultureInfo or this cast throws. UpdateCulture runs after
            // culture is assigned so it sees the new one.
            culture = (CultureInfo)se._value;
            UpdateCulture();
        }

        #endregion

        #region Model and statistics windows

        /// <summary>
        /// The model chosen for a new inspection starts it; cancelling puts the task box back.
        /// </summary>
        private void modelSelection_UserEvent(object sender, UserEventArgs se)
        {
            // Any action other than MODEL_SELECTED is treated as a cancel.
            if (se._action == ModelWindowPRO.MODEL_SELECTED)
            {
                SelectModelType((int)se._value);
                modelSelected = true;
                StartNewTask(0);
            }
            else
            {
                // Setting -1 clears the pending task, so a later save on the PC does not start a
                // task, because PreSavingOnPC starts one only for 0 or 1.
                _newTaskPending = -1;
                stepsPanel1.TaskBoxIndex = _currentTask;
                menuStrip1.Enabled = true;
                toolStrip1.Enabled = true;
                stepsPanel1.SetStepEnabled(Steps.Open, true);
            }
        }

        /// <summary>
        /// A tool chosen in the statistics view gets the focus on the image, as in the job
        /// explorer.
        /// </summary>
        private void diagnosticView_UserEvent(object sender, UserEventArgs se)
        {
            // The as cast yields null for a value that is not a Tool, and that case returns with
            // the focus unchanged.
            Tool tool = se._value as Tool;
            if (se._action != DiagnosticView.INPUT_SELECTED || tool == null)
                return;
            // The previous focus is cleared only when it is a Tool; other focused objects keep
            // their state.
            if (_curToolFocused is Tool)
                ((Tool)_curToolFocused).HasFocus = false;
            _curToolFocused = tool;
            tool.HasFocus = true;
        }

        #endregion

        #region Factory reset

        /// <summary>
        /// After a yes, resetWorker puts the sensor back to its factory settings and test
        /// inspection; resetTimer limits the run.
        /// </summary>
        private void factoryResetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // This check stops a second reset from starting while one is running. RunWorkerAsync
            // would throw on a busy worker.
            if (resetWorker.IsBusy)
            {
                DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message32);
                LogUtilities.PrintLogMessage("resetWorker busy.");
                return;
            }
            questionWindow = new QuestionWindowVariableDim(culture, this);
            questionWindow.NO_VISIBLE = false;
            questionWindow.Message = questionWindow_message9;
            if (questionWindow.ShowDialog() != DialogResult.OK)
                return;
            // Live mode is stopped before the question's answer leads to any sensor work.
            if (_live)
                StopLive();
            workerWindowMessage = workerWindow_message16;
            DisplayMessage((int)LogMessageType.INFO_MSG, workerWindowMessage, false);
            // The timer gets 30000 ms, 30 seconds, and starts just before the worker.
            resetTimer.Interval = 30000;
            resetTimer.Start();
            resetWorker.RunWorkerAsync();
        }

        private void resetWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            workerWindow.ProgressValue = e.ProgressPercentage;
        }

        /// <summary>
        /// A reset that went through restarts the sensor when resetWorker_DoWork asked for it
        /// (_autoReboot) and closes the connection; any other code is reported with the step that
        /// failed.
        /// </summary>
        private void resetWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The timer is stopped before the result is checked, so it stops on error and cancel
            // too.
            resetTimer.Stop();
            workerWindow.CloseButtonEnabled = true;
            // An error or cancel returns without showing a message from this handler.
            if (e.Error != null || e.Cancelled)
                return;
            if ((int)e.Result == 0)
            {
                DisplayMessage((int)LogMessageType.INFO_MSG, _autoReboot ? workerWindow_message60b : workerWindow_message60, true);
                if (_autoReboot)
                    svsConnManager.Reboot();
                // This blocks the form's thread for 100 ms between the reboot request and the
                // disconnect.
                Thread.Sleep(100);
                DisconnectFromSVS(true);
            }
            else
            {
                // A failure code is appended in parentheses; a result of 3, for example, ends the
                // message with " (3)".
                DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message17 + " (" + e.Result + ")", true);
            }
        }

        #endregion
    }
}
