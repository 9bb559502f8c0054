using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.IO;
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
    private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    private static object Get(object form, string name)
    {
        return typeof(Form1).GetField(name, Any).GetValue(form);
    }

    private static void Set(object form, string name, object value)
    {
        typeof(Form1).GetField(name, Any).SetValue(form, value);
    }

    private static object Call(Form1 form, string name, params object[] args)
    {
        try
        {
            return typeof(Form1).GetMethod(name, Any, null, Array.ConvertAll(args, a => a.GetType()), null).Invoke(form, args);
        }
        catch (TargetInvocationException e)
        {
            throw e.InnerException;
        }
    }

    private static string NewFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "form1-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    [Fact]
    public void ConfigReadIsWrittenBackAsItWasAndAShortFileKeepsTheValuesItLacks()
    {
        string dir = NewFolder(), config = Path.Combine(dir, "config.ini");
        object shipped = Get(null, "_configPath");
        using (Form1 form = new Form1())
        try
        {
            Set(null, "_configPath", config);
            Set(form, "curGuiVersion", "ST.1.2.3");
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
        BitmapUtilities.SVSFrame reference = new BitmapUtilities.SVSFrame();
        reference.FrameWidth = 320;
        reference.FrameHeight = 240;
        reference.FrameBPP = 1;
        reference.SizeImg = 320 * 240;
        reference.FramePixel = new byte[320 * 240];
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
            Set(null, "_curRefImageName", Path.Combine(dir, "RefImage.bmp"));
            Set(null, "_tempImgPath", Path.Combine(dir, "tempImg.bmp"));
            BitmapUtilities.FrameToBmpFile(reference, Path.Combine(dir, "RefImage.bmp"));
            Set(form, "_curInspection", job);
            string file = Path.Combine(dir, "Job.svs2");
            Call(form, "SaveJobFile", file);

            DoWorkEventArgs open = new DoWorkEventArgs(file);
            Call(form, "openFromPCWorker_DoWork", new BackgroundWorker { WorkerReportsProgress = true }, open);
            object[] read = (object[])open.Result;

            SVSInspection loaded = new SVSInspection();
            loaded.LoadSVSInspectionFromXmlDocument((XmlDocument)read[0]);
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

    // Connects the window to the sensor stand-in as connectionWorker does, up to the handshake.
    private static RunWorkerCompletedEventArgs Connect(Form1 form, TcpListener sensor)
    {
        Set(form, "_currentSVSIP", "127.0.0.1");
        Set(form, "_SVSPort", ((IPEndPoint)sensor.LocalEndpoint).Port);
        // The simulator, started with the window, reports the version the sensor should have.
        Set(form, "_simVersion", "ST2.4.0.1");
        DoWorkEventArgs connect = new DoWorkEventArgs(0);
        Call(form, "connectionWorker_DoWork", new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true }, connect);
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
            SVSConnectionHandler link = (SVSConnectionHandler)Get(form, "svsConnManager");
            try
            {
                // The window's labels, as its start loads them.
                foreach (string name in new[] { "status_sensor_message", "status_gui_message", "status_frameRate_message", "connectMenuItem_connect" })
                    Set(form, name, "");
                Set(form, "culture", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                Call(form, "UpdateCulture");
                Connect(form, sensor);
                Assert.True((bool)Call(form, "initSettingsWindow"));
                Set(form, "_inspSelProt", "ADVANCED");
                Set(form, "_digIODuration", 20);

                DoWorkEventArgs job = new DoWorkEventArgs(PelraLor.WorkRequested.IRTOUCHSYSTEM_SETUP);
                Call(form, "settingsWorker_DoWork", new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true }, job);
                Assert.Equal(1, job.Result);
                Assert.Equal("ADVANCED", link.GetInspSelMode());
                Call(form, "settingsWorker_RunWorkerCompleted", form, new RunWorkerCompletedEventArgs(job.Result, null, false));
                Assert.Equal(Get(form, "workerWindow_message70"), ((WorkerWindowVariableDim)Get(form, "workerWindow")).Message);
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
        public readonly ConcurrentQueue<Action> Posted = new ConcurrentQueue<Action>();

        public override void Post(SendOrPostCallback d, object state)
        {
            Posted.Enqueue(() => d(state));
        }
    }

    private static readonly Loop Completions = new Loop();

    // The window as the program's start makes it.
    private static Form1 Start()
    {
        MethodInfo main = typeof(Form1).Assembly.GetType("LayoutEFbis.Program").GetMethod("MainWindow", Any);
        Form1 form = (Form1)main.Invoke(null, new object[] { new string[0] });
        WindowsFormsSynchronizationContext.AutoInstall = false;
        SynchronizationContext.SetSynchronizationContext(Completions);
        return form;
    }

    private static void Pump(Func<bool> done)
    {
        for (DateTime end = DateTime.Now.AddSeconds(20); !done() && DateTime.Now < end; Thread.Sleep(10))
        {
            Action completion;
            while (Completions.Posted.TryDequeue(out completion))
                completion();
            Application.DoEvents();
        }
    }

    private static ToolStripItem Item(Form1 form, string name)
    {
        return (ToolStripItem)Get(form, name);
    }

    [Fact]
    public void StartReadsTheShippedConfigAndConnectsFromTheStartupWindow()
    {
        TcpListener sensor = Stubs.SensorStandIn.Start("127.0.0.1", 0);
        using (Form1 form = Start())
        {
            try
            {
                Assert.Equal(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/'), Environment.CurrentDirectory.TrimEnd('/'));
                Assert.Equal("127.0.0.1", Get(form, "_currentSVSIP"));
                Assert.Matches(@"^GUI \[ST\.\d+\.\d+\.\d+\]$", Item(form, "guiVersionLabel").Text);
                Assert.True((bool)Get(form, "startingUp"));

                // No simulator runs here; one of another version than the sensor's firmware
                // starts no new inspection (its logic panel needs WPF).
                Set(form, "_SVSPort", ((IPEndPoint)sensor.LocalEndpoint).Port);
                Set(form, "_simVersion", "ST2.3.0.0");
                ((StartupWindow)Get(form, "startup")).ActivateUserEvent(new UserEventArgs(0, StartupWindow.CONNECT, "127.0.0.1"));
                Pump(() => Item(form, "fwVersionLabel").Text.Length > 0);

                Assert.EndsWith(" Sensor [StandIn - 127.0.0.1]", Item(form, "fwVersionLabel").Text);
                Assert.Equal(1, Get(form, "_state"));
                Assert.Equal(Get(form, "connectMenuItem_disconnect"), Item(form, "connectToolStripMenuItem").Text);
                Assert.True(Item(form, "settingsToolStripMenuItem").Enabled);
            }
            finally
            {
                ((SVSConnectionHandler)Get(form, "svsConnManager")).DisconnectFromSVS();
                sensor.Stop();
            }
        }
    }

    [Fact]
    public void SpeedChosenInTheSettingsWindowOpenedFromTheMenuReachesTheSensor()
    {
        TcpListener sensor = Stubs.SensorStandIn.Start("127.0.0.1", 0);
        SVSConnectionHandler check = new SVSConnectionHandler();
        using (Form1 form = Start())
        {
            try
            {
                Connect(form, sensor);
                ((ToolStripMenuItem)Item(form, "editToolStripMenuItem")).PerformClick();
                PelraLor.SensorSettingsWindow window = (PelraLor.SensorSettingsWindow)Get(form, "sensorSettingsWindow");
                Assert.True(window.Visible);

                // Turbo on the general tab, shown first (a hidden button does not click), and Apply.
                FieldInfo turbo = typeof(PelraLor.SensorSettingsWindow).GetField("turboSpeedRadioButton", Any);
                FieldInfo apply = typeof(PelraLor.SensorSettingsWindow).GetField("generalSettingsButton", Any);
                Button button = (Button)apply.GetValue(window);
                Control page = button;
                while (!(page is TabPage))
                    page = page.Parent;
                ((TabControl)page.Parent).SelectedTab = (TabPage)page;
                ((RadioButton)turbo.GetValue(window)).Checked = true;
                button.PerformClick();

                // Done, the sensor restarts on its new clock and the link is dropped.
                string restarting = (string)Get(form, "workerWindow_message60b");
                Func<string> message = () => ((WorkerWindowVariableDim)Get(form, "workerWindow")).Message;
                Pump(() => message().StartsWith(restarting));
                Assert.StartsWith(restarting, message());
                string clock;
                Assert.True(check.ConnectToSVS("127.0.0.1", ((IPEndPoint)sensor.LocalEndpoint).Port, new BackgroundWorker { WorkerReportsProgress = true }));
                Assert.True(check.GetClockMode(out clock));
                Assert.Equal("TURBO", clock);
            }
            finally
            {
                check.SetClockMode("NORMAL");
                check.DisconnectFromSVS();
                ((SVSConnectionHandler)Get(form, "svsConnManager")).DisconnectFromSVS();
                sensor.Stop();
            }
        }
    }
}
