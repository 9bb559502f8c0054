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
    public class EdgeCount : EdgeSearchTool
    {
        private int countMin = 1;
        private int countMax = 10;
        private PointF[] edgePositions;

        protected bool CountMin_Adjustable;
        protected bool CountMax_Adjustable;

        public EdgeCount()
            : base()
        {
            toolType = ToolType.EDGECOUNT;
            _toolName = "EdgeCountTool";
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

        /// <summary>
        /// Takes the changes of the edge-count view (ParamTypes) and raises a tool event with the
        /// same code and the new value; a rename raises event 3 with the old name.
        /// </summary>
        public override void ParamChanged(object sender, ParamEventArgs pe)
        {
            switch ((ParamTypes)pe.type)
            {
                case ParamTypes.TOOL_NAME_CHANGE:
                    NameOrInputChanged(pe);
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
