/*
 * Reads and writes the settings and results of one OCR inspection tool in two forms: a versioned
 * byte stream built with ByteStreamUtilities, and an XML element tree. The public entry points
 * compare the version string with InspVersion.CompareVersions and hand off to one numbered helper
 * per layout, so each writer and its reader must keep exactly the same field order. Results come
 * back through SetResultFromStream and the shorter SetFastResultFromStream, which update the ROI,
 * result frame, read string, font data and pass/fail counters that ToStringArray and Statistics
 * later format for display. The fields TOOLDIM and TOOLENDIM are rewritten on every stream call,
 * so their values depend on the last call made. The included-params byte is converted to and from
 * ParamsList through BitParamsTable.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Resources;
using System.Reflection;
using System.Xml;
using System.Drawing;

using VisionToolLibrary5;
using VisionToolLibrary5.Utils;

using WPFResourceLibrary.Shared;
using SVSToolException = InspManagerDLL.SYMENIAToolException;

namespace InspManagerDLL
{
    /// <summary>
    /// OCR tool that adds version-aware persistence on top of OcrTool. Most state it reads and
    /// writes (ROI, brightness limits, the *_Adjustable flags, counters, inputs and
    /// inputsPositions) is inherited. Several of these are passed with out in the 3.0 reader and in
    /// ReadFastResult_30, which the language allows only for fields, so Name_Adjustable,
    /// Roi_Adjustable, PartCounter and the others used that way are fields rather than properties.
    /// </summary>
    public class SVSOcrTool : OcrTool, SVSInspectionElement
    {
        /// <summary>
        /// Holds the last size computed by GetToolDim. The starting value 303 is replaced on every
        /// call, and GetToolDim stores 0 here for a version that matches none of its branches.
        /// </summary>
        private int TOOLDIM = 303;
        /// <summary>
        /// Number of trailing bytes left out of the length field. GetParamsAsStream and
        /// SetParamsFromStream set it to 4 only when the version string is exactly "1.0" or "1.2"
        /// and to 0 otherwise, so between calls it reflects whichever version was used last.
        /// </summary>
        private int TOOLENDIM = 4;
        /// <summary>
        /// Written as the input-param count byte for every version. On read, a different count is
        /// only logged and loading goes on.
        /// </summary>
        private int TOOLINPUTPARAMSNUMBER = 19;

        #region <<<Nodes>>>

        /// <summary>
        /// Element names shared by the XML writers and SetParamsFromXmlNode. "name" serves both for
        /// the tool name and for every param's name child, so the tool name element has to come
        /// before the params element in the document.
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
        private const string NameAdjustableNodeName = "name_adjustable";

        /// <summary>
        /// Texts placed in a param's name child. The LoadXmlInputParams methods compare against
        /// them with string.Equals, which is ordinal, so the case must match exactly.
        /// </summary>
        private const string ThresholdNodeNameInnerText = "threshold";
        private const string MaxThresholdNodeNameInnerText = "max_threshold";
        private const string GainNodeNameInnerText = "gain";
        private const string MaxIntensityNodeNameInnerText = "max_intensity";
        private const string MinIntensityNodeNameInnerText = "min_intensity";
        private const string ReversedNodeNameInnerText = "reversed_logic";
        private const string ConnectedInputNodeNameInnerText = "input_name";
        private const string ShapeXNodeNameInnertext = "shape_X";
        private const string ShapeYNodeNameInnerText = "shape_Y";
        private const string GetResultsNodeNameInnerText = "get_results";
        private const string IncludedParamsNodeNameInnerText = "included_params";

        private const int TOOLLENOFFSET = 0;

        private const int TOOLNAMEDIM = 256;
        #endregion

        /// <summary>
        /// Maps each of the five included-param keys to one bit of the included_params byte. The
        /// constructor fills it, and GetBitMaskFromParamsList and SetParamsListFromBitMask read it.
        /// A ParamsList key that is missing from this table makes the mask builder throw
        /// KeyNotFoundException.
        /// </summary>
        protected Dictionary<string, byte> BitParamsTable;

        /// <summary>
        /// Sets the tool type and builds the bit table. Bits 0x01 through 0x10 are given to keys,
        /// and bits 0x20, 0x40 and 0x80 are left unassigned.
        /// </summary>
        public SVSOcrTool()
        {
            // The stream readers compare the type byte they read with ToolType.OcrTool, and the
            // writer stores that same value, so this assignment keeps the tool consistent with its
            // own records.
            this.toolType = ToolType.OcrTool;

            BitParamsTable = new Dictionary<string, byte>();
            // Keys must match the ParamsList keys exactly, because both mask methods index this
            // dictionary with them.
            BitParamsTable.Add("toolName", 0x01);
            BitParamsTable.Add("logicResult", 0x02);
            BitParamsTable.Add("ROI_X", 0x04);
            BitParamsTable.Add("ROI_Y", 0x08);
            BitParamsTable.Add("ROI_alpha", 0x10);
        }

        #region <<<ISVSInspection Members>>>

        /// <summary>
        /// Returns the byte size expected for a format version and also stores it in TOOLDIM. The
        /// size grows with the tool name's byte length (ASCII through 2.0, UTF-8 from 2.1), with
        /// inputs.Count from 2.2, and from 3.0 also with TrainString's ASCII length and
        /// FontData.FontSize. A version matching no branch, such as 2.5, yields 0.
        /// GetParamsAsStream uses the result both as the minimum buffer length and as a provisional
        /// value for the length field.
        /// </summary>
        public int GetToolDim(string version)
        {
            // CompareVersions(version, "1.2") <= 0 means the given version is not newer than 1.2,
            // so 1.0, 1.1 and 1.2 all share this size.
            if(InspVersion.CompareVersions(version, "1.2") <= 0)
            {
                //************************************
                // Documentation
                // 
                //	Size of logicLength	+	Size of toolType	+	Size of toolName
                //	+	Size of Inputs Param	+	Size of InputType	+	Size of ROIType
                //	+	Size of ROI Param
                //	+	Size for Type Brightness	+	Size of BrightnessThreshold
                //	+	Size for Type Brightness	+	Size of BrightnessMaxThreshold
                //	+	Size for Type Brightness	+	Size of BrightnessGain
                //	+	Size for Type Brightness	+	Size of BrightnessMaxValue
                //	+	Size for Type Brightness	+	Size of BrightnessMinValue

                //************************************
                TOOLDIM = 5 + Encoding.ASCII.GetBytes(ToolName).Length + 4 + 1 + 1 + 5 + 5 + 5 + 5 + 9 + 5 + 5 + 5 + 5 + 5;
            }
            else if (InspVersion.CompareVersions(version, "2.0") == 0)
            {
                // Example for a 2.0 layout and the four-character ASCII name "ocr1": 5 + 4 + 4 + 1
                // + 1 + 1 + (5 + 5 + 5 + 5) + 9 + (6 + 6 + 6 + 6) = 69.
                TOOLDIM = 5 + Encoding.ASCII.GetBytes(ToolName).Length + 4 + 1 + 1 + 1 + 5 + 5 + 5 + 5 + 9 + 6 + 6 + 6 + 6;
            }
            else if(InspVersion.CompareVersions(version, "2.1") == 0)
            {
                // From 2.1 the name is counted in UTF-8, so a name containing "é" adds two bytes
                // for that letter, where the ASCII count above would add one.
                TOOLDIM = 5 + Encoding.UTF8.GetBytes(ToolName).Length + 4 + 1 + 1 + 1 + 5 + 5 + 5 + 5 + 9 + 5 + 3 + 6 + 6 + 6 + 6 + 6 + 4 + 4;
            }
            else if(InspVersion.CompareVersions(version, "2.2") == 0)
            {
                // Adds a count byte plus one byte for each entry in inputs, so three inputs add 1
                // + 3 = 4 bytes to the 2.1 total.
                TOOLDIM = 5 + Encoding.UTF8.GetBytes(ToolName).Length + 4 + 1 + 1 + 1 + 5 + 5 + 5 + 5 + 9 + 5 + 3 + 6 + 6 + 6 + 6 + 6 + 4 + 4 + 1 + inputs.Count;
            }
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                // From 3.0 the size also includes TrainString's ASCII byte count,
                // FontData.FontSize and two bytes per entry in inputs. For example, a name "A", an
                // empty train string, no font bytes and three inputs add 1 + 0 + 0 + 6 to the
                // fixed terms. FontData must be non-null here.
                TOOLDIM = 5 + Encoding.UTF8.GetBytes(ToolName).Length + 4 + 1 + 1 + 2 + 2 +
                    5 + 5 + 5 + 5 + 9 + 5 + 4 + 7 + 7 + 7 + 7 + 7 + 7 + 7 + 7 + 7 + 7 + 7 + 7 + 7 + 7 + 
                    Encoding.ASCII.GetBytes(base.TrainString).Length + 4 + 1 + base.FontData.FontSize + 4 + 1 + 5 + 5 + 4 + 2 * inputs.Count + 4 + 4;
            }
            else
            {
                // A result of 0 makes the buffer-length check in GetParamsAsStream pass for any
                // non-null array.
                TOOLDIM = 0;
            }

            // TOOLDIM is returned after being stored, so callers and later code see the same
            // value.
            return TOOLDIM;
        }

        /// <summary>
        /// Ignores version and always returns the same count. Both stream paths call it, so writer
        /// and reader agree on the count byte.
        /// </summary>
        private int GetInputParamsNumber(string version)
        {
            return TOOLINPUTPARAMSNUMBER;
        }

        /// <summary>
        /// Writes the header (length, type byte, name, param count), then the parameter block for
        /// the version, and leaves offset just past everything written. The length slot is first
        /// filled with GetToolDim and then rewritten with the number of bytes actually produced, so
        /// readers see the real size. Throws SVSToolException on a null or too short buffer or on
        /// any failed write. Returns false when no writer matches the version, in which case the
        /// header is already in the buffer.
        /// </summary>
        public bool GetParamsAsStream(ref byte[] stream, ref int offset, string version)
        {
            // The check is against the whole array length, not the room left after offset.
            if (stream == null || stream.Length < GetToolDim(version))
                throw new SVSToolException("", ToolType);

            // Early versions saved also the total length in the last 4 bytes
            int offsetEnd = offset;

            // Store length of Logical tool
            if (!ByteStreamUtilities.WriteUInt32LI(Convert.ToUInt32(GetToolDim(version)), ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store logical tool type
            stream[offset++] = Convert.ToByte(ToolType.OcrTool);

            // Store name of the logical tool
            if (!ByteStreamUtilities.WriteString(ToolName, ref stream, ref offset, version))
                throw new SVSToolException("", ToolType);

            // Store number of ocr tool input params
            byte toolInputParamsNumber = Convert.ToByte(GetInputParamsNumber(version));
            // Convert.ToByte would throw OverflowException if the count ever went above 255.
            stream[offset++] = toolInputParamsNumber; 

            // ret stays false when no branch matches, for example for 1.5 or 2.5, and that turns
            // into the false return below.
            bool ret = false;
            // Writer choice: up to 1.2, exactly 2.0, exactly 2.1, exactly 2.2, then 3.0 and newer.
            // SetParamsFromStream and GetToolDim use the same split, so a new layout needs a
            // branch in all three.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
            {
                // Up to 1.2 the block holds typed INT and DOUBLE entries only, with no adjustable
                // bytes.
                ret = WriteToolInputParams_10(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "2.0") == 0)
            {
                ret = WriteToolInputParams_20(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "2.1") == 0)
            {
                ret = WriteToolInputParams_21(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "2.2") == 0)
			{
                ret = WriteToolInputParams_22(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
			{
                // Every version from 3.0 up shares this one writer.
                ret = WriteToolInputParams_30(ref stream, ref offset);
            }
            // Returning here leaves the provisional GetToolDim value in the length slot, because
            // the rewrite below is skipped.
            if (!ret)
                return false;

            // Early versions saved also the total length in the last 4 bytes
            if (version.Equals("1.0") || version.Equals("1.2"))
                TOOLENDIM = 4;
            else
                TOOLENDIM = 0;

            // remaining covers the length field, type byte, name, count byte and parameter block.
            // For example, starting at offset 10 and finishing at 79 gives 69 for version 2.0, or
            // 65 for "1.2" where TOOLENDIM is 4. The test above is on exact strings, so a version
            // such as "1.1" uses the 1.x writer but gets TOOLENDIM 0.
            int remaining = offset - offsetEnd - TOOLENDIM; // res for tool length
            // A separate copy of the start offset is used so the rewrite does not move offset,
            // which has to stay at the end of the block for the caller.
            int newOffset = offsetEnd;
            // This overwrites the UInt32 written at the start with a signed Int32. Both take four
            // bytes, so nothing after the slot moves.
            if (!ByteStreamUtilities.WriteInt32LI(remaining, ref stream, ref newOffset))
                throw new SVSToolException("", ToolType);

            return true;
        }

        /// <summary>
        /// Reverses GetParamsAsStream: reads the length, checks the type byte, sets ToolName, reads
        /// the param count and only logs a mismatch, hands off to the reader for the version, and
        /// then requires that the bytes consumed minus TOOLENDIM equal the stored length. ToolName
        /// and everything the reader assigned stay changed if a later check throws.
        /// </summary>
        public bool SetParamsFromStream(ref byte[] stream, ref int offset, string version)
        {
            // Only null is rejected up front. A buffer that is too short shows up as a failed read
            // or an index exception partway through.
            if (stream == null)
                throw new SVSToolException("", ToolType);

            // Early versions saved also the total length in the last 4 bytes
            int offsetEnd = offset;

            // Get length of Logical tool
            int length = 0;
            // The length is read before anything else and checked only at the end, after the whole
            // block has been consumed.
            if (!ByteStreamUtilities.ReadInt32LI(out length, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Check Logical Tool Type
            if (Convert.ToInt32(stream[offset++]) != (int)ToolType.OcrTool)
                throw new SVSToolException("", ToolType);

            // Read Logical Tool Name
            string name = "";
            // The name is read with ReadString, which has to match the way WriteString stored it,
            // including its length prefix.
            if (!ByteStreamUtilities.ReadString(out name, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
			
			// The name is taken before any parameter has been checked.
			ToolName = name;

            // Check the number of logical tool input params
            if (Convert.ToInt32(stream[offset++]) != GetInputParamsNumber(version))
                LogUtilities.PrintLogMessage("Error reading tool params number: " + ToolType.ToString());

            // ret stays false if no reader matches, which makes the method return false without
            // checking the length.
            bool ret = false;
            // Uses the same version split as the writer, so a stream has to be read with the
            // version string it was written with.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
            {
                ret = ReadToolInputParams_10(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "2.0") == 0)
            {
                ret = ReadToolInputParams_20(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "2.1") == 0)
            {
                ret = ReadToolInputParams_21(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "2.2") == 0)
            {
                ret = ReadToolInputParams_22(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                // Every version from 3.0 up is read by one reader, just as one writer produces
                // them.
                ret = ReadToolInputParams_30(ref stream, ref offset);
            }
            // false here only means that no reader matched. The readers themselves throw on
            // malformed data.
            if (!ret)
                return false;

            // Early versions saved also the total length in the last 4 bytes
            if (version.Equals("1.0") || version.Equals("1.2"))
                TOOLENDIM = 4;
            else
                TOOLENDIM = 0;

            // Example: starting at 100 and ending at 169 with version 2.0 requires a stored length
            // of 69. Any mismatch throws, even though the fields have already been assigned by
            // then.
            if ((offset - offsetEnd - TOOLENDIM) != length)
                throw new SVSToolException("", ToolType);

            // Reaching here means the type, the block and the total length all matched.
            return true;
        }


        /// <summary>
        /// Reads one result record for this tool. It checks the type byte and that the name equals
        /// the current ToolName. It then reads the integer result, the ROI position (and from 2.1
        /// its angle), a brightness float, a rows × cols pixel block, the read string and optional
        /// font bytes. Most one-byte type tags are skipped unchecked; only the one before the float
        /// is tested. The leading length is read but never compared with the bytes consumed.
        /// </summary>
        public bool SetResultFromStream(ref byte[] stream, ref int offset, string version)
        {
            if (stream == null)
                throw new SVSToolException("", ToolType);
			
			// get length of Logical tool
			int length = 0;
			// length is read only to move offset past the field.
			if (!ByteStreamUtilities.ReadInt32LI(out length, ref stream, ref offset))
				throw new SVSToolException("", ToolType);
				
			// Check Logical Tool Type
			if (Convert.ToInt32(stream[offset++]) != (int)ToolType.OcrTool)
				throw new SVSToolException("", ToolType);
				
			// Read Logical Tool Name
			string name = "";
            // The name is needed only for the check below and is never assigned to ToolName here.
            if (!ByteStreamUtilities.ReadString(out name, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Ordinal comparison. A record carrying another tool's name throws before any field of
            // this tool changes.
            if (!name.Equals(ToolName))
                throw new SVSToolException("", ToolType);
				
			// Read Logical Tool Result
			offset++; // Why there are two results? BoolResult already present in AccessWrapper
            // Each single offset++ before a value skips that value's one-byte type tag without
            // checking it.
            offset++; // type parameter
			// The result is kept in a local and copied to IntResult only at the very end.
			int intResult = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out intResult, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            offset++; // type parameter
            int roiPosX = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out roiPosX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            offset++; // type parameter
            int roiPosY = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out roiPosY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // From 2.1 the two ints are centre coordinates and an angle follows. Before that they
            // are taken as the ROI's reference location and no angle is present.
            if (InspVersion.CompareVersions(version, "2.1") >= 0)
            {
                offset++; // type parameter
                double roiAlpha = 0;
                if (!ByteStreamUtilities.ReadDoubleLI(out roiAlpha, ref stream, ref offset))
                    throw new SVSToolException("", ToolType);

                // Alpha and centre are set on the existing _toolRoi object instead of a new one,
                // so its size and type are kept.
                _toolRoi.Alpha = roiAlpha;
                _toolRoi.RifCenterLocation = new Point(roiPosX, roiPosY);
            }
            else
            {
                // Older records carry no angle, so only the reference location changes.
                _toolRoi.RifLocation = new Point(roiPosX, roiPosY);
            }

            // 3.0 records have two more items here, 5 bytes each, that are skipped without being
            // read.
            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                offset += 5;
                offset += 5;
            }

            // Alignment header
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("FLOAT"))
                throw new SVSToolException("", ToolType);

            // This is the only value in the record whose type tag is checked; anything other than
            // FLOAT throws.
            float bVal = 0;
            if (!ByteStreamUtilities.ReadFloatLI(out bVal, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // BrightnessValue feeds the "calc" percentage line of ToStringArray.
            BrightnessValue = bVal;

            // rows and cols are read as plain ints through BSRead, with no type tag in front of
            // them.
            int rows = 0;
            if (!ByteStreamUtilities.BSRead(out rows, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            int cols = 0;
            if (!ByteStreamUtilities.BSRead(out cols, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Rejects negative sizes and any pixel count larger than the bytes left. The product
            // is taken in long, so 50000 × 50000 = 2,500,000,000 cannot wrap around Int32 and get
            // past the check.
            if (rows < 0 || cols < 0 || (long)rows * cols > (long)stream.Length - offset)
                throw new SVSToolException("", ToolType);

            // After the check, the product fits in Int32 because it is no larger than
            // stream.Length - offset.
            int numPixels = rows * cols;
            byte[] framePixels = new byte[numPixels];
            for (int i = 0; i < numPixels; i++)
                framePixels[i] = stream[offset++];

            ToolFrame frame = new ToolFrame();
            frame.X = 0;
            frame.Y = 0;
            // Width takes rows and Height takes cols, in that order. A 2 × 3 block copies six
            // bytes.
            frame.Width = rows;
            frame.Height = cols;
            frame.pixels = framePixels;

            // ResultFrame gets a fresh ToolFrame object on every call.
            ResultFrame = frame;

            string readString = "";
            if (!ByteStreamUtilities.ReadString(out readString, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
          
            // ReadCharsString is shown on the "Result:" line of the seven-line ToStringArray.
            ReadCharsString = readString;

            int fontDataLength = 0;
            if(!ByteStreamUtilities.BSRead(out fontDataLength, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Same guard as for the pixels: a negative or oversized length throws before any array
            // is created.
            if (fontDataLength < 0 || fontDataLength > stream.Length - offset)
                throw new SVSToolException("", ToolType);

            // A length of zero leaves the previous FontData in place.
            if(fontDataLength != 0)
            {
                byte[] fontdata = new byte[fontDataLength];
                for (int i = 0; i < fontDataLength; i++)
                    fontdata[i] = stream[offset++];

                OCRFontData ocrFontData = new OCRFontData();
                // FontSize is taken from the stream length, so it always equals
                // FontBytestream.Length for data read here.
                ocrFontData.FontSize = fontDataLength;
                ocrFontData.FontBytestream = fontdata;

                FontData = ocrFontData;
            }

            // IntResult is assigned last. A throw anywhere above leaves the previous result, while
            // the ROI, brightness, frame or string may already be updated.
            IntResult = intResult;

            return true;
        }


        /// <summary>
        /// Reads the compact result record: no length prefix, then type byte, name check, Int32
        /// result and double execution time. For 3.0 and later the pass and fail counters are read
        /// from the stream. For earlier versions they are counted here from the result.
        /// </summary>
        public bool SetFastResultFromStream(ref byte[] stream, ref int offset, string version)
        {
            if (stream == null)
                throw new SVSToolException("", ToolType);

            // Check Logical Tool Type
			if (Convert.ToInt32(stream[offset++]) != (int)ToolType.OcrTool)
				throw new SVSToolException("", ToolType);

            // Read Tool Name
            string name = "";
            // Here the record starts directly with the type byte, unlike SetResultFromStream,
            // which reads a length first.
            if (!ByteStreamUtilities.ReadString(out name, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!name.Equals(ToolName))
                throw new SVSToolException("", ToolType);

            // Read Tool Result
            int intResult = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out intResult, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // IntResult is set before the execution time is read, so a failed read of the double
            // still leaves the new result in place.
            IntResult = intResult;

            // Read Tool ExecutionTime
            double execTime = 0;
            if (!ByteStreamUtilities.ReadDoubleLI(out execTime, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            ExecutionTime = execTime;

            // The 3.0 path returns before the counting below, so counters are never both
            // incremented and read in the same call.
            if (InspVersion.CompareVersions(version, "3.0") >= 0)
                return ReadFastResult_30(ref stream, ref offset);

            // Counter is incremented also for Debugging results
            PartCounter++;

            // 0 counts as a pass and any other value, negative included, as a fail. Results 0, 3,
            // 0 give PartCounter 3, PartPassCounter 2 and PartFailCounter 1.
            if(IntResult == 0)
                PartPassCounter++;
            else
                PartFailCounter++;

            return true;
        }


        /// <summary>
        /// Overwrites the three counters with the values carried in the stream instead of adding to
        /// them. A failed read throws, possibly after one or two counters have already been
        /// replaced.
        /// </summary>
        public bool ReadFastResult_30(ref byte[] stream, ref int offset)
        {
            if (!ByteStreamUtilities.ReadInt32LI(out PartCounter, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.ReadInt32LI(out PartPassCounter, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.ReadInt32LI(out PartFailCounter, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            return true;
        }

        #region Xml Parsin

        /// <summary>
        /// XML uses ranges rather than exact versions: up to 1.2 goes to _10, above 1.2 up to 2.1
        /// goes to _20, above 2.1 up to 2.2 goes to _22, and 3.0 and above goes to _30. A version
        /// between 2.2 and 3.0 returns false without touching bToolNode.
        /// </summary>
        public bool GetParamsAsXmlNode(ref XmlDocument xmlDocument, ref XmlElement bToolNode, string version)
        {
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
            {
                return GetParamsAsXmlNode_10(ref xmlDocument, ref bToolNode);
            }
            else if (InspVersion.CompareVersions(version, "2.1") <= 0)
            {
                // So 1.5, 2.0 and 2.1 all produce the 2.0 element layout.
                return GetParamsAsXmlNode_20(ref xmlDocument, ref bToolNode);
            }
            else if (InspVersion.CompareVersions(version, "2.2") <= 0)
            {
                return GetParamsAsXmlNode_22(ref xmlDocument, ref bToolNode);
            }
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                return GetParamsAsXmlNode_30(ref xmlDocument, ref bToolNode);
            }

            // Reached only for versions newer than 2.2 and older than 3.0.
            return false;
        }

        /// <summary>
        /// Builds the oldest XML layout: type, name, then params holding an roi element with x, y,
        /// width, height and shape, but no angle or adjustable flag. Four param elements follow,
        /// without adjustable children: threshold, gain, max intensity and min intensity. Reversed
        /// logic and the max threshold are not written in this layout, although
        /// LoadXmlInputParams_10 accepts reversed logic.
        /// </summary>
        protected bool GetParamsAsXmlNode_10(ref XmlDocument xmlDocument, ref XmlElement bToolNode)
        {
            if (xmlDocument == null || bToolNode == null)
                throw new SVSToolException("", ToolType);

            // RemoveAll also drops attributes, but it runs only when the element has children, so
            // attributes on an empty element remain.
            if (bToolNode.ChildNodes.Count != 0)
                bToolNode.RemoveAll();

            XmlElement typeNode = xmlDocument.CreateElement(TypeNodeName);
            // ParamsTable turns the tool type into its text name for the type element.
            typeNode.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            bToolNode.AppendChild(typeNode);

            // The tool name element has to come before params. The reader finds it with
            // GetElementsByTagName("name"), which also matches every param's name child, and takes
            // the first match in document order.
            XmlElement nameNode = xmlDocument.CreateElement(NameNodeName);
            nameNode.InnerText = _toolName;
            bToolNode.AppendChild(nameNode);

            XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
            bToolNode.AppendChild(paramsNode);

            XmlElement roiNode = xmlDocument.CreateElement(RoiNodeName);
            paramsNode.AppendChild(roiNode);
            XmlElement xRoiNode = xmlDocument.CreateElement(XRoiNodeName);
            // Uses RifLocation rather than the centre, which matches how SetParamsFromXmlNode
            // reads x and y back.
            xRoiNode.InnerText = _toolRoi.RifLocation.X.ToString();
            roiNode.AppendChild(xRoiNode);
            XmlElement yRoiNode = xmlDocument.CreateElement(YRoiNodeName);
            yRoiNode.InnerText = _toolRoi.RifLocation.Y.ToString();
            roiNode.AppendChild(yRoiNode);
            XmlElement widthRoiNode = xmlDocument.CreateElement(WRoiNodeName);
            widthRoiNode.InnerText = _toolRoi.RifSize.Width.ToString();
            roiNode.AppendChild(widthRoiNode);
            XmlElement heightRoiNode = xmlDocument.CreateElement(HRoiNodeName);
            heightRoiNode.InnerText = _toolRoi.RifSize.Height.ToString();
            roiNode.AppendChild(heightRoiNode);
            XmlElement shapeRoiNode = xmlDocument.CreateElement(ShapeRoiNodeName);
            // shape is written here although the reader applies it only for 2.1 and later; it
            // still has to be present because the reader parses it for every version.
            shapeRoiNode.InnerText = _toolRoi.Type.ToString();
            roiNode.AppendChild(shapeRoiNode);

            // Range 1: Threshold (starting from 0.9.9) -  type_INT
            XmlElement param1Node = xmlDocument.CreateElement(InputParamNodeName);
            XmlElement param1NameNode = xmlDocument.CreateElement(InputParamNameNodeName);
            param1NameNode.InnerText = ThresholdNodeNameInnerText;
            param1Node.AppendChild(param1NameNode);
            XmlElement param1ValueNode = xmlDocument.CreateElement(InputParamValueNodeName);
            param1ValueNode.InnerText = BrightnessThreshold.ToString();
            param1Node.AppendChild(param1ValueNode);
            paramsNode.AppendChild(param1Node);

            // Gain - type_INT
            XmlElement param2Node = xmlDocument.CreateElement(InputParamNodeName);
            XmlElement param2NameNode = xmlDocument.CreateElement(InputParamNameNodeName);
            param2NameNode.InnerText = GainNodeNameInnerText;
            param2Node.AppendChild(param2NameNode);
            XmlElement param2ValueNode = xmlDocument.CreateElement(InputParamValueNodeName);
            param2ValueNode.InnerText = BrightnessGain.ToString();
            param2Node.AppendChild(param2ValueNode);
            paramsNode.AppendChild(param2Node);

            // Max Value - type_INT
            XmlElement param3Node = xmlDocument.CreateElement(InputParamNodeName);
            XmlElement param3NameNode = xmlDocument.CreateElement(InputParamNameNodeName);
            param3NameNode.InnerText = MaxIntensityNodeNameInnerText;
            param3Node.AppendChild(param3NameNode);
            XmlElement param3ValueNode = xmlDocument.CreateElement(InputParamValueNodeName);
            param3ValueNode.InnerText = BrightnessMaxValue.ToString();
            param3Node.AppendChild(param3ValueNode);
            paramsNode.AppendChild(param3Node);

            // Min Value - type_INT
            XmlElement param4Node = xmlDocument.CreateElement(InputParamNodeName);
            XmlElement param4NameNode = xmlDocument.CreateElement(InputParamNameNodeName);
            param4NameNode.InnerText = MinIntensityNodeNameInnerText;
            param4Node.AppendChild(param4NameNode);
            XmlElement param4ValueNode = xmlDocument.CreateElement(InputParamValueNodeName);
            param4ValueNode.InnerText = BrightnessMinValue.ToString();
            param4Node.AppendChild(param4ValueNode);
            paramsNode.AppendChild(param4Node);

            return true;
        }
        
		/// <summary>
		/// Used for 2.0 and 2.1 XML. The roi element comes from CreateRoiParamNode with
		/// Roi_Adjustable. Each param then carries its value and adjustable flag: reversed logic,
		/// threshold, max threshold, gain, max and min intensity, and the shape_X and shape_Y label
		/// position, both tagged with Input_Adjustable.
		/// </summary>
		public bool GetParamsAsXmlNode_20(ref XmlDocument xmlDocument, ref XmlElement bToolNode)
        {
            if (xmlDocument == null || bToolNode == null)
                throw new SVSToolException("", ToolType);

            if (bToolNode.ChildNodes.Count != 0)
                bToolNode.RemoveAll();

            XmlElement typeNode = xmlDocument.CreateElement(TypeNodeName);
            typeNode.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            bToolNode.AppendChild(typeNode);

            XmlElement nameNode = xmlDocument.CreateElement(NameNodeName);
            nameNode.InnerText = _toolName;
            bToolNode.AppendChild(nameNode);

            XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
            bToolNode.AppendChild(paramsNode);

            // SetParamsFromXmlNode expects an adjustable child and an alpha child inside this
            // element for 2.0 and later, and a missing one makes it throw.
            XmlElement roiNode = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable));
            paramsNode.AppendChild(roiNode);

            // Convert.ToString on a bool writes "True" or "False", which Convert.ToBoolean in the
            // loaders reads back case-insensitively.
            XmlElement revlogNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                ReversedNodeNameInnerText, Convert.ToString(NotGate), Convert.ToString(NotGate_Adjustable));
            paramsNode.AppendChild(revlogNode);

            // Range 1: Threshold (starting from 0.9.9) -  type_INT
            XmlElement threshold1Node = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                ThresholdNodeNameInnerText, Convert.ToString(BrightnessThreshold), Convert.ToString(Threshold_Adjustable));
            paramsNode.AppendChild(threshold1Node);

            XmlElement threshold2Node = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                MaxThresholdNodeNameInnerText, Convert.ToString(BrightnessMaxThreshold), Convert.ToString(MaxThreshold_Adjustable));
            paramsNode.AppendChild(threshold2Node);

            // Gain - type_INT
            XmlElement gainNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                GainNodeNameInnerText, Convert.ToString(BrightnessGain), Convert.ToString(Gain_Adjustable));
            paramsNode.AppendChild(gainNode);

            // Max Value - type_INT
            XmlElement maxvalueNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                MaxIntensityNodeNameInnerText, Convert.ToString(BrightnessMaxValue), Convert.ToString(MaxValue_Adjustable));
            paramsNode.AppendChild(maxvalueNode);

            // Min Value - type_INT
            XmlElement minvalueNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                MinIntensityNodeNameInnerText, Convert.ToString(BrightnessMinValue), Convert.ToString(MinValue_Adjustable));
            paramsNode.AppendChild(minvalueNode);

            // TopLeftX and TopLeftY are doubles written with Convert.ToString, so the text follows
            // the current culture. The loader reads them back through DoubleParser.
            XmlElement charLocationNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                ShapeXNodeNameInnertext, Convert.ToString(TopLeftX), Convert.ToString(Input_Adjustable));
            paramsNode.AppendChild(charLocationNode);
            XmlElement charLocationNodeY = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                ShapeYNodeNameInnerText, Convert.ToString(TopLeftY), Convert.ToString(Input_Adjustable));
            paramsNode.AppendChild(charLocationNodeY);
           
            return true;
        }

        /// <summary>
        /// Same as the 2.0 layout plus one input_name param per connected input, placed between min
        /// intensity and the label position.
        /// </summary>
        public bool GetParamsAsXmlNode_22(ref XmlDocument xmlDocument, ref XmlElement bToolNode)
        {
            if (xmlDocument == null || bToolNode == null)
                throw new SVSToolException("", ToolType);

            if (bToolNode.ChildNodes.Count != 0)
                bToolNode.RemoveAll();

            XmlElement typeNode = xmlDocument.CreateElement(TypeNodeName);
            typeNode.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            bToolNode.AppendChild(typeNode);

            XmlElement nameNode = xmlDocument.CreateElement(NameNodeName);
            nameNode.InnerText = _toolName;
            bToolNode.AppendChild(nameNode);

            XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
            bToolNode.AppendChild(paramsNode);

            XmlElement roiNode = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable));
            paramsNode.AppendChild(roiNode);

            XmlElement revlogNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                ReversedNodeNameInnerText, Convert.ToString(NotGate), Convert.ToString(NotGate_Adjustable));
            paramsNode.AppendChild(revlogNode);

            // Range 1: Threshold (starting from 0.9.9) -  type_INT
            XmlElement threshold1Node = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                ThresholdNodeNameInnerText, Convert.ToString(BrightnessThreshold), Convert.ToString(Threshold_Adjustable));
            paramsNode.AppendChild(threshold1Node);

            XmlElement threshold2Node = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                MaxThresholdNodeNameInnerText, Convert.ToString(BrightnessMaxThreshold), Convert.ToString(MaxThreshold_Adjustable));
            paramsNode.AppendChild(threshold2Node);

            // Gain - type_INT
            XmlElement gainNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                GainNodeNameInnerText, Convert.ToString(BrightnessGain), Convert.ToString(Gain_Adjustable));
            paramsNode.AppendChild(gainNode);

            // Max Value - type_INT
            XmlElement maxvalueNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                MaxIntensityNodeNameInnerText, Convert.ToString(BrightnessMaxValue), Convert.ToString(MaxValue_Adjustable));
            paramsNode.AppendChild(maxvalueNode);

            // Min Value - type_INT
            XmlElement minvalueNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                MinIntensityNodeNameInnerText, Convert.ToString(BrightnessMinValue), Convert.ToString(MinValue_Adjustable));
            paramsNode.AppendChild(minvalueNode);

            // Only inputs that are also in allowedInputs are written, each as its index there.
            // With allowedInputs [A, B, C] and inputs [C, X, A], the params receive 2 and 0 and X
            // is skipped. A second A would write 0 again, because IndexOf returns the first match.
            foreach (LogicalTool lt in inputs)
            {
                if (allowedInputs.Contains(lt))
                {
                    int index = allowedInputs.IndexOf(lt);
                    // The three-argument overload is used, so these nodes have no adjustable
                    // child. The 3.0 writer passes Input_Adjustable for each input.
                    XmlElement inputNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText, Convert.ToString(index));
                    paramsNode.AppendChild(inputNode);
                }
            }
            // No Adjustable param for Input
            XmlElement charLocationNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                ShapeXNodeNameInnertext, Convert.ToString(TopLeftX), Convert.ToString(Input_Adjustable));
            paramsNode.AppendChild(charLocationNode);
            XmlElement charLocationNodeY = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                ShapeYNodeNameInnerText, Convert.ToString(TopLeftY), Convert.ToString(Input_Adjustable));
            paramsNode.AppendChild(charLocationNodeY);

            return true;
        }

        /// <summary>
        /// 3.0 layout. It adds name_adjustable after the name, input_name params that carry
        /// Input_Adjustable, the label position without adjustable flags, and the get_results and
        /// included_params params. The character settings, train data and font are not written
        /// here; they travel only in the byte stream.
        /// </summary>
        public bool GetParamsAsXmlNode_30(ref XmlDocument xmlDocument, ref XmlElement bToolNode)
        {
            if (xmlDocument == null || bToolNode == null)
                throw new SVSToolException("", ToolType);

            if (bToolNode.ChildNodes.Count != 0)
                bToolNode.RemoveAll();

            XmlElement typeNode = xmlDocument.CreateElement(TypeNodeName);
            typeNode.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            bToolNode.AppendChild(typeNode);

            XmlElement nameNode = xmlDocument.CreateElement(NameNodeName);
            nameNode.InnerText = _toolName;
            bToolNode.AppendChild(nameNode);

            // Name_Adjustable.ToString() gives "True" or "False", and SetParamsFromXmlNode reads
            // it back only for 3.0 and newer.
            XmlElement nameAdjustableNode = xmlDocument.CreateElement(NameAdjustableNodeName);
            nameAdjustableNode.InnerText = Name_Adjustable.ToString();
            bToolNode.AppendChild(nameAdjustableNode);

            XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
            bToolNode.AppendChild(paramsNode);

            XmlElement roiNode = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable));
            paramsNode.AppendChild(roiNode);

            XmlElement revlogNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                ReversedNodeNameInnerText, Convert.ToString(NotGate), Convert.ToString(NotGate_Adjustable));
            paramsNode.AppendChild(revlogNode);

            // Range 1: Threshold (starting from 0.9.9) -  type_INT
            XmlElement threshold1Node = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                ThresholdNodeNameInnerText, Convert.ToString(BrightnessThreshold), Convert.ToString(Threshold_Adjustable));
            paramsNode.AppendChild(threshold1Node);

            XmlElement threshold2Node = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                MaxThresholdNodeNameInnerText, Convert.ToString(BrightnessMaxThreshold), Convert.ToString(MaxThreshold_Adjustable));
            paramsNode.AppendChild(threshold2Node);

            // Gain - type_INT
            XmlElement gainNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                GainNodeNameInnerText, Convert.ToString(BrightnessGain), Convert.ToString(Gain_Adjustable));
            paramsNode.AppendChild(gainNode);

            // Max Value - type_INT
            XmlElement maxvalueNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                MaxIntensityNodeNameInnerText, Convert.ToString(BrightnessMaxValue), Convert.ToString(MaxValue_Adjustable));
            paramsNode.AppendChild(maxvalueNode);

            // Min Value - type_INT
            XmlElement minvalueNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                MinIntensityNodeNameInnerText, Convert.ToString(BrightnessMinValue), Convert.ToString(MinValue_Adjustable));
            paramsNode.AppendChild(minvalueNode);

            foreach (LogicalTool lt in inputs)
            {
                if (allowedInputs.Contains(lt))
                {
                    int index = allowedInputs.IndexOf(lt);
                    // Each input carries the same Input_Adjustable value, because the tool keeps
                    // only one flag for all inputs.
                    XmlElement inputNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText, Convert.ToString(index), Convert.ToString(Input_Adjustable));
                    paramsNode.AppendChild(inputNode);
                }
            }

            // Char Location
            XmlElement charLocationNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, Convert.ToString(TopLeftX));
            paramsNode.AppendChild(charLocationNode);
            XmlElement charLocationNodeY = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, Convert.ToString(TopLeftY));
            paramsNode.AppendChild(charLocationNodeY);

            // Ocr Tool Get Results
            XmlElement getResultsNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                GetResultsNodeNameInnerText, Convert.ToString(GetResults), Convert.ToString(GetResult_Adjustable));
            paramsNode.AppendChild(getResultsNode);

            // Ocr Tool Included Params
            XmlElement includedParamsNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                IncludedParamsNodeNameInnerText, Convert.ToString(GetBitMaskFromParamsList()), Convert.ToString(IncludedParams_Adjustable));
            paramsNode.AppendChild(includedParamsNode);

            return true;
        }

        /// <summary>
        /// Reads the tool name, the 3.0 name_adjustable flag and the ROI, replacing ToolRoi with a
        /// new object from SVSToolFactory. It then passes the param elements to the loader for the
        /// same version range GetParamsAsXmlNode uses. Required elements are not null-checked: a
        /// missing name, params, roi, x, y, width, height or shape element, or from 2.0 a missing
        /// roi adjustable or alpha, throws NullReferenceException. Non-numeric text throws
        /// FormatException.
        /// </summary>
        public bool SetParamsFromXmlNode(ref XmlElement bToolNode, string version)
        {
            if (bToolNode == null)
                throw new SVSToolException("", ToolType);

            // Retrieve Logical Tool Name
            XmlElement nameNode = (XmlElement)bToolNode.GetElementsByTagName(NameNodeName).Item(0);
            // ToolName changes before the rest of the node is checked, so a later exception leaves
            // the new name.
            ToolName = nameNode.InnerText;

            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                // Item(0) returns null when no element matches, which is why only this lookup can
                // fall back to logging instead of throwing.
                XmlElement nameAdjustableNode = (XmlElement)bToolNode.GetElementsByTagName(NameAdjustableNodeName).Item(0);
                if (nameAdjustableNode != null)
                    Name_Adjustable = Convert.ToBoolean(nameAdjustableNode.InnerText);
                else
                    LogUtilities.NodeNotFoundMessage("Brightness", NameAdjustableNodeName);
            }

            XmlElement paramsNode = (XmlElement)bToolNode.GetElementsByTagName(ParamsNodeName).Item(0);

            // The first roi element among the params' descendants is used.
            XmlElement roiNode = (XmlElement)paramsNode.GetElementsByTagName(RoiNodeName).Item(0);

            // The first adjustable element under roi is taken as the ROI's flag.
            if (InspVersion.CompareVersions(version, "2.0") >= 0)
            {
                // Shape adjustable tag
                XmlElement shapeTag = (XmlElement)roiNode.GetElementsByTagName(InputParamAdjustableNodeName).Item(0);
                Roi_Adjustable = Convert.ToBoolean(shapeTag.InnerText);
            }

            // From 2.1 the ROI is created in its centre-based form; earlier versions get the plain
            // one.
            bool shouldHaveCenter = false;
            if (InspVersion.CompareVersions(version, "2.1") >= 0)
            {
                shouldHaveCenter = true;
            }

            // A null ROI from the factory throws, leaving the name already changed.
            ROI toolRoi = SVSToolFactory.CreateToolRoi(ToolType, shouldHaveCenter);
            if (toolRoi == null)
                throw new SVSToolException("", ToolType);

            // shape is parsed for every version, so the element must exist even below 2.1, where
            // its value is then not used.
            int shape = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(ShapeRoiNodeName).Item(0)).InnerText);

            if (InspVersion.CompareVersions(version, "2.1") >= 0)
            {
                toolRoi.Type = shape;
            }

            int xRoi = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(XRoiNodeName).Item(0)).InnerText);
            int yRoi = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(YRoiNodeName).Item(0)).InnerText);
            int widthRoi = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(WRoiNodeName).Item(0)).InnerText);
            int heightRoi = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(HRoiNodeName).Item(0)).InnerText);
            toolRoi.RifSize = new Size(widthRoi, heightRoi);
            // x and y go to RifLocation even for centre-based ROIs, while the stream readers from
            // 2.1 on set RifCenterLocation.
            toolRoi.RifLocation = new Point(xRoi, yRoi);

            if (InspVersion.CompareVersions(version, "2.0") >= 0)
            {
                // The alpha element is required from 2.0 on and is converted with DoubleParser
                // rather than Double.Parse.
                double alphaRoi = ByteStreamUtilities.DoubleParser(((XmlElement)roiNode.GetElementsByTagName(AlphaRoiNodeName).Item(0)).InnerText);
                toolRoi.Alpha = alphaRoi;
            }

            // The ROI is assigned before the params are loaded, so if a loader throws, ToolRoi has
            // already been replaced.
            ToolRoi = toolRoi;

            // Retrieve INPUT params(as list of key,value)
            XmlNodeList paramList = paramsNode.GetElementsByTagName(InputParamNodeName);

            // Same ranges as GetParamsAsXmlNode, so a document is read back with the loader that
            // matches its writer.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
            {
                return LoadXmlInputParams_10(paramList);
            }
            else if (InspVersion.CompareVersions(version, "2.1") <= 0)
            {
                return LoadXmlInputParams_20(paramList);
            }
            else if (InspVersion.CompareVersions(version, "2.2") <= 0)
			{
                return LoadXmlInputParams_22(paramList);
            }
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
			{
                return LoadXmlInputParams_30(paramList);
            }

            // Reached only for versions newer than 2.2 and older than 3.0. The ROI and name have
            // already been applied by then.
            return false;
        }

        /// <summary>
        /// Accepts threshold, reversed logic, gain, max and min intensity. Any other name is logged
        /// and skipped, so an unknown param does not stop loading. Each param element must have
        /// name and value children, otherwise NullReferenceException.
        /// </summary>
        private bool LoadXmlInputParams_10(XmlNodeList paramList)
        {
            foreach (XmlNode node in paramList)
            {
                // GetElementsByTagName searches all descendants of the param element, and the
                // first match is taken.
                XmlElement nameNode = (XmlElement)((XmlElement)node).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement valueNode = (XmlElement)((XmlElement)node).GetElementsByTagName(InputParamValueNodeName).Item(0);

                string paramName = nameNode.InnerText;
                string paramValue = valueNode.InnerText;

                if (paramName.Equals(ThresholdNodeNameInnerText))
                {
                    // Int32.Parse uses the current culture and throws FormatException on text such
                    // as "12.5".
                    BrightnessThreshold = Int32.Parse(paramValue);//force param to known value
                }
                else if (paramName.Equals(ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(paramValue);//force param to known value
                }
                else if (paramName.Equals(GainNodeNameInnerText))
                {
                    BrightnessGain = Int32.Parse(paramValue);//force param to known value
                }
                else if (paramName.Equals(MaxIntensityNodeNameInnerText))
                {
                    BrightnessMaxValue = Int32.Parse(paramValue);//force param to known value
                }
                else if (paramName.Equals(MinIntensityNodeNameInnerText))
                {
                    BrightnessMinValue = Int32.Parse(paramValue);//force param to known value
                }
                else
                {
                    // Logging instead of throwing lets a document with extra params still load the
                    // known ones.
                    LogUtilities.UnknownNodeFoundMessage("Brightness", "1.0", paramName);
                }
            }

            return true;
        }

        /// <summary>
        /// Like the 1.x loader, plus max threshold and label position, and an optional adjustable
        /// child for each param. A missing adjustable child logs a message and leaves the flag
        /// unchanged. An adjustable child whose text is not true or false throws FormatException.
        /// </summary>
        private bool LoadXmlInputParams_20(XmlNodeList paramList)
        {
            foreach (XmlNode node in paramList)
            {
                XmlElement nameNode = (XmlElement)((XmlElement)node).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement valueNode = (XmlElement)((XmlElement)node).GetElementsByTagName(InputParamValueNodeName).Item(0);
                XmlElement adjustableNode = (XmlElement)((XmlElement)node).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

                string paramName = nameNode.InnerText;
                string paramValue = valueNode.InnerText;
                // The empty string stays unused when the child is absent, because
                // Convert.ToBoolean is called only when adjustableNode is non-null.
                string paramAdjustableValue = "";
                if (adjustableNode != null)
                {
                    paramAdjustableValue = adjustableNode.InnerText;
                }

                if (paramName.Equals(ThresholdNodeNameInnerText))
                {
                    BrightnessThreshold = Int32.Parse(paramValue);//force param to known value
                    if (adjustableNode != null)
                        Threshold_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("Brightness", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(MaxThresholdNodeNameInnerText))
                {
                    BrightnessMaxThreshold = Int32.Parse(paramValue);//force param to known value
                    if (adjustableNode != null)
                        MaxThreshold_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("Brightness", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(paramValue);//force param to known value
                    if (adjustableNode != null)
                        NotGate_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("Brightness", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(GainNodeNameInnerText))
                {
                    BrightnessGain = Int32.Parse(paramValue);//force param to known value
                    if (adjustableNode != null)
                        Gain_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("Brightness", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(MaxIntensityNodeNameInnerText))
                {
                    BrightnessMaxValue = Int32.Parse(paramValue);//force param to known value
                    if (adjustableNode != null)
                        MaxValue_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("Brightness", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(MinIntensityNodeNameInnerText))
                {
                    BrightnessMinValue = Int32.Parse(paramValue);//force param to known value
                    if (adjustableNode != null)
                        MinValue_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("Brightness", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(ShapeXNodeNameInnertext))
                {
                    // The label position has no adjustable flag in this layout, so adjustableNode
                    // is not consulted here.
                    TopLeftX = ByteStreamUtilities.DoubleParser(paramValue);
                }
                else if (paramName.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(paramValue);
                }
                else
                {
                    // Unknown names, including input_name in this layout, are logged and skipped.
                    LogUtilities.UnknownNodeFoundMessage("Brightness", "2.0", paramName);
                }
            }

            return true;
        }

        /// <summary>
        /// The 2.2 loader adds input_name entries, each parsed as an index into allowedInputs and
        /// appended to inputsPositions.
        /// </summary>
        private bool LoadXmlInputParams_22(XmlNodeList paramList)
        {
            foreach (XmlNode node in paramList)
            {
                XmlElement nameNode = (XmlElement)((XmlElement)node).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement valueNode = (XmlElement)((XmlElement)node).GetElementsByTagName(InputParamValueNodeName).Item(0);
                XmlElement adjustableNode = (XmlElement)((XmlElement)node).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

                string paramName = nameNode.InnerText;
                string paramValue = valueNode.InnerText;
                string paramAdjustableValue = "";
                if (adjustableNode != null)
                {
                    paramAdjustableValue = adjustableNode.InnerText;
                }

                if (paramName.Equals(ThresholdNodeNameInnerText))
                {
                    BrightnessThreshold = Int32.Parse(paramValue);//force param to known value
                    if (adjustableNode != null)
                        Threshold_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("Brightness", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(MaxThresholdNodeNameInnerText))
                {
                    BrightnessMaxThreshold = Int32.Parse(paramValue);//force param to known value
                    if (adjustableNode != null)
                        MaxThreshold_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("Brightness", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(paramValue);//force param to known value
                    if (adjustableNode != null)
                        NotGate_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("Brightness", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(GainNodeNameInnerText))
                {
                    BrightnessGain = Int32.Parse(paramValue);//force param to known value
                    if (adjustableNode != null)
                        Gain_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("Brightness", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(MaxIntensityNodeNameInnerText))
                {
                    BrightnessMaxValue = Int32.Parse(paramValue);//force param to known value
                    if (adjustableNode != null)
                        MaxValue_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("Brightness", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(MinIntensityNodeNameInnerText))
                {
                    BrightnessMinValue = Int32.Parse(paramValue);//force param to known value
                    if (adjustableNode != null)
                        MinValue_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("Brightness", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(ConnectedInputNodeNameInnerText))
                {
                    // This method appends to inputsPositions and does not clear it, while the
                    // stream readers call Clear before filling it.
                    inputsPositions.Add(Int32.Parse(paramValue));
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
                    LogUtilities.UnknownNodeFoundMessage("Brightness", "2.2", paramName);
                }
            }
            return true;
        }

        /// <summary>
        /// The 3.0 loader adds adjustable flags for inputs, get_results and the included_params
        /// mask on top of the 2.2 set. Log messages for the last two use the "Ocr" label.
        /// </summary>
        private bool LoadXmlInputParams_30(XmlNodeList paramList)
        {
            foreach (XmlNode node in paramList)
            {
                XmlElement nameNode = (XmlElement)((XmlElement)node).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement valueNode = (XmlElement)((XmlElement)node).GetElementsByTagName(InputParamValueNodeName).Item(0);
                XmlElement adjustableNode = (XmlElement)((XmlElement)node).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

                string paramName = nameNode.InnerText;
                string paramValue = valueNode.InnerText;
                string paramAdjustableValue = "";
                if (adjustableNode != null)
                {
                    paramAdjustableValue = adjustableNode.InnerText;
                }

                if (paramName.Equals(ThresholdNodeNameInnerText))
                {
                    BrightnessThreshold = Int32.Parse(paramValue);//force param to known value
                    if (adjustableNode != null)
                        Threshold_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("Brightness", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(MaxThresholdNodeNameInnerText))
                {
                    BrightnessMaxThreshold = Int32.Parse(paramValue);//force param to known value
                    if (adjustableNode != null)
                        MaxThreshold_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("Brightness", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(paramValue);//force param to known value
                    if (adjustableNode != null)
                        NotGate_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("Brightness", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(GainNodeNameInnerText))
                {
                    BrightnessGain = Int32.Parse(paramValue);//force param to known value
                    if (adjustableNode != null)
                        Gain_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("Brightness", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(MaxIntensityNodeNameInnerText))
                {
                    BrightnessMaxValue = Int32.Parse(paramValue);//force param to known value
                    if (adjustableNode != null)
                        MaxValue_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("Brightness", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(MinIntensityNodeNameInnerText))
                {
                    BrightnessMinValue = Int32.Parse(paramValue);//force param to known value
                    if (adjustableNode != null)
                        MinValue_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("Brightness", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(ConnectedInputNodeNameInnerText))
                {
                    // Every input_name has its own adjustable child, but all of them write the
                    // single Input_Adjustable, so the last input's flag wins.
                    inputsPositions.Add(Int32.Parse(paramValue));
                    if (adjustableNode != null)
                        Input_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("Brightness", paramName + InputParamAdjustableNodeName);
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
                    // Sets GetResults through the property here, while the 3.0 stream reader fills
                    // the field getResults directly.
                    GetResults = Convert.ToBoolean(paramValue);
                    if (adjustableNode != null)
                        GetResult_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("Ocr", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(IncludedParamsNodeNameInnerText))
                {
                    // Convert.ToByte parses decimal text: "245" gives 0xF5, which has bits 0x01,
                    // 0x04 and 0x10 set and 0x02 and 0x08 clear. "256" or a negative value throws
                    // OverflowException.
                    byte mask = Convert.ToByte(paramValue);
                    // Every key in BitParamsTable gets a ParamsList entry from the mask, whatever
                    // the document held before.
                    SetParamsListFromBitMask(mask);
                    if (adjustableNode != null)
                        IncludedParams_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("Ocr", paramName + InputParamAdjustableNodeName);
                }
                else
                {
                    // Unknown names are logged with the "Ocr" label and the "3.0" version string.
                    LogUtilities.UnknownNodeFoundMessage("Ocr", "3.0", paramName);
                }
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Builds seven display lines. Brightness values are shown as percentages of 255 and
        /// rounded by Convert.ToInt32: a threshold of 128 gives 128 × 100 / 255 ≈ 50.2, shown as
        /// 50%, and 255 gives 100%. The gray-level line shows min and max as raw values. The
        /// "Result: " prefix on the last line is not localized.
        /// </summary>
        public string[] ToStringArray(CultureInfo culture)
        {
            // A new ResourceManager is made on each call, and labels are looked up under this base
            // name in this class's assembly.
            ResourceManager rm = new ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", this.GetType().Assembly);

            string[] ret = new string[7];
            ret[0] = ToolName;
            ret[1] = rm.GetString("inspParams_toolType", culture) + " " + rm.GetString(ParamsTable.GetToolTypeAsString(ToolType), culture);
            // The arithmetic is in float, so the division does not truncate before rounding. A
            // value of 191 gives about 74.9, shown as 75%.
            ret[2] = rm.GetString("inspParams_toolCalc", culture) + " " + Convert.ToInt32((BrightnessValue * 100f) / 255f) + "%";
            ret[3] = rm.GetString("inspParams_toolExpMin", culture) + " " + Convert.ToInt32((BrightnessThreshold * 100f) / 255f) + "%";
            ret[4] = rm.GetString("inspParams_toolExpMax", culture) + " " + Convert.ToInt32((BrightnessMaxThreshold * 100f) / 255f) + "%";
            ret[5] = rm.GetString("inspParams_toolGrayLevel", culture) + " [" + BrightnessMinValue + ", " + BrightnessMaxValue + "]";
            // Shows the string from the last SetResultFromStream call.
            ret[6] = "Result: " + ReadCharsString;

            return ret;
        }

        /// <summary>
        /// With statistics true, returns five lines without the measured brightness and the read
        /// string. Otherwise it returns the seven-line array above.
        /// </summary>
        public string[] ToStringArray(CultureInfo culture, bool statistics)
        {
            if (statistics)
            {
                ResourceManager rm = new ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", this.GetType().Assembly);
                string[] ret = new string[5];
                ret[0] = ToolName;
                ret[1] = rm.GetString("inspParams_toolType", culture) + " " + rm.GetString(ParamsTable.GetToolTypeAsString(ToolType), culture);
                ret[2] = rm.GetString("inspParams_toolExpMin", culture) + " " + Convert.ToInt32((BrightnessThreshold * 100f) / 255f) + "%";
                ret[3] = rm.GetString("inspParams_toolExpMax", culture) + " " + Convert.ToInt32((BrightnessMaxThreshold * 100f) / 255f) + "%";
                ret[4] = rm.GetString("inspParams_toolGrayLevel", culture) + " [" + BrightnessMinValue + ", " + BrightnessMaxValue + "]";
              
                return ret;
            }
            else
                return ToStringArray(culture);
        }

        /// <summary>
        /// Exposes four adjustable flags as "label:value" strings in a fixed order: ROI, threshold,
        /// min value, max value. The setter goes by position, not by label text, so flags[1] always
        /// sets Threshold_Adjustable whatever it is called.
        /// </summary>
        public string[] TALRONOR_Flags
        {
            get
            {
                // Convert.ToString on a bool gives "True" or "False", so an entry reads like
                // "Roi:True".
                string[] flags = { "Roi:" + Convert.ToString(Roi_Adjustable), 
                                     "Threshold (Expected):" + Convert.ToString(Threshold_Adjustable), 
                                     "MinValue:" + Convert.ToString(MinValue_Adjustable), 
                                     "MaxValue:" + Convert.ToString(MaxValue_Adjustable) };
                return flags;
            }
            set
            {
                string[] flags = value;
                
                // An entry is applied only when it splits into exactly two parts: "Roi:True" sets
                // true, while "Roi" or "a:b:c" is ignored. Fewer than four entries throws
                // IndexOutOfRangeException, and a value other than true or false throws
                // FormatException.
                string[] subFlag = flags[0].Split(new char[] { ':' });
                if (subFlag.Length == 2)
                    Roi_Adjustable = Convert.ToBoolean(subFlag[1]);
                subFlag = flags[1].Split(new char[] { ':' });
                if (subFlag.Length == 2)
                    Threshold_Adjustable = Convert.ToBoolean(subFlag[1]);
                subFlag = flags[2].Split(new char[] { ':' });
                if (subFlag.Length == 2)
                    MinValue_Adjustable = Convert.ToBoolean(subFlag[1]);
                subFlag = flags[3].Split(new char[] { ':' });
                if (subFlag.Length == 2)
                    MaxValue_Adjustable = Convert.ToBoolean(subFlag[1]);
            }
        }

        #region << Tools Params Parsing >>
        #region Write Tools Params Section
        
        /// <summary>
        /// Each value is preceded by a one-byte type tag from ParamsTable. ROI x, y, width and
        /// height go as INT, the angle as DOUBLE and the shape as INT, then threshold, gain, max
        /// value and min value as INT. ReadToolInputParams_10 checks each tag in this order and
        /// throws on any mismatch.
        /// </summary>
        private bool WriteToolInputParams_10(ref byte[] stream, ref int offset)
        {
            if (stream == null)
                throw new SVSToolException("", ToolType);

            // Store Input Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Roi x location
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.X, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store Input Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Roi y location
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.Y, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store Input Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Roi width size
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store Range 1 Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // This INT slot carries the ROI height.
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store Shape Type
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            // The angle and the shape written next are read back by ReadToolInputParams_10 only to
            // keep the offset aligned; they are not applied to the ROI there.
            if (!ByteStreamUtilities.WriteDoubleLI(_toolRoi.Alpha, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store Range 1 Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Range 1 Value
            if (!ByteStreamUtilities.WriteInt32LI(BrightnessThreshold, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store Range 2 Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Range 2 Value
            if (!ByteStreamUtilities.WriteInt32LI(BrightnessGain, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store Color Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Color Value
            if (!ByteStreamUtilities.WriteInt32LI(BrightnessMaxValue, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store Color Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Color Value
            if (!ByteStreamUtilities.WriteInt32LI(BrightnessMinValue, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            return true;
        }

        /// <summary>
        /// 2.0 layout. An adjustable byte comes before the ROI block and before each brightness
        /// value. There is no shape, reversed-logic or max-threshold entry, and max and min value
        /// are always stored as the constants 255 and 0, not from BrightnessMaxValue and
        /// BrightnessMinValue.
        /// </summary>
        private bool WriteToolInputParams_20(ref byte[] stream, ref int offset)
        {
            if (stream == null)
                throw new SVSToolException("", ToolType);

            // Store Roi adjustable value
            stream[offset++] = Convert.ToByte(Roi_Adjustable);
            // Store Input Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Roi x location
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.X, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store Input Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Roi y location
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.Y, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store Input Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Roi width size
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store Range 1 Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Roi height size
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store Shape Type
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            // Store Roi alpha angle
            if (!ByteStreamUtilities.WriteDoubleLI(_toolRoi.Alpha, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store Threshold adjustable value
            stream[offset++] = Convert.ToByte(Threshold_Adjustable);
            // Store Input Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Threshold value
            if (!ByteStreamUtilities.WriteInt32LI(BrightnessThreshold, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store Gain adjustable value
            stream[offset++] = Convert.ToByte(Gain_Adjustable);
            // Store Input Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Gain value
            if (!ByteStreamUtilities.WriteInt32LI(BrightnessGain, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
			
			// Store MaxValue adjustable value
            stream[offset++] = Convert.ToByte(MaxValue_Adjustable);
            // Store Input Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store MaxValue value
            if (!ByteStreamUtilities.WriteInt32LI(255, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
			
			// Store MinValue adjustable value
            stream[offset++] = Convert.ToByte(MinValue_Adjustable);
            // Store Input Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store MinValue value
            if (!ByteStreamUtilities.WriteInt32LI(0, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            return true;
        }

        /// <summary>
        /// 2.1 layout. The ROI goes by centre location, with angle and shape. Reversed logic is a
        /// UCHAR entry. Threshold, max threshold, gain, max value and min value each get an
        /// adjustable byte and a type tag. The label position comes last as two Int32 values
        /// without tags; the (int) casts truncate toward zero, so 12.7 is stored as 12 and -3.9 as
        /// -3.
        /// </summary>
        private bool WriteToolInputParams_21(ref byte[] stream, ref int offset)
        {
            if (stream == null)
                throw new SVSToolException("", ToolType);

            // Store Roi adjustable value
            stream[offset++] = Convert.ToByte(Roi_Adjustable);
            // Store Input Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Roi x center location
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.X, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store Input Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Roi y center location
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.Y, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store Input Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Roi width size
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store Range 1 Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Roi height size
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store Shape Type
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            // Store Roi alpha angle
            if (!ByteStreamUtilities.WriteDoubleLI(_toolRoi.Alpha, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store Input Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Roi type
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store NotGate (or reversed logic) adjustable value
            stream[offset++] = Convert.ToByte(NotGate_Adjustable);
            // Store NotGate Param Type
            stream[offset++] = ParamsTable.GetByte("UCHAR");
            // Store NotGate value
            stream[offset++] = Convert.ToByte(NotGate);

            // Store Threshold adjustable value
            stream[offset++] = Convert.ToByte(Threshold_Adjustable);
            // Store Input Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Threshold value
            if (!ByteStreamUtilities.WriteInt32LI(BrightnessThreshold, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
			
			// Store Max Threshold adjustable value
            stream[offset++] = Convert.ToByte(MaxThreshold_Adjustable);
            // Store Input Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Max Threshold value
            if (!ByteStreamUtilities.WriteInt32LI(BrightnessMaxThreshold, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store Gain adjustable value
            stream[offset++] = Convert.ToByte(Gain_Adjustable);
            // Store Input Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Gain value
            if (!ByteStreamUtilities.WriteInt32LI(BrightnessGain, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
			
			// Store Max Value adjustable value
            stream[offset++] = Convert.ToByte(MaxValue_Adjustable);
            // Store Input Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Max Value
            if (!ByteStreamUtilities.WriteInt32LI(BrightnessMaxValue, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
			
			// Store Min Value adjustable value
            stream[offset++] = Convert.ToByte(MinValue_Adjustable);
            // Store Input Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Min Value
            if (!ByteStreamUtilities.WriteInt32LI(BrightnessMinValue, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store X label absolute coordinate
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store Y label absolute coordinate
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            return true;
        }

        /// <summary>
        /// 2.2 layout. It matches 2.1 up to min value, then adds a count byte and one index byte
        /// per allowed input, then the label position.
        /// </summary>
        private bool WriteToolInputParams_22(ref byte[] stream, ref int offset)
        {
            if (stream == null)
                throw new SVSToolException("", ToolType);

            // Store Roi adjustable value
            stream[offset++] = Convert.ToByte(Roi_Adjustable);
            // Store Input Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Roi x center location
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.X, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store Input Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Roi y center location
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.Y, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store Input Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Roi width size
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store Range 1 Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Roi height size
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store Shape Type
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            // Store Roi alpha angle
            if (!ByteStreamUtilities.WriteDoubleLI(_toolRoi.Alpha, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store Input Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Roi type
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store NotGate (or reversed logic) adjustable value
            stream[offset++] = Convert.ToByte(NotGate_Adjustable);
            // Store NotGate Param Type
            stream[offset++] = ParamsTable.GetByte("UCHAR");
            // Store NotGate value
            stream[offset++] = Convert.ToByte(NotGate);

            // Store Threshold adjustable value
            stream[offset++] = Convert.ToByte(Threshold_Adjustable);
            // Store Input Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Threshold value
            if (!ByteStreamUtilities.WriteInt32LI(BrightnessThreshold, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store Max Threshold adjustable value
            stream[offset++] = Convert.ToByte(MaxThreshold_Adjustable);
            // Store Input Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Max Threshold value
            if (!ByteStreamUtilities.WriteInt32LI(BrightnessMaxThreshold, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store Gain adjustable value
            stream[offset++] = Convert.ToByte(Gain_Adjustable);
            // Store Input Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Gain value
            if (!ByteStreamUtilities.WriteInt32LI(BrightnessGain, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store MaxValue adjustable value
            stream[offset++] = Convert.ToByte(MaxValue_Adjustable);
            // Store Input Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store Max Value
            if (!ByteStreamUtilities.WriteInt32LI(BrightnessMaxValue, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store MinValue adjustable value
            stream[offset++] = Convert.ToByte(MinValue_Adjustable);
            // Store Input Param Type
            stream[offset++] = ParamsTable.GetByte("INT");
            // Store MinValue value
            if (!ByteStreamUtilities.WriteInt32LI(BrightnessMinValue, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store number of inputs
            stream[offset++] = Convert.ToByte(CountAllowedInputs());
            // Convert.ToByte throws OverflowException for an index above 255, and for more than
            // 255 allowed inputs in the count just above. The 3.0 writer casts instead.
            foreach (LogicalTool lt in inputs)
            {
                if (allowedInputs.Contains(lt))
                {
                    int index = allowedInputs.IndexOf(lt);
                    // Each byte is the input's position in allowedInputs, which
                    // ReadToolInputParams_22 stores in inputsPositions.
                    stream[offset++] = Convert.ToByte(index);
                }
            }

            // Store X label absolute coordinate
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Store Y label absolute coordinate
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            return true;
        }

        /// <summary>
        /// 3.0 layout, written with BSWrite overloads chosen by argument type. It writes flag and
        /// value pairs for the name, ROI, brightness settings and character settings, then the
        /// train value and string, the font length and bytes, the inputs, the label position, the
        /// get-results pair and the included-params mask. ReadToolInputParams_30 reads the same
        /// sequence, so any change of order or type has to be made in both.
        /// </summary>
        private bool WriteToolInputParams_30(ref byte[] stream, ref int offset)
        {
            if (stream == null)
                throw new SVSToolException("", ToolType);

            // The overload is picked by the static type of the argument, so changing a property's
            // type changes the bytes written and has to be matched in the reader.
            if (!ByteStreamUtilities.BSWrite(Name_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(Roi_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            // From 3.0, as from 2.1, the ROI is stored by its centre.
            if (!ByteStreamUtilities.BSWrite(_toolRoi.RifCenterLocation.X, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(_toolRoi.RifCenterLocation.Y, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(_toolRoi.RifSize.Width, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(_toolRoi.RifSize.Height, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(_toolRoi.Alpha, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(_toolRoi.Type, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(NotGate_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            // NotGate goes as a byte, 1 or 0, rather than as a bool, and the reader converts that
            // byte back.
            if (!ByteStreamUtilities.BSWrite(Convert.ToByte(NotGate), ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(Threshold_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(BrightnessThreshold, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(MaxThreshold_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(BrightnessMaxThreshold, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(Gain_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(BrightnessGain, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(MaxValue_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(BrightnessMaxValue, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(MinValue_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(BrightnessMinValue, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(LightDarkCharacterValue_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            // From here to TrainValue each character setting goes as a flag followed by its value.
            // The reader reads the values into int locals, so their width has to match what these
            // overloads write.
            if (!ByteStreamUtilities.BSWrite(LightDarkCharacterValue, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(CharBoxingModeValue_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(CharBoxingModeValue, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(MinCharWidthValue_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(MinCharWidthValue, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(MaxCharWidthValue_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(MaxCharWidthValue, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(MinCharHeightValue_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(MinCharHeightValue, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(MaxCharHeightValue_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(MaxCharHeightValue, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(HorContinuityValue_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(HorContinuityValue, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(VerContinuityValue_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(VerContinuityValue, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(TrainValue_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(TrainValue, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            // This runs after TrainValue was written, so the stream carries 1 while the tool
            // itself moves on to 2, and a second call would write 2.
            if (TrainValue == 1) TrainValue = 2;
            // The train string is written as ASCII, and GetToolDim sizes it with Encoding.ASCII as
            // well.
            if (!ByteStreamUtilities.WriteASCIIString(TrainString, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            // The font length goes first so the reader can size its array before copying the
            // bytes.
            if (!ByteStreamUtilities.BSWrite(FontData.FontSize, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            // Copies exactly FontSize bytes from FontBytestream, so that array must hold at least
            // FontSize bytes.
            if (FontData.FontSize != 0)
            {
                for (int i = 0; i < FontData.FontSize; i++)
                    stream[offset++] = FontData.FontBytestream[i];
            }
            

            if (!ByteStreamUtilities.BSWrite(Input_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            // The count byte is the number of inputs found in allowedInputs. Then one index byte is
            // written per such input. The (byte) cast wraps counts above 255.
            if (!ByteStreamUtilities.BSWrite((byte)CountAllowedInputs(), ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            // Same filter as the count: only inputs found in allowedInputs are written, each as
            // its index there.
            foreach (LogicalTool lt in inputs)
            {
                if (allowedInputs.Contains(lt))
                {
                    int index = allowedInputs.IndexOf(lt);
                    if (!ByteStreamUtilities.BSWrite((byte)index, ref stream, ref offset))
                        throw new SVSToolException("", ToolType);
                }
            }

            // The label position is truncated to int, as in the 2.x writers.
            if (!ByteStreamUtilities.BSWrite((int)TopLeftX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite((int)TopLeftY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.BSWrite(GetResult_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(GetResults, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(IncludedParams_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            // The mask starts from 0xff in GetBitMaskFromParamsList, so bits that no key owns are
            // always set.
            if (!ByteStreamUtilities.BSWrite(GetBitMaskFromParamsList(), ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            return true;
        }
        #endregion

        #region Read Tool Params Section
        /// <summary>
        /// Reads the 1.x block written by WriteToolInputParams_10 and checks every type tag against
        /// the expected INT or DOUBLE, throwing on a mismatch. A new plain ROI gets size and
        /// location; the angle and shape are consumed only to move offset. Threshold, gain, max
        /// value and min value are then assigned in that order.
        /// </summary>
        private bool ReadToolInputParams_10(ref byte[] stream, ref int offset)
        {
            if (stream == null)
                throw new SVSToolException("", ToolType);

            // InputParam TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // Roi x location
            int roiX = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out roiX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // InputParam TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // Roi y location
            int roiY = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out roiY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // InputParam TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // Roi size w
            int roiW = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out roiW, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // InputParam TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // Roi size h
            int roiH = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out roiH, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // InputParam TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("DOUBLE"))
                throw new SVSToolException("", ToolType);
            // Roi angle
            double roiA = 0.0;
            if (!ByteStreamUtilities.ReadDoubleLI(out roiA, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // InputParam TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // Shape type
            int roiS = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out roiS, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // A null ROI from the factory throws. The new ROI replaces ToolRoi before the
            // brightness values are read, so a failure below leaves it in place.
            ROI toolRoi = SVSToolFactory.CreateToolRoi(toolType, false);
            if (toolRoi == null)
                throw new SVSToolException("", ToolType);

            toolRoi.RifSize = new Size(roiW, roiH);
            toolRoi.RifLocation = new Point(roiX, roiY);

            ToolRoi = toolRoi;

            // Range 1 TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // Range 1
            int range1 = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out range1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Each brightness value is assigned as soon as it is read, so a failure partway leaves
            // the earlier ones changed.
            BrightnessThreshold = range1;

            // Range 2 TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // Range 2
            int range2 = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out range2, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            BrightnessGain = range2;

            // Color TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // Color Range 1
            int color1 = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out color1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            BrightnessMaxValue = color1;

            // Color TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // Color Range 2
            int color2 = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out color2, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            BrightnessMinValue = color2;

            return true;
        }

        /// <summary>
        /// Reads the 2.0 block, including an adjustable byte before the ROI and before each
        /// brightness value. The adjustable bytes go through Convert.ToBoolean, so any nonzero byte
        /// means true.
        /// </summary>
        private bool ReadToolInputParams_20(ref byte[] stream, ref int offset)
        {
            if (stream == null)
                throw new SVSToolException("", ToolType);

            // Roi adjustable
            Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

            // InputParam TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // Roi x location
            int roiX = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out roiX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // InputParam TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // Roi y location
            int roiY = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out roiY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // InputParam TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // Roi size w
            int roiW = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out roiW, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // InputParam TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // Roi size h
            int roiH = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out roiH, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // InputParam TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("DOUBLE"))
                throw new SVSToolException("", ToolType);
            // Roi angle
            double roiA = 0.0;
            if (!ByteStreamUtilities.ReadDoubleLI(out roiA, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // The plain ROI form is used, since 2.0 stores location rather than centre.
            ROI toolRoi = SVSToolFactory.CreateToolRoi(toolType, false);
            if (toolRoi == null)
                throw new SVSToolException("", ToolType);

            toolRoi.RifSize = new Size(roiW, roiH);
            toolRoi.RifLocation = new Point(roiX, roiY);
            // Unlike the 1.x reader, the angle is applied to the ROI.
            toolRoi.Alpha = roiA;

            ToolRoi = toolRoi;

            // Threshold adjustable
            Threshold_Adjustable = Convert.ToBoolean(stream[offset++]);

            // Threshold TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // Threshold
            int threshold = 0;            
            if (!ByteStreamUtilities.ReadInt32LI(out threshold, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            BrightnessThreshold = threshold;

            // Gain adjustable
            Gain_Adjustable = Convert.ToBoolean(stream[offset++]);
			
			// Gain TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // Gain
            int gain = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out gain, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            BrightnessGain = gain;
			
			// MaxValue adjustable
            MaxValue_Adjustable = Convert.ToBoolean(stream[offset++]);

            // MaxValue TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // MaxValue
            int maxvalue = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out maxvalue, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // The stream value is read only to move offset; BrightnessMaxValue is set to 255, the
            // constant the 2.0 writer stores. BrightnessMinValue is likewise set to 0 below.
            BrightnessMaxValue = 255;
			
			// MinValue adjustable
            MinValue_Adjustable = Convert.ToBoolean(stream[offset++]);

            // MinValue TYPE
			if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
				throw new SVSToolException("", ToolType);
			// MinValue
			int minvalue = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out minvalue, ref stream, ref offset))
				throw new SVSToolException("", ToolType);

            BrightnessMinValue = 0;

            return true;
        }

        /// <summary>
        /// Reads the 2.1 block: adjustable bytes, a centre-based ROI with angle and shape, reversed
        /// logic, the five brightness values with their tags, and the label position without tags.
        /// </summary>
        private bool ReadToolInputParams_21(ref byte[] stream, ref int offset)
        {
            if (stream == null)
                throw new SVSToolException("", ToolType);

            Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

            // InputParam TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // Roi x center location
            int centerX = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out centerX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // InputParam TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // Roi y center location
            int centerY = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out centerY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // InputParam TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // Roi size w
            int roiW = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out roiW, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // InputParam TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // Roi size h
            int roiH = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out roiH, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // InputParam TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("DOUBLE"))
                throw new SVSToolException("", ToolType);
            // Roi angle
            double roiA = 0.0;
            if (!ByteStreamUtilities.ReadDoubleLI(out roiA, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Skips the shape's type tag without checking it, unlike the tags before it.
            offset++;
            // Roi shape
            int roiS = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out roiS, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // true asks the factory for the centre-based ROI, matching the centre coordinates in
            // this layout.
            ROI toolRoi = SVSToolFactory.CreateToolRoi(toolType, true);
            if (toolRoi == null)
                throw new SVSToolException("", ToolType);

            toolRoi.RifSize = new Size(roiW, roiH);
            toolRoi.RifCenterLocation = new Point(centerX, centerY);
            toolRoi.Alpha = roiA;
            toolRoi.Type = roiS;

            ToolRoi = toolRoi;

            NotGate_Adjustable = Convert.ToBoolean(stream[offset++]);

            // Skips the UCHAR tag of reversed logic. The value byte follows, and any nonzero byte
            // sets NotGate.
            offset++;
            // InputParam NotGate Param
            NotGate = Convert.ToBoolean(stream[offset++]);

            // Threshold adjustable
            Threshold_Adjustable = Convert.ToBoolean(stream[offset++]);

            // InputParam TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // Threshold
            int threshold = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out threshold, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            BrightnessThreshold = threshold;
			
			// MaxThreshold adjustable
            MaxThreshold_Adjustable = Convert.ToBoolean(stream[offset++]);

            // InputParam TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // MaxThreshold
            int maxThreshold = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out maxThreshold, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            BrightnessMaxThreshold = maxThreshold;

            // Gain adjustable
            Gain_Adjustable = Convert.ToBoolean(stream[offset++]);

            // InputParam TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // Gain
            int gain = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out gain, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            BrightnessGain = gain;
			
			// MaxValue adjustable
            MaxValue_Adjustable = Convert.ToBoolean(stream[offset++]);

            // InputParam TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // MaxValue
            int maxvalue = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out maxvalue, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // From 2.1 on, max and min value are taken from the stream rather than forced to
            // constants.
            BrightnessMaxValue = maxvalue;
			
			// MinValue adjustable
            MinValue_Adjustable = Convert.ToBoolean(stream[offset++]);

            // MinValue TYPE
			if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
				throw new SVSToolException("", ToolType);
			// MinValue
			int minvalue = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out minvalue, ref stream, ref offset))
				throw new SVSToolException("", ToolType);

            BrightnessMinValue = minvalue;

            // Read X label relating to source image
            int txtX = 0;
            // The label coordinates have no tag byte. They were written as truncated Int32 values
            // and come back as whole-number doubles.
            if (!ByteStreamUtilities.ReadInt32LI(out txtX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            TopLeftX = (double)txtX;

            // Read Y label relating to source image
            int txtY = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out txtY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            TopLeftY = (double)txtY;

            return true;
        }

        /// <summary>
        /// Reads the 2.2 block, the same as 2.1 with an input list inserted before the label
        /// position.
        /// </summary>
        private bool ReadToolInputParams_22(ref byte[] stream, ref int offset)
        {
            if (stream == null)
                throw new SVSToolException("", ToolType);

            Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

            // InputParam TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // Roi x center location
            int centerX = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out centerX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // InputParam TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // Roi y center location
            int centerY = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out centerY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // InputParam TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // Roi size w
            int roiW = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out roiW, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // InputParam TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // Roi size h
            int roiH = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out roiH, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // InputParam TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("DOUBLE"))
                throw new SVSToolException("", ToolType);
            // Roi angle
            double roiA = 0.0;
            if (!ByteStreamUtilities.ReadDoubleLI(out roiA, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            offset++;
            // Roi shape
            int roiS = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out roiS, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            ROI toolRoi = SVSToolFactory.CreateToolRoi(toolType, true);
            if (toolRoi == null)
                throw new SVSToolException("", ToolType);

            toolRoi.RifSize = new Size(roiW, roiH);
            toolRoi.RifCenterLocation = new Point(centerX, centerY);
            toolRoi.Alpha = roiA;
            toolRoi.Type = roiS;

            ToolRoi = toolRoi;

            NotGate_Adjustable = Convert.ToBoolean(stream[offset++]);

            offset++;
            // InputParam NotGate Param
            NotGate = Convert.ToBoolean(stream[offset++]);

            // Threshold adjustable
            Threshold_Adjustable = Convert.ToBoolean(stream[offset++]);

            // InputParam TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // Threshold
            int threshold = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out threshold, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            BrightnessThreshold = threshold;
			
			// MaxThreshold adjustable
            MaxThreshold_Adjustable = Convert.ToBoolean(stream[offset++]);

            // InputParam TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // MaxThreshold
            int maxThreshold = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out maxThreshold, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            BrightnessMaxThreshold = maxThreshold;

            // Gain adjustable
            Gain_Adjustable = Convert.ToBoolean(stream[offset++]);

            // InputParam TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // Gain
            int gain = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out gain, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            BrightnessGain = gain;
			
			// MaxValue adjustable
            MaxValue_Adjustable = Convert.ToBoolean(stream[offset++]);

            // InputParam TYPE
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
                throw new SVSToolException("", ToolType);
            // MaxValue
            int maxvalue = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out maxvalue, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            BrightnessMaxValue = maxvalue;
			
			// MinValue adjustable
            MinValue_Adjustable = Convert.ToBoolean(stream[offset++]);

            // MinValue TYPE
			if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
				throw new SVSToolException("", ToolType);
			// MinValue
			int minvalue = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out minvalue, ref stream, ref offset))
				throw new SVSToolException("", ToolType);

            BrightnessMinValue = minvalue;

            // The count is a single byte, so at most 255 positions. The list is cleared first so a
            // reload replaces earlier positions. Each position is an index into allowedInputs as
            // written by WriteToolInputParams_22.
            int inputsNumber = Convert.ToInt32(stream[offset++]);

            inputsPositions.Clear();
            for (int i = 0; i < inputsNumber; i++)
            {
                inputsPositions.Add(Convert.ToInt32(stream[offset++]));
            }

            // Read X label relating to source image
            int txtX = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out txtX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            TopLeftX = (double)txtX;

            // Read Y label relating to source image
            int txtY = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out txtY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            TopLeftY = (double)txtY;

            return true;
        }

        /// <summary>
        /// Reads the 3.0 block in exactly the order of WriteToolInputParams_30. Flags are read
        /// straight into the adjustable fields through out. A throw partway leaves every field read
        /// so far changed.
        /// </summary>
        private bool ReadToolInputParams_30(ref byte[] stream, ref int offset)
        {
            if (stream == null)
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.BSRead(out Name_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSRead(out Roi_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            int centerX = 0;
            if (!ByteStreamUtilities.BSRead(out centerX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            int centerY = 0;
            if (!ByteStreamUtilities.BSRead(out centerY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            int roiW = 0;
            if (!ByteStreamUtilities.BSRead(out roiW, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            int roiH = 0;
            if (!ByteStreamUtilities.BSRead(out roiH, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            double roiA = 0.0;
            if (!ByteStreamUtilities.BSRead(out roiA, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            int roiS = 0;
            if (!ByteStreamUtilities.BSRead(out roiS, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // The ROI is built and assigned as soon as its eight values are read, before the
            // brightness settings.
            ROI toolRoi = SVSToolFactory.CreateToolRoi(toolType, true);
            if (toolRoi == null)
                throw new SVSToolException("", ToolType);

            toolRoi.RifSize = new Size(roiW, roiH);
            toolRoi.RifCenterLocation = new Point(centerX, centerY);
            toolRoi.Alpha = roiA;
            toolRoi.Type = roiS;

            ToolRoi = toolRoi;

            if (!ByteStreamUtilities.BSRead(out NotGate_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            // NotGate travels as a byte, and any nonzero value becomes true.
            byte not;
            if (!ByteStreamUtilities.BSRead(out not, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            NotGate = Convert.ToBoolean(not);
            // Threshold adjustable
            if (!ByteStreamUtilities.BSRead(out Threshold_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            int threshold = 0;
            if (!ByteStreamUtilities.BSRead(out threshold, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            BrightnessThreshold = threshold;
            if (!ByteStreamUtilities.BSRead(out MaxThreshold_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            int maxThreshold = 0;
            if (!ByteStreamUtilities.BSRead(out maxThreshold, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            BrightnessMaxThreshold = maxThreshold;

            // Gain adjustable
            if (!ByteStreamUtilities.BSRead(out Gain_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            int gain = 0;
            if (!ByteStreamUtilities.BSRead(out gain, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            BrightnessGain = gain;
            if (!ByteStreamUtilities.BSRead(out MaxValue_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            int maxvalue = 0;
            if (!ByteStreamUtilities.BSRead(out maxvalue, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            BrightnessMaxValue = maxvalue;
            if (!ByteStreamUtilities.BSRead(out MinValue_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            int minvalue = 0;
            if (!ByteStreamUtilities.BSRead(out minvalue, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            BrightnessMinValue = minvalue;
            // The character settings are read into int locals and then copied to their properties,
            // in the same order they were written.
            if (!ByteStreamUtilities.BSRead(out LightDarkCharacterValue_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            int typecharacters = 0;
            if (!ByteStreamUtilities.BSRead(out typecharacters, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            LightDarkCharacterValue = typecharacters;
            if (!ByteStreamUtilities.BSRead(out CharBoxingModeValue_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            int typesegmentation = 0;
            if (!ByteStreamUtilities.BSRead(out typesegmentation, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            CharBoxingModeValue = typesegmentation;
            if (!ByteStreamUtilities.BSRead(out MinCharWidthValue_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            int mincharwidth = 0;
            if (!ByteStreamUtilities.BSRead(out mincharwidth, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            MinCharWidthValue = mincharwidth;
            if (!ByteStreamUtilities.BSRead(out MaxCharWidthValue_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            int maxcharwidth = 0;
            if (!ByteStreamUtilities.BSRead(out maxcharwidth, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            MaxCharWidthValue = maxcharwidth;
            if (!ByteStreamUtilities.BSRead(out MinCharHeightValue_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            int mincharheight = 0;
            if (!ByteStreamUtilities.BSRead(out mincharheight, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            MinCharHeightValue = mincharheight;
            if (!ByteStreamUtilities.BSRead(out MaxCharHeightValue_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            int maxcharheight = 0;
            if (!ByteStreamUtilities.BSRead(out maxcharheight, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            MaxCharHeightValue = maxcharheight;
            if (!ByteStreamUtilities.BSRead(out HorContinuityValue_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            int horciontinuityvalue = 0;
            if (!ByteStreamUtilities.BSRead(out horciontinuityvalue, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            HorContinuityValue = horciontinuityvalue;
            if (!ByteStreamUtilities.BSRead(out VerContinuityValue_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            int vercontinuityvalue = 0;
            if (!ByteStreamUtilities.BSRead(out vercontinuityvalue, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            VerContinuityValue = vercontinuityvalue;
            if (!ByteStreamUtilities.BSRead(out TrainValue_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            int trainvalue = 0;
            if (!ByteStreamUtilities.BSRead(out trainvalue, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            // TrainValue is stored exactly as read; the change from 1 to 2 happens only in the
            // writer.
            TrainValue = trainvalue;

            string trainString = "";
            if (!ByteStreamUtilities.ReadString(out trainString, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            TrainString = trainString;

            // fontSize sizes the array directly. A negative value throws OverflowException, and a
            // value that runs past the end of the stream throws IndexOutOfRangeException during
            // the copy. FontData is replaced even when fontSize is 0, unlike SetResultFromStream,
            // which keeps the old font in that case.
            int fontSize = 0;
            if (!ByteStreamUtilities.BSRead(out fontSize, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            byte[] fontBytes = new byte[fontSize];
            for (int i = 0; i < fontSize; i++)
                fontBytes[i] = stream[offset++];
            OCRFontData readFontData = new OCRFontData();
            readFontData.FontSize = fontSize;
            readFontData.FontBytestream = fontBytes;
            FontData = readFontData;

            if (!ByteStreamUtilities.BSRead(out Input_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            // A byte count limits the list to 255 entries, matching the (byte) cast in the writer.
            byte inputsNumber;
            if (!ByteStreamUtilities.BSRead(out inputsNumber, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Cleared before refilling, so the positions reflect only this stream.
            inputsPositions.Clear();
            for (int i = 0; i < inputsNumber; i++)
            {
                byte input;
                if (!ByteStreamUtilities.BSRead(out input, ref stream, ref offset))
                    throw new SVSToolException("", ToolType);
                inputsPositions.Add(Convert.ToInt32(input));
            }
            // Read X label relating to source image
            int txtX = 0;
            // The label position comes back as whole numbers, since it was written as truncated
            // ints.
            if (!ByteStreamUtilities.BSRead(out txtX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            TopLeftX = (double)txtX;

            // Read Y label relating to source image
            int txtY = 0;
            if (!ByteStreamUtilities.BSRead(out txtY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            TopLeftY = (double)txtY;

            if (!ByteStreamUtilities.BSRead(out GetResult_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            // Reads into the field getResults, whereas the writer and the XML loader use the
            // GetResults property.
            if (!ByteStreamUtilities.BSRead(out getResults, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSRead(out IncludedParams_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            byte includedParamsMask;
            if (!ByteStreamUtilities.BSRead(out includedParamsMask, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            // Sets all five keys of ParamsList from the mask; bits 0x20 to 0x80 are ignored.
            SetParamsListFromBitMask(includedParamsMask);

            return true;
        }
        #endregion
        #endregion

        #region Statistics

        /// <summary>
        /// Returns five display lines: name, execution time, pass and fail counts with percentages,
        /// and the total. Percentages are rounded by Convert.ToInt32, which rounds halves to even:
        /// 3 passes of 4 gives 75%, 2 of 3 gives 66.67, shown as 67%, and 1 of 8 gives 12.5, shown
        /// as 12%.
        /// </summary>
        public string[] Statistics(CultureInfo culture)
        {
            ResourceManager rm = new ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", this.GetType().Assembly);

            string[] ret = new string[5];

            double passyieldpercentage = 0;
            double failyieldpercentage = 0;
            // With PartCounter 0 both percentages stay 0 instead of dividing by zero.
            if(PartCounter != 0)
            {
                // Pass and fail are each divided by the total, so they add up to 100% only when
                // PartCounter equals their sum, which the local counting keeps but counters read
                // from a 3.0 stream need not.
                passyieldpercentage = (Convert.ToDouble(PartPassCounter) / Convert.ToDouble(PartCounter)) * 100;
                failyieldpercentage = (Convert.ToDouble(PartFailCounter) / Convert.ToDouble(PartCounter)) * 100;
            }

            ret[0] = ToolName;
            // Uses two decimals in the current culture, so 1.236 becomes "1.24 ms".
            ret[1] = String.Format("{0:0.00}", ExecutionTime) + " ms";
            ret[2] = PartPassCounter + " " + rm.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(passyieldpercentage) + "% )";
            ret[3] = PartFailCounter + " " + rm.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(failyieldpercentage) + "% )";
            ret[4] = PartCounter + " " + rm.GetString("inspParams_partUnits", culture);

            return ret;
        }

        #endregion

        /// <summary>
        /// Rebuilds ToolRoi in the form the target version expects. For 2.0 and earlier the ROI
        /// loses its angle and the max threshold becomes 255; exactly "2.0" also resets min and max
        /// value to 0 and 255. For 2.1 and newer the angle is kept. A version between 2.0 and 2.1,
        /// or a null ROI from the factory, returns false.
        /// </summary>
        public bool ConvertVersion(string newVersion)
        {
            if (InspVersion.CompareVersions(newVersion, "2.0") <= 0)
            {
                ROI toolRoi = SVSToolFactory.CreateToolRoi(ToolType, false);
                if (toolRoi == null)
                    return false;
                toolRoi.Alpha = 0;
                // Size and centre are copied from the current ToolRoi, so ToolRoi must not be null
                // here.
                toolRoi.RifSize = ToolRoi.RifSize;
                toolRoi.RifCenterLocation = ToolRoi.RifCenterLocation;
                ToolRoi = toolRoi;

                // The max threshold is set to 255 for every version up to 2.0, while min and max
                // value are reset only for exactly "2.0".
                BrightnessMaxThreshold = 255;
                if (newVersion.Equals("2.0"))
                {
                    BrightnessMinValue = 0;
                    BrightnessMaxValue = 255;
                }

                return true;
            }
            else if (InspVersion.CompareVersions(newVersion, "2.1") >= 0)
            {
                ROI toolRoi = SVSToolFactory.CreateToolRoi(ToolType, true);
                if (toolRoi == null)
                    return false;
                // The angle is copied along with size and centre, so only the ROI's form changes.
                toolRoi.Alpha = ToolRoi.Alpha;
                toolRoi.RifSize = ToolRoi.RifSize;
                toolRoi.RifCenterLocation = ToolRoi.RifCenterLocation;
                ToolRoi = toolRoi;

                return true;
            }
            // Reached only for versions above 2.0 and below 2.1, such as 2.05.
            return false;
        }


        /// <summary>
        /// Builds the included-params byte from ParamsList. Starting from 0xff, each key's bit from
        /// BitParamsTable goes to MaskSet when its value is true and to MaskUnSet when it is false.
        /// Bits 0x20, 0x40 and 0x80 have no key and stay 1, as do the bits of keys absent from
        /// ParamsList.
        /// </summary>
        protected byte GetBitMaskFromParamsList()
        {
            byte mask = 0xff;

            // A ParamsList key that BitParamsTable lacks makes the indexer throw
            // KeyNotFoundException.
            foreach (KeyValuePair<string, bool> kvp in ParamsList)
            {
                if (kvp.Value)
                    ByteStreamUtilities.MaskSet(ref mask, BitParamsTable[kvp.Key]);
                else
                    ByteStreamUtilities.MaskUnSet(ref mask, BitParamsTable[kvp.Key]);
            }

            return mask;
        }

        /// <summary>
        /// Reverses GetBitMaskFromParamsList: for each of the five keys, ParamsList gets the result
        /// of MaskTest on that key's bit. The indexer adds missing keys and overwrites existing
        /// ones, so ParamsList always ends up holding all five.
        /// </summary>
        protected void SetParamsListFromBitMask(byte mask)
        {
            foreach (string s in BitParamsTable.Keys)
                ParamsList[s] = ByteStreamUtilities.MaskTest(mask, BitParamsTable[s]);
        }

        
        /// <summary>
        /// Explicit interface implementation that exposes the inherited ParamsList through
        /// SVSInspectionElement. It is reachable only through a reference typed as that interface.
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
