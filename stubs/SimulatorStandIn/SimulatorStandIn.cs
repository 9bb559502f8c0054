// Stands in for the offline simulator, the host program that the main window starts and that
// LayoutEFbis.SVSSimConnectionHandler2 talks to on 127.0.0.1:2045. Each message is "CMD&",
// for SETINSP/TEACHINSP/EXEINSP followed by an int32 length (big-endian) and that many bytes;
// each answer is "ACK&..." (or "NACK&") in one send. It keeps the inspection it was sent and
// answers results in that inspection's version. Usage: SimulatorStandIn [ip] [port]; port 0
// picks a free one. The first line on stdout is the port it listens on.
namespace Stubs
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;

    public static class SimulatorStandIn
    {
        public const int DefaultPort = 2045;

        // Matches the sensor stand-in's firmware, so the main window sees a matching pair.
        private const string Version = "ST2.4.0.1";

        private static readonly object Simulator = new object();
        private static byte[] inspection;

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

        private static void Serve(TcpClient client)
        {
            try
            {
                using (client)
                {
                    client.NoDelay = true;
                    NetworkStream stream = client.GetStream();
                    string command;
                    while ((command = ReadCommand(stream)) != null)
                    {
                        lock (Simulator)
                        {
                            Answer(command, stream);
                        }

                        if (command == "EXIT")
                        {
                            break;
                        }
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
            switch (command)
            {
                case "CONNECT":
                case "ALIVE":
                case "EXIT":
                    Reply(stream, "ACK&");
                    break;
                case "VERSION":
                    Reply(stream, "ACK&" + Version);
                    break;
                case "SETINSP":
                    inspection = ReadBlock(stream);
                    Reply(stream, "ACK&");
                    break;
                case "TEACHINSP":
                case "EXEINSP":
                    // The reference frame or the frame to inspect: taken, no tool runs on it.
                    ReadBlock(stream);
                    Reply(stream, "ACK&");
                    break;
                case "RESINSP":
                    if (inspection == null)
                    {
                        Reply(stream, "NACK&");
                    }
                    else
                    {
                        Reply(stream, "ACK&", Result(inspection));
                    }

                    break;
                case "GETSTRINGRESULTS":
                    // No tool results, so no result string: length 0.
                    Reply(stream, "ACK&0&");
                    break;
                default:
                    Reply(stream, "NACK&");
                    break;
            }
        }

        /// <summary>
        /// A result block of the inspection's own bytestream version (bytes 12 and 13 of its
        /// stream), as SVSInspection reads it: int32 length (counting itself), outputs, execution
        /// result 0 (pass, 2.0+) and no tool results.
        /// </summary>
        private static byte[] Result(byte[] stream)
        {
            int version = (stream[12] << 8) | stream[13];
            int length = 4 + (version >= 0x300 ? 4 : 3) + (version >= 0x200 ? 4 : 0) + 1;
            byte[] result = new byte[length];
            result[0] = (byte)(length >> 24);
            result[1] = (byte)(length >> 16);
            result[2] = (byte)(length >> 8);
            result[3] = (byte)length;
            return result;
        }

        private static void Reply(Stream stream, string text, params byte[][] data)
        {
            MemoryStream answer = new MemoryStream();
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            answer.Write(bytes, 0, bytes.Length);
            foreach (byte[] part in data)
            {
                answer.Write(part, 0, part.Length);
            }

            stream.Write(answer.ToArray(), 0, (int)answer.Length);
        }

        // The name before '&', skipping the zero bytes that pad some messages (VERSION), or
        // null at end of stream.
        private static string ReadCommand(Stream stream)
        {
            StringBuilder name = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '&')
            {
                if (b != 0)
                {
                    name.Append((char)b);
                }
            }

            return b < 0 ? null : name.ToString();
        }

        // An int32 length (big-endian) and that many bytes.
        private static byte[] ReadBlock(Stream stream)
        {
            byte[] size = ReadBytes(stream, 4);
            return ReadBytes(stream, (size[0] << 24) | (size[1] << 16) | (size[2] << 8) | size[3]);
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
    }
}
