/*
 * Finds devices on the local networks by UDP broadcast and can also send them an address-change
 * command. SendSyncBroadcastRequest binds a receive socket on port 5090 and sends the ASCII
 * command to port 5091. It sends once per IPv4 address from GetAllUnicastAddress, to a broadcast
 * address derived from that address, and once more to 255.255.255.255. It then stores the matching
 * replies in Results. Progress goes through the BackgroundWorker passed in, and Stop shares the
 * sockets and the _continue flag with a running request.
 */
using VisionToolLibrary5.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;

namespace LayoutEFbis
{
    public class SVSDiscoveryManager
    {
        /// <summary>
        /// Discovery payload; the trailing NUL character is part of the ASCII bytes sent.
        /// </summary>
        const string FINDSVS_CMD = "SVSDISCOVER\0";
        const string CHANGEIPCONFIG_CMD = "SETIPADDR";

        /// <summary>
        /// Local port where replies are received, bound through rEp on every address.
        /// </summary>
        private int DISCOVERY_PORT_RECEIVE = 5090;
        /// <summary>
        /// Remote port the commands are broadcast to.
        /// </summary>
        private int DISCOVERY_PORT_SEND = 5091;

        private Socket sSocket;
        private Socket rSocket;
        private IPEndPoint rEp;
        private IPEndPoint sEp;

        /// <summary>
        /// Raw reply strings, each kept once by exact text; cleared at the start of every request.
        /// </summary>
        private ArrayList resultList = new ArrayList();

        
        /// <summary>
        /// Reset to true by each request, set to false by Stop or on cancellation, and read only by
        /// the FINDSVS receive loop.
        /// </summary>
        private bool _continue = true;
        public SVSDiscoveryManager()
        {
			// Default endpoints; sEp is replaced for every send in SendSyncBroadcastRequest.
			sEp = new IPEndPoint(IPAddress.Broadcast, this.DISCOVERY_PORT_SEND);
			rEp = new IPEndPoint(IPAddress.Any, this.DISCOVERY_PORT_RECEIVE);
        }

        #region Proprietà
        public ArrayList Results
        {
            get { return resultList; }
        }
        #endregion


        /// <summary>
        /// Send SYNCRONOUS Broadcast REQ to SVSs
        /// </summary>
        public bool SendSyncBroadcastRequest(DISCOVERY_COMMANDS command, string data, BackgroundWorker bw)
        {
            bool resultRetrieved = false;
            // Passing false includes interfaces in any operational state, not only those that are
            // up.
            IPAddress[] allIps = GetAllUnicastAddress(false);
            _continue = true;
            try
            {
                bw.ReportProgress(0);

                //UDP Receive socket
                this.rSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
				// If no datagram arrives for 6000 ms, ReceiveFrom throws and control jumps to the
				// catch below. For FINDSVS this is the usual way a search ends, and
				// resultRetrieved keeps the value it had.
				this.rSocket.ReceiveTimeout = 6000;
				// Bound before any command is sent, so the port is already listening when the
				// first replies come back.
				this.rSocket.Bind(this.rEp);
				// Clearing here means Results only ever holds replies from the latest request.
				this.resultList.Clear();

                bw.ReportProgress(5);
                switch (command)
                {
                    case DISCOVERY_COMMANDS.FINDSVS:
                        //Send su tutte le interfacce
                        foreach (IPAddress ip in allIps)
                        {
                            try
                            {
                                string strIp = ip.ToString();
                                string[] splitted = strIp.Split('.');
                                if (Convert.ToInt16(splitted[0]) >= 192)
                                    splitted[3] = "255";
                                else
                                    if (Convert.ToInt16(splitted[0]) >= 127)
                                {
                                    splitted[2] = "255";
                                    splitted[3] = "255";
                                }
                                else
                                    if (Convert.ToInt16(splitted[0]) < 127)
                                {
                                    splitted[1] = "255";
                                    splitted[2] = "255";
                                    splitted[3] = "255";
                                }
                                strIp = splitted[0] + "." + splitted[1] + "." + splitted[2] + "." + splitted[3];
                                this.sEp = new IPEndPoint(IPAddress.Parse(strIp), this.DISCOVERY_PORT_SEND);
								// A fresh broadcast-enabled socket is used per target and closed
								// right after sending. A failure on one address is logged, and the
								// loop continues with the next one.
								this.sSocket = new Socket(ip.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
								this.sSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
                                this.sSocket.SendTo(Encoding.ASCII.GetBytes(FINDSVS_CMD), this.sEp);
                                this.sSocket.Close();

                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(string.Format("Eccezione in Discovery, Socket.SendTo: {0}, ", ip.ToString()) + e.Message);
                            }

                        }
                        //Su tutta la rete
                        try
                        {
                            // Besides the per-interface addresses, the same payload also goes to
                            // the limited broadcast address 255.255.255.255.
                            this.sEp = new IPEndPoint(IPAddress.Broadcast, this.DISCOVERY_PORT_SEND);
							this.sSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
							this.sSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
							this.sSocket.SendTo(Encoding.ASCII.GetBytes(FINDSVS_CMD), this.sEp);
                            this.sSocket.Close();

                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Eccezione in Discovery, Socket.SendTo: Broadcast, " + e.Message);
                        }
						break;
                    case DISCOVERY_COMMANDS.CHANGEIPCONFIG:

                        // Payload is the command, an '&' separator, the caller's data, and a NUL
                        // terminator.
                        string strIpData = "SETIPADDR&" + data + "\0";

                        //Send su tutte le interfacce
                        foreach (IPAddress ip in allIps)
                        {
                            try
                            {
                                string strIp = ip.ToString();
                                string[] splitted = strIp.Split('.');
                                if (Convert.ToInt16(splitted[0]) >= 192)
                                    splitted[3] = "255";
                                else
                                    if (Convert.ToInt16(splitted[0]) >= 127)
                                {
                                    splitted[2] = "255";
                                    splitted[3] = "255";
                                }
                                else
                                    if (Convert.ToInt16(splitted[0]) < 127)
                                {
                                    splitted[1] = "255";
                                    splitted[2] = "255";
                                    splitted[3] = "255";
                                }
                                strIp = splitted[0] + "." + splitted[1] + "." + splitted[2] + "." + splitted[3];
                                this.sEp = new IPEndPoint(IPAddress.Parse(strIp), this.DISCOVERY_PORT_SEND);
								this.sSocket = new Socket(ip.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
								this.sSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
                                this.sSocket.SendTo(Encoding.ASCII.GetBytes(strIpData), this.sEp);
                                this.sSocket.Close();

                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(string.Format("Eccezione in Discovery, Socket.SendTo: {0}, ", ip.ToString()) + e.Message);
                            }

                        }
                        //Su tutta la rete
                        try
                        {
                            this.sEp = new IPEndPoint(IPAddress.Broadcast, this.DISCOVERY_PORT_SEND);
							this.sSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
							this.sSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
							this.sSocket.SendTo(Encoding.ASCII.GetBytes(strIpData), this.sEp);
                            this.sSocket.Close();

                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("Eccezione in Discovery, Socket.SendTo: Broadcast, " + e.Message);
                        }
						break;
                }

                bw.ReportProgress(30);
                //In ascolto dei messaggi di risposta
                string msg_rx = "";
                int numBytesReceived = -1;
                // ReceiveFrom replaces rp with the sender's endpoint; the sender is not used
                // afterwards.
                EndPoint rp = rEp;
                // Only the number of bytes actually received is decoded from this 1024-byte
                // buffer.
                byte[] buffer = new byte[1024];

                switch (command)
                {
                    case DISCOVERY_COMMANDS.FINDSVS:
                        // The loop only ends when _continue is cleared. Cancellation is checked
                        // after each datagram arrives, so a search with no traffic ends through
                        // the receive timeout instead.
                        while (this._continue)
						{
							numBytesReceived = this.rSocket.ReceiveFrom(buffer, ref rp);
							msg_rx = Encoding.ASCII.GetString(buffer, 0, numBytesReceived);

							LogUtilities.PrintLogMessage("BROADCAST REPLY: " + msg_rx);

							// The text before the first '&' is compared case-insensitively with
							// SVSDISCOVERREPLY. Other datagrams are logged but not stored.
							if (msg_rx.Split('&')[0].ToUpper().Equals("SVSDISCOVERREPLY"))
							{
								if (!this.resultList.Contains(msg_rx))
								{
									this.resultList.Add(msg_rx);
								}
								resultRetrieved = true;
							}

							if (bw.CancellationPending)
							{
								this._continue = false;
							}
						}
                        break;
                    case DISCOVERY_COMMANDS.CHANGEIPCONFIG:

                        // Only one datagram is read. Its prefix alone decides the result, and a
                        // timeout here leaves resultRetrieved false.
                        numBytesReceived = this.rSocket.ReceiveFrom(buffer, ref rp);
						msg_rx = Encoding.ASCII.GetString(buffer, 0, numBytesReceived);

						LogUtilities.PrintLogMessage("CHANGEIPCONFIGREPLY: " + msg_rx);

						if (msg_rx.Split('&')[0].ToUpper().Equals("SETIPADDROK"))
						{
							if (!this.resultList.Contains(msg_rx))
							{
								this.resultList.Add(msg_rx);
							}
							resultRetrieved = true;
						}

						break;
                }

                // These closes run only when the receive step ended without an exception, which
                // for FINDSVS means after cancellation.
                bw.ReportProgress(90);
                this.sSocket.Close();
				this.rSocket.Close();
                bw.ReportProgress(100);
            }
            catch (Exception e)
            {
                // Runs after every exception, including the receive timeout that ends a normal
                // search. sSocket, when set, is the last send socket and is already closed here.
                if (this.sSocket != null)
                    this.sSocket.Close();
				this.rSocket.Close();
                bw.ReportProgress(100);
                // Requests cancellation of the worker so the caller can see that the operation
                // ended early.
                bw.CancelAsync();
                Console.WriteLine("Eccezione in Discovery: " + e.Message);
            }

            // True when at least one matching reply was stored, even if the method then left
            // through the timeout exception.
            return resultRetrieved;
        }

        /// <summary>
        /// Expects a request to have already created both sockets. Closing rSocket makes a pending
        /// ReceiveFrom throw, which sends the running request into its catch block.
        /// </summary>
        public void Stop(BackgroundWorker bw)
        {
            this._continue = false;
            this.sSocket.Close();
            this.rSocket.Close();
            bw.ReportProgress(100);
            bw.CancelAsync();
            Console.WriteLine("Discopvery fermato");
        }


        #region Eventi
        public delegate void SVSEventHandler(object sender, SVSEventArgs re);
        public event SVSEventHandler SVSEvent;

        /// <summary>
        /// Raises SVSEvent with this instance as sender, and only when a handler is attached.
        /// </summary>
        public virtual void ActivateSVSEvent(SVSEventArgs evtArgs)
        {
            if (SVSEvent != null)
                SVSEvent(this, evtArgs);
        }
        #endregion

        #region DISCOVERY COMMANDS
        /// <summary>
        /// Selects both the payload that is sent and the reply prefix that is accepted.
        /// </summary>
        public enum DISCOVERY_COMMANDS
        {
            FINDSVS=0,
            CHANGEIPCONFIG=1
        }
        #endregion

        #region Metodi statici
        /// <summary>
        /// Returns the IPv4, non-loopback unicast addresses of the interfaces. Passing true limits
        /// the result to interfaces whose status is Up. Every address is printed to the console,
        /// including the ones excluded.
        /// </summary>
        public static IPAddress[] GetAllUnicastAddress(bool getOnlyUpAddresses)
        {
            List<IPAddress> AllUnicastAddress = new List<IPAddress>();
            foreach (NetworkInterface i in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (!getOnlyUpAddresses || i.OperationalStatus == OperationalStatus.Up)
                {
                    foreach (IPAddressInformation ni in i.GetIPProperties().UnicastAddresses)
                    {
                        //Print
                        Console.WriteLine(ni.Address);
                        // Exclude loopback and ipv6
                        if (!IPAddress.IsLoopback(ni.Address) && !(ni.Address.AddressFamily == AddressFamily.InterNetworkV6))
                            AllUnicastAddress.Add(ni.Address);
                    }
                }
            }
            return AllUnicastAddress.ToArray();
        }
        #endregion

    }
}
