namespace VisionToolLibrary5
{
    /// <summary>
    /// What the three edge tools (EdgeLocator, EdgeCount, Calibre) share: the settings of the edge
    /// search along the ROI, their adjustable flags, and the result string's first fields. Each
    /// tool derives from this, not from another, so that PosRectROI tells them apart.
    /// </summary>
    public abstract class EdgeSearchTool : Tool
    {
        private int edgeVariation;
        private int thresholdAss;
        protected int thresholdSearch = 50;
        private int thresholdBar;
        private double distMin;
        private double distMax;
        /// <summary>
        /// Direction of the search across the ROI: EdgeLocator.DIR_LEFT_RIGHT to DIR_UP_DOWN, for
        /// Calibre a DIR_PARAM value.
        /// </summary>
        protected int _direction;

        protected bool EdgeVariation_Adjustable;
        protected bool ThresholdAss_Adjustable;
        protected bool ThresholdSearch_Adjustable;
        protected bool ThresholdBar_Adjustable;
        protected bool DistMin_Adjustable;
        protected bool DistMax_Adjustable;

        protected EdgeSearchTool()
            : base()
        {
            multipleViewFlag = false;
            resultStringParameterList.Clear();
            resultStringParameterList.Add("toolName", true);
            resultStringParameterList.Add("logicResult", true);
            resultStringParameterList.Add("ROI_X", true);
            resultStringParameterList.Add("ROI_Y", true);
            resultStringParameterList.Add("ROI_alpha", true);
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

        /// <summary>
        /// Edge strength, in percent, an edge needs to be found.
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
        #endregion

        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Takes a rename and the inputs and tells the listeners.
        /// </summary>
        public override void ParamChanged(object sender, ParamEventArgs pe)
        {
            NameOrInputChanged(pe);
        }
    }
}
