/*
 * Configures a majority logic tool whose minimum input count follows a settable scalar. The tool
 * counts as connected only once at least that many of its inputs are connected. The scalar can be
 * set through the SCALAR property or through a MAJ_SCALAR_CHANGE parameter event, and both paths
 * update the minimum and recompute level and connection state. Other parameter events add or
 * remove inputs by name, rename the tool or pass on an ASCII-only change.
 */
using System;
using System.Windows;

namespace VisionToolLibrary5
{
    public class LogicalMAJORITY : LogicalTool
    {
        /// <summary>
        /// Starts at 1, so with default settings one connected input is enough to mark the tool
        /// connected.
        /// </summary>
        protected int scalar = 1 ;

        public LogicalMAJORITY()  : base()
        {
			toolType = WPFResourceLibrary.Shared.ToolType.LOGICALMAJORITY;

            multipleViewFlag = false ;
            _toolName = "MAJ";
			
			minNumberOfInputs = this.scalar;
			maxNumberOfInputs = 255;



			resultStringParameterList.Clear();

			resultStringParameterList.Add("toolName", true);
			resultStringParameterList.Add("logicResult", true);
        }

        public int SCALAR {
            get
            {
                return scalar;
            }
            set
            {
                scalar = value;
                this.minNumberOfInputs = this.scalar;
                // Recomputes right away; e.g. raising the scalar from 1 to 3 while two inputs are
                // connected turns Connected false.
                this.UpdateLevelAndConnected();
            }
        }

		public override void ParamChanged(object sender, ParamEventArgs pe)
		{
			int type = pe.type ;
			string inputName ;
			int se;
			string removeInputName ;

            ToolEventArgs args;

			switch(type)
			{
				case (int)PARAM_TYPE.ADD_INPUT:
					inputName = Convert.ToString(pe.value) ;
                    // The GUI event fires only when an input was actually added, so a full list, a
                    // duplicate name or an unknown name stays silent.
                    if (AddInput(inputName))
                    {
                        args = new ToolEventArgs((int)TOOL_EVENTS.GIU_INPUT_CHANGED, null);
                        ActivateToolEvent(args);
                    }
                    break ;
                case (int)PARAM_TYPE.REMOVE_INPUT:
                    removeInputName = Convert.ToString(pe.value);
                    if (RemoveInput(removeInputName))
                    {
                        this.UpdateLevelAndConnected();                        
                        args = new ToolEventArgs((int)TOOL_EVENTS.GIU_INPUT_CHANGED, null);
                        ActivateToolEvent(args);
                    }
                    break;
                case (int)PARAM_TYPE.MAJ_SCALAR_CHANGE:
                    // Convert.ToInt32 throws on a value that is not numeric, and in that case the
                    // scalar is left unchanged.
                    se = Convert.ToInt32(pe.value);
                    this.scalar = se;
                    this.minNumberOfInputs = this.scalar;
                    this.UpdateLevelAndConnected();
                    args = new ToolEventArgs((int) TOOL_EVENTS.GIU_INPUT_CHANGED, null);
                    ActivateToolEvent(args);
                    break;
                case (int)PARAM_TYPE.ASCII_ONLY:
                    args = new ToolEventArgs((int)TOOL_EVENTS.TOOL_ASCII_ONLY_CHANGED, null);
                    ActivateToolEvent(args);
                    break;
                case (int)PARAM_TYPE.TOOL_NAME_CHANGED:
					string oldName = ToolName ;
					ToolName = (String)pe.value ;
                    args = new ToolEventArgs((int)TOOL_EVENTS.TOOL_NAME_CHANGED, oldName);
                    ActivateToolEvent(args);
					break ;
			}			
			
		}
    }
}
