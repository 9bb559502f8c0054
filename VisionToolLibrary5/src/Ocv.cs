/*
 * Holds the settings of an OCV inspection tool and keeps them in step with its parameter views.
 * Values flow two ways. Each public property setter stores the value and then asks every non-null
 * view in the base class's _toolParams to refresh with UPDATE_PARAMS. ParamChanged takes edits
 * coming from a view, writes the backing field directly so no refresh is sent back, and raises a
 * ToolEvent for listeners. TIPO_SOGLIA chooses which settings AdjustableFlags reports as
 * adjustable, and ResultFrame holds the frame that OcvROI turns into its overlay image.
 */
using System;

namespace VisionToolLibrary5
{
    public class Ocv : Tool
    {
        /// <summary>
        /// One flag per setting, named like the strings AdjustableFlags returns. CoeffPercentile,
        /// TipoSogliaOcv and SogliaPerScartoCarattere appear in neither of its lists.
        /// </summary>
        protected bool PeakMinDist_Adjustable;
        protected bool CoeffPercentile_Adjustable;
        protected bool MinSizeCluster_Adjustable;
        protected bool CicliDilationX_Adjustable;
        protected bool TipoSogliaOcv_Adjustable;
        protected bool SogliaManuale_Adjustable;
        protected bool NumIsto_Adjustable;
        protected bool SogliaPerScartoCarattere_Adjustable;
        protected bool SogliaPerScartoGlobale_Adjustable;

        /// <summary>
        /// Each *Def constant is what the matching *_DEF property reports, not always the starting
        /// value: peakMinDist starts at 50 while PEAK_MIN_DIST_DEF returns 20.
        /// </summary>
        private const int peakMinDistDef = 20;
        private int peakMinDist = 50;
        private double coeffPercentile;
        private const double coeffPercentileDef = 0;
        private const short miSizeClusterDef = 30;
        private short minSizeCluster = 30;
        private short cicliDilation;
        private const short cicliDilationDef = 0;
        private short numIsto = 1;
        private const short numIstoDef = 1;

        private const short sogliaPerScartoCarattereDef = 10;
        /// <summary>
        /// Starts at 100, while SOGLIA_PER_SCARTO_CARATTERE_DEF reports 10.
        /// </summary>
        private short sogliaPerScartoCarattere = 100;
        private short sogliaPerScartoGlobale = 10;
        /// <summary>
        /// Not const, unlike the other defaults, but nothing in this class assigns it after
        /// initialization.
        /// </summary>
        private short sogliaPerScartoGlobaleDef = 10;
        /// <summary>
        /// Written only through SOGLIA_PER_SCARTO_GLOBALE_CALC.
        /// </summary>
        private short sogliaPerScartoGlobaleCalc;

        /// <summary>
        /// 0 selects the manual threshold; AdjustableFlags treats any other value as automatic.
        /// </summary>
        private int tipoSoglia;

        /// <summary>
        /// RoiChanged resets this to 0 when an ROI edit ends in pre-run mode while TIPO_SOGLIA is
        /// 0.
        /// </summary>
        private short sogliaManuale;

        /// <summary>
        /// Both constructors set the same tool type and result columns. The list is cleared first
        /// so it holds only these seven entries, each enabled.
        /// </summary>
        public Ocv()
        {
            
            base.toolType = WPFResourceLibrary.Shared.ToolType.OCV;
            base.multipleViewFlag = true;
            base.resultStringParameterList.Clear();
            resultStringParameterList.Add("toolName", true);
            resultStringParameterList.Add("logicResult", true);
            resultStringParameterList.Add("ROI_X", true);
            resultStringParameterList.Add("ROI_Y", true);
            resultStringParameterList.Add("ROI_alpha", true);
            resultStringParameterList.Add("maxError", true);
            resultStringParameterList.Add("manualTh", true); 
        }

        /// <summary>
        /// Same setup as the parameterless constructor, done after roi and calibreParams are passed
        /// to the base constructor.
        /// </summary>
        public Ocv(ROI roi, ParamView[] calibreParams) :
            base(roi, calibreParams)
        {
            
            base.toolType = WPFResourceLibrary.Shared.ToolType.OCV;
            base.multipleViewFlag = true;
            base.resultStringParameterList.Clear();
            resultStringParameterList.Add("toolName", true);
            resultStringParameterList.Add("logicResult", true);
            resultStringParameterList.Add("ROI_X", true);
            resultStringParameterList.Add("ROI_Y", true);
            resultStringParameterList.Add("ROI_alpha", true);
            resultStringParameterList.Add("maxError", true);
            resultStringParameterList.Add("manualTh", true);
        }

        /// <summary>
        /// Builds a new array on each read, so a caller may change it without affecting the tool.
        /// Manual mode (0) lists SogliaManuale but not PeakMinDist or NumIsto; every other value
        /// lists those two instead, giving six names against seven.
        /// </summary>
        public override string[] AdjustableFlags
        {
            get
            {
                string[] ret;

                switch (TIPO_SOGLIA)
                {
                    case 0: // Ocv non automatico
                        ret = new string[] { "Roi_Adjustable",
                                             "SogliaPerScartoGlobale_Adjustable",
                                             "NotGate_Adjustable",
                                             "MinSizeCluster_Adjustable",
                                             "CicliDilationX_Adjustable",
                                             "SogliaManuale_Adjustable"
            };
                        break;

                    default: // Ocv automatico
                        ret = new string[] { "Roi_Adjustable",
                                             "SogliaPerScartoGlobale_Adjustable",
                                             "NotGate_Adjustable",
                                             "PeakMinDist_Adjustable",
                                             "MinSizeCluster_Adjustable",
                                             "CicliDilationX_Adjustable",
                                             "NumIsto_Adjustable"
  
            };
                        break;
                }
                return ret;
            }
        }

        /// <summary>
        /// A new threshold type changes what AdjustableFlags returns, so the views are refreshed.
        /// ParamChanged has no case for it, so it is set only through this property.
        /// </summary>
        public int TIPO_SOGLIA
        {
            get { return tipoSoglia; }
            set {
                tipoSoglia = value;
                // Null slots in _toolParams are skipped; ParamView.UpdateValue itself returns
                // early for a view whose window handle does not exist yet.
                foreach (ParamView tp in base._toolParams)
                {
                    if (tp != null)
                        tp.UpdateValue((int)ParamView.UpdateType.UPDATE_PARAMS);
                }
            }
        }


        /// <summary>
        /// AdjustableFlags lists this setting only while TIPO_SOGLIA is 0.
        /// </summary>
        public short SOGLIA_MANUALE
        {
            get { return sogliaManuale; }
            set {
                sogliaManuale = value;
                foreach (ParamView tp in base._toolParams)
                {
                    if (tp != null)
                        tp.UpdateValue((int)ParamView.UpdateType.UPDATE_PARAMS);
                }
            }
        }

        /// <summary>
        /// Every setter from here on follows TIPO_SOGLIA's pattern: store, then refresh each
        /// non-null view. ParamChanged writes the same fields directly, so an edit made in a view
        /// does not echo back to it.
        /// </summary>
        public int PEAK_MIN_DIST
        {
            get { return peakMinDist; }
            set
            {
                peakMinDist = value;
                foreach (ParamView tp in base._toolParams)
                {
                    if (tp != null)
                        tp.UpdateValue((int)ParamView.UpdateType.UPDATE_PARAMS);
                }
            }
        }

        public int PEAK_MIN_DIST_DEF
        {
            get { return peakMinDistDef; }
        }

        public double COEFF_PERCENTILE
        {
            get { return coeffPercentile; }
            set
            {
                coeffPercentile = value;
                foreach (ParamView tp in base._toolParams)
                {
                    if (tp != null)
                        tp.UpdateValue((int)ParamView.UpdateType.UPDATE_PARAMS);
                }
            }
        }

        public double COEFF_PERCENTILE_DEF
        {
            get { return coeffPercentileDef; }
        }

        public short MIN_SIZE_CLUSTER
        {
            get { return minSizeCluster; }
            set
            {
                minSizeCluster = value;
                foreach (ParamView tp in base._toolParams)
                {
                    if (tp != null)
                        tp.UpdateValue((int)ParamView.UpdateType.UPDATE_PARAMS);
                }
            }
        }

        public short MIN_SIZE_CLUSTER_DEF
        {
            get { return miSizeClusterDef; }
        }

        public short CICLI_DILATION
        {
            get { return cicliDilation; }
            set
            {
                cicliDilation = value;
                foreach (ParamView tp in base._toolParams)
                {
                    if (tp != null)
                        tp.UpdateValue((int)ParamView.UpdateType.UPDATE_PARAMS);
                }
            }
        }

        public short CICLI_DILATION_DEF
        {
            get { return cicliDilationDef; }
        }

        public short NUM_ISTO
        {
            get { return numIsto; }
            set
            {
                numIsto = value;
                foreach (ParamView tp in base._toolParams)
                {
                    if (tp != null)
                        tp.UpdateValue((int)ParamView.UpdateType.UPDATE_PARAMS);
                }
            }
        }

        public short NUM_ISTO_DEF
        {
            get { return numIstoDef; }
        }

        public short SOGLIA_PER_SCARTO_CARATTERE
        {
            get { return sogliaPerScartoCarattere; }
            set
            {
                sogliaPerScartoCarattere = value;
                foreach (ParamView tp in base._toolParams)
                {
                    if (tp != null)
                        tp.UpdateValue((int)ParamView.UpdateType.UPDATE_PARAMS);
                }
            }
        }

        public short SOGLIA_PER_SCARTO_CARATTERE_DEF
        {
            get { return sogliaPerScartoCarattereDef; }
        }

        /// <summary>
        /// Listed as adjustable in both the manual and the automatic lists of AdjustableFlags.
        /// </summary>
        public short SOGLIA_PER_SCARTO_GLOBALE
        {
            get { return sogliaPerScartoGlobale; }
            set
            {
                sogliaPerScartoGlobale = value;
                foreach (ParamView tp in base._toolParams)
                {
                    if (tp != null)
                        tp.UpdateValue((int)ParamView.UpdateType.UPDATE_PARAMS);
                }
            }
        }

        public short SOGLIA_PER_SCARTO_GLOBALE_DEF
        {
            get { return sogliaPerScartoGlobaleDef; }
        }

        /// <summary>
        /// Has no *_DEF counterpart and no case in ParamChanged; its setter still refreshes every
        /// view.
        /// </summary>
        public short SOGLIA_PER_SCARTO_GLOBALE_CALC
        {
            get { return sogliaPerScartoGlobaleCalc; }
            set
            {
                sogliaPerScartoGlobaleCalc = value;
                foreach (ParamView tp in base._toolParams)
                {
                    if (tp != null)
                        tp.UpdateValue((int)ParamView.UpdateType.UPDATE_PARAMS);
                }
            }
        }

        /// <summary>
        /// Like ResultFrame, its setter only stores the value and refreshes no view.
        /// </summary>
        ToolFrame modelFrame;
        public ToolFrame ModelFrame
        {
            get { return modelFrame; }
            set
            {
                modelFrame = value;
            }
        }
        
        /// <summary>
        /// OcvROI copies this reference in UpdateToolResults and UpdateValue and builds its overlay
        /// bitmap from its pixels.
        /// </summary>
        ToolFrame resultFrame;
        public ToolFrame ResultFrame
        {
            get { return resultFrame; }
            set
            {
                resultFrame = value;
            }
        }
        
        /// <summary>
        /// When an ROI edit ends during pre-run in manual mode, the manual threshold is cleared
        /// through the field, so no view refresh is sent. The base handler then runs for every
        /// event, whether or not the reset happened.
        /// </summary>
        public override void RoiChanged(object sender, ROIEventArgs re)
        {
            
            int etype = re._eventType;
            if (etype == ROI.END_EDIT && FlagPreRunMode == PRE_RUN)
            {
                if (TIPO_SOGLIA == 0)
                    sogliaManuale = 0;
            }
            base.RoiChanged(sender, re);
        }

        /// <summary>
        /// Applies one edit from a view, selected by pe.type. Numeric values go through Convert:
        /// null becomes 0, a non-numeric string throws FormatException, and a value outside the
        /// short range, such as 40000 for MIN_SIZE_CLUSTER, throws OverflowException before the
        /// field changes. Types without a case are ignored.
        /// </summary>
        public override void ParamChanged(object sender, ParamEventArgs pe)
        {
            int type = pe.type;
            string old, input;
            ToolEventArgs te;
            switch (type)
            {
                case ParamView.ParamValueType.TOOL_NAME:
                    // The old name is kept so the ToolNameModified event can carry it.
                    old = ToolName;
                    this.ToolName = (string)pe.value;
                    te = new ToolEventArgs(VisionToolLibrary5.ToolEvent.ToolNameModified, old);
                    ActivateToolEvent(te);
                    break;
                case ParamView.ParamValueType.PEAK_MIN_DIST:
                    this.peakMinDist = Convert.ToInt32(pe.value);
                    // The event carries the new value, read back through the property, so
                    // listeners need not query the tool.
                    te = new ToolEventArgs(VisionToolLibrary5.ToolEvent.ToolCustomModified, this.PEAK_MIN_DIST);
                    ActivateToolEvent(te);
                    break;

                case ParamView.ParamValueType.COEFF_PERCENTILE:
                    this.coeffPercentile = Convert.ToDouble(pe.value);
                    te = new ToolEventArgs(VisionToolLibrary5.ToolEvent.ToolCustomModified, this.COEFF_PERCENTILE);
                    ActivateToolEvent(te);
                    break;

                case ParamView.ParamValueType.MIN_SIZE_CLUSTER:
                    this.minSizeCluster = Convert.ToInt16(pe.value);
                    te = new ToolEventArgs(VisionToolLibrary5.ToolEvent.ToolCustomModified, this.MIN_SIZE_CLUSTER);
                    ActivateToolEvent(te);
                    break;

                case ParamView.ParamValueType.CICLI_DILATION:
                    this.cicliDilation = Convert.ToInt16(pe.value);
                    te = new ToolEventArgs(VisionToolLibrary5.ToolEvent.ToolCustomModified, this.CICLI_DILATION);
                    ActivateToolEvent(te);
                    break;

                case ParamView.ParamValueType.NUM_ISTO:
                    this.numIsto = Convert.ToInt16(pe.value);
                    te = new ToolEventArgs(VisionToolLibrary5.ToolEvent.ToolCustomModified, this.NUM_ISTO);
                    ActivateToolEvent(te);
                    break;

                // Changes no setting; it only asks listeners to refresh the tool element.
                case ParamView.ParamValueType.UPDATE_SOGLIA_PER_SCARTO_CARATTERE_DEF:
                    te = new ToolEventArgs(VisionToolLibrary5.ToolEvent.UpdateToolElement, null);
                    ActivateToolEvent(te);
                    break;
                case ParamView.ParamValueType.SOGLIA_PER_SCARTO_CARATTERE:
                    this.sogliaPerScartoCarattere = Convert.ToInt16(pe.value);
                    te = new ToolEventArgs(VisionToolLibrary5.ToolEvent.ToolCustomModified, this.SOGLIA_PER_SCARTO_CARATTERE);
                    ActivateToolEvent(te);
                    break;

                case ParamView.ParamValueType.SOGLIA_PER_SCARTO_GLOBALE:
                    this.sogliaPerScartoGlobale = Convert.ToInt16(pe.value);
                    te = new ToolEventArgs(VisionToolLibrary5.ToolEvent.ToolCustomModified, this.SOGLIA_PER_SCARTO_GLOBALE);
                    ActivateToolEvent(te);
                    break;

                case ParamView.ParamValueType.SOGLIA_MANUALE:
                    
                    this.sogliaManuale = Convert.ToInt16(pe.value);
                    te = new ToolEventArgs(VisionToolLibrary5.ToolEvent.ToolCustomModified, this.SOGLIA_MANUALE);
                    ActivateToolEvent(te);
                    break;
                // NotGate raises RedrawRoi rather than ToolCustomModified.
                case ParamView.ParamValueType.NOT_GATE:
                    this.NotGate = Convert.ToBoolean(pe.value);
                    te = new ToolEventArgs(VisionToolLibrary5.ToolEvent.RedrawRoi, null);
                    ActivateToolEvent(te);
                    break;
                case ParamView.ParamValueType.ADD_INPUT:
                    // The value is converted to a string and passed on; only the inputs view is
                    // asked to refresh.
                    input = Convert.ToString(pe.value);
                    AddInput(input);
                    te = new ToolEventArgs(VisionToolLibrary5.ToolEvent.UpdateInputsView, null);
                    ActivateToolEvent(te);
                    break;
                case ParamView.ParamValueType.REMOVE_INPUT:
                    input = Convert.ToString(pe.value);
                    RemoveInput(input);
                    te = new ToolEventArgs(VisionToolLibrary5.ToolEvent.UpdateInputsView, null);
                    ActivateToolEvent(te);
                    break;

            }
        }

        /// <summary>
        /// Returns an empty string for every instance.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }
}
