/*
 * Loads Windows cursor files from a Resources folder next to this library's DLL and hands out one
 * cursor per vision tool type. SetDllLocation works out the DLL folder once, when the class
 * initializes. The private GetCursor(string) joins that folder with a relative path and builds the
 * Cursor, falling back to the arrow cursor on any failure. GetCursor(ToolType) and GetRotateCursor
 * keep each loaded cursor in a static field, so each field reads its file at most once for the
 * life of the process; unknown tool types get the arrow cursor.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using WPFResourceLibrary.Shared;

namespace VisionToolLibrary5
{
    public class CursorFactory
    {
        /// <summary>
        /// Each field caches one loaded cursor, and null means it has not been requested yet.
        /// Several fields load the same file: pm360.cur goes into four fields, position.cur into
        /// two and patternmatch.cur into two. Each of these fields therefore holds its own Cursor
        /// instance.
        /// </summary>
        static private Cursor BrightnessCursor = null;
        static private Cursor ContrastCursor = null;
        static private Cursor PatternMatchCursor = null;
        static private Cursor ConTourMatchCursor = null;
        static private Cursor EdgeCountCursor = null;
        static private Cursor OCVCursor = null;
        static private Cursor EdgeToolCursor = null;
        static private Cursor WidthCursor = null;
        static private Cursor EdgeLocatorCursor = null;
        static private Cursor PatternMatchLocatorCursor = null;
        static private Cursor PatternMatchSVECursor = null;
        static private Cursor PatternMatchLocSVECursor = null;
        static private Cursor DataMatrixCursor = null;
        static private Cursor QRCodeCursor = null;
        static private Cursor BarcodeCursor = null;
        static private Cursor ShapeMatchLocatorCursor = null;
        static private Cursor ShapeMatchCounterCursor = null;
        static private Cursor ShapeMatchQualityCursor = null;
        static private Cursor TemplateMatchLocatorCursor = null;
        static private Cursor TemplateMatchCursor = null;
        static private Cursor AndCursor = null;
        static private Cursor OrCursor = null;
        static private Cursor XorCursor = null;
        static private Cursor NandCursor = null;
        static private Cursor NorCursor = null;
        static private Cursor XNorCursor = null;
        static private Cursor NotCursor = null;
        static private Cursor MajorityCursor = null;
        static private Cursor RotateCursor = null;
        /// <summary>
        /// Static initializers run in textual order, so this runs once, before any GetCursor call
        /// can read it, while the cursor fields above just start null. It holds the DLL's folder
        /// ending in a separator, which the relative paths are appended to.
        /// </summary>
        static private string DllLocation = SetDllLocation();

        /// <summary>
        /// Returns the cached cursor for toolType and loads it on first request from the DLL folder
        /// followed by Resources\ and the file name, e.g. BRIGHTNESS reads
        /// Resources\brightness.cur. A failed load stores the arrow cursor in the field, which is
        /// then no longer null, so a missing file is not retried on later calls.
        /// </summary>
        static public Cursor GetCursor(ToolType toolType)
        {
            // The folder name is relative to DllLocation; each case adds the backslash before its
            // file name.
            string ResourcesPath = "";
            ResourcesPath = "Resources";

            switch (toolType)
            {
                case ToolType.BRIGHTNESS:
                    if (BrightnessCursor == null)
                        BrightnessCursor = GetCursor(ResourcesPath + "\\brightness.cur");
                    return BrightnessCursor;
                // SHAPEMATCHLOCATORTOOL uses contourmatch.cur through ConTourMatchCursor, while
                // CONTOURMATCHLOCATORTOOL below uses contour_match_trans.cur through
                // ShapeMatchLocatorCursor. When editing, pair files by tool type, not by field
                // name.
                case ToolType.SHAPEMATCHLOCATORTOOL:
                    if (ConTourMatchCursor == null)
                        ConTourMatchCursor = GetCursor(ResourcesPath + "\\contourmatch.cur");
                    return ConTourMatchCursor;
                case ToolType.CONTRAST:
                    if (ContrastCursor == null)
                        return ContrastCursor = GetCursor(ResourcesPath + "\\contrast.cur");
                    return ContrastCursor;
                case ToolType.EDGECOUNT:
                    if (EdgeCountCursor == null)
                        EdgeCountCursor = GetCursor(ResourcesPath + "\\edgecount.cur");
                    return EdgeCountCursor;
                // EDGELOCATETOOL and EDGEPOSITION load the same position.cur file but cache it in
                // separate fields.
                case ToolType.EDGELOCATETOOL:
                    if (EdgeLocatorCursor == null)
                        EdgeLocatorCursor = GetCursor(ResourcesPath + "\\position.cur");
                    return EdgeLocatorCursor;
                case ToolType.EDGEPOSITION:
                    if (EdgeToolCursor == null)
                        EdgeToolCursor = GetCursor(ResourcesPath + "\\position.cur");
                    return EdgeToolCursor;
                case ToolType.OCVTOOL:
                    if (OCVCursor == null)
                        OCVCursor = GetCursor(ResourcesPath + "\\ocv.cur");
                    return OCVCursor;
                case ToolType.PATTERNMATCH:
                    if (PatternMatchCursor == null)
                        PatternMatchCursor = GetCursor(ResourcesPath + "\\pm360.cur");
                    return PatternMatchCursor;
                case ToolType.PATTERNLOCATETOOL:
                    if (PatternMatchLocatorCursor == null)
                        PatternMatchLocatorCursor = GetCursor(ResourcesPath + "\\pm360.cur");
                    return PatternMatchLocatorCursor;
                case ToolType.PATTERNLOCATESVETOOL:
                    if (PatternMatchLocSVECursor == null)
                        PatternMatchLocSVECursor = GetCursor(ResourcesPath + "\\patternmatch.cur");
                    return PatternMatchLocSVECursor;
                case ToolType.PATTERNMATCHSVE:
                    if (PatternMatchSVECursor == null)
                        PatternMatchSVECursor = GetCursor(ResourcesPath + "\\patternmatch.cur");
                    return PatternMatchSVECursor;
                case ToolType.WIDTH:
                    if (WidthCursor == null)
                        WidthCursor = GetCursor(ResourcesPath + "\\width.cur");
                    return WidthCursor;
                // Paired tool types share one case and one cache field, so DATAMATRIX and
                // DATAMATRIXT return the same Cursor object, and so do the QR and barcode pairs.
                case ToolType.DATAMATRIX:
                case ToolType.DATAMATRIXT:
                    if (DataMatrixCursor == null)
                        DataMatrixCursor = GetCursor(ResourcesPath + "\\datamatrix.cur");
                    return DataMatrixCursor;
                case ToolType.QRCODE:
                case ToolType.QRCODET:
                    if (QRCodeCursor == null)
                        QRCodeCursor = GetCursor(ResourcesPath + "\\qrcode.cur");
                    return QRCodeCursor;
                case ToolType.BARCODE:
                case ToolType.BARCODET:
                    if (BarcodeCursor == null)
                        BarcodeCursor = GetCursor(ResourcesPath + "\\barcode.cur");
                    return BarcodeCursor;
                case ToolType.CONTOURMATCH:
                    if (ShapeMatchCounterCursor == null)
                        ShapeMatchCounterCursor = GetCursor(ResourcesPath + "\\contour_counter_trans.cur");
                    return ShapeMatchCounterCursor;
                case ToolType.SHAPEMATCHQUALITYTOOL:
                    if (ShapeMatchQualityCursor == null)
                        ShapeMatchQualityCursor = GetCursor(ResourcesPath + "\\defect_finder_trans.cur");
                    return ShapeMatchQualityCursor;
                case ToolType.CONTOURMATCHLOCATORTOOL:
                    if (ShapeMatchLocatorCursor == null)
                        ShapeMatchLocatorCursor = GetCursor(ResourcesPath + "\\contour_match_trans.cur");
                    return ShapeMatchLocatorCursor;
                // TEMPLATEMATCH and TEMPLATEMATCHLOCATEFOOL reuse pm360.cur, the same file the
                // pattern match cases load.
                case ToolType.TEMPLATEMATCH:
                    if (TemplateMatchCursor == null)
                        TemplateMatchCursor = GetCursor(ResourcesPath + "\\pm360.cur");
                    return TemplateMatchCursor;
                case ToolType.TEMPLATEMATCHLOCATEFOOL:
                    if (TemplateMatchLocatorCursor == null)
                        TemplateMatchLocatorCursor = GetCursor(ResourcesPath + "\\pm360.cur");
                    return TemplateMatchLocatorCursor;
                case ToolType.ANDGATE:
                    if (AndCursor == null)
                        AndCursor = GetCursor(ResourcesPath + "\\andGate.cur");
                    return AndCursor;
                case ToolType.ORGATE:
                    if (OrCursor == null)
                        OrCursor = GetCursor(ResourcesPath + "\\orGate.cur");
                    return OrCursor;
                case ToolType.XORGATE:
                    if (XorCursor == null)
                        XorCursor = GetCursor(ResourcesPath + "\\XorGate.cur");
                    return XorCursor;
                case ToolType.NANDGATE:
                    // This file name ends in ".Cur"; Windows file systems ignore case by default,
                    // so it resolves like the lower-case names.
                    if (NandCursor == null)
                        NandCursor = GetCursor(ResourcesPath + "\\NandGate.Cur");
                    return NandCursor;
                case ToolType.NORGATE:
                    if (NorCursor == null)
                        NorCursor = GetCursor(ResourcesPath + "\\NorGate.cur");
                    return NorCursor;
                case ToolType.XNORGATE:
                    if (XNorCursor == null)
                        XNorCursor = GetCursor(ResourcesPath + "\\XNorGate.cur");
                    return XNorCursor;
                case ToolType.NOTGATE:
                    if (NotCursor == null)
                        NotCursor = GetCursor(ResourcesPath + "\\NotGate.cur");
                    return NotCursor;
                case ToolType.MAJORITYGATE:
                    if (MajorityCursor == null)
                        MajorityCursor = GetCursor(ResourcesPath + "\\MajorityGate.cur");
                    return MajorityCursor;
                // Any tool type not listed gets the system arrow cursor, which needs no file and
                // is not stored in a field.
                default:
                    return Cursors.Arrow;
            }
        }

        /// <summary>
        /// Returns a cursor that is not tied to a tool type; it is loaded from Resources\rotate.cur
        /// on the first call and kept in RotateCursor.
        /// </summary>
        static public Cursor GetRotateCursor()
        {
            if (RotateCursor == null)
                RotateCursor = GetCursor("Resources\\rotate.cur");
            return RotateCursor;
        }

        /// <summary>
        /// Builds a Cursor from DllLocation plus the relative path. Any exception from the Cursor
        /// constructor, such as a missing or malformed file, is swallowed and the arrow cursor is
        /// returned instead, as it is for a null path. Callers therefore never receive null.
        /// </summary>
        static private Cursor GetCursor(string curRelativeImagePath)
        {
            try
            {
                if (curRelativeImagePath != null)
                    return new Cursor(DllLocation + curRelativeImagePath);
            }
            catch (Exception)
            {
            }
            return Cursors.Arrow;
        }

        /// <summary>
        /// Gets the folder of the calling assembly by cutting its simple name plus ".dll" off the
        /// end of its full file path. This relies on the file name being exactly the assembly name
        /// with a .dll extension.
        /// </summary>
        static private string SetDllLocation()
        {
            string assemblyLocation = System.Reflection.Assembly.GetCallingAssembly().Location;
            string assemblyFileName = System.Reflection.Assembly.GetCallingAssembly().GetName().Name + ".dll";
            // Example: a location ending in \bin\X.dll with assembly name X gives a file name of 5
            // characters, so index stops just after the final backslash and the result keeps
            // \bin\.
            int index = assemblyLocation.Length - assemblyFileName.Length;
            return assemblyLocation.Substring(0, index);
        }
    }
}
