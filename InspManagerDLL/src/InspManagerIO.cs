/*
 * Holds an inspection's camera sensor settings and moves them between memory, a caller-owned byte
 * buffer and an XML element: frame resolution code, exposure time, gain, a log flag with five
 * calibration integers, and an adjustable flag. Each transfer goes through a public dispatcher
 * that compares the version string with "3.0". Older versions use the _10 layout, which carries
 * only resolution, exposure and gain. Version 3.0 and later use the _30 layout, which adds the
 * adjustable flag, the log flag and the calibrations. The stream methods advance a ref offset so
 * the caller can keep writing after them, and they first call GetDim to check free space. The file
 * also defines an event-arguments type that carries an integer event code.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Xml;
using VisionToolLibrary5.Utils;

namespace InspManagerDLL
{
    /// <summary>
    /// The version-specific methods below serialize each public field. A new field reaches the
    /// stream or XML only if the matching _10 or _30 write and read methods are both extended, in
    /// the same order.
    /// </summary>
    public class InspCmosParams
	{
        /// <summary>
        /// A byte code that ParamsTable turns into a name and back. SetParamsFromStream_10 rejects
        /// a code for which GetResolutionString returns an empty string.
        /// </summary>
        public byte FrameResolution;
        /// <summary>
        /// ToStringArray divides this by 1000 and labels the result ms, so 3000 is shown as 3 ms.
        /// </summary>
        public uint ExposureTime;
        public uint Gain;

        /// <summary>
        /// Log and the five calibration values exist only in the 3.0 stream and XML layouts. Under
        /// older versions they are neither written nor read, and they keep their current values.
        /// </summary>
        public bool Log;
        public int LogCalibration1;        
        public int LogCalibration2;        
        public int LogCalibration3;        
        public int LogCalibration4;        
        public int LogCalibration5;

        // Adjustable flag
        private bool CmosParams_Adjustable;


        /// <summary>
        /// Constants used to store to XML configuration.
        /// </summary>
        private const string ResolutionNodeName = "resolution";
        private const string ExposureTimeNodeName = "exposure_time";
        private const string GainNodeName = "gain";
        private const string LogNodeName = "log";
        private const string LogCalibration1NodeName = "log_calibration_1";        
        private const string LogCalibration2NodeName = "log_calibration_2";        
        private const string LogCalibration3NodeName = "log_calibration_3";        
        private const string LogCalibration4NodeName = "log_calibration_4";        
        private const string LogCalibration5NodeName = "log_calibration_5";        
        /// <summary>
        /// Element names used by the XML layout. If one is renamed, configurations saved with the
        /// old name no longer supply that field; it keeps its old value and is only logged as
        /// missing.
        /// </summary>
        private const string AdjustableNodeName = "cmos_adjustable";

		// Apr/30/2013: Back to version 1.0 stream version.
        private int CMOSPARAMSDIM = 9;

        /// <summary>
        /// Starts with the VGA resolution code, exposure 3000, gain 16 and logging off. These
        /// differ from the values InitializeDefaultParams assigns.
        /// </summary>
        public InspCmosParams()
		{
            FrameResolution = ParamsTable.GetByte("VGA");
            ExposureTime = 3000;            
            Gain = 16;

            Log = false;
            LogCalibration1 = 0;            
            LogCalibration2 = 0;            
            LogCalibration3 = 0;            
            LogCalibration4 = 0;            
            LogCalibration5 = 0;            
        }

        public InspCmosParams(byte frameResolution, uint exposureTime, uint gain)
        {
            FrameResolution = frameResolution;
            ExposureTime = exposureTime;
            Gain = gain;

            Log = false;
            LogCalibration1 = 0;
            LogCalibration2 = 0;
            LogCalibration3 = 0;
            LogCalibration4 = 0;
            LogCalibration5 = 0;
        }
        /// <summary>
        /// Same as the byte constructor, but the resolution code comes from its name through
        /// ParamsTable.GetByte.
        /// </summary>
        public InspCmosParams(string frameResolution, uint exposureTime, uint gain)
        {
            FrameResolution = ParamsTable.GetByte(frameResolution);
            ExposureTime = exposureTime;
            Gain = gain;

            Log = false;
            LogCalibration1 = 0;
            LogCalibration2 = 0;
            LogCalibration3 = 0;
            LogCalibration4 = 0;
            LogCalibration5 = 0;
        }
        #region Flag manipulation methods

        /// <summary>
        /// Returns the Adjustable flags
        /// </summary>
        public string[] AdjustableFlags
        {
            // Each name returned here must match a field of this class exactly, because
            // SetAdjustableFlag and GetAdjustableFlag look it up by reflection.
            get { return new string[] { "CmosParams_Adjustable" }; }
        }

        public void SetAdjustableFlag(string flagName, bool value)
        {
            // Looks up an instance field of any visibility by name. A name that matches no field
            // makes GetField return null, so the call throws. A non-bool field rejects the bool
            // value with an exception.
            GetType().GetField(flagName,
                    System.Reflection.BindingFlags.Instance |
                    System.Reflection.BindingFlags.Public |
                    System.Reflection.BindingFlags.NonPublic).SetValue(this, value);
        }

        public bool GetAdjustableFlag(string flagName)
        {
           // Unboxes the field value as bool, so the name must refer to a bool field, such as the
           // one listed in AdjustableFlags.
           return (bool)GetType().GetField(flagName,
                    System.Reflection.BindingFlags.Instance |
                    System.Reflection.BindingFlags.Public |
                    System.Reflection.BindingFlags.NonPublic).GetValue(this);
        }
        #endregion
        /// <summary>
        /// Returns the minimum number of bytes the stream methods require from offset for a
        /// version: 9 before 3.0 and 41 from 3.0 on. Each call also overwrites CMOSPARAMSDIM with
        /// that result.
        /// </summary>
        public int GetDim(string version)
        {
            // For example, "2.1" compares below "3.0" and gets 9, while "3.0" itself gets 41.
            if (InspVersion.CompareVersions(version, "3.0") < 0)
            {
                CMOSPARAMSDIM = 9;
            }
            else
            {
                CMOSPARAMSDIM = 41;
            }
            return CMOSPARAMSDIM;
        }

        /// <summary>
        /// Joins the raw resolution code, exposure and gain with spaces. With the default
        /// constructor the string ends in "3000 16".
        /// </summary>
        public override string ToString()
        {
            return FrameResolution.ToString() + " " + ExposureTime.ToString() + " " + Gain.ToString();
			
        }

		// Stub function to send formatted information for IPS
		public string[] ToStringArray()
        {
			// Builds three display lines at fixed indexes: 0 is the resolution name, 1 is exposure
			// in milliseconds and 2 is the gain figure.
			string[] infoStrings = new string[3];	// modify if information grows

			// ALWAYS BE CAREFUL TO CORRECTLY MATCH ARRAY ORDER
			infoStrings[0] = "Resolution: " + ParamsTable.GetResolutionString(FrameResolution);

            // "round" exposure time in ms
            string exposure = Convert.ToDecimal((decimal)ExposureTime / (decimal)1000).ToString();
            // Decimal division keeps the fraction, so ExposureTime 1500 becomes "1.5" and 3000
            // becomes "3". The text uses the current culture's decimal separator.
            infoStrings[1] = "Exposure time: " + exposure + " ms";

            // translate gain in post-gain dB
            string gain = Convert.ToDecimal((8 + (decimal)Gain) / 24).ToString();
            // Shows (8 + Gain) / 24 cut to at most three characters, truncated rather than
            // rounded. Gain 16 gives 24/24 = 1, shown as "1". Gain 20 gives 28/24 = 1.1666...,
            // shown as "1.1".
            if (gain.Length > 3)
                infoStrings[2] = "Gain: " + gain.Substring(0, 3);
            else
                infoStrings[2] = "Gain: " + gain;

            return infoStrings;
        }

        public string[] ToStringArray(CultureInfo culture)
        {
            // Labels are looked up by key in the assembly's resources for the requested culture.
            // The resolution name from ParamsTable is itself used as a key, so each name needs a
            // resource entry.
            ResourceManager resMgr = new ResourceManager("InspmanagerDLL.Labels.DS.SYMENIAInspection.culture", this.GetType().Assembly);

            string[] infoStrings = new string[3];	// modify if information grows

			// ALWAYS BE CAREFUL TO CORRECTLY MATCH ARRAY ORDER
            infoStrings[0] = resMgr.GetString("inspParams_resolution", culture) + " " + resMgr.GetString(ParamsTable.GetResolutionString(FrameResolution), culture);

            // "round" exposure time in ms
            string exposure = string.Format("{0:0.00}", Convert.ToDecimal((decimal)ExposureTime / (decimal)1000));
            // Unlike ToStringArray(), exposure here always has two decimals, so 1500 becomes
            // "1.50". The string.Format call uses the current thread culture, not the culture
            // argument.
            infoStrings[1] = resMgr.GetString("inspParams_exposureTime", culture) + " " + exposure + " ms";

            // translate gain in post-gain dB
            string gain = Convert.ToDecimal((8 + (decimal)Gain) / 24).ToString();
            // Same three-character truncation of (8 + Gain) / 24 as in ToStringArray().
            if (gain.Length > 3)
            {
                infoStrings[2] = resMgr.GetString("inspParams_gain", culture) + " " + gain.Substring(0, 3);
            }
            else
            {
                infoStrings[2] = resMgr.GetString("inspParams_gain", culture) + " " + gain;
            }
            return infoStrings;
        }

        /// <summary>
        /// Sets only VGA, exposure 1000 and gain 20. Log, the calibrations and the adjustable flag
        /// keep whatever values they had.
        /// </summary>
        public void InitializeDefaultParams()
		{
			FrameResolution = ParamsTable.GetByte("VGA");
            ExposureTime = 1000;
            Gain = 20;
        }

        #region Stream methods

        /// <summary>
        /// Creates a byte array that holds all the parameter information.
        /// This byte array is used to pass this structure to the FPGA.
        /// </summary>
        /// <param name="version">Firmware version for backwards compatibility</param>
        /// <returns>stream of parameters written to the FPGA in a byte array.</returns>
        public bool GetParamsAsStream(ref byte[] stream, ref int offset, string version)
        {
            // Versions below "3.0" write the short layout; all others write the extended one.
            // SetParamsFromStream uses the same split, so writer and reader must receive the same
            // version string.
            if (InspVersion.CompareVersions(version, "3.0") < 0)
            {
                return GetParamsAsStream_10(ref stream, ref offset);
            }
            else
            {
                return GetParamsAsStream_30(ref stream, ref offset);
            }
        }
        /// <summary>
        /// Writes resolution, exposure and gain in that order. On success the offset has moved past
        /// them, so the caller can continue writing at it.
        /// </summary>
        private bool GetParamsAsStream_10(ref byte[] stream, ref int offset)
        {
            // checks the integrity of the stream
            if (stream == null || stream.Length < GetDim("1.0") || offset > stream.Length - GetDim("1.0"))
            {
                // Fails without writing when the buffer is null, is shorter than 9 bytes, or
                // leaves fewer than 9 bytes from offset. With length 20, offset 11 passes (11 > 11
                // is false) and offset 12 fails.
                return false;
            }

            stream[offset++] = FrameResolution;
            // If this write fails, the resolution byte has already been stored and offset has
            // already moved past it, yet the method reports false.
            if (!ByteStreamUtilities.WriteUInt32LI(ExposureTime, ref stream, ref offset))
            {
                return false;
            }
            if (!ByteStreamUtilities.WriteUInt32LI(Gain, ref stream, ref offset))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Extended layout order: adjustable flag, resolution, exposure, gain, log flag, then
        /// calibrations 1 to 5. SetParamsFromStream_30 reads the same order, so any change must be
        /// mirrored there.
        /// </summary>
        private bool GetParamsAsStream_30(ref byte[] stream, ref int offset)
        {
            // checks the integrity of the stream
            if (stream == null || stream.Length < GetDim("3.0") || offset > stream.Length - GetDim("3.0"))
            {
                // Space for GetDim("3.0") bytes is checked once before any write. Each BSWrite
                // result is still checked, and the first failure stops the method with the earlier
                // fields already written.
                return false;
            }

            if (!ByteStreamUtilities.BSWrite(CmosParams_Adjustable, ref stream, ref offset))
            {
                return false;
            }
            if (!ByteStreamUtilities.BSWrite(FrameResolution, ref stream, ref offset))
            {
                return false;
            }

            if (!ByteStreamUtilities.BSWrite(ExposureTime, ref stream, ref offset))
            {
                return false;
            }
            if (!ByteStreamUtilities.BSWrite(Gain, ref stream, ref offset))
            {
                return false;
            }
            if (!ByteStreamUtilities.BSWrite(Log, ref stream, ref offset))
            {
                return false;
            }
            if (!ByteStreamUtilities.BSWrite(LogCalibration1, ref stream, ref offset))
            {
                return false;
            }
            if (!ByteStreamUtilities.BSWrite(LogCalibration2, ref stream, ref offset))
            {
                return false;
            }
            if (!ByteStreamUtilities.BSWrite(LogCalibration3, ref stream, ref offset))
            {
                return false;
            }
            if (!ByteStreamUtilities.BSWrite(LogCalibration4, ref stream, ref offset))
            {
                return false;
            }
            if (!ByteStreamUtilities.BSWrite(LogCalibration5, ref stream, ref offset))
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Reads the parameters from the FPGA (in the form of a byte stream) and
        /// sets the parameters to this CMOS Parameters object.
        /// </summary>
        /// <param name="stream">byte stream from the FPGA that holds the CMOS Parameters</param>
        /// <returns>true if successful, false if not</returns>
        private bool SetParamsFromStream_10(ref byte[] stream, ref int offset)
        {
            // Same space check as the writer: at least 9 bytes must remain from offset on.
            if (stream == null || stream.Length < GetDim("1.0") || offset > stream.Length - GetDim("1.0"))
            {
                return false;
            }

            // The resolution byte is stored before it is validated. If it is rejected, this object
            // keeps the unknown code and offset has already advanced by one.
            FrameResolution = stream[offset++];
            // A code whose name comes back empty from ParamsTable is treated as an invalid stream.
            if (ParamsTable.GetResolutionString(FrameResolution).Equals(""))
            {
                return false;
            }

            // Exposure and gain are accepted as read, with no range check.
            if (!ByteStreamUtilities.ReadUInt32LI(out ExposureTime, ref stream, ref offset))
            {
                return false;
            }
            if (!ByteStreamUtilities.ReadUInt32LI(out Gain, ref stream, ref offset))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reads the extended layout in the order GetParamsAsStream_30 writes it. No value is
        /// validated. If a read fails, fields read before it keep their new values.
        /// </summary>
        private bool SetParamsFromStream_30(ref byte[] stream, ref int offset)
        {
            if (stream == null || stream.Length < GetDim("3.0") || offset > stream.Length - GetDim("3.0"))
            {
                return false;
            }

            if (!ByteStreamUtilities.BSRead(out CmosParams_Adjustable, ref stream, ref offset))
            {
                return false;
            }
            if (!ByteStreamUtilities.BSRead(out FrameResolution, ref stream, ref offset))
            {
                return false;
            }

            if (!ByteStreamUtilities.BSRead(out ExposureTime, ref stream, ref offset))
            {
                return false;
            }
            if (!ByteStreamUtilities.BSRead(out Gain, ref stream, ref offset))
            {
                return false;
            }
            if (!ByteStreamUtilities.BSRead(out Log, ref stream, ref offset))
            {
                return false;
            }
            if (!ByteStreamUtilities.BSRead(out LogCalibration1, ref stream, ref offset))
            {
                return false;
            }
            if (!ByteStreamUtilities.BSRead(out LogCalibration2, ref stream, ref offset))
            {
                return false;
            }
            if (!ByteStreamUtilities.BSRead(out LogCalibration3, ref stream, ref offset))
            {
                return false;
            }
            if (!ByteStreamUtilities.BSRead(out LogCalibration4, ref stream, ref offset))
            {
                return false;
            }
            if (!ByteStreamUtilities.BSRead(out LogCalibration5, ref stream, ref offset))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Versions below "3.0" read the short layout, which leaves Log, the calibrations and the
        /// adjustable flag unchanged.
        /// </summary>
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
        /// Writes all CMOS Params data from this object to an XmlNode
        /// </summary>
        /// <param name="xmlDocument">XmlDocument to add Parameters to</param>
        /// <param name="cmosElement">XmlElement that will hold these parameters.</param>
        /// <returns>true if successsfull, false otherwise</returns>
        private bool GetParamsAsXmlNode_10(ref XmlDocument xmlDocument, ref XmlElement cmosElement)
        {
            // checks the integrity of the xmlElement
            if (xmlDocument == null || cmosElement == null)
            {
                return false;
            }

            // gets the pc parameters node and removes all the child nodes
            if (cmosElement.ChildNodes.Count != 0)
            {
                // RemoveAll also drops the element's attributes. Clearing first keeps a rewrite of
                // the same element from duplicating entries.
                cmosElement.RemoveAll();
            }

            // Resolution is saved by name, not by byte code, and read back through
            // ParamsTable.GetByte. Exposure and gain are saved as plain numbers.
            XmlElement resolutionElement = xmlDocument.CreateElement(ResolutionNodeName);
            resolutionElement.InnerText = ParamsTable.GetResolutionString(FrameResolution);
            cmosElement.AppendChild(resolutionElement);

            XmlElement exposureTimeElement = xmlDocument.CreateElement(ExposureTimeNodeName);
            exposureTimeElement.InnerText = ExposureTime.ToString();
            cmosElement.AppendChild(exposureTimeElement);

            XmlElement gainElement = xmlDocument.CreateElement(GainNodeName);
            gainElement.InnerText = Gain.ToString();
            cmosElement.AppendChild(gainElement);

            return true;
        }

        private bool GetParamsAsXmlNode_30(ref XmlDocument xmlDocument, ref XmlElement cmosElement)
        {
            // checks the integrity of the xmlElement
            if (xmlDocument == null || cmosElement == null)
            {
                return false;
            }

            // Writes the short layout first, which also clears the element, then appends the
            // extended fields after gain.
            if (!GetParamsAsXmlNode_10(ref xmlDocument, ref cmosElement))
            {
                return false;
            }

            // bool.ToString gives "True" or "False", which Boolean.Parse accepts when reading
            // back.
            XmlElement adjustableElement = xmlDocument.CreateElement(AdjustableNodeName);
            adjustableElement.InnerText = CmosParams_Adjustable.ToString();
            cmosElement.AppendChild(adjustableElement);

            XmlElement logElement = xmlDocument.CreateElement(LogNodeName);
            logElement.InnerText = Log.ToString();
            cmosElement.AppendChild(logElement);

            XmlElement logCalibration1Element = xmlDocument.CreateElement(LogCalibration1NodeName);
            logCalibration1Element.InnerText = LogCalibration1.ToString();
            cmosElement.AppendChild(logCalibration1Element);

            XmlElement logCalibration2Element = xmlDocument.CreateElement(LogCalibration2NodeName);
            logCalibration2Element.InnerText = LogCalibration2.ToString();
            cmosElement.AppendChild(logCalibration2Element);

            XmlElement logCalibration3Element = xmlDocument.CreateElement(LogCalibration3NodeName);
            logCalibration3Element.InnerText = LogCalibration3.ToString();
            cmosElement.AppendChild(logCalibration3Element);

            XmlElement logCalibration4Element = xmlDocument.CreateElement(LogCalibration4NodeName);
            logCalibration4Element.InnerText = LogCalibration4.ToString();
            cmosElement.AppendChild(logCalibration4Element);

            XmlElement logCalibration5Element = xmlDocument.CreateElement(LogCalibration5NodeName);
            logCalibration5Element.InnerText = LogCalibration5.ToString();
            cmosElement.AppendChild(logCalibration5Element);

            return true;
        }
        public bool GetParamsAsXmlNode(ref XmlDocument xmlDocument, ref XmlElement cmosElement, string version)
        {
            if (InspVersion.CompareVersions(version, "3.0") < 0)
            {
                return GetParamsAsXmlNode_10(ref xmlDocument, ref cmosElement);
            }
            else
            {
                return GetParamsAsXmlNode_30(ref xmlDocument, ref cmosElement);
            }
        }

        /// <summary>
        /// Sets all the params from this CMOS Parameters object using an XmlNode.
        /// </summary>
        /// <param name="cmosNode">XmlElement with the CMOS Parameters</param>
        /// <returns>True if successful, false otherwise.</returns>
        private bool SetParamsFromXmlNode_10(ref XmlElement cmosNode)
        {
            // checks the integrity of the passed xmlNode
            if (cmosNode == null)
            {
                return false;
            }

            // GetElementsByTagName searches all descendants, and only the first match is used. A
            // missing element is logged, the field keeps its current value, and the method still
            // returns true.
            XmlElement xmlResolutionElement = (XmlElement)cmosNode.GetElementsByTagName(ResolutionNodeName).Item(0);
            if (xmlResolutionElement != null)
            {
                // no error checking. Assumes data written is valid
                FrameResolution = ParamsTable.GetByte(xmlResolutionElement.InnerText);
            }
            else
            {
                LogUtilities.NodeNotFoundMessage("CmosParams", ResolutionNodeName);
            }
            XmlElement xmlExposureTimeElement = (XmlElement)cmosNode.GetElementsByTagName(ExposureTimeNodeName).Item(0);
            if (xmlExposureTimeElement != null)
            {
                // UInt32.Parse throws on empty, non-numeric, negative or out-of-range text. The
                // exception is not caught here, and fields read before it stay updated.
                ExposureTime = UInt32.Parse(xmlExposureTimeElement.InnerText);
            }
            else
            {
                LogUtilities.NodeNotFoundMessage("CmosParams", ExposureTimeNodeName);
            }

            XmlElement xmlGainElement = (XmlElement)cmosNode.GetElementsByTagName(GainNodeName).Item(0);
            if (xmlGainElement != null)
            {
                Gain = UInt32.Parse(xmlGainElement.InnerText);
            }
            else
            {
                LogUtilities.NodeNotFoundMessage("CmosParams", GainNodeName);
            }
            return true;
        }
        /// <summary>
        /// Reads the short-layout fields first, then the extended ones. Any extended element may be
        /// missing, which is only logged.
        /// </summary>
        private bool SetParamsFromXmlNode_30(ref XmlElement cmosNode)
        {
            // checks the integrity of the passed xmlNode
            if (cmosNode == null)
            {
                return false;
            }

            if (!SetParamsFromXmlNode_10(ref cmosNode))
            {
                return false;
            }

            XmlElement xmlAdjustableElement = (XmlElement)cmosNode.GetElementsByTagName(AdjustableNodeName).Item(0);
            if (xmlAdjustableElement != null)
            {
                // no error checking. Assumes data written is valid
                CmosParams_Adjustable = Boolean.Parse(xmlAdjustableElement.InnerText);
            }
            else
            {
                LogUtilities.NodeNotFoundMessage("CmosParams", AdjustableNodeName);
            }

            // Boolean.Parse ignores letter case and surrounding white space, and throws for any
            // text other than true or false.
            XmlElement xmlLogElement = (XmlElement)cmosNode.GetElementsByTagName(LogNodeName).Item(0);
            if (xmlLogElement != null)
            {
                // no error checking. Assumes data written is valid
                Log = Boolean.Parse(xmlLogElement.InnerText);
            }
            else
            {
                LogUtilities.NodeNotFoundMessage("CmosParams", LogNodeName);
            }

            // int.Parse accepts negative calibration values and throws on non-numeric or
            // out-of-range text.
            XmlElement xmlLogCalibration1Element = (XmlElement)cmosNode.GetElementsByTagName(LogCalibration1NodeName).Item(0);
            if (xmlLogCalibration1Element != null)
            {
                LogCalibration1 = int.Parse(xmlLogCalibration1Element.InnerText);
            }
            else
            {
                LogUtilities.NodeNotFoundMessage("CmosParams", LogCalibration1NodeName);
            }

            XmlElement xmlLogCalibration2Element = (XmlElement)cmosNode.GetElementsByTagName(LogCalibration2NodeName).Item(0);
            if (xmlLogCalibration2Element != null)
            {
                LogCalibration2 = int.Parse(xmlLogCalibration2Element.InnerText);
            }
            else
            {
                LogUtilities.NodeNotFoundMessage("CmosParams", LogCalibration2NodeName);
            }

            XmlElement xmlLogCalibration3Element = (XmlElement)cmosNode.GetElementsByTagName(LogCalibration3NodeName).Item(0);
            if (xmlLogCalibration3Element != null)
            {
                LogCalibration3 = int.Parse(xmlLogCalibration3Element.InnerText);
            }
            else
            {
                LogUtilities.NodeNotFoundMessage("CmosParams", LogCalibration3NodeName);
            }

            XmlElement xmlLogCalibration4Element = (XmlElement)cmosNode.GetElementsByTagName(LogCalibration4NodeName).Item(0);
            if (xmlLogCalibration4Element != null)
            {
                LogCalibration4 = int.Parse(xmlLogCalibration4Element.InnerText);
            }
            else
            {
                LogUtilities.NodeNotFoundMessage("CmosParams", LogCalibration4NodeName);
            }

            XmlElement xmlLogCalibration5Element = (XmlElement)cmosNode.GetElementsByTagName(LogCalibration5NodeName).Item(0);
            if (xmlLogCalibration5Element != null)
            {
                LogCalibration5 = int.Parse(xmlLogCalibration5Element.InnerText);
            }
            else
            {
                LogUtilities.NodeNotFoundMessage("CmosParams", LogCalibration5NodeName);
            }
            return true;
        }
        /// <summary>
        /// Versions below "3.0" read only resolution, exposure and gain, even if the element also
        /// holds extended entries.
        /// </summary>
        public bool SetParamsFromXmlNode(ref XmlElement cmosNode, string version)
        {
            if (InspVersion.CompareVersions(version, "3.0") < 0)
            {
                return SetParamsFromXmlNode_10(ref cmosNode);
            }
            else
            {
                return SetParamsFromXmlNode_30(ref cmosNode);
            }
        }
        #endregion
    }

    /// <summary>
    /// Event payload carrying only an integer event code. Nothing in this class gives the codes a
    /// meaning.
    /// </summary>
    public class InspectionEventArgs : EventArgs
	{
		/// <summary>
		/// Starts at -1, but the only constructor overwrites it with the given type. As a public
		/// field, any receiver can also change it.
		/// </summary>
		public int _eventType = -1;

		public InspectionEventArgs(int type)
		{
			_eventType = type;
		}
	}
}
