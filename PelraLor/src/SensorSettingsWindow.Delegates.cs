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
            COMMUNICATION,

            // The main window's names for the same bars.
            TCPIP = NETWORK,
            INSPECTION = MEMORY,
            BAR = MEMORY,
            InspStatus = MEMORY,
            FW = FIRMWARE,
            BARS = FIRMWARE,
            PROTOCOL = GENERAL,
            DIG_IO = GENERAL,
            // Bars this window does not have; their progress is ignored.
            FTP = COMMUNICATION + 1,
            IPerf2,
            Flasher
        }

        /// <summary>
        /// The value UpdateNetworkSettings refreshes; each property setter passes its own.
        /// </summary>
        private enum NetworkValues
        {
            IP,
            MASK,
            NAME,
            MAC,
            DHCP,
            SIP,
            SMASK
        }

        /// <summary>
        /// Columns of a row handed to SetRows (slot number, name, image flag, running flag).
        /// </summary>
        private enum DataGridColumn
        {
            NAME_COLUMN = 1,
            IMAGE_COLUNM,
            CHECK_COLUMN
        }

        /// <summary>
        /// Which of the three image radio buttons SetButtonImagesChecked selects.
        /// </summary>
        private enum InspectionType
        {
            LOAD_AND_OPEN = 1,
            LOAD,
            NONE
        }

        /// <summary>
        /// The serial kinds are also the items of comProtocolComboBox; 2 is sent for Ethernet.
        /// </summary>
        private enum CommunicationType
        {
            SERIAL232,
            SERIAL422,
            ETHERNET
        }
        #endregion
    }
}
