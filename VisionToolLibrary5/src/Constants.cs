/*
 * Fixed sizes shared by the ROI drawing code: a 10 by 10 default thumb, a minimum ROI of 20 by 20,
 * three rotate-thumb distances from the top edge, and a 640 by 480 canvas with a margin of 1.
 */
using System.Windows;
using System.Windows.Controls;

namespace VisionToolLibrary5
{
    internal class Constants
    {
        public readonly static Size DefaultThumbSize = new Size(10, 10);
        public readonly static double RoiMinWidth=20;
        public readonly static double RoiMinHeight=20;
        public readonly static double RotateThumbDistanceFromTop0 = 30;
        public readonly static double RotateThumbDistanceFromTop1 = 15;
        public readonly static double RotateThumbDistanceFromTop2 = 7;
        public readonly static double CanvasWidth = 640;
        public readonly static double CanvasHeight = 480;
        public readonly static double CanvasMinimumMargin = 1;


        /// <summary>
        /// Values for the output panel, whose canvas is 409 tall instead of 480 and whose ROI
        /// limits run from 20 to 40 on each side, with a top margin of 5.
        /// </summary>
        public class OutputPanel
        {
            public readonly static double CanvasHeight = 409;
            public readonly static double CanvasWidth = 640;
            public readonly static double RoiMinWidth = 20;
            public readonly static double RoiMinHeight = 20;
            public readonly static double RoiMaxWidth = 40;
            public readonly static double RoiMaxHeight = 40;
            public readonly static double RoiMarginTop = 5;
        }

    }
}
