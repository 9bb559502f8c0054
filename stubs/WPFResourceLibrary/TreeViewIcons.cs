// Stands in for WPFResourceLibrary.Shared.TreeViewIcons, the maker's numbering of the job tree's
// icons: each value is the index of its picture in the job explorer's image list (LayoutEFbis
// SVSJobExplorer: 0-4 the section pictures, then one per tool kind, in the list's order).
namespace WPFResourceLibrary.Shared
{
    public enum TreeViewIcons
    {
        Spt = 0,
        Cnf = 1,
        ToolInfo = 2,
        TreeView = 3,
        ToolCaliperFilter = 5,
        ToolBrightness = 6,
        ToolContourMatchFilter = 7,
        ToolContrast = 8,
        ToolRamping = 9,
        ToolBkgndSubtraction = 10,
        ToolPosition = 11,
        ToolOCR = 12,
        ToolLogAnd = 13,
        ToolLogMajority = 14,
        ToolLogNand = 15,
        ToolLogNor = 16,
        ToolLogNot = 17,
        ToolLogOr = 18,
        ToolLogXnor = 19,
        ToolLogXor = 20,
        ToolPM360 = 21,
        ToolBarcode = 22,
        ToolDataMatrix = 23,
        ToolPattMatchCount = 24,
        ToolDoubleContourCounter = 25,
        ToolContourDoubleMatch = 26,
        ToolDetectFinder = 27,
        ToolQRCODE = 28,
    }
}
