using System.Drawing;
using WPFResourceLibrary.Shared;

namespace VisionToolLibrary5
{
    /// <summary>
    /// Caliper tool: measures the distance between two edges across the ROI and passes when the
    /// measure (VALORE_CALIBRO) is within TOLLERANCE of the expected range. The measure runs on the
    /// sensor; the tool holds the settings and the result of the last run.
    /// </summary>
    public class Calibre : EdgeSearchTool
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

        private double maxDistMax;
        private double tollerance;
        private int tipoCalibro;
        private int valoreCalibro;
        private PointF[] positions;

        protected bool Tollerance_Adjustable;
        protected bool TipoCalibro_Adjustable;

        public Calibre()
            : base()
        {
            toolType = ToolType.WIDTH;
            _toolName = "CalibreTool";
        }

        public override string[] AdjustableFlags
        {
            get { return new string[] { "Roi_Adjustable", "DistMin_Adjustable", "DistMax_Adjustable", "Tollerance_Adjustable" }; }
        }

        #region Variables Set/Get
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
    }
}
