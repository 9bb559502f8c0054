using System;
using System.Drawing;
using WPFResourceLibrary.Shared;

namespace VisionToolLibrary5
{
    /// <summary>
    /// Edge-position tool: finds the first edge along the ROI in its direction and passes when its
    /// distance from the start lies between DIST_MIN and DIST_MAX. The search runs on the sensor;
    /// the tool holds the settings and the edge of the last run.
    /// </summary>
    public class EdgeLocator : EdgeSearchTool
    {
        /// <summary>
        /// Directions, as ROI sides (DIR_LEFT: the edge is searched from the left) and as the way
        /// the search runs (DIR_LEFT_RIGHT); the names of one direction share one value.
        /// </summary>
        public const int DIR_LEFT = 0;
        public const int DIR_RIGHT = 1;
        public const int DIR_UP = 2;
        public const int DIR_DOWN = 3;
        public const int DIR_LEFT_RIGHT = DIR_LEFT;
        public const int DIR_RIGHT_LEFT = DIR_RIGHT;
        public const int DIR_DOWN_UP = DIR_UP;
        public const int DIR_UP_DOWN = DIR_DOWN;
        public const int EDGE_LEFTTORIGHT = DIR_LEFT_RIGHT;
        public const int EDGE_RIGHTTOLEFT = DIR_RIGHT_LEFT;
        public const int EDGE_DOWNTOUP = DIR_DOWN_UP;
        public const int EDGE_UPTODOWN = DIR_UP_DOWN;

        /// <summary>
        /// Angles of the directions in radians: right to left is S3_PI, down to up S3_PI_2.
        /// </summary>
        public const double S3_PI = Math.PI;
        public const double S3_PI_2 = Math.PI / 2;

        private double maxDistMax;
        private int distValue;
        private PointF edgePosition = new PointF(-1f, -1f);

        public EdgeLocator()
            : base()
        {
            toolType = ToolType.POSITION;
            _toolName = "EdgeTool";
            resultStringParameterList.Add("resX", true);
            resultStringParameterList.Add("resY", true);
        }

        public override string[] AdjustableFlags
        {
            get { return new string[] { "Roi_Adjustable", "ThresholdSearch_Adjustable", "DistMin_Adjustable", "DistMax_Adjustable" }; }
        }

        #region Variables Set/Get
        /// <summary>
        /// The longest distance the ROI allows: its length along the search direction.
        /// </summary>
        public double MAX_DIST_MAX
        {
            get { return maxDistMax; }
            set { maxDistMax = value; UpdateParamsViews(); }
        }

        /// <summary>
        /// Distance of the found edge from the start of the ROI, in the last run.
        /// </summary>
        public int DIST_VALUE
        {
            get { return distValue; }
            set { distValue = value; }
        }

        /// <summary>
        /// Where the edge was found in the last run; (-1,-1) when none was.
        /// </summary>
        public PointF EdgePosition
        {
            get { return edgePosition; }
            set { edgePosition = value; }
        }
        #endregion
    }
}
