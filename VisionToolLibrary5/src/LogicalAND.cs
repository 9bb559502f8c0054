/*
 * Configures an AND logic tool that takes 2 to 255 inputs and reports its name and logic result.
 * It also turns parameter events from its views into input changes, renames and tool events.
 * Inputs are added or removed by name through the base class, which looks them up among the
 * allowed inputs.
 */
using System;
using System.Windows;

namespace VisionToolLibrary5
{
    public class LogicalAND : LogicalTool
    {
        public LogicalAND() : base()
        {
			toolType = WPFResourceLibrary.Shared.ToolType.LOGICAND;

            multipleViewFlag = false ;
            _toolName = "AND";

			minNumberOfInputs = 2;
			maxNumberOfInputs = 255;



			// Clearing first keeps the two Dictionary.Add calls below from throwing on a key that
			// is already present.
			resultStringParameterList.Clear();

			resultStringParameterList.Add("toolName", true);
			resultStringParameterList.Add("logicResult", true);
        }
        
		public override void ParamChanged(object sender, ParamEventArgs pe)
		{
			int type = pe.type ;
			string inputName ;
            string removeInputName ;

            ToolEventArgs args;

            switch(type)
			{
				
				case (int)PARAM_TYPE.ADD_INPUT:
					inputName = Convert.ToString(pe.value) ;
					// The GUI input event below is raised after this call whatever the call
					// returns.
					AddInput(inputName) ;
                    args = new ToolEventArgs((int)TOOL_EVENTS.GIU_INPUT_CHANGED, null);
                    ActivateToolEvent(args);
                    break ;
                case (int)PARAM_TYPE.REMOVE_INPUT:
                    removeInputName = Convert.ToString(pe.value);
                    RemoveInput(removeInputName);
                    args = new ToolEventArgs((int)TOOL_EVENTS.GIU_INPUT_CHANGED, null);
                    ActivateToolEvent(args);
                    break ;
                case (int)PARAM_TYPE.ASCII_ONLY:
                    args = new ToolEventArgs((int)TOOL_EVENTS.TOOL_ASCII_ONLY_CHANGED, null);
                    ActivateToolEvent(args);
                    break;
                case (int)PARAM_TYPE.TOOL_NAME_CHANGED:
					// The old name is kept so listeners of TOOL_NAME_CHANGED can match the renamed
					// tool; the cast throws if the value is not a string.
					string oldName = ToolName ;
					ToolName = (String)pe.value ;
                    args = new ToolEventArgs((int)TOOL_EVENTS.TOOL_NAME_CHANGED, oldName);
                    ActivateToolEvent(args);
					break ;

			}			
			
		}
    }
}
