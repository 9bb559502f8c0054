/*
 * Reads and changes Windows display settings. Static helpers compute the DPI scaling factor from
 * GDI device caps, read and write the per-user DPI registry values, list display modes with
 * EnumDisplaySettings, change the resolution with ChangeDisplaySettings, and build a Windows
 * version name. The instance side uses the CCD wrapper. Refresh queries the active display paths,
 * builds one DisplayData per path with its friendly name, GDI name and current/primary flags, then
 * has FillDisplayInfo add DPI percentages from GetDPIScalingInfo. The system reports DPI as
 * relative steps around a recommended level; these are mapped onto the DpiVals percentage table,
 * and SetDPIScaling turns a percentage back into a step. ListDisplayData, CurrentDisplay and
 * PrimaryDisplay return data only after Refresh has run.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Drawing;
using CCD;
using CCD.Enum;
using CCD.Struct;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Windows.Forms;

namespace LayoutEFbis
{
    /// <summary>
    /// One record per active display path. idx is the position in the path list, and the DPI fields
    /// hold DpiVals percentages, which stay 0 until FillDisplayInfo matches this record's targetID.
    /// </summary>
    public class DisplayData
    {
        public int idx = -1;
        public string FriendlyName = string.Empty;
        public string GDIName = string.Empty;
        public Luid adapterId = new Luid();
        public uint targetID = 0;
        public uint sourceID = 0;
        public bool isCurrent = false;
        public bool isPrimary = false;
        public List<uint> listAvailableDPI = new List<uint>();
        public uint currentDPI = 0;
        public uint recommendedDPI = 0;
    }

    public class ClassScreenDPI
    {
        #region supporting decl
        /// <summary>
        /// Sequential layout in the Win32 DEVMODE display order. dmSize must be set to
        /// Marshal.SizeOf of the struct before it is passed, as SetResolution does.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct DEVMODE
        {
            /// <summary>
            /// Bits for dmFields that tell ChangeDisplaySettings that dmPelsWidth and dmPelsHeight
            /// carry values.
            /// </summary>
            public const int DM_PELSWIDTH = 0x80000;
            public const int DM_PELSHEIGHT = 0x100000;
            private const int CCHDEVICENAME = 32;
            private const int CCHFORMNAME = 32;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCHDEVICENAME)]
            public string dmDeviceName;
            public short dmSpecVersion;
            public short dmDriverVersion;
            public short dmSize;
            public short dmDriverExtra;
            public int dmFields;
            public int dmPositionX;
            public int dmPositionY;
            public DMDO dmDisplayOrientation;
            public int dmDisplayFixedOutput;
            public short dmColor;
            public short dmDuplex;
            public short dmYResolution;
            public short dmTTOption;
            public short dmCollate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCHFORMNAME)]
            public string dmFormName;
            public short dmLogPixels;
            public int dmBitsPerPel;
            public int dmPelsWidth;
            public int dmPelsHeight;
            public int dmDisplayFlags;
            public int dmDisplayFrequency;
            public int dmICMMethod;
            public int dmICMIntent;
            public int dmMediaType;
            public int dmDitherType;
            public int dmReserved1;
            public int dmReserved2;
            public int dmPanningWidth;
            public int dmPanningHeight;
        }

        /// <summary>
        /// Same field sequence as DEVMODE, with the orientation typed as ScreenOrientation, and
        /// used by the EnumDisplaySettings import. With no CharSet given on the struct or on that
        /// import, the strings are marshalled as ANSI on both sides.
        /// </summary>
        public struct DEVMODE_2
        {
            private const int CCHDEVICENAME = 32;
            private const int CCHFORMNAME = 32;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCHDEVICENAME)]
            public string dmDeviceName;
            public short dmSpecVersion;
            public short dmDriverVersion;
            public short dmSize;
            public short dmDriverExtra;
            public int dmFields;
            public int dmPositionX;
            public int dmPositionY;
            public ScreenOrientation dmDisplayOrientation;
            public int dmDisplayFixedOutput;
            public short dmColor;
            public short dmDuplex;
            public short dmYResolution;
            public short dmTTOption;
            public short dmCollate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCHFORMNAME)]
            public string dmFormName;
            public short dmLogPixels;
            public int dmBitsPerPel;
            public int dmPelsWidth;
            public int dmPelsHeight;
            public int dmDisplayFlags;
            public int dmDisplayFrequency;
            public int dmICMMethod;
            public int dmICMIntent;
            public int dmMediaType;
            public int dmDitherType;
            public int dmReserved1;
            public int dmReserved2;
            public int dmPanningWidth;
            public int dmPanningHeight;
        }

        /// <summary>
        /// dmDisplayOrientation values in quarter turns: 0, 90, 180 and 270 degrees.
        /// </summary>
        public enum DMDO
        {
            DEFAULT = 0,
            D90 = 1,
            D180 = 2,
            D270 = 3
        }

        /// <summary>
        /// Index values for GetDeviceCaps. LOGPIXELSY feeds the scaling factor.
        /// DESKTOPHORZRES/DESKTOPVERTRES give the desktop's full pixel size, and HORZRES/VERTRES
        /// give the size the DC reports to this process.
        /// </summary>
        public enum DeviceCap
        {
            /// <summary>
            /// Logical pixels inch in X
            /// </summary>
            LOGPIXELSX = 88,

            /// <summary>
            /// Logical pixels inch in Y
            /// </summary>
            LOGPIXELSY = 90,

            /// <summary>
            /// VERTRES
            /// </summary>
            VERTRES = 10,

            /// <summary>
            /// HORZRES
            /// </summary>
            HORZRES = 8,

            /// <summary>
            /// DESKTOP VERTRES
            /// </summary>
            DESKTOPVERTRES = 117,

            /// <summary>
            /// DESKTOP HORZRES
            /// </summary>
            DESKTOPHORZRES = 118
        }

        /// <summary>
        /// Reason codes for the dwReason argument of ExitWindowsEx. DisconnectUserFromSession
        /// passes ApplicationIssue.
        /// </summary>
        private enum Reason : uint
        {
            ApplicationIssue = 0x00040000,
            HardwareIssue = 0x00010000,
            SoftwareIssue = 0x00030000,
            PlannedShutdown = 0x80000000,

        }
        /// <summary>
        /// Values for the uFlags argument of ExitWindowsEx. DisconnectUserFromSession passes the
        /// literal 0, which equals Logoff.
        /// </summary>
        private enum ExitFlags : uint
        {
            Logoff = 0x00000000,
            Shutdown = 0x00000001,
            Reboot = 0x00000002,
            Force = 0x00000004,
            PowerOff = 0x00000008,
            ForceIfHung = 0x00000010
        }

        [DllImport("wtsapi32.dll", SetLastError = true)]
        private static extern bool WTSDisconnectSession(IntPtr hServer, int sessionId, bool bWait);
        [DllImport("user32.dll", SetLastError = true)]
        private static extern int ExitWindowsEx(uint uFlags, uint dwReason);
        #endregion
        #region functions
        /// <summary>
        /// Only width and height are flagged as valid, so depth and refresh rate are left to the
        /// driver. Flag 0 applies the mode to the current display dynamically, and the return value
        /// of ChangeDisplaySettings is not checked.
        /// </summary>
        static void SetResolution(int w, int h)
        {
            DEVMODE dm = new DEVMODE();
            dm.dmSize = (short)Marshal.SizeOf(typeof(DEVMODE));
            dm.dmPelsWidth = w;
            dm.dmPelsHeight = h;
            dm.dmFields = DEVMODE.DM_PELSWIDTH | DEVMODE.DM_PELSHEIGHT;
            ChangeDisplaySettings(ref dm, 0);
        }

        [DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps")]
        private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int ChangeDisplaySettings(
            [In] ref DEVMODE lpDevMode,
            int dwFlags);

        [DllImport("user32.dll")]
        private static extern bool EnumDisplaySettings(string deviceName, int modeNum, ref DEVMODE_2 devMode);

        /// <summary>
        /// Retrieves the adjustment factor applied to 
        /// text and images to adjust the scale of an app 
        /// based on the DPI setting selected by user.
        /// </summary>
        /// <returns>Float value representing scaling factor.</returns>
        public static float getScalingFactor4Win7()
        {
            // get actual logical pixels per inch
            int actualScreenWidth = ClassScreenDPI.GetDeviceCaps(Graphics.FromHwnd(IntPtr.Zero).GetHdc(), (int)DeviceCap.LOGPIXELSY);
            // get default desktop values with no scaling at 96dpi, 100%
            int defaultScreenDpi = 96;
            // Calculate scale factor based on ratio
            return (float)actualScreenWidth / (float)defaultScreenDpi;
        }
        /// <summary>
        /// Retrieves the adjustment factor applied to 
        /// text and images to adjust the scale of an app 
        /// based on the DPI setting selected by user.
        /// </summary>
        /// <returns>Float value representing scaling factor.</returns>
        public static float getScalingFactor4Win10()
        {
            // Uses the same LOGPIXELSY/96 ratio as the Win7 variant, so 120 logical pixels per
            // inch gives 1.25 and 144 gives 1.5.
            return getScalingFactor4Win7();
        }

        /// <summary>
        /// Changes Screen DPI In registry
        /// You must logoff and login to system again for changes to take effect
        /// </summary>
        /// <param name="dpi">DPI='new DPI we would like to have. ' 
        /// For example 96 (100%), 120(125%), 144(150%)</param>
        public static void ChangeDPI4Win7( int dpi)
        {
            // Opens HKCU\Control Panel\Desktop for writing and stores LogPixels; an int passed to
            // SetValue is stored as a DWORD. If either key is missing, OpenSubKey returns null and
            // the chained call throws NullReferenceException.
            RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Control Panel", true).OpenSubKey(@"Desktop", true);
            ///New DPI value to set
            key.SetValue("LogPixels", dpi);
            /// To change DPI setting you must logoff and login to system again
            /// for applications to take effect
        }

        /// <summary>
        /// Writes DpiValue under the first subkey that GetSubKeyNames returns below
        /// PerMonitorSettings. It throws if that key is missing or has no subkeys, since
        /// keyNames[0] is then out of range.
        /// </summary>
        public static void ChangeDPI4Win10(int dpi, int monitorIdx)
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Control Panel", true).OpenSubKey(@"Desktop", true).OpenSubKey("PerMonitorSettings", true);
            string[] keyNames = key.GetSubKeyNames();
            key.OpenSubKey(keyNames[0],true).SetValue("DpiValue", dpi);
            // To change DPI setting you must logoff and login to system again
            // for applications to take effect
            // cheating method
            var physicalScreenSize = getCurPhisycalScreenResolution();
            // Switches the display to the first enumerated mode and then back to the current full
            // desktop size, which causes two mode changes in a row. If EnumDisplaySettings lists
            // no modes, availSizes[0] throws.
            var availSizes = getAvailableScreenResolutions();
            SetResolution(availSizes[0].Width, availSizes[0].Height);
            SetResolution(physicalScreenSize.Width, physicalScreenSize.Height);
        }
        /// <summary>
        /// Retrieves the current DPI.
        /// </summary>
        /// <returns>Returns DPI read from registry</returns>
        public static string getCurDPI4Win7()
        {
            // GetValue returns null when LogPixels is absent, and ToString then throws
            // NullReferenceException. The value comes back as text, for example "96".
            RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Control Panel", false).OpenSubKey(@"Desktop", false);
            return key.GetValue("LogPixels").ToString();
        }

        /// <summary>
        /// monitorIdx indexes the subkey names in the order GetSubKeyNames returns them. An index
        /// past the end gives an empty string, while a negative index or a missing DpiValue throws.
        /// </summary>
        public static string getCurDPI4Win10(int monitorIdx)
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Control Panel", false);
            key = key.OpenSubKey(@"Desktop", false);
            key = key.OpenSubKey(@"PerMonitorSettings", false);
            string[] keys = key.GetSubKeyNames();
            if (monitorIdx >= keys.Length)
                return string.Empty;
            key = key.OpenSubKey(keys[monitorIdx], false);
            return key.GetValue("DpiValue").ToString();
        }
        // ref: https://stackoverflow.com/questions/1287475/available-screen-resolution
        public static List<Size> getAvailableScreenResolutions()
        {
            // The mode index runs from 0 until EnumDisplaySettings returns false, and a null
            // device name means the current display. Only adjacent duplicates are collapsed:
            // 1920x1080 at 60 Hz followed by 1920x1080 at 59 Hz gives one entry, and prevFound
            // starts at 0x0 so the first mode is always added.
            List<Size>  resLst = new List<Size>();
            // get all the setting you can
            Size prevFound = new Size();
            DEVMODE_2 dm = new DEVMODE_2(); ;
            for (int i = 0; ClassScreenDPI.EnumDisplaySettings(null, i, ref dm); i++)
            {

                // Prints every enumerated mode, including the ones dropped as adjacent duplicates.
                System.Console.WriteLine("Width:{0} Height:{1} Color:{2} Frequency:{3}",
                    dm.dmPelsWidth, dm.dmPelsHeight, (1 << dm.dmBitsPerPel), dm.dmDisplayFrequency);
                if ((prevFound.Width != dm.dmPelsWidth) || (prevFound.Height != dm.dmPelsHeight))
                {
                    resLst.Add(new Size(dm.dmPelsWidth, dm.dmPelsHeight));
                    prevFound.Width = dm.dmPelsWidth;
                    prevFound.Height = dm.dmPelsHeight;
                }
            }
            return resLst;
        }
        /// <summary>
        /// Asks the screen DC for the desktop's full pixel size, independent of the DPI scaling
        /// factor.
        /// </summary>
        public static Size getCurPhisycalScreenResolution()
        {
            var desktop = Graphics.FromHwnd(IntPtr.Zero).GetHdc();
            var PhysicalScreenHeight = ClassScreenDPI.GetDeviceCaps(desktop, (int)DeviceCap.DESKTOPVERTRES);
            var PhysicalScreenWidth = ClassScreenDPI.GetDeviceCaps(desktop, (int)DeviceCap.DESKTOPHORZRES);
            return new Size(PhysicalScreenWidth, PhysicalScreenHeight);
        }
        /// <summary>
        /// Divides the DC's HORZRES/VERTRES by the LOGPIXELSY/96 factor, and Convert.ToInt32 rounds
        /// the result. For example, 1920x1080 at 120 dpi (factor 1.25) returns 1536x864.
        /// </summary>
        public static Size getCurLogicalScreenResolution4Win7()
        {
            var desktop = Graphics.FromHwnd(IntPtr.Zero).GetHdc();
            var LogicalScreenHeight = GetDeviceCaps(desktop, (int)DeviceCap.VERTRES);
            var LogicalScreenWidth = GetDeviceCaps(desktop, (int)DeviceCap.HORZRES);

            float ScreenScalingFactor = getScalingFactor4Win7();
            var PhysicalScreenHeight = Convert.ToInt32(LogicalScreenHeight / ScreenScalingFactor);
            var PhysicalScreenWidth = Convert.ToInt32(LogicalScreenWidth / ScreenScalingFactor);
            return new Size(PhysicalScreenWidth, PhysicalScreenHeight);
        }
        /// <summary>
        /// Returns HORZRES/VERTRES as the DC reports them, with no scaling applied.
        /// </summary>
        public static Size getCurLogicalScreenResolution4Win10()
        {
            var desktop = Graphics.FromHwnd(IntPtr.Zero).GetHdc();
            var LogicalScreenHeight = GetDeviceCaps(desktop, (int)DeviceCap.VERTRES);
            var LogicalScreenWidth = GetDeviceCaps(desktop, (int)DeviceCap.HORZRES);
            return new Size(LogicalScreenWidth, LogicalScreenHeight);
        }

        /// <summary>
        /// A non-empty argument is returned unchanged, which lets callers force the OS name; a null
        /// argument throws on CompareTo. Otherwise Environment.OSVersion is mapped to names such as
        /// "Windows 7 Service Pack 1", and an unrecognised version gives an empty string.
        /// </summary>
        public static string getOSInfo(string aForcedOS4DpiMenu)
        {
            if (aForcedOS4DpiMenu.CompareTo(string.Empty) != 0)
                return aForcedOS4DpiMenu;

            //Get Operating system information.
            OperatingSystem os = System.Environment.OSVersion;
            //Get version information about the os.
            Version vs = os.Version;

            //Variable to hold our return value
            string operatingSystem = "";

            if (os.Platform == PlatformID.Win32Windows)
            {
                //This is a pre-NT version of Windows
                switch (vs.Minor)
                {
                    case 0:
                        operatingSystem = "95";
                        break;
                    case 10:
                        if (vs.Revision.ToString() == "2222A")
                            operatingSystem = "98SE";
                        else
                            operatingSystem = "98";
                        break;
                    case 90:
                        operatingSystem = "Me";
                        break;
                    default:
                        break;
                }
            }
            else if (os.Platform == PlatformID.Win32NT)
            {
                switch (vs.Major)
                {
                    case 3:
                        operatingSystem = "NT 3.51";
                        break;
                    case 4:
                        operatingSystem = "NT 4.0";
                        break;
                    case 5:
                        if (vs.Minor == 0)
                            operatingSystem = "2000";
                        else
                            operatingSystem = "XP";
                        break;
                    // Any NT 6.x with a minor version of 3 or above falls through to "8.1".
                    case 6:
                        if (vs.Minor == 0)
                            operatingSystem = "Vista";
                        else if (vs.Minor == 1)
                            operatingSystem = "7";
                        else if (vs.Minor == 2)
                            operatingSystem = "8";
                        else
                            operatingSystem = "8.1";
                        break;
                    case 10:
                        operatingSystem = "10";
                        break;
                    default:
                        break;
                }
            }
            //Make sure we actually got something in our OS check
            //We don't want to just return " Service Pack 2" or " 32-bit"
            //That information is useless without the OS version.
            if (operatingSystem != "")
            {
                //Got something.  Let's prepend "Windows" and get more info.
                operatingSystem = "Windows " + operatingSystem;
                //See if there's a service pack installed.
                if (os.ServicePack != "")
                {
                    //Append it to the OS name.  i.e. "Windows XP Service Pack 3"
                    operatingSystem += " " + os.ServicePack;
                }
            }
            //Return the information we've gathered.
            return operatingSystem;
        }
        /// <summary>
        /// Calls ExitWindowsEx with flags 0 (log off) and the ApplicationIssue reason, which ends
        /// the interactive session. The result is ignored.
        /// </summary>
        public static void DisconnectUserFromSession()
        {
            ExitWindowsEx(0, (uint)Reason.ApplicationIssue);
        }

        /// <summary>
        /// Makes the two-step CCD query. GetDisplayConfigBufferSizes gives the array counts for the
        /// flags, then QueryDisplayConfig fills arrays of those sizes. On either failure it returns
        /// false and leaves the ref lists as they were passed in.
        /// </summary>
        public static bool GetPathsAndModes(ref List<CCD.Struct.DisplayConfigPathInfo> pathList, ref List<CCD.Struct.DisplayConfigModeInfo> modeList, QueryDisplayFlags flags)
        {
            int numPathArrayElements = 0;
            int numModeInfoArrayElements = 0;

            var status = Wrapper.GetDisplayConfigBufferSizes(flags, out numPathArrayElements, out numModeInfoArrayElements);
            if (status != StatusCode.SUCCESS)
                return false;

            DisplayConfigPathInfo[] pathInfos = new DisplayConfigPathInfo[numPathArrayElements];
            DisplayConfigModeInfo[] modeInfos = new DisplayConfigModeInfo[numModeInfoArrayElements];

            status = CCD.Wrapper.QueryDisplayConfig(flags, ref numPathArrayElements, pathInfos, ref numModeInfoArrayElements, modeInfos, IntPtr.Zero);
            if (status != StatusCode.SUCCESS)
                return false;

            pathList = pathInfos.OfType<DisplayConfigPathInfo>().ToList();
            modeList = modeInfos.OfType<CCD.Struct.DisplayConfigModeInfo>().ToList();

            return true;
        }
        #endregion
        #region main functions
        /// <summary>
        /// Path, mode and display lists are owned by this instance. Refresh clears them and refills
        /// them in place, so references obtained through ListDisplayData see each later refresh.
        /// </summary>
        List<CCD.Struct.DisplayConfigPathInfo> m_pathList = new List<DisplayConfigPathInfo>();
        List<CCD.Struct.DisplayConfigModeInfo> m_modeList = new List<DisplayConfigModeInfo>();
        List<DisplayData> m_ListDisplayData = new List<DisplayData>();

        /// <summary>
        /// Shown instead of the monitor's own name when the target's output technology is INTERNAL.
        /// </summary>
        private const string INTERNAL_MONITOR_NAME = "Internal Display";

        /// <summary>
        /// The percentage ladder that relative DPI steps index into. GetDPIScalingInfo uses
        /// |minScaleRel| + step, so with minScaleRel -2 a step of 1 lands on index 3, which is 175.
        /// </summary>
        public uint[] DpiVals = { 100, 125, 150, 175, 200, 225, 250, 300, 350, 400, 450, 500 };

        /// <summary>
        /// Clears all three lists before querying so that old entries never mix with new ones. If
        /// GetPathsAndModes fails, a message box is shown and the lists stay empty, so the loops
        /// below add nothing.
        /// </summary>
        public void Refresh(System.Windows.Forms.Screen curScreen)
        {

            QueryDisplayFlags flags = QueryDisplayFlags.OnlyActivePaths;
            m_pathList.Clear();
            m_modeList.Clear();
            m_ListDisplayData.Clear();
            if (!GetPathsAndModes(ref m_pathList, ref m_modeList, flags))
                System.Windows.MessageBox.Show("GetPathsAndModes() failed");

            int idx = 0;
            // Each active path yields one DisplayData in path order. A failed name lookup shows a
            // message and leaves that name empty, but the display is still added.
            foreach (var path in m_pathList)
            {
                var adapterId = new Luid();
                adapterId = path.targetInfo.adapterId;
                var targetId = path.targetInfo.id;

                var sourceAdapterId = new Luid();
                sourceAdapterId = path.sourceInfo.adapterId;
                var sourceId = path.sourceInfo.id;

                // get friendly name
                var tdn = new DisplayConfigTargetDeviceName();
                tdn.header.size = Marshal.SizeOf(typeof(DisplayConfigTargetDeviceName));
                tdn.header.type = DisplayConfigDeviceInfoType.DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_NAME;
                tdn.header.adapterId = adapterId;
                tdn.header.id = targetId;
                String friendlyName = string.Empty;
                if (Wrapper.DisplayConfigGetDeviceInfo(ref tdn) != StatusCode.SUCCESS)
                    System.Windows.MessageBox.Show("DisplayConfigGetDeviceInfo() failed");
                else
                {
                    friendlyName = String.Format("{0}", tdn.monitorFriendlyDeviceName);
                    if (tdn.outputTechnology == DisplayConfigVideoOutputTechnology.INTERNAL)
                        friendlyName = String.Format("{0}", INTERNAL_MONITOR_NAME);
                }

                // get GDIName
                var sdn = new DisplayConfigSourceDeviceName();
                sdn.header.size = Marshal.SizeOf(typeof(DisplayConfigSourceDeviceName));
                sdn.header.type = DisplayConfigDeviceInfoType.DISPLAYCONFIG_DEVICE_INFO_GET_SOURCE_NAME;
                sdn.header.adapterId = sourceAdapterId;
                sdn.header.id = sourceId;
                String gdiName = string.Empty;
                if (Wrapper.DisplayConfigGetDeviceInfo(ref sdn) != StatusCode.SUCCESS)
                    System.Windows.MessageBox.Show("DisplayConfigGetDeviceInfo() failed");
                else
                {
                    // The GDI name is the string that is compared with Screen.DeviceName below to
                    // set the current and primary flags.
                    gdiName = String.Format("{0}", sdn.viewGdiDeviceName);
                }

                // save display information
                DisplayData dispData = new DisplayData();
                dispData.idx = idx;
                dispData.FriendlyName = friendlyName;
                dispData.GDIName = gdiName;
                dispData.adapterId = adapterId;
                dispData.sourceID = sourceId;
                dispData.targetID = targetId;
                dispData.isCurrent = (curScreen.DeviceName.CompareTo(dispData.GDIName) == 0);
                // When curScreen is primary, only the display with its GDI name is flagged. When
                // it is not, every display with a different name is flagged, so with three
                // displays two can be marked primary and PrimaryDisplay returns the first of them.
                dispData.isPrimary = (curScreen.Primary && curScreen.DeviceName.CompareTo(dispData.GDIName) == 0) || (!curScreen.Primary && curScreen.DeviceName.CompareTo(dispData.GDIName) != 0);
                m_ListDisplayData.Add(dispData);
                idx++;
            }
            // load and save dpi info
            foreach (DisplayData dispData in m_ListDisplayData)
            {
                // Runs after the list is complete because FillDisplayInfo returns early on an
                // empty list and searches the list by targetID.
                FillDisplayInfo(dispData.adapterId, dispData.sourceID, dispData.targetID);
            }
        }
        /// <summary>
        /// The get-DPI-scale request returns the minimum, current and maximum as steps relative to
        /// the recommended level, which is step 0. For example, min -2, cur 0 and max 3 give
        /// absCurIndex 2, which requires at least 6 table entries, and yield current 150,
        /// recommended 150 and maximum 225.
        /// </summary>
        public DPIScalingInfo GetDPIScalingInfo(Luid adapterID, uint sourceID)
        {
            DPIScalingInfo info = new DPIScalingInfo();
            DisplayConfigSourceDPIScaleGet scaleGet = new DisplayConfigSourceDPIScaleGet();
            scaleGet.header.size = Marshal.SizeOf(typeof(DisplayConfigSourceDPIScaleGet));
            scaleGet.header.type =
                CCD.Enum.DisplayConfigDeviceInfoType.DISPLAYCONFIG_DEVICE_INFO_GET_DPI_SCALE;
            scaleGet.header.adapterId = adapterID;
            scaleGet.header.id = sourceID;
            StatusCode status = Wrapper.DisplayConfigGetDeviceInfo(ref scaleGet);
            // A failed call is reported only by a message box. The clamping is skipped, but the
            // mapping below still runs on whatever the struct holds.
            if (status != StatusCode.SUCCESS)
                System.Windows.MessageBox.Show("DisplayConfigGetDeviceInfo() failed");
            else
            {
                // Keeps the current step within [min, max] so the table index computed below
                // cannot pass the maximum's index.
                if (scaleGet.curScaleRel < scaleGet.minScaleRel)
                    scaleGet.curScaleRel = scaleGet.minScaleRel;
                else if (scaleGet.curScaleRel > scaleGet.maxScaleRel)
                    scaleGet.curScaleRel = scaleGet.maxScaleRel;
            }
            int absCurIndex = Math.Abs(scaleGet.minScaleRel);
            // If the table cannot reach the maximum step, info is returned with bInitDone false
            // and its percentages unset.
            if (DpiVals.Length >= absCurIndex + scaleGet.maxScaleRel + 1)
            {
                info.current = DpiVals[absCurIndex + scaleGet.curScaleRel];
                info.recommended = DpiVals[absCurIndex + 0];
                info.maximum = DpiVals[absCurIndex + scaleGet.maxScaleRel];
                info.bInitDone = true;
            }
            else
                return info;
            return info;
        }

        /// <summary>
        /// Returns false only when the display list is empty. It returns true even when no entry
        /// has this targetID, and in that case nothing is changed.
        /// </summary>
        public bool FillDisplayInfo(Luid adapterID, uint sourceID, uint targetID)
        {
            if (m_ListDisplayData.Count == 0)
                return false;

            // per display dpi
            DPIScalingInfo dpiInfo = GetDPIScalingInfo(adapterID, sourceID);
            for (int i = 0; i < m_ListDisplayData.Count; i++)
            {
                // Only the first entry with a matching targetID is updated, because of the break
                // below.
                if (m_ListDisplayData[i].targetID == targetID)
                {
                    m_ListDisplayData[i].currentDPI = dpiInfo.current;
                    m_ListDisplayData[i].recommendedDPI = dpiInfo.recommended;
                    m_ListDisplayData[i].listAvailableDPI.Clear();
                    for (int j = 0; j < DpiVals.Length; j++)
                    {
                        // Keeps the DpiVals entries within the inclusive range mininum..maximum;
                        // with 100 and 225 the list becomes 100, 125, 150, 175, 200 and 225.
                        if (DpiVals[j] >= dpiInfo.mininum && DpiVals[j] <= dpiInfo.maximum)
                        {
                            m_ListDisplayData[i].listAvailableDPI.Add(DpiVals[j]);
                        }
                    }
                    break;
                }
            }
            return true;
        }

        /// <summary>
        /// Takes a percentage, clamps it to the display's range and converts it into a step
        /// relative to the recommended level. For example, recommended 150 is index 2 and a target
        /// of 200 is index 4, so scaleRel is 2. A value equal to the current percentage returns
        /// true without any call.
        /// </summary>
        public bool SetDPIScaling(Luid adapterID, uint sourceID, uint dpiPercentToSet)
        {
            DPIScalingInfo info = GetDPIScalingInfo(adapterID, sourceID);
            if (dpiPercentToSet == info.current)
                return true;
            if (dpiPercentToSet < info.mininum)
                dpiPercentToSet = info.mininum;
            else if (dpiPercentToSet > info.maximum)
                dpiPercentToSet = info.maximum;

            int dpiValPercent = -1;
            int indexOfRecommendedDPIScaling = -1;
            {
                for (int i = 0; i < DpiVals.Length; i++)
                {
                    if (DpiVals[i] == dpiPercentToSet)
                        dpiValPercent = i;
                    if (DpiVals[i] == info.recommended)
                        indexOfRecommendedDPIScaling = i;
                }
            }
            // The percentage after clamping must equal a DpiVals entry exactly, so a value such as
            // 110 returns false, as does a recommended value missing from the table.
            if (dpiValPercent == -1 || indexOfRecommendedDPIScaling == -1)
                return false;

            int offset = dpiValPercent - indexOfRecommendedDPIScaling;

            DisplayConfigSourceDPIScaleSet set = new DisplayConfigSourceDPIScaleSet();
            set.header.adapterId = adapterID;
            set.header.id = sourceID;
            set.header.size = Marshal.SizeOf(typeof(DisplayConfigSourceDPIScaleSet));
            set.header.type = CCD.Enum.DisplayConfigDeviceInfoType.DISPLAYCONFIG_DEVICE_INFO_SET_DPI_SCALE;
            set.scaleRel = offset;
            StatusCode status = Wrapper.DisplayConfigSetDeviceInfo(ref set);
            if (status != StatusCode.SUCCESS)
                return false;
            return true;
        }
        #region Getter Setter
        /// <summary>
        /// Returns the live list itself, not a copy, so it is empty until Refresh runs and changes
        /// each time Refresh runs.
        /// </summary>
        public List<DisplayData> ListDisplayData
        {
            get { return m_ListDisplayData; }
        }

        /// <summary>
        /// The first display whose GDI name matched the screen given to Refresh, or null before
        /// Refresh or when nothing matched.
        /// </summary>
        public DisplayData CurrentDisplay
        {
            get
            {
                foreach (DisplayData dispData in m_ListDisplayData)
                {
                    if (dispData.isCurrent)
                        return dispData;
                }
                return null;
            }
        }

        /// <summary>
        /// The first display flagged primary by Refresh, or null when none was flagged.
        /// </summary>
        public DisplayData PrimaryDisplay
        {
            get
            {
                foreach (DisplayData dispData in m_ListDisplayData)
                {
                    if (dispData.isPrimary)
                        return dispData;
                }
                return null;
            }
        }
        #endregion
        #endregion
    }
}
