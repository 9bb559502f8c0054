/*
 * Tests SVSInspection, the job that holds sensor settings, a pool of tools and the outputs wired
 * to them. A small job with two chained OR gates and one tool-driven output is saved to the sensor
 * byte stream or to XML, then loaded into a new inspection. The copy is compared both as XML text
 * and by the identity of the wired inputs. Other tests convert the job to older layout versions,
 * feed it hand-built result streams and watch the events it raises. The last ones pin the firmware
 * and version strings that the Versions and InspVersion helpers parse.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using InspManagerDLL;
using VisionToolLibrary5;
using WPFResourceLibrary.Shared;
using Xunit;

public class InspectionTests
{
    // A job as the main window makes it: settings, two OR gates, the second on the first, and an
    // output on the second.
    private static SVSInspection NewJob(string version)
    {
        // The version given here is the layout the job is built for; the tests pass the same
        // string again when writing the stream.
        SVSInspection insp = new SVSInspection(version);
        insp.InspectionName = "Job";
        insp.ModelType = 2;
        insp.InspectionCmosParams = new InspCmosParams("QVGA", 1500, 30);
        insp.InspectionTriggerParams = new InspTriggerParams("SOFTWARE", "FALLING", 25, 2);
        insp.InspectionIlluminatorParams = new InspIllParams("PWR", "NORMAL");
        insp.ImageSavingMode.Mode = IMG_SAVING_MODES.S_PART_PASS;
        insp.NoReadString = "NONE READ";

        foreach (string name in new[] { "Or1", "Or2" })
        {
            LogicalTool or = (LogicalTool)SVSToolFactory.CreateSVSTool("OR");
            or.ToolName = name;
            // AllowedInputs is the job's own pool, assigned after AddTool, so gates and outputs
            // resolve names against the tools actually in the job.
            insp.AddTool((SVSInspectionElement)or);
            or.AllowedInputs = insp.InspectionToolsPool;
        }
        // The second gate takes the first as input, so loading must restore a chain and not just
        // two loose tools.
        Assert.True(((LogicalTool)insp.GetToolAt(1)).AddInput("Or1"));

        InspOutputParams output = insp.InspectionOutputParams[0];
        output.Mode = OUTPUT_MODES.TOOL;
        output.Duration = 40;
        // Output 0 in TOOL mode is driven by a tool, which it finds through the same pool.
        output.AllowedInputs = insp.InspectionToolsPool;
        Assert.True(output.AddInput("Or2"));
        return insp;
    }

    /// <summary>
    /// XML equality covers settings and names. The identity checks add that inputs point at the
    /// loaded job's own tool objects, not at copies or at the original job's tools.
    /// </summary>
    private static void AssertSameJob(SVSInspection expected, SVSInspection actual)
    {
        Assert.Equal(expected.GetSVSInspectionAsXmlDocument().OuterXml, actual.GetSVSInspectionAsXmlDocument().OuterXml);
        LogicalTool or1 = (LogicalTool)actual.GetToolAt(0), or2 = (LogicalTool)actual.GetToolAt(1);
        Assert.Equal(new object[] { or1 }, or2.Inputs.ToArray());
        Assert.Equal(new object[] { or2 }, actual.InspectionOutputParams[0].Inputs.ToArray());
    }

    [Theory]
    [InlineData("2.2")]
    [InlineData("4.0")]
    public void JobGoesThroughTheSensorStreamAndTheCrcGuardsIt(string version)
    {
        SVSInspection job = NewJob(version);
        byte[] stream = job.GetSVSInspectionAsStream(version);

        SVSInspection loaded = new SVSInspection();
        // A locator is placed in the target before loading; HasLocator being false afterwards
        // shows the load replaces the tool pool instead of adding to it.
        loaded.AddTool(SVSToolFactory.CreateSVSTool(ToolType.POSITIONLOCATOR));
        loaded.LoadSVSInspectionFromStream(stream);
        Assert.False(loaded.HasLocator);
        // The loaded job reports the version the stream was written in.
        Assert.Equal(version, loaded.InspectionVersion.ToString());
        Assert.Equal(1500u, loaded.InspectionCmosParams.ExposureTime);
        Assert.Equal(IMG_SAVING_MODES.S_PART_PASS, loaded.ImageSavingMode.Mode);
        AssertSameJob(job, loaded);

        // Flipping one bit inside the stream must make the load throw with a message naming crc32.
        stream[20] ^= 1;
        Exception e = Assert.ThrowsAny<Exception>(() => new SVSInspection().LoadSVSInspectionFromStream(stream));
        Assert.Contains("crc32", e.Message);
    }

    [Fact]
    public void NewJobKeepsItsDefaultsInTheOldestLayout()
    {
        SVSInspection job = new SVSInspection("1.2");
        // Power mode is set on purpose so the load shows it does not survive the 1.2 layout.
        job.InspectionIlluminatorParams.IntIllMode = InspManagerDLL.ParamsTable.GetByte("PWR");
        SVSInspection loaded = new SVSInspection();
        loaded.LoadSVSInspectionFromStream(job.GetSVSInspectionAsStream("1.2"));
        Assert.Equal(job.GetSVSInspectionAsXmlDocument().OuterXml, loaded.GetSVSInspectionAsXmlDocument().OuterXml);
        // The exposure was never set, so the 3000 read back is the value a new 1.2 job starts
        // with.
        Assert.Equal(3000u, loaded.InspectionCmosParams.ExposureTime);
        // Power mode came with 2.1: older streams carry the internal illuminator as normal.
        Assert.Equal("NORMAL", InspManagerDLL.ParamsTable.GetIllModeAsString(loaded.InspectionIlluminatorParams.IntIllMode));
    }

    [Fact]
    public void JobGoesThroughXml()
    {
        SVSInspection job = NewJob("4.0");
        XmlDocument doc = new XmlDocument();
        // The XML is printed and parsed into a separate document, so the load cannot share nodes
        // with the job that wrote them.
        doc.LoadXml(job.GetSVSInspectionAsXmlDocument().OuterXml);

        SVSInspection loaded = new SVSInspection();
        loaded.LoadSVSInspectionFromXmlDocument(doc);
        Assert.Equal("NONE READ", loaded.NoReadString);
        Assert.Equal(IMG_SAVING_MODES.S_PART_PASS, loaded.ImageSavingMode.Mode);
        AssertSameJob(job, loaded);
    }

    [Fact]
    public void ConversionFitsTheJobToAnOlderVersion()
    {
        SVSInspection job = NewJob("4.0");
        // Conversion changes the job itself; the stream is then written in the target layout and
        // read back.
        job.ConvertVersion("2.1");
        SVSInspection loaded = new SVSInspection();
        loaded.LoadSVSInspectionFromStream(job.GetSVSInspectionAsStream("2.1"));
        Assert.Equal("2.1", loaded.InspectionVersion.ToString());
        // The software trigger set in NewJob does not come back under 2.1: the converted job
        // reports continuous mode.
        Assert.Equal("CONTINUOUS", InspManagerDLL.ParamsTable.GetTriggerModeAsString(loaded.InspectionTriggerParams.TriggerMode));
        Assert.Equal(IMG_SAVING_MODES.S_PART_PASS, loaded.ImageSavingMode.Mode);
        // Both gates survive at 2.1, the first version with logical tools.
        Assert.Equal(2, loaded.InspectionToolsPool.Count);

        // Logical tools came with 2.1: below it the gates go, and the output they drove falls back.
        job.ConvertVersion("2.0");
        Assert.Empty(job.InspectionToolsPool);
        Assert.Equal(OUTPUT_MODES.EXECUTION_STATUS, job.InspectionOutputParams[0].Mode);
        Assert.Empty(job.InspectionOutputParams[0].Inputs);
    }

    [Fact]
    public void ConversionTo22KeepsBrightnessAndContrastToolsAndTheGateOverThem()
    {
        // Starting from 3.0, two image tools are added and fed into the first gate, giving four
        // tools in all.
        SVSInspection job = NewJob("3.0");
        LogicalTool or1 = (LogicalTool)job.GetToolAt(0);
        foreach (ToolType type in new[] { ToolType.Brightness, ToolType.Contrast })
        {
            Tool tool = (Tool)SVSToolFactory.CreateSVSTool(type);
            tool.ToolName = type.ToString();
            tool.ToolRoi = SVSToolFactory.CreateToolRoi(tool, true);
            job.AddTool((SVSInspectionElement)tool);
            Assert.True(or1.AddInput(tool.ToolName));
        }

        // Converting to 2.2 must keep all four tools and both of the gate's new inputs, and the
        // 2.2 stream must carry them all back.
        job.ConvertVersion("2.2");
        Assert.Equal(4, job.InspectionToolsPool.Count);
        Assert.Equal(2, or1.Inputs.Count);
        SVSInspection loaded = new SVSInspection();
        loaded.LoadSVSInspectionFromStream(job.GetSVSInspectionAsStream("2.2"));
        Assert.Equal(4, loaded.InspectionToolsPool.Count);
    }

    [Fact]
    public void RunResultsReachTheirToolsAndCounters()
    {
        SVSInspection job = NewJob("3.0");
        LogicalTool or = (LogicalTool)job.GetToolAt(0);
        List<int> events = new List<int>();
        // Every event type the job raises is logged in order for the check at the end.
        job.InspectionEvent += (sender, e) => events.Add(e._eventType);

        // Full result: a record of a tool not in the job, which is skipped, then the first OR's.
        byte[] s = new byte[128];
        // Writing starts at offset 4; the first four bytes are left as zero.
        int o = 4;
        s[o++] = 1; s[o++] = 0; s[o++] = 0; s[o++] = 0;
        ByteStreamUtilities.WriteInt32LI(0, ref s, ref o);
        s[o++] = 2;
        // Each record begins with a 4-byte length that is not known until the record is written.
        // Its start is remembered so the length can be written there afterwards.
        int start = o;
        o += 4; s[o++] = 0;
        ByteStreamUtilities.WriteString("Ghost", ref s, ref o, "3.0");
        o += 7;
        // The length counts from the record's first byte, length field included, to its end.
        int len = o - start;
        // Writing through start moves it, which does no harm because start is reset on the next
        // line.
        ByteStreamUtilities.WriteInt32LI(len, ref s, ref start);
        start = o;
        o += 4; s[o++] = 21;
        ByteStreamUtilities.WriteString("Or1", ref s, ref o, "3.0");
        o++;
        ByteStreamUtilities.WriteInt32LI(0, ref s, ref o);
        len = o - start;
        ByteStreamUtilities.WriteInt32LI(len, ref s, ref start);
        // The "Ghost" record names no tool in the job and must be skipped by its length alone so
        // the reader reaches the Or1 record. That record sets the gate's result to 0, and the
        // output's Result then reads true.
        job.LoadInspectionResultFromStream(s);
        Assert.Equal(0, or.IntResult);
        Assert.True(job.InspectionOutputParams[0].Result);

        // Fast result, read by both forms: name, outputs, result, times, the OR, then the counters.
        s = new byte[128];
        o = 4;
        ByteStreamUtilities.WriteString("Job", ref s, ref o, "3.0");
        o += 4;
        ByteStreamUtilities.WriteInt32LI(1, ref s, ref o);
        // The three doubles are times whose sum is expected as TotalTime: 1.5 + 2.5 + 0.5 = 4.5.
        ByteStreamUtilities.WriteDoubleLI(1.5, ref s, ref o);
        ByteStreamUtilities.WriteDoubleLI(2.5, ref s, ref o);
        ByteStreamUtilities.WriteDoubleLI(0.5, ref s, ref o);
        s[o++] = 1;
        s[o++] = 21;
        ByteStreamUtilities.WriteString("Or1", ref s, ref o, "3.0");
        ByteStreamUtilities.WriteInt32LI(1, ref s, ref o);
        // These 20 bytes are left as zero; the three counters follow.
        o += 8 + 12;
        ByteStreamUtilities.WriteInt32LI(10, ref s, ref o);
        ByteStreamUtilities.WriteInt32LI(9, ref s, ref o);
        ByteStreamUtilities.WriteInt32LI(1, ref s, ref o);
        job.LoadFastInspectionResultFromStream(s);
        // Reading the same bytes with and without the version must give the same values, as the
        // assertions after both calls show.
        job.LoadFastInspectionResultFromStream(s, "3.0");
        Assert.Equal(1, or.IntResult);
        Assert.Equal(4.5, job.TotalTime);
        Assert.Equal(new[] { 10, 9, 1 }, new[] { job.CurPartCounter, job.CurPartPassCounter, job.CurPartFailCounter });

        // The outputs panel refreshes its PreRunMode flag on 11 and skips the fast results (6).
        job.PreRunMode = 0;
        // ResultsMsg comes from the full result, one event 6 from each fast load, and 11 from
        // setting PreRunMode.
        Assert.Equal(new[] { InspectionChanged.ResultsMsg, 6, 6, 11 }, events.ToArray());
    }

    [Fact]
    public void LabelsComeFromTheInspectionResources()
    {
        SVSInspection job = NewJob("3.0");
        CultureInfo culture = CultureInfo.InvariantCulture;
        // With the invariant culture the labels come from the default resources, so their English
        // text can be compared.
        Assert.Equal("Resolution: QVGA", job.InspectionCmosParams.ToStringArray(culture)[0]);
        Assert.Equal("Mode SOFTWARE", job.InspectionTriggerParams.ToStringArray(culture)[0]);
        Assert.Equal("Grab time", job.Statistics(culture)[0]);
        // A 2.2 stream version maps to the advanced object model.
        Assert.Equal("OBJ_ADVANCED", Versions.GetModelTypeFromBsVersion("2.2", culture));
    }

    [Theory]
    [InlineData("ST2.4.0.1", "4.0", "", 1)]
    [InlineData("0.0.5b", "2.1", "OBJ_BASIC", 0)]
    [InlineData("624010001B", "0.0.1B", "SVS1", 1)]
    [InlineData("garbage", "", "", 1)]
    public void FirmwareNamesItsStreamVersionModelAndLayout(string fw, string bs, string model, int layout)
    {
        // Each firmware string gives its stream version, model and layout; a string in no known
        // form gives an empty version and layout 1.
        Assert.Equal(bs, Versions.GetBytestreamVersionFromFwVersion(fw));
        Assert.Equal(model, Versions.GetModelTypeFromFwVersion(fw));
        Assert.Equal(layout, Versions.GetLayoutTypeFromFwVersion(fw));
    }

    [Theory]
    [InlineData("ST2.4.0.2", "ST2.4.0.1", Codes.STD_FW_UPDATE)]
    [InlineData("0.0.5B", "ST2.2.1.3", Codes.OLD_FW_UPDATE)]
    [InlineData("ST2.3.0.0.BRIDGE", "ST2.2.1.3", Codes.NEW_FW_UPDATE)]
    [InlineData("ST2.2.1.3", "0.0.5B", Codes.RESCUE_FW_UPDATE)]
    [InlineData("SV2.4.0.1", "ST2.4.0.1", Codes.SPEC_FW_UPDATE)]
    [InlineData("ST2.4.0.1", "0.0.5B", (Codes)(-1))]
    public void FirmwareUpdateRoutineFollowsBothVersions(string newFw, string curFw, Codes routine)
    {
        // The routine depends on both the new and the current firmware. The last case, a new ST
        // build over a current one in the older form, has no routine and yields -1.
        Assert.Equal((int)routine, Versions.CalculateFirmwareUpdateRoutine(newFw, curFw));
    }

    [Fact]
    public void VersionsCompareByNumberAndUnknownOnesAreRefused()
    {
        // Parts are compared as numbers, so 2.10 is newer than 2.9 although it sorts lower as
        // text.
        Assert.Equal(1, InspVersion.CompareVersions("2.10", "2.9"));
        Assert.Equal(-1, InspVersion.CompareVersions("3.0", "4.0"));
        // A version taken from an unreadable firmware string cannot be compared and throws
        // FormatException.
        Assert.ThrowsAny<FormatException>(() => InspVersion.CompareVersions(Versions.GetBytestreamVersion("garbage"), "3.0"));
        // 2.3 is not among the known layouts, so building a job for it throws.
        Assert.Contains("UNKNOWN VERSION", Assert.ThrowsAny<Exception>(() => new SVSInspection("2.3")).Message);
    }
}
