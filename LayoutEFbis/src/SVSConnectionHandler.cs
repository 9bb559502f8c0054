/*
 * Drives a vision sensor over one TCP connection with a text protocol. A request writes an ASCII
 * command ending in a zero byte, reads a zero-terminated answer, splits it on '&' (mostly also on
 * '\n') and maps the first field, usually OK, to its return value; a few requests add a binary
 * block such as an image, a result block, an inspection program or firmware. ConnectToSVS opens
 * the socket on a helper thread, then starts a keep-alive thread that sends RUALIVE every 8
 * seconds. A one-shot timer, watchDog, runs around each exchange and calls ForceDisconnection if
 * an answer takes longer than its interval. Request methods, the keep-alive loop and the live
 * loops hold socketMonitor for each exchange, and StartLive runs a loop that snaps frames, saves
 * them to a ring of bitmap files and reports them through SVSEvent.
 */
namespace LayoutEFbis
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using System.Timers;
    using InspManagerDLL;
    using PelraLor;
    using VisionToolLibrary5.Utils;

    /// <summary>
    /// One instance owns one socket with its stream, reader and writer, plus the keep-alive thread,
    /// the live thread and the watchdog timer; only the ring size _bufferDim is static and so
    /// shared by all instances. Request methods return a failure value (false, -1, "" or null)
    /// without touching the socket when _connectedToSVS is false, and an exception that reaches
    /// their catch leads to ForceDisconnection.
    /// </summary>
    public class SVSConnectionHandler
    {
        // Default size of the image ring buffer (Buffer)
        public const int DEFAULT_BUFFERSIZE = 19;

        /// <summary>
        /// Bootloaders as GetBootLoaderType numbers them; the one that offers the turbo clock
        /// mode is "1.2DUALFREQ".
        /// </summary>
        public enum BOOTLOADER_TYPES
        {
            /// <summary>
            /// GetBootLoaderType returns 0 for a "1.2SINGLEFREQ" answer, 1 for "1.2DUALFREQ", 2 for
            /// "UNKNOWN" and -1 otherwise, so the value 1 given here is the number that method
            /// returns for the dual-frequency bootloader.
            /// </summary>
            RESCUE_BOOTLOADER = 1,
        }

        // Campi privati della classe SVSConnectionHandler
        private static int _bufferDim = 19;
        /// <summary>
        /// Keep-alive thread running aliveThreadStartMethod; ConnectToSVS starts a new one after
        /// each successful connect, and KillAllThread or DisconnectFromSVS(bw) clear
        /// _aliveThreadEnabled and abort it.
        /// </summary>
        private Thread _aliveThread;
        private bool _aliveThreadEnabled = false;
        /// <summary>
        /// Live loop thread: LiveThreadStartMethod2 when started by StartLive,
        /// LiveThreadStartMethod when started by StartOldLive. Both loops test _liveThreadEnabled
        /// before each frame, so clearing the flag ends them after the frame in progress.
        /// </summary>
        private Thread _liveThread;
        private bool _liveThreadEnabled = false;
        /// <summary>
        /// Runs ConnectionThreadMethod; ConnectToSVS waits for it with Join before it reads the
        /// outcome from the argument array.
        /// </summary>
        private Thread _connectionThread;
        /// <summary>
        /// Set from the address string on connect and replaced by SetIPAddress once the sensor has
        /// accepted both a new address and a netmask.
        /// </summary>
        private IPAddress _svsIP;
        private int _svsPort;
        /// <summary>
        /// The client socket; its Connected value decides whether ConnectToSVS opens a new link and
        /// whether the disconnect paths send DISCONNECT before closing.
        /// </summary>
        private TcpClient _socketClient;
        /// <summary>
        /// Every read goes through this stream directly, text answers included, and the raw binary
        /// writes (firmware, inspection data) go to it without passing through the writer.
        /// </summary>
        private NetworkStream _socketStream;
        /// <summary>
        /// Carries each command's text; it buffers, so each Write is followed by Flush, and that
        /// flush has to come before any raw write to _socketStream or the binary bytes could reach
        /// the sensor ahead of the command text.
        /// </summary>
        private StreamWriter _streamWriter;
        private StreamReader _streamReader;
        /// <summary>
        /// Set true by ConnectionThreadMethod after the streams exist and false by
        /// DisconnectFromSVS and ForceDisconnection; request methods test it first and skip the
        /// socket entirely when it is false.
        /// </summary>
        private bool _connectedToSVS = false;
        /// <summary>
        /// Index used for the next live image file name, kept between 0 and _bufferDim - 1 by the
        /// wrap check in the live loops and stepped back one slot when a frame is not delivered.
        /// </summary>
        private int _imageCounter;
        /// <summary>
        /// Frames received since the last StartLive or StartOldLive, which reset it to 0; it is
        /// counted before the save, so it also counts frames whose file could not be written.
        /// </summary>
        private int _liveImageCounter;
        /// <summary>
        /// Live frame buffer: SetFrame sets its size and allocates FramePixel, the live loops read
        /// SizeImg bytes into it on every snap and hand _frame to the IMMAGINI event.
        /// </summary>
        private BitmapUtilities.SVSFrame _frame;
        private int _defaultExpTime = 5000;
        private int _defaultGain = 16;
        /// <summary>
        /// _defaultIntIllStatus, _defaultExtIllStatus and _defaultPointerStatus are overwritten by
        /// SetIntIll, SetExtIll and SetPointer only when the sensor answers OK, so each holds the
        /// last accepted status, not the last requested one.
        /// </summary>
        private string _defaultIntIllStatus = "OFF";
        private string _defaultExtIllStatus = "OFF";
        private string _defaultPointerStatus = "OFF";
        /// <summary>
        /// Resolved once, against the process's current directory when the instance is created.
        /// File names are joined by plain concatenation, e.g. dir + "image4.bmp", so the value has
        /// to end with a separator; the default does and ImagesDir appends '/'.
        /// </summary>
        private string _imageDir = Path.GetFullPath("Images/");
        /// <summary>
        /// Held for a whole request and its answer, binary parts included, by request methods, the
        /// keep-alive loop and the live loops. ForceDisconnection and the DISCONNECT send do not
        /// take it, which lets a timeout close the stream under a thread that is blocked in a read
        /// while holding the lock.
        /// </summary>
        private object socketMonitor = new object();
        /// <summary>
        /// One-shot timer: ConnectToSVS creates it and aliveThreadStartMethod sets 40 s, AutoReset
        /// off and the Elapsed handler. Exchanges start it when it is not running and stop it after
        /// the answer; if it elapses first, watchDog_Elapsed calls ForceDisconnection. A running
        /// timer is not restarted, so an exchange that begins while it still runs (for example
        /// after a keep-alive answer other than IMALIVE) inherits the earlier start time.
        /// </summary>
        private System.Timers.Timer watchDog;
        /// <summary>
        /// When true, LiveThreadStartMethod2 writes no bitmap files and raises IMMAGINI with a null
        /// file name, so subscribers get the frame only.
        /// </summary>
        private bool focusingToolVisible = false;
        /// <summary>
        /// Bytes discarded after a result block: GetGraphicResult only adds to it, while
        /// GetFastDiagnosticResult sets it to 0 before its own discards.
        /// </summary>
        private int skipCounter = 0;
        /// <summary>
        /// Public flag set to true by GetFastDiagnosticResult when the stream ends right after an
        /// OK header; no code in this class sets it back to false, so whoever reads it has to clear
        /// it.
        /// </summary>
        public bool AsyncOperationInterrupted = false;
        /// <summary>
        /// Set to true by SendTrigger after an OK answer; nothing in this class sets it back to
        /// false.
        /// </summary>
        private bool TriggerSent = false;

        /// <summary>
        /// Plain field access with no locking; LiveThreadStartMethod2 reads the field on each
        /// frame, so a change takes effect from the next frame.
        /// </summary>
        public bool FocusingToolVisible
        {
            get { return this.focusingToolVisible; }
            set { this.focusingToolVisible = value; }
        }

        // Proprietà: Imposta e restituisce la dimensione del Buffer circolare
        public static int Buffer
        {
            // Changing it during live is picked up at the next wrap check. Because the check is
            // >=, a counter already past the new limit, e.g. 15 when the size drops to 10, still
            // names one more file (image15.bmp) and then wraps to 0.
            get { return _bufferDim; }
            set { _bufferDim = value; }
        }

        // Proprietà: restituisce lo stato di default del puntatore laser
        public string DefaultPointerStatus
        {
            get { return this._defaultPointerStatus; }
            set { this._defaultPointerStatus = value; }
        }

        // Proprietà: restituisce lo stato di default dell'illuminatore
        public string DefaultIntIllStatus
        {
            get { return this._defaultIntIllStatus; }
            set { this._defaultIntIllStatus = value; }
        }

        // Proprietà: imposta e restituisce la locazione fisica della cartella Images per il salvataggio delle immagini nel PC
        public string ImagesDir
        {
            get { return _imageDir; }
            // Appends '/' to the given path: "out" becomes "out/" and live images then go to
            // out/image0.bmp and onwards; a value that already ends in a separator gets a second
            // one.
            set { _imageDir = value + "/"; }
        }

        // Proprietà: restituisce lo stato della connessione con il sensore di visione
        public bool IsConnected
        {
            // Reports the flag only; a link the peer has dropped still reads true until a request
            // fails or the watchdog fires and ForceDisconnection clears it.
            get { return this._connectedToSVS; }
        }

        // Proprietà: restituisce il numero parziale di immagini scattate
        public int ImageCounter
        {
            // Setting it moves the name of the next live image; the live loop uses the value as it
            // finds it and applies the wrap check only after naming the file.
            get { return _imageCounter; }
            set { _imageCounter = value; }
        }

        // Proprietà: imposta e restituisce il valore di default del guadagno
        public int DefaultGain
        {
            // Kept only for callers; SetGain does not change it and no request in this class sends
            // it.
            get { return this._defaultGain; }
            set { this._defaultGain = value; }
        }

        // Proprietà: imposta e restituisce il valore di default del tempo di esposizione 
        public int DefaultExpTime
        {
            // Kept only for callers; SetExposureTime and AutoExposure do not change it and no
            // request in this class sends it.
            get { return this._defaultExpTime; }
            set { this._defaultExpTime = value; }
        }

        // Proprietà: restituisce lo stato del thread di LIVE
        public bool IsLiveEnabled
        {
            // True from StartLive or StartOldLive until StopLive, a disconnect, an exception in
            // the live loop or, in LiveThreadStartMethod2, a SNAP answer other than OK or NODATA
            // clears the flag.
            get { return this._liveThreadEnabled; }
        }

        // Metodo: Effettua il caricamento di Live immagini dalla memoria del sensore
        public bool LoadImages(ref BitmapUtilities.SVSFrame _imageFrame, int imageNumber, BackgroundWorker bw)
        {
            // Sends GETIMAGE&n and reads a raw frame with no text header: exactly
            // _imageFrame.SizeImg bytes go into _imageFrame.FramePixel, so the caller's frame has
            // to be sized to what the sensor sends. Returns true once the frame is read and false
            // when not connected; an exception returns false and disconnects.
            bool result = false;

            if (this._connectedToSVS)
            {
                try
                {

                    lock (this.socketMonitor)
                    {
                        LogUtilities.PrintLogMessage("Invio comando: GETIMAGE&" + imageNumber + "\0");
                        // Started only when not already running, so a timer left running by an
                        // earlier exchange keeps its earlier start time and this exchange gets
                        // only what is left of the interval.
                        if (!this.watchDog.Enabled)
                        {
                            this.watchDog.Start();
                        }

                        // Command text plus a zero terminator; e.g. imageNumber 3 sends
                        // "GETIMAGE&3" followed by a zero byte.
                        this._streamWriter.Write("GETIMAGE&" + imageNumber + "\0");
                        this._streamWriter.Flush();

                        int pos = 0;
                        int count = (int)_imageFrame.SizeImg, bytesToRead = count;
                        // Read can return fewer bytes than asked, so it is repeated with the
                        // remaining count until pos reaches count; a 640 x 480 frame at one byte
                        // per pixel needs 307200 bytes in total.
                        while (pos != count)
                        {
                            pos += this._socketStream.Read(_imageFrame.FramePixel, pos, bytesToRead - pos);
                        }

                        // Smaltisco eventuali dati residui (qualcosa non quadra, per cui li butto via)
                        while (this._socketStream.DataAvailable)
                        {
                            // Only bytes that have already arrived are dropped; anything still in
                            // transit stays in the stream for the next read.
                            this._socketStream.ReadByte();
                        }

                        // Ends the timing of this exchange. If the read above hangs instead, the
                        // timer elapses and ForceDisconnection closes the stream, which ends the
                        // blocked read with an exception.
                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    result = true;
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    result = false;
                    // The lock sits inside the try, so it is already released when this runs.
                    // ForceDisconnection closes the link and raises MV_HLTESP_ERR, and later
                    // requests return their failure values until ConnectToSVS succeeds again.
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Effettua il recupero del risultato dell'ispezione in formato grafico
        public int GetGraphicResult(ref BitmapUtilities.SVSFrame _imageFrame, out byte[] _results, out string _answer)
        {
            // Returns 0 after OK with a result block and an image, 1 for NODATA, 2 for any other
            // first field and -1 when not connected or on an exception, which also disconnects.
            // _results stays a 1024-byte zero array unless the answer is OK.
            int result = -1;
            _results = new byte[1024];
            _answer = "";
            // Declared outside the try so the catch can log the last byte read before the failure.
            int currByte = 0;                     //valore del parametro in lettura

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        LogUtilities.PrintLogMessage("Invio comando: GETINSPRESULT\0");
                        if (!this.watchDog.Enabled)
                        {
                            this.watchDog.Start();
                        }

                        this._streamWriter.Write("GETINSPRESULT\0");
                        this._streamWriter.Flush();

                        // The header is read one byte at a time up to its zero terminator, because
                        // the result block follows right after it. Each byte becomes one char,
                        // e.g. 79, 75, 0 gives "OK"; ReadByte returns -1 at end of stream, which
                        // also ends the loop.
                        currByte = this._socketStream.ReadByte();
                        while (currByte > 0)
                        {
                            _answer += Convert.ToChar(currByte).ToString();
                            currByte = this._socketStream.ReadByte();
                        }

                        // Only the first field is kept and it is compared without case, so "OK",
                        // "ok&..." and "OK\n" all select the data branch.
                        string[] _tokens = _answer.Split(new char[] { '&', '\n' });
                        _answer = _tokens[0];

                        if (_answer.ToUpper().Equals("OK"))
                        {
                            byte[] tmpByte = new byte[4];
                            int dataCount = 0;
                            int posIndex = 0;

                            // These four bytes open the result block and hold its total length,
                            // themselves included.
                            for (var k = 0; k < 4; k++)
                            {
                                tmpByte[k] = (byte)this._socketStream.ReadByte();
                            }

                            // ReadInt32LI decodes the four bytes from position 0. A length of 100
                            // means 96 more bytes follow; a length under 4 is rejected, since the
                            // block cannot be shorter than its own length field, and the
                            // IOException ends in the catch.
                            ByteStreamUtilities.ReadInt32LI(out dataCount, ref tmpByte, ref posIndex);
                            if (dataCount < tmpByte.Length)
                            {
                                throw new IOException("Invalid result size: " + dataCount);
                            }

                            // ReadPayload blocks until all dataCount - 4 bytes have arrived and
                            // throws if the stream ends first.
                            byte[] payload = this.ReadPayload(dataCount - tmpByte.Length);
                            // The caller gets the whole block with its length field: bytes 0 to 3
                            // are the length and the payload starts at index 4.
                            _results = new byte[dataCount];
                            posIndex = 0;
                            tmpByte.CopyTo(_results, posIndex);
                            posIndex = 4;
                            payload.CopyTo(_results, posIndex);

                            int pos2 = 0;
                            int count2 = (int)_imageFrame.SizeImg, bytesToRead2 = count2;
                            // The image follows the result block directly; the loop fills exactly
                            // SizeImg bytes of the caller's frame, so its size has to match the
                            // sensor's image.
                            while (pos2 != count2)
                            {
                                pos2 += this._socketStream.Read(_imageFrame.FramePixel, pos2, bytesToRead2 - pos2);
                            }

                            // Smaltisco eventuali dati residui (qualcosa non quadra, per cui li butto via)
                            while (this._socketStream.DataAvailable)
                            {
                                // Each discarded byte is logged and added to skipCounter, which
                                // this method does not reset.
                                this.skipCounter++;
                                LogUtilities.PrintLogMessage("SKIPPING BYTES: " + this._socketStream.ReadByte());
                            }

                            result = 0;
                        }
                        else if (_answer.ToUpper().Equals("NODATA"))
                        {
                            LogUtilities.PrintLogMessage("GETINSPRESULT: NODATA");
                            result = 1;
                        }
                        else
                        {
                            LogUtilities.PrintLogMessage("GETINSPRESULT: ERROR " + _answer);
                            result = 2;
                        }

                        // Reached on each answer branch; on the exception path the timer is left
                        // to ForceDisconnection, which stops and disposes it.
                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    LogUtilities.PrintLogMessage("GetGraphicResult - Last byte read: " + currByte);
                    result = -1;
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Effettua il recupero del risultato delle ispezioni in formato stringa
        public int GetStringResults(out string _answer)
        {
            // Sends GETSTRINGRESULTS and returns the whole answer text in _answer, unsplit and
            // without an OK check. The return is 0 after any answer, an empty one included, and -1
            // when not connected or on exception; the command and answer go to the console rather
            // than the log.
            int result = -1;
            _answer = "";
            int currByte = 0;                     //valore del parametro in lettura

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        Console.WriteLine("Invio comando: GETSTRINGRESULTS");
                        if (!this.watchDog.Enabled)
                        {
                            this.watchDog.Start();
                        }

                        this._streamWriter.Write("GETSTRINGRESULTS\0");
                        this._streamWriter.Flush();

                        // Same byte-by-byte read up to the zero terminator as the header read in
                        // GetGraphicResult; at end of stream ReadByte gives -1 at once and _answer
                        // stays empty.
                        currByte = this._socketStream.ReadByte();
                        while (currByte > 0)
                        {
                            _answer += Convert.ToChar(currByte).ToString();
                            currByte = this._socketStream.ReadByte();
                        }

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                        Console.WriteLine("Risposta a GETSTRINGRESULTS: " + _answer);
                    }

                    result = 0;
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    LogUtilities.PrintLogMessage("GetGraphicResult - Last byte read: " + currByte);
                    result = -1;
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Effettua il recupero del risultato diagnostico veloce dell'ispezione
        public int GetFastDiagnosticResult(out byte[] _results, out string _answer)
        {
            // Sends GETINSPDIA; an OK header is followed by a length-prefixed block laid out as in
            // GetGraphicResult, but no image comes after it. Returns 0 after OK, 1 for NODATA, 2
            // for any other first field and -1 when not connected or on exception.
            int result = -1;
            _results = new byte[1024];
            _answer = "";
            int currByte = 0;                     //valore del parametro in lettura

            if (this._connectedToSVS)
            {
                try
                {
                    // Allocated before the lock; after an OK answer it becomes the first four
                    // bytes of _results.
                    byte[] tmpByte = new byte[4];
                    lock (this.socketMonitor)
                    {
                        LogUtilities.PrintLogMessage("Invio comando: GETINSPDIA\0");
                        if (!this.watchDog.Enabled)
                        {
                            this.watchDog.Start();
                        }

                        this._streamWriter.Write("GETINSPDIA\0");
                        this._streamWriter.Flush();

                        int dataCount = 0;
                        int posIndex = 0;

                        currByte = this._socketStream.ReadByte();
                        while (currByte > 0)
                        {
                            _answer += Convert.ToChar(currByte).ToString();
                            currByte = this._socketStream.ReadByte();
                        }
                        LogUtilities.PrintLogMessage("GETINSPDIA answer: " + _answer);

                        // Only the first field decides the branch, compared without case; the full
                        // answer has already been logged above.
                        string[] _tokens = _answer.Split(new char[] { '&', '\n' });
                        _answer = _tokens[0];

                        if (_answer.ToUpper().Equals("OK"))
                        {
                            // The first length byte is checked for end of stream: -1 here means
                            // the sensor closed the link right after its OK.
                            int firstByte = this._socketStream.ReadByte();
                            if (firstByte != -1)
                            {
                                tmpByte[0] = (byte)firstByte;
                            }
                            else
                            {
                                // The 2 set here does not last: the reads below either complete
                                // and set 0 or throw and set -1, while AsyncOperationInterrupted
                                // stays true in either case.
                                result = 2;
                                this.AsyncOperationInterrupted = true;
                            }

                            // These three bytes are cast without a -1 check; at end of stream each
                            // of them becomes 255.
                            for (var k = 1; k < 4; k++)
                            {
                                tmpByte[k] = (byte)this._socketStream.ReadByte();
                            }

                            ByteStreamUtilities.ReadInt32LI(out dataCount, ref tmpByte, ref posIndex);
                            if (dataCount < tmpByte.Length)
                            {
                                throw new IOException("Invalid result size: " + dataCount);
                            }

                            byte[] payload = this.ReadPayload(dataCount - tmpByte.Length);
                            _results = new byte[dataCount];
                            posIndex = 0;
                            tmpByte.CopyTo(_results, posIndex);
                            posIndex = 4;
                            payload.CopyTo(_results, posIndex);

                            // Reset for each call, so afterwards skipCounter counts only the bytes
                            // this exchange dropped.
                            this.skipCounter = 0;
                            // Smaltisco eventuali dati residui (qualcosa non quadra, per cui li butto via)
                            while (this._socketStream.DataAvailable)
                            {
                                this.skipCounter++;
                                LogUtilities.PrintLogMessage("SKIPPING BYTES: " + this._socketStream.ReadByte());
                            }

                            result = 0;
                        }
                        else if (_answer.ToUpper().Equals("NODATA"))
                        {
                            LogUtilities.PrintLogMessage("GETINSPDIA: NODATA");
                            result = 1;
                        }
                        else
                        {
                            LogUtilities.PrintLogMessage("GETINSPDIA: ERROR");
                            result = 2;
                        }

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    LogUtilities.PrintLogMessage("GetFastDiagnosticResult - Last byte read: " + currByte);
                    result = -1;
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Recupero nome dell'ispezione associata ad uno slot
        public string GetInspName(int slotNumber)
        {
            // Returns the third field of an OK answer, e.g. "OK&a&b" gives "b"; a first field
            // other than OK gives "ERROR", while not connected or an exception gives "". The
            // answer is decoded as UTF-8, so names with non-ASCII characters keep them.
            string result = "";
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        LogUtilities.PrintLogMessage("Invio comando: GETINSPNAME&" + slotNumber + "\0");
                        if (!this.watchDog.Enabled)
                        {
                            this.watchDog.Start();
                        }

                        this._streamWriter.Write("GETINSPNAME&" + slotNumber + "\0");
                        this._streamWriter.Flush();

                        // ReadUTFServerAnswer takes the text of a single socket read minus its
                        // last byte, instead of reading byte by byte up to the terminator.
                        answer = this.ReadUTFServerAnswer();

                        LogUtilities.PrintLogMessage("GETINSPNAME answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    LogUtilities.PrintLogMessage("GETINSPNAME Answer: " + answer + " " + slotNumber);
                    // An OK answer with fewer than three fields makes tokens[2] throw; the method
                    // then returns "" and disconnects.
                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = tokens[2];
                    }
                    else
                    {
                        result = "ERROR";
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    Console.WriteLine("Errore in GetInspName: " + ex.Message);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Effettua il recupero la versione del BootLoader
        public string GetBSVersion()
        {
            // Returns the second field of an OK answer as sent; any other answer, no connection or
            // an exception returns "".
            string result = "";
            string answer = "";
            
            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        LogUtilities.PrintLogMessage("Invio comando: GETBSVERSION\0");
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        this._streamWriter.Write("GETBSVERSION\0");
                        this._streamWriter.Flush();

                        // ReadServerAnswer returns "" when the stream ends or the link drops
                        // before any text arrives; tokens[0] is then "" and the result stays
                        // empty.
                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GETBSVERSION answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    // Splitting on both '&' and '\n' keeps a trailing newline off the value:
                    // "OK&x\n" gives ["OK", "x", ""]. A bare "OK" has no second field, so
                    // tokens[1] throws and the catch disconnects.
                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = tokens[1];
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Effettua il recupero la versione FirmWare del sensore
        public string GetFwVersion()
        {
            // Sends GETSVSFWVER and returns the second field of an OK answer, or "" on any other
            // outcome.
            string result = "";
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        LogUtilities.PrintLogMessage("Invio comando: GETSVSFWVER\0");
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        this._streamWriter.Write("GETSVSFWVER\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GETSVSFWVER answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = tokens[1];
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Effettua il recupero del modello del sensore
        public int GetModelType()
        {
            // Three outcomes: the second field parsed as an integer after OK, 0 for any other
            // first field, -1 when not connected or on exception. A non-numeric field throws in
            // Convert.ToInt32 and therefore disconnects.
            int result = -1;
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        LogUtilities.PrintLogMessage("Invio comando: GETMODELTYPE\0");
                        if (!this.watchDog.Enabled)
                        {
                            this.watchDog.Start();
                        }

                        this._streamWriter.Write("GETMODELTYPE\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GETMODELTYPE answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = Convert.ToInt32(tokens[1]);
                    }
                    else
                    {
                        result = 0;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    Console.WriteLine("Errore in GetModelType: " + ex.Message);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Effettua il recupero la versione del firmware dell'FPGA CoreA
        public string GetCoreAFwVersion()
        {
            // Sends GETCOREAFWVER; returns the second field of an OK answer or "", and also prints
            // the exception message to the console on failure.
            string result = "";
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        LogUtilities.PrintLogMessage("Invio comando: GETCOREAFWVER\0");
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        this._streamWriter.Write("GETCOREAFWVER\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GETCOREAFWVER answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = tokens[1];
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    Console.WriteLine("Errore in GetCoreAFwVer: " + ex.Message);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Effettua il recupero la versione del firmware dell'FPGA CoreB
        public string GetCoreBFwVersion()
        {
            // Sends GETCOREBFWVER; the same outcomes as GetCoreAFwVersion, without the console
            // message.
            string result = "";
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        LogUtilities.PrintLogMessage("Invio comando: GETCOREBFWVER\0");
                        if (!this.watchDog.Enabled)
                        {
                            this.watchDog.Start();
                        }

                        this._streamWriter.Write("GETCOREBFWVER\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GETCOREBFWVER answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = tokens[1];
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Effettua il recupero del mac-address
        public string GetMacAddress()
        {
            // Returns the second field of an OK answer exactly as the sensor wrote it; no format
            // check is made, and a failure, including an exception, gives "".
            string result = "";
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        LogUtilities.PrintLogMessage("Invio comando: GETMAC\0");
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        this._streamWriter.Write("GETMAC\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GETMAC answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = tokens[1];
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    result = "";
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Effettua il recupero la versione della libreria per la processazione delle immagini
        public string GetImgProcVersion()
        {
            // Sends GETIMGPROCLIBVER; returns the second field of an OK answer, or "" on any
            // failure.
            string result = "";
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        LogUtilities.PrintLogMessage("Invio comando: GETIMGPROCLIBVER\0");
                        if (!this.watchDog.Enabled)
                        {
                            this.watchDog.Start();
                        }

                        this._streamWriter.Write("GETIMGPROCLIBVER\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GETIMGPROCLIBVER answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = tokens[1];
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Effettua il recupero del numero totale di Immagini
        public bool GetimagesNum(out int result)
        {
            // Returns true with result set to the parsed second field after OK, false with result
            // 0 otherwise. int.Parse throws on a non-numeric field, and that exception lands in
            // the catch and disconnects.
            bool status = false;
            result = 0;
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        LogUtilities.PrintLogMessage("Invio comando: GETIMAGESNUM\0");
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        this._streamWriter.Write("GETIMAGESNUM\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GETIMAGESNUM answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = int.Parse(tokens[1]);
                        status = true;
                    }
                    else
                    {
                        result = 0;
                        status = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    status = false;
                    result = 0;
                    this.ForceDisconnection();
                }
            }

            return status;
        }

        // Metodo: Effettua il recupero del nome del Sensore
        public bool GetSensorName(out string result)
        {
            // Returns true with the second field after OK, false with "ERROR" for another answer,
            // and false with "" when not connected or on exception, so the text tells a refusal
            // from a link failure.
            bool status = false;
            result = "";
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        LogUtilities.PrintLogMessage("Invio comando: GETSVSNAME\0");
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        this._streamWriter.Write("GETSVSNAME\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GETSVSNAME answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = tokens[1];
                        status = true;
                    }
                    else
                    {
                        result = "ERROR";
                        status = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    status = false;
                    this.ForceDisconnection();
                }
            }

            return status;
        }

        // Metodo: Effettua il recupero del nome del VSMaster
        public bool GetTALRONORName(out string result)
        {
            // Sends GETVSMNAME; same outcomes as GetSensorName: the name after OK, "ERROR" for
            // another answer, "" when not connected or on exception.
            bool status = false;
            result = "";
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        LogUtilities.PrintLogMessage("Invio comando: GETVSMNAME\0");
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        this._streamWriter.Write("GETVSMNAME\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GETVSMNAME answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = tokens[1];
                        status = true;
                    }
                    else
                    {
                        result = "ERROR";
                        status = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    status = false;
                    this.ForceDisconnection();
                }
            }

            return status;
        }

        // Metodo: Setta il nuovo nome del TALRONOR
        public bool SetTALRONORName(string talronorName)
        {
            // Sends SETVSMNAME& with the name as given; true only when the first field of the
            // answer is OK.
            bool result = false;
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: SETVSMNAME&" + talronorName + "\0");
                        this._streamWriter.Write("SETVSMNAME&" + talronorName + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("SETVSMNAME answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    LogUtilities.PrintLogMessage("SETVSMNAME Answer: " + answer);
                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    result = false;
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Effettua il recupero dell'IP del VSMaster
        public bool GetVSMIP(out string result)
        {
            // The command written is GETIPADDR. Returns true with the second field after OK, false
            // with "ERROR" for another answer, false with "" when not connected or on exception.
            bool status = false;
            result = "";
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        LogUtilities.PrintLogMessage("Invio comando: GETVSMIP\0");
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        this._streamWriter.Write("GETIPADDR\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GETVSMIP answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = tokens[1];
                        status = true;
                    }
                    else
                    {
                        result = "ERROR";
                        status = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    status = false;
                    this.ForceDisconnection();
                }
            }

            return status;
        }

        // Metodo: Effettua il recupero della netmask
        public bool GetNETMASK(out string result)
        {
            // Sends GETNETMASK; the same three outcomes as GetVSMIP.
            bool status = false;
            result = "";
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        LogUtilities.PrintLogMessage("Invio comando: GETNETMASK\0");
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        this._streamWriter.Write("GETNETMASK\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GETNETMASK answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = tokens[1];
                        status = true;
                    }
                    else
                    {
                        result = "ERROR";
                        status = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    status = false;
                    this.ForceDisconnection();
                }
            }

            return status;
        }

        // Metodo: Effettua il recupero della modalità del clock
        public bool GetClockMode(out string clockMode)
        {
            // clockMode gets the second field after OK and "ERROR" for another answer; it stays ""
            // when not connected or on exception, and only the OK case returns true.
            bool result = false;
            clockMode = "";
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        LogUtilities.PrintLogMessage("Invio comando: GETCLOCKMODE\0");
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        this._streamWriter.Write("GETCLOCKMODE\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GETCLOCKMODE answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        clockMode = tokens[1];
                        result = true;
                    }
                    else
                    {
                        clockMode = "ERROR";
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    result = false;
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Effettua il recupero di DHCP
        public bool GetDHCPStatus(out string result)
        {
            // Returns the DHCP status text as the sensor sends it, or "ERROR" for a non-OK answer;
            // SetDHCPStatus sends its own argument upper-cased.
            bool status = false;
            result = "";
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        LogUtilities.PrintLogMessage("Invio comando: GETDHCPSTATUS\0");
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        this._streamWriter.Write("GETDHCPSTATUS\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GETDHCPSTATUS answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = tokens[1];
                        status = true;
                    }
                    else
                    {
                        result = "ERROR";
                        status = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    status = false;
                    this.ForceDisconnection();
                }
            }

            return status;
        }

        // Metodo: Imposta lo stato del DHCP
        public bool SetDHCPStatus(string status, BackgroundWorker bw)
        {
            // Upper-cases status before sending, e.g. "on" goes out as "SETDHCPSTATUS&ON"; a null
            // status throws in ToUpper inside the try and disconnects. The worker may be null;
            // with one, progress goes 40, 60, 80, 90, 100 on a completed exchange.
            bool result = false;
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    if (bw != null)
                    {
                        bw.ReportProgress(40);
                    }

                    lock (this.socketMonitor)
                    {
                        LogUtilities.PrintLogMessage("Inviato comando: SETDHCPSTATUS&" + status.ToUpper());
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        this._streamWriter.Write("SETDHCPSTATUS&" + status.ToUpper() + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("SETDHCPSTATUS answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    if (bw != null)
                    {
                        bw.ReportProgress(60);
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });

                    if (bw != null)
                    {
                        bw.ReportProgress(80);
                    }

                    if (tokens[0].Equals("OK"))
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }

                    if (bw != null)
                    {
                        bw.ReportProgress(90);
                    }

                    if (bw != null)
                    {
                        bw.ReportProgress(100);
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    result = false;
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Imposta la modalità di trigger impostata (SNAPMODE)
        public bool SetTriggerMode(string mode, string polarity)
        {
            // Maps the mode to the sensor's code: CONTINUOUS to CONT, HARDWARE with RISING to
            // H_RIS, HARDWARE with FALLING to H_FAL, SOFTWARE to SW_TRIG. The comparisons are
            // case-sensitive, so only these exact upper-case words match.
            bool result = false;
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    string _trigmode = "";

                    if (mode.Equals("CONTINUOUS"))
                    {
                        _trigmode = "CONT";
                    }
                    else if (mode.Equals("HARDWARE"))
                    {
                        if (polarity.Equals("RISING"))
                        {
                            _trigmode = "H_RIS";
                        }
                        else if (polarity.Equals("FALLING"))
                        {
                            _trigmode = "H_FAL";
                        }
                    }
                    else if (mode.Equals("SOFTWARE"))
                    {
                        _trigmode = "SW_TRIG";
                    }

                    // An unmapped mode, or HARDWARE with any other polarity, leaves _trigmode
                    // empty and returns false without contacting the sensor. polarity is read only
                    // in the HARDWARE case, so it may be null for the other modes.
                    if (!_trigmode.Equals(string.Empty))
                    {
                        lock (this.socketMonitor)
                        {
                            LogUtilities.PrintLogMessage("Invio comando: SETSNAPMODE&" + _trigmode.ToUpper() + "\0");
                            if (!this.watchDog.Enabled)
                            {
                                this.watchDog.Start();
                            }

                            this._streamWriter.Write("SETSNAPMODE&" + _trigmode.ToUpper() + "\0");
                            this._streamWriter.Flush();

                            answer = this.ReadServerAnswer();

                            LogUtilities.PrintLogMessage("SETSNAPMODE answer: " + answer);

                            if (this.watchDog != null)
                            {
                                this.watchDog.Stop();
                            }
                        }

                        LogUtilities.PrintLogMessage("SETSNAPMODE Answer: " + answer);
                        string[] tokens = answer.Split(new char[] { '&', '\n' });
                        if (tokens[0].Equals("OK"))
                        {
                            result = true;
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    result = false;
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Imposta il ritardo di trigger del flash
        public bool SetTriggerDelay(int delay)
        {
            // Sends the delay as a decimal integer, e.g. 250 goes out as "SETTRIGGERDELAY&250"; no
            // range check is made here and the sensor's OK alone decides the result.
            bool result = false;
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: SETTRIGGERDELAY&" + delay.ToString() + "\0");
                        this._streamWriter.Write("SETTRIGGERDELAY&" + delay.ToString() + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("SETTRIGGERDELAY answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    result = false;
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Imposta la durata del trigger del flash
        public bool SetTriggerDuration(int duration)
        {
            // Same exchange as SetTriggerDelay with SETTRIGGERDURATION, e.g. 100 goes out as
            // "SETTRIGGERDURATION&100"; true only on OK.
            bool result = false;
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: SETTRIGGERDURATION&" + duration.ToString() + "\0");
                        this._streamWriter.Write("SETTRIGGERDURATION&" + duration.ToString() + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("SETTRIGGERDURATION answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    result = false;
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Setta il trigger dello scatto in modalità soft
        public bool SendTrigger()
        {
            // Sends TRIGGER and reads only the text answer; no image is read here. TriggerSent is
            // set only when the answer is OK.
            bool result = false;
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: TRIGGER\0");
                        this._streamWriter.Write("TRIGGER\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("TRIGGER answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        this.TriggerSent = true;
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    result = false;
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Effettua la cancellazione di tutti gli slot in memoria
        public bool EraseMemorySlots(BackgroundWorker bw)
        {
            // Erases flash blocks 16 to 95 with one ERASEFLASHBLOCK request each, all under a
            // single lock hold so no other exchange runs in between. Returns true only if all 80
            // blocks answer OK; the first other answer stops the loop and returns false.
            if (bw != null)
            {
                bw.ReportProgress(10);
            }

            bool result = false;
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    if (bw != null)
                    {
                        bw.ReportProgress(30);
                    }

                    lock (this.socketMonitor)
                    {
                        if (bw != null)
                        {
                            // Reported after the 30 above, so a progress display steps back to 20
                            // before counting up.
                            bw.ReportProgress(20);
                        }

                        // progress rises by one before each answer: 21 for block 16, up to 100 for
                        // block 95, that is 20 + 80.
                        int progress = 20;
                        for (int j = 16; j < 96; j++)
                        {
                            // The timer is stopped after every answer, so each block starts it
                            // again and gets the full interval of its own.
                            if (!this.watchDog.Enabled)
                            {
                                LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                                this.watchDog.Start();
                            }

                            LogUtilities.PrintLogMessage("Invio comando: ERASEFLASHBLOCK&" + j + "\0");
                            this._streamWriter.Write("ERASEFLASHBLOCK&" + j + "\0");
                            this._streamWriter.Flush();
                            progress++;
                            if (bw != null)
                            {
                                bw.ReportProgress(progress);
                            }

                            // Each block's answer is read before the next erase is sent, so the
                            // sensor handles one block at a time.
                            answer = this.ReadServerAnswer();

                            LogUtilities.PrintLogMessage("ERASEFLASHBLOCK answer: " + answer);

                            string[] tokens = answer.Split(new char[] { '&', '\n' });

                            if (this.watchDog != null)
                            {
                                this.watchDog.Stop();
                            }

                            if (!tokens[0].Equals("OK"))
                            {
                                result = false;
                                break;
                            }
                            else
                            {
                                result = true;
                            }
                        }
                    }

                    if (bw != null)
                    {
                        bw.ReportProgress(100);
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    result = false;
                    this.ForceDisconnection();
                }
            }

            // Runs on every path, also when not connected, so a given worker ends at 100, possibly
            // after it has already been reported.
            if (bw != null)
            {
                bw.ReportProgress(100);
            }

            return result;
        }

        // Metodo: Cancellazione di uno slot specificato oppure di tutti gli slot
        public bool DeleteSlot(int deleteMode, int slotToDelete, BackgroundWorker bw)
        {
            // deleteMode 0 sends ERASEINSP& with slotToDelete; any other value sends ERASEINSP&ALL
            // and ignores slotToDelete. The worker may be null; true only on OK.
            if (bw != null)
            {
                bw.ReportProgress(10);
            }

            bool result = false;
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    if (bw != null)
                    {
                        bw.ReportProgress(30);
                    }

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        if (deleteMode == 0)
                        {
                            LogUtilities.PrintLogMessage("Invio comando: ERASEINSP&" + slotToDelete + "\0");
                            this._streamWriter.Write("ERASEINSP&" + slotToDelete + "\0");
                            this._streamWriter.Flush();
                            if (bw != null)
                            {
                                bw.ReportProgress(40);
                            }
                        }
                        else
                        {
                            LogUtilities.PrintLogMessage("Invio comando: ERASEINSP&ALL\0");
                            this._streamWriter.Write("ERASEINSP&ALL\0");
                            this._streamWriter.Flush();
                            if (bw != null)
                            {
                                bw.ReportProgress(40);
                            }
                        }

                        if (bw != null)
                        {
                            bw.ReportProgress(60);
                        }

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("ERASEINSP answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });

                    if (bw != null)
                    {
                        bw.ReportProgress(70);
                    }

                    if (tokens[0].Equals("OK"))
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }

                    if (bw != null)
                    {
                        bw.ReportProgress(90);
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    result = false;
                    this.ForceDisconnection();
                }
            }

            if (bw != null)
            {
                bw.ReportProgress(100);
            }

            return result;
        }

        // Metodo: Imposta il nome del Sensore
        public bool SetSensorName(string sensorName)
        {
            // Sends SETSVSNAME& with the name as given; true only on OK.
            bool result = false;
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: SETSVSNAME&" + sensorName + "\0");
                        this._streamWriter.Write("SETSVSNAME&" + sensorName + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("SETSVSNAME answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    LogUtilities.PrintLogMessage("SETSVSNAME Answer: " + answer);
                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    result = false;
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Imposta il nome del Sensore mediante la BackgroundWorker
        public bool SetSensorName(string sensorName, BackgroundWorker bw)
        {
            // bw must not be null: it is called without a check inside the try, so a null worker
            // throws there and ends in ForceDisconnection. With a worker, progress goes 40, 60,
            // 80, 90, 100.
            bool result = false;
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    bw.ReportProgress(40);
                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: SETSVSNAME&" + sensorName + "\0");
                        this._streamWriter.Write("SETSVSNAME&" + sensorName + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("SETSVSNAME answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    bw.ReportProgress(60);
                    LogUtilities.PrintLogMessage("SETSVSNAME Answer: " + answer);
                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    bw.ReportProgress(80);
                    if (tokens[0].Equals("OK"))
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                    bw.ReportProgress(90);

                    bw.ReportProgress(100);
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    result = false;
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Imposta la modalità del clock
        public bool SetClockMode(string clockMode)
        {
            // clockMode is sent as given, with no case change; true only on OK.
            bool result = false;
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: SETCLOCKMODE&" + clockMode + "\0");
                        this._streamWriter.Write("SETCLOCKMODE&" + clockMode + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("SETCLOCKMODE answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    result = false;
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Caricamento di una ispezione da uno specificato indice
        public bool LoadInspection(out byte[] _result, int slotNumber, BackgroundWorker bw)
        {
            // Sends GETINSP&slot; an OK header "OK&<size>&..." is followed directly by size bytes
            // of inspection data, which ReadPayload puts into _result. Returns true only then; on
            // any other outcome _result is still a 1024-byte zero array.
            LogUtilities.PrintLogMessage("Load inspection from slot " + slotNumber);
            bool result = false;
            _result = new byte[1024];

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: GETINSP&" + slotNumber + "\0");
                        this._streamWriter.Write("GETINSP&" + slotNumber + "\0");
                        this._streamWriter.Flush();

                        string answer = "";
                        int Slashcounter = 0;
                        // The header is read byte by byte because the binary payload follows at
                        // once. A string reader would run past the header into the program bytes.
                        // An answer that ends before its second '&' (an error) ends at its zero.
                        while (Slashcounter < 2 && !answer.EndsWith("\0", StringComparison.Ordinal))
                        {
                            // ReadByte gives -1 at end of stream and Convert.ToChar(-1) throws
                            // OverflowException, so a closed link goes to the catch instead of
                            // looping.
                            int readByte = this._socketStream.ReadByte();
                            if (Convert.ToChar(readByte).Equals('&'))
                            {
                                Slashcounter++;
                            }

                            answer += Convert.ToChar(readByte).ToString();
                        }

                        LogUtilities.PrintLogMessage("GETINSP answer: " + answer);
                        // Discards the rest of the header up to its zero terminator, unless read
                        // already, so the payload starts on a clean boundary.
                        while (!answer.EndsWith("\0", StringComparison.Ordinal) && !Convert.ToChar(this._socketStream.ReadByte()).Equals('\0'))
                        {
                            LogUtilities.PrintLogMessage("SKIPPING UNEXPECTED BYTES");
                        }

                        // E.g. the header "OK&1234&" splits into ["OK", "1234", ""] and asks
                        // ReadPayload for 1234 bytes.
                        string[] _tokens = answer.Split(new char[] { '&', '\n' });
                        if (_tokens[0].ToUpper().Equals("OK"))
                        {
                            // int.Parse throws on a non-numeric size and ReadPayload throws on a
                            // negative one; both end in the catch and disconnect.
                            int dataSize = int.Parse(_tokens[1]);
                            _result = this.ReadPayload(dataSize);

                            result = true;

                            // Smaltisco eventuali dati residui (qualcosa non quadra, per cui li butto via)
                            while (this._socketStream.DataAvailable)
                            {
                                this._socketStream.ReadByte();
                            }
                        }
                        else
                        {
                            LogUtilities.PrintLogMessage("Unrecognized token: " + _tokens[0]);
                            result = false;
                        }

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    result = false;
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        /// <summary>
        /// Same GETINSP exchange and outcomes as the overload above, with no worker argument.
        /// </summary>
        public bool LoadInspection(out byte[] _result, int slotNumber)
        {
            LogUtilities.PrintLogMessage("Load inspection from slot " + slotNumber);
            bool result = false;
            _result = new byte[1024];

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: GETINSP&" + slotNumber + "\0");
                        this._streamWriter.Write("GETINSP&" + slotNumber + "\0");
                        this._streamWriter.Flush();

                        string answer = "";
                        int Slashcounter = 0;
                        // Header bytes are taken one at a time until the second '&' has been read
                        // or the text ends with a zero byte, whichever comes first.
                        while (Slashcounter < 2 && !answer.EndsWith("\0", StringComparison.Ordinal))
                        {
                            int readByte = this._socketStream.ReadByte();
                            if (Convert.ToChar(readByte).Equals('&'))
                            {
                                Slashcounter++;
                            }

                            answer += Convert.ToChar(readByte).ToString();
                        }

                        LogUtilities.PrintLogMessage("GETINSP answer: " + answer);
                        // Each test of the condition reads one byte, so the loop stops right after
                        // the zero terminator and the next read starts on the first payload byte.
                        while (!answer.EndsWith("\0", StringComparison.Ordinal) && !Convert.ToChar(this._socketStream.ReadByte()).Equals('\0'))
                        {
                            LogUtilities.PrintLogMessage("SKIPPING UNEXPECTED BYTES");
                        }

                        string[] _tokens = answer.Split(new char[] { '&', '\n' });
                        if (_tokens[0].ToUpper().Equals("OK"))
                        {
                            int dataSize = int.Parse(_tokens[1]);
                            _result = this.ReadPayload(dataSize);

                            result = true;

                            // Smaltisco eventuali dati residui (qualcosa non quadra, per cui li butto via)
                            while (this._socketStream.DataAvailable)
                            {
                                this._socketStream.ReadByte();
                            }
                        }
                        else
                        {
                            LogUtilities.PrintLogMessage("Unrecognized token: " + _tokens[0]);
                            result = false;
                        }

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    result = false;
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Effettua l'aggiornamento del firmware
        public int UpdateFirmware(int fwSize, byte[] fwBytes, BackgroundWorker bw)
        {
            // Three exchanges, each under its own lock hold: FWSIZE&size, ERASEFW, then SAVENEWFW
            // followed by the first fwSize bytes of fwBytes. Returns 0 when all three answer OK, 3
            // if FWSIZE is refused, 2 if ERASEFW is refused and 1 if the save is refused; 1 is
            // also returned when not connected or when an exchange throws. bw must not be null.
            LogUtilities.PrintLogMessage("Upadating firmware");
            bw.ReportProgress(0);
            bw.ReportProgress(5);
            int result = 1;
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: FWSIZE&" + fwSize + "\0");
                        this._streamWriter.Write("FWSIZE&" + fwSize + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("FWSIZE answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] _tokens = answer.Split(new char[] { '&', '\n' });

                    bw.ReportProgress(20);
                    // The lock is released between steps, so a keep-alive exchange may run between
                    // FWSIZE and ERASEFW.
                    if (_tokens[0].Equals("OK"))
                    {
                        lock (this.socketMonitor)
                        {
                            if (!this.watchDog.Enabled)
                            {
                                this.watchDog.Start();
                            }

                            LogUtilities.PrintLogMessage("Invio comando: ERASEFW\0");
                            this._streamWriter.Write("ERASEFW\0");
                            this._streamWriter.Flush();

                            answer = this.ReadServerAnswer();

                            LogUtilities.PrintLogMessage("ERASEFW answer: " + answer);

                            if (this.watchDog != null)
                            {
                                this.watchDog.Stop();
                            }
                        }

                        string[] tokens = answer.Split(new char[] { '&', '\n' });

                        bw.ReportProgress(50);
                        if (tokens[0].Equals("OK"))
                        {
                            lock (this.socketMonitor)
                            {
                                if (!this.watchDog.Enabled)
                                {
                                    LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                                    this.watchDog.Start();
                                }

                                LogUtilities.PrintLogMessage("Invio comando: SAVENEWFW\0");
                                this._streamWriter.Write("SAVENEWFW\0");
                                this._streamWriter.Flush();
                                // The writer was flushed first, so the command text is on the
                                // stream before these raw bytes; fwBytes must hold at least fwSize
                                // bytes or Write throws.
                                this._socketStream.Write(fwBytes, 0, fwSize);
                                this._socketStream.Flush();

                                answer = this.ReadServerAnswer();

                                LogUtilities.PrintLogMessage("SAVENEWFW answer: " + answer);

                                if (this.watchDog != null)
                                {
                                    this.watchDog.Stop();
                                }
                            }

                            string[] _tokens2 = answer.Split(new char[] { '&', '\n' });

                            bw.ReportProgress(70);
                            if (_tokens2[0].Equals("OK"))
                            {
                                result = 0;
                            }
                            else
                            {
                                result = 1;
                            }
                        }
                        else
                        {
                            result = 2;
                        }
                    }
                    else
                    {
                        result = 3;
                    }

                    bw.ReportProgress(90);
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            // Runs on every path, also when not connected, which is another reason bw must not be
            // null.
            bw.ReportProgress(100);
            return result;
        }

        // Metodo: Effettua l'aggiornamento del firmware con controllo
        public int UpdateFirmware2(int fwSize, long fwCrc, byte[] fwBytes, BackgroundWorker bw)
        {
            // The timer interval is set to 60 s for the whole update and to 30 s at the end,
            // whatever it was before the call.
            this.watchDog.Interval = 60000;

            LogUtilities.PrintLogMessage("Upadating firmware");
            bw.ReportProgress(0);
            bw.ReportProgress(5);
            // -1 stays when not connected or on exception; 0 means the size was confirmed, 1 a
            // size mismatch in the confirmation, 2 an answer of the wrong form and 3 a checksum
            // mismatch.
            int result = -1;
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: FWSIZE&" + fwSize + "\0");
                        this._streamWriter.Write("FWSIZE&" + fwSize + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("FWSIZE answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] _tokens = answer.Split(new char[] { '&', '\n' });

                    bw.ReportProgress(20);
                    // Compared without case, unlike the OK checks in UpdateFirmware.
                    if (_tokens[0].ToUpper().Equals("OK"))
                    {
                        lock (this.socketMonitor)
                        {
                            if (!this.watchDog.Enabled)
                            {
                                LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                                this.watchDog.Start();
                            }

                            LogUtilities.PrintLogMessage("Invio comando: SAVENEWFW\0");
                            this._streamWriter.Write("SAVENEWFW\0");
                            this._streamWriter.Flush();
                            // Sent right after the flushed command text; unlike UpdateFirmware
                            // there is no ERASEFW step before the save.
                            this._socketStream.Write(fwBytes, 0, fwSize);
                            this._socketStream.Flush();

                            answer = this.ReadServerAnswer();

                            LogUtilities.PrintLogMessage("SAVENEWFW answer: " + answer);
                            bw.ReportProgress(40);

                            if (this.watchDog != null)
                            {
                                this.watchDog.Stop();
                            }
                        }

                        string[] _tokens2 = answer.Split(new char[] { '&', '\n' });

                        // At least three fields are needed; the third is parsed as hexadecimal and
                        // compared with fwCrc, e.g. "1A2B" gives 6699. A field that is not
                        // hexadecimal throws and disconnects.
                        if (_tokens2.Length > 2 && _tokens2[0].Equals("OK"))
                        {
                            if (Convert.ToInt64(_tokens2[2], 16) == fwCrc)
                            {
                                lock (this.socketMonitor)
                                {
                                    if (!this.watchDog.Enabled)
                                    {
                                        LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                                        this.watchDog.Start();
                                    }

                                    LogUtilities.PrintLogMessage("Invio comando: CONFIRMFWCHECK\0");
                                    this._streamWriter.Write("CONFIRMFWCHECK\0");
                                    this._streamWriter.Flush();

                                    answer = this.ReadServerAnswer();

                                    LogUtilities.PrintLogMessage("CONFIRMFWCHECK answer: " + answer);
                                    bw.ReportProgress(60);

                                    if (this.watchDog != null)
                                    {
                                        this.watchDog.Stop();
                                    }
                                }

                                // The confirmation needs a second field NEWFWSAVED in any case and
                                // a third equal to fwSize, e.g. "...&NEWFWSAVED&4096" with fwSize
                                // 4096 gives 0; its first field is not checked.
                                string[] _tokens3 = answer.Split(new char[] { '&', '\n' });

                                if (_tokens3.Length > 2 && _tokens3[1].ToUpper().Equals("NEWFWSAVED"))
                                {
                                    if (Convert.ToInt32(_tokens3[2]) == fwSize)
                                    {
                                        result = 0;
                                    }
                                    else
                                    {
                                        result = 1;
                                    }

                                    bw.ReportProgress(80);
                                }
                                else
                                {
                                    result = 2;
                                }
                            }
                            else
                            {
                                result = 3;
                            }
                        }
                        else
                        {
                            result = 2;
                        }
                    }
                    else
                    {
                        result = 2;
                    }

                    bw.ReportProgress(90);
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            bw.ReportProgress(100);
            this.watchDog.Interval = 30000;
            return result;
        }

        // Metodo: Effettua l'aggiornamento del firmware di rescue
        public int UpdateRescueFirmware(int fwSize, byte[] fwBytes, BackgroundWorker bw)
        {
            // FWSIZE&size, then SAVERESCUEFW followed by the raw image. Returns 0 after two OK
            // answers, 1 if FWSIZE is refused, 2 if the save is refused and -1 when not connected
            // or on exception; bw must not be null.
            bw.ReportProgress(5);
            int result = -1;
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        LogUtilities.PrintLogMessage("UPDATING RESCUE FIRMWARE");
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        this._streamWriter.Write("FWSIZE&" + fwSize + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    // Split on '&' only, so a first field "OK" followed by a newline and no '&'
                    // does not equal "OK".
                    string[] _tokens = answer.Split(new char[] { '&' });

                    bw.ReportProgress(20);
                    if (_tokens[0].Equals("OK"))
                    {
                        lock (this.socketMonitor)
                        {
                            if (!this.watchDog.Enabled)
                            {
                                LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                                this.watchDog.Start();
                            }

                            this._streamWriter.Write("SAVERESCUEFW\0");
                            this._streamWriter.Flush();
                            this._socketStream.Write(fwBytes, 0, fwSize);
                            this._streamWriter.Flush();

                            answer = this.ReadServerAnswer();

                            if (this.watchDog != null)
                            {
                                this.watchDog.Stop();
                            }
                        }

                        string[] _tokens2 = answer.Split(new char[] { '&' });

                        bw.ReportProgress(70);
                        if (_tokens2[0].Equals("OK"))
                        {
                            result = 0;
                        }
                        else
                        {
                            result = 2;
                        }
                    }
                    else
                    {
                        result = 1;
                    }

                    bw.ReportProgress(90);
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            bw.ReportProgress(100);
            return result;
        }

        // Metodo: Effettua l'aggiornamento del firmware di boot
        public int UpdateBootFirmware(int fwSize, byte[] fwBytes, BackgroundWorker bw)
        {
            // Same steps and return codes as UpdateRescueFirmware, saving with SAVEBOOTFW; bw must
            // not be null.
            bw.ReportProgress(5);
            int result = -1;
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        LogUtilities.PrintLogMessage("UPDATING BOOT FIRMWARE");
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        this._streamWriter.Write("FWSIZE&" + fwSize + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] _tokens = answer.Split(new char[] { '&' });

                    bw.ReportProgress(20);
                    if (_tokens[0].Equals("OK"))
                    {
                        lock (this.socketMonitor)
                        {
                            if (!this.watchDog.Enabled)
                            {
                                LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                                this.watchDog.Start();
                            }

                            this._streamWriter.Write("SAVEBOOTFW\0");
                            this._streamWriter.Flush();
                            // The command text was flushed just before, so it reaches the sensor
                            // ahead of the image bytes.
                            this._socketStream.Write(fwBytes, 0, fwSize);
                            this._streamWriter.Flush();

                            answer = this.ReadServerAnswer();

                            if (this.watchDog != null)
                            {
                                this.watchDog.Stop();
                            }
                        }

                        string[] _tokens2 = answer.Split(new char[] { '&' });

                        bw.ReportProgress(70);
                        if (_tokens2[0].Equals("OK"))
                        {
                            result = 0;
                        }
                        else
                        {
                            result = 2;
                        }
                    }
                    else
                    {
                        result = 1;
                    }

                    bw.ReportProgress(90);
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            bw.ReportProgress(100);
            return result;
        }

        // Metodo: Restituisce il valore del tempo di esposizione
        public int GetExposureTime()
        {
            // Takes the second field as the exposure time without checking the first; an answer
            // with no second field or a non-numeric one throws, returns -1 and disconnects.
            int result = -1;
            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: GETEXPTIME\0");
                        this._streamWriter.Write("GETEXPTIME\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GETEXPTIME answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    result = Convert.ToInt32(tokens[1]);
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    result = -1;
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Restituisce la risoluzione dell'immagine
        public int GetResolution()
        {
            // Same shape as GetExposureTime: the second field parsed as an integer whatever the
            // first field says, and -1 on any failure.
            int result = -1;

            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: GETRESOLUTION\0");
                        this._streamWriter.Write("GETRESOLUTION\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GETRESOLUTION answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    result = Convert.ToInt32(tokens[1]);
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    result = -1;
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Invia un messaggio al sensore specificato
        public string SendMessage(string message)
        {
            // Sends any text with a zero terminator added and returns the raw answer text, not
            // split, as decoded by ReadUTFServerAnswer; null when not connected or on exception.
            string result = null;

            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: " + message + "\0");
                        this._streamWriter.Write(message + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadUTFServerAnswer();

                        LogUtilities.PrintLogMessage(message + " answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    result = answer;
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Accende o spegne l'illuminatore interno
        public bool SetIntIll(string status)
        {
            // On OK the status is stored in _defaultIntIllStatus and read back through
            // DefaultIntIllStatus; any other answer returns false and leaves it unchanged.
            bool result = false;
            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: TURNINTILL&" + status + "\0");
                        this._streamWriter.Write("TURNINTILL&" + status + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("TURNINTILL answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        this._defaultIntIllStatus = status;
                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Accende o spegne l'illuminatore esterno
        public bool SetExtIll(string status)
        {
            // On OK the status is stored in _defaultExtIllStatus, which no property exposes; any
            // other answer returns false.
            bool result = false;

            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: TURNEXTILL&" + status + "\0");
                        this._streamWriter.Write("TURNEXTILL&" + status + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("TURNEXTILL answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        this._defaultExtIllStatus = status;
                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Accende o spegne il puntatore
        public bool SetPointer(string pointerStatus)
        {
            // On OK pointerStatus is stored in _defaultPointerStatus, which DefaultPointerStatus
            // returns; any other answer returns false.
            bool result = false;

            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: TURNPOINTER&" + pointerStatus + "\0");
                        this._streamWriter.Write("TURNPOINTER&" + pointerStatus + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("TURNPOINTER answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        this._defaultPointerStatus = pointerStatus;
                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Imposta il valore relativo alla comunicazione seriale
        public bool SetSerialCommunication(int commValue)
        {
            // Sends commValue as a decimal number with SETSERIALCOM; true only on OK.
            bool result = false;
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: SETSERIALCOM&" + commValue + "\0");
                        this._streamWriter.Write("SETSERIALCOM&" + commValue + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("SETSERIALCOM answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Imposta lo stato del teach button
        public bool SetTeachButton(int teachButtonStatus)
        {
            // Sends the status number with SETTEACHBTN; true only on OK, and GetTeachButton reads
            // the value back.
            bool result = false;
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: SETTEACHBTN&" + teachButtonStatus + "\0");
                        this._streamWriter.Write("SETTEACHBTN&" + teachButtonStatus + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("SETTEACHBTN answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Assegna al parametro passato tramite riferimento il valore corrente di teachbutton
        public bool GetTeachButton(out int teachButtonStatus)
        {
            // teachButtonStatus stays -1 unless the answer is OK with a numeric second field; a
            // non-numeric field throws and disconnects.
            bool result = false;
            teachButtonStatus = -1;
            string answer = "";

            if (this._connectedToSVS)
            {
                try
                {
                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: GETTEACHBTN\0");
                        this._streamWriter.Write("GETTEACHBTN\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GETTEACHBTN answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        teachButtonStatus = Convert.ToInt32(tokens[1]);
                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo per impostare il tempo di esposizione
        public bool SetExposureTime(int ExposureTime)
        {
            // E.g. 5000 sends "SETEXPTIME&5000"; no range check is made here, the sensor's answer
            // decides the result, and DefaultExpTime is not updated.
            bool result = false;

            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";
                    int time = ExposureTime;

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: SETEXPTIME&" + time + "\0");
                        this._streamWriter.Write("SETEXPTIME&" + time + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("SETEXPTIME answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo per avviare l'esposizione automatica
        public int AutoExposure()
        {
            // Returns 0 on OK, 1 on another answer and -1 when not connected or on exception; the
            // resulting exposure time is not read back here.
            int result = -1;
            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: AUTOEXPOSURE\0");
                        this._streamWriter.Write("AUTOEXPOSURE\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("AUTOEXPOSURE answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = 0;
                    }
                    else
                    {
                        result = 1;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo per impostare la Risoluzione dell'immagine
        public bool SetResolution(string Resolution)
        {
            // Sends the resolution text as given; SetFrame is not called, so the local frame size
            // has to be changed separately to match.
            bool result = false;
            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: SETRESOLUTION&" + Resolution + "\0");
                        this._streamWriter.Write("SETRESOLUTION&" + Resolution + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("SETRESOLUTION answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Restituisce il valore del guadagno
        public int GetGain()
        {
            // Like GetExposureTime, the first field is not checked: the second field is parsed
            // whatever precedes it, and -1 comes back on any failure.
            int result = -1;
            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: GETGAIN\0");
                        this._streamWriter.Write("GETGAIN\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GETGAIN answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    result = Convert.ToInt32(tokens[1]);
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo per impostare il guadagno
        public bool SetGain(int gain)
        {
            // E.g. 16 sends "SETGAIN&16"; true only on OK, and DefaultGain is not updated.
            bool result = false;
            if (this._connectedToSVS)
            {
                try
                {
                    int gn = gain;
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: SETGAIN&" + gn + "\0");
                        this._streamWriter.Write("SETGAIN&" + gn + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("SETGAIN answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Restituisce la durata degli impulsi delle uscite digitali
        public int GetDigitalIOPulses()
        {
            // Returns -1 unless the answer is OK with a numeric second field.
            int result = -1;
            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: GETPULSEDURATION\0");
                        this._streamWriter.Write("GETPULSEDURATION\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GETPULSEDURATION answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = Convert.ToInt32(tokens[1]);
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Setta la durata degli impulsi delle uscite digitali
        public bool SetDigitalIOPulses(int digIO, BackgroundWorker bw)
        {
            // Progress is reported only when connected and the worker is not null: 10, 40, 70, 80,
            // 100. The answer is split on '&' only.
            bool result = false;
            if (this._connectedToSVS)
            {
                if (bw != null)
                {
                    bw.ReportProgress(10);
                }

                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: SETPULSEDURATION&" + digIO + "\0");
                        this._streamWriter.Write("SETPULSEDURATION&" + digIO + "\0");
                        this._streamWriter.Flush();

                        if (bw != null)
                        {
                            bw.ReportProgress(40);
                        }

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("SETPULSEDURATION answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&' });

                    if (bw != null)
                    {
                        bw.ReportProgress(70);
                    }

                    if (tokens[0].Equals("OK"))
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }

                    if (bw != null)
                    {
                        bw.ReportProgress(80);
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }

                if (bw != null)
                {
                    bw.ReportProgress(100);
                }
            }

            return result;
        }

        // Metodo: Restituisce la revisione del chip del sensore
        public string GetSiliconRevision()
        {
            // Returns the second field of an OK answer, or "" otherwise.
            string result = "";
            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: GETSILICONVER\0");
                        this._streamWriter.Write("GETSILICONVER\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GETSILICONVER answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = tokens[1];
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Setta il valore relativo alla comunicazione seriale in base a quanto letto via TCPSocket dal sensore
        public bool GetSerialConfiguration(out SerialParam param)
        {
            // Parses the second field as '-'-separated parts. E.g. "OK&9600-8-N-1" gives BaudRate
            // 9600, DataBits 8, ParityType from ParamsTable.GetByte("N"), StopBits 1 and
            // Communication 2; a fifth part, as in "9600-8-N-1-0", sets Communication from it
            // instead.
            bool result = false;
            param = new SerialParam();
            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: GET_UART_CONFIG\0");
                        this._streamWriter.Write("GET_UART_CONFIG\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GET_UART_CONFIG answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        string[] param_splitted = tokens[1].Split(new char[] { '-' });
                        switch (param_splitted.Length)
                        {
                            case 4:
                                param.BaudRate = Convert.ToInt32(param_splitted[0]);
                                param.DataBits = Convert.ToInt32(param_splitted[1]);
                                param.ParityType = ParamsTable.GetByte(param_splitted[2]);
                                param.StopBits = Convert.ToInt32(param_splitted[3]);
                                param.Communication = 2;          // set default mode to customized
                                result = true;
                                break;

                            case 5:
                                param.BaudRate = Convert.ToInt32(param_splitted[0]);
                                param.DataBits = Convert.ToInt32(param_splitted[1]);
                                param.ParityType = ParamsTable.GetByte(param_splitted[2]);
                                param.StopBits = Convert.ToInt32(param_splitted[3]);
                                param.Communication = Convert.ToInt32(param_splitted[4]);
                                result = true;
                                break;

                            // Any other count of parts, e.g. three in "9600-8-N", returns false
                            // and leaves param at its defaults.
                            default:
                                result = false;
                                break;
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Assegna alle stringhe passate per riferimento, i valori delle stringhe di start e stop lette via TCPSocket
        public bool GetStartStop(out string start, out string stop)
        {
            // Splits at the first separator only, then the rest on '-': "OK&AB-CD" gives start
            // "AB" and stop "CD". Parts after the second are dropped, so neither string can
            // contain '-', and a trailing newline stays on stop because only the first separator
            // is split.
            bool result = false;
            start = "";
            stop = "";

            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: GET_UART_STARTSTOP\0");
                        this._streamWriter.Write("GET_UART_STARTSTOP\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GET_UART_STARTSTOP answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    // An answer with no separator at all leaves tokens with one entry; tokens[1]
                    // then throws and disconnects.
                    string[] tokens = answer.Split(new char[] { '&', '\n' }, 2);
                    if (tokens[0].Equals("OK"))
                    {
                        string[] param_splitted = tokens[1].Split(new char[] { '-' });
                        if (param_splitted.Length >= 2)
                        {
                            start = param_splitted[0];
                            stop = param_splitted[1];
                            result = true;
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Assegna alla stringa passata per riferimento il valore della stringa di trigger letta via TCPSocket
        public bool GetTriggerString(out string triggerString)
        {
            // Splits at the first separator only, so the trigger string may itself hold '&' or
            // '\n': "OK&A&B" gives "A&B". The Length check turns a bare "OK" into false rather
            // than an exception.
            bool result = false;
            triggerString = "";

            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: GETTRIGGERSTRING\0");
                        this._streamWriter.Write("GETTRIGGERSTRING\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GETTRIGGERSTRING answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' }, 2);
                    if (tokens.Length > 1 && tokens[0].Equals("OK"))
                    {
                        triggerString = tokens[1];
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Setta il valore letto nel sensore mediante TCP Socket
        public bool SetBaudRate(int BaudRate)
        {
            // Sends the baud rate as a decimal number, e.g. 9600 as "SET_UART_BAUDRATE&9600"; true
            // only on OK.
            bool result = false;
            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: SET_UART_BAUDRATE&" + BaudRate + "\0");
                        this._streamWriter.Write("SET_UART_BAUDRATE&" + BaudRate + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("SET_UART_BAUDRATE answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Setta il valore letto nel sensore mediante TCP Socket
        public bool SetDataBits(int DataBits)
        {
            // Sends the data bit count as a decimal number; true only on OK.
            bool result = false;
            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: SET_UART_DATABITS&" + DataBits + "\0");
                        this._streamWriter.Write("SET_UART_DATABITS&" + DataBits + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("SET_UART_DATABITS answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Setta il valore letto nel sensore mediante TCP Socket
        public bool SetParity(string Parity)
        {
            // The parity text is sent as given; GetSerialConfiguration reads it back as the third
            // '-' part.
            bool result = false;
            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: SET_UART_PARITY&" + Parity + "\0");
                        this._streamWriter.Write("SET_UART_PARITY&" + Parity + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("SET_UART_PARITY answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Setta il valore letto nel sensore mediante TCP Socket
        public bool SetStopBits(int StopBits)
        {
            // Sends the stop bit count as a decimal number; true only on OK.
            bool result = false;
            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: SET_UART_STOPBITS&" + StopBits + "\0");
                        this._streamWriter.Write("SET_UART_STOPBITS&" + StopBits + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("SET_UART_STOPBITS answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Trasmette al sensore la stringa di start
        public bool SetStartString(string start)
        {
            // The string is sent as given; GetStartStop returns it as the part before the first
            // '-'.
            bool result = false;

            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: SET_UART_STARTSTRING&" + start + "\0");
                        this._streamWriter.Write("SET_UART_STARTSTRING&" + start + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("SET_UART_STARTSTRING answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Trasmette al sensore la stringa di stop
        public bool SetStopString(string stop)
        {
            // Sent as given; GetStartStop reads it back as the second '-' part.
            bool result = false;
            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: SET_UART_STOPSTRING&" + stop + "\0");
                        this._streamWriter.Write("SET_UART_STOPSTRING&" + stop + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("SET_UART_STOPSTRING answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Trasmette al sensore la stringa di trigger
        public bool SetTriggerString(string triggerString)
        {
            // Sent as given; GetTriggerString reads it back with any '&' kept.
            bool result = false;
            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: SETTRIGGERSTRING&" + triggerString + "\0");
                        this._streamWriter.Write("SETTRIGGERSTRING&" + triggerString + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("SETTRIGGERSTRING answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Effettua le operazioni di Reset delle Statistiche di inspezione
        public bool ResetStats(int mode)
        {
            // mode is sent as a decimal number with RESETSTATS; true only on OK.
            bool result = false;
            if (this._connectedToSVS)
            {
                string answer = "";
                try
                {
                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: RESETSTATS&" + mode + "\0");
                        this._streamWriter.Write("RESETSTATS&" + mode + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("RESETSTATS answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Effettua il recupero della versione dell'imager
        public string GetImagerVersion()
        {
            // Returns the second field of an OK answer, or "" on any other outcome.
            string result = "";
            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: GETIMAGERVER\0");
                        this._streamWriter.Write("GETIMAGERVER\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GETIMAGERVER answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = tokens[1];
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Effettua la ricezione dell'indirizzo IP statico del Sensore
        public string GetStaticIP()
        {
            // Sends GETSTATICIPADDR, while GetVSMIP sends GETIPADDR; returns the second field
            // after OK or "" otherwise.
            string result = "";

            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: GETSTATICIPADDR\0");
                        this._streamWriter.Write("GETSTATICIPADDR\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GETSTATICIPADDR answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = tokens[1];
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Effettua la ricezione del tipo di bootloader (1.2SingleFreq, 1.2DualFreq, Unknown)
        public int GetBootLoaderType()
        {
            // Maps the second field of an OK answer, ignoring case: "1.2SINGLEFREQ" to 0,
            // "1.2DUALFREQ" to 1, "UNKNOWN" to 2. Any other text, a non-OK answer, no connection
            // or an exception gives -1.
            string answer = "";
            int result = -1;

            if (this._connectedToSVS)
            {
                try
                {
                    string answerTmp = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: GETBOOTLOADERTYPE\0");
                        this._streamWriter.Write("GETBOOTLOADERTYPE\0");
                        this._streamWriter.Flush();

                        answerTmp = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GETBOOTLOADERTYPE answer: " + answerTmp);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answerTmp.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        answer = tokens[1];
                        if (answer.ToUpper().Equals("UNKNOWN"))
                        {
                            result = 2;
                        }
                        else if (answer.ToUpper().Equals("1.2SINGLEFREQ"))
                        {
                            result = 0;
                        }
                        else if (answer.ToUpper().Equals("1.2DUALFREQ"))
                        {
                            result = 1;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    result = -1;
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Effettua il recupero dell'Hardware revision
        public int GetHardwareRevision()
        {
            // 0 is returned both on every failure and for a sensor that reports revision 0;
            // otherwise the second field parsed as an integer.
            int result = 0;

            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: GETHARDWAREREV\0");
                        this._streamWriter.Write("GETHARDWAREREV\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GETHARDWAREREV answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = Convert.ToInt32(tokens[1]);
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    result = 0;
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the second field of an OK answer, or "" when the answer is not OK, when not
        /// connected or on exception.
        /// </summary>
        public string GetInspSelMode()
        {
            string result = "";

            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: GETINSPSELMODE\0");
                        this._streamWriter.Write("GETINSPSELMODE\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GETINSPSELMODE answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });

                    if (tokens[0].Equals("OK"))
                    {
                        result = tokens[1];
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Effettua l'impostazione della modalità di selezione delle Ispezioni
        public bool SetInspSelMode(string mode, BackgroundWorker bw)
        {
            // Progress 10, 40, 70, 80, 100 when connected with a non-null worker; the answer is
            // split on '&' only.
            bool result = false;

            if (this._connectedToSVS)
            {
                if (bw != null)
                {
                    bw.ReportProgress(10);
                }

                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: SETINSPSELMODE&" + mode + "\0");
                        this._streamWriter.Write("SETINSPSELMODE&" + mode + "\0");
                        this._streamWriter.Flush();
                        if (bw != null)
                        {
                            bw.ReportProgress(40);
                        }

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("SETINSPSELMODE answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&' });

                    if (bw != null)
                    {
                        bw.ReportProgress(70);
                    }

                    if (tokens[0].Equals("OK"))
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }

                    if (bw != null)
                    {
                        bw.ReportProgress(80);
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }

                if (bw != null)
                {
                    bw.ReportProgress(100);
                }
            }

            return result;
        }

        // Metodo: Effettua la ricezione dell'ID dello script corrente
        public int GetCurrentScriptID()
        {
            // Returns the script number from an OK answer, or -1 on any other outcome.
            int result = -1;

            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: GETCURRENTSCRIPTID\0");
                        this._streamWriter.Write("GETCURRENTSCRIPTID\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GETCURRENTSCRIPTID answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    // 'P' is also a separator, so "OK&P7" splits into ["OK", "", "7"] and
                    // tokens[2] gives 7.
                    string[] tokens = answer.Split(new char[] { '&', 'P', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = Convert.ToInt32(tokens[2]);
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Effettua l'impostazione della Current Inspection specificata
        public bool SetCurrentScriptIP(int scriptID)
        {
            // Sends SETCURRENTSCRIPTID_GUI&id; an exact "ERR&BADCOMMAND" answer triggers a second
            // try with SETCURRENTSCRIPTID&id. Both tries run under one lock hold, so no other
            // exchange can come between them.
            LogUtilities.PrintLogMessage("Change current inspection: " + scriptID);
            bool result = false;

            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: SETCURRENTSCRIPTID_GUI&" + scriptID + "\0");
                        this._streamWriter.Write("SETCURRENTSCRIPTID_GUI&" + scriptID + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("SETCURRENTSCRIPTID_GUI answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }

                        // Parsing happens inside the lock here, because a refused command may need
                        // a second exchange before the lock is released.
                        string[] tokens = answer.Split(new char[] { '&', '\n' });

                        // Il Comando è stato accettato
                        if (tokens[0].Equals("OK"))
                        {
                            result = true;
                        }
                        else if (answer.Equals("ERR&BADCOMMAND"))       // Potrebbe essere un vecchio firmware che non reconosce il comando GUI
                        {
                            // The timer was stopped after the first answer, so it is started again
                            // for the second command. Only the exact text "ERR&BADCOMMAND" leads
                            // here; the same text with a trailing newline does not.
                            if (!this.watchDog.Enabled)
                            {
                                LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                                this.watchDog.Start();
                            }

                            this._streamWriter.Write("SETCURRENTSCRIPTID&" + scriptID + "\0");
                            this._streamWriter.Flush();

                            answer = this.ReadServerAnswer();

                            if (answer.Split(new char[] { '&', '\n' })[0].Equals("OK"))
                            {
                                result = true;
                            }
                            else
                            {
                                result = false;
                            }

                            if (this.watchDog != null)
                            {
                                this.watchDog.Stop();
                            }
                        }
                        else
                        {
                            result = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Effettua l'impostazione della Current Inspection specificata
        public bool SetCurrentScriptIP(int scriptID, BackgroundWorker bw)
        {
            // bw.ReportProgress(10) runs before the try, so a null worker throws straight to the
            // caller; otherwise the same two-step exchange as the overload without a worker, with
            // progress 10, 40, 80, 100.
            LogUtilities.PrintLogMessage("Change current inspection: " + scriptID);
            bool result = false;

            if (this._connectedToSVS)
            {
                bw.ReportProgress(10);
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: SETCURRENTSCRIPTID_GUI&" + scriptID + "\0");
                        this._streamWriter.Write("SETCURRENTSCRIPTID_GUI&" + scriptID + "\0");
                        this._streamWriter.Flush();

                        bw.ReportProgress(40);
                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("SETCURRENTSCRIPTID_GUI answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }

                        bw.ReportProgress(80);
                        string[] tokens = answer.Split(new char[] { '&', '\n' });

                        // Il Comando è stato accettato
                        if (tokens[0].Equals("OK"))
                        {
                            result = true;
                        }
                        else if (answer.Equals("ERR&BADCOMMAND"))       // Potrebbe essere un vecchio firmware che non reconosce il comando GUI
                        {
                            if (!this.watchDog.Enabled)
                            {
                                LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                                this.watchDog.Start();
                            }

                            this._streamWriter.Write("SETCURRENTSCRIPTID&" + scriptID + "\0");
                            this._streamWriter.Flush();

                            answer = this.ReadServerAnswer();

                            if (answer.Split(new char[] { '&', '\n' })[0].Equals("OK"))
                            {
                                result = true;
                            }
                            else
                            {
                                result = false;
                            }

                            if (this.watchDog != null)
                            {
                                this.watchDog.Stop();
                            }
                        }
                        else
                        {
                            result = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }

                bw.ReportProgress(100);
            }

            return result;
        }

        // Metodo: Effettua l'assegnazione dell'IP statico e della netmask al sensore
        public bool SetIPAddress(string IP, string mask, BackgroundWorker bw)
        {
            // SETIPADDR first, then SETNETMASK only if the address was accepted; _svsIP changes
            // only when both answer OK. The worker may be null.
            bool result = false;
            if (bw != null)
            {
                bw.ReportProgress(0);
            }

            if (bw != null)
            {
                bw.ReportProgress(10);
            }

            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: SETIPADDR&" + IP + "\0");
                        this._streamWriter.Write("SETIPADDR&" + IP + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("SETIPADDR answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    if (bw != null)
                    {
                        bw.ReportProgress(20);
                    }

                    string[] tokens = answer.Split(new char[] { '&' });
                    // The address answer is split on '&' only and its first field is compared
                    // without case.
                    if (tokens[0].ToUpper().Equals("OK"))
                    {
                        lock (this.socketMonitor)
                        {
                            if (!this.watchDog.Enabled)
                            {
                                LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                                this.watchDog.Start();
                            }

                            LogUtilities.PrintLogMessage("Invio comando: SETNETMASK&" + mask + "\0");
                            this._streamWriter.Write("SETNETMASK&" + mask + "\0");
                            this._streamWriter.Flush();

                            answer = this.ReadServerAnswer();

                            LogUtilities.PrintLogMessage("SETNETMASK answer: " + answer);

                            if (this.watchDog != null)
                            {
                                this.watchDog.Stop();
                            }
                        }

                        if (bw != null)
                        {
                            bw.ReportProgress(50);
                        }

                        tokens = answer.Split(new char[] { '&' });
                        if (tokens[0].ToUpper().Equals("OK"))
                        {
                            // An address string that IPAddress.Parse cannot read throws here,
                            // after the sensor has accepted both settings, and goes to the catch.
                            this._svsIP = IPAddress.Parse(IP);

                            result = true;

                            if (bw != null)
                            {
                                bw.ReportProgress(80);
                            }
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        result = false;
                    }

                    if (bw != null)
                    {
                        bw.ReportProgress(100);
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                    // Raised after ForceDisconnection has raised MV_HLTESP_ERR, so subscribers
                    // receive both events for one failure.
                    this.ActivateSVSEvent(new SVSEventArgs((int)SVSEventArgs.Label.MV_CMD_ERR, new object[] { "SETIPADDR" }));
                }
            }

            return result;
        }

        // Metodo: Effettua la lettura dello stato delle inspezione
        public object[] GetInspStatus()
        {
            // Returns the second field of an OK answer as char codes: "OK&AB" gives {65, 66}. A
            // non-OK answer gives eight zeros, and no connection or an exception gives null;
            // Encoding.ASCII turns any char above 127 into 63 ('?').
            object[] result = null;
            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: GETINSPSTAT\0");
                        this._streamWriter.Write("GETINSPSTAT\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GETINSPSTAT answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].ToUpper().Equals("OK"))
                    {
                        result = new object[tokens[1].Length];
                        byte[] sp = Encoding.ASCII.GetBytes(tokens[1]);
                        for (int i = 0; i < tokens[1].Length; i++)
                        {
                            result[i] = Convert.ToInt32(sp[i]);
                        }
                    }
                    else
                    {
                        result = new object[8];
                        for (int i = 0; i < result.Length; i++)
                        {
                            result[i] = 0;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Legge la dimensione della ispezione sotto forma di intero
        public int ReadInspSizeAsInt(byte[] inspectionStream)
        {
            // Reads the int32 stored at byte offset 8 and adds 8; e.g. a stored 1000 gives 1008.
            // SaveInspection uses the result as the length of the inspection part of its upload.
            int PositionIndex = 8;
            int result = 0;
            ByteStreamUtilities.ReadInt32LI(out result, ref inspectionStream, ref PositionIndex);
            result += 8;
            return result;
        }

        // Metodo: Effettua il salvataggio dell'ispezione specificata sullo slot prefissato
        public bool SaveInspection(int slot, byte[] inspectionStream, BackgroundWorker bw, byte[] referenceImageRaw)
        {
            // Three exchanges: BSSIZE with the total upload size, BSSLOT with the slot, then
            // SAVEBS followed by the inspection bytes and the reference image in one buffer. Each
            // step runs only after OK to the previous one, with 500 ms pauses between; bw must not
            // be null and 100 is reported only on success.
            LogUtilities.PrintLogMessage("Saving Inspection on slot " + slot);
            bool result = false;

            bw.ReportProgress(0);
            bw.ReportProgress(10);

            if (this._connectedToSVS)
            {
                try
                {
                    // E.g. insp_dim 1008 and a 300-byte reference image give BSSIZE&1308.
                    long insDimension = this.ReadInspSizeAsInt(inspectionStream);
                    long insp_dim = insDimension;
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: BSSIZE&" + (insp_dim + referenceImageRaw.Length) + "\0");
                        this._streamWriter.Write("BSSIZE&" + (insp_dim + referenceImageRaw.Length) + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("BSSIZE answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }
                    bw.ReportProgress(20);
                    // Only the first field is tested; anything other than OK skips the remaining
                    // steps and returns false.
                    if (answer.Split(new char[] { '&', '\n' })[0].Equals("OK"))
                    {
                        // The pause is taken outside the lock, so other exchanges such as a
                        // keep-alive may run during it.
                        Thread.Sleep(500);
                        string answer1 = "";
                        lock (this.socketMonitor)
                        {
                            if (!this.watchDog.Enabled)
                            {
                                LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                                this.watchDog.Start();
                            }

                            LogUtilities.PrintLogMessage("Invio comando: BSSLOT&" + slot + "\0");
                            this._streamWriter.Write("BSSLOT&" + slot + "\0");
                            this._streamWriter.Flush();

                            answer1 = this.ReadServerAnswer();

                            LogUtilities.PrintLogMessage("BSSLOT answer: " + answer1);

                            if (this.watchDog != null)
                            {
                                this.watchDog.Stop();
                            }
                        }

                        bw.ReportProgress(30);
                        if (answer1.Split(new char[] { '&', '\n' })[0].Equals("OK"))
                        {
                            Thread.Sleep(500);
                            string answer2 = "";

                            lock (this.socketMonitor)
                            {
                                if (!this.watchDog.Enabled)
                                {
                                    LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                                    this.watchDog.Start();
                                }

                                LogUtilities.PrintLogMessage("Invio comando: SAVEBS\0");
                                this._streamWriter.Write("SAVEBS\0");
                                this._streamWriter.Flush();

                                // The whole inspectionStream is copied to offset 0 and the
                                // reference image to offset insp_dim; any inspectionStream bytes
                                // past insp_dim are overwritten, and an inspectionStream longer
                                // than the buffer makes CopyTo throw.
                                byte[] inspStreamComplete = new byte[insp_dim + referenceImageRaw.Length];
                                Console.WriteLine("inspectionSTream.Length = " + inspectionStream.Length);
                                inspectionStream.CopyTo(inspStreamComplete, 0);
                                referenceImageRaw.CopyTo(inspStreamComplete, insp_dim);

                                // The combined buffer goes straight to the socket stream, after
                                // the SAVEBS text has been flushed.
                                this._socketStream.Write(inspStreamComplete, 0, inspStreamComplete.Length);
                                this._socketStream.Flush();

                                bw.ReportProgress(70);

                                // The timer is stopped after the send and started again before the
                                // answer, so the wait for the answer gets a full interval of its
                                // own.
                                if (this.watchDog != null)
                                {
                                    this.watchDog.Stop();
                                }

                                if (!this.watchDog.Enabled)
                                {
                                    LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                                    this.watchDog.Start();
                                }

                                answer2 = this.ReadServerAnswer();
                                if (this.watchDog != null)
                                {
                                    this.watchDog.Stop();
                                }

                                LogUtilities.PrintLogMessage("SAVEBS answer: " + answer2);
                            }

                            if (answer2.Split(new char[] { '&', '\n' })[0].Equals("OK"))
                            {
                                result = true;
                                bw.ReportProgress(90);
                            }
                            else
                            {
                                result = false;
                            }
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            // 100 is reported only for a successful save; a failed one leaves the worker at its
            // last step.
            if (result)
            {
                bw.ReportProgress(100);
            }

            return result;
        }

        // Metodo: Effettua il salvataggio dell'ispezione specificata sullo slot prefissato
        public bool SaveInspection(int slot, byte[] inspectionStream, byte[] referenceImageRaw)
        {
            // Same three steps as the overload with a worker, with 1 s pauses; the timer started
            // before SAVEBS runs across both the upload and the answer, so one interval has to
            // cover both.
            LogUtilities.PrintLogMessage("Saving Inspection on slot " + slot);
            bool result = false;
            if (this._connectedToSVS)
            {
                try
                {
                    long insDimension = this.ReadInspSizeAsInt(inspectionStream);
                    long insp_dim = insDimension;
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: BSSIZE&" + (insp_dim + referenceImageRaw.Length) + "\0");
                        this._streamWriter.Write("BSSIZE&" + (insp_dim + referenceImageRaw.Length) + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("BSSIZE answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    if (answer.Split(new char[] { '&', '\n' })[0].Equals("OK"))
                    {
                        Thread.Sleep(1000);
                        string answer1 = "";

                        lock (this.socketMonitor)
                        {
                            if (!this.watchDog.Enabled)
                            {
                                LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                                this.watchDog.Start();
                            }

                            LogUtilities.PrintLogMessage("Invio comando: BSSLOT&" + slot + "\0");
                            this._streamWriter.Write("BSSLOT&" + slot + "\0");
                            this._streamWriter.Flush();

                            answer1 = this.ReadServerAnswer();

                            LogUtilities.PrintLogMessage("BSSLOT answer: " + answer1);

                            if (this.watchDog != null)
                            {
                                this.watchDog.Stop();
                            }
                        }

                        if (answer1.Split(new char[] { '&', '\n' })[0].Equals("OK"))
                        {
                            Thread.Sleep(1000);
                            string answer2 = "";

                            lock (this.socketMonitor)
                            {
                                if (!this.watchDog.Enabled)
                                {
                                    LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                                    this.watchDog.Start();
                                }

                                LogUtilities.PrintLogMessage("Invio comando: SAVEBS\0");
                                this._streamWriter.Write("SAVEBS\0");
                                this._streamWriter.Flush();

                                byte[] inspStreamComplete = new byte[insp_dim + referenceImageRaw.Length];
                                inspectionStream.CopyTo(inspStreamComplete, 0);
                                referenceImageRaw.CopyTo(inspStreamComplete, insp_dim);

                                this._socketStream.Write(inspStreamComplete, 0, inspStreamComplete.Length);
                                this._socketStream.Flush();

                                answer2 = this.ReadServerAnswer();

                                LogUtilities.PrintLogMessage("SAVEBS answer: " + answer2);

                                if (this.watchDog != null)
                                {
                                    this.watchDog.Stop();
                                }
                            }

                            if (answer2.Split(new char[] { '&', '\n' })[0].Equals("OK"))
                            {
                                result = true;
                            }
                            else
                            {
                                result = false;
                            }
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Effettua il set dello stato di LIVE
        public bool SetLiveStatus()
        {
            // Sends SETSTATUS&LIVE; StartLive and StartOldLive call it before starting their
            // thread and do not look at its result.
            bool result = false;
            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: SETSTATUS&LIVE\0");
                        this._streamWriter.Write("SETSTATUS&LIVE\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("SETSTATUS&LIVE answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Setta lo stato di Diagnostica
        public bool SetDiagnosticStatus(string status)
        {
            // status is upper-cased before sending, e.g. "on" goes out as "SETINSPDIA&ON"; a null
            // status throws and disconnects.
            bool result = false;
            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: SETINSPDIA&" + status.ToUpper() + "\0");
                        this._streamWriter.Write("SETINSPDIA&" + status.ToUpper() + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("SETINSPDIA answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Effettua il set dello stato di Run
        public bool SetRunStatus()
        {
            // Sends SETSTATUS&RUN; true only on OK. It does not touch the live thread or its flag.
            bool result = false;
            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: SETSTATUS&RUN\0");
                        this._streamWriter.Write("SETSTATUS&RUN\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("SETSTATUS&RUN answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Effettua la ricezione del messaggio da rete LAN
        private string ReadServerAnswer()
        {
            string result = "";
            int currByte = 0;                     //valore del parametro in lettura

            try
            {
                // Keeps reading while the answer is empty, the stream has not ended (ReadByte gives
                // -1 once the sensor closes the link) and the link is up. An ended or dropped link
                // leaves the answer empty.
                while (result.Equals("") && currByte >= 0 && this._connectedToSVS)
                {
                    currByte = 0;
                    currByte = this._socketStream.ReadByte();
                    // The inner loop stops at the terminator (0) or at end of stream (-1). A stray
                    // zero left over from an earlier answer yields an empty result and the outer
                    // loop reads on: the bytes 0, 'O', 'K', 0 give "OK".
                    while (currByte > 0)
                    {
                        result += Convert.ToChar(currByte).ToString();
                        currByte = this._socketStream.ReadByte();
                    }
                }
            }
            catch (Exception ex)
            {
                // A read error is logged and the text gathered so far is returned; callers parse
                // it like any other answer.
                LogUtilities.PrintLogMessage(ex);
                LogUtilities.PrintLogMessage("ReadServerAnswer - Last byte read: " + currByte);
            }

            return result;
        }

        /// <summary>
        /// Reads one block of up to 16320 bytes and decodes all but its last byte as UTF-8, taking
        /// that last byte to be the terminator: 'O', 'K', 0 gives "OK". It loops only while the
        /// decoded text is empty, e.g. when a block holds just a zero.
        /// </summary>
        private string ReadUTFServerAnswer()
        {
            string result = "";
            int currByte = 0;                     //valore del parametro in lettura

            try
            {
                while (result.Equals("") && this._connectedToSVS)
                {
                    byte[] buf = new byte[16320];

                    int bytesRead = this._socketStream.Read(buf, 0, 16320);

                    // A read of 0 bytes, as at end of stream, gives a count of -1; GetString then
                    // throws and the catch returns the text so far, here "".
                    result = Encoding.UTF8.GetString(buf, 0, bytesRead - 1);
                }
            }
            catch (Exception ex)
            {
                LogUtilities.PrintLogMessage(ex);
                LogUtilities.PrintLogMessage("ReadUTFServerAnswer - Last byte read: " + currByte);
            }

            return result;
        }

        // Metodo: Legge dal canale il numero di byte indicato, man mano che arrivano
        private byte[] ReadPayload(int size)
        {
            // Fills exactly size bytes in chunks of up to 8192, e.g. 20000 bytes take at least
            // three reads (8192, 8192, 3616 when each read is full). A size of 0 gives an empty
            // array; a negative size or a stream that ends early throws IOException.
            if (size < 0)
            {
                throw new IOException("Invalid payload size: " + size);
            }

            using (MemoryStream ms = new MemoryStream())
            {
                byte[] chunk = new byte[8192];
                int remaining = size;
                while (remaining > 0)
                {
                    int read = this._socketStream.Read(chunk, 0, Math.Min(chunk.Length, remaining));
                    if (read <= 0)
                    {
                        throw new IOException("Connection closed while reading payload");
                    }

                    ms.Write(chunk, 0, read);
                    remaining -= read;
                }

                return ms.ToArray();
            }
        }

        // Oggetto: Effettua la connessione con il sensore
        private void ConnectionThreadMethod(object obj)
        {
            // obj is { address string, port, worker, result slot }; slot 3 receives true or false
            // and is read by ConnectToSVS after Join.
            object[] objArray = (object[])obj;
            string ipAddress = (string)objArray[0];
            int svsPort = (int)objArray[1];
            BackgroundWorker bw = (BackgroundWorker)objArray[2];
            this._svsPort = svsPort;

            try
            {
                LogUtilities.PrintLogMessage("SVSCONNECTIONHANDLER-connect: Tentativo di connessione a sensore...");

                bw.ReportProgress(10);
                // IPAddress.Parse throws on text that is not an address; the catch then reports
                // failure through slot 3.
                this._svsIP = IPAddress.Parse(ipAddress);
                this._socketClient = new TcpClient();
                // Short command writes are sent at once instead of being held back by Nagle's
                // algorithm.
                this._socketClient.NoDelay = true;
                // Blocks this helper thread until the sensor accepts the connection or the attempt
                // fails.
                this._socketClient.Connect(this._svsIP, this._svsPort);

                LogUtilities.PrintLogMessage("SVSCONNECTIONHANDLER-connect: _connectedToSVS: " + this._connectedToSVS);

                bw.ReportProgress(30);

                this._socketStream = this._socketClient.GetStream();
                this._streamReader = new StreamReader(this._socketStream);
                this._streamWriter = new StreamWriter(this._socketStream);

                bw.ReportProgress(40);

                Console.WriteLine("SVSCONNECTIONHANDLER-connect: Stream creati");

                // Set only after the streams exist, so a request that sees the flag true finds
                // them ready.
                this._connectedToSVS = true;
                bw.ReportProgress(60);

                bw.ReportProgress(70);
            }
            catch (Exception ex)
            {
                LogUtilities.PrintLogMessage(ex);
                Console.WriteLine("SVSCONNECTIONHANDLER-connect: eccezione connect, _connectedToSVS: " + this._connectedToSVS);
                // The worker is asked to cancel, and slot 3 then carries false back to
                // ConnectToSVS.
                bw.CancelAsync();
                objArray[3] = false;
                return;
            }

            objArray[3] = true;
            return;
        }

        // Metodo: Effettua la connessione al sensore di visione
        public bool ConnectToSVS(string ipAddress, int ipPort, BackgroundWorker bw)
        {
            // Blocks the caller until the connect attempt ends: the work runs on
            // _connectionThread, which this method joins. On success it replaces the watchdog
            // timer and starts a fresh keep-alive thread; bw must not be null.
            bool success = false;

            // An already connected socket counts as success without reconnecting, even when
            // ipAddress or ipPort differ from the current link.
            if (this._socketClient == null || !this._socketClient.Connected)
            {
                try
                {
                    if (this._connectionThread != null)
                    {
                        if (this._connectionThread.IsAlive)
                        {
                            // A connection thread still running from an earlier call is aborted;
                            // any error while doing so is ignored by the empty catch.
                            this._connectionThread.Abort();
                            Thread.Sleep(100);
                        }
                    }
                }
                catch
                {
                }

                // args[3] starts false and is overwritten by ConnectionThreadMethod; Join ensures
                // the value is final before it is read.
                object[] args = new object[] { ipAddress, ipPort, bw, success };
                this._connectionThread = new Thread(new ParameterizedThreadStart(this.ConnectionThreadMethod));

                this._connectionThread.Start(args);

                this._connectionThread.Join();
                success = (bool)args[3];
            }
            else
            {
                success = true;
            }

            if (success)
            {
                bw.ReportProgress(80);
                Thread.Sleep(90);

                bw.ReportProgress(90);

                // Set before the thread starts, so its loop condition is already true on the first
                // test.
                this._aliveThreadEnabled = true;
                if (this._aliveThread != null && this._aliveThread.IsAlive)
                {
                    // A keep-alive thread still running is aborted and its timer disposed before
                    // the new ones are made.
                    this._aliveThread.Abort();
                    Thread.Sleep(100);
                    if (this.watchDog != null)
                    {
                        this.watchDog.Dispose();
                    }
                }

                // A new timer on each successful connect; aliveThreadStartMethod sets its
                // interval, AutoReset and Elapsed handler, so each timer gets the handler once.
                this.watchDog = new System.Timers.Timer();
                this._aliveThread = new Thread(this.aliveThreadStartMethod);
                this._aliveThread.Start();

                LogUtilities.PrintLogMessage("SVSCONNECTIONHANDLER-connect: Fine connessione");

                bw.ReportProgress(100);
            }

            return success;
        }

        // Metodo: Imposta le dimensioni del frame in base alla risoluzione
        public void SetFrame(int Resolution)
        {
            // 0 gives 640 x 480, 1 gives 320 x 240, 2 gives 160 x 120 and any other value 640 x
            // 480, all at one byte per pixel.
            switch (Resolution)
            {
                case 0:
                    this._frame.FrameWidth = 640;
                    this._frame.FrameHeight = 480;
                    break;
                case 1:
                    this._frame.FrameWidth = 320;
                    this._frame.FrameHeight = 240;
                    break;
                case 2:
                    this._frame.FrameWidth = 160;
                    this._frame.FrameHeight = 120;
                    break;
                default:
                    this._frame.FrameWidth = 640;
                    this._frame.FrameHeight = 480;
                    break;
            }

            this._frame.FrameBPP = 1;
            // E.g. 320 x 240 gives 76800 bytes, the count the live loops read per frame; a fresh
            // pixel array of that size replaces the old one.
            this._frame.SizeImg = this._frame.FrameWidth * this._frame.FrameHeight;
            this._frame.FramePixel = new byte[this._frame.SizeImg];
        }

        // Metodo:Effettua la disconnessione dal sensore di visione
        public bool DisconnectFromSVS()
        {
            // Stops the live and keep-alive threads and the timer first, then sends DISCONNECT if
            // the socket is still connected and closes writer, reader and stream. Returns true on
            // every path.
            Thread.Sleep(5);
            this.KillAllThread();

            if (this._socketClient != null)
            {
                LogUtilities.PrintLogMessage("SVSCONNECTIONHANDLER-disconnect: _socketClient.Connected = " + this._socketClient.Connected);
                LogUtilities.PrintLogMessage("SVSCONNECTIONHANDLER-disconnect: _connectedToSVS = " + this._connectedToSVS);

                if (this._socketClient.Connected)
                {
                    try
                    {
                        if (this._liveThreadEnabled)
                        {
                            this.StopLive();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: DISCONNECT\0");
                        this._streamWriter.Write("DISCONNECT\0");
                        this._streamWriter.Flush();

                        // Short pause so the DISCONNECT bytes leave before the streams are closed.
                        Thread.Sleep(100);
                        this._streamWriter.Close();
                        this._streamReader.Close();
                        this._socketStream.Close();

                        this._connectedToSVS = false;

                        LogUtilities.PrintLogMessage("SVSCONNECTIONHANDLER-disconnect: _connectedToSVS: " + this._connectedToSVS);

                        LogUtilities.PrintLogMessage("SVSCONNECTIONHANDLER-disconnect: socket chiusa");
                    }
                    catch (Exception ex)
                    {
                        LogUtilities.PrintLogMessage(ex);
                        this._connectedToSVS = false;
                        LogUtilities.PrintLogMessage("SVSCONNECTIONHANDLER-disconnect:Eccezione disconnect, _connectedToSVS: " + this._connectedToSVS);
                        LogUtilities.PrintLogMessage("Problemi in disconnessione: " + ex.Message);
                    }
                }
            }

            // Cleared on every path, including when no socket was ever created.
            this._connectedToSVS = false;
            if (this.watchDog != null)
            {
                this.watchDog.Dispose();
            }

            return true;
        }

        // Metodo:Effettua la disconnessione dal sensore di visione
        public bool DisconnectFromSVS(BackgroundWorker bw)
        {
            // Variant with progress: it aborts only the keep-alive thread and asks the live loop
            // to stop through StopLive. bw must not be null. It returns false at once if sending
            // or closing throws, before the timer is disposed.
            if (this._socketClient != null)
            {
                bw.ReportProgress(10);
                if (this._socketClient.Connected)
                {
                    bw.ReportProgress(20);
                    try
                    {
                        this._aliveThreadEnabled = false;

                        if (this._aliveThread != null)
                        {
                            try
                            {
                                this._aliveThread.Abort();
                            }
                            catch
                            {
                            }
                        }

                        if (this._liveThreadEnabled)
                        {
                            this.StopLive();
                        }

                        bw.ReportProgress(60);
                        LogUtilities.PrintLogMessage("Invio comando: DISCONNECT\0");
                        this._streamWriter.Write("DISCONNECT\0");
                        this._streamWriter.Flush();

                        bw.ReportProgress(80);

                        Thread.Sleep(100);
                        this._streamWriter.Close();
                        this._streamReader.Close();
                        this._socketStream.Close();
                        bw.ReportProgress(100);
                        this._connectedToSVS = false;
                    }
                    catch (Exception ex)
                    {
                        LogUtilities.PrintLogMessage(ex);
                        this._connectedToSVS = false;
                        return false;
                    }
                }
            }

            bw.ReportProgress(100);

            this._connectedToSVS = false;
            if (this.watchDog != null)
            {
                this.watchDog.Dispose();
            }

            return true;
        }

        // Metodo: effettua la disconnessione forzata a seguito del superamento del timout della handshake
        private bool ForceDisconnection()
        {
            // Called from every request method's catch and from watchDog_Elapsed on a timer
            // thread. It does not take socketMonitor, so it can close the stream while another
            // thread waits in a read under the lock; that read then fails.
            LogUtilities.PrintLogMessage("FORCE disconnection");
            // Aborts the live and keep-alive threads and stops the timer before the socket is
            // touched.
            this.KillAllThread();

            if (this._socketClient != null && this._socketClient.Connected)
            {
                try
                {
                    if (this._liveThreadEnabled)
                    {
                        this.StopLive();
                    }

                    LogUtilities.PrintLogMessage("Invio comando: DISCONNECT\0");
                    this._streamWriter.Write("DISCONNECT\0");
                    this._streamWriter.Flush();

                    Thread.Sleep(100);
                    this._streamWriter.Close();
                    this._streamReader.Close();
                    this._socketStream.Close();
                    this._connectedToSVS = false;
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this._connectedToSVS = false;
                }
            }

            this._connectedToSVS = false;
            if (this.watchDog != null)
            {
                this.watchDog.Dispose();
            }

            bool result = true;
            // Raised on every call, even when no socket was open, so subscribers hear of each
            // forced disconnection.
            this.ActivateSVSEvent(new SVSEventArgs((int)SVSEventArgs.Label.MV_HLTESP_ERR, null));

            return result;
        }

        // Metodo: Effettua l'avvio del Thread di LIVE
        public void StartLive()
        {
            // Resets the frame count, sends SETSTATUS&LIVE and waits 200 ms before starting
            // LiveThreadStartMethod2. Unlike StartOldLive it does not check for a live thread
            // already running, so a second call starts another loop.
            this._liveImageCounter = 0;
            this.SetLiveStatus();
            Thread.Sleep(200);
            this._liveThreadEnabled = true;
            this._liveThread = new Thread(this.LiveThreadStartMethod2);
            this._liveThread.Start();
        }

        // Metodo: Effettua l'avvio del vecchio Thread di LIVE
        public void StartOldLive()
        {
            // Returns at once if a live thread is still alive; otherwise starts
            // LiveThreadStartMethod, which reads raw frames with no text header.
            if (this._liveThread != null && this._liveThread.IsAlive)
            {
                return;
            }

            this._liveImageCounter = 0;
            this.SetLiveStatus();
            Thread.Sleep(200);
            this._liveThreadEnabled = true;
            this._liveThread = new Thread(this.LiveThreadStartMethod);
            this._liveThread.Start();
        }

        // Metodo: Effettua lo stop del Thread di Live
        public void StopLive()
        {
            // Only clears the flag: a frame in progress still completes its read, but no IMMAGINI
            // event is raised for it and the loop then ends.
            this._liveThreadEnabled = false;
        }

        // Metodo: Effettua lo stop e l'abort del Thread di Live
        public void StopAndKillLive()
        {
            // Clears the flag and aborts the live thread; a null thread or a failed abort is
            // swallowed by the empty catch.
            LogUtilities.PrintLogMessage("SVSConnectionHandler: StopAndKillLive");
            this._liveThreadEnabled = false;
            try
            {
                this._liveThread.Abort();
            }
            catch
            {
            }
        }

        // Metodo: Effettua lo stop del Thread di Keep Alive, Live e l'abort del thread di comunicazione
        public void KillAllThread()
        {
            // Clears both loop flags and aborts the live and keep-alive threads, ignoring errors,
            // then stops the timer. DisconnectFromSVS and ForceDisconnection call it before
            // closing the socket.
            LogUtilities.PrintLogMessage("SVSConnectionHandler: KillAllThread");
            this._liveThreadEnabled = false;
            try
            {
                if (this._liveThread != null)
                {
                    this._liveThread.Abort();
                }
            }
            catch
            {
            }

            this._aliveThreadEnabled = false;
            try
            {
                if (this._aliveThread != null)
                {
                    this._aliveThread.Abort();
                }
            }
            catch
            {
            }

            if (this.watchDog != null)
            {
                this.watchDog.Stop();
            }
        }

        // Metodo: Effettua la gestione del Thread di Live
        private void LiveThreadStartMethod()
        {
            // Loop for StartOldLive: each pass sends SNAP, reads SizeImg raw bytes with no text
            // header, saves them as the next ring file and raises IMMAGINI with the file name and
            // _frame. The loop runs only if connected when the thread starts.
            if (this._connectedToSVS)
            {
                Console.WriteLine("****************INIZIO LIVE VECCHIO************************");
                while (this._liveThreadEnabled)
                {
                    try
                    {
                        int _retVal = -1;
                        string imageFileName = "";

                        lock (this.socketMonitor)
                        {
                            if (!this.watchDog.Enabled)
                            {
                                this.watchDog.Start();
                            }

                            // The pause is taken while holding the lock, so each pass lasts at
                            // least 100 ms plus the transfer.
                            Thread.Sleep(100);

                            LogUtilities.PrintLogMessage("Invio comando: SNAP\0");
                            this._streamWriter.Write("SNAP\0");
                            this._streamWriter.Flush();

                            // Recupero dell'immagine
                            int pos = 0;
                            int count = (int)this._frame.SizeImg, bytesToRead = count;
                            while (pos != count)
                            {
                                pos += this._socketStream.Read(this._frame.FramePixel, pos, bytesToRead - pos);
                            }

                            // Scrivo l'immagine su file
                            this._liveImageCounter++;
                            // The name uses the counter before it advances: with _bufferDim 19,
                            // counter 18 names image18.bmp and the counter then wraps to 0.
                            imageFileName = this._imageDir + "image" + this._imageCounter + ".bmp";
                            if (this._imageCounter >= _bufferDim - 1)
                            {
                                this._imageCounter = 0;
                            }
                            else
                            {
                                this._imageCounter++;
                            }

                            LogUtilities.PrintLogMessage("SVSConnHand[LiveThread]:\tSAVE IMAGE " + imageFileName.Substring(this._imageDir.Length));
                            // FrameToBmpFile's result 0 counts as a successful save; any other
                            // value is treated as a failure.
                            _retVal = BitmapUtilities.FrameToBmpFile(this._frame, imageFileName);

                            // A failed save is retried every 200 ms, with a garbage collection
                            // before each try, until it succeeds or live is stopped.
                            while (_retVal != 0 && this._liveThreadEnabled)
                            {
                                GC.Collect();
                                Thread.Sleep(200);
                                LogUtilities.PrintLogMessage("SVSConnHand[LiveThread]:\tSAVE IMAGE " + imageFileName.Substring(this._imageDir.Length));
                                _retVal = BitmapUtilities.FrameToBmpFile(this._frame, imageFileName);
                            }

                            // Elimino eventuali residui bufferizzati nel canale di comunicazione
                            while (this._socketStream.DataAvailable)
                            {
                                this._socketStream.ReadByte();
                            }

                            if (this.watchDog != null)
                            {
                                this.watchDog.Stop();
                            }
                        }

                        if (_retVal == 0 && this._liveThreadEnabled)
                        {
                            // Raised outside the lock, so a handler that sends a request does not
                            // wait on socketMonitor held by this loop.
                            this.ActivateSVSEvent(new SVSEventArgs((int)SVSEventArgs.Label.IMMAGINI, new object[] { imageFileName, this._frame }));
                        }
                        else
                        {
                            // No event for this frame: the counter steps back one slot, wrapping 0
                            // to _bufferDim - 1, so the same name is used for the next frame.
                            if (this._imageCounter == 0)
                            {
                                this._imageCounter = _bufferDim - 1;
                            }
                            else
                            {
                                this._imageCounter--;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception raises MV_HLTESP_ERR only while live is still enabled, then
                        // ends the loop; this loop does not call ForceDisconnection.
                        LogUtilities.PrintLogMessage(ex);
                        if (this._liveThreadEnabled)
                        {
                            this.ActivateSVSEvent(new SVSEventArgs((int)SVSEventArgs.Label.MV_HLTESP_ERR, null));
                        }

                        this._liveThreadEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Loop for StartLive: each pass sends SNAP and reads a zero-terminated text answer first.
        /// OK is followed by SizeImg image bytes, NODATA by nothing, and any other answer stops
        /// live and raises BAD_MSG.
        /// </summary>
        private void LiveThreadStartMethod2()
        {
            if (this._connectedToSVS)
            {
                while (this._liveThreadEnabled)
                {
                    try
                    {

                        string _result = "";
                        int _retVal = -1;
                        string imageFileName = "";

                        lock (this.socketMonitor)
                        {

                            if (!this.watchDog.Enabled)
                            {
                                LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                                this.watchDog.Start();
                            }

                            Thread.Sleep(100);

                            LogUtilities.PrintLogMessage("Invio comando: SNAP\0");
                            Console.WriteLine("Inizio SNAP: " + DateTime.Now.Second + ":" + DateTime.Now.Millisecond);
                            this._streamWriter.Write("SNAP\0");
                            this._streamWriter.Flush();

                            // Convert.ToChar throws on -1, so a closed stream ends in the catch
                            // instead of looping.
                            char tmp_char = Convert.ToChar(this._socketStream.ReadByte());
                            while (!tmp_char.Equals('\0'))
                            {
                                _result += tmp_char.ToString();
                                tmp_char = Convert.ToChar(this._socketStream.ReadByte());
                            }

                            LogUtilities.PrintLogMessage("SNAP answer: " + _result);
                            // Only the part before the first '&' is kept and compared, without
                            // case.
                            _result = _result.Split(new char[] { '&' })[0];
                            Console.WriteLine("SNAP ANSWER: \"" + _result + "\"");

                            if (_result.ToUpper().Equals("OK"))
                            {
                                // Recupero dell'immagine
                                int pos = 0;
                                // Read only after OK; NODATA and error answers carry no image
                                // bytes.
                                int count = (int)this._frame.SizeImg, bytesToRead = count;
                                while (pos != count)
                                {
                                    pos += this._socketStream.Read(this._frame.FramePixel, pos, bytesToRead - pos);
                                }

                                // Scrivo l'immagine su file
                                this._liveImageCounter++;
                                imageFileName = this._imageDir + "image" + this._imageCounter + ".bmp";
                                if (this._imageCounter >= _bufferDim - 1)
                                {
                                    this._imageCounter = 0;
                                }
                                else
                                {
                                    this._imageCounter++;
                                }

                                // With the focusing tool shown no file is written and _retVal is
                                // set to 0, so the event still fires, with a null name.
                                if (!this.focusingToolVisible)
                                {
                                    _retVal = BitmapUtilities.FrameToBmpFile(this._frame, imageFileName);

                                    int counter = 0;

                                    // Gestione errore di sortesto sul salvataggio dell'immagine
                                    while (_retVal != 0 && this._liveThreadEnabled)
                                    {
                                        // Each name gets three attempts, the first save and two
                                        // retries; after that the file moves to the next ring name
                                        // and the retry count starts again. The counter has
                                        // already advanced once for this frame, so the new name is
                                        // the one after the first.
                                        if (counter >= 2)
                                        {
                                            imageFileName = this._imageDir + "image" + this._imageCounter + ".bmp";
                                            if (this._imageCounter >= _bufferDim - 1)
                                            {
                                                this._imageCounter = 0;
                                            }
                                            else
                                            {
                                                this._imageCounter++;
                                            }

                                            GC.Collect();
                                            Thread.Sleep(200);
                                            _retVal = BitmapUtilities.FrameToBmpFile(this._frame, imageFileName);
                                            counter = 0;
                                        }
                                        else
                                        {
                                            GC.Collect();
                                            Thread.Sleep(200);
                                            _retVal = BitmapUtilities.FrameToBmpFile(this._frame, imageFileName);
                                            counter++;
                                        }
                                    }
                                }
                                else
                                {
                                    _retVal = 0;
                                }

                                // Elimino eventuali residui bufferizzati nel canale di comunicazione
                                while (this._socketStream.DataAvailable)
                                {
                                    this._socketStream.ReadByte();
                                }

                                Console.WriteLine();
                            }
                            Console.WriteLine("Fine SNAP: " + DateTime.Now.Second + ":" + DateTime.Now.Millisecond);
                            if (this.watchDog != null)
                            {
                                this.watchDog.Stop();
                            }
                        }

                        if (_result.ToUpper().Equals("OK"))
                        {
                            if (_retVal == 0 && this._liveThreadEnabled)
                            {
                                if (!this.focusingToolVisible)
                                {
                                    // Raised outside the lock, as in the old loop, so handlers can
                                    // issue requests.
                                    this.ActivateSVSEvent(new SVSEventArgs((int)SVSEventArgs.Label.IMMAGINI, new object[] { imageFileName, this._frame }));
                                }
                                else
                                {
                                    this.ActivateSVSEvent(new SVSEventArgs((int)SVSEventArgs.Label.IMMAGINI, new object[] { null, this._frame }));
                                }
                            }
                            else
                            {
                                // The frame is not reported, so the counter steps back one slot,
                                // wrapping 0 to _bufferDim - 1.
                                if (this._imageCounter == 0)
                                {
                                    this._imageCounter = _bufferDim - 1;
                                }
                                else
                                {
                                    this._imageCounter--;
                                }
                            }
                        }
                        else if (_result.ToUpper().Equals("NODATA"))
                        {
                            LogUtilities.PrintLogMessage("NO DATA");
                        }
                        else
                        {
                            // Cleared before the event, so handlers of BAD_MSG already see live as
                            // stopped.
                            this._liveThreadEnabled = false;
                            this.ActivateSVSEvent(new SVSEventArgs((int)SVSEventArgs.Label.BAD_MSG, null));
                        }
                    }
                    catch (Exception ex)
                    {
                        LogUtilities.PrintLogMessage(ex);
                        if (this._liveThreadEnabled)
                        {
                            this.ActivateSVSEvent(new SVSEventArgs((int)SVSEventArgs.Label.MV_HLTESP_ERR, null));
                        }
                        // Cleared after the event, so handlers of MV_HLTESP_ERR still see live as
                        // enabled.
                        this._liveThreadEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Configures the timer and then sends RUALIVE every 8 s under the lock. Only an IMALIVE
        /// first field stops the timer; any other answer leaves it running, so the link is dropped
        /// 40 s after the timer started unless a later exchange stops it first.
        /// </summary>
        private void aliveThreadStartMethod()
        {
            LogUtilities.PrintLogMessage("ALIVETHREAD PARTITO");
            try
            {
                // 40 s unless UpdateFirmware2 changes it for the length of an update.
                this.watchDog.Interval = 40000;
                // With AutoReset off the timer fires once per start, so each Start arms a single
                // timeout.
                this.watchDog.AutoReset = false;
                this.watchDog.Elapsed += this.watchDog_Elapsed;
                while (this._aliveThreadEnabled)
                {
                    string _answer = "";
                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: RUALIVE\0");
                        this._streamWriter.Write("RUALIVE\0");
                        this._streamWriter.Flush();
                        _answer = this.ReadServerAnswer();
                        LogUtilities.PrintLogMessage("RUALIVE answer: " + _answer);

                        if (_answer.Split(new char[] { '&', '\n' })[0].Equals("IMALIVE"))
                        {
                            if (this.watchDog != null)
                            {
                                this.watchDog.Stop();
                            }
                        }
                    }

                    // The sleep is outside the lock, so requests from other threads run between
                    // keep-alive exchanges.
                    Thread.Sleep(8000);
                }
            }
            catch (Exception ex)
            {
                LogUtilities.PrintLogMessage(ex);
                // An abort from KillAllThread also lands here; the extra message is logged only if
                // the loop was still meant to run.
                if (this._aliveThreadEnabled)
                {
                    LogUtilities.PrintLogMessage("ALIVETHREAD Exception: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread when the one-shot timer elapses; ForceDisconnection then
        /// closes the link and raises MV_HLTESP_ERR.
        /// </summary>
        private void watchDog_Elapsed(object sender, ElapsedEventArgs e)
        {
            LogUtilities.PrintLogMessage("ALIVETHREAD TIMEOUT");
            this.ForceDisconnection();

        }

        // Delegato per la gestione degli eventi sollevati dalla classe
        public delegate void SVSEventHandler(object sender, SVSEventArgs re);

        /// <summary>
        /// Raised for live frames (IMMAGINI with file name or null, and frame), link failures
        /// (MV_HLTESP_ERR), an unexpected SNAP answer (BAD_MSG) and a failed SETIPADDR
        /// (MV_CMD_ERR).
        /// </summary>
        public event SVSEventHandler SVSEvent;

        /// <summary>
        /// Invokes the handlers synchronously on the calling thread, which may be a live thread,
        /// the timer's thread-pool thread or the caller's own, so handlers run on that thread.
        /// </summary>
        public virtual void ActivateSVSEvent(SVSEventArgs evtArgs)
        {
            if (this.SVSEvent != null)
            {
                this.SVSEvent(this, evtArgs);
            }
        }

        // Metodo: Effettua il set dello stato di OKRESSTRING
        public bool SetOkResString(int okResString)
        {
            // Sends the number as given with SETOKRESSTRING; true only on OK, and GetOkResString
            // reads it back as a boolean.
            bool result = false;
            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: SETOKRESSTRING&" + okResString + "\0");
                        this._streamWriter.Write("SETOKRESSTRING&" + okResString + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("SETOKRESSTRING answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Effettua il set dello stato di LENGHTRESSTRING
        public bool SetLenghtResString(int lenghtResString)
        {
            // Sends the number as given with SETLENGHTRESSTRING; true only on OK.
            bool result = false;
            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: SETLENGHTRESSTRING&" + lenghtResString + "\0");
                        this._streamWriter.Write("SETLENGHTRESSTRING&" + lenghtResString + "\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("SETLENGHTRESSTRING answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Effettua il get dello stato di OKRESSTRING
        public bool GetOkResString(out bool okResString)
        {
            // okResString defaults to true and changes only on OK: the second field is parsed as
            // Int16, 0 gives false and any other number true. A non-numeric field throws and
            // disconnects.
            bool result = false;
            okResString = true;
            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: GETOKRESSTRING\0");
                        this._streamWriter.Write("GETOKRESSTRING\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GETOKRESSTRING answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        int _tmp = Convert.ToInt16(tokens[1]);
                        okResString = Convert.ToBoolean(_tmp);
                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Effettua il get dello stato di LENGHTRESSTRING
        public bool GetLenghtResString(out bool lenghtResString)
        {
            // Same parsing as GetOkResString: "OK&0" gives false, "OK&1" true, and the default
            // true stays on any failure.
            bool result = false;
            lenghtResString = true;
            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: GETLENGHTRESSTRING\0");
                        this._streamWriter.Write("GETLENGHTRESSTRING\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("GETLENGHTRESSTRING answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        int _tmp = Convert.ToInt16(tokens[1]);
                        lenghtResString = Convert.ToBoolean(_tmp);
                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Effettua il reboot del sistema
        public bool Reboot()
        {
            // Success is a first field of REBOOTING rather than OK; any other answer returns
            // false.
            bool result = false;
            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: REBOOT\0");
                        this._streamWriter.Write("REBOOT\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();

                        LogUtilities.PrintLogMessage("REBOOT answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("REBOOTING"))
                    {
                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }

        // Metodo: Determina se via lan è possibile effettuare il reboot su firmware UPDATE
        public bool RebootEnabled(out bool rebootEnabled)
        {
            // rebootEnabled stays false unless the answer is OK; then the second field, parsed as
            // Int16, gives false for 0 and true for any other value.
            bool result = false;
            rebootEnabled = false;

            if (this._connectedToSVS)
            {
                try
                {
                    string answer = "";

                    lock (this.socketMonitor)
                    {
                        if (!this.watchDog.Enabled)
                        {
                            LogUtilities.PrintLogMessage("STARTING WATCHDOG");
                            this.watchDog.Start();
                        }

                        LogUtilities.PrintLogMessage("Invio comando: FWUPDATE_REBOOT_ENABLED\0");
                        this._streamWriter.Write("FWUPDATE_REBOOT_ENABLED\0");
                        this._streamWriter.Flush();

                        answer = this.ReadServerAnswer();
                        LogUtilities.PrintLogMessage("FWUPDATE_REBOOT_ENABLED answer: " + answer);

                        if (this.watchDog != null)
                        {
                            this.watchDog.Stop();
                        }
                    }

                    string[] tokens = answer.Split(new char[] { '&', '\n' });
                    if (tokens[0].Equals("OK"))
                    {
                        int _tmp = Convert.ToInt16(tokens[1]);
                        rebootEnabled = Convert.ToBoolean(_tmp);
                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                    this.ForceDisconnection();
                }
            }

            return result;
        }
    }
}
