using System.IO;
using WPFResourceLibrary.Shared;

namespace VisionToolLibrary5
{
    /// <summary>
    /// The help page of a tool's parameter panel: one page per tool kind and view, in the Help folder
    /// beside the program, e.g. "Help/BRIGHTNESS_0.html" for the standard view of a brightness tool.
    /// </summary>
    public static class ToolHelpFiles
    {
        public static string GetToolHelpFile(ToolType toolType, int viewType)
        {
            return Path.Combine("Help", Utils.ToolName.GetToolKey(toolType) + "_" + viewType + ".html");
        }
    }
}
