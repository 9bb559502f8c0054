using WPFResourceLibrary.Shared;

namespace VisionToolLibrary5
{
    /// <summary>
    /// Sorts tool kinds into the groups the panels and the inspection handle apart: vision tools
    /// (controls, locators among them), logic gates, outputs, output modes and image saving.
    /// </summary>
    public static class ToolUtils
    {
        public static bool IsLogicalTool(ToolType toolType)
        {
            return toolType >= ToolType.AND && toolType <= ToolType.MAJORITY;
        }

        public static bool IsOutput(ToolType toolType)
        {
            return toolType == ToolType.LOGICALOUTPUT;
        }

        public static bool IsOutputMode(ToolType toolType)
        {
            return toolType == ToolType.LOGICALOUTPUTMODE;
        }

        public static bool IsImageSaving(ToolType toolType)
        {
            return toolType == ToolType.Image_Saving_Tool;
        }

        /// <summary>
        /// Any vision tool: whatever is a tool kind and not a gate, an output, an output mode or the
        /// image saving.
        /// </summary>
        public static bool IsControl(ToolType toolType)
        {
            return toolType != ToolType.NONE && !IsLogicalTool(toolType) && !IsOutput(toolType)
                && !IsOutputMode(toolType) && !IsImageSaving(toolType);
        }

        /// <summary>
        /// Vision tools that find the part and pass its position on to the other tools.
        /// </summary>
        public static bool IsLocator(ToolType toolType)
        {
            switch (toolType)
            {
                case ToolType.POSITIONLOCATOR:
                case ToolType.BLOBLOCATOR:
                case ToolType.PATTERNMATCHLOCATOR:
                case ToolType.SVEPATTERNMATCHLOCATOR:
                case ToolType.SHAPEMATCHLOCATOR:
                case ToolType.TEMPLATEMATCHLOCATOR:
                case ToolType.DATAMATRIXLOCATOR:
                case ToolType.QRCODELOCATOR:
                case ToolType.BARCODELOCATOR:
                case ToolType.CONTOURMATCHLOCATORTOOL:
                    return true;
                default:
                    return false;
            }
        }
    }
}
