namespace VisionToolLibrary5
{
    // Parameter codes (ParamEventArgs.type) sent by the views to the tools, and the update codes
    // that the tools hand back to ParamView.UpdateValue. One parameter has one number in all the
    // vocabularies below:
    //    0-3 region x, y, width, height   4 tool name      5 region shape
    //    6 minimum quality   7 quality/speed   8, 9 minimum and maximum count (pattern match)
    //   10 edit or train the model, or delete the tool   11 counter mode
    //   12, 13 minimum and maximum count, 14 minimum object distance (shape match and edge count)
    //   15-22 pattern-match settings (ParamEventArgs)     23-31 threshold, maximum threshold, gain,
    //   not gate, automatic threshold, minimum value, maximum value, maximum quality, object type
    //   32-39 barcode settings   40-43 generic controls   44-49 and 52-54 OCV settings
    //   50 add an input   51 remove an input   55 ASCII only   56 majority scalar
    //   57-59 contours threshold, select all, accuracy mode (shape-match quality)

    /// <summary>
    /// Codes of the logic blocks. RESULT, TOOL_NAME, CULTURE, MODE, VIEW_LAYOUT and
    /// CHANGE_ALLOWED_INTPUTS are view update codes and equal ParamView.UpdateType; DIRECTORY,
    /// FILE_NAME and LIGHT are updates that no view acts on. The others are parameter codes.
    /// </summary>
    public enum PARAM_TYPE
    {
        VIEW_LAYOUT = (int)ParamView.UpdateType.UPDATE_LAYOUT,
        RESULT = (int)ParamView.UpdateType.UPDATE_RESULT,
        TOOL_NAME = (int)ParamView.UpdateType.UPDATE_TOOL_NAME,
        CULTURE = (int)ParamView.UpdateType.UPDATE_CULTURE,
        MODE = (int)ParamView.UpdateType.UPDATE_PRE_RUN_MODE_FLAG,
        CHANGE_ALLOWED_INTPUTS = (int)ParamView.UpdateType.UPDATE_INPUT_VIEW,
        DIRECTORY = 8,
        FILE_NAME = 9,
        LIGHT = 10,

        TOOL_NAME_CHANGED = 4,
        ADD_INPUT = 50,
        REMOVE_INPUT = 51,
        ASCII_ONLY = 55,
        MAJ_SCALAR_CHANGE = 56
    }

    public enum ParamEventType
    {
        RoiPositionX = 0,
        RoiPositionY = 1,
        RoiWidth = 2,
        RoiHeight = 3,
        ToolName = 4,
        RoiType = 5,
        BrightnessThreshold = 23,
        BrightnessMaxThreshold = 24,
        BrightnessGain = 25,
        NotGate = 26,
        BrightnessMinValue = 28,
        BrightnessMaxValue = 29,
        BarcodeType = 32,
        BarcodeChechSumC39 = 33,
        BarcodeCheckSumI25 = 34,
        BarcodeExpectedValueString = 35,
        QualityValue = 36,
        BarcodeCharCountMin = 37,
        BarcodeCharCountMax = 38,
        BarcodeInterleaved = 39,
        InputChanged = 50,
        RemoveInput = 51,

        /// <summary>
        /// Not a parameter: the region update code (ROI.RIFERIMENTO_LOCATION) the tools hand to
        /// their region after a coordinate changed.
        /// </summary>
        RoiDimension = ROI.RIFERIMENTO_LOCATION
    }

    public enum ParamChange
    {
        X_CHANGE = 0,
        Y_CHANGE = 1,
        W_CHANGE = 2,
        H_CHANGE = 3,
        TOOL_NAME = 4,
        TYPE_CHANGE = 5,
        QUALITY_MIN = 6,
        THRESHOLD = 23,
        MAX_THRESHOLD = 24,
        GAIN = 25,
        NOT_GATE = 26,
        AUTO_THRESHOLD = 27,
        QUALITY_MAX = 30,
        TIPO_OGGETTO = 31,
        INPUT_ADDED = 50,
        INPUT_REMOVED = 51
    }

    public enum LogicalParamChange
    {
        INPUT_ADDED = 50,
        INPUT_REMOVED = 51
    }

    public enum ParameterViewTypes
    {
        ROIx = 0,
        ROIy = 1,
        ROIWidth = 2,
        ROIHeight = 3,
        ToolName = 4,
        TrainButton = 10,
        AwaitUpdate = 40,
        Button = 41,
        ComboBox = 42,
        CheckBox = 43,
        LinkLabel = 50,
        ListBox = 51
    }

    public enum ParamTypes
    {
        TOOL_NAME_CHANGE = 4,
        DELETE_TOOL = 10,
        MIN_COUNT_CHANGE = 12,
        MAX_COUNT_CHANGE = 13,
        THRESHOLD_SEARCH_CHANGE = 23,
        ExpectedString = 35
    }

    public enum ParamEventHandling
    {
        PARAM_ADDED = 50,
        PARAM_REMOVED = 51
    }
}
