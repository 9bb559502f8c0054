/*
 * Turns a tool-type code into its inspection tool object and into the region-of-interest (ROI)
 * overlay that goes with it. CreateSVSTool maps a ToolType, its int value, or a name resolved by
 * ParamsTable to one concrete SVSInspectionElement class, often one class with a mode number.
 * CreateRoi and CreateToolRoi pick the ROI class; CreateToolRoi goes through GetRoi and, when
 * given a Tool, binds it as the ROI's Model. The factory keeps no state, and a type absent from a
 * switch yields null, so callers must test the result.
 */
using System;
using VisionToolLibrary5;
using WPFResourceLibrary.Shared;

namespace InspManagerDLL
{
    public static class SVSToolFactory
    {
        public static SVSInspectionElement CreateSVSTool(ToolType toolType)
        {
            // Several types share one class told apart by the constructor number. DataMatrix,
            // DataMatrixAR, DataMatrixMR and DataMatrixHR give SVSDataMatrixTool 0 to 3, Barcode
            // and BarcodeMR give SYMENIABarcodeTool 0 and 3, and ShapeMatch, ShapematchGem and
            // GeometricalMatch give SVSShapeMatchTool 1, 2 and 0. Types without a case, such as
            // Logical, NarrowBrightness and OcrMaxiCode, fall to the null default.
            switch (toolType)
            {
                case ToolType.Brightness:
                    return new SVSBrightnessTool();
                case ToolType.Contrast:
                    return new SYMENIAConstrastTool();
                case ToolType.PatternMatch:
                    // PatternMatch and StrongPatternMatch both build SVSPatternMatch, with mode 1
                    // and 0 respectively.
                    return NewPatternMatch(1);
                case ToolType.PatternMatchContour:
                    return new SYMENIAContourMatchTool();
                case ToolType.Calibre:
                    return new SVSEdgeCount();
                case ToolType.Ocv:
                    return new SVSOcv();
                case ToolType.DataMatrix:
                    return new SVSDataMatrixTool(0);
                case ToolType.DataMatrixAR:
                    return new SVSDataMatrixTool(1);
                case ToolType.DataMatrixMR:
                    return new SVSDataMatrixTool(2);
                case ToolType.DataMatrixHR:
                    return new SVSDataMatrixTool(3);
                case ToolType.Barcode:
                    return new SYMENIABarcodeTool(0);
                case ToolType.BarcodeMR:
                    return new SYMENIABarcodeTool(3);
                case ToolType.Edge:
                    return new SVSEdgeTool();
                case ToolType.Caliper:
                    return new SYMENIACalibre();
                case ToolType.TemplateMatching:
                    return new SYMENIAEdgeLocator();
                case ToolType.StrongPatternMatch:
                    return NewPatternMatch(0);
                case ToolType.SVEPatternMatch:
                    return new SVSSVEPatternMatch(1);
                case ToolType.StrongPatternMatchEPM:
                    return new SVSSVEPatternMatch(0);
                case ToolType.ShapeMatch:
                    return new SVSShapeMatchTool(1);
                case ToolType.ShapematchGem:
                    return new SVSShapeMatchTool(2);
                case ToolType.GeometricalMatch:
                    return new SVSShapeMatchTool(0);
                case ToolType.LogicalAnd:
                    return new SYMENIALogicalAND();
                case ToolType.LogicalOr:
                    return new SVSLogicalOR();
                case ToolType.LogicalXor:
                    return new SVSLogicalXOR();
                case ToolType.LogicalXnor:
                    return new SVSLogicalXNOR();
                case ToolType.LogicalNand:
                    return new SVSLogicalNAND();
                case ToolType.LogicalNor:
                    return new SVSLogicalNOR();
                case ToolType.LogicalNot:
                    return new SYMENIALogicalNOT();
                case ToolType.LogicalMajority:
                    return new SVSLogicalMAJORITY();
                default:
                    return null;
            }
        }

        public static SVSInspectionElement CreateSVSTool(int toolType)
        {
            // The cast does not check the number, so an int that names no listed member falls to
            // the default and yields null.
            return CreateSVSTool((ToolType)toolType);
        }

        public static SVSInspectionElement CreateSVSTool(string toolName)
        {
            // Whatever ToolType the name lookup returns then goes through the same switch as the
            // enum overload.
            return CreateSVSTool(ParamsTable.GetToolTypeFromString(toolName));
        }

        public static ROI CreateRoi(int roiType)
        {
            // The rotation arrow is enabled when the caller does not say otherwise.
            return CreateRoi(roiType, true);
        }

        public static ROI CreateRoi(int roiType, bool rotationArrowEnabled)
        {
            // The roiType number is not the ROI's Type: 0 gives a plain ROI, 5 gives Type 1 and 1
            // gives Type 2. Cases 3 and 6 build PMRoi and SMRoi with no rotation flag, so
            // rotationArrowEnabled has no effect for them. A value of 2, or any other unlisted
            // number, reaches the null return.
            switch (roiType)
            {
                case 0:
                    return new ROI(rotationArrowEnabled);
                case 5:
                    return new ROI(rotationArrowEnabled) { Type = 1 };
                case 1:
                    return new ROI(rotationArrowEnabled) { Type = 2 };
                case 3:
                    return NewPMRoi();
                case 4:
                    return new SVEPMRoi(rotationArrowEnabled);
                case 6:
                    return NewSMRoi();
            }

            return null;
        }

        public static ROI CreateToolRoi(ToolType toolType, bool rotationArrowEnabled)
        {
            return GetRoi(toolType, rotationArrowEnabled);
        }

        public static ROI CreateToolRoi(Tool tool, bool rotationArrowEnabled)
        {
            // A null tool throws here, on the ToolType read, before any ROI is made.
            ROI toolRoi = GetRoi(tool.ToolType, rotationArrowEnabled);
            // Model is set only when GetRoi knew the type; otherwise the null is returned as it
            // came.
            if (toolRoi != null)
                toolRoi.Model = tool;

            return toolRoi;
        }

        private static ROI GetRoi(ToolType toolType, bool allowRotation)
        {
            // Tool kinds share ROI classes. PosRectROI gets 1 for Calibre, 2 for Caliper and 0 for
            // Edge and TemplateMatching, and the DataMatrix and Barcode variants share DMRoi and
            // BCRoi. IntPMROI, OcvROI and OcrROI are built without allowRotation. This switch
            // differs from CreateSVSTool's: Logical, NarrowBrightness and OcrMaxiCode get an ROI
            // here, while LogicalAnd and the other single logical operators have no case and get
            // null.
            switch (toolType)
            {
                case ToolType.Brightness:
                    return new ROI(allowRotation);
                case ToolType.Contrast:
                    return new ROI(allowRotation);
                case ToolType.PatternMatch:
                    return new IntPMROI();
                case ToolType.PatternMatchContour:
                    return new CMRectROI(allowRotation);
                case ToolType.Calibre:
                    return new PosRectROI(1, allowRotation);
                case ToolType.Ocv:
                    return NewOcvROI();
                case ToolType.DataMatrix:
                case ToolType.DataMatrixAR:
                case ToolType.DataMatrixMR:
                case ToolType.DataMatrixHR:
                    return new DMRoi(allowRotation);
                case ToolType.Barcode:
                case ToolType.BarcodeMR:
                    return new BCRoi(allowRotation);
                case ToolType.Edge:
                    return new PosRectROI(0, allowRotation);
                case ToolType.Caliper:
                    return new PosRectROI(2, allowRotation);
                case ToolType.TemplateMatching:
                    return new PosRectROI(0, allowRotation);
                case ToolType.StrongPatternMatch:
                    return new IntPMROI();
                case ToolType.SVEPatternMatch:
                    return new IntPMROI();
                case ToolType.StrongPatternMatchEPM:
                    return new IntPMROI();
                case ToolType.ShapeMatch:
                    return new IntPMROI();
                case ToolType.ShapematchGem:
                    return new IntPMROI();
                case ToolType.GeometricalMatch:
                    return new IntPMROI();
                case ToolType.Logical:
                    return new IntPMROI();
                case ToolType.NarrowBrightness:
                    return new IntPMROI();
                case ToolType.OcrMaxiCode:
                    return NewOcrROI();
            }

            return null;
        }

        // These classes hold WPF types (PatternMatch's fields, the PMRoi, SMRoi, OcvROI and OcrROI
        // overlays). Each is made in a method of its own, so that where WPF is missing only their
        // kinds fail, not every call of the switch that names them.
        private static SVSInspectionElement NewPatternMatch(int mode) { return new SVSPatternMatch(mode); }
        private static ROI NewPMRoi() { return new PMRoi(); }
        private static ROI NewSMRoi() { return new SMRoi(); }
        private static ROI NewOcvROI() { return new OcvROI(); }
        private static ROI NewOcrROI() { return new OcrROI(); }

        public static bool IsLocator(ToolType toolType)
        {
            // These three checks return ToolUtils' answers unchanged.
            return ToolUtils.IsLocator(toolType);
        }
        public static bool IsControl(ToolType toolType)
        {
            return ToolUtils.IsControl(toolType);
        }
        public static bool IsLogicalTool(ToolType toolType)
        {
            return ToolUtils.IsLogicalTool(toolType);
        }
    }
}
