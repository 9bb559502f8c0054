namespace LayoutEFbis
{
    using System;

    /// <summary>
    /// What a link (sensor, simulator or discovery) tells its owner: type is one of the Label or
    /// COMMANDS codes, valueArray its data (null when there is none).
    /// </summary>
    public class SVSEventArgs : EventArgs
    {
        public int type;
        public object[] valueArray;

        public SVSEventArgs(int type, object[] valueArray)
        {
            this.type = type;
            this.valueArray = valueArray;
        }

        public SVSEventArgs(COMMANDS command, object[] valueArray)
            : this((int)command, valueArray)
        {
        }

        /// <summary>
        /// Codes of the sensor link, as Form1.SVSStatusChanged switches on them.
        /// </summary>
        public enum Label
        {
            // A live frame: { file name (null while the focusing tool shows), SVSFrame }.
            IMMAGINI = 0,
            // Live was stopped by the link (an answer to SNAP that is neither OK nor NODATA).
            BAD_MSG = 2,
            // The link to the sensor is lost (no answer within the watchdog time, or a broken
            // answer); the link has already been closed.
            MV_HLTESP_ERR = 5,
            // A command failed after the link was dropped: { command name }.
            MV_CMD_ERR = 6,
        }

        /// <summary>
        /// Codes of the simulator link, as Form1.SVSSimStatusChanged reads them.
        /// </summary>
        public enum COMMANDS
        {
            // The connection with the simulator was closed.
            CLOSECONNECTION = 0,
        }
    }
}
