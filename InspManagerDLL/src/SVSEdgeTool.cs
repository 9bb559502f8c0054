/*
 * Saves and restores an edge-locating tool's settings in one layout per format version, either as
 * a tagged byte stream or as an XML subtree. GetParamsAsStream, SetParamsFromStream,
 * GetParamsAsXmlNode and SetParamsFromXmlNode each pick a numbered helper from the version string,
 * so every writer must match its reader field for field. Readers rebuild the ROI through
 * SVSToolFactory, either as a fixed search direction or as a free rotation depending on
 * UseDirection, then clamp DIST_MIN and DIST_MAX to the ROI span. Other members decode run results
 * and pass/fail counters, build localized text, switch between the two ROI models and pack
 * ParamsList into a 16-bit mask.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Xml;

using VisionToolLibrary5;
using VisionToolLibrary5.Utils;

using WPFResourceLibrary.Shared;
using SVSToolException = InspManagerDLL.SYMENIAToolException;

namespace InspManagerDLL
{
    /// <summary>
    /// The edge search state (DIRECTION, the thresholds, the distances, _toolRoi, inputs,
    /// allowedInputs, the adjustable flags) is inherited from EdgeLocator. This class only moves
    /// that state in and out of streams and XML, and it adds the ParamsList bit mapping.
    /// </summary>
    public class SVSEdgeTool : EdgeLocator, SVSInspectionElement
    {
        private const int TOOLENOFFSET = 0;
        private const int TOOLNAMEDIM = 256;

        /// <summary>
        /// These are element names for the XML layout. The name, type and params elements are
        /// children of the tool element. The x, y, width, height, alpha and shape elements sit
        /// under roi. Each param element holds a name child, a value child and, from 2.0, an
        /// optional adjustable child.
        /// </summary>
        private const string NameNodeName = "name";
        private const string TypeNodeName = "type";
        private const string ParamsNodeName = "params";
        private const string RoiNodeName = "roi";
        private const string XRoiNodeName = "x";
        private const string YRoiNodeName = "y";
        private const string WRoiNodeName = "width";
        private const string HRoiNodeName = "height";
        private const string AlphaRoiNodeName = "alpha";
        private const string ShapeRoiNodeName = "shape";
        /// <summary>
        /// Only the 3.0 writer emits this element, as a sibling of name, and it is read back only
        /// for versions 3.0 and later.
        /// </summary>
        private const string NameAdjustableNodeName = "name_adjustable";
        private const string InputParamNodeName = "param";
        private const string InputParamNameNodeName = "name";
        private const string InputParamValueNodeName = "value";
        private const string InputParamAdjustableNodeName = "adjustable";
        /// <summary>
        /// The constants from here on are not element names. They are the text stored inside a
        /// param's name child, and the loaders compare that text to decide which setting the
        /// sibling value child belongs to.
        /// </summary>
        private const string EdgeVariationNodeNameInnerText = "edge_variation";
        private const string ThresholdAssNodeNameInnerText = "threshold_ass";
        private const string ThresholdSearchNodeNameInnerText = "threshold_search";
        private const string ThresholdBarNodeNameInnerText = "threshold_bar";
        private const string DistMinNodeNameInnerText = "dist_min";
        private const string DistMaxNodeNameInnerText = "dist_max";
        private const string ReversedNodeNameInnerText = "reversed_logic";
        private const string ConnectedInputNodeNameInnerText = "input_name";
        /// <summary>
        /// Despite the shape prefix, shape_X and shape_Y carry TopLeftX and TopLeftY, not ROI
        /// coordinates.
        /// </summary>
        private const string ShapeXNodeNameInnertext = "shape_X";
        private const string ShapeYNodeNameInnerText = "shape_Y";
        /// <summary>
        /// The get_results and included_params keys appear only in the 3.0 XML layout. The
        /// included_params value is the ParamsList mask written as a decimal number.
        /// </summary>
        private const string GetResultsNodeNameInnerText = "get_results";
        private const string IncludedParamsNodeNameInnerText = "included_params";

        /// <summary>
        /// Maps each ParamsList key to one bit of a 16-bit mask. Its key strings must match the
        /// ParamsList keys exactly, because GetBitMaskFromParamsList indexes this table with every
        /// ParamsList key, and a key missing here throws KeyNotFoundException.
        /// </summary>
        protected Dictionary<string, ushort> BitParamsTable;

        /// <summary>
        /// Holds the size last computed by GetToolDim. Every call to GetToolDim replaces the
        /// initializer, so the starting value has no meaning until the first call.
        /// </summary>
        private int TOOLDIM = 311;
        /// <summary>
        /// Set just before the record size is written or checked. It is 4 for the exact version
        /// strings 1.0 and 1.2, so their size field leaves out its own four bytes. It is 0 for any
        /// other string, so the size covers the whole record.
        /// </summary>
        private int TOOLENDIM = 4;
        /// <summary>
        /// Holds the value last returned by GetToolInputParamsNumber, which resets it on every
        /// call.
        /// </summary>
        private int TOOLINPUTPARAMSNUMBER = 9;

        //---------------------------------------------------------------
        public SVSEdgeTool()
        {
            // Marks the instance as an edge tool. The stream methods separately write and check a
            // code byte taken from ToolType.TOOL_EDGE.
            this.toolType = ToolType.TOOL_EDGE;

            // Bits 0 to 8 are assigned below, nine keys in all. Bits 9 to 15 belong to no key, so
            // GetBitMaskFromParamsList leaves them set and SetParamsListFromBitMask ignores them.
            this.BitParamsTable = new Dictionary<string, ushort>();
            this.BitParamsTable.Add("toolName", 1 << 0);
            this.BitParamsTable.Add("logicResult", 1 << 1);
            this.BitParamsTable.Add("ROI_X", 1 << 2);
            this.BitParamsTable.Add("ROI_Y", 1 << 3);
            this.BitParamsTable.Add("ROI_alpha", 1 << 4);
            this.BitParamsTable.Add("varType", 1 << 5);
            this.BitParamsTable.Add("resX", 1 << 6);
            this.BitParamsTable.Add("resY", 1 << 7);
            // For example, a mask of 0x0101 turns on toolName (bit 0) and peakIndex (bit 8) and
            // turns off the other seven keys.
            this.BitParamsTable.Add("peakIndex", 1 << 8);
        }

        //---------------------------------------------------------------
        public int GetToolDim(string version)
        {
            // Returns the number of bytes the stream record will take for the given version, so
            // GetParamsAsStream can reject a short buffer and write a provisional size. The
            // branches are tried in order: 1.2 and earlier, then exact matches for 2.0, 2.1 and
            // 2.2, then 3.0 and later. A version that matches none of them yields 0.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
            {
                // A tagged value costs one type byte plus its payload: 5 bytes for an Int32 and 9
                // for a double. Worked example with the ASCII name Edge1: 4 + 4 + (5 + 1) + 1 + 1
                // + 29 + 4 × 5 + 9 + 9 = 83 bytes.
                TOOLDIM = 4 +                               // Filter cmd dim
                        4 +                                 // Filter id
                        Encoding.ASCII.GetBytes(ToolName).Length + 1 +  // Filter Name
                        1 +                                 // Filter type
                        1 +                                 // Number of input params
                        5 + 5 + 5 + 5 + 9 +                 // ROI input param data
                        5 +                                 // Edge variation sensitivity
                        5 +                                 // Contrast Treshold
                        5 +                                 // Search Treshold
                        5 +                                 // Noise reject treshold
                        9 +                                 // DistMin input param data
                        9;                                  // DistMax input param data
            }
            else
                if (InspVersion.CompareVersions(version, "2.0") == 0)
            {
                // Version 2.0 adds one adjustable byte in front of each value, which turns 5 into
                // 6 and 9 into 10. The ROI group shares a single adjustable byte, which is the
                // extra + 1 in its line.
                TOOLDIM = 4 +                               // Filter cmd dim
                        4 +                                 // Filter id
                        Encoding.ASCII.GetBytes(ToolName).Length + 1 +  // Filter Name
                        1 +                                 // Filter type
                        1 +                                 // Number of input params
                        5 + 5 + 5 + 5 + 9 + 1 +             // ROI input param data
                        6 +                                 // Edge variation sensitivity
                        6 +                                 // Contrast Treshold
                        6 +                                 // Search Treshold
                        6 +                                 // Noise reject treshold
                        10 +                                // DistMin input param data
                        10;                                 // DistMax input param data
            }
            else
                if (InspVersion.CompareVersions(version, "2.1") == 0)
                {
                   // From 2.1 the name is counted in UTF-8, so each non-ASCII character adds more
                   // than one byte. This version also adds the ROI shape, the direction flag, the
                   // three-byte NotGate group and the two untagged top-left Int32 values.
                   TOOLDIM = 4 +                            // Filter cmd dim
                           4 +                              // Filter id
                           Encoding.UTF8.GetBytes(ToolName).Length + 1 +  // Filter Name
                           1 +                              // Filter type
                           1 +                              // Number of input params
                           5 + 5 + 5 + 5 + 9 + 1 +          // ROI input param data
                           5 +                              // ROI shape
                           2 +                              // Edge Direction
                           3 +                              // NotGate
                           6 +                              // Edge variation sensitivity
                           6 +                              // Contrast Treshold
                           6 +                              // Search Treshold
                           6 +                              // Noise reject treshold
                           10 +                             // DistMin input param data
                           10 +                             // DistMax input param data
                            4 +                             // Edge X
                            4;                           // Edge Y
                }
                else
                    if (InspVersion.CompareVersions(version, "2.2") == 0)
                    {
                        // Same as 2.1, plus one count byte and one byte per entry of inputs for
                        // the connected input positions.
                        TOOLDIM = 4 +                       // Filter cmd dim
                                4 +                         // Filter id
                                Encoding.UTF8.GetBytes(ToolName).Length + 1 + // Filter Name
                                1 +                         // Filter type
                                1 +                         // Number of input params
                                5 + 5 + 5 + 5 + 9 + 1 +     // ROI input param data
                                5 +                         // ROI shape
                                2 +                         // Edge Direction
                                3 +                         // NotGate
                                6 +                         // Edge variation sensitivity
                                6 +                         // Contrast Treshold
                                6 +                         // Search Treshold
                                6 +                         // Noise reject treshold
                                10 +                        // DistMin input param data
                                10 +                        // DistMax input param data
                                 4 +                        // Edge X
                                 4 +                        // Edge Y
                                 1 +                        // Num Inputs
                                 inputs.Count;              // Inputs
                     }
                            else
                                if (InspVersion.CompareVersions(version, "3.0") >= 0)
                                {
                                    // Worked example with the name Edge1 and two inputs: 8 + 6 + 2
                                    // + 1 + 1 + 31 + 5 + 2 + 4 + 4 × 7 + 2 × 11 + 2 × 5 + 4 + 2 ×
                                    // 2 + 4 + 5 = 137 bytes.
                                    TOOLDIM = 4 +           // Filter cmd dim
                                            4 +             // Filter id
                                            Encoding.UTF8.GetBytes(ToolName).Length + 1 + // Filter Name
                                            2 +             // Name Adjustable
                                            1 +             // Filter type
                                            1 +             // Number of input params
                                            2 + 5 + 5 + 5 + 5 + 9 +     // ROI input param data
                                            5 +             // ROI shape
                                            2 +             // Edge Direction
                                            4 +             // NotGate
                                            7 +             // Edge variation sensitivity
                                            7 +             // Contrast Treshold
                                            7 +             // Search Treshold
                                            7 +             // Noise reject treshold
                                            11 +            // DistMin input param data
                                            11 +            // DistMax input param data
                                             5 +            // Edge X
                                             5 +            // Edge Y
                                             4 +            // Num Inputs
                                             inputs.Count * 2 +       // Inputs
                                             4 +            // Get Results
                                             5;             // Included params
                                }
                                else
                                {
                                    // A version outside every branch gives a zero budget. The
                                    // length check in GetParamsAsStream then passes for any
                                    // non-null array.
                                    TOOLDIM = 0;
                                }
            // Every branch assigns TOOLDIM, so the field always holds the result of the latest
            // call.
            return TOOLDIM;
        }

        //---------------------------------------------------------------
        private int GetToolInputParamsNumber(string version)
        {
            // Only the exact string 2.0 gets 11; every other version string gets 9, including 2.1
            // and 3.0. The writer and the reader both call this method, so they agree on the count
            // whenever they are given the same string.
            TOOLINPUTPARAMSNUMBER = 9;
            if (version.Equals("2.0"))
                TOOLINPUTPARAMSNUMBER = 11;
            return TOOLINPUTPARAMSNUMBER;
        }
        //---------------------------------------------------------------
        public bool GetParamsAsStream(ref byte[] stream, ref int offset, string version)
        {
            // Writes one complete record in this order: a size field, the TOOL_EDGE code byte, the
            // name, a parameter count, and the body for the given version. The size field is first
            // written with the GetToolDim budget and then overwritten with the number of bytes
            // actually used.
            int startOffset;

            // Compares the total length of the array with the GetToolDim budget. A null stream, or
            // an array shorter than the budget, throws before any byte is written.
            if ((stream == null) || (stream.Length < GetToolDim(version)))
                throw new SVSToolException("", ToolType); // Out of bounds

            // Kept so the size field can be written again at this position once the length of the
            // body is known.
            startOffset = offset;

            // This is a provisional value. It holds the four bytes in place and is overwritten at
            // the end of the method.
            if (!ByteStreamUtilities.WriteUInt32LI((UInt32)GetToolDim(version), ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // The code byte follows the size field directly. SetParamsFromStream and
            // SetResultFromStream both throw when the byte at this position is not TOOL_EDGE.
            stream[offset++] = Convert.ToByte((int)ToolType.TOOL_EDGE);	   // Type

            if (!ByteStreamUtilities.WriteString(ToolName, ref stream, ref offset, version))
                throw new SVSToolException("", ToolType);

            // Convert.ToByte would throw for a value above 255, which cannot occur with the 9 or
            // 11 that GetToolInputParamsNumber returns.
            byte numInputParams = Convert.ToByte(GetToolInputParamsNumber(version));
            stream[offset++] = numInputParams;                                // Number of input params

            bool retValue = false;
            // Uses the same branch order as GetToolDim. When no branch matches, retValue stays
            // false and the method returns false, leaving the provisional size in the stream and
            // offset just past the count byte.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
            {
                // Each body writer moves offset past the bytes it wrote, so the recorded size
                // below is measured from the real end of the body.
                retValue = WriteToolInputParams_10(ref stream, ref offset);            // Input Params
            }
            else
                if (InspVersion.CompareVersions(version, "2.0") == 0)
                {
                    retValue = WriteToolInputParams_20(ref stream, ref offset);            // Input Params
                }
                else
                    if (InspVersion.CompareVersions(version, "2.1") == 0)
                    {
                        retValue = WriteToolInputParams_21(ref stream, ref offset);            // Input Params
                    }
                    else
                        if (InspVersion.CompareVersions(version, "2.2") == 0)
                        {
                            retValue = WriteToolInputParams_22(ref stream, ref offset);            // Input Params
                        }
                        else
                            if (InspVersion.CompareVersions(version, "3.0") >= 0)
                            {
                                retValue = WriteToolInputParams_30(ref stream, ref offset);            // Input Params
                            }

            if (!retValue)
                return false;

            // These are exact string tests, not CompareVersions calls. Only 1.0 and 1.2 leave the
            // four size bytes out of the recorded length; any other string records the full
            // length, whichever body it took above.
            if(version.Equals("1.0") || version.Equals("1.2"))
            {
                this.TOOLENDIM = 4;
            }
            else
            {
                this.TOOLENDIM = 0;
            }

            // Worked example: if the record runs from offset 100 to offset 183, version 1.2 stores
            // 83 − 4 = 79 and version 2.2 stores 83. SetParamsFromStream does the same subtraction
            // when it checks this field.
            int recordedSize = offset - startOffset - TOOLENDIM; // Exclude count itself
            // The write advances a copy of startOffset, so the caller's offset stays at the end of
            // the record.
            int temp = startOffset;
            if (!ByteStreamUtilities.WriteInt32LI(recordedSize, ref stream, ref temp))
                throw new SVSToolException("", ToolType); // Unable to write requested data
            return true;
        }

        /// <summary>
        /// Writes the 1.0/1.2 body. Every value is preceded by a type tag byte from ParamsTable and
        /// has no adjustable byte. The ROI is always written as a start corner, a size and an angle
        /// derived from DIRECTION, because these versions have no rotated ROI.
        /// </summary>
        private bool WriteToolInputParams_10(ref byte[] stream, ref int offset)
        {
            int X1 = XRoi;
            int Y1 = YRoi;
            int W1 = WRoi;
            int H1 = HRoi;
            double alpha1 = 0;
            int dir = DIRECTION;

            // Turns the direction into a start corner and an angle. Worked example with X 10, Y
            // 20, W 100, H 30: right-to-left writes (110, 50), 100 × 30 and S3_PI; up-to-down
            // writes (110, 50), 30 × 100 and 3 × S3_PI_2. ReadToolInputParams_10 subtracts the
            // same spans to get back (10, 20). A DIRECTION that matches no case writes the plain
            // ROI with angle 0.
            switch (dir)
            {
                case DIR_RIGHT_LEFT:
                    alpha1 = S3_PI;
                    X1 = XRoi + WRoi;
                    Y1 = YRoi + HRoi;
                    break;
                case DIR_DOWN_UP:
                    alpha1 = S3_PI_2;
                    X1 = XRoi;
                    Y1 = YRoi;
                    // Both vertical directions swap width and height, and the readers swap them
                    // back when they map the angle to a direction.
                    W1 = HRoi;    // Inverted
                    H1 = WRoi;    // Inverted
                    break;
                case DIR_UP_DOWN:
                    alpha1 = 3 * S3_PI_2;
                    X1 = XRoi + WRoi;
                    Y1 = YRoi + HRoi;
                    W1 = HRoi;    // Inverted
                    H1 = WRoi;    // inverted
                    break;
                case DIR_LEFT_RIGHT:
                    break;
            }

            // Roi Params
            stream[offset++] = ParamsTable.GetByte("INT");

            // X, Y, W and H are each an INT tag byte followed by a four-byte value, which gives
            // the four 5s in the GetToolDim budget.
            if (!ByteStreamUtilities.WriteInt32LI(X1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");

            if (!ByteStreamUtilities.WriteInt32LI(Y1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");

            if (!ByteStreamUtilities.WriteInt32LI(W1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");

            if (!ByteStreamUtilities.WriteInt32LI(H1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // The angle is the only double in the ROI group, so it takes a DOUBLE tag and an
            // 8-byte payload, the 9 in the budget.
            stream[offset++] = ParamsTable.GetByte("DOUBLE");

            if (!ByteStreamUtilities.WriteDoubleLI(alpha1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Edge Variation
            stream[offset++] = ParamsTable.GetByte("INT");

            // The four detection settings are written as tagged Int32 values in a fixed order:
            // edge variation, absolute threshold, search threshold and bar threshold. Every reader
            // assigns them in that same order.
            if (!ByteStreamUtilities.WriteInt32LI(EDGE_VARIATION, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Threshold Abs.
            stream[offset++] = ParamsTable.GetByte("INT");

            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_ASS, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Threshold Search
            stream[offset++] = ParamsTable.GetByte("INT");

            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_SEARCH, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Threshold bar
            stream[offset++] = ParamsTable.GetByte("INT");

            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_BAR, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Distance Min
            stream[offset++] = ParamsTable.GetByte("DOUBLE");

            // The distances go out as doubles, and the readers round them back to integers with
            // Convert.ToInt32.
            if (!ByteStreamUtilities.WriteDoubleLI(DIST_MIN, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Distance Max
            stream[offset++] = ParamsTable.GetByte("DOUBLE");

            if (!ByteStreamUtilities.WriteDoubleLI(DIST_MAX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // This method has no path that returns false; every write failure surfaces as an
            // SVSToolException instead.
            return true;
        }

        /// <summary>
        /// Writes the 2.0 body. It uses the same geometry and field order as
        /// WriteToolInputParams_10, plus one adjustable byte before the ROI group and one before
        /// each later value.
        /// </summary>
        private bool WriteToolInputParams_20(ref byte[] stream, ref int offset)
        {
            int X1 = XRoi;
            int Y1 = YRoi;
            int W1 = WRoi;
            int H1 = HRoi;
            double alpha1 = 0;
            int dir = DIRECTION;

            switch (dir)
            {
                case DIR_RIGHT_LEFT:
                    alpha1 = S3_PI;
                    X1 = XRoi + WRoi;
                    Y1 = YRoi + HRoi;
                    break;
                case DIR_DOWN_UP:
                    alpha1 = S3_PI_2;
                    X1 = XRoi;
                    Y1 = YRoi;
                    W1 = HRoi;    // Inverted
                    H1 = WRoi;    // Inverted
                    break;
                case DIR_UP_DOWN:
                    alpha1 = 3 * S3_PI_2;
                    X1 = XRoi + WRoi;
                    Y1 = YRoi + HRoi;
                    W1 = HRoi;    // Inverted
                    H1 = WRoi;    // inverted
                    break;
                case DIR_LEFT_RIGHT:
                    break;
            }

            // Roi Params
            stream[offset++] = Convert.ToByte(Roi_Adjustable);
            // The adjustable byte comes before the type tag, so the reader takes the flag and then
            // skips one byte before each value.
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(X1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");

            if (!ByteStreamUtilities.WriteInt32LI(Y1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");

            if (!ByteStreamUtilities.WriteInt32LI(W1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");

            if (!ByteStreamUtilities.WriteInt32LI(H1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("DOUBLE");

            if (!ByteStreamUtilities.WriteDoubleLI(alpha1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Edge Variation
            stream[offset++] = Convert.ToByte(EdgeVariation_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");

            if (!ByteStreamUtilities.WriteInt32LI(EDGE_VARIATION, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Threshold Abs.
            stream[offset++] = Convert.ToByte(ThresholdAss_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");

            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_ASS, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Threshold Search
            stream[offset++] = Convert.ToByte(ThresholdSearch_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");

            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_SEARCH, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Threshold bar
            stream[offset++] = Convert.ToByte(ThresholdBar_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");

            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_BAR, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Distance Min
            stream[offset++] = Convert.ToByte(DistMin_Adjustable);
            stream[offset++] = ParamsTable.GetByte("DOUBLE");

            if (!ByteStreamUtilities.WriteDoubleLI(DIST_MIN, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Distance Max
            stream[offset++] = Convert.ToByte(DistMax_Adjustable);
            stream[offset++] = ParamsTable.GetByte("DOUBLE");

            if (!ByteStreamUtilities.WriteDoubleLI(DIST_MAX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            return true;
        }

        /// <summary>
        /// Writes the 2.1 body. The geometry now comes from _toolRoi's reference rectangle, and the
        /// ROI can be direction-based or freely rotated. UseDirection chooses between writing a
        /// corner plus a direction angle and writing a centre plus the ROI's own Alpha.
        /// </summary>
        private bool WriteToolInputParams_21(ref byte[] stream, ref int offset)
        {
            int X1 = 0,
                Y1 = 0,
                W1 = 0,
                H1 = 0;
            double alpha1 = 0;

            // In direction mode the corner and angle follow the same rule as in the older writers.
            // A DIRECTION that matches no case leaves all four integers and the angle at 0.
            if (UseDirection)
            {
                int dir = DIRECTION;
                switch (dir)
                {
                    case DIR_LEFT:
                        // Left keeps the reference corner and size unchanged, with angle 0.
                        X1 = _toolRoi.RifLocation.X;
                        Y1 = _toolRoi.RifLocation.Y;
                        W1 = _toolRoi.RifSize.Width;
                        H1 = _toolRoi.RifSize.Height;
                        break;
                    case DIR_RIGHT:
                        alpha1 = S3_PI;   // Non utilizzato in questo caso
                        // Right starts at the opposite corner, X plus width and Y plus height. For
                        // example, a corner of (10, 20) with size 100 × 30 becomes (110, 50).
                        X1 = _toolRoi.RifLocation.X + _toolRoi.RifSize.Width;
                        Y1 = _toolRoi.RifLocation.Y + _toolRoi.RifSize.Height;
                        W1 = _toolRoi.RifSize.Width;
                        H1 = _toolRoi.RifSize.Height;
                        break;
                    case DIR_UP:
                        alpha1 = S3_PI_2;
                        X1 = _toolRoi.RifLocation.X;
                        Y1 = _toolRoi.RifLocation.Y;
                        W1 = _toolRoi.RifSize.Height;    // Inverted
                        H1 = _toolRoi.RifSize.Width;    // Inverted
                        break;
                    case DIR_DOWN:
                        alpha1 = 3 * S3_PI_2;
                        X1 = _toolRoi.RifLocation.X + _toolRoi.RifSize.Width;
                        Y1 = _toolRoi.RifLocation.Y + _toolRoi.RifSize.Height;
                        W1 = _toolRoi.RifSize.Height;    // Inverted
                        H1 = _toolRoi.RifSize.Width;    // inverted
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // For a rotated ROI the centre and Alpha are written unchanged, so the reader can
                // restore them without any angle mapping.
                X1 = _toolRoi.RifCenterLocation.X;
                Y1 = _toolRoi.RifCenterLocation.Y;
                W1 = _toolRoi.RifSize.Width;
                H1 = _toolRoi.RifSize.Height;
                alpha1 = _toolRoi.Alpha;
            }


            // Roi Params
            stream[offset++] = Convert.ToByte(Roi_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(X1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");

            if (!ByteStreamUtilities.WriteInt32LI(Y1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");

            if (!ByteStreamUtilities.WriteInt32LI(W1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");

            if (!ByteStreamUtilities.WriteInt32LI(H1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("DOUBLE");

            if (!ByteStreamUtilities.WriteDoubleLI(alpha1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // The ROI shape follows the angle as a tagged Int32, and the readers consume it at
            // this same position.
            stream[offset++] = ParamsTable.GetByte("INT");

            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Edge Direction
            stream[offset++] = ParamsTable.GetByte("UCHAR");

            // The reader takes the ROI numbers first and only then this flag, which decides
            // whether those numbers are a corner plus a direction or a centre plus a rotation.
            stream[offset++] = Convert.ToByte(UseDirection);

            // NotGate
            stream[offset++] = Convert.ToByte(NotGate_Adjustable);
            stream[offset++] = ParamsTable.GetByte("UCHAR");

            stream[offset++] = Convert.ToByte(NotGate);

            // Edge Variation
            stream[offset++] = Convert.ToByte(EdgeVariation_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(EDGE_VARIATION, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Threshold Abs.
            stream[offset++] = Convert.ToByte(ThresholdAss_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");

            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_ASS, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Threshold Search
            stream[offset++] = Convert.ToByte(ThresholdSearch_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");

            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_SEARCH, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Threshold bar
            stream[offset++] = Convert.ToByte(ThresholdBar_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");

            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_BAR, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Distance Min
            stream[offset++] = Convert.ToByte(DistMin_Adjustable);
            stream[offset++] = ParamsTable.GetByte("DOUBLE");

            if (!ByteStreamUtilities.WriteDoubleLI(DIST_MIN, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Distance Max
            stream[offset++] = Convert.ToByte(DistMax_Adjustable);
            stream[offset++] = ParamsTable.GetByte("DOUBLE");

            if (!ByteStreamUtilities.WriteDoubleLI(DIST_MAX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);


            // The top-left position is written with no tag and no adjustable byte, and the cast to
            // int truncates it, so 12.7 is stored as 12.
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);


            return true;
        }

        /// <summary>
        /// Writes the 2.2 body. It matches WriteToolInputParams_21 up to the distances, then adds
        /// the connected inputs, then writes the top-left position.
        /// </summary>
        private bool WriteToolInputParams_22(ref byte[] stream, ref int offset)
        {
            int X1 = 0,
                Y1 = 0,
                W1 = 0,
                H1 = 0;
            double alpha1 = 0;

            if (UseDirection)
            {
                int dir = DIRECTION;
                switch (dir)
                {
                    case DIR_LEFT:
                        X1 = _toolRoi.RifLocation.X;
                        Y1 = _toolRoi.RifLocation.Y;
                        W1 = _toolRoi.RifSize.Width;
                        H1 = _toolRoi.RifSize.Height;
                        break;
                    case DIR_RIGHT:
                        alpha1 = S3_PI;   // Non utilizzato in questo caso
                        X1 = _toolRoi.RifLocation.X + _toolRoi.RifSize.Width;
                        Y1 = _toolRoi.RifLocation.Y + _toolRoi.RifSize.Height;
                        W1 = _toolRoi.RifSize.Width;
                        H1 = _toolRoi.RifSize.Height;
                        break;
                    case DIR_UP:
                        alpha1 = S3_PI_2;
                        X1 = _toolRoi.RifLocation.X;
                        Y1 = _toolRoi.RifLocation.Y;
                        W1 = _toolRoi.RifSize.Height;    // Inverted
                        H1 = _toolRoi.RifSize.Width;    // Inverted
                        break;
                    case DIR_DOWN:
                        alpha1 = 3 * S3_PI_2;
                        X1 = _toolRoi.RifLocation.X + _toolRoi.RifSize.Width;
                        Y1 = _toolRoi.RifLocation.Y + _toolRoi.RifSize.Height;
                        W1 = _toolRoi.RifSize.Height;    // Inverted
                        H1 = _toolRoi.RifSize.Width;    // inverted
                        break;
                    default:
                        break;
                }
            }
            else
            {
                X1 = _toolRoi.RifCenterLocation.X;
                Y1 = _toolRoi.RifCenterLocation.Y;
                W1 = _toolRoi.RifSize.Width;
                H1 = _toolRoi.RifSize.Height;
                alpha1 = _toolRoi.Alpha;
            }


            // Roi Params
            stream[offset++] = Convert.ToByte(Roi_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(X1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");

            if (!ByteStreamUtilities.WriteInt32LI(Y1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");

            if (!ByteStreamUtilities.WriteInt32LI(W1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");

            if (!ByteStreamUtilities.WriteInt32LI(H1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("DOUBLE");

            if (!ByteStreamUtilities.WriteDoubleLI(alpha1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");

            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Edge Direction
            stream[offset++] = ParamsTable.GetByte("UCHAR");

            stream[offset++] = Convert.ToByte(UseDirection);

            // NotGate
            stream[offset++] = Convert.ToByte(NotGate_Adjustable);
            stream[offset++] = ParamsTable.GetByte("UCHAR");

            stream[offset++] = Convert.ToByte(NotGate);

            // Edge Variation
            stream[offset++] = Convert.ToByte(EdgeVariation_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(EDGE_VARIATION, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Threshold Abs.
            stream[offset++] = Convert.ToByte(ThresholdAss_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");

            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_ASS, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Threshold Search
            stream[offset++] = Convert.ToByte(ThresholdSearch_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");

            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_SEARCH, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Threshold bar
            stream[offset++] = Convert.ToByte(ThresholdBar_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");

            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_BAR, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Distance Min
            stream[offset++] = Convert.ToByte(DistMin_Adjustable);
            stream[offset++] = ParamsTable.GetByte("DOUBLE");

            if (!ByteStreamUtilities.WriteDoubleLI(DIST_MIN, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Distance Max
            stream[offset++] = Convert.ToByte(DistMax_Adjustable);
            stream[offset++] = ParamsTable.GetByte("DOUBLE");

            if (!ByteStreamUtilities.WriteDoubleLI(DIST_MAX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // INPUTS
            stream[offset++] = Convert.ToByte(CountAllowedInputs());

            int position;
            // Inputs missing from allowedInputs are skipped. The bytes follow the order of inputs,
            // but their values point into allowedInputs: inputs [B, A] with allowedInputs [A, B,
            // C] writes 1 and then 0.
            foreach (LogicalTool l in inputs)
            {
                if (allowedInputs.Contains(l))
                {
                    position = allowedInputs.IndexOf(l);
                    stream[offset++] = Convert.ToByte(position);
                }
            }

            // In 2.2 the top-left values come after the input bytes, so the reader has to consume
            // those bytes first.
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);


            return true;
        }

        /// <summary>
        /// Writes the 3.0 body with the typed BSWrite overloads. The C# type of each argument picks
        /// the overload, which is why several values are cast, and the 3.0 reader must read each
        /// field with a variable of the same type.
        /// </summary>
        private bool WriteToolInputParams_30(ref byte[] stream, ref int offset)
        {
            if( stream == null ) throw new SVSToolException("", ToolType);

            int X1 = 0,
                Y1 = 0,
                W1 = 0,
                H1 = 0;
            double alpha1 = 0;
            
            // Uses the same corner-and-angle rule as WriteToolInputParams_21.
            if (UseDirection)
            {
                switch (DIRECTION)
                {
                    case DIR_LEFT:
                        X1 = _toolRoi.RifLocation.X;
                        Y1 = _toolRoi.RifLocation.Y;
                        W1 = _toolRoi.RifSize.Width;
                        H1 = _toolRoi.RifSize.Height;
                        break;
                    case DIR_RIGHT:
                        alpha1 = S3_PI;   // Non utilizzato in questo caso
                        X1 = _toolRoi.RifLocation.X + _toolRoi.RifSize.Width;
                        Y1 = _toolRoi.RifLocation.Y + _toolRoi.RifSize.Height;
                        W1 = _toolRoi.RifSize.Width;
                        H1 = _toolRoi.RifSize.Height;
                        break;
                    case DIR_UP:
                        alpha1 = S3_PI_2;
                        X1 = _toolRoi.RifLocation.X;
                        Y1 = _toolRoi.RifLocation.Y;
                        W1 = _toolRoi.RifSize.Height;    // Inverted
                        H1 = _toolRoi.RifSize.Width;    // Inverted
                        break;
                    case DIR_DOWN:
                        alpha1 = 3 * S3_PI_2;
                        X1 = _toolRoi.RifLocation.X + _toolRoi.RifSize.Width;
                        Y1 = _toolRoi.RifLocation.Y + _toolRoi.RifSize.Height;
                        W1 = _toolRoi.RifSize.Height;    // Inverted
                        H1 = _toolRoi.RifSize.Width;    // inverted
                        break;
                    default:
                        break;
                }
            }
            else
            {
                X1 = _toolRoi.RifCenterLocation.X;
                Y1 = _toolRoi.RifCenterLocation.Y;
                W1 = _toolRoi.RifSize.Width;
                H1 = _toolRoi.RifSize.Height;
                alpha1 = _toolRoi.Alpha;
            }


            // Name Param
            if (!ByteStreamUtilities.BSWrite(Name_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Roi Params
            if (!ByteStreamUtilities.BSWrite(Roi_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // The reader calls BSRead with int variables in exactly this order. Swapping any two
            // of these writes would silently swap X, Y, W or H on load.
            if (!ByteStreamUtilities.BSWrite(X1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.BSWrite(Y1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.BSWrite(W1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.BSWrite(H1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.BSWrite(alpha1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // The shape type is written as an int here, and the 3.0 reader reads an int at the
            // same position.
            if (!ByteStreamUtilities.BSWrite(_toolRoi.Type, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Edge Direction
            if (!ByteStreamUtilities.BSWrite(Convert.ToByte(UseDirection), ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // NotGate
            if (!ByteStreamUtilities.BSWrite(NotGate_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // NotGate is converted to a byte so the byte overload is used. The reader reads a byte
            // and converts it back with Convert.ToBoolean, where any non-zero value means true.
            if (!ByteStreamUtilities.BSWrite(Convert.ToByte(NotGate), ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Edge Variation
            if (!ByteStreamUtilities.BSWrite(EdgeVariation_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Each detection setting is preceded by its own adjustable flag, in the order edge
            // variation, absolute threshold, search threshold, bar threshold.
            if (!ByteStreamUtilities.BSWrite(EDGE_VARIATION, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Threshold Abs.
            if (!ByteStreamUtilities.BSWrite(ThresholdAss_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.BSWrite(THRESHOLD_ASS, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Threshold Search
            if (!ByteStreamUtilities.BSWrite(ThresholdSearch_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.BSWrite(THRESHOLD_SEARCH, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Threshold bar
            if (!ByteStreamUtilities.BSWrite(ThresholdBar_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.BSWrite(THRESHOLD_BAR, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Distance Min
            if (!ByteStreamUtilities.BSWrite(DistMin_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // The explicit cast selects the double overload, which matches the reader's double
            // variable; the reader then rounds the value back with Convert.ToInt32.
            if (!ByteStreamUtilities.BSWrite((double)DIST_MIN, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Distance Max
            if (!ByteStreamUtilities.BSWrite(DistMax_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.BSWrite((double)DIST_MAX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Connected Inputs
            if (!ByteStreamUtilities.BSWrite(Input_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // The byte casts select the byte overload, to match the reader's byte reads of the
            // count and of each position.
            if (!ByteStreamUtilities.BSWrite((byte)CountAllowedInputs(), ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            foreach (LogicalTool l in inputs)
            {
                // Only inputs present in allowedInputs produce a byte, and each byte holds that
                // input's index in allowedInputs.
                if (allowedInputs.Contains(l))
                    if (!ByteStreamUtilities.BSWrite((byte)allowedInputs.IndexOf(l), ref stream, ref offset))
                        throw new SVSToolException("", ToolType);
            }

            // Top-left position
            if (!ByteStreamUtilities.BSWrite((int)TopLeftX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // TopLeftX and TopLeftY are truncated to int, so a fractional position does not
            // survive a stream round trip.
            if (!ByteStreamUtilities.BSWrite((int)TopLeftY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);


            // GetResults
            if (!ByteStreamUtilities.BSWrite(GetResult_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // The 3.0 reader reads this value straight into the getResults field, not through the
            // GetResults property.
            if (!ByteStreamUtilities.BSWrite(GetResults, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // IncludedParams
            if (!ByteStreamUtilities.BSWrite(IncludedParams_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // The mask starts from 0xFFFF, so bits with no key in BitParamsTable are written as
            // set. The reader turns the mask back into ParamsList flags with
            // SetParamsListFromBitMask.
            if (!ByteStreamUtilities.BSWrite(GetBitMaskFromParamsList(), ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            return true;
        }

        //---------------------------------------------------------------
        public bool SetParamsFromStream(ref byte[] stream, ref int offset, string version)
        {
            // Parses a record in the layout GetParamsAsStream writes for the same version: size
            // field, TOOL_EDGE code, name, parameter count, body. It ends by checking that the
            // bytes consumed match the size field.
            if (stream == null)
            {
                throw new SVSToolException("", ToolType);
            }
            int startOffset = offset;
            int parsedSize = 0;
            // The declared size is used only at the end, after the whole body has been parsed.
            if (!ByteStreamUtilities.ReadInt32LI(out parsedSize, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            // A wrong code byte throws here, before the name is read, so records of other tool
            // types are rejected early.
            if (Convert.ToInt32(stream[offset++]) != ((int)ToolType.TOOL_EDGE))
            {
                throw new SVSToolException("", ToolType);
            }
            string sfName = "";
            if (!ByteStreamUtilities.ReadString(out sfName, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            // The name is applied right away, before the rest of the record is checked, so a later
            // exception leaves the new name on the tool.
            ToolName = sfName;

            // A parameter count that differs from GetToolInputParamsNumber is only logged. Parsing
            // carries on with the layout chosen by version.
            if (Convert.ToInt32(stream[offset++]) != GetToolInputParamsNumber(version))  // Num of params
                LogUtilities.PrintLogMessage("Error reading tool params number: " + ToolType);

            bool retValue = false;
            // Uses the same branch order as the writers. An unmatched version leaves retValue
            // false, and the method returns false with offset just past the count byte.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
            {
                retValue = ReadToolInputParams_10(ref stream, ref offset);   // Input Params
            }
            else
                if (InspVersion.CompareVersions(version, "2.0") == 0)
            {
                retValue = ReadToolInputParams_20(ref stream, ref offset);            // Input Params
            }
            else
                if (InspVersion.CompareVersions(version, "2.1") == 0)
            {
                retValue = ReadToolInputParams_21(ref stream, ref offset);            // Input Params
            }
                else
                    if (InspVersion.CompareVersions(version, "2.2") == 0)
            {
                retValue = ReadToolInputParams_22(ref stream, ref offset);            // Input Params
            }
            else
                if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                retValue = ReadToolInputParams_30(ref stream, ref offset);            // Input Params
            }

            if (!retValue)
                return false;

            if(version.Equals("1.0") || version.Equals("1.2"))
            {
                this.TOOLENDIM = 4;
            }
            else
            {
                this.TOOLENDIM = 0;
            }
            // Example: a 2.2 record from offset 0 to 137 must declare 137, and an 83-byte 1.2
            // record must declare 79. Any mismatch throws, but the body reader has already updated
            // the tool's fields by then.
            if ((offset - startOffset - TOOLENDIM) != parsedSize)
                throw new SVSToolException("", ToolType);

            return true;
        }

        /// <summary>
        /// Reads the 1.0/1.2 body. Each type tag byte is skipped by advancing offset without
        /// looking at it, so the reader depends entirely on the fields coming in writer order.
        /// </summary>
        private bool ReadToolInputParams_10(ref byte[] stream, ref int offset)
        {
            int X1;
            int Y1;
            int W1;
            int H1;
            double alpha1;
            // Skips the INT tag that WriteToolInputParams_10 put before X.
            offset = offset + 1;
            if (!ByteStreamUtilities.ReadInt32LI(out X1, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            offset = offset + 1;
            if (!ByteStreamUtilities.ReadInt32LI(out Y1, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            offset = offset + 1;
            if (!ByteStreamUtilities.ReadInt32LI(out W1, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            offset = offset + 1;
            if (!ByteStreamUtilities.ReadInt32LI(out H1, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            offset = offset + 1;
            if (!ByteStreamUtilities.ReadDoubleLI(out alpha1, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }

            // These versions have no rotated ROI, so the tool is put into direction mode. The
            // factory receives the negation of UseDirection, which asks for the direction-type
            // ROI.
            UseDirection = true;


            ROI roi = SVSToolFactory.CreateToolRoi(this.ToolType, !UseDirection);
            if (roi == null)
                throw new SVSToolException("", ToolType);

            int X = 0;
            int Y = 0;
            int W = 0;
            int H = 0;
            // The stored angle is multiplied by 180 / S3_PI and rounded, so an angle written as
            // S3_PI becomes 180 and selects right-to-left. Any rounded value other than 0, 90, 180
            // or 270 falls back to left-to-right, with the values taken as they are.
            int alpha = Convert.ToInt32(alpha1 * 180.0 / S3_PI);
            int dir = 0;

            switch (alpha)
            {
                case 0:
                    dir = DIR_LEFT_RIGHT;
                    X = X1;
                    Y = Y1;
                    W = W1;
                    H = H1;
                    break;
                case 180:
                    dir = DIR_RIGHT_LEFT;
                    // Undoes the writer's corner shift: with (110, 50) and 100 × 30, the ROI
                    // corner comes out as (10, 20).
                    X = X1 - W1;
                    Y = Y1 - H1;
                    W = W1;
                    H = H1;
                    break;
                case 90:
                    dir = DIR_DOWN_UP;
                    X = X1;
                    Y = Y1;
                    W = H1;
                    H = W1;
                    break;
                case 270:
                    dir = DIR_UP_DOWN;
                    // The writer swapped the spans here, so the X shift subtracts the written
                    // height and the Y shift the written width, and only then are the two swapped
                    // back.
                    X = X1 - H1;
                    Y = Y1 - W1;
                    W = H1;
                    H = W1;
                    break;
                default:
                    dir = DIR_LEFT_RIGHT;
                    X = X1;
                    Y = Y1;
                    W = W1;
                    H = H1;
                    break;

            }

            // This reader sets CurrentLocation and CurrentSize, whereas the 2.1 and later readers
            // set RifLocation and RifSize.
            roi.CurrentLocation = new Point(X, Y);
            roi.CurrentSize = new Size(W, H);

            // ToolRoi and DIRECTION are both set here, before the distances are read, and the
            // clamp at the end of the method reads _toolRoi.RifSize and DIRECTION.
            ToolRoi = roi; // link to tool

            DIRECTION = dir;

            // The remaining values follow in writer order, each behind a skipped tag byte.
            offset = offset + 1;
            int edge = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out edge, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            EDGE_VARIATION = edge;
            offset = offset + 1;
            int thAss = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out thAss, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            THRESHOLD_ASS = thAss;
            offset = offset + 1;
            int thSearch = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out thSearch, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            THRESHOLD_SEARCH = thSearch;
            offset = offset + 1;
            int thBar = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out thBar, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            THRESHOLD_BAR = thBar;
            offset = offset + 1;
            double distMin = 0;
            if (!ByteStreamUtilities.ReadDoubleLI(out distMin, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            // Convert.ToInt32 rounds to the nearest integer with ties to even, so 12.5 becomes 12
            // and 13.5 becomes 14.
            DIST_MIN = Convert.ToInt32(distMin);
            offset = offset + 1;
            double distMax = 0;
            if (!ByteStreamUtilities.ReadDoubleLI(out distMax, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            DIST_MAX = Convert.ToInt32(distMax);

            // Limits both distances to the ROI span along the search axis: the width for left and
            // right, the height for up and down. With a 100-pixel-wide left-to-right ROI, a stored
            // DIST_MAX of 150 becomes 100. If DIRECTION matches none of these cases, MAX_DIST_MAX
            // keeps its previous value.
            switch (DIRECTION)
            {
                case DIR_LEFT:
                case DIR_RIGHT:
                    this.MAX_DIST_MAX = this._toolRoi.RifSize.Width;
                    break;
                case DIR_UP:
                case DIR_DOWN:
                    this.MAX_DIST_MAX = this._toolRoi.RifSize.Height;
                    break;
            }

            if (DIST_MIN > MAX_DIST_MAX)
            {
                DIST_MIN = MAX_DIST_MAX;
            }
            if (DIST_MAX > MAX_DIST_MAX)
            {
                DIST_MAX = MAX_DIST_MAX;
            }
            return true;
        }

        /// <summary>
        /// Reads the 2.0 body. This is the 1.0 layout with an adjustable byte read before the ROI
        /// group and before each later value; the tag byte after each adjustable byte is skipped.
        /// </summary>
        private bool ReadToolInputParams_20(ref byte[] stream, ref int offset)
        {
            // Convert.ToBoolean on a byte gives true for any non-zero value.
            Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

            int X1 = 0;
            offset = offset + 1;
            if (!ByteStreamUtilities.ReadInt32LI(out X1, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            int Y1 = 0;
            offset = offset + 1;
            if (!ByteStreamUtilities.ReadInt32LI(out Y1, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            int W1 = 0;
            offset = offset + 1;
            if (!ByteStreamUtilities.ReadInt32LI(out W1, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            int H1 = 0;
            offset = offset + 1;
            if (!ByteStreamUtilities.ReadInt32LI(out H1, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            double alpha1 = 0;
            offset = offset + 1;
            if (!ByteStreamUtilities.ReadDoubleLI(out alpha1, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }

            // Version 2.0 still has no rotated ROI, so direction mode is forced as in the 1.0
            // reader.
            UseDirection = true;

            ROI roi = SVSToolFactory.CreateToolRoi(ToolType, !UseDirection);
            if (roi == null)
                throw new SVSToolException("", ToolType);

            int X = 0;
            int Y = 0;
            int W = 0;
            int H = 0;
            int alpha = Convert.ToInt32(alpha1 * 180.0 / S3_PI);
            int dir = 0;

            switch (alpha)
            {
                case 0:
                    dir = DIR_LEFT_RIGHT;
                    X = X1;
                    Y = Y1;
                    W = W1;
                    H = H1;
                    break;
                case 180:
                    dir = DIR_RIGHT_LEFT;
                    X = X1 - W1;
                    Y = Y1 - H1;
                    W = W1;
                    H = H1;
                    break;
                case 90:
                    dir = DIR_DOWN_UP;
                    X = X1;
                    Y = Y1;
                    W = H1;
                    H = W1;
                    break;
                case 270:
                    dir = DIR_UP_DOWN;
                    X = X1 - H1;
                    Y = Y1 - W1;
                    W = H1;
                    H = W1;
                    break;
                default:
                    dir = DIR_LEFT_RIGHT;
                    X = X1;
                    Y = Y1;
                    W = W1;
                    H = H1;
                    break;
            }

            roi.CurrentLocation = new Point(X, Y);
            roi.CurrentSize = new Size(W, H);

            ToolRoi = roi; // link to tool

            DIRECTION = dir;

            // Reads in the order WriteToolInputParams_20 writes: the adjustable byte, then a
            // skipped tag, then the value.
            EdgeVariation_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset = offset + 1;
            int edge = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out edge, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            EDGE_VARIATION = edge;

            ThresholdAss_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset = offset + 1;
            int thAss = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out thAss, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            THRESHOLD_ASS = thAss;

            ThresholdSearch_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset = offset + 1;
            int thSearch = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out thSearch, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            THRESHOLD_SEARCH = thSearch;

            ThresholdBar_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset = offset + 1;
            int thBar = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out thBar, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            THRESHOLD_BAR = thBar;

            DistMin_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset = offset + 1;
            double distMin = 0;
            if (!ByteStreamUtilities.ReadDoubleLI(out distMin, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            DIST_MIN = Convert.ToInt32(distMin);

            DistMax_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset = offset + 1;
            double distMax = 0;
            if (!ByteStreamUtilities.ReadDoubleLI(out distMax, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            DIST_MAX = Convert.ToInt32(distMax);

            switch (DIRECTION)
            {
                case DIR_LEFT:
                case DIR_RIGHT:
                    this.MAX_DIST_MAX = this._toolRoi.RifSize.Width;
                    break;
                case DIR_UP:
                case DIR_DOWN:
                    this.MAX_DIST_MAX = this._toolRoi.RifSize.Height;
                    break;
            }

            if (DIST_MIN > MAX_DIST_MAX)
            {
                DIST_MIN = MAX_DIST_MAX;
            }
            if (DIST_MAX > MAX_DIST_MAX)
            {
                DIST_MAX = MAX_DIST_MAX;
            }

            return true;
        }

        /// <summary>
        /// Loads from a stream the parameters of this tool.
        /// Version > 2.1
        /// </summary>
        /// <param name="stream">Pointer to the stream where to read parameters from.</param>
        /// <param name="offset">Number of Bytes to skip at the beginning of the stream.</param>
        private bool ReadToolInputParams_21(ref byte[] stream, ref int offset)
        {
            // The ROI group starts with one adjustable byte. Each of the five values after it has
            // a tag byte that is skipped.
            Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

            int X1 = 0;
            offset = offset + 1;
            if (!ByteStreamUtilities.ReadInt32LI(out X1, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            int Y1 = 0;
            offset = offset + 1;
            if (!ByteStreamUtilities.ReadInt32LI(out Y1, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            int W1 = 0;
            offset = offset + 1;
            if (!ByteStreamUtilities.ReadInt32LI(out W1, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            int H1 = 0;
            offset = offset + 1;
            if (!ByteStreamUtilities.ReadInt32LI(out H1, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            double alpha1 = 0;
            offset = offset + 1;
            if (!ByteStreamUtilities.ReadDoubleLI(out alpha1, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            int shape = 0;
            offset = offset + 1;
            if (!ByteStreamUtilities.ReadInt32LI(out shape, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }

            // Edge Direction
            offset = offset + 1;
            // The direction flag comes after the shape. Only once it is known are the ROI values
            // read above interpreted.
            UseDirection = Convert.ToBoolean(stream[offset++]);

            // The factory receives true for a rotated ROI and false for a direction ROI.
            ROI roi = SVSToolFactory.CreateToolRoi(ToolType, !UseDirection);
            if (roi == null)
                throw new SVSToolException("", ToolType);

            // In direction mode the angle picks DIRECTION and the corner is reverted as in the 1.0
            // reader, but the result goes into RifLocation and RifSize. Otherwise the values are a
            // centre, a size and an angle, and they are stored unchanged.
            if (UseDirection)
            {
                int X = 0;
                int Y = 0;
                int W = 0;
                int H = 0;
                int alpha = Convert.ToInt32(alpha1 * 180.0 / S3_PI);
                int dir = 0;

                switch (alpha)
                {
                    case 0:
                        dir = DIR_LEFT_RIGHT;
                        X = X1;
                        Y = Y1;
                        W = W1;
                        H = H1;
                        break;
                    case 180:
                        dir = DIR_RIGHT_LEFT;
                        X = X1 - W1;
                        Y = Y1 - H1;
                        W = W1;
                        H = H1;
                        break;
                    case 90:
                        dir = DIR_DOWN_UP;
                        X = X1;
                        Y = Y1;
                        W = H1;
                        H = W1;
                        break;
                    case 270:
                        dir = DIR_UP_DOWN;
                        X = X1 - H1;
                        Y = Y1 - W1;
                        W = H1;
                        H = W1;
                        break;
                    default:
                        dir = DIR_LEFT_RIGHT;
                        X = X1;
                        Y = Y1;
                        W = W1;
                        H = H1;
                        break;
                }

                roi.RifSize = new Size(W, H);
                roi.RifLocation = new Point(X, Y);
                DIRECTION = dir;
            }
            else
            {
                // For a rotated ROI, X1 and Y1 are taken as the centre, and the angle goes on the
                // ROI as read.
                roi.RifSize = new Size(W1, H1);
                roi.RifCenterLocation = new Point(X1, Y1);
                roi.Alpha = alpha1;
            }

            ToolRoi = roi; // link to tool

            // NotGate
            NotGate_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset = offset + 1;
            // NotGate spans three bytes: the adjustable flag, a skipped UCHAR tag, and the value.
            NotGate = Convert.ToBoolean(stream[offset++]);

            EdgeVariation_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset = offset + 1;
            int edge = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out edge, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            EDGE_VARIATION = edge;

            ThresholdAss_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset = offset + 1;
            int thAss = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out thAss, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            THRESHOLD_ASS = thAss;

            ThresholdSearch_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset = offset + 1;
            int thSearch = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out thSearch, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            THRESHOLD_SEARCH = thSearch;

            ThresholdBar_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset = offset + 1;
            int thBar = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out thBar, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            THRESHOLD_BAR = thBar;

            DistMin_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset = offset + 1;
            double distMin = 0;
            if (!ByteStreamUtilities.ReadDoubleLI(out distMin, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            DIST_MIN = Convert.ToInt32(distMin);

            DistMax_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset = offset + 1;
            double distMax = 0;
            if (!ByteStreamUtilities.ReadDoubleLI(out distMax, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            DIST_MAX = Convert.ToInt32(distMax);

            switch (DIRECTION)
            {
                case DIR_LEFT:
                case DIR_RIGHT:
                    this.MAX_DIST_MAX = this._toolRoi.RifSize.Width;
                    break;
                case DIR_UP:
                case DIR_DOWN:
                    this.MAX_DIST_MAX = this._toolRoi.RifSize.Height;
                    break;
            }

            if (DIST_MIN > MAX_DIST_MAX)
            {
                DIST_MIN = MAX_DIST_MAX;
            }
            if (DIST_MAX > MAX_DIST_MAX)
            {
                DIST_MAX = MAX_DIST_MAX;
            }

            // The two top-left values follow the distances directly, with no tag to skip, matching
            // the untagged Int32 writes in the 2.1 writer.
            int topLeftX = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out topLeftX, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            TopLeftX = (double)topLeftX;

            int topLeftY = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out topLeftY, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            TopLeftY = (double)topLeftY;

            return true;
        }

        /// <summary>
        /// Reads the 2.2 body. It matches the 2.1 reader through the distances, then reads the
        /// connected input positions, then the top-left position.
        /// </summary>
        private bool ReadToolInputParams_22(ref byte[] stream, ref int offset)
        {
            Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

            int X1 = 0;
            offset = offset + 1;
            if (!ByteStreamUtilities.ReadInt32LI(out X1, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            int Y1 = 0;
            offset = offset + 1;
            if (!ByteStreamUtilities.ReadInt32LI(out Y1, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            int W1 = 0;
            offset = offset + 1;
            if (!ByteStreamUtilities.ReadInt32LI(out W1, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            int H1 = 0;
            offset = offset + 1;
            if (!ByteStreamUtilities.ReadInt32LI(out H1, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            double alpha1 = 0;
            offset = offset + 1;
            if (!ByteStreamUtilities.ReadDoubleLI(out alpha1, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            int shape = 0;
            offset = offset + 1;
            if (!ByteStreamUtilities.ReadInt32LI(out shape, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }

            // Edge Direction
            offset = offset + 1;
            UseDirection = Convert.ToBoolean(stream[offset++]);

            ROI roi = SVSToolFactory.CreateToolRoi(ToolType, !UseDirection);
            if (roi == null)
                throw new SVSToolException("", ToolType);

            if (UseDirection)
            {
                int X = 0;
                int Y = 0;
                int W = 0;
                int H = 0;
                int alpha = Convert.ToInt32(alpha1 * 180.0 / S3_PI);
                int dir = 0;

                switch (alpha)
                {
                    case 0:
                        dir = DIR_LEFT_RIGHT;
                        X = X1;
                        Y = Y1;
                        W = W1;
                        H = H1;
                        break;
                    case 180:
                        dir = DIR_RIGHT_LEFT;
                        X = X1 - W1;
                        Y = Y1 - H1;
                        W = W1;
                        H = H1;
                        break;
                    case 90:
                        dir = DIR_DOWN_UP;
                        X = X1;
                        Y = Y1;
                        W = H1;
                        H = W1;
                        break;
                    case 270:
                        dir = DIR_UP_DOWN;
                        X = X1 - H1;
                        Y = Y1 - W1;
                        W = H1;
                        H = W1;
                        break;
                    default:
                        dir = DIR_LEFT_RIGHT;
                        X = X1;
                        Y = Y1;
                        W = W1;
                        H = H1;
                        break;
                }

                roi.RifSize = new Size(W, H);
                roi.RifLocation = new Point(X, Y);
                DIRECTION = dir;
            }
            else
            {
                roi.RifSize = new Size(W1, H1);
                roi.RifCenterLocation = new Point(X1, Y1);
                roi.Alpha = alpha1;
            }

            ToolRoi = roi; // link to tool

            // NotGate
            NotGate_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset = offset + 1;
            NotGate = Convert.ToBoolean(stream[offset++]);

            EdgeVariation_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset = offset + 1;
            int edge = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out edge, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            EDGE_VARIATION = edge;

            ThresholdAss_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset = offset + 1;
            int thAss = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out thAss, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            THRESHOLD_ASS = thAss;

            ThresholdSearch_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset = offset + 1;
            int thSearch = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out thSearch, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            THRESHOLD_SEARCH = thSearch;

            ThresholdBar_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset = offset + 1;
            int thBar = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out thBar, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            THRESHOLD_BAR = thBar;

            DistMin_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset = offset + 1;
            double distMin = 0;
            if (!ByteStreamUtilities.ReadDoubleLI(out distMin, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            DIST_MIN = Convert.ToInt32(distMin);

            DistMax_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset = offset + 1;
            double distMax = 0;
            if (!ByteStreamUtilities.ReadDoubleLI(out distMax, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            DIST_MAX = Convert.ToInt32(distMax);

            switch (DIRECTION)
            {
                case DIR_LEFT:
                case DIR_RIGHT:
                    this.MAX_DIST_MAX = this._toolRoi.RifSize.Width;
                    break;
                case DIR_UP:
                case DIR_DOWN:
                    this.MAX_DIST_MAX = this._toolRoi.RifSize.Height;
                    break;
            }

            if (DIST_MIN > MAX_DIST_MAX)
            {
                DIST_MIN = MAX_DIST_MAX;
            }
            if (DIST_MAX > MAX_DIST_MAX)
            {
                DIST_MAX = MAX_DIST_MAX;
            }

            // Connected inputs
            int numInputs = Convert.ToInt32(stream[offset++]);
            // The list is cleared first, so a reload replaces the stored positions instead of
            // appending to them. Each byte is an index into allowedInputs, as
            // WriteToolInputParams_22 wrote it.
            inputsPositions.Clear();
            for (int i = 0; i < numInputs; i++)
            {
                inputsPositions.Add(Convert.ToInt32(stream[offset++]));
            }

            // The top-left values follow the input positions, mirroring the 2.2 writer.
            int topLeftX = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out topLeftX, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            TopLeftX = (double)topLeftX;

            int topLeftY = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out topLeftY, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            TopLeftY = (double)topLeftY;

            return true;
        }

        /// <summary>
        /// Loads from a stream the parameters of this tool.
        /// Version > 3.0
        /// </summary>
        /// <param name="stream">Pointer to the stream where to read parameters from.</param>
        /// <param name="offset">Number of Bytes to skip at the beginning of the stream.</param>
        private bool ReadToolInputParams_30(ref byte[] stream, ref int offset)
        {
            // Reads the 3.0 body with BSRead. The type of each out variable picks the overload, so
            // the declared types here (bool, int, double, byte, ushort) must mirror the argument
            // types passed to BSWrite in WriteToolInputParams_30.
            if( stream == null ) throw new SVSToolException("", ToolType);

            // Reading Name params
            if (!ByteStreamUtilities.BSRead(out Name_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);


            // Reading Roi params
            if (!ByteStreamUtilities.BSRead(out Roi_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            int X1 = 0;

            if (!ByteStreamUtilities.BSRead(out X1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            int Y1 = 0;

            if (!ByteStreamUtilities.BSRead(out Y1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            int W1 = 0;

            if (!ByteStreamUtilities.BSRead(out W1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            int H1 = 0;

            if (!ByteStreamUtilities.BSRead(out H1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            double alpha1 = 0;

            // The angle is read as a double, pairing with the double that the writer passed.
            if (!ByteStreamUtilities.BSRead(out alpha1, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Reads the ROI shape at the position where the writer put it.
            int t1 = 0;
            if (!ByteStreamUtilities.BSRead(out t1, ref stream, ref offset))
                    throw new SVSToolException("", ToolType);

            // The direction flag is read as a byte and converted, because the writer passed
            // Convert.ToByte(UseDirection).
            byte bValue = 0;
            if (!ByteStreamUtilities.BSRead(out bValue, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            {
                bool B1 = Convert.ToBoolean(bValue);
                UseDirection = B1;
                // Prints the flag to the console on every 3.0 load.
                Console.WriteLine("EDGE LOCATOR: read21 -> UseDirection = " + UseDirection);
            }

            ROI roi = SVSToolFactory.CreateToolRoi(ToolType, !UseDirection);
            if (roi == null) throw new SVSToolException("", ToolType);

            // Uses the same angle-to-direction mapping and corner reversion as the 2.1 reader.
            if (UseDirection)
            {
                int X = 0;
                int Y = 0;
                int W = 0;
                int H = 0;
                int alpha = Convert.ToInt32(alpha1 * 180.0 / S3_PI);
                int dir = 0;

                switch (alpha)
                {
                    case 0:
                        dir = DIR_LEFT_RIGHT;
                        X = X1;
                        Y = Y1;
                        W = W1;
                        H = H1;
                        break;
                    case 180:
                        dir = DIR_RIGHT_LEFT;
                        X = X1 - W1;
                        Y = Y1 - H1;
                        W = W1;
                        H = H1;
                        break;
                    case 90:
                        dir = DIR_DOWN_UP;
                        X = X1;
                        Y = Y1;
                        W = H1;
                        H = W1;
                        break;
                    case 270:
                        dir = DIR_UP_DOWN;
                        X = X1 - H1;
                        Y = Y1 - W1;
                        W = H1;
                        H = W1;
                        break;
                    default:
                        dir = DIR_LEFT_RIGHT;
                        X = X1;
                        Y = Y1;
                        W = W1;
                        H = H1;
                        break;
                }

                roi.RifSize = new Size(W, H);
                roi.RifLocation = new Point(X, Y);
                DIRECTION = dir;
            }
            else
            {
                roi.RifSize = new Size(W1, H1);
                roi.RifCenterLocation = new Point(X1, Y1);
                roi.Alpha = alpha1;
            }

            // Link ROI to the tool 
            ToolRoi = roi;


            // The out arguments write straight into the adjustable fields, so each flag is already
            // updated even if a later read throws.
            if (!ByteStreamUtilities.BSRead(out NotGate_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            {
                byte bValue1 = 0;
                if (!ByteStreamUtilities.BSRead(out bValue1, ref stream, ref offset))
                    throw new SVSToolException("", ToolType);

                // Any non-zero byte gives true.
                NotGate = Convert.ToBoolean(bValue1);
            }


            if (!ByteStreamUtilities.BSRead(out EdgeVariation_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            int edge = 0;
            if (!ByteStreamUtilities.BSRead(out edge, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            EDGE_VARIATION = edge;

            if (!ByteStreamUtilities.BSRead(out ThresholdAss_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            int thAss = 0;
            if (!ByteStreamUtilities.BSRead(out thAss, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            THRESHOLD_ASS = thAss;

            if (!ByteStreamUtilities.BSRead(out ThresholdSearch_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            int thSearch = 0;
            if (!ByteStreamUtilities.BSRead(out thSearch, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            THRESHOLD_SEARCH = thSearch;

            if (!ByteStreamUtilities.BSRead(out ThresholdBar_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            int thBar = 0;
            if (!ByteStreamUtilities.BSRead(out thBar, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            THRESHOLD_BAR = thBar;

            if (!ByteStreamUtilities.BSRead(out DistMin_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            double distMin = 0;
            if (!ByteStreamUtilities.BSRead(out distMin, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            DIST_MIN = Convert.ToInt32(distMin);


            if (!ByteStreamUtilities.BSRead(out DistMax_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            double distMax = 0;
            if (!ByteStreamUtilities.BSRead(out distMax, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            DIST_MAX = Convert.ToInt32(distMax);

            switch (DIRECTION)
            {
                case DIR_LEFT:
                case DIR_RIGHT:
                    MAX_DIST_MAX = _toolRoi.RifSize.Width;
                    break;
                case DIR_UP:
                case DIR_DOWN:
                    MAX_DIST_MAX = _toolRoi.RifSize.Height;
                    break;
            }

            if (DIST_MIN > MAX_DIST_MAX)
            {
                DIST_MIN = MAX_DIST_MAX;
            }
            if (DIST_MAX > MAX_DIST_MAX)
            {
                DIST_MAX = MAX_DIST_MAX;
            }

            // Input_Adjustable comes before the count, matching the writer.
            if (!ByteStreamUtilities.BSRead(out Input_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            byte numInputs = 0;
            // The count is a byte, pairing with the writer's byte cast, so at most 255 positions
            // can follow.
            if (!ByteStreamUtilities.BSRead(out numInputs, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // The list is cleared before it is refilled, so the stream's positions replace any
            // earlier ones.
            inputsPositions.Clear();
            for (int i = 0; i < numInputs; i++)
            {
                byte value = 0;
                if (!ByteStreamUtilities.BSRead(out value, ref stream, ref offset))
                    throw new SVSToolException("", ToolType);

                inputsPositions.Add(Convert.ToInt32(value));
            }


            // The variable num is reused for both top-left values; each read overwrites it before
            // it is copied.
            int num = 0;
            if (!ByteStreamUtilities.BSRead(out num, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // The int becomes a double; a fraction dropped when the value was written is not
            // restored.
            TopLeftX = (double)num;



            if (!ByteStreamUtilities.BSRead(out num, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            TopLeftY = (double)num;



            if (!ByteStreamUtilities.BSRead(out GetResult_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Reads into the getResults field, pairing with the GetResults value that the writer
            // emitted.
            if (!ByteStreamUtilities.BSRead(out getResults, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.BSRead(out IncludedParams_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Bits 9 to 15 of the mask are read but not mapped to any key.
            ushort mask = 0;
            if (!ByteStreamUtilities.BSRead(out mask, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Rewrites every BitParamsTable key in ParamsList from the mask, so all nine flags
            // come from the stream.
            SetParamsListFromBitMask(mask);

            return true;
        }

        //---------------------------------------------------------------
        public bool SetResultFromStream(ref byte[] stream, ref int offset, string version)
        {
            // Decodes one run result for this tool in this order: name check, result code, ROI
            // position and angle, edge variation, and then the found edge position and distance.
            // The result size field is read only to move offset forward; it is not compared with
            // anything.
            if (stream == null)
            {
                throw new SVSToolException("", ToolType);
            }
            int resultSize = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out resultSize, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            if (Convert.ToInt32(stream[offset++]) != ((int)ToolType.TOOL_EDGE))
            {
                throw new SVSToolException("", ToolType);
            }
            string resultName = "";
            if (!ByteStreamUtilities.ReadString(out resultName, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            // The name in the result must equal this tool's current ToolName under an ordinal,
            // case-sensitive comparison; any difference throws.
            if (!resultName.Equals(ToolName))
            {
                throw new SVSToolException("", ToolType);
            }
            // Two bytes are skipped before the result code, and one byte before each later value.
            // Their contents are not checked.
            offset++;
            int intResult = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out intResult, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            int roiX = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out roiX, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            int roiY = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out roiY, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            double roiAlpha = 0.0;
            // The angle is present only from 2.1 on. For older versions roiAlpha stays 0.0.
            if (InspVersion.CompareVersions(version, "2.1") >= 0)
            {
                offset++;
                if (!ByteStreamUtilities.ReadDoubleLI(out roiAlpha, ref stream, ref offset))
                {
                    throw new SVSToolException("", ToolType);
                }
            }

            // Versions 3.0 and later add ten bytes here, which are skipped without being read.
            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                offset += 5;
                offset += 5;
            }


            // In direction mode the reported corner is shifted back the way the parameter readers
            // do it, but using the tool's current WRoi and HRoi rather than values from this
            // record. Example: DIR_RIGHT with a reported (110, 50) and a 100 × 30 ROI gives (10,
            // 20).
            if (UseDirection)
            {
                int dir = DIRECTION;
                int x = 0;
                int y = 0;
                switch (dir)
                {
                    case DIR_LEFT:
                        x = roiX;
                        y = roiY;
                        break;
                    case DIR_RIGHT:
                        x = roiX - WRoi;
                        y = roiY - HRoi;
                        break;
                    case DIR_UP:
                        x = roiX;
                        y = roiY;
                        break;
                    case DIR_DOWN:
                        x = roiX - WRoi;
                        y = roiY - HRoi;
                        break;
                    default:
                        x = roiX;
                        y = roiY;
                        break;
                }
                // Only the location changes. The size and the direction keep the values set when
                // the parameters were loaded.
                _toolRoi.RifLocation = new Point(x, y);
            }
            else
            {
                // From 2.1 the reported point is a centre for rotated ROIs; before 2.1 it is a
                // corner. Alpha is overwritten in both cases, and it is set to 0.0 for versions
                // before 2.1.
                if (InspVersion.CompareVersions(version, "2.1") >= 0)
                {
                    _toolRoi.RifCenterLocation = new Point(roiX, roiY);
                }
                else
                {
                    _toolRoi.RifLocation = new Point(roiX, roiY);
                }
                _toolRoi.Alpha = roiAlpha;
            }

            int edgeVariation = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out edgeVariation, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            // The edge variation reported by the run replaces the configured value.
            EDGE_VARIATION = edgeVariation;
            double edgeX;
            double edgeY;
            double distValue;
            // Result codes 0 and 1 both carry the edge coordinates and the distance, and they are
            // decoded the same way. Any other code means those three values are skipped.
            switch (intResult)
            {
                case 0:
                    edgeX = 0.0;
                    offset++;
                    if (!ByteStreamUtilities.ReadDoubleLI(out edgeX, ref stream, ref offset))
                    {
                        throw new SVSToolException("", ToolType);
                    }
                    edgeY = 0.0;
                    offset++;
                    if (!ByteStreamUtilities.ReadDoubleLI(out edgeY, ref stream, ref offset))
                    {
                        throw new SVSToolException("", ToolType);
                    }
                    // The doubles are narrowed to float to build the PointF.
                    EdgePosition = new PointF(Convert.ToSingle(edgeX), Convert.ToSingle(edgeY));
                    distValue = 0.0;
                    offset++;
                    if (!ByteStreamUtilities.ReadDoubleLI(out distValue, ref stream, ref offset))
                    {
                        throw new SVSToolException("", ToolType);
                    }
                    // The distance is rounded to the nearest integer, with ties to even.
                    DIST_VALUE = Convert.ToInt32(distValue);
                    break;

                case 1:
                    edgeX = 0.0;
                    offset++;
                    if (!ByteStreamUtilities.ReadDoubleLI(out edgeX, ref stream, ref offset))
                    {
                        throw new SVSToolException("", ToolType);
                    }
                    edgeY = 0.0;
                    offset++;
                    if (!ByteStreamUtilities.ReadDoubleLI(out edgeY, ref stream, ref offset))
                    {
                        throw new SVSToolException("", ToolType);
                    }
                    EdgePosition = new PointF(Convert.ToSingle(edgeX), Convert.ToSingle(edgeY));
                    distValue = 0.0;
                    offset++;
                    if (!ByteStreamUtilities.ReadDoubleLI(out distValue, ref stream, ref offset))
                    {
                        throw new SVSToolException("", ToolType);
                    }
                    DIST_VALUE = Convert.ToInt32(distValue);
                    break;

                default:
                    // Skips 27 bytes, the same span that codes 0 and 1 consume: three one-byte
                    // gaps plus three 8-byte doubles. The position (-1, -1) and a distance of 0
                    // mark the values as missing.
                    offset += 27;
                    EdgePosition = new PointF(-1f, -1f);
                    DIST_VALUE = 0;
                    break;
            }
            // The result code is assigned only after every read has succeeded, so an exception
            // above leaves the previous code in place.
            IntResult = intResult;

                return true;
        }

        //---------------------------------------------------------------
        public bool SetFastResultFromStream(ref byte[] stream, ref int offset, string version)
        {
            // Decodes the short result record: TOOL_EDGE code, name, result code and execution
            // time, with no leading size field. It then either reads the part counters from the
            // stream (3.0 and later) or updates them locally.
            if (stream == null)
            {
                throw new SVSToolException("", ToolType);
            }
            // The fast record starts directly with the code byte; unlike the full result, it has
            // no size field in front.
            if (Convert.ToInt32(stream[offset++]) != ((int)ToolType.TOOL_EDGE))
            {
                throw new SVSToolException("", ToolType);
            }
            string a = "";
            if (!ByteStreamUtilities.ReadString(out a, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            if (!a.Equals(ToolName))
            {
                throw new SVSToolException("", ToolType);
            }
            int res = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out res, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }

            // The result code is stored before the execution time is read, so a failure on the
            // next read leaves the new code paired with the old time.
            IntResult = res;
            double executionTime = 0;
            if (!ByteStreamUtilities.ReadDoubleLI(out executionTime, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            // Stored as read; Statistics later prints this value with an ms suffix.
            ExecutionTime = executionTime;

            // New statistic stuff
            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                // For 3.0 and later the counters come from the stream and replace the local ones,
                // and this method returns whatever ReadFastResult_30 returns.
                return ReadFastResult_30(ref stream, ref offset);
            }
            else
            {
                // Older versions count locally: each call adds one part, counted as passed only
                // when the code equals INSP_OK and as failed for any other code.
                PartCounter++;
                if (IntResult == (int)INSP_FUNCTION_RESULT.INSP_OK)
                    PartPassCounter++;
                else
                    PartFailCounter++;
            }

            return true;
        }

        /// <summary>
		/// Loads from a stream the results of this tool
        /// for the fast analysis procedure.
		/// Version > 3.0
		/// </summary>
		/// <param name="stream">Pointer to the stream where to read data from.</param>
		/// <param name="offset">Number of Bytes to skip at the beginning of the stream.</param>
		public bool ReadFastResult_30(ref byte[] stream, ref int offset)
        {

            // Reads three consecutive untagged Int32 values in this fixed order: total, pass,
            // fail.
            if (!ByteStreamUtilities.ReadInt32LI(out PartCounter, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Each counter is assigned, not added to, so the totals from the stream replace
            // whatever counts the tool held before.
            if (!ByteStreamUtilities.ReadInt32LI(out PartPassCounter, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.ReadInt32LI(out PartFailCounter, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            return true;
        }

        //---------------------------------------------------------------
        public string[] ToStringArray(System.Globalization.CultureInfo culture)
        {
            // Builds the localized lines shown for this tool's parameters and last result.
            // GetString returns null for a key missing from a resource set it found, and a null
            // concatenates as an empty string.
            System.Resources.ResourceManager resourceLib = new System.Resources.ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", this.GetType().Assembly);

            string[] paramsArray;

            // The direction line is added only in direction mode, which gives 10 entries instead
            // of 9.
            if (USE_DIRECTION)
                paramsArray = new string[10];
            else
                paramsArray = new string[9];

            // Entry 0 is the raw tool name, not a localized label.
            paramsArray[0] = this.ToolName;
            // The name of the tool type is itself used as a resource key to get its localized
            // label.
            paramsArray[1] = resourceLib.GetString("inspParams_toolType", culture) + " " + resourceLib.GetString(ParamsTable.GetToolTypeAsString(ToolType), culture);
            // The computed value is DIST_VALUE, taken from the last decoded full result.
            paramsArray[2] = resourceLib.GetString("inspParams_toolCalc", culture) + " " + DIST_VALUE;
            paramsArray[3] = resourceLib.GetString("inspParams_toolExpMin", culture) + " " + DIST_MIN;
            paramsArray[4] = resourceLib.GetString("inspParams_toolExpMax", culture) + " " + DIST_MAX;
            // Sensitivity is shown as the complement of THRESHOLD_SEARCH, so a value of 30 is
            // displayed as 70%.
            paramsArray[5] = resourceLib.GetString("inspParams_toolSensitivity", culture) + " " + (100 - THRESHOLD_SEARCH) + "%";
            paramsArray[6] = resourceLib.GetString("inspParams_toolNoiseReject", culture) + " " + THRESHOLD_ASS;
            // EDGE_VARIATION is converted to a byte to look up its label, and Convert.ToByte
            // throws OverflowException for values outside 0 to 255.
            paramsArray[7] = resourceLib.GetString("inspParams_toolVarType", culture) + " " + resourceLib.GetString(ParamsTable.GetEdgeLoactorVariationTypeAsString(Convert.ToByte(EDGE_VARIATION)), culture);
            // When Result is true, the found position is shown rounded to whole pixels; otherwise
            // the localized none label is shown.
            if (Result)
                paramsArray[8] = resourceLib.GetString("inspParams_posFound", culture) + " " + "[" + Convert.ToInt32(EdgePosition.X) + "," + Convert.ToInt32(EdgePosition.Y) + "]";
            else
                paramsArray[8] = resourceLib.GetString("inspParams_posFound", culture) + " " + resourceLib.GetString("inspParams_none", culture);

            // The label key is built from the numeric direction, so a DIRECTION of 2 looks up
            // dir_2.
            if (USE_DIRECTION)
                paramsArray[9] = resourceLib.GetString("inspParams_toolDirection", culture) + " " + resourceLib.GetString("dir_" + DIRECTION.ToString(), culture);

            return paramsArray;
        }

        //---------------------------------------------------------------
        public string[] ToStringArray(System.Globalization.CultureInfo culture, bool statistics)
        {
            // The statistics view leaves out the computed distance and the found position, giving
            // 8 or 7 entries. Without statistics the full list from ToStringArray(culture) is
            // returned.
            if (statistics)
            {
                System.Resources.ResourceManager resourceLib = new System.Resources.ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", this.GetType().Assembly);

                string[] paramsArray;

                if (USE_DIRECTION)
                    paramsArray = new string[8];
                else
                    paramsArray = new string[7];

                paramsArray[0] = this.ToolName;
                paramsArray[1] = resourceLib.GetString("inspParams_toolType", culture) + " " + resourceLib.GetString(ParamsTable.GetToolTypeAsString(ToolType), culture);
                paramsArray[2] = resourceLib.GetString("inspParams_toolExpMin", culture) + " " + DIST_MIN;
                paramsArray[3] = resourceLib.GetString("inspParams_toolExpMax", culture) + " " + DIST_MAX;
                paramsArray[4] = resourceLib.GetString("inspParams_toolSensitivity", culture) + " " + (100 - THRESHOLD_SEARCH) + "%";
                paramsArray[5] = resourceLib.GetString("inspParams_toolNoiseReject", culture) + " " + THRESHOLD_ASS;
                paramsArray[6] = resourceLib.GetString("inspParams_toolVarType", culture) + " " + resourceLib.GetString(ParamsTable.GetEdgeLoactorVariationTypeAsString(Convert.ToByte(EDGE_VARIATION)), culture);

                if (USE_DIRECTION)
                    paramsArray[7] = resourceLib.GetString("inspParams_toolDirection", culture) + " " + resourceLib.GetString("dir_" + DIRECTION.ToString(), culture);

                return paramsArray;
            }
            else
            {
                return this.ToStringArray(culture);
            }
        }

        //---------------------------------------------------------------
        public string[] TALRONOR_Flags
        {
            // Exposes five adjustable flags as label:value strings in a fixed order: ROI, absolute
            // threshold, search threshold, minimum distance, maximum distance.
            get
            {
                return new string[] {
                    "Roi:" + Convert.ToString(Roi_Adjustable),
                    "Threshold_Absolute (Noise rejection):" + Convert.ToString(ThresholdAss_Adjustable),
                    "Threshold_Search (Sensitivity):" + Convert.ToString(ThresholdSearch_Adjustable),
                    "DistMin:" + Convert.ToString(DistMin_Adjustable),
                    "DistMax:" + Convert.ToString(DistMax_Adjustable)
                };
            }
            // The setter ignores the labels and works by position, so element 0 always sets
            // Roi_Adjustable, whatever its text. Each element is split on colons and applied only
            // when exactly two parts result: DistMin:True sets the flag, while text with no colon
            // or with two colons leaves it unchanged. An array with fewer than five elements
            // throws IndexOutOfRangeException, and a value other than True or False (in any case)
            // throws FormatException.
            set
            {
                string[] strSplitted;
                string[] flagList = value;
                strSplitted = flagList[0].Split(new char[] { ':' });
                if (strSplitted.Length == 2)
                    this.Roi_Adjustable = Convert.ToBoolean(strSplitted[1]);

                strSplitted = flagList[1].Split(new char[] { ':' });
                if (strSplitted.Length == 2)
                    this.ThresholdAss_Adjustable = Convert.ToBoolean(strSplitted[1]);

                strSplitted = flagList[2].Split(new char[] { ':' });
                if (strSplitted.Length == 2)
                    this.ThresholdSearch_Adjustable = Convert.ToBoolean(strSplitted[1]);

                strSplitted = flagList[3].Split(new char[] { ':' });
                if (strSplitted.Length == 2)
                    this.DistMin_Adjustable = Convert.ToBoolean(strSplitted[1]);

                strSplitted = flagList[4].Split(new char[] { ':' });
                if (strSplitted.Length == 2)
                    this.DistMax_Adjustable = Convert.ToBoolean(strSplitted[1]);
            }
        }

        //---------------------------------------------------------------
        public bool GetParamsAsXmlNode(ref XmlDocument xmlDocument, ref XmlElement bToolNode, string version)
        {
            // Picks the XML writer by version range: 1.2 and earlier, then up to 2.1 (2.0 and 2.1
            // share one writer), then up to 2.2, then 3.0 and later. A version above 2.2 but below
            // 3.0 matches nothing and returns false without touching the node.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
            {
                return GetParamsAsXmlNode_10(ref xmlDocument, ref bToolNode);
            }
            else
                if (InspVersion.CompareVersions(version, "2.1") <= 0)
            {
                return GetParamsAsXmlNode_20(ref xmlDocument, ref bToolNode);
            }
                else
                    if (InspVersion.CompareVersions(version, "2.2") <= 0)
            {
                return GetParamsAsXmlNode_22(ref xmlDocument, ref bToolNode);
            }
                    else
                        if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                return GetParamsAsXmlNode_30(ref xmlDocument, ref bToolNode);
            }
            return false;
        }

        /// <summary>
		/// Stores in a XML node the value of this tool's parameters.
		/// Revision 1.1
		/// </summary>
		/// <param name="xmlDocument">XML document where the params node is inserted.</param>
		/// <param name="elToolNode">Reference to the XML node of the tool.</param>
		/// <returns>Returns true if operation succesfull false otherwise.</returns>
		public bool GetParamsAsXmlNode_20(ref XmlDocument xmlDocument, ref XmlElement elToolNode)
        {
            // Writes the 2.0/2.1 layout: type, name, and a params element holding the ROI node and
            // one param node per setting. Any existing children of elToolNode are removed first,
            // so the node is rebuilt rather than merged.
            if (xmlDocument == null || elToolNode == null)
                throw new SVSToolException("", ToolType);

            // Clear content of node
            if (elToolNode.ChildNodes.Count != 0)
                elToolNode.RemoveAll();

            // Tool type
            XmlElement elTool = xmlDocument.CreateElement(SVSEdgeTool.TypeNodeName);
            // Holds the tool type as text from ParamsTable. SetParamsFromXmlNode does not read
            // this element back.
            elTool.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            elToolNode.AppendChild(elTool);

            // Name
            XmlElement elName = xmlDocument.CreateElement(SVSEdgeTool.NameNodeName);
            elName.InnerText = _toolName;
            elToolNode.AppendChild(elName);

            XmlElement paramsRoot = xmlDocument.CreateElement(ParamsNodeName);
            elToolNode.AppendChild(paramsRoot);


            // Roi
            XmlElement roiElement;
            // In direction mode the ROI helper receives the direction as an angle in degrees (0,
            // 90, 180 or 270). Otherwise the helper uses the ROI's own rotation.
            if (UseDirection)
            {
                double alpha = 0;
                switch (DIRECTION)
                {
                    case DIR_LEFT: // Left - Right
                        break;
                    case DIR_RIGHT: // Right - Left
                        alpha = 180;
                        break;
                    case DIR_UP: // Down - Up
                        alpha = 90;
                        break;
                    case DIR_DOWN: // Up - Down
                        alpha = 270;
                        break;
                    default:
                        break;
                }

                roiElement = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi,
                                                                Convert.ToString(Roi_Adjustable),
                                                                alpha);
            }
            else
            {

                roiElement = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi,
                                                                Convert.ToString(Roi_Adjustable));
            }

            // The ROI node is the first child of params, placed before the setting params.
            paramsRoot.AppendChild(roiElement);

            // NotGate
            XmlElement notgateEl = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                SVSEdgeTool.ReversedNodeNameInnerText,
                Convert.ToString(NotGate), Convert.ToString(NotGate_Adjustable));
            // The NotGate flag is stored under the reversed_logic key, together with its
            // adjustable flag.
            paramsRoot.AppendChild(notgateEl);

            // Edge Variation
            XmlElement edgeVarEl = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                SVSEdgeTool.EdgeVariationNodeNameInnerText,
                Convert.ToString(EDGE_VARIATION), Convert.ToString(EdgeVariation_Adjustable));
            paramsRoot.AppendChild(edgeVarEl);

            // Threshold
            XmlElement threshAssEl = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                SVSEdgeTool.ThresholdAssNodeNameInnerText,
                Convert.ToString(THRESHOLD_ASS), Convert.ToString(ThresholdAss_Adjustable));
            paramsRoot.AppendChild(threshAssEl);

            // ThresholdS
            XmlElement threshSearchEl = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                SVSEdgeTool.ThresholdSearchNodeNameInnerText,
                Convert.ToString(THRESHOLD_SEARCH), Convert.ToString(ThresholdSearch_Adjustable));
            paramsRoot.AppendChild(threshSearchEl);

            // ThresholdBar
            XmlElement threshBarEl = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                SVSEdgeTool.ThresholdBarNodeNameInnerText,
                Convert.ToString(THRESHOLD_BAR), Convert.ToString(ThresholdBar_Adjustable));
            paramsRoot.AppendChild(threshBarEl);

            // DistanceMin
            XmlElement distMinEl = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                SVSEdgeTool.DistMinNodeNameInnerText,
                Convert.ToString(DIST_MIN), Convert.ToString(DistMin_Adjustable));
            paramsRoot.AppendChild(distMinEl);

            // DistanceMax
            XmlElement distMaxEl = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                SVSEdgeTool.DistMaxNodeNameInnerText,
                Convert.ToString(DIST_MAX), Convert.ToString(DistMax_Adjustable));
            paramsRoot.AppendChild(distMaxEl);

            // TopleftX
            XmlElement EdgeX = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                SVSEdgeTool.ShapeXNodeNameInnertext,
                Convert.ToString(TopLeftX), Convert.ToString(Input_Adjustable));
            // TopLeftX and TopLeftY are written under the shape_X and shape_Y keys, and each is
            // paired with Input_Adjustable as its adjustable text.
            paramsRoot.AppendChild(EdgeX);

            // TopleftY
            XmlElement EdgeY = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                SVSEdgeTool.ShapeYNodeNameInnerText,
                Convert.ToString(TopLeftY), Convert.ToString(Input_Adjustable));
            paramsRoot.AppendChild(EdgeY);


            return true;
        }

        /// <summary>
		/// Stores in a XML node the value of this tool's parameters.
		/// Revision 2.2
		/// </summary>
		/// <param name="xmlDocument">XML document where the params node is inserted.</param>
		/// <param name="elToolNode">Reference to the XML node of the tool.</param>
		/// <returns>Returns true if operation succesfull false otherwise.</returns>
		public bool GetParamsAsXmlNode_22(ref XmlDocument xmlDocument, ref XmlElement elToolNode)
        {
            // Writes the 2.2 layout: the 2.0/2.1 layout plus one input_name param per allowed
            // input, placed after the distances.
            if (xmlDocument == null || elToolNode == null)
                throw new SVSToolException("", ToolType);

            // Clear content of node
            if (elToolNode.ChildNodes.Count != 0)
                elToolNode.RemoveAll();

            // Tool type
            XmlElement elTool = xmlDocument.CreateElement(SVSEdgeTool.TypeNodeName);
            elTool.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            elToolNode.AppendChild(elTool);

            // Name
            XmlElement elName = xmlDocument.CreateElement(SVSEdgeTool.NameNodeName);
            elName.InnerText = _toolName;
            elToolNode.AppendChild(elName);

            XmlElement paramsRoot = xmlDocument.CreateElement(ParamsNodeName);
            elToolNode.AppendChild(paramsRoot);


            // Roi
            XmlElement roiElement;
            if (UseDirection)
            {
                double alpha = 0;
                switch (DIRECTION)
                {
                    case DIR_LEFT: // Left - Right
                        break;
                    case DIR_RIGHT: // Right - Left
                        alpha = 180;
                        break;
                    case DIR_UP: // Down - Up
                        alpha = 90;
                        break;
                    case DIR_DOWN: // Up - Down
                        alpha = 270;
                        break;
                    default:
                        break;
                }

                roiElement = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi,
                                                                Convert.ToString(Roi_Adjustable),
                                                                alpha);
            }
            else
            {

                roiElement = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi,
                                                                Convert.ToString(Roi_Adjustable));
            }

            paramsRoot.AppendChild(roiElement);

            // NotGate
            XmlElement notgateEl = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                SVSEdgeTool.ReversedNodeNameInnerText,
                Convert.ToString(NotGate), Convert.ToString(NotGate_Adjustable));
            paramsRoot.AppendChild(notgateEl);

            // Edge Variation
            XmlElement edgeVarEl = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                SVSEdgeTool.EdgeVariationNodeNameInnerText,
                Convert.ToString(EDGE_VARIATION), Convert.ToString(EdgeVariation_Adjustable));
            paramsRoot.AppendChild(edgeVarEl);

            // Threshold
            XmlElement threshAssEl = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                SVSEdgeTool.ThresholdAssNodeNameInnerText,
                Convert.ToString(THRESHOLD_ASS), Convert.ToString(ThresholdAss_Adjustable));
            paramsRoot.AppendChild(threshAssEl);

            // ThresholdS
            XmlElement threshSearchEl = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                SVSEdgeTool.ThresholdSearchNodeNameInnerText,
                Convert.ToString(THRESHOLD_SEARCH), Convert.ToString(ThresholdSearch_Adjustable));
            paramsRoot.AppendChild(threshSearchEl);

            // ThresholdBar
            XmlElement threshBarEl = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                SVSEdgeTool.ThresholdBarNodeNameInnerText,
                Convert.ToString(THRESHOLD_BAR), Convert.ToString(ThresholdBar_Adjustable));
            paramsRoot.AppendChild(threshBarEl);

            // DistanceMin
            XmlElement distMinEl = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                SVSEdgeTool.DistMinNodeNameInnerText,
                Convert.ToString(DIST_MIN), Convert.ToString(DistMin_Adjustable));
            paramsRoot.AppendChild(distMinEl);

            // DistanceMax
            XmlElement distMaxEl = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                SVSEdgeTool.DistMaxNodeNameInnerText,
                Convert.ToString(DIST_MAX), Convert.ToString(DistMax_Adjustable));
            paramsRoot.AppendChild(distMaxEl);

            // Inputs
            foreach (LogicalTool l in inputs)
            {
                if (allowedInputs.Contains(l))
                {
                    // The value is the input's index in allowedInputs, the same number the stream
                    // writers store as a byte.
                    int position = allowedInputs.IndexOf(l);
                    XmlElement inputName = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                        SVSEdgeTool.ConnectedInputNodeNameInnerText,
                        Convert.ToString(position));
                    paramsRoot.AppendChild(inputName);
                }
            }

            // TopleftX
            XmlElement EdgeX = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                SVSEdgeTool.ShapeXNodeNameInnertext,
                Convert.ToString(TopLeftX), Convert.ToString(Input_Adjustable));
            paramsRoot.AppendChild(EdgeX);

            // TopleftY
            XmlElement EdgeY = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                SVSEdgeTool.ShapeYNodeNameInnerText,
                Convert.ToString(TopLeftY), Convert.ToString(Input_Adjustable));
            paramsRoot.AppendChild(EdgeY);


            return true;
        }

        /// <summary>
        /// Writes the 1.0/1.2 layout by hand. The ROI is written as x, y, width, height, alpha and
        /// shape, and the params have only name and value children, with no adjustable flags.
        /// </summary>
        private bool GetParamsAsXmlNode_10(ref XmlDocument xmlDocument, ref XmlElement elToolNode)
        {
            if (xmlDocument == null || elToolNode == null)
                throw new SVSToolException("", ToolType);

            // Clear content of node
            if (elToolNode.ChildNodes.Count != 0)
                elToolNode.RemoveAll();

            // Tool type
            XmlElement elTool = xmlDocument.CreateElement(SVSEdgeTool.TypeNodeName);
            elTool.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            elToolNode.AppendChild(elTool);

            // Name
            XmlElement elName = xmlDocument.CreateElement(SVSEdgeTool.NameNodeName);
            elName.InnerText = _toolName;
            elToolNode.AppendChild(elName);

            XmlElement paramsRoot = xmlDocument.CreateElement(ParamsNodeName);
            elToolNode.AppendChild(paramsRoot);

            // Roi
            XmlElement roiElement = xmlDocument.CreateElement(SVSEdgeTool.RoiNodeName);  // ROI
            paramsRoot.AppendChild(roiElement);

            XmlElement xElement = xmlDocument.CreateElement(SVSEdgeTool.XRoiNodeName); //x
            // The reference location and size are written as they are; the direction is stored
            // only through the alpha value below.
            xElement.InnerText = _toolRoi.RifLocation.X.ToString();
            roiElement.AppendChild(xElement);

            // Y
            XmlElement yElement = xmlDocument.CreateElement(SVSEdgeTool.YRoiNodeName); //y
            yElement.InnerText = _toolRoi.RifLocation.Y.ToString();
            roiElement.AppendChild(yElement);

            // width
            XmlElement wElement = xmlDocument.CreateElement(SVSEdgeTool.WRoiNodeName);
            wElement.InnerText = _toolRoi.RifSize.Width.ToString();
            roiElement.AppendChild(wElement);

            // Height
            XmlElement hElement = xmlDocument.CreateElement(SVSEdgeTool.HRoiNodeName);
            hElement.InnerText = _toolRoi.RifSize.Height.ToString();
            roiElement.AppendChild(hElement);

            // Angolo
            {
                XmlElement alphaElement = xmlDocument.CreateElement(SVSEdgeTool.AlphaRoiNodeName);
                double alpha = 0;
                // Converts the direction to degrees: right 180, up 90, down 270, and left or
                // anything else 0. SetParamsFromXmlNode maps these same four numbers back to
                // directions.
                switch (DIRECTION)
                {
                    case DIR_LEFT: // Left - Right
                        alpha = 0;
                        break;
                    case DIR_RIGHT: // Right - Left
                        alpha = 180;
                        break;
                    case DIR_UP: // Down - Up
                        alpha = 90;
                        break;
                    case DIR_DOWN: // Up - Down
                        alpha = 270;
                        break;
                    default:
                        break;
                }
                alphaElement.InnerText = alpha.ToString();
                roiElement.AppendChild(alphaElement);

                // Shape
                XmlElement shapeEl = xmlDocument.CreateElement(SVSEdgeTool.ShapeRoiNodeName);
                // The shape is written even for 1.0/1.2, because SetParamsFromXmlNode parses the
                // shape element for every version.
                shapeEl.InnerText = _toolRoi.Type.ToString();
                roiElement.AppendChild(shapeEl);

                // Edge variation
                {
                    // Every param element has the same shape: a name child holding the setting's
                    // key and a value child holding its text.
                    XmlElement varEl = xmlDocument.CreateElement(SVSEdgeTool.InputParamNodeName);
                    XmlElement pnodename = xmlDocument.CreateElement(SVSEdgeTool.InputParamNameNodeName);
                    pnodename.InnerText = SVSEdgeTool.EdgeVariationNodeNameInnerText;
                    varEl.AppendChild(pnodename);

                    XmlElement pnodevar = xmlDocument.CreateElement(SVSEdgeTool.InputParamValueNodeName);
                    pnodevar.InnerText = EDGE_VARIATION.ToString();
                    varEl.AppendChild(pnodevar);

                    // The params are appended to paramsRoot, not to the ROI node, even though they
                    // are built inside the angle block.
                    paramsRoot.AppendChild(varEl);
                }

                // Threshold
                {
                    XmlElement threshEl = xmlDocument.CreateElement(SVSEdgeTool.InputParamNodeName);
                    XmlElement pnodename = xmlDocument.CreateElement(SVSEdgeTool.InputParamNameNodeName);
                    pnodename.InnerText = SVSEdgeTool.ThresholdAssNodeNameInnerText;
                    threshEl.AppendChild(pnodename);

                    XmlElement pnodethresh = xmlDocument.CreateElement(SVSEdgeTool.InputParamValueNodeName);
                    pnodethresh.InnerText = THRESHOLD_ASS.ToString();
                    threshEl.AppendChild(pnodethresh);

                    paramsRoot.AppendChild(threshEl);
                }

                // ThresholdS
                {
                    XmlElement threshEl = xmlDocument.CreateElement(SVSEdgeTool.InputParamNodeName);
                    XmlElement pnodename = xmlDocument.CreateElement(SVSEdgeTool.InputParamNameNodeName);
                    pnodename.InnerText = SVSEdgeTool.ThresholdSearchNodeNameInnerText;
                    threshEl.AppendChild(pnodename);

                    XmlElement pnodethresh = xmlDocument.CreateElement(SVSEdgeTool.InputParamValueNodeName);
                    pnodethresh.InnerText = THRESHOLD_SEARCH.ToString();
                    threshEl.AppendChild(pnodethresh);

                    paramsRoot.AppendChild(threshEl);
                }

                // ThresholdBar
                {
                    XmlElement threshEl = xmlDocument.CreateElement(SVSEdgeTool.InputParamNodeName);
                    XmlElement pnodename = xmlDocument.CreateElement(SVSEdgeTool.InputParamNameNodeName);
                    pnodename.InnerText = SVSEdgeTool.ThresholdBarNodeNameInnerText;
                    threshEl.AppendChild(pnodename);

                    XmlElement pnodethresh = xmlDocument.CreateElement(SVSEdgeTool.InputParamValueNodeName);
                    pnodethresh.InnerText = THRESHOLD_BAR.ToString();
                    threshEl.AppendChild(pnodethresh);

                    paramsRoot.AppendChild(threshEl);
                }

                // DistanceMin
                {
                    XmlElement distMinEl = xmlDocument.CreateElement(SVSEdgeTool.InputParamNodeName);
                    XmlElement pnodename = xmlDocument.CreateElement(SVSEdgeTool.InputParamNameNodeName);
                    pnodename.InnerText = SVSEdgeTool.DistMinNodeNameInnerText;
                    distMinEl.AppendChild(pnodename);

                    XmlElement pnodevalue = xmlDocument.CreateElement(SVSEdgeTool.InputParamValueNodeName);
                    pnodevalue.InnerText = DIST_MIN.ToString();
                    distMinEl.AppendChild(pnodevalue);

                    paramsRoot.AppendChild(distMinEl);
                }

                // DistanceMax
                {
                    XmlElement distMaxEl = xmlDocument.CreateElement(SVSEdgeTool.InputParamNodeName);
                    XmlElement pnodename = xmlDocument.CreateElement(SVSEdgeTool.InputParamNameNodeName);
                    pnodename.InnerText = SVSEdgeTool.DistMaxNodeNameInnerText;
                    distMaxEl.AppendChild(pnodename);

                    XmlElement pnodevalue = xmlDocument.CreateElement(SVSEdgeTool.InputParamValueNodeName);
                    pnodevalue.InnerText = DIST_MAX.ToString();
                    distMaxEl.AppendChild(pnodevalue);

                    paramsRoot.AppendChild(distMaxEl);
                }
            }

            return true;
        }

        /// <summary>
		/// Stores in a XML node the value of this tool's parameters.
		/// Revision 3.0
		/// </summary>
		/// <param name="xmlDocument">XML document where the params node is inserted.</param>
		/// <param name="elToolNode">Reference to the XML node of the tool.</param>
		/// <returns>Returns true if operation succesfull false otherwise.</returns>
		public bool GetParamsAsXmlNode_30(ref XmlDocument xmlDocument, ref XmlElement elToolNode)
        {
            // Writes the 3.0 layout: the 2.2 layout plus a name_adjustable element beside the
            // name, adjustable flags on the input params, and get_results and included_params at
            // the end.
            if (xmlDocument == null || elToolNode == null)
                throw new SVSToolException("", ToolType);

            // Clear content of node
            if (elToolNode.ChildNodes.Count != 0)
                elToolNode.RemoveAll();

            // Tool type
            XmlElement elTool = xmlDocument.CreateElement(SVSEdgeTool.TypeNodeName);
            elTool.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            elToolNode.AppendChild(elTool);


            // Name
            XmlElement elName = xmlDocument.CreateElement(SVSEdgeTool.NameNodeName);
            elName.InnerText = _toolName;
            elToolNode.AppendChild(elName);

            XmlElement nameAdjParamEl = xmlDocument.CreateElement(SVSEdgeTool.NameAdjustableNodeName);
            // bool.ToString produces True or False, which Convert.ToBoolean reads back when the
            // file is loaded.
            nameAdjParamEl.InnerText = Name_Adjustable.ToString();
            elToolNode.AppendChild(nameAdjParamEl);

            XmlElement paramsRoot = xmlDocument.CreateElement(ParamsNodeName);
            elToolNode.AppendChild(paramsRoot);

            // Roi
            XmlElement roiElement;
            if (UseDirection)
            {
                double alpha = 0;
                switch (DIRECTION)
                {
                    case DIR_LEFT: // Left - Right
                        break;
                    case DIR_RIGHT: // Right - Left
                        alpha = 180;
                        break;
                    case DIR_UP: // Down - Up
                        alpha = 90;
                        break;
                    case DIR_DOWN: // Up - Down
                        alpha = 270;
                        break;
                    default:
                        break;
                }

                roiElement = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi,
                                                                Convert.ToString(Roi_Adjustable),
                                                                alpha);
            }
            else
            {

                roiElement = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi,
                                                                Convert.ToString(Roi_Adjustable));
            }

            paramsRoot.AppendChild(roiElement);

            // NotGate
            XmlElement notgateEl = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                SVSEdgeTool.ReversedNodeNameInnerText,
                Convert.ToString(NotGate), Convert.ToString(NotGate_Adjustable));
            paramsRoot.AppendChild(notgateEl);

            // Edge Variation
            XmlElement edgeVarEl = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                SVSEdgeTool.EdgeVariationNodeNameInnerText,
                Convert.ToString(EDGE_VARIATION), Convert.ToString(EdgeVariation_Adjustable));
            paramsRoot.AppendChild(edgeVarEl);

            // Threshold
            XmlElement threshAssEl = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                SVSEdgeTool.ThresholdAssNodeNameInnerText,
                Convert.ToString(THRESHOLD_ASS), Convert.ToString(ThresholdAss_Adjustable));
            paramsRoot.AppendChild(threshAssEl);

            // ThresholdS
            XmlElement threshSearchEl = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                SVSEdgeTool.ThresholdSearchNodeNameInnerText,
                Convert.ToString(THRESHOLD_SEARCH), Convert.ToString(ThresholdSearch_Adjustable));
            paramsRoot.AppendChild(threshSearchEl);

            // ThresholdBar
            XmlElement threshBarEl = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                SVSEdgeTool.ThresholdBarNodeNameInnerText,
                Convert.ToString(THRESHOLD_BAR), Convert.ToString(ThresholdBar_Adjustable));
            paramsRoot.AppendChild(threshBarEl);

            // DistanceMin
            XmlElement distMinEl = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                SVSEdgeTool.DistMinNodeNameInnerText,
                Convert.ToString(DIST_MIN), Convert.ToString(DistMin_Adjustable));
            paramsRoot.AppendChild(distMinEl);

            // DistanceMax
            XmlElement distMaxEl = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                SVSEdgeTool.DistMaxNodeNameInnerText,
                Convert.ToString(DIST_MAX), Convert.ToString(DistMax_Adjustable));
            paramsRoot.AppendChild(distMaxEl);

            // Inputs
            foreach (LogicalTool l in inputs)
            {
                if (allowedInputs.Contains(l))
                {
                    int position = allowedInputs.IndexOf(l);
                    XmlElement inputName = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                        SVSEdgeTool.ConnectedInputNodeNameInnerText,
                        Convert.ToString(position), Convert.ToString(Input_Adjustable));
                    paramsRoot.AppendChild(inputName);
                }
            }

            // TopleftX
            XmlElement EdgeX = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                SVSEdgeTool.ShapeXNodeNameInnertext,
                Convert.ToString(TopLeftX));
            // In this layout the top-left params are written without an adjustable value.
            paramsRoot.AppendChild(EdgeX);

            // TopleftY
            XmlElement EdgeY = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                SVSEdgeTool.ShapeYNodeNameInnerText,
                Convert.ToString(TopLeftY));
            paramsRoot.AppendChild(EdgeY);


            XmlElement resultsEl = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                SVSEdgeTool.GetResultsNodeNameInnerText,
                Convert.ToString(GetResults), Convert.ToString(GetResult_Adjustable));
            // get_results holds GetResults as True or False, with GetResult_Adjustable as its
            // adjustable text.
            paramsRoot.AppendChild(resultsEl);


            XmlElement includedParamsEl = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                SVSEdgeTool.IncludedParamsNodeNameInnerText,
                Convert.ToString(GetBitMaskFromParamsList()), Convert.ToString(IncludedParams_Adjustable));
            // The mask is written in decimal. With every ParamsList flag true, the text is 65535.
            paramsRoot.AppendChild(includedParamsEl);

            return true;
        }

        //---------------------------------------------------------------
        public bool SetParamsFromXmlNode(ref XmlElement elToolNode, string version)
        {
            // Restores the tool from an XML tool element written by one of the GetParamsAsXmlNode
            // writers. Most missing elements raise NullReferenceException; only name_adjustable
            // and the per-param adjustable children are optional. Numbers that are not plain
            // integers raise FormatException from int.Parse.
            if (elToolNode == null)
                throw new SVSToolException("", ToolType);

            // Name
            XmlElement elName = (XmlElement)elToolNode.GetElementsByTagName(SVSEdgeTool.NameNodeName).Item(0);
            // GetElementsByTagName searches all descendants in document order. The tool's own name
            // element comes before params, whose param children also contain name elements, so
            // Item(0) finds the tool name in the layouts this class writes.
            ToolName = elName.InnerText;

            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                // New Name param adjustable
                XmlElement nameAdjustableEl = (XmlElement)elToolNode.GetElementsByTagName(SVSEdgeTool.NameAdjustableNodeName).Item(0);
                // A missing name_adjustable is only logged, and Name_Adjustable keeps its current
                // value.
                if (nameAdjustableEl != null)
                    Name_Adjustable = Convert.ToBoolean(nameAdjustableEl.InnerText);
                else
                    LogUtilities.NodeNotFoundMessage("EdgeTool", SVSEdgeTool.NameAdjustableNodeName);
            }

            // Params
            XmlElement paramsRoot = (XmlElement)elToolNode.GetElementsByTagName(ParamsNodeName).Item(0);

            // Roi
            XmlElement roiElement = (XmlElement)paramsRoot.GetElementsByTagName(SVSEdgeTool.RoiNodeName).Item(0);

            //Adjutsable
            if (InspVersion.CompareVersions(version, "2.0") >= 0)
            {
                // From 2.0 the ROI element must contain an adjustable child; if it does not, this
                // throws NullReferenceException.
                XmlElement roiAdjustable = (XmlElement)roiElement.GetElementsByTagName(SVSEdgeTool.InputParamAdjustableNodeName).Item(0);
                this.Roi_Adjustable = Convert.ToBoolean(roiAdjustable.InnerText);
            }

            // Direction
            if (InspVersion.CompareVersions(version, "2.1") >= 0)
                this.UseDirection = false;
            else
                this.UseDirection = true;

            // From 2.1 every XML ROI is loaded as a freely rotated ROI, whatever direction it was
            // saved with; older files are loaded in direction mode. The factory receives the
            // opposite of UseDirection.
            ROI roi = SVSToolFactory.CreateToolRoi(ToolType, !UseDirection);
            if (roi == null)
                throw new SVSToolException("", ToolType);

            // Shape
            int shape = int.Parse((((XmlElement)roiElement.GetElementsByTagName(SVSEdgeTool.ShapeRoiNodeName).Item(0))).InnerText);
            // The shape element is parsed for every version, so it must exist in every file, but
            // it is applied to the ROI only from 2.1.
            if (InspVersion.CompareVersions(version, "2.1") >= 0)
                roi.Type = shape;

            // int.Parse accepts only plain integers, so text such as 10.0 throws FormatException.
            int x = int.Parse((((XmlElement)roiElement.GetElementsByTagName(SVSEdgeTool.XRoiNodeName).Item(0))).InnerText);
            int y = int.Parse((((XmlElement)roiElement.GetElementsByTagName(SVSEdgeTool.YRoiNodeName).Item(0))).InnerText);
            int width = int.Parse((((XmlElement)roiElement.GetElementsByTagName(SVSEdgeTool.WRoiNodeName).Item(0))).InnerText);
            int height = int.Parse((((XmlElement)roiElement.GetElementsByTagName(SVSEdgeTool.HRoiNodeName).Item(0))).InnerText);

            // x and y always go to the reference location, including for a rotated ROI.
            roi.RifSize = new Size(width, height);
            roi.RifLocation = new Point(x, y);

            double alpha = ByteStreamUtilities.DoubleParser((((XmlElement)roiElement.GetElementsByTagName(SVSEdgeTool.AlphaRoiNodeName).Item(0))).InnerText);
            // In direction mode the rounded angle in degrees selects DIRECTION, and a value other
            // than 0, 90, 180 or 270 leaves DIRECTION as it was. In rotation mode the angle is
            // stored on the ROI unchanged.
            if (UseDirection)
            {
                ToolRoi = roi;

                switch (Convert.ToInt32(alpha))
                {
                    case 0:
                        DIRECTION = DIR_LEFT_RIGHT;
                        break;
                    case 180:
                        DIRECTION = DIR_RIGHT_LEFT;
                        break;
                    case 90:
                        DIRECTION = DIR_DOWN_UP;
                        break;
                    case 270:
                        DIRECTION = DIR_UP_DOWN;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                roi.Alpha = alpha;
            }
            ToolRoi = roi;	// link to tool

            // Input params
            XmlNodeList paramList = paramsRoot.GetElementsByTagName(SVSEdgeTool.InputParamNodeName);

            // The version ranges match those in GetParamsAsXmlNode, so each loader reads the
            // params its writer produced. A version above 2.2 and below 3.0 returns false after
            // the name and ROI have already been applied.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
            {
                return LoadXmlInputParams_10(paramList);
            }
            else
                if (InspVersion.CompareVersions(version, "2.1") <= 0)
            {
                return LoadXmlInputParams_20(paramList);
            }
                else
                    if (InspVersion.CompareVersions(version, "2.2") <= 0)
            {
                return LoadXmlInputParams_22(paramList);
            }
                    else
                        if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                return LoadXmlInputParams_30(paramList);
            }
            return false;
        }

        /// <summary>
        /// Loads 1.0/1.2 params by matching each param's name text against the known keys. Values
        /// are parsed with int.Parse or Convert.ToBoolean, and unknown names are logged and
        /// skipped.
        /// </summary>
        private bool LoadXmlInputParams_10(XmlNodeList paramList)
        {
            // Each param element must have name and value children; a missing one throws
            // NullReferenceException.
            foreach (XmlElement param in paramList)
            {
                XmlElement pNode = (XmlElement)param.GetElementsByTagName(SVSEdgeTool.InputParamNameNodeName).Item(0);
                XmlElement pNodeValue = (XmlElement)param.GetElementsByTagName(SVSEdgeTool.InputParamValueNodeName).Item(0);


                string paramName = pNode.InnerText;
                string paramValue = pNodeValue.InnerText;


                if (paramName.Equals(SVSEdgeTool.EdgeVariationNodeNameInnerText))
                {
                    EDGE_VARIATION = int.Parse(paramValue);
                }
                else
                if (paramName.Equals(SVSEdgeTool.ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(paramValue);
                }
                else
                    if (paramName.Equals(SVSEdgeTool.ThresholdAssNodeNameInnerText))
                {
                    THRESHOLD_ASS = int.Parse(paramValue);
                }
                    else
                        if (paramName.Equals(SVSEdgeTool.ThresholdSearchNodeNameInnerText))
                {
                    THRESHOLD_SEARCH = int.Parse(paramValue);
                }
                        else
                            if (paramName.Equals(SVSEdgeTool.ThresholdBarNodeNameInnerText))
                {
                    THRESHOLD_BAR = int.Parse(paramValue);
                }
                            else
                                if (paramName.Equals(SVSEdgeTool.DistMinNodeNameInnerText))
                {
                    DIST_MIN = int.Parse(paramValue);
                }
                                else
                                    if (paramName.Equals(SVSEdgeTool.DistMaxNodeNameInnerText))
                {
                    DIST_MAX = int.Parse(paramValue);
                }
                                    else
                                        LogUtilities.UnknownNodeFoundMessage("EdgeTool", "1.0", paramName);
            }
            // The clamp runs after the loop, so the order of the params in the file does not
            // change the result. With an up/down ROI 100 pixels high, a dist_max of 140 becomes
            // 100.
            switch (DIRECTION)
            {
                case DIR_LEFT:
                case DIR_RIGHT:
                    this.MAX_DIST_MAX = this._toolRoi.RifSize.Width;
                    break;
                case DIR_UP:
                case DIR_DOWN:
                    this.MAX_DIST_MAX = this._toolRoi.RifSize.Height;
                    break;
            }

            if (DIST_MIN > MAX_DIST_MAX)
            {
                DIST_MIN = MAX_DIST_MAX;
            }
            if (DIST_MAX > MAX_DIST_MAX)
            {
                DIST_MAX = MAX_DIST_MAX;
            }

            return true;
        }

        /// <summary>
        /// Loads 2.0/2.1 params: the 1.0 set plus an optional adjustable child on each param, and
        /// the shape_X and shape_Y top-left values. A missing adjustable child is logged under the
        /// param name joined to adjustable, for example dist_minadjustable, and the flag keeps its
        /// value.
        /// </summary>
        private bool LoadXmlInputParams_20(XmlNodeList paramList)
        {
            foreach (XmlElement param in paramList)
            {
                XmlElement pNode = (XmlElement)param.GetElementsByTagName(SVSEdgeTool.InputParamNameNodeName).Item(0);
                XmlElement pNodeValue = (XmlElement)param.GetElementsByTagName(SVSEdgeTool.InputParamValueNodeName).Item(0);
                XmlElement pNodeAdj = (XmlElement)param.GetElementsByTagName(SVSEdgeTool.InputParamAdjustableNodeName).Item(0);

                string paramName = pNode.InnerText;
                string paramValue = pNodeValue.InnerText;
                string paramAdjValue = "";

                if (pNodeAdj != null)
                {
                    paramAdjValue = pNodeAdj.InnerText;
                }

                if (paramName.Equals(SVSEdgeTool.EdgeVariationNodeNameInnerText))
                {
                    EDGE_VARIATION = int.Parse(paramValue);
                    if (pNodeAdj != null)
                        EdgeVariation_Adjustable = Convert.ToBoolean(paramAdjValue);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeTool", paramName + SVSEdgeTool.InputParamAdjustableNodeName);
                }
                else
                    if (paramName.Equals(SVSEdgeTool.ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(paramValue);
                    if (pNodeAdj != null)
                        NotGate_Adjustable = Convert.ToBoolean(paramAdjValue);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeTool", paramName + SVSEdgeTool.InputParamAdjustableNodeName);
                }
                    else
                        if (paramName.Equals(SVSEdgeTool.ThresholdAssNodeNameInnerText))
                {
                    THRESHOLD_ASS = int.Parse(paramValue);
                    if (pNodeAdj != null)
                        ThresholdAss_Adjustable = Convert.ToBoolean(paramAdjValue);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeTool", paramName + SVSEdgeTool.InputParamAdjustableNodeName);
                }
                        else
                            if (paramName.Equals(SVSEdgeTool.ThresholdSearchNodeNameInnerText))
                {
                    THRESHOLD_SEARCH = int.Parse(paramValue);
                    if (pNodeAdj != null)
                        ThresholdSearch_Adjustable = Convert.ToBoolean(paramAdjValue);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeTool", paramName + SVSEdgeTool.InputParamAdjustableNodeName);
                }
                            else
                                if (paramName.Equals(SVSEdgeTool.ThresholdBarNodeNameInnerText))
                {
                    THRESHOLD_BAR = int.Parse(paramValue);
                    if (pNodeAdj != null)
                        ThresholdBar_Adjustable = Convert.ToBoolean(paramAdjValue);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeTool", paramName + SVSEdgeTool.InputParamAdjustableNodeName);
                }
                                else
                                    if (paramName.Equals(SVSEdgeTool.DistMinNodeNameInnerText))
                {
                    DIST_MIN = int.Parse(paramValue);
                    if (pNodeAdj != null)
                        DistMin_Adjustable = Convert.ToBoolean(paramAdjValue);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeTool", paramName + SVSEdgeTool.InputParamAdjustableNodeName);
                }
                                    else
                                        if (paramName.Equals(SVSEdgeTool.DistMaxNodeNameInnerText))
                {
                    DIST_MAX = int.Parse(paramValue);
                    if (pNodeAdj != null)
                        DistMax_Adjustable = Convert.ToBoolean(paramAdjValue);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeTool", paramName + SVSEdgeTool.InputParamAdjustableNodeName);
                }
                                        else
                                            if (paramName.Equals(SVSEdgeTool.ShapeXNodeNameInnertext))
                {
                    // Top-left values go through DoubleParser and keep their fractional part,
                    // unlike the stream readers.
                    TopLeftX = ByteStreamUtilities.DoubleParser(paramValue);
                }
                                            else
                                                if (paramName.Equals(SVSEdgeTool.ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(paramValue);
                }
                                                else
                                                    LogUtilities.UnknownNodeFoundMessage("EdgeTool", "2.0", paramName);
            }

            // Gestione delle distanze
            switch (DIRECTION)
            {
                case DIR_LEFT:
                case DIR_RIGHT:
                    this.MAX_DIST_MAX = this._toolRoi.RifSize.Width;
                    break;
                case DIR_UP:
                case DIR_DOWN:
                    this.MAX_DIST_MAX = this._toolRoi.RifSize.Height;
                    break;
            }

            if (DIST_MIN > MAX_DIST_MAX)
            {
                DIST_MIN = MAX_DIST_MAX;
            }
            if (DIST_MAX > MAX_DIST_MAX)
            {
                DIST_MAX = MAX_DIST_MAX;
            }

            return true;
        }

        /// <summary>
        /// Loads 2.2 params: the 2.0 set plus the input_name entries.
        /// </summary>
        private bool LoadXmlInputParams_22(XmlNodeList paramList)
        {
            foreach (XmlElement param in paramList)
            {
                XmlElement pNode = (XmlElement)param.GetElementsByTagName(SVSEdgeTool.InputParamNameNodeName).Item(0);
                XmlElement pNodeValue = (XmlElement)param.GetElementsByTagName(SVSEdgeTool.InputParamValueNodeName).Item(0);
                XmlElement pNodeAdj = (XmlElement)param.GetElementsByTagName(SVSEdgeTool.InputParamAdjustableNodeName).Item(0);

                string paramName = pNode.InnerText;
                string paramValue = pNodeValue.InnerText;
                string paramAdjValue = "";

                if (pNodeAdj != null)
                {
                    paramAdjValue = pNodeAdj.InnerText;
                }

                if (paramName.Equals(SVSEdgeTool.EdgeVariationNodeNameInnerText))
                {
                    EDGE_VARIATION = int.Parse(paramValue);
                    if (pNodeAdj != null)
                        EdgeVariation_Adjustable = Convert.ToBoolean(paramAdjValue);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeTool", paramName + SVSEdgeTool.InputParamAdjustableNodeName);
                }
                else
                    if (paramName.Equals(SVSEdgeTool.ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(paramValue);
                    if (pNodeAdj != null)
                        NotGate_Adjustable = Convert.ToBoolean(paramAdjValue);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeTool", paramName + SVSEdgeTool.InputParamAdjustableNodeName);
                }
                    else
                        if (paramName.Equals(SVSEdgeTool.ThresholdAssNodeNameInnerText))
                {
                    THRESHOLD_ASS = int.Parse(paramValue);
                    if (pNodeAdj != null)
                        ThresholdAss_Adjustable = Convert.ToBoolean(paramAdjValue);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeTool", paramName + SVSEdgeTool.InputParamAdjustableNodeName);
                }
                        else
                            if (paramName.Equals(SVSEdgeTool.ThresholdSearchNodeNameInnerText))
                {
                    THRESHOLD_SEARCH = int.Parse(paramValue);
                    if (pNodeAdj != null)
                        ThresholdSearch_Adjustable = Convert.ToBoolean(paramAdjValue);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeTool", paramName + SVSEdgeTool.InputParamAdjustableNodeName);
                }
                            else
                                if (paramName.Equals(SVSEdgeTool.ThresholdBarNodeNameInnerText))
                {
                    THRESHOLD_BAR = int.Parse(paramValue);
                    if (pNodeAdj != null)
                        ThresholdBar_Adjustable = Convert.ToBoolean(paramAdjValue);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeTool", paramName + SVSEdgeTool.InputParamAdjustableNodeName);
                }
                                else
                                    if (paramName.Equals(SVSEdgeTool.DistMinNodeNameInnerText))
                {
                    DIST_MIN = int.Parse(paramValue);
                    if (pNodeAdj != null)
                        DistMin_Adjustable = Convert.ToBoolean(paramAdjValue);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeTool", paramName + SVSEdgeTool.InputParamAdjustableNodeName);
                }
                                    else
                                        if (paramName.Equals(SVSEdgeTool.DistMaxNodeNameInnerText))
                {
                    DIST_MAX = int.Parse(paramValue);
                    if (pNodeAdj != null)
                        DistMax_Adjustable = Convert.ToBoolean(paramAdjValue);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeTool", paramName + SVSEdgeTool.InputParamAdjustableNodeName);
                }
                                        else
                                            if (paramName.Equals(SVSEdgeTool.ConnectedInputNodeNameInnerText))
                {
                    // Positions are appended to inputsPositions and the list is not cleared here,
                    // so it has to be empty before the load if earlier entries must not remain.
                    inputsPositions.Add(int.Parse(paramValue));
                }
                                            else
                                                if (paramName.Equals(SVSEdgeTool.ShapeXNodeNameInnertext))
                {
                    TopLeftX = ByteStreamUtilities.DoubleParser(paramValue);
                }
                                                else
                                                    if (paramName.Equals(SVSEdgeTool.ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(paramValue);
                }
                                                    else
                                                        LogUtilities.UnknownNodeFoundMessage("EdgeTool", "2.2", paramName);
            }

            // Gestione delle distanze
            switch (DIRECTION)
            {
                case DIR_LEFT:
                case DIR_RIGHT:
                    this.MAX_DIST_MAX = this._toolRoi.RifSize.Width;
                    break;
                case DIR_UP:
                case DIR_DOWN:
                    this.MAX_DIST_MAX = this._toolRoi.RifSize.Height;
                    break;
            }

            if (DIST_MIN > MAX_DIST_MAX)
            {
                DIST_MIN = MAX_DIST_MAX;
            }
            if (DIST_MAX > MAX_DIST_MAX)
            {
                DIST_MAX = MAX_DIST_MAX;
            }

            return true;
        }

        /// <summary>
        /// Loads 3.0 params: the 2.2 set plus adjustable flags on the inputs, and the get_results
        /// and included_params entries.
        /// </summary>
        private bool LoadXmlInputParams_30(XmlNodeList paramList)
        {
            foreach (XmlElement param in paramList)
            {
                XmlElement pNode = (XmlElement)param.GetElementsByTagName(SVSEdgeTool.InputParamNameNodeName).Item(0);
                XmlElement pNodeValue = (XmlElement)param.GetElementsByTagName(SVSEdgeTool.InputParamValueNodeName).Item(0);
                XmlElement pNodeAdj = (XmlElement)param.GetElementsByTagName(SVSEdgeTool.InputParamAdjustableNodeName).Item(0);


                string paramName = pNode.InnerText;
                string paramValue = pNodeValue.InnerText;
                string paramAdjValue = "";

                if (pNodeAdj != null)
                {
                    paramAdjValue = pNodeAdj.InnerText;
                }

                if (paramName.Equals(SVSEdgeTool.EdgeVariationNodeNameInnerText))
                {
                    EDGE_VARIATION = int.Parse(paramValue);
                    if (pNodeAdj != null)
                        EdgeVariation_Adjustable = Convert.ToBoolean(paramAdjValue);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeTool", paramName + SVSEdgeTool.InputParamAdjustableNodeName);
                }
                else
                    if (paramName.Equals(SVSEdgeTool.ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(paramValue);
                    if (pNodeAdj != null)
                        NotGate_Adjustable = Convert.ToBoolean(paramAdjValue);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeTool", paramName + SVSEdgeTool.InputParamAdjustableNodeName);
                }
                    else
                        if (paramName.Equals(SVSEdgeTool.ThresholdAssNodeNameInnerText))
                {
                    THRESHOLD_ASS = int.Parse(paramValue);
                    if (pNodeAdj != null)
                        ThresholdAss_Adjustable = Convert.ToBoolean(paramAdjValue);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeTool", paramName + SVSEdgeTool.InputParamAdjustableNodeName);
                }
                        else
                            if (paramName.Equals(SVSEdgeTool.ThresholdSearchNodeNameInnerText))
                {
                    THRESHOLD_SEARCH = int.Parse(paramValue);
                    if (pNodeAdj != null)
                        ThresholdSearch_Adjustable = Convert.ToBoolean(paramAdjValue);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeTool", paramName + SVSEdgeTool.InputParamAdjustableNodeName);
                }
                            else
                                if (paramName.Equals(SVSEdgeTool.ThresholdBarNodeNameInnerText))
                {
                    THRESHOLD_BAR = int.Parse(paramValue);
                    if (pNodeAdj != null)
                        ThresholdBar_Adjustable = Convert.ToBoolean(paramAdjValue);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeTool", paramName + SVSEdgeTool.InputParamAdjustableNodeName);
                }
                                else
                                    if (paramName.Equals(SVSEdgeTool.DistMinNodeNameInnerText))
                {
                    DIST_MIN = int.Parse(paramValue);
                    if (pNodeAdj != null)
                        DistMin_Adjustable = Convert.ToBoolean(paramAdjValue);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeTool", paramName + SVSEdgeTool.InputParamAdjustableNodeName);
                }
                                    else
                                        if (paramName.Equals(SVSEdgeTool.DistMaxNodeNameInnerText))
                {
                    DIST_MAX = int.Parse(paramValue);
                    if (pNodeAdj != null)
                        DistMax_Adjustable = Convert.ToBoolean(paramAdjValue);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeTool", paramName + SVSEdgeTool.InputParamAdjustableNodeName);
                }
                                        else
                                            if (paramName.Equals(SVSEdgeTool.ConnectedInputNodeNameInnerText))
                {
                    // Every input_name param carries its own adjustable child, and the last one
                    // read decides Input_Adjustable.
                    inputsPositions.Add(int.Parse(paramValue));
                    if (pNodeAdj != null)
                        Input_Adjustable = Convert.ToBoolean(paramAdjValue);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeTool", paramName + SVSEdgeTool.InputParamAdjustableNodeName);
                }
                                            else
                                                if (paramName.Equals(SVSEdgeTool.ShapeXNodeNameInnertext))
                {
                    TopLeftX = ByteStreamUtilities.DoubleParser(paramValue);
                }
                                                else
                                                    if (paramName.Equals(SVSEdgeTool.ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(paramValue);
                }
                                                    else
                                                        if (paramName.Equals(SVSEdgeTool.GetResultsNodeNameInnerText))
                {
                    // Assigned through the GetResults property, while the 3.0 stream reader writes
                    // the getResults field.
                    GetResults = Convert.ToBoolean(paramValue);
                    if (pNodeAdj != null)
                        GetResult_Adjustable = Convert.ToBoolean(paramAdjValue);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeTool", paramName + SVSEdgeTool.InputParamAdjustableNodeName);
                }
                                                        else
                                                            if (paramName.Equals(SVSEdgeTool.IncludedParamsNodeNameInnerText))
                {
                    // Convert.ToUInt16 accepts decimal text from 0 to 65535 and throws
                    // OverflowException for larger values. The mask then overwrites all nine
                    // ParamsList flags.
                    ushort mask = Convert.ToUInt16(paramValue);
                    SetParamsListFromBitMask(mask);

                    if (pNodeAdj != null)
                        IncludedParams_Adjustable = Convert.ToBoolean(paramAdjValue);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeTool", paramName + SVSEdgeTool.InputParamAdjustableNodeName);
                }
                                                                else
                                                                    LogUtilities.UnknownNodeFoundMessage("EdgeTool", "3.0", paramName);
            }

            // Gestione delle distanze
            switch (DIRECTION)
            {
                case DIR_LEFT:
                case DIR_RIGHT:
                    this.MAX_DIST_MAX = this._toolRoi.RifSize.Width;
                    break;
                case DIR_UP:
                case DIR_DOWN:
                    this.MAX_DIST_MAX = this._toolRoi.RifSize.Height;
                    break;
            }

            if (DIST_MIN > MAX_DIST_MAX)
            {
                DIST_MIN = MAX_DIST_MAX;
            }
            if (DIST_MAX > MAX_DIST_MAX)
            {
                DIST_MAX = MAX_DIST_MAX;
            }

            return true;
        }
        
        /// <summary>
        /// Builds five localized lines: tool name, execution time, passed parts, failed parts and
        /// total parts. The percentages stay 0 when PartCounter is 0, which avoids dividing by
        /// zero.
        /// </summary>
        public string[] Statistics(System.Globalization.CultureInfo culture)
        {
            System.Resources.ResourceManager resourceLib = new System.Resources.ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", this.GetType().Assembly);

            string[] retStats = new string[5];

            double execTime = ExecutionTime;
            double passPercentage = 0.0;
            double failPercentage = 0.0;

            if (PartCounter != 0)
            {
                // Example: 2 passed out of 3 gives 66.67, which is shown rounded as 67%. Pass and
                // fail are each computed against the total, not against each other.
                passPercentage = Convert.ToDouble(PartPassCounter) / Convert.ToDouble(PartCounter) * 100.0;
                failPercentage = Convert.ToDouble(PartFailCounter) / Convert.ToDouble(PartCounter) * 100.0;
            }

            retStats[0] = this.ToolName;
            // The execution time is formatted with two decimals in the current culture, so 3.14159
            // is shown as 3.14 ms.
            retStats[1] = String.Format("{0:0.00}", execTime) + " ms";
            // The passed and failed lines use the same localized unit word as the total line.
            retStats[2] = PartPassCounter + " " + resourceLib.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(passPercentage) + "% )";
            retStats[3] = PartFailCounter + " " + resourceLib.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(failPercentage) + "% )";
            retStats[4] = PartCounter + " " + resourceLib.GetString("inspParams_partUnits", culture);

            return retStats;
        }

        // Routine di conversione della versione del tool di ricerca bordo
       
        //---------------------------------------------------------------
        public bool ConvertVersion(string newVersion)
        {
            // Converts between the two ROI models: a target of 2.0 or earlier needs a direction
            // ROI, and a target of 2.1 or later needs a rotated one. A target between the two
            // returns false. When the ROI is already in the needed model, the method returns true
            // without changing anything.
            if (InspVersion.CompareVersions(newVersion, "2.0") <= 0)
            {
                // Only a rotated ROI needs converting here; a tool already in direction mode is
                // left as it is.
                if (!UseDirection)
                {
                    ROI newToolRoi = SVSToolFactory.CreateToolRoi(ToolType, false);
                    if (newToolRoi == null)
                        return false;

                    int width;
                    int height = 0;
                    // Snaps the rotation to a multiple of 90, with ties rounded to even: 100 gives
                    // 90, 135 gives 180, and 225 also gives 180. Results other than 0, 90, 180 and
                    // 270, such as 360 or -90, fall back to left.
                    int alpha = Convert.ToInt32(ToolRoi.Alpha / 90) * 90;

                    switch (alpha)
                    {
                        case 0:
                            _direction = DIR_LEFT;
                            width = ToolRoi.RifSize.Width;
                            height = ToolRoi.RifSize.Height;
                            break;
                        case 180:
                            _direction = DIR_RIGHT;
                            width = ToolRoi.RifSize.Width;
                            height = ToolRoi.RifSize.Height;
                            break;
                        case 90:
                            _direction = DIR_UP;
                            // For up and down, width and height are swapped, as the stream writers
                            // do for vertical directions.
                            width = ToolRoi.RifSize.Height;
                            height = ToolRoi.RifSize.Width;
                            break;
                        case 270:
                            _direction = DIR_DOWN;
                            width = ToolRoi.RifSize.Height;
                            height = ToolRoi.RifSize.Width;
                            break;
                        default:
                            _direction = DIR_LEFT;
                            width = ToolRoi.RifSize.Width;
                            height = ToolRoi.RifSize.Height;
                            break;
                    }
                    // The new ROI keeps the old centre and shape, with its rotation reset to 0.
                    newToolRoi.Alpha = 0;
                    newToolRoi.RifSize = new Size(width, height);
                    newToolRoi.RifCenterLocation = ToolRoi.RifCenterLocation;
                    newToolRoi.Type = ToolRoi.Type;

                    this.USE_DIRECTION = true;
                    // The new ROI replaces the old one only after it is fully set up. A factory
                    // failure returns false earlier and leaves the tool unchanged.
                    this.ToolRoi = newToolRoi;
                }

                return true;
            }
            else
                if (InspVersion.CompareVersions(newVersion, "2.1") >= 0)
            {
                if (UseDirection)
                {
                    // The reverse conversion turns the direction into a rotation in degrees (left
                    // 0, right 180, up 90, down 270) and swaps width and height for up and down.
                    ROI newToolRoi = SVSToolFactory.CreateToolRoi(ToolType, true);
                    if (newToolRoi == null)
                        return false;

                    int width;
                    int height = 0;

                    switch (DIRECTION)
                    {
                        case DIR_LEFT:
                            newToolRoi.Alpha = 0;
                            width = ToolRoi.RifSize.Width;
                            height = ToolRoi.RifSize.Height;
                            break;
                        case DIR_RIGHT:
                            newToolRoi.Alpha = 180;
                            width = ToolRoi.RifSize.Width;
                            height = ToolRoi.RifSize.Height;
                            break;
                        case DIR_UP:
                            newToolRoi.Alpha = 90;
                            width = ToolRoi.RifSize.Height;
                            height = ToolRoi.RifSize.Width;
                            break;
                        case DIR_DOWN:
                            newToolRoi.Alpha = 270;
                            width = ToolRoi.RifSize.Height;
                            height = ToolRoi.RifSize.Width;
                            break;
                        default:
                            newToolRoi.Alpha = 0;
                            width = ToolRoi.RifSize.Width;
                            height = ToolRoi.RifSize.Height;
                            break;
                    }
                    newToolRoi.RifSize = new Size(width, height);
                    newToolRoi.RifCenterLocation = ToolRoi.RifCenterLocation;

                    // DIRECTION is reset to left-to-right, because the angle now carries the
                    // orientation.
                    _direction = DIR_LEFT_RIGHT;

                    this.USE_DIRECTION = false;
                    this.ToolRoi = newToolRoi;
                }
                return true;
            }
            else 
                return false;
        }

        /// <summary>
        /// Builds the 16-bit mask from ParamsList. Starting from 0xFFFF leaves set every bit that
        /// has no ParamsList entry. Each entry applies MaskSet or MaskUnSet with its bit from
        /// BitParamsTable. Example: all nine flags true except resX (bit 6) gives 0xFFBF, which is
        /// 65471.
        /// </summary>
        protected ushort GetBitMaskFromParamsList()
        {
            ushort mask = 0xFFFF;

            // A ParamsList key that is missing from BitParamsTable throws KeyNotFoundException.
            foreach (KeyValuePair<string, bool> kvp in this.ParamsList)
            {
                if (kvp.Value)
                    ByteStreamUtilities.MaskSet(ref mask, BitParamsTable[kvp.Key]);
                else
                    ByteStreamUtilities.MaskUnSet(ref mask, BitParamsTable[kvp.Key]);
            }

            return mask;
        }

        /// <summary>
        /// Sets each of the nine BitParamsTable keys in ParamsList from its bit, adding any key the
        /// dictionary lacks; bits 9 to 15 are ignored. Example: a mask of 0x0003 makes toolName and
        /// logicResult true and the other seven false.
        /// </summary>
        protected void SetParamsListFromBitMask(ushort mask)
        {
            foreach (string key in this.BitParamsTable.Keys) 
            {
                     this.ParamsList[key] = ByteStreamUtilities.MaskTest(mask, BitParamsTable[key]);
            }
        }

        /// <summary>
        /// An explicit interface implementation, so it is not reachable through this.ParamsList. A
        /// caller holding an SVSInspectionElement gets the inherited dictionary, the same one the
        /// mask methods read and write through this.ParamsList.
        /// </summary>
        Dictionary<string, bool> SVSInspectionElement.ParamsList
        {
            get
            {
                return base.ParamsList;
            }
        }
    }
}
