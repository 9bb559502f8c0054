using System.Resources;
using System.Windows.Forms;

namespace PelraLor
{
    public partial class SensorSettingsWindow : Form
    {
        #region Types

        /// <summary>
        /// Marshals the enabled state onto the UI thread when the caller is on another thread.
        /// </summary>
        private delegate void SetButtonEnabledCallBack(bool enabled);

        private delegate void SetButtonImagesCheckedCallBack(int value);

        private delegate void SetRowsCallBack(object[,] rows, int rowslen);

        private delegate void SetUpdateFWLabelCallBack(string message);

        private delegate void UpdateCultureCallBack();

        private delegate void UpdateNetworkSettingsCallBack(int value);

        /// <summary>
        /// Lets a worker thread report a progress value for one task kind through Invoke.
        /// </summary>
        private delegate void UpdateProgressCallBack(int value, ProgressType progressType);

        public delegate void UserEventHandler(object sender, VisionToolLibrary5.UserEventArgs se);

        /// <summary>
        /// Tells which task a progress value belongs to.
        /// </summary>
        public enum ProgressType
        {
            NETWORK,
            MEMORY,
            FIRMWARE,
            GENERAL,
            SERIAL,
            COMMUNICATION
        }
        #endregion
    }
}
