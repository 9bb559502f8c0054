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
        UPDATE_BOOTLOADER_FIRMWARE,
        TEACHBTN,
        /// <summary>
        /// Set to -1 explicitly so that "no request" stays outside the 0-based range of the real
        /// operations, and appending new members later does not change it.
        /// </summary>
        NONE = -1,

        // The main window's names for the same requests: the settings-window event handler, the
        // worker, its progress and its result each use their own set.
        CHANGE_NETWORK_SETTINGS = CHANGE_IP,
        SetTCPIP = CHANGE_IP,
        none = CHANGE_IP,
        SetCurrentScript = CHANGE_INSPECTION,
        statusUpdate = CHANGE_INSPECTION,
        ERASE_SELECTED = DELETE_SELECTED_SLOT,
        DeleteInspection = DELETE_SELECTED_SLOT,
        checkedItemDelete = DELETE_SELECTED_SLOT,
        ERASE_ALL = DELETE_ALL_SLOT,
        DeleteAllInspections = DELETE_ALL_SLOT,
        allDelete = DELETE_ALL_SLOT,
        SaveInspection = SAVE_INSPECTION,
        sensorSave = SAVE_INSPECTION,
        UpdateFw = UPDATE_FIRMWARE,
        FirmwareUpdate = UPDATE_FIRMWARE,
        LOAD_INSPECTION = OPEN_INSPECTION,
        LoadInspection = OPEN_INSPECTION,
        loadOneEF = OPEN_INSPECTION,
        DOWNLOAD = OPEN_INSPECTION,
        WORK_OPEN_FROM_V = OPEN_INSPECTION,
        // Protocol only, speed (clock) only, and both.
        IRTOUCHSYSTEM_SETUP = SELECTION_PROTOCOL,
        SetDigitalIO = SELECTION_PROTOCOL,
        INSPECTION_SELECTION_PROTOCOL = SPEED,
        SetClockMode = SPEED,
        IRTOUCHSYSTEM_PROTOCOL_SETUP = SPEED_AND_PROTOCOL,
        SetAllDigitalIO = SPEED_AND_PROTOCOL,
        // The main window calls the rescue firmware "boot" and the boot firmware "bootloader".
        UPDATE_BOOT_FIRMWARE = UPDATE_RESCUE_FIRMWARE,
        UpdateRescueFw = UPDATE_RESCUE_FIRMWARE,
        RescueFirmwareUpdate = UPDATE_RESCUE_FIRMWARE,
        UpdateBootFw = UPDATE_BOOTLOADER_FIRMWARE,
        BootFirmwareUpdate = UPDATE_BOOTLOADER_FIRMWARE,
        SetSerialParam = SERIAL_CONFIGURATION,
        SetTriggerOnly = COMMUNICATION_CONFIGURATION,
        idle = NONE
    }
}
