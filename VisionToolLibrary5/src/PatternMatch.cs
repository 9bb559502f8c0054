using System;
using System.Runtime.InteropServices;

using WPFResourceLibrary.Shared;
using VisionToolLibrary5.Utils;

using System.Windows.Media;
using System.Windows;

using DateTime = System.DateTime;
using System.Collections.Generic;

namespace VisionToolLibrary5
{
    /// <summary>
    /// PatternMatch Tool with contours finding visualization
    /// </summary>
    public class PatternMatch : Tool
    {
        #region EDGE-BASED PATTERN_MATCH ALGORITHM

        /// <summary>
        /// Describe each found pattern in the input image with its rigid transformations and its relative matching score
        /// </summary>
        public struct MatchResult
        {
            /// <summary>
            /// Horizontal Translation
            /// </summary>
            public int x;
            /// <summary>
            /// Vertical Translation
            /// </summary>
            public int y;
            /// <summary>
            /// Angle of Rotation
            /// </summary>
            public double alpha;
            /// <summary>
            /// Matching score expressing the similarity between input model and found pattern
            /// </summary>
            public double score;
            /// <summary>
            /// X Start Point of the Bounding Box
            /// </summary>
            public int x_start;
            /// <summary>
            /// Y Start Point of the Bounding Box
            /// </summary>
            public int y_start;
            /// <summary>
            /// X End Point of the Bounding Box
            /// </summary>
            public int x_end;
            /// <summary>
            /// Y End Point of the Bounding Box
            /// </summary>
            public int y_end;
        }

        /// <summary>
        /// Contains the casted features
        /// </summary>
        public struct Feature
        {
            /// <summary>
            /// Precision to Pixel * 8
            /// </summary>
            public int x;
            /// <summary>
            /// Precision to Pixel * 8
            /// </summary>
            public int y;
            /// <summary>
            /// Value of the Luminance Gradient Vector
            /// </summary>
            public int value;
        }

        #endregion

        /// <summary>
        /// Threshold value for corners in feature extraction
        /// </summary>
        private float fThr = 0.8f;
        /// <summary>
        /// Minimum distance between two corners in feature extraction
        /// </summary>
        private int nDistance;
        /// <summary>
        /// Maximum feature number in feature extraction
        /// </summary>
        private int nFeatureMax;
        /// <summary>
        /// Threshold value for refinement points in Second Iteration
        /// </summary>
        private float fElectionThr = 0.25f;
        /// <summary>
        /// Threshold value for matching points in Third Iteration
        /// </summary>
        private float fCorrelationThr = 0.75f;
        /// <summary>
        /// Maximum repetition of Harris step for model features
        /// </summary>
        private uint nHarrisMaxModel;
        /// <summary>
        /// Counter Mode flag
        /// </summary>
        private int nCounterMode = 1;
        /// <summary>
        /// MIN COUNT value
        /// </summary>
        private int minCount = 1;
        /// <summary>
        /// MAX COUNT value
        /// </summary>
        private int maxCount = 10;
        /// <summary>
        /// MIN_ANGLE value
        /// </summary>
        private float minAngle = -180;
        /// <summary>
        /// MAX_ANGLE value
        /// </summary>
        private float maxAngle = 180;

        /// <summary>
        /// Number of match found
        /// </summary>
        private int numberOfMatch;
        /// <summary>
        /// Number of extracted features from model
        /// </summary>
        private int numberOfFeatures;

        /// <summary>
        /// Score obtained by best match found
        /// </summary>
        private double matchScore;
        /// <summary>
        /// Quality and speed values
        /// </summary>
        private int qualitySpeed;
        /// <summary>
        /// Template quality
        /// </summary>
        private int templateQuality;

        /// <summary>
        /// Constant 1 exposed through SUBSAMPLING and passed to the contour helpers as their
        /// spacing value.
        /// </summary>
        private const int subsampling = 1;

        /// <summary>
        /// List of found results
        /// </summary>
        private MatchResult[] results;
        /// <summary>
        /// List of extracted features from model
        /// </summary>
        private Feature[] features;

        /// <summary>
        /// Number of found contour points
        /// </summary>
        private int numberOfContourPoints;
        /// <summary>
        /// List of found contour points
        /// </summary>
        private System.Drawing.Point[] contourPoints;

        private int numberOfTemplateContourPoints;
        private System.Drawing.Point[] templateContourPoints;

        /// <summary>
        /// List of Removed Contour Points
        /// </summary>
        private List<PointCollection> removedConnectedComponents;

        protected bool FThr_Adjustable;
        protected bool NDistance_Adjustable;
        protected bool NFeaturesMax_Adjustable;
        protected bool FElectionThreshold_Adjustable;
        protected bool FCorrelationThreshold_Adjustable;
        protected bool NCounterMode_Adjustable;
        protected bool MinCount_Adjustable;
        protected bool MaxCount_Adjustable;
        protected bool MinAngle_Adjustable;
        protected bool MaxAngle_Adjustable;
        protected bool QualitySpeed_Adjustable;

        /// <summary>
        /// Both constructors set the same tool type, input limits and result fields; keep them in
        /// step when one changes.
        /// </summary>
        public PatternMatch()
        {
            toolType = ToolType.PATTERN_MATCH;
            _toolName = "PatternMatchTool";
            multipleViewFlag = false;
            maxNumberOfInputs = 0;
            minNumberOfInputs = 0;


            removedConnectedComponents = new List<PointCollection>();

            // Clearing first replaces whatever result fields the base constructor registered, so
            // only these ten are reported.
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
        }

        public PatternMatch(ROI roi, ParamView[] calibreParams) : base(roi, calibreParams)
        {
            toolType = ToolType.PATTERN_MATCH;
            _toolName = "PatternMatchTool";
            multipleViewFlag = false;
            maxNumberOfInputs = 0;
            minNumberOfInputs = 0;


            removedConnectedComponents = new List<PointCollection>();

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
        }

        /// <summary>
        /// Returns list of parameters adjustable online
        /// </summary>
        public override string[] AdjustableFlags
        {
            get
            {
                // Only these five flags are offered for online adjustment; the other *_Adjustable
                // fields are not listed here.
                return new string[] { "External_Roi_Adjustable", "FThr_Adjustable", "FCorrelationThreshold_Adjustable", "MinAngle_Adjustable", "QualitySpeed_Adjustable" };
            }
        }

        /// <summary>
        /// Template Quality getter and setter
        /// </summary>
        public int TEMPLATE_QUALITY
        {
            get
            {
                return templateQuality;
            }
            set
            {
                templateQuality = value;
            }
        }

        /// <summary>
        /// Quality Speed getter and setter
        /// </summary>
        public int QUALITY_SPEED
        {
            get
            {
                return qualitySpeed;
            }
            set
            {
                qualitySpeed = value;
            }
        }

        /// <summary>
        /// Min Angle getter and setter
        /// </summary>
        public float MIN_ANGLE
        {
            get
            {
                return minAngle;
            }
            set
            {
                minAngle = value;
            }
        }

        /// <summary>
        /// Max Angle getter and setter
        /// </summary>
        public float MAX_ANGLE
        {
            get
            {
                return maxAngle;
            }
            set
            {
                maxAngle = value;
            }
        }

        /// <summary>
        /// Score getter and setter
        /// </summary>
        public double SCORE
        {
            get
            {
                return matchScore;
            }
            set
            {
                matchScore = value;
            }
        }

        /// <summary>
        /// Features list getter and setter
        /// </summary>
        public Feature[] Features
        {
            set
            {
                features = value;
                // NUM_FEATURES is kept in step only when the array is replaced through this
                // setter; changing elements in place leaves the count alone.
                numberOfFeatures = (features != null) ? features.Length : 0;
            }
            get
            {
                return features;
            }
        }

        /// <summary>
        /// Results list getter and setter
        /// </summary>
        public MatchResult[] Results
        {
            set
            {
                results = value;
                // An empty or null array leaves SCORE at 0, so a run with no matches never reports
                // a score above zero.
                double best = 0;
                if (results != null && results.Length != 0)
                {
                    // Keeps the highest score, so SCORE holds the best match; scores of 0.9, 0.7
                    // and 0.8 give 0.9.
                    best = double.MinValue;
                    foreach (MatchResult m in results)
                    {
                        double score = m.score;
                        if (score > best)
                            best = score;
                        Console.WriteLine("Score: " + m.score + " " + score + " " + best);

                    }
                }
                SCORE = best;
                // NUM_MATCH is refreshed only here, so it stays in step with Results only when the
                // array is replaced through this setter.
                numberOfMatch = (results != null) ? results.Length : 0;
            }
            get
            {
                return results;
            }
        }

        /// <summary>
        /// Contour Points getter and setter
        /// </summary>
        public System.Drawing.Point[] CONTOUR_POINTS
        {
            set
            {
                contourPoints = value;
                // NUM_CONTOUR_POINTS follows the array only through this setter; a null array
                // gives a count of 0.
                numberOfContourPoints = (contourPoints != null) ? contourPoints.Length : 0;
            }
            get
            {
                return contourPoints;
            }
        }

        /// <summary>
        /// Template Contour Points getter and setter
        /// </summary>
        public System.Drawing.Point[] TEMPLATE_CONTOUR_POINTS
        {
            set
            {
                templateContourPoints = value;
                // The template contour count is refreshed only here; a null array gives 0.
                numberOfTemplateContourPoints = (templateContourPoints != null) ? templateContourPoints.Length : 0;
            }
            get
            {
                return templateContourPoints;
            }
        }

        /// <summary>
        /// Number of Features getter
        /// </summary>
        public int NUM_FEATURES
        {
            get
            {
                return numberOfFeatures;
            }
        }

        /// <summary>
        /// Number of Matches getter
        /// </summary>
        public int NUM_MATCH
        {
            get
            {
                return numberOfMatch;
            }
        }

        /// <summary>
        /// Number of Contour Points getter
        /// </summary>
        public int NUM_CONTOUR_POINTS
        {
            get
            {
                return numberOfContourPoints;
            }
        }

        /// <summary>
        /// MIN_COUNT getter and setter
        /// </summary>
        public int MIN_COUNT
        {
            set
            {
                minCount = value;
                // Every non-null parameter view is told to refresh so the displayed value matches
                // the new field; the other numeric setters below follow the same pattern.
                foreach (ParamView p in _toolParams)
                    if (p != null)
                        p.UpdateValue(EventType.PARAM_CHANGED);
            }
            get
            {
                return minCount;
            }
        }

        /// <summary>
        /// MAX_COUNT getter and setter
        /// </summary>
        public int MAX_COUNT
        {
            set
            {
                maxCount = value;
                foreach (ParamView p in _toolParams)
                    if (p != null)
                        p.UpdateValue(EventType.PARAM_CHANGED);
            }
            get
            {
                return maxCount;
            }
        }

        /// <summary>
        /// F_THR getter and setter
        /// </summary>
        public float F_THR
        {
            set
            {
                fThr = value;
                foreach (ParamView p in _toolParams)
                    if (p != null)
                        p.UpdateValue(EventType.PARAM_CHANGED);
            }
            get
            {
                return fThr;
            }
        }

        /// <summary>
        /// N_DISTANCE getter and setter
        /// </summary>
        public int N_DISTANCE
        {
            set
            {
                nDistance = value;
                foreach (ParamView p in _toolParams)
                    if (p != null)
                        p.UpdateValue(EventType.PARAM_CHANGED);
            }
            get
            {
                return nDistance;
            }
        }

        /// <summary>
        /// N_FEATURE_MAX getter and setter
        /// </summary>
        public int N_FEATURE_MAX
        {
            set
            {
                nFeatureMax = value;
                foreach (ParamView p in _toolParams)
                    if (p != null)
                        p.UpdateValue(EventType.PARAM_CHANGED);
            }
            get
            {
                return nFeatureMax;
            }
        }

        /// <summary>
        /// F_ELECTION_THR getter and setter
        /// </summary>
        public float F_ELECTION_THR
        {
            set
            {
                fElectionThr = value;
                foreach (ParamView p in _toolParams)
                    if (p != null)
                        p.UpdateValue(EventType.PARAM_CHANGED);

            }
            get
            {
                return fElectionThr;
            }
        }

        /// <summary>
        /// F_CORRELATION_THR getter and setter
        /// </summary>
        public float F_CORRELATION_THR
        {
            set
            {
                fCorrelationThr = value;
                foreach (ParamView p in _toolParams)
                    if (p != null)
                        p.UpdateValue(EventType.PARAM_CHANGED);
            }
            get
            {
                return fCorrelationThr;
            }
        }

        /// <summary>
        /// N_COUNTER_MODE getter and setter
        /// </summary>
        public int N_COUNTER_MODE
        {
            set
            {
                nCounterMode = value;

                // Values other than 0 and 1 are stored but leave toolType at whatever it held
                // before.
                switch (nCounterMode)
                {
                    case 0:
                        toolType = ToolType.NEWPATTERN_MATCH;
                        break;
                    case 1:
                        toolType = ToolType.PATTERN_MATCH;
                        break;
                }

                foreach (ParamView p in _toolParams)
                    if (p != null)
                        p.UpdateValue(EventType.PARAM_CHANGED);
            }
            get
            {
                return nCounterMode;
            }
        }

        /// <summary>
        /// N_HARRIS_MAX_MODEL getter and setter
        /// </summary>
        public uint N_HARRIS_MAX_MODEL
        {
            set
            {
                nHarrisMaxModel = value;
                foreach (ParamView p in _toolParams)
                    if (p != null)
                        p.UpdateValue(EventType.PARAM_CHANGED);
            }
            get
            {
                return nHarrisMaxModel;
            }
        }

        /// <summary>
        /// Returns the number of removed points
        /// </summary>
        public int N_REMOVED_POINTS
        {
            get
            {
                int removedPoints = 0;
                // Counts points over all removed components; an empty list gives 0.
                foreach (PointCollection p in removedConnectedComponents)
                    removedPoints += p.Count;
                return removedPoints;
            }
        }

        /// <summary>
        /// Removed Connected Components getter and setter
        /// </summary>
        public List<PointCollection> REMOVED_COMPONENTS
        {
            get
            {
                return removedConnectedComponents;
            }
            set
            {
                removedConnectedComponents = value;
            }
        }

        /// <summary>
        /// SUBSAMPLING getter
        /// </summary>
        public int SUBSAMPLING
        {
            get
            {
                return subsampling;
            }
        }

        /// <summary>
        /// Handles change in parameters. It stores the new value of the selected parameter and notifies the change.
        /// </summary>
        /// <param name="pe"> params view eventargs </param>
        public override void ParamChanged(object sender, ParamEventArgs pe)
        {
            switch (pe.type)
            {
                case ParamEventArgs.TOOLNAME:
                    // The old name is captured before assignment so listeners can find entries
                    // still keyed by it.
                    string beforeConvertToolName = ToolName;
                    ToolName = (string)pe.value;
                    ToolEventArgs teArg = new ToolEventArgs(ToolEventType.TOOLNAME_CHANGED, beforeConvertToolName);
                    //activate event to change its id in results and parameter string
                    ActivateToolEvent(teArg);
                    break;
                // FThr
                case ParamEventArgs.FTHR:
                    // The ParamChanged cases write straight to the fields, so unlike the public
                    // setters they do not call UpdateValue on the parameter views.
                    fThr = Convert.ToSingle(pe.value);
                    teArg = new ToolEventArgs(ToolEventType.F_THR_CHANGED, fThr);
                    ActivateToolEvent(teArg);
                    break;
                // QualitySpeed
                case ParamEventArgs.QUALITYSPEED:
                    qualitySpeed = Convert.ToInt32(pe.value);
                    teArg = new ToolEventArgs(ToolEventType.QUALITY_SPEED_CHANGED, qualitySpeed);
                    ActivateToolEvent(teArg);
                    break;
                // NFeaturesMax
                case ParamEventArgs.NFEATUREMAX:
                    nFeatureMax = Convert.ToInt32(pe.value);
                    teArg = new ToolEventArgs(ToolEventType.N_FEATURES_MAX_CHANGED, nFeatureMax);
                    ActivateToolEvent(teArg);
                    break;
                // FElectionThreshold
                case ParamEventArgs.FELECTIONTHRESHOLD:
                    fElectionThr = Convert.ToSingle(pe.value);
                    teArg = new ToolEventArgs(ToolEventType.F_ELECTION_THRESHOLD_CHANGED, fElectionThr);
                    ActivateToolEvent(teArg);
                    break;
                // FCorrelationThreshold
                case ParamEventArgs.FCORRELATIONTHRESHOLD:
                    fCorrelationThr = Convert.ToSingle(pe.value);
                    teArg = new ToolEventArgs(ToolEventType.F_CORRELATION_THRESHOLD_CHANGED, fCorrelationThr);
                    ActivateToolEvent(teArg);
                    break;
                // NHARRIS
                case ParamEventArgs.NHARRIS:
                    // This case stores nothing and only raises the event with a null payload.
                    teArg = new ToolEventArgs(ToolEventType.N_HARRIS_CHANGED, null);
                    ActivateToolEvent(teArg);
                    break;
                // NCounterMode
                case ParamEventArgs.NCOUNTERMODE:
                    // Like the N_COUNTER_MODE setter, this path switches toolType between
                    // PATTERN_MATCH and NEWPATTERN_MATCH.
                    nCounterMode = Convert.ToInt32(pe.value);
                    if (nCounterMode == 0)
                        toolType = ToolType.NEWPATTERN_MATCH;
                    else if (nCounterMode == 1)
                        toolType = ToolType.PATTERN_MATCH;
                    teArg = new ToolEventArgs(ToolEventType.N_COUNTER_MODE_CHANGED, nCounterMode);
                    ActivateToolEvent(teArg);
                    break;
                // NHarrisMaxModel
                case ParamEventArgs.NHARRISMAXMODEL:
                    nHarrisMaxModel = Convert.ToUInt32(pe.value);
                    teArg = new ToolEventArgs(ToolEventType.N_HARRIS_MAX_MODEL_CHANGED, nHarrisMaxModel);
                    ActivateToolEvent(teArg);
                    break;
                // MinCount
                case ParamEventArgs.MINCOUNT:
                    minCount = Convert.ToInt32(pe.value);
                    teArg = new ToolEventArgs(ToolEventType.MIN_COUNT_CHANGED, minCount);
                    ActivateToolEvent(teArg);
                    break;
                // MaxCount
                case ParamEventArgs.MAXCOUNT:
                    maxCount = Convert.ToInt32(pe.value);
                    teArg = new ToolEventArgs(ToolEventType.MAX_COUNT_CHANGED, maxCount);
                    ActivateToolEvent(teArg);
                    break;
                // MaxAngle
                case ParamEventArgs.MAXANGLE:
                    // The value goes through Convert.ToInt32, so a fractional angle is rounded
                    // before it is stored in the float field; 12.6 becomes 13.
                    maxAngle = Convert.ToInt32(pe.value);
                    teArg = new ToolEventArgs(ToolEventType.MAX_ANGLE_CHANGED, maxAngle);
                    ActivateToolEvent(teArg);
                    break;
                // MinAngle
                case ParamEventArgs.MINANGLE:
                    // Also rounded to a whole degree.
                    minAngle = Convert.ToInt32(pe.value);
                    teArg = new ToolEventArgs(ToolEventType.MIN_ANGLE_CHANGED, minAngle);
                    ActivateToolEvent(teArg);
                    break;
                case ParamEventArgs.GRAYINPUT:
                    {
                        // Inputs are identified by their string form; AddInput and RemoveInput get
                        // the converted value.
                        string input = Convert.ToString(pe.value);
                        AddInput(input);
                        //assembly manager send the notification when the action is completed correctly
                        teArg = new ToolEventArgs(ToolEventType.ASSEMBLY_MANAGER, null);
                        ActivateToolEvent(teArg);
                        break;
                    }
                case ParamEventArgs.REMOVEGRAYINPUT:
                    {
                        string input = Convert.ToString(pe.value);
                        RemoveInput(input);
                        //assembly manager send the notification when the action is completed correctly
                        teArg = new ToolEventArgs(ToolEventType.ASSEMBLY_MANAGER, null);
                        ActivateToolEvent(teArg);
                        break;
                    }
            }
        }

        /// <summary>
        /// Set ROI visible disabled
        /// </summary>
        public override bool ROIVisibleEnabled
        {
            set
            {
                base.ROIVisibleEnabled = value;
                // The ROI is shown only in pre-run mode 1, even when the base visibility is set to
                // true.
                ToolRoi.Visible = (value && PreRunMode == 1);
            }
        }

        /// <summary>
        /// Displays PatternMatch.
        /// </summary>
        /// <returns> An empty string </returns>
        public override string ToString()
        {
            // Returns an empty string, so this tool contributes no text where ToString is used.
            return "";
        }

        public override void RoiChanged(object sender, ROIEventArgs re)
        {
            switch (re._eventType)
            {
                // In case of modification of the ROI,
                // maximum speed is forced to avoid results invalidation
                case 0:
                    // Event type 0 forces qualitySpeed to 0 before the base handler runs, so the
                    // base sees the reset value.
                    qualitySpeed = 0;
                    break;
            }
            base.RoiChanged(sender, re);
        }
    }
}
