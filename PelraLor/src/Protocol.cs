namespace PelraLor
{
    /// <summary>
    /// Values follow declaration order starting at 0, so code that stores or sends the number
    /// depends on this order; inserting a member in the middle shifts every value after it.
    /// </summary>
    public enum Protocol
    {
        /// <summary>
        /// Vecchio protocollo
        /// </summary>
        OLD,
        /// <summary>
        /// Nuovo protocollo
        /// </summary>
        NEW,
        /// <summary>
        /// Nuovo protocollo e Teachin
        /// </summary>
        NEWANDTEACHIN,
        /// <summary>
        /// SOLO TEACHIN
        /// </summary>
        ONLYTEACHIN,

        // The main window's names for the same four protocols (sensor strings BASIC, ADVANCED,
        // ADVANCEDTEACH, TEACH).
        BASIC = OLD,
        BASIC_ISP = OLD,
        ADVANCED = NEW,
        ADV = NEW,
        ADVANCED_ISP = NEW,
        ADVANCED_TEACH = NEWANDTEACHIN,
        ADVTEACH = NEWANDTEACHIN,
        ADVANCED_ISP_TEACH_ENABLED = NEWANDTEACHIN,
        TEACH = ONLYTEACHIN,
        TEACH_BY_SIGNAL = ONLYTEACHIN
    }
    /// <summary>
    /// A value type, so copies passed around do not share changes; a default instance has every
    /// field set to 0.
    /// </summary>
    public struct SerialParam
    {
        public int BaudRate;
        public int DataBits;
        /// <summary>
        /// Held as a plain int, not an enum, so any integer fits here and no range is enforced by
        /// this type.
        /// </summary>
        public int ParityType;
        public int StopBits;
        public int Communication;
    }
}
