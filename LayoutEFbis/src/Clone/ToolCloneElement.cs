/*
 * Pairs a tool with a version string, both fixed at construction; CloneCollection passes this
 * version both when writing and when reading the tool's XML parameters.
 */
using System;
using InspManagerDLL;
using VisionToolLibrary5;
using VisionToolLibrary5.Utils;

namespace LayoutEFbis.Clone
{
    public class ToolCloneElement
    {
        private Tool tool;
        private string version;

        public ToolCloneElement(Tool tool, string version)
        {
            this.tool = tool;
            this.version = version;
        }
        public Tool ToolElement
        {
            get {return tool; }
        }
        public string Version
        {
            get { return version; }
        }
    }
}
