/*
 * Moves the code-reading tool's settings and results between the object, a binary byte stream and
 * XML for a range of format versions, and turns its state into localized display lines. The
 * parameter entry points compare the version string with InspVersion.CompareVersions and hand off
 * to a per-version reader or writer, so each version's layout is produced and consumed by a
 * matched pair of methods. The result readers reject a block whose tool name differs from
 * ToolName, so the name has to be in place, for instance from SetParamsFromStream or
 * SetParamsFromXmlNode, before results are read. Bit tables built in the constructor link the
 * result-parameter names in ParamsList to the included-params mask that the stream and XML formats
 * carry.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Text;
using System.Xml;
using WPFResourceLibrary;

using VisionToolLibrary5;
using VisionToolLibrary5.Utils;
using SVSToolException = InspManagerDLL.SYMENIAToolException;

namespace InspManagerDLL
{
    /// <summary>
    /// A DataMatrixTool that also implements SVSInspectionElement. The tool state it moves around
    /// (ROI, modes, expected strings, decoded results, counters, ParamsList) lives in inherited
    /// members. This class adds the stream, XML and display formats, the two bit tables and the
    /// locator result fields.
    /// </summary>
    internal class SVSDataMatrixTool : DataMatrixTool, SVSInspectionElement
    {
        #region private constant

        /// <summary>
        /// Element names and param name values used both by the XML writers and by
        /// SetParamsFromXmlNode and the LoadXmlInputParams methods. Files already saved depend on
        /// this exact text, so changing a value here stops older files from loading that entry.
        /// </summary>
        private const string NameNodeName = "name";
        private const string TypeNodeName = "type";
        private const string ParamsNodeName = "params";
        private const string RoiNodeName = "roi";
        private const string XRoiNodeName = "x";
        private const string YRoiNodeName = "y";
        private const string WRoiNodeName = "width";
        private const string HRoiNodeName = "height";
        private const string ShapeRoiNodeName = "shape";
        private const string AlphaRoiNodeName = "alpha";
        private const string InputParamNodeName = "param";
        /// <summary>
        /// Same text as NameNodeName. GetElementsByTagName searches all descendants, so the
        /// tool-level name lookup in SetParamsFromXmlNode relies on the tool's own name element
        /// coming before any param's name element in document order.
        /// </summary>
        private const string InputParamNameNodeName = "name";
        private const string InputParamValueNodeName = "value";
        private const string InputParamAdjustableNodeName = "adjustable";
        /// <summary>
        /// These constants are the values held in each param's name child, not element names. The
        /// loaders compare them with string.Equals, which is ordinal and case-sensitive, so
        /// "Reversed_Logic" would be logged as unknown instead of being applied.
        /// </summary>
        private const string ReversedNodeNameInnerText = "reversed_logic";
        private const string CheckTypeNodeNameInnerText = "check_type";
        private const string ExpectedStringNodeNameInnerText = "expected_string";
        private const string ExpectedMinNodeNameInnerText = "expected_min";
        private const string ExpectedMaxNodeNameInnerText = "expected_max";
        private const string CellColorNodeNameInnerText = "cell_color";
        private const string MirrorModeNodeNameInnerText = "mirror_mode";
        private const string SpeedModeNodeNameInnerText = "speed_mode";
        private const string LabelModeNodeNameInnerText = "label_mode";
        private const string ExpectedQualityNodeNameInnerText = "expected_quality";
        private const string NameAdjustableNodeName = "name_adjustable";
        private const string AutoNodeNameInnerText = "auto";
        private const string ConnectedInputNodeNameInnerText = "input_name";
        private const string ShapeXNodeNameInnertext = "shape_X";
        private const string ShapeYNodeNameInnerText = "shape_Y";
        private const string GetResultsNodeNameInnerText = "get_results";
        /// <summary>
        /// The included_params value is the result-parameter bit mask written as a decimal number:
        /// a byte for version exactly 3.0 and a ushort for later versions.
        /// </summary>
        private const string IncludedParamsNodeNameInnerText = "included_params";
        private const string CodeReaderTypeNodeNameInnerText = "code_reader_type";
        private const string QRModeNodeNameInnerText = "qr_mode";
        private const string AvailableParamNodeNameInnerText = "available_param";
        /// <summary>
        /// The min_char and max_char params, like the other reader settings from code_reader_type
        /// on, are written only for version exactly 5.0.
        /// </summary>
        private const string MinCharCountTypeNodeNameInnerText = "expected_min_char";
        private const string MaxCharCountTypeNodeNameInnerText = "expected_max_char";

        private const int TOOLLENOFFSET = 0;
        private const int TOOLENDIM = 4; // 4 bytes for total length
        private const int TOOLNAMEDIM = 0x100;

        /// <summary>
        /// Maps each result-parameter name used as a key in ParamsList to its bit in the 16-bit
        /// included-params mask used by versions after 3.0. The constructor fills it with a key set
        /// that depends on the code reader type.
        /// </summary>
        protected Dictionary<string, ushort> BitParamsTableShort;
        /// <summary>
        /// The 8-bit counterpart, used only for the version 3.0 mask. Only reader type 0 creates
        /// it, so it stays null for every other reader type and any 3.0 mask operation needs type
        /// 0.
        /// </summary>
        protected Dictionary<string, byte> BitParamsTable;

        #endregion

        #region private member
        // calculate this parameter *** to be updated each time we add an input parameter to the param structure for backward conversion ***
        private int TOOLINPUTPARAMSNUMBER = 18;

        /// <summary>
        /// Locator position and angle taken from the result stream for versions 4.0 and later. Only
        /// the check type 3 layouts of ToStringArray display them.
        /// </summary>
        private int locatorResultX = 0;
        private int locatorResultY = 0;
        private int locatorResultA = 0;

        /// <summary>
        /// GetToolDim overwrites this on every call. The starting value is only what the field
        /// holds before the first call.
        /// </summary>
        private int TOOLDIM = 295;
        #endregion

        #region public constructor

        /// <summary>
        /// Builds the bit tables for the reader type in CODE_READER_TYPE as it stands after the
        /// base constructor. The key sets differ: types 1 and 3 carry resX, resY and resAlpha and
        /// no objNumber, and types 2 and 3 carry QRMode. Any value other than 0 to 3 builds neither
        /// table, which leaves both null.
        /// </summary>
        public SVSDataMatrixTool(int codeReaderType) : base(codeReaderType)
        {
            switch (this.CODE_READER_TYPE)
            {
                // Type 0 is the only case that also fills the byte-wide table. Its eight names
                // take one bit each, from 0x01 to 0x80, so a version 3.0 mask can only be produced
                // or decoded for this type.
                case 0:
                    BitParamsTable = new Dictionary<string, byte>();
                    BitParamsTable.Add("toolName", 0x01);
                    BitParamsTable.Add("logicResult", 0x02);
                    BitParamsTable.Add("ROI_X", 0x04);
                    BitParamsTable.Add("ROI_Y", 0x08);
                    BitParamsTable.Add("ROI_alpha", 0x10);
                    BitParamsTable.Add("objNumber", 0x20);
                    BitParamsTable.Add("resString", 0x40);
                    BitParamsTable.Add("qualityVal", 0x80);

                    // The 16-bit table repeats the eight byte bits and adds qualityDetails
                    // (0x1000) and foundCharCount (0x2000). Bits 0x100 to 0x800 are not assigned
                    // for this type.
                    BitParamsTableShort = new Dictionary<string, ushort>();
                    BitParamsTableShort.Add("toolName", 0x01);
                    BitParamsTableShort.Add("logicResult", 0x02);
                    BitParamsTableShort.Add("ROI_X", 0x04);
                    BitParamsTableShort.Add("ROI_Y", 0x08);
                    BitParamsTableShort.Add("ROI_alpha", 0x10);
                    BitParamsTableShort.Add("objNumber", 0x20);
                    BitParamsTableShort.Add("resString", 0x40);
                    BitParamsTableShort.Add("qualityVal", 0x80);
                    BitParamsTableShort.Add("qualityDetails", 0x1000);
                    BitParamsTableShort.Add("foundCharCount", 0x2000);
                    break;
                case 1:                    
                    BitParamsTableShort = new Dictionary<string, ushort>();
                    BitParamsTableShort.Add("toolName", 0x01);
                    BitParamsTableShort.Add("logicResult", 0x02);
                    BitParamsTableShort.Add("ROI_X", 0x04);
                    BitParamsTableShort.Add("ROI_Y", 0x08);
                    BitParamsTableShort.Add("ROI_alpha", 0x10);
                    BitParamsTableShort.Add("resString", 0x40);
                    BitParamsTableShort.Add("qualityVal", 0x80);
                    BitParamsTableShort.Add("qualityDetails", 0x1000);
                    BitParamsTableShort.Add("foundCharCount", 0x2000);

                    // The result position and angle bits 0x100, 0x200 and 0x400 appear only for
                    // reader types 1 and 3.
                    BitParamsTableShort.Add("resX", 0x100);
                    BitParamsTableShort.Add("resY", 0x200);
                    BitParamsTableShort.Add("resAlpha", 0x400);
                    break;
                case 2:
                    BitParamsTableShort = new Dictionary<string, ushort>();
                    BitParamsTableShort.Add("toolName", 0x01);
                    BitParamsTableShort.Add("logicResult", 0x02);
                    BitParamsTableShort.Add("ROI_X", 0x04);
                    BitParamsTableShort.Add("ROI_Y", 0x08);
                    BitParamsTableShort.Add("ROI_alpha", 0x10);
                    // QRMode at bit 0x800 appears only for reader types 2 and 3.
                    BitParamsTableShort.Add("QRMode", 0x800);
                    BitParamsTableShort.Add("objNumber", 0x20);
                    BitParamsTableShort.Add("resString", 0x40);
                    BitParamsTableShort.Add("qualityVal", 0x80);
                    BitParamsTableShort.Add("qualityDetails", 0x1000);
                    BitParamsTableShort.Add("foundCharCount", 0x2000);
                    break;
                case 3:
                    BitParamsTableShort = new Dictionary<string, ushort>();
                    BitParamsTableShort.Add("toolName", 0x01);
                    BitParamsTableShort.Add("logicResult", 0x02);
                    BitParamsTableShort.Add("ROI_X", 0x04);
                    BitParamsTableShort.Add("ROI_Y", 0x08);
                    BitParamsTableShort.Add("ROI_alpha", 0x10);
                    BitParamsTableShort.Add("QRMode", 0x800);
                    BitParamsTableShort.Add("resString", 0x40);
                    BitParamsTableShort.Add("qualityVal", 0x80);
                    BitParamsTableShort.Add("qualityDetails", 0x1000);
                    BitParamsTableShort.Add("foundCharCount", 0x2000);

                    BitParamsTableShort.Add("resX", 0x100);
                    BitParamsTableShort.Add("resY", 0x200);
                    BitParamsTableShort.Add("resAlpha", 0x400);
                    break;
            }

        }
        #endregion

        #region SVSInspectionElement Members

        /// <summary>
        /// Computes the byte size that the stream writer budgets for this tool under the given
        /// version, stores it in TOOLDIM and returns it. Each branch is a fixed sum of byte counts
        /// plus the encoded length of the variable texts: the name in every version, the expected
        /// strings from 2.1 on, and the connected inputs from 2.2 on.
        /// </summary>
        public int GetToolDim(string version)
        {
            // Versions up to 1.2 and exactly 2.0 count the name in ASCII, one byte per character.
            // From 2.1 on UTF-8 is used, so an accented letter in the name counts two bytes
            // instead of one.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
            {
                // Worked example for 1.2 with the 3-byte name "DM1": 5 + 3 + 4 + 1 + 1 + 1 + 5 + 5
                // + 5 + 5 = 35.
                TOOLDIM = 5 * 1 + Encoding.ASCII.GetBytes(ToolName).Length + 4 + 1 + 1 + 1 + 5 + 5 + 5 + 5;
            }
            else if (InspVersion.CompareVersions(version, "2.0") == 0)
            {
                // 2.0 adds 9 bytes to the 1.2 sum, so the same 3-byte name gives 44.
                TOOLDIM = 5 * 1 + Encoding.ASCII.GetBytes(ToolName).Length + 4 + 1 + 1 + 1 + 5 + 5 + 5 + 5 + 9;
            }
            else if (InspVersion.CompareVersions(version, "2.1") == 0)
            {
                // From 2.1 on the size also depends on the first expected string, so
                // EXPECTED_STRINGS must hold at least one element when this branch runs. A first
                // string "ABC" adds its 3 UTF-8 bytes to the fixed terms.
                TOOLDIM = 5 * 1 + Encoding.UTF8.GetBytes(ToolName).Length + 4 + 1 + 1 + 1 + 5 + 5 + 5 + 5 + 9 + 5 + 3 + 2 + Encoding.UTF8.GetBytes(EXPECTED_STRINGS[0]).Length + 4 + 1 + 5 + 5 + 5 + 5 + 5 + 5 + 5 + 4 + 4;
            }
            else if (InspVersion.CompareVersions(version, "2.2") == 0)
            {
                // 2.2 adds one count byte and one byte per entry of inputs to the 2.1 formula.
                TOOLDIM = 5 * 1 + Encoding.UTF8.GetBytes(ToolName).Length + 4 + 1 + 1 + 1 + 5 + 5 + 5 + 5 + 9 + 5 + 3 + 2 + Encoding.UTF8.GetBytes(EXPECTED_STRINGS[0]).Length + 4 + 1 + 5 + 5 + 5 + 5 + 5 + 5 + 5 + 1 + inputs.Count + 4 + 4;
            }
            else if (InspVersion.CompareVersions(version, "3.0") == 0)
            {
                // 3.0 counts two bytes per input. The loop then adds each expected string's UTF-8
                // length plus 5, so an empty array adds nothing and does not fail.
                TOOLDIM = 5 * 1 + Encoding.UTF8.GetBytes(ToolName).Length + 4 + 1 + 1 + 2 + 2 + 5 + 5 + 5 + 5 + 9 + 5 + 4 + 4 + 7 + 7 + 7 + 7 + 7 + 7 + 7 + 4 + 4 + 2 * inputs.Count + 7 + 5 + 5 + 4 + 4;
                for (int i = 0; i < EXPECTED_STRINGS.Length; i++)
                {
                    // Example: the expected strings "AB" and "XYZ" add (2 + 5) + (3 + 5) = 15
                    // bytes to the fixed sum.
                    TOOLDIM = TOOLDIM + Encoding.UTF8.GetBytes(EXPECTED_STRINGS[i]).Length + 4 + 1;
                }
            }
            else if (InspVersion.CompareVersions(version, "4.0") == 0)
            {
                // 4.0 differs from 3.0 only in its last fixed term, which is 5 instead of 4.
                TOOLDIM = 5 * 1 + Encoding.UTF8.GetBytes(ToolName).Length + 4 + 1 + 1 + 2 + 2 + 5 + 5 + 5 + 5 + 9 + 5 + 4 + 4 + 7 + 7 + 7 + 7 + 7 + 7 + 7 + 4 + 4 + 2 * inputs.Count + 7 + 5 + 5 + 4 + 5;
                for (int i = 0; i < EXPECTED_STRINGS.Length; i++)
                {
                    TOOLDIM = TOOLDIM + Encoding.UTF8.GetBytes(EXPECTED_STRINGS[i]).Length + 4 + 1;
                }
            }
            else if (InspVersion.CompareVersions(version, "5.0") >= 0)
            {
                // 5.0 and every later version share one formula, which adds 4 + 4 + 7 + 7 + 7 = 29
                // bytes to the 4.0 sum.
                TOOLDIM = 5 * 1 + Encoding.UTF8.GetBytes(ToolName).Length + 4 + 1 + 1 + 2 + 2 + 5 + 5 + 5 + 5 + 9 + 5 + 4 + 4 + 7 + 7 + 7 + 7 + 7 + 7 + 7 + 4 + 4 + 2 * inputs.Count + 7 + 5 + 5 + 4 + 5 + 4 + 4 + 7 + 7 + 7;
                for (int i = 0; i < EXPECTED_STRINGS.Length; i++)
                {
                    TOOLDIM = TOOLDIM + Encoding.UTF8.GetBytes(EXPECTED_STRINGS[i]).Length + 4 + 1;
                }
            }
            else
            {
                // A version that satisfies none of the comparisons yields 0: one that is above
                // 1.2, below 5.0 and equal to none of the listed values. A result of 0 also lets
                // the length check in GetParamsAsStream pass for any non-null stream.
                TOOLDIM = 0;
            }
            return TOOLDIM;
        }

        /// <summary>
        /// Always resets TOOLINPUTPARAMSNUMBER to 18 and returns it, whatever the version. The
        /// value is the count byte written after the tool name and compared again on reading.
        /// </summary>
        private int GetInputParamsNumber(string version)
        {
            TOOLINPUTPARAMSNUMBER = 18;

            return TOOLINPUTPARAMSNUMBER;
        }

        /// <summary>
        /// Writes the tool into stream starting at offset and leaves offset just past the last byte
        /// written. The layout is a 4-byte total length, one tool-type byte, the name, the
        /// parameter-count byte and then the per-version block. The length is first written from
        /// GetToolDim and then overwritten with the number of bytes actually written.
        /// </summary>
        public bool GetParamsAsStream(ref Byte[] stream, ref Int32 offset, string version)
        {
            // The buffer must already be at least as large as GetToolDim's estimate, because
            // nothing here resizes it. A null or short buffer raises SVSToolException before any
            // byte is changed.
            if (stream == null || (stream.Length < GetToolDim(version))) { throw new SVSToolException("", ToolType); }

            // Remembers where the length prefix begins so it can be patched once the real size is
            // known.
            int offset_begin = offset;

            // GetToolDim runs again here and recomputes the same value. The bytes written now only
            // hold the place for the real length written at the end.
            if (!ByteStreamUtilities.WriteUInt32LI(Convert.ToUInt32(GetToolDim(version)), ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            // Convert.ToByte throws OverflowException if the numeric value of the tool type is
            // above 255.
            stream[offset++] = Convert.ToByte(ToolType);
            if (!ByteStreamUtilities.WriteString(this.ToolName, ref stream, ref offset, version)) { throw new SVSToolException("", ToolType); } //ToolName[256]
            // Always 18, from GetInputParamsNumber. SetParamsFromStream only logs a message when
            // it reads a different count.
            stream[offset++] = Convert.ToByte(GetInputParamsNumber(version));


            bool res = false;
            // 2.0 writes the top-left ROI location and no shape type, while 2.1 writes the ROI
            // centre, the shape type and every mode setting. Every version at or above 3.0 goes to
            // the 3.0 writer, which itself varies its content for exactly 3.0 and exactly 5.0.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
                res = WriteToolInputParams_10(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "2.0") == 0)
                res = WriteToolInputParams_20(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "2.1") == 0)
                res = WriteToolInputParams_21(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "2.2") == 0)
                res = WriteToolInputParams_22(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
                res = WriteToolInputParams_30(ref stream, ref offset, version);

            // The writers either return true or throw, so false here means that no branch matched
            // the version. In that case the header is already in the stream and offset stays past
            // it.
            if (res == false) { return false; }

            // The length is counted from the start of the prefix, so it includes the 4 prefix
            // bytes themselves. Example: starting at 100 and ending at 160 stores 60 in bytes 100
            // to 103.
            int TempOffset = offset - offset_begin;
            // A copy of the start offset is passed so that patching the prefix does not move the
            // caller's offset back.
            int offset2 = offset_begin;
            if (!ByteStreamUtilities.WriteInt32LI(TempOffset, ref stream, ref offset2)) { throw new SVSToolException("", ToolType); }
            return true;
        }

        /// <summary>
        /// Reads a block written by GetParamsAsStream for the same version and applies its values
        /// to the tool, replacing ToolName with the stored name. On success offset ends just after
        /// the per-version block.
        /// </summary>
        public bool SetParamsFromStream(ref Byte[] stream, ref Int32 offset, string version)
        {
            if (stream == null) { throw new SVSToolException("", ToolType); }

            int tool_dim = 0;
            // The total length is consumed so that offset reaches the type byte. Nothing below
            // compares it with the number of bytes actually read, because parsing follows the
            // version alone.
            if (!ByteStreamUtilities.ReadInt32LI(out tool_dim, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            // Any of the four code tool types is accepted, so data matrix, code, QR and QRCODE_LTM
            // blocks all load through this class. Any other value throws.
            int tool_type = Convert.ToInt32(stream[offset++]);
            if ((tool_type != (UInt32)WPFResourceLibrary.Shared.ToolType.DATAMATRIX) &&
                (tool_type != (UInt32)WPFResourceLibrary.Shared.ToolType.CODE) &&
                (tool_type != (UInt32)WPFResourceLibrary.Shared.ToolType.QRCODE) &&
                (tool_type != (UInt32)WPFResourceLibrary.Shared.ToolType.QRCODE_LTM))
            {
                throw new SVSToolException("Tooltype different from expected", ToolType);
            }

            string tool_name = "";
            // The name read here becomes ToolName. Later result blocks must carry the same name,
            // or SetResultFromStream and SetFastResultFromStream throw.
            if (!ByteStreamUtilities.ReadString(out tool_name, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            this.ToolName = tool_name;

            // A different count is only logged. Reading continues with the layout chosen by
            // version, so a mismatched count does not stop loading.
            if (Convert.ToInt32(stream[offset++]) != GetInputParamsNumber(version))
            {
                LogUtilities.PrintLogMessage("Error reading tool params number: " + ToolType);
            } //Input Params Number
            bool res = false;
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
                res = ReadToolInputParams_10(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "2.0") == 0)
                res = ReadToolInputParams_20(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "2.1") == 0)
                res = ReadToolInputParams_21(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "2.2") == 0)
                res = ReadToolInputParams_22(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
                res = ReadToolInputParams_30(ref stream, ref offset, version);
            // False only comes back when no version branch matched. The readers throw on malformed
            // data instead of returning false.
            if (res == false) { return false; }

            return true;
        }

        /// <summary>
        /// Parses one inspection result: the logic result, the ROI position and angle, every
        /// decoded symbol with its corners and, from 3.0, its quality grades, then an overall
        /// quality value and version-dependent trailers. Most scalar values are preceded by a
        /// one-byte type tag that is stepped over and not checked.
        /// </summary>
        public bool SetResultFromStream(ref Byte[] stream, ref Int32 offset, string version)
        {
            if (stream == null) { throw new SVSToolException("", ToolType); }

            int tool_dim = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tool_dim, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            int tool_type = Convert.ToInt32(stream[offset++]);
            // Accepts the same four tool types as SetParamsFromStream.
            if ((tool_type != (UInt32)WPFResourceLibrary.Shared.ToolType.DATAMATRIX) &&
                (tool_type != (UInt32)WPFResourceLibrary.Shared.ToolType.CODE) &&
                (tool_type != (UInt32)WPFResourceLibrary.Shared.ToolType.QRCODE) &&
                (tool_type != (UInt32)WPFResourceLibrary.Shared.ToolType.QRCODE_LTM))
            {
                throw new SVSToolException("Tooltype different from expected", ToolType);
            }

            string tool_name = "";
            if (!ByteStreamUtilities.ReadString(out tool_name, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            // Unlike the parameter reader, this compares the name instead of assigning it, so a
            // result block is only applied to the tool of the same name.
            if (!tool_name.Equals(this.ToolName)) { throw new SVSToolException("", ToolType); }

            // The parameter count is consumed to keep offset aligned and does not steer the
            // parsing.
            int num_input_params = Convert.ToInt32(stream[offset++]);

            int result = 0;

            // Each offset += 1 in this method steps over the type tag that precedes the next
            // value.
            offset += 1; //type2
            if (!ByteStreamUtilities.ReadInt32LI(out result, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            offset += 1; //type3
            int tl_x_int = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tl_x_int, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            offset += 1; //type4
            int tl_y_int = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tl_y_int, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }


            // From 2.1 the position is applied as the ROI centre and an angle follows it. Earlier
            // versions send the top-left corner and no angle.
            if (InspVersion.CompareVersions(version, "2.1") >= 0)
            {
                offset += 1; //type4
                double angle = 0;
                if (!ByteStreamUtilities.ReadDoubleLI(out angle, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                
                _toolRoi.Alpha = angle;
                _toolRoi.RifCenterLocation = new Point(tl_x_int, tl_y_int);
            }
            else
            {
                // Before 2.1 the result carries no angle, so Alpha keeps whatever value it already
                // had.
                _toolRoi.RifLocation = new Point(tl_x_int, tl_y_int);
            }

            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                // Versions 3.0 and later carry two more 5-byte entries here, a tag plus 4 bytes
                // each, which are stepped over without being stored.
                offset += 5;
                offset += 5;
            }


            offset += 1; //type5
            int objNumber = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out objNumber, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            // each object carries at least 8 typed Int32 values (1 type byte + 4 data bytes each)
            if ((objNumber < 0) || (objNumber > (stream.Length - offset) / 40)) { throw new SVSToolException("", ToolType); }
            // Worked example for the bound checked just above: with 1000 bytes left after the
            // count, at most 25 objects pass (1000 / 40). DM_FOUND takes the new count before the
            // objects are parsed, but DECODED_STRING, CORNERS and QUALITY_PARAMS are replaced only
            // after the loop, so a throw inside the loop leaves the old arrays together with the
            // new count.
            DM_FOUND = objNumber;

            // Eight integers per object, read as four pairs, and four corners per object. With 3
            // objects that is 24 integers and 12 corners.
            int[] list = new int[8 * objNumber];
            Point[] corners = new Point[list.Length / 2];
            string[] decodedStrings = new string[objNumber];
            // Before 3.0 no grades are read, so each entry keeps its default value.
            QualityParam[] qualityParams = new QualityParam[objNumber];
            for (int i = 0; i < objNumber; ++i)
            {
                string str = "";
                // Each object begins with its decoded text, followed by its eight tagged
                // coordinates.
                if (!ByteStreamUtilities.ReadString(out str, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                decodedStrings[i] = str;

                for (int j = 0; j < 8; ++j)
                {
                    int val = 0;
                    offset += 1; //type6
                    if (!ByteStreamUtilities.ReadInt32LI(out val, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                    list[i * 8 + j] = val;
                }
                for (int j = 0; j < 4; ++j)
                {
                    // Within each pair the second value becomes X and the first becomes Y. If an
                    // object's first two values are 10 and 20, its first corner is Point(20, 10).
                    corners[i * 4 + j] = new Point(list[i * 8 + j * 2 + 1], list[i * 8 + j * 2]); //v, h
                }

                // From 3.0 each object carries nine tagged doubles in a fixed order: symbol
                // contrast, axial nonuniformity, grid nonuniformity, fixed pattern damage, QZ
                // damage, unused error correction, modulation, decode and overall grade.
                if (InspVersion.CompareVersions(version, "3.0") >= 0)
                {
                    offset += 1; //type7
                    double symbol_contrast_v = 0;
                    if (!ByteStreamUtilities.ReadDoubleLI(out symbol_contrast_v, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                    qualityParams[i].symbol_contrast_grade = symbol_contrast_v;

                    offset += 1; //type7
                    double axial_nonuniformity_v = 0;
                    if (!ByteStreamUtilities.ReadDoubleLI(out axial_nonuniformity_v, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                    qualityParams[i].axial_nonuniformity_grade = axial_nonuniformity_v;

                    offset += 1; //type7
                    double grid_nonuniformity_v = 0;
                    if (!ByteStreamUtilities.ReadDoubleLI(out grid_nonuniformity_v, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                    // Grid nonuniformity is kept only when it is strictly between 0 and 1000.
                    // Zero, negative values and anything of 1000 or more are stored as 0, which
                    // ToStringArray shows as "not calculated".
                    if ((grid_nonuniformity_v > 0) && (grid_nonuniformity_v < 1000)) //maybe not required anymore...
                    {
                        qualityParams[i].grid_nonuniformity_grade = grid_nonuniformity_v;
                    }
                    else
                    {
                        qualityParams[i].grid_nonuniformity_grade = 0;
                    }

                    offset += 1; //type7
                    double fixed_pattern_damage_v = 0;
                    if (!ByteStreamUtilities.ReadDoubleLI(out fixed_pattern_damage_v, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                    qualityParams[i].fixed_pattern_damage_grade = fixed_pattern_damage_v;

                    offset += 1; //type7
                    double QZ_damage_v = 0;
                    if (!ByteStreamUtilities.ReadDoubleLI(out QZ_damage_v, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                    qualityParams[i].QZ_damage_grade = QZ_damage_v;

                    offset += 1; //type7
                    double unused_error_correction_v = 0;
                    if (!ByteStreamUtilities.ReadDoubleLI(out unused_error_correction_v, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                    qualityParams[i].unused_error_correction_grade = unused_error_correction_v;

                    offset += 1; //type7
                    double modulation_v = 0;
                    if (!ByteStreamUtilities.ReadDoubleLI(out modulation_v, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                    qualityParams[i].modulation_grade = modulation_v;

                    offset += 1; //type7
                    double decode_v = 0;
                    if (!ByteStreamUtilities.ReadDoubleLI(out decode_v, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                    qualityParams[i].decode_grade = decode_v;

                    offset += 1; //type7
                    double overall_grade_v = 0;
                    if (!ByteStreamUtilities.ReadDoubleLI(out overall_grade_v, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                    qualityParams[i].overall_grade = overall_grade_v;
                }
            }
            // The three arrays are assigned together, so DECODED_STRING and QUALITY_PARAMS keep
            // the same length. ToStringArray relies on this when it indexes QUALITY_PARAMS with
            // the decoded-string index.
            DECODED_STRING = decodedStrings;
            CORNERS = corners;
            QUALITY_PARAMS = qualityParams;

            offset += 1; //type8
            int qualityValue = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out qualityValue, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            QUALITY_VALUE = qualityValue;


            // From 3.0 the result also carries the expected strings, which replace
            // EXPECTED_STRINGS. The count is rejected if it is negative or larger than the number
            // of bytes left, so a corrupt value cannot allocate a huge array.
            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                int numStr = 0;
                // This count is read with BSRead rather than with the skip-a-tag pattern used
                // above, so it follows the BSWrite encoding.
                if (!ByteStreamUtilities.BSRead(out numStr, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                if ((numStr < 0) || (numStr > stream.Length - offset)) { throw new SVSToolException("", ToolType); }
                EXPECTED_STRINGS = new string[numStr];
                for (int i = 0; i < numStr; i++)
                {
                    string expectedString = "";
                    if (!ByteStreamUtilities.ReadString(out expectedString, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                    EXPECTED_STRINGS[i] = expectedString;
                }
            }

            

            // In the stream the found-character count comes before the locator values, so this 5.0
            // block has to stay ahead of the 4.0 block below even though its version is higher.
            // For older versions CHAR_COUNT_ENABLED becomes false while CHAR_COUNT_FOUND keeps its
            // previous value.
            if (InspVersion.CompareVersions(version, "5.0") >= 0)//foundCharCount
            {
                int foundCount = 0;
                if (!ByteStreamUtilities.BSRead(out foundCount, ref stream, ref offset)) { throw new SVSToolException("Error reading found char count", ToolType); }
                CHAR_COUNT_FOUND = foundCount;
                CHAR_COUNT_ENABLED = true;
                
            }
            else
            {
                CHAR_COUNT_ENABLED = false;
            }

            // Three tagged integers with the locator's X, Y and angle, read straight into the
            // fields that ToStringArray shows for check type 3.
            if (InspVersion.CompareVersions(version, "4.0") >= 0)//techmat locator position
            {
                offset += 1; //type8
                if (!ByteStreamUtilities.ReadInt32LI(out locatorResultX, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                offset += 1; //type8
                if (!ByteStreamUtilities.ReadInt32LI(out locatorResultY, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                offset += 1; //type8
                if (!ByteStreamUtilities.ReadInt32LI(out locatorResultA, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            }

            // IntResult is assigned only after every read has succeeded, so a throw anywhere above
            // leaves the previous logic result in place.
            IntResult = result;
            return true;
        }

        /// <summary>
        /// Reads the short result form: no length prefix, the tool-type byte, the name, then an
        /// untagged Int32 result and a double execution time. From 3.0 the part counters come from
        /// the stream. Before 3.0 they are kept locally by counting each call.
        /// </summary>
        public bool SetFastResultFromStream(ref Byte[] stream, ref Int32 offset, string version)
        {
            if (stream == null) { throw new SVSToolException("", ToolType); }

            // Unlike the full result, this form starts directly with the type byte, so offset must
            // point at that byte on entry.
            int tool_type = Convert.ToInt32(stream[offset++]);
            if ((tool_type != (UInt32)WPFResourceLibrary.Shared.ToolType.DATAMATRIX) &&
                (tool_type != (UInt32)WPFResourceLibrary.Shared.ToolType.CODE) &&
                (tool_type != (UInt32)WPFResourceLibrary.Shared.ToolType.QRCODE) &&
                (tool_type != (UInt32)WPFResourceLibrary.Shared.ToolType.QRCODE_LTM))
            {
                throw new SVSToolException("", ToolType);
            }
            string name = "";
            if (!ByteStreamUtilities.ReadString(out name, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!name.Equals(ToolName)) { throw new SVSToolException("", ToolType); }
            int result = 0;
            // In this form the result and the execution time carry no type byte.
            if (!ByteStreamUtilities.ReadInt32LI(out result, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            IntResult = result;
            double executionTime = 0;
            if (!ByteStreamUtilities.ReadDoubleLI(out executionTime, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            ExecutionTime = executionTime;

            // From 3.0 the counters are read from the stream, and the local increments below are
            // skipped.
            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                return ReadFastResult_30(ref stream, ref offset);
            }
            else
            {
                // Locally kept counters treat a result of 0 as a pass and any other value as a
                // fail. For example, results 0, 0 and 3 give 3 parts, 2 passes and 1 fail.
                ++PartCounter;
                if (IntResult == 0)
                    ++PartPassCounter;
                else
                    ++PartFailCounter;
                return true;
            }
        }

        /// <summary>
        /// Reads three Int32 counters in the order total, pass, fail,
        /// straight into the fields.
        /// </summary>
        public bool ReadFastResult_30(ref Byte[] stream, ref Int32 offset)
        {
            // The counters are replaced rather than added to, so the stream holds running totals.
            // A failed read throws, and any counter read before it has already been updated.
            if (!ByteStreamUtilities.ReadInt32LI(out PartCounter, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ByteStreamUtilities.ReadInt32LI(out PartPassCounter, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ByteStreamUtilities.ReadInt32LI(out PartFailCounter, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            return true;
        }

        /// <summary>
        /// Chooses the XML writer by version. Up to 1.2 the deprecated writer returns false.
        /// Anything above 1.2 up to 2.1 uses the 2.0 writer, exactly 2.2 has its own, and 3.0 or
        /// later uses the 3.0 writer. A version above 2.2 but below 3.0 gets false.
        /// </summary>
        public bool GetParamsAsXmlNode(ref XmlDocument xmlDocument, ref XmlElement bToolNode, string version)
        {
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
                return GetParamsAsXmlNode_10(ref xmlDocument, ref bToolNode);
            else if (InspVersion.CompareVersions(version, "2.1") <= 0)
                return GetParamsAsXmlNode_20(ref xmlDocument, ref bToolNode);
            else if (InspVersion.CompareVersions(version, "2.2") == 0)
                return GetParamsAsXmlNode_22(ref xmlDocument, ref bToolNode);
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
                return GetParamsAsXmlNode_30(ref xmlDocument, ref bToolNode, version);
            else
                return false;
        }

        /// <summary>
        /// Replaces bToolNode's content with type, name and a params element. Params holds the ROI
        /// and one param node per setting, each with a name, a value and an adjustable flag. Only
        /// the first expected string is written, so EXPECTED_STRINGS must not be empty, and
        /// connected inputs are not part of this layout.
        /// </summary>
        public bool GetParamsAsXmlNode_20(ref XmlDocument xmlDocument, ref XmlElement bToolNode)
        {
            if ((xmlDocument == null) || (bToolNode == null)) { throw new SVSToolException("", ToolType); }
            // XmlElement.RemoveAll drops attributes as well as children, so calling the writer
            // again on the same node rebuilds it rather than appending duplicates.
            if (bToolNode.ChildNodes.Count != 0) { bToolNode.RemoveAll(); }

            XmlElement typeNode = xmlDocument.CreateElement(TypeNodeName);
            typeNode.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            bToolNode.AppendChild(typeNode);

            XmlElement nameNode = xmlDocument.CreateElement(NameNodeName);
            nameNode.InnerText = this._toolName;
            bToolNode.AppendChild(nameNode);

            XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
            bToolNode.AppendChild(paramsNode);
            {
                XmlElement roiParamNode;
                // The ROI goes first and uses its own helper. SetParamsFromXmlNode finds it by the
                // roi tag, not by its position.
                roiParamNode = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable));
                paramsNode.AppendChild(roiParamNode);

                XmlElement reversedLogicParamNode;
                reversedLogicParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ReversedNodeNameInnerText, Convert.ToString(NotGate), Convert.ToString(NotGate_Adjustable));
                paramsNode.AppendChild(reversedLogicParamNode);

                XmlElement checkTypeParamNode;
                checkTypeParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, CheckTypeNodeNameInnerText, Convert.ToString(CHECK_TYPE), Convert.ToString(CheckType_Adjustable));
                paramsNode.AppendChild(checkTypeParamNode);

                XmlElement expectedString1ParamNode;
                expectedString1ParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedStringNodeNameInnerText, Convert.ToString(EXPECTED_STRINGS[0]), Convert.ToString(ExpectedString_Adjustable));
                paramsNode.AppendChild(expectedString1ParamNode);

                XmlElement expectedMinParamNode;
                expectedMinParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedMinNodeNameInnerText, Convert.ToString(EXPECTED_MIN), Convert.ToString(ExpectedMin_Adjustable));
                paramsNode.AppendChild(expectedMinParamNode);

                XmlElement expectedMaxParamNode;
                expectedMaxParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedMaxNodeNameInnerText, Convert.ToString(EXPECTED_MAX), Convert.ToString(ExpectedMax_Adjustable));
                paramsNode.AppendChild(expectedMaxParamNode);

                XmlElement cellColorParamNode;
                cellColorParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, CellColorNodeNameInnerText, Convert.ToString(CELL_COLOR), Convert.ToString(CellColor_Adjustable));
                paramsNode.AppendChild(cellColorParamNode);

                XmlElement mirrorModeParamNode;
                mirrorModeParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, MirrorModeNodeNameInnerText, Convert.ToString(MIRROR_MODE), Convert.ToString(MirrorMode_Adjustable));
                paramsNode.AppendChild(mirrorModeParamNode);

                XmlElement speedModeParamNode;
                speedModeParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, SpeedModeNodeNameInnerText, Convert.ToString(SPEED_MODE), Convert.ToString(SpeedMode_Adjustable));
                paramsNode.AppendChild(speedModeParamNode);

                XmlElement labelModeParamNode;
                labelModeParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, LabelModeNodeNameInnerText, Convert.ToString(LABEL_MODE), Convert.ToString(LabelMode_Adjustable));
                paramsNode.AppendChild(labelModeParamNode);

                XmlElement expectedQualityParamNode;
                expectedQualityParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedQualityNodeNameInnerText, Convert.ToString(EXPECTED_QUALITY), Convert.ToString(Quality_Adjustable));
                paramsNode.AppendChild(expectedQualityParamNode);

                XmlElement topLeftXParamNode;
                // Shape X and Y share Input_Adjustable as their flag, but LoadXmlInputParams_20
                // ignores any flag on them.
                topLeftXParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, Convert.ToString(TopLeftX), Convert.ToString(Input_Adjustable));
                paramsNode.AppendChild(topLeftXParamNode);

                XmlElement topLeftYParamNode;
                topLeftYParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, Convert.ToString(TopLeftY), Convert.ToString(Input_Adjustable));
                paramsNode.AppendChild(topLeftYParamNode);
            }
            return true;
        }

        /// <summary>
        /// Same as the 2.0 writer plus one input_name param for each connected input that also
        /// appears in allowedInputs. The value is that input's index in allowedInputs, not in
        /// inputs, and inputs missing from allowedInputs are skipped.
        /// </summary>
        public bool GetParamsAsXmlNode_22(ref XmlDocument xmlDocument, ref XmlElement bToolNode)
        {
            if ((xmlDocument == null) || (bToolNode == null)) { throw new SVSToolException("", ToolType); }
            if (bToolNode.ChildNodes.Count != 0) { bToolNode.RemoveAll(); }

            XmlElement typeNode = xmlDocument.CreateElement(TypeNodeName);
            typeNode.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            bToolNode.AppendChild(typeNode);

            XmlElement nameNode = xmlDocument.CreateElement(NameNodeName);
            nameNode.InnerText = this._toolName;
            bToolNode.AppendChild(nameNode);

            XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
            bToolNode.AppendChild(paramsNode);
            {
                XmlElement roiParamNode;
                roiParamNode = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable));
                paramsNode.AppendChild(roiParamNode);

                XmlElement reversedLogicParamNode;
                reversedLogicParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ReversedNodeNameInnerText, Convert.ToString(NotGate), Convert.ToString(NotGate_Adjustable));
                paramsNode.AppendChild(reversedLogicParamNode);

                XmlElement checkTypeParamNode;
                checkTypeParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, CheckTypeNodeNameInnerText, Convert.ToString(CHECK_TYPE), Convert.ToString(CheckType_Adjustable));
                paramsNode.AppendChild(checkTypeParamNode);

                XmlElement expectedString1ParamNode;
                expectedString1ParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedStringNodeNameInnerText, Convert.ToString(EXPECTED_STRINGS[0]), Convert.ToString(ExpectedString_Adjustable));
                paramsNode.AppendChild(expectedString1ParamNode);

                XmlElement expectedMinParamNode;
                expectedMinParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedMinNodeNameInnerText, Convert.ToString(EXPECTED_MIN), Convert.ToString(ExpectedMin_Adjustable));
                paramsNode.AppendChild(expectedMinParamNode);

                XmlElement expectedMaxParamNode;
                expectedMaxParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedMaxNodeNameInnerText, Convert.ToString(EXPECTED_MAX), Convert.ToString(ExpectedMax_Adjustable));
                paramsNode.AppendChild(expectedMaxParamNode);

                XmlElement cellColorParamNode;
                cellColorParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, CellColorNodeNameInnerText, Convert.ToString(CELL_COLOR), Convert.ToString(CellColor_Adjustable));
                paramsNode.AppendChild(cellColorParamNode);

                XmlElement mirrorModeParamNode;
                mirrorModeParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, MirrorModeNodeNameInnerText, Convert.ToString(MIRROR_MODE), Convert.ToString(MirrorMode_Adjustable));
                paramsNode.AppendChild(mirrorModeParamNode);

                XmlElement speedModeParamNode;
                speedModeParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, SpeedModeNodeNameInnerText, Convert.ToString(SPEED_MODE), Convert.ToString(SpeedMode_Adjustable));
                paramsNode.AppendChild(speedModeParamNode);

                XmlElement labelModeParamNode;
                labelModeParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, LabelModeNodeNameInnerText, Convert.ToString(LABEL_MODE), Convert.ToString(LabelMode_Adjustable));
                paramsNode.AppendChild(labelModeParamNode);

                XmlElement expectedQualityParamNode;
                expectedQualityParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedQualityNodeNameInnerText, Convert.ToString(EXPECTED_QUALITY), Convert.ToString(Quality_Adjustable));
                paramsNode.AppendChild(expectedQualityParamNode);
                
                // Example: if allowedInputs is [A, B, C] and inputs is [C], one input_name param
                // with value 2 is written.
                foreach (LogicalTool inputToCond in inputs)
                {
                    if (allowedInputs.Contains(inputToCond))
                    {
                        int inputPos = allowedInputs.IndexOf(inputToCond);
                        XmlElement inputNameParamNode;
                        // In 2.2 these input nodes carry no adjustable flag, unlike in the 3.0
                        // writer.
                        inputNameParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText, Convert.ToString(inputPos));
                        paramsNode.AppendChild(inputNameParamNode);
                    }
                }
                XmlElement topLeftXParamNode;
                topLeftXParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, Convert.ToString(TopLeftX), Convert.ToString(Input_Adjustable));
                paramsNode.AppendChild(topLeftXParamNode);

                XmlElement topLeftYParamNode;
                topLeftYParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, Convert.ToString(TopLeftY), Convert.ToString(Input_Adjustable));
                paramsNode.AppendChild(topLeftYParamNode);
            }

            return true;
        }

        /// <summary>
        /// deprecated
        /// </summary>                
        public bool GetParamsAsXmlNode_10(ref XmlDocument xmlDocument, ref XmlElement bToolNode)
        {

            // Writes nothing and reports failure, so GetParamsAsXmlNode returns false for versions
            // up to 1.2.
            return false;
        }

        /// <summary>
        /// Layout for version 3.0 and later. It adds name_adjustable as a direct child of the tool
        /// node, one expected_string param per element of EXPECTED_STRINGS, the auto flag,
        /// get_results and the included-params mask. The code reader settings are added only for
        /// version exactly 5.0.
        /// </summary>
        public bool GetParamsAsXmlNode_30(ref XmlDocument xmlDocument, ref XmlElement bToolNode, string version)
        {
            if ((xmlDocument == null) || (bToolNode == null)) { throw new SVSToolException("", ToolType); }
            if (bToolNode.ChildNodes.Count != 0) { bToolNode.RemoveAll(); }

            XmlElement typeNode = xmlDocument.CreateElement(TypeNodeName);
            typeNode.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            bToolNode.AppendChild(typeNode);

            XmlElement nameNode = xmlDocument.CreateElement(NameNodeName);
            nameNode.InnerText = this._toolName;
            bToolNode.AppendChild(nameNode);

            XmlElement nameAdjustableNode = xmlDocument.CreateElement(NameAdjustableNodeName);
            nameAdjustableNode.InnerText = Name_Adjustable.ToString();
            bToolNode.AppendChild(nameAdjustableNode);

            XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
            bToolNode.AppendChild(paramsNode);
            {
                XmlElement roiParamNode;
                roiParamNode = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable));
                paramsNode.AppendChild(roiParamNode);

                XmlElement reversedLogicParamNode;
                reversedLogicParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ReversedNodeNameInnerText, Convert.ToString(NotGate), Convert.ToString(NotGate_Adjustable));
                paramsNode.AppendChild(reversedLogicParamNode);

                XmlElement checkTypeParamNode;
                checkTypeParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, CheckTypeNodeNameInnerText, Convert.ToString(CHECK_TYPE), Convert.ToString(CheckType_Adjustable));
                paramsNode.AppendChild(checkTypeParamNode);
                
                // An empty EXPECTED_STRINGS writes no expected_string node, and
                // LoadXmlInputParams_30 then rebuilds an empty array, so the count survives the
                // round trip. Every node repeats the single ExpectedString_Adjustable flag.
                foreach (string s in EXPECTED_STRINGS)
                {
                    XmlElement expectedStringNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedStringNodeNameInnerText, Convert.ToString(s), Convert.ToString(ExpectedString_Adjustable));
                    paramsNode.AppendChild(expectedStringNode);
                }

                XmlElement expectedMinParamNode;
                expectedMinParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedMinNodeNameInnerText, Convert.ToString(EXPECTED_MIN), Convert.ToString(ExpectedMin_Adjustable));
                paramsNode.AppendChild(expectedMinParamNode);

                XmlElement expectedMaxParamNode;
                expectedMaxParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedMaxNodeNameInnerText, Convert.ToString(EXPECTED_MAX), Convert.ToString(ExpectedMax_Adjustable));
                paramsNode.AppendChild(expectedMaxParamNode);

                XmlElement cellColorParamNode;
                cellColorParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, CellColorNodeNameInnerText, Convert.ToString(CELL_COLOR), Convert.ToString(CellColor_Adjustable));
                paramsNode.AppendChild(cellColorParamNode);

                XmlElement mirrorModeParamNode;
                mirrorModeParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, MirrorModeNodeNameInnerText, Convert.ToString(MIRROR_MODE), Convert.ToString(MirrorMode_Adjustable));
                paramsNode.AppendChild(mirrorModeParamNode);

                XmlElement speedModeParamNode;
                speedModeParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, SpeedModeNodeNameInnerText, Convert.ToString(SPEED_MODE), Convert.ToString(SpeedMode_Adjustable));
                paramsNode.AppendChild(speedModeParamNode);

                XmlElement labelModeParamNode;
                labelModeParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, LabelModeNodeNameInnerText, Convert.ToString(LABEL_MODE), Convert.ToString(LabelMode_Adjustable));
                paramsNode.AppendChild(labelModeParamNode);

                XmlElement expectedQualityParamNode;
                expectedQualityParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedQualityNodeNameInnerText, Convert.ToString(EXPECTED_QUALITY), Convert.ToString(Quality_Adjustable));
                paramsNode.AppendChild(expectedQualityParamNode);

                XmlElement autoParamNode;
                autoParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, AutoNodeNameInnerText, Convert.ToString(AUTO), Convert.ToString(Auto_Adjustable));
                paramsNode.AppendChild(autoParamNode);

                foreach (LogicalTool inputToCond in inputs)
                {
                    if (allowedInputs.Contains(inputToCond))
                    {
                        int inputPos = allowedInputs.IndexOf(inputToCond);
                        XmlElement inputNameParamNode;
                        // From 3.0 each connected input carries Input_Adjustable.
                        inputNameParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText, Convert.ToString(inputPos), Convert.ToString(Input_Adjustable));
                        paramsNode.AppendChild(inputNameParamNode);
                    }
                }
                XmlElement topLeftXParamNode;
                // From 3.0 shape X and Y carry no adjustable flag, and LoadXmlInputParams_30 reads
                // none for them.
                topLeftXParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, Convert.ToString(TopLeftX));
                paramsNode.AppendChild(topLeftXParamNode);

                XmlElement topLeftYParamNode;
                topLeftYParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, Convert.ToString(TopLeftY));
                paramsNode.AppendChild(topLeftYParamNode);

                XmlElement getResultsParamNode;
                getResultsParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, GetResultsNodeNameInnerText, Convert.ToString(GetResults), Convert.ToString(GetResult_Adjustable));
                paramsNode.AppendChild(getResultsParamNode);

                // Exactly 3.0 stores the 8-bit mask, which needs BitParamsTable and therefore
                // reader type 0. Every other version here stores the 16-bit mask.
                if (InspVersion.CompareVersions(version, "3.0") == 0)
                {
                    XmlElement paramsListParamNode;
                    // Convert.ToString writes the mask in decimal, for example 0x43 as "67". The
                    // loader reads it back with Convert.ToByte for 3.0.
                    paramsListParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, IncludedParamsNodeNameInnerText, Convert.ToString(GetBitMaskFromParamsList3()), Convert.ToString(IncludedParams_Adjustable));
                    paramsNode.AppendChild(paramsListParamNode);
                }
                else
                {
                    XmlElement paramsListParamNode;
                    paramsListParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, IncludedParamsNodeNameInnerText, Convert.ToString(GetBitMaskFromParamsList4()), Convert.ToString(IncludedParams_Adjustable));
                    paramsNode.AppendChild(paramsListParamNode);
                }

                // Only exactly 5.0 gets these five params. A later version takes the 16-bit mask
                // above but none of these nodes.
                if (InspVersion.CompareVersions(version, "5.0") == 0)
                {
                    XmlElement codeReaderType;
                    codeReaderType = ByteStreamUtilities.CreateInputParamNode(xmlDocument, CodeReaderTypeNodeNameInnerText, Convert.ToString(CODE_READER_TYPE), Convert.ToString(CodeReaderType_Adjustable));
                    paramsNode.AppendChild(codeReaderType);

                    XmlElement QRMode;
                    QRMode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, QRModeNodeNameInnerText, Convert.ToString(QR_MODE), Convert.ToString(QRMode_Adjustable));
                    paramsNode.AppendChild(QRMode);

                    XmlElement availableParam;
                    availableParam = ByteStreamUtilities.CreateInputParamNode(xmlDocument, AvailableParamNodeNameInnerText, Convert.ToString(AVAILABLE_PARAM), Convert.ToString(AvailableParam_Adjustable));
                    paramsNode.AppendChild(availableParam);

                    XmlElement minCharCount;
                    minCharCount = ByteStreamUtilities.CreateInputParamNode(xmlDocument, MinCharCountTypeNodeNameInnerText, Convert.ToString(MIN_CHAR_COUNT), Convert.ToString(MinCharCount_Adjustable));
                    paramsNode.AppendChild(minCharCount);

                    XmlElement maxCharCount;
                    maxCharCount = ByteStreamUtilities.CreateInputParamNode(xmlDocument, MaxCharCountTypeNodeNameInnerText, Convert.ToString(MAX_CHAR_COUNT), Convert.ToString(MaxCharCount_Adjustable));
                    paramsNode.AppendChild(maxCharCount);
                }
            }
            return true;
        }

        /// <summary>
        /// Loads name, ROI and input params from a tool element written by one of the XML writers.
        /// Elements are found by tag anywhere below the node, and the first match is used. A
        /// missing name, params, roi or coordinate element ends in a NullReferenceException, not
        /// SVSToolException.
        /// </summary>
        public bool SetParamsFromXmlNode(ref XmlElement bToolNode, string version)
        {
            if (bToolNode == null) { throw new SVSToolException("", ToolType); }
            /*
            ** Name
            */
            XmlElement nameNode = (XmlElement)bToolNode.GetElementsByTagName(NameNodeName).Item(0);
            // Both the tool and every param use the name tag. Item(0) returns the first one in
            // document order, which is the tool's own name because the writers append it before
            // the params element.
            this.ToolName = nameNode.InnerText;

            // name_adjustable exists only from 3.0. If it is absent the flag keeps its value and a
            // message is logged.
            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                XmlElement toolNameAdjustableNode = (XmlElement)bToolNode.GetElementsByTagName(NameAdjustableNodeName).Item(0);
                if (toolNameAdjustableNode != null)
                {
                    Name_Adjustable = Convert.ToBoolean(toolNameAdjustableNode.InnerText);
                }
                else
                {
                    LogUtilities.NodeNotFoundMessage("Datamatrix", NameAdjustableNodeName);
                }
            }

            XmlElement paramsNode = (XmlElement)bToolNode.GetElementsByTagName(ParamsNodeName).Item(0);

            // The do/while(false) only forms a block. Every matched version returns from inside
            // it, and falling out returns false.
            do
            {
                /*
                ** Roi
                */
                XmlElement roiNode = (XmlElement)paramsNode.GetElementsByTagName(RoiNodeName).Item(0);

                // From 2.0 the ROI carries an adjustable child. Convert.ToBoolean accepts "True"
                // or "False" in any case and throws FormatException for any other text.
                if (InspVersion.CompareVersions(version, "2.0") >= 0)
                {
                    // The adjustable flag is looked up inside the roi element, not among the
                    // params.
                    XmlElement roi_adjustable_node = (XmlElement)roiNode.GetElementsByTagName(InputParamAdjustableNodeName).Item(0);
                    Roi_Adjustable = Convert.ToBoolean(roi_adjustable_node.InnerText);
                }

                bool isOcv = false;
                // A fresh ROI is built and assigned at the end, so the existing ROI is replaced
                // rather than edited. A null from the factory throws.
                ROI newRoi = SVSToolFactory.CreateToolRoi(ToolType, isOcv);
                if (newRoi == null) { throw new SVSToolException("", ToolType); }
                // The shape is parsed for every version, so it must be a valid integer even where
                // it is ignored. It is applied only from 2.1.
                int shape_type = int.Parse(((XmlElement)roiNode.GetElementsByTagName(ShapeRoiNodeName).Item(0)).InnerText);
                if (InspVersion.CompareVersions(version, "2.1") >= 0)
                {
                    newRoi.Type = shape_type;
                }

                int offsetX, offsetY, imWidth, imHeight;
                // Unlike the 2.1 and later stream readers, which set the centre, this applies the
                // XML x and y as the top-left RifLocation.
                offsetX = int.Parse(((XmlElement)roiNode.GetElementsByTagName(XRoiNodeName).Item(0)).InnerText);
                offsetY = int.Parse(((XmlElement)roiNode.GetElementsByTagName(YRoiNodeName).Item(0)).InnerText);
                imWidth = int.Parse(((XmlElement)roiNode.GetElementsByTagName(WRoiNodeName).Item(0)).InnerText);
                imHeight = int.Parse(((XmlElement)roiNode.GetElementsByTagName(HRoiNodeName).Item(0)).InnerText);
                newRoi.RifSize = new Size(imWidth, imHeight);
                newRoi.RifLocation = new Point(offsetX, offsetY);

                if (InspVersion.CompareVersions(version, "2.0") >= 0)
                {
                    double alpha = ByteStreamUtilities.DoubleParser(((XmlElement)roiNode.GetElementsByTagName(AlphaRoiNodeName).Item(0)).InnerText);
                    newRoi.Alpha = alpha;
                }

                // The ROI and name are applied before the params are parsed, so a failure in a
                // param loader leaves them already changed.
                this.ToolRoi = newRoi;

                /*
                ** Input Params
                */
                XmlNodeList paramList = paramsNode.GetElementsByTagName(InputParamNodeName);

                // Every param element below params is collected in document order and applied one
                // by one, so when a name repeats the last one wins. The version ranges match those
                // of GetParamsAsXmlNode.
                if (InspVersion.CompareVersions(version, "1.2") <= 0)
                    return LoadXmlInputParams_10(paramList);
                else if (InspVersion.CompareVersions(version, "2.1") <= 0)
                    return LoadXmlInputParams_20(paramList);
                else if (InspVersion.CompareVersions(version, "2.2") == 0)
                    return LoadXmlInputParams_22(paramList);
                else if (InspVersion.CompareVersions(version, "3.0") >= 0)
                    return LoadXmlInputParams_30(paramList, version);
            } while (false);
            return false;
        }

        /// <summary>
        /// Applies 2.0 and 2.1 params by name. The adjustable child is optional: when it is missing
        /// the flag keeps its previous value and a message is logged. Unknown names are logged and
        /// skipped, and a malformed value throws, leaving the params before it already applied.
        /// </summary>
        private bool LoadXmlInputParams_20(XmlNodeList paramList)
        {
            foreach (XmlNode param in paramList)
            {
                XmlElement nameOfParamNode = ((XmlElement)param).GetElementsByTagName(InputParamNameNodeName).Item(0) as XmlElement;
                XmlElement valueOfParamNode = ((XmlElement)param).GetElementsByTagName(InputParamValueNodeName).Item(0) as XmlElement;
                XmlElement paramAdjustableNode = ((XmlElement)param).GetElementsByTagName(InputParamAdjustableNodeName).Item(0) as XmlElement;

                // The as-casts give null for a missing name or value child, so such a param throws
                // NullReferenceException here.
                string paramName = nameOfParamNode.InnerText;
                string paramValue = valueOfParamNode.InnerText;
                string paramValueAdjustable = "";
                if (paramAdjustableNode != null)
                {
                    paramValueAdjustable = paramAdjustableNode.InnerText;
                }

                if (paramName.Equals(ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        NotGate_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamarix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(CheckTypeNodeNameInnerText))
                {
                    // Int32.Parse uses the current culture and rejects fractions, so "2.0" throws
                    // FormatException.
                    CHECK_TYPE = Int32.Parse(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        CheckType_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamarix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(ExpectedStringNodeNameInnerText))
                {
                    // Only slot 0 is overwritten, so EXPECTED_STRINGS must already have at least
                    // one element. Its length is not changed.
                    EXPECTED_STRINGS[0] = paramValue;
                    if (paramAdjustableNode != null)
                    {
                        ExpectedString_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamarix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(ExpectedMinNodeNameInnerText))
                {
                    EXPECTED_MIN = Int32.Parse(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        ExpectedMin_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamarix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(ExpectedMaxNodeNameInnerText))
                {
                    EXPECTED_MAX = Int32.Parse(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        ExpectedMax_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamarix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(CellColorNodeNameInnerText))
                {
                    CELL_COLOR = Int32.Parse(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        CellColor_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamarix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(MirrorModeNodeNameInnerText))
                {
                    MIRROR_MODE = Int32.Parse(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        MirrorMode_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamarix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(SpeedModeNodeNameInnerText))
                {
                    SPEED_MODE = Int32.Parse(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        SpeedMode_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamarix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(LabelModeNodeNameInnerText))
                {
                    LABEL_MODE = Int32.Parse(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        LabelMode_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamarix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(ExpectedQualityNodeNameInnerText))
                {
                    EXPECTED_QUALITY = Int32.Parse(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        Quality_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamarix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(ShapeXNodeNameInnertext))
                {
                    // Shape X and Y take no adjustable flag here, even though the writer stores
                    // one.
                    TopLeftX = ByteStreamUtilities.DoubleParser(paramValue);
                }
                else if (paramName.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(paramValue);
                }
                else
                {
                    LogUtilities.UnknownNodeFoundMessage("Datamarix", "2.0", paramName);
                }
            }

            return true;
        }

        /// <summary>
        /// Same handling as the 2.0 loader, plus input_name params, whose values are appended to
        /// inputsPositions in document order.
        /// </summary>
        private bool LoadXmlInputParams_22(XmlNodeList paramList)
        {
            foreach (XmlNode param in paramList)
            {
                XmlElement nameOfParamNode = ((XmlElement)param).GetElementsByTagName(InputParamNameNodeName).Item(0) as XmlElement;
                XmlElement valueOfParamNode = ((XmlElement)param).GetElementsByTagName(InputParamValueNodeName).Item(0) as XmlElement;
                XmlElement paramAdjustableNode = ((XmlElement)param).GetElementsByTagName(InputParamAdjustableNodeName).Item(0) as XmlElement;

                string paramName = nameOfParamNode.InnerText;
                string paramValue = valueOfParamNode.InnerText;
                string paramValueAdjustable = "";
                if (paramAdjustableNode != null)
                {
                    paramValueAdjustable = paramAdjustableNode.InnerText;
                }

                if (paramName.Equals(ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        NotGate_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamarix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(CheckTypeNodeNameInnerText))
                {
                    CHECK_TYPE = Int32.Parse(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        CheckType_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamarix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(ExpectedStringNodeNameInnerText))
                {
                    EXPECTED_STRINGS[0] = paramValue;
                    if (paramAdjustableNode != null)
                    {
                        ExpectedString_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamarix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(ExpectedMinNodeNameInnerText))
                {
                    EXPECTED_MIN = Int32.Parse(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        ExpectedMin_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamarix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(ExpectedMaxNodeNameInnerText))
                {
                    EXPECTED_MAX = Int32.Parse(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        ExpectedMax_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamarix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(CellColorNodeNameInnerText))
                {
                    CELL_COLOR = Int32.Parse(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        CellColor_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamarix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(MirrorModeNodeNameInnerText))
                {
                    MIRROR_MODE = Int32.Parse(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        MirrorMode_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamarix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(SpeedModeNodeNameInnerText))
                {
                    SPEED_MODE = Int32.Parse(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        SpeedMode_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamarix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(LabelModeNodeNameInnerText))
                {
                    LABEL_MODE = Int32.Parse(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        LabelMode_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamarix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(ExpectedQualityNodeNameInnerText))
                {
                    EXPECTED_QUALITY = Int32.Parse(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        Quality_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamarix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(ConnectedInputNodeNameInnerText))
                {
                    // The value is an index into allowedInputs, as written by
                    // GetParamsAsXmlNode_22.
                    int inputIndex = Int32.Parse(paramValue);
                    inputsPositions.Add(inputIndex);
                }
                else if (paramName.Equals(ShapeXNodeNameInnertext))
                {
                    TopLeftX = ByteStreamUtilities.DoubleParser(paramValue);
                }
                else if (paramName.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(paramValue);
                }
                else
                {
                    LogUtilities.UnknownNodeFoundMessage("Datamarix", "2.2", paramName);
                }
            }

            return true;
        }

        /// <summary>
        /// deprecated
        /// </summary>
        private bool LoadXmlInputParams_10(XmlNodeList paramList)
        {
            // Reads each param's name and value but changes no state, so a 1.2 file yields only
            // the name and the ROI. Every param must still have both children or a
            // NullReferenceException follows.
            foreach (XmlNode param in paramList)
            {
                XmlElement nameOfParamNode = ((XmlElement)param).GetElementsByTagName(InputParamNameNodeName).Item(0) as XmlElement;
                XmlElement valueOfParamNode = ((XmlElement)param).GetElementsByTagName(InputParamValueNodeName).Item(0) as XmlElement;
                string paramName = nameOfParamNode.InnerText;
                string paramValue = valueOfParamNode.InnerText;
            }

            return true;
        }

        /// <summary>
        /// Loader for 3.0 and later. Expected strings are collected in document order and replace
        /// EXPECTED_STRINGS at the end, so a file without any expected_string leaves an empty
        /// array. The included-params value is decoded into ParamsList, and the code reader
        /// settings are taken whenever present, whatever the version.
        /// </summary>
        private bool LoadXmlInputParams_30(XmlNodeList paramList, string version)
        {
            StringCollection strings = new StringCollection();
            foreach (XmlNode param in paramList)
            {
                XmlElement nameOfParamNode = ((XmlElement)param).GetElementsByTagName(InputParamNameNodeName).Item(0) as XmlElement;
                XmlElement valueOfParamNode = ((XmlElement)param).GetElementsByTagName(InputParamValueNodeName).Item(0) as XmlElement;
                XmlElement paramAdjustableNode = ((XmlElement)param).GetElementsByTagName(InputParamAdjustableNodeName).Item(0) as XmlElement;

                string paramName = nameOfParamNode.InnerText;
                string paramValue = valueOfParamNode.InnerText;
                string paramValueAdjustable = "";
                if (paramAdjustableNode != null)
                {
                    paramValueAdjustable = paramAdjustableNode.InnerText;
                }

                if (paramName.Equals(ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        NotGate_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamatrix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(CheckTypeNodeNameInnerText))
                {
                    CHECK_TYPE = Int32.Parse(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        CheckType_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamatrix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(ExpectedStringNodeNameInnerText))
                {
                    // Each expected_string adds one entry. They all share one adjustable flag, so
                    // the last node's flag wins.
                    strings.Add(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        ExpectedString_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamatrix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(ExpectedMinNodeNameInnerText))
                {
                    EXPECTED_MIN = Int32.Parse(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        ExpectedMin_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamatrix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(ExpectedMaxNodeNameInnerText))
                {
                    EXPECTED_MAX = Int32.Parse(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        ExpectedMax_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamatrix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(CellColorNodeNameInnerText))
                {
                    CELL_COLOR = Int32.Parse(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        CellColor_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamatrix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(MirrorModeNodeNameInnerText))
                {
                    MIRROR_MODE = Int32.Parse(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        MirrorMode_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamatrix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(SpeedModeNodeNameInnerText))
                {
                    SPEED_MODE = Int32.Parse(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        SpeedMode_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamatrix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(LabelModeNodeNameInnerText))
                {
                    LABEL_MODE = Int32.Parse(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        LabelMode_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamatrix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(ExpectedQualityNodeNameInnerText))
                {
                    EXPECTED_QUALITY = Int32.Parse(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        Quality_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamatrix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(AutoNodeNameInnerText))
                {
                    AUTO = Boolean.Parse(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        Auto_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamatrix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(ConnectedInputNodeNameInnerText))
                {
                    int inputIndex = Int32.Parse(paramValue);
                    // Positions are appended to what inputsPositions already holds. Each
                    // occurrence also sets Input_Adjustable, so the last one wins.
                    inputsPositions.Add(inputIndex);
                    if (paramAdjustableNode != null)
                    {
                        Input_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamatrix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(ShapeXNodeNameInnertext))
                {
                    TopLeftX = ByteStreamUtilities.DoubleParser(paramValue);
                }
                else if (paramName.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(paramValue);
                }
                else if (paramName.Equals(GetResultsNodeNameInnerText))
                {
                    // Convert.ToBoolean here and Boolean.Parse for auto both accept True or False
                    // text in any case and throw FormatException otherwise.
                    GetResults = Convert.ToBoolean(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        GetResult_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamatrix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(IncludedParamsNodeNameInnerText))
                {
                    if (InspVersion.CompareVersions(version, "3.0") == 0)
                    {
                        // For exactly 3.0 the value must fit in a byte, so "300" throws
                        // OverflowException. The byte overload walks BitParamsTable, which exists
                        // only for reader type 0.
                        byte mask = Convert.ToByte(paramValue);
                        SetParamsListFromBitMask(mask);
                    }
                    else
                    {
                        // Later versions parse a ushort, from 0 to 65535, and decode it through
                        // the 16-bit table.
                        ushort mask = Convert.ToUInt16(paramValue);
                        SetParamsListFromBitMask(mask);
                    }
                    if (paramAdjustableNode != null)
                    {
                        IncludedParams_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamatrix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(CodeReaderTypeNodeNameInnerText))
                {
                    // The bit tables keep the key set the constructor chose. Setting
                    // CODE_READER_TYPE here does not rebuild them.
                    CODE_READER_TYPE = Int32.Parse(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        CodeReaderType_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamatrix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(QRModeNodeNameInnerText))
                {
                    QR_MODE = Int32.Parse(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        QRMode_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamatrix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(AvailableParamNodeNameInnerText))
                {
                    AVAILABLE_PARAM = Int32.Parse(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        AvailableParam_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamatrix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(MinCharCountTypeNodeNameInnerText))
                {
                    MIN_CHAR_COUNT = Int32.Parse(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        MinCharCount_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamatrix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(MaxCharCountTypeNodeNameInnerText))
                {
                    MAX_CHAR_COUNT = Int32.Parse(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        MaxCharCount_Adjustable = Convert.ToBoolean(paramValueAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Datamatrix", paramName + InputParamAdjustableNodeName);
                    }
                }
                else
                {
                    LogUtilities.UnknownNodeFoundMessage("Datamatrix", "3.0", paramName);
                }
            }

            // StringCollection.CopyTo fills the new array in the order the strings were added.
            EXPECTED_STRINGS = new string[strings.Count];
            strings.CopyTo(EXPECTED_STRINGS, 0);

            return true;
        }

        /// <summary>
        /// Builds the localized result lines for this tool from resource strings and the last
        /// result data. The layout depends on tool type and CHECK_TYPE. Data matrix and code tools
        /// end with module type, mirror, accuracy and label mode, while QR tools add a code-type
        /// line at index 3 and end after mirror.
        /// </summary>
        public string[] ToStringArray(CultureInfo culture)
        {
            // A ResourceManager is created on each call. A key absent from the resources comes
            // back as null, which string concatenation treats as empty.
            var rm = new ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", GetType().Assembly);
            // n, used in the sizes below, is the number of decoded strings, or 1 when there are
            // none. The arrays therefore always reserve at least one group of per-code slots,
            // which is filled with bare labels when nothing was decoded.
            int decodedStrNum = ((DECODED_STRING != null) && (DECODED_STRING.Length != 0))
                ? DECODED_STRING.Length
                : 1;
            int num = 0;

            // sError is shared across codes, and each iteration assigns it before using it.
            string sError = "";

            if ((ToolType == WPFResourceLibrary.Shared.ToolType.DATAMATRIX) ||
                (ToolType == WPFResourceLibrary.Shared.ToolType.CODE))
            {
                switch (CHECK_TYPE)
                {
                    // Case 0 and any unlisted CHECK_TYPE give the decoding layout with 7 + 3n
                    // lines: header at 0 to 2, three lines per code from 3, then four setting
                    // lines. With n = 2 that is 13 lines, with codes at 3 to 8 and settings at 9
                    // to 12.
                    case 0:
                    default:
                        string[] ret_057 = new string[7 + (3 * decodedStrNum)];
                        ret_057[0] = this.ToolName;
                        ret_057[1] = rm.GetString("inspParams_toolType", culture) + " " +
                                     rm.GetString(ParamsTable.GetToolTypeAsString(ToolType), culture);
                        ret_057[2] = rm.GetString("inspParams_toolMode", culture) + " " +
                                     rm.GetString("inspParams_toolModeDecoding", culture);
                        if ((DECODED_STRING != null) && (DECODED_STRING.Length != 0))
                        {
                            for (int i = 0; i < decodedStrNum; i++)
                            {
                                ret_057[3 + (3 * i)] = rm.GetString("inspParams_CodeFound", culture) + " " + (i + 1) +
                                                       ": " + DECODED_STRING[i];
                                // Per-code quality is read from QUALITY_PARAMS[i], which must be
                                // at least as long as DECODED_STRING. SetResultFromStream assigns
                                // both arrays with the same length.
                                ret_057[3 + (3 * i) + 1] = rm.GetString("inspParams_OverallQuality", culture) + " " +
                                                           (i + 1) + ": " + QUALITY_PARAMS[i].overall_grade;
                                if (QUALITY_PARAMS[i].grid_nonuniformity_grade != 0)
                                {
                                    // Grid nonuniformity is printed with two decimals using the
                                    // current culture's separator, for example 1.5 as "1.50". The
                                    // value 0, which SetResultFromStream also uses for
                                    // out-of-range grades, prints as "not calculated".
                                    sError = string.Format("{0:0.00}", QUALITY_PARAMS[i].grid_nonuniformity_grade);
                                }
                                else
                                {
                                    sError = "not calculated";
                                }
                                ret_057[3 + (3 * i) + 2] = rm.GetString("inspParams_PPE", culture) + " " + (i + 1) +
                                                           ": " + sError;
                            }
                        }
                        else
                        {
                            // With no codes the three per-code lines hold bare labels, and index 3
                            // + 3n still falls right after them because n is 1.
                            ret_057[3] = rm.GetString("inspParams_CodeFound", culture) + ": ";
                            ret_057[4] = rm.GetString("inspParams_OverallQuality", culture) + ": ";
                            ret_057[5] = rm.GetString("inspParams_PPE", culture) + ": ";
                        }

                        // The setting lines look up keys built from each value; for example,
                        // CELL_COLOR 1 looks up "cellColor_1".
                        ret_057[3 + (3 * decodedStrNum)] = rm.GetString("inspParams_ModuleType", culture) + ": " +
                                                           rm.GetString("cellColor_" + CELL_COLOR, culture);
                        ret_057[4 + (3 * decodedStrNum)] = rm.GetString("inspParams_MirroredCode", culture) + ": " +
                                                           rm.GetString("mirrorMode_" + MIRROR_MODE, culture);
                        ret_057[5 + (3 * decodedStrNum)] = rm.GetString("inspParams_toolAccuracy", culture) + " " +
                                                           rm.GetString("speedMode_" + SPEED_MODE, culture);
                        ret_057[6 + (3 * decodedStrNum)] = rm.GetString("inspParams_LabelMode", culture) + ": " +
                                                           rm.GetString("labelMode_" + LABEL_MODE, culture);

                        return ret_057;
                    case 1:
                        // String matching adds one line per expected string between the codes and
                        // the settings, shifting every later index by num. With n = 1 and two
                        // expected strings there are 12 lines: codes at 3 to 5, expected strings
                        // at 6 and 7, and settings at 8 to 11.
                        num = ((EXPECTED_STRINGS != null) ? EXPECTED_STRINGS.Length : 0);

                        string[] ret_058 = new string[7 + (3 * decodedStrNum) + num];
                        ret_058[0] = this.ToolName;
                        ret_058[1] = rm.GetString("inspParams_toolType", culture) + " " +
                                     rm.GetString(ParamsTable.GetToolTypeAsString(ToolType), culture);
                        ret_058[2] = rm.GetString("inspParams_toolMode", culture) + " " +
                                     rm.GetString("inspParams_toolModeStrMatching", culture);
                        if ((DECODED_STRING != null) && (DECODED_STRING.Length != 0))
                        {
                            for (int i = 0; i < decodedStrNum; i++)
                            {
                                ret_058[3 + (3 * i)] = rm.GetString("inspParams_CodeFound", culture) + " " + (i + 1) +
                                                       ": " + DECODED_STRING[i];
                                ret_058[3 + (3 * i) + 1] = rm.GetString("inspParams_OverallQuality", culture) + " " +
                                                           (i + 1) + ": " + QUALITY_PARAMS[i].overall_grade;
                                if (QUALITY_PARAMS[i].grid_nonuniformity_grade != 0)
                                {
                                    sError = string.Format("{0:0.00}", QUALITY_PARAMS[i].grid_nonuniformity_grade);
                                }
                                else
                                {
                                    sError = "not calculated";
                                }
                                ret_058[3 + (3 * i) + 2] = rm.GetString("inspParams_PPE", culture) + " " + (i + 1) +
                                                           ": " + sError;
                            }
                        }
                        else
                        {
                            ret_058[3] = rm.GetString("inspParams_CodeFound", culture) + ": ";
                            ret_058[4] = rm.GetString("inspParams_OverallQuality", culture) + ": ";
                            ret_058[5] = rm.GetString("inspParams_PPE", culture) + ": ";
                        }

                        // When EXPECTED_STRINGS is null, num is 0, so no expected lines are
                        // reserved or written.
                        if (EXPECTED_STRINGS != null)
                        {
                            for (int i = 0; i < EXPECTED_STRINGS.Length; i++)
                            {
                                ret_058[3 + (3 * decodedStrNum) + i] =
                                    rm.GetString("inspParams_CodeExpected", culture) + " " + (i + 1) + ": " +
                                    EXPECTED_STRINGS[i];
                            }
                        }
                        // The settings start at 3 + num + 3n, right after the last expected
                        // string.
                        ret_058[3 + num + (3 * decodedStrNum)] = rm.GetString("inspParams_ModuleType", culture) + ": " +
                                                                 rm.GetString("cellColor_" + CELL_COLOR, culture);
                        ret_058[4 + num + (3 * decodedStrNum)] = rm.GetString("inspParams_MirroredCode", culture) + ": " +
                                                                 rm.GetString("mirrorMode_" + MIRROR_MODE, culture);
                        ret_058[5 + num + (3 * decodedStrNum)] = rm.GetString("inspParams_toolAccuracy", culture) + " " +
                                                                 rm.GetString("speedMode_" + SPEED_MODE, culture);
                        ret_058[6 + num + (3 * decodedStrNum)] = rm.GetString("inspParams_LabelMode", culture) + ": " +
                                                                 rm.GetString("labelMode_" + LABEL_MODE, culture);

                        return ret_058;
                    // Counting adds expected min, expected max and the number of found objects
                    // (DM_FOUND) ahead of the settings, for 10 + 3n lines.
                    case 2:
                        string[] ret_059 = new string[10 + (3 * decodedStrNum)];
                        ret_059[0] = this.ToolName;
                        ret_059[1] = rm.GetString("inspParams_toolType", culture) + " " +
                                     rm.GetString(ParamsTable.GetToolTypeAsString(ToolType), culture);
                        ret_059[2] = rm.GetString("inspParams_toolMode", culture) + " " +
                                     rm.GetString("inspParams_toolModeCounting", culture);
                        if ((DECODED_STRING != null) && (DECODED_STRING.Length != 0))
                        {
                            for (int i = 0; i < decodedStrNum; i++)
                            {
                                ret_059[3 + (3 * i)] = rm.GetString("inspParams_CodeFound", culture) + " " + (i + 1) +
                                                       ": " + DECODED_STRING[i];
                                ret_059[3 + (3 * i) + 1] = rm.GetString("inspParams_OverallQuality", culture) + " " +
                                                           (i + 1) + ": " + QUALITY_PARAMS[i].overall_grade;
                                if (QUALITY_PARAMS[i].grid_nonuniformity_grade != 0)
                                {
                                    sError = string.Format("{0:0.00}", QUALITY_PARAMS[i].grid_nonuniformity_grade);
                                }
                                else
                                {
                                    sError = "not calculated";
                                }
                                ret_059[3 + (3 * i) + 2] = rm.GetString("inspParams_PPE", culture) + " " + (i + 1) +
                                                           ": " + sError;
                            }
                        }
                        else
                        {
                            ret_059[3] = rm.GetString("inspParams_CodeFound", culture) + ": ";
                            ret_059[4] = rm.GetString("inspParams_OverallQuality", culture) + ": ";
                            ret_059[5] = rm.GetString("inspParams_PPE", culture) + ": ";
                        }
                        ret_059[3 + (3 * decodedStrNum)] = rm.GetString("inspParams_toolExpMin", culture) + " " +
                                                           EXPECTED_MIN;
                        ret_059[4 + (3 * decodedStrNum)] = rm.GetString("inspParams_toolExpMax", culture) + " " +
                                                           EXPECTED_MAX;
                        ret_059[5 + (3 * decodedStrNum)] = rm.GetString("inspParams_objFound", culture) + " " +
                                                           DM_FOUND;

                        ret_059[6 + (3 * decodedStrNum)] = rm.GetString("inspParams_ModuleType", culture) + ": " +
                                                           rm.GetString("cellColor_" + CELL_COLOR, culture);
                        ret_059[7 + (3 * decodedStrNum)] = rm.GetString("inspParams_MirroredCode", culture) + ": " +
                                                           rm.GetString("mirrorMode_" + MIRROR_MODE, culture);
                        ret_059[8 + (3 * decodedStrNum)] = rm.GetString("inspParams_toolAccuracy", culture) + " " +
                                                           rm.GetString("speedMode_" + SPEED_MODE, culture);
                        ret_059[9 + (3 * decodedStrNum)] = rm.GetString("inspParams_LabelMode", culture) + ": " +
                                                           rm.GetString("labelMode_" + LABEL_MODE, culture);
                        return ret_059;
                    // Check type 3 shows two lines per code (text and grid nonuniformity) and one
                    // overall QUALITY_VALUE in place of per-code overall grades. The settings
                    // follow, then the locator position and angle, for 10 + 2n lines. With no
                    // codes, slots 3 and 4 hold bare labels.
                    case 3:
                        string[] ret_060 = new string[10 + (2 * decodedStrNum)];
                        ret_060[0] = this.ToolName;
                        ret_060[1] = rm.GetString("inspParams_toolType", culture) + " " +
                                     rm.GetString(ParamsTable.GetToolTypeAsString(ToolType), culture);
                        ret_060[2] = rm.GetString("inspParams_toolMode", culture) + " " +
                                     rm.GetString("inspParams_toolModeDecoding", culture);
                        if ((DECODED_STRING != null) && (DECODED_STRING.Length != 0))
                        {
                            for (int i = 0; i < decodedStrNum; i++)
                            {
                                ret_060[3 + (2 * i)] = rm.GetString("inspParams_CodeFound", culture) + ": " +
                                                 DECODED_STRING[i];

                                if (QUALITY_PARAMS[i].grid_nonuniformity_grade != 0)
                                {
                                    sError = string.Format("{0:0.00}", QUALITY_PARAMS[i].grid_nonuniformity_grade);
                                }
                                else
                                {
                                    sError = "not calculated";
                                }
                                ret_060[3 + (2 * i) + 1] = rm.GetString("inspParams_PPE", culture) + ": " + sError;
                            }
                        }
                        else
                        {
                            ret_060[3] = rm.GetString("inspParams_CodeFound", culture) + ": ";
                            ret_060[4] = rm.GetString("inspParams_PPE", culture) + ":";
                        }
                        ret_060[3 + (2 * decodedStrNum)] = rm.GetString("inspParams_OverallQuality", culture) + ": " +
                                                           QUALITY_VALUE;
                        ret_060[4 + (2 * decodedStrNum)] = rm.GetString("inspParams_ModuleType", culture) + ": " +
                                                           rm.GetString("cellColor_" + CELL_COLOR, culture);
                        ret_060[5 + (2 * decodedStrNum)] = rm.GetString("inspParams_MirroredCode", culture) + ": " +
                                                           rm.GetString("mirrorMode_" + MIRROR_MODE, culture);
                        ret_060[6 + (2 * decodedStrNum)] = rm.GetString("inspParams_toolAccuracy", culture) + " " +
                                                           rm.GetString("speedMode_" + SPEED_MODE, culture);
                        ret_060[7 + (2 * decodedStrNum)] = rm.GetString("inspParams_LabelMode", culture) + ": " +
                                                           rm.GetString("labelMode_" + LABEL_MODE, culture);
                        ret_060[8 + (2 * decodedStrNum)] = rm.GetString("inspParams_posFound", culture) + " [" +
                                                           locatorResultX + "," + locatorResultY + "]";
                        ret_060[9 + (2 * decodedStrNum)] = rm.GetString("inspParams_alphaCalc", culture) + " " +
                                                           locatorResultA + "";
                        return ret_060;
                }
            }
            else
            {
                // This branch covers every tool type other than data matrix and code. Index 3
                // names the code type: QR when QR_MODE is 0 and micro QR for any other value.
                // Per-code lines therefore start at 4, and accuracy and label mode are not shown.
                switch (CHECK_TYPE)
                {
                    case 0:
                    default:
                        // 6 + 3n lines. With n = 1: header at 0 to 3, code lines at 4 to 6, module
                        // type at 7 and mirror at 8.
                        string[] ret_061 = new string[6 + (3 * decodedStrNum)];
                        ret_061[0] = this.ToolName;
                        ret_061[1] = rm.GetString("inspParams_toolType", culture) + " " +
                                     rm.GetString(ParamsTable.GetToolTypeAsString(ToolType), culture);
                        ret_061[2] = rm.GetString("inspParams_toolMode", culture) + " " +
                                     rm.GetString("inspParams_toolModeDecoding", culture);
                        if (QR_MODE == 0)
                        {
                            ret_061[3] = rm.GetString("inspParams_codetype", culture) + " " +
                                         rm.GetString("inspParams_toolTypeQR", culture);
                        }
                        else
                        {
                            ret_061[3] = rm.GetString("inspParams_codetype", culture) + " " +
                                         rm.GetString("inspParams_toolTypeMicroQR", culture);
                        }
                        if ((DECODED_STRING != null) && (DECODED_STRING.Length != 0))
                        {
                            for (int i = 0; i < decodedStrNum; i++)
                            {
                                ret_061[4 + (3 * i)] = rm.GetString("inspParams_CodeFound", culture) + " " + (i + 1) +
                                                       ": " + DECODED_STRING[i];
                                ret_061[4 + (3 * i) + 1] = rm.GetString("inspParams_OverallQuality", culture) + " " +
                                                           (i + 1) + ": " + QUALITY_PARAMS[i].overall_grade;

                                if (QUALITY_PARAMS[i].grid_nonuniformity_grade != 0)
                                {
                                    sError = string.Format("{0:0.00}", QUALITY_PARAMS[i].grid_nonuniformity_grade);
                                }
                                else
                                {
                                    sError = "not calculated";
                                }
                                ret_061[4 + (3 * i) + 2] = rm.GetString("inspParams_PPE", culture) + " " + (i + 1) +
                                                           ": " + sError;
                            }
                        }
                        else
                        {
                            ret_061[4] = rm.GetString("inspParams_CodeFound", culture) + ": ";
                            ret_061[5] = rm.GetString("inspParams_OverallQuality", culture) + ": ";
                            ret_061[6] = rm.GetString("inspParams_PPE", culture) + ": ";
                        }

                        ret_061[4 + (3 * decodedStrNum)] = rm.GetString("inspParams_ModuleType", culture) + ": " +
                                                           rm.GetString("cellColor_" + CELL_COLOR, culture);
                        ret_061[5 + (3 * decodedStrNum)] = rm.GetString("inspParams_MirroredCode", culture) + ": " +
                                                           rm.GetString("mirrorMode_" + MIRROR_MODE, culture);
                        return ret_061;
                    case 1:
                        num = ((EXPECTED_STRINGS != null) ? EXPECTED_STRINGS.Length : 0);

                        // 6 + 3n + num lines, with the expected strings placed from 4 + 3n onward.
                        string[] ret_062 = new string[6 + (3 * decodedStrNum) + num];
                        ret_062[0] = this.ToolName;
                        ret_062[1] = rm.GetString("inspParams_toolType", culture) + " " +
                                     rm.GetString(ParamsTable.GetToolTypeAsString(ToolType), culture);
                        ret_062[2] = rm.GetString("inspParams_toolMode", culture) + " " +
                                     rm.GetString("inspParams_toolModeStrMatching", culture);
                        if (QR_MODE == 0)
                        {
                            ret_062[3] = rm.GetString("inspParams_codetype", culture) + " " +
                                         rm.GetString("inspParams_toolTypeQR", culture);
                        }
                        else
                        {
                            ret_062[3] = rm.GetString("inspParams_codetype", culture) + " " +
                                         rm.GetString("inspParams_toolTypeMicroQR", culture);
                        }
                        if ((DECODED_STRING != null) && (DECODED_STRING.Length != 0))
                        {
                            for (int i = 0; i < decodedStrNum; i++)
                            {
                                ret_062[4 + (3 * i)] = rm.GetString("inspParams_CodeFound", culture) + " " + (i + 1) +
                                                       ": " + DECODED_STRING[i];
                                ret_062[4 + (3 * i) + 1] = rm.GetString("inspParams_OverallQuality", culture) + " " +
                                                           (i + 1) + ": " + QUALITY_PARAMS[i].overall_grade;
                                if (QUALITY_PARAMS[i].grid_nonuniformity_grade != 0)
                                {
                                    sError = string.Format("{0:0.00}", QUALITY_PARAMS[i].grid_nonuniformity_grade);
                                }
                                else
                                {
                                    sError = "not calculated";
                                }
                                ret_062[4 + (3 * i) + 2] = rm.GetString("inspParams_PPE", culture) + " " + (i + 1) +
                                                           ": " + sError;
                            }
                        }
                        else
                        {
                            ret_062[4] = rm.GetString("inspParams_CodeFound", culture) + ": ";
                            ret_062[5] = rm.GetString("inspParams_OverallQuality", culture) + ": ";
                            ret_062[6] = rm.GetString("inspParams_PPE", culture) + ": ";
                        }
                        if (EXPECTED_STRINGS != null)
                        {
                            for (int i = 0; i < EXPECTED_STRINGS.Length; i++)
                            {
                                ret_062[4 + (3 * decodedStrNum) + i] =
                                    rm.GetString("inspParams_CodeExpected", culture) + " " + (i + 1) + ": " +
                                    EXPECTED_STRINGS[i];
                            }
                        }
                        ret_062[4 + num + (3 * decodedStrNum)] = rm.GetString("inspParams_ModuleType", culture) + ": " +
                                                                 rm.GetString("cellColor_" + CELL_COLOR, culture);
                        ret_062[5 + num + (3 * decodedStrNum)] = rm.GetString("inspParams_MirroredCode", culture) + ": " +
                                                                 rm.GetString("mirrorMode_" + MIRROR_MODE, culture);
                        return ret_062;
                    case 2:
                        // 9 + 3n lines. The min, max and found count sit at 4 + 3n to 6 + 3n.
                        string[] ret_063 = new string[9 + (3 * decodedStrNum)];
                        ret_063[0] = this.ToolName;
                        ret_063[1] = rm.GetString("inspParams_toolType", culture) + " " +
                                     rm.GetString(ParamsTable.GetToolTypeAsString(ToolType), culture);
                        ret_063[2] = rm.GetString("inspParams_toolMode", culture) + " " +
                                     rm.GetString("inspParams_toolModeCounting", culture);
                        if (QR_MODE == 0)
                        {
                            ret_063[3] = rm.GetString("inspParams_codetype", culture) + " " +
                                         rm.GetString("inspParams_toolTypeQR", culture);
                        }
                        else
                        {
                            ret_063[3] = rm.GetString("inspParams_codetype", culture) + " " +
                                         rm.GetString("inspParams_toolTypeMicroQR", culture);
                        }
                        if ((DECODED_STRING != null) && (DECODED_STRING.Length != 0))
                        {
                            for (int i = 0; i < decodedStrNum; i++)
                            {
                                ret_063[4 + (3 * i)] = rm.GetString("inspParams_CodeFound", culture) + " " + (i + 1) +
                                                       ": " + DECODED_STRING[i];
                                ret_063[4 + (3 * i) + 1] = rm.GetString("inspParams_OverallQuality", culture) + " " +
                                                           (i + 1) + ": " + QUALITY_PARAMS[i].overall_grade;

                                if (QUALITY_PARAMS[i].grid_nonuniformity_grade != 0)
                                {
                                    sError = string.Format("{0:0.00}", QUALITY_PARAMS[i].grid_nonuniformity_grade);
                                }
                                else
                                {
                                    sError = "not calculated";
                                }
                                ret_063[4 + (3 * i) + 2] = rm.GetString("inspParams_PPE", culture) + " " + (i + 1) +
                                                           ": " + sError;
                            }
                        }
                        else
                        {
                            ret_063[4] = rm.GetString("inspParams_CodeFound", culture) + ": ";
                            ret_063[5] = rm.GetString("inspParams_OverallQuality", culture) + ": ";
                            ret_063[6] = rm.GetString("inspParams_PPE", culture) + ": ";
                        }
                        ret_063[4 + (3 * decodedStrNum)] = rm.GetString("inspParams_toolExpMin", culture) + " " +
                                                           EXPECTED_MIN;
                        ret_063[5 + (3 * decodedStrNum)] = rm.GetString("inspParams_toolExpMax", culture) + " " +
                                                           EXPECTED_MAX;
                        ret_063[6 + (3 * decodedStrNum)] = rm.GetString("inspParams_objFound", culture) + " " +
                                                           DM_FOUND;

                        ret_063[7 + (3 * decodedStrNum)] = rm.GetString("inspParams_ModuleType", culture) + ": " +
                                                           rm.GetString("cellColor_" + CELL_COLOR, culture);
                        ret_063[8 + (3 * decodedStrNum)] = rm.GetString("inspParams_MirroredCode", culture) + ": " +
                                                           rm.GetString("mirrorMode_" + MIRROR_MODE, culture);
                        return ret_063;
                    case 3:
                        // 9 + 2n lines. With n = 1 the locator position is at 9 and the angle at
                        // 10.
                        string[] ret_064 = new string[9 + (2 * decodedStrNum)];
                        ret_064[0] = this.ToolName;
                        ret_064[1] = rm.GetString("inspParams_toolType", culture) + " " +
                                     rm.GetString(ParamsTable.GetToolTypeAsString(ToolType), culture);
                        ret_064[2] = rm.GetString("inspParams_toolMode", culture) + " " +
                                     rm.GetString("inspParams_toolModeDecoding", culture);
                        if (QR_MODE == 0)
                        {
                            ret_064[3] = rm.GetString("inspParams_codetype", culture) + " " +
                                         rm.GetString("inspParams_toolTypeQR", culture);
                        }
                        else
                        {
                            ret_064[3] = rm.GetString("inspParams_codetype", culture) + " " +
                                         rm.GetString("inspParams_toolTypeMicroQR", culture);
                        }
                        if ((DECODED_STRING != null) && (DECODED_STRING.Length != 0))
                        {
                            for (int i = 0; i < decodedStrNum; i++)
                            {
                                ret_064[4 + (2 * i)] = rm.GetString("inspParams_CodeFound", culture) + ": " +
                                                 DECODED_STRING[i];

                                if (QUALITY_PARAMS[i].grid_nonuniformity_grade != 0)
                                {
                                    sError = string.Format("{0:0.00}", QUALITY_PARAMS[i].grid_nonuniformity_grade);
                                }
                                else
                                {
                                    sError = "not calculated";
                                }
                                ret_064[4 + (2 * i) + 1] = rm.GetString("inspParams_PPE", culture) + ": " + sError;
                            }
                        }
                        else
                        {
                            ret_064[4] = rm.GetString("inspParams_CodeFound", culture) + ": ";
                            ret_064[5] = rm.GetString("inspParams_PPE", culture) + ": ";
                        }
                        ret_064[4 + (2 * decodedStrNum)] = rm.GetString("inspParams_OverallQuality", culture) + ": " +
                                                           QUALITY_VALUE;
                        ret_064[5 + (2 * decodedStrNum)] = rm.GetString("inspParams_ModuleType", culture) + ": " +
                                                           rm.GetString("cellColor_" + CELL_COLOR, culture);
                        ret_064[6 + (2 * decodedStrNum)] = rm.GetString("inspParams_MirroredCode", culture) + ": " +
                                                           rm.GetString("mirrorMode_" + MIRROR_MODE, culture);
                        ret_064[7 + (2 * decodedStrNum)] = rm.GetString("inspParams_posFound", culture) + " [" +
                                                           locatorResultX + "," + locatorResultY + "]";
                        ret_064[8 + (2 * decodedStrNum)] = rm.GetString("inspParams_alphaCalc", culture) + " " +
                                                           locatorResultA + "";
                        return ret_064;
                }
            }
        }

        /// <summary>
        /// With statistics set, returns only configuration lines and no decoded data. Otherwise it
        /// delegates to the result version. Check types 0, 1, 3 and any unlisted value all show the
        /// decoding mode label here, and only check type 2 adds expected min and max.
        /// </summary>
        public string[] ToStringArray(CultureInfo culture, bool statistics)
        {
            if (!statistics)
            {
                return ToStringArray(culture);
            }
            var rm = new ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", GetType().Assembly);

            if ((ToolType == WPFResourceLibrary.Shared.ToolType.DATAMATRIX) ||
                (ToolType == WPFResourceLibrary.Shared.ToolType.CODE))
            {
                switch (CHECK_TYPE)
                {
                    case 0:
                    case 1:
                    case 3:
                    default:
                        // Data matrix and code: 7 lines, ending with module type, mirror, accuracy
                        // and label mode.
                        string[] ret_065 = new string[7];
                        ret_065[0] = this.ToolName;
                        ret_065[1] = rm.GetString("inspParams_toolType", culture) + " " +
                                     rm.GetString(ParamsTable.GetToolTypeAsString(ToolType), culture);
                        ret_065[2] = rm.GetString("inspParams_toolMode", culture) + " " +
                                     rm.GetString("inspParams_toolModeDecoding", culture);
                        ret_065[3] = rm.GetString("inspParams_ModuleType", culture) + ": " +
                                     rm.GetString("cellColor_" + CELL_COLOR, culture);
                        ret_065[4] = rm.GetString("inspParams_MirroredCode", culture) + ": " +
                                     rm.GetString("mirrorMode_" + MIRROR_MODE, culture);
                        ret_065[5] = rm.GetString("inspParams_toolAccuracy", culture) + " " +
                                     rm.GetString("speedMode_" + SPEED_MODE, culture);
                        ret_065[6] = rm.GetString("inspParams_LabelMode", culture) + " " +
                                     rm.GetString("labelMode_" + LABEL_MODE, culture);
                        return ret_065;
                    case 2:
                        // 9 lines. Counting adds min and max ahead of the settings, but not the
                        // found count.
                        string[] ret_066 = new string[9];
                        ret_066[0] = this.ToolName;
                        ret_066[1] = rm.GetString("inspParams_toolType", culture) + " " +
                                     rm.GetString(ParamsTable.GetToolTypeAsString(ToolType), culture);
                        ret_066[2] = rm.GetString("inspParams_toolMode", culture) + " " +
                                     rm.GetString("inspParams_toolModeCounting", culture);
                        ret_066[3] = rm.GetString("inspParams_toolExpMin", culture) + " " + EXPECTED_MIN;
                        ret_066[4] = rm.GetString("inspParams_toolExpMax", culture) + " " + EXPECTED_MAX;
                        ret_066[5] = rm.GetString("inspParams_ModuleType", culture) + ": " +
                                     rm.GetString("cellColor_" + CELL_COLOR, culture);
                        ret_066[6] = rm.GetString("inspParams_MirroredCode", culture) + ": " +
                                     rm.GetString("mirrorMode_" + MIRROR_MODE, culture);
                        ret_066[7] = rm.GetString("inspParams_toolAccuracy", culture) + " " +
                                     rm.GetString("speedMode_" + SPEED_MODE, culture);
                        ret_066[8] = rm.GetString("inspParams_LabelMode", culture) + " " +
                                     rm.GetString("labelMode_" + LABEL_MODE, culture);
                        return ret_066;
                }
            }
            else
            {
                switch (CHECK_TYPE)
                {
                    case 0:
                    case 1:
                    case 3:
                    default:
                        // QR: 6 lines, with the code type at index 3 followed by module type and
                        // mirror.
                        string[] ret_068 = new string[6];
                        ret_068[0] = this.ToolName;
                        ret_068[1] = rm.GetString("inspParams_toolType", culture) + " " +
                                     rm.GetString(ParamsTable.GetToolTypeAsString(ToolType), culture);
                        ret_068[2] = rm.GetString("inspParams_toolMode", culture) + " " +
                                     rm.GetString("inspParams_toolModeDecoding", culture);
                        if (QR_MODE == 0)
                        {
                            ret_068[3] = rm.GetString("inspParams_codetype", culture) + " " +
                                         rm.GetString("inspParams_toolTypeQR", culture);
                        }
                        else
                        {
                            ret_068[3] = rm.GetString("inspParams_codetype", culture) + " " +
                                         rm.GetString("inspParams_toolTypeMicroQR", culture);
                        }
                        ret_068[4] = rm.GetString("inspParams_ModuleType", culture) + ": " +
                                     rm.GetString("cellColor_" + CELL_COLOR, culture);
                        ret_068[5] = rm.GetString("inspParams_MirroredCode", culture) + ": " +
                                     rm.GetString("mirrorMode_" + MIRROR_MODE, culture);
                        return ret_068;
                    case 2:
                        // 8 lines, with min and max at 4 and 5.
                        string[] ret_069 = new string[8];
                        ret_069[0] = this.ToolName;
                        ret_069[1] = rm.GetString("inspParams_toolType", culture) + " " +
                                     rm.GetString(ParamsTable.GetToolTypeAsString(ToolType), culture);
                        ret_069[2] = rm.GetString("inspParams_toolMode", culture) + " " +
                                     rm.GetString("inspParams_toolModeCounting", culture);
                        if (QR_MODE == 0)
                        {
                            ret_069[3] = rm.GetString("inspParams_codetype", culture) + " " +
                                         rm.GetString("inspParams_toolTypeQR", culture);
                        }
                        else
                        {
                            ret_069[3] = rm.GetString("inspParams_codetype", culture) + " " +
                                         rm.GetString("inspParams_toolTypeMicroQR", culture);
                        }
                        ret_069[4] = rm.GetString("inspParams_toolExpMin", culture) + " " + EXPECTED_MIN;
                        ret_069[5] = rm.GetString("inspParams_toolExpMax", culture) + " " + EXPECTED_MAX;
                        ret_069[6] = rm.GetString("inspParams_ModuleType", culture) + ": " +
                                     rm.GetString("cellColor_" + CELL_COLOR, culture);
                        ret_069[7] = rm.GetString("inspParams_MirroredCode", culture) + ": " +
                                     rm.GetString("mirrorMode_" + MIRROR_MODE, culture);
                        return ret_069;
                }
            }
        }


        /// <summary>
        /// Exposes the ROI adjustable flag as a one-element array of "key:value" text. The getter
        /// yields, for example, "Roi:True". The setter splits the first element on ':' and applies
        /// the second part only when there are exactly two parts.
        /// </summary>
        public string[] TALRONOR_Flags
        {
            get
            {
                string[] val = new string[1];
                val[0] = "Roi:" + Convert.ToString(Roi_Adjustable);

                return val;
            }
            set
            {
                // An empty array throws IndexOutOfRangeException, and "Roi:True:x" splits into
                // three parts and is ignored. The key text is not checked, so "Any:False" also
                // clears the flag, and a value other than true or false text throws
                // FormatException.
                string[] line = value[0].Split(':');
                if (line.Length == 2)
                {
                    Roi_Adjustable = Convert.ToBoolean(line[1]);
                }
            }
        }

        #endregion

        #region private method

        /// <summary>
        /// Version 1.2 block: six typed entries, each a type byte from ParamsTable followed by the
        /// value, holding top-left X and Y, width, height, angle and shape type. This layout has no
        /// adjustable flags and no mode settings.
        /// </summary>
        private bool WriteToolInputParams_10(ref Byte[] stream, ref Int32 offset)
        {
            if (stream == null) { throw new SVSToolException("", ToolType); }

            // ParamsTable.GetByte supplies the tag in front of each value. The 1.x and 2.x readers
            // check or skip exactly one tag byte per value, so every tag here must stay in place.
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.X, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.Y, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(_toolRoi.Alpha, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            return true;
        }

        /// <summary>
        /// Version 2.0 block: a raw Roi_Adjustable byte, then tagged top-left X, Y, width, height
        /// and angle, with no shape type. ReadToolInputParams_20 reads the same sequence and checks
        /// each tag.
        /// </summary>
        private bool WriteToolInputParams_20(ref Byte[] stream, ref Int32 offset)
        {
            if (stream == null) { throw new SVSToolException("", ToolType); }

            // Convert.ToByte(bool) gives 1 for true and 0 for false, and no type byte precedes it.
            stream[offset++] = Convert.ToByte(Roi_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.X, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.Y, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(_toolRoi.Alpha, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            return true;
        }

        /// <summary>
        /// Version 2.1 block. The ROI is stored by its centre and followed by the shape type. Then
        /// come NotGate with its adjustable byte, the check type, the first expected string, the
        /// tagged mode integers and the untagged shape X and Y. NotGate's flag is the only
        /// adjustable flag besides the ROI's in this layout.
        /// </summary>
        private bool WriteToolInputParams_21(ref Byte[] stream, ref Int32 offset)
        {
            if (stream == null) { throw new SVSToolException("", ToolType); }

            stream[offset++] = Convert.ToByte(Roi_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.X, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.Y, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(_toolRoi.Alpha, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }


            // NotGate_Adjustable is a raw byte placed ahead of NotGate's tag. The reader depends
            // on this order.
            stream[offset++] = Convert.ToByte(NotGate_Adjustable);
            stream[offset++] = ParamsTable.GetByte("UCHAR");
            stream[offset++] = Convert.ToByte(NotGate);
            stream[offset++] = ParamsTable.GetByte("UCHAR");
            // Convert.ToByte throws OverflowException for a CHECK_TYPE below 0 or above 255.
            stream[offset++] = Convert.ToByte(CHECK_TYPE);
            // The string is encoded with the 2.1 rules whatever version the caller asked for, and
            // only the first expected string fits in this layout.
            if (!ByteStreamUtilities.WriteString(EXPECTED_STRINGS[0], ref stream, ref offset, "2.1")) { throw new SVSToolException("", ToolType); }
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(EXPECTED_MIN, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(EXPECTED_MAX, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }


            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(CELL_COLOR, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(MIRROR_MODE, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(SPEED_MODE, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(LABEL_MODE, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(EXPECTED_QUALITY, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            // The cast truncates toward zero, so 12.7 becomes 12 and -3.9 becomes -3. No type byte
            // precedes these two values.
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftX, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftY, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            return true;
        }

        /// <summary>
        /// Version 2.2 block: identical to 2.1 up to the expected quality, then a count byte and
        /// one byte per connected input before shape X and Y.
        /// </summary>
        private bool WriteToolInputParams_22(ref Byte[] stream, ref Int32 offset)
        {
            if (stream == null) { throw new SVSToolException("", ToolType); }

            stream[offset++] = Convert.ToByte(Roi_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.X, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.Y, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(_toolRoi.Alpha, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }


            stream[offset++] = Convert.ToByte(NotGate_Adjustable);
            stream[offset++] = ParamsTable.GetByte("UCHAR");
            stream[offset++] = Convert.ToByte(NotGate);
            stream[offset++] = ParamsTable.GetByte("UCHAR");
            stream[offset++] = Convert.ToByte(CHECK_TYPE);
            if (!ByteStreamUtilities.WriteString(EXPECTED_STRINGS[0], ref stream, ref offset, "2.1")) { throw new SVSToolException("", ToolType); }
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(EXPECTED_MIN, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(EXPECTED_MAX, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }


            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(CELL_COLOR, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(MIRROR_MODE, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(SPEED_MODE, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(LABEL_MODE, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(EXPECTED_QUALITY, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            // ReadToolInputParams_22 reads exactly as many position bytes as this count states, so
            // it has to equal the number of bytes the loop below writes.
            stream[offset++] = Convert.ToByte(CountAllowedInputs());
            foreach (LogicalTool inputToCond in inputs)
            {
                if (allowedInputs.Contains(inputToCond))
                {
                    int inputPos = allowedInputs.IndexOf(inputToCond);
                    // Convert.ToByte throws OverflowException for an index above 255.
                    stream[offset++] = Convert.ToByte(inputPos);
                }
            }
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftX, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftY, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            return true;
        }

        /// <summary>
        /// Block for 3.0 and later, written with BSWrite, with each setting preceded by its
        /// adjustable flag. The 5.0 reader settings appear only for version exactly 5.0, and the
        /// mask width depends on whether the version is exactly 3.0. ReadToolInputParams_30 reads
        /// the fields in this same order, so any change has to be made in both.
        /// </summary>
        private bool WriteToolInputParams_30(ref Byte[] stream, ref Int32 offset, string version)
        {
            if (stream == null) { throw new SVSToolException("", ToolType); }

            // Name_Adjustable, which only this layout carries, comes first.
            if (!ByteStreamUtilities.BSWrite(Name_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ByteStreamUtilities.BSWrite(Roi_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            if (!ByteStreamUtilities.BSWrite(_toolRoi.RifCenterLocation.X, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ByteStreamUtilities.BSWrite(_toolRoi.RifCenterLocation.Y, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            if (!ByteStreamUtilities.BSWrite(_toolRoi.RifSize.Width, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ByteStreamUtilities.BSWrite(_toolRoi.RifSize.Height, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            if (!ByteStreamUtilities.BSWrite(_toolRoi.Alpha, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            if (!ByteStreamUtilities.BSWrite(_toolRoi.Type, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }


            if (!ByteStreamUtilities.BSWrite(NotGate_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            // NotGate and CHECK_TYPE are narrowed to a byte, and the reader reads them back as
            // bytes.
            if (!ByteStreamUtilities.BSWrite(Convert.ToByte(NotGate), ref stream, ref offset)) { throw new SVSToolException("", ToolType); }


            if (!ByteStreamUtilities.BSWrite(CheckType_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ByteStreamUtilities.BSWrite(Convert.ToByte(CHECK_TYPE), ref stream, ref offset)) { throw new SVSToolException("", ToolType); }


            if (!ByteStreamUtilities.BSWrite(ExpectedString_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            // The number of strings goes first so the reader can size EXPECTED_STRINGS. Each
            // string then uses the 3.0 string encoding.
            if (!ByteStreamUtilities.BSWrite(EXPECTED_STRINGS.Length, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            foreach (string s in EXPECTED_STRINGS)
            {
                if (!ByteStreamUtilities.WriteString(s, ref stream, ref offset, "3.0")) { throw new SVSToolException("", ToolType); }
            }
            if (!ByteStreamUtilities.BSWrite(ExpectedMin_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ByteStreamUtilities.BSWrite(EXPECTED_MIN, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ByteStreamUtilities.BSWrite(ExpectedMin_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ByteStreamUtilities.BSWrite(EXPECTED_MAX, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }


            if (!ByteStreamUtilities.BSWrite(CellColor_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ByteStreamUtilities.BSWrite(CELL_COLOR, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            if (!ByteStreamUtilities.BSWrite(MirrorMode_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ByteStreamUtilities.BSWrite(MIRROR_MODE, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            if (!ByteStreamUtilities.BSWrite(SpeedMode_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ByteStreamUtilities.BSWrite(SPEED_MODE, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            if (!ByteStreamUtilities.BSWrite(LabelMode_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ByteStreamUtilities.BSWrite(LABEL_MODE, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            if (!ByteStreamUtilities.BSWrite(Quality_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ByteStreamUtilities.BSWrite(EXPECTED_QUALITY, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            if (!ByteStreamUtilities.BSWrite(Auto_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ByteStreamUtilities.BSWrite(AUTO, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            // Reader type, QR mode, available param and the character count limits exist only in
            // the 5.0 layout, so a 4.0 stream lacks them.
            if (InspVersion.CompareVersions(version, "5.0") == 0) //smartcheck2.x
            {
                if (!ByteStreamUtilities.BSWrite(CodeReaderType_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                if (!ByteStreamUtilities.BSWrite(Convert.ToByte(CODE_READER_TYPE), ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

                if (!ByteStreamUtilities.BSWrite(QRMode_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                if (!ByteStreamUtilities.BSWrite(Convert.ToByte(QR_MODE), ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

                if (!ByteStreamUtilities.BSWrite(AvailableParam_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                if (!ByteStreamUtilities.BSWrite(AVAILABLE_PARAM, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

                if (!ByteStreamUtilities.BSWrite(MinCharCount_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                if (!ByteStreamUtilities.BSWrite(MIN_CHAR_COUNT, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

                if (!ByteStreamUtilities.BSWrite(MinCharCount_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                if (!ByteStreamUtilities.BSWrite(MAX_CHAR_COUNT, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            }

            if (!ByteStreamUtilities.BSWrite(Input_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            // In C#'s default unchecked context the (byte) cast keeps only the low 8 bits, so the
            // count can describe at most 255 inputs.
            if (!ByteStreamUtilities.BSWrite((byte)CountAllowedInputs(), ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            foreach (LogicalTool inputToCond in inputs)
            {
                if (allowedInputs.Contains(inputToCond))
                {
                    int inputPos = allowedInputs.IndexOf(inputToCond);
                    if (!ByteStreamUtilities.BSWrite((byte)inputPos, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                }
            }

            // As in 2.1 and 2.2, shape X and Y are truncated to whole numbers, so fractional
            // values do not survive a stream round trip.
            if (!ByteStreamUtilities.BSWrite((int)TopLeftX, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ByteStreamUtilities.BSWrite((int)TopLeftY, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            if (!ByteStreamUtilities.BSWrite(GetResult_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ByteStreamUtilities.BSWrite(GetResults, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            if (!ByteStreamUtilities.BSWrite(IncludedParams_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            // Exactly 3.0 writes the byte mask, which needs BitParamsTable and therefore reader
            // type 0. All later versions write the ushort mask.
            if (InspVersion.CompareVersions(version, "3.0") == 0)
            {
                if (!ByteStreamUtilities.BSWrite(GetBitMaskFromParamsList3(), ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            }
            else
            {
                if (!ByteStreamUtilities.BSWrite(GetBitMaskFromParamsList4(), ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            }

            return true;
        }

        /// <summary>
        /// Reads the version 1.2 block. Each type byte is checked by name through ParamsTable, and
        /// a mismatch throws SVSToolException. ToolRoi is then replaced with a new ROI built from
        /// the top-left position, size and angle.
        /// </summary>
        private bool ReadToolInputParams_10(ref Byte[] stream, ref Int32 offset)
        {
            if (stream == null) { throw new SVSToolException("", ToolType); }

            // GetParamsTypeAsString maps the tag byte back to a type name. Any name other than the
            // expected one throws before the value is read.
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT")) { throw new SVSToolException("", ToolType); }

            int offsetX, offsetY;
            if (!ByteStreamUtilities.ReadInt32LI(out offsetX, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT")) { throw new SVSToolException("", ToolType); }
            if (!ByteStreamUtilities.ReadInt32LI(out offsetY, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT")) { throw new SVSToolException("", ToolType); }
            int imWidth;
            if (!ByteStreamUtilities.ReadInt32LI(out imWidth, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT")) { throw new SVSToolException("", ToolType); }
            int imHeight;
            if (!ByteStreamUtilities.ReadInt32LI(out imHeight, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("DOUBLE")) { throw new SVSToolException("", ToolType); }
            double alpha;
            if (!ByteStreamUtilities.ReadDoubleLI(out alpha, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT")) { throw new SVSToolException("", ToolType); }
            int shape_type;
            // The shape type is read so that offset moves past it.
            if (!ByteStreamUtilities.ReadInt32LI(out shape_type, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            ROI newRoi = SVSToolFactory.CreateToolRoi(toolType, false);
            if (newRoi == null) { throw new SVSToolException("", ToolType); }
            newRoi.RifSize = new Size(imWidth, imHeight);
            newRoi.RifLocation = new Point(offsetX, offsetY);
            newRoi.Alpha = alpha;
            this.ToolRoi = newRoi;

            return true;
        }

        /// <summary>
        /// Reads the 2.0 block written by WriteToolInputParams_20: the adjustable byte, then
        /// tag-checked top-left position, size and angle.
        /// </summary>
        private bool ReadToolInputParams_20(ref Byte[] stream, ref Int32 offset)
        {
            if (stream == null) { throw new SVSToolException("", ToolType); }

            // The first byte is the ROI adjustable flag, and any nonzero value reads as true.
            this.Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT")) { throw new SVSToolException("", ToolType); }
            int offsetX;
            if (!ByteStreamUtilities.ReadInt32LI(out offsetX, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT")) { throw new SVSToolException("", ToolType); }
            int offsetY;
            if (!ByteStreamUtilities.ReadInt32LI(out offsetY, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT")) { throw new SVSToolException("", ToolType); }
            int roiWidth;
            if (!ByteStreamUtilities.ReadInt32LI(out roiWidth, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT")) { throw new SVSToolException("", ToolType); }
            int roiHeight;
            if (!ByteStreamUtilities.ReadInt32LI(out roiHeight, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("DOUBLE")) { throw new SVSToolException("", ToolType); }
            double roiAlpha;
            if (!ByteStreamUtilities.ReadDoubleLI(out roiAlpha, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            // The 2.0 location is the top-left corner, matching the writer.
            ROI newRoi = SVSToolFactory.CreateToolRoi(toolType, false);
            if (newRoi == null) { throw new SVSToolException("", ToolType); }
            newRoi.RifSize = new Size(roiWidth, roiHeight);
            newRoi.RifLocation = new Point(offsetX, offsetY);
            newRoi.Alpha = roiAlpha;
            this.ToolRoi = newRoi;

            return true;
        }

        /// <summary>
        /// Reads the 2.1 block. The first five ROI values are tag-checked. From the shape type on,
        /// each type byte is stepped over with offset++ and not checked.
        /// </summary>
        private bool ReadToolInputParams_21(ref Byte[] stream, ref Int32 offset)
        {
            if (stream == null) { throw new SVSToolException("", ToolType); }

            this.Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT")) { throw new SVSToolException("", ToolType); }
            int centerOffsetX;
            if (!ByteStreamUtilities.ReadInt32LI(out centerOffsetX, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT")) { throw new SVSToolException("", ToolType); }
            int centerOffsetY;
            if (!ByteStreamUtilities.ReadInt32LI(out centerOffsetY, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT")) { throw new SVSToolException("", ToolType); }
            int roiWidth;
            if (!ByteStreamUtilities.ReadInt32LI(out roiWidth, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT")) { throw new SVSToolException("", ToolType); }
            int roiHeight;
            if (!ByteStreamUtilities.ReadInt32LI(out roiHeight, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("DOUBLE")) { throw new SVSToolException("", ToolType); }
            double roiAlpha;
            if (!ByteStreamUtilities.ReadDoubleLI(out roiAlpha, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            offset++;
            int roiType;
            if (!ByteStreamUtilities.ReadInt32LI(out roiType, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            ROI newRoi = SVSToolFactory.CreateToolRoi(toolType, false);
            if (newRoi == null) { throw new SVSToolException("", ToolType); }
            newRoi.RifSize = new Size(roiWidth, roiHeight);
            // The ROI is positioned by its centre, matching WriteToolInputParams_21.
            newRoi.RifCenterLocation = new Point(centerOffsetX, centerOffsetY);
            newRoi.Alpha = roiAlpha;
            newRoi.Type = roiType;
            this.ToolRoi = newRoi;

            // NotGate_Adjustable comes before NotGate's tag, so the skip follows it. Any nonzero
            // byte reads as true.
            NotGate_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            NotGate = Convert.ToBoolean(stream[offset++]);
            offset++;
            CHECK_TYPE = Convert.ToInt32(stream[offset++]);

            string expectedString1 = "";
            if (!ByteStreamUtilities.ReadString(out expectedString1, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            // Fills slot 0 of the existing array and leaves its length unchanged.
            EXPECTED_STRINGS[0] = expectedString1;

            offset++;
            int expectedMin;
            if (!ByteStreamUtilities.ReadInt32LI(out expectedMin, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            EXPECTED_MIN = expectedMin;
            offset++;
            int expectedMax;
            if (!ByteStreamUtilities.ReadInt32LI(out expectedMax, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            EXPECTED_MAX = expectedMax;

            offset++;
            int cellColor;
            if (!ByteStreamUtilities.ReadInt32LI(out cellColor, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            CELL_COLOR = cellColor;
            offset++;
            int mirrorMode;
            if (!ByteStreamUtilities.ReadInt32LI(out mirrorMode, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            MIRROR_MODE = mirrorMode;
            offset++;
            int speedMode;
            if (!ByteStreamUtilities.ReadInt32LI(out speedMode, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            SPEED_MODE = speedMode;
            offset++;
            int labelMode;
            if (!ByteStreamUtilities.ReadInt32LI(out labelMode, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            LABEL_MODE = labelMode;
            offset++;
            int expectedQuality;
            if (!ByteStreamUtilities.ReadInt32LI(out expectedQuality, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            EXPECTED_QUALITY = expectedQuality;

            // Shape X and Y are untagged and follow the expected quality directly.
            int topLeftX;
            if (!ByteStreamUtilities.ReadInt32LI(out topLeftX, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            TopLeftX = topLeftX;
            int topLeftY;
            if (!ByteStreamUtilities.ReadInt32LI(out topLeftY, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            TopLeftY = topLeftY;

            return true;
        }

        /// <summary>
        /// Reads the 2.2 block: the 2.1 sequence plus the input count and positions before shape X
        /// and Y.
        /// </summary>
        private bool ReadToolInputParams_22(ref Byte[] stream, ref Int32 offset)
        {
            if (stream == null) { throw new SVSToolException("", ToolType); }

            this.Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT")) { throw new SVSToolException("", ToolType); }
            int centerOffsetX;
            if (!ByteStreamUtilities.ReadInt32LI(out centerOffsetX, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT")) { throw new SVSToolException("", ToolType); }
            int centerOffsetY;
            if (!ByteStreamUtilities.ReadInt32LI(out centerOffsetY, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT")) { throw new SVSToolException("", ToolType); }
            int roiWidth;
            if (!ByteStreamUtilities.ReadInt32LI(out roiWidth, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT")) { throw new SVSToolException("", ToolType); }
            int roiHeight;
            if (!ByteStreamUtilities.ReadInt32LI(out roiHeight, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("DOUBLE")) { throw new SVSToolException("", ToolType); }
            double roiAlpha;
            if (!ByteStreamUtilities.ReadDoubleLI(out roiAlpha, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            offset++;
            int roiType;
            if (!ByteStreamUtilities.ReadInt32LI(out roiType, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            ROI newRoi = SVSToolFactory.CreateToolRoi(toolType, false);
            if (newRoi == null) { throw new SVSToolException("", ToolType); }
            newRoi.RifSize = new Size(roiWidth, roiHeight);
            newRoi.RifCenterLocation = new Point(centerOffsetX, centerOffsetY);
            newRoi.Alpha = roiAlpha;
            newRoi.Type = roiType;
            this.ToolRoi = newRoi;

            NotGate_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            NotGate = Convert.ToBoolean(stream[offset++]);
            offset++;

            CHECK_TYPE = Convert.ToInt32(stream[offset++]);

            string expectedString1 = "";
            if (!ByteStreamUtilities.ReadString(out expectedString1, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            EXPECTED_STRINGS[0] = expectedString1;

            offset++;
            int expectedMin;
            if (!ByteStreamUtilities.ReadInt32LI(out expectedMin, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            EXPECTED_MIN = expectedMin;
            offset++;
            int expectedMax;
            if (!ByteStreamUtilities.ReadInt32LI(out expectedMax, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            EXPECTED_MAX = expectedMax;

            offset++;
            int cellColor;
            if (!ByteStreamUtilities.ReadInt32LI(out cellColor, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            CELL_COLOR = cellColor;
            offset++;
            int mirrorMode;
            if (!ByteStreamUtilities.ReadInt32LI(out mirrorMode, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            MIRROR_MODE = mirrorMode;
            offset++;
            int speedMode;
            if (!ByteStreamUtilities.ReadInt32LI(out speedMode, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            SPEED_MODE = speedMode;
            offset++;
            int labelMode;
            if (!ByteStreamUtilities.ReadInt32LI(out labelMode, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            LABEL_MODE = labelMode;
            offset++;
            int expectedQuality;
            if (!ByteStreamUtilities.ReadInt32LI(out expectedQuality, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            EXPECTED_QUALITY = expectedQuality;

            // A count byte, then one byte per input. inputsPositions is cleared first, so
            // afterward it holds exactly these positions.
            int numInputs = Convert.ToInt32(stream[offset++]);
            inputsPositions.Clear();
            for (int i = 0; i < numInputs; i++) //can be only one
            {
                inputsPositions.Add(Convert.ToInt32(stream[offset++]));
            }

            int topLeftX;
            if (!ByteStreamUtilities.ReadInt32LI(out topLeftX, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            TopLeftX = topLeftX;

            int topLeftY;
            if (!ByteStreamUtilities.ReadInt32LI(out topLeftY, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            TopLeftY = topLeftY;

            return true;
        }

        /// <summary>
        /// Reads the block for 3.0 and later in the order WriteToolInputParams_30 writes it, with
        /// the adjustable flags read straight into their fields through BSRead. The expected-string
        /// count is bounded by the bytes left before the array is allocated, and the 5.0 reader
        /// settings are read only for version exactly 5.0.
        /// </summary>
        private bool ReadToolInputParams_30(ref Byte[] stream, ref Int32 offset, string version)
        {
            if (stream == null) { throw new SVSToolException("", ToolType); }

            // Fields passed with out change as soon as each read succeeds, so a throw part way
            // through leaves a mix of old and new settings.
            if (!ByteStreamUtilities.BSRead(out Name_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ByteStreamUtilities.BSRead(out Roi_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            int centerOffsetX;
            if (!ByteStreamUtilities.BSRead(out centerOffsetX, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            int centerOffsetY;
            if (!ByteStreamUtilities.BSRead(out centerOffsetY, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            int roiWidth;
            if (!ByteStreamUtilities.BSRead(out roiWidth, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            int roiHeight;
            if (!ByteStreamUtilities.BSRead(out roiHeight, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            double roiAlpha;
            if (!ByteStreamUtilities.BSRead(out roiAlpha, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            int roiType;
            if (!ByteStreamUtilities.BSRead(out roiType, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            ROI newRoi = SVSToolFactory.CreateToolRoi(toolType, false);
            if (newRoi == null) { throw new SVSToolException("", ToolType); }
            newRoi.RifSize = new Size(roiWidth, roiHeight);
            newRoi.RifCenterLocation = new Point(centerOffsetX, centerOffsetY);
            newRoi.Alpha = roiAlpha;
            newRoi.Type = roiType;
            this.ToolRoi = newRoi;

            if (!ByteStreamUtilities.BSRead(out NotGate_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            byte tempNotGate;
            if (!ByteStreamUtilities.BSRead(out tempNotGate, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            // The byte is turned back into a bool, and any nonzero value means true.
            this.NotGate = Convert.ToBoolean(tempNotGate);


            if (!ByteStreamUtilities.BSRead(out CheckType_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            byte tempCheckType;
            if (!ByteStreamUtilities.BSRead(out tempCheckType, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            this.CHECK_TYPE = (int)tempCheckType;


            if (!ByteStreamUtilities.BSRead(out ExpectedString_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            int numStrings;
            if (!ByteStreamUtilities.BSRead(out numStrings, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            // For example, a count of 10 with only 4 bytes left throws before the array is built.
            if ((numStrings < 0) || (numStrings > stream.Length - offset)) { throw new SVSToolException("", ToolType); }
            EXPECTED_STRINGS = new string[numStrings];
            for (int i = 0; i < numStrings; i++)
            {
                string str = "";
                if (!ByteStreamUtilities.ReadString(out str, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                EXPECTED_STRINGS[i] = str;
            }


            int expectedMin = 0;
            if (!ByteStreamUtilities.BSRead(out ExpectedMin_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ByteStreamUtilities.BSRead(out expectedMin, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            EXPECTED_MIN = expectedMin;

            int expectedMax = 0;
            if (!ByteStreamUtilities.BSRead(out ExpectedMax_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            ExpectedMax_Adjustable = ExpectedMin_Adjustable;
            if (!ByteStreamUtilities.BSRead(out expectedMax, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            EXPECTED_MAX = expectedMax;


            int cellColor = 0;
            if (!ByteStreamUtilities.BSRead(out CellColor_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ByteStreamUtilities.BSRead(out cellColor, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            CELL_COLOR = cellColor;

            int mirrorMode = 0;
            if (!ByteStreamUtilities.BSRead(out MirrorMode_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ByteStreamUtilities.BSRead(out mirrorMode, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            MIRROR_MODE = mirrorMode;

            int speedMode = 0;
            if (!ByteStreamUtilities.BSRead(out SpeedMode_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ByteStreamUtilities.BSRead(out speedMode, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            SPEED_MODE = speedMode;

            int labelMode = 0;
            if (!ByteStreamUtilities.BSRead(out LabelMode_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ByteStreamUtilities.BSRead(out labelMode, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            LABEL_MODE = labelMode;

            int expectedQuality = 0;
            if (!ByteStreamUtilities.BSRead(out Quality_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ByteStreamUtilities.BSRead(out expectedQuality, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            EXPECTED_QUALITY = expectedQuality;

            bool autoMode = false;
            if (!ByteStreamUtilities.BSRead(out Auto_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ByteStreamUtilities.BSRead(out autoMode, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            AUTO = autoMode;


            if (InspVersion.CompareVersions(version, "5.0") == 0) //smartcheck2.x
            {
                byte reader_type;
                if (!ByteStreamUtilities.BSRead(out CodeReaderType_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                if (!ByteStreamUtilities.BSRead(out reader_type, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                CODE_READER_TYPE = reader_type;

                byte qrm;
                if (!ByteStreamUtilities.BSRead(out QRMode_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                if (!ByteStreamUtilities.BSRead(out qrm, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                QR_MODE = qrm;

                int ap = 0;
                if (!ByteStreamUtilities.BSRead(out AvailableParam_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                if (!ByteStreamUtilities.BSRead(out ap, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                AVAILABLE_PARAM = ap;

                int minCharCount = 0;
                if (!ByteStreamUtilities.BSRead(out MinCharCount_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                if (!ByteStreamUtilities.BSRead(out minCharCount, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                MIN_CHAR_COUNT = minCharCount;

                int maxCharCount = 0;
                if (!ByteStreamUtilities.BSRead(out MaxCharCount_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                if (!ByteStreamUtilities.BSRead(out maxCharCount, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                MAX_CHAR_COUNT = maxCharCount;
            }

            if (!ByteStreamUtilities.BSRead(out Input_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            byte numInputs;
            if (!ByteStreamUtilities.BSRead(out numInputs, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            // The input count is a single byte, so at most 255 positions are read. The list is
            // cleared before it is filled.
            inputsPositions.Clear();
            for (int i = 0; i < numInputs; i++)
            {
                byte pos;
                if (!ByteStreamUtilities.BSRead(out pos, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                inputsPositions.Add(Convert.ToInt32(pos));
            }

            int topLeftX;
            if (!ByteStreamUtilities.BSRead(out topLeftX, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            TopLeftX = topLeftX;
            int topLeftY;
            if (!ByteStreamUtilities.BSRead(out topLeftY, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            TopLeftY = topLeftY;

            if (!ByteStreamUtilities.BSRead(out GetResult_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            if (!ByteStreamUtilities.BSRead(out getResults, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }

            if (!ByteStreamUtilities.BSRead(out IncludedParams_Adjustable, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
            // The mask width must match the writer: one byte for exactly 3.0 and a ushort for
            // every other version.
            if (InspVersion.CompareVersions(version, "3.0") == 0)
            {
                byte mask;
                if (!ByteStreamUtilities.BSRead(out mask, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                SetParamsListFromBitMask(mask);
            }
            else
            {
                ushort mask;
                if (!ByteStreamUtilities.BSRead(out mask, ref stream, ref offset)) { throw new SVSToolException("", ToolType); }
                SetParamsListFromBitMask(mask);
            }
            
            return true;
        }

        /// <summary>
        /// Returns five lines: the name, the execution time in ms with two decimals, passes and
        /// fails with their share of PartCounter, and the total. Percentages are rounded by
        /// Convert.ToInt32, which rounds halves to even: 1 pass in 8 parts is 12.5% and shows as
        /// 12%, and 2 in 3 is 66.67% and shows as 67%.
        /// </summary>
        public string[] Statistics(CultureInfo culture)
        {
            var rm = new ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", GetType().Assembly);

            string[] sRet = new string[5];

            double performance = ExecutionTime;
            double numOk = 0.0;
            double numNg = 0.0;

            // Without this guard, 0 / 0 would give NaN, which Convert.ToInt32 rejects with
            // OverflowException. With no parts both shares stay 0.
            if (PartCounter != 0)
            {
                numOk = (Convert.ToDouble(PartPassCounter) / Convert.ToDouble(PartCounter)) * 100.0;
                numNg = (Convert.ToDouble(PartFailCounter) / Convert.ToDouble(PartCounter)) * 100.0;
            }
            sRet[0] = this.ToolName;
            // The format uses the current culture, so 3.456 shows as "3.46 ms" or "3,46 ms".
            sRet[1] = string.Format("{0:0.00}", performance) + " ms";
            sRet[2] = PartPassCounter + " " + rm.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(numOk).ToString() + "% )";
            sRet[3] = PartFailCounter + " " + rm.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(numNg).ToString() + "% )";
            sRet[4] = PartCounter + " " + rm.GetString("inspParams_partUnits", culture);

            return sRet;
        }

        /// <summary>
        /// Only reports whether this tool's settings fit newVersion and changes nothing. Reader
        /// types 2 and 3 need 5.0 or later, otherwise check type 3 needs 4.0 or later, and anything
        /// else needs 2.1 or later. The reader-type test wins, so reader type 2 with check type 3
        /// and target 4.0 gives false.
        /// </summary>
        public bool ConvertVersion(string newVersion)
        {
            if ((CODE_READER_TYPE == 2) || (CODE_READER_TYPE == 3))
            {
                if (InspVersion.CompareVersions(newVersion, "5.0") >= 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (CHECK_TYPE == 3)
            {
                if (InspVersion.CompareVersions(newVersion, "4.0") >= 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (InspVersion.CompareVersions(newVersion, "2.1") >= 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Builds the 8-bit included-params mask for version 3.0 from ParamsList. It starts at 0xFF
        /// and sets or clears the bit of each of the first eight entries, in dictionary enumeration
        /// order, through BitParamsTable. A key missing from that table throws
        /// KeyNotFoundException, and the table is non-null only for reader type 0.
        /// </summary>
        protected byte GetBitMaskFromParamsList3()
        {
            byte mask = 0xFF;
            int count = 0;
            foreach (KeyValuePair<string, bool> pair in ParamsList)
            {
                // Entries past the eighth are ignored; with ten entries the ninth and tenth never
                // touch the mask. Bits that no visited entry names keep their starting value.
                if (count >= 8)
                {
                    break;
                }
                if (pair.Value)
                {
                    ByteStreamUtilities.MaskSet(ref mask, BitParamsTable[pair.Key]);
                }
                else
                {
                    ByteStreamUtilities.MaskUnSet(ref mask, BitParamsTable[pair.Key]);
                }
                count++;
            }
            return mask;
        }

        /// <summary>
        /// 16-bit version used by the layouts after 3.0. It starts at 0 and sets or clears the bit
        /// of every ParamsList entry through BitParamsTableShort, so every key in ParamsList must
        /// exist in the table chosen for the current reader type.
        /// </summary>
        protected ushort GetBitMaskFromParamsList4()
        {
            ushort mask = 0x0000;
            foreach (KeyValuePair<string, bool> pair in ParamsList)
            {
                if (pair.Value)
                {
                    ByteStreamUtilities.MaskSet(ref mask, BitParamsTableShort[pair.Key]);
                }
                else
                {
                    ByteStreamUtilities.MaskUnSet(ref mask, BitParamsTableShort[pair.Key]);
                }
            }
            return mask;
        }

        /// <summary>
        /// Decodes a 16-bit mask into ParamsList: each name in BitParamsTableShort gets the result
        /// of testing its bit. The indexer adds names missing from ParamsList, and names that are
        /// not in the table keep their value.
        /// </summary>
        protected void SetParamsListFromBitMask(ushort mask)
        {
            foreach (string key in BitParamsTableShort.Keys)
            {
                ParamsList[key] = ByteStreamUtilities.MaskTest(mask, BitParamsTableShort[key]);
            }
        }

        /// <summary>
        /// 8-bit counterpart for version 3.0, using BitParamsTable, so it needs reader type 0.
        /// Overload resolution picks it when the caller passes a byte, as the 3.0 paths do.
        /// </summary>
        protected void SetParamsListFromBitMask(byte mask)
        {
            foreach (string key in BitParamsTable.Keys)
            {
                ParamsList[key] = ByteStreamUtilities.MaskTest(mask, BitParamsTable[key]);
            }
        }

        #endregion

        #region SVSInspectionElement Members

        /// <summary>
        /// Explicit interface member that returns the tool's own ParamsList dictionary, the same
        /// object the mask methods read and write, so changes made through it affect the tool.
        /// </summary>
        Dictionary<string, bool> SVSInspectionElement.ParamsList
        {
            get
            {
                return ParamsList;
            }
        }

        #endregion
    }
}
