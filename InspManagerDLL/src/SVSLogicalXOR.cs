/*
 * Serializes one XOR logic tool of an inspection for a sensor link. Parameters go to and from a
 * byte stream and an XML element in layouts chosen by a version string. The stream writers and
 * readers send and check a 4-byte length prefix, a type byte and the name, then hand off to a
 * 2.1-style or 3.0-style body method. Results and pass/fail counters come back through separate
 * stream readers and are turned into display strings. BitParamsTable maps ParamsList keys to bits
 * of the included-params byte, which the stream and XML code read and write.
 */
using System;
using System.Resources;
using VisionToolLibrary5;
using VisionToolLibrary5.Utils;
using System.Xml;
using System.Collections.Generic;
using WPFResourceLibrary.Shared;
using System.Globalization;
using SVSToolException = InspManagerDLL.SYMENIAToolException;

namespace InspManagerDLL
{
    /// <summary>
    /// Adds the SVSInspectionElement contract to LogicalXOR. Its inputs, allowedInputs,
    /// inputsPositions, the adjustable flags, ParamsList and the part counters are used from the
    /// base class or its members.
    /// </summary>
    public class SVSLogicalXOR : LogicalXOR, SVSInspectionElement
    {
        /// <summary>
        /// Element names for the tool's XML node. NameNodeName and InputParamNameNodeName share the
        /// text "name", so a GetElementsByTagName search from the tool node can match a param's
        /// name element as well as the tool's own.
        /// </summary>
        private const String NameNodeName = "name";
        private const String TypeNodeName = "type";
        private const String ParamsNodeName = "params";
        private const String InputParamNodeName = "param";
        private const String InputParamNameNodeName = "name";
        private const String InputParamValueNodeName = "value";
        private const String InputParamAdjustableNodeName = "adjustable";
        private const String NameAdjustableNodeName = "name_adjustable";

        /// <summary>
        /// Values of a param's name element. The XML loaders compare against them to decide which
        /// property a param sets.
        /// </summary>
        private const String ConnectedInputNodeNameInnerText = "input_name";
        private const String ShapeXNodeNameInnertext = "shape_X";
        private const String ShapeYNodeNameInnerText = "shape_Y";
        private const String GetResultsNodeNameInnerText = "get_results";
        private const String IncludedParamsNodeNameInnerText = "included_params";

        /// <summary>
        /// Holds the last size computed by GetToolDim, which overwrites it on each call.
        /// </summary>
        private int TOOLDIM = 0;
        /// <summary>
        /// Length of the size prefix that starts each tool record. The stream reader and writer
        /// subtract it, so the stored size counts only the bytes after the prefix.
        /// </summary>
        private int TOOLENDIM = 4;
        /// <summary>
        /// Holds the last value computed by GetInputParamsNumber.
        /// </summary>
        private int TOOLINPUTPARAMSNUMBER = 10;
        private const int TOOLLENOFFSET = 0;

        // Diccionario para relaccionar el nombre de la propiedad con la que relacionarse para el bitmask
        protected Dictionary<String, byte> BitParamsTable;

        /// <summary>
        /// Sets the tool type used in stream type checks and exception messages. It also fills
        /// BitParamsTable, so only the "toolName" and "logicResult" keys have bits (0x01 and 0x02)
        /// in the included-params mask.
        /// </summary>
        public SVSLogicalXOR()
            : base()
        {
            this.toolType = ToolType.LOGICAL_XOR;

            // Inicializar el diccionario
            this.BitParamsTable = new Dictionary<string, byte>();
            this.BitParamsTable.Add("toolName", 0x01);
            this.BitParamsTable.Add("logicResult", 0x02);
        }

        // SVSInspectionElement Members
        public int GetToolDim(String version)
        {
            // Returns the expected byte size of the tool record for a version, including the
            // 4-byte prefix. It also stores that size in TOOLDIM. Example for version 2.1 with a
            // 4-byte UTF-8 name and 2 inputs: 5+4+4+1+1+2+4+4 = 25. The name is measured in UTF-8
            // bytes, so a non-ASCII character can add more than one byte.
            if ((InspVersion.CompareVersions(version, "2.1") >= 0) && InspVersion.CompareVersions(version, "3.0") < 0)
            {
                this.TOOLDIM =
                    5 +                                             // Longitud del XORTool
                    System.Text.Encoding.UTF8.GetBytes(this.ToolName).Length +   // Longitud del nombre de la herramienta
                    4 +                                             // Posición x del centro
                    1 +                                             // Tipo
                    1 +                                             // Grados de Entrada
                    this.inputs.Count +                             // Grado de Entrada 1..METMAXINPUTS
                    4 +                                             // Posición x topleft deldetect shape
                    4;                                              // Posición y topleft deldetect shape
            }
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                // Example: a 4-byte name and 2 inputs give 5+4+5+2+4+4+5+5+4+4 = 42. Each input
                // adds 2 bytes here, against 1 in the 2.1 layout.
                this.TOOLDIM = 5 +                                  // Longitud del XORTool
                    System.Text.Encoding.UTF8.GetBytes(this.ToolName).Length +       // Longitud del nombre de la herramienta
                    4 + 1 +                                         // Longitud y tipo
                    1 + 1 +                                         // Nombre y entradas adjustables
                    4 +                                             // Grados de Entrada
                    2 * this.inputs.Count +                         // Grado de Entrada 1..METMAXINPUTS + Adjustable
                    5 +                                             // Posición x topleft deldetect shape + Adjustable
                    5 +                                             // Posición y topleft deldetect shape + Adjustable
                    4 +                                             // Parámetros de salida
                    4;                                              // Parámetros incluidos + Adjustable
            }
            else
            {
                // Versions before 2.1 give 0.
                this.TOOLDIM = 0;
            }

            return (TOOLDIM);
        }

        /// <summary>
        /// Gives one entry for the input count plus one for each connected input; the version
        /// argument is not read. Example: 3 inputs give 1+3 = 4.
        /// </summary>
        public int GetInputParamsNumber(String version)
        {
            this.TOOLINPUTPARAMSNUMBER =
                    1 +                                             // Grados de Entrada
                    this.inputs.Count;                              // Grado de Entrada 1..METMAXINPUTS

            return (TOOLINPUTPARAMSNUMBER);
        }

        /// <summary>
        /// Writes one record: a size prefix, the type byte, the name and a version-specific body.
        /// On return, offset points just past the record. The prefix is first written with
        /// GetToolDim's estimate and then overwritten with the size actually written.
        /// </summary>
        public bool GetParamsAsStream(ref Byte[] stream, ref int offset, String version)
        {
            // The length check compares the whole array against the record size. It does not take
            // the start offset into account.
            if (stream == null || stream.Length < this.GetToolDim(version))
            {
                throw new SVSToolException("", this.ToolType);
            }

            // Guardamos la posición en la que guardaremos al final el tamaño
            int olsOffSet = offset;

            // No estoy haciendo controles de lenght ni sobrepasar el array de bytes.
            // Estos controles los dejo a un nivel superior, en el rpoceso de Marshaling entre el PC y el sensor.
            if (!ByteStreamUtilities.WriteUInt32LI(Convert.ToUInt32(this.GetToolDim(version)),
                ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            // Ponemos el tipo de la herramienta
            stream[offset++] = (Byte)ToolType.LOGICAL_XOR;

            // Nombre
            if (!ByteStreamUtilities.WriteString(this.ToolName, ref stream, ref offset, version))
            {
                throw new SVSToolException("", this.ToolType);
            }

            // Any version below 3.0 uses the 2.1 body, including versions below 2.1.
            bool resOut = false;

            if (InspVersion.CompareVersions(version, "3.0") < 0)
            {
                resOut = WriteToolInputParams_21(ref stream, ref offset);
            }
            else
            {
                resOut = WriteToolInputParams_30(ref stream, ref offset);
            }

            if (resOut == false)
            {
                return false;
            }

            // // Escribimos ahora el tamaño en bytes de la herramienta
            int size = offset - olsOffSet - TOOLENDIM;
            // A separate offset is used to patch the prefix, so the caller's offset stays at the
            // end of the record. Example: a record that starts at 100 and ends at 142 stores
            // 142-100-4 = 38.
            int tempOffset = olsOffSet;
            if (!ByteStreamUtilities.WriteInt32LI(size, ref stream, ref tempOffset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            return (true);
        }

        /// <summary>
        /// Writes the 3.0 body in this order: name flag, input flag, input count, one position per
        /// allowed input, X, Y, get-results flag, get-results, included-params flag,
        /// included-params mask. ReadToolInputParams_30 reads fields in the same order, so both
        /// must change together.
        /// </summary>
        private bool WriteToolInputParams_30(ref Byte[] stream, ref int offset)
        {
            if (stream == null)
            {
                throw new SVSToolException("", this.ToolType);
            }

            // Ponemos el flag de nombre fijo
            if (!ByteStreamUtilities.BSWrite(this.Name_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            // Ponemos el flag de entradas fijas
            if (!ByteStreamUtilities.BSWrite(this.Input_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            // Ponemos el número de entradas
            if (!ByteStreamUtilities.BSWrite((byte)CountAllowedInputs(), ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            // Ponemos la posiciones de los toll de los que despende
            foreach (LogicalTool lt in this.inputs)
            {
                // Inputs missing from allowedInputs are skipped. The count byte comes from
                // CountAllowedInputs, and a reader treats it as the number of position bytes that
                // follow, so the two must match.
                if (allowedInputs.Contains(lt))
                {
                    // A position is the input's index in allowedInputs, not in inputs. A reader
                    // gets the index back through inputsPositions.
                    if (!ByteStreamUtilities.BSWrite((Byte)allowedInputs.IndexOf(lt), ref stream, ref offset))
                    {
                        throw new SVSToolException("", this.ToolType);
                    }
                }
            }

            // Posición x top left
            if (!ByteStreamUtilities.BSWrite((int)this.TopLeftX, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            // // Posición y top left
            if (!ByteStreamUtilities.BSWrite((int)this.TopLeftY, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            // // Get Results Adjustable
            if (!ByteStreamUtilities.BSWrite(this.GetResult_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            // // Get Results
            if (!ByteStreamUtilities.BSWrite(this.GetResults, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            // // Included Params Adjustable
            if (!ByteStreamUtilities.BSWrite(this.IncludedParams_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            // Estos son los parámetros que se van a mandar
            if (!ByteStreamUtilities.BSWrite(this.GetBitMaskFromParamsList(), ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            return (true);
        }

        /// <summary>
        /// Writes the 2.1 body: a one-byte count of all inputs, one position byte per input, then X
        /// and Y through WriteInt32LI.
        /// </summary>
        private bool WriteToolInputParams_21(ref Byte[] stream, ref int offset)
        {
            if (stream == null)
            {
                throw new SVSToolException("", this.ToolType);
            }

            // Ponemos el número de entradas
            stream[offset++] = Convert.ToByte(this.inputs.Count);

            // Ponemos la posiciones de los toll de los que despende
            foreach (LogicalTool lt in this.inputs)
            {
                // Unlike the 3.0 body, an input outside allowedInputs aborts the write with an
                // exception. This keeps the count byte equal to the number of positions written.
                if (allowedInputs.Contains(lt))
                {
                    // Convert.ToByte throws OverflowException when the index is above 255.
                    int pos = allowedInputs.IndexOf(lt);
                    stream[offset++] = Convert.ToByte(pos);
                }
                else
                {
                    throw new SVSToolException("", this.ToolType);
                }
            }

            // Posición x top left
            if (!ByteStreamUtilities.WriteInt32LI((int)this.TopLeftX, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            // Posición y top left
            if (!ByteStreamUtilities.WriteInt32LI((int)this.TopLeftY, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            return (true);
        }

        // Set Parameters functions
        public bool SetParamsFromStream(ref Byte[] stream, ref int offset, String version)
        {

            // Verificamos que es un stream válido
            if (stream == null)
            {
                // Reads a record written by GetParamsAsStream, with the same prefix, type byte and
                // name, then the version-specific body. Nothing checks that the stream is long
                // enough before indexing.
                throw new SVSToolException("", this.ToolType);
            }

            // Guardamos la posición en la que guardaremos al final el tamaño
            int olsOffSet = offset;

            // No estoy haciendo controles de lenght ni sobrepasar el array de bytes.
            // Estos controles los dejo a un nivel superior, en el rpoceso de Marshaling entre el PC y el sensor.
            int currOffSet = 0;

            // Leemos el tamaño de la herramienta
            if (!ByteStreamUtilities.ReadInt32LI(out currOffSet, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            // Comprobamos que es una herramienta de tipo XORTool
            if (stream[offset++] != (Byte)ToolType.LOGICAL_XOR)
            {
                // The type byte must equal LOGICAL_XOR; any other tool's record is rejected here.
                throw new SVSToolException("", this.ToolType);
            }

            // Nombre
            string toolName = "";
            if (!ByteStreamUtilities.ReadString(out toolName, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }
            // ToolName is set before the body is read, so if the body or size check fails later,
            // the name and any fields already read stay changed.
            this.ToolName = toolName;

            bool resOut = false;

            // Below 3.0 the 2.1 body is read, including versions below 2.1. This matches the
            // writer's split.
            if (InspVersion.CompareVersions(version, "3.0") < 0)
            {
                resOut = this.ReadToolInputParams_21(ref stream, ref offset);
            }
            else
            {
                resOut = this.ReadToolInputParams_30(ref stream, ref offset);
            }

            if (resOut == false)
            {
                return false;
            }

            // Bytes consumed, minus the 4-byte prefix, must equal the stored size. Example: a
            // start at 100 with a stored 38 requires the read to end at 142.
            if (offset - olsOffSet - TOOLENDIM != currOffSet)
            {
                throw new SVSToolException("", this.ToolType);
            }
            return (true);
        }

        /// <summary>
        /// Reads the 3.0 body in the same order as WriteToolInputParams_30. The flags, getResults
        /// and the coordinates are read straight into the object's fields and properties.
        /// </summary>
        private bool ReadToolInputParams_30(ref Byte[] stream, ref int offset)
        {
            if (stream == null)
            {
                throw new SVSToolException("", this.ToolType);
            }

            // Lectura de flags
            if (!ByteStreamUtilities.BSRead(out this.Name_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            // Lectura de flags
            if (!ByteStreamUtilities.BSRead(out this.Input_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            // Lectura de los grados de entrada
            Byte numInputs;
            if (!ByteStreamUtilities.BSRead(out numInputs, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }
            // Positions replace any earlier list. The inputs list itself is not rebuilt here; only
            // the allowedInputs indexes are stored.
            this.inputsPositions.Clear();

            // Lectura de las llamadas a esta herramienta
            for (int indInput = 0; indInput < numInputs; indInput++)
            {
                Byte input;
                // Reads exactly the number of position bytes given by the count byte. A count of 0
                // reads none and goes straight to X.
                if (!ByteStreamUtilities.BSRead(out input, ref stream, ref offset))
                {
                    throw new SVSToolException("", this.ToolType);
                }
                this.inputsPositions.Add(Convert.ToInt32(input));
            }

            // Lectura de la posición x de la herramienta top left
            int shapeX = 0;
            if (!ByteStreamUtilities.BSRead(out shapeX, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }
            this.TopLeftX = shapeX;

            // Lectura de la posición y de la herramienta top left
            int shapeY = 0;
            if (!ByteStreamUtilities.BSRead(out shapeY, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }
            this.TopLeftY = shapeY;

            // Flags de Adjustable
            if (!ByteStreamUtilities.BSRead(out this.GetResult_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            // Writes the field getResults directly, while the writer reads the GetResults
            // property.
            if (!ByteStreamUtilities.BSRead(out this.getResults, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            if (!ByteStreamUtilities.BSRead(out this.IncludedParams_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            // Lectura de params incluidos
            byte incParams;
            if (!ByteStreamUtilities.BSRead(out incParams, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }
            // Turns the received byte back into true or false entries in ParamsList, one for each
            // key in BitParamsTable.
            this.SetParamsListFromBitMask(incParams);

            return (true);
        }

        /// <summary>
        /// Reads the 2.1 body: count byte, that many position bytes, then X and Y through
        /// ReadInt32LI. The list is cleared first, so a repeated read does not append to old
        /// positions.
        /// </summary>
        private bool ReadToolInputParams_21(ref Byte[] stream, ref int offset)
        {
            if (stream == null)
            {
                throw new SVSToolException("", this.ToolType);
            }

            // Lectura de los grados de entrada
            int numInputs = Convert.ToInt32(stream[offset++]);
            this.inputsPositions.Clear();

            // Lectura de las llamadas a esta herramienta
            for (int indInput = 0; indInput < numInputs; indInput++)
            {
                this.inputsPositions.Add(Convert.ToInt32(stream[offset++]));
            }

            // Lectura de la posición x de la herramienta top left
            int shapeX = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out shapeX, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }
            this.TopLeftX = shapeX;

            // Lectura de la posición y de la herramienta top left
            int shapeY = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out shapeY, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }
            this.TopLeftY = shapeY;

            return (true);
        }

        /// <summary>
        /// Reads a result record: the size prefix, the type byte and a name that must equal
        /// ToolName, then one skipped byte and a 4-byte result into IntResult. The size is read
        /// only to move past it. The pass/fail counters are not changed here.
        /// </summary>
        public bool SetResultFromStream(ref Byte[] stream, ref int offset, String version)
        {
            if (stream == null)
            {
                throw new SVSToolException("", this.ToolType);
            }

            int currOffSet = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out currOffSet, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            // Comprobamos que es una herramienta de tipo XORTool
            if (stream[offset++] != (Byte)ToolType.LOGICAL_XOR)
            {
                throw new SVSToolException("", this.ToolType);
            }

            // Leemos y comparamos el nombre
            string toolName = "";
            if (!ByteStreamUtilities.ReadString(out toolName, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            // The name comparison is ordinal and case-sensitive, so a record for another tool of
            // the same type is rejected.
            if (!toolName.Equals(this.ToolName))
            {
                throw new SVSToolException("", this.ToolType);
            }

            // Avanzamos un byte para saltarnos el método
            offset++;

            // Leemos el resultado
            int resultado = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out resultado, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            this.IntResult = resultado;

            return (true);
        }

        /// <summary>
        /// Reads a short result record with no size prefix: type byte, matching name, 4-byte
        /// result, then an 8-byte execution time. For 3.0 and later, the counters come from the
        /// stream. For older versions they are counted here.
        /// </summary>
        public bool SetFastResultFromStream(ref Byte[] stream, ref int offset, String version)
        {
            if (stream == null)
            {
                throw new SVSToolException("", this.ToolType);
            }

            // Comprobamos que es una herramienta de tipo XORTool
            if (stream[offset++] != (Byte)ToolType.LOGICAL_XOR)
            {
                throw new SVSToolException("", this.ToolType);
            }

            // Leemos y comparamos el nombre
            string toolName = "";
            if (!ByteStreamUtilities.ReadString(out toolName, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            if (!toolName.Equals(this.ToolName))
            {
                throw new SVSToolException("", this.ToolType);
            }

            // Leemos el resultado
            int resultado = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out resultado, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            this.IntResult = resultado;

            double execTime = 0;
            if (!ByteStreamUtilities.ReadDoubleLI(out execTime, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }
            this.ExecutionTime = execTime;

            // From 3.0 on, the sensor's totals replace the local counters, and the local
            // increments below are skipped.
            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                return ReadFastResult_30(ref stream, ref offset);
            }

            // Actualizamos las estadísticas
            PartCounter++;
            // An IntResult of 0 counts as a pass and any other value as a fail. Example: results
            // 0, 5, 0 give PartCounter 3, PartPassCounter 2, PartFailCounter 1.
            if (this.IntResult == 0)
            {
                PartPassCounter++;
            }
            else
            {
                PartFailCounter++;
            }

            return (true);
        }

        /// <summary>
        /// Overwrites the counters in stream order: total, pass, fail. Each is read with
        /// ReadInt32LI, so they take 12 bytes in all.
        /// </summary>
        public bool ReadFastResult_30(ref Byte[] stream, ref int offset)
        {
            // Leemos los valores de las estadísticas
            if (!ByteStreamUtilities.ReadInt32LI(out PartCounter, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            if (!ByteStreamUtilities.ReadInt32LI(out PartPassCounter, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            if (!ByteStreamUtilities.ReadInt32LI(out PartFailCounter, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            return (true);
        }

        // Load Configuration functions
        public bool GetParamsAsXmlNode(ref XmlDocument xmlDocument, ref XmlElement bToolNode, String version)
        {
            // Picks the XML writer by version: below 2.1 the _10 writer, 2.1 to 2.2 inclusive the
            // _20 writer, 3.0 and up the _30 writer.
            if (InspVersion.CompareVersions(version, "2.1") < 0)
            {
                return this.GetParamsAsXmlNode_10(ref xmlDocument, ref bToolNode);
            }
            else if ((InspVersion.CompareVersions(version, "2.1") >= 0) && InspVersion.CompareVersions(version, "2.2") <= 0)
            {
                return this.GetParamsAsXmlNode_20(ref xmlDocument, ref bToolNode);
            }
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                return GetParamsAsXmlNode_30(ref xmlDocument, ref bToolNode);
            }

            // Versions after 2.2 and before 3.0 match no branch and give false, with the node left
            // untouched.
            return (false);
        }

        /// <summary>
        /// Returns false without writing anything, so XML export for versions below 2.1 always
        /// reports failure.
        /// </summary>
        public bool GetParamsAsXmlNode_10(ref XmlDocument xmlDocument, ref XmlElement aToolNode)
        {
            return (false);
        }

        /// <summary>
        /// Rebuilds the tool node with type, name and a params list. The list holds one input_name
        /// param per allowed input, then shape_X and shape_Y. In this layout the Input_Adjustable
        /// flag goes on the two shape params, not on the inputs.
        /// </summary>
        public bool GetParamsAsXmlNode_20(ref XmlDocument xmlDocument, ref XmlElement aToolNode)
        {
            if (xmlDocument == null || aToolNode == null)
            {
                throw new SVSToolException("", this.ToolType);
            }

            // Si el nodo de herramienta ya contiene hijos, los eliminamos y los regeneramos
            if (aToolNode.ChildNodes.Count != 0)
            {
                // Existing content is cleared so that repeated saves do not pile up duplicate
                // children. RemoveAll also removes the element's attributes.
                aToolNode.RemoveAll();
            }

            // Guardar el tipo
            XmlElement typeNode = xmlDocument.CreateElement(TypeNodeName);
            typeNode.InnerText = ParamsTable.GetToolTypeAsString(this.ToolType);
            aToolNode.AppendChild(typeNode);

            // Guardar el nombre
            XmlElement nameNode = xmlDocument.CreateElement(NameNodeName);
            nameNode.InnerText = this._toolName;
            aToolNode.AppendChild(nameNode);

            // Guardar los parámetros de entrada
            XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
            aToolNode.AppendChild(paramsNode);

            // Ponemos los parámetros
            // Posiciones de las llamadas
            foreach (LogicalTool input in this.inputs)
            {
                // As in the 3.0 stream body, inputs outside allowedInputs are left out of the XML.
                if (allowedInputs.Contains(input))
                {
                    int pos = allowedInputs.IndexOf(input);

                    XmlElement paramNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText, Convert.ToString(pos));
                    paramsNode.AppendChild(paramNode);
                }
            }

            // Convert.ToString on the coordinates follows the current culture. DoubleParser reads
            // these values back when the file is loaded.
            XmlElement shapeXNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, Convert.ToString(this.TopLeftX), Convert.ToString(this.Input_Adjustable));
            paramsNode.AppendChild(shapeXNode);

            XmlElement shapeYNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, Convert.ToString(this.TopLeftY), Convert.ToString(this.Input_Adjustable));
            paramsNode.AppendChild(shapeYNode);

            return (true);
        }

        /// <summary>
        /// Same rebuild as the 2.2 writer, with a name_adjustable element and get_results and
        /// included_params params added. Here the Input_Adjustable flag goes on each input_name
        /// param, and the shape params carry none.
        /// </summary>
        public bool GetParamsAsXmlNode_30(ref XmlDocument xmlDocument, ref XmlElement aToolNode)
        {
            if (xmlDocument == null || aToolNode == null)
            {
                throw new SVSToolException("", this.ToolType);
            }

            // Si el nodo de herramienta ya contiene hijos, los eliminamos y los regeneramos
            if (aToolNode.ChildNodes.Count != 0)
            {
                aToolNode.RemoveAll();
            }

            // Guardar el tipo
            XmlElement typeNode = xmlDocument.CreateElement(TypeNodeName);
            typeNode.InnerText = ParamsTable.GetToolTypeAsString(this.ToolType);
            aToolNode.AppendChild(typeNode);

            // Guardar el nombre
            XmlElement nameNode = xmlDocument.CreateElement(NameNodeName);
            nameNode.InnerText = this._toolName;
            aToolNode.AppendChild(nameNode);

            // Boolean.ToString gives "True" or "False", which Convert.ToBoolean accepts when
            // SetParamsFromXmlNode reads it back.
            XmlElement nameAdjustableNode = xmlDocument.CreateElement(NameAdjustableNodeName);
            nameAdjustableNode.InnerText = this.Name_Adjustable.ToString();
            aToolNode.AppendChild(nameAdjustableNode);

            // Guardar los parámetros de entrada
            XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
            aToolNode.AppendChild(paramsNode);

            // Ponemos los parámetros
            // Posiciones de las llamadas
            foreach (LogicalTool input in this.inputs)
            {
                if (allowedInputs.Contains(input))
                {
                    int pos = allowedInputs.IndexOf(input);

                    // Every input param carries the same Input_Adjustable flag, because the class
                    // keeps one flag for all inputs.
                    XmlElement paramNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText, Convert.ToString(pos), Convert.ToString(this.Input_Adjustable));
                    paramsNode.AppendChild(paramNode);
                }
            }

            XmlElement shapeXNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, Convert.ToString(this.TopLeftX));
            paramsNode.AppendChild(shapeXNode);

            XmlElement shapeYNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, Convert.ToString(this.TopLeftY));
            paramsNode.AppendChild(shapeYNode);

            XmlElement getResultsNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, GetResultsNodeNameInnerText, Convert.ToString(this.GetResults),Convert.ToString(this.GetResult_Adjustable));
            paramsNode.AppendChild(getResultsNode);

            // The mask is written as a decimal number, for example 255, which
            // LoadXmlInputParams_30 reads back with Convert.ToByte.
            XmlElement includedParamsNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, IncludedParamsNodeNameInnerText, Convert.ToString(GetBitMaskFromParamsList()), Convert.ToString(IncludedParams_Adjustable));
            paramsNode.AppendChild(includedParamsNode);

            return (true);
        }

        /// <summary>
        /// Loads name and params from a tool element. The element must contain a name element and a
        /// params element; a missing one leaves a null that the next access dereferences. Input
        /// positions are appended, not replaced.
        /// </summary>
        public bool SetParamsFromXmlNode(ref XmlElement bToolNode, String version)
        {
            if (bToolNode == null)
            {
                throw new SVSToolException("", this.ToolType);
            }

            // Leemos el nombre
            XmlElement nameNode = (XmlElement)bToolNode.GetElementsByTagName(NameNodeName).Item(0);
            // GetElementsByTagName searches all descendants in document order. The tool's own name
            // element comes before the params, so Item(0) picks it when the element is laid out as
            // the writers produce it.
            this.ToolName = nameNode.InnerText;

            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                // A missing name_adjustable only logs a message, and Name_Adjustable keeps its
                // current value.
                XmlElement nameAdjustableNode = (XmlElement)bToolNode.GetElementsByTagName(NameAdjustableNodeName).Item(0);
                if (nameAdjustableNode != null)
                {
                    this.Name_Adjustable = Convert.ToBoolean(nameAdjustableNode.InnerText);
                }
                else
                {
                    LogUtilities.NodeNotFoundMessage("XOR", NameAdjustableNodeName);
                }
            }

            // Creamos un iterador para recorrer los que nos falten
            XmlNodeList nodeList = ((XmlElement)bToolNode.GetElementsByTagName(ParamsNodeName).Item(0)).GetElementsByTagName(InputParamNodeName);

            // Versions up to 2.2 use the 2.0 loader, including those below 2.1. Versions from 3.0
            // use the 3.0 loader. Versions in between return false after the name has already been
            // set.
            if (InspVersion.CompareVersions(version, "2.2") <= 0)
            {
                return this.LoadXmlInputParams_20(nodeList);
            }
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                return this.LoadXmlInputParams_30(nodeList);
            }

            return (false);
        }

        /// <summary>
        /// Applies each param by its name text. input_name appends a position, and shape_X and
        /// shape_Y set the coordinates. Any other name is logged and skipped, not rejected. Every
        /// param must have name and value children.
        /// </summary>
        private bool LoadXmlInputParams_20(XmlNodeList paramList)
        {
            // Nos recorremos los hijos del bToolNode
            // Recorremos el resto de hijos para rellenar las propiedades
            // Posiciones de las llamadas
            foreach (XmlNode node in paramList)
            {
                XmlElement nameNode = (XmlElement)((XmlElement)node).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement valueNode = (XmlElement)((XmlElement)node).GetElementsByTagName(InputParamValueNodeName).Item(0);
                string name = nameNode.InnerText;
                string value = valueNode.InnerText;

                // inputsPositions is not cleared before loading, so loading into an object that
                // already has positions adds to them.
                if (name.Equals(ConnectedInputNodeNameInnerText))
                {
                    // Añadimos la herramienta
                    this.inputsPositions.Add(Int32.Parse(value));
                }
                else if (name.Equals(ShapeXNodeNameInnertext))
                {
                    // Adjustable flags in a 2.x file are ignored; only the value is read.
                    this.TopLeftX = ByteStreamUtilities.DoubleParser(value);
                }
                else if (name.Equals(ShapeYNodeNameInnerText))
                {
                    this.TopLeftY = ByteStreamUtilities.DoubleParser(value);
                }
                else
                {
                    LogUtilities.UnknownNodeFoundMessage("XOR", "2.1", name);
                }
            }

            return (true);
        }

        /// <summary>
        /// Same dispatch as the 2.0 loader, plus get_results and included_params. The optional
        /// adjustable child sets the matching flag when present and is otherwise logged. An empty
        /// adjustable string is never parsed, because each parse is guarded by the node check.
        /// </summary>
        private bool LoadXmlInputParams_30(XmlNodeList paramList)
        {
            // Nos recorremos los hijos del bToolNode
            // Recorremos el resto de hijos para rellenar las propiedades
            // Posiciones de las llamadas
            foreach (XmlNode node in paramList)
            {
                // Leemos las posiciones de las herramientas que tenemos conectadas

                XmlElement nameNode = (XmlElement)((XmlElement)node).GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement valueNode = (XmlElement)((XmlElement)node).GetElementsByTagName(InputParamValueNodeName).Item(0);
                // The adjustable child is optional. When it is absent, the flag properties keep
                // their current values.
                XmlElement adjustableNode = (XmlElement)((XmlElement)node).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);
                string name = nameNode.InnerText;
                string value = valueNode.InnerText;
                string adjustable = "";

                if (adjustableNode != null)
                {
                    adjustable = adjustableNode.InnerText;
                }

                if (name.Equals(ConnectedInputNodeNameInnerText))
                {
                    // Añadimos el valor
                    this.inputsPositions.Add(Int32.Parse(value));
                    //Añadimos el adjustable.
                    if (adjustableNode != null)
                    {
                        // All input params write the same Input_Adjustable property, so the last
                        // input_name param that has an adjustable child decides its value.
                        this.Input_Adjustable = Convert.ToBoolean(adjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("XOR", name + InputParamAdjustableNodeName);
                    }
                }
                else if (name.Equals(ShapeXNodeNameInnertext))
                {
                    this.TopLeftX = ByteStreamUtilities.DoubleParser(value);
                }
                else if (name.Equals(ShapeYNodeNameInnerText))
                {
                    this.TopLeftY = ByteStreamUtilities.DoubleParser(value);
                }
                else if (name.Equals(GetResultsNodeNameInnerText))
                {
                    this.GetResults = Convert.ToBoolean(value);

                    if (adjustableNode != null)
                    {
                        this.GetResult_Adjustable = Convert.ToBoolean(adjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("XOR", name + InputParamAdjustableNodeName);
                    }
                }
                else if (name.Equals(IncludedParamsNodeNameInnerText))
                {
                    // Convert.ToByte accepts decimal text from 0 to 255 and throws outside that
                    // range or on non-numeric text.
                    byte param = Convert.ToByte(value);
                    this.SetParamsListFromBitMask(param);

                    if (adjustableNode != null)
                    {
                        this.IncludedParams_Adjustable = Convert.ToBoolean(adjustable);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("XOR", name + InputParamAdjustableNodeName);
                    }
                }
                else
                {
                    LogUtilities.UnknownNodeFoundMessage("XOR", "3.0", name);
                }
            }

            return (true);
        }

        // ToString functions
        public string[] ToStringArray(CultureInfo culture)
        {
            // Returns the tool name and a localized type line. ResourceManager.GetString returns
            // null for a missing key, and null concatenates as an empty string, so missing labels
            // leave gaps instead of throwing.
            ResourceManager rm = new ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", this.GetType().Assembly);
            String[] res = new String[2];

            /*************************************************************************
            0	Tool name
            1	Type

            *************************************************************************/
            res[0] = this.ToolName;

            // The tool type's string form serves as a resource key, so each tool type needs its
            // own label entry.
            res[1] = rm.GetString("inspParams_toolType", culture) + " " +
            rm.GetString(ParamsTable.GetToolTypeAsString(ToolType), culture);

            return (res);
        }

        /// <summary>
        /// The statistics flag is ignored; the result is the same two entries.
        /// </summary>
        public string[] ToStringArray(CultureInfo culture, bool statistics)
        {
            return ToStringArray(culture);
        }

        /// <summary>
        /// Builds five display lines: name, execution time, pass count, fail count and total. Pass
        /// and fail also show their share of the total.
        /// </summary>
        public string[] Statistics(CultureInfo culture)
        {
            ResourceManager rm = new ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", this.GetType().Assembly);
            String[] res = new String[5];

            // Argumentos
            double execTime = this.ExecutionTime;
            double passInspRatio = 0;
            double failInspRatio = 0;

            // With no parts counted, both shares stay at 0% instead of dividing by zero.
            if (this.PartCounter != 0)
            {
                // Example: 2 passes out of 3 parts give 66.67, which Convert.ToInt32 rounds to 67.
                // It rounds halves to even, so 12.5 becomes 12.
                passInspRatio = (Convert.ToDouble(this.PartPassCounter) / Convert.ToDouble(this.PartCounter)) * 100;
                failInspRatio = (Convert.ToDouble(this.PartFailCounter) / Convert.ToDouble(this.PartCounter)) * 100;
            }

            /*************************************************************************
            0	   Tool Name
            1	   Execution time
            2	    Parts Pass Counter
            3	    Parts Fail Counter
            4	    Parts Counter

            *************************************************************************/
            res[0] = this.ToolName;
            // String.Format without a provider uses the current culture, not the culture argument.
            // For example, 3.5 appears as "3.50" or "3,50" depending on that culture.
            res[1] = String.Format("{0:0.00}", execTime) + " ms";
            res[2] = this.PartPassCounter + " " + rm.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(passInspRatio) + "% )";
            res[3] = this.PartFailCounter + " " + rm.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(failInspRatio) + "% )";
            res[4] = this.PartCounter + " " + rm.GetString("inspParams_partUnits", culture);

            return (res);
        }

        /// <summary>
        /// The getter returns a new empty array on each call, and the setter discards its value, so
        /// nothing is stored.
        /// </summary>
        public string[] TALRONOR_Flags
        {
            get { return new String[] { }; }
            set { }
        }

        /// <summary>
        /// Only checks the version: true for 2.1 or later, false before. No field of the tool is
        /// changed.
        /// </summary>
        public Boolean ConvertVersion(String newVersion)
        {
            if (InspVersion.CompareVersions(newVersion, "2.1") >= 0)
            {
                return true;
            }
            else
            {
                return (false);
            }
        }

        // Get the mask from the params list
        protected byte GetBitMaskFromParamsList()
        {
            // Builds the included-params byte for the stream and XML writers. The mask starts at
            // 0xFF, and each ParamsList entry is passed to MaskSet or MaskUnSet with its bit from
            // BitParamsTable. A ParamsList key that is not in BitParamsTable makes the dictionary
            // indexer throw KeyNotFoundException.
            byte mask = 0xFF;

            // Recorremos la lista de parámetros
            foreach (KeyValuePair<String, bool> par in base.ParamsList)
            {
                if (par.Value)
                {
                    ByteStreamUtilities.MaskSet(ref mask, this.BitParamsTable[par.Key]);
                }
                else
                {
                    ByteStreamUtilities.MaskUnSet(ref mask, this.BitParamsTable[par.Key]);
                }
            }

            return (mask);
        }

        // Set the params list from the mask
        protected void SetParamsListFromBitMask(byte mask)
        {
            // Recorremos la lista de parámetros
            foreach (String bitm in this.BitParamsTable.Keys)
            {
                // Vamos guardando los valores en la lista
                base.ParamsList[bitm] = ByteStreamUtilities.MaskTest(mask, this.BitParamsTable[bitm]);
            }
        }

        /// <summary>
        /// Exposes the base dictionary itself, not a copy. Callers through the interface see and
        /// change the same entries that the bitmask methods update.
        /// </summary>
        Dictionary<String, bool> SVSInspectionElement.ParamsList
        {
            get { return (base.ParamsList); }
        }

    }
}
