/*
 * Supplies an IComparer that orders LogicalTool objects: tools whose ToolType
 * SVSToolFactory.IsLogicalTool rejects come first, then ascending Level, then top-left Y and
 * finally top-left X, both cut to int.
 */
using System;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;
using System.Drawing;
using System.Windows;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using WPFResourceLibrary.Shared;

namespace InspManagerDLL
{
    class CompareToolLevel : IComparer
    {
        int IComparer.Compare(Object a, Object b)
        {
            VisionToolLibrary5.LogicalTool toolA = a as VisionToolLibrary5.LogicalTool;
            VisionToolLibrary5.LogicalTool toolB = b as VisionToolLibrary5.LogicalTool;

            ToolType typeA = toolA.ToolType;
            ToolType typeB = toolB.ToolType;

            if (toolA.Equals(toolB))
            {
                return 0;
            }

            // 둘 다 검사 툴인 경우는 검사소서로 정렬
            // 하나가 검사 툴이 아닌 경우, 검사 툴이 아닌 것이 먼저 나오도록 정렬
            if (!SVSToolFactory.IsLogicalTool(typeA) && SVSToolFactory.IsLogicalTool(typeB))
            {
                return -1;
            }
            else if (SVSToolFactory.IsLogicalTool(typeA) && !SVSToolFactory.IsLogicalTool(typeB))
            {
                return 1;
            }

            if (toolA.Level != toolB.Level)
            {
                // The Level difference is returned as is, so Level 2 against Level 5 gives -3 and
                // A sorts first.
                return toolA.Level - toolB.Level;
            }

            // Casting to int drops the fraction, so a Y of 10.9 and a Y of 10.2 tie and X decides
            // the order.
            if ((int)toolA.TopLeftY != (int)toolB.TopLeftY)
            {
                return (int)toolA.TopLeftY - (int)toolB.TopLeftY;
            }

            return (int)toolA.TopLeftX - (int)toolB.TopLeftX;
        }

    }
}
