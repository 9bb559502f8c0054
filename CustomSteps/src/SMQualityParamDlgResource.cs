namespace CustomSteps
{
    /// <summary>
    /// Parameter codes that SMQualityParams sends to its shape-match tool, the numbers that
    /// ShapeMatchTool.ParamChanged switches on.
    /// </summary>
    public enum SMQualityParamDlgResource
    {
        TOOL_NAME = 4,
        MATCH_THRESHOLD = 9,
        DELETE_TOOL = 10,
        CONTOURS_THRESHOLD = 57,
        SELECT_ALL_CHANGED = 58,
        ACCURACY_MODE = 59
    }
}
