/*
 * Runs a client for a simulator over TCP on the loopback address, port 2045, where each request is
 * an ASCII command followed by '&' and, for some commands, binary data, and each reply starts with
 * "ACK&" on success. Connect must succeed first: it performs the CONNECT handshake and starts a
 * background thread that sends ALIVE every five seconds. The public commands, the results readers
 * and the alive thread all share one socket and take turns on it by locking socketMonitor around
 * each request and reply. Any exception during a command, or a failed ALIVE, goes through
 * CloseConnection, which stops the alive thread, closes the socket and raises SVSEvent with
 * CLOSECONNECTION.
 */
using System;
using System.IO;
using System.Xml.Schema;
using System.Collections.Generic;
using System.Threading;
using System.Text;
using System.Net;
using System.Net.Sockets;
using InspManagerDLL;
using VisionToolLibrary5.Utils;

namespace LayoutEFbis
{
	/// <summary>
	/// Holds the connection state for one simulator session and the settings used to reach it.
	/// </summary>
	public class  SVSSimConnectionHandler2
	{
       

        // SOCKET
        private Socket socket;
        /// <summary>
        /// Built once in the constructor from svsAddressName; the socket itself is only created in
        /// Connect.
        /// </summary>
        private IPAddress svsIPAddress;
        private IPEndPoint svsIPEndPoint;
  
        /// <summary>
        /// Set only after the simulator answers the CONNECT handshake with ACK, and cleared in
        /// CloseConnection; every public command returns false at once while it is false.
        /// </summary>
        private  bool connectedToSVS = false;
        /// <summary>
        /// Runs ManageAliveMessages; it is started by each successful Connect and stopped in
        /// CloseConnection.
        /// </summary>
        private Thread aliveThread;
        /// <summary>
        /// Loop condition of the alive thread; clearing it ends the loop after the current
        /// five-second wait, and CloseConnection also uses it to decide whether to abort the
        /// thread.
        /// </summary>
        private bool aliveThreadEnabled = false;

        private object socketMonitor; //serve per impedire che più thread accedano contemporanerare ai metodi sincroni del socket. 
      


        //const definition
        private const int BUFFDIM = 1050;

        //messages const
        private const string CONNECTCMD = "CONNECT";
        /// <summary>
        /// Sent by Disconnect; the simulator must reply with ACK before the connection is closed
        /// locally.
        /// </summary>
        private const string DISCONNECTCMD = "EXIT";

        private const string SETINSPCMD = "SETINSP";
        private const string EXEINSPCMD = "EXEINSP";
        private const string TEACHINSPCMD = "TEACHINSP";

        /// <summary>
        /// Asks for the binary inspection result, returned as "ACK&amp;" followed by a 4-byte
        /// length and data; read by GetResult.
        /// </summary>
        private const string RESINSPCMD = "RESINSP";
        /// <summary>
        /// Asks for the textual result, returned as "ACK&amp;&lt;decimal length&gt;&amp;&lt;UTF-8
        /// text&gt;"; read by GetResultString.
        /// </summary>
        private const string STRINGRESINSPCMD = "GETSTRINGRESULTS";  
        private const string VERSIONCMD = "VERSION";


		/// <summary>
		/// Every reply is split on '&amp;' and its first token is compared with this; anything else
		/// counts as a refusal.
		/// </summary>
		private const string ACKCMD = "ACK";
		private const string NACKCMD = "NACK";

		private	const string ALIVECMD = "ALIVE";




        private string svsAddressName = "127.0.0.1"; // LOOPBACK
	
		private int svsIPPort = 2045;





        /// <summary>
        /// Only prepares the endpoint; no network activity happens until Connect.
        /// </summary>
        public SVSSimConnectionHandler2()
        {
          

            svsIPAddress = IPAddress.Parse(svsAddressName);
            svsIPEndPoint = new IPEndPoint(svsIPAddress, svsIPPort);


            socketMonitor = new object();
            
        }

        /// <summary>
        /// None of these socket helpers takes socketMonitor; callers must hold it so their request
        /// and reply are not interleaved with the alive thread's.
        /// </summary>
        private void Send(byte[] message)
        {

            socket.Send(message);

        }

        private void Read(ref byte[] message)
        {
            ClearMessageBuffer(ref message);
            socket.Receive(message);
          

        }

        /// <summary>
        /// Returns the number of bytes actually received, which can be fewer than the buffer
        /// length; a return of 0 means the peer closed the connection.
        /// </summary>
        private int ReadInt(ref byte[] message)
        {
            ClearMessageBuffer(ref message);
            return socket.Receive(message);


        }

        /// <summary>
        /// Sends the buffer and reads the reply back into the same array, so the reply can never be
        /// longer than the request buffer; for example, ALIVE uses a 6-byte array, so at most 6
        /// reply bytes are read.
        /// </summary>
        private void SendSynchMessage(ref byte[] buffer)
        {
            socket.Send(buffer);
            ClearMessageBuffer(ref buffer);
            socket.Receive(buffer);
        }


        /// <summary>
        /// Zeroing matters because replies are decoded as whole buffers: unused bytes become '\0'
        /// characters after the last token instead of leftover request bytes.
        /// </summary>
        private void ClearMessageBuffer(ref byte[] msgBuffer)
        {
            for (int i = 0; i < msgBuffer.Length; i++)
                msgBuffer[i] = (byte)0;

        }



        /// <summary>
        /// Called both by user threads and by the alive thread itself; when the alive thread calls
        /// it, aliveThreadEnabled is already false, so the thread does not abort itself.
        /// </summary>
        private void CloseConnection()
        {
            LogUtilities.PrintLogMessage("Closing connection with simulator");

            if (aliveThreadEnabled)
            {
                aliveThreadEnabled = false;
                try
                {
                    aliveThread.Abort();
                }
                catch (Exception) { /* no need to handle problems (maybe we are closing this thread.)*/}
            }

            if (connectedToSVS)
                socket.Close();

            connectedToSVS = false;

            // The event fires on every call, even when no socket was open, and runs on the calling
            // thread, which may be the alive thread.
            ActivateSVSEvent(new SVSEventArgs(SVSEventArgs.COMMANDS.CLOSECONNECTION, null));


        }




        public bool IsConnected
        {
            get { return connectedToSVS; }

        }

        /// <summary>
        /// Returns false without raising any event when already connected, when the connection
        /// fails, or when the handshake reply is not ACK.
        /// </summary>
        public bool Connect()
        {

            if (connectedToSVS)
                return false;

            try
            {
                socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                //connection request                              
                socket.Connect(svsIPEndPoint);

                // The buffer is exactly "CONNECT&" (8 bytes), so the handshake reply is also read
                // into at most 8 bytes.
                byte[] messageBytes = new byte[CONNECTCMD.Length + 1];
                ClearMessageBuffer(ref messageBytes);
                Encoding.ASCII.GetBytes(CONNECTCMD + "&").CopyTo(messageBytes, 0);

                lock (socketMonitor)
                {
                    // invio messaggio di connessione
                    this.SendSynchMessage(ref messageBytes);

                }
                string[] connectionResponse = Encoding.ASCII.GetString(messageBytes).Split('&');

               
                // controllo risposta del server
                if (connectionResponse[0] != ACKCMD)
                {
                    return false;
                }

                else
                {
                    // The alive thread is started only after the ACK, so it never sends ALIVE
                    // before the handshake is complete.
                    connectedToSVS = true;
                    aliveThreadEnabled = true;
                    aliveThread = new Thread(new ThreadStart(ManageAliveMessages));
                    aliveThread.Start();

                    return true;

                }
            }


            catch (Exception ex)
            {
                LogUtilities.PrintLogMessage(ex);
                return false;
            }

        }

        /// <summary>
        /// Replies are expected as "ACK&amp;&lt;version&gt;&amp;"; version gets the text between
        /// the first and second '&amp;'.
        /// </summary>
        public bool GetSimulatorVersion(out string version)
        {

            version = "";
            if (!connectedToSVS)
                return false;



            try
            {
                // The request and the reply share this 25-byte buffer, so the reply is cut off at
                // 25 bytes; if the version is not closed by '&', the zero padding ends up as '\0'
                // characters in version.
                byte[] messageBytes = new byte[25];
                ClearMessageBuffer(ref messageBytes);
                Encoding.ASCII.GetBytes(VERSIONCMD + "&").CopyTo(messageBytes, 0);

                lock (socketMonitor)
                {
                    SendSynchMessage(ref messageBytes);

                }
                string[] Response = Encoding.ASCII.GetString(messageBytes).Split('&');
                Console.WriteLine("RISPOSTA VERSION: " + Response[0]);

                if (Response[0] != ACKCMD || Response.Length < 2)
                {
                    Console.WriteLine("Errore VERSION: not ACK");
                    return false;
                }
                else
                {
                    version = Response[1];
                    return true;
                }
            }

            catch (Exception ex)
            {
                LogUtilities.PrintLogMessage(ex);
                // A socket error ends the whole session, not just this request.
                CloseConnection();
                version = "";
                return false;
            }


           


        }

        /// <summary>
        /// Sends "SETINSP&amp;", a 4-byte length and the inspection bytes, and returns true only on
        /// an ACK reply.
        /// </summary>
        public bool SetInspection(byte[] inspectionStream)
        {

            if (!connectedToSVS)
                return false;

            try
            {

                // The layout is command plus '&', 4 bytes for the length, then the payload; for a
                // 100-byte stream that is 8 + 4 + 100 = 112 bytes.
                byte[] messageBytes = new byte[inspectionStream.Length + SETINSPCMD.Length+1 + 4];
                ClearMessageBuffer(ref messageBytes);
                byte[] comandoBytes = Encoding.ASCII.GetBytes(SETINSPCMD + "&");
                comandoBytes.CopyTo(messageBytes, 0);
                int startIndex = System.Convert.ToInt32( comandoBytes.Length);
                // The length is written at startIndex, and the payload is then copied at whatever
                // index this call leaves in startIndex.
                ByteStreamUtilities.WriteInt32LI(inspectionStream.Length, ref messageBytes, ref startIndex);
                inspectionStream.CopyTo(messageBytes, startIndex);

                lock (socketMonitor)
                {
                    // The reply overwrites messageBytes, and only its first token before '&' is
                    // checked.
                    SendSynchMessage(ref messageBytes);

                }
                string[] Response = Encoding.ASCII.GetString(messageBytes).Split('&');
                Console.WriteLine("RISPOSTA SETINSP: " + Response[0]);
                if (Response[0] != ACKCMD)
                {
                    Console.WriteLine("Errore SETINSP: not ACK");
                    return false;
                }
                else
                   
                    return true;



            }
            catch (Exception ex)
            {
                LogUtilities.PrintLogMessage(ex);
                CloseConnection();
                return false;
            }





        }


        /// <summary>
        /// Uses the same framing as SetInspection with TEACHINSP; a refusal returns false but keeps
        /// the connection, while an exception closes it.
        /// </summary>
        public bool Teach(byte[] currentFrame)
        {

            if (!connectedToSVS)
                return false;


            try
            {
                byte[] messageBytes = new byte[currentFrame.Length + TEACHINSPCMD.Length + 1 + 4];
                ClearMessageBuffer(ref messageBytes);
                byte[] comandoBytes = Encoding.ASCII.GetBytes(TEACHINSPCMD + "&");
                comandoBytes.CopyTo(messageBytes, 0);
                int startIndex = System.Convert.ToInt32(comandoBytes.Length);
                ByteStreamUtilities.WriteInt32LI(currentFrame.Length, ref messageBytes, ref startIndex);
                currentFrame.CopyTo(messageBytes, startIndex);

                lock (socketMonitor)
                {
                    // invia disegno e aspetta risposta
                    SendSynchMessage(ref messageBytes);

                }


                string[] Response = Encoding.ASCII.GetString(messageBytes).Split('&');
                if (Response[0] != ACKCMD)
                {
                    return false;
                }
                else
                    return true;

            }

            catch (Exception ex)
            {
                LogUtilities.PrintLogMessage(ex);
                Console.WriteLine("Eccezione..");
                CloseConnection();
                return false;
            }
        }

        /// <summary>
        /// Uses the same framing as Teach with EXEINSP; the results are not returned here but must
        /// be fetched afterwards with GetResult or GetResultString.
        /// </summary>
        public bool Execute(byte[] currentFrame)
        {

            if (!connectedToSVS)
                return false;


            try
            {
                byte[] messageBytes = new byte[currentFrame.Length + EXEINSPCMD.Length + 1 + 4];
                ClearMessageBuffer(ref messageBytes);
                byte[] comandoBytes = Encoding.ASCII.GetBytes(EXEINSPCMD + "&");
                comandoBytes.CopyTo(messageBytes, 0);
                int startIndex = System.Convert.ToInt32(comandoBytes.Length);
                ByteStreamUtilities.WriteInt32LI(currentFrame.Length, ref messageBytes, ref startIndex);
                currentFrame.CopyTo(messageBytes, startIndex);

                lock (socketMonitor)
                {
                    // invia disegno e aspetta risposta
                    SendSynchMessage(ref messageBytes);

                }


                string[] Response = Encoding.ASCII.GetString(messageBytes).Split('&');
                if (Response[0] != ACKCMD)
                {
                    return false;
                }
                else
                    return true;




            }

            catch (Exception ex)
            {
                LogUtilities.PrintLogMessage(ex);
                Console.WriteLine("Eccezione..");
                CloseConnection();
                return false;
            }





        }

        /// <summary>
        /// This overload does no network traffic: it always returns true with 1024 zero bytes,
        /// whatever the connection state.
        /// </summary>
        public bool Execute( out byte[] resultStream, string currentFrameName)
        {
            resultStream = new byte[1024];
            ClearMessageBuffer(ref resultStream);

            return true;
        }

        /// <summary>
        /// On success resultStream holds the reply data that starts right after "ACK&amp;", so its
        /// first 4 bytes are the length field; dim is compared against the bytes received after
        /// "ACK&amp;".
        /// </summary>
        public bool GetResult( out byte[] resultStream)
        {
            // Also the receive buffer for the first read, so up to 1029 bytes arrive in one call;
            // on a false return the caller receives this zeroed array.
            resultStream = new byte[1029];
            ClearMessageBuffer(ref resultStream);

            if (!connectedToSVS)
                return false;



            try
            {
                byte[] messageBytes = new byte[RESINSPCMD.Length+1];
                ClearMessageBuffer(ref messageBytes);
                Encoding.ASCII.GetBytes(RESINSPCMD + "&").CopyTo(messageBytes, 0);
                // The whole request and every follow-up read stay inside one lock so that no ALIVE
                // exchange can take bytes that belong to the result.
                lock (socketMonitor)
                {
                    // invia la richiesta di risultato
                    Send(messageBytes);

                    //legge risultato ACK + "&"
                    int readCount = ReadInt(ref resultStream);

                    string[] Response = Encoding.ASCII.GetString(resultStream).Split('&');

                    // controllo risposta del server
                    if (Response[0] != ACKCMD)
                    {
                        return false;
                    }
                    else 
                    {
                      // startIndex is 4, the position right after "ACK&"; startIndex1 keeps that
                      // position because ReadInt32LI moves startIndex forward.
                      int startIndex = Response[0].Length+ 1;
                      int startIndex1 = startIndex;
                      int dim = 0;
                      ByteStreamUtilities.ReadInt32LI(out dim, ref resultStream, ref startIndex);
                          
                       Console.WriteLine("DIM RES: " +dim);
                       // Example: readCount is 1029 and dim is 3000, so 1025 bytes have already
                       // arrived after "ACK&" and dim2 = 3000 - 1025 = 1975 more bytes must be
                       // read.
                       if (dim > readCount - (Response[0].Length+1))
                       {

                           int dim2 = dim - (readCount - (Response[0].Length+1));
                           byte[] totResultStream2 = new byte[dim2];

                          // One Receive may return fewer than dim2 bytes, so the loop below keeps
                          // reading into fresh arrays until the total reaches dim2.
                          int firstbytesRead = ReadInt(ref totResultStream2);

                          while (firstbytesRead < dim2)
                          {
                              int start = firstbytesRead;
                              byte[] resultStream2 = new byte[dim2 - firstbytesRead];

                              int bytesRead = ReadInt(ref resultStream2);
                              // A zero-byte read means the peer closed the socket; the exception
                              // is handled by the catch below, which closes the connection.
                              if (bytesRead <= 0)
                                  throw new IOException("Connection closed before the whole result was received");
                              resultStream2.CopyTo(totResultStream2, start);
                              firstbytesRead += bytesRead;

                          }

                          // Joins the first chunk (from index 4 up to readCount) with the extra
                          // bytes, giving exactly dim bytes.
                          byte[] totResultStream = new byte[dim];

                          int ii = 0;
                          for (int i = startIndex1; i < readCount; i++)
                              totResultStream[ii++] = resultStream[i];

                          for (int i = 0; i < totResultStream2.Length; i++)
                              totResultStream[ii++] = totResultStream2[i];

                         resultStream = totResultStream;

                      }
                      else
                      {
                          // Shifts the data left by 4 in place; the array keeps its 1029 length,
                          // and its last 4 positions keep their old bytes, so only the first dim
                          // bytes are the result.
                          for (int i = startIndex1; i < resultStream.Length; i++)
                              resultStream[i - startIndex1] = resultStream[i];
                      }

                       
                      // Bytes still waiting after the result are only logged; they stay in the
                      // socket and would be read as part of the next reply.
                      if (socket.Available > 0)
                        {
                            LogUtilities.PrintLogMessage("Simulator - GetResult - " + socket.Available + "bytes not read");
                            Console.WriteLine("RIMASTI: " + socket.Available);
                        }

           
                        
                    }
                }

                return true;
           }
            catch (Exception ex)
            {
                LogUtilities.PrintLogMessage(ex);
                Console.WriteLine("Eccezione..");
                CloseConnection();
                return false;
            }
        }

        /// <summary>
        /// Reads a reply of the form "ACK&amp;&lt;decimal length&gt;&amp;&lt;UTF-8 text&gt;" and
        /// returns the text, collecting further reads when it does not fit in the first 1029 bytes.
        /// </summary>
        public bool GetResultString(out string resultString)
        {
            byte[] resultStream = new byte[1029];
            resultString = "";
            ClearMessageBuffer(ref resultStream);

            if (!connectedToSVS)
                return false;



            try
            {
                byte[] messageBytes = new byte[STRINGRESINSPCMD.Length + 1];
                ClearMessageBuffer(ref messageBytes);
                Encoding.ASCII.GetBytes(STRINGRESINSPCMD + "&").CopyTo(messageBytes, 0);
                lock (socketMonitor)
                {
                    // invia la richiesta di risultato
                    Send(messageBytes);

                    //legge risultato
                    int readCount = ReadInt(ref resultStream);

                    // Decoded as UTF-8 only to locate the two header tokens; the ACK and digit
                    // characters are one byte each, so their character counts equal their byte
                    // counts.
                    string[] Response = Encoding.UTF8.GetString(resultStream).Split('&');


                    // controllo risposta del server
                    if (Response.Length < 2 || Response[0] != ACKCMD)
                    {
                        return false;
                    }
                    
                        // Example: for "ACK&12&hello world!" startIndex is 3 + 1 + 2 + 1 = 7 and
                        // dim is 12, so the text is the 12 bytes from index 7.
                        int startIndex = Response[0].Length + 1 + Response[1].Length + 1;
                        
                        // A length token that is not a decimal integer throws here, and the catch
                        // closes the connection.
                        int dim = System.Convert.ToInt32(Response[1]);

                    Console.WriteLine("DIM RES: " + dim);
                    // Example: with readCount 1029 and header "ACK&5000&" (9 bytes), 1020 text
                    // bytes have arrived, so dim2 = 5000 - 1020 = 3980 bytes remain.
                    if (dim > readCount - (Response[0].Length + 1 + Response[1].Length + 1))
                    {

                        int dim2 = dim - (readCount - (Response[0].Length + 1 + Response[1].Length + 1));
                        byte[] totResultStream2 = new byte[dim2];

                        int firstbytesRead = ReadInt(ref totResultStream2);

                        while (firstbytesRead < dim2)
                        {
                            int start = firstbytesRead;
                            byte[] resultStream2 = new byte[dim2 - firstbytesRead];

                            // As in GetResult, the reads go on until dim2 bytes are collected, and
                            // a zero-byte read aborts with an exception.
                            int bytesRead = ReadInt(ref resultStream2);
                            if (bytesRead <= 0)
                                throw new IOException("Connection closed before the whole result was received");
                            resultStream2.CopyTo(totResultStream2, start);
                            firstbytesRead += bytesRead;

                        }

                        byte[] totResultStream = new byte[dim];

                        int ii = 0;
                        for (int i = startIndex; i < readCount; i++)
                            totResultStream[ii++] = resultStream[i];

                        for (int i = 0; i < totResultStream2.Length; i++)
                            totResultStream[ii++] = totResultStream2[i];

                        resultString = Encoding.UTF8.GetString(totResultStream);

                    }
                    else
                    {
                      
                        for (int i = startIndex; i < resultStream.Length; i++)
                            resultStream[i - startIndex] = resultStream[i];

                        // Only dim bytes are decoded, so the zero padding and the shifted tail of
                        // the buffer are not part of resultString.
                        resultString = Encoding.UTF8.GetString(resultStream, 0, dim);
                    }


                    if (socket.Available > 0)
                        {
                            LogUtilities.PrintLogMessage("Simulator - GetResult - " + socket.Available + "bytes not read");
                            Console.WriteLine("RIMASTI: " + socket.Available);
                        }

           
                        
                    }
           

                return true;
            }
            catch (Exception ex)
            {
                LogUtilities.PrintLogMessage(ex);
                Console.WriteLine("Eccezione..");
                CloseConnection();
                return false;
            }
        }


        /// <summary>
        /// Waits 100 ms, sends "EXIT&amp;", and closes locally only if the simulator replies with
        /// ACK; a refusal returns false and leaves the connection and alive thread running.
        /// </summary>
        public bool Disconnect()
        {
            if (!connectedToSVS)
                return false;



            try
            {
                System.Threading.Thread.Sleep(100);
                byte[] messageBytes = new byte[DISCONNECTCMD.Length + 1];
                ClearMessageBuffer(ref messageBytes);
                Encoding.ASCII.GetBytes(DISCONNECTCMD + "&").CopyTo(messageBytes, 0);
                Console.WriteLine("Prima di inviare messaggio disconnessione..");
                lock (socketMonitor)
                {
                    SendSynchMessage(ref messageBytes);

                }
                Console.WriteLine("Dopo di inviare messaggio disconnessione..");

                string[] Sendback = Encoding.ASCII.GetString(messageBytes).Split('&');

                Console.WriteLine("token letti: " + Sendback[0]);

        
                // controllo risposta del server
                if (Sendback[0] != ACKCMD)
                {
                    return false;
                }

                else
                {
                    Console.WriteLine("Prima close connection..");
                    // Raises the CLOSECONNECTION event and stops the alive thread, which is not
                    // holding the lock at this point because this thread owns it until
                    // SendSynchMessage returns.
                    CloseConnection();
                    return true;
                }

            }


            catch (Exception ex)
            {
                LogUtilities.PrintLogMessage(ex);
                CloseConnection();
                return false;
            }

        }

        /// <summary>
        /// Body of the alive thread: every 5000 ms it sends "ALIVE&amp;" under the lock and treats
        /// anything other than an ACK reply as a lost connection.
        /// </summary>
        protected void ManageAliveMessages()
        {
            bool raiseDisconnected = false; 
            try
            {
                while (aliveThreadEnabled)
                {
                    // The sleep comes before the check of the reply, so after the flag is cleared
                    // the loop can still run for up to five more seconds before it ends.
                    Thread.Sleep(5000);

                    byte[] message = new byte[ALIVECMD.Length+1];
                    ClearMessageBuffer(ref message);
                    Encoding.ASCII.GetBytes(ALIVECMD + "&").CopyTo(message, 0);
                    lock (socketMonitor)
                    {
                        SendSynchMessage(ref message);

                    }

                    // The reply is read into the same 6-byte array, so only its first 6 bytes are
                    // examined.
                    string[] response = Encoding.ASCII.GetString(message).Split('&');

                    if (response[0] != ACKCMD)
                    {
                        aliveThreadEnabled = false;
                        raiseDisconnected = true; 
                       
                    }
                }
            }
            catch (Exception ex) 
            {
                LogUtilities.PrintLogMessage(ex);
                // An exception after CloseConnection has already cleared the flag, for example the
                // abort or a socket that another thread has closed, does not trigger a second
                // close.
                if (aliveThreadEnabled)
                {
                    aliveThreadEnabled = false;
                    raiseDisconnected = true; 
                    
                }
                    
            }
            // The close happens outside the loop and the lock, so the event handlers run on this
            // background thread.
            if(raiseDisconnected)
                CloseConnection();

        }


        #region EventHandling


        /// <summary>
        /// Signature used by SVSEvent subscribers; the arguments carry an SVSEventArgs.COMMANDS
        /// value such as CLOSECONNECTION.
        /// </summary>
        public delegate void SVSEventHandler( object sender, SVSEventArgs re );

        public event SVSEventHandler SVSEvent;


        /// <summary>
        /// Virtual, so a subclass can change how the event is raised; in this class it is called
        /// only from CloseConnection.
        /// </summary>
        public virtual void ActivateSVSEvent( SVSEventArgs evtArgs )
        {
            // safely check if there are event targets attached to this event:
            if( SVSEvent != null )
                // Invokes the delegates and sends the object variable
                //which contains information about new Vision Events 
                SVSEvent( this, evtArgs );
             
        }


        #endregion


    }
}
