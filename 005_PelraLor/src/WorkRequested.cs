using System.Windows.Forms;

namespace PelraLor
{
    /// <summary>
    /// Members from CHANGE_IP onward are numbered 0, 1, 2 in order; moving or inserting one
    /// renumbers everything after it.
    /// </summary>
    public enum WorkRequested
    {
        CHANGE_IP,
        CHANGE_INSPECTION,
        DELETE_SELECTED_SLOT,
        DELETE_ALL_SLOT,
        SAVE_INSPECTION,
        UPDATE_FIRMWARE,
        OPEN_INSPECTION,
        SELECTION_PROTOCOL,
        SPEED,
        SPEED_AND_PROTOCOL,
        UPDATE_RESCUE_FIRMWARE,
        SERIAL_CONFIGURATION,
        COMMUNICATION_CONFIGURATION,
        UPDATE_BOOT_FIRMWARE,
        TEACHBTN,
        /// <summary>
        /// Set to -1 explicitly so that "no request" stays outside the 0-based range of the real
        /// operations, and appending new members later does not change it.
        /// </summary>
        NONE = -1
    }
}
