/*
 * Saves and restores one logical-OR inspection block in two forms: a binary stream with a length
 * prefix, and an XML node. Each form has a 2.x and a 3.x layout, picked by comparing version
 * strings. Writers and readers use the same field order: a 4-byte length, the tool index byte, the
 * name, then a body that depends on the version. The stream reader checks the stored length
 * against the bytes it consumed. Connected inputs are saved as positions in allowedInputs and come
 * back only as integers in inputsPositions. Result readers update IntResult, ExecutionTime and the
 * part counters, which Statistics turns into display strings.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Xml;
using VisionToolLibrary5;
using VisionToolLibrary5.Utils;
using WPFResourceLibrary.Shared;
using SVSToolException = InspManagerDLL.SYMENIAToolException;

namespace InspManagerDLL
{
    /// <summary>
    /// Implements SVSInspectionElement on top of LogicalOR. The inherited inputs, allowedInputs,
    /// inputsPositions, adjustable flags, coordinates and counters are the state that nearly every
    /// method here reads or writes. Stream and XML failures throw SVSToolException with an empty
    /// message and the tool type. Unsupported XML versions return false instead.
    /// </summary>
    public class SVSLogicalOR : LogicalOR, SVSInspectionElement
    {
        /// <summary>
        /// Holds the size from the last GetToolDim call. Each call overwrites it, so its value
        /// depends on the version that was asked for most recently.
        /// </summary>
        private int TOOLDIM = 0;
        /// <summary>
        /// Width of the length prefix. It is subtracted both when the real length is written back
        /// and when a read block is checked.
        /// </summary>
        private int TOOLENDIM = 4;
        private const int TOOLLENOFFSET = 0;
        /// <summary>
        /// Starts at 10, but GetInputParamsNumber replaces it with one plus the input count on
        /// every call.
        /// </summary>
        private int TOOLINPUTPARAMSNUMBER = 10;

        /// <summary>
        /// Names of the tool node's top-level children: the tool name, the tool type string and the
        /// container for the param entries.
        /// </summary>
        private const string NameNodeName = "name";
        private const string TypeNodeName = "type";
        private const string ParamsNodeName = "params";

        /// <summary>
        /// Each param entry holds a name and a value. In the 3.x layout it may also hold an
        /// adjustable flag, which the loader treats as optional.
        /// </summary>
        private const string InputParamNodeName = "param";
        private const string InputParamNameNodeName = "name";
        private const string InputParamValueNodeName = "value";
        private const string InputParamAdjustableNodeName = "adjustable";

        /// <summary>
        /// Top-level element that holds the name's adjustable flag. It is written and read only in
        /// the 3.x XML layout.
        /// </summary>
        private const string NameAdjustableNodeName = "name_adjustable";

        /// <summary>
        /// Values of the param name element. Each one selects which field an entry fills on load;
        /// the loaders only log names they do not recognise.
        /// </summary>
        private const string ConnectedInputNodeNameInnerText = "input_name";
        private const string ShapeXNodeNameInnertext = "shape_X";
        private const string ShapeYNodeNameInnerText = "shape_Y";
        private const string GetResultsNodeNameInnerText = "get_results";
        private const string IncludedParamsNodeNameInnerText = "included_params";

        /// <summary>
        /// Keyed by the same names as ParamsList. GetBitMaskFromParamsList looks up every
        /// ParamsList key here, and SetParamsListFromBitMask writes every key from here back into
        /// ParamsList.
        /// </summary>
        protected Dictionary<string, Byte> BitParamsTable;


        public SVSLogicalOR()
        {
            // This tool type produces the XML type text and is attached to every SVSToolException
            // the class throws.
            toolType = ToolType.TT_LOGICAL_OR;

            // Maps each parameter name to its bit in the included-params flag byte; serialization
            // and loading both rely on these values staying the same.
            BitParamsTable = new Dictionary<string, Byte>();

            //these tables are used to handle the IsParam bits
            BitParamsTable.Add("toolName", 0x01);
            BitParamsTable.Add("logicResult", 0x02);
        }

        //////////////////////////
        // SVSInspectionElement //
        //////////////////////////

        public int GetToolDim(string version)
        {
            // The size depends on the UTF-8 byte length of the name, so each non-ASCII character
            // can add more than one byte. The count uses every connected input, including inputs
            // missing from allowedInputs that the 3.x writer later skips.
            if (InspVersion.CompareVersions(version, "2.1") >= 0 && InspVersion.CompareVersions(version, "3.0") < 0)
            {
                // Versions 2.1 up to 3.0: one byte per input plus two 4-byte coordinates. Example
                // with a 3-byte name and 2 inputs: 5+3+4+1+1+2+4+4 = 24.
                TOOLDIM = 5 + Encoding.UTF8.GetBytes(ToolName).Length + 4 + 1 + 1 + inputs.Count + 4 + 4;
            }
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                // Versions 3.0 and later reserve two bytes per input. Example with a 3-byte name
                // and 2 inputs: 5+3+4+1+2+4+4+5+5+4+4 = 41. Versions before 2.1 yield 0.
                TOOLDIM = 5 + Encoding.UTF8.GetBytes(ToolName).Length + 4 + 1 + 2 + 4 + 2*inputs.Count + 5 + 5 + 4 + 4;
            }
            else
            {
                TOOLDIM = 0;
            }
            return TOOLDIM;
        }

        /// <summary>
        /// The version is ignored. The result is one parameter for the name plus one per connected
        /// input, so 3 inputs give 4.
        /// </summary>
        public int GetInputParamsNumber(string version)
        {
            TOOLINPUTPARAMSNUMBER = 1 + inputs.Count;
            return TOOLINPUTPARAMSNUMBER;
        }

        /// <summary>
        /// Writes the whole block starting at offset. On success, offset points to the first byte
        /// after the block, ready for the next tool. The reader must be given the same version
        /// string, because the body layout is chosen by the same 3.0 test.
        /// </summary>
        public bool GetParamsAsStream(ref byte[] stream, ref int offset, string version)
        {
            // The buffer must hold at least the computed size before writing starts; a null buffer
            // is rejected the same way.
            if (stream == null || stream.Length < GetToolDim(version))
            {
                throw new SVSToolException("", ToolType);
            }

            // Start of the block is saved so the length can be back-patched and measured once the
            // body has been written.
            int streamToolStart = offset;
            // Placeholder length written first so the header has its final size; it is overwritten
            // once the body is known.
            if (!ByteStreamUtilities.WriteUInt32LI(Convert.ToUInt32(GetToolDim(version)), ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }

            // Tool index 21 identifies a logical-OR block; every reader checks this byte and
            // throws on any other value.
            stream[offset++] = Convert.ToByte(21);
          
            // The name is written with the version passed in and read back by ReadString in
            // SetParamsFromStream.
            if (!ByteStreamUtilities.WriteString(ToolName, ref stream, ref offset, version))
            {
                throw new SVSToolException("", ToolType);
            }

            // Any version below 3.0 uses the 2.1 body writer. That includes versions below 2.1,
            // for which GetToolDim returns 0 and the size check cannot fail.
            bool retVal = false;
            if (InspVersion.CompareVersions(version, "3.0") < 0)
            {
                retVal = WriteToolInputParams_21(ref stream, ref offset);
            }
            else
            {
                retVal = WriteToolInputParams_30(ref stream, ref offset);
            }

            if (!retVal)
            {
                return false;
            }

            // Length prefix excludes its own 4 bytes (TOOLENDIM); the real byte count is
            // back-patched over the placeholder written at the start, so the stored value reflects
            // what was actually written rather than the GetToolDim estimate.
            int streamToolDim = offset - streamToolStart - TOOLENDIM;
            // A copy of the start offset is passed, so the back-patch does not move offset, which
            // must stay at the end of the block.
            int streamLengthOffset = streamToolStart;

            if (!ByteStreamUtilities.WriteInt32LI(streamToolDim, ref stream, ref streamLengthOffset))
            {
                throw new SVSToolException("", ToolType);
            }

            return true;
        }

        /// <summary>
        /// 3.x body order: name flag, input flag, input count, input positions, X, Y, result flag,
        /// GetResults, included-params flag, params mask. ReadToolInputParams_30 reads the same
        /// fields with the same types in the same order.
        /// </summary>
        private bool WriteToolInputParams_30(ref byte[] stream, ref int offset)
        {
            if (stream == null)
            {
                throw new SVSToolException("", ToolType);
            }

            if (!ByteStreamUtilities.BSWrite(Name_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }

            if (!ByteStreamUtilities.BSWrite(Input_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }

            // Count is truncated to a byte, so more than 255 inputs would not round-trip.
            if (!ByteStreamUtilities.BSWrite((byte)CountAllowedInputs(), ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }

            // Inputs absent from allowedInputs are skipped here and left out of the count above;
            // the 2.1 writer throws instead.
            foreach (LogicalTool inputBlock in inputs)
            {
                // IndexOf returns the first match, so an input listed twice in allowedInputs is
                // always stored as its first position.
                if (allowedInputs.Contains(inputBlock))
                {
                    // Each input is stored as its position in allowedInputs, not as a reference;
                    // loading restores only these positions into inputsPositions.
                    if (!ByteStreamUtilities.BSWrite((byte)allowedInputs.IndexOf(inputBlock), ref stream, ref offset))
                    {
                        throw new SVSToolException("", ToolType);
                    }
                }
            }

            // Coordinates are cast to int before writing, so any fractional part is dropped: 12.7
            // is stored as 12.
            if (!ByteStreamUtilities.BSWrite((int)TopLeftX, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            if (!ByteStreamUtilities.BSWrite((int)TopLeftY, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }

            if (!ByteStreamUtilities.BSWrite(GetResult_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }

            // Writes the base-class GetResults value. ReadToolInputParams_30 restores it into the
            // getResults field.
            if (!ByteStreamUtilities.BSWrite(base.GetResults, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }


            if (!ByteStreamUtilities.BSWrite(IncludedParams_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }

            // Included parameters are packed into a single flag byte using BitParamsTable.
            if (!ByteStreamUtilities.BSWrite(GetBitMaskFromParamsList(), ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }

            return true;
        }

        /// <summary>
        /// 2.x body: one input-count byte, one position byte per input, then X and Y as 4-byte
        /// integers. ReadToolInputParams_21 expects exactly this sequence.
        /// </summary>
        private bool WriteToolInputParams_21(ref byte[] stream, ref int offset)
        {
            if (stream == null)
            {
                throw new SVSToolException("", ToolType);
            }

            // Convert.ToByte throws OverflowException above 255 inputs.
            stream[offset++] = Convert.ToByte(inputs.Count);
            foreach (LogicalTool inputBlock in inputs)
            {
                if (allowedInputs.Contains(inputBlock))
                {
                    int index = allowedInputs.IndexOf(inputBlock);
                    stream[offset++] = Convert.ToByte(index);
                }
                else
                {
                    // In 2.x format every connected input must be in allowedInputs, otherwise
                    // serialization fails.
                    throw new SVSToolException("", ToolType);
                }
            }

            // Uses WriteInt32LI rather than BSWrite as the 3.x writer does. The 2.x reader matches
            // it with ReadInt32LI.
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftX, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftY, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }

            return true;
        }

        /// <summary>
        /// Reads a block written by GetParamsAsStream for the same version and advances offset past
        /// it. Inputs come back only as positions in inputsPositions; this method does not turn
        /// them into LogicalTool references.
        /// </summary>
        public bool SetParamsFromStream(ref byte[] stream, ref int offset, string version)
        {
            if (stream == null)
            {
                throw new SVSToolException("", ToolType);

            }

            // Saved so the number of bytes consumed can be compared with the stored length at the
            // end.
            int streamToolStart = offset;

            int streamToolDim = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out streamToolDim, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }

            // Tool Index
            if (Convert.ToInt32(stream[offset++]) != 21)
            {
                throw new SVSToolException("", ToolType);
            }

            string name = "";
            if (!ByteStreamUtilities.ReadString(out name, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            // ToolName is replaced before the body is read. If a later read throws, the new name
            // stays alongside whatever fields were already overwritten.
            ToolName = name;

            bool retVal = false;
            // The same 3.0 split as in GetParamsAsStream. Reading with a different version than
            // the one used to write misreads the body, and the length check then throws.
            if (InspVersion.CompareVersions(version, "3.0") < 0)
            {
                retVal = ReadToolInputParams_21(ref stream, ref offset);
            }
            else
            {
                retVal = ReadToolInputParams_30(ref stream, ref offset);
            }

            if (!retVal)
            {
                return false;
            }

            // The declared length must equal bytes consumed after the 4-byte prefix; any mismatch
            // between format version and payload surfaces here as an exception instead of silently
            // misaligning the next tool.
            if (offset - streamToolStart - TOOLENDIM != streamToolDim)
            {
                throw new SVSToolException("", ToolType);
            }

            return true;
        }

        /// <summary>
        /// Fills the adjustable flags, inputsPositions, coordinates, getResults and the ParamsList
        /// flags, in the order the 3.x writer produced them.
        /// </summary>
        private bool ReadToolInputParams_30(ref byte[] stream, ref int offset)
        {
            if (stream == null)
            {
                throw new SVSToolException("", ToolType);
            }

            // Reads straight into the adjustable fields through out arguments, so each flag is
            // already updated if a later read fails.
            if (!ByteStreamUtilities.BSRead(out Name_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }

            if (!ByteStreamUtilities.BSRead(out Input_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }

            byte blocksCount;
            if (!ByteStreamUtilities.BSRead(out blocksCount, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }

            // Positions are cleared before reading, so a reload replaces rather than appends to
            // earlier inputs.
            inputsPositions.Clear();
            // Example: a count byte of 2 followed by bytes 0 and 3 leaves inputsPositions as [0,
            // 3].
            for (int i = 0; i < blocksCount; i++)
            {
                byte blockIndex;
                if (!ByteStreamUtilities.BSRead(out blockIndex, ref stream, ref offset))
                {
                    throw new SVSToolException("", ToolType);
                }
                inputsPositions.Add(Convert.ToInt32(blockIndex));
            }

            // Coordinates are stored as whole numbers, so a saved 12 reloads as 12 with no
            // fraction.
            int topLeftX = 0;
            if (!ByteStreamUtilities.BSRead(out topLeftX, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            TopLeftX = topLeftX;

            int topLeftY = 0;
            if (!ByteStreamUtilities.BSRead(out topLeftY, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            TopLeftY = topLeftY;

            if (!ByteStreamUtilities.BSRead(out GetResult_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }

            if (!ByteStreamUtilities.BSRead(out getResults, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }

            if (!ByteStreamUtilities.BSRead(out IncludedParams_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }

            byte flagsByte;
            if (!ByteStreamUtilities.BSRead(out flagsByte, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            // Bits not listed in BitParamsTable are ignored when the flags are restored.
            SetParamsListFromBitMask(flagsByte);

            return true;
        }

        /// <summary>
        /// Reads the 2.x body written by WriteToolInputParams_21. Only inputsPositions and the two
        /// coordinates change; the adjustable flags and ParamsList keep their current values.
        /// </summary>
        private bool ReadToolInputParams_21(ref byte[] stream, ref int offset)
        {
            if (stream == null)
            {
                throw new SVSToolException("", ToolType);
            }

            // Input count and indices are raw single bytes in the 2.x layout, with no bounds check
            // against the stream length.
            int blocksCount = Convert.ToInt32(stream[offset++]);

            // Cleared here as in the 3.x reader, so reloading replaces the positions instead of
            // adding to them.
            inputsPositions.Clear();
            for (int i = 0; i < blocksCount; i++)
            {
                inputsPositions.Add(Convert.ToInt32(stream[offset++]));
            }

            int topLeftX = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out topLeftX, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            TopLeftX = topLeftX;

            int topLeftY = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out topLeftY, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            TopLeftY = topLeftY;

            return true;
        }

        /// <summary>
        /// Reads a full result record: length, tool index, name, one skipped byte, then the integer
        /// result. The length read into dim is not compared with the bytes consumed.
        /// </summary>
        public bool SetResultFromStream(ref byte[] stream, ref int offset, string version)
        {
            if (stream == null)
            {
                throw new SVSToolException("", ToolType);
            }

            int dim = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out dim, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }

            // Tool Index
            if (Convert.ToInt32(stream[offset++]) != 21)
            {
                throw new SVSToolException("", ToolType);
            }

            string name = "";
            if (!ByteStreamUtilities.ReadString(out name, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            // Results must belong to this block; a name mismatch means the stream is out of step
            // and throws.
            if (!name.Equals(ToolName))
            {
                throw new SVSToolException("", ToolType);
            }

            // Detailed Result
            offset += 1;

            // The byte after the name is stepped over without being read, so its value has no
            // effect on the result.
            int logicResult = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out logicResult, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            // IntResult is the only state this method changes. The counters and ExecutionTime are
            // left untouched.
            IntResult = logicResult;

            return true;
        }

        /// <summary>
        /// Fast result records have no length prefix. They start with the tool index byte, then the
        /// name, the integer result and a double execution time. From 3.0 on, three counters
        /// follow.
        /// </summary>
        public bool SetFastResultFromStream(ref byte[] stream, ref int offset, string version)
        {
            if (stream == null)
            {
                throw new SVSToolException("", ToolType);
            }

            // Tool Index
            if (Convert.ToInt32(stream[offset++]) != 21)
            {
                throw new SVSToolException("", ToolType);
            }

            string name = "";
            if (!ByteStreamUtilities.ReadString(out name, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            if (!name.Equals(ToolName))
            {
                throw new SVSToolException("", ToolType);
            }

            int logicResult = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out logicResult, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            IntResult = logicResult;
                
            // Read as a double; Statistics later formats it with two decimals.
            double executionTime = 0.0;
            if (!ByteStreamUtilities.ReadDoubleLI(out executionTime, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            ExecutionTime = executionTime;

            // From 3.0 the counters come from the stream; older versions count locally, treating
            // IntResult 0 as pass and anything else as fail.
            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                return ReadFastResult_30(ref stream, ref offset);
            }
            else
            {
                // Example: three calls with IntResult 0, 0 and 1 leave PartCounter at 3,
                // PartPassCounter at 2 and PartFailCounter at 1.
                PartCounter++;

                if (IntResult == 0)
                {
                    PartPassCounter++;
                }
                else
                {
                    PartFailCounter++;
                }
            }
            

            return true;
        }

        /// <summary>
        /// Reads the part, pass and fail counters from the stream,
        /// overwriting the local values.
        /// </summary>
        public bool ReadFastResult_30(ref byte[] stream, ref int offset)
        {
            // Reads straight into the counter fields in the order part, pass, fail. If a later
            // read fails, the earlier counters have already been replaced.
            if (!ByteStreamUtilities.ReadInt32LI(out this.PartCounter, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            if (!ByteStreamUtilities.ReadInt32LI(out this.PartPassCounter, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            if (!ByteStreamUtilities.ReadInt32LI(out this.PartFailCounter, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }

            return true;
        }

        public bool GetParamsAsXmlNode(ref XmlDocument xmlDocument, ref XmlElement bToolNode, string version)
        {
            // 2.1 to 2.2 use the 2.x layout and 3.0 onward the 3.x one; versions above 2.2 and
            // below 3.0 return false.
            if (InspVersion.CompareVersions(version, "2.1") < 0)
            {
                // Versions below 2.1 reach GetParamsAsXmlNode_10, which writes nothing and returns
                // false.
                return GetParamsAsXmlNode_10(ref xmlDocument, ref bToolNode);
            }
            else if (InspVersion.CompareVersions(version, "2.2") <= 0)
            {
                return GetParamsAsXmlNode_20(ref xmlDocument, ref bToolNode);
            }
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                return GetParamsAsXmlNode_30(ref xmlDocument, ref bToolNode);
            }

            return false;
        }

        /// <summary>
        /// Leaves aToolNode unchanged and always reports failure.
        /// </summary>
        public bool GetParamsAsXmlNode_10(ref XmlDocument xmlDocument, ref XmlElement aToolNode)
        {
            return false;
        }

        /// <summary>
        /// 2.x layout: type, name, and a params element. The params element holds one input_name
        /// entry per allowed connected input, plus shape_X and shape_Y, which carry the
        /// input-adjustable flag.
        /// </summary>
        public bool GetParamsAsXmlNode_20(ref XmlDocument xmlDocument, ref XmlElement aToolNode)
        {
            if (xmlDocument == null || aToolNode == null)
            {
                throw new SVSToolException("", ToolType);
            }

            // Existing children are removed so repeated saves into the same node do not duplicate
            // entries.
            if (aToolNode.ChildNodes.Count != 0)
            {
                aToolNode.RemoveAll();
            }

            XmlElement toolTypeNode = xmlDocument.CreateElement(TypeNodeName);
            // The type text comes from ParamsTable for the TT_LOGICAL_OR type set in the
            // constructor.
            toolTypeNode.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            aToolNode.AppendChild(toolTypeNode);

            XmlElement toolNameNode = xmlDocument.CreateElement(NameNodeName);
            // Reads the _toolName field directly, while the stream writer goes through the
            // ToolName property.
            toolNameNode.InnerText = _toolName;
            aToolNode.AppendChild(toolNameNode);

            XmlElement inputParamsNode = xmlDocument.CreateElement(ParamsNodeName);
            aToolNode.AppendChild(inputParamsNode);

            // Inputs missing from allowedInputs are skipped without any error, as in the 3.x
            // stream writer.
            foreach (LogicalTool inputBlock in inputs)
            {
                if (allowedInputs.Contains(inputBlock))
                {
                    int index = allowedInputs.IndexOf(inputBlock);
                    XmlElement InnerInputParamRNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText, Convert.ToString(index));
                    inputParamsNode.AppendChild(InnerInputParamRNode);
                }
            }

            // In the 2.x layout the input-adjustable flag is attached to the shape coordinates; in
            // 3.x it moves to each connected input node.
            XmlElement ShapeXNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, Convert.ToString(this.TopLeftX), Convert.ToString(Input_Adjustable));
            inputParamsNode.AppendChild(ShapeXNode);

            XmlElement ShapeYNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, Convert.ToString(this.TopLeftY), Convert.ToString(Input_Adjustable));
            inputParamsNode.AppendChild(ShapeYNode);

            return true;
        }

        /// <summary>
        /// 3.x layout: adds name_adjustable, moves the input-adjustable flag onto each input entry,
        /// and appends get_results and included_params entries, each with its own adjustable flag.
        /// </summary>
        public bool GetParamsAsXmlNode_30(ref XmlDocument xmlDocument, ref XmlElement aToolNode)
        {
            if (xmlDocument == null || aToolNode == null)
            {
                throw new SVSToolException("", ToolType);
            }

            if (aToolNode.ChildNodes.Count != 0)
            {
                aToolNode.RemoveAll();
            }

            XmlElement toolTypeNode = xmlDocument.CreateElement(TypeNodeName);
            toolTypeNode.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            aToolNode.AppendChild(toolTypeNode);

            XmlElement toolNameNode = xmlDocument.CreateElement(NameNodeName);
            toolNameNode.InnerText = _toolName;
            aToolNode.AppendChild(toolNameNode);

            XmlElement toolNameAdjustableNode = xmlDocument.CreateElement(NameAdjustableNodeName);
            // bool.ToString produces True or False, which Convert.ToBoolean accepts when loading.
            toolNameAdjustableNode.InnerText = Name_Adjustable.ToString();
            aToolNode.AppendChild(toolNameAdjustableNode);

            XmlElement inputParamsNode = xmlDocument.CreateElement(ParamsNodeName);
            aToolNode.AppendChild(inputParamsNode);

            foreach (LogicalTool inputBlock in inputs)
            {
                if (allowedInputs.Contains(inputBlock))
                {
                    int index = allowedInputs.IndexOf(inputBlock);
                    XmlElement InnerInputParamRNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText, Convert.ToString(index), Convert.ToString(Input_Adjustable));
                    inputParamsNode.AppendChild(InnerInputParamRNode);
                }
            }

            // No adjustable flag is passed for the coordinates in this layout, so their entries
            // have only a name and a value.
            XmlElement ShapeXNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, Convert.ToString(this.TopLeftX));
            inputParamsNode.AppendChild(ShapeXNode);

            XmlElement ShapeYNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, Convert.ToString(this.TopLeftY));
            inputParamsNode.AppendChild(ShapeYNode);

            XmlElement getResultsNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, GetResultsNodeNameInnerText, Convert.ToString(GetResults), Convert.ToString(GetResult_Adjustable));
            inputParamsNode.AppendChild(getResultsNode);

            // The mask is written as its decimal value, for example 255 when every bit is set.
            // LoadXmlInputParams_30 parses it back with Convert.ToByte.
            XmlElement paramsMaskNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, IncludedParamsNodeNameInnerText, Convert.ToString(GetBitMaskFromParamsList()), Convert.ToString(IncludedParams_Adjustable));
            inputParamsNode.AppendChild(paramsMaskNode);

            return true;
        }

        /// <summary>
        /// Reads the name, the optional name_adjustable flag and the param entries, splitting at
        /// 2.2 and 3.0. Versions at or below 2.2 use the 2.x loader, including versions below 2.1
        /// that the writer does not produce.
        /// </summary>
        public bool SetParamsFromXmlNode(ref XmlElement bToolNode, string version)
        {
            if (bToolNode == null)
            {
                throw new SVSToolException("", ToolType);
            }

            // Assumes a name element exists; a missing one gives a null and throws
            // NullReferenceException.
            XmlElement nameNode = (XmlElement)bToolNode.GetElementsByTagName(NameNodeName).Item(0);
            ToolName = nameNode.InnerText;

            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                // A missing name_adjustable node is logged and the current value kept, so older
                // 3.x files still load.
                XmlElement nameAdjustableNode = (XmlElement)bToolNode.GetElementsByTagName(NameAdjustableNodeName).Item(0);
                if (nameAdjustableNode != null)
                {
                    Name_Adjustable = Convert.ToBoolean(nameAdjustableNode.InnerText);
                }
                else
                {
                    LogUtilities.NodeNotFoundMessage("OR", NameAdjustableNodeName);
                }
            }

            // A missing params element leaves paramsNode null, and the next line then throws
            // NullReferenceException.
            XmlElement paramsNode = (XmlElement)bToolNode.GetElementsByTagName(ParamsNodeName).Item(0);
            // GetElementsByTagName searches all descendants, not only direct children, so nested
            // param elements are included.
            XmlNodeList paramList = paramsNode.GetElementsByTagName(InputParamNodeName);

            // Versions between 2.2 and 3.0 fall through and return false without loading
            // parameters.
            if (InspVersion.CompareVersions(version, "2.2") <= 0)
            {
                return LoadXmlInputParams_20(paramList);
            }
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                return LoadXmlInputParams_30(paramList);
            }

            return false;
        }

        /// <summary>
        /// Reads inputs, positions and coordinates; unknown names are only logged. Positions are
        /// appended, not cleared first.
        /// </summary>
        private bool LoadXmlInputParams_20(XmlNodeList paramList)
        {
            foreach (XmlNode param in paramList)
            {
                // Each entry must contain name and value children. If either is missing, reading
                // its InnerText throws NullReferenceException.
                XmlElement paramNameNode = (XmlElement)((XmlElement)param).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement paramValueNode = (XmlElement)((XmlElement)param).GetElementsByTagName(InputParamValueNodeName).Item(0);

                string paramName = paramNameNode.InnerText;
                string paramValue = paramValueNode.InnerText;

                if (paramName.Equals(ConnectedInputNodeNameInnerText))
                {
                    // Int32.Parse throws on non-numeric values; no range check against
                    // allowedInputs is done here.
                    int index = Int32.Parse(paramValue);
                    inputsPositions.Add(index);
                }
                else if (paramName.Equals(ShapeXNodeNameInnertext))
                {
                    // Coordinates may keep a fraction here, unlike the binary formats, which store
                    // whole numbers.
                    TopLeftX = ByteStreamUtilities.DoubleParser(paramValue);
                }
                else if (paramName.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(paramValue);
                }
                else
                {
                    LogUtilities.UnknownNodeFoundMessage("OR", "2.1", paramName);
                }

            }

            return true;

        }

        /// <summary>
        /// Handles the same entries as the 2.x loader plus get_results and included_params. A
        /// missing adjustable child is logged and leaves that flag unchanged. inputsPositions is
        /// appended to without being cleared, so loading twice into one object repeats the
        /// positions.
        /// </summary>
        private bool LoadXmlInputParams_30(XmlNodeList paramList)
        {

            foreach (XmlNode param in paramList)
            {
                XmlElement paramNameNode = (XmlElement)((XmlElement)param).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement paramValueNode = (XmlElement)((XmlElement)param).GetElementsByTagName(InputParamValueNodeName).Item(0);
                XmlElement paramAdjustableNode = (XmlElement)((XmlElement)param).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

                string paramName = paramNameNode.InnerText;
                string paramValue = paramValueNode.InnerText;
                // Stays empty when the entry has no adjustable child. In that case it is never
                // converted, because every use is guarded by the null check.
                string paramAdjustable = "";
                if (paramAdjustableNode != null)
                {
                    paramAdjustable = paramAdjustableNode.InnerText;
                }

                
                if (paramName.Equals(ConnectedInputNodeNameInnerText))
                {
                    int index = Int32.Parse(paramValue);
                    inputsPositions.Add(index);
                    // Input_Adjustable is shared by all inputs, so the last input node read
                    // decides the final value.
                    if (paramAdjustableNode != null)
                    {
                        Input_Adjustable = Convert.ToBoolean(paramAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("OR", paramName + InputParamAdjustableNodeName);
                    }
                    
                }
                else if (paramName.Equals(ShapeXNodeNameInnertext))
                {
                    TopLeftX = ByteStreamUtilities.DoubleParser(paramValue);
                }
                else if (paramName.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(paramValue);
                }
                else if (paramName.Equals(GetResultsNodeNameInnerText))
                {
                    // Convert.ToBoolean accepts True or False in any letter case; any other text
                    // throws FormatException.
                    GetResults = Convert.ToBoolean(paramValue);
                    if (paramAdjustableNode != null)
                    {
                        GetResult_Adjustable = Convert.ToBoolean(paramAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("OR", paramName + InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(IncludedParamsNodeNameInnerText))
                {
                    // Convert.ToByte throws for values outside 0 to 255.
                    Byte flagsByte = Convert.ToByte(paramValue);
                    // Every BitParamsTable key is written into ParamsList, so flags missing from
                    // the XML are still set from the mask bits.
                    SetParamsListFromBitMask(flagsByte);
                    if (paramAdjustableNode != null)
                    {
                        IncludedParams_Adjustable = Convert.ToBoolean(paramAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("OR", paramName + InputParamAdjustableNodeName);
                    }
                }
                else
                {
                    LogUtilities.UnknownNodeFoundMessage("OR", "3.0", paramName);
                }

            }

            return true;
        }

       
        /// <summary>
        /// Explicit interface implementation that exposes the inherited ParamsList. It is the same
        /// dictionary the bit-mask methods read and fill.
        /// </summary>
        Dictionary<string, bool> SVSInspectionElement.ParamsList
        {
            get
            {
                return this.ParamsList;
            }
        }

        /// <summary>
        /// Returns two display lines: the name, and a localized tool-type label looked up in the
        /// assembly's resources for the given culture.
        /// </summary>
        public string[] ToStringArray(CultureInfo culture)
        {
                System.Resources.ResourceManager rm1 = new System.Resources.ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", this.GetType().Assembly);

                string[] stringArray = new string[2];

                stringArray[0] = this.ToolName;
                stringArray[1] = rm1.GetString("inspParams_toolType", culture) + " " + rm1.GetString(ParamsTable.GetToolTypeAsString(ToolType), culture);

                return stringArray;
        }
		
        /// <summary>
        /// The statistics flag is ignored, so the output is the same as the single-argument
        /// overload.
        /// </summary>
        public string[] ToStringArray(CultureInfo culture, bool statistics)
        {
                return this.ToStringArray(culture);
        }
		
        /// <summary>
        /// Returns five display lines: name, execution time, pass count with percentage, fail count
        /// with percentage, and total parts.
        /// </summary>
        public string[] Statistics(CultureInfo culture)
        {
                System.Resources.ResourceManager rm1 = new System.Resources.ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", this.GetType().Assembly);

                string[] stringArray = new string[5];

                double time = ExecutionTime;
                double passPercent = 0;
                double failPercent = 0;
                // Percentages stay 0 when no parts were counted, avoiding division by zero.
                // Example: 3 passes of 4 parts gives 75%.
                if (PartCounter != 0)
                {
                    passPercent = Convert.ToDouble(PartPassCounter) / (Convert.ToDouble(PartCounter)) * 100.0;
                    failPercent = Convert.ToDouble(PartFailCounter) / (Convert.ToDouble(PartCounter)) * 100.0;
                }

                stringArray[0] = this.ToolName;
                // Execution time is shown with two decimals and an ms suffix.
                stringArray[1] = string.Format("{0:0.00}", time) + " ms";
                // Convert.ToInt32 rounds to nearest even, so 62.5% shows as 62.
                stringArray[2] = PartPassCounter + " " + rm1.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(passPercent) + "% )";
                // Pass and fail percentages are each rounded on their own, so their displayed sum
                // can differ from 100.
                stringArray[3] = PartFailCounter + " " + rm1.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(failPercent) + "% )";
                stringArray[4] = PartCounter + " " + rm1.GetString("inspParams_partUnits", culture);

                return stringArray;
        }
		
        /// <summary>
        /// Always returns an empty array and discards any value that is set.
        /// </summary>
        public string[] TALRONOR_Flags
        {
            get { return new string[0]; }
            set { }
        }

        /// <summary>
        /// Only target versions 2.1 and newer are accepted.
        /// </summary>
        public bool ConvertVersion(String newVersion)
        {
            if (InspVersion.CompareVersions(newVersion, "2.1") >= 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Each ParamsList entry sets or clears its own bit. Example: toolName true and logicResult
        /// false turn 0xFF into 0xFD.
        /// </summary>
        protected byte GetBitMaskFromParamsList()
        {
            // Starts with every bit set, so bits not in BitParamsTable stay 1 in the stored byte.
            byte mask = 0xFF;

            foreach (KeyValuePair<string, bool> param in this.ParamsList)
            {
                if (param.Value)
                {
                    // Throws KeyNotFoundException if ParamsList holds a key missing from
                    // BitParamsTable.
                    ByteStreamUtilities.MaskSet(ref mask, BitParamsTable[param.Key]);
                }
                else
                {
                    ByteStreamUtilities.MaskUnSet(ref mask, BitParamsTable[param.Key]);
                }
            }

            return mask;
        }

        /// <summary>
        /// Example: mask 0xFD gives toolName true and logicResult false when MaskTest checks each
        /// table bit against the mask. ParamsList keys that are not in BitParamsTable are left as
        /// they are.
        /// </summary>
        protected void SetParamsListFromBitMask(Byte mask)
        {
            foreach (string key in BitParamsTable.Keys)
            {
                // Every key in BitParamsTable is written into ParamsList, adding entries that were
                // missing.
                this.ParamsList[key] = ByteStreamUtilities.MaskTest(mask, BitParamsTable[key]);
            }
        }
    }
}
