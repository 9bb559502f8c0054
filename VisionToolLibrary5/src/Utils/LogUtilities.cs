/*
 * Appends timestamped lines to a text log file when debug mode is 1, and reports the machine's
 * network identity as MAC, IPv4 address and subnet joined by '&'. Every PrintLogMessage overload
 * ends in the string version, which opens, writes and closes the file on each call. GetMyAddresses
 * reads adapter settings through WMI, falls back to the framework's interface list when WMI throws
 * NotImplementedException, and in both cases prefers an adapter whose gateway is in its address's
 * class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Net.Sockets;

using System.IO;

namespace VisionToolLibrary5.Utils
{
    public static class LogUtilities
    {
        /// <summary>
        /// Only the value 1 enables writing; any other value makes PrintLogMessage do nothing.
        /// </summary>
        private static int _debugMODE = 1;
        /// <summary>
        /// Captured once when the class is initialized, so later changes to the current directory
        /// do not move the default log file.
        /// </summary>
        private static string _initialDir = Environment.CurrentDirectory;
        private static string _logFileName = Path.Combine(_initialDir , "LogFile.txt");
        
        /// <summary>
        /// Read on every write, so a new path takes effect from the next message.
        /// </summary>
        public static string LogFileName
        {
            get
            {
                return _logFileName;
            }
            set
            {
                _logFileName = value;
            }
        }
        public static int DebugMODE 
        {
            get
            {
                return _debugMODE;
            }
            set
            {
                _debugMODE = value;
            }
        }
        public static void PrintLogMessage()
        {
            PrintLogMessage("");
        }
        /// <summary>
        /// A missing file is created, and an existing one is appended to with FileShare.ReadWrite
        /// so others may keep it open. Each line is '[' + culture-formatted time + '.' +
        /// milliseconds + ']:' + tab + message; milliseconds are not padded, so 7 ms prints as
        /// '.7'. Exceptions are caught and written to the console, so logging failures do not reach
        /// the caller.
        /// </summary>
        public static void PrintLogMessage(String message)
        {
            try
            {
                if (_debugMODE == 1)
                {
                    FileInfo fi = new FileInfo(LogFileName);

                    if (!fi.Exists)
                        using (FileStream fileStream = fi.Create())
                        {
                            using (StreamWriter w = new StreamWriter(fileStream))
                            {
                                DateTime today = DateTime.Now;
                                w.WriteLine("[" + today + "." + today.Millisecond + "]:\t" + message);
                            }
                        }
                    else
                        using (FileStream fileStream = fi.Open(FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                            using (StreamWriter w = new StreamWriter(fileStream))
                            {
                                DateTime today = DateTime.Now;
                                w.WriteLine("[" + today + "." + today.Millisecond + "]:\t" + message);
                            }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Eccezione nella scrittura del log file: " + ex.Message);
            }
        }
        public static void PrintLogMessage(Exception e)
        {
            // Message, source and stack trace form one entry split by newlines, so only its first
            // line carries the timestamp.
            PrintLogMessage(e.Message + "\nsource: " + e.Source + "\n" + e.StackTrace);
        }
        public static void NodeNotFoundMessage(String toolType, String xmlNode)
        {
            PrintLogMessage("XmlParser - " + toolType + ": NODE " + xmlNode + " NOT FOUND!");
        }

        public static void UnknownNodeFoundMessage(String toolType, String parserVersion, String xmlNode)
        {
            PrintLogMessage("XmlParser - " + toolType + " - " + parserVersion + " - FOUND UNKNOWN NODE: " + xmlNode);
        }

        /// <summary>
        /// Only the fourth field changes: 10 becomes 11, while 255 becomes 254. Fields beyond the
        /// fourth are dropped; fewer than four fields or a non-numeric fourth field throws.
        /// </summary>
        public static string CalculateSuggestedIP(string currentIP)
        {
            string[] fields = currentIP.Split(new char[] { '.' });
            int lastField = Convert.ToInt32(fields[3]);
            if (lastField < 255)
                lastField++;
            else
                lastField--;
            return fields[0] + "." + fields[1] + "." + fields[2] + "." + lastField;

        }
        /// <summary>
        /// Grouping by first octet; D also covers every value from 224 upward, and NONE is only a
        /// starting value, never returned by GetIPClass.
        /// </summary>
        enum IP_CLASSES
        {
            A, B, C, D, NONE
        }
        /// <summary>
        /// For example 10 gives A, 172 gives B, 192 gives C and 230 gives D; a non-numeric first
        /// field makes int.Parse throw.
        /// </summary>
        private static IP_CLASSES GetIPClass(string ipAddress)
        {
            IP_CLASSES ipClass = IP_CLASSES.NONE;
            string[] fields = ipAddress.Split(new char[] { '.' });
            int firstField = int.Parse(fields[0]);

            if (firstField < 128)
                ipClass = IP_CLASSES.A;
            else if (firstField > 127 && firstField < 192)
                ipClass = IP_CLASSES.B;
            else if (firstField > 191 && firstField < 224)
                ipClass = IP_CLASSES.C;
            else
                ipClass = IP_CLASSES.D;

            return ipClass;
        }
        public static string GetMyAddresses()
        {
            //Declare ob as a new ManagementObjectSearcher Object
            ManagementObjectSearcher query = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration");

            ManagementObjectCollection objCol;
            try
            {
                objCol = query.Get();
            }
            catch (NotImplementedException)
            {
                // No WMI here (Mono): the machine's own interfaces instead.
                return GetMyAddressesFromInterfaces();
            }

            string macAddress = "";
            string ipAddress = "0.0.0.0";
            string ipSubnet = "0.0.0.0";

            string result = macAddress + "&" + ipAddress + "&" + ipSubnet;

            IP_CLASSES myIPAddressClass = IP_CLASSES.NONE;
            Boolean sameClassAddressesFound = false;

            //List of all returned NetworkAdapterConfigurations
            foreach (ManagementObject objMO in objCol)
            {
                int index = int.Parse(objMO["Index"].ToString());
                //if IP is enabled
                if ((bool)objMO["IPEnabled"])
                {
                    //Grab the MacAddress
                    macAddress = (String)objMO["MacAddress"];
                    //grab the IpAdress (only first element)
                    ipAddress = ((string[])objMO["IPAddress"])[0];
                    myIPAddressClass = GetIPClass(ipAddress);
                    //grab the subnet
                    ipSubnet = ((string[])objMO["IPSubnet"])[0];
                    // An adapter failing this check is not matched, but its MAC, address and
                    // subnet stay in the variables that the fallback below uses.
                    if (!ipAddress.Equals("") && !ipSubnet.Equals("") && !(ipAddress.Equals("0.0.0.0")))
                    {
                        // With no gateway the class stays NONE, which never equals an address
                        // class, so such an adapter cannot be chosen.
                        IP_CLASSES defaultGatewayClass = IP_CLASSES.NONE;
                        String[] defaultGateway = (String[])objMO["DefaultIPGateway"];
                        if (defaultGateway != null && !defaultGateway[0].Equals(""))
                        {
                            defaultGatewayClass = GetIPClass(defaultGateway[0]);
                        }
                        if (defaultGatewayClass.Equals(myIPAddressClass))
                        {
                            result = macAddress + "&" + ipAddress + "&" + ipSubnet;
                            sameClassAddressesFound = true;
                            break;
                        }

                    }
                }
            }
            // Without a match, the result comes from the last IP-enabled adapter iterated, whether
            // or not it passed the checks, or from the defaults if there was none.
            if (!sameClassAddressesFound)
            {
                result = macAddress + "&" + ipAddress + "&" + ipSubnet;
            }

            return result;
        }

        /// <summary>
        /// GetMyAddresses by the same rule where WMI is missing: the first up interface with an IPv4
        /// address whose first IPv4 gateway is of the address's class, else the last one seen.
        /// </summary>
        private static string GetMyAddressesFromInterfaces()
        {
            string result = "&0.0.0.0&0.0.0.0";
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces().Where(a => a.OperationalStatus == OperationalStatus.Up))
            {
                IPInterfaceProperties properties = adapter.GetIPProperties();
                UnicastIPAddressInformation address = properties.UnicastAddresses.FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork);
                if (address != null)
                {
                    // The MAC bytes are written as two-digit hex and joined by colons.
                    result = string.Join(":", adapter.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2"))) + "&" + address.Address + "&" + address.IPv4Mask;
                    GatewayIPAddressInformation gateway = properties.GatewayAddresses.FirstOrDefault(g => g.Address.AddressFamily == AddressFamily.InterNetwork);
                    if (gateway != null && GetIPClass(gateway.Address.ToString()) == GetIPClass(address.Address.ToString()))
                    {
                        break;
                    }
                }
            }

            return result;
        }
    }
}
