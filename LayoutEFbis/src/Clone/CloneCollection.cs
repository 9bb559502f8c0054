/*
 * Keeps one copied tool so it can be rebuilt later. Store writes the tool's parameters into a new
 * XML element, tagged with the tool's version. Retrieve builds a fresh tool of the same type from
 * that element, using the same version. Reset clears all three fields, after which Retrieve
 * returns null.
 */
using System;
using System.Xml;
using InspManagerDLL;
using VisionToolLibrary5;
using VisionToolLibrary5.Utils;

namespace LayoutEFbis.Clone
{
    internal class CloneCollection
    {
        private ToolCloneElement copiedTool;
        private XmlElement cloneNode;
        private XmlDocument xmlDoc;

        public void Store(ToolCloneElement tool)
        {
            copiedTool = tool;
            xmlDoc = new XmlDocument();
            cloneNode = xmlDoc.CreateElement("tool");
            // Parameters are written only for SVSInspectionElement tools; any other tool leaves
            // the element empty.
            SVSInspectionElement sVSInspectionElement = copiedTool.ToolElement as SVSInspectionElement;
            if(sVSInspectionElement!= null)
                sVSInspectionElement.GetParamsAsXmlNode(ref xmlDoc, ref cloneNode, copiedTool.Version);
        }
        /// <summary>
        /// Returns null when nothing is stored or when the parameters fail to load into the new
        /// tool.
        /// </summary>
        public SVSInspectionElement Retrieve()
        {
            SVSInspectionElement retTool;
            if (copiedTool != null && copiedTool.ToolElement != null)
            {
                retTool = SVSToolFactory.CreateSVSTool(((LogicalTool)copiedTool.ToolElement).ToolType);
                if (retTool.SetParamsFromXmlNode(ref cloneNode, copiedTool.Version))
                {
                    ((LogicalTool)(object)retTool).Culture = VisionToolLibrary5.Utils.Culture.GetCulture();
                    return retTool;
                }
            }
            return null;
        }
        public void Reset()
        {
            copiedTool = null;
            xmlDoc = null;
            cloneNode = null;
        }
    }
}
