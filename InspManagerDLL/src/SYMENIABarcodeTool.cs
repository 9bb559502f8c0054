/*
 * Persists a barcode inspection tool's settings and reads back its run results in two forms: a
 * versioned binary byte stream and an XML element tree. Each public entry point compares the
 * caller's version string with InspVersion.CompareVersions and hands off to a per-version reader
 * or writer, so a stream must be read with the version it was written for. The stream writer
 * reserves a four-byte length, fills in the fields, then patches in the real length, while the
 * readers advance one shared offset through tagged values. Decoded codes, grades and counters land
 * in inherited state, which ToStringArray and Statistics turn into localized text rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Xml;
using WPFResourceLibrary.Shared;
using VisionToolLibrary5;
using VisionToolLibrary5.Utils;
using System.Text;
using System.Collections.Specialized;
using SYMENIAToolFactory = InspManagerDLL.SVSToolFactory;
using SYMENIAInspectionElement = InspManagerDLL.SVSInspectionElement;

namespace InspManagerDLL
{
    /// <summary>
    /// Adds stream and XML persistence to the inherited barcode inspection state. The constructors
    /// fill BitParamsTable, which GetBitMaskFromParamsList and SetParamsListFromBitMask use to
    /// convert between the ParamsList flags and the ushort mask stored as included_params in XML
    /// and streams. Every version-dependent method tests versions in the same shape: an open range
    /// up to 1.2, exact matches for the middle versions, and an open range from 4.0 or 5.0 upward
    /// for the newest layout.
    /// </summary>
    internal class SYMENIABarcodeTool : BarcodeTool, SYMENIAInspectionElement
    {
        #region constants

        /// <summary>
        /// Element names for the tool node, its params element and the ROI children. The XML
        /// writers and SetParamsFromXmlNode both use them, so changing a value here makes files
        /// written before the change unreadable. NameNodeName and InputParamNameNodeName are both
        /// "name", so the loader depends on the order in which the writers append elements.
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
        private const string InputParamNameNodeName = "name";
        private const string InputParamValueNodeName = "value";
        private const string InputParamAdjustableNodeName = "adjustable";
        /// <summary>
        /// Text placed in each param's name element. The LoadXmlInputParams methods compare
        /// incoming names with these using exact, case-sensitive Equals, so a param whose name
        /// differs only in case falls through to the unknown-node log and is not applied.
        /// </summary>
        private const string ReversedNodeNameInnerText = "reversed_logic";
        private const string CheckTypeNodeNameInnerText = "check_type";
        private const string ExpectedStringNodeNameInnerText = "expected_string";
        private const string ExpectedTypeCodeNodeNameInnerText = "expected_type_code";
        private const string CheckSumC39NodeNameInnerText = "check_sum_C39";
        private const string CheckSumI25NodeNameInnerText = "check_sum_I25";
        private const string ExpectedQualityNodeNameInnerText = "expected_quality";
        private const string NameAdjustableNodeName = "name_adjustable";

        private const string QualityParamsNodeNameInnerText = "quality_params";
        private const string ExpectedMinNodeNameInnerText = "expected_min";
        private const string ExpectedMaxNodeNameInnerText = "expected_max";
        private const string AutoNodeNameInnerText = "auto";
        private const string ExpectedMinCharNodeNameInnerText = "expected_min_char";
        private const string ExpectedMaxCharNodeNameInnerText = "expected_max_char";
        private const string ConnectedInputNodeNameInnerText = "input_name";
        private const string ShapeXNodeNameInnertext = "shape_X";
        private const string ShapeYNodeNameInnerText = "shape_Y";
        private const string GetResultsNodeNameInnerText = "get_results";
        private const string IncludedParamsNodeNameInnerText = "included_params";
        private const string ShortInterleavedNodeNameInnerText = "short_interleaved";

        /// <summary>
        /// Size terms for GetToolDim. TOOLENDIM is the four bytes of the leading record length, and
        /// TOOLENDIM + 1 is the overhead counted for each string. TOOLLENOFFSET adds nothing to any
        /// of the sums.
        /// </summary>
        private const int TOOLLENOFFSET = 0;
        private const int TOOLENDIM = 4;
        private const int TOOLNAMEDIM = 256;

        #endregion constants

        // parameters bit mask table
        protected Dictionary<string, ushort> BitParamsTable = null;

        /// <summary>
        /// Locator position and angle, read from result streams of version 4.0 or later.
        /// SetResultFromStream overwrites them, and only the LINE_INSPECTION branch of
        /// ToStringArray shows them. When an older result stream is read they keep their previous
        /// values.
        /// </summary>
        private int locatorResultX = 0;
        private int locatorResultY = 0;
        private int locatorResultA = 0;

        #region TOOLS STATIC PARAMETERS

        /// <summary>
        /// Every GetToolDim call assigns this field before returning it, so the starting 295 never
        /// reaches a caller through that method. It holds the size computed by the latest call, for
        /// whatever version that call asked for.
        /// </summary>
        private int TOOLDIM = 295;
        /// <summary>
        /// GetInputParamsNumber sets this to 7 before returning it, so the starting 9 never reaches
        /// a caller through that method.
        /// </summary>
        private int TOOLINPUTPARAMSNUMBER = 9;

        #endregion TOOLS STATIC PARAMETERS

        #region constructors

        /// <summary>
        /// Builds the default mask table. Each reportable ParamsList key gets its own power-of-two
        /// bit, so the keys can be combined in one ushort without overlap. Bit 64 belongs to no key
        /// in either table.
        /// </summary>
        public SYMENIABarcodeTool()
        {
            // The parameterless constructor sets the tool type itself. The checkType constructor
            // below sets only the mask table and leaves the type to the base class.
            toolType = ToolType.BARCODE;

            BitParamsTable = new Dictionary<string, ushort>();
            // Keys must match the keys used in ParamsList. GetBitMaskFromParamsList looks up every
            // ParamsList key in this table, and SetParamsListFromBitMask writes every table key
            // back into ParamsList.
            this.BitParamsTable.Add("toolName", 1);
            this.BitParamsTable.Add("logicResult", 2);
            this.BitParamsTable.Add("ROI_X", 4);
            this.BitParamsTable.Add("ROI_Y", 8);
            this.BitParamsTable.Add("ROI_alpha", 16);
            this.BitParamsTable.Add("objNumber", 32);
            this.BitParamsTable.Add("codeType", 128);
            this.BitParamsTable.Add("resString", 256);
            this.BitParamsTable.Add("qualityVal", 512);
            // qualityDetails takes 16384, the highest bit used. It still fits the ushort mask,
            // whose maximum is 65535.
            this.BitParamsTable.Add("qualityDetails", 16384);
            this.BitParamsTable.Add("foundCharCount", 1024);
        }

        /// <summary>
        /// Lets the base constructor apply checkType first, so the switch below sees CHECK_TYPE as
        /// the base constructor left it. The choice of table fixes which ParamsList keys a mask can
        /// reach for the tool's whole life, because nothing else in this class rebuilds
        /// BitParamsTable.
        /// </summary>
        public SYMENIABarcodeTool(int checkType) : base(checkType)
        {
            switch (this.CHECK_TYPE)
            {
                // Line inspection reports the located position and angle, so it gains resX, resY
                // and resAlpha at 2048, 4096 and 8192 and drops objNumber. A mask read for this
                // mode with bit 32 set has no effect on that bit, because SetParamsListFromBitMask
                // walks only this table's keys.
                case BarcodeTool.LINE_INSPECTION:
                BitParamsTable = new Dictionary<string, ushort>();
                this.BitParamsTable.Add("toolName", 1);
                this.BitParamsTable.Add("logicResult", 2);
                this.BitParamsTable.Add("ROI_X", 4);
                this.BitParamsTable.Add("ROI_Y", 8);
                this.BitParamsTable.Add("ROI_alpha", 16);
                this.BitParamsTable.Add("codeType", 128);
                this.BitParamsTable.Add("resString", 256);
                this.BitParamsTable.Add("qualityVal", 512);
                this.BitParamsTable.Add("qualityDetails", 16384);
                this.BitParamsTable.Add("foundCharCount", 1024);
                this.BitParamsTable.Add("resX", 2048);
                this.BitParamsTable.Add("resY", 4096);
                this.BitParamsTable.Add("resAlpha", 8192);
                    break;

                // Every other check type gets the same keys and bits as the parameterless
                // constructor, including objNumber at bit 32 and none of the position keys.
                default:
                BitParamsTable = new Dictionary<string, ushort>();
                this.BitParamsTable.Add("toolName", 1);
                this.BitParamsTable.Add("logicResult", 2);
                this.BitParamsTable.Add("ROI_X", 4);
                this.BitParamsTable.Add("ROI_Y", 8);
                this.BitParamsTable.Add("ROI_alpha", 16);
                this.BitParamsTable.Add("objNumber", 32);
                this.BitParamsTable.Add("codeType", 128);
                this.BitParamsTable.Add("resString", 256);
                this.BitParamsTable.Add("qualityVal", 512);
                this.BitParamsTable.Add("qualityDetails", 16384);
                this.BitParamsTable.Add("foundCharCount", 1024);
                    break;
            }
        }

        #endregion constructors

        #region GetTool dimension in bytes

        /// <summary>
        /// Return tool dimension [byte] according to OS6 version
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public int GetToolDim(string version)
        {
            // The sizes follow the writers. Each tagged int or double takes a 1-byte type tag plus
            // 4 or 8 bytes, which gives the 5s and 9s, and TOOLENDIM + 1 is the string-length
            // overhead counted for each string. With version 1.2 and the name "BC" (2 bytes), the
            // result is 0+4+1+2+4+1+1+20+9+5 = 47.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
                TOOLDIM = TOOLLENOFFSET + TOOLENDIM + 1 + Encoding.ASCII.GetBytes(ToolName).Length + TOOLENDIM + 1 + 1 + 5 + 5 + 5 + 5 + 9 + 5;
            else if (InspVersion.CompareVersions(version, "2.0") == 0)
                TOOLDIM = TOOLLENOFFSET + TOOLENDIM + 1 + Encoding.ASCII.GetBytes(ToolName).Length + TOOLENDIM + 1 + 1 + 1 + 5 + 5 + 5 + 5 + 9;
            else if (InspVersion.CompareVersions(version, "2.1") == 0)
                TOOLDIM = TOOLLENOFFSET + TOOLENDIM + 1 + Encoding.UTF8.GetBytes(ToolName).Length + TOOLENDIM + 1 + 1 + 1 + 5 + 5 + 5 + 5 + 9 +
                            5 + 3 +
                            2 + Encoding.UTF8.GetBytes(EXPECTED_STRINGS[0]).Length + TOOLENDIM + 1 + 5 +
                            2 + 2 + 2 + 5 + 4 + 4;
            else if (InspVersion.CompareVersions(version, "2.2") == 0)
                TOOLDIM = TOOLLENOFFSET + TOOLENDIM + 1 + Encoding.UTF8.GetBytes(ToolName).Length + TOOLENDIM + 1 + 1 + 1 + 5 + 5 + 5 + 5 + 9 +
                            5 + 3 +
                            2 + Encoding.UTF8.GetBytes(EXPECTED_STRINGS[0]).Length + TOOLENDIM + 1 + 5 +
                            2 + 2 + 2 + 5 +
                            1 + inputs.Count + 4 + 4;
            else if (InspVersion.CompareVersions(version, "3.0") == 0)
            {
                 // From 3.0 on, the sum follows WriteToolInputParams_30. It counts the leading
                 // length, the type byte, the name with its overhead and the params count byte,
                 // then fixed sizes for the ROI block and for each adjustable-flag and value pair.
                 // It adds 2 bytes for each entry of inputs, and the loop below adds the expected
                 // strings.
                 TOOLDIM = TOOLLENOFFSET + TOOLENDIM + 1 + Encoding.UTF8.GetBytes(ToolName).Length + TOOLENDIM + 
                            1 + 1 + 
                            2 + 2 + 
                            5 + 5 + 5 + 5 + 9 +
                            5 + 4 + 4 +
                            7 + 4 + 4 +
                            7 + 7 + 7 +
                            4 + 4 +
                            2 * inputs.Count + 
                            7 + 5 + 5 + 4 + 5;
                // Each expected string adds its UTF-8 byte length plus the TOOLENDIM + 1 string
                // overhead. With two strings "AB" and "ÄB" (2 and 3 UTF-8 bytes), the loop adds 7
                // + 8 = 15 to the fixed part.
                for (int i = 0; i < EXPECTED_STRINGS.Length; i++)
                {
                    TOOLDIM += Encoding.UTF8.GetBytes(EXPECTED_STRINGS[i]).Length + TOOLENDIM + 1;
                }
            }
            else if (InspVersion.CompareVersions(version, "4.0") == 0)
            {
                // Same as the 3.0 size plus 7 + 7 for the minimum and maximum expected
                // character-count pairs that WriteToolInputParams_40 appends after the 3.0 block.
                TOOLDIM = TOOLLENOFFSET + TOOLENDIM + 1 + Encoding.UTF8.GetBytes(ToolName).Length + TOOLENDIM + 
                            1 + 1 + 
                            2 + 2 + 
                            5 + 5 + 5 + 5 + 9 +
                            5 + 4 + 4 +
                            7 + 4 + 4 +
                            7 + 7 + 7 +
                            4 + 4 +
                            2 * inputs.Count + 
                            7 + 5 + 5 + 4 + 5 + 7 + 7;
                for (int i = 0; i < EXPECTED_STRINGS.Length; i++)
                {
                    TOOLDIM += Encoding.UTF8.GetBytes(EXPECTED_STRINGS[i]).Length + TOOLENDIM + 1;
                }
            }
            else if (InspVersion.CompareVersions(version, "5.0") >= 0)
            {
                // Every version from 5.0 upward adds 4 more bytes to the 4.0 size, for the
                // short-interleaved adjustable flag and its value.
                TOOLDIM = TOOLLENOFFSET + TOOLENDIM + 1 + Encoding.UTF8.GetBytes(ToolName).Length + TOOLENDIM + 
                            1 + 1 + 
                            2 + 2 + 
                            5 + 5 + 5 + 5 + 9 +
                            5 + 4 + 4 +
                            7 + 4 + 4 +
                            7 + 7 + 7 +
                            4 + 4 +
                            2 * inputs.Count + 
                            7 + 5 + 5 + 4 + 5 + 7 + 7 + 4;
                for (int i = 0; i < EXPECTED_STRINGS.Length; i++)
                {
                    TOOLDIM += Encoding.UTF8.GetBytes(EXPECTED_STRINGS[i]).Length + TOOLENDIM + 1;
                }
            }
            else
                TOOLDIM = 0;

            // Versions that match no branch, such as 1.5 or 2.5, give 0. Names before 2.1 are
            // measured in ASCII and later ones in UTF-8, so a name with non-ASCII letters counts
            // more bytes from 2.1.
            return TOOLDIM;
        }

        /// <summary>
        /// Returns 7 for every version. GetParamsAsStream writes this value as the params count
        /// byte, and SetParamsFromStream compares the incoming byte with it but only logs a
        /// mismatch.
        /// </summary>
        private int GetInputParamsNumber(string version)
        {
            TOOLINPUTPARAMSNUMBER = 7;
            return TOOLINPUTPARAMSNUMBER;
        }

        #endregion GetTool Dim in bytes

        #region GetParams and SetParams for stream

        /// <summary>
        /// Set tool parameters onto a stream
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="offset"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public bool GetParamsAsStream(ref byte[] stream, ref int offset, string version)
        {
            // GetToolDim also refreshes TOOLDIM here. The comparison uses the whole buffer length,
            // not the space left after offset, so a caller that writes several tools into one
            // buffer must size it for all of them and track offsets itself.
            if (stream == null || stream.Length < GetToolDim(version))
            {
                throw new SYMENIAToolException("Null stream or error in stream length", this.ToolType);
            }

            // Remembers where this tool's record starts, so the length field written next can be
            // patched once the real size is known.
            int inputOffset = offset;

            // Writes the computed size as a placeholder length. The lines below overwrite it with
            // the number of bytes actually written, which includes these four length bytes.
            if (!ByteStreamUtilities.WriteUInt32LI(Convert.ToUInt32(GetToolDim(version)), ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing dummyLen", this.ToolType);
            }

            // write tool type
            stream[offset++] = Convert.ToByte(this.ToolType);

            // write tool name
            if (!ByteStreamUtilities.WriteString(this.ToolName, ref stream, ref offset, version))
            {
                throw new SYMENIAToolException("Error writing ToolName", this.ToolType);
            }

            // write input params number
            Byte paramsCount = Convert.ToByte(GetInputParamsNumber(version));
            // The count byte is 7 for every version (see GetInputParamsNumber). It is written
            // before the version-specific fields, and readers only log it when it differs.
            stream[offset++] = paramsCount;

            // write input params
            bool error = false;
            // The writers return true on success, so error actually holds success here. A version
            // between the known ones, such as 1.5, runs no writer, leaves the flag false and makes
            // the method return false without patching the length. Versions from 4.0 upward share
            // one writer, which adds the 5.0 fields itself.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
                error = WriteToolInputParams_10(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "2.0") == 0)
                error = WriteToolInputParams_20(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "2.1") == 0)
                error = WriteToolInputParams_21(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "2.2") == 0)
                error = WriteToolInputParams_22(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "3.0") == 0)
                error = WriteToolInputParams_30(ref stream, ref offset, version);
            else if (InspVersion.CompareVersions(version, "4.0") >= 0)
                error = WriteToolInputParams_40(ref stream, ref offset, version);

            if (!error)
            {
                return false;
            }

            // The real record size counts from the length field itself. For example, a record that
            // starts at offset 100 and ends at offset 147 stores 47.
            int toolDim = offset - inputOffset;

            // A copy of the start offset is advanced by the write, so the caller's offset stays at
            // the end of the record, ready for the next tool.
            int tempoffset = inputOffset;
            if (!ByteStreamUtilities.WriteInt32LI(toolDim, ref stream, ref tempoffset))
            {
                throw new SYMENIAToolException("Error writing toolDimension", this.ToolType);
            }

            return true;
        }

        /// <summary>
        /// Set tool parameters from stream
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="offset"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public bool SetParamsFromStream(ref byte[] stream, ref int offset, string version)
        {
            if (stream == null)
            {
                throw new SYMENIAToolException("Null stream or error in stream length", this.ToolType);
            }

            // Reads past the four-byte record length that GetParamsAsStream wrote. After that,
            // parsing relies on each field's own encoding, and the stored length is not compared
            // with the bytes consumed. The type byte that follows may be BARCODE or CODE39_RIGHT,
            // so a record of either type loads into this tool.
            int toolDim = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out toolDim, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error reading toolDimension", this.ToolType);
            }

            // read tool type
            int toolType = Convert.ToInt32(stream[offset++]);

            //check if tool type is correct
            if (toolType != Convert.ToInt32(ToolType.BARCODE) && toolType != Convert.ToInt32(ToolType.CODE39_RIGHT))
            {
                throw new SYMENIAToolException("Tooltype different from expected", this.ToolType);
            }

            //read tool name
            string name = "";
            if (!ByteStreamUtilities.ReadString(out name, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error reading toolName", this.ToolType);
            }
            // Unlike SetResultFromStream, which insists that the stored name equals the current
            // one, loading parameters renames this tool to the name found in the record.
            this.ToolName = name;

            //read params number
            if (Convert.ToInt32(stream[offset++]) != GetInputParamsNumber(version))
            {
                // A count byte other than 7 is only logged. Parsing continues with the version's
                // reader, which alone decides how many fields follow and in what order.
                LogUtilities.PrintLogMessage("Error reading tool params number: " + this.toolType);
            }

            //read inp[ut params
            bool error = false;
            // Dispatches on the same version ranges as GetParamsAsStream, so a record must be read
            // with the version it was written for. Each reader replaces ToolRoi and the settings
            // its layout covers, and leaves the others as they were. A version matching no branch
            // returns false after the name has already been replaced.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
                error = ReadToolInputParams_10(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "2.0") == 0)
                error = ReadToolInputParams_20(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "2.1") == 0)
                error = ReadToolInputParams_21(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "2.2") == 0)
                error = ReadToolInputParams_22(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "3.0") == 0)
                error = ReadToolInputParams_30(ref stream, ref offset, version);
            else if (InspVersion.CompareVersions(version, "4.0") >= 0)
                error = ReadToolInputParams_40(ref stream, ref offset, version);

            if (!error)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Set tool result from stream
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="offset"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public bool SetResultFromStream(ref byte[] stream, ref int offset, string version)
        {
            if (stream == null)
            {
                throw new SYMENIAToolException("Null stream or error in stream length", this.ToolType);
            }

            // Result records start like parameter records: length, type byte, name and a count
            // byte. The length and count are read only to move the offset forward, and the name
            // must equal this tool's name.
            int toolDim = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out toolDim, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error reading toolDimension", this.ToolType);
            }

            // read tool type
            int toolType = Convert.ToInt32(stream[offset++]);

            //check if tool type is correct
            if (toolType != Convert.ToInt32(ToolType.BARCODE) && toolType != Convert.ToInt32(ToolType.CODE39_RIGHT))
            {
                throw new SYMENIAToolException("Tooltype different from expected", this.ToolType);
            }

            //read tool name
            string name = "";
            if (!ByteStreamUtilities.ReadString(out name, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error reading toolName", this.ToolType);
            }

            // A result for a differently named tool is rejected, so results are matched to tools
            // by name rather than by position in the stream.
            if (!name.Equals(ToolName))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            //read params number
            int paramsnumber = Convert.ToInt32(stream[offset++]);

            //read logic result
            offset++;
            // Each result value below is preceded by a one-byte type tag. The reader skips the tag
            // without checking it and then reads a 4-byte int, or an 8-byte double for angles and
            // grades. logResult stays in a local and reaches IntResult only at the very end.
            int logResult = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out logResult, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error reading logResult", this.ToolType);
            }

            //read x position
            offset++;
            // The ROI position comes as two tagged ints, X then Y. How they are applied depends on
            // the version test below.
            int xRoi = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out xRoi, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error reading xRoi", this.ToolType);
            }

            //read y position
            offset++;
            int yRoi = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out yRoi, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error reading yRoi", this.ToolType);
            }

            // From 2.1 the position is the ROI centre and a tagged double angle follows. Older
            // records give the top-left corner and no angle, so the ROI's angle keeps its previous
            // value.
            if (InspVersion.CompareVersions(version, "2.1") >= 0)
            {
                offset++;
                double roi_alpha = 0;
                if (!ByteStreamUtilities.ReadDoubleLI(out roi_alpha, ref stream, ref offset))
                {
                    throw new SYMENIAToolException("Error reading alpha", this.ToolType);
                }
                this._toolRoi.Alpha = roi_alpha;
                this._toolRoi.RifCenterLocation = new Point(xRoi, yRoi);
            }
            else
                this._toolRoi.RifLocation = new Point(xRoi, yRoi);

            // Records from 3.0 on carry two more tagged ints here, 5 bytes each. This reader skips
            // them without using them.
            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                offset += 5;
                offset += 5;
            }


            offset++;
            // BC_FOUND is assigned only after the bound check below, so a rejected count leaves
            // the previous value. From that assignment on, BC_FOUND changes even if a later
            // per-code read throws.
            int bcfound = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out bcfound, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error reading BC_FOUND", this.ToolType);
            }
            // each found code carries at least its 8 corners (1 type byte + 4 value bytes each)
            if (bcfound < 0 || bcfound > (stream.Length - offset) / 40)
            {
                throw new SYMENIAToolException("Error reading BC_FOUND", this.ToolType);
            }
            BC_FOUND = bcfound;

            // Eight ints per code: four corners, each stored as two ints. With bcfound = 2 this
            // allocates 16 ints, 8 points and two slots in each per-code array. With bcfound = 0
            // all arrays are empty and the loop is skipped.
            int[] corners = new int[8 * bcfound];
            Point[] tmpCorners = new Point[corners.Length / 2];
            string[] decstring = new string[bcfound];
            int[] types = new int[bcfound];
            int[] decresults = new int[bcfound];
            QualityParam[] quality_params = new QualityParam[bcfound];

            // Per code the record holds a tagged decoding result, a tagged code type, the decoded
            // string and eight tagged corner ints. From 3.0 on these are followed by nine tagged
            // double grades and four tagged int clear-zone grades, all at index i of the per-code
            // arrays.
            for (int i = 0; i < bcfound; i++)
            {

                offset++;
                int decRes = 0;
                if (!ByteStreamUtilities.ReadInt32LI(out decRes, ref stream, ref offset))
                {
                    throw new SYMENIAToolException("Error reading decoding result", this.ToolType);
                }

                decresults[i] = decRes;

                offset++;
                //read code type
                int found_type = 0;
                if (!ByteStreamUtilities.ReadInt32LI(out found_type, ref stream, ref offset))
                {
                    throw new SYMENIAToolException("Error reading code type", this.ToolType);
                }
                types[i] = found_type;

                // The decoded string is read with no tag byte skipped before it, unlike the
                // numeric values around it.
                string decodedString = "";
                if (!ByteStreamUtilities.ReadString(out decodedString, ref stream, ref offset))
                {
                    throw new SYMENIAToolException("Error reading decoded string", this.ToolType);
                }
                decstring[i] = decodedString;


                //read corners
                for (int j = 0; j < 8; j++)
                {
                    int tmpCorner = 0;

                    // Each corner int is preceded by a tag byte, which gives 5 bytes per int and
                    // 40 per code, the figure used by the bound check above.
                    offset++;

                    if (!ByteStreamUtilities.ReadInt32LI(out tmpCorner, ref stream, ref offset))
                    {
                        throw new SYMENIAToolException("Error reading corner", this.ToolType);
                    }

                    corners[(i * 8) + j] = tmpCorner;
                }

                // Each corner is stored Y first, then X. Stored ints 10 and 20 become Point(20,
                // 10), and code i's corners fill points 4i to 4i + 3 of CORNERS.
                for (int j = 0; j < 4; j++)
                {
                    tmpCorners[i * 4 + j] = new Point(corners[i * 8 + j * 2 + 1], corners[i * 8 + j * 2]);
                }

                // Records before 3.0 have no grade block, so every entry of quality_params keeps
                // its default value.
                if (InspVersion.CompareVersions(version, "3.0") >= 0)
                {
                    offset += 1;
                    double decodegrade;
                    if (!ByteStreamUtilities.ReadDoubleLI(out decodegrade, ref stream, ref offset))
                    {
                        throw new SYMENIAToolException("Error reading quality decode grade", this.ToolType);
                    }
                    quality_params[i].decode_grad = decodegrade;

                    offset += 1;
                    double contrastgrade;
                    if (!ByteStreamUtilities.ReadDoubleLI(out contrastgrade, ref stream, ref offset))
                    {
                        throw new SYMENIAToolException("Error reading quality symbol contrast grade", this.ToolType);
                    }
                    quality_params[i].symbol_contrast_grad = contrastgrade;

                    offset += 1;
                    double minreflectance;
                    if (!ByteStreamUtilities.ReadDoubleLI(out minreflectance, ref stream, ref offset))
                    {
                        throw new SYMENIAToolException("Error reading quality min reflectance grade", this.ToolType);
                    }
                    quality_params[i].min_reflectance_grad = minreflectance;

                    offset += 1;
                    double globalthreshold;
                    if (!ByteStreamUtilities.ReadDoubleLI(out globalthreshold, ref stream, ref offset))
                    {
                        throw new SYMENIAToolException("Error reading quality global threshold grade", this.ToolType);
                    }
                    quality_params[i].global_threshold_grad = globalthreshold;

                    offset += 1;
                    double minedgecontrast;
                    if (!ByteStreamUtilities.ReadDoubleLI(out minedgecontrast, ref stream, ref offset))
                    {
                        throw new SYMENIAToolException("Error reading quality min edge  contrast grade", this.ToolType);
                    }
                    quality_params[i].min_edge_contrast_grad = minedgecontrast;

                    offset += 1;
                    double modulationgrade;
                    if (!ByteStreamUtilities.ReadDoubleLI(out modulationgrade, ref stream, ref offset))
                    {
                        throw new SYMENIAToolException("Error reading quality modulation grade", this.ToolType);
                    }
                    quality_params[i].modulation_grad = modulationgrade;

                    offset += 1;
                    double defects_grad;
                    if (!ByteStreamUtilities.ReadDoubleLI(out defects_grad, ref stream, ref offset))
                    {
                        throw new SYMENIAToolException("Error reading quality defects grade", this.ToolType);
                    }
                    quality_params[i].defects_grad = defects_grad;

                    offset += 1;
                    double decodabilitygrade;
                    if (!ByteStreamUtilities.ReadDoubleLI(out decodabilitygrade, ref stream, ref offset))
                    {
                        throw new SYMENIAToolException("Error reading quality decodability grade", this.ToolType);
                    }
                    quality_params[i].decodability_grad = decodabilitygrade;

                    offset += 1;
                    double overallgrade;
                    if (!ByteStreamUtilities.ReadDoubleLI(out overallgrade, ref stream, ref offset))
                    {
                        throw new SYMENIAToolException("Error reading quality overall grade", this.ToolType);
                    }
                    quality_params[i].overall_grade_grad = overallgrade;

                    // The four clear-zone grades are tagged ints, unlike the nine double grades
                    // before them, so they take 5 bytes each instead of 9.
                    offset += 1;
                    int leftClearZone;
                    if (!ByteStreamUtilities.ReadInt32LI(out leftClearZone, ref stream, ref offset))
                    {
                        throw new SYMENIAToolException("Error reading quality grade clear zone left", this.ToolType);
                    }
                    quality_params[i].gradeClearZoneLeft = leftClearZone;

                    offset += 1;
                    int rightClearZone;
                    if (!ByteStreamUtilities.ReadInt32LI(out rightClearZone, ref stream, ref offset))
                    {
                        throw new SYMENIAToolException("Error reading quality grade clear zone right", this.ToolType);
                    }
                    quality_params[i].gradeClearZoneRight = rightClearZone;

                    offset += 1;
                    int topClearZone;
                    if (!ByteStreamUtilities.ReadInt32LI(out topClearZone, ref stream, ref offset))
                    {
                        throw new SYMENIAToolException("Error reading quality grade clear zone top", this.ToolType);
                    }
                    quality_params[i].gradeClearZoneTop = topClearZone;

                    offset += 1;
                    int bottomClearZone;
                    if (!ByteStreamUtilities.ReadInt32LI(out bottomClearZone, ref stream, ref offset))
                    {
                        throw new SYMENIAToolException("Error reading quality grade clear zone bottom", this.ToolType);
                    }
                    quality_params[i].gradeClearZoneBottom = bottomClearZone;
                }
            }
            // The per-code arrays are published only after every code has been read. An exception
            // in the middle of the loop leaves the earlier DECODED_STRING, CORNERS, DECODED_TYPES
            // and DECODED_RESULTS in place, although BC_FOUND and the ROI have already changed.
            DECODED_STRING = decstring;
            CORNERS = tmpCorners;
            DECODED_TYPES = types;
            DECODED_RESULTS = decresults;

            // QUALITY_PARAMS_CALC has the same length as DECODED_STRING. ToStringArray relies on
            // this when it reads grade i for decoded string i.
            QUALITY_PARAMS_CALC = quality_params;


            offset++;
            // Overall quality for the whole record, tagged like the other ints. In line-inspection
            // mode ToStringArray prints the not-available label when it equals 5.
            int qualityValue = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out qualityValue, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error reading quality value", this.ToolType);
            }
            QUALITY_VALUE = qualityValue;


            // From 3.0 on, the trailing fields use BSRead, the counterpart of the BSWrite calls in
            // the parameter writers. The expected strings carried in the result replace the tool's
            // configured list.
            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                int tempLen = 0;
                if (!ByteStreamUtilities.BSRead(out tempLen, ref stream, ref offset))
                {
                    throw new SYMENIAToolException("Error reading expected string number", this.ToolType);
                }

                // The count cannot exceed the bytes left in the stream. This rejects negative or
                // corrupt counts before the array is allocated: with 30 bytes remaining, a count
                // of 31 fails.
                if (tempLen < 0 || tempLen > stream.Length - offset)
                {
                    throw new SYMENIAToolException("Error reading expected string number", this.ToolType);
                }

                EXPECTED_STRINGS = new string[tempLen];

                for (int i = 0; i < tempLen; i++)
                {
                    string expectedString = "";
                    if (!ByteStreamUtilities.ReadString(out expectedString, ref stream, ref offset))
                    {
                        throw new SYMENIAToolException("Error reading expected string", this.ToolType);
                    }
                    EXPECTED_STRINGS[i] = expectedString;
                }

                bool typeFound = false;
                if (!ByteStreamUtilities.BSRead(out typeFound, ref stream, ref offset))
                {
                    throw new SYMENIAToolException("Error reading different type found", this.ToolType);
                }
                DIFFERENT_TYPE_FOUND = typeFound;

                int tempExpType = 0;
                if (!ByteStreamUtilities.BSRead(out tempExpType, ref stream, ref offset))
                {
                    throw new SYMENIAToolException("Error reading expected code type", this.ToolType);
                }

                // Records of 5.0 and later carry the code type in the _15 enumeration, and older
                // ones in BC_CODE_TYPES. Only the chosen field is updated, and the other keeps its
                // previous value.
                if (InspVersion.CompareVersions(version, "5.0") >= 0)
                {
                    EXPECTED_TYPE_CODE_15 = (BC_CODE_TYPES_15)tempExpType;
                }
                else
                {
                    EXPECTED_TYPE_CODE = (BC_CODE_TYPES)tempExpType;
                }
            }

            // Character counts exist only from 4.0. CHAR_COUNT_ENABLED records whether
            // CHAR_COUNT_FOUND came from this record, and older records leave CHAR_COUNT_FOUND
            // untouched.
            if (InspVersion.CompareVersions(version, "4.0") >= 0)
            {
                int cCount = 0;
                if (!ByteStreamUtilities.BSRead(out cCount, ref stream, ref offset))
                {
                    throw new SYMENIAToolException("Error reading found char count", this.ToolType);
                }

                CHAR_COUNT_FOUND = cCount;
                CHAR_COUNT_ENABLED = true;

            }
            else
            {
                CHAR_COUNT_ENABLED = false;
            }

            // Locator X, Y and angle, each a tagged int read straight into the fields that the
            // line-inspection text shows. A failed read throws after the earlier ones have already
            // been stored.
            if (InspVersion.CompareVersions(version, "4.0") >= 0)
            {
                offset += 1;
                if (!ByteStreamUtilities.ReadInt32LI(out locatorResultX, ref stream, ref offset))
                {
                    throw new SYMENIAToolException("", this.ToolType);
                }
                offset += 1;
                if (!ByteStreamUtilities.ReadInt32LI(out locatorResultY, ref stream, ref offset))
                {
                    throw new SYMENIAToolException("", this.ToolType);
                }
                offset += 1;
                if (!ByteStreamUtilities.ReadInt32LI(out locatorResultA, ref stream, ref offset))
                {
                    throw new SYMENIAToolException("", this.ToolType);
                }
            }
            // The logic result is applied last, so IntResult changes only when every preceding
            // field has been read without an exception.
            IntResult = logResult;

            return true;
        }

        /// <summary>
        /// Set tool fast result from a stream
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="offset"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public bool SetFastResultFromStream(ref byte[] stream, ref int offset, string version)
        {
            // Fast records have no length field and no count byte. They hold a type byte, the
            // name, an untagged int result and an untagged double execution time, followed for 3.0
            // and later by three untagged counters.
            if (stream == null)
            {
                throw new SYMENIAToolException("Null stream or error in stream length", this.ToolType);
            }

            //read tool type
            int toolType = Convert.ToInt32(stream[offset++]);

            //check if tool type is correct
            if (toolType != Convert.ToInt32(ToolType.BARCODE) && toolType != Convert.ToInt32(ToolType.CODE39_RIGHT))
            {
                throw new SYMENIAToolException("Tool type different from expected", this.ToolType);
            }

            //read tool name
            string name = "";
            if (!ByteStreamUtilities.ReadString(out name, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error reading tool name", this.ToolType);
            }

            // As with full results, a fast result must carry this tool's exact name or it is
            // rejected.
            if (!name.Equals(ToolName))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            //read logic result
            int logResult = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out logResult, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error reading logic result", this.ToolType);
            }

            // IntResult and ExecutionTime are updated before the version branch, so they change
            // even if reading the 3.0 counters then fails.
            this.IntResult = logResult;

            double execTime = 0.0;
            if (!ByteStreamUtilities.ReadDoubleLI(out execTime, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error reading execution time", this.ToolType);
            }

            this.ExecutionTime = execTime;

            // From 3.0 the record carries its own counters, which replace the local ones. Older
            // versions count locally instead, so their totals cover only the results this object
            // has seen.
            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                return ReadFastResult_30(ref stream, ref offset);
            }
            else
            {
                // A result of 0 counts as a pass and any other value as a fail. After results 0,
                // 1, 0 the counters read 3 parts, 2 passed, 1 failed.
                this.PartCounter++;
                if (this.IntResult == 0)
                {
                    this.PartPassCounter++;
                }
                else
                {
                    this.PartFailCounter++;
                }

                return true;
            }
        }

        /// <summary>
        /// Reads three counters from the stream and overwrites the
        /// local ones.
        /// </summary>
        public bool ReadFastResult_30(ref byte[] stream, ref int offset)
        {
            // Reads three untagged ints straight into the counters, in the order total, passed,
            // failed. If a later read fails, the earlier counters have already been replaced when
            // the exception is thrown.
            if (!ByteStreamUtilities.ReadInt32LI(out this.PartCounter, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error reading part counter", this.ToolType);
            }

            if (!ByteStreamUtilities.ReadInt32LI(out this.PartPassCounter, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error reading part pass counter", this.ToolType);
            }

            if (!ByteStreamUtilities.ReadInt32LI(out this.PartFailCounter, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error reading part fail counter", this.ToolType);
            }

            return true;
        }

        #endregion GetParams and SetParams functions for stream

        #region GetParams and SetParams XmlNode

        /// <summary>
        /// Add Barcode parameters as XmlNode
        /// </summary>
        /// <param name="xmlDocument"></param>
        /// <param name="bToolNode"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public bool GetParamsAsXmlNode(ref XmlDocument xmlDocument, ref XmlElement bToolNode, string version)
        {
            // Versions above 1.2 up to and including 2.1 share the 2.0 layout. 2.2 and 3.0 need an
            // exact match, and every version from 4.0 uses GetParamsAsXmlNode_40, which adds the
            // 5.0 fields itself. A version such as 2.5 matches no branch and returns false.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
                return GetParamsAsXmlNode_10(ref xmlDocument, ref bToolNode);
            else if (InspVersion.CompareVersions(version, "2.1") <= 0)
                return GetParamsAsXmlNode_20(ref xmlDocument, ref bToolNode);
            else if (InspVersion.CompareVersions(version, "2.2") == 0)
                return GetParamsAsXmlNode_22(ref xmlDocument, ref bToolNode);
            else if (InspVersion.CompareVersions(version, "3.0") == 0)
                return GetParamsAsXmlNode_30(ref xmlDocument, ref bToolNode);
            else if (InspVersion.CompareVersions(version, "4.0") >= 0)
                return GetParamsAsXmlNode_40(ref xmlDocument, ref bToolNode, version);

            return false;
        }

        /// <summary>
        /// Rebuilds bToolNode in the 2.0 and 2.1 layout: type, name, then a params element holding
        /// the ROI node and one param element per setting. Only EXPECTED_STRINGS[0] is written, so
        /// the array must hold at least one string.
        /// </summary>
        public bool GetParamsAsXmlNode_20(ref XmlDocument xmlDocument, ref XmlElement bToolNode)
        {
            if (xmlDocument == null || bToolNode == null)
            {
                throw new SYMENIAToolException("Null element", this.ToolType);
            }

            // Existing children are removed so that a second call on the same element does not
            // leave duplicate name or params nodes, which would change what SetParamsFromXmlNode
            // finds first. XmlElement.RemoveAll also drops the element's attributes.
            if (bToolNode.ChildNodes.Count != 0)
            {
                bToolNode.RemoveAll();
            }

            XmlElement typeNode = xmlDocument.CreateElement(TypeNodeName);
            // The type text comes from ParamsTable. SetParamsFromXmlNode does not read it back;
            // the caller decides which tool class loads the node.
            typeNode.InnerText = ParamsTable.GetToolTypeAsString(this.ToolType);
            bToolNode.AppendChild(typeNode);

            XmlElement nameNode = xmlDocument.CreateElement(NameNodeName);
            nameNode.InnerText = _toolName;
            bToolNode.AppendChild(nameNode);

            XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
            bToolNode.AppendChild(paramsNode);

            // The ROI node is expected to carry the x, y, width, height, shape, alpha and
            // adjustable children that SetParamsFromXmlNode reads back by name.
            XmlElement roiParamNode = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable));
            paramsNode.AppendChild(roiParamNode);

            //reversed logic parameter
            XmlElement inputParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ReversedNodeNameInnerText, Convert.ToString(NotGate), Convert.ToString(NotGate_Adjustable));
            // Convert.ToString(bool) writes "True" or "False". The loaders read these back with
            // Convert.ToBoolean or bool.Parse, and both accept either case.
            paramsNode.AppendChild(inputParamNode);

            //check type parameter
            XmlElement checkTypeParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, CheckTypeNodeNameInnerText, Convert.ToString(CHECK_TYPE), Convert.ToString(CheckType_Adjustable));
            paramsNode.AppendChild(checkTypeParamNode);

            //expected string parameter
            XmlElement expectedStringParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedStringNodeNameInnerText, Convert.ToString(EXPECTED_STRINGS[0]), Convert.ToString(ExpectedString_Adjustable));
            paramsNode.AppendChild(expectedStringParamNode);

            //expected stmbol parameter
            XmlElement expectedTypeCodeParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedTypeCodeNodeNameInnerText, Convert.ToString((int)EXPECTED_TYPE_CODE), Convert.ToString(CodeType_Adjustable));
            // The code type is written as its integer value. This layout uses EXPECTED_TYPE_CODE
            // even when a _15 code has been set.
            paramsNode.AppendChild(expectedTypeCodeParamNode);

            //check sum C39 parameter
            XmlElement checkSumC39ParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, CheckSumC39NodeNameInnerText, Convert.ToString(CHECK_SUM_C39), Convert.ToString(CheckSumC39_Adjustable));
            paramsNode.AppendChild(checkSumC39ParamNode);

            //check sum I25 parameter
            XmlElement checkSumI25ParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, CheckSumI25NodeNameInnerText, Convert.ToString(CHECK_SUM_I25), Convert.ToString(CheckSumI25_Adjustable));
            paramsNode.AppendChild(checkSumI25ParamNode);

            //quality parameter
            XmlElement qualityParamsNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, QualityParamsNodeNameInnerText, Convert.ToString(qualityParam));
            // quality_params uses the overload without an adjustable value, and the loaders set
            // only qualityParam from it.
            paramsNode.AppendChild(qualityParamsNode);

            //expected quality parameter
            XmlElement expectedQualityParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedQualityNodeNameInnerText, Convert.ToString(EXPECTED_QUALITY), Convert.ToString(Quality_Adjustable));
            paramsNode.AppendChild(expectedQualityParamNode);

            //shape X position
            XmlElement shapeXParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, Convert.ToString(TopLeftX), Convert.ToString(Input_Adjustable));
            // TopLeftX and TopLeftY are doubles written with Convert.ToString and read back with
            // ByteStreamUtilities.DoubleParser.
            paramsNode.AppendChild(shapeXParamNode);

            //shape Y position
            XmlElement shapeYParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, Convert.ToString(TopLeftY), Convert.ToString(Input_Adjustable));
            paramsNode.AppendChild(shapeYParamNode);

            return true;
        }

        /// <summary>
        /// Same as GetParamsAsXmlNode_20, plus one input_name param per connected input, placed
        /// after expected_quality and before the shape position.
        /// </summary>
        public bool GetParamsAsXmlNode_22(ref XmlDocument xmlDocument, ref XmlElement bToolNode)
        {
            if (xmlDocument == null || bToolNode == null)
            {
                throw new SYMENIAToolException("Null element", this.ToolType);
            }

            if (bToolNode.ChildNodes.Count != 0)
            {
                bToolNode.RemoveAll();
            }

            XmlElement typeNode = xmlDocument.CreateElement(TypeNodeName);
            typeNode.InnerText = ParamsTable.GetToolTypeAsString(this.ToolType);
            bToolNode.AppendChild(typeNode);

            XmlElement nameNode = xmlDocument.CreateElement(NameNodeName);
            nameNode.InnerText = _toolName;
            bToolNode.AppendChild(nameNode);

            XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
            bToolNode.AppendChild(paramsNode);

            XmlElement roiParamNode = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable));
            paramsNode.AppendChild(roiParamNode);

            //reversed logic parameter
            XmlElement inputParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ReversedNodeNameInnerText, Convert.ToString(NotGate), Convert.ToString(NotGate_Adjustable));
            paramsNode.AppendChild(inputParamNode);

            //check type parameter
            XmlElement checkTypeParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, CheckTypeNodeNameInnerText, Convert.ToString(CHECK_TYPE), Convert.ToString(CheckType_Adjustable));
            paramsNode.AppendChild(checkTypeParamNode);

            //expected string parameter
            XmlElement expectedStringParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedStringNodeNameInnerText, Convert.ToString(EXPECTED_STRINGS[0]), Convert.ToString(ExpectedString_Adjustable));
            paramsNode.AppendChild(expectedStringParamNode);

            //expected symbol parameter
            XmlElement expectedTypeCodeParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedTypeCodeNodeNameInnerText, Convert.ToString((int)EXPECTED_TYPE_CODE), Convert.ToString(CodeType_Adjustable));
            paramsNode.AppendChild(expectedTypeCodeParamNode);

            //check sum C39 parameter
            XmlElement checkSumC39ParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, CheckSumC39NodeNameInnerText, Convert.ToString(CHECK_SUM_C39), Convert.ToString(CheckSumC39_Adjustable));
            paramsNode.AppendChild(checkSumC39ParamNode);

            //check sum I25 parameter
            XmlElement checkSumI25ParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, CheckSumI25NodeNameInnerText, Convert.ToString(CHECK_SUM_I25), Convert.ToString(CheckSumI25_Adjustable));
            paramsNode.AppendChild(checkSumI25ParamNode);

            //quality parameter
            XmlElement qualityParamsNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, QualityParamsNodeNameInnerText, Convert.ToString(qualityParam));
            paramsNode.AppendChild(qualityParamsNode);

            //expected quality parameter
            XmlElement expectedQualityParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedQualityNodeNameInnerText, Convert.ToString(EXPECTED_QUALITY), Convert.ToString(Quality_Adjustable));
            paramsNode.AppendChild(expectedQualityParamNode);

            //connected inputs
            foreach (LogicalTool alg in inputs)
            {
                // Inputs are stored as their index within allowedInputs, and inputs missing from
                // that list are left out. With allowedInputs A, B, C and inputs C, X, one
                // input_name with value 2 is written.
                if (allowedInputs.Contains(alg))
                {
                    int j = allowedInputs.IndexOf(alg);
                    XmlElement inputIndexNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText, Convert.ToString(j));
                    paramsNode.AppendChild(inputIndexNode);
                }
            }

            //shape X position   
            XmlElement shapeXParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, Convert.ToString(TopLeftX), Convert.ToString(Input_Adjustable));
            paramsNode.AppendChild(shapeXParamNode);

            //shape Y position
            XmlElement shapeYParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, Convert.ToString(TopLeftY), Convert.ToString(Input_Adjustable));
            paramsNode.AppendChild(shapeYParamNode);

            return true;
        }

        public bool GetParamsAsXmlNode_10(ref XmlDocument xmlDocument, ref XmlElement bToolNode)
        {
            return false;
        }

        /// <summary>
        /// The 3.0 layout adds name_adjustable beside the name and writes every expected string as
        /// its own param. It also adds expected min and max, auto, get_results and included_params,
        /// and no longer writes quality_params.
        /// </summary>
        public bool GetParamsAsXmlNode_30(ref XmlDocument xmlDocument, ref XmlElement bToolNode)
        {
            if (xmlDocument == null || bToolNode == null)
            {
                throw new SYMENIAToolException("Null element", this.ToolType);
            }

            if (bToolNode.ChildNodes.Count != 0)
            {
                bToolNode.RemoveAll();
            }

            XmlElement typeNode = xmlDocument.CreateElement(TypeNodeName);
            typeNode.InnerText = ParamsTable.GetToolTypeAsString(this.ToolType);
            bToolNode.AppendChild(typeNode);

            XmlElement nameNode = xmlDocument.CreateElement(NameNodeName);
            nameNode.InnerText = this._toolName;
            bToolNode.AppendChild(nameNode);

            // name_adjustable sits directly under the tool node, outside params.
            // SetParamsFromXmlNode reads it back only for versions 3.0 and later.
            XmlElement nameAdjustableNode = xmlDocument.CreateElement(NameAdjustableNodeName);
            nameAdjustableNode.InnerText = Name_Adjustable.ToString();
            bToolNode.AppendChild(nameAdjustableNode);

            XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
            bToolNode.AppendChild(paramsNode);

            //create ROI node
            XmlElement roiParamNode = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable));
            paramsNode.AppendChild(roiParamNode);

            //reversed logic parameter
            XmlElement inputParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ReversedNodeNameInnerText, Convert.ToString(NotGate), Convert.ToString(NotGate_Adjustable));
            paramsNode.AppendChild(inputParamNode);

            //check type parameter
            XmlElement checkTypeParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, CheckTypeNodeNameInnerText, Convert.ToString(CHECK_TYPE), Convert.ToString(CheckType_Adjustable));
            paramsNode.AppendChild(checkTypeParamNode);

            //expected string parameter
            foreach (string exp_string in EXPECTED_STRINGS)
            {
                // Repeated expected_string params keep the array order, and LoadXmlInputParams_30
                // collects them in document order, so ["A","B"] loads back as ["A","B"]. An empty
                // array writes no such param and loads back empty.
                XmlElement expectedStringParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedStringNodeNameInnerText, Convert.ToString(exp_string), Convert.ToString(ExpectedString_Adjustable));
                paramsNode.AppendChild(expectedStringParamNode);
            }

            //expected code type parameter
            XmlElement expectedTypeCodeParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedTypeCodeNodeNameInnerText, Convert.ToString((int)EXPECTED_TYPE_CODE), Convert.ToString(CodeType_Adjustable));
            paramsNode.AppendChild(expectedTypeCodeParamNode);

            //check sum C39 parameter
            XmlElement checkSumC39ParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, CheckSumC39NodeNameInnerText, Convert.ToString(CHECK_SUM_C39), Convert.ToString(CheckSumC39_Adjustable));
            paramsNode.AppendChild(checkSumC39ParamNode);

            //check sum I25 parameter
            XmlElement checkSumI25ParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, CheckSumI25NodeNameInnerText, Convert.ToString(CHECK_SUM_I25), Convert.ToString(CheckSumI25_Adjustable));
            paramsNode.AppendChild(checkSumI25ParamNode);

            //expected quality parameter
            XmlElement expectedQualityParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedQualityNodeNameInnerText, Convert.ToString(EXPECTED_QUALITY), Convert.ToString(Quality_Adjustable));
            paramsNode.AppendChild(expectedQualityParamNode);

            //expected min parameter
            XmlElement expectedMinParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedMinNodeNameInnerText, Convert.ToString(EXPECTED_MIN), Convert.ToString(ExpectedMin_Adjustable));
            paramsNode.AppendChild(expectedMinParamNode);

            //expected max parameter
            XmlElement expectedMaxParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedMaxNodeNameInnerText, Convert.ToString(EXPECTED_MAX), Convert.ToString(ExpectedMax_Adjustable));
            paramsNode.AppendChild(expectedMaxParamNode);

            //autoNodeNameInnerText
            XmlElement autoParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, AutoNodeNameInnerText, Convert.ToString(AUTO), Convert.ToString(Auto_Adjustable));
            paramsNode.AppendChild(autoParamNode);

            //connected inputs
            foreach (LogicalTool alg in inputs)
            {
                if (allowedInputs.Contains(alg))
                {
                    int j = allowedInputs.IndexOf(alg);
                    // From 3.0 each input_name also carries Input_Adjustable, a single flag shared
                    // by all connected inputs.
                    XmlElement inputIndexNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText, Convert.ToString(j), Convert.ToString(Input_Adjustable));
                    paramsNode.AppendChild(inputIndexNode);
                }
            }

            //shape X position
            XmlElement shapeXParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, Convert.ToString(TopLeftX));
            paramsNode.AppendChild(shapeXParamNode);

            //shape Y position
            XmlElement shapeYParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, Convert.ToString(TopLeftY));
            paramsNode.AppendChild(shapeYParamNode);

            //getResult
            XmlElement getResultsParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, GetResultsNodeNameInnerText, Convert.ToString(GetResults), Convert.ToString(GetResult_Adjustable));
            paramsNode.AppendChild(getResultsParamNode);

            //getResult
            XmlElement includedParamsParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, IncludedParamsNodeNameInnerText, Convert.ToString(GetBitMaskFromParamsList()),Convert.ToString(IncludedParams_Adjustable));
            paramsNode.AppendChild(includedParamsParamNode);

            return true;
        }

        /// <summary>
        /// The layout for 4.0 and later is the 3.0 params plus expected_min_char and
        /// expected_max_char at the end. For exactly 5.0 it also writes a short_interleaved param
        /// and takes the code type from EXPECTED_TYPE_CODE_15.
        /// </summary>
        public bool GetParamsAsXmlNode_40(ref XmlDocument xmlDocument, ref XmlElement bToolNode, string version)
        {
            if (xmlDocument == null || bToolNode == null)
            {
                throw new SYMENIAToolException("Null element", this.ToolType);
            }

            if (bToolNode.ChildNodes.Count != 0)
            {
                bToolNode.RemoveAll();
            }

            XmlElement typeNode = xmlDocument.CreateElement(TypeNodeName);
            typeNode.InnerText = ParamsTable.GetToolTypeAsString(this.ToolType);
            bToolNode.AppendChild(typeNode);

            XmlElement nameNode = xmlDocument.CreateElement(NameNodeName);
            nameNode.InnerText = this._toolName;
            bToolNode.AppendChild(nameNode);

            XmlElement nameAdjustableNode = xmlDocument.CreateElement(NameAdjustableNodeName);
            nameAdjustableNode.InnerText = Name_Adjustable.ToString();
            bToolNode.AppendChild(nameAdjustableNode);

            XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
            bToolNode.AppendChild(paramsNode);

            //create ROI node
            XmlElement roiParamNode = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable));
            paramsNode.AppendChild(roiParamNode);

            //reversed logic parameter
            XmlElement inputParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ReversedNodeNameInnerText, Convert.ToString(NotGate), Convert.ToString(NotGate_Adjustable));
            paramsNode.AppendChild(inputParamNode);

            //check type parameter
            XmlElement checkTypeParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, CheckTypeNodeNameInnerText, Convert.ToString(CHECK_TYPE), Convert.ToString(CheckType_Adjustable));
            paramsNode.AppendChild(checkTypeParamNode);

            //expected string parameter
            foreach (string exp_string in EXPECTED_STRINGS)
            {
                XmlElement expectedStringParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedStringNodeNameInnerText, Convert.ToString(exp_string), Convert.ToString(ExpectedString_Adjustable));
                paramsNode.AppendChild(expectedStringParamNode);
            }

            //expected code type parameter
            if (InspVersion.CompareVersions(version, "5.0") == 0)
            {
                // Only a version equal to 5.0 writes the _15 code; 4.0 and versions above 5.0
                // write EXPECTED_TYPE_CODE. LoadXmlInputParams_40 applies the same test when
                // reading, so the value lands back in the same field.
                XmlElement expectedTypeCodeParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedTypeCodeNodeNameInnerText, Convert.ToString((int)EXPECTED_TYPE_CODE_15), Convert.ToString(CodeType_Adjustable));
                paramsNode.AppendChild(expectedTypeCodeParamNode);
            }
            else
            {
                XmlElement expectedTypeCodeParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedTypeCodeNodeNameInnerText, Convert.ToString((int)EXPECTED_TYPE_CODE), Convert.ToString(CodeType_Adjustable));
                paramsNode.AppendChild(expectedTypeCodeParamNode);
            }

            //check sum C39 parameter
            XmlElement checkSumC39ParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, CheckSumC39NodeNameInnerText, Convert.ToString(CHECK_SUM_C39), Convert.ToString(CheckSumC39_Adjustable));
            paramsNode.AppendChild(checkSumC39ParamNode);

            //check sum I25 parameter
            XmlElement checkSumI25ParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, CheckSumI25NodeNameInnerText, Convert.ToString(CHECK_SUM_I25), Convert.ToString(CheckSumI25_Adjustable));
            paramsNode.AppendChild(checkSumI25ParamNode);

            //expected quality parameter
            XmlElement expectedQualityParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedQualityNodeNameInnerText, Convert.ToString(EXPECTED_QUALITY), Convert.ToString(Quality_Adjustable));
            paramsNode.AppendChild(expectedQualityParamNode);

            //expected min parameter
            XmlElement expectedMinParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedMinNodeNameInnerText, Convert.ToString(EXPECTED_MIN), Convert.ToString(ExpectedMin_Adjustable));
            paramsNode.AppendChild(expectedMinParamNode);

            //expected max parameter
            XmlElement expectedMaxParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedMaxNodeNameInnerText, Convert.ToString(EXPECTED_MAX), Convert.ToString(ExpectedMax_Adjustable));
            paramsNode.AppendChild(expectedMaxParamNode);

            //autoNodeNameInnerText
            XmlElement autoParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, AutoNodeNameInnerText, Convert.ToString(AUTO), Convert.ToString(Auto_Adjustable));
            paramsNode.AppendChild(autoParamNode);

            //connected inputs
            foreach (LogicalTool alg in inputs)
            {
                if (allowedInputs.Contains(alg))
                {
                    int j = allowedInputs.IndexOf(alg);
                    XmlElement inputIndexNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText, Convert.ToString(j), Convert.ToString(Input_Adjustable));
                    paramsNode.AppendChild(inputIndexNode);
                }
            }

            //shape X position
            XmlElement shapeXParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, Convert.ToString(TopLeftX));
            paramsNode.AppendChild(shapeXParamNode);

            //shape Y position
            XmlElement shapeYParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, Convert.ToString(TopLeftY));
            paramsNode.AppendChild(shapeYParamNode);

            //getResult
            XmlElement getResultsParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, GetResultsNodeNameInnerText, Convert.ToString(GetResults), Convert.ToString(GetResult_Adjustable));
            paramsNode.AppendChild(getResultsParamNode);

            //getResult
            XmlElement includedParamsParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, IncludedParamsNodeNameInnerText, Convert.ToString(GetBitMaskFromParamsList()), Convert.ToString(IncludedParams_Adjustable));
            paramsNode.AppendChild(includedParamsParamNode);

            //min expected char
            XmlElement expectedMinCharParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedMinCharNodeNameInnerText, Convert.ToString(MIN_CHAR_EXPECTED), Convert.ToString(MinCharExpected_Adjustable));
            paramsNode.AppendChild(expectedMinCharParamNode);

            //max expected char
            XmlElement expectedMaxCharParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ExpectedMaxCharNodeNameInnerText, Convert.ToString(MAX_CHAR_EXPECTED), Convert.ToString(MaxCharExpected_Adjustable));
            paramsNode.AppendChild(expectedMaxCharParamNode);

            // short_interleaved is written only for version 5.0, like the short-interleaved pair
            // in the stream writer. LoadXmlInputParams_40 applies it whenever it is present.
            if (InspVersion.CompareVersions(version, "5.0") == 0)
            {

                //enable short interleaved
                XmlElement shortInterleavedParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShortInterleavedNodeNameInnerText, Convert.ToString(SHORT_INTERLEAVED), Convert.ToString(ShortInterleaved_Adjustable));
                paramsNode.AppendChild(shortInterleavedParamNode);
            }

            return true;
        }

        /// <summary>
        /// Reads the name, ROI and params written by the GetParamsAsXmlNode methods, then hands the
        /// param elements to the loader for the version. A missing required element makes Item(0)
        /// return null, and the InnerText access that follows throws NullReferenceException.
        /// </summary>
        public bool SetParamsFromXmlNode(ref XmlElement bToolNode, string version)
        {
            if (bToolNode == null)
            {
                throw new SYMENIAToolException("Null element", this.ToolType);
            }

            //set tool name
            XmlElement nameNode = (XmlElement)bToolNode.GetElementsByTagName(NameNodeName).Item(0);
            // GetElementsByTagName searches all descendants, and every param also has a name
            // child. Item(0) picks the tool name only because the writers append it before the
            // params element.
            this.ToolName = nameNode.InnerText;

            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                // name_adjustable exists only from 3.0. When it is missing, the current
                // Name_Adjustable is kept and the absence is logged.
                XmlElement nameAdjustableNode = (XmlElement)bToolNode.GetElementsByTagName(NameAdjustableNodeName).Item(0);

                if (nameAdjustableNode != null)
                    Name_Adjustable = Convert.ToBoolean(nameAdjustableNode.InnerText);
                else
                    LogUtilities.NodeNotFoundMessage("Barcode", NameAdjustableNodeName);
            }

            // Only the first params element and the first roi element inside it are used.
            XmlElement paramsNode = (XmlElement)bToolNode.GetElementsByTagName(ParamsNodeName).Item(0);

            XmlElement roiNode = (XmlElement)paramsNode.GetElementsByTagName(RoiNodeName).Item(0);

            // From 2.0 the ROI carries an adjustable flag. It is read without a null check, so a
            // 2.0 or later file that lacks it throws.
            if (InspVersion.CompareVersions(version, "2.0") >= 0)
            {
                XmlElement roiAdjustableNode = (XmlElement)roiNode.GetElementsByTagName(InputParamAdjustableNodeName).Item(0);
                Roi_Adjustable = Convert.ToBoolean(roiAdjustableNode.InnerText);
            }

            bool isLineRoi = false;
            // A fresh ROI from the factory receives the parsed values and replaces ToolRoi only
            // after all of them have parsed. A malformed number therefore throws with the previous
            // ROI still in place.
            VisionToolLibrary5.ROI tmpToolRoi = SYMENIAToolFactory.CreateToolRoi(ToolType, isLineRoi);

            if (tmpToolRoi == null)
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // shape is parsed for every version, so it must be present and numeric, but it is
            // applied only from 2.1.
            int roiType = int.Parse(((XmlElement)roiNode.GetElementsByTagName(ShapeRoiNodeName).Item(0)).InnerText);
            if (InspVersion.CompareVersions(version, "2.1") >= 0)
            {
                tmpToolRoi.Type = roiType;
            }

            int xRoi = int.Parse(((XmlElement)roiNode.GetElementsByTagName(XRoiNodeName).Item(0)).InnerText);
            int yRoi = int.Parse(((XmlElement)roiNode.GetElementsByTagName(YRoiNodeName).Item(0)).InnerText);
            int roiWidth = int.Parse(((XmlElement)roiNode.GetElementsByTagName(WRoiNodeName).Item(0)).InnerText);
            int roiHeight = int.Parse(((XmlElement)roiNode.GetElementsByTagName(HRoiNodeName).Item(0)).InnerText);

            tmpToolRoi.RifSize = new Size(roiWidth, roiHeight);
            // XML stores the top-left corner in every version, unlike the streams, which store the
            // centre from 2.1 on.
            tmpToolRoi.RifLocation = new Point(xRoi, yRoi);

            if (InspVersion.CompareVersions(version, "2.0") >= 0)
            {
                // Alpha exists only from 2.0. Earlier files leave the factory ROI's default angle.
                double alpha = ByteStreamUtilities.DoubleParser(((XmlElement)roiNode.GetElementsByTagName(AlphaRoiNodeName).Item(0)).InnerText);
                tmpToolRoi.Alpha = alpha;
            }

            this.ToolRoi = tmpToolRoi;

            // Collects every param element below params, in document order, including any nested
            // ones.
            XmlNodeList myParamList = paramsNode.GetElementsByTagName(InputParamNodeName);
            // Uses the same version ranges as GetParamsAsXmlNode. A version that matches no branch
            // returns false after the name and ROI have already been applied.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
            {
                return LoadXmlInputParams_10(myParamList);
            }
            else if (InspVersion.CompareVersions(version, "2.1") <= 0)
            {
                return LoadXmlInputParams_20(myParamList);
            }
            else if (InspVersion.CompareVersions(version, "2.2") == 0)
            {
                return LoadXmlInputParams_22(myParamList);
            }
            else if (InspVersion.CompareVersions(version, "3.0") == 0)
            {
                return LoadXmlInputParams_30(myParamList);
            }
            else if (InspVersion.CompareVersions(version, "4.0") >= 0)
            {
                return LoadXmlInputParams_40(myParamList, version);
            }
            
                return false;
            
        }

        /// <summary>
        /// Applies each param by name for 2.0 and 2.1 files. A missing adjustable child keeps the
        /// current adjustable flag and logs the absence, while a missing name or value child
        /// throws. Unknown names are logged and skipped, so later params still load.
        /// </summary>
        private bool LoadXmlInputParams_20(XmlNodeList paramList)
        {
            foreach (XmlNode thisNode in paramList)
            {
                XmlElement nameNode = (XmlElement)((XmlElement)thisNode).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement valueNode = (XmlElement)((XmlElement)thisNode).GetElementsByTagName(InputParamValueNodeName).Item(0);
                XmlElement adjustableNode = (XmlElement)((XmlElement)thisNode).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

                string inputname = nameNode.InnerText;
                string inputvalue = valueNode.InnerText;
                string inputadjustable = "";
                if (adjustableNode != null)
                    inputadjustable = adjustableNode.InnerText;

                {
                    if (inputname.Equals(ReversedNodeNameInnerText))
                    {
                        NotGate = Convert.ToBoolean(inputvalue);
                        if (adjustableNode != null)
                            NotGate_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(CheckTypeNodeNameInnerText))
                    {
                        CHECK_TYPE = int.Parse(inputvalue);
                        if (adjustableNode != null)
                            CheckType_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(ExpectedStringNodeNameInnerText))
                    {
                        // Only slot 0 is overwritten, so EXPECTED_STRINGS must already have at
                        // least one element. Any further strings in it are kept.
                        EXPECTED_STRINGS[0] = inputvalue;
                        if (adjustableNode != null)
                            ExpectedString_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(ExpectedTypeCodeNodeNameInnerText))
                    {
                        EXPECTED_TYPE_CODE = (BC_CODE_TYPES)int.Parse(inputvalue);
                        // This loader alone passes the new code to UpdateCodeType_15 after setting
                        // it. The 2.2, 3.0 and 4.0 loaders do not call it.
                        UpdateCodeType_15(EXPECTED_TYPE_CODE);

                        if (adjustableNode != null)
                            CodeType_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(CheckSumC39NodeNameInnerText))
                    {
                        // bool.Parse accepts "True" or "false" in any case and throws
                        // FormatException for anything else, such as "1".
                        CHECK_SUM_C39 = bool.Parse(inputvalue);
                        if (adjustableNode != null)
                            CheckSumC39_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(CheckSumI25NodeNameInnerText))
                    {
                        CHECK_SUM_I25 = bool.Parse(inputvalue);
                        if (adjustableNode != null)
                            CheckSumI25_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(QualityParamsNodeNameInnerText))
                    {
                        // quality_params has no adjustable flag in any layout, so only the value
                        // is applied.
                        qualityParam = bool.Parse(inputvalue);
                    }

                    else if (inputname.Equals(ExpectedQualityNodeNameInnerText))
                    {
                        // int.Parse uses the current culture and throws on empty or non-numeric
                        // text, which stops loading the remaining params.
                        EXPECTED_QUALITY = int.Parse(inputvalue);
                        if (adjustableNode != null)
                            Quality_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(ShapeXNodeNameInnertext))
                    {
                        // DoubleParser reads the shape position that the XML writers produced with
                        // Convert.ToString.
                        TopLeftX = ByteStreamUtilities.DoubleParser(inputvalue);
                    }

                    else if (inputname.Equals(ShapeYNodeNameInnerText))
                    {
                        TopLeftY = ByteStreamUtilities.DoubleParser(inputvalue);
                    }

                    else
                    {
                        LogUtilities.UnknownNodeFoundMessage("Barcode", "2.0", inputname);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same as the 2.0 loader plus input_name params, and without the UpdateCodeType_15 call.
        /// </summary>
        private bool LoadXmlInputParams_22(XmlNodeList paramList)
        {
            foreach (XmlNode thisNode in paramList)
            {
                XmlElement nameNode = (XmlElement)((XmlElement)thisNode).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement valueNode = (XmlElement)((XmlElement)thisNode).GetElementsByTagName(InputParamValueNodeName).Item(0);
                XmlElement adjustableNode = (XmlElement)((XmlElement)thisNode).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

                string inputname = nameNode.InnerText;
                string inputvalue = valueNode.InnerText;
                string inputadjustable = "";
                if (adjustableNode != null)
                    inputadjustable = adjustableNode.InnerText;

                {
                    if (inputname.Equals(ReversedNodeNameInnerText))
                    {
                        NotGate = Convert.ToBoolean(inputvalue);
                        if (adjustableNode != null)
                            NotGate_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(CheckTypeNodeNameInnerText))
                    {
                        CHECK_TYPE = int.Parse(inputvalue);
                        if (adjustableNode != null)
                            CheckType_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(ExpectedStringNodeNameInnerText))
                    {
                        EXPECTED_STRINGS[0] = inputvalue;
                        if (adjustableNode != null)
                            ExpectedString_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(ExpectedTypeCodeNodeNameInnerText))
                    {
                        EXPECTED_TYPE_CODE = (BC_CODE_TYPES)int.Parse(inputvalue);
                        if (adjustableNode != null)
                            CodeType_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(CheckSumC39NodeNameInnerText))
                    {
                        CHECK_SUM_C39 = bool.Parse(inputvalue);
                        if (adjustableNode != null)
                            CheckSumC39_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(CheckSumI25NodeNameInnerText))
                    {
                        CHECK_SUM_I25 = bool.Parse(inputvalue);
                        if (adjustableNode != null)
                            CheckSumI25_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(QualityParamsNodeNameInnerText))
                    {
                        qualityParam = bool.Parse(inputvalue);
                    }

                    else if (inputname.Equals(ExpectedQualityNodeNameInnerText))
                    {
                        EXPECTED_QUALITY = int.Parse(inputvalue);
                        if (adjustableNode != null)
                            Quality_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(ConnectedInputNodeNameInnerText))
                    {
                        // Input indexes are appended in document order. They are positions in
                        // allowedInputs, as GetParamsAsXmlNode_22 wrote them.
                        inputsPositions.Add(int.Parse(inputvalue));
                    }

                    else if (inputname.Equals(ShapeXNodeNameInnertext))
                    {
                        TopLeftX = ByteStreamUtilities.DoubleParser(inputvalue);
                    }

                    else if (inputname.Equals(ShapeYNodeNameInnerText))
                    {
                        TopLeftY = ByteStreamUtilities.DoubleParser(inputvalue);
                    }

                    else
                    {
                        LogUtilities.UnknownNodeFoundMessage("Barcode", "2.2", inputname);
                    }
                }
            }
            return true;
        }

        private bool LoadXmlInputParams_10(XmlNodeList paramList)
        {
            foreach (XmlNode thisNode in paramList)
            {
                XmlElement nameNode = (XmlElement)((XmlElement)thisNode).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement valueNode = (XmlElement)((XmlElement)thisNode).GetElementsByTagName(InputParamValueNodeName).Item(0);

                string inputname = nameNode.InnerText;
                string inputvalue = valueNode.InnerText;
            }
            return true;
        }

        /// <summary>
        /// Loader for 3.0 files. Expected strings are gathered first and replace EXPECTED_STRINGS
        /// only after the loop, so the array ends up with exactly as many strings as
        /// expected_string params were found, possibly zero.
        /// </summary>
        private bool LoadXmlInputParams_30(XmlNodeList paramList)
        {
            StringCollection tmpStrings = new StringCollection();

            foreach (XmlNode thisNode in paramList)
            {
                XmlElement nameNode = (XmlElement)((XmlElement)thisNode).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement valueNode = (XmlElement)((XmlElement)thisNode).GetElementsByTagName(InputParamValueNodeName).Item(0);
                XmlElement adjustableNode = (XmlElement)((XmlElement)thisNode).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

                string inputname = nameNode.InnerText;
                string inputvalue = valueNode.InnerText;
                string inputadjustable = "";
                if (adjustableNode != null)
                    inputadjustable = adjustableNode.InnerText;

                {
                    if (inputname.Equals(ReversedNodeNameInnerText))
                    {
                        NotGate = Convert.ToBoolean(inputvalue);
                        if (adjustableNode != null)
                            NotGate_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(CheckTypeNodeNameInnerText))
                    {
                        CHECK_TYPE = int.Parse(inputvalue);
                        if (adjustableNode != null)
                            CheckType_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(ExpectedStringNodeNameInnerText))
                    {
                        // Each expected_string param appends one string. The shared
                        // ExpectedString_Adjustable is set by each of them in turn, so the last
                        // one's flag remains.
                        tmpStrings.Add(inputvalue);
                        if (adjustableNode != null)
                            ExpectedString_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(ExpectedTypeCodeNodeNameInnerText))
                    {
                        EXPECTED_TYPE_CODE = (BC_CODE_TYPES)int.Parse(inputvalue);
                        if (adjustableNode != null)
                            CodeType_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(CheckSumC39NodeNameInnerText))
                    {
                        CHECK_SUM_C39 = bool.Parse(inputvalue);
                        if (adjustableNode != null)
                            CheckSumC39_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(CheckSumI25NodeNameInnerText))
                    {
                        CHECK_SUM_I25 = bool.Parse(inputvalue);
                        if (adjustableNode != null)
                            CheckSumI25_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(ExpectedQualityNodeNameInnerText))
                    {
                        EXPECTED_QUALITY = int.Parse(inputvalue);
                        if (adjustableNode != null)
                            Quality_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(ExpectedMinNodeNameInnerText))
                    {
                        EXPECTED_MIN = int.Parse(inputvalue);
                        if (adjustableNode != null)
                            ExpectedMin_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(ExpectedMaxNodeNameInnerText))
                    {
                        EXPECTED_MAX = int.Parse(inputvalue);
                        if (adjustableNode != null)
                            ExpectedMax_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(AutoNodeNameInnerText))
                    {
                        AUTO = bool.Parse(inputvalue);
                        if (adjustableNode != null)
                            Auto_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(ConnectedInputNodeNameInnerText))
                    {
                        // Input_Adjustable is shared by all inputs, so the flag of the last
                        // input_name wins.
                        inputsPositions.Add(int.Parse(inputvalue));
                        if (adjustableNode != null)
                            Input_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(ShapeXNodeNameInnertext))
                    {
                        TopLeftX = ByteStreamUtilities.DoubleParser(inputvalue);
                    }

                    else if (inputname.Equals(ShapeYNodeNameInnerText))
                    {
                        TopLeftY = ByteStreamUtilities.DoubleParser(inputvalue);
                    }

                    else if (inputname.Equals(GetResultsNodeNameInnerText))
                    {

                        GetResults = Convert.ToBoolean(inputvalue);
                        if (adjustableNode != null)
                            GetResult_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);

                    }

                    else if (inputname.Equals(IncludedParamsNodeNameInnerText))
                    {

                        // Convert.ToUInt16 throws OverflowException for values above 65535. The
                        // mask then sets every key of BitParamsTable in ParamsList, and keys
                        // outside this tool's table are not touched.
                        ushort mask = Convert.ToUInt16(inputvalue);
                        SetParamsListFromBitMask(mask);
                        if (adjustableNode != null)
                            IncludedParams_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else
                    {
                        LogUtilities.UnknownNodeFoundMessage("Barcode", "3.0", inputname);
                    }
                }
            }

            // The replacement array is built even when no expected_string param exists, so a 3.0
            // file with none leaves EXPECTED_STRINGS empty.
            EXPECTED_STRINGS = new string[tmpStrings.Count];
            tmpStrings.CopyTo(EXPECTED_STRINGS, 0);

            return true;
        }

        /// <summary>
        /// Loader for 4.0 and later: the 3.0 names plus the minimum and maximum character counts
        /// and short_interleaved. The code type goes to EXPECTED_TYPE_CODE_15 only when the version
        /// equals 5.0.
        /// </summary>
        private bool LoadXmlInputParams_40(XmlNodeList paramList, string version)
        {
            StringCollection tmpStrings = new StringCollection();

            foreach (XmlNode thisNode in paramList)
            {
                XmlElement nameNode = (XmlElement)((XmlElement)thisNode).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement valueNode = (XmlElement)((XmlElement)thisNode).GetElementsByTagName(InputParamValueNodeName).Item(0);
                XmlElement adjustableNode = (XmlElement)((XmlElement)thisNode).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

                string inputname = nameNode.InnerText;
                string inputvalue = valueNode.InnerText;
                string inputadjustable = "";
                if (adjustableNode != null)
                    inputadjustable = adjustableNode.InnerText;

                {
                    if (inputname.Equals(ReversedNodeNameInnerText))
                    {
                        NotGate = Convert.ToBoolean(inputvalue);
                        if (adjustableNode != null)
                            NotGate_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(CheckTypeNodeNameInnerText))
                    {
                        CHECK_TYPE = int.Parse(inputvalue);
                        if (adjustableNode != null)
                            CheckType_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(ExpectedStringNodeNameInnerText))
                    {
                        tmpStrings.Add(inputvalue);
                        if (adjustableNode != null)
                            ExpectedString_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(ExpectedTypeCodeNodeNameInnerText))
                    {
                        // Matches the writer's test: exactly 5.0 uses the _15 enumeration, while
                        // 4.0 and versions above 5.0 use BC_CODE_TYPES.
                        if (InspVersion.CompareVersions(version, "5.0") == 0)
                        {
                            EXPECTED_TYPE_CODE_15 = (BC_CODE_TYPES_15)int.Parse(inputvalue);
                        }
                        else
                        {
                            EXPECTED_TYPE_CODE = (BC_CODE_TYPES)int.Parse(inputvalue);
                        }

                        if (adjustableNode != null)
                            CodeType_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(CheckSumC39NodeNameInnerText))
                    {
                        CHECK_SUM_C39 = bool.Parse(inputvalue);
                        if (adjustableNode != null)
                            CheckSumC39_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(CheckSumI25NodeNameInnerText))
                    {
                        CHECK_SUM_I25 = bool.Parse(inputvalue);
                        if (adjustableNode != null)
                            CheckSumI25_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(ExpectedQualityNodeNameInnerText))
                    {
                        EXPECTED_QUALITY = int.Parse(inputvalue);
                        if (adjustableNode != null)
                            Quality_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(ExpectedMinNodeNameInnerText))
                    {
                        EXPECTED_MIN = int.Parse(inputvalue);
                        if (adjustableNode != null)
                            ExpectedMin_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(ExpectedMaxNodeNameInnerText))
                    {
                        EXPECTED_MAX = int.Parse(inputvalue);
                        if (adjustableNode != null)
                            ExpectedMax_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(AutoNodeNameInnerText))
                    {
                        AUTO = bool.Parse(inputvalue);
                        if (adjustableNode != null)
                            Auto_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(ConnectedInputNodeNameInnerText))
                    {
                        inputsPositions.Add(int.Parse(inputvalue));
                        if (adjustableNode != null)
                            Input_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);
                    }

                    else if (inputname.Equals(ShapeXNodeNameInnertext))
                    {
                        TopLeftX = ByteStreamUtilities.DoubleParser(inputvalue);
                    }

                    else if (inputname.Equals(ShapeYNodeNameInnerText))
                    {
                        TopLeftY = ByteStreamUtilities.DoubleParser(inputvalue);
                    }

                    else if (inputname.Equals(GetResultsNodeNameInnerText))
                    {

                        GetResults = Convert.ToBoolean(inputvalue);
                        if (adjustableNode != null)
                            GetResult_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);

                    }

                    else if (inputname.Equals(IncludedParamsNodeNameInnerText))
                    {

                        ushort mask = Convert.ToUInt16(inputvalue);
                        SetParamsListFromBitMask(mask);
                        if (adjustableNode != null)
                            IncludedParams_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + InputParamAdjustableNodeName);

                    }
                    else if (inputname.Equals(ExpectedMinCharNodeNameInnerText))
                    {
                        // Convert.ToInt32 parses with the current culture and throws on
                        // non-numeric text.
                        MIN_CHAR_EXPECTED = Convert.ToInt32(inputvalue);
                        if (adjustableNode != null)
                            MinCharExpected_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + MinCharExpected_Adjustable.ToString());
                        
                    }

                    else if (inputname.Equals(ExpectedMaxCharNodeNameInnerText))
                    {
                        MAX_CHAR_EXPECTED = Convert.ToInt32(inputvalue);
                        if (adjustableNode != null)
                            MaxCharExpected_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + MaxCharExpected_Adjustable.ToString());
                        
                    }

                    else if (inputname.Equals(ShortInterleavedNodeNameInnerText))
                    {
                        // Applied whenever the param is present, whatever the version.
                        SHORT_INTERLEAVED = Convert.ToBoolean(inputvalue);
                        if (adjustableNode != null)
                            ShortInterleaved_Adjustable = Convert.ToBoolean(inputadjustable);
                        else
                            LogUtilities.NodeNotFoundMessage("Barcode", inputname + ShortInterleaved_Adjustable.ToString());

                    }

                    else
                    {
                        LogUtilities.UnknownNodeFoundMessage("Barcode", "3.0", inputname);
                    }
                }
            }

            // As in the 3.0 loader, the collected strings replace EXPECTED_STRINGS in document
            // order.
            EXPECTED_STRINGS = new string[tmpStrings.Count];
            tmpStrings.CopyTo(EXPECTED_STRINGS, 0);

            return true;
        }
        #endregion GetParams and SetParams functions for XmlNode

        #region More common methods

        /// <summary>
        /// Returns a string containing all tools parameters for log
        /// </summary>
        /// <returns></returns>
        public string[] ToStringArray(CultureInfo culture)
        {
            // Builds localized display rows. Row 0 is the name and rows 1 to 3 are tool type, mode
            // and expected symbology; the remaining rows depend on CHECK_TYPE.
            // ResourceManager.GetString returns null for a missing key, and string concatenation
            // turns that null into empty text.
            ResourceManager ResMgr = new ResourceManager("InspmanagerDLL.Labels.DS.SYMENIAInspection.culture", this.GetType().Assembly);
            string[] res;
            int decoded_number = 0;
            int expected_number = 0;

            switch (CHECK_TYPE)
            {
                // String matching gives two rows per decoded code (text and overall grade), then
                // one row per expected string. With 2 codes and 3 expected strings the array has 4
                // + 4 + 3 = 11 rows, with the expected strings at 8, 9 and 10.
                case BarcodeTool.STRING_MATCHING:
                    expected_number = EXPECTED_STRINGS != null ? EXPECTED_STRINGS.Length : 0;
                    // With no decoded strings, decoded_number is still 1, so rows 4 and 5 exist to
                    // hold empty "found" and quality labels.
                    decoded_number = DECODED_STRING != null && DECODED_STRING.Length != 0 ? DECODED_STRING.Length : 1;
                    res = new string[4 + decoded_number*2 + expected_number];
                    res[0] = this.ToolName;
                    res[1] = ResMgr.GetString("inspParams_toolType", culture) + " " + ResMgr.GetString(ParamsTable.GetToolTypeAsString(this.ToolType), culture);
                    res[2] = ResMgr.GetString("inspParams_toolMode", culture) + " " + ResMgr.GetString("inspParams_toolModeStrMatching", culture);
                    // The symbology label key is "code_" plus the integer of EXPECTED_TYPE_CODE,
                    // e.g. "code_3" for value 3. EXPECTED_TYPE_CODE_15 is not shown here.
                    res[3] = ResMgr.GetString("inspParams_CodeSymbology", culture) + ": " + ResMgr.GetString("code_" + (Convert.ToInt32(EXPECTED_TYPE_CODE)), culture);
                    if (DECODED_STRING == null || DECODED_STRING.Length == 0)
                    {
                        res[4] = ResMgr.GetString("inspParams_CodeFound", culture) + ": ";
                        res[5] = ResMgr.GetString("inspParams_OverallQuality", culture) + ": ";
                    }
                    else
                    {
                        for (int i = 0; i < decoded_number; i++)
                        {
                            res[4 + (i * 2)] = ResMgr.GetString("inspParams_CodeFound", culture) + " " + (i + 1) + ": " + DECODED_STRING[i];
                            // An overall grade of 5 prints the not-available label instead of the
                            // number. Grades come from QUALITY_PARAMS_CALC at the same index as
                            // the decoded string.
                            if (QUALITY_PARAMS_CALC[i].overall_grade_grad == 5)
                                res[4 + (i * 2) + 1] = ResMgr.GetString("inspParams_OverallQuality", culture) + " " + (i + 1) + ": " + ResMgr.GetString("not_available_string", culture);
                            else
                                res[4 + (i * 2) + 1] = ResMgr.GetString("inspParams_OverallQuality", culture) + " " + (i + 1) + ": " + QUALITY_PARAMS_CALC[i].overall_grade_grad;
                        }
                    }
                    for (int i = 0; i < expected_number; i++)
                    {
                        res[4 + (decoded_number * 2) + i] = ResMgr.GetString("inspParams_CodeExpected", culture) + " " + (i + 1) + ": " + EXPECTED_STRINGS[i];
                    }
                    break;
                // Line inspection gives one row per decoded code, then overall quality, found
                // position and angle. With 1 code the array has 8 rows: code at 4, quality at 5,
                // position at 6 and angle at 7.
                case BarcodeTool.LINE_INSPECTION:
                    decoded_number = DECODED_STRING != null && DECODED_STRING.Length != 0 ? DECODED_STRING.Length : 1;
                    res = new string[7+decoded_number];
                    res[0] = this.ToolName;
                    res[1] = ResMgr.GetString("inspParams_toolType", culture) + " " + ResMgr.GetString(ParamsTable.GetToolTypeAsString(this.ToolType), culture);
                    res[2] = ResMgr.GetString("inspParams_toolMode", culture) + " " + ResMgr.GetString("inspParams_toolModeDecoding", culture);
                    res[3] = ResMgr.GetString("inspParams_CodeSymbology", culture) + ": " + ResMgr.GetString("code_" + (Convert.ToInt32(EXPECTED_TYPE_CODE)), culture);
                    Console.WriteLine("VALUEcode_" + EXPECTED_TYPE_CODE);
                    if (DECODED_STRING == null || DECODED_STRING.Length == 0)
                    {
                        res[4] = ResMgr.GetString("inspParams_CodeFound", culture) + ": ";
                    }
                    else
                    {
                        for (int i = 0; i < decoded_number; i++)
                        {
                            res[4 + i] = ResMgr.GetString("inspParams_CodeFound", culture) + ": " + DECODED_STRING[i];
                        }
                    }

                    // Line inspection shows the single QUALITY_VALUE instead of per-code grades,
                    // and a value of 5 selects the not-available label.
                    if(QUALITY_VALUE == 5)
                         res[4 + decoded_number] = ResMgr.GetString("inspParams_OverallQuality", culture) + ": " + ResMgr.GetString("not_available_string", culture);                       
                    else
                        res[4 + decoded_number] = ResMgr.GetString("inspParams_OverallQuality", culture) + ": " + QUALITY_VALUE; 
                    // Position and angle come from the locator fields, which only result streams
                    // of 4.0 and later fill.
                    res[5 + decoded_number] = ResMgr.GetString("inspParams_posFound", culture) + " [" + locatorResultX + "," + locatorResultY + "]";
                    res[6 + decoded_number] = ResMgr.GetString("inspParams_alphaCalc", culture) + " "+ locatorResultA;
                    break;

                // Code counting gives two rows per code, then expected min, expected max and
                // number found. With 2 codes the array has 11 rows, with min, max and count at 8,
                // 9 and 10.
                case BarcodeTool.CODE_COUNTING:
                    decoded_number = DECODED_STRING != null && DECODED_STRING.Length != 0 ? DECODED_STRING.Length : 1;
                    res = new string[7 + (decoded_number * 2)];
                    res[0] = this.ToolName;
                    res[1] = ResMgr.GetString("inspParams_toolType", culture) + " " + ResMgr.GetString(ParamsTable.GetToolTypeAsString(this.ToolType), culture);
                    res[2] = ResMgr.GetString("inspParams_toolMode", culture) + " " + ResMgr.GetString("inspParams_toolModeCounting", culture);
                    res[3] = ResMgr.GetString("inspParams_CodeSymbology", culture) + ": " + ResMgr.GetString("code_" + (Convert.ToInt32(EXPECTED_TYPE_CODE)), culture);
                    if (DECODED_STRING == null || DECODED_STRING.Length == 0)
                    {
                        res[4] = ResMgr.GetString("inspParams_CodeFound", culture) + ": ";
                        res[5] = ResMgr.GetString("inspParams_OverallQuality", culture) + ": ";
                    }
                    else
                    {
                        for (int i = 0; i < decoded_number; i++)
                        {
                            res[4 + (i * 2)] = ResMgr.GetString("inspParams_CodeFound", culture) + " " + (i + 1) + ": " + DECODED_STRING[i];
                            if (QUALITY_PARAMS_CALC[i].overall_grade_grad == 5)
                                res[4 + (i * 2) + 1] = ResMgr.GetString("inspParams_OverallQuality", culture) + " " + (i + 1) + ": " + ResMgr.GetString("not_available_string", culture);
                            else
                                res[4 + (i * 2) + 1] = ResMgr.GetString("inspParams_OverallQuality", culture) + " " + (i + 1) + ": " + QUALITY_PARAMS_CALC[i].overall_grade_grad;
                        }
                    }
                    res[4 + (decoded_number * 2)] = ResMgr.GetString("inspParams_toolExpMin", culture) + " " + EXPECTED_MIN;
                    res[5 + (decoded_number * 2)] = ResMgr.GetString("inspParams_toolExpMax", culture) + " " + EXPECTED_MAX;
                    // BC_FOUND is the count read from the result stream. It can differ from the
                    // number of code rows, since an empty DECODED_STRING still produces one
                    // placeholder pair.
                    res[6 + (decoded_number * 2)] = ResMgr.GetString("inspParams_objFound", culture) + " " + BC_FOUND;
                    break;

                // Any other check type gives two rows per decoded code, so 3 codes give 4 + 6 = 10
                // rows.
                default:
                    decoded_number = DECODED_STRING != null && DECODED_STRING.Length != 0 ? DECODED_STRING.Length : 1;
                    res = new string[4 + (decoded_number * 2)];
                    res[0] = this.ToolName;
                    res[1] = ResMgr.GetString("inspParams_toolType", culture) + " " + ResMgr.GetString(ParamsTable.GetToolTypeAsString(this.ToolType), culture);
                    res[2] = ResMgr.GetString("inspParams_toolMode", culture) + " " + ResMgr.GetString("inspParams_toolModeDecoding", culture);
                    res[3] = ResMgr.GetString("inspParams_CodeSymbology", culture) + ": " + ResMgr.GetString("code_" + (Convert.ToInt32(EXPECTED_TYPE_CODE)), culture);
                    Console.WriteLine("VALUEcode_" + EXPECTED_TYPE_CODE);
                    if (DECODED_STRING == null || DECODED_STRING.Length == 0)
                    {
                        res[4] = ResMgr.GetString("inspParams_CodeFound", culture) + ": ";
                        res[5] = ResMgr.GetString("inspParams_OverallQuality", culture) + ": ";
                    }
                    else
                    {
                        for (int i = 0; i < decoded_number; i++)
                        {
                            res[4 + (i * 2)] = ResMgr.GetString("inspParams_CodeFound", culture) + " " + (i + 1) + ": " + DECODED_STRING[i];
                            if (QUALITY_PARAMS_CALC[i].overall_grade_grad == 5)
                                res[4 + (i * 2) + 1] = ResMgr.GetString("inspParams_OverallQuality", culture) + " " + (i + 1) + ": " + ResMgr.GetString("not_available_string", culture);
                            else
                                res[4 + (i * 2) + 1] = ResMgr.GetString("inspParams_OverallQuality", culture) + " " + (i + 1) + ": " + QUALITY_PARAMS_CALC[i].overall_grade_grad;
                        }
                    }
                    break;
            }

            return res;
        }
        /// <summary>
        /// Returns a string containing all tools parameters statistics for log
        /// </summary>
        /// <returns></returns>
        public string[] ToStringArray(CultureInfo culture, bool statistics)
        {
            // The statistics form leaves out decoded results and labels the mode as decoding for
            // every check type. Only code counting adds the expected min and max rows, giving 6
            // rows instead of 4.
            if (statistics)
            {
                ResourceManager ResMgr = new ResourceManager("InspmanagerDLL.Labels.DS.SYMENIAInspection.culture", this.GetType().Assembly);
                string[] res;

                if (CHECK_TYPE == BarcodeTool.CODE_COUNTING)
                {
                    res = new string[6];
                    res[0] = this.ToolName;
                    res[1] = ResMgr.GetString("inspParams_toolType", culture) + " " + ResMgr.GetString(ParamsTable.GetToolTypeAsString(this.ToolType), culture);
                    res[2] = ResMgr.GetString("inspParams_toolMode", culture) + " " + ResMgr.GetString("inspParams_toolModeDecoding", culture);
                    res[3] = ResMgr.GetString("inspParams_CodeSymbology", culture) + ": " + ResMgr.GetString("code_" + (Convert.ToInt32(EXPECTED_TYPE_CODE)), culture);
                    res[4] = ResMgr.GetString("inspParams_toolExpMin", culture) + " " + EXPECTED_MIN;
                    res[5] = ResMgr.GetString("inspParams_toolExpMax", culture) + " " + EXPECTED_MAX;
                }
                else
                {
                    res = new string[4];
                    res[0] = this.ToolName;
                    res[1] = ResMgr.GetString("inspParams_toolType", culture) + " " + ResMgr.GetString(ParamsTable.GetToolTypeAsString(this.ToolType), culture);
                    res[2] = ResMgr.GetString("inspParams_toolMode", culture) + " " + ResMgr.GetString("inspParams_toolModeDecoding", culture);
                    res[3] = ResMgr.GetString("inspParams_CodeSymbology", culture) + ": " + ResMgr.GetString("code_" + (Convert.ToInt32(EXPECTED_TYPE_CODE)), culture);
                }

                return res;
            }
            else
            {
                return ToStringArray(culture);
            }
        }

        /// <summary>
        /// Returns a string array containing adjustable flags for Vision System Manager(TALRONOR) usage
        /// </summary>
        public string[] TALRONOR_Flags
        {
            // The flags travel as "name:value" text. Only the ROI flag is exposed, e.g.
            // "Roi:True".
            get
            {
                string[] talronorFlags = { "Roi:" + Convert.ToString(Roi_Adjustable) };

                return talronorFlags;
            }
            set
            {
                // Only value[0] is used. Text that does not split into exactly two parts, such as
                // "Roi" or "Roi:a:b", is ignored, and an empty array throws at value[0].
                // Convert.ToBoolean throws on text other than true or false.
                string[] tmpString = value[0].Split(':');
                if (tmpString.Length == 2)
                {
                    Roi_Adjustable = Convert.ToBoolean(tmpString[1]);
                }
            }
        }

        #endregion More common methods

        #region WriteToolInputParams_VERSION

        /// <summary>
        /// Write tool parameters on stream for OS6 version 1.0
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private bool WriteToolInputParams_10(ref byte[] stream, ref int offset)
        {
            // Writes six values, each as a ParamsTable type-tag byte followed by the value:
            // top-left X and Y, width, height, alpha as a double, and the ROI type. This makes up
            // the 5 + 5 + 5 + 5 + 9 + 5 bytes that GetToolDim counts for 1.2.
            if (stream == null)
            {
                throw new SYMENIAToolException("Null stream or error in stream length", this.ToolType);
            }

            // write roi X position name and value
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.X, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing roi x", this.ToolType);
            }

            // write target Y position name and value
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.Y, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing roi y", this.ToolType);
            }

            // write target Width name and value
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing roi width", this.ToolType);
            }

            // write roi height name and value
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing roi height", this.ToolType);
            }

            //write roi alpha
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(_toolRoi.Alpha, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing roi alpha", this.ToolType);
            }

            // write roi type name and value
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing roi type", this.ToolType);
            }

            return true;
        }

        /// <summary>
        /// Write tool parameters on stream for OS6 version 2.0
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private bool WriteToolInputParams_20(ref byte[] stream, ref int offset)
        {
            // Starts with an untagged Roi_Adjustable byte, followed by the same tagged ROI values
            // as the 1.0 writer without the ROI type. ReadToolInputParams_20 expects exactly this
            // order.
            if (stream == null)
            {
                throw new SYMENIAToolException("Null stream or error in stream length", this.ToolType);
            }

            stream[offset++] = Convert.ToByte(Roi_Adjustable);

            // write roi X position name and value
            stream[offset++] = ParamsTable.GetByte("INT");
            if(!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.X, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing roi x", this.ToolType);
            }

            // write target Y position name and value
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.Y, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing roi y", this.ToolType);
            }

            // write target Width name and value
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing roi width", this.ToolType);
            }

            // write roi height name and value
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing roi height", this.ToolType);
            }

            //write roi alpha
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(_toolRoi.Alpha, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing roi alpha", this.ToolType);
            }

            return true;
        }

        /// <summary>
        /// Write tool parameters on stream for OS6 version 2.1
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private bool WriteToolInputParams_21(ref byte[] stream, ref int offset)
        {
            // From 2.1 the ROI is written by its centre, followed by the inspection settings.
            // Bytes go out in the order ReadToolInputParams_21 reads them, so a field added here
            // needs the same change there and in GetToolDim.
            if (stream == null)
            {
                throw new SYMENIAToolException("Null stream or error in stream length", this.ToolType);
            }

            stream[offset++] = Convert.ToByte(Roi_Adjustable);

            // write roi X position name and value
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.X, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing roi x", this.ToolType);
            }

            // write target Y position name and value
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.Y, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing roi y", this.ToolType);
            }

            // write target Width name and value
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing roi width", this.ToolType);
            }

            // write roi height name and value
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing roi height", this.ToolType);
            }

            //write roi alpha
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(_toolRoi.Alpha, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing roi alpha", this.ToolType);
            }

            // write roi type name and value
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing roi type", this.ToolType);
            }

            // The adjustable flag goes out as a bare byte before the tagged value, and the reader
            // skips the tag byte when it reads NotGate.
            stream[offset++] = Convert.ToByte(NotGate_Adjustable);
            stream[offset++] = ParamsTable.GetByte("UCHAR");
            stream[offset++] = Convert.ToByte(NotGate);

            stream[offset++] = ParamsTable.GetByte("UCHAR");
            // Convert.ToByte throws OverflowException when CHECK_TYPE lies outside 0 to 255.
            stream[offset++] = Convert.ToByte(CHECK_TYPE);

            // Only the first expected string is stored, in the 2.1 string format that
            // ReadToolInputParams_21 also asks for.
            if (!ByteStreamUtilities.WriteString(EXPECTED_STRINGS[0], ref stream, ref offset, "2.1"))
            {
                throw new SYMENIAToolException("Error writing expected string", this.ToolType);
            }

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI((int)EXPECTED_TYPE_CODE, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing expected code type", this.ToolType);
            }

            stream[offset++] = ParamsTable.GetByte("BOOL");
            stream[offset++] = Convert.ToByte(CHECK_SUM_C39);

            stream[offset++] = ParamsTable.GetByte("BOOL");
            stream[offset++] = Convert.ToByte(CHECK_SUM_I25);

            stream[offset++] = ParamsTable.GetByte("BOOL");
            stream[offset++] = Convert.ToByte(qualityParam);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(EXPECTED_QUALITY, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing expected quality", this.ToolType);
            }

            // The shape position goes out untagged and truncated toward zero: 12.9 becomes 12 and
            // -3.7 becomes -3.
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing TopLeftX", this.ToolType);
            }

            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftY, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing TopLeftY", this.ToolType);
            }

            return true;
        }

        /// <summary>
        /// Write tool parameters on stream for OS6 version 2.2
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private bool WriteToolInputParams_22(ref byte[] stream, ref int offset)
        {
            // Same as the 2.1 layout, with a count byte and one byte per connected input inserted
            // before the shape position.
            if (stream == null)
            {
                throw new SYMENIAToolException("Null stream or error in stream length", this.ToolType);
            }

            stream[offset++] = Convert.ToByte(Roi_Adjustable);

            // write roi X position name and value
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.X, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing roi x", this.ToolType);
            }

            // write target Y position name and value
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.Y, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing roi y", this.ToolType);
            }

            // write target Width name and value
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing roi width", this.ToolType);
            }

            // write roi height name and value
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing roi height", this.ToolType);
            }

            //write roi alpha
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(_toolRoi.Alpha, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing roi alpha", this.ToolType);
            }

            // write roi type name and value
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing roi type", this.ToolType);
            }

            stream[offset++] = Convert.ToByte(NotGate_Adjustable);
            stream[offset++] = ParamsTable.GetByte("UCHAR");
            stream[offset++] = Convert.ToByte(NotGate);

            stream[offset++] = ParamsTable.GetByte("UCHAR");
            stream[offset++] = Convert.ToByte(CHECK_TYPE);

            if (!ByteStreamUtilities.WriteString(EXPECTED_STRINGS[0], ref stream, ref offset, "2.1"))
            {
                throw new SYMENIAToolException("Error writing expected string", this.ToolType);
            }

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI((int)EXPECTED_TYPE_CODE, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing expected code type", this.ToolType);
            }

            stream[offset++] = ParamsTable.GetByte("BOOL");
            stream[offset++] = Convert.ToByte(CHECK_SUM_C39);

            stream[offset++] = ParamsTable.GetByte("BOOL");
            stream[offset++] = Convert.ToByte(CHECK_SUM_I25);

            stream[offset++] = ParamsTable.GetByte("BOOL");
            stream[offset++] = Convert.ToByte(qualityParam);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(EXPECTED_QUALITY, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing expected quality", this.ToolType);
            }

            //Input selected number
            stream[offset++] = Convert.ToByte(CountAllowedInputs());


            // The reader takes the count byte written above and then that many index bytes. The
            // count must therefore equal the number of inputs this loop writes, which are only
            // those found in allowedInputs.
            foreach (LogicalTool alg in inputs)
            {
                if (allowedInputs.Contains(alg))
                {
                    int j = allowedInputs.IndexOf(alg);
                    stream[offset++] = Convert.ToByte(j);
                }
            }


            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing TopLeftX", this.ToolType);
            }

            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftY, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing TopLeftY", this.ToolType);
            }

            return true;
        }

        /// <summary>
        /// Write tool parameters on stream for OS6 version 3.0
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private bool WriteToolInputParams_30(ref byte[] stream, ref int offset, string version)
        {
            // From 3.0 every field goes through BSWrite, and its overload is picked by the
            // argument's static type. Casts such as (int), (byte) or Convert.ToByte therefore
            // decide each encoding and must match the variable types in ReadToolInputParams_30.
            // Each value is preceded by its adjustable flag, field for field in reader order.
            if (stream == null)
            {
                throw new SYMENIAToolException("Null stream or error in stream length", this.ToolType);
            }

            if(!ByteStreamUtilities.BSWrite(this.Name_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing Name_Adjustable", this.ToolType);
            }

            if (!ByteStreamUtilities.BSWrite(this.Roi_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing Roi adjustable", this.ToolType);
            }

            if (!ByteStreamUtilities.BSWrite(this._toolRoi.RifCenterLocation.X, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing roi x", this.ToolType);
            }

            if (!ByteStreamUtilities.BSWrite(this._toolRoi.RifCenterLocation.Y, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing roi y", this.ToolType);
            }

            if (!ByteStreamUtilities.BSWrite(this._toolRoi.RifSize.Width, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing roi width", this.ToolType);
            }

            if (!ByteStreamUtilities.BSWrite(this._toolRoi.RifSize.Height, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing roi height", this.ToolType);
            }

            if (!ByteStreamUtilities.BSWrite(this._toolRoi.Alpha, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing roi alpha", this.ToolType);
            }

            if (!ByteStreamUtilities.BSWrite(this._toolRoi.Type, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing roi type", this.ToolType);
            }

            if (!ByteStreamUtilities.BSWrite(this.NotGate_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("Error writing Notgate_adjustable", this.ToolType);
            }

            // NotGate is sent as a byte rather than a bool; the reader reads a byte and converts
            // it back.
            if (!ByteStreamUtilities.BSWrite(Convert.ToByte(this.NotGate), ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }


            if (!ByteStreamUtilities.BSWrite(this.CheckType_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            if (!ByteStreamUtilities.BSWrite(Convert.ToByte(this.CHECK_TYPE), ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }


            if (!ByteStreamUtilities.BSWrite(this.ExpectedString_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // The number of expected strings precedes the strings, and each string is written in
            // the 3.0 string format.
            if (!ByteStreamUtilities.BSWrite(this.EXPECTED_STRINGS.Length, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            foreach (string s in EXPECTED_STRINGS)
            {
                if (!ByteStreamUtilities.WriteString(s, ref stream, ref offset, "3.0"))
                {
                    throw new SYMENIAToolException("", this.ToolType);
                }
            }

            if (!ByteStreamUtilities.BSWrite(this.CodeType_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // The _15 code is sent only for exactly 5.0, which matches the reader's test.
            if (InspVersion.CompareVersions(version, "5.0") == 0)
            {
                if (!ByteStreamUtilities.BSWrite((int)this.EXPECTED_TYPE_CODE_15, ref stream, ref offset))
                {
                    throw new SYMENIAToolException("", this.ToolType);
                }
            }
            else
            {
                if (!ByteStreamUtilities.BSWrite((int)this.EXPECTED_TYPE_CODE, ref stream, ref offset))
                {
                    throw new SYMENIAToolException("", this.ToolType);
                }
            }


            
            if (!ByteStreamUtilities.BSWrite(this.CheckSumC39_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            if (!ByteStreamUtilities.BSWrite(this.CHECK_SUM_C39, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            if (!ByteStreamUtilities.BSWrite(this.CheckSumI25_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            if (!ByteStreamUtilities.BSWrite(this.CHECK_SUM_I25, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            if (!ByteStreamUtilities.BSWrite(this.Quality_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            if (!ByteStreamUtilities.BSWrite(this.EXPECTED_QUALITY, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            if (!ByteStreamUtilities.BSWrite(this.ExpectedMin_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            if (!ByteStreamUtilities.BSWrite(this.EXPECTED_MIN, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            if (!ByteStreamUtilities.BSWrite(this.ExpectedMax_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            if (!ByteStreamUtilities.BSWrite(this.EXPECTED_MAX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            if (!ByteStreamUtilities.BSWrite(this.Auto_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            if (!ByteStreamUtilities.BSWrite(this.AUTO, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            //Input
            if (!ByteStreamUtilities.BSWrite(this.Input_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            //Input selected number
            if (!ByteStreamUtilities.BSWrite((byte)CountAllowedInputs(), ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // As in 2.2, the count written just above must equal the number of indexes this loop
            // writes.
            foreach (LogicalTool tmp_algorithm in inputs)
            {
                if (this.allowedInputs.Contains(tmp_algorithm))
                {
                    if (!ByteStreamUtilities.BSWrite((byte)this.allowedInputs.IndexOf(tmp_algorithm), ref stream, ref offset))
                    {
                        throw new SYMENIAToolException("", this.ToolType);
                    }
                }
            }


            // The shape position is truncated to int here, e.g. 12.9 becomes 12.
            if (!ByteStreamUtilities.BSWrite((int)this.TopLeftX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            if (!ByteStreamUtilities.BSWrite((int)this.TopLeftY, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }


            if (!ByteStreamUtilities.BSWrite(this.GetResult_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }


            if (!ByteStreamUtilities.BSWrite(this.GetResults, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }


            if (!ByteStreamUtilities.BSWrite(this.IncludedParams_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // The included-params mask goes out as a ushort, the type ReadToolInputParams_30 reads
            // it as.
            if (!ByteStreamUtilities.BSWrite(this.GetBitMaskFromParamsList(), ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            return true;
        }

        /// <summary>
        /// Write tool parameters on stream for OS6 version 4.0
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private bool WriteToolInputParams_40(ref byte[] stream, ref int offset, string version)
        {
            // 4.0 extends the 3.0 layout with the minimum and maximum character counts and their
            // flags. For exactly 5.0 the short-interleaved pair follows.
            if(!WriteToolInputParams_30(ref stream, ref offset, version))
            {
                LogUtilities.PrintLogMessage("Errore in WriteToolInputParams_30");
                throw new SYMENIAToolException("", this.ToolType);
            }


            if (!ByteStreamUtilities.BSWrite(MinCharExpected_Adjustable, ref stream, ref offset))
            {
                LogUtilities.PrintLogMessage("Errore in WriteToolInputParams_40");
                throw new SYMENIAToolException("", this.ToolType);
            }

            if (!ByteStreamUtilities.BSWrite(MIN_CHAR_EXPECTED, ref stream, ref offset))
            {
                LogUtilities.PrintLogMessage("Errore in WriteToolInputParams_40");
                throw new SYMENIAToolException("", this.ToolType);
            }

            if (!ByteStreamUtilities.BSWrite(MaxCharExpected_Adjustable, ref stream, ref offset))
            {
                LogUtilities.PrintLogMessage("Errore in WriteToolInputParams_40");
                throw new SYMENIAToolException("", this.ToolType);
            }
            if (!ByteStreamUtilities.BSWrite(MAX_CHAR_EXPECTED, ref stream, ref offset))
            {
                LogUtilities.PrintLogMessage("Errore in WriteToolInputParams_40");
                throw new SYMENIAToolException("", this.ToolType);
            }

            if(InspVersion.CompareVersions(version, "5.0") == 0)
            {
                if (!ByteStreamUtilities.BSWrite(ShortInterleaved_Adjustable, ref stream, ref offset))
                {
                    throw new SYMENIAToolException("", this.ToolType);
                }

                if (!ByteStreamUtilities.BSWrite(SHORT_INTERLEAVED, ref stream, ref offset))
                {
                    throw new SYMENIAToolException("", this.ToolType);
                }
            }

            return true;
        }
        #endregion WriteToolInputParams_VERSION

        #region ReadToolInputParams_VERSION

        /// <summary>
        /// Read tool parameters from stream for OS6 version 1.0
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private bool ReadToolInputParams_10(ref byte[] stream, ref int offset)
        {
            // Each value must be preceded by the tag that ParamsTable maps to its expected type
            // name, and any other tag aborts the read. The values are gathered into locals and
            // applied together at the end.
            if (stream == null)
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roiPositionX type
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roiPositionX value
            int xPosition = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out xPosition, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roiPositionY type
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roiPositionY value
            int yPosition = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out yPosition, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roiBoxWidth type
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roiBoxWidth value
            int width = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out width, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roiBoxHeight type
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roiBoxHeight value
            int height = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out height, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roi_alpha type
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("DOUBLE"))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roi_alpha value
            double alpha = 0.0;
            if (!ByteStreamUtilities.ReadDoubleLI(out alpha, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roi_type type
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roi_type value
            int type = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out type, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            bool isLineRoi = false;
            // The factory call uses the toolType field and a non-line ROI. The new ROI receives
            // the top-left location, size and angle.
            ROI tempToolRoi = SYMENIAToolFactory.CreateToolRoi(toolType, isLineRoi);

            if (tempToolRoi == null)
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            tempToolRoi.RifSize = new Size(width, height);
            tempToolRoi.RifLocation = new Point(xPosition, yPosition);
            tempToolRoi.Alpha = alpha;

            // ToolRoi is replaced only after every ROI value has been read.
            this.ToolRoi = tempToolRoi;

            return true;
        }

        /// <summary>
        /// Read tool parameters from stream for OS6 version 2.0
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private bool ReadToolInputParams_20(ref byte[] stream, ref int offset)
        {
            if (stream == null)
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // The leading byte is the ROI adjustable flag, and any non-zero value counts as true.
            Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

            // read roiPositionX type
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roiPositionX value
            int xPosition = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out xPosition, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roiPositionY type
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roiPositionY value
            int yPosition = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out yPosition, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roiBoxWidth type
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roiBoxWidth value
            int width = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out width, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roiBoxHeight type
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roiBoxHeight value
            int height = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out height, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roi_alpha type
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("DOUBLE"))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roi_alpha value
            double alpha = 0.0;
            if (!ByteStreamUtilities.ReadDoubleLI(out alpha, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            bool isLineRoi = false;
            ROI tempToolRoi = SYMENIAToolFactory.CreateToolRoi(toolType, isLineRoi);

            if (tempToolRoi == null)
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            tempToolRoi.RifSize = new Size(width, height);
            tempToolRoi.RifLocation = new Point(xPosition, yPosition);
            tempToolRoi.Alpha = alpha;

            this.ToolRoi = tempToolRoi;

            return true;
        }

        /// <summary>
        /// Read tool parameters from stream for OS6 version 2.1
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private bool ReadToolInputParams_21(ref byte[] stream, ref int offset)
        {
            // Reads the 2.1 layout written by WriteToolInputParams_21. Unlike the older readers,
            // it skips the ROI type tag and the tags before the later settings without checking
            // them.
            if (stream == null)
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

            // read roiPositionX type
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roiPositionX value
            int xPosition = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out xPosition, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roiPositionY type
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roiPositionY value
            int yPosition = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out yPosition, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roiBoxWidth type
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roiBoxWidth value
            int width = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out width, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roiBoxHeight type
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roiBoxHeight value
            int height = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out height, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roi_alpha type
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("DOUBLE"))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roi_alpha value
            double alpha = 0.0;
            if (!ByteStreamUtilities.ReadDoubleLI(out alpha, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // Skips the ROI type tag without checking it.
            offset++;
            // read roi_type value
            int type = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out type, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            bool isLineRoi = false;
            ROI tempToolRoi = SYMENIAToolFactory.CreateToolRoi(toolType, isLineRoi);

            if (tempToolRoi == null)
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            tempToolRoi.RifSize = new Size(width, height);
            // 2.1 records carry the ROI centre, not the top-left corner.
            tempToolRoi.RifCenterLocation = new Point(xPosition, yPosition);
            tempToolRoi.Alpha = alpha;
            tempToolRoi.Type = type;

            // The ROI is applied before the remaining settings are read, so a failure later in the
            // record keeps the new ROI with the old settings.
            this.ToolRoi = tempToolRoi;

            this.NotGate_Adjustable = Convert.ToBoolean(stream[offset++]);

            // Each setting below is a tag byte, which is skipped, then its value byte;
            // Convert.ToBoolean maps any non-zero byte to true.
            offset++;
            this.NotGate = Convert.ToBoolean(stream[offset++]);

            offset++;
            this.CHECK_TYPE = Convert.ToInt32(stream[offset++]);

            string expectedString = "";
            // Failures reading the expected string, code type or expected quality return false
            // instead of throwing, and SetParamsFromStream passes that false on to its caller.
            if (!ByteStreamUtilities.ReadString(out expectedString, ref stream, ref offset, "2.1"))
            {
                return false;
            }
            // The expected strings become a single-element array, and any others are dropped.
            this.EXPECTED_STRINGS = new string[1];
            this.EXPECTED_STRINGS[0] = expectedString;

            offset++;
            int tempExpType = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempExpType, ref stream, ref offset))
            {
                return false;
            }
            this.EXPECTED_TYPE_CODE = (BC_CODE_TYPES)tempExpType;

            offset++;
            this.CHECK_SUM_C39 = Convert.ToBoolean(stream[offset++]);

            offset++;
            this.CHECK_SUM_I25 = Convert.ToBoolean(stream[offset++]);

            offset++;
            qualityParam = Convert.ToBoolean(stream[offset++]);

            offset++;
            int tempExpQuality = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempExpQuality, ref stream, ref offset))
            {
                return false;
            }
            this.EXPECTED_QUALITY = tempExpQuality;

            // The shape position is read as untagged ints, matching the truncated values the
            // writer produced.
            int tempTopLeftX = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempTopLeftX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }
            this.TopLeftX = tempTopLeftX;

            int tempTopLeftY = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempTopLeftY, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }
            this.TopLeftY = tempTopLeftY;

            return true;
        }

        /// <summary>
        /// Read tool parameters from stream for OS6 version 2.2
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private bool ReadToolInputParams_22(ref byte[] stream, ref int offset)
        {
            // Same as the 2.1 reader plus the list of connected inputs between expected quality
            // and the shape position.
            if (stream == null)
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

            // read roiPositionX type
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roiPositionX value
            int xPosition = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out xPosition, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roiPositionY type
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roiPositionY value
            int yPosition = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out yPosition, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roiBoxWidth type
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roiBoxWidth value
            int width = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out width, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roiBoxHeight type
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roiBoxHeight value
            int height = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out height, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roi_alpha type
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("DOUBLE"))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roi_alpha value
            double alpha = 0.0;
            if (!ByteStreamUtilities.ReadDoubleLI(out alpha, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            offset++;

            // read roi_type value
            int type = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out type, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            bool isLineRoi = false;
            ROI tempToolRoi = SYMENIAToolFactory.CreateToolRoi(toolType, isLineRoi);

            if (tempToolRoi == null)
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            tempToolRoi.RifSize = new Size(width, height);
            tempToolRoi.RifCenterLocation = new Point(xPosition, yPosition);
            tempToolRoi.Alpha = alpha;
            tempToolRoi.Type = type;

            this.ToolRoi = tempToolRoi;

            this.NotGate_Adjustable = Convert.ToBoolean(stream[offset++]);

            offset++;
            this.NotGate = Convert.ToBoolean(stream[offset++]);

            offset++;
            this.CHECK_TYPE = Convert.ToInt32(stream[offset++]);

            string expectedString = "";
            if (!ByteStreamUtilities.ReadString(out expectedString, ref stream, ref offset, "2.1"))
            {
                return false;
            }
            this.EXPECTED_STRINGS = new string[1];
            this.EXPECTED_STRINGS[0] = expectedString;

            offset++;
            int tempExpType = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempExpType, ref stream, ref offset))
            {
                return false;
            }
            this.EXPECTED_TYPE_CODE = (BC_CODE_TYPES)tempExpType;

            offset++;
            this.CHECK_SUM_C39 = Convert.ToBoolean(stream[offset++]);

            offset++;
            this.CHECK_SUM_I25 = Convert.ToBoolean(stream[offset++]);

            offset++;
            qualityParam = Convert.ToBoolean(stream[offset++]);

            offset++;
            int tempExpQuality = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempExpQuality, ref stream, ref offset))
            {
                return false;
            }
            this.EXPECTED_QUALITY = tempExpQuality;


            // A count byte, then that many single-byte indexes into allowedInputs. The list is
            // cleared first, so a reload does not accumulate entries.
            int nextInputNumber = Convert.ToInt32(stream[offset++]);

            inputsPositions.Clear();
            for (int i = 0; i < nextInputNumber; i++)
            {
                inputsPositions.Add(Convert.ToInt32(stream[offset++]));
            }

            int tempTopLeftX = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempTopLeftX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }
            this.TopLeftX = tempTopLeftX;

            int tempTopLeftY = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempTopLeftY, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }
            this.TopLeftY = tempTopLeftY;

            return true;
        }

        /// <summary>
        /// Read tool parameters from stream for OS6 version 3.0
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private bool ReadToolInputParams_30(ref byte[] stream, ref int offset, string version)
        {
            // Reads the 3.0 layout in the order WriteToolInputParams_30 writes it, most flags
            // going straight into fields through out arguments. A failure part-way through
            // therefore leaves the fields read so far already changed when the exception is
            // thrown.
            if (stream == null)
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            if(!ByteStreamUtilities.BSRead(out this.Name_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }


            if (!ByteStreamUtilities.BSRead(out this.Roi_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roi_x type
            int xPosition = 0;
            if (!ByteStreamUtilities.BSRead(out xPosition, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roi_y type
            int yPosition = 0;
            if (!ByteStreamUtilities.BSRead(out yPosition, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roi_width type
            int width = 0;
            if (!ByteStreamUtilities.BSRead(out width, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roi_height type
            int height = 0;
            if (!ByteStreamUtilities.BSRead(out height, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roi_alpha value
            double alpha = 0.0;
            if (!ByteStreamUtilities.BSRead(out alpha, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // read roi_type value
            int type = 0;
            if (!ByteStreamUtilities.BSRead(out type, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            bool isLineRoi = false;
            // The ROI is built from the centre, size, angle and type, and installed before the
            // inspection settings are read.
            ROI tempToolRoi = SYMENIAToolFactory.CreateToolRoi(toolType, isLineRoi);

            if (tempToolRoi == null)
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            tempToolRoi.RifSize = new Size(width, height);
            tempToolRoi.RifCenterLocation = new Point(xPosition, yPosition);
            tempToolRoi.Alpha = alpha;
            tempToolRoi.Type = type;

            this.ToolRoi = tempToolRoi;


            if(!ByteStreamUtilities.BSRead(out this.NotGate_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }


            byte tempNotgate;
            if(!ByteStreamUtilities.BSRead(out tempNotgate, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }
            this.NotGate = Convert.ToBoolean(tempNotgate);


            if (!ByteStreamUtilities.BSRead(out this.CheckType_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            byte checktype;
            if (!ByteStreamUtilities.BSRead(out checktype, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }
            this.CHECK_TYPE = checktype;


            if (!ByteStreamUtilities.BSRead(out this.ExpectedString_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }
            int strNum;
            if(!ByteStreamUtilities.BSRead(out strNum, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }
            // Bounds the string count by the bytes left before allocating. With 40 bytes left, a
            // count of 41 or -1 is rejected.
            if (strNum < 0 || strNum > stream.Length - offset)
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            this.EXPECTED_STRINGS = new string[strNum];
            for (int i = 0; i < strNum; i++)
            {
                string expectedString = "";
                if (!ByteStreamUtilities.ReadString(out expectedString, ref stream, ref offset))
                {
                    throw new SYMENIAToolException("", this.ToolType);
                }
                this.EXPECTED_STRINGS[i] = expectedString;
            }


            if (!ByteStreamUtilities.BSRead(out this.CodeType_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }
            int tempExpType;
            if (!ByteStreamUtilities.BSRead(out tempExpType, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // Exactly 5.0 stores the code in EXPECTED_TYPE_CODE_15, and other versions use
            // EXPECTED_TYPE_CODE. Only the chosen field changes.
            if (InspVersion.CompareVersions(version, "5.0") == 0)
            {
                this.EXPECTED_TYPE_CODE_15 = (BC_CODE_TYPES_15)tempExpType;
            }
            else
            {
                this.EXPECTED_TYPE_CODE = (BC_CODE_TYPES)tempExpType;
            }
             

            if (!ByteStreamUtilities.BSRead(out this.CheckSumC39_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }
            bool checkC39;
            if(!ByteStreamUtilities.BSRead(out checkC39, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }
            this.CHECK_SUM_C39 = checkC39;


            if (!ByteStreamUtilities.BSRead(out this.CheckSumI25_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }
            bool checkI25;
            if (!ByteStreamUtilities.BSRead(out checkI25, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }
            this.CHECK_SUM_I25 = checkI25;



            int expQuality = 0;
            if (!ByteStreamUtilities.BSRead(out this.Quality_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }
            if (!ByteStreamUtilities.BSRead(out expQuality, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }
            this.EXPECTED_QUALITY = expQuality;


            // The starting value 1 never survives: a failed read throws before the assignment, and
            // a successful one replaces it.
            int expmin = 1;
            if (!ByteStreamUtilities.BSRead(out this.ExpectedMin_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }
            if (!ByteStreamUtilities.BSRead(out expmin, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }
            this.EXPECTED_MIN = expmin;


            int expmax = 0;
            if (!ByteStreamUtilities.BSRead(out this.ExpectedMax_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }
            if (!ByteStreamUtilities.BSRead(out expmax, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }
            this.EXPECTED_MAX = expmax;


            bool auto = false;
            if (!ByteStreamUtilities.BSRead(out this.Auto_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }
            if (!ByteStreamUtilities.BSRead(out auto, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }
            this.AUTO = auto;


            //Input
            if (!ByteStreamUtilities.BSRead(out this.Input_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }
            byte nextInputNumber;
            if (!ByteStreamUtilities.BSRead(out nextInputNumber, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            // The list is cleared before the indexes are added, so reloading replaces it rather
            // than extending it.
            inputsPositions.Clear();
            for (int i = 0; i < nextInputNumber; i++)
            {
                byte tmp_i;
                if (!ByteStreamUtilities.BSRead(out tmp_i, ref stream, ref offset))
                {
                    throw new SYMENIAToolException("", this.ToolType);
                }
                inputsPositions.Add(Convert.ToInt32(tmp_i));
            }


            // read roiPositionX value
            int tempTopLeftX = 0;
            if (!ByteStreamUtilities.BSRead(out tempTopLeftX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }
            this.TopLeftX = tempTopLeftX;

            // read roiPositionY value
            int tempTopLeftY = 0;
            if (!ByteStreamUtilities.BSRead(out tempTopLeftY, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }
            this.TopLeftY = tempTopLeftY;

            //READ GET RESULTS FLAG
            if(!ByteStreamUtilities.BSRead(out this.GetResult_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }
            // The results flag is read straight into the getResults field.
            if(!ByteStreamUtilities.BSRead(out getResults, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }

            if(!ByteStreamUtilities.BSRead(out this.IncludedParams_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }
            ushort temparMask;
            if(!ByteStreamUtilities.BSRead(out temparMask, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", this.ToolType);
            }
            // The mask sets each BitParamsTable key in ParamsList from its bit.
            SetParamsListFromBitMask(temparMask);


            return true;
        }

        /// <summary>
        /// Reads the 3.0 block, then the character-count pairs and, for exactly 5.0, the
        /// short-interleaved pair.
        /// </summary>
        private bool ReadToolInputParams_40(ref byte[] stream, ref int offset, string version)
        {
            if (!ReadToolInputParams_30(ref stream, ref offset, version))
            {
                LogUtilities.PrintLogMessage(this.ToolType+": Errore in ReadToolInputParams_30");
                throw new SYMENIAToolException("", this.ToolType);
            }

            if (!ByteStreamUtilities.BSRead(out this.MinCharExpected_Adjustable, ref stream, ref offset))
            {
                LogUtilities.PrintLogMessage(this.ToolType + ": Errore in ReadToolInputParams_40");
                throw new SYMENIAToolException("", this.ToolType);
            }

            int tempMinChar = 0;
            if(!ByteStreamUtilities.BSRead(out tempMinChar, ref stream, ref offset))
            {
                LogUtilities.PrintLogMessage(this.ToolType + ": Errore in ReadToolInputParams_40");
                throw new SYMENIAToolException("", this.ToolType);
            }

            if (!ByteStreamUtilities.BSRead(out this.MaxCharExpected_Adjustable, ref stream, ref offset))
            {
                LogUtilities.PrintLogMessage(this.ToolType + ": Errore in ReadToolInputParams_40");
                throw new SYMENIAToolException("", this.ToolType);
            }

            int tempMaxChar = 0;
            if (!ByteStreamUtilities.BSRead(out tempMaxChar, ref stream, ref offset))
            {
                LogUtilities.PrintLogMessage(this.ToolType + ": Errore in ReadToolInputParams_40");
                throw new SYMENIAToolException("", this.ToolType);
            }

            // Both counts are assigned only after both reads have succeeded.
            this.MIN_CHAR_EXPECTED = tempMinChar;
            this.MAX_CHAR_EXPECTED = tempMaxChar;

            if (InspVersion.CompareVersions(version, "5.0") == 0)
            {

                if (!ByteStreamUtilities.BSRead(out this.ShortInterleaved_Adjustable, ref stream, ref offset))
                {
                    throw new SYMENIAToolException("", this.ToolType);
                }

                bool temporaryInterleaved;
                if(!ByteStreamUtilities.BSRead(out temporaryInterleaved, ref stream, ref offset))
                {
                    throw new SYMENIAToolException("", this.ToolType);
                }
                this.SHORT_INTERLEAVED = temporaryInterleaved;
            }

            return true;
        }

        /// <summary>
        /// Builds five display rows: name, execution time with two decimals, passed and failed
        /// parts with percentages, and total parts. Percentages stay 0 when no part has been
        /// counted.
        /// </summary>
        public string[] Statistics(CultureInfo culture)
        {
            ResourceManager ResMgr = new ResourceManager("InspmanagerDLL.Labels.DS.SYMENIAInspection.culture", this.GetType().Assembly);
            string[] stats = new string[5];
            double execTime = this.ExecutionTime;

            double passpercentage = 0.0;
            double failpercentage = 0.0;

            if (PartCounter != 0)
            {
                // Percentages are rounded by Convert.ToInt32, which rounds halves to the nearest
                // even number. With 8 parts, 5 passed and 3 failed, 62.5 shows as 62% and 37.5 as
                // 38%.
                passpercentage = Convert.ToDouble(PartPassCounter) / Convert.ToDouble(PartCounter) * 100;
                failpercentage = Convert.ToDouble(PartFailCounter) / Convert.ToDouble(PartCounter) * 100;
            }

            stats[0] = this.ToolName;
            // string.Format uses the current culture, so 1.5 ms prints as 1.50 or 1,50 depending
            // on the culture.
            stats[1] = string.Format("{0:0.00}", execTime) + " ms";
            stats[2] = this.PartPassCounter + " " + ResMgr.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(passpercentage) + "% )";
            stats[3] = this.PartFailCounter + " " + ResMgr.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(failpercentage) + "% )";
            stats[4] = this.PartCounter + " " + ResMgr.GetString("inspParams_partUnits", culture);

            return stats;
        }
        #endregion ReadToolInputParams_VERSION

        #region ConvertVersionsMethods

        /// <summary>
        /// Reports, without changing any state, whether the tool can be saved in newVersion. Line
        /// inspection needs 4.0 or later and every other check type 2.1 or later, so 3.0 gives
        /// false for line inspection and true otherwise.
        /// </summary>
        public bool ConvertVersion(string newVersion)
        {
            if (this.CHECK_TYPE == BarcodeTool.LINE_INSPECTION)
            {
                if (InspVersion.CompareVersions(newVersion, "4.0") >= 0)
                    return true;
                else
                    return false;
            }
            else
            {
                if (InspVersion.CompareVersions(newVersion, "2.1") >= 0)
                    return true;
                else
                    return false;
            }
        }

        #endregion

        #region Import Export

        /// <summary>
        /// Turns ParamsList into the mask stored as included_params. For each entry, the bit
        /// BitParamsTable gives for its key goes to MaskSet when the flag is on and to MaskUnSet
        /// when it is off. A ParamsList key missing from BitParamsTable makes the dictionary
        /// indexer throw KeyNotFoundException.
        /// </summary>
        protected ushort GetBitMaskFromParamsList()
        {
            ushort retMask = 0;

            foreach (KeyValuePair<string, bool> kvp in ParamsList)
            {
                if (kvp.Value)
                {
                    ByteStreamUtilities.MaskSet(ref retMask, BitParamsTable[kvp.Key]);
                }

                else
                {
                    ByteStreamUtilities.MaskUnSet(ref retMask, BitParamsTable[kvp.Key]);
                }

            }

            return retMask;
        }

        /// <summary>
        /// Walks the keys of BitParamsTable and stores MaskTest's answer in ParamsList. The indexer
        /// adds keys that ParamsList lacks and leaves keys outside the table unchanged.
        /// </summary>
        protected void SetParamsListFromBitMask(ushort mask)
        {
            foreach (string tmrKey in BitParamsTable.Keys)
            {
                ParamsList[tmrKey] = ByteStreamUtilities.MaskTest(mask, BitParamsTable[tmrKey]);
            }
        }

        #endregion
        /// <summary>
        /// Interface callers get the base class's ParamsList, the dictionary that the mask methods
        /// above read and fill.
        /// </summary>
        Dictionary<string, bool> SYMENIAInspectionElement.ParamsList
        {
            get
            {
                return base.ParamsList;
            }
        }



    }
}
