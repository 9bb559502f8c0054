namespace LayoutEFbis
{
    /// <summary>
    /// Holds DPI scaling limits and the current value; bInitDone shows whether the other fields
    /// have been filled.
    /// </summary>
    public struct DPIScalingInfo
    {
        public uint mininum;
        public uint maximum;
        public uint current;
        public uint recommended;
        public bool bInitDone;
    }
    /// <summary>
    /// Event handler interface that the user controls and dialogs implement.
    /// </summary>
    internal interface SVSEventHandler
    {
        /// <summary>
        /// Event handler to handle an SVSStatusChanged event argument.
        /// </summary>
        /// <param name="sender">The object that has sent the event.</param>
        /// <param name="evt">The event argument.</param>
        void SVSStatusChanged(object sender, SVSEventArgs evt);
    }
}
