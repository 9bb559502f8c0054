using System;
using System.Drawing;
using WPFResourceLibrary.Shared;

namespace VisionToolLibrary5
{
    /// <summary>
    /// Edge-count tool: counts the edges found along the ROI in its direction and passes when the
    /// count lies between COUNT_MIN and COUNT_MAX. The search runs on the sensor; the tool holds the
    /// settings and the edges of the last run.
    /// </summary>
    public class EdgeCount : Tool
    {
        private int countMin = 1;
        private int countMax = 10;
        private int edgeVariation;
        private int thresholdAss;
        private int thresholdSearch = 50;
        private int thresholdBar;
        private double distMin;
        private double distMax;
        /// <summary>
        /// Direction of the search across the ROI, EdgeLocator.DIR_LEFT_RIGHT to DIR_UP_DOWN.
        /// </summary>
        protected int _direction;
        private PointF[] edgePositions;

        protected bool CountMin_Adjustable;
        protected bool CountMax_Adjustable;
        protected bool EdgeVariation_Adjustable;
        protected bool ThresholdAss_Adjustable;
        protected bool ThresholdSearch_Adjustable;
        protected bool ThresholdBar_Adjustable;
        protected bool DistMin_Adjustable;
        protected bool DistMax_Adjustable;

        public EdgeCount()
            : base()
        {
            toolType = ToolType.EDGECOUNT;
            _toolName = "EdgeCountTool";
            multipleViewFlag = false;
            resultStringParameterList.Clear();
            resultStringParameterList.Add("toolName", true);
            resultStringParameterList.Add("logicResult", true);
            resultStringParameterList.Add("ROI_X", true);
            resultStringParameterList.Add("ROI_Y", true);
            resultStringParameterList.Add("ROI_alpha", true);
            resultStringParameterList.Add("pointsNum", true);
        }

        public override string[] AdjustableFlags
        {
            get { return new string[] { "Roi_Adjustable", "CountMin_Adjustable", "CountMax_Adjustable", "ThresholdSearch_Adjustable" }; }
        }

        #region Variables Set/Get
        public int COUNT_MIN
        {
            get { return countMin; }
            set { countMin = value; UpdateParamsViews(); }
        }

        public int COUNT_MAX
        {
            get { return countMax; }
            set { countMax = value; UpdateParamsViews(); }
        }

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

        /// <summary>
        /// Edge strength, in percent, an edge needs to be counted.
        /// </summary>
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

        public int DIRECTION
        {
            get { return _direction; }
            set { _direction = value; UpdateParamsViews(); }
        }

        /// <summary>
        /// The edges found in the last run; null when none were sent.
        /// </summary>
        public PointF[] EdgePositions
        {
            get { return edgePositions; }
            set { edgePositions = value; }
        }

        /// <summary>
        /// Number of edges found in the last run.
        /// </summary>
        public int EDGE_COUNT
        {
            get { return edgePositions == null ? 0 : edgePositions.Length; }
        }
        #endregion

        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Takes the changes of the edge-count view (ParamTypes) and raises a tool event with the
        /// same code and the new value; a rename raises event 3 with the old name.
        /// </summary>
        public override void ParamChanged(object sender, ParamEventArgs pe)
        {
            switch ((ParamTypes)pe.type)
            {
                case ParamTypes.TOOL_NAME_CHANGE:
                    string oldName = ToolName;
                    ToolName = (string)pe.value;
                    ActivateToolEvent(new ToolEventArgs(ToolEventType.TOOLNAME_CHANGED, oldName));
                    return;
                case ParamTypes.MIN_COUNT_CHANGE:
                    countMin = Convert.ToInt32(pe.value);
                    break;
                case ParamTypes.MAX_COUNT_CHANGE:
                    countMax = Convert.ToInt32(pe.value);
                    break;
                case ParamTypes.THRESHOLD_SEARCH_CHANGE:
                    thresholdSearch = Convert.ToInt32(pe.value);
                    break;
                case ParamTypes.DELETE_TOOL:
                    break;
                default:
                    return;
            }
            ActivateToolEvent(new ToolEventArgs(pe.type, pe.value));
        }
    }
}
