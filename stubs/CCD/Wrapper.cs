// Stand-in for the outside CCD display-configuration wrapper (CCD.Wrapper): there is nothing to
// configure here, so it reports one active path per screen that System.Windows.Forms.Screen
// knows (path i: source i and target i, both named by that screen's DeviceName), each at its
// recommended scale, and accepts only a scale change of no steps.
using System;
using System.Windows.Forms;
using CCD.Enum;
using CCD.Struct;

namespace CCD
{
    public static class Wrapper
    {
        /// <summary>
        /// Flags are ignored and the mode count is always zero in this stub, unlike the Windows
        /// call of the same name, which also counts the source and target modes of the active
        /// paths, so modeInfoArray is never filled here.
        /// </summary>
        public static StatusCode GetDisplayConfigBufferSizes(QueryDisplayFlags flags, out int numPathArrayElements, out int numModeInfoArrayElements)
        {
            numPathArrayElements = Screen.AllScreens.Length;
            numModeInfoArrayElements = 0;
            return StatusCode.SUCCESS;
        }

        public static StatusCode QueryDisplayConfig(QueryDisplayFlags flags, ref int numPathArrayElements, DisplayConfigPathInfo[] pathInfoArray,
            ref int numModeInfoArrayElements, DisplayConfigModeInfo[] modeInfoArray, IntPtr currentTopologyId)
        {
            int count = Math.Min(Screen.AllScreens.Length, Math.Min(numPathArrayElements, pathInfoArray.Length));
            for (int i = 0; i < count; i++)
            {
                pathInfoArray[i].sourceInfo.id = (uint)i;
                pathInfoArray[i].targetInfo.id = (uint)i;
            }
            numPathArrayElements = count;
            numModeInfoArrayElements = 0;
            return StatusCode.SUCCESS;
        }

        public static StatusCode DisplayConfigGetDeviceInfo(ref DisplayConfigTargetDeviceName deviceName)
        {
            Screen screen = ScreenOf(deviceName.header);
            if (screen == null)
            {
                return StatusCode.ERROR_INVALID_PARAMETER;
            }
            // This stub gives the screen's GDI device name here, not the monitor's own friendly
            // name that Windows reports for a target.
            deviceName.monitorFriendlyDeviceName = screen.DeviceName;
            deviceName.outputTechnology = DisplayConfigVideoOutputTechnology.OTHER;
            return StatusCode.SUCCESS;
        }

        public static StatusCode DisplayConfigGetDeviceInfo(ref DisplayConfigSourceDeviceName deviceName)
        {
            Screen screen = ScreenOf(deviceName.header);
            if (screen == null)
            {
                return StatusCode.ERROR_INVALID_PARAMETER;
            }
            deviceName.viewGdiDeviceName = screen.DeviceName;
            return StatusCode.SUCCESS;
        }

        public static StatusCode DisplayConfigGetDeviceInfo(ref DisplayConfigSourceDPIScaleGet scale)
        {
            if (ScreenOf(scale.header) == null)
            {
                return StatusCode.ERROR_INVALID_PARAMETER;
            }
            scale.minScaleRel = 0;
            scale.curScaleRel = 0;
            scale.maxScaleRel = 0;
            return StatusCode.SUCCESS;
        }

        public static StatusCode DisplayConfigSetDeviceInfo(ref DisplayConfigSourceDPIScaleSet scale)
        {
            if (ScreenOf(scale.header) == null)
            {
                return StatusCode.ERROR_INVALID_PARAMETER;
            }
            return scale.scaleRel == 0 ? StatusCode.SUCCESS : StatusCode.ERROR_NOT_SUPPORTED;
        }

        private static Screen ScreenOf(DisplayConfigDeviceInfoHeader header)
        {
            Screen[] screens = Screen.AllScreens;
            return header.id < screens.Length ? screens[header.id] : null;
        }
    }
}
