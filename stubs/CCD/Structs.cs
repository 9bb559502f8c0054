// Stand-in for the structs of the outside CCD display-configuration wrapper (CCD.Struct): a
// display path joins a source (what Windows.Forms calls a Screen) to a target (the monitor).
using CCD.Enum;

namespace CCD.Struct
{
    /// <summary>
    /// Adapter id; the stand-in has one adapter, the default value.
    /// </summary>
    public struct Luid
    {
    }

    public struct DisplayConfigPathSourceInfo
    {
        public Luid adapterId;
        public uint id;
    }

    public struct DisplayConfigPathTargetInfo
    {
        public Luid adapterId;
        public uint id;
    }

    public struct DisplayConfigPathInfo
    {
        public DisplayConfigPathSourceInfo sourceInfo;
        public DisplayConfigPathTargetInfo targetInfo;
    }

    public struct DisplayConfigModeInfo
    {
    }

    public struct DisplayConfigDeviceInfoHeader
    {
        public DisplayConfigDeviceInfoType type;
        public int size;
        public Luid adapterId;
        public uint id;
    }

    public struct DisplayConfigTargetDeviceName
    {
        public DisplayConfigDeviceInfoHeader header;
        public DisplayConfigVideoOutputTechnology outputTechnology;
        public string monitorFriendlyDeviceName;
    }

    public struct DisplayConfigSourceDeviceName
    {
        public DisplayConfigDeviceInfoHeader header;
        public string viewGdiDeviceName;
    }

    /// <summary>
    /// DPI scale steps relative to the recommended scale.
    /// </summary>
    public struct DisplayConfigSourceDPIScaleGet
    {
        public DisplayConfigDeviceInfoHeader header;
        public int minScaleRel;
        public int curScaleRel;
        public int maxScaleRel;
    }

    public struct DisplayConfigSourceDPIScaleSet
    {
        public DisplayConfigDeviceInfoHeader header;
        public int scaleRel;
    }
}
