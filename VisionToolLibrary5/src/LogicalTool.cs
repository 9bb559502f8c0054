/*
 * Forms the abstract base of the logic tools. It keeps the tool's name, type, result and counters,
 * the candidate inputs and the inputs actually chosen, and an array of parameter views. Views are
 * attached with SetView, which subscribes the subclass's ParamChanged to their events and pushes
 * initial values; later property changes push updates back to each view by PARAM_TYPE code. Adding
 * or removing an input recomputes the tool's level and connected state, moves on to candidate
 * tools that use this one as an input, and raises InputChanged and ResultChanged. Subclasses set
 * the input limits and result parameter names in their constructors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using WPFResourceLibrary.Shared;
using System.Reflection;

namespace VisionToolLibrary5
{
    public abstract class LogicalTool : IParamEventHadler
    {
        protected string _toolName;		
        protected WPFResourceLibrary.Shared.ToolType toolType;
		protected ParamView[] _toolParams ;
        
        /// <summary>
        /// Size of the view array the constructor makes; SetView(view, viewType) needs a viewType
        /// from 0 to 2 unless SetView(array) has replaced the array.
        /// </summary>
        protected const int numberOfViews = 3;
		
        /// <summary>
        /// Unique per instance: an underscore followed by the Guid's 32 hex digits without hyphens.
        /// </summary>
        protected string _logicalToolGraphicID = "_" + Guid.NewGuid().ToString("N");
		protected int	_toolViewLayout ;

        protected bool result;        
        public   bool _updatingResult = false ;
        private double _executionTime ;
		
		protected int PartCounter;
        protected int PartPassCounter;
        protected int PartFailCounter;

		/// <summary>
		/// Starts at 1, so a new tool begins in pre-run mode.
		/// </summary>
		protected int FlagPreRunMode = 1 ;
		/// <summary>
		/// The pre-run mode in which the tool is set up; the other mode, 0, runs it.
		/// </summary>
		public const int PRE_RUN = 1;
		protected bool Input_Adjustable;
		protected bool GetResult_Adjustable;
		protected bool Name_Adjustable;
		protected bool IncludedParams_Adjustable;

		/// <summary>
		/// Defaults to the Spanish specific culture created from "ES".
		/// </summary>
		protected System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CreateSpecificCulture("ES");

        /// <summary>
        /// allowedInputs lists the candidate tools, and inputs holds the chosen ones, matched by
        /// ToolName when adding or removing. inputsPositions holds indexes into allowedInputs that
        /// the AllowedInputs setter turns back into inputs.
        /// </summary>
        protected ArrayList allowedInputs = new ArrayList() ;
        protected ArrayList inputs = new ArrayList();
        protected ArrayList inputsPositions = new ArrayList() ;
        /// <summary>
        /// Stays -1 until a result is set; the base IntResult treats anything but 0 as a fail.
        /// </summary>
        protected int intResult = -1;
        protected bool multipleViewFlag = true;
        /// <summary>
        /// Both start at 0 in the constructor and are set by subclasses. minNumberOfInputs is how
        /// many connected inputs are needed for connected, and maxNumberOfInputs caps the inputs
        /// list.
        /// </summary>
        protected int minNumberOfInputs ;
        protected int maxNumberOfInputs ;
        protected int level ;
        protected bool connected ;
        protected bool getResults = true; // flag that defines if the result is also calculated (for instance by the Edge Tool)
        protected bool asciiOnly = true;
        /// <summary>
        /// Both are -1 until set through TopLeftX and TopLeftY.
        /// </summary>
        private double topLeftX = -1, topLeftY = -1;

        /// <summary>
        /// Maps result parameter names to an include flag; subclasses clear it and add their own
        /// keys.
        /// </summary>
        protected Dictionary <string,bool> resultStringParameterList;

        public LogicalTool()
        {
			_toolParams = new ParamView[numberOfViews] ;

            level = 0;
            // With the maximum at 0, every AddInput fails until a subclass raises it.
            minNumberOfInputs =
            maxNumberOfInputs = 0;
            connected = false ;
            asciiOnly = true;
            resultStringParameterList = new Dictionary<string, bool>() ;
        }

		public bool ASCIIOnly
		{
			get { return asciiOnly; }
			set { asciiOnly = value ; }
		}

		public double TopLeftX {
            get { return topLeftX; }
            set { topLeftX = value; }
        }
        public double TopLeftY {
            get { return topLeftY; }
            set { topLeftY = value; }
        }
		public virtual int PreRunMode 
		{
			get{ return FlagPreRunMode;}
			set
			{
				FlagPreRunMode = value;

                // Entering pre-run mode (1) zeroes the execution time and all three part counters.
                // Any value, including 0, still refreshes the views with MODE.
                if (FlagPreRunMode == 1)
                {
                    this.ExecutionTime = 0;
                    this.PartCounter = 0;
                    this.PartFailCounter = 0;
                    this.PartPassCounter = 0;
                }

				foreach(ParamView param in _toolParams)
				{
					if(param != null)
						param.UpdateValue((int)PARAM_TYPE.MODE) ;
				}
			}
		}

		public virtual string ToolName {
            get { return _toolName; }
            set {
                _toolName = value;
                // Views are refreshed first, then ResultChanged is raised so its listeners also
                // pick up the new name.
                foreach (ParamView param in _toolParams)
                {
                    if (param != null)
                        param.UpdateValue((int)PARAM_TYPE.TOOL_NAME);
                }
                if (ResultChanged != null)
                {
                    ResultChanged();
                }
            }
        }

        public string LogicalToolGraphicID { get { return _logicalToolGraphicID; } }

		public virtual int ViewLayout
		{
			get{ return _toolViewLayout; }
			set{
				_toolViewLayout = value ;
				foreach(ParamView param in _toolParams)
				{
					if(param != null)
						param.UpdateValue((int)PARAM_TYPE.VIEW_LAYOUT);
				}
			}
		}

		public virtual System.Globalization.CultureInfo Culture{
			get{return culture;}
			set{
				culture = value ;
				// A null culture is stored, but the views are not told.
				if(culture != null)
				{
					foreach(ParamView param in _toolParams)
					{
						if(param != null)
						{
							param.UpdateValue((int)PARAM_TYPE.CULTURE);
						}
					}
				}
			}
		}

        public virtual WPFResourceLibrary.Shared.ToolType ToolType {
            get { return toolType; }
        }

		public virtual bool Result 
		{
			get{ return result ; }
			set{ 
				// Every assignment, even of the same value, refreshes the views and raises
				// ResultChanged.
				result = value ;
				foreach(ParamView param in _toolParams)
				{
					if(param != null)
						param.UpdateValue((int)PARAM_TYPE.RESULT) ;
				}
                if (ResultChanged != null)
                {
                    ResultChanged();
                }
			}
		}

        /// <summary>
        /// The IntResult code of a pass.
        /// </summary>
        public int TOOL_OK
        {
            get { return 0; }
        }

        public virtual int IntResult
        {
            get { return intResult; }
            set
            {
                intResult = value;
                // 0 (TOOL_OK) gives a pass; any other code, e.g. the initial -1, sets Result
                // false.
                if (intResult == 0)
                    Result = true;
                else
                    Result = false;
            }
        }

		public bool HasMultipleViewes
		{
			get { return multipleViewFlag; }
		}

		public double ExecutionTime
		{
			get { return _executionTime; }
			set { _executionTime = value ; }
		}

        public int CurPartCounter
        {
            get
            {
                return this.PartCounter;
            }
            set
            {
                this.PartCounter = value;
            }
        }
        public int CurPartPassCounter
        {
            get { return this.PartPassCounter; }
            set { this.PartPassCounter = value; }
        }
        public int CurPartFailCounter
        {
            get { return this.PartFailCounter; }
            set { this.PartFailCounter = value; }
        }

        public bool GetResults {
            get { return getResults; }
            set { getResults = value; }
        }
        public ArrayList Inputs
        {
            get { return inputs; }
        }
        public virtual ArrayList AllowedInputs
        {
            get
            {
                return allowedInputs;
            }
            set
            {
                // Replacing the candidates does three things in order: it restores saved positions
                // as inputs, drops inputs no longer offered, and refreshes the views.
                allowedInputs = value;
                foreach (LogicalTool tool in allowedInputs)
                {
                    // IndexOf returns the first occurrence, so a tool listed twice only matches
                    // its first index. Example: with inputsPositions holding 2 and the new list
                    // [A, B, C], C is added through AddInput(LogicalTool) and 2 is removed.
                    int index = allowedInputs.IndexOf(tool);
                    if (inputsPositions.Contains(index))
                    {
                        AddInput(tool);
                        inputsPositions.Remove(index);
                    }
                }
                // Iterates a copy because inputs is changed inside the loop. Inputs that are
                // neither output modes nor in the new list are removed directly, without the level
                // update and InputChanged event that RemoveInput performs.
                foreach (LogicalTool tool in new ArrayList(inputs))
                {
                    if (!(tool is LogicalOutputMode) && !allowedInputs.Contains(tool))
                    {
                        inputs.Remove(tool);
                    }
                    if (inputs.Count == 0)
                        break;
                }
                foreach (ParamView param in _toolParams)
                {
                    if (param != null)
                        param.UpdateValue((int)PARAM_TYPE.CHANGE_ALLOWED_INTPUTS);
                }

            }
        }

        public int Level
        {
            get { return level; }
            set { level = value; }
        }
        public bool Connected
        {
            get { return connected; }
        }
        /// <summary>
        /// Returns the live dictionary, so callers change the flags in place.
        /// </summary>
        public Dictionary<string,bool> ParamsList
        {
            get { return resultStringParameterList; }
        }        
        public virtual string[] AdjustableFlags
        {
            // Each name must match a bool field of the runtime type, since SetAdjustableFlag and
            // GetAdjustableFlag look the fields up by reflection.
            get { return new string[] { "Input_Adjustable", "GetResult_Adjustable", "Name_Adjustable", "IncludedParams_Adjustable" }; }
        }
        public void SetAdjustableFlag(string flagName, bool value)
        {
            Type type = this.GetType();
            // GetField returns null for an unknown name, and SetValue then throws
            // NullReferenceException; a field that is not a bool makes SetValue throw
            // ArgumentException.
            FieldInfo field = type.GetField(flagName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

            field.SetValue(this, value);
        }
        public bool GetAdjustableFlag(string flagName)
        {
            Type type = this.GetType();
            FieldInfo field = type.GetField(flagName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

            // An unknown name throws NullReferenceException here, and a field that is not a bool
            // makes the cast throw.
            return (bool) field.GetValue(this);
        }
		public  ParamView GetView(int viewType) 
		{
			// Returns null for a slot never set; an index outside the array throws.
			return _toolParams[viewType] ;	
		}

		public void SetView(ParamView view, int viewType)
		{
			_toolParams[viewType] = view ;
			// Each call adds another handler, so setting the same view twice makes it deliver each
			// parameter event twice.
			_toolParams[viewType].ParamEvent += new ParamView.ParamEventHandler(ParamChanged);
			_toolParams[viewType].Model = this ;
			// The initial pushes run in this order: directory, file name, tool name, culture,
			// light, result.
			_toolParams[viewType].UpdateValue((int) PARAM_TYPE.DIRECTORY) ;
			_toolParams[viewType].UpdateValue((int) PARAM_TYPE.FILE_NAME) ;
			_toolParams[viewType].UpdateValue((int) PARAM_TYPE.TOOL_NAME) ;			
			_toolParams[viewType].UpdateValue((int) PARAM_TYPE.CULTURE);
			_toolParams[viewType].UpdateValue((int) PARAM_TYPE.LIGHT) ;
			_toolParams[viewType].UpdateValue((int) PARAM_TYPE.RESULT) ;        

		}
		
		public void SetView(ParamView[] viewArray)
		{
			// The given array is used as it is, not copied. Every element must be non-null. A
			// length above 1 turns multipleViewFlag on, while a length of 1 leaves the flag as it
			// was.
			_toolParams = viewArray ;
			foreach(ParamView param in _toolParams)
			{
				param.ParamEvent += new ParamView.ParamEventHandler(ParamChanged);
				param.Model = this ;
				param.UpdateValue((int) PARAM_TYPE.DIRECTORY) ;
				param.UpdateValue((int) PARAM_TYPE.FILE_NAME) ;
				param.UpdateValue((int) PARAM_TYPE.TOOL_NAME) ;			
				param.UpdateValue((int) PARAM_TYPE.CULTURE);
				param.UpdateValue((int) PARAM_TYPE.LIGHT) ;
				param.UpdateValue((int) PARAM_TYPE.RESULT) ;			
			}
            if (_toolParams.Length>1)
                multipleViewFlag = true ;
		}

        public virtual bool AddInput(LogicalTool input)
        {
            bool ret = false;
            // Fails when the list is full or an input with the same ToolName is already present;
            // unlike the string overload, this one does not consult the candidate list.
            if (inputs.Count < maxNumberOfInputs)
            {
                bool inputExist = false;

                foreach (LogicalTool tt in inputs)
                {
                    if (input.ToolName.Equals(tt.ToolName))
                    {
                        inputExist = true;
                        break;
                    }
                }

                if (!inputExist)
                {
                    inputs.Add(input);
                    UpdateLevelAndConnected();
                    if (InputChanged != null)
                    {
                        InputChanged(this, input, VisionToolLibrary5.LogicalTools.LogicalToolAction.InputAdded);
                    }
                    ret = true;
                }
            }
            return ret;
        }       
        public virtual bool AddInput(string inputName)
        {
            bool ret = false;
            if (inputs.Count < maxNumberOfInputs)
            {
                bool inputExist = false;

                foreach (LogicalTool tt in inputs)
                {
                    if (inputName.Equals(tt.ToolName))
                    {
                        inputExist = true;
                        break;
                    }
                }

                if (!inputExist)
                {
                    // Only a tool found in allowedInputs can be added by name, and the first one
                    // with a matching ToolName wins.
                    LogicalTool tool = null;
                    foreach (LogicalTool t in allowedInputs)
                    {
                        if (inputName.Equals(t.ToolName))
                        {
                            tool = t;
                            inputs.Add(tool);
                            UpdateLevelAndConnected();
                            ret = true;
                            break;
                        }
                    }

                    if (ret)
                    {
                        UpdateLevelAndConnected();
                        if (InputChanged != null)
                        {
                            InputChanged(this, tool, VisionToolLibrary5.LogicalTools.LogicalToolAction.InputAdded);
                        }
                    }
                }
            }
            return ret;
        }
        protected void UpdateLevelAndConnected()
        {
            // Level is one more than the highest input level, or 0 with no inputs; e.g. inputs at
            // levels 0 and 2 give level 3.
            int cutNuberOfConnections = 0;

            if (inputs.Count == 0)
            {
                level = 0;
            }
            else
            {
                int L = 0;
                foreach (LogicalTool t in inputs)
                {
                    if (t.Level > L)
                    {
                        L = t.Level;
                    }
                    if (t.Connected)
                    {
                        cutNuberOfConnections++;
                    }
                }
                this.level = ++L;
            }

            // Connected when the count of connected inputs reaches minNumberOfInputs. For example,
            // an AND (minimum 2) with one connected input is not connected, while a tool with
            // minimum 0 is connected even with no inputs.
            if (cutNuberOfConnections >= this.minNumberOfInputs)
            {
                connected = true;
            }
            else
            {
                connected = false;
            }

            // Candidate tools that list this tool as an input are recomputed in turn, so a change
            // moves on through the graph.
            foreach (LogicalTool tools in allowedInputs)
            {
                if (tools.Inputs.Contains(this))
                {
                    tools.UpdateLevelAndConnected();
                }
            }
            // Always ends by setting Result true, which refreshes the views and raises
            // ResultChanged.
            this.Result = true;
            
        }
        /// <summary>
        /// The input is matched by name, so another object with the same name removes it as well.
        /// </summary>
        public virtual bool RemoveInput(LogicalTool input)
        {
            bool ret = false;
            foreach (LogicalTool t in inputs)
            {
                if (t.ToolName.Equals(input.ToolName))
                {
                    // Breaking right after Remove is needed, because continuing the foreach over
                    // the changed ArrayList would throw InvalidOperationException.
                    inputs.Remove(t);
                    UpdateLevelAndConnected();
                    if (InputChanged != null)
                    {
                        InputChanged(this, t, VisionToolLibrary5.LogicalTools.LogicalToolAction.InputRemoved);
                    }
                    ret = true;
                    break;
                }
            }
            return ret;
        }
        public virtual bool RemoveInput(string inputName)
        {
            bool ret = false;
            
            // Uses the same name match as the overload above and returns false when no input
            // carries the name.
            foreach (LogicalTool t in inputs)
            {
                if (t.ToolName.Equals(inputName))
                {
                    inputs.Remove(t);                    
                    UpdateLevelAndConnected();
                    if (InputChanged != null)
                    {
                        InputChanged(this, t, VisionToolLibrary5.LogicalTools.LogicalToolAction.InputRemoved);
                    }
                    ret = true;
                    break;
                }
            }
            return ret;
        }
        public virtual bool IsMyInput(LogicalTool tool)
        {
            // Searches the whole input graph depth first, comparing with Equals at each level. It
            // does not stop at the first hit, so every branch is walked.
            bool ret = false;
            foreach (LogicalTool t in Inputs)
            {
                if (t.Equals(tool))
                {
                    ret = true;
                }
                else if (t.IsMyInput(tool))
                {
                    ret = true;
                }
            }
            return ret;
        }       

        /// <summary>
        /// The number of inputs found in allowedInputs: the inputs a stream writer writes an index
        /// for.
        /// </summary>
        protected int CountAllowedInputs()
        {
            // Uses ArrayList.Contains, so an input is counted when it matches a candidate by
            // Equals, not by name.
            int count = 0;
            foreach (LogicalTool input in inputs)
                if (allowedInputs.Contains(input))
                    count++;
            return count;
        }

        public delegate void InputChangeHandler(LogicalTool tool, LogicalTool changedInputTool,
                                                VisionToolLibrary5.LogicalTools.LogicalToolAction action);

        public delegate void ResultChangeHandler();

        /// <summary>
        /// Raised by AddInput and RemoveInput after the list and the level have been updated.
        /// </summary>
        public event InputChangeHandler InputChanged;        

        public event ResultChangeHandler ResultChanged;

        /// <summary>
        /// SetView subscribes this handler to the ParamEvent of every view it attaches.
        /// </summary>
        public abstract void ParamChanged(object sender, ParamEventArgs pe);

        public delegate void ToolEventHandler(object sender, ToolEventArgs re);

        public event ToolEventHandler ToolEvent;

        public virtual void ActivateToolEvent(ToolEventArgs toolArgs)
        {
            // With no subscriber, the event is dropped.
            if (ToolEvent != null) {
                ToolEvent(this, toolArgs);
            }

        }

    }
}
