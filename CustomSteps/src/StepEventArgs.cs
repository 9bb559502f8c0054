using System;

namespace CustomSteps
{
	/// <summary>
	/// What a wizard step reports through StepEvent: _type names the group of the event, _action
	/// the event and _value its argument (the looked-up tool or locator name), if any.
	/// ConfigurationStep and ConfigurationStep2 use the same numbers: a click on the step is
	/// (2, 1), a tool (2, 3), a locator (2, 4) and the output button (3, 2).
	/// </summary>
	public class StepEventArgs : EventArgs
	{
		public int _type;
		public int _action;
		public object _value;

		public StepEventArgs(int type, int action, object value)
		{
			_type = type;
			_action = action;
			_value = value;
		}
	}

	/// <summary>
	/// Groups of step events: mouse and tool events are both step events (2).
	/// </summary>
	public static class StepArgsType
	{
		public const int ATE_STEP_MOUSEEVENT = 2;
		public const int ATE_STEP_TOOLSEVENT = 2;
	}

	/// <summary>
	/// Tool events of a step: a tool is 3 (as in ConfigurationStep2), a trigger 5.
	/// </summary>
	public static class AteToolsEvents
	{
		public const int ATE_TOOLS_TYPE = 3;
		public const int ATE_TOOLS_TRIGGER = 5;
	}

	/// <summary>
	/// Mouse events of a step: a click on the step is 1.
	/// </summary>
	public enum Clicks
	{
		ATE_MOUSE_UP = 1
	}
}
