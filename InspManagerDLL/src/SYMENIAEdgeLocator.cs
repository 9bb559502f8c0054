/*
 * Adapts the EdgeLocator vision tool to the inspection-element contract. It turns the tool's ROI,
 * scan direction, thresholds, distance limits, connected inputs and result-selection mask into
 * versioned byte streams and XML nodes, and rebuilds the tool from the same forms. It also takes
 * in execution results and pass/fail counters sent back as streams. GetParamsAsStream,
 * SetParamsFromStream, GetParamsAsXmlNode and SetParamsFromXmlNode each compare the version string
 * and hand off to one per-version routine, so a writer and its matching reader must keep the same
 * field order. In directional mode the ROI travels as a corner point, a size and a right-angle
 * rotation, and readers invert that mapping; otherwise it travels as a center, a size and a free
 * angle. ConvertVersion moves the ROI between these two forms, and every parameter reader caps the
 * distance limits against the ROI once it has been rebuilt.
 */
using SYMENIAToolFactory = InspManagerDLL.SVSToolFactory;
using SYMENIAInspectionElement = InspManagerDLL.SVSInspectionElement;
using System;using System.IO;using System.Xml;using System.Text;using System.Drawing;using Microsoft.Win32;using System.Resources;using System.Globalization;using System.Collections; using System.Collections.Generic; using InspManagerDLL; using WPFResourceLibrary.Shared; using VisionToolLibrary5;using VisionToolLibrary5.Utils;namespace InspManagerDLL
{
    /// <summary>
    /// Inherits the edge-search state (ROI, DIRECTION, thresholds, DIST_MIN/DIST_MAX, results,
    /// counters) from EdgeLocator and exposes it through the inspection-element interface. Readers
    /// overwrite the inherited members one after another, so an exception partway through a read
    /// leaves a mix of old and new values; nothing is rolled back.
    /// </summary>
    public class SYMENIAEdgeLocator : EdgeLocator, SYMENIAInspectionElement
    {
        #region Atributos

        //Node names
        private const String NameNodeName = "name";
        /// <summary>
        /// Element names for the XML form. GetElementsByTagName searches all descendants, and
        /// NameNodeName serves both the tool's own name and the name child of every param. The
        /// reader takes the first match, so it relies on writers placing the tool-level name
        /// element before the params element in document order.
        /// </summary>
        private const String TypeNodeName = "type";
        private const String ParamsNodeName = "params";
        private const String RoiNodeName   = "roi";
        private const String XRoiNodeName = "x";
        private const String YRoiNodeName = "y";
        private const String WRoiNodeName = "width";
        private const String HRoiNodeName = "height";
        private const String AlphaRoiNodeName = "alpha";
        private const String ShapeRoiNodeName = "shape";
        /// <summary>
        /// Written only by the 3.0 XML writer, as a sibling of the name element, and read only for
        /// versions 3.0 and later.
        /// </summary>
        private const String NameAdjustableNodeName = "name_adjustable";
        private const String InputParamNodeName = "param";
        private const String InputParamNameNodeName = "name";
        private const String InputParamValueNodeName = "value";
        private const String InputParamAdjustableNodeName = "adjustable";
        /// <summary>
        /// These are values found inside a param's name child, not element names. The loaders
        /// compare that text against these strings to decide which field the sibling value element
        /// fills, and any text matching none of them is logged as unknown.
        /// </summary>
        private const String EdgeVariationNodeNameInnerText		= "edge_variation";
        private const String ThresholdAssNodeNameInnerText		= "threshold_ass";
        private const String ThresholdSearchNodeNameInnerText	= "threshold_search";
        private const String ThresholdBarNodeNameInnerText		= "threshold_bar";
        private const String DistMinNodeNameInnerText			= "dist_min";
        private const String DistMaxNodeNameInnerText			= "dist_max";
        private const String ReversedNodeNameInnerText			= "reversed_logic";
        /// <summary>
        /// One param with this name is emitted for each connected input that is present in
        /// allowedInputs. Its value is that input's index in allowedInputs, which the loaders
        /// append to inputsPositions.
        /// </summary>
        private const String ConnectedInputNodeNameInnerText	    = "input_name";
        /// <summary>
        /// shape_X and shape_Y carry TopLeftX and TopLeftY. The loaders parse them with
        /// DoubleParser rather than Int32.Parse, while the stream writers send them as int casts.
        /// </summary>
        private const String ShapeXNodeNameInnertext = "shape_X";
        private const String ShapeYNodeNameInnerText = "shape_Y";
        /// <summary>
        /// get_results holds the GetResults flag as a boolean string (True or False) and is read
        /// back with Convert.ToBoolean.
        /// </summary>
        private const String GetResultsNodeNameInnerText = "get_results";
        /// <summary>
        /// included_params holds the UInt16 selection mask as a decimal string. It is parsed back
        /// with Convert.ToUInt16, so the text must be a whole number from 0 to 65535.
        /// </summary>
        private const String IncludedParamsNodeNameInnerText = "included_params";

        /// <summary>
        /// Last size computed by GetToolDim. Every call overwrites it, so the initial 311 is only
        /// what the field holds before the first call and is never used as a fallback.
        /// </summary>
        private int TOOLDIM = 311;
        private const int TOOLENOFFSET = 0;		//Offset entre parâmetros e resultados
        /// <summary>
        /// Trailing byte count left out of the length field. Both stream paths set it to 4 when the
        /// version string is exactly "1.0" or "1.2" and to 0 otherwise, just before the length is
        /// written or compared.
        /// </summary>
        private int TOOLENDIM = 4;
        private const int TOOLNAMEDIM = 256;			// Dimensão, em bytes, do campo do nome da ferramenta.
        /// <summary>
        /// Scratch value that GetToolInputParamsNumber rewrites on every call; the initial 9 is the
        /// same default that method restores first.
        /// </summary>
        private int TOOLINPUTPARAMSNUMBER = 9;           //Number of input parameters

        //Bit mask constants
        protected Dictionary<String, UInt16> BitParamsTable;

        #endregion

        #region Construtores

        /// <summary>
        /// Marks the tool as an edge locator and builds the name-to-bit table behind the 3.0
        /// included_params mask, which the stream and XML forms both use.
        /// </summary>
        public SYMENIAEdgeLocator()
        {
            toolType = ToolType.EdgeLocator;
            BitParamsTable = new Dictionary<string,UInt16>();
            // Keys are the result names that can be selected in ParamsList, and values are
            // single-bit flags 1, 2, 4 up to 256, so the nine entries use bits 0 through 8 of the
            // 16-bit mask. GetBitMaskFromParamsList looks up every ParamsList key here with the
            // indexer, so a ParamsList key missing from this table throws KeyNotFoundException.
            BitParamsTable.Add("toolName",(1));      //1
            BitParamsTable.Add("logicResult",(2));        //2
            BitParamsTable.Add("ROI_X",(4));              //4
            BitParamsTable.Add("ROI_Y",(8));              //8
            BitParamsTable.Add("ROI_alpha",(16));
            BitParamsTable.Add("varType",(32));           //32
            BitParamsTable.Add("resX",(64));              //64
            BitParamsTable.Add("resY",(128));              //128
            BitParamsTable.Add("peakIndex",(256));      //256
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Returns the byte size of the parameter block for a version and stores it in TOOLDIM.
        /// Each branch adds fixed field widths to the encoded name length: a 5 is a type byte plus
        /// an int32, a 9 a type byte plus a double, and from 2.0 a leading adjustable byte turns
        /// these into 6 and 10. The name is measured in ASCII up to 2.0 and in UTF-8 from 2.1, so a
        /// letter such as é counts one byte in the first case and two in the second.
        /// </summary>
        public int GetToolDim(string version)
        {
            //For OMR algorithm only
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
            {
                // toolDim (uint32): 4 bytes
                // toolOffset (int32): 4 bytes
                // nameLength (byte): 1 byte
                // name (nameLength bytes): nameLength bytes
                // paramsLength (byte): 1 byte
                // paramX params:
                //  -> X_ROI_TopLeft (int32): 4 bytes type(uchar): 1 byte
                //  -> Y_ROI_TopLeft (int32): 4 bytes, type(uchar): 1 byte
                //  -> Width_ROI (int32): 4 bytes type(uchar): 1 byte
                //  -> Height_ROI (int32): 4 bytes type(uchar): 1 byte
                //  -> ROI_Orientation (int32): 4 bytes type(uchar): 1 byte
                //  -> Edge_Variation (int32): 4 bytes type(uchar): 1 byte
                //  -> Threshold_Absolute (int32): 4 bytes
                //  -> Threshold_Search (int32): 4 bytes
                //  -> Distance_Min (int32): 4 bytes
                //  -> Distance_Max (int32): 4 bytes
                TOOLDIM = 10				/* toolDim + toolOffSet + nameLength + paramsLength + numParams */
                        + Encoding.ASCII.GetBytes(ToolName).Length + 1
                        + 5 /* ROI_TopLeft_X */
                        + 5 /* ROI_TopLeft_Y */
                        + 5 /* ROI_Width */
                        + 5 /* ROI_Height */
                        + 9 /* ROI_Alpha */
                        + 5 /* Edge_Variation */
                        + 5 /* Threshold_Absolute */
                        + 5 /* Threshold_Search */
                        + 5 /* Threshold_Bar */
                        + 9 /* Distance_Min */
                        + 9; /* Distance_Max */
            }
            //For inspection control application only
            else if (InspVersion.CompareVersions(version, "2.0") == 0)
            {
                // toolDim (uint32): 4 bytes
                // toolOffset (int32): 4 bytes
                // nameLength (byte): 1 byte
                // name (nameLength bytes): nameLength bytes
                // paramsLength (byte): 1 byte
                // paramX params:
                //  -> X_ROI_TopLeft (int32): 4 bytes type(uchar): 1 byte
                //  -> Y_ROI_TopLeft (int32): 4 bytes, type(uchar): 1 byte
                //  -> Width_ROI (int32): 4 bytes type(uchar): 1 byte
                //  -> Height_ROI (int32): 4 bytes type(uchar): 1 byte
                //  -> ROI_Orientation (int32): 4 bytes type(uchar): 1 byte
                //  -> Edge_Variation (int32): 4 bytes type(uchar): 1 byte
                //  -> Threshold_Absolute (int32): 4 bytes
                //  -> Threshold_Search (int32): 4 bytes
                //  -> Distance_Min (int32): 4 bytes
                //  -> Distance_Max (int32): 4 bytes
                TOOLDIM = 10 /* toolDim + toolOffSet + nameLength + paramsLength + numParams */
                        + Encoding.ASCII.GetBytes(ToolName).Length + 1
                        + 1 /*Roi_bool*/
                        + 5 /* ROI_TopLeft_X */
                        + 5 /* ROI_TopLeft_Y */
                        + 5 /* ROI_Width */
                        + 5 /* ROI_Height */
                        + 9 /* ROI_Alpha */
                        + 6 /*EdgeVariation (adjustable, parameter) */
                        + 6 /*ThresholdAbs (adjustable, parameter) */
                        + 6 /*ThresholdSearch (adjustable, parameter) */
                        + 6 /*ThresholdBar (adjustable, parameter) */
                        + 10 /*DistMin (adjustable, parameter) */
                        + 10; /*DistMax (adjustable, parameter) */
            }
            else if (InspVersion.CompareVersions(version, "2.1") == 0)
            {
                // toolDim (uint32): 4 bytes
                // toolOffset (int32): 4 bytes
                // nameLength (byte): 1 byte
                // name (nameLength bytes): nameLength bytes
                // paramsLength (byte): 1 byte
                // paramX params:
                //  -> X_ROI_TopLeft (int32): 4 bytes type(uchar): 1 byte
                //  -> Y_ROI_TopLeft (int32): 4 bytes, type(uchar): 1 byte
                //  -> Width_ROI (int32): 4 bytes type(uchar): 1 byte
                //  -> Height_ROI (int32): 4 bytes type(uchar): 1 byte
                //  -> ROI_Orientation (int32): 4 bytes type(uchar): 1 byte
                //  -> Edge_Variation (int32): 4 bytes type(uchar): 1 byte
                //  -> Threshold_Absolute (int32): 4 bytes
                //  -> Threshold_Search (int32): 4 bytes
                //  -> Distance_Min (int32): 4 bytes
                //  -> Distance_Max (int32): 4 bytes
                TOOLDIM = 10 /* toolDim + toolOffSet + nameLength + paramsLength + numParams */
                        + Encoding.UTF8.GetBytes(ToolName).Length + 1
                        + 1 /*Roi_bool*/
                        + 5 /* ROI_TopLeft_X */
                        + 5 /* ROI_TopLeft_Y */
                        + 5 /* ROI_Width */
                        + 5 /* ROI_Height */
                        + 9 /* ROI_Alpha */
                        + 5 /* ROI type */
                        + 2 /* UseDirection */
                        + 3 /*reversed logic (adjustable, parameter) */
                        + 6 /*EdgeVariation (adjustable, parameter) */
                        + 6 /*ThresholdAbs (adjustable, parameter) */
                        + 6 /*ThresholdSearch (adjustable, parameter) */
                        + 6 /*ThresholdBar (adjustable, parameter) */
                        + 10 /*DistMin (adjustable, parameter) */
                        + 10 /*DistMax (adjustable, parameter) */
                        + 4 /*Top left X position */
                        + 4; /*Top left Y position */
            }
            else if (InspVersion.CompareVersions(version, "2.2") == 0)
            {
                // toolDim (uint32): 4 bytes
                // toolOffset (int32): 4 bytes
                // nameLength (byte): 1 byte
                // name (nameLength bytes): nameLength bytes
                // paramsLength (byte): 1 byte
                // paramX params:
                //  -> X_ROI_TopLeft (int32): 4 bytes type(uchar): 1 byte
                //  -> Y_ROI_TopLeft (int32): 4 bytes, type(uchar): 1 byte
                //  -> Width_ROI (int32): 4 bytes type(uchar): 1 byte
                //  -> Height_ROI (int32): 4 bytes type(uchar): 1 byte
                //  -> ROI_Orientation (int32): 4 bytes type(uchar): 1 byte
                //  -> Edge_Variation (int32): 4 bytes type(uchar): 1 byte
                //  -> Threshold_Absolute (int32): 4 bytes
                //  -> Threshold_Search (int32): 4 bytes
                //  -> Distance_Min (int32): 4 bytes
                //  -> Distance_Max (int32): 4 bytes
                TOOLDIM = 10 /* toolDim + toolOffSet + nameLength + paramsLength + connectedInputs*/
                        + Encoding.UTF8.GetBytes(ToolName).Length + 1
                        + 1 /*Roi_bool*/
                        + 5 /* ROI_TopLeft_X */
                        + 5 /* ROI_TopLeft_Y */
                        + 5 /* ROI_Width */
                        + 5 /* ROI_Height */
                        + 9 /* ROI_Alpha */
                        + 5 /* ROI type */
                        + 2 /* UseDirection */
                        + 3 /*reversed logic (adjustable, parameter) */
                        + 6 /*EdgeVariation (adjustable, parameter) */
                        + 6 /*ThresholdAbs (adjustable, parameter) */
                        + 6 /*ThresholdSearch (adjustable, parameter) */
                        + 6 /*ThresholdBar (adjustable, parameter) */
                        + 10 /*DistMin (adjustable, parameter) */
                        + 10 /*DistMax (adjustable, parameter) */
                        + 4 /*Top left X position */
                        + 4 /*Top left Y position */
                        + 1 + inputs.Count; /*input connections */
            }
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                // toolDim (uint32): 4 bytes
                // toolOffset (int32): 4 bytes
                // nameLength (byte): 1 byte
                // name (nameLength bytes): nameLength bytes
                // paramsLength (byte): 1 byte
                // paramX params:
                //  -> X_ROI_TopLeft (int32): 4 bytes type(uchar): 1 byte
                //  -> Y_ROI_TopLeft (int32): 4 bytes, type(uchar): 1 byte
                //  -> Width_ROI (int32): 4 bytes type(uchar): 1 byte
                //  -> Height_ROI (int32): 4 bytes type(uchar): 1 byte
                //  -> ROI_Orientation (int32): 4 bytes type(uchar): 1 byte
                //  -> Edge_Variation (int32): 4 bytes type(uchar): 1 byte
                //  -> Threshold_Absolute (int32): 4 bytes
                //  -> Threshold_Search (int32): 4 bytes
                //  -> Distance_Min (int32): 4 bytes
                //  -> Distance_Max (int32): 4 bytes
                TOOLDIM = 10 /* toolDim + toolOffSet + nameLength + name_adjustable + paramsLength + connectedInputs*/
                        + Encoding.UTF8.GetBytes(ToolName).Length + 1
                        + 2 + 2
                        + 5 /* ROI_TopLeft_X */
                        + 5 /* ROI_TopLeft_Y */
                        + 5 /* ROI_Width */
                        + 5 /* ROI_Height */
                        + 9 /* ROI_Alpha */
                        + 5 + 2 + 4
                        + 7 + 7 + 7 + 7 + 11 + 11
                        + 5 + 5 + 4
                        + 2 * inputs.Count
                        + 4 + 5;
            }
            else
            {
                // A version that matches no branch, such as one above 2.2 but below 3.0, yields 0.
                // GetParamsAsStream then accepts any non-null buffer and writes the header, but no
                // parameter writer runs and it returns false.
                TOOLDIM = 0;
            }
            // Worked examples with the four-byte ASCII name "EDGE": version 2.0 gives
            // 10+4+1+1+20+9+24+20 = 89, and version 2.1 gives 107. Version 2.2 with one connected
            // input adds 1+1, giving 109. Version 3.0 with one input gives 134, and 2 *
            // inputs.Count is the only term there that grows with the inputs.
            return TOOLDIM;
        }

        //Get total number of tool input parameters (version dependent)
        private int GetToolInputParamsNumber(String version)
        {
            // Nine is restored on every call so that an 11 from an earlier call does not carry
            // over.
            TOOLINPUTPARAMSNUMBER = 9;  //Default value
            // This is exact string equality, not CompareVersions, so only the literal strings
            // "2.0" and "3.0" give 11; strings such as "2.1", "2.2" or "3.1" give 9.
            if ((version.Equals("2.0"))||(version.Equals("3.0")))
            {
                TOOLINPUTPARAMSNUMBER = 11; //New: max_variation in r.3 and get_results in r.21
            }
            // The writer stores this count in the one-byte params-length field, and the reader
            // compares that byte with it, only logging a mismatch.
            return TOOLINPUTPARAMSNUMBER;
        }

        /// <summary>
        /// Writes the tool's parameters into stream starting at offset and advances offset past
        /// them. The block is a four-byte length field, one offset byte, the name, a one-byte
        /// parameter count and then the version-specific parameters. The length field first gets
        /// GetToolDim's figure and is overwritten at the end with the byte count actually written,
        /// so a reader checks against what was produced. The method returns false when the version
        /// has no writer, and a failing write helper throws instead.
        /// </summary>
        public bool GetParamsAsStream(ref Byte[] stream, ref int offset, String version)
        {
            // Rejects a null buffer or one whose total length is below the computed block size for
            // this version. The starting offset is not part of this comparison.
            if (stream == null || stream.Length < GetToolDim(version))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            // Kept so the leading length field can be rewritten once the real size is known.
            int beginOffset = offset;
            //toolDim
            if(!ByteStreamUtilities.WriteUInt32LI((UInt32)GetToolDim(version), ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //offset
            stream[offset++] = Convert.ToByte(10);
            //name
            if (!ByteStreamUtilities.WriteString(ToolName, ref stream, ref offset, version))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //params length
            Byte paramsLength = System.Convert.ToByte(GetToolInputParamsNumber(version));
            // One byte holding the count from GetToolInputParamsNumber. Convert.ToByte throws only
            // above 255, which neither fixed count, 9 or 11, reaches.
            stream[offset++] = paramsLength;
            //params
            bool return_value = false;
            // Versions up to 1.2 go to the oldest writer; 2.0, 2.1 and 2.2 each need an exact
            // match; 3.0 and above share one writer. Each writer must emit its fields in exactly
            // the order its Read counterpart consumes them.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
            {
                return_value = WriteToolInputParams_10(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "2.0") == 0)
            {
                return_value = WriteToolInputParams_20(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "2.1") == 0)
            {
                return_value = WriteToolInputParams_21(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "2.2") == 0)
            {
                return_value = WriteToolInputParams_22(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                return_value = WriteToolInputParams_30(ref stream, ref offset);
            }

            // On false, the header bytes already written stay in the buffer, offset is not moved
            // back, and the length field keeps GetToolDim's figure.
            if (return_value == false)
            {
                return false;
            }

            // Only the exact strings "1.0" and "1.2" give 4. Any other version gives 0, including
            // other versions that CompareVersions sends to the 1.0 writer.
            if(version.Equals("1.0")||version.Equals("1.2"))
			{
				TOOLENDIM = 4;
			}
			else
			{
				TOOLENDIM = 0;
			}
            // Example: a block written from offset 100 to offset 182 under version 1.2 stores 182
            // - 100 - 4 = 78, while the same span under 2.2 would store 82.
            int length = offset - beginOffset - TOOLENDIM; //TOOLENDIM = 0 in rev 2.0 and 4 in rev 1.0
            // A copy is passed so that rewriting the length field moves only the copy, leaving
            // offset at the end of the block for the caller.
            int fieldBreakOffset = beginOffset;
            if (!ByteStreamUtilities.WriteInt32LI(length, ref stream, ref fieldBreakOffset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            return true;
        }

        //Get input params fields as stream n Rev.1.0
        private bool WriteToolInputParams_10(ref Byte[] stream, ref int offset)
        {
            // Writes the oldest layout. Each value is preceded by a one-byte type tag from
            // ParamsTable, and there are no adjustable flags. The ROI always goes out in
            // directional form, as a corner point, a size and a right-angle rotation in radians
            // taken from DIRECTION, whatever UseDirection holds.
            System.Console.WriteLine("EDGE LOCATOR: write10");

            int porX;
            int porY;
            int couWidth;
            int couHeight;
            double anguloRot;

            // Left-to-right, and any DIRECTION not matched below, keep the ROI's top-left corner,
            // its stored size and angle 0.
            porX = _toolRoi.RifLocation.X;
            porY = _toolRoi.RifLocation.Y;
            couWidth = _toolRoi.RifSize.Width;
            couHeight = _toolRoi.RifSize.Height;

            anguloRot = 0;

            // The other directions move the reference point and may swap the size, so that the
            // reader can rebuild the same rectangle. Example: an ROI at (10,20) sized 100x40,
            // scanned down-to-up, is written as point (110,60), width 40, height 100 and angle
            // 1.5π. ReadToolInputParams_10 maps 270 degrees back to (110-100, 60-40) = (10,20),
            // sized 100x40.
            switch (DIRECTION)
            {
                // Right-to-left sends the bottom-right corner with angle π and the size unchanged;
                // the reader subtracts width and height to get the top-left corner back.
                case EDGE_RIGHTTOLEFT:  //Edge_RightToLeft
                    anguloRot = Math.PI;
                    porX = _toolRoi.RifLocation.X + _toolRoi.RifSize.Width;
                    porY = _toolRoi.RifLocation.Y + _toolRoi.RifSize.Height;
                    break;

                // Up-to-down keeps the top-left corner and swaps width and height; the reader's
                // 90-degree case swaps them back.
                case EDGE_UPTODOWN: //Edge_UpToDown
                    anguloRot = Math.PI / 2;
                    porX = _toolRoi.RifLocation.X;
                    porY = _toolRoi.RifLocation.Y;
                    couWidth = _toolRoi.RifSize.Height;
                    couHeight = _toolRoi.RifSize.Width;
                    break;

                // Down-to-up combines both changes: the bottom-right corner and a swapped size.
                case EDGE_DOWNTOUP: //Edge_DownToUp
                    anguloRot = 1.5 * Math.PI;
                    porX = _toolRoi.RifLocation.X + _toolRoi.RifSize.Width;
                    porY = _toolRoi.RifLocation.Y + _toolRoi.RifSize.Height;
                    couWidth = _toolRoi.RifSize.Height;
                    couHeight = _toolRoi.RifSize.Width;
                    break;
            }

            #region Insert ROI
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //X_ROI_TopLeft (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(porX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //Y_ROI_TopLeft (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(porY, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //Width_ROI (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(couWidth, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //Height_ROI (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(couHeight, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            //ROIAngle (int32): 4 bytes
            if (!ByteStreamUtilities.WriteDoubleLI(anguloRot, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            System.Console.WriteLine("EDGE LOCATOR: write10 -> alphaROI = " + anguloRot);
            #endregion Insert ROI
            #region Edge_Variation
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //Edge_Variation (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(EDGE_VARIATION, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            #endregion Edge_Variation
            #region Threshold_Absolute
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //Threshold_Absolute (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_ASS, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            #endregion Threshold_Absolute
            #region Threshold_Search
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //Threshold_Sensitivity (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_SEARCH, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            #endregion Threshold_Sensitivity
            #region Threshold_Bar
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //Threshold_Absolute (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_BAR, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            #endregion Threshold_Bar
            #region DistMin
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            //Distance_Min (double): 4 bytes
            if (!ByteStreamUtilities.WriteDoubleLI(DIST_MIN, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            #endregion DistMin
            #region DistMax
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            //Distance_Max (double): 4 bytes
            if (!ByteStreamUtilities.WriteDoubleLI(DIST_MAX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            System.Console.WriteLine("EDGE LOCATOR: write10 -> UseDirection = " + UseDirection);
            #endregion DistMax

            // Always true here, because any failing helper write has already thrown.
            return true;
        }
        //Get input params fields as stream n Rev.2.0
        private bool WriteToolInputParams_20(ref Byte[] stream, ref int offset)
        {
            // Same layout and direction mapping as the 1.0 writer, except that a one-byte
            // adjustable flag from the matching *_Adjustable member comes before the ROI block and
            // before each scalar parameter. GetToolDim for 2.0 counts these bytes as the 1 for the
            // ROI and as the sixes and tens for the scalars.
            System.Console.WriteLine("EDGE LOCATOR: write20");

            int porX;
            int porY;
            int couWidth;
            int couHeight;
            double anguloRot;

            porX = _toolRoi.RifLocation.X;
            porY = _toolRoi.RifLocation.Y;
            couWidth = _toolRoi.RifSize.Width;
            couHeight = _toolRoi.RifSize.Height;

            anguloRot = 0;

            // The direction mapping is identical to the 1.0 writer, so ReadToolInputParams_20
            // inverts it the same way.
            switch (DIRECTION)
            {
                case EDGE_RIGHTTOLEFT:  //Edge_RightToLeft
                    anguloRot = Math.PI;
                    porX = _toolRoi.RifLocation.X + _toolRoi.RifSize.Width;
                    porY = _toolRoi.RifLocation.Y + _toolRoi.RifSize.Height;
                    break;

                case EDGE_UPTODOWN: //Edge_UpToDown
                    anguloRot = Math.PI / 2;
                    porX = _toolRoi.RifLocation.X;
                    porY = _toolRoi.RifLocation.Y;
                    couWidth = _toolRoi.RifSize.Height;
                    couHeight = _toolRoi.RifSize.Width;
                    break;

                case EDGE_DOWNTOUP: //Edge_DownToUp
                    anguloRot = 1.5 * Math.PI;
                    porX = _toolRoi.RifLocation.X + _toolRoi.RifSize.Width;
                    porY = _toolRoi.RifLocation.Y + _toolRoi.RifSize.Height;
                    couWidth = _toolRoi.RifSize.Height;
                    couHeight = _toolRoi.RifSize.Width;
                    break;
            }

            #region Insert ROI
            //name_adjustable (byte): 1 byte
            stream[offset++] = System.Convert.ToByte(Roi_Adjustable);
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //X_ROI_TopLeft (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(porX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //Y_ROI_TopLeft (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(porY, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //Width_ROI (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(couWidth, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //Height_ROI (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(couHeight, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            //ROIAngle (int32): 4 bytes
            if (!ByteStreamUtilities.WriteDoubleLI(anguloRot, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            System.Console.WriteLine("EDGE LOCATOR: write20 -> alphaROI = " + anguloRot);
            #endregion Insert ROI
            #region Edge_Variation
            //name_adjustable (byte): 1 byte
            stream[offset++] = System.Convert.ToByte(EdgeVariation_Adjustable);
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //Edge_Variation (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(EDGE_VARIATION, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            #endregion Edge_Variation
            #region Threshold_Absolute
            //name_adjustable (byte): 1 byte
            stream[offset++] = System.Convert.ToByte(ThresholdAss_Adjustable);
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //Threshold_Absolute (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_ASS, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            #endregion Threshold_Absolute
            #region Threshold_Search
            //name_adjustable (byte): 1 byte
            stream[offset++] = System.Convert.ToByte(ThresholdSearch_Adjustable);
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //Threshold_Sensitivity (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_SEARCH, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            #endregion Threshold_Sensitivity
            #region Threshold_Bar
            //name_adjustable (byte): 1 byte
            stream[offset++] = System.Convert.ToByte(ThresholdBar_Adjustable);
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //Threshold_Absolute (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_BAR, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            #endregion Threshold_Bar
            #region DistMin
            //name_adjustable (byte): 1 byte
            stream[offset++] = System.Convert.ToByte(DistMin_Adjustable);
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            //Distance_Min (double): 4 bytes
            if (!ByteStreamUtilities.WriteDoubleLI(DIST_MIN, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            #endregion DistMin
            #region DistMax
            //name_adjustable (byte): 1 byte
            stream[offset++] = System.Convert.ToByte(DistMax_Adjustable);
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            //Distance_Max (double): 4 bytes
            if (!ByteStreamUtilities.WriteDoubleLI(DIST_MAX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            System.Console.WriteLine("EDGE LOCATOR: write20 -> UseDirection = " + UseDirection);
            #endregion DistMax

            return true;
        }
        //Get input params fields as stream Rev.2.1
        private bool WriteToolInputParams_21(ref Byte[] stream, ref int offset)
        {
            // Compared with 2.0, this layout adds the ROI type, the UseDirection flag, a NotGate
            // block and a final TopLeftX/TopLeftY pair that has no type or flag byte. The ROI is
            // written in directional form only when UseDirection is set; otherwise the center,
            // size and free Alpha go out unchanged. The reader chooses how to read the ROI from
            // the UseDirection byte that follows it.
            System.Console.WriteLine("EDGE LOCATOR: write21");

            // Zero-initialised because in directional mode only the four named directions assign
            // them, so any other DIRECTION value sends zeros for the whole ROI.
            int porX = 0;
            int porY = 0;
            int couWidth = 0;
            int couHeight = 0;
            double anguloRot = 0;

            if (UseDirection)
            {
                switch (DIRECTION)
                {
                    // Unlike the older writers, every case here must assign the size too, since
                    // nothing is preset from the ROI.
                    case EDGE_RIGHTTOLEFT:  //Edge_RightToLeft
                        anguloRot = Math.PI;
                        porX = _toolRoi.RifLocation.X + _toolRoi.RifSize.Width;
                        porY = _toolRoi.RifLocation.Y + _toolRoi.RifSize.Height;
                        couWidth = _toolRoi.RifSize.Width;
                        couHeight = _toolRoi.RifSize.Height;
                        break;

                    case EDGE_UPTODOWN: //Edge_UpToDown
                        anguloRot = Math.PI / 2;
                        porX = _toolRoi.RifLocation.X;
                        porY = _toolRoi.RifLocation.Y;
                        couWidth = _toolRoi.RifSize.Height;
                        couHeight = _toolRoi.RifSize.Width;
                        break;

                    case EDGE_DOWNTOUP: //Edge_DownToUp
                        anguloRot = 1.5 * Math.PI;
                        porX = _toolRoi.RifLocation.X + _toolRoi.RifSize.Width;
                        porY = _toolRoi.RifLocation.Y + _toolRoi.RifSize.Height;
                        couWidth = _toolRoi.RifSize.Height;
                        couHeight = _toolRoi.RifSize.Width;
                        break;

                    // Left-to-right is an explicit case in this version because nothing is preset
                    // from the ROI.
                    case EDGE_LEFTTORIGHT://Edge_LeftToRight
                        porX = _toolRoi.RifLocation.X;
                        porY = _toolRoi.RifLocation.Y;
                        couWidth = _toolRoi.RifSize.Width;
                        couHeight = _toolRoi.RifSize.Height;
                        break;
                }
            }
            else
            {
                // Free mode sends the center point rather than a corner, together with the ROI's
                // own Alpha, which is written as it is with no unit conversion.
                porX = _toolRoi.RifCenterLocation.X;
                porY = _toolRoi.RifCenterLocation.Y;
                couWidth = _toolRoi.RifSize.Width;
                couHeight = _toolRoi.RifSize.Height;
                anguloRot = _toolRoi.Alpha;
            }
            #region Insert ROI
            //name_adjustable (byte): 1 byte
            stream[offset++] = System.Convert.ToByte(Roi_Adjustable);
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //X_ROI_TopLeft (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(porX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //Y_ROI_TopLeft (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(porY, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //Width_ROI (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(couWidth, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //Height_ROI (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(couHeight, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            //ROIAngle (int32): 4 bytes
            if (!ByteStreamUtilities.WriteDoubleLI(anguloRot, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            System.Console.WriteLine("EDGE LOCATOR: write21 -> alphaROI = " + anguloRot);
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //Type (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("UCHAR");
            //UseDirection (Byte): 1 byte
            stream[offset++] = System.Convert.ToByte(UseDirection);
            System.Console.WriteLine("EDGE LOCATOR: write21 -> UseDirection = " + UseDirection);
            #endregion Insert ROI

            #region NotGate
            //name_adjustable (byte): 1 byte
            stream[offset++] = System.Convert.ToByte(NotGate_Adjustable);
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("UCHAR");
            //Reversed logic (byte): 1 byte
            stream[offset++] = System.Convert.ToByte(NotGate);
            #endregion NotGate
            #region Edge_Variation
            //name_adjustable (byte): 1 byte
            stream[offset++] = System.Convert.ToByte(EdgeVariation_Adjustable);
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //Edge_Variation (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(EDGE_VARIATION, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            #endregion Edge_Variation
            #region Threshold_Absolute
            //name_adjustable (byte): 1 byte
            stream[offset++] = System.Convert.ToByte(ThresholdAss_Adjustable);
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //Threshold_Absolute (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_ASS, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            #endregion Threshold_Absolute
            #region Threshold_Search
            //name_adjustable (byte): 1 byte
            stream[offset++] = System.Convert.ToByte(ThresholdSearch_Adjustable);
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //Threshold_Sensitivity (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_SEARCH, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            #endregion Threshold_Sensitivity
            #region Threshold_Bar
            //name_adjustable (byte): 1 byte
            stream[offset++] = System.Convert.ToByte(ThresholdBar_Adjustable);
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //Threshold_Absolute (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_BAR, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            #endregion Threshold_Bar
            #region DistMin
            //name_adjustable (byte): 1 byte
            stream[offset++] = System.Convert.ToByte(DistMin_Adjustable);
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            //Distance_Min (double): 4 bytes
            if (!ByteStreamUtilities.WriteDoubleLI(DIST_MIN, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            #endregion DistMin
            #region DistMax
            //name_adjustable (byte): 1 byte
            stream[offset++] = System.Convert.ToByte(DistMax_Adjustable);
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            //Distance_Max (double): 4 bytes
            if (!ByteStreamUtilities.WriteDoubleLI(DIST_MAX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            #endregion DistMax
            #region TopLeft X and Y
            //X_Pos (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //Y_Pos (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftY, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            #endregion

            return true;
        }
        //Get input params fields as stream Rev.2.2
        private bool WriteToolInputParams_22(ref Byte[] stream, ref int offset)
        {
            // Extends the 2.1 layout with a connected-inputs block between DistMax and the TopLeft
            // pair: a count byte followed by one index byte per allowed input. Everything else
            // matches WriteToolInputParams_21, including the directional mapping and the NotGate
            // block.
            System.Console.WriteLine("EDGE LOCATOR: write21");

            int porX = 0;
            int porY = 0;
            int couWidth = 0;
            int couHeight = 0;
            double anguloRot = 0;

            if (UseDirection)
            {
                switch (DIRECTION)
                {
                    case EDGE_RIGHTTOLEFT:  //Edge_RightToLeft
                        anguloRot = Math.PI;
                        porX = _toolRoi.RifLocation.X + _toolRoi.RifSize.Width;
                        porY = _toolRoi.RifLocation.Y + _toolRoi.RifSize.Height;
                        couWidth = _toolRoi.RifSize.Width;
                        couHeight = _toolRoi.RifSize.Height;
                        break;

                    case EDGE_UPTODOWN: //Edge_UpToDown
                        anguloRot = Math.PI / 2;
                        porX = _toolRoi.RifLocation.X;
                        porY = _toolRoi.RifLocation.Y;
                        couWidth = _toolRoi.RifSize.Height;
                        couHeight = _toolRoi.RifSize.Width;
                        break;

                    case EDGE_DOWNTOUP: //Edge_DownToUp
                        anguloRot = 1.5 * Math.PI;
                        porX = _toolRoi.RifLocation.X + _toolRoi.RifSize.Width;
                        porY = _toolRoi.RifLocation.Y + _toolRoi.RifSize.Height;
                        couWidth = _toolRoi.RifSize.Height;
                        couHeight = _toolRoi.RifSize.Width;
                        break;

                    case EDGE_LEFTTORIGHT://Edge_LeftToRight
                        porX = _toolRoi.RifLocation.X;
                        porY = _toolRoi.RifLocation.Y;
                        couWidth = _toolRoi.RifSize.Width;
                        couHeight = _toolRoi.RifSize.Height;
                        break;
                }
            }
            else
            {
                porX = _toolRoi.RifCenterLocation.X;
                porY = _toolRoi.RifCenterLocation.Y;
                couWidth = _toolRoi.RifSize.Width;
                couHeight = _toolRoi.RifSize.Height;
                anguloRot = _toolRoi.Alpha;
            }
            #region Insert ROI
            //name_adjustable (byte): 1 byte
            stream[offset++] = System.Convert.ToByte(Roi_Adjustable);
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //X_ROI_TopLeft (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(porX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //Y_ROI_TopLeft (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(porY, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //Width_ROI (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(couWidth, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //Height_ROI (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(couHeight, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            //ROIAngle (int32): 4 bytes
            if (!ByteStreamUtilities.WriteDoubleLI(anguloRot, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            System.Console.WriteLine("EDGE LOCATOR: write21 -> alphaROI = " + anguloRot);
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //Type (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("UCHAR");
            //UseDirection (Byte): 1 byte
            stream[offset++] = System.Convert.ToByte(UseDirection);
            System.Console.WriteLine("EDGE LOCATOR: write21 -> UseDirection = " + UseDirection);
            #endregion Insert ROI

            #region NotGate
            //name_adjustable (byte): 1 byte
            stream[offset++] = System.Convert.ToByte(NotGate_Adjustable);
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("UCHAR");
            //Reversed logic (byte): 1 byte
            stream[offset++] = System.Convert.ToByte(NotGate);
            #endregion NotGate
            #region Edge_Variation
            //name_adjustable (byte): 1 byte
            stream[offset++] = System.Convert.ToByte(EdgeVariation_Adjustable);
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //Edge_Variation (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(EDGE_VARIATION, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            #endregion Edge_Variation
            #region Threshold_Absolute
            //name_adjustable (byte): 1 byte
            stream[offset++] = System.Convert.ToByte(ThresholdAss_Adjustable);
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //Threshold_Absolute (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_ASS, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            #endregion Threshold_Absolute
            #region Threshold_Search
            //name_adjustable (byte): 1 byte
            stream[offset++] = System.Convert.ToByte(ThresholdSearch_Adjustable);
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //Threshold_Sensitivity (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_SEARCH, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            #endregion Threshold_Sensitivity
            #region Threshold_Bar
            //name_adjustable (byte): 1 byte
            stream[offset++] = System.Convert.ToByte(ThresholdBar_Adjustable);
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("INT");
            //Threshold_Absolute (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_BAR, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            #endregion Threshold_Bar
            #region DistMin
            //name_adjustable (byte): 1 byte
            stream[offset++] = System.Convert.ToByte(DistMin_Adjustable);
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            //Distance_Min (double): 4 bytes
            if (!ByteStreamUtilities.WriteDoubleLI(DIST_MIN, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            #endregion DistMin
            #region DistMax
            //name_adjustable (byte): 1 byte
            stream[offset++] = System.Convert.ToByte(DistMax_Adjustable);
            //type (byte): 1 byte
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            //Distance_Max (double): 4 bytes
            if (!ByteStreamUtilities.WriteDoubleLI(DIST_MAX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            #endregion DistMax
            #region ConnectedInputs
            //Write number of connected inputs (just one is acceptable)
            stream[offset++] = System.Convert.ToByte(CountAllowedInputs());
            // Only inputs that appear in allowedInputs are written, and the count just written
            // covers only those inputs.
            System.Console.WriteLine("POS LOC - SERALIZE: connectedInputs = " + inputs.Count);
            //Write connected input
            foreach (LogicalTool tool in inputs)
            {
                // Inputs not found in allowedInputs are skipped, so the indices written are a
                // subset of inputs, in the order of inputs.
                if (allowedInputs.Contains(tool))
                {
                    // The byte stored is the input's position in allowedInputs, not anything about
                    // the tool itself. The reader keeps only these numbers in inputsPositions, so
                    // each byte's meaning depends on the order of allowedInputs at write time.
                    int input_position = allowedInputs.IndexOf(tool);
                    // Convert.ToByte throws OverflowException for an index above 255.
                    stream[offset++] = System.Convert.ToByte(input_position);
                    System.Console.WriteLine("POS LOC - SERALIZE: position = " + input_position);
                }
            }
            #endregion ConnectedInputs
            #region TopLeft X and Y
            //X_Pos (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //Y_Pos (int32): 4 bytes
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftY, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            #endregion

            return true;
        }
        //Get input params fields as stream Rev.3.0
        private bool WriteToolInputParams_30(ref Byte[] stream, ref int offset)
        {
            // The 3.0 layout drops the per-value type tags and uses BSWrite overloads chosen by
            // each argument's static type, so the C# type of every expression decides how that
            // field is encoded. Casts such as (double)DIST_MIN and Convert.ToByte(UseDirection)
            // select the overload, and the reader must read the same types in the same order.
            if (stream == null)
            {
                throw new SYMENIAToolException("", ToolType);
            }

            int porX = 0;
            int porY = 0;
            int couWidth = 0;
            int couHeight = 0;
            double anguloRot = 0;
            // Same directional and free-mode ROI calculation as the 2.1 and 2.2 writers.
            if (UseDirection)
            {
                switch (DIRECTION)
                {
                    case EDGE_RIGHTTOLEFT:  //Edge_RightToLeft
                        anguloRot = Math.PI;
                        porX = _toolRoi.RifLocation.X + _toolRoi.RifSize.Width;
                        porY = _toolRoi.RifLocation.Y + _toolRoi.RifSize.Height;
                        couWidth = _toolRoi.RifSize.Width;
                        couHeight = _toolRoi.RifSize.Height;
                        break;

                    case EDGE_UPTODOWN: //Edge_UpToDown
                        anguloRot = Math.PI / 2;
                        porX = _toolRoi.RifLocation.X;
                        porY = _toolRoi.RifLocation.Y;
                        couWidth = _toolRoi.RifSize.Height;
                        couHeight = _toolRoi.RifSize.Width;
                        break;

                    case EDGE_DOWNTOUP: //Edge_DownToUp
                        anguloRot = 1.5 * Math.PI;
                        porX = _toolRoi.RifLocation.X + _toolRoi.RifSize.Width;
                        porY = _toolRoi.RifLocation.Y + _toolRoi.RifSize.Height;
                        couWidth = _toolRoi.RifSize.Height;
                        couHeight = _toolRoi.RifSize.Width;
                        break;

                    case EDGE_LEFTTORIGHT://Edge_LeftToRight
                        porX = _toolRoi.RifLocation.X;
                        porY = _toolRoi.RifLocation.Y;
                        couWidth = _toolRoi.RifSize.Width;
                        couHeight = _toolRoi.RifSize.Height;
                        break;
                }
            }
            else
            {
                porX = _toolRoi.RifCenterLocation.X;
                porY = _toolRoi.RifCenterLocation.Y;
                couWidth = _toolRoi.RifSize.Width;
                couHeight = _toolRoi.RifSize.Height;
                anguloRot = _toolRoi.Alpha;
            }

            // From here, field order is a contract with ReadToolInputParams_30. The order is the
            // name flag, the ROI flag, the ROI geometry, the ROI type, the UseDirection byte, then
            // flag/value pairs for NotGate, edge variation, the three thresholds and both
            // distances. Then come the input flag, count and indices, TopLeft X and Y, the
            // get-results pair and the included-params pair. Adding or reordering a write without
            // the same change in the reader shifts every later field.
            if(!ByteStreamUtilities.BSWrite(Name_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            // The ROI flag is written right after the name flag and before the four geometry
            // integers.
            if (!ByteStreamUtilities.BSWrite(Roi_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!ByteStreamUtilities.BSWrite(porX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!ByteStreamUtilities.BSWrite(porY, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!ByteStreamUtilities.BSWrite(couWidth, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!ByteStreamUtilities.BSWrite(couHeight, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            // anguloRot is a double, so the double overload runs. In directional mode it is a
            // multiple of π/2 radians; in free mode it is whatever Alpha holds.
            if (!ByteStreamUtilities.BSWrite(anguloRot, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            // The ROI type is written with the int overload, and the reader reads it as an int.
            if (!ByteStreamUtilities.BSWrite(_toolRoi.Type, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            // Sent as a byte rather than a bool; the reader reads a byte and Convert.ToBoolean
            // turns any non-zero value back into true.
            if (!ByteStreamUtilities.BSWrite(System.Convert.ToByte(UseDirection), ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!ByteStreamUtilities.BSWrite(NotGate_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            // NotGate is converted to a byte in the same way as UseDirection, and its adjustable
            // flag goes just before it.
            if (!ByteStreamUtilities.BSWrite(System.Convert.ToByte(NotGate), ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!ByteStreamUtilities.BSWrite(EdgeVariation_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!ByteStreamUtilities.BSWrite(EDGE_VARIATION, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!ByteStreamUtilities.BSWrite(ThresholdAss_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!ByteStreamUtilities.BSWrite(THRESHOLD_ASS, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!ByteStreamUtilities.BSWrite(ThresholdSearch_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!ByteStreamUtilities.BSWrite(THRESHOLD_SEARCH, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!ByteStreamUtilities.BSWrite(ThresholdBar_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!ByteStreamUtilities.BSWrite(THRESHOLD_BAR, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!ByteStreamUtilities.BSWrite(DistMin_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            // DIST_MIN is widened to double to select the double overload; the reader reads a
            // double and rounds it back to int with Convert.ToInt32.
            if (!ByteStreamUtilities.BSWrite((double)DIST_MIN, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!ByteStreamUtilities.BSWrite(DistMax_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!ByteStreamUtilities.BSWrite((double)DIST_MAX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            // The input flag comes before the count, so the reader must consume it first.
            if (!ByteStreamUtilities.BSWrite(Input_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            // The count is cast to a byte, so under C#'s default unchecked context a count of 256
            // is stored as 0.
            if(!ByteStreamUtilities.BSWrite((byte)CountAllowedInputs(), ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            foreach (LogicalTool tool in inputs)
            {
                if (allowedInputs.Contains(tool))
                {
                    // Indices use the same cast. Unlike the 2.2 writer's Convert.ToByte, which
                    // throws above 255, this cast does not throw.
                    if (!ByteStreamUtilities.BSWrite((byte)allowedInputs.IndexOf(tool), ref stream, ref offset))
                    {
                        throw new SYMENIAToolException("", ToolType);
                    }
                }
            }
            // TopLeftX and TopLeftY are cast to int, which truncates toward zero: 12.9 becomes 12
            // and -0.5 becomes 0. A fractional value loaded from XML therefore does not survive a
            // stream round trip.
            if (!ByteStreamUtilities.BSWrite((int)TopLeftX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!ByteStreamUtilities.BSWrite((int)TopLeftY, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            // The get-results flag and value follow the TopLeft pair, and the included-params flag
            // and mask close the block.
            if(!ByteStreamUtilities.BSWrite(GetResult_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if(!ByteStreamUtilities.BSWrite(GetResults, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!ByteStreamUtilities.BSWrite(IncludedParams_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            // The mask is rebuilt from ParamsList on every write, so it always reflects the
            // current selection.
            if (!ByteStreamUtilities.BSWrite(GetBitMaskFromParamsList(), ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            return true;
        }

        /// <summary>
        /// Reads a parameter block written by GetParamsAsStream for the same version and applies it
        /// to this tool. The length field is kept for a final size check, the offset byte must be
        /// 10, the name replaces ToolName, and the count byte is only compared and logged. The
        /// version-specific reader then consumes the parameters. If the bytes consumed, minus
        /// TOOLENDIM, differ from the stored length, the read throws after the tool has already
        /// been updated.
        /// </summary>
        public bool SetParamsFromStream(ref Byte[] stream, ref int offset, String version)
        {
            if (stream == null)
            {
                throw new SYMENIAToolException("", ToolType);
            }
            // The start position is needed for the final check that the bytes consumed match the
            // stored length.
            int beginOffset = offset;
            //toolDim
            int toolDim = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out toolDim, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }

            //toolOffset
            if (Convert.ToInt32(stream[offset++]) != 10)
            {
                // An offset byte other than 10 is taken as a misaligned or foreign block, and the
                // read stops before anything on the tool has changed.
                throw new SYMENIAToolException("", ToolType);
            }
            //name
            String toolName = "";
            if (!ByteStreamUtilities.ReadString(out toolName, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            // ToolName is replaced before any parameter is read, so an exception later in the
            // block still leaves the new name in place.
            ToolName = toolName;
            //params length
            int paramsLength = Convert.ToInt32(stream[offset++]);
            // A count mismatch is only logged. Reading continues with the layout chosen by the
            // version, so the count byte never steers the parse.
            if (paramsLength != GetToolInputParamsNumber(version))
            {
                LogUtilities.PrintLogMessage("Error reading tool params number: " + ToolType);
            }

            //Read toll input params
            bool return_value = false;
            // Same version routing as the writer. A version that no branch accepts leaves
            // return_value false, and the method returns false with the header already consumed
            // and the name already applied.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
            {
                return_value = ReadToolInputParams_10(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "2.0") == 0)
            {
                return_value = ReadToolInputParams_20(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "2.1") == 0)
            {
                return_value = ReadToolInputParams_21(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "2.2") == 0)
            {
                return_value = ReadToolInputParams_22(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                return_value = ReadToolInputParams_30(ref stream, ref offset);
            }
            if (return_value == false)
            {
                return false;
            }

            //TOOLENDIM
            if (version.Equals("1.0") || version.Equals("1.2"))
            {
                TOOLENDIM = 4;
            }
            else
            {
                TOOLENDIM = 0;
            }

            // Example: a 2.2 block that starts at 100 and whose reader stops at 209 needs a stored
            // length of 109. Under 1.0 or 1.2, a stored 78 matches a span of 82, because 4 is
            // subtracted first.
            if (offset - beginOffset - TOOLENDIM != toolDim)
            {
                throw new SYMENIAToolException("", ToolType);
            }
            return true;
        }
        //Load input params fields from stream Rev.1.0
        private bool ReadToolInputParams_10(ref Byte[] stream, ref int offset)
        {
            // Reads the 1.0/1.2 layout. The type byte before each value is skipped without being
            // checked, so only the byte positions have to line up. The ROI always arrives in
            // directional form and is turned back into a top-left rectangle plus a DIRECTION.
            System.Console.WriteLine("EDGE LOCATOR: read10");

            int porX = 0;
            int porY = 0;
            int couWidth = 0;
            int couHeight = 0;
            double anguloRot = 0;
            //X_ROI_TopLeft (int32): 4 bytes
            offset++;//skip type byte
            // Each offset++ before a read steps over the type tag the writer placed there.
            if (!ByteStreamUtilities.ReadInt32LI(out porX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //Y_ROI_TopLeft (int32): 4 bytes
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out porY, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //Width_ROI (int32): 4 bytes
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out couWidth, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //Height_ROI (int32): 4 bytes
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out couHeight, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //ROI_Orientation (int32): 4 bytes, type(uchar): 1 
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadDoubleLI(out anguloRot, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            System.Console.WriteLine("EDGE LOCATOR: read10 -> alpha = " + anguloRot);

            //create roi
            UseDirection = true;
            // UseDirection is forced on first, so the factory gets false as its second argument,
            // the same value every directional path passes.
            ROI rif = SYMENIAToolFactory.CreateToolRoi(ToolType, !UseDirection);
            if (rif == null)
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //set size and position: old with intercthange between oriented point and center O point
            int XRoi = 0;
            int YRoi = 0;
            int swapA = 0;
            int swapB = 0;

            // Radians are converted to whole degrees with Convert.ToInt32, which rounds half to
            // even, so π lands on 180 even with a tiny floating-point error. Only 0, 90, 180 and
            // 270 are recognised.
            int angDeg = Convert.ToInt32((anguloRot * 180) / Math.PI);
            int direction = 0;
            switch (angDeg)
            {
                case 0:		//0 degrees
                    direction = InspManagerDLL.SYMENIAEdgeLocator.EDGE_LEFTTORIGHT;
                    XRoi = porX;
                    YRoi = porY;
                    swapA = couWidth;
                    swapB = couHeight;
                    break;

                // Inverse of the writer's right-to-left case: the point is the bottom-right
                // corner, so subtracting width and height gives the top-left. Example: point
                // (110,60) with size 100x40 becomes location (10,20).
                case 180://180 degrees
                    direction = InspManagerDLL.SYMENIAEdgeLocator.EDGE_RIGHTTOLEFT;
                    XRoi = porX - couWidth;
                    YRoi = porY - couHeight;
                    swapA = couWidth;
                    swapB = couHeight;
                    break;

                // The size arrived swapped, so it is swapped back; the point is already the
                // top-left corner.
                case 90://90 degrees
                    direction = InspManagerDLL.SYMENIAEdgeLocator.EDGE_UPTODOWN;
                    XRoi = porX;
                    YRoi = porY;
                    //swap
                    swapA = couHeight;
                    swapB = couWidth;
                    break;

                // The point is the bottom-right corner and the size arrived swapped, so the
                // subtraction uses the swapped values: couHeight holds the real width and couWidth
                // the real height.
                case 270://270 degrees
                    direction = InspManagerDLL.SYMENIAEdgeLocator.EDGE_DOWNTOUP;
                    XRoi = porX - couHeight;
                    YRoi = porY - couWidth;
                    //swap
                    swapA = couHeight;
                    swapB = couWidth;
                    break;

                // Any other angle, such as 45 degrees, falls back to left-to-right, with the
                // values used as they are.
                default:
                    direction = InspManagerDLL.SYMENIAEdgeLocator.EDGE_LEFTTORIGHT;
                    XRoi = porX;
                    YRoi = porY;
                    swapA = couWidth;
                    swapB = couHeight;
                    break;
            }

            // The rebuilt ROI and DIRECTION are installed before the remaining parameters are
            // read, so an exception later in the block leaves them on the tool.
            rif.RifSize = new System.Drawing.Size(swapA, swapB);
            rif.RifLocation = new System.Drawing.Point(XRoi, YRoi);
            ToolRoi = rif;
            base.DIRECTION = direction;
			
			#region ReadEdge_Variation
            //Edge_Variation (int32): 4 bytes
            int edgeVariation = 0;
			offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out edgeVariation, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.EDGE_VARIATION = edgeVariation;
			#endregion ReadEdge_Variation
			#region ReadThreshold_Absolute
            //Threshold_Absolute (int32): 4 bytes
            int threshAbs = 0;
			offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out threshAbs, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.THRESHOLD_ASS = threshAbs;
			#endregion ReadThreshold_Absolute
			#region ReadThreshold_Search
            //Threshold_Search (int32): 4 bytes
            int threshSearch = 0;
			offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out threshSearch, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.THRESHOLD_SEARCH = threshSearch;
			#endregion ReadThreshold_Search
			#region ReadThreshold_Bar
            //Threshold_Search (int32): 4 bytes
            int threshBar = 0;
			offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out threshBar, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.THRESHOLD_BAR = threshBar;
			#endregion ReadThreshold_Bar
            #region ReadDistMin
            //Distance_Min (double): 4 bytes
            double distMin = 0;
			offset++;//skip type byte
            if (!ByteStreamUtilities.ReadDoubleLI(out distMin, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            // Distances travel as doubles but are stored as int. Convert.ToInt32 rounds half to
            // even, so 12.5 becomes 12 and 13.5 becomes 14.
            base.DIST_MIN = Convert.ToInt32(distMin);
			#endregion ReadDistMin
            #region ReadDistMax
            //Distance_Max (double): 4 bytes
            double distMax = 0;
			offset++;//skip type byte
            if (!ByteStreamUtilities.ReadDoubleLI(out distMax, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.DIST_MAX = Convert.ToInt32(distMax);
            #endregion ReadDistMax

            // MAX_DIST_MAX is refreshed from the ROI only for left-to-right (the width) and
            // up-to-down (the height). For the other two directions it keeps the value it already
            // had, and the cap below uses that value.
            switch (DIRECTION)
            {
                case EDGE_LEFTTORIGHT:
                    base.MAX_DIST_MAX = _toolRoi.RifSize.Width;
                    break;

                case EDGE_UPTODOWN:
                    base.MAX_DIST_MAX = _toolRoi.RifSize.Height;
                    break;
            }
            // Both limits are capped at MAX_DIST_MAX and are only ever lowered. Example: a width
            // of 100 with DIST_MIN 20 and DIST_MAX 150 leaves 20 and caps DIST_MAX at 100.
            // DIST_MIN is not compared with DIST_MAX here.
            if (base.DIST_MIN > base.MAX_DIST_MAX)
            {
                base.DIST_MIN = base.MAX_DIST_MAX;
            }
            if (base.DIST_MAX > base.MAX_DIST_MAX)
            {
                base.DIST_MAX = base.MAX_DIST_MAX;
            }
            System.Console.WriteLine("EDGE LOCATOR: read10 -> UseDirection = " + UseDirection);

            return true;
        }
        //Load input params fields from stream Rev.2.0
        private bool ReadToolInputParams_20(ref Byte[] stream, ref int offset)
        {
            // Reads the 2.0 layout: the 1.0 fields plus a leading adjustable byte for the ROI and
            // for each scalar. Each flag is turned into a bool with Convert.ToBoolean, so any
            // non-zero byte means true.
            System.Console.WriteLine("EDGE LOCATOR: read20");
            // The ROI flag is the first byte of the parameter block and is read before any
            // geometry.
            Roi_Adjustable = Convert.ToBoolean(stream[offset++]);
            int porX = 0;
            int porY = 0;
            int couWidth = 0;
            int couHeight = 0;
            double anguloRot = 0;
            //X_ROI_TopLeft (int32): 4 bytes
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out porX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //Y_ROI_TopLeft (int32): 4 bytes
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out porY, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //Width_ROI (int32): 4 bytes
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out couWidth, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //Height_ROI (int32): 4 bytes
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out couHeight, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //ROI_Orientation (int32): 4 bytes, type(uchar): 1 
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadDoubleLI(out anguloRot, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            System.Console.WriteLine("EDGE LOCATOR: read20 -> alpha = " + anguloRot);

            //create roi
            UseDirection = true;
            // As in the 1.0 reader, directional mode is forced, so the factory is asked for a
            // non-free ROI.
            ROI rif = SYMENIAToolFactory.CreateToolRoi(ToolType, !UseDirection);
            if (rif == null)
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //set size and position: old with intercthange between oriented point and center O point
            int XRoi = 0;
            int YRoi = 0;
            int swapA = 0;
            int swapB = 0;

            // Same degree rounding and corner inversion as the 1.0 reader.
            int angDeg = Convert.ToInt32((anguloRot * 180) / Math.PI);
            int direction = 0;
            switch (angDeg)
            {
                case 0:		//0 degrees
                    direction = InspManagerDLL.SYMENIAEdgeLocator.EDGE_LEFTTORIGHT;
                    XRoi = porX;
                    YRoi = porY;
                    swapA = couWidth;
                    swapB = couHeight;
                    break;

                case 180://180 degrees
                    direction = InspManagerDLL.SYMENIAEdgeLocator.EDGE_RIGHTTOLEFT;
                    XRoi = porX - couWidth;
                    YRoi = porY - couHeight;
                    swapA = couWidth;
                    swapB = couHeight;
                    break;

                case 90://90 degrees
                    direction = InspManagerDLL.SYMENIAEdgeLocator.EDGE_UPTODOWN;
                    XRoi = porX;
                    YRoi = porY;
                    //swap
                    swapA = couHeight;
                    swapB = couWidth;
                    break;

                case 270://270 degrees
                    direction = InspManagerDLL.SYMENIAEdgeLocator.EDGE_DOWNTOUP;
                    XRoi = porX - couHeight;
                    YRoi = porY - couWidth;
                    //swap
                    swapA = couHeight;
                    swapB = couWidth;
                    break;

                default:
                    direction = InspManagerDLL.SYMENIAEdgeLocator.EDGE_LEFTTORIGHT;
                    XRoi = porX;
                    YRoi = porY;
                    swapA = couWidth;
                    swapB = couHeight;
                    break;
            }

            rif.RifSize = new System.Drawing.Size(swapA, swapB);
            rif.RifLocation = new System.Drawing.Point(XRoi, YRoi);
            ToolRoi = rif;
            base.DIRECTION = direction;

            #region ReadEdge_Variation
            // Each scalar's bytes come in the order flag, skipped type tag, value.
            EdgeVariation_Adjustable = Convert.ToBoolean(stream[offset++]);
            //Edge_Variation (int32): 4 bytes
            int edgeVariation = 0;
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out edgeVariation, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.EDGE_VARIATION = edgeVariation;
            #endregion ReadEdge_Variation
            #region ReadThreshold_Absolute
            ThresholdAss_Adjustable = Convert.ToBoolean(stream[offset++]);
            //Threshold_Absolute (int32): 4 bytes
            int threshAbs = 0;
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out threshAbs, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.THRESHOLD_ASS = threshAbs;
            #endregion ReadThreshold_Absolute
            #region ReadThreshold_Search
            ThresholdSearch_Adjustable = Convert.ToBoolean(stream[offset++]);
            //Threshold_Search (int32): 4 bytes
            int threshSearch = 0;
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out threshSearch, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.THRESHOLD_SEARCH = threshSearch;
            #endregion ReadThreshold_Search
            #region ReadThreshold_Bar
            ThresholdBar_Adjustable = Convert.ToBoolean(stream[offset++]);
            //Threshold_Search (int32): 4 bytes
            int threshBar = 0;
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out threshBar, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.THRESHOLD_BAR = threshBar;
            #endregion ReadThreshold_Bar
            #region ReadDistMin
            DistMin_Adjustable = Convert.ToBoolean(stream[offset++]);
            //Distance_Min (double): 4 bytes
            double distMin = 0;
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadDoubleLI(out distMin, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.DIST_MIN = Convert.ToInt32(distMin);
            #endregion ReadDistMin
            #region ReadDistMax
            DistMax_Adjustable = Convert.ToBoolean(stream[offset++]);
            //Distance_Max (double): 4 bytes
            double distMax = 0;
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadDoubleLI(out distMax, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.DIST_MAX = Convert.ToInt32(distMax);
            #endregion ReadDistMax

            // Same cap as the 1.0 reader, based on the ROI just rebuilt and the direction just
            // read.
            switch (DIRECTION)
            {
                case EDGE_LEFTTORIGHT:
                    base.MAX_DIST_MAX = _toolRoi.RifSize.Width;
                    break;

                case EDGE_UPTODOWN:
                    base.MAX_DIST_MAX = _toolRoi.RifSize.Height;
                    break;
            }
            if (base.DIST_MIN > base.MAX_DIST_MAX)
            {
                base.DIST_MIN = base.MAX_DIST_MAX;
            }
            if (base.DIST_MAX > base.MAX_DIST_MAX)
            {
                base.DIST_MAX = base.MAX_DIST_MAX;
            }
            System.Console.WriteLine("EDGE LOCATOR: read20 -> UseDirection = " + UseDirection);

            return true;
        }
        //Load input params fields from stream Rev.2.1
        private bool ReadToolInputParams_21(ref Byte[] stream, ref int offset)
        {
            // Reads the 2.1 layout. The ROI geometry is read first but interpreted only after the
            // UseDirection byte that follows the ROI type, because that flag decides whether the
            // numbers are a corner-based directional form or a center, size and free angle.
            System.Console.WriteLine("EDGE LOCATOR: read21");
            Roi_Adjustable = Convert.ToBoolean(stream[offset++]);
            int porX = 0;
            int porY = 0;
            int couWidth = 0;
            int couHeight = 0;
            double anguloRot = 0;
            //X_ROI_TopLeft (int32): 4 bytes
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out porX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //Y_ROI_TopLeft (int32): 4 bytes
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out porY, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //Width_ROI (int32): 4 bytes
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out couWidth, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //Height_ROI (int32): 4 bytes
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out couHeight, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //ROI_Orientation (int32): 4 bytes, type(uchar): 1 
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadDoubleLI(out anguloRot, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            System.Console.WriteLine("EDGE LOCATOR: read21 -> alpha = " + anguloRot);

            //Type (int32): 4 bytes
            int type = 0;
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out type, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            
            //UseDirection: 1 byte
            offset++;//type skip
            // A type tag comes before the flag and is skipped. The flag is set on the tool at
            // once, before the ROI is built.
            UseDirection = Convert.ToBoolean(stream[offset++]);
            System.Console.WriteLine("EDGE LOCATOR: read21 -> UseDirection = " + UseDirection);

            //create roi
            ROI rif = SYMENIAToolFactory.CreateToolRoi(ToolType, !UseDirection);
            if (rif == null)
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //set size and position: old with intercthange between oriented point and center O point
            if (UseDirection)
            {
                int XRoi = 0;
                int YRoi = 0;
                int swapA = 0;
                int swapB = 0;
                // Same degree mapping and corner inversion as the 1.0 reader, used only in
                // directional mode.
                int angDeg = Convert.ToInt32((anguloRot * 180) / Math.PI);
                int direction = 0;
                switch (angDeg)
                {
                    case 0:		//0 degrees
                        direction = InspManagerDLL.SYMENIAEdgeLocator.EDGE_LEFTTORIGHT;
                        XRoi = porX;
                        YRoi = porY;
                        swapA = couWidth;
                        swapB = couHeight;
                        break;

                    case 180://180 degrees
                        direction = InspManagerDLL.SYMENIAEdgeLocator.EDGE_RIGHTTOLEFT;
                        XRoi = porX - couWidth;
                        YRoi = porY - couHeight;
                        swapA = couWidth;
                        swapB = couHeight;
                        break;

                    case 90://90 degrees
                        direction = InspManagerDLL.SYMENIAEdgeLocator.EDGE_UPTODOWN;
                        XRoi = porX;
                        YRoi = porY;
                        //swap
                        swapA = couHeight;
                        swapB = couWidth;
                        break;

                    case 270://270 degrees
                        direction = InspManagerDLL.SYMENIAEdgeLocator.EDGE_DOWNTOUP;
                        XRoi = porX - couHeight;
                        YRoi = porY - couWidth;
                        //swap
                        swapA = couHeight;
                        swapB = couWidth;
                        break;

                    default:
                        direction = InspManagerDLL.SYMENIAEdgeLocator.EDGE_LEFTTORIGHT;
                        XRoi = porX;
                        YRoi = porY;
                        swapA = couWidth;
                        swapB = couHeight;
                        break;
                }

                rif.RifSize = new System.Drawing.Size(swapA, swapB);
                rif.RifLocation = new System.Drawing.Point(XRoi, YRoi);
                base.DIRECTION = direction;
            }
            else
            {
                // Free mode uses the numbers directly: the point is the center, and the angle goes
                // into Alpha without conversion, matching the free-mode writer.
                rif.RifSize = new System.Drawing.Size(couWidth, couHeight);
                rif.RifCenterLocation = new System.Drawing.Point(porX, porY);
                rif.Alpha = anguloRot;
            }
            // ToolRoi is assigned in both modes, but DIRECTION changes only in directional mode,
            // so free mode keeps the earlier DIRECTION for the cap below.
            ToolRoi = rif;

            #region ReadNotGate
            // The NotGate block is a flag, a type byte and a value byte, three bytes in all,
            // matching the 3 that GetToolDim counts for 2.1.
            NotGate_Adjustable = Convert.ToBoolean(stream[offset++]);
            //type (byte): 1 byte
            offset++;//type skip
            //Reversed logic (byte): 1 byte
            NotGate = Convert.ToBoolean(stream[offset++]);
            #endregion ReadNotGate
            #region ReadEdge_Variation
            EdgeVariation_Adjustable = Convert.ToBoolean(stream[offset++]);
            //Edge_Variation (int32): 4 bytes
            int edgeVariation = 0;
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out edgeVariation, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.EDGE_VARIATION = edgeVariation;
            #endregion ReadEdge_Variation
            #region ReadThreshold_Absolute
            ThresholdAss_Adjustable = Convert.ToBoolean(stream[offset++]);
            //Threshold_Absolute (int32): 4 bytes
            int threshAbs = 0;
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out threshAbs, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.THRESHOLD_ASS = threshAbs;
            #endregion ReadThreshold_Absolute
            #region ReadThreshold_Search
            ThresholdSearch_Adjustable = Convert.ToBoolean(stream[offset++]);
            //Threshold_Search (int32): 4 bytes
            int threshSearch = 0;
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out threshSearch, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.THRESHOLD_SEARCH = threshSearch;
            #endregion ReadThreshold_Search
            #region ReadThreshold_Bar
            ThresholdBar_Adjustable = Convert.ToBoolean(stream[offset++]);
            //Threshold_Search (int32): 4 bytes
            int threshBar = 0;
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out threshBar, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.THRESHOLD_BAR = threshBar;
            #endregion ReadThreshold_Bar
            #region ReadDistMin
            DistMin_Adjustable = Convert.ToBoolean(stream[offset++]);
            //Distance_Min (double): 4 bytes
            double distMin = 0;
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadDoubleLI(out distMin, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.DIST_MIN = Convert.ToInt32(distMin);
            #endregion ReadDistMin
            #region ReadDistMax
            DistMax_Adjustable = Convert.ToBoolean(stream[offset++]);
            //Distance_Max (double): 4 bytes
            double distMax = 0;
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadDoubleLI(out distMax, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.DIST_MAX = Convert.ToInt32(distMax);
            #endregion ReadDistMax

            switch (DIRECTION)
            {
                case EDGE_LEFTTORIGHT:
                    base.MAX_DIST_MAX = _toolRoi.RifSize.Width;
                    break;

                case EDGE_UPTODOWN:
                    base.MAX_DIST_MAX = _toolRoi.RifSize.Height;
                    break;
            }
            if (base.DIST_MIN > base.MAX_DIST_MAX)
            {
                base.DIST_MIN = base.MAX_DIST_MAX;
            }
            if (base.DIST_MAX > base.MAX_DIST_MAX)
            {
                base.DIST_MAX = base.MAX_DIST_MAX;
            }
            #region TopLeft X and Y
            //X_Pos (int32): 4 bytes
            int X_pos = 0;
            // TopLeft X and Y follow the distances directly, with no type or flag byte.
            if (!ByteStreamUtilities.ReadInt32LI(out X_pos, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.TopLeftX = X_pos;
            //Y_Pos (int32): 4 bytes
            int Y_pos = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out Y_pos, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.TopLeftY = Y_pos;
            #endregion
           
            return true;
        }
        //Load input params fields from stream Rev.2.2
        private bool ReadToolInputParams_22(ref Byte[] stream, ref int offset)
        {
            // Reads the 2.2 layout: the 2.1 fields plus a connected-inputs block before the
            // TopLeft pair. Everything up to DistMax is read exactly as in ReadToolInputParams_21.
            System.Console.WriteLine("EDGE LOCATOR: read21");
            Roi_Adjustable = Convert.ToBoolean(stream[offset++]);
            int porX = 0;
            int porY = 0;
            int couWidth = 0;
            int couHeight = 0;
            double anguloRot = 0;
            //X_ROI_TopLeft (int32): 4 bytes
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out porX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //Y_ROI_TopLeft (int32): 4 bytes
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out porY, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //Width_ROI (int32): 4 bytes
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out couWidth, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //Height_ROI (int32): 4 bytes
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out couHeight, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //ROI_Orientation (int32): 4 bytes, type(uchar): 1 
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadDoubleLI(out anguloRot, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            System.Console.WriteLine("EDGE LOCATOR: read21 -> alpha = " + anguloRot);

            //Type (int32): 4 bytes
            int type = 0;
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out type, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }

            //UseDirection: 1 byte
            offset++;//type skip
            UseDirection = Convert.ToBoolean(stream[offset++]);
            System.Console.WriteLine("EDGE LOCATOR: read21 -> UseDirection = " + UseDirection);

            //create roi
            ROI rif = SYMENIAToolFactory.CreateToolRoi(ToolType, !UseDirection);
            if (rif == null)
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //set size and position: old with intercthange between oriented point and center O point
            if (UseDirection)
            {
                int XRoi = 0;
                int YRoi = 0;
                int swapA = 0;
                int swapB = 0;
                int angDeg = Convert.ToInt32((anguloRot * 180) / Math.PI);
                int direction = 0;
                switch (angDeg)
                {
                    case 0:		//0 degrees
                        direction = InspManagerDLL.SYMENIAEdgeLocator.EDGE_LEFTTORIGHT;
                        XRoi = porX;
                        YRoi = porY;
                        swapA = couWidth;
                        swapB = couHeight;
                        break;

                    case 180://180 degrees
                        direction = InspManagerDLL.SYMENIAEdgeLocator.EDGE_RIGHTTOLEFT;
                        XRoi = porX - couWidth;
                        YRoi = porY - couHeight;
                        swapA = couWidth;
                        swapB = couHeight;
                        break;

                    case 90://90 degrees
                        direction = InspManagerDLL.SYMENIAEdgeLocator.EDGE_UPTODOWN;
                        XRoi = porX;
                        YRoi = porY;
                        //swap
                        swapA = couHeight;
                        swapB = couWidth;
                        break;

                    case 270://270 degrees
                        direction = InspManagerDLL.SYMENIAEdgeLocator.EDGE_DOWNTOUP;
                        XRoi = porX - couHeight;
                        YRoi = porY - couWidth;
                        //swap
                        swapA = couHeight;
                        swapB = couWidth;
                        break;

                    default:
                        direction = InspManagerDLL.SYMENIAEdgeLocator.EDGE_LEFTTORIGHT;
                        XRoi = porX;
                        YRoi = porY;
                        swapA = couWidth;
                        swapB = couHeight;
                        break;
                }

                rif.RifSize = new System.Drawing.Size(swapA, swapB);
                rif.RifLocation = new System.Drawing.Point(XRoi, YRoi);
                base.DIRECTION = direction;
            }
            else
            {
                rif.RifSize = new System.Drawing.Size(couWidth, couHeight);
                rif.RifCenterLocation = new System.Drawing.Point(porX, porY);
                rif.Alpha = anguloRot;
            }
            ToolRoi = rif;

            #region ReadNotGate
            NotGate_Adjustable = Convert.ToBoolean(stream[offset++]);
            //type (byte): 1 byte
            offset++;//type skip
            //Reversed logic (byte): 1 byte
            NotGate = Convert.ToBoolean(stream[offset++]);
            #endregion ReadNotGate
            #region ReadEdge_Variation
            EdgeVariation_Adjustable = Convert.ToBoolean(stream[offset++]);
            //Edge_Variation (int32): 4 bytes
            int edgeVariation = 0;
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out edgeVariation, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.EDGE_VARIATION = edgeVariation;
            #endregion ReadEdge_Variation
            #region ReadThreshold_Absolute
            ThresholdAss_Adjustable = Convert.ToBoolean(stream[offset++]);
            //Threshold_Absolute (int32): 4 bytes
            int threshAbs = 0;
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out threshAbs, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.THRESHOLD_ASS = threshAbs;
            #endregion ReadThreshold_Absolute
            #region ReadThreshold_Search
            ThresholdSearch_Adjustable = Convert.ToBoolean(stream[offset++]);
            //Threshold_Search (int32): 4 bytes
            int threshSearch = 0;
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out threshSearch, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.THRESHOLD_SEARCH = threshSearch;
            #endregion ReadThreshold_Search
            #region ReadThreshold_Bar
            ThresholdBar_Adjustable = Convert.ToBoolean(stream[offset++]);
            //Threshold_Search (int32): 4 bytes
            int threshBar = 0;
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadInt32LI(out threshBar, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.THRESHOLD_BAR = threshBar;
            #endregion ReadThreshold_Bar
            #region ReadDistMin
            DistMin_Adjustable = Convert.ToBoolean(stream[offset++]);
            //Distance_Min (double): 4 bytes
            double distMin = 0;
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadDoubleLI(out distMin, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.DIST_MIN = Convert.ToInt32(distMin);
            #endregion ReadDistMin
            #region ReadDistMax
            DistMax_Adjustable = Convert.ToBoolean(stream[offset++]);
            //Distance_Max (double): 4 bytes
            double distMax = 0;
            offset++;//skip type byte
            if (!ByteStreamUtilities.ReadDoubleLI(out distMax, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.DIST_MAX = Convert.ToInt32(distMax);
            #endregion ReadDistMax

            switch (DIRECTION)
            {
                case EDGE_LEFTTORIGHT:
                    base.MAX_DIST_MAX = _toolRoi.RifSize.Width;
                    break;

                case EDGE_UPTODOWN:
                    base.MAX_DIST_MAX = _toolRoi.RifSize.Height;
                    break;
            }
            if (base.DIST_MIN > base.MAX_DIST_MAX)
            {
                base.DIST_MIN = base.MAX_DIST_MAX;
            }
            if (base.DIST_MAX > base.MAX_DIST_MAX)
            {
                base.DIST_MAX = base.MAX_DIST_MAX;
            }
            #region ConnectedInputs
            //Read number of connected inputs (just one is acceptable)
            int conInputs = Convert.ToInt32(stream[offset++]);
            //Read connected input
            inputsPositions.Clear();
            // inputsPositions was cleared first, so afterwards it holds exactly the conInputs
            // index bytes in stream order; a count of 0 leaves it empty. Each byte is a position
            // in allowedInputs, as written by WriteToolInputParams_22.
            for (int i = 0; i < conInputs; i++)
            {
                    inputsPositions.Add(Convert.ToInt32(stream[offset++]));
            }
            #endregion ConnectedInputs
            #region TopLeft X and Y
            //X_Pos (int32): 4 bytes
            int X_pos = 0;
            // The TopLeft pair comes after the inputs block, so a wrong count byte shifts both
            // coordinates.
            if (!ByteStreamUtilities.ReadInt32LI(out X_pos, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.TopLeftX = X_pos;
            //Y_Pos (int32): 4 bytes
            int Y_pos = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out Y_pos, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.TopLeftY = Y_pos;
            #endregion
            return true;
        }
        //Load input params fields from stream Rev.3.0
        private bool ReadToolInputParams_30(ref Byte[] stream, ref int offset)
        {
            // Reads the 3.0 layout in exactly the order WriteToolInputParams_30 writes it, using
            // BSRead overloads chosen by each out variable's type. C# allows only variables as out
            // arguments, so Name_Adjustable, the other *_Adjustable flags and getResults are
            // fields here; turning any of them into properties would stop this from compiling.
            if (stream == null)
            {
                throw new SYMENIAToolException("", ToolType);
            }

            bool boolResult;
            byte byteResult;
            // The name flag is first in the block, ahead of the ROI flag.
            if(!ByteStreamUtilities.BSRead(out Name_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!ByteStreamUtilities.BSRead(out Roi_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            int porX = 0;
            if (!ByteStreamUtilities.BSRead(out porX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            int porY = 0;
            if (!ByteStreamUtilities.BSRead(out porY, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            int couWidth = 0;
            if (!ByteStreamUtilities.BSRead(out couWidth, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            int couHeight = 0;
            if (!ByteStreamUtilities.BSRead(out couHeight, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            double anguloRot = 0;
            if (!ByteStreamUtilities.BSRead(out anguloRot, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            int type = 0;
            if (!ByteStreamUtilities.BSRead(out type, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            // UseDirection arrives as a byte, and any non-zero value turns directional mode on.
            if (!ByteStreamUtilities.BSRead(out byteResult, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            boolResult = Convert.ToBoolean(byteResult);
            UseDirection = boolResult;
            System.Console.WriteLine("EDGE LOCATOR: read21 -> UseDirection = " + UseDirection);

            //create roi
            ROI rif = SYMENIAToolFactory.CreateToolRoi(ToolType, !UseDirection);
            // The factory call uses the flag just read, so a free ROI is requested when the byte
            // was zero.
            if (rif == null)
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //set size and position: old with intercthange between oriented point and center O point
            if (UseDirection)
            {
                int XRoi = 0;
                int YRoi = 0;
                int swapA = 0;
                int swapB = 0;
                // Same degree mapping and corner inversion as the older readers; free mode below
                // stores the center and Alpha directly.
                int angDeg = Convert.ToInt32((anguloRot * 180) / Math.PI);
                int direction = 0;
                switch (angDeg)
                {
                    case 0:		//0 degrees
                        direction = InspManagerDLL.SYMENIAEdgeLocator.EDGE_LEFTTORIGHT;
                        XRoi = porX;
                        YRoi = porY;
                        swapA = couWidth;
                        swapB = couHeight;
                        break;

                    case 180://180 degrees
                        direction = InspManagerDLL.SYMENIAEdgeLocator.EDGE_RIGHTTOLEFT;
                        XRoi = porX - couWidth;
                        YRoi = porY - couHeight;
                        swapA = couWidth;
                        swapB = couHeight;
                        break;

                    case 90://90 degrees
                        direction = InspManagerDLL.SYMENIAEdgeLocator.EDGE_UPTODOWN;
                        XRoi = porX;
                        YRoi = porY;
                        //swap
                        swapA = couHeight;
                        swapB = couWidth;
                        break;

                    case 270://270 degrees
                        direction = InspManagerDLL.SYMENIAEdgeLocator.EDGE_DOWNTOUP;
                        XRoi = porX - couHeight;
                        YRoi = porY - couWidth;
                        //swap
                        swapA = couHeight;
                        swapB = couWidth;
                        break;

                    default:
                        direction = InspManagerDLL.SYMENIAEdgeLocator.EDGE_LEFTTORIGHT;
                        XRoi = porX;
                        YRoi = porY;
                        swapA = couWidth;
                        swapB = couHeight;
                        break;
                }

                rif.RifSize = new System.Drawing.Size(swapA, swapB);
                rif.RifLocation = new System.Drawing.Point(XRoi, YRoi);
                base.DIRECTION = direction;
            }
            else
            {
                rif.RifSize = new System.Drawing.Size(couWidth, couHeight);
                rif.RifCenterLocation = new System.Drawing.Point(porX, porY);
                rif.Alpha = anguloRot;
            }
            // The ROI is installed before the scalar fields, so an exception later in the block
            // leaves it in place.
            ToolRoi = rif;
            // From here each value follows its own adjustable flag, and NotGate again arrives as a
            // byte.
            if (!ByteStreamUtilities.BSRead(out NotGate_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!ByteStreamUtilities.BSRead(out byteResult, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            NotGate = Convert.ToBoolean(byteResult);
            if (!ByteStreamUtilities.BSRead(out EdgeVariation_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            int edgeVariation = 0;
            if (!ByteStreamUtilities.BSRead(out edgeVariation, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.EDGE_VARIATION = edgeVariation;
            if (!ByteStreamUtilities.BSRead(out ThresholdAss_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            int threshAbs = 0;
            if (!ByteStreamUtilities.BSRead(out threshAbs, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.THRESHOLD_ASS = threshAbs;
            if (!ByteStreamUtilities.BSRead(out ThresholdSearch_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            int threshSearch = 0;
            if (!ByteStreamUtilities.BSRead(out threshSearch, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.THRESHOLD_SEARCH = threshSearch;
            if (!ByteStreamUtilities.BSRead(out ThresholdBar_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            int threshBar = 0;
            if (!ByteStreamUtilities.BSRead(out threshBar, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.THRESHOLD_BAR = threshBar;
            if (!ByteStreamUtilities.BSRead(out DistMin_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            double distMin = 0;
            if (!ByteStreamUtilities.BSRead(out distMin, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            // Distances come back as doubles and are rounded to int, half to even, before the cap.
            base.DIST_MIN = Convert.ToInt32(distMin);
            if (!ByteStreamUtilities.BSRead(out DistMax_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            double distMax = 0;
            if (!ByteStreamUtilities.BSRead(out distMax, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.DIST_MAX = Convert.ToInt32(distMax);
            switch (DIRECTION)
            {
                case EDGE_LEFTTORIGHT:
                    base.MAX_DIST_MAX = _toolRoi.RifSize.Width;
                    break;

                case EDGE_UPTODOWN:
                    base.MAX_DIST_MAX = _toolRoi.RifSize.Height;
                    break;
            }
            if (base.DIST_MIN > base.MAX_DIST_MAX)
            {
                base.DIST_MIN = base.MAX_DIST_MAX;
            }
            if (base.DIST_MAX > base.MAX_DIST_MAX)
            {
                base.DIST_MAX = base.MAX_DIST_MAX;
            }
            if (!ByteStreamUtilities.BSRead(out Input_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if(!ByteStreamUtilities.BSRead(out byteResult, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            inputsPositions.Clear();
            // byteResult now holds the input count, so at most 255 indices can follow. The list
            // was cleared just before, so repeated loads do not pile up entries.
            for (int i = 0; i < byteResult; i++)
            {
                byte conInput;
                if (!ByteStreamUtilities.BSRead(out conInput, ref stream, ref offset))
                {
                    throw new SYMENIAToolException("", ToolType);
                }
                inputsPositions.Add(Convert.ToInt32(conInput));
            }
            int X_pos = 0;
            if (!ByteStreamUtilities.BSRead(out X_pos, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.TopLeftX = X_pos;
            int Y_pos = 0;
            if (!ByteStreamUtilities.BSRead(out Y_pos, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.TopLeftY = Y_pos;
            if (!ByteStreamUtilities.BSRead(out GetResult_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            // The get-results value is read into getResults, while the writer sends GetResults.
            if (!ByteStreamUtilities.BSRead(out getResults, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!ByteStreamUtilities.BSRead(out IncludedParams_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            UInt16 maskResult;
            // The last field is the UInt16 selection mask, which SetParamsListFromBitMask turns
            // back into one bool per BitParamsTable key.
            if (!ByteStreamUtilities.BSRead(out maskResult, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            SetParamsListFromBitMask(maskResult);
            
            return true;
        }

        /// <summary>
        /// Applies an execution result block to this tool. The block holds a length field, an
        /// offset byte, a name that must equal ToolName, a result kind, the located point
        /// resX/resY, an angle from 2.1 on, a skipped section from 3.0 on, and the edge variation.
        /// Then come three doubles that are used or skipped depending on the kind. The point moves
        /// the ROI to a new top-left, bottom-right-derived or center position, depending on mode
        /// and direction.
        /// </summary>
        public bool SetResultFromStream(ref Byte[] stream, ref int offset, String version)
        {
            if (stream == null)
			{
				throw new SYMENIAToolException("", ToolType);
			}
            //toolDim
            int toolDim = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out toolDim, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            //toolOffset
            if (Convert.ToInt32(stream[offset++]) != 10)
			{
				throw new SYMENIAToolException("", ToolType);
			}
			//name
			String toolName = "";
			if (!ByteStreamUtilities.ReadString(out toolName, ref stream, ref offset))
			{
				throw new SYMENIAToolException("", ToolType);
			}
			// A result whose name differs from ToolName throws, and nothing on the tool has
			// changed yet at that point.
			if (!toolName.Equals(ToolName))
			{
				throw new SYMENIAToolException("", ToolType);
			}
            #region type
            offset++;
            #endregion
            #region varType
            // varType decides how the three trailing doubles are handled and ends up in IntResult.
            int varType = 0;
            offset++;//skip type
            if (!ByteStreamUtilities.ReadInt32LI(out varType, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            #endregion varType
            #region resX
            int resX = 0;
            offset++;//skip type
            if (!ByteStreamUtilities.ReadInt32LI(out resX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            #endregion resX
            #region resY
            int resY = 0;
            offset++;//skip type
            if (!ByteStreamUtilities.ReadInt32LI(out resY, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            #endregion resY
            #region ROI_alpha
            double alpha = 0;
            // Only 2.1 and later send the angle, so for older versions alpha stays 0 and free mode
            // below sets Alpha to 0.
            if (InspVersion.CompareVersions(version, "2.1") >= 0)
            {
                offset++;//skip type
                if (!ByteStreamUtilities.ReadDoubleLI(out alpha, ref stream, ref offset))
                {
                    throw new SYMENIAToolException("", ToolType);
                }
            }
            #endregion ROI_alpha
            #region Get results from version 3.0
            // From 3.0 on, ten further bytes are passed over without being read.
            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                offset += 5;//The full ROI - Position
                offset += 5;//The full ROI - Size
            }
            #endregion Get results from version 3.0
            //Set result ROI
            if (UseDirection)
            {
                // In directional mode the point is read according to DIRECTION. For left-to-right,
                // up-to-down and any unknown value it is the top-left corner. For the other two
                // directions it is treated as the bottom-right corner and shifted back by WRoi and
                // HRoi.
                switch (base.DIRECTION)
                {
                    case EDGE_LEFTTORIGHT:
                        int resultXRoiLR = resX;
                        int resultYRoiLR = resY;
                        _toolRoi.RifLocation = new System.Drawing.Point(resultXRoiLR, resultYRoiLR);
                        break;
                    case EDGE_RIGHTTOLEFT:
                        // Example: a result at (110,60) with WRoi 100 and HRoi 40 moves the ROI's
                        // location to (10,20); only the location changes, not the size.
                        int resultXRoiRL = resX - WRoi;
                        int resultYRoiRL = resY - HRoi;
                        _toolRoi.RifLocation = new System.Drawing.Point(resultXRoiRL, resultYRoiRL);
                        break;
                    case EDGE_UPTODOWN:
                        int resultXRoiUD = resX;
                        int resultYRoiUD = resY;
                        _toolRoi.RifLocation = new System.Drawing.Point(resultXRoiUD, resultYRoiUD);
                        break;
                    case EDGE_DOWNTOUP:
                        int resultXRoiDU = resX - WRoi;
                        int resultYRoiDU = resY - HRoi;
                        _toolRoi.RifLocation = new System.Drawing.Point(resultXRoiDU, resultYRoiDU);
                        break;
                    default://EDGE_LEFTTORIGHT
                        int resultXRoiL = resX;
                        int resultYRoiL = resY;
                        _toolRoi.RifLocation = new System.Drawing.Point(resultXRoiL, resultYRoiL);
                        break;
                }
            }
            else
            {
                int resultXRoiC;
                int resultYRoiC;

                // Free mode sets the center from 2.1 on and the top-left location for older
                // versions, then applies alpha.
                if (InspVersion.CompareVersions(version, "2.1") >= 0)
                {
                    resultXRoiC = resX;
                    resultYRoiC = resY;
                    _toolRoi.RifCenterLocation = new System.Drawing.Point(resultXRoiC, resultYRoiC);
                }
                else
                {
                    resultXRoiC = resX;
                    resultYRoiC = resY;
                    _toolRoi.RifLocation = new System.Drawing.Point(resultXRoiC, resultYRoiC);
                }
                _toolRoi.Alpha = alpha;
            }
            #region edge_variation
            int edge_variation=0;
            offset++;//skip type
            if (!ByteStreamUtilities.ReadInt32LI(out edge_variation, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.EDGE_VARIATION = edge_variation;
            #endregion edge_variation
            #region Result dim for execution
            // Kinds 0 and 1 both read three typed doubles: the edge point's X and Y, then the
            // distance rounded to int. Any other kind skips the same three fields, 27 bytes, marks
            // the edge at (-1,-1) and sets the distance to 0, so the offset ends at the same place
            // either way.
            switch (varType)
			{
				case 0:
                    double[] res1 = new double[1];
                    offset++;
                    if (!ByteStreamUtilities.ReadDoubleLI(out res1[0], ref stream, ref offset))
					{
						throw new SYMENIAToolException("", ToolType);
					}
                    double[] res2 = new double[1];
                    offset++;
                    if (!ByteStreamUtilities.ReadDoubleLI(out res2[0], ref stream, ref offset))
                    {
                        throw new SYMENIAToolException("", ToolType);
                    }
                    // The doubles are narrowed to float for the PointF.
                    base.EdgePosition = new System.Drawing.PointF(Convert.ToSingle(res1[0]), Convert.ToSingle(res2[0]));
                    double[] res3 = new double[1];
                    offset++;
                    if (!ByteStreamUtilities.ReadDoubleLI(out res3[0], ref stream, ref offset))
                    {
                        throw new SYMENIAToolException("", ToolType);
                    }
					// Convert.ToInt32 rounds half to even, so a measured 47.5 is stored as 48 and
					// 46.5 as 46.
					base.DIST_VALUE = Convert.ToInt32(res3[0]);
					break;

				case 1:
                    double[] res7 = new double[1];
                    offset++;
                    if (!ByteStreamUtilities.ReadDoubleLI(out res7[0], ref stream, ref offset))
                    {
                        throw new SYMENIAToolException("", ToolType);
                    }
                    double[] res8 = new double[1];
                    offset++;
                    if (!ByteStreamUtilities.ReadDoubleLI(out res8[0], ref stream, ref offset))
                    {
                        throw new SYMENIAToolException("", ToolType);
                    }
                    base.EdgePosition = new System.Drawing.PointF(Convert.ToSingle(res7[0]), Convert.ToSingle(res8[0]));
                    double[] res9 = new double[1];
                    offset++;
                    if (!ByteStreamUtilities.ReadDoubleLI(out res9[0], ref stream, ref offset))
                    {
                        throw new SYMENIAToolException("", ToolType);
                    }
                    base.DIST_VALUE = Convert.ToInt32(res9[0]);
					break;

				default:
                    offset += (8 + 1) + (8 + 1) + (8 + 1);//vType + all res types and "uchar" description
                    base.EdgePosition = new System.Drawing.PointF(-1, -1);
					base.DIST_VALUE = 0;
					break;
			}
			// IntResult takes the raw kind, including values other than 0 and 1.
			this.IntResult = varType;
			#endregion Result dim for execution

            return true;
        }

		/// <summary>
		/// Reads the compact result form, which has no length field: an offset byte, the name
		/// checked against ToolName, an int32 result kind and a double execution time. From 3.0 on,
		/// the pass/fail counters are then taken from the stream; for older versions they are
		/// updated here from the result kind.
		/// </summary>
		public bool SetFastResultFromStream(ref Byte[] stream, ref int offset, String version)
		{
			if (stream == null)
			{
				throw new SYMENIAToolException("", ToolType);
			}
			// The first byte must be 10, as in the full forms.
			if (Convert.ToInt32(stream[offset++]) != 10)
			{
				throw new SYMENIAToolException("", ToolType);
			}
			//name
			String toolName = "";
			if (!ByteStreamUtilities.ReadString(out toolName, ref stream, ref offset))
			{
				throw new SYMENIAToolException("", ToolType);
			}
			if (!toolName.Equals(ToolName))
			{
				throw new SYMENIAToolException("", ToolType);
			}
			int varType = 0;
			// Unlike SetResultFromStream, no type byte comes before the kind here.
			if (!ByteStreamUtilities.ReadInt32LI(out varType, ref stream, ref offset))
			{
				throw new SYMENIAToolException("", ToolType);
			}
			IntResult = varType;
            double execTime = 0.0;
            if (!ByteStreamUtilities.ReadDoubleLI(out execTime, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            base.ExecutionTime = execTime;
            // For 3.0 and later the return value is ReadFastResult_30's, which throws rather than
            // returning false.
            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                return ReadFastResult_30(ref stream, ref offset);
            }
            else
            {
                // Older versions count here. PartCounter always rises by one, IntResult 0 counts
                // as a pass, and any other value counts as a fail. Example: kinds 0, 0 and 2 leave
                // 3 parts, 2 passes and 1 fail.
                PartCounter++;
                if (IntResult == 0)
                {
                    PartPassCounter++;
                }
                else
                {
                    PartFailCounter++;
                }
                return true;
            }
		}

        /// <summary>
        /// Reads three Int32 counters in the order total, pass, fail,
        /// and overwrites the local ones.
        /// </summary>
        public bool ReadFastResult_30(ref Byte[] stream, ref int offset)
        {
            // The counters are passed with out, so they are fields. If a later read fails, the
            // counters already read stay overwritten.
            if (!ByteStreamUtilities.ReadInt32LI(out PartCounter, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!ByteStreamUtilities.ReadInt32LI(out PartPassCounter, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!ByteStreamUtilities.ReadInt32LI(out PartFailCounter, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            return true;
        }
        #region Resultados textuais
        /// <summary>
        /// Builds display lines for the last result in the given culture. Labels come from a
        /// ResourceManager over this assembly's resources, with each value appended after a space.
        /// The array has 10 entries when USE_DIRECTION is set and 9 otherwise; the extra entry
        /// names the direction.
        /// </summary>
        public String[] ToStringArray(CultureInfo culture)
        {
            // A new ResourceManager is created on each call. GetString returns null for a key it
            // cannot find, and null concatenates as an empty string.
            ResourceManager rm = new ResourceManager("InspmanagerDLL.Labels.DS.SYMENIAInspection.culture", this.GetType().Assembly);

            String[] result;
            if (USE_DIRECTION == true)
            {
                result = new String[10];
            }
            else
            {
                result = new String[9];
            }

            result[0] = ToolName;
            result[1] = rm.GetString("inspParams_toolType", culture) + " " + rm.GetString(ParamsTable.GetToolTypeAsString(ToolType), culture);
            result[2] = rm.GetString("inspParams_toolCalc", culture) + " " + DIST_VALUE;
            result[3] = rm.GetString("inspParams_toolExpMin", culture) + " " + DIST_MIN;
            result[4] = rm.GetString("inspParams_toolExpMax", culture) + " " + DIST_MAX;
            // Sensitivity is shown as the inverse of THRESHOLD_SEARCH: a stored 30 is displayed as
            // 70%.
            result[5] = rm.GetString("inspParams_toolSensitivity", culture) + " " + (100 - THRESHOLD_SEARCH) + "%";
            result[6] = rm.GetString("inspParams_toolNoiseReject", culture) + " " + THRESHOLD_ASS;
            // EDGE_VARIATION is converted to a byte to find its label key, and Convert.ToByte
            // throws for values outside 0 to 255.
            result[7] = rm.GetString("inspParams_toolVarType", culture) + " " + rm.GetString(ParamsTable.GetEdgeLoactorVariationTypeAsString(Convert.ToByte(EDGE_VARIATION)), culture);
            // When Result is false the position line shows the none label. Otherwise it prints
            // EdgePosition rounded half to even, so (10.5, 11.5) appears as [10,12].
            if (Result == false) result[8] = rm.GetString("inspParams_posFound", culture) + " " + rm.GetString("inspParams_none", culture); else result[8] = rm.GetString("inspParams_posFound", culture) + " [" + Convert.ToInt32(EdgePosition.X) + "," + Convert.ToInt32(EdgePosition.Y) + "]";
            // The direction label key is dir_ followed by the numeric DIRECTION, so each direction
            // value needs its own resource entry to show a label.
            if (USE_DIRECTION == true) result[9] = rm.GetString("inspParams_toolDirection", culture) + " " + rm.GetString("dir_" + DIRECTION.ToString(), culture);

            return result;
        }
        #endregion

        #region Statistics textuais
        /// <summary>
        /// Statistics variant. When statistics is true it returns only the setup lines, without the
        /// computed distance or the found position, in 8 or 7 entries depending on USE_DIRECTION;
        /// when false it returns the result view.
        /// </summary>
        public String[] ToStringArray(CultureInfo culture, bool statistics)
        {
            if (statistics)
            {
                ResourceManager rm = new ResourceManager("InspmanagerDLL.Labels.DS.SYMENIAInspection.culture", this.GetType().Assembly);

                String[] result;
                if (USE_DIRECTION == true)
                {
                    result = new String[8];
                }
                else
                {
                    result = new String[7];
                }

                result[0] = ToolName;
                result[1] = rm.GetString("inspParams_toolType", culture) + " " + rm.GetString(ParamsTable.GetToolTypeAsString(ToolType), culture);
                result[2] = rm.GetString("inspParams_toolExpMin", culture) + " " + DIST_MIN;
                result[3] = rm.GetString("inspParams_toolExpMax", culture) + " " + DIST_MAX;
                // Same inverted sensitivity as the result view.
                result[4] = rm.GetString("inspParams_toolSensitivity", culture) + " " + (100 - THRESHOLD_SEARCH) + "%";
                result[5] = rm.GetString("inspParams_toolNoiseReject", culture) + " " + THRESHOLD_ASS;
                result[6] = rm.GetString("inspParams_toolVarType", culture) + " " + rm.GetString(ParamsTable.GetEdgeLoactorVariationTypeAsString(Convert.ToByte(EDGE_VARIATION)), culture);
                if (USE_DIRECTION == true) result[7] = rm.GetString("inspParams_toolDirection", culture) + " " + rm.GetString("dir_" + DIRECTION.ToString(), culture);

                return result;
            }
            return ToStringArray(culture);
        }
        #endregion

        /// <summary>
        /// Exposes five adjustable flags as "Label:value" strings and sets them back from the same
        /// form. It covers only the ROI, the absolute and search thresholds, and the two distances;
        /// the edge-variation, bar-threshold and NotGate flags are not in this list.
        /// </summary>
        public String[] TALRONOR_Flags
        {
            get
            {
                // Convert.ToString of a bool gives True or False, so an entry reads like Roi:True.
                String[] ret = new String[5];
                ret[0] = "Roi:" + Convert.ToString(Roi_Adjustable);
                ret[1] = "Threshold_Absolute (Noise rejection):" + Convert.ToString(ThresholdAss_Adjustable);
                ret[2] = "Threshold_Search (Sensitivity):" + Convert.ToString(ThresholdSearch_Adjustable);
                ret[3] = "DistMin:" + Convert.ToString(DistMin_Adjustable);
                ret[4] = "DistMax:" + Convert.ToString(DistMax_Adjustable);
                return ret;
            }

            set
            {
                // Entries are matched by position, not by label: index 0 is always the ROI flag,
                // and so on. The array needs at least five elements or indexing throws, and the
                // text before the colon is ignored.
                String[] flagsn = value;
                String[] pair;

                // An entry that does not split into exactly two parts, such as one with no colon,
                // leaves its flag unchanged. A second part that is not True or False, in any
                // letter case, makes Convert.ToBoolean throw FormatException.
                pair = flagsn[0].Split(new char[] { ':' });
                if (pair.Length == 2)
                {
                    Roi_Adjustable = Convert.ToBoolean(pair[1]);
                }

                pair = flagsn[1].Split(new char[] { ':' });
                if (pair.Length == 2)
                {
                    ThresholdAss_Adjustable = Convert.ToBoolean(pair[1]);
                }

                pair = flagsn[2].Split(new char[] { ':' });
                if (pair.Length == 2)
                {
                    ThresholdSearch_Adjustable = Convert.ToBoolean(pair[1]);
                }

                pair = flagsn[3].Split(new char[] { ':' });
                if (pair.Length == 2)
                {
                    DistMin_Adjustable = Convert.ToBoolean(pair[1]);
                }

                pair = flagsn[4].Split(new char[] { ':' });
                if (pair.Length == 2)
                {
                    DistMax_Adjustable = Convert.ToBoolean(pair[1]);
                }

            }
        }

        #region GetParamsAsXmlNode

        /// <summary>
        /// Writes the params of the tool to a child node of the XML document.
        /// </summary>
        /// <param name="xmlDocument">The main XML document.</param>
        /// <param name="bToolNode">The tool params node.</param>
        /// <returns>Success or failure.</returns>
        /// <exception cref="SYMENIAToolException">Thrown when the parameter doesn't have the right format or is invalid.
        /// </exception>
        public bool GetParamsAsXmlNode(ref XmlDocument xmlDocument, ref XmlElement bToolNode, String version)
        {
            // Versions up to 1.2 use the hand-built 1.0 form, and 2.0 and 2.1 share the 2.0
            // writer. 2.2 adds connected inputs, and 3.0 or later adds the name flag, the result
            // selection and the mask. A version above 2.2 but below 3.0 returns false without
            // touching the node.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
            {
                return GetParamsAsXmlNode_10(ref xmlDocument, ref bToolNode);
            }
            else if (InspVersion.CompareVersions(version, "2.1") <= 0)
            {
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
            return false;
        }
        //Get node params Rev.2.0
        public bool GetParamsAsXmlNode_20(ref XmlDocument xmlDocument, ref XmlElement elToolNode)
        {
            // Builds the 2.0/2.1 XML form. It clears the target element, then appends type, name
            // and a params element holding the ROI node and one param per value with its
            // adjustable flag. XmlElement.RemoveAll drops the element's attributes as well as its
            // children.
            if (xmlDocument == null || elToolNode == null)
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (elToolNode.ChildNodes.Count != 0)
            {

                elToolNode.RemoveAll();
            }
            #region Type
            XmlElement elType = xmlDocument.CreateElement(TypeNodeName);
            elType.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            elToolNode.AppendChild(elType);
            #endregion
            #region ToolName
            XmlElement elToolName = xmlDocument.CreateElement(NameNodeName);
            elToolName.InnerText = _toolName;
            elToolNode.AppendChild(elToolName);
            #endregion
            #region Params
            XmlElement elParamsNode = xmlDocument.CreateElement(ParamsNodeName);
            elToolNode.AppendChild(elParamsNode);

            XmlElement elRoi;
            // In directional mode the ROI node gets an explicit angle in degrees from DIRECTION
            // (0, 90, 180 or 270), which SetParamsFromXmlNode maps back to a direction. Free mode
            // uses the overload without an angle.
            if (UseDirection)
            {
                double roiAngle = 0;
                switch (DIRECTION)
                {
                    case EDGE_RIGHTTOLEFT:
                        roiAngle = 180;
                        break;
                    case EDGE_UPTODOWN:
                        roiAngle = 90;
                        break;
                    case EDGE_DOWNTOUP:
                        roiAngle = 270;
                        break;
                    default:
                        break;
                }
                elRoi = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable), roiAngle);
            }
            else
            {
                elRoi = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable));
            }
            elParamsNode.AppendChild(elRoi);

            XmlElement param0 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ReversedNodeNameInnerText, Convert.ToString(NotGate), Convert.ToString(NotGate_Adjustable));
            elParamsNode.AppendChild(param0);

            XmlElement param1 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, EdgeVariationNodeNameInnerText, Convert.ToString(EDGE_VARIATION), Convert.ToString(EdgeVariation_Adjustable));
            elParamsNode.AppendChild(param1);

            XmlElement param2 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ThresholdAssNodeNameInnerText, Convert.ToString(THRESHOLD_ASS), Convert.ToString(ThresholdAss_Adjustable));
            elParamsNode.AppendChild(param2);

            XmlElement param3 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ThresholdSearchNodeNameInnerText, Convert.ToString(THRESHOLD_SEARCH), Convert.ToString(ThresholdSearch_Adjustable));
            elParamsNode.AppendChild(param3);

            XmlElement param4 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ThresholdBarNodeNameInnerText, Convert.ToString(THRESHOLD_BAR), Convert.ToString(ThresholdBar_Adjustable));
            elParamsNode.AppendChild(param4);

            XmlElement param5 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, DistMinNodeNameInnerText, Convert.ToString(DIST_MIN), Convert.ToString(DistMin_Adjustable));
            elParamsNode.AppendChild(param5);

            XmlElement param6 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, DistMaxNodeNameInnerText, Convert.ToString(DIST_MAX), Convert.ToString(DistMax_Adjustable));
            elParamsNode.AppendChild(param6);

            // TopLeftX and TopLeftY go out as shape_X and shape_Y, and both take Input_Adjustable
            // as their flag.
            XmlElement param8 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, Convert.ToString(TopLeftX), Convert.ToString(Input_Adjustable));
            elParamsNode.AppendChild(param8);

            XmlElement param9 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, Convert.ToString(TopLeftY), Convert.ToString(Input_Adjustable));
            elParamsNode.AppendChild(param9);
            #endregion Params
            return true;
        }
        //Get node params Rev.2.2
        public bool GetParamsAsXmlNode_22(ref XmlDocument xmlDocument, ref XmlElement elToolNode)
        {
            // Same as the 2.0 writer, plus one input_name param per allowed connected input,
            // placed between the distances and the shape pair.
            if (xmlDocument == null || elToolNode == null)
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (elToolNode.ChildNodes.Count != 0)
            {

                elToolNode.RemoveAll();
            }
            #region Type
            XmlElement elType = xmlDocument.CreateElement(TypeNodeName);
            elType.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            elToolNode.AppendChild(elType);
            #endregion
            #region ToolName
            XmlElement elToolName = xmlDocument.CreateElement(NameNodeName);
            elToolName.InnerText = _toolName;
            elToolNode.AppendChild(elToolName);
            #endregion
            #region Params
            XmlElement elParamsNode = xmlDocument.CreateElement(ParamsNodeName);
            elToolNode.AppendChild(elParamsNode);

            XmlElement elRoi;
            if (UseDirection)
            {
                double roiAngle = 0;
                switch (DIRECTION)
                {
                    case EDGE_RIGHTTOLEFT:
                        roiAngle = 180;
                        break;
                    case EDGE_UPTODOWN:
                        roiAngle = 90;
                        break;
                    case EDGE_DOWNTOUP:
                        roiAngle = 270;
                        break;
                    default:
                        break;
                }
                elRoi = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable), roiAngle);
            }
            else
            {
                elRoi = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable));
            }
            elParamsNode.AppendChild(elRoi);

            XmlElement param0 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ReversedNodeNameInnerText, Convert.ToString(NotGate), Convert.ToString(NotGate_Adjustable));
            elParamsNode.AppendChild(param0);

            XmlElement param1 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, EdgeVariationNodeNameInnerText, Convert.ToString(EDGE_VARIATION), Convert.ToString(EdgeVariation_Adjustable));
            elParamsNode.AppendChild(param1);

            XmlElement param2 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ThresholdAssNodeNameInnerText, Convert.ToString(THRESHOLD_ASS), Convert.ToString(ThresholdAss_Adjustable));
            elParamsNode.AppendChild(param2);

            XmlElement param3 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ThresholdSearchNodeNameInnerText, Convert.ToString(THRESHOLD_SEARCH), Convert.ToString(ThresholdSearch_Adjustable));
            elParamsNode.AppendChild(param3);

            XmlElement param4 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ThresholdBarNodeNameInnerText, Convert.ToString(THRESHOLD_BAR), Convert.ToString(ThresholdBar_Adjustable));
            elParamsNode.AppendChild(param4);

            XmlElement param5 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, DistMinNodeNameInnerText, Convert.ToString(DIST_MIN), Convert.ToString(DistMin_Adjustable));
            elParamsNode.AppendChild(param5);

            XmlElement param6 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, DistMaxNodeNameInnerText, Convert.ToString(DIST_MAX), Convert.ToString(DistMax_Adjustable));
            elParamsNode.AppendChild(param6);

            // Inputs missing from allowedInputs produce no element, matching the stream writers.
            foreach (LogicalTool tool in inputs)
            {
                if (allowedInputs.Contains(tool))
                {
                    int input_position = allowedInputs.IndexOf(tool);
                    // These input params have no adjustable flag in 2.2, and the 2.2 loader does
                    // not look for one.
                    XmlElement param7 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText, Convert.ToString(input_position));
                    elParamsNode.AppendChild(param7);
                }
            }

            XmlElement param9 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, Convert.ToString(TopLeftX), Convert.ToString(Input_Adjustable));
            elParamsNode.AppendChild(param9);

            XmlElement param10 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, Convert.ToString(TopLeftY), Convert.ToString(Input_Adjustable));
            elParamsNode.AppendChild(param10);
            #endregion Params
            return true;
        }
        //Get node params Rev.1.0
        private bool GetParamsAsXmlNode_10(ref XmlDocument xmlDocument, ref XmlElement elToolNode)
        {
            // Builds the 1.0 XML form by hand. The ROI node is assembled field by field, and each
            // param has only name and value children, with no adjustable flags and no
            // reversed-logic or shape entries.
            if (xmlDocument == null || elToolNode == null)
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (elToolNode.ChildNodes.Count != 0)
            {

                elToolNode.RemoveAll();
            }
            #region Type
            XmlElement elType = xmlDocument.CreateElement(TypeNodeName);
            elType.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            elToolNode.AppendChild(elType);
            #endregion
            #region ToolName
            XmlElement elToolName = xmlDocument.CreateElement(NameNodeName);
            elToolName.InnerText = _toolName;
            elToolNode.AppendChild(elToolName);
            #endregion
            #region Params
            XmlElement elParamsNode = xmlDocument.CreateElement(ParamsNodeName);
            elToolNode.AppendChild(elParamsNode);
            #region ROI
            // The ROI is always written as the top-left location and the stored size, whatever the
            // direction; only the alpha child encodes the direction.
            XmlElement elRoiNode = xmlDocument.CreateElement(RoiNodeName);
            elParamsNode.AppendChild(elRoiNode);

            XmlElement elXNode = xmlDocument.CreateElement(XRoiNodeName);
            elXNode.InnerText = _toolRoi.RifLocation.X.ToString();
            elRoiNode.AppendChild(elXNode);

            XmlElement elYNode = xmlDocument.CreateElement(YRoiNodeName);
            elYNode.InnerText = _toolRoi.RifLocation.Y.ToString();
            elRoiNode.AppendChild(elYNode);

            XmlElement elWNode = xmlDocument.CreateElement(WRoiNodeName);
            elWNode.InnerText = _toolRoi.RifSize.Width.ToString();
            elRoiNode.AppendChild(elWNode);

            XmlElement elHNode = xmlDocument.CreateElement(HRoiNodeName);
            elHNode.InnerText = _toolRoi.RifSize.Height.ToString();
            elRoiNode.AppendChild(elHNode);

            XmlElement elAlphaNode = xmlDocument.CreateElement(AlphaRoiNodeName);
            double angleRoi = 0;
            // Written in degrees, unlike the 1.0 stream writer's radians, and unknown DIRECTION
            // values keep 0.
            switch (base.DIRECTION)
            {
                case EDGE_RIGHTTOLEFT:
                    angleRoi = 180;
                    break;
                case EDGE_UPTODOWN:
                    angleRoi = 90;
                    break;
                case EDGE_DOWNTOUP:
                    angleRoi = 270;
                    break;
                case EDGE_LEFTTORIGHT:
                    break;
            }
            elAlphaNode.InnerText = angleRoi.ToString();
            elRoiNode.AppendChild(elAlphaNode);

            XmlElement elShapeNode = xmlDocument.CreateElement(ShapeRoiNodeName);
            elShapeNode.InnerText = _toolRoi.Type.ToString();
            elRoiNode.AppendChild(elShapeNode);
            #endregion ROI
            #region Edge_Variation
            // Each param element wraps a name child holding one of the *InnerText strings and a
            // value child.
            XmlElement elParam1Node = xmlDocument.CreateElement(InputParamNodeName);

            XmlElement elType1Node = xmlDocument.CreateElement(InputParamNameNodeName);
            elType1Node.InnerText = EdgeVariationNodeNameInnerText;
            elParam1Node.AppendChild(elType1Node);

            XmlElement elValue1Node = xmlDocument.CreateElement(InputParamValueNodeName);
            elValue1Node.InnerText = EDGE_VARIATION.ToString();
            elParam1Node.AppendChild(elValue1Node);

            elParamsNode.AppendChild(elParam1Node);
            #endregion Edge_Variation
            #region Threshold_Absolute
            XmlElement elParam2Node = xmlDocument.CreateElement(InputParamNodeName);

            XmlElement elType2Node = xmlDocument.CreateElement(InputParamNameNodeName);
            elType2Node.InnerText = ThresholdAssNodeNameInnerText;
            elParam2Node.AppendChild(elType2Node);

            XmlElement elValue2Node = xmlDocument.CreateElement(InputParamValueNodeName);
            elValue2Node.InnerText = THRESHOLD_ASS.ToString();
            elParam2Node.AppendChild(elValue2Node);

            elParamsNode.AppendChild(elParam2Node);
            #endregion Threshold_Absolute
            #region Threshold_Search
            XmlElement elParam3Node = xmlDocument.CreateElement(InputParamNodeName);

            XmlElement elType3Node = xmlDocument.CreateElement(InputParamNameNodeName);
            elType3Node.InnerText = ThresholdSearchNodeNameInnerText;
            elParam3Node.AppendChild(elType3Node);

            XmlElement elValue3Node = xmlDocument.CreateElement(InputParamValueNodeName);
            elValue3Node.InnerText = THRESHOLD_SEARCH.ToString();
            elParam3Node.AppendChild(elValue3Node);

            elParamsNode.AppendChild(elParam3Node);
            #endregion Threshold_Sensitivity
            #region Threshold_Bar
            XmlElement elParam4Node = xmlDocument.CreateElement(InputParamNodeName);

            XmlElement elType4Node = xmlDocument.CreateElement(InputParamNameNodeName);
            elType4Node.InnerText = ThresholdBarNodeNameInnerText;
            elParam4Node.AppendChild(elType4Node);

            XmlElement elValue4Node = xmlDocument.CreateElement(InputParamValueNodeName);
            elValue4Node.InnerText = THRESHOLD_BAR.ToString();
            elParam4Node.AppendChild(elValue4Node);

            elParamsNode.AppendChild(elParam4Node);
            #endregion Threshold_Bar
            #region DistMin
            XmlElement elParam5Node = xmlDocument.CreateElement(InputParamNodeName);

            XmlElement elType5Node = xmlDocument.CreateElement(InputParamNameNodeName);
            elType5Node.InnerText = DistMinNodeNameInnerText;
            elParam5Node.AppendChild(elType5Node);

            XmlElement elValue5Node = xmlDocument.CreateElement(InputParamValueNodeName);
            elValue5Node.InnerText = DIST_MIN.ToString();
            elParam5Node.AppendChild(elValue5Node);

            elParamsNode.AppendChild(elParam5Node);
            #endregion DistMin
            #region DistMax
            XmlElement elParam6Node = xmlDocument.CreateElement(InputParamNodeName);

            XmlElement elType6Node = xmlDocument.CreateElement(InputParamNameNodeName);
            elType6Node.InnerText = DistMaxNodeNameInnerText;
            elParam6Node.AppendChild(elType6Node);

            XmlElement elValue6Node = xmlDocument.CreateElement(InputParamValueNodeName);
            elValue6Node.InnerText = DIST_MAX.ToString();
            elParam6Node.AppendChild(elValue6Node);

            elParamsNode.AppendChild(elParam6Node);
            #endregion DistMax
            #endregion Params
            return true;
        }
        //Get node params Rev.3.0
        public bool GetParamsAsXmlNode_30(ref XmlDocument xmlDocument, ref XmlElement elToolNode)
        {
            // Builds the 3.0 XML form. It holds the 2.2 content plus a name_adjustable element
            // beside the name, Input_Adjustable on each connected input, and get_results and
            // included_params params. Here the shape pair has no adjustable flag.
            if (xmlDocument == null || elToolNode == null)
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (elToolNode.ChildNodes.Count != 0)
            {

                elToolNode.RemoveAll();
            }
            #region Type
            XmlElement elType = xmlDocument.CreateElement(TypeNodeName);
            elType.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            elToolNode.AppendChild(elType);
            #endregion
            #region ToolName
            XmlElement elToolName = xmlDocument.CreateElement(NameNodeName);
            elToolName.InnerText = _toolName;
            elToolNode.AppendChild(elToolName);
            // Placed directly under the tool node rather than inside params, and the reader looks
            // for it from the tool node.
            XmlElement elNameAdjustable = xmlDocument.CreateElement(NameAdjustableNodeName);
            elNameAdjustable.InnerText = Name_Adjustable.ToString();
            elToolNode.AppendChild(elNameAdjustable);
            #endregion
            #region Params
            XmlElement elParamsNode = xmlDocument.CreateElement(ParamsNodeName);
            elToolNode.AppendChild(elParamsNode);

            XmlElement elRoi;
            if (UseDirection)
            {
                double roiAngle = 0;
                switch (DIRECTION)
                {
                    case EDGE_RIGHTTOLEFT:
                        roiAngle = 180;
                        break;
                    case EDGE_UPTODOWN:
                        roiAngle = 90;
                        break;
                    case EDGE_DOWNTOUP:
                        roiAngle = 270;
                        break;
                    default:
                        break;
                }
                elRoi = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable), roiAngle);
            }
            else
            {
                elRoi = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable));
            }
            elParamsNode.AppendChild(elRoi);

            XmlElement param0 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ReversedNodeNameInnerText, Convert.ToString(NotGate), Convert.ToString(NotGate_Adjustable));
            elParamsNode.AppendChild(param0);

            XmlElement param1 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, EdgeVariationNodeNameInnerText, Convert.ToString(EDGE_VARIATION), Convert.ToString(EdgeVariation_Adjustable));
            elParamsNode.AppendChild(param1);

            XmlElement param2 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ThresholdAssNodeNameInnerText, Convert.ToString(THRESHOLD_ASS), Convert.ToString(ThresholdAss_Adjustable));
            elParamsNode.AppendChild(param2);

            XmlElement param3 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ThresholdSearchNodeNameInnerText, Convert.ToString(THRESHOLD_SEARCH), Convert.ToString(ThresholdSearch_Adjustable));
            elParamsNode.AppendChild(param3);

            XmlElement param4 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ThresholdBarNodeNameInnerText, Convert.ToString(THRESHOLD_BAR), Convert.ToString(ThresholdBar_Adjustable));
            elParamsNode.AppendChild(param4);

            XmlElement param5 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, DistMinNodeNameInnerText, Convert.ToString(DIST_MIN), Convert.ToString(DistMin_Adjustable));
            elParamsNode.AppendChild(param5);

            XmlElement param6 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, DistMaxNodeNameInnerText, Convert.ToString(DIST_MAX), Convert.ToString(DistMax_Adjustable));
            elParamsNode.AppendChild(param6);

            foreach (LogicalTool tool in inputs)
            {
                if (allowedInputs.Contains(tool))
                {
                    int input_position = allowedInputs.IndexOf(tool);
                    // Every connected-input param carries the same Input_Adjustable value.
                    XmlElement param7 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText, Convert.ToString(input_position), Convert.ToString(Input_Adjustable));
                    elParamsNode.AppendChild(param7);
                }
            }

            // Written without a flag, so the 3.0 loader sets only TopLeftX and TopLeftY from
            // these.
            XmlElement param9 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, Convert.ToString(TopLeftX));
            elParamsNode.AppendChild(param9);

            XmlElement param10 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, Convert.ToString(TopLeftY));
            elParamsNode.AppendChild(param10);

            // GetResults and its flag are written as boolean strings.
            XmlElement param11 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, GetResultsNodeNameInnerText, Convert.ToString(GetResults),Convert.ToString(GetResult_Adjustable));
            elParamsNode.AppendChild(param11);

            // The mask goes out as its decimal string, and LoadXmlInputParams_30 parses it back
            // with Convert.ToUInt16.
            XmlElement param12 = ByteStreamUtilities.CreateInputParamNode(xmlDocument, IncludedParamsNodeNameInnerText, Convert.ToString(GetBitMaskFromParamsList()),Convert.ToString(IncludedParams_Adjustable));
            elParamsNode.AppendChild(param12);
            #endregion Params
            return true;
        }

        /// <summary>
        /// Obtains the params of the tool from a XML tool node.
        /// </summary>
        /// <param name="elToolNode">The tool params node.</param>
        /// <returns>Success or failure.</returns>
        /// <exception cref="SYMENIAToolException">Thrown when the parameter doesn't have the right format or is invalid.
        /// </exception>
        public bool SetParamsFromXmlNode(ref XmlElement elToolNode, String version)
        {
            // The ROI mode is chosen by the version alone, not by anything in the XML. From 2.1
            // the ROI is read as free (location, size and free alpha); before that it is
            // directional, with an alpha in degrees that selects DIRECTION.
            if (elToolNode == null)
            {
                throw new SYMENIAToolException("", ToolType);
            }
            #region ToolName
            // This is the first name element in document order, which is the tool's own name
            // because writers place it before the params element whose param children also hold
            // name elements.
            XmlElement toolName = (XmlElement)elToolNode.GetElementsByTagName(NameNodeName).Item(0);
            ToolName = toolName.InnerText;
            #endregion
            #region ToolName_Adjustable
            // A missing name_adjustable element is logged, and the current flag is kept.
            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                XmlElement elNameAdjustable = (XmlElement)elToolNode.GetElementsByTagName(NameAdjustableNodeName).Item(0);
                if (elNameAdjustable != null)
                {
                    Name_Adjustable = Convert.ToBoolean(elNameAdjustable.InnerText);
                }
                else
                {
                    LogUtilities.NodeNotFoundMessage("EdgeLocator", NameAdjustableNodeName);
                }
            }
            #endregion
            // paramsNode and roiNode are the first matching descendants; the x, y, width, height,
            // alpha and shape children are then looked up under roiNode.
            XmlElement paramsNode = (XmlElement)elToolNode.GetElementsByTagName(ParamsNodeName).Item(0);
            XmlElement roiNode = (XmlElement)paramsNode.GetElementsByTagName(RoiNodeName).Item(0);

            // From 2.0 the ROI carries an adjustable child, and the first adjustable descendant of
            // the ROI node is used.
            if (InspVersion.CompareVersions(version, "2.0") >= 0)
            {
                //adjustableNode
                XmlElement adjustableNode = (XmlElement)roiNode.GetElementsByTagName(InputParamAdjustableNodeName).Item(0);
                Roi_Adjustable = Convert.ToBoolean(adjustableNode.InnerText);
            }
            // UseDirection is set from the version before the ROI is created, and the factory
            // receives its negation.
            if (InspVersion.CompareVersions(version, "2.1") >= 0)
            {
                UseDirection = false;
            }
            else
            {
                UseDirection = true;
            }

            //create roi
            ROI rif = SYMENIAToolFactory.CreateToolRoi(ToolType, !UseDirection);
            if (rif == null)
            {
                throw new SYMENIAToolException("", ToolType);
            }

            //Get roi type:
            int type = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(ShapeRoiNodeName).Item(0)).InnerText);
            // The shape is parsed for every version, so it must be present and numeric, but it is
            // applied to the new ROI only from 2.1.
            if (InspVersion.CompareVersions(version, "2.1") >= 0)
            {
                rif.Type = type;
            }

            //Get size and position
            int XRoi = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(XRoiNodeName).Item(0)).InnerText);
            int YRoi = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(YRoiNodeName).Item(0)).InnerText);
            int WRoi = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(WRoiNodeName).Item(0)).InnerText);
            int HRoi = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(HRoiNodeName).Item(0)).InnerText);
            // Size and top-left location are set the same way in both modes.
            rif.RifSize = new System.Drawing.Size(WRoi, HRoi);
            rif.RifLocation = new System.Drawing.Point(XRoi, YRoi);

            //Set alpha in between 0 and 3 that represents the directions
            double alpha = ByteStreamUtilities.DoubleParser(((System.Xml.XmlElement)roiNode.GetElementsByTagName(AlphaRoiNodeName).Item(0)).InnerText);
            // In directional mode alpha is rounded to an int and matched against 0, 180, 90 and
            // 270. Any other value, such as 45, leaves DIRECTION as it was.
            if (UseDirection)
            {
                ToolRoi = rif;
                switch (Convert.ToInt32(alpha))
                {
                    case 0:
                        base.DIRECTION = EDGE_LEFTTORIGHT;
                        break;
                    case 180:
                        base.DIRECTION = EDGE_RIGHTTOLEFT;
                        break;
                    case 90:
                        base.DIRECTION = EDGE_UPTODOWN;
                        break;
                    case 270:
                        base.DIRECTION = EDGE_DOWNTOUP;
                        break;
                }
            }
            else
            {
                // Free mode keeps the angle exactly as parsed.
                rif.Alpha = alpha;
            }

            ToolRoi = rif;
            // Every param descendant of the params element is collected and passed to the loader
            // for the version, whose result is returned.
            XmlNodeList paramList = paramsNode.GetElementsByTagName(InputParamNodeName);
            // The routing mirrors GetParamsAsXmlNode. Anything above 2.2 but below 3.0 returns
            // false, after the name and ROI have already been applied.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
            {
                return LoadXmlInputParams_10(paramList);
            }
            if (InspVersion.CompareVersions(version, "2.1") <= 0)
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
            return false;
        }
        //Input parametesr Rev.1.0
        private bool LoadXmlInputParams_10(XmlNodeList paramList)
        {
            // Applies each param by its name text: integers via Int32.Parse and NotGate via
            // Convert.ToBoolean. Unknown names are logged and skipped, and params are applied in
            // document order, so a repeated name keeps its last value.
            foreach (XmlNode param in paramList)
            {
                XmlElement paramName = (XmlElement)((XmlElement)param).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement paramValue = (XmlElement)((XmlElement)param).GetElementsByTagName(InputParamValueNodeName).Item(0);

                String name = paramName.InnerText;
                String value = paramValue.InnerText;

                if (name.Equals(EdgeVariationNodeNameInnerText))
                {
                    EDGE_VARIATION = Int32.Parse(value);
                }
                else if (name.Equals(ReversedNodeNameInnerText))//NotGate
                {
                    NotGate = Convert.ToBoolean(value);
                }
                else if (name.Equals(ThresholdAssNodeNameInnerText))
                {
                    THRESHOLD_ASS = Int32.Parse(value);
                }
                else if (name.Equals(ThresholdSearchNodeNameInnerText))
                {
                    THRESHOLD_SEARCH = Int32.Parse(value);
                }
                else if (name.Equals(ThresholdBarNodeNameInnerText))
                {
                    THRESHOLD_BAR = Int32.Parse(value);
                }
                else if (name.Equals(DistMinNodeNameInnerText))
                {
                    DIST_MIN = Int32.Parse(value); ;
                }
                else if (name.Equals(DistMaxNodeNameInnerText))
                {
                    DIST_MAX = Int32.Parse(value);
                }
                else
                {
                    LogUtilities.UnknownNodeFoundMessage("EdgeLocator", "1.0", name);
                }
            }
            // After all params are applied, the distances are capped against the ROI's extent in
            // the scan direction, as in the stream readers.
            switch (DIRECTION)
            {
                case EDGE_LEFTTORIGHT:
                    base.MAX_DIST_MAX = _toolRoi.RifSize.Width;
                    break;

                case EDGE_UPTODOWN:
                    base.MAX_DIST_MAX = _toolRoi.RifSize.Height;
                    break;
            }
            if (base.DIST_MIN > base.MAX_DIST_MAX)
            {
                base.DIST_MIN = base.MAX_DIST_MAX;
            }
            if (base.DIST_MAX > base.MAX_DIST_MAX)
            {
                base.DIST_MAX = base.MAX_DIST_MAX;
            }
            return true;
        }
        //Input parametesr Rev.2.0
        private bool LoadXmlInputParams_20(XmlNodeList paramList)
        {
            foreach (XmlNode param in paramList)
            {
                XmlElement paramName = (XmlElement)((XmlElement)param).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement paramValue = (XmlElement)((XmlElement)param).GetElementsByTagName(InputParamValueNodeName).Item(0);
                // The adjustable child is optional. When it is missing the value is still applied,
                // the flag keeps its earlier state, and a message is logged.
                XmlElement paramAdjustable = (XmlElement)((XmlElement)param).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

                String name = paramName.InnerText;
                String value = paramValue.InnerText;
                String adjustable = "";
                if (paramAdjustable != null)
                {
                    adjustable = paramAdjustable.InnerText;
                }

                if (name.Equals(EdgeVariationNodeNameInnerText))
                {
                    EDGE_VARIATION = Int32.Parse(value);
                    if (paramAdjustable != null)
                    {
                        EdgeVariation_Adjustable = Convert.ToBoolean(adjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("EdgeLocator", name + InputParamAdjustableNodeName);
                    }
                }
                else if (name.Equals(ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(value);
                    if (paramAdjustable != null)
                    {
                        NotGate_Adjustable = Convert.ToBoolean(adjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("EdgeLocator", name + InputParamAdjustableNodeName);
                    }
                }
                else if (name.Equals(ThresholdAssNodeNameInnerText))
                {
                    THRESHOLD_ASS = Int32.Parse(value);
                    if (paramAdjustable != null)
                    {
                        ThresholdAss_Adjustable = Convert.ToBoolean(adjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("EdgeLocator", name + InputParamAdjustableNodeName);
                    }
                }
                else if (name.Equals(ThresholdSearchNodeNameInnerText))
                {
                    THRESHOLD_SEARCH = Int32.Parse(value);
                    if (paramAdjustable != null)
                    {
                        ThresholdSearch_Adjustable = Convert.ToBoolean(adjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("EdgeLocator", name + InputParamAdjustableNodeName);
                    }
                }
                else if (name.Equals(ThresholdBarNodeNameInnerText))
                {
                    THRESHOLD_BAR = Int32.Parse(value);
                    if (paramAdjustable != null)
                    {
                        ThresholdBar_Adjustable = Convert.ToBoolean(adjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("EdgeLocator", name + InputParamAdjustableNodeName);
                    }
                }
                else if (name.Equals(DistMinNodeNameInnerText))
                {
                    DIST_MIN = Int32.Parse(value); ;
                    if (paramAdjustable != null)
                    {
                        DistMin_Adjustable = Convert.ToBoolean(adjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("EdgeLocator", name + InputParamAdjustableNodeName);
                    }
                }
                else if (name.Equals(DistMaxNodeNameInnerText))
                {
                    DIST_MAX = Int32.Parse(value);
                    if (paramAdjustable != null)
                    {
                        DistMax_Adjustable = Convert.ToBoolean(adjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("EdgeLocator", name + InputParamAdjustableNodeName);
                    }
                }
                else if (name.Equals(ShapeXNodeNameInnertext))
                {
                    // shape_X and shape_Y are parsed as doubles and have no adjustable flag of
                    // their own.
                    TopLeftX = ByteStreamUtilities.DoubleParser(value);
                }
                else if (name.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(value);
                }
                else
                {
                    LogUtilities.UnknownNodeFoundMessage("EdgeLocator", "2.0", name);
                }
            }
            switch (DIRECTION)
            {
                case EDGE_LEFTTORIGHT:
                    base.MAX_DIST_MAX = _toolRoi.RifSize.Width;
                    break;

                case EDGE_UPTODOWN:
                    base.MAX_DIST_MAX = _toolRoi.RifSize.Height;
                    break;
            }
            if (base.DIST_MIN > base.MAX_DIST_MAX)
            {
                base.DIST_MIN = base.MAX_DIST_MAX;
            }
            if (base.DIST_MAX > base.MAX_DIST_MAX)
            {
                base.DIST_MAX = base.MAX_DIST_MAX;
            }
            return true;
        }
        //Input parametesr Rev.2.2
        private bool LoadXmlInputParams_22(XmlNodeList paramList)
        {
            // Same as the 2.0 loader, plus input_name params, each appended to inputsPositions.
            foreach (XmlNode param in paramList)
            {
                XmlElement paramName = (XmlElement)((XmlElement)param).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement paramValue = (XmlElement)((XmlElement)param).GetElementsByTagName(InputParamValueNodeName).Item(0);
                XmlElement paramAdjustable = (XmlElement)((XmlElement)param).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

                String name = paramName.InnerText;
                String value = paramValue.InnerText;
                String adjustable = "";
                if (paramAdjustable != null)
                {
                    adjustable = paramAdjustable.InnerText;
                }

                if (name.Equals(EdgeVariationNodeNameInnerText))
                {
                    EDGE_VARIATION = Int32.Parse(value);
                    if (paramAdjustable != null)
                    {
                        EdgeVariation_Adjustable = Convert.ToBoolean(adjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("EdgeLocator", name + InputParamAdjustableNodeName);
                    }
                }
                else if (name.Equals(ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(value);
                    if (paramAdjustable != null)
                    {
                        NotGate_Adjustable = Convert.ToBoolean(adjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("EdgeLocator", name + InputParamAdjustableNodeName);
                    }
                }
                else if (name.Equals(ThresholdAssNodeNameInnerText))
                {
                    THRESHOLD_ASS = Int32.Parse(value);
                    if (paramAdjustable != null)
                    {
                        ThresholdAss_Adjustable = Convert.ToBoolean(adjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("EdgeLocator", name + InputParamAdjustableNodeName);
                    }
                }
                else if (name.Equals(ThresholdSearchNodeNameInnerText))
                {
                    THRESHOLD_SEARCH = Int32.Parse(value);
                    if (paramAdjustable != null)
                    {
                        ThresholdSearch_Adjustable = Convert.ToBoolean(adjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("EdgeLocator", name + InputParamAdjustableNodeName);
                    }
                }
                else if (name.Equals(ThresholdBarNodeNameInnerText))
                {
                    THRESHOLD_BAR = Int32.Parse(value);
                    if (paramAdjustable != null)
                    {
                        ThresholdBar_Adjustable = Convert.ToBoolean(adjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("EdgeLocator", name + InputParamAdjustableNodeName);
                    }
                }
                else if (name.Equals(DistMinNodeNameInnerText))
                {
                    DIST_MIN = Int32.Parse(value); ;
                    if (paramAdjustable != null)
                    {
                        DistMin_Adjustable = Convert.ToBoolean(adjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("EdgeLocator", name + InputParamAdjustableNodeName);
                    }
                }
                else if (name.Equals(DistMaxNodeNameInnerText))
                {
                    DIST_MAX = Int32.Parse(value);
                    if (paramAdjustable != null)
                    {
                        DistMax_Adjustable = Convert.ToBoolean(adjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("EdgeLocator", name + InputParamAdjustableNodeName);
                    }
                }
                else if (name.Equals(ConnectedInputNodeNameInnerText))
                {
                    // This loader appends without clearing inputsPositions first, whereas the 2.2
                    // and 3.0 stream readers clear it.
                    inputsPositions.Add(Int32.Parse(value));
                }
                else if (name.Equals(ShapeXNodeNameInnertext))
                {
                    TopLeftX = ByteStreamUtilities.DoubleParser(value);
                }
                else if (name.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(value);
                }
                else
                {
                    LogUtilities.UnknownNodeFoundMessage("EdgeLocator", "2.2", name);
                }
            }
            switch (DIRECTION)
            {
                case EDGE_LEFTTORIGHT:
                    base.MAX_DIST_MAX = _toolRoi.RifSize.Width;
                    break;

                case EDGE_UPTODOWN:
                    base.MAX_DIST_MAX = _toolRoi.RifSize.Height;
                    break;
            }
            if (base.DIST_MIN > base.MAX_DIST_MAX)
            {
                base.DIST_MIN = base.MAX_DIST_MAX;
            }
            if (base.DIST_MAX > base.MAX_DIST_MAX)
            {
                base.DIST_MAX = base.MAX_DIST_MAX;
            }
            return true;
        }
        //Input parametesr Rev.3.0
        private bool LoadXmlInputParams_30(XmlNodeList paramList)
        {
            // Same as the 2.2 loader, plus adjustable flags for connected inputs and the
            // get_results and included_params params.
            foreach (XmlNode param in paramList)
            {
                XmlElement paramName = (XmlElement)((XmlElement)param).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement paramValue = (XmlElement)((XmlElement)param).GetElementsByTagName(InputParamValueNodeName).Item(0);
                XmlElement paramAdjustable = (XmlElement)((XmlElement)param).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

                String name = paramName.InnerText;
                String value = paramValue.InnerText;
                String adjustable = "";
                if (paramAdjustable != null)
                {
                    adjustable = paramAdjustable.InnerText;
                }

                if (name.Equals(EdgeVariationNodeNameInnerText))
                {
                    EDGE_VARIATION = Int32.Parse(value);
                    if (paramAdjustable != null)
                    {
                        EdgeVariation_Adjustable = Convert.ToBoolean(adjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("EdgeLocator", name + InputParamAdjustableNodeName);
                    }
                }
                else if (name.Equals(ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(value);
                    if (paramAdjustable != null)
                    {
                        NotGate_Adjustable = Convert.ToBoolean(adjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("EdgeLocator", name + InputParamAdjustableNodeName);
                    }
                }
                else if (name.Equals(ThresholdAssNodeNameInnerText))
                {
                    THRESHOLD_ASS = Int32.Parse(value);
                    if (paramAdjustable != null)
                    {
                        ThresholdAss_Adjustable = Convert.ToBoolean(adjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("EdgeLocator", name + InputParamAdjustableNodeName);
                    }
                }
                else if (name.Equals(ThresholdSearchNodeNameInnerText))
                {
                    THRESHOLD_SEARCH = Int32.Parse(value);
                    if (paramAdjustable != null)
                    {
                        ThresholdSearch_Adjustable = Convert.ToBoolean(adjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("EdgeLocator", name + InputParamAdjustableNodeName);
                    }
                }
                else if (name.Equals(ThresholdBarNodeNameInnerText))
                {
                    THRESHOLD_BAR = Int32.Parse(value);
                    if (paramAdjustable != null)
                    {
                        ThresholdBar_Adjustable = Convert.ToBoolean(adjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("EdgeLocator", name + InputParamAdjustableNodeName);
                    }
                }
                else if (name.Equals(DistMinNodeNameInnerText))
                {
                    DIST_MIN = Int32.Parse(value); ;
                    if (paramAdjustable != null)
                    {
                        DistMin_Adjustable = Convert.ToBoolean(adjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("EdgeLocator", name + InputParamAdjustableNodeName);
                    }
                }
                else if (name.Equals(DistMaxNodeNameInnerText))
                {
                    DIST_MAX = Int32.Parse(value);
                    if (paramAdjustable != null)
                    {
                        DistMax_Adjustable = Convert.ToBoolean(adjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("EdgeLocator", name + InputParamAdjustableNodeName);
                    }
                }
                else if (name.Equals(ConnectedInputNodeNameInnerText))
                {
                    inputsPositions.Add(Int32.Parse(value));
                    if (paramAdjustable != null)
                    {
                        // Every input_name param sets the single Input_Adjustable flag, so with
                        // several inputs the last one's flag is what remains.
                        Input_Adjustable = Convert.ToBoolean(adjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("EdgeLocator", name + InputParamAdjustableNodeName);
                    }
                }
                else if (name.Equals(ShapeXNodeNameInnertext))
                {
                    TopLeftX = ByteStreamUtilities.DoubleParser(value);
                }
                else if (name.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(value);
                }
                else if (name.Equals(GetResultsNodeNameInnerText))
                {
                    GetResults = Convert.ToBoolean(value);
                    if (paramAdjustable != null)
                    {
                        GetResult_Adjustable = Convert.ToBoolean(adjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("EdgeLocator", name + InputParamAdjustableNodeName);
                    }
                }
                else if (name.Equals(IncludedParamsNodeNameInnerText))
                {
                    // Convert.ToUInt16 accepts 0 to 65535 and throws OverflowException outside
                    // that range, and the mask is applied to ParamsList at once.
                    UInt16 mask = Convert.ToUInt16(value);
                    SetParamsListFromBitMask(mask);
                    if (paramAdjustable != null)
                    {
                        IncludedParams_Adjustable = Convert.ToBoolean(adjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("EdgeLocator", name + InputParamAdjustableNodeName);
                    }
                }
                else
                {
                    LogUtilities.UnknownNodeFoundMessage("EdgeLocator", "3.0", name);
                }
            }
            switch (DIRECTION)
            {
                case EDGE_LEFTTORIGHT:
                    base.MAX_DIST_MAX = _toolRoi.RifSize.Width;
                    break;

                case EDGE_UPTODOWN:
                    base.MAX_DIST_MAX = _toolRoi.RifSize.Height;
                    break;
            }
            if (base.DIST_MIN > base.MAX_DIST_MAX)
            {
                base.DIST_MIN = base.MAX_DIST_MAX;
            }
            if (base.DIST_MAX > base.MAX_DIST_MAX)
            {
                base.DIST_MAX = base.MAX_DIST_MAX;
            }
            return true;
        }
        #endregion

        //Statistics
        public String[] Statistics(System.Globalization.CultureInfo culture)
        {
            // Builds five display lines: the name, the execution time with two decimals in the
            // current thread culture, passes and fails with whole percentages, and the total.
            ResourceManager rm = new ResourceManager("InspmanagerDLL.Labels.DS.SYMENIAInspection.culture", this.GetType().Assembly);
            String[] listItems = new String[5];

            double refer = this.ExecutionTime;
            double passPerc = 0;
            double failPerc = 0;

            // With no parts counted, both percentages stay 0, so an empty history shows 0% rather
            // than NaN.
            if (PartCounter != 0)
            {
                // Example: 7 passes and 1 fail out of 8 give 87.5 and 12.5, which Convert.ToInt32
                // rounds half to even to 88 and 12.
                passPerc = (((double)PartPassCounter) / ((double)PartCounter)) * 100;
                failPerc = (((double)PartFailCounter) / ((double)PartCounter)) * 100;
            }

            listItems[0] = this.ToolName;
            listItems[1] = String.Format("{0:0.00}", refer) + " ms";
            listItems[2] = PartPassCounter + " " + rm.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(passPerc) + "% )";
            listItems[3] = PartFailCounter + " " + rm.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(failPerc) + "% )";
            listItems[4] = PartCounter + " " + rm.GetString("inspParams_partUnits", culture);

            return listItems;
        }

        /// <summary>
        /// Converts the ROI between its two forms when the tool moves to another version. For 2.0
        /// or older a free ROI becomes directional, and for 2.1 or newer a directional ROI becomes
        /// free. An ROI already in the target form is left alone and true is returned, while a
        /// version above 2.0 but below 2.1 returns false.
        /// </summary>
        public bool ConvertVersion(String newVersion)
        {
            //2.1 -> 2.0
            if (InspVersion.CompareVersions(newVersion, "2.0") <= 0)
            {
                if (UseDirection == false)
                {
                    ROI rif = SYMENIAToolFactory.CreateToolRoi(ToolType, false);
                    if (rif == null)
                    {
                        return false;
                    }
                    int WRoi;
                    int HRoi = 0;
                    double roi_alpha = ToolRoi.Alpha;
                    // The free angle is snapped to a multiple of 90 by dividing, rounding half to
                    // even and multiplying. Examples: 100 gives 90 (up-to-down), 135 gives 180, 45
                    // gives 0, and -90 or 360 match no case and fall to left-to-right.
                    int alphaAdj = Convert.ToInt32(roi_alpha / 90) * 90;

                    switch (alphaAdj)
                    {
                        case 0:		//0 degrees
                            _direction = EDGE_LEFTTORIGHT;
                            WRoi = ToolRoi.RifSize.Width;
                            HRoi = ToolRoi.RifSize.Height;
                            break;

                        case 180://180 degrees
                            _direction = EDGE_RIGHTTOLEFT;
                            WRoi = ToolRoi.RifSize.Width;
                            HRoi = ToolRoi.RifSize.Height;
                            break;

                        case 90://90 degrees
                            _direction = EDGE_UPTODOWN;
                            WRoi = ToolRoi.RifSize.Height;
                            HRoi = ToolRoi.RifSize.Width;
                            break;

                        case 270://270 degrees
                            _direction = EDGE_DOWNTOUP;
                            WRoi = ToolRoi.RifSize.Height;
                            HRoi = ToolRoi.RifSize.Width;
                            break;

                        default:       
                            _direction = EDGE_LEFTTORIGHT;
                            WRoi = ToolRoi.RifSize.Width;
                            HRoi = ToolRoi.RifSize.Height;
                            break;
                    }
                    // The new directional ROI has angle 0, and for the vertical directions width
                    // and height are swapped.
                    rif.Alpha = 0.0d;
                    rif.RifSize = new System.Drawing.Size(WRoi, HRoi);

                    // The center is carried over, so the rectangle stays centered where it was.
                    rif.RifCenterLocation = ToolRoi.RifCenterLocation;
                    rif.Type = ToolRoi.Type;
                    USE_DIRECTION = true;
                    ToolRoi = rif;
                }

                return true;
            }
            else if (InspVersion.CompareVersions(newVersion, "2.1") >= 0)
            {
                // The reverse conversion puts the direction into the ROI angle as 0, 180, 90 or
                // 270 and swaps the size back for the vertical directions.
                if (UseDirection == true)
                {
                    ROI rif = SYMENIAToolFactory.CreateToolRoi(ToolType, true);
                    if (rif == null)
                    {
                        return false;
                    }
                    int WRoi;
                    int HRoi = 0;                    
                    switch (DIRECTION)
                    {
                        case EDGE_LEFTTORIGHT:		//0 degrees
                            rif.Alpha = 0.0d;
                            WRoi = ToolRoi.RifSize.Width;
                            HRoi = ToolRoi.RifSize.Height;
                            break;

                        case EDGE_RIGHTTOLEFT://180 degrees
                            rif.Alpha = 180.0d;
                            WRoi = ToolRoi.RifSize.Width;
                            HRoi = ToolRoi.RifSize.Height;
                            break;

                        case EDGE_UPTODOWN://90 degrees
                            rif.Alpha = 90.0d;
                            WRoi = ToolRoi.RifSize.Height;
                            HRoi = ToolRoi.RifSize.Width;
                            break;

                        case EDGE_DOWNTOUP://270 degrees
                            rif.Alpha = 270.0d;
                            WRoi = ToolRoi.RifSize.Height;
                            HRoi = ToolRoi.RifSize.Width;
                            break;

                        default:       
                            rif.Alpha = 0.0d;
                            WRoi = ToolRoi.RifSize.Width;
                            HRoi = ToolRoi.RifSize.Height;
                            break;
                    }

                    rif.RifSize = new System.Drawing.Size(WRoi, HRoi);

                    rif.RifCenterLocation = ToolRoi.RifCenterLocation;
                    // _direction is reset to 0 once the direction is held in the angle.
                    _direction = 0;
                    USE_DIRECTION = false;
                    ToolRoi = rif;
                }
                return true;
            }
            return false;
        }

        //Get input selection bit mask
        protected UInt16 GetBitMaskFromParamsList()
        {
            // Starts at 65535, with all sixteen bits set. Each ParamsList entry then has its table
            // bit set through MaskSet when true, or unset through MaskUnSet when false.
            UInt16 mask = 65535;
            foreach (KeyValuePair<string, bool> item in ParamsList)
            {
                if (item.Value == true)
                {
                    ByteStreamUtilities.MaskSet(ref mask, BitParamsTable[item.Key]);
                }
                else
                {
                    ByteStreamUtilities.MaskUnSet(ref mask, BitParamsTable[item.Key]);
                }
            }
            return mask;
        }

        //Set input selection from bit mask
        protected void SetParamsListFromBitMask(UInt16 mask)
        {
            // Walks BitParamsTable rather than ParamsList, so every table key gets an entry. The
            // Dictionary indexer adds missing keys and overwrites existing ones, and ParamsList
            // keys that are not in the table are left as they are.
            foreach (String name in BitParamsTable.Keys)
            {
                ParamsList[name] = ByteStreamUtilities.MaskTest(mask, BitParamsTable[name]);
            }
        }
    
        #endregion

        #region Tool Properties

        /// <summary>
        /// Explicit interface implementation that forwards the interface's ParamsList to this
        /// class's ParamsList.
        /// </summary>
        Dictionary<string, bool> SYMENIAInspectionElement.ParamsList { get { return ParamsList; } }


        #endregion
    }
}
