/*
 * Converts an output's settings (mode, activation logic, selected input position, duration, delay,
 * shape coordinates and, from 3.0, an adjustable flag) to and from a byte stream and an XML
 * element, plus a label-to-id table for output modes and activation logics. Each public Get/Set
 * method compares the version string with "2.1" and "3.0" and hands off to a private method for
 * that layout. Writers and readers of a layout must keep the same field order. The stream methods
 * first check that the buffer can hold GetDim bytes from the offset, then advance the shared
 * offset as they go. The 3.0 XML methods reuse the 2.1 ones and then handle one extra element. On
 * write, the input position is recomputed from inputs against allowedInputs. On read, it lands in
 * inputsPositions.
 */
using System;
using System.Collections;
using VisionToolLibrary5.Utils;
using VisionToolLibrary5;
using SVSToolException = InspManagerDLL.SYMENIAToolException;

namespace InspManagerDLL
{
    public class InspOutputParams : LogicalOutput
    {
        /// <summary>
        /// Element names shared by the XML writers and readers; changing one means existing XML no
        /// longer supplies that value, and the reader only logs it as missing.
        /// </summary>
        const string OutputNameNodeName = "output_name";
        const string ModeNodeName = "mode";
        const string ActivationLogicNodename = "activation_logic";
        const string ToolPositionNodeName = "tool_position";
        const string DurationNodeName = "duration";
        const string DelayNodeName = "delay";
        const string ShapeXNodeName = "shape_X";
        const string ShapeYNodeName = "shape_Y";
        const string AdjustableNodeName = "output_adjustable";

        /// <summary>
        /// Resets mode to DISABLED, removes all inputs and restores duration 10 and delay 0; the
        /// shape coordinates and Output_Adjustable are left as they were.
        /// </summary>
        public void InitializeDefaultParams()
        {
            this.OutputMode = OUTPUT_MODES.DISABLED;
            this.OutputActivationLogic = 0;
            inputs.Clear();
            this.OutputDuration = 10;
            this.OutputDelay = 0;
            this.IntResult = 0;
        }

        /// <summary>
        /// Overwritten on every GetDim call, so it holds the size for the last version asked, not
        /// for the layout being used.
        /// </summary>
        int OUTPUTPARAMSDIM = 11;
        /// <summary>
        /// Byte count a layout needs: below 3.0 it is 11 (mode, logic and position bytes plus two
        /// 4-byte ints), and from 2.1 it adds 8 for the two shape ints, giving 19; 3.0 and later
        /// need 28.
        /// </summary>
        public int GetDim(string version)
        {
            if (InspVersion.CompareVersions(version, "3.0") < 0)
            {
                OUTPUTPARAMSDIM = 1 + 10;
                if (InspVersion.CompareVersions(version, "2.1") >= 0)
                    OUTPUTPARAMSDIM += 8;
            }
            else
                OUTPUTPARAMSDIM = 1 + 27;
            return OUTPUTPARAMSDIM;
        }

        private bool GetParamsAsStream_10(ref byte[] stream, ref int offset)
        {
            // Needs offset + 11 <= stream.Length; with a 30-byte buffer, offset 19 passes and
            // offset 20 throws before anything is written.
            if ((stream == null) || (stream.Length < GetDim("1.0")) || (offset > stream.Length - GetDim("1.0")))
                throw new SVSToolException("Null stream or error in stream length", this.ToolType);
            // Convert.ToByte throws OverflowException for values above 255, so mode and activation
            // logic must fit one byte.
            stream[offset++] = Convert.ToByte((int)OutputMode);
            stream[offset++] = Convert.ToByte(OutputActivationLogic);
            // Scans every input and keeps the allowedInputs index of the last one found there; an
            // empty or unmatched list writes 0, the same byte as the first allowed input.
            int position = 0; //NA for more than 1 input
            foreach (LogicalTool tool in inputs)
            {
                if (allowedInputs.Contains(tool))
                {
                    position = allowedInputs.IndexOf(tool);
                }
            }
            stream[offset++] = Convert.ToByte(position);
            // Writes the two ints with ByteStreamUtilities.WriteInt32LI and turns a false return
            // into an exception, so the method only ever returns true or throws.
            if (!ByteStreamUtilities.WriteInt32LI(this.OutputDuration, ref stream, ref offset))
                throw new SVSToolException("Error writing OutputDuration", this.ToolType);
            if (!ByteStreamUtilities.WriteInt32LI(this.OutputDelay, ref stream, ref offset))
                throw new SVSToolException("Error writing OutputDelay", this.ToolType);
            return true;
        }

        private bool GetParamsAsStream_21(ref byte[] stream, ref int offset)
        {
            // Same check as the 1.0 writer but against the 19-byte 2.1 size.
            if ((stream == null) || (stream.Length < GetDim("2.1")) || (offset > stream.Length - GetDim("2.1")))
                throw new SVSToolException("Null stream or error in stream length", this.ToolType);
            stream[offset++] = Convert.ToByte((int)OutputMode);
            stream[offset++] = Convert.ToByte(OutputActivationLogic);
            int position = 0; //NA for more than 1 input
            foreach (LogicalTool tool in inputs)
            {
                if (allowedInputs.Contains(tool))
                {
                    position = allowedInputs.IndexOf(tool);
                }
            }
            stream[offset++] = Convert.ToByte(position);
            if (!ByteStreamUtilities.WriteInt32LI(this.OutputDuration, ref stream, ref offset))
                throw new SVSToolException("Error writing OutputDuration", this.ToolType);
            if (!ByteStreamUtilities.WriteInt32LI(this.OutputDelay, ref stream, ref offset))
                throw new SVSToolException("Error writing OutputDelay", this.ToolType);
            // The cast to int drops any fractional part of the coordinate, so a value such as 12.7
            // is stored as 12.
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftX, ref stream, ref offset))
                throw new SVSToolException("Error writing TopLeftX", this.ToolType);
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftY, ref stream, ref offset))
                throw new SVSToolException("Error writing TopLeftY", this.ToolType);
            return true;
        }

        /// <summary>
        /// The 3.0 layout puts Output_Adjustable first and writes every field through the
        /// type-overloaded BSWrite, so the bytes used per field follow the overload chosen for
        /// bool, byte or int.
        /// </summary>
        private bool GetParamsAsStream_30(ref byte[] stream, ref int offset)
        {
            if ((stream == null) || (stream.Length < GetDim("3.0")) || (offset > stream.Length - GetDim("3.0")))
                throw new SVSToolException("Null stream or error in stream length", this.ToolType);
            if (!ByteStreamUtilities.BSWrite(Output_Adjustable, ref stream, ref offset))
                throw new SVSToolException("Error writing Output_Adjustable", this.ToolType);
            // Convert.ToByte on the enum throws if its numeric value is above 255.
            if (!ByteStreamUtilities.BSWrite(Convert.ToByte(OutputMode), ref stream, ref offset))
                throw new SVSToolException("Error writing OutputMode", this.ToolType);
            if (!ByteStreamUtilities.BSWrite(Convert.ToByte(OutputActivationLogic), ref stream, ref offset))
                throw new SVSToolException("Error writing OutputActivationLogic", this.ToolType);

            int position = 0; //NA for more than 1 input
            foreach (LogicalTool tool in inputs)
            {
                if (allowedInputs.Contains(tool))
                {
                    position = allowedInputs.IndexOf(tool);
                }
            }
            if (!ByteStreamUtilities.BSWrite(Convert.ToByte(position), ref stream, ref offset))
                throw new SVSToolException("Error writing position", this.ToolType);

            if (!ByteStreamUtilities.BSWrite(this.OutputDuration, ref stream, ref offset))
                throw new SVSToolException("Error writing OutputDuration", this.ToolType);
            if (!ByteStreamUtilities.BSWrite(this.OutputDelay, ref stream, ref offset))
                throw new SVSToolException("Error writing OutputDelay", this.ToolType);
            if (!ByteStreamUtilities.BSWrite((int)TopLeftX, ref stream, ref offset))
                throw new SVSToolException("Error writing TopLeftX", this.ToolType);
            if (!ByteStreamUtilities.BSWrite((int)TopLeftY, ref stream, ref offset))
                throw new SVSToolException("Error writing TopLeftY", this.ToolType);
            return true;
        }

        /// <summary>
        /// Picks the layout: a version below 2.1 uses 1.0, one from 2.1 up to below 3.0 uses 2.1,
        /// and anything else uses 3.0; the reader below must get the same version string.
        /// </summary>
        public bool GetParamsAsStream(ref byte[] stream, ref int offset, string version)
        {
            if (InspVersion.CompareVersions(version, "2.1") < 0)
                return GetParamsAsStream_10(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "3.0") < 0)
                return GetParamsAsStream_21(ref stream, ref offset);
            else
                return GetParamsAsStream_30(ref stream, ref offset);

        }

        /// <summary>
        /// Values 0 and 1 are returned unchanged and larger ones are lowered by one, so 2 and 1
        /// both give 1 and 4 gives 3.
        /// </summary>
        private int ConvertOutputMode(int currentMode)
        {
            if (currentMode < 2)
                return currentMode;
            else
                return currentMode - 1;
        }

        /// <summary>
        /// Reads fields in the exact order the 1.0 writer wrote them, moving the same offset
        /// forward.
        /// </summary>
        private bool SetParamsFromStream_10(ref byte[] stream, ref int offset)
        {
            if ((stream == null) || (stream.Length < GetDim("1.0")) || (offset > stream.Length - GetDim("1.0")))
                throw new SVSToolException("Null stream or error in stream length", this.ToolType);
            // The byte is cast to the enum without a range check, so any value 0-255 is accepted
            // as a mode.
            OutputMode = (OUTPUT_MODES)Convert.ToInt32(stream[offset++]);
            OutputActivationLogic = Convert.ToInt32(stream[offset++]);

            byte position = stream[offset++];
            // Cleared first so that loading twice does not pile up positions; the position byte is
            // always consumed, but kept only in TOOL mode.
            inputsPositions.Clear();
            if (OutputMode == OUTPUT_MODES.TOOL)
                inputsPositions.Add(Convert.ToInt32(position));

            // The initial values are only placeholders; ReadInt32LI either sets them or the method
            // throws.
            int duration = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out duration, ref stream, ref offset))
                throw new SVSToolException("Error reading duration", this.ToolType);
            this.OutputDuration = duration;
            int delay = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out delay, ref stream, ref offset))
                throw new SVSToolException("Error reading delay", this.ToolType);
            this.OutputDelay = delay;
            return true;
        }

        private bool SetParamsFromStream_21(ref byte[] stream, ref int offset)
        {
            // Same bounds rule as the 2.1 writer, requiring offset + 19 <= stream.Length.
            if ((stream == null) || (stream.Length < GetDim("2.1")) || (offset > stream.Length - GetDim("2.1")))
                throw new SVSToolException("Null stream or error in stream length", this.ToolType);
            OutputMode = (OUTPUT_MODES)Convert.ToInt32(stream[offset++]);
            OutputActivationLogic = Convert.ToInt32(stream[offset++]);

            byte position = stream[offset++];
            inputsPositions.Clear();
            if (OutputMode == OUTPUT_MODES.TOOL)
                inputsPositions.Add(Convert.ToInt32(position));

            int duration = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out duration, ref stream, ref offset))
                throw new SVSToolException("Error reading duration", this.ToolType);
            this.OutputDuration = duration;
            int delay = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out delay, ref stream, ref offset))
                throw new SVSToolException("Error reading delay", this.ToolType);
            this.OutputDelay = delay;

            // The shape coordinates follow duration and delay, matching the 2.1 writer's order.
            int shapeX = -1;
            if (!ByteStreamUtilities.ReadInt32LI(out shapeX, ref stream, ref offset))
                throw new SVSToolException("Error reading shapeX", this.ToolType);
            this.TopLeftX = shapeX;
            int shapeY = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out shapeY, ref stream, ref offset))
                throw new SVSToolException("Error reading shapeY", this.ToolType);
            this.TopLeftY = shapeY;
            return true;
        }

        /// <summary>
        /// Reads in 3.0 writer order, with Output_Adjustable first.
        /// </summary>
        private bool SetParamsFromStream_30(ref byte[] stream, ref int offset)
        {
            if ((stream == null) || (stream.Length < GetDim("3.0")) || (offset > stream.Length - GetDim("3.0")))
                throw new SVSToolException("Null stream or error in stream length", this.ToolType);
            // out is applied straight to Output_Adjustable, OutputDuration and OutputDelay, so
            // these must stay fields; turning them into properties would not compile.
            if (!ByteStreamUtilities.BSRead(out this.Output_Adjustable, ref stream, ref offset))
                throw new SVSToolException("Error reading Output_Adjustable", this.ToolType);
            byte outMode;
            if (!ByteStreamUtilities.BSRead(out outMode, ref stream, ref offset))
                throw new SVSToolException("Error reading OutputMode", this.ToolType);
            // Cast without validation, as in the older layouts.
            OutputMode = (OUTPUT_MODES)outMode;
            byte outputAL;
            if (!ByteStreamUtilities.BSRead(out outputAL, ref stream, ref offset))
                throw new SVSToolException("Error reading OutputActivationLogic", this.ToolType);
            this.OutputActivationLogic = outputAL;

            byte position;
            if (!ByteStreamUtilities.BSRead(out position, ref stream, ref offset))
                throw new SVSToolException("Error reading position", this.ToolType);
            // Same rule as older layouts: cleared, then filled only in TOOL mode.
            inputsPositions.Clear();
            if (OutputMode == OUTPUT_MODES.TOOL)
                inputsPositions.Add(Convert.ToInt32(position));

            if (!ByteStreamUtilities.BSRead(out this.OutputDuration, ref stream, ref offset))
                throw new SVSToolException("Error reading OutputDuration", this.ToolType);
            if (!ByteStreamUtilities.BSRead(out this.OutputDelay, ref stream, ref offset))
                throw new SVSToolException("Error reading OutputDelay", this.ToolType);

            //shapeX
            int shapeX = -1;
            if (!ByteStreamUtilities.BSRead(out shapeX, ref stream, ref offset))
                throw new SVSToolException("Error reading shapeX", this.ToolType);
            this.TopLeftX = shapeX;
            int shapeY = 0;
            if (!ByteStreamUtilities.BSRead(out shapeY, ref stream, ref offset))
                throw new SVSToolException("Error reading shapeY", this.ToolType);
            this.TopLeftY = shapeY;
            return true;
        }

        /// <summary>
        /// Must get the version the stream was written with; a different layout would read the
        /// bytes out of step.
        /// </summary>
        public bool SetParamsFromStream(ref byte[] stream, ref int offset, string version)
        {
            if (InspVersion.CompareVersions(version, "2.1") < 0)
                return SetParamsFromStream_10(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "3.0") < 0)
                return SetParamsFromStream_21(ref stream, ref offset);
            else
                return SetParamsFromStream_30(ref stream, ref offset);
        }

        /// <summary>
        /// Appends six children to outputElement (name, mode, activation logic, tool position,
        /// duration and delay) and changes nothing else on the element.
        /// </summary>
        private bool GetParamsAsXmlNode_10(ref System.Xml.XmlDocument xmlDocument, ref System.Xml.XmlElement outputElement)
        {
            if ((xmlDocument == null) || (outputElement == null))
            {
                throw new SVSToolException("Element null", ToolType);
            }

            System.Xml.XmlElement outputNameNode = xmlDocument.CreateElement(OutputNameNodeName);
            outputNameNode.InnerText = _toolName;
            outputElement.AppendChild(outputNameNode);

            System.Xml.XmlElement modeNode = xmlDocument.CreateElement(ModeNodeName);
            // Mode and activation logic are stored as labels from ParamsTable rather than numbers;
            // the readers turn them back with ParamsTable.GetByte.
            modeNode.InnerText = ParamsTable.GetOutputModeAsString((byte)OutputMode);
            outputElement.AppendChild(modeNode);

            System.Xml.XmlElement activationLogicNode = xmlDocument.CreateElement(ActivationLogicNodename);
            // Convert.ToByte throws if the activation logic value is above 255.
            activationLogicNode.InnerText = ParamsTable.GetOutputActivationLogicAsString(Convert.ToByte(OutputActivationLogic));
            outputElement.AppendChild(activationLogicNode);

            // Same last-match scan as the stream writers, defaulting to 0.
            int position = 0; //NA for more than 1 input
            foreach (LogicalTool tool in inputs)
            {
                if (allowedInputs.Contains(tool))
                {
                    position = allowedInputs.IndexOf(tool);
                }
            }
            System.Xml.XmlElement toolPositionNode = xmlDocument.CreateElement(ToolPositionNodeName);
            // Convert.ToString formats with the current culture.
            toolPositionNode.InnerText = Convert.ToString(position);
            outputElement.AppendChild(toolPositionNode);

            System.Xml.XmlElement durationNode = xmlDocument.CreateElement(DurationNodeName);
            durationNode.InnerText = Convert.ToString(OutputDuration);
            outputElement.AppendChild(durationNode);

            System.Xml.XmlElement delayNode = xmlDocument.CreateElement(DelayNodeName);
            delayNode.InnerText = Convert.ToString(OutputDelay);
            outputElement.AppendChild(delayNode);

            return true;
        }

        /// <summary>
        /// Same six children as the 1.0 writer, followed by shape_X and shape_Y.
        /// </summary>
        private bool GetParamsAsXmlNode_21(ref System.Xml.XmlDocument xmlDocument, ref System.Xml.XmlElement outputElement)
        {
            if ((xmlDocument == null) || (outputElement == null))
            {
                throw new SVSToolException("Element null", ToolType);
            }

            System.Xml.XmlElement outputNameNode = xmlDocument.CreateElement(OutputNameNodeName);
            outputNameNode.InnerText = _toolName;
            outputElement.AppendChild(outputNameNode);

            System.Xml.XmlElement modeNode = xmlDocument.CreateElement(ModeNodeName);
            modeNode.InnerText = ParamsTable.GetOutputModeAsString((byte)OutputMode);
            outputElement.AppendChild(modeNode);

            System.Xml.XmlElement activationLogicNode = xmlDocument.CreateElement(ActivationLogicNodename);
            activationLogicNode.InnerText = ParamsTable.GetOutputActivationLogicAsString(Convert.ToByte(OutputActivationLogic));
            outputElement.AppendChild(activationLogicNode);

            int position = 0; //NA for more than 1 input
            foreach (LogicalTool tool in inputs)
            {
                if (allowedInputs.Contains(tool))
                {
                    position = allowedInputs.IndexOf(tool);
                }
            }
            System.Xml.XmlElement toolPositionNode = xmlDocument.CreateElement(ToolPositionNodeName);
            toolPositionNode.InnerText = Convert.ToString(position);
            outputElement.AppendChild(toolPositionNode);

            System.Xml.XmlElement durationNode = xmlDocument.CreateElement(DurationNodeName);
            durationNode.InnerText = Convert.ToString(OutputDuration);
            outputElement.AppendChild(durationNode);

            System.Xml.XmlElement delayNode = xmlDocument.CreateElement(DelayNodeName);
            delayNode.InnerText = Convert.ToString(OutputDelay);
            outputElement.AppendChild(delayNode);

            System.Xml.XmlElement shapeXNode = xmlDocument.CreateElement(ShapeXNodeName);
            shapeXNode.InnerText = Convert.ToString(TopLeftX);
            outputElement.AppendChild(shapeXNode);

            System.Xml.XmlElement shapeYNode = xmlDocument.CreateElement(ShapeYNodeName);
            shapeYNode.InnerText = Convert.ToString(TopLeftY);
            outputElement.AppendChild(shapeYNode);

            return true;
        }

        /// <summary>
        /// Builds on the 2.1 output and appends output_adjustable last.
        /// </summary>
        private bool GetParamsAsXmlNode_30(ref System.Xml.XmlDocument xmlDocument, ref System.Xml.XmlElement outputElement)
        {
            if ((xmlDocument == null) || (outputElement == null))
            {
                throw new SVSToolException("Element null", ToolType);
            }

            // The 2.1 writer only returns true or throws, so the false branch is not reached with
            // the shown code.
            if (!GetParamsAsXmlNode_21(ref xmlDocument, ref outputElement))
                return false;

            System.Xml.XmlElement adjustableNode = xmlDocument.CreateElement(AdjustableNodeName);
            // bool.ToString gives "True" or "False", which bool.Parse in the 3.0 reader accepts.
            adjustableNode.InnerText = this.Output_Adjustable.ToString();
            outputElement.AppendChild(adjustableNode);

            return true;
        }

        /// <summary>
        /// Same version split as the stream methods.
        /// </summary>
        public bool GetParamsAsXmlNode(ref System.Xml.XmlDocument xmlDocument, ref System.Xml.XmlElement outputsElement, string version)
        {
            if (InspVersion.CompareVersions(version, "2.1") < 0)
                return GetParamsAsXmlNode_10(ref xmlDocument, ref outputsElement);
            else if (InspVersion.CompareVersions(version, "3.0") < 0)
                return GetParamsAsXmlNode_21(ref xmlDocument, ref outputsElement);
            else
                return GetParamsAsXmlNode_30(ref xmlDocument, ref outputsElement);
        }

        /// <summary>
        /// Each value is searched among all descendants by tag name and only the first match is
        /// used; a missing node is logged and that setting keeps its current value.
        /// </summary>
        private bool SetParamsFromXmlNode_10(ref System.Xml.XmlElement outputsNode)
        {
            if (outputsNode == null)
            {
                throw new SVSToolException("Element null", ToolType);
            }

            // Item(0) returns null when there is no such tag, which is the case the null checks
            // handle.
            System.Xml.XmlElement outputNameNode = (System.Xml.XmlElement)outputsNode.GetElementsByTagName(OutputNameNodeName).Item(0);
            if (outputNameNode != null)
                _toolName = outputNameNode.InnerText;
            else
                LogUtilities.NodeNotFoundMessage("OutputParams", OutputNameNodeName);

            // The mode must be read before the tool position, because the TOOL check below uses
            // the value just loaded.
            System.Xml.XmlElement modeNode = (System.Xml.XmlElement)outputsNode.GetElementsByTagName(ModeNodeName).Item(0);
            if (modeNode != null)
                OutputMode = (OUTPUT_MODES)ParamsTable.GetByte(modeNode.InnerText);
            else
                LogUtilities.NodeNotFoundMessage("OutputParams", ModeNodeName);

            System.Xml.XmlElement activationLogicNode = (System.Xml.XmlElement)outputsNode.GetElementsByTagName(ActivationLogicNodename).Item(0);
            if (activationLogicNode != null)
                OutputActivationLogic = ParamsTable.GetByte(activationLogicNode.InnerText);
            else
                LogUtilities.NodeNotFoundMessage("OutputParams", ActivationLogicNodename);

            System.Xml.XmlElement toolPositionNode = (System.Xml.XmlElement)outputsNode.GetElementsByTagName(ToolPositionNodeName).Item(0);
            // A position node is read only in TOOL mode; int.Parse throws FormatException on
            // non-numeric text.
            if (OutputMode == OUTPUT_MODES.TOOL)
            {
                if (toolPositionNode != null)
                    inputsPositions.Add(int.Parse(toolPositionNode.InnerText));
                else
                    LogUtilities.NodeNotFoundMessage("OutputParams", ToolPositionNodeName);
            }

            System.Xml.XmlElement durationNode = (System.Xml.XmlElement)outputsNode.GetElementsByTagName(DurationNodeName).Item(0);
            // Convert.ToInt32 throws on text that is not a whole number, such as "10.5".
            if (durationNode != null)
                OutputDuration = Convert.ToInt32(durationNode.InnerText);
            else
                LogUtilities.NodeNotFoundMessage("OutputParams", DurationNodeName);

            System.Xml.XmlElement DelayNode = (System.Xml.XmlElement)outputsNode.GetElementsByTagName(DelayNodeName).Item(0);
            if (DelayNode != null)
                OutputDelay = Convert.ToInt32(DelayNode.InnerText);
            else
                LogUtilities.NodeNotFoundMessage("OutputParams", DelayNodeName);

            return true;
        }

        /// <summary>
        /// Same reading as the 1.0 reader, plus the two shape coordinates.
        /// </summary>
        private bool SetParamsFromXmlNode_21(ref System.Xml.XmlElement outputsNode)
        {
            if (outputsNode == null)
            {
                throw new SVSToolException("Element null", ToolType);
            }

            System.Xml.XmlElement outputNameNode = (System.Xml.XmlElement)outputsNode.GetElementsByTagName(OutputNameNodeName).Item(0);
            if (outputNameNode != null)
                _toolName = outputNameNode.InnerText;
            else
                LogUtilities.NodeNotFoundMessage("OutputParams", OutputNameNodeName);

            System.Xml.XmlElement modeNode = (System.Xml.XmlElement)outputsNode.GetElementsByTagName(ModeNodeName).Item(0);
            if (modeNode != null)
                OutputMode = (OUTPUT_MODES)ParamsTable.GetByte(modeNode.InnerText);
            else
                LogUtilities.NodeNotFoundMessage("OutputParams", ModeNodeName);

            System.Xml.XmlElement activationLogicNode = (System.Xml.XmlElement)outputsNode.GetElementsByTagName(ActivationLogicNodename).Item(0);
            if (activationLogicNode != null)
                OutputActivationLogic = ParamsTable.GetByte(activationLogicNode.InnerText);
            else
                LogUtilities.NodeNotFoundMessage("OutputParams", ActivationLogicNodename);

            System.Xml.XmlElement toolPositionNode = (System.Xml.XmlElement)outputsNode.GetElementsByTagName(ToolPositionNodeName).Item(0);
            // Depends on the mode parsed just above, as in the 1.0 reader.
            if(OutputMode == OUTPUT_MODES.TOOL)
            {
                if (toolPositionNode != null)
                    inputsPositions.Add(int.Parse(toolPositionNode.InnerText));
                else
                    LogUtilities.NodeNotFoundMessage("OutputParams", ToolPositionNodeName);
            }

            System.Xml.XmlElement durationNode = (System.Xml.XmlElement)outputsNode.GetElementsByTagName(DurationNodeName).Item(0);
            if (durationNode != null)
                OutputDuration = Convert.ToInt32(durationNode.InnerText);
            else
                LogUtilities.NodeNotFoundMessage("OutputParams", DurationNodeName);

            System.Xml.XmlElement DelayNode = (System.Xml.XmlElement)outputsNode.GetElementsByTagName(DelayNodeName).Item(0);
            if (DelayNode != null)
                OutputDelay = Convert.ToInt32(DelayNode.InnerText);
            else
                LogUtilities.NodeNotFoundMessage("OutputParams", DelayNodeName);

            System.Xml.XmlElement shapeXNode = (System.Xml.XmlElement)outputsNode.GetElementsByTagName(ShapeXNodeName).Item(0);
            if (shapeXNode != null)
                TopLeftX = Convert.ToDouble(shapeXNode.InnerText);
            else
            {
                // A missing coordinate is set to -1 instead of keeping its previous value, unlike
                // the other settings.
                TopLeftX = -1;
                LogUtilities.NodeNotFoundMessage("OutputParams", ShapeXNodeName);
            }

            System.Xml.XmlElement shapeYNode = (System.Xml.XmlElement)outputsNode.GetElementsByTagName(ShapeYNodeName).Item(0);
            if (shapeYNode != null)
                TopLeftY = Convert.ToDouble(shapeYNode.InnerText);
            else
            {
                TopLeftY = -1;
                LogUtilities.NodeNotFoundMessage("OutputParams", ShapeYNodeName);
            }

            return true;
        }

        /// <summary>
        /// Runs the full 2.1 read first, then looks for output_adjustable.
        /// </summary>
        private bool SetParamsFromXmlNode_30(ref System.Xml.XmlElement outputsNode)
        {
            if (outputsNode == null)
            {
                throw new SVSToolException("Element null", ToolType);
            }
            if (!SetParamsFromXmlNode_21(ref outputsNode))
                return false;

            System.Xml.XmlElement adjustableNode = (System.Xml.XmlElement)outputsNode.GetElementsByTagName(AdjustableNodeName).Item(0);
            // bool.Parse ignores case but throws FormatException for anything other than true or
            // false.
            if (adjustableNode != null)
                Output_Adjustable = bool.Parse(adjustableNode.InnerText);
            else
                LogUtilities.NodeNotFoundMessage("OutputParams", AdjustableNodeName);
            return true;
        }

        /// <summary>
        /// The version must match the one used when the element was written; an older version
        /// simply skips the newer elements.
        /// </summary>
        public bool SetParamsFromXmlNode(ref System.Xml.XmlElement outputsNode, string version)
        {
            if (InspVersion.CompareVersions(version, "2.1") < 0)
                return SetParamsFromXmlNode_10(ref outputsNode);
            else if (InspVersion.CompareVersions(version, "3.0") < 0)
                return SetParamsFromXmlNode_21(ref outputsNode);
            else
                return SetParamsFromXmlNode_30(ref outputsNode);
        }

        /// <summary>
        /// Always four lines: duration, delay, mode and activation logic.
        /// </summary>
        public string[] ToStringArray()
        {
            String[] paramArray = new String[4];
            paramArray[0] = "Duration: " + OutputDuration;
            paramArray[1] = "Delay: " + OutputDelay;
            // In TOOL mode the mode line shows the first input's name instead of a mode label, and
            // just "Mode: " when there are no inputs.
            if (OutputMode == OUTPUT_MODES.TOOL)
            {
                paramArray[2] = "Mode: ";
                if (inputs.Count > 0)
                    paramArray[2] += ((LogicalTool)inputs[0]).ToolName;
            }
            else
                paramArray[2] = "Mode: " + ParamsTable.GetOutputModeAsString((byte)OutputMode);
            paramArray[3] = "Activation logic: " + ParamsTable.GetOutputActivationLogicAsString(Convert.ToByte(OutputActivationLogic));
            return paramArray;
        }

        /// <summary>
        /// Same four lines as above, but with prefixes and labels looked up in a resource file for
        /// the given culture.
        /// </summary>
        public string[] ToStringArray(System.Globalization.CultureInfo culture)
        {
            String[] paramArray;
            System.Resources.ResourceManager res_man;    // Declare Resource manager to access to specific cultureinfo
            // Created on every call; the lookups need resources under this base name in this
            // class's assembly.
            res_man = new System.Resources.ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", this.GetType().Assembly);

            paramArray = new String[4];
            // ResourceManager.GetString returns null for a missing key, and concatenating null
            // adds nothing, so a missing label leaves just the space and the value.
            paramArray[0] = res_man.GetString("inspParams_outDur", culture) + " " + OutputDuration;
            paramArray[1] = res_man.GetString("inspParams_outDel", culture) + " " + OutputDelay;
            if (OutputMode == OUTPUT_MODES.TOOL)
            {
                paramArray[2] = res_man.GetString("inspParams_outMode", culture) + " ";
                if (inputs.Count > 0)
                    paramArray[2] += ((LogicalTool)inputs[0]).ToolName;
            }
            else
                paramArray[2] = res_man.GetString("inspParams_outMode", culture) + " " + res_man.GetString(ParamsTable.GetOutputModeAsString((byte)OutputMode), culture);
            paramArray[3] = res_man.GetString("inspParams_outAL", culture) + " " + res_man.GetString(ParamsTable.GetOutputActivationLogicAsString(Convert.ToByte(OutputActivationLogic)), culture);
            return paramArray;
        }

        /// <summary>
        /// Derives the position the same way the writers do: the allowedInputs index of the last
        /// matching input, or 0 when none match.
        /// </summary>
        public int InputPosition
        {
            get
            {
                int position = 0; //NA for more than 1 input
                foreach (LogicalTool tool in inputs)
                {
                    if (allowedInputs.Contains(tool))
                    {
                        position = allowedInputs.IndexOf(tool);
                    }
                }
                return position;
            }
        }
    }

	/// <summary>
	/// Static table mapping output mode labels and activation logic labels to numeric ids.
	/// </summary>
	public static class OutputLookUpTable
	{
        /// <summary>
        /// Hashtable lookups are case-sensitive, so "toggle" is not found.
        /// </summary>
        static private Hashtable table;
		
		/// <summary>
		/// Hashtable.Add throws on a duplicate key, which would make the type initializer fail, so
		/// every label must be unique; ids may repeat, for example "TOGGLE" and "ALL" both map to
		/// 1.
		/// </summary>
		static OutputLookUpTable()
		{
			table = new Hashtable();
			table.Add("DISABLED", 0);
			table.Add("TOGGLE", 1);
			table.Add("PART DETECT", 2);
			table.Add("PART PASS", 3);
			table.Add("PART FAIL", 4);
			table.Add("BUSY-READY", 5);
			table.Add("ERROR", 6);
			table.Add("TRIGGER_OVERRUN", 8);
			table.Add("DELAY_OVERRUN", 9);
		    // Activation logic labels reuse ids 0-4, so the table alone does not tell whether an
		    // id came from a mode or a logic label.
		    table.Add("NONE", 0);
			table.Add("ALL", 1);		
			table.Add("ON PART DETECT", 2);
			table.Add("ON PART PASS", 3);
			table.Add("ON PART FAIL", 4);
		}

		/// <summary>
		/// Returns the id for a known label, such as "PART FAIL" giving 4, and 7 for any unknown
		/// label; no label maps to 7. A null argument makes the Hashtable indexer throw
		/// ArgumentNullException.
		/// </summary>
		public static int GetItemId(string itemstring)
		{			
			Object ret = table[itemstring];
			if (ret != null)
                return Convert.ToInt32(ret);
            else
                return 7;
		}
	}
}
