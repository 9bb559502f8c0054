/*
 * Moves the settings and results of a brightness inspection tool between its object state and
 * three outside forms: a versioned binary configuration block, a versioned XML node, and binary
 * result messages. Each public entry point compares the version with InspVersion.CompareVersions
 * and hands the work to a reader or writer for that version. Every binary routine moves one shared
 * offset passed by reference, so fields must be read in exactly the order they were written. A
 * configuration block begins with a four-byte length that is written first as a placeholder and
 * filled in afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using VisionToolLibrary5;
using WPFResourceLibrary.Shared;
using System.Xml;
using System.Xml.Serialization;
using VisionToolLibrary5.Utils;
using SVSToolException = InspManagerDLL.SYMENIAToolException;
namespace InspManagerDLL
{
    /// <summary>
    /// Adds serialization to the inherited brightness tool. The ROI, thresholds, adjustable flags,
    /// input lists and counters are inherited members, and this class only moves them in and out of
    /// byte streams and XML. Each version branch keeps its own field order, so any change to one
    /// writer needs the same change in the reader for that version. For the same reason, GetToolDim
    /// must be updated when a field is added to a binary layout.
    /// </summary>
    public class SVSBrightnessTool : BrightnessTool, SVSInspectionElement
    {
        //Nombres de los nodos del fichero xml
        private const string NameNodeName = "name";
        /// <summary>
        /// Element names for the tool node and its ROI child. The XML writers and
        /// SetParamsFromXmlNode share these strings, so renaming one changes the XML that every
        /// version produces and the XML it accepts.
        /// </summary>
        private const string TypeNodeName = "type";
        private const string ParamsNodeName = "params";
        private const string RoiNodeName = "roi";
        private const string XRoiNodeName = "x";
        private const string YRoiNodeName = "y";
        private const string WRoiNodeName = "width";
        private const string HRoiNodeName = "height";
        private const string ShapeRoiNodeName = "shape";
        private const string AlphaRoiNodeName = "alpha";
        /// <summary>
        /// The loaders expect each input parameter as a 'param' element with a 'name' and a 'value'
        /// child. From 2.0 they also look for an optional 'adjustable' child. They choose the
        /// target field by the text of 'name'.
        /// </summary>
        private const string InputParamNodeName = "param";
        /// <summary>
        /// Has the same text, 'name', as NameNodeName. A descendant search for 'name' on the tool
        /// node therefore also finds these elements inside params, and SetParamsFromXmlNode relies
        /// on element order to tell them apart.
        /// </summary>
        private const string InputParamNameNodeName = "name";
        private const string InputParamValueNodeName = "value";
        private const string InputParamAdjustableNodeName = "adjustable";
        /// <summary>
        /// Only the 3.0 writer emits this element, and it places it as a direct child of the tool
        /// node, outside params. The reader looks for it only from 3.0 and only logs when it is
        /// missing.
        /// </summary>
        private const string NameAdjustableNodeName = "name_adjustable";

        // Nombres XML v1.0
        private const string ThresholdNodeNameInnerText = "threshold";
        /// <summary>
        /// GetParamsAsXmlNode_10 does not write max_threshold, and LoadXmlInputParams_10 logs it as
        /// an unknown node. Only the 2.0 and later XML paths use it, even though it is listed with
        /// the 1.0 names.
        /// </summary>
        private const string MaxThresholdNodeNameInnerText = "max_threshold";
        private const string GainNodeNameInnerText = "gain";
        private const string MaxIntensityNodeNameInnerText = "max_intensity";
        private const string MinIntensityNodeNameInnerText = "min_intensity";

        // Nombres XML v2.2
        private const string ReversedNodeNameInnerText = "reversed_logic";
        /// <summary>
        /// Each connected input becomes one param with this name. Its value is the input's index in
        /// allowedInputs, not its index in inputs.
        /// </summary>
        private const string ConnectedInputNodeNameInnerText = "input_name";

        // Nombres XML v2.2
        private const string ShapeXNodeNameInnertext = "shape_X";
        private const string ShapeYNodeNameInnerText = "shape_Y";

        // Nombres XML v3.0
        private const string GetResultsNodeNameInnerText = "get_results";
        /// <summary>
        /// The value is the decimal text of the byte built by GetBitMaskFromParamsList, for example
        /// '255' when no bit has been cleared. On load, Convert.ToByte rejects anything outside 0
        /// to 255.
        /// </summary>
        private const string IncludedParamsNodeNameInnerText = "included_params";
        //Tamaño de la zona de datos comunes para todas las herramientas en los mensajes binarios de configuración
        private const int TOOLLENOFFSET = 0;
        //Tamaño del nombre en el mensaje binario de configuración
        private const int TOOLNAMEDIM = 256;
        //Tamaño de la zona específica de parámetros de entrada en los mensajes binarios de configuración
        private int TOOLDIM = 303; //v1.2 y anteriores: 5+220+4+1+1+5+5+5+5+9+5+5+5+5+5=294; v2.0: 5+220+4+1+1+1+5+5+5+5+9+6+6+6+6=307; v2.1: 5+220+4+1+1+1+5+5+5+5+9+5+3+6+6+6+6+6+4+4=308 v2.2: 5+220+4+1+1+1+5+5+5+5+9+5+3+6+6+6+6+6+4+4+1+2=309; v3.0: 5+220+4+1+1+1+2+2+5+5+5+5+9+5+4+7+7+7+7+7+5+5+4+2+2=18+SIZEOF(STRING)+(NUMEROVENTANAS*10)+45+NUMEROENTRADAS=18+220+NUMEROVENTANAS*10+45+NUMEROENTRADAS=303+NUMEROVENTANAS*10+NUMEROENTRADAS
                       //Tamaño del bloque de finalización
        private int TOOLENDIM = 4; // v1.2 anteriores: 4; v2.0 en adelante: 0
                                   //Tamaño del bloque de id' de la herramienta, número de entradas y mascara de salidas implementadas
        private int TOOLINPUTPARAMSNUMBER = 10; //(sumando 1 al valor de getParamsAsStream con version 2.2) + num entradas;  nº = 1 (TOOLID) + 2 (NUM ENT + OUT) + num entradas + 7 (Params) 
        /// <summary>
        /// Sets the tool type and fills BitParamsTable, which maps six result-parameter names to
        /// the single bits 1, 2, 4, 8, 16 and 32. Bits 64 and 128 have no name.
        /// GetBitMaskFromParamsList looks up every ParamsList key in this table, so any key added
        /// to ParamsList also needs an entry here or the lookup throws KeyNotFoundException.
        /// </summary>
        public SVSBrightnessTool()
            : base()
        {
            toolType = WPFResourceLibrary.Shared.ToolType.SV_TOOL_BRIGHTNESS;
            BitParamsTable = new Dictionary<string, byte>();
            BitParamsTable.Add("toolName", 1);
            BitParamsTable.Add("logicResult", 2);
            BitParamsTable.Add("ROI_X", 4);
            BitParamsTable.Add("ROI_Y", 8);
            BitParamsTable.Add("ROI_alpha", 16);
            BitParamsTable.Add("valPerc", 32);
        }

        /// <summary>
        /// Returns the expected byte size of the configuration block for a version and stores it in
        /// TOOLDIM. Each term is the size of one fixed field. For '1.2' and earlier, the terms
        /// other than the name add up to 65, so a 7-byte name gives 72. For '2.0' the sum is also
        /// 65, and for '2.1' it is 87. A version that matches no branch, such as '1.5' or '2.5',
        /// gives 0.
        /// </summary>
        public int GetToolDim(string version)
        {
            // Up to 2.0 the name is measured in ASCII bytes, and from 2.1 in UTF-8 bytes. The two
            // counts differ only for non-ASCII text: 'ñ' counts 1 in ASCII, where it becomes '?',
            // and 2 in UTF-8.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
                TOOLDIM = 5 + System.Text.Encoding.ASCII.GetBytes(ToolName).Length + 4 + 1 + 1 + 5 + 5 + 5 + 5 + 9 + 5 + 5 + 5 + 5 + 5;
            else if (InspVersion.CompareVersions(version, "2.0") == 0)
                TOOLDIM = 5 + System.Text.Encoding.ASCII.GetBytes(ToolName).Length + 4 + 1 + 1 + 1 + 5 + 5 + 5 + 5 + 9 + 6 + 6 + 6 + 6;
            else if (InspVersion.CompareVersions(version, "2.1") == 0)
                TOOLDIM = 5 + System.Text.Encoding.UTF8.GetBytes(ToolName).Length + 4 + 1 + 1 + 1 + 5 + 5 + 5 + 5 + 9 + 5 + 3 + 6 + 6 + 6 + 6 + 6 + 4 + 4;
            else if (InspVersion.CompareVersions(version, "2.2") == 0)
                TOOLDIM = 5 + System.Text.Encoding.UTF8.GetBytes(ToolName).Length + 4 + 1 + 1 + 1 + 5 + 5 + 5 + 5 + 9 + 5 + 3 + 6 + 6 + 6 + 6 + 6 + 4 + 4 + 1 + inputs.Count;
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
                TOOLDIM = 5 + System.Text.Encoding.UTF8.GetBytes(ToolName).Length + 4 + 1 + 1 + 2 + 2 + 5 + 5 + 5 + 5 + 9 + 5 + 4 + 7 + 7 + 7 + 7 + 7 + 5 + 5 + 4 + 2 * inputs.Count + 4 + 4; //Nombre herr + idherr + template  +  len +  1 +    ROI     + num+VAr+ (1+ 4)*num params  
            else
                TOOLDIM = 0;

            // For '3.0' and later, the terms add up to 110 plus the name plus two bytes per entry
            // in inputs, so a 7-byte name with 2 inputs gives 121. For '2.2' the total is 88 plus
            // the name plus one byte per entry in inputs. The value is also left in TOOLDIM for
            // later reads of that field.
            return TOOLDIM;
        }
        /// <summary>
        /// Ignores version and always returns 10, also storing it in TOOLINPUTPARAMSNUMBER.
        /// GetParamsAsStream writes this value as the parameter-count byte, and SetParamsFromStream
        /// compares the incoming byte with it.
        /// </summary>
        private int GetInputParamsNumber(string version)
        {
            TOOLINPUTPARAMSNUMBER = 10;//(sumando 1 al valor de getParamsAsStream con version 2.2)  nº = 1 (toolid)  +  2 (nentr,mask)  + input Nentr + 7 param         
            return TOOLINPUTPARAMSNUMBER;//number of params
        }

        /// <summary>
        /// Writes the configuration into stream starting at offset, and leaves offset just past the
        /// last byte written. The layout is a four-byte length, one tool-type byte, the name, a
        /// parameter-count byte, and then the fields for the version. Write failures throw
        /// SVSToolException. The method returns false only when no version branch matches.
        /// </summary>
        public bool GetParamsAsStream(ref byte[] stream, ref int offset, string version)
        {
            if (stream == null || stream.Length < GetToolDim(version))
                throw new SVSToolException("BinGenError_InvalidParam", this.ToolType);
            // Saved so that the length field at the start of the block can be filled in once the
            // real size is known.
            int startOffset = offset;
            // Writes GetToolDim's value only as a placeholder that reserves the four bytes. The
            // counted length written at the end replaces it, so its value here has no effect on
            // the finished block.
            if (!ByteStreamUtilities.WriteUInt32LI(Convert.ToUInt32(GetToolDim(version)), ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingToolSize", this.ToolType);
            }

            // The tool-type byte that SetParamsFromStream and both result parsers check before
            // they consume it.
            stream[offset] = Convert.ToByte((int)WPFResourceLibrary.Shared.ToolType.SV_TOOL_BRIGHTNESS);
            offset++;

            // The name goes through WriteString together with the version string. GetToolDim
            // measures the name as ASCII up to 2.0 and as UTF-8 from 2.1.
            if (!ByteStreamUtilities.WriteString(ToolName, ref stream, ref offset, version))
            {
                throw new SVSToolException("BinGenError_ErrorWritingToolName", this.ToolType);
            }

            // A single byte. Because GetInputParamsNumber returns 10, this byte is 10 in every
            // version.
            byte NumParams = Convert.ToByte(GetInputParamsNumber(version));
            stream[offset] = NumParams;
            offset++;

            // A version in none of these ranges, such as '2.5', leaves res false. In that case the
            // header bytes are already in stream and offset has moved past them when false is
            // returned.
            bool res = false;
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
                res = WriteToolInputParams_10(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "2.0") == 0)
                res = WriteToolInputParams_20(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "2.1") == 0)
                res = WriteToolInputParams_21(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "2.2") == 0)
                res = WriteToolInputParams_22(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
                res = WriteToolInputParams_30(ref stream, ref offset);
            if (!res)
                return false;
            //Esta línea corrige un error donde se incluyen los bytes de fin de herramienta en el código de longitud de herramienta
            if (version.Equals("1.0") || version.Equals("1.2"))
            {
                TOOLENDIM = 4;
            }
            else
            {
                TOOLENDIM = 0;
            }
            // The length counts from startOffset, so it includes its own four bytes. For example,
            // if 80 bytes were written from startOffset, the stored length is 76 for '1.0' or
            // '1.2' and 80 for any other version. The test uses exact string equality, so '1.1'
            // subtracts nothing.
            int toolDataLen = offset - startOffset - TOOLENDIM;
            // A copy of the start position is used, so writing the length does not move offset,
            // which the caller needs left after the block.
            int auxOffset = startOffset;
            if (!ByteStreamUtilities.WriteInt32LI(toolDataLen, ref stream, ref auxOffset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingToolDataLen", this.ToolType);
            }
            return true;

        }

        /// <summary>
        /// Reverses GetParamsAsStream. It reads the length, checks the tool-type byte, copies the
        /// name into ToolName, reads the count byte, reads the version fields, and finally checks
        /// that the number of bytes consumed matches the stored length. Each field is applied as
        /// soon as it is read, so an exception partway through leaves the tool with a mix of old
        /// and new values.
        /// </summary>
        public bool SetParamsFromStream(ref byte[] stream, ref int offset, string version)
        {
            if (stream == null)
                throw new SVSToolException("BinReadError_NullMemory", this.ToolType);

            int startOffset = offset;
            Int32 toolDataLen = 0;

            if (!ByteStreamUtilities.ReadInt32LI(out toolDataLen, ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingToolSize", this.ToolType);
            }
            // Compares the byte at offset with the brightness tool id before consuming it, so a
            // block written by a different tool type throws here.
            if (Convert.ToInt32(stream[offset]) != (int)WPFResourceLibrary.Shared.ToolType.SV_TOOL_BRIGHTNESS)
            {
                throw new SVSToolException("Error reading toolType", this.ToolType);
            }
            offset++;

            String tmpName = "";
            if (!ByteStreamUtilities.ReadString(out tmpName, ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingToolName", this.ToolType);
            }
            else
            {
                // ToolName changes before any version field is read, and it keeps the new value
                // even if a later read throws.
                ToolName = tmpName;
            }

            // A count other than 10 is only logged. Parsing continues with the version reader
            // whatever the count byte says.
            if (Convert.ToInt32(stream[offset]) != GetInputParamsNumber(version))
            {
                LogUtilities.PrintLogMessage("Error reading params number " + ToolType);
            }
            offset++;

            //En las versiones < 2.0 las ROIS no son adjustable
            bool res = false;
            // Uses the same version ranges as GetParamsAsStream. A version that matches none
            // returns false, with offset already past the header and ToolName already replaced.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
                res = ReadToolInputParams_10(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "2.0") == 0)
                res = ReadToolInputParams_20(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "2.1") == 0)
                res = ReadToolInputParams_21(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "2.2") == 0)
                res = ReadToolInputParams_22(ref stream, ref offset);
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
                res = ReadToolInputParams_30(ref stream, ref offset);
            if (!res)
                return false;
            //Esta línea corrige un error donde se incluyen los bytes de fin de herramienta en el código de longitud de herramienta
            if (version.Equals("1.0") || version.Equals("1.2"))
            {
                TOOLENDIM = 4;
            }
            else
            {
                TOOLENDIM = 0;
            }
            // For example, a 2.x block whose length field says 80 must end exactly 80 bytes after
            // startOffset, while for '1.0' and '1.2' the reader must have advanced 84 bytes. Any
            // other difference throws, but only after all fields have already been applied.
            if (offset - startOffset - TOOLENDIM != toolDataLen)
            {
                throw new SVSToolException("BinReadError_ReadBytesError",
                    this.ToolType);
            }

            return true;
        }

        /// <summary>
        /// Reads a full result message for this tool. The message holds a length, the tool-type
        /// byte, the name (which must equal ToolName), an input-count byte and a mask byte, the
        /// Int32 result, ROI X and Y, alpha from 2.1, two extra fields from 3.0, and a typed float
        /// brightness value.
        /// </summary>
        public bool SetResultFromStream(ref byte[] stream, ref int offset, string version)
        {
            if (stream == null)
                throw new SVSToolException("BinReadError_NullMemory", this.ToolType);

            Int32 dataLen = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out dataLen, ref stream, ref offset))
            {
                throw new SVSToolException("Error reading data len"
                    + ToolType, this.ToolType);
            }

            if (Convert.ToInt32(stream[offset]) != (int)WPFResourceLibrary.Shared.ToolType.SV_TOOL_BRIGHTNESS)
            {
                throw new SVSToolException(
                    "Error reading tool identifier " + ToolType
                    , this.ToolType);
            }
            offset++;

            String tmpName = "";
            if (!ByteStreamUtilities.ReadString(out tmpName, ref stream,
                ref offset))
            {
                throw new SVSToolException("Error reading tool name",
                    this.ToolType);
            }
            else
            {
                // The comparison is ordinal and case-sensitive. A result addressed to a
                // differently named tool throws before this method has changed any state.
                if (!tmpName.Equals(ToolName))
                {
                    throw new SVSToolException(
                        "Error: resultado de herramienta incorrecto",
                        this.ToolType);
                }
            }

            int numInputs = Convert.ToInt32(stream[offset]);
            offset++;

            int mask = Convert.ToInt32(stream[offset]);
            offset++;

            Int32 intTmp = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out intTmp, ref stream, ref offset))
            {
                throw new SVSToolException("Error reading result",
                    this.ToolType);
            }
            int result = intTmp;

            // Each offset++ placed before a numeric read steps over one byte without checking it.
            // The brightness value further down is the only field here whose type byte is actually
            // checked.
            offset++;
            intTmp = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out intTmp,
                ref stream, ref offset))
            {
                throw new SVSToolException("Error reading Roi X",
                    this.ToolType);
            }
            int roiX = intTmp;

            offset++;
            intTmp = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out intTmp,
                ref stream, ref offset))
            {
                throw new SVSToolException("Error reading Roi Y",
                    this.ToolType);
            }
            int roiY = intTmp;

            // From 2.1, X and Y are taken as the ROI centre and an alpha value follows them.
            // Before 2.1 they set the top-left location and there is no alpha.
            if (InspVersion.CompareVersions(version, "2.1") >= 0)
            {
                offset++;
                double doubleTmp = 0;

                if (!ByteStreamUtilities.ReadDoubleLI(out doubleTmp,
                ref stream, ref offset))
                {
                    throw new SVSToolException("Error reading Roi alpha",
                        this.ToolType);
                }

                // The existing ROI object is changed in place, not replaced, so the ROI has
                // already moved if the brightness value read below fails.
                _toolRoi.Alpha = doubleTmp;
                _toolRoi.RifCenterLocation = new Point(roiX, roiY);
            }
            else
                _toolRoi.RifLocation = new Point(roiX, roiY);


            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {

                // Skips ten bytes in two steps of five, which this method does not interpret.
                offset += 5;
                offset += 5;

            }

            // The brightness value must be preceded by a type byte whose name in ParamsTable is
            // FLOAT. Any other type throws before the value is read.
            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("FLOAT"))
            {
                throw new SVSToolException("Error reading param type",
                    this.ToolType);
            }
            offset++;
            float valuefloat = 0;
            if (!ByteStreamUtilities.ReadFloatLI(out valuefloat, ref stream, ref offset))
            {
                throw new SVSToolException("Error reading brightness value",
                    this.ToolType);
            }
            // IntResult is assigned last, so a failure before this point keeps the previous result
            // code even though the ROI may already have changed.
            BrightnessValue = valuefloat;

            IntResult = result;
            // Writes the tool's ToString text to standard output for every result parsed.
            System.Console.WriteLine(this.ToString());

            return true;
        }

        /// <summary>
        /// Reads the short result form, which has no length prefix. It holds the type byte, the
        /// name (which must equal ToolName), an Int32 result and a double execution time. For 3.0
        /// and later the part counters are read from the stream. For older versions they are
        /// counted here, where result 0 counts as a pass and any other value as a fail.
        /// </summary>
        public bool SetFastResultFromStream(ref byte[] stream, ref int offset, string version)
        {
            if (stream == null)
                throw new SVSToolException("BinReadError_NullMemory", this.ToolType);

            if (Convert.ToInt32(stream[offset]) != (int)WPFResourceLibrary.Shared.ToolType.SV_TOOL_BRIGHTNESS)
            {
                throw new SVSToolException(
                    "Error reading tool identifier "
                    + ToolType, this.ToolType);
            }
            offset++;

            string tmpName = "";
            if (!ByteStreamUtilities.ReadString(out tmpName, ref stream,
                    ref offset))
            {
                throw new SVSToolException("Error reading tool name",
                    this.ToolType);
            }
            else
            {
                if (!tmpName.Equals(ToolName))
                {
                    throw new SVSToolException(
                        "Error: bad tool results", this.ToolType);
                }
            }

            Int32 intTmp = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out intTmp,
                ref stream, ref offset))
            {
                throw new SVSToolException("Error reading Result",
                    this.ToolType);
            }
            IntResult = intTmp;

            double tmp = 0;
            if (!ByteStreamUtilities.ReadDoubleLI(out tmp,
                ref stream, ref offset))
            {
                throw new SVSToolException("Error reading ExecutionTime",
                    this.ToolType);
            }
            ExecutionTime = tmp;


            if (InspVersion.CompareVersions(version, "3.0") >= 0)
                return ReadFastResult_30(ref stream, ref offset);
            else  //Contadores
            {
                // For example, starting from 10 parts with 9 passes and 1 fail, a result of 3
                // gives 11 parts, 9 passes and 2 fails. Parsing the same message twice counts that
                // part twice.
                PartCounter++;
                if (IntResult == 0)
                    PartPassCounter++;
                else
                    PartFailCounter++;
            }

            return true;
        }
        /// <summary>
        /// Reads the three counters from the stream into the fields,
        /// in the order total, pass, fail.
        /// </summary>
        public bool ReadFastResult_30(ref byte[] stream, ref int offset)
        {
            // The counters are replaced, not incremented. Each out argument is assigned during its
            // call, so if the second read fails, PartCounter has already been overwritten.
            if (!ByteStreamUtilities.ReadInt32LI(out PartCounter, ref stream, ref offset))
                throw new SVSToolException("Error reading PartCounter", this.ToolType);
            if (!ByteStreamUtilities.ReadInt32LI(out PartPassCounter, ref stream, ref offset))
                throw new SVSToolException("Error reading PartPassCounter", this.ToolType);
            if (!ByteStreamUtilities.ReadInt32LI(out PartFailCounter, ref stream, ref offset))
                throw new SVSToolException("Error reading PartFailCounter", this.ToolType);


            return true;

        }

        //...............................................
        public bool GetParamsAsXmlNode(ref XmlDocument xmlDocument,
            ref XmlElement bToolNode, string version)
        {
            // The XML ranges differ from the binary ones. Every version above 1.2 and up to 2.1,
            // such as '1.5', '2.0' and '2.1', uses the 2.0 writer. Only versions above 2.2 and
            // below 3.0 return false.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
                return GetParamsAsXmlNode_10(ref xmlDocument, ref bToolNode);
            else if (InspVersion.CompareVersions(version, "2.1") <= 0)
                return GetParamsAsXmlNode_20(ref xmlDocument, ref bToolNode);
            else if (InspVersion.CompareVersions(version, "2.2") <= 0)
                return GetParamsAsXmlNode_22(ref xmlDocument, ref bToolNode);
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
                return GetParamsAsXmlNode_30(ref xmlDocument, ref bToolNode);
            else
                return false;
        }

        /// <summary>
        /// Rebuilds bToolNode in the 1.x form: type, name, then params. Params holds a ROI with x,
        /// y, width, height and shape but no alpha, followed by four name/value params for
        /// threshold, gain, max intensity and min intensity. X and Y come from RifLocation, the
        /// property that SetParamsFromXmlNode sets from them.
        /// </summary>
        protected bool GetParamsAsXmlNode_10(ref XmlDocument xmlDocument,
            ref XmlElement bToolNode)
        {
            if ((xmlDocument == null) || (bToolNode == null))
                throw new SVSToolException(
                    "Error generating configuration file", this.ToolType);

            //Limpia el contenido del nodo de la herramienta
            if (bToolNode.ChildNodes.Count != 0)
                bToolNode.RemoveAll();

            // On an XmlElement, RemoveAll also drops attributes, so the node keeps only the
            // children appended below.
            XmlElement typeNode = xmlDocument.CreateElement(TypeNodeName);
            typeNode.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            bToolNode.AppendChild(typeNode);
            XmlElement nameNode = xmlDocument.CreateElement(NameNodeName);
            nameNode.InnerText = _toolName;
            bToolNode.AppendChild(nameNode);
            XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
            bToolNode.AppendChild(paramsNode);

            XmlElement roiNode = xmlDocument.CreateElement(RoiNodeName);
            paramsNode.AppendChild(roiNode);
            XmlElement xNode = xmlDocument.CreateElement(XRoiNodeName);
            xNode.InnerText = _toolRoi.RifLocation.X.ToString();
            roiNode.AppendChild(xNode);
            XmlElement yNode = xmlDocument.CreateElement(YRoiNodeName);
            yNode.InnerText = _toolRoi.RifLocation.Y.ToString();
            roiNode.AppendChild(yNode);
            XmlElement wNode = xmlDocument.CreateElement(WRoiNodeName);
            wNode.InnerText = _toolRoi.RifSize.Width.ToString();
            roiNode.AppendChild(wNode);
            XmlElement hNode = xmlDocument.CreateElement(HRoiNodeName);
            hNode.InnerText = _toolRoi.RifSize.Height.ToString();
            roiNode.AppendChild(hNode);
            XmlElement shapeNode = xmlDocument.CreateElement(ShapeRoiNodeName);
            shapeNode.InnerText = _toolRoi.Type.ToString();
            roiNode.AppendChild(shapeNode);
            //...............................................
            XmlElement inputParamNode = xmlDocument.CreateElement(
                InputParamNodeName);
            XmlElement inputParamNameNode = xmlDocument.CreateElement(
                InputParamNameNodeName);
            // The order of the params does not matter to LoadXmlInputParams_10, which identifies
            // each param by its name text.
            inputParamNameNode.InnerText = ThresholdNodeNameInnerText;
            inputParamNode.AppendChild(inputParamNameNode);
            XmlElement inputParamValueNode = xmlDocument.CreateElement(
                InputParamValueNodeName);
            inputParamValueNode.InnerText = BrightnessThreshold.ToString();
            inputParamNode.AppendChild(inputParamValueNode);
            paramsNode.AppendChild(inputParamNode);
            //...............................................
            inputParamNode = xmlDocument.CreateElement(
                InputParamNodeName);
            inputParamNameNode = xmlDocument.CreateElement(
                InputParamNameNodeName);
            inputParamNameNode.InnerText = GainNodeNameInnerText;
            inputParamNode.AppendChild(inputParamNameNode);
            inputParamValueNode = xmlDocument.CreateElement(
                InputParamValueNodeName);
            inputParamValueNode.InnerText = BrightnessGain.ToString();
            inputParamNode.AppendChild(inputParamValueNode);
            paramsNode.AppendChild(inputParamNode);
            //...............................................
            inputParamNode = xmlDocument.CreateElement(
                InputParamNodeName);
            inputParamNameNode = xmlDocument.CreateElement(
                InputParamNameNodeName);
            inputParamNameNode.InnerText = MaxIntensityNodeNameInnerText;
            inputParamNode.AppendChild(inputParamNameNode);
            inputParamValueNode = xmlDocument.CreateElement(
                InputParamValueNodeName);
            inputParamValueNode.InnerText = BrightnessMaxValue.ToString();
            inputParamNode.AppendChild(inputParamValueNode);
            paramsNode.AppendChild(inputParamNode);
            //...............................................
            inputParamNode = xmlDocument.CreateElement(
                InputParamNodeName);
            inputParamNameNode = xmlDocument.CreateElement(
                InputParamNameNodeName);
            inputParamNameNode.InnerText = MinIntensityNodeNameInnerText;
            inputParamNode.AppendChild(inputParamNameNode);
            inputParamValueNode = xmlDocument.CreateElement(
                InputParamValueNodeName);
            inputParamValueNode.InnerText = BrightnessMinValue.ToString();
            inputParamNode.AppendChild(inputParamValueNode);
            paramsNode.AppendChild(inputParamNode);
            //...............................................

            return true;
        }


        /// <summary>
        /// Writes the 2.0 and 2.1 form. The ROI and each param are built by ByteStreamUtilities
        /// helpers that attach an adjustable flag. Compared with 1.x it adds reversed_logic,
        /// max_threshold and the shape_X/shape_Y pair, and both shape params carry
        /// Input_Adjustable. LoadXmlInputParams_20 reads the flag back for reversed_logic and the
        /// five threshold and intensity params but not for the shape pair.
        /// </summary>
        public bool GetParamsAsXmlNode_20(ref XmlDocument xmlDocument,
            ref XmlElement bToolNode)
        {
            if ((xmlDocument == null) || (bToolNode == null))
                throw new SVSToolException(
                    "Error generating configuration file", this.ToolType);

            //Limpia el contenido del nodo de la herramienta
            if (bToolNode.ChildNodes.Count != 0)
                bToolNode.RemoveAll();

            XmlElement typeNode = xmlDocument.CreateElement(TypeNodeName);
            typeNode.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            bToolNode.AppendChild(typeNode);
            XmlElement nameNode = xmlDocument.CreateElement(NameNodeName);
            nameNode.InnerText = _toolName;
            bToolNode.AppendChild(nameNode);
            XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
            bToolNode.AppendChild(paramsNode);

            // From 2.0 the ROI element comes from CreateRoiParamNode with Roi_Adjustable as text.
            // SetParamsFromXmlNode then expects an 'adjustable' child inside the roi element.
            XmlElement tmpNode = ByteStreamUtilities.CreateRoiParamNode(
                xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable));
            paramsNode.AppendChild(tmpNode);

            tmpNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument, ReversedNodeNameInnerText,
                Convert.ToString(NotGate), Convert.ToString(NotGate_Adjustable));
            paramsNode.AppendChild(tmpNode);

            tmpNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument, ThresholdNodeNameInnerText,
                Convert.ToString(BrightnessThreshold),
                Convert.ToString(Threshold_Adjustable));
            paramsNode.AppendChild(tmpNode);

            tmpNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument, MaxThresholdNodeNameInnerText,
                Convert.ToString(BrightnessMaxThreshold),
                Convert.ToString(MaxThreshold_Adjustable));
            paramsNode.AppendChild(tmpNode);

            tmpNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument, GainNodeNameInnerText,
                Convert.ToString(BrightnessGain),
                Convert.ToString(Gain_Adjustable));
            paramsNode.AppendChild(tmpNode);

            tmpNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument, MaxIntensityNodeNameInnerText,
                Convert.ToString(BrightnessMaxValue),
                Convert.ToString(MaxValue_Adjustable));
            paramsNode.AppendChild(tmpNode);

            // Min intensity is paired with GreyValue_Adjustable. The loaders use the same pairing,
            // and TALRONOR_Flags shows this flag as 'MinValue'.
            tmpNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument, MinIntensityNodeNameInnerText,
                Convert.ToString(BrightnessMinValue),
                Convert.ToString(GreyValue_Adjustable));
            paramsNode.AppendChild(tmpNode);

            tmpNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument, ShapeXNodeNameInnertext,
                Convert.ToString(TopLeftX),
                Convert.ToString(Input_Adjustable));
            paramsNode.AppendChild(tmpNode);

            tmpNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument, ShapeYNodeNameInnerText,
                Convert.ToString(TopLeftY),
                Convert.ToString(Input_Adjustable));
            paramsNode.AppendChild(tmpNode);

            return true;
        }

        /// <summary>
        /// Writes the same content as the 2.0 form plus one input_name param for each connected
        /// input. Only inputs that also appear in allowedInputs are written, each with its index in
        /// allowedInputs. These params have no adjustable flag.
        /// </summary>
        public bool GetParamsAsXmlNode_22(ref XmlDocument xmlDocument,
            ref XmlElement bToolNode)
        {
            if ((xmlDocument == null) || (bToolNode == null))
                throw new SVSToolException(
                    "Error generating configuration file", this.ToolType);

            //Limpia el contenido del nodo de la herramienta
            if (bToolNode.ChildNodes.Count != 0)
                bToolNode.RemoveAll();

            XmlElement typeNode = xmlDocument.CreateElement(TypeNodeName);
            typeNode.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            bToolNode.AppendChild(typeNode);
            XmlElement nameNode = xmlDocument.CreateElement(NameNodeName);
            nameNode.InnerText = _toolName;
            bToolNode.AppendChild(nameNode);
            XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
            bToolNode.AppendChild(paramsNode);

            XmlElement tmpNode = ByteStreamUtilities.CreateRoiParamNode(
                xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable));
            paramsNode.AppendChild(tmpNode);

            tmpNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument, ReversedNodeNameInnerText,
                Convert.ToString(NotGate), Convert.ToString(NotGate_Adjustable));
            paramsNode.AppendChild(tmpNode);

            tmpNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument, ThresholdNodeNameInnerText,
                Convert.ToString(BrightnessThreshold),
                Convert.ToString(Threshold_Adjustable));
            paramsNode.AppendChild(tmpNode);

            tmpNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument, MaxThresholdNodeNameInnerText,
                Convert.ToString(BrightnessMaxThreshold),
                Convert.ToString(MaxThreshold_Adjustable));
            paramsNode.AppendChild(tmpNode);

            tmpNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument, GainNodeNameInnerText,
                Convert.ToString(BrightnessGain),
                Convert.ToString(Gain_Adjustable));
            paramsNode.AppendChild(tmpNode);

            tmpNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument, MaxIntensityNodeNameInnerText,
                Convert.ToString(BrightnessMaxValue),
                Convert.ToString(MaxValue_Adjustable));
            paramsNode.AppendChild(tmpNode);

            tmpNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument, MinIntensityNodeNameInnerText,
                Convert.ToString(BrightnessMinValue),
                Convert.ToString(GreyValue_Adjustable));
            paramsNode.AppendChild(tmpNode);


            // For example, inputs = [B, D] with allowedInputs = [A, B, C] writes one node with
            // value 1, and D is skipped. Contains followed by IndexOf scans allowedInputs twice
            // for each input.
            foreach (LogicalTool input in inputs)
            {
                if (allowedInputs.Contains(input))
                {
                    int pos = allowedInputs.IndexOf(input);
                    XmlElement connectedNode = ByteStreamUtilities.CreateInputParamNode(
                        xmlDocument, ConnectedInputNodeNameInnerText, Convert.ToString(pos));
                    paramsNode.AppendChild(connectedNode);
                }
            }


            tmpNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument, ShapeXNodeNameInnertext,
                Convert.ToString(TopLeftX),
                Convert.ToString(Input_Adjustable));
            paramsNode.AppendChild(tmpNode);

            tmpNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument, ShapeYNodeNameInnerText,
                Convert.ToString(TopLeftY),
                Convert.ToString(Input_Adjustable));
            paramsNode.AppendChild(tmpNode);




            return true;
        }

        /// <summary>
        /// Writes the 3.0 form. It adds name_adjustable as a direct child of the tool node, outside
        /// params, and gives each input_name param the Input_Adjustable flag. It drops the flag
        /// from shape_X and shape_Y and appends get_results and included_params, each with its own
        /// adjustable flag.
        /// </summary>
        public bool GetParamsAsXmlNode_30(ref XmlDocument xmlDocument,
                   ref XmlElement bToolNode)
        {
            if ((xmlDocument == null) || (bToolNode == null))
                throw new SVSToolException(
                    "Error generating configuration file", this.ToolType);

            //Limpia el contenido del nodo de la herramienta
            if (bToolNode.ChildNodes.Count != 0)
                bToolNode.RemoveAll();

            XmlElement typeNode = xmlDocument.CreateElement(TypeNodeName);
            typeNode.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            bToolNode.AppendChild(typeNode);
            XmlElement nameNode = xmlDocument.CreateElement(NameNodeName);
            nameNode.InnerText = _toolName;
            bToolNode.AppendChild(nameNode);

            // bool.ToString() gives 'True' or 'False', which Convert.ToBoolean reads back without
            // regard to case.
            XmlElement NameAdjustableNode = xmlDocument.CreateElement(NameAdjustableNodeName);
            NameAdjustableNode.InnerText = Name_Adjustable.ToString();
            bToolNode.AppendChild(NameAdjustableNode);

            XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
            bToolNode.AppendChild(paramsNode);

            XmlElement tmpNode = ByteStreamUtilities.CreateRoiParamNode(
                xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable));
            paramsNode.AppendChild(tmpNode);

            tmpNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument, ReversedNodeNameInnerText,
                Convert.ToString(NotGate), Convert.ToString(NotGate_Adjustable));
            paramsNode.AppendChild(tmpNode);

            tmpNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument, ThresholdNodeNameInnerText,
                Convert.ToString(BrightnessThreshold),
                Convert.ToString(Threshold_Adjustable));
            paramsNode.AppendChild(tmpNode);

            tmpNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument, MaxThresholdNodeNameInnerText,
                Convert.ToString(BrightnessMaxThreshold),
                Convert.ToString(MaxThreshold_Adjustable));
            paramsNode.AppendChild(tmpNode);

            tmpNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument, GainNodeNameInnerText,
                Convert.ToString(BrightnessGain),
                Convert.ToString(Gain_Adjustable));
            paramsNode.AppendChild(tmpNode);

            tmpNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument, MaxIntensityNodeNameInnerText,
                Convert.ToString(BrightnessMaxValue),
                Convert.ToString(MaxValue_Adjustable));
            paramsNode.AppendChild(tmpNode);

            tmpNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument, MinIntensityNodeNameInnerText,
                Convert.ToString(BrightnessMinValue),
                Convert.ToString(GreyValue_Adjustable));
            paramsNode.AppendChild(tmpNode);


            // Input_Adjustable is a single flag, so every input_name node carries the same value.
            // On load each node overwrites it, and the last one wins.
            foreach (LogicalTool input in inputs)
            {
                if (allowedInputs.Contains(input))
                {
                    int pos = allowedInputs.IndexOf(input);
                    XmlElement connectedNode = ByteStreamUtilities.CreateInputParamNode(
                        xmlDocument, ConnectedInputNodeNameInnerText, Convert.ToString(pos),
                        Convert.ToString(Input_Adjustable));
                    paramsNode.AppendChild(connectedNode);
                }
            }


            tmpNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument, ShapeXNodeNameInnertext,
                Convert.ToString(TopLeftX));
            paramsNode.AppendChild(tmpNode);

            tmpNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument, ShapeYNodeNameInnerText,
                Convert.ToString(TopLeftY));
            paramsNode.AppendChild(tmpNode);

            tmpNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument, GetResultsNodeNameInnerText,
                Convert.ToString(GetResults), Convert.ToString(GetResult_Adjustable));
            paramsNode.AppendChild(tmpNode);


            // The mask is rebuilt from ParamsList on every call, so the XML and the 3.0 binary
            // block carry the same byte for the same state.
            tmpNode = ByteStreamUtilities.CreateInputParamNode(
                xmlDocument, IncludedParamsNodeNameInnerText,
                Convert.ToString(GetBitMaskFromParamsList()),
                Convert.ToString(IncludedParams_Adjustable));
            paramsNode.AppendChild(tmpNode);




            return true;
        }









        //...............................................

        public bool SetParamsFromXmlNode(ref XmlElement bToolNode,
            string version)
        {
            // Reads the tool from a node laid out for version: the name, name_adjustable from 3.0
            // if present, the ROI, and then the param list, which goes to the loader for that
            // version. Missing required elements show up as NullReferenceException from the casts
            // and InnerText reads, not as SVSToolException.
            if (bToolNode == null)
                throw new SVSToolException("Error reading configuration file",
                    this.ToolType);

            // GetElementsByTagName searches all descendants in document order. Every writer
            // appends the tool's own 'name' before params, whose param elements also contain
            // 'name' children, so Item(0) is the tool name only as long as that order holds.
            XmlElement nameNode = (XmlElement)bToolNode.GetElementsByTagName(
                NameNodeName).Item(0);
            ToolName = nameNode.InnerText;

            XmlElement paramsNode;

            // name_adjustable is optional from 3.0 on. When it is missing, Name_Adjustable keeps
            // its current value and a message is logged.
            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                XmlElement nameAdjustableNode;
                nameAdjustableNode = (XmlElement)bToolNode.GetElementsByTagName(NameAdjustableNodeName).Item(0);
                if (nameAdjustableNode != null)
                    Name_Adjustable = Convert.ToBoolean(nameAdjustableNode.InnerText);
                else
                    LogUtilities.NodeNotFoundMessage("Brightness", NameAdjustableNodeName);
            }

            paramsNode = (XmlElement)bToolNode.GetElementsByTagName(
                ParamsNodeName).Item(0);

            // Holds the first 'roi' descendant of params. Every version must have one, or the
            // reads below throw.
            XmlElement auxNode;
            // Trata el nodo de ROI
            auxNode = (XmlElement)paramsNode.GetElementsByTagName(
                RoiNodeName).Item(0);

            // Si la versión es < 2.0 no hay un campo de ajustable en la ROI
            if (InspVersion.CompareVersions(version, "2.0") >= 0)
            {
                // From 2.0 the roi element must contain an 'adjustable' child. If it is missing,
                // the InnerText read throws NullReferenceException and nothing is logged.
                XmlElement adjNode = (XmlElement)auxNode.GetElementsByTagName(
                    InputParamAdjustableNodeName).Item(0);
                Roi_Adjustable = Convert.ToBoolean(adjNode.InnerText);
            }

            // From 2.1 the ROI is created with the circle flag set, the same choice the 2.1 and
            // later binary readers make.
            bool circle = false;
            if (InspVersion.CompareVersions(version, "2.1") >= 0) circle = true;
            ROI newRoi = SVSToolFactory.CreateToolRoi(ToolType, circle);
            if (newRoi == null)
                throw new SVSToolException("Cannot create ROI for binarize tool"
                    , this.ToolType);

            // The shape element is parsed for every version, so it must exist and hold an integer
            // even below 2.1, where the value is not applied.
            int shape = int.Parse(((XmlElement)auxNode.GetElementsByTagName(
                ShapeRoiNodeName).Item(0)).InnerText);

            // Si la versión es < 2.1 no se guarda el tipo de ROI
            if (InspVersion.CompareVersions(version, "2.1") >= 0)
                newRoi.Type = shape;

            // int.Parse uses the current culture and throws FormatException on text such as
            // '12.5'. X and Y set RifLocation in every version, after the size has been set.
            int xOffset = int.Parse(((XmlElement)auxNode.GetElementsByTagName(
                XRoiNodeName).Item(0)).InnerText);
            int yOffset = int.Parse(((XmlElement)auxNode.GetElementsByTagName(
                YRoiNodeName).Item(0)).InnerText);
            int width = int.Parse(((XmlElement)auxNode.GetElementsByTagName(
                WRoiNodeName).Item(0)).InnerText);
            int height = int.Parse(((XmlElement)auxNode.GetElementsByTagName(
                HRoiNodeName).Item(0)).InnerText);
            newRoi.RifSize = new Size(width, height);
            newRoi.RifLocation = new Point(xOffset, yOffset);

            // Alpha exists only from 2.0, because the 1.x XML writer never emits it. For 1.x the
            // new ROI keeps the alpha it was created with.
            if (InspVersion.CompareVersions(version, "2.0") >= 0)
            { // En las versiones < 2.0 la aplpha no se guarda en XML
                double aux = ByteStreamUtilities.DoubleParser(
                        ((XmlElement)auxNode.GetElementsByTagName(
                        AlphaRoiNodeName).Item(0)).InnerText);
                newRoi.Alpha = aux;
            }

            // The ROI is replaced as a whole only after it is fully built, so a parse failure
            // above keeps the previous ROI. ToolName and Roi_Adjustable may still have changed by
            // then.
            ToolRoi = newRoi;

            // Parámetros de entrada
            XmlNodeList inputParamElemList = paramsNode.GetElementsByTagName(
                InputParamNodeName);

            // Uses the same version ranges as GetParamsAsXmlNode, so a document is read by the
            // loader that matches the writer for its version.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
                return LoadXmlInputParams_10(inputParamElemList);
            else if (InspVersion.CompareVersions(version, "2.1") <= 0)
                return LoadXmlInputParams_20(inputParamElemList);
            else if (InspVersion.CompareVersions(version, "2.2") <= 0)
                return LoadXmlInputParams_22(inputParamElemList);
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
                return LoadXmlInputParams_30(inputParamElemList);
            else
                return false;
        }

        /// <summary>
        /// Applies each param according to its name text and logs unknown names. Accepts
        /// reversed_logic even though the 1.x writer never emits it. A param without a name or
        /// value child throws NullReferenceException, and integer values go through int.Parse.
        /// </summary>
        private bool LoadXmlInputParams_10(XmlNodeList paramList)
        {
            foreach (XmlNode stringValueInputParam in paramList)
            {
                XmlElement nameNode = (XmlElement)(
                    (XmlElement)stringValueInputParam).GetElementsByTagName(
                    InputParamNameNodeName).Item(0);
                XmlElement valueNode = (XmlElement)(
                    (XmlElement)stringValueInputParam).GetElementsByTagName(
                    InputParamValueNodeName).Item(0);

                string nameText = nameNode.InnerText;
                string valueText = valueNode.InnerText;

                if (nameText.Equals(ThresholdNodeNameInnerText))
                {
                    BrightnessThreshold = int.Parse(valueText);
                }
                else if (nameText.Equals(ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(valueText);
                }
                else if (nameText.Equals(GainNodeNameInnerText))
                {
                    BrightnessGain = int.Parse(valueText);
                }
                else if (nameText.Equals(MaxIntensityNodeNameInnerText))
                {
                    BrightnessMaxValue = int.Parse(valueText);
                }
                else if (nameText.Equals(MinIntensityNodeNameInnerText))
                {
                    BrightnessMinValue = int.Parse(valueText);
                }
                else
                {
                    LogUtilities.UnknownNodeFoundMessage("Brightness", "1.0", nameText);
                }
            }
            return true;
        }

        //Solo se utiliza para las ROIs adjustable==1
        private bool LoadXmlInputParams_20(XmlNodeList paramList)
        {
            // Works like the 1.x loader but also reads max_threshold, the shape pair and the
            // optional 'adjustable' child. When the flag is missing, its field keeps its value and
            // the log names param and flag joined with no separator, such as
            // 'thresholdadjustable'. input_name params are not recognised here and are logged as
            // unknown.
            foreach (XmlNode stringValueInputParam in paramList)
            {
                XmlElement nameNode = (XmlElement)((XmlElement)
                    stringValueInputParam).GetElementsByTagName(
                    InputParamNameNodeName).Item(0);
                XmlElement valueNode = (XmlElement)((XmlElement)
                    stringValueInputParam).GetElementsByTagName(
                    InputParamValueNodeName).Item(0);
                // Si la versión es inferior a la 2.0 no existe el nodo adicional
                // 'Ajustable'.
                XmlElement adjNode = (XmlElement)((XmlElement)
                    stringValueInputParam).GetElementsByTagName(
                    InputParamAdjustableNodeName).Item(0);

                string nameText = nameNode.InnerText;
                string valueText = valueNode.InnerText;
                string adjText = "";
                // Stays empty when the flag is absent. It is converted only inside the adjNode !=
                // null branches, so the empty text is never parsed.
                if (adjNode != null) adjText = adjNode.InnerText;

                if (nameText.Equals(ThresholdNodeNameInnerText))
                {
                    BrightnessThreshold = int.Parse(valueText);
                    if (adjNode != null) Threshold_Adjustable = Convert.ToBoolean(adjText);
                    else LogUtilities.NodeNotFoundMessage("Brightness", nameText +
                        InputParamAdjustableNodeName);
                }
                else if (nameText.Equals(MaxThresholdNodeNameInnerText))
                {
                    BrightnessMaxThreshold = int.Parse(valueText);
                    if (adjNode != null) MaxThreshold_Adjustable = Convert.ToBoolean(adjText);
                    else LogUtilities.NodeNotFoundMessage("Brightness", nameText +
                        InputParamAdjustableNodeName);
                }
                else if (nameText.Equals(ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(valueText);
                    if (adjNode != null) NotGate_Adjustable = Convert.ToBoolean(adjText);
                    else LogUtilities.NodeNotFoundMessage("Brightness", nameText +
                        InputParamAdjustableNodeName);
                }
                else if (nameText.Equals(GainNodeNameInnerText))
                {
                    BrightnessGain = int.Parse(valueText);
                    if (adjNode != null) Gain_Adjustable = Convert.ToBoolean(adjText);
                    else LogUtilities.NodeNotFoundMessage("Brightness", nameText +
                        InputParamAdjustableNodeName);
                }
                else if (nameText.Equals(MaxIntensityNodeNameInnerText))
                {
                    BrightnessMaxValue = int.Parse(valueText);
                    if (adjNode != null) MaxValue_Adjustable = Convert.ToBoolean(adjText);
                    else LogUtilities.NodeNotFoundMessage("Brightness", nameText +
                        InputParamAdjustableNodeName);
                }
                else if (nameText.Equals(MinIntensityNodeNameInnerText))
                {
                    BrightnessMinValue = int.Parse(valueText);
                    if (adjNode != null) GreyValue_Adjustable = Convert.ToBoolean(adjText);
                    else LogUtilities.NodeNotFoundMessage("Brightness", nameText +
                        InputParamAdjustableNodeName);
                }
                else if (nameText.Equals(ShapeXNodeNameInnertext))
                {
                    // Parsed as a double from text. The binary writers later truncate it with an
                    // int cast, so 12.7 becomes 12 and -3.9 becomes -3.
                    TopLeftX = ByteStreamUtilities.DoubleParser(valueText);
                }
                else if (nameText.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(valueText);
                }
                else
                {
                    LogUtilities.UnknownNodeFoundMessage("Brightness", "2.0", nameText);
                }
            }

            return true;
        }

        /// <summary>
        /// Adds handling for input_name. Each value is converted with Convert.ToInt32 and appended
        /// to inputsPositions in document order. The values are indexes into allowedInputs as
        /// GetParamsAsXmlNode_22 wrote them, and this method stores only those numbers.
        /// </summary>
        private bool LoadXmlInputParams_22(XmlNodeList paramList)
        {
            foreach (XmlNode stringValueInputParam in paramList)
            {
                XmlElement nameNode = (XmlElement)((XmlElement)
                    stringValueInputParam).GetElementsByTagName(
                    InputParamNameNodeName).Item(0);
                XmlElement valueNode = (XmlElement)((XmlElement)
                    stringValueInputParam).GetElementsByTagName(
                    InputParamValueNodeName).Item(0);
                // Si la versión es inferior a la 2.0 no existe el nodo adicional
                // 'Ajustable'.
                XmlElement adjNode = (XmlElement)((XmlElement)
                    stringValueInputParam).GetElementsByTagName(
                    InputParamAdjustableNodeName).Item(0);

                string nameText = nameNode.InnerText;
                string valueText = valueNode.InnerText;
                string adjText = "";
                if (adjNode != null) adjText = adjNode.InnerText;

                if (nameText.Equals(ThresholdNodeNameInnerText))
                {
                    BrightnessThreshold = int.Parse(valueText);
                    if (adjNode != null) Threshold_Adjustable = Convert.ToBoolean(adjText);
                    else LogUtilities.NodeNotFoundMessage("Brightness", nameText +
                        InputParamAdjustableNodeName);
                }
                else if (nameText.Equals(MaxThresholdNodeNameInnerText))
                {
                    BrightnessMaxThreshold = int.Parse(valueText);
                    if (adjNode != null) MaxThreshold_Adjustable = Convert.ToBoolean(adjText);
                    else LogUtilities.NodeNotFoundMessage("Brightness", nameText +
                        InputParamAdjustableNodeName);
                }
                else if (nameText.Equals(ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(valueText);
                    if (adjNode != null) NotGate_Adjustable = Convert.ToBoolean(adjText);
                    else LogUtilities.NodeNotFoundMessage("Brightness", nameText +
                        InputParamAdjustableNodeName);
                }
                else if (nameText.Equals(GainNodeNameInnerText))
                {
                    BrightnessGain = int.Parse(valueText);
                    if (adjNode != null) Gain_Adjustable = Convert.ToBoolean(adjText);
                    else LogUtilities.NodeNotFoundMessage("Brightness", nameText +
                        InputParamAdjustableNodeName);
                }
                else if (nameText.Equals(MaxIntensityNodeNameInnerText))
                {
                    BrightnessMaxValue = int.Parse(valueText);
                    if (adjNode != null) MaxValue_Adjustable = Convert.ToBoolean(adjText);
                    else LogUtilities.NodeNotFoundMessage("Brightness", nameText +
                        InputParamAdjustableNodeName);
                }
                else if (nameText.Equals(MinIntensityNodeNameInnerText))
                {
                    BrightnessMinValue = int.Parse(valueText);
                    if (adjNode != null) GreyValue_Adjustable = Convert.ToBoolean(adjText);
                    else LogUtilities.NodeNotFoundMessage("Brightness", nameText +
                        InputParamAdjustableNodeName);
                }
                else if (nameText.Equals(ConnectedInputNodeNameInnerText))
                {
                    // Appends rather than replaces, so two nodes with value 1 produce two entries
                    // of 1.
                    inputsPositions.Add(Convert.ToInt32(valueText));
                }
                else if (nameText.Equals(ShapeXNodeNameInnertext))
                {
                    TopLeftX = ByteStreamUtilities.DoubleParser(valueText);
                }
                else if (nameText.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(valueText);
                }
                else
                {
                    LogUtilities.UnknownNodeFoundMessage("Brightness", "2.2", nameText);
                }
            }

            return true;
        }


        /// <summary>
        /// Adds get_results, included_params and an adjustable flag on input_name to the 2.2
        /// handling. included_params goes through Convert.ToByte, so '300' or '-1' throws
        /// OverflowException and a non-numeric value throws FormatException.
        /// </summary>
        private bool LoadXmlInputParams_30(XmlNodeList paramList)
        {
            foreach (XmlNode stringValueInputParam in paramList)
            {
                XmlElement nameNode = (XmlElement)((XmlElement)
                    stringValueInputParam).GetElementsByTagName(
                    InputParamNameNodeName).Item(0);
                XmlElement valueNode = (XmlElement)((XmlElement)
                    stringValueInputParam).GetElementsByTagName(
                    InputParamValueNodeName).Item(0);
                XmlElement adjNode = (XmlElement)((XmlElement)
                    stringValueInputParam).GetElementsByTagName(
                    InputParamAdjustableNodeName).Item(0);

                string nameText = nameNode.InnerText;
                string valueText = valueNode.InnerText;
                string adjText = "";
                if (adjNode != null) adjText = adjNode.InnerText;

                if (nameText.Equals(ThresholdNodeNameInnerText))
                {
                    BrightnessThreshold = int.Parse(valueText);
                    if (adjNode != null) Threshold_Adjustable = Convert.ToBoolean(adjText);
                    else LogUtilities.NodeNotFoundMessage("Brightness", nameText +
                        InputParamAdjustableNodeName);
                }
                else if (nameText.Equals(MaxThresholdNodeNameInnerText))
                {
                    BrightnessMaxThreshold = int.Parse(valueText);
                    if (adjNode != null) MaxThreshold_Adjustable = Convert.ToBoolean(adjText);
                    else LogUtilities.NodeNotFoundMessage("Brightness", nameText +
                        InputParamAdjustableNodeName);
                }
                else if (nameText.Equals(ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(valueText);
                    if (adjNode != null) NotGate_Adjustable = Convert.ToBoolean(adjText);
                    else LogUtilities.NodeNotFoundMessage("Brightness", nameText +
                        InputParamAdjustableNodeName);
                }
                else if (nameText.Equals(GainNodeNameInnerText))
                {
                    BrightnessGain = int.Parse(valueText);
                    if (adjNode != null) Gain_Adjustable = Convert.ToBoolean(adjText);
                    else LogUtilities.NodeNotFoundMessage("Brightness", nameText +
                        InputParamAdjustableNodeName);
                }
                else if (nameText.Equals(MaxIntensityNodeNameInnerText))
                {
                    BrightnessMaxValue = int.Parse(valueText);
                    if (adjNode != null) MaxValue_Adjustable = Convert.ToBoolean(adjText);
                    else LogUtilities.NodeNotFoundMessage("Brightness", nameText +
                        InputParamAdjustableNodeName);
                }
                else if (nameText.Equals(MinIntensityNodeNameInnerText))
                {
                    BrightnessMinValue = int.Parse(valueText);
                    if (adjNode != null) GreyValue_Adjustable = Convert.ToBoolean(adjText);
                    else LogUtilities.NodeNotFoundMessage("Brightness", nameText +
                        InputParamAdjustableNodeName);
                }
                else if (nameText.Equals(ConnectedInputNodeNameInnerText))
                {
                    inputsPositions.Add(Convert.ToInt32(valueText));
                    // Every input_name node writes the same Input_Adjustable field, so the flag on
                    // the last node decides its value.
                    if (adjNode != null) Input_Adjustable = Convert.ToBoolean(adjText);
                    else LogUtilities.NodeNotFoundMessage("Brightness", nameText +
                        InputParamAdjustableNodeName);
                }
                else if (nameText.Equals(ShapeXNodeNameInnertext))
                {
                    TopLeftX = ByteStreamUtilities.DoubleParser(valueText);
                }
                else if (nameText.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(valueText);

                }
                else if (nameText.Equals(GetResultsNodeNameInnerText))
                {
                    GetResults = Convert.ToBoolean(valueText);
                    if (adjNode != null) GetResult_Adjustable = Convert.ToBoolean(adjText);
                    else LogUtilities.NodeNotFoundMessage("Brightness", nameText +
                        InputParamAdjustableNodeName);
                }

                else if (nameText.Equals(IncludedParamsNodeNameInnerText))
                {
                    // For example, '63' parses to 0x3F, the sum of all six bit values in
                    // BitParamsTable. SetParamsListFromBitMask then updates every key in the table
                    // from this byte.
                    byte mask = Convert.ToByte(valueText);
                    SetParamsListFromBitMask(mask);
                    if (adjNode != null) IncludedParams_Adjustable = Convert.ToBoolean(adjText);
                    else LogUtilities.NodeNotFoundMessage("Brightness", nameText +
                        InputParamAdjustableNodeName);
                }
                else
                {
                    LogUtilities.UnknownNodeFoundMessage("Brightness", "3.0", nameText);
                }
            }
            return true;
        }





        /// <summary>
        /// Builds six display lines: the name, the localized tool type, the measured value and the
        /// two thresholds as percentages of 255, and the grey range. A new ResourceManager is
        /// created on every call.
        /// </summary>
        public String[] ToStringArray(System.Globalization.CultureInfo culture)
        {
            System.Resources.ResourceManager rm =
                new System.Resources.ResourceManager(
                    "InspmanagerDLL.Labels.DS.SVSInspection.culture",
                    GetType().Assembly
                );

            string[] result = new string[6];
            result[0] = ToolName;
            // The tool-type string from ParamsTable is itself used as the resource key for the
            // localized type name.
            result[1] = rm.GetString("inspParams_toolType", culture) + " " +
                rm.GetString(
                    ParamsTable.GetToolTypeAsString(ToolType), culture);
            // The value is computed as value * 100 / 255 in float, and Convert.ToInt32 then rounds
            // to the nearest integer with ties to even. So 128 gives 50.196, shown as 50%, and 200
            // gives 78.43, shown as 78%.
            result[2] = rm.GetString("inspParams_toolCalc", culture) + " "
                + Convert.ToInt32(
                   BrightnessValue * 100f / 255f) + "%";
            result[3] = rm.GetString("inspParams_toolExpMin", culture) + " "
                + Convert.ToInt32(
                   BrightnessThreshold * 100f / 255f) + "%";
            result[4] = rm.GetString("inspParams_toolExpMax", culture) + " "
                + Convert.ToInt32(
                   BrightnessMaxThreshold * 100f / 255f) + "%";
            // The grey range is shown as raw levels, not percentages; min 0 and max 255 give ' [0,
            // 255]'.
            result[5] = rm.GetString("inspParams_toolGrayLevel", culture) +
                " [" + BrightnessMinValue + ", " + BrightnessMaxValue + "]";

            return result;
        }

        /// <summary>
        /// With statistics true it returns five lines, the six-line set without the measured value.
        /// With false it returns exactly what ToStringArray(culture) returns.
        /// </summary>
        public String[] ToStringArray(System.Globalization.CultureInfo culture, bool statistics)
        {
            if (statistics == true)
            {
                System.Resources.ResourceManager rm =
                    new System.Resources.ResourceManager(
                        "InspmanagerDLL.Labels.DS.SVSInspection.culture",
                        GetType().Assembly
                    );

                string[] result = new string[5];
                result[0] = ToolName;
                result[1] = rm.GetString("inspParams_toolType", culture) + " " +
                    rm.GetString(
                        ParamsTable.GetToolTypeAsString(ToolType), culture);
                result[2] = rm.GetString("inspParams_toolExpMin", culture) + " "
                    + Convert.ToInt32(
                       BrightnessThreshold * 100f / 255f) + "%";
                result[3] = rm.GetString("inspParams_toolExpMax", culture) + " "
                    + Convert.ToInt32(
                       BrightnessMaxThreshold * 100f / 255f) + "%";
                result[4] = rm.GetString("inspParams_toolGrayLevel", culture) +
                    " [" + BrightnessMinValue + ", " + BrightnessMaxValue + "]";

                return result;
            }
            else return ToStringArray(culture);

        }

        #region Métodos de TalronorControl
        /// <summary>
        /// Exposes four adjustable flags as 'Label:True' or 'Label:False' strings in a fixed order:
        /// ROI, threshold, min value (GreyValue_Adjustable) and max value. Gain, reversed logic and
        /// the other flags are not included.
        /// </summary>
        public string[] TALRONOR_Flags
        {
            get
            {
                string[] myFlags = new string[4];
                myFlags[0] = "Roi:" + Convert.ToString(Roi_Adjustable);
                myFlags[1] = "Threshold (Expected):" + Convert.ToString(Threshold_Adjustable);
                myFlags[2] = "MinValue:" + Convert.ToString(GreyValue_Adjustable);
                myFlags[3] = "MaxValue:" + Convert.ToString(MaxValue_Adjustable);
                return myFlags;
            }
            // Matches by position, not by label, so element 1 always sets Threshold_Adjustable
            // whatever text comes before its colon. An element is applied only when splitting on
            // ':' gives exactly two parts, so 'A:B:True' and 'True' are skipped. An array with
            // fewer than four elements throws IndexOutOfRangeException, and a second part that is
            // not true or false throws FormatException.
            set
            {
                string[] myFlags = value;
                string[] myValues = myFlags[0].Split(':');
                if (myValues.Length == 2)
                {
                    Roi_Adjustable = Convert.ToBoolean(myValues[1]);
                }

                myValues = myFlags[1].Split(':');
                if (myValues.Length == 2)
                {
                    Threshold_Adjustable = Convert.ToBoolean(myValues[1]);
                }

                myValues = myFlags[2].Split(':');
                if (myValues.Length == 2)
                {
                    GreyValue_Adjustable = Convert.ToBoolean(myValues[1]);
                }

                myValues = myFlags[3].Split(':');
                if (myValues.Length == 2)
                {
                    MaxValue_Adjustable = Convert.ToBoolean(myValues[1]);
                }
            }


        }

        //...............................................
        private bool WriteToolInputParams_10(ref byte[] stream, ref int offset)
        {
            // Writes the 1.x fields in this order: ROI X, Y, width and height, alpha, shape, then
            // threshold, gain, max intensity and min intensity. Each field is preceded by a type
            // byte from ParamsTable. GetToolDim counts 5 bytes for each INT field and 9 for the
            // DOUBLE, which is the type byte plus the value. X and Y come from RifLocation.
            if (stream == null) throw new SVSToolException("BinGenError_NullMemory", this.ToolType);

            // ParamsTable.GetByte turns the type name into the tag byte that
            // ReadToolInputParams_10 checks with GetParamsTypeAsString.
            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.X,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingRoiX",
                    this.ToolType);
            }

            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.Y,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingRoiY",
                    this.ToolType);
            }

            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingRoiWidth",
                    this.ToolType);
            }

            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingRoiHeight",
                    this.ToolType);
            }

            stream[offset] = ParamsTable.GetByte("DOUBLE");
            offset++;
            if (!ByteStreamUtilities.WriteDoubleLI(_toolRoi.Alpha,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingRoiAlpha",
                    this.ToolType);
            }

            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingRoiType",
                    this.ToolType);
            }

            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(this.BrightnessThreshold,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessThreshold",
                    this.ToolType);
            }
            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(this.BrightnessGain,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessGain",
                    this.ToolType);
            }
            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(this.BrightnessMaxValue,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessMaxValue",
                    this.ToolType);
            }
            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(this.BrightnessMinValue,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessThreshold",
                    this.ToolType);
            }

            return true;
        }




        /// <summary>
        /// Writes the 2.0 fields: a ROI adjustable byte, the typed ROI X, Y, width, height and
        /// alpha with no shape, then an adjustable byte, a type byte and a value for each of
        /// threshold, gain, max and min. That is 6 bytes per parameter, matching GetToolDim's 6 + 6
        /// + 6 + 6 for 2.0.
        /// </summary>
        private bool WriteToolInputParams_20(ref byte[] stream, ref int offset)
        {
            if (stream == null) throw new SVSToolException("BinGenError_NullMemory", this.ToolType);

            // Convert.ToByte(bool) writes 1 for true and 0 for false.
            stream[offset] = Convert.ToByte(Roi_Adjustable);
            offset++;

            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.X,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingRoiX",
                    this.ToolType);
            }

            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.Y,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingRoiY",
                    this.ToolType);
            }

            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingRoiWidth",
                    this.ToolType);
            }

            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingRoiHeight",
                    this.ToolType);
            }

            stream[offset] = ParamsTable.GetByte("DOUBLE");
            offset++;
            if (!ByteStreamUtilities.WriteDoubleLI(_toolRoi.Alpha,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingRoiAlpha",
                    this.ToolType);
            }


            stream[offset] = Convert.ToByte(Threshold_Adjustable);
            offset++;
            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(this.BrightnessThreshold,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessThreshold",
                    this.ToolType);
            }

            stream[offset] = Convert.ToByte(Gain_Adjustable);
            offset++;
            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(this.BrightnessGain,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessGain",
                    this.ToolType);
            }

            stream[offset] = Convert.ToByte(MaxValue_Adjustable);
            offset++;
            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            // Max and min intensity are written as the constants 255 and 0.
            // ReadToolInputParams_20, and ConvertVersion with the target '2.0', use the same fixed
            // range.
            if (!ByteStreamUtilities.WriteInt32LI(255,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessMaxValue",
                    this.ToolType);
            }

            stream[offset] = Convert.ToByte(GreyValue_Adjustable);
            offset++;
            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(0,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessMinValue",
                    this.ToolType);
            }

            return true;
        }

        /// <summary>
        /// Writes the 2.1 fields. Compared with 2.0 it writes the ROI centre instead of its
        /// top-left and adds the shape after alpha. It adds reversed logic as three bytes
        /// (adjustable flag, UCHAR tag, and a 0 or 1 value) and adds max threshold. It ends with
        /// TopLeftX and TopLeftY as bare Int32 values with no type byte.
        /// </summary>
        private bool WriteToolInputParams_21(ref byte[] stream, ref int offset)
        {
            if (stream == null) throw new SVSToolException("BinGenError_NullMemory", this.ToolType);

            stream[offset] = Convert.ToByte(Roi_Adjustable);
            offset++;

            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            // The centre is written from 2.1 on. ReadToolInputParams_21 and later readers assign
            // these values to RifCenterLocation.
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.X,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingRoiX",
                    this.ToolType);
            }

            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.Y,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingRoiY",
                    this.ToolType);
            }

            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingRoiWidth",
                    this.ToolType);
            }

            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingRoiHeight",
                    this.ToolType);
            }

            stream[offset] = ParamsTable.GetByte("DOUBLE");
            offset++;
            if (!ByteStreamUtilities.WriteDoubleLI(_toolRoi.Alpha,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingRoiAlpha",
                    this.ToolType);
            }

            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingRoiType",
                    this.ToolType);
            }

            // The three bytes match GetToolDim's '3' term for 2.1. The reader skips the middle tag
            // without checking it.
            stream[offset] = Convert.ToByte(NotGate_Adjustable);
            offset++;
            stream[offset] = ParamsTable.GetByte("UCHAR");
            offset++;
            stream[offset] = Convert.ToByte(NotGate);
            offset++;

            stream[offset] = Convert.ToByte(Threshold_Adjustable);
            offset++;
            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(this.BrightnessThreshold,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessThreshold",
                    this.ToolType);
            }

            stream[offset] = Convert.ToByte(MaxThreshold_Adjustable);
            offset++;
            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(this.BrightnessMaxThreshold,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessThreshold",
                    this.ToolType);
            }

            stream[offset] = Convert.ToByte(Gain_Adjustable);
            offset++;
            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(this.BrightnessGain,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessGain",
                    this.ToolType);
            }

            stream[offset] = Convert.ToByte(MaxValue_Adjustable);
            offset++;
            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(this.BrightnessMaxValue,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessMaxValue",
                    this.ToolType);
            }

            stream[offset] = Convert.ToByte(GreyValue_Adjustable);
            offset++;
            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(this.BrightnessMinValue,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessMinValue",
                    this.ToolType);
            }


            // The (int) cast truncates toward zero, so 12.7 is written as 12. No type byte
            // precedes these two values, so the readers must not expect one.
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftX, ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessMinValue",
                    this.ToolType);
            }

            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftY, ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessMinValue",
                    this.ToolType);
            }

            return true;
        }

        /// <summary>
        /// Writes the 2.2 fields, identical to 2.1 up to min intensity. Then come a count byte, one
        /// byte per connected input holding its index in allowedInputs, and finally the bare
        /// TopLeftX/TopLeftY pair.
        /// </summary>
        private bool WriteToolInputParams_22(ref byte[] stream, ref int offset)
        {
            if (stream == null) throw new SVSToolException("BinGenError_NullMemory", this.ToolType);

            stream[offset] = Convert.ToByte(Roi_Adjustable);
            offset++;

            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.X,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingRoiX",
                    this.ToolType);
            }

            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.Y,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingRoiY",
                    this.ToolType);
            }

            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingRoiWidth",
                    this.ToolType);
            }

            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingRoiHeight",
                    this.ToolType);
            }

            stream[offset] = ParamsTable.GetByte("DOUBLE");
            offset++;
            if (!ByteStreamUtilities.WriteDoubleLI(_toolRoi.Alpha,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingRoiAlpha",
                    this.ToolType);
            }

            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingRoiType",
                    this.ToolType);
            }

            stream[offset] = Convert.ToByte(NotGate_Adjustable);
            offset++;
            stream[offset] = ParamsTable.GetByte("UCHAR");
            offset++;
            stream[offset] = Convert.ToByte(NotGate);
            offset++;

            stream[offset] = Convert.ToByte(Threshold_Adjustable);
            offset++;
            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(this.BrightnessThreshold,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessThreshold",
                    this.ToolType);
            }

            stream[offset] = Convert.ToByte(MaxThreshold_Adjustable);
            offset++;
            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(this.BrightnessMaxThreshold,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessThreshold",
                    this.ToolType);
            }

            stream[offset] = Convert.ToByte(Gain_Adjustable);
            offset++;
            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(this.BrightnessGain,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessGain",
                    this.ToolType);
            }

            stream[offset] = Convert.ToByte(MaxValue_Adjustable);
            offset++;
            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(this.BrightnessMaxValue,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessMaxValue",
                    this.ToolType);
            }

            stream[offset] = Convert.ToByte(GreyValue_Adjustable);
            offset++;
            stream[offset] = ParamsTable.GetByte("INT");
            offset++;
            if (!ByteStreamUtilities.WriteInt32LI(this.BrightnessMinValue,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessMinValue",
                    this.ToolType);
            }

            // ReadToolInputParams_22 reads exactly as many position bytes as this count says. The
            // count must therefore equal the number of bytes the loop below writes, which is one
            // for each entry of inputs found in allowedInputs.
            stream[offset] = Convert.ToByte(CountAllowedInputs());
            offset++;
            foreach (LogicalTool input in inputs)
            {
                if (allowedInputs.Contains(input))
                {
                    int pos = allowedInputs.IndexOf(input);
                    // A position above 255 does not fit in the byte, and Convert.ToByte throws
                    // OverflowException.
                    stream[offset] = Convert.ToByte(pos);
                    offset++;
                }
            }

            // Tipos cambiados a Int32 para simplificar las conversiones con coordenadas XML
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftX, ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessMinValue",
                    this.ToolType);
            }

            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftY, ref stream, ref offset))
            {
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessMinValue",
                    this.ToolType);
            }


            return true;
        }



        /// <summary>
        /// Writes the 3.0 fields through BSWrite overloads chosen by argument type. The order is:
        /// name and ROI flags; ROI centre, size, alpha and shape; flag and value for reversed
        /// logic, threshold, max threshold, gain, max and min; the input flag, count and positions;
        /// TopLeftX and TopLeftY; the get-results flag and value; and the included-params flag and
        /// mask. ReadToolInputParams_30 must call BSRead with the same types in the same order.
        /// </summary>
        private bool WriteToolInputParams_30(ref byte[] stream, ref int offset)
        {
            if (stream == null) throw new SVSToolException("BinGenError_NullMemory", this.ToolType);

            if (!ByteStreamUtilities.BSWrite(Name_Adjustable, ref stream, ref offset))
                throw new SVSToolException("BinGenError_ErrorWritingNameAdjustable",
                    this.ToolType);

            if (!ByteStreamUtilities.BSWrite(Roi_Adjustable, ref stream, ref offset))
                throw new SVSToolException("BinGenError_ErrorWritingAdjustable",
                    this.ToolType);

            if (!ByteStreamUtilities.BSWrite(_toolRoi.RifCenterLocation.X, ref stream, ref offset))
                throw new SVSToolException("BinGenError_ErrorWritingRoiX",
                        this.ToolType);

            if (!ByteStreamUtilities.BSWrite(_toolRoi.RifCenterLocation.Y, ref stream, ref offset))
                throw new SVSToolException("BinGenError_ErrorWritingRoiY",
                    this.ToolType);

            if (!ByteStreamUtilities.BSWrite(_toolRoi.RifSize.Width, ref stream, ref offset))
                throw new SVSToolException("BinGenError_ErrorWritingRoiWidth",
                    this.ToolType);

            if (!ByteStreamUtilities.BSWrite(_toolRoi.RifSize.Height, ref stream, ref offset))
                throw new SVSToolException("BinGenError_ErrorWritingRoiHeight",
                    this.ToolType);
            if (!ByteStreamUtilities.BSWrite(_toolRoi.Alpha, ref stream, ref offset))
                throw new SVSToolException("BinGenError_ErrorWritingRoiAlpha",
                    this.ToolType);
            if (!ByteStreamUtilities.BSWrite(_toolRoi.Type, ref stream, ref offset))
                throw new SVSToolException("BinGenError_ErrorWritingRoiType",
                    this.ToolType);

            if (!ByteStreamUtilities.BSWrite(NotGate_Adjustable, ref stream, ref offset))
                throw new SVSToolException("BinGenError_ErrorWritingAdjustable",
                    this.ToolType);
            // Reversed logic is written as a byte, not a bool, and the reader reads a byte and
            // converts it back. Changing the type on either side changes which overload runs and
            // can change the bytes.
            if (!ByteStreamUtilities.BSWrite(
                Convert.ToByte(NotGate), ref stream, ref offset))
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessNotGate",
                    this.ToolType);

            if (!ByteStreamUtilities.BSWrite(Threshold_Adjustable, ref stream, ref offset))
                throw new SVSToolException("BinGenError_ErrorWritingAdjustable",
                    this.ToolType);
            if (!ByteStreamUtilities.BSWrite(this.BrightnessThreshold,
                ref stream, ref offset))
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessThreshold",
                    this.ToolType);

            if (!ByteStreamUtilities.BSWrite(MaxThreshold_Adjustable, ref stream, ref offset))
                throw new SVSToolException("BinGenError_ErrorWritingAdjustable",
                    this.ToolType);
            if (!ByteStreamUtilities.BSWrite(this.BrightnessMaxThreshold,
                ref stream, ref offset))
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessThreshold",
                    this.ToolType);

            if (!ByteStreamUtilities.BSWrite(Gain_Adjustable, ref stream, ref offset))
                throw new SVSToolException("BinGenError_ErrorWritingAdjustable",
                    this.ToolType);
            if (!ByteStreamUtilities.BSWrite(this.BrightnessGain,
                ref stream, ref offset))
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessGain",
                    this.ToolType);

            if (!ByteStreamUtilities.BSWrite(MaxValue_Adjustable, ref stream, ref offset))
                throw new SVSToolException("BinGenError_ErrorWritingAdjustable",
                    this.ToolType);
            if (!ByteStreamUtilities.BSWrite(this.BrightnessMaxValue,
                ref stream, ref offset))
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessMaxValue",
                    this.ToolType);


            if (!ByteStreamUtilities.BSWrite(GreyValue_Adjustable, ref stream, ref offset))
                throw new SVSToolException("BinGenError_ErrorWritingAdjustable",
                    this.ToolType);

            if (!ByteStreamUtilities.BSWrite(this.BrightnessMinValue,
                ref stream, ref offset))
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessMinValue",
                    this.ToolType);

            if (!ByteStreamUtilities.BSWrite(Input_Adjustable, ref stream, ref offset))
                throw new SVSToolException("BinGenError_ErrorWritingAdjustable",
                    this.ToolType);
            if (!ByteStreamUtilities.BSWrite(Convert.ToByte(CountAllowedInputs()),
                ref stream, ref offset))
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessNumIn",
                    this.ToolType);
            foreach (LogicalTool input in inputs)

            {
                if (allowedInputs.Contains(input))
                {
                    int pos = allowedInputs.IndexOf(input);

                    if (!ByteStreamUtilities.BSWrite(Convert.ToByte(pos), ref stream, ref offset))
                        throw new SVSToolException("BinGenError_ErrorWritingBrightnessInputs",
                            this.ToolType);
                }
            }

            // Truncated toward zero like the older layouts, so the fraction of TopLeftX is lost in
            // every binary version.
            if (!ByteStreamUtilities.BSWrite((int)TopLeftX, ref stream, ref offset))
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessShapeX",
                    this.ToolType);

            if (!ByteStreamUtilities.BSWrite((int)TopLeftY, ref stream, ref offset))
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessShapeY",
                    this.ToolType);
            if (!ByteStreamUtilities.BSWrite(GetResult_Adjustable, ref stream, ref offset))
                throw new SVSToolException("BinGenError_ErrorWritingAdjustable",
                    this.ToolType);
            if (!ByteStreamUtilities.BSWrite(GetResults, ref stream, ref offset))
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessGetResults",
                    this.ToolType);

            if (!ByteStreamUtilities.BSWrite(IncludedParams_Adjustable, ref stream, ref offset))
                throw new SVSToolException("BinGenError_ErrorWritingAdjustable",
                    this.ToolType);
            // The mask is built from ParamsList at the moment of writing, in the same way as the
            // 3.0 XML value.
            if (!ByteStreamUtilities.BSWrite(GetBitMaskFromParamsList(), ref stream, ref offset))
                throw new SVSToolException("BinGenError_ErrorWritingBrightnessIncludedParams",
                    this.ToolType);





            return true;
        }




        /// <summary>
        /// Reads the 1.x layout written by WriteToolInputParams_10. Each type byte is checked with
        /// GetParamsTypeAsString before the value is read. A wrong tag throws while offset still
        /// points at that tag.
        /// </summary>
        private bool ReadToolInputParams_10(ref byte[] stream, ref int offset)
        {
            if (stream == null) throw new SVSToolException("BinReadError_NullMemory", this.ToolType);

            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiX",
                    this.ToolType);
            }
            offset++;

            int xOffset = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out xOffset,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiX",
                    this.ToolType);
            }

            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiY",
                    this.ToolType);
            }
            offset++;

            int yOffset = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out yOffset,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiY",
                    this.ToolType);
            }

            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiWidth",
                    this.ToolType);
            }
            offset++;

            int width = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out width,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiWidth",
                    this.ToolType);
            }

            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiHeight",
                    this.ToolType);
            }
            offset++;

            int height = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out height,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiHeight",
                    this.ToolType);
            }

            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("DOUBLE"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiAlpha",
                    this.ToolType);
            }
            offset++;

            double alpha = 0;
            if (!ByteStreamUtilities.ReadDoubleLI(out alpha,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiAlpha",
                    this.ToolType);
            }

            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiType",
                    this.ToolType);
            }
            offset++;
            int shape = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out shape,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiType",
                    this.ToolType);
            }

            // The new ROI is created with the non-circle flag and receives only its size and
            // top-left location. The alpha and shape read above only move the offset past their
            // bytes.
            ROI newToolRoi = SVSToolFactory.CreateToolRoi(
                toolType, false);
            if (newToolRoi == null) throw new SVSToolException(
                    "BinReadError_ErrorReadingRoi", this.ToolType);

            newToolRoi.RifSize = new Size(width, height);
            newToolRoi.RifLocation = new Point(xOffset, yOffset);

            // ToolRoi is replaced before the parameters are read, so a failure below leaves the
            // new ROI alongside the old threshold values.
            ToolRoi = newToolRoi;


            //Lee parámetros
            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParam",
                    this.ToolType);
            }
            offset++;

            int thresholdValue = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out thresholdValue,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParamValue",
                    this.ToolType);
            }
            BrightnessThreshold = thresholdValue;


            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParam",
                    this.ToolType);
            }
            offset++;
            int brightnessGain = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out brightnessGain,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParamValue",
                    this.ToolType);
            }
            BrightnessGain = brightnessGain;


            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParam",
                    this.ToolType);
            }
            offset++;
            int brightnessMaxValue = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out brightnessMaxValue,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParamValue",
                    this.ToolType);
            }
            BrightnessMaxValue = brightnessMaxValue;
            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParam",
                    this.ToolType);
            }
            offset++;
            int brightnessMinValue = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out brightnessMinValue,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParamValue",
                    this.ToolType);
            }
            BrightnessMinValue = brightnessMinValue;

            return true;
        }


        /// <summary>
        /// Read Input Params v 2.0
        /// </summary>
        private bool ReadToolInputParams_20(ref byte[] stream, ref int offset)
        {
            // Reads the 2.0 layout. Adjustable bytes are converted to booleans without a type
            // check. Alpha is applied to the new ROI, which still uses the top-left location and
            // is created without the circle flag.
            if (stream == null) throw new SVSToolException("BinReadError_NullMemory", this.ToolType);

            // Convert.ToBoolean(byte) gives true for any non-zero byte, so 2 reads as true just as
            // 1 does.
            Roi_Adjustable = Convert.ToBoolean(stream[offset]);
            offset++;

            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiX",
                    this.ToolType);
            }
            offset++;

            int xOffset = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out xOffset,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiX",
                    this.ToolType);
            }

            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiY",
                    this.ToolType);
            }
            offset++;

            int yOffset = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out yOffset,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiY",
                    this.ToolType);
            }

            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiWidth",
                    this.ToolType);
            }
            offset++;

            int width = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out width,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiWidth",
                    this.ToolType);
            }

            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiHeight",
                    this.ToolType);
            }
            offset++;

            int height = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out height,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiHeight",
                    this.ToolType);
            }

            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("DOUBLE"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiAlpha",
                    this.ToolType);
            }
            offset++;

            double alpha = 0;
            if (!ByteStreamUtilities.ReadDoubleLI(out alpha,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiAlpha",
                    this.ToolType);
            }

            ROI newToolRoi = SVSToolFactory.CreateToolRoi(
                toolType, false);
            if (newToolRoi == null) throw new SVSToolException(
                    "BinReadError_ErrorReadingRoi", this.ToolType);

            newToolRoi.RifSize = new Size(width, height);
            newToolRoi.RifLocation = new Point(xOffset, yOffset);
            newToolRoi.Alpha = alpha;

            ToolRoi = newToolRoi;

            Threshold_Adjustable = Convert.ToBoolean(stream[offset]);
            offset++;

            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParam",
                    this.ToolType);
            }
            offset++;

            int thresholdValue = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out thresholdValue,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParamValue",
                    this.ToolType);
            }
            BrightnessThreshold = thresholdValue;

            Gain_Adjustable = Convert.ToBoolean(stream[offset]);
            offset++;

            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParam",
                    this.ToolType);
            }
            offset++;

            int brightnessGain = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out brightnessGain,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParamValue",
                    this.ToolType);
            }
            BrightnessGain = brightnessGain;

            MaxValue_Adjustable = Convert.ToBoolean(stream[offset]);
            offset++;

            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParam",
                    this.ToolType);
            }
            offset++;

            int brightnessMaxValue = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out brightnessMaxValue,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParamValue",
                    this.ToolType);
            }
            // The values read for max and min intensity are replaced by 255 and 0, matching the
            // constants WriteToolInputParams_20 writes.
            BrightnessMaxValue = 255;

            GreyValue_Adjustable = Convert.ToBoolean(stream[offset]);
            offset++;


            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParam",
                    this.ToolType);
            }
            offset++;
            int brightnessMinValue = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out brightnessMinValue,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParamValue",
                    this.ToolType);
            }
            BrightnessMinValue = 0;

            return true;
        }

        /// <summary>
        /// Read Input Params v 2.1
        /// </summary>
        private bool ReadToolInputParams_21(ref byte[] stream, ref int offset)
        {
            // Reads the 2.1 layout. The ROI is created with the circle flag and gets its centre,
            // size, alpha and shape. It is followed by reversed logic, the five typed parameters
            // each with an adjustable byte, and the bare TopLeftX/TopLeftY pair.
            if (stream == null) throw new SVSToolException("BinReadError_NullMemory", this.ToolType);

            Roi_Adjustable = Convert.ToBoolean(stream[offset]);
            offset++;

            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiX",
                    this.ToolType);
            }
            offset++;

            int xOffset = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out xOffset,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiX",
                    this.ToolType);
            }

            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiY",
                    this.ToolType);
            }
            offset++;

            int yOffset = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out yOffset,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiY",
                    this.ToolType);
            }

            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiWidth",
                    this.ToolType);
            }
            offset++;

            int width = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out width,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiWidth",
                    this.ToolType);
            }

            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiHeight",
                    this.ToolType);
            }
            offset++;

            int height = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out height,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiHeight",
                    this.ToolType);
            }

            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("DOUBLE"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiAlpha",
                    this.ToolType);
            }
            offset++;

            double alpha = 0;
            if (!ByteStreamUtilities.ReadDoubleLI(out alpha,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiAlpha",
                    this.ToolType);
            }

            // Steps over the shape's type byte without checking it, then reads the shape value.
            offset++;
            int shape = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out shape,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiType",
                    this.ToolType);
            }

            ROI newToolRoi = SVSToolFactory.CreateToolRoi(
                toolType, true);
            if (newToolRoi == null) throw new SVSToolException(
                    "BinReadError_ErrorReadingRoi", this.ToolType);

            newToolRoi.RifSize = new Size(width, height);
            // Sets the centre, matching the RifCenterLocation values that the 2.1 and later
            // writers emit.
            newToolRoi.RifCenterLocation = new Point(xOffset, yOffset);
            newToolRoi.Alpha = alpha;
            newToolRoi.Type = shape;

            ToolRoi = newToolRoi;

            NotGate_Adjustable = Convert.ToBoolean(stream[offset]);
            offset++;

            // Skips the UCHAR tag and then reads the value byte, where 0 gives false and any other
            // value gives true.
            offset++;
            NotGate = Convert.ToBoolean(stream[offset]);
            offset++;

            Threshold_Adjustable = Convert.ToBoolean(stream[offset]);
            offset++;

            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParam",
                    this.ToolType);
            }
            offset++;
            int thresholdValue = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out thresholdValue,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParamValue",
                    this.ToolType);
            }
            BrightnessThreshold = thresholdValue;

            MaxThreshold_Adjustable = Convert.ToBoolean(stream[offset]);
            offset++;
            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParam",
                    this.ToolType);
            }
            offset++;
            int brightnessMaxThreshold = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out brightnessMaxThreshold,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParamValue",
                    this.ToolType);
            }
            BrightnessMaxThreshold = brightnessMaxThreshold;

            Gain_Adjustable = Convert.ToBoolean(stream[offset]);
            offset++;

            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParam",
                    this.ToolType);
            }
            offset++;

            int brightnessGain = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out brightnessGain,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParamValue",
                    this.ToolType);
            }
            BrightnessGain = brightnessGain;

            MaxValue_Adjustable = Convert.ToBoolean(stream[offset]);
            offset++;
            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParam",
                    this.ToolType);
            }
            offset++;

            int brightnessMaxValue = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out brightnessMaxValue,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParamValue",
                    this.ToolType);
            }
            BrightnessMaxValue = brightnessMaxValue;

            GreyValue_Adjustable = Convert.ToBoolean(stream[offset]);
            offset++;

            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParam",
                    this.ToolType);
            }
            offset++;

            int brightnessMinValue = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out brightnessMinValue,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParamValue",
                    this.ToolType);
            }
            BrightnessMinValue = brightnessMinValue;

            // No type byte precedes these values, matching the bare Int32 pair the 2.1 writer
            // emits.
            int X = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out X, ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingBrightnessShapeX",
                     this.ToolType);
            }
            TopLeftX = X;

            int Y = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out Y, ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingBrightnessShapeY",
                     this.ToolType);
            }
            TopLeftY = Y;

            return true;
        }

        // a1.0.a - Versión de análisis de la herramienta Brightness
        // con entradas tipo Shape (Lógicas)
        private bool ReadToolInputParams_22(ref byte[] stream, ref int offset)
        {
            // Reads the 2.2 layout. It is the 2.1 reader plus the list of connected input
            // positions placed before TopLeftX and TopLeftY.
            if (stream == null) throw new SVSToolException("BinReadError_NullMemory", this.ToolType);

            Roi_Adjustable = Convert.ToBoolean(stream[offset]);
            offset++;

            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiX",
                    this.ToolType);
            }
            offset++;

            int xOffset = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out xOffset,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiX",
                    this.ToolType);
            }

            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiY",
                    this.ToolType);
            }
            offset++;

            int yOffset = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out yOffset,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiY",
                    this.ToolType);
            }

            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiWidth",
                    this.ToolType);
            }
            offset++;

            int width = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out width,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiWidth",
                    this.ToolType);
            }

            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiHeight",
                    this.ToolType);
            }
            offset++;

            int height = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out height,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiHeight",
                    this.ToolType);
            }

            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("DOUBLE"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiAlpha",
                    this.ToolType);
            }
            offset++;

            double alpha = 0;
            if (!ByteStreamUtilities.ReadDoubleLI(out alpha,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiAlpha",
                    this.ToolType);
            }

            offset++;
            int shape = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out shape,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingRoiType",
                    this.ToolType);
            }

            ROI newToolRoi = SVSToolFactory.CreateToolRoi(
                toolType, true);
            if (newToolRoi == null) throw new SVSToolException(
                    "BinReadError_ErrorReadingRoi", this.ToolType);

            newToolRoi.RifSize = new Size(width, height);
            newToolRoi.RifCenterLocation = new Point(xOffset, yOffset);
            newToolRoi.Alpha = alpha;
            newToolRoi.Type = shape;

            ToolRoi = newToolRoi;

            NotGate_Adjustable = Convert.ToBoolean(stream[offset]);
            offset++;

            offset++;
            NotGate = Convert.ToBoolean(stream[offset]);
            offset++;

            Threshold_Adjustable = Convert.ToBoolean(stream[offset]);
            offset++;

            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParam",
                    this.ToolType);
            }
            offset++;
            int thresholdValue = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out thresholdValue,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParamValue",
                    this.ToolType);
            }
            BrightnessThreshold = thresholdValue;

            MaxThreshold_Adjustable = Convert.ToBoolean(stream[offset]);
            offset++;
            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParam",
                    this.ToolType);
            }
            offset++;
            int brightnessMaxThreshold = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out brightnessMaxThreshold,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParamValue",
                    this.ToolType);
            }
            BrightnessMaxThreshold = brightnessMaxThreshold;

            Gain_Adjustable = Convert.ToBoolean(stream[offset]);
            offset++;

            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParam",
                    this.ToolType);
            }
            offset++;

            int brightnessGain = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out brightnessGain,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParamValue",
                    this.ToolType);
            }
            BrightnessGain = brightnessGain;

            MaxValue_Adjustable = Convert.ToBoolean(stream[offset]);
            offset++;
            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParam",
                    this.ToolType);
            }
            offset++;

            int brightnessMaxValue = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out brightnessMaxValue,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParamValue",
                    this.ToolType);
            }
            BrightnessMaxValue = brightnessMaxValue;

            GreyValue_Adjustable = Convert.ToBoolean(stream[offset]);
            offset++;

            if (!ParamsTable.GetParamsTypeAsString(
                Convert.ToInt32(stream[offset])).Equals("INT"))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParam",
                    this.ToolType);
            }
            offset++;

            int brightnessMinValue = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out brightnessMinValue,
                ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingParamValue",
                    this.ToolType);
            }
            BrightnessMinValue = brightnessMinValue;

            // inputsPositions is cleared first, so the stream replaces any positions loaded
            // earlier. The count byte says how many one-byte positions follow, so a count of 2
            // followed by 0 and 3 gives [0, 3].
            int NumIns = Convert.ToInt32(stream[offset]);
            offset++;
            inputsPositions.Clear();
            for (int i = 0; i < NumIns; i++)
            {
                inputsPositions.Add(Convert.ToInt32(stream[offset]));
                offset++;
            }

            int X = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out X, ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingBrightnessShapeX",
                     this.ToolType);
            }
            TopLeftX = X;

            int Y = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out Y, ref stream, ref offset))
            {
                throw new SVSToolException("BinReadError_ErrorReadingBrightnessShapeY",
                     this.ToolType);
            }
            TopLeftY = Y;

            return true;
        }

        private bool ReadToolInputParams_30(ref byte[] stream, ref int offset)
        {
            // Reads the 3.0 layout with BSRead overloads in the exact order that
            // WriteToolInputParams_30 uses. The adjustable flags and getResults are read straight
            // into their fields through out parameters, so each one is overwritten as soon as its
            // read runs, even if that read then reports failure.
            if (stream == null) throw new SVSToolException("BinReadError_NullMemory", this.ToolType);

            if (!ByteStreamUtilities.BSRead(out Name_Adjustable, ref stream, ref offset))
                throw new SVSToolException("BinReadError_ErrorReadingAdjustable",
                        this.ToolType);
            if (!ByteStreamUtilities.BSRead(out Roi_Adjustable, ref stream, ref offset))
                throw new SVSToolException("BinReadError_ErrorReadingAdjustable",
                        this.ToolType);

            int xOffset = 0;
            if (!ByteStreamUtilities.BSRead(out xOffset, ref stream, ref offset))
                throw new SVSToolException("BinReadError_ErrorReadingRoiX",
                        this.ToolType);
            int yOffset = 0;
            if (!ByteStreamUtilities.BSRead(out yOffset, ref stream, ref offset))
                throw new SVSToolException("BinReadError_ErrorReadingRoiY",
                    this.ToolType);

            int width = 0;
            if (!ByteStreamUtilities.BSRead(out width, ref stream, ref offset))
                throw new SVSToolException("BinReadError_ErrorReadingRoiWidth",
                    this.ToolType);
            int height = 0;
            if (!ByteStreamUtilities.BSRead(out height, ref stream, ref offset))
                throw new SVSToolException("BinReadError_ErrorReadingRoiHeight",
                    this.ToolType);

            double alpha = 0;
            if (!ByteStreamUtilities.BSRead(out alpha, ref stream, ref offset))
                throw new SVSToolException("BinReadError_ErrorReadingRoiAlpha",
                    this.ToolType);

            int shape = 0;
            if (!ByteStreamUtilities.BSRead(out shape, ref stream, ref offset))
                throw new SVSToolException("BinReadError_ErrorReadingRoiType",
                    this.ToolType);


            // As in 2.1 and 2.2, the ROI is created with the circle flag and replaced before the
            // remaining fields are read.
            ROI newToolRoi = SVSToolFactory.CreateToolRoi(
                toolType, true);
            if (newToolRoi == null) throw new SVSToolException(
                    "BinReadError_ErrorReadingRoi", this.ToolType);

            newToolRoi.RifSize = new Size(width, height);
            newToolRoi.RifCenterLocation = new Point(xOffset, yOffset);
            newToolRoi.Alpha = alpha;
            newToolRoi.Type = shape;

            ToolRoi = newToolRoi;

            if (!ByteStreamUtilities.BSRead(out NotGate_Adjustable, ref stream, ref offset))
                throw new SVSToolException("BinReadError_ErrorReadingAdjustable",
                        this.ToolType);
            byte tmpValue;
            if (!ByteStreamUtilities.BSRead(out tmpValue, ref stream, ref offset))
                throw new SVSToolException("BinReadError_ErrorBrightnessNotGate",
                    this.ToolType);
            NotGate = Convert.ToBoolean(tmpValue);

            if (!ByteStreamUtilities.BSRead(out Threshold_Adjustable, ref stream, ref offset))
                throw new SVSToolException("BinReadError_ErrorReadingAdjustable",
                        this.ToolType);
            int thresholdValue = 0;
            if (!ByteStreamUtilities.BSRead(out thresholdValue, ref stream, ref offset))
                throw new SVSToolException("BinReadError_ErrorReadingBrightnessThreshold",
                    this.ToolType);
            BrightnessThreshold = thresholdValue;

            if (!ByteStreamUtilities.BSRead(out MaxThreshold_Adjustable, ref stream, ref offset))
                throw new SVSToolException("BinReadError_ErrorReadingAdjustable",
                        this.ToolType);
            int maxThresholdValue = 0;
            if (!ByteStreamUtilities.BSRead(out maxThresholdValue, ref stream, ref offset))
                throw new SVSToolException("BinReadError_ErrorReadingBrightnessThreshold",
                    this.ToolType);
            BrightnessMaxThreshold = maxThresholdValue;



            if (!ByteStreamUtilities.BSRead(out Gain_Adjustable, ref stream, ref offset))
                throw new SVSToolException("BinReadError_ErrorReadingAdjustable",
                        this.ToolType);
            int brightnessGain = 0;
            if (!ByteStreamUtilities.BSRead(out brightnessGain, ref stream, ref offset))
                throw new SVSToolException("BinReadError_ErrorReadingBrightnessGain",
                    this.ToolType);
            BrightnessGain = brightnessGain;




            if (!ByteStreamUtilities.BSRead(out MaxValue_Adjustable, ref stream, ref offset))
                throw new SVSToolException("BinReadError_ErrorReadingAdjustable",
                        this.ToolType);
            int brightnessMaxValue = 0;
            if (!ByteStreamUtilities.BSRead(out brightnessMaxValue, ref stream, ref offset))
                throw new SVSToolException("BinReadError_ErrorReadingBrightnessMaxValue",
                    this.ToolType);
            BrightnessMaxValue = brightnessMaxValue;




            if (!ByteStreamUtilities.BSRead(out GreyValue_Adjustable, ref stream, ref offset))
                throw new SVSToolException("BinReadError_ErrorReadingAdjustable",
                        this.ToolType);
            int brightnessMinValue = 0;
            if (!ByteStreamUtilities.BSRead(out brightnessMinValue, ref stream, ref offset))
                throw new SVSToolException("BinReadError_ErrorReadingBrightnessMinValue",
                    this.ToolType);
            BrightnessMinValue = brightnessMinValue;


            if (!ByteStreamUtilities.BSRead(out Input_Adjustable, ref stream, ref offset))
                throw new SVSToolException("BinReadError_ErrorReadingAdjustable",
                        this.ToolType);
            byte numInputs;
            if (!ByteStreamUtilities.BSRead(out numInputs, ref stream, ref offset))
                throw new SVSToolException("BinReadError_ReadBrightnessNumIn",
                    this.ToolType);
            // Cleared before the loop, so a failure partway through the positions leaves a partial
            // list.
            inputsPositions.Clear();

            for (int i = 0; i < numInputs; i++)
            {
                byte tmpByte;
                if (!ByteStreamUtilities.BSRead(out tmpByte, ref stream, ref offset))
                    throw new SVSToolException("BinReadError_ErrorReadingBrightnessInputs",
                        this.ToolType);
                inputsPositions.Add(Convert.ToInt32(tmpByte));
            }

            int X = 0;
            if (!ByteStreamUtilities.BSRead(out X, ref stream, ref offset))
                throw new SVSToolException("BinReadError_ErrorReadingBrightnessShapeX",
                    this.ToolType);
            TopLeftX = X;

            int Y = 0;
            if (!ByteStreamUtilities.BSRead(out Y, ref stream, ref offset))
                throw new SVSToolException("BinReadError_ErrorReadingBrightnessShapeY",
                    this.ToolType);
            TopLeftY = Y;

            if (!ByteStreamUtilities.BSRead(out GetResult_Adjustable, ref stream, ref offset))
                throw new SVSToolException("BinReadError_ErrorReadingAdjustable",
                        this.ToolType);
            if (!ByteStreamUtilities.BSRead(out getResults, ref stream, ref offset))
                throw new SVSToolException("BinReadError_ErrorReadingBrightnessGetResults",
                    this.ToolType);

            if (!ByteStreamUtilities.BSRead(out IncludedParams_Adjustable, ref stream, ref offset))
                throw new SVSToolException("BinReadError_ErrorReadingAdjustable",
                        this.ToolType);

            byte includedParamsMask;
            if (!ByteStreamUtilities.BSRead(out includedParamsMask, ref stream, ref offset))
                throw new SVSToolException("BinReadError_ErrorReadingBrightnessIncludedParams",
                    this.ToolType);

            // The last byte is the included-parameters mask.
            SetParamsListFromBitMask(includedParamsMask);

            return true;
        }



        /// <summary>
        /// Returns five lines: the name, the last execution time, the pass count and percentage,
        /// the fail count and percentage, and the total count. The percentages stay 0 while
        /// PartCounter is 0, which avoids a division by zero.
        /// </summary>
        public string[] Statistics(System.Globalization.CultureInfo culture)
        {

            System.Resources.ResourceManager rm =
                new System.Resources.ResourceManager(
                    "InspmanagerDLL.Labels.DS.SVSInspection.culture",
                    GetType().Assembly
                );

            string[] stat = new string[5];

            double runTime = ExecutionTime;
            double passpercentage = 0;
            double failpercentage = 0;
            if (PartCounter != 0)
            {

                // For example, 47 passes and 3 fails out of 50 give 94% and 6%. One pass out of 8
                // gives 12.5, which Convert.ToInt32 rounds to 12 because ties go to the even
                // number.
                passpercentage = Convert.ToDouble(PartPassCounter)
                    / Convert.ToDouble(PartCounter) * 100;
                failpercentage = Convert.ToDouble(PartFailCounter)
                    / Convert.ToDouble(PartCounter) * 100;

            }

            stat[0] = ToolName;
            // String.Format without a format provider uses the current thread culture, not the
            // culture argument, so 3.456 is shown as '3.46' or '3,46' depending on that culture.
            stat[1] = String.Format("{0:0.00}", runTime) + " ms";
            stat[2] = PartPassCounter + " " +
                rm.GetString("inspParams_partUnits", culture) +
                " ( " + Convert.ToInt32(passpercentage) + "% )";
            stat[3] = PartFailCounter + " " +
                rm.GetString("inspParams_partUnits", culture) +
                " ( " + Convert.ToInt32(failpercentage) + "% )";
            stat[4] = PartCounter + " " +
                rm.GetString("inspParams_partUnits", culture);


            return stat;
        }

        /// <summary>
        /// Adapts the ROI and thresholds to a target version. Targets up to 2.0 get a non-circle
        /// ROI with alpha 0 and a max threshold of 255, and exactly '2.0' also resets the intensity
        /// range. Targets 2.1 and 2.2 get a circle-capable ROI, and 3.0 and later also keep the
        /// shape. It returns false when the ROI cannot be created or the target lies strictly
        /// between 2.2 and 3.0, and in both cases nothing is changed.
        /// </summary>
        public bool ConvertVersion(string newVersion)
        {
            // v2.0 -> Aumentar umbral si es necesario
            // v2.1 -> Pasar a herramienta Circle si procede
            // v3.0 -> Nada



            if (InspVersion.CompareVersions(newVersion, "2.0") <= 0)
            {
                ROI newToolRoi = SVSToolFactory.CreateToolRoi(
                    ToolType, false);
                if (newToolRoi == null) return false;

                newToolRoi.Alpha = 0;
                // Size and centre are read from the current ROI before ToolRoi is assigned,
                // because after the assignment ToolRoi holds the new object.
                newToolRoi.RifSize = ToolRoi.RifSize;
                newToolRoi.RifCenterLocation = ToolRoi.RifCenterLocation;
                ToolRoi = newToolRoi;

                // Set for every target up to 2.0, including 1.x targets.
                BrightnessMaxThreshold = 255;

                // An exact string match, so '1.2' keeps its min and max values while '2.0' is
                // reset to 0 and 255, the range the 2.0 binary format stores.
                if (newVersion.Equals("2.0"))
                {
                    BrightnessMinValue = 0;
                    BrightnessMaxValue = 255;
                }

                return true;
            }
            else if (InspVersion.CompareVersions(newVersion, "2.1") == 0 || InspVersion.CompareVersions(newVersion, "2.2") == 0)
            {
                // The 2.1 and 2.2 targets are matched by exact comparison, so versions between
                // them, such as '2.15', fall through to the later checks and return false.
                ROI newToolRoi = SVSToolFactory.CreateToolRoi(
                    ToolType, true);
                if (newToolRoi == null) return false;

                // The 2.1 and 2.2 targets keep alpha, size and centre but not the shape type.
                newToolRoi.Alpha = ToolRoi.Alpha;
                newToolRoi.RifSize = ToolRoi.RifSize;
                newToolRoi.RifCenterLocation = ToolRoi.RifCenterLocation;
                ToolRoi = newToolRoi;

                return true;
            }
            else if (InspVersion.CompareVersions(newVersion, "3.0") >= 0)
            {
                ROI newToolRoi = SVSToolFactory.CreateToolRoi(
                    ToolType, true);
                if (newToolRoi == null) return false;

                newToolRoi.Alpha = ToolRoi.Alpha;
                newToolRoi.RifSize = ToolRoi.RifSize;
                newToolRoi.RifCenterLocation = ToolRoi.RifCenterLocation;
                newToolRoi.Type = ToolRoi.Type;

                ToolRoi = newToolRoi;


                return true;
            }


            return false;
        }

        #endregion

        /// <summary>
        /// The interface property hands back the inherited ParamsList dictionary itself. Changes
        /// made through either path affect the same entries.
        /// </summary>
        Dictionary<string, bool> SVSInspectionElement.ParamsList
        {
            get
            {
                return base.ParamsList;
            }
        }
        /// <summary>
        /// Builds the included-parameters byte from ParamsList. Each entry sets or clears the bit
        /// that BitParamsTable gives for its key.
        /// </summary>
        protected byte GetBitMaskFromParamsList()
        {
            // Starts from 0xFF, so bits 64 and 128, which no key names, are always 1 in the
            // result.
            byte mask = 0xFF;
            foreach (KeyValuePair<string, bool> pair in ParamsList)
            {
                if (pair.Value)
                {
                    // The indexer throws KeyNotFoundException for any ParamsList key that is
                    // missing from BitParamsTable.
                    ByteStreamUtilities.MaskSet(ref mask, BitParamsTable[pair.Key]);
                }
                else
                {
                    ByteStreamUtilities.MaskUnSet(ref mask, BitParamsTable[pair.Key]);
                }
            }
            return mask;
        }

        /// <summary>
        /// Sets every key of BitParamsTable in ParamsList from the given mask. It reads 3.0 data
        /// from both XML and the binary stream.
        /// </summary>
        protected void SetParamsListFromBitMask(byte mask)
        {
            foreach (string paramsName in BitParamsTable.Keys)
            {
                // The dictionary indexer adds a missing key or replaces an existing value.
                // ParamsList entries that have no bit in the table keep their value.
                ParamsList[paramsName] = ByteStreamUtilities.MaskTest(mask, BitParamsTable[paramsName]);
            }

        }
        /// <summary>
        /// Maps each result-parameter name to its single bit. It is filled in the constructor, and
        /// both mask methods depend on its keys.
        /// </summary>
        protected Dictionary<string, byte> BitParamsTable;


    }
}
