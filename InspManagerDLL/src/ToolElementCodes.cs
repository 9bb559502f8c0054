using System;
using VisionToolLibrary5;

namespace InspManagerDLL
{
    /// <summary>
    /// Bits of the 16-bit mask of included parameters (BitParamsTable): BIT_n is 1 shifted by n.
    /// </summary>
    internal static class ConstBitValues
    {
        public const UInt16 BIT_0 = 0x0001;
        public const UInt16 BIT_1 = 0x0002;
        public const UInt16 BIT_2 = 0x0004;
        public const UInt16 BIT_3 = 0x0008;
        public const UInt16 BIT_4 = 0x0010;
        public const UInt16 BIT_5 = 0x0020;
        public const UInt16 BIT_6 = 0x0040;
        public const UInt16 BIT_7 = 0x0080;
        public const UInt16 BIT_8 = 0x0100;
        public const UInt16 BIT_9 = 0x0200;
        public const UInt16 BIT_10 = 0x0400;
        public const UInt16 BIT_11 = 0x0800;
        public const UInt16 BIT_12 = 0x1000;
        public const UInt16 BIT_13 = 0x2000;
        public const UInt16 BIT_14 = 0x4000;
        public const UInt16 BIT_15 = 0x8000;
    }

    /// <summary>
    /// Result code of a tool in the run results: the pass code (ResultsFlag.PASSED), or a failed
    /// measurement.
    /// </summary>
    internal static class SYMENIAToolResults
    {
        public const int TOOL_SUCCESS = (int)ResultsFlag.PASSED;
        public const int TOOL_ERROR = 1;
    }
}
