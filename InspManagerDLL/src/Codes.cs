namespace InspManagerDLL
{
    /// <summary>
    /// Firmware update routines, as returned by Versions.CalculateFirmwareUpdateRoutine (-1 when no
    /// routine applies): 0 same firmware line, 1 back to an old-format firmware, 2 to a 2.x or
    /// bridge firmware, 3 across firmware lines (rescue firmware first), 4 special firmware.
    /// </summary>
    public enum Codes
    {
        STD_FW_UPDATE = 0,
        OLD_FW_UPDATE = 1,
        NEW_FW_UPDATE = 2,
        RESCUE_FW_UPDATE = 3,
        SPEC_FW_UPDATE = 4,
        FACTORY_UPGRADE = 5
    }
}
