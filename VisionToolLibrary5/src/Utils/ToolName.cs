using WPFResourceLibrary.Shared;

namespace VisionToolLibrary5.Utils
{
    /// <summary>
    /// Default, localized names of tools and logic blocks, from the ToolDefaultName labels.
    /// </summary>
    public static class ToolName
    {
        /// <summary>
        /// The label for a key such as "BRIGHTNESS" or "BUSYREADY" in the current culture; a key
        /// with no label is its own name.
        /// </summary>
        public static string GetToolName(string name)
        {
            string label = Labels.DS.ToolDefaultName_culture.ResourceManager.GetString(name, Culture.GetCulture());
            return label ?? name;
        }

        /// <summary>
        /// The label of a tool kind, whichever of its names the type was written with.
        /// </summary>
        public static string GetToolName(ToolType toolType)
        {
            return GetToolName(GetToolKey(toolType));
        }

        /// <summary>
        /// The one name of a tool kind, e.g. BRIGHTNESS for Brightness, SV_TOOL_BRIGHTNESS or FxBrightness.
        /// </summary>
        public static string GetToolKey(ToolType toolType)
        {
            switch (toolType)
            {
                case ToolType.BRIGHTNESS: return "BRIGHTNESS";
                case ToolType.CONTRAST: return "CONTRAST";
                case ToolType.PATTERNMATCH: return "PATTERNMATCH";
                case ToolType.CONTOURMATCH: return "CONTOURMATCH";
                case ToolType.EDGECOUNT: return "EDGECOUNT";
                case ToolType.OCV: return "OCV";
                case ToolType.DATAMATRIX: return "DATAMATRIX";
                case ToolType.DATAMATRIXLOCATOR: return "DATAMATRIXLOCATOR";
                case ToolType.QRCODE: return "QRCODE";
                case ToolType.QRCODELOCATOR: return "QRCODELOCATOR";
                case ToolType.BARCODE: return "BARCODE";
                case ToolType.BARCODELOCATOR: return "BARCODELOCATOR";
                case ToolType.POSITION: return "POSITION";
                case ToolType.WIDTH: return "WIDTH";
                case ToolType.POSITIONLOCATOR: return "POSITIONLOCATOR";
                case ToolType.PATTERNMATCHLOCATOR: return "PATTERNMATCHLOCATOR";
                case ToolType.SVEPATTERNMATCH: return "SVEPATTERNMATCH";
                case ToolType.SVEPATTERNMATCHLOCATOR: return "SVEPATTERNMATCHLOCATOR";
                case ToolType.SHAPEMATCHCOUNTER: return "SHAPEMATCHCOUNTER";
                case ToolType.SHAPEMATCHLOCATOR: return "SHAPEMATCHLOCATOR";
                case ToolType.SHAPEMATCHQUALITY: return "SHAPEMATCHQUALITY";
                case ToolType.TEMPLATEMATCH: return "TEMPLATEMATCH";
                case ToolType.TEMPLATEMATCHLOCATOR: return "TEMPLATEMATCHLOCATOR";
                case ToolType.AND: return "AND";
                case ToolType.OR: return "OR";
                case ToolType.XOR: return "XOR";
                case ToolType.NAND: return "NAND";
                case ToolType.NOR: return "NOR";
                case ToolType.XNOR: return "XNOR";
                case ToolType.NOT: return "NOT";
                case ToolType.MAJORITY: return "MAJORITY";
                case ToolType.Image_Saving_Tool: return "IMAGE_SAVING";
                default: return toolType.ToString();
            }
        }
    }
}
