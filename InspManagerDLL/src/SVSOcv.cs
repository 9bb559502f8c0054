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
    /// Adds the SVSInspectionElement serialization contract to Ocv. In the stream methods, a
    /// version that matches none of the handled ranges makes the call return false instead of
    /// throwing, while a malformed stream throws SVSToolException from the helper that failed.
    /// Because readers assign each field as soon as it is decoded, a failure part way through
    /// leaves the object holding a mix of old and new values.
    /// </summary>
    public class SVSOcv : Ocv, SVSInspectionElement
    {
        #region Constants

        // nomi dei nodi XML
        private const string NameNodeName = "name";
        /// <summary>
        /// These element names are shared by the XML writers and by SetParamsFromXmlNode. The
        /// writers build type, then name, then params under the tool element, and the reader relies
        /// on that order, as explained at the name lookup.
        /// </summary>
        private const string TypeNodeName = "type";
        private const string ParamsNodeName = "params";
        /// <summary>
        /// The roi element children x, y, width, height, alpha and shape are looked up by these
        /// names in SetParamsFromXmlNode, while the writers create them through
        /// ByteStreamUtilities.CreateRoiParamNode, so both sides must keep using the same strings.
        /// </summary>
        private const string RoiNodeName = "roi";
        private const string XRoiNodeName = "x";
        private const string YRoiNodeName = "y";
        private const string WRoiNodeName = "width";
        private const string HRoiNodeName = "height";
        private const string AlphaRoiNodeName = "alpha";
        private const string ShapeRoiNodeName = "shape";
        // Version 3

        private const string NameAdjustableNodeName = "name_adjustable";

        /// <summary>
        /// Every input parameter is written as one param element holding name, value and an
        /// optional adjustable child. InputParamNameNodeName has the same text as NameNodeName, so
        /// a descendant search for the tool name also matches the name children inside each param
        /// and only finds the tool name first because that element precedes params.
        /// </summary>
        private const string InputParamNodeName = "param";
        private const string InputParamNameNodeName = "name";
        private const string InputParamValueNodeName = "value";
        private const string InputParamAdjustableNodeName = "adjustable";

        /// <summary>
        /// These strings are the contents of each param's name child. The LoadXmlInputParams
        /// methods compare against them with ordinal string Equals, so a change in spelling or case
        /// makes previously saved files log the parameter as unknown and leaves the field at its
        /// old value.
        /// </summary>
        private const string PeakMinDistNodeNameInnerText = "peak_min_dist";
        private const string CoeffPercentileNodeNameInnerText = "coeff_percentile";
        private const string MinSizeClusterNodeNameInnerText = "min_size_cluster";
        private const string CicliDilationNodeNameInnerText = "cicli_dilation";
        private const string NumIstoNodeNameInnerText = "num_isto";
        private const string TipoSogliaNodeNameInnerText = "tipo_soglia";
        private const string SogliaPerScartoCarattereInnerText = "soglia_per_scarto_carattere";
        private const string SogliaPerScartoGlobaleInnerText = "soglia_per_scarto_globale";
        private const string SogliaManualeNodeNameInnerText = "soglia_manuale";
        private const string ReversedNodeNameInnerText = "reversed_logic";
        /// <summary>
        /// input_name may occur several times inside one params element, once for each connected
        /// input. Each occurrence carries an index into allowedInputs and is appended to
        /// inputsPositions when loaded.
        /// </summary>
        private const string ConnectedInputNodeNameInnerText = "input_name";
        private const string ShapeXNodeNameInnertext = "shape_X";
        private const string ShapeYNodeNameInnerText = "shape_Y";
        // Version 3
        private const string GetResultsNodeNameInnerText = "get_results";
        /// <summary>
        /// included_params holds the byte from GetBitMaskFromParamsList written as decimal text,
        /// for example 253, and is turned back into ParamsList flags through
        /// SetParamsListFromBitMask.
        /// </summary>
        private const string IncludedParamsNodeNameInnerText = "included_params";

        private const int TOOLENOFFSET = 0;
        private const int TOOLNAMEDIM = 256;
        #endregion

        /// <summary>
        /// GetToolDim overwrites TOOLDIM on every call, so the initial value only lasts until the
        /// first call.
        /// </summary>
        private int TOOLDIM = 322;
        /// <summary>
        /// GetParamsAsStream and SetParamsFromStream both set TOOLENDIM before using it: 4 for the
        /// exact version strings 1.0 and 1.2, and 0 for any other string.
        /// </summary>
        private int TOOLENDIM = 4;
        /// <summary>
        /// GetToolInputParamsNumber resets this to 18 on every call and lowers it to 17 only for
        /// the exact string 2.0.
        /// </summary>
        private int TOOLINPUTPARAMSNUMBER = 18;
        /// <summary>
        /// Sets the tool type used for every type byte check in the stream readers, and fills the
        /// name-to-bit table that GetBitMaskFromParamsList and SetParamsListFromBitMask depend on.
        /// </summary>
        public SVSOcv()
        {
            toolType = ToolType.OCV;
            // Each key is a ParamsList key, and each value is a distinct single bit from 1 to 64,
            // so the seven flags fit in the low seven bits of one byte. No key here uses the value
            // 128.
            BitParamsTable = new Dictionary<string, byte>();
            BitParamsTable.Add("toolName", 1);
            BitParamsTable.Add("logicResult", 2);
            BitParamsTable.Add("ROI_X", 4);
            BitParamsTable.Add("ROI_Y", 8);
            BitParamsTable.Add("ROI_alpha", 16);
            BitParamsTable.Add("maxError", 32);
            BitParamsTable.Add("manualTh", 64);
        }

        /// <summary>
        /// BitParamsTable is filled in the constructor and only read afterwards.
        /// GetBitMaskFromParamsList indexes it with every key in ParamsList, so a ParamsList key
        /// that is missing from this table raises KeyNotFoundException there.
        /// </summary>
        protected Dictionary<string, byte> BitParamsTable;

        /// <summary>
        /// Returns a byte count for the tool record in the given format version and stores it in
        /// TOOLDIM. The value is built from fixed summands plus the encoded length of ToolName and,
        /// from 2.2 on, the number of inputs. GetParamsAsStream writes this value as the first size
        /// field and later overwrites it with the measured length.
        /// </summary>
        public int GetToolDim(string version)
        {
            // For 1.2 and earlier the name is counted with ASCII encoding. A 4-byte name gives 10
            // + 4 + 1 + 29 + 5 + 9 + 20 = 78.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
            {
                TOOLDIM = 10 + /*ASCII*/ System.Text.Encoding.ASCII.GetBytes(this.ToolName).Length + 1 + //Ver1
                                                   5 + 5 + 5 + 5 + 9 + //Ver1
                                                   5 + //Ver2
                                                   9 + //Ver2
                                                   3 + 3 + 2 + 3 + 3 + 3 + 3; //Ver1
            }
            else if (InspVersion.CompareVersions(version, "2.0") == 0)
            {
                TOOLDIM = 10 + /*ASCII*/ System.Text.Encoding.ASCII.GetBytes(this.ToolName).Length + 1 + //Ver1
                                                   1 + //Ver2
                                                   5 + 5 + 5 + 5 + 9 + //Ver1
                                                   6 + 10 + //Ver2
                                                   4 + 4 + 3 + 4 + 4 + 4 + 4; //Ver1
            }
            else if (InspVersion.CompareVersions(version, "2.1") == 0)
            {
                // From 2.1 on the name is counted in UTF-8, where a character such as è takes two
                // bytes. ASCII encoding turns each such character into one replacement byte, so
                // the same name can give different totals in the two branches.
                TOOLDIM = 10 + /*UTF8*/ System.Text.Encoding.UTF8.GetBytes(this.ToolName).Length + 1 + //Ver1
                                                   1 + //Ver2
                                                   5 + 5 + 5 + 5 + 9 + //Ver1
                                                   5 + //Ver2
                                                   3 + //Ver3
                                                   6 + 10 + //Ver2
                                                   4 + 4 + 3 + 4 + 4 + 4 + 4 + //Ver1
                                                   4 + 4; //Ver3
            }
            else if (InspVersion.CompareVersions(version, "2.2") == 0)
            {
                // Adds 1 + inputs.Count to the 2.1 total. A 4-byte name with 2 inputs gives 15 + 1
                // + 29 + 5 + 3 + 16 + 27 + 8 + 3 = 107.
                TOOLDIM = 10 + /*UTF8*/ System.Text.Encoding.UTF8.GetBytes(this.ToolName).Length + 1 + //Ver1
                                                   1 + //Ver2
                                                   5 + 5 + 5 + 5 + 9 + //Ver1
                                                   5 + //Ver2
                                                   3 + //Ver3
                                                   6 + 10 + //Ver2
                                                   4 + 4 + 3 + 4 + 4 + 4 + 4 + //Ver1
                                                   4 + 4 + //Ver3
                                                   1 + inputs.Count;
            }
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                // Every version that compares at or above 3.0 uses this sum, where each input
                // counts 2. A 4-byte name with 2 inputs gives 17 + 2 + 29 + 9 + 18 + 44 + 4 + 4 +
                // 4 + 4 = 135.
                TOOLDIM = 10 + /*UTF8*/ System.Text.Encoding.UTF8.GetBytes(this.ToolName).Length + 1 + 2 + //Ver3
                                       2 + //Ver3
                                                   5 + 5 + 5 + 5 + 9 + //Ver1
                                                   5 + 4 + //Ver3
                                                   7 + 11 + //Ver3
                                                   5 + 5 + 4 + 5 + 5 + 5 + 5 + 5 + 5 +
                                                   4 +
                                                   2 * inputs.Count + 4 + 4;
            }
            else
            {
                // A version that matches no branch, such as one comparing between 1.2 and 2.0,
                // gets 0 here, and GetParamsAsStream returns false for the same version.
                TOOLDIM = 0;
            }
            return TOOLDIM;
        }

        /// <summary>
        /// Compares the exact string against 2.0 rather than using CompareVersions, so 17 is
        /// returned only for the literal 2.0 and every other string, 2.1 and 3.0 included, gets 18.
        /// SetParamsFromStream compares the count byte it reads with this value.
        /// </summary>
        private int GetToolInputParamsNumber(string version)
        {
            TOOLINPUTPARAMSNUMBER = 18;
            if (version.Equals("2.0"))
                TOOLINPUTPARAMSNUMBER = 17;
            
            return TOOLINPUTPARAMSNUMBER;
        }
        /// <summary>
        /// Scrive nellos stream i parametri elaborati impostati dall'utente.
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public bool GetParamsAsStream(ref byte[] stream, ref int offset, string version)
        {
            // Index writes such as stream[offset++] throw IndexOutOfRangeException when the buffer
            // is too short, so the caller must size the array for the whole record before calling.
            if (stream == null)
                throw new SVSToolException("", ToolType);

            // The offset of the size field is kept so it can be overwritten once the real length
            // is known. The GetToolDim value written first only stays in the stream if this method
            // returns false or throws before that point.
            int tool_params_size_offset = offset;

            // dimensione dei parametri del singolo tool (32 bit signed little endian)
            if (!ByteStreamUtilities.WriteUInt32LI((uint)GetToolDim(version), ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // tipo dello strumento corrente (8 bit unsigned)
            stream[offset++] = Convert.ToByte((int)ToolType);

            // nome del logical tool (256 byte)
            if (!ByteStreamUtilities.WriteString(ToolName, ref stream, ref offset, version))
                throw new SVSToolException("", ToolType);

            // numero di parametri di input del tool (8 bit unsigned)
            byte paramsNumber = Convert.ToByte(GetToolInputParamsNumber(version));
            // The count byte is 17 or 18 from GetToolInputParamsNumber and goes directly after the
            // name, ahead of the version-specific block.
            stream[offset++] = paramsNumber;

            bool result = false;
            // Each branch picks exactly one writer. A version between the ranges, for example one
            // that compares above 2.2 and below 3.0, leaves result false, and the method returns
            // false after the header has already been written.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
            {
                result = WriteToolInputParams_10(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "2.0") == 0)
            {
                result = WriteToolInputParams_20(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "2.1") == 0)
            {
                result = WriteToolInputParams_21(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "2.2") == 0)
            {
                result = WriteToolInputParams_22(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                result = WriteToolInputParams_30(ref stream, ref offset);
            }
            // When the method returns here, offset has already moved past the header and the size
            // field still holds the GetToolDim value, so the caller has to discard whatever was
            // written into the buffer.
            if (!result)
            {
                return false;
            }


            // In the old .inspection file I have wrote 2 more 0 as a suffix. Now I want to remove them
            if (version.Equals("1.0") || version.Equals("1.2"))
            {
                // Only the literal strings 1.0 and 1.2 get the 4-byte adjustment. Another string
                // that CompareVersions ranks at or below 1.2 still uses the 1.0 writer but
                // subtracts 0.
                TOOLENDIM = 4;
            }
            else
            {
                TOOLENDIM = 0;
            }
            
            // The measured size counts from the start of the size field itself. If the record
            // starts at 100 and the offset ends at 180, the stored size is 80, or 76 for 1.0 and
            // 1.2. SetParamsFromStream repeats the same arithmetic when it checks the size.
            int valueSize = offset - tool_params_size_offset - TOOLENDIM;
            // Writing through a copy lets the size be patched at the record start while offset
            // stays at the end of the record for the next tool.
            int tempOffset = tool_params_size_offset;
            if (!ByteStreamUtilities.WriteInt32LI(valueSize, ref stream, ref tempOffset))
                throw new SVSToolException("", ToolType);

            return true;
        }

        /// <summary>
        /// Oldest binary layout: each value is written as a one-byte type tag from ParamsTable
        /// followed by the little-endian value. The ROI is stored by its top-left RifLocation, and
        /// no adjustable flags are written.
        /// </summary>
        private bool WriteToolInputParams_10(ref byte[] stream, ref int offset)
        {

            // ReadToolInputParams_10 skips each of these tag bytes with offset++ without checking
            // them, so the tag order here only has to stay in step with the value sizes the reader
            // expects.
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.X, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.Y, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            //vecchio parametro roi alpha
            double oldRoiAlpha = 0.0;
            // The alpha slot is always written as 0.0 in this layout, whatever _toolRoi.Alpha
            // holds, and the 1.0 reader discards it.
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(oldRoiAlpha, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            //Parametri di input Percentile
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(PEAK_MIN_DIST, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(COEFF_PERCENTILE, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("SHORT");
            if (!ByteStreamUtilities.WriteInt16LI(MIN_SIZE_CLUSTER, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("SHORT");
            if (!ByteStreamUtilities.WriteInt16LI(CICLI_DILATION, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Convert.ToByte throws OverflowException when TIPO_SOGLIA is outside 0 to 255, and
            // that exception propagates out of GetParamsAsStream.
            stream[offset++] = ParamsTable.GetByte("UCHAR");
            stream[offset++] = Convert.ToByte(TIPO_SOGLIA);

            stream[offset++] = ParamsTable.GetByte("SHORT");
            if (!ByteStreamUtilities.WriteInt16LI(SOGLIA_MANUALE, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Ocv specifici
            stream[offset++] = ParamsTable.GetByte("SHORT");
            if (!ByteStreamUtilities.WriteInt16LI(NUM_ISTO, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("SHORT");
            if (!ByteStreamUtilities.WriteInt16LI(SOGLIA_PER_SCARTO_CARATTERE, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("SHORT");
            if (!ByteStreamUtilities.WriteInt16LI(SOGLIA_PER_SCARTO_GLOBALE, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Every failure inside this method throws, so true is the only value it returns.
            return true;
        }

        /// <summary>
        /// Same value order as the 1.0 layout, but most values are now preceded by one adjustable
        /// flag byte (1 or 0 from Convert.ToByte(bool)) ahead of the type tag. The real ROI alpha
        /// replaces the fixed 0.0.
        /// </summary>
        private bool WriteToolInputParams_20(ref byte[] stream, ref int offset)
        {

            // The ROI has a single adjustable byte ahead of its five tagged fields. The reader
            // consumes it before skipping the first tag.
            stream[offset++] = Convert.ToByte(Roi_Adjustable);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.X, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.Y, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // parametro roi alpha
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            // Unlike the 1.0 layout, the ROI's own alpha is stored here, and
            // ReadToolInputParams_20 copies it back into the new ROI.
            if (!ByteStreamUtilities.WriteDoubleLI(_toolRoi.Alpha, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Each pair of flag byte and type tag must match the two single-byte steps in
            // ReadToolInputParams_20: a Convert.ToBoolean read followed by an offset++.
            stream[offset++] = Convert.ToByte(PeakMinDist_Adjustable);
            //Parametri di input Percentile
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(PEAK_MIN_DIST, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = Convert.ToByte(CoeffPercentile_Adjustable);
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(COEFF_PERCENTILE, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = Convert.ToByte(MinSizeCluster_Adjustable);
            stream[offset++] = ParamsTable.GetByte("SHORT");
            if (!ByteStreamUtilities.WriteInt16LI(MIN_SIZE_CLUSTER, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = Convert.ToByte(CicliDilationX_Adjustable);
            stream[offset++] = ParamsTable.GetByte("SHORT");
            if (!ByteStreamUtilities.WriteInt16LI(CICLI_DILATION, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = Convert.ToByte(TipoSogliaOcv_Adjustable);
            stream[offset++] = ParamsTable.GetByte("UCHAR");
            stream[offset++] = Convert.ToByte(TIPO_SOGLIA);

            stream[offset++] = Convert.ToByte(SogliaManuale_Adjustable);
            stream[offset++] = ParamsTable.GetByte("SHORT");
            if (!ByteStreamUtilities.WriteInt16LI(SOGLIA_MANUALE, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Ocv specifici
            stream[offset++] = Convert.ToByte(NumIsto_Adjustable);
            stream[offset++] = ParamsTable.GetByte("SHORT");
            if (!ByteStreamUtilities.WriteInt16LI(NUM_ISTO, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = Convert.ToByte(SogliaPerScartoCarattere_Adjustable);
            stream[offset++] = ParamsTable.GetByte("SHORT");
            if (!ByteStreamUtilities.WriteInt16LI(SOGLIA_PER_SCARTO_CARATTERE, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = Convert.ToByte(SogliaPerScartoGlobale_Adjustable);
            stream[offset++] = ParamsTable.GetByte("SHORT");
            if (!ByteStreamUtilities.WriteInt16LI(SOGLIA_PER_SCARTO_GLOBALE, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            return true;
        }

        /// <summary>
        /// Compared with 2.0, this layout stores the ROI by its center (RifCenterLocation), adds
        /// the ROI type and the NotGate triple, and ends with two untagged ints for TopLeftX and
        /// TopLeftY.
        /// </summary>
        private bool WriteToolInputParams_21(ref byte[] stream, ref int offset)
        {

            // ROI params
            stream[offset++] = Convert.ToByte(Roi_Adjustable);

            stream[offset++] = ParamsTable.GetByte("INT");
            // The center point is stored here instead of RifLocation, and ReadToolInputParams_21
            // sets RifCenterLocation on an alpha-capable ROI to match.
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.X, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.Y, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(_toolRoi.Alpha, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // The ROI type is written with an INT tag. The 2.1 and later readers read it only to
            // keep the offset in step and do not assign it to the new ROI.
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // NotGate is written as flag byte, UCHAR tag and value byte, in that order, which the
            // reader undoes with three single-byte steps.
            stream[offset++] = Convert.ToByte(NotGate_Adjustable);
            stream[offset++] = ParamsTable.GetByte("UCHAR");
            stream[offset++] = Convert.ToByte(NotGate);

            stream[offset++] = Convert.ToByte(PeakMinDist_Adjustable);
            //Parametri di input Percentile
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(PEAK_MIN_DIST, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = Convert.ToByte(CoeffPercentile_Adjustable);
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(COEFF_PERCENTILE, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = Convert.ToByte(MinSizeCluster_Adjustable);
            stream[offset++] = ParamsTable.GetByte("SHORT");
            if (!ByteStreamUtilities.WriteInt16LI(MIN_SIZE_CLUSTER, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = Convert.ToByte(CicliDilationX_Adjustable);
            stream[offset++] = ParamsTable.GetByte("SHORT");
            if (!ByteStreamUtilities.WriteInt16LI(CICLI_DILATION, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = Convert.ToByte(TipoSogliaOcv_Adjustable);
            stream[offset++] = ParamsTable.GetByte("UCHAR");
            stream[offset++] = Convert.ToByte(TIPO_SOGLIA);

            stream[offset++] = Convert.ToByte(SogliaManuale_Adjustable);
            stream[offset++] = ParamsTable.GetByte("SHORT");
            if (!ByteStreamUtilities.WriteInt16LI(SOGLIA_MANUALE, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Ocv specifici
            stream[offset++] = Convert.ToByte(NumIsto_Adjustable);
            stream[offset++] = ParamsTable.GetByte("SHORT");
            if (!ByteStreamUtilities.WriteInt16LI(NUM_ISTO, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = Convert.ToByte(SogliaPerScartoCarattere_Adjustable);
            stream[offset++] = ParamsTable.GetByte("SHORT");
            if (!ByteStreamUtilities.WriteInt16LI(SOGLIA_PER_SCARTO_CARATTERE, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = Convert.ToByte(SogliaPerScartoGlobale_Adjustable);
            stream[offset++] = ParamsTable.GetByte("SHORT");
            if (!ByteStreamUtilities.WriteInt16LI(SOGLIA_PER_SCARTO_GLOBALE, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // These two ints carry no type tag or flag byte, and the reader reads them directly
            // without an offset++. The int cast drops any fractional part, so 12.7 is written as
            // 12.
            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            return true;
        }

        /// <summary>
        /// Identical to the 2.1 layout except for an input block placed after the thresholds and
        /// before TopLeftX and TopLeftY: a count byte and then one position byte for each connected
        /// input.
        /// </summary>
        private bool WriteToolInputParams_22(ref byte[] stream, ref int offset)
        {

            // ROI params
            stream[offset++] = Convert.ToByte(Roi_Adjustable);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.X, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.Y, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(_toolRoi.Alpha, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = Convert.ToByte(NotGate_Adjustable);
            stream[offset++] = ParamsTable.GetByte("UCHAR");
            stream[offset++] = Convert.ToByte(NotGate);

            stream[offset++] = Convert.ToByte(PeakMinDist_Adjustable);
            //Parametri di input Percentile
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(PEAK_MIN_DIST, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = Convert.ToByte(CoeffPercentile_Adjustable);
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(COEFF_PERCENTILE, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = Convert.ToByte(MinSizeCluster_Adjustable);
            stream[offset++] = ParamsTable.GetByte("SHORT");
            if (!ByteStreamUtilities.WriteInt16LI(MIN_SIZE_CLUSTER, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = Convert.ToByte(CicliDilationX_Adjustable);
            stream[offset++] = ParamsTable.GetByte("SHORT");
            if (!ByteStreamUtilities.WriteInt16LI(CICLI_DILATION, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = Convert.ToByte(TipoSogliaOcv_Adjustable);
            stream[offset++] = ParamsTable.GetByte("UCHAR");
            stream[offset++] = Convert.ToByte(TIPO_SOGLIA);

            stream[offset++] = Convert.ToByte(SogliaManuale_Adjustable);
            stream[offset++] = ParamsTable.GetByte("SHORT");
            if (!ByteStreamUtilities.WriteInt16LI(SOGLIA_MANUALE, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Ocv specifici
            stream[offset++] = Convert.ToByte(NumIsto_Adjustable);
            stream[offset++] = ParamsTable.GetByte("SHORT");
            if (!ByteStreamUtilities.WriteInt16LI(NUM_ISTO, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = Convert.ToByte(SogliaPerScartoCarattere_Adjustable);
            stream[offset++] = ParamsTable.GetByte("SHORT");
            if (!ByteStreamUtilities.WriteInt16LI(SOGLIA_PER_SCARTO_CARATTERE, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            stream[offset++] = Convert.ToByte(SogliaPerScartoGlobale_Adjustable);
            stream[offset++] = ParamsTable.GetByte("SHORT");
            if (!ByteStreamUtilities.WriteInt16LI(SOGLIA_PER_SCARTO_GLOBALE, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // The count covers only the inputs found in allowedInputs, the ones the loop below
            // writes a byte for. Convert.ToByte throws above 255 inputs or positions.
            stream[offset++] = Convert.ToByte(CountAllowedInputs());
            // Positions are indexes into allowedInputs, taken in the order of inputs, and IndexOf
            // returns the first match. With allowedInputs [A, B, C] and inputs [C, X, A], X is
            // skipped and the bytes 2 and 0 follow the count.
            foreach (LogicalTool currentInput in inputs)
            {
                if (allowedInputs.Contains(currentInput))
                {
                    int position = allowedInputs.IndexOf(currentInput);
                    stream[offset++] = Convert.ToByte(position);
                }
            }

            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            return true;
        }
        
        /// <summary>
        /// Layout for 3.0 and later, built only from BSWrite calls with no type tags. The overload
        /// is chosen by each argument's static type, so changing a field's declared type, for
        /// example from int to short, changes which overload writes it and breaks
        /// ReadToolInputParams_30, which must read the same sequence of types.
        /// </summary>
        private bool WriteToolInputParams_30(ref byte[] stream, ref int offset)
        {
            // Name_Adjustable is the first value in this block, before Roi_Adjustable and the ROI
            // fields, and the reader expects it there.
            if (stream == null)
                throw new SVSToolException("", ToolType);

            // Old valid parameters which I don't want to change
            if (!ByteStreamUtilities.BSWrite(Name_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(Roi_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            // As in 2.1 and 2.2, the ROI is stored by its center point, then width, height, alpha
            // and type.
            if (!ByteStreamUtilities.BSWrite(_toolRoi.RifCenterLocation.X, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(_toolRoi.RifCenterLocation.Y, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(_toolRoi.RifSize.Width, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(_toolRoi.RifSize.Height, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(_toolRoi.Alpha, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(_toolRoi.Type, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(NotGate_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            // NotGate goes through Convert.ToByte so that it is written as a byte, the same type
            // the reader passes to BSRead before converting back to bool.
            if (!ByteStreamUtilities.BSWrite(Convert.ToByte(NotGate), ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(PeakMinDist_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(PEAK_MIN_DIST, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(CoeffPercentile_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(COEFF_PERCENTILE, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(MinSizeCluster_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(MIN_SIZE_CLUSTER, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(CicliDilationX_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(CICLI_DILATION, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(TipoSogliaOcv_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            // Convert.ToByte throws OverflowException for a TIPO_SOGLIA outside 0 to 255, in which
            // case nothing after this point is written.
            if (!ByteStreamUtilities.BSWrite(Convert.ToByte(TIPO_SOGLIA), ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(SogliaManuale_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(SOGLIA_MANUALE, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(NumIsto_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(NUM_ISTO, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(SogliaPerScartoCarattere_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(SOGLIA_PER_SCARTO_CARATTERE, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(SogliaPerScartoGlobale_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(SOGLIA_PER_SCARTO_GLOBALE, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            // The input block is Input_Adjustable, then a count byte, then one byte per allowed
            // input, the same order that ReadToolInputParams_30 uses to fill inputsPositions.
            if (!ByteStreamUtilities.BSWrite(Input_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            // The (byte) casts here and on each position keep only the low eight bits in the
            // default unchecked context, so a count of 256 is written as 0. In the 2.2 writer,
            // Convert.ToByte throws for the same value.
            if (!ByteStreamUtilities.BSWrite((byte)CountAllowedInputs(), ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            foreach (LogicalTool currentInput in inputs)
            {
                if (allowedInputs.Contains(currentInput))
                {
                    int position = allowedInputs.IndexOf(currentInput);
                    if (!ByteStreamUtilities.BSWrite((byte)position, ref stream, ref offset))
                        throw new SVSToolException("", ToolType);
                }
            }
            // TopLeftX and TopLeftY are written as int, so any fractional part is lost on the way
            // to the stream.
            if (!ByteStreamUtilities.BSWrite((int)TopLeftX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite((int)TopLeftY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            // The block ends with the result flags and the one-byte parameter mask.
            // ReadToolInputParams_30 reads these four values last.
            if (!ByteStreamUtilities.BSWrite(GetResult_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(GetResults, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSWrite(IncludedParams_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            // The mask comes from GetBitMaskFromParamsList, which starts from 0xFF, so bits for
            // names absent from ParamsList travel as set.
            if (!ByteStreamUtilities.BSWrite(GetBitMaskFromParamsList(), ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            return true;
        }
        /// <summary>
        /// Legge dallo stream i parametri e li imposta nell'oggetto corrente.
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public bool SetParamsFromStream(ref byte[] stream, ref int offset, string version)
        {
            // dimensione dei parametri del singolo tool (32 bit signed little endian)
            if (stream == null)
                throw new SVSToolException("", ToolType);
            // The start offset is kept so the consumed length can be compared with the stored size
            // at the end.
            int tool_params_size_offset = offset;
            int totalparamsize = 0;
            // The stored size is checked only after all parameters are read. The type byte that
            // follows must equal this tool's ToolType, or an SVSToolException is thrown.
            if (!ByteStreamUtilities.ReadInt32LI(out totalparamsize, ref stream, ref offset))
                throw new SVSToolException("", ToolType);


            // tipo dello strumento corrente (8 bit unsigned)
            if (Convert.ToInt32(stream[offset++]) != (int)ToolType)
                throw new SVSToolException("", ToolType);

            // nome del logical tool (256 byte)
            string toolName = "";
            // ToolName is replaced as soon as the name is decoded, so an exception further on
            // leaves the new name in place next to the old parameter values.
            if (!ByteStreamUtilities.ReadString(out toolName, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            ToolName = toolName;

            // numero di parametri di input del tool (8 bit unsigned)
            if (Convert.ToInt32(stream[offset++]) != GetToolInputParamsNumber(version))
            {
                // A count that differs from GetToolInputParamsNumber is only logged and reading
                // continues. Only the final size comparison rejects a record whose length is
                // wrong.
                LogUtilities.PrintLogMessage("Error reading tool params number: " + this.ToolType);
            }

            bool result = false;
            // The reader branches mirror the writer branches in GetParamsAsStream. A version
            // between the ranges leaves result false, and the method returns false after the
            // header has been consumed.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
            {
                result = ReadToolInputParams_10(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "2.0") == 0)
            {
                result = ReadToolInputParams_20(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "2.1") == 0)
            {
                result = ReadToolInputParams_21(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "2.2") == 0)
            {
                result = ReadToolInputParams_22(ref stream, ref offset);
            }
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                result = ReadToolInputParams_30(ref stream, ref offset);
            }
            // On false, offset already points past the header, so the caller cannot resume from
            // the start of the record without its own copy of the offset.
            if (!result)
                return false;

            // In the old .inspection file I have wrote 2 more 0 as a suffix. Now I want to remove them
            if (version.Equals("1.0") || version.Equals("1.2"))
            {
                // The same exact-string rule as the writer: only 1.0 and 1.2 subtract 4 when the
                // consumed length is compared.
                TOOLENDIM = 4;
            }
            else
            {
                TOOLENDIM = 0;
            }
            // With the record starting at 100 and reading ending at 180 in version 2.2, the stored
            // size must be 80. For 1.2 it must be 76, otherwise the method throws after every
            // field has already been assigned.
            if (offset - tool_params_size_offset - TOOLENDIM != totalparamsize)
                throw new SVSToolException("", ToolType);
            
            return true;
        }

        /// <summary>
        /// Reads the 1.0 layout. Every offset++ skips the type tag that WriteToolInputParams_10
        /// placed before a value, and the tags are not checked against the expected type.
        /// </summary>
        private bool ReadToolInputParams_10(ref byte[] stream, ref int offset)
        {
            //vettori
            offset++;
            int toolX = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out toolX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            offset++;
            int toolY = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out toolY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            //
            offset++;
            int toolDX = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out toolDX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            offset++;
            int toolDY = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out toolDY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            //vecchio roiAlpha
            offset++;
            // The alpha slot is read only to advance the offset, and the new ROI keeps the alpha
            // it receives from the factory.
            double oldRoiAlpha = 0.0;
            if (!ByteStreamUtilities.ReadDoubleLI(out oldRoiAlpha, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // The false argument requests the ROI variant that is used without alpha from the 2.1
            // format on. The stored point is applied as the top-left RifLocation, not as the
            // center.
            ROI newRoi = SVSToolFactory.CreateToolRoi(this.toolType, false) as ROI;
            if (newRoi == null)
                throw new SVSToolException("", ToolType);

            newRoi.RifSize = new System.Drawing.Size(toolDX, toolDY);
            newRoi.RifLocation = new System.Drawing.Point(toolX, toolY);
            // Assigning ToolRoi replaces the whole ROI object, so a reference to the old ROI held
            // elsewhere no longer reflects this tool.
            ToolRoi = newRoi;
            //PERCENTILE
            offset++;
            int peakMinDist = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out peakMinDist, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            PEAK_MIN_DIST = peakMinDist;

            offset++;
            double coeffPercentile = 0.0;
            if (!ByteStreamUtilities.ReadDoubleLI(out coeffPercentile, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            COEFF_PERCENTILE = coeffPercentile;

            offset++;
            short minSizeCluster = 0;
            if (!ByteStreamUtilities.ReadInt16LI(out minSizeCluster, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            MIN_SIZE_CLUSTER = minSizeCluster;

            offset++;
            short cicliDilation = 0;
            if (!ByteStreamUtilities.ReadInt16LI(out cicliDilation, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            CICLI_DILATION = cicliDilation;

            offset++;
            // The UCHAR tag is skipped, and this read then takes the value byte. The value is kept
            // only in the local and used just below.
            int tipoSoglia = Convert.ToInt32(stream[offset++]);

            short sogliaManuale = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt16LI(out sogliaManuale, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // The threshold type only decides whether the manual threshold survives: a stored type
            // of 1 forces SOGLIA_MANUALE to 0, and any other value keeps the stream value, for
            // example 30.
            if (tipoSoglia == 1)
                SOGLIA_MANUALE = 0;
            else
                SOGLIA_MANUALE = sogliaManuale;
            // Ocv specifici
            short numIsto = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt16LI(out numIsto, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            NUM_ISTO = numIsto;

            short sogliaCarattere = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt16LI(out sogliaCarattere, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            SOGLIA_PER_SCARTO_CARATTERE = sogliaCarattere;

            short sogliaGlobale = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt16LI(out sogliaGlobale, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            SOGLIA_PER_SCARTO_GLOBALE = sogliaGlobale;

            return true;
        }

        /// <summary>
        /// Reads the 2.0 layout. Each adjustable flag byte is read with Convert.ToBoolean, where
        /// any nonzero byte becomes true, and is followed by offset++ to skip the type tag.
        /// </summary>
        private bool ReadToolInputParams_20(ref byte[] stream, ref int offset)
        {

            Roi_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            int toolX = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out toolX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            offset++;
            int toolY = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out toolY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            //
            offset++;
            int toolDX = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out toolDX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            offset++;
            int toolDY = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out toolDY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            //roiAlpha
            offset++;
            double roiAlpha = 0.0;
            if (!ByteStreamUtilities.ReadDoubleLI(out roiAlpha, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // As in 1.0, a ROI without alpha is placed by RifLocation, but the stored alpha is now
            // copied into it.
            ROI newRoi = SVSToolFactory.CreateToolRoi(this.toolType, false) as ROI;
            if (newRoi == null)
                throw new SVSToolException("", ToolType);

            newRoi.RifSize = new System.Drawing.Size(toolDX, toolDY);
            newRoi.RifLocation = new System.Drawing.Point(toolX, toolY);
            newRoi.Alpha = roiAlpha;
            ToolRoi = newRoi;

            // PeakMinDist_Adjustable comes before its own tag byte. The layout always orders flag,
            // tag, value, which is why the offset++ follows the flag read.
            PeakMinDist_Adjustable = Convert.ToBoolean(stream[offset++]);
            //PERCENTILE
            offset++;
            int peakMinDist = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out peakMinDist, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            PEAK_MIN_DIST = peakMinDist;

            CoeffPercentile_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            double coeffPercentile = 0.0;
            if (!ByteStreamUtilities.ReadDoubleLI(out coeffPercentile, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            COEFF_PERCENTILE = coeffPercentile;

            MinSizeCluster_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            short minSizeCluster = 0;
            if (!ByteStreamUtilities.ReadInt16LI(out minSizeCluster, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            MIN_SIZE_CLUSTER = minSizeCluster;

            CicliDilationX_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            short cicliDilation = 0;
            if (!ByteStreamUtilities.ReadInt16LI(out cicliDilation, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            CICLI_DILATION = cicliDilation;

            TipoSogliaOcv_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            // The UCHAR tag before the threshold type was skipped just above. This read takes the
            // value byte, which, as in 1.0, only drives the rule below.
            int tipoSoglia = Convert.ToInt32(stream[offset++]);

            SogliaManuale_Adjustable = Convert.ToBoolean(stream[offset++]);
            short sogliaManuale = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt16LI(out sogliaManuale, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // The same rule as the 1.0 reader: a stored threshold type of 1 discards the manual
            // threshold and stores 0.
            if (tipoSoglia == 1)
                SOGLIA_MANUALE = 0;
            else
                SOGLIA_MANUALE = sogliaManuale;

            // Ocv specifici
            NumIsto_Adjustable = Convert.ToBoolean(stream[offset++]);
            short numIsto = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt16LI(out numIsto, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            NUM_ISTO = numIsto;

            SogliaPerScartoCarattere_Adjustable = Convert.ToBoolean(stream[offset++]);
            short sogliaCarattere = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt16LI(out sogliaCarattere, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            SOGLIA_PER_SCARTO_CARATTERE = sogliaCarattere;

            SogliaPerScartoGlobale_Adjustable = Convert.ToBoolean(stream[offset++]);
            short sogliaGlobale = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt16LI(out sogliaGlobale, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            SOGLIA_PER_SCARTO_GLOBALE = sogliaGlobale;

            return true;
        }

        /// <summary>
        /// Reads the 2.1 layout: ROI by center, a ROI type, the NotGate triple, the thresholds,
        /// then two untagged ints for TopLeftX and TopLeftY.
        /// </summary>
        private bool ReadToolInputParams_21(ref byte[] stream, ref int offset)
        {

            Roi_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            int toolX = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out toolX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            offset++;
            int toolY = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out toolY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            //
            offset++;
            int toolDX = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out toolDX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            offset++;
            int toolDY = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out toolDY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            //roiAlpha
            offset++;
            double roiAlpha = 0.0;
            if (!ByteStreamUtilities.ReadDoubleLI(out roiAlpha, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            // The ROI type is read to keep the offset aligned and then left out of the new ROI.
            offset++;
            int type = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out type, ref stream, ref offset))
                throw new SVSToolException("", ToolType);


            // The true argument requests the alpha-capable ROI, and the stored point becomes
            // RifCenterLocation, matching WriteToolInputParams_21.
            ROI newRoi = SVSToolFactory.CreateToolRoi(this.toolType, true) as ROI;
            if (newRoi == null)
                throw new SVSToolException("", ToolType);

            newRoi.RifSize = new System.Drawing.Size(toolDX, toolDY);
            newRoi.RifCenterLocation = new System.Drawing.Point(toolX, toolY);
            newRoi.Alpha = roiAlpha;
            ToolRoi = newRoi;

            // NotGate_Adjustable, the skipped UCHAR tag and NotGate take three consecutive bytes,
            // and any nonzero byte reads as true.
            NotGate_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            NotGate = Convert.ToBoolean(stream[offset++]);

            PeakMinDist_Adjustable = Convert.ToBoolean(stream[offset++]);
            //PERCENTILE
            offset++;
            int peakMinDist = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out peakMinDist, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            PEAK_MIN_DIST = peakMinDist;

            CoeffPercentile_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            double coeffPercentile = 0.0;
            if (!ByteStreamUtilities.ReadDoubleLI(out coeffPercentile, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            COEFF_PERCENTILE = coeffPercentile;

            MinSizeCluster_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            short minSizeCluster = 0;
            if (!ByteStreamUtilities.ReadInt16LI(out minSizeCluster, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            MIN_SIZE_CLUSTER = minSizeCluster;

            CicliDilationX_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            short cicliDilation = 0;
            if (!ByteStreamUtilities.ReadInt16LI(out cicliDilation, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            CICLI_DILATION = cicliDilation;

            TipoSogliaOcv_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            int tipoSoglia = Convert.ToInt32(stream[offset++]);

            SogliaManuale_Adjustable = Convert.ToBoolean(stream[offset++]);
            short sogliaManuale = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt16LI(out sogliaManuale, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // A stored threshold type of 1 forces SOGLIA_MANUALE to 0, as in the older readers.
            if (tipoSoglia == 1)
                SOGLIA_MANUALE = 0;
            else
                SOGLIA_MANUALE = sogliaManuale;
            // Ocv specifici
            NumIsto_Adjustable = Convert.ToBoolean(stream[offset++]);
            short numIsto = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt16LI(out numIsto, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            NUM_ISTO = numIsto;

            SogliaPerScartoCarattere_Adjustable = Convert.ToBoolean(stream[offset++]);
            short sogliaCarattere = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt16LI(out sogliaCarattere, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            SOGLIA_PER_SCARTO_CARATTERE = sogliaCarattere;

            SogliaPerScartoGlobale_Adjustable = Convert.ToBoolean(stream[offset++]);
            short sogliaGlobale = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt16LI(out sogliaGlobale, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            SOGLIA_PER_SCARTO_GLOBALE = sogliaGlobale;

            // The two trailing ints have no tag byte, so there is no offset++ before these reads.
            int qLeftX = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out qLeftX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            TopLeftX = qLeftX;
            int qLeftY = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out qLeftY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            TopLeftY = qLeftY;
            return true;
        }
        
        /// <summary>
        /// Reads the 2.2 layout, which is the 2.1 layout plus the input position block just before
        /// the trailing ints.
        /// </summary>
        private bool ReadToolInputParams_22(ref byte[] stream, ref int offset)
        {

            // ROI params
            Roi_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            int toolX = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out toolX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            offset++;
            int toolY = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out toolY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            //
            offset++;
            int toolDX = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out toolDX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            offset++;
            int toolDY = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out toolDY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            //roiAlpha
            offset++;
            double roiAlpha = 0.0;
            if (!ByteStreamUtilities.ReadDoubleLI(out roiAlpha, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            offset++;
            int type = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out type, ref stream, ref offset))
                throw new SVSToolException("", ToolType);


            // The ROI is rebuilt with alpha support and placed by its center, as in the 2.1
            // reader. The type value read above is not applied.
            ROI newRoi = SVSToolFactory.CreateToolRoi(this.toolType, true) as ROI;
            if (newRoi == null)
                throw new SVSToolException("", ToolType);

            newRoi.RifSize = new System.Drawing.Size(toolDX, toolDY);
            newRoi.RifCenterLocation = new System.Drawing.Point(toolX, toolY);
            newRoi.Alpha = roiAlpha;
            ToolRoi = newRoi;

            // Params
            NotGate_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            NotGate = Convert.ToBoolean(stream[offset++]);

            PeakMinDist_Adjustable = Convert.ToBoolean(stream[offset++]);
            //PERCENTILE
            offset++;
            int peakMinDist = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out peakMinDist, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            PEAK_MIN_DIST = peakMinDist;

            CoeffPercentile_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            double coeffPercentile = 0.0;
            if (!ByteStreamUtilities.ReadDoubleLI(out coeffPercentile, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            COEFF_PERCENTILE = coeffPercentile;

            MinSizeCluster_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            short minSizeCluster = 0;
            if (!ByteStreamUtilities.ReadInt16LI(out minSizeCluster, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            MIN_SIZE_CLUSTER = minSizeCluster;

            CicliDilationX_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            short cicliDilation = 0;
            if (!ByteStreamUtilities.ReadInt16LI(out cicliDilation, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            CICLI_DILATION = cicliDilation;

            TipoSogliaOcv_Adjustable = Convert.ToBoolean(stream[offset++]);
            offset++;
            int tipoSoglia = Convert.ToInt32(stream[offset++]);

            SogliaManuale_Adjustable = Convert.ToBoolean(stream[offset++]);
            short sogliaManuale = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt16LI(out sogliaManuale, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // A stored threshold type of 1 zeroes SOGLIA_MANUALE. Otherwise the stored value is
            // kept.
            if (tipoSoglia == 1)
                SOGLIA_MANUALE = 0;
            else
                SOGLIA_MANUALE = sogliaManuale;
            // Ocv specifici
            NumIsto_Adjustable = Convert.ToBoolean(stream[offset++]);
            short numIsto = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt16LI(out numIsto, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            NUM_ISTO = numIsto;

            SogliaPerScartoCarattere_Adjustable = Convert.ToBoolean(stream[offset++]);
            short sogliaCarattere = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt16LI(out sogliaCarattere, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            SOGLIA_PER_SCARTO_CARATTERE = sogliaCarattere;

            SogliaPerScartoGlobale_Adjustable = Convert.ToBoolean(stream[offset++]);
            short sogliaGlobale = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt16LI(out sogliaGlobale, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            SOGLIA_PER_SCARTO_GLOBALE = sogliaGlobale;

            // Inputs
            int numberOfInputs = Convert.ToInt32(stream[offset++]);
            // inputsPositions is cleared before being filled, so it holds only the positions from
            // this record. Each one is an allowedInputs index as written by
            // WriteToolInputParams_22, and turning them back into inputs is left to other code.
            inputsPositions.Clear();
            // The count is one byte, so at most 255 positions follow. Each position occupies one
            // byte without a tag.
            for (int i = 0; i < numberOfInputs; i++)
            {
                inputsPositions.Add(Convert.ToInt32(stream[offset++]));
            }

            // Shapes
            int qLeftX = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out qLeftX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            TopLeftX = qLeftX;
            int qLeftY = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out qLeftY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            TopLeftY = qLeftY;
            return true;
        }
        #region  v3
        /// <summary>
        /// Reads the 3.0 layout with BSRead calls whose out argument types must match, in order,
        /// the static types passed to BSWrite in WriteToolInputParams_30. Adjustable flags are read
        /// straight into their fields.
        /// </summary>
        private bool ReadToolInputParams_30(ref byte[] stream, ref int offset)
        {
            // Name_Adjustable is read first, then Roi_Adjustable and the ROI values, in the same
            // order the 3.0 writer uses.
            if (stream == null)
                throw new SVSToolException("", ToolType);

            // Old valid parameters which I don't want to change
            // Params
            if (!ByteStreamUtilities.BSRead(out Name_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.BSRead(out Roi_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            int toolX = 0;
            if (!ByteStreamUtilities.BSRead(out toolX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            int toolY = 0;
            if (!ByteStreamUtilities.BSRead(out toolY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            #region Size
            int toolDX = 0;
            if (!ByteStreamUtilities.BSRead(out toolDX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            int toolDY = 0;
            if (!ByteStreamUtilities.BSRead(out toolDY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            #endregion

            #region Angle
            double roiAlpha = 0.0;
            if (!ByteStreamUtilities.BSRead(out roiAlpha, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            #endregion

            #region Type (deprecated)
            // The ROI type is still present in the layout and is read to keep the offset correct,
            // but it is not assigned.
            int type = 0;
            if (!ByteStreamUtilities.BSRead(out type, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            #endregion

            // An alpha-capable ROI placed by its center point replaces the current ToolRoi.
            ROI newRoi = SVSToolFactory.CreateToolRoi(this.toolType, true) as ROI;
            if (newRoi == null)
                throw new SVSToolException("", ToolType);

            newRoi.RifSize = new System.Drawing.Size(toolDX, toolDY);
            newRoi.RifCenterLocation = new System.Drawing.Point(toolX, toolY);
            newRoi.Alpha = roiAlpha;
            ToolRoi = newRoi;

            if (!ByteStreamUtilities.BSRead(out NotGate_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            // NotGate travels as a byte, and Convert.ToBoolean turns any nonzero value into true.
            byte notGate = 0x00;
            if (!ByteStreamUtilities.BSRead(out notGate, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            NotGate = Convert.ToBoolean(notGate);

            if (!ByteStreamUtilities.BSRead(out PeakMinDist_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            //PERCENTILE
            int peakMinDist = 0;
            if (!ByteStreamUtilities.BSRead(out peakMinDist, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            PEAK_MIN_DIST = peakMinDist;

            if (!ByteStreamUtilities.BSRead(out CoeffPercentile_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            double coeffPercentile = 0.0;
            if (!ByteStreamUtilities.BSRead(out coeffPercentile, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            COEFF_PERCENTILE = coeffPercentile;

            if (!ByteStreamUtilities.BSRead(out MinSizeCluster_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            short minSizeCluster = 0;
            if (!ByteStreamUtilities.BSRead(out minSizeCluster, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            MIN_SIZE_CLUSTER = minSizeCluster;

            if (!ByteStreamUtilities.BSRead(out CicliDilationX_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            short cicliDilation = 0;
            if (!ByteStreamUtilities.BSRead(out cicliDilation, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            CICLI_DILATION = cicliDilation;

            // The threshold type flag goes through a local before reaching
            // TipoSogliaOcv_Adjustable, unlike the flags read directly into their fields.
            bool tipoSogliaAdjustable = false;
            if (!ByteStreamUtilities.BSRead(out tipoSogliaAdjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            TipoSogliaOcv_Adjustable = tipoSogliaAdjustable;
            // The initial 1 is always overwritten by the read below, which throws if it fails.
            byte tipoSoglia = 1;
            if (!ByteStreamUtilities.BSRead(out tipoSoglia, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.BSRead(out SogliaManuale_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            short sogliaManuale = 0;
            if (!ByteStreamUtilities.BSRead(out sogliaManuale, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // With a stored threshold type of 1, the manual threshold read just above is discarded
            // and SOGLIA_MANUALE becomes 0.
            if (tipoSoglia == 1)
                SOGLIA_MANUALE = 0;
            else
                SOGLIA_MANUALE = sogliaManuale;
            // Ocv specifici
            if (!ByteStreamUtilities.BSRead(out NumIsto_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            short numIsto = 0;
            if (!ByteStreamUtilities.BSRead(out numIsto, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            NUM_ISTO = numIsto;

            if (!ByteStreamUtilities.BSRead(out SogliaPerScartoCarattere_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            short sogliaCarattere = 0;
            if (!ByteStreamUtilities.BSRead(out sogliaCarattere, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            SOGLIA_PER_SCARTO_CARATTERE = sogliaCarattere;

            if (!ByteStreamUtilities.BSRead(out SogliaPerScartoGlobale_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            short sogliaGlobale = 0;
            if (!ByteStreamUtilities.BSRead(out sogliaGlobale, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            SOGLIA_PER_SCARTO_GLOBALE = sogliaGlobale;

            // Inputs
            if (!ByteStreamUtilities.BSRead(out Input_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            // Unlike the 2.2 reader, the count and each position go through BSRead, and each
            // position is widened from byte to int before being stored.
            byte numberOfInputs = 0x00;
            if (!ByteStreamUtilities.BSRead(out numberOfInputs, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            // The list is cleared first, so after a successful read it holds exactly
            // numberOfInputs entries.
            inputsPositions.Clear();
            for (int i = 0; i < numberOfInputs; i++)
            {
                byte inputPos = 0;
                if (!ByteStreamUtilities.BSRead(out inputPos, ref stream, ref offset))
                    throw new SVSToolException("", ToolType);
                inputsPositions.Add(Convert.ToInt32(inputPos));
            }

            // Shapes
            int qLeftX = 0;
            // TopLeftX and TopLeftY are read as ints, so a fractional offset saved through XML
            // returns as a whole number after a trip through the stream.
            if (!ByteStreamUtilities.BSRead(out qLeftX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            TopLeftX = qLeftX;
            int qLeftY = 0;
            if (!ByteStreamUtilities.BSRead(out qLeftY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            TopLeftY = qLeftY;

            // Params
            if (!ByteStreamUtilities.BSRead(out GetResult_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            // getResults is read directly as an out variable, right after GetResult_Adjustable and
            // before the included-parameters flag and mask.
            if (!ByteStreamUtilities.BSRead(out getResults, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            if (!ByteStreamUtilities.BSRead(out IncludedParams_Adjustable, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            byte includedParams = 0;
            if (!ByteStreamUtilities.BSRead(out includedParams, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            // Rewrites all seven ParamsList entries from the mask byte, so the list afterwards
            // reflects only this byte.
            SetParamsListFromBitMask(includedParams);
            return true;
        }
        #endregion
        /// <summary>
        /// restituisce lo stream dei parametri del risultato non processato dallo SVS
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public bool SetResultFromStream(ref byte[] stream, ref int offset, string version)
        {
            // Parses a full result record from the inspection run: header, result code, ROI
            // position and alpha, the calculated global percentage, a pixel frame and the manual
            // threshold. The tool's result fields are updated as each is read.
            if (stream == null)
                throw new SVSToolException("", ToolType);

            // dimensione dei parametri del singolo tool (32 bit signed little endian)
            int tool_params_size = 0;
            // The size is read to advance the offset but is not checked against the length
            // consumed, unlike in SetParamsFromStream.
            if (!ByteStreamUtilities.ReadInt32LI(out tool_params_size, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // tipo dello strumento corrente (8 bit unsigned)
            if (Convert.ToInt32(stream[offset++]) != (int)ToolType)
                throw new SVSToolException("", ToolType);

            // nome del logical tool (256 byte)
            string toolName = "";
            // The name is read only to move past it. It is neither compared with ToolName nor
            // assigned, so a record for another tool of the same type is accepted.
            if (!ByteStreamUtilities.ReadString(out toolName, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Two single bytes are skipped here without being read before the result int. The
            // layout is fixed by the writer of the result stream.
            offset++;
            // risultato
            offset++;
            // IntResult is assigned only at the end of the method, so a failure while reading the
            // frame leaves the previous result in place.
            int result = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out result, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            //vettori
            offset++;
            int toolX = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out toolX, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            offset++;
            int toolY = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out toolY, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // Only records of 2.1 and later carry a tagged alpha, which is written into the
            // existing ROI rather than a new one.
            if (InspVersion.CompareVersions(version, "2.1") >= 0)
            {
                offset++;
                double roiAlpha = 0.0;
                if (!ByteStreamUtilities.ReadDoubleLI(out roiAlpha, ref stream, ref offset))
                    throw new SVSToolException("", ToolType);
                _toolRoi.Alpha = roiAlpha;
            }
            // The point is applied as the center for every version, including the older ones whose
            // parameter layouts used RifLocation.
            _toolRoi.RifCenterLocation = new System.Drawing.Point(toolX, toolY);
            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                // From 3.0 on, ten bytes follow the position and are skipped without being read.
                offset += 5; offset += 5;
            }

            // Lettura dell'output del tool
            //soglia_per_scarto_globale_calc
            offset++;
            // A tag byte precedes the calculated percentage. The value goes to
            // SOGLIA_PER_SCARTO_GLOBALE_CALC, which ToStringArray later shows.
            short percentage = 0;
            if (!ByteStreamUtilities.ReadInt16LI(out percentage, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            SOGLIA_PER_SCARTO_GLOBALE_CALC = percentage;

            // Two bytes are skipped before the x coordinate. After that, each of the four frame
            // ints is preceded by a single skipped byte.
            offset++;
            int resultrif_x = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out resultrif_x, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            int resultrif_y = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out resultrif_y, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            int resultrif_dx = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out resultrif_dx, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            int resultrif_dy = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out resultrif_dy, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // due vettori di unsigned char (4)
            if (resultrif_dx < 0 || resultrif_dy < 0 ||
                (long)resultrif_dx * resultrif_dy > (long)stream.Length - offset)
                throw new SVSToolException("", ToolType);
            // The earlier check compares the product in long, so sizes such as 50000 × 50000 do
            // not wrap around int and are rejected when they exceed the bytes left. This makes the
            // product fit in an int for the array size. With width 4 and height 3, the next 12
            // bytes are copied row data.
            int size = resultrif_dx * resultrif_dy;
            byte[] resultData = new byte[size];
            for (int i = 0; i < size; i++)
                resultData[i] = stream[offset++];

            // The frame takes the decoded position, size and pixel bytes. It becomes visible
            // through ResultFrame only after the manual threshold below has been read.
            ToolFrame resultFrame = new ToolFrame();
            resultFrame.X = resultrif_x;
            resultFrame.Y = resultrif_y;
            resultFrame.Width = resultrif_dx;
            resultFrame.Height = resultrif_dy;
            resultFrame.pixels = resultData;

            // One skipped byte precedes the manual threshold, and that value overwrites the
            // configured SOGLIA_MANUALE.
            offset++;
            short sogliamanuale = 0;
            if (!ByteStreamUtilities.ReadInt16LI(out sogliamanuale, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            SOGLIA_MANUALE = sogliamanuale;

            // ResultFrame and IntResult are assigned last, so both are updated together only when
            // every read has succeeded.
            ResultFrame = resultFrame;

            IntResult = result;
            return true;

        }

        /// <summary>
        /// legge dallo stream il risultato del tool corrente limitatamente ai parametri di risultato minimali.
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public bool SetFastResultFromStream(ref byte[] stream, ref int offset, string version)
        {
            // Reads the short result record: type byte, name, result code, execution time and,
            // from 3.0 on, the counters. Unlike the full record, there is no size field at the
            // start.
            if (stream == null)
                throw new SVSToolException("", ToolType);


            // tipo dello strumento corrente (8 bit unsigned)
            if (Convert.ToInt32(stream[offset++]) != (int)ToolType)
                throw new SVSToolException("", ToolType);

            // nome del logical tool (256 byte)
            string toolName = "";
            if (!ByteStreamUtilities.ReadString(out toolName, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // The decoded name must equal ToolName exactly, using case-sensitive ordinal
            // comparison, otherwise an exception is thrown before any field changes.
            if (!toolName.Equals(ToolName))
                throw new SVSToolException("", ToolType);

            // Verify passed
            int result = 0;
            // IntResult is set before the execution time is read, so a failure on that read leaves
            // the new result with the old time.
            if (!ByteStreamUtilities.ReadInt32LI(out result, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            IntResult = result;


            // Execution Time
            double execTime = 0.0;
            if (!ByteStreamUtilities.ReadDoubleLI(out execTime, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            ExecutionTime = execTime;


            // Contatori (Aggiunti dalla 3.0)
            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                // From 3.0 on, the counters come from the stream and replace the local counts
                // entirely instead of being added to them.
                return ReadFastResult_30(ref stream, ref offset);
            }
            else
            {
                // Before 3.0, each call counts one part, and IntResult 0 counts as a pass while
                // any other value counts as a fail. Starting from 10, 7 and 3, a result of 2 gives
                // 11 parts, 7 passes and 4 fails.
                PartCounter = PartCounter + 1;
                if (IntResult == 0)
                    PartPassCounter = PartPassCounter + 1;
                else
                    PartFailCounter = PartFailCounter + 1;
            }
            return true;
        }

        #region v3
        /// <summary>
        /// legge dallo stream il risultato del tool corrente limitatamente ai parametri di risultato minimali.
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public bool ReadFastResult_30(ref byte[] stream, ref int offset)
        {
            #region  v3 
            // Contatori di strumenti e pezzi
            if (!ByteStreamUtilities.ReadInt32LI(out PartCounter, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            // The three counters are read in the order total parts, passed, failed. Statistics
            // assumes passed and failed are portions of the total.
            if (!ByteStreamUtilities.ReadInt32LI(out PartPassCounter, ref stream, ref offset))
                throw new SVSToolException("", ToolType);

            if (!ByteStreamUtilities.ReadInt32LI(out PartFailCounter, ref stream, ref offset))
                throw new SVSToolException("", ToolType);
            #endregion
            return true;
        }
        #endregion
        #region  Metodi di utilita'
        /// <summary>
        /// restituisce un array di stringhe contenenti informazioni importanti come
        /// il nome del tool, il tipo di tool, parametri specifici del tool, risultato calcolato
        /// </summary>
        /// <returns></returns>
        public string[] ToStringArray(CultureInfo culture)
        {
            // The ResourceManager is built with a fixed base name from this assembly. GetString
            // returns null for a missing key, and the concatenations then show just the prefix
            // text.
            ResourceManager rm = new ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", this.GetType().Assembly);
            // The seven entries are name, type, expected, calculated, contrast, pinning and noise,
            // in that order. Callers that index the array depend on that order.
            string[] arrayString = new string[7];

            string txt_name = ToolName;
            string txt_type = rm.GetString("inspParams_toolType", culture) + " " + rm.GetString(ParamsTable.GetToolTypeAsString(ToolType), culture);
            // The expected value shown is 100 minus the global rejection threshold, so a
            // SOGLIA_PER_SCARTO_GLOBALE of 20 is displayed as 80.
            string txt_exp = rm.GetString("inspParams_toolExp", culture) + " " + (100 - SOGLIA_PER_SCARTO_GLOBALE);
            string txt_calc = rm.GetString("inspParams_toolCalc", culture) + " " + SOGLIA_PER_SCARTO_GLOBALE_CALC;
            string txt_noise = rm.GetString("inspParams_toolNoiseReject", culture) + " " + MIN_SIZE_CLUSTER;


            string txt_contrast = "";

            // Reversed picks the resource key for white on black, otherwise black on white, and
            // the matching text follows the character color label.
            if (Reversed)
                txt_contrast = rm.GetString("toolParams_charColor", culture) + " " + rm.GetString("whiteOnBlack", culture);
            else
                txt_contrast = rm.GetString("toolParams_charColor", culture) + " " + rm.GetString("blackOnWhite", culture);

            // The pinning text uses a key built from the value, so a CICLI_DILATION of 2 looks up
            // CICLIDILATION_2. A value without a matching resource gives only the label.
            string txt_pinning = rm.GetString("toolParams_pinning", culture) + " " + rm.GetString("CICLIDILATION_" + CICLI_DILATION, culture);

            arrayString[0] = txt_name;
            arrayString[1] = txt_type;
            arrayString[2] = txt_exp;
            arrayString[3] = txt_calc;
            arrayString[4] = txt_contrast;
            arrayString[5] = txt_pinning;
            arrayString[6] = txt_noise;

            return arrayString;
        }
        public string[] ToStringArray(CultureInfo culture, bool statistics)
        {
            // The statistics variant returns six entries and leaves out the calculated value, so
            // the contrast, pinning and noise entries each sit one index lower than in the
            // seven-entry array.
            if (statistics)
            {
                ResourceManager rm = new ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", this.GetType().Assembly);
                string[] arrayString = new string[6];

                string txt_name = ToolName;
                string txt_type = rm.GetString("inspParams_toolType", culture) + " " + rm.GetString(ParamsTable.GetToolTypeAsString(ToolType), culture);
                string txt_exp = rm.GetString("inspParams_toolExp", culture) + " " + (100 - SOGLIA_PER_SCARTO_GLOBALE);
                string txt_noise = rm.GetString("inspParams_toolNoiseReject", culture) + " " + MIN_SIZE_CLUSTER;


                string txt_contrast = "";

                if (Reversed)
                    txt_contrast = rm.GetString("toolParams_charColor", culture) + " " + rm.GetString("whiteOnBlack", culture);
                else
                    txt_contrast = rm.GetString("toolParams_charColor", culture) + " " + rm.GetString("blackOnWhite", culture);

                string txt_pinning = rm.GetString("toolParams_pinning", culture) + " " + rm.GetString("CICLIDILATION_" + CICLI_DILATION, culture);

                arrayString[0] = txt_name;
                arrayString[1] = txt_type;
                arrayString[2] = txt_exp;
                arrayString[3] = txt_contrast;
                arrayString[4] = txt_pinning;
                arrayString[5] = txt_noise;
                return arrayString;
            }
            else
                return ToStringArray(culture);
        }
        public string[] TALRONOR_Flags
        {
            get
            {
                return new string[5];
            }
            set
            {
            }
        }
        /// <summary>
        /// Chooses the XML writer by version. 1.2 and earlier go to GetParamsAsXmlNode_10, which
        /// returns false. Versions up to 2.1, including any between 1.2 and 2.0, use the 2.0
        /// writer. Anything up to 2.2 uses the 2.2 writer, and 3.0 and later use the 3.0 writer, so
        /// only versions strictly between 2.2 and 3.0 reach the final false.
        /// </summary>
        public bool GetParamsAsXmlNode(ref XmlDocument xmlDocument, ref XmlElement bToolNode, string version)
        {
            // Versione 1.2
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
            {
                return GetParamsAsXmlNode_10(ref xmlDocument, ref bToolNode);
            }
            // Versione 2.0 e 2.1
            else if (InspVersion.CompareVersions(version, "2.1") <= 0)
            {
                return GetParamsAsXmlNode_20(ref xmlDocument, ref bToolNode);
            }
            // Versione 2.2
            else if (InspVersion.CompareVersions(version, "2.2") <= 0)
            {
                return GetParamsAsXmlNode_22(ref xmlDocument, ref bToolNode);
            }
            // Versione 3.0 e successive
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                return GetParamsAsXmlNode_30(ref xmlDocument, ref bToolNode);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the tool element from scratch as type, name and params, where params contains
        /// the roi node followed by one param node per setting. No input connections are written,
        /// and the shape position nodes carry Input_Adjustable as their adjustable value.
        /// </summary>
        public bool GetParamsAsXmlNode_20(ref XmlDocument xmlDocument, ref XmlElement ecNode)
        {
            if (xmlDocument == null || ecNode == null)
                throw new SVSToolException("", ToolType);

            // XmlElement.RemoveAll removes attributes as well as child nodes, so anything the
            // caller had already placed on the element is lost.
            if (ecNode.ChildNodes.Count != 0)
                ecNode.RemoveAll();

            // Nodo tipo
            XmlElement typeNode = xmlDocument.CreateElement(TypeNodeName);
            typeNode.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            ecNode.AppendChild(typeNode);

            // Nodo nome del tool
            XmlElement nameNode = xmlDocument.CreateElement(NameNodeName);
            // The name element is appended before params. SetParamsFromXmlNode relies on this
            // because its search for name returns the first match in document order.
            nameNode.InnerText = _toolName;
            ecNode.AppendChild(nameNode);

            // Nodo parametri di input
            XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
            ecNode.AppendChild(paramsNode);

            // Wrappo le informazioni circa l'abilitazione di adjust per i parametri
            // Nodi ROI
            XmlElement roiNode =ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable));
            paramsNode.AppendChild(roiNode);

            // Nodo Reversed
            XmlElement reversedNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ReversedNodeNameInnerText, Convert.ToString(NotGate),
                                                                               Convert.ToString(NotGate_Adjustable));
            paramsNode.AppendChild(reversedNode);

            // Nodo Peak Min Dist
            XmlElement peakMinDistNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, PeakMinDistNodeNameInnerText, 
                                                                                  Convert.ToString(PEAK_MIN_DIST),
                                                                                  Convert.ToString(PeakMinDist_Adjustable));
            paramsNode.AppendChild(peakMinDistNode);

            // Nodo Coefficiente Percentile
            XmlElement coeffPercentileNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, CoeffPercentileNodeNameInnerText, 
                                                                                      Convert.ToString(COEFF_PERCENTILE),
                                                                                      Convert.ToString(CoeffPercentile_Adjustable));
            // Convert.ToString formats the double with the current culture, so a decimal separator
            // may be a comma. The loader reads the value back through
            // ByteStreamUtilities.DoubleParser.
            paramsNode.AppendChild(coeffPercentileNode);

            // Nodo Dimensione minima dei blob
            XmlElement minSizeClusterNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, MinSizeClusterNodeNameInnerText, 
                                                                                     Convert.ToString(MIN_SIZE_CLUSTER),
                                                                                     Convert.ToString(MinSizeCluster_Adjustable));
            paramsNode.AppendChild(minSizeClusterNode);

            // Nodo Cicli dilatazione
            XmlElement cicliDilationNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, CicliDilationNodeNameInnerText, 
                                                                                    Convert.ToString(CICLI_DILATION),
                                                                                    Convert.ToString(CicliDilationX_Adjustable));
            paramsNode.AppendChild(cicliDilationNode);

            // Nodo Tipo di soglia
            XmlElement tipoSogliaNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, TipoSogliaNodeNameInnerText, 
                                                                                 Convert.ToString(TIPO_SOGLIA),
                                                                                 Convert.ToString(TipoSogliaOcv_Adjustable));
            // tipo_soglia is written before soglia_manuale. The loaders rely on this order when
            // they decide whether to zero the manual threshold.
            paramsNode.AppendChild(tipoSogliaNode);

            // Nodo Soglia manuale
            XmlElement sogliaManualeNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, SogliaManualeNodeNameInnerText, 
                                                                                    Convert.ToString(SOGLIA_MANUALE),
                                                                                    Convert.ToString(SogliaManuale_Adjustable));
            paramsNode.AppendChild(sogliaManualeNode);

            // Nodo Numero di Istogrammi
            XmlElement numIstoNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, NumIstoNodeNameInnerText, 
                                                                              Convert.ToString(NUM_ISTO),
                                                                              Convert.ToString(NumIsto_Adjustable));
            paramsNode.AppendChild(numIstoNode);

            // Nodo Percentuale di soglia per carattere
            XmlElement sogliaPerScartoCarattereNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, SogliaPerScartoCarattereInnerText, 
                                                            Convert.ToString(SOGLIA_PER_SCARTO_CARATTERE), Convert.ToString(SogliaPerScartoCarattere_Adjustable));

            paramsNode.AppendChild(sogliaPerScartoCarattereNode);

            // Nodo Percentuale di soglia globale
            XmlElement sogliaPerScartoGlobaleNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, SogliaPerScartoGlobaleInnerText, 
                                                            Convert.ToString(SOGLIA_PER_SCARTO_GLOBALE), Convert.ToString(SogliaPerScartoGlobale_Adjustable));

            paramsNode.AppendChild(sogliaPerScartoGlobaleNode);


            // Nodo OCVShape (contenutor della posizione del tool rispetto al vertice superiore sinistro del tool container
            XmlElement topLeftXNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, 
                                                                               Convert.ToString(TopLeftX),
                                                                               Convert.ToString(Input_Adjustable));

            // The shape position is stored as two separate param nodes, shape_X and shape_Y, each
            // carrying Input_Adjustable as its adjustable flag.
            paramsNode.AppendChild(topLeftXNode);

            XmlElement topLeftYNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, 
                                                                               Convert.ToString(TopLeftY),
                                                                               Convert.ToString(Input_Adjustable));

            paramsNode.AppendChild(topLeftYNode);

            return true;
        }

        /// <summary>
        /// Same structure as the 2.0 XML writer plus one input_name param for each connected input,
        /// placed between the thresholds and the shape position.
        /// </summary>
        public bool GetParamsAsXmlNode_22(ref XmlDocument xmlDocument, ref XmlElement ecNode)
        {
            if (xmlDocument == null || ecNode == null)
                throw new SVSToolException("", ToolType);

            if (ecNode.ChildNodes.Count != 0)
                ecNode.RemoveAll();

            // Nodo tipo
            XmlElement typeNode = xmlDocument.CreateElement(TypeNodeName);
            typeNode.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            ecNode.AppendChild(typeNode);

            // Nodo nome del tool
            XmlElement nameNode = xmlDocument.CreateElement(NameNodeName);
            nameNode.InnerText = _toolName;
            ecNode.AppendChild(nameNode);

            // Nodo parametri di input
            XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
            ecNode.AppendChild(paramsNode);

            // Wrappo le informazioni circa l'abilitazione di adjust per i parametri
            // Nodi ROI
            XmlElement roiNode = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable));
            paramsNode.AppendChild(roiNode);

            // Nodo Reversed
            XmlElement reversedNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                               ReversedNodeNameInnerText, Convert.ToString(NotGate),
                                                                               Convert.ToString(NotGate_Adjustable));
            paramsNode.AppendChild(reversedNode);

            // Nodo Peak Min Dist
            XmlElement peakMinDistNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                                  PeakMinDistNodeNameInnerText,
                                                                                  Convert.ToString(PEAK_MIN_DIST),
                                                                                  Convert.ToString(PeakMinDist_Adjustable));
            paramsNode.AppendChild(peakMinDistNode);

            // Nodo Coefficiente Percentile
            XmlElement coeffPercentileNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                                      CoeffPercentileNodeNameInnerText,
                                                                                      Convert.ToString(COEFF_PERCENTILE),
                                                                                      Convert.ToString(CoeffPercentile_Adjustable));
            paramsNode.AppendChild(coeffPercentileNode);

            // Nodo Dimensione minima dei blob
            XmlElement minSizeClusterNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                                     MinSizeClusterNodeNameInnerText,
                                                                                     Convert.ToString(MIN_SIZE_CLUSTER),
                                                                                     Convert.ToString(MinSizeCluster_Adjustable));
            paramsNode.AppendChild(minSizeClusterNode);

            // Nodo Cicli dilatazione
            XmlElement cicliDilationNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                                    CicliDilationNodeNameInnerText,
                                                                                    Convert.ToString(CICLI_DILATION),
                                                                                    Convert.ToString(CicliDilationX_Adjustable));
            paramsNode.AppendChild(cicliDilationNode);

            // Nodo Tipo di soglia
            XmlElement tipoSogliaNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                                 TipoSogliaNodeNameInnerText,
                                                                                 Convert.ToString(TIPO_SOGLIA),
                                                                                 Convert.ToString(TipoSogliaOcv_Adjustable));
            paramsNode.AppendChild(tipoSogliaNode);

            // Nodo Soglia manuale
            XmlElement sogliaManualeNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                                    SogliaManualeNodeNameInnerText,
                                                                                    Convert.ToString(SOGLIA_MANUALE),
                                                                                    Convert.ToString(SogliaManuale_Adjustable));
            paramsNode.AppendChild(sogliaManualeNode);

            // Nodo Numero di Istogrammi
            XmlElement numIstoNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, NumIstoNodeNameInnerText,
                                                                              Convert.ToString(NUM_ISTO),
                                                                              Convert.ToString(NumIsto_Adjustable));
            paramsNode.AppendChild(numIstoNode);

            // Nodo Percentuale di soglia per carattere
            XmlElement sogliaPerScartoCarattereNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, 
                            SogliaPerScartoCarattereInnerText, Convert.ToString(SOGLIA_PER_SCARTO_CARATTERE),
                            Convert.ToString(SogliaPerScartoCarattere_Adjustable));

            paramsNode.AppendChild(sogliaPerScartoCarattereNode);

            // Nodo Percentuale di soglia globale
            XmlElement sogliaPerScartoGlobaleNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, 
                            SogliaPerScartoGlobaleInnerText, Convert.ToString(SOGLIA_PER_SCARTO_GLOBALE),
                            Convert.ToString(SogliaPerScartoGlobale_Adjustable));

            paramsNode.AppendChild(sogliaPerScartoGlobaleNode);
            // Inputs connessi
            foreach (LogicalTool currentInput in inputs)
            {
                // Only inputs found in allowedInputs produce a node, and the value is the
                // allowedInputs index. These nodes carry no adjustable child, so the 3.0 loader
                // would log a missing adjustable node for each one.
                if (allowedInputs.Contains(currentInput))
                {
                    int position = allowedInputs.IndexOf(currentInput);
                    XmlElement connectedToInput = ByteStreamUtilities.CreateInputParamNode(xmlDocument,
                                                                                            ConnectedInputNodeNameInnerText,
                                                                                            Convert.ToString(position));
                    paramsNode.AppendChild(connectedToInput);
                }
            }

            // Position
            XmlElement topLeftXNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext,
                                                                               Convert.ToString(TopLeftX),
                                                                               Convert.ToString(Input_Adjustable));

            paramsNode.AppendChild(topLeftXNode);

            XmlElement topLeftYNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText,
                                                                               Convert.ToString(TopLeftY),
                                                                               Convert.ToString(Input_Adjustable));

            paramsNode.AppendChild(topLeftYNode);


            return true;
        }

        public bool GetParamsAsXmlNode_10(ref XmlDocument xmlDocument, ref XmlElement ecNode)
        {
            return false;
        }
        /// <summary>
        /// Writes the 3.0 element: a name_adjustable child next to name, the same parameter list,
        /// input_name nodes with Input_Adjustable, shape nodes without an adjustable child, and the
        /// get_results and included_params nodes at the end.
        /// </summary>
        public bool GetParamsAsXmlNode_30(ref XmlDocument xmlDocument, ref XmlElement ecNode)
        {
            if (xmlDocument == null || ecNode == null)
                throw new SVSToolException("", ToolType);

            if (ecNode.ChildNodes.Count != 0)
                ecNode.RemoveAll();

            XmlElement typeNode = xmlDocument.CreateElement(TypeNodeName);
            typeNode.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            ecNode.AppendChild(typeNode);

            // Nodo nome del tool
            XmlElement nameNode = xmlDocument.CreateElement(NameNodeName);
            nameNode.InnerText = _toolName;
            ecNode.AppendChild(nameNode);

            // Nodo del nome
            XmlElement nameAdjustableNode = xmlDocument.CreateElement(NameAdjustableNodeName);
            // name_adjustable sits directly under the tool element, outside params, and is read
            // back only for versions 3.0 and later.
            nameAdjustableNode.InnerText = Name_Adjustable.ToString();
            ecNode.AppendChild(nameAdjustableNode);

            // Nodo parametri di input
            XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
            ecNode.AppendChild(paramsNode);

            // Wrappo le informazioni circa l'abilitazione di adjust per i parametri
            // Nodi ROI
            XmlElement roiNode = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(Roi_Adjustable));
            paramsNode.AppendChild(roiNode);

            // Nodo Reversed
            XmlElement reversedNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ReversedNodeNameInnerText,
                                                                               Convert.ToString(NotGate), Convert.ToString(NotGate_Adjustable));
            paramsNode.AppendChild(reversedNode);

            // Nodo Peak Min Dist
            XmlElement peakMinDistNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, PeakMinDistNodeNameInnerText,
                                                                                  Convert.ToString(PEAK_MIN_DIST), Convert.ToString(PeakMinDist_Adjustable));
            paramsNode.AppendChild(peakMinDistNode);

            // Nodo Coefficiente Percentile
            XmlElement coeffPercentileNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, CoeffPercentileNodeNameInnerText,
                                                                                      Convert.ToString(COEFF_PERCENTILE), Convert.ToString(CoeffPercentile_Adjustable));
            paramsNode.AppendChild(coeffPercentileNode);

            // Nodo Dimensione minima dei blob
            XmlElement minSizeClusterNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, MinSizeClusterNodeNameInnerText,
                                                                                     Convert.ToString(MIN_SIZE_CLUSTER), Convert.ToString(MinSizeCluster_Adjustable));
            paramsNode.AppendChild(minSizeClusterNode);

            // Nodo Cicli dilatazione
            XmlElement cicliDilationNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, CicliDilationNodeNameInnerText,
                                                                                    Convert.ToString(CICLI_DILATION), Convert.ToString(CicliDilationX_Adjustable));
            paramsNode.AppendChild(cicliDilationNode);

            // Nodo Tipo di soglia
            XmlElement tipoSogliaNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, TipoSogliaNodeNameInnerText,
                                                                                 Convert.ToString(TIPO_SOGLIA), Convert.ToString(TipoSogliaOcv_Adjustable));
            paramsNode.AppendChild(tipoSogliaNode);

            // Nodo Soglia manuale
            XmlElement sogliaManualeNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, SogliaManualeNodeNameInnerText,
                                                                                    Convert.ToString(SOGLIA_MANUALE), Convert.ToString(SogliaManuale_Adjustable));
            paramsNode.AppendChild(sogliaManualeNode);

            // Nodo Numero di Istogrammi
            XmlElement numIstoNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, NumIstoNodeNameInnerText,
                                                                              Convert.ToString(NUM_ISTO), Convert.ToString(NumIsto_Adjustable));
            paramsNode.AppendChild(numIstoNode);

            // Nodo Percentuale di soglia per carattere
            XmlElement sogliaPerScartoCarattereNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, SogliaPerScartoCarattereInnerText, 
                            Convert.ToString(SOGLIA_PER_SCARTO_CARATTERE), Convert.ToString(SogliaPerScartoCarattere_Adjustable));

            paramsNode.AppendChild(sogliaPerScartoCarattereNode);

            // Nodo Percentuale di soglia globale
            XmlElement sogliaPerScartoGlobaleNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, SogliaPerScartoGlobaleInnerText, 
                            Convert.ToString(SOGLIA_PER_SCARTO_GLOBALE), Convert.ToString(SogliaPerScartoGlobale_Adjustable));

            paramsNode.AppendChild(sogliaPerScartoGlobaleNode);

            // Inputs connessi
            foreach (LogicalTool currentInput in inputs)
            {
                if (allowedInputs.Contains(currentInput))
                {
                    int position = allowedInputs.IndexOf(currentInput);
                    // Each input node now carries Input_Adjustable. The loader assigns it once per
                    // node, so the last input_name read decides the flag.
                    XmlElement connectedToInput = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText,
                                                                                            Convert.ToString(position), Convert.ToString(Input_Adjustable));
                    paramsNode.AppendChild(connectedToInput);
                }
            }

            // Position
            XmlElement topLeftXNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, 
                                                                               Convert.ToString(TopLeftX));
            // The shape nodes are written without an adjustable value, and LoadXmlInputParams_30
            // sets no flag for them.
            paramsNode.AppendChild(topLeftXNode);

            XmlElement topLeftYNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, 
                                                                               Convert.ToString(TopLeftY));
            paramsNode.AppendChild(topLeftYNode);

            XmlElement getResultsNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, GetResultsNodeNameInnerText, 
                                                                                 Convert.ToString(GetResults), Convert.ToString(GetResult_Adjustable));
            paramsNode.AppendChild(getResultsNode);

            // The mask is written as decimal text, for example 253, which LoadXmlInputParams_30
            // parses with Convert.ToByte.
            XmlElement includedParamsNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, IncludedParamsNodeNameInnerText,
                                                                                 Convert.ToString(GetBitMaskFromParamsList()), Convert.ToString(IncludedParams_Adjustable));
            paramsNode.AppendChild(includedParamsNode);
            return true;
        }

        /// <summary>
        /// Loads the tool from an element written by one of the XML writers. It reads the name and,
        /// for 3.0, name_adjustable, rebuilds the ROI with version-dependent parts, then passes the
        /// param list to the loader for the version. Required nodes that are missing make the code
        /// throw NullReferenceException rather than an SVSToolException.
        /// </summary>
        public bool SetParamsFromXmlNode(ref XmlElement ecNode, string version)
        {
            if (ecNode == null)
                throw new SVSToolException("", ToolType);

            // GetElementsByTagName searches all descendants, and each param also has a name child.
            // Item(0) therefore returns the tool name only because that element comes before
            // params in document order.
            XmlElement nameNode = (XmlElement)ecNode.GetElementsByTagName(NameNodeName).Item(0);
            ToolName = nameNode.InnerText;

            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                // name_adjustable is optional: if it is missing, the message is logged and
                // Name_Adjustable keeps its current value.
                XmlElement nameAdjustableNode = (XmlElement)ecNode.GetElementsByTagName(NameAdjustableNodeName).Item(0);
                if (nameAdjustableNode != null)
                {
                    Name_Adjustable = Convert.ToBoolean(nameAdjustableNode.InnerText);
                }
                else
                {
                    LogUtilities.NodeNotFoundMessage("Ocv", NameAdjustableNodeName);
                }
            }

            // Only the first params element is used, and everything below depends on it being
            // present.
            XmlElement paramsNode = (XmlElement)ecNode.GetElementsByTagName(ParamsNodeName).Item(0);

            // Roi
            XmlElement roiNode = (XmlElement)paramsNode.GetElementsByTagName(RoiNodeName).Item(0);
            // An alpha-capable ROI is requested only for 2.1 and later, matching the ROI kinds
            // created by the stream readers for the same versions.
            bool withAlpha = false;
            if (InspVersion.CompareVersions(version, "2.0") >= 0)
            {
                // From 2.0 on, the roi node must contain an adjustable child. A missing child
                // throws when InnerText is read.
                XmlElement roiAdjustableNode = (XmlElement)roiNode.GetElementsByTagName(InputParamAdjustableNodeName).Item(0);
                Roi_Adjustable = Convert.ToBoolean(roiAdjustableNode.InnerText);
            }
            if (InspVersion.CompareVersions(version, "2.1") >= 0)
            {
                withAlpha = true;
            }
            ROI toolRoi = SVSToolFactory.CreateToolRoi(this.toolType, withAlpha) as ROI;
            if (toolRoi == null)
                throw new SVSToolException("", ToolType);


            // The shape element is parsed for every version, so it must be present even in 1.x
            // files, but its value is applied only for 2.1 and later.
            int shape = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(ShapeRoiNodeName).Item(0)).InnerText);
            if (InspVersion.CompareVersions(version, "2.1") >= 0)
                toolRoi.Type = shape;

            int toolX = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(XRoiNodeName).Item(0)).InnerText);
            int toolY = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(YRoiNodeName).Item(0)).InnerText);
            // The XML position is applied as the top-left RifLocation for every version, while the
            // 2.1 and later stream readers apply their stored point as the center.
            toolRoi.RifLocation = new System.Drawing.Point(toolX, toolY);

            int toolDX = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(WRoiNodeName).Item(0)).InnerText);
            int toolDY = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(HRoiNodeName).Item(0)).InnerText);
            toolRoi.RifSize = new System.Drawing.Size(toolDX, toolDY);

            if (InspVersion.CompareVersions(version, "2.0") >= 0)
            {
                // The alpha element is read only from 2.0 on. Before that, the ROI keeps the alpha
                // from the factory.
                double toolAlpha = ByteStreamUtilities.DoubleParser(((XmlElement)roiNode.GetElementsByTagName(AlphaRoiNodeName).Item(0)).InnerText);
                toolRoi.Alpha = toolAlpha;
            }

            // ToolRoi is replaced before the param list is loaded, so it changes even when the
            // version dispatch below returns false.
            ToolRoi = toolRoi;

            // Nodi dei parametri di input
            XmlNodeList paramList = paramsNode.GetElementsByTagName(InputParamNodeName);
            // This version split differs from the binary one: up to 2.1 all go to the 2.0 loader,
            // 2.2 goes to its own loader, 3.0 and later use the 3.0 loader, and only versions
            // between 2.2 and 3.0 return false.
            if (InspVersion.CompareVersions(version, "1.2") <= 0)
            {
                return LoadXmlInputParams_10(paramList);
            }
            else if (InspVersion.CompareVersions(version, "2.1") <= 0)
            {
                return LoadXmlInputParams_20(paramList);
            }
            else if (InspVersion.CompareVersions(version, "2.2") <= 0)
            {
                return LoadXmlInputParams_22(paramList);
            }
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                return LoadXmlInputParams_30(paramList);
            }
            return false;
        }
        /// <summary>
        /// Loads 1.x params by name only, without adjustable flags. Names are matched in sequence,
        /// and the first match assigns its field and moves to the next node.
        /// </summary>
        private bool LoadXmlInputParams_10(XmlNodeList paramList)
        {
            foreach (XmlNode inputNode in paramList)
            {
                XmlElement xNode = (XmlElement)inputNode;
                // A param without name or value children leaves the lookup null and throws
                // NullReferenceException at the InnerText read.
                XmlElement paranNameNode = (XmlElement)xNode.GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement paranValueNode = (XmlElement)xNode.GetElementsByTagName(InputParamValueNodeName).Item(0);

                string paramName = paranNameNode.InnerText;
                string paramValue = paranValueNode.InnerText;
                if (paramName.Equals(PeakMinDistNodeNameInnerText))
                {
                    PEAK_MIN_DIST = Int32.Parse(paramValue);
                    continue;
                }
                if (paramName.Equals(ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(paramValue);
                    continue;
                }
                if (paramName.Equals(CoeffPercentileNodeNameInnerText))
                {
                    COEFF_PERCENTILE = ByteStreamUtilities.DoubleParser(paramValue);
                    continue;
                }
                if (paramName.Equals(MinSizeClusterNodeNameInnerText))
                {
                    MIN_SIZE_CLUSTER = Int16.Parse(paramValue);
                    continue;
                }
                if (paramName.Equals(CicliDilationNodeNameInnerText))
                {
                    CICLI_DILATION = Int16.Parse(paramValue);
                    continue;
                }
                if (paramName.Equals(TipoSogliaNodeNameInnerText))
                {
                    // In this loader the threshold type is stored directly in TIPO_SOGLIA.
                    // soglia_manuale and the shape names have no branch here and are therefore
                    // logged as unknown.
                    TIPO_SOGLIA = Int32.Parse(paramValue);
                    continue;
                }
                if (paramName.Equals(NumIstoNodeNameInnerText))
                {
                    NUM_ISTO = Int16.Parse(paramValue);
                    continue;
                }
                if (paramName.Equals(SogliaPerScartoCarattereInnerText))
                {
                    SOGLIA_PER_SCARTO_CARATTERE = Int16.Parse(paramValue);
                    continue;
                }
                if (paramName.Equals(SogliaPerScartoGlobaleInnerText))
                {
                    SOGLIA_PER_SCARTO_GLOBALE = Int16.Parse(paramValue);
                    continue;
                }
                // Unknown names are logged and skipped, so an extra or misspelled param does not
                // stop the load.
                LogUtilities.UnknownNodeFoundMessage("Ocv", "1.0", paramName);
            }
            return true;
        }

        /// <summary>
        /// Loads 2.0 and 2.1 params, assigning each value and, when an adjustable child exists, its
        /// flag. A missing adjustable child is logged and the flag keeps its previous value.
        /// </summary>
        private bool LoadXmlInputParams_20(XmlNodeList paramList)
        {
            // tipoSoglia holds only what has been read so far in document order. It starts at 0,
            // so a soglia_manuale met before any tipo_soglia is always kept.
            int tipoSoglia = 0;
            foreach (XmlNode inputNode in paramList)
            {
                XmlElement xNode = (XmlElement)inputNode;
                XmlElement paranNameNode = (XmlElement)xNode.GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement paranValueNode = (XmlElement)xNode.GetElementsByTagName(InputParamValueNodeName).Item(0);

                XmlElement paranAdjustableNode = (XmlElement)xNode.GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

                string paramName = paranNameNode.InnerText;
                string paramValue = paranValueNode.InnerText;
                string adjustableParamValue = "";
                if (paranAdjustableNode != null)
                {
                    adjustableParamValue = paranAdjustableNode.InnerText;
                }
                if (paramName.Equals(PeakMinDistNodeNameInnerText))
                {
                    PEAK_MIN_DIST = Int32.Parse(paramValue);
                    if (paranAdjustableNode != null)
                    {
                        PeakMinDist_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }

                    continue;
                }
                if (paramName.Equals(ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(paramValue);
                    if (paranAdjustableNode != null)
                    {
                        NotGate_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }

                    continue;
                }
                if (paramName.Equals(CoeffPercentileNodeNameInnerText))
                {
                    COEFF_PERCENTILE = ByteStreamUtilities.DoubleParser(paramValue);
                    if (paranAdjustableNode != null)
                    {
                        CoeffPercentile_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }

                    continue;
                }
                if (paramName.Equals(MinSizeClusterNodeNameInnerText))
                {
                    MIN_SIZE_CLUSTER = Int16.Parse(paramValue);
                    if (paranAdjustableNode != null)
                    {
                        MinSizeCluster_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }

                    continue;
                }
                if (paramName.Equals(CicliDilationNodeNameInnerText))
                {
                    CICLI_DILATION = Int16.Parse(paramValue);
                    if (paranAdjustableNode != null)
                    {
                        CicliDilationX_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }

                    continue;
                }
                if (paramName.Equals(TipoSogliaNodeNameInnerText))
                {
                    tipoSoglia = Int32.Parse(paramValue);
                    if (paranAdjustableNode != null)
                    {
                        TipoSogliaOcv_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }

                    continue;
                }
                if (paramName.Equals(SogliaManualeNodeNameInnerText))
                {
                    short s = short.Parse(paramValue);

                    // The manual threshold is zeroed only if tipo_soglia came earlier with value
                    // 1. With tipo_soglia 1 followed by soglia_manuale 30, SOGLIA_MANUALE is 0; in
                    // the reverse order it is 30. TIPO_SOGLIA itself is not assigned by this
                    // loader.
                    if (tipoSoglia == 1)
                        SOGLIA_MANUALE = 0;
                    else
                        SOGLIA_MANUALE = s;

                    if (paranAdjustableNode != null)
                    {
                        SogliaManuale_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }
                    continue;
                }
                if (paramName.Equals(NumIstoNodeNameInnerText))
                {
                    NUM_ISTO = Int16.Parse(paramValue);
                    if (paranAdjustableNode != null)
                    {
                        NumIsto_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }

                    continue;
                }
                if (paramName.Equals(SogliaPerScartoCarattereInnerText))
                {
                    SOGLIA_PER_SCARTO_CARATTERE = Int16.Parse(paramValue);
                    if (paranAdjustableNode != null)
                    {
                        SogliaPerScartoCarattere_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }

                    continue;
                }
                if (paramName.Equals(SogliaPerScartoGlobaleInnerText))
                {
                    SOGLIA_PER_SCARTO_GLOBALE = Int16.Parse(paramValue);
                    if (paranAdjustableNode != null)
                    {
                        SogliaPerScartoGlobale_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }

                    continue;
                }
                // The shape position is parsed as a double, so a fractional value stays intact in
                // memory until a stream writer casts it to int.
                if (paramName.Equals(ShapeXNodeNameInnertext))
                {
                    TopLeftX = ByteStreamUtilities.DoubleParser(paramValue);
                    continue;
                }
                if (paramName.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(paramValue);
                    continue;
                }
                LogUtilities.UnknownNodeFoundMessage("Ocv", "2.0", paramName);
            }
            return true;
        }
        
        /// <summary>
        /// Loads 2.2 params. It is the 2.0 loader plus input_name nodes, which are added to
        /// inputsPositions.
        /// </summary>
        private bool LoadXmlInputParams_22(XmlNodeList paramList)
        {
            int tipoSoglia = 0;
            foreach (XmlNode inputNode in paramList)
            {
                XmlElement xNode = (XmlElement)inputNode;
                XmlElement paranNameNode = (XmlElement)xNode.GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement paranValueNode = (XmlElement)xNode.GetElementsByTagName(InputParamValueNodeName).Item(0);

                XmlElement paranAdjustableNode = (XmlElement)xNode.GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

                string paramName = paranNameNode.InnerText;
                string paramValue = paranValueNode.InnerText;
                string adjustableParamValue = "";
                if (paranAdjustableNode != null)
                {
                    adjustableParamValue = paranAdjustableNode.InnerText;
                }
                if (paramName.Equals(PeakMinDistNodeNameInnerText))
                {
                    PEAK_MIN_DIST = Int32.Parse(paramValue);
                    if (paranAdjustableNode != null)
                    {
                        PeakMinDist_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }

                    continue;
                }
                if (paramName.Equals(ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(paramValue);
                    if (paranAdjustableNode != null)
                    {
                        NotGate_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }

                    continue;
                }
                if (paramName.Equals(CoeffPercentileNodeNameInnerText))
                {
                    COEFF_PERCENTILE = ByteStreamUtilities.DoubleParser(paramValue);
                    if (paranAdjustableNode != null)
                    {
                        CoeffPercentile_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }

                    continue;
                }
                if (paramName.Equals(MinSizeClusterNodeNameInnerText))
                {
                    MIN_SIZE_CLUSTER = Int16.Parse(paramValue);
                    if (paranAdjustableNode != null)
                    {
                        MinSizeCluster_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }

                    continue;
                }
                if (paramName.Equals(CicliDilationNodeNameInnerText))
                {
                    CICLI_DILATION = Int16.Parse(paramValue);
                    if (paranAdjustableNode != null)
                    {
                        CicliDilationX_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }

                    continue;
                }
                if (paramName.Equals(TipoSogliaNodeNameInnerText))
                {
                    tipoSoglia = Int32.Parse(paramValue);
                    if (paranAdjustableNode != null)
                    {
                        TipoSogliaOcv_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }

                    continue;
                }
                if (paramName.Equals(SogliaManualeNodeNameInnerText))
                {
                    short s = short.Parse(paramValue);

                    if (tipoSoglia == 1)
                        SOGLIA_MANUALE = 0;
                    else
                        SOGLIA_MANUALE = s;

                    if (paranAdjustableNode != null)
                    {
                        SogliaManuale_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }
                    continue;
                }
                if (paramName.Equals(NumIstoNodeNameInnerText))
                {
                    NUM_ISTO = Int16.Parse(paramValue);
                    if (paranAdjustableNode != null)
                    {
                        NumIsto_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }

                    continue;
                }
                if (paramName.Equals(SogliaPerScartoCarattereInnerText))
                {
                    SOGLIA_PER_SCARTO_CARATTERE = Int16.Parse(paramValue);
                    if (paranAdjustableNode != null)
                    {
                        SogliaPerScartoCarattere_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }

                    continue;
                }
                if (paramName.Equals(SogliaPerScartoGlobaleInnerText))
                {
                    SOGLIA_PER_SCARTO_GLOBALE = Int16.Parse(paramValue);
                    if (paranAdjustableNode != null)
                    {
                        SogliaPerScartoGlobale_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }

                    continue;
                }
                if (paramName.Equals(ConnectedInputNodeNameInnerText))
                {
                    // Each input_name value is appended in document order, and this method does
                    // not clear inputsPositions beforehand.
                    inputsPositions.Add(Int32.Parse(paramValue));
                    continue;
                }

                if (paramName.Equals(ShapeXNodeNameInnertext))
                {
                    TopLeftX = ByteStreamUtilities.DoubleParser(paramValue);
                    continue;
                }
                if (paramName.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(paramValue);
                    continue;
                }
                LogUtilities.UnknownNodeFoundMessage("Ocv", "2.2", paramName);
            }
            return true;
        }

        #region v3
        /// <summary>
        /// Loads 3.0 params. It is the 2.2 loader plus adjustable flags for inputs, and the
        /// get_results and included_params entries.
        /// </summary>
        private bool LoadXmlInputParams_30(XmlNodeList paramList)
        {
            int tipoSoglia = 0;
            foreach (XmlNode inputNode in paramList)
            {
                XmlElement xNode = (XmlElement)inputNode;
                XmlElement paranNameNode = (XmlElement)xNode.GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement paranValueNode = (XmlElement)xNode.GetElementsByTagName(InputParamValueNodeName).Item(0);

                XmlElement paranAdjustableNode = (XmlElement)xNode.GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

                string paramName = paranNameNode.InnerText;
                string paramValue = paranValueNode.InnerText;
                string adjustableParamValue = "";
                if (paranAdjustableNode != null)
                {
                    adjustableParamValue = paranAdjustableNode.InnerText;
                }

                if (paramName.Equals(PeakMinDistNodeNameInnerText))
                {
                    PEAK_MIN_DIST = Int32.Parse(paramValue);
                    if (paranAdjustableNode != null)
                    {
                        PeakMinDist_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }

                    continue;
                }
                if (paramName.Equals(ReversedNodeNameInnerText))
                {
                    NotGate = Convert.ToBoolean(paramValue);
                    if (paranAdjustableNode != null)
                    {
                        NotGate_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }

                    continue;
                }
                if (paramName.Equals(CoeffPercentileNodeNameInnerText))
                {
                    COEFF_PERCENTILE = ByteStreamUtilities.DoubleParser(paramValue);
                    if (paranAdjustableNode != null)
                    {
                        CoeffPercentile_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }

                    continue;
                }
                if (paramName.Equals(MinSizeClusterNodeNameInnerText))
                {
                    MIN_SIZE_CLUSTER = Int16.Parse(paramValue);
                    if (paranAdjustableNode != null)
                    {
                        MinSizeCluster_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }

                    continue;
                }
                if (paramName.Equals(CicliDilationNodeNameInnerText))
                {
                    CICLI_DILATION = Int16.Parse(paramValue);
                    if (paranAdjustableNode != null)
                    {
                        CicliDilationX_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }

                    continue;
                }
                if (paramName.Equals(TipoSogliaNodeNameInnerText))
                {
                    tipoSoglia = Int32.Parse(paramValue);
                    if (paranAdjustableNode != null)
                    {
                        TipoSogliaOcv_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }

                    continue;
                }
                if (paramName.Equals(SogliaManualeNodeNameInnerText))
                {
                    short s = short.Parse(paramValue);

                    // As in the older loaders, a tipo_soglia of 1 read earlier forces the manual
                    // threshold to 0 whatever value is stored.
                    if (tipoSoglia == 1)
                        SOGLIA_MANUALE = 0;
                    else
                        SOGLIA_MANUALE = s;

                    if (paranAdjustableNode != null)
                    {
                        SogliaManuale_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }
                    continue;
                }
                if (paramName.Equals(NumIstoNodeNameInnerText))
                {
                    NUM_ISTO = Int16.Parse(paramValue);
                    if (paranAdjustableNode != null)
                    {
                        NumIsto_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }

                    continue;
                }
                if (paramName.Equals(SogliaPerScartoCarattereInnerText))
                {
                    SOGLIA_PER_SCARTO_CARATTERE = Int16.Parse(paramValue);
                    if (paranAdjustableNode != null)
                    {
                        SogliaPerScartoCarattere_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }

                    continue;
                }
                if (paramName.Equals(SogliaPerScartoGlobaleInnerText))
                {
                    SOGLIA_PER_SCARTO_GLOBALE = Int16.Parse(paramValue);
                    if (paranAdjustableNode != null)
                    {
                        SogliaPerScartoGlobale_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }

                    continue;
                }
                if (paramName.Equals(ConnectedInputNodeNameInnerText))
                {
                    inputsPositions.Add(Int32.Parse(paramValue));
                    if (paranAdjustableNode != null)
                    {
                        // Input_Adjustable is set once per input_name node, so with several inputs
                        // the last node read decides its final value.
                        Input_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }

                    continue;
                }
                if (paramName.Equals(ShapeXNodeNameInnertext))
                {
                    TopLeftX = ByteStreamUtilities.DoubleParser(paramValue);
                    continue;
                }
                if (paramName.Equals(ShapeYNodeNameInnerText))
                {
                    TopLeftY = ByteStreamUtilities.DoubleParser(paramValue);
                    continue;
                }
                if (paramName.Equals(GetResultsNodeNameInnerText))
                {
                    // get_results is parsed with Convert.ToBoolean, so only True or False, in any
                    // case, is accepted, and any other text throws FormatException.
                    GetResults = Convert.ToBoolean(paramValue);
                    if (paranAdjustableNode != null)
                    {
                        GetResult_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }
                    continue;
                }
                if (paramName.Equals(IncludedParamsNodeNameInnerText))
                {
                    // Convert.ToByte parses decimal text from 0 to 255 and throws for anything
                    // else. The parsed byte then rewrites every ParamsList entry through
                    // SetParamsListFromBitMask.
                    byte includedParams = Convert.ToByte(paramValue);
                    SetParamsListFromBitMask(includedParams);
                    if (paranAdjustableNode != null)
                    {
                        IncludedParams_Adjustable = Convert.ToBoolean(adjustableParamValue);
                    }
                    else
                    {
                        LogUtilities.NodeNotFoundMessage("Ocv", paramName + InputParamAdjustableNodeName);
                    }
                    continue;
                }
                LogUtilities.UnknownNodeFoundMessage("Ocv", "3.0", paramName);
            }
            return true;
        }

        #endregion
        /// <summary>
        /// Builds five display strings: name, execution time, passed parts, failed parts and total
        /// parts, with passed and failed each followed by a rounded percentage.
        /// </summary>
        public string[] Statistics(CultureInfo culture)
        {
            ResourceManager rm = new ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", this.GetType().Assembly);

            string[] statisticsInfo = new string[5];

            double execTime = ExecutionTime;


            double percOk = 0, percKo = 0;
            // With no parts counted, both percentages stay 0 instead of being computed by dividing
            // by zero.
            if (PartCounter != 0)
            {
                // With 4 parts, 3 passed and 1 failed, the percentages are 75 and 25.
                // Convert.ToInt32 rounds halves to the even neighbor, so 12.5 shows as 12 and
                // 66.67 as 67.
                percOk = Convert.ToDouble(PartPassCounter) / Convert.ToDouble(PartCounter) * 100;
                percKo = Convert.ToDouble(PartFailCounter) / Convert.ToDouble(PartCounter) * 100;
            }

            statisticsInfo[0] = ToolName;
            // The time is formatted with two decimals in the current culture, so 3.14159 appears
            // as 3.14 ms, or with a comma where that culture uses one.
            statisticsInfo[1] = string.Format("{0:0.00}", execTime) + " ms";
            statisticsInfo[2] = PartPassCounter + " " + rm.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(percOk) + "% )";
            statisticsInfo[3] = PartFailCounter + " " + rm.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(percKo) + "% )";
            statisticsInfo[4] = PartCounter + " " + rm.GetString("inspParams_partUnits", culture);


            return statisticsInfo;
        }
        /// <summary>
        /// Rebuilds the ROI for a target version and keeps size and center. For 2.0 it creates a
        /// ROI without alpha and sets alpha to 0. For 2.1 and later it creates an alpha-capable ROI
        /// and copies the current alpha. Any other target, including those below 2.0, returns false
        /// and leaves ToolRoi unchanged.
        /// </summary>
        public bool ConvertVersion(string newVersion)
        {
            if (InspVersion.CompareVersions(newVersion, "2.0") == 0)
            {
                ROI toolRoi = SVSToolFactory.CreateToolRoi(this.toolType, false) as ROI;
                if (toolRoi == null)
                    return false;
                toolRoi.Alpha = 0.0;
                toolRoi.RifSize = this.ToolRoi.RifSize;
                toolRoi.RifCenterLocation = this.ToolRoi.RifCenterLocation;
                ToolRoi = toolRoi;
                return true;
            }
            else if (InspVersion.CompareVersions(newVersion, "2.1") >= 0)
            {
                ROI toolRoi = SVSToolFactory.CreateToolRoi(this.toolType, true) as ROI;
                if (toolRoi == null)
                    return false;
                toolRoi.Alpha = this.ToolRoi.Alpha;
                toolRoi.RifSize = this.ToolRoi.RifSize;
                toolRoi.RifCenterLocation = this.ToolRoi.RifCenterLocation;
                ToolRoi = toolRoi;
                return true;
            }
            return false;
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Starts from 0xFF and, for each ParamsList entry, sets or clears the bit that
        /// BitParamsTable assigns to its name. Bits with no ParamsList entry keep their starting
        /// state, and a ParamsList key missing from the table throws KeyNotFoundException.
        /// </summary>
        protected byte GetBitMaskFromParamsList()
        {
            byte mask = 0xFF;
            // Setto i bit di interesse secondo i valori nel dizionario
            foreach (KeyValuePair<string, bool> pair in ParamsList)
            {
                if (pair.Value)
                {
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
        /// Walks every key in BitParamsTable and writes the result of testing its bit, so all seven
        /// names end up present in ParamsList after the call, added if they were missing and
        /// overwritten otherwise.
        /// </summary>
        protected void SetParamsListFromBitMask(byte mask)
        {
            // Per ogni chiave controllo il bit secondo la mascher di bit passata
            foreach (string key in BitParamsTable.Keys)
            {
                ParamsList[key] = ByteStreamUtilities.MaskTest(mask, BitParamsTable[key]);
            }
        }
        #endregion

        /// <summary>
        /// Exposes the inherited ParamsList dictionary through the interface, returning the same
        /// instance, so callers that change it also change the mask that GetBitMaskFromParamsList
        /// produces.
        /// </summary>
        Dictionary<string, bool> SVSInspectionElement.ParamsList
        {
            get
            {
                return ParamsList;
            }
        }
    }
}
