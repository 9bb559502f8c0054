using System;
using VisionToolLibrary5.Utils;

namespace InspManagerDLL
{
    /// <summary>
    /// Exception for tool errors. The constructors that take a tool type prefix the message with
    /// the tool name and " TOOL: ", so callers can tell which tool failed.
    /// </summary>
    public class SYMENIAToolException : Exception
    {
        #region Public methods

        /// <summary>
        /// Basic constructor.
        /// </summary>
        public SYMENIAToolException ()
        {
        }

        /// <summary>
        /// Constructor that sets a message
        /// </summary>
        /// <param name="message">message that will be set</param>
        public SYMENIAToolException (string message) : base (message) { }

        /// <summary>
        /// Constructor that sets a message and tool type.
        /// </summary>
        /// <param name="message">message to be set</param>
        /// <param name="toolType">tool type to be appended to the message</param>
        public SYMENIAToolException(string message, string toolType)
            : base(toolType + " TOOL: " + message) { }

        /// <summary>
        /// Constructor that sets a message and tool type.
        /// </summary>
        /// <param name="message">message to be set</param>
        /// <param name="toolType">tool type with an integer value to be appended to the message</param>
        public SYMENIAToolException(string message, int toolType)
            : base(ToolName.GetToolName((WPFResourceLibrary.Shared.ToolType)toolType) + " TOOL: " + message) { }

        /// <summary>
        /// Constructor that sets a message and tool type.
        /// </summary>
        /// <param name="message">message to be set</param>
        /// <param name="toolType">tool type (of type ToolType, shared across inspManager and InspectionManagerDLL)</param>
        public SYMENIAToolException(string message, WPFResourceLibrary.Shared.ToolType toolType)
            : base(ToolName.GetToolName(toolType) + " TOOL: " + message) { }
            
        #endregion
    }
}
