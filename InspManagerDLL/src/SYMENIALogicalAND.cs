/*
 * Saves and restores an AND logic tool's settings, both to a versioned binary stream and to an XML
 * element, reads its runtime results, and builds its display and statistics strings. A binary
 * block is a 4-byte length field, a type byte, the name and then a parameter section whose layout
 * depends on the version. The length is first written as a placeholder and then overwritten once
 * the real size is known, and the reader checks the same size. Included-parameter flags travel as
 * one mask byte, converted to and from ParamsList through BitParamsTable. Input links are stored
 * as positions within allowedInputs, and reading fills inputsPositions rather than the tool list.
 */
using System;
using System.Collections.Generic;
using System.Text;

using VisionToolLibrary5;
using System.Xml;
using VisionToolLibrary5.Utils;

using WPFResourceLibrary.Shared;
using SYMENIAInspectionElement = InspManagerDLL.SVSInspectionElement;

namespace InspManagerDLL
{
    /// <summary>
    /// Stream failures reported by ByteStreamUtilities become SYMENIAToolException with an empty
    /// message. A false return comes only from version dispatch that finds no matching layout.
    /// </summary>
    public class SYMENIALogicalAND : LogicalAND, SYMENIAInspectionElement
    {               
        /// <summary>
        /// Added at the front of both size formulas in GetToolDim; being zero, it leaves both sums
        /// unchanged.
        /// </summary>
        private const int TOOLLENOFFSET = 0;
        #region Constants
        //Clauses Xml Node names
        private const String NameNodeName = "name";
        private const String TypeNodeName = "type";
        private const String ParamsNodeName = "params";

        //Conditions Xml Node names
        private const String InputParamNodeName = "param";
        /// <summary>
        /// Same tag text as NameNodeName, so a descendant search for "name" under a tool element
        /// also matches the name child of every param node; SetParamsFromXmlNode relies on the
        /// tool's own name element coming first in document order.
        /// </summary>
        private const String InputParamNameNodeName = "name";
        private const String InputParamValueNodeName = "value";
        private const String InputParamAdjustableNodeName = "adjustable";
        private const String NameAdjustableNodeName = "name_adjustable";
        private const String ConnectedInputNodeNameInnerText = "input_name";
        private const String ShapeXNodeNameInnertext = "shape_X";
        private const String ShapeYNodeNameInnerText = "shape_Y";
        private const String GetResultsNodeNameInnerText = "get_results";
        private const String IncludedParamsNodeNameInnerText = "included_params";
        #endregion
        /// <summary>
        /// Overwritten on every GetToolDim call, which then returns it.
        /// </summary>
        private int TOOLDIM;
        /// <summary>
        /// Size of the length field at the start of a tool block; it is subtracted from the bytes
        /// consumed so that the stored length covers only what follows that field.
        /// </summary>
        private int TOOLENDIM = 4;
        /// <summary>
        /// Starts at 10 but is replaced by 1 + inputs.Count whenever GetInputParamsNumber runs.
        /// </summary>
        private int TOOLINPUTPARAMSNUMBER = 10;

        /// <summary>
        /// Maps each included-parameter key to the value passed to the ByteStreamUtilities mask
        /// helpers; only the keys listed here are ever restored from a mask.
        /// </summary>
        protected Dictionary<String, byte> BitParamsTable;

        #region SYMENIAInspection Members

        /// <summary>
        /// Fixes the tool type to AND, which every stream reader checks against the type byte, and
        /// registers the two maskable parameters.
        /// </summary>
        public SYMENIALogicalAND()
        {
            this.toolType = WPFResourceLibrary.Shared.ToolType.AND;
            BitParamsTable = new Dictionary<string, byte>();
            BitParamsTable.Add("toolName", 1);
            BitParamsTable.Add("logicResult", 2);
        }
        /// <summary>
        /// Get the dimension of the tool for the given inspection format version
        /// </summary>
        /// <param name="version">Inspection format version</param>
        /// <returns></returns>
        public int GetToolDim(String version)
        {
            // From 2.1 up to but not including 3.0 the older layout applies; 3.0 and later use the
            // second formula.
            if (InspVersion.CompareVersions(version, "2.1") >= 0 && InspVersion.CompareVersions(version, "3.0") < 0) 
            {

                // Example: a name of 4 UTF-8 bytes and 2 inputs gives 0+1+(4+4)+4+1+1+2+4+4 = 25.
                TOOLDIM = ( (TOOLLENOFFSET)             // Tool offset
                            + 1                                     // Tool type
                            + ( 4                                   // Name length
                                + Encoding.UTF8.GetBytes(this.ToolName).Length) // Name
                            + 4                                     // Length of parameters
                            + 1                                     // Number of inputs
                            + 1                                     // Signals
                            + inputs.Count                          // Input numbers of each connected tool
                            + 4                                     // float ShapeX
                            + 4                                     // float ShapeY
                    );
            } 
            else if(InspVersion.CompareVersions(version, "3.0")>= 0)
            {

                // Two bytes are counted per input here. Example with the same 4-byte name and 2
                // inputs: 0+1+(4+4)+4+1+2+4+4+5+5+4+4 = 42.
                TOOLDIM = ( (TOOLLENOFFSET)             // Tool offset
                            + 1                                     // Tool type
                            + ( 4                                   // Name length
                            + Encoding.UTF8.GetBytes(this.ToolName).Length) // Name
                            + 4
                            + 1                                     // Signals
                            + 2                                     // Name_adjustable + Input_adjustable i.e. two boolean adjustable flags
                            + 4                                     // Number of inputs
                            + 2 * inputs.Count                      // Input numbers of each connected tool + NEW ID
                            + 5
                            + 5
                            + 4
                            + 4
                    );
            }
            else
            {
                // Versions below 2.1 have no size formula, so zero is returned.
                TOOLDIM = 0;
            }



            return TOOLDIM;
        }

        public int GetInputParamsNumber(String version)
        {

            // The version argument is not consulted; the count is one plus the number of connected
            // inputs, so 3 inputs give 4.
            TOOLINPUTPARAMSNUMBER = 1 + inputs.Count;
            return TOOLINPUTPARAMSNUMBER;
        
        }



        /// <summary>
        /// Writes one tool block starting at offset and leaves offset just past it, ready for the
        /// next tool's block.
        /// </summary>
        public bool GetParamsAsStream(ref byte[] stream, ref int offset, String version)
        {

            // The check uses the size estimate from GetToolDim, which is recomputed on each call.
            if (stream == null || stream.Length < GetToolDim(version))
            {
                throw new SYMENIAToolException("", toolType);
            }

            // Remembers where the length field starts so it can be overwritten once the block has
            // been written.
            int tempOffset = offset;


            // Writes the estimate as a placeholder so that the later fields land at their final
            // offsets; the value is replaced at the end.
            if (!ByteStreamUtilities.WriteUInt32LI(Convert.ToUInt32(GetToolDim(version)), ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }


            // SetParamsFromStream and the result readers compare this byte against ToolType.AND.
            stream[offset++] = Convert.ToByte(WPFResourceLibrary.Shared.ToolType.AND);


            if (!ByteStreamUtilities.WriteString(this.ToolName, ref stream, ref offset, version))
            {
                throw new SYMENIAToolException("", toolType);
            }

            bool ret = false;

            // Every version below 3.0, including ones below 2.1, uses the older layout.
            if (InspVersion.CompareVersions(version, "3.0") < 0)
            {
                ret = WriteToolInputParams_21(ref stream, ref offset);
            }
            else
            {
                ret = WriteToolInputParams_30(ref stream, ref offset);
            }

            if (!ret)
            {
                return (false);
            }

            // Measures what was actually written: bytes from the start of the block to the current
            // offset, minus the 4-byte length field. Example: a block starting at 100 and ending
            // at 125 stores 125 - 100 - 4 = 21.
            int toolParamsDim = offset - tempOffset - TOOLENDIM;

            // This write advances tempOffset, while offset stays at the end of the block for the
            // caller.
            if (!ByteStreamUtilities.WriteInt32LI(toolParamsDim, ref stream, ref tempOffset))
            {
                throw new SYMENIAToolException("", toolType);
            }

            return true;
        }

        private bool WriteToolInputParams_30(ref byte[] stream, ref int offset)
        {

            if (stream == null)
            {
                throw new SYMENIAToolException("", toolType);
            }



            //field for name and input adjustable
            if(!ByteStreamUtilities.BSWrite(this.Name_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }

            // Name_Adjustable, written just before, must stay ahead of Input_Adjustable, the order
            // ReadToolInputParams_30 expects.
            if (!ByteStreamUtilities.BSWrite(this.Input_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }

            //number of inputs
            if (!ByteStreamUtilities.BSWrite((byte)CountAllowedInputs(), ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }              
            
            // Inputs missing from allowedInputs are skipped here, and the count byte above counts
            // only the inputs written, so the reader stays aligned with the index bytes.
            foreach (LogicalTool aTool in inputs)
            {
                if (allowedInputs.Contains(aTool))
                {                    
                    // The index is cast with (byte), which wraps silently above 255, whereas the
                    // 2.1 writer's Convert.ToByte throws OverflowException.
                    if (!ByteStreamUtilities.BSWrite((byte)allowedInputs.IndexOf(aTool), ref stream, ref offset))
                    {
                        throw new SYMENIAToolException("", toolType);
                    }                    
                }
            }

            // Coordinates are cast to Int32 before writing; the reader assigns them back from int
            // values.
            if (!ByteStreamUtilities.BSWrite((Int32)this.TopLeftX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }

            if (!ByteStreamUtilities.BSWrite((Int32)this.TopLeftY, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }


            // The remaining fields pair a value with its adjustable flag, in this order: results
            // flag, results value, included-params flag, then the mask byte from
            // GetBitMaskFromParamsList.
            if (!ByteStreamUtilities.BSWrite(this.GetResult_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }

            if (!ByteStreamUtilities.BSWrite(this.GetResults, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }


            if (!ByteStreamUtilities.BSWrite(this.IncludedParams_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }

            if (!ByteStreamUtilities.BSWrite(GetBitMaskFromParamsList(), ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }
        

            return true;
        }



        private bool WriteToolInputParams_21(ref byte[] stream, ref int offset)
        {
          
            if (stream == null)
            {
                throw new SYMENIAToolException("", toolType);
            }

            // Here the count covers all inputs, and it stays equal to the index bytes written
            // because any input outside allowedInputs throws below instead of being skipped.
            // Convert.ToByte throws OverflowException for more than 255 inputs.
            stream[offset++]= Convert.ToByte(inputs.Count);
            
            foreach (LogicalTool aTool in inputs)
            {
                if (allowedInputs.Contains(aTool))
                {
                    int index = allowedInputs.IndexOf(aTool);
                    stream[offset++] = Convert.ToByte(index);
                }
                else
                {
                    throw new SYMENIAToolException("", toolType);
                }
            }

            // The shape position follows the index bytes as two Int32 values, which
            // ReadToolInputParams_21 reads back in the same order.
            if (!ByteStreamUtilities.WriteInt32LI((Int32)this.TopLeftX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }

            if (!ByteStreamUtilities.WriteInt32LI((Int32)this.TopLeftY, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }

            return true;
        }

        private bool ReadToolInputParams_30(ref byte[] stream, ref int offset)
        {
          
            if (stream == null)
            {
                throw new SYMENIAToolException("", toolType);
            }

            // Fields are read in exactly the order WriteToolInputParams_30 writes them; reordering
            // either side breaks the other.
            if (!ByteStreamUtilities.BSRead(out this.Name_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }
            if (!ByteStreamUtilities.BSRead(out Input_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }

            byte numberOfInputs = new byte();

            if (!ByteStreamUtilities.BSRead(out numberOfInputs, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }

            // Cleared first, so a reload replaces the stored positions instead of adding to them;
            // the values are indexes within allowedInputs as written.
            inputsPositions.Clear();

            for (int i = 0; i < numberOfInputs; i++)
            {
                byte tempInputPosition = new byte();
                if (!ByteStreamUtilities.BSRead(out tempInputPosition, ref stream, ref offset))
                {
                    throw new SYMENIAToolException("", toolType);
                }
                inputsPositions.Add(Convert.ToInt32(tempInputPosition));
            }

            int x = 0;
            if (!ByteStreamUtilities.BSRead(out x, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }
            this.TopLeftX = x;
            int y = 0;
            if (!ByteStreamUtilities.BSRead(out y, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }
            this.TopLeftY = y;

            if (!ByteStreamUtilities.BSRead(out this.GetResult_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }
          
            // Writes straight into the getResults field, while the writer reads the GetResults
            // property.
            if (!ByteStreamUtilities.BSRead(out this.getResults, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }

            if (!ByteStreamUtilities.BSRead(out IncludedParams_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }

            byte tempParamsMask = new byte();
            if (!ByteStreamUtilities.BSRead(out tempParamsMask, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }

            // Only keys in BitParamsTable are updated from the mask.
            SetParamsListFromBitMask(tempParamsMask);

            return true;
        }

        private bool ReadToolInputParams_21(ref byte[] stream, ref int offset)
        {

            if (stream == null)
            {
                throw new SYMENIAToolException("", toolType);
            }

            // Raw bytes are read without length checks, so a truncated stream surfaces as
            // IndexOutOfRangeException rather than SYMENIAToolException.
            int numberOfInputs = Convert.ToInt32( stream[offset++]);


            inputsPositions.Clear();

            for (int i = 0; i < numberOfInputs; i++)
            {

                inputsPositions.Add(Convert.ToInt32(stream[offset++]));
            }

            int x = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out x, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }
            this.TopLeftX = x;
            int y = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out y, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }
            this.TopLeftY = y;

            return true;
        }

        /// <summary>
        /// Reverse of GetParamsAsStream: reads one block from offset and leaves offset just past
        /// it.
        /// </summary>
        public bool SetParamsFromStream(ref byte[] stream, ref int offset, String version)
        {
            if (stream == null)
            {
                throw new SYMENIAToolException("", toolType);
            }


            // Start of the block, used at the end to check that the bytes consumed match the
            // stored length.
            int temp = offset;

            int toolDim = 0;

            if (!ByteStreamUtilities.ReadInt32LI(out toolDim, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }


            // The type byte sits right after the length field; a block of any other tool type is
            // rejected.
            int toolTypeInt = Convert.ToInt32(stream[offset++]);

            if (toolTypeInt != Convert.ToByte(WPFResourceLibrary.Shared.ToolType.AND))
            {
                throw new SYMENIAToolException("", toolType);
            }

            
            string tempName = "";

            if (!ByteStreamUtilities.ReadString(out tempName, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }
            // ToolName is assigned before the parameters are read, so a later exception leaves
            // this object partly updated.
            this.ToolName = tempName;

            bool ret = false;

            if (InspVersion.CompareVersions(version, "3.0") < 0)
            {
                ret = ReadToolInputParams_21(ref stream, ref offset);
            }
            else
            {
                ret = ReadToolInputParams_30(ref stream, ref offset);
            }

            if (!ret)
            {
                return (false);
            }

            // Mirrors the length written by GetParamsAsStream: bytes consumed minus the 4-byte
            // length field. Example: starting at 100 with a stored length of 21, reading must end
            // at 125.
            if (((offset - temp) - TOOLENDIM) != toolDim)
            {
                throw new SYMENIAToolException("", toolType);
            }

            return true;
        }


        public bool SetResultFromStream(ref byte[] stream, ref int offset, String version)
        {

            if (stream == null)
            {
                throw new SYMENIAToolException("", toolType);
            }


            int blockDim = 0;

            // Reads past the leading length field.
            if (!ByteStreamUtilities.ReadInt32LI(out blockDim, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }

            int toolTypeInt = Convert.ToInt32(stream[offset++]);

            if (toolTypeInt != Convert.ToByte(WPFResourceLibrary.Shared.ToolType.AND))
            {
                throw new SYMENIAToolException("", toolType);
            }

            string name = "";

            if (!ByteStreamUtilities.ReadString(out name, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }

            // The block must carry this tool's name; a result for another tool is rejected.
            if (!name.Equals(this.ToolName))
            {
                throw new SYMENIAToolException("", toolType);
            }

            // One byte between the name and the result is skipped without being read.
            offset++;
            int result = 0;

            if (!ByteStreamUtilities.ReadInt32LI(out result, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }

            this.IntResult = result;


            return true;


        }

        
        public bool SetFastResultFromStream(ref byte[] stream, ref int offset, String version)
        {

            if (stream == null)
            {
                throw new SYMENIAToolException("", toolType);
            }


            // A fast result has no leading length field, so parsing starts directly at the type
            // byte.
            int toolTypeInt = Convert.ToInt32(stream[offset++]);

            if (toolTypeInt != Convert.ToByte(WPFResourceLibrary.Shared.ToolType.AND))
            {
                throw new SYMENIAToolException("", toolType);
            }

            string name = "";

            if (!ByteStreamUtilities.ReadString(out name, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }

            if (!name.Equals(this.ToolName))
            {
                throw new SYMENIAToolException("", toolType);
            }

            int result = 0;

            if (!ByteStreamUtilities.ReadInt32LI(out result, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }

            this.IntResult = result;

            double executionTimeTemp = 0;

            // After the Int32 result comes a double execution time, kept in ExecutionTime for
            // Statistics.
            if (!ByteStreamUtilities.ReadDoubleLI(out executionTimeTemp, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }

            this.ExecutionTime = executionTimeTemp;

            
            // From 3.0 on, the counters are read from the stream and replace the local values.
            // Earlier versions count locally, treating a result of 0 as a pass and any other value
            // as a fail. Example: results 0, 1, 0 give 3 parts, 2 passes and 1 fail.
            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                if (!ReadFastResult_30(ref stream, ref offset))
                   return false;
               
            }
           
            else
            {
                PartCounter++;
                if (this.IntResult == 0)
                    PartPassCounter++;
                else
                    PartFailCounter++;
            }

            return true;
        }

        public bool ReadFastResult_30(ref byte[] stream, ref int offset)
        {
            // Three Int32 counters follow, in the order total, passed, failed, written directly
            // into the counter fields.
            if (!ByteStreamUtilities.ReadInt32LI(out PartCounter, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }
            if (!ByteStreamUtilities.ReadInt32LI(out PartPassCounter, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }
            if (!ByteStreamUtilities.ReadInt32LI(out PartFailCounter, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }

            return true;
         }


        public bool GetParamsAsXmlNode(ref XmlDocument xmlDocument, ref XmlElement bToolNode, String version)
        {
            // Dispatch by version: below 2.1 yields false through GetParamsAsXmlNode_10, 2.1 to
            // 2.2 inclusive use the 2.0 layout, and 3.0 and later the 3.0 layout. A version in
            // between, such as 2.5, matches no branch and returns false without touching the node.
            if (InspVersion.CompareVersions(version, "2.1") < 0)
            {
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

        public bool GetParamsAsXmlNode_10(ref XmlDocument xmlDocument, ref XmlElement aToolNode)
        {
            // No XML layout exists for versions below 2.1, so nothing is written.
            return false;
        }


        public bool GetParamsAsXmlNode_20(ref XmlDocument xmlDocument, ref XmlElement aToolNode)
        {
            if (xmlDocument == null || aToolNode == null)
            {
                throw new SYMENIAToolException("", toolType);
            }

            // Existing children are removed so that repeated calls do not duplicate nodes;
            // XmlNode.RemoveAll also drops the element's attributes.
            if (aToolNode.ChildNodes.Count != 0)
            {
                aToolNode.RemoveAll();
            }



            XmlElement toolTypeNode = xmlDocument.CreateElement(TypeNodeName);
            toolTypeNode.InnerText = ParamsTable.GetToolTypeAsString(ToolType);


            aToolNode.AppendChild(toolTypeNode);
            // Type and name are added before params; SetParamsFromXmlNode takes the first name
            // element beneath the tool node, which must be this one.
            XmlElement toolName = xmlDocument.CreateElement(NameNodeName);
            toolName.InnerText = this._toolName;
            aToolNode.AppendChild(toolName);



            XmlElement toolParamsNode = xmlDocument.CreateElement(ParamsNodeName);
            aToolNode.AppendChild(toolParamsNode);


            foreach (LogicalTool aTool in inputs)
            {
                if (allowedInputs.Contains(aTool))
                {
                    int index = allowedInputs.IndexOf(aTool);

                    // Inputs outside allowedInputs are left out; each node written carries the
                    // input's index within allowedInputs.
                    XmlElement inputNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText, Convert.ToString(index));
                    toolParamsNode.AppendChild(inputNode);
                }
            }

            // In this layout the Input_Adjustable flag is attached to the shape nodes; the 3.0
            // layout attaches it to the input nodes.
            XmlElement shapeXNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, Convert.ToString(TopLeftX),Convert.ToString(Input_Adjustable));
            toolParamsNode.AppendChild(shapeXNode);

            XmlElement shapeYNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, Convert.ToString(TopLeftY),Convert.ToString(Input_Adjustable));
            toolParamsNode.AppendChild(shapeYNode);



            return true;
        }

        public bool GetParamsAsXmlNode_30(ref XmlDocument xmlDocument, ref XmlElement aToolNode)
        {
            if (xmlDocument == null || aToolNode == null)
            {
                throw new SYMENIAToolException("", toolType);
            }

            if (aToolNode.ChildNodes.Count != 0)
            {
                aToolNode.RemoveAll();
            }



            XmlElement toolTypeNode = xmlDocument.CreateElement(TypeNodeName);
            toolTypeNode.InnerText = ParamsTable.GetToolTypeAsString(ToolType);


            aToolNode.AppendChild(toolTypeNode);
            XmlElement toolName = xmlDocument.CreateElement(NameNodeName);
            toolName.InnerText = this._toolName;
            aToolNode.AppendChild(toolName);

            // The 3.0 layout adds the name's adjustable flag as a direct child of the tool node,
            // read back by SetParamsFromXmlNode.
            XmlElement toolNameAdjust = xmlDocument.CreateElement(NameAdjustableNodeName);
            toolNameAdjust.InnerText = this.Name_Adjustable.ToString();
            aToolNode.AppendChild(toolNameAdjust);



            XmlElement toolParamsNode = xmlDocument.CreateElement(ParamsNodeName);
            aToolNode.AppendChild(toolParamsNode);

            foreach (LogicalTool aTool in inputs)
            {
                if (allowedInputs.Contains(aTool))
                {
                    int index = allowedInputs.IndexOf(aTool);

                    XmlElement inputNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText, Convert.ToString(index),Convert.ToString(Input_Adjustable));
                    toolParamsNode.AppendChild(inputNode);
                }
            }

            XmlElement shapeXNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, Convert.ToString(TopLeftX));
            toolParamsNode.AppendChild(shapeXNode);

            XmlElement shapeYNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, Convert.ToString(TopLeftY));
            toolParamsNode.AppendChild(shapeYNode);

            // Convert.ToString writes booleans as "True" or "False", which Convert.ToBoolean reads
            // back in LoadXmlInputParams_30.
            XmlElement getResultsNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, GetResultsNodeNameInnerText, Convert.ToString(GetResults), Convert.ToString(GetResult_Adjustable));
            toolParamsNode.AppendChild(getResultsNode);


            // The mask byte is stored as a decimal string, which Convert.ToByte parses on load.
            XmlElement includedParamsNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, IncludedParamsNodeNameInnerText, Convert.ToString(GetBitMaskFromParamsList()),Convert.ToString(IncludedParams_Adjustable));
            toolParamsNode.AppendChild(includedParamsNode);

            return true;
        }

        public bool SetParamsFromXmlNode(ref XmlElement bToolNode, String version)
        {
            if (bToolNode == null)
            {
                throw new SYMENIAToolException("", toolType);
            }

            // GetElementsByTagName searches all descendants, so this takes the first "name"
            // element in document order; if there is none, the InnerText access throws
            // NullReferenceException.
            XmlElement toolNode = (XmlElement)bToolNode.GetElementsByTagName(NameNodeName).Item(0);
            this.ToolName = toolNode.InnerText;

            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                // A missing name_adjustable element is only logged, and Name_Adjustable keeps its
                // value.
                XmlElement toolNodeNameAdjust = (XmlElement)bToolNode.GetElementsByTagName(NameAdjustableNodeName).Item(0);
                if (toolNodeNameAdjust != null)
                {
                    this.Name_Adjustable = Convert.ToBoolean(toolNodeNameAdjust.InnerText);
                }
                else
                {
                    LogUtilities.NodeNotFoundMessage("AND", NameAdjustableNodeName);
                }
            }

            // Collects every param element under the first params element; with no params element
            // the dereference throws NullReferenceException.
            XmlNodeList paramList = ((XmlElement)bToolNode.GetElementsByTagName(ParamsNodeName).Item(0)).GetElementsByTagName(InputParamNodeName);

            // Versions up to 2.2, including ones below 2.1, use the 2.0 loader and 3.0 and later
            // the 3.0 loader. Anything in between returns false after ToolName has already been
            // set.
            if (InspVersion.CompareVersions(version, "2.2") <= 0)
            {
                return LoadXmlInputParams_20(paramList);
            }
            else if(InspVersion.CompareVersions(version,"3.0")>= 0)
            {
                return LoadXmlInputParams_30(paramList);
            }

            return false;
        }

        private bool LoadXmlInputParams_20(XmlNodeList paramList)
        {
            foreach (XmlNode paramNode in paramList)
            {
                // Each param needs both name and value children; if one is missing, reading its
                // text throws NullReferenceException.
                XmlElement nameNode = (XmlElement)((XmlElement)paramNode).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement valueNode = (XmlElement)((XmlElement)paramNode).GetElementsByTagName(InputParamValueNodeName).Item(0);

                String name = nameNode.InnerText;
                String value = valueNode.InnerText;
                if (name.Equals(ConnectedInputNodeNameInnerText))
                {
                    // int.Parse throws FormatException if the value is not an integer.
                    inputsPositions.Add(int.Parse(value));
                }
                else if (name.Equals(ShapeXNodeNameInnertext))
                {
                    TopLeftX = ByteStreamUtilities.DoubleParser(value);
                }
                else if (name.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(value);
                }
                else
                {
                    // Unrecognised parameter names are logged and skipped, and loading continues
                    // with the next param.
                    LogUtilities.UnknownNodeFoundMessage("AND", "2.1", name);

                    continue;
                }
            }
            return true;
        }

        private bool LoadXmlInputParams_30(XmlNodeList paramList)
        {
            foreach (XmlNode paramNode in paramList)
            {
                XmlElement nameNode = (XmlElement)((XmlElement)paramNode).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement valueNode = (XmlElement)((XmlElement)paramNode).GetElementsByTagName(InputParamValueNodeName).Item(0);
                // The adjustable child is optional; only the input, results and included-params
                // branches use its text, and they log its absence.
                XmlElement adjustNode = (XmlElement)((XmlElement)paramNode).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

                String name = nameNode.InnerText;
                String value = valueNode.InnerText;
                String isAdjustable = "";
                if (adjustNode != null)
                {
                     isAdjustable = adjustNode.InnerText;
                }
                if (name.Equals(ConnectedInputNodeNameInnerText))
                {
                    inputsPositions.Add(int.Parse(value));
                    if (adjustNode != null)
                    {
                        // Input_Adjustable is a single flag, so with several input nodes the last
                        // one that has an adjustable child decides its value.
                        Input_Adjustable = Convert.ToBoolean(isAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("AND", name + InputParamAdjustableNodeName);
                    }
                }
                else if (name.Equals(ShapeXNodeNameInnertext))
                {
                    TopLeftX = ByteStreamUtilities.DoubleParser(value);
                }
                else if (name.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(value);
                }
                else if (name.Equals(GetResultsNodeNameInnerText))
                {
                    GetResults = Convert.ToBoolean(value);
                    if (adjustNode != null)
                    {
                        GetResult_Adjustable = Convert.ToBoolean(isAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("AND", name + InputParamAdjustableNodeName);
                    }

                }
                else if (name.Equals(IncludedParamsNodeNameInnerText))
                {
                    // Convert.ToByte accepts only decimal values from 0 to 255; the mask then
                    // updates ParamsList through SetParamsListFromBitMask.
                    byte tempParamsMask = Convert.ToByte(value);
                    SetParamsListFromBitMask(tempParamsMask);
                    if (adjustNode != null)
                    {
                        IncludedParams_Adjustable = Convert.ToBoolean(isAdjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("AND", name + InputParamAdjustableNodeName);
                    }
                }

                else
                {
                    LogUtilities.UnknownNodeFoundMessage("AND", "3.0", name);
                    continue;
                }
            }

            return true;
        }



        protected Byte GetBitMaskFromParamsList()
        {
            // Starts with all eight bits set, so bits not mapped by BitParamsTable stay 1; each
            // ParamsList entry then sets or clears its mapped bit. A ParamsList key missing from
            // BitParamsTable throws KeyNotFoundException.
            Byte paramsByteMask = 0xFF;

            foreach (KeyValuePair<String, bool> kindValue in ParamsList)
            {
                if (kindValue.Value)
                {
                    ByteStreamUtilities.MaskSet(ref paramsByteMask, BitParamsTable[kindValue.Key]);
                }
                else
                {
                    ByteStreamUtilities.MaskUnSet(ref paramsByteMask, BitParamsTable[kindValue.Key]);
                }

            }

            return paramsByteMask;
        }



        protected void SetParamsListFromBitMask(Byte mask)
        {
            foreach (String aParam in BitParamsTable.Keys)
            {

                // The dictionary indexer adds the key if ParamsList lacks it, so afterwards both
                // mapped keys are present; other ParamsList entries are left as they were.
                ParamsList[aParam] = ByteStreamUtilities.MaskTest(mask, BitParamsTable[aParam]);

            }
        }



        /// <summary>
        /// Explicit interface implementation that exposes the inherited ParamsList to callers using
        /// the SYMENIAInspectionElement type.
        /// </summary>
        System.Collections.Generic.Dictionary<string, bool> SYMENIAInspectionElement.ParamsList
        {
            get { return ParamsList; }
        }

        #endregion

        #region TALRONOR Methods Used to List Psuedonyms
        public String[] ToStringArray(System.Globalization.CultureInfo culture)
        {
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager("InspmanagerDLL.Labels.DS.SYMENIAInspection.culture", this.GetType().Assembly);            

            String[] strs = new String[2];
            strs[0] = ToolName;
            // Joins the localized tool-type label with the localized name of this tool's type,
            // looked up by the string that ParamsTable returns.
            strs[1] = rm.GetString("inspParams_toolType", culture) + " " + rm.GetString(ParamsTable.GetToolTypeAsString(ToolType), culture);
            return strs;
        }

        public String[] ToStringArray(System.Globalization.CultureInfo culture, bool statistics)
        {
            // The statistics flag is ignored; both overloads return the same two strings.
            return ToStringArray(culture);
        }

        public String[] Statistics(System.Globalization.CultureInfo culture)
        {
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager("InspmanagerDLL.Labels.DS.SYMENIAInspection.culture", this.GetType().Assembly);            

            String[] strs = new String[5];
            double executionTime = ExecutionTime;
            double passPart = 0;
            double failPart = 0;

            // With no parts counted, both percentages stay 0, so the Convert.ToInt32 calls below
            // never receive the NaN that 0/0 would give.
            if (PartCounter != 0)
            {
                passPart = Convert.ToDouble(PartPassCounter) / Convert.ToDouble(PartCounter) * 100;
                failPart = Convert.ToDouble(PartFailCounter) / Convert.ToDouble(PartCounter) * 100;
            }


            strs[0] = ToolName;
            strs[1] = String.Format("{0:0.00}", executionTime) + " ms";
            // Convert.ToInt32 rounds halves to the nearest even number: 1 pass of 8 is 12.5%,
            // shown as 12%, and 2 of 3 is 66.67%, shown as 67%.
            strs[2] = PartPassCounter + " " + rm.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(passPart) + "% )";
            strs[3] = PartFailCounter + " " + rm.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(failPart) + "% )";
            strs[4] = PartCounter + " " + rm.GetString("inspParams_partUnits", culture);
            return strs;
        }

        /// <summary>
        /// Always returns an empty array, and assignments are discarded.
        /// </summary>
        public String[] TALRONOR_Flags
        {
            get
            {
                String[] flags = new String[0];
                return flags;
            }
            set
            {
            }
        }
        #endregion

        public bool ConvertVersion(String newVersion)
        {
            // Accepts any target version of 2.1 or above and rejects older ones; no state is
            // changed either way.
            if (InspVersion.CompareVersions(newVersion, "2.1") >= 0)
            {
                return true;
            }
            return false;
        }


    }
}
