/*
 * Saves a pattern-match or shape inspection tool's settings as a versioned binary record and as an
 * XML node, rebuilds them from either form, and parses the inspection engine's fast and full
 * result records into the tool's result fields. Each public entry point reads the version string
 * and hands off to a per-version routine. The writer and reader for one version must walk the
 * fields in the same order, because the binary layouts carry no field names. GetToolDim estimates
 * the record size, GetParamsAsStream overwrites that estimate with the measured length, and
 * SetParamsFromStream checks consumed bytes against it. BitParamsTable links the ParamsList flags
 * to the 16-bit mask stored by the 3.0 layouts.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using VisionToolLibrary5;
using VisionToolLibrary5.Properties;
using System.Drawing;
using System.Resources;
using VisionToolLibrary5.Utils;
using System.Globalization;

using WPFResourceLibrary.Shared;
using SVSToolException = InspManagerDLL.SYMENIAToolException;

namespace InspManagerDLL
{
    /// <summary>
    /// The parameter fields it reads and writes (F_THR, MIN_COUNT, the ROI objects, the
    /// *_Adjustable flags, the counters) are not declared here and come from the base class chain.
    /// Adding a parameter means changing the matching writer, reader, GetToolDim sum, XML writer
    /// and XML loader together, since each of them lists the fields in its own fixed order.
    /// </summary>
    public class SVSPatternMatch : PatternMatch, SVSInspectionElement
    {
        /// <summary>
        /// Element names of the tool node built by GetParamsAsXmlNode_* and read by
        /// SetParamsFromXmlNode: type and name sit directly under the tool element, params holds
        /// roi, ext_roi and the param entries, and roi children carry x, y, width, height, alpha
        /// and shape. NameNodeName has the same text as InputParamNameNodeName, so a tag lookup for
        /// it matches both the tool name and every parameter name.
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
        private const string NameAdjustableNodeName = "name_adjustable";


        /// <summary>
        /// Each tool parameter is a param element with a name child, a value child and, from the
        /// 2.0 layout on, an optional adjustable child. The loaders only log a missing adjustable
        /// child, but a missing name or value child makes the cast yield null and the InnerText
        /// access throw, which stops the load.
        /// </summary>
        private const string InputParamNodeName = "param";
        private const string InputParamNameNodeName = "name";
        private const string InputParamValueNodeName = "value";
        private const string InputParamAdjustableNodeName = "adjustable";

        /// <summary>
        /// Strings placed inside a param's name child to identify the parameter. The loaders
        /// compare them with String.Equals, which is ordinal and case-sensitive, so saved files
        /// must reproduce them exactly and renaming one breaks loading of older files.
        /// </summary>
        private const string extRoiNodeName = "ext_roi";
        private const string extXRoiNodeNameInnerText = "ext_X_Roi";
        private const string extYRoiNodeNameInnerText = "ext_Y_Roi";
        private const string extWRoiNodeNameInnerText = "ext_W_Roi";
        private const string extHRoiNodeNameInnerText = "ext_H_Roi";
        private const string nHarrisMaxModelNodeNameInnerText = "n_Harris_Max_Model";
        private const string fThrNodeNameInnerText = "f_thr";
        private const string nDistanceNodeNameInnerText = "n_distance";
        private const string nFeaturesMaxNodeNameInnerText = "n_features_max";
        private const string fElectionThrNodeNameInnerText = "f_election_thr";
        private const string fCorrelationThrNodeNameInnerText = "f_correlation_thr";
        private const string nCounterModeNodeNameInnerText = "n_counter_mode";
        private const string minCountNodeNameInnerText = "min_count";
        private const string maxCountNodeNameInnerText = "max_count";
        private const string alphaMinNodeNameInnerText = "alpha_min";
        private const string alphaMaxNodeNameInnerText = "alpha_max";
        private const string ReversedNodeNameInnerText = "reversed_logic";
        // Node of the multiple feature (in general)
        private const string ConnectedInputNodeNameInnerText = "input_name";

        // Shape Tool
        private const string ShapeXNodeNameInnertext = "shape_X";
        private const string ShapeYNodeNameInnerText = "shape_Y";

        /// <summary>
        /// Name text of the param holding GetResults; only the 3.0 XML writer and loader handle it.
        /// </summary>
        private const string GetResultsNodeNameInnerText = "get_results";

        /// <summary>
        /// removed_points names the param whose value child nests one component element per
        /// PointCollection in REMOVED_COMPONENTS, each holding point elements formatted as x,y with
        /// invariant culture.
        /// </summary>
        private const string RemovedContourPointsInnerText = "removed_points";
        private const string RemovedComponentNodeName = "component";
        private const string RemovedPointNodeName = "point";

        /// <summary>
        /// Name text of the param that stores the ParamsList bit mask as a decimal number; only the
        /// 3.0 XML routines use it.
        /// </summary>
        private const string IncludedParamsNodeNameInnerText = "included_params";

        /// <summary>
        /// Byte size of the tool record. GetToolDim recomputes it for a version and
        /// SetParamsFromStream replaces it with the length read from the stream, so each of those
        /// calls overwrites the starting value.
        /// </summary>
        private System.Int32 TOOLDIM = 351;
        /// <summary>
        /// Bytes subtracted from the measured length when the record length is written or checked:
        /// 4 when the version string is exactly 1.0 or 1.2, otherwise 0. GetParamsAsStream and
        /// SetParamsFromStream both set it before they use it.
        /// </summary>
        private System.Int32 TOOLENDIM = 4;
        private const System.Int32 TOOLENOFFSET = 0; // Not used at the moment
        private const System.Int32 TOOLNAMEDIM = 256;

        /// <summary>
        /// Input parameter count written in the record header. GetToolInputParamsNumber resets it
        /// to 17 for any version, and SetParamsFromStream only logs a message when the stored byte
        /// differs.
        /// </summary>
        private System.Int32 TOOLINPUTPARAMSNUMBER = 17;



        /// <summary>
        /// Maps each ParamsList key to one bit of the 16-bit included-parameters mask. The ten keys
        /// use bits 0x0001 through 0x0200; the upper six bits stay set in GetBitMaskFromParamsList
        /// and are ignored by SetParamsListFromBitMask.
        /// </summary>
        protected Dictionary<string, UInt16> BitParamsTable;

        // The tool's region, which Tool holds as _toolRoi.
        private ROI toolRoi { get { return _toolRoi; } }

        /// <summary>
        /// Creates a TOOL_PM_360 tool; N_COUNTER_MODE and multipleViewFlag keep the values the base
        /// constructor gave them. The toolType chosen in a constructor is what SetParamsFromStream,
        /// SetFastResultFromStream and SetResultFromStream compare the stream's type byte against,
        /// so a record saved by one flavour cannot be loaded into the other.
        /// </summary>
        public SVSPatternMatch()
            : base()
        {
            // This value is also the type byte written at the head of every binary record and the
            // type name saved in XML.
            toolType = WPFResourceLibrary.Shared.ToolType.TOOL_PM_360;

            // Both constructors fill the same ten entries. Dictionary.Add throws ArgumentException
            // on a repeated key, and the bit values must stay distinct and identical between the
            // constructors, or a mask saved by one kind of instance decodes differently in the
            // other.
            BitParamsTable = new Dictionary<string, UInt16>();
            BitParamsTable.Add("toolName", 0x0001);
            BitParamsTable.Add("logicResult", 0x0002);
            BitParamsTable.Add("ROI_X", 0x0004);
            BitParamsTable.Add("ROI_Y", 0x0008);
            BitParamsTable.Add("ROI_alpha", 0x0010);
            BitParamsTable.Add("objNumber", 0x0020);
            BitParamsTable.Add("resX", 0x0040);
            BitParamsTable.Add("resY", 0x0080);
            BitParamsTable.Add("resAlpha", 0x0100);
            BitParamsTable.Add("resScore", 0x0200);
        }

        /// <summary>
        /// Chooses the tool flavour: mode 0 makes a TOOL_SHAPE with counter mode 0 and mode 1 a
        /// TOOL_PM_360 with counter mode 1, and both force multipleViewFlag on. Any other mode
        /// skips the switch, so toolType, N_COUNTER_MODE and multipleViewFlag stay as the base
        /// constructor left them while the bit table is still built.
        /// </summary>
        public SVSPatternMatch(int mode)
            : base()
        {
            switch (mode)
            {
                case 0:
                    N_COUNTER_MODE = 0;
                    // The shape flavour writes a different type byte, so its saved records are
                    // only accepted by an instance built with mode 0.
                    toolType = WPFResourceLibrary.Shared.ToolType.TOOL_SHAPE;

                    // Selezione sola forma --> sara' sempre multiplo
                    multipleViewFlag = true;

                    break;

                case 1:

                    // Selezione multipla
                    N_COUNTER_MODE = 1;
                    // Same tool type as the parameterless constructor, but with counter mode 1 and
                    // multipleViewFlag set.
                    toolType = WPFResourceLibrary.Shared.ToolType.TOOL_PM_360;
                    multipleViewFlag = true;

                    break;
            }

            // Same table as in the parameterless constructor; these bit assignments are part of
            // the saved format in both the binary and XML 3.0 layouts.
            BitParamsTable = new Dictionary<string, UInt16>();
            BitParamsTable.Add("toolName", 0x0001);
            BitParamsTable.Add("logicResult", 0x0002);
            BitParamsTable.Add("ROI_X", 0x0004);
            BitParamsTable.Add("ROI_Y", 0x0008);
            BitParamsTable.Add("ROI_alpha", 0x0010);
            BitParamsTable.Add("objNumber", 0x0020);
            BitParamsTable.Add("resX", 0x0040);
            BitParamsTable.Add("resY", 0x0080);
            BitParamsTable.Add("resAlpha", 0x0100);
            BitParamsTable.Add("resScore", 0x0200);
        }

        /// <summary>
        /// Computes the record size for a version from fixed field widths plus the UTF-8 byte
        /// length of ToolName and, from 2.2 on, the number of inputs. The result is stored in
        /// TOOLDIM and written by GetParamsAsStream as a provisional length. Versions up to 1.2,
        /// exactly 2.0, and any version between 2.2 and 3.0 give 0.
        /// </summary>
        public int GetToolDim(string version)
        {

            // The branches are tested in order and the first match wins, so this one takes every
            // version up to and including 1.2.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
            {
                TOOLDIM = 0;
            }
            else if (InspVersion.CompareVersions(version, "2.0") == 0)
            {
                TOOLDIM = 0;
            }
            // 2018/06/01 - Nel caso di compatibilità alla versione 2.1 il TOOLDIM è dato da...
            else if (InspVersion.CompareVersions(version, "2.1") == 0)
            {
                // For 2.1 each typed field counts its value size plus one type byte, and an
                // adjustable field one byte more, in the order WriteToolInputParams_21 emits them.
                // The sum is 157 bytes plus the UTF-8 length of ToolName: a tool named PM1 gives
                // 160, a name with two-byte characters counts two per character.
                TOOLDIM = 10 +                                                               // dimensione del nome del tool
                  System.Text.Encoding.UTF8.GetBytes(ToolName).Length + 1 +                  // Variabile in base alla dimensione della stringa
                  1 +                                                                        // 1 byte di n. totale di tool input params
                  sizeof(int) + 1 +                                                          // size(int) + size(byte=1) della ROI X
                  sizeof(int) + 1 +                                                          // size(int) + size(byte=1) della ROI Y
                  sizeof(int) + 1 +                                                          // size(int) + size(byte=1) della ROI width
                  sizeof(int) + 1 +                                                          // size(int) + size(byte=1) della ROI height
                  sizeof(double) + 1 +                                                       // size(double) + size(byte=1) della ROI alpha
                  sizeof(int) + 1 +                                                          // size(int) + size(byte=1) della ROI shape
                  sizeof(byte) +                                                             // size(byte=1)
                  sizeof(int) + 1 +                                                          // size(int) + size(byte=1) della ExROI X
                  sizeof(int) + 1 +                                                          // size(int) + size(byte=1) della ExROI Y
                  sizeof(int) + 1 +                                                          // size(int) + size(byte=1) della ExROI width
                  sizeof(int) + 1 +                                                          // size(int) + size(byte=1) della ExROI height
                  sizeof(double) + 1 +                                                       // size(double) + size(byte=1) della ExROI alpha
                  sizeof(int) + 1 +                                                          // size(int) + size(byte=1) della ExROI shape
                  3 +                                                                        // NotGate: adjustable, tipo e valore
                  sizeof(int) + 1 +                                                          // size(int) + size(byte=1) del QUALITY_SPEED
                  sizeof(float) + 2 +                                                        // adjustable + tipo + valore del F_THR
                  sizeof(int) + 2 +                                                          // adjustable + tipo + valore del N_DISTANCE
                  sizeof(int) + 2 +                                                          // adjustable + tipo + valore del N_FEATURE_MAX
                  sizeof(float) + 2 +                                                        // adjustable + tipo + valore del F_ELECTION_THR
                  sizeof(float) + 2 +                                                        // adjustable + tipo + valore del F_CORRELATION_THR
                  sizeof(int) + 2 +                                                          // adjustable + tipo + valore del N_COUNTER_MODE
                  sizeof(int) + 2 +                                                          // adjustable + tipo + valore del MIN_COUNT
                  sizeof(int) + 2 +                                                          // adjustable + tipo + valore del MAX_COUNT
                  sizeof(float) + 2 +                                                        // adjustable + tipo + valore del MIN_ANGLE
                  sizeof(float) + 2 +                                                        // adjustable + tipo + valore del MAX_ANGLE
                  4 +                                                                        // TopLeftX
                  4;                                                                         // TopLeftY

            }
            // 2018/07/10 - Nel caso di compatibilità alla versione 2.2 il TOOLDIM è dato da...
            // Presenza di 1 byte di inputs.count, inputs.count bytes di inputs
            else if (InspVersion.CompareVersions(version, "2.2") == 0)
            {
                // The 2.2 sum equals the 2.1 sum plus one count byte and one byte per entry in
                // inputs: 158 bytes plus the name length plus inputs.Count, so PM1 with two inputs
                // gives 163.
                TOOLDIM = 10 +                                                               // dimensione del nome del tool
                  System.Text.Encoding.UTF8.GetBytes(ToolName).Length + 1 +                  // Variabile in base alla dimensione della stringa
                  1 +                                                                        // 1 byte di n. totale di tool input params
                  sizeof(int) + 1 +                                                          // size(int) + size(byte=1) della ROI X
                  sizeof(int) + 1 +                                                          // size(int) + size(byte=1) della ROI Y
                  sizeof(int) + 1 +                                                          // size(int) + size(byte=1) della ROI width
                  sizeof(int) + 1 +                                                          // size(int) + size(byte=1) della ROI height
                  sizeof(double) + 1 +                                                       // size(double) + size(byte=1) della ROI alpha
                  sizeof(int) + 1 +                                                          // size(int) + size(byte=1) della ROI shape
                  sizeof(byte) +                                                             // size(byte=1)
                  sizeof(int) + 1 +                                                          // size(int) + size(byte=1) della ExROI X
                  sizeof(int) + 1 +                                                          // size(int) + size(byte=1) della ExROI Y
                  sizeof(int) + 1 +                                                          // size(int) + size(byte=1) della ExROI width
                  sizeof(int) + 1 +                                                          // size(int) + size(byte=1) della ExROI height
                  sizeof(double) + 1 +                                                       // size(double) + size(byte=1) della ExROI alpha
                  sizeof(int) + 1 +                                                          // size(int) + size(byte=1) della ExROI shape
                  3 +                                                                        // NotGate: adjustable, tipo e valore
                  sizeof(int) + 1 +                                                          // size(int) + size(byte=1) del QUALITY_SPEED
                  sizeof(float) + 2 +                                                        // adjustable + tipo + valore del F_THR
                  sizeof(int) + 2 +                                                          // adjustable + tipo + valore del N_DISTANCE
                  sizeof(int) + 2 +                                                          // adjustable + tipo + valore del N_FEATURE_MAX
                  sizeof(float) + 2 +                                                        // adjustable + tipo + valore del F_ELECTION_THR
                  sizeof(float) + 2 +                                                        // adjustable + tipo + valore del F_CORRELATION_THR
                  sizeof(int) + 2 +                                                          // adjustable + tipo + valore del N_COUNTER_MODE
                  sizeof(int) + 2 +                                                          // adjustable + tipo + valore del MIN_COUNT
                  sizeof(int) + 2 +                                                          // adjustable + tipo + valore del MAX_COUNT
                  sizeof(float) + 2 +                                                        // adjustable + tipo + valore del MIN_ANGLE
                  sizeof(float) + 2 +                                                        // adjustable + tipo + valore del MAX_ANGLE
                  4 +                                                                        // TopLeftX
                  4 +                                                                        // TopLeftY
                  1 +                                                                        // 1 byte per il numero di inputs (sempre compreso)
                  inputs.Count;                                                              // numero di ingressi
            }
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                // From 3.0 the widths follow BSWrite fields as the terms show: 2 for a bool or
                // byte, 5 for an int or float, 9 for a double, 3 for a 16-bit value. The total is
                // 194 bytes plus the name length, 6 per removed point (two 3-byte coordinates) and
                // 2 per input; PM1 with no removed points and one input gives 199. The 11 * 7 term
                // covers eleven parameters, each a 2-byte flag plus a 5-byte value.
                TOOLDIM = 10 +                                                               // dimensione del nome del tool
                  System.Text.Encoding.UTF8.GetBytes(ToolName).Length + 1 +                  // Variabile in base alla dimensione della stringa
                  2 +                                                                        // Name_Adjustable
                  2 +                                                                        // Roi_Adjustable
                  5 + 5 + 5 + 5 + 9 + 5 +                                                    // ROI X, Y, width, height, alpha, shape
                  2 +                                                                        // External_Roi_Adjustable
                  5 + 5 + 5 + 5 + 9 + 5 +                                                    // ExROI X, Y, width, height, alpha, shape
                  2 + 2 +                                                                    // NotGate_Adjustable e NotGate
                  11 * 7 +                                                                   // adjustable e valore dei parametri da QUALITY_SPEED a MAX_ANGLE
                  5 +                                                                        // numero dei punti rimossi
                  2 * N_REMOVED_POINTS * 3 +                                                 // Points
                  2 + 2 +                                                                    // Input_Adjustable e numero di ingressi
                  2 * inputs.Count +                                                         // ingressi
                  5 + 5 +                                                                    // TopLeftX e TopLeftY
                  2 + 2 +                                                                    // GetResult_Adjustable e GetResults
                  2 + 3;                                                                     // IncludedParams_Adjustable e parametri da esportare
            }
            else TOOLDIM = 0;

            return TOOLDIM;
        }

        /// <summary>
        /// Returns 17 for every version; the version argument is not consulted. The same value is
        /// written as the header count byte and compared on read.
        /// </summary>
        public int GetToolInputParamsNumber(string version)
        {
            TOOLINPUTPARAMSNUMBER = 17;


            return TOOLINPUTPARAMSNUMBER;
        }

        // A questa procedura STREAM viene passato l'handle dello stream (per il salvataggio dei parametri su msp)
        // l'identificativo per la sconversione da file msp (un intero corrispondente all'identificativo del ROI) 
        // e la versione dell'applicazione con cui erano stati salvati i parametri:
        public bool GetParamsAsStream(ref byte[] stream, ref int offset, string version)
        {

            // Controllo se lo stream ed il ROI sono diversi da null
            if (stream is null)
                throw new SVSToolException(Resources.STREAM_NULL, ToolType);

            // Conteggio della dimensione del tool (viene poi sovrascritta)
            int i = offset;

            // Writes one tool record: a UInt32 length placeholder holding the GetToolDim estimate,
            // the toolType byte, ToolName, the input-parameter count byte, then the
            // version-specific body. The start position is kept in i so the real length can be
            // stored there afterwards. Bytes are stored by index, so the caller's buffer must be
            // large enough. Failed writes throw SVSToolException; an unsupported version returns
            // false with the header already written and offset advanced.
            if (!ByteStreamUtilities.WriteUInt32LI((System.UInt32)GetToolDim(version), ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // Scrittura del tipo di tool - concorda con la stringa
            stream[offset++] = Convert.ToByte((int)toolType);


            // Sovrascrivo il nome del tool
            if (!ByteStreamUtilities.WriteString(ToolName, ref stream, ref offset, version))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // Scrittura del numero di parametri di ingresso
            byte z = Convert.ToByte(GetToolInputParamsNumber(version));
            // The count is always 17. SetParamsFromStream compares this byte with its own count
            // and only logs a mismatch, so the byte does not steer parsing.
            stream[offset++] = z;

            // The body layout depends on the version. The first matching branch picks a writer,
            // and each writer's field order must mirror the reader with the same suffix in
            // SetParamsFromStream, since the body carries no field names. A version such as 1.5 or
            // 2.3 matches none of the branches and returns false.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
            {
                if (WriteToolInputParams_10(ref stream, ref offset) == false) return false;
            }
            else if (InspVersion.CompareVersions(version, "2.0") == 0)
            {
                if (WriteToolInputParams_20(ref stream, ref offset) == false) return false;
            }
            else if (InspVersion.CompareVersions(version, "2.1") == 0)
            {
                if (WriteToolInputParams_21(ref stream, ref offset) == false) return false;
            }
            else if (InspVersion.CompareVersions(version, "2.2") == 0)
            {
                if (WriteToolInputParams_22(ref stream, ref offset) == false) return false;
            }
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                if (WriteToolInputParams_30(ref stream, ref offset) == false) return false;
            }
            else return false;

            // This test is on the exact string, not through CompareVersions, so a version like 1.1
            // that took the first writer branch still gets TOOLENDIM 0.
            if (version.Equals("1.0") || version.Equals("1.2")) TOOLENDIM = 4;
            else TOOLENDIM = 0;


            // Measured record length: bytes written since the start position i, minus TOOLENDIM.
            // If the record spans 120 bytes, version 1.0 stores 116 and version 2.1 stores 120;
            // SetParamsFromStream repeats this arithmetic to validate the record.
            int len = offset - i - TOOLENDIM;
            // A copy of the start position is advanced by the rewrite, so offset stays at the end
            // of the record, ready for the next tool.
            int tmp = i;

            // Riscrittura della lunghezza dello stream
            if (!ByteStreamUtilities.WriteInt32LI(len, ref stream, ref tmp))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            return true;
        }


        // Scrittura dei parametri nell'archivio .vvp

        private bool WriteToolInputParams_10(ref byte[] stream, ref int offset)
        {
            // Oldest layout: every field is a ParamsTable type tag byte followed by its value,
            // with no adjustable flags and no alpha. The search ROI is stored by its top-left
            // RifLocation and RifSize. ReadToolInputParams_10 skips each tag byte without checking
            // it, so only the order and width of the values matter to it.
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(toolRoi.RifLocation.X, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(toolRoi.RifLocation.Y, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(toolRoi.RifSize.Width, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(toolRoi.RifSize.Height, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);


            // Scrittura dei parametri del ROI esterno (Anche se non più in uso)
            stream[offset++] = ParamsTable.GetByte("INT");
            // The external ROI follows with the same four tagged ints, top-left location first,
            // then size.
            if (!ByteStreamUtilities.WriteInt32LI(ExternalToolRoi.RifLocation.X, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            _ = EXRoi;
            _ = EWRoi;

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(ExternalToolRoi.RifLocation.Y, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(ExternalToolRoi.RifSize.Width, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);


            _ = EYRoi;
            _ = EHRoi;

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(ExternalToolRoi.RifSize.Height, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);
            // -----------------


            // Velocità/qualità
            stream[offset++] = ParamsTable.GetByte("INT");
            // The tuning values follow in the fixed order ReadToolInputParams_10 reads them:
            // QUALITY_SPEED, F_THR, N_DISTANCE, N_FEATURE_MAX, F_ELECTION_THR, F_CORRELATION_THR,
            // N_COUNTER_MODE, MIN_COUNT, MAX_COUNT. Floats carry a FLOAT tag and go through
            // WriteFloatLI, ints an INT tag and WriteInt32LI.
            if (!ByteStreamUtilities.WriteInt32LI(QUALITY_SPEED, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // F_THR
            stream[offset++] = ParamsTable.GetByte("FLOAT");
            if (!ByteStreamUtilities.WriteFloatLI(F_THR, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // N_DISTANZA
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(N_DISTANCE, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // N_FEATURE_MAX
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(N_FEATURE_MAX, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // F_ELECTION_THR
            stream[offset++] = ParamsTable.GetByte("FLOAT");
            if (!ByteStreamUtilities.WriteFloatLI(F_ELECTION_THR, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // F_CORRELATION_THR
            stream[offset++] = ParamsTable.GetByte("FLOAT");
            if (!ByteStreamUtilities.WriteFloatLI(F_CORRELATION_THR, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // N_COUNTER_MODE
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(N_COUNTER_MODE, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // MIN_COUNT
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(MIN_COUNT, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // MAX_COUNT
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(MAX_COUNT, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // Every failed write throws, so the caller sees either true or an exception from this
            // method.
            return true;
        }

        /// <summary>
        /// 2.0 layout: each group starts with its adjustable flag as one byte (Convert.ToByte of a
        /// bool gives 0 or 1), followed by tagged values. Compared with the 1.0 layout it adds both
        /// ROI alpha doubles and the per-parameter adjustable flags; positions are still top-left,
        /// and QUALITY_SPEED has no adjustable byte.
        /// </summary>
        private bool WriteToolInputParams_20(ref byte[] stream, ref int offset)
        {
            // Definizione del ROI
            stream[offset++] = Convert.ToByte(Roi_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(toolRoi.RifLocation.X, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(toolRoi.RifLocation.Y, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(toolRoi.RifSize.Width, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(toolRoi.RifSize.Height, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            // ROI alpha is tagged DOUBLE and written with WriteDoubleLI; ReadToolInputParams_20
            // reads it back with ReadDoubleLI.
            if (!ByteStreamUtilities.WriteDoubleLI(toolRoi.Alpha, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // -----------------
            // Definizione del ROI esterno (in coordinate traslate)
            stream[offset++] = Convert.ToByte(External_Roi_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(ExternalToolRoi.RifLocation.X, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            _ = EXRoi;
            _ = EWRoi;

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(ExternalToolRoi.RifLocation.Y, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(ExternalToolRoi.RifSize.Width, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);


            _ = EYRoi;
            _ = EHRoi;

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(ExternalToolRoi.RifSize.Height, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);


            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(ExternalToolRoi.Alpha, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // QUALITY_SPEED carries a tag but no adjustable byte in this layout, so the reader
            // goes straight from the external alpha to the QUALITY_SPEED tag.
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(QUALITY_SPEED, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);



            // F_THR
            stream[offset++] = Convert.ToByte(FThr_Adjustable);
            // From here each parameter is adjustable byte, type tag, value, in the order
            // ReadToolInputParams_20 assigns them.
            stream[offset++] = ParamsTable.GetByte("FLOAT");
            if (!ByteStreamUtilities.WriteFloatLI(F_THR, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // N_DISTANZA
            stream[offset++] = Convert.ToByte(NDistance_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(N_DISTANCE, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // N_FEATURE_MAX
            stream[offset++] = Convert.ToByte(NFeaturesMax_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(N_FEATURE_MAX, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // F_ELECTION_THR
            stream[offset++] = Convert.ToByte(FElectionThreshold_Adjustable);
            stream[offset++] = ParamsTable.GetByte("FLOAT");
            if (!ByteStreamUtilities.WriteFloatLI(F_ELECTION_THR, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // F_CORRELATION_THR
            stream[offset++] = Convert.ToByte(FCorrelationThreshold_Adjustable);
            stream[offset++] = ParamsTable.GetByte("FLOAT");
            if (!ByteStreamUtilities.WriteFloatLI(F_CORRELATION_THR, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // N_COUNTER_MODE
            stream[offset++] = Convert.ToByte(NCounterMode_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(N_COUNTER_MODE, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // MIN_COUNT
            stream[offset++] = Convert.ToByte(MinCount_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(MIN_COUNT, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // MAX_COUNT
            stream[offset++] = Convert.ToByte(MaxCount_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(MAX_COUNT, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // As in the 1.0 writer, failures throw and the method only returns true.
            return true;
        }

        /// <summary>
        /// 2.1 layout: ROI positions switch to RifCenterLocation, each ROI gains its Type as a
        /// tagged int, NotGate and the MIN_ANGLE and MAX_ANGLE floats are added, and the record
        /// ends with TopLeftX and TopLeftY as bare ints. The bytes produced match the 2.1 sum in
        /// GetToolDim.
        /// </summary>
        private bool WriteToolInputParams_21(ref byte[] stream, ref int offset)
        {
            // Definizione del ROI
            stream[offset++] = Convert.ToByte(Roi_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            // Center coordinates rather than top-left; ReadToolInputParams_21 restores them
            // through RifCenterLocation, so the 2.0 and 2.1 readers cannot read each other's
            // records.
            if (!ByteStreamUtilities.WriteInt32LI(toolRoi.RifCenterLocation.X, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(toolRoi.RifCenterLocation.Y, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(toolRoi.RifSize.Width, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(toolRoi.RifSize.Height, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(toolRoi.Alpha, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // 2018/07/14 - Aggiunto tipo di ROI
            stream[offset++] = ParamsTable.GetByte("INT");
            // _toolRoi is the field behind toolRoi, so this is the same ROI whose position and
            // size were just written.
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // -----------------
            // Definizione del ROI esterno (in coordinate traslate)
            stream[offset++] = Convert.ToByte(External_Roi_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(ExternalToolRoi.RifCenterLocation.X, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            _ = EXRoi;
            _ = EWRoi;

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(ExternalToolRoi.RifCenterLocation.Y, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(ExternalToolRoi.RifSize.Width, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);


            _ = EYRoi;
            _ = EHRoi;

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(ExternalToolRoi.RifSize.Height, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);


            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(ExternalToolRoi.Alpha, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(ExternalToolRoi.Type, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // NotGate takes three bytes: adjustable flag, UCHAR tag, then 0 or 1. This is the 3
            // counted for NotGate in GetToolDim, and the reader skips the middle byte.
            stream[offset++] = Convert.ToByte(NotGate_Adjustable);
            stream[offset++] = ParamsTable.GetByte("UCHAR");
            stream[offset++] = Convert.ToByte(NotGate);

            // QUALITY_SPEED parameter
            stream[offset++] = ParamsTable.GetByte("INT");
            // QUALITY_SPEED again has a tag but no adjustable byte.
            if (!ByteStreamUtilities.WriteInt32LI(QUALITY_SPEED, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // F_THR
            stream[offset++] = Convert.ToByte(FThr_Adjustable);
            stream[offset++] = ParamsTable.GetByte("FLOAT");
            if (!ByteStreamUtilities.WriteFloatLI(F_THR, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // N_DISTANZA
            stream[offset++] = Convert.ToByte(NDistance_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(N_DISTANCE, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // N_FEATURE_MAX
            stream[offset++] = Convert.ToByte(NFeaturesMax_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(N_FEATURE_MAX, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // F_ELECTION_THR
            stream[offset++] = Convert.ToByte(FElectionThreshold_Adjustable);
            stream[offset++] = ParamsTable.GetByte("FLOAT");
            if (!ByteStreamUtilities.WriteFloatLI(F_ELECTION_THR, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // F_CORRELATION_THR
            stream[offset++] = Convert.ToByte(FCorrelationThreshold_Adjustable);
            stream[offset++] = ParamsTable.GetByte("FLOAT");
            if (!ByteStreamUtilities.WriteFloatLI(F_CORRELATION_THR, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // N_COUNTER_MODE
            stream[offset++] = Convert.ToByte(NCounterMode_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(N_COUNTER_MODE, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // MIN_COUNT
            stream[offset++] = Convert.ToByte(MinCount_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(MIN_COUNT, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // MAX_COUNT
            stream[offset++] = Convert.ToByte(MaxCount_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(MAX_COUNT, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // MIN_ANGLE
            stream[offset++] = Convert.ToByte(MinAngle_Adjustable);
            // MIN_ANGLE and MAX_ANGLE each get their own adjustable byte here; the 3.0 layout
            // writes MinAngle_Adjustable for both.
            stream[offset++] = ParamsTable.GetByte("FLOAT");
            if (!ByteStreamUtilities.WriteFloatLI(MIN_ANGLE, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // MAX_ANGLE
            stream[offset++] = Convert.ToByte(MaxAngle_Adjustable);
            stream[offset++] = ParamsTable.GetByte("FLOAT");
            if (!ByteStreamUtilities.WriteFloatLI(MAX_ANGLE, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // Coordinate x y di ingresso da un eventuale bounding box
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftX, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);
            // TopLeftX and TopLeftY are written without a type tag, and the readers read them
            // without skipping a byte. The int cast truncates toward zero, so 12.9 is saved as 12
            // and -3.7 as -3.
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftY, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            return true;
        }

        /// <summary>
        /// 2.2 layout: identical to 2.1 up to MAX_ANGLE, then a count byte and one position byte
        /// per connected input, then TopLeftX and TopLeftY as bare ints.
        /// </summary>
        private bool WriteToolInputParams_22(ref byte[] stream, ref int offset)
        {
            // Definizione del ROI
            stream[offset++] = Convert.ToByte(Roi_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(toolRoi.RifCenterLocation.X, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(toolRoi.RifCenterLocation.Y, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(toolRoi.RifSize.Width, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(toolRoi.RifSize.Height, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(toolRoi.Alpha, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // 2018/07/14 - Aggiunto tipo di ROI
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // -----------------
            // Definizione del ROI esterno (in coordinate traslate)
            stream[offset++] = Convert.ToByte(External_Roi_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(ExternalToolRoi.RifCenterLocation.X, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            _ = EXRoi;
            _ = EWRoi;

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(ExternalToolRoi.RifCenterLocation.Y, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(ExternalToolRoi.RifSize.Width, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);


            _ = EYRoi;
            _ = EHRoi;

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(ExternalToolRoi.RifSize.Height, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);


            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(ExternalToolRoi.Alpha, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(ExternalToolRoi.Type, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            stream[offset++] = Convert.ToByte(NotGate_Adjustable);
            stream[offset++] = ParamsTable.GetByte("UCHAR");
            stream[offset++] = Convert.ToByte(NotGate);

            // QUALITY_SPEED parameter
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(QUALITY_SPEED, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // F_THR
            stream[offset++] = Convert.ToByte(FThr_Adjustable);
            stream[offset++] = ParamsTable.GetByte("FLOAT");
            if (!ByteStreamUtilities.WriteFloatLI(F_THR, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // N_DISTANZA
            stream[offset++] = Convert.ToByte(NDistance_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(N_DISTANCE, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // N_FEATURE_MAX
            stream[offset++] = Convert.ToByte(NFeaturesMax_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(N_FEATURE_MAX, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // F_ELECTION_THR
            stream[offset++] = Convert.ToByte(FElectionThreshold_Adjustable);
            stream[offset++] = ParamsTable.GetByte("FLOAT");
            if (!ByteStreamUtilities.WriteFloatLI(F_ELECTION_THR, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // F_CORRELATION_THR
            stream[offset++] = Convert.ToByte(FCorrelationThreshold_Adjustable);
            stream[offset++] = ParamsTable.GetByte("FLOAT");
            if (!ByteStreamUtilities.WriteFloatLI(F_CORRELATION_THR, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // N_COUNTER_MODE
            stream[offset++] = Convert.ToByte(NCounterMode_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(N_COUNTER_MODE, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // MIN_COUNT
            stream[offset++] = Convert.ToByte(MinCount_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(MIN_COUNT, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // MAX_COUNT
            stream[offset++] = Convert.ToByte(MaxCount_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(MAX_COUNT, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // MIN_ANGLE
            stream[offset++] = Convert.ToByte(MinAngle_Adjustable);
            stream[offset++] = ParamsTable.GetByte("FLOAT");
            if (!ByteStreamUtilities.WriteFloatLI(MIN_ANGLE, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // MAX_ANGLE
            stream[offset++] = Convert.ToByte(MaxAngle_Adjustable);
            stream[offset++] = ParamsTable.GetByte("FLOAT");
            if (!ByteStreamUtilities.WriteFloatLI(MAX_ANGLE, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // Scrittura in byte del numero di ingressi
            stream[offset++] = Convert.ToByte(CountAllowedInputs());

            // Only inputs found in allowedInputs are written, and the count byte above counts
            // only those.
            foreach (LogicalTool i in inputs)
            {

                // The inputs are visited in the order of inputs, so the positions appear in that
                // order in the record.
                if (allowedInputs.Contains(i))
                {
                    // The position is the index of the first equal entry in allowedInputs.
                    // ReadToolInputParams_22 stores these indices in inputsPositions, so a saved
                    // link only means something against the same allowedInputs order.
                    // Convert.ToByte throws OverflowException for an index above 255.
                    int position = allowedInputs.IndexOf(i);
                    stream[offset++] = Convert.ToByte(position);
                }
            }

            // Coordinate x y di ingresso da un eventuale bounding box
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftX, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftY, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            return true;
        }

        /// <summary>
        /// 3.0 layout: values go through BSWrite, whose overload is chosen by the argument's C#
        /// type, so each value must keep the type that ReadToolInputParams_30 passes to BSRead:
        /// bool flags, int coordinates and counts, double alphas, float thresholds, a byte for
        /// NotGate, shorts for points, bytes for input data, a UInt16 mask. Changing a cast on one
        /// side shifts every later field.
        /// </summary>
        private bool WriteToolInputParams_30(ref byte[] stream, ref int offset)
        {
            // Controllo se lo stream ed il ROI sono diversi da null
            if (stream is null)
                throw new SVSToolException(Resources.STREAM_NULL, ToolType);


            // Name adjustable
            if (!ByteStreamUtilities.BSWrite(Name_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // Definizione del ROI 
            if (!ByteStreamUtilities.BSWrite(Roi_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            if (!ByteStreamUtilities.BSWrite(toolRoi.RifCenterLocation.X, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            if (!ByteStreamUtilities.BSWrite(toolRoi.RifCenterLocation.Y, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            if (!ByteStreamUtilities.BSWrite(toolRoi.RifSize.Width, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            if (!ByteStreamUtilities.BSWrite(toolRoi.RifSize.Height, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // Alpha is written as a double; GetToolDim counts 9 bytes for it.
            if (!ByteStreamUtilities.BSWrite(toolRoi.Alpha, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // Tipo di ROI
            if (!ByteStreamUtilities.BSWrite(_toolRoi.Type, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // Definizione del ROI esterno
            if (!ByteStreamUtilities.BSWrite(External_Roi_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            if (!ByteStreamUtilities.BSWrite(ExternalToolRoi.RifCenterLocation.X, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            _ = EXRoi;
            _ = EWRoi;

            if (!ByteStreamUtilities.BSWrite(ExternalToolRoi.RifCenterLocation.Y, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);
            if (!ByteStreamUtilities.BSWrite(ExternalToolRoi.RifSize.Width, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);


            _ = EYRoi;
            _ = EHRoi;

            if (!ByteStreamUtilities.BSWrite(ExternalToolRoi.RifSize.Height, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            if (!ByteStreamUtilities.BSWrite(ExternalToolRoi.Alpha, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            if (!ByteStreamUtilities.BSWrite(ExternalToolRoi.Type, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // NotGate
            if (!ByteStreamUtilities.BSWrite(NotGate_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // NotGate is converted to a byte so it is written in the form the reader's byte
            // variable expects.
            if (!ByteStreamUtilities.BSWrite(Convert.ToByte(NotGate), ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // Parametro QUALITY_SPEED
            if (!ByteStreamUtilities.BSWrite(QualitySpeed_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // Unlike earlier layouts, QUALITY_SPEED is preceded by its own flag,
            // QualitySpeed_Adjustable, which the reader stores back in the same field.
            if (!ByteStreamUtilities.BSWrite(QUALITY_SPEED, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // F_THR
            if (!ByteStreamUtilities.BSWrite(FThr_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            if (!ByteStreamUtilities.BSWrite(F_THR, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // N_DISTANZA
            if (!ByteStreamUtilities.BSWrite(NDistance_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            if (!ByteStreamUtilities.BSWrite(N_DISTANCE, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // N_FEATURE_MAX
            if (!ByteStreamUtilities.BSWrite(NFeaturesMax_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);
            if (!ByteStreamUtilities.BSWrite(N_FEATURE_MAX, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // F_ELECTION_THR
            if (!ByteStreamUtilities.BSWrite(FElectionThreshold_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            if (!ByteStreamUtilities.BSWrite(F_ELECTION_THR, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // F_CORRELATION_THR
            if (!ByteStreamUtilities.BSWrite(FCorrelationThreshold_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            if (!ByteStreamUtilities.BSWrite(F_CORRELATION_THR, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // N_COUNTER_MODE
            if (!ByteStreamUtilities.BSWrite(NCounterMode_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            if (!ByteStreamUtilities.BSWrite(N_COUNTER_MODE, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // MIN_COUNT
            if (!ByteStreamUtilities.BSWrite(MinCount_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            if (!ByteStreamUtilities.BSWrite(MIN_COUNT, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // MAX_COUNT (condivide l'adjustable del MIN_COUNT)
            if (!ByteStreamUtilities.BSWrite(MinCount_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            if (!ByteStreamUtilities.BSWrite(MAX_COUNT, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // MIN_ANGLE
            if (!ByteStreamUtilities.BSWrite(MinAngle_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);
            if (!ByteStreamUtilities.BSWrite(MIN_ANGLE, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // MAX_ANGLE (condivide l'adjustable del MIN_ANGLE)
            if (!ByteStreamUtilities.BSWrite(MinAngle_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);
            if (!ByteStreamUtilities.BSWrite(MAX_ANGLE, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);


            // Removed Contours
            if (!ByteStreamUtilities.BSWrite(N_REMOVED_POINTS, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // Removed contour points are written as one flat sequence across all components, with
            // no per-component count. The reader reads exactly N_REMOVED_POINTS pairs, so that
            // count must equal the total number of points in REMOVED_COMPONENTS, and GetToolDim
            // counts 6 bytes for each.
            foreach (PointCollection PC in REMOVED_COMPONENTS)
            {
                foreach (System.Windows.Point p in PC)
                {
                    // Coordinates are stored as 16-bit values: Convert.ToInt16 rounds a double to
                    // the nearest integer with ties to even (10.5 becomes 10, 11.5 becomes 12) and
                    // throws OverflowException outside -32768 to 32767.
                    if (!ByteStreamUtilities.BSWrite(Convert.ToInt16(p.X), ref stream, ref offset))
                        throw new SVSToolException(Resources.WRITE_FAIL, ToolType);
                    if (!ByteStreamUtilities.BSWrite(Convert.ToInt16(p.Y), ref stream, ref offset))
                        throw new SVSToolException(Resources.WRITE_FAIL, ToolType);
                }
            }

            // Input Adjustable
            if (!ByteStreamUtilities.BSWrite(Input_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);


            // Si scrive SEMPRE il numero di 
            // inputs nello stream
            if (!ByteStreamUtilities.BSWrite((byte)CountAllowedInputs(), ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // Same rule as in the 2.2 layout: the count byte and the positions cover only inputs
            // in allowedInputs.
            foreach (LogicalTool i in inputs)
            {

                if (allowedInputs.Contains(i))
                {
                    int position = allowedInputs.IndexOf(i);
                    // Same index rule as the 2.2 writer; here the index goes through the byte
                    // overload of BSWrite.
                    if (!ByteStreamUtilities.BSWrite((byte)position, ref stream, ref offset))
                        throw new SVSToolException(Resources.WRITE_FAIL, ToolType);
                }
            }


            // Coordinate x y di ingresso da un eventuale bounding box
            // TopLeftX and TopLeftY of a square shape
            if (!ByteStreamUtilities.BSWrite((int)TopLeftX, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);
            // TopLeftX and TopLeftY are cast to int and use the int BSWrite overload, matching the
            // reader's int locals; truncation toward zero applies as in the 2.x writers.
            if (!ByteStreamUtilities.BSWrite((int)TopLeftY, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);


            // Get results
            if (!ByteStreamUtilities.BSWrite(GetResult_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // The reader stores this value into the getResults field directly rather than through
            // GetResults.
            if (!ByteStreamUtilities.BSWrite(GetResults, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);


            // Parameters to include
            if (!ByteStreamUtilities.BSWrite(IncludedParams_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            // The mask is computed from the current ParamsList; the reader rebuilds ParamsList
            // from it with SetParamsListFromBitMask.
            if (!ByteStreamUtilities.BSWrite(GetBitMaskFromParamsList(), ref stream, ref offset))
                throw new SVSToolException(Resources.WRITE_FAIL, ToolType);

            return true;
        }

        // A questa procedura STREAM viene passato l'handle dello stream (per la lettura dei parametri da msp)
        // l'identificativo per la sconversione da file msp (un intero corrispondente all'identificativo del ROI) 
        // e la versione dell'applicazione con cui erano stati salvati i parametri:
        public bool SetParamsFromStream(ref byte[] stream, ref int offset, string version)
        {
            // Controllo se lo stream ed il ROI sono diversi da null
            if (stream == null)
                throw new SVSToolException(Resources.STREAM_NULL, ToolType);

            // Conteggio della dimensione del tool (se non leggibile, esce con un bit zero)
            int i = offset;
            // Reads one tool record written by GetParamsAsStream: stored length, toolType byte (a
            // mismatch throws), ToolName, input-parameter count byte (a mismatch is only logged),
            // then the version-specific body. Fields are assigned as they are parsed, so an
            // exception midway leaves the earlier fields already updated.
            int len = 0;

            if (!ByteStreamUtilities.ReadInt32LI(out len, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // TOOLDIM now holds the stored length rather than a computed estimate.
            TOOLDIM = len;

            // Errore nella lettura del tipo di tool
            if (Convert.ToInt32(stream[offset++]) != (int)toolType)
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Lettura del nome del tool
            string myResult = "";
            if (!ByteStreamUtilities.ReadString(out myResult, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // ToolName is taken from the record before the body is parsed.
            ToolName = myResult;

            // Errorre nella lettura del numero di parametri di ingresso
            if (Convert.ToInt32(stream[offset++]) != GetToolInputParamsNumber(version))
                LogUtilities.PrintLogMessage("Error reading tool params number: " + toolType.ToString());

            // Same version branches as GetParamsAsStream; a record must be read with the version
            // it was written with, because the layouts differ in fields and order.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
            {
                if (ReadToolInputParams_10(ref stream, ref offset) == false) return false;
            }
            else if (InspVersion.CompareVersions(version, "2.0") == 0)
            {
                if (ReadToolInputParams_20(ref stream, ref offset) == false) return false;
            }
            // Versione 2.1
            else if (InspVersion.CompareVersions(version, "2.1") == 0)
            {
                if (ReadToolInputParams_21(ref stream, ref offset) == false) return false;
            }
            // Versione 2.2
            else if (InspVersion.CompareVersions(version, "2.2") == 0)
            {
                if (ReadToolInputParams_22(ref stream, ref offset) == false) return false;
            }
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                if (ReadToolInputParams_30(ref stream, ref offset) == false) return false;
            }
            else return false;

            // Exact-string test, as in GetParamsAsStream. Next, consumed bytes minus TOOLENDIM
            // must equal the stored length: a 2.1 record whose length field says 160 must end
            // exactly 160 bytes after its start, otherwise SVSToolException is thrown although the
            // fields were already applied.
            if (version.Equals("1.0") || version.Equals("1.2")) TOOLENDIM = 4;
            else TOOLENDIM = 0;

            // Check delle dimensioni della memoria allocata e delle dimensioni lette
            if ((offset - i - TOOLENDIM) != len) throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Uscita con flag di tutto OK
            return true;
        }

        /// <summary>
        /// Reads the 1.0 layout. Each offset++ skips a type tag byte without checking it; values
        /// are gathered into locals and applied once a ROI object exists. No alpha or adjustable
        /// flags are present, so those fields keep their current values.
        /// </summary>
        private bool ReadToolInputParams_10(ref byte[] stream, ref int offset)
        {
            // Lettura dei parametri di definizione della ROI di ricerca
            int tmpint = 0;

            // Rif_X
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out tmpint, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Rif_Y
            offset++;

            int tmpint2 = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tmpint2, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Rif_W
            offset++;

            int tmpint3 = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tmpint3, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            //Rif_H        
            offset++;

            int tmpint4 = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tmpint4, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // The search ROI is created by SVSToolFactory for the current toolType, and a null
            // result throws. Size and top-left location come from the record.
            ROI tmpROI = SVSToolFactory.CreateToolRoi(toolType, false);

            if (tmpROI == null)
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            tmpROI.RifSize = new System.Drawing.Size(tmpint3, tmpint4);
            tmpROI.RifLocation = new System.Drawing.Point(tmpint, tmpint2);
            // Assigning ToolRoi replaces the search ROI with the one just built.
            ToolRoi = tmpROI;


            // -----------------
            // Lettura dei parametri di definizione del ROI definito nelle coordinate traslate
            // Rif_X
            offset++;

            int tmpint5 = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tmpint5, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Rif_Y
            offset++;

            int tmpint6 = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tmpint6, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Rif_W

            offset++;

            int tmpint7 = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tmpint7, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Rif_H

            offset++;

            int tmpint8 = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tmpint8, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // ExternalROI

            ROI extROI = SVSToolFactory.CreateRoi(3, false);

            // The external ROI comes from CreateRoi(3, false); in this layout it is not linked to
            // the search ROI, unlike the 2.1 and later readers, which set InternalROI and
            // ExternalROI.
            if (extROI == null)
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            extROI.RifSize = new System.Drawing.Size(tmpint7, tmpint8);
            extROI.RifLocation = new System.Drawing.Point(tmpint5, tmpint6);

            ExternalToolRoi = extROI;

            // -----------------


            // QUALITY_SPEED
            offset++;

            int tmpint9 = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tmpint9, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            // The nine tuning values follow in the order the 1.0 writer emits them, each after a
            // skipped tag byte.
            QUALITY_SPEED = tmpint9;



            // F_THR
            offset++;

            float tmpfloat = 0;
            if (!ByteStreamUtilities.ReadFloatLI(out tmpfloat, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            F_THR = tmpfloat;


            // N_DISTANZA
            offset++;

            int tmpint10 = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tmpint10, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            N_DISTANCE = tmpint10;

            // N_FEATURE_MAX
            offset++;

            int tmpint11 = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tmpint11, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            N_FEATURE_MAX = tmpint11;

            // F_ELECTION_THR
            offset++;

            float tmpfloat2 = 0;
            if (!ByteStreamUtilities.ReadFloatLI(out tmpfloat2, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            F_ELECTION_THR = tmpfloat2;


            // F_CORRELATION_THR
            offset++;

            float tmpfloat3 = 0;
            if (!ByteStreamUtilities.ReadFloatLI(out tmpfloat3, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            F_CORRELATION_THR = tmpfloat3;

            // N_COUNTER_MODE
            offset++;

            int tmpint12 = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tmpint12, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            N_COUNTER_MODE = tmpint12;

            // MIN_COUNT
            offset++;

            int tmpint13 = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tmpint13, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            MIN_COUNT = tmpint13;

            // MAX_COUNT
            offset++;

            int tmpint14 = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tmpint14, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            MAX_COUNT = tmpint14;

            // Read failures throw, so reaching here means every field was applied.
            return true;
        }

        /// <summary>
        /// Reads the 2.0 layout. Every group starts with an adjustable byte read through
        /// Convert.ToBoolean, so any nonzero byte means true. ROI positions are top-left, the
        /// search ROI gets its alpha, and QUALITY_SPEED has no adjustable byte.
        /// </summary>
        private bool ReadToolInputParams_20(ref byte[] stream, ref int offset)
        {
            // Lettura dei parametri di definizione del ROI di ricerca

            Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

            int rif_x1 = 0, rif_y1 = 0, w1 = 0, h1 = 0;
            double alpha1 = 0;

            offset++;

            if (!ByteStreamUtilities.ReadInt32LI(out rif_x1, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Rif_Y
            offset++;

            if (!ByteStreamUtilities.ReadInt32LI(out rif_y1, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Rif_W
            offset++;

            if (!ByteStreamUtilities.ReadInt32LI(out w1, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            //Rif_H        
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out h1, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            //Alpha        
            offset++;
            // Variable types needed to read from VVP version 2.0
            if (!ByteStreamUtilities.ReadDoubleLI(out alpha1, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Factory-built ROI for toolType, as in the 1.0 reader, now with alpha applied.
            ROI tmpROI1 = SVSToolFactory.CreateToolRoi(toolType, false);
            if (tmpROI1 == null)
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            tmpROI1.RifSize = new System.Drawing.Size(w1, h1);
            tmpROI1.RifLocation = new System.Drawing.Point(rif_x1, rif_y1);
            tmpROI1.Alpha = alpha1;
            ToolRoi = tmpROI1;

            // -----------------
            // Lettura dei parametri di definizione del ROI Esterno (RoiSequenceOffset)
            External_Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

            int erif_x = 0, erif_y = 0, ew = 0, eh = 0;
            double ealpha = 0;
            offset++;

            if (!ByteStreamUtilities.ReadInt32LI(out erif_x, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Rif_Y
            offset++;

            if (!ByteStreamUtilities.ReadInt32LI(out erif_y, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Rif_W
            offset++;

            if (!ByteStreamUtilities.ReadInt32LI(out ew, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            //Rif_H
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out eh, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            //Alpha
            offset++;
            // Variable types needed to read from VVP version 2.0
            if (!ByteStreamUtilities.ReadDoubleLI(out ealpha, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // The external ROI is not composite here and is not linked to the search ROI in this
            // layout.
            ROI extROI = SVSToolFactory.CreateRoi(3, false);

            if (extROI == null)
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            extROI.RifSize = new System.Drawing.Size(ew, eh);
            extROI.RifLocation = new System.Drawing.Point(erif_x, erif_y);
            ExternalToolRoi = extROI;

            // -----------------

            // QUALITY_SPEED parameter
            offset++;

            int qualitySpeed = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out qualitySpeed, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            QUALITY_SPEED = qualitySpeed;

            // From F_THR on, each parameter is adjustable byte, skipped tag, value.
            FThr_Adjustable = Convert.ToBoolean(stream[offset++]);

            // F_THR
            offset++;

            float f_thr = 0;
            if (!ByteStreamUtilities.ReadFloatLI(out f_thr, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            F_THR = f_thr;

            NDistance_Adjustable = Convert.ToBoolean(stream[offset++]);

            // N_DISTANZA
            offset++;

            int n_distance = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out n_distance, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            N_DISTANCE = n_distance;

            NFeaturesMax_Adjustable = Convert.ToBoolean(stream[offset++]);

            // N_FEATURE_MAX
            offset++;

            int n_feature_max = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out n_feature_max, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            N_FEATURE_MAX = n_feature_max;

            FElectionThreshold_Adjustable = Convert.ToBoolean(stream[offset++]);

            // F_ELECTION_THR
            offset++;

            float f_election_thr = 0;
            if (!ByteStreamUtilities.ReadFloatLI(out f_election_thr, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            F_ELECTION_THR = f_election_thr;

            FCorrelationThreshold_Adjustable = Convert.ToBoolean(stream[offset++]);

            // F_CORRELATION_THR
            offset++;

            float f_correlation_thr = 0;
            if (!ByteStreamUtilities.ReadFloatLI(out f_correlation_thr, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            F_CORRELATION_THR = f_correlation_thr;

            NCounterMode_Adjustable = Convert.ToBoolean(stream[offset++]);

            // N_COUNTER_MODE
            offset++;

            int n_counter_mode = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out n_counter_mode, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            N_COUNTER_MODE = n_counter_mode;

            MinCount_Adjustable = Convert.ToBoolean(stream[offset++]);

            // MIN_COUNT
            offset++;

            int min_count = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out min_count, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            MIN_COUNT = min_count;

            MaxCount_Adjustable = Convert.ToBoolean(stream[offset++]);

            // MAX_COUNT
            offset++;

            int max_count = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out max_count, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            MAX_COUNT = max_count;

            return true;
        }

        /// <summary>
        /// Reads the 2.1 layout. Positions are centers and go through RifCenterLocation; the
        /// external ROI is created composite and linked to the search ROI in both directions. After
        /// MAX_ANGLE come TopLeftX and TopLeftY as bare ints.
        /// </summary>
        private bool ReadToolInputParams_21(ref byte[] stream, ref int offset)
        {
            // Lettura dei parametri di definizione del ROI di ricerca

            Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

            int rif_x1 = 0, rif_y1 = 0, w1 = 0, h1 = 0;
            double alpha1 = 0;

            // X del centro
            offset++;

            if (!ByteStreamUtilities.ReadInt32LI(out rif_x1, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Y del centro
            offset++;

            if (!ByteStreamUtilities.ReadInt32LI(out rif_y1, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Rif_W
            offset++;

            if (!ByteStreamUtilities.ReadInt32LI(out w1, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Rif_H        
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out h1, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Alpha        
            offset++;
            // Variable types needed to read from VVP version 2.0
            if (!ByteStreamUtilities.ReadDoubleLI(out alpha1, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // 2018/07/14 - Aggiunta lettura tipo di ROI
            offset++;

            int shape = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out shape, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            ROI tmpROI1 = SVSToolFactory.CreateToolRoi(toolType, false);
            if (tmpROI1 == null)
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            tmpROI1.RifSize = new System.Drawing.Size(w1, h1);
            // RifCenterLocation is used because the 2.1 writer stored RifCenterLocation.
            tmpROI1.RifCenterLocation = new System.Drawing.Point(rif_x1, rif_y1);
            tmpROI1.Alpha = alpha1;

            ToolRoi = tmpROI1;

            // -----------------
            // Lettura dei parametri di definizione del ROI Esterno (RoiSequenceOffset)
            External_Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

            int erif_x2 = 0, erif_y2 = 0, ew2 = 0, eh2 = 0;
            double ealpha2 = 0;
            // X del centro
            offset++;

            if (!ByteStreamUtilities.ReadInt32LI(out erif_x2, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Y del centro
            offset++;

            if (!ByteStreamUtilities.ReadInt32LI(out erif_y2, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Rif_W
            offset++;

            if (!ByteStreamUtilities.ReadInt32LI(out ew2, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Rif_H
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out eh2, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Alpha
            offset++;
            // Variable types needed to read from VVP version 2.0
            if (!ByteStreamUtilities.ReadDoubleLI(out ealpha2, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // 2018/07/14 - Aggiunta lettura tipo di ROI
            offset++;

            int eshape = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out eshape, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // The flag passed to CreateRoi is true here, where the 2.0 and 1.0 readers pass false.
            ROI extROI = SVSToolFactory.CreateRoi(3, true); // Sempre creazione composito
            if (extROI == null)
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            extROI.RifSize = new System.Drawing.Size(ew2, eh2);
            extROI.RifCenterLocation = new System.Drawing.Point(erif_x2, erif_y2);
            ExternalToolRoi = extROI;

            // Linking both ways lets each ROI reach the other: the external ROI holds the search
            // ROI as InternalROI, and the search ROI points back through ExternalROI.
            extROI.InternalROI = tmpROI1;
            tmpROI1.ExternalROI = extROI;
            // -----------------

            //NotGate option
            NotGate_Adjustable = Convert.ToBoolean(stream[offset++]);
            // Skips the UCHAR tag that sits between the NotGate adjustable byte and the NotGate
            // value.
            offset++;
            NotGate = Convert.ToBoolean(stream[offset++]);

            // QUALITY_SPEED parameter
            offset++;

            int qualitySpeed = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out qualitySpeed, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            QUALITY_SPEED = qualitySpeed;


            // F_THR
            FThr_Adjustable = Convert.ToBoolean(stream[offset++]);

            // F_THR
            offset++;

            float f_thr = 0;
            if (!ByteStreamUtilities.ReadFloatLI(out f_thr, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            F_THR = f_thr;

            NDistance_Adjustable = Convert.ToBoolean(stream[offset++]);

            // N_DISTANZA
            offset++;

            int n_distance = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out n_distance, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            N_DISTANCE = n_distance;

            NFeaturesMax_Adjustable = Convert.ToBoolean(stream[offset++]);

            // N_FEATURE_MAX
            offset++;

            int n_feature_max = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out n_feature_max, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            N_FEATURE_MAX = n_feature_max;

            FElectionThreshold_Adjustable = Convert.ToBoolean(stream[offset++]);

            // F_ELECTION_THR
            offset++;

            float f_election_thr = 0;
            if (!ByteStreamUtilities.ReadFloatLI(out f_election_thr, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            F_ELECTION_THR = f_election_thr;

            FCorrelationThreshold_Adjustable = Convert.ToBoolean(stream[offset++]);

            // F_CORRELATION_THR
            offset++;

            float f_correlation_thr = 0;
            if (!ByteStreamUtilities.ReadFloatLI(out f_correlation_thr, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            F_CORRELATION_THR = f_correlation_thr;

            NCounterMode_Adjustable = Convert.ToBoolean(stream[offset++]);

            // N_COUNTER_MODE
            offset++;

            int n_counter_mode = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out n_counter_mode, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            N_COUNTER_MODE = n_counter_mode;

            MinCount_Adjustable = Convert.ToBoolean(stream[offset++]);

            // MIN_COUNT
            offset++;

            int min_count = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out min_count, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            MIN_COUNT = min_count;

            MaxCount_Adjustable = Convert.ToBoolean(stream[offset++]);

            // MAX_COUNT
            offset++;

            int max_count = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out max_count, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            MAX_COUNT = max_count;



            // Alpha_min e alpha_max - Lettura dei parametri di angolazione minimo e massimo
            MinAngle_Adjustable = Convert.ToBoolean(stream[offset++]);

            // Skip Byte Type
            offset++;

            // Variabili di lettura temporanee dei dati float ad interim del container
            float alpha_min_value = 0;
            if (!ByteStreamUtilities.ReadFloatLI(out alpha_min_value, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            MIN_ANGLE = alpha_min_value;

            // MaxAngle_Adjustable has its own byte in this layout, read from the slot the writer
            // filled with it.
            MaxAngle_Adjustable = Convert.ToBoolean(stream[offset++]);

            // Skip Byte Type
            offset++;

            // Variabili di lettura temporanee dei dati float ad interim del container
            float alpha_max_value = 0;
            if (!ByteStreamUtilities.ReadFloatLI(out alpha_max_value, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            MAX_ANGLE = alpha_max_value;

            int x1, y1;
            // ShapeX and ShapeY
            if (!ByteStreamUtilities.ReadInt32LI(out x1, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // No offset++ before these two reads, because the writer put no type tag in front of
            // TopLeftX and TopLeftY.
            TopLeftX = x1;

            if (!ByteStreamUtilities.ReadInt32LI(out y1, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            TopLeftY = y1;

            return true;
        }

        /// <summary>
        /// Reads the 2.2 layout: the same fields as 2.1 in the same order, followed by the
        /// connected-input positions and then TopLeftX and TopLeftY.
        /// </summary>
        private bool ReadToolInputParams_22(ref byte[] stream, ref int offset)
        {
            // Lettura dei parametri di definizione del ROI di ricerca

            Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

            int rif_x1 = 0, rif_y1 = 0, w1 = 0, h1 = 0;
            double alpha1 = 0;

            // X del centro
            offset++;

            if (!ByteStreamUtilities.ReadInt32LI(out rif_x1, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Y del centro
            offset++;

            if (!ByteStreamUtilities.ReadInt32LI(out rif_y1, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Rif_W
            offset++;

            if (!ByteStreamUtilities.ReadInt32LI(out w1, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Rif_H        
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out h1, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Alpha        
            offset++;
            // Variable types needed to read from VVP version 2.0
            if (!ByteStreamUtilities.ReadDoubleLI(out alpha1, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // 2018/07/14 - Aggiunta lettura tipo di ROI
            offset++;

            int shape = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out shape, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            ROI tmpROI1 = SVSToolFactory.CreateToolRoi(toolType, false);
            if (tmpROI1 == null)
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            tmpROI1.RifSize = new System.Drawing.Size(w1, h1);
            tmpROI1.RifCenterLocation = new System.Drawing.Point(rif_x1, rif_y1);
            tmpROI1.Alpha = alpha1;

            ToolRoi = tmpROI1;

            // -----------------
            // Lettura dei parametri di definizione del ROI Esterno (RoiSequenceOffset)
            External_Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

            int erif_x2 = 0, erif_y2 = 0, ew2 = 0, eh2 = 0;
            double ealpha2 = 0;

            // X del centro
            offset++;

            if (!ByteStreamUtilities.ReadInt32LI(out erif_x2, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Y del centro
            offset++;

            if (!ByteStreamUtilities.ReadInt32LI(out erif_y2, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Rif_W
            offset++;

            if (!ByteStreamUtilities.ReadInt32LI(out ew2, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Rif_H
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out eh2, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Alpha
            offset++;
            // Variable types needed to read from VVP version 2.0
            if (!ByteStreamUtilities.ReadDoubleLI(out ealpha2, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // 2018/07/14 - Aggiunta lettura tipo di ROI
            offset++;

            int eshape = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out eshape, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            ROI extROI = SVSToolFactory.CreateRoi(3, true); // Sempre creazione composito
            if (extROI == null)
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            extROI.RifSize = new System.Drawing.Size(ew2, eh2);
            extROI.RifCenterLocation = new System.Drawing.Point(erif_x2, erif_y2);
            ExternalToolRoi = extROI;

            extROI.InternalROI = tmpROI1;
            tmpROI1.ExternalROI = extROI;
            // -----------------


            // NotGate option
            NotGate_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            NotGate = Convert.ToBoolean(stream[offset++]);

            // QUALITY_SPEED parameter
            offset++;

            int qualitySpeed = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out qualitySpeed, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            QUALITY_SPEED = qualitySpeed;


            FThr_Adjustable = Convert.ToBoolean(stream[offset++]);

            // F_THR
            offset++;

            float f_thr = 0;
            if (!ByteStreamUtilities.ReadFloatLI(out f_thr, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            F_THR = f_thr;

            NDistance_Adjustable = Convert.ToBoolean(stream[offset++]);

            // N_DISTANZA
            offset++;

            int n_distance = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out n_distance, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            N_DISTANCE = n_distance;

            NFeaturesMax_Adjustable = Convert.ToBoolean(stream[offset++]);

            // N_FEATURE_MAX
            offset++;

            int n_feature_max = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out n_feature_max, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            N_FEATURE_MAX = n_feature_max;

            FElectionThreshold_Adjustable = Convert.ToBoolean(stream[offset++]);

            // F_ELECTION_THR
            offset++;

            float f_election_thr = 0;
            if (!ByteStreamUtilities.ReadFloatLI(out f_election_thr, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            F_ELECTION_THR = f_election_thr;

            FCorrelationThreshold_Adjustable = Convert.ToBoolean(stream[offset++]);

            // F_CORRELATION_THR
            offset++;

            float f_correlation_thr = 0;
            if (!ByteStreamUtilities.ReadFloatLI(out f_correlation_thr, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            F_CORRELATION_THR = f_correlation_thr;

            NCounterMode_Adjustable = Convert.ToBoolean(stream[offset++]);

            // N_COUNTER_MODE
            offset++;

            int n_counter_mode = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out n_counter_mode, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            N_COUNTER_MODE = n_counter_mode;

            MinCount_Adjustable = Convert.ToBoolean(stream[offset++]);

            // MIN_COUNT
            offset++;

            int min_count = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out min_count, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            MIN_COUNT = min_count;

            MaxCount_Adjustable = Convert.ToBoolean(stream[offset++]);

            // MAX_COUNT
            offset++;

            int max_count = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out max_count, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            MAX_COUNT = max_count;


            // Alpha_min e alpha_max - Lettura dei parametri di angolazione minimo e massimo
            MinAngle_Adjustable = Convert.ToBoolean(stream[offset++]);

            // Skip Byte Type
            offset++;

            // Variabili di lettura temporanee dei dati float ad interim del container
            float alpha_min_value = 0;
            if (!ByteStreamUtilities.ReadFloatLI(out alpha_min_value, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            MIN_ANGLE = alpha_min_value;

            MaxAngle_Adjustable = Convert.ToBoolean(stream[offset++]);

            // Skip Byte Type
            offset++;

            // Variabili di lettura temporanee dei dati float ad interim del container
            float alpha_max_value = 0;
            if (!ByteStreamUtilities.ReadFloatLI(out alpha_max_value, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            MAX_ANGLE = alpha_max_value;

            // Input parameter, secondary tool position on the shared input connections list
            // associated to this tool.

            int position = Convert.ToInt32(stream[offset++]);

            // The list is cleared first so the positions read here replace any earlier ones. The
            // byte read into position is the number of entries that follow, 0 to 255, each one an
            // index into allowedInputs.
            inputsPositions.Clear();

            for (int i = 0; i < position; i++)
            {
                inputsPositions.Add(Convert.ToInt32(stream[offset++]));
            }

            // ShapeX and ShapeY
            int shape_x = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out shape_x, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            TopLeftX = shape_x;

            int shape_y = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out shape_y, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            TopLeftY = shape_y;

            return true;
        }

        /// <summary>
        /// Reads the 3.0 layout with BSRead, whose out type decides how many bytes are consumed.
        /// The declared types of the locals and fields used here must stay aligned with the BSWrite
        /// arguments in WriteToolInputParams_30. Adjustable flags are read straight into their
        /// fields.
        /// </summary>
        private bool ReadToolInputParams_30(ref byte[] stream, ref int offset)
        {
            if (stream is null)
                throw new SVSToolException(Resources.STREAM_NULL, ToolType);

            if (!ByteStreamUtilities.BSRead(out Name_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Lettura dei parametri di definizione del ROI di ricerca
            // Read Roi tool
            if (!ByteStreamUtilities.BSRead(out Roi_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            int rif_x1 = 0, rif_y1 = 0, w1 = 0, h1 = 0;
            double alpha1 = 0;

            // X del centro
            if (!ByteStreamUtilities.BSRead(out rif_x1, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Y del centro
            if (!ByteStreamUtilities.BSRead(out rif_y1, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Rif_W
            if (!ByteStreamUtilities.BSRead(out w1, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Rif_H        
            if (!ByteStreamUtilities.BSRead(out h1, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Alpha        
            if (!ByteStreamUtilities.BSRead(out alpha1, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Lettura tipo di ROI
            int shape = 0;
            if (!ByteStreamUtilities.BSRead(out shape, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // The search ROI is created from toolType by the factory and filled from the center
            // position, size and alpha just read.
            ROI tmpROI1 = SVSToolFactory.CreateToolRoi(toolType, false);
            if (tmpROI1 == null)
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            tmpROI1.RifSize = new System.Drawing.Size(w1, h1);
            tmpROI1.RifCenterLocation = new System.Drawing.Point(rif_x1, rif_y1);
            tmpROI1.Alpha = alpha1;

            ToolRoi = tmpROI1;

            // -----------------
            // Lettura dei parametri di definizione del ROI Esterno (RoiSequenceOffset)
            if (!ByteStreamUtilities.BSRead(out External_Roi_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            int erif_x2 = 0, erif_y2 = 0, ew2 = 0, eh2 = 0;
            double ealpha2 = 0;
            // X del centro
            if (!ByteStreamUtilities.BSRead(out erif_x2, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Y del centro
            if (!ByteStreamUtilities.BSRead(out erif_y2, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Rif_W
            if (!ByteStreamUtilities.BSRead(out ew2, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Rif_H
            if (!ByteStreamUtilities.BSRead(out eh2, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Alpha
            if (!ByteStreamUtilities.BSRead(out ealpha2, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Lettura tipo di ROI
            int eshape = 0;
            if (!ByteStreamUtilities.BSRead(out eshape, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Composite external ROI, linked to the search ROI both ways as in the 2.1 and 2.2
            // readers.
            ROI extROI = SVSToolFactory.CreateRoi(3, true); // Sempre creazione composito
            if (extROI == null)
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            extROI.RifSize = new System.Drawing.Size(ew2, eh2);
            extROI.RifCenterLocation = new System.Drawing.Point(erif_x2, erif_y2);
            ExternalToolRoi = extROI;

            extROI.InternalROI = tmpROI1;
            tmpROI1.ExternalROI = extROI;
            // -----------------


            //NotGate option
            if (!ByteStreamUtilities.BSRead(out NotGate_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            byte b;
            if (!ByteStreamUtilities.BSRead(out b, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // NotGate was written as a byte; Convert.ToBoolean maps any nonzero value to true.
            NotGate = Convert.ToBoolean(b);

            // Parametro QUALITY_SPEED
            if (!ByteStreamUtilities.BSRead(out QualitySpeed_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            int qualitySpeed = 0;
            if (!ByteStreamUtilities.BSRead(out qualitySpeed, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            QUALITY_SPEED = qualitySpeed;


            // F_THR
            if (!ByteStreamUtilities.BSRead(out FThr_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            float f_thr = 0;
            if (!ByteStreamUtilities.BSRead(out f_thr, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            F_THR = f_thr;

            // N_DISTANZA
            if (!ByteStreamUtilities.BSRead(out NDistance_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            int n_distance = 0;
            if (!ByteStreamUtilities.BSRead(out n_distance, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            N_DISTANCE = n_distance;

            // N_FEATURE_MAX
            if (!ByteStreamUtilities.BSRead(out NFeaturesMax_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            int n_feature_max = 0;
            if (!ByteStreamUtilities.BSRead(out n_feature_max, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            N_FEATURE_MAX = n_feature_max;

            // F_ELECTION_THR
            if (!ByteStreamUtilities.BSRead(out FElectionThreshold_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            float f_election_thr = 0;
            if (!ByteStreamUtilities.BSRead(out f_election_thr, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            F_ELECTION_THR = f_election_thr;

            // F_CORRELATION_THR
            if (!ByteStreamUtilities.BSRead(out FCorrelationThreshold_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            float f_correlation_thr = 0;
            if (!ByteStreamUtilities.BSRead(out f_correlation_thr, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            F_CORRELATION_THR = f_correlation_thr;

            // N_COUNTER_MODE
            if (!ByteStreamUtilities.BSRead(out NCounterMode_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            int n_counter_mode = 0;
            if (!ByteStreamUtilities.BSRead(out n_counter_mode, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            N_COUNTER_MODE = n_counter_mode;

            // MIN_COUNT
            if (!ByteStreamUtilities.BSRead(out MinCount_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            int min_count = 0;
            if (!ByteStreamUtilities.BSRead(out min_count, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            MIN_COUNT = min_count;

            // MAX_COUNT
            if (!ByteStreamUtilities.BSRead(out MaxCount_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            // The writer stores MinCount_Adjustable in the MAX_COUNT slot, so the byte just read
            // is consumed and MaxCount_Adjustable is then set from MinCount_Adjustable, keeping
            // the two flags equal after a load.
            MaxCount_Adjustable = MinCount_Adjustable;

            int max_count = 0;
            if (!ByteStreamUtilities.BSRead(out max_count, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            MAX_COUNT = max_count;

            //  MIN_ANGLE
            if (!ByteStreamUtilities.BSRead(out MinAngle_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            // MaxAngle_Adjustable is set from MinAngle_Adjustable here and then read again from
            // the MAX_ANGLE slot; since the writer put MinAngle_Adjustable in that slot, both
            // flags end up equal.
            MaxAngle_Adjustable = MinAngle_Adjustable;

            float alpha_min_value = 0;
            if (!ByteStreamUtilities.BSRead(out alpha_min_value, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            MIN_ANGLE = alpha_min_value;

            // MAX_ANGLE
            if (!ByteStreamUtilities.BSRead(out MaxAngle_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            float alpha_max_value = 0;
            if (!ByteStreamUtilities.BSRead(out alpha_max_value, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);
            MAX_ANGLE = alpha_max_value;



            // Removed Contours
            int n_removed_points;
            if (!ByteStreamUtilities.BSRead(out n_removed_points, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // The point array is sized from the stored count: 0 gives an empty array, and a
            // negative count makes array creation throw OverflowException.
            System.Drawing.Point[] removedContour = new System.Drawing.Point[n_removed_points];

            for (int i = 0; i < n_removed_points; i++)
            {
                short refPointX;
                if (!ByteStreamUtilities.BSRead(out refPointX, ref stream, ref offset))
                    throw new SVSToolException(Resources.READ_FAIL, ToolType);

                short refPointY;
                if (!ByteStreamUtilities.BSRead(out refPointY, ref stream, ref offset))
                    throw new SVSToolException(Resources.READ_FAIL, ToolType);

                // Each pair was written as two 16-bit values and is widened to int here.
                removedContour[i] = new System.Drawing.Point(refPointX, refPointY);
            }

            // Component boundaries are not in the record, only the flat point sequence, so
            // ContoursUtil regroups the points into PointCollections using SUBSAMPLING.
            REMOVED_COMPONENTS = ContoursUtil.PointArrayToConnectedComponentList(removedContour,
                SUBSAMPLING);



            // Input parameter, secondary tool position on the shared input connections list
            // associated to this tool.

            if (!ByteStreamUtilities.BSRead(out Input_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);


            byte position;

            if (!ByteStreamUtilities.BSRead(out position, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Clear then fill, as in the 2.2 reader; the position byte holds the count of input
            // indices that follow.
            inputsPositions.Clear();

            for (int i = 0; i < position; i++)
            {
                byte p;
                if (!ByteStreamUtilities.BSRead(out p, ref stream, ref offset))
                    throw new SVSToolException(Resources.READ_FAIL, ToolType);

                inputsPositions.Add(Convert.ToInt32(p));
            }

            // ShapeX and ShapeY
            int shape_x = 0;
            if (!ByteStreamUtilities.BSRead(out shape_x, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            TopLeftX = shape_x;

            int shape_y = 0;
            if (!ByteStreamUtilities.BSRead(out shape_y, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            TopLeftY = shape_y;


            // Get results. Needed if there is more than one pattern match to output precise results.
            if (!ByteStreamUtilities.BSRead(out GetResult_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Read into the getResults field directly, the counterpart of writing GetResults.
            if (!ByteStreamUtilities.BSRead(out getResults, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);


            // Parameters to include
            if (!ByteStreamUtilities.BSRead(out IncludedParams_Adjustable, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            UInt16 paramsMask;
            if (!ByteStreamUtilities.BSRead(out paramsMask, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Only the ten bits listed in BitParamsTable are examined; ParamsList gets one entry
            // per bit.
            SetParamsListFromBitMask(paramsMask);

            return true;
        }

        // Parser for the fast result of the Pattern Match tool obtained by the inspection engine
        public bool SetFastResultFromStream(ref byte[] stream, ref int offset, string version)
        {
            // Controllo se lo stream ed il ROI sono diversi da null
            if (stream == null)
                throw new SVSToolException(Resources.STREAM_NULL, ToolType);

            // Errore nella lettura del tipo di tool
            if (Convert.ToInt32(stream[offset++]) != (int)toolType)
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Lettura del nome del tool
            string myResult = "";
            // Parses a fast result record: toolType byte, tool name, integer result, execution
            // time as a double, then from 3.0 the three part counters. The name must equal
            // ToolName or SVSToolException is thrown, so a record for another tool cannot update
            // this tool's counters.
            if (!ByteStreamUtilities.ReadString(out myResult, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            if (!myResult.Equals(ToolName)) throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Lettura del risultato
            int result = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out result, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // IntResult is set before the version branch, so the counter logic below sees this
            // call's result.
            IntResult = result;

            // Lettura del tempo di esecuzione del tool
            double etime = 0;
            if (!ByteStreamUtilities.ReadDoubleLI(out etime, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            ExecutionTime = etime;

            // From 3.0 the engine sends its own totals, which overwrite the counters; before 3.0
            // the counters are kept here, one part per call.
            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                return ReadFastResult_30(ref stream, ref offset);
            }
            else
            {
                // Example: after three calls with PASSED, FAILED, PASSED, PartCounter is 3,
                // PartPassCounter 2 and PartFailCounter 1; any result other than PASSED counts as
                // a failure.
                PartCounter++;

                if (IntResult == (int)ResultsFlag.PASSED)
                    PartPassCounter++;
                else
                    PartFailCounter++;
            }
            return true;
        }

        /// <summary>
        /// Reads the three counters from the stream, in the order total,
        /// passed, failed.
        /// </summary>
        public bool ReadFastResult_30(ref byte[] stream, ref int offset)
        {
            // Reads straight into the counter fields through out, with no tag bytes between them;
            // the order is total, passed, failed.
            if (!ByteStreamUtilities.ReadInt32LI(out PartCounter, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);


            if (!ByteStreamUtilities.ReadInt32LI(out PartPassCounter, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);


            if (!ByteStreamUtilities.ReadInt32LI(out PartFailCounter, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            return true;

        }


        /// <summary>
        /// Parses a full result record: checksum, toolType byte (checked), tool name, result,
        /// external ROI position and alpha, features, matches with angle and score, the engine's
        /// F_THR, QUALITY_SPEED, N_FEATURE_MAX and TEMPLATE_QUALITY, match bounding coordinates,
        /// and two contour point lists. Most values follow a tag byte that offset++ skips without
        /// checking.
        /// </summary>
        public bool SetResultFromStream(ref byte[] stream, ref int offset, string version)
        {
            // Controllo se lo stream ed il ROI sono diversi da null
            if (stream == null)
                throw new SVSToolException(Resources.STREAM_NULL, ToolType);

            // Lettura del checksum
            int checksum = 0;
            // The checksum is read to move the offset past it.
            if (!ByteStreamUtilities.ReadInt32LI(out checksum, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Errore nella lettura del tipo di tool
            if (Convert.ToInt32(stream[offset++]) != (int)toolType)
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Lettura del nome del tool
            string myResult = "";
            if (!ByteStreamUtilities.ReadString(out myResult, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Skips one byte after the name; the offset++ below then skips the tag in front of the
            // result int.
            offset++;

            // Lettura del risultato
            int result = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out result, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Lettura della posizione del ROI esterno

            int evRif_X = 0;
            // Position of the external ROI as evaluated by the engine; how it is applied depends
            // on the version below.
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out evRif_X, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            int evRif_Y = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out evRif_Y, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);


            // Lettura alpha esterno
            if (InspVersion.CompareVersions(version, "2.1") >= 0)
            {
                // From 2.1 the record also carries the external alpha, and the position is a
                // center; earlier versions give a top-left position and no alpha.
                offset++;
                double alpha = 0;
                if (!ByteStreamUtilities.ReadDoubleLI(out alpha, ref stream, ref offset))
                    throw new SVSToolException(Resources.READ_FAIL, ToolType);

                ExternalToolRoi.Alpha = alpha;
                ExternalToolRoi.RifCenterLocation = new System.Drawing.Point(evRif_X, evRif_Y);
            }
            else
                ExternalToolRoi.RifLocation = new System.Drawing.Point(evRif_X, evRif_Y);


            // Salto dei campi del ROI di ricerca interno
            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                // For 3.0 and later ten bytes are stepped over without being read; earlier
                // versions have nothing here.
                offset += 5;
                offset += 5;
            }

            // Lettura del numero di feature
            offset++;

            int n_features = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out n_features, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);


            // One Feature per entry, each read as x, y and value ints after a tag byte; a zero
            // count gives an empty array.
            Feature[] featureArray = new Feature[n_features];

            // Estrazione delle features su file e salvataggio sul risultato (array di Feature = struttura dati di vision tool library)

            for (int i = 0; i < n_features; i++)
            {
                // X della feature
                offset++;

                int tmpFindFeature = 0;
                if (!ByteStreamUtilities.ReadInt32LI(out tmpFindFeature, ref stream, ref offset))
                    throw new SVSToolException(Resources.READ_FAIL, ToolType);

                featureArray[i].x = tmpFindFeature;

                // Y della feature
                offset++;

                int tmpFindFeature2 = 0;
                if (!ByteStreamUtilities.ReadInt32LI(out tmpFindFeature2, ref stream, ref offset))
                    throw new SVSToolException(Resources.READ_FAIL, ToolType);

                featureArray[i].y = tmpFindFeature2;

                //Value della feature
                offset++;

                int tmpFindFeature3 = 0;
                if (!ByteStreamUtilities.ReadInt32LI(out tmpFindFeature3, ref stream, ref offset))
                    throw new SVSToolException(Resources.READ_FAIL, ToolType);

                featureArray[i].value = tmpFindFeature3;
            }

            Features = featureArray;

            // Lettura del numero di match
            offset++;

            int n_match = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out n_match, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);


            // Each match has x and y ints, then alpha and score as doubles, all tagged.
            MatchResult[] resultsArray = new MatchResult[n_match];

            // Estrazione dei match su file e salvataggio sul risultato

            for (int i = 0; i < n_match; i++)
            {
                // X del match
                offset++;

                int tmpFindFeature = 0;
                if (!ByteStreamUtilities.ReadInt32LI(out tmpFindFeature, ref stream, ref offset))
                    throw new SVSToolException(Resources.READ_FAIL, ToolType);

                resultsArray[i].x = tmpFindFeature;

                // Y del match
                offset++;

                int tmpFindFeature2 = 0;
                if (!ByteStreamUtilities.ReadInt32LI(out tmpFindFeature2, ref stream, ref offset))
                    throw new SVSToolException(Resources.READ_FAIL, ToolType);

                resultsArray[i].y = tmpFindFeature2;


                double alpha = 0;
                offset++;

                if (!ByteStreamUtilities.ReadDoubleLI(out alpha, ref stream, ref offset))
                    throw new SVSToolException(Resources.READ_FAIL, ToolType);

                // Alpha arrives in radians and is stored in degrees as a float: 1.5708 becomes
                // about 90.0.
                resultsArray[i].alpha = Convert.ToSingle(alpha * 180.0 / Math.PI);

                // Every match angle is also printed to the console.
                System.Console.WriteLine("Angolo: " + resultsArray[i].alpha);

                //Valore dello score
                double score = 0;
                offset++;

                if (!ByteStreamUtilities.ReadDoubleLI(out score, ref stream, ref offset))
                    throw new SVSToolException(Resources.READ_FAIL, ToolType);

                resultsArray[i].score = score;
            }

            // Lettura della soglia
            float fthr = 0;
            offset++;
            if (!ByteStreamUtilities.ReadFloatLI(out fthr, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // The engine's threshold overwrites F_THR; QUALITY_SPEED and N_FEATURE_MAX below are
            // overwritten the same way, so loading a result also changes these configuration
            // fields.
            F_THR = fthr;

            // Lettura della qualità
            int speedQuality = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out speedQuality, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            QUALITY_SPEED = speedQuality;

            // Soglia N_Feature
            int nFeature = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out nFeature, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            N_FEATURE_MAX = nFeature;

            // Qualità del template
            int templQuality = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out templQuality, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // TEMPLATE_QUALITY is kept, and the same value decides the alert reset further down.
            TEMPLATE_QUALITY = templQuality;

            // Lettura delle coordinate esterne
            int x_start = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out x_start, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            int y_start = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out y_start, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            int x_end = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out x_end, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            int y_end = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out y_end, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // The four bounding values are always read to keep the offset aligned but stored only
            // on the first match; with no match they are dropped.
            if (resultsArray.Length > 0)
            {
                resultsArray[0].x_start = x_start;
                resultsArray[0].y_start = y_start;
                resultsArray[0].x_end = x_end;
                resultsArray[0].y_end = y_end;
            }

            Results = resultsArray;


            // Lettura del contorno
            int n_points = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out n_points, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);


            // Lettura dei punti del contorno
            System.Drawing.Point[] tmpPoints = new System.Drawing.Point[n_points];
            // Each contour point is two tagged ints; n_points 0 yields an empty CONTOUR_POINTS.
            for (int i = 0; i < n_points; i++)
            {
                offset++;

                int tmpx;
                if (!ByteStreamUtilities.ReadInt32LI(out tmpx, ref stream, ref offset))
                    throw new SVSToolException(Resources.READ_FAIL, ToolType);

                offset++;

                int tmpy;
                if (!ByteStreamUtilities.ReadInt32LI(out tmpy, ref stream, ref offset))
                    throw new SVSToolException(Resources.READ_FAIL, ToolType);

                tmpPoints[i] = new System.Drawing.Point(tmpx, tmpy);

            }

            // Both contour arrays are replaced on every call, even when empty.
            CONTOUR_POINTS = tmpPoints;

            // Lettura del contorno del template
            offset++;

            int nTempPoints = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out nTempPoints, ref stream, ref offset))
                throw new SVSToolException(Resources.READ_FAIL, ToolType);

            // Lettura dei punti del contorno
            System.Drawing.Point[] tmpTempPoints = new System.Drawing.Point[nTempPoints];

            for (int i = 0; i < nTempPoints; i++)
            {
                offset++;

                int tmpx1;
                if (!ByteStreamUtilities.ReadInt32LI(out tmpx1, ref stream, ref offset))
                    throw new SVSToolException(Resources.READ_FAIL, ToolType);

                offset++;

                int tmpy1;
                if (!ByteStreamUtilities.ReadInt32LI(out tmpy1, ref stream, ref offset))
                    throw new SVSToolException(Resources.READ_FAIL, ToolType);

                tmpTempPoints[i] = new System.Drawing.Point(tmpx1, tmpy1);
            }

            TEMPLATE_CONTOUR_POINTS = tmpTempPoints;

            // A template quality of 0 turns off both ROI alert flags and raises one EVF_ROI_RESET
            // event. When both flags are already off no event is raised, so repeated zero-quality
            // results fire it only once until alerts are turned on again.
            if (templQuality==0)
            {
                if (enableROIAlerts || enableExtROIAlerts)
                {
                    enableROIAlerts = false;
                    enableExtROIAlerts = false;
                    ActivateToolEvent(new ToolEventArgs((int)ROIToolEventFlags.EVF_ROI_RESET, 1));
                }
            }

            // Set last, after every field is parsed, so a record that throws midway leaves
            // IntResult at its previous value.
            IntResult = result;

            return true;
        }

        /// <summary>
        /// Builds ten localized lines for the result view: name, type, score, correlation
        /// threshold, sensitivity, angle limits, mode, and the first match's position and angle.
        /// Percentages use Convert.ToInt32, which rounds to nearest with ties to even: SCORE 0.873
        /// shows 87%, and F_THR 0.25 gives sensitivity 100 - 25 = 75%.
        /// </summary>
        public String[] ToStringArray(CultureInfo culture)
        {
            // Creazione della lista di stringhe per il salvataggio
            ResourceManager rm = new ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", GetType().Assembly);

            string[] tmpString = new string[10];
            tmpString[0] = ToolName;
            tmpString[1] = rm.GetString("inspParams_toolType", culture) + " " + rm.GetString(ParamsTable.GetToolTypeAsString(toolType), culture);
            tmpString[2] = rm.GetString("inspParams_toolCalc", culture) + " " + Convert.ToInt32(SCORE * 100) + "%";
            tmpString[3] = rm.GetString("inspParams_toolExp", culture) + " " + Convert.ToInt32(F_CORRELATION_THR * 100) + "%";
            tmpString[4] = rm.GetString("inspParams_toolSensitivity", culture) + " " + (100 - Convert.ToInt32(F_THR * 100)) + "%";

            tmpString[5] = rm.GetString("inspParams_alphaMin", culture) + " " + MIN_ANGLE;
            tmpString[6] = rm.GetString("inspParams_alphaMax", culture) + " " + MAX_ANGLE;

            tmpString[7] = rm.GetString("inspParams_toolMode", culture) + " ";
            // QUALITY_SPEED 1 is shown as accuracy mode; any other value, including 0, is shown as
            // speed mode.
            if (QUALITY_SPEED == 1) tmpString[7] += rm.GetString("inspParams_toolModeAccuracy", culture);
            else tmpString[7] += rm.GetString("inspParams_toolModeSpeed", culture);

            // Only the first match is shown, and Results must hold at least one entry whenever
            // NUM_MATCH is positive, since Results[0] is read directly.
            if (NUM_MATCH > 0)
            {
                tmpString[8] = rm.GetString("inspParams_posFound", culture) + " [" + Results[0].x + "," + Results[0].y + "]";
                // Results[0].alpha is already in degrees, as SetResultFromStream converts it, and
                // is rounded to an integer here.
                tmpString[9] = rm.GetString("inspParams_alphaCalc", culture) + " " + Convert.ToInt32(Results[0].alpha);
            }
            else
            {
                tmpString[8] = rm.GetString("inspParams_posFound", culture) + " " + rm.GetString("inspParams_notFound", culture);
                tmpString[9] = rm.GetString("inspParams_alphaCalc", culture) + " " + rm.GetString("inspParams_notFound", culture);
            }

            return tmpString;
        }

        /// <summary>
        /// With statistics set, returns a seven-line summary of the configuration only, without
        /// score or match position; otherwise returns the ten-line result view from
        /// ToStringArray(culture).
        /// </summary>
        public String[] ToStringArray(CultureInfo culture, bool statistics)
        {
            if (statistics)
            {
                // Creazione della lista di stringhe per il salvataggio
                ResourceManager rm = new ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", GetType().Assembly);

                string[] tmpString = new string[7];
                tmpString[0] = ToolName;
                tmpString[1] = rm.GetString("inspParams_toolType", culture) + " " + rm.GetString(ParamsTable.GetToolTypeAsString(toolType), culture);
                tmpString[2] = rm.GetString("inspParams_toolExp", culture) + " " + Convert.ToInt32(F_CORRELATION_THR * 100) + "%";
                tmpString[3] = rm.GetString("inspParams_toolSensitivity", culture) + " " + (100 - Convert.ToInt32(F_THR * 100)) + "%";

                tmpString[4] = rm.GetString("inspParams_alphaMin", culture) + " " + MIN_ANGLE;
                tmpString[5] = rm.GetString("inspParams_alphaMax", culture) + " " + MAX_ANGLE;

                tmpString[6] = rm.GetString("inspParams_toolMode", culture) + " ";
                if (QUALITY_SPEED == 1) tmpString[6] += rm.GetString("inspParams_toolModeAccuracy", culture);
                else tmpString[6] += rm.GetString("inspParams_toolModeSpeed", culture);

                return tmpString;
            }

            // Altrimenti in caso contrario
            return ToStringArray(culture);
        }

        public string[] TALRONOR_Flags
        {
            get
            {
                string[] resultString = new string[5];

                return resultString;
            }
            set
            {

            }
        }

        // Salva tutti i parametri dell'oggetto visionPattern su un nodo XML appositamente creato
        public bool GetParamsAsXmlNode(ref XmlDocument xmlDocument, ref XmlElement bToolNode, string version)
        {
            // Chooses the XML layout by version, first match winning: up to 1.2 goes to
            // GetParamsAsXmlNode_10, which writes nothing and returns false; above 1.2 up to 2.1
            // uses the 2.0 layout; above 2.1 up to 2.2 the 2.2 layout; 3.0 and later the 3.0
            // layout. Versions between 2.2 and 3.0 return false.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
            {
                return GetParamsAsXmlNode_10(ref xmlDocument, ref bToolNode);
            }
            else if (InspVersion.CompareVersions(version, "2.1") <= 0)
            {
                return GetParamsAsXmlNode_20(ref xmlDocument, ref bToolNode);
            }
            // Versione 2.2
            else if (InspVersion.CompareVersions(version, "2.2") <= 0)
            {
                return GetParamsAsXmlNode_22(ref xmlDocument, ref bToolNode);
            }
            // From 3.0
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                return GetParamsAsXmlNode_30(ref xmlDocument, ref bToolNode);
            }
            else return false;
        }

        public bool GetParamsAsXmlNode_10(ref XmlDocument xmlDocument, ref XmlElement ecNode)
        {
            // The 1.x XML layout is not produced; callers get false and ecNode is left as it was.
            return false;
        }

        /// <summary>
        /// Fills ecNode with type, name and a params element holding roi, ext_roi and one param per
        /// tuning value plus shape_X and shape_Y. Both arguments must be non-null or
        /// SVSToolException is thrown. XmlElement.RemoveAll also drops attributes, but it only runs
        /// when the node already has children.
        /// </summary>
        public bool GetParamsAsXmlNode_20(ref XmlDocument xmlDocument, ref XmlElement ecNode)
        {
            // Controllo delle variabili d'ingresso non nulle
            if (xmlDocument == null || ecNode == null)
                throw new SVSToolException(Resources.XML_STREAM_INVALID, ToolType);

            // Check se il nodo non e' vuoto e in tal caso cancellazione dei child node
            if (ecNode.ChildNodes.Count != 0)
                ecNode.RemoveAll();

            // Creazione dei nodi per il salvataggio dell'XML con i dati di definizione della ricerca
            XmlElement nType = xmlDocument.CreateElement(TypeNodeName);
            // The type is saved as its string name from ParamsTable; SetParamsFromXmlNode does not
            // read it back and builds the ROI from the instance's own toolType.
            nType.InnerText = ParamsTable.GetToolTypeAsString(toolType);
            ecNode.AppendChild(nType);

            XmlElement nName = xmlDocument.CreateElement(NameNodeName);
            // SetParamsFromXmlNode finds this as the first name element in document order, which
            // holds because it is appended before params.
            nName.InnerText = _toolName;
            ecNode.AppendChild(nName);

            XmlElement nParams = xmlDocument.CreateElement(ParamsNodeName);
            ecNode.AppendChild(nParams);

            // ROI
            XmlElement nRoi = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable));
            // ROI nodes come from ByteStreamUtilities helpers. The adjustable flag is passed as
            // Convert.ToString of a bool, giving True or False, which Convert.ToBoolean parses
            // back on load.
            nParams.AppendChild(nRoi);

            // Ext ROI
            XmlElement nRoix = ByteStreamUtilities.CreateExtRoiParamNode(xmlDocument, _externalROI, Convert.ToString(External_Roi_Adjustable));
            nParams.AppendChild(nRoix);

            // NOT Gate direttamente dal campo apposito

            XmlElement nReversedLogic = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ReversedNodeNameInnerText, Convert.ToString(NotGate), Convert.ToString(NotGate_Adjustable));
            nParams.AppendChild(nReversedLogic);

            // N_HARRIS_MAX_MODEL is saved with a fixed false adjustable in this layout; the 3.0
            // layout puts QualitySpeed_Adjustable in that slot instead.
            XmlElement nHarrisMaxModel = ByteStreamUtilities.CreateInputParamNode(xmlDocument, nHarrisMaxModelNodeNameInnerText, Convert.ToString(N_HARRIS_MAX_MODEL), "false");
            nParams.AppendChild(nHarrisMaxModel);

            // Convert.ToString on a float formats with the current culture, so a machine whose
            // decimal separator is a comma writes 0,5; the loaders parse these values through
            // ByteStreamUtilities.FloatParser.
            XmlElement nFThr = ByteStreamUtilities.CreateInputParamNode(xmlDocument, fThrNodeNameInnerText, Convert.ToString(F_THR), Convert.ToString(FThr_Adjustable));
            nParams.AppendChild(nFThr);

            XmlElement nNDistance = ByteStreamUtilities.CreateInputParamNode(xmlDocument, nDistanceNodeNameInnerText, Convert.ToString(N_DISTANCE), Convert.ToString(NDistance_Adjustable));
            nParams.AppendChild(nNDistance);

            XmlElement nNFeature = ByteStreamUtilities.CreateInputParamNode(xmlDocument, nFeaturesMaxNodeNameInnerText, Convert.ToString(N_FEATURE_MAX), Convert.ToString(NFeaturesMax_Adjustable));
            nParams.AppendChild(nNFeature);

            XmlElement nFElectionThr = ByteStreamUtilities.CreateInputParamNode(xmlDocument, fElectionThrNodeNameInnerText, Convert.ToString(F_ELECTION_THR), Convert.ToString(FElectionThreshold_Adjustable));
            nParams.AppendChild(nFElectionThr);

            XmlElement nFCorrelationThr = ByteStreamUtilities.CreateInputParamNode(xmlDocument, fCorrelationThrNodeNameInnerText, Convert.ToString(F_CORRELATION_THR), Convert.ToString(FCorrelationThreshold_Adjustable));
            nParams.AppendChild(nFCorrelationThr);


            XmlElement nNCounterMode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, nCounterModeNodeNameInnerText, Convert.ToString(N_COUNTER_MODE), Convert.ToString(NCounterMode_Adjustable));
            nParams.AppendChild(nNCounterMode);

            XmlElement nMinCount = ByteStreamUtilities.CreateInputParamNode(xmlDocument, minCountNodeNameInnerText, Convert.ToString(MIN_COUNT), Convert.ToString(MinCount_Adjustable));
            nParams.AppendChild(nMinCount);

            XmlElement nMaxCount = ByteStreamUtilities.CreateInputParamNode(xmlDocument, maxCountNodeNameInnerText, Convert.ToString(MAX_COUNT), Convert.ToString(MaxCount_Adjustable));
            nParams.AppendChild(nMaxCount);

            XmlElement nAlhpaMin = ByteStreamUtilities.CreateInputParamNode(xmlDocument, alphaMinNodeNameInnerText, Convert.ToString(MIN_ANGLE), Convert.ToString(MinAngle_Adjustable));
            nParams.AppendChild(nAlhpaMin);

            XmlElement nAlhpaMax = ByteStreamUtilities.CreateInputParamNode(xmlDocument, alphaMaxNodeNameInnerText, Convert.ToString(MAX_ANGLE), Convert.ToString(MaxAngle_Adjustable));
            nParams.AppendChild(nAlhpaMax);

            // Bounding box x

            XmlElement nShapeX = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, Convert.ToString(TopLeftX), Convert.ToString(Input_Adjustable));
            // shape_X and shape_Y carry Input_Adjustable as their adjustable text; the 2.x loaders
            // read only their values.
            nParams.AppendChild(nShapeX);

            // Bounding box y
            XmlElement nShapeY = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, Convert.ToString(TopLeftY), Convert.ToString(Input_Adjustable));
            nParams.AppendChild(nShapeY);


            return true;
        }

        /// <summary>
        /// Same as the 2.0 layout plus one input_name param per connected input found in
        /// allowedInputs, holding its index in allowedInputs, placed between MAX_ANGLE and shape_X.
        /// </summary>
        public bool GetParamsAsXmlNode_22(ref XmlDocument xmlDocument, ref XmlElement ecNode)
        {
            // Controllo delle variabili d'ingresso non nulle
            if (xmlDocument == null || ecNode == null)
                throw new SVSToolException(Resources.XML_STREAM_INVALID, ToolType);

            // Check se il nodo non e' vuoto e in tal caso cancellazione dei child node
            if (ecNode.ChildNodes.Count != 0)
                ecNode.RemoveAll();

            // Creazione dei nodi per il salvataggio dell'XML con i dati di definizione della ricerca
            XmlElement nType = xmlDocument.CreateElement(TypeNodeName);
            nType.InnerText = ParamsTable.GetToolTypeAsString(toolType);
            ecNode.AppendChild(nType);

            XmlElement nName = xmlDocument.CreateElement(NameNodeName);
            nName.InnerText = _toolName;
            ecNode.AppendChild(nName);

            XmlElement nParams = xmlDocument.CreateElement(ParamsNodeName);
            ecNode.AppendChild(nParams);

            // ROI
            XmlElement nRoi = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable));
            nParams.AppendChild(nRoi);

            // Ext ROI
            XmlElement nRoix = ByteStreamUtilities.CreateExtRoiParamNode(xmlDocument, _externalROI, Convert.ToString(External_Roi_Adjustable));
            nParams.AppendChild(nRoix);

            // NOT Gate direttamente dal campo apposito

            XmlElement nReversedLogic = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ReversedNodeNameInnerText, Convert.ToString(NotGate), Convert.ToString(NotGate_Adjustable));
            nParams.AppendChild(nReversedLogic);

            XmlElement nHarrisMaxModel = ByteStreamUtilities.CreateInputParamNode(xmlDocument, nHarrisMaxModelNodeNameInnerText, Convert.ToString(N_HARRIS_MAX_MODEL), "false");
            nParams.AppendChild(nHarrisMaxModel);

            XmlElement nFThr = ByteStreamUtilities.CreateInputParamNode(xmlDocument, fThrNodeNameInnerText, Convert.ToString(F_THR), Convert.ToString(FThr_Adjustable));
            nParams.AppendChild(nFThr);

            XmlElement nNDistance = ByteStreamUtilities.CreateInputParamNode(xmlDocument, nDistanceNodeNameInnerText, Convert.ToString(N_DISTANCE), Convert.ToString(NDistance_Adjustable));
            nParams.AppendChild(nNDistance);

            XmlElement nNFeature = ByteStreamUtilities.CreateInputParamNode(xmlDocument, nFeaturesMaxNodeNameInnerText, Convert.ToString(N_FEATURE_MAX), Convert.ToString(NFeaturesMax_Adjustable));
            nParams.AppendChild(nNFeature);

            XmlElement nFElectionThr = ByteStreamUtilities.CreateInputParamNode(xmlDocument, fElectionThrNodeNameInnerText, Convert.ToString(F_ELECTION_THR), Convert.ToString(FElectionThreshold_Adjustable));
            nParams.AppendChild(nFElectionThr);

            XmlElement nFCorrelationThr = ByteStreamUtilities.CreateInputParamNode(xmlDocument, fCorrelationThrNodeNameInnerText, Convert.ToString(F_CORRELATION_THR), Convert.ToString(FCorrelationThreshold_Adjustable));
            nParams.AppendChild(nFCorrelationThr);


            XmlElement nNCounterMode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, nCounterModeNodeNameInnerText, Convert.ToString(N_COUNTER_MODE), Convert.ToString(NCounterMode_Adjustable));
            nParams.AppendChild(nNCounterMode);

            XmlElement nMinCount = ByteStreamUtilities.CreateInputParamNode(xmlDocument, minCountNodeNameInnerText, Convert.ToString(MIN_COUNT), Convert.ToString(MinCount_Adjustable));
            nParams.AppendChild(nMinCount);

            XmlElement nMaxCount = ByteStreamUtilities.CreateInputParamNode(xmlDocument, maxCountNodeNameInnerText, Convert.ToString(MAX_COUNT), Convert.ToString(MaxCount_Adjustable));
            nParams.AppendChild(nMaxCount);

            XmlElement nAlhpaMin = ByteStreamUtilities.CreateInputParamNode(xmlDocument, alphaMinNodeNameInnerText, Convert.ToString(MIN_ANGLE), Convert.ToString(MinAngle_Adjustable));
            nParams.AppendChild(nAlhpaMin);

            XmlElement nAlhpaMax = ByteStreamUtilities.CreateInputParamNode(xmlDocument, alphaMaxNodeNameInnerText, Convert.ToString(MAX_ANGLE), Convert.ToString(MaxAngle_Adjustable));
            nParams.AppendChild(nAlhpaMax);

            // Generazione del nodo per il salvataggio in XML del tipo e della posizione dell'ingresso del tool che viene utilizzato come input

            foreach (LogicalTool i in inputs)
            {

                if (allowedInputs.Contains(i))
                {
                    int position = allowedInputs.IndexOf(i);
                    // The input_name params have no adjustable child here, and the 2.2 loader does
                    // not look for one.
                    XmlElement nConnectedInputs = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText, Convert.ToString(position));
                    nParams.AppendChild(nConnectedInputs);
                }
            }

            // Bounding box x

            XmlElement nShapeX = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, Convert.ToString(TopLeftX), Convert.ToString(Input_Adjustable));
            nParams.AppendChild(nShapeX);

            // Bounding box y
            XmlElement nShapeY = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, Convert.ToString(TopLeftY), Convert.ToString(Input_Adjustable));
            nParams.AppendChild(nShapeY);

            return true;
        }

        /// <summary>
        /// 3.0 layout: adds name_adjustable directly under ecNode, QualitySpeed_Adjustable on the
        /// Harris parameter, Input_Adjustable on each input_name, get_results, included_params and
        /// the removed contour points. shape_X and shape_Y lose their adjustable child.
        /// </summary>
        public bool GetParamsAsXmlNode_30(ref XmlDocument xmlDocument, ref XmlElement ecNode)
        {
            // Controllo delle variabili d'ingresso non nulle
            if (xmlDocument == null || ecNode == null)
                throw new SVSToolException(Resources.XML_STREAM_INVALID, ToolType);

            // Check se il nodo non e' vuoto e in tal caso cancellazione dei child node
            if (ecNode.ChildNodes.Count != 0)
                ecNode.RemoveAll();

            // Creazione dei nodi per il salvataggio dell'XML con i dati di definizione della ricerca
            XmlElement nType = xmlDocument.CreateElement(TypeNodeName);
            nType.InnerText = ParamsTable.GetToolTypeAsString(toolType);
            ecNode.AppendChild(nType);

            XmlElement nName = xmlDocument.CreateElement(NameNodeName);
            nName.InnerText = _toolName;
            ecNode.AppendChild(nName);

            XmlElement nNameAdjustable = xmlDocument.CreateElement(NameAdjustableNodeName);
            nNameAdjustable.InnerText = Name_Adjustable.ToString();
            ecNode.AppendChild(nNameAdjustable);


            XmlElement nParams = xmlDocument.CreateElement(ParamsNodeName);
            ecNode.AppendChild(nParams);

            // ROI
            XmlElement nRoi = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable));
            nParams.AppendChild(nRoi);

            // Ext ROI
            XmlElement nRoix = ByteStreamUtilities.CreateExtRoiParamNode(xmlDocument, _externalROI, Convert.ToString(External_Roi_Adjustable));
            nParams.AppendChild(nRoix);

            // NOT Gate direttamente dal campo apposito

            XmlElement nReversedLogic = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ReversedNodeNameInnerText, Convert.ToString(NotGate), Convert.ToString(NotGate_Adjustable));
            nParams.AppendChild(nReversedLogic);

            // Here the Harris parameter's adjustable text comes from QualitySpeed_Adjustable, and
            // the 3.0 loader reads it back into that same flag.
            XmlElement nHarrisMaxModel = ByteStreamUtilities.CreateInputParamNode(xmlDocument, nHarrisMaxModelNodeNameInnerText, Convert.ToString(N_HARRIS_MAX_MODEL), Convert.ToString(QualitySpeed_Adjustable));
            nParams.AppendChild(nHarrisMaxModel);

            XmlElement nFThr = ByteStreamUtilities.CreateInputParamNode(xmlDocument, fThrNodeNameInnerText, Convert.ToString(F_THR), Convert.ToString(FThr_Adjustable));
            nParams.AppendChild(nFThr);

            XmlElement nNDistance = ByteStreamUtilities.CreateInputParamNode(xmlDocument, nDistanceNodeNameInnerText, Convert.ToString(N_DISTANCE), Convert.ToString(NDistance_Adjustable));
            nParams.AppendChild(nNDistance);

            XmlElement nNFeature = ByteStreamUtilities.CreateInputParamNode(xmlDocument, nFeaturesMaxNodeNameInnerText, Convert.ToString(N_FEATURE_MAX), Convert.ToString(NFeaturesMax_Adjustable));
            nParams.AppendChild(nNFeature);

            XmlElement nFElectionThr = ByteStreamUtilities.CreateInputParamNode(xmlDocument, fElectionThrNodeNameInnerText, Convert.ToString(F_ELECTION_THR), Convert.ToString(FElectionThreshold_Adjustable));
            nParams.AppendChild(nFElectionThr);

            XmlElement nFCorrelationThr = ByteStreamUtilities.CreateInputParamNode(xmlDocument, fCorrelationThrNodeNameInnerText, Convert.ToString(F_CORRELATION_THR), Convert.ToString(FCorrelationThreshold_Adjustable));
            nParams.AppendChild(nFCorrelationThr);


            XmlElement nNCounterMode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, nCounterModeNodeNameInnerText, Convert.ToString(N_COUNTER_MODE), Convert.ToString(NCounterMode_Adjustable));
            nParams.AppendChild(nNCounterMode);

            XmlElement nMinCount = ByteStreamUtilities.CreateInputParamNode(xmlDocument, minCountNodeNameInnerText, Convert.ToString(MIN_COUNT), Convert.ToString(MinCount_Adjustable));
            nParams.AppendChild(nMinCount);

            XmlElement nMaxCount = ByteStreamUtilities.CreateInputParamNode(xmlDocument, maxCountNodeNameInnerText, Convert.ToString(MAX_COUNT), Convert.ToString(MaxCount_Adjustable));
            nParams.AppendChild(nMaxCount);

            XmlElement nAlhpaMin = ByteStreamUtilities.CreateInputParamNode(xmlDocument, alphaMinNodeNameInnerText, Convert.ToString(MIN_ANGLE), Convert.ToString(MinAngle_Adjustable));
            nParams.AppendChild(nAlhpaMin);

            XmlElement nAlhpaMax = ByteStreamUtilities.CreateInputParamNode(xmlDocument, alphaMaxNodeNameInnerText, Convert.ToString(MAX_ANGLE), Convert.ToString(MaxAngle_Adjustable));
            nParams.AppendChild(nAlhpaMax);

            // Generazione del nodo per il salvataggio in XML del tipo e della posizione dell'ingresso del tool che viene utilizzato come input

            foreach (LogicalTool i in inputs)
            {

                if (allowedInputs.Contains(i))
                {
                    int position = allowedInputs.IndexOf(i);
                    XmlElement nConnectedInputs = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText, Convert.ToString(position), Convert.ToString(Input_Adjustable));
                    nParams.AppendChild(nConnectedInputs);
                }
            }

            // Bounding box x

            XmlElement nShapeX = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, Convert.ToString(TopLeftX));
            // Shape coordinates carry no adjustable child in this layout.
            nParams.AppendChild(nShapeX);

            // Bounding box y
            XmlElement nShapeY = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, Convert.ToString(TopLeftY));
            nParams.AppendChild(nShapeY);

            // GET RESULTS

            XmlElement nGetResults = ByteStreamUtilities.CreateInputParamNode(xmlDocument, GetResultsNodeNameInnerText, Convert.ToString(GetResults),
                Convert.ToString(GetResult_Adjustable));
            nParams.AppendChild(nGetResults);

            // Parameters to include (!ONLY VALID FOR SMART CAMS!)
            XmlElement nIncludedParams = ByteStreamUtilities.CreateInputParamNode(xmlDocument, IncludedParamsNodeNameInnerText, Convert.ToString(GetBitMaskFromParamsList()),
                Convert.ToString(IncludedParams_Adjustable));
            // The mask is stored as a decimal number; with all ten flags false
            // GetBitMaskFromParamsList gives 0xFC00, saved as 64512.
            nParams.AppendChild(nIncludedParams);

            // Removed Contours 
            XmlElement nRemovedContours = xmlDocument.CreateElement(InputParamNodeName);
            XmlElement nRemovedContoursName = xmlDocument.CreateElement(InputParamNameNodeName);
            nRemovedContoursName.InnerText = RemovedContourPointsInnerText;
            nRemovedContours.AppendChild(nRemovedContoursName);
            XmlElement nRemovedContoursValue = xmlDocument.CreateElement(InputParamValueNodeName);
            // One component element per PointCollection, keeping the grouping that the binary 3.0
            // layout flattens.
            foreach (PointCollection removedComponent in REMOVED_COMPONENTS)
            {
                XmlElement nRemovedComponent = xmlDocument.CreateElement(RemovedComponentNodeName);
                foreach (System.Windows.Point removedPoint in removedComponent)
                {
                    XmlElement nRemovedPoint = xmlDocument.CreateElement(RemovedPointNodeName);
                    // Point.ToString with the invariant format gives text like 12.5,3 on any
                    // machine, and Point.Parse in the 3.0 loader reads that form back.
                    string stringPoint = removedPoint.ToString(NumberFormatInfo.InvariantInfo);
                    nRemovedPoint.InnerText = stringPoint;
                    nRemovedComponent.AppendChild(nRemovedPoint);
                }
                nRemovedContoursValue.AppendChild(nRemovedComponent);
            }
            nRemovedContours.AppendChild(nRemovedContoursValue);
            // This param's value element holds nested components instead of plain text; the loader
            // reads its children rather than the value text.
            nParams.AppendChild(nRemovedContours);


            return true;
        }

        // Carica tutti i parametri dell'oggetto visionPattern da un nodo XML appositamente creato
        public bool SetParamsFromXmlNode(ref XmlElement ecNode, string version)
        {
            // Controllo della variabile d'ingresso non nulla
            if (ecNode == null)
                throw new SVSToolException(Resources.XML_STREAM_INVALID, ToolType);

            // Acquisizione del nome del tool di ricerca
            XmlElement elementName = (XmlElement)ecNode.GetElementsByTagName(NameNodeName).Item(0);
            // Loads the tool from a node made by GetParamsAsXmlNode: name, optional
            // name_adjustable from 3.0, the search and external ROIs, then the param list through
            // a version-specific loader. GetElementsByTagName searches all descendants, so the
            // name used is the first name element in document order, the tool's own, because it
            // precedes params. Missing required elements or unparsable numbers throw.
            ToolName = elementName.InnerText;

            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                XmlElement elementNameAdjustable = (XmlElement)ecNode.GetElementsByTagName(NameAdjustableNodeName).Item(0);

                if (elementNameAdjustable != null)
                {
                    Name_Adjustable = Convert.ToBoolean(elementNameAdjustable.InnerText);
                }
                else
                {
                    // A missing name_adjustable is only reported through LogUtilities and the
                    // current flag is kept.
                    LogUtilities.NodeNotFoundMessage("PM 360", NameAdjustableNodeName);
                }
            }

            // Acquisizione del nodo PARAMS
            XmlElement paramsNode = (XmlElement)ecNode.GetElementsByTagName(ParamsNodeName).Item(0);

            // Acquisizione del BoolAdjustable del Roi di ricerca
            XmlElement roiNode = (XmlElement)paramsNode.GetElementsByTagName(RoiNodeName).Item(0);
            XmlElement elementRoiAdjustable;

            // ROI adjustable flags exist from 2.0 on; earlier files keep the current flag.
            if (InspVersion.CompareVersions(version, "2.0") >= 0)
            {

                // Acquisizione del booleano di adjustable
                elementRoiAdjustable = (XmlElement)roiNode.GetElementsByTagName(InputParamAdjustableNodeName).Item(0);
                // Convert.ToBoolean accepts True or False in any letter case and throws
                // FormatException for other text.
                Roi_Adjustable = Convert.ToBoolean(elementRoiAdjustable.InnerText);
            }

            ROI roi = SVSToolFactory.CreateToolRoi(toolType, false);
            if (roi == null)
                throw new SVSToolException(Resources.ELEMENT_CREATION_FAILED, ToolType);

            // The shape is parsed for every version, so a roi without a shape child throws, but it
            // is applied to the ROI only from 2.1 on.
            int tmpType = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(ShapeRoiNodeName).Item(0)).InnerText);

            if (InspVersion.CompareVersions(version, "2.1") >= 0)
            {
                roi.Type = tmpType;
            }

            int rif_x = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(XRoiNodeName).Item(0)).InnerText);
            int rif_y = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(YRoiNodeName).Item(0)).InnerText);
            int w = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(WRoiNodeName).Item(0)).InnerText);
            int h = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(HRoiNodeName).Item(0)).InnerText);

            roi.RifSize = new System.Drawing.Size(w, h);
            // In XML the x and y children always set RifLocation, unlike the 2.1 and later binary
            // layouts, which store centers.
            roi.RifLocation = new System.Drawing.Point(rif_x, rif_y);

            if (InspVersion.CompareVersions(version, "2.0") >= 0)
            {
                // Alpha, present from 2.0 on, is parsed through DoubleParser.
                double alpha = ByteStreamUtilities.DoubleParser(((XmlElement)roiNode.GetElementsByTagName(AlphaRoiNodeName).Item(0)).InnerText);
                roi.Alpha = alpha;
            }

            ToolRoi = roi;



            XmlNodeList parameters;

            // Ext Roi (valido a partire dalla versione 1.1)
            XmlElement exeRoiNode = (XmlElement)paramsNode.GetElementsByTagName(extRoiNodeName).Item(0);

            // Same rules for the external ROI: adjustable flag and alpha from 2.0 on.
            if (InspVersion.CompareVersions(version, "2.0") >= 0)
            {
                // Acquisizione del booleano di adjustable
                XmlElement elementExtRoiAdjustable = (XmlElement)exeRoiNode.GetElementsByTagName(InputParamAdjustableNodeName).Item(0);
                External_Roi_Adjustable = Convert.ToBoolean(elementExtRoiAdjustable.InnerText);
            }

            int erif_x = Int32.Parse(((XmlElement)exeRoiNode.GetElementsByTagName(XRoiNodeName).Item(0)).InnerText);
            int erif_y = Int32.Parse(((XmlElement)exeRoiNode.GetElementsByTagName(YRoiNodeName).Item(0)).InnerText);
            int ew = Int32.Parse(((XmlElement)exeRoiNode.GetElementsByTagName(WRoiNodeName).Item(0)).InnerText);
            int eh = Int32.Parse(((XmlElement)exeRoiNode.GetElementsByTagName(HRoiNodeName).Item(0)).InnerText);

            // Nella ExternalRoi si utilizza la SVSToolFactory
            ROI ext_roi;
            // From 2.1 on the external ROI is created composite, as in the binary readers for
            // those versions.
            if (InspVersion.CompareVersions(version, "2.1") >= 0)
                ext_roi = SVSToolFactory.CreateRoi(3, true);
            else
                ext_roi = SVSToolFactory.CreateRoi(3, false);
            ext_roi.RifSize = new System.Drawing.Size(ew, eh);
            ext_roi.RifLocation = new System.Drawing.Point(erif_x, erif_y);

            if (InspVersion.CompareVersions(version, "2.0") >= 0)
            {
                double ealpha = ByteStreamUtilities.DoubleParser(((XmlElement)exeRoiNode.GetElementsByTagName(AlphaRoiNodeName).Item(0)).InnerText);
                ext_roi.Alpha = ealpha;
            }

            // The two ROIs are linked in both directions for every version here, including the 1.x
            // layout whose binary reader leaves them unlinked.
            ExternalToolRoi = ext_roi;
            ext_roi.InternalROI = ToolRoi;

            ToolRoi.ExternalROI = ext_roi;

            // Acquisizione di tutti i parametri
            parameters = paramsNode.GetElementsByTagName(InputParamNodeName);

            // Loader choice uses the same ranges as GetParamsAsXmlNode, except that versions up to
            // 1.2 do have a loader. For a version between 2.2 and 3.0 no loader runs and false is
            // returned, after the name and both ROIs have already been applied.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
            {
                return LoadXmlInputParams_10(parameters);
            }
            else if (InspVersion.CompareVersions(version, "2.1") <= 0)
            {
                return LoadXmlInputParams_20(parameters);
            }
            else if (InspVersion.CompareVersions(version, "2.2") <= 0)
            {
                return LoadXmlInputParams_22(parameters);
            }
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                return LoadXmlInputParams_30(parameters);
            }

            return false;
        }

        /// <summary>
        /// Reads each param's name and value and assigns the matching field; unknown names are
        /// logged and skipped. Adjustable children are not read in this layout.
        /// </summary>
        private bool LoadXmlInputParams_10(XmlNodeList paramList)
        {
            foreach (XmlNode currParam in paramList)
            {
                XmlElement name = (XmlElement)((XmlElement)currParam).GetElementsByTagName((InputParamNameNodeName)).Item(0);
                XmlElement currValue = (XmlElement)((XmlElement)currParam).GetElementsByTagName(InputParamValueNodeName).Item(0);
                string nodeName = name.InnerText;
                string nodeValue = currValue.InnerText;

                if (nodeName.Equals(nHarrisMaxModelNodeNameInnerText))
                {
                    // UInt32.Parse rejects negative or non-numeric text with an exception, which
                    // stops the load.
                    N_HARRIS_MAX_MODEL = UInt32.Parse(nodeValue);
                }
                else if (nodeName.Equals(ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(nodeValue);
                }
                else if (nodeName.Equals(fThrNodeNameInnerText))
                {
                    F_THR = ByteStreamUtilities.FloatParser(nodeValue);
                }
                else if (nodeName.Equals(nDistanceNodeNameInnerText))
                {
                    N_DISTANCE = Int32.Parse(nodeValue);
                }
                else if (nodeName.Equals(nFeaturesMaxNodeNameInnerText))
                {
                    N_FEATURE_MAX = Int32.Parse(nodeValue);
                }
                else if (nodeName.Equals(fElectionThrNodeNameInnerText))
                {
                    F_ELECTION_THR = ByteStreamUtilities.FloatParser(nodeValue);
                }
                else if (nodeName.Equals(fCorrelationThrNodeNameInnerText))
                {
                    F_CORRELATION_THR = ByteStreamUtilities.FloatParser(nodeValue);
                }
                else if (nodeName.Equals(nCounterModeNodeNameInnerText))
                {
                    N_COUNTER_MODE = Int32.Parse(nodeValue);
                }
                else if (nodeName.Equals(minCountNodeNameInnerText))
                {
                    MIN_COUNT = Int32.Parse(nodeValue);
                }
                else if (nodeName.Equals(maxCountNodeNameInnerText))
                {
                    MAX_COUNT = Int32.Parse(nodeValue);
                }
                else if (nodeName.Equals(alphaMinNodeNameInnerText))
                {
                    MIN_ANGLE = ByteStreamUtilities.FloatParser(nodeValue);
                }
                else if (nodeName.Equals(alphaMaxNodeNameInnerText))
                {
                    MAX_ANGLE = ByteStreamUtilities.FloatParser(nodeValue);
                }
                else
                {
                    LogUtilities.UnknownNodeFoundMessage("PM 360", "1.0", nodeName);
                }
            }

            return true;
        }

        /// <summary>
        /// Like the 1.x loader, but each parameter may carry an adjustable child: when present it
        /// sets the matching flag, when absent a message is logged and the flag keeps its value.
        /// </summary>
        private bool LoadXmlInputParams_20(XmlNodeList paramList)
        {
            foreach (XmlNode currParam in paramList)
            {
                XmlElement name = (XmlElement)((XmlElement)currParam).GetElementsByTagName((InputParamNameNodeName)).Item(0);
                XmlElement currValue = (XmlElement)((XmlElement)currParam).GetElementsByTagName(InputParamValueNodeName).Item(0);
                XmlElement currValueAdjustable = (XmlElement)((XmlElement)currParam).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

                string nodeName = name.InnerText;
                string nodeValue = currValue.InnerText;
                string nodeAdjustable = "";
                if (currValueAdjustable != null)
                {
                    nodeAdjustable = currValueAdjustable.InnerText;
                }

                // N_HARRIS_MAX_MODEL ignores its adjustable text in this layout.
                if (nodeName.Equals(nHarrisMaxModelNodeNameInnerText))
                {
                    N_HARRIS_MAX_MODEL = UInt32.Parse(nodeValue);
                }
                else if (nodeName.Equals(ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        NotGate_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(fThrNodeNameInnerText))
                {
                    F_THR = ByteStreamUtilities.FloatParser(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        FThr_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(nDistanceNodeNameInnerText))
                {
                    N_DISTANCE = Int32.Parse(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        NDistance_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(nFeaturesMaxNodeNameInnerText))
                {
                    N_FEATURE_MAX = Int32.Parse(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        NFeaturesMax_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(fElectionThrNodeNameInnerText))
                {
                    F_ELECTION_THR = ByteStreamUtilities.FloatParser(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        FElectionThreshold_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(fCorrelationThrNodeNameInnerText))
                {
                    F_CORRELATION_THR = ByteStreamUtilities.FloatParser(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        FCorrelationThreshold_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(nCounterModeNodeNameInnerText))
                {
                    N_COUNTER_MODE = Int32.Parse(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        NCounterMode_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(minCountNodeNameInnerText))
                {
                    MIN_COUNT = Int32.Parse(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        MinCount_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(maxCountNodeNameInnerText))
                {
                    MAX_COUNT = Int32.Parse(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        MaxCount_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(alphaMinNodeNameInnerText))
                {
                    MIN_ANGLE = ByteStreamUtilities.FloatParser(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        MinAngle_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(alphaMaxNodeNameInnerText))
                {
                    MAX_ANGLE = ByteStreamUtilities.FloatParser(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        MaxAngle_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(ShapeXNodeNameInnertext))
                {
                    // shape_X and shape_Y are parsed as doubles through DoubleParser, while the
                    // binary layouts store them as ints.
                    TopLeftX = ByteStreamUtilities.DoubleParser(nodeValue);
                }
                else if (nodeName.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(nodeValue);
                }
                else
                {
                    LogUtilities.UnknownNodeFoundMessage("PM 360", "2.0", nodeName);
                }
            }

            return true;
        }

        /// <summary>
        /// Same as the 2.0 loader plus input_name params.
        /// </summary>
        private bool LoadXmlInputParams_22(XmlNodeList paramList)
        {
            foreach (XmlNode currParam in paramList)
            {
                XmlElement name = (XmlElement)((XmlElement)currParam).GetElementsByTagName((InputParamNameNodeName)).Item(0);
                XmlElement currValue = (XmlElement)((XmlElement)currParam).GetElementsByTagName(InputParamValueNodeName).Item(0);
                XmlElement currValueAdjustable = (XmlElement)((XmlElement)currParam).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

                string nodeName = name.InnerText;
                string nodeValue = currValue.InnerText;
                string nodeAdjustable = "";
                if (currValueAdjustable != null)
                {
                    nodeAdjustable = currValueAdjustable.InnerText;
                }

                if (nodeName.Equals(nHarrisMaxModelNodeNameInnerText))
                {
                    N_HARRIS_MAX_MODEL = UInt32.Parse(nodeValue);
                }
                else if (nodeName.Equals(ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        NotGate_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(fThrNodeNameInnerText))
                {
                    F_THR = ByteStreamUtilities.FloatParser(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        FThr_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(nDistanceNodeNameInnerText))
                {
                    N_DISTANCE = Int32.Parse(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        NDistance_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(nFeaturesMaxNodeNameInnerText))
                {
                    N_FEATURE_MAX = Int32.Parse(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        NFeaturesMax_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(fElectionThrNodeNameInnerText))
                {
                    F_ELECTION_THR = ByteStreamUtilities.FloatParser(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        FElectionThreshold_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(fCorrelationThrNodeNameInnerText))
                {
                    F_CORRELATION_THR = ByteStreamUtilities.FloatParser(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        FCorrelationThreshold_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(nCounterModeNodeNameInnerText))
                {
                    N_COUNTER_MODE = Int32.Parse(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        NCounterMode_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(minCountNodeNameInnerText))
                {
                    MIN_COUNT = Int32.Parse(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        MinCount_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(maxCountNodeNameInnerText))
                {
                    MAX_COUNT = Int32.Parse(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        MaxCount_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(alphaMinNodeNameInnerText))
                {
                    MIN_ANGLE = ByteStreamUtilities.FloatParser(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        MinAngle_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(alphaMaxNodeNameInnerText))
                {
                    MAX_ANGLE = ByteStreamUtilities.FloatParser(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        MaxAngle_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(ConnectedInputNodeNameInnerText))
                {
                    // Each input_name value is appended to inputsPositions in document order.
                    inputsPositions.Add((Int32.Parse(nodeValue)));
                }
                else if (nodeName.Equals(ShapeXNodeNameInnertext))
                {
                    TopLeftX = ByteStreamUtilities.DoubleParser(nodeValue);
                }
                else if (nodeName.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(nodeValue);
                }
                else
                {
                    LogUtilities.UnknownNodeFoundMessage("PM 360", "2.2", nodeName);
                }
            }

            return true;
        }

        /// <summary>
        /// 3.0 loader: the 2.2 names plus QualitySpeed_Adjustable on the Harris param,
        /// Input_Adjustable on input_name, get_results, included_params and removed_points. Removed
        /// contours are collected in a new list and assigned after the loop, so a param list
        /// without removed_points leaves REMOVED_COMPONENTS empty.
        /// </summary>
        private bool LoadXmlInputParams_30(XmlNodeList paramList)
        {
            List<System.Windows.Media.PointCollection> removedContours = new List<PointCollection>();

            foreach (XmlNode currParam in paramList)
            {
                XmlElement name = (XmlElement)((XmlElement)currParam).GetElementsByTagName((InputParamNameNodeName)).Item(0);
                XmlElement currValue = (XmlElement)((XmlElement)currParam).GetElementsByTagName(InputParamValueNodeName).Item(0);
                XmlElement currValueAdjustable = (XmlElement)((XmlElement)currParam).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

                string nodeName = name.InnerText;
                string nodeValue = currValue.InnerText;
                string nodeAdjustable = "";
                if (currValueAdjustable != null)
                {
                    nodeAdjustable = currValueAdjustable.InnerText;
                }

                if (nodeName.Equals(nHarrisMaxModelNodeNameInnerText))
                {
                    N_HARRIS_MAX_MODEL = UInt32.Parse(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        QualitySpeed_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        NotGate_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(fThrNodeNameInnerText))
                {
                    F_THR = ByteStreamUtilities.FloatParser(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        FThr_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(nDistanceNodeNameInnerText))
                {
                    N_DISTANCE = Int32.Parse(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        NDistance_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(nFeaturesMaxNodeNameInnerText))
                {
                    N_FEATURE_MAX = Int32.Parse(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        NFeaturesMax_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(fElectionThrNodeNameInnerText))
                {
                    F_ELECTION_THR = ByteStreamUtilities.FloatParser(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        FElectionThreshold_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(fCorrelationThrNodeNameInnerText))
                {
                    F_CORRELATION_THR = ByteStreamUtilities.FloatParser(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        FCorrelationThreshold_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(nCounterModeNodeNameInnerText))
                {
                    N_COUNTER_MODE = Int32.Parse(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        NCounterMode_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(minCountNodeNameInnerText))
                {
                    MIN_COUNT = Int32.Parse(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        MinCount_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(maxCountNodeNameInnerText))
                {
                    MAX_COUNT = Int32.Parse(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        MaxCount_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(alphaMinNodeNameInnerText))
                {
                    MIN_ANGLE = ByteStreamUtilities.FloatParser(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        MinAngle_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(alphaMaxNodeNameInnerText))
                {
                    MAX_ANGLE = ByteStreamUtilities.FloatParser(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        MaxAngle_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(ConnectedInputNodeNameInnerText))
                {
                    inputsPositions.Add((Int32.Parse(nodeValue)));

                    if (currValueAdjustable != null)
                    {
                        // Every input_name carries the same Input_Adjustable, so the last one read
                        // decides the flag.
                        Input_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(ShapeXNodeNameInnertext))
                {
                    TopLeftX = ByteStreamUtilities.DoubleParser(nodeValue);
                }
                else if (nodeName.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(nodeValue);
                }
                else if (nodeName.Equals(GetResultsNodeNameInnerText))
                {
                    GetResults = Convert.ToBoolean(nodeValue);
                    if (currValueAdjustable != null)
                    {
                        GetResult_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(IncludedParamsNodeNameInnerText))
                {
                    // Convert.ToUInt16 parses the decimal mask: 64512 (0xFC00) clears all ten
                    // flags, 3 sets only toolName and logicResult, and text above 65535 throws
                    // OverflowException.
                    UInt16 paramsMask = Convert.ToUInt16(nodeValue);
                    SetParamsListFromBitMask(paramsMask);
                    if (currValueAdjustable != null)
                    {
                        IncludedParams_Adjustable = Convert.ToBoolean(nodeAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("PM 360", nodeName + InputParamAdjustableNodeName);
                    }
                }
                else if (nodeName.Equals(RemovedContourPointsInnerText))
                {
                    // Components are looked up under the value child, one PointCollection per
                    // component element.
                    foreach (XmlNode removed in currValue.GetElementsByTagName(RemovedComponentNodeName))
                    {
                        System.Windows.Media.PointCollection removedComponent
                            = new System.Windows.Media.PointCollection();
                        foreach (XmlNode point in ((XmlElement)removed).GetElementsByTagName(RemovedPointNodeName))
                        {
                            // Point.Parse reads the x,y text written with invariant formatting.
                            System.Windows.Point removedPoint = System.Windows.Point.Parse(point.InnerText);
                            removedComponent.Add(removedPoint);
                        }
                        removedContours.Add(removedComponent);
                    }
                }
                else
                {
                    LogUtilities.UnknownNodeFoundMessage("PM 360", "3.0", nodeName);
                }
            }

            // Assigned once, after every param has been visited.
            REMOVED_COMPONENTS = removedContours;

            return true;
        }


        /// <summary>
        /// Builds five statistic lines: name, execution time, passed count, failed count and total.
        /// Percentages are shares of PartCounter rounded by Convert.ToInt32; with PartCounter 0
        /// both show 0%. Example: 40 passed and 10 failed out of 50 show 80% and 20%.
        /// </summary>
        public String[] Statistics(CultureInfo culture)
        {
            ResourceManager rm = new ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture",
                                                      GetType().Assembly);

            string[] tmpString = new string[5];
            double e_time = ExecutionTime;
            double perc_Ok = 0.0;
            double perc_No = 0.0;
            if (PartCounter != 0)
            {
                perc_Ok = (Convert.ToDouble(PartPassCounter) / Convert.ToDouble(PartCounter)) * 100.0;
                perc_No = (Convert.ToDouble(PartFailCounter) / Convert.ToDouble(PartCounter)) * 100.0;
            }
            tmpString[0] = ToolName;
            // Formatted with two decimals in the current culture, so 3.456 shows as 3.46 ms.
            tmpString[1] = String.Format("{0:0.00}", e_time) + " ms";
            tmpString[2] = PartPassCounter + " " + rm.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(perc_Ok) + "% )";
            tmpString[3] = PartFailCounter + " " + rm.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(perc_No) + "% )";
            tmpString[4] = PartCounter + " " + rm.GetString("inspParams_partUnits", culture);
            return tmpString;
        }

        /// <summary>
        /// Reports whether the tool can be saved for newVersion: true for 2.1 and later, false
        /// otherwise; no field is changed.
        /// </summary>
        public bool ConvertVersion(string newVersion)
        {
            if (InspVersion.CompareVersions(newVersion, "2.1") >= 0) return true;

            // Per le versioni precedenti alla 2.1 la conversione non è possibile
            return false;
        }

        /// <summary>
        /// Starts from all bits set and sets or clears the bit of each ParamsList key; bits with no
        /// key stay set. With all ten flags false the result is 0xFC00 (64512), with all true
        /// 0xFFFF. A ParamsList key missing from BitParamsTable throws KeyNotFoundException.
        /// </summary>
        protected UInt16 GetBitMaskFromParamsList()
        {
            UInt16 mask = 0xffff;
            foreach (KeyValuePair<string, bool> kvp in ParamsList)
            {
                if (kvp.Value)
                {
                    ByteStreamUtilities.MaskSet(ref mask, BitParamsTable[kvp.Key]);
                }
                else
                {
                    ByteStreamUtilities.MaskUnSet(ref mask, BitParamsTable[kvp.Key]);
                }
            }
            return mask;
        }

        /// <summary>
        /// For each of the ten table keys, ParamsList gets true when its bit is set in mask. The
        /// indexer adds missing keys and overwrites existing ones, and keys not in the table are
        /// left alone. Mask 0x0003 leaves only toolName and logicResult true.
        /// </summary>
        protected void SetParamsListFromBitMask(UInt16 mask)
        {
            UInt16 bit;
            foreach (string param in BitParamsTable.Keys)
            {
                bit = BitParamsTable[param];
                ParamsList[param] = ByteStreamUtilities.MaskTest(mask, bit);
            }
        }

        /// <summary>
        /// Explicit interface member returning the inherited ParamsList, the same dictionary the
        /// bit-mask methods read and write.
        /// </summary>
        Dictionary<string, Boolean> SVSInspectionElement.ParamsList
        {
            get
            {
                return ParamsList;
            }
        }
    }
    // End Pattern matching class
}
