namespace VisionToolLibrary5
{
    // Tool-event codes (ToolEventArgs.valueType). The tools name them in several vocabularies; one
    // event has one number in all of them:
    //   -1 nothing to refresh           0 region moved or changed      1 a parameter changed
    //    2 not gate changed (result to redraw)                          3 tool renamed (old name)
    //    5 region shape changed          7, 8, 9, 11 and 15-22: the pattern-match parameter of the
    //   same number changed (see ParamEventArgs)                       10 model to edit or train
    //   30 template quality is zero (no object)                        31 automatic threshold asked
    //   32 model settings changed (result to recompute)                33 ASCII-only flag changed
    //   50 inputs changed               60 inputs or mode of the image saving changed

    public enum TOOL_EVENTS
    {
        TOOL_NAME_CHANGED = 3,
        TOOL_ASCII_ONLY_CHANGED = 33,
        GIU_INPUT_CHANGED = 50
    }

    public enum ToolEventTypes
    {
        RoiChanged = 0,
        ParameterChanged = 1,
        ThresholdChanged = 1,
        InvalidateResult = 2,
        NameChanged = 3,
        RoiTypeChanged = 5,
        ModelChanged = 32,
        InputChanged = 50
    }

    public enum ToolPropertyChanged
    {
        ACTION_ROI_NEW = 0,
        /// <summary>
        /// Compared with region event codes: a region moved or resized is a new region for the tool.
        /// </summary>
        ACTION_TOOL_NEW = 0,
        ACTION_PARAM_RESULT = 1,
        ACTION_GATE_NOT = 2,
        ACTION_TOOL_NAME = 3,
        ACTION_ROI_TYPE_NEW = 5,
        ACTION_AUTO_THRESHOLD = 31,
        ACTION_INPUT_ADDED = 50,
        ACTION_INPUT_MODE_PARAM_CHANGED = 60
    }

    public enum ToolEventType
    {
        Nothing = -1,
        TOOLNAME_CHANGED = 3,
        QUALITY_SPEED_CHANGED = 7,
        MIN_COUNT_CHANGED = 8,
        MAX_COUNT_CHANGED = 9,
        N_COUNTER_MODE_CHANGED = 11,
        F_THR_CHANGED = 15,
        N_FEATURES_MAX_CHANGED = 16,
        F_ELECTION_THRESHOLD_CHANGED = 17,
        F_CORRELATION_THRESHOLD_CHANGED = 18,
        N_HARRIS_CHANGED = 19,
        N_HARRIS_MAX_MODEL_CHANGED = 20,
        MAX_ANGLE_CHANGED = 21,
        MIN_ANGLE_CHANGED = 22,
        TEMPLATE_QUALITY = 30,
        ASSEMBLY_MANAGER = 50,
        ImgSaving = 60
    }

    public enum ToolEvent
    {
        ToolCustomModified = 1,
        UpdateToolElement = 1,
        RedrawRoi = 2,
        ToolNameModified = 3,
        UpdateInputsView = 50
    }

    public enum ToolEvents
    {
        NoObject = 30
    }

    public enum ROIToolEventFlags
    {
        EVF_ROI_RESET = 30
    }

    /// <summary>
    /// Update code handed to ParamView.UpdateValue: the parameters changed.
    /// </summary>
    public static class EventType
    {
        public const int PARAM_CHANGED = (int)ParamView.UpdateType.UPDATE_PARAMS;
    }

    /// <summary>
    /// Payload of tool event 0 raised when a box of the logic diagram is activated: the panel the
    /// host shall show.
    /// </summary>
    public enum LogicalControlPanels
    {
        ToolParameterControlPanel
    }
}
