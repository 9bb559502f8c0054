using System;
using System.ComponentModel;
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
            stepsPanel1_UserEvent(sender, new UserEventArgs(1, 1, ((ToolStripItem)sender).Tag));
        }

        private void saveOnPCToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PreSavingOnPC();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void FSLoadImage_Click(object sender, EventArgs e)
        {
            LoadImagesIntoFilmStrip();
        }

        private void FSUnload_Click(object sender, EventArgs e)
        {
            filmStripContainer1.FilmStrip.Clear();
        }

        /// <summary>
        /// Image, outputs and statistics buttons show their view in the image area.
        /// </summary>
        private void panelButton_Click(object sender, EventArgs e)
        {
            if (sender == sButton)
                InitDiagnosticView();
            else if (sender == oButton)
                SetButtonSelected(oButton, logicalToolContainer);
            else
                SetButtonSelected(ipButton, toolContainer1);
        }

        #endregion

        #region Factory reset

        /// <summary>
        /// After a yes, resetWorker puts the sensor back to its factory settings and test
        /// inspection; resetTimer limits the run.
        /// </summary>
        private void factoryResetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (resetWorker.IsBusy)
            {
                DisplayMessage(2, workerWindow_message32);
                LogUtilities.PrintLogMessage("resetWorker busy.");
                return;
            }
            questionWindow = new QuestionWindowVariableDim(culture, this);
            questionWindow.NO_VISIBLE = false;
            questionWindow.Message = questionWindow_message9;
            if (questionWindow.ShowDialog() != DialogResult.OK)
                return;
            if (_live)
                StopLive();
            workerWindowMessage = workerWindow_message16;
            DisplayMessage(3, workerWindowMessage, false);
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
            resetTimer.Stop();
            workerWindow.CloseButtonEnabled = true;
            if (e.Error != null || e.Cancelled)
                return;
            if ((int)e.Result == 0)
            {
                DisplayMessage(3, _autoReboot ? workerWindow_message60b : workerWindow_message60, true);
                if (_autoReboot)
                    svsConnManager.Reboot();
                Thread.Sleep(100);
                DisconnectFromSVS(true);
            }
            else
            {
                DisplayMessage(2, workerWindow_message17 + " (" + e.Result + ")", true);
            }
        }

        #endregion
    }
}
