using System;
using System.Globalization;
using System.Resources;
using System.Linq;
using System.Text;
using System.Xml;
using VisionToolLibrary5.Utils;

namespace InspManagerDLL
{
    /// <summary>
    /// Internal and external illuminator modes. Writing streams uses three version ranges (below
    /// 2.1, below 3.0, and 3.0 and later), but reading uses only two (below 3.0, and 3.0 and
    /// later).
    /// </summary>
    public class InspIllParams	// build in totally new invisible layer for illuminator
	{
        /// <summary>
        /// Common illumination parameters for the 
        /// internal and external illuminator
        /// </summary>
        public byte IntIllMode;
        public byte ExtIllMode;

        // Adjustable flag
        private bool IllParams_Adjustable;

        private const string IntIllNodeName = "internal_illuminator_mode";
        private const string ExtIllNodeName = "external_illuminator_mode";
        private const string AdjustableNodeName = "ill_adjustable";

        // Apr/30/2013: Back to version 1.0 stream version.
        private int ILLPARAMSDIM = 2;

        public InspIllParams()
        {
            // These defaults differ from InitializeDefaultParams, which sets both modes to
            // CONTINUOUS.
            IntIllMode = ParamsTable.GetByte("NORMAL");
            ExtIllMode = ParamsTable.GetByte("OFF");
        }

        public InspIllParams(string intIllMode, string extIllMode)
        {
            IntIllMode = ParamsTable.GetByte(intIllMode);
            ExtIllMode = ParamsTable.GetByte(extIllMode);
        }

        public InspIllParams(byte intIllMode, byte extIllMode)
        {
            IntIllMode = intIllMode;
            ExtIllMode = extIllMode;
        }

        #region Flag manipulation methods
        
        /// <summary>
        /// Returns the Adjustable flags
        /// </summary>
        public string[] AdjustableFlags
        {
            get { return new string[] { "IllParams_Adjustable" }; }
        }

        public void SetAdjustableFlag(string flagName, bool value)
        {
            GetType().GetField(flagName,
                    System.Reflection.BindingFlags.Instance |
                    System.Reflection.BindingFlags.Public |
                    System.Reflection.BindingFlags.NonPublic).SetValue(this, value);
        }

        public bool GetAdjustableFlag(string flagName)
        {
            return (bool)GetType().GetField(flagName,
                    System.Reflection.BindingFlags.Instance |
                    System.Reflection.BindingFlags.Public |
                    System.Reflection.BindingFlags.NonPublic).GetValue(this);
        }

        #endregion

        /// <summary>
        /// Versions below 3.0 use 2 bytes, one per mode. Version 3.0 and later use 6 bytes for the
        /// adjustable flag plus both modes, as counted by the BSWrite encoding.
        /// </summary>
        public int GetDim(string version)
        {
            if (InspVersion.CompareVersions(version, "3.0") < 0)
            {
                ILLPARAMSDIM = 2;
            }
            else
            {
                ILLPARAMSDIM = 6;
            }
            return ILLPARAMSDIM;
        }

        public override string ToString()
        {
            return IntIllMode.ToString() + " " +  ExtIllMode.ToString();
		}

		// Stub function to send formatted information for IPS
		public string[] ToStringArray()
        {
			return new string[] {
				"Int Mode " + ParamsTable.GetIllModeAsString(IntIllMode),
				"Ext Mode " + ParamsTable.GetIllModeAsString(ExtIllMode)
			};
        }

        // Stub function to send formatted information for IPS (localized version)
        public string[] ToStringArray(CultureInfo culture)
        {
            ResourceManager resMgr = new ResourceManager("InspmanagerDLL.Labels.DS.SYMENIAInspection.culture", this.GetType().Assembly);
			// The mode strings from ParamsTable double as resource keys, so each mode name needs a
			// localized entry.
			return new string[] {
				resMgr.GetString("inspParams_intIllMode", culture) + " " + resMgr.GetString(ParamsTable.GetIllModeAsString(IntIllMode), culture),
				resMgr.GetString("inspParams_extIllMode", culture) + " " + resMgr.GetString(ParamsTable.GetIllModeAsString(ExtIllMode), culture)
			};
        }


        public void InitializeDefaultParams()
		{
			IntIllMode = ParamsTable.GetByte("CONTINUOUS");
			ExtIllMode = ParamsTable.GetByte("CONTINUOUS");
        }

        #region Stream methods
        
        /// <summary>
        /// Creates a byte array that holds all the parameter information.
        /// This byte array is used to pass this structure to the FPGA.
        /// </summary>
        /// <param name="version">Firmware version for backwards compatibility</param>
        /// <returns>stream of parameters written to the FPGA in a byte array.</returns>
        private bool GetParamsAsStream_10(ref byte[] stream, ref int offset)
        {
            // checks the integrity of the stream
            if (stream == null || stream.Length < GetDim("1.0") || offset > stream.Length - GetDim("1.0"))
            {
                return false;
            }
            // For versions below 2.1, internal mode 2 is sent as 1. This changes the object
            // itself, so the value stays 1 after the call.
            if (IntIllMode == 2)
            {
                IntIllMode = 1;
            }
            stream[offset++] = IntIllMode;
            stream[offset++] = ExtIllMode;
            return true;
        }

        /// <summary>
        /// This is the same as the 1.0 writer except that internal mode 2 is passed through
        /// unchanged.
        /// </summary>
        private bool GetParamsAsStream_21(ref byte[] stream, ref int offset)
        {
            // checks the integrity of the stream
            if (stream == null || stream.Length < GetDim("1.0") || offset > stream.Length - GetDim("1.0"))
            {
                return false;
            }
            stream[offset++] = IntIllMode;
            stream[offset++] = ExtIllMode;
            return true;
        }
        private bool GetParamsAsStream_30(ref byte[] stream, ref int offset)
        {
            // checks the integrity of the stream
            if (stream == null || stream.Length < GetDim("3.0") || offset > stream.Length - GetDim("3.0"))
            {
                return false;
            }

            // The field order is flag, internal mode, external mode, and it must match
            // SetParamsFromStream_30.
            if (!ByteStreamUtilities.BSWrite(IllParams_Adjustable, ref stream, ref offset))
            {
                return false;
            }

            if (!ByteStreamUtilities.BSWrite(IntIllMode, ref stream, ref offset))
            {
                return false;
            }
            if (!ByteStreamUtilities.BSWrite(ExtIllMode, ref stream, ref offset))
            {
                return false;
            }
            return true;
        }
        public bool GetParamsAsStream(ref byte[] stream, ref int offset, string version)
        {
            if (InspVersion.CompareVersions(version, "2.1") < 0)
            {
                return GetParamsAsStream_10(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "3.0") < 0)
            {
                return GetParamsAsStream_21(ref stream, ref offset);
            }
            else
            {
                return GetParamsAsStream_30(ref stream, ref offset);
            }
        }

        /// <summary>
        /// Reads the parameters from the FPGA (in the form of a byte stream) and
        /// sets the parameters to this Illumination Parameters object.
        /// </summary>
        /// <param name="stream">byte stream from the FPGA that holds the Illumination Parameters</param>
        /// <returns>true if successful, false if not</returns>
        private bool SetParamsFromStream_10(ref byte[] stream, ref int offset)
        {
            // checks the integrity of the stream
            if (stream == null || stream.Length < GetDim("1.0") || offset > stream.Length - GetDim("1.0"))
            {
                return false;
            }

            IntIllMode = stream[offset++];
            // Unknown mode bytes are rejected, but IntIllMode has already been overwritten and the
            // offset has moved.
            if (ParamsTable.GetIllModeAsString(IntIllMode).Equals(""))
            {
                return false;
            }
            ExtIllMode = stream[offset++];
            if (ParamsTable.GetIllModeAsString(ExtIllMode).Equals(""))
            {
                return false;
            }
            return true;
        }
        private bool SetParamsFromStream_30(ref byte[] stream, ref int offset)
        {
            // checks the integrity of the stream
            if (stream == null || stream.Length < GetDim("3.0") || offset > stream.Length - GetDim("3.0"))
            {
                return false;
            }

            if (!ByteStreamUtilities.BSRead(out IllParams_Adjustable, ref stream, ref offset))
            {
                return false;
            }

            if (!ByteStreamUtilities.BSRead(out IntIllMode, ref stream, ref offset))
            {
                return false;
            }
            if (!ByteStreamUtilities.BSRead(out ExtIllMode, ref stream, ref offset))
            {
                return false;
            }
            return true;
        }
        public bool SetParamsFromStream(ref byte[] stream, ref int offset, string version)
        {
            if (InspVersion.CompareVersions(version, "3.0") < 0)
            {
                return SetParamsFromStream_10(ref stream, ref offset);
            }
            else
            {
                return SetParamsFromStream_30(ref stream, ref offset);
            }
        }
        #endregion

        #region XML configuration-related methods

        /// <summary>
        /// Writes all Illumination Params data from this object to an XmlNode
        /// </summary>
        /// <param name="xmlDocument">XmlDocument to add Parameters to</param>
        /// <param name="illNode">XmlNode that will hold these parameters.
        /// It's supposed to work on the IllParams subkey for backwards compatibility</param>
        /// <returns>true if successsfull, false otherwise</returns>
        private bool GetParamsAsXmlNode_10(ref XmlDocument xmlDocument, ref XmlElement illNode)
        {
            // checks the integrity of the xmlElement
            if (illNode == null || xmlDocument == null)
            {
                return false;
            }

            // gets the pc parameters node and removes all the child nodes
            if (illNode.ChildNodes.Count != 0)
            {
                illNode.RemoveAll();
            }
            // As in the stream writer, internal mode 2 becomes 1 for versions below 2.1, and the
            // change persists on the object.
            if (IntIllMode == 2)
            {
                IntIllMode = 1;
            }
            XmlElement IntIllModeEl = xmlDocument.CreateElement(IntIllNodeName);
            IntIllModeEl.InnerText = ParamsTable.GetIllModeAsString(IntIllMode);
            illNode.AppendChild(IntIllModeEl);

            XmlElement ExtIllModeEl = xmlDocument.CreateElement(ExtIllNodeName);
            ExtIllModeEl.InnerText = ParamsTable.GetIllModeAsString(ExtIllMode);
            illNode.AppendChild(ExtIllModeEl);

            return true;
        }

        private bool GetParamsAsXmlNode_21(ref XmlDocument xmlDocument, ref XmlElement illNode)
        {
            // checks the integrity of the xmlElement
            if (illNode == null || xmlDocument == null)
            {
                return false;
            }

            // gets the pc parameters node and removes all the child nodes
            if (illNode.ChildNodes.Count != 0)
            {
                illNode.RemoveAll();
            }

            XmlElement IntIllModeEl = xmlDocument.CreateElement(IntIllNodeName);
            IntIllModeEl.InnerText = ParamsTable.GetIllModeAsString(IntIllMode);
            illNode.AppendChild(IntIllModeEl);

            XmlElement ExtIllModeEl = xmlDocument.CreateElement(ExtIllNodeName);
            ExtIllModeEl.InnerText = ParamsTable.GetIllModeAsString(ExtIllMode);
            illNode.AppendChild(ExtIllModeEl);

            return true;
        }

        private bool GetParamsAsXmlNode_30(ref XmlDocument xmlDocument, ref XmlElement illNode)
        {
            // checks the integrity of the xmlElement
            if (illNode == null || xmlDocument == null)
            {
                return false;
            }

            // The 2.1 writer clears the element and writes both modes. The adjustable node is then
            // added after them.
            if (!GetParamsAsXmlNode_21(ref xmlDocument, ref illNode))
            {
                return false;
            }

            XmlElement adjustableElement = xmlDocument.CreateElement(AdjustableNodeName);
            adjustableElement.InnerText = IllParams_Adjustable.ToString();
            illNode.AppendChild(adjustableElement);
            return true;
        }

        public bool GetParamsAsXmlNode(ref XmlDocument xmlDocument, ref XmlElement illNode, string version)
        {
            // revised to account for backwards version compatibility
			if (InspVersion.CompareVersions(version, "2.1") < 0)
			{
				return GetParamsAsXmlNode_10(ref xmlDocument, ref illNode);
			}
			else if (InspVersion.CompareVersions(version, "3.0") < 0)
			{
				return GetParamsAsXmlNode_21(ref xmlDocument, ref illNode);
			}
			else 
			{
				return GetParamsAsXmlNode_30(ref xmlDocument, ref illNode);
			}
		}
        

        /// <summary>
        /// Sets all the params from this Illumination Parameters object using an XmlNode.
        /// </summary>
        /// <param name="illNode">XmlNode with the Illumination Parameters</param>
        /// <returns>True if successful, false otherwise.</returns>
        private bool SetParamsFromXmlNode_10(ref XmlElement illNode)
        {
            // checks the integrity of the passed xmlNode
            if (illNode == null)
			{
				return false;
			}

            // Only the first matching node is read. A missing node is logged and the current mode
            // is kept, so loading still returns true.
            XmlElement xmlIntIllModeElement = (XmlElement)illNode.GetElementsByTagName(IntIllNodeName).Item(0);
            if (xmlIntIllModeElement != null)
            {
                // no error checking. Assumes data written is valid
                IntIllMode = ParamsTable.GetByte(xmlIntIllModeElement.InnerText);
            }
            else
            {
                LogUtilities.NodeNotFoundMessage("IllParams", IntIllNodeName);
            }
            XmlElement xmlExtIllModeElement = (XmlElement)illNode.GetElementsByTagName(ExtIllNodeName).Item(0);
            if (xmlExtIllModeElement != null)
            {
                // no error checking. Assumes data written is valid
                ExtIllMode = ParamsTable.GetByte(xmlExtIllModeElement.InnerText);
            }
            else
            {
                LogUtilities.NodeNotFoundMessage("IllParams", ExtIllNodeName);
            }
            return true;
        }
        private bool SetParamsFromXmlNode_30(ref XmlElement illNode)
        {
            // checks the integrity of the passed xmlNode
            if (illNode == null)
            {
                return false;
            }

            // This reads both modes through the 1.0 reader, then the adjustable flag. Older XML
            // without the flag only logs a message.
            if (!SetParamsFromXmlNode_10(ref illNode))
            {
                return false;
            }

            XmlElement xmlAdjustableElement = (XmlElement)illNode.GetElementsByTagName(AdjustableNodeName).Item(0);
            if (xmlAdjustableElement != null)
            {
                // no error checking. Assumes data written is valid
                IllParams_Adjustable = Boolean.Parse(xmlAdjustableElement.InnerText);
            }
            else
            {
                LogUtilities.NodeNotFoundMessage("IllParams", AdjustableNodeName);
            }
            return true;
        }
        public bool SetParamsFromXmlNode(ref XmlElement illNode, string version)
        {
            // revised to account for backwards version compatibility
            if (InspVersion.CompareVersions(version, "3.0") < 0)
            {
                return SetParamsFromXmlNode_10(ref illNode);
            }
            else
            {
                return SetParamsFromXmlNode_30(ref illNode);
            }
        }
        #endregion
    }
}
