/*
 * Holds the settings and found data of a contour-matching tool and keeps its parameter views in
 * step with them. Settings change by two routes. The upper-case properties write a field, then
 * call UpdateValue on every non-null view in _toolParams: code 3 for threshold, object type and
 * difference, and code 2 for the quality limits. ParamChanged writes the same fields directly and
 * raises a tool event carrying the new value instead. RoiChanged clears the threshold for a new
 * tool, and the AUTO_THRESHOLD setter refills a cleared threshold in pre-run mode 1.
 */
using System;
using System.Drawing;
using System.Windows.Controls;
using VisionToolLibrary5;
using WPFResourceLibrary.Shared;

namespace VisionToolLibrary5
{
    public class ContourMatchTool : Tool
    {
        private int objectType;
        /// <summary>
        /// A value of 0 means no threshold is set yet: RoiChanged puts it back to 0 for a new tool,
        /// and AUTO_THRESHOLD fills it only while it is 0.
        /// </summary>
        private int threshold;

        private int automaticThreshold;
        private int qualityMin;
        /// <summary>
        /// Starts at 5 rather than 0 until the QUAL_MAX setter or the QUALITY_MAX case of
        /// ParamChanged overwrites it.
        /// </summary>
        private int qualityMax = 5;

        private int aMin;
        private int aMax;
        private int pMin;
        private int pMax;
        private double paMin;
        private double paMax;
        private int gMin;
        private int gMax;
        private int dxMin;
        private int dxMax;
        private int dyMin;
        private int dyMax;
        private int puntiPerMem;
        private int difference;


        /// <summary>
        /// Point here resolves to System.Drawing.Point, because System.Windows.Controls declares no
        /// Point type; both arrays stay null until assigned.
        /// </summary>
        private Point[] perMem;
        private Point[] perTrov;

        protected bool QualityMin_Adjustable;
        protected bool QualityMax_Adjustable;
        protected bool BinThreshold_Adjustable;
        protected bool AutoThreshold_Adjustable;
        protected bool TipoOggetto_Adjustable;

        public ContourMatchTool()
        {
            toolType = ToolType.Contour_Tool;
            multipleViewFlag = false;
            // Clearing first drops whatever the base constructor put in the list, leaving exactly
            // these nine result fields, each added with true.
            resultStringParameterList.Clear();
            resultStringParameterList.Add("toolName", true);
            resultStringParameterList.Add("logicResult", true);
            resultStringParameterList.Add("ROI_X", true);
            resultStringParameterList.Add("ROI_Y", true);
            resultStringParameterList.Add("ROI_alpha", true);
            resultStringParameterList.Add("binTh", true);
            resultStringParameterList.Add("perim", true);
            resultStringParameterList.Add("pointsNum", true);
            resultStringParameterList.Add("calcVal", true);
        }

        public ContourMatchTool(ROI roi, ParamView[] contrastParams)
            : base(roi, contrastParams)
        {
            // Same result-list setup as the parameterless constructor, run after the base
            // constructor has taken the ROI and the parameter views.
            toolType = ToolType.Contour_Tool;
            multipleViewFlag = false;
            resultStringParameterList.Clear();
            resultStringParameterList.Add("toolName", true);
            resultStringParameterList.Add("logicResult", true);
            resultStringParameterList.Add("ROI_X", true);
            resultStringParameterList.Add("ROI_Y", true);
            resultStringParameterList.Add("ROI_alpha", true);
            resultStringParameterList.Add("binTh", true);
            resultStringParameterList.Add("perim", true);
            resultStringParameterList.Add("pointsNum", true);
            resultStringParameterList.Add("calcVal", true);
        }

        public override string[] AdjustableFlags
        {
            // Each read builds a new array, so a caller that edits it does not change the tool;
            // the quality-max and auto-threshold flags are not among the four names.
            get { return new string[] { "Roi_Adjustable", "QualityMin_Adjustable", "BinThreshold_Adjustable", "TipoOggetto_Adjustable" }; }
        }

        public override bool Result
        {
            get { return base.Result; }
            set { base.Result = value; }
        }

        public int PuntiPerMem
        {
            get { return puntiPerMem; }
            set { puntiPerMem = value; }
        }

        public Point[] PerTrov
        {
            get { return perTrov; }
            set
            {
                // A null array is stored as given; the found-point count is only written to the
                // console when the array is non-null.
                perTrov = value;

                if (perTrov != null)
                {
                    Console.WriteLine("Trovati punti: " + perTrov.Length);
                }
            }
        }

        public Point[] PerMem
        {
            get { return perMem; }
            set { perMem = value; }
        }

        public int THRESHOLD
        {
            get { return threshold; }

            set
            {
                // The field is written before the loop, so a view that reads THRESHOLD inside
                // UpdateValue sees the new value.
                threshold = value;
                foreach (ParamView m in _toolParams)
                {
                    if (m != null)
                    {
                        m.UpdateValue(3);
                    }
                }
            }
        }

        public int AUTO_THRESHOLD
        {
            get { return automaticThreshold; }

            set
            {
                automaticThreshold = value;
                // Example: in pre-run mode 1 with threshold 0, setting 128 makes threshold 128
                // too; with threshold already 40, it stays 40 and only the automatic value
                // changes.
                if (FlagPreRunMode == 1 && threshold == 0)
                {
                    threshold = automaticThreshold;
                }
                foreach (ParamView m in _toolParams)
                {
                    if (m != null)
                    {
                        m.UpdateValue(3);
                    }
                }
            }
        }

        public int TIPO_OGGETTO
        {
            get { return objectType; }

            set
            {
                objectType = value;
                foreach (ParamView m in _toolParams)
                {
                    if (m != null)
                    {
                        m.UpdateValue(3);
                    }
                }
            }
        }

        public int DIFFERENCE
        {
            get { return difference; }

            set
            {
                difference = value;
                foreach (ParamView m in _toolParams)
                {
                    if (m != null)
                    {
                        m.UpdateValue(3);
                    }
                }
            }
        }

        public int QUAL_MIN
        {
            get { return qualityMin; }

            set
            {
                // Quality limits refresh the views with code 2, unlike code 3 used by the
                // threshold, object-type and difference setters.
                qualityMin = value;
                foreach (ParamView m in _toolParams)
                {
                    if (m != null)
                    {
                        m.UpdateValue(2);
                    }
                }
            }
        }

        public int QUAL_MAX
        {
            get { return qualityMax; }

            set
            {
                qualityMax = value;
                Console.WriteLine("VALORE QUALITY MAX: " + qualityMax);
                foreach (ParamView m in _toolParams)
                {
                    if (m != null)
                    {
                        m.UpdateValue(2);
                    }
                }
            }
        }

        /// <summary>
        /// This and the other A, P, PA, G, DX and DY limits are stored as given, with no view
        /// refresh and no check that the minimum is not above the maximum.
        /// </summary>
        public int A_MIN
        {
            get { return aMin; }

            set
            {
                aMin = value;
            }
        }

        public int A_MAX
        {
            get { return aMax; }

            set
            {
                aMax = value;
            }
        }

        public int P_MIN
        {
            get { return pMin; }

            set
            {
                pMin = value;
            }
        }

        public int P_MAX
        {
            get { return pMax; }

            set
            {
                pMax = value;
            }
        }

        public double PA_MIN
        {
            get { return paMin; }

            set
            {
                paMin = value;
            }
        }

        public double PA_MAX
        {
            get { return paMax; }

            set
            {
                paMax = value;
            }
        }

        public int G_MIN
        {
            get { return gMin; }

            set
            {
                gMin = value;
            }
        }

        public int G_MAX
        {
            get { return gMax; }

            set
            {
                gMax = value;
            }
        }

        public int DX_MIN
        {
            get { return dxMin; }

            set
            {
                dxMin = value;
            }
        }

        public int DX_MAX
        {
            get { return dxMax; }

            set
            {
                dxMax = value;
            }
        }

        public int DY_MIN
        {
            get { return dyMin; }

            set
            {
                dyMin = value;
            }
        }

        public int DY_MAX
        {
            get { return dyMax; }

            set
            {
                dyMax = value;
            }
        }

        /// <summary>
        /// Unlike the property setters, this path writes the fields directly and does not call
        /// UpdateValue on the views; it reports each change through ActivateToolEvent instead.
        /// </summary>
        public override void ParamChanged(Object sender, ParamEventArgs pe)
        {
            switch (pe.type)
            {
                case (int)ParamChange.TOOL_NAME:
                    string oldName = ToolName;
                    ToolName = (string)pe.value;
                    // The event carries the old name, while ToolName already holds the new one
                    // when listeners run.
                    ToolEventArgs nameeventArgs = new ToolEventArgs((int)ToolPropertyChanged.ACTION_TOOL_NAME, oldName);
                    ActivateToolEvent(nameeventArgs);
                    break;
                case (int)ParamChange.TIPO_OGGETTO:
                    // The (int) unboxing throws InvalidCastException unless pe.value is a boxed
                    // int; the QUALITY_MAX case uses Convert.ToInt32, which also accepts other
                    // numeric types and numeric strings.
                    objectType = (int)pe.value;
                    ToolEventArgs tipoOggettoEventArgs = new ToolEventArgs((int)ToolPropertyChanged.ACTION_PARAM_RESULT, objectType);
                    ActivateToolEvent(tipoOggettoEventArgs);
                    break;
                case (int)ParamChange.THRESHOLD:
                    threshold = (int)pe.value;
                    ToolEventArgs thresholdEventArgs = new ToolEventArgs((int)ToolPropertyChanged.ACTION_PARAM_RESULT, threshold);
                    ActivateToolEvent(thresholdEventArgs);
                    break;
                case (int)ParamChange.QUALITY_MIN:
                    qualityMin = (int)pe.value;
                    ToolEventArgs qualityMinEventArgs = new ToolEventArgs((int)ToolPropertyChanged.ACTION_PARAM_RESULT, qualityMin);
                    ActivateToolEvent(qualityMinEventArgs);
                    break;
                case (int)ParamChange.QUALITY_MAX:
                    qualityMax = Convert.ToInt32(pe.value);
                    Console.WriteLine("VALORE QUlALITYMAX: " + qualityMax);
                    ToolEventArgs qualityMaxEventArgs = new ToolEventArgs((int)ToolPropertyChanged.ACTION_PARAM_RESULT, qualityMax);
                    ActivateToolEvent(qualityMaxEventArgs);
                    break;
                case (int)ParamChange.AUTO_THRESHOLD:
                    // No field changes here; only an ACTION_AUTO_THRESHOLD event with a null
                    // payload is raised.
                    ToolEventArgs autothresholdEventArgs = new ToolEventArgs((int)ToolPropertyChanged.ACTION_AUTO_THRESHOLD, null);
                    ActivateToolEvent(autothresholdEventArgs);
                    break;
                case (int)ParamChange.INPUT_ADDED:
                    string inputName = Convert.ToString(pe.value);
                    // The ACTION_INPUT_ADDED event follows regardless of the bool that AddInput
                    // returns.
                    AddInput(inputName);

                    ToolEventArgs frameAddedEventArgs = new ToolEventArgs((int)ToolPropertyChanged.ACTION_INPUT_ADDED, null);
                    ActivateToolEvent(frameAddedEventArgs);
                    break;

                case (int)ParamChange.INPUT_REMOVED:
                    string inputToRemove = Convert.ToString(pe.value);
                    RemoveInput(inputToRemove);
                    // A removal raises the same ACTION_INPUT_ADDED action as an addition, with a
                    // null payload, whether or not RemoveInput found the name.
                    ToolEventArgs frameRemovedEventArgs = new ToolEventArgs((int)ToolPropertyChanged.ACTION_INPUT_ADDED, null);
                    ActivateToolEvent(frameRemovedEventArgs);
                    break;

                default:
                    break;
            }
        }
        public override void RoiChanged(Object sender, ROIEventArgs re)
        {
            switch (re._eventType)
            {
                case (int)(ToolPropertyChanged.ACTION_TOOL_NEW):
                    // The threshold is zeroed before the base handler runs, so a later
                    // AUTO_THRESHOLD set in pre-run mode 1 can fill it again.
                    threshold = 0;
                    break;
                default:
                    break;
            }
            base.RoiChanged(sender, re);
        }


        /// <summary>
        /// Writes the ROI, state and threshold and quality settings to the console; the returned
        /// string is always empty.
        /// </summary>
        public override string ToString()
        {
            Console.WriteLine("---------------------- ContourMatch Tool ------------------------");
            Console.WriteLine("Roi: " + xRoi + " " + yRoi + " " + wRoi + " " + hRoi);
            Console.WriteLine("State: " + result.ToString());
            Console.WriteLine("AutoThreshold: " + automaticThreshold);
            Console.WriteLine("Threshold: " + threshold);
            Console.WriteLine("Object Type: " + objectType);
            Console.WriteLine("Quality min: " + qualityMin);
            Console.WriteLine("Quality max: " + qualityMax);
            Console.WriteLine("-----------------------------------------------------------------");
            return "";
        }
    }
}
