/*
 * Drives the main window Form1 through its private fields and methods, reached by reflection with
 * Get, Set and Call, against a local SensorStandIn listener and a second "check" link that reads
 * back what that listener holds. Some tests build the window directly and run a worker's DoWork
 * and RunWorkerCompleted handlers in turn on the test thread. Others build it as
 * Program.MainWindow does; Start then installs the Loop context so worker completions queue up,
 * and Pump runs them with the message loop until a condition holds. Answer arms a timer that
 * replies to modal dialogs, so it must be called before the click that opens them. Static paths
 * and sensor settings a test changes are put back in finally blocks, because later windows and
 * tests share them.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using InspManagerDLL;
using LayoutEFbis;
using VisionToolLibrary5;
using Xunit;

// The main window waits on its workers and the sensor stand-in's answers: no other test runs meanwhile.
[Collection("LayoutWindows")]
public class Form1Tests
{
    /// <summary>
    /// Covers public and non-public, instance and static members, so one lookup finds a private
    /// static path and an instance field alike.
    /// </summary>
    private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    /// <summary>
    /// For a static field GetValue ignores its target, so tests pass null as form; a name matching
    /// no field makes GetField return null and the call throw NullReferenceException.
    /// </summary>
    private static object Get(object form, string name)
    {
        return typeof(Form1).GetField(name, Any).GetValue(form);
    }

    /// <summary>
    /// As with Get, static fields take null as the target.
    /// </summary>
    private static void Set(object form, string name, object value)
    {
        typeof(Form1).GetField(name, Any).SetValue(form, value);
    }

    /// <summary>
    /// Picks the overload from the runtime types of args; the default binder accepts derived types,
    /// so a Form1 passed as the sender object matches, but a null argument fails in GetType before
    /// any lookup.
    /// </summary>
    private static object Call(Form1 form, string name, params object[] args)
    {
        try
        {
            return typeof(Form1).GetMethod(name, Any, null, Array.ConvertAll(args, a => a.GetType()), null).Invoke(form, args);
        }
        catch (TargetInvocationException e)
        {
            // Rethrows the window's own exception rather than the reflection wrapper, so a test
            // sees the same exception type the method threw.
            throw e.InnerException;
        }
    }

    private static string NewFolder()
    {
        // A GUID in "N" form, 32 hex digits, gives every call a fresh empty folder, so tests never
        // read each other's files.
        string dir = Path.Combine(Path.GetTempPath(), "form1-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    [Fact]
    public void ConfigReadIsWrittenBackAsItWasAndAShortFileKeepsTheValuesItLacks()
    {
        string dir = NewFolder(), config = Path.Combine(dir, "config.ini");
        // _configPath is static and shared with every later window, so the original value is kept
        // and put back in finally.
        object shipped = Get(null, "_configPath");
        // The try is the body of the using, so the finally restores the path before the window is
        // disposed.
        using (Form1 form = new Form1())
        try
        {
            Set(null, "_configPath", config);
            // Set to the version string the file carries on its third line.
            Set(form, "curGuiVersion", "ST.1.2.3");
            // Thirteen lines; after ReadConfig and WriteConfig the file must come back byte for
            // byte, which checks that each line lands in a field and is written back in the same
            // place.
            string[] full = { "127.0.0.1", "255.255.255.0", "ST.1.2.3", "en-US", "DEBUG", "1", "0", "1", "30", "255", dir, "50", "300" };
            File.WriteAllLines(config, full);
            Call(form, "ReadConfig");
            Call(form, "WriteConfig");
            Assert.Equal(full, File.ReadAllLines(config));

            // A stored buffer out of 19..100 falls back to 19; the two missing lines stay as read before.
            File.WriteAllLines(config, new[] { "127.0.0.2", "255.0.0.0", "ST.1.2.3", "en-US", "RELEASE", "0", "1", "0", "150", "1", dir });
            Call(form, "ReadConfig");
            Call(form, "WriteConfig");
            Assert.Equal(new[] { "127.0.0.2", "255.0.0.0", "ST.1.2.3", "en-US", "RELEASE", "0", "1", "0", "19", "1", dir, "50", "300" }, File.ReadAllLines(config));
            Assert.Equal(1, Get(form, "_currentModelType"));
        }
        finally
        {
            Set(null, "_configPath", shipped);
        }
    }

    [Fact]
    public void JobFileSavedOnThePcOpensAsTheSameInspectionAndReferenceImage()
    {
        string dir = NewFolder();
        // A 320x240 grey frame at one byte per pixel, so SizeImg and the pixel array are both
        // 76800 bytes.
        BitmapUtilities.SVSFrame reference = new BitmapUtilities.SVSFrame();
        reference.FrameWidth = 320;
        reference.FrameHeight = 240;
        reference.FrameBPP = 1;
        reference.SizeImg = 320 * 240;
        reference.FramePixel = new byte[320 * 240];
        // i*7 truncated to a byte makes neighbouring pixels differ, so a shifted or flipped copy
        // fails the comparison.
        for (int i = 0; i < reference.FramePixel.Length; i++)
            reference.FramePixel[i] = (byte)(i * 7);

        SVSInspection job = new SVSInspection("4.0");
        job.InspectionName = "Job";
        job.InspectionTriggerParams = new InspTriggerParams("HARDWARE", "FALLING", 25, 2);
        LogicalTool or = (LogicalTool)SVSToolFactory.CreateSVSTool("OR");
        or.ToolName = "Or1";
        job.AddTool((SVSInspectionElement)or);

        using (Form1 form = new Form1())
        {
            // Both static image paths point into the temp folder, and the reference bitmap is put
            // there before SaveJobFile runs.
            Set(null, "_curRefImageName", Path.Combine(dir, "RefImage.bmp"));
            Set(null, "_tempImgPath", Path.Combine(dir, "tempImg.bmp"));
            BitmapUtilities.FrameToBmpFile(reference, Path.Combine(dir, "RefImage.bmp"));
            Set(form, "_curInspection", job);
            string file = Path.Combine(dir, "Job.svs2");
            Call(form, "SaveJobFile", file);

            // The file path is the worker's argument; the handler runs on the test thread, and
            // WorkerReportsProgress is on so any ReportProgress call inside it does not throw.
            DoWorkEventArgs open = new DoWorkEventArgs(file);
            Call(form, "openFromPCWorker_DoWork", new BackgroundWorker { WorkerReportsProgress = true }, open);
            // The result is a pair: element 0 the inspection XML, element 1 the reference frame.
            object[] read = (object[])open.Result;

            SVSInspection loaded = new SVSInspection();
            loaded.LoadSVSInspectionFromXmlDocument((XmlDocument)read[0]);
            // Comparing OuterXml after a load and a re-serialise checks the whole inspection,
            // tools and trigger included, came through the file.
            Assert.Equal(job.GetSVSInspectionAsXmlDocument().OuterXml, loaded.GetSVSInspectionAsXmlDocument().OuterXml);
            BitmapUtilities.SVSFrame image = (BitmapUtilities.SVSFrame)read[1];
            Assert.Equal(320u, image.FrameWidth);
            Assert.Equal(reference.FramePixel, image.FramePixel);

            // A job without its reference image opens as nothing.
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(file)))
            {
                zip.PutNextEntry(new ZipEntry("Job.xml"));
                job.GetSVSInspectionAsXmlDocument().Save(zip);
            }
            open = new DoWorkEventArgs(file);
            Call(form, "openFromPCWorker_DoWork", new BackgroundWorker { WorkerReportsProgress = true }, open);
            Assert.Null(open.Result);
        }
    }

    [Fact]
    public void A24BitFrameWrittenToABmpFileReadsBackAsTheSamePixels()
    {
        string file = Path.Combine(NewFolder(), "colour.bmp");
        BitmapUtilities.SVSFrame colour = new BitmapUtilities.SVSFrame();
        colour.FrameWidth = 320;
        colour.FrameHeight = 240;
        // Three bytes per pixel, so the pixel array and SizeImg are 320*240*3 = 230400 bytes.
        colour.FrameBPP = 3;
        colour.SizeImg = 320 * 240 * 3;
        colour.FramePixel = new byte[320 * 240 * 3];
        for (int i = 0; i < colour.FramePixel.Length; i++)
            colour.FramePixel[i] = (byte)(i * 7);

        // FrameToBmpFile returns 0 on a successful write.
        Assert.Equal(0, BitmapUtilities.FrameToBmpFile(colour, file));
        BitmapUtilities.SVSFrame read = BitmapUtilities.FileBmpToFrame(file);
        Assert.Equal(3u, read.FrameBPP);
        Assert.Equal(colour.FramePixel, read.FramePixel);
        // The top-left pixel, blue, green and red, as any reader of the file sees it.
        using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(file))
            Assert.Equal(System.Drawing.Color.FromArgb(colour.FramePixel[2], colour.FramePixel[1], colour.FramePixel[0]).ToArgb(), bitmap.GetPixel(0, 0).ToArgb());

        // Rows of 5 pixels, 15 bytes, are padded to 16 in the file, as any reader expects.
        colour.FrameWidth = 5;
        colour.FrameHeight = 2;
        // 5 pixels times 3 bytes times 2 rows gives 30 bytes.
        colour.SizeImg = 30;
        // Bytes 7, 14, ... 210, all below 256, so no value wraps and each is distinct.
        colour.FramePixel = Enumerable.Range(1, 30).Select(i => (byte)(i * 7)).ToArray();
        Assert.Equal(0, BitmapUtilities.FrameToBmpFile(colour, file + "5"));
        Assert.Equal(colour.FramePixel, BitmapUtilities.FileBmpToFrame(file + "5").FramePixel);
        using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(file + "5"))
            Assert.Equal(System.Drawing.Color.FromArgb(colour.FramePixel[17], colour.FramePixel[16], colour.FramePixel[15]).ToArgb(), bitmap.GetPixel(0, 1).ToArgb());
    }

    [Fact]
    public void ReferenceSetFromTheImageShownKeepsItsPixelsWhenTheNextFrameArrives()
    {
        string dir = NewFolder();
        // Both image names are static, so they are saved here and restored in finally.
        object image = Get(null, "_curImageName"), reference = Get(null, "_curRefImageName");
        using (Form1 form = new Form1())
        try
        {
            Set(null, "_curImageName", Path.Combine(dir, "CurImage.bmp"));
            Set(null, "_curRefImageName", Path.Combine(dir, "RefImage.bmp"));
            BitmapUtilities.FrameToBmpFile(Frame(Image(3)), Path.Combine(dir, "CurImage.bmp"));
            // A second Image(3) call makes a separate array with the same pattern as the file on
            // disk.
            Set(form, "_imageFrame", Frame(Image(3)));

            // The reference image setup pane's "set reference" button.
            Call(form, "refImageSetupPanel_UserEvent", form, new UserEventArgs(0, 2, null));
            // A run with images reads the sensor's next frame into the pixels of the frame shown.
            byte[] shown = ((BitmapUtilities.SVSFrame)Get(form, "_imageFrame")).FramePixel;
            for (int i = 0; i < shown.Length; i++)
                shown[i] = 0;

            Assert.Equal(Image(3), ((BitmapUtilities.SVSFrame)Get(form, "_refImageFrame")).FramePixel);

            // The pane's trigger mode, chosen while no inspection is loaded, is kept by the window.
            Call(form, "refImageSetupPanel_UserEvent", form, new UserEventArgs(0, 3, 1));
            Assert.Equal(1, Get(form, "_currentTriggerMode"));
        }
        finally
        {
            Set(null, "_curImageName", image);
            Set(null, "_curRefImageName", reference);
        }
    }

    // Connects the window to the sensor stand-in as connectionWorker does, up to the handshake.
    private static RunWorkerCompletedEventArgs Connect(Form1 form, TcpListener sensor)
    {
        // The listener was started on port 0, so its bound endpoint gives the port the OS picked.
        Set(form, "_currentSVSIP", "127.0.0.1");
        Set(form, "_SVSPort", ((IPEndPoint)sensor.LocalEndpoint).Port);
        // The simulator, started with the window, reports the version the sensor should have.
        Set(form, "_simVersion", "ST2.4.0.1");
        // DoWork runs here on the test thread with argument 0, so the handshake is finished before
        // it returns.
        DoWorkEventArgs connect = new DoWorkEventArgs(0);
        Call(form, "connectionWorker_DoWork", new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true }, connect);
        // Completion args built from DoWork's result with no error and no cancel, then passed
        // straight to the completion handler, so the window's connected state is set without a
        // message loop.
        RunWorkerCompletedEventArgs done = new RunWorkerCompletedEventArgs(connect.Result, null, false);
        Call(form, "connectionWorker_RunWorkerCompleted", form, done);
        return done;
    }

    [Fact]
    public void ProtocolChosenInTheSettingsWindowIsSetAndReported()
    {
        TcpListener sensor = Stubs.SensorStandIn.Start("127.0.0.1", 0);
        using (Form1 form = new Form1())
        {
            // The window's own link, read back after the worker to see what it set on the sensor.
            SVSConnectionHandler link = (SVSConnectionHandler)Get(form, "svsConnManager");
            try
            {
                // The window's labels, as its start loads them.
                foreach (string name in new[] { "status_sensor_message", "status_gui_message", "status_frameRate_message", "connectMenuItem_connect" })
                    Set(form, name, "");
                // UpdateCulture loads the window's text for this culture, so the message compared
                // below is the en-US one.
                Set(form, "culture", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                Call(form, "UpdateCulture");
                Connect(form, sensor);
                // Prepares the settings window from the connected sensor; the test needs true
                // before it sets the choices.
                Assert.True((bool)Call(form, "initSettingsWindow"));
                // The two choices the settings worker sends, set as the settings window would
                // leave them.
                Set(form, "_inspSelProt", "ADVANCED");
                Set(form, "_digIODuration", 20);

                DoWorkEventArgs job = new DoWorkEventArgs(PelraLor.WorkRequested.IRTOUCHSYSTEM_SETUP);
                Call(form, "settingsWorker_DoWork", new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true }, job);
                // A result of 1 is what the completion handler below receives.
                Assert.Equal(1, job.Result);
                Assert.Equal("ADVANCED", link.GetInspSelMode());
                Call(form, "settingsWorker_RunWorkerCompleted", form, new RunWorkerCompletedEventArgs(job.Result, null, false));
                Assert.Equal(Get(form, "workerWindow_message70"), ((WorkerWindowVariableDim)Get(form, "workerWindow")).Message);
                // After completion the requested work goes back to NONE, so a next request starts
                // clean.
                Assert.Equal(PelraLor.WorkRequested.NONE, Get(form, "settingsWorkerWork"));
            }
            finally
            {
                link.DisconnectFromSVS();
                sensor.Stop();
            }
        }
    }

    // Mono posts a WinForms context's work to the process's first window thread, so the window's
    // worker completions are kept here for Pump to run on the test's thread.
    private sealed class Loop : SynchronizationContext
    {
        /// <summary>
        /// Concurrent because workers post from pool threads while Pump dequeues on the test
        /// thread.
        /// </summary>
        public readonly ConcurrentQueue<Action> Posted = new ConcurrentQueue<Action>();

        /// <summary>
        /// Only Post is queued; Send keeps the base behaviour and runs at once on the calling
        /// thread.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
            Posted.Enqueue(() => d(state));
        }
    }

    /// <summary>
    /// One instance shared by every window Start makes, so Pump always drains the same queue.
    /// </summary>
    private static readonly Loop Completions = new Loop();

    // The window as the program's start makes it.
    private static Form1 Start()
    {
        // Program.MainWindow is found by reflection and called with an empty argument list, as the
        // program's start would call it.
        MethodInfo main = typeof(Form1).Assembly.GetType("LayoutEFbis.Program").GetMethod("MainWindow", Any);
        Form1 form = (Form1)main.Invoke(null, new object[] { new string[0] });
        // With AutoInstall off, controls created later on this thread do not put a WinForms
        // context back in place of Completions.
        WindowsFormsSynchronizationContext.AutoInstall = false;
        // A BackgroundWorker takes the current context when it starts, so workers the window
        // starts from here on post their completions to Completions.
        SynchronizationContext.SetSynchronizationContext(Completions);
        return form;
    }

    private static void Pump(Func<bool> done)
    {
        // Runs for at most 20 seconds and does not fail on timeout; each test asserts the outcome
        // itself after Pump returns.
        for (DateTime end = DateTime.Now.AddSeconds(20); !done() && DateTime.Now < end; Thread.Sleep(10))
        {
            Action completion;
            // Drains completions until the queue is empty, including any a completion posts while
            // it runs.
            while (Completions.Posted.TryDequeue(out completion))
                completion();
            // DoEvents runs window messages and timer ticks, which Answer's timer and the window's
            // own timers need.
            Application.DoEvents();
        }
    }

    private static ToolStripItem Item(Form1 form, string name)
    {
        return (ToolStripItem)Get(form, name);
    }

    private static void Click(Form1 form, string item)
    {
        Item(form, item).PerformClick();
    }

    // Answers the next modal dialogs in turn as a user would: for each, types into its focused box
    // (a file dialog's file name) unless null, and presses the named button, else the default one.
    private static void Answer(params string[] typedAndButton)
    {
        // next is the index of the next pair in typedAndButton: even for the text, odd for the
        // button.
        int next = 0;
        // The dialog last answered, so a dialog still closing is not answered a second time.
        Form answered = null;
        // A WinForms timer ticks on the UI thread, and ShowDialog runs its own message loop, so a
        // tick fires while the dialog is up.
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += (sender, e) =>
        {
            // The first modal form still open that was not just answered; with none, the tick
            // waits for the next one.
            Form dialog = Application.OpenForms.Cast<Form>().ToList().Find(f => f.Modal && f != answered);
            if (dialog == null)
                return;
            answered = dialog;
            string typed = typedAndButton[next], button = typedAndButton[next + 1];
            next += 2;
            // The timer stops after the last pair, so the array needs two entries per dialog:
            // Answer(file, null, null, "yesButton") answers two dialogs.
            if (next == typedAndButton.Length)
                timer.Dispose();
            if (typed != null)
                dialog.ActiveControl.Text = typed;
            (button == null ? dialog.AcceptButton : (IButtonControl)dialog.Controls.Find(button, true)[0]).PerformClick();
        };
        timer.Start();
    }

    // A window's control with its tab shown, as a user brings it up (a hidden button does not click).
    private static T Shown<T>(Form window, string field) where T : Control
    {
        T control = (T)window.GetType().GetField(field, Any).GetValue(window);
        // Walks up to the root and selects every enclosing TabPage in its TabControl, so a control
        // inside nested tabs is brought up too.
        for (Control page = control; page != null; page = page.Parent)
        {
            if (page is TabPage)
                ((TabControl)page.Parent).SelectedTab = (TabPage)page;
        }
        return control;
    }

    // The settings window opened from the window, the row of a slot clicked.
    private static PelraLor.SensorSettingsWindow SettingsWindow(Form1 form, int slot)
    {
        // The settings window the window keeps as a field; it must already be open.
        PelraLor.SensorSettingsWindow window = (PelraLor.SensorSettingsWindow)Get(form, "sensorSettingsWindow");
        DataGridView slots = Shown<DataGridView>(window, "dataGridView1");
        // Setting the current cell to the first cell of the row selects that slot, so
        // SettingsWindow(form, 3) selects row 3.
        slots.CurrentCell = slots.Rows[slot].Cells[0];
        return window;
    }

    private static BackgroundWorker Worker()
    {
        // Progress and cancellation both on, as the link's calls may use either.
        return new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
    }

    // Runs a job on the window as the program's start makes it, beside a sensor stand-in; check is
    // a second link to the stand-in, to read back what it holds. After, the links close, the
    // stand-in's slots are emptied and it stops.
    private static void OnSensor(Action<Form1, TcpListener, SVSConnectionHandler> job)
    {
        TcpListener sensor = Stubs.SensorStandIn.Start("127.0.0.1", 0);
        // A separate link, so what the sensor holds is read without going through the window's
        // link.
        SVSConnectionHandler check = new SVSConnectionHandler();
        using (Form1 form = Start())
        {
            try
            {
                Assert.True(check.ConnectToSVS("127.0.0.1", ((IPEndPoint)sensor.LocalEndpoint).Port, Worker()));
                job(form, sensor, check);
            }
            finally
            {
                // Cleanup order: the check link's work and disconnect, then the window's link,
                // then the listener.
                check.DeleteSlot(1, 0, Worker());
                check.DisconnectFromSVS();
                ((SVSConnectionHandler)Get(form, "svsConnManager")).DisconnectFromSVS();
                sensor.Stop();
            }
        }
    }

    private static BitmapUtilities.SVSFrame Frame(byte[] image)
    {
        BitmapUtilities.SVSFrame frame = new BitmapUtilities.SVSFrame();
        frame.FrameWidth = 640;
        frame.FrameHeight = 480;
        frame.FrameBPP = 1;
        // SizeImg follows the array, so a full 640x480 grey frame needs 307200 bytes as Image
        // makes.
        frame.SizeImg = (uint)image.Length;
        frame.FramePixel = image;
        return frame;
    }

    // The window after a job was taught on a 640x480 reference image in the tool task (teaching
    // draws on WPF panels, which Mono lacks).
    private static void Teach(Form1 form, SVSInspection job, byte[] image)
    {
        // The inspection and its reference frame as the window holds them once taught.
        Set(form, "_curInspection", job);
        Set(form, "_refImageFrame", Frame(image));
        // A blank bitmap of the same size, since the window's reference image field is otherwise
        // empty.
        Set(form, "_refImage", new System.Drawing.Bitmap(640, 480));
        Set(form, "ACM_teach_ok", true);
        Set(form, "_currentTask", 0);
    }

    private static byte[] Image(int seed)
    {
        byte[] image = new byte[640 * 480];
        for (int i = 0; i < image.Length; i++)
            image[i] = (byte)(i * seed);
        return image;
    }

    // A job named name with a logical tool, as the sensor's firmware takes it (4.0).
    private static SVSInspection Job(string name)
    {
        SVSInspection job = new SVSInspection("4.0");
        job.InspectionName = name;
        LogicalTool or = (LogicalTool)SVSToolFactory.CreateSVSTool("OR");
        // The tool name follows the job name, so two jobs from this helper differ in more than
        // their name.
        or.ToolName = name + "Or";
        job.AddTool((SVSInspectionElement)or);
        return job;
    }

    [Fact]
    public void StartReadsTheShippedConfigAndConnectsFromTheStartupWindow()
    {
        OnSensor((form, sensor, check) =>
        {
            // The program's start makes its own folder the working directory; trailing slashes are
            // trimmed on both sides before the compare.
            Assert.Equal(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/'), Environment.CurrentDirectory.TrimEnd('/'));
            Assert.Equal("127.0.0.1", Get(form, "_currentSVSIP"));
            // The GUI label carries the version as ST. and three numbers in brackets.
            Assert.Matches(@"^GUI \[ST\.\d+\.\d+\.\d+\]$", Item(form, "guiVersionLabel").Text);
            Assert.True((bool)Get(form, "startingUp"));

            // No simulator runs here; one of another version than the sensor's firmware
            // starts no new inspection (its logic panel needs WPF).
            Set(form, "_SVSPort", ((IPEndPoint)sensor.LocalEndpoint).Port);
            Set(form, "_simVersion", "ST2.3.0.0");
            ((StartupWindow)Get(form, "startup")).ActivateUserEvent(new UserEventArgs(0, StartupWindow.CONNECT, "127.0.0.1"));
            // The firmware label is empty until the connect completion, run by Pump, fills it.
            Pump(() => Item(form, "fwVersionLabel").Text.Length > 0);

            Assert.EndsWith(" Sensor [StandIn - 127.0.0.1]", Item(form, "fwVersionLabel").Text);
            Assert.Equal(1, Get(form, "_state"));
            // Once connected, the same menu item offers to disconnect.
            Assert.Equal(Get(form, "connectMenuItem_disconnect"), Item(form, "connectToolStripMenuItem").Text);
            Assert.True(Item(form, "settingsToolStripMenuItem").Enabled);
        });
    }

    [Fact]
    public void SpeedChosenInTheSettingsWindowOpenedFromTheMenuReachesTheSensor()
    {
        OnSensor((form, sensor, check) =>
        {
            Connect(form, sensor);
            // This menu item opens the settings window, which must be visible before its controls
            // are used.
            Click(form, "editToolStripMenuItem");
            PelraLor.SensorSettingsWindow window = (PelraLor.SensorSettingsWindow)Get(form, "sensorSettingsWindow");
            Assert.True(window.Visible);

            // Turbo on the general tab, and Apply.
            Shown<RadioButton>(window, "turboSpeedRadioButton").Checked = true;
            Shown<Button>(window, "generalSettingsButton").PerformClick();

            // Done, the sensor restarts on its new clock and the link is dropped.
            string restarting = (string)Get(form, "workerWindow_message60b");
            Func<string> message = () => ((WorkerWindowVariableDim)Get(form, "workerWindow")).Message;
            // Waits until the worker window's message begins with the restart text.
            Pump(() => message().StartsWith(restarting));
            Assert.StartsWith(restarting, message());
            string clock;
            Assert.True(check.GetClockMode(out clock));
            check.SetClockMode("NORMAL");
            Assert.Equal("TURBO", clock);
        });
    }

    [Fact]
    public void DisconnectFromTheSensorMenuTellsTheSensorAndGoesOffLine()
    {
        OnSensor((form, sensor, check) =>
        {
            Connect(form, sensor);
            int told = Stubs.SensorStandIn.Disconnects;
            // Connected, this item disconnects; after it the same item offers to connect again.
            Click(form, "connectToolStripMenuItem");
            Pump(() => !((SVSConnectionHandler)Get(form, "svsConnManager")).IsConnected && Item(form, "connectToolStripMenuItem").Text == (string)Get(form, "connectMenuItem_connect"));

            // Exactly one disconnect reached the sensor.
            Assert.Equal(told + 1, Stubs.SensorStandIn.Disconnects);
            Assert.Equal(0, Get(form, "_state"));
            Assert.False(Item(form, "settingsToolStripMenuItem").Enabled);
        });
    }

    [Fact]
    public void JobSavedOnTheSensorFromTheFileMenuFillsTheSlotAndNameChosenAndIsErasedFromTheSettingsWindow()
    {
        OnSensor((form, sensor, check) =>
        {
            SVSInspection job = Job("Job");
            byte[] image = Image(3);
            Teach(form, job, image);
            Connect(form, sensor);
            // Opens the settings window for saving; the row clicked picks slot 3.
            Click(form, "saveOnSVSToolStripMenuItem");
            PelraLor.SensorSettingsWindow window = SettingsWindow(form, 3);
            Shown<TextBox>(window, "inspNameTextBox").Text = "Saved";
            Shown<Button>(window, "saveButton").PerformClick();
            // The window closes when the save is done, so Pump waits for that.
            Pump(() => !window.Visible);

            Assert.Equal("Saved", check.GetInspName(3));
            byte[] saved;
            // LoadInspection returns the slot's bytes: the inspection stream followed by the
            // reference image.
            Assert.True(check.LoadInspection(out saved, 3, Worker()));
            // The saved copy carries PreRunMode 1, so the expected stream is made with that set
            // before serialising.
            job.PreRunMode = 1;
            byte[] stream = job.GetSVSInspectionAsStream("4.0");
            Assert.Equal(stream, saved.Take(stream.Length));
            Assert.Equal(image, saved.Skip(stream.Length));

            // Sensor > Settings > Edit settings, the slot, Erase selected, yes.
            Click(form, "editToolStripMenuItem");
            window = SettingsWindow(form, 3);
            // Armed before the click, because the erase confirmation is modal and PerformClick
            // does not return until it is answered.
            Answer(null, "yesButton");
            Shown<Button>(window, "eraseSelectedButton").PerformClick();
            Pump(() => !window.Visible);
            Assert.Equal(48, check.GetInspStatus()[3]);
        });
    }

    [Fact]
    public void DownloadAllInspectionsWritesAJobFilePerUsedSlot()
    {
        string dir = NewFolder();
        object projects = Get(null, "_projectDir");
        OnSensor((form, sensor, check) =>
        {
            SVSInspection[] jobs = { Job("First"), Job("Second") };
            byte[][] images = { Image(1), Image(5) };
            int[] slots = { 1, 4 };
            for (int i = 0; i < 2; i++)
                Assert.True(check.SaveInspection(slots[i], jobs[i].GetSVSInspectionAsStream("4.0"), Worker(), images[i]));
            Connect(form, sensor);
            try
            {
                // The folder is the one offered: the projects folder.
                Set(null, "_projectDir", dir);
                // One dialog, the folder choice, accepted with its default button.
                Answer(null, null);
                Click(form, "downloadAllInspectionsToPCToolStripMenuItem");
                // The worker's IsBusy turns false only after its completion runs, which Pump does.
                Pump(() => !((BackgroundWorker)Get(form, "downloadAllInspectionsWorker")).IsBusy);
            }
            finally
            {
                Set(null, "_projectDir", projects);
            }

            // Names are sorted so the compare does not depend on the file system's listing order.
            string[] files = Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(f => f).ToArray();
            Assert.Equal(new[] { "SLOT_2_First.svs2", "SLOT_5_Second.svs2" }, files);
            for (int i = 0; i < 2; i++)
            {
                DoWorkEventArgs open = new DoWorkEventArgs(Path.Combine(dir, files[i]));
                Call(form, "openFromPCWorker_DoWork", Worker(), open);
                object[] read = (object[])open.Result;
                SVSInspection loaded = new SVSInspection();
                loaded.LoadSVSInspectionFromXmlDocument((XmlDocument)read[0]);
                Assert.Equal(jobs[i].GetSVSInspectionAsXmlDocument().OuterXml, loaded.GetSVSInspectionAsXmlDocument().OuterXml);
                Assert.Equal(images[i], ((BitmapUtilities.SVSFrame)read[1]).FramePixel);
            }
        });
    }

    [Fact]
    public void SettingsDownloadedHoldTheSensorsValuesAndAnEditedFileUploadedReachesIt()
    {
        string dir = NewFolder(), file = Path.Combine(dir, "StandIn_PRO.dno");
        object settings = Get(null, "_settingsDir");
        OnSensor((form, sensor, check) =>
        {
            Connect(form, sensor);
            // _settingsDir is static; the download offers it as the folder, and it is restored in
            // finally.
            Set(null, "_settingsDir", dir);
            try
            {
                // Sensor > Settings > Download, saved under the name offered in the settings folder.
                Answer(null, null);
                // No Pump follows: the file is already written when the click returns.
                Click(form, "downloadFromSensorToolStripMenuItem");
                XmlDocument saved = new XmlDocument();
                saved.Load(file);
                string name, mask, trigger;
                PelraLor.SerialParam serial;
                // Single & so all four reads run even if one fails, and every out value is set for
                // the compare.
                Assert.True(check.GetSensorName(out name) & check.GetNETMASK(out mask) & check.GetTriggerString(out trigger) & check.GetSerialConfiguration(out serial));
                // Takes the first element of that name anywhere in the saved document.
                Func<string, string> value = node => saved.SelectSingleNode("//" + node).InnerText;
                Assert.Equal(new[] { name, check.GetFwVersion(), mask, trigger, serial.BaudRate.ToString(), serial.StopBits.ToString() },
                    new[] { value("Name"), value("FwVersion"), value("SubnetMask"), value("TriggerString"), value("BaudRate"), value("StopBits") });

                // Edited, and uploaded from Sensor > Settings > Upload: the sensor restarts on it
                // and the link drops.
                saved.SelectSingleNode("//Name").InnerText = "Edited";
                saved.SelectSingleNode("//BaudRate").InnerText = "19200";
                saved.Save(file);
                // Two dialogs: the file dialog gets the edited file's path and its default button,
                // then the question is answered with yesButton.
                Answer(file, null, null, "yesButton");
                Click(form, "uploadToSensorToolStripMenuItem");
                // The upload makes the sensor restart, so the window's link drops; that is the end
                // point.
                Pump(() => !((SVSConnectionHandler)Get(form, "svsConnManager")).IsConnected);
                Assert.True(check.GetSensorName(out name) & check.GetSerialConfiguration(out serial));
                Assert.Equal("Edited", name);
                Assert.Equal(19200, serial.BaudRate);
            }
            finally
            {
                Set(null, "_settingsDir", settings);
                check.SetSensorName("StandIn");
                check.SetBaudRate(9600);
            }
        });
    }

    // A firmware image as the sensor stand-in takes it: its version, a zero byte, the code.
    private static byte[] Firmware(string version)
    {
        return System.Text.Encoding.ASCII.GetBytes(version + "\0" + new string('x', 1000));
    }

    [Fact]
    public void FirmwareUpdateFromTheSettingsWindowBacksTheMemoryUpAndTheSensorRunsTheNewVersion()
    {
        string dir = NewFolder(), package = Path.Combine(dir, "pkg-ST2.4.0.2.sfw2");
        // A package zip holding a description XML and the firmware image named after the version.
        using (ZipOutputStream zip = new ZipOutputStream(File.Create(package)))
        {
            byte[] description = System.Text.Encoding.UTF8.GetBytes(
                "<ROOT><DESCRIPTION>ST2.4.0.2</DESCRIPTION><MODEL>PRO</MODEL><HW_REVISIONS><HW_REVISION>3</HW_REVISION></HW_REVISIONS></ROOT>");
            zip.PutNextEntry(new ZipEntry("package.xml"));
            zip.Write(description, 0, description.Length);
            zip.PutNextEntry(new ZipEntry("ST2.4.0.2.sfw"));
            zip.Write(Firmware("ST2.4.0.2"), 0, Firmware("ST2.4.0.2").Length);
        }
        // Both directories are static; both are put back in finally.
        object backups = Get(null, "_backupDir"), firmwares = Get(null, "_firmwareDir");
        OnSensor((form, sensor, check) =>
        {
            SVSInspection kept = Job("Kept");
            // Slot 2 is filled so the backup taken before the update has a job to write.
            Assert.True(check.SaveInspection(2, kept.GetSVSInspectionAsStream("4.0"), Worker(), Image(7)));
            Connect(form, sensor);
            try
            {
                // Sensor > Settings > Edit settings, the package chosen, Update.
                Set(null, "_backupDir", Path.Combine(dir, "Backup"));
                Click(form, "editToolStripMenuItem");
                PelraLor.SensorSettingsWindow window = (PelraLor.SensorSettingsWindow)Get(form, "sensorSettingsWindow");
                // Armed before the choose button, whose file dialog is modal.
                Answer(package, null);
                Shown<Button>(window, "chooseFileButton").PerformClick();
                Shown<Button>(window, "updateFWButton").PerformClick();
                // The update ends with the sensor restarting, which drops the window's link.
                Pump(() => !((SVSConnectionHandler)Get(form, "svsConnManager")).IsConnected);

                Assert.Equal("ST2.4.0.2", check.GetFwVersion());
                // The backup goes into a folder whose name starts with Backup_ under the temp
                // folder; only slot 2 is used, so one file is expected.
                string[] backup = Directory.GetDirectories(dir, "Backup_*").SelectMany(Directory.GetFiles).ToArray();
                Assert.Equal("SLOT_2.svs2", Path.GetFileName(backup.Single()));
                DoWorkEventArgs open = new DoWorkEventArgs(backup[0]);
                Call(form, "openFromPCWorker_DoWork", Worker(), open);
                SVSInspection loaded = new SVSInspection();
                loaded.LoadSVSInspectionFromXmlDocument((XmlDocument)((object[])open.Result)[0]);
                Assert.Equal(kept.GetSVSInspectionAsXmlDocument().OuterXml, loaded.GetSVSInspectionAsXmlDocument().OuterXml);
            }
            finally
            {
                Set(null, "_backupDir", backups);
                Set(null, "_firmwareDir", firmwares);
                ICSharpCode.SharpZipLib.Checksum.Crc32 crc = new ICSharpCode.SharpZipLib.Checksum.Crc32();
                crc.Update(Firmware("ST2.4.0.1"));
                check.UpdateFirmware2(Firmware("ST2.4.0.1").Length, crc.Value, Firmware("ST2.4.0.1"), Worker());
            }
        });
    }

    [Fact]
    public void FocusButtonTurnsTheLinksFocusingAidOnAndOff()
    {
        // No sensor is needed: the button changes a flag on the window's link.
        using (Form1 form = Start())
        {
            SVSConnectionHandler link = (SVSConnectionHandler)Get(form, "svsConnManager");
            Click(form, "focusingToolBtn");
            Assert.True(link.FocusingToolVisible);
            Click(form, "focusingToolBtn");
            Assert.False(link.FocusingToolVisible);
        }
    }

    [Fact]
    public void FilmStripButtonsLoadImagesBrowseThemAndUnloadTheOneShown()
    {
        string dir = NewFolder();
        // Two uniform 640x480 images, grey 10 and grey 200, so the first pixel tells which one is
        // shown.
        foreach (byte grey in new byte[] { 10, 200 })
            BitmapUtilities.FrameToBmpFile(Frame(Enumerable.Repeat(grey, 640 * 480).ToArray()), Path.Combine(dir, "grey" + grey + ".bmp"));
        object images = Get(null, "_loadImagesDir");
        OnSensor((form, sensor, check) =>
        {
            // Live started and stopped from the live panel, as a user does before browsing images.
            Teach(form, Job("Job"), Image(1));
            Connect(form, sensor);
            PelraLor.LivePane live = (PelraLor.LivePane)Get(form, "livePanel2");
            live.ActivateUserEvent(new UserEventArgs((int)SVSGUILib.Events.CAMERACONFIG, (int)SVSGUILib.Camera.STARTLIVE, null));
            live.ActivateUserEvent(new UserEventArgs((int)SVSGUILib.Events.CAMERACONFIG, (int)SVSGUILib.Camera.STOPLIVE, null));

            // Reads the first pixel of the frame the window shows.
            Func<byte> shown = () => ((BitmapUtilities.SVSFrame)Get(form, "_imageFrame")).FramePixel[0];
            try
            {
                // Typed from another folder: Mono's dialog can hang making thumbnails of the images
                // it lists.
                Set(null, "_loadImagesDir", NewFolder());
                // Two paths, each in quotes and separated by a space, as a multi-select file box
                // takes them.
                Answer("\"" + Path.Combine(dir, "grey10.bmp") + "\" \"" + Path.Combine(dir, "grey200.bmp") + "\"", null);
                Click(form, "FSLoadImage");
            }
            finally
            {
                Set(null, "_loadImagesDir", images);
            }
            // The last image loaded is the one shown: 200, then up gives 10, down gives 200 again,
            // and unloading that one leaves 10 shown.
            Assert.Equal(200, shown());
            Click(form, "FSUpToolStripButton");
            Assert.Equal(10, shown());
            Click(form, "FSDownToolStripButton");
            Assert.Equal(200, shown());
            Click(form, "FSUnload");
            Assert.Equal(10, shown());
        });
    }

    [Fact]
    public void ExitWritesTheConfigBackAndClosesTheLink()
    {
        string config = Path.Combine(NewFolder(), "config.ini");
        object shipped = Get(null, "_configPath");
        OnSensor((form, sensor, check) =>
        {
            Connect(form, sensor);
            int told = Stubs.SensorStandIn.Disconnects;
            try
            {
                Set(null, "_configPath", config);
                // Exit writes the config to the temp file; the static path goes back at once after
                // the click.
                Click(form, "exitToolStripMenuItem");
            }
            finally
            {
                Set(null, "_configPath", shipped);
            }
            Pump(() => Stubs.SensorStandIn.Disconnects > told);

            Assert.Equal(told + 1, Stubs.SensorStandIn.Disconnects);
            Assert.False(((SVSConnectionHandler)Get(form, "svsConnManager")).IsConnected);
            string[] lines = File.ReadAllLines(config);
            // All 13 config lines are written, with the address first and the culture fourth.
            Assert.Equal(13, lines.Length);
            Assert.Equal(new[] { "127.0.0.1", "en-US" }, new[] { lines[0], lines[3] });
        });
    }

    [Fact]
    public void RunOnTheSensorFromTheDiagnosticPanelCountsTheSensorsResultsIntoTheJob()
    {
        OnSensor((form, sensor, check) =>
        {
            SVSInspection job = Job("Run");
            Teach(form, job, Image(1));
            // Slot 6 holds the same job and image the window was taught with.
            Assert.True(check.SaveInspection(6, job.GetSVSInspectionAsStream("4.0"), Worker(), Image(1)));
            Connect(form, sensor);
            // As the window holds it once it saved the job there.
            Set(form, "_savedOnSensor", true);
            Set(form, "_savingSlot", 6);

            PelraLor.DiagnosticPanel panel = (PelraLor.DiagnosticPanel)Get(form, "diagnosticPanel");
            // Start and stop are the diagnostic panel's own events, as its buttons raise them.
            panel.ActivateUserEvent(new UserEventArgs(0, (int)PelraLor.DiagnosticPanel.EventAction.START_RUN, null));
            // Waits for at least two parts counted into the job from the sensor's results.
            Pump(() => job.CurPartCounter >= 2);
            panel.ActivateUserEvent(new UserEventArgs(0, (int)PelraLor.DiagnosticPanel.EventAction.STOP_RUN, null));
            Pump(() => !((BackgroundWorker)Get(form, "fastDiagnosticWorker")).IsBusy);

            Assert.Equal(1, Get(form, "_state"));
            Assert.True(job.CurPartCounter >= 2);
            // Every part counted is either a pass or a fail.
            Assert.Equal(job.CurPartCounter, job.CurPartPassCounter + job.CurPartFailCounter);
        });
    }

    [Fact]
    public void SimulatorStartedAgainWhenItsLinkDropsIsConnectedTo()
    {
        using (Form1 form = Start())
        {
            // The window's link to the simulator, made by Start.
            SVSSimConnectionHandler2 link = (SVSSimConnectionHandler2)Get(form, "simCommManager");
            try
            {
                // The link drops as its keep-alive closes it: the window starts the simulator
                // stand-in beside the program (on 127.0.0.1:2045) and connects to it.
                typeof(SVSSimConnectionHandler2).GetMethod("CloseConnection", Any).Invoke(link, null);
                // Pump lets the window's reaction to the drop run until it has the simulator's
                // version again.
                Pump(() => "ST2.4.0.1".Equals(Get(form, "_simVersion")));
                Assert.True(link.IsConnected);
                Assert.Equal("ST2.4.0.1", Get(form, "_simVersion"));
            }
            finally
            {
                Set(form, "ClosingConnectionWithSimulator", true);
                link.Disconnect();
                ((Process)Get(form, "SVSsimulator"))?.Kill();
            }
        }
    }

    [Fact]
    public void LiveStartedFromTheWindowShowsTheSensorsFramesAndCountsThem()
    {
        OnSensor((form, sensor, check) =>
        {
            PelraLor.LivePane live = (PelraLor.LivePane)Get(form, "livePanel2");
            // Runs on every idle turn and cancels the question window whenever it is up, so the
            // resolution changes below do not wait on it.
            EventHandler cancel = (sender, e) =>
            {
                Form question = (Form)Get(form, "questionWindow");
                if (question != null && question.Visible)
                    question.DialogResult = DialogResult.Cancel;
            };
            try
            {
                // An inspection open in the window when it connects: the handshake sets its resolution.
                Set(form, "_curInspection", new SVSInspection("4.0"));
                Connect(form, sensor);
                // The live pane's Live button; each frame is written into Images/ beside the program.
                live.ActivateUserEvent(new UserEventArgs((int)SVSGUILib.Events.CAMERACONFIG, (int)SVSGUILib.Camera.STARTLIVE, null));
                // Waits for more than two frames and a filled frame label.
                Pump(() => (int)Get(form, "absoluteFrameCounter") > 2 && Item(form, "frameNbrLabel").Text.Length > 0);

                Assert.True((int)Get(form, "absoluteFrameCounter") > 2);
                Assert.StartsWith("FRAME N: ", Item(form, "frameNbrLabel").Text);
                Assert.False(((FilmStripContainer)Get(form, "filmStripContainer1")).FilmStrip.IsEmpty);

                // The resolution chosen limits the exposure in PWR mode alone, by its own size,
                // before the question that a reference image brings is answered.
                Set(form, "_refImage", new System.Drawing.Bitmap(1, 1));
                Application.Idle += cancel;
                live.ActivateUserEvent(new UserEventArgs((int)SVSGUILib.Events.CAMERACONFIG, (int)SVSGUILib.Camera.RESOLUTIONINDEX, 1));
                Assert.Equal(100000, live.MaximumExpTime);
                Set(form, "_currentIntIllStatus", "PWR");
                live.ActivateUserEvent(new UserEventArgs((int)SVSGUILib.Events.CAMERACONFIG, (int)SVSGUILib.Camera.RESOLUTIONINDEX, 2));
                Assert.Equal(3000, live.MaximumExpTime);
            }
            finally
            {
                // The idle handler is removed and live stopped, even when an assert fails.
                Application.Idle -= cancel;
                live.ActivateUserEvent(new UserEventArgs((int)SVSGUILib.Events.CAMERACONFIG, (int)SVSGUILib.Camera.STOPLIVE, null));
            }
        });
    }

    [Fact]
    public void FactoryResetFromTheMenuPutsTheTestInspectionInTheSensorAndRestartsIt()
    {
        OnSensor((form, sensor, check) =>
        {
            // Yes to the question the menu item asks first.
            EventHandler yes = (sender, e) =>
            {
                Form question = (Form)Get(form, "questionWindow");
                if (question != null && question.Visible)
                    question.DialogResult = DialogResult.OK;
            };
            try
            {
                Connect(form, sensor);
                Application.Idle += yes;
                Click(form, "factoryResetToolStripMenuItem");

                // Done: the sensor restarts (firmware 1.40 on) and the link is dropped.
                string restarting = (string)Get(form, "workerWindow_message60b");
                Func<string> message = () => ((WorkerWindowVariableDim)Get(form, "workerWindow")).Message;
                // Waits for the restart message and for the window to go back to state 0.
                Pump(() => message().StartsWith(restarting) && (int)Get(form, "_state") == 0);
                Assert.StartsWith(restarting, message());
                Assert.Equal(0, Get(form, "_state"));

                // The PRO model's test inspection in slot 0, the factory name.
                string name;
                // The status entries of slots 0 and 1 are compared as boxed values.
                Assert.Equal(new object[] { 49, 48 }, new[] { check.GetInspStatus()[0], check.GetInspStatus()[1] });
                Assert.Equal("Inspection", check.GetInspName(0));
                Assert.True(check.GetSensorName(out name));
                Assert.Equal("DataVS2", name);
            }
            finally
            {
                Application.Idle -= yes;
                // The stand-in's settings as the other tests find them.
                check.SetSensorName("StandIn");
                check.SetClockMode("NORMAL");
                check.SetIPAddress("127.0.0.1", "255.0.0.0", null);
            }
        });
    }
}
