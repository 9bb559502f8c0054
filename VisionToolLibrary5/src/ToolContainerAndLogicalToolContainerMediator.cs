/*
 * Keeps one shared registry of logical tools shown on the image panel, keyed by each tool's
 * LogicalToolGraphicID. Adding and removing tools raise events so other containers can follow the
 * changes. Renaming moves an entry to a new key and raises no event. The single instance is
 * created on first access to Instance.
 */
using System.Collections.Generic;

namespace VisionToolLibrary5
{
    public class ToolContainerAndLogicalToolContainerMediator
    {
        private   ToolContainerAndLogicalToolContainerMediator()
        {
        }
        private static  ToolContainerAndLogicalToolContainerMediator mediator;

        public static ToolContainerAndLogicalToolContainerMediator  Instance
        {
            get
            {
                // The instance is created on the first read and reused afterwards.
                if (mediator == null)
                {
                    mediator = new   ToolContainerAndLogicalToolContainerMediator();
                }
                return mediator;
            }
        }

        public delegate void OnToolAddedOnImagePanel(LogicalTool tool);
        public delegate void OnToolRemovedOnImagePanel(LogicalTool tool);

        /// <summary>
        /// 255 is only the starting capacity. The registry can grow past it.
        /// </summary>
        public Dictionary<string, LogicalTool> ImagePanelRoiElementList = new Dictionary<string, LogicalTool>(255);

        public event  OnToolAddedOnImagePanel ToolAddedOnImagePanel;
        public event OnToolRemovedOnImagePanel  ToolRemovedOnImagePanel;

        public void AddImagePanelROITool(LogicalTool tool)
        {
            // A tool whose ID is already registered is ignored, and no event is raised.
            if (!ImagePanelRoiElementList.ContainsKey(tool.LogicalToolGraphicID))
            {
                ImagePanelRoiElementList.Add(tool.LogicalToolGraphicID, tool);
                if (ToolAddedOnImagePanel != null)
                {
                    ToolAddedOnImagePanel(tool);
                }
            }
        }

        public void RemoveImagePanelROITool(LogicalTool tool)
        {
            // The removed event fires only when an entry was actually removed and a handler is
            // attached.
            if (ImagePanelRoiElementList.Remove(tool.LogicalToolGraphicID) && ToolRemovedOnImagePanel != null &&ToolRemovedOnImagePanel != null)
            {
                ToolRemovedOnImagePanel(tool);
            }
        }

        public void RenameImagePanelROITool(string oldName, string newName)
        {
            LogicalTool tool;
            // An unknown oldName, or a newName already registered, leaves the registry unchanged,
            // as a duplicate is ignored on add. No event is raised on rename.
            ImagePanelRoiElementList.TryGetValue(oldName, out tool);
            if (tool != null && !ImagePanelRoiElementList.ContainsKey(newName))
            {
                ImagePanelRoiElementList.Remove(oldName);
                ImagePanelRoiElementList.Add(newName, tool);
            }
        }
    }
}
