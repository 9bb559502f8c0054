namespace PelraLor
{
    /// <summary>
    /// How the main window shows a message (its DisplayMessage type): an error goes to the worker
    /// window with the error icon.
    /// </summary>
    public static class MessageImportance
    {
        public const int Error = 2;
    }
}
