/*
 * Adapts a contour-match inspection tool to a versioned exchange format. It writes and reads the
 * tool's setup as a byte stream or as an XML node, decodes full and fast result streams, and
 * builds display strings and statistics. Each public entry point compares the version string and
 * hands off to a per-version private writer or reader, so every writer must stay byte-for-byte in
 * step with the reader of the same version. Shared state includes the ROI, quality, threshold and
 * object-type values, the adjustable flags, connected-input positions and the ParamsList
 * visibility map, which travels as a 16-bit mask through BitParamsTable.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Resources;
using System.Globalization;
using System.Reflection;
using System.Drawing;

using VisionToolLibrary5;
using VisionToolLibrary5.Utils;
using SYMENIAToolFactory = InspManagerDLL.SVSToolFactory;
using SYMENIAInspectionElement = InspManagerDLL.SVSInspectionElement;

namespace InspManagerDLL
{
    /// <summary>
    /// Extends ContourMatchTool with the inspection-element contract. Nearly every method here
    /// moves the same set of tool values (ROI, QUAL_MIN, QUAL_MAX, THRESHOLD, AUTO_THRESHOLD,
    /// TIPO_OGGETTO, NotGate, top-left, inputs and their adjustable flags) between this object and
    /// a byte array or XML tree. The version string picks the layout. Errors in reading or writing
    /// are raised as SYMENIAToolException carrying ToolType rather than returned, and a false
    /// return means only that no layout matched the version.
    /// </summary>
    public class SYMENIAContourMatchTool : ContourMatchTool, SYMENIAInspectionElement
    {
        /// <summary>
        /// Public size value. It starts at 308, but every GetToolDim call overwrites it with the
        /// size computed for the requested version, or 0 when no branch matches. Read after a call,
        /// it reflects whichever version was asked for last, not a fixed property of the tool.
        /// </summary>
        public int TOOLDIM = 308;

        /// <summary>
        /// Number of header bytes that GetParamsAsStream leaves out of the size it back-patches. It
        /// is reassigned on every call: 4 when the version string is exactly "1.0" or "1.2", and 0
        /// for any other string.
        /// </summary>
        private int TOOLLENDIM = 4;
        /// <summary>
        /// Reset to 9 by GetToolInputParamsNumber on each call, whatever the version.
        /// GetParamsAsStream writes that value as the parameter-count byte, and SetParamsFromStream
        /// compares the byte it reads against it, only logging on a mismatch.
        /// </summary>
        private int TOOLINPUTPARAMSNUMBER = 9;

        // Node names for xml params serialization
        private const string NameNodeName = "name";
        /// <summary>
        /// The XML writers give the tool element its children in the order type, name, optional
        /// name_adjustable, then params. SetParamsFromXmlNode finds the tool name with the first
        /// descendant called "name". Each param element also has a "name" child, so the tool-level
        /// name must come before params in document order, or the first param's name would be taken
        /// as the tool name.
        /// </summary>
        private const string TypeNodeName = "type";
        private const string ParamsNodeName = "params";
        // Input params
        private const string RoiNodeName = "roi";
        /// <summary>
        /// Children of the roi element. SetParamsFromXmlNode parses x, y, width, height and shape
        /// with int.Parse and alpha with DoubleParser. It looks each one up with Item(0) and reads
        /// InnerText with no null check, so a roi element missing one of these children ends in a
        /// NullReferenceException rather than a default value.
        /// </summary>
        private const string XRoiNodeName = "x";
        private const string YRoiNodeName = "y";
        private const string WRoiNodeName = "width";
        private const string HRoiNodeName = "height";
        private const string AlphaRoiNodeName = "alpha";
        private const string ShapeRoiNodeName = "shape";
        /// <summary>
        /// Direct child of the tool element, used only for versions 3.0 and later. On load, a
        /// missing node is logged through NodeNotFoundMessage and Name_Adjustable keeps its current
        /// value.
        /// </summary>
        private const string NameAdjustableNodeName = "name_adjustable";

        /// <summary>
        /// Each input parameter is a param element whose name child selects the target field and
        /// whose value child holds its text. From version 2.0 an optional adjustable child may
        /// follow. The XML loaders require name and value but treat adjustable as optional.
        /// </summary>
        private const string InputParamNodeName = "param";
        private const string InputParamNameNodeName = "name";
        private const string InputParamValueNodeName = "value";
        private const string InputParamAdjustableNodeName = "adjustable";
        /// <summary>
        /// These strings are the values of a param's name child, not element names. The loaders
        /// match them with exact, case-sensitive Equals, so a spelling change here must be made in
        /// the writers and readers together. Any name that none of them matches is logged as
        /// unknown and skipped, and loading goes on.
        /// </summary>
        private const string QualityMinNodeNameInnerText = "quality_min";
        private const string QualityMaxNodeNameInnerText = "quality_max";
        private const string ThresholdNodeNameInnerText = "threshold";
        private const string AutoThresholdNodeNameInnerText = "auto_threshold";
        private const string TipoOggettoNodeNameInnerText = "tipo_oggetto";
        private const string ReversedNodeNameInnerText = "reversed_logic";
        /// <summary>
        /// Carries the index of a connected input within allowedInputs, not a tool name. One such
        /// param is written per connected input that is found in allowedInputs, and the 2.2 and 3.0
        /// loaders append each value to inputsPositions in document order.
        /// </summary>
        private const string ConnectedInputNodeNameInnerText = "input_name";
        /// <summary>
        /// Carry TopLeftX and TopLeftY. The XML loaders parse them with DoubleParser, while the
        /// byte-stream writers cast them to int, so only the XML path keeps a fractional part.
        /// </summary>
        private const string ShapeXNodeNameInnertext = "shape_X";
        private const string ShapeYNodeNameInnerText = "shape_Y";
        private const string GetResultsNodeNameInnerText = "get_results";
        /// <summary>
        /// The value of this param is the 16-bit visibility mask from GetBitMaskFromParamsList,
        /// written in decimal. For example, if all nine result fields are visible the text is
        /// "65535".
        /// </summary>
        private const string IncludedParamsNodeNameInnerText = "included_params";

        // Constants fro params byte lenght in inputParams
        private const int TOOLLENOFFSET = 0;
        private const int TOOLNAMEDIM = 256;

        /// <summary>
        /// Set at the end of a successful GetParamsAsStream call to the number of bytes written for
        /// this tool, header included. It equals the back-patched size plus TOOLLENDIM. For
        /// example, 128 bytes written under "1.2" store 124 in the header and leave toolDim at 128.
        /// </summary>
        public int toolDim;

        /// <summary>
        /// Maps each result-field name to its bit in the included-params mask.
        /// GetBitMaskFromParamsList and SetParamsListFromBitMask both go through this table, so it
        /// fixes the meaning of each bit in the stream and in the XML.
        /// </summary>
        protected Dictionary<string, ushort> BitParamsTable;

        /// <summary>
        /// Sets the tool type and the default ToolName "ContourMatchTool". The byte length of that
        /// name enters every GetToolDim result, and the worked sizes given there assume this
        /// default. Then it fills BitParamsTable.
        /// </summary>
        public SYMENIAContourMatchTool()
            : base()
        {
            toolType = WPFResourceLibrary.Shared.ToolType.TOOL_CONTOUR_MATCH;
            this.ToolName = "ContourMatchTool";
            // Filter missing parameters on tool result windows
            BitParamsTable = new Dictionary<string, ushort>();
            // Each key takes its own single bit, 1 through 256 (bits 0 to 8). Bits 9 to 15 belong
            // to no key. The keys must match the keys kept in ParamsList, because
            // GetBitMaskFromParamsList indexes this dictionary with every ParamsList key and a key
            // missing here throws KeyNotFoundException.
            BitParamsTable.Add("toolName", (ushort)1);
            BitParamsTable.Add("logicResult", (ushort)2);
            BitParamsTable.Add("ROI_X", (ushort)4);
            BitParamsTable.Add("ROI_Y", (ushort)8);
            BitParamsTable.Add("ROI_alpha", (ushort)16);
            BitParamsTable.Add("binTh", (ushort)32);
            BitParamsTable.Add("perim", (ushort)64);
            BitParamsTable.Add("pointsNum", (ushort)128);
            BitParamsTable.Add("calcVal", (ushort)256);
        }

        #region implementazione dell'interfaccia SYMENIAInspectionElement

        //----------------------------------- GET TOOL DIM ---------------------------------------------
        public int GetToolDim(string version)
        {
            // Sizes add a 10-byte base, the encoded name plus a terminator byte, and a fixed cost
            // per field. The per-field costs change with the layout version. For "1.2" and the
            // default 16-character name: 10+16+1 = 27, plus four 5-byte ROI values gives 47, plus
            // three 5-byte values gives 62, plus 2+5 gives 69. ASCII encoding is used only in this
            // branch.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
            {
                TOOLDIM = TOOLLENOFFSET + 10 + Encoding.ASCII.GetBytes(ToolName).Length + 1 //il terminatore
                          + 5 + 5 + 5 + 5
                          + 5 + 5 + 5
                          + 2 + 5;
            }
            else if (InspVersion.CompareVersions(version, "2.0") == 0)
            {
                // Version 2.0 adds a ROI flag byte and a 9-byte alpha, and counts 6 bytes for each
                // flagged value and 3 for the shape. With the default name: 27+1 = 28, plus 29 for
                // the ROI gives 57, plus 18 gives 75, plus 3 gives 78, plus 6 gives 84.
                TOOLDIM = TOOLLENOFFSET + 10 + Encoding.ASCII.GetBytes(ToolName).Length + 1 //il terminatore
                          + 1
                          + 5 + 5 + 5 + 5 + 9 //roi
                          + 6 + 6 + 6
                          + 3 //shape
                          + 6; //get_results
            }
            else if (InspVersion.CompareVersions(version, "2.1") == 0)
            {
                // From 2.1 the name is counted in UTF-8, so a non-ASCII character adds two or more
                // bytes where the ASCII count in the 1.2 branch adds one. With the default name:
                // 28+29 = 57, plus 8 gives 65, plus 18 gives 83, plus 3 and 6 gives 92, plus the
                // two 4-byte top-left values gives 100.
                TOOLDIM = TOOLLENOFFSET + 10 + Encoding.UTF8.GetBytes(ToolName).Length + 1 //il terminatore
                          + 1
                          + 5 + 5 + 5 + 5 + 9 //roi
                          + 5 + 3 //jgn.
                          + 6 + 6 + 6
                          + 3 //shape
                          + 6 //get_results
                          + 4 //topleft_x
                          + 4; //topleft_y
            }
            else if (InspVersion.CompareVersions(version, "2.2") == 0)
            {
                // Same as 2.1 plus one count byte and one byte per entry of inputs. Every entry is
                // counted here, whether or not it appears in allowedInputs. With the default name
                // and two inputs: 100 + 1 + 2 = 103.
                TOOLDIM = TOOLLENOFFSET + 10 + Encoding.UTF8.GetBytes(ToolName).Length + 1 //il terminatore
                          + 1
                          + 5 + 5 + 5 + 5 + 9 //roi
                          + 5 + 3 //jgn.
                          + 6 + 6 + 6
                          + 3 //shape
                          + 6 //get_results
                          + 4 //topleft_x
                          + 4 //topleft_y
                          + 1 + inputs.Count; //connected_inputs, connected_inputs_list.
            }
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                // For 3.0 and any later version, each field has its own cost and each entry of
                // inputs adds 2 bytes. With the default name: 27, plus 2 and 2 gives 31, plus 29
                // gives 60, plus 9 gives 69, plus 21 gives 90, plus 11 gives 101, plus 10 gives
                // 111, plus 4 gives 115, plus 4 and 5 gives 124. The total is 124 + 2 ×
                // inputs.Count, so 128 for two inputs.
                TOOLDIM = TOOLLENOFFSET + 10 + Encoding.UTF8.GetBytes(ToolName).Length + 1 //il terminatore
                          + 2 // tool_name_adjustable
                          + 2 // roi_adjustable
                          + 5 + 5 + 5 + 5 + 9 //roi_x;roi_y;roi_w;roi_h;roi_alpha
                          + 5 + 4 // negated_logic
                          + 7 + 7 + 7 // quality_min // quality_max // threshold
                          + 4 + 7 // auto_threshold // tipo_oggetto
                          + 5 + 5 // shape_x // shape_y
                          + 4 // input_adjustable
                          + 2 * inputs.Count // connect_input_list for each input
                          + 4 // get_results
                          + 5 // include_param
                          ;
            }
            else
                TOOLDIM = 0;

            // The value is stored in TOOLDIM and returned. Any version that none of the branches
            // selects yields 0. GetParamsAsStream writes this result only as a placeholder and
            // overwrites it once the real byte count is known.
            return TOOLDIM;
        }

        //----------------------------------- GET TOOL INPUT PARAMS NUMBER ---------------------------------------------
        public int GetToolInputParamsNumber(string version)
        {
            // The count does not depend on version. Every layout, from the nine typed values of
            // 1.0 to the longer 3.0 record, reports 9 input parameters in its count byte.
            TOOLINPUTPARAMSNUMBER = 9;

            return TOOLINPUTPARAMSNUMBER;
        }

        //---------------------------------GET PARAMS AS STREAM---------------------------------------
        /// <summary>
        /// Produce il flusso di byte dei parametri di setup del tool e li coloca in uno
        /// specifico array di byte.<br />
        /// Library implicit version: 1.0<br />
        /// Library used: VisionToolLibrary
        /// </summary>
        /// <param name="stream">Riferimento all'array di byte destinazione</param>
        /// <param name="offset">Posizione iniziale nell'array di byte</param>
        /// <param name="version">Versione corrente dell'XML</param>
        /// <returns>true  -> in caso di successo</returns>
        public bool GetParamsAsStream(ref byte[] stream, ref int offset, string version)
        {
            // The header is written in a fixed order: size placeholder, tool-type byte 3, name,
            // and parameter-count byte. The version-specific body follows, and finally the size
            // field at the starting offset is back-patched with the measured length. Writes index
            // the array directly, so the caller must provide a buffer large enough for the whole
            // record. Otherwise the write fails with IndexOutOfRangeException or a write-error
            // exception.
            if (stream == null)
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_STREAM_NULLREF_ERROR, ToolType);

            // save the offset
            int iOffsetBegin = offset;

            // TOOL DIM (4 bytes)
            if (!ByteStreamUtilities.WriteUInt32LI((uint)GetToolDim(version), ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            //TOOL TIPE (1 byte)
            stream[offset++] = Convert.ToByte(3);

            //TOOL NAME max (256)
            if (!ByteStreamUtilities.WriteString(ToolName, ref stream, ref offset, version))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            //Number of input params (1 byte)
            byte params_numb = Convert.ToByte(GetToolInputParamsNumber(version));
            // Written before the body. SetParamsFromStream reads this byte back and compares it
            // with GetToolInputParamsNumber, only logging a difference.
            stream[offset++] = params_numb;

            //switch in base alla version per le diverse strutture params
            bool bResult = false;
            // Branches match 2.0, 2.1 and 2.2 only by equality. A version at or below 1.2 takes
            // the 1.0 layout, and 3.0 or above takes the 3.0 layout. Any other string leaves
            // bResult false and no body is written.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
            {
                bResult = WriteToolInputParams_10(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "2.0") == 0)
            {
                bResult = WriteToolInputParams_20(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "2.1") == 0)
            {
                bResult = WriteToolInputParams_21(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "2.2") == 0)
            {
                bResult = WriteToolInputParams_22(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                bResult = WriteToolInputParams_30(ref stream, ref offset);
            }

            // On this path the header is already written and offset has moved past it. The size
            // field still holds the GetToolDim placeholder, and toolDim is not updated.
            if (!bResult) return false;

            // Aggiustamento offset x toollendim
            if (version.Equals("1.0") || version.Equals("1.2"))
                TOOLLENDIM = 4;
            else
                TOOLLENDIM = 0;
            // Measured length is the distance from the start offset, minus TOOLLENDIM. For
            // example, if writing began at 100 and offset now stands at 228, 128 bytes were
            // written. Version "3.0" stores 128, while "1.0" or "1.2" store 124, leaving out the
            // size field itself.
            int itoolparamsdim = offset - iOffsetBegin - TOOLLENDIM;
            // A separate offset copy is used for the back-patch, so the caller's offset stays at
            // the end of the record and the next tool can be written right after it.
            int toolparamsdimoffset = iOffsetBegin;

            if (!ByteStreamUtilities.WriteInt32LI(itoolparamsdim, ref stream, ref toolparamsdimoffset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            //end
            toolDim = itoolparamsdim + TOOLLENDIM;

            // On success the caller's offset points just past this tool's record, and toolDim
            // holds its full length.
            return true;
        }


        //---------------------------------SET PARAMS FROM STREAM---------------------------------------
        /// <summary>
        /// Setta i parametri di setup del tool con i valori presenti nell'array di byte di input.<br />
        /// Library implicit version: 1.0<br />
        /// Library used: VisionToolLibrary
        /// </summary>
        /// <param name="stream">Riferimento all'array di byte destinazione</param>
        /// <param name="offset">Posizione iniziale nell'array di byte</param>
        /// <param name="version">Versione corrente dell'XML</param>
        /// <returns>true  -> in caso di successo</returns>
        public bool SetParamsFromStream(ref byte[] stream, ref int offset, string version)
        {
            // Reads the header in the order GetParamsAsStream wrote it: size, type byte, name,
            // parameter count. Then it hands the body to the reader for the version. A type byte
            // other than 3 throws before any state changes. A wrong parameter count is only
            // logged, and reading continues.
            if (stream == null)
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_STREAM_NULLREF_ERROR, ToolType);

            // Tool Dim
            int itooldim = 0;
            // The size field is read so that the next read starts at the tool-type byte.
            if (!ByteStreamUtilities.ReadInt32LI(out itooldim, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            // Tool Type
            if (Convert.ToInt32(stream[offset++]) != 3)
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_TYPE_READ_ERROR, ToolType);

            // Tool Name
            string sToolName = "";
            if (!ByteStreamUtilities.ReadString(out sToolName, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_NAME_READ_ERROR, ToolType);
            // ToolName is replaced before the body is parsed. If a body read then throws, the
            // object keeps the new name together with a mix of old and new parameters.
            ToolName = sToolName;

            // Input params number
            if (Convert.ToInt32(stream[offset++]) != GetToolInputParamsNumber(version))
                LogUtilities.PrintLogMessage("Error reading tool params number: " + ToolType);

            //switch in base alla versione (esplicita della Lib utilizzata) nella quale.
            //sono salvate le informazioni per le diverse struttura params
            bool bResult = false;
            // Dispatch mirrors GetParamsAsStream: equality for 2.0, 2.1 and 2.2, and ranges for at
            // or below 1.2 and at or above 3.0. A version matching no branch returns false with
            // the header already consumed.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
            {
                bResult = ReadToolInputParams_10(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "2.0") == 0)
            {
                bResult = ReadToolInputParams_20(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "2.1") == 0)
            {
                bResult = ReadToolInputParams_21(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "2.2") == 0)
            {
                bResult = ReadToolInputParams_22(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                bResult = ReadToolInputParams_30(ref stream, ref offset);
            }

            if (!bResult) return false;

            return true;
        }
        #endregion

        //----------------------------------------------------------------------------------------------
        //---------------------------------WRITE TOOL INPUT PARAMS---------------------------------------
        // Version "1.0"
        private bool WriteToolInputParams_10(ref byte[] stream, ref int offset)
        {
            // Layout 1.0 writes nine values, each preceded by a one-byte type code from
            // ParamsTable: four ROI integers from RifLocation and RifSize, the two quality limits,
            // the threshold, a one-byte auto-threshold and the object type. No adjustable flags or
            // alpha exist in this layout. ReadToolInputParams_10 skips each type byte without
            // checking it.
            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.X, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.Y, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            // The quality limits go out as plain integers. ToStringArray turns QUAL_MAX into a
            // percentage as 100 − 5 × QUAL_MAX.
            if (!ByteStreamUtilities.WriteInt32LI(QUAL_MIN, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            if (!ByteStreamUtilities.WriteInt32LI(QUAL_MAX, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);
            Console.WriteLine("QUAL MAX: " + QUAL_MAX);
            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // Auto-threshold takes a single byte after its UCHAR type code. Convert.ToByte throws
            // OverflowException for any value outside 0–255, for example 300, and that escapes
            // from the writer as-is.
            stream[offset++] = ParamsTable.GetByte("UCHAR"); //UCHAR
            stream[offset++] = Convert.ToByte(AUTO_THRESHOLD);

            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            if (!ByteStreamUtilities.WriteInt32LI(TIPO_OGGETTO, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // Every failure in this writer throws, so a return here always reports success.
            return true;
        }

        // Version "2.0"
        private bool WriteToolInputParams_20(ref byte[] stream, ref int offset)
        {
            // flag Adjustable
            stream[offset++] = Roi_Adjustable == true ? (byte)1 : (byte)0;

            // ROI X
            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            // Layout 2.0 puts one flag byte (1 or 0) before each settable group. The ROI flag is a
            // single byte before all five ROI entries, which now include a DOUBLE alpha. Location
            // still comes from RifLocation, as in 1.0.
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.X, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // ROI Y 
            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.Y, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // ROI W
            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // ROI H
            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // ROI ALPHA
            stream[offset++] = ParamsTable.GetByte("DOUBLE"); //DOUBLE
            // The alpha entry carries the DOUBLE type code. On reading, this is the only type byte
            // that ReadToolInputParams_20 to _22 check, and they throw if it maps to anything
            // else.
            if (!ByteStreamUtilities.WriteDoubleLI(_toolRoi.Alpha, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // flag Quality Min
            stream[offset++] = QualityMin_Adjustable == true ? (byte)1 : (byte)0;

            // Qualità di accettazione minima
            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            if (!ByteStreamUtilities.WriteInt32LI(QUAL_MIN, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);


            // flag Quality Max
            stream[offset++] = QualityMax_Adjustable == true ? (byte)1 : (byte)0;

            // Qualità di accettazione massima
            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            if (!ByteStreamUtilities.WriteInt32LI(QUAL_MAX, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // flag Bin. Threshold
            stream[offset++] = BinThreshold_Adjustable == true ? (byte)1 : (byte)0;

            // Soglia su immagine binarizzata
            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // flag Auto Threshold
            stream[offset++] = AutoThreshold_Adjustable == true ? (byte)1 : (byte)0;

            // Auto Threshold
            stream[offset++] = ParamsTable.GetByte("UCHAR"); //UCHAR
            // Same one-byte encoding as in 1.0. The 0–255 range limit of Convert.ToByte applies
            // here too.
            stream[offset++] = Convert.ToByte(AUTO_THRESHOLD);

            // flag Tipo Oggetto
            stream[offset++] = TipoOggetto_Adjustable == true ? (byte)1 : (byte)0;

            // Tipo oggetto
            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            if (!ByteStreamUtilities.WriteInt32LI(TIPO_OGGETTO, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            return true;
        }

        // Version "2.1"
        private bool WriteToolInputParams_21(ref byte[] stream, ref int offset)
        {
            // flag Adjustable
            stream[offset++] = Roi_Adjustable == true ? (byte)1 : (byte)0;

            // ROI X
            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            // Layout 2.1 differs from 2.0 in three ways. X and Y come from RifCenterLocation, not
            // RifLocation. Shape and NotGate entries follow the alpha. Two top-left integers close
            // the record. ReadToolInputParams_21 assigns these values back to RifCenterLocation,
            // so the two must change together.
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.X, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // ROI Y
            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.Y, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // ROI W
            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // ROI H
            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // ROI ALPHA
            stream[offset++] = ParamsTable.GetByte("DOUBLE"); //DOUBLE
            if (!ByteStreamUtilities.WriteDoubleLI(_toolRoi.Alpha, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // ROI SHAPE
            stream[offset++] = ParamsTable.GetByte("INT");
            // The shape is the ROI's Type integer with an INT type code, placed after alpha and
            // before the NotGate flag.
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // flag NotGate
            stream[offset++] = NotGate_Adjustable == true ? (byte)1 : (byte)0;

            // NotGate
            stream[offset++] = ParamsTable.GetByte("UCHAR"); //UCHAR
            // Convert.ToByte of a bool yields 1 for true and 0 for false. The readers turn any
            // nonzero byte back into true.
            stream[offset++] = Convert.ToByte(NotGate);

            // flag Quality Min
            stream[offset++] = QualityMin_Adjustable == true ? (byte)1 : (byte)0;

            // Qualità di accettazione minima
            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            if (!ByteStreamUtilities.WriteInt32LI(QUAL_MIN, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);


            // flag Quality Max
            stream[offset++] = QualityMax_Adjustable == true ? (byte)1 : (byte)0;

            // Qualità di accettazione massima
            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            if (!ByteStreamUtilities.WriteInt32LI(QUAL_MAX, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // flag Bin. Threshold
            stream[offset++] = BinThreshold_Adjustable == true ? (byte)1 : (byte)0;

            // Soglia su immagine binarizzata
            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // flag Auto Threshold
            stream[offset++] = AutoThreshold_Adjustable == true ? (byte)1 : (byte)0;

            // Auto Threshold
            stream[offset++] = ParamsTable.GetByte("UCHAR"); //UCHAR
            stream[offset++] = Convert.ToByte(AUTO_THRESHOLD);

            // flag Tipo Oggetto
            stream[offset++] = TipoOggetto_Adjustable == true ? (byte)1 : (byte)0;

            // Tipo oggetto
            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            // Object type is the last entry that carries a type code. The two top-left values that
            // follow are raw integers with no type byte. The (int) cast drops any fractional part,
            // so 12.7 is written as 12 and −3.5 as −3.
            if (!ByteStreamUtilities.WriteInt32LI(TIPO_OGGETTO, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // TOP LEFT X
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftX, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // TOP LEFT Y
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftY, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            return true;
        }

        // Version "2.2"
        private bool WriteToolInputParams_22(ref byte[] stream, ref int offset)
        {
            // flag Adjustable
            stream[offset++] = Roi_Adjustable == true ? (byte)1 : (byte)0;

            // ROI X
            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            // Layout 2.2 is identical to 2.1 up to the object type. It then adds a count byte and
            // the connected-input indices before the two untyped top-left integers.
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.X, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // ROI Y
            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.Y, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // ROI W
            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // ROI H
            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // ROI ALPHA
            stream[offset++] = ParamsTable.GetByte("DOUBLE"); //DOUBLE
            if (!ByteStreamUtilities.WriteDoubleLI(_toolRoi.Alpha, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // ROI SHAPE
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // flag NotGate
            stream[offset++] = NotGate_Adjustable == true ? (byte)1 : (byte)0;

            // NotGate
            stream[offset++] = ParamsTable.GetByte("UCHAR"); //UCHAR
            stream[offset++] = Convert.ToByte(NotGate);

            // flag Quality Min
            stream[offset++] = QualityMin_Adjustable == true ? (byte)1 : (byte)0;

            // Qualità di accettazione minima
            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            if (!ByteStreamUtilities.WriteInt32LI(QUAL_MIN, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);


            // flag Quality Max
            stream[offset++] = QualityMax_Adjustable == true ? (byte)1 : (byte)0;

            // Qualità di accettazione massima
            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            if (!ByteStreamUtilities.WriteInt32LI(QUAL_MAX, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // flag Bin. Threshold
            stream[offset++] = BinThreshold_Adjustable == true ? (byte)1 : (byte)0;

            // Soglia su immagine binarizzata
            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // flag Auto Threshold
            stream[offset++] = AutoThreshold_Adjustable == true ? (byte)1 : (byte)0;

            // Auto Threshold
            stream[offset++] = ParamsTable.GetByte("UCHAR"); //UCHAR
            stream[offset++] = Convert.ToByte(AUTO_THRESHOLD);

            // flag Tipo Oggetto
            stream[offset++] = TipoOggetto_Adjustable == true ? (byte)1 : (byte)0;

            // Tipo oggetto
            stream[offset++] = ParamsTable.GetByte("INT"); // UNSIGNED INT
            if (!ByteStreamUtilities.WriteInt32LI(TIPO_OGGETTO, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // numero di inputs
            stream[offset++] = Convert.ToByte(CountAllowedInputs());

            // toolname degli inputs
            foreach (LogicalTool input in inputs)
            {
                // Only inputs also found in allowedInputs are written, each as its position in
                // allowedInputs. The reader takes the count byte written just above as the number
                // of index bytes to read, so CountAllowedInputs must equal the number of indices
                // this loop emits. Convert.ToByte throws for a position above 255.
                if (allowedInputs.Contains(input))
                {
                    int index = allowedInputs.IndexOf(input);
                    stream[offset++] = Convert.ToByte(index);
                }
            }

            // TOP LEFT X
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftX, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // TOP LEFT Y
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftY, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            return true;
        }

        // Version "3.0"
        private bool WriteToolInputParams_30(ref byte[] stream, ref int offset)
        {
            // Layout 3.0 drops the explicit type-code bytes written by the older layouts and calls
            // BSWrite overloads, chosen by each argument's static type: bool for flags, int for
            // ROI and limits, double for alpha, byte for NotGate, auto-threshold and input
            // indices, ushort for the mask. A cast such as (byte) or (int) therefore chooses the
            // encoding. ReadToolInputParams_30 must read the same types in the same order.
            if (stream == null)
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // flag adjustable name
            if (!ByteStreamUtilities.BSWrite(Name_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // flag Adjustable
            if (!ByteStreamUtilities.BSWrite(Roi_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // ROI X
            if (!ByteStreamUtilities.BSWrite(_toolRoi.RifCenterLocation.X, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // ROI Y
            if (!ByteStreamUtilities.BSWrite(_toolRoi.RifCenterLocation.Y, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // ROI W
            if (!ByteStreamUtilities.BSWrite(_toolRoi.RifSize.Width, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // ROI H
            if (!ByteStreamUtilities.BSWrite(_toolRoi.RifSize.Height, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // ROI ALPHA
            if (!ByteStreamUtilities.BSWrite(_toolRoi.Alpha, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // ROI SHAPE
            if (!ByteStreamUtilities.BSWrite(_toolRoi.Type, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // flag NotGate
            if (!ByteStreamUtilities.BSWrite(NotGate_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // NotGate
            if (!ByteStreamUtilities.BSWrite(Convert.ToByte(NotGate), ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // flag Quality Min
            if (!ByteStreamUtilities.BSWrite(QualityMin_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // Qualità di accettazione minima
            if (!ByteStreamUtilities.BSWrite(QUAL_MIN, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // flag Quality Max
            if (!ByteStreamUtilities.BSWrite(QualityMax_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // Qualità di accettazione massima
            if (!ByteStreamUtilities.BSWrite(QUAL_MAX, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // flag Bin. Threshold
            if (!ByteStreamUtilities.BSWrite(BinThreshold_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // Soglia su immagine binarizzata
            if (!ByteStreamUtilities.BSWrite(THRESHOLD, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // flag Auto Threshold
            if (!ByteStreamUtilities.BSWrite(AutoThreshold_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // Auto Threshold
            if (!ByteStreamUtilities.BSWrite(Convert.ToByte(AUTO_THRESHOLD), ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // flag Tipo Oggetto
            if (!ByteStreamUtilities.BSWrite(TipoOggetto_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // Tipo oggetto
            if (!ByteStreamUtilities.BSWrite(TIPO_OGGETTO, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // flag Connected inputs
            if (!ByteStreamUtilities.BSWrite(Input_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // numero di inputs
            if (!ByteStreamUtilities.BSWrite((byte)CountAllowedInputs(), ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // posizione degli inputs
            foreach (LogicalTool input in inputs)
            {
                // As in 2.2, an input counts only if allowedInputs contains it, and the byte is
                // its position there. In an unchecked context, (byte) wraps rather than throws, so
                // position 256 would be written as 0. The same applies to the count cast above.
                if (allowedInputs.Contains(input))
                {
                    int index = allowedInputs.IndexOf(input);

                    if (!ByteStreamUtilities.BSWrite((byte)index, ref stream, ref offset))
                        throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);
                }
            }

            // TOP LEFT X
            if (!ByteStreamUtilities.BSWrite((int)TopLeftX, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // TOP LEFT Y
            if (!ByteStreamUtilities.BSWrite((int)TopLeftY, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // flag Adjustable Get Results
            if (!ByteStreamUtilities.BSWrite(GetResult_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // Get Results
            if (!ByteStreamUtilities.BSWrite(GetResults, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // flag Adjustable Included Parameters
            if (!ByteStreamUtilities.BSWrite(IncludedParams_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // Included Parameters
            if (!ByteStreamUtilities.BSWrite(GetBitMaskFromParamsList(), ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_WRITE_ERROR, ToolType);

            // Like the other writers, this one throws on any failed write, so returning means the
            // whole 3.0 record is in the buffer.
            return true;
        }

        /// <summary>
        /// Reads the 1.0 layout in the order WriteToolInputParams_10 writes it. Each type byte is
        /// skipped by advancing offset by one without checking its value. Fields are assigned as
        /// soon as they are read, so a throw part way through leaves the new ROI and any earlier
        /// values in place.
        /// </summary>
        private bool ReadToolInputParams_10(ref byte[] stream, ref int offset)
        {
            //Input Params
            //ROIX
            int iX;
            // The type code is not validated. A stream whose entries use different codes but the
            // same sizes would still be read as integers.
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iX, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            //ROIY
            int iY;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iY, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            //ROIW
            int iW;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iW, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            //ROIH
            int iH;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iH, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            //Creating ROI
            ROI roi = SYMENIAToolFactory.CreateToolRoi(ToolType, false);
            // The factory is asked for a ROI without center placement (false), matching the
            // RifLocation values written in 1.0. A null result throws before any later field is
            // read.
            if (roi == null)
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            // Size is set before location, and the finished ROI replaces the tool's ROI through
            // the ToolRoi property, not by writing _toolRoi directly.
            roi.RifSize = new Size(iW, iH);
            roi.RifLocation = new Point(iX, iY);
            ToolRoi = roi;

            //QUAL_MIN
            int iQualMin;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iQualMin, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);
            QUAL_MIN = iQualMin;

            //QUAL_MAX
            int iQualMax;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iQualMax, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);
            QUAL_MAX = iQualMax;

            //THRESHOLD
            int iThreshold;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iThreshold, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);
            THRESHOLD = iThreshold;

            //AUTO_THRESHOLD
            int iAutoThreshold;
            offset = offset + 1; // Skip type
            // Auto-threshold is one raw byte, so the value read always lies in 0–255.
            iAutoThreshold = stream[offset++];
            AUTO_THRESHOLD = iAutoThreshold;

            //TIPO_OGGETTO
            int iObjType;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iObjType, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);
            TIPO_OGGETTO = iObjType;

            return true;
        }

        /// <summary>
        /// Reads the 2.0 layout. A flag byte precedes each group, and Convert.ToBoolean turns any
        /// nonzero byte into true, so 2 reads as true. The ROI flag is assigned first, before any
        /// ROI value is read.
        /// </summary>
        private bool ReadToolInputParams_20(ref byte[] stream, ref int offset)
        {
            // flag Adjustable
            Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

            //ROI X
            int iX;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iX, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            //ROIY
            int iY;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iY, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            //ROIW
            int iW;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iW, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            //ROIH
            int iH;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iH, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            //ROIALPHA
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("DOUBLE"))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);
            // Alpha's type byte was checked just above, and it must map to DOUBLE before the
            // double is read.
            double iAlpha = 0;
            if (!ByteStreamUtilities.ReadDoubleLI(out iAlpha, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            //Creating ROI
            ROI roi = SYMENIAToolFactory.CreateToolRoi(ToolType, false);
            // The ROI is built only after all five ROI values were read. A failure in those reads
            // leaves the previous ROI untouched, although Roi_Adjustable has already changed.
            if (roi == null)
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            roi.RifSize = new Size(iW, iH);
            roi.RifLocation = new Point(iX, iY);
            roi.Alpha = iAlpha;
            ToolRoi = roi;

            // flag QUAL_MIN Adjustable
            QualityMin_Adjustable = Convert.ToBoolean(stream[offset++]);

            //QUAL_MIN
            int iQualMin;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iQualMin, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);
            QUAL_MIN = iQualMin;

            // flag QUAL_MAX Adjustable
            QualityMax_Adjustable = Convert.ToBoolean(stream[offset++]);

            //QUAL_MAX
            int iQualMax;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iQualMax, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);
            QUAL_MAX = iQualMax;

            // flag THRESH Adjustable
            BinThreshold_Adjustable = Convert.ToBoolean(stream[offset++]);

            //THRESHOLD
            int iThreshold;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iThreshold, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);
            THRESHOLD = iThreshold;

            // flag AUTO_THRESH Adjustable
            AutoThreshold_Adjustable = Convert.ToBoolean(stream[offset++]);

            //AUTO_THRESHOLD
            int iAutoThreshold;
            offset = offset + 1; // Skip type
            iAutoThreshold = stream[offset++];
            AUTO_THRESHOLD = iAutoThreshold;

            // flag OBJ_TYPE Adjustable
            TipoOggetto_Adjustable = Convert.ToBoolean(stream[offset++]);

            //TIPO_OGGETTO
            int iObjType;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iObjType, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);
            TIPO_OGGETTO = iObjType;

            return true;
        }

        /// <summary>
        /// Reads the 2.1 layout. The factory is called with true, and X/Y go to RifCenterLocation
        /// to match WriteToolInputParams_21. After the ROI come the NotGate pair, the flagged
        /// values and two untyped top-left integers.
        /// </summary>
        private bool ReadToolInputParams_21(ref byte[] stream, ref int offset)
        {
            // flag Adjustable
            Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

            // ROI X
            int iX;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iX, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            // ROI Y
            int iY;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iY, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            // ROI W
            int iW;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iW, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            // ROI H
            int iH;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iH, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            // ROIALPHA
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("DOUBLE"))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);
            double iAlpha = 0;
            if (!ByteStreamUtilities.ReadDoubleLI(out iAlpha, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            //ROI TIPO
            offset = offset + 1; // Skip type
            int iType;
            if (!ByteStreamUtilities.ReadInt32LI(out iType, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            //Creating ROI
            ROI roi = SYMENIAToolFactory.CreateToolRoi(ToolType, true);
            if (roi == null)
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            roi.RifSize = new Size(iW, iH);
            // Center location rather than RifLocation, matching the values the 2.1 writer took
            // from RifCenterLocation.
            roi.RifCenterLocation = new Point(iX, iY);
            roi.Alpha = iAlpha;
            ToolRoi = roi;

            // flag NotGate Adjustable
            NotGate_Adjustable = Convert.ToBoolean(stream[offset++]);

            // NotGate
            offset = offset + 1; // Skip type
            // NotGate reads as flag byte, skipped type byte, then one value byte. Any nonzero
            // value gives true.
            NotGate = Convert.ToBoolean(stream[offset++]);

            // flag QUAL_MIN Adjustable
            QualityMin_Adjustable = Convert.ToBoolean(stream[offset++]);

            // QUAL_MIN
            int iQualMin;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iQualMin, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);
            QUAL_MIN = iQualMin;

            // flag QUAL_MAX Adjustable
            QualityMax_Adjustable = Convert.ToBoolean(stream[offset++]);

            // QUAL_MAX
            int iQualMax;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iQualMax, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);
            QUAL_MAX = iQualMax;

            // flag THRESH Adjustable
            BinThreshold_Adjustable = Convert.ToBoolean(stream[offset++]);

            // THRESHOLD
            int iThreshold;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iThreshold, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);
            THRESHOLD = iThreshold;

            // flag AUTO_THRESH Adjustable
            AutoThreshold_Adjustable = Convert.ToBoolean(stream[offset++]);

            // AUTO_THRESHOLD
            int iAutoThreshold;
            offset = offset + 1; // Skip type
            iAutoThreshold = stream[offset++];
            AUTO_THRESHOLD = iAutoThreshold;

            // flag OBJ_TYPE Adjustable
            TipoOggetto_Adjustable = Convert.ToBoolean(stream[offset++]);

            // TIPO_OGGETTO
            int iObjType;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iObjType, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);
            TIPO_OGGETTO = iObjType;

            // TOP_LEFT_X
            int iTopLeftX;
            // Top-left values carry no type byte here, matching the writer. They come back as
            // whole numbers, so any fraction lost by the writer's cast stays lost.
            if (!ByteStreamUtilities.ReadInt32LI(out iTopLeftX, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);
            TopLeftX = iTopLeftX;

            // TOP_LEFT_Y
            int iTopLeftY;
            if (!ByteStreamUtilities.ReadInt32LI(out iTopLeftY, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);
            TopLeftY = iTopLeftY;

            return true;
        }

        /// <summary>
        /// Reads the 2.2 layout. It matches ReadToolInputParams_21 up to the object type, then
        /// reads the connected-input count and indices before the two top-left integers.
        /// </summary>
        private bool ReadToolInputParams_22(ref byte[] stream, ref int offset)
        {
            // flag Adjustable
            Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

            // ROI X
            int iX;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iX, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            // ROI Y
            int iY;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iY, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            // ROI W
            int iW;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iW, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            // ROI H
            int iH;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iH, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            // ROIALPHA
            if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("DOUBLE"))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);
            double iAlpha = 0;
            if (!ByteStreamUtilities.ReadDoubleLI(out iAlpha, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            //ROI TIPO
            offset = offset + 1; // Skip type
            int iType;
            if (!ByteStreamUtilities.ReadInt32LI(out iType, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            //Creating ROI
            ROI roi = SYMENIAToolFactory.CreateToolRoi(ToolType, true);
            if (roi == null)
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            roi.RifSize = new Size(iW, iH);
            roi.RifCenterLocation = new Point(iX, iY);
            roi.Alpha = iAlpha;
            ToolRoi = roi;

            // flag NotGate Adjustable
            NotGate_Adjustable = Convert.ToBoolean(stream[offset++]);

            // NotGate
            offset = offset + 1; // Skip type
            NotGate = Convert.ToBoolean(stream[offset++]);

            // flag QUAL_MIN Adjustable
            QualityMin_Adjustable = Convert.ToBoolean(stream[offset++]);

            // QUAL_MIN
            int iQualMin;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iQualMin, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);
            QUAL_MIN = iQualMin;

            // flag QUAL_MAX Adjustable
            QualityMax_Adjustable = Convert.ToBoolean(stream[offset++]);

            // QUAL_MAX
            int iQualMax;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iQualMax, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);
            QUAL_MAX = iQualMax;

            // flag THRESH Adjustable
            BinThreshold_Adjustable = Convert.ToBoolean(stream[offset++]);

            // THRESHOLD
            int iThreshold;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iThreshold, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);
            THRESHOLD = iThreshold;

            // flag AUTO_THRESH Adjustable
            AutoThreshold_Adjustable = Convert.ToBoolean(stream[offset++]);

            // AUTO_THRESHOLD
            int iAutoThreshold;
            offset = offset + 1; // Skip type
            iAutoThreshold = stream[offset++];
            AUTO_THRESHOLD = iAutoThreshold;

            // flag OBJ_TYPE Adjustable
            TipoOggetto_Adjustable = Convert.ToBoolean(stream[offset++]);

            // TIPO_OGGETTO
            int iObjType;
            offset = offset + 1; // Skip type
            if (!ByteStreamUtilities.ReadInt32LI(out iObjType, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);
            TIPO_OGGETTO = iObjType;

            // CONNECTED_INPUT
            int iConnectedInputNumb = Convert.ToInt32(stream[offset++]);
            // inputsPositions is cleared before refilling, so it holds exactly the indices in this
            // record. A count byte of 0 leaves it empty. The values are positions in allowedInputs
            // as written by WriteToolInputParams_22. They are stored only as integers here.
            inputsPositions.Clear();
            for (int i = 0; i < iConnectedInputNumb; i++)
            {
                inputsPositions.Add(Convert.ToInt32(stream[offset++]));
            }

            // TOP_LEFT_X
            int iTopLeftX;
            if (!ByteStreamUtilities.ReadInt32LI(out iTopLeftX, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);
            TopLeftX = iTopLeftX;

            // TOP_LEFT_Y
            int iTopLeftY;
            if (!ByteStreamUtilities.ReadInt32LI(out iTopLeftY, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);
            TopLeftY = iTopLeftY;

            return true;
        }

        // Version "3.0"
        private bool ReadToolInputParams_30(ref byte[] stream, ref int offset)
        {
            // Reads the 3.0 layout in the order and with the types WriteToolInputParams_30 uses.
            // Many BSRead calls write straight into the tool's fields through out. A failure
            // therefore leaves every field read before it already replaced.
            if (stream == null)
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            // adjustable_name
            if (!ByteStreamUtilities.BSRead(out Name_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            // flag Adjustable
            if (!ByteStreamUtilities.BSRead(out Roi_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            // ROI X
            int iX;
            if (!ByteStreamUtilities.BSRead(out iX, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            // ROI Y
            int iY;
            if (!ByteStreamUtilities.BSRead(out iY, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            // ROI W
            int iW;
            if (!ByteStreamUtilities.BSRead(out iW, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            // ROI H
            int iH;
            if (!ByteStreamUtilities.BSRead(out iH, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            // ROIALPHA
            double iAlpha = 0;
            // Alpha is read as a double by overload choice. No type code is checked in this
            // layout.
            if (!ByteStreamUtilities.BSRead(out iAlpha, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            //ROI TIPO
            int iType;
            if (!ByteStreamUtilities.BSRead(out iType, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            //Creating ROI
            ROI roi = SYMENIAToolFactory.CreateToolRoi(ToolType, true);
            if (roi == null)
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            roi.RifSize = new Size(iW, iH);
            roi.RifCenterLocation = new Point(iX, iY);
            roi.Alpha = iAlpha;
            ToolRoi = roi;

            // flag NotGate Adjustable
            if (!ByteStreamUtilities.BSRead(out NotGate_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            // NotGate
            byte iNotGate;
            // NotGate travels as a byte and is turned into a bool, where any nonzero byte is true.
            if (!ByteStreamUtilities.BSRead(out iNotGate, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            NotGate = Convert.ToBoolean(iNotGate);

            // flag QUAL_MIN Adjustable
            if (!ByteStreamUtilities.BSRead(out QualityMin_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            // QUAL_MIN
            int iQualMin;
            if (!ByteStreamUtilities.BSRead(out iQualMin, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            QUAL_MIN = iQualMin;

            // flag QUAL_MAX Adjustable
            if (!ByteStreamUtilities.BSRead(out QualityMax_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            // QUAL_MAX
            int iQualMax;
            if (!ByteStreamUtilities.BSRead(out iQualMax, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            QUAL_MAX = iQualMax;

            // flag THRESH Adjustable
            if (!ByteStreamUtilities.BSRead(out BinThreshold_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            // THRESHOLD
            int iThreshold;
            if (!ByteStreamUtilities.BSRead(out iThreshold, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            THRESHOLD = iThreshold;

            // flag AUTO_THRESH Adjustable
            if (!ByteStreamUtilities.BSRead(out AutoThreshold_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            // AUTO_THRESHOLD
            byte iAutoThreshold;
            // Read as a byte to match the writer's Convert.ToByte, then widened into
            // AUTO_THRESHOLD, so the value lies in 0–255.
            if (!ByteStreamUtilities.BSRead(out iAutoThreshold, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            AUTO_THRESHOLD = iAutoThreshold;

            // flag OBJ_TYPE Adjustable
            if (!ByteStreamUtilities.BSRead(out TipoOggetto_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            // TIPO_OGGETTO
            int iObjType;
            if (!ByteStreamUtilities.BSRead(out iObjType, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            TIPO_OGGETTO = iObjType;

            // flag CONNECTED_INPUT Adjustable
            if (!ByteStreamUtilities.BSRead(out Input_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            // CONNECTED_INPUT
            byte iConnectedInputNumb;
            if (!ByteStreamUtilities.BSRead(out iConnectedInputNumb, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            // Each index byte gives a value from 0 to 255, appended in stream order after the list
            // is cleared.
            inputsPositions.Clear();
            for (int i = 0; i < iConnectedInputNumb; i++)
            {
                byte iInputIndex;
                if (!ByteStreamUtilities.BSRead(out iInputIndex, ref stream, ref offset))
                    throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

                inputsPositions.Add(Convert.ToInt32(iInputIndex));
            }

            // TOP_LEFT_X
            int iTopLeftX;
            if (!ByteStreamUtilities.BSRead(out iTopLeftX, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            TopLeftX = iTopLeftX;

            // TOP_LEFT_Y
            int iTopLeftY;
            if (!ByteStreamUtilities.BSRead(out iTopLeftY, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            TopLeftY = iTopLeftY;

            // flag get results adjustable
            if (!ByteStreamUtilities.BSRead(out GetResult_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            // GETRESULTS
            if (!ByteStreamUtilities.BSRead(out getResults, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            // flag included params adjustable
            if (!ByteStreamUtilities.BSRead(out IncludedParams_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            // INCLUDED PARAMS
            ushort iIncludedParams;
            // The mask is read as a ushort and applied through SetParamsListFromBitMask. Only the
            // nine bits listed in BitParamsTable affect ParamsList, and the other seven bits are
            // ignored.
            if (!ByteStreamUtilities.BSRead(out iIncludedParams, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            // Setta bitmask nella lista dei parametri da mostrare
            SetParamsListFromBitMask(iIncludedParams);

            return true;
        }

        /// <summary>
        /// Setta i parametri di un risultato con i valori presenti nell'array di byte di input.<br />
        /// Library implicit version: 1.0<br />
        /// Library used: VisionToolLibrary
        /// </summary>
        /// <param name="stream">Riferimento all'array di byte destinazione</param>
        /// <param name="offset">Posizione iniziale nell'array di byte</param>
        /// <param name="version">Versione corrente dell'XML</param>
        /// <returns>true  -> in caso di successo</returns>
        public bool SetResultFromStream(ref byte[] stream, ref int offset, string version)
        {
            // Result records repeat the setup header: size, type byte 3 and tool name. A single
            // byte is then skipped. After that come the result code, offsets, alpha (2.1+), two
            // skipped size entries (3.0+), auto-threshold, two doubles and two point counts. The
            // point lists follow, and the result code decides how they are read.
            if (stream == null)
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_STREAM_NULLREF_ERROR, ToolType);

            // TOOL DIM
            int iToolDim = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out iToolDim, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            // TOOL TYPE
            if (Convert.ToInt32(stream[offset++]) != 3)
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_TYPE_READ_ERROR, ToolType);

            // TOOL NAME
            string sToolName = "";
            if (!ByteStreamUtilities.ReadString(out sToolName, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_NAME_READ_ERROR, ToolType);

            // A record for a differently named tool is rejected here, before any field of this
            // object has been changed.
            if (!sToolName.Equals(ToolName))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_NAME_NOT_SAME_ERROR, ToolType);

            // One byte after the name is skipped without being read.
            offset = offset + 1;

            // OPERATION_RESULT
            int iResult = 0;
            // The result code picks the decoding branch below: 0, 1, or any other value. It is
            // stored in IntResult only at the very end.
            offset = offset + 1; // Skip data type
            if (!ByteStreamUtilities.ReadInt32LI(out iResult, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_RESULT_READ_ERROR, ToolType);

            int i_OffX = 0;
            offset = offset + 1; // Skip data type
            if (!ByteStreamUtilities.ReadInt32LI(out i_OffX, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_RESULT_READ_ERROR, ToolType);

            int i_OffY = 0;
            offset = offset + 1; // Skip data type
            if (!ByteStreamUtilities.ReadInt32LI(out i_OffY, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_RESULT_READ_ERROR, ToolType);

            // From 2.1 the offsets are a center location and an alpha follows them. Earlier
            // versions apply them as RifLocation. Either way the current _toolRoi is changed in
            // place, not replaced by a new ROI.
            if (InspVersion.CompareVersions(version, "2.1") >= 0)
            {
                offset = offset + 1; // Skip data type
                double p = 0;
                if (!ByteStreamUtilities.ReadDoubleLI(out p, ref stream, ref offset))
                    throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);
                _toolRoi.Alpha = p;


                _toolRoi.RifCenterLocation = new Point(i_OffX, i_OffY);
            }
            else
                _toolRoi.RifLocation = new Point(i_OffX, i_OffY);

            //Rif Size ROI
            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                // Two 5-byte entries (type byte plus integer) are passed over for 3.0 and later,
                // so the ROI size keeps its current value.
                offset = offset + 5; // Skip data type
                offset = offset + 5; // Skip data type
            }

            // AUTO_THRESHOLD
            offset = offset + 1; // Skip data type
            // One raw byte after its type code, giving an auto-threshold of 0 to 255.
            int iAutoTresh = stream[offset++];
            AUTO_THRESHOLD = iAutoTresh;

            // GRAY_LEVEL_MIN
            double iXM = 0;
            offset = offset + 1; // Skip data type
            if (!ByteStreamUtilities.ReadDoubleLI(out iXM, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_RESULT_READ_ERROR, ToolType);

            // GRAY_LEVEL_MAX
            double iYM = 0;
            offset = offset + 1; // Skip data type
            if (!ByteStreamUtilities.ReadDoubleLI(out iYM, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_RESULT_READ_ERROR, ToolType);

            // NUM PUNTI
            int iPunti = 0;
            offset = offset + 1; // Skip data type
            if (!ByteStreamUtilities.ReadInt32LI(out iPunti, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_RESULT_READ_ERROR, ToolType);
            // PuntiPerMem is stored before the point counts are checked, so it can hold the new
            // count even if the check below throws.
            PuntiPerMem = iPunti;

            // Numero di trovati
            int iNtrov = 0;
            offset = offset + 1; // Skip data type
            // iNtrov counts the found points. Both counts must be nonnegative and their points
            // must fit in the bytes left, at 10 bytes per point. For example, with 800 bytes left,
            // 50 + 30 points need 800 and pass, while 50 + 31 need 810 and throw. The sum is taken
            // as long so huge counts cannot overflow.
            if (!ByteStreamUtilities.ReadInt32LI(out iNtrov, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_RESULT_READ_ERROR, ToolType);

            // Ogni punto occupa 10 byte (tipo + X, tipo + Y)
            if (iPunti < 0 || iNtrov < 0 || ((long)iPunti + (long)iNtrov) * 10 > (long)stream.Length - offset)
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_RESULT_READ_ERROR, ToolType);

            // Case 0 keeps the difference as read, and case 1 clamps it to 20. Both then read the
            // stored points followed by the found points. Any other code skips the same bytes and
            // clears both point arrays.
            switch (iResult)
            {
                case 0:// caso base (INSP_OK)
                    // DIFFERENCE
                    int iDifference = 0;
                    // In this branch DIFFERENCE is stored unclamped. ToStringArray shows 5 × (20 −
                    // DIFFERENCE), so a difference of 25 would print −25%.
                    offset = offset + 1; // Skip data type
                    if (!ByteStreamUtilities.ReadInt32LI(out iDifference, ref stream, ref offset))
                        throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_RESULT_READ_ERROR, ToolType);
                    DIFFERENCE = iDifference;

                    // iPunti of 0 gives an empty array, not null. Each point is two type-prefixed
                    // integers, matching the 10 bytes per point used in the bounds check.
                    Point[] iMPoints = new Point[iPunti];
                    for (int i = 0; i < iPunti; i++)
                    {
                        int iX = 0, iY = 0;
                        offset = offset + 1; // Skip data type
                        if (!ByteStreamUtilities.ReadInt32LI(out iX, ref stream, ref offset))
                            throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_RESULT_READ_ERROR, ToolType);
                        offset = offset + 1; // Skip data type
                        if (!ByteStreamUtilities.ReadInt32LI(out iY, ref stream, ref offset))
                            throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_RESULT_READ_ERROR, ToolType);
                        iMPoints[i] = new Point(iX, iY);
                    }
                    PerMem = iMPoints;

                    // Found points exist only when iNtrov is nonzero. Otherwise PerTrov is set to
                    // null, not to an empty array.
                    if (iNtrov != 0)
                    {
                        Point[] iTPoints = new Point[iNtrov];
                        for (int i = 0; i < iNtrov; i++)
                        {
                            int iX = 0, iY = 0;
                            offset = offset + 1; // Skip data type
                            if (!ByteStreamUtilities.ReadInt32LI(out iX, ref stream, ref offset))
                                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_RESULT_READ_ERROR, ToolType);
                            offset = offset + 1; // Skip data type
                            if (!ByteStreamUtilities.ReadInt32LI(out iY, ref stream, ref offset))
                                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_RESULT_READ_ERROR, ToolType);
                            iTPoints[i] = new Point(iX, iY);
                        }
                        PerTrov = iTPoints;
                    }
                    else
                        PerTrov = null;
                    break;

                case 1: // INSP_MATCH_NOT_FOUND

                    //roba non modificata
                    int d = 0;
                    offset = offset + 1; // Skip data type
                    if (!ByteStreamUtilities.ReadInt32LI(out d, ref stream, ref offset))
                        throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_RESULT_READ_ERROR, ToolType);
                    // Differences above 20 are clamped, so 35 becomes 20. This keeps the score in
                    // ToStringArray at 0% or above for this result code.
                    if (d > 20)
                        d = 20;
                    DIFFERENCE = d;
                    Point[] iMPointss = new Point[iPunti];
                    for (int i = 0; i < iPunti; i++)
                    {
                        int iX = 0, iY = 0;
                        offset = offset + 1; // Skip data type
                        if (!ByteStreamUtilities.ReadInt32LI(out iX, ref stream, ref offset))
                            throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_RESULT_READ_ERROR, ToolType);
                        offset = offset + 1; // Skip data type
                        if (!ByteStreamUtilities.ReadInt32LI(out iY, ref stream, ref offset))
                            throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_RESULT_READ_ERROR, ToolType);
                        iMPointss[i] = new Point(iX, iY);
                    }
                    PerMem = iMPointss;

                    if (iNtrov != 0)
                    {
                        Point[] iTPointss = new Point[iNtrov];
                        for (int i = 0; i < iNtrov; i++)
                        {
                            int iX = 0, iY = 0;
                            offset = offset + 1; // Skip data type
                            if (!ByteStreamUtilities.ReadInt32LI(out iX, ref stream, ref offset))
                                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_RESULT_READ_ERROR, ToolType);
                            offset = offset + 1; // Skip data type
                            if (!ByteStreamUtilities.ReadInt32LI(out iY, ref stream, ref offset))
                                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_RESULT_READ_ERROR, ToolType);
                            iTPointss[i] = new Point(iX, iY);
                        }
                        PerTrov = iTPointss;
                    }
                    else
                        PerTrov = null;
                    break;

                default:
                    //no results
                    offset = offset + 5; // Skip data type
                    // A difference of 20 makes ToStringArray show a 0% score.
                    DIFFERENCE = 20;
                    for (int i = 0; i < iPunti; i++)
                    {
                        offset = offset + 1 + 4; // Skip data type
                        offset = offset + 1 + 4; // Skip data type
                    }
                    PerMem = null;

                    for (int i = 0; i < iNtrov; i++)
                    {
                        offset = offset + 1 + 4; // Skip data type
                        offset = offset + 1 + 4; // Skip data type
                    }
                    PerTrov = null;
                    break;
            }
            // salvataggio del risultato dell'ispezione
            IntResult = iResult;
            // Every read succeeded before IntResult was stored, so IntResult changes only on
            // success. Offsets, alpha, auto-threshold, difference and point arrays may already
            // have changed if an earlier read threw.
            return true;
        }

        /// <summary>
        /// Setta i parametri di un risultato con i valori presenti nell'array di byte di input.<br />
        /// Library implicit version: 1.0<br />
        /// Library used: VisionToolLibrary
        /// </summary>
        /// <param name="stream">Riferimento all'array di byte destinazione</param>
        /// <param name="offset">Posizione iniziale nell'array di byte</param>
        /// <param name="version">Versione corrente dell'XML</param>
        /// <returns>true  -> in caso di successo</returns>
        public bool SetFastResultFromStream(ref byte[] stream, ref int offset, string version)
        {
            // Fast records have no size field. They hold the type byte, the name, then a result
            // integer and an execution-time double with no type bytes. Version 3.0 adds three
            // counters after those two values.
            if (stream == null)
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_STREAM_NULLREF_ERROR, ToolType);

            // TOOL TYPE
            if (Convert.ToInt32(stream[offset++]) != 3)
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_TYPE_READ_ERROR, ToolType);

            // TOOL NAME
            string sToolName = "";
            if (!ByteStreamUtilities.ReadString(out sToolName, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_NAME_READ_ERROR, ToolType);

            // As in SetResultFromStream, a record for another tool name throws before any field
            // changes.
            if (!sToolName.Equals(ToolName))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_NAME_NOT_SAME_ERROR, ToolType);

            // OPERATION_RESULT
            int result = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out result, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_RESULT_READ_ERROR, ToolType);
            // IntResult is stored before the execution time is read. A failure on that read leaves
            // the new result with the old time.
            IntResult = result;

            double execTime = 0;
            if (!ByteStreamUtilities.ReadDoubleLI(out execTime, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_RESULT_READ_ERROR, ToolType);
            ExecutionTime = execTime;

            // Version 3.0 and later take the counters from the stream. Older versions count each
            // call locally.
            if (InspVersion.CompareVersions(version, "3.0") >= 0)
                return ReadFastResult_30(ref stream, ref offset);
            else
            {
                // Local counting adds one part per call and files it as pass only when the result
                // is 0. For example, counters 10/7/3 with result 0 become 11/8/3, and with result
                // 5 become 11/7/4.
                PartCounter++;
                if (IntResult == 0) PartPassCounter++;
                else PartFailCounter++;
                return true;
            }
        }

        /// <summary>
        /// Reads three ints (total, pass, fail) straight into the counters.
        /// A throw part way through leaves the earlier counters already replaced.
        /// </summary>
        public bool ReadFastResult_30(ref byte[] stream, ref int offset)
        {
            // SetFastResultFromStream calls this after the execution time for 3.0 and later. The
            // stored totals then mirror the sender's counts rather than local increments, and
            // Statistics reports them.
            if (!ByteStreamUtilities.ReadInt32LI(out PartCounter, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_RESULT_READ_ERROR, ToolType);

            if (!ByteStreamUtilities.ReadInt32LI(out PartPassCounter, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_RESULT_READ_ERROR, ToolType);

            if (!ByteStreamUtilities.ReadInt32LI(out PartFailCounter, ref stream, ref offset))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_RESULT_READ_ERROR, ToolType);

            return true;
        }

        #region ToStringArray
        /// <summary>
        /// Ritona un array di stringhe contenenti i parametri di questo tool nella lingua specificata dal parametro culture passato.
        /// Queste sono quelle che deve usare il <b>SVSXMLParamWindow</b> per fare il display dei parametri del tool.
        /// </summary>
        /// <param name="culture">Codice della localizzazione corrente.</param>
        public string[] ToStringArray(CultureInfo culture)
        {
            // Labels come from the culture resource set of this assembly. The six lines are name,
            // tool type, score, expected quality, object type and threshold. A key that is missing
            // for the culture makes GetString return null, and the line shows only the number or
            // is empty.
            ResourceManager rm = new ResourceManager("InspmanagerDLL.Labels.DS.SYMENIAInspection.culture", Assembly.GetAssembly(GetType()));
            String[] args = new String[6];

            args[0] = this.ToolName;
            args[1] = rm.GetString("inspParams_toolType", culture) + " " + rm.GetString(ParamsTable.GetToolTypeAsString(this.ToolType), culture);
            // Score is 5 × (20 − DIFFERENCE) percent. A difference of 0 gives 100%, 8 gives 60%
            // and 20 gives 0%.
            args[2] = rm.GetString("inspParams_toolCalc", culture) + " " + Convert.ToInt32(5 * (20 - DIFFERENCE)).ToString() + "%";
            // Expected quality is 100 − 5 × QUAL_MAX percent, so QUAL_MAX 4 shows 80%.
            args[3] = rm.GetString("inspParams_toolExp", culture) + " " + (100 - Convert.ToInt32(5 * QUAL_MAX)).ToString() + "%";
            // Convert.ToByte throws OverflowException when TIPO_OGGETTO lies outside 0–255. The
            // byte selects the object-type label key from ParamsTable.
            args[4] = rm.GetString("toolParams_objType", culture) + " " + rm.GetString(ParamsTable.GetContourMatchObjTypeAsString(Convert.ToByte(this.TIPO_OGGETTO)), culture);
            args[5] = rm.GetString("toolParams_threshold", culture) + " " + this.THRESHOLD;
            return args;
        }
        /// <summary>
        /// With statistics true this returns the five-entry form without the score line. Otherwise
        /// it returns the same result as ToStringArray(culture).
        /// </summary>
        public string[] ToStringArray(CultureInfo culture, bool statistics)
        {
            // Same strings as the six-line form minus the score line, so index 2 here is expected
            // quality, not score.
            if (statistics)
            {
                ResourceManager rm = new ResourceManager("InspmanagerDLL.Labels.DS.SYMENIAInspection.culture", Assembly.GetAssembly(GetType()));
                String[] args = new String[5];

                args[0] = this.ToolName;
                args[1] = rm.GetString("inspParams_toolType", culture) + " " + rm.GetString(ParamsTable.GetToolTypeAsString(this.ToolType), culture);
                args[2] = rm.GetString("inspParams_toolExp", culture) + " " + (100 - Convert.ToInt32(5 * QUAL_MAX)).ToString() + "%";
                args[3] = rm.GetString("toolParams_objType", culture) + " " + rm.GetString(ParamsTable.GetContourMatchObjTypeAsString(Convert.ToByte(this.TIPO_OGGETTO)), culture);
                args[4] = rm.GetString("toolParams_threshold", culture) + " " + this.THRESHOLD;
                return args;
            }
            else
            {
                return ToStringArray(culture);
            }
        }
        #endregion

        #region TALRONOR_Flags
        /// <summary>
        /// Ritorna un array di stringhe contenente tutti i flags (e il relativo valore) utilizzati dal <b>VisionSupervisedManager</b>.
        /// </summary>
        public string[] TALRONOR_Flags
        {
            get
            {
                // Four "label:value" strings in a fixed order: ROI, QualityMax, threshold and
                // object type. Convert.ToString(bool) gives "True" or "False", which the setter
                // parses back. The other adjustable flags do not appear here.
                return new String[] {
					"Roi" + ":"+ Convert.ToString(Roi_Adjustable),
					"QualityMax (Expected)" + ":"+ Convert.ToString(QualityMax_Adjustable),
					"Threshold " + ":"+ Convert.ToString(BinThreshold_Adjustable),
					"Tipo Oggetto"+":"+Convert.ToString(TipoOggetto_Adjustable)
													  };
            }
            set
            {
                // Entries are taken by position, not by label, so at least four are needed or an
                // IndexOutOfRangeException follows. An entry with more or fewer than one colon is
                // skipped. A value that is not "True" or "False" (in any case) makes
                // Convert.ToBoolean throw FormatException.
                string[] oArray = value;
                string[] sValues;
                sValues = oArray[0].Split(':');
                if (sValues.Length == 2)
                    Roi_Adjustable = Convert.ToBoolean(sValues[1]);
                sValues = oArray[1].Split(':');
                if (sValues.Length == 2)
                    QualityMax_Adjustable = Convert.ToBoolean(sValues[1]);
                sValues = oArray[2].Split(':');
                if (sValues.Length == 2)
                    BinThreshold_Adjustable = Convert.ToBoolean(sValues[1]);
                sValues = oArray[3].Split(':');
                if (sValues.Length == 2)
                    TipoOggetto_Adjustable = Convert.ToBoolean(sValues[1]);
            }
        }
        #endregion

        #region GetParamsAsXmlNode

        public bool GetParamsAsXmlNode(ref XmlDocument xmlDocument, ref XmlElement bToolNode, string version)
        {
            // XML dispatch uses ranges: 1.2 and below take _10, up to 2.1 takes _20, up to 2.2
            // takes _22, and 3.0 and above take _30. Any version above 2.2 and below 3.0 gets
            // false. The byte-stream methods instead match 2.0, 2.1 and 2.2 exactly.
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

        //---------------------------------GET PARAMS AS XML NODE--------------------------------------------
        /// <summary>
        /// Ritorna un nodo XML nel quale sono contenuti i parametri di setup del tool.<br />
        /// </summary>
        /// <param name="xmlDocument">XmlDocument nel quale è presente il tool  </param>
        /// <param name="cmToolNode">XmlElement contenente il nodo che identivica il tool nel documento XML.</param>
        /// <returns>true  -> in caso di successo</returns>
        /// <remarks>
        ///     Versione XML di riferimento 2.0 - 2.1<br />
        /// </remarks>
        public bool GetParamsAsXmlNode_20(ref XmlDocument xmlDocument, ref XmlElement cmToolNode)
        {
            // Builds the 2.0/2.1 tree. The node is emptied first, then type, name and params are
            // appended. The ROI node comes from CreateRoiParamNode, followed by one param per
            // value, each with its adjustable flag. Calling this twice on the same node gives one
            // set of children, not two.
            if ((xmlDocument == null) || (cmToolNode == null))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_STREAM_NULLREF_ERROR, ToolType);

            // Pulizia del documento in caso di utilizzo di nodi precedentemente riempiti
            if (cmToolNode.ChildNodes.Count != 0)
                cmToolNode.RemoveAll();

            //type
            XmlElement toolitemTYPE = xmlDocument.CreateElement(TypeNodeName);
            toolitemTYPE.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            cmToolNode.AppendChild(toolitemTYPE);

            //name
            XmlElement nome = xmlDocument.CreateElement("name");
            nome.InnerText = _toolName;
            cmToolNode.AppendChild(nome);

            //params
            XmlElement toolparams = xmlDocument.CreateElement(ParamsNodeName);
            cmToolNode.AppendChild(toolparams);

            // ROI rettangolare
            XmlElement roi = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Roi_Adjustable.ToString());
            // The ROI node and its adjustable flag come from ByteStreamUtilities.
            // SetParamsFromXmlNode reads the adjustable flag back from inside this roi element for
            // versions 2.0 and later.
            toolparams.AppendChild(roi);

            // Inputs
            // NotGate
            XmlElement inputNotGate = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                          ReversedNodeNameInnerText,
                                                                          Convert.ToString(NotGate),
                                                                          Convert.ToString(NotGate_Adjustable));
            // Bools are written with Convert.ToString as "True" or "False". The loaders read them
            // back with Convert.ToBoolean.
            toolparams.AppendChild(inputNotGate);

            // QUAL_MIN
            XmlElement inputQualMin = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                          QualityMinNodeNameInnerText, //"qual_min"
                                                                          Convert.ToString(QUAL_MIN),
                                                                          Convert.ToString(QualityMin_Adjustable));
            toolparams.AppendChild(inputQualMin);

            // QUAL_MAX
            XmlElement inputQualMax = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                          QualityMaxNodeNameInnerText, //"qual_max"
                                                                          Convert.ToString(QUAL_MAX),
                                                                          Convert.ToString(QualityMax_Adjustable));
            toolparams.AppendChild(inputQualMax);

            // THRESHOLD
            XmlElement inputThreshold = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                          ThresholdNodeNameInnerText, //"threshold"
                                                                          Convert.ToString(THRESHOLD),
                                                                          Convert.ToString(BinThreshold_Adjustable));
            toolparams.AppendChild(inputThreshold);

            // AUTO_THRESHOLD
            XmlElement inputAutoThreshold = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                          AutoThresholdNodeNameInnerText,//"auto_threshold"
                                                                          Convert.ToString(AUTO_THRESHOLD),
                                                                          Convert.ToString(AutoThreshold_Adjustable));
            toolparams.AppendChild(inputAutoThreshold);

            // TIPO_OGGETTO
            XmlElement inputObjType = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                          TipoOggettoNodeNameInnerText, //"tipo_oggetto"
                                                                          Convert.ToString(TIPO_OGGETTO),
                                                                          Convert.ToString(TipoOggetto_Adjustable));
            toolparams.AppendChild(inputObjType);

            // TOP LEFT X
            XmlElement inputShapeX = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                         ShapeXNodeNameInnertext,//"shape_X"
                                                                         Convert.ToString(TopLeftX),
                                                                         Convert.ToString(Input_Adjustable));
            // The top-left params carry Input_Adjustable as their adjustable flag, although this
            // version writes no connected inputs. LoadXmlInputParams_20 reads no adjustable flag
            // for these two names.
            toolparams.AppendChild(inputShapeX);

            // TOP LEFT Y
            XmlElement inputShapeY = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                         ShapeYNodeNameInnerText, //"shape_Y"
                                                                         Convert.ToString(TopLeftY),
                                                                         Convert.ToString(Input_Adjustable));
            toolparams.AppendChild(inputShapeY);

            return true;
        }
        /// <summary>
        /// Builds the 2.2 tree. It is identical to GetParamsAsXmlNode_20 except that input_name
        /// params for the connected inputs go between the object type and the top-left values.
        /// </summary>
        public bool GetParamsAsXmlNode_22(ref XmlDocument xmlDocument, ref XmlElement cmToolNode)
        {
            if ((xmlDocument == null) || (cmToolNode == null))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_STREAM_NULLREF_ERROR, ToolType);

            // Pulizia del documento in caso di utilizzo di nodi precedentemente riempiti
            if (cmToolNode.ChildNodes.Count != 0)
                cmToolNode.RemoveAll();

            //type
            XmlElement toolitemTYPE = xmlDocument.CreateElement(TypeNodeName);
            toolitemTYPE.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            cmToolNode.AppendChild(toolitemTYPE);

            //name
            XmlElement nome = xmlDocument.CreateElement("name");
            nome.InnerText = _toolName;
            cmToolNode.AppendChild(nome);

            //params
            XmlElement toolparams = xmlDocument.CreateElement(ParamsNodeName);
            cmToolNode.AppendChild(toolparams);

            // ROI rettangolare
            XmlElement roi = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Roi_Adjustable.ToString());
            toolparams.AppendChild(roi);

            // Inputs
            // NotGate
            XmlElement inputNotGate = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                          ReversedNodeNameInnerText,
                                                                          Convert.ToString(NotGate),
                                                                          Convert.ToString(NotGate_Adjustable));
            toolparams.AppendChild(inputNotGate);

            // QUAL_MIN
            XmlElement inputQualMin = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                          QualityMinNodeNameInnerText, //"qual_min"
                                                                          Convert.ToString(QUAL_MIN),
                                                                          Convert.ToString(QualityMin_Adjustable));
            toolparams.AppendChild(inputQualMin);

            // QUAL_MAX
            XmlElement inputQualMax = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                          QualityMaxNodeNameInnerText, //"qual_max"
                                                                          Convert.ToString(QUAL_MAX),
                                                                          Convert.ToString(QualityMax_Adjustable));
            toolparams.AppendChild(inputQualMax);

            // THRESHOLD
            XmlElement inputThreshold = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                          ThresholdNodeNameInnerText, //"threshold"
                                                                          Convert.ToString(THRESHOLD),
                                                                          Convert.ToString(BinThreshold_Adjustable));
            toolparams.AppendChild(inputThreshold);

            // AUTO_THRESHOLD
            XmlElement inputAutoThreshold = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                          AutoThresholdNodeNameInnerText,//"auto_threshold"
                                                                          Convert.ToString(AUTO_THRESHOLD),
                                                                          Convert.ToString(AutoThreshold_Adjustable));
            toolparams.AppendChild(inputAutoThreshold);

            // TIPO_OGGETTO
            XmlElement inputObjType = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                          TipoOggettoNodeNameInnerText, //"tipo_oggetto"
                                                                          Convert.ToString(TIPO_OGGETTO),
                                                                          Convert.ToString(TipoOggetto_Adjustable));
            toolparams.AppendChild(inputObjType);

            // CONNECTED_INPUT
            foreach (LogicalTool input in inputs)
            {
                if (allowedInputs.Contains(input))
                {
                    int index = allowedInputs.IndexOf(input);
                    // One input_name param per entry of inputs that allowedInputs contains. Its
                    // value is the position in allowedInputs, and it has no adjustable child in
                    // this version.
                    XmlElement inputConnectedInput = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                          ConnectedInputNodeNameInnerText, //"input_name"
                                                                          Convert.ToString(index));
                    toolparams.AppendChild(inputConnectedInput);
                }
            }

            // TOP LEFT X
            XmlElement inputShapeX = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                         ShapeXNodeNameInnertext,//"shape_X"
                                                                         Convert.ToString(TopLeftX),
                                                                         Convert.ToString(Input_Adjustable));
            toolparams.AppendChild(inputShapeX);

            // TOP LEFT Y
            XmlElement inputShapeY = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                         ShapeYNodeNameInnerText, //"shape_Y"
                                                                         Convert.ToString(TopLeftY),
                                                                         Convert.ToString(Input_Adjustable));
            toolparams.AppendChild(inputShapeY);

            return true;
        }
        /// <summary>
        /// Builds the 1.0 tree by hand: a roi element with six fixed children, then five param
        /// elements holding only name and value. This layout has no adjustable flags, no NotGate,
        /// no top-left values and no inputs.
        /// </summary>
        private bool GetParamsAsXmlNode_10(ref XmlDocument xmlDocument, ref XmlElement cmToolNode)
        {
            if ((xmlDocument == null) || (cmToolNode == null))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_STREAM_NULLREF_ERROR, ToolType);

            // Pulizia del documento in caso di utilizzo di nodi precedentemente riempiti
            if (cmToolNode.ChildNodes.Count != 0)
                cmToolNode.RemoveAll();

            //type
            XmlElement toolitemTYPE = xmlDocument.CreateElement(TypeNodeName);
            toolitemTYPE.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            cmToolNode.AppendChild(toolitemTYPE);

            //name
            XmlElement nome = xmlDocument.CreateElement(NameNodeName);
            nome.InnerText = _toolName;
            cmToolNode.AppendChild(nome);

            //params
            XmlElement toolparams = xmlDocument.CreateElement(ParamsNodeName);
            cmToolNode.AppendChild(toolparams);

            // ROI rettangolare
            XmlElement roi = xmlDocument.CreateElement(RoiNodeName);
            toolparams.AppendChild(roi);

            XmlElement x_r = xmlDocument.CreateElement(XRoiNodeName);
            x_r.InnerText = _toolRoi.RifLocation.X.ToString();
            roi.AppendChild(x_r);

            XmlElement y_r = xmlDocument.CreateElement(YRoiNodeName);
            y_r.InnerText = _toolRoi.RifLocation.Y.ToString();
            roi.AppendChild(y_r);

            XmlElement w_r = xmlDocument.CreateElement(WRoiNodeName);
            w_r.InnerText = _toolRoi.RifSize.Width.ToString();
            roi.AppendChild(w_r);

            XmlElement h_r = xmlDocument.CreateElement(HRoiNodeName);
            h_r.InnerText = _toolRoi.RifSize.Height.ToString();
            roi.AppendChild(h_r);

            XmlElement al_r = xmlDocument.CreateElement(AlphaRoiNodeName);
            // Alpha is always written as the literal "0.0", and on load alpha is parsed only for
            // 2.0 and later.
            al_r.InnerText = "0.0";
            roi.AppendChild(al_r);

            XmlElement shape_r = xmlDocument.CreateElement(ShapeRoiNodeName);
            shape_r.InnerText = _toolRoi.Type.ToString();
            roi.AppendChild(shape_r);

            // Inputs

            //QualityMinNodeNameInnerText
            XmlElement inputQualMin = xmlDocument.CreateElement(InputParamNodeName);
            // Each param gets a name child holding the parameter's identifier string and a value
            // child holding its text, matching what LoadXmlInputParams_10 looks up.
            XmlElement inputQualMinName = xmlDocument.CreateElement(InputParamNameNodeName); //"name"
            inputQualMinName.InnerText = QualityMinNodeNameInnerText;                        //"qual_min"
            inputQualMin.AppendChild(inputQualMinName);
            XmlElement inputQualMinValue = xmlDocument.CreateElement(InputParamValueNodeName);//"value"
            inputQualMinValue.InnerText = QUAL_MIN.ToString();                               //value
            inputQualMin.AppendChild(inputQualMinValue);
            toolparams.AppendChild(inputQualMin);

            //QualityMaxNodeNameInnerText
            XmlElement inputQualMax = xmlDocument.CreateElement(InputParamNodeName);
            XmlElement inputQualMaxName = xmlDocument.CreateElement(InputParamNameNodeName);   //"name"
            inputQualMaxName.InnerText = QualityMaxNodeNameInnerText;                          //"qual_max"
            inputQualMax.AppendChild(inputQualMaxName);
            XmlElement inputQualMaxValue = xmlDocument.CreateElement(InputParamValueNodeName);  //"value"
            inputQualMaxValue.InnerText = QUAL_MAX.ToString();                                 //value
            inputQualMax.AppendChild(inputQualMaxValue);
            toolparams.AppendChild(inputQualMax);

            //ThresholdNodeNameInnerText
            XmlElement inputThreshold = xmlDocument.CreateElement(InputParamNodeName);
            XmlElement inputThresholdName = xmlDocument.CreateElement(InputParamNameNodeName);      //"name"
            inputThresholdName.InnerText = ThresholdNodeNameInnerText;                              //"threshold"
            inputThreshold.AppendChild(inputThresholdName);
            XmlElement inputThresholdValue = xmlDocument.CreateElement(InputParamValueNodeName);    //value
            inputThresholdValue.InnerText = THRESHOLD.ToString();                                   //value
            inputThreshold.AppendChild(inputThresholdValue);
            toolparams.AppendChild(inputThreshold);

            //AutoThresholdNodeNameInnerText
            XmlElement inputAutoThreshold = xmlDocument.CreateElement(InputParamNodeName);
            XmlElement inputAutoThresholdName = xmlDocument.CreateElement(InputParamNameNodeName);      //"name"
            inputAutoThresholdName.InnerText = AutoThresholdNodeNameInnerText;                          //"auto_threshold"
            inputAutoThreshold.AppendChild(inputAutoThresholdName);
            XmlElement inputAutoThresholdValue = xmlDocument.CreateElement(InputParamValueNodeName);    //"value"
            inputAutoThresholdValue.InnerText = AUTO_THRESHOLD.ToString();                              //value
            inputAutoThreshold.AppendChild(inputAutoThresholdValue);
            toolparams.AppendChild(inputAutoThreshold);

            //TipoOggettoNodeNameInnerText
            XmlElement inputTipoOggetto = xmlDocument.CreateElement(InputParamNodeName);
            XmlElement inputTipoOggettoName = xmlDocument.CreateElement(InputParamNameNodeName); //"name"
            inputTipoOggettoName.InnerText = TipoOggettoNodeNameInnerText;                       //"tipo_oggetto"
            inputTipoOggetto.AppendChild(inputTipoOggettoName);
            XmlElement inputTipoOggettoValue = xmlDocument.CreateElement(InputParamValueNodeName);                                //"value"
            inputTipoOggettoValue.InnerText = TIPO_OGGETTO.ToString();                  //value
            inputTipoOggetto.AppendChild(inputTipoOggettoValue);
            toolparams.AppendChild(inputTipoOggetto);

            return true;
        }

        /// <summary>
        /// Builds the 3.0 tree. It adds name_adjustable under the tool node and get_results and
        /// included_params params. Input_name params carry Input_Adjustable, and the top-left
        /// params carry no adjustable flag in this version.
        /// </summary>
        public bool GetParamsAsXmlNode_30(ref XmlDocument xmlDocument, ref XmlElement cmToolNode)
        {
            if ((xmlDocument == null) || (cmToolNode == null))
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_STREAM_NULLREF_ERROR, ToolType);

            // Pulizia del documento in caso di utilizzo di nodi precedentemente riempiti
            if (cmToolNode.ChildNodes.Count != 0)
                cmToolNode.RemoveAll();

            //type
            XmlElement toolitemTYPE = xmlDocument.CreateElement(TypeNodeName);
            toolitemTYPE.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            cmToolNode.AppendChild(toolitemTYPE);

            //name
            XmlElement nome = xmlDocument.CreateElement(NameNodeName);
            nome.InnerText = _toolName;
            cmToolNode.AppendChild(nome);

            // name_adjustable
            XmlElement nameAdjustable = xmlDocument.CreateElement(NameAdjustableNodeName);
            nameAdjustable.InnerText = Name_Adjustable.ToString();
            cmToolNode.AppendChild(nameAdjustable);

            //params
            XmlElement toolparams = xmlDocument.CreateElement(ParamsNodeName);
            cmToolNode.AppendChild(toolparams);

            // ROI rettangolare
            XmlElement roi = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Roi_Adjustable.ToString());
            toolparams.AppendChild(roi);

            // Inputs
            // NotGate
            XmlElement inputNotGate = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                          ReversedNodeNameInnerText, //"reversed_logic"
                                                                          Convert.ToString(NotGate),
                                                                          Convert.ToString(NotGate_Adjustable));
            toolparams.AppendChild(inputNotGate);

            // QUAL_MIN
            XmlElement inputQualMin = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                          QualityMinNodeNameInnerText, //"qual_min"
                                                                          Convert.ToString(QUAL_MIN),
                                                                          Convert.ToString(QualityMin_Adjustable));
            toolparams.AppendChild(inputQualMin);

            // QUAL_MAX
            XmlElement inputQualMax = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                          QualityMaxNodeNameInnerText, //"qual_max"
                                                                          Convert.ToString(QUAL_MAX),
                                                                          Convert.ToString(QualityMax_Adjustable));
            toolparams.AppendChild(inputQualMax);

            // THRESHOLD
            XmlElement inputThreshold = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                          ThresholdNodeNameInnerText, //"threshold"
                                                                          Convert.ToString(THRESHOLD),
                                                                          Convert.ToString(BinThreshold_Adjustable));
            toolparams.AppendChild(inputThreshold);

            // AUTO_THRESHOLD
            XmlElement inputAutoThreshold = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                          AutoThresholdNodeNameInnerText,//"auto_threshold"
                                                                          Convert.ToString(AUTO_THRESHOLD),
                                                                          Convert.ToString(AutoThreshold_Adjustable));
            toolparams.AppendChild(inputAutoThreshold);

            // TIPO_OGGETTO
            XmlElement inputObjType = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                          TipoOggettoNodeNameInnerText, //"tipo_oggetto"
                                                                          Convert.ToString(TIPO_OGGETTO),
                                                                          Convert.ToString(TipoOggetto_Adjustable));
            toolparams.AppendChild(inputObjType);

            // CONNECTED_INPUT
            foreach (LogicalTool input in inputs)
            {
                if (allowedInputs.Contains(input))
                {
                    int index = allowedInputs.IndexOf(input);
                    // Every connected-input param carries the same Input_Adjustable value, since
                    // one flag covers the whole input list.
                    XmlElement inputConnectedInput = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                          ConnectedInputNodeNameInnerText, //"input_name"
                                                                          Convert.ToString(index),
                                                                          Convert.ToString(Input_Adjustable));
                    toolparams.AppendChild(inputConnectedInput);
                }
            }

            // TOP LEFT X
            XmlElement inputShapeX = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                         ShapeXNodeNameInnertext,//"shape_X"
                                                                         Convert.ToString(TopLeftX));
            toolparams.AppendChild(inputShapeX);

            // TOP LEFT Y
            XmlElement inputShapeY = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                         ShapeYNodeNameInnerText, //"shape_Y"
                                                                         Convert.ToString(TopLeftY));
            toolparams.AppendChild(inputShapeY);

            // GET_RESULTS
            XmlElement inputGetResults = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                         GetResultsNodeNameInnerText, //"get_results"
                                                                         Convert.ToString(GetResults),
                                                                         Convert.ToString(GetResult_Adjustable));
            toolparams.AppendChild(inputGetResults);

            // INCLUDED_PARAMS
            XmlElement inputIncludedParams = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                          IncludedParamsNodeNameInnerText, //"included_params"
                                                                          Convert.ToString(GetBitMaskFromParamsList()),
                                                                          Convert.ToString(IncludedParams_Adjustable));
            // The mask goes out as a decimal ushort. With only "perim" hidden, the text is 65535 −
            // 64 = "65471".
            toolparams.AppendChild(inputIncludedParams);

            return true;
        }

        /// <summary>
        /// Loads in a fixed order: tool name, name_adjustable (3.0+), the ROI from the first
        /// params/roi pair, then each param through the loader for the version. Element lookups use
        /// Item(0) without null checks for the required nodes, so a missing name, params, roi or
        /// ROI child ends in a NullReferenceException.
        /// </summary>
        public bool SetParamsFromXmlNode(ref XmlElement cmToolNode, string version)
        {
            if (cmToolNode == null)
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_STREAM_NULLREF_ERROR, ToolType);

            //Tool name
            XmlElement element = (XmlElement)cmToolNode.GetElementsByTagName(NameNodeName).Item(0); //name
            // GetElementsByTagName searches all descendants, so this is the first "name" element
            // in document order. The tool-level name must precede the params block.
            ToolName = element.InnerText;

            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                // name_adjustable
                XmlElement nameAdjustable = (XmlElement)cmToolNode.GetElementsByTagName(NameAdjustableNodeName).Item(0); //name_adjustable
                if (nameAdjustable != null)
                    Name_Adjustable = Convert.ToBoolean(nameAdjustable.InnerText);
                else
                    LogUtilities.NodeNotFoundMessage("ContourMatch", NameAdjustableNodeName);
            }

            // Only the first params element and the first roi inside it are used. Any further ones
            // are ignored.
            XmlElement param = (XmlElement)cmToolNode.GetElementsByTagName(ParamsNodeName).Item(0); //params

            // ROI
            XmlElement roi = (XmlElement)param.GetElementsByTagName(RoiNodeName).Item(0);
            if (InspVersion.CompareVersions(version, "2.0") >= 0)
            {
                // From 2.0 the roi element must contain an adjustable child. Without one, reading
                // InnerText on the null result throws.
                XmlElement roiAdjustableName = (XmlElement)roi.GetElementsByTagName(InputParamAdjustableNodeName).Item(0); //adjustable
                Roi_Adjustable = Convert.ToBoolean(roiAdjustableName.InnerText);
            }

            // From 2.1 the factory builds a ROI that uses center placement. For older versions it
            // does not.
            bool bUseRifCenterLocation = false;
            if (InspVersion.CompareVersions(version, "2.1") >= 0)
                bUseRifCenterLocation = true;

            ROI roi_param = SYMENIAToolFactory.CreateToolRoi(ToolType, bUseRifCenterLocation);
            if (roi_param == null)
                throw new SYMENIAToolException(LibSYMENIAStrings.LIBSVS_TOOL_ROI_READ_ERROR, ToolType);

            //ROI SHAPE
            int shape = int.Parse(((XmlElement)roi.GetElementsByTagName(ShapeRoiNodeName).Item(0)).InnerText);
            // The shape text is parsed for every version, so a roi without a shape child fails
            // even for 1.x. The value is applied only from 2.1.
            if (InspVersion.CompareVersions(version, "2.1") >= 0)
                roi_param.Type = shape;

            // x
            int x_r = int.Parse(((XmlElement)roi.GetElementsByTagName(XRoiNodeName).Item(0)).InnerText);
            // y
            int y_r = int.Parse(((XmlElement)roi.GetElementsByTagName(YRoiNodeName).Item(0)).InnerText);
            // width
            int w_r = int.Parse(((XmlElement)roi.GetElementsByTagName(WRoiNodeName).Item(0)).InnerText);
            // height
            int h_r = int.Parse(((XmlElement)roi.GetElementsByTagName(HRoiNodeName).Item(0)).InnerText);

            // Size is set before location. Alpha is read only from 2.0, so older trees leave the
            // alpha the factory gave the new ROI. The finished ROI replaces the old one through
            // ToolRoi.
            roi_param.RifSize = new Size(w_r, h_r);
            roi_param.RifLocation = new Point(x_r, y_r);
            if (InspVersion.CompareVersions(version, "2.0") >= 0)
            {
                //alpha
                double alpha = ByteStreamUtilities.DoubleParser(((XmlElement)roi.GetElementsByTagName(AlphaRoiNodeName).Item(0)).InnerText);
                roi_param.Alpha = alpha;
            }
            ToolRoi = roi_param;

            // Read parameters
            XmlNodeList paramList = param.GetElementsByTagName(InputParamNodeName);
            // Param dispatch uses the same ranges as GetParamsAsXmlNode. A version between 2.2 and
            // 3.0 returns false after the name and ROI have already been replaced.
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
            return false;
        }

        /// <summary>
        /// Walks every param and sets the field named by its name child. A name that matches
        /// nothing is logged with version "1.0" and skipped. A malformed number makes int.Parse
        /// throw, with earlier params already applied.
        /// </summary>
        private bool LoadXmlInputParams_10(XmlNodeList paramList)
        {
            //for each input
            foreach (XmlNode par in paramList)
            {
                // Both name and value children are required. If either is missing, the cast yields
                // null and InnerText throws.
                XmlElement element1 = (XmlElement)((XmlElement)par).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement element2 = (XmlElement)((XmlElement)par).GetElementsByTagName(InputParamValueNodeName).Item(0);

                string element1Name = element1.InnerText;
                string element2Name = element2.InnerText;

                if (element1Name.Equals(QualityMinNodeNameInnerText))
                {
                    QUAL_MIN = int.Parse(element2Name);
                }
                else if (element1Name.Equals(ReversedNodeNameInnerText))
                {
                    // reversed_logic is accepted here, although GetParamsAsXmlNode_10 writes no
                    // such param.
                    NotGate = Convert.ToBoolean(element2Name);
                }
                else if (element1Name.Equals(QualityMaxNodeNameInnerText))
                {
                    QUAL_MAX = int.Parse(element2Name);
                }
                else if (element1Name.Equals(ThresholdNodeNameInnerText))
                {
                    THRESHOLD = int.Parse(element2Name);
                }
                else if (element1Name.Equals(AutoThresholdNodeNameInnerText))
                {
                    AUTO_THRESHOLD = int.Parse(element2Name);
                }
                else if (element1Name.Equals(TipoOggettoNodeNameInnerText))
                {
                    TIPO_OGGETTO = int.Parse(element2Name);
                }
                else
                    LogUtilities.UnknownNodeFoundMessage("ContourMatch", "1.0", element1Name);
            }
            return true;
        }

        /// <summary>
        /// Like LoadXmlInputParams_10, plus an optional adjustable child per param and the
        /// shape_X/shape_Y top-left values. A param without an adjustable child still sets its
        /// value. The flag then keeps its current setting and the absence is logged.
        /// </summary>
        private bool LoadXmlInputParams_20(XmlNodeList paramList)
        {
            //for each input
            foreach (XmlNode par in paramList)
            {
                XmlElement element1 = (XmlElement)((XmlElement)par).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement element2 = (XmlElement)((XmlElement)par).GetElementsByTagName(InputParamValueNodeName).Item(0);
                // A missing adjustable child yields null here. The log name is the param name
                // followed by "adjustable", for example "quality_minadjustable".
                XmlElement element3 = (XmlElement)((XmlElement)par).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

                string element1Name = element1.InnerText;
                string element2Name = element2.InnerText;
                string element3Name = "";
                if (element3 != null)
                    element3Name = element3.InnerText;

                if (element1Name.Equals(QualityMinNodeNameInnerText))
                {
                    QUAL_MIN = int.Parse(element2Name);
                    if (element3 != null)
                        QualityMin_Adjustable = Convert.ToBoolean(element3Name);
                    else
                        LogUtilities.NodeNotFoundMessage("ContourMatch", element1Name + InputParamAdjustableNodeName);
                }
                else if (element1Name.Equals(ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(element2Name);
                    if (element3 != null)
                        NotGate_Adjustable = Convert.ToBoolean(element3Name);
                    else
                        LogUtilities.NodeNotFoundMessage("ContourMatch", element1Name + InputParamAdjustableNodeName);
                }
                else if (element1Name.Equals(QualityMaxNodeNameInnerText))
                {
                    QUAL_MAX = int.Parse(element2Name);
                    if (element3 != null)
                        QualityMax_Adjustable = Convert.ToBoolean(element3Name);
                    else
                        LogUtilities.NodeNotFoundMessage("ContourMatch", element1Name + InputParamAdjustableNodeName);
                }
                else if (element1Name.Equals(ThresholdNodeNameInnerText))
                {
                    THRESHOLD = int.Parse(element2Name);
                    if (element3 != null)
                        BinThreshold_Adjustable = Convert.ToBoolean(element3Name);
                    else
                        LogUtilities.NodeNotFoundMessage("ContourMatch", element1Name + InputParamAdjustableNodeName);
                }
                else if (element1Name.Equals(AutoThresholdNodeNameInnerText))
                {
                    AUTO_THRESHOLD = int.Parse(element2Name);
                    if (element3 != null)
                        AutoThreshold_Adjustable = Convert.ToBoolean(element3Name);
                    else
                        LogUtilities.NodeNotFoundMessage("ContourMatch", element1Name + InputParamAdjustableNodeName);
                }
                else if (element1Name.Equals(TipoOggettoNodeNameInnerText))
                {
                    TIPO_OGGETTO = int.Parse(element2Name);
                    if (element3 != null)
                        TipoOggetto_Adjustable = Convert.ToBoolean(element3Name);
                    else
                        LogUtilities.NodeNotFoundMessage("ContourMatch", element1Name + InputParamAdjustableNodeName);
                }
                else if (element1Name.Equals(ShapeXNodeNameInnertext))
                {
                    // Top-left values are parsed with DoubleParser, so fractions survive on this
                    // path. No adjustable flag is read for these two names.
                    TopLeftX = ByteStreamUtilities.DoubleParser(element2Name);
                }
                else if (element1Name.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(element2Name);
                }
                else
                    LogUtilities.UnknownNodeFoundMessage("ContourMatch", "2.0", element1Name);
            }
            return true;
        }

        /// <summary>
        /// Same as LoadXmlInputParams_20 plus input_name params, which rebuild the connected-input
        /// positions in document order.
        /// </summary>
        private bool LoadXmlInputParams_22(XmlNodeList paramList)
        {
            // Cleared once before the loop. A tree with no input_name params therefore leaves the
            // list empty, not unchanged.
            inputsPositions.Clear();
            //for each input
            foreach (XmlNode par in paramList)
            {
                XmlElement element1 = (XmlElement)((XmlElement)par).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement element2 = (XmlElement)((XmlElement)par).GetElementsByTagName(InputParamValueNodeName).Item(0);
                XmlElement element3 = (XmlElement)((XmlElement)par).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

                string element1Name = element1.InnerText;
                string element2Name = element2.InnerText;
                string element3Name = "";
                if (element3 != null)
                    element3Name = element3.InnerText;

                if (element1Name.Equals(QualityMinNodeNameInnerText))
                {
                    QUAL_MIN = int.Parse(element2Name);
                    if (element3 != null)
                        QualityMin_Adjustable = Convert.ToBoolean(element3Name);
                    else
                        LogUtilities.NodeNotFoundMessage("ContourMatch", element1Name + InputParamAdjustableNodeName);
                }
                else if (element1Name.Equals(ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(element2Name);
                    if (element3 != null)
                        NotGate_Adjustable = Convert.ToBoolean(element3Name);
                    else
                        LogUtilities.NodeNotFoundMessage("ContourMatch", element1Name + InputParamAdjustableNodeName);
                }
                else if (element1Name.Equals(QualityMaxNodeNameInnerText))
                {
                    QUAL_MAX = int.Parse(element2Name);
                    if (element3 != null)
                        QualityMax_Adjustable = Convert.ToBoolean(element3Name);
                    else
                        LogUtilities.NodeNotFoundMessage("ContourMatch", element1Name + InputParamAdjustableNodeName);
                }
                else if (element1Name.Equals(ThresholdNodeNameInnerText))
                {
                    THRESHOLD = int.Parse(element2Name);
                    if (element3 != null)
                        BinThreshold_Adjustable = Convert.ToBoolean(element3Name);
                    else
                        LogUtilities.NodeNotFoundMessage("ContourMatch", element1Name + InputParamAdjustableNodeName);
                }
                else if (element1Name.Equals(AutoThresholdNodeNameInnerText))
                {
                    AUTO_THRESHOLD = int.Parse(element2Name);
                    if (element3 != null)
                        AutoThreshold_Adjustable = Convert.ToBoolean(element3Name);
                    else
                        LogUtilities.NodeNotFoundMessage("ContourMatch", element1Name + InputParamAdjustableNodeName);
                }
                else if (element1Name.Equals(TipoOggettoNodeNameInnerText))
                {
                    TIPO_OGGETTO = int.Parse(element2Name);
                    if (element3 != null)
                        TipoOggetto_Adjustable = Convert.ToBoolean(element3Name);
                    else
                        LogUtilities.NodeNotFoundMessage("ContourMatch", element1Name + InputParamAdjustableNodeName);
                }
                else if (element1Name.Equals(ConnectedInputNodeNameInnerText))
                {
                    // Appends to inputsPositions, which is cleared before the loop, as in the
                    // stream readers.
                    inputsPositions.Add(int.Parse(element2Name));
                }
                else if (element1Name.Equals(ShapeXNodeNameInnertext))
                {
                    TopLeftX = ByteStreamUtilities.DoubleParser(element2Name);
                }
                else if (element1Name.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(element2Name);
                }
                else
                    LogUtilities.UnknownNodeFoundMessage("ContourMatch", "2.2", element1Name);
            }
            return true;
        }
        /// <summary>
        /// Same as LoadXmlInputParams_22, plus an adjustable flag on input_name and the get_results
        /// and included_params entries. Params may appear in any order, and each one's value is
        /// assigned as soon as its entry is read.
        /// </summary>
        private bool LoadXmlInputParams_30(XmlNodeList paramList)
        {
            inputsPositions.Clear();
            //for each input
            foreach (XmlNode par in paramList)
            {
                XmlElement element1 = (XmlElement)((XmlElement)par).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement element2 = (XmlElement)((XmlElement)par).GetElementsByTagName(InputParamValueNodeName).Item(0);
                XmlElement element3 = (XmlElement)((XmlElement)par).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

                string element1Name = element1.InnerText;
                string element2Name = element2.InnerText;
                string element3Name = "";
                if (element3 != null)
                    element3Name = element3.InnerText;

                if (element1Name.Equals(QualityMinNodeNameInnerText))
                {
                    QUAL_MIN = int.Parse(element2Name);
                    if (element3 != null)
                        QualityMin_Adjustable = Convert.ToBoolean(element3Name);
                    else
                        LogUtilities.NodeNotFoundMessage("ContourMatch", element1Name + InputParamAdjustableNodeName);
                }
                else if (element1Name.Equals(ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(element2Name);
                    if (element3 != null)
                        NotGate_Adjustable = Convert.ToBoolean(element3Name);
                    else
                        LogUtilities.NodeNotFoundMessage("ContourMatch", element1Name + InputParamAdjustableNodeName);
                }
                else if (element1Name.Equals(QualityMaxNodeNameInnerText))
                {
                    QUAL_MAX = int.Parse(element2Name);
                    if (element3 != null)
                        QualityMax_Adjustable = Convert.ToBoolean(element3Name);
                    else
                        LogUtilities.NodeNotFoundMessage("ContourMatch", element1Name + InputParamAdjustableNodeName);
                }
                else if (element1Name.Equals(ThresholdNodeNameInnerText))
                {
                    THRESHOLD = int.Parse(element2Name);
                    if (element3 != null)
                        BinThreshold_Adjustable = Convert.ToBoolean(element3Name);
                    else
                        LogUtilities.NodeNotFoundMessage("ContourMatch", element1Name + InputParamAdjustableNodeName);
                }
                else if (element1Name.Equals(AutoThresholdNodeNameInnerText))
                {
                    AUTO_THRESHOLD = int.Parse(element2Name);
                    if (element3 != null)
                        AutoThreshold_Adjustable = Convert.ToBoolean(element3Name);
                    else
                        LogUtilities.NodeNotFoundMessage("ContourMatch", element1Name + InputParamAdjustableNodeName);
                }
                else if (element1Name.Equals(TipoOggettoNodeNameInnerText))
                {
                    TIPO_OGGETTO = int.Parse(element2Name);
                    if (element3 != null)
                        TipoOggetto_Adjustable = Convert.ToBoolean(element3Name);
                    else
                        LogUtilities.NodeNotFoundMessage("ContourMatch", element1Name + InputParamAdjustableNodeName);
                }
                else if (element1Name.Equals(ConnectedInputNodeNameInnerText))
                {
                    // Appends to inputsPositions, cleared before the loop. Input_Adjustable takes
                    // the flag of the last input_name read.
                    inputsPositions.Add(int.Parse(element2Name));
                    if (element3 != null)
                        Input_Adjustable = Convert.ToBoolean(element3Name);
                    else
                        LogUtilities.NodeNotFoundMessage("ContourMatch", element1Name + InputParamAdjustableNodeName);
                }
                else if (element1Name.Equals(ShapeXNodeNameInnertext))
                {
                    TopLeftX = ByteStreamUtilities.DoubleParser(element2Name);
                }
                else if (element1Name.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(element2Name);
                }
                else if (element1Name.Equals(GetResultsNodeNameInnerText))
                {
                    // get_results is parsed with Convert.ToBoolean and takes its own adjustable
                    // flag.
                    GetResults = Convert.ToBoolean(element2Name);
                    if (element3 != null)
                        GetResult_Adjustable = Convert.ToBoolean(element3Name);
                    else
                        LogUtilities.NodeNotFoundMessage("ContourMatch", element1Name + InputParamAdjustableNodeName);
                }
                else if (element1Name.Equals(IncludedParamsNodeNameInnerText))
                {
                    // Convert.ToUInt16 accepts 0–65535. "65536" or a negative number throws
                    // OverflowException, and text that is not a number throws FormatException. The
                    // mask is applied at once through SetParamsListFromBitMask.
                    ushort includedParams = Convert.ToUInt16(element2Name);
                    SetParamsListFromBitMask(includedParams);

                    if (element3 != null)
                        IncludedParams_Adjustable = Convert.ToBoolean(element3Name);
                    else
                        LogUtilities.NodeNotFoundMessage("ContourMatch", element1Name + InputParamAdjustableNodeName);
                }
                else
                    LogUtilities.UnknownNodeFoundMessage("ContourMatch", "3.0", element1Name);
            }
            return true;
        }

        #endregion

        #region Statistics
        /// <summary>
        /// Calcola le statistiche relative all'utilizzo del tool da parte della Stazione di Visione.
        /// </summary>
        /// <param name="culture">Codice della localizzazione corrente.</param>
        public string[] Statistics(CultureInfo culture)
        {
            // Returns five lines: name, execution time, passes, fails and total. Pass and fail
            // percentages are shares of PartCounter, and a zero counter leaves both at 0 instead
            // of dividing by zero.
            ResourceManager rm = new ResourceManager("InspmanagerDLL.Labels.DS.SYMENIAInspection.culture", Assembly.GetAssembly(GetType()));
            string[] results = new string[5];

            double execTime;
            execTime = ExecutionTime;

            double perMinOK = 0;
            double perMinNG = 0;

            // For example, 200 parts with 150 passes and 50 fails give 75% and 25%.
            // Convert.ToInt32 rounds halves to even, so 62.5 shows as 62.
            if (PartCounter != 0)
            {
                perMinOK = Convert.ToDouble(PartPassCounter) / Convert.ToDouble(PartCounter) * 100;
                perMinNG = Convert.ToDouble(PartFailCounter) / Convert.ToDouble(PartCounter) * 100;
            }

            results[0] = ToolName;

            // Two decimals in the current culture, so 3.14159 shows as "3.14 ms", or with a comma
            // where that culture uses one.
            results[1] = String.Format("{0:0.00}", execTime) + " ms";
            results[2] = PartPassCounter + " " + rm.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(perMinOK) + "% )";
            results[3] = PartFailCounter + " " + rm.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(perMinNG) + "% )";
            results[4] = PartCounter + " " + rm.GetString("inspParams_partUnits", culture);

            return results;
        }
        #endregion

        #region ConvertVersion
        /// <summary>
        /// Converte il tool nel formato relativo alla nuova versione XML passata come parametro.
        /// </summary>
        public bool ConvertVersion(string newVersion)
        {
            // At or below 1.2, a fresh ROI without center placement replaces the current one. Size
            // and center location are copied and alpha is reset to 0, since the 1.x layouts cannot
            // hold an angle. A null ROI from the factory returns false and leaves the tool
            // unchanged.
            if (InspVersion.CompareVersions(newVersion, "1.2") <= 0)
            {
                //Creo una nuova roi di tipo nuovo
                ROI roi = SYMENIAToolFactory.CreateToolRoi(ToolType, false);
                if (roi == null)
                    return false;

                roi.Alpha = 0;
                roi.RifSize = this.ToolRoi.RifSize;
                roi.RifCenterLocation = this.ToolRoi.RifCenterLocation;
                this.ToolRoi = roi;
                return true;
            }
            else if (InspVersion.CompareVersions(newVersion, "2.1") >= 0)
            {
                // From 2.1, a center-placement ROI is built, and alpha, size and center location
                // carry over.
                ROI roi = SYMENIAToolFactory.CreateToolRoi(ToolType, true);
                if (roi == null)
                    return false;

                roi.Alpha = this.ToolRoi.Alpha;
                roi.RifSize = this.ToolRoi.RifSize;
                roi.RifCenterLocation = this.ToolRoi.RifCenterLocation;
                this.ToolRoi = roi;
                return true;
            }
            // Versions above 1.2 and below 2.1, such as 2.0, fall through here, leaving the ROI as
            // it was.
            return false;
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Ritorna una bitmask di 16 bit dalla collezione Params
        /// </summary>
        protected ushort GetBitMaskFromParamsList()
        {
            // Starts with all 16 bits set, so bits that no ParamsList entry touches stay 1. As the
            // inline note says, true entries set their bit and false entries clear it. If all nine
            // are visible the result is 65535, and if all nine are hidden it is 65535 − 511 =
            // 65024.
            ushort bitmask = 65535;

            foreach (KeyValuePair<string, bool> item in ParamsList)
            {
                // inverse OR mask (logic AND):
                // if (bool value == True)  then bitmask bit is set
                // if (bool value == False) then bitmask bit is NOT set
                if (item.Value == true)
                    ByteStreamUtilities.MaskSet(ref bitmask, BitParamsTable[item.Key]);
                else
                    ByteStreamUtilities.MaskUnSet(ref bitmask, BitParamsTable[item.Key]);
            }
            return bitmask;
        }

        /// <summary>
        /// Setta una collezione Params dalla bitmask passata come parametro
        /// </summary>
        /// <param name="mask"></param>
        protected void SetParamsListFromBitMask(ushort mask)
        {
            // Visits only the nine keys of BitParamsTable and sets each ParamsList entry to the
            // test of its bit. Mask 65535 makes all nine true and mask 0 makes all nine false.
            // Bits 9 to 15 have no effect.
            foreach (String param in BitParamsTable.Keys)
            {
                ParamsList[param] = ByteStreamUtilities.MaskTest(mask, BitParamsTable[param]);
            }
        }
        #endregion

        #region SYMENIAInspectionElement Members
        /// <summary>
        /// Explicit interface member exposing the same ParamsList that the mask methods read and
        /// write, so callers through the interface see the visibility map loaded from stream or
        /// XML.
        /// </summary>
        Dictionary<string, bool> SYMENIAInspectionElement.ParamsList { get { return ParamsList; } }
        #endregion
    }
}
