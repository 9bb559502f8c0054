/*
 * Converts a logical NAND tool's settings to and from a versioned binary stream and XML elements,
 * reads run results and pass/fail counters, and builds display and statistics strings. A binary
 * record is a 4-byte size, a type byte, the tool name and then a block whose layout depends on the
 * version; the writer patches the size last and the reader checks it last. Connected inputs are
 * written as indexes into allowedInputs and read back into inputsPositions. BitParamsTable maps
 * ParamsList keys to bit numbers, and both the stream and the XML carry the included parameters as
 * that one mask byte.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Text;
using VisionToolLibrary5;
using System.Globalization;
using System.Resources;
using WPFResourceLibrary.Shared;
using VisionToolLibrary5.Utils;
using SVSToolException = InspManagerDLL.SYMENIAToolException;

namespace InspManagerDLL
{
    /// <summary>
    /// Logical NAND element (tool) for SVSInspection
    /// </summary>
    public class SVSLogicalNAND : LogicalNAND, SVSInspectionElement
    {
        #region Constants

        /// <summary>
        /// Name of the name node of this tool
        /// </summary>
        private const string NameNodeName = "name";

        /// <summary>
        /// Name of the type node of this tool
        /// </summary>
        private const string TypeNodeName = "type";

        /// <summary>
        /// Name of the params node of this tool
        /// </summary>
        private const string ParamsNodeName = "params";

        /// <summary>
        /// Name of an input parameter of this tool
        /// </summary>
        private const string InputParamNodeName = "param";

        /// <summary>
        /// Name of the input param name node of this tool
        /// </summary>
        private const string InputParamNameNodeName = "name";

        /// <summary>
        /// Name of the input param value node of this tool
        /// </summary>
        private const string InputParamValueNodeName = "value";

        /// <summary>
        /// Name of the input param adjustable node of this tool
        /// </summary>
        private const string InputParamAdjustableNodeName = "adjustable";

        /// <summary>
        /// Name of the name_adjustable params node of this tool
        /// </summary>
        private const string NameAdjustableNodeName = "name_adjustable";

        /// <summary>
        /// Name of the connected input node of this tool
        /// </summary>
        private const string ConnectedInputNodeNameInnerText = "input_name";

        /// <summary>
        /// Name of the shape X node of this tool
        /// </summary>
        private const string ShapeXNodeNameInnertext = "shape_X";

        /// <summary>
        /// Name of the shape Y node of this tool
        /// </summary>
        private const string ShapeYNodeNameInnerText = "shape_Y";

        /// <summary>
        /// Name of the get_results parameter
        /// </summary>
        private const string GetResultsNodeNameInnerText = "get_results";

        /// <summary>
        /// Name of the included_params parameter
        /// </summary>
        private const string IncludedParamsNodeNameInnerText = "included_params";

        /// <summary>
        /// Size (in bytes) of the config data of this Tool
        /// </summary>
        private int TOOLDIM;

        /// <summary>
        /// Tool´s LenOffset correction constant
        /// </summary>
        private const int TOOLLENOFFSET = 0;

        /// <summary>Tool dimenssion offset</summary>
        private int TOOLENDIM = 4;

        /// <summary>
        /// GetInputParamsNumber overwrites this starting value every time it is called.
        /// </summary>
        private int TOOLINPUTPARAMSNUMBER = 10;

        /// <summary>
        /// Mapping of boolean properties (bool fields) to a certain position (bit number) in a byte
        /// </summary>
        protected Dictionary<string, byte> BitParamsTable;

        #endregion Constants

        #region Constructors

        public SVSLogicalNAND()
        {
            // The type byte that the stream readers check and the type name in the XML both come
            // from this value, so it must be set before any serialization.
            toolType = ToolType.LogicalNAND;

            // Every key in ParamsList must have an entry here. GetBitMaskFromParamsList looks each
            // key up with the indexer, which throws KeyNotFoundException for a missing key.
            BitParamsTable = new Dictionary<string, byte>();
            // The values are bit numbers passed to the ByteStreamUtilities mask helpers, not
            // masks.
            BitParamsTable.Add("toolName", 1);
            BitParamsTable.Add("logicResult", 2);
        }

        #endregion Constructors

        #region Methods

        #region Byte Stream methods

        #region Size

        /// <summary>
        /// Gets the size (in bytes) of the config data of this Tool.
        /// </summary>
        /// <returns>Size in bytes of the config data of the Tool</returns>
        public int GetToolDim(string version)
        {
            int retToolDim;

            // Versions from 2.1 up to but not including 3.0 use the one-byte-per-input layout.
            // Example: name "AB" (2 UTF-8 bytes) and 3 inputs gives 4+1+2+4+1+1+3+4+4 = 24.
            if ((InspVersion.CompareVersions(version, "2.1") >= 0) && (InspVersion.CompareVersions(version, "3.0") < 0))
            {
                TOOLDIM = 4 + 1 + UTF8Encoding.UTF8.GetBytes(ToolName).Length + 4 + 1 + 1 + inputs.Count + 4 + 4;
                retToolDim = TOOLDIM;
            }
            else
                if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                // Versions 3.0 and above use this formula. Example: name "AB" and 3 inputs gives
                // 4+1+2+4+1+2+4+6+5+5+4+4 = 42. GetParamsAsStream only uses this value for its
                // length check and for the first value it writes, which is later overwritten.
                TOOLDIM = 4 + 1 + UTF8Encoding.UTF8.GetBytes(ToolName).Length + 4 + 1 + 2 + 4 + 2 * inputs.Count + 5 + 5 + 4 + 4;
                retToolDim = TOOLDIM;
            }
            else
            {
                // Versions below 2.1 report 0, so the length check in GetParamsAsStream then only
                // rejects a null stream.
                retToolDim = 0;
                TOOLDIM = retToolDim;
            }

            return retToolDim;
        }

        public int GetInputParamsNumber(string version)
        {
            // Counts one entry for the type plus one per input, and ignores the version. Example:
            // 3 inputs gives 4.
            TOOLINPUTPARAMSNUMBER = 1/*type*/ + inputs.Count;
            return TOOLINPUTPARAMSNUMBER;
        }

        #endregion Size

        #region Writing

        /// <summary>
        /// Gets the parameters of this Tool in a Byte Stream structure
        /// </summary>
        /// <param name="stream">Byte Stream (array) to get the Tool parameters</param>
        /// <param name="offset">Offset to start getting Tool parameters in Byte Stream</param>
        /// <returns>True if successful, False if not</returns>
        public bool GetParamsAsStream(ref byte[] stream, ref int offset, string version)
        {
            // GetToolDim also resets TOOLDIM as a side effect, and it is called again on the next
            // line.
            if ((stream == null) || (stream.Length < GetToolDim(version)))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            int offsetInit = offset;
            // This first write only reserves the 4-byte prefix. Its value is replaced with the
            // measured size once the body has been written.
            if (!ByteStreamUtilities.WriteUInt32LI(System.Convert.ToUInt32(GetToolDim(version)), ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            stream[offset++] = System.Convert.ToByte(ToolType);
            // The name is written with its version-dependent string encoding. ReadString on the
            // read side has to consume exactly what this produces.
            if (!ByteStreamUtilities.WriteString(ToolName, ref stream, ref offset, version))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            bool retVal = false;
            // Every version below 3.0, including those below 2.1, gets the older layout.
            if (InspVersion.CompareVersions(version, "3.0") < 0)
                retVal = WriteToolInputParams_21(ref stream, ref offset);
            else
                retVal = WriteToolInputParams_30(ref stream, ref offset);

            if (!retVal)
                return false;

            // TOOLENDIM removes the prefix itself from the count. Example: if the whole record
            // took 24 bytes, the stored size is 20.
            int size = offset - offsetInit - TOOLENDIM;
            // The copy lets the prefix be rewritten at the record's start while the caller's
            // offset stays at the record's end, ready for the next tool.
            int curOffset = offsetInit;
            if (!ByteStreamUtilities.WriteInt32LI(size, ref stream, ref curOffset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            return true;
        }

        /// <summary>
        /// Gets the parameters of this Tools´ input params in a Byte Stream structure for Setup Manager of version 3.0
        /// </summary>
        /// <param name="stream">Byte Stream (array) to get the Tool parameters</param>
        /// <param name="offset">Offset to start getting Tool parameters in Byte Stream</param>
        /// <returns></returns>
        private bool WriteToolInputParams_30(ref byte[] stream, ref int offset)
        {
            if (stream == null)
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            // The field order in this method must match ReadToolInputParams_30 exactly, because
            // the reader uses no tags and depends only on position.
            if (!ByteStreamUtilities.BSWrite(Name_Adjustable, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            if (!ByteStreamUtilities.BSWrite(Input_Adjustable, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            // The reader takes this byte as the number of index bytes that follow. The loop below
            // writes one byte only for each input that is contained in allowedInputs.
            if (!ByteStreamUtilities.BSWrite((byte)CountAllowedInputs(), ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            // An input that is not found in allowedInputs is skipped here without an error. The
            // 2.1 writer throws in that case.
            foreach (LogicalTool tool in inputs)
            {
                if (allowedInputs.Contains(tool))
                {
                    // The byte cast keeps only the low 8 bits of the index.
                    if (!ByteStreamUtilities.BSWrite((byte)allowedInputs.IndexOf(tool), ref stream, ref offset))
                        throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));
                }
            }

            // The position is written as a whole int, so a fractional part does not survive a
            // write-and-read round trip.
            if (!ByteStreamUtilities.BSWrite((int)TopLeftX, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            if (!ByteStreamUtilities.BSWrite((int)TopLeftY, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            // The results flag, its adjustable flag and the mask byte go after the shape position,
            // and are read back in this same order.
            if (!ByteStreamUtilities.BSWrite(GetResult_Adjustable, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            if (!ByteStreamUtilities.BSWrite(GetResults, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            if (!ByteStreamUtilities.BSWrite(IncludedParams_Adjustable, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            // This is the byte built from ParamsList, with each mapped key's bit set or cleared
            // and every other bit left set.
            if (!ByteStreamUtilities.BSWrite(GetBitMaskFromParamsList(), ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            return true;
        }

        private bool WriteToolInputParams_21(ref byte[] stream, ref int offset)
        {
            if (stream == null)
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            // The count is inputs.Count. This holds only because the loop throws for any input not
            // found in allowedInputs, so every counted input gets its byte.
            stream[offset++] = System.Convert.ToByte(inputs.Count);
            foreach (LogicalTool tool in inputs)
            {
                if (allowedInputs.Contains(tool))
                {
                    int index = allowedInputs.IndexOf(tool);
                    // Convert.ToByte throws OverflowException for an index above 255, where a
                    // plain cast would not.
                    stream[offset++] = System.Convert.ToByte(index);
                }
                else
                    throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));
            }

            // The 2.1 layout writes the position through WriteInt32LI, while the 3.0 layout uses
            // BSWrite.
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftX, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftY, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            return true;
        }

        #endregion Writing

        #region Reading

        /// <summary>
        /// Sets the parameters of this Tool from a Byte Stream structure
        /// </summary>
        /// <param name="stream">Byte Stream (array) to read the Tool parameters from</param>
        /// <param name="offset">Offset to start reading Tool parameters from Byte Stream</param>
        /// <returns></returns>
        public bool SetParamsFromStream(ref byte[] stream, ref int offset, string version)
        {
            if (stream == null)
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            int offsetInit = offset;

            int size = 0;
            // This value is used only at the end, to confirm that the body consumed exactly this
            // many bytes.
            if (!ByteStreamUtilities.ReadInt32LI(out size, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            // A record that belongs to a different tool type is rejected before any field of this
            // tool is changed.
            if (System.Convert.ToInt32(stream[offset++]) != (byte)ToolType)
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            string tempStr = "";
            if (!ByteStreamUtilities.ReadString(out tempStr, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            // ToolName is assigned before the remaining fields are read. If a later check throws,
            // the name has already changed.
            ToolName = tempStr;

            bool retVal = false;
            // Versions below 3.0 are read with the older layout, which mirrors the choice made in
            // GetParamsAsStream.
            if (InspVersion.CompareVersions(version, "3.0") < 0)
                retVal = ReadToolInputParams_21(ref stream, ref offset);
            else
                retVal = ReadToolInputParams_30(ref stream, ref offset);

            if (!retVal)
                return false;

            // Bytes consumed after the 4-byte prefix must equal the stored size. By this point the
            // fields have already been assigned, so a mismatch throws with the tool partly
            // updated.
            if ((offset - offsetInit - TOOLENDIM) != size)
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            return true;
        }

        /// <summary>
        /// Sets the parameters of this Tools´ input params from a Byte Stream structure for Inspect Manager of version 3.0
        /// </summary>
        /// <param name="stream">Byte Stream (array) to read the Tool parameters from</param>
        /// <param name="offset">Offset to start reading Tool parameters from Byte Stream</param>
        /// <returns></returns>
        private bool ReadToolInputParams_30(ref byte[] stream, ref int offset)
        {
            if (stream == null)
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            if (!ByteStreamUtilities.BSRead(out Name_Adjustable, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            if (!ByteStreamUtilities.BSRead(out Input_Adjustable, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            byte numInputs = 0;
            if (!ByteStreamUtilities.BSRead(out numInputs, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            // The list is cleared first, so the stream replaces earlier positions instead of
            // adding to them.
            inputsPositions.Clear();
            for (int i = 0; i < numInputs; i++)
            {
                byte tempByte = 0;
                if (!ByteStreamUtilities.BSRead(out tempByte, ref stream, ref offset))
                    throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

                // Each byte is the index into allowedInputs that the writer stored. Only the
                // numbers are kept here.
                inputsPositions.Add(System.Convert.ToInt32(tempByte));
            }

            int tempInt = 0;
            if (!ByteStreamUtilities.BSRead(out tempInt, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            TopLeftX = tempInt;

            tempInt = 0;
            if (!ByteStreamUtilities.BSRead(out tempInt, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            TopLeftY = tempInt;

            if (!ByteStreamUtilities.BSRead(out GetResult_Adjustable, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            // This reads directly into the getResults field, while the writer took its value from
            // GetResults.
            if (!ByteStreamUtilities.BSRead(out getResults, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            if (!ByteStreamUtilities.BSRead(out IncludedParams_Adjustable, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            byte bitMask = 0;
            if (!ByteStreamUtilities.BSRead(out bitMask, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            // Only keys listed in BitParamsTable are updated in ParamsList. Bits with no mapped
            // key are ignored.
            SetParamsListFromBitMask(bitMask);

            return true;
        }

        private bool ReadToolInputParams_21(ref byte[] stream, ref int offset)
        {
            if (stream == null)
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            // Bytes are indexed directly without a helper, so a stream that is too short throws
            // IndexOutOfRangeException.
            int numInputs = System.Convert.ToInt32(stream[offset++]);
            // The stream replaces earlier positions, as it does in the 3.0 reader.
            inputsPositions.Clear();
            for (int i = 0; i < numInputs; i++)
            {
                inputsPositions.Add(System.Convert.ToInt32(stream[offset++]));
            }

            int tempInt = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempInt, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            TopLeftX = tempInt;

            tempInt = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempInt, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            TopLeftY = tempInt;
            return true;
        }

        #endregion Reading

        #region Results

        /// <summary>
        /// Sets the parameters of this Tool from a Byte Stream structure resulting from running operations
        /// </summary>
        /// <param name="stream">Byte Stream (array) to read the Tool parameters from</param>
        /// <param name="offset">Offset to start reading Tool parameters from Byte Stream</param>
        /// <returns></returns>
        public bool SetResultFromStream(ref byte[] stream, ref int offset, string version)
        {
            if (stream == null)
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            int size = 0;
            // The size is read only to move past the prefix. This method does not compare it with
            // the bytes consumed.
            if (!ByteStreamUtilities.ReadInt32LI(out size, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            if (System.Convert.ToInt32(stream[offset++]) != (byte)ToolType)
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            string tempStr = "";
            if (!ByteStreamUtilities.ReadString(out tempStr, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            // The result must carry the current ToolName. A result meant for another tool throws
            // and leaves IntResult unchanged.
            if (!tempStr.Equals(ToolName))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            // One byte after the name is skipped unread, before the 4-byte result.
            offset = offset + 1;

            int tempInt = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempInt, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            IntResult = tempInt;

            return true;
        }

        /// <summary>
        /// The fast record has no size prefix. It holds a type byte, the name, an int result and a
        /// double execution time, followed by counters on 3.0 and above.
        /// </summary>
        public bool SetFastResultFromStream(ref byte[] stream, ref int offset, string version)
        {
            if (stream == null)
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            if (System.Convert.ToInt32(stream[offset++]) != (byte)ToolType)
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            string tempStr = "";
            if (!ByteStreamUtilities.ReadString(out tempStr, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            if (!tempStr.Equals(ToolName))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            int tempInt = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out tempInt, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            IntResult = tempInt;

            double tempTime = 0;
            if (!ByteStreamUtilities.ReadDoubleLI(out tempTime, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            ExecutionTime = tempTime;

            // On 3.0 and above the counters are taken as absolute values from the stream. Below
            // 3.0 they are built up here, one call per part.
            if (InspVersion.CompareVersions(version, "3.0") >= 0)
                return ReadFastResult_30(ref stream, ref offset);
            else
            {
                // The counters grow with every call, so feeding the same fast result twice counts
                // that part twice. Example: IntResult 0 adds a pass, and 1 or -3 adds a fail.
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
        /// This overwrites all three counters with the values in the stream, in the order total,
        /// pass, fail, and does not add to what was held before.
        /// </summary>
        public bool ReadFastResult_30(ref byte[] stream, ref int offset)
        {
            if (!ByteStreamUtilities.ReadInt32LI(out PartCounter, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            if (!ByteStreamUtilities.ReadInt32LI(out PartPassCounter, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            if (!ByteStreamUtilities.ReadInt32LI(out PartFailCounter, ref stream, ref offset))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            return true;
        }

        #endregion Results

        #endregion Byte Stream methods

        #region XmlNode methods

        /// <summary>
        /// Gets the config data of this Tool in a XmlNode structure
        /// </summary>
        /// <param name="xmlDocument"></param>
        /// <param name="bToolNode"></param>
        /// <returns>True if successful, False if not</returns>
        public bool GetParamsAsXmlNode(ref System.Xml.XmlDocument xmlDocument, ref System.Xml.XmlElement bToolNode, string version)
        {
            // Versions below 2.1 go to a method that returns false. Versions from 2.1 through 2.2
            // use the 2.x layout, and 3.0 and above use the 3.0 layout.
            if (InspVersion.CompareVersions(version, "2.1") < 0)
                return GetParamsAsXmlNode_10(ref xmlDocument, ref bToolNode);
            else if (InspVersion.CompareVersions(version, "2.2") <= 0)
                return GetParamsAsXmlNode_20(ref xmlDocument, ref bToolNode);
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
                return GetParamsAsXmlNode_30(ref xmlDocument, ref bToolNode);

            // This is reached for versions above 2.2 and below 3.0, such as 2.5. It adds nothing
            // to the node.
            return false;
        }

        public bool GetParamsAsXmlNode_10(ref System.Xml.XmlDocument xmlDocument, ref System.Xml.XmlElement aToolNode)
        {
            // This returns false without touching the document or the node.
            return false;
        }

        public bool GetParamsAsXmlNode_20(ref System.Xml.XmlDocument xmlDocument, ref System.Xml.XmlElement aToolNode)
        {
            if ((xmlDocument == null) || (aToolNode == null))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            // XmlElement.RemoveAll drops the attributes as well as the children, so the node is
            // rebuilt from nothing.
            if (aToolNode.ChildNodes.Count != 0)
                aToolNode.RemoveAll();

            System.Xml.XmlElement xmlToolTypeNode = xmlDocument.CreateElement(TypeNodeName);
            xmlToolTypeNode.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            aToolNode.AppendChild(xmlToolTypeNode);

            System.Xml.XmlElement xmlToolNameNode = xmlDocument.CreateElement(NameNodeName);
            xmlToolNameNode.InnerText = _toolName;
            aToolNode.AppendChild(xmlToolNameNode);

            System.Xml.XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
            aToolNode.AppendChild(paramsNode);

            // In this layout the input entries carry no adjustable flag, while both shape entries
            // carry Input_Adjustable. The 3.0 writer does the opposite.
            foreach (LogicalTool tool in inputs)
            {
                if (allowedInputs.Contains(tool))
                {
                    int index = allowedInputs.IndexOf(tool);

                    // The value is the input's index in allowedInputs written as decimal text.
                    // Inputs not found there are left out.
                    System.Xml.XmlElement connectedInputNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText, System.Convert.ToString(index));
                    paramsNode.AppendChild(connectedInputNode);
                }
            }

            System.Xml.XmlElement shapeXNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, System.Convert.ToString(TopLeftX), System.Convert.ToString(Input_Adjustable));
            paramsNode.AppendChild(shapeXNode);

            System.Xml.XmlElement shapeYNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, System.Convert.ToString(TopLeftY), System.Convert.ToString(Input_Adjustable));
            paramsNode.AppendChild(shapeYNode);

            return true;
        }

        public bool GetParamsAsXmlNode_30(ref System.Xml.XmlDocument xmlDocument, ref System.Xml.XmlElement aToolNode)
        {
            if ((xmlDocument == null) || (aToolNode == null))
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            if (aToolNode.ChildNodes.Count != 0)
                aToolNode.RemoveAll();

            System.Xml.XmlElement xmlToolTypeNode = xmlDocument.CreateElement(TypeNodeName);
            xmlToolTypeNode.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            aToolNode.AppendChild(xmlToolTypeNode);

            // The literal has the same value as NameNodeName, and SetParamsFromXmlNode looks up
            // this element by NameNodeName.
            System.Xml.XmlElement xmlToolNameNode = xmlDocument.CreateElement("name");
            xmlToolNameNode.InnerText = _toolName;
            aToolNode.AppendChild(xmlToolNameNode);

            // The name's adjustable flag is a direct child of the tool node, outside params.
            // SetParamsFromXmlNode reads it from the same place.
            System.Xml.XmlElement adjnameNode = xmlDocument.CreateElement(NameAdjustableNodeName);
            adjnameNode.InnerText = Name_Adjustable.ToString();
            aToolNode.AppendChild(adjnameNode);

            System.Xml.XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
            aToolNode.AppendChild(paramsNode);

            foreach (LogicalTool tool in inputs)
            {
                if (allowedInputs.Contains(tool))
                {
                    int index = allowedInputs.IndexOf(tool);

                    // Each connected input carries Input_Adjustable. On load, the flag on the last
                    // input read is the one that remains.
                    System.Xml.XmlElement connectedInputNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText, System.Convert.ToString(index), System.Convert.ToString(Input_Adjustable));
                    paramsNode.AppendChild(connectedInputNode);
                }
            }

            System.Xml.XmlElement shapeXNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, System.Convert.ToString(TopLeftX));
            paramsNode.AppendChild(shapeXNode);

            System.Xml.XmlElement shapeYNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, System.Convert.ToString(TopLeftY));
            paramsNode.AppendChild(shapeYNode);

            System.Xml.XmlElement getResultsNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, GetResultsNodeNameInnerText, System.Convert.ToString(GetResults), System.Convert.ToString(GetResult_Adjustable));
            paramsNode.AppendChild(getResultsNode);

            // The mask byte is written as decimal text, and LoadXmlInputParams_30 reads it back
            // with Convert.ToByte.
            System.Xml.XmlElement includedParamsNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, IncludedParamsNodeNameInnerText, System.Convert.ToString(GetBitMaskFromParamsList()), System.Convert.ToString(IncludedParams_Adjustable));
            paramsNode.AppendChild(includedParamsNode);

            return true;
        }

        /// <summary>
        /// Sets the config data of this Tool from a XmlNode structure
        /// </summary>
        /// <param name="bToolNode"></param>
        /// <returns>True if successful, False if not</returns>
        public bool SetParamsFromXmlNode(ref System.Xml.XmlElement bToolNode, string version)
        {
            if (bToolNode == null)
                throw (new SVSToolException(TextResources.ErrorMsgGeneralSVSToolException, ToolType));

            // GetElementsByTagName searches all descendants in document order. The tool's own name
            // element is appended before params, so in the layout written here it comes before any
            // name element inside a param. If none exists, Item(0) returns null and the next line
            // throws NullReferenceException.
            System.Xml.XmlElement xmlToolNameNode = (System.Xml.XmlElement)bToolNode.GetElementsByTagName(NameNodeName).Item(0);
            ToolName = xmlToolNameNode.InnerText;

            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                System.Xml.XmlElement xmlNameAdjNode = (System.Xml.XmlElement)bToolNode.GetElementsByTagName(NameAdjustableNodeName).Item(0);

                // A missing flag is logged and the current Name_Adjustable is kept, so older 3.0
                // files still load.
                if (xmlNameAdjNode != null)
                    Name_Adjustable = System.Convert.ToBoolean(xmlNameAdjNode.InnerText);
                else
                    LogUtilities.NodeNotFoundMessage("NAND", NameAdjustableNodeName);
            }

            // A missing params element leaves paramsNode null, and the next line then throws.
            System.Xml.XmlElement paramsNode = (System.Xml.XmlElement)bToolNode.GetElementsByTagName(ParamsNodeName).Item(0);
            System.Xml.XmlNodeList paramList = paramsNode.GetElementsByTagName(InputParamNodeName);

            // Every version up to 2.2, including those below 2.1, loads with the 2.x reader.
            // Versions between 2.2 and 3.0 return false without reading any params.
            if (InspVersion.CompareVersions(version, "2.2") <= 0)
                return LoadXmlInputParams_20(paramList);
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
                return LoadXmlInputParams_30(paramList);

            return false;
        }

        private bool LoadXmlInputParams_20(System.Xml.XmlNodeList paramList)
        {
            foreach (System.Xml.XmlNode tempParamListItem in paramList)
            {
                // A param without a name or value element makes the InnerText read below throw
                // NullReferenceException.
                System.Xml.XmlElement xmlParamNameNode = (System.Xml.XmlElement)((System.Xml.XmlElement)tempParamListItem).GetElementsByTagName(InputParamNameNodeName).Item(0);
                System.Xml.XmlElement xmlParamValueNode = (System.Xml.XmlElement)((System.Xml.XmlElement)tempParamListItem).GetElementsByTagName(InputParamValueNodeName).Item(0);

                string name = xmlParamNameNode.InnerText;
                string paramValue = xmlParamValueNode.InnerText;

                if (name.Equals(ConnectedInputNodeNameInnerText))
                {
                    // Positions are appended here, and this method does not clear the list first
                    // the way the stream readers do. A non-numeric value throws FormatException
                    // from int.Parse.
                    inputsPositions.Add(int.Parse(paramValue));
                }
                else
                    if (name.Equals(ShapeXNodeNameInnertext))
                {
                    TopLeftX = ByteStreamUtilities.DoubleParser(paramValue);
                }
                else
                        if (name.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(paramValue);
                }
                else
                    LogUtilities.UnknownNodeFoundMessage("NAND", "2.1", name);
            }

            return true;
        }

        private bool LoadXmlInputParams_30(System.Xml.XmlNodeList paramList)
        {
            foreach (System.Xml.XmlNode tempParamListItem in paramList)
            {
                System.Xml.XmlElement xmlParamNameNode = (System.Xml.XmlElement)((System.Xml.XmlElement)tempParamListItem).GetElementsByTagName(InputParamNameNodeName).Item(0);
                System.Xml.XmlElement xmlParamValueNode = (System.Xml.XmlElement)((System.Xml.XmlElement)tempParamListItem).GetElementsByTagName(InputParamValueNodeName).Item(0);
                // The adjustable element is optional. When it is absent, paramAdj stays empty and
                // the matching flag keeps its current value.
                System.Xml.XmlElement xmlParamAdjNode = (System.Xml.XmlElement)((System.Xml.XmlElement)tempParamListItem).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

                string name = xmlParamNameNode.InnerText;
                string paramValue = xmlParamValueNode.InnerText;
                string paramAdj = "";

                if (xmlParamAdjNode != null)
                    paramAdj = xmlParamAdjNode.InnerText; ;



                if (name.Equals(ConnectedInputNodeNameInnerText))
                {
                    inputsPositions.Add(int.Parse(paramValue));

                    // Each connected input overwrites Input_Adjustable. Example: inputs with
                    // "True" and then "False" leave it False.
                    if (xmlParamAdjNode != null)
                        Input_Adjustable = System.Convert.ToBoolean(paramAdj);
                    else
                        LogUtilities.NodeNotFoundMessage("NAND", name + InputParamAdjustableNodeName);
                }
                else
                    if (name.Equals(ShapeXNodeNameInnertext))
                {
                    TopLeftX = ByteStreamUtilities.DoubleParser(paramValue);
                }
                else
                        if (name.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(paramValue);
                }
                else if (name.Equals(GetResultsNodeNameInnerText))
                {
                    // Convert.ToBoolean accepts only "True" or "False" in any letter case, and
                    // throws FormatException for anything else.
                    GetResults = System.Convert.ToBoolean(paramValue);

                    if (xmlParamAdjNode != null)
                        GetResult_Adjustable = System.Convert.ToBoolean(paramAdj);
                    else
                        LogUtilities.NodeNotFoundMessage("NAND", name + InputParamAdjustableNodeName);
                }
                else if (name.Equals(IncludedParamsNodeNameInnerText))
                {
                    // Convert.ToByte accepts decimal text from 0 to 255. It throws
                    // OverflowException above that range and FormatException for text that is not
                    // a number.
                    byte bitMask = System.Convert.ToByte(paramValue);
                    SetParamsListFromBitMask(bitMask);

                    if (xmlParamAdjNode != null)
                        IncludedParams_Adjustable = System.Convert.ToBoolean(paramAdj);
                    else
                        LogUtilities.NodeNotFoundMessage("NAND", name + InputParamAdjustableNodeName);
                }
                else
                    LogUtilities.UnknownNodeFoundMessage("NAND", "3.0", name);
            }

            return true;
        }

        #endregion XmlNode methods

        #region ToString methods

        /// <summary>
        /// Gets a string representation of this tool
        /// </summary>
        /// <param name="culture">The culture to get the string representation of this tool</param>
        /// <returns>The string representation of this tool</returns>
        public string[] ToStringArray(CultureInfo culture)
        {
            // The labels are looked up in the resource set embedded in this tool's own assembly.
            ResourceManager LabelManager = new ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", GetType().Assembly);
            // The result has two entries: the tool name, and the localized type label joined by a
            // space to the localized name of the tool type. A missing resource gives null, which
            // concatenates as empty text.
            string[] ret = { ToolName, LabelManager.GetString("inspParams_toolType", culture) + " " + LabelManager.GetString(ParamsTable.GetToolTypeAsString(ToolType), culture) };

            return ret;
        }

        /// <summary>
        /// The statistics flag is ignored, and the result is the same two-entry array.
        /// </summary>
        public string[] ToStringArray(CultureInfo culture, bool statistics)
        {
            return ToStringArray(culture);
        }

        public string[] Statistics(CultureInfo culture)
        {
            ResourceManager LabelManager = new ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", GetType().Assembly);
            string[] ret = new string[5];

            double tempTime = ExecutionTime;
            double partPassCounterPorcent = 0;
            double partFailCounterPorcent = 0;

            // Both percentages stay 0 when no parts have been counted, which avoids dividing by
            // zero.
            if (PartCounter != 0)
            {
                // Example: 8 passes out of 10 parts gives 80, and 1 out of 3 gives 33.33, which
                // Convert.ToInt32 rounds to 33. Convert.ToInt32 rounds halves to even, so 2.5
                // becomes 2.
                partPassCounterPorcent = System.Convert.ToDouble(PartPassCounter) / System.Convert.ToDouble(PartCounter) * 100;
                partFailCounterPorcent = System.Convert.ToDouble(PartFailCounter) / System.Convert.ToDouble(PartCounter) * 100;
            }

            ret[0] = ToolName;
            // String.Format without a provider uses the current thread culture for the decimal
            // separator, not the culture argument.
            ret[1] = String.Format("{0:0.00}", tempTime) + " ms";
            ret[2] = PartPassCounter + " " + LabelManager.GetString("inspParams_partUnits", culture) + " ( " + System.Convert.ToInt32(partPassCounterPorcent) + "% )";
            ret[3] = PartFailCounter + " " + LabelManager.GetString("inspParams_partUnits", culture) + " ( " + System.Convert.ToInt32(partFailCounterPorcent) + "% )";
            ret[4] = PartCounter + " " + LabelManager.GetString("inspParams_partUnits", culture);

            return ret;
        }

        #endregion ToString methods

        #region Backwards compatibility methods

        /// <summary>
        /// The getter always returns a new empty array, and the setter discards its value.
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
        /// This returns true for any version from 2.1 upward and false below that. It changes no
        /// state.
        /// </summary>
        public bool ConvertVersion(string newVersion)
        {
            if (InspVersion.CompareVersions(newVersion, "2.1") >= 0)
                return true;

            return false;
        }

        #endregion Backwards compatibility methods

        #region Parameters methods

        protected byte GetBitMaskFromParamsList()
        {
            // The mask starts with every bit set, so bits that no key in BitParamsTable maps stay
            // 1 in the result.
            byte ret = 0b_11111111;

            // Each ParamsList entry sets or clears its mapped bit. A key that is missing from
            // BitParamsTable throws KeyNotFoundException.
            foreach (KeyValuePair<string, bool> pair in ParamsList)
            {
                if (pair.Value == true)
                    ByteStreamUtilities.MaskSet(ref ret, BitParamsTable[pair.Key]);
                else
                    ByteStreamUtilities.MaskUnSet(ref ret, BitParamsTable[pair.Key]);
            }

            return ret;
        }

        protected void SetParamsListFromBitMask(byte mask)
        {
            // Only BitParamsTable keys are visited. The indexer assignment adds a key that
            // ParamsList lacks and overwrites one it already has.
            foreach (string key in BitParamsTable.Keys)
            {
                ParamsList[key] = ByteStreamUtilities.MaskTest(mask, BitParamsTable[key]);
            }
        }

        #endregion Parameters methods

        #endregion Methods

        /// <summary>
        /// This explicit interface implementation exposes the ParamsList member that the class
        /// inherits, under SVSInspectionElement.ParamsList.
        /// </summary>
        Dictionary<string, bool> InspManagerDLL.SVSInspectionElement.ParamsList
        {
            get
            {
                return ParamsList;
            }
        }
    }
}
