// Stands in for the vision sensor (a device) that LayoutEFbis.SVSConnectionHandler talks to over
// TCP: commands are text ending in a zero byte ("CMD" or "CMD&arg"), answers are text ending in a
// zero byte, and images, results, inspections and firmware travel as raw bytes next to them.
// It keeps what the client sets (settings, inspections per slot, current script) in memory and
// makes up 8-bit images of the resolution the client set. On an address other than loopback it
// also answers LayoutEFbis.SVSDiscoveryManager's UDP broadcasts (port 5091) from its settings:
// only inside a network namespace made for it. Usage: SensorStandIn [ip] [port]; port 0 picks a
// free one. The first line on stdout is the port it listens on.
namespace Stubs
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;

    public static class SensorStandIn
    {
        public const int DefaultPort = 5092;
        private const int DiscoveryPort = 5091;
        private const int DiscoveryReplyPort = 5090;
        private const int SlotCount = 8;
        private const int KeptImagesMax = 10;

        // Latin-1 passes every byte through unchanged, so names come back as they were sent.
        private static readonly Encoding Wire = Encoding.GetEncoding(28591);
        private static readonly string[] Resolutions = { "VGA", "QVGA", "QQVGA" };
        private static readonly object Device = new object();
        private static readonly byte[][] Slots = new byte[SlotCount][];
        private static readonly List<byte[]> KeptImages = new List<byte[]>();
        private static byte[] newFirmware = new byte[0];
        private static int frameCounter;
        private static int partCounter;

        /// <summary>Sessions that their client ended with DISCONNECT (not by dropping the link).</summary>
        public static int Disconnects;

        // What GETx reads back and SETx writes, by x. The first entries are the device's own.
        private static readonly Dictionary<string, string> Settings = new Dictionary<string, string>
        {
            { "SVSFWVER", "ST2.4.0.1" }, { "HARDWAREREV", "3" }, { "MODELTYPE", "255" },
            { "BSVERSION", "4.0" }, { "COREAFWVER", "4.0.1" }, { "COREBFWVER", "4.0.1" },
            { "IMGPROCLIBVER", "4.0.1" }, { "IMAGERVER", "1" }, { "SILICONVER", "1" },
            { "MAC", "02:00:00:00:00:01" }, { "BOOTLOADERTYPE", "1.2DUALFREQ" },
            { "SVSNAME", "StandIn" }, { "VSMNAME", "StandIn" }, { "NETMASK", "255.0.0.0" },
            { "DHCPSTATUS", "OFF" }, { "CLOCKMODE", "NORMAL" }, { "INSPSELMODE", "BASIC" },
            { "TEACHBTN", "1" }, { "PULSEDURATION", "10" }, { "EXPTIME", "5000" }, { "GAIN", "16" },
            { "RESOLUTION", "0" }, { "OKRESSTRING", "0" }, { "LENGHTRESSTRING", "0" },
            { "TRIGGERSTRING", "TRIGGER" }, { "_UART_BAUDRATE", "9600" }, { "_UART_DATABITS", "8" },
            { "_UART_PARITY", "NONE" }, { "_UART_STOPBITS", "1" }, { "SERIALCOM", "0" },
            { "_UART_STARTSTRING", "\x02" }, { "_UART_STOPSTRING", "\r\n" },
            { "STATUS", "LIVE" }, { "CURRENTSCRIPTID", "-1" },
        };

        public static void Main(string[] args)
        {
            TcpListener listener = Start(args.Length > 0 ? args[0] : "127.0.0.1", args.Length > 1 ? int.Parse(args[1]) : DefaultPort);
            Console.WriteLine(((IPEndPoint)listener.LocalEndpoint).Port);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Listens on ip:port and serves each connection on its own thread until the returned
        /// listener is stopped.
        /// </summary>
        public static TcpListener Start(string ip, int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Parse(ip), port);
            listener.Start();
            Settings["IPADDR"] = ip;
            Settings["STATICIPADDR"] = ip;
            if (!IPAddress.IsLoopback(IPAddress.Parse(ip)))
            {
                UdpClient discovery = new UdpClient(new IPEndPoint(IPAddress.Any, DiscoveryPort));
                new Thread(() => AnswerDiscovery(discovery)) { IsBackground = true }.Start();
            }

            Thread accept = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        new Thread(() => Serve(client)) { IsBackground = true }.Start();
                    }
                }
                catch (Exception)
                {
                    // The listener was stopped.
                }
            });
            accept.IsBackground = true;
            accept.Start();
            return listener;
        }

        /// <summary>
        /// Answers a search (SVSDISCOVER) with the reply the client lists: its MAC (a field the
        /// client does not read), IP, name and mask; and a change
        /// (SETIPADDR&amp;SVSDISCOVERREPLY&amp;ip&amp;mask&amp;SENSORNAME&amp;name) by keeping the new values
        /// and SETIPADDROK. Replies go to the asker's port 5090.
        /// </summary>
        private static void AnswerDiscovery(UdpClient discovery)
        {
            while (true)
            {
                IPEndPoint asker = null;
                string[] request = Wire.GetString(discovery.Receive(ref asker)).TrimEnd('\0').Split('&');
                string reply = null;
                lock (Device)
                {
                    if (request[0] == "SVSDISCOVER")
                    {
                        reply = "SVSDISCOVERREPLY&" + Settings["MAC"] + "&" + Settings["IPADDR"] + "&" + Settings["SVSNAME"] + "&" + Settings["NETMASK"];
                    }
                    else if (request[0] == "SETIPADDR" && request.Length == 6 && request[4] == "SENSORNAME")
                    {
                        Settings["IPADDR"] = Settings["STATICIPADDR"] = request[2];
                        Settings["NETMASK"] = request[3];
                        Settings["SVSNAME"] = request[5];
                        reply = "SETIPADDROK";
                    }
                }

                if (reply != null)
                {
                    discovery.Send(Wire.GetBytes(reply), reply.Length, new IPEndPoint(asker.Address, DiscoveryReplyPort));
                }
            }
        }

        private static void Serve(TcpClient client)
        {
            try
            {
                using (client)
                {
                    client.NoDelay = true;
                    NetworkStream stream = client.GetStream();
                    string command;
                    while ((command = ReadText(stream)) != null && command != "DISCONNECT")
                    {
                        if (command.Length > 0)
                        {
                            lock (Device)
                            {
                                try
                                {
                                    Answer(command, stream);
                                }
                                catch (Exception ex) when (!(ex is IOException))
                                {
                                    // A missing or malformed argument.
                                    Reply(stream, "ERR&BADVALUE");
                                }
                            }
                        }
                    }

                    if (command == "DISCONNECT")
                    {
                        Interlocked.Increment(ref Disconnects);
                    }
                }
            }
            catch (Exception)
            {
                // The client went away.
            }
        }

        private static void Answer(string command, Stream stream)
        {
            int amp = command.IndexOf('&');
            string name = amp < 0 ? command : command.Substring(0, amp);
            string arg = amp < 0 ? "" : command.Substring(amp + 1);
            byte[] current = CurrentInspection();

            switch (name)
            {
                case "RUALIVE":
                    Reply(stream, "IMALIVE");
                    break;
                case "SNAP":
                    Reply(stream, "OK", Frame());
                    break;
                case "GETIMAGE":
                    // Pixels only, no text: image n kept from the run, else a new frame.
                    int image = int.Parse(arg);
                    byte[] pixels = image < KeptImages.Count ? KeptImages[image] : Frame();
                    stream.Write(pixels, 0, pixels.Length);
                    break;
                case "GETIMAGESNUM":
                    Reply(stream, "OK&" + KeptImages.Count);
                    break;
                case "GETINSPRESULT":
                    if (current == null)
                    {
                        Reply(stream, "NODATA");
                        break;
                    }

                    // One frame per result, as a sensor in run mode takes them.
                    Thread.Sleep(100);
                    byte[] frame = Frame();
                    KeptImages.Add(frame);
                    if (KeptImages.Count > KeptImagesMax)
                    {
                        KeptImages.RemoveAt(0);
                    }

                    partCounter++;
                    Reply(stream, "OK", Result(current, false), frame);
                    break;
                case "GETINSPDIA":
                    if (current == null)
                    {
                        Reply(stream, "NODATA");
                        break;
                    }

                    Thread.Sleep(100);
                    partCounter++;
                    Reply(stream, "OK", Result(current, true));
                    break;
                case "GETSTRINGRESULTS":
                    Reply(stream, "NODATA");
                    break;
                case "GETINSPSTAT":
                    string status = "";
                    foreach (byte[] slot in Slots)
                    {
                        status += slot == null ? "0" : "1";
                    }

                    Reply(stream, "OK&" + status);
                    break;
                case "GETINSPNAME":
                    byte[] named = SlotOrNull(arg);
                    if (named == null)
                    {
                        Reply(stream, "ERR&EMPTYSLOT");
                        break;
                    }

                    int at = NameOffset(named);
                    Reply(stream, "OK&" + arg + "&" + Wire.GetString(named, at + 5, ReadInt(named, at + 1)));
                    break;
                case "GETINSP":
                    // The client reads up to the second '&', then skips to the zero byte.
                    byte[] saved = SlotOrNull(arg);
                    Reply(stream, saved == null ? "ERR&EMPTYSLOT&" : "OK&" + saved.Length + "&", saved ?? new byte[0]);
                    break;
                case "BSSIZE":
                case "BSSLOT":
                case "FWSIZE":
                    Settings[name] = arg;
                    Reply(stream, "OK");
                    break;
                case "SAVEBS":
                    byte[] inspection = ReadBytes(stream, int.Parse(Settings["BSSIZE"]));
                    Slots[int.Parse(Settings["BSSLOT"])] = inspection;
                    Reply(stream, "OK");
                    break;
                case "ERASEINSP":
                    for (int i = 0; i < SlotCount; i++)
                    {
                        if (arg == "ALL" || arg == i.ToString())
                        {
                            Slots[i] = null;
                        }
                    }

                    Reply(stream, "OK");
                    break;
                case "ERASEFLASHBLOCK":
                    // The blocks sent (16 to 95) hold the inspections: the memory is formatted.
                    Array.Clear(Slots, 0, SlotCount);
                    KeptImages.Clear();
                    Reply(stream, "OK");
                    break;
                case "ERASEFW":
                case "TRIGGER":
                case "AUTOEXPOSURE":
                    Reply(stream, "OK");
                    break;
                case "SAVENEWFW":
                    newFirmware = ReadBytes(stream, int.Parse(Settings["FWSIZE"]));
                    Reply(stream, "OK&" + newFirmware.Length + "&" + Crc32(newFirmware).ToString("X8"));
                    break;
                case "SAVERESCUEFW":
                case "SAVEBOOTFW":
                    ReadBytes(stream, int.Parse(Settings["FWSIZE"]));
                    Reply(stream, "OK");
                    break;
                case "CONFIRMFWCHECK":
                    // A firmware image begins with the version it runs as, ended by a zero byte;
                    // the sensor runs the saved one from the restart that follows.
                    int versionEnd = Array.IndexOf(newFirmware, (byte)0);
                    if (versionEnd > 0)
                    {
                        Settings["SVSFWVER"] = Wire.GetString(newFirmware, 0, versionEnd);
                    }

                    Reply(stream, "OK&NEWFWSAVED&" + Settings["FWSIZE"]);
                    break;
                case "FWUPDATE_REBOOT_ENABLED":
                    Reply(stream, "OK&1");
                    break;
                case "REBOOT":
                    Reply(stream, "REBOOTING");
                    break;
                case "RESETSTATS":
                    partCounter = 0;
                    Reply(stream, "OK");
                    break;
                case "GETCURRENTSCRIPTID":
                    Reply(stream, "OK&P" + Settings["CURRENTSCRIPTID"]);
                    break;
                case "SETCURRENTSCRIPTID_GUI":
                    Settings["CURRENTSCRIPTID"] = arg;
                    Reply(stream, "OK");
                    break;
                case "SETRESOLUTION":
                    int resolution = Array.IndexOf(Resolutions, arg);
                    if (resolution >= 0)
                    {
                        Settings["RESOLUTION"] = resolution.ToString();
                    }

                    Reply(stream, resolution >= 0 ? "OK" : "ERR&BADVALUE");
                    break;
                case "SETIPADDR":
                    Settings["IPADDR"] = arg;
                    Settings["STATICIPADDR"] = arg;
                    Reply(stream, "OK");
                    break;
                case "GET_UART_CONFIG":
                    Reply(stream, "OK&" + Settings["_UART_BAUDRATE"] + "-" + Settings["_UART_DATABITS"] + "-" + Settings["_UART_PARITY"] + "-" + Settings["_UART_STOPBITS"] + "-" + Settings["SERIALCOM"]);
                    break;
                case "GET_UART_STARTSTOP":
                    Reply(stream, "OK&" + Settings["_UART_STARTSTRING"] + "-" + Settings["_UART_STOPSTRING"]);
                    break;
                default:
                    // SETx&v and TURNx&v keep v under x; GETx reads it back.
                    if (amp > 0 && (name.StartsWith("SET") || name.StartsWith("TURN")))
                    {
                        Settings[name.Substring(name.StartsWith("SET") ? 3 : 4)] = arg;
                        Reply(stream, "OK");
                    }
                    else if (amp < 0 && name.StartsWith("GET") && Settings.ContainsKey(name.Substring(3)))
                    {
                        Reply(stream, "OK&" + Settings[name.Substring(3)]);
                    }
                    else
                    {
                        Reply(stream, "ERR&BADCOMMAND");
                    }

                    break;
            }
        }

        // The inspection of the current script while the sensor runs, else null.
        private static byte[] CurrentInspection()
        {
            return Settings["STATUS"] == "RUN" ? SlotOrNull(Settings["CURRENTSCRIPTID"]) : null;
        }

        private static byte[] SlotOrNull(string slot)
        {
            int index;
            return int.TryParse(slot, out index) && index >= 0 && index < SlotCount ? Slots[index] : null;
        }

        // An 8-bit grey frame, top row first: a diagonal ramp that moves on with each frame.
        private static byte[] Frame()
        {
            int resolution = int.Parse(Settings["RESOLUTION"]);
            int width = 640 >> resolution, height = 480 >> resolution;
            byte[] pixels = new byte[width * height];
            int shift = frameCounter++ * 4;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    pixels[(y * width) + x] = (byte)(x + y + shift);
                }
            }

            return pixels;
        }

        /// <summary>
        /// A result block of the inspection's own bytestream version, as the client's
        /// SVSInspection reads it: int32 length (counting itself), outputs, execution result 0
        /// (pass) and no tool results. The fast (diagnostic) block also holds the inspection name,
        /// the times and, from 3.0, the part counters.
        /// </summary>
        private static byte[] Result(byte[] inspection, bool fast)
        {
            int version = (inspection[12] << 8) | inspection[13];
            MemoryStream block = new MemoryStream();
            WriteInt(block, 0);
            if (fast)
            {
                int at = NameOffset(inspection);
                block.Write(inspection, at, 5 + ReadInt(inspection, at + 1));
            }

            block.Write(new byte[version >= 0x300 ? 4 : 3], 0, version >= 0x300 ? 4 : 3);
            if (fast || version >= 0x200)
            {
                WriteInt(block, 0);
            }

            if (fast)
            {
                // Grab (2.1+), execution and output (2.1+) times.
                block.Write(new byte[version >= 0x201 ? 24 : 8], 0, version >= 0x201 ? 24 : 8);
            }

            block.WriteByte(0);
            if (fast && version >= 0x300)
            {
                WriteInt(block, partCounter);
                WriteInt(block, partCounter);
                WriteInt(block, 0);
            }

            byte[] result = block.ToArray();
            int length = result.Length;
            result[0] = (byte)(length >> 24);
            result[1] = (byte)(length >> 16);
            result[2] = (byte)(length >> 8);
            result[3] = (byte)length;
            return result;
        }

        // Where the inspection name (coding byte, int32 length, bytes) starts in a saved stream:
        // after magic, crc, length, version (2), model type (2.1+) and the name flag (3.0+).
        private static int NameOffset(byte[] inspection)
        {
            int version = (inspection[12] << 8) | inspection[13];
            return 14 + (version >= 0x201 ? 1 : 0) + (version >= 0x300 ? 2 : 0);
        }

        private static int ReadInt(byte[] bytes, int at)
        {
            return (bytes[at] << 24) | (bytes[at + 1] << 16) | (bytes[at + 2] << 8) | bytes[at + 3];
        }

        private static void WriteInt(Stream stream, int value)
        {
            stream.Write(new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }, 0, 4);
        }

        // Text, its zero byte and any data go out in one write, as the client may read the text
        // in a single Read.
        private static void Reply(Stream stream, string text, params byte[][] data)
        {
            MemoryStream answer = new MemoryStream();
            byte[] bytes = Wire.GetBytes(text + "\0");
            answer.Write(bytes, 0, bytes.Length);
            foreach (byte[] part in data)
            {
                answer.Write(part, 0, part.Length);
            }

            stream.Write(answer.ToArray(), 0, (int)answer.Length);
        }

        // A command up to its zero byte, or null at end of stream.
        private static string ReadText(Stream stream)
        {
            MemoryStream text = new MemoryStream();
            int b;
            while ((b = stream.ReadByte()) > 0)
            {
                text.WriteByte((byte)b);
            }

            return b < 0 ? null : Wire.GetString(text.ToArray());
        }

        private static byte[] ReadBytes(Stream stream, int count)
        {
            byte[] bytes = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(bytes, read, count - read);
                if (n <= 0)
                {
                    throw new IOException("Connection closed while reading data");
                }

                read += n;
            }

            return bytes;
        }

        // The usual CRC-32 (polynomial 0xEDB88320) of the firmware received.
        private static uint Crc32(byte[] bytes)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }

            return ~crc;
        }
    }
}
