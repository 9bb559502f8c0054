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
    public class EdgeLocator : Tool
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

        private int edgeVariation;
        private int thresholdAss;
        private int thresholdSearch = 50;
        private int thresholdBar;
        private double distMin;
        private double distMax;
        private double maxDistMax;
        protected int _direction;
        private int distValue;
        private PointF edgePosition = new PointF(-1f, -1f);

        protected bool EdgeVariation_Adjustable;
        protected bool ThresholdAss_Adjustable;
        protected bool ThresholdSearch_Adjustable;
        protected bool ThresholdBar_Adjustable;
        protected bool DistMin_Adjustable;
        protected bool DistMax_Adjustable;

        public EdgeLocator()
            : base()
        {
            toolType = ToolType.POSITION;
            _toolName = "EdgeTool";
            multipleViewFlag = false;
            resultStringParameterList.Clear();
            resultStringParameterList.Add("toolName", true);
            resultStringParameterList.Add("logicResult", true);
            resultStringParameterList.Add("ROI_X", true);
            resultStringParameterList.Add("ROI_Y", true);
            resultStringParameterList.Add("ROI_alpha", true);
            resultStringParameterList.Add("resX", true);
            resultStringParameterList.Add("resY", true);
        }

        public override string[] AdjustableFlags
        {
            get { return new string[] { "Roi_Adjustable", "ThresholdSearch_Adjustable", "DistMin_Adjustable", "DistMax_Adjustable" }; }
        }

        #region Variables Set/Get
        public int EDGE_VARIATION
        {
            get { return edgeVariation; }
            set { edgeVariation = value; UpdateParamsViews(); }
        }

        public int THRESHOLD_ASS
        {
            get { return thresholdAss; }
            set { thresholdAss = value; UpdateParamsViews(); }
        }

        public int THRESHOLD_SEARCH
        {
            get { return thresholdSearch; }
            set { thresholdSearch = value; UpdateParamsViews(); }
        }

        public int THRESHOLD_BAR
        {
            get { return thresholdBar; }
            set { thresholdBar = value; UpdateParamsViews(); }
        }

        public double DIST_MIN
        {
            get { return distMin; }
            set { distMin = value; UpdateParamsViews(); }
        }

        public double DIST_MAX
        {
            get { return distMax; }
            set { distMax = value; UpdateParamsViews(); }
        }

        /// <summary>
        /// The longest distance the ROI allows: its length along the search direction.
        /// </summary>
        public double MAX_DIST_MAX
        {
            get { return maxDistMax; }
            set { maxDistMax = value; UpdateParamsViews(); }
        }

        public int DIRECTION
        {
            get { return _direction; }
            set { _direction = value; UpdateParamsViews(); }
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

        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Takes a rename and the inputs (ParamEventType codes) and tells the listeners.
        /// </summary>
        public override void ParamChanged(object sender, ParamEventArgs pe)
        {
            switch ((ParamEventType)pe.type)
            {
                case ParamEventType.ToolName:
                    string oldName = ToolName;
                    ToolName = (string)pe.value;
                    ActivateToolEvent(new ToolEventArgs(ToolEventTypes.NameChanged, oldName));
                    break;
                case ParamEventType.InputChanged:
                    AddInput(Convert.ToString(pe.value));
                    ActivateToolEvent(new ToolEventArgs(ToolEventTypes.InputChanged, null));
                    break;
                case ParamEventType.RemoveInput:
                    RemoveInput(Convert.ToString(pe.value));
                    ActivateToolEvent(new ToolEventArgs(ToolEventTypes.InputChanged, null));
                    break;
            }
        }
    }
}
