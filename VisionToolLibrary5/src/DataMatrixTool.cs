/*
 * Holds the settings and results of a code reading tool that works as either a data matrix reader
 * or a QR code reader, each with a plain and a "T" tool type. The int constructor's reader type
 * picks the tool type, the name and the result fields put into resultStringParameterList. Later,
 * CODE_READER_TYPE together with CHECK_TYPE decides which parameter names AdjustableFlags offers.
 * Result properties such as CORNERS, DM_FOUND and QUALITY_PARAMS are filled only through their
 * public setters, and DMRoi reads CORNERS and DM_FOUND to draw them. ParamChanged turns edits from
 * parameter views into ROI field updates and tool events.
 */
using System;
using System.Drawing;
using WPFResourceLibrary.Shared;

namespace VisionToolLibrary5
{
    public class DataMatrixTool : Tool
    {
        // parameters
        Point[] corners;
        /// <summary>
        /// Stays null until DECODED_STRING is assigned; nothing in this class clears it between
        /// runs.
        /// </summary>
        string[] decodedStringArray = null;
        #region Params
        /// <summary>
        /// Every constructor sets this to an array holding one empty string, so it is not null
        /// after construction unless EXPECTED_STRINGS is set to null.
        /// </summary>
        string[] expectedStrings;
        /// <summary>
        /// AdjustableFlags handles 2 on its own, gives 0, 1 and 3 the same list, and treats any
        /// other value like 0. The T variants start at 3.
        /// </summary>
        int CheckType;
        int speedMode;
        int labelMode;

        int expectedMin;
        int expectedQuality;
        int calculatedQuality;
        bool auto;
        /// <summary>
        /// In the int constructor, 0 and 1 select data matrix and 2 and 3 select QR code;
        /// AdjustableFlags only checks whether the value is 0 or 1.
        /// </summary>
        int codeReaderType;
        int qrMode;
        int availableParam;

        #region Charecter Counting
        int minCharCount;
        int charCountFound;
        bool charCountEnabled;
        #endregion Charecter Counting

        /// <summary>
        /// Grades for one code as doubles, one field per quality aspect plus an overall grade;
        /// QUALITY_PARAMS holds an array of these.
        /// </summary>
        public struct QualityParam
        {
            public double symbol_contrast_grade;
            public double axial_nonuniformity_grade;
            public double grid_nonuniformity_grade;
            public double fixed_pattern_damage_grade;
            public double QZ_damage_grade;
            public double unused_error_correction_grade;
            public double modulation_grade;
            public double decode_grade;
            public double overall_grade;
        }
        QualityParam[] qualityArray;
        /// <summary>
        /// Number of codes found. DMRoi loops this many times over CORNERS, so it must not exceed
        /// CORNERS.Length / 4.
        /// </summary>
        int dmFound;

        /// <summary>
        /// AdjustableFlags returns these flag names as strings and does not read the bool values.
        /// </summary>
        protected bool CheckType_Adjustable;
        protected bool ExpectedString_Adjustable;
        protected bool ExpectedMin_Adjustable;
        protected bool ExpectedMax_Adjustable;
        protected bool CellColor_Adjustable;
        protected bool MirrorMode_Adjustable;
        protected bool SpeedMode_Adjustable;
        protected bool LabelMode_Adjustable;
        protected bool Quality_Adjustable;
        protected bool Auto_Adjustable;
        protected bool CodeReaderType_Adjustable;
        protected bool QRMode_Adjustable;
        protected bool AvailableParam_Adjustable;
        protected bool MinCharCount_Adjustable;
        protected bool MaxCharCount_Adjustable;

        /// <summary>
        /// Start values for the cell colour, mirror mode and expected maximum settings; the other
        /// int settings start at 0.
        /// </summary>
        int cellColor = 3;
        int mirrorMode = 1;
        int expectedMax = 100;

        /// <summary>
        /// Default upper limit of the character count setting.
        /// </summary>
        int maxCharCount = 3116;

        #endregion Params

        #region Contructor
        /// <summary>
        /// Leaves CODE_READER_TYPE at 0, so AdjustableFlags uses the data matrix lists; eight
        /// result fields are reported.
        /// </summary>
        public DataMatrixTool()
        {
            toolType = ToolType.DATAMATRIX;
            multipleViewFlag = true;
            expectedStrings = new string[] { "" };
            _toolName = "DataMatrixTool";
            // Clearing first makes the list hold only this tool's result fields, whatever it held
            // before.
            resultStringParameterList.Clear();
            resultStringParameterList.Add("toolName", true);
            resultStringParameterList.Add("logicResult", true);
            resultStringParameterList.Add("ROI_X", true);
            resultStringParameterList.Add("ROI_Y", true);
            resultStringParameterList.Add("ROI_alpha", true);
            resultStringParameterList.Add("objNumber", true);
            resultStringParameterList.Add("resString", true);
            resultStringParameterList.Add("qualityVal", true);
        }

        /// <summary>
        /// Picks one of four setups from type: 0 is data matrix, 1 is data matrix T, 2 is QR code
        /// and 3 is QR code T. It runs the parameterless base constructor, unlike the ROI overload.
        /// </summary>
        public DataMatrixTool(int type)
        {
            multipleViewFlag = true;
            expectedStrings = new string[] { "" };
            // Stored before the switch so the property and the chosen case agree.
            CODE_READER_TYPE = type;

            switch (CODE_READER_TYPE)
            {
                case 0:
                    toolType = ToolType.DATAMATRIX;
                    _toolName = "DataMatrixTool";
                    resultStringParameterList.Clear();
                    resultStringParameterList.Add("toolName", true);
                    resultStringParameterList.Add("logicResult", true);
                    resultStringParameterList.Add("ROI_X", true);
                    resultStringParameterList.Add("ROI_Y", true);
                    resultStringParameterList.Add("ROI_alpha", true);
                    resultStringParameterList.Add("objNumber", true);
                    resultStringParameterList.Add("resString", true);
                    resultStringParameterList.Add("qualityVal", true);
                    resultStringParameterList.Add("qualityDetails", true);
                    resultStringParameterList.Add("foundCharCount", true);
                    break;

                // The T variants start with CHECK_TYPE 3. Their result fields drop objNumber and
                // add resX, resY and resAlpha at the end.
                case 1:
                    toolType = ToolType.DATAMATRIXT;
                    _toolName = "DataMatrixTool";
                    CHECK_TYPE = 3;
                    resultStringParameterList.Clear();
                    resultStringParameterList.Add("toolName", true);
                    resultStringParameterList.Add("logicResult", true);
                    resultStringParameterList.Add("ROI_X", true);
                    resultStringParameterList.Add("ROI_Y", true);
                    resultStringParameterList.Add("ROI_alpha", true);
                    resultStringParameterList.Add("resString", true);
                    resultStringParameterList.Add("qualityVal", true);
                    resultStringParameterList.Add("qualityDetails", true);
                    resultStringParameterList.Add("foundCharCount", true);
                    resultStringParameterList.Add("resX", true);
                    resultStringParameterList.Add("resY", true);
                    resultStringParameterList.Add("resAlpha", true);
                    break;

                // The QR variants add QRMode to the result fields, before resString.
                case 2:
                    toolType = ToolType.QRCODE;
                    _toolName = "QRCodeTool";
                    resultStringParameterList.Clear();
                    resultStringParameterList.Add("toolName", true);
                    resultStringParameterList.Add("logicResult", true);
                    resultStringParameterList.Add("ROI_X", true);
                    resultStringParameterList.Add("ROI_Y", true);
                    resultStringParameterList.Add("ROI_alpha", true);
                    resultStringParameterList.Add("objNumber", true);
                    resultStringParameterList.Add("QRMode", true);
                    resultStringParameterList.Add("resString", true);
                    resultStringParameterList.Add("qualityVal", true);
                    resultStringParameterList.Add("qualityDetails", true);
                    resultStringParameterList.Add("foundCharCount", true);
                    break;

                case 3:
                    toolType = ToolType.QRCODET;
                    _toolName = "QRCodeTool";
                    CHECK_TYPE = 3;
                    resultStringParameterList.Clear();
                    resultStringParameterList.Add("toolName", true);
                    resultStringParameterList.Add("logicResult", true);
                    resultStringParameterList.Add("ROI_X", true);
                    resultStringParameterList.Add("ROI_Y", true);
                    resultStringParameterList.Add("ROI_alpha", true);
                    resultStringParameterList.Add("QRMode", true);
                    resultStringParameterList.Add("resString", true);
                    resultStringParameterList.Add("qualityVal", true);
                    resultStringParameterList.Add("qualityDetails", true);
                    resultStringParameterList.Add("foundCharCount", true);
                    resultStringParameterList.Add("resX", true);
                    resultStringParameterList.Add("resY", true);
                    resultStringParameterList.Add("resAlpha", true);
                    break;

                // An unknown type such as 5 gets the data matrix name, tool type and eight result
                // fields. CODE_READER_TYPE keeps the value 5, however, and AdjustableFlags answers
                // it with the QR lists.
                default:
                    toolType = ToolType.DATAMATRIX;
                    _toolName = "DataMatrixTool";
                    resultStringParameterList.Clear();
                    resultStringParameterList.Add("toolName", true);
                    resultStringParameterList.Add("logicResult", true);
                    resultStringParameterList.Add("ROI_X", true);
                    resultStringParameterList.Add("ROI_Y", true);
                    resultStringParameterList.Add("ROI_alpha", true);
                    resultStringParameterList.Add("objNumber", true);
                    resultStringParameterList.Add("resString", true);
                    resultStringParameterList.Add("qualityVal", true);
                    break;
            }
        }

        /// <summary>
        /// Same setup as the parameterless constructor, with the ROI and the parameter views handed
        /// to the base class.
        /// </summary>
        public DataMatrixTool(ROI roi, ParamView[] dmParams)
            : base(roi, dmParams)
        {
            toolType = ToolType.DATAMATRIX;
            multipleViewFlag = true;
            expectedStrings = new string[] { "" };
            _toolName = "DataMatrixTool";
            resultStringParameterList.Clear();
            resultStringParameterList.Add("toolName", true);
            resultStringParameterList.Add("logicResult", true);
            resultStringParameterList.Add("ROI_X", true);
            resultStringParameterList.Add("ROI_Y", true);
            resultStringParameterList.Add("ROI_alpha", true);
            resultStringParameterList.Add("objNumber", true);
            resultStringParameterList.Add("resString", true);
            resultStringParameterList.Add("qualityVal", true);
        }
        #endregion Constructor

        #region AdjustFlags
        /// <summary>
        /// Builds a new array on every read. Reader types 0 and 1 get lists with SpeedMode and
        /// LabelMode, and any other reader type gets QRMode in their place. CHECK_TYPE 2 adds
        /// ExpectedMin_Adjustable right after Roi_Adjustable, so reader type 2 with check type 2
        /// yields seven names.
        /// </summary>
        public override string[] AdjustableFlags
        {
            get
            {
                if (CODE_READER_TYPE == 0 || CODE_READER_TYPE == 1)
                {
                    switch (CHECK_TYPE)
                    {
                        case 0:
                            return new string[]{
                                                "Roi_Adjustable",
                                                "CellColor_Adjustable",
                                                "MirrorMode_Adjustable",
                                                "SpeedMode_Adjustable",
                                                "LabelMode_Adjustable",
                                                "Quality_Adjustable",
                                                "MinCharCount_Adjustable"
                                                };


                        // Cases 1 and 3 fall through to a list identical to case 0's.
                        case 1:

                        case 3:

                            return new string[]{
                                                "Roi_Adjustable",
                                                "CellColor_Adjustable",
                                                "MirrorMode_Adjustable",
                                                "SpeedMode_Adjustable",
                                                "LabelMode_Adjustable",
                                                "Quality_Adjustable",
                                                "MinCharCount_Adjustable"
                                                };

                        case 2:
                            return new string[]{
                                                "Roi_Adjustable",
                                                "ExpectedMin_Adjustable",
                                                "CellColor_Adjustable",
                                                "MirrorMode_Adjustable",
                                                "SpeedMode_Adjustable",
                                                "LabelMode_Adjustable",
                                                "Quality_Adjustable",
                                                "MinCharCount_Adjustable"
                                                };

                        default:
                            return new string[]{
                                                "Roi_Adjustable",
                                                "CellColor_Adjustable",
                                                "MirrorMode_Adjustable",
                                                "SpeedMode_Adjustable",
                                                "LabelMode_Adjustable",
                                                "Quality_Adjustable",
                                                "MinCharCount_Adjustable"
                                                };
                    }
                }
                else
                {
                    // The QR lists leave out SpeedMode_Adjustable and LabelMode_Adjustable and put
                    // QRMode_Adjustable second.
                    switch (CHECK_TYPE)
                    {
                        case 0:

                        case 1:

                        case 3:
                            return new string[]{
                                                "Roi_Adjustable",
                                                "QRMode_Adjustable",
                                                "CellColor_Adjustable",
                                                "MirrorMode_Adjustable",
                                                "Quality_Adjustable",
                                                "MinCharCount_Adjustable"
                                                };

                        case 2:
                            return new string[]{
                                                "Roi_Adjustable",
                                                "ExpectedMin_Adjustable",
                                                "QRMode_Adjustable",
                                                "CellColor_Adjustable",
                                                "MirrorMode_Adjustable",
                                                "Quality_Adjustable",
                                                "MinCharCount_Adjustable"
                                                };

                        default:
                            return new string[]{
                                                "Roi_Adjustable",
                                                "QRMode_Adjustable",
                                                "CellColor_Adjustable",
                                                "MirrorMode_Adjustable",
                                                "Quality_Adjustable",
                                                "MinCharCount_Adjustable"
                                                };
                    }
                }
            }
        }
        #endregion AdjustFlags

        #region Access Functions

        /// <summary>
        /// No length check is made; readers of the corners rely on it holding four points for each
        /// code counted in DM_FOUND.
        /// </summary>
        public Point[] CORNERS
        {
            set { corners = value; }
            get { return corners; }
        }

        public string[] DECODED_STRING
        {
            set { decodedStringArray = value; }
            get { return decodedStringArray; }
        }

        public QualityParam[] QUALITY_PARAMS
        {
            set { qualityArray = value; }
            get { return qualityArray; }
        }

        /// <summary>
        /// Plain storage; it is not kept in step with the length of CORNERS.
        /// </summary>
        public int DM_FOUND
        {
            set { dmFound = value; }
            get { return dmFound; }
        }

        #region Param Access
        public int CELL_COLOR
        {
            set { cellColor = value; }
            get { return cellColor; }
        }

        public int MIRROR_MODE
        {
            set { mirrorMode = value; }
            get { return mirrorMode; }
        }

        public int SPEED_MODE
        {
            set { speedMode = value; }
            get { return speedMode; }
        }

        public int LABEL_MODE
        {
            set { labelMode = value; }
            get { return labelMode; }
        }

        public string[] EXPECTED_STRINGS
        {
            set { expectedStrings = value; }
            get { return expectedStrings; }
        }

        public int EXPECTED_MIN
        {
            set { expectedMin = value; }
            get { return expectedMin; }
        }

        public int EXPECTED_MAX
        {
            set { expectedMax = value; }
            get { return expectedMax; }
        }

        /// <summary>
        /// Setting this after construction changes only what AdjustableFlags returns.
        /// </summary>
        public int CHECK_TYPE
        {
            set { CheckType = value; }
            get { return CheckType; }
        }

        public bool AUTO
        {
            set { auto = value; }
            get { return auto; }
        }

        public int AVAILABLE_PARAM
        {
            set { availableParam = value; }
            get { return availableParam; }
        }

        public int MIN_CHAR_COUNT
        {
            set { minCharCount = value; }
            get { return minCharCount; }
        }

        public int MAX_CHAR_COUNT
        {
            set { maxCharCount = value; }
            get { return maxCharCount; }
        }

        public int CHAR_COUNT_FOUND
        {
            set { charCountFound = value; }
            get { return charCountFound; }
        }

        public bool CHAR_COUNT_ENABLED
        {
            set { charCountEnabled = value; }
            get { return charCountEnabled; }
        }

        /// <summary>
        /// Setting this after construction leaves the tool type, name and result fields chosen by
        /// the int constructor unchanged; only AdjustableFlags follows the new value.
        /// </summary>
        public int CODE_READER_TYPE
        {
            set { codeReaderType = value; }
            get { return codeReaderType; }
        }

        public int QR_MODE
        {
            set { qrMode = value; }
            get { return qrMode; }
        }
        public int EXPECTED_QUALITY
        {
            set { expectedQuality = value; }
            get { return expectedQuality; }
        }

        /// <summary>
        /// Backs calculatedQuality, a separate field from the expectedQuality behind
        /// EXPECTED_QUALITY.
        /// </summary>
        public int QUALITY_VALUE
        {
            set { calculatedQuality = value; }
            get { return calculatedQuality; }
        }

        #endregion Param Access

        #endregion Access Functions

        #region Event Handlers
        /// <summary>
        /// Always returns an empty string, so the tool shows as blank wherever its ToString is used
        /// for display.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
        #endregion Event Handlers

        /// <summary>
        /// Dispatches on pe.type cast to ParameterViewTypes; types with no case are ignored and
        /// raise no event.
        /// </summary>
        public override void ParamChanged(object sender, ParamEventArgs pe)
        {
            switch ((ParameterViewTypes)pe.type)
            {
                case ParameterViewTypes.ROIx:
                    // int.Parse throws on text that is not a whole number, and a null pe.value
                    // throws before parsing. The field is written before UpdateValue(1) and the
                    // DataChanged event, so anything they read from it sees the new value. The
                    // same order holds for y, width and height below.
                    xRoi = int.Parse(pe.value.ToString());
                    _toolRoi.UpdateValue(1);
                    ToolEventArgs toolEventArgX = new ToolEventArgs(ToolEventArgs.ControlEvents.DataChanged, null);
                    ActivateToolEvent(toolEventArgX);
                    break;
                case ParameterViewTypes.ROIy:
                    yRoi = int.Parse(pe.value.ToString());
                    _toolRoi.UpdateValue(1);
                    ToolEventArgs toolEventArgY = new ToolEventArgs(ToolEventArgs.ControlEvents.DataChanged, null);
                    ActivateToolEvent(toolEventArgY);
                    break;
                case ParameterViewTypes.ROIWidth:
                    wRoi = int.Parse(pe.value.ToString());
                    _toolRoi.UpdateValue(1);
                    ToolEventArgs toolEventArgW = new ToolEventArgs(ToolEventArgs.ControlEvents.DataChanged, null);
                    ActivateToolEvent(toolEventArgW);
                    break;
                case ParameterViewTypes.ROIHeight:
                    hRoi = int.Parse(pe.value.ToString());
                    _toolRoi.UpdateValue(1);
                    ToolEventArgs toolEventArgH = new ToolEventArgs(ToolEventArgs.ControlEvents.DataChanged, null);
                    ActivateToolEvent(toolEventArgH);
                    break;
                // The old name is saved before it is overwritten and sent with NameChanged, so
                // listeners get the previous name from the event and the new one from ToolName.
                // The cast throws if pe.value is not a string.
                case ParameterViewTypes.ToolName:
                    string oldToolName = ToolName;
                    ToolName = (string)pe.value;
                    ToolEventArgs toolEventArgulp = new ToolEventArgs(ToolEventArgs.ControlEvents.NameChanged, oldToolName);
                    ActivateToolEvent(toolEventArgulp);
                    break;
                // For these parameter types this method stores nothing; it only raises
                // ParametersModified with no payload.
                case ParameterViewTypes.AwaitUpdate:
                    ToolEventArgs toolEventArg5 = new ToolEventArgs(ToolEventArgs.ControlEvents.ParametersModified, null);
                    ActivateToolEvent(toolEventArg5);
                    break;
                case ParameterViewTypes.Button:
                    ToolEventArgs toolEventArg6 = new ToolEventArgs(ToolEventArgs.ControlEvents.ParametersModified, null);
                    ActivateToolEvent(toolEventArg6);
                    break;
                case ParameterViewTypes.ComboBox:
                    ToolEventArgs toolEventArg7 = new ToolEventArgs(ToolEventArgs.ControlEvents.ParametersModified, null);
                    ActivateToolEvent(toolEventArg7);
                    break;
                // Cast from ParamTypes; its value must differ from every other case label, or the
                // switch will not compile.
                case (ParameterViewTypes)ParamTypes.ExpectedString:
                    ToolEventArgs toolEventArg8 = new ToolEventArgs(ToolEventArgs.ControlEvents.ParametersModified, null);
                    ActivateToolEvent(toolEventArg8);
                    break;
                case ParameterViewTypes.CheckBox:
                    ToolEventArgs toolEventArg9 = new ToolEventArgs(ToolEventArgs.ControlEvents.ParametersModified, null);
                    ActivateToolEvent(toolEventArg9);
                    break;
                // Raises Train instead of ParametersModified.
                case ParameterViewTypes.TrainButton:
                    ToolEventArgs toolEventArg10 = new ToolEventArgs(ToolEventArgs.ControlEvents.Train, null);
                    ActivateToolEvent(toolEventArg10);
                    break;
                case ParameterViewTypes.LinkLabel:
                    // Convert.ToString turns a null value into an empty string, which is then
                    // passed to AddInput.
                    string inputLinkLabel = System.Convert.ToString(pe.value);
                    AddInput(inputLinkLabel);
                    ToolEventArgs toolEventArgUlp = new ToolEventArgs(ToolEventArgs.ControlEvents.InputChanged, null);
                    ActivateToolEvent(toolEventArgUlp);
                    break;
                case ParameterViewTypes.ListBox:
                    {
                        // Mirrors the LinkLabel case: it removes the named input and then raises
                        // InputChanged.
                        string inputListBox = System.Convert.ToString(pe.value);
                        RemoveInput(inputListBox);
                        ToolEventArgs toolEventArgULP = new ToolEventArgs(ToolEventArgs.ControlEvents.InputChanged, null);
                        ActivateToolEvent(toolEventArgULP);
                        break;
                    }
            }
        }
    }
}
