using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using InspManagerDLL;
using LayoutEFbis;
using VisionToolLibrary5;
using Xunit;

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
        using (Form1 form = new Form1())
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
    public void ConnectingToTheSensorEndsInTheHandshakeWithItsFirmwareAndName()
    {
        TcpListener sensor = Stubs.SensorStandIn.Start("127.0.0.1", 0);
        using (Form1 form = new Form1())
        {
            try
            {
                Assert.Equal(0, Connect(form, sensor).Result);
                Assert.Equal(1, Get(form, "_state"));
                Assert.Equal("ST2.4.0.1", Get(form, "_fwVersion"));
                Assert.True((bool)Get(form, "FW_140"));
                Assert.True((bool)Get(form, "FwSynchronizable"));
                Assert.False((bool)Get(form, "RESCUE_FW"));
                Assert.Equal("StandIn", Get(form, "_currentSVSName"));
            }
            finally
            {
                ((SVSConnectionHandler)Get(form, "svsConnManager")).DisconnectFromSVS();
                sensor.Stop();
            }
        }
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
}
