namespace VisionToolLibrary5.LogicalTools
{
    /// <summary>
    /// What happened to an input of a logical tool (LogicalTool.InputChanged).
    /// </summary>
    public enum LogicalToolAction
    {
        InputAdded,
        InputRemoved
    }
}
