/*
 * Serializes a majority logical tool's settings to and from a length-prefixed byte stream and an
 * XML element, reads its run results back from the stream, and formats its name, type and
 * pass/fail statistics as localized strings. Each stream and XML entry point takes a version
 * string and hands off to a per-version helper, so a writer and its reader must keep the same
 * field order for a given version. The parameter writer lays down a provisional length, writes the
 * fields, then patches the length with the bytes actually written, and the parameter reader checks
 * that same count. Included-parameter flags travel as a one-byte mask translated through
 * BitParamsTable into ParamsList, and the result readers compare the streamed name with ToolName,
 * so parameters must be loaded before results.
 */
using System;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;


using WPFResourceLibrary;
using VisionToolLibrary5;
using VisionToolLibrary5.Utils;
using WPFResourceLibrary.Shared;
using SVSToolException = InspManagerDLL.SYMENIAToolException;

namespace InspManagerDLL
{

	#region "Classe SVSLogicalMAJORITY"
	/// <summary>
	/// Questa classe implementa il tool di maggioranza per superclasse tool logico.
	/// </summary>
	public class SVSLogicalMAJORITY : LogicalMAJORITY, SVSInspectionElement
	{
		#region "Parametri di XML"
		/// <summary>
		/// XML element names for the tool node; "name" serves both as the tool's own name element
		/// and as the name child of each param element, so a descendant search by that tag can
		/// match either.
		/// </summary>
		private static string NameNodeName				= "name";
		private static string TypeNodeName				= "type";
		private static string ParamsNodeName			= "params";
		private static string InputParamNodeName		= "param";
		private static string InputParamNameNodeName	= "name";
		private static string InputParamValueNodeName	= "value";
		private static string InputParamAdjustableNodeName	= "adjustable";
		private static string NameAdjustableNodeName	= "name_adjustable";
		

		/// <summary>
		/// Texts that appear inside a param's name element and select which setting that param
		/// carries; the XML writers and loaders must use the same strings.
		/// </summary>
		private string ConnectedInputNodeNameInnerText	= "input_name";
		private string ScalarNodeNameInnerText			= "scalar";
		private string ShapeXNodeNameInnertext			= "shape_X";
		private string ShapeYNodeNameInnerText			= "shape_Y";
		private string GetResultsNodeNameInnerText		= "get_results";
		private string IncludedParamsNodeNameInnerText	= "included_params";
		#endregion

		/// <summary>
		/// Holds the size last computed by GetToolDim; it is recomputed on every call from ToolName
		/// and inputs as they are at that moment.
		/// </summary>
		private int TOOLDIM;
		/// <summary>
		/// Size of the leading length field; the length stored in the stream counts only the bytes
		/// after it.
		/// </summary>
		private int TOOLENDIM				= 4;
		private const int TOOLLENOFFSET		= 0;
		private int TOOLINPUTPARAMSNUMBER	= 10;		//	Numero di parametri letti/scritti nel singolo tool

		public SVSLogicalMAJORITY()
		{
			toolType = ToolType.T_MAJORITY;

			#region BIT FIELD
			// Bit values for the included-params mask, 0x01 for toolName and 0x02 for logicResult;
			// both mask helpers look keys up in this table, so a new optional parameter needs an
			// entry here.
			BitParamsTable = new Dictionary<string, byte>();
			BitParamsTable.Add("toolName", 0x01);
			BitParamsTable.Add("logicResult", 0x02);
			#endregion
		}

		/// <summary>
		/// Estimates the serialized size from the version, the UTF-8 byte length of ToolName and
		/// the number of inputs; versions below 2.1 yield 0. Example: version 2.5, a two-byte name
		/// and three inputs give 5+2+4+3+3+8 = 25, while version 3.0 with the same name and inputs
		/// gives 44, counting two bytes per input.
		/// </summary>
		public int GetToolDim(string version)
		{
			if(InspVersion.CompareVersions(version, "2.1") >= 0 && InspVersion.CompareVersions(version, "3.0") < 0)
			{
				TOOLDIM = 5												//	Lunghezza di tutto il singolo tool
						+ System.Text.Encoding.UTF8.GetBytes(ToolName).Length		//	Lunghezza del nome del tool
						+ 4												//	Lunghezza dello scalar
						+ 1												//	Byte che indica il numero di input presenti
						+ 1												//	Byte che indica quali input sono connessi
						+ 1												//	Byte numero di allowed inputs
						+ inputs.Count									//	Lunghezza di tutti gli allowed inputs collegati
						+ 4												//	Lunghezza del TopLeftX
						+ 4;											//	Lunghezza del TopLeftY
			}
			else if(InspVersion.CompareVersions(version, "3.0") >= 0)
			{
				TOOLDIM = 5														// Lunghezza di tutto il singolo tool
						+ System.Text.Encoding.UTF8.GetBytes(ToolName).Length	// Lunghezza del nome del tool
						+ 4														// Lunghezza Toolname_Adjustable
						+ 1														// Lunghezza dello scalar
						+ 2														// Input_Adjustable + Lunghezza numero di input
						+ 2														// Input_positions
						+ 4														// Lunghezza del <Y,N> GetResultsNode
						+ 2 * inputs.Count										// Lunghezza di tutti gli allowed inputs collegati
						+ 4														// Lunghezza del TopLeftX
						+ 4                                                     // Lunghezza del TopLeftY
						+ 5                                                     // Lunghezza del <Y,N> GetResults
						+ 5;													// Lunghezza del <Y,N> InludedParams
			}
			else
			{
				TOOLDIM = 0;
			}
			return TOOLDIM;
		}

		/// <summary>
		/// Returns one plus the number of inputs and caches it in TOOLINPUTPARAMSNUMBER; the
		/// version argument is not used. With three inputs the result is 4.
		/// </summary>
		public int GetInputParamsNumber(string version)
		{
			//	Il tool di maggioranza ha:
			// N input da passare alla scalar
			// Scalar
			// TopLeftX
			// TopLeftY
            TOOLINPUTPARAMSNUMBER = 1 + inputs.Count;
			

			return TOOLINPUTPARAMSNUMBER;
		}

		/// <summary>
		/// Writes the tool at offset and leaves offset just past its last byte: length field, type
		/// byte, name, then the version's parameter block. The size check compares the array's
		/// total length with GetToolDim, which returns 0 below version 2.1. A false result from the
		/// parameter writer is passed back; other failures throw.
		/// </summary>
		public bool GetParamsAsStream(ref byte[] stream, ref int offset, string version)
		{
			// Verifica validita' parametri ed offset richiesto
			if ((stream == null) || (stream.Length < GetToolDim(version)))
			{
				// Errore-> lanciare exception!!
				throw new SVSToolException("", ToolType);
			}
			//	Salvo l'offset all'inizio del TOOL
			int dummy = offset;

			//	 Scrittura lunghezza Tool
			if (!ByteStreamUtilities.WriteUInt32LI(Convert.ToUInt32(GetToolDim(version)), ref stream, ref offset))
			{
				throw new SVSToolException("", ToolType);
			}
			// The type byte lets SetParamsFromStream reject a block that belongs to another tool
			// type.
			stream[offset++] = Convert.ToByte(ToolType.T_MAJORITY);				// tipologia tool

			// Scrittura nome del tool
            if (!ByteStreamUtilities.WriteString(ToolName, ref stream, ref offset,version))
				{
					throw new SVSToolException("", ToolType);
				}

			#region INPUT PARAMS
			bool paramsWritten = false;
            	
			// Versions below 3.0, including those below 2.1, use the older layout; the choice must
			// match the one SetParamsFromStream makes for the same version string.
			if(InspVersion.CompareVersions(version, "3.0") < 0)
			{	//	Caso con version < 3.0
				paramsWritten = WriteToolInputParams_21(ref stream, ref offset);
			}
			else
			{	//	Caso con version >= 3.0
				paramsWritten = WriteToolInputParams_30(ref stream, ref offset);
			}
			if (!paramsWritten)
			{
				return false;
			}
			#endregion

			#region TOOL LENGTH
			//	Aggiornamento della lunghezza della Stream con la reale dimensione
			int deltaLen = offset - dummy - TOOLENDIM;
			// The provisional length from GetToolDim is replaced by the count of bytes written
			// after the length field; a copy of the start offset is used so offset itself stays at
			// the end of the tool. Example: starting at 100 and ending at 140 stores 36.
			int offsetLen = dummy;
			if (!ByteStreamUtilities.WriteInt32LI(deltaLen, ref stream, ref offsetLen))
			{
				throw new SVSToolException("", ToolType);
			}
			#endregion

			return true;
		}

        /// <summary>
        /// Writes the 3.0 block in this order: name flag, scalar as one byte, input flag, connected
        /// count, one index byte per input found in allowedInputs, TopLeftX and TopLeftY as whole
        /// numbers, results flag, results value, included-params flag and the mask.
        /// ReadToolInputParams_30 reads the same order, so both must change together.
        /// Convert.ToByte throws OverflowException when scalar is outside 0 to 255.
        /// </summary>
        private bool WriteToolInputParams_30(ref byte[] stream, ref int offset)
        {
            // Verifica validita' parametri
            if (stream == null)
            {
                throw new SVSToolException("", ToolType);
            }

			//	Scrittura Toolname_Adjustable
			if (!ByteStreamUtilities.BSWrite(Name_Adjustable, ref stream, ref offset))
			{
				throw new SVSToolException("", ToolType);
			}
			
			//	Scrittura Scalar
			if (!ByteStreamUtilities.BSWrite(Convert.ToByte(scalar), ref stream, ref offset))
			{
				throw new SVSToolException("", ToolType);
			}
			
			//	Scrittura Input_adjustable
			if (!ByteStreamUtilities.BSWrite(Input_Adjustable, ref stream, ref offset))
			{
				throw new SVSToolException("", ToolType);
			}
			
			//	Scrittura Numero degli input effettivamente utilizzati
			if (!ByteStreamUtilities.BSWrite((byte)CountAllowedInputs(), ref stream, ref offset))
			{
				throw new SVSToolException("", ToolType);
			}
			// Only inputs found in allowedInputs write an index, and the count byte written above
			// counts only those.
			foreach (LogicalTool input in inputs)
			{
				if (allowedInputs.Contains(input))
				{
					// The index written is the input's position in allowedInputs, not in inputs;
					// the reader keeps it in inputsPositions as that position.
					if (!ByteStreamUtilities.BSWrite((byte)allowedInputs.IndexOf(input), ref stream, ref offset))
					{
						throw new SVSToolException("", ToolType);
					}
				}
			}

			//	Scrittura shapeX
			if (!ByteStreamUtilities.BSWrite((int)TopLeftX, ref stream, ref offset))
			{
				throw new SVSToolException("", ToolType);
			}
			//	Scrittura shapeY
			if (!ByteStreamUtilities.BSWrite((int)TopLeftY, ref stream, ref offset))
			{
				throw new SVSToolException("", ToolType);
			}

			//	Scrittura GetResult_Adjustable
			if (!ByteStreamUtilities.BSWrite(GetResult_Adjustable, ref stream, ref offset))
			{
				throw new SVSToolException("", ToolType);
			}

			//	Scrittura GetResults
			if (!ByteStreamUtilities.BSWrite(GetResults, ref stream, ref offset))
			{
				throw new SVSToolException("", ToolType);
			}
			
			//	IncludedParams_Adjustable
			if (!ByteStreamUtilities.BSWrite(IncludedParams_Adjustable, ref stream, ref offset))
			{
				throw new SVSToolException("", ToolType);
			}
			
			//	IncludeParams
			if (!ByteStreamUtilities.BSWrite(GetBitMaskFromParamsList(), ref stream, ref offset))
			{
				throw new SVSToolException("", ToolType);
			}

			return true;
        }

        /// <summary>
        /// Writes the pre-3.0 block: scalar byte, count of all inputs, one allowedInputs index byte
        /// per input, then TopLeftX and TopLeftY as integers. An input absent from allowedInputs
        /// throws, since the count byte already includes it and skipping it would leave the reader
        /// expecting one more index. Bytes go straight into the array, so an offset past its end
        /// raises IndexOutOfRangeException.
        /// </summary>
        private bool WriteToolInputParams_21(ref byte[] stream, ref int offset)
		{
			// Verifica validita' parametri
			if (stream == null)
			{
				throw new SVSToolException("", ToolType);
			}

			// Scrittura valore di scalar
			stream[offset++] = Convert.ToByte(scalar);
			// Scrittura numero di input effettivamente utilizzati
			stream[offset++] = Convert.ToByte(inputs.Count);
			foreach (LogicalTool input in inputs)
			{
				if (allowedInputs.Contains(input))
				{
					int numInput = allowedInputs.IndexOf(input);
					// Scrittura indice input
					stream[offset++] = Convert.ToByte(numInput);
				}
				else
				{
					// ERRORE!!
					throw new SVSToolException("", ToolType);
				}
			}

			// Scrittura della posizione del punto top left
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
		/// Reads a block written by GetParamsAsStream for the same version, assigning ToolName and
		/// the parameter fields as it goes and leaving offset after the block; a later exception
		/// therefore leaves the tool partly updated. The stored length is checked only at the end
		/// against the bytes consumed after the length field, so a block that started at 100 and
		/// ended at 140 must carry 36.
		/// </summary>
		public bool SetParamsFromStream(ref byte[] stream, ref int offset, string version)
		{
			// Verifica validita' parametri ed offset richiesto
			if (stream == null)
			{
				// Errore-> lanciare exception!!
				throw new SVSToolException("", ToolType);
			}

			//	Memorizzo offset iniziale
			int offsetStart = offset;

			#region Tool length
			//	Lettura lunghezza campo Tool in Bytestream
			int toolLength = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out toolLength, ref stream, ref offset))
			{
				throw new SVSToolException("", ToolType);
			}
			#endregion

			#region Match with type of tool
			//	Verifica corrispotività tipi di tool
			if (Convert.ToInt32(stream[offset++]) != (int)ToolType.T_MAJORITY)
			{
				throw new SVSToolException("", ToolType);
			}
			#endregion

			#region Tool name
			//	Lettura del nome del nome del tool
			string toolName = "";
			if (!ByteStreamUtilities.ReadString(out toolName, ref stream, ref offset))
			{
				// Errore-> lanciare exception!!
				throw new SVSToolException("", ToolType);
			}
			// The streamed name replaces ToolName, which the result readers later compare against.
			this.ToolName = toolName;
			#endregion

            #region INPUT PARAMS
            bool statusInputRead = false;

			// This choice must match the writer's for the same version string, since the two
			// layouts differ in field widths and order.
			if(InspVersion.CompareVersions(version, "3.0") < 0)
			{	//	version < 3.0
				statusInputRead = ReadToolInputParams_21(ref stream, ref offset);
			}
			else
			{	//	version >= 3.0
				statusInputRead = ReadToolInputParams_30(ref stream, ref offset);
			}
			if (!statusInputRead)
			{
				return false;
			}
			#endregion

			#region	Verifica lunghezza effettiva dei dati letti in stream e confronto con "Tool length"
			if ((offset - offsetStart - TOOLENDIM) != toolLength)
			{
				throw new SVSToolException("", ToolType);
			}
			#endregion

			return true;
        }

        /// <summary>
        /// Reads the fields in the order WriteToolInputParams_30 writes them. Inputs are kept only
        /// as allowedInputs positions in inputsPositions, which is cleared first so a reload
        /// replaces earlier entries; no tool references are resolved here. The results value goes
        /// straight into the getResults field, and the final mask byte is expanded into ParamsList
        /// through BitParamsTable.
        /// </summary>
        private bool ReadToolInputParams_30(ref byte[] stream, ref int offset)
        {
            // Verifica validita' parametri
            if (stream == null)
            {
                throw new SVSToolException("", ToolType);
            }

            //	Lettura parametro "Toolname_Adjustable"
			if (!ByteStreamUtilities.BSRead(out Name_Adjustable, ref stream, ref offset))
			{
				throw new SVSToolException("", ToolType);
			}

			// Lettura parametro "Scalar"
			byte tmpScalar;
			if (!ByteStreamUtilities.BSRead(out tmpScalar, ref stream, ref offset))
			{
				throw new SVSToolException("", ToolType);
			}
			this.scalar = tmpScalar;

			//	Lettura parametro "Input_Adjustable"
			if (!ByteStreamUtilities.BSRead(out Input_Adjustable, ref stream, ref offset))
			{
				throw new SVSToolException("", ToolType);
			}

			// Lettura numero degli input effettivamente utilizzati
			byte numInputs;
			if (!ByteStreamUtilities.BSRead(out numInputs, ref stream, ref offset))
			{
				throw new SVSToolException("", ToolType);
			}
			inputsPositions.Clear();
			for (int i = 0; i < numInputs; i++)
			{
				byte numInput;
				if (!ByteStreamUtilities.BSRead(out numInput, ref stream, ref offset))
				{
					throw new SVSToolException("", ToolType);
				}
				
				inputsPositions.Add(Convert.ToInt32(numInput));
			}

			// Lettura coordinate punto top left
			int tmpTopLeftX = 0;
			if (!ByteStreamUtilities.BSRead(out tmpTopLeftX, ref stream, ref offset))
			{
				throw new SVSToolException("", ToolType);
			}
			TopLeftX = tmpTopLeftX;

			int tmpTopLeftY = 0;
			if (!ByteStreamUtilities.BSRead(out tmpTopLeftY, ref stream, ref offset))
			{
				throw new SVSToolException("", ToolType);
			}
			TopLeftY = tmpTopLeftY;

			//	Lettura parametro "GetResult_Adjustable"
			if (!ByteStreamUtilities.BSRead(out GetResult_Adjustable, ref stream, ref offset))
			{
				throw new SVSToolException("", ToolType);
			}
			
			//	Lettura parametro "GetResults"
			if (!ByteStreamUtilities.BSRead(out getResults, ref stream, ref offset))
			{
				throw new SVSToolException("", ToolType);
			}
			
			//	Lettura parametro "IncludedParams_Adjustable"
			if (!ByteStreamUtilities.BSRead(out IncludedParams_Adjustable, ref stream, ref offset))
			{
				throw new SVSToolException("", ToolType);
			}
			
			// Lettura parametro "IncludedParams"
			byte paramsList;
			if (!ByteStreamUtilities.BSRead(out paramsList, ref stream, ref offset))
			{
				throw new SVSToolException("", ToolType);
			}
			SetParamsListFromBitMask(paramsList);

			return true;
        }

        /// <summary>
        /// Reads the pre-3.0 block: scalar and input count as single bytes, so each is 0 to 255,
        /// that many position bytes, then the two corner coordinates. Raw array indexing means a
        /// short stream ends in IndexOutOfRangeException rather than the tool exception.
        /// </summary>
        private bool ReadToolInputParams_21(ref byte[] stream, ref int offset)
		{
			// Verifica validita' parametri
			if (stream == null)
			{
				throw new SVSToolException("", ToolType);
			}

			// Lettura valore di scalar
            scalar = Convert.ToInt32(stream[offset++]);
			
			// Lettura numero degli input effettivamente utilizzati
            int numInputs = Convert.ToInt32(stream[offset++]);
			inputsPositions.Clear();
			for (int i = 0; i < numInputs; i++)
			{
				// Lettura numero input
                inputsPositions.Add(Convert.ToInt32(stream[offset++]));
			}

			// Lettura coordinate punto top left
			int tmpTopLeftX = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out tmpTopLeftX, ref stream, ref offset))
			{
				throw new SVSToolException("", ToolType);
			}
			TopLeftX = tmpTopLeftX;

			int tmpTopLeftY = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out tmpTopLeftY, ref stream, ref offset))
			{
				throw new SVSToolException("", ToolType);
			}
			TopLeftY = tmpTopLeftY;

			return true;
		}

        /// <summary>
        /// Reads a result block: length (read but not compared), type byte, tool name, one byte
        /// passed over, then the integer result into IntResult. The name must equal the current
        /// ToolName, so parameters must already be loaded; the version argument is not used.
        /// </summary>
        public bool SetResultFromStream(ref byte[] stream, ref int offset, string version)
		{
			// Verifica validita' parametri ed offset richiesto
			if (stream == null)
			{
				// Errore-> lanciare exception!!
				throw new SVSToolException("", ToolType);
			}

			//	lettura lunghezza stream
			int toolLength = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out toolLength, ref stream, ref offset))
			{
				throw new SVSToolException("", ToolType);
			}

			//	Verifica congruenza tipi di tool
			if (Convert.ToInt32(stream[offset++]) != (int)ToolType.T_MAJORITY)
			{
				// errore
				throw new SVSToolException("", ToolType);
			}

			#region Tool name
			//	Lettura nome del tool
			string toolName = "";
			if (!ByteStreamUtilities.ReadString(out toolName, ref stream, ref offset))
			{
				// Errore-> lanciare exception!!
				throw new SVSToolException("", ToolType);
			}
			
			//	Verifica congruenza con tool corrente
			if (!toolName.Equals(ToolName))
			{
				// Errore-> lanciare exception!!
				throw new SVSToolException("", ToolType);
			}
			#endregion

			// This byte is skipped without being read; the result value starts right after it.
			offset = offset + 1;

			#region Risultato del tool
			// Lettura risultato
			int intRes = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out intRes, ref stream, ref offset))
			{
				throw new SVSToolException("", ToolType);
			}
			IntResult = intRes;
			#endregion

			return true;
		}

        /// <summary>
        /// Reads a fast result block, which has no length field and starts directly with the type
        /// byte: type, name, integer result, then execution time as a double. From version 3.0 the
        /// part counters follow in the stream; earlier versions update them here from the result
        /// instead.
        /// </summary>
        public bool SetFastResultFromStream(ref byte[] stream, ref int offset, string version)
        {
            // Verifica validita' parametri ed offset richiesto
            if (stream == null)
            {
                // Errore-> lanciare exception!!
                throw new SVSToolException("", ToolType);
            }
            //	Verifica corrispotività tipi di tool
            if (Convert.ToInt32(stream[offset++]) != (int)ToolType.T_MAJORITY)
            {
                throw new SVSToolException("", ToolType);
            }

			#region Tool name
			//	Lettura del nome del nome del tool
			string toolName = "";
            if (!ByteStreamUtilities.ReadString(out toolName, ref stream, ref offset))
            {
                // Errore-> lanciare exception!!
                throw new SVSToolException("", ToolType);
            }
            //	Verifica congruenza con tool corrente
            if (!toolName.Equals(ToolName))
            {
                // Errore-> lanciare exception!!
                throw new SVSToolException("", ToolType);
            }
			#endregion

			#region Fast result del tool
			int intRes = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out intRes, ref stream, ref offset))
			{
				throw new SVSToolException("", ToolType);
			}
			IntResult = intRes;
			#endregion

			#region Tool time
			double doubleRes = 0.0;
            if (!ByteStreamUtilities.ReadDoubleLI(out doubleRes, ref stream, ref offset))
            {
                throw new SVSToolException("", ToolType);
            }
            ExecutionTime = doubleRes;
			#endregion
			
			if (InspVersion.CompareVersions(version, "3.0") >= 0)
			{
				return ReadFastResult_30(ref stream, ref offset);
			}
			else
            {
				// Before 3.0 each call counts one part, a result of 0 as a pass and anything else
				// as a fail. Example: results 0, 3, 0 over three calls give 3 parts, 2 passes and
				// 1 fail.
				PartCounter++;
				if (IntResult == 0)
					PartPassCounter++;
				else
					PartFailCounter++;
				return true;
			}
		}

		/// <summary>
		/// Reads three consecutive integers into PartCounter, PartPassCounter and PartFailCounter,
		/// replacing any local counts; offset must point just past the execution time of the fast
		/// result block.
		/// </summary>
		public bool ReadFastResult_30(ref byte[] stream, ref int offset)
		{
			if (!ByteStreamUtilities.ReadInt32LI(out PartCounter, ref stream, ref offset))
			{
				throw new SVSToolException("", ToolType);
			}
			if (!ByteStreamUtilities.ReadInt32LI(out PartPassCounter, ref stream, ref offset))
			{
				throw new SVSToolException("", ToolType);
			}
			if (!ByteStreamUtilities.ReadInt32LI(out PartFailCounter, ref stream, ref offset))
			{
				throw new SVSToolException("", ToolType);
			}
			return true;
        }

        #region XML I/O
        /// <summary>
        /// Picks the XML writer by version: below 2.1 the 1.0 writer, which always returns false;
        /// 2.1 up to and including 2.2 the 2.0 layout; 3.0 and above the 3.0 layout. A version
        /// after 2.2 and below 3.0 falls through and returns false with the node untouched.
        /// </summary>
        public bool GetParamsAsXmlNode(ref XmlDocument xmlDocument, ref XmlElement bToolNode, string version)
        {
            if (InspVersion.CompareVersions(version, "2.1") < 0)
                return GetParamsAsXmlNode_10(ref xmlDocument, ref bToolNode);
            if (InspVersion.CompareVersions(version, "2.2") <= 0)
                return GetParamsAsXmlNode_20(ref xmlDocument, ref bToolNode);
            if (InspVersion.CompareVersions(version, "3.0") >= 0)
                return GetParamsAsXmlNode_30(ref xmlDocument, ref bToolNode);

            return false;
        }

        public bool GetParamsAsXmlNode_10(ref XmlDocument xmlDocument, ref XmlElement aToolNode)
        {
            return false;
        }

		/// <summary>
		/// Builds type, name and a params element holding one input_name param per input found in
		/// allowedInputs, valued with its allowedInputs position, then scalar, shape_X and shape_Y.
		/// Inputs not in allowedInputs are left out, and the shape params carry Input_Adjustable as
		/// their adjustable value.
		/// </summary>
		public bool GetParamsAsXmlNode_20(ref XmlDocument xmlDocument, ref XmlElement aToolNode)
		{
			// Verifica validita' parametri
			if (xmlDocument == null || aToolNode == null)
			{
				throw new SVSToolException("", ToolType);
			}

			// Clearing first lets the same element be rewritten without duplicate children;
			// RemoveAll also strips the element's attributes.
			if (aToolNode.ChildNodes.Count != 0)
			{
				aToolNode.RemoveAll();
			}

			// elemento tipo tool
			XmlElement typeElem = xmlDocument.CreateElement(TypeNodeName);
			// SetParamsFromXmlNode does not read this type element back.
			typeElem.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
			aToolNode.AppendChild(typeElem);

			// elemento nome tool
			XmlElement nameElem = xmlDocument.CreateElement("name");
			nameElem.InnerText = _toolName;
			aToolNode.AppendChild(nameElem);

			// elemento parametri tool
			XmlElement paramNode = xmlDocument.CreateElement(ParamsNodeName);
			aToolNode.AppendChild(paramNode);

			// parametri tool: tool di ingresso
			foreach (LogicalTool tool in inputs)
			{
				if (allowedInputs.Contains(tool))
				{
					int idx = allowedInputs.IndexOf(tool);
					XmlElement param = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText, Convert.ToString(idx));
					paramNode.AppendChild(param);
				}
			}

			// scalar
			XmlElement scalarParam = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ScalarNodeNameInnerText, Convert.ToString(scalar));
			paramNode.AppendChild(scalarParam);

			XmlElement shapeX = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, Convert.ToString(base.TopLeftX), Convert.ToString(this.Input_Adjustable));
			paramNode.AppendChild(shapeX);

			XmlElement shapeY = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, Convert.ToString(base.TopLeftY), Convert.ToString(this.Input_Adjustable)); ;
			paramNode.AppendChild(shapeY);

			return true;
		}

        /// <summary>
        /// Same structure as the 2.0 writer plus a name_adjustable element after the name, the
        /// adjustable flag on each input_name param rather than on the shape params, and
        /// get_results and included_params params. The mask is written as its decimal value and
        /// flags as True or False, which LoadXmlInputParams_30 parses back with Convert.ToBoolean
        /// and Convert.ToByte.
        /// </summary>
        public bool GetParamsAsXmlNode_30(ref XmlDocument xmlDocument, ref XmlElement aToolNode)
        {
            // Verifica validita' parametri
            if (xmlDocument == null || aToolNode == null)
            {
                throw new SVSToolException("", ToolType);
            }
            if (aToolNode.ChildNodes.Count != 0)
            {
                aToolNode.RemoveAll();
            }
            // elemento tipo tool
            XmlElement typeElem = xmlDocument.CreateElement(TypeNodeName);
            typeElem.InnerText = ParamsTable.GetToolTypeAsString(ToolType);
            aToolNode.AppendChild(typeElem);
            // elemento nome tool
            XmlElement nameElem = xmlDocument.CreateElement(NameNodeName);
            nameElem.InnerText = _toolName;
            aToolNode.AppendChild(nameElem);
			// elemento nome tool_adjustable
			XmlElement nameAdjustableElem = xmlDocument.CreateElement(NameAdjustableNodeName);
			nameAdjustableElem.InnerText = Name_Adjustable.ToString();
			aToolNode.AppendChild(nameAdjustableElem);
            // elemento parametri tool
            XmlElement paramNode = xmlDocument.CreateElement(ParamsNodeName);
            aToolNode.AppendChild(paramNode);
            // parametri tool: tool di ingresso
            foreach (LogicalTool tool in inputs)
            {
                if (allowedInputs.Contains(tool))
                {
                    int idx = allowedInputs.IndexOf(tool);
                    XmlElement param = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText, Convert.ToString(idx), Convert.ToString(this.Input_Adjustable));
                    paramNode.AppendChild(param);
                }
            }
            // scalar
            XmlElement scalarParam = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ScalarNodeNameInnerText, Convert.ToString(scalar));
            paramNode.AppendChild(scalarParam);
            // shapeX
            XmlElement shapeX = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, Convert.ToString(base.TopLeftX));
            paramNode.AppendChild(shapeX);
            // shapeY
            XmlElement shapeY = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, Convert.ToString(base.TopLeftY));
            paramNode.AppendChild(shapeY);
            // Get results
            XmlElement getResultsParam = ByteStreamUtilities.CreateInputParamNode(xmlDocument, GetResultsNodeNameInnerText, Convert.ToString(GetResults), Convert.ToString(GetResult_Adjustable));
            paramNode.AppendChild(getResultsParam);
			// Included params
			XmlElement includedParamsParam = ByteStreamUtilities.CreateInputParamNode(xmlDocument, IncludedParamsNodeNameInnerText, Convert.ToString(GetBitMaskFromParamsList()), Convert.ToString(IncludedParams_Adjustable));
			paramNode.AppendChild(includedParamsParam);
            
			return true;
        }

        /// <summary>
        /// Loads settings written by GetParamsAsXmlNode. ToolName comes from the first descendant
        /// element called name; since each param also has a name child, this relies on the tool's
        /// own name element preceding params, as the writers place it, and with no name element at
        /// all reading InnerText throws NullReferenceException. ToolName and, from 3.0,
        /// Name_Adjustable are set before the version check, so a version after 2.2 and below 3.0
        /// returns false with those already changed.
        /// </summary>
        public bool SetParamsFromXmlNode(ref XmlElement bToolNode, string version)
        {
            if (bToolNode == null)
            {
                throw new SVSToolException("", ToolType);
            }
            // Nodo nome tool
            XmlElement nameNode = (XmlElement)bToolNode.GetElementsByTagName(NameNodeName).Item(0);
            ToolName = nameNode.InnerText;

			if (InspVersion.CompareVersions(version, "3.0") >= 0)
			{
				XmlElement name_adjustableNode = (XmlElement)bToolNode.GetElementsByTagName(NameAdjustableNodeName).Item(0);
				if (name_adjustableNode != null)
					Name_Adjustable = Convert.ToBoolean(name_adjustableNode.InnerText);
				else
					LogUtilities.NodeNotFoundMessage("MAJORITY", NameAdjustableNodeName);
			}
			// Nodo parametri
			XmlElement paramNode = (XmlElement)bToolNode.GetElementsByTagName(ParamsNodeName).Item(0);
            // Collects every param descendant of the first params element in document order; the
            // loaders apply them in that order.
            XmlNodeList paramList = paramNode.GetElementsByTagName(InputParamNodeName);


            // Versions up to 2.2, including those below 2.1, use the 2.0 loader.
            if (InspVersion.CompareVersions(version, "2.2") <= 0)
				return LoadXmlInputParams_20(paramList);

			if (InspVersion.CompareVersions(version, "3.0") >= 0)
				return LoadXmlInputParams_30(paramList);
           
            return false;
        }

		/// <summary>
		/// Applies each param by its name text. Input positions are appended to inputsPositions
		/// without clearing it, so positions already present stay ahead of the new ones.
		/// Int32.Parse and DoubleParser handle the numbers, so malformed values throw, and a param
		/// lacking its name or value child throws NullReferenceException. Unknown names are logged
		/// and skipped.
		/// </summary>
		private bool LoadXmlInputParams_20(XmlNodeList paramList)
		{
			foreach (XmlNode xmlParamNode in paramList)
			{
				XmlElement paramElem = (XmlElement)xmlParamNode;
				// Nodo nome parametro
				XmlElement paramName = (XmlElement)paramElem.GetElementsByTagName(InputParamNameNodeName).Item(0);
				// Nodo valore
				XmlElement paramValue = (XmlElement)paramElem.GetElementsByTagName(InputParamValueNodeName).Item(0);

				string parName = paramName.InnerText;
				string parVal = paramValue.InnerText;

				if (parName.Equals(ConnectedInputNodeNameInnerText))
				{
					inputsPositions.Add(Int32.Parse(parVal));
				}
				else if (parName.Equals(ScalarNodeNameInnerText))
				{
					scalar = Int32.Parse(parVal);
				}
				else if (parName.Equals(ShapeXNodeNameInnertext))
				{
					TopLeftX = ByteStreamUtilities.DoubleParser(parVal);
				}
				else if (parName.Equals(ShapeYNodeNameInnerText))
				{
					TopLeftY = ByteStreamUtilities.DoubleParser(parVal);
				}
				else
				{
					LogUtilities.UnknownNodeFoundMessage("MAJORITY", "2.1", parName);
				}
			}
			return true;
		}

		/// <summary>
		/// Handles the same names as the 2.0 loader plus get_results and included_params, reading
		/// an optional adjustable child per param and logging its absence for the three params that
		/// use it. Every input_name param reassigns Input_Adjustable, so the last one read decides
		/// it. The included_params value must be a decimal from 0 to 255 or Convert.ToByte throws;
		/// it is then expanded into ParamsList.
		/// </summary>
		private bool LoadXmlInputParams_30(XmlNodeList paramList)
		{
			foreach (XmlNode xmlParamNode in paramList)
			{   
				// Nodo nome parametro
				XmlElement paramName = (XmlElement)((XmlElement)xmlParamNode).GetElementsByTagName(InputParamNameNodeName).Item(0);
				// Nodo valore
				XmlElement paramValue = (XmlElement)((XmlElement)xmlParamNode).GetElementsByTagName(InputParamValueNodeName).Item(0);
				// Adjustale del parametro
				XmlElement paramAdjustable = (XmlElement)((XmlElement)xmlParamNode).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

				string parName = paramName.InnerText;
				string parVal = paramValue.InnerText;
				string parAdj = "";
				if (paramAdjustable != null)
				{
					parAdj = paramAdjustable.InnerText;
				}

				if (parName.Equals(ConnectedInputNodeNameInnerText))
				{
					this.inputsPositions.Add(Int32.Parse(parVal));
					if (paramAdjustable != null)
						this.Input_Adjustable = Convert.ToBoolean(parAdj);
					else
						LogUtilities.NodeNotFoundMessage("MAJORITY", parName + InputParamAdjustableNodeName);
				}
				else if (parName.Equals(ScalarNodeNameInnerText))
				{
					scalar = Int32.Parse(parVal);
				}
				else if (parName.Equals(ShapeXNodeNameInnertext))
				{
					TopLeftX = ByteStreamUtilities.DoubleParser(parVal);
				}
				else if (parName.Equals(ShapeYNodeNameInnerText))
				{
					TopLeftY = ByteStreamUtilities.DoubleParser(parVal);
				}
				else if (parName.Equals(GetResultsNodeNameInnerText))
				{
					GetResults = Convert.ToBoolean(parVal);
					if (paramAdjustable != null)
						GetResult_Adjustable = Convert.ToBoolean(parAdj);
					else
						LogUtilities.NodeNotFoundMessage("MAJORITY", parName + InputParamAdjustableNodeName);
				}
				else if (parName.Equals(IncludedParamsNodeNameInnerText))
				{
					byte paramsList = Convert.ToByte(parVal);
					SetParamsListFromBitMask(paramsList);
					if (paramAdjustable != null)
						IncludedParams_Adjustable = Convert.ToBoolean(parAdj);
					else
						LogUtilities.NodeNotFoundMessage("MAJORITY", parName + InputParamAdjustableNodeName);
				}
				else
				{
					LogUtilities.UnknownNodeFoundMessage("MAJORITY", "3.0", parName);
				}                
			}
			return true;
        }
        #endregion

        #region Inspection Status
        /// <summary>
        /// Returns two strings: the tool name, and a localized label followed by the localized tool
        /// type, whose ParamsTable text is used as the resource key. A new ResourceManager is
        /// created on each call; a missing key yields null from GetString, which concatenation
        /// turns into empty text.
        /// </summary>
        public string[] ToStringArray(CultureInfo culture)
        {
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", GetType().Assembly);
            return new string[]{ToolName,
                                rm.GetString("inspParams_toolType",culture) + " " + rm.GetString(ParamsTable.GetToolTypeAsString(ToolType), culture)};
        }

        /// <summary>
        /// The statistics flag is ignored; both overloads give the same two strings.
        /// </summary>
        public string[] ToStringArray(CultureInfo culture, bool statistics)
        {
            return ToStringArray(culture);
        }

        /// <summary>
        /// Returns five strings: name, execution time with two decimals and ms, pass count with
        /// percentage, fail count with percentage, and total parts. Percentages stay 0 when
        /// PartCounter is 0, avoiding a division by zero; otherwise Convert.ToInt32 rounds them to
        /// the nearest integer, so 2 passes and 1 fail out of 3 show 67% and 33%. The time uses
        /// String.Format without a provider, so its decimal separator follows the current culture,
        /// not the culture argument.
        /// </summary>
        public string[] Statistics(CultureInfo culture)
        {
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", GetType().Assembly);

            string[] statistics = new String[5];
            double toolTime = ExecutionTime;
            double passPerc = 0;
            double failPerc = 0;

            if (PartCounter != 0)
            {
                passPerc = (Convert.ToDouble(PartPassCounter) / Convert.ToDouble(PartCounter)) * 100;
                failPerc = (Convert.ToDouble(PartFailCounter) / Convert.ToDouble(PartCounter)) * 100;
            }

            statistics[0] = ToolName;
            statistics[1] = String.Format("{0:0.00}", toolTime) + " ms";
            statistics[2] = PartPassCounter + " " + rm.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(passPerc) + "% )";
            statistics[3] = PartFailCounter + " " + rm.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(failPerc) + "% )";
            statistics[4] = PartCounter + " " + rm.GetString("inspParams_partUnits", culture);
            return statistics;
        }
        #endregion

		#region Version Manager
		public string[] TALRONOR_Flags
		{
			set // Not Implemented
			{
			}
			get
			{
				return new string[0];
			}
		}

		/// <summary>
		/// Only reports whether newVersion is 2.1 or later; no field is changed.
		/// </summary>
		public bool ConvertVersion(String newVersion)
		{
			if (InspVersion.CompareVersions(newVersion, "2.1") >= 0)
				return true;
			return false;
		}
		#endregion

		#region Bit mask

		/// <summary>
		/// Tabella dei valori dei bit per ogni parametro del tool
		/// </summary>
		protected Dictionary<String, byte> BitParamsTable;

		//	<OVERRIDE>
		/// <summary>
		/// dizionario name - valore di flag
		/// </summary>
		Dictionary<String, bool> SVSInspectionElement.ParamsList
		{
			get { return base.ParamsList; }
		}
		//	</OVERRIDE>

		/// <summary>
		/// Restituisce la maschera considerando anche gli altri parametri facoltativi.
		/// </summary>
		protected byte GetBitMaskFromParamsList()
		{
			// Starting from 0xFF means bits not named by any ParamsList key are written as 1.
			// Every key in ParamsList must exist in BitParamsTable or the lookup throws
			// KeyNotFoundException. Example: toolName true and logicResult false give 0xFD.
			byte mask = 0xFF;
			foreach (KeyValuePair<String, bool> item in ParamsList)
			{
				if (item.Value == true)
					ByteStreamUtilities.MaskSet(ref mask, BitParamsTable[item.Key]);
				else
					ByteStreamUtilities.MaskUnSet(ref mask, BitParamsTable[item.Key]);
			}
			return mask;
		}

		/// <summary>
		/// Setta ParamsList considerando la maschera ricevuta.
		/// </summary>
		protected void SetParamsListFromBitMask(byte mask)
		{
			// Writes an entry for every BitParamsTable key, adding keys ParamsList lacks; mask
			// bits without a key are ignored. Example: 0xFD sets toolName to true and logicResult
			// to false.
			foreach (String key in BitParamsTable.Keys)
			{
				ParamsList[key] = ByteStreamUtilities.MaskTest(mask, BitParamsTable[key]);
			}
		}
		#endregion
	}
	#endregion
}
