namespace VisionToolLibrary5
{
    /// <summary>
    /// Output modes, numbered as the device codes them (ParamsTable: DISABLED 0 .. DELAY_OVERRUN 9).
    /// The other names are the same modes in the vocabularies of the other parts.
    /// </summary>
    public enum OUTPUT_MODES
    {
        DISABLED = 0, OFF = 0, Normal = 0,
        TOGGLE = 1, ON = 1,
        PART_DETECT = 2, LOC = 2,
        PART_PASS = 3, PASS = 3, EXECUTION_STATUS = 3,
        PART_FAIL = 4, NOK = 4,
        BUSY_READY = 5, BUSY_RDY = 5, BUSY = 5,
        ERROR = 6, WARN = 6,
        TOOL_POSITION = 7, TOOL = 7, LOGICAL_OUTPUT = 7, INPUT = 7,
        TRIGGER_OVERRUN = 8,
        DELAY_OVERRUN = 9,
        READY = 10,
        GOODA = 11
    }

    /// <summary>
    /// Image-saving modes, numbered as the device codes them (ParamsTable: DISABLED 0 .. TOOL_POSITION
    /// 5); SAVE_NO_OVERRUN is the mode added with version 4.0.
    /// </summary>
    public enum IMG_SAVING_MODES
    {
        DISABLED = 0, OFF = 0, SAVE_NEVER = 0, ORIGINAL_IMAGES = 0,
        ALL = 1, ON = 1,
        S_PART_DETECT = 2, LOC = 2,
        S_PART_PASS = 3, PASS = 3,
        S_PART_FAIL = 4, NOK = 4,
        S_TOOL_POSITION = 5, TOOL = 5, DISCARDED_IMAGES = 5,
        SAVE_NO_OVERRUN = 6
    }

    public enum ParamType
    {
        UCHAR, CHAR, USHORT, SHORT, UINT, INT, ULONG, LONG, ULLONG, LLONG, FLOAT, LFLOAT, DOUBLE, LDOUBLE
    }

    public enum RoiTypes
    {
        RECTANGULAR = 0,
        CIRCULAR = 1,
        ELLIPTICAL = 2,
        PARALELLOGRAM = 3
    }

    public enum StringCoding
    {
        ASCII = 0
    }

    /// <summary>
    /// Barcode symbologies. The newer numbering (BC_CODE_TYPES_15) lacks the older code 1, so every
    /// other code is one lower there; "any" is 0 in both.
    /// </summary>
    public enum BC_CODE_TYPES
    {
        TC_ANY = 0
    }

    public enum BC_CODE_TYPES_15
    {
        TC_ANY = 0
    }

    /// <summary>
    /// What a code-reading tool checks. Constants, because they label cases of an int switch.
    /// </summary>
    public static class BarcodeCheckType
    {
        public const int TYPE_CEHCK = 0;
        public const int TYPE_READ = 1;
        public const int TYPE_COMPARE = 2;
        public const int TYPE_QUALITY_ONLY = 3;
    }

    /// <summary>
    /// Cursor kinds 0 to 7 have no names; Last marks none of them.
    /// </summary>
    public enum CursorType
    {
        Last = 8
    }

    /// <summary>
    /// Pre-run mode in which a tool can be set up (LogicalTool.PreRunMode is an int).
    /// </summary>
    public static class EPreRunMode
    {
        public const int AUTO = LogicalTool.PRE_RUN;
    }

    public enum PreRunModes
    {
        CONFIGURABLE = LogicalTool.PRE_RUN
    }

    /// <summary>
    /// The pass code of LogicalTool.IntResult.
    /// </summary>
    public enum ResultsFlag
    {
        PASSED = 0
    }

    public enum INSP_FUNCTION_RESULT
    {
        INSP_OK = 0
    }

    /// <summary>
    /// Shapes of a region (ROI.Type); they follow RoiTypes.
    /// </summary>
    public static class VT5GlobalROI
    {
        public static class ROI_TYPE
        {
            public const int ELLIPSE = (int)RoiTypes.ELLIPTICAL;
        }
    }
}
