/*
 * Serializes a NOR logic tool's settings to a length-prefixed binary stream and to XML, reads them
 * back, and reads the tool's inspection results and pass/fail counters, with the format chosen by
 * a version string. Binary writes go through GetParamsAsStream, which writes a header, hands the
 * body to WriteToolInputParams_21 or _30, and then writes the real body length back into the
 * header; SetParamsFromStream reverses this and checks that length. The XML writers and readers
 * are chosen by version in the same way. Inputs are stored as their index in allowedInputs, and
 * the included-result flags in ParamsList are packed into one byte through BitParamsTable.
 * Statistics and ToStringArray build localized display strings from the counters and the name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Xml;
using VisionToolLibrary5;
using VisionToolLibrary5.Utils;
using WPFResourceLibrary.Shared;
using SVSToolException = InspManagerDLL.SYMENIAToolException;

namespace InspManagerDLL
{
    /// <summary>
    /// Adds the version-specific stream and XML formats to the NOR logic behaviour inherited from
    /// LogicalNOR; input lists, shape position, adjustable flags and counters all live in the base
    /// class.
    /// </summary>
    public class SVSLogicalNOR : LogicalNOR, SVSInspectionElement
    {
        #region Private Vars

        /// <summary>
        /// Holds the result of the last GetToolDim call; it is recomputed on every call and is 0
        /// for versions below 2.1.
        /// </summary>
        private int TOOLDIM;

        private const int TOOLLENOFFSET = 0;
        /// <summary>
        /// Byte size of the Int32 length prefix at the start of a serialized tool; the stored
        /// length counts every byte after this prefix, so both the writer and the reader subtract
        /// it.
        /// </summary>
        private int TOOLENDIM = 4;

        /// <summary>
        /// Overwritten by GetInputParamsNumber with 1 plus the input count, so its starting value
        /// of 10 is never returned.
        /// </summary>
        private int TOOLINPUTPARAMSNUMBER = 10;
        #endregion PrivateVars
        #region Constants

        /// <summary>
        /// Element and parameter names used by the XML writers and readers; "name" serves both as
        /// the tool name element and as the name element inside each param, which matters for
        /// lookups that search all descendants.
        /// </summary>
        private const string NameNodeName = "name";
        private const string TypeNodeName = "type";
        private const string ParamsNodeName = "params";
        private const string InputParamNodeName = "param";
        private const string InputParamNameNodeName ="name";
        private const string InputParamValueNodeName = "value";
        private const string InputParamAdjustableNodeName = "adjustable";
        private const string NameAdjustableNodeName = "name_adjustable";

        private const string ConnectedInputNodeNameInnerText = "input_name";
        private const string ShapeXNodeNameInnertext = "shape_X";
        private const string ShapeYNodeNameInnerText = "shape_Y";
        private const string GetResultsNodeNameInnerText = "get_results";
        private const string IncludedParamsNodeNameInnerText = "included_params";

       
        #endregion
        #region SVS specific Parameters
        /// <summary>
        /// Maps each ParamsList key to the single bit that stands for it in the included-params
        /// mask byte, used in both the stream and the XML formats.
        /// </summary>
        protected Dictionary<string, byte> BitParamsTable;
        #endregion
        /// <summary>
        /// Sets the tool type to NOR and registers the two mask bits, toolName as 0x01 and
        /// logicResult as 0x02; any ParamsList key without an entry here makes
        /// GetBitMaskFromParamsList throw KeyNotFoundException.
        /// </summary>
        public SVSLogicalNOR() : base()
        {
            toolType = ToolType.NOR;
            BitParamsTable = new Dictionary<string, byte>();
            BitParamsTable.Add("toolName", 0x01);
            BitParamsTable.Add("logicResult", 0x02); 
        }

        #region SVSInspectionElements implementation
        

        /// <summary>
        /// Returns the byte size expected for the given version and caches it in TOOLDIM;
        /// GetParamsAsStream uses it to check that the buffer is large enough before writing
        /// anything.
        /// </summary>
        public int GetToolDim(string version)
        {
            if (InspVersion.CompareVersions(version, "2.1") >= 0 && InspVersion.CompareVersions(version, "3.0") < 0) 
            {
                // For 2.1 up to but not including 3.0, with a 2-byte UTF-8 name and 2 inputs the
                // sum is 5 + 2 + 4 + 1 + 1 + 2 + 4 + 4 = 23 bytes.
                this.TOOLDIM = 5 + System.Text.Encoding.UTF8.GetBytes(ToolName).Length + 4 + 1 + 1 + inputs.Count + 4 + 4;               
            }
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                // For 3.0 and later each input counts two bytes; with a 2-byte name and 2 inputs
                // the sum is 5 + 2 + 4 + 1 + 2 + 4 + 4 + 5 + 5 + 4 + 4 = 40 bytes.
                this.TOOLDIM = 5 + System.Text.Encoding.UTF8.GetBytes(ToolName).Length + 4 + 1 + 2 // type+name+dim+paramstype+inputs Adjustable
                    + 4 + 2 * inputs.Count + 5 + 5 + 4 + 4;               
            }
            else 
            {
                // A result of 0 means the buffer-size check in GetParamsAsStream only rejects a
                // null stream for these versions.
                this.TOOLDIM = 0;
            }
            return TOOLDIM;
        }
        #region v2.2 and before Methods.
        /// <summary>
        /// Counts one parameter per input plus one more, so three inputs give 4; the version
        /// argument does not change the result.
        /// </summary>
        public int GetInputParamsNumber(string version)
        {
            TOOLINPUTPARAMSNUMBER = 1 + inputs.Count;

            return (TOOLINPUTPARAMSNUMBER);
        }

        /// <summary>
        /// Writes the Int32 length, the one-byte tool type, the name and then the version-specific
        /// body, starting at offset and leaving offset just past the last byte written. Any write
        /// failure throws; a false return from the body writer is passed on as false.
        /// </summary>
        public bool GetParamsAsStream(ref byte[] stream, ref int offset, string version)
        {
            if (stream == null || stream.Length < GetToolDim(version))
            {
                throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType);
            }
            int toolStart = offset;
            // The GetToolDim value written here is overwritten at the end with the length actually
            // written, so the stored length always matches the body even when the size estimate
            // does not.
            if (!ByteStreamUtilities.WriteUInt32LI(Convert.ToUInt32(GetToolDim(version)), ref stream, ref offset))
            { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            // Convert.ToByte throws OverflowException if the ToolType value is above 255.
            stream[offset++] = Convert.ToByte(((int)ToolType));
            if (!ByteStreamUtilities.WriteString(ToolName, ref stream, ref offset, version))
            { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }            

            bool bTestResult = false;
            if (InspVersion.CompareVersions(version, "3.0") < 0)
            {
                bTestResult = WriteToolInputParams_21(ref stream, ref offset);
            }
            else
            {
                bTestResult = WriteToolInputParams_30(ref stream, ref offset);
            }
            if (!bTestResult)
            {
                return false;
            }            
            // Counts the bytes after the 4-byte prefix: a tool that starts at offset 100 and ends
            // at 140 stores 40 - 4 = 36. A separate copy of the start offset is passed so that
            // writing the prefix does not move the caller's offset.
            int count = offset - toolStart - TOOLENDIM;
            int countOffSet = toolStart;
            if (!ByteStreamUtilities.WriteInt32LI(count, ref stream, ref countOffSet))
            {
                throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType);
            }
            return true;
        }

        /// <summary>
        /// Writes the 3.0 body in this order: name and input adjustable flags, input count and
        /// indices, X and Y position, result flag with its adjustable flag, the included-params
        /// adjustable flag, and the mask byte. ReadToolInputParams_30 reads the same fields in the
        /// same order.
        /// </summary>
        private bool WriteToolInputParams_30(ref byte[] stream, ref int offset)
        {
            if (stream == null) { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            if (!ByteStreamUtilities.BSWrite(Name_Adjustable, ref stream, ref offset)) { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            if (!ByteStreamUtilities.BSWrite(Input_Adjustable, ref stream, ref offset)) { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            // The count includes only inputs found in allowedInputs, and each of them gets an index
            // byte. Any other input is left out. The byte cast keeps
            // only the low 8 bits of counts above 255.
            if (!ByteStreamUtilities.BSWrite((byte)CountAllowedInputs(), ref stream, ref offset)) { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            // Walks inputs in list order and skips any input not in allowedInputs, which keeps the
            // number of index bytes equal to the count byte written above.
            foreach (LogicalTool tool in inputs)
            {
                if (allowedInputs.Contains(tool))
                {
                    if (!ByteStreamUtilities.BSWrite((byte)allowedInputs.IndexOf(tool), ref stream, ref offset))
                    { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
                }
            }
            // The double positions are cast to int, so any fractional part is dropped; 12.7 is
            // written as 12.
            if (!ByteStreamUtilities.BSWrite((int)TopLeftX, ref stream, ref offset))
            { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            if (!ByteStreamUtilities.BSWrite((int)TopLeftY, ref stream, ref offset))
            { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            if (!ByteStreamUtilities.BSWrite(GetResult_Adjustable, ref stream, ref offset))
            { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            if (!ByteStreamUtilities.BSWrite(GetResults, ref stream, ref offset))
            { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            if (!ByteStreamUtilities.BSWrite(IncludedParams_Adjustable, ref stream, ref offset))
            { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }


            // The mask is computed from ParamsList at write time, so it reflects the flags as they
            // are at that moment.
            if(!ByteStreamUtilities.BSWrite(GetBitMaskFromParamsList(), ref stream, ref offset))
            { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            
            return true;
        }

        /// <summary>
        /// Writes the pre-3.0 body: one count byte, one allowedInputs index byte per input, then X
        /// and Y as little-endian Int32.
        /// </summary>
        private bool WriteToolInputParams_21(ref byte[] stream, ref int offset)
        {
            if (stream == null)
            {
                throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType);
            }
            // Unlike the 3.0 writer, every input is counted here and an input missing from
            // allowedInputs throws instead of being skipped; Convert.ToByte throws
            // OverflowException for more than 255 inputs.
            stream[offset++] = Convert.ToByte(inputs.Count);
            foreach (LogicalTool tool in inputs)
            {
                if (allowedInputs.Contains(tool))
                {
                    int paramIndex = allowedInputs.IndexOf(tool);
                    stream[offset++] = Convert.ToByte(paramIndex);
                }
                else
                {
                    // Throws partway through the body, so bytes up to this point have already been
                    // written into the caller's buffer.
                    throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType);
                }
            }
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftX, ref stream, ref offset))
            { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftY, ref stream, ref offset))
            { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            return true;
        }

        /// <summary>
        /// Reads a block written by GetParamsAsStream for the same version: it checks the type
        /// byte, sets ToolName, loads the body, and finally checks that the number of bytes read
        /// after the prefix equals the stored length.
        /// </summary>
        public bool SetParamsFromStream(ref byte[] stream, ref int offset, string version)
        {
            if (stream == null) { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            int toolstart = offset;
            int dim = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out dim, ref stream, ref offset)) { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            if (Convert.ToInt32(stream[offset++]) != (int)WPFResourceLibrary.Shared.ToolType.NOR)
            {
                throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType);
            }
            String name = "";
            if (!ByteStreamUtilities.ReadString(out name, ref stream, ref offset)) { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            // ToolName is set before the body and length checks, so a later failure still leaves
            // the new name in place.
            this.ToolName = name;

            bool bTestResult = false;
            if (InspVersion.CompareVersions(version, "3.0") < 0)
            {
                bTestResult = ReadToolInputParams_21(ref stream, ref offset);
            }
            else
            {
                bTestResult = ReadToolInputParams_30(ref stream, ref offset);
            }
            if(!bTestResult)
            {
                return false;
            }
            
            // With the stored length 36 and a start at offset 100, reading must end at offset 140
            // (140 - 100 - 4 = 36); any other position means the format version does not match the
            // data, and the call throws.
            if (((offset - toolstart) - TOOLENDIM) != dim)
            {
                throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType);
            }
            return true;
        }


        /// <summary>
        /// Reads the 3.0 body in the order WriteToolInputParams_30 writes it, storing fields
        /// directly into the base-class members through out arguments.
        /// </summary>
        private bool ReadToolInputParams_30(ref byte[] stream, ref int offset)
        {
            if (stream == null) { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            if (!ByteStreamUtilities.BSRead(out Name_Adjustable, ref stream, ref offset)) { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            if (!ByteStreamUtilities.BSRead(out Input_Adjustable, ref stream, ref offset)) { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            byte inputNumber;
            if (!ByteStreamUtilities.BSRead(out inputNumber, ref stream, ref offset)) { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            // inputsPositions is cleared first, so it holds only the indices from this stream;
            // they are allowedInputs positions, not the input tools themselves.
            inputsPositions.Clear();
            for (int i = 0; i < inputNumber; i++)
            {
                byte inputIndex;
                if (!ByteStreamUtilities.BSRead(out inputIndex, ref stream, ref offset))
                {
                    throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType);
                }
                inputsPositions.Add(Convert.ToInt32(inputIndex));
            }
            int shapeX = 0;
            if (!ByteStreamUtilities.BSRead(out shapeX, ref stream, ref offset))
            { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            TopLeftX = (double)shapeX;
            int shapeY = 0;
            if (!ByteStreamUtilities.BSRead(out shapeY, ref stream, ref offset))
            { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            TopLeftY = (double)shapeY;
            if (!ByteStreamUtilities.BSRead(out this.GetResult_Adjustable, ref stream, ref offset))
            { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            if (!ByteStreamUtilities.BSRead(out this.getResults, ref stream, ref offset))
            { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            if (!ByteStreamUtilities.BSRead(out IncludedParams_Adjustable, ref stream, ref offset))
            { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            byte paramsMask;
            if (!ByteStreamUtilities.BSRead(out paramsMask, ref stream, ref offset))
            { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            // Replaces the flag of every BitParamsTable key in ParamsList with the bit read from
            // the mask.
            this.SetParamsListFromBitMask(paramsMask);
            return true;
        }

        /// <summary>
        /// Reads the pre-3.0 body: a raw count byte, that many index bytes, then X and Y as
        /// little-endian Int32 converted to double.
        /// </summary>
        private bool ReadToolInputParams_21(ref byte[] stream, ref int offset)
        {
            if (stream == null) { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            int paramsNumber = Convert.ToInt32(stream[offset++]);
            inputsPositions.Clear();
            for (int i = 0; i < paramsNumber; i++)
            {
                inputsPositions.Add(Convert.ToInt32(stream[offset++]));
            }
            int shapeX = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out shapeX, ref stream, ref offset)) { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            TopLeftX = (double)shapeX;
            int shapeY = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out shapeY, ref stream, ref offset)) { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            TopLeftY = (double)shapeY;
            return true;
        }

        /// <summary>
        /// Reads a full result block: it checks the type byte and that the name equals the current
        /// ToolName, then stores the Int32 status in IntResult. The stored length is read to move
        /// offset forward but is not compared with anything, and the counters are not changed.
        /// </summary>
        public bool SetResultFromStream(ref byte[] stream, ref int offset, string version)
        {
            if (stream == null) { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            int dim = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out dim, ref stream, ref offset)) { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            if (Convert.ToInt32(stream[offset++]) != (int)WPFResourceLibrary.Shared.ToolType.NOR)
            {
                throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType);
            }
            String name = "";
            if (!ByteStreamUtilities.ReadString(out name, ref stream, ref offset)) { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            if (!name.Equals(ToolName))
            {
                throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType);
            }
            // Moves past one byte without reading it, placing offset at the Int32 status.
            offset++;

            int resultStatus = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out resultStatus, ref stream, ref offset)) { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            IntResult = resultStatus;
            return true;
        }

        /// <summary>
        /// Reads a short result block with no length prefix: the type byte, a name that must match
        /// ToolName, the Int32 status and a double execution time. The counters then come from the
        /// stream for 3.0 and later, or are updated locally for older versions.
        /// </summary>
        public bool SetFastResultFromStream(ref byte[] stream, ref int offset, string version)
        {
            if (stream == null) { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            if (Convert.ToInt32(stream[offset++]) != (int)WPFResourceLibrary.Shared.ToolType.NOR)
            {
                throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType);
            }
            String name = "";
            if (!ByteStreamUtilities.ReadString(out name, ref stream, ref offset))
            { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            if (!name.Equals(ToolName))
            {
                throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType);
            }
            int resultStatus = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out resultStatus, ref stream, ref offset))
            { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            IntResult = resultStatus;
            Double time = 0.0;
            if (!ByteStreamUtilities.ReadDoubleLI(out time, ref stream, ref offset)) { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            ExecutionTime = time;

            // Version 3.0 and later sends the counters themselves, so ReadFastResult_30 replaces
            // the local values instead of adding to them.
            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                return ReadFastResult_30(ref stream, ref offset);
            }
            else
            {
                // Before 3.0 each fast result counts one part, and a status of 0 counts as a pass
                // while any other value counts as a fail; for example, statuses 0, 0, 3 give a
                // total of 3, 2 passes and 1 fail.
                PartCounter++;
                if (this.IntResult == 0)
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
        /// Reads from the stream: three little-endian Int32 counters in the
        /// order total, pass, fail.
        /// </summary>
        public bool ReadFastResult_30(ref byte[] stream, ref int offset)
        {
            // Each value is written straight into its counter field, so a failure on the second or
            // third read leaves the counters already read in place before the throw.
            if (!ByteStreamUtilities.ReadInt32LI(out PartCounter, ref stream, ref offset)) { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            if (!ByteStreamUtilities.ReadInt32LI(out PartPassCounter, ref stream, ref offset)) { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            if (!ByteStreamUtilities.ReadInt32LI(out PartFailCounter, ref stream, ref offset)) { throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType); }
            return true;
        }

        /// <summary>
        /// Chooses the XML writer by version: below 2.1 the _10 writer is used, which returns
        /// false; 2.1 up to 2.2 uses _20; 3.0 and later uses _30.
        /// </summary>
        public bool GetParamsAsXmlNode(ref XmlDocument xmlDocument, ref XmlElement bToolNode, string version)
        {
            if (InspVersion.CompareVersions(version, "2.1") < 0)
            {
                return GetParamsAsXmlNode_10(ref xmlDocument, ref bToolNode);
            }
            else
                if (InspVersion.CompareVersions(version, "2.2") <= 0)
            {
                return GetParamsAsXmlNode_20(ref xmlDocument, ref bToolNode);
            }
                else
                    if (InspVersion.CompareVersions(version, "3.0") >= 0)
                    {
                        return GetParamsAsXmlNode_30(ref xmlDocument, ref bToolNode);
                    }
            // Versions above 2.2 and below 3.0, such as 2.5, match no branch, and no XML is
            // written.
            return false;
        }

        /// <summary>
        /// Writes nothing and leaves the node unchanged; the false result tells the caller that no
        /// XML was produced for versions below 2.1.
        /// </summary>
        public bool GetParamsAsXmlNode_10(ref XmlDocument xmlDocument,ref XmlElement aToolNode)
        {
         
            return false;
        }

        /// <summary>
        /// Fills aToolNode with type, name and a params element holding an input_name entry per
        /// allowed input followed by shape_X and shape_Y; here Input_Adjustable is attached to the
        /// two shape entries and not to the inputs.
        /// </summary>
        public bool GetParamsAsXmlNode_20(ref XmlDocument xmlDocument, ref XmlElement aToolNode)
        {
            if (xmlDocument == null || aToolNode == null)
            {
                throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType);
            }
            // Existing children and attributes are removed so that repeated calls on the same
            // element do not pile up duplicate entries.
            if (aToolNode.ChildNodes.Count != 0)
            {
                aToolNode.RemoveAll();
            }
            XmlElement typeNode = xmlDocument.CreateElement(TypeNodeName);
            typeNode.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            aToolNode.AppendChild(typeNode);

            XmlElement nameNode = xmlDocument.CreateElement(NameNodeName);
            nameNode.InnerText = this._toolName;
            aToolNode.AppendChild(nameNode);

            XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
            aToolNode.AppendChild(paramsNode);
            // Inputs missing from allowedInputs are skipped without error, unlike the 2.1 stream
            // writer, which throws for them.
            foreach (LogicalTool tool in inputs)
            {
                if (allowedInputs.Contains(tool))
                {
                    int paramIndex = allowedInputs.IndexOf(tool);

                    XmlElement paramNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText, Convert.ToString(paramIndex));
                    paramsNode.AppendChild(paramNode);
                }
            }
            // Convert.ToString on a double formats with the current culture, so the decimal
            // separator in the file depends on the machine writing it.
            XmlElement parameterXNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument, 
                ShapeXNodeNameInnertext,   
                Convert.ToString(TopLeftX),
                Convert.ToString(Input_Adjustable));
            paramsNode.AppendChild(parameterXNode);
            XmlElement parameterYNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument,
                ShapeYNodeNameInnerText,
                Convert.ToString(TopLeftY),
                Convert.ToString(Input_Adjustable)); ;
            paramsNode.AppendChild(parameterYNode);
            return true;
        }

     

        /// <summary>
        /// Fills aToolNode with type, name, name_adjustable and a params element holding
        /// input_name, shape_X, shape_Y, get_results and included_params entries;
        /// LoadXmlInputParams_30 reads back each of these names.
        /// </summary>
        public bool GetParamsAsXmlNode_30(ref XmlDocument xmlDocument, ref XmlElement aToolNode)
        {
            if (xmlDocument == null || aToolNode == null)
            {
                throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType);
            }
            if (aToolNode.ChildNodes.Count != 0)
            {
                aToolNode.RemoveAll();
            }
            XmlElement typeNode = xmlDocument.CreateElement(TypeNodeName);
            typeNode.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            aToolNode.AppendChild(typeNode);

            XmlElement nameNode = xmlDocument.CreateElement(NameNodeName);
            nameNode.InnerText = this._toolName;
            aToolNode.AppendChild(nameNode);

            XmlElement nameAdjustableNode = xmlDocument.CreateElement(NameAdjustableNodeName);
            nameAdjustableNode.InnerText = this.Name_Adjustable.ToString();
            aToolNode.AppendChild(nameAdjustableNode);

            XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
            aToolNode.AppendChild(paramsNode);
            // Each allowed input carries the shared Input_Adjustable flag, so all input entries
            // show the same adjustable value.
            foreach (LogicalTool tool in inputs)
            {
                if (allowedInputs.Contains(tool))
                {
                    int paramIndex = allowedInputs.IndexOf(tool);

                    XmlElement paramNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText, Convert.ToString(paramIndex), Convert.ToString(Input_Adjustable));
                    paramsNode.AppendChild(paramNode);
                }
            }
            // In this format the shape entries are written without an adjustable value.
            XmlElement parameterXNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument, 
                ShapeXNodeNameInnertext,
                Convert.ToString(TopLeftX));
            paramsNode.AppendChild(parameterXNode);            
            
            XmlElement parameterYNode =  ByteStreamUtilities.CreateInputParamNode(
                xmlDocument, 
                ShapeYNodeNameInnerText,   
                Convert.ToString(TopLeftY));
            paramsNode.AppendChild(parameterYNode);

            // GetResults and its adjustable flag are written with Convert.ToString, giving "True"
            // or "False", which Convert.ToBoolean parses on load.
            XmlElement getResultsNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument,
                GetResultsNodeNameInnerText,
                Convert.ToString(GetResults),
                Convert.ToString(this.GetResult_Adjustable));
            paramsNode.AppendChild(getResultsNode);

            // The mask byte is written as a decimal number; a mask of 255 becomes "255", and
            // Convert.ToByte parses it back.
            XmlElement includedParamsNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument,
                IncludedParamsNodeNameInnerText,
                Convert.ToString(GetBitMaskFromParamsList()),
                Convert.ToString(this.IncludedParams_Adjustable));
            paramsNode.AppendChild(includedParamsNode);
            return true;
        }


        /// <summary>
        /// Loads the name, then name_adjustable for 3.0 and later, and then the param entries; a
        /// missing name or params element leads to NullReferenceException, while a missing
        /// name_adjustable is only logged.
        /// </summary>
        public bool SetParamsFromXmlNode(ref XmlElement bToolNode, string version)
        {
            if (bToolNode == null)
            {
                throw new SVSToolException(ErrorHandle.GetHandleToMessage("ERR_TOOLSET"), ToolType);
            }
            // GetElementsByTagName searches all descendants in document order, and param elements
            // also contain "name" children, so this relies on the tool-level name element coming
            // before params, as both writers place it.
            XmlElement nameNode = (XmlElement)bToolNode.GetElementsByTagName(NameNodeName).Item(0);
            this.ToolName = nameNode.InnerText;

            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                XmlElement NameAdjustable = (XmlElement)bToolNode.GetElementsByTagName(NameAdjustableNodeName).Item(0);
                if (NameAdjustable != null)
                {
                    this.Name_Adjustable = Convert.ToBoolean(NameAdjustable.InnerText);
                }
                else
                {
                    LogUtilities.NodeNotFoundMessage("NOR", NameAdjustableNodeName);
                }
            }

            // Collects every "param" element under the first params element, in document order.
            XmlNodeList ParamsList = ((XmlElement)bToolNode.GetElementsByTagName(ParamsNodeName).Item(0)).GetElementsByTagName(InputParamNodeName);
            // Every version up to 2.2, including those below 2.1, is read with the _20 loader,
            // although GetParamsAsXmlNode writes nothing for versions below 2.1; versions between
            // 2.2 and 3.0 return false.
            if (InspVersion.CompareVersions(version, "2.2") <= 0)
            {
                return LoadXmlInputParams_20(ParamsList);
            }
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                return LoadXmlInputParams_30(ParamsList);
            }
            return false;
            
        }

        /// <summary>
        /// Applies each param by its name: input_name appends a position, shape_X and shape_Y set
        /// the position, and any other name is logged and ignored. A param without a name or value
        /// element raises NullReferenceException.
        /// </summary>
        private bool LoadXmlInputParams_20(XmlNodeList paramList)
        {
            foreach (XmlNode paramNode in paramList)
            {
                XmlElement inputParamNameNode = (XmlElement)((XmlElement)paramNode).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement inputParamValueNode = (XmlElement)((XmlElement)paramNode).GetElementsByTagName(InputParamValueNodeName).Item(0);
                string inputParamName = inputParamNameNode.InnerText;
                string inputParamValue = inputParamValueNode.InnerText;

                if (inputParamName.Equals(ConnectedInputNodeNameInnerText))
                {
                    // Int32.Parse throws FormatException for non-numeric text; positions are
                    // appended to the list without clearing it first, unlike the stream readers.
                    inputsPositions.Add(Int32.Parse(inputParamValue));
                }
                else
                    if (inputParamName.Equals(ShapeXNodeNameInnertext))
                    {
                        this.TopLeftX = ByteStreamUtilities.DoubleParser(inputParamValue);
                    }
                    else
                        if (inputParamName.Equals(ShapeYNodeNameInnerText))
                        {
                            this.TopLeftY = ByteStreamUtilities.DoubleParser(inputParamValue);
                        }
                        else
                        {
                            LogUtilities.UnknownNodeFoundMessage("NOR", "2.1", inputParamName);
                        }
            }
            return true;
        }
        /// <summary>
        /// Handles the 3.0 param names; the adjustable element is optional, and when it is missing
        /// the value is still applied and the absence is logged.
        /// </summary>
        private bool LoadXmlInputParams_30(XmlNodeList paramList)
         {
            foreach (XmlNode paramNode in paramList)
            {
                XmlElement inputParamNameNode = (XmlElement)((XmlElement)paramNode).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement inputParamValueNode = (XmlElement)((XmlElement)paramNode).GetElementsByTagName(InputParamValueNodeName).Item(0);
                XmlElement inputParamAdjustableNode = (XmlElement)((XmlElement)paramNode).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);
                string inputParamName = inputParamNameNode.InnerText;
                string inputParamValue = inputParamValueNode.InnerText;
                // An empty string is kept when no adjustable element exists, but it is only
                // converted when that element is present, so Convert.ToBoolean never receives it.
                string inputParamAdjustable = "";
                if (inputParamAdjustableNode != null)
                {
                    inputParamAdjustable = inputParamAdjustableNode.InnerText;
                }

                if (inputParamName.Equals(ConnectedInputNodeNameInnerText))
                {
                    inputsPositions.Add(Int32.Parse(inputParamValue));
                    if (inputParamAdjustableNode != null)
                    {
                        // Input_Adjustable is shared by all inputs, so when input entries disagree
                        // the last one read sets the value.
                        this.Input_Adjustable = Convert.ToBoolean(inputParamAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("NOR", inputParamName + InputParamAdjustableNodeName);
                    }
                }
                else
                    if (inputParamName.Equals(ShapeXNodeNameInnertext))
                {
                    this.TopLeftX = ByteStreamUtilities.DoubleParser(inputParamValue);
                }
                else
                        if (inputParamName.Equals(ShapeYNodeNameInnerText))
                {
                    this.TopLeftY = ByteStreamUtilities.DoubleParser(inputParamValue);
                }
                        else
                            if (inputParamName.Equals(GetResultsNodeNameInnerText))
                            {
                                this.GetResults = Convert.ToBoolean(inputParamValue);
                                if (inputParamAdjustableNode != null)
                                {
                                    this.GetResult_Adjustable = Convert.ToBoolean(inputParamAdjustable);
                                }
                                else
                                {
                                    LogUtilities.NodeNotFoundMessage("NOR", inputParamName + InputParamAdjustableNodeName);
                                }
                            }
                            else 
                                if (inputParamName.Equals(IncludedParamsNodeNameInnerText))
                            {
                                // Convert.ToByte parses decimal text in the range 0 to 255 and
                                // throws otherwise; "3" sets both the toolName (0x01) and
                                // logicResult (0x02) flags.
                                byte mask = Convert.ToByte(inputParamValue);
                                SetParamsListFromBitMask(mask);
                                if (inputParamAdjustableNode != null)
                                {
                                    this.IncludedParams_Adjustable = Convert.ToBoolean(inputParamAdjustable);
                                }
                                else
                                {
                                    LogUtilities.NodeNotFoundMessage("NOR", inputParamName + InputParamAdjustableNodeName);
                                }
                            }
                            else
                            {
                                LogUtilities.UnknownNodeFoundMessage("NOR", "3.0", inputParamName);
                            }
            }
                return true;
        }
        #endregion v2.2 and before Methods.

        /// <summary>
        /// Returns two display strings, the tool name and a localized "tool type" label followed by
        /// the localized type name; the resource manager is created on each call.
        /// </summary>
        public string[] ToStringArray(CultureInfo culture)
        {
            ResourceManager resourceManager = new ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", this.GetType().Assembly);
            string[] retValues = new string[2];
            retValues[0] = ToolName;
            // ResourceManager.GetString returns null for a missing key, and string concatenation
            // treats null as empty, so a missing label leaves that part of the text blank.
            retValues[1] = resourceManager.GetString("inspParams_toolType", culture) + " " + resourceManager.GetString(ParamsTable.GetToolTypeAsString(ToolType), culture);

            return retValues;
        }
        /// <summary>
        /// Delegates to the single-argument overload and returns the same two strings.
        /// </summary>
        public string[] ToStringArray(CultureInfo culture, bool statistics)
        {
            return ToStringArray(culture);
        }

        /// <summary>
        /// Builds five display strings in this order: name, execution time in ms, passes with
        /// percentage, fails with percentage, and total parts.
        /// </summary>
        public string[] Statistics(CultureInfo culture)
        {
            ResourceManager resourceManager = new ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", this.GetType().Assembly);
            string[] returnValues = new string[5];
            double execTime = ExecutionTime;
            double passPercentage = 0.0;
            double failPercentage = 0.0;
            // With no parts counted both percentages stay 0, which avoids dividing by zero.
            if (PartCounter != 0)
            {
                passPercentage = Convert.ToDouble(PartPassCounter)/Convert.ToDouble(PartCounter)*100.0;
                failPercentage = Convert.ToDouble(PartFailCounter)/Convert.ToDouble(PartCounter)*100.0;
            }
            returnValues[0] = ToolName;
            returnValues[1] = String.Format("{0:0.00}", execTime) + " ms";
            // Convert.ToInt32 rounds halves to the nearest even number: 7 passes and 1 fail out of
            // 8 give 87.5 and 12.5, shown as 88% and 12%.
            returnValues[2] = PartPassCounter + " " + resourceManager.GetString("inspParams_partUnits", culture) + " ( " +
                              Convert.ToInt32(passPercentage) + "% )";
            returnValues[3] = PartFailCounter + " " + resourceManager.GetString("inspParams_partUnits", culture) + " ( " +
                              Convert.ToInt32(failPercentage) + "% )";
            returnValues[4] = (PartCounter) + " " + resourceManager.GetString("inspParams_partUnits", culture);
            return returnValues;
        }

        /// <summary>
        /// Always returns a new empty array, and the setter discards any value assigned to it.
        /// </summary>
        public string[] TALRONOR_Flags
        {
            get
            {
                return new string[0];
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns true for 2.1 and later and false for anything older; no stored data is changed.
        /// </summary>
        public bool ConvertVersion(string newVersion)
        {
            if (InspVersion.CompareVersions(newVersion, "2.1") >= 0)
            {
                return true;
            }

            return false;
        }
        #endregion 

        #region SVS specific methods
        /// <summary>
        /// Builds the included-params byte starting from 0xFF, applying MaskSet for each true
        /// ParamsList entry and MaskUnSet for each false one; bits without an entry in
        /// BitParamsTable keep their starting value.
        /// </summary>
        protected byte GetBitMaskFromParamsList()
        {
            byte mask = 0xFF;
            foreach (KeyValuePair<string, bool> param in base.ParamsList)
            {
                if (param.Value)
                {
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
        /// Writes one entry into ParamsList for each BitParamsTable key, adding missing keys and
        /// overwriting existing ones; keys in ParamsList that have no bit are left unchanged.
        /// </summary>
        protected void SetParamsListFromBitMask(byte mask)
        {
            foreach (string key in BitParamsTable.Keys)
            {
                base.ParamsList[key] = ByteStreamUtilities.MaskTest(mask, BitParamsTable[key]);
            }
        }
        #endregion
        #region Explicit Interface Implementations
        /// <summary>
        /// Returns the base-class dictionary itself, so changes made through the interface are the
        /// same entries read by GetBitMaskFromParamsList.
        /// </summary>
        Dictionary<string, bool> SVSInspectionElement.ParamsList
        {
            get { return base.ParamsList; }
        }
        #endregion
    }
}
