namespace LayoutEFbis
{
    using InspManagerDLL;

    /// <summary>
    /// The inspection's events (InspectionEventArgs._eventType) as the job explorer names them.
    /// The names the inspection raises (InspectionChanged) share their values: a full result
    /// (ResultsMsg) refreshes the statistics, a fast result (ProdMsg) recolours the nodes, the
    /// other changes rebuild the tree. Names the inspection never raises come after them.
    /// </summary>
    public enum InspectionEvent
    {
        DB_INIT = InspectionChanged.Loading,
        CMOS_CHANGED = InspectionChanged.InspCmos,
        FST_UP_RESTLT_FRM_TEST = InspectionChanged.ProdMsg,
        TOOL_CHANGED = InspectionChanged.ToolsPoolList,
        UP_RESULT_FROM_TEST = InspectionChanged.ResultsMsg,
        RESTORE_TOOLGROUP_ACQ = 100,
        DB_UPDATED,
        NEW_RESULT,
        NEW_RESULT_ON_LINE,
        TOOL_SELECTED,
        TOOL_ADDED,
        TOOL_DELETED,
        TOOL_RENAMED,
        TOOL_STATUS_CHANGED,
        TOOL_UP,
        TOOL_DOWN,
    }
}
