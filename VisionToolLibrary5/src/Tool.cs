/*
 * Base for vision tools that tie a model to an inner ROI and an optional outer ROI. Assigning
 * either ROI subscribes to its events, copies its geometry into fields and saves a restore point
 * of location and angle. Switching into pre-run mode 1 puts that ROI back at its restore point.
 * ROI move events keep the copied geometry and the restore point current. Attached views are
 * refreshed with numbered codes: 1 after geometry changes, 2 after display state, 3 after
 * parameters and 6 after mode changes. Setting Result refreshes both ROIs and flushes geometry
 * changes made through XRoi/YRoi or EXRoi/EYRoi.
 */
using System;
using System.Drawing;
using System.Text;

namespace VisionToolLibrary5
{
    /// <summary>
    /// Base Class to inherit from if one
    /// wants to create a new tool
    /// </summary>
    public abstract class Tool : LogicalTool, IRoiEventHandler
    {
        #region CONSTRUCTORS
        public Tool()
            : base()
        {
            // A new tool starts connected and accepts zero or one input.
            connected = true;
            maxNumberOfInputs = 1;
            minNumberOfInputs = 0;
        }
        public Tool(ROI roi, ParamView[] toolParams)
            : this()
        {
            // The ROI is assigned before the views are attached. The toolParams array must hold at
            // least three entries, or indexing it throws.
            ToolRoi = roi;
            for (int i = 0; i < 3; i++)
            {
                SetView(toolParams[i], i);
            }
        }
        #endregion

        #region PARAMETERS

        /// <summary>
        /// The outer ROI size defaults to 640 by 480 until an outer ROI is assigned.
        /// </summary>
        protected int _extWRoi = 640;
        protected int _extHRoi = 480;
        /// <summary>
        /// (-1, -1) means no restore point has been saved yet, and PreRunMode skips the restore
        /// while either coordinate is -1.
        /// </summary>
        protected Point originalLocation = new Point(-1,-1);

        protected ToolFrame _toolFrame;
        protected ROI _toolRoi;

        protected int roiShape;

        protected int xRoi;
        protected int yRoi;
        protected int wRoi;
        protected int hRoi;

        protected ROI _externalROI;

        protected int _extRoiShape;
        protected int _extXRoi;
        protected int _extYRoi;

        protected bool UseDirection = false;
        protected bool Roi_Adjustable = false;
        protected bool External_Roi_Adjustable = false;
        protected bool NotGate = false;
        protected bool NotGate_Adjustable = false;
        /// <summary>
        /// Angle saved with originalLocation. Both are always written together.
        /// </summary>
        protected double originalROIAlpha;

        //Variabili di Stato
        protected bool _roiChanged = false;
        /// <summary>
        /// Set by the EXRoi and EYRoi setters and cleared only in the Result setter, after it
        /// refreshes the outer ROI with code 3.
        /// </summary>
        protected bool _externalROIChanged = false;
        protected bool _hasFocus = false;
        private bool _roiVisibleEnabled = true;
        private bool _debugView = true;

        public abstract override String ToString();

        #endregion PARAMETERS

        #region PROPERTIES
        public virtual bool USE_DIRECTION
        {
            get
            {
                return UseDirection;
            }
            set
            {
                UseDirection = value;
                // Views are refreshed with code 2 here, not the code 3 that other parameter
                // setters use.
                foreach(ParamView param in _toolParams)
                {
                    if (param != null)
                        param.UpdateValue(2);
                }
            }
        }
        public virtual ToolFrame Frame
        {
            get
            {
                return _toolFrame;
            }
            set
            {
                _toolFrame = value;
            }
        }
        public virtual bool ROIVisibleEnabled
        {
            get
            {
                return _roiVisibleEnabled;
            }
            set
            {
                // Acts only on a real change. It then sets both ROIs visible or hidden and
                // refreshes them with code 2.
                if (_roiVisibleEnabled != value)
                {
                    _roiVisibleEnabled = value;
                    ToolRoi.Visible = value;
                    if (ExternalToolRoi != null)
                        ExternalToolRoi.Visible = value;
                    _toolRoi.UpdateValue(2);
                    if (_externalROI != null)
                        _externalROI.UpdateValue(2);

                }
            }
        }
        public double Angle
        {
            get
            {
                // Reports 0 until an inner ROI is assigned.
                if (_toolRoi!= null)
                    return _toolRoi.Alpha;
                return 0;
            }
        }
        public int XRoi
        {
            get
            {
                return xRoi;
            }
            set
            {
                // Only the field changes here, not the ROI itself. The flag makes the next Result
                // assignment refresh the inner ROI with code 1.
                xRoi = value;
                _roiChanged = true;
            }
        }
        public int YRoi
        {
            get
            {
                return yRoi;
            }
            set
            {
                yRoi = value;
                _roiChanged = true;
            }
        }
        public int WRoi
        {
            // Width and height have no setter. They are copied from the inner ROI when it is
            // assigned and on its move events.
            get
            {
                return wRoi;
            }
        }
        public int HRoi
        {
            get
            {
                return hRoi;
            }
        }

        public int EXRoi
        {
            get
            {
                return _extXRoi;
            }
            set
            {
                _extXRoi = value;
                _externalROIChanged = true;
            }
        }

        public int EYRoi
        {
            get
            {
                return _extYRoi;
            }
            set
            {
                _extYRoi = value;
                _externalROIChanged = true;
            }
        }

        public int EWRoi
        {
            get
            {
                return _extWRoi;
            }
            set
            {
                // Unlike EXRoi and EYRoi, changing the size does not mark the outer ROI as
                // changed.
                _extWRoi = value;
            }
        }
        public int EHRoi
        {
            get
            {
                return _extHRoi;
            }
            set
            {
                _extHRoi = value;
            }
        }


        public override int PreRunMode
        {
            get
            {
                return FlagPreRunMode;
            }
            set         
            {
                FlagPreRunMode = value;
                // Entering mode 1 with a saved restore point moves the outer ROI back if one
                // exists, otherwise the inner ROI. Mode 0 leaves the ROIs where they are. Views
                // get code 6 in either case.
                if (FlagPreRunMode == 1 && originalLocation.X!=-1 && originalLocation.Y!=-1)
                {
                    if (_externalROI != null)
                    {
                        _externalROI.Alpha = originalROIAlpha;
                        _externalROI.RifLocation = originalLocation;
                    }
                    else
                    {
                        _toolRoi.Alpha = originalROIAlpha;
                        _toolRoi.RifLocation = originalLocation;
                    }
                }

                foreach (ParamView param in _toolParams)
                {
                    if (param != null)
                        param.UpdateValue(6);
         
                }
            }
        }
        public virtual ROI ToolRoi
        {
            get
            {
                return _toolRoi;
            }
            set
            {
                // The handler is attached only for a new reference, so assigning the same ROI
                // again does not subscribe it twice. Geometry is still re-read on every
                // assignment. A null value throws when Type is read.
                if (_toolRoi != value)
                {
                    _toolRoi = value;
                    _toolRoi.ROIEvent += RoiChanged;
                }
                roiShape = _toolRoi.Type;
                xRoi = _toolRoi.RifLocation.X;
                yRoi = _toolRoi.RifLocation.Y;
                wRoi = _toolRoi.RifSize.Width;
                hRoi = _toolRoi.RifSize.Height;
                _toolRoi.Model = this;
                // The inner ROI only sets the restore point while there is no outer ROI, because
                // the outer ROI owns it otherwise.
                if (_externalROI==null)
                {
                    originalROIAlpha = _toolRoi.Alpha;
                    originalLocation = _toolRoi.RifLocation;
                }
                foreach (ParamView param in _toolParams)
                {
                    if (param != null)
                        param.UpdateValue(1);
                }
            }
        }

        public ROI ExternalToolRoi
        {
            get
            {
                return _externalROI;
            }
            set
            {
                // Takes over the restore point from the inner ROI. Null is not accepted. As with
                // ToolRoi, subscribes only when the reference changes.
                if (_externalROI != value)
                {
                    _externalROI = value;
                    _externalROI.ROIEvent += ExternalRoiChanged;
                }
                _extRoiShape = _externalROI.Type;
                _extXRoi = _externalROI.RifLocation.X;
                _extYRoi = _externalROI.RifLocation.Y;
                _extWRoi = _externalROI.RifSize.Width;
                _extHRoi = _externalROI.RifSize.Height;
                _externalROI.Model = this;
                // After this, RoiChanged no longer updates the restore point, because it checks
                // that _externalROI is null.
                originalLocation = _externalROI.RifLocation;
                originalROIAlpha = _externalROI.Alpha;
                foreach (ParamView param in _toolParams)
                {
                    if (param != null)
                        param.UpdateValue(1);
                }
            }

        }

        public bool Reversed
        {
            get
            {
                // Reversed is a plain alias for the NotGate flag.
                return NotGate;
            }
            set
            {
                NotGate = value;
            }
        }
        public virtual byte[,] ToolMask
        {
            get
            {
                // The size is read from the inner ROI now, but the shape was copied when the ROI
                // was assigned. The mask is indexed [x, y].
                int imageWidth = _toolRoi.RifSize.Width;
                int imageHeight = _toolRoi.RifSize.Height;

                switch (roiShape)
                {
                    case 0:
                        return GetRectangleMask(imageWidth, imageHeight);
                    case 1:
                        return GetCircleMask(imageWidth, imageHeight);
                    // Shapes other than 0 and 1 give a mask of all zeros, which selects no pixel.
                    default:
                        return new byte[imageWidth, imageHeight];
                }
            }
        }
        public bool DebugView
        {
            get
            {
                return _debugView;
            }
            set
            {
                _debugView = value;
                // Requires an inner ROI. Both ROIs are refreshed with code 2.
                _toolRoi.UpdateValue(2);
                if (_externalROI!=null)
                    _externalROI.UpdateValue(2);
            }
        }
		
		public override String[] AdjustableFlags
        {
            get
            {
                // The base list has seven flags. Subclasses may replace it with their own list.
                return
                new String[]{"Input_Adjustable",
            "GetResult_Adjustable",
            "Name_Adjustable",
            "IncludedParams_Adjustable",
            "Roi_Adjustable",
            "External_Roi_Adjustable",
            "NotGate_Adjustable"
                };
            }
        }
        #endregion PROPERTIES

        #region OTHER METHODS
        /// <summary>
        /// Builds a mask indexed [x, y] in which 1 marks pixels inside a circle centred on the
        /// area.
        /// </summary>
        private byte[,] GetCircleMask(int width, int height)
        {
            byte[,] retMask = new byte[width, height];
            // The radius comes from the width. Width 10 gives radius 5, so every pixel at distance
            // 5 or less from the centre (5, height/2) is set to 1.
            Point center = new Point(width / 2, height / 2);
            int radius = width / 2;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Only the width sets the radius, so a tall area keeps zero rows above and
                    // below the circle. Width 10 and height 20 give centre (5, 10) and radius 5,
                    // so rows 0 to 4 and 16 to 19 stay all zero.
                    if ((float)System.Math.Sqrt(System.Math.Pow(x - center.X, 2) + System.Math.Pow(y - center.Y, 2)) <= radius)
                        retMask[x, y] = 1;
                    else
                        retMask[x, y] = 0;
                }
            }
            return retMask;

        }
        private byte[,] GetRectangleMask(int width, int height)
        {
            byte[,] retMask = new byte[width, height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Every pixel is selected.
                    retMask[x, y] = 1;
                }
            }
            return retMask;

        }

        /// <summary>
        /// Tells every view of the tool that its parameters changed.
        /// </summary>
        protected void UpdateParamsViews()
        {
            foreach (ParamView view in _toolParams)
            {
                if (view != null)
                    view.UpdateValue(3);
            }
        }

        /// <summary>
        /// Takes a rename (code 4; tool event 3 with the old name) or an input added or removed
        /// (50, 51; tool event 50). False for any other code.
        /// </summary>
        protected bool NameOrInputChanged(ParamEventArgs pe)
        {
            switch ((ParamEventType)pe.type)
            {
                case ParamEventType.ToolName:
                    string oldName = ToolName;
                    ToolName = (string)pe.value;
                    ActivateToolEvent(new ToolEventArgs(ToolEventTypes.NameChanged, oldName));
                    // Returns early, so a rename does not also raise the input-changed event
                    // below.
                    return true;
                case ParamEventType.InputChanged:
                    AddInput(Convert.ToString(pe.value));
                    break;
                case ParamEventType.RemoveInput:
                    RemoveInput(Convert.ToString(pe.value));
                    break;
                default:
                    return false;
            }
            ActivateToolEvent(new ToolEventArgs(ToolEventTypes.InputChanged, null));
            return true;
        }

        #endregion OTHER METHODS

        #region RESULT PROPERTIES

        public virtual int State
        {
            get
            {
                // Pass maps to 1 and fail to 0.
                if (result)
                    return 1;
                return 0;
            }
        }
        public override bool Result
        {
            get
            {
                return result;
            }
           set
            {
                // The order matters: first a display refresh with code 2 on both ROIs, then any
                // pending inner geometry with code 1, then pending outer changes with code 3, and
                // only then the base result.
                result = value;
                _toolRoi.UpdateValue(2);
                if (_externalROI!=null)
                    _externalROI.UpdateValue(2);
                if (_roiChanged)
                {
                    _toolRoi.UpdateValue(1);
                    _roiChanged = false;
                }
                if(_externalROIChanged)
                {
                    _externalROI.UpdateValue(3);
                    _externalROIChanged = false;
                }
                base.Result = value;                
            }
        }
        /// <summary>
        /// InterResult Represents a counter
        /// </summary>
        public override int IntResult
        {
            get
            {
                return intResult;
            }
            set
            {
                // A counter of 0 means pass. Any other value, negative ones included, means fail.
                // Either way the full Result setter runs.
                intResult = value;
                if (intResult == 0)
                {
                    Result = true;
                }
                else
                {
                    Result = false;
                }

            }
        }
        #endregion RESULT PROPERTIES

        #region OTHER METHODS
        public string[] ToFastStringArray()
        {
            string[] res = new string[3];
            res[0]=this.ToolName;
            if (this.Result)
            {
                res[1] = "Pass";
            }
            else
            {
                res[1] = "Fail";
            }
            // The execution time is shown with two decimals, so 3.1 becomes "3.10".
            res[2] = String.Format("{0:0.00}", this.ExecutionTime);
            return res;
        }
        public virtual void RoiChanged(Object sender, ROIEventArgs re)
        {
            // Event 0 copies the new inner geometry and refreshes views with code 1. The restore
            // point follows the ROI only in pre-run mode 1 without an outer ROI. Tool event (0, 0)
            // is raised only in mode 1.
            System.Console.WriteLine("roi changed");
            int event_type = re._eventType;
            switch (event_type)
            {
                case 0://Spostamento o Resize
                    xRoi = _toolRoi.RifLocation.X;
                    yRoi = _toolRoi.RifLocation.Y;
                    wRoi = _toolRoi.RifSize.Width;
                    hRoi = _toolRoi.RifSize.Height;
                    foreach (ParamView param in _toolParams)
                    {
                        if (param != null)
                            param.UpdateValue(1);
                    }
                    ToolEventArgs spostamento = new ToolEventArgs(0, 0);
                    if (_externalROI == null && FlagPreRunMode == 1)
                    {
                        originalLocation = _toolRoi.RifLocation;
                        originalROIAlpha = _toolRoi.Alpha;
                    }
                    enableROIAlerts = true;
                    if (FlagPreRunMode == 1)
                    {
                        ActivateToolEvent(spostamento);
                    }
                    break;
                case 1://Focus Gained
                    ToolEventArgs focus_in = new ToolEventArgs(0, 1);
                     // The focus event fires once per focus gain. A later repeat is ignored until
                     // event 3 clears _hasFocus.
                     if (!_hasFocus)
                    {
                        _hasFocus = true;
                        ActivateToolEvent(focus_in);
                        System.Console.WriteLine("Intercettato Focus Event: " + _toolRoi.IsFocused);
                    }
                    break;
                case 2://Edit Activated
                    // Editing from the ROI raises tool event 10, the same code SVEPatternMatch
                    // raises for its edit-model parameter.
                    ToolEventArgs edit_in = new ToolEventArgs(10, null);
                    ActivateToolEvent(edit_in);
                    System.Console.WriteLine("Intercettato Focus Event: " + _toolRoi.IsFocused);
                    break;
                case 3://Focus Lost ?
                    ToolEventArgs focus_out = new ToolEventArgs(0, 1);
                    // Losing focus raises no tool event. It only allows the next focus gain to be
                    // reported.
                    _hasFocus = false;
                    break;
                default:
                    break;

            }

        }
        public virtual void ExternalRoiChanged(Object sender, ROIEventArgs re)
        {
            // Mirrors RoiChanged for the outer ROI. Here the restore point follows the outer ROI
            // in pre-run mode 1 whether or not anything else is set, and tool event (0, 2) is
            // raised only in mode 1.
            int event_type = re._eventType;
            switch (event_type)
            {
                case 0://Spostamento o Resize
                    _extXRoi = _externalROI.RifLocation.X;
                    _extYRoi = _externalROI.RifLocation.Y;
                    _extWRoi = _externalROI.RifSize.Width;
                    _extHRoi = _externalROI.RifSize.Height;
                    foreach (ParamView param in _toolParams)
                    {
                        if (param != null)
                            param.UpdateValue(1);
                    }
                    ToolEventArgs postamento_roi_esterna = new ToolEventArgs(0, 2);
                    if (FlagPreRunMode == 1)
                    {
                        originalLocation = _externalROI.RifLocation;
                        originalROIAlpha = _externalROI.Alpha;
                    }
                    enableExtROIAlerts = true;
                    if (PreRunMode == 1)
                    ActivateToolEvent(postamento_roi_esterna);
                    break;
                case 1://Focus Gained
                    // Unlike the inner ROI, every focus gain raises tool event (0, 3), because no
                    // focus flag is kept for the outer ROI.
                    ToolEventArgs rifocus_in = new ToolEventArgs(0, 3);
                    ActivateToolEvent(rifocus_in);
                    break;

                default:
                    break;

            }

        }
        public string GetInfo()
        {
            System.Resources.ResourceManager res_man;//resource manager for strings
            res_man = new System.Resources.ResourceManager("VisionToolLibrary5.Labels.DS.ROI.culture", typeof(Tool).Assembly);
            System.Globalization.CultureInfo currentCulture = Utils.Culture.GetCulture();
            // The three labels are reloaded for the current culture on each call, replacing the
            // default strings held in the fields.
            roiString = res_man.GetString("roiString", currentCulture);
            externalRoiString = res_man.GetString("externalRoiString", currentCulture);
            internalRoiString = res_man.GetString("internalRoiString", currentCulture);

            string res=ToolName;
            if (ExternalToolRoi != null)
            {
                // With an outer ROI, both blocks are listed, inner first. Each block is a label, a
                // colon and a newline, followed by that ROI's info.
                res = res + "\n" + internalRoiString + ": \n" + ToolRoi.GetROIInfo() + "\n" + externalRoiString + ": \n" + ExternalToolRoi.GetROIInfo();
            }
            else
            {
                res = res + "\n" + roiString + ": \n" + ToolRoi.GetROIInfo();
            }
            return res;
        }
        public bool HasFocus
        {
            get
            {
                return _hasFocus;
            }
            set
            {
                
                // Gaining focus focuses the inner ROI. Adorners are hidden when focus is lost, and
                // also in pre-run mode 0 even while gaining focus.
                if (_hasFocus != value)
                {
                    _hasFocus = value;
                    if (_hasFocus)
                        ToolRoi.Focus();
                    if (!_hasFocus || PreRunMode==0)//Focus is lost
                    {
                        ToolRoi.HideAdorners();
                    }
                   
                }
                // The code 2 display refresh runs on every assignment, even when the value did not
                // change.
                _toolRoi.UpdateValue(2);
                if (_externalROI!=null)
                    _externalROI.UpdateValue(2);

            }
        }

        /// <summary>
        /// Both flags are set back to true by every move event in RoiChanged and
        /// ExternalRoiChanged.
        /// </summary>
        protected bool enableROIAlerts = true;
        protected bool enableExtROIAlerts = true;

        /// <summary>
        /// Default labels used until GetInfo loads culture-specific ones.
        /// </summary>
        protected String roiString = "ROI";
        protected String internalRoiString = "INTERNAL ROI";
        protected String externalRoiString = "EXTERNAL ROI";

        #endregion
		
		#region resetRoi
        public virtual void resetRoi()
        {
           // The base version does nothing. It is virtual, so a subclass may supply its own reset.
           ;
        }



        #endregion

    }
}
