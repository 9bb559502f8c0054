/*
 * Models an output stage that holds at most one input plus a selectable output mode. Mode
 * selections and removals are reported through its own ModeChanged event rather than through the
 * input list. Mode objects live in allowedModes, and adding or removing a name that is not a
 * regular input is retried against those modes. Its integer result counts as a pass when it equals
 * 1. It adds one adjustable flag to the base set, and the base class reaches that flag through its
 * reflection helpers.
 */
using System;
using System.Collections;
using WPFResourceLibrary.Shared;

namespace VisionToolLibrary5
{
    public class LogicalOutput : LogicalTool
    {
        public LogicalOutput() : base()
        {
			toolType = WPFResourceLibrary.Shared.ToolType.LOGICALOUTPUT;

            multipleViewFlag = false ;
            _toolName = "OUTPUT";
			// Only the maximum is raised; the minimum stays at the base value 0, so
			// UpdateLevelAndConnected always marks this tool connected (0 >= 0).
			maxNumberOfInputs = 1;
        }

        public delegate void ModeChangeHandler(LogicalTool tool, LogicalTool changedInputTool,
                                            VisionToolLibrary5.LogicalTools.LogicalToolAction action);

        public event ModeChangeHandler ModeChanged;

        /// <summary>
        /// Mode, activation logic, duration and delay are plain fields; setting them through the
        /// properties below notifies no view or listener.
        /// </summary>
        protected OUTPUT_MODES OutputMode;
        protected int OutputActivationLogic;
        protected int OutputDuration = 10;
        protected int OutputDelay;
        protected ArrayList allowedModes = new ArrayList();
        protected bool Output_Adjustable;

        /// <summary>
        /// This differs from the base rule: here 1 means pass, so e.g. 0 or -1 set Result false,
        /// and the Result setter then refreshes the views and raises ResultChanged.
        /// </summary>
        public override int IntResult
        {
            get
            {
                return intResult;
            }
            set 
            {
                intResult = value;
                if (intResult == 1)
                    Result = true;
                else 
                    Result = false;
            }
        }

        public ArrayList AllowedModes
        {
            get { return allowedModes; }
            set 
            {                             
                allowedModes = value;
                // Dummyproof
                foreach (LogicalOutputMode mode in allowedModes)
                {
                    // Each mode equal to the current OutputMode is added as an input through the
                    // LogicalTool overload, which skips the allowed-inputs lookup. Any saved input
                    // positions are then dropped.
                    if (OutputMode == mode.MODE)
                    {
                        // setup the new mode
                        AddInput(mode);
                        inputsPositions.Clear();
                    }
                }
            }
        }

        public OUTPUT_MODES Mode
        {
            get { return OutputMode; }
            set
            {
                OutputMode = value;
            }
        }
        public int ActivationLogic
        {
            get { return OutputActivationLogic; }
            set
            {
                OutputActivationLogic = value;
            }
        }
        public int Duration
        {
            get { return OutputDuration; }
            set
            {
                OutputDuration = value;
            }
        }
        public int Delay
        {
            get { return OutputDelay; }
            set
            {
                OutputDelay = value;
            }
        }
        /// <summary>
        /// Extends the base four names with Output_Adjustable, the name of the field above, so
        /// SetAdjustableFlag and GetAdjustableFlag can reach it by reflection.
        /// </summary>
        public override string[] AdjustableFlags
        {
            get
            {
                string[] baseAdjSet = base.AdjustableFlags;
                string[] ret = new string[baseAdjSet.Length + 1];
                for (int i = 0; i < baseAdjSet.Length; ++i)
                    ret[i] = baseAdjSet[i];                
                ret[baseAdjSet.Length] = "Output_Adjustable";
                return ret;

            }
        }
        public override void ParamChanged(object sender, ParamEventArgs pe)
		{
			int type = pe.type ;
			string inputName ;
            string removeInputName ;

            ToolEventArgs args;

            switch(type)
			{
				// Only add and remove are handled; rename and ASCII-only events are ignored for
				// this tool, and a removal raises no tool event.
				case (int)PARAM_TYPE.ADD_INPUT:
					inputName = Convert.ToString(pe.value) ;
					AddInput(inputName) ;
                    args = new ToolEventArgs((int)TOOL_EVENTS.GIU_INPUT_CHANGED, null);
                    ActivateToolEvent(args);
                    break ;
                case (int)PARAM_TYPE.REMOVE_INPUT:
                    removeInputName = Convert.ToString(pe.value);
                    RemoveInput(removeInputName);                    
                    break ;
            }
        }
        /// <summary>
        /// Tries the regular inputs first; if that fails and the name is not already an input, the
        /// name is matched against allowedModes. A matching mode is not put into inputs: it is only
        /// reported through ModeChanged as InputAdded, and true is returned. This also happens when
        /// the base call failed because the single input slot is taken.
        /// </summary>
        public override bool AddInput(string inputName)
        {
            bool ret = base.AddInput(inputName);
            if (!ret)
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
                    LogicalTool tool = null;
                    foreach (LogicalTool t in allowedModes)
                    {
                        if (inputName.Equals(t.ToolName))
                        {
                            tool = t;
                            ret = true;
                            break;
                        }
                    }

                    if (ret && ModeChanged != null)
                    {
                        ModeChanged(this, tool, VisionToolLibrary5.LogicalTools.LogicalToolAction.InputAdded);                        
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// When no input has this name, falls back to the current mode. If the name equals
        /// GetModeName(OutputMode) and a mode in allowedModes carries it, ModeChanged reports
        /// InputRemoved and true is returned, though nothing is removed from any list.
        /// </summary>
        public override bool RemoveInput(string inputName)
        {
            bool ret = base.RemoveInput(inputName);
            if (!ret)
            {                
                if (LogicalOutputMode.GetModeName(OutputMode).Equals(inputName))
                {
                    
                    foreach (LogicalTool t in allowedModes)
                    {
                        if (t.ToolName.Equals(inputName))
                        {
                            if (ModeChanged != null)
                            {
                                ModeChanged(this, t, VisionToolLibrary5.LogicalTools.LogicalToolAction.InputRemoved);
                            }
                            ret = true;
                            break;
                        }
                    }
                }
            }
            return ret;
        }
    }
}
