using System;

namespace VisionToolLibrary5
{
    /// <summary>
    /// What a tool tells its listeners through LogicalTool.ToolEvent: valueType is a tool-event code
    /// (see ToolEventCodes.cs, where the names of one event share one number) and value its payload,
    /// for a rename the old name.
    /// </summary>
    public class ToolEventArgs : EventArgs
    {
        public enum ControlEvents
        {
            DataChanged = 0,
            ParametersModified = 1,
            NameChanged = 3,
            Train = 10,
            InputChanged = 50
        }

        public enum EventType
        {
            TOOL_CHANGED = 1
        }

        public int valueType;
        public object value;

        public ToolEventArgs(int valueType, object value)
        {
            this.valueType = valueType;
            this.value = value;
        }

        public ToolEventArgs(ToolEventTypes valueType, object value) : this((int)valueType, value) { }
        public ToolEventArgs(ToolEventType valueType, object value) : this((int)valueType, value) { }
        public ToolEventArgs(ToolEvent valueType, object value) : this((int)valueType, value) { }
        public ToolEventArgs(ToolEvents valueType, object value) : this((int)valueType, value) { }
        public ToolEventArgs(ControlEvents valueType, object value) : this((int)valueType, value) { }
    }
}
