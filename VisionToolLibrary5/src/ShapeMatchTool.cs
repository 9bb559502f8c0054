using System;
using System.Collections.Generic;
using System.Windows.Media;
using WPFResourceLibrary.Shared;
using VisionToolLibrary5.Utils;

namespace VisionToolLibrary5
{
    /// <summary>
    /// Shape-match tool: finds a taught contour again, turned and scaled within the given ranges.
    /// COUNTER_MODE picks the locator (0), the counter (1) or the quality check (2). The search itself
    /// runs on the sensor; the tool holds the settings and the results of the last run.
    /// </summary>
    public class ShapeMatchTool : Tool
    {
        /// <summary>
        /// One match: centre x, y, angle in degrees, scale and score in percent, and where the
        /// grasping point was found.
        /// </summary>
        public struct MatchResult
        {
            public int x, y;
            public double alpha;
            public int scale;
            public int score;
            public System.Drawing.Point capturePointFound;
        }

        /// <summary>
        /// How the quality check measures the contours.
        /// </summary>
        public enum SHAPE_QUALITY_METRIC
        {
            VARIATION = 0
        }

        /// <summary>
        /// Spacing of the contour points, passed to the contour helpers.
        /// </summary>
        private const int subsampling = 1;

        private int counterMode = 1;
        private int matchThreshold = 70;
        private int contoursThreshold;
        private SHAPE_QUALITY_METRIC metric = SHAPE_QUALITY_METRIC.VARIATION;
        private int minAngle = -180;
        private int maxAngle = 180;
        private int angleStep = 1;
        private int minScale = 100;
        private int maxScale = 100;
        private int scaleStep = 1;
        private int pyramidDepth;
        private int lowestPyramidLevel;
        private int optimization;
        private int minCount = 1;
        private int maxCount = 10;
        private int minObjDistance;
        private int areaThreshold;
        private int graySensitivity;
        private System.Windows.Point capturePoint;

        private int numberOfMatch;
        private int matchScore;
        private int templateQuality;
        private MatchResult[] results;
        private System.Drawing.Point[] contourPoints;
        private ToolFrame resultFrame;
        /// <summary>
        /// The contour parts taken out of the model, a List of PointCollection, made on first use.
        /// </summary>
        private object removedComponents;

        protected bool Mode_Adjustable;
        protected bool MatchThreshold_Adjustable;
        protected bool ContoursTh_Adjustable;
        protected bool Metric_Adjustable;
        protected bool MinAngle_Adjustable;
        protected bool AngleStep_Adjustable;
        protected bool MinScale_Adjustable;
        protected bool MaxScale_Adjustable;
        protected bool ScaleStep_Adjustable;
        protected bool PyramidDepth_Adjustable;
        protected bool LowestPyramidLevel_Adjustable;
        protected bool Optimization_Adjustable;
        protected bool MinCount_Adjustable;
        protected bool MinObjDistance_Adjustable;
        protected bool AreaTh_Adjustable;
        protected bool GraySensitivity_Adjustable;
        protected bool CapturePoint_Adjustable;

        public ShapeMatchTool()
            : base()
        {
            toolType = ToolType.SHAPEMATCHCOUNTER;
            _toolName = "ShapeMatchTool";
            multipleViewFlag = true;
            resultStringParameterList.Clear();
            resultStringParameterList.Add("toolName", true);
            resultStringParameterList.Add("logicResult", true);
            resultStringParameterList.Add("ROI_X", true);
            resultStringParameterList.Add("ROI_Y", true);
            resultStringParameterList.Add("ROI_alpha", true);
            resultStringParameterList.Add("objNumber", true);
            resultStringParameterList.Add("resX", true);
            resultStringParameterList.Add("resY", true);
            resultStringParameterList.Add("resAlpha", true);
            resultStringParameterList.Add("resScore", true);
            resultStringParameterList.Add("capturePointX", true);
            resultStringParameterList.Add("capturePointY", true);
        }

        /// <summary>
        /// The counter offers the counts and the distance, the quality check its contour settings.
        /// </summary>
        public override string[] AdjustableFlags
        {
            get
            {
                switch (counterMode)
                {
                    case 1:
                        return new string[] { "External_Roi_Adjustable", "MatchThreshold_Adjustable", "MinCount_Adjustable", "MinObjDistance_Adjustable" };
                    case 2:
                        return new string[] { "External_Roi_Adjustable", "MatchThreshold_Adjustable", "ContoursTh_Adjustable", "Metric_Adjustable" };
                    default:
                        return new string[] { "External_Roi_Adjustable", "MatchThreshold_Adjustable" };
                }
            }
        }

        #region SETTINGS
        /// <summary>
        /// Also sets the tool type: 0 locator, 1 counter, 2 quality check; other values keep it.
        /// </summary>
        public int COUNTER_MODE
        {
            get { return counterMode; }
            set
            {
                counterMode = value;
                switch (counterMode)
                {
                    case 0:
                        toolType = ToolType.SHAPEMATCHLOCATOR;
                        break;
                    case 1:
                        toolType = ToolType.SHAPEMATCHCOUNTER;
                        break;
                    case 2:
                        toolType = ToolType.SHAPEMATCHQUALITY;
                        break;
                }
                UpdateParamsViews();
            }
        }

        /// <summary>
        /// Lowest score in percent a match needs.
        /// </summary>
        public int MATCH_THRESHOLD
        {
            get { return matchThreshold; }
            set { matchThreshold = value; UpdateParamsViews(); }
        }

        public int CONTOURS_THRESHOLD
        {
            get { return contoursThreshold; }
            set { contoursThreshold = value; UpdateParamsViews(); }
        }

        public SHAPE_QUALITY_METRIC METRIC
        {
            get { return metric; }
            set { metric = value; UpdateParamsViews(); }
        }

        public int MIN_ANGLE
        {
            get { return minAngle; }
            set { minAngle = value; UpdateParamsViews(); }
        }

        public int MAX_ANGLE
        {
            get { return maxAngle; }
            set { maxAngle = value; UpdateParamsViews(); }
        }

        public int ANGLE_STEP
        {
            get { return angleStep; }
            set { angleStep = value; UpdateParamsViews(); }
        }

        public int MIN_SCALE
        {
            get { return minScale; }
            set { minScale = value; UpdateParamsViews(); }
        }

        public int MAX_SCALE
        {
            get { return maxScale; }
            set { maxScale = value; UpdateParamsViews(); }
        }

        public int SCALE_STEP
        {
            get { return scaleStep; }
            set { scaleStep = value; UpdateParamsViews(); }
        }

        public int PYRAMID_DEPTH
        {
            get { return pyramidDepth; }
            set { pyramidDepth = value; UpdateParamsViews(); }
        }

        public int LOWEST_PYRAMID_LEVEL
        {
            get { return lowestPyramidLevel; }
            set { lowestPyramidLevel = value; UpdateParamsViews(); }
        }

        public int OPTIMIZATION
        {
            get { return optimization; }
            set { optimization = value; UpdateParamsViews(); }
        }

        public int MIN_COUNT
        {
            get { return minCount; }
            set { minCount = value; UpdateParamsViews(); }
        }

        public int MAX_COUNT
        {
            get { return maxCount; }
            set { maxCount = value; UpdateParamsViews(); }
        }

        public int MIN_OBJ_DISTANCE
        {
            get { return minObjDistance; }
            set { minObjDistance = value; UpdateParamsViews(); }
        }

        public int AREA_THRESHOLD
        {
            get { return areaThreshold; }
            set { areaThreshold = value; UpdateParamsViews(); }
        }

        public int GRAY_SENSITIVITY
        {
            get { return graySensitivity; }
            set { graySensitivity = value; UpdateParamsViews(); }
        }

        /// <summary>
        /// The grasping point, in image coordinates.
        /// </summary>
        public System.Windows.Point CAPTURE_POINT
        {
            get { return capturePoint; }
            set { capturePoint = value; UpdateParamsViews(); }
        }

        /// <summary>
        /// The contour parts the user took out of the model; each is a run of contour points.
        /// </summary>
        public List<PointCollection> REMOVED_COMPONENTS
        {
            get
            {
                if (removedComponents == null)
                    removedComponents = new List<PointCollection>();
                return (List<PointCollection>)removedComponents;
            }
            set { removedComponents = value; }
        }

        public int N_REMOVED_POINTS
        {
            get
            {
                int removedPoints = 0;
                foreach (PointCollection component in REMOVED_COMPONENTS)
                    removedPoints += component.Count;
                return removedPoints;
            }
        }

        public int SUBSAMPLING
        {
            get { return subsampling; }
        }
        #endregion

        #region RESULTS
        /// <summary>
        /// Also sets SCORE to the lowest score of the matches, as SVEPatternMatch does; no match
        /// gives 0.
        /// </summary>
        public MatchResult[] Results
        {
            get { return results; }
            set
            {
                results = value;
                int lowest = 0;
                if (results != null && results.Length != 0)
                {
                    lowest = int.MaxValue;
                    foreach (MatchResult match in results)
                        lowest = Math.Min(lowest, match.score);
                }
                matchScore = lowest;
            }
        }

        public int NUM_MATCH
        {
            get { return numberOfMatch; }
            set { numberOfMatch = value; }
        }

        public int SCORE
        {
            get { return matchScore; }
        }

        public int TEMPLATE_QUALITY
        {
            get { return templateQuality; }
            set { templateQuality = value; }
        }

        public System.Drawing.Point[] CONTOUR_POINTS
        {
            get { return contourPoints; }
            set { contourPoints = value; }
        }

        /// <summary>
        /// The image of the found shape, one palette index per pixel.
        /// </summary>
        public ToolFrame ResultFrame
        {
            get { return resultFrame; }
            set { resultFrame = value; }
        }
        #endregion

        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Takes the changes of the shape-match views (codes in ParamCodes.cs) and raises a tool
        /// event with the same code and the new value; a rename raises event 3 with the old name.
        /// </summary>
        public override void ParamChanged(object sender, ParamEventArgs pe)
        {
            if (NameOrInputChanged(pe))
                return;
            switch (pe.type)
            {
                case 9:
                    matchThreshold = Convert.ToInt32(pe.value);
                    break;
                case 12:
                    minCount = Convert.ToInt32(pe.value);
                    break;
                case 13:
                    maxCount = Convert.ToInt32(pe.value);
                    break;
                case 14:
                    minObjDistance = Convert.ToInt32(pe.value);
                    break;
                case 57:
                    contoursThreshold = Convert.ToInt32(pe.value);
                    break;
                case 58:
                    SelectAllComponents(Convert.ToInt32(pe.value) == 1);
                    break;
                case 59:
                    metric = (SHAPE_QUALITY_METRIC)Convert.ToInt32(pe.value);
                    break;
                case 10:
                    break;
                default:
                    return;
            }
            ActivateToolEvent(new ToolEventArgs(pe.type, pe.value));
        }

        // Puts every contour part back into the model, or takes them all out. Kept apart from ParamChanged
        // because the parts are WPF point collections: the other parameters change without WPF.
        private void SelectAllComponents(bool all)
        {
            if (all)
                REMOVED_COMPONENTS.Clear();
            else
                REMOVED_COMPONENTS = ContoursUtil.PointArrayToConnectedComponentList(contourPoints, subsampling);
        }
    }
}
