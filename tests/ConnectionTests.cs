using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using InspManagerDLL;
using LayoutEFbis;
using VisionToolLibrary5;
using Xunit;

/// <summary>
/// The sensor link and the simulator link against their stand-ins on 127.0.0.1, each stand-in
/// started and stopped here, called as the main window calls them; the job tree, the connect
/// dialog and discovery (in network namespaces of its own).
/// </summary>
public class ConnectionTests
{
    // As the main window's workers are made: they report progress and can be cancelled.
    private static BackgroundWorker Worker()
    {
        return new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
    }

    private static int Port(TcpListener listener)
    {
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    [Fact]
    public void SensorConnectLiveSlotsAndSettings()
    {
        TcpListener sensor = Stubs.SensorStandIn.Start("127.0.0.1", 0);
        string images = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(images);
        SVSConnectionHandler link = new SVSConnectionHandler { ImagesDir = images };
        try
        {
            // The handshake of the main window's connection worker.
            Assert.True(link.ConnectToSVS("127.0.0.1", Port(sensor), Worker()));
            Assert.Equal("ST2.4.0.1", link.GetFwVersion());
            Assert.Equal(3, link.GetHardwareRevision());
            Assert.Equal(255, link.GetModelType());
            string name;
            Assert.True(link.GetSensorName(out name));
            Assert.Equal("StandIn", name);
            Assert.True(link.SetLiveStatus());

            // Live: the first frame of each size, written as a BMP and handed on with its frame.
            foreach (int resolution in new[] { (int)BitmapUtilities.Resolution.RES_640_480, (int)BitmapUtilities.Resolution.RES_160_120 })
            {
                link.SetFrame(resolution);
                Assert.True(link.SetResolution(new[] { "VGA", "QVGA", "QQVGA" }[resolution]));
                SVSEventArgs frameEvent = null;
                ManualResetEvent arrived = new ManualResetEvent(false);
                SVSConnectionHandler.SVSEventHandler handler = (sender, e) =>
                {
                    link.StopLive();
                    frameEvent = e;
                    arrived.Set();
                };
                link.SVSEvent += handler;
                link.StartLive();
                Assert.True(arrived.WaitOne(10000));
                link.SVSEvent -= handler;

                Assert.Equal((int)SVSEventArgs.Label.IMMAGINI, frameEvent.type);
                BitmapUtilities.SVSFrame frame = (BitmapUtilities.SVSFrame)frameEvent.valueArray[1];
                BitmapUtilities.SVSFrame file = BitmapUtilities.FileBmpToFrame((string)frameEvent.valueArray[0]);
                Assert.Equal(640u >> resolution, frame.FrameWidth);
                Assert.Equal(480u >> resolution, frame.FrameHeight);
                Assert.Equal(frame.FrameWidth * frame.FrameHeight, (uint)frame.FramePixel.Length);
                Assert.Equal(new[] { frame.FrameWidth, frame.FrameHeight }, new[] { file.FrameWidth, file.FrameHeight });
                Assert.Equal(frame.FramePixel, file.FramePixel);
            }

            // A job with its reference image saved to a slot: listed as used ('1') with its name,
            // loaded back byte for byte.
            SVSInspection job = new SVSInspection("4.0") { InspectionName = "Job" };
            byte[] inspection = job.GetSVSInspectionAsStream("4.0");
            byte[] reference = Enumerable.Range(0, 19200).Select(i => (byte)i).ToArray();
            Assert.True(link.SaveInspection(5, inspection, Worker(), reference));
            object[] slots = link.GetInspStatus();
            Assert.Equal(49, slots[5]);
            Assert.Equal(48, slots[4]);
            Assert.Equal("Job", link.GetInspName(5));
            byte[] loaded;
            Assert.True(link.LoadInspection(out loaded, 5, Worker()));
            Assert.Equal(inspection.Concat(reference).ToArray(), loaded);

            // A setting set is read back.
            Assert.True(link.SetExposureTime(1234));
            Assert.Equal(1234, link.GetExposureTime());
        }
        finally
        {
            link.DisconnectFromSVS();
            sensor.Stop();
            Directory.Delete(images, true);
        }
    }

    // A sensor that went away (its program ended): the next command ends at once in the
    // lost-link event, with the link closed.
    [Fact]
    public void CommandToAStoppedSensorEndsInTheErrorEvent()
    {
        string exe = typeof(Stubs.SensorStandIn).Assembly.Location;
        ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\" 127.0.0.1 0")
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
        };
        Process sensor = Process.Start(start);
        SVSConnectionHandler link = new SVSConnectionHandler();
        try
        {
            int port = int.Parse(sensor.StandardOutput.ReadLine());
            Assert.True(link.ConnectToSVS("127.0.0.1", port, Worker()));
            Assert.Equal("ST2.4.0.1", link.GetFwVersion());
            int lost = -1;
            link.SVSEvent += (sender, e) => lost = e.type;

            sensor.Kill();
            sensor.WaitForExit();
            string name;
            System.Threading.Tasks.Task<bool> command = System.Threading.Tasks.Task.Run(() => link.GetSensorName(out name));

            Assert.True(command.Wait(5000));
            Assert.False(command.Result);
            Assert.Equal((int)SVSEventArgs.Label.MV_HLTESP_ERR, lost);
            Assert.False(link.IsConnected);
        }
        finally
        {
            if (!sensor.HasExited)
            {
                sensor.Kill();
            }

            link.DisconnectFromSVS();
        }
    }

    // The simulator link on its fixed 127.0.0.1:2045: connect, version, an inspection sent and
    // executed on a frame gives its result, and the disconnect is told with CLOSECONNECTION.
    [Fact]
    public void SimulatorExecutesTheInspectionSent()
    {
        TcpListener simulator = Stubs.SimulatorStandIn.Start("127.0.0.1", 2045);
        SVSSimConnectionHandler2 link = new SVSSimConnectionHandler2();
        try
        {
            Assert.True(link.Connect());
            string version;
            Assert.True(link.GetSimulatorVersion(out version));

            // As the main window tests a job offline: the job's stream, its reference frame,
            // then a frame to execute on, and the result read into the job.
            SVSInspection job = new SVSInspection("4.0");
            Assert.True(link.SetInspection(job.GetSVSInspectionAsStream("4.0")));
            Assert.True(link.Teach(new byte[640 * 480]));
            Assert.True(link.Execute(new byte[640 * 480]));
            byte[] result;
            Assert.True(link.GetResult(out result));
            job.LoadInspectionResultFromStream(result, "4.0");
            Assert.True(job.CurExecutionResult);

            int closed = -1;
            link.SVSEvent += (sender, e) => closed = e.type;
            Assert.True(link.Disconnect());
            Assert.Equal((int)SVSEventArgs.COMMANDS.CLOSECONNECTION, closed);
            Assert.False(link.IsConnected);
        }
        finally
        {
            link.Disconnect();
            simulator.Stop();
        }
    }

    // The connect dialog: labels from its resources, and the choice handed on as the main window
    // reads it (action 1 with the address, 2 for off-line).
    [Fact]
    public void ConnectWindowHandsOnTheChoice()
    {
        using (ConnectWindow window = new ConnectWindow(CultureInfo.InvariantCulture, null))
        {
            window.IPText = "127.0.0.1";
            window.Show();
            RadioButton connectTo = window.Controls.OfType<RadioButton>().Single(b => b.Name == "skinRadioButton2");
            Assert.Equal("Connect to 127.0.0.1", connectTo.Text);
            UserEventArgs chosen = null;
            window.UserEvent += (sender, e) => chosen = e;

            connectTo.Checked = true;
            window.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            Assert.Equal(new object[] { (int)UserEvents.SENSOR_TO_CONNECT, 1, "127.0.0.1" }, new[] { chosen._type, chosen._action, chosen._value });

            window.Controls.OfType<Button>().Single(b => b.Text == "Cancel").PerformClick();
            Assert.Equal(2, chosen._action);
        }
    }

    // The job tree shows its inspection's sections and tools, and follows a change of the
    // inspection (a rename raises the inspection's event, the tree is rebuilt).
    [Fact]
    public void JobExplorerShowsAndFollowsItsInspection()
    {
        SVSInspection job = new SVSInspection("4.0");
        job.InspectionName = "Job";
        LogicalTool or = (LogicalTool)SVSToolFactory.CreateSVSTool("OR");
        or.ToolName = "Or1";
        job.AddTool((SVSInspectionElement)or);
        SVSJobExplorer explorer = new SVSJobExplorer { Culture = CultureInfo.InvariantCulture };
        TreeView tree = explorer.Controls.OfType<TreeView>().Single();
        Assert.Equal("No Inspection loaded", tree.Nodes[0].Text);

        explorer.Model = job;
        TreeNode root = tree.Nodes[0];
        Assert.Equal("Job", root.Text);
        string[] sections = root.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
        Assert.Equal(new[] { "Version: 4.0", "Camera Settings", "Trigger", "Illuminators", "Outputs", "Tools", "Logical Tools" },
            sections.Where(t => !t.StartsWith("Model Type")).ToArray());
        Assert.Equal("Or1", root.Nodes[7].Nodes[0].Text);

        job.InspectionName = "Renamed";
        Assert.Equal("Renamed", tree.Nodes[0].Text);
    }

    // Runs a program to its end (at most 30 s) and gives its exit code, or -1 if it cannot run.
    private static int Run(string program, string arguments, out string output)
    {
        output = "";
        try
        {
            ProcessStartInfo start = new ProcessStartInfo(program, arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (Process process = Process.Start(start))
            {
                output = process.StandardOutput.ReadToEnd();
                process.WaitForExit(30000);
                return process.HasExited ? process.ExitCode : -1;
            }
        }
        catch (Exception)
        {
            return -1;
        }
    }

    // Discovery broadcasts on every interface, so it runs only inside two network namespaces made
    // here and joined by a veth pair: the program's side in one, a sensor (a small UDP responder)
    // in the other. Every command that sends is started with "ip netns exec", which runs nothing
    // when its namespace is missing. Where namespaces cannot be made (no root, no ip, no C# shell)
    // the test is skipped.
    [SkippableFact]
    public void DiscoveryFindsTheSensorAndChangesItsAddress()
    {
        string output, id = Process.GetCurrentProcess().Id.ToString();
        string program = "lefc" + id, sensor = "lefs" + id;
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Skip.If(Run("csharp", "--version", out output) != 0, "no C# shell");
        Skip.If(Run("ip", "netns add " + program, out output) != 0, "no network namespaces here");
        Process responder = null;
        try
        {
            Assert.Equal(0, Run("ip", "netns add " + sensor, out output));
            Assert.Equal(0, Run("ip", "netns exec " + program + " ip link add vp type veth peer name vs netns " + sensor, out output));
            Assert.Equal(0, Run("ip", "netns exec " + program + " ip addr add 192.168.77.1/24 dev vp", out output));
            Assert.Equal(0, Run("ip", "netns exec " + sensor + " ip addr add 192.168.77.2/24 dev vs", out output));
            Assert.Equal(0, Run("ip", "netns exec " + program + " ip link set vp up", out output));
            Assert.Equal(0, Run("ip", "netns exec " + sensor + " ip link set vs up", out output));

            // The sensor answers on the program's discovery port (5090), from its own (5091).
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "sensor.py"),
                "import socket\n" +
                "s = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)\n" +
                "s.bind(('', 5091))\n" +
                "s.settimeout(30)\n" +
                "while True:\n" +
                "    d, (ip, port) = s.recvfrom(1024)\n" +
                "    r = b'SVSDISCOVERREPLY&0&192.168.77.2&Cell1' if d == b'SVSDISCOVER\\0' else b'SETIPADDROK&' + d[10:].rstrip(b'\\0')\n" +
                "    s.sendto(r, (ip, 5090))\n");
            responder = Process.Start(new ProcessStartInfo("ip", "netns exec " + sensor + " python3 " + Path.Combine(folder, "sensor.py")) { UseShellExecute = false });
            Thread.Sleep(500);

            // The program's side: a search, then the change of the found sensor's address and
            // name, as the main window's discovery worker runs them.
            string bin = Path.GetDirectoryName(new Uri(typeof(SVSDiscoveryManager).Assembly.CodeBase).LocalPath);
            File.WriteAllText(Path.Combine(folder, "program.cs"),
                "var bw = new System.ComponentModel.BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };\n" +
                "var manager = new LayoutEFbis.SVSDiscoveryManager();\n" +
                "System.Console.WriteLine(\"FOUND \" + manager.SendSyncBroadcastRequest(LayoutEFbis.SVSDiscoveryManager.DISCOVERY_COMMANDS.FINDSVS, \"\", bw) + \" \" + manager.Results[0]);\n" +
                "System.Console.WriteLine(\"CHANGED \" + manager.SendSyncBroadcastRequest(LayoutEFbis.SVSDiscoveryManager.DISCOVERY_COMMANDS.CHANGEIPCONFIG, \"SVSDISCOVERREPLY&192.168.77.9&255.255.255.0&SENSORNAME&Cell2\", bw) + \" \" + manager.Results[0]);\n");
            Run("ip", "netns exec " + program + " env MONO_PATH=" + bin + " csharp -r:" + Path.Combine(bin, "LayoutEFbis.exe") + " " + Path.Combine(folder, "program.cs"), out output);

            Assert.Contains("FOUND True SVSDISCOVERREPLY&0&192.168.77.2&Cell1\n", output);
            Assert.Contains("CHANGED True SETIPADDROK&SVSDISCOVERREPLY&192.168.77.9&255.255.255.0&SENSORNAME&Cell2\n", output);
        }
        finally
        {
            if (responder != null && !responder.HasExited)
            {
                responder.Kill();
            }

            Run("ip", "netns del " + program, out output);
            Run("ip", "netns del " + sensor, out output);
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
