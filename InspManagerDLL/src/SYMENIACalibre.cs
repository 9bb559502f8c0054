/*
 * Reads and writes the settings and results of a calibre tool (a VisionToolLibrary5.Calibre
 * subclass) as versioned binary records and as XML, and formats them into display strings. Each
 * public entry point picks a version-specific helper with InspVersion.CompareVersions. The writers
 * and readers for one version must agree byte for byte or element for element. A binary parameter
 * record is a 4-byte length, a type byte, the name, a count byte and the version body; the writer
 * patches the length once the body is written, and the reader checks it. After every load,
 * DIST_MIN and DIST_MAX are capped to the ROI extent along DIRECTION. ParamsList is converted to
 * and from a 16-bit mask through BitParamsTable.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Xml;
using VisionToolLibrary5;
using VisionToolLibrary5.Utils;
using WPFResourceLibrary.Shared;
using SYMENIAToolFactory = InspManagerDLL.SVSToolFactory;
using SYMENIAInspectionElement = InspManagerDLL.SVSInspectionElement;
using SYMENIAToolType = WPFResourceLibrary.Shared.ToolType;

namespace InspManagerDLL
{
	/// <summary>Misura: classe con gestione stream (lettura / scrittura) + Run + Configurazione </summary>
	public class SYMENIACalibre : VisionToolLibrary5.Calibre, SYMENIAInspectionElement
    {
        #region XML Configuration
        /// <summary>
        /// Element names used by the XML writers and looked up by SetParamsFromXmlNode. The name,
        /// type and params elements sit directly under the tool element. The x, y, width, height,
        /// alpha and shape elements sit under the roi element.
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
        /// Child of the tool element, written and read only for version 3.0 and later; it holds
        /// Name_Adjustable as True/False text.
        /// </summary>
        private const string NameAdjustableNodeName = "name_adjustable";
        /// <summary>
        /// Each tool parameter is a param element. Its name child holds one of the keys below and
        /// its value child holds the text value. The loaders for 2.0 and later also look for an
        /// optional adjustable child that carries the matching flag.
        /// </summary>
        private const string InputParamNodeName = "param";
        private const string InputParamNameNodeName = "name";
        private const string InputParamValueNodeName = "value";
        private const string InputParamAdjustableNodeName = "adjustable";
        /// <summary>
        /// Keys are matched with ordinal string Equals by the LoadXmlInputParams_* loops. A name
        /// that matches no key is reported through LogUtilities.UnknownNodeFoundMessage, and the
        /// loop moves on to the next param.
        /// </summary>
        private const string EdgeVariationNodeNameInnerText = "edge_variation";
        private const string ThresholdAssNodeNameInnerText = "threshold_ass";
        private const string ThresholdSearchNodeNameInnerText = "threshold_search";
        private const string ThresholdBarNodeNameInnerText = "threshold_bar";
        private const string DistMinNodeNameInnerText = "dist_min";
        private const string DistMaxNodeNameInnerText = "dist_max";
        private const string TolleranceNodeNameInnerText = "tollerance";
        private const string TipoCalibroNodeNameInnerText = "tipo_calibro";
        private const string ReversedNodeNameInnerText = "reversed_logic";
        private const string UseDirectionNodeNameInnerText = "use_direction";
        /// <summary>
        /// Key used once per connected input. The 2.2 and 3.0 writers emit one param with this key
        /// for each input found in allowedInputs, and each one read appends its value to
        /// inputsPositions.
        /// </summary>
        private const string ConnectedInputNodeNameInnerText = "input_name";
        private const string ShapeXNodeNameInnertext = "shape_X";
        private const string ShapeYNodeNameInnerText = "shape_Y";
        /// <summary>
        /// Keys for the 3.0 GetResults flag and for the ParamsList mask. The mask is stored as the
        /// decimal text of the UInt16 from GetBitMaskFromParamsList.
        /// </summary>
        private const string GetResultsNodeNameInnerText = "get_results";
        private const string IncludedParamsNodeNameInnerText = "included_params";
        #endregion

        // Dimensione record con sequenze parametri in ingresso

        #region Private Members
        private int TOOLDIM = 347;
        private const int TOOLENOFFSET = 0;
        /// <summary>
        /// Bytes left out of the stored record length. Both GetParamsAsStream and
        /// SetParamsFromStream set it to 4 for the exact versions 1.0 and 1.2 and to 0 otherwise,
        /// so writer and reader apply the same adjustment.
        /// </summary>
        private int TOOLENDIM;
        /// <summary>
        /// Holds the value returned by GetToolInputParamsNumber, which is written as the count byte
        /// after the tool name; that method resets it to 13 on each call.
        /// </summary>
        private int TOOLINPUTPARAMSNUMBER = 13;
        private const int TOOLNAMEDIM = 256;

        /// <summary>
        /// Maps each ParamsList key to the single bit it occupies in the 16-bit included-params
        /// mask. It is filled once in the constructor and read by GetBitMaskFromParamsList and
        /// SetParamsListFromBitMask.
        /// </summary>
        protected Dictionary<string, UInt16> BitParamsTable;
        #endregion

        #region Constructor
        /// <summary>
        /// Sets the tool type and builds BitParamsTable. The ten keys receive the ten lowest bits,
        /// 0x0001 through 0x0200, one bit each, so mask bits 0x0400 and above are never tied to any
        /// key.
        /// </summary>
        public SYMENIACalibre() : base()
        {
            // Sets the inherited tool type field to the calibre value. The binary writers
            // separately hard-code TOOL_CALIBRE as the record's type byte.
            toolType = SYMENIAToolType.TOOL_CALIBRE;
            // Key names must match the keys used in ParamsList. GetBitMaskFromParamsList indexes
            // this table with every ParamsList key, and an absent key makes the Dictionary indexer
            // throw KeyNotFoundException.
            BitParamsTable = new Dictionary<string, UInt16>();
            BitParamsTable.Add("toolName",      0x0001);
            BitParamsTable.Add("logicResult",   0x0002);
            BitParamsTable.Add("ROI_X",         0x0004);
            BitParamsTable.Add("ROI_Y",         0x0008);
            BitParamsTable.Add("ROI_alpha",     0x0010);
            BitParamsTable.Add("scalar",        0x0020);
            BitParamsTable.Add("varType",       0x0040);
            BitParamsTable.Add("pointsNum",     0x0080);
            BitParamsTable.Add("resX",          0x0100);
            BitParamsTable.Add("resY",          0x0200);
        }
        #endregion

        #region Stream Utilities

        /// <summary>
        /// Returns the record size expected for a version and stores it in TOOLDIM. The size is the
        /// byte length of ToolName (ASCII up to 2.0, UTF-8 from 2.1) plus fixed field sizes.
        /// GetParamsAsStream writes this only as a provisional length and overwrites it with the
        /// measured size, so the stream never keeps this sum. For example, name "Cal1" gives 96 for
        /// 1.2 and 123 for 2.1.
        /// </summary>
        public int GetToolDim(string version)
        {
            // Up to 1.2, each 5 is a type tag plus an Int32 and each 9 is a type tag plus a
            // double. This matches WriteToolInputParams_10: four ROI ints, the angle, then eight
            // parameters. With name "Cal1": 10 + 4 + 1 + 81 = 96.
            if (InspVersion.CompareVersions(version, InspVersion.VERSION_1_2) <= 0)
            {
                TOOLDIM =
                    10 +
                    System.Text.Encoding.ASCII.GetBytes(ToolName).Length + 1 +
                    5 + 5 + 5 + 5 + 9 + 5 + 5 + 5 + 5 + 9 + 9 + 9 + 5;
            }
            else if (InspVersion.CompareVersions(version, InspVersion.VERSION_2_0) == 0)
            {
                // Version 2.0 puts one adjustable byte before each parameter, giving 6 and 10
                // instead of 5 and 9, plus one byte for Roi_Adjustable before the ROI block.
                TOOLDIM =
                    10 +
                    System.Text.Encoding.ASCII.GetBytes(ToolName).Length + 1 +
                    1 + // Roi adjustable
                    5 + 5 + 5 + 5 + 9 + // Roi
                    6 + 6 + 6 + 6 + 10 + 10 + 10 + 6;
            }
            else if (InspVersion.CompareVersions(version, InspVersion.VERSION_2_1) == 0)
            {
                // From 2.1 the name is counted in UTF-8, so a name with one accented letter such
                // as "è" counts 2 bytes, where ASCII.GetBytes gave 1. The extra 5 in the ROI block
                // is the tagged roi type. 2 + 3 are the five UseDirection/NotGate bytes. The
                // trailing 4 + 4 are the untagged shape X and Y. With name "Cal1": 10 + 4 + 1 + 1
                // + 34 + 5 + 68 = 123.
                TOOLDIM =
                    10 +
                    System.Text.Encoding.UTF8.GetBytes(ToolName).Length + 1 +
                    1 + // Roi adjustable
                    5 + 5 + 5 + 5 + 9 + 5 + // Roi
                    2 + 3 + // not gate e usedirection
                    6 + 6 + 6 + 6 + 10 + 10 + 10 + 6 + 4 + 4;
            }
            else if (InspVersion.CompareVersions(version, InspVersion.VERSION_2_2) == 0)
            {
                // Version 2.2 adds one count byte and one byte per entry of inputs to the 2.1
                // size. For example, "Cal1" with 3 inputs gives 123 + 1 + 3 = 127.
                TOOLDIM =
                    10 +
                    System.Text.Encoding.UTF8.GetBytes(ToolName).Length + 1 +
                    1 + // Roi adjustable
                    5 + 5 + 5 + 5 + 9 + 5 + // Roi
                    2 + 3 + // not gate e usedirection
                    6 + 6 + 6 + 6 + 10 + 10 + 10 + 6 + 4 + 4 + // usetype e inputs places
                    1 + inputs.Count;       // inputnumber
            }
            else if (InspVersion.CompareVersions(version, InspVersion.VERSION_3_0) >= 0)
            {
                // Sizes for 3.0 and every later version, matching the BSWrite layout. For example,
                // name "Cal1" with 2 inputs gives 15 + 4 + 34 + 6 + 82 + 4 + 9 = 154.
                TOOLDIM =
                10 +
                System.Text.Encoding.UTF8.GetBytes(ToolName).Length + 1 +
                2 + 2 +        // NameAdjustable + gli _adjustable
                5 + 5 + 5 + 5 + 9 + 5 + // Roi
                2 + 4 + // not gate e usedirection
                    7 + 7 + 7 + 7 + 11 + 11 + 11 + 7 + 5 + 5 + 4      //  inputs places
                    + 2 * inputs.Count      // inputids and inputnames
                    + 4 + 5;       // toolResults + included params
            }
            else
            {
                // A version matching no branch, such as one strictly between 1.2 and 2.0 other
                // than 2.0 itself, yields 0.
                TOOLDIM = 0;
            }

            return TOOLDIM;
        }

        /// <summary>
        /// Returns 13 whatever the version; the argument is not consulted.
        /// </summary>
        private int GetToolInputParamsNumber(string version)
        {
            // The field is reset on every call, so its initial value of 13 has no effect on the
            // result.
            TOOLINPUTPARAMSNUMBER = 13;

            return TOOLINPUTPARAMSNUMBER;
        }

        /// <summary> Riempimento Stream di ingresso </summary>
        /// <param name="stream"> Stream di ingresso </param>
        /// <param name="offset"> Indice di inizio </param>
        /// <param name="version"> Versione del file inspection </param>
        /// <returns> Booleano termine procedura </returns>
        public bool GetParamsAsStream(
                    ref Byte[] stream,
                    ref int offset,
                    string version)
        {
            // Every failure in this method throws SYMENIAToolException with an empty message. The
            // one exception to this is a version with no body writer, which returns false after
            // the header has already been written into the buffer.
            if (stream == null)
                throw new SYMENIAToolException("", ToolType);
            // iniOff marks where the 4-byte length field starts, so that the field can be patched
            // after the body is written.
            int iniOff = offset;

            // Writes GetToolDim(version) as a provisional length; only the field's position
            // matters here. The call also updates TOOLDIM as a side effect.
            if (!ByteStreamUtilities.WriteUInt32LI(
                Convert.ToUInt32(GetToolDim(version)),
                ref stream,
                ref offset))
                throw new SYMENIAToolException("", ToolType);

            // Type byte that SetParamsFromStream and SetResultFromStream compare against
            // TOOL_CALIBRE before reading anything else.
            stream[offset++] = Convert.ToByte((int)SYMENIAToolType.TOOL_CALIBRE);

            // The name is written from _toolName, with version passed through, so WriteString
            // decides how the name is encoded for that version.
            if (!ByteStreamUtilities.WriteString(_toolName,
                ref stream,
                ref offset,
                version))
                throw new SYMENIAToolException("", ToolType);

            // Numero di parametri in input
            Byte nParams = Convert.ToByte(GetToolInputParamsNumber(version));

            // Single count byte, always 13 for every version. SetParamsFromStream skips it with
            // ++offset right after the name, without checking it.
            stream[offset++] = nParams;

            bool retVal = false;

            // Body dispatch. Versions up to 1.2 share one layout. 2.0, 2.1 and 2.2 each need an
            // exact match. 3.0 or later uses the BSWrite layout. Any other version leaves retVal
            // false.
            if (InspVersion.CompareVersions(version, InspVersion.VERSION_1_2) <= 0)
                retVal = WriteToolInputParams_10(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, InspVersion.VERSION_2_0) == 0)
                retVal = WriteToolInputParams_20(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, InspVersion.VERSION_2_1) == 0)
                retVal = WriteToolInputParams_21(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, InspVersion.VERSION_2_2) == 0)
                retVal = WriteToolInputParams_22(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, InspVersion.VERSION_3_0) >= 0)
                retVal = WriteToolInputParams_30(ref stream, ref offset);

            // An unsupported version returns false before the length is patched, so the
            // provisional GetToolDim value (0 for such a version) stays in the buffer.
            if (!retVal)
                return false;

            // Only the exact version strings 1.0 and 1.2 subtract 4 from the stored length.
            // Another version at or below 1.2 still gets the 1.0 body but subtracts nothing.
            if (version.Equals(InspVersion.VERSION_1_0) ||
                version.Equals(InspVersion.VERSION_1_2))
                TOOLENDIM = 4;
            else
                TOOLENDIM = 0;

            // length runs from the start of the length field to the end of the body. For example,
            // iniOff 100 and a final offset of 180 store 80 for version 2.0, or 76 for version
            // 1.2.
            int length = offset - iniOff - TOOLENDIM;

            // A copy of iniOff is passed, so patching the length leaves offset at the end of the
            // record, ready for the caller's next write.
            int ind1 = iniOff;

            // The real length overwrites the provisional one in place; the record's total size is
            // unchanged.
            if (!ByteStreamUtilities.WriteInt32LI(length,
                ref stream, ref ind1))
                throw new SYMENIAToolException("", ToolType);

            return true;
        }

        /// <summary> Scrittura struttura parametri prima versione </summary>
        /// <param name="stream"> Stream { </param>
        /// <param name="offset"> Index </param>
        /// <returns> Esito </returns>
        private Boolean WriteToolInputParams_10(
                    ref Byte[] stream,
                    ref int offset)
        {
            // Version 1.x body. Every value is a type byte from ParamsTable followed by the value,
            // and there are no adjustable flags. The ROI is stored as the top-left RifLocation and
            // RifSize. The direction becomes an angle in radians: 0 for LEFT_RIGHT and PI/2 for
            // TOP_BOTTOM.
            int tlx, tly, w, h;
            // a stays 0.0 for LEFT_RIGHT and for any DIRECTION value that neither case matches.
            Double a = 0.0;

            Point ptTlc = _toolRoi.RifLocation;
            tlx = ptTlc.X;
            tly = ptTlc.Y;
            Size ptSize = _toolRoi.RifSize;
            w = ptSize.Width;
            h = ptSize.Height;

            // For TOP_BOTTOM the stored width and height are swapped and the angle is PI/2.
            // ReadToolInputParams_10 swaps them back when the angle rounds to 90 degrees. For
            // example, RifSize 40x200 is stored as w 200, h 40 and reloads as 40x200.
            switch (DIRECTION)
            {
                case (int)DIR_PARAM.LEFT_RIGHT:
                    a = 0;
                    break;

                case (int)DIR_PARAM.TOP_BOTTOM:
                    a = Math.PI / 2.0;
                    // Location and size are read again here and give the same values as before the
                    // switch. Only the swap of w and h and the angle differ from LEFT_RIGHT.
                    ptTlc = _toolRoi.RifLocation;
                    tlx = ptTlc.X;
                    tly = ptTlc.Y;
                    ptSize = _toolRoi.RifSize;
                    h = ptSize.Width;
                    w = ptSize.Height;
                    break;
            }

            // Parametri ROI
            // tlx
            stream[offset++] =  ParamsTable.GetByte("INT");
            // Each write call advances offset past the value. The tag byte before it is written by
            // hand with offset++, and the readers later skip that tag with ++offset without
            // checking it.
            if (!ByteStreamUtilities.WriteInt32LI(
                tlx, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // tly
            stream[offset++] =  ParamsTable.GetByte("INT"); ;
            if (!ByteStreamUtilities.WriteInt32LI(
                tly, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // w
            stream[offset++] =  ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(
                w, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // h
            stream[offset++] =  ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(
                h, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // alpha
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(
                a, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // Parametri
            // EDGE_VARIATION
            stream[offset++] = ParamsTable.GetByte("INT");
            // The eight parameters follow the ROI in a fixed order: EDGE_VARIATION, THRESHOLD_ASS,
            // THRESHOLD_SEARCH, THRESHOLD_BAR, DIST_MIN, DIST_MAX, TOLLERANCE, TIPO_CALIBRO. Every
            // binary reader expects this same order.
            if (!ByteStreamUtilities.WriteInt32LI(
                EDGE_VARIATION, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // THRESHOLD_ASS
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(
                THRESHOLD_ASS, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // THRESHOLD_SEARCH
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(
                THRESHOLD_SEARCH, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // THRESHOLD_BAR
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(
                THRESHOLD_BAR, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // DIST_MIN
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            // Distances and tolerance are written as tagged doubles (9 bytes each); the other
            // parameters are tagged Int32 values (5 bytes each).
            if (!ByteStreamUtilities.WriteDoubleLI(
                DIST_MIN, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // DIST_MAX
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(
                DIST_MAX, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // TOLLERANCE
            stream[offset++] = ParamsTable.GetByte("DOUBLE"); ;
            if (!ByteStreamUtilities.WriteDoubleLI(
                TOLLERANCE, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // TIPO_CALIBRO
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(
                TIPO_CALIBRO, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            return true;
        }

        /// <summary>
        /// Version 2.0 body. It is the same as 1.x, but a raw adjustable byte (Convert.ToByte of a
        /// bool, so 0 or 1, with no type tag) comes before the ROI block and before each
        /// parameter's tag.
        /// </summary>
        private Boolean WriteToolInputParams_20(
            ref Byte[] stream,
            ref int offset)
        {
            int tlx, tly, w, h;
            Double a = 0.0;

            // Geometry follows the 1.x rule: the top-left corner and size are stored, and
            // TOP_BOTTOM stores width and height swapped with an angle of PI/2.
            Point ptTlc = _toolRoi.RifLocation;
            tlx = ptTlc.X;
            tly = ptTlc.Y;
            Size ptSize = _toolRoi.RifSize;
            w = ptSize.Width;
            h = ptSize.Height;

            switch (DIRECTION)
            {
                case (int)DIR_PARAM.LEFT_RIGHT:
                    a = 0;
                    break;

                case (int)DIR_PARAM.TOP_BOTTOM:
                    a = Math.PI / 2.0;
                    ptTlc = _toolRoi.RifLocation;
                    tlx = ptTlc.X;
                    tly = ptTlc.Y;
                    ptSize = _toolRoi.RifSize;
                    h = ptSize.Width;
                    w = ptSize.Height;
                    break;
            }

            // Parametri ROI
            // Roi_Adjustable
            stream[offset++] = Convert.ToByte(Roi_Adjustable);
            // tlx
            stream[offset++] = ParamsTable.GetByte("INT");
            // From here on, each value keeps the tag-plus-value form of 1.x.
            // ReadToolInputParams_20 reads Roi_Adjustable first, then skips one tag before each
            // ROI value.
            if (!ByteStreamUtilities.WriteInt32LI(tlx, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // tly
            stream[offset++] = ParamsTable.GetByte("INT"); ;
            if (!ByteStreamUtilities.WriteInt32LI(tly, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // w
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(w, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // h
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(h, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // alpha
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(a, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // Parametri
            // EdgeVariation_Adjustable
            stream[offset++] = Convert.ToByte(EdgeVariation_Adjustable);
            // EDGE_VARIATION
            stream[offset++] = ParamsTable.GetByte("INT");
            // For each parameter the order is adjustable byte, type tag, value. The reader
            // consumes the adjustable byte with offset++ and then skips the tag.
            if (!ByteStreamUtilities.WriteInt32LI(
                EDGE_VARIATION, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // ThresholdAss_Adjustable
            stream[offset++] = Convert.ToByte(ThresholdAss_Adjustable);
            // THRESHOLD_ASS
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(
                THRESHOLD_ASS, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // ThresholdSearch_Adjustable
            stream[offset++] = Convert.ToByte(ThresholdSearch_Adjustable);
            // THRESHOLD_SEARCH
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(
                THRESHOLD_SEARCH, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // ThresholdBar_Adjustable
            stream[offset++] = Convert.ToByte(ThresholdBar_Adjustable);
            // THRESHOLD_BAR
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_BAR, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // DistMin_Adjustable
            stream[offset++] = Convert.ToByte(DistMin_Adjustable);
            // DIST_MIN
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            // DIST_MIN and DIST_MAX are written unclamped. The readers cap them to the ROI extent
            // only when loading.
            if (!ByteStreamUtilities.WriteDoubleLI(
                DIST_MIN, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // DistMax_Adjustable
            stream[offset++] = Convert.ToByte(DistMax_Adjustable);
            // DIST_MAX
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(
                DIST_MAX, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // Tollerance_Adjustable
            stream[offset++] = Convert.ToByte(Tollerance_Adjustable);
            // TOLLERANCE
            stream[offset++] = ParamsTable.GetByte("DOUBLE"); ;
            if (!ByteStreamUtilities.WriteDoubleLI(
                TOLLERANCE, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // TipoCalibro_Adjustable
            stream[offset++] = Convert.ToByte(TipoCalibro_Adjustable);
            // TIPO_CALIBRO
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(
                TIPO_CALIBRO, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            return true;
        }
        
        /// <summary>
        /// Version 2.1 body. It adds the ROI shape type, the UseDirection and NotGate bytes, and
        /// the untagged TopLeftX/TopLeftY shape coordinates after TIPO_CALIBRO. The geometry
        /// depends on UseDirection: in direction mode the top-left corner and a direction angle are
        /// stored, otherwise the ROI centre and its own Alpha.
        /// </summary>
        private Boolean WriteToolInputParams_21(
            ref Byte[] stream,
            ref int offset)
        {
            // Position, size and angle start at zero and keep those values if no branch below
            // assigns them.
            int tlx = 0;
            int tly = 0;
            int w = 0;
            int h = 0;
            Double a = 0.0;

            // When UseDirection is true and DIRECTION is neither LEFT_RIGHT nor TOP_BOTTOM, no
            // case assigns, so zeros are written for position, size and angle.
            switch (UseDirection)
            {
                case true:
                    switch (DIRECTION)
                    {
                        case (int)DIR_PARAM.LEFT_RIGHT:
                            tlx = _toolRoi.RifLocation.X;
                            tly = _toolRoi.RifLocation.Y;
                            w = _toolRoi.RifSize.Width;
                            h = _toolRoi.RifSize.Height;
                            a = 0;
                            break;

                        case (int)DIR_PARAM.TOP_BOTTOM:
                            tlx = _toolRoi.RifLocation.X;
                            tly = _toolRoi.RifLocation.Y;
                            h = _toolRoi.RifSize.Width;
                            w = _toolRoi.RifSize.Height;
                            a = Math.PI / 2.0;
                            break;
                    }
                    break;
                // In rotated mode, tlx and tly hold RifCenterLocation rather than RifLocation. The
                // 2.1 and later readers put them back through RifCenterLocation when UseDirection
                // is false.
                case false:
                    tlx = _toolRoi.RifCenterLocation.X;
                    tly = _toolRoi.RifCenterLocation.Y;
                    w = _toolRoi.RifSize.Width;
                    h = _toolRoi.RifSize.Height;
                    a = _toolRoi.Alpha;
                    break;
            }

            // Parametri ROI
            // Roi_Adjustable
            stream[offset++] = Convert.ToByte(Roi_Adjustable);
            // tlx
            stream[offset++] = ParamsTable.GetByte("INT");
            // The ROI block keeps the 2.0 form: Roi_Adjustable, then tag plus value for x, y,
            // width, height and the angle.
            if (!ByteStreamUtilities.WriteInt32LI(tlx, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // tly
            stream[offset++] = ParamsTable.GetByte("INT"); ;
            if (!ByteStreamUtilities.WriteInt32LI(tly, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // w
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(w, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // h
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(h, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // alpha
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(a, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // roitype
            stream[offset++] = ParamsTable.GetByte("INT");
            // The ROI shape type is written as a tagged Int32 right after the angle, making the
            // ROI block six values long from this version on.
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // not gate
            stream[offset++] = ParamsTable.GetByte("UCHAR");
            // The five bytes here are written in this order: UCHAR tag, UseDirection,
            // NotGate_Adjustable, UCHAR tag, NotGate. The 2.1 and later readers consume the tag
            // and UseDirection first. They read nothing else from the stream until
            // NotGate_Adjustable, the tag and NotGate, so these five bytes must stay contiguous
            // and in this order.
            stream[offset++] = Convert.ToByte(UseDirection);
            stream[offset++] = Convert.ToByte(NotGate_Adjustable);
            stream[offset++] = ParamsTable.GetByte("UCHAR");
            stream[offset++] = Convert.ToByte(NotGate);

            // Parametri
            // EdgeVariation_Adjustable
            stream[offset++] = Convert.ToByte(EdgeVariation_Adjustable);
            // EDGE_VARIATION
            stream[offset++] = ParamsTable.GetByte("INT");
            // The parameter sequence and its adjustable bytes are the same as in 2.0.
            if (!ByteStreamUtilities.WriteInt32LI(EDGE_VARIATION, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // ThresholdAss_Adjustable
            stream[offset++] = Convert.ToByte(ThresholdAss_Adjustable);
            // THRESHOLD_ASS
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_ASS, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // ThresholdSearch_Adjustable
            stream[offset++] = Convert.ToByte(ThresholdSearch_Adjustable);
            // THRESHOLD_SEARCH
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_SEARCH, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // ThresholdBar_Adjustable
            stream[offset++] = Convert.ToByte(ThresholdBar_Adjustable);
            // THRESHOLD_BAR
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_BAR, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // DistMin_Adjustable
            stream[offset++] = Convert.ToByte(DistMin_Adjustable);
            // DIST_MIN
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            // Distances are still stored as tagged doubles, exactly as in earlier versions.
            if (!ByteStreamUtilities.WriteDoubleLI(DIST_MIN, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // DistMax_Adjustable
            stream[offset++] = Convert.ToByte(DistMax_Adjustable);
            // DIST_MAX
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(DIST_MAX, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // Tollerance_Adjustable
            stream[offset++] = Convert.ToByte(Tollerance_Adjustable);
            // TOLLERANCE
            stream[offset++] = ParamsTable.GetByte("DOUBLE"); ;
            if (!ByteStreamUtilities.WriteDoubleLI(TOLLERANCE, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // TipoCalibro_Adjustable
            stream[offset++] = Convert.ToByte(TipoCalibro_Adjustable);
            // TIPO_CALIBRO
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(TIPO_CALIBRO, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // tlx shape
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftX, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // tly shape
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftY, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            return true;
        }

        /// <summary>
        /// Version 2.2 body. It is identical to 2.1 through TIPO_CALIBRO, then adds a count byte
        /// and one index byte per connected input, then the untagged shape coordinates.
        /// </summary>
        private Boolean WriteToolInputParams_22(
            ref Byte[] stream,
            ref int offset)
        {
            int tlx = 0;
            int tly = 0;
            int w = 0;
            int h = 0;
            Double a = 0.0;

            // The geometry rule is the same as in WriteToolInputParams_21.
            switch (UseDirection)
            {
                case true:
                    switch (DIRECTION)
                    {
                        case (int)DIR_PARAM.LEFT_RIGHT:
                            tlx = _toolRoi.RifLocation.X;
                            tly = _toolRoi.RifLocation.Y;
                            w = _toolRoi.RifSize.Width;
                            h = _toolRoi.RifSize.Height;
                            a = 0;
                            break;

                        case (int)DIR_PARAM.TOP_BOTTOM:
                            tlx = _toolRoi.RifLocation.X;
                            tly = _toolRoi.RifLocation.Y;
                            h = _toolRoi.RifSize.Width;
                            w = _toolRoi.RifSize.Height;
                            a = Math.PI / 2.0;
                            break;
                    }
                    break;
                case false:
                    tlx = _toolRoi.RifCenterLocation.X;
                    tly = _toolRoi.RifCenterLocation.Y;
                    w = _toolRoi.RifSize.Width;
                    h = _toolRoi.RifSize.Height;
                    a = _toolRoi.Alpha;
                    break;
            }

            // Parametri ROI
            // Roi_Adjustable
            stream[offset++] = Convert.ToByte(Roi_Adjustable);
            // tlx
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(tlx, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // tly
            stream[offset++] = ParamsTable.GetByte("INT"); ;
            if (!ByteStreamUtilities.WriteInt32LI(tly, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // w
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(w, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // h
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(h, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // alpha
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(a, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // roitype
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // not gate
            stream[offset++] = ParamsTable.GetByte("UCHAR");
            stream[offset++] = Convert.ToByte(UseDirection);
            stream[offset++] = Convert.ToByte(NotGate_Adjustable);
            stream[offset++] = ParamsTable.GetByte("UCHAR");
            stream[offset++] = Convert.ToByte(NotGate);

            // Parametri
            // EdgeVariation_Adjustable
            stream[offset++] = Convert.ToByte(EdgeVariation_Adjustable);
            // EDGE_VARIATION
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(EDGE_VARIATION, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // ThresholdAss_Adjustable
            stream[offset++] = Convert.ToByte(ThresholdAss_Adjustable);
            // THRESHOLD_ASS
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_ASS, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // ThresholdSearch_Adjustable
            stream[offset++] = Convert.ToByte(ThresholdSearch_Adjustable);
            // THRESHOLD_SEARCH
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_SEARCH, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // ThresholdBar_Adjustable
            stream[offset++] = Convert.ToByte(ThresholdBar_Adjustable);
            // THRESHOLD_BAR
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(THRESHOLD_BAR, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // DistMin_Adjustable
            stream[offset++] = Convert.ToByte(DistMin_Adjustable);
            // DIST_MIN
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(DIST_MIN, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // DistMax_Adjustable
            stream[offset++] = Convert.ToByte(DistMax_Adjustable);
            // DIST_MAX
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(DIST_MAX, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // Tollerance_Adjustable
            stream[offset++] = Convert.ToByte(Tollerance_Adjustable);
            // TOLLERANCE
            stream[offset++] = ParamsTable.GetByte("DOUBLE"); ;
            if (!ByteStreamUtilities.WriteDoubleLI(TOLLERANCE, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // TipoCalibro_Adjustable
            stream[offset++] = Convert.ToByte(TipoCalibro_Adjustable);
            // TIPO_CALIBRO
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(TIPO_CALIBRO, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // inputsnum
            stream[offset++] = Convert.ToByte(CountAllowedInputs());
            // Each input of inputs that also appears in allowedInputs is written as its index in
            // allowedInputs. The count byte before the loop comes from CountAllowedInputs, and
            // ReadToolInputParams_22 reads exactly that many index bytes, so the count and the
            // loop must match. Convert.ToByte throws OverflowException for an index above 255.
            foreach (LogicalTool logicalTool in inputs)
            {
                // Inputs not present in allowedInputs are skipped and produce no byte.
                if (allowedInputs.Contains(logicalTool))
                {
                    int logicalToolindex = allowedInputs.IndexOf(logicalTool);
                    stream[offset++] = Convert.ToByte(logicalToolindex);
                }
            }

            // tlx shape
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftX, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // tly shape
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftY, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            return true;
        }

        /// <summary>
        /// Version 3.0 and later body. Every field goes through BSWrite, with the overload chosen
        /// by the static type of each argument. Name_Adjustable, Input_Adjustable, GetResults and
        /// the included-params mask are added. ReadToolInputParams_30 reads the same fields in the
        /// same order with BSRead, using matching types.
        /// </summary>
        private Boolean WriteToolInputParams_30(ref Byte[] stream, ref int offset)
        {
            if (stream == null)
                throw new SYMENIAToolException("", ToolType);
            int tlx = 0;
            int tly = 0;
            int w = 0;
            int h = 0;
            Double a = 0.0;
            {
                // The geometry rule is the same as in the 2.1 writer: direction mode stores the
                // top-left corner with 0 or PI/2, and rotated mode stores the centre with Alpha.
                if (UseDirection)
                {
                    switch (DIRECTION)
                    {
                        case (int)DIR_PARAM.LEFT_RIGHT:
                            tlx = _toolRoi.RifLocation.X;
                            tly = _toolRoi.RifLocation.Y;
                            w = _toolRoi.RifSize.Width;
                            h = _toolRoi.RifSize.Height;
                            a = 0;
                            break;

                        case (int)DIR_PARAM.TOP_BOTTOM:
                            tlx = _toolRoi.RifLocation.X;
                            tly = _toolRoi.RifLocation.Y;
                            h = _toolRoi.RifSize.Width;
                            w = _toolRoi.RifSize.Height;
                            a = Math.PI / 2.0;
                            break;
                    }
                }
                else
                {
                    // In rotated mode the centre and the ROI's own Alpha are written unchanged.
                    // DIRECTION plays no part here.
                    tlx = _toolRoi.RifCenterLocation.X;
                    tly = _toolRoi.RifCenterLocation.Y;
                    w = _toolRoi.RifSize.Width;
                    h = _toolRoi.RifSize.Height;
                    a = _toolRoi.Alpha;
                }

                // Name_Adjustable
                if (!ByteStreamUtilities.BSWrite(Name_Adjustable, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);

                // Parametri ROI
                // Roi_Adjustable
                if (!ByteStreamUtilities.BSWrite(Roi_Adjustable, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                // tlx
                if (!ByteStreamUtilities.BSWrite(tlx, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                // tly
                if (!ByteStreamUtilities.BSWrite(tly, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                // w
                if (!ByteStreamUtilities.BSWrite(w, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                // h
                if (!ByteStreamUtilities.BSWrite(h, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                // alpha
                if (!ByteStreamUtilities.BSWrite(a, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                // roitype
                if (!ByteStreamUtilities.BSWrite(_toolRoi.Type, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);

                // not gate
                if (!ByteStreamUtilities.BSWrite(Convert.ToByte(UseDirection), ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                // UseDirection and NotGate are converted to Byte before writing, while
                // NotGate_Adjustable goes through its own overload. The reader mirrors this by
                // reading UseDirection and NotGate into Byte locals and converting them with
                // Convert.ToBoolean.
                if (!ByteStreamUtilities.BSWrite(NotGate_Adjustable, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                if (!ByteStreamUtilities.BSWrite(Convert.ToByte(NotGate), ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);

                // Parametri
                // EdgeVariation_Adjustable
                if (!ByteStreamUtilities.BSWrite(EdgeVariation_Adjustable, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                // EDGE_VARIATION
                if (!ByteStreamUtilities.BSWrite(EDGE_VARIATION, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);

                // ThresholdAss_Adjustable
                if (!ByteStreamUtilities.BSWrite(ThresholdAss_Adjustable, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                // THRESHOLD_ASS
                if (!ByteStreamUtilities.BSWrite(THRESHOLD_ASS, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);

                // ThresholdSearch_Adjustable
                if (!ByteStreamUtilities.BSWrite(ThresholdSearch_Adjustable, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                // THRESHOLD_SEARCH
                if (!ByteStreamUtilities.BSWrite(THRESHOLD_SEARCH, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);

                // ThresholdBar_Adjustable
                if (!ByteStreamUtilities.BSWrite(ThresholdBar_Adjustable, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                // THRESHOLD_BAR
                if (!ByteStreamUtilities.BSWrite(THRESHOLD_BAR, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);

                // DistMin_Adjustable
                if (!ByteStreamUtilities.BSWrite(DistMin_Adjustable, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                // DIST_MIN
                if (!ByteStreamUtilities.BSWrite(DIST_MIN, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);

                // DistMax_Adjustable
                if (!ByteStreamUtilities.BSWrite(DistMax_Adjustable, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                // DIST_MAX
                if (!ByteStreamUtilities.BSWrite(DIST_MAX, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);

                // Tollerance_Adjustable
                if (!ByteStreamUtilities.BSWrite(Tollerance_Adjustable, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                // TOLLERANCE
                if (!ByteStreamUtilities.BSWrite(TOLLERANCE, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);

                // TipoCalibro_Adjustable
                if (!ByteStreamUtilities.BSWrite(TipoCalibro_Adjustable, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                // TIPO_CALIBRO
                if (!ByteStreamUtilities.BSWrite(TIPO_CALIBRO, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);

                // Input_Adjustable
                if (!ByteStreamUtilities.BSWrite(Input_Adjustable, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                // inputsnum
                if (!ByteStreamUtilities.BSWrite((Byte)CountAllowedInputs(), ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                // Input indexes are cast to Byte. The count written just before comes from
                // CountAllowedInputs(), and the reader uses it as the number of index values to
                // consume.
                foreach (LogicalTool logicalTool in inputs)
                {
                    if (allowedInputs.Contains(logicalTool))
                    {
                        if (!ByteStreamUtilities.BSWrite((Byte)allowedInputs.IndexOf(logicalTool), ref stream, ref offset))
                            throw new SYMENIAToolException("", ToolType);
                    }
                }

                // tlx shape
                if (!ByteStreamUtilities.BSWrite((int)TopLeftX, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                // tly shape
                if (!ByteStreamUtilities.BSWrite((int)TopLeftY, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);

                // GetResult_Adjustable
                if (!ByteStreamUtilities.BSWrite(GetResult_Adjustable, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                // GetResults
                if (!ByteStreamUtilities.BSWrite(GetResults, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);

                // IncludedParams_Adjustable
                if (!ByteStreamUtilities.BSWrite(IncludedParams_Adjustable, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                // IncludedParams
                if (!ByteStreamUtilities.BSWrite(GetBitMaskFromParamsList(), ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
            }

            return true;
        }

        /// <summary>
        /// Reads a record made by GetParamsAsStream for the same version: length, type byte, name,
        /// count byte, then the version body. It throws on a wrong type byte, a failed read, or a
        /// length that differs from the bytes consumed. An unsupported version returns false, but
        /// only after the name has already been applied to ToolName.
        /// </summary>
        public bool SetParamsFromStream(
                    ref Byte[] stream,
                    ref int offset,
                    string version)
        {
            if (stream == null)
                throw new SYMENIAToolException("", ToolType);
            // iniOff is the start of the length field; the final check measures the consumed bytes
            // from here.
            int iniOff = offset;
            int length;

            // The stored length is read first and compared only at the end, after the whole body
            // has been parsed.
            if (!ByteStreamUtilities.ReadInt32LI(out length, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // Type byte check. When the exception is thrown, offset has already moved past this
            // byte.
            if (Convert.ToInt32(stream[offset++]) != (Int32)SYMENIAToolType.TOOL_CALIBRE)
                throw new SYMENIAToolException("", ToolType);

            String _ToolName = "";
            if (!ByteStreamUtilities.ReadString(out _ToolName, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // ToolName is assigned before the body is read, so a later failure leaves the tool
            // with the new name.
            ToolName = _ToolName;
            // Skips the parameter-count byte written after the name, without comparing it with 13.
            ++offset;

            bool retVal = false;

            // Reader dispatch that mirrors the writer's. Each helper must consume exactly the
            // bytes its matching writer produced, or the length check below fails.
            if (InspVersion.CompareVersions(version, InspVersion.VERSION_1_2) <= 0)
                retVal = ReadToolInputParams_10(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, InspVersion.VERSION_2_0) == 0)
                retVal = ReadToolInputParams_20(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, InspVersion.VERSION_2_1) == 0)
                retVal = ReadToolInputParams_21(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, InspVersion.VERSION_2_2) == 0)
                retVal = ReadToolInputParams_22(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, InspVersion.VERSION_3_0) >= 0)
                retVal = ReadToolInputParams_30(ref stream, ref offset);

            // For an unsupported version the length is not checked and offset stays just after the
            // count byte.
            if (!retVal)
                return false;

            // This is the writer's 4-byte adjustment: for 1.0 and 1.2 the stored length is 4 less
            // than the bytes from iniOff to the end of the body.
            if (version.Equals(InspVersion.VERSION_1_0) ||
                version.Equals(InspVersion.VERSION_1_2))
                TOOLENDIM = 4;
            else
                TOOLENDIM = 0;

            // Consistency check. For example, a 2.0 record whose length field says 80 must end
            // exactly 80 bytes after iniOff, otherwise the read throws.
            if ((offset - iniOff - TOOLENDIM) != length)
                throw new SYMENIAToolException("", ToolType);

            return true;
        }

        /// <summary>
        /// Reads the 1.x body. Every value is preceded by a type tag that ++offset skips without
        /// checking. The ROI is rebuilt from the top-left corner and size, and the direction comes
        /// from the stored angle in radians.
        /// </summary>
        private bool ReadToolInputParams_10(
                    ref Byte[] stream,
                    ref int offset)
        {
            int tlx = 0, tly, w, h, a90;
            double a;
            ROI tmpROI;

            // Skips the tag byte before x; each of the following ROI values is handled the same
            // way.
            ++offset;
            if (!ByteStreamUtilities.ReadInt32LI(out tlx, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            ++offset;
            if (!ByteStreamUtilities.ReadInt32LI(out tly, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            ++offset;
            if (!ByteStreamUtilities.ReadInt32LI(out w, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            ++offset;
            if (!ByteStreamUtilities.ReadInt32LI(out h, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            ++offset;
            if (!ByteStreamUtilities.ReadDoubleLI(out a, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // 1.x records carry no UseDirection byte, so direction mode is forced and
            // CreateToolRoi is called with its second argument false.
            UseDirection = true;
            tmpROI = SYMENIAToolFactory.CreateToolRoi(ToolType, !UseDirection);

            // A null ROI from the factory throws here; it does not return false.
            if (tmpROI == null)
                throw new SYMENIAToolException("", ToolType);
            {
                int tlx0 = 0, tly0 = 0, w0 = 0, h0 = 0;

                // Converts radians to whole degrees with Convert.ToInt32, which rounds to the
                // nearest integer. Only 0 or 90 select a case. For example, 1.5708 rad becomes 90
                // (TOP_BOTTOM), while 3.1416 rad becomes 180, which falls to the default and is
                // treated as LEFT_RIGHT.
                a90 = Convert.ToInt32((a * 180) / Math.PI);

                int dirVal = 0;

                // TOP_BOTTOM swaps the stored w and h back, undoing the writer's swap. The default
                // case keeps the values as LEFT_RIGHT does.
                switch (a90)
                {
                    case 0:
                        dirVal = (int)DIR_PARAM.LEFT_RIGHT;
                        tlx0 = tlx;
                        tly0 = tly;
                        w0 = w;
                        h0 = h;
                        break;

                    case 90:
                        dirVal = (int)DIR_PARAM.TOP_BOTTOM;
                        tlx0 = tlx;
                        tly0 = tly;
                        w0 = h;
                        h0 = w;
                        break;

                    default:
                        dirVal = (int)DIR_PARAM.LEFT_RIGHT;
                        tlx0 = tlx;
                        tly0 = tly;
                        w0 = w;
                        h0 = h;
                        break;
                }

                // Size and location are placed into tmpROI before it becomes ToolRoi. The distance
                // cap below reads _toolRoi for the extent.
                tmpROI.RifSize = new Size(w0, h0);
                tmpROI.RifLocation = new Point(tlx0, tly0);
                ToolRoi = tmpROI;
                DIRECTION = dirVal;

                // Skips the tag before EDGE_VARIATION. The eight parameters are read in the same
                // order the writer used.
                ++offset;
                int ev;
                if (!ByteStreamUtilities.ReadInt32LI(out ev, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                EDGE_VARIATION = ev;

                ++offset;
                int ta;
                if (!ByteStreamUtilities.ReadInt32LI(out ta, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                THRESHOLD_ASS = ta;

                ++offset;
                int ts;
                if (!ByteStreamUtilities.ReadInt32LI(out ts, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                THRESHOLD_SEARCH = ts;

                ++offset;
                int tb;
                if (!ByteStreamUtilities.ReadInt32LI(out tb, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                THRESHOLD_BAR = tb;

                ++offset;
                double distMin;
                if (!ByteStreamUtilities.ReadDoubleLI(out distMin, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                DIST_MIN = distMin;

                ++offset;
                double distMax;
                if (!ByteStreamUtilities.ReadDoubleLI(out distMax, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                DIST_MAX = distMax;

                // Caps DIST_MIN and DIST_MAX to the ROI extent along DIRECTION: width for
                // LEFT_RIGHT, height for TOP_BOTTOM. For example, a 300x80 LEFT_RIGHT ROI with a
                // stored DIST_MAX of 350 loads as 300. For any other DIRECTION value, MAX_DIST_MAX
                // keeps its previous value.
                switch (DIRECTION)
                {
                    case (int)DIR_PARAM.LEFT_RIGHT:
                        MAX_DIST_MAX = _toolRoi.RifSize.Width;
                        break;

                    case (int)DIR_PARAM.TOP_BOTTOM:
                        MAX_DIST_MAX = _toolRoi.RifSize.Height;
                        break;
                }
                // Only an upper bound is applied. Negative distances, or a DIST_MIN larger than
                // DIST_MAX, pass through unchanged.
                if (DIST_MIN > MAX_DIST_MAX)
                    DIST_MIN = MAX_DIST_MAX;
                if (DIST_MAX > MAX_DIST_MAX)
                    DIST_MAX = MAX_DIST_MAX;

                ++offset;
                double tol;
                if (!ByteStreamUtilities.ReadDoubleLI(out tol, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                TOLLERANCE = tol;

                ++offset;
                int tc;
                if (!ByteStreamUtilities.ReadInt32LI(out tc, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                TIPO_CALIBRO = tc;
            }

            return true;
        }

        /// <summary>
        /// Reads the 2.0 body. It is like 1.x, but a raw adjustable byte comes before the ROI and
        /// before each parameter. These bytes are read with Convert.ToBoolean, so any non-zero
        /// value means true.
        /// </summary>
        private bool ReadToolInputParams_20(
                    ref Byte[] stream,
                    ref int offset)
        {
            // Roi_Adjustable
            Roi_Adjustable = Convert.ToBoolean(stream[offset++]);
            // Roi
            int tlx = 0, tly, w, h, a90;
            double a;
            ROI tmpROI;

            // Skips the tag before x, after Roi_Adjustable has already been consumed.
            ++offset;
            if (!ByteStreamUtilities.ReadInt32LI(out tlx, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            ++offset;
            if (!ByteStreamUtilities.ReadInt32LI(out tly, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            ++offset;
            if (!ByteStreamUtilities.ReadInt32LI(out w, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            ++offset;
            if (!ByteStreamUtilities.ReadInt32LI(out h, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            ++offset;
            if (!ByteStreamUtilities.ReadDoubleLI(out a, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // 2.0 also stores no UseDirection byte, so the tool loads in direction mode, as for
            // 1.x.
            UseDirection = true;
            tmpROI = SYMENIAToolFactory.CreateToolRoi(ToolType, !UseDirection);

            if (tmpROI == null)
                throw new SYMENIAToolException("", ToolType);
            {
                int tlx0 = 0, tly0 = 0, w0 = 0, h0 = 0;

                // The same radians-to-degrees rule as the 1.x reader: only exactly 0 or 90 after
                // rounding select a case.
                a90 = Convert.ToInt32((a * 180) / Math.PI);

                int dirVal = 0;

                switch (a90)
                {
                    case 0:
                        dirVal = (int)DIR_PARAM.LEFT_RIGHT;
                        tlx0 = tlx;
                        tly0 = tly;
                        w0 = w;
                        h0 = h;
                        break;

                    case 90:
                        dirVal = (int)DIR_PARAM.TOP_BOTTOM;
                        tlx0 = tlx;
                        tly0 = tly;
                        w0 = h;
                        h0 = w;
                        break;

                    default:
                        dirVal = (int)DIR_PARAM.LEFT_RIGHT;
                        tlx0 = tlx;
                        tly0 = tly;
                        w0 = w;
                        h0 = h;
                        break;
                }

                tmpROI.RifSize = new Size(w0, h0);
                tmpROI.RifLocation = new Point(tlx0, tly0);
                ToolRoi = tmpROI;
                DIRECTION = dirVal;

                // EdgeVariation_Adjustable
                EdgeVariation_Adjustable = Convert.ToBoolean(stream[offset++]);
                // Skips the type tag that follows each adjustable byte; every later parameter uses
                // the same pair of steps.
                ++offset;
                int ev;
                if (!ByteStreamUtilities.ReadInt32LI(out ev, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                EDGE_VARIATION = ev;

                // ThresholdAss_Adjustable
                ThresholdAss_Adjustable = Convert.ToBoolean(stream[offset++]);
                ++offset;
                int ta;
                if (!ByteStreamUtilities.ReadInt32LI(out ta, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                THRESHOLD_ASS = ta;

                // ThresholdSearch_Adjustable
                ThresholdSearch_Adjustable = Convert.ToBoolean(stream[offset++]);
                ++offset;
                int ts;
                if (!ByteStreamUtilities.ReadInt32LI(out ts, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                THRESHOLD_SEARCH = ts;

                // ThresholdBar_Adjustable
                ThresholdBar_Adjustable = Convert.ToBoolean(stream[offset++]);
                ++offset;
                int tb;
                if (!ByteStreamUtilities.ReadInt32LI(out tb, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                THRESHOLD_BAR = tb;

                // DistMin_Adjustable
                DistMin_Adjustable = Convert.ToBoolean(stream[offset++]);
                ++offset;
                double distMin;
                if (!ByteStreamUtilities.ReadDoubleLI(out distMin, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                DIST_MIN = distMin;

                // DistMax_Adjustable
                DistMax_Adjustable = Convert.ToBoolean(stream[offset++]);
                ++offset;
                double distMax;
                if (!ByteStreamUtilities.ReadDoubleLI(out distMax, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                DIST_MAX = distMax;

                // The same cap as in the 1.x reader, applied once both distances have been read.
                switch (DIRECTION)
                {
                    case (int)DIR_PARAM.LEFT_RIGHT:
                        MAX_DIST_MAX = _toolRoi.RifSize.Width;
                        break;

                    case (int)DIR_PARAM.TOP_BOTTOM:
                        MAX_DIST_MAX = _toolRoi.RifSize.Height;
                        break;
                }
                // For example, a TOP_BOTTOM ROI of height 120 turns a stored DIST_MIN of 130 into
                // 120.
                if (DIST_MIN > MAX_DIST_MAX)
                    DIST_MIN = MAX_DIST_MAX;
                if (DIST_MAX > MAX_DIST_MAX)
                    DIST_MAX = MAX_DIST_MAX;

                // Tollerance_Adjustable
                Tollerance_Adjustable = Convert.ToBoolean(stream[offset++]);
                ++offset;
                double tol;
                if (!ByteStreamUtilities.ReadDoubleLI(out tol, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                TOLLERANCE = tol;

                // TipoCalibro_Adjustable
                TipoCalibro_Adjustable = Convert.ToBoolean(stream[offset++]);
                ++offset;
                int tc;
                if (!ByteStreamUtilities.ReadInt32LI(out tc, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                TIPO_CALIBRO = tc;
            }

            return true;
        }

        /// <summary>
        /// Reads the 2.1 body, which adds the ROI shape type, UseDirection, NotGate and the shape
        /// coordinates. UseDirection comes from the stream, so the ROI is rebuilt either from a
        /// top-left corner and direction angle or from a centre, size and Alpha.
        /// </summary>
        private bool ReadToolInputParams_21(
            ref Byte[] stream,
            ref int offset)
        {
            // Roi_Adjustable
            Roi_Adjustable = Convert.ToBoolean(stream[offset++]);
            // Roi
            int tlx = 0, tly, w, h, a90;
            double a;
            ROI tmpROI;

            // The ROI values are read in the order x, y, width, height, angle and shape type, each
            // after a skipped tag.
            ++offset;
            if (!ByteStreamUtilities.ReadInt32LI(out tlx, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            ++offset;
            if (!ByteStreamUtilities.ReadInt32LI(out tly, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            ++offset;
            if (!ByteStreamUtilities.ReadInt32LI(out w, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            ++offset;
            if (!ByteStreamUtilities.ReadInt32LI(out h, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            ++offset;
            if (!ByteStreamUtilities.ReadDoubleLI(out a, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // roitype
            ++offset;
            int roiType;
            if (!ByteStreamUtilities.ReadInt32LI(out roiType, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // Skips the UCHAR tag, then reads UseDirection. No bytes are consumed between this
            // point and the NotGate_Adjustable read below, which keeps the order the writer used.
            ++offset;
            UseDirection = Convert.ToBoolean(stream[offset++]);

            // The ROI kind depends on the mode read from the stream; CreateToolRoi receives the
            // negation of UseDirection.
            tmpROI = SYMENIAToolFactory.CreateToolRoi(ToolType, !UseDirection);

            if (tmpROI == null)
                throw new SYMENIAToolException("", ToolType);
            {
                // Direction mode applies the same angle-to-DIRECTION rule as the older readers.
                // Rotated mode treats tlx and tly as a centre, takes Alpha as stored, and leaves
                // DIRECTION unchanged.
                if (UseDirection)
                {
                    int tlx0 = 0, tly0 = 0, w0 = 0, h0 = 0;

                    a90 = Convert.ToInt32((a * 180) / Math.PI);

                    int dirVal = 0;

                    switch (a90)
                    {
                        case 0:
                            dirVal = (int)DIR_PARAM.LEFT_RIGHT;
                            tlx0 = tlx;
                            tly0 = tly;
                            w0 = w;
                            h0 = h;
                            break;

                        case 90:
                            dirVal = (int)DIR_PARAM.TOP_BOTTOM;
                            tlx0 = tlx;
                            tly0 = tly;
                            w0 = h;
                            h0 = w;
                            break;

                        default:
                            dirVal = (int)DIR_PARAM.LEFT_RIGHT;
                            tlx0 = tlx;
                            tly0 = tly;
                            w0 = w;
                            h0 = h;
                            break;
                    }

                    tmpROI.RifSize = new Size(w0, h0);
                    tmpROI.RifLocation = new Point(tlx0, tly0);
                    DIRECTION = dirVal;
                }
                else
                {
                    // Rotated mode keeps width and height as stored, with no swap.
                    tmpROI.RifSize = new Size(w, h);
                    tmpROI.RifCenterLocation = new Point(tlx, tly);
                    tmpROI.Alpha = a;
                }

                // The ROI is replaced only after it is fully built, so a failed factory call never
                // leaves a partly set ROI on the tool.
                ToolRoi = tmpROI;

                switch (DIRECTION)
                {
                    case (int)DIR_PARAM.LEFT_RIGHT:
                        MAX_DIST_MAX = _toolRoi.RifSize.Width;
                        break;

                    case (int)DIR_PARAM.TOP_BOTTOM:
                        MAX_DIST_MAX = _toolRoi.RifSize.Height;
                        break;
                }
                if (DIST_MIN > MAX_DIST_MAX)
                    DIST_MIN = MAX_DIST_MAX;
                if (DIST_MAX > MAX_DIST_MAX)
                    DIST_MAX = MAX_DIST_MAX;

                // NotGate_Adjustable
                NotGate_Adjustable = Convert.ToBoolean(stream[offset++]);
                // Skips the UCHAR tag between NotGate_Adjustable and NotGate.
                ++offset;
                NotGate = Convert.ToBoolean(stream[offset++]);

                // EdgeVariation_Adjustable
                EdgeVariation_Adjustable = Convert.ToBoolean(stream[offset++]);
                ++offset;
                int ev;
                if (!ByteStreamUtilities.ReadInt32LI(out ev, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                EDGE_VARIATION = ev;

                // ThresholdAss_Adjustable
                ThresholdAss_Adjustable = Convert.ToBoolean(stream[offset++]);
                ++offset;
                int ta;
                if (!ByteStreamUtilities.ReadInt32LI(out ta, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                THRESHOLD_ASS = ta;

                // ThresholdSearch_Adjustable
                ThresholdSearch_Adjustable = Convert.ToBoolean(stream[offset++]);
                ++offset;
                int ts;
                if (!ByteStreamUtilities.ReadInt32LI(out ts, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                THRESHOLD_SEARCH = ts;

                // ThresholdBar_Adjustable
                ThresholdBar_Adjustable = Convert.ToBoolean(stream[offset++]);
                ++offset;
                int tb;
                if (!ByteStreamUtilities.ReadInt32LI(out tb, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                THRESHOLD_BAR = tb;

                // DistMin_Adjustable
                DistMin_Adjustable = Convert.ToBoolean(stream[offset++]);
                ++offset;
                double distMin;
                if (!ByteStreamUtilities.ReadDoubleLI(out distMin, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                DIST_MIN = distMin;

                // DistMax_Adjustable
                DistMax_Adjustable = Convert.ToBoolean(stream[offset++]);
                ++offset;
                double distMax;
                if (!ByteStreamUtilities.ReadDoubleLI(out distMax, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                DIST_MAX = distMax;

                // Tollerance_Adjustable
                Tollerance_Adjustable = Convert.ToBoolean(stream[offset++]);
                ++offset;
                double tol;
                if (!ByteStreamUtilities.ReadDoubleLI(out tol, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                TOLLERANCE = tol;

                // TipoCalibro_Adjustable
                TipoCalibro_Adjustable = Convert.ToBoolean(stream[offset++]);
                ++offset;
                int tc;
                if (!ByteStreamUtilities.ReadInt32LI(out tc, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                TIPO_CALIBRO = tc;

                // tlx
                int xVal;
                // The shape coordinates have no type tag in 2.1 and later, so they are read
                // directly after TIPO_CALIBRO.
                if (!ByteStreamUtilities.ReadInt32LI(out xVal, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                TopLeftX = xVal;

                // tly
                int yVal;
                if (!ByteStreamUtilities.ReadInt32LI(out yVal, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                TopLeftY = yVal;
            }

            return true;
        }

        /// <summary>
        /// Reads the 2.2 body: the 2.1 layout plus the connected-input index list before the shape
        /// coordinates.
        /// </summary>
        private bool ReadToolInputParams_22(
            ref Byte[] stream,
            ref int offset)
        {
            // Roi_Adjustable
            Roi_Adjustable = Convert.ToBoolean(stream[offset++]);
            // Roi
            int tlx = 0, tly, w, h, a90;
            double a;
            ROI tmpROI;

            ++offset;
            if (!ByteStreamUtilities.ReadInt32LI(out tlx, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            ++offset;
            if (!ByteStreamUtilities.ReadInt32LI(out tly, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            ++offset;
            if (!ByteStreamUtilities.ReadInt32LI(out w, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            ++offset;
            if (!ByteStreamUtilities.ReadInt32LI(out h, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            ++offset;
            if (!ByteStreamUtilities.ReadDoubleLI(out a, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // roitype
            ++offset;
            int roiType;
            if (!ByteStreamUtilities.ReadInt32LI(out roiType, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            ++offset;
            UseDirection = Convert.ToBoolean(stream[offset++]);

            // As in 2.1, UseDirection from the stream decides the kind of ROI the factory is asked
            // for.
            tmpROI = SYMENIAToolFactory.CreateToolRoi(ToolType, !UseDirection);

            if (tmpROI == null)
                throw new SYMENIAToolException("", ToolType);
            {
                if (UseDirection)
                {
                    int tlx0 = 0, tly0 = 0, w0 = 0, h0 = 0;

                    // Degrees are derived from the stored radians. For example, PI/2 gives 90,
                    // which selects TOP_BOTTOM and swaps width and height back.
                    a90 = Convert.ToInt32((a * 180) / Math.PI);

                    int dirVal = 0;

                    switch (a90)
                    {
                        case 0:
                            dirVal = (int)DIR_PARAM.LEFT_RIGHT;
                            tlx0 = tlx;
                            tly0 = tly;
                            w0 = w;
                            h0 = h;
                            break;

                        case 90:
                            dirVal = (int)DIR_PARAM.TOP_BOTTOM;
                            tlx0 = tlx;
                            tly0 = tly;
                            w0 = h;
                            h0 = w;
                            break;

                        default:
                            dirVal = (int)DIR_PARAM.LEFT_RIGHT;
                            tlx0 = tlx;
                            tly0 = tly;
                            w0 = w;
                            h0 = h;
                            break;
                    }

                    tmpROI.RifSize = new Size(w0, h0);
                    tmpROI.RifLocation = new Point(tlx0, tly0);
                    DIRECTION = dirVal;
                }
                else
                {
                    // In rotated mode the stored values are the centre, the size and Alpha,
                    // applied without any swap.
                    tmpROI.RifSize = new Size(w, h);
                    tmpROI.RifCenterLocation = new Point(tlx, tly);
                    tmpROI.Alpha = a;
                }

                ToolRoi = tmpROI;

                // NotGate_Adjustable
                NotGate_Adjustable = Convert.ToBoolean(stream[offset++]);
                ++offset;
                NotGate = Convert.ToBoolean(stream[offset++]);

                // EdgeVariation_Adjustable

                EdgeVariation_Adjustable = Convert.ToBoolean(stream[offset++]);
                ++offset;
                int ev;
                if (!ByteStreamUtilities.ReadInt32LI(out ev, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                EDGE_VARIATION = ev;

                // ThresholdAss_Adjustable
                ThresholdAss_Adjustable = Convert.ToBoolean(stream[offset++]);
                ++offset;
                int ta;
                if (!ByteStreamUtilities.ReadInt32LI(out ta, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                THRESHOLD_ASS = ta;

                // ThresholdSearch_Adjustable
                ThresholdSearch_Adjustable = Convert.ToBoolean(stream[offset++]);
                ++offset;
                int ts;
                if (!ByteStreamUtilities.ReadInt32LI(out ts, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                THRESHOLD_SEARCH = ts;

                // ThresholdBar_Adjustable
                ThresholdBar_Adjustable = Convert.ToBoolean(stream[offset++]);
                ++offset;
                int tb;
                if (!ByteStreamUtilities.ReadInt32LI(out tb, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                THRESHOLD_BAR = tb;

                // DistMin_Adjustable
                DistMin_Adjustable = Convert.ToBoolean(stream[offset++]);
                ++offset;
                double distMin;
                if (!ByteStreamUtilities.ReadDoubleLI(out distMin, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                DIST_MIN = distMin;

                // DistMax_Adjustable
                DistMax_Adjustable = Convert.ToBoolean(stream[offset++]);
                ++offset;
                double distMax;
                if (!ByteStreamUtilities.ReadDoubleLI(out distMax, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                DIST_MAX = distMax;

                // The cap runs after both distances are read, against the ROI assigned above.
                switch (DIRECTION)
                {
                    case (int)DIR_PARAM.LEFT_RIGHT:
                        MAX_DIST_MAX = _toolRoi.RifSize.Width;
                        break;

                    case (int)DIR_PARAM.TOP_BOTTOM:
                        MAX_DIST_MAX = _toolRoi.RifSize.Height;
                        break;
                }
                if (DIST_MIN > MAX_DIST_MAX)
                    DIST_MIN = MAX_DIST_MAX;
                if (DIST_MAX > MAX_DIST_MAX)
                    DIST_MAX = MAX_DIST_MAX;

                // Tollerance_Adjustable
                Tollerance_Adjustable = Convert.ToBoolean(stream[offset++]);
                ++offset;
                double tol;
                if (!ByteStreamUtilities.ReadDoubleLI(out tol, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                TOLLERANCE = tol;

                // TipoCalibro_Adjustable
                TipoCalibro_Adjustable = Convert.ToBoolean(stream[offset++]);
                ++offset;
                int tc;
                if (!ByteStreamUtilities.ReadInt32LI(out tc, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                TIPO_CALIBRO = tc;

                // InputsFound
                int intIputsFound = Convert.ToInt32(stream[offset++]);

                // InputPosition
                inputsPositions.Clear();
                // inputsPositions is cleared, then refilled with one index byte per counted input,
                // in the order they were written. The values are positions in allowedInputs, as
                // written by WriteToolInputParams_22.
                for (int i = 0; i < intIputsFound; i++)
                {
                    // Each index is one unsigned byte, so positions range from 0 to 255.
                    inputsPositions.Add(Convert.ToInt32(stream[offset++]));
                }

                // tlx
                int xVal;
                // The shape coordinates follow the index list directly, with no tag.
                if (!ByteStreamUtilities.ReadInt32LI(out xVal, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                TopLeftX = xVal;

                // tly
                int yVal;
                if (!ByteStreamUtilities.ReadInt32LI(out yVal, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                TopLeftY = yVal;
            }

            return true;
        }

        /// <summary>
        /// Reads the 3.0 and later body with BSRead overloads that match the writer's argument
        /// types. The adjustable flags are passed with out, so they are fields written during the
        /// read itself; a C# property cannot be passed as out.
        /// </summary>
        private bool ReadToolInputParams_30(ref Byte[] stream, ref int offset)
        {
            if (stream == null)
                throw new SYMENIAToolException("", ToolType);
            {
                // Name_Adjustable
                if (!ByteStreamUtilities.BSRead(out Name_Adjustable, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);

                // Roi_Adjustable
                if (!ByteStreamUtilities.BSRead(out Roi_Adjustable, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                // Roi
                int tlx = 0;
                // The ROI values are read in the writer's order: x, y, width, height as Int32, the
                // angle as a double, then the shape type as Int32.
                if (!ByteStreamUtilities.BSRead(out tlx, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                int tly = 0;
                if (!ByteStreamUtilities.BSRead(out tly, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                int w = 0;
                if (!ByteStreamUtilities.BSRead(out w, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                int h = 0;
                if (!ByteStreamUtilities.BSRead(out h, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                double a = 0.0;
                if (!ByteStreamUtilities.BSRead(out a, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);

                int t = 0;
                if (!ByteStreamUtilities.BSRead(out t, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);

                // UseDirection is stored as a Byte and converted with Convert.ToBoolean, so any
                // non-zero byte selects direction mode.
                Byte tmpB = 0;
                bool ud = false;
                if (!ByteStreamUtilities.BSRead(out tmpB, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
                ud = Convert.ToBoolean(tmpB);

                UseDirection = ud;
                // As in the older readers, the factory receives the negation of UseDirection.
                ROI tmpROI = SYMENIAToolFactory.CreateToolRoi(ToolType, !UseDirection);

                if (tmpROI == null)
                    throw new SYMENIAToolException("", ToolType);
                {
                    // The geometry rule is the same as in ReadToolInputParams_21: direction mode
                    // derives DIRECTION from the angle, and rotated mode uses the centre, size and
                    // Alpha.
                    if (UseDirection)
                    {
                        int tlx0 = 0, tly0 = 0, w0 = 0, h0 = 0;

                        int a90 = Convert.ToInt32((a * 180) / Math.PI);

                        int dirVal = 0;

                        switch (a90)
                        {
                            case 0:
                                dirVal = (int)DIR_PARAM.LEFT_RIGHT;
                                tlx0 = tlx;
                                tly0 = tly;
                                w0 = w;
                                h0 = h;
                                break;

                            case 90:
                                dirVal = (int)DIR_PARAM.TOP_BOTTOM;
                                tlx0 = tlx;
                                tly0 = tly;
                                w0 = h;
                                h0 = w;
                                break;

                            default:
                                dirVal = (int)DIR_PARAM.LEFT_RIGHT;
                                tlx0 = tlx;
                                tly0 = tly;
                                w0 = w;
                                h0 = h;
                                break;
                        }

                        tmpROI.RifSize = new Size(w0, h0);
                        tmpROI.RifLocation = new Point(tlx0, tly0);
                        DIRECTION = dirVal;
                    }
                    else
                    {
                        // Rotated mode keeps the stored size unchanged and sets the centre and
                        // Alpha.
                        tmpROI.RifSize = new Size(w, h);
                        tmpROI.RifCenterLocation = new Point(tlx, tly);
                        tmpROI.Alpha = a;
                    }

                    ToolRoi = tmpROI;

                    // NotGate_Adjustable
                    if (!ByteStreamUtilities.BSRead(out NotGate_Adjustable, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    Byte tmpng = 0;
                    if (!ByteStreamUtilities.BSRead(out tmpng, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    // NotGate arrives as a Byte, so any non-zero value sets it to true.
                    NotGate = Convert.ToBoolean(tmpng);

                    // EdgeVariation_Adjustable
                    if (!ByteStreamUtilities.BSRead(out EdgeVariation_Adjustable, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    int ev = 0;
                    if (!ByteStreamUtilities.BSRead(out ev, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    EDGE_VARIATION = ev;

                    // ThresholdAss_Adjustable
                    if (!ByteStreamUtilities.BSRead(out ThresholdAss_Adjustable, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    int ta = 0;
                    if (!ByteStreamUtilities.BSRead(out ta, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    THRESHOLD_ASS = ta;

                    // ThresholdSearch_Adjustable
                    if (!ByteStreamUtilities.BSRead(out ThresholdSearch_Adjustable, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    int ts = 0;
                    if (!ByteStreamUtilities.BSRead(out ts, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    THRESHOLD_SEARCH = ts;

                    // ThresholdBar_Adjustable
                    if (!ByteStreamUtilities.BSRead(out ThresholdBar_Adjustable, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    int tb = 0;
                    if (!ByteStreamUtilities.BSRead(out tb, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    THRESHOLD_BAR = tb;

                    // DistMin_Adjustable
                    if (!ByteStreamUtilities.BSRead(out DistMin_Adjustable, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    double distMin = 0.0;
                    if (!ByteStreamUtilities.BSRead(out distMin, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    DIST_MIN = distMin;

                    // DistMax_Adjustable
                    if (!ByteStreamUtilities.BSRead(out DistMax_Adjustable, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    double distMax = 0.0;
                    if (!ByteStreamUtilities.BSRead(out distMax, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    DIST_MAX = distMax;

                    // This cap runs after DIST_MAX and before TOLLERANCE, against the ROI assigned
                    // above.
                    switch (DIRECTION)
                    {
                        case (int)DIR_PARAM.LEFT_RIGHT:
                            MAX_DIST_MAX = _toolRoi.RifSize.Width;
                            break;

                        case (int)DIR_PARAM.TOP_BOTTOM:
                            MAX_DIST_MAX = _toolRoi.RifSize.Height;
                            break;
                    }
                    if (DIST_MIN > MAX_DIST_MAX)
                        DIST_MIN = MAX_DIST_MAX;
                    if (DIST_MAX > MAX_DIST_MAX)
                        DIST_MAX = MAX_DIST_MAX;

                    // Tollerance_Adjustable
                    if (!ByteStreamUtilities.BSRead(out Tollerance_Adjustable, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    double tol = 0.0;
                    if (!ByteStreamUtilities.BSRead(out tol, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    TOLLERANCE = tol;

                    // TipoCalibro_Adjustable
                    if (!ByteStreamUtilities.BSRead(out TipoCalibro_Adjustable, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    int tc = 0;
                    if (!ByteStreamUtilities.BSRead(out tc, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    TIPO_CALIBRO = tc;

                    // Input_Adjustable
                    if (!ByteStreamUtilities.BSRead(out Input_Adjustable, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    // InputsFound
                    Byte intIputsFound = 0;
                    // The input count is a single Byte, so at most 255 positions can be read.
                    if (!ByteStreamUtilities.BSRead(out intIputsFound, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);

                    // InputPosition
                    inputsPositions.Clear();
                    // inputsPositions was cleared just before, so it ends up holding exactly the
                    // positions in this record.
                    for (int i = 0; i < intIputsFound; i++)
                    {
                        Byte tmpn = 0;
                        if (!ByteStreamUtilities.BSRead(out tmpn, ref stream, ref offset))
                            throw new SYMENIAToolException("", ToolType);
                        inputsPositions.Add(Convert.ToInt32(tmpn));
                    }

                    // tlx shape
                    int xVal = 0;
                    // The shape X and Y are read as Int32 and stored into TopLeftX and TopLeftY.
                    if (!ByteStreamUtilities.BSRead(out xVal, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    TopLeftX = xVal;
                    // tly shape
                    int yVal = 0;
                    if (!ByteStreamUtilities.BSRead(out yVal, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    TopLeftY = yVal;

                    // GetResult_Adjustable
                    if (!ByteStreamUtilities.BSRead(out GetResult_Adjustable, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    // GetResult
                    if (!ByteStreamUtilities.BSRead(out getResults, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);

                    // IncludedParams_Adjustable
                    if (!ByteStreamUtilities.BSRead(out IncludedParams_Adjustable, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    // IncludedParams

                    UInt16 includedParams = 0;
                    // The 16-bit mask written by GetBitMaskFromParamsList is read back here.
                    if (!ByteStreamUtilities.BSRead(out includedParams, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    // Decodes the mask into ParamsList. Every key in BitParamsTable gets a value,
                    // true or false, from its bit.
                    SetParamsListFromBitMask(includedParams);
                }
            }
            return true;
        }

        /// <summary>
        /// Reads a result record in this order: length, type byte, name, one skipped byte, tagged
        /// result code, tagged x and y, a tagged angle from 2.1, ten skipped bytes from 3.0, then a
        /// payload that depends on the result. The position is written back into the ROI. The
        /// measured value, edge variation and found points are stored only for TOOL_SUCCESS and
        /// TOOL_ERROR.
        /// </summary>
        public bool SetResultFromStream(
                ref Byte[] stream,
                ref int offset,
                string version)
        {
            if (stream == null)
                throw new SYMENIAToolException("", ToolType);

            int length = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out length, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // The same type-byte check as in SetParamsFromStream. The name read next is not
            // compared with ToolName here, whereas SetFastResultFromStream does compare it.
            if (Convert.ToInt32(stream[offset++]) != (Int32)SYMENIAToolType.TOOL_CALIBRE)
                throw new SYMENIAToolException("", ToolType);
            string _ToolName = "";
            if (!ByteStreamUtilities.ReadString(out _ToolName, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // Skips the one byte that follows the name.
            ++offset;

            int result = 0;
            // Each offset += 1 before a value skips its type tag.
            offset += 1;
            if (!ByteStreamUtilities.ReadInt32LI(out result, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            int ext_x = 0;
            offset += 1;
            if (!ByteStreamUtilities.ReadInt32LI(out ext_x, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            int ext_y = 0;
            offset += 1;
            if (!ByteStreamUtilities.ReadInt32LI(out ext_y, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            Double extAlpha = 0.0;
            // The angle exists only from 2.1 on. For older versions extAlpha stays 0.0.
            if (InspVersion.CompareVersions(version, InspVersion.VERSION_2_1) >= 0)
            {
                offset += 1;
                if (!ByteStreamUtilities.ReadDoubleLI(out extAlpha, ref stream, ref offset))
                    throw new SYMENIAToolException("", ToolType);
            }

            // From 3.0 the record holds a width and a height of 5 bytes each (tag plus Int32);
            // they are skipped without being read.
            if (InspVersion.CompareVersions(version, InspVersion.VERSION_3_0) >= 0)
            {
                // width
                offset += 5;
                // height
                offset += 5;
            }

            //RifLocation
            if (UseDirection)
            {
                int locationX_Value;
                int locationY_Value;
                // Every case assigns ext_x and ext_y unchanged, so in direction mode the result
                // always becomes the top-left RifLocation.
                switch (DIRECTION)
                {
                    case (int)DIR_PARAM.LEFT_RIGHT:
                        locationX_Value = ext_x;
                        locationY_Value = ext_y;                        
                        break;

                    case (int)DIR_PARAM.TOP_BOTTOM:
                        locationX_Value = ext_x;
                        locationY_Value = ext_y;
                        break;
                    default:
                        locationX_Value = ext_x;
                        locationY_Value = ext_y;
                        break;
                }
                // The ROI position is updated before the result code is examined, whatever the
                // result.
                _toolRoi.RifLocation = new Point(locationX_Value, locationY_Value);
            }
            else
            {
                // In rotated mode, records from 2.1 on give the ROI centre and older ones give the
                // top-left corner. In both cases Alpha is overwritten, with 0.0 when no angle was
                // stored.
                if (InspVersion.CompareVersions(version, InspVersion.VERSION_2_1) >= 0)
                    _toolRoi.RifCenterLocation = new Point(ext_x, ext_y);
                else
                    _toolRoi.RifLocation = new Point(ext_x, ext_y);
                _toolRoi.Alpha = extAlpha;
            }

            // The result code selects the payload handling. TOOL_SUCCESS and TOOL_ERROR must be
            // constants to be usable as C# case labels.
            switch (result)
            {
                case SYMENIAToolResults.TOOL_SUCCESS:
                    int valore_calibro = 0;
                    offset += 1;
                    if (!ByteStreamUtilities.ReadInt32LI(out valore_calibro, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    VALORE_CALIBRO = valore_calibro;

                    int edgeVariation = 0;
                    offset += 1;
                    if (!ByteStreamUtilities.ReadInt32LI(out edgeVariation, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    EDGE_VARIATION = edgeVariation;

                    int pointsCount = 0;
                    offset += 1;
                    if (!ByteStreamUtilities.ReadInt32LI(out pointsCount, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    // Before allocating, the count is checked against the bytes left, at 10 bytes
                    // per point. For example, a count of 3 with 25 bytes left (25 / 10 = 2) throws
                    // instead of reading past the end.
                    CheckPointsCount(pointsCount, stream, offset);
                    PointF[] pnt = new PointF[pointsCount];

                    // Each point is two tagged Int32 values, x then y.
                    for (int i = 0; i < pnt.Length; i++)
                    {
                        int x_Value = 0;
                        int y_Value = 0;
                        offset += 1;
                        if (!ByteStreamUtilities.ReadInt32LI(out x_Value, ref stream, ref offset))
                            throw new SYMENIAToolException("", ToolType);
                        offset += 1;
                        if (!ByteStreamUtilities.ReadInt32LI(out y_Value, ref stream, ref offset))
                            throw new SYMENIAToolException("", ToolType);
                        // The integer coordinates are stored in a PointF, so the found positions
                        // always have whole-number values.
                        pnt[i] = new PointF(x_Value, y_Value);
                    }

                    Positions = pnt;
                    break;
                case SYMENIAToolResults.TOOL_ERROR:
                    valore_calibro = 0;
                    offset += 1;
                    if (!ByteStreamUtilities.ReadInt32LI(out valore_calibro, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    VALORE_CALIBRO = valore_calibro;

                    edgeVariation = 0;
                    offset += 1;
                    if (!ByteStreamUtilities.ReadInt32LI(out edgeVariation, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    EDGE_VARIATION = edgeVariation;

                    pointsCount = 0;
                    offset += 1;
                    if (!ByteStreamUtilities.ReadInt32LI(out pointsCount, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    CheckPointsCount(pointsCount, stream, offset);
                    pnt = new PointF[pointsCount];

                    for (int i = 0; i < pnt.Length; i++)
                    {
                        int x_Value = 0;
                        int y_Value = 0;
                        offset += 1;
                        if (!ByteStreamUtilities.ReadInt32LI(out x_Value, ref stream, ref offset))
                            throw new SYMENIAToolException("", ToolType);
                        offset += 1;
                        if (!ByteStreamUtilities.ReadInt32LI(out y_Value, ref stream, ref offset))
                            throw new SYMENIAToolException("", ToolType);
                        pnt[i] = new PointF(x_Value, y_Value);
                    }

                    // On error, the points are kept only if there are at least two and the first
                    // two differ. A single point, or two identical points such as (5,5),(5,5),
                    // leaves Positions null.
                    if (pnt != null)
                    {
                        // The two-point rule is applied only in the TOOL_ERROR branch;
                        // TOOL_SUCCESS stores whatever was read.
                        if (pnt.Length < 2 || pnt[0].Equals(pnt[1]))
                            pnt = null;
                    }
                    Positions = pnt;
                    break;
                // Any other result code skips the measured value and the edge variation (5 bytes
                // each) and sets VALORE_CALIBRO to 0. It leaves EDGE_VARIATION as it was, reads
                // the point list only to move offset forward, and sets Positions to null.
                default:
                    // Valore calibro
                    offset += 5;
                    VALORE_CALIBRO = 0;
                    // Edge
                    offset += 5;
                    pointsCount = 0;
                    offset += 1;
                    if (!ByteStreamUtilities.ReadInt32LI(out pointsCount, ref stream, ref offset))
                        throw new SYMENIAToolException("", ToolType);
                    CheckPointsCount(pointsCount, stream, offset);
                    pnt = new PointF[pointsCount];

                    for (int i = 0; i < pnt.Length; i++)
                    {
                        int x_Value = 0;
                        int y_Value = 0;
                        offset += 1;
                        if (!ByteStreamUtilities.ReadInt32LI(out x_Value, ref stream, ref offset))
                            throw new SYMENIAToolException("", ToolType);
                        offset += 1;
                        if (!ByteStreamUtilities.ReadInt32LI(out y_Value, ref stream, ref offset))
                            throw new SYMENIAToolException("", ToolType);
                        pnt[i] = new PointF(x_Value, y_Value);
                    }

                    // The points parsed in this branch are dropped; only offset benefits from
                    // reading them.
                    Positions = null;
                    break;
            }

            // IntResult is set last, after every read has succeeded. If an exception occurs
            // earlier, the previous IntResult is kept, but the ROI position may already have
            // changed.
            IntResult = result;

            return true;
        }

        /// <summary> Scrittura risultato fast </summary>
        /// <param name="stream"> Stream raccolta </param>
        /// <param name="offset"> Offset in scrittura </param>
        /// <param name="version"> Versione del file inspection </param>
        /// <returns></returns>
        public bool SetFastResultFromStream(
                    ref Byte[] stream,
                    ref int offset,
                    string version)
        {
            // Reads a compact result with no length prefix: type byte, a name that must equal
            // ToolName, an untagged Int32 result, and an untagged double execution time. It then
            // either reads the counters from the stream (3.0 and later) or updates them locally.
            if (stream == null)
                throw new SYMENIAToolException("", ToolType);

            // The record starts directly with the type byte, unlike the parameter and full-result
            // records, which begin with a length.
            if (Convert.ToInt32(stream[offset++]) != (Int32)SYMENIAToolType.TOOL_CALIBRE)
                throw new SYMENIAToolException("", ToolType);

            String _ToolName = "";
            if (!ByteStreamUtilities.ReadString(out _ToolName, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            // A name mismatch throws, so a fast result is applied only to the tool it names.
            // String Equals here is an ordinal, case-sensitive comparison.
            if (!_ToolName.Equals(ToolName))
                throw new SYMENIAToolException("", ToolType);

            // The result and execution time carry no type tag in this record, unlike
            // SetResultFromStream.
            int result = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out result, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            IntResult = result;

            // Execution Time
            double execTime = 0.0;
            // ExecutionTime is replaced by each record; it is not accumulated.
            if (!ByteStreamUtilities.ReadDoubleLI(out execTime, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            ExecutionTime = execTime;

            // From 3.0 the counters come from the stream and replace the local values. For older
            // versions this tool counts results itself: 0 is a pass and any other value a fail.
            // For example, results 0, 2, 0 give PartCounter 3, PartPassCounter 2 and
            // PartFailCounter 1.
            if (InspVersion.CompareVersions(version, InspVersion.VERSION_3_0) >= 0)
                return ReadFastResult_30(ref stream, ref offset);
            else
            {
                // Local counting requires each record to be read only once; reading the same
                // record twice counts it twice.
                ++PartCounter;
                if (IntResult == 0)
                    ++PartPassCounter;
                else
                    ++PartFailCounter;
            }

            return true;
        }

        /// <summary> Scrittura fast result v30 </summary>
        /// <param name="stream"> Stream </param>
        /// <param name="offset"> Index </param>
        /// <returns> Esito </returns>
        public bool ReadFastResult_30(ref Byte[] stream, ref int offset)
        {
            // PartCounter
            if (!ByteStreamUtilities.ReadInt32LI(out PartCounter, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // PartPassCounter
            if (!ByteStreamUtilities.ReadInt32LI(out PartPassCounter, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);
            // PartFailCounter
            if (!ByteStreamUtilities.ReadInt32LI(out PartFailCounter, ref stream, ref offset))
                throw new SYMENIAToolException("", ToolType);

            return true;
        }

        #endregion

        #region Inspection Configuration
        /// <summary> Visualizzazione parametri dell'elemento </summary>
        public string[] ToStringArray(System.Globalization.CultureInfo culture)
        {
            // Labels are looked up by key in the resource set named here, for the given culture. A
            // key that is not found makes GetString return null, which string concatenation treats
            // as an empty string.
            ResourceManager resLiveImgManager = new ResourceManager("InspmanagerDLL.Labels.DS.SYMENIAInspection.culture", GetType().Assembly);
            string[] statistics;
            // With USE_DIRECTION the array has 10 lines, the last one being the direction; without
            // it there are 9.
            if (USE_DIRECTION)
                statistics = new string[10];
            else
                statistics = new string[9];
            
            statistics[0] = ToolName;
            statistics[1] = resLiveImgManager.GetString("inspParams_toolType", culture) + " " + resLiveImgManager.GetString(ParamsTable.GetToolTypeAsString(ToolType), culture);
            statistics[2] = resLiveImgManager.GetString("inspParams_toolCalc", culture) + " " + VALORE_CALIBRO;
            // DIST_MIN and DIST_MAX are shown rounded with Convert.ToInt32, which rounds halves to
            // even. For example, 12.5 shows as 12 and 13.5 as 14.
            statistics[3] = resLiveImgManager.GetString("inspParams_toolExpMin", culture) + " " + Convert.ToInt32(DIST_MIN);
            statistics[4] = resLiveImgManager.GetString("inspParams_toolExpMax", culture) + " " + Convert.ToInt32(DIST_MAX);
            // EDGE_VARIATION is converted to a byte to find its label key, so a value outside 0 to
            // 255 throws OverflowException.
            statistics[5] = resLiveImgManager.GetString("inspParams_toolVarType", culture) + " " + resLiveImgManager.GetString(ParamsTable.GetEdgeLoactorVariationTypeAsString(Convert.ToByte(EDGE_VARIATION)), culture);
            // Sensitivity is shown as 100 minus THRESHOLD_SEARCH. For example, 30 shows as 70%.
            statistics[6] = resLiveImgManager.GetString("inspParams_toolSensitivity", culture) + " " + (100 - THRESHOLD_SEARCH) + "%";
            statistics[7] = resLiveImgManager.GetString("inspParams_toolNoiseReject", culture) + " " + THRESHOLD_ASS;
            // Only the first two found points are shown, each rounded to integers. A null
            // Positions, or fewer than two points, shows the none label instead.
            if (Positions != null && Positions.Length > 1)
                statistics[8] = resLiveImgManager.GetString("inspParams_toolPointsFount", culture)
                    + " [" + Convert.ToInt32(Positions[0].X) + "," + Convert.ToInt32(Positions[0].Y) + "]"
                    + " [" + Convert.ToInt32(Positions[1].X) + "," + Convert.ToInt32(Positions[1].Y) + "]";
            else
                statistics[8] = resLiveImgManager.GetString("inspParams_toolPointsFount", culture) + " " + resLiveImgManager.GetString("inspParams_none", culture);
            // The direction label key is "calDir_" followed by the integer value of DIRECTION.
            if (USE_DIRECTION)
                statistics[9] = resLiveImgManager.GetString("inspParams_toolDirection", culture) + " " + resLiveImgManager.GetString("calDir_" + DIRECTION.ToString(), culture);
            return statistics;
        }

        /// <summary> Visualizzazione parametri dell'elemento </summary>
        public string[] ToStringArray(System.Globalization.CultureInfo culture, Boolean statitics)
        {
            // With statitics true, the list leaves out the measured value and the found points: 8
            // lines with direction and 7 without. With false, it returns the full list from the
            // other overload.
            if (statitics)
            {
                ResourceManager resLiveImgManager = new ResourceManager("InspmanagerDLL.Labels.DS.SYMENIAInspection.culture", GetType().Assembly);
                string[] statistics;
                // Index 7 is filled only when the direction line exists; otherwise the array ends
                // at index 6.
                if (USE_DIRECTION)
                    statistics = new string[8];
                else
                    statistics = new string[7];
                statistics[0] = ToolName;
                statistics[1] = resLiveImgManager.GetString("inspParams_toolType", culture) + " " + resLiveImgManager.GetString(ParamsTable.GetToolTypeAsString(ToolType), culture);
                statistics[2] = resLiveImgManager.GetString("inspParams_toolExpMin", culture) + " " + Convert.ToInt32(DIST_MIN);
                statistics[3] = resLiveImgManager.GetString("inspParams_toolExpMax", culture) + " " + Convert.ToInt32(DIST_MAX);
                statistics[4] = resLiveImgManager.GetString("inspParams_toolVarType", culture) + " " + resLiveImgManager.GetString(ParamsTable.GetEdgeLoactorVariationTypeAsString(Convert.ToByte(EDGE_VARIATION)), culture);
                statistics[5] = resLiveImgManager.GetString("inspParams_toolSensitivity", culture) + " " + (100 - THRESHOLD_SEARCH) + "%";
                statistics[6] = resLiveImgManager.GetString("inspParams_toolNoiseReject", culture) + " " + THRESHOLD_ASS;
                if (USE_DIRECTION)
                    statistics[7] = resLiveImgManager.GetString("inspParams_toolDirection", culture) + " " + resLiveImgManager.GetString("calDir_" + DIRECTION.ToString(), culture);
                return statistics;
            }
            else
                return ToStringArray(culture);
        }

        /// <summary>Gets or sets the TALRONOR flags.</summary>
        /// <value>The TALRONOR flags.</value>
        public string[] TALRONOR_Flags
        {
            // Returns six "label:value" strings for the adjustable flags, in a fixed order. The
            // setter depends on that order and ignores the labels. The EdgeVariation,
            // ThresholdBar, Tollerance, NotGate and Name flags are not part of this list.
            get
            {
                return new string[] { "Roi:"      + Convert.ToString(Roi_Adjustable),
                                      "Threshold_Absolute (Noise rejection):"  + Convert.ToString(ThresholdAss_Adjustable),
                          "Threshold_Search (Sensitivity):"    + Convert.ToString(ThresholdSearch_Adjustable),
                          "DistMin:"  + Convert.ToString(DistMin_Adjustable),
                          "DistMax:"    + Convert.ToString(DistMax_Adjustable),
                          "Tipo Calibro:"  + Convert.ToString(TipoCalibro_Adjustable)
                                   };
            }
            // Reads entries 0 to 5 by position and splits each on ':'. The array must have at
            // least six entries, otherwise IndexOutOfRangeException is thrown.
            set
            {
                string[] strings = value;
                string[] strTmp = strings[0].Split(':');

                // An entry is applied only when it splits into exactly two parts. For example,
                // "DistMin:False" sets the flag to false, while "DistMin" alone or "a:b:c" is
                // skipped. A second part that Convert.ToBoolean cannot parse throws
                // FormatException.
                if (strTmp.Length == 2)
                    Roi_Adjustable = Convert.ToBoolean(strTmp[1]);

                strTmp = strings[1].Split(':');

                if (strTmp.Length == 2)
                    ThresholdAss_Adjustable = Convert.ToBoolean(strTmp[1]);

                strTmp = strings[2].Split(':');

                if (strTmp.Length == 2)
                    ThresholdSearch_Adjustable = Convert.ToBoolean(strTmp[1]);

                strTmp = strings[3].Split(':');

                if (strTmp.Length == 2)
                    DistMin_Adjustable = Convert.ToBoolean(strTmp[1]);

                strTmp = strings[4].Split(':');

                if (strTmp.Length == 2)
                    DistMax_Adjustable = Convert.ToBoolean(strTmp[1]);

                strTmp = strings[5].Split(':');

                if (strTmp.Length == 2)
                    TipoCalibro_Adjustable = Convert.ToBoolean(strTmp[1]);
            }
        }

        /// <summary>
        /// Dispatches by version: up to 1.2 the plain layout, after 1.2 up to 2.1 the flagged
        /// layout, 2.2 adds the connected inputs, and 3.0 or later adds the name flag and the
        /// result settings.
        /// </summary>
        public bool GetParamsAsXmlNode(
                        ref XmlDocument xmlDocument,
                        ref XmlElement bToolNode,
                        string version)
        {
            // The ranges here differ from the binary dispatch: 2.1 and any version between 1.2 and
            // 2.0 share GetParamsAsXmlNode_20.
            if (InspVersion.CompareVersions(version, InspVersion.VERSION_1_2) <= 0)
                return GetParamsAsXmlNode_10(ref xmlDocument, ref bToolNode);
            else if (InspVersion.CompareVersions(version, InspVersion.VERSION_2_1) <= 0)
                return GetParamsAsXmlNode_20(ref xmlDocument, ref bToolNode);
            else if (InspVersion.CompareVersions(version, InspVersion.VERSION_2_2) <= 0)
                return GetParamsAsXmlNode_22(ref xmlDocument, ref bToolNode);
            else if (InspVersion.CompareVersions(version, InspVersion.VERSION_3_0) >= 0)
                return GetParamsAsXmlNode_30(ref xmlDocument, ref bToolNode);

            // A version above 2.2 and below 3.0 matches no branch, and the method returns false
            // without touching the node.
            return false;
        }

        /// <summary> Get parametri in xml per la versione 1.0 </summary>
        /// <param name="xmlDocument"></param>
        /// <param name="ecNode"></param>
        /// <returns></returns>
        private bool GetParamsAsXmlNode_10(ref XmlDocument xmlDocument, ref XmlElement ecNode)
        {
            // Null arguments throw. An existing tool node is emptied with RemoveAll, which removes
            // its attributes as well as its children, before the content is rebuilt.
            if (xmlDocument == null || ecNode == null)
                throw new SYMENIAToolException("", ToolType);
            // Rebuilding from an empty node means a repeated call replaces the content instead of
            // appending a second copy.
            if (ecNode.ChildNodes.Count != 0)
                ecNode.RemoveAll();

            // Tipo
            XmlElement toolTypeNode = xmlDocument.CreateElement(TypeNodeName);           
            toolTypeNode.InnerText = ParamsTable.GetToolTypeAsString(ToolType);           
            ecNode.AppendChild(toolTypeNode);

            // name
            XmlElement toolNameNode = xmlDocument.CreateElement(NameNodeName);
            toolNameNode.InnerText = _toolName;
            ecNode.AppendChild(toolNameNode);

            // parametri
            XmlElement toolInputParamNode = xmlDocument.CreateElement(ParamsNodeName);
            ecNode.AppendChild(toolInputParamNode);

            // Roi
            XmlElement toolInputParamRoi = xmlDocument.CreateElement(RoiNodeName);
            toolInputParamNode.AppendChild(toolInputParamRoi);
            XmlElement xRoiNode = xmlDocument.CreateElement(XRoiNodeName);
            // The ROI is written from RifLocation and RifSize as they are, without the
            // width/height swap that the 1.x binary writer applies for TOP_BOTTOM.
            xRoiNode.InnerText = _toolRoi.RifLocation.X.ToString();
            toolInputParamRoi.AppendChild(xRoiNode);
            XmlElement yRoiNode = xmlDocument.CreateElement(YRoiNodeName);
            yRoiNode.InnerText = _toolRoi.RifLocation.Y.ToString();
            toolInputParamRoi.AppendChild(yRoiNode);
            XmlElement wRoiNode = xmlDocument.CreateElement(WRoiNodeName);
            wRoiNode.InnerText = _toolRoi.RifSize.Width.ToString();
            toolInputParamRoi.AppendChild(wRoiNode);
            XmlElement hRoiNode = xmlDocument.CreateElement(HRoiNodeName);
            hRoiNode.InnerText = _toolRoi.RifSize.Height.ToString();
            toolInputParamRoi.AppendChild(hRoiNode);
            XmlElement alphaRoiNode = xmlDocument.CreateElement(AlphaRoiNodeName);
            // The angle is written in degrees: 90 for TOP_BOTTOM, 0 otherwise.
            // SetParamsFromXmlNode maps 0 and 180 back to LEFT_RIGHT, and 90 and 270 to
            // TOP_BOTTOM.
            Double alpha = 0.0;
            switch (DIRECTION)
            {
                case (int)DIR_PARAM.TOP_BOTTOM:
                    alpha = 90.0;
                    break;
            }
            // Double.ToString without a provider formats with the current culture.
            alphaRoiNode.InnerText = alpha.ToString();
            toolInputParamRoi.AppendChild(alphaRoiNode);
            XmlElement shapeRoiNode = xmlDocument.CreateElement(ShapeRoiNodeName);
            // The shape type is written for 1.x too. The loader parses it for every version but
            // applies it only from 2.1.
            shapeRoiNode.InnerText = _toolRoi.Type.ToString();
            toolInputParamRoi.AppendChild(shapeRoiNode);

            // EDGE_VARIATION
            XmlElement inputEdgeVariation = xmlDocument.CreateElement(InputParamNodeName);
            // Each parameter is a param element with name and value children, in the same order as
            // the binary layout. LoadXmlInputParams_10 matches them by name, so their order does
            // not matter when loading.
            XmlElement nameEdgeVariation = xmlDocument.CreateElement(InputParamNameNodeName);
            nameEdgeVariation.InnerText = EdgeVariationNodeNameInnerText;
            inputEdgeVariation.AppendChild(nameEdgeVariation);
            XmlElement valueEdgeVariation = xmlDocument.CreateElement(InputParamValueNodeName);
            valueEdgeVariation.InnerText = EDGE_VARIATION.ToString();
            inputEdgeVariation.AppendChild(valueEdgeVariation);
            toolInputParamNode.AppendChild(inputEdgeVariation);

            // THRESHOLD_ASS
            XmlElement inputThresholdAss = xmlDocument.CreateElement(InputParamNodeName);
            XmlElement nameThresholdAss = xmlDocument.CreateElement(InputParamNameNodeName);
            nameThresholdAss.InnerText = ThresholdAssNodeNameInnerText;
            inputThresholdAss.AppendChild(nameThresholdAss);
            XmlElement valueThresholdAss = xmlDocument.CreateElement(InputParamValueNodeName);
            valueThresholdAss.InnerText = THRESHOLD_ASS.ToString();
            inputThresholdAss.AppendChild(valueThresholdAss);
            toolInputParamNode.AppendChild(inputThresholdAss);

            // THRESHOLD_SEARCH
            XmlElement inputThresholdSearch = xmlDocument.CreateElement(InputParamNodeName);
            XmlElement nameThresholdSearch = xmlDocument.CreateElement(InputParamNameNodeName);
            nameThresholdSearch.InnerText = ThresholdSearchNodeNameInnerText;
            inputThresholdSearch.AppendChild(nameThresholdSearch);
            XmlElement valueThresholdSearch = xmlDocument.CreateElement(InputParamValueNodeName);
            valueThresholdSearch.InnerText = THRESHOLD_SEARCH.ToString();
            inputThresholdSearch.AppendChild(valueThresholdSearch);
            toolInputParamNode.AppendChild(inputThresholdSearch);

            // THRESHOLD_BAR
            XmlElement inputThresholdBar = xmlDocument.CreateElement(InputParamNodeName);
            XmlElement nameThresholdBar = xmlDocument.CreateElement(InputParamNameNodeName);
            nameThresholdBar.InnerText = ThresholdBarNodeNameInnerText;
            inputThresholdBar.AppendChild(nameThresholdBar);
            XmlElement valueThresholdBar = xmlDocument.CreateElement(InputParamValueNodeName);
            valueThresholdBar.InnerText = THRESHOLD_BAR.ToString();
            inputThresholdBar.AppendChild(valueThresholdBar);
            toolInputParamNode.AppendChild(inputThresholdBar);

            // DIST_MIN
            XmlElement inputDistMin = xmlDocument.CreateElement(InputParamNodeName);
            XmlElement nameDistMin = xmlDocument.CreateElement(InputParamNameNodeName);
            nameDistMin.InnerText = DistMinNodeNameInnerText;
            inputDistMin.AppendChild(nameDistMin);
            XmlElement valueDistMin = xmlDocument.CreateElement(InputParamValueNodeName);
            valueDistMin.InnerText = DIST_MIN.ToString();
            inputDistMin.AppendChild(valueDistMin);
            toolInputParamNode.AppendChild(inputDistMin);

            // DIST_MAX
            XmlElement inputDistMax = xmlDocument.CreateElement(InputParamNodeName);
            XmlElement nameDistMax = xmlDocument.CreateElement(InputParamNameNodeName);
            nameDistMax.InnerText = DistMaxNodeNameInnerText;
            inputDistMax.AppendChild(nameDistMax);
            XmlElement valueDistMax = xmlDocument.CreateElement(InputParamValueNodeName);
            valueDistMax.InnerText = DIST_MAX.ToString();
            inputDistMax.AppendChild(valueDistMax);
            toolInputParamNode.AppendChild(inputDistMax);

            // TOLLERANCE
            XmlElement inputTollerance = xmlDocument.CreateElement(InputParamNodeName);
            XmlElement nameTollerance = xmlDocument.CreateElement(InputParamNameNodeName);
            nameTollerance.InnerText = TolleranceNodeNameInnerText;
            inputTollerance.AppendChild(nameTollerance);
            XmlElement valueTollerance = xmlDocument.CreateElement(InputParamValueNodeName);
            valueTollerance.InnerText = TOLLERANCE.ToString();
            inputTollerance.AppendChild(valueTollerance);
            toolInputParamNode.AppendChild(inputTollerance);

            // TIPO_CALIBRO
            XmlElement inputTipoCalibro = xmlDocument.CreateElement(InputParamNodeName);
            XmlElement nameTipoCalibro = xmlDocument.CreateElement(InputParamNameNodeName);
            nameTipoCalibro.InnerText = TipoCalibroNodeNameInnerText;
            inputTipoCalibro.AppendChild(nameTipoCalibro);
            XmlElement valueTipoCalibro = xmlDocument.CreateElement(InputParamValueNodeName);
            valueTipoCalibro.InnerText = TIPO_CALIBRO.ToString();
            inputTipoCalibro.AppendChild(valueTipoCalibro);
            toolInputParamNode.AppendChild(inputTipoCalibro);

            return true;
        }

        /// <summary> Get parametri in xml per la versione 2.0 </summary>
        /// <param name="xmlDocument"></param>
        /// <param name="ecNode"></param>
        /// <returns></returns>
        public bool GetParamsAsXmlNode_20(ref XmlDocument xmlDocument, ref XmlElement ecNode)
        {
            // Used for versions after 1.2 up to 2.1. The ROI node comes from CreateRoiParamNode
            // with the Roi_Adjustable text. The explicit angle overload is used only in direction
            // mode; otherwise the overload without an angle is called.
            if (xmlDocument == null || ecNode == null)
                throw new SYMENIAToolException("", ToolType);
            if (ecNode.ChildNodes.Count != 0)
                ecNode.RemoveAll();

            // Tipo
            XmlElement toolTypeNode = xmlDocument.CreateElement(TypeNodeName);
            toolTypeNode.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            ecNode.AppendChild(toolTypeNode);

            // name
            XmlElement toolNameNode = xmlDocument.CreateElement(NameNodeName);
            toolNameNode.InnerText = _toolName;
            ecNode.AppendChild(toolNameNode);

            // parametri
            XmlElement toolInputParamNode = xmlDocument.CreateElement(ParamsNodeName);
            ecNode.AppendChild(toolInputParamNode);

            // Roi
            XmlElement toolInputParamRoi;
            // In direction mode the angle passed is 90 for TOP_BOTTOM and 0 otherwise, the same
            // rule as the 1.x XML writer.
            if (UseDirection)
            {
                Double alpha = 0.0;
                switch (DIRECTION)
                {
                    case (int)DIR_PARAM.TOP_BOTTOM:
                        alpha = 90.0;
                        break;
                }
                // The adjustable flag is passed as bool text ("True" or "False"), which the loader
                // reads back with Convert.ToBoolean.
                toolInputParamRoi = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable), alpha);
            }
            else
                toolInputParamRoi = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable));
            toolInputParamNode.AppendChild(toolInputParamRoi);

            // NotGate
            XmlElement inputReversed = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ReversedNodeNameInnerText, Convert.ToString(NotGate), Convert.ToString(NotGate_Adjustable));
            // NotGate is stored under the reversed_logic key, with NotGate_Adjustable as its
            // adjustable child.
            toolInputParamNode.AppendChild(inputReversed);

            // EDGE_VARIATION
            XmlElement inputEdgeVariation = ByteStreamUtilities.CreateInputParamNode(xmlDocument, EdgeVariationNodeNameInnerText, Convert.ToString(EDGE_VARIATION), Convert.ToString(EdgeVariation_Adjustable));
            toolInputParamNode.AppendChild(inputEdgeVariation);

            // THRESHOLD_ASS
            XmlElement inputThresholdAss = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ThresholdAssNodeNameInnerText, Convert.ToString(THRESHOLD_ASS), Convert.ToString(ThresholdAss_Adjustable));
            toolInputParamNode.AppendChild(inputThresholdAss);

            // THRESHOLD_SEARCH
            XmlElement inputThresholdSearch = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ThresholdSearchNodeNameInnerText, Convert.ToString(THRESHOLD_SEARCH), Convert.ToString(ThresholdSearch_Adjustable));
            toolInputParamNode.AppendChild(inputThresholdSearch);

            // THRESHOLD_BAR
            XmlElement inputThresholdBar = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ThresholdBarNodeNameInnerText, Convert.ToString(THRESHOLD_BAR), Convert.ToString(ThresholdBar_Adjustable));
            toolInputParamNode.AppendChild(inputThresholdBar);

            // DIST_MIN
            XmlElement inputDistMin = ByteStreamUtilities.CreateInputParamNode(xmlDocument, DistMinNodeNameInnerText, Convert.ToString(DIST_MIN), Convert.ToString(DistMin_Adjustable));
            toolInputParamNode.AppendChild(inputDistMin);

            // DIST_MAX
            XmlElement inputDistMax = ByteStreamUtilities.CreateInputParamNode(xmlDocument, DistMaxNodeNameInnerText, Convert.ToString(DIST_MAX), Convert.ToString(DistMax_Adjustable));
            toolInputParamNode.AppendChild(inputDistMax);

            // TOLLERANCE
            XmlElement inputTollerance = ByteStreamUtilities.CreateInputParamNode(xmlDocument, TolleranceNodeNameInnerText, Convert.ToString(TOLLERANCE), Convert.ToString(Tollerance_Adjustable));
            toolInputParamNode.AppendChild(inputTollerance);

            // TIPO_CALIBRO
            XmlElement inputTipoCalibro = ByteStreamUtilities.CreateInputParamNode(xmlDocument, TipoCalibroNodeNameInnerText, Convert.ToString(TIPO_CALIBRO), Convert.ToString(TipoCalibro_Adjustable));
            toolInputParamNode.AppendChild(inputTipoCalibro);

            // ShapeX
            XmlElement inputShapeX = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext,
                Convert.ToString(TopLeftX), Convert.ToString(Input_Adjustable));
            // Both shape coordinates carry Input_Adjustable as their adjustable text in this
            // layout. The loaders read only the values of these params.
            toolInputParamNode.AppendChild(inputShapeX);

            // ShapeY
            XmlElement inputShapeY = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText,
                Convert.ToString(TopLeftY), Convert.ToString(Input_Adjustable));
            toolInputParamNode.AppendChild(inputShapeY);
            return true;
        }

        /// <summary> Get parametri in xml per la versione 2.2 </summary>
        /// <param name="xmlDocument"></param>
        /// <param name="ecNode"></param>
        /// <returns></returns>
        public bool GetParamsAsXmlNode_22(ref XmlDocument xmlDocument, ref XmlElement ecNode)
        {
            // The same as the 2.0 layout, plus one input_name param per connected input, written
            // with no adjustable text.
            if (xmlDocument == null || ecNode == null)
                throw new SYMENIAToolException("", ToolType);
            if (ecNode.ChildNodes.Count != 0)
                ecNode.RemoveAll();

            // Tipo
            XmlElement toolTypeNode = xmlDocument.CreateElement(TypeNodeName);
            toolTypeNode.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            ecNode.AppendChild(toolTypeNode);

            // name
            XmlElement toolNameNode = xmlDocument.CreateElement(NameNodeName);
            toolNameNode.InnerText = _toolName;
            ecNode.AppendChild(toolNameNode);

            // parametri
            XmlElement toolInputParamNode = xmlDocument.CreateElement(ParamsNodeName);
            ecNode.AppendChild(toolInputParamNode);

            // Roi
            XmlElement toolInputParamRoi;
            if (UseDirection)
            {
                Double alpha = 0.0;
                switch (DIRECTION)
                {
                    case (int)DIR_PARAM.TOP_BOTTOM:
                        alpha = 90.0;
                        break;
                }
                toolInputParamRoi = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable), alpha);
            }
            else
                toolInputParamRoi = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable));
            toolInputParamNode.AppendChild(toolInputParamRoi);

            // NotGate
            XmlElement inputReversed = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ReversedNodeNameInnerText, Convert.ToString(NotGate), Convert.ToString(NotGate_Adjustable));
            toolInputParamNode.AppendChild(inputReversed);

            // EDGE_VARIATION
            XmlElement inputEdgeVariation = ByteStreamUtilities.CreateInputParamNode(xmlDocument, EdgeVariationNodeNameInnerText, Convert.ToString(EDGE_VARIATION), Convert.ToString(EdgeVariation_Adjustable));
            toolInputParamNode.AppendChild(inputEdgeVariation);

            // THRESHOLD_ASS
            XmlElement inputThresholdAss = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ThresholdAssNodeNameInnerText, Convert.ToString(THRESHOLD_ASS), Convert.ToString(ThresholdAss_Adjustable));
            toolInputParamNode.AppendChild(inputThresholdAss);

            // THRESHOLD_SEARCH
            XmlElement inputThresholdSearch = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ThresholdSearchNodeNameInnerText, Convert.ToString(THRESHOLD_SEARCH), Convert.ToString(ThresholdSearch_Adjustable));
            toolInputParamNode.AppendChild(inputThresholdSearch);

            // THRESHOLD_BAR
            XmlElement inputThresholdBar = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ThresholdBarNodeNameInnerText, Convert.ToString(THRESHOLD_BAR), Convert.ToString(ThresholdBar_Adjustable));
            toolInputParamNode.AppendChild(inputThresholdBar);

            // DIST_MIN
            XmlElement inputDistMin = ByteStreamUtilities.CreateInputParamNode(xmlDocument, DistMinNodeNameInnerText, Convert.ToString(DIST_MIN), Convert.ToString(DistMin_Adjustable));
            toolInputParamNode.AppendChild(inputDistMin);

            // DIST_MAX
            XmlElement inputDistMax = ByteStreamUtilities.CreateInputParamNode(xmlDocument, DistMaxNodeNameInnerText, Convert.ToString(DIST_MAX), Convert.ToString(DistMax_Adjustable));
            toolInputParamNode.AppendChild(inputDistMax);

            // TOLLERANCE
            XmlElement inputTollerance = ByteStreamUtilities.CreateInputParamNode(xmlDocument, TolleranceNodeNameInnerText, Convert.ToString(TOLLERANCE), Convert.ToString(Tollerance_Adjustable));
            toolInputParamNode.AppendChild(inputTollerance);

            // TIPO_CALIBRO
            XmlElement inputTipoCalibro = ByteStreamUtilities.CreateInputParamNode(xmlDocument, TipoCalibroNodeNameInnerText, Convert.ToString(TIPO_CALIBRO), Convert.ToString(TipoCalibro_Adjustable));
            toolInputParamNode.AppendChild(inputTipoCalibro);

            // Found Inputs
            foreach (LogicalTool logicalTool in inputs)
            {
                // Only inputs also present in allowedInputs are written, in the order they appear
                // in inputs.
                if (allowedInputs.Contains(logicalTool))
                {
                    // The value stored is the input's index in allowedInputs, not a name, matching
                    // what the binary writers store.
                    int logicalToolindex = allowedInputs.IndexOf(logicalTool);
                    // This overload gets no adjustable argument, so these params carry only name
                    // and value.
                    XmlElement inputFoundInputNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText, Convert.ToString(logicalToolindex));                    
                    toolInputParamNode.AppendChild(inputFoundInputNode);
                }
            }

            // ShapeX
            XmlElement inputShapeX = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext,
                Convert.ToString(TopLeftX), Convert.ToString(Input_Adjustable));
            toolInputParamNode.AppendChild(inputShapeX);

            // ShapeY
            XmlElement inputShapeY = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText,
                Convert.ToString(TopLeftY), Convert.ToString(Input_Adjustable));
            toolInputParamNode.AppendChild(inputShapeY);
            return true;
        }

        /// <summary> Get parametri in xml per la versione 3.0 </summary>
        /// <param name="xmlDocument"></param>
        /// <param name="ecNode"></param>
        /// <returns></returns>
        public bool GetParamsAsXmlNode_30(ref XmlDocument xmlDocument, ref XmlElement ecNode)
        {
            // The 3.0 layout. It adds a name_adjustable element beside the name, gives each
            // connected input the Input_Adjustable flag, writes the shape coordinates without a
            // flag, and appends get_results and the included_params mask.
            if (xmlDocument == null || ecNode == null)
                throw new SYMENIAToolException("", ToolType);
            if (ecNode.ChildNodes.Count != 0)
                ecNode.RemoveAll();

            // Tipo
            XmlElement toolTypeNode = xmlDocument.CreateElement(TypeNodeName);
            toolTypeNode.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            ecNode.AppendChild(toolTypeNode);

            // name
            XmlElement toolNameNode = xmlDocument.CreateElement(NameNodeName);
            toolNameNode.InnerText = _toolName;
            ecNode.AppendChild(toolNameNode);

            // name_adjustable
            XmlElement toolNameAdjustableNode = xmlDocument.CreateElement(NameAdjustableNodeName);
            // bool.ToString gives "True" or "False", which Convert.ToBoolean reads back in
            // SetParamsFromXmlNode.
            toolNameAdjustableNode.InnerText = Name_Adjustable.ToString();
            ecNode.AppendChild(toolNameAdjustableNode);

            // parametri
            XmlElement toolInputParamNode = xmlDocument.CreateElement(ParamsNodeName);
            ecNode.AppendChild(toolInputParamNode);

            // Roi
            XmlElement toolInputParamRoi;
            // The ROI rule is the same as in the 2.0 and 2.2 layouts: an explicit 0 or 90 only in
            // direction mode.
            if (UseDirection)
            {
                Double alpha = 0.0;
                switch (DIRECTION)
                {
                    case (int)DIR_PARAM.TOP_BOTTOM:
                        alpha = 90.0;
                        break;
                }
                toolInputParamRoi = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable), alpha);
            }
            else
                toolInputParamRoi = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable));
            toolInputParamNode.AppendChild(toolInputParamRoi);

            // NotGate
            XmlElement inputReversed = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ReversedNodeNameInnerText, Convert.ToString(NotGate), Convert.ToString(NotGate_Adjustable));
            toolInputParamNode.AppendChild(inputReversed);

            // EDGE_VARIATION
            XmlElement inputEdgeVariation = ByteStreamUtilities.CreateInputParamNode(xmlDocument, EdgeVariationNodeNameInnerText, Convert.ToString(EDGE_VARIATION), Convert.ToString(EdgeVariation_Adjustable));
            toolInputParamNode.AppendChild(inputEdgeVariation);

            // THRESHOLD_ASS
            XmlElement inputThresholdAss = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ThresholdAssNodeNameInnerText, Convert.ToString(THRESHOLD_ASS), Convert.ToString(ThresholdAss_Adjustable));
            toolInputParamNode.AppendChild(inputThresholdAss);

            // THRESHOLD_SEARCH
            XmlElement inputThresholdSearch = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ThresholdSearchNodeNameInnerText, Convert.ToString(THRESHOLD_SEARCH), Convert.ToString(ThresholdSearch_Adjustable));
            toolInputParamNode.AppendChild(inputThresholdSearch);

            // THRESHOLD_BAR
            XmlElement inputThresholdBar = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ThresholdBarNodeNameInnerText, Convert.ToString(THRESHOLD_BAR), Convert.ToString(ThresholdBar_Adjustable));
            toolInputParamNode.AppendChild(inputThresholdBar);

            // DIST_MIN
            XmlElement inputDistMin = ByteStreamUtilities.CreateInputParamNode(xmlDocument, DistMinNodeNameInnerText, Convert.ToString(DIST_MIN), Convert.ToString(DistMin_Adjustable));
            toolInputParamNode.AppendChild(inputDistMin);

            // DIST_MAX
            XmlElement inputDistMax = ByteStreamUtilities.CreateInputParamNode(xmlDocument, DistMaxNodeNameInnerText, Convert.ToString(DIST_MAX), Convert.ToString(DistMax_Adjustable));
            toolInputParamNode.AppendChild(inputDistMax);

            // TOLLERANCE
            XmlElement inputTollerance = ByteStreamUtilities.CreateInputParamNode(xmlDocument, TolleranceNodeNameInnerText, Convert.ToString(TOLLERANCE), Convert.ToString(Tollerance_Adjustable));
            toolInputParamNode.AppendChild(inputTollerance);

            // TIPO_CALIBRO
            XmlElement inputTipoCalibro = ByteStreamUtilities.CreateInputParamNode(xmlDocument, TipoCalibroNodeNameInnerText, Convert.ToString(TIPO_CALIBRO), Convert.ToString(TipoCalibro_Adjustable));
            toolInputParamNode.AppendChild(inputTipoCalibro);

            // Found Inputs
            foreach (LogicalTool logicalTool in inputs)
            {
                if (allowedInputs.Contains(logicalTool))
                {
                    int logicalToolindex = allowedInputs.IndexOf(logicalTool);
                    // Every connected input gets the same Input_Adjustable text, because the tool
                    // keeps a single flag for all of its inputs.
                    XmlElement inputFoundInputNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                        ConnectedInputNodeNameInnerText, Convert.ToString(logicalToolindex), Convert.ToString(Input_Adjustable));
                    toolInputParamNode.AppendChild(inputFoundInputNode);
                }
            }

            // ShapeX
            XmlElement inputShapeX = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext,
                Convert.ToString(TopLeftX));
            // The shape coordinates lose their adjustable text here, unlike the 2.0 and 2.2
            // layouts.
            toolInputParamNode.AppendChild(inputShapeX);

            // ShapeY
            XmlElement inputShapeY = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText,
                Convert.ToString(TopLeftY));
            toolInputParamNode.AppendChild(inputShapeY);
            
            // Get Results
            XmlElement inputGetResults = ByteStreamUtilities.CreateInputParamNode(xmlDocument, GetResultsNodeNameInnerText,
                Convert.ToString(GetResults), Convert.ToString(GetResult_Adjustable));
            toolInputParamNode.AppendChild(inputGetResults);

            // Included Params
            XmlElement inputIncludedParmas = ByteStreamUtilities.CreateInputParamNode(xmlDocument, IncludedParamsNodeNameInnerText,
                Convert.ToString(GetBitMaskFromParamsList()), Convert.ToString(IncludedParams_Adjustable));
            // The mask is written as decimal text, and LoadXmlInputParams_30 reads it back with
            // Convert.ToUInt16.
            toolInputParamNode.AppendChild(inputIncludedParmas);
            return true;
        }

        /// <summary>
        /// Loads a tool element written by GetParamsAsXmlNode: the name, an optional
        /// name_adjustable (3.0 and later), the roi element, then the param list passed to the
        /// version's loader. Required elements are taken with Item(0) and used directly. A missing
        /// name, params, roi or ROI child, or (from 2.0) a missing adjustable under roi, throws
        /// NullReferenceException on InnerText, and bad numbers throw from int.Parse.
        /// </summary>
        public bool SetParamsFromXmlNode(ref XmlElement ecNode, string version)
        {
            if (ecNode == null)
                throw new SYMENIAToolException("", ToolType);

            // Nome
            XmlElement toolNameNode = (XmlElement)ecNode.GetElementsByTagName(NameNodeName).Item(0);
            // GetElementsByTagName searches all descendants in document order, and the param
            // entries also contain name children. The tool's own name element must therefore come
            // before the params element to be picked as item 0, which the writers guarantee.
            ToolName = toolNameNode.InnerText;

            // Parametri
            XmlElement toolParamNode;
            XmlElement toolRoiNode;
            if (InspVersion.CompareVersions(version, InspVersion.VERSION_3_0) >= 0)
            {
                // name adjustable
                XmlElement toolNameAdjustableNode = (XmlElement)ecNode.GetElementsByTagName(NameAdjustableNodeName).Item(0);
                
                // A missing name_adjustable is only logged, and Name_Adjustable keeps its current
                // value.
                if (toolNameAdjustableNode != null)
                    Name_Adjustable = Convert.ToBoolean(toolNameAdjustableNode.InnerText);
                else
                    LogUtilities.NodeNotFoundMessage("Calibre", NameAdjustableNodeName);
            }

            // The params element must exist; toolParamNode is used below without a null check.
            toolParamNode = (XmlElement)ecNode.GetElementsByTagName(ParamsNodeName).Item(0);

            // The roi element is searched only under params.
            toolRoiNode = (XmlElement)toolParamNode.GetElementsByTagName(RoiNodeName).Item(0);
            // From 2.0 the roi element must contain an adjustable child; older files are read
            // without it.
            if (InspVersion.CompareVersions(version, InspVersion.VERSION_2_0) >= 0)
            {
                // The search is limited to the roi element, so the adjustable children of the
                // param entries are not found here.
                XmlElement roiAdjustableNode = (XmlElement)toolRoiNode.GetElementsByTagName(InputParamAdjustableNodeName).Item(0);
                Roi_Adjustable = Convert.ToBoolean(roiAdjustableNode.InnerText);
            }

            // XML from 2.1 on is always loaded in rotated mode, and older XML in direction mode.
            // No UseDirection value is read from the file.
            if (InspVersion.CompareVersions(version, InspVersion.VERSION_2_1) >= 0)
                UseDirection = false;
            else
                UseDirection = true;
            // A null ROI from the factory returns false, leaving the name and the flags already
            // applied.
            ROI toolRoi = SYMENIAToolFactory.CreateToolRoi(ToolType, !UseDirection);

            // Aggiorno direction in uso da parametri precedenti
            if (toolRoi == null)
                return false;
            {
                // The shape text is parsed for every version, so a shape element must exist even
                // in older files. It is applied to the ROI only from 2.1.
                int shape = int.Parse(((XmlElement)toolRoiNode.GetElementsByTagName(ShapeRoiNodeName).Item(0)).InnerText);
                if (InspVersion.CompareVersions(version, InspVersion.VERSION_2_1) >= 0)
                    toolRoi.Type = shape;

                int x_Value = int.Parse(((XmlElement)toolRoiNode.GetElementsByTagName(XRoiNodeName).Item(0)).InnerText);
                int y_Value = int.Parse(((XmlElement)toolRoiNode.GetElementsByTagName(YRoiNodeName).Item(0)).InnerText);
                int w_Value = int.Parse(((XmlElement)toolRoiNode.GetElementsByTagName(WRoiNodeName).Item(0)).InnerText);
                int h_Value = int.Parse(((XmlElement)toolRoiNode.GetElementsByTagName(HRoiNodeName).Item(0)).InnerText);
                // The angle text is in degrees, as the XML writers produce it, and is parsed with
                // DoubleParser.
                Double alpha = ByteStreamUtilities.DoubleParser(((XmlElement)toolRoiNode.GetElementsByTagName(AlphaRoiNodeName).Item(0)).InnerText);
                toolRoi.RifSize = new Size(w_Value, h_Value);
                // Both modes set RifLocation from x and y, so in rotated mode the stored x and y
                // are taken as the top-left location. The angle goes into Alpha afterwards.
                toolRoi.RifLocation = new Point(x_Value, y_Value);
                // Direction mode converts the angle to DIRECTION; rotated mode stores it as Alpha.
                if (UseDirection)
                {
                    ToolRoi = toolRoi;
                    // The angle is rounded to an integer number of degrees. 0 and 180 give
                    // LEFT_RIGHT; 90 and 270 give TOP_BOTTOM. Any other angle, for example 45,
                    // leaves DIRECTION at its previous value.
                    switch (Convert.ToInt32(alpha))
                    {
                        case 0:
                            DIRECTION = (int)DIR_PARAM.LEFT_RIGHT;
                            break;
                        case 180:
                            DIRECTION = (int)DIR_PARAM.LEFT_RIGHT;
                            break;

                        case 90:
                            DIRECTION = (int)DIR_PARAM.TOP_BOTTOM;
                            break;

                        case 270:
                            DIRECTION = (int)DIR_PARAM.TOP_BOTTOM;
                            break;
                        default:
                            break;
                    }
                }
                else
                    toolRoi.Alpha = alpha;
                // Assigned in both modes. In direction mode this repeats the earlier assignment
                // with the same object, after DIRECTION has been set.
                ToolRoi = toolRoi;
            }

            // Collects param elements at any depth under params, in document order. Each loader
            // applies them one by one, so for single-valued settings a repeated key ends with the
            // last value.
            XmlNodeList toolInputParams = toolParamNode.GetElementsByTagName(InputParamNodeName);

            // Loader dispatch, with the same ranges as GetParamsAsXmlNode.
            if (InspVersion.CompareVersions(version, InspVersion.VERSION_1_2) <= 0)
                return LoadXmlInputParams_10(toolInputParams);
            else if (InspVersion.CompareVersions(version, InspVersion.VERSION_2_1) <= 0)
                return LoadXmlInputParams_20(toolInputParams);
            else if (InspVersion.CompareVersions(version, InspVersion.VERSION_2_2) <= 0)
                return LoadXmlInputParams_22(toolInputParams);
            else if (InspVersion.CompareVersions(version, InspVersion.VERSION_3_0) >= 0)
                return LoadXmlInputParams_30(toolInputParams);

            // A version above 2.2 and below 3.0 returns false after the ROI and name have already
            // been applied.
            return false;
        }

        /// <summary> Get parametri in xml versione 1.0 </summary>
        /// <param name="paramList"></param>
        /// <returns></returns>
        private bool LoadXmlInputParams_10(XmlNodeList paramList)
        {
            // Parametri
            foreach (XmlNode param in paramList)
            {
                // Each param must have both a name and a value child, otherwise InnerText is
                // called on null. Integers are parsed with int.Parse, distances with DoubleParser,
                // and TOLLERANCE with int.Parse, so the tolerance text must be a whole number; for
                // example, "3" loads as 3.0.
                XmlElement inputParamNameNode = (XmlElement)((XmlElement)param).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement inputParamValueNode = (XmlElement)((XmlElement)param).GetElementsByTagName(InputParamValueNodeName).Item(0);
                String inputName = inputParamNameNode.InnerText;
                String inputValue = inputParamValueNode.InnerText;
                // The 1.x loader has no adjustable children and no reversed_logic key. Any other
                // name is logged as unknown under version 1.0.
                if (inputName.Equals(EdgeVariationNodeNameInnerText))                
                    EDGE_VARIATION          = int.Parse(inputValue);
                else if (inputName.Equals(ThresholdAssNodeNameInnerText))                
                    THRESHOLD_ASS           = int.Parse(inputValue);
                else if (inputName.Equals(ThresholdSearchNodeNameInnerText))
                    THRESHOLD_SEARCH        = int.Parse(inputValue);
                else if (inputName.Equals(ThresholdBarNodeNameInnerText))
                    THRESHOLD_BAR           = int.Parse(inputValue);
                else if (inputName.Equals(DistMinNodeNameInnerText))
                    DIST_MIN                = ByteStreamUtilities.DoubleParser(inputValue);
                else if (inputName.Equals(DistMaxNodeNameInnerText))
                    DIST_MAX                = ByteStreamUtilities.DoubleParser(inputValue);
                else if (inputName.Equals(TolleranceNodeNameInnerText))
                    TOLLERANCE              = (double)int.Parse(inputValue);
                else if (inputName.Equals(TipoCalibroNodeNameInnerText))
                    TIPO_CALIBRO           = int.Parse(inputValue);
                else
                    LogUtilities.UnknownNodeFoundMessage("Calibre", InspVersion.VERSION_1_0, inputName);
            }

            // After all params are read, DIST_MIN and DIST_MAX are capped to the current ROI's
            // width (LEFT_RIGHT) or height (TOP_BOTTOM). This is why SetParamsFromXmlNode assigns
            // ToolRoi before calling the loader. For example, a height of 120 in TOP_BOTTOM turns
            // a DIST_MAX of 150 into 120.
            switch (DIRECTION)
            {
                case (int)DIR_PARAM.LEFT_RIGHT:
                    MAX_DIST_MAX = _toolRoi.RifSize.Width;
                    break;

                case (int)DIR_PARAM.TOP_BOTTOM:
                    MAX_DIST_MAX = _toolRoi.RifSize.Height;
                    break;
            }
            // The cap is only an upper bound; values below zero are kept.
            if (DIST_MIN > MAX_DIST_MAX)
                DIST_MIN = MAX_DIST_MAX;
            if (DIST_MAX > MAX_DIST_MAX)
                DIST_MAX = MAX_DIST_MAX;

            return true;
        }

        /// <summary> Get parametri in xml versione 2.0 </summary>
        /// <param name="paramList"></param>
        /// <returns></returns>
        private bool LoadXmlInputParams_20(XmlNodeList paramList)
        {
            // Parametri
            foreach (XmlNode param in paramList)
            {
                // The adjustable child is optional. When it is absent, the value is still applied,
                // the flag stays unchanged, and the missing node is logged under the param name
                // followed by "adjustable".
                XmlElement inputParamNameNode = (XmlElement)((XmlElement)param).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement inputParamValueNode = (XmlElement)((XmlElement)param).GetElementsByTagName(InputParamValueNodeName).Item(0);
                XmlElement inputParamAdjustableNode = (XmlElement)((XmlElement)param).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);
                String inputName = inputParamNameNode.InnerText;
                String inputValue = inputParamValueNode.InnerText;
                // adjustableVal stays empty when there is no adjustable child; it is parsed only
                // when the child exists.
                string adjustableVal = "";
                if (inputParamAdjustableNode != null)
                    adjustableVal = inputParamAdjustableNode.InnerText;

                if (inputName.Equals(EdgeVariationNodeNameInnerText))
                {
                    EDGE_VARIATION = int.Parse(inputValue);
                    if (inputParamAdjustableNode != null)
                        EdgeVariation_Adjustable = Convert.ToBoolean(adjustableVal);
                    else
                        LogUtilities.NodeNotFoundMessage("Calibre", inputName + InputParamAdjustableNodeName);
                }
                else if (inputName.Equals(ReversedNodeNameInnerText))
                {
                    // NotGate and the adjustable flags are parsed with Convert.ToBoolean, which
                    // accepts "True" or "False" in any letter case and throws FormatException on
                    // other text.
                    NotGate = Convert.ToBoolean(inputValue);
                    if (inputParamAdjustableNode != null)
                        NotGate_Adjustable = Convert.ToBoolean(adjustableVal);
                    else
                        LogUtilities.NodeNotFoundMessage("Calibre", inputName + InputParamAdjustableNodeName);
                }
                else if (inputName.Equals(ThresholdAssNodeNameInnerText))
                {
                    THRESHOLD_ASS = int.Parse(inputValue);
                    if (inputParamAdjustableNode != null)
                        ThresholdAss_Adjustable = Convert.ToBoolean(adjustableVal);
                    else
                        LogUtilities.NodeNotFoundMessage("Calibre", inputName + InputParamAdjustableNodeName);
                }
                else if (inputName.Equals(ThresholdSearchNodeNameInnerText))
                {
                    THRESHOLD_SEARCH = int.Parse(inputValue);
                    if (inputParamAdjustableNode != null)
                        ThresholdSearch_Adjustable = Convert.ToBoolean(adjustableVal);
                    else
                        LogUtilities.NodeNotFoundMessage("Calibre", inputName + InputParamAdjustableNodeName);
                }
                else if (inputName.Equals(ThresholdBarNodeNameInnerText))
                {
                    THRESHOLD_BAR = int.Parse(inputValue);
                    if (inputParamAdjustableNode != null)
                        ThresholdBar_Adjustable = Convert.ToBoolean(adjustableVal);
                    else
                        LogUtilities.NodeNotFoundMessage("Calibre", inputName + InputParamAdjustableNodeName);
                }
                else if (inputName.Equals(DistMinNodeNameInnerText))
                {
                    DIST_MIN = ByteStreamUtilities.DoubleParser(inputValue);
                    if (inputParamAdjustableNode != null)
                        DistMin_Adjustable = Convert.ToBoolean(adjustableVal);
                    else
                        LogUtilities.NodeNotFoundMessage("Calibre", inputName + InputParamAdjustableNodeName);
                }
                else if (inputName.Equals(DistMaxNodeNameInnerText))
                {
                    DIST_MAX = ByteStreamUtilities.DoubleParser(inputValue);
                    if (inputParamAdjustableNode != null)
                        DistMax_Adjustable = Convert.ToBoolean(adjustableVal);
                    else
                        LogUtilities.NodeNotFoundMessage("Calibre", inputName + InputParamAdjustableNodeName);
                }
                else if (inputName.Equals(TolleranceNodeNameInnerText))
                {
                    // TOLLERANCE goes through int.Parse, so the text must be a whole number such
                    // as "5"; the result is then stored as a double.
                    TOLLERANCE = (double)int.Parse(inputValue);
                    if (inputParamAdjustableNode != null)
                        Tollerance_Adjustable = Convert.ToBoolean(adjustableVal);
                    else
                        LogUtilities.NodeNotFoundMessage("Calibre", inputName + InputParamAdjustableNodeName);
                }
                else if (inputName.Equals(TipoCalibroNodeNameInnerText))
                {
                    TIPO_CALIBRO = int.Parse(inputValue);
                    if (inputParamAdjustableNode != null)
                        TipoCalibro_Adjustable = Convert.ToBoolean(adjustableVal);
                    else
                        LogUtilities.NodeNotFoundMessage("Calibre", inputName + InputParamAdjustableNodeName);
                }
                else if (inputName.Equals(ShapeXNodeNameInnertext))
                {
                    // The shape coordinates are parsed as doubles and have no adjustable flag in
                    // this loader.
                    TopLeftX = ByteStreamUtilities.DoubleParser(inputValue);            
                }
                else if (inputName.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(inputValue);
                }
                else
                    LogUtilities.UnknownNodeFoundMessage("Calibre", InspVersion.VERSION_2_0, inputName);
            }

            // The cap is the same as in the 1.x loader, using the ROI that SetParamsFromXmlNode
            // has just assigned.
            switch (DIRECTION)
            {
                case (int)DIR_PARAM.LEFT_RIGHT:
                    MAX_DIST_MAX = _toolRoi.RifSize.Width;
                    break;

                case (int)DIR_PARAM.TOP_BOTTOM:
                    MAX_DIST_MAX = _toolRoi.RifSize.Height;
                    break;
            }
            if (DIST_MIN > MAX_DIST_MAX)
                DIST_MIN = MAX_DIST_MAX;
            if (DIST_MAX > MAX_DIST_MAX)
                DIST_MAX = MAX_DIST_MAX;

            return true;
        }

        /// <summary> Get parametri in xml versione 2.2 </summary>
        /// <param name="paramList"></param>
        /// <returns></returns>
        private bool LoadXmlInputParams_22(XmlNodeList paramList)
        {
            // Parametri
            foreach (XmlNode param in paramList)
            {
                XmlElement inputParamNameNode = (XmlElement)((XmlElement)param).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement inputParamValueNode = (XmlElement)((XmlElement)param).GetElementsByTagName(InputParamValueNodeName).Item(0);
                // Each param is read as in the 2.0 loader: name and value are required, adjustable
                // is optional.
                XmlElement inputParamAdjustableNode = (XmlElement)((XmlElement)param).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);
                String inputName = inputParamNameNode.InnerText;
                String inputValue = inputParamValueNode.InnerText;
                string adjustableVal = "";
                if (inputParamAdjustableNode != null)
                    adjustableVal = inputParamAdjustableNode.InnerText;

                if (inputName.Equals(EdgeVariationNodeNameInnerText))
                {
                    EDGE_VARIATION = int.Parse(inputValue);
                    if (inputParamAdjustableNode != null)
                        EdgeVariation_Adjustable = Convert.ToBoolean(adjustableVal);
                    else
                        LogUtilities.NodeNotFoundMessage("Calibre", inputName + InputParamAdjustableNodeName);
                }
                else if (inputName.Equals(ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(inputValue);
                    if (inputParamAdjustableNode != null)
                        NotGate_Adjustable = Convert.ToBoolean(adjustableVal);
                    else
                        LogUtilities.NodeNotFoundMessage("Calibre", inputName + InputParamAdjustableNodeName);
                }
                else if (inputName.Equals(ThresholdAssNodeNameInnerText))
                {
                    THRESHOLD_ASS = int.Parse(inputValue);
                    if (inputParamAdjustableNode != null)
                        ThresholdAss_Adjustable = Convert.ToBoolean(adjustableVal);
                    else
                        LogUtilities.NodeNotFoundMessage("Calibre", inputName + InputParamAdjustableNodeName);
                }
                else if (inputName.Equals(ThresholdSearchNodeNameInnerText))
                {
                    THRESHOLD_SEARCH = int.Parse(inputValue);
                    if (inputParamAdjustableNode != null)
                        ThresholdSearch_Adjustable = Convert.ToBoolean(adjustableVal);
                    else
                        LogUtilities.NodeNotFoundMessage("Calibre", inputName + InputParamAdjustableNodeName);
                }
                else if (inputName.Equals(ThresholdBarNodeNameInnerText))
                {
                    THRESHOLD_BAR = int.Parse(inputValue);
                    if (inputParamAdjustableNode != null)
                        ThresholdBar_Adjustable = Convert.ToBoolean(adjustableVal);
                    else
                        LogUtilities.NodeNotFoundMessage("Calibre", inputName + InputParamAdjustableNodeName);
                }
                else if (inputName.Equals(DistMinNodeNameInnerText))
                {
                    DIST_MIN = ByteStreamUtilities.DoubleParser(inputValue);
                    if (inputParamAdjustableNode != null)
                        DistMin_Adjustable = Convert.ToBoolean(adjustableVal);
                    else
                        LogUtilities.NodeNotFoundMessage("Calibre", inputName + InputParamAdjustableNodeName);
                }
                else if (inputName.Equals(DistMaxNodeNameInnerText))
                {
                    DIST_MAX = ByteStreamUtilities.DoubleParser(inputValue);
                    if (inputParamAdjustableNode != null)
                        DistMax_Adjustable = Convert.ToBoolean(adjustableVal);
                    else
                        LogUtilities.NodeNotFoundMessage("Calibre", inputName + InputParamAdjustableNodeName);
                }
                else if (inputName.Equals(TolleranceNodeNameInnerText))
                {
                    TOLLERANCE = (double)int.Parse(inputValue);
                    if (inputParamAdjustableNode != null)
                        Tollerance_Adjustable = Convert.ToBoolean(adjustableVal);
                    else
                        LogUtilities.NodeNotFoundMessage("Calibre", inputName + InputParamAdjustableNodeName);
                }
                else if (inputName.Equals(TipoCalibroNodeNameInnerText))
                {
                    TIPO_CALIBRO = int.Parse(inputValue);
                    if (inputParamAdjustableNode != null)
                        TipoCalibro_Adjustable = Convert.ToBoolean(adjustableVal);
                    else
                        LogUtilities.NodeNotFoundMessage("Calibre", inputName + InputParamAdjustableNodeName);
                }
                else if (inputName.Equals(ConnectedInputNodeNameInnerText))
                {
                    // Each input_name param appends one index to inputsPositions, in document
                    // order. Its adjustable child, if any, is ignored in this version.
                    inputsPositions.Add(int.Parse(inputValue));
                }
                else if (inputName.Equals(ShapeXNodeNameInnertext))
                {
                    // The shape X and Y are plain doubles with no flag, as in the 2.0 loader.
                    TopLeftX = ByteStreamUtilities.DoubleParser(inputValue);
                }
                else if (inputName.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(inputValue);
                }
                else
                    LogUtilities.UnknownNodeFoundMessage("Calibre", InspVersion.VERSION_2_2, inputName);
            }

            switch (DIRECTION)
            {
                case (int)DIR_PARAM.LEFT_RIGHT:
                    MAX_DIST_MAX = _toolRoi.RifSize.Width;
                    break;

                case (int)DIR_PARAM.TOP_BOTTOM:
                    MAX_DIST_MAX = _toolRoi.RifSize.Height;
                    break;
            }
            if (DIST_MIN > MAX_DIST_MAX)
                DIST_MIN = MAX_DIST_MAX;
            if (DIST_MAX > MAX_DIST_MAX)
                DIST_MAX = MAX_DIST_MAX;

            return true;
        }

        /// <summary> Get parametri in xml versione 3.0 </summary>
        /// <param name="paramList"></param>
        /// <returns></returns>
        private bool LoadXmlInputParams_30(XmlNodeList paramList)
        {
            // Parametri
            foreach (XmlNode param in paramList)
            {
                // The same per-param reading as the 2.2 loader, extended with the 3.0 keys.
                XmlElement inputParamNameNode = (XmlElement)((XmlElement)param).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement inputParamValueNode = (XmlElement)((XmlElement)param).GetElementsByTagName(InputParamValueNodeName).Item(0);
                XmlElement inputParamAdjustableNode = (XmlElement)((XmlElement)param).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);
                String inputName = inputParamNameNode.InnerText;
                String inputValue = inputParamValueNode.InnerText;
                String adjustableVal = "";
                if (inputParamAdjustableNode != null)
                    adjustableVal = inputParamAdjustableNode.InnerText;
                if (inputName.Equals(EdgeVariationNodeNameInnerText))
                {
                    EDGE_VARIATION = int.Parse(inputValue);
                    if (inputParamAdjustableNode != null)
                        EdgeVariation_Adjustable = Convert.ToBoolean(adjustableVal);
                    else
                        LogUtilities.NodeNotFoundMessage("Calibre", inputName + InputParamAdjustableNodeName);
                }
                else if (inputName.Equals(ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(inputValue);
                    if (inputParamAdjustableNode != null)
                        NotGate_Adjustable = Convert.ToBoolean(adjustableVal);
                    else
                        LogUtilities.NodeNotFoundMessage("Calibre", inputName + InputParamAdjustableNodeName);
                }
                else if (inputName.Equals(ThresholdAssNodeNameInnerText))
                {
                    THRESHOLD_ASS = int.Parse(inputValue);
                    if (inputParamAdjustableNode != null)
                        ThresholdAss_Adjustable = Convert.ToBoolean(adjustableVal);
                    else
                        LogUtilities.NodeNotFoundMessage("Calibre", inputName + InputParamAdjustableNodeName);
                }
                else if (inputName.Equals(ThresholdSearchNodeNameInnerText))
                {
                    THRESHOLD_SEARCH = int.Parse(inputValue);
                    if (inputParamAdjustableNode != null)
                        ThresholdSearch_Adjustable = Convert.ToBoolean(adjustableVal);
                    else
                        LogUtilities.NodeNotFoundMessage("Calibre", inputName + InputParamAdjustableNodeName);
                }
                else if (inputName.Equals(ThresholdBarNodeNameInnerText))
                {
                    THRESHOLD_BAR = int.Parse(inputValue);
                    if (inputParamAdjustableNode != null)
                        ThresholdBar_Adjustable = Convert.ToBoolean(adjustableVal);
                    else
                        LogUtilities.NodeNotFoundMessage("Calibre", inputName + InputParamAdjustableNodeName);
                }
                else if (inputName.Equals(DistMinNodeNameInnerText))
                {
                    DIST_MIN = ByteStreamUtilities.DoubleParser(inputValue);
                    if (inputParamAdjustableNode != null)
                        DistMin_Adjustable = Convert.ToBoolean(adjustableVal);
                    else
                        LogUtilities.NodeNotFoundMessage("Calibre", inputName + InputParamAdjustableNodeName);
                }
                else if (inputName.Equals(DistMaxNodeNameInnerText))
                {
                    DIST_MAX = ByteStreamUtilities.DoubleParser(inputValue);
                    if (inputParamAdjustableNode != null)
                        DistMax_Adjustable = Convert.ToBoolean(adjustableVal);
                    else
                        LogUtilities.NodeNotFoundMessage("Calibre", inputName + InputParamAdjustableNodeName);
                }
                else if (inputName.Equals(TolleranceNodeNameInnerText))
                {
                    TOLLERANCE = (double)int.Parse(inputValue);
                    if (inputParamAdjustableNode != null)
                        Tollerance_Adjustable = Convert.ToBoolean(adjustableVal);
                    else
                        LogUtilities.NodeNotFoundMessage("Calibre", inputName + InputParamAdjustableNodeName);
                }
                else if (inputName.Equals(TipoCalibroNodeNameInnerText))
                {
                    TIPO_CALIBRO = int.Parse(inputValue);
                    if (inputParamAdjustableNode != null)
                        TipoCalibro_Adjustable = Convert.ToBoolean(adjustableVal);
                    else
                        LogUtilities.NodeNotFoundMessage("Calibre", inputName + InputParamAdjustableNodeName);
                }
                else if (inputName.Equals(ConnectedInputNodeNameInnerText))
                {
                    // Input_Adjustable is taken from each input_name param, so with several inputs
                    // the flag of the last one wins.
                    inputsPositions.Add(int.Parse(inputValue));
                    if (inputParamAdjustableNode != null)
                        Input_Adjustable = Convert.ToBoolean(adjustableVal);
                    else
                        LogUtilities.NodeNotFoundMessage("Calibre", inputName + InputParamAdjustableNodeName);
                }
                else if (inputName.Equals(ShapeXNodeNameInnertext))
                {
                    TopLeftX = ByteStreamUtilities.DoubleParser(inputValue);
                }
                else if (inputName.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(inputValue);
                }
                else if (inputName.Equals(GetResultsNodeNameInnerText))
                {
                    // GetResults is set through its property here, whereas the binary 3.0 reader
                    // fills the getResults field directly.
                    GetResults = Convert.ToBoolean(inputValue);
                    if (inputParamAdjustableNode != null)
                        GetResult_Adjustable = Convert.ToBoolean(adjustableVal);
                    else
                        LogUtilities.NodeNotFoundMessage("Calibre", inputName + InputParamAdjustableNodeName);
                }
                else if (inputName.Equals(IncludedParamsNodeNameInnerText))
                {
                    // Convert.ToUInt16 accepts decimal text from 0 to 65535 and throws
                    // OverflowException above that. The mask then updates the ParamsList entry of
                    // every key in BitParamsTable.
                    UInt16 maskValue = Convert.ToUInt16(inputValue);
                    SetParamsListFromBitMask(maskValue);
                    if (inputParamAdjustableNode != null)
                        IncludedParams_Adjustable = Convert.ToBoolean(adjustableVal);
                    else
                        LogUtilities.NodeNotFoundMessage("Calibre", inputName + InputParamAdjustableNodeName);
                }
                else
                    LogUtilities.UnknownNodeFoundMessage("Calibre", InspVersion.VERSION_3_0, inputName);
            }

            // The final cap is the same as in the other loaders.
            switch (DIRECTION)
            {
                case (int)DIR_PARAM.LEFT_RIGHT:
                    MAX_DIST_MAX = _toolRoi.RifSize.Width;
                    break;

                case (int)DIR_PARAM.TOP_BOTTOM:
                    MAX_DIST_MAX = _toolRoi.RifSize.Height;
                    break;
            }
            if (DIST_MIN > MAX_DIST_MAX)
                DIST_MIN = MAX_DIST_MAX;
            if (DIST_MAX > MAX_DIST_MAX)
                DIST_MAX = MAX_DIST_MAX;

            return true;
        }
        #endregion

        #region Diagnostics and Inspection

        /// <summary> Statistiche dell'elemento </summary>
        public string[] Statistics(System.Globalization.CultureInfo culture)
        {
            // Returns five display lines: the name, the execution time with two decimals and "
            // ms", the passes and the fails each with a rounded percentage of PartCounter, and
            // PartCounter itself.
            ResourceManager resLiveImgManager = new ResourceManager("InspmanagerDLL.Labels.DS.SYMENIAInspection.culture", GetType().Assembly);
            string[] retVal = new string[5];

            double execTime = ExecutionTime;
            double passRatio = 0.0;
            double failRatio = 0.0;
            // When PartCounter is 0, both percentages stay 0 instead of dividing by zero.
            if (PartCounter != 0)
            {
                // Percentages are computed in double. For example, 7 passes and 3 fails out of 10
                // give 70 and 30.
                passRatio = (Convert.ToDouble(PartPassCounter) / Convert.ToDouble(PartCounter)) * 100.0;
                failRatio = (Convert.ToDouble(PartFailCounter) / Convert.ToDouble(PartCounter)) * 100.0;
            }

            retVal[0] = ToolName;
            // string.Format with "0.00" rounds to two decimals using the current culture, so 3.456
            // shows as 3.46, with the culture's decimal separator.
            retVal[1] = string.Format("{0:0.00}", (execTime)) + " ms";
            // Convert.ToInt32 rounds the percentage; for example, 2 passes out of 3 give 66.67,
            // shown as 67%.
            retVal[2] = PartPassCounter + " " + resLiveImgManager.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(passRatio) + "% )";
            retVal[3] = PartFailCounter + " " + resLiveImgManager.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(failRatio) + "% )";
            retVal[4] = PartCounter + " " + resLiveImgManager.GetString("inspParams_partUnits", culture);

            return retVal;
        }
        #endregion

        #region Convert
        /// <summary>
        /// Switches the ROI representation to suit a target version. For 2.0 and earlier, a rotated
        /// ROI becomes a direction-mode ROI; for 2.1 and later, a direction-mode ROI becomes a
        /// rotated one. A ROI already in the needed mode is left as it is and the method returns
        /// true.
        /// </summary>
        public bool ConvertVersion(string newVersion)
        {
            // Every version up to 2.0, including 1.x, takes this branch.
            if (InspVersion.CompareVersions(newVersion, InspVersion.VERSION_2_0) <= 0)
            {
                // Only a ROI in rotated mode needs converting; a direction-mode ROI returns true
                // untouched.
                if (UseDirection == false)
                {
                    // The factory is called with false, the same argument the binary readers pass
                    // in direction mode.
                    ROI newToolRoi = SYMENIAToolFactory.CreateToolRoi(ToolType, false);
                    if (newToolRoi==null)
                    return false;
                    int width;
                    int height = 0;
                    // Alpha is divided by 90 and rounded with Convert.ToInt32 (halves to even),
                    // then multiplied back. For example, 80 gives 0.89 → 1 → 90, 135 gives 1.5 → 2
                    // → 180, which falls to the default, and 270 stays 270.
                    int alpha = Convert.ToInt32(ToolRoi.Alpha / 90.0) * 90;

                    switch (alpha)
                    {
                        case 0:
                            _direction = (int)DIR_PARAM.LEFT_RIGHT;
                            width = ToolRoi.RifSize.Width;
                            height = ToolRoi.RifSize.Height;
                            break;

                        case 90:
                            _direction = (int)DIR_PARAM.TOP_BOTTOM;
                            width = ToolRoi.RifSize.Height;
                            height = ToolRoi.RifSize.Width;
                            break;

                        case 270:
                            _direction = (int)DIR_PARAM.TOP_BOTTOM;
                            width = ToolRoi.RifSize.Height;
                            height = ToolRoi.RifSize.Width;
                            break;
                            
                        default:
                            _direction = (int)DIR_PARAM.LEFT_RIGHT;
                            width = ToolRoi.RifSize.Width;
                            height = ToolRoi.RifSize.Height;
                            break;
                    }
                    // The new ROI is not rotated; the orientation is now carried by DIRECTION
                    // alone.
                    newToolRoi.Alpha = 0.0;
                    newToolRoi.RifSize = new Size(width, height);
                    // The new ROI keeps the old centre and shape type. Width and height are
                    // swapped for 90 and 270; for example, a 200x40 ROI at 90 becomes 40x200 with
                    // DIRECTION TOP_BOTTOM.
                    newToolRoi.RifCenterLocation = ToolRoi.RifCenterLocation;
                    newToolRoi.Type = ToolRoi.Type;
                    // USE_DIRECTION and _direction are set directly here, not through UseDirection
                    // and DIRECTION.
                    USE_DIRECTION = true;
                    ToolRoi = newToolRoi;
                }
                return true;
            }
            else if (InspVersion.CompareVersions(newVersion, InspVersion.VERSION_2_1) >= 0)
            {
                // Only a direction-mode ROI needs converting for 2.1 and later.
                if (UseDirection == true)
                {
                    // The factory is called with true, the same argument the 2.1 and later readers
                    // pass in rotated mode.
                    ROI newToolRoi = SYMENIAToolFactory.CreateToolRoi(ToolType, true);
                    if (newToolRoi==null)
                    return false;
                    int width;
                    int height = 0;
                    // LEFT_RIGHT and any unknown direction give Alpha 0 with the size unchanged.
                    // TOP_BOTTOM gives Alpha 90 with width and height swapped; for example, 40x200
                    // becomes 200x40.
                    switch (DIRECTION)
	                {
                        case (int)DIR_PARAM.LEFT_RIGHT:
                            newToolRoi.Alpha = 0.0;
                            width = ToolRoi.RifSize.Width;
                            height = ToolRoi.RifSize.Height;
                            break;

                        case (int)DIR_PARAM.TOP_BOTTOM:
                            newToolRoi.Alpha = 90.0;                            
                            width = ToolRoi.RifSize.Height;
                            height = ToolRoi.RifSize.Width;
                            break;

                        default:
                            newToolRoi.Alpha = 0.0;
                            width = ToolRoi.RifSize.Width;
                            height = ToolRoi.RifSize.Height;
                            break;
	                }
                    // The centre is copied from the old ROI, so the converted ROI stays centred on
                    // the same point.
                    newToolRoi.RifSize = new Size(width, height);
                    newToolRoi.RifCenterLocation = ToolRoi.RifCenterLocation;

                    // The orientation now lives only in Alpha, and _direction goes back to
                    // LEFT_RIGHT.
                    _direction = (int)DIR_PARAM.LEFT_RIGHT;
                    USE_DIRECTION = false;
                    ToolRoi = newToolRoi;
                }
                return true;
            }
            // A version above 2.0 and below 2.1 matches neither branch and returns false with
            // nothing changed.
            return false;
        }
        #endregion

        #region Private Members
        /// <summary> Verifica che il numero di punti sia contenuto nello stream </summary>
        private void CheckPointsCount(int pointsCount, Byte[] stream, int offset)
        {
            // Ogni punto occupa 10 byte (tipo + int32 per x e per y)
            if (pointsCount < 0 || pointsCount > (stream.Length - offset) / 10)
                throw new SYMENIAToolException("", ToolType);
        }

        /// <summary> Returns bit mask from current params list </summary>
        /// <returns> Parameter mask </returns>
        protected UInt16 GetBitMaskFromParamsList()
        {
            // Starts from all 16 bits set, then sets or clears the bit of each ParamsList entry
            // according to its value. Bits not named in BitParamsTable (0x0400 and above) are
            // passed to neither helper.
            UInt16 retVal = 0xFFFF;

            // Every ParamsList key must be present in BitParamsTable, or the Dictionary indexer
            // throws KeyNotFoundException.
            foreach (KeyValuePair<string, bool> item in ParamsList)
            {
                if (item.Value)
                    ByteStreamUtilities.MaskSet(ref retVal, BitParamsTable[item.Key]);
                else
                    ByteStreamUtilities.MaskUnSet(ref retVal, BitParamsTable[item.Key]);
            }

            return retVal;
        }

        /// <summary> Sets parametes list from a parameter bit mask </summary>
        /// <param name="mask"></param>
        protected void SetParamsListFromBitMask(UInt16 mask)
        {
            // Only the keys of BitParamsTable are written, each receiving the result of MaskTest
            // for its own bit. Other ParamsList entries keep their values, and mask bits without a
            // key have no effect.
            foreach (string key in BitParamsTable.Keys)
                ParamsList[key] = ByteStreamUtilities.MaskTest(mask, BitParamsTable[key]);
        }
        #endregion

        #region Properties
        /// <summary> Gets includedParams. </summary>
        Dictionary<string, bool> SYMENIAInspectionElement.ParamsList { get { return base.ParamsList; } }
        #endregion
    }
}
