/*
 * Saves and loads the settings and results of an edge-counting inspection tool in several layouts,
 * each picked by a version string. Parameters go to and from a versioned binary stream and an XML
 * subtree; full and fast results come from binary streams. Each public entry point compares the
 * version with InspVersion.CompareVersions and hands off to a private writer or reader for that
 * layout. A writer and its matching reader keep the same field order, so they must be changed
 * together. The region is stored either as a rectangle plus one of four directions or as a region
 * with its own angle, and ConvertVersion switches between the two. A nine-entry bit table links
 * ParamsList keys to the 16-bit included-parameters mask used by the 3.0 layouts.
 */
using System;
using System.Drawing;
using VisionToolLibrary5;
using VisionToolLibrary5.Utils;
using System.Xml;
using System.Resources;
using System.Globalization;
using WPFResourceLibrary.Shared;
using System.Collections.Generic;
using SVSToolException = InspManagerDLL.SYMENIAToolException;

namespace InspManagerDLL
{
	/// <summary>
	/// Edges counter and position finder.
	/// </summary>
	public class SVSEdgeCount : EdgeCount, SVSInspectionElement
	{
        #region Constants
        /// <summary>
        /// Element names shared by the XML writers and SetParamsFromXmlNode. Renaming one breaks
        /// reading of documents saved with the old name, because the readers look elements up by
        /// exact tag.
        /// </summary>
        private const string NameNodeName = "name";
		private const string TypeNodeName = "type";
		private const string ParamsNodeName = "params";

		/// <summary>
		/// Children of the roi element. When the tool is directional, SetParamsFromXmlNode rounds
		/// the alpha child as degrees and maps 0, 90, 180 and 270 to directions; the 1.0 writer
		/// fills it the same way from DIRECTION.
		/// </summary>
		private const string RoiNodeName = "roi";
		private const string XRoiNodeName = "x";
		private const string YRoiNodeName = "y";
		private const string WRoiNodeName = "width";
		private const string HRoiNodeName = "height";
		private const string AlphaRoiNodeName = "alpha";
		private const string ShapeRoiNodeName = "shape";
        
        /// <summary>
        /// Top-level element written only by the 3.0 XML layout and read only when the version is
        /// 3.0 or later. When it is missing, reading only logs a message.
        /// </summary>
        private const string NameAdjustableNodeName = "name_adjustable";

        /// <summary>
        /// Each setting is a param element with name and value children, plus an adjustable child
        /// from the 2.0 layout on. The loaders pick the field by the name text and read the flag
        /// only if that child exists.
        /// </summary>
        private const string InputParamNodeName = "param";
		private const string InputParamNameNodeName = "name";
		private const string InputParamValueNodeName = "value";
        private const string InputParamAdjustableNodeName = "adjustable";

		/// <summary>
		/// Text of the param name child. The loaders compare it with exact, case-sensitive
		/// equality, so a name that matches none of these is only logged as unknown and changes
		/// nothing.
		/// </summary>
		private const string EdgeVariationNodeNameInnerText = "edge_variation";
		private const string ThresholdAssNodeNameInnerText = "threshold_ass";
		private const string ThresholdSearchNodeNameInnerText = "threshold_search";
		private const string ThresholdBarNodeNameInnerText = "threshold_bar";
		private const string DistMinNodeNameInnerText = "dist_min";
		private const string DistMaxNodeNameInnerText = "dist_max";
		private const string CountMinNodeNameInnerText = "count_min";
		private const string CountMaxNodeNameInnerText = "count_max";
		/// <summary>
		/// reversed_logic carries NotGate and its adjustable flag in every XML layout except 1.0,
		/// which does not write it.
		/// </summary>
		private const string ReversedNodeNameInnerText = "reversed_logic";
		/// <summary>
		/// input_name entries hold an index into allowedInputs, one param element per connected
		/// input, from the 2.2 XML layout on.
		/// </summary>
		private const string ConnectedInputNodeNameInnerText = "input_name";
		private const string ShapeXNodeNameInnertext = "shape_X";
		private const string ShapeYNodeNameInnerText = "shape_Y";
        /// <summary>
        /// get_results and included_params appear only in the 3.0 XML layout; included_params holds
        /// the bit mask built from ParamsList as decimal text.
        /// </summary>
        private const string GetResultsNodeNameInnerText = "get_results";
        private const string IncludedParamsNodeNameInnerText = "included_params";

		private const int TOOLENOFFSET = 0;
		private const int TOOLNAMEDIM = 256;
		#endregion

		/// <summary>
		/// Holds the last value computed by GetToolDim. The initializer is replaced on every call,
		/// and a version that matches no branch sets it to 0.
		/// </summary>
		private int TOOLDIM = 343;
		/// <summary>
		/// Bytes left out of the stored block length: 4 for the exact version strings 1.0 and 1.2,
		/// 0 otherwise. GetParamsAsStream and SetParamsFromStream each set it before using it, so
		/// both apply the same rule.
		/// </summary>
		private int TOOLENDIM = 4;
		/// <summary>
		/// Parameter count written into the stream header and checked when reading.
		/// GetToolInputParamsNumber resets it to 13 for every version.
		/// </summary>
		private int TOOLINPUTPARAMSNUMBER = 13;

        /// <summary>
        /// Maps each ParamsList key to a single-bit flag of the 16-bit included-parameters mask.
        /// GetBitMaskFromParamsList reads it to build a mask, and SetParamsListFromBitMask reads it
        /// to expand one.
        /// </summary>
        protected Dictionary<string, ushort> BitParamsTable;

		/// <summary>
		/// Sets the tool type and fills BitParamsTable with nine keys on distinct powers of two
		/// from 1 to 256, so each key owns exactly one bit and the seven higher bits map to no key.
		/// Stored masks are decoded through this table, so a key must keep its bit; a new key needs
		/// a bit no other key uses.
		/// </summary>
		public SVSEdgeCount() : base()
		{
			this.toolType = ToolType.EDGE_COUNT_TOOL;
            BitParamsTable = new Dictionary<string, ushort>();
            BitParamsTable.Add("toolName", 1);
            BitParamsTable.Add("logicResult", 2);
            BitParamsTable.Add("ROI_X", 4);
            BitParamsTable.Add("ROI_Y", 8);
            BitParamsTable.Add("ROI_alpha", 16);
            BitParamsTable.Add("varType", 32);
            BitParamsTable.Add("pointsNum", 64);
            BitParamsTable.Add("resX", 128);
            BitParamsTable.Add("resY", 256);
        }

		/// <summary>
		/// Computes the byte size of the parameter block for a version. The sum is the header
		/// terms, the encoded length of the tool name, and one width per field written by the
		/// matching WriteToolInputParams method. The value is stored in TOOLDIM and returned. A
		/// version that matches no branch, such as 1.5, 2.05 or 2.5, gives 0.
		/// </summary>
		public int GetToolDim(string version)
		{
			// Up to 1.2 the name is measured in ASCII, and every field is a type tag byte plus a
			// 4-byte int (5) or an 8-byte double (9). The fixed terms add up to 88, so a
			// 3-character name gives 91.
			if (InspVersion.CompareVersions(version, "1.2") <= 0)
           {
				TOOLDIM = (10 + System.Text.Encoding.ASCII.GetBytes(this.ToolName).Length + 1 +
					5 + 5 + 5 + 5 + 9 + 5 + 5 + 5 + 5 + 5 + 5 + 9 + 9);
			}
			else if (InspVersion.CompareVersions(version, "2.0") == 0)
           {
				// From 2.0 the name is measured in UTF-8, so a non-ASCII character such as é
				// counts 2 bytes instead of 1. One more byte comes before the field terms for the
				// ROI adjustable flag, and each later field grows by its adjustable byte (6 and
				// 10). The fixed terms total 97, so a 3-byte name gives 100.
				TOOLDIM = (10 + System.Text.Encoding.UTF8.GetBytes(this.ToolName).Length + 1 + 1 +
					5 + 5 + 5 + 5 + 9 + 6 + 6 + 6 + 6 + 6 + 6 + 10 + 10);
			}
			else if (InspVersion.CompareVersions(version, "2.1") == 0)
           {
               // 2.1 adds the shape field (5), the UseDirection tag and byte (2), the NotGate
               // adjustable byte, tag and value (3), and the two untagged 4-byte shape corner
               // values at the end.
               TOOLDIM = (10 + System.Text.Encoding.UTF8.GetBytes(this.ToolName).Length + 1 + 1 +
                    5 + 5 + 5 + 5 + 9 + 5 + 2 + 3 + 6 + 6 + 6 + 6 + 6 + 6 + 10 + 10 + 4 + 4);
			}
			else if (InspVersion.CompareVersions(version, "2.2") == 0)
           {
               // 2.2 adds the input-count byte and counts one byte per entry of inputs. The writer
               // emits one byte only for each entry that is also found in allowedInputs.
               TOOLDIM = (10 + System.Text.Encoding.UTF8.GetBytes(this.ToolName).Length + 1 + 1 +
                   5 + 5 + 5 + 5 + 9 + 5 + 2 + 3 + 6 + 6 + 6 + 6 + 6 + 6 + 10 + 10 + 4 + 4 + 1 + inputs.Count);
			}
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
           {
               // From 3.0 the widths follow the BSWrite encodings used by WriteToolInputParams_30,
               // including 2 per entry of inputs. Any field added to that writer needs a matching
               // term here.
               TOOLDIM = (10 + System.Text.Encoding.UTF8.GetBytes(this.ToolName).Length + 1 + 2 + 2 + 
                   5 + 5 + 5 + 5 + 9 + 5 + 2 + 4 + 7 + 7 + 7 + 7 + 7 + 7 + 11 + 11 +5 + 5 + 4 + 2 * inputs.Count + 4 + 5);
			}
			else 
				TOOLDIM = 0;

			return TOOLDIM;
		}

		/// <summary>
		/// Returns 13 for every version and ignores the argument. SetParamsFromStream only logs
		/// when the stored count differs from this value.
		/// </summary>
		public int GetToolInputParamsNumber(string version)
		{
			TOOLINPUTPARAMSNUMBER = 13;
			
			return TOOLINPUTPARAMSNUMBER;
		}

		/// <summary>
		/// Writes one complete tool block at offset: a 4-byte length slot, the tool type byte, the
		/// name, the parameter count, then the parameters for the version. It then goes back and
		/// fills the length slot. offset ends just past the block, so several tools can be written
		/// one after another into the same array. Returns false when no parameter writer matches
		/// the version; failed low-level writes throw instead.
		/// </summary>
		public bool GetParamsAsStream(ref byte[] stream, ref int offset, string version)
		{
			// A null buffer is rejected before anything is written.
			if (stream == null)
			{
				throw new SVSToolException("", this.ToolType);
			}

			// Start of the block; used to measure the block and to rewrite its first four bytes at
			// the end.
			int start = offset;

			/* write tool dimension */
			if (!ByteStreamUtilities.WriteUInt32LI((uint)this.GetToolDim(version), ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			
			/* set tool type */
			stream[offset++] = Convert.ToByte((int)ToolType.EDGE_COUNT_TOOL);

			/* set tool name */
			if (!ByteStreamUtilities.WriteString(this.ToolName, ref stream, ref offset, version))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* set input params num */
			byte inputParamNum = Convert.ToByte(this.GetToolInputParamsNumber(version));
			stream[offset++] = inputParamNum;
			
			// Picks the parameter writer by version: up to 1.2, exactly 2.0, exactly 2.1, exactly
			// 2.2, or 3.0 and later. Any other version, such as 2.5, leaves ret false.
			bool ret = false;
			if (InspVersion.CompareVersions(version, "1.2") <= 0)
			{
				ret = this.WriteToolInputParams_10(ref stream, ref offset);
			}
			else if (InspVersion.CompareVersions(version, "2.0") == 0)
			{
				ret = this.WriteToolInputParams_20(ref stream, ref offset);
			}
			else if (InspVersion.CompareVersions(version, "2.1") == 0)
			{
				ret = this.WriteToolInputParams_21(ref stream, ref offset);
			}
			else if (InspVersion.CompareVersions(version, "2.2") == 0)
			{
				ret = this.WriteToolInputParams_22(ref stream, ref offset);
			}
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                ret = this.WriteToolInputParams_30(ref stream, ref offset);
            }
			// On this early return the length slot, type, name and count bytes are already in the
			// buffer.
			if (!ret)
			{
				return false;
			}
			
			// Uses exact string equality rather than CompareVersions, so only the literal strings
			// 1.0 and 1.2 leave the four length bytes out of the stored length.
			if (version.Equals("1.0") || version.Equals("1.2"))
			{
				TOOLENDIM = 4;
			}
			else 
			{
				TOOLENDIM = 0;
			}

			/* if needed, write data length */
			int dataLength = offset - start - TOOLENDIM;
			// The size from GetToolDim written at start is replaced here by the measured length.
			// The copy temp lets the write land at start while offset stays at the end of the
			// block. Example: a block spanning 100 bytes stores 100 for version 2.0, and 96 for
			// version 1.2.
			int temp = start;
			if (!ByteStreamUtilities.WriteInt32LI(dataLength, ref stream, ref temp))
			{
				throw new SVSToolException("", this.ToolType);
			}
            
			return true;
		}

		/// <summary>
		/// Writes the 1.0/1.2 layout: thirteen tagged fields, matching the count in the header.
		/// They are ROI x, y, width, height and alpha, the variation type, three thresholds, two
		/// distances and two counts. There are no adjustable flags. The ROI comes from the XRoi,
		/// YRoi, WRoi and HRoi properties and is adjusted for the current DIRECTION.
		/// </summary>
		private bool WriteToolInputParams_10(ref byte[] stream, ref int offset)
		{
			// Working copies, so the direction mapping can change them without touching the tool's
			// ROI.
			int tempX = this.XRoi;
			int tempY = this.YRoi; 
			int tempW = this.WRoi;
			int tempH = this.HRoi;
			double tempAlpha = 0;
			// Direction 0 keeps the top-left corner and size with alpha 0. Direction 1 moves the
			// origin to the opposite corner with alpha π. Direction 2 swaps width and height with
			// alpha π/2, and direction 3 does both with alpha 3π/2. Example: XRoi 10, YRoi 20,
			// WRoi 100, HRoi 30 with direction 1 gives x 110 and y 50. An unknown direction keeps
			// the direction-0 values.
			switch(this.DIRECTION)
			{
				case 0:
					break;
				case 1:
					tempAlpha = Math.PI;
					tempX = this.XRoi + this.WRoi;
					tempY = this.YRoi + this.HRoi;
					break;
				case 2:
					tempAlpha = Math.PI/2;
					tempX = this.XRoi;
					tempY = this.YRoi;
					tempW = this.HRoi;
					tempH = this.WRoi;
					break;
				case 3:
					tempAlpha = 3 * Math.PI/2;
					tempX = this.XRoi + this.WRoi;
					tempY = this.YRoi + this.HRoi;
					tempW = this.HRoi;
					tempH = this.WRoi;
					break;
			}
			
			/* x */
			stream[offset++] = ParamsTable.GetByte("INT");
			// Every tagged field takes the same two steps: a one-byte type tag from ParamsTable
			// stored directly, then the value through ByteStreamUtilities, whose false result
			// becomes an exception. The direct stores throw IndexOutOfRangeException if the array
			// is too short.
			if (!ByteStreamUtilities.WriteInt32LI(tempX, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			
			/* y */
			stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(tempY, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* width */
			stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(tempW, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* height */
			stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(tempH, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* alpha */			
			stream[offset++] = ParamsTable.GetByte("DOUBLE");
			// Alpha is written in radians here, while the XML layouts carry degrees.
			if (!ByteStreamUtilities.WriteDoubleLI(tempAlpha, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

            Console.WriteLine("EDGE COUNT: write10 -> alphaROI = " + tempAlpha);

            /* Variation type */
			stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(this.EDGE_VARIATION, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* Threshold Ass param */
			stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(this.THRESHOLD_ASS, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* Threshold Search param */
			stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(this.THRESHOLD_SEARCH, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			
			/* Threshold Bar param */
			stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(this.THRESHOLD_BAR, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* Dist Min param */
			stream[offset++] = ParamsTable.GetByte("DOUBLE");
			if (!ByteStreamUtilities.WriteDoubleLI(this.DIST_MIN, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			
			/* Dist Max param */
			stream[offset++] = ParamsTable.GetByte("DOUBLE");
			if (!ByteStreamUtilities.WriteDoubleLI(this.DIST_MAX, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* Count Min param */
			stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(this.COUNT_MIN, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			
			/* Count Max param */
			stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(this.COUNT_MAX, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

            Console.WriteLine("EDGE COUNT: write10 -> UseDirection = " + UseDirection.ToString());


            return true;
		}

		/// <summary>
		/// Writes the 2.1 layout from _toolRoi rather than the XRoi properties. Compared with 2.0
		/// it adds the shape type, the UseDirection flag and the NotGate flag. It ends with
		/// TopLeftX and TopLeftY as untagged 4-byte ints, and the (int) casts drop any fraction, so
		/// 12.9 is stored as 12.
		/// </summary>
		private bool WriteToolInputParams_21(ref byte[] stream, ref int offset)
		{
			// These start at zero. When UseDirection is set and DIRECTION is outside 0 to 3, no
			// case below runs, so zeros are written for position, size and alpha.
			int tempX = 0;
			int tempY = 0; 
			int tempW = 0;
			int tempH = 0;
			double tempAlpha = 0;
            // Directional tools map RifLocation and RifSize by DIRECTION the same way the 1.2
            // writer does. Tools with a free angle instead write the ROI centre, size and their
            // own Alpha unchanged, so the reader needs the UseDirection byte to know which form x
            // and y are in.
            if (UseDirection)
            {
                switch (this.DIRECTION)
                {
                    case 0:
                        tempX = _toolRoi.RifLocation.X;
                        tempY = _toolRoi.RifLocation.Y;
                        tempW = _toolRoi.RifSize.Width;
                        tempH = _toolRoi.RifSize.Height;
                        break;
                    case 1:
                        tempAlpha = Math.PI;
                        tempX = _toolRoi.RifLocation.X + _toolRoi.RifSize.Width;
                        tempY = _toolRoi.RifLocation.Y + _toolRoi.RifSize.Height;
                        tempW = _toolRoi.RifSize.Width;
                        tempH = _toolRoi.RifSize.Height;
                        break;
                    case 2:
                        tempAlpha = Math.PI / 2;
                        tempX = _toolRoi.RifLocation.X;
                        tempY = _toolRoi.RifLocation.Y;
                        tempW = _toolRoi.RifSize.Height;
                        tempH = _toolRoi.RifSize.Width;
                        break;
                    case 3:
                        tempAlpha = 3 * Math.PI / 2;
                        tempX =  _toolRoi.RifLocation.X + _toolRoi.RifSize.Width;
                        tempY =  _toolRoi.RifLocation.Y + _toolRoi.RifSize.Height;
                        tempW = _toolRoi.RifSize.Height;
                        tempH = _toolRoi.RifSize.Width;
                        break;
                }
            }
            else
            {
                tempX = _toolRoi.RifCenterLocation.X;
                tempY = _toolRoi.RifCenterLocation.Y;
                tempW = _toolRoi.RifSize.Width;
                tempH = _toolRoi.RifSize.Height;
                tempAlpha = _toolRoi.Alpha;
            }

            /* roi ajustable */
            stream[offset++] = Convert.ToByte(this.Roi_Adjustable);

            /* x */
			stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(tempX, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			
			/* y */
			stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(tempY, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* width */
			stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(tempW, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* height */
			stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(tempH, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* alpha */			
			stream[offset++] = ParamsTable.GetByte("DOUBLE");
			if (!ByteStreamUtilities.WriteDoubleLI(tempAlpha, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
            
            Console.WriteLine("EDGE COUNT: write21 -> alphaROI = " + tempAlpha);
            
            /* shape */
            stream[offset++] = ParamsTable.GetByte("INT");
            // The shape is the ROI's integer Type, written as a tagged INT.
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* UseDirection */
            stream[offset++] = ParamsTable.GetByte("UCHAR");
            // UseDirection is a UCHAR tag plus a 0 or 1 byte. The adjustable flags around it are
            // bare bytes with no tag, which is why the readers skip a tag before this value but
            // not before those flags.
            stream[offset++] = Convert.ToByte(this.UseDirection);

            Console.WriteLine("EDGE COUNT: write21 -> UseDirection = " + UseDirection.ToString());

            /* NotGate ajustable */
            stream[offset++] = Convert.ToByte(this.NotGate_Adjustable);

            /* NotGate */
            stream[offset++] = ParamsTable.GetByte("UCHAR");
			// NotGate follows its bare adjustable byte as a UCHAR tag plus a 0 or 1 byte.
			stream[offset++] = Convert.ToByte(this.NotGate);

            /* EdgeVariation ajustable */
            stream[offset++] = Convert.ToByte(this.EdgeVariation_Adjustable);

            /* Variation type */
			stream[offset++] = ParamsTable.GetByte("INT");
			// From here each setting is a bare adjustable byte followed by its tagged value. The
			// order is variation, three thresholds, two distances, then two counts, and the reader
			// expects exactly this order.
			if (!ByteStreamUtilities.WriteInt32LI(this.EDGE_VARIATION, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

            /* ThresholdAss ajustable */
            stream[offset++] = Convert.ToByte(this.ThresholdAss_Adjustable);

            /* Threshold Ass param */
            stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(this.THRESHOLD_ASS, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

            /* ThresholdSearch ajustable */
            stream[offset++] = Convert.ToByte(this.ThresholdSearch_Adjustable);

            /* Threshold Search param */
            stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(this.THRESHOLD_SEARCH, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

            /* ThresholdBar ajustable */
            stream[offset++] = Convert.ToByte(this.ThresholdBar_Adjustable);

            /* ThresholdBar param */
            stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(this.THRESHOLD_BAR, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

            /* DistMin ajustable */
            stream[offset++] = Convert.ToByte(this.DistMin_Adjustable);

            /* Dist Min param */
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
			if (!ByteStreamUtilities.WriteDoubleLI(this.DIST_MIN, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

            /* DistMax ajustable */
            stream[offset++] = Convert.ToByte(this.DistMax_Adjustable);
			
			/* Dist Max param */
			stream[offset++] = ParamsTable.GetByte("DOUBLE");
			if (!ByteStreamUtilities.WriteDoubleLI(this.DIST_MAX, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

            /* CountMin ajustable */
            stream[offset++] = Convert.ToByte(this.CountMin_Adjustable);

            /* Count Min param */
            stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(this.COUNT_MIN, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

            /* CountMax ajustable */
            stream[offset++] = Convert.ToByte(this.CountMax_Adjustable);

            /* Count Max param */
            stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(this.COUNT_MAX, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}


            /* Shape_shapeX */
            if (!ByteStreamUtilities.WriteInt32LI((int)this.TopLeftX, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* Shape_shapeY */
            if (!ByteStreamUtilities.WriteInt32LI((int)this.TopLeftY, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }


            return true;
		}

        /// <summary>
        /// Writes the 2.2 layout: the 2.1 fields in the same order. Before the shape corner values
        /// it adds an input-count byte and one byte per connected input giving that input's index
        /// in allowedInputs. ROI selection and its zero fallback are the same as in the 2.1 writer.
        /// </summary>
        private bool WriteToolInputParams_22(ref byte[] stream, ref int offset)
        {
            int tempX = 0;
            int tempY = 0;
            int tempW = 0;
            int tempH = 0;
            double tempAlpha = 0;
            if (UseDirection)
            {
                switch (this.DIRECTION)
                {
                    case 0:
                        tempX = _toolRoi.RifLocation.X;
                        tempY = _toolRoi.RifLocation.Y;
                        tempW = _toolRoi.RifSize.Width;
                        tempH = _toolRoi.RifSize.Height;
                        break;
                    case 1:
                        tempAlpha = Math.PI;
                        tempX = _toolRoi.RifLocation.X + _toolRoi.RifSize.Width;
                        tempY = _toolRoi.RifLocation.Y + _toolRoi.RifSize.Height;
                        tempW = _toolRoi.RifSize.Width;
                        tempH = _toolRoi.RifSize.Height;
                        break;
                    case 2:
                        tempAlpha = Math.PI / 2;
                        tempX = _toolRoi.RifLocation.X;
                        tempY = _toolRoi.RifLocation.Y;
                        tempW = _toolRoi.RifSize.Height;
                        tempH = _toolRoi.RifSize.Width;
                        break;
                    case 3:
                        tempAlpha = 3 * Math.PI / 2;
                        tempX = _toolRoi.RifLocation.X + _toolRoi.RifSize.Width;
                        tempY = _toolRoi.RifLocation.Y + _toolRoi.RifSize.Height;
                        tempW = _toolRoi.RifSize.Height;
                        tempH = _toolRoi.RifSize.Width;
                        break;
                }
            }
            else
            {
                tempX = _toolRoi.RifCenterLocation.X;
                tempY = _toolRoi.RifCenterLocation.Y;
                tempW = _toolRoi.RifSize.Width;
                tempH = _toolRoi.RifSize.Height;
                tempAlpha = _toolRoi.Alpha;
            }

            /* roi ajustable */
            stream[offset++] = Convert.ToByte(this.Roi_Adjustable);

            /* x */
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(tempX, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* y */
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(tempY, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* width */
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(tempW, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* height */
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(tempH, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* alpha */
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(tempAlpha, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            Console.WriteLine("EDGE COUNT: write21 -> alphaROI = " + tempAlpha);

            /* shape */
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* UseDirection */
            stream[offset++] = ParamsTable.GetByte("UCHAR");
            stream[offset++] = Convert.ToByte(this.UseDirection);

            Console.WriteLine("EDGE COUNT: write21 -> UseDirection = " + UseDirection.ToString());

            /* NotGate ajustable */
            stream[offset++] = Convert.ToByte(this.NotGate_Adjustable);

            /* NotGate */
            stream[offset++] = ParamsTable.GetByte("UCHAR");
            stream[offset++] = Convert.ToByte(this.NotGate);

            /* EdgeVariation ajustable */
            stream[offset++] = Convert.ToByte(this.EdgeVariation_Adjustable);

            /* Variation type */
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(this.EDGE_VARIATION, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* ThresholdAss ajustable */
            stream[offset++] = Convert.ToByte(this.ThresholdAss_Adjustable);

            /* Threshold Ass param */
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(this.THRESHOLD_ASS, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* ThresholdSearch ajustable */
            stream[offset++] = Convert.ToByte(this.ThresholdSearch_Adjustable);

            /* Threshold Search param */
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(this.THRESHOLD_SEARCH, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* ThresholdBar ajustable */
            stream[offset++] = Convert.ToByte(this.ThresholdBar_Adjustable);

            /* ThresholdBar param */
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(this.THRESHOLD_BAR, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* DistMin ajustable */
            stream[offset++] = Convert.ToByte(this.DistMin_Adjustable);

            /* Dist Min param */
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(this.DIST_MIN, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* DistMax ajustable */
            stream[offset++] = Convert.ToByte(this.DistMax_Adjustable);

            /* Dist Max param */
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
            if (!ByteStreamUtilities.WriteDoubleLI(this.DIST_MAX, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* CountMin ajustable */
            stream[offset++] = Convert.ToByte(this.CountMin_Adjustable);

            /* Count Min param */
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(this.COUNT_MIN, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* CountMax ajustable */
            stream[offset++] = Convert.ToByte(this.CountMax_Adjustable);

            /* Count Max param */
            stream[offset++] = ParamsTable.GetByte("INT");
            if (!ByteStreamUtilities.WriteInt32LI(this.COUNT_MAX, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }


            /* Input_num*/
            stream[offset++] = Convert.ToByte(CountAllowedInputs());
            
            /* Inputs */
            foreach (LogicalTool input in inputs)
            {
                // Inputs not found in allowedInputs are skipped. The reader reads as many position
                // bytes as the count says, so the count written above must equal the number of
                // inputs that pass this test. Example: inputs A, B, C with allowedInputs [C, X, A]
                // writes 2 then 0.
                if (allowedInputs.Contains(input))
                {
                    int pos = allowedInputs.IndexOf(input);
                    // Convert.ToByte throws OverflowException for an index above 255.
                    stream[offset++] = Convert.ToByte(pos);
                }
            }

            /* Shape_shapeX */
            if (!ByteStreamUtilities.WriteInt32LI((int)this.TopLeftX, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* Shape_shapeY */
            if (!ByteStreamUtilities.WriteInt32LI((int)this.TopLeftY, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }


            return true;
        }
        
		/// <summary>
		/// Writes the 2.0 layout: the 1.2 fields in the same order, each preceded by a bare
		/// adjustable byte, with one flag covering all five ROI fields. It writes no shape,
		/// UseDirection, NotGate or inputs.
		/// </summary>
		private bool WriteToolInputParams_20(ref byte[] stream, ref int offset)
		{
			// The ROI comes from the XRoi properties and DIRECTION, as in the 1.2 writer, not from
			// _toolRoi.
			int tempX 		= this.XRoi;
			int tempY 		= this.YRoi; 
			int tempW 		= this.WRoi;
			int tempH 		= this.HRoi;
			double tempAlpha = 0;
            
			// Same direction mapping as the 1.2 writer, including keeping the direction-0 values
			// for an unknown DIRECTION.
			switch(this.DIRECTION)
			{
				case 0:
					break;
				case 1:
					tempAlpha = Math.PI;
					tempX = this.XRoi + this.WRoi;
					tempY = this.YRoi + this.HRoi;
					break;
				case 2:
					tempAlpha = Math.PI/2;
					tempX = this.XRoi;
					tempY = this.YRoi;
					tempW = this.HRoi;
					tempH = this.WRoi;
					break;
				case 3:
					tempAlpha = 3 * Math.PI/2;
					tempX = this.XRoi + this.WRoi;
					tempY = this.YRoi + this.HRoi;
					tempW = this.HRoi;
					tempH = this.WRoi;
					break;
			}

			/* roi ajustable */
			stream[offset++] = Convert.ToByte(this.Roi_Adjustable);
            
			/* x */
			stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(tempX, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			
			/* y */
			stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(tempY, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}


			/* width */
			stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(tempW, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* height */
			stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(tempH, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* alpha */			
			stream[offset++] = ParamsTable.GetByte("DOUBLE");
			if (!ByteStreamUtilities.WriteDoubleLI(tempAlpha, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

            Console.WriteLine("EDGE COUNT: write20 -> alphaROI = " + tempAlpha);
			
            /* EdgeVariation ajustable */
			stream[offset++] = Convert.ToByte(this.EdgeVariation_Adjustable);
            
			/* Variation type */
			stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(this.EDGE_VARIATION, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

            /* ThresholdAss ajustable */
			stream[offset++] = Convert.ToByte(this.ThresholdAss_Adjustable);
			
			/* Threshold Ass param */
			stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(this.THRESHOLD_ASS, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

            /* ThresholdSearch ajustable */
			stream[offset++] = Convert.ToByte(this.ThresholdSearch_Adjustable);
			
		    /* Threshold Search param */
            stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(this.THRESHOLD_SEARCH, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			
            /* ThresholdBar ajustable */
			stream[offset++] = Convert.ToByte(this.ThresholdBar_Adjustable);
			
			/* Threshold Bar param */
			stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(this.THRESHOLD_BAR, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

            /* DistMin ajustable */
			stream[offset++] = Convert.ToByte(this.DistMin_Adjustable);
			
		    /* Dist Min param */
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
			if (!ByteStreamUtilities.WriteDoubleLI(this.DIST_MIN, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

            /* DistMax ajustable */
			stream[offset++] = Convert.ToByte(this.DistMax_Adjustable);
			
		    /* Dist Max param */
            stream[offset++] = ParamsTable.GetByte("DOUBLE");
			if (!ByteStreamUtilities.WriteDoubleLI(this.DIST_MAX, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

            /* CountMin ajustable */
			stream[offset++] = Convert.ToByte(this.CountMin_Adjustable);
			
		    /* Count Min param */
            stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(this.COUNT_MIN, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

            /* CountMax ajustable */
			stream[offset++] = Convert.ToByte(this.CountMax_Adjustable);
			
		    /* Count Max param */
			stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(this.COUNT_MAX, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

            Console.WriteLine("EDGE COUNT: write20 -> UseDirection = " + UseDirection.ToString());

			return true;
		}
        
		/// <summary>
		/// Writes the 3.0 layout with ByteStreamUtilities.BSWrite. The overload is chosen by each
		/// argument's compile-time type, so the Byte casts and property types are part of the
		/// format. The order extends 2.2: a name-adjustable flag first, an input-adjustable flag
		/// before the input list, and two flag-and-value pairs at the end for get-results and the
		/// included-parameters mask.
		/// </summary>
		private bool WriteToolInputParams_30(ref byte[] stream, ref int offset)
		{
			// Repeats the null check of GetParamsAsStream, so a direct call also fails before
			// writing.
			if (stream == null)
			{
				throw new SVSToolException("", this.ToolType);
			}

			int tempX = 0;
			int tempY = 0; 
			int tempW = 0;
			int tempH = 0;
			double tempAlpha = 0;
			// Same ROI selection as the 2.1 and 2.2 writers, with zeros for an unknown DIRECTION
			// when UseDirection is set.
			if (UseDirection)
			{
				switch(this.DIRECTION)
				{
					case 0:
						tempX = _toolRoi.RifLocation.X;
						tempY = _toolRoi.RifLocation.Y;
						tempW = _toolRoi.RifSize.Width;
						tempH = _toolRoi.RifSize.Height;
						break;

					case 1:
						tempAlpha = Math.PI;
						tempX = _toolRoi.RifLocation.X + _toolRoi.RifSize.Width;
						tempY = _toolRoi.RifLocation.Y + _toolRoi.RifSize.Height;
						tempW =	_toolRoi.RifSize.Width;
						tempH =	_toolRoi.RifSize.Height;
						break;

					case 2:
						tempAlpha = Math.PI/2;
						tempX =  _toolRoi.RifLocation.X;
						tempY =  _toolRoi.RifLocation.Y;
						tempW = _toolRoi.RifSize.Height;
						tempH = _toolRoi.RifSize.Width;
						break;

					case 3:
						tempAlpha = 3 * Math.PI/2;
						tempX =  _toolRoi.RifLocation.X + _toolRoi.RifSize.Width;
						tempY =  _toolRoi.RifLocation.Y + _toolRoi.RifSize.Height;
						tempW = _toolRoi.RifSize.Height;
						tempH = _toolRoi.RifSize.Width;
						break;
				}
			}
			else 
			{
				tempX = _toolRoi.RifCenterLocation.X;
				tempY = _toolRoi.RifCenterLocation.Y;
				tempW = _toolRoi.RifSize.Width;
				tempH = _toolRoi.RifSize.Height;
				tempAlpha = _toolRoi.Alpha;
			}


            /* Name adjustable */
            if (!ByteStreamUtilities.BSWrite(this.Name_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* ROI ajustable */
            if (!ByteStreamUtilities.BSWrite(this.Roi_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* x */
            if (!ByteStreamUtilities.BSWrite(tempX, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* y */
            if (!ByteStreamUtilities.BSWrite(tempY, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* width */
            if (!ByteStreamUtilities.BSWrite(tempW, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* height */
            if (!ByteStreamUtilities.BSWrite(tempH, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* alpha */
            if (!ByteStreamUtilities.BSWrite(tempAlpha, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            Console.WriteLine("EDGE COUNT: write21 -> alphaROI = " + tempAlpha);

            /* shape */
            if (!ByteStreamUtilities.BSWrite(_toolRoi.Type, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* UseDirection */
            if (!ByteStreamUtilities.BSWrite(Convert.ToByte(this.UseDirection), ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            Console.WriteLine("EDGE COUNT: write21 -> UseDirection = " + UseDirection.ToString());

            /* NotGate ajustable */
            if (!ByteStreamUtilities.BSWrite(this.NotGate_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* NotGate */
            if (!ByteStreamUtilities.BSWrite(Convert.ToByte(this.NotGate), ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* EdgeVariation ajustable */
            if (!ByteStreamUtilities.BSWrite(this.EdgeVariation_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* Variation type */
            if (!ByteStreamUtilities.BSWrite(this.EDGE_VARIATION, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* ThresholdAss ajustable */
            if (!ByteStreamUtilities.BSWrite(this.ThresholdAss_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* Threshold Ass param */
            if (!ByteStreamUtilities.BSWrite(this.THRESHOLD_ASS, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* ThresholdSearch ajustable */
            if (!ByteStreamUtilities.BSWrite(this.ThresholdSearch_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* Threshold Search param */
            if (!ByteStreamUtilities.BSWrite(this.THRESHOLD_SEARCH, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* ThresholdBar ajustable */
            if (!ByteStreamUtilities.BSWrite(this.ThresholdBar_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* ThresholdBar param */
            if (!ByteStreamUtilities.BSWrite(this.THRESHOLD_BAR, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* DistMin ajustable */
            if (!ByteStreamUtilities.BSWrite(this.DistMin_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* Dist Min param */
            if (!ByteStreamUtilities.BSWrite(this.DIST_MIN, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* DistMax ajustable */
            if (!ByteStreamUtilities.BSWrite(this.DistMax_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* Dist Max param */
            if (!ByteStreamUtilities.BSWrite(this.DIST_MAX, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* CountMin ajustable */
            if (!ByteStreamUtilities.BSWrite(this.CountMin_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* Count Min param */
            if (!ByteStreamUtilities.BSWrite(this.COUNT_MIN, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* CountMax ajustable */
            if (!ByteStreamUtilities.BSWrite(this.CountMax_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* Count Max param */
            if (!ByteStreamUtilities.BSWrite(this.COUNT_MAX, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }


            /* Input ajustable */
            if (!ByteStreamUtilities.BSWrite(this.Input_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* Input_num*/
            if (!ByteStreamUtilities.BSWrite((Byte) CountAllowedInputs(), ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* Inputs */
            foreach (LogicalTool input in inputs)
            {
                // The (Byte) casts here, and on the count above, wrap silently in the default
                // unchecked context instead of throwing like Convert.ToByte in the 2.2 writer: a
                // value of 256 is stored as 0.
                if (allowedInputs.Contains(input))
                {
                    if (!ByteStreamUtilities.BSWrite((Byte)allowedInputs.IndexOf(input), ref stream, ref offset))
                    {
                        throw new SVSToolException("", this.ToolType);
                    }
                }
            }

            /* Shape_shapeX */
            if (!ByteStreamUtilities.BSWrite((int)this.TopLeftX, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* Shape_shapeY */
            if (!ByteStreamUtilities.BSWrite((int)this.TopLeftY, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* Get Results */
            /*Save info ajustable field*/
            if (!ByteStreamUtilities.BSWrite(this.GetResult_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }
            /*save info selection*/
            if (!ByteStreamUtilities.BSWrite(this.GetResults, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* ParamsList */
            /*Save info ajustable field*/
            if (!ByteStreamUtilities.BSWrite(this.IncludedParams_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }
            /*save info selection*/
            if (!ByteStreamUtilities.BSWrite(GetBitMaskFromParamsList(), ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            return true;
		}


		/// <summary>
		/// Reads one tool block written by GetParamsAsStream for the same version and loads it into
		/// this object. It reads the length, checks the type, then reads the name, the parameter
		/// count and the fields for the version. At the end it checks that the bytes consumed match
		/// the stored length, so a reader that takes one byte too many or too few throws here even
		/// if every field parsed.
		/// </summary>
		public bool SetParamsFromStream(ref byte[] stream, ref int offset, string version)
		{
			if (stream == null)
			{
				throw new SVSToolException("", this.ToolType);
			}

			// Start of the block, used by the length check at the end.
			int start = offset;
			
			int dataLength = 0;
			// The stored length is compared only after all fields are read; it does not limit the
			// reads themselves.
			if (!ByteStreamUtilities.ReadInt32LI(out dataLength, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			// Check that tool type is EDGE_COUNT type...
			if (Convert.ToInt32(stream[offset++]) != (int)ToolType.EDGE_COUNT_TOOL)
			{
				throw new SVSToolException("", this.ToolType);
			}

			// Load name...
			string toolName = "";
			if (!ByteStreamUtilities.ReadString(out toolName, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			// The name is applied before the remaining fields are checked, so a later failure
			// leaves this object partly updated.
			this.ToolName = toolName;

			// Check the input parameters number...
			if (Convert.ToInt32(stream[offset++]) != this.GetToolInputParamsNumber(version))
			{
				// A count other than 13 is only logged, and reading goes on with the layout chosen
				// by the version.
				LogUtilities.PrintLogMessage("Error reading Tool Params Number: " + this.toolType);
			}

			// Same version ranges as the writer. A version that matches none returns false before
			// the length check.
			bool ret = false;
			if (InspVersion.CompareVersions(version, "1.2") <= 0)
			{
				ret = this.ReadToolInputParams_10(ref stream, ref offset);
			}
			else if (InspVersion.CompareVersions(version, "2.0") == 0)
			{
				ret = this.ReadToolInputParams_20(ref stream, ref offset);
			}
			else if (InspVersion.CompareVersions(version, "2.1") == 0)
			{
				ret = this.ReadToolInputParams_21(ref stream, ref offset);
			}
			else if (InspVersion.CompareVersions(version, "2.2") == 0)
			{
				ret = this.ReadToolInputParams_22(ref stream, ref offset);
			}
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                ret = this.ReadToolInputParams_30(ref stream, ref offset);
            }
			if (!ret)
			{
				return false;
			}
            
			// Same exact-string rule as GetParamsAsStream, so the check leaves out the same four
			// bytes the writer left out.
			if (version.Equals("1.0") || version.Equals("1.2"))
			{
				TOOLENDIM = 4;
			}
			else 
			{
				TOOLENDIM = 0;
			}
            
			// Example: a 2.0 block starting at offset 40 that stores 100 must leave offset at 140;
			// under version 1.2 the same span must store 96.
			if ((offset - start - TOOLENDIM) != dataLength)
			{
				throw new SVSToolException("", this.ToolType);
			}

			return true;
		}

		/// <summary>
		/// Reads the 1.0/1.2 layout written by WriteToolInputParams_10. The stored corner, size and
		/// radian angle are turned back into a directional ROI: UseDirection is forced on, the
		/// angle is rounded to whole degrees to pick a direction, and the corner shift and size
		/// swap are undone.
		/// </summary>
		private bool ReadToolInputParams_10(ref byte[] stream, ref int offset)
		{
			if (stream == null)
			{
				throw new SVSToolException("", this.ToolType);
			}
            
			/* x */
			int toolX= 0;
			// offset++ skips the type tag without checking it, so each value is read as the type
			// this layout expects at that position.
			offset++;
			if (!ByteStreamUtilities.ReadInt32LI(out toolX, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
            
			/* y */
			int toolY = 0;
			offset++;
			if (!ByteStreamUtilities.ReadInt32LI(out toolY, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* width */
			int toolWidth = 0;
			offset++;
			if (!ByteStreamUtilities.ReadInt32LI(out toolWidth, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
            
			/* height */
			int toolHeight = 0;
			offset++;
			if (!ByteStreamUtilities.ReadInt32LI(out toolHeight, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
            
			/* alpha */
			double toolAlpha = 0;
			offset++;
			if (!ByteStreamUtilities.ReadDoubleLI(out toolAlpha, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

            Console.WriteLine("EDGE COUNT: read10 -> alpha = " + toolAlpha);

            // UseDirection is set before CreateToolRoi, so the factory receives false, the
            // argument used for directional regions throughout this class.
            UseDirection = true;

			// A null ROI from the factory aborts the read after the ROI fields were consumed.
			ROI tempToolRoi = SVSToolFactory.CreateToolRoi(ToolType, !UseDirection);
			if (tempToolRoi == null)
			{
				throw new SVSToolException("", this.ToolType);
			}
                
			int rifX = 0;
			int rifY = 0;
			int rifWidth = 0;
			int rifHeight = 0;
			// Radians to rounded degrees: π gives 180, π/2 gives 90 and 3π/2 gives 270.
			// Convert.ToInt32 rounds to the nearest integer, so a small floating error still
			// reaches the right case. Any other angle falls back to direction 0 with the values as
			// stored.
			int alpha_180 = System.Convert.ToInt32((toolAlpha * 180 / Math.PI)); 
			int direction = 0;
			// Each case undoes the writer's mapping. Example: direction 1 with corner 10,20 and
			// size 100x30 was stored as x 110, y 50, and 110−100 and 50−30 give back 10,20. For
			// 270 the stored size is swapped, so toolHeight holds the original width and
			// subtracting it from x restores the original corner.
			switch (alpha_180)
			{
				case 0:
					direction = 0;
					rifX = toolX;
					rifY = toolY;
					rifWidth = toolWidth;
					rifHeight = toolHeight;
					break;
				case 180:
					direction = 1;
					rifX = toolX - toolWidth;
					rifY = toolY - toolHeight;
					rifWidth = toolWidth;
					rifHeight = toolHeight;
					break;
				case 90:
					direction = 2;
					rifX = toolX;
					rifY = toolY;
					rifWidth = toolHeight;
					rifHeight = toolWidth;
					break;
				case 270:
					direction = 3;
					rifX = toolX - toolHeight;
					rifY = toolY - toolWidth;
					rifWidth = toolHeight;
					rifHeight = toolWidth;
					break;
				default:
					direction = 0;
					rifX = toolX;
					rifY = toolY;
					rifWidth = toolWidth;
					rifHeight = toolHeight;
					break;
			}
            
			// This layout sets CurrentLocation and CurrentSize, while the 2.1 and later readers
			// set RifLocation and RifSize.
			tempToolRoi.CurrentLocation = new Point(rifX, rifY);
			tempToolRoi.CurrentSize = new Size(rifWidth, rifHeight);
            
			/* this property has to be set after alpha = toolALpha */
			this.ToolRoi = tempToolRoi;

			this.DIRECTION = direction;

			/* EDGE_VARIATION */
			offset++;
			int edge_variation = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out edge_variation, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			EDGE_VARIATION = edge_variation;

			/* THRESHOLD_ASS */
			offset++;
			int threshold_ass = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out threshold_ass, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			THRESHOLD_ASS = threshold_ass;

			/* THRESHOLD_SEARCH */
			offset++;
			int threshold_search = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out threshold_search, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			THRESHOLD_SEARCH = threshold_search;

			/* THRESHOLD_BAR */
			offset++;
			int threshold_bar = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out threshold_bar, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			THRESHOLD_BAR = threshold_bar;
            
			/* DIST_MIN */
			offset++;
			double dist_min = 0;
			if (!ByteStreamUtilities.ReadDoubleLI(out dist_min, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			DIST_MIN = dist_min;

			/* DIST_MAX */
			offset++;
			double dist_max = 0;
			if (!ByteStreamUtilities.ReadDoubleLI(out dist_max, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			DIST_MAX = dist_max;
            
			/* COUNT_MIN */
			offset++;
			int count_min = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out count_min, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			COUNT_MIN = count_min;
            
			/* COUNT_MAX */
			offset++;
			int count_max = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out count_max, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			COUNT_MAX = count_max;

            Console.WriteLine("EDGE COUNT: read10 -> UseDirection = " + UseDirection.ToString());

            return true;
		}

		/// <summary>
		/// Reads the 2.0 layout: the same steps as the 1.2 reader, with a bare adjustable byte
		/// before the ROI and before each later field. Those bytes are read directly with no tag
		/// skip, and any nonzero byte means true.
		/// </summary>
		private bool ReadToolInputParams_20(ref byte[] stream, ref int offset)
		{
			if (stream == null)
			{
				throw new SVSToolException("", this.ToolType);
			}

            /* Roi Adjustable */
            Roi_Adjustable = Convert.ToBoolean(stream[offset++]);
            
			/* x */
			int toolX= 0;
			offset++;
			if (!ByteStreamUtilities.ReadInt32LI(out toolX, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
            
			/* y */
			int toolY = 0;
			offset++;
			if (!ByteStreamUtilities.ReadInt32LI(out toolY, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* width */
			int toolWidth = 0;
			offset++;
			if (!ByteStreamUtilities.ReadInt32LI(out toolWidth, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
            
			/* height */
			int toolHeight = 0;
			offset++;
			if (!ByteStreamUtilities.ReadInt32LI(out toolHeight, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
            
			/* alpha */
			double toolAlpha = 0;
			offset++;
			if (!ByteStreamUtilities.ReadDoubleLI(out toolAlpha, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

            Console.WriteLine("EDGE COUNT: read20 -> alpha = " + toolAlpha);

            // The 2.0 layout has no UseDirection field, so the directional form is assumed, as for
            // 1.2.
            UseDirection = true;

			ROI tempToolRoi = SVSToolFactory.CreateToolRoi(ToolType, !UseDirection);
			if (tempToolRoi == null)
			{
				throw new SVSToolException("", this.ToolType);
			}
                
			int rifX = 0;
			int rifY = 0;
			int rifWidth = 0;
			int rifHeight = 0;
			int alpha_180 = System.Convert.ToInt32((toolAlpha * 180 / Math.PI)); 
			int direction = 0;
			// Same angle-to-direction inversion as ReadToolInputParams_10.
			switch (alpha_180)
			{
				case 0:
					direction = 0;
					rifX = toolX;
					rifY = toolY;
					rifWidth = toolWidth;
					rifHeight = toolHeight;
					break;
				case 180:
					direction = 1;
					rifX = toolX - toolWidth;
					rifY = toolY - toolHeight;
					rifWidth = toolWidth;
					rifHeight = toolHeight;
					break;
				case 90:
					direction = 2;
					rifX = toolX;
					rifY = toolY;
					rifWidth = toolHeight;
					rifHeight = toolWidth;
					break;
				case 270:
					direction = 3;
					rifX = toolX - toolHeight;
					rifY = toolY - toolWidth;
					rifWidth = toolHeight;
					rifHeight = toolWidth;
					break;
				default:
					direction = 0;
					rifX = toolX;
					rifY = toolY;
					rifWidth = toolWidth;
					rifHeight = toolHeight;
					break;
			}
            
			tempToolRoi.CurrentLocation = new Point(rifX, rifY);
			tempToolRoi.CurrentSize = new Size(rifWidth, rifHeight);
            
			/* this property has to be set after alpha = toolALpha */
			this.ToolRoi = tempToolRoi;

			this.DIRECTION = direction;

            /* Edge Variation Adjustable */
            this.EdgeVariation_Adjustable = Convert.ToBoolean(stream[offset++]);

			/* EDGE_VARIATION */
			offset++;
            int edge_variation = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out edge_variation, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			EDGE_VARIATION = edge_variation;

            /* Threshold Ass Adjustable */
            this.ThresholdAss_Adjustable = Convert.ToBoolean(stream[offset++]);

			/* THRESHOLD_ASS */
			offset++;
			int threshold_ass = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out threshold_ass, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			THRESHOLD_ASS = threshold_ass;

            /* Threshold Search Adjustable */
            this.ThresholdSearch_Adjustable = Convert.ToBoolean(stream[offset++]);
            
			/* THRESHOLD_SEARCH */
			offset++;
			int threshold_search = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out threshold_search, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			THRESHOLD_SEARCH = threshold_search;

            /* Threshold Bar Adjustable */
            this.ThresholdBar_Adjustable = Convert.ToBoolean(stream[offset++]);

			/* THRESHOLD_BAR */
			offset++;
			int threshold_bar = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out threshold_bar, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			THRESHOLD_BAR = threshold_bar;
            
            /* Dist Min Adjustable */
            this.DistMin_Adjustable = Convert.ToBoolean(stream[offset++]);

			/* DIST_MIN */
			offset++;
			double dist_min = 0;
			if (!ByteStreamUtilities.ReadDoubleLI(out dist_min, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			DIST_MIN = dist_min;

            /* Dist Max Adjustable */
            this.DistMax_Adjustable = Convert.ToBoolean(stream[offset++]);

			/* DIST_MAX */
			offset++;
			double dist_max = 0;
			if (!ByteStreamUtilities.ReadDoubleLI(out dist_max, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			DIST_MAX = dist_max;

            /* Count Min Adjustable */
            this.CountMin_Adjustable = Convert.ToBoolean(stream[offset++]);
            
			/* COUNT_MIN */
			offset++;
			int count_min = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out count_min, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			COUNT_MIN = count_min;

            /* Count Max Adjustable */
            this.CountMax_Adjustable = Convert.ToBoolean(stream[offset++]);
            
			/* COUNT_MAX */
			offset++;
			int count_max = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out count_max, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			COUNT_MAX = count_max;

            Console.WriteLine("EDGE COUNT: read20 -> UseDirection = " + UseDirection.ToString());


            return true;
		}
        
		/// <summary>
		/// Reads the 2.1 layout. The stored UseDirection byte decides how x, y, width, height and
		/// alpha are read. Either they are a directional corner with a radian angle that picks
		/// DIRECTION, or they are a centre, size and angle stored on the ROI unchanged.
		/// </summary>
		private bool ReadToolInputParams_21(ref byte[] stream, ref int offset)
		{
			if (stream == null)
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* Roi Adjustable */
			Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

			/* x */
			int toolX= 0;
			offset++;
			if (!ByteStreamUtilities.ReadInt32LI(out toolX, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* y */
			int toolY = 0;
			offset++;
			if (!ByteStreamUtilities.ReadInt32LI(out toolY, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* width */
			int toolWidth = 0;
			offset++;
			if (!ByteStreamUtilities.ReadInt32LI(out toolWidth, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* height */
			int toolHeight = 0;
			offset++;
			if (!ByteStreamUtilities.ReadInt32LI(out toolHeight, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* alpha */
			double toolAlpha = 0;
			offset++;
			if (!ByteStreamUtilities.ReadDoubleLI(out toolAlpha, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

            Console.WriteLine("EDGE COUNT: read21 -> alpha = " + toolAlpha);

			/* shape */
			offset++;
			int toolShape = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out toolShape, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
            /* UseDirection */
			offset++;
            // offset++ skips the UCHAR tag, and the next byte is the flag; any nonzero value means
            // true.
            UseDirection = Convert.ToBoolean(stream[offset++]);

            Console.WriteLine("EDGE COUNT: read21 -> UseDirection = " + UseDirection.ToString());


			// The factory gets the negated flag, the same pairing used by the other readers and by
			// SetParamsFromXmlNode.
			ROI tempToolRoi = SVSToolFactory.CreateToolRoi(ToolType, !UseDirection);
            if (tempToolRoi == null)
			{
				throw new SVSToolException("", this.ToolType);
			}

			// In the directional case the writer's corner shift and size swap are undone, and
			// RifSize, RifLocation and DIRECTION are set. In the other case the values are stored
			// as centre, size and Alpha, and DIRECTION keeps its previous value.
			if (UseDirection)
			{
				int rifX = 0; 
				int rifY = 0;
				int rifWidth = 0;
				int rifHeight = 0;
				int alpha_180 = Convert.ToInt32((toolAlpha * 180 / Math.PI)); 
				int direction = 0;
				switch (alpha_180)
				{
					case 0:
						direction = 0;
						rifX = toolX;
						rifY = toolY;
						rifWidth = toolWidth;
						rifHeight = toolHeight;
						break;
					case 180:
						direction = 1;
						rifX = toolX - toolWidth;
						rifY = toolY - toolHeight;
						rifWidth = toolWidth;
						rifHeight = toolHeight;
						break;
					case 90:
						direction = 2;
						rifX = toolX;
						rifY = toolY;
						rifWidth = toolHeight;
						rifHeight = toolWidth;
						break;
					case 270:
						direction = 3;
						rifX = toolX - toolHeight;
						rifY = toolY - toolWidth;
						rifWidth = toolHeight;
						rifHeight = toolWidth;
						break;
					default:
						direction = 0;
						rifX = toolX;
						rifY = toolY;
						rifWidth = toolWidth;
						rifHeight = toolHeight;
						break;
				}

				tempToolRoi.RifSize = new Size(rifWidth, rifHeight);
				tempToolRoi.RifLocation = new Point(rifX, rifY);

				this.DIRECTION = direction;
			}
			else
			{
				tempToolRoi.RifSize = new Size(toolWidth, toolHeight);
				tempToolRoi.RifCenterLocation = new Point(toolX, toolY);
				tempToolRoi.Alpha = toolAlpha;
			}
            
			/* this property has to be set after alpha = toolALpha */
			this.ToolRoi = tempToolRoi;

			/* NotGate Adjustable */
			this.NotGate_Adjustable = Convert.ToBoolean(stream[offset++]);
        
			/* NotGate */
			offset++;
			// The NotGate value comes after its bare adjustable byte and a UCHAR tag, which the
			// offset++ above skips.
			this.NotGate = Convert.ToBoolean(stream[offset++]);
        
			/* Edge Variation Adjustable */
			this.EdgeVariation_Adjustable = Convert.ToBoolean(stream[offset++]);

			/* EDGE_VARIATION */
			offset++;
			int edge_variation = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out edge_variation, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			EDGE_VARIATION = edge_variation;
            
			/* Threshold Ass Adjustable */
			this.ThresholdAss_Adjustable = Convert.ToBoolean(stream[offset++]);

			/* THRESHOLD_ASS */
			offset++;
			int threshold_ass = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out threshold_ass, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			THRESHOLD_ASS = threshold_ass;

			/* Threshold Search Adjustable */
			this.ThresholdSearch_Adjustable = Convert.ToBoolean(stream[offset++]);
            
			/* THRESHOLD_SEARCH */
			offset++;
			int threshold_search = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out threshold_search, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			THRESHOLD_SEARCH = threshold_search;

			/* Threshold Bar Adjustable */
			this.ThresholdBar_Adjustable = Convert.ToBoolean(stream[offset++]);

			/* THRESHOLD_BAR */
			offset++;
			int threshold_bar = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out threshold_bar, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			THRESHOLD_BAR = threshold_bar;

			/* Dist Min Adjustable */
			this.DistMin_Adjustable = Convert.ToBoolean(stream[offset++]);

			/* DIST_MIN */
			offset++;
			double dist_min = 0;
			if (!ByteStreamUtilities.ReadDoubleLI(out dist_min, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			DIST_MIN = dist_min;

			/* Dist Max Adjustable */
			this.DistMax_Adjustable = Convert.ToBoolean(stream[offset++]);

			/* DIST_MAX */
			offset++;
			double dist_max = 0;
			if (!ByteStreamUtilities.ReadDoubleLI(out dist_max, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			DIST_MAX = dist_max;

            /* Count Min Adjustable */
            this.CountMin_Adjustable = Convert.ToBoolean(stream[offset++]);

			/* COUNT_MIN */
			offset++;
			int count_min = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out count_min, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			COUNT_MIN = count_min;

            /* Count Max Adjustable */
            this.CountMax_Adjustable = Convert.ToBoolean(stream[offset++]);

			/* COUNT_MAX */
			offset++;
			int count_max = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out count_max, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			COUNT_MAX = count_max;

			/* shapeX */
			int shapeX = 0;
			// The two shape corner values carry no tag, so no offset++ comes before them, matching
			// the untagged writes.
			if (!ByteStreamUtilities.ReadInt32LI(out shapeX, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			TopLeftX = shapeX;

			/* shapeY */
			int shapeY = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out shapeY, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			TopLeftY = shapeY;


			return true;
		}

        /// <summary>
        /// Reads the 2.2 layout: the 2.1 steps, plus the input-position list between the count
        /// settings and the shape corner values.
        /// </summary>
        private bool ReadToolInputParams_22(ref byte[] stream, ref int offset)
        {
            if (stream == null)
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* Roi Adjustable */
            Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

            /* x */
            int toolX = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out toolX, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* y */
            int toolY = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out toolY, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* width */
            int toolWidth = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out toolWidth, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* height */
            int toolHeight = 0;
            offset++;
            if (!ByteStreamUtilities.ReadInt32LI(out toolHeight, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            /* alpha */
            double toolAlpha = 0;
            offset++;
            if (!ByteStreamUtilities.ReadDoubleLI(out toolAlpha, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

            Console.WriteLine("EDGE COUNT: read21 -> alpha = " + toolAlpha);

            /* shape */
            offset++;
            int toolShape = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out toolShape, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }
            /* UseDirection */
            offset++;
            UseDirection = Convert.ToBoolean(stream[offset++]);

            Console.WriteLine("EDGE COUNT: read21 -> UseDirection = " + UseDirection.ToString());


            ROI tempToolRoi = SVSToolFactory.CreateToolRoi(ToolType, !UseDirection);
            if (tempToolRoi == null)
            {
                throw new SVSToolException("", this.ToolType);
            }

            // Same rebuild as ReadToolInputParams_21. A rounded angle other than 0, 90, 180 or 270
            // falls back to direction 0 with the values as stored.
            if (UseDirection)
            {
                int rifX = 0;
                int rifY = 0;
                int rifWidth = 0;
                int rifHeight = 0;
                int alpha_180 = Convert.ToInt32((toolAlpha * 180 / Math.PI));
                int direction = 0;
                switch (alpha_180)
                {
                    case 0:
                        direction = 0;
                        rifX = toolX;
                        rifY = toolY;
                        rifWidth = toolWidth;
                        rifHeight = toolHeight;
                        break;
                    case 180:
                        direction = 1;
                        rifX = toolX - toolWidth;
                        rifY = toolY - toolHeight;
                        rifWidth = toolWidth;
                        rifHeight = toolHeight;
                        break;
                    case 90:
                        direction = 2;
                        rifX = toolX;
                        rifY = toolY;
                        rifWidth = toolHeight;
                        rifHeight = toolWidth;
                        break;
                    case 270:
                        direction = 3;
                        rifX = toolX - toolHeight;
                        rifY = toolY - toolWidth;
                        rifWidth = toolHeight;
                        rifHeight = toolWidth;
                        break;
                    default:
                        direction = 0;
                        rifX = toolX;
                        rifY = toolY;
                        rifWidth = toolWidth;
                        rifHeight = toolHeight;
                        break;
                }

                tempToolRoi.RifSize = new Size(rifWidth, rifHeight);
                tempToolRoi.RifLocation = new Point(rifX, rifY);

                this.DIRECTION = direction;
            }
            else
            {
                tempToolRoi.RifSize = new Size(toolWidth, toolHeight);
                tempToolRoi.RifCenterLocation = new Point(toolX, toolY);
                tempToolRoi.Alpha = toolAlpha;
            }

            /* this property has to be set after alpha = toolALpha */
            this.ToolRoi = tempToolRoi;

            /* NotGate Adjustable */
            this.NotGate_Adjustable = Convert.ToBoolean(stream[offset++]);

            /* NotGate */
            offset++;
            this.NotGate = Convert.ToBoolean(stream[offset++]);

            /* Edge Variation Adjustable */
            this.EdgeVariation_Adjustable = Convert.ToBoolean(stream[offset++]);

            /* EDGE_VARIATION */
            offset++;
            int edge_variation = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out edge_variation, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }
            EDGE_VARIATION = edge_variation;

            /* Threshold Ass Adjustable */
            this.ThresholdAss_Adjustable = Convert.ToBoolean(stream[offset++]);

            /* THRESHOLD_ASS */
            offset++;
            int threshold_ass = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out threshold_ass, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }
            THRESHOLD_ASS = threshold_ass;

            /* Threshold Search Adjustable */
            this.ThresholdSearch_Adjustable = Convert.ToBoolean(stream[offset++]);

            /* THRESHOLD_SEARCH */
            offset++;
            int threshold_search = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out threshold_search, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }
            THRESHOLD_SEARCH = threshold_search;

            /* Threshold Bar Adjustable */
            this.ThresholdBar_Adjustable = Convert.ToBoolean(stream[offset++]);

            /* THRESHOLD_BAR */
            offset++;
            int threshold_bar = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out threshold_bar, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }
            THRESHOLD_BAR = threshold_bar;

            /* Dist Min Adjustable */
            this.DistMin_Adjustable = Convert.ToBoolean(stream[offset++]);

            /* DIST_MIN */
            offset++;
            double dist_min = 0;
            if (!ByteStreamUtilities.ReadDoubleLI(out dist_min, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }
            DIST_MIN = dist_min;

            /* Dist Max Adjustable */
            this.DistMax_Adjustable = Convert.ToBoolean(stream[offset++]);

            /* DIST_MAX */
            offset++;
            double dist_max = 0;
            if (!ByteStreamUtilities.ReadDoubleLI(out dist_max, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }
            DIST_MAX = dist_max;

            /* Count Min Adjustable */
            this.CountMin_Adjustable = Convert.ToBoolean(stream[offset++]);

            /* COUNT_MIN */
            offset++;
            int count_min = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out count_min, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }
            COUNT_MIN = count_min;

            /* Count Max Adjustable */
            this.CountMax_Adjustable = Convert.ToBoolean(stream[offset++]);

            /* COUNT_MAX */
            offset++;
            int count_max = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out count_max, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }
            COUNT_MAX = count_max;

            /* Number of logic tool inputs*/
            int iNum = Convert.ToInt32(stream[offset++]);

            //index of inputs from list
            this.inputsPositions.Clear();
            // inputsPositions is cleared first, so afterwards it holds exactly the stored indices
            // into allowedInputs, in stored order. This method records the indices only and does
            // not change inputs.
            for (int i = 0; i < iNum; i++)
            {
                this.inputsPositions.Add(Convert.ToInt32(stream[offset++]));
            }

            /* shapeX */
            int shapeX = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out shapeX, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }
            TopLeftX = shapeX;

            /* shapeY */
            int shapeY = 0;
            if (!ByteStreamUtilities.ReadInt32LI(out shapeY, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }
            TopLeftY = shapeY;


            return true;
        }
        
		/// <summary>
		/// Reads the 3.0 layout with BSRead, in the order WriteToolInputParams_30 writes it. The
		/// out arguments fill fields such as Name_Adjustable and the adjustable flags directly, so
		/// each one changes as soon as its read succeeds, even if a later read throws.
		/// </summary>
		private bool ReadToolInputParams_30(ref byte[] stream, ref int offset)
		{
			if (stream == null)
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* Name Adjustable */
			if (!ByteStreamUtilities.BSRead(out Name_Adjustable, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* Roi Adjustable */
			if (!ByteStreamUtilities.BSRead(out Roi_Adjustable, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* x */
			int toolX = 0;
			// The declared type of each local picks the BSRead overload, so it must match the type
			// handed to BSWrite for that field.
			if (!ByteStreamUtilities.BSRead(out toolX, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* y */
			int toolY = 0;
			if (!ByteStreamUtilities.BSRead(out toolY, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* width */
			int toolWidth = 0;
			if (!ByteStreamUtilities.BSRead(out toolWidth, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* height */
			int toolHeight = 0;
			if (!ByteStreamUtilities.BSRead(out toolHeight, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* alpha */
			double toolAlpha = 0;
			if (!ByteStreamUtilities.BSRead(out toolAlpha, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			Console.WriteLine("EDGE COUNT: read21 -> alpha = " + toolAlpha);

			/* shape */
            int toolShape = 0;
			if (!ByteStreamUtilities.BSRead(out toolShape, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* UseDirection */
			byte _UseDirection = 0;
            // UseDirection and NotGate travel as bytes; Convert.ToBoolean turns any nonzero byte
            // into true.
            if (!ByteStreamUtilities.BSRead(out _UseDirection, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }
            UseDirection = Convert.ToBoolean(_UseDirection);
			Console.WriteLine("EDGE COUNT: read21 -> UseDirection = " + UseDirection.ToString());

            ROI tempToolRoi = SVSToolFactory.CreateToolRoi(ToolType, !UseDirection);
			if (tempToolRoi == null)
			{
				throw new SVSToolException("", this.ToolType);
			}

			if (UseDirection)
			{
				int rifX = 0; 
				int rifY = 0;
				int rifWidth = 0;
				int rifHeight = 0;
				// Same inversion from rounded degrees to direction as the older readers.
				int alpha_180 = Convert.ToInt32((toolAlpha * 180 / Math.PI)); 
				int direction = 0;
				switch (alpha_180)
				{
					case 0:
						direction = 0;
						rifX = toolX;
						rifY = toolY;
						rifWidth = toolWidth;
						rifHeight = toolHeight;
						break;
					case 180:
						direction = 1;
						rifX = toolX - toolWidth;
						rifY = toolY - toolHeight;
						rifWidth = toolWidth;
						rifHeight = toolHeight;
						break;
					case 90:
						direction = 2;
						rifX = toolX;
						rifY = toolY;
						rifWidth = toolHeight;
						rifHeight = toolWidth;
						break;
					case 270:
						direction = 3;
						rifX = toolX - toolHeight;
						rifY = toolY - toolWidth;
						rifWidth = toolHeight;
						rifHeight = toolWidth;
						break;
					default:
						direction = 0;
						rifX = toolX;
						rifY = toolY;
						rifWidth = toolWidth;
						rifHeight = toolHeight;
						break;
				}

				tempToolRoi.RifSize = new Size(rifWidth, rifHeight);
				tempToolRoi.RifLocation = new Point(rifX, rifY);

				this.DIRECTION = direction;
			}
			else
			{
				tempToolRoi.RifSize = new Size(toolWidth, toolHeight);
				tempToolRoi.RifCenterLocation = new Point(toolX, toolY);
				tempToolRoi.Alpha = toolAlpha;
			}

			/* this property has to be set after alpha = toolALpha */
			this.ToolRoi = tempToolRoi;

			/* NotGate Adjustable */
			if (!ByteStreamUtilities.BSRead(out NotGate_Adjustable, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
        
			/* NotGate */
			byte _NotGate = 0;
			if (!ByteStreamUtilities.BSRead(out _NotGate, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
            NotGate = Convert.ToBoolean(_NotGate);
        
			/* Edge Variation Adjustable */
			if (!ByteStreamUtilities.BSRead(out EdgeVariation_Adjustable, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* EDGE_VARIATION */
            int edge_variation = 0;
			if (!ByteStreamUtilities.BSRead(out edge_variation, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			EDGE_VARIATION = edge_variation;
            
			/* Threshold Ass Adjustable */
			if (!ByteStreamUtilities.BSRead(out ThresholdAss_Adjustable, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* THRESHOLD_ASS */
			int threshold_ass = 0;
			if (!ByteStreamUtilities.BSRead(out threshold_ass, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			THRESHOLD_ASS = threshold_ass;

			/* Threshold Search Adjustable */
			if (!ByteStreamUtilities.BSRead(out ThresholdSearch_Adjustable, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
            
			/* THRESHOLD_SEARCH */
			int threshold_search = 0;
			if (!ByteStreamUtilities.BSRead(out threshold_search, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			THRESHOLD_SEARCH = threshold_search;

			/* Threshold Bar Adjustable */
			if (!ByteStreamUtilities.BSRead(out ThresholdBar_Adjustable, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* THRESHOLD_BAR */
			int threshold_bar = 0;
			if (!ByteStreamUtilities.BSRead(out threshold_bar, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			THRESHOLD_BAR = threshold_bar;

			/* Dist Min Adjustable */
			if (!ByteStreamUtilities.BSRead(out DistMin_Adjustable, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* DIST_MIN */
			double dist_min = 0;
			if (!ByteStreamUtilities.BSRead(out dist_min, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			DIST_MIN = dist_min;

			/* Dist Max Adjustable */
			if (!ByteStreamUtilities.BSRead(out DistMax_Adjustable, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* DIST_MAX */
			double dist_max = 0;
			if (!ByteStreamUtilities.BSRead(out dist_max, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			DIST_MAX = dist_max;

			/* Count Min Adjustable */
			if (!ByteStreamUtilities.BSRead(out CountMin_Adjustable, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* COUNT_MIN */
			int count_min = 0;
			if (!ByteStreamUtilities.BSRead(out count_min, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			COUNT_MIN = count_min;

			/* Count Max Adjustable */
			if (!ByteStreamUtilities.BSRead(out CountMax_Adjustable, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* COUNT_MAX */
			int count_max = 0;
			if (!ByteStreamUtilities.BSRead(out count_max, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			COUNT_MAX = count_max;

            /* Input Adjustable */
            if (!ByteStreamUtilities.BSRead(out Input_Adjustable, ref stream, ref offset))
            {
                throw new SVSToolException("", this.ToolType);
            }

			/* Number of logic tool inputs*/
			byte iNum = 0;
			// The count is a single byte, so at most 255 positions follow.
			if (!ByteStreamUtilities.BSRead(out iNum, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			//index of inputs from list
			this.inputsPositions.Clear();
			// Clearing first means the list ends up with exactly the stored positions, in stored
			// order.
			for (int i = 0; i < iNum; i++)
			{
				byte inputPos = 0;
				if (!ByteStreamUtilities.BSRead(out inputPos, ref stream, ref offset))
				{
					throw new SVSToolException("", this.ToolType);
				}

				this.inputsPositions.Add(Convert.ToInt32(inputPos));
			}
            
			/* shapeX */
			int shapeX = 0;
			if (!ByteStreamUtilities.BSRead(out shapeX, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			TopLeftX = shapeX;

			/* shapeY */
			int shapeY = 0;
			if (!ByteStreamUtilities.BSRead(out shapeY, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			TopLeftY = shapeY;

			/*Get Results Adjustable*/
			if (!ByteStreamUtilities.BSRead(out this.GetResult_Adjustable, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			/*get Results selection*/
			if (!ByteStreamUtilities.BSRead(out this.getResults, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/*Parameters Adjustable*/
			if (!ByteStreamUtilities.BSRead(out this.IncludedParams_Adjustable, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			/*Parameters selection*/
			ushort mask = 0;
			// SetParamsListFromBitMask writes every BitParamsTable key into ParamsList, so after
			// this read ParamsList holds all nine keys, whatever it held before.
			if (!ByteStreamUtilities.BSRead(out mask, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			
			//set params from readed bitmask
			SetParamsListFromBitMask(mask);

			return true;
		}


		/// <summary>
		/// Decodes a full result block for this tool: result code, ROI position (and its angle from
		/// 2.1), variation type, two distance values and the edge points found. Positions are
		/// brought back into the form the tool uses now, based on this object's UseDirection and
		/// DIRECTION, because the block does not carry them. Only result codes 0 and 1 load points;
		/// any other code skips them and sets EdgePositions to null.
		/// </summary>
		public bool SetResultFromStream(ref byte[] stream, ref int offset, string version)
		{
			if (stream == null)
			{
				throw new SVSToolException("", this.ToolType);
			}

			int dataLength = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out dataLength, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
            
			// Check that tool type is EDGE_COUNT type...
			if (Convert.ToInt32(stream[offset++]) != (int)ToolType.EDGE_COUNT_TOOL)
			{
				throw new SVSToolException("", this.ToolType);
			}
            
			// Load name...
			string toolName = "";
			if (!ByteStreamUtilities.ReadString(out toolName, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			
			// Skips the parameter-count byte; each offset++ that follows skips the type tag of the
			// next value.
			offset++;			// Number of input parameters

			int toolResult = 0;
			offset++;
			if (!ByteStreamUtilities.ReadInt32LI(out toolResult, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
            
			int roiX = 0;
			offset++;
			if (!ByteStreamUtilities.ReadInt32LI(out roiX, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			int roiY = 0;
			offset++;
			if (!ByteStreamUtilities.ReadInt32LI(out roiY, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			double roiAlpha = 0;
            // The alpha field exists only from 2.1 on; for older blocks roiAlpha stays 0.
            if (InspVersion.CompareVersions(version, "2.1") >= 0)
            {
			    offset++;		//    roiAlphaVariationFlag
			    if (!ByteStreamUtilities.ReadDoubleLI(out roiAlpha, ref stream, ref offset))
			    {
				    throw new SVSToolException("", this.ToolType);
			    }
            }

            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                offset += 5;      //    resultV_variationFlag (byte),
                                  //    resultV_ToolOriginX (int)
                offset += 5;      //    resultV_variationFlag (byte),
                                  //    resultV_ToolOriginY (int)                
            }


			// Directional tools receive the shifted corner the writers produce, so directions 1
			// and 3 subtract the current WRoi and HRoi to get back the top-left. Example:
			// direction 1 with roiX 110 and WRoi 100 gives 10.
			if (this.UseDirection)
			{
				int rifX = 0;
				int rifY = 0;
				// The current DIRECTION decides the reverse shift, since the block does not
				// include it.
				int PrevDirection = this.DIRECTION;
				switch (PrevDirection)
				{
					case 0:
						rifX = roiX;
						rifY = roiY;
						break;
					case 1:
						rifX = roiX - this.WRoi;
						rifY = roiY - this.HRoi;
						break;
					case 2:
						rifX = roiX;
						rifY = roiY;
						break;
					case 3:
						rifX = roiX - this.WRoi;
						rifY = roiY - this.HRoi;
						break;
					default:
						rifX = roiX;
						rifY = roiY;
						break;
				}
				// Only the location changes; size and DIRECTION stay as configured.
				this._toolRoi.RifLocation = new Point(rifX, rifY);
			}
			else
			{
                // For tools with a free angle, from 2.1 the position is the region's centre, and
                // before 2.1 it is treated as the reference corner. Alpha is taken from the block,
                // which is 0 for blocks older than 2.1.
                if (InspVersion.CompareVersions(version, "2.1") >= 0)
                {
				    this._toolRoi.RifCenterLocation = new Point(roiX, roiY);
                }
                else
                {
                    this._toolRoi.RifLocation = new Point(roiX, roiY);
                }
				this._toolRoi.Alpha = roiAlpha;
			}

			int edgeSearchDirection = 0;
			offset++;
			if (!ByteStreamUtilities.ReadInt32LI(out edgeSearchDirection, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			// The variation type reported in the result replaces the configured EDGE_VARIATION.
			EDGE_VARIATION = edgeSearchDirection;

			double avgDistance = 0;
			offset++;
			if (!ByteStreamUtilities.ReadDoubleLI(out avgDistance, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			double distDeviation = 0;
			offset++;
			if (!ByteStreamUtilities.ReadDoubleLI(out distDeviation, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			// Codes 0 and 1 load points the same way. Each point is two tagged ints, x then y, and
			// the count is checked before the array is allocated.
			switch (toolResult)
			{
				case 0:
					int pointsNumber = 0;
					offset++;
					if (!ByteStreamUtilities.ReadInt32LI(out pointsNumber, ref stream, ref offset))
					{
						throw new SVSToolException("", this.ToolType);
					}
					// Rejects a negative count or one that cannot fit in the remaining bytes, so a
					// corrupt count cannot lead to a huge allocation or an out-of-range read
					// partway through.
					if (!IsPointCountInStream(pointsNumber, stream, offset))
					{
						throw new SVSToolException("", this.ToolType);
					}
            
					// Points are read as ints and widened to PointF, so they never carry a
					// fractional part.
					PointF[] pointsArray = new PointF[pointsNumber];
					for (int k=0; k<pointsNumber; k++)
					{
						int x = 0;
						int y = 0;

						/* read x */
						offset++;
						if (!ByteStreamUtilities.ReadInt32LI(out x, ref stream, ref offset))
						{
							throw new SVSToolException("", this.ToolType);
						}

						/* read y */
						offset++;
						if (!ByteStreamUtilities.ReadInt32LI(out y, ref stream, ref offset))
						{
							throw new SVSToolException("", this.ToolType);
						}
			
						pointsArray[k] = new PointF(x, y);
					}
					
					base.EdgePositions = pointsArray;
					break;

				case 1:

					pointsNumber = 0;
					offset++;
					if (!ByteStreamUtilities.ReadInt32LI(out pointsNumber, ref stream, ref offset))
					{
						throw new SVSToolException("", this.ToolType);
					}
					if (!IsPointCountInStream(pointsNumber, stream, offset))
					{
						throw new SVSToolException("", this.ToolType);
					}
            
					pointsArray = new PointF[pointsNumber];
					for (int j=0; j<pointsNumber; j++)
					{
						int x = 0;
						int y = 0;

						/* read x */
						offset++;
						if (!ByteStreamUtilities.ReadInt32LI(out x, ref stream, ref offset))
						{
							throw new SVSToolException("", this.ToolType);
						}

						/* read y */
						offset++;
						if (!ByteStreamUtilities.ReadInt32LI(out y, ref stream, ref offset))
						{
							throw new SVSToolException("", this.ToolType);
						}
			
						pointsArray[j] = new PointF(x, y);
					}
            
					base.EdgePositions = pointsArray;
					break;
            
				// For other result codes the points are still present. They are checked and
				// skipped so offset ends past them, and EdgePositions becomes null.
				default:
                    int dim = 0;
				    offset++;
				    if (!ByteStreamUtilities.ReadInt32LI(out dim, ref stream, ref offset))
				    {
					    throw new SVSToolException("", this.ToolType);
				    }
				    if (!IsPointCountInStream(dim, stream, offset))
				    {
					    throw new SVSToolException("", this.ToolType);
				    }
				    for (int j=0; j<dim; j++)
				    {
					    // 10 bytes per point: two values of a tag byte plus a 4-byte int each.
					    offset += 10;
				    }
                    base.EdgePositions = null;
					break;
			}

			// IntResult is set last, so if a point read fails the previous result code stays,
			// although the ROI position has already changed.
			this.IntResult = toolResult;
            
			return true;
		}

		/* each point is stored as two typed int values (1 + 4 bytes each) */
		private static bool IsPointCountInStream(int count, byte[] stream, int offset)
		{
			// Integer division rounds the limit down: 45 remaining bytes allow at most 4 points.
			// Dividing the space, instead of multiplying count by 10, cannot overflow for a huge
			// count.
			return count >= 0 && count <= (stream.Length - offset) / 10;
		}

		/// <summary>
		/// Decodes the short per-inspection result: a type byte with no length prefix, the name, an
		/// untagged result int and an execution-time double. The name must equal ToolName or the
		/// call throws, which ties the block to this tool. From 3.0 the part counters are read from
		/// the stream; before that they are counted here, where a result of 0 counts as a pass and
		/// anything else as a fail.
		/// </summary>
		public bool SetFastResultFromStream(ref byte[] stream, ref int offset, string version)
		{
			if (stream == null)
			{
				throw new SVSToolException("", this.ToolType);
			}

			// Check that tool type is EDGE_COUNT type...
			if (Convert.ToInt32(stream[offset++]) != (int)ToolType.EDGE_COUNT_TOOL)
			{
				throw new SVSToolException("", this.ToolType);
			}

			// Check that tool name is the same...
			string toolName = "";
			if (!ByteStreamUtilities.ReadString(out toolName, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			if (!toolName.Equals(this.ToolName))
			{
				throw new SVSToolException("", this.ToolType);
			}

			int toolResult = 0;
			// No type tag comes before the result or the time here, unlike in the full result
			// block.
			if (!ByteStreamUtilities.ReadInt32LI(out toolResult, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
            
			// IntResult changes before the time is read, so a buffer that ends after this point
			// still leaves the new result in place.
			this.IntResult = toolResult;

			double toolFineTime = 0;
			if (!ByteStreamUtilities.ReadDoubleLI(out toolFineTime, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			// This is the value Statistics later shows with two decimals and " ms".
			base.ExecutionTime = toolFineTime;

			// The 3.0 path returns at once, so the increments below never run and the stream's
			// counters replace the local ones.
			if (InspVersion.CompareVersions(version, "3.0") >= 0)
			{
				return this.ReadFastResult_30(ref stream, ref offset);
			}
		
			// PartCounter counts every fast result decoded for versions before 3.0.
			this.PartCounter++;
			if (IntResult == 0)
			{
				this.PartPassCounter++;
			}
			else
			{
				this.PartFailCounter++;
			}

			return true;
		}
        
		/// <summary>
		/// Reads three untagged ints straight into PartCounter, PartPassCounter and
		/// PartFailCounter, in that order, replacing any local counts. Passing them with out
		/// requires them to be fields, not properties.
		/// </summary>
		public bool ReadFastResult_30(ref byte[] stream, ref int offset)
		{
			/* read part counter */
			if (!ByteStreamUtilities.ReadInt32LI(out this.PartCounter, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* read part pass counter */
			if (!ByteStreamUtilities.ReadInt32LI(out this.PartPassCounter, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}

			/* read part fail counter */
			if (!ByteStreamUtilities.ReadInt32LI(out this.PartFailCounter, ref stream, ref offset))
			{
				throw new SVSToolException("", this.ToolType);
			}
			
			return true;
		}

		/// <summary>
		/// Builds localized display lines for the configuration and the last result: name, type,
		/// computed count, expected minimum and maximum, sensitivity, noise rejection, variation
		/// type and points found. The direction line is added only when USE_DIRECTION is set.
		/// </summary>
		public string[] ToStringArray(CultureInfo culture)
		{
			// GetString returns null for a key missing from an existing resource set, and string
			// concatenation turns that into empty text.
			ResourceManager rmSVSApp = new ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", this.GetType().Assembly);

			string[] respStrArray;
			// The array has ten entries with USE_DIRECTION and nine without, so the direction line
			// exists only in the first case.
			if (this.USE_DIRECTION)
				respStrArray = new string[10];
			else
				respStrArray = new string[9];

			respStrArray[0] = this.ToolName;
            // The tool type text is itself a resource key built by ParamsTable, which is then
            // localized.
            respStrArray[1] = rmSVSApp.GetString("inspParams_toolType", culture) + " " + rmSVSApp.GetString(ParamsTable.GetToolTypeAsString(this.ToolType), culture);
            respStrArray[2] = rmSVSApp.GetString("inspParams_toolCalc", culture) + " " + this.EDGE_COUNT;
            respStrArray[3] = rmSVSApp.GetString("inspParams_toolExpMin", culture) + " " + this.COUNT_MIN;
            respStrArray[4] = rmSVSApp.GetString("inspParams_toolExpMax", culture) + " " + this.COUNT_MAX;
			// Sensitivity is shown as 100 minus THRESHOLD_SEARCH, so a threshold of 30 shows 70%.
			respStrArray[5] = rmSVSApp.GetString("inspParams_toolSensitivity", culture) + " " + (100 - this.THRESHOLD_SEARCH) + "%";
            respStrArray[6] = rmSVSApp.GetString("inspParams_toolNoiseReject", culture) + " " + this.THRESHOLD_ASS;
            // Convert.ToByte throws OverflowException if EDGE_VARIATION is below 0 or above 255.
            respStrArray[7] = rmSVSApp.GetString("inspParams_toolVarType", culture) + " " + rmSVSApp.GetString(ParamsTable.GetEdgeLoactorVariationTypeAsString(Convert.ToByte(this.EDGE_VARIATION)), culture);

			// EdgePositions is null after a result code other than 0 or 1, which shows as 0
			// points.
			if (this.EdgePositions != null)
			{
                respStrArray[8] = rmSVSApp.GetString("inspParams_toolPointsFount", culture) + " " + this.EdgePositions.Length;
			}
			else
			{
                respStrArray[8] = rmSVSApp.GetString("inspParams_toolPointsFount", culture) + " " + 0;
			}

			if (this.USE_DIRECTION)
			{
                // The direction label key is dir_ followed by the number, for example dir_2 for
                // direction 2.
                respStrArray[9] = rmSVSApp.GetString("inspParams_toolDirection", culture) + " " + rmSVSApp.GetString("dir_" + this.DIRECTION.ToString(), culture);
			}
            
			return respStrArray;
		}

        /// <summary>
        /// With statistics set, returns a shorter list without the computed count and points found,
        /// so the indices shift and the direction, when present, sits at 7 instead of 9. Without
        /// it, returns the full ToStringArray(culture) list.
        /// </summary>
        public string[] ToStringArray(CultureInfo culture, bool statistics)
        {
            if (statistics)
            {
                ResourceManager rmSVSApp = new ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", this.GetType().Assembly);

                string[] respStrArray;
                if (this.USE_DIRECTION)
                    respStrArray = new string[8];
                else
                    respStrArray = new string[7];

                respStrArray[0] = this.ToolName;
                respStrArray[1] = rmSVSApp.GetString("inspParams_toolType", culture) + " " + rmSVSApp.GetString(ParamsTable.GetToolTypeAsString(this.ToolType), culture);
                respStrArray[2] = rmSVSApp.GetString("inspParams_toolExpMin", culture) + " " + this.COUNT_MIN;
                respStrArray[3] = rmSVSApp.GetString("inspParams_toolExpMax", culture) + " " + this.COUNT_MAX;
                respStrArray[4] = rmSVSApp.GetString("inspParams_toolSensitivity", culture) + " " + (100 - this.THRESHOLD_SEARCH) + "%";
                respStrArray[5] = rmSVSApp.GetString("inspParams_toolNoiseReject", culture) + " " + this.THRESHOLD_ASS;
                respStrArray[6] = rmSVSApp.GetString("inspParams_toolVarType", culture) + " " + rmSVSApp.GetString(ParamsTable.GetEdgeLoactorVariationTypeAsString(Convert.ToByte(this.EDGE_VARIATION)), culture);

                if (this.USE_DIRECTION)
                {
                    respStrArray[7] = rmSVSApp.GetString("inspParams_toolDirection", culture) + " " + rmSVSApp.GetString("dir_" + this.DIRECTION.ToString(), culture);
                }

                return respStrArray;
            }
            else
            {
                return ToStringArray(culture);
            }
        }

        /// <summary>
        /// Exposes five adjustable flags as label:value strings in a fixed order: ROI, absolute
        /// threshold, search threshold, count minimum and count maximum. The setter reads them back
        /// by position, not by label.
        /// </summary>
        public string[] TALRONOR_Flags
        {
            get
            {
                string[] respTALRONORFlagStrArray = {
																   "Roi:" + Convert.ToString(this.Roi_Adjustable),
																   "Threshold_Absolute (Noise rejection):" + Convert.ToString(this.ThresholdAss_Adjustable),
                                                                   "Threshold_Search (Sensitivity):" + Convert.ToString(this.ThresholdSearch_Adjustable),
                                                                   "CountMin:" + Convert.ToString(this.CountMin_Adjustable),
                                                                   "CountMax:" + Convert.ToString(this.CountMax_Adjustable)
															   };

                return respTALRONORFlagStrArray;
            }
            set
            {
                // The cast needs a string array with at least five entries; a shorter array throws
                // IndexOutOfRangeException.
                string[] strVeMESFlag = (string[])value;
                
                // An entry is applied only when splitting on ':' gives exactly two parts, for
                // example CountMin:True; an entry with no colon or with two colons is ignored.
                // Convert.ToBoolean accepts True or False in any letter case and throws
                // FormatException for other text.
                string[] currentValue = (strVeMESFlag[0].Split((char)':'));
                if (currentValue.Length == 2)
                    this.Roi_Adjustable = Convert.ToBoolean(currentValue[1]);

                currentValue = (strVeMESFlag[1].Split((char)':'));
                if (currentValue.Length == 2)
                    this.ThresholdAss_Adjustable = Convert.ToBoolean(currentValue[1]);

                currentValue = (strVeMESFlag[2].Split((char)':'));
                if (currentValue.Length == 2)
                    this.ThresholdSearch_Adjustable = Convert.ToBoolean(currentValue[1]);

                currentValue = (strVeMESFlag[3].Split((char)':'));
                if (currentValue.Length == 2)
                    this.CountMin_Adjustable = Convert.ToBoolean(currentValue[1]);

                currentValue = (strVeMESFlag[4].Split((char)':'));
                if (currentValue.Length == 2)
                    this.CountMax_Adjustable = Convert.ToBoolean(currentValue[1]);
            }
        }

		#region Compatibility methods

		/// <summary>
		/// Picks the XML layout. Up to 1.2 gets the hand-built 1.0 form, and up to 2.1 the 2.0
		/// form, so 2.1 shares it, unlike in the binary stream. 2.2 gets the 2.2 form, and 3.0 and
		/// later the 3.0 form. A version above 2.2 and below 3.0 returns false without writing
		/// anything.
		/// </summary>
		public bool GetParamsAsXmlNode(ref XmlDocument xmlDocument, ref XmlElement bToolNode, string version)
		{
			if (InspVersion.CompareVersions(version, "1.2") <= 0)
			{
				return this.GetParamsAsXmlNode_10(ref xmlDocument, ref bToolNode);
			}
			if (InspVersion.CompareVersions(version, "2.1") <= 0)
			{
				return this.GetParamsAsXmlNode_20(ref xmlDocument, ref bToolNode);
			}
			if (InspVersion.CompareVersions(version, "2.2") <= 0)
			{
				return this.GetParamsAsXmlNode_22(ref xmlDocument, ref bToolNode);
			}
			if (InspVersion.CompareVersions(version, "3.0") >= 0)
			{
				return this.GetParamsAsXmlNode_30(ref xmlDocument, ref bToolNode);
			}
			return false;
		}

		/// <summary>
		/// Replaces the children of ecNode with type, name and a params element. params holds the
		/// ROI and one param per setting, with value and adjustable text from Convert.ToString, so
		/// booleans appear as True or False.
		/// </summary>
		public bool GetParamsAsXmlNode_20(ref XmlDocument xmlDocument, ref XmlElement ecNode)
		{
			if (xmlDocument == null || ecNode == null)
			{
				throw new SVSToolException("", this.ToolType);
			}

			// XmlElement.RemoveAll also removes the element's attributes, not only its children.
			if (ecNode.ChildNodes.Count != 0)
			{
				ecNode.RemoveAll();
			}

			/* Create the type node */
			XmlElement typeNode = xmlDocument.CreateElement(TypeNodeName);
			typeNode.InnerText = ParamsTable.GetToolTypeAsString(this.ToolType);
			ecNode.AppendChild(typeNode);

			/* Create the name node */
			XmlElement nameNode = xmlDocument.CreateElement(NameNodeName);
			// The name comes from the _toolName field; setting InnerText escapes markup
			// characters.
			nameNode.InnerText = this._toolName;
			ecNode.AppendChild(nameNode);

			// Every setting goes under params, which is where SetParamsFromXmlNode looks for the
			// roi element and the param elements.
			XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
			ecNode.AppendChild(paramsNode);

			/* Roi Param */
            XmlElement roiNode;
            // Directional tools pass the direction as degrees (0, 180, 90 and 270 for directions 0
            // to 3) to CreateRoiParamNode; other tools use the overload without an angle.
            if (UseDirection) 
            {
                double alpha = 0;
                switch(this.DIRECTION)
                {
                    case 1:
                        alpha = 180;
                        break;
                    case 2:
                        alpha = 90;
                        break;
                    case 3:
                        alpha = 270;
                        break;
                }
                roiNode = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, this._toolRoi, Convert.ToString(this.Roi_Adjustable), alpha);
            } else
                roiNode = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, this._toolRoi, Convert.ToString(this.Roi_Adjustable));

            paramsNode.AppendChild(roiNode);

			/* Inputs param*/
			XmlElement reversedNode = ByteStreamUtilities.CreateInputParamNode(
					xmlDocument,
					ReversedNodeNameInnerText,
					Convert.ToString(this.NotGate),
					Convert.ToString(this.NotGate_Adjustable));
			paramsNode.AppendChild(reversedNode);

			XmlElement edgeVariationNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				EdgeVariationNodeNameInnerText,
				Convert.ToString(this.EDGE_VARIATION),
                Convert.ToString(this.EdgeVariation_Adjustable));
			paramsNode.AppendChild(edgeVariationNode);

			XmlElement thresholdAssNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				ThresholdAssNodeNameInnerText,
				Convert.ToString(this.THRESHOLD_ASS),
				Convert.ToString(this.ThresholdAss_Adjustable));
			paramsNode.AppendChild(thresholdAssNode);

			XmlElement thresholdSearchNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				ThresholdSearchNodeNameInnerText,
				Convert.ToString(this.THRESHOLD_SEARCH),
				Convert.ToString(this.ThresholdSearch_Adjustable));
			paramsNode.AppendChild(thresholdSearchNode);

			XmlElement thresholdBarNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				ThresholdBarNodeNameInnerText,
				Convert.ToString(this.THRESHOLD_BAR),
				Convert.ToString(this.ThresholdBar_Adjustable));
			paramsNode.AppendChild(thresholdBarNode);

			XmlElement distMinNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				DistMinNodeNameInnerText,
				Convert.ToString(this.DIST_MIN),
				Convert.ToString(this.DistMin_Adjustable));
			paramsNode.AppendChild(distMinNode);

			XmlElement distMaxNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				DistMaxNodeNameInnerText,
				Convert.ToString(this.DIST_MAX),
				Convert.ToString(this.DistMax_Adjustable));
			paramsNode.AppendChild(distMaxNode);

			XmlElement countMinNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				CountMinNodeNameInnerText,
				Convert.ToString(this.COUNT_MIN),
				Convert.ToString(this.CountMin_Adjustable));
			paramsNode.AppendChild(countMinNode);

			XmlElement countMaxNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				CountMaxNodeNameInnerText,
				Convert.ToString(this.COUNT_MAX),
				Convert.ToString(this.CountMax_Adjustable));
			paramsNode.AppendChild(countMaxNode);

			// The shape corner values use Input_Adjustable as their adjustable text.
			XmlElement shapeXNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				ShapeXNodeNameInnertext,
				Convert.ToString(this.TopLeftX),
				Convert.ToString(this.Input_Adjustable));
			paramsNode.AppendChild(shapeXNode);

			XmlElement shapeYNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				ShapeYNodeNameInnerText,
				Convert.ToString(this.TopLeftY),
				Convert.ToString(this.Input_Adjustable));
			paramsNode.AppendChild(shapeYNode);

			return true;
		}

		/// <summary>
		/// Same as the 2.0 form, plus one input_name param per connected input found in
		/// allowedInputs, giving its index. These are written between the count settings and the
		/// shape corner values.
		/// </summary>
		public bool GetParamsAsXmlNode_22(ref XmlDocument xmlDocument, ref XmlElement ecNode)
		{
			if (xmlDocument == null || ecNode == null)
			{
				throw new SVSToolException("", this.ToolType);
			}

			if (ecNode.ChildNodes.Count != 0)
			{
				ecNode.RemoveAll();
			}

			/* Create the type node */
			XmlElement typeNode = xmlDocument.CreateElement(TypeNodeName);
			typeNode.InnerText = ParamsTable.GetToolTypeAsString(this.ToolType);
			ecNode.AppendChild(typeNode);

			/* Create the name node */
			XmlElement nameNode = xmlDocument.CreateElement(NameNodeName);
			nameNode.InnerText = this._toolName;
			ecNode.AppendChild(nameNode);

			XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
			ecNode.AppendChild(paramsNode);

			/* Roi Param */
            XmlElement roiNode;
            if (UseDirection)
            {
                double alpha = 0;
                switch (this.DIRECTION)
                {
                    case 1:
                        alpha = 180;
                        break;
                    case 2:
                        alpha = 90;
                        break;
                    case 3:
                        alpha = 270;
                        break;
                }
                roiNode = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, this._toolRoi, Convert.ToString(this.Roi_Adjustable), alpha);
            }
            else
                roiNode = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, this._toolRoi, Convert.ToString(this.Roi_Adjustable));

			paramsNode.AppendChild(roiNode);

			/* Inputs param*/
			XmlElement reversedNode = ByteStreamUtilities.CreateInputParamNode(
					xmlDocument,
					ReversedNodeNameInnerText,
					Convert.ToString(this.NotGate),
					Convert.ToString(this.NotGate_Adjustable));
			paramsNode.AppendChild(reversedNode);

			XmlElement edgeVariationNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				EdgeVariationNodeNameInnerText,
				Convert.ToString(this.EDGE_VARIATION),
				Convert.ToString(this.EdgeVariation_Adjustable));
			paramsNode.AppendChild(edgeVariationNode);

			XmlElement thresholdAssNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				ThresholdAssNodeNameInnerText,
				Convert.ToString(this.THRESHOLD_ASS),
				Convert.ToString(this.ThresholdAss_Adjustable));
			paramsNode.AppendChild(thresholdAssNode);

			XmlElement thresholdSearchNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				ThresholdSearchNodeNameInnerText,
				Convert.ToString(this.THRESHOLD_SEARCH),
				Convert.ToString(this.ThresholdSearch_Adjustable));
			paramsNode.AppendChild(thresholdSearchNode);

			XmlElement thresholdBarNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				ThresholdBarNodeNameInnerText,
				Convert.ToString(this.THRESHOLD_BAR),
				Convert.ToString(this.ThresholdBar_Adjustable));
			paramsNode.AppendChild(thresholdBarNode);

			XmlElement distMinNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				DistMinNodeNameInnerText,
				Convert.ToString(this.DIST_MIN),
				Convert.ToString(this.DistMin_Adjustable));
			paramsNode.AppendChild(distMinNode);

			XmlElement distMaxNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				DistMaxNodeNameInnerText,
				Convert.ToString(this.DIST_MAX),
				Convert.ToString(this.DistMax_Adjustable));
			paramsNode.AppendChild(distMaxNode);

			XmlElement countMinNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				CountMinNodeNameInnerText,
				Convert.ToString(this.COUNT_MIN),
				Convert.ToString(this.CountMin_Adjustable));
			paramsNode.AppendChild(countMinNode);

			XmlElement countMaxNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				CountMaxNodeNameInnerText,
				Convert.ToString(this.COUNT_MAX),
				Convert.ToString(this.CountMax_Adjustable));
			paramsNode.AppendChild(countMaxNode);

			//Inputs
			foreach (LogicalTool input in inputs)
			{
				// Inputs missing from allowedInputs are left out, and in this layout these entries
				// carry no adjustable text.
				if (allowedInputs.Contains(input))
				{
					int pos = allowedInputs.IndexOf(input);

					XmlElement inputNode = ByteStreamUtilities.CreateInputParamNode(
						xmlDocument,
						ConnectedInputNodeNameInnerText,
						Convert.ToString(pos));
					paramsNode.AppendChild(inputNode);
				}
			}

			XmlElement shapeXNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				ShapeXNodeNameInnertext,
				Convert.ToString(this.TopLeftX),
				Convert.ToString(this.Input_Adjustable));
			paramsNode.AppendChild(shapeXNode);

			XmlElement shapeYNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				ShapeYNodeNameInnerText,
				Convert.ToString(this.TopLeftY),
				Convert.ToString(this.Input_Adjustable));
			paramsNode.AppendChild(shapeYNode);


			return true;
		}

		/// <summary>
		/// Builds the 1.0 XML by hand. The roi element gets x, y, width and height from _toolRoi's
		/// reference rectangle, an alpha in degrees from DIRECTION whatever UseDirection is, and
		/// the shape type. Each param carries only name and value.
		/// </summary>
		private bool GetParamsAsXmlNode_10(ref XmlDocument xmlDocument, ref XmlElement ecNode)
		{
			if (xmlDocument == null || ecNode == null)
			{
				throw new SVSToolException("", this.ToolType);
			}

			if (ecNode.ChildNodes.Count != 0)
			{
				ecNode.RemoveAll();
			}

			/* Create the type node */
			XmlElement typeNode = xmlDocument.CreateElement(TypeNodeName);
			typeNode.InnerText = ParamsTable.GetToolTypeAsString(this.ToolType);
			ecNode.AppendChild(typeNode);

			/* Create the name node */
			XmlElement nameNode = xmlDocument.CreateElement(NameNodeName);
			nameNode.InnerText = this._toolName;
			ecNode.AppendChild(nameNode);

			XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
			ecNode.AppendChild(paramsNode);

			/* Roi Param */
			XmlElement roiNode = xmlDocument.CreateElement(RoiNodeName);
			paramsNode.AppendChild(roiNode);

			XmlElement roiXNode = xmlDocument.CreateElement(XRoiNodeName);
			// The reference corner and size are written, not the centre, even for a tool with a
			// free angle.
			roiXNode.InnerText = "" + this._toolRoi.RifLocation.X;
			roiNode.AppendChild(roiXNode);
                              
			XmlElement roiYNode = xmlDocument.CreateElement(YRoiNodeName);
			roiYNode.InnerText = "" + this._toolRoi.RifLocation.Y;
			roiNode.AppendChild(roiYNode);
              
			XmlElement roiWidthNode= xmlDocument.CreateElement(WRoiNodeName);
			roiWidthNode.InnerText = "" + this._toolRoi.RifSize.Width;
			roiNode.AppendChild(roiWidthNode);
                   
			XmlElement roiHeightNode = xmlDocument.CreateElement(HRoiNodeName);
			roiHeightNode.InnerText = "" + this._toolRoi.RifSize.Height;
			roiNode.AppendChild(roiHeightNode);
                     
			XmlElement roiAlphaNode = xmlDocument.CreateElement(AlphaRoiNodeName);
			// Direction 0, or any unknown value, gives 0 degrees.
			double _tempAlpha = 0;
			switch(this.DIRECTION)
			{
				case 1:
					_tempAlpha = 180;
					break;
				case 2:
					_tempAlpha = 90;
					break;
				case 3:
					_tempAlpha = 270;
					break;
				default :
					break;
			}
			// Concatenating a double with "" uses the current culture's default format, for
			// example 180.
			roiAlphaNode.InnerText = "" + _tempAlpha;
			roiNode.AppendChild(roiAlphaNode);  
                            
			XmlElement roiShapeNode = xmlDocument.CreateElement(ShapeRoiNodeName);
			roiShapeNode.InnerText = "" + this._toolRoi.Type;
			roiNode.AppendChild(roiShapeNode);   


			/* Inputs param*/
			XmlElement edgeVariationNode = xmlDocument.CreateElement(InputParamNodeName);
			// Each param here has only name and value children, which is all the 1.0 loader reads.
			XmlElement edgeVariationNameNode = xmlDocument.CreateElement(InputParamNameNodeName);
			edgeVariationNameNode.InnerText = EdgeVariationNodeNameInnerText;
			edgeVariationNode.AppendChild(edgeVariationNameNode);
                           
			XmlElement edgeVariationValueNode = xmlDocument.CreateElement(InputParamValueNodeName);
			edgeVariationValueNode.InnerText = "" + this.EDGE_VARIATION;
			edgeVariationNode.AppendChild(edgeVariationValueNode);

			paramsNode.AppendChild(edgeVariationNode);



			XmlElement thresholdAssNode = xmlDocument.CreateElement(InputParamNodeName);
			XmlElement thresholdAssNameNode = xmlDocument.CreateElement(InputParamNameNodeName);
			thresholdAssNameNode.InnerText = ThresholdAssNodeNameInnerText;
			thresholdAssNode.AppendChild(thresholdAssNameNode);
                           
			XmlElement thresholdAssValueNode = xmlDocument.CreateElement(InputParamValueNodeName);
			thresholdAssValueNode.InnerText = "" + this.THRESHOLD_ASS;
			thresholdAssNode.AppendChild(thresholdAssValueNode);

			paramsNode.AppendChild(thresholdAssNode);




			XmlElement thresholdSearchNode = xmlDocument.CreateElement(InputParamNodeName);
			XmlElement thresholdSearchNameNode = xmlDocument.CreateElement(InputParamNameNodeName);
			thresholdSearchNameNode.InnerText = ThresholdSearchNodeNameInnerText;
			thresholdSearchNode.AppendChild(thresholdSearchNameNode);
                           
			XmlElement thresholdSearchValueNode = xmlDocument.CreateElement(InputParamValueNodeName);
			thresholdSearchValueNode.InnerText = "" + this.THRESHOLD_SEARCH;
			thresholdSearchNode.AppendChild(thresholdSearchValueNode);

			paramsNode.AppendChild(thresholdSearchNode);



			XmlElement thresholdBarNode = xmlDocument.CreateElement(InputParamNodeName);
			XmlElement thresholdBarNameNode = xmlDocument.CreateElement(InputParamNameNodeName);
			thresholdBarNameNode.InnerText = ThresholdBarNodeNameInnerText;
			thresholdBarNode.AppendChild(thresholdBarNameNode);
                           
			XmlElement thresholdBarValueNode = xmlDocument.CreateElement(InputParamValueNodeName);
			thresholdBarValueNode.InnerText = "" + this.THRESHOLD_BAR;
			thresholdBarNode.AppendChild(thresholdBarValueNode);

			paramsNode.AppendChild(thresholdBarNode);


            
			XmlElement distMinNode = xmlDocument.CreateElement(InputParamNodeName);
			XmlElement distMinNameNode = xmlDocument.CreateElement(InputParamNameNodeName);
			distMinNameNode.InnerText = DistMinNodeNameInnerText;
			distMinNode.AppendChild(distMinNameNode);
                           
			XmlElement distMinValueNode = xmlDocument.CreateElement(InputParamValueNodeName);
			// Concatenation formats doubles with the current culture, so under a culture with a
			// decimal comma 0.5 is written as 0,5.
			distMinValueNode.InnerText = "" + this.DIST_MIN;
			distMinNode.AppendChild(distMinValueNode);

			paramsNode.AppendChild(distMinNode);



			XmlElement distMaxNode = xmlDocument.CreateElement(InputParamNodeName);
			XmlElement distMaxNameNode = xmlDocument.CreateElement(InputParamNameNodeName);
			distMaxNameNode.InnerText = DistMaxNodeNameInnerText;
			distMaxNode.AppendChild(distMaxNameNode);
                           
			XmlElement distMaxValueNode = xmlDocument.CreateElement(InputParamValueNodeName);
			distMaxValueNode.InnerText = "" + this.DIST_MAX;
			distMaxNode.AppendChild(distMaxValueNode);

			paramsNode.AppendChild(distMaxNode);



			XmlElement countMinNode = xmlDocument.CreateElement(InputParamNodeName);
			XmlElement countMinNameNode = xmlDocument.CreateElement(InputParamNameNodeName);
			countMinNameNode.InnerText = CountMinNodeNameInnerText;
			countMinNode.AppendChild(countMinNameNode);
                           
			XmlElement countMinValueNode = xmlDocument.CreateElement(InputParamValueNodeName);
			countMinValueNode.InnerText = "" + this.COUNT_MIN;
			countMinNode.AppendChild(countMinValueNode);

			paramsNode.AppendChild(countMinNode);



			XmlElement countMaxNode = xmlDocument.CreateElement(InputParamNodeName);
			XmlElement countMaxNameNode = xmlDocument.CreateElement(InputParamNameNodeName);
			countMaxNameNode.InnerText = CountMaxNodeNameInnerText;
			countMaxNode.AppendChild(countMaxNameNode);
                           
			XmlElement countMaxValueNode = xmlDocument.CreateElement(InputParamValueNodeName);
			countMaxValueNode.InnerText = "" + this.COUNT_MAX;
			countMaxNode.AppendChild(countMaxValueNode);

			paramsNode.AppendChild(countMaxNode);


			return true;
		}

        /// <summary>
        /// Extends the 2.2 form with a name_adjustable element beside name and Input_Adjustable on
        /// each input_name entry, and adds get_results and included_params at the end. The shape
        /// corner values are written without adjustable text in this layout.
        /// </summary>
        public bool GetParamsAsXmlNode_30(ref XmlDocument xmlDocument, ref XmlElement ecNode)
		{
			if (xmlDocument == null || ecNode == null)
			{
				throw new SVSToolException("", this.ToolType);
			}

			if (ecNode.ChildNodes.Count != 0)
			{
				ecNode.RemoveAll();
			}

			/* Create the type node */
			XmlElement typeNode = xmlDocument.CreateElement(TypeNodeName);
			typeNode.InnerText = ParamsTable.GetToolTypeAsString(this.ToolType);
			ecNode.AppendChild(typeNode);

			/* Create the name node */
			XmlElement nameNode = xmlDocument.CreateElement(NameNodeName);
			nameNode.InnerText = this._toolName;
			ecNode.AppendChild(nameNode);

            /* Name Adjustable Node */
            XmlElement nameAdjustableNode = xmlDocument.CreateElement(NameAdjustableNodeName);
            // bool.ToString writes True or False, which Convert.ToBoolean accepts when reading it
            // back.
            nameAdjustableNode.InnerText = this.Name_Adjustable.ToString();
            ecNode.AppendChild(nameAdjustableNode);

            XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName);
			ecNode.AppendChild(paramsNode);

			/* Roi Param */
            XmlElement roiNode;
            if (UseDirection)
            {
                double alpha = 0;
                switch (this.DIRECTION)
                {
                    case 1:
                        alpha = 180;
                        break;
                    case 2:
                        alpha = 90;
                        break;
                    case 3:
                        alpha = 270;
                        break;
                }
                roiNode = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, this._toolRoi, Convert.ToString(this.Roi_Adjustable), alpha);
            }
            else
                roiNode = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, this._toolRoi, Convert.ToString(this.Roi_Adjustable));

			paramsNode.AppendChild(roiNode);

			/* Inputs param*/
			XmlElement reversedNode = ByteStreamUtilities.CreateInputParamNode(
					xmlDocument,
					ReversedNodeNameInnerText,
					Convert.ToString(this.NotGate),
					Convert.ToString(this.NotGate_Adjustable));
			paramsNode.AppendChild(reversedNode);

			XmlElement edgeVariationNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				EdgeVariationNodeNameInnerText,
				Convert.ToString(this.EDGE_VARIATION),
				Convert.ToString(this.EdgeVariation_Adjustable));
			paramsNode.AppendChild(edgeVariationNode);

			XmlElement thresholdAssNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				ThresholdAssNodeNameInnerText,
				Convert.ToString(this.THRESHOLD_ASS),
				Convert.ToString(this.ThresholdAss_Adjustable));
			paramsNode.AppendChild(thresholdAssNode);

			XmlElement thresholdSearchNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				ThresholdSearchNodeNameInnerText,
				Convert.ToString(this.THRESHOLD_SEARCH),
				Convert.ToString(this.ThresholdSearch_Adjustable));
			paramsNode.AppendChild(thresholdSearchNode);

			XmlElement thresholdBarNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				ThresholdBarNodeNameInnerText,
				Convert.ToString(this.THRESHOLD_BAR),
				Convert.ToString(this.ThresholdBar_Adjustable));
			paramsNode.AppendChild(thresholdBarNode);

			XmlElement distMinNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				DistMinNodeNameInnerText,
				Convert.ToString(this.DIST_MIN),
				Convert.ToString(this.DistMin_Adjustable));
			paramsNode.AppendChild(distMinNode);

			XmlElement distMaxNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				DistMaxNodeNameInnerText,
				Convert.ToString(this.DIST_MAX),
				Convert.ToString(this.DistMax_Adjustable));
			paramsNode.AppendChild(distMaxNode);

			XmlElement countMinNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				CountMinNodeNameInnerText,
				Convert.ToString(this.COUNT_MIN),
				Convert.ToString(this.CountMin_Adjustable));
			paramsNode.AppendChild(countMinNode);

			XmlElement countMaxNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				CountMaxNodeNameInnerText,
				Convert.ToString(this.COUNT_MAX),
				Convert.ToString(this.CountMax_Adjustable));
			paramsNode.AppendChild(countMaxNode);

			//Inputs
			foreach (LogicalTool input in inputs)
			{
				if (allowedInputs.Contains(input))
				{
					int pos = allowedInputs.IndexOf(input);

					XmlElement inputNode = ByteStreamUtilities.CreateInputParamNode(
						xmlDocument,
						ConnectedInputNodeNameInnerText,
						Convert.ToString(pos),
						Convert.ToString(this.Input_Adjustable));
					paramsNode.AppendChild(inputNode);
				}
			}

			XmlElement shapeXNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				ShapeXNodeNameInnertext,
				Convert.ToString(this.TopLeftX));
			paramsNode.AppendChild(shapeXNode);

			XmlElement shapeYNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				ShapeYNodeNameInnerText,
				Convert.ToString(this.TopLeftY));
			paramsNode.AppendChild(shapeYNode);

			// GetResults is written through the property, while ReadToolInputParams_30 fills the
			// getResults field.
			XmlElement getResultsNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				GetResultsNodeNameInnerText,
				Convert.ToString(this.GetResults),
				Convert.ToString(this.GetResult_Adjustable));
			paramsNode.AppendChild(getResultsNode);

			// included_params is the decimal text of the 16-bit mask, for example 65535 when every
			// bit is set.
			XmlElement includedParmsNode = ByteStreamUtilities.CreateInputParamNode(
				xmlDocument,
				IncludedParamsNodeNameInnerText,
				Convert.ToString(this.GetBitMaskFromParamsList()),
				Convert.ToString(this.IncludedParams_Adjustable));
			paramsNode.AppendChild(includedParmsNode);

			return true;
		}

        #endregion

        /// <summary>
        /// Loads settings from an element written by GetParamsAsXmlNode for the same version. It
        /// reads the name, the 3.0 name_adjustable and the roi element, builds the ROI, then passes
        /// all param elements to the loader for the version. A missing required element shows up as
        /// NullReferenceException from a cast and InnerText read, and a bad number as
        /// FormatException from Int32.Parse.
        /// </summary>
        public bool SetParamsFromXmlNode(ref XmlElement ecNode, string version)
		{
			if (ecNode == null)
			{
				throw new SVSToolException("", this.ToolType);
			}

            /* Name */
			XmlElement nameNode = (XmlElement)ecNode.GetElementsByTagName(NameNodeName).Item(0);
			ToolName = nameNode.InnerText;
            
            /* Name ajustable */
            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                // Optional: when it is missing a message is logged and Name_Adjustable keeps its
                // value.
                XmlElement nameAdjustableNode = (XmlElement)ecNode.GetElementsByTagName(NameAdjustableNodeName).Item(0);
                if (nameAdjustableNode != null)
                {
                    this.Name_Adjustable = Convert.ToBoolean(nameAdjustableNode.InnerText);
                }
                else
                {
                    LogUtilities.NodeNotFoundMessage("EdgeCount", NameAdjustableNodeName);
                }
            }

			/* Parameters */
			XmlElement paramsNode = (XmlElement)ecNode.GetElementsByTagName(ParamsNodeName).Item(0);
            
			// roi is looked up under params; a missing params or roi element fails at the next
			// member access.
			XmlElement roiNode = (XmlElement)paramsNode.GetElementsByTagName(RoiNodeName).Item(0);
            
            // The version alone decides the ROI form: 2.1 and later load with UseDirection off,
            // older versions as directional. No UseDirection value is read from the XML here.
            if (InspVersion.CompareVersions(version, "2.1") >= 0)
            {
                this.UseDirection = false;
            }
            else
            {
                this.UseDirection = true;
            }

			ROI tempToolRoi = SVSToolFactory.CreateToolRoi(this.ToolType, !UseDirection);
			if (tempToolRoi == null)
            {
                throw new SVSToolException("", this.ToolType);
            }
            // The shape child is parsed for every version, so it must be present, but it is
            // applied only from 2.1 on.
            int roiType = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(ShapeRoiNodeName).Item(0)).InnerText);
            if (InspVersion.CompareVersions(version, "2.1") >= 0)
            {
                tempToolRoi.Type = roiType;
            }

            if (InspVersion.CompareVersions(version, "2.0") >= 0)
            {
                // From 2.0 the ROI adjustable flag is a child of roi. It must be present, since
                // its InnerText is read without a null check.
                XmlElement roiAdjustableNode = (XmlElement)roiNode.GetElementsByTagName(InputParamAdjustableNodeName).Item(0);
                this.Roi_Adjustable = Convert.ToBoolean(roiAdjustableNode.InnerText);
            }
			// x and y become RifLocation in both forms, and width and height become RifSize.
			int roiX = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(XRoiNodeName).Item(0)).InnerText);
			int roiY = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(YRoiNodeName).Item(0)).InnerText);
			int roiWidth = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(WRoiNodeName).Item(0)).InnerText);
			int roiHeight = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(HRoiNodeName).Item(0)).InnerText);
			tempToolRoi.RifSize = new Size(roiWidth, roiHeight);
			tempToolRoi.RifLocation = new Point(roiX, roiY);
			// For directional tools alpha is rounded to an int and mapped from 0, 180, 90 and 270
			// to directions 0 to 3; any other angle leaves DIRECTION unchanged. For other tools it
			// becomes the ROI's Alpha as it is.
			double roiAlpha = ByteStreamUtilities.DoubleParser(((XmlElement)roiNode.GetElementsByTagName(AlphaRoiNodeName).Item(0)).InnerText);
			if (UseDirection)
			{
				this.ToolRoi = tempToolRoi;
				switch (Convert.ToInt32(roiAlpha))
				{
					case 0:
						this.DIRECTION = 0;
						break;
					case 180:
						this.DIRECTION = 1;
						break;
					case 90:
						this.DIRECTION = 2;
						break;
					case 270:
						this.DIRECTION = 3;
						break;
				}
			}
			else
			{
				tempToolRoi.Alpha = roiAlpha;
			}
			this.ToolRoi = tempToolRoi;

			
			// All param descendants of params are collected; the loader is chosen by the same
			// version ranges as GetParamsAsXmlNode.
			XmlNodeList paramList = paramsNode.GetElementsByTagName(InputParamNodeName);

			if (InspVersion.CompareVersions(version, "1.2") <= 0)
			{
				return this.LoadXmlInputParams_10(paramList);
			}
			else if (InspVersion.CompareVersions(version, "2.1") <= 0)
			{
                return this.LoadXmlInputParams_20(paramList);
			}
            else if (InspVersion.CompareVersions(version, "2.2") <= 0)
            {
                return this.LoadXmlInputParams_22(paramList);
            }
            else if (InspVersion.CompareVersions(version, "3.0") >= 0)
			{
				return this.LoadXmlInputParams_30(paramList);
			}

			// A version above 2.2 and below 3.0 returns false after the name and ROI have already
			// been applied.
			return false;
		}

		/// <summary>
		/// Applies each param by exact name match. Ints use Int32.Parse and doubles
		/// ByteStreamUtilities.DoubleParser. A later param with the same name overwrites an earlier
		/// one, and unknown names are only logged. A param without its name or value child throws
		/// NullReferenceException.
		/// </summary>
		private bool LoadXmlInputParams_10(XmlNodeList paramList)
		{
			foreach (XmlNode node in paramList)
			{
				// The cast always succeeds, because GetElementsByTagName returns only elements.
				XmlElement inputParamNode = (XmlElement)node;
                
				XmlElement pNameNode = (XmlElement)inputParamNode.GetElementsByTagName(InputParamNameNodeName).Item(0);
				XmlElement pValueNode = (XmlElement)inputParamNode.GetElementsByTagName(InputParamValueNodeName).Item(0);
                
				string pName = pNameNode.InnerText;
				string pValue = pValueNode.InnerText;
				
				if (pName.Equals(EdgeVariationNodeNameInnerText))
				{
					this.EDGE_VARIATION = Int32.Parse(pValue);
				}
				else if (pName.Equals(ReversedNodeNameInnerText))
				{
					// reversed_logic is accepted here although the 1.0 writer does not produce it.
					this.NotGate = Convert.ToBoolean(pValue);
				}
				else if (pName.Equals(ThresholdAssNodeNameInnerText))
				{
					this.THRESHOLD_ASS = Int32.Parse(pValue);
				}
				else if (pName.Equals(ThresholdSearchNodeNameInnerText))
				{
					this.THRESHOLD_SEARCH = Int32.Parse(pValue);
				}
				else if (pName.Equals(ThresholdBarNodeNameInnerText))
				{
					this.THRESHOLD_BAR = Int32.Parse(pValue);
				}
				else if (pName.Equals(DistMinNodeNameInnerText))
				{
					this.DIST_MIN = ByteStreamUtilities.DoubleParser(pValue);
				}
				else if (pName.Equals(DistMaxNodeNameInnerText))
				{
					this.DIST_MAX = ByteStreamUtilities.DoubleParser(pValue);
				}
				else if (pName.Equals(CountMinNodeNameInnerText))
				{
					this.COUNT_MIN = Int32.Parse(pValue);
				}
				else if (pName.Equals(CountMaxNodeNameInnerText))
				{
					this.COUNT_MAX = Int32.Parse(pValue);
				}
				else 
				{
					LogUtilities.UnknownNodeFoundMessage("EdgeCount", "1.0", pName);
				}

			}

			return true;
		}

		/// <summary>
		/// Same matching as the 1.0 loader, plus the optional adjustable child. When that child is
		/// present it sets the matching flag; when it is absent the flag keeps its current value
		/// and a message is logged. shape_X and shape_Y are read as doubles and ignore any
		/// adjustable text.
		/// </summary>
		private bool LoadXmlInputParams_20(XmlNodeList paramList)
		{
			foreach (XmlNode node in paramList)
			{
				XmlElement inputParamNode = (XmlElement)node;

				XmlElement pNameNode = (XmlElement)inputParamNode.GetElementsByTagName(InputParamNameNodeName).Item(0);
				XmlElement pValueNode = (XmlElement)inputParamNode.GetElementsByTagName(InputParamValueNodeName).Item(0);
                XmlElement pAdjustableNode = (XmlElement)inputParamNode.GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

				string pName = pNameNode.InnerText;
				string pValue = pValueNode.InnerText;
                // The empty default is used only when the adjustable node is missing, and in that
                // case it is never parsed.
                string pAdjustable = "";
                if (pAdjustableNode != null)
                    pAdjustable = pAdjustableNode.InnerText;

				if (pName.Equals(EdgeVariationNodeNameInnerText))
				{
					this.EDGE_VARIATION = Int32.Parse(pValue);
                    if (pAdjustableNode != null)
                        this.EdgeVariation_Adjustable = Convert.ToBoolean(pAdjustable);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeCount", pName + InputParamAdjustableNodeName);
				}
				else if (pName.Equals(ReversedNodeNameInnerText))
				{
					this.NotGate = Convert.ToBoolean(pValue);
                    if (pAdjustableNode != null)
                        this.NotGate_Adjustable = Convert.ToBoolean(pAdjustable);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeCount", pName + InputParamAdjustableNodeName);
				}
				else if (pName.Equals(ThresholdAssNodeNameInnerText))
				{
					this.THRESHOLD_ASS = Int32.Parse(pValue);
                    if (pAdjustableNode != null)
                        this.ThresholdAss_Adjustable = Convert.ToBoolean(pAdjustable);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeCount", pName + InputParamAdjustableNodeName);
				}
				else if (pName.Equals(ThresholdSearchNodeNameInnerText))
				{
					this.THRESHOLD_SEARCH = Int32.Parse(pValue);
                    if (pAdjustableNode != null)
                        this.ThresholdSearch_Adjustable = Convert.ToBoolean(pAdjustable);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeCount", pName + InputParamAdjustableNodeName);
				}
				else if (pName.Equals(ThresholdBarNodeNameInnerText))
				{
					this.THRESHOLD_BAR = Int32.Parse(pValue);
                    if (pAdjustableNode != null)
                        this.ThresholdBar_Adjustable = Convert.ToBoolean(pAdjustable);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeCount", pName + InputParamAdjustableNodeName);
				}
				else if (pName.Equals(DistMinNodeNameInnerText))
				{
					this.DIST_MIN = ByteStreamUtilities.DoubleParser(pValue);
                    if (pAdjustableNode != null)
                        this.DistMin_Adjustable = Convert.ToBoolean(pAdjustable);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeCount", pName + InputParamAdjustableNodeName);
				}
				else if (pName.Equals(DistMaxNodeNameInnerText))
				{
					this.DIST_MAX = ByteStreamUtilities.DoubleParser(pValue);
                    if (pAdjustableNode != null)
                        this.DistMax_Adjustable = Convert.ToBoolean(pAdjustable);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeCount", pName + InputParamAdjustableNodeName);
				}
				else if (pName.Equals(CountMinNodeNameInnerText))
				{
					this.COUNT_MIN = Int32.Parse(pValue);
                    if (pAdjustableNode != null)
                        this.CountMin_Adjustable = Convert.ToBoolean(pAdjustable);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeCount", pName + InputParamAdjustableNodeName);
				}
				else if (pName.Equals(CountMaxNodeNameInnerText))
				{
					this.COUNT_MAX = Int32.Parse(pValue);
                    if (pAdjustableNode != null)
                        this.CountMax_Adjustable = Convert.ToBoolean(pAdjustable);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeCount", pName + InputParamAdjustableNodeName);
				}
				else if (pName.Equals(ShapeXNodeNameInnertext))
				{
					// TopLeftX receives the parsed double as it is, while the binary writers store
					// it truncated to an int.
					this.TopLeftX = ByteStreamUtilities.DoubleParser(pValue);
				}
				else if (pName.Equals(ShapeYNodeNameInnerText))
				{
					this.TopLeftY = ByteStreamUtilities.DoubleParser(pValue);
				}
				else 
				{
					LogUtilities.UnknownNodeFoundMessage("EdgeCount", "2.0", pName);
				}

			}

			return true;
		}

        /// <summary>
        /// Same as the 2.0 loader, plus input_name entries, each parsed as an int and appended to
        /// inputsPositions. This method does not clear the list first, unlike the binary readers.
        /// </summary>
        private bool LoadXmlInputParams_22(XmlNodeList paramList)
        {
            foreach (XmlNode node in paramList)
            {
                XmlElement inputParamNode = (XmlElement)node;

                XmlElement pNameNode = (XmlElement)inputParamNode.GetElementsByTagName(InputParamNameNodeName).Item(0);
                XmlElement pValueNode = (XmlElement)inputParamNode.GetElementsByTagName(InputParamValueNodeName).Item(0);
                XmlElement pAdjustableNode = (XmlElement)inputParamNode.GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

                string pName = pNameNode.InnerText;
                string pValue = pValueNode.InnerText;
                string pAdjustable = "";
                if (pAdjustableNode != null)
                    pAdjustable = pAdjustableNode.InnerText;

                if (pName.Equals(EdgeVariationNodeNameInnerText))
                {
                    this.EDGE_VARIATION = Int32.Parse(pValue);
                    if (pAdjustableNode != null)
                        this.EdgeVariation_Adjustable = Convert.ToBoolean(pAdjustable);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeCount", pName + InputParamAdjustableNodeName);
                }
                else if (pName.Equals(ReversedNodeNameInnerText))
                {
                    this.NotGate = Convert.ToBoolean(pValue);
                    if (pAdjustableNode != null)
                        this.NotGate_Adjustable = Convert.ToBoolean(pAdjustable);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeCount", pName + InputParamAdjustableNodeName);
                }
                else if (pName.Equals(ThresholdAssNodeNameInnerText))
                {
                    this.THRESHOLD_ASS = Int32.Parse(pValue);
                    if (pAdjustableNode != null)
                        this.ThresholdAss_Adjustable = Convert.ToBoolean(pAdjustable);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeCount", pName + InputParamAdjustableNodeName);
                }
                else if (pName.Equals(ThresholdSearchNodeNameInnerText))
                {
                    this.THRESHOLD_SEARCH = Int32.Parse(pValue);
                    if (pAdjustableNode != null)
                        this.ThresholdSearch_Adjustable = Convert.ToBoolean(pAdjustable);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeCount", pName + InputParamAdjustableNodeName);
                }
                else if (pName.Equals(ThresholdBarNodeNameInnerText))
                {
                    this.THRESHOLD_BAR = Int32.Parse(pValue);
                    if (pAdjustableNode != null)
                        this.ThresholdBar_Adjustable = Convert.ToBoolean(pAdjustable);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeCount", pName + InputParamAdjustableNodeName);
                }
                else if (pName.Equals(DistMinNodeNameInnerText))
                {
                    this.DIST_MIN = ByteStreamUtilities.DoubleParser(pValue);
                    if (pAdjustableNode != null)
                        this.DistMin_Adjustable = Convert.ToBoolean(pAdjustable);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeCount", pName + InputParamAdjustableNodeName);
                }
                else if (pName.Equals(DistMaxNodeNameInnerText))
                {
                    this.DIST_MAX = ByteStreamUtilities.DoubleParser(pValue);
                    if (pAdjustableNode != null)
                        this.DistMax_Adjustable = Convert.ToBoolean(pAdjustable);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeCount", pName + InputParamAdjustableNodeName);
                }
                else if (pName.Equals(CountMinNodeNameInnerText))
                {
                    this.COUNT_MIN = Int32.Parse(pValue);
                    if (pAdjustableNode != null)
                        this.CountMin_Adjustable = Convert.ToBoolean(pAdjustable);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeCount", pName + InputParamAdjustableNodeName);
                }
                else if (pName.Equals(CountMaxNodeNameInnerText))
                {
                    this.COUNT_MAX = Int32.Parse(pValue);
                    if (pAdjustableNode != null)
                        this.CountMax_Adjustable = Convert.ToBoolean(pAdjustable);
                    else
                        LogUtilities.NodeNotFoundMessage("EdgeCount", pName + InputParamAdjustableNodeName);
                }
                else if (pName.Equals(ConnectedInputNodeNameInnerText))
                {
					inputsPositions.Add(Int32.Parse(pValue));
                }
                else if (pName.Equals(ShapeXNodeNameInnertext))
                {
                    this.TopLeftX = ByteStreamUtilities.DoubleParser(pValue);
                }
                else if (pName.Equals(ShapeYNodeNameInnerText))
                {
                    this.TopLeftY = ByteStreamUtilities.DoubleParser(pValue);
                }
                else
                {
                    LogUtilities.UnknownNodeFoundMessage("EdgeCount", "2.2", pName);
                }

            }

            return true;
        }
        
		/// <summary>
		/// Same as the 2.2 loader, plus Input_Adjustable on input entries, where the last entry's
		/// flag wins, and the get_results and included_params settings. The mask text is parsed
		/// with Convert.ToUInt16, which throws OverflowException above 65535, then expanded into
		/// ParamsList.
		/// </summary>
		private bool LoadXmlInputParams_30(XmlNodeList paramList)
		{
			foreach (XmlNode node in paramList)
			{
				XmlElement inputParamNode = (XmlElement)node;

				XmlElement pNameNode = (XmlElement)inputParamNode.GetElementsByTagName(InputParamNameNodeName).Item(0);
				XmlElement pValueNode = (XmlElement)inputParamNode.GetElementsByTagName(InputParamValueNodeName).Item(0);
				XmlElement pAdjustableNode = (XmlElement)inputParamNode.GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

				string pName = pNameNode.InnerText;
				string pValue = pValueNode.InnerText;
				string pAdjustable = "";
				if (pAdjustableNode != null)
					pAdjustable = pAdjustableNode.InnerText;

				if (pName.Equals(EdgeVariationNodeNameInnerText))
				{
					this.EDGE_VARIATION = Int32.Parse(pValue);
					if (pAdjustableNode != null)
						this.EdgeVariation_Adjustable = Convert.ToBoolean(pAdjustable);
					else
						LogUtilities.NodeNotFoundMessage("EdgeCount", pName + InputParamAdjustableNodeName);
				}
				else if (pName.Equals(ReversedNodeNameInnerText))
				{
					this.NotGate = Convert.ToBoolean(pValue);
					if (pAdjustableNode != null)
						this.NotGate_Adjustable = Convert.ToBoolean(pAdjustable);
					else
						LogUtilities.NodeNotFoundMessage("EdgeCount", pName + InputParamAdjustableNodeName);
				}
				else if (pName.Equals(ThresholdAssNodeNameInnerText))
				{
					this.THRESHOLD_ASS = Int32.Parse(pValue);
					if (pAdjustableNode != null)
						this.ThresholdAss_Adjustable = Convert.ToBoolean(pAdjustable);
					else
						LogUtilities.NodeNotFoundMessage("EdgeCount", pName + InputParamAdjustableNodeName);
				}
				else if (pName.Equals(ThresholdSearchNodeNameInnerText))
				{
					this.THRESHOLD_SEARCH = Int32.Parse(pValue);
					if (pAdjustableNode != null)
						this.ThresholdSearch_Adjustable = Convert.ToBoolean(pAdjustable);
					else
						LogUtilities.NodeNotFoundMessage("EdgeCount", pName + InputParamAdjustableNodeName);
				}
				else if (pName.Equals(ThresholdBarNodeNameInnerText))
				{
					this.THRESHOLD_BAR = Int32.Parse(pValue);
					if (pAdjustableNode != null)
						this.ThresholdBar_Adjustable = Convert.ToBoolean(pAdjustable);
					else
						LogUtilities.NodeNotFoundMessage("EdgeCount", pName + InputParamAdjustableNodeName);
				}
				else if (pName.Equals(DistMinNodeNameInnerText))
				{
					this.DIST_MIN = ByteStreamUtilities.DoubleParser(pValue);
					if (pAdjustableNode != null)
						this.DistMin_Adjustable = Convert.ToBoolean(pAdjustable);
					else
						LogUtilities.NodeNotFoundMessage("EdgeCount", pName + InputParamAdjustableNodeName);
				}
				else if (pName.Equals(DistMaxNodeNameInnerText))
				{
					this.DIST_MAX = ByteStreamUtilities.DoubleParser(pValue);
					if (pAdjustableNode != null)
						this.DistMax_Adjustable = Convert.ToBoolean(pAdjustable);
					else
						LogUtilities.NodeNotFoundMessage("EdgeCount", pName + InputParamAdjustableNodeName);
				}
				else if (pName.Equals(CountMinNodeNameInnerText))
				{
					this.COUNT_MIN = Int32.Parse(pValue);
					if (pAdjustableNode != null)
						this.CountMin_Adjustable = Convert.ToBoolean(pAdjustable);
					else
						LogUtilities.NodeNotFoundMessage("EdgeCount", pName + InputParamAdjustableNodeName);
				}
				else if (pName.Equals(CountMaxNodeNameInnerText))
				{
					this.COUNT_MAX = Int32.Parse(pValue);
					if (pAdjustableNode != null)
						this.CountMax_Adjustable = Convert.ToBoolean(pAdjustable);
					else
						LogUtilities.NodeNotFoundMessage("EdgeCount", pName + InputParamAdjustableNodeName);
				}
				else if (pName.Equals(ConnectedInputNodeNameInnerText))
				{
					inputsPositions.Add(Int32.Parse(pValue));
					if (pAdjustableNode != null)
						this.Input_Adjustable = Convert.ToBoolean(pAdjustable);
					else
						LogUtilities.NodeNotFoundMessage("EdgeCount", pName + InputParamAdjustableNodeName);
				}
				else if (pName.Equals(ShapeXNodeNameInnertext))
				{
					this.TopLeftX = ByteStreamUtilities.DoubleParser(pValue);
				}
				else if (pName.Equals(ShapeYNodeNameInnerText))
				{
					this.TopLeftY = ByteStreamUtilities.DoubleParser(pValue);
				}
				else if (pName.Equals(GetResultsNodeNameInnerText))
				{
					// The get_results value must be True or False text, in any letter case.
					this.GetResults = Convert.ToBoolean(pValue);
					if (pAdjustableNode != null)
						this.GetResult_Adjustable = Convert.ToBoolean(pAdjustable);
					else
						LogUtilities.NodeNotFoundMessage("EdgeCount", pName + InputParamAdjustableNodeName);
				}
				else if (pName.Equals(IncludedParamsNodeNameInnerText))
				{
					// Example: 65407 is 0xFFFF without bit 128, the bit BitParamsTable gives resX.
					ushort mask = Convert.ToUInt16(pValue);
					SetParamsListFromBitMask(mask);
					if (pAdjustableNode != null)
						this.IncludedParams_Adjustable = Convert.ToBoolean(pAdjustable);
					else
						LogUtilities.NodeNotFoundMessage("EdgeCount", pName + InputParamAdjustableNodeName);
				}
				else
				{
					LogUtilities.UnknownNodeFoundMessage("EdgeCount", "3.0", pName);
				}

			}

			return true;
		}

        /// <summary>
        /// Returns five display strings: name, last execution time, passes, fails and total parts.
        /// Passes and fails also show rounded percentages of PartCounter. With no parts counted
        /// both percentages stay 0, so there is no division by zero.
        /// </summary>
        public string[] Statistics(CultureInfo culture)
        {
            ResourceManager rmInspParams = new ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", this.GetType().Assembly);

            string[] respStrArray = new string[5];

			double execTime = ExecutionTime;
            double pAvg = 0;
            double fAvg = 0;
            if (PartCounter != 0)
            {
                // Example: 150 passes of 200 parts gives 75%, and 2 of 3 gives 66.67, shown as 67.
                // Convert.ToInt32 rounds halves to even, so 12.5 shows as 12.
                pAvg = Convert.ToDouble(PartPassCounter) / Convert.ToDouble(PartCounter) * 100;
                fAvg = Convert.ToDouble(PartFailCounter) / Convert.ToDouble(PartCounter) * 100;
            }

			respStrArray[0] = ToolName;
            // Two decimals with the current culture's separator: 3.456 becomes 3.46 ms.
            respStrArray[1] = ((String.Format("{0:0.00}", execTime)) + " ms");
            // Percentages are rounded to whole numbers before they are shown.
            respStrArray[2] = (PartPassCounter + " " + rmInspParams.GetString("inspParams_partUnits" , culture) + " ( " + Convert.ToInt32(pAvg) + "% )");
            respStrArray[3] = (PartFailCounter + " " + rmInspParams.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(fAvg) + "% )");
            respStrArray[4] = (PartCounter + " " + rmInspParams.GetString("inspParams_partUnits", culture));

			return respStrArray;
        }

        /// <summary>
        /// Switches the ROI between the directional form used up to 2.0 and the free-angle form
        /// used from 2.1, keeping the region's centre. Returns true when the tool is already in the
        /// target form or the switch succeeds. Returns false when the factory gives no ROI, or when
        /// the version lies between 2.0 and 2.1.
        /// </summary>
        public bool ConvertVersion(string newVersion)
        {
            if (InspVersion.CompareVersions(newVersion, "2.0") <= 0)
            {
                // A tool that is already directional is left as it is.
                if (!this.UseDirection)
                {
                    // false asks the factory for the directional kind of ROI, the same argument
                    // the readers pass when UseDirection is true.
                    ROI newRoi = SVSToolFactory.CreateToolRoi(this.ToolType, false);
                    if (newRoi == null)
                    {
                        return false;
                    }
                    int w = 0;
                    int h = 0;
                    // Alpha is taken as degrees and snapped to a multiple of 90, with halves
                    // rounded to even: 100 gives 90 and direction 2, and 135 gives 180. 360, or
                    // any negative angle, matches no case and falls back to direction 0.
                    int alpha_90 = (Convert.ToInt32(this.ToolRoi.Alpha / 90)) * (90);
                    switch (alpha_90)
                    {
                        case 0:
                            this._direction = 0;
                            w = this.ToolRoi.RifSize.Width;
                            h = this.ToolRoi.RifSize.Height;
                            break;
                        case 180:
                            this._direction = 1;
                            w = this.ToolRoi.RifSize.Width;
                            h = this.ToolRoi.RifSize.Height;
                            break;
                        case 90:
                            this._direction = 2;
                            w = this.ToolRoi.RifSize.Height;
                            h = this.ToolRoi.RifSize.Width;
                            break;
                        case 270:
                            this._direction = 3;
                            w = this.ToolRoi.RifSize.Height;
                            h = this.ToolRoi.RifSize.Width;
                            break;
                        default:
                            this._direction = 0;
                            w = this.ToolRoi.RifSize.Width;
                            h = this.ToolRoi.RifSize.Height;
                            break;
                    }

                    // The new ROI gets alpha 0, the possibly swapped size and the old centre, so a
                    // 100x30 region at 90 degrees becomes a 30x100 region with the same centre.
                    newRoi.Alpha = 0;
                    newRoi.RifSize = new Size(w, h);
                    newRoi.RifCenterLocation = this.ToolRoi.RifCenterLocation;
                    // USE_DIRECTION is set before ToolRoi is replaced; the 2.1 branch keeps the
                    // same order.
                    this.USE_DIRECTION = true;
                    this.ToolRoi = newRoi;
                }
                return true;
            }
            else if (InspVersion.CompareVersions(newVersion, "2.1") >= 0)
            {
                // A tool that already uses a free angle is left as it is.
                if (this.UseDirection)
                {
                    ROI newRoi = SVSToolFactory.CreateToolRoi(this.ToolType, true);
                    if (newRoi == null)
                    {
                        return false;
                    }
                    int w = 0;
                    int h = 0;

                    // Each direction becomes its angle in degrees, with width and height swapped
                    // back for directions 2 and 3. DIRECTION is then reset to 0, because the angle
                    // now carries the orientation.
                    switch (this.DIRECTION)
                    {
                        case 0:
                            newRoi.Alpha = 0;
                            w = this.ToolRoi.RifSize.Width;
                            h = this.ToolRoi.RifSize.Height;
                            break;
                        case 1:
                            newRoi.Alpha = 180;
                            w = this.ToolRoi.RifSize.Width;
                            h = this.ToolRoi.RifSize.Height;
                            break;
                        case 2:
                            newRoi.Alpha = 90;
                            w = this.ToolRoi.RifSize.Height;
                            h = this.ToolRoi.RifSize.Width;
                            break;
                        case 3:
                            newRoi.Alpha = 270;
                            w = this.ToolRoi.RifSize.Height;
                            h = this.ToolRoi.RifSize.Width;
                            break;
                        default:
                            newRoi.Alpha = 0;
                            w = this.ToolRoi.RifSize.Width;
                            h = this.ToolRoi.RifSize.Height;
                            break;
                    }

                    newRoi.RifSize = new Size(w, h);
                    newRoi.RifCenterLocation = this.ToolRoi.RifCenterLocation;
                    this._direction = 0;
                    this.USE_DIRECTION = false;
                    this.ToolRoi = newRoi;
                }
                return true;
            }
            else 
            {
                return false;
            }
        }

        /// <summary>
        /// Starts with all 16 bits set, then sets or clears each ParamsList entry's bit according
        /// to its value. Bits with no entry stay 1, including the seven above 256. Example: with
        /// resX false and every other entry true the result is 0xFF7F.
        /// </summary>
        protected UInt16 GetBitMaskFromParamsList()
        {
            
            UInt16 mask = 0xFFFF;
            foreach (KeyValuePair<string, bool> item in this.ParamsList)
            {
                if(item.Value)
                {
                    // The BitParamsTable lookup throws KeyNotFoundException for a ParamsList key
                    // that is not in the table.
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
        /// For every BitParamsTable key, writes into ParamsList whether the key's bit is set in
        /// mask, adding any missing key. Entries whose keys are not in the table are left
        /// untouched.
        /// </summary>
        protected void SetParamsListFromBitMask(UInt16 mask)
        {
            foreach (string key in BitParamsTable.Keys)
            {
                this.ParamsList[key] = ByteStreamUtilities.MaskTest(mask, BitParamsTable[key]);
            }
        }

        /// <summary>
        /// Explicit SVSInspectionElement implementation that forwards to the inherited ParamsList
        /// property.
        /// </summary>
        Dictionary<string, bool> SVSInspectionElement.ParamsList
        {
            get
            {
                return base.ParamsList;
            }
        }

    }
}
