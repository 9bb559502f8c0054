/*
 * Holds the settings and the last results of a barcode inspection and turns parameter edits into
 * tool events. The constructors choose from the check type which result fields are reported and,
 * in one case, which tool type is set; AdjustableFlags names the settings a user may tune for that
 * check type. Decoding results such as corners, strings, types, qualities and the count found are
 * plain properties written from outside, and BCRoi reads CORNERS four points per code, up to
 * BC_FOUND codes. The two code-type properties mirror each other through UpdateCodeType_15 and
 * UpdateCodeType_14, with the numeric value shifted by one.
 */
using System;
using System.Drawing;
using System.Linq;
using WPFResourceLibrary.Shared;

namespace VisionToolLibrary5
{
    public class BarcodeTool : Tool
    {
        /// <summary>
        /// The check types (BarcodeCheckType) under the names of the inspection elements.
        /// </summary>
        public const int CODE_COUNTING = BarcodeCheckType.TYPE_CEHCK;
        /// <summary>
        /// These constants have the same values as the BarcodeCheckType types. For example,
        /// STRING_MATCHING selects the TYPE_COMPARE branch of AdjustableFlags, and LINE_INSPECTION
        /// selects the quality-only branch of the checkType constructor.
        /// </summary>
        public const int STRING_MATCHING = BarcodeCheckType.TYPE_COMPARE;
        public const int LINE_INSPECTION = BarcodeCheckType.TYPE_QUALITY_ONLY;

        /// <summary>
        /// Both code-type fields start at TC_ANY. The EXPECTED_TYPE_CODE and EXPECTED_TYPE_CODE_15
        /// setters keep them in step.
        /// </summary>
        private BC_CODE_TYPES typeCode = BC_CODE_TYPES.TC_ANY;
        private BC_CODE_TYPES_15 typeCode_15 = BC_CODE_TYPES_15.TC_ANY;
        private bool checkSumC39 = true;
        private bool checkSumI25 = true;
        protected bool qualityParam = true;
        private int expectedMax = 100;
        private int maxCharExpected = 200;

        /// <summary>
        /// Each of these flag names matches a string that AdjustableFlags can return.
        /// Roi_Adjustable is the only returned name not declared in this class.
        /// </summary>
        protected bool CheckType_Adjustable;
        protected bool ExpectedString_Adjustable;
        protected bool CodeType_Adjustable;
        protected bool CheckSumC39_Adjustable;
        protected bool CheckSumI25_Adjustable;
        protected bool Quality_Adjustable;
        protected bool ExpectedMin_Adjustable;
        protected bool ExpectedMax_Adjustable;
        protected bool Auto_Adjustable;
        protected bool MinCharExpected_Adjustable;
        protected bool MaxCharExpected_Adjustable;
        protected bool ShortInterleaved_Adjustable;


        /// <summary>
        /// Reports every result field, including both objNumber and the resX/resY/resAlpha position
        /// fields, and leaves toolType as the base constructor set it.
        /// </summary>
        public BarcodeTool() : base()
        {
            base.multipleViewFlag = true;
             // Starts with one empty expected string instead of a null array, so EXPECTED_STRINGS
             // has an element 0 from the start.
             expectedStrings = new string[] { ""};
            _toolName = "BarcodeTool";
            // Clearing first means only the keys added below are present, whatever the base
            // constructor put in the list.
            resultStringParameterList.Clear();
            resultStringParameterList.Add("toolName", true);
            resultStringParameterList.Add("logicResult", true);
            resultStringParameterList.Add("ROI_X", true);
            resultStringParameterList.Add("ROI_Y", true);
            resultStringParameterList.Add("ROI_alpha", true);
            resultStringParameterList.Add("codeType", true);
            resultStringParameterList.Add("objNumber", true);
            resultStringParameterList.Add("resString", true);
            resultStringParameterList.Add("qualityVal", true);
            resultStringParameterList.Add("qualityDetails", true);
            resultStringParameterList.Add("foundCharCount", true);
            resultStringParameterList.Add("resX", true);
            resultStringParameterList.Add("resY", true);
            resultStringParameterList.Add("resAlpha", true);

        }

        /// <summary>
        /// Sets the check type first, because the switch below reads it through CHECK_TYPE to
        /// choose the tool type and the result fields.
        /// </summary>
        public BarcodeTool(int checkType) : base()
        {
            base.multipleViewFlag = true;
            expectedStrings = new string[] { "" };
            
            _toolName = "BarcodeTool";
            CHECK_TYPE = checkType;


            switch (CHECK_TYPE)
            {
                // Quality-only tools report the position fields resX, resY and resAlpha, but not
                // objNumber.
                case BarcodeCheckType.TYPE_QUALITY_ONLY:
                    toolType = WPFResourceLibrary.Shared.ToolType.BarcodeQuality;
                    resultStringParameterList.Clear();
                    resultStringParameterList.Add("toolName", true);
                    resultStringParameterList.Add("logicResult", true);
                    resultStringParameterList.Add("ROI_X", true);
                    resultStringParameterList.Add("ROI_Y", true);
                    resultStringParameterList.Add("ROI_alpha", true);
                    resultStringParameterList.Add("codeType", true);
                    resultStringParameterList.Add("resString", true);
                    resultStringParameterList.Add("qualityVal", true);
                    resultStringParameterList.Add("qualityDetails", true);
                    resultStringParameterList.Add("foundCharCount", true);
                    resultStringParameterList.Add("resX", true);
                    resultStringParameterList.Add("resY", true);
                    resultStringParameterList.Add("resAlpha", true);
                    break;
                // Every other check type becomes a plain barcode tool that reports objNumber but
                // no resX/resY/resAlpha.
                default:
                    toolType = WPFResourceLibrary.Shared.ToolType.Barcode;
                    resultStringParameterList.Clear();
                    resultStringParameterList.Add("toolName", true);
                    resultStringParameterList.Add("logicResult", true);
                    resultStringParameterList.Add("ROI_X", true);
                    resultStringParameterList.Add("ROI_Y", true);
                    resultStringParameterList.Add("ROI_alpha", true);
                    resultStringParameterList.Add("objNumber", true);
                    resultStringParameterList.Add("codeType", true);
                    resultStringParameterList.Add("resString", true);
                    resultStringParameterList.Add("qualityVal", true);
                    resultStringParameterList.Add("qualityDetails", true);
                    resultStringParameterList.Add("foundCharCount", true);
                    break;
            }

        }


        /// <summary>
        /// Builds the tool around an existing ROI and parameter views passed to the base
        /// constructor. It always uses the Barcode tool type and the same result fields as the
        /// default branch of the checkType constructor.
        /// </summary>
        public BarcodeTool(ROI roi, ParamView[] barcodeParams)
            : base(roi, barcodeParams)
        {
            toolType = WPFResourceLibrary.Shared.ToolType.Barcode;
            base.multipleViewFlag = true;
            expectedStrings = new string[] { "" };
            _toolName = "BarcodeTool";
            resultStringParameterList.Clear();
            resultStringParameterList.Add("toolName", true);
            resultStringParameterList.Add("logicResult", true);
            resultStringParameterList.Add("ROI_X", true);
            resultStringParameterList.Add("ROI_Y", true);
            resultStringParameterList.Add("ROI_alpha", true);
            resultStringParameterList.Add("objNumber", true);
            resultStringParameterList.Add("codeType", true);
            resultStringParameterList.Add("resString", true);
            resultStringParameterList.Add("qualityVal", true);
            resultStringParameterList.Add("qualityDetails", true);
            resultStringParameterList.Add("foundCharCount", true);
        }






        /// <summary>
        /// Names of the settings a user may tune, chosen by check type. Only TYPE_COMPARE adds
        /// ExpectedMin_Adjustable; TYPE_CEHCK, TYPE_READ and every other value get the same four
        /// names.
        /// </summary>
        public override string[] AdjustableFlags
        {
            get
            {
                switch (CHECK_TYPE)
                {

                    case BarcodeCheckType.TYPE_CEHCK:
                    case BarcodeCheckType.TYPE_READ:
                        return new string[] { "Roi_Adjustable", "Quality_Adjustable", "CodeType_Adjustable", "MinCharExpected_Adjustable" };

                    case BarcodeCheckType.TYPE_COMPARE:
                        return new string[] { "Roi_Adjustable", "Quality_Adjustable", "ExpectedMin_Adjustable", "CodeType_Adjustable", "MinCharExpected_Adjustable" };

                    default:
                        return new string[] { "Roi_Adjustable", "Quality_Adjustable", "CodeType_Adjustable", "MinCharExpected_Adjustable" };
                }
            }
        }


        /// <summary>
        /// Returns an empty string, so converting the tool to text yields nothing to show.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        #region Variables Set/Get
        /// <summary>
        /// Corner points of all found codes, four per code in order, so code i uses indices 4i to
        /// 4i+3. BCRoi joins each group into one polygon.
        /// </summary>
        private Point[] corners;
        private string[] decodedStringArray;
        private int[] decodedTypeArray;
        private string[] expectedStrings;
        /// <summary>
        /// Number of codes found. It sets how many groups of four CORNERS entries the overlay
        /// reads.
        /// </summary>
        private int bcFound;
        private int CheckType;
        private int[] decodingResultArray;
        private int expectedQuality;
        private int calculatedQuality;
        private int expectedMin;
        private bool auto;
        private bool differentTypeFound;
        private int minCharExpected;
        private int charCountFound;
        private bool charCountEnabled;
        private bool shortInterleaved;
        private BarcodeTool.QualityParam[] qualityArray;

        /// <summary>
        /// One set of quality grades per code, stored in QUALITY_PARAMS_CALC. Grades are doubles
        /// and the four clear-zone grades are integers.
        /// </summary>
        public struct QualityParam
        {
            public double decode_grad;
            public double symbol_contrast_grad;
            public double min_reflectance_grad;
            public double global_threshold_grad;
            public double min_edge_contrast_grad;
            public double modulation_grad;
            public double defects_grad;
            public double decodability_grad;
            public double overall_grade_grad;
            public int gradeClearZoneLeft;
            public int gradeClearZoneRight;
            public int gradeClearZoneTop;
            public int gradeClearZoneBottom;
        }

        public Point[] CORNERS
         {
             get { return corners; }
             set { corners = value; }
         }


        public string[] DECODED_STRING
        {
            get { return decodedStringArray; }
            set { decodedStringArray = value; }
        }


        public BarcodeTool.QualityParam[] QUALITY_PARAMS_CALC
        {
            get { return qualityArray; }
            set { qualityArray = value; }
        }


        public int[] DECODED_TYPES
        {
            get { return decodedTypeArray; }
            set { decodedTypeArray = value; }
        }

        public int[] DECODED_RESULTS
        {
            get { return decodingResultArray; }
            set { decodingResultArray = value; }
        }


        public int BC_FOUND
        {
            get { return bcFound; }
            set { bcFound = value; }
        }


        public string[] EXPECTED_STRINGS
        {
            get { return expectedStrings; }
            set { expectedStrings = value; }
        }

        public int EXPECTED_MIN
        {
            get { return expectedMin; }
            set { expectedMin=value; }
        }


        public int EXPECTED_MAX
        {
            get { return expectedMax; }
            set { expectedMax = value; }
        }

        public int CHECK_TYPE
        {
            get { return CheckType; }
            set { CheckType = value; }
        }

        /// <summary>
        /// Stores the code type, refreshes every non-null parameter view with UpdateValue(3), then
        /// mirrors the value into typeCode_15. The mirror writes the field, not the
        /// EXPECTED_TYPE_CODE_15 property, so the two setters never call each other in a loop.
        /// Because the views are refreshed before the mirror is written, EXPECTED_TYPE_CODE_15
        /// still holds its previous value while UpdateValue runs.
        /// </summary>
        public BC_CODE_TYPES EXPECTED_TYPE_CODE
        {
            get { return typeCode; }
            set { typeCode = value;
                foreach (ParamView view in _toolParams)
                { if (view != null) view.UpdateValue(3); }
                UpdateCodeType_15(value);
            }
        }

        /// <summary>
        /// Works like EXPECTED_TYPE_CODE in the other direction: it stores the value, refreshes the
        /// views, then writes the typeCode field through UpdateCodeType_14.
        /// </summary>
        public BC_CODE_TYPES_15 EXPECTED_TYPE_CODE_15
        {
            get { return typeCode_15; }
            set
            {
                typeCode_15 = value;
                foreach (ParamView view in _toolParams)
                { if (view != null) view.UpdateValue(3); }
                UpdateCodeType_14(value);
            }
        }

        public bool CHECK_SUM_C39
        {
            get { return checkSumC39; }
            set { checkSumC39 = value; }
        }

        public bool CHECK_SUM_I25
        {
            get { return checkSumI25; }
            set { checkSumI25 = value; }
        }

        public bool AUTO
        {
            get { return auto; }
            set { auto = value; }
        }

        public bool DIFFERENT_TYPE_FOUND
        {
            get { return differentTypeFound; }
            set { differentTypeFound = value; }
        }

        public int EXPECTED_QUALITY
        {
            get { return expectedQuality; }
            set { expectedQuality = value; }
        }

        public int QUALITY_VALUE
        {
            get { return calculatedQuality; }
            set { calculatedQuality = value; }
        }

        public int MIN_CHAR_EXPECTED
        {
            get { return minCharExpected; }
            set { minCharExpected = value; }
        }


        public int MAX_CHAR_EXPECTED
        {
            get { return maxCharExpected; }
            set { maxCharExpected = value; }
        }


        public int CHAR_COUNT_FOUND
        {
            get { return charCountFound; }
            set { charCountFound = value; }
        }

        public bool CHAR_COUNT_ENABLED
        {
            get { return charCountEnabled; }
            set { charCountEnabled = value; }
        }

        public bool SHORT_INTERLEAVED
        {
            get { return shortInterleaved; }
            set { shortInterleaved = value; }
        }
        #endregion

        /// <summary>
        /// Routes an edit from a parameter view to the tool. ROI and name edits are applied here
        /// before the event fires. The barcode-setting cases never read pe.value and only raise an
        /// event, so the new value must already be in the tool's properties. Event types not listed
        /// here are ignored.
        /// </summary>
        public override void ParamChanged(Object sender, ParamEventArgs pe)
        {
            switch ((ParamEventType)pe.type)
            {
                // The four ROI cases differ only in which of xRoi, yRoi, wRoi and hRoi they write.
                case ParamEventType.RoiPositionX:   //set Roi X position
                    // pe.value is turned into text and parsed, so both a boxed int and a numeric
                    // string work. Any other text throws FormatException, and no event is raised.
                    xRoi = int.Parse(pe.value.ToString());
                    _toolRoi.UpdateValue((int)ParamEventType.RoiDimension);//Update view
                    ToolEventArgs e0 = new ToolEventArgs(ToolEventTypes.RoiChanged, null);
                    ActivateToolEvent(e0);          //Trigger RoiChanged Event on Tool
                    break;
                case ParamEventType.RoiPositionY:   //set Roi Y position
                    yRoi = int.Parse(pe.value.ToString());
                    _toolRoi.UpdateValue((int)ParamEventType.RoiDimension);//Update view
                    ToolEventArgs e1 = new ToolEventArgs(ToolEventTypes.RoiChanged, null);      
                    ActivateToolEvent(e1);          //Trigger RoiChanged Event on Tool
                    break;
                case ParamEventType.RoiWidth:       //set Roi Width
                    wRoi = int.Parse(pe.value.ToString());
                    _toolRoi.UpdateValue((int)ParamEventType.RoiDimension);//Update view
                    ToolEventArgs e2 = new ToolEventArgs(ToolEventTypes.RoiChanged, null);
                    ActivateToolEvent(e2);          //Trigger RoiChanged Event on Tool
                    break;
                case ParamEventType.RoiHeight:      //set Roi Height
                    hRoi = int.Parse(pe.value.ToString());
                    _toolRoi.UpdateValue((int)ParamEventType.RoiDimension);//Update view
                    ToolEventArgs e3 = new ToolEventArgs(ToolEventTypes.RoiChanged, null);
                    ActivateToolEvent(e3);          //Trigger RoiChanged Event on Tool
                    break;
                case ParamEventType.ToolName:       //set Tool Name
                    // Keeps the old name so the NameChanged event can carry it while ToolName
                    // already holds the new one.
                    string prec0 = ToolName;
                    ToolName = (string)pe.value;       //set Name
                    ToolEventArgs e4 = new ToolEventArgs(ToolEventTypes.NameChanged, prec0);     
                    ActivateToolEvent(e4);          //Trigger NameChanged Event on Tool
                    break;
                case ParamEventType.BarcodeType:
                    ToolEventArgs e5 = new ToolEventArgs(ToolEventTypes.ModelChanged, null);     
                    ActivateToolEvent(e5);          //Trigger ModelChanged Event on Tool (to recalculate)
                    break;
                case ParamEventType.BarcodeChechSumC39:
                    ToolEventArgs ea = new ToolEventArgs(ToolEventTypes.ModelChanged, null);     
                    ActivateToolEvent(ea);          //Trigger ModelChanged Event on Tool (to recalculate)
                    break;
                case ParamEventType.BarcodeCheckSumI25:
                    ToolEventArgs eb = new ToolEventArgs(ToolEventTypes.ModelChanged, null);     
                    ActivateToolEvent(eb);          //Trigger ModelChanged Event on Tool (to recalculate)
                    break;
                case ParamEventType.BarcodeExpectedValueString:
                    ToolEventArgs ec = new ToolEventArgs(ToolEventTypes.ModelChanged, null);     
                    ActivateToolEvent(ec);          //Trigger ModelChanged Event on Tool (to recalculate)
                    break;
                case ParamEventType.QualityValue:
                    ToolEventArgs ed = new ToolEventArgs(ToolEventTypes.ModelChanged, null);     
                    ActivateToolEvent(ed);          //Trigger ModelChanged Event on Tool (to recalculate)
                    break;
                case ParamEventType.BarcodeCharCountMin:
                    ToolEventArgs ee = new ToolEventArgs(ToolEventTypes.ModelChanged, null);     
                    ActivateToolEvent(ee);          //Trigger ModelChanged Event on Tool (to recalculate)
                    break;
                case ParamEventType.BarcodeCharCountMax:
                    ToolEventArgs ef = new ToolEventArgs(ToolEventTypes.ModelChanged, null);     
                    ActivateToolEvent(ef);          //Trigger ModelChanged Event on Tool (to recalculate)
                    break;
                // Unlike the other barcode settings, the short-interleaved edit raises
                // ParameterChanged instead of ModelChanged.
                case ParamEventType.BarcodeInterleaved:
                    ToolEventArgs ef1 = new ToolEventArgs(ToolEventTypes.ParameterChanged, null);     
                    ActivateToolEvent(ef1);          //Trigger ParameterChanged Event on Tool
                    break;
                case ParamEventType.InputChanged:       //input added 
                    // Inputs are identified by the string form of pe.value. RemoveInput below uses
                    // the same conversion, so adding and removing match on the same text.
                    string input = Convert.ToString(pe.value);
                    AddInput(input);
                    ToolEventArgs e50 = new ToolEventArgs(ToolEventTypes.InputChanged, null);
                    ActivateToolEvent(e50);    //Trigger InputChanged Event on Tool
                    break;
                case ParamEventType.RemoveInput:        //Remove input
                    string inputDel = Convert.ToString(pe.value);
                    RemoveInput(inputDel);
                    ToolEventArgs e51 = new ToolEventArgs(ToolEventTypes.InputChanged, null);
                    ActivateToolEvent(e51);    //Trigger InputChanged Event on Tool
                    break;
            }
        }

        /// <summary>
        /// Method to set BC_CODE_TYPES_15 from BC_CODE_TYPES
        /// </summary>
        protected void UpdateCodeType_15(BC_CODE_TYPES tc)
        {
            // TC_ANY is mapped by name, because the one-step numeric shift below does not apply to
            // it.
            if (tc == BC_CODE_TYPES.TC_ANY)
            {
                typeCode_15 = BC_CODE_TYPES_15.TC_ANY;
            }
            else
            {
                // Every other type moves down by one in number: a BC_CODE_TYPES value of 5 becomes
                // the BC_CODE_TYPES_15 value 4.
                typeCode_15 = (BC_CODE_TYPES_15)(Convert.ToInt32(tc) - 1);
            }
        }

        /// <summary>
        /// Method to set BC_CODE_TYPES from BC_CODE_TYPES_15
        /// </summary>
        protected void UpdateCodeType_14(BC_CODE_TYPES_15 tc15)
        {
            // TC_ANY is mapped by name here as well, apart from the numeric shift.
            if (tc15 == BC_CODE_TYPES_15.TC_ANY)
            {
                typeCode = BC_CODE_TYPES.TC_ANY;
            }
            else
            {
                // Every other type moves up by one in number, the opposite of UpdateCodeType_15: a
                // BC_CODE_TYPES_15 value of 4 becomes the BC_CODE_TYPES value 5.
                typeCode = (BC_CODE_TYPES)(Convert.ToInt32(tc15) + 1);
            }
        }

    }
}
