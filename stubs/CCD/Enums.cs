// Stand-in for the enums of the outside CCD display-configuration wrapper (CCD.Enum), with the
// values of the Windows display-config API they mirror.
namespace CCD.Enum
{
    public enum StatusCode
    {
        SUCCESS = 0,
        ERROR_NOT_SUPPORTED = 50,
        ERROR_INVALID_PARAMETER = 87
    }

    public enum QueryDisplayFlags
    {
        OnlyActivePaths = 2
    }

    public enum DisplayConfigDeviceInfoType
    {
        DISPLAYCONFIG_DEVICE_INFO_SET_DPI_SCALE = -4,
        DISPLAYCONFIG_DEVICE_INFO_GET_DPI_SCALE = -3,
        DISPLAYCONFIG_DEVICE_INFO_GET_SOURCE_NAME = 1,
        DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_NAME = 2
    }

    public enum DisplayConfigVideoOutputTechnology
    {
        OTHER = -1,
        INTERNAL = unchecked((int)0x80000000)
    }
}
