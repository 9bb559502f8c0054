/*
 * Sets up an XNOR logic tool with exactly two inputs that reports its name and logic result. It
 * maps view parameter events onto adding and removing inputs by name, renaming, and ASCII-only
 * notifications.
 */
using System;
using System.Windows;

namespace VisionToolLibrary5
{
    public class LogicalXNOR : LogicalTool
    {
        public LogicalXNOR() : base()
        {
			toolType = WPFResourceLibrary.Shared.ToolType.LOGICXNOR;

            multipleViewFlag = false ;
            _toolName = "XNOR";
			// With both limits at 2, a third AddInput fails, and both inputs must be connected for
			// this tool to count as connected.
			maxNumberOfInputs = 2;
			minNumberOfInputs = 2;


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
					// Returns false for a third input, a name already present, or a name not among
					// the allowed inputs; only success raises the GUI event.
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
                        args = new ToolEventArgs((int)TOOL_EVENTS.GIU_INPUT_CHANGED, null);
                        ActivateToolEvent(args);
                    }
                    break ;
                case (int)PARAM_TYPE.ASCII_ONLY:
                    args = new ToolEventArgs((int)TOOL_EVENTS.TOOL_ASCII_ONLY_CHANGED, null);
                    ActivateToolEvent(args);
                    break;
                case (int)PARAM_TYPE.TOOL_NAME_CHANGED:
					// The old name goes out as the event value so listeners can relabel the tool.
					string oldName = ToolName ;
					ToolName = (String)pe.value ;
                    args = new ToolEventArgs((int)TOOL_EVENTS.TOOL_NAME_CHANGED, oldName);
                    ActivateToolEvent(args);
					break ;
			}			
			
		}
    }
}
