/*
 * Holds one inspection's trigger settings and converts them to and from byte streams, XML elements
 * and display strings. The settings are a mode code, a polarity code, a delay, a divide count and
 * a private adjustable flag. Each public converter takes a version string and sends it through
 * InspVersion.CompareVersions: anything below 3.0 uses the older layout without the adjustable
 * flag, and 3.0 or above uses the newer one. Mode and polarity are byte codes in streams but names
 * in XML, and ParamsTable translates them in both directions. Apart from the stream and XML
 * readers, the adjustable flag is reached by name through the reflection-based flag accessors,
 * using the names that AdjustableFlags lists.
 */
using System;
using System.Xml;
using System.Reflection;
using VisionToolLibrary5.Utils;

namespace InspManagerDLL
{
    /// <summary>
    /// Summary description for InspTriggerParams.
    /// </summary>
    public class InspTriggerParams
    {
        // Элемент структуры данных для хранения параметров триггера.
        public byte TriggerMode;
        public byte TriggerPolarity;
        public UInt32 TriggerDelay;
        public UInt32 TriggerDivide;

        /// <summary>
        /// Private, but written and read by name through SetAdjustableFlag and GetAdjustableFlag.
        /// It is stored in streams and XML only for version 3.0 and above, and it defaults to
        /// false.
        /// </summary>
        private bool TriggerParams_Adjustable;

        /// <summary>
        /// Stream block size. GetDim overwrites it on every call, so it holds whatever size the
        /// last version passed to GetDim produced, not a size tied to this object's data.
        /// </summary>
        private int TRIGGERPARAMSDIM = 10;

        private const string ModeNodeName = "mode";
        /// <summary>
        /// Readers match these element names exactly, so XML written under one spelling is found
        /// only if the same spelling is read back.
        /// </summary>
        private const string PolarityNodeName = "plarity";
        private const string DelayNodeName = "delay";
        private const string DivideNodeName = "duration";
        /// <summary>
        /// The public XML methods read and write the divide value under this name for every
        /// version.
        /// </summary>
        private const string DivideNodeName_Old = "divide";
        private const string AdjustableNodeName = "trigger_adjustable";

        /// <summary>
        /// Uses the same defaults as InitializeDefaultParams. Mode and polarity come from
        /// ParamsTable by name.
        /// </summary>
        public InspTriggerParams()
        {
            TriggerMode = ParamsTable.GetByte("CONTINUOUS");
            TriggerPolarity = ParamsTable.GetByte("RISING");
            TriggerDelay = 0;
            TriggerDivide = 1;
        }

        /// <summary>
        /// The mode and polarity names are converted to byte codes by ParamsTable.GetByte.
        /// </summary>
        public InspTriggerParams(string mode, string polarity, UInt32 delay, UInt32 divide)
        {
            TriggerMode = ParamsTable.GetByte(mode);
            TriggerPolarity = ParamsTable.GetByte(polarity);
            TriggerDelay = delay;
            TriggerDivide = divide;
        }

        public InspTriggerParams(byte mode, byte polarity, UInt32 delay, UInt32 divide)
        {
            TriggerMode = mode;
            TriggerPolarity = polarity;
            TriggerDelay = delay;
            TriggerDivide = divide;
        }

        /// <summary>
        /// Each returned string must match a field name exactly, because the flag accessors look
        /// fields up by that text.
        /// </summary>
        public string[] AdjustableFlags
        {
            get
            {
                string[] flags = { "TriggerParams_Adjustable" };
                return (flags);
            }
        }

        // Set Adjustable
        public void SetAdjustableFlag(string flagName, bool value)
        {
            // GetField returns null for an unknown name, so SetValue then throws a
            // NullReferenceException. A value that is not a bool throws an ArgumentException from
            // SetValue.
            FieldInfo fieldInfo = this.GetType().GetField(flagName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            fieldInfo.SetValue(this, value);
        }

        // Get Adjustable
        public bool GetAdjustableFlag(string flagName)
        {
            FieldInfo fieldInfo = this.GetType().GetField(flagName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            // The unboxing cast throws if the named field does not hold a bool.
            return (bool)fieldInfo.GetValue(this);
        }

        /****************
         * ToString
         ****************/
        public override string ToString()
        {
            // Writes raw byte codes rather than names, and leaves out the adjustable flag.
            return TriggerMode.ToString() + " " + TriggerPolarity + " " + TriggerDelay.ToString() + " " + TriggerDivide.ToString();
        }

        public string[] ToStringArray()
        {
            // Lists mode and polarity by name, and the delay. Divide and the adjustable flag are
            // not included.
            string[] strArray = { "Mode " + ParamsTable.GetTriggerModeAsString(TriggerMode),
                           "Polarity " + ParamsTable.GetTriggerPolarityAsString(TriggerPolarity),
                           "Delay " + TriggerDelay.ToString(),
                         };


            return strArray;
        }

        /****************
        * ToStringArray
        ****************/
        public string[] ToStringArray(System.Globalization.CultureInfo culture)
        {
            // Resources are looked up by this base name in the assembly that contains this class.
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", this.GetType().Assembly);

            // The mode and polarity names are themselves used as resource keys. Polarity is shown
            // only when the mode code equals 1; otherwise the text for "inspParams_none" is shown.
            string[] strArray = { rm.GetString("inspParams_trigMode", culture) + " " + rm.GetString(ParamsTable.GetTriggerModeAsString(TriggerMode), culture),
                            rm.GetString("inspParams_trigPol", culture) + " " + rm.GetString((TriggerMode == 1) ? ParamsTable.GetTriggerPolarityAsString(TriggerPolarity) : "inspParams_none", culture),
                            rm.GetString("inspParams_trigDel", culture) + " " + TriggerDelay.ToString()
                         };

            return strArray;
        }

        /*****************
         * GetDim
         *****************/
        public int GetDim(string version)
        {
            // For example, "2.2" compares below "3.0" and gives 10, while "3.0" or "3.1" gives 16.
            if (InspVersion.CompareVersions(version, "3.0") < 0)
            {
                TRIGGERPARAMSDIM = 10;
            }
            else
            {
                TRIGGERPARAMSDIM = 16;
            }

            return TRIGGERPARAMSDIM;
        }

        /******************************
         * InitializeDefaultParams
         ******************************/
        public void InitializeDefaultParams()
        {
            TriggerMode = ParamsTable.GetByte("CONTINUOUS");
            TriggerPolarity = ParamsTable.GetByte("RISING");
            TriggerDelay = 0;
            TriggerDivide = 1;
        }

        /*******************************
       * GetParamsAsStream V1.0
       *******************************/
        private bool GetParamsAsStream_10(ref byte[] stream, ref int offset)
        {
            // Check the input stream parameter.
            if (stream == null || stream.Length < GetDim("1.0") || offset > stream.Length - GetDim("1.0"))
            {
                // With the 10-byte size, a 12-byte array accepts offsets 0 to 2. Offset 3 is
                // refused here before anything is written.
                return (false);
            }

            // Older layout: mode byte, polarity byte, then delay and divide through WriteUInt32LI.
            // Offset ends past the block, so the caller can continue with the next block.
            stream[offset++] = TriggerMode;
            stream[offset++] = TriggerPolarity;
            if (ByteStreamUtilities.WriteUInt32LI(TriggerDelay, ref stream, ref offset) == false)
            {
                return false;
            }

            if (ByteStreamUtilities.WriteUInt32LI(TriggerDivide, ref stream, ref offset) == false)
            {
                return false;
            }

            return (true);
        }

        /*******************************
        * GetParamsAsStream V3.0
        *******************************/
        private bool GetParamsAsStream_30(ref byte[] stream, ref int offset)
        {
            // Check the input stream parameter.
            if (stream == null || stream.Length < GetDim("3.0") || offset > stream.Length - GetDim("3.0"))
            {
                return (false);
            }

            // Newer layout: the adjustable flag first, then the same four values in the same
            // order, each written by the BSWrite overload for its type. If a later write fails,
            // the earlier bytes stay written and offset stays advanced.
            if (!ByteStreamUtilities.BSWrite(TriggerParams_Adjustable, ref stream, ref offset)) return false;

            if (!ByteStreamUtilities.BSWrite(TriggerMode, ref stream, ref offset)) return false;
            if (!ByteStreamUtilities.BSWrite(TriggerPolarity, ref stream, ref offset)) return false;
            if (!ByteStreamUtilities.BSWrite(TriggerDelay, ref stream, ref offset)) return false;
            if (!ByteStreamUtilities.BSWrite(TriggerDivide, ref stream, ref offset)) return false;

            return (true);
        }

        public bool GetParamsAsStream(ref byte[] stream, ref int offset, string version)
        {
            // The version must be "Max.Min" text. Any version below 3.0, such as "2.2", takes the
            // older layout.
            if (InspVersion.CompareVersions(version, "3.0") < 0)
            {
                return (GetParamsAsStream_10(ref stream, ref offset));
            }
            else
            {
                return (GetParamsAsStream_30(ref stream, ref offset));
            }
        }

        /********************
         * SetParamsFromStream
         ********************/
        private bool SetParamsFromStream_10(ref byte[] stream, ref int offset)
        {
            if (stream == null || stream.Length < GetDim("1.0") || offset > (stream.Length - GetDim("1.0")))
            {
                return (false);
            }

            // Fields are overwritten as they are read. A false return partway through leaves the
            // earlier fields changed and offset advanced.
            TriggerMode = stream[offset++];
            // If the lookup returns an empty string for this code, the read stops with false. The
            // same check is applied to polarity.
            if (ParamsTable.GetTriggerModeAsString(TriggerMode).Equals(""))
                return (false);

            TriggerPolarity = stream[offset++];
            if (ParamsTable.GetTriggerPolarityAsString(TriggerPolarity).Equals(""))
                return (false);

            if (ByteStreamUtilities.ReadUInt32LI(out TriggerDelay, ref stream, ref offset) == false)
            {
                return false;
            }

            if (ByteStreamUtilities.ReadUInt32LI(out TriggerDivide, ref stream, ref offset) == false)
            {
                return false;
            }

            return (true);
        }

        /********************
        * SetParamsFromStream V3.0
        ********************/
        private bool SetParamsFromStream_30(ref byte[] stream, ref int offset)
        {
            if (stream == null || stream.Length < GetDim("3.0") || offset > (stream.Length - GetDim("3.0")))
            {
                return (false);
            }

            // The read order must mirror GetParamsAsStream_30 exactly, or every later field is
            // taken from the wrong bytes.
            if (!ByteStreamUtilities.BSRead(out TriggerParams_Adjustable, ref stream, ref offset)) return false;

            if (!ByteStreamUtilities.BSRead(out TriggerMode, ref stream, ref offset)) return false;
            if (!ByteStreamUtilities.BSRead(out TriggerPolarity, ref stream, ref offset)) return false;
            if (!ByteStreamUtilities.BSRead(out TriggerDelay, ref stream, ref offset)) return false;
            if (!ByteStreamUtilities.BSRead(out TriggerDivide, ref stream, ref offset)) return false;

            return (true);
        }

        public bool SetParamsFromStream(ref byte[] stream, ref int offset, string version)
        {
            if (InspVersion.CompareVersions(version, "3.0") < 0)
            {
                return (SetParamsFromStream_10(ref stream, ref offset));
            }
            else
            {
                return (SetParamsFromStream_30(ref stream, ref offset));
            }
        }

        /********************
        * GetParamsAsXmlNode
        ********************/
        // Version 1.0
        private bool GetParamsAsXmlNode_10(ref XmlDocument xmlDocument, ref XmlElement triggerNode)
        {
            // Check the input parameters.
            if (triggerNode == null || xmlDocument == null)
            {
                return (false);
            }

            if (triggerNode.ChildNodes.Count != 0)
            {
                // RemoveAll drops both the children and the attributes, so repeated calls on the
                // same element do not accumulate duplicate children.
                triggerNode.RemoveAll();
            }

            //Mode
            XmlElement node = xmlDocument.CreateElement(ModeNodeName);
            // Stores the mode's name, not its code. SetParamsFromXmlNode_10 maps the name back to
            // a code with ParamsTable.GetByte.
            node.InnerText = ParamsTable.GetTriggerModeAsString(TriggerMode);
            triggerNode.AppendChild(node);

            //Polarity
            node = xmlDocument.CreateElement(PolarityNodeName);
            node.InnerText = ParamsTable.GetTriggerPolarityAsString(TriggerPolarity);
            triggerNode.AppendChild(node);

            //Delay
            node = xmlDocument.CreateElement(DelayNodeName);
            node.InnerText = TriggerDelay.ToString();
            triggerNode.AppendChild(node);

            //Divide
            node = xmlDocument.CreateElement(DivideNodeName_Old);
            node.InnerText = TriggerDivide.ToString();
            triggerNode.AppendChild(node);

            return (true);
        }

        // Version 2.0
        private bool GetParamsAsXmlNode_20(ref XmlDocument xmlDocument, ref XmlElement triggerNode)
        {
            // Check the input parameters.
            if (triggerNode == null || xmlDocument == null)
            {
                return (false);
            }

            if (triggerNode.ChildNodes.Count != 0)
            {
                triggerNode.RemoveAll();
            }

            //Mode
            XmlElement node = xmlDocument.CreateElement(ModeNodeName);
            node.InnerText = ParamsTable.GetTriggerModeAsString(TriggerMode);
            triggerNode.AppendChild(node);

            //Polarity
            node = xmlDocument.CreateElement(PolarityNodeName);
            node.InnerText = ParamsTable.GetTriggerPolarityAsString(TriggerPolarity);
            triggerNode.AppendChild(node);

            //Delay
            node = xmlDocument.CreateElement(DelayNodeName);
            node.InnerText = TriggerDelay.ToString();
            triggerNode.AppendChild(node);

            //Divide
            node = xmlDocument.CreateElement(DivideNodeName);
            node.InnerText = TriggerDivide.ToString();
            triggerNode.AppendChild(node);

            return (true);
        }

        // Version 3.0
        private bool GetParamsAsXmlNode_30(ref XmlDocument xmlDocument, ref XmlElement triggerNode)
        {
            // Check the input parameters.
            if (xmlDocument == null || triggerNode == null)
            {
                return (false);
            }

            // Reuses the older writer, which also clears the element. The 3.0 form is therefore
            // the same four elements with trigger_adjustable appended last.
            if (!GetParamsAsXmlNode_10(ref xmlDocument, ref triggerNode))
            {
                return false;
            }

            //Adjustable
            XmlElement node = xmlDocument.CreateElement(AdjustableNodeName);
            // bool.ToString yields "True" or "False", which Boolean.Parse in
            // SetParamsFromXmlNode_30 reads back.
            node.InnerText = TriggerParams_Adjustable.ToString();
            triggerNode.AppendChild(node);

            return (true);
        }

        public bool GetParamsAsXmlNode(ref XmlDocument xmlDocument, ref XmlElement triggerNode, string version)
        {
            if (InspVersion.CompareVersions(version, "3.0") < 0)
            {
                return (GetParamsAsXmlNode_10(ref xmlDocument, ref triggerNode));
            }
            else
            {
                return (GetParamsAsXmlNode_30(ref xmlDocument, ref triggerNode));
            }
        }

        /**********************
        * SetParamsFromXmlNode
        **********************/
        // Version 1.0
        private bool SetParamsFromXmlNode_10(ref XmlElement triggerNode)
        {

            // Check input parameters.
            if (triggerNode == null)
            {
                return (false);
            }

            //Mode
            XmlElement node = (XmlElement)triggerNode.GetElementsByTagName(ModeNodeName).Item(0);
            // GetElementsByTagName searches all descendants and the first match is used. If the
            // element is missing, the miss is logged, the field keeps its current value, and the
            // method still returns true.
            if (node != null)
            {
                TriggerMode = ParamsTable.GetByte(node.InnerText);
            }
            else
            {
                LogUtilities.NodeNotFoundMessage("TriggerParams", ModeNodeName);
            }

            //Polarity
            node = (XmlElement)triggerNode.GetElementsByTagName(PolarityNodeName).Item(0);
            if (node != null)
            {
                TriggerPolarity = ParamsTable.GetByte(node.InnerText);
            }
            else
            {
                LogUtilities.NodeNotFoundMessage("TriggerParams", PolarityNodeName);
            }

            //Delay
            node = (XmlElement)triggerNode.GetElementsByTagName(DelayNodeName).Item(0);
            if (node != null)
            {
                // UInt32.Parse throws on empty, negative, non-numeric or too-large text instead of
                // returning false. The same applies to divide below.
                TriggerDelay = UInt32.Parse(node.InnerText);
            }
            else
            {
                LogUtilities.NodeNotFoundMessage("TriggerParams", DelayNodeName);
            }

            //Divide
            node = (XmlElement)triggerNode.GetElementsByTagName(DivideNodeName_Old).Item(0);
            if (node != null)
            {
                TriggerDivide = UInt32.Parse(node.InnerText);
            }
            else
            {
                LogUtilities.NodeNotFoundMessage("TriggerParams", DivideNodeName_Old);
            }

            return (true);
        }

        // Version 3.0
        private bool SetParamsFromXmlNode_30(ref XmlElement triggerNode)
        {

            // Check input parameters.
            if (triggerNode == null)
            {
                return (false);
            }

            // Reads the same four elements first. If trigger_adjustable is absent, the flag keeps
            // its current value.
            if (!SetParamsFromXmlNode_10(ref triggerNode))
            {
                return false;
            }

            //Adjustable
            XmlElement node = (XmlElement)triggerNode.GetElementsByTagName(AdjustableNodeName).Item(0);
            if (node != null)
            {
                // Boolean.Parse accepts "True" or "False" in any letter case and throws on other
                // text.
                TriggerParams_Adjustable = Boolean.Parse(node.InnerText);
            }
            else
            {
                LogUtilities.NodeNotFoundMessage("TriggerParams", AdjustableNodeName);
            }

            return (true);
        }

        public bool SetParamsFromXmlNode(ref XmlElement triggerNode, string version)
        {
            // Reading picks its layout the same way as writing, so XML should be read with the
            // version it was written with.
            if (InspVersion.CompareVersions(version, "3.0") < 0)
            {
                return (SetParamsFromXmlNode_10(ref triggerNode));
            }
            else
            {
                return (SetParamsFromXmlNode_30(ref triggerNode));
            }
        }
    }
}
