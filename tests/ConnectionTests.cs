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

    // A sensor that answers GETINSP with an error of one field, and then closes the link: each
    // command ends at once with false, well inside the 40 s watchdog that would otherwise end it.
    [Fact]
    public void CommandsEndOnAShortErrorAnswerAndOnAClosedLink()
    {
        TcpListener sensor = new TcpListener(IPAddress.Loopback, 0);
        sensor.Start();
        new Thread(() =>
        {
            using (TcpClient client = sensor.AcceptTcpClient())
            {
                NetworkStream stream = client.GetStream();
                Func<string> read = () =>
                {
                    string text = "";
                    for (int b; (b = stream.ReadByte()) > 0;)
                        text += (char)b;
                    return text;
                };
                for (string command = read(); command.StartsWith("RUALIVE") || command.StartsWith("GETINSP"); command = read())
                {
                    byte[] answer = System.Text.Encoding.ASCII.GetBytes(command.StartsWith("RUALIVE") ? "IMALIVE\0" : "ERR\0");
                    stream.Write(answer, 0, answer.Length);
                }
            }
        }) { IsBackground = true }.Start();
        SVSConnectionHandler link = new SVSConnectionHandler();
        try
        {
            Assert.True(link.ConnectToSVS("127.0.0.1", Port(sensor), Worker()));
            Stopwatch elapsed = Stopwatch.StartNew();
            byte[] loaded;
            Assert.False(link.LoadInspection(out loaded, 1, Worker()));
            Assert.False(link.SetExposureTime(100));
            Assert.InRange(elapsed.ElapsedMilliseconds, 0, 10000);
        }
        finally
        {
            link.DisconnectFromSVS();
            sensor.Stop();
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

        // Unlinked, the tree no longer follows the inspection.
        explorer.Model = null;
        job.InspectionName = "Closed";
        Assert.Equal("No Inspection loaded", tree.Nodes[0].Text);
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
    // here and joined by a veth pair: the sensor stand-in in one, the program's window in the
    // other, driven by a C# shell script through its own handlers. Every command that sends is
    // started with "ip netns exec", which runs nothing when its namespace is missing. Where
    // namespaces cannot be made (no root, no ip, no C# shell) the test is skipped.
    [SkippableFact]
    public void DiscoveryFindsTheSensorAndChangesItsAddress()
    {
        string output, id = Process.GetCurrentProcess().Id.ToString();
        string program = "lefc" + id, sensor = "lefs" + id;
        string script = Path.GetTempFileName();
        Skip.If(Run("csharp", "--version", out output) != 0, "no C# shell");
        Skip.If(Run("ip", "netns add " + program, out output) != 0, "no network namespaces here");
        Process standIn = null;
        try
        {
            Assert.Equal(0, Run("ip", "netns add " + sensor, out output));
            Assert.Equal(0, Run("ip", "netns exec " + program + " ip link add vp type veth peer name vs netns " + sensor, out output));
            Assert.Equal(0, Run("ip", "netns exec " + program + " ip addr add 192.168.77.1/24 dev vp", out output));
            Assert.Equal(0, Run("ip", "netns exec " + sensor + " ip addr add 192.168.77.2/24 dev vs", out output));
            Assert.Equal(0, Run("ip", "netns exec " + program + " ip link set vp up", out output));
            Assert.Equal(0, Run("ip", "netns exec " + program + " ip link set lo up", out output));
            Assert.Equal(0, Run("ip", "netns exec " + sensor + " ip link set vs up", out output));
            string bin = Path.GetDirectoryName(new Uri(typeof(Stubs.SensorStandIn).Assembly.CodeBase).LocalPath);
            standIn = Process.Start(new ProcessStartInfo("ip", "netns exec " + sensor + " mono " + Path.Combine(bin, "SensorStandIn.exe") + " 192.168.77.2 5092") { UseShellExecute = false, RedirectStandardOutput = true });
            Assert.Equal("5092", standIn.StandardOutput.ReadLine());

            // Start-up window's "Find sensors", its progress window closed, the listed sensor's
            // Configure IP, an invalid address (its message in a new window, laid out with its close
            // button) then a valid one applied in the IP window, and the discovery pane's Search again.
            File.WriteAllText(script,
                "using System.Reflection; using System.Windows.Forms; using LayoutEFbis;\n" +
                "Environment.CurrentDirectory = \"" + bin + "\";\n" +
                "var form = new Form1();\n" +
                "form.Show();\n" +
                "Func<object, string, object> get = (o, n) => o.GetType().GetField(n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);\n" +
                "var pane = get(form, \"discoveryPanel\");\n" +
                "var grid = (DataGridView)get(pane, \"dataGridView1\");\n" +
                "var worker = (System.ComponentModel.BackgroundWorker)get(form, \"discoveryWorker\");\n" +
                "Func<string> message = () => ((WorkerWindowVariableDim)get(form, \"workerWindow\")).Message;\n" +
                "Action<Func<bool>> pump = done => { for (var end = DateTime.Now.AddSeconds(30); !done() && DateTime.Now < end; System.Threading.Thread.Sleep(10)) Application.DoEvents(); };\n" +
                "Action<string> rows = s => { pump(() => !worker.IsBusy && grid.Rows.Count > 0); foreach (DataGridViewRow r in grid.Rows) Console.WriteLine(s + \" \" + r.Tag); };\n" +
                "((Button)get(get(form, \"startup\"), \"okButton\")).PerformClick();\n" +
                "rows(\"FOUND\");\n" +
                "((Button)get(get(form, \"workerWindow\"), \"closeButton\")).PerformClick();\n" +
                "((Button)get(pane, \"configureButton\")).PerformClick();\n" +
                "var window = (IPWorkerWindow)get(form, \"ipWorkerWindow\");\n" +
                "Console.WriteLine(\"WINDOW \" + window.Visible + \" \" + window.SensorName + \" \" + window.CURRENT_IP + \" \" + window.CURRENT_MASK);\n" +
                "window.IP = \"192.168.77.255\";\n" +
                "((Button)get(window, \"applyButton\")).PerformClick();\n" +
                "var shown = (WorkerWindowVariableDim)get(form, \"workerWindow\");\n" +
                "Console.WriteLine(\"REFUSED \" + worker.IsBusy + \" \" + message() + \" \" + shown.ClientRectangle.Contains(((Control)get(shown, \"closeButton\")).Bounds));\n" +
                "window.IP = \"192.168.77.9\"; window.Mask = \"255.255.0.0\"; window.SensorName = \"Cell2\";\n" +
                "((Button)get(window, \"applyButton\")).PerformClick();\n" +
                "pump(() => window.IsDisposed);\n" +
                "Console.WriteLine(\"APPLIED \" + message());\n" +
                "((Button)get(pane, \"searchButton\")).PerformClick();\n" +
                "rows(\"AGAIN\");\n" +
                "Environment.Exit(0);\n");
            Run("ip", "netns exec " + program + " env MONO_PATH=" + bin + " csharp -r:" + Path.Combine(bin, "ICSharpCode.SharpZipLib.dll") + " -r:" + Path.Combine(bin, "LayoutEFbis.exe") + " -r:" + Path.Combine(bin, "PelraLor.dll") + " -r:System.Windows.Forms.dll " + script, out output);

            Assert.Contains("FOUND SVSDISCOVERREPLY&02:00:00:00:00:01&192.168.77.2&StandIn&255.0.0.0&TRUE\n", output);
            Assert.Contains("WINDOW True StandIn 192.168.77.1 255.255.255.0\n", output);
            Assert.Contains("REFUSED False 192.168.77.255 is not valid. True\n", output);
            Assert.Contains("APPLIED Network settings changed.\n", output);
            Assert.Contains("AGAIN SVSDISCOVERREPLY&02:00:00:00:00:01&192.168.77.9&Cell2&255.255.0.0&", output);
        }
        finally
        {
            if (standIn != null && !standIn.HasExited)
            {
                standIn.Kill();
            }

            Run("ip", "netns del " + program, out output);
            Run("ip", "netns del " + sensor, out output);
            File.Delete(script);
        }
    }
}
