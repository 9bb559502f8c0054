/*
 * Adapts the pattern-match tool to the inspection host. It writes and reads its settings as a
 * versioned byte stream and as a versioned XML element, takes match results and quick pass/fail
 * results back from byte streams, and builds localized status strings for the GUI. Every versioned
 * entry point compares the version with InspVersion.CompareVersions and hands off to a _10, _20,
 * _21, _22 or _30 helper. Each writer has a reader that must consume the same fields in the same
 * order. Internal and external ROIs are rebuilt through the tool factory on each load and then
 * linked to each other in both directions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VisionToolLibrary5;
using System.Xml;
using System.Drawing;
using System.Globalization;
using System.Resources;
using VisionToolLibrary5.Utils;
using SYMENIAToolFactory = InspManagerDLL.SVSToolFactory;
using SYMENIAInspectionElement = InspManagerDLL.SVSInspectionElement;

namespace InspManagerDLL
{
    /// <summary>
    /// Adds the SVSInspectionElement contract, imported here under an alias, on top of
    /// SVEPatternMatch. Nearly all state it reads and writes belongs to the base class: the ROIs,
    /// the QUAL_*, *_COUNT and N_COUNTER_MODE values, the *_Adjustable flags, the results and the
    /// part counters. Only the size bookkeeping fields and BitParamsTable are declared here.
    /// </summary>
    public class SVSSVEPatternMatch : SVEPatternMatch, SYMENIAInspectionElement
    {
        #region XmlParametersDefinitions
        /// <summary>
        /// These are element names for the XML layout. The type and name elements are direct
        /// children of the tool element. The params element then holds the roi element, the ext_roi
        /// element from 2.0 onward, and one param element per scalar setting. SetParamsFromXmlNode
        /// reads the name back but never reads the type.
        /// </summary>
        private const string NameNodeName = "name";

        private const string TypeNodeName = "type";

        private const string ParamsNodeName = "params";

        /// <summary>
        /// These are the children of the roi element. x and y are read into RifLocation, the
        /// top-left corner, and not the centre. alpha is parsed only for 2.0 and later. shape is
        /// always parsed but is applied to the ROI only from 2.1. The ext_roi element reuses the
        /// same child names.
        /// </summary>
        private const string RoiNodeName = "roi";
        private const string XRoiNodeName = "x";
        private const string YRoiNodeName = "y";
        private const string WRoiNodeName = "width";
        private const string HRoiNodeName = "height";
        private const string AlphaRoiNodeName = "alpha";
        private const string ShapeRoiNodeName = "shape";

        /// <summary>
        /// name_adjustable is a direct child of the tool element and is written and read only for
        /// 3.0 and later. If it is missing on load, the loader logs a message and keeps the current
        /// Name_Adjustable value instead of failing.
        /// </summary>
        private const string NameAdjustableNodeName = "name_adjustable";
        
        /// <summary>
        /// Each scalar setting is stored as a param element with name and value children and an
        /// optional adjustable child. The 2.x and 3.0 loaders log a missing adjustable child and
        /// keep the previous flag. A missing name or value child causes a NullReferenceException in
        /// every loader.
        /// </summary>
        private const string InputParamNodeName = "param";
        private const string InputParamNameNodeName = "name";
        private const string InputParamValueNodeName = "value";
        private const string InputParamAdjustableNodeName = "adjustable";

        // Parametri del tool
        private const string extXRoiNodeNameInnerText = "ext_X_Roi";
        /// <summary>
        /// In 1.x XML the external ROI has no nested element. It is stored as four param entries
        /// with these ext_*_Roi names, and LoadXmlInputParams_10 assembles the ROI from them.
        /// </summary>
        private const string extYRoiNodeNameInnerText = "ext_Y_Roi";
        private const string extWRoiNodeNameInnerText = "ext_W_Roi";
        private const string extHRoiNodeNameInnerText = "ext_H_Roi";
        private const string extARoiNodeNameInnerText = "ext_A_Roi";
        /// <summary>
        /// ext_roi is the nested element that holds the external ROI from format 2.0 onward. It has
        /// the same x/y/width/height/alpha/adjustable children as roi.
        /// </summary>
        private const string extRoiNodeName = "ext_roi";

        /// <summary>
        /// The LoadXmlInputParams_* loops match these param names with exact, case-sensitive string
        /// equality. A name that matches none of them is reported through
        /// LogUtilities.UnknownNodeFoundMessage and skipped, so extra entries never make a load
        /// fail.
        /// </summary>
        private const string qualMinNodeNameInnerText = "qualMin";
        private const string qualSpeedNodeNameInnerText = "qualSpeed";
        private const string nCounterModeNodeNameInnerText = "n_counter_mode";
        private const string minCountNodeNameInnerText = "min_count";
        private const string maxCountNodeNameInnerText = "max_count";
        /// <summary>
        /// reversed_logic is the XML name of the NotGate setting. It is written by the 2.x and 3.0
        /// XML writers but not by the 1.x one.
        /// </summary>
        private const string ReversedNodeNameInnerText = "reversed_logic";
        /// <summary>
        /// Each input_name entry holds one integer, the index of a connected input within
        /// allowedInputs. It is not a tool name. There is one entry per connected input that
        /// appears in allowedInputs.
        /// </summary>
        private const string ConnectedInputNodeNameInnerText = "input_name";
        /// <summary>
        /// shape_X and shape_Y carry TopLeftX and TopLeftY. They are parsed with
        /// ByteStreamUtilities.DoubleParser, so fractional values survive XML. The binary stream
        /// formats truncate them to Int32.
        /// </summary>
        private const string ShapeXNodeNameInnertext = "shape_X";
        private const string ShapeYNodeNameInnerText = "shape_Y";
        /// <summary>
        /// get_results and included_params exist only in the 3.0 XML layout. included_params holds
        /// the 16-bit field mask as decimal text.
        /// </summary>
        private const string GetResultsNodeNameInnerText = "get_results";

        private const string IncludedParamsNodeNameInnerText = "included_params";
        #endregion
        #region Members

        //*************Common part to any tool**********//
        private const int TOOLENOFFSET = 0;
        private const int TOOLNAMEDIM = 256;

        /// <summary>
        /// TOOLDIM holds the last length computed by GetToolDim when writing, or the length prefix
        /// received by SetParamsFromStream when reading. Its starting value matters only until one
        /// of those runs.
        /// </summary>
        private int TOOLDIM = 386;
        /// <summary>
        /// TOOLENDIM is the number of bytes taken off the measured span when the length prefix is
        /// patched or checked: 4 for exactly "1.0" or "1.2", otherwise 0. Both stream methods set
        /// it before they use it.
        /// </summary>
        private int TOOLENDIM = 4;
        /// <summary>
        /// TOOLINPUTPARAMSNUMBER is recomputed on every GetToolInputParamsNumber call. The value
        /// sent or expected is never taken from what a previous call left here.
        /// </summary>
        private int TOOLINPUTPARAMSNUMBER = 17;

        // Constructor modes: the finder sets N_COUNTER_MODE 0, the counter 1.
        private const int evaluateMode = 0;
        /// <summary>
        /// The GUI methods below compare N_COUNTER_MODE only against evaluateMode. Any value other
        /// than 0, not just countMode, therefore gets the count-mode strings and flag layout.
        /// </summary>
        private const int countMode = 1;

        #endregion

        #region InternalMethods
        /// <summary>
        /// The parameterless constructor always reports SVSPATMATCH and leaves N_COUNTER_MODE and
        /// multipleViewFlag at whatever the base constructor set. It fills the same BitParamsTable
        /// as the mode constructor, so masks from either constructor agree.
        /// </summary>
        public SVSSVEPatternMatch()
            : base()
        {
            toolType = WPFResourceLibrary.Shared.ToolType.SVSPATMATCH;

            // There are ten entries, bits 0 to 9. Each key must also be a key of ParamsList,
            // because GetBitMaskFromParamsList indexes this table with every ParamsList key and
            // throws KeyNotFoundException for any key that is missing here. Dictionary.Add throws
            // on a duplicate key.
            BitParamsTable = new Dictionary<string, UInt16>();
            BitParamsTable.Add("toolName", ConstBitValues.BIT_0);
            BitParamsTable.Add("logicResult", ConstBitValues.BIT_1);
            BitParamsTable.Add("ROI_X", ConstBitValues.BIT_2);
            BitParamsTable.Add("ROI_Y", ConstBitValues.BIT_3);
            BitParamsTable.Add("ROI_alpha", ConstBitValues.BIT_4);
            BitParamsTable.Add("objNumber", ConstBitValues.BIT_5);
            BitParamsTable.Add("resX", ConstBitValues.BIT_6);
            BitParamsTable.Add("resY", ConstBitValues.BIT_7);
            BitParamsTable.Add("resAlpha", ConstBitValues.BIT_8);
            BitParamsTable.Add("resScore", ConstBitValues.BIT_9);
        }

        /// <summary>
        /// Picks the tool flavour from mode: 0 builds the evaluate variant, 1 the counter variant.
        /// Both set multipleViewFlag, and the two flavours differ in the ToolType byte they send
        /// and in N_COUNTER_MODE.
        /// </summary>
        public SVSSVEPatternMatch( int mode )
            : base()
        {
            // There is no default case. Any mode other than 0 or 1 leaves toolType, N_COUNTER_MODE
            // and multipleViewFlag exactly as the base constructor set them, with no error.
            switch (mode)
            {
                case evaluateMode:
                    {
                        N_COUNTER_MODE = 0;
                        // The evaluate variant sends the SVSPATMATCH_E type byte. Every reader in
                        // this class accepts both SVSPATMATCH_E and SVSPATMATCH, so either flavour
                        // can load the other's stream.
                        toolType = WPFResourceLibrary.Shared.ToolType.SVSPATMATCH_E;
                        multipleViewFlag = true;
                        break;
                    }
                case countMode:
                    {
                        N_COUNTER_MODE = 1;
                        toolType = WPFResourceLibrary.Shared.ToolType.SVSPATMATCH;
                        multipleViewFlag = true;
                        break;
                    }
            }

            // Inizializza la tabella tra i bit usati per il mascheramento dei parametri e il nome del parametro stesso
            BitParamsTable = new Dictionary<string, UInt16>();
            // This is the same ten-entry table as in the parameterless constructor. Keeping the
            // two in step keeps bit positions stable whichever constructor built the tool.
            BitParamsTable.Add("toolName", ConstBitValues.BIT_0);
            BitParamsTable.Add("logicResult", ConstBitValues.BIT_1);
            BitParamsTable.Add("ROI_X", ConstBitValues.BIT_2);
            BitParamsTable.Add("ROI_Y", ConstBitValues.BIT_3);
            BitParamsTable.Add("ROI_alpha", ConstBitValues.BIT_4);
            BitParamsTable.Add("objNumber", ConstBitValues.BIT_5);
            BitParamsTable.Add("resX", ConstBitValues.BIT_6);
            BitParamsTable.Add("resY", ConstBitValues.BIT_7);
            BitParamsTable.Add("resAlpha", ConstBitValues.BIT_8);
            BitParamsTable.Add("resScore", ConstBitValues.BIT_9);
        }

        /// <summary>
        /// Returns the byte count that GetParamsAsStream first writes as its length prefix, and
        /// stores it in TOOLDIM. The fixed terms follow the field sizes the writers produce: 5 is a
        /// type-tag byte plus a four-byte integer, 9 is a tag plus an eight-byte double, and 6 is
        /// an adjustable flag plus a tag plus an integer. The tool name enters by its encoded byte
        /// length.
        /// </summary>
        public int GetToolDim(String version)
        {
            // Versions up to 1.2 count the name in ASCII, one byte per character. Example with
            // ToolName "PM1": 10 + 3 + 1 + 20 for the ROI + 20 for the external ROI + 25 for the
            // five parameters = 79.
            if(InspVersion.CompareVersions(version, "1.2") <= 0)
                TOOLDIM = 10 + Encoding.ASCII.GetBytes(this.ToolName).Length + 1 +
                //******************Roi in table******************
                                                                   5 +
                                                                   5 +
                                                                   5 +
                                                                   5 +
                //************************************************

                //***************External Roi in table************
                                                                   5 +
                                                                   5 +
                                                                   5 +
                                                                   5 +
                //************************************************
                                                                   5 +
                                                                   5 +
                                                                   5 +
                                                                   5 +
                                                                   5;

            else if (InspVersion.CompareVersions(version, "2.0") == 0)
                TOOLDIM = 10 + Encoding.ASCII.GetBytes(this.ToolName).Length + 1 + 1 +
                //******************Roi in table******************
                                                                   5 +
                                                                   5 +
                                                                   5 +
                                                                   5 +
                                                                   9 +
                                                                   1 +
                //************************************************

                //***************External Roi in table************
                                                                   5 +
                                                                   5 +
                                                                   5 +
                                                                   5 +
                                                                   9 +
                //************************************************
                                                                   6 +
                                                                   6 +
                                                                   6 +
                                                                   6 +
                                                                   6;
            else if (InspVersion.CompareVersions(version, "2.1") == 0)
                TOOLDIM = 10 + Encoding.UTF8.GetBytes(this.ToolName).Length + 1 + 1 +
                //******************Roi in table******************
                                                                   5 +
                                                                   5 +
                                                                   5 +
                                                                   5 +
                                                                   9 +
                                                                   5 +
                                                                   1 +
                //************************************************

                //***************External Roi in table************
                                                                   5 +
                                                                   5 +
                                                                   5 +
                                                                   5 +
                                                                   9 +
                                                                   5 +
                //************************************************
                                                                   3 +
                                                                   6 +
                                                                   6 +
                                                                   6 +
                                                                   6 +
                                                                   6 +
                //************************************************
                                                                   4 +
                                                                   4;
            else if (InspVersion.CompareVersions(version, "2.2") == 0)
                TOOLDIM = 10 + Encoding.UTF8.GetBytes(this.ToolName).Length + 1 + 1 +
                //******************Roi in table******************
                                                                   5 +
                                                                   5 +
                                                                   5 +
                                                                   5 +
                                                                   9 +
                                                                   5 +
                                                                   1 +
                //************************************************

                //***************External Roi in table************
                                                                   5 +
                                                                   5 +
                                                                   5 +
                                                                   5 +
                                                                   9 +
                                                                   5 +
                //************************************************
                                                                   3 +
                                                                   6 +
                                                                   6 +
                                                                   6 +
                                                                   6 +
                                                                   6 +
                //************************************************
                                                                   4 +
                                                                   4 +
                                                                   1 +
                                                                   this.inputs.Count;
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
                TOOLDIM = 10 + Encoding.UTF8.GetBytes(this.ToolName).Length + 1 + 2 +
                                                                   2 +
                                                                   //******************Roi in table******************
                                                                   5 +
                                                                   5 +
                                                                   5 +
                                                                   5 +
                                                                   9 +
                                                                   5 +
                                                                   2 +
                                                                   //************************************************

                                                                   //***************External Roi in table************
                                                                   5 +
                                                                   5 +
                                                                   5 +
                                                                   5 +
                                                                   9 +
                                                                   5 +
                                                                   4 +
                                                                   //************************************************
                                                                   7 +
                                                                   7 +
                                                                   7 +
                                                                   7 +
                                                                   7 +
                                                                   5 +
                                                                   5 +
                                                                   4 +
                                                                   2 * inputs.Count +
                                                                       4 +
                                                                       5;
            else
                TOOLDIM = 0;
            // More examples with ToolName "PM1": 2.0 gives 12 + 3 + 30 + 29 + 30 = 104. 2.1 gives
            // 122 + 3 = 125 (from 2.1 the name is counted in UTF-8). 2.2 adds 1 + inputs.Count,
            // giving 126 with no inputs. 3.0 and later give 147 + 3 + 2 × inputs.Count, which is
            // 150 with no inputs. Any version between 2.2 and 3.0, or another unmatched version,
            // yields 0.
            return TOOLDIM;
        }

        /// <summary>
        /// Gives the count byte that goes right after the tool name: 13 for the exact string "2.0"
        /// and 17 for every other version, including "2.00" or "1.2". The field is reset first, so
        /// an earlier call never carries over.
        /// </summary>
        public int GetToolInputParamsNumber(String version)
        {
            TOOLINPUTPARAMSNUMBER = 17;
            if (version.Equals("2.0"))
            {
                TOOLINPUTPARAMSNUMBER = 13;
            }
            return TOOLINPUTPARAMSNUMBER;
        }

        /// <summary>
        /// Serializes the tool into stream starting at offset and leaves offset just past the last
        /// byte written. The layout is a four-byte length, a type byte, the name, a parameter-count
        /// byte, and then the version-specific parameter block. The buffer must already be large
        /// enough, because single-byte writes index the array directly. The method returns false
        /// only when the version matches no writer; helper failures throw SYMENIAToolException.
        /// </summary>
        public bool GetParamsAsStream(ref byte[] stream, ref int offset, String version)
        {
            if (stream == null)
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);
            // beginOffset is remembered so that the length prefix can be overwritten at the end
            // with the size actually written.
            int beginOffset = offset;
            // The estimate from GetToolDim is only a placeholder here. It is replaced below by the
            // measured length, so a mismatch between the estimate and the real layout does not
            // reach the stream.
            if (!ByteStreamUtilities.WriteUInt32LI((uint)GetToolDim(version), ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            // The enum value is converted to a single byte. Convert.ToByte throws
            // OverflowException for any type value above 255.
            stream[offset++] = Convert.ToByte(this.ToolType);

            // The version is passed through so the string helper can choose how the name is
            // encoded for that format.
            if (!ByteStreamUtilities.WriteString(this.ToolName, ref stream, ref offset, version))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            // SetParamsFromStream compares this byte with its own GetToolInputParamsNumber for the
            // same version and only logs a mismatch, so this byte does not affect how the block is
            // parsed.
            byte toolInputNumber = Convert.ToByte(GetToolInputParamsNumber(version));
            stream[offset++] = toolInputNumber;

            bool bResult = false;
            // The branches follow the same version ranges as GetToolDim and SetParamsFromStream. A
            // change to one range has to be made in all three, or a reader will consume a
            // different layout from the one written.
            if(InspVersion.CompareVersions(version, "1.2") <= 0)
                bResult = WriteToolInputParams_10(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "2.0") == 0)
                bResult = WriteToolInputParams_20(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "2.1") == 0)
                bResult = WriteToolInputParams_21(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "2.2") == 0)
                bResult = WriteToolInputParams_22(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
                bResult = WriteToolInputParams_30(ref stream, ref offset);

            // This is reached only for versions that no branch covers, such as "2.5". The prefix
            // and header are already written, and offset is not rolled back.
            if (!bResult)
                return false;

            //***************Legacy code 1.0 & 1.2*************
            if (version.Equals("1.0") || version.Equals("1.2"))
            {
                // For the 1.x formats the stored length excludes the four-byte length prefix
                // itself.
                TOOLENDIM = 4;
            }
            else
            {
                // For 2.0 and later the stored length includes the four-byte length prefix.
                TOOLENDIM = 0;
                // non viene più inviato
            }
            // Example: if the block starts at offset 100 and ends at 250, the stored length is 150
            // for 2.2 and 146 for 1.2. SetParamsFromStream checks the same subtraction on load.
            int toolLength = offset - beginOffset - TOOLENDIM;
            // A copy of beginOffset is advanced by the write, so the real offset stays at the end
            // of the tool block for the caller.
            int aus = beginOffset;
            if (!ByteStreamUtilities.WriteInt32LI(toolLength, ref stream, ref aus))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);
            return true;
        }

        /// <summary>
        /// The 1.x block is thirteen tagged integers, each one an INT tag byte followed by four
        /// bytes. The order is the ROI top-left x, y, width and height, the external ROI's four
        /// values in the same order, then QUAL_SPEED, QUAL_MIN, N_COUNTER_MODE, MIN_COUNT and
        /// MAX_COUNT. There is no alpha and there are no adjustable flags. ReadToolInputParams_10
        /// consumes the same 65 bytes.
        /// </summary>
        private bool WriteToolInputParams_10(ref byte[] stream, ref int offset)
        {
            // Each value is preceded by its type tag. The readers skip tags with offset++ and
            // never check them, so the order of values is the only contract.
            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo x
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.X, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo y
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.Y, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo width
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo height
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);


            // ********** External Roi ***********
            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo extX
            if (!ByteStreamUtilities.WriteInt32LI(_externalROI.RifLocation.X, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo exty
            if (!ByteStreamUtilities.WriteInt32LI(_externalROI.RifLocation.Y, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo extwidth
            if (!ByteStreamUtilities.WriteInt32LI(_externalROI.RifSize.Width, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo extheight
            if (!ByteStreamUtilities.WriteInt32LI(_externalROI.RifSize.Height, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            // QUAL_SPEED comes before QUAL_MIN here and in every other stream format. The readers
            // assign by position, so swapping the two would swap the settings silently.
            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo qualSpeed
            if (!ByteStreamUtilities.WriteInt32LI(QUAL_SPEED, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo qualMin
            if (!ByteStreamUtilities.WriteInt32LI(QUAL_MIN, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo n_counter_mode
            if (!ByteStreamUtilities.WriteInt32LI(N_COUNTER_MODE, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo min_count
            if (!ByteStreamUtilities.WriteInt32LI(MIN_COUNT, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo max_count
            if (!ByteStreamUtilities.WriteInt32LI(MAX_COUNT, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            // This returns true on every path that finishes. Any failed write throws before
            // reaching it.
            return true;
        }

        /// <summary>
        /// The 2.0 block puts an adjustable byte (1 or 0 from Convert.ToByte) before each group.
        /// Each group is the ROI as top-left x/y, width and height plus a DOUBLE-tagged alpha, the
        /// external ROI in the same shape, then each of the five parameters as flag, INT tag and
        /// value. NotGate and the shape position are not part of this format.
        /// </summary>
        private bool WriteToolInputParams_20(ref byte[] stream, ref int offset)
        {
            // ********** Roi ***********

            stream[offset++] = Convert.ToByte(Roi_Adjustable);
            // This is the ROI's top-left corner (RifLocation). From 2.1 the stream carries
            // RifCenterLocation instead, so the meaning of these two integers depends on the
            // version.
            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo x
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.X, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);


            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo y
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.Y, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo width
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo height
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            // alpha takes nine bytes: a DOUBLE tag plus an eight-byte value written by
            // WriteDoubleLI.
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            //Leggo alpha
            if (!ByteStreamUtilities.WriteDoubleLI(_toolRoi.Alpha, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);


            // ********** External Roi ***********

            stream[offset++] = Convert.ToByte(External_Roi_Adjustable);

            // The external ROI repeats the internal ROI's layout after its own adjustable byte,
            // again using the top-left location.
            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo extX
            if (!ByteStreamUtilities.WriteInt32LI(_externalROI.RifLocation.X, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo exty
            if (!ByteStreamUtilities.WriteInt32LI(_externalROI.RifLocation.Y, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo extwidth
            if (!ByteStreamUtilities.WriteInt32LI(_externalROI.RifSize.Width, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo extheight
            if (!ByteStreamUtilities.WriteInt32LI(_externalROI.RifSize.Height, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            //Leggo alpha
            if (!ByteStreamUtilities.WriteDoubleLI(_externalROI.Alpha, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            // ********** Parameters ***********
            stream[offset++] = Convert.ToByte(QualSpeed_Adjustable);
            // Each parameter takes six bytes: adjustable flag, INT tag, four-byte value.
            // ReadToolInputParams_20 reads the flag, skips the tag and then reads the integer.
            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo qualSpeed
            if (!ByteStreamUtilities.WriteInt32LI(QUAL_SPEED, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = Convert.ToByte(QualMin_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo qualMin
            if (!ByteStreamUtilities.WriteInt32LI(QUAL_MIN, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = Convert.ToByte(NCounterMode_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo n_counter_mode
            if (!ByteStreamUtilities.WriteInt32LI(N_COUNTER_MODE, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = Convert.ToByte(MinCount_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo min_count
            if (!ByteStreamUtilities.WriteInt32LI(MIN_COUNT, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = Convert.ToByte(MaxCount_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo max_count
            if (!ByteStreamUtilities.WriteInt32LI(MAX_COUNT, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            // Every path that completes returns true. Failures have already thrown.
            return true;
        }

        /// <summary>
        /// The 2.1 block keeps the 2.0 order but writes ROI centres (RifCenterLocation) and adds an
        /// INT-tagged ROI Type after each alpha. It inserts NotGate before QUAL_SPEED and ends with
        /// the shape position as two untagged integers.
        /// </summary>
        private bool WriteToolInputParams_21(ref byte[] stream, ref int offset)
        {
            // ********** Roi ***********

            stream[offset++] = Convert.ToByte(Roi_Adjustable);
            // The centre is sent here, and ReadToolInputParams_21 restores it through
            // RifCenterLocation. Mixing this with the top-left reader of 2.0 would shift the ROI
            // by half its size.
            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo x
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.X, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);


            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo y
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.Y, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo width
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo height
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            //Leggo alpha
            if (!ByteStreamUtilities.WriteDoubleLI(_toolRoi.Alpha, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            // Type comes after alpha in each ROI group.
            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo type
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);


            // ********** External Roi ***********

            stream[offset++] = Convert.ToByte(External_Roi_Adjustable);

            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo extX
            if (!ByteStreamUtilities.WriteInt32LI(_externalROI.RifCenterLocation.X, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo exty
            if (!ByteStreamUtilities.WriteInt32LI(_externalROI.RifCenterLocation.Y, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo extwidth
            if (!ByteStreamUtilities.WriteInt32LI(_externalROI.RifSize.Width, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo extheight
            if (!ByteStreamUtilities.WriteInt32LI(_externalROI.RifSize.Height, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            //Leggo alpha
            if (!ByteStreamUtilities.WriteDoubleLI(_externalROI.Alpha, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo type
            if (!ByteStreamUtilities.WriteInt32LI(_externalROI.Type, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            // ********** Parameters ***********
            stream[offset++] = Convert.ToByte(NotGate_Adjustable);
            // NotGate takes three bytes: adjustable flag, UCHAR tag, then the value as 1 or 0.
            stream[offset++] = ParamsTable.GetByte("UCHAR");
            stream[offset++] = Convert.ToByte(NotGate);

            stream[offset++] = Convert.ToByte(QualSpeed_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo qualSpeed
            if (!ByteStreamUtilities.WriteInt32LI(QUAL_SPEED, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = Convert.ToByte(QualMin_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo qualMin
            if (!ByteStreamUtilities.WriteInt32LI(QUAL_MIN, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = Convert.ToByte(NCounterMode_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo n_counter_mode
            if (!ByteStreamUtilities.WriteInt32LI(N_COUNTER_MODE, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = Convert.ToByte(MinCount_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo min_count
            if (!ByteStreamUtilities.WriteInt32LI(MIN_COUNT, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = Convert.ToByte(MaxCount_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo max_count
            if (!ByteStreamUtilities.WriteInt32LI(MAX_COUNT, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            // forma
            if (!ByteStreamUtilities.WriteInt32LI((Int32)TopLeftX, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            // Unlike every other field, TopLeftX and TopLeftY go out without a type tag, and the
            // readers read them without skipping one. The cast truncates toward zero, so 12.7 is
            // sent as 12 and -3.9 as -3.
            if (!ByteStreamUtilities.WriteInt32LI((Int32)TopLeftY, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            // Every path that completes returns true.
            return true;
        }

        /// <summary>
        /// The 2.2 block is the 2.1 block plus a list of connected-input positions inserted between
        /// MAX_COUNT and the shape position. ReadToolInputParams_22 rebuilds inputsPositions from
        /// that list.
        /// </summary>
        private bool WriteToolInputParams_22(ref byte[] stream, ref int offset)
        {
            // ********** Roi ***********

            stream[offset++] = Convert.ToByte(Roi_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo x
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.X, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);


            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo y
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.Y, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo width
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo height
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            //Leggo alpha
            if (!ByteStreamUtilities.WriteDoubleLI(_toolRoi.Alpha, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo type
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);


            // ********** External Roi ***********

            stream[offset++] = Convert.ToByte(External_Roi_Adjustable);

            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo extX
            if (!ByteStreamUtilities.WriteInt32LI(_externalROI.RifCenterLocation.X, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo exty
            if (!ByteStreamUtilities.WriteInt32LI(_externalROI.RifCenterLocation.Y, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo extwidth
            if (!ByteStreamUtilities.WriteInt32LI(_externalROI.RifSize.Width, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo extheight
            if (!ByteStreamUtilities.WriteInt32LI(_externalROI.RifSize.Height, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            //Leggo alpha
            if (!ByteStreamUtilities.WriteDoubleLI(_externalROI.Alpha, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo type
            if (!ByteStreamUtilities.WriteInt32LI(_externalROI.Type, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            // ********** Parameters ***********
            stream[offset++] = Convert.ToByte(NotGate_Adjustable);
            stream[offset++] = ParamsTable.GetByte("UCHAR");
            stream[offset++] = Convert.ToByte(NotGate);

            stream[offset++] = Convert.ToByte(QualSpeed_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo qualSpeed
            if (!ByteStreamUtilities.WriteInt32LI(QUAL_SPEED, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = Convert.ToByte(QualMin_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo qualMin
            if (!ByteStreamUtilities.WriteInt32LI(QUAL_MIN, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = Convert.ToByte(NCounterMode_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo n_counter_mode
            if (!ByteStreamUtilities.WriteInt32LI(N_COUNTER_MODE, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = Convert.ToByte(MinCount_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo min_count
            if (!ByteStreamUtilities.WriteInt32LI(MIN_COUNT, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            stream[offset++] = Convert.ToByte(MaxCount_Adjustable);
            stream[offset++] = ParamsTable.GetByte("INT");
            //Leggo max_count
            if (!ByteStreamUtilities.WriteInt32LI(MAX_COUNT, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);


            // serie di int: binari
            stream[offset++] = Convert.ToByte(CountAllowedInputs());
            // The count byte comes first, then one byte for each element of inputs that is also in
            // allowedInputs, in the order of inputs. Example: inputs [A, C] and allowedInputs [A,
            // B, C] give position bytes 0 and 2. The reader trusts the count byte, so it must
            // equal the number of positions written.
            foreach (LogicalTool i in inputs)
            {
                if (allowedInputs.Contains(i))
                {
                    // The position is the index within allowedInputs, so reordering allowedInputs
                    // changes which input a saved position points to.
                    int inputPos = allowedInputs.IndexOf(i);
                    // Convert.ToByte throws OverflowException if the index exceeds 255.
                    stream[offset++] = Convert.ToByte(inputPos);
                }
            }

            // forma
            if (!ByteStreamUtilities.WriteInt32LI((Int32)TopLeftX, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            // The shape position closes the block untagged, as in 2.1.
            if (!ByteStreamUtilities.WriteInt32LI((Int32)TopLeftY, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            // Every path that completes returns true.
            return true;
        }

        /// <summary>
        /// The 3.0 block writes no type tags. Each value goes through the BSWrite overload chosen
        /// by its static C# type: bool, int, double, byte or ushort. ReadToolInputParams_30 reads
        /// with BSRead into variables of the same types in the same order, so changing a cast or a
        /// variable type on either side shifts every later field.
        /// </summary>
        private bool WriteToolInputParams_30(ref byte[] stream, ref int offset)
        {
            // bisogna spedire tutte e +'informazione presente nella GUI
            // anche se non tutti i parametri serviranno

            if (stream == null)
                throw new SYMENIAToolException("",
                                           this.ToolType);

            // Name_Adjustable leads the 3.0 block. No earlier format carries it.
            if (!ByteStreamUtilities.BSWrite(Name_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            // ********** Roi ***********
            if (!ByteStreamUtilities.BSWrite(Roi_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            //Leggo x
            if (!ByteStreamUtilities.BSWrite(_toolRoi.RifCenterLocation.X, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            //Leggo y
            if (!ByteStreamUtilities.BSWrite(_toolRoi.RifCenterLocation.Y, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            //Leggo width
            if (!ByteStreamUtilities.BSWrite(_toolRoi.RifSize.Width, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            //Leggo height
            if (!ByteStreamUtilities.BSWrite(_toolRoi.RifSize.Height, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            //Leggo alpha
            if (!ByteStreamUtilities.BSWrite(_toolRoi.Alpha, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            //Leggo type
            if (!ByteStreamUtilities.BSWrite(_toolRoi.Type, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            // ********** External Roi ***********

            if (!ByteStreamUtilities.BSWrite(External_Roi_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            //Leggo extX
            if (!ByteStreamUtilities.BSWrite(_externalROI.RifCenterLocation.X, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            //Leggo exty
            if (!ByteStreamUtilities.BSWrite(_externalROI.RifCenterLocation.Y, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            //Leggo extwidth
            if (!ByteStreamUtilities.BSWrite(_externalROI.RifSize.Width, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            //Leggo extheight
            if (!ByteStreamUtilities.BSWrite(_externalROI.RifSize.Height, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            //Leggo alpha
            if (!ByteStreamUtilities.BSWrite(_externalROI.Alpha, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            //Leggo type
            if (!ByteStreamUtilities.BSWrite(_externalROI.Type, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            // ********** Parameters ***********
            if (!ByteStreamUtilities.BSWrite(NotGate_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            // NotGate goes out as a byte rather than a bool, and the reader reads it back into a
            // byte named tempInvert before converting it.
            if (!ByteStreamUtilities.BSWrite(Convert.ToByte(NotGate), ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            // From here the parameters follow the flag-then-value pattern, but the flags are bools
            // and have no tag bytes.
            if (!ByteStreamUtilities.BSWrite(QualSpeed_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            //Leggo qualSpeed
            if (!ByteStreamUtilities.BSWrite(QUAL_SPEED, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            if (!ByteStreamUtilities.BSWrite(QualMin_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            //Leggo qualMin
            if (!ByteStreamUtilities.BSWrite(QUAL_MIN, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            if (!ByteStreamUtilities.BSWrite(NCounterMode_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            //Leggo n_counter_mode
            if (!ByteStreamUtilities.BSWrite(N_COUNTER_MODE, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            if (!ByteStreamUtilities.BSWrite(MinCount_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            //Leggo min_count
            if (!ByteStreamUtilities.BSWrite(MIN_COUNT, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            if (!ByteStreamUtilities.BSWrite(MinCount_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            //Leggo max_count
            if (!ByteStreamUtilities.BSWrite(MAX_COUNT, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            // Input_Adjustable is a single flag for the whole input list. It comes before the
            // count byte.
            if (!ByteStreamUtilities.BSWrite(Input_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            // serie di int: binari
            if (!ByteStreamUtilities.BSWrite((byte)CountAllowedInputs(), ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            // The positions are written as in 2.2, but each index is converted with an explicit
            // (byte) cast. By default that truncates rather than throws for indexes above 255.
            foreach (LogicalTool i in inputs)
            {
                if (allowedInputs.Contains(i))
                {
                    if (!ByteStreamUtilities.BSWrite((byte)allowedInputs.IndexOf(i), ref stream, ref offset))
                        throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                                   this.ToolType);
                }
            }

            // forma
            if (!ByteStreamUtilities.BSWrite((int)TopLeftX, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            // The shape position is cast to int, truncating toward zero, then written with
            // BSWrite.
            if (!ByteStreamUtilities.BSWrite((int)TopLeftY, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            if (!ByteStreamUtilities.BSWrite(GetResult_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            // The getter of GetResults is written here. ReadToolInputParams_30 stores the value
            // back into the getResults field.
            if (!ByteStreamUtilities.BSWrite(GetResults, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            if (!ByteStreamUtilities.BSWrite(IncludedParams_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            // The parameter-selection mask comes last. It is built from ParamsList by
            // GetBitMaskFromParamsList, and SetParamsListFromBitMask is its inverse on load.
            if (!ByteStreamUtilities.BSWrite(GetBitMaskFromParamsList(), ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getGetParamsAsStreamErrorString(),
                                           this.ToolType);

            // Every path that completes returns true.
            return true;
        }

        /// <summary>
        /// Restores the tool from a block written by GetParamsAsStream for the same version. It
        /// reads the length, checks the type byte, sets ToolName, ignores the parameter count apart
        /// from a log line, and lets the version's reader replace the ROIs and parameters. At the
        /// end it checks that exactly length bytes, adjusted by TOOLENDIM, were consumed. It
        /// returns false only for versions no reader handles; all other problems throw.
        /// </summary>
        public bool SetParamsFromStream(ref byte[] stream, ref int offset, String version)
        {
            if (stream == null)
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                           this.ToolType);

            // beginOffset anchors the final length check.
            int beginOffset = offset;

            int length = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out length, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                           this.ToolType);
            // The received length replaces TOOLDIM, so TOOLDIM reflects the loaded block until
            // GetToolDim runs again.
            TOOLDIM = length;

            // Both pattern-match type bytes are accepted. The tool's own toolType is not changed
            // to match the one received.
            int tempToolType = Convert.ToInt32(stream[offset++]);
            if ((tempToolType != (int)WPFResourceLibrary.Shared.ToolType.SVSPATMATCH_E) &&
                (tempToolType != (int)WPFResourceLibrary.Shared.ToolType.SVSPATMATCH))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                           this.ToolType);

            string tempToolName = "";
            if (!ByteStreamUtilities.ReadString(out tempToolName, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                           this.ToolType);
            // The name is applied before any parameters are parsed, so a later failure leaves the
            // new name on an otherwise unchanged tool.
            this.ToolName = tempToolName;

            //disregard the tool Input parameters number
            if (Convert.ToInt32(stream[offset++]) != GetToolInputParamsNumber(version))
                LogUtilities.PrintLogMessage( "Error reading tool params number: " + this.ToolType);

            bool bResult = false;
            // These are the same version ranges as in GetParamsAsStream. Each reader leaves offset
            // at the end of the parameter block.
            if(InspVersion.CompareVersions(version, "1.2") <= 0)
                bResult = ReadToolInputParams_10(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "2.0") == 0)
                bResult = ReadToolInputParams_20(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "2.1") == 0)
                bResult = ReadToolInputParams_21(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "2.2") == 0)
                bResult = ReadToolInputParams_22(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
                bResult = ReadToolInputParams_30(ref stream, ref offset);
            
            // This is reached for versions between 2.2 and 3.0. Nothing past the count byte has
            // been consumed.
            if (!bResult)
                return false;

            //***************Legacy code 1.0 & 1.2*************
            if (version.Equals("1.0") || version.Equals("1.2"))
            {
                TOOLENDIM = 4;
            }
            else
            {
                TOOLENDIM = 0;
                // non viene piu inviato
            }

            // Example: for 2.2, a length of 150 and a block starting at 100 require offset to end
            // at 250; for 1.2, at 254. Any other end point throws.
            if (offset - beginOffset - TOOLENDIM != length)
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            return true;
        }

        /// <summary>
        /// Reads the thirteen tagged integers written by WriteToolInputParams_10. It builds a new
        /// non-oriented tool ROI and external ROI, links them, and assigns the five parameters.
        /// Adjustable flags and NotGate are left untouched.
        /// </summary>
        private bool ReadToolInputParams_10(ref byte[] stream, ref int offset)
        {
            // ********* Roi ********* 

            int roiX = 0; 
            // offset++ skips the INT tag byte before each value without checking it.
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out roiX, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int roiY = 0; 
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out roiY, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int roiW = 0; 
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out roiW, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int roiH = 0; 
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out roiH, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            // A fresh ROI is created for this tool type rather than the current one being
            // modified. If the factory returns null, the method throws before ToolRoi is replaced.
            ROI toolRoi = SYMENIAToolFactory.CreateToolRoi(this.ToolType, false);
            if (toolRoi == null)
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            toolRoi.RifSize = new Size(roiW, roiH);
            toolRoi.RifLocation = new Point(roiX, roiY);
            // ToolRoi is assigned before the external ROI exists. The two are cross-linked a few
            // lines below.
            ToolRoi = toolRoi;

            //****************extRoi***************
            int extXRoi = 0; 
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out extXRoi, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int extYRoi = 0; 
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out extYRoi, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int extWRoi = 0; 
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out extWRoi, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int extHRoi = 0; 
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out extHRoi, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            // The external ROI is created with ROI_EXT and not oriented, matching the 1.x format,
            // which has no angle.
            ROI extToolRoi = SYMENIAToolFactory.CreateRoi((int)WPFResourceLibrary.Shared.ToolType.ROI_EXT, false);
            if (extToolRoi == null)
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            extToolRoi.RifSize = new Size(extWRoi, extHRoi);
            extToolRoi.RifLocation = new Point(extXRoi, extYRoi);

            // The order is: publish the external ROI, then point it at ToolRoi, then point the
            // local tool ROI at it. After this, each ROI references the other.
            ExternalToolRoi = extToolRoi;
            extToolRoi.InternalROI = ToolRoi;
            toolRoi.ExternalROI = extToolRoi;

            // Each of the five parameters is a skipped tag byte followed by an integer.
            offset++;
            int tempSpeed = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempSpeed, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            QUAL_SPEED = tempSpeed;

            offset++;
            int tempQualMin = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempQualMin, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            QUAL_MIN = tempQualMin;

            offset++;
            int tempNCounterMode = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempNCounterMode, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            N_COUNTER_MODE = tempNCounterMode;

            offset++;
            int tempMinCount = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempMinCount, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            MIN_COUNT = tempMinCount;

            offset++;
            int tempMaxCount = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempMaxCount, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            MAX_COUNT = tempMaxCount;

            // Every path that completes returns true.
            return true;
        }

        /// <summary>
        /// Reads the 2.0 block: adjustable byte, ROI top-left, size and alpha; the same for the
        /// external ROI; then five flag/tag/integer parameters. NotGate and the shape position are
        /// not part of 2.0 and keep their previous values.
        /// </summary>
        private bool ReadToolInputParams_20(ref byte[] stream, ref int offset)
        {
            // ********* Roi ********* 
            Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

            int roiX = 0; 
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out roiX, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int roiY = 0; 
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out roiY, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int roiW = 0; 
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out roiW, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int roiH = 0; 
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out roiH, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            double roiAlpha = 0;
            offset++;
            if (!ByteStreamUtilities.ReadDoubleLI(out roiAlpha, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            // The tool ROI is non-oriented even though an alpha is read and applied to it.
            ROI toolRoi = SYMENIAToolFactory.CreateToolRoi(this.ToolType, false);
            if (toolRoi == null)
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            toolRoi.RifSize = new Size(roiW, roiH);
            toolRoi.RifLocation = new Point(roiX, roiY);
            // The alpha read from the stream is applied directly. A non-oriented ROI still stores
            // it.
            toolRoi.Alpha = roiAlpha;

            ToolRoi = toolRoi;

            //****************extRoi***************
            External_Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

            int extXRoi = 0; 
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out extXRoi, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int extYRoi = 0; 
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out extYRoi, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int extWRoi = 0; 
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out extWRoi, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int extHRoi = 0; 
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out extHRoi, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            double extAlpha = 0;
            offset++;
            if (!ByteStreamUtilities.ReadDoubleLI(out extAlpha, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            // The external ROI is created with the one-argument CreateRoi overload, unlike the 1.x
            // reader, which passes false explicitly.
            ROI extToolRoi = SYMENIAToolFactory.CreateRoi((int)WPFResourceLibrary.Shared.ToolType.ROI_EXT);
            if (extToolRoi == null)
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            extToolRoi.RifSize = new Size(extWRoi, extHRoi);
            extToolRoi.RifLocation = new Point(extXRoi, extYRoi);
            extToolRoi.Alpha = extAlpha;

            ExternalToolRoi = extToolRoi;
            extToolRoi.InternalROI = ToolRoi;
            toolRoi.ExternalROI = extToolRoi;


            //****************Params**************
            QualSpeed_Adjustable = Convert.ToBoolean(stream[offset++]);
            // The adjustable byte was consumed on the line above, with any nonzero byte meaning
            // true. This skips the INT tag before the value.
            offset++;
            int tempSpeed = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempSpeed, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            QUAL_SPEED = tempSpeed;

            QualMin_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            int tempQualMin = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempQualMin, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            QUAL_MIN = tempQualMin;

            NCounterMode_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            int tempNCounterMode = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempNCounterMode, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            N_COUNTER_MODE = tempNCounterMode;

            MinCount_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            int tempMinCount = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempMinCount, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            MIN_COUNT = tempMinCount;

            MaxCount_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            int tempMaxCount = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempMaxCount, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            MAX_COUNT = tempMaxCount;

            // Every path that completes returns true.
            return true;
        }

        /// <summary>
        /// Reads the 2.1 block. Positions are ROI centres set through RifCenterLocation, each ROI
        /// group carries a Type integer after alpha, NotGate appears as flag/tag/value before the
        /// parameters, and the untagged shape position ends the block.
        /// </summary>
        private bool ReadToolInputParams_21(ref byte[] stream, ref int offset)
        {
            // ********* Roi ********* 
            Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

            int roiX = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out roiX, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int roiY = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out roiY, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int roiW = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out roiW, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int roiH = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out roiH, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            double roiAlpha = 0;
            offset++;
            if (!ByteStreamUtilities.ReadDoubleLI(out roiAlpha, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int roiType = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out roiType, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            ROI toolRoi = SYMENIAToolFactory.CreateToolRoi(this.ToolType, false);
            if (toolRoi == null)
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            toolRoi.RifSize = new Size(roiW, roiH);
            // The centre is assigned after RifSize, so the ROI already knows its size when it
            // takes the centre position.
            toolRoi.RifCenterLocation = new Point(roiX, roiY);
            toolRoi.Alpha = roiAlpha;

            ToolRoi = toolRoi;

            //****************extRoi***************
            External_Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

            int extXRoi = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out extXRoi, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int extYRoi = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out extYRoi, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int extWRoi = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out extWRoi, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int extHRoi = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out extHRoi, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            double extAlpha = 0;
            offset++;
            if (!ByteStreamUtilities.ReadDoubleLI(out extAlpha, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int extType = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out extType, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            ROI extToolRoi = SYMENIAToolFactory.CreateRoi((int)WPFResourceLibrary.Shared.ToolType.ROI_EXT);
            if (extToolRoi == null)
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            extToolRoi.RifSize = new Size(extWRoi, extHRoi);
            extToolRoi.RifCenterLocation = new Point(extXRoi, extYRoi);
            extToolRoi.Alpha = extAlpha;

            ExternalToolRoi = extToolRoi;
            extToolRoi.InternalROI = ToolRoi;
            toolRoi.ExternalROI = extToolRoi;

            NotGate_Adjustable = Convert.ToBoolean(stream[offset++]);
            // This skips the UCHAR tag between the NotGate flag and its value byte.
            offset++;
            NotGate = Convert.ToBoolean(stream[offset++]);

            QualSpeed_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            int tempSpeed = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempSpeed, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            QUAL_SPEED = tempSpeed;

            QualMin_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            int tempQualMin = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempQualMin, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            QUAL_MIN = tempQualMin;

            NCounterMode_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            int tempNCounterMode = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempNCounterMode, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            N_COUNTER_MODE = tempNCounterMode;

            MinCount_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            int tempMinCount = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempMinCount, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            MIN_COUNT = tempMinCount;

            MaxCount_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            int tempMaxCount = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempMaxCount, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            MAX_COUNT = tempMaxCount;

            // forma
            int tempTopLeftX = 0;
            // There is no offset++ here, because the shape integers were written without tags.
            if (!ByteStreamUtilities.ReadInt32LI(out tempTopLeftX, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            // The integer read is stored into TopLeftX, so any fraction lost on write stays lost.
            TopLeftX = tempTopLeftX;

            int tempTopLeftY = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempTopLeftY, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            TopLeftY = tempTopLeftY;

            // Every path that completes returns true.
            return true;
        }

        /// <summary>
        /// Reads the 2.2 block: everything 2.1 carries, plus the list of connected-input positions
        /// between MAX_COUNT and the shape position.
        /// </summary>
        private bool ReadToolInputParams_22(ref byte[] stream, ref int offset)
        {
            // ********* Roi ********* 
            Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

            int roiX = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out roiX, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int roiY = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out roiY, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int roiW = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out roiW, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int roiH = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out roiH, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            double roiAlpha = 0;
            offset++;
            if (!ByteStreamUtilities.ReadDoubleLI(out roiAlpha, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int roiType = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out roiType, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            ROI toolRoi = SYMENIAToolFactory.CreateToolRoi(this.ToolType, false);
            if (toolRoi == null)
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            toolRoi.RifSize = new Size(roiW, roiH);
            toolRoi.RifCenterLocation = new Point(roiX, roiY);
            toolRoi.Alpha = roiAlpha;

            ToolRoi = toolRoi;

            //****************extRoi***************
            External_Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

            int extXRoi = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out extXRoi, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int extYRoi = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out extYRoi, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int extWRoi = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out extWRoi, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int extHRoi = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out extHRoi, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            double extAlpha = 0;
            offset++;
            if (!ByteStreamUtilities.ReadDoubleLI(out extAlpha, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int extType = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out extType, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            ROI extToolRoi = SYMENIAToolFactory.CreateRoi((int)WPFResourceLibrary.Shared.ToolType.ROI_EXT);
            if (extToolRoi == null)
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            extToolRoi.RifSize = new Size(extWRoi, extHRoi);
            extToolRoi.RifCenterLocation = new Point(extXRoi, extYRoi);
            extToolRoi.Alpha = extAlpha;

            ExternalToolRoi = extToolRoi;
            extToolRoi.InternalROI = ToolRoi;
            toolRoi.ExternalROI = extToolRoi;

            NotGate_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            NotGate = Convert.ToBoolean(stream[offset++]);

            QualSpeed_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            int tempSpeed = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempSpeed, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            QUAL_SPEED = tempSpeed;

            QualMin_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            int tempQualMin = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempQualMin, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            QUAL_MIN = tempQualMin;

            NCounterMode_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            int tempNCounterMode = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempNCounterMode, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            N_COUNTER_MODE = tempNCounterMode;

            MinCount_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            int tempMinCount = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempMinCount, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            MIN_COUNT = tempMinCount;

            MaxCount_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            int tempMaxCount = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempMaxCount, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            MAX_COUNT = tempMaxCount;

            // vettore di posizioni nell'array di tool input. posizioni binarie
            int InputsNumber = Convert.ToInt32(stream[offset++]);
            // The list is cleared first, so it holds exactly the positions from this stream. A
            // count of zero leaves it empty.
            inputsPositions.Clear();
            for (int i = 0; i < InputsNumber; i++)
            {
                // Each byte is an index into allowedInputs as written by WriteToolInputParams_22.
                // The indexes are only stored here and not checked against allowedInputs.
                inputsPositions.Add(Convert.ToInt32(stream[offset++]));
            }

            // forma
            int tempTopLeftX = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempTopLeftX, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            TopLeftX = tempTopLeftX;

            int tempTopLeftY = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempTopLeftY, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            TopLeftY = tempTopLeftY;

            // Every path that completes returns true.
            return true;
        }

        /// <summary>
        /// Reads the untagged 3.0 block written by WriteToolInputParams_30, using BSRead into
        /// variables of the same types in the same order. Several flags are read straight into the
        /// class's fields through out.
        /// </summary>
        private bool ReadToolInputParams_30(ref byte[] stream, ref int offset)
        {
            if (stream == null)
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            // BSRead writes into Name_Adjustable directly. Reading through out needs a field or a
            // local, so a property could not be used here.
            if (!ByteStreamUtilities.BSRead(out Name_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            
            // ********* Roi ********* 
            if (!ByteStreamUtilities.BSRead(out Roi_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int roiX = 0;
            if (!ByteStreamUtilities.BSRead(out roiX, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int roiY = 0;
            if (!ByteStreamUtilities.BSRead(out roiY, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int roiW = 0;
            if (!ByteStreamUtilities.BSRead(out roiW, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int roiH = 0;
            if (!ByteStreamUtilities.BSRead(out roiH, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            double roiAlpha = 0;
            if (!ByteStreamUtilities.BSRead(out roiAlpha, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int roiType = 0;
            if (!ByteStreamUtilities.BSRead(out roiType, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            
            // The ROI is built only after all six ROI values have been read, so a read failure
            // leaves the previous ROI in place.
            ROI toolRoi = SYMENIAToolFactory.CreateToolRoi(this.ToolType, false);
            if (toolRoi == null)
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            toolRoi.RifSize = new Size(roiW, roiH);
            toolRoi.RifCenterLocation = new Point(roiX, roiY);
            toolRoi.Alpha = roiAlpha;

            ToolRoi = toolRoi;

            //****************extRoi***************
            if (!ByteStreamUtilities.BSRead(out External_Roi_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int extXRoi = 0;
            if (!ByteStreamUtilities.BSRead(out extXRoi, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int extYRoi = 0;
            if (!ByteStreamUtilities.BSRead(out extYRoi, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int extWRoi = 0;
            if (!ByteStreamUtilities.BSRead(out extWRoi, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int extHRoi = 0;
            if (!ByteStreamUtilities.BSRead(out extHRoi, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            double extAlpha = 0;
            if (!ByteStreamUtilities.BSRead(out extAlpha, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int extType = 0;
            if (!ByteStreamUtilities.BSRead(out extType, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            ROI extToolRoi = SYMENIAToolFactory.CreateRoi((int)WPFResourceLibrary.Shared.ToolType.ROI_EXT);
            if (extToolRoi == null)
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            extToolRoi.RifSize = new Size(extWRoi, extHRoi);
            extToolRoi.RifCenterLocation = new Point(extXRoi, extYRoi);
            extToolRoi.Alpha = extAlpha;

            ExternalToolRoi = extToolRoi;
            extToolRoi.InternalROI = ToolRoi;
            // The external ROI links are made in the same order as in the older readers.
            toolRoi.ExternalROI = extToolRoi;

            // ********** Parameters ***********
            if (!ByteStreamUtilities.BSRead(out NotGate_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            // NotGate arrives as a byte. Convert.ToBoolean turns any nonzero value into true.
            byte tempInvert;
            if (!ByteStreamUtilities.BSRead(out tempInvert, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            NotGate = Convert.ToBoolean(tempInvert);

            if (!ByteStreamUtilities.BSRead(out QualSpeed_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int tempSpeed = 0;
            if (!ByteStreamUtilities.BSRead(out tempSpeed, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            QUAL_SPEED = tempSpeed;

            if (!ByteStreamUtilities.BSRead(out QualMin_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int tempQualMin = 0;
            if (!ByteStreamUtilities.BSRead(out tempQualMin, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            QUAL_MIN = tempQualMin;

            if (!ByteStreamUtilities.BSRead(out NCounterMode_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int tempNCounterMode = 0;
            if (!ByteStreamUtilities.BSRead(out tempNCounterMode, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            N_COUNTER_MODE = tempNCounterMode;

            if (!ByteStreamUtilities.BSRead(out MinCount_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            int tempMinCount = 0;
            if (!ByteStreamUtilities.BSRead(out tempMinCount, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            MIN_COUNT = tempMinCount;

            if (!ByteStreamUtilities.BSRead(out MaxCount_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            // fittizio
            MaxCount_Adjustable = MinCount_Adjustable;
            int tempMaxCount = 0;
            if (!ByteStreamUtilities.BSRead(out tempMaxCount, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            MAX_COUNT = tempMaxCount;

            if (!ByteStreamUtilities.BSRead(out Input_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            // vettore di posizioni nell'array di tool input. posizioni binarie
            byte InputsNumber;
            // The count is one byte, so at most 255 positions can follow.
            if (!ByteStreamUtilities.BSRead(out InputsNumber, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            // Positions from an earlier load are dropped before the new ones are added.
            inputsPositions.Clear();
            for (int i = 0; i < InputsNumber; i++)
            {
                byte val;
                if (!ByteStreamUtilities.BSRead(out val, ref stream, ref offset))
                    throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                       this.ToolType);
                inputsPositions.Add(Convert.ToInt32(val));
            }

            // forma
            int tempTopLeftX = 0;
            if (!ByteStreamUtilities.BSRead(out tempTopLeftX, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            TopLeftX = tempTopLeftX;

            int tempTopLeftY = 0;
            if (!ByteStreamUtilities.BSRead(out tempTopLeftY, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            // TopLeftY is assigned the integer read, as in the 2.x readers.
            TopLeftY = tempTopLeftY;

            if (!ByteStreamUtilities.BSRead(out GetResult_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            // The value is stored into the getResults field, not through the GetResults property
            // used by the writer.
            if (!ByteStreamUtilities.BSRead(out getResults, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);

            if (!ByteStreamUtilities.BSRead(out IncludedParams_Adjustable, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            ushort valu;
            if (!ByteStreamUtilities.BSRead(out valu, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
            // The 16-bit mask is unpacked into ParamsList. Bits without a BitParamsTable entry are
            // ignored.
            SetParamsListFromBitMask(valu);


            // Every path that completes returns true.
            return true;
        }

        /// <summary>
        /// Parses a result block for this tool. After the header it reads the overall result
        /// integer, the found ROI position (and angle from 2.1), and for 2.1 and later the template
        /// quality and the discarded matches. It then reads the list of accepted matches and
        /// finally sets the result and, when needed, raises a TEMPLATE_QUALITY event. Both match
        /// counts are bounded by the bytes remaining before any array is allocated.
        /// </summary>
        public bool SetResultFromStream(ref byte[] stream, ref int offset, String version)
        {
            if (stream == null)
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                           this.ToolType);

            // The length prefix is read only to move past it. It is not compared with the bytes
            // consumed.
            int length = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out length, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                           this.ToolType);

            // Both pattern-match type bytes are accepted, as in SetParamsFromStream.
            int tempToolType = Convert.ToInt32(stream[offset++]);
            if ((tempToolType != (int)WPFResourceLibrary.Shared.ToolType.SVSPATMATCH_E) &&
                (tempToolType != (int)WPFResourceLibrary.Shared.ToolType.SVSPATMATCH))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                           this.ToolType);

            // The name is read only to advance offset. Unlike SetFastResultFromStream, it is not
            // compared with ToolName.
            string tempToolName = "";
            if (!ByteStreamUtilities.ReadString(out tempToolName, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                           this.ToolType);

            //Tool Result
            offset++;

            int tempToolResult = 0;
            // Together with the offset++ above, this skips two bytes before the result integer.
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out tempToolResult, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                           this.ToolType);

            //Roi
            int resXroi = 0;
            // The found x and y each follow a skipped tag byte.
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out resXroi, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                           this.ToolType);
            int resYroi = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out resYroi, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                           this.ToolType);

            // From 2.1 the found position is a centre and carries an angle. Both are written onto
            // _externalROI, so the external ROI moves to where the match was found. Older versions
            // set its top-left corner instead.
            if (InspVersion.CompareVersions(version, "2.1") >= 0)
            {
                // The angle is assigned to _externalROI before its centre, matching the order in
                // the reader of ROI parameters.
                double resAlphaRoiDouble = 0;
                offset++;
                if (!ByteStreamUtilities.ReadDoubleLI(out resAlphaRoiDouble, ref stream, ref offset))
                    throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                               this.ToolType);
                _externalROI.Alpha = resAlphaRoiDouble;

                _externalROI.RifCenterLocation = new Point(resXroi, resYroi);
            }
            else
                _externalROI.RifLocation = new Point(resXroi, resYroi);

            // From 3.0 the block carries ten more bytes here, which are skipped without being
            // read.
            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                offset += 5;
                offset += 5;
            }

            //resultsArray
            int TemplateQuality = 0;
            // badCounter and TemplateQuality start at 0, so streams older than 2.1, which do not
            // carry them, reach the check below with TemplateQuality 0. That check itself runs
            // only for 2.1 and later.
            int badCounter = 0;
            if (InspVersion.CompareVersions(version, "2.1") >= 0)
            {
                offset++;
                if (!ByteStreamUtilities.ReadInt32LI(out TemplateQuality, ref stream, ref offset))
                    throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                               this.ToolType);
                // TEMPLATE_QUALITY takes the received value before the match lists are parsed.
                TEMPLATE_QUALITY = TemplateQuality;

                offset++;
                // badCounter is read to advance the offset. The number of discarded entries comes
                // from the next field.
                if (!ByteStreamUtilities.ReadInt32LI(out badCounter, ref stream, ref offset))
                    throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                               this.ToolType);

                int badResultsNumber;
                offset++;
                // After this read, the count is bounded by the remaining bytes divided by ten, the
                // size of one discarded entry. With 95 bytes left, at most 9 entries are allowed,
                // so a corrupt or negative count throws before any array is allocated.
                if (!ByteStreamUtilities.ReadInt32LI(out badResultsNumber, ref stream, ref offset))
                    throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                               this.ToolType);
                // ogni risultato scartato occupa 2 * (1 + 4) byte
                if (badResultsNumber < 0 || badResultsNumber > (stream.Length - offset) / 10)
                    throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                               this.ToolType);

                int badRes;
                // The array is sized from the checked count. A count of 0 produces an empty array,
                // which is still assigned to BadResults.
                MatchResult[] badResultsArray = new MatchResult[badResultsNumber];
                for (int i = 0; i < badResultsNumber; i++)
                {
                    offset++;
                    if (!ByteStreamUtilities.ReadInt32LI(out badRes, ref stream, ref offset))
                        throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
                    // Each discarded entry is two tagged integers, x then y.
                    badResultsArray[i].x = badRes;

                    offset++;
                    if (!ByteStreamUtilities.ReadInt32LI(out badRes, ref stream, ref offset))
                        throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                                   this.ToolType);
                    badResultsArray[i].y = badRes;
                    // Discarded entries carry no angle of their own. They take the external ROI's
                    // angle, which was set from the stream above.
                    badResultsArray[i].alpha = ExternalToolRoi.Alpha;
                }
                // BadResults is replaced only after every entry has been read, so a failure leaves
                // the previous array in place.
                BadResults = badResultsArray;
            } // compareVersions >= 2.1

            int counter = 0;
            offset++;
            // The match count is bounded like the discarded count, but each match is two tagged
            // integers plus two tagged doubles, 28 bytes. With 100 bytes left, at most 3 matches
            // are allowed.
            if (!ByteStreamUtilities.ReadInt32LI(out counter, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                           this.ToolType);
            // ogni risultato occupa 2 * (1 + 4) + 2 * (1 + 8) byte
            if (counter < 0 || counter > (stream.Length - offset) / 28)
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                           this.ToolType);
            // NUM_MATCH is updated before the matches are parsed. If a read fails mid-list it
            // holds the new count while Results still holds the old array.
            NUM_MATCH = counter;

            MatchResult[] resultsArray = new MatchResult[counter];
            int resX = 0, resY = 0;
            double resAlpha = 0, resScore = 0;
            // Each match is x, y, score and then angle. The score comes before the angle in the
            // stream even though the array stores them in another order.
            for (int i = 0; i < counter; i++)
            {
                offset++;
                if (!ByteStreamUtilities.ReadInt32LI(out resX, ref stream, ref offset))
                    throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                               this.ToolType);
                resultsArray[i].x = resX;

                offset++;
                if (!ByteStreamUtilities.ReadInt32LI(out resY, ref stream, ref offset))
                    throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                               this.ToolType);
                resultsArray[i].y = resY;

                offset++;
                if (!ByteStreamUtilities.ReadDoubleLI(out resScore, ref stream, ref offset))
                    throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                           this.ToolType);
                // The raw score is capped at 1000 before conversion. Values below zero are not
                // capped.
                if (resScore > 1000.0)
                    resScore = 1000.0f;
                // This turns the raw value into a percentage where lower raw means better. A raw
                // 250 gives 75, a raw 1200 is capped and gives 0, a raw 0 gives 100, and a raw
                // -100 gives 110.
                resScore = (1000.0f - resScore) / 10.0f;
                resultsArray[i].score = resScore;

                offset++;
                if (!ByteStreamUtilities.ReadDoubleLI(out resAlpha, ref stream, ref offset))
                    throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                               this.ToolType);
                resultsArray[i].alpha = resAlpha;
            }
            // Results is replaced only after the whole list has been read.
            Results = resultsArray;

            // From 2.1 the result integer is kept as is in IntResult. Older versions treat any
            // nonzero value as true in Result.
            if (InspVersion.CompareVersions(version, "2.1") >= 0)
            {
                IntResult = tempToolResult;
                // A template quality of 0 turns off both ROI alert flags and raises one
                // TEMPLATE_QUALITY event. Because the flags are cleared first, later results with
                // quality 0 raise no further event until something turns the alerts back on.
                if (TemplateQuality == 0)
                    if ((enableExtROIAlerts) || (enableROIAlerts))
                    {
                        enableROIAlerts = false;
                        enableExtROIAlerts = false;
                        // aggiorno il quality
                        ActivateToolEvent(new ToolEventArgs(ToolEventType.TEMPLATE_QUALITY, TemplateQuality));
                    }
            }
            else
                Result = Convert.ToBoolean(tempToolResult);
            // Every path that completes returns true.
            return true;
        }

        /// <summary>
        /// Parses the short per-inspection result. There is no length prefix: the block is a type
        /// byte, the name, the result integer and the execution time, followed from 3.0 by the part
        /// counters. The name must equal this tool's name.
        /// </summary>
        public bool SetFastResultFromStream(ref byte[] stream, ref int offset, String version)
        {
            if (stream == null)
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                           this.ToolType);

            // The block opens directly with the type byte; there is no length field before it.
            int tempToolType = Convert.ToInt32(stream[offset++]);
            if ((tempToolType != (int)WPFResourceLibrary.Shared.ToolType.SVSPATMATCH_E) &&
                (tempToolType != (int)WPFResourceLibrary.Shared.ToolType.SVSPATMATCH))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                           this.ToolType);

            string tempToolName = "";
            if (!ByteStreamUtilities.ReadString(out tempToolName, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                           this.ToolType);
            // The comparison is exact and case-sensitive. A result for a tool with another name
            // throws instead of being applied.
            if (!tempToolName.Equals(this.ToolName))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                           this.ToolType);

            //Tool Result
            int tempToolResult = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempToolResult, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                           this.ToolType);
            // The same 2.1 boundary as in SetResultFromStream decides between IntResult and the
            // boolean Result.
            if(InspVersion.CompareVersions(version, "2.1") >= 0)
                IntResult = tempToolResult;
            else
                Result = Convert.ToBoolean(tempToolResult);

            // The execution time is a double, read without a tag byte. Statistics formats it to
            // two decimals in milliseconds.
            double tempExecutionTime = 0;
            if (!ByteStreamUtilities.ReadDoubleLI(out tempExecutionTime, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                           this.ToolType);
            ExecutionTime = tempExecutionTime;

            // From 3.0 the counters come from the stream and replace local values. Older versions
            // count locally, one part per call.
            if(InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                if (!ReadFastResult_30(ref stream, ref offset))
                return false;
            }
            else
            {
                // An IntResult of 0 counts as a pass, and any other value as a fail. Example:
                // after results 0, 0 and 2, the counters read 3 total, 2 pass and 1 fail.
                PartCounter++;
                if (IntResult == 0)
                    PartPassCounter++;
                else
                    PartFailCounter++;
            }
            
            return true;
        }

        /// <summary>
        /// Reads three untagged integers into PartCounter, PartPassCounter and PartFailCounter, in
        /// that order. Whatever was counted before is overwritten.
        /// </summary>
        public bool ReadFastResult_30(ref byte[] stream, ref int offset)
        {
            if (!ByteStreamUtilities.ReadInt32LI(out PartCounter, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                           this.ToolType);
            if (!ByteStreamUtilities.ReadInt32LI(out PartPassCounter, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                           this.ToolType);
            if (!ByteStreamUtilities.ReadInt32LI(out PartFailCounter, ref stream, ref offset))
                throw new SYMENIAToolException(ErrLog.getSetParamsFromStreamErrorString(),
                                           this.ToolType);

            return true;
        }
        #endregion
        #region GUIFunction
        /// <summary>
        /// Builds the live status lines for the GUI: name, type, computed score, expected quality
        /// and accuracy. Evaluate mode adds the first found position, giving six lines; every other
        /// mode adds the min and max counts and the number found, giving eight.
        /// </summary>
        public string[] ToStringArray(System.Globalization.CultureInfo culture)
        {
            ResourceManager ResManager = new ResourceManager("InspmanagerDLL.Labels.DS.SYMENIAInspection.culture", base.GetType().Assembly);
            
            // The five-element array is always replaced by one of the two branches.
            String[] toolStatus = new String[5];
            
            if (N_COUNTER_MODE == evaluateMode)
            {
                toolStatus = new String[6];
                toolStatus[0] = this.ToolName;

                // The type label is looked up in two steps: ParamsTable gives a resource key for
                // the ToolType, and that key is looked up again in the resources for the display
                // text.
                toolStatus[1] = ResManager.GetString("inspParams_toolType", culture) + " " + ResManager.GetString(ParamsTable.GetToolTypeAsString(this.ToolType), culture);

                // Convert.ToInt32 rounds half to even, so a SCORE of 72.5 shows as 72 and 73.5 as
                // 74.
                toolStatus[2] = ResManager.GetString("inspParams_toolCalc", culture) + " " + Convert.ToInt32(SCORE) + "%";
                // The expected quality uses integer division: QUAL_MIN 250 shows 75%, and QUAL_MIN
                // 255 shows 74% because 745 / 10 truncates.
                toolStatus[3] = ResManager.GetString("inspParams_toolExp", culture) + " " + (1000 - QUAL_MIN) / 10 + "%";
                // Example: QUAL_SPEED 350 shows 50% and 600 shows 100%. Values under 100 give
                // negative percentages.
                toolStatus[4] = ResManager.GetString("inspParams_toolAccuracy", culture) + " " + Convert.ToInt32((float)0.2 * (QUAL_SPEED - 100)) + "%";
                // Only the first match is shown, and only when NUM_MATCH is positive, so an empty
                // result list is never indexed.
                if (NUM_MATCH > 0)
                    toolStatus[5] = ResManager.GetString("inspParams_posFound", culture) + " [" + Results[0].x + "," + Results[0].y + "]";
                else
                    toolStatus[5] = ResManager.GetString("inspParams_posFound", culture) + " " + ResManager.GetString("inspParams_notFound", culture);
            }
            else
            {
                toolStatus = new String[8];
                toolStatus[0] = this.ToolName;

                toolStatus[1] = ResManager.GetString("inspParams_toolType", culture) + " " + ResManager.GetString(ParamsTable.GetToolTypeAsString(this.ToolType), culture);

                toolStatus[2] = ResManager.GetString("inspParams_toolCalc", culture) + " " + Convert.ToInt32(SCORE) + "%";
                toolStatus[3] = ResManager.GetString("inspParams_toolExp", culture) + " " + (1000 - QUAL_MIN) / 10 + "%";
                toolStatus[4] = ResManager.GetString("inspParams_toolAccuracy", culture) + " " + Convert.ToInt32((float)0.2 * (QUAL_SPEED - 100)) + "%";
                toolStatus[5] = ResManager.GetString("inspParams_toolExpMin", culture) + " " + MIN_COUNT;
                toolStatus[6] = ResManager.GetString("inspParams_toolExpMax", culture) + " " + MAX_COUNT;
                // The count shown is NUM_MATCH, as set by the last SetResultFromStream.
                toolStatus[7] = ResManager.GetString("inspParams_objFound", culture) + " " + NUM_MATCH;
            }

            return toolStatus;
        }

        /// <summary>
        /// With statistics set, the lines leave out the values that change per inspection, such as
        /// the score and what was found, and keep only the configured settings. That gives four
        /// lines in evaluate mode and six otherwise. Without statistics it returns the full live
        /// list.
        /// </summary>
        public string[] ToStringArray(System.Globalization.CultureInfo culture, bool statistics)
        {
            if (statistics)
            {
                ResourceManager ResManager = new ResourceManager("InspmanagerDLL.Labels.DS.SYMENIAInspection.culture", base.GetType().Assembly);

                String[] toolStatus = new String[5];

                if (N_COUNTER_MODE == evaluateMode)
                {
                    // These lines match the first lines of the evaluate list in ToStringArray,
                    // minus the computed score.
                    toolStatus = new String[4];
                    toolStatus[0] = this.ToolName;

                    toolStatus[1] = ResManager.GetString("inspParams_toolType", culture) + " " + ResManager.GetString(ParamsTable.GetToolTypeAsString(this.ToolType), culture);

                    toolStatus[2] = ResManager.GetString("inspParams_toolExp", culture) + " " + (1000 - QUAL_MIN) / 10 + "%";
                    toolStatus[3] = ResManager.GetString("inspParams_toolAccuracy", culture) + " " + Convert.ToInt32((float)0.2 * (QUAL_SPEED - 100)) + "%";
                }
                else
                {
                    // These are the count-mode settings without the number of objects found.
                    toolStatus = new String[6];
                    toolStatus[0] = this.ToolName;

                    toolStatus[1] = ResManager.GetString("inspParams_toolType", culture) + " " + ResManager.GetString(ParamsTable.GetToolTypeAsString(this.ToolType), culture);

                    toolStatus[2] = ResManager.GetString("inspParams_toolExp", culture) + " " + (1000 - QUAL_MIN) / 10 + "%";
                    toolStatus[3] = ResManager.GetString("inspParams_toolAccuracy", culture) + " " + Convert.ToInt32((float)0.2 * (QUAL_SPEED - 100)) + "%";
                    toolStatus[4] = ResManager.GetString("inspParams_toolExpMin", culture) + " " + MIN_COUNT;
                    toolStatus[5] = ResManager.GetString("inspParams_toolExpMax", culture) + " " + MAX_COUNT;

                }
                return toolStatus;
            }
            else
                return ToStringArray(culture);
        }

        /// <summary>
        /// Exposes the adjustable flags as "Label:Value" strings. Evaluate mode has three entries:
        /// Roi, QualMin and QualSpeed. Other modes add MinCount and MaxCount for five. The setter
        /// expects the same order and number of entries for the current mode.
        /// </summary>
        public String[] TALRONOR_Flags
        {
            get
            {
                string[] flagCapsule;

                // The array size depends on the mode at the time of the call, so a mode change
                // between a get and a set changes how many entries the setter reads.
                if (N_COUNTER_MODE == evaluateMode)
                    flagCapsule = new String[3];
                else
                    flagCapsule = new String[5];

                if (N_COUNTER_MODE == evaluateMode)
                {
                    flagCapsule[0] = "Roi:" + Convert.ToString(Roi_Adjustable);
                    flagCapsule[1] = "QualMin (Expected):" + Convert.ToString(QualMin_Adjustable);
                    flagCapsule[2] = "QualSpeed:" + Convert.ToString(QualSpeed_Adjustable);
                }
                else
                {
                    // N_COUNTER_MODE == countMode
                    flagCapsule[0] = "Roi:" + Convert.ToString(Roi_Adjustable);
                    flagCapsule[1] = "QualMin (Expected):" + Convert.ToString(QualMin_Adjustable);
                    flagCapsule[2] = "QualSpeed (Accuracy/Speed):" + Convert.ToString(QualSpeed_Adjustable);
                    flagCapsule[3] = "MinCount:" + Convert.ToString(MinCount_Adjustable);
                    flagCapsule[4] = "MaxCount:" + Convert.ToString(MaxCount_Adjustable);

                } // N_COUNTER_MODE == countMode

                return flagCapsule;
            }
            set
            {
                // The setter reads only the first three or five entries. A shorter array throws
                // IndexOutOfRangeException, and extra entries are ignored.
                if (N_COUNTER_MODE == evaluateMode)
                {
                    string[] flagCapsule = value;

                    // Only the part after the colon is used. An entry with no colon or with more
                    // than one is skipped. Convert.ToBoolean accepts "True" or "False" in any
                    // letter case and throws FormatException for other text.
                    string[] buff = flagCapsule[0].Split(':');
                    if (buff.Length == 2)
                        Roi_Adjustable = Convert.ToBoolean(buff[1]);

                    buff = flagCapsule[1].Split(':');
                    if (buff.Length == 2)
                        QualMin_Adjustable = Convert.ToBoolean(buff[1]);

                    buff = flagCapsule[2].Split(':');
                    if (buff.Length == 2)
                        QualSpeed_Adjustable = Convert.ToBoolean(buff[1]);
                }
                else
                {
                    // N_COUNTER_MODE == countMode
                    string[] flagCapsule = value;

                    string[] buff = flagCapsule[0].Split(':');
                    if (buff.Length == 2)
                        Roi_Adjustable = Convert.ToBoolean(buff[1]);

                    buff = flagCapsule[1].Split(':');
                    if (buff.Length == 2)
                        QualMin_Adjustable = Convert.ToBoolean(buff[1]);

                    buff = flagCapsule[2].Split(':');
                    if (buff.Length == 2)
                        QualSpeed_Adjustable = Convert.ToBoolean(buff[1]);

                    buff = flagCapsule[3].Split(':');
                    if (buff.Length == 2)
                        MinCount_Adjustable = Convert.ToBoolean(buff[1]);
                    
                    buff = flagCapsule[4].Split(':');
                    if (buff.Length == 2)
                        MaxCount_Adjustable = Convert.ToBoolean(buff[1]);

                } // N_COUNTER_MODE == countMode                
            }
        }

        #endregion

        #region XmlLoaderFunctions

        /// <summary>
        /// Chooses the XML writer by version: up to 1.2 uses the 1.x layout, 2.0 and 2.1 share one
        /// writer, 2.2 has its own, and 3.0 and later use the newest. Versions between 2.2 and 3.0
        /// return false without touching the element.
        /// </summary>
        public bool GetParamsAsXmlNode(ref XmlDocument xmlDocument, ref XmlElement bToolNode, String version)
        {
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
                return GetParamsAsXmlNode_10(ref xmlDocument, ref bToolNode);
            else if (InspVersion.CompareVersions(version, "2.1") <= 0)
                return GetParamsAsXmlNode_20(ref xmlDocument, ref bToolNode);
            else if (InspVersion.CompareVersions(version, "2.2") <= 0)
                return GetParamsAsXmlNode_22(ref xmlDocument, ref bToolNode);
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
                return GetParamsAsXmlNode_30(ref xmlDocument, ref bToolNode);

            return false;
        }

        /// <summary>
        /// Rebuilds ecNode from scratch in the 2.x layout: type, name, then a params element
        /// holding the roi and ext_roi elements and param entries for NotGate, the five tool
        /// parameters and the shape position.
        /// </summary>
        public bool GetParamsAsXmlNode_20(ref XmlDocument xmlDocument, ref XmlElement ecNode)
        {
            if (xmlDocument == null || ecNode == null)
	            throw new SYMENIAToolException(ErrLog.getGetParamsAsXmlNodeErrorString(), ToolType);
            // XmlElement.RemoveAll clears the attributes as well as the children, so ecNode keeps
            // nothing from a previous write.
            if (ecNode.ChildNodes.Count != 0)
	            ecNode.RemoveAll();
            
	        // Inserimento tipo tool
            XmlElement typeName = xmlDocument.CreateElement(TypeNodeName);
            typeName.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            ecNode.AppendChild(typeName);

	        // Inserimento del nome del tool
            XmlElement toolName = xmlDocument.CreateElement(NameNodeName);
            toolName.InnerText = _toolName;
            ecNode.AppendChild(toolName);

            XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
            ecNode.AppendChild(paramsNode);

	        // Inserimento parametri del tool
            // ******Roi******
            XmlElement roiNode = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable));
            paramsNode.AppendChild(roiNode);

            // ******External Roi******
            XmlElement extRoiNode = ByteStreamUtilities.CreateExtRoiParamNode(xmlDocument, _externalROI, Convert.ToString(External_Roi_Adjustable));
            // The ROI elements are built by ByteStreamUtilities helpers, and SetParamsFromXmlNode
            // reads them back by the x/y/width/height/alpha/shape and adjustable child names.
            paramsNode.AppendChild(extRoiNode);

	        // ******Not gate******
            XmlElement gateNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ReversedNodeNameInnerText, 
                                                                                        Convert.ToString(NotGate), 
                                                                                        Convert.ToString(NotGate_Adjustable));
            // The reversed_logic entry carries NotGate, with NotGate_Adjustable as its adjustable
            // child.
            paramsNode.AppendChild(gateNode);

            // ******QualitySpeed******
            XmlElement qualSpeedNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, qualSpeedNodeNameInnerText, 
                                                                                             Convert.ToString(QUAL_SPEED), 
                                                                                             Convert.ToString(QualSpeed_Adjustable));
            paramsNode.AppendChild(qualSpeedNode);

            // ******BadTemplate Quality tolerance******
            XmlElement qualMinNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, qualMinNodeNameInnerText, 
                                                                                           Convert.ToString(QUAL_MIN), 
                                                                                           Convert.ToString(QualMin_Adjustable));
            paramsNode.AppendChild(qualMinNode);

            // ******Data Counter Mode******
            XmlElement counterModeNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, nCounterModeNodeNameInnerText, 
                                                                                               Convert.ToString(N_COUNTER_MODE), 
                                                                                               Convert.ToString(NCounterMode_Adjustable));
            paramsNode.AppendChild(counterModeNode);

            // ******Minimum Count******
            XmlElement minCountNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, minCountNodeNameInnerText, 
                                                                                            Convert.ToString(MIN_COUNT), 
                                                                                            Convert.ToString(MinCount_Adjustable));
            paramsNode.AppendChild(minCountNode);

            // ******Maximum Count******
            XmlElement maxCountNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, maxCountNodeNameInnerText, 
                                                                                            Convert.ToString(MAX_COUNT), 
                                                                                            Convert.ToString(MaxCount_Adjustable));
            paramsNode.AppendChild(maxCountNode);

            // ******Plot X******
            XmlElement shapeXNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, 
                                                                                          Convert.ToString(TopLeftX), 
                                                                                          Convert.ToString(Input_Adjustable));
            // Both shape entries reuse Input_Adjustable as their adjustable value.
            // LoadXmlInputParams_20 ignores that child for shape entries.
            paramsNode.AppendChild(shapeXNode);

            // ******Plot Y******
            XmlElement shapeYNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, 
                                                                                          Convert.ToString(TopLeftY), 
                                                                                          Convert.ToString(Input_Adjustable));
            paramsNode.AppendChild(shapeYNode);

            return true;            
        }

        /// <summary>
        /// Writes the 2.2 layout, which is the 2.x layout plus one input_name entry per connected
        /// input, placed between MAX_COUNT and the shape entries.
        /// </summary>
        public bool GetParamsAsXmlNode_22(ref XmlDocument xmlDocument, ref XmlElement ecNode)
        {
            if (xmlDocument == null || ecNode == null)
	            throw new SYMENIAToolException(ErrLog.getGetParamsAsXmlNodeErrorString(), ToolType);
            if (ecNode.ChildNodes.Count != 0)
	            ecNode.RemoveAll();
            
	        // Inserimento tipo tool
            XmlElement typeName = xmlDocument.CreateElement(TypeNodeName);
            typeName.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            ecNode.AppendChild(typeName);

	        // Inserimento del nome del tool
            XmlElement toolName = xmlDocument.CreateElement(NameNodeName);
            toolName.InnerText = _toolName;
            ecNode.AppendChild(toolName);

            XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
            ecNode.AppendChild(paramsNode);

	        // Inserimento parametri del tool
            // ******Roi******
            XmlElement roiNode = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable));
            paramsNode.AppendChild(roiNode);

            // ******External Roi******
            XmlElement extRoiNode = ByteStreamUtilities.CreateExtRoiParamNode(xmlDocument, _externalROI, Convert.ToString(External_Roi_Adjustable));
            paramsNode.AppendChild(extRoiNode);

	        // ******Not gate******
            XmlElement gateNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ReversedNodeNameInnerText, 
                                                                                        Convert.ToString(NotGate), 
                                                                                        Convert.ToString(NotGate_Adjustable));
            paramsNode.AppendChild(gateNode);

            // ******QualitySpeed******
            XmlElement qualSpeedNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, qualSpeedNodeNameInnerText, 
                                                                                             Convert.ToString(QUAL_SPEED), 
                                                                                             Convert.ToString(QualSpeed_Adjustable));
            paramsNode.AppendChild(qualSpeedNode);

            // ******BadTemplate Quality tolerance******
            XmlElement qualMinNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, qualMinNodeNameInnerText, 
                                                                                           Convert.ToString(QUAL_MIN), 
                                                                                           Convert.ToString(QualMin_Adjustable));
            paramsNode.AppendChild(qualMinNode);

            // ******Data Counter Mode******
            XmlElement counterModeNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, nCounterModeNodeNameInnerText, 
                                                                                               Convert.ToString(N_COUNTER_MODE), 
                                                                                               Convert.ToString(NCounterMode_Adjustable));
            paramsNode.AppendChild(counterModeNode);

            // ******Minimum Count******
            XmlElement minCountNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, minCountNodeNameInnerText, 
                                                                                            Convert.ToString(MIN_COUNT), 
                                                                                            Convert.ToString(MinCount_Adjustable));
            paramsNode.AppendChild(minCountNode);

            // ******Maximum Count******
            XmlElement maxCountNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, maxCountNodeNameInnerText, 
                                                                                            Convert.ToString(MAX_COUNT), 
                                                                                            Convert.ToString(MaxCount_Adjustable));
            paramsNode.AppendChild(maxCountNode);

            // Only inputs also present in allowedInputs are written, each as its index there. The
            // same filter is used by the 2.2 stream writer.
            foreach (LogicalTool i in inputs)
            {
                if (allowedInputs.Contains(i))
                {
                    int inputPos = allowedInputs.IndexOf(i);
                    // ******Input
                    XmlElement inputPosNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText,
                                                                                            Convert.ToString(inputPos));
                    // Input entries in 2.2 are written without an adjustable child.
                    paramsNode.AppendChild(inputPosNode);
                }
            }

            // ******Plot X******
            XmlElement shapeXNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, 
                                                                                          Convert.ToString(TopLeftX), 
                                                                                          Convert.ToString(Input_Adjustable));
            paramsNode.AppendChild(shapeXNode);

            // ******Plot Y******
            XmlElement shapeYNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, 
                                                                                          Convert.ToString(TopLeftY), 
                                                                                          Convert.ToString(Input_Adjustable));
            paramsNode.AppendChild(shapeYNode);

            return true;            
        }

        /// <summary>
        /// Writes the 1.x layout by hand. The roi element has a fixed alpha of "0.0" and the
        /// current shape, the external ROI goes out as four ext_*_Roi param entries, and the five
        /// tool parameters follow as name/value pairs with no adjustable children and no NotGate.
        /// </summary>
        private bool GetParamsAsXmlNode_10(ref XmlDocument xmlDocument, ref XmlElement ecNode)
        {
            if (xmlDocument == null || ecNode == null)
	            throw new SYMENIAToolException(ErrLog.getGetParamsAsXmlNodeErrorString(), ToolType);
            if (ecNode.ChildNodes.Count != 0)
	            ecNode.RemoveAll();
            
	        // Inserimento tipo tool
            XmlElement typeName = xmlDocument.CreateElement(TypeNodeName);
            typeName.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            ecNode.AppendChild(typeName);

	        // Inserimento del nome del tool
            XmlElement toolName = xmlDocument.CreateElement(NameNodeName);
            toolName.InnerText = _toolName;
            ecNode.AppendChild(toolName);

            XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
            ecNode.AppendChild(paramsNode);

	        // Inserimento parametri del tool
            // ******Roi******
            XmlElement roiNode = xmlDocument.CreateElement(RoiNodeName);
            paramsNode.AppendChild(roiNode);

            XmlElement roiXNode = xmlDocument.CreateElement(XRoiNodeName);
            // XRoi, YRoi, WRoi and HRoi supply the ROI values. The loader places x and y through
            // RifLocation.
            roiXNode.InnerText = XRoi.ToString();
            roiNode.AppendChild(roiXNode);

            XmlElement roiYNode = xmlDocument.CreateElement(YRoiNodeName);
            roiYNode.InnerText = YRoi.ToString();
            roiNode.AppendChild(roiYNode);

            XmlElement roiWNode = xmlDocument.CreateElement(WRoiNodeName);
            roiWNode.InnerText = WRoi.ToString();
            roiNode.AppendChild(roiWNode);

            XmlElement roiHNode = xmlDocument.CreateElement(HRoiNodeName);
            roiHNode.InnerText = HRoi.ToString();
            roiNode.AppendChild(roiHNode);

            XmlElement roiANode = xmlDocument.CreateElement(AlphaRoiNodeName);
            // alpha is always written as "0.0" in 1.x, whatever the ROI's current angle.
            roiANode.InnerText = "0.0";
            roiNode.AppendChild(roiANode);

            XmlElement roiShapeNode = xmlDocument.CreateElement(ShapeRoiNodeName);
            // The shape is written from _toolRoi.Type. The loader parses it for every version but
            // applies it only from 2.1.
            roiShapeNode.InnerText = _toolRoi.Type.ToString();
            roiNode.AppendChild(roiShapeNode);

	        // ******External Roi******

            // X Position
            XmlElement extRoiX = xmlDocument.CreateElement(InputParamNodeName);
            // Each external ROI value is a param element with a name child and a value child. 1.x
            // entries have no adjustable child.
            XmlElement paramNameXNode = xmlDocument.CreateElement(InputParamNameNodeName);  // input's name
            paramNameXNode.InnerText = extXRoiNodeNameInnerText;
            extRoiX.AppendChild(paramNameXNode);

            XmlElement extXRoiNode = xmlDocument.CreateElement(InputParamValueNodeName);    // input's value
            // The external position comes from originalLocation, while the size comes from EWRoi
            // and EHRoi.
            extXRoiNode.InnerText = originalLocation.X.ToString();
            extRoiX.AppendChild(extXRoiNode);

            paramsNode.AppendChild(extRoiX);


            // Y Position
            XmlElement extRoiY = xmlDocument.CreateElement(InputParamNodeName);
            XmlElement paramNameYNode = xmlDocument.CreateElement(InputParamNameNodeName);  // input's name
            paramNameYNode.InnerText = extYRoiNodeNameInnerText;
            extRoiY.AppendChild(paramNameYNode);

            XmlElement extYRoiNode = xmlDocument.CreateElement(InputParamValueNodeName);    // input's value
            extYRoiNode.InnerText = originalLocation.Y.ToString();
            extRoiY.AppendChild(extYRoiNode);

            paramsNode.AppendChild(extRoiY);

            // W Size
            XmlElement extRoiW = xmlDocument.CreateElement(InputParamNodeName);
            XmlElement paramNameWNode = xmlDocument.CreateElement(InputParamNameNodeName);  // input's name
            paramNameWNode.InnerText = extWRoiNodeNameInnerText;
            extRoiW.AppendChild(paramNameWNode);

            XmlElement extWRoiNode = xmlDocument.CreateElement(InputParamValueNodeName);    // input's value
            extWRoiNode.InnerText = EWRoi.ToString();
            extRoiW.AppendChild(extWRoiNode);

            paramsNode.AppendChild(extRoiW);

            // H Size
            XmlElement extRoiH = xmlDocument.CreateElement(InputParamNodeName);
            XmlElement paramNameHNode = xmlDocument.CreateElement(InputParamNameNodeName);  // input's name
            paramNameHNode.InnerText = extHRoiNodeNameInnerText;
            extRoiH.AppendChild(paramNameHNode);

            XmlElement extHRoiNode = xmlDocument.CreateElement(InputParamValueNodeName);    // input's value
            extHRoiNode.InnerText = EHRoi.ToString();
            extRoiH.AppendChild(extHRoiNode);

            paramsNode.AppendChild(extRoiH);

	        // ******QualitySpeed******
            XmlElement extQualSpeednode = xmlDocument.CreateElement(InputParamNodeName);
            XmlElement paramNameSpeedNode = xmlDocument.CreateElement(InputParamNameNodeName);  // input's name
            paramNameSpeedNode.InnerText = qualSpeedNodeNameInnerText;
            extQualSpeednode.AppendChild(paramNameSpeedNode);

            XmlElement extQualSpeedValueNode = xmlDocument.CreateElement(InputParamValueNodeName);    // input's value
            extQualSpeedValueNode.InnerText = QUAL_SPEED.ToString();
            extQualSpeednode.AppendChild(extQualSpeedValueNode);

            paramsNode.AppendChild(extQualSpeednode);

	        // ******BadTemplate Quality tolerance******
            XmlElement extQualMinNode = xmlDocument.CreateElement(InputParamNodeName);
            XmlElement paramNameQualMinNode = xmlDocument.CreateElement(InputParamNameNodeName);  // input's name
            paramNameQualMinNode.InnerText = qualMinNodeNameInnerText;
            extQualMinNode.AppendChild(paramNameQualMinNode);

            XmlElement extQualMinValueNode = xmlDocument.CreateElement(InputParamValueNodeName);    // input's value
            extQualMinValueNode.InnerText = QUAL_MIN.ToString();
            extQualMinNode.AppendChild(extQualMinValueNode);

            paramsNode.AppendChild(extQualMinNode);

	        // ******Data Counter Mode******
            XmlElement extCounterModeNode = xmlDocument.CreateElement(InputParamNodeName);
            XmlElement paramNameCounterModeNode = xmlDocument.CreateElement(InputParamNameNodeName);  // input's name
            paramNameCounterModeNode.InnerText = nCounterModeNodeNameInnerText;
            extCounterModeNode.AppendChild(paramNameCounterModeNode);

            XmlElement extCounterModeValueNode = xmlDocument.CreateElement(InputParamValueNodeName);    // input's value
            extCounterModeValueNode.InnerText = N_COUNTER_MODE.ToString();
            extCounterModeNode.AppendChild(extCounterModeValueNode);

            paramsNode.AppendChild(extCounterModeNode);

	        // ******Minimum Count******
            XmlElement extMinCountNode = xmlDocument.CreateElement(InputParamNodeName);
            XmlElement paramNameMinCountNode = xmlDocument.CreateElement(InputParamNameNodeName);  // input's name
            paramNameMinCountNode.InnerText = minCountNodeNameInnerText;
            extMinCountNode.AppendChild(paramNameMinCountNode);

            XmlElement extMinCountValueNode = xmlDocument.CreateElement(InputParamValueNodeName);    // input's value
            extMinCountValueNode.InnerText = MIN_COUNT.ToString();
            extMinCountNode.AppendChild(extMinCountValueNode);

            paramsNode.AppendChild(extMinCountNode);

	        // ******Maximum Count******
            XmlElement extMaxCountNode = xmlDocument.CreateElement(InputParamNodeName);
            XmlElement paramNameMaxCountNode = xmlDocument.CreateElement(InputParamNameNodeName);  // input's name
            paramNameMaxCountNode.InnerText = maxCountNodeNameInnerText;
            extMaxCountNode.AppendChild(paramNameMaxCountNode);

            XmlElement extMaxCountValueNode = xmlDocument.CreateElement(InputParamValueNodeName);    // input's value
            extMaxCountValueNode.InnerText = MAX_COUNT.ToString();
            extMaxCountNode.AppendChild(extMaxCountValueNode);

            paramsNode.AppendChild(extMaxCountNode);

	        // I parametri di shape non sono parametri del tool
            return true;
        }
        
        /// <summary>
        /// Writes the 3.0 layout. It adds name_adjustable next to the name and writes input entries
        /// with an adjustable child. The shape entries have no adjustable child, and the block ends
        /// with get_results and included_params entries.
        /// </summary>
        public bool GetParamsAsXmlNode_30(ref XmlDocument xmlDocument, ref XmlElement ecNode)
        {
            if (xmlDocument == null || ecNode == null)
                throw new SYMENIAToolException(ErrLog.getGetParamsAsXmlNodeErrorString(),
                                           this.ToolType);
            if (ecNode.ChildNodes.Count != 0)
                ecNode.RemoveAll();

            // Inserimento tipo tool
            XmlElement typeName = xmlDocument.CreateElement(TypeNodeName);
            typeName.InnerText = ParamsTable.GetToolTypeAsString(this.ToolType);
            ecNode.AppendChild(typeName);

            // Inserimento del nome del tool
            XmlElement toolName = xmlDocument.CreateElement(NameNodeName);
            toolName.InnerText = _toolName;
            ecNode.AppendChild(toolName);
            // Parametro Name Adjustable
            XmlElement nameadjName = xmlDocument.CreateElement(NameAdjustableNodeName);
            // bool.ToString produces "True" or "False", which SetParamsFromXmlNode reads back with
            // Convert.ToBoolean.
            nameadjName.InnerText = Name_Adjustable.ToString();
            ecNode.AppendChild(nameadjName);

            XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
            ecNode.AppendChild(paramsNode);

            // Inserimento parametri del tool
            // ******Roi******
            XmlElement roiNode = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable));
            paramsNode.AppendChild(roiNode);

            // ******External Roi******
            XmlElement extRoiNode = ByteStreamUtilities.CreateExtRoiParamNode(xmlDocument, _externalROI, Convert.ToString(External_Roi_Adjustable));
            paramsNode.AppendChild(extRoiNode);

            // ******Not gate******
            XmlElement gateNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ReversedNodeNameInnerText,
                                                                                        Convert.ToString(NotGate),
                                                                                        Convert.ToString(NotGate_Adjustable));
            paramsNode.AppendChild(gateNode);

            // ******QualitySpeed******
            XmlElement qualSpeedNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, qualSpeedNodeNameInnerText,
                                                                                             Convert.ToString(QUAL_SPEED),
                                                                                             Convert.ToString(QualSpeed_Adjustable));
            paramsNode.AppendChild(qualSpeedNode);

            // ******BadTemplate Quality tolerance******
            XmlElement qualMinNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, qualMinNodeNameInnerText,
                                                                                           Convert.ToString(QUAL_MIN),
                                                                                           Convert.ToString(QualMin_Adjustable));
            paramsNode.AppendChild(qualMinNode);

            // ******Data Counter Mode******
            XmlElement counterModeNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, nCounterModeNodeNameInnerText,
                                                                                               Convert.ToString(N_COUNTER_MODE),
                                                                                               Convert.ToString(NCounterMode_Adjustable));
            paramsNode.AppendChild(counterModeNode);

            // ******Minimum Count******
            XmlElement minCountNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, minCountNodeNameInnerText,
                                                                                            Convert.ToString(MIN_COUNT),
                                                                                            Convert.ToString(MinCount_Adjustable));
            paramsNode.AppendChild(minCountNode);

            // ******Maximum Count******
            XmlElement maxCountNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, maxCountNodeNameInnerText,
                                                                                            Convert.ToString(MAX_COUNT),
                                                                                            Convert.ToString(MaxCount_Adjustable));
            paramsNode.AppendChild(maxCountNode);

            foreach (LogicalTool i in inputs)
            {
                if (allowedInputs.Contains(i))
                {
                    int inputPos = allowedInputs.IndexOf(i);
                    // ******Input
                    XmlElement inputPosNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText,
                                                                                            Convert.ToString(inputPos), Convert.ToString(Input_Adjustable));
                    // Each input entry repeats the same Input_Adjustable value. On load the last
                    // entry's flag is the one kept.
                    paramsNode.AppendChild(inputPosNode);
                }
            }

            // ******Plot X******
            XmlElement shapeXNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext,
                                                                                          Convert.ToString(TopLeftX));
            // In 3.0 the shape entries have no adjustable child, and the loader handles them
            // without looking for one.
            paramsNode.AppendChild(shapeXNode);

            // ******Plot Y******
            XmlElement shapeYNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText,
                                                                                          Convert.ToString(TopLeftY));
            paramsNode.AppendChild(shapeYNode);

            XmlElement getResultNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, GetResultsNodeNameInnerText,
                                                                                             Convert.ToString(GetResults), Convert.ToString(GetResult_Adjustable));
            // get_results holds GetResults with GetResult_Adjustable as its adjustable child.
            paramsNode.AppendChild(getResultNode);

            XmlElement paramsListNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, IncludedParamsNodeNameInnerText,
                                                             Convert.ToString(GetBitMaskFromParamsList()), Convert.ToString(IncludedParams_Adjustable));
            // The mask is written as decimal text: with all sixteen bits set it is "65535", and a
            // mask with bit 0 only is "1".
            paramsNode.AppendChild(paramsListNode);

            return true;
        }

        /// <summary>
        /// Loads the tool from an XML element in any supported layout. It reads the name, then
        /// name_adjustable for 3.0, rebuilds the tool ROI from roi, and from 2.0 also rebuilds the
        /// external ROI from ext_roi. The param entries go to the version's loader, which for 1.x
        /// also builds the external ROI. A missing required element surfaces as a
        /// NullReferenceException and bad numbers as FormatException.
        /// </summary>
        public bool SetParamsFromXmlNode(ref XmlElement ecNode, String version)
        {
            if (ecNode == null)
	            throw new SYMENIAToolException(ErrLog.getSetParamsFromXmlNodeErrorString(), ToolType);
            
            // Inserimento del nome del tool
            XmlElement toolNameNode = (XmlElement)ecNode.GetElementsByTagName(NameNodeName).Item(0);
            // GetElementsByTagName searches all descendants in document order, and each param
            // entry also has a name child. The tool's own name element comes first only because
            // the writers append it before params.
            ToolName = toolNameNode.InnerText;

            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                // A missing name_adjustable element is only logged. Name_Adjustable keeps its
                // previous value.
                XmlElement nameAdjNode = (XmlElement)ecNode.GetElementsByTagName(NameAdjustableNodeName).Item(0);
                if (nameAdjNode != null)
                    Name_Adjustable = Convert.ToBoolean(nameAdjNode.InnerText);
                else
                    LogUtilities.NodeNotFoundMessage("PM lineare", NameAdjustableNodeName);
            }


            // Inserimento parametri del tool
            XmlElement paramsNode = (XmlElement)ecNode.GetElementsByTagName(ParamsNodeName).Item(0);

            // ******Roi******
            XmlElement roiNode = (XmlElement)paramsNode.GetElementsByTagName(RoiNodeName).Item(0);
            // From 2.0 the roi element must contain an adjustable child. Without it the cast
            // yields null and reading InnerText throws.
            if(InspVersion.CompareVersions(version, "2.0") >= 0)
            {
                XmlElement roiAdjustableNode = (XmlElement)roiNode.GetElementsByTagName(InputParamAdjustableNodeName).Item(0);
                Roi_Adjustable = Convert.ToBoolean(roiAdjustableNode.InnerText);
            }

            // From 2.1 both ROIs are created oriented, which lets a stored angle take effect.
            // Older layouts get plain ROIs.
            bool oriented = false;
            if (InspVersion.CompareVersions(version, "2.1") >= 0)
                oriented = true;

            ROI toolRoi = SYMENIAToolFactory.CreateToolRoi(this.ToolType, oriented);
            if (toolRoi == null)
                throw new SYMENIAToolException(ErrLog.getSetParamsFromXmlNodeErrorString(), ToolType);
            // The shape element is parsed for every version, so even 1.x XML needs it, but it is
            // applied only from 2.1.
            int roiShape = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(ShapeRoiNodeName).Item(0)).InnerText);
            if (InspVersion.CompareVersions(version, "2.1") >= 0)
                toolRoi.Type = roiShape;

            // Int32.Parse follows the current culture's number rules and throws FormatException on
            // text such as "12.5".
            int roiX = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(XRoiNodeName).Item(0)).InnerText);
            int roiY = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(YRoiNodeName).Item(0)).InnerText);
            int roiW = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(WRoiNodeName).Item(0)).InnerText);
            int roiH = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(HRoiNodeName).Item(0)).InnerText);
            toolRoi.RifSize = new Size(roiW, roiH);
            // XML stores the top-left corner for every version, unlike the 2.1+ byte streams,
            // which send the centre.
            toolRoi.RifLocation = new Point(roiX, roiY);

            if (InspVersion.CompareVersions(version, "2.0") >= 0)
            {
                // Angles go through ByteStreamUtilities.DoubleParser rather than double.Parse, the
                // same parser used for the shape position.
                double roiAlpha = ByteStreamUtilities.DoubleParser(((XmlElement)roiNode.GetElementsByTagName(AlphaRoiNodeName).Item(0)).InnerText);
                toolRoi.Alpha = roiAlpha;
            }

            // The new ROI replaces ToolRoi before the external ROI is built, so the link made
            // below points at it.
            ToolRoi = toolRoi;

            // ******External Roi******
            XmlElement extRoiNode = null;
            int extXRoi = 0;
            int extYRoi = 0;
            int extWRoi = 0;
            int extHRoi = 0;
            // For 1.x nothing is done here, because the external ROI is built later by
            // LoadXmlInputParams_10 from the param entries.
            if (InspVersion.CompareVersions(version, "2.0") >= 0)
            {
                extRoiNode = (XmlElement)paramsNode.GetElementsByTagName(extRoiNodeName).Item(0);
                XmlElement extRoiAdjustableNode = (XmlElement)extRoiNode.GetElementsByTagName(InputParamAdjustableNodeName).Item(0);
                External_Roi_Adjustable = Convert.ToBoolean(extRoiAdjustableNode.InnerText);

                extXRoi = Int32.Parse(((XmlElement)extRoiNode.GetElementsByTagName(XRoiNodeName).Item(0)).InnerText);
                extYRoi = Int32.Parse(((XmlElement)extRoiNode.GetElementsByTagName(YRoiNodeName).Item(0)).InnerText);
                extWRoi = Int32.Parse(((XmlElement)extRoiNode.GetElementsByTagName(WRoiNodeName).Item(0)).InnerText);
                extHRoi = Int32.Parse(((XmlElement)extRoiNode.GetElementsByTagName(HRoiNodeName).Item(0)).InnerText);
                ROI extToolRoi = SYMENIAToolFactory.CreateRoi((int)WPFResourceLibrary.Shared.ToolType.ROI_EXT, oriented);
                extToolRoi.RifSize = new Size(extWRoi, extHRoi);
                extToolRoi.RifLocation = new Point(extXRoi, extYRoi);

                if (InspVersion.CompareVersions(version, "2.0") >= 0)
                {
                    double roiAlpha = ByteStreamUtilities.DoubleParser(((XmlElement)extRoiNode.GetElementsByTagName(AlphaRoiNodeName).Item(0)).InnerText);
                    extToolRoi.Alpha = roiAlpha;
                }
                // The links are made in the same order as in the stream readers: publish the
                // external ROI, point it at ToolRoi, then point the tool ROI back at it.
                ExternalToolRoi = extToolRoi;
                extToolRoi.InternalROI = ToolRoi;
                toolRoi.ExternalROI = extToolRoi;
            }

	        // ******Input params******
            XmlNodeList paramList = paramsNode.GetElementsByTagName(InputParamNodeName);
            // The loaders are chosen by the same version ranges as the XML writers. Versions
            // between 2.2 and 3.0 return false after the ROIs have already been replaced.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
                return LoadXmlInputParams_10(paramList);
            else if (InspVersion.CompareVersions(version, "2.1") <= 0)
                return LoadXmlInputParams_20(paramList);
            else if (InspVersion.CompareVersions(version, "2.2") <= 0)
                return LoadXmlInputParams_22(paramList);
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
                return LoadXmlInputParams_30(paramList);

            return false;
        }

        /// <summary>
        /// Applies the 1.x param entries. The five tool parameters are set directly, and NotGate is
        /// set if a reversed_logic entry is present. The four ext_*_Roi values are collected and
        /// then used to build and link the external ROI. Missing external values default to 0.
        /// </summary>
        private bool LoadXmlInputParams_10(XmlNodeList paramList)
        {
            int xRoi = 0, yRoi = 0, wRoi = 0, hRoi = 0;
            foreach (XmlNode node in paramList)
            {
                // Both children must exist. A param element without a name or value child throws
                // NullReferenceException.
                XmlElement paramNameNode = (XmlElement)((XmlElement)node).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement paramValueNode = (XmlElement)((XmlElement)node).GetElementsByTagName(InputParamValueNodeName).Item(0);

                string paramName = paramNameNode.InnerText;
                string paramValue = paramValueNode.InnerText;
                if (paramName.Equals(qualMinNodeNameInnerText))
                    QUAL_MIN = int.Parse(paramValue);
                else if (paramName.Equals(ReversedNodeNameInnerText))
                    NotGate = Convert.ToBoolean(paramValue);
                else if (paramName.Equals(qualSpeedNodeNameInnerText))
                    QUAL_SPEED = int.Parse(paramValue);
                else if (paramName.Equals(nCounterModeNodeNameInnerText))
                    N_COUNTER_MODE = int.Parse(paramValue);
                else if (paramName.Equals(minCountNodeNameInnerText))
                    MIN_COUNT = int.Parse(paramValue);
                else if (paramName.Equals(maxCountNodeNameInnerText))
                    MAX_COUNT = int.Parse(paramValue);
                else if (paramName.Equals(extXRoiNodeNameInnerText))
                    xRoi = int.Parse(paramValue);
                else if (paramName.Equals(extYRoiNodeNameInnerText))
                    yRoi = int.Parse(paramValue);
                else if (paramName.Equals(extWRoiNodeNameInnerText))
                    wRoi = int.Parse(paramValue);
                else if (paramName.Equals(extHRoiNodeNameInnerText))
                    hRoi = int.Parse(paramValue);
                else
                    LogUtilities.UnknownNodeFoundMessage("PM lineare", "1.0", paramName);
            }
            // Create external Roi
            ROI extToolRoi = SYMENIAToolFactory.CreateRoi((int)WPFResourceLibrary.Shared.ToolType.ROI_EXT, false);
            // This relies on ToolRoi having been set by SetParamsFromXmlNode before it calls here,
            // because ToolRoi.ExternalROI is dereferenced below.
            extToolRoi.RifSize = new Size(wRoi, hRoi);
            extToolRoi.RifLocation = new Point(xRoi, yRoi);

            ExternalToolRoi = extToolRoi;
            extToolRoi.InternalROI = ToolRoi;
            ToolRoi.ExternalROI = extToolRoi;

            // Every path that completes returns true.
            return true;
        }

        /// <summary>
        /// Applies the 2.0 and 2.1 param entries: each tool parameter with its optional adjustable
        /// flag, NotGate, and the shape position as doubles. Input entries are not recognized in
        /// these versions and are logged as unknown.
        /// </summary>
        private bool LoadXmlInputParams_20(XmlNodeList paramList)
        {
            foreach (XmlNode node in paramList)
            {
                XmlElement paramNameNode = (XmlElement)((XmlElement)node).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement paramValueNode = (XmlElement)((XmlElement)node).GetElementsByTagName(InputParamValueNodeName).Item(0);
                XmlElement paramAdjustableNode = (XmlElement)((XmlElement)node).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

                string paramName = paramNameNode.InnerText;
                string paramValue = paramValueNode.InnerText;
                // The adjustable child is optional. When it is missing the flag is left unchanged
                // and a message is logged instead.
                string paramAdjustableValue = "";
                if (paramAdjustableNode != null)
                    paramAdjustableValue = paramAdjustableNode.InnerText;

                if (paramName.Equals(qualMinNodeNameInnerText))
                {
                    QUAL_MIN = int.Parse(paramValue);
                    if (paramAdjustableNode != null)
                        QualMin_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("PM lineare", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(paramValue);
                    if (paramAdjustableNode != null)
                        NotGate_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("PM lineare", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(qualSpeedNodeNameInnerText))
                {
                    QUAL_SPEED = int.Parse(paramValue);
                    if (paramAdjustableNode != null)
                        QualSpeed_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("PM lineare", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(nCounterModeNodeNameInnerText))
                {                    
                    N_COUNTER_MODE = int.Parse(paramValue);
                    if (paramAdjustableNode != null)
                        NCounterMode_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("PM lineare", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(minCountNodeNameInnerText))
                {                    
                    MIN_COUNT = int.Parse(paramValue);
                    if (paramAdjustableNode != null)
                        MinCount_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("PM lineare", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(maxCountNodeNameInnerText))
                {                    
                    MAX_COUNT = int.Parse(paramValue);
                    if (paramAdjustableNode != null)
                        MaxCount_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("PM lineare", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(ShapeXNodeNameInnertext))
                {
                    // The shape position keeps its fraction because DoubleParser is used, while
                    // QUAL_MIN and the counts use int.Parse.
                    TopLeftX = ByteStreamUtilities.DoubleParser(paramValue);
                }
                else if (paramName.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(paramValue);
                }
                else
                    LogUtilities.UnknownNodeFoundMessage("PM lineare", "2.0", paramName);
            }
            // Every path that completes returns true.
            return true;
        }

        /// <summary>
        /// Applies the 2.2 param entries: the 2.0 set plus input_name entries, each of which adds
        /// one position to inputsPositions in document order.
        /// </summary>
        private bool LoadXmlInputParams_22(XmlNodeList paramList)
        {
            foreach (XmlNode node in paramList)
            {
                XmlElement paramNameNode = (XmlElement)((XmlElement)node).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement paramValueNode = (XmlElement)((XmlElement)node).GetElementsByTagName(InputParamValueNodeName).Item(0);
                XmlElement paramAdjustableNode = (XmlElement)((XmlElement)node).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

                string paramName = paramNameNode.InnerText;
                string paramValue = paramValueNode.InnerText;
                string paramAdjustableValue = "";
                if (paramAdjustableNode != null)
                    paramAdjustableValue = paramAdjustableNode.InnerText;

                if (paramName.Equals(qualMinNodeNameInnerText))
                {
                    QUAL_MIN = int.Parse(paramValue);
                    if (paramAdjustableNode != null)
                        QualMin_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("PM lineare", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(paramValue);
                    if (paramAdjustableNode != null)
                        NotGate_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("PM lineare", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(qualSpeedNodeNameInnerText))
                {
                    QUAL_SPEED = int.Parse(paramValue);
                    if (paramAdjustableNode != null)
                        QualSpeed_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("PM lineare", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(nCounterModeNodeNameInnerText))
                {
                    N_COUNTER_MODE = int.Parse(paramValue);
                    if (paramAdjustableNode != null)
                        NCounterMode_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("PM lineare", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(minCountNodeNameInnerText))
                {
                    MIN_COUNT = int.Parse(paramValue);
                    if (paramAdjustableNode != null)
                        MinCount_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("PM lineare", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(maxCountNodeNameInnerText))
                {
                    MAX_COUNT = int.Parse(paramValue);
                    if (paramAdjustableNode != null)
                        MaxCount_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("PM lineare", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(ConnectedInputNodeNameInnerText))
                {
                    // The value is an index into allowedInputs, as written by
                    // GetParamsAsXmlNode_22. It is only stored here.
                    inputsPositions.Add(int.Parse(paramValue));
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
                    LogUtilities.UnknownNodeFoundMessage("PM lineare", "2.2", paramName);
            }
            // Every path that completes returns true.
            return true;
        }

        /// <summary>
        /// Applies the 3.0 param entries: the 2.2 set plus the adjustable flag on inputs,
        /// get_results, and the included_params mask.
        /// </summary>
        private bool LoadXmlInputParams_30(XmlNodeList paramList)
        {
            foreach (XmlNode node in paramList)
            {
                XmlElement paramNameNode = (XmlElement)((XmlElement)node).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement paramValueNode = (XmlElement)((XmlElement)node).GetElementsByTagName(InputParamValueNodeName).Item(0);
                XmlElement paramAdjustableNode = (XmlElement)((XmlElement)node).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

                string paramName = paramNameNode.InnerText;
                string paramValue = paramValueNode.InnerText;
                string paramAdjustableValue = "";
                if (paramAdjustableNode != null)
                    paramAdjustableValue = paramAdjustableNode.InnerText;

                if (paramName.Equals(qualMinNodeNameInnerText))
                {
                    QUAL_MIN = int.Parse(paramValue);
                    if (paramAdjustableNode != null)
                        QualMin_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("PM lineare", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(paramValue);
                    if (paramAdjustableNode != null)
                        NotGate_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("PM lineare", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(qualSpeedNodeNameInnerText))
                {
                    QUAL_SPEED = int.Parse(paramValue);
                    if (paramAdjustableNode != null)
                        QualSpeed_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("PM lineare", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(nCounterModeNodeNameInnerText))
                {
                    N_COUNTER_MODE = int.Parse(paramValue);
                    if (paramAdjustableNode != null)
                        NCounterMode_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("PM lineare", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(minCountNodeNameInnerText))
                {
                    MIN_COUNT = int.Parse(paramValue);
                    if (paramAdjustableNode != null)
                        MinCount_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("PM lineare", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(maxCountNodeNameInnerText))
                {
                    MAX_COUNT = int.Parse(paramValue);
                    if (paramAdjustableNode != null)
                        MaxCount_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("PM lineare", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(ConnectedInputNodeNameInnerText))
                {
                    // Each input entry sets Input_Adjustable, so with several inputs the last
                    // entry's flag is the one that remains.
                    inputsPositions.Add(int.Parse(paramValue));
                    if (paramAdjustableNode != null)
                        Input_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("PM lineare", paramName + InputParamAdjustableNodeName);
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
                    // GetResults is set through its property here, unlike the 3.0 stream reader,
                    // which reads into the getResults field.
                    GetResults = Convert.ToBoolean(paramValue);
                    if (paramAdjustableNode != null)
                        GetResult_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("PM lineare", paramName + InputParamAdjustableNodeName);
                }
                else if (paramName.Equals(IncludedParamsNodeNameInnerText))
                {
                    // The text is parsed as a decimal UInt16, so "65535" is the largest accepted
                    // value and anything larger throws OverflowException.
                    UInt16 val = Convert.ToUInt16(paramValue);
                    SetParamsListFromBitMask(val);
                    if (paramAdjustableNode != null)
                        IncludedParams_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    else
                        LogUtilities.NodeNotFoundMessage("PM lineare", paramName + InputParamAdjustableNodeName);
                }
                else
                    LogUtilities.UnknownNodeFoundMessage("PM lineare", "3.0", paramName);
            }
            // Every path that completes returns true.
            return true;
        }
        #endregion

        #region BlobStatisticsFunctions

        /// <summary>
        /// Builds five statistics lines: the name, the execution time, passes and fails with their
        /// percentages, and the total parts. The counters come from SetFastResultFromStream, either
        /// counted locally or received in 3.0.
        /// </summary>
        public string[] Statistics(System.Globalization.CultureInfo culture)
        {
            ResourceManager ResManager = new ResourceManager("InspmanagerDLL.Labels.DS.SYMENIAInspection.culture", base.GetType().Assembly);
            String[] status = new String[5];

            double timeEx = ExecutionTime;

            double passPerc = 0;
            double failPerc = 0;
            // With no parts counted, both percentages stay 0 instead of dividing by zero.
            if (PartCounter != 0)
            {
                // Example: 8 passes and 2 fails out of 10 parts give 80% and 20%. Convert.ToInt32
                // below rounds half to even, so 62.5% shows as 62.
                passPerc = (Convert.ToDouble(PartPassCounter) / Convert.ToDouble(PartCounter)) * 100;
                failPerc = (Convert.ToDouble(PartFailCounter) / Convert.ToDouble(PartCounter)) * 100;
            }

            status[0] = ToolName;
            // String.Format without a culture uses the current culture, so the decimal separator
            // follows the machine settings rather than the culture argument.
            status[1] = String.Format("{0:0.00}", timeEx) + " ms";
            status[2] = PartPassCounter + " " + ResManager.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(passPerc) + "% )";
            status[3] = PartFailCounter + " " + ResManager.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(failPerc) + "% )";
            status[4] = PartCounter + " " + ResManager.GetString("inspParams_partUnits", culture);

            return status;
        }

        #endregion

        #region CentralHubFunctions

        /// <summary>
        /// Rebuilds both ROIs in the shape a target version expects. Up to 2.0 they become
        /// non-oriented with a zero angle; from 2.1 they become oriented and keep their angles.
        /// Sizes and centre positions are copied across. Returns false if the factory yields null
        /// or the version falls strictly between 2.0 and 2.1.
        /// </summary>
        public bool ConvertVersion(String newVersion)
        {
            // Versions up to 2.0 lose the angle of both ROIs. Converting to 2.0 and back to 2.1
            // leaves the angle at 0.
            if (InspVersion.CompareVersions(newVersion, "2.0") <= 0)
            {
                ROI toolRoi = SYMENIAToolFactory.CreateToolRoi(this.ToolType, false);
                if (toolRoi == null)
                    return false;

                // The angle is cleared and the centre is copied, so a rotated ROI keeps its centre
                // and size but loses its orientation.
                toolRoi.Alpha = 0;
                toolRoi.RifSize = this.ToolRoi.RifSize;
                toolRoi.RifCenterLocation = this.ToolRoi.RifCenterLocation;

                // The new ROI replaces ToolRoi before the external ROI is read, but the external
                // ROI's size and centre are read from ExternalToolRoi, which is still the old one.
                this.ToolRoi = toolRoi;

                ROI extToolRoi = SYMENIAToolFactory.CreateRoi((int)WPFResourceLibrary.Shared.ToolType.ROI_EXT, false);
                if (extToolRoi == null)
                    return false;
                extToolRoi.RifSize = this.ExternalToolRoi.RifSize;
                extToolRoi.RifCenterLocation = this.ExternalToolRoi.RifCenterLocation;
                this.ExternalToolRoi = extToolRoi;

                extToolRoi.InternalROI = toolRoi;
                toolRoi.ExternalROI = extToolRoi;

                return true;
            }
            else if (InspVersion.CompareVersions(newVersion, "2.1") >= 0)
            {
                // From 2.1 the tool ROI is recreated oriented, and the old angle, size and centre
                // are copied over.
                ROI toolRoi = SYMENIAToolFactory.CreateToolRoi(this.ToolType, true);
                if (toolRoi == null)
                    return false;

                toolRoi.Alpha = this.ToolRoi.Alpha;
                toolRoi.RifSize = this.ToolRoi.RifSize;
                toolRoi.RifCenterLocation = this.ToolRoi.RifCenterLocation;

                this.ToolRoi = toolRoi;

                ROI extToolRoi = SYMENIAToolFactory.CreateRoi((int)WPFResourceLibrary.Shared.ToolType.ROI_EXT);
                if (extToolRoi == null)
                    return false;
                extToolRoi.Alpha = this.ExternalToolRoi.Alpha;
                extToolRoi.RifSize = this.ExternalToolRoi.RifSize;
                extToolRoi.RifCenterLocation = this.ExternalToolRoi.RifCenterLocation;
                this.ExternalToolRoi = extToolRoi;

                extToolRoi.InternalROI = toolRoi;
                toolRoi.ExternalROI = extToolRoi;

                return true;
            }
            // This is reached only for versions above 2.0 and below 2.1, such as "2.05". Neither
            // ROI is changed.
            return false;
        }
        #endregion

        #region detailDescriptorFunctions

        /// <summary>
        /// Packs ParamsList into a 16-bit mask. It starts with every bit set, then sets or clears
        /// the bit of each ParamsList entry according to its value. Bits that no entry maps to,
        /// which includes 10 to 15 with the table above, stay set.
        /// </summary>
        protected UInt16 GetBitMaskFromParamsList()
        {
            // Starting from all ones means a bit with no ParamsList entry reads as included after
            // a round trip.
            UInt16 retVal = ConstBitValues.BIT_0 | ConstBitValues.BIT_1 | ConstBitValues.BIT_2 | ConstBitValues.BIT_3 |
                            ConstBitValues.BIT_4 | ConstBitValues.BIT_5 | ConstBitValues.BIT_6 | ConstBitValues.BIT_7 |
                            ConstBitValues.BIT_8 | ConstBitValues.BIT_9 | ConstBitValues.BIT_10 | ConstBitValues.BIT_11 |
                            ConstBitValues.BIT_12 | ConstBitValues.BIT_13 | ConstBitValues.BIT_14 | ConstBitValues.BIT_15;

            // Every ParamsList key must be in BitParamsTable, or the indexer throws
            // KeyNotFoundException.
            foreach(KeyValuePair<string, bool> param in ParamsList)
            {
                if( param.Value )
                    ByteStreamUtilities.MaskSet(ref retVal, BitParamsTable[param.Key]);
                else
                    ByteStreamUtilities.MaskUnSet(ref retVal, BitParamsTable[param.Key]);
            }
            
            // Example: if every entry is true the mask has all sixteen bits set. If only resScore
            // is false, every bit except resScore's is set.
            return retVal;
        }

        /// <summary>
        /// The inverse of GetBitMaskFromParamsList: each key in BitParamsTable gets true or false
        /// from its bit. Keys are written through the indexer, so a key missing from ParamsList is
        /// added rather than rejected.
        /// </summary>
        protected void SetParamsListFromBitMask(UInt16 mask)
        {
            foreach (string key in BitParamsTable.Keys)
            {
                // Bits that no key maps to are ignored, so unpacking a mask with all bits set
                // turns every known parameter on.
                ParamsList[key] = ByteStreamUtilities.MaskTest(mask, BitParamsTable[key]);
            }
        }

        /* lasciato per evitare l'ereditarietà, serviva nelle prime versioni per supportare N strutture inSite diverse*/

        protected Dictionary<string, UInt16> BitParamsTable;

        /// <summary>
        /// The explicit interface implementation returns the base class's ParamsList, the same
        /// dictionary that the mask methods read and write.
        /// </summary>
        Dictionary<string, bool> SYMENIAInspectionElement.ParamsList
        {
            get
            {
                return base.ParamsList;
            }
        }

        #endregion

    }
}
