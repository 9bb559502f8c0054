/*
 * Converts a logical NOT inspection tool to and from a versioned binary stream and an XML element,
 * and loads its run results and pass/fail counters back from result streams. A parameter record is
 * a 4-byte length prefix, the marker byte 26, the tool name, and then a layout picked by comparing
 * the version string with 2.1, 2.2 and 3.0. Each reader must consume fields in exactly the order
 * its matching writer produces them. Connected inputs travel as positions in the inherited
 * allowedInputs list and come back into inputsPositions. The included-parameters byte links
 * ParamsList to BitParamsTable through GetBitMaskFromParamsList and SetParamsListFromBitMask.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Text;
using System.Xml;

using VisionToolLibrary5;
using VisionToolLibrary5.Utils;
using WPFResourceLibrary;
using WPFResourceLibrary.Shared;
using SYMENIAInspectionElement = InspManagerDLL.SVSInspectionElement;
using InspExeVersion = InspManagerDLL.InspVersion;

namespace InspManagerDLL
{
    /// <summary>
    /// Adds stream, XML, result and statistics handling to the inherited NOT tool, working on
    /// inherited state such as inputs, allowedInputs, inputsPositions, TopLeftX/TopLeftY, the
    /// adjustable flags, ParamsList and the part counters.
    /// </summary>
    public class SYMENIALogicalNOT : LogicalNOT, SYMENIAInspectionElement
    {
        /// <summary>
        /// "name" is used both for the tool's own name element and for the name child inside each
        /// param element, so the search order of these tags matters when loading.
        /// </summary>
        private const string NameNodeName = "name";
        private const string TypeNodeName = "type";
        private const string ParamsNodeName = "params";
        private const string InputParamNodeName = "param";
        private const string InputParamNameNodeName = "name";
        private const string InputParamValueNodeName = "value";
        private const string InputParamAdjustableNodeName = "adjustable";
        private const string NameAdjustableNodeName = "name_adjustable";
        
        /// <summary>
        /// These strings are values of a param's name child rather than element names, and the
        /// writers and loaders compare against them to tell params apart.
        /// </summary>
        private const string ConnectedInputNodeNameInnerText = "input_name";
        private const string ShapeXNodeNameInnertext = "shape_X";
        private const string ShapeYNodeNameInnerText = "shape_Y";
        private const string GetResultsNodeNameInnerText = "get_results";
        private const string IncludedParamsNodeNameInnerText = "included_params";

        /// <summary>
        /// Holds whatever the last GetToolDim call computed; GetParamsAsStream recomputes it on
        /// each call.
        /// </summary>
        private int TOOLDIM;
        /// <summary>
        /// Width of the length prefix in bytes; it is subtracted from the bytes consumed so the
        /// stored length counts only what follows the prefix.
        /// </summary>
        private int TOOLENDIM = 4;

        /// <summary>
        /// Replaced by 1 + inputs.Count whenever GetInputParamsNumber runs.
        /// </summary>
        private int TOOLINPUTPARAMSNUMBER = 10;

        private const int TOOLLENOFFSET = 0;

        /// <summary>
        /// Maps each ParamsList key to the bit argument handed to MaskSet, MaskUnSet and MaskTest;
        /// only keys listed here can appear in the included-params byte.
        /// </summary>
        protected Dictionary<string, byte> BitParamsTable;

        public SYMENIALogicalNOT() : base()
        {
            // Marks the instance as a NOT tool; ToolType is later passed to every
            // SYMENIAToolException and used for the type name in XML and display strings.
            toolType = ToolType.NOT;
            BitParamsTable = new Dictionary<string, byte>();
            // Each ParamsList key needs an entry here, because GetBitMaskFromParamsList looks
            // every key up with the dictionary indexer.
            BitParamsTable.Add("toolName", 1);
            BitParamsTable.Add("logicResult", 2);
        }
        #region [SYMENIAInspectionElement implementation]
        /// <summary>
        /// Estimates the record size from the name's UTF-8 byte length and the input count;
        /// GetParamsAsStream checks that the buffer has at least this many bytes before writing.
        /// </summary>
        public int GetToolDim(string version)
        {
            if (InspVersion.CompareVersions(version, InspExeVersion.VERSION_2_1) >= 0 &&
                InspVersion.CompareVersions(version, InspExeVersion.VERSION_3_0) < 0)
            {
                // Example for name "ABC" and 2 inputs: 4+1+3 + 4+1+1 + 2 + 4+4 = 24.
                TOOLDIM = 4 + 1 + Encoding.UTF8.GetBytes(ToolName).Length //4 bytes: tamaño texto + caracteres: ASCII .Length
                        + 4 + 1 + 1 // Tipo herramienta 1 + 16 BIT: dimensiones + 32 BIT: tipo imagen
                        + inputs.Count + 4/*Punto de Orign: X*/ + 4/*Punto de Orign: Y*/; //Input Params
            }
            else if (InspVersion.CompareVersions(version, InspExeVersion.VERSION_3_0) >= 0)
            {
                // Example for name "ABC" and 2 inputs: 4+1+3 + 4+1+2+4 + 2*2 + 5+5 + 4+4 = 41.
                TOOLDIM = 4 + 1 + Encoding.UTF8.GetBytes(ToolName).Length //4 bytes: tamaño texto + caracteres: ASCII .Length
                        + 4 + 1 + 2 + 4 // Tipo herramienta 1 + 16 BIT: dimensiones + 32 BIT: Nombre adjustable
                                        // 32 BIT: Cantidad de inputs y flag adjustable, 8 bit cada uno {input, Nº}
                        + 2 * inputs.Count
                        + 5 + 5 // Punto de Orign -> 1 bit adjustable + 32bit cada una
                        + 4 + 4; //1 bit adjustable Get Results { + 7 bits + resultados}, 4 bits adjustable Include Parameters { + 4 bits BR X + 4 bit BR Y + 4 bit TL X + 4 bit TL Y}
            }
            else
            {
                // For versions below 2.1 the size is 0, so the buffer-length check in
                // GetParamsAsStream then rejects only a null stream.
                TOOLDIM = 0;
            }
            return TOOLDIM;
        }

        public int GetInputParamsNumber(string version)
        {
            // The version argument is not consulted; for example, 2 connected inputs give 3.
            TOOLINPUTPARAMSNUMBER = 1 + inputs.Count; //nombre + numero espacio
            return TOOLINPUTPARAMSNUMBER;
        }

        /// <summary>
        /// Writes one whole record starting at offset, leaves offset just past it, and returns
        /// false only when a version-specific writer does; every other failure throws.
        /// </summary>
        public bool GetParamsAsStream(ref byte[] stream, ref int offset, string version)
        {
            if (stream == null || stream.Length < GetToolDim(version))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            int initialOffset = offset;
            // The estimated size goes in first as a placeholder so the prefix slot is reserved; it
            // is overwritten once the real length is known.
            if (!ByteStreamUtilities.WriteUInt32LI(Convert.ToUInt32(GetToolDim(version)), ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            // Fixed marker byte that each reader in this class checks immediately after its length
            // prefix or at its record start.
            stream[offset++] = Convert.ToByte(26);
            if (!ByteStreamUtilities.WriteString(ToolName, ref stream, ref offset, version))
            {
                throw new SYMENIAToolException("", ToolType);
            }

            bool result = false;
            // Versions below 3.0 use the older input layout, and 3.0 and above use the layout with
            // adjustable flags.
            if (InspVersion.CompareVersions(version, InspExeVersion.VERSION_3_0) < 0)
            {
                result = WriteToolInputParams_21(ref stream, ref offset);
            }
            else
            {
                result = WriteToolInputParams_30(ref stream, ref offset);
            }
            if (!result)
            {
                return false;
            }
            // Example: if writing moved offset from 100 to 141, the stored length is 141 - 100 - 4
            // = 37.
            int readedBytes = offset - initialOffset - TOOLENDIM; //-4 por la longitud
            // A separate cursor is used so that rewriting the prefix doesn't move offset back from
            // the end of the record.
            int actualOffset = initialOffset;
            if (!ByteStreamUtilities.WriteInt32LI(readedBytes, ref stream, ref actualOffset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            return true;
        }

        /// <summary>
        /// Field order: name-adjustable flag, input-adjustable flag, input count byte, one index
        /// per input, top-left X and Y, get-results flag and value, included-params flag and mask;
        /// ReadToolInputParams_30 reads them back in this order.
        /// </summary>
        private bool WriteToolInputParams_30(ref byte[] stream, ref int offset)
        {
            if (stream == null)
            {
                throw new SYMENIAToolException("", ToolType);
            }

            if (!ByteStreamUtilities.BSWrite(Name_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }

            //La cantidad de inputs y si son adjustables {bit adjustable + 7 bits de cant de inputs}
            if (!ByteStreamUtilities.BSWrite(Input_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            // The count byte comes from CountAllowedInputs, and the loop below writes one byte for
            // each input found in allowedInputs.
            if (!ByteStreamUtilities.BSWrite((byte)CountAllowedInputs(), ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }

            //La lista de inputs { 1 byte + (8 bits número de input) }
            foreach (LogicalTool inTool in inputs)
            {
                // Inputs that are not in allowedInputs are skipped here without raising an error,
                // whereas the 2.1 writer throws on them.
                if (allowedInputs.Contains(inTool))
                {
                    // The value written is the input's position in allowedInputs; readers store
                    // such positions in inputsPositions, not the tool objects.
                    if (!ByteStreamUtilities.BSWrite((byte)allowedInputs.IndexOf(inTool), ref stream, ref offset))
                    {
                        throw new SYMENIAToolException("", ToolType);
                    }
                }
            }

            // The coordinates are cast to int, so any fractional part of TopLeftX or TopLeftY is
            // dropped from the stream.
            if (!ByteStreamUtilities.BSWrite((int)TopLeftX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!ByteStreamUtilities.BSWrite((int)TopLeftY, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!ByteStreamUtilities.BSWrite(GetResult_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!ByteStreamUtilities.BSWrite(GetResults, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }

            if (!ByteStreamUtilities.BSWrite(IncludedParams_Adjustable, ref stream, ref offset))
            {             
                throw new SYMENIAToolException("", ToolType);
            }

            // One byte carries the inclusion state of every ParamsList entry; see
            // GetBitMaskFromParamsList.
            if (!ByteStreamUtilities.BSWrite(GetBitMaskFromParamsList(), ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            return true;
        }

        /// <summary>
        /// Older layout: one count byte, one byte per input index, then top-left X and Y as
        /// little-endian int32 values, with no adjustable flags.
        /// </summary>
        private bool WriteToolInputParams_21(ref byte[] stream, ref int offset)
        {
            if (stream == null)
            {
                throw new SYMENIAToolException("", ToolType);
            }

            //La cantidad de inputs de esta NOT
            stream[offset++] = Convert.ToByte(inputs.Count);
              
            // The count byte just written is inputs.Count, so every input must map into
            // allowedInputs or the method throws; Convert.ToByte also throws OverflowException
            // when the count exceeds 255.
            foreach (LogicalTool inTool in inputs)
            {
                if (allowedInputs.Contains(inTool))
                {
                    int inputIndex = allowedInputs.IndexOf(inTool);
                    // Convert.ToByte throws OverflowException for an index above 255, so only the
                    // first 256 allowed inputs can be encoded.
                    stream[offset++] = Convert.ToByte(inputIndex);
                }
                else
                {
                    throw new SYMENIAToolException("", ToolType);
                }
            }
            //El punto de fijación de la estampa...
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftY, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            return true;
        }

        /// <summary>
        /// Parses one record written by GetParamsAsStream for the same version, replacing the tool
        /// name, inputsPositions, coordinates and, for 3.0, the flags and ParamsList entries.
        /// </summary>
        public bool SetParamsFromStream(ref byte[] stream, ref int offset, string version)
        {
            if (stream == null)
            {
                throw new SYMENIAToolException("", ToolType);
            }
            int initialOffset = offset;
            int readedBytes = 0;
            // The stored length is checked only after every field has been parsed, against the
            // number of bytes actually consumed.
            if (!ByteStreamUtilities.ReadInt32LI(out readedBytes, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (Convert.ToInt32(stream[offset++]) != 26)
            {
                throw new SYMENIAToolException("", ToolType);
            }
            string readedName = "";
            if (!ByteStreamUtilities.ReadString(out readedName, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            // The name is assigned before the parameters are parsed, so if a later step throws,
            // the tool keeps the new name together with whatever parameters were already read.
            ToolName = readedName;
            bool result = false;
            if (InspVersion.CompareVersions(version, InspExeVersion.VERSION_3_0) < 0)
            {
                result = ReadToolInputParams_21(ref stream, ref offset);
            }
            else
            {
                result = ReadToolInputParams_30(ref stream, ref offset);
            }
            if (!result)
            {
                return false;
            }
            // Example: a prefix of 37 read at offset 100 requires offset to end at 141; any other
            // end position throws.
            if (offset - initialOffset - TOOLENDIM != readedBytes) //-4 por la longitud
            {
                throw new SYMENIAToolException("", ToolType);
            }
            return true;
        }

        /// <summary>
        /// Mirrors WriteToolInputParams_30 field by field; a field added to either method must be
        /// added at the same position in the other.
        /// </summary>
        private bool ReadToolInputParams_30(ref byte[] stream, ref int offset)
        {
            if (stream == null)
            {
                throw new SYMENIAToolException("", ToolType);
            }

            if (!ByteStreamUtilities.BSRead(out Name_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }

            //La cantidad de inputs. La cantidad de inputs y si es variable a ellos
            if (!ByteStreamUtilities.BSRead(out Input_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            byte readedInputsCount = 0;
            if (!ByteStreamUtilities.BSRead(out readedInputsCount, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }

            // Clearing first means the stream fully replaces any positions loaded earlier instead
            // of adding to them.
            inputsPositions.Clear();
            for (int i = 0; i < readedInputsCount; i++)
            {
                byte readedInput = 0;
                if (!ByteStreamUtilities.BSRead(out readedInput, ref stream, ref offset))
                {
                    throw new SYMENIAToolException("", ToolType);
                }
                inputsPositions.Add(Convert.ToInt32(readedInput));
            }

            //Coordenadas del punto TL
            int readedBSX = 0;
            if (!ByteStreamUtilities.BSRead(out readedBSX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            // Values read as int32 are assigned to the coordinates, so stream round trips carry
            // only whole numbers.
            TopLeftX = readedBSX;

            int readedBSY = 0;
            if (!ByteStreamUtilities.BSRead(out readedBSY, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            TopLeftY = readedBSY;

            if (!ByteStreamUtilities.BSRead(out GetResult_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            // Reads into the getResults field directly, while the writer takes its value from the
            // GetResults property.
            if (!ByteStreamUtilities.BSRead(out getResults, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!ByteStreamUtilities.BSRead(out IncludedParams_Adjustable, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }

            // This starting value is always overwritten by the out parameter of BSRead.
            byte readParamsMask = 0xFF;
            if (!ByteStreamUtilities.BSRead(out readParamsMask, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            // Only the keys in BitParamsTable are updated from the mask byte.
            SetParamsListFromBitMask(readParamsMask);
            return true;
        }

        private bool ReadToolInputParams_21(ref byte[] stream, ref int offset)
        {
            if (stream == null)
            {
                throw new SYMENIAToolException("", ToolType);
            }

            //La cantidad de inputs
            int readedInputsCount = Convert.ToInt32(stream[offset++]);
            // The stream replaces any earlier positions, matching the 3.0 reader.
            inputsPositions.Clear();
            for (int i = 0; i < readedInputsCount; i++)
            {
                // Each input index takes exactly one byte, so the count byte read above fixes how
                // many bytes the loop consumes.
                inputsPositions.Add(Convert.ToInt32(stream[offset++]));
            }
            //Coordenadas del punto de fijación
            int readedX = 0;
            int readedY = 0;
            // The two coordinates follow the indices directly as little-endian int32 values, as
            // WriteToolInputParams_21 writes them.
            if (!ByteStreamUtilities.ReadInt32LI(out readedX, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            TopLeftX = readedX;

            if (!ByteStreamUtilities.ReadInt32LI(out readedY, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            TopLeftY = readedY;
            return true;
        }
        /// <summary>
        /// Result record layout: length prefix, marker 26, tool name, one status byte, then the
        /// int32 result stored in IntResult.
        /// </summary>
        public bool SetResultFromStream(ref byte[] stream, ref int offset, string version)
        {
            if (stream == null)
            {
                throw new SYMENIAToolException("", ToolType);
            }
            int readedBytes = 0;
            // This read advances past the 4-byte length prefix; the value is not checked against
            // the bytes consumed afterwards.
            if (!ByteStreamUtilities.ReadInt32LI(out readedBytes, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (Convert.ToInt32(stream[offset++]) != 26)
            {
                throw new SYMENIAToolException("", ToolType);
            }
            string readedName = "";
            if (!ByteStreamUtilities.ReadString(out readedName, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            // Results apply only when the name matches exactly; string.Equals here is ordinal and
            // case-sensitive.
            if (!readedName.Equals(ToolName))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            offset++; //Se saltea el byte de status.
            int readedResult = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out readedResult, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            // Unlike SetFastResultFromStream, this record carries no execution time and leaves the
            // part counters unchanged.
            IntResult = readedResult;
            return true;
        }

        /// <summary>
        /// The fast result record has no length prefix; it begins with the marker, then the name,
        /// the int32 result, a little-endian double execution time and, from 3.0 on, three
        /// counters.
        /// </summary>
        public bool SetFastResultFromStream(ref byte[] stream, ref int offset, string version)
        {
            if (stream == null)
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (Convert.ToInt32(stream[offset++]) != 26)
            {
                throw new SYMENIAToolException("", ToolType);
            }
            string readedName = "";
            if (!ByteStreamUtilities.ReadString(out readedName, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!readedName.Equals(ToolName))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            // The result must be read before the time, because the two are stored back to back
            // with no separators.
            int readedResult = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out readedResult, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            IntResult = readedResult;
            double readedTime = 0;
            if (!ByteStreamUtilities.ReadDoubleLI(out readedTime, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            ExecutionTime = readedTime;

            // From 3.0 on the counters come from the stream; for older versions they are updated
            // locally from the result value.
            if (InspVersion.CompareVersions(version, InspExeVersion.VERSION_3_0) >= 0)
            {
                return ReadFastResult_30(ref stream, ref offset);
            }
            else
            {
                ++PartCounter;
                // Example: results 0, 5 and 0 arriving in turn leave PartCounter 3,
                // PartPassCounter 2 and PartFailCounter 1, since any nonzero result counts as a
                // fail.
                if (IntResult == 0)
                {
                    ++PartPassCounter;
                }
                else
                {
                    ++PartFailCounter;
                }

            }
          

            return true;
        }

        /// <summary>
        /// Reads three ints in order: total, pass and fail counters.
        /// </summary>
        public bool ReadFastResult_30(ref byte[] stream, ref int offset)
        {
            // The values replace the counters rather than adding to them, so the stream holds
            // running totals.
            if (!ByteStreamUtilities.ReadInt32LI(out PartCounter, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!ByteStreamUtilities.ReadInt32LI(out PartPassCounter, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (!ByteStreamUtilities.ReadInt32LI(out PartFailCounter, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            return true;
        }

        /// <summary>
        /// Chooses a layout by version: below 2.1 uses _10, 2.1 through 2.2 uses _20, and 3.0 or
        /// higher uses _30.
        /// </summary>
        public bool GetParamsAsXmlNode(ref XmlDocument xmlDocument, ref XmlElement bToolNode, string version)
        {
            if (InspVersion.CompareVersions(version, InspExeVersion.VERSION_2_1) < 0)
            {
                return GetParamsAsXmlNode_10(ref xmlDocument, ref bToolNode);
            }
            else if (InspVersion.CompareVersions(version, InspExeVersion.VERSION_2_2) <= 0)
            {
                return GetParamsAsXmlNode_20(ref xmlDocument, ref bToolNode);
            }
            else if (InspVersion.CompareVersions(version, InspExeVersion.VERSION_3_0) >= 0)
            {
                return GetParamsAsXmlNode_30(ref xmlDocument, ref bToolNode);
            }
            // Versions above 2.2 but below 3.0 match no branch and produce no node content.
            return false;
        }

        public bool GetParamsAsXmlNode_10(ref XmlDocument xmlDocument, ref XmlElement aToolNode)
        {
            // No XML is written for this layout; callers receive false.
            return false;
        }

        public bool GetParamsAsXmlNode_20(ref XmlDocument xmlDocument, ref XmlElement aToolNode)
        {
            //Cada herramienta sabe escribir su nodo, genera una estructura:
            // <tool>
            //   <type>type_name</type>
            //   <name>NOT_Name</name>
            //   <params>
            //      <param>
            //         <name> paramName </name>
            //         <value> paramValue </value>
            //      </param>
            //           .
            //           .
            //           .
            //   </params>
            // </tool>
            //

            if ((xmlDocument == null) || (aToolNode == null))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (aToolNode.ChildNodes.Count != 0) //si viene con algún hijo lo borro.
            {
                // XmlElement.RemoveAll removes the element's attributes as well as its children.
                aToolNode.RemoveAll();
            }

            //Nodo de tipo
            XmlElement typeNode = xmlDocument.CreateElement(SYMENIALogicalNOT.TypeNodeName);
            // The type node is written for readers of the document; SetParamsFromXmlNode does not
            // read it back.
            typeNode.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            aToolNode.AppendChild(typeNode);

            //Nodo de nombre
            XmlElement nameNode = xmlDocument.CreateElement(SYMENIALogicalNOT.NameNodeName);
            nameNode.InnerText = _toolName;
            aToolNode.AppendChild(nameNode);

            //Nodo de params = lista de nodos con los parámetros
            XmlElement paramsNode = xmlDocument.CreateElement(SYMENIALogicalNOT.ParamsNodeName);
            aToolNode.AppendChild(paramsNode);

            //se agregan los inputs como nodos de parámetros                        
            foreach (LogicalTool inTool in inputs)
            {
                if (allowedInputs.Contains(inTool))
                {
                    int inputNumber = allowedInputs.IndexOf(inTool);
                    // The value is the input's position in allowedInputs, as a decimal string;
                    // inputs missing from that list are left out.
                    XmlElement inputParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, SYMENIALogicalNOT.ConnectedInputNodeNameInnerText,
                        Convert.ToString(inputNumber));
                    paramsNode.AppendChild(inputParamNode);
                }
            }
            // In this layout the shape nodes carry the Input_Adjustable flag as a third argument,
            // while the input nodes carry none; LoadXmlInputParams_20 reads no adjustable values
            // at all.
            XmlElement shapeXNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, SYMENIALogicalNOT.ShapeXNodeNameInnertext,
                    Convert.ToString(TopLeftX), Convert.ToString(Input_Adjustable));
            paramsNode.AppendChild(shapeXNode);

            XmlElement shapeYNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, SYMENIALogicalNOT.ShapeYNodeNameInnerText,
                   Convert.ToString(TopLeftY), Convert.ToString(Input_Adjustable));
            paramsNode.AppendChild(shapeYNode);
            return true;
        }

        /// <summary>
        /// Same node structure as _20 plus a name_adjustable element and the get_results and
        /// included_params params, with adjustable flags on input, get_results and included_params
        /// nodes.
        /// </summary>
        public bool GetParamsAsXmlNode_30(ref XmlDocument xmlDocument, ref XmlElement aToolNode)
        {
            if ((xmlDocument == null) || (aToolNode == null))
            {
                throw new SYMENIAToolException("", ToolType);
            }
            if (aToolNode.ChildNodes.Count != 0) //si viene con algún hijo lo borro.
            {
                aToolNode.RemoveAll();
            }

            //Nodo de tipo
            XmlElement typeNode = xmlDocument.CreateElement(SYMENIALogicalNOT.TypeNodeName);
            typeNode.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            aToolNode.AppendChild(typeNode);

            //Nodo de nombre
            XmlElement nameNode = xmlDocument.CreateElement(SYMENIALogicalNOT.NameNodeName);
            nameNode.InnerText = _toolName;
            aToolNode.AppendChild(nameNode);

            XmlElement nameAdjustableNode = xmlDocument.CreateElement(SYMENIALogicalNOT.NameAdjustableNodeName);
            // bool.ToString gives "True" or "False", which Convert.ToBoolean in
            // SetParamsFromXmlNode parses back.
            nameAdjustableNode.InnerText = Name_Adjustable.ToString();
            aToolNode.AppendChild(nameAdjustableNode);

            //Nodo de params = lista de nodos con los parámetros
            XmlElement paramsNode = xmlDocument.CreateElement(SYMENIALogicalNOT.ParamsNodeName);
            aToolNode.AppendChild(paramsNode);

            //se agregan los inputs como nodos de parámetros                        
            foreach (LogicalTool inTool in inputs)
            {
                if (allowedInputs.Contains(inTool))
                {
                    int inputNumber = allowedInputs.IndexOf(inTool);
                    // Every input node repeats the single Input_Adjustable flag; on load, the last
                    // input node read decides the flag.
                    XmlElement inputParamNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, SYMENIALogicalNOT.ConnectedInputNodeNameInnerText,
                        Convert.ToString(inputNumber), Convert.ToString(Input_Adjustable));
                    paramsNode.AppendChild(inputParamNode);
                }
            }

            XmlElement shapeXNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, SYMENIALogicalNOT.ShapeXNodeNameInnertext,
                    Convert.ToString(TopLeftX));
            paramsNode.AppendChild(shapeXNode);

            XmlElement shapeYNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, SYMENIALogicalNOT.ShapeYNodeNameInnerText,
                   Convert.ToString(TopLeftY));
            paramsNode.AppendChild(shapeYNode);

            XmlElement getResultsNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, SYMENIALogicalNOT.GetResultsNodeNameInnerText,
               Convert.ToString(GetResults), Convert.ToString(GetResult_Adjustable));
            paramsNode.AppendChild(getResultsNode);

            // The mask byte is written as a decimal string; a mask of 0xFF, for example, becomes
            // "255", which Convert.ToByte in LoadXmlInputParams_30 reads back.
            XmlElement IncludedParamsNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, SYMENIALogicalNOT.IncludedParamsNodeNameInnerText,
               Convert.ToString(GetBitMaskFromParamsList()), Convert.ToString(IncludedParams_Adjustable));
            paramsNode.AppendChild(IncludedParamsNode);

            return true;
        }

        /// <summary>
        /// Expects name and params elements. A missing one causes a NullReferenceException instead
        /// of an SYMENIAToolException. GetElementsByTagName searches all descendants and the first
        /// match is used.
        /// </summary>
        public bool SetParamsFromXmlNode(ref XmlElement bToolNode, string version)
        {
            if (bToolNode == null)
            {
                throw new SYMENIAToolException("", ToolType);
            }

            //el tipo sólo sirve para asegurarnos que estamos levantando el tipo correcto,  por la interface
            XmlElement nameNode = (XmlElement)(bToolNode.GetElementsByTagName(SYMENIALogicalNOT.NameNodeName)).Item(0);
            ToolName = nameNode.InnerText;

            if (InspVersion.CompareVersions(version, InspExeVersion.VERSION_3_0) >= 0)
            {
                XmlElement nameAdjustableNode = (XmlElement)(bToolNode.GetElementsByTagName(SYMENIALogicalNOT.NameAdjustableNodeName)).Item(0);
                // When the element is missing, a message is logged and Name_Adjustable keeps its
                // previous value.
                if (nameAdjustableNode != null)
                {
                    Name_Adjustable = Convert.ToBoolean(nameAdjustableNode.InnerText);
                }
                else
                {
                    LogUtilities.NodeNotFoundMessage("NOT", NameAdjustableNodeName);
                }
            }

            XmlElement paramNode = (XmlElement)(bToolNode.GetElementsByTagName(SYMENIALogicalNOT.ParamsNodeName)).Item(0);
            // Every param element below params is collected, however deeply nested.
            XmlNodeList paramList = paramNode.GetElementsByTagName(SYMENIALogicalNOT.InputParamNodeName);

            // Versions up to 2.2, including those below 2.1, use the 2.0 loader; 3.0 and above use
            // the 3.0 loader.
            if (InspVersion.CompareVersions(version, InspExeVersion.VERSION_2_2) <= 0)
            {
                return LoadXmlInputParams_20(paramList);                
            }
            else if (InspVersion.CompareVersions(version, InspExeVersion.VERSION_3_0) >= 0)
            {
                return LoadXmlInputParams_30(paramList);
            }
            // Versions above 2.2 and below 3.0 load only the name and then return false.
            return false;
        }
        /// <summary>
        /// Applies each param by its name child; a param without name or value children causes a
        /// NullReferenceException.
        /// </summary>
        private bool LoadXmlInputParams_20(XmlNodeList paramList)
        {
            foreach (XmlNode node in paramList)
            {
                XmlElement nameNode = (XmlElement)((XmlElement)node).GetElementsByTagName(SYMENIALogicalNOT.InputParamNameNodeName).Item(0);
                XmlElement valueNode = (XmlElement)((XmlElement)node).GetElementsByTagName(SYMENIALogicalNOT.InputParamValueNodeName).Item(0);
                string paramName = nameNode.InnerText;
                string paramValue = valueNode.InnerText;
                if (paramName.Equals(SYMENIALogicalNOT.ConnectedInputNodeNameInnerText))
                {
                    // Positions are appended without clearing inputsPositions first, unlike in the
                    // stream readers, so loading twice into one instance keeps the earlier
                    // entries; int.Parse throws on non-numeric text.
                    inputsPositions.Add(int.Parse(paramValue));
                }
                else if (paramName.Equals(SYMENIALogicalNOT.ShapeXNodeNameInnertext))
                {
                    // Coordinates are parsed as doubles here, so XML can keep fractional values
                    // that the stream layouts drop.
                    TopLeftX = ByteStreamUtilities.DoubleParser(paramValue);
                }
                else if (paramName.Equals(SYMENIALogicalNOT.ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(paramValue);
                }
                else
                {
                    // An unknown param name is logged and skipped, so loading goes on with the
                    // remaining params.
                    LogUtilities.UnknownNodeFoundMessage("NOT", "2.1", paramName);
                }
            }
            return true;
        }
        /// <summary>
        /// Like LoadXmlInputParams_20, but it also reads the optional adjustable child for
        /// input_name, get_results and included_params.
        /// </summary>
        private bool LoadXmlInputParams_30(XmlNodeList paramList)
        {
            foreach (XmlNode node in paramList)
            {
                XmlElement nameNode = (XmlElement)((XmlElement)node).GetElementsByTagName(SYMENIALogicalNOT.InputParamNameNodeName).Item(0);
                XmlElement valueNode = (XmlElement)((XmlElement)node).GetElementsByTagName(SYMENIALogicalNOT.InputParamValueNodeName).Item(0);
                XmlElement adjustableNode = (XmlElement)((XmlElement)node).GetElementsByTagName(SYMENIALogicalNOT.InputParamAdjustableNodeName).Item(0);
                string paramName = nameNode.InnerText;
                string paramValue = valueNode.InnerText;
                // Stays empty when there is no adjustable child; it is parsed only inside checks
                // for that child.
                string paramAdjustableValue = "";
                if (adjustableNode != null)
                {
                    paramAdjustableValue = adjustableNode.InnerText;
                }


                if (paramName.Equals(SYMENIALogicalNOT.ConnectedInputNodeNameInnerText))
                {
                    inputsPositions.Add(int.Parse(paramValue));

                    if (adjustableNode != null)
                    {
                        // Each input_name param overwrites the same flag, so the last one in
                        // document order decides the value.
                        Input_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    }
                    else
                    {
                        // The logged node name joins the param name and "adjustable" without a
                        // separator, e.g. "input_nameadjustable".
                        LogUtilities.NodeNotFoundMessage("NOT", paramName + SYMENIALogicalNOT.InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(SYMENIALogicalNOT.ShapeXNodeNameInnertext))
                {
                    TopLeftX = ByteStreamUtilities.DoubleParser(paramValue);
                }
                else if (paramName.Equals(SYMENIALogicalNOT.ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(paramValue);
                }
                else if (paramName.Equals(SYMENIALogicalNOT.GetResultsNodeNameInnerText))
                {
                    // Convert.ToBoolean accepts "True" or "False" in any letter case and throws
                    // FormatException for other text.
                    GetResults = Convert.ToBoolean(paramValue);
                    if (adjustableNode != null)
                    {
                        GetResult_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("NOT", paramName + SYMENIALogicalNOT.InputParamAdjustableNodeName);
                    }
                }
                else if (paramName.Equals(SYMENIALogicalNOT.IncludedParamsNodeNameInnerText))
                {
                    // Convert.ToByte throws OverflowException outside 0–255 and FormatException
                    // for non-numeric text, so a bad mask stops the load before ParamsList
                    // changes.
                    byte readParamsMask = Convert.ToByte(paramValue);
                    SetParamsListFromBitMask(readParamsMask);

                    if (adjustableNode != null)
                    {
                        IncludedParams_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("NOT", paramName + SYMENIALogicalNOT.InputParamAdjustableNodeName);
                    }
                }
                else
                {
                    // Unknown names are logged with the 3.0 label and skipped.
                    LogUtilities.UnknownNodeFoundMessage("NOT", "3.0", paramName);
                }
            }
            return true;
        }

        //devuevle un arreglo de strings para mostrar en Browse
        public string[] ToStringArray(CultureInfo culture)
        {
            // The resource set is looked up in this assembly under a fixed base name, and the
            // culture argument picks the localized strings.
            ResourceManager rm = new ResourceManager("InspmanagerDLL.Labels.DS.SYMENIAInspection.culture", this.GetType().Assembly);
            // Returns two entries: the tool name, and the localized "tool type" label followed by
            // the localized type name, whose resource key is the type string.
            return new string[] { ToolName, rm.GetString("inspParams_toolType", culture) + " " + rm.GetString(ParamsTable.GetToolTypeAsString(ToolType), culture)};
        }

        public string[] ToStringArray(CultureInfo culture, bool statistics)
        {
            // The statistics flag is ignored, so both overloads give the same array.
            return ToStringArray(culture);
        }

        //devuevle un arreglo de strings con las estadísticas
        public string[] Statistics(CultureInfo culture)
        {
            ResourceManager rm = new ResourceManager("InspmanagerDLL.Labels.DS.SYMENIAInspection.culture", this.GetType().Assembly);
            // Fixed order: name, execution time, passes, fails, total.
            string[] statsArray = new string[5];
            double time = ExecutionTime;
            double passPercent = 0;
            double failPercent = 0;
            // With no parts counted, both percentages stay 0, which avoids dividing by zero.
            if (PartCounter != 0)
            {
                // Example: 3 passes out of 8 gives 37.5; Convert.ToInt32 rounds half to even, so
                // 37.5 is shown as 38 and 12.5 as 12.
                passPercent = Convert.ToDouble(PartPassCounter) / Convert.ToDouble(PartCounter) * 100.0;
                failPercent = Convert.ToDouble(PartFailCounter) / Convert.ToDouble(PartCounter) * 100.0;
            }
            statsArray[0] = ToolName;
            // The time is shown with two decimals, formatted in the current thread culture rather
            // than the culture argument.
            statsArray[1] = String.Format("{0:0.00}", time) + " ms";
            statsArray[2] = PartPassCounter + " " + rm.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(passPercent) + "% )";
            statsArray[3] = PartFailCounter + " " + rm.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(failPercent) + "% )";
            statsArray[4] = PartCounter + " " + rm.GetString("inspParams_partUnits", culture);
            return statsArray;
        }
        #region TALRONOR
        public string[] TALRONOR_Flags
        {
            get
            {
                // The getter returns a new empty array on each call and the setter discards its
                // value.
                return new string[] {};
            }
            set { }
        }
        #endregion
        #endregion

        /// <summary>
        /// Only reports whether the target version is 2.1 or later; no tool state is changed.
        /// </summary>
        public bool ConvertVersion(string newVersion)
        {
            if (InspVersion.CompareVersions(newVersion, InspExeVersion.VERSION_2_1) >= 0)
            {
                return true;
            }
            return false;
        }

        protected byte GetBitMaskFromParamsList()
        {
            // Bits that no ParamsList entry covers stay set in the result.
            byte mask = 0xFF;  //Inicializo la máscara en todos unos.
            foreach (KeyValuePair<string, bool> parItem in this.ParamsList)
            {
                if (parItem.Value)
                {
                    // A ParamsList key missing from BitParamsTable makes the dictionary indexer
                    // throw KeyNotFoundException.
                    ByteStreamUtilities.MaskSet(ref mask, BitParamsTable[parItem.Key]);
                }
                else
                {
                    ByteStreamUtilities.MaskUnSet(ref mask, BitParamsTable[parItem.Key]);
                }
            }
            return mask;
        }

        /// <summary>
        /// The inverse of GetBitMaskFromParamsList for the keys in BitParamsTable; other ParamsList
        /// entries are not touched.
        /// </summary>
        protected void SetParamsListFromBitMask(byte mask)
        {
            foreach (string key in BitParamsTable.Keys)
            {
                // Assigning through the indexer adds the key when ParamsList lacks it and replaces
                // its value otherwise.
                ParamsList[key] = ByteStreamUtilities.MaskTest(mask, BitParamsTable[key]);
            }
        }

        /// <summary>
        /// Explicit interface implementation, so code that holds the interface reads the same
        /// inherited ParamsList dictionary that the mask helpers change.
        /// </summary>
        Dictionary<string, bool> SYMENIAInspectionElement.ParamsList
        {
            get
            {
                return this.ParamsList;
            }
        }
    }
}
