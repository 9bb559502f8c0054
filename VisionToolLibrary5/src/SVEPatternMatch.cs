/*
 * Holds the settings and results of a pattern-match tool: minimum quality, quality/speed setting,
 * count range, counter mode and the latest match arrays. Results are pushed in from outside, and
 * setting them also sets SCORE to the lowest match score. Property setters store a value and then
 * refresh every attached view with code 3. ParamChanged writes the same fields directly and raises
 * a tool event instead. The counter mode decides the tool type and which adjustable flags are
 * offered.
 */
using WPFResourceLibrary.Shared;
using System.Windows;
using System.Windows.Controls;
using System;


namespace VisionToolLibrary5
{
    public class SVEPatternMatch : Tool
    {
        /// <summary>
        /// Default settings until a parameter change or property setter replaces them.
        /// </summary>
        private int numberOfMatch = 0;
        private double matchScore = 0;
        private int templateQuality = 0;

        private int nCounterMode = 1;
        private int minCount = 1;
        private int maxCount = 10;
        private int qualSpeed = 400;
        private int qualMin = 150;

        /// <summary>
        /// results holds the matches shown by SVEPMRoi. badMatches is plain storage filled through
        /// BadResults.
        /// </summary>
        MatchResult[] results, badMatches;
        protected bool QualMin_Adjustable = false;
        protected bool QualSpeed_Adjustable = false;
        protected bool MinCount_Adjustable = false;
        protected bool MaxCount_Adjustable = false;
        protected bool NCounterMode_Adjustable = false;


        public SVEPatternMatch() :
            base()
        {
            _toolName = "PatternMatchTool";
			multipleViewFlag=true;

            // The base list is emptied first, so only these ten result keys, all enabled, remain
            // for this tool.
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

        public SVEPatternMatch(ROI roi, ParamView[] calibreParams) :
            base(roi, calibreParams)
        {
            _toolName = "PatternMatchTool";
			multipleViewFlag=true;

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

        public override String[] AdjustableFlags
        {
            // This list replaces the base list entirely, so flags such as Input_Adjustable or
            // Name_Adjustable are not offered here. Mode 0 gives three flags. Any other mode,
            // including values other than 1, adds MinCount_Adjustable.
            get
            {
                switch (N_COUNTER_MODE)
                {
                     case 0:
                        return new String[]{
                            "External_Roi_Adjustable",
                            "QualMin_Adjustable",
                            "QualSpeed_Adjustable"
                        };
                    default:
                        return new String[]{
                            "External_Roi_Adjustable",
                            "QualMin_Adjustable",
                            "QualSpeed_Adjustable",
            "MinCount_Adjustable"
                        };
                }
            }
        }

        public int TEMPLATE_QUALITY {
            get
            {
                return templateQuality;                
            }
            set
            {
                templateQuality = value;              
            }
        }

        public MatchResult[] Results
        {
            get
            {
                return results;
            }
            set
            {
                // A null array is not accepted, because Length is read next.
                results = value;
                double tmp = 0;
                // SCORE becomes the lowest score, with 100 as a ceiling. For example, scores 92,
                // 78.5 and 99 give 78.5, while a single score of 120 gives 100. An empty array
                // gives 0.
                if (results.Length != 0)
                {
                    tmp = 100;
                    foreach (MatchResult res in results)
                    {
                        if (res.score < tmp)
                            tmp = res.score;
                    }
                }
                SCORE = tmp;
            }
        }

        public MatchResult[] BadResults
        {
            get
            {
                 
                // Unlike Results, setting this array does not touch SCORE.
                return badMatches;
            }
            set
            {
                badMatches = value;
            }
        }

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

        public int  NUM_MATCH
        {
            get
            {
                return numberOfMatch;
            }
            set
            {
                // Each count and quality setter stores its value as given, with no range checks.
                // MIN_COUNT is not compared against MAX_COUNT. Every view is then refreshed with
                // code 3.
                numberOfMatch = value;
                
                foreach (ParamView param in _toolParams)
                {
                    if (param != null)
                        param.UpdateValue(3);
                }
            }
        }

        public int MIN_COUNT
        {
            get
            {
                return minCount;
            }
            set
            {
                minCount = value;

                foreach (ParamView param in _toolParams)
                {
                    if (param != null)
                        param.UpdateValue(3);
                }
            }
        }

        public int MAX_COUNT
        {
            get
            {
                return maxCount;
            }
            set
            {
                maxCount = value;

                foreach (ParamView param in _toolParams)
                {
                    if (param != null)
                        param.UpdateValue(3);
                }
            }
        }

        public int QUAL_SPEED
        {
            get
            {
                return qualSpeed;
            }
            set
            {
                qualSpeed = value;

                foreach (ParamView param in _toolParams)
                {
                    if (param != null)
                        param.UpdateValue(3);
                }
            }
        }

        public int QUAL_MIN
        {
            get
            {
                return qualMin;
            }
            set
            {
                qualMin = value;

                foreach (ParamView param in _toolParams)
                {
                    if (param != null)
                        param.UpdateValue(3);
                }
            }
        }

        public int N_COUNTER_MODE
        {
            get
            {
                return nCounterMode;
            }
            set
            {
                // Mode 0 selects the finder type and 1 the counter type. Any other value is stored
                // but leaves toolType as it was. The change also switches the AdjustableFlags
                // list.
                nCounterMode = value;

                switch (nCounterMode)
                {
                    case 0:
                        toolType = ToolType.PatternMatchFinder;
                        break;
                    case 1:
                        toolType = ToolType.PatternMatchCounter;
                        break;
                    default:
                        break;
                }

                foreach (ParamView param in _toolParams)
                {
                    if (param != null)
                        param.UpdateValue(3);
                }
            }
        }

        public override void  ExternalRoiChanged(Object sender, ROIEventArgs re)
        {
            // Only event types 0 and 1 reach the base handler. Every other external ROI event is
            // dropped here.
            switch (re._eventType)
            {
                case 0: //Spostamento
                  base.ExternalRoiChanged(sender, re);
                  break;
                case 1: //Cambio Forma
                  base.ExternalRoiChanged(sender, re);
                  break;

                default:
                    break;
            }


        }

        /// <summary>
        /// These cases write the fields directly, so the property setters' UpdateValue(3) does not
        /// run. Case 11 also updates toolType for modes 0 and 1.
        /// </summary>
        public override void ParamChanged(object sender, ParamEventArgs pe)
        {
            // Convert.ToInt32 parses a string, rounds a double and turns a null value into 0. A
            // non-numeric string throws.
            int type = pe.type;
            string oldNome;
            ToolEventArgs my_eventArgs;


            switch (type)
            {
                case 4:	//ToolName Change
                    oldNome = ToolName;
                    ToolName = (System.String)pe.value;
                    // Tool event 3 carries the old name, so listeners can find the tool under the
                    // name it had before.
                    my_eventArgs = new ToolEventArgs(3, oldNome);//1° Parametro: CHANGE_NAME, 2° Parametro: Vecchio Nome
                    ActivateToolEvent(my_eventArgs);
                    break;
                case 6://Min Qual Change
                    qualMin = Convert.ToInt32(pe.value);
                    // Cases 6 to 9 raise a tool event with the same code as the parameter,
                    // carrying the new value.
                    my_eventArgs = new ToolEventArgs(6, qualMin);
                    ActivateToolEvent(my_eventArgs);
                    break;
                case 7://Quality Speed Change
                    qualSpeed = Convert.ToInt32(pe.value);
                    my_eventArgs = new ToolEventArgs(7, qualSpeed);
                    ActivateToolEvent(my_eventArgs);
                    break;
                case 8://Min count change
                    minCount = Convert.ToInt32(pe.value);
                    my_eventArgs = new ToolEventArgs(8, minCount);
                    ActivateToolEvent(my_eventArgs);
                    break;
                case 9://Max count change
                    maxCount = Convert.ToInt32(pe.value);
                    my_eventArgs = new ToolEventArgs(9, maxCount);
                    ActivateToolEvent(my_eventArgs);
                    break;
                case 10://Edit Model
                    // Case 10 changes no state and only raises tool event 10 for listeners.
                    my_eventArgs = new ToolEventArgs(10, null);
                    ActivateToolEvent(my_eventArgs);
                    break;
                case 11://NCounter Mode change
                    nCounterMode = Convert.ToInt32(pe.value);
                    if (nCounterMode == 0)
                        toolType = ToolType.PatternMatchFinder;
                    else if (nCounterMode == 1)
                        toolType = ToolType.PatternMatchCounter;
                    my_eventArgs = new ToolEventArgs(11, nCounterMode);
                    ActivateToolEvent(my_eventArgs);
                    break;
                // Code 12 is accepted and ignored.
                case 12:
                    break;
                case 13://Min count change
                    // Codes 13 and 14 write the same fields as 8 and 9 but raise tool events 13
                    // and 14.
                    minCount = Convert.ToInt32(pe.value);
                    my_eventArgs = new ToolEventArgs(13, minCount);
                    ActivateToolEvent(my_eventArgs);
                    break;
                case 14://Max count change
                    maxCount = Convert.ToInt32(pe.value);
                    my_eventArgs = new ToolEventArgs(14, maxCount);
                    ActivateToolEvent(my_eventArgs);
                    break;
                case 50://Input Change
                    string number_add = Convert.ToString(pe.value);
                    AddInput(number_add);
                    my_eventArgs = new ToolEventArgs(50, null);
                    ActivateToolEvent(my_eventArgs);
                    break;
                case 51://Input Change
                    string number_remove = Convert.ToString(pe.value);
                    RemoveInput(number_remove);
                    // Removing an input raises the same tool event 50 as adding one.
                    my_eventArgs = new ToolEventArgs(50, null);
                    ActivateToolEvent(my_eventArgs);
                    break;
                 default:
                    break;

            }
        }

        public override bool ROIVisibleEnabled
        {
            set
            {
                // Only the setter is overridden, so reads still come from the base getter. The
                // base setter runs first, then the inner ROI's visibility is narrowed to pre-run
                // mode 1.
                base.ROIVisibleEnabled = value;
                ToolRoi.Visible = (value && PreRunMode == 1);
            }
        }

        public override String ToString()
        {
            // Always returns an empty string.
            string toPrint = "";
            return toPrint;
        }

        public struct MatchResult
        {
            /// <summary>
            /// x and y are the match point that SVEPMRoi uses as the box's top-left corner. alpha
            /// is passed to RotateTransform, which takes degrees. score is shown as a whole
            /// percentage. A default-constructed value is all zeros.
            /// </summary>
            public int x, y;
            public double alpha, score;
        }
        
    }
}
