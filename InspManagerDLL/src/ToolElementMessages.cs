using System.Collections.Generic;
using VisionToolLibrary5.Properties;

namespace InspManagerDLL
{
    // The tool elements name the texts of their exceptions in one vocabulary per file. Each name
    // gives the text of the tool library (VisionToolLibrary5.Properties.Resources) that says the
    // same; the general failure, which a file throws at every step, has a text of its own.

    /// <summary>
    /// Texts of the logical NAND element.
    /// </summary>
    internal static class TextResources
    {
        public const string ErrorMsgGeneralSVSToolException = "The tool parameters could not be read or written.";
    }

    /// <summary>
    /// Texts by message code (logical NOR element).
    /// </summary>
    internal static class ErrorHandle
    {
        private static readonly Dictionary<string, string> messages = new Dictionary<string, string>
        {
            { "ERR_TOOLSET", TextResources.ErrorMsgGeneralSVSToolException }
        };

        public static string GetHandleToMessage(string code)
        {
            return messages[code];
        }
    }

    /// <summary>
    /// Texts by serialization step (SVE pattern match element).
    /// </summary>
    internal static class ErrLog
    {
        public static string getGetParamsAsStreamErrorString() { return Resources.WRITE_FAIL; }
        public static string getSetParamsFromStreamErrorString() { return Resources.READ_FAIL; }
        public static string getGetParamsAsXmlNodeErrorString() { return Resources.XML_STREAM_INVALID; }
        public static string getSetParamsFromXmlNodeErrorString() { return Resources.XML_STREAM_INVALID; }
    }

    /// <summary>
    /// Texts of the contour match element.
    /// </summary>
    internal static class LibSYMENIAStrings
    {
        public static string LIBSVS_TOOL_STREAM_NULLREF_ERROR { get { return Resources.STREAM_NULL; } }
        public static string LIBSVS_TOOL_ROI_WRITE_ERROR { get { return Resources.WRITE_FAIL; } }
        public static string LIBSVS_TOOL_ROI_READ_ERROR { get { return Resources.READ_FAIL; } }
        public static string LIBSVS_TOOL_RESULT_READ_ERROR { get { return Resources.READ_FAIL; } }
        public static string LIBSVS_TOOL_TYPE_READ_ERROR { get { return Resources.READ_FAIL; } }
        public static string LIBSVS_TOOL_NAME_READ_ERROR { get { return Resources.READ_FAIL; } }
        public static string LIBSVS_TOOL_NAME_NOT_SAME_ERROR { get { return Resources.READ_FAIL; } }
    }
}
