/*
 * Checks that inspection elements survive being written and read back, in the packed byte stream
 * and in XML, under format versions "2.1" and "3.0", and that the lookup table and stream helpers
 * they rely on map values both ways. Each round trip builds a tool through the factory, writes it,
 * and reads it into a fresh tool of the same type. The result is compared with the source or with
 * a second write. The stream buffer is sized from GetToolDim for the same version, so writing must
 * fill it exactly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using InspManagerDLL;
using VisionToolLibrary5;
using WPFResourceLibrary.Shared;
using Xunit;
using ParamsTable = InspManagerDLL.ParamsTable;

public class InspManagerToolsTests
{
    public static IEnumerable<object[]> LogicalTypes()
    {
        foreach (ToolType t in new[] { ToolType.AND, ToolType.OR, ToolType.XOR, ToolType.NAND, ToolType.NOR,
                                       ToolType.XNOR, ToolType.NOT, ToolType.MAJORITY })
            yield return new object[] { t };
    }

    /// <summary>
    /// The factory returns the base element type, so this cast assumes every type passed here
    /// yields a LogicalTool; the pool is the set its inputs are named from.
    /// </summary>
    private static LogicalTool NewElement(ToolType type, ArrayList pool)
    {
        LogicalTool tool = (LogicalTool)SVSToolFactory.CreateSVSTool(type);
        tool.AllowedInputs = pool;
        return tool;
    }

    /// <summary>
    /// Sorting makes two gates compare equal whatever order their inputs were added in; for the
    /// gate below, added as C then A, this yields "A,C".
    /// </summary>
    private static string InputNames(LogicalTool tool)
    {
        List<string> names = new List<string>();
        foreach (LogicalTool t in tool.Inputs)
            names.Add(t.ToolName);
        names.Sort();
        return string.Join(",", names);
    }

    [Theory]
    [MemberData(nameof(LogicalTypes))]
    public void LogicalElementRoundTripsThroughStreamAndXml(ToolType type)
    {
        foreach (string version in new[] { "2.1", "3.0" })
        {
            ArrayList pool = new ArrayList();
            foreach (string name in new[] { "A", "B", "C" })
            {
                LogicalTool input = (LogicalTool)SVSToolFactory.CreateSVSTool(ToolType.OR);
                input.ToolName = name;
                pool.Add(input);
            }
            LogicalTool tool = NewElement(type, pool);
            tool.ToolName = "Gate";
            tool.AddInput("C");
            tool.AddInput("A");
            tool.TopLeftX = 120;
            tool.TopLeftY = 45;
            tool.GetResults = false;
            tool.SetAdjustableFlag("Name_Adjustable", true);
            SVSInspectionElement element = (SVSInspectionElement)tool;

            // GetToolDim gives the byte count for this version, and the offset reaching
            // stream.Length shows the writer used all of it and no more.
            byte[] stream = new byte[element.GetToolDim(version)];
            int offset = 0;
            Assert.True(element.GetParamsAsStream(ref stream, ref offset, version));
            Assert.Equal(stream.Length, offset);
            // The reader starts from a gate with an empty pool and must advance its offset by the
            // same count the writer did, so any field written but not read, or the reverse, fails
            // here.
            LogicalTool fromStream = NewElement(type, new ArrayList());
            int readOffset = 0;
            Assert.True(((SVSInspectionElement)fromStream).SetParamsFromStream(ref stream, ref readOffset, version));
            Assert.Equal(offset, readOffset);

            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement("tool");
            Assert.True(element.GetParamsAsXmlNode(ref doc, ref node, version));
            LogicalTool fromXml = NewElement(type, new ArrayList());
            Assert.True(((SVSInspectionElement)fromXml).SetParamsFromXmlNode(ref node, version));

            foreach (LogicalTool back in new[] { fromStream, fromXml })
            {
                // Both read gates were built with an empty pool, so the pool is handed back before
                // their inputs are compared by name.
                back.AllowedInputs = pool;
                Assert.Equal("Gate", back.ToolName);
                Assert.Equal(InputNames(tool), InputNames(back));
                Assert.Equal(120.0, back.TopLeftX);
                Assert.Equal(45.0, back.TopLeftY);
                // GetResults was set false, yet after a "2.1" round trip the gate reports true and
                // after "3.0" false; the adjustable name flag likewise comes back only under
                // "3.0", so the newer format alone carries these two fields.
                Assert.Equal(version == "2.1", back.GetResults);
                Assert.Equal(version != "2.1", back.GetAdjustableFlag("Name_Adjustable"));
            }
        }
        // The second line of the text dump names the type through the same table ParamsTable uses.
        Assert.Equal("Tool type: " + ParamsTable.GetToolTypeAsString(type),
                     ((SVSInspectionElement)NewElement(type, new ArrayList())).ToStringArray(CultureInfo.InvariantCulture)[1]);
    }

    [Theory]
    [InlineData(ToolType.Brightness)]
    [InlineData(ToolType.Contrast)]
    [InlineData(ToolType.PatternMatchContour)]
    [InlineData(ToolType.Calibre)]
    [InlineData(ToolType.DataMatrix)]
    [InlineData(ToolType.Barcode)]
    [InlineData(ToolType.Edge)]
    [InlineData(ToolType.Caliper)]
    [InlineData(ToolType.TemplateMatching)]
    [InlineData(ToolType.SVEPatternMatch)]
    public void ImageToolElementRoundTripsThroughStreamAndXml(ToolType type)
    {
        // The stream check is stricter than for gates: the element read back is written again and
        // must give the same bytes, and the XML read back must serialise to the same markup.
        foreach (string version in new[] { "2.1", "3.0" })
        {
            SVSInspectionElement element = SVSToolFactory.CreateSVSTool(type);
            Tool tool = (Tool)element;
            tool.ToolName = "T1";
            // Every image tool gets a region at 100,80 of 60 by 40; only SVEPatternMatch also gets
            // an external region, and only Brightness gets an adjustable flag, which is checked
            // after the stream read.
            tool.ToolRoi = SVSToolFactory.CreateToolRoi(tool, true);
            tool.ToolRoi.RifLocation = new Point(100, 80);
            tool.ToolRoi.RifSize = new Size(60, 40);
            if (type == ToolType.SVEPatternMatch)
                tool.ExternalToolRoi = new ROI(false) { RifLocation = new Point(50, 40), RifSize = new Size(200, 150) };
            if (type == ToolType.Brightness)
                tool.SetAdjustableFlag("MaxValue_Adjustable", true);

            byte[] stream = new byte[element.GetToolDim(version)];
            int offset = 0;
            Assert.True(element.GetParamsAsStream(ref stream, ref offset, version));
            SVSInspectionElement fromStream = SVSToolFactory.CreateSVSTool(type);
            int readOffset = 0;
            Assert.True(fromStream.SetParamsFromStream(ref stream, ref readOffset, version));
            Assert.Equal(offset, readOffset);
            if (type == ToolType.Brightness)
                Assert.True(((Tool)fromStream).GetAdjustableFlag("MaxValue_Adjustable"));
            byte[] again = new byte[stream.Length];
            int againOffset = 0;
            Assert.True(fromStream.GetParamsAsStream(ref again, ref againOffset, version));
            // Only the written length of each buffer is turned into hex text, so a mismatch shows
            // the differing bytes.
            Assert.Equal(BitConverter.ToString(stream, 0, offset), BitConverter.ToString(again, 0, againOffset));

            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement("tool");
            Assert.True(element.GetParamsAsXmlNode(ref doc, ref node, version));
            SVSInspectionElement fromXml = SVSToolFactory.CreateSVSTool(type);
            Assert.True(fromXml.SetParamsFromXmlNode(ref node, version));
            XmlElement nodeAgain = doc.CreateElement("tool");
            Assert.True(fromXml.GetParamsAsXmlNode(ref doc, ref nodeAgain, version));
            Assert.Equal(node.OuterXml, nodeAgain.OuterXml);
        }
    }

    [Fact]
    public void ParamsTableMapsNamesAndCodesBothWays()
    {
        // Names are matched without regard to case ("qvga" gives 1), and a code read back gives
        // the upper-case name ("QVGA").
        Assert.Equal(1, ParamsTable.GetByte("qvga"));
        Assert.Equal("QVGA", ParamsTable.GetResolutionString(1));
        Assert.Equal(2, ParamsTable.GetByte("PWR"));
        Assert.Equal("PWR", ParamsTable.GetIllModeAsString(2));
        Assert.Equal("SOFTWARE", ParamsTable.GetTriggerModeAsString(ParamsTable.GetByte("software")));
        Assert.Equal("ODD", ParamsTable.GetParityAsString(ParamsTable.GetByte("ODD")));
        Assert.Equal("PRO", ParamsTable.GetModelType(ParamsTable.GetByte("PRO")));
        Assert.Equal("OBJ_ADVANCED", ParamsTable.GetModelType(1, CultureInfo.InvariantCulture));

        Assert.Equal(ToolType.POSITIONLOCATOR, ParamsTable.GetToolTypeFromString("positionlocator"));
        // TemplateMatching is reported under the name POSITIONLOCATOR, the same name that
        // positionlocator parses to above.
        Assert.Equal("POSITIONLOCATOR", ParamsTable.GetToolTypeAsString(ToolType.TemplateMatching));
        Assert.Equal("OCV", ParamsTable.GetToolTypeAsString(ParamsTable.GetToolTypeFromString("OCV")));
        // An unknown tool name gives -1 cast to ToolType and NONE gives an empty string, but an
        // unknown byte name throws NullReferenceException instead of returning a code.
        Assert.Equal(-1, (int)ParamsTable.GetToolTypeFromString("NO SUCH TOOL"));
        Assert.Equal("", ParamsTable.GetToolTypeAsString(ToolType.NONE));
        Assert.Throws<NullReferenceException>(() => ParamsTable.GetByte("NO SUCH NAME"));
        Assert.Equal("XNOR", ParamsTable.GetOutputLogicAsString(ParamsTable.GetByte("xnor")));
        // VisionToolLibrary5 has its own ParamsTable, separate from the aliased InspManagerDLL
        // one; there the BLOBLOCATOR type name maps to byte 11.
        Assert.Equal(11, VisionToolLibrary5.ParamsTable.GetByte(VisionToolLibrary5.ParamsTable.GetToolTypeAsString((int)ToolType.BLOBLOCATOR)));
    }

    [Fact]
    public void ByteStreamWritesAndReadsIntsStringsAndTaggedValues()
    {
        byte[] stream = new byte[64];
        int offset = 0;
        // WriteInt32LI stores the most significant byte first, so 0x12345678 lands as 12 34 56 78
        // at offsets 0 to 3.
        Assert.True(ByteStreamUtilities.WriteInt32LI(0x12345678, ref stream, ref offset));
        Assert.Equal(new byte[] { 0x12, 0x34, 0x56, 0x78 }, new[] { stream[0], stream[1], stream[2], stream[3] });
        // Strings are written in a version-dependent form: the first, with a non-ASCII character,
        // in the "2.1" form and the second in the "2.0" form. The double and bool that follow
        // carry a type tag.
        Assert.True(ByteStreamUtilities.WriteString("é1", ref stream, ref offset, "2.1"));
        Assert.True(ByteStreamUtilities.WriteString("ab", ref stream, ref offset, "2.0"));
        Assert.True(ByteStreamUtilities.BSWrite(-2.5, ref stream, ref offset));
        Assert.True(ByteStreamUtilities.BSWrite(true, ref stream, ref offset));
        // An int needs 4 bytes, but only 2 remain from offset 62 of the 64-byte buffer, so the
        // write returns false.
        int end = 62;
        Assert.False(ByteStreamUtilities.WriteInt32LI(1, ref stream, ref end));

        offset = 0;
        int i;
        string utf8, ascii;
        double d;
        bool b;
        // Reads replay the writes in order; ReadString with no version argument reads back the
        // "2.1"-form string intact.
        Assert.True(ByteStreamUtilities.ReadInt32LI(out i, ref stream, ref offset));
        Assert.True(ByteStreamUtilities.ReadString(out utf8, ref stream, ref offset));
        Assert.True(ByteStreamUtilities.ReadString(out ascii, ref stream, ref offset, "2.0"));
        int doubleAt = offset;
        Assert.True(ByteStreamUtilities.BSRead(out d, ref stream, ref offset));
        Assert.True(ByteStreamUtilities.BSRead(out b, ref stream, ref offset));
        Assert.Equal(0x12345678, i);
        Assert.Equal("é1", utf8);
        Assert.Equal("ab", ascii);
        Assert.Equal(-2.5, d);
        Assert.True(b);

        // A value whose tag is not the type asked for is not read.
        offset = doubleAt;
        Assert.False(ByteStreamUtilities.BSRead(out i, ref stream, ref offset));
        // Offset 4 is where the "2.1"-form string starts, just past the int; reading it in the
        // "2.0" form returns false.
        offset = 4;
        Assert.False(ByteStreamUtilities.ReadString(out ascii, ref stream, ref offset, "2.0"));
    }

    [Theory]
    [InlineData("1.2")]
    [InlineData("2.1")]
    [InlineData("2.2")]
    [InlineData("3.0")]
    public void EdgeCountWithAFractionalDistanceIsSavedAndOpenedAgain(string version)
    {
        // The Calibre type yields an SVSEdgeCount, and this XML round trip runs under four
        // versions, including older ones than the other tests use.
        SVSEdgeCount tool = (SVSEdgeCount)SVSToolFactory.CreateSVSTool(ToolType.Calibre);
        tool.ToolName = "T1";
        tool.ToolRoi = SVSToolFactory.CreateToolRoi(tool, true);
        // 12.5 and 30.25 have exact binary values, so exact equality after reading shows the
        // fraction is kept in every version tested.
        tool.DIST_MIN = 12.5;
        tool.DIST_MAX = 30.25;

        XmlDocument doc = new XmlDocument();
        XmlElement node = doc.CreateElement("tool");
        Assert.True(((SVSInspectionElement)tool).GetParamsAsXmlNode(ref doc, ref node, version));
        SVSEdgeCount fromXml = (SVSEdgeCount)SVSToolFactory.CreateSVSTool(ToolType.Calibre);
        Assert.True(((SVSInspectionElement)fromXml).SetParamsFromXmlNode(ref node, version));
        Assert.Equal(12.5, fromXml.DIST_MIN);
        Assert.Equal(30.25, fromXml.DIST_MAX);
    }
}
