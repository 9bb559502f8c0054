/*
 * Serializes an XNOR logical tool to and from a length-prefixed byte stream and an XML element,
 * with layouts chosen by version strings compared through InspVersion, and reads execution results
 * back into the inherited result and counter state. The stream writer and reader run the same
 * header steps (length, type byte, name) and then branch to paired 2.x or 3.0 body methods that
 * must keep the same field order. Inputs leave as indices into allowedInputs and come back only as
 * numbers in inputsPositions. The ParamsList flags travel as one byte built from BitParamsTable,
 * and the flags in the 3.0 XML layout go through the same bitmask helpers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VisionToolLibrary5;
using System.Xml;
using System.Globalization;
using System.Resources;
using VisionToolLibrary5.Utils;
using WPFResourceLibrary.Shared;
using SVSToolException = InspManagerDLL.SYMENIAToolException;

namespace InspManagerDLL
{
    public class SVSLogicalXNOR : LogicalXNOR, SVSInspectionElement
    {
        /// <summary>
        /// Holds the last size computed by GetToolDim, which overwrites it on every call.
        /// </summary>
        private int TOOLDIM = 0;
        /// <summary>
        /// Subtracted from the bytes consumed so that the stored block length leaves out the 4-byte
        /// length prefix.
        /// </summary>
        private int TOOLENDIM = 4;
        private const int TOOLLENOFFSET = 0;
        /// <summary>
        /// The starting 10 is replaced on the first call to GetInputParamsNumber.
        /// </summary>
        private int TOOLINPUTPARAMSNUMBER = 10;

        /// <summary>
        /// Element and parameter names shared by the XML writers and loaders; changing one breaks
        /// reading of XML already saved under the old name.
        /// </summary>
        private const String NameNodeName = "name";
        private const String TypeNodeName = "type";
        private const String ParamsNodeName = "params";
        private const String InputParamNodeName = "param";

        private const String InputParamNameNodeName = "name";
        private const String InputParamValueNodeName = "value";
        private const String InputParamAdjustableNodeName = "adjustable";

        private const String NameAdjustableNodeName = "name_adjustable";

        private const String ConnectedInputNodeNameInnerText = "input_name";
        private const String ShapeXNodeNameInnertext = "shape_X";
        private const String ShapeYNodeNameInnerText = "shape_Y";
        private const String GetResultsNodeNameInnerText = "get_results";
        private const String IncludedParamsNodeNameInnerText = "included_params";


        /// <summary>
        /// Maps each ParamsList key to the bit it owns in the included-params byte, which is used
        /// by both the stream and the XML layouts.
        /// </summary>
        protected Dictionary<String, byte> BitParamsTable;
        
        public SVSLogicalXNOR() : base()
        {
            toolType = ToolType.XNOR;
            
            // Only these two keys have bits, so any other key in ParamsList makes
            // GetBitMaskFromParamsList throw KeyNotFoundException from the dictionary indexer.
            BitParamsTable = new Dictionary<string, byte>();

            BitParamsTable.Add("toolName", 0x01);
            BitParamsTable.Add("logicResult", 0x02);
        }

        public int GetToolDim(String version)
        {
            // Versions 2.1 up to but not including 3.0 use the short layout, 3.0 and above use the
            // wide one, and anything below 2.1 yields 0. With a one-byte UTF-8 name and two
            // inputs, the short branch gives 1+4+1+4+1+1+2+4+4 = 22.
            if (InspVersion.CompareVersions(version, "2.1") >= 0 && InspVersion.CompareVersions(version, "3.0") < 0)
            {
                TOOLDIM = TOOLLENOFFSET
                    + 1 // Tipo de la herramienta (Tipo de la herramienta 1 byte)
                    + 4 // Tamaño de la cadena
                    + System.Text.Encoding.UTF8.GetBytes(ToolName).Length // Cadena con el nombre de herramienta
                    + 4 // Tamaño del mensaje
                    + 1 // Número de inputs.
                    + 1 // ¿Show result?
                    + inputs.Count // Cada uno de los inputs
                    + 4 // X top left
                    + 4; // Y top left         
            }
            else if(InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                // Same name and two inputs in this branch: 1+4+1+4+1+2+4+2*2+5+5+4+4 = 39. Each
                // input adds 2 here against 1 in the short layout.
                TOOLDIM = 
                    TOOLLENOFFSET
                    + 1 //Tipo herramienta
                    + 4 //Longitud String
                    + System.Text.Encoding.UTF8.GetBytes(ToolName).Length //String
                    + 4 //Bloque de datos

                    + 1
                    + 2
                    + 4

                    + (2*inputs.Count) //Args input

                    + 5
                    + 5

                    + 4
                    + 4;
            }
            else
            {
                TOOLDIM = 0;
            }

            return TOOLDIM;
        }

        /// <summary>
        /// The version argument is ignored; with three inputs the result is 4.
        /// </summary>
        public int GetInputParamsNumber(String version)
        {
            // Número de BITS + número de inputs.
            TOOLINPUTPARAMSNUMBER = 1 + inputs.Count;

            return TOOLINPUTPARAMSNUMBER;
        }

        public bool GetParamsAsStream(ref byte[] stream, ref int offset, String version)
        {
            // GetToolDim is both the minimum buffer size checked here and the provisional value in
            // the length field, and it also updates TOOLDIM as a side effect.
            if ((stream == null) || (stream.Length < GetToolDim(version)))
                throw new SVSToolException("", ToolType);


            // Kept so that the length field can be rewritten once the real size is known.
            int offsetInicio = offset;
            // Longitud bloque
            if (!ByteStreamUtilities.WriteUInt32LI(Convert.ToUInt32(GetToolDim(version)), ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Tipo de la herramienta
            stream[offset++] = Convert.ToByte(ToolType.XNOR);

            // Nombre de la herramienta
            if (!ByteStreamUtilities.WriteString(ToolName, ref stream, ref offset, version))
                throw new SVSToolException("", ToolType);

            bool res = false;
            // Only 3.0 is tested here, so any version below it, including those under 2.1, takes
            // the 2.x body.
            if (InspVersion.CompareVersions(version, "3.0") < 0)
                res = WriteToolInputParams_21(ref stream, ref offset);
            else
                res = WriteToolInputParams_30(ref stream, ref offset);

            if (res == false)
                return res;

            // Longitud real de la herramienta
            int params_longitude = (offset - offsetInicio) - TOOLENDIM;
            // A copy of the start offset is used so the rewrite does not move the caller's offset,
            // which must stay after the last byte written. If 26 bytes were written from
            // offsetInicio, 22 is stored.
            int tmpOffest = offsetInicio;
            if (!ByteStreamUtilities.WriteInt32LI(params_longitude, ref stream, ref tmpOffest))
                throw new SVSToolException("", ToolType);

            return true;
        }

        /// <summary>
        /// The order here must match ReadToolInputParams_30 exactly: name flag, input flag, count,
        /// indices, X, Y, result flag, result switch, included-params flag, params mask.
        /// </summary>
        private bool WriteToolInputParams_30(ref byte[] stream, ref int offset)
        {
            if (stream == null)
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.BSWrite(Name_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.BSWrite(Input_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // The count is cast to byte, so a count above 255 wraps. Only inputs found in
            // allowedInputs are counted and written after it, so the count matches the number of
            // indices that follow.
            if (!ByteStreamUtilities.BSWrite((byte)CountAllowedInputs(), ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            foreach (LogicalTool inputTool in inputs)
            {
                if (allowedInputs.Contains(inputTool))
                {
                    // The index is cast to byte, so an allowedInputs position above 255 wraps.
                    if(!ByteStreamUtilities.BSWrite((byte)(allowedInputs.IndexOf(inputTool)), ref stream, ref offset))
                        throw new SVSToolException("", ToolType);
                }
            }

            // Coordinates go out as 32-bit integers through an int cast.
            if (!ByteStreamUtilities.BSWrite((int)TopLeftX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.BSWrite((int)TopLeftY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.BSWrite(GetResult_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.BSWrite(GetResults, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.BSWrite(IncludedParams_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // The ParamsList flags are packed into a single byte through BitParamsTable.
            if (!ByteStreamUtilities.BSWrite(GetBitMaskFromParamsList(), ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            return true;
        }

        /// <summary>
        /// The layout is a count byte, one index byte per input, then the two coordinates;
        /// ReadToolInputParams_21 reads it back in the same order.
        /// </summary>
        private bool WriteToolInputParams_21(ref byte[] stream, ref int offset)
        {
            if (stream == null)
                throw new SVSToolException("", ToolType);

            // Número de parámetros (Número de campos enviados a la línea de captura)
            stream[offset++] = Convert.ToByte(inputs.Count);

            // Unlike the 3.0 writer, every input must be in allowedInputs or an exception is
            // thrown, so the count byte written above always equals the number of index bytes.
            // Convert.ToByte throws OverflowException above 255 inputs.
            foreach (LogicalTool inputTool in inputs)
            {
                if (allowedInputs.Contains(inputTool))
                {
                    int posInput = allowedInputs.IndexOf(inputTool);
                    stream[offset++] = Convert.ToByte(posInput);
                }
                else throw new SVSToolException("", ToolType);
            }

            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            return true;
        }

        // Rellena la información de una herramienta hasta la cadena de ToolName.
        public bool SetParamsFromStream(ref byte[] stream, ref int offset, String version)
        {
            if (stream == null)
                throw new SVSToolException("", ToolType);

            // The header read here mirrors GetParamsAsStream; the start offset is kept for the
            // final length check.
            int offsetInicio = offset;
            // Longitud bloque
            int daLen = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out daLen, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // The type byte must equal ToolType.XNOR, otherwise the block belongs to another tool
            // and loading stops.
            if (Convert.ToInt32(stream[offset++]) != (int)ToolType.XNOR)
                throw new SVSToolException("", ToolType);

            string szToolName = "";
            if (!ByteStreamUtilities.ReadString(out szToolName, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // The name is taken from the stream and replaces the current one, unlike the result
            // readers, which require it to match.
            ToolName = szToolName;

            bool res = false;
            if (InspVersion.CompareVersions(version, "3.0") < 0)
                res = ReadToolInputParams_21(ref stream, ref offset);
            else
                res = ReadToolInputParams_30(ref stream, ref offset);

            if (res == false)
                return res;

            // Comprueba que la longitud sea correcta.
            if (((offset - offsetInicio) - TOOLENDIM) != daLen)
                throw new SVSToolException("", ToolType);

            return true;
        }

        /// <summary>
        /// Reads the fields in the order WriteToolInputParams_30 writes them and fills
        /// inputsPositions with raw indices, not with tool references.
        /// </summary>
        private bool ReadToolInputParams_30(ref byte[] stream, ref int offset)
        {
            if (stream == null)
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.BSRead(out Name_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.BSRead(out Input_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            //Leemos número de parámetros para poder diferenciar un numero de parámetros distinto y poder avisar
            byte numInputs;
            if (!ByteStreamUtilities.BSRead(out numInputs, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Cleared so that loading the same tool twice does not add positions twice.
            inputsPositions.Clear();
            for (int i = 0; i < numInputs; ++i)
            {
                byte inputPos;
                if (!ByteStreamUtilities.BSRead(out inputPos, ref stream, ref offset))
                    throw new SVSToolException("", ToolType);

                inputsPositions.Add(Convert.ToInt32(inputPos));
            }

            int TopLeftXread = 0;
            if (!ByteStreamUtilities.BSRead(out TopLeftXread, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            TopLeftX = TopLeftXread;

            int TopLeftYread = 0;
            if (!ByteStreamUtilities.BSRead(out TopLeftYread, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            TopLeftY = TopLeftYread;

            if (!ByteStreamUtilities.BSRead(out GetResult_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Reads into the field getResults, while the writer uses the GetResults property.
            if (!ByteStreamUtilities.BSRead(out getResults, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.BSRead(out IncludedParams_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            byte paramsMask;
            if (!ByteStreamUtilities.BSRead(out paramsMask, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Rebuilds the entries of ParamsList that BitParamsTable names from the one mask byte.
            SetParamsListFromBitMask(paramsMask);
            
            return true;
        }

        /// <summary>
        /// Reads the count and the index bytes straight from the array, so a short buffer raises
        /// IndexOutOfRangeException here instead of SVSToolException.
        /// </summary>
        private bool ReadToolInputParams_21(ref byte[] stream, ref int offset)
        {
            if (stream == null)
                throw new SVSToolException("", ToolType);

            // Número de parámetros (Número de campos recibidos en la línea de captura)
            int numInputs = Convert.ToInt32(stream[offset++]);

            inputsPositions.Clear();
            for (int i = 0; i < numInputs; ++i)
            {
                inputsPositions.Add(Convert.ToInt32(stream[offset++]));
            }


            // Coordinates are read as 32-bit integers, matching the int cast on write.
            int TopLeftXread = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out TopLeftXread, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            TopLeftX = TopLeftXread;

            int TopLeftYread = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out TopLeftYread, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            TopLeftY = TopLeftYread;
            return true;
        }


        /// <summary>
        /// Reads a result block: length prefix, type byte, a name that must match the current
        /// ToolName, one skipped byte, then a 32-bit result. Only IntResult changes; the length
        /// read is not compared.
        /// </summary>
        public bool SetResultFromStream(ref byte[] stream, ref int offset, String version)
        {
            if (stream == null)
                throw new SVSToolException("", ToolType);

            // Longitud bloque
            int daLen = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out daLen, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (Convert.ToInt32(stream[offset++]) != (int)ToolType.XNOR)
                throw new SVSToolException("", ToolType);


            string szToolName = "";
            // Nombre de la herramienta
            if (!ByteStreamUtilities.ReadString(out szToolName, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!szToolName.Equals(ToolName))
                throw new SVSToolException("", ToolType);

            // This byte is stepped over without being read.
            offset++; // ¿Show result?

            // Resultado de la herramienta
            int toolResult = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out toolResult, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            IntResult = toolResult;

            return true;
        }

        /// <summary>
        /// This shorter block has no length prefix; after the type, name, result and execution
        /// time, 3.0 streams carry the counters, while older versions update them here.
        /// </summary>
        public bool SetFastResultFromStream(ref byte[] stream, ref int offset, String version)
        {
            if (stream == null)
                throw new SVSToolException("", ToolType);

            if (Convert.ToInt32(stream[offset++]) != (int)ToolType.XNOR)
                throw new SVSToolException("", ToolType);

            string szToolName = "";
            // Nombre de la herramienta
            if (!ByteStreamUtilities.ReadString(out szToolName, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!szToolName.Equals(ToolName))
                throw new SVSToolException("", ToolType);

            // Resultado de la herramienta
            int toolResult = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out toolResult, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            IntResult = toolResult;

            double execTime = 0.0;
            if (!ByteStreamUtilities.ReadDoubleLI(out execTime, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            ExecutionTime = execTime;

            if (InspVersion.CompareVersions(version, "3.0") >= 0)
                return ReadFastResult_30(ref stream, ref offset);
            else
            {
                // Counted locally for versions below 3.0: a result of 0 counts as a pass and any
                // other value as a fail, so IntResult 0 raises PartCounter and PartPassCounter by
                // one each.
                ++PartCounter;
                if (IntResult == 0) ++PartPassCounter;
                else ++PartFailCounter;

                return true;
            }
        }

        /// <summary>
        /// Replaces the three counters with the values in the stream rather than adding to them; it
        /// expects the offset to point just past the execution time.
        /// </summary>
        public bool ReadFastResult_30(ref byte[] stream, ref int offset)
        {
            if (!ByteStreamUtilities.ReadInt32LI(out PartCounter, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.ReadInt32LI(out PartPassCounter, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.ReadInt32LI(out PartFailCounter, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            return true;
        }

        public bool GetParamsAsXmlNode(ref XmlDocument xmlDocument, ref XmlElement bToolNode, String version)
        {
            // Dispatch: below 2.1 goes to the 1.0 writer, 2.1 to 2.2 inclusive to the 2.0 writer,
            // 3.0 and above to the 3.0 writer. A version such as 2.5 matches none of these and
            // returns false.
            if (InspVersion.CompareVersions(version, "2.1") < 0)
                return GetParamsAsXmlNode_10(ref xmlDocument, ref bToolNode);
            else if (InspVersion.CompareVersions(version, "2.2") <= 0)
                return GetParamsAsXmlNode_20(ref xmlDocument, ref bToolNode);
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
                return GetParamsAsXmlNode_30(ref xmlDocument, ref bToolNode);

            return false;
        }

        public bool GetParamsAsXmlNode_10(ref XmlDocument xmlDocument, ref XmlElement aToolNode)
        {
            // Always returns false and writes nothing, so a caller asking for a version below 2.1
            // gets no XML.
            return false;
        }

        public bool GetParamsAsXmlNode_20(ref XmlDocument xmlDocument, ref XmlElement aToolNode)
        {
            // Both references are required; the tool node is emptied first so that a second call
            // replaces its children instead of duplicating them.
            if ((xmlDocument == null) || (aToolNode == null))
                throw new SVSToolException("", ToolType);

            // Por si la llamada se realiza más de una vez y el aToolNode ya tiene elementos en él, se eliminan
            if (aToolNode.ChildNodes.Count != 0)
                aToolNode.RemoveAll();

            // Insertando el tipo
            XmlElement typeNode = xmlDocument.CreateElement(TypeNodeName);
            typeNode.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            aToolNode.AppendChild(typeNode);

            // Insertando el nombre
            XmlElement nameNode = xmlDocument.CreateElement(NameNodeName);
            // Reads the backing field _toolName directly instead of the ToolName property.
            nameNode.InnerText = this._toolName;
            aToolNode.AppendChild(nameNode);

            // Insertando el elemento que contendrá los parámetros de entrada
            XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
            aToolNode.AppendChild(paramsNode);


            // Inputs that are not in allowedInputs are left out of the XML without any error,
            // unlike the 2.x stream writer.
            foreach (LogicalTool inputTool in inputs)
            {
                if (allowedInputs.Contains(inputTool))
                {
                    // Obteniendo la posición del input en la lista
                    int posInput = allowedInputs.IndexOf(inputTool);
                    // Creando el parámetro input
                    XmlElement inputParamXNOR = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText,
                        Convert.ToString(posInput));
                    // Insertando el parámetro en la información de parámetros de la herramienta XNOR
                    paramsNode.AppendChild(inputParamXNOR);
                }
            }

            // In this layout Input_Adjustable is stored on the two shape parameters, not on the
            // input parameters.
            XmlElement paramShapeXXNOR = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                ShapeXNodeNameInnertext, Convert.ToString(TopLeftX), Convert.ToString(Input_Adjustable));
            paramsNode.AppendChild(paramShapeXXNOR);

            XmlElement paramShapeYXNOR = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                ShapeYNodeNameInnerText, Convert.ToString(TopLeftY), Convert.ToString(Input_Adjustable));
            paramsNode.AppendChild(paramShapeYXNOR);

            return true;
        }

        /// <summary>
        /// Same steps as the 2.0 writer, plus a name_adjustable element at tool level and the
        /// get_results and included_params parameters; Input_Adjustable moves onto each input
        /// parameter.
        /// </summary>
        public bool GetParamsAsXmlNode_30(ref XmlDocument xmlDocument, ref XmlElement aToolNode)
        {
            if ((xmlDocument == null) || (aToolNode == null))
                throw new SVSToolException("", ToolType);

            // Por si la llamada se realiza más de una vez y el aToolNode ya tiene elementos en él, se eliminan
            if (aToolNode.ChildNodes.Count != 0)
                aToolNode.RemoveAll();

            // Insertando el tipo
            XmlElement typeNode = xmlDocument.CreateElement(TypeNodeName);
            typeNode.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            aToolNode.AppendChild(typeNode);

            // Insertando el nombre
            XmlElement nameNode = xmlDocument.CreateElement(NameNodeName);
            nameNode.InnerText = this._toolName;
            aToolNode.AppendChild(nameNode);

            // Insertando el nombre de los parámetros
            XmlElement nameParamsNode = xmlDocument.CreateElement(NameAdjustableNodeName);
            nameParamsNode.InnerText = Name_Adjustable.ToString();
            aToolNode.AppendChild(nameParamsNode);

            // Insertando el elemento que contendrá los parámetros de entrada
            XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
            aToolNode.AppendChild(paramsNode);

            foreach (LogicalTool inputTool in inputs)
            {
                if (allowedInputs.Contains(inputTool))
                {
                    // Obteniendo la posición del input en la lista
                    int posInput = allowedInputs.IndexOf(inputTool);
                    // Creando el parámetro input
                    XmlElement inputParamXNOR = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText,
                        Convert.ToString(posInput), Convert.ToString(Input_Adjustable));
                    // Insertando el parámetro en la información de parámetros de la herramienta XNOR
                    paramsNode.AppendChild(inputParamXNOR);
                }
            }

            // The shape parameters carry no adjustable value in this layout.
            XmlElement paramShapeXXNOR = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                ShapeXNodeNameInnertext, Convert.ToString(TopLeftX));
            paramsNode.AppendChild(paramShapeXXNOR);

            XmlElement paramShapeYXNOR = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                ShapeYNodeNameInnerText, Convert.ToString(TopLeftY));
            paramsNode.AppendChild(paramShapeYXNOR);

            XmlElement paramGetResultsNameXNOR = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                GetResultsNodeNameInnerText, Convert.ToString(GetResults), Convert.ToString(GetResult_Adjustable));
            paramsNode.AppendChild(paramGetResultsNameXNOR);

            // The mask byte is written as its decimal text, and LoadXmlInputParams_30 parses it
            // back with Convert.ToByte.
            XmlElement paramIncludedParamsXNOR = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                IncludedParamsNodeNameInnerText, Convert.ToString(GetBitMaskFromParamsList()), Convert.ToString(IncludedParams_Adjustable));
            paramsNode.AppendChild(paramIncludedParamsXNOR);

            return true;
        }

        /// <summary>
        /// Restores a tool from the element written by GetParamsAsXmlNode. Positions are appended
        /// to whatever inputsPositions already holds, since nothing here clears it.
        /// </summary>
        public bool SetParamsFromXmlNode(ref XmlElement bToolNode, String version)
        {
            if (bToolNode == null)
                throw new SVSToolException("", ToolType);

            // GetElementsByTagName searches all descendants in document order; the tool-level name
            // element comes before the params element, so it is found ahead of the name elements
            // inside each param.
            XmlElement nameNode = (XmlElement)bToolNode.GetElementsByTagName(NameNodeName).Item(0);
            ToolName = nameNode.InnerText;

            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                // A missing name_adjustable element is only logged and the current value is kept;
                // Convert.ToBoolean accepts true or false in any letter case and throws
                // FormatException on other text.
                XmlElement NameAdjusNode = (XmlElement)bToolNode.GetElementsByTagName(NameAdjustableNodeName).Item(0);
                if (NameAdjusNode != null)
                    Name_Adjustable = Convert.ToBoolean(NameAdjusNode.InnerText);
                else LogUtilities.NodeNotFoundMessage("XNOR", NameAdjustableNodeName);
            }

            XmlElement paramsNode = (XmlElement)bToolNode.GetElementsByTagName(ParamsNodeName).Item(0);
            XmlNodeList paramList = paramsNode.GetElementsByTagName(InputParamNodeName);

            // Everything up to 2.2, including versions below 2.1, uses the 2.0 loader; versions
            // above 2.2 but below 3.0 return false after the name has already been set.
            if (InspVersion.CompareVersions(version, "2.2") <= 0)
                return LoadXmlInputParams_20(paramList);
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
                return LoadXmlInputParams_30(paramList);
            else
                return false;
        }

        /// <summary>
        /// Each param is expected to have name and value children. The parameter name selects the
        /// target field, and unknown names are logged and skipped.
        /// </summary>
        private bool LoadXmlInputParams_20(XmlNodeList paramList)
        {
            foreach (XmlNode aParamListNode in paramList)
            {
                XmlElement inputParamNode = (XmlElement)aParamListNode;
                XmlElement inputParamNameNode = (XmlElement)inputParamNode.GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement inputParamValueNode = (XmlElement)inputParamNode.GetElementsByTagName(InputParamValueNodeName).Item(0);

                var strInputParamName = inputParamNameNode.InnerText;
                var strInputParamValue = inputParamValueNode.InnerText;

                if (strInputParamName.Equals(ConnectedInputNodeNameInnerText))
                {
                    // Int32.Parse throws FormatException if the value is not an integer.
                    inputsPositions.Add(Int32.Parse(strInputParamValue));
                }
                else if (strInputParamName.Equals(ShapeXNodeNameInnertext))
                {
                    TopLeftX = ByteStreamUtilities.DoubleParser(strInputParamValue);
                }
                else if (strInputParamName.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(strInputParamValue);
                }
                else
                {
                    // The log call is labelled "2.1", while this loader runs for every version up
                    // to 2.2.
                    LogUtilities.UnknownNodeFoundMessage("XNOR", "2.1", strInputParamName);
                }
            }
            return true;
        }

        /// <summary>
        /// Same dispatch as the 2.0 loader, plus an optional adjustable child whose absence is
        /// logged under the parameter name joined with "adjustable", such as
        /// "input_nameadjustable".
        /// </summary>
        private bool LoadXmlInputParams_30(XmlNodeList paramList)
        {
            foreach (XmlNode aParamListNode in paramList)
            {
                XmlElement inputParamNode = (XmlElement)aParamListNode;
                XmlElement inputParamNameNode = (XmlElement)inputParamNode.GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement inputParamValueNode = (XmlElement)inputParamNode.GetElementsByTagName(InputParamValueNodeName).Item(0);
                XmlElement inputParamAdjustableNode = (XmlElement)inputParamNode.GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

                var strInputParamName = inputParamNameNode.InnerText;
                var strInputParamValue = inputParamValueNode.InnerText;
                string strInputParamAdjustable = "";
                if (inputParamAdjustableNode != null)
                    strInputParamAdjustable = inputParamAdjustableNode.InnerText;

                if (strInputParamName.Equals(ConnectedInputNodeNameInnerText))
                {
                    inputsPositions.Add(Int32.Parse(strInputParamValue));
                    // One Input_Adjustable flag is shared by all inputs, so with several
                    // input_name params the last one read sets it.
                    if (inputParamAdjustableNode != null)
                        Input_Adjustable = Convert.ToBoolean(strInputParamAdjustable);
                    else LogUtilities.NodeNotFoundMessage("XNOR", strInputParamName + InputParamAdjustableNodeName);
                }
                else if (strInputParamName.Equals(ShapeXNodeNameInnertext))
                {
                    TopLeftX = ByteStreamUtilities.DoubleParser(strInputParamValue);
                }
                else if (strInputParamName.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(strInputParamValue);
                }
                else if (strInputParamName.Equals(GetResultsNodeNameInnerText))
                {
                    GetResults = Convert.ToBoolean(strInputParamValue);
                    if (inputParamAdjustableNode != null)
                        GetResult_Adjustable = Convert.ToBoolean(strInputParamAdjustable);
                    else LogUtilities.NodeNotFoundMessage("XNOR", strInputParamName + InputParamAdjustableNodeName);
                }
                else if(strInputParamName.Equals(IncludedParamsNodeNameInnerText))
                {
                    // Convert.ToByte parses the decimal text; values above 255 throw
                    // OverflowException and non-numeric text throws FormatException.
                    byte paramsMask = Convert.ToByte(strInputParamValue);
                    SetParamsListFromBitMask(paramsMask);
                    if (inputParamAdjustableNode != null)
                        IncludedParams_Adjustable = Convert.ToBoolean(strInputParamAdjustable);
                    else LogUtilities.NodeNotFoundMessage("XNOR", strInputParamName + InputParamAdjustableNodeName);
                }
                else
                {
                    LogUtilities.UnknownNodeFoundMessage("XNOR", "3.0", strInputParamName);
                }
            }
            return true;
        }

        /// <summary>
        /// Returns two display strings, the tool name and the localized type label followed by the
        /// localized type name. A missing resource key gives null from GetString, which joins as
        /// empty text.
        /// </summary>
        public String[] ToStringArray(System.Globalization.CultureInfo culture)
        {
            // Preparando el resource manager.
            ResourceManager rm = new ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", this.GetType().Assembly);

            String[] aLinea = new String[2];
            // Nombre
            aLinea[0] = ToolName;
            // Tipo
            aLinea[1] = (rm.GetString("inspParams_toolType", culture) +
                    " " + rm.GetString(ParamsTable.GetToolTypeAsString(ToolType), culture));
            return aLinea;
        }

        /// <summary>
        /// The statistics flag is ignored and the result is the same as the one-argument overload.
        /// </summary>
        public String[] ToStringArray(System.Globalization.CultureInfo culture, bool statistics)
        {
            return ToStringArray(culture);
        }

        /// <summary>
        /// Builds five display strings: name, execution time, pass count, fail count and total
        /// parts.
        /// </summary>
        public String[] Statistics(System.Globalization.CultureInfo culture)
        {

            // Preparando el resource manager.
            ResourceManager rm = new ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", this.GetType().Assembly);

            String[] aLinea = new String[5];

            // Tiempo de ejecución
            double dTime = ExecutionTime;

            // Estadísticas
            double aux1, aux2;
            aux1 = aux2 = 0.0;
            // With zero parts both percentages stay at 0, which also prevents division by zero.
            if (PartCounter != 0)
            {
                // For 8 parts with 6 passes this gives 75. Convert.ToInt32 below rounds halves to
                // even, so 5 of 8 (62.5) shows as 62.
                aux1 = Convert.ToDouble(PartPassCounter) / Convert.ToDouble(PartCounter) * 100;
                aux2 = Convert.ToDouble(PartFailCounter) / Convert.ToDouble(PartCounter) * 100;
            }

            aLinea[0] = ToolName;
            // This format uses the current thread culture for the decimal separator, not the
            // culture argument; 3.456 shows as "3.46 ms" under a culture that uses a dot.
            aLinea[1] = String.Format("{0:0.00}", dTime) + " ms";
            aLinea[2] = PartPassCounter + " " + rm.GetString("inspParams_partUnits", culture) +
                " ( " + Convert.ToInt32(aux1) + "% )";
            aLinea[3] = PartFailCounter + " " + rm.GetString("inspParams_partUnits", culture) +
                " ( " + Convert.ToInt32(aux2) + "% )";
            aLinea[4] = PartCounter + " " + rm.GetString("inspParams_partUnits", culture);

            return aLinea;
        }

        /// <summary>
        /// Each get returns a new empty array and the setter discards the value it receives.
        /// </summary>
        public String[] TALRONOR_Flags
        {
            get { return new String[0]; }
            set { }
        }

        /// <summary>
        /// Returns true for 2.1 and above and false for older targets, without changing any state.
        /// </summary>
        public bool ConvertVersion(String newVersion)
        {
            if(InspVersion.CompareVersions(newVersion, "2.1") >= 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Starts with all bits set, so bits that no BitParamsTable key names stay 1; each
        /// ParamsList entry then sets or clears its own bit by its flag.
        /// </summary>
        protected byte GetBitMaskFromParamsList()
        {
            // 0xFF inicialmente (todos a 1 por defecto)
            byte mask = 0xFF;

            foreach (KeyValuePair<string, bool> item in ParamsList)
            {
                if (item.Value)
                {
                    ByteStreamUtilities.MaskSet(ref mask, BitParamsTable[item.Key]);
                }
                else
                {
                    ByteStreamUtilities.MaskUnSet(ref mask, BitParamsTable[item.Key]);
                }
            }

            return mask;
        }

        /// <summary>
        /// Sets every BitParamsTable key in ParamsList from its bit, adding the key if absent;
        /// ParamsList keys outside the table are left as they are.
        /// </summary>
        protected void SetParamsListFromBitMask(byte mask)
        {
            foreach (String key in BitParamsTable.Keys)
            {
                ParamsList[key] = ByteStreamUtilities.MaskTest(mask, BitParamsTable[key]);
            }
        }

        /// <summary>
        /// Explicit interface member that exposes the inherited ParamsList dictionary itself, so
        /// changes made through the interface affect the tool.
        /// </summary>
        Dictionary<string, bool> SVSInspectionElement.ParamsList
        {
            get { return ParamsList; }
        }

    }
}
