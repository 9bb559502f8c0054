using System;
using System.Drawing;
using WPFResourceLibrary.Shared;

namespace VisionToolLibrary5
{
    /// <summary>
    /// Caliper tool: measures the distance between two edges across the ROI and passes when the
    /// measure (VALORE_CALIBRO) is within TOLLERANCE of the expected range. The measure runs on the
    /// sensor; the tool holds the settings and the result of the last run.
    /// </summary>
    public class Calibre : Tool
    {
        /// <summary>
        /// Measuring direction: across the ROI from left to right (0 degrees) or from top to bottom
        /// (90 degrees).
        /// </summary>
        public enum DIR_PARAM
        {
            LEFT_RIGHT = 0,
            TOP_BOTTOM = 1
        }

        private int edgeVariation;
        private int thresholdAss;
        private int thresholdSearch = 50;
        private int thresholdBar;
        private double distMin;
        private double distMax;
        private double maxDistMax;
        private double tollerance;
        private int tipoCalibro;
        protected int _direction;
        private int valoreCalibro;
        private PointF[] positions;

        protected bool EdgeVariation_Adjustable;
        protected bool ThresholdAss_Adjustable;
        protected bool ThresholdSearch_Adjustable;
        protected bool ThresholdBar_Adjustable;
        protected bool DistMin_Adjustable;
        protected bool DistMax_Adjustable;
        protected bool Tollerance_Adjustable;
        protected bool TipoCalibro_Adjustable;

        public Calibre()
            : base()
        {
            toolType = ToolType.WIDTH;
            _toolName = "CalibreTool";
            multipleViewFlag = false;
            resultStringParameterList.Clear();
            resultStringParameterList.Add("toolName", true);
            resultStringParameterList.Add("logicResult", true);
            resultStringParameterList.Add("ROI_X", true);
            resultStringParameterList.Add("ROI_Y", true);
            resultStringParameterList.Add("ROI_alpha", true);
        }

        public override string[] AdjustableFlags
        {
            get { return new string[] { "Roi_Adjustable", "DistMin_Adjustable", "DistMax_Adjustable", "Tollerance_Adjustable" }; }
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

        public double MAX_DIST_MAX
        {
            get { return maxDistMax; }
            set { maxDistMax = value; UpdateParamsViews(); }
        }

        public double TOLLERANCE
        {
            get { return tollerance; }
            set { tollerance = value; UpdateParamsViews(); }
        }

        public int TIPO_CALIBRO
        {
            get { return tipoCalibro; }
            set { tipoCalibro = value; UpdateParamsViews(); }
        }

        /// <summary>
        /// A DIR_PARAM value.
        /// </summary>
        public int DIRECTION
        {
            get { return _direction; }
            set { _direction = value; UpdateParamsViews(); }
        }

        /// <summary>
        /// The measure of the last run.
        /// </summary>
        public int VALORE_CALIBRO
        {
            get { return valoreCalibro; }
            set { valoreCalibro = value; }
        }

        /// <summary>
        /// The edges the last measure was taken between.
        /// </summary>
        public PointF[] Positions
        {
            get { return positions; }
            set { positions = value; }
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
