/*
 * Converts a shape-matching inspection tool's settings and results between in-memory state, a
 * versioned binary stream and an XML element. Settings go out through GetParamsAsStream or
 * GetParamsAsXmlNode and come back through SetParamsFromStream or SetParamsFromXmlNode. Each of
 * these picks a layout by comparing the version string against 2.0, 2.1 and 3.0. Result streams
 * fill in matches, contour points, a byte-per-pixel frame and part counters. A binary writer and
 * its reader must keep the same field order, because readers identify fields only by position.
 * BitParamsTable maps twelve result-parameter names to single bits so the ParamsList flags travel
 * as one ushort mask, and ToStringArray and Statistics turn the current state into localized
 * display lines.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Xml;
using System.Windows.Media;
using VisionToolLibrary5;
using VisionToolLibrary5.Utils;
using WPFResourceLibrary.Shared;
using System.Resources;
using System.Globalization;
using SVSToolException = InspManagerDLL.SYMENIAToolException;
using Roi = VisionToolLibrary5.ROI;

namespace InspManagerDLL
{
    /// <summary>
    /// Adds stream and XML persistence to ShapeMatchTool. The base class holds the matching
    /// parameters (angles, scales, thresholds, counts, ROIs), and this class moves them and their
    /// matching *_Adjustable flags in and out. One class serves three tool types, chosen in the
    /// mode constructor, and the stream readers accept any of the three type bytes.
    /// </summary>
    internal class SVSShapeMatchTool : ShapeMatchTool, SVSInspectionElement
    {
        #region constants
        // Xml
        private const string NameNodeName						= "name";
        private const string TypeNodeName						= "type";
        private const string ParamsNodeName						= "params";
		private const string RoiNodeName						= "roi";
		private const string XRoiNodeName						= "x";
		private const string YRoiNodeName						= "y";
		private const string WRoiNodeName						= "width";
		private const string HRoiNodeName						= "height";
		private const string ShapeRoiNodeName					= "shape";
		private const string AlphaRoiNodeName					= "alpha";
        private const string InputParamNodeName					= "param";
        private const string InputParamNameNodeName				= "name";
        private const string InputParamValueNodeName			= "value";
        private const string InputParamAdjustableNodeName       = "adjustable";
        /// <summary>
        /// Constants ending in InnerText are not tags. They are the text stored in a param
        /// element's name child, which LoadXmlInputParams_30 compares to choose the field to set.
        /// Changing one stops XML written with the old text from being applied; such a param only
        /// reaches the unknown-node log.
        /// </summary>
        private const string ReversedNodeNameInnerText			= "reversed_logic";
        private const string NameAdjustableNodeName             = "name_adjustable";
		private const string extXRoiNodeNameInnerText			= "ext_X_Roi";
		private const string extYRoiNodeNameInnerText			= "ext_Y_Roi";
		private const string extWRoiNodeNameInnerText			= "ext_W_Roi";
		private const string extHRoiNodeNameInnerText			= "ext_H_Roi";
		private const string extARoiNodeNameInnerText			= "ext_A_Roi";
		private const string extRoiNodeName						= "ext_roi";
		private const string MinAngleNodeNameInnerText			= "min_angle";
		private const string MaxAngleNodeNameInnerText			= "max_angle";
		private const string AngleStepNodeNameInnerText			= "angle_step";
		private const string MinScaleNodeNameInnerText			= "min_scale";
		private const string MaxScaleNodeNameInnerText			= "max_scale";
		private const string ScaleStepNodeNameInnerText			= "scale_step";
		private const string PyramidDepthNodeNameInnerText			= "pyramid_depth";
		private const string LowestPyramidLevelNodeNameInnerText	= "lowest_pyramid_level"; 
		private const string OptimizationNodeNameInnerText			= "optimization";
		private const string MatchThresholdNodeNameInnerText		= "match_threshold";
		private const string CounterModeNodeNameInnerText			= "counter_mode";
		private const string MinCountNodeNameInnerText				= "min_count";
		private const string MaxCountNodeNameInnerText				= "max_count";
		private const string MinObjDistanceNodeNameInnerText		= "min_obj_distance";
		private const string ContoursThNodeNameInnerText			= "contours_th";
		private const string AreaThNodeNameInnerText				= "area_th";
		private const string GraspingPointNodeNameInnerText			= "grasping_point";
		private const string MetricNodeNameInnerText				= "metric";
		private const string GraySensitivityNodeNameInnerText		= "gray_sensitivity";
        private const string ConnectedInputNodeNameInnerText		= "input_name";
        private const string ShapeXNodeNameInnertext				= "shape_X";
        private const string ShapeYNodeNameInnerText                = "shape_Y";
		private const string GetResultsNodeNameInnerText			= "get_results";
		private const string RemovedContourPointsInnerText			= "removed_points";
		private const string RemovedComponentNodeName				= "component";
		private const string RemovedPointNodeName					= "point";
        private const string IncludedParamsNodeNameInnerText        = "included_params";
	
       #endregion

        # region private_members
		/// <summary>
		/// Maps each result-parameter key to one bit of a 16-bit mask. The twelve values 1, 2, 4 up
		/// to 2048 are distinct powers of two, so bits 12 to 15 belong to no key. The key set must
		/// cover the keys kept in ParamsList, because GetBitMaskFromParamsList indexes this table
		/// with ParamsList keys.
		/// </summary>
		protected Dictionary<string, ushort> BitParamsTable;
		/// <summary>
		/// Recomputed by every GetToolDim call; its starting value is replaced before any use
		/// inside this class.
		/// </summary>
		private int TOOLDIM = 295;
		/// <summary>
		/// Overwritten with 46 by GetInputParamsNumber before it is read.
		/// </summary>
		private int TOOLINPUTPARAMSNUMBER = 28;
		private const int TOOLLENOFFSET = 0;
		private const int TOOLENDIM = 4;
		private const int TOOLNAMEDIM = 256;
        #endregion

        #region public_methods
        /// <summary>
        /// Default construction selects the shape-match tool type and leaves COUNTER_MODE and
        /// multipleViewFlag at whatever the base class sets.
        /// </summary>
        public SVSShapeMatchTool() 
        {
            this.toolType = ToolType.SHAPE_MATCH_TOOL;

            // Both constructors build the same twelve-entry table. An edit here must be repeated
            // in the other constructor, or instances would map the same mask bits to different
            // names. Dictionary.Add throws on a duplicate key, so each name can appear only once.
            BitParamsTable = new Dictionary<string, ushort>();
            BitParamsTable.Add("toolName",			1);
            BitParamsTable.Add("logicResult",		2);
            BitParamsTable.Add("ROI_X",				(ushort)(1*4));
			BitParamsTable.Add("ROI_Y",				(ushort)(1*8));
			BitParamsTable.Add("ROI_alpha",			(ushort)(1*16));
			BitParamsTable.Add("objNumber",			(ushort)(1*32));
            BitParamsTable.Add("resX",				(ushort)(1*64));
			BitParamsTable.Add("resY",				(ushort)(1*128));
			BitParamsTable.Add("resAlpha",			(ushort)(1*256));
			BitParamsTable.Add("resScore",			(ushort)(1*512));
			BitParamsTable.Add("capturePointX",		(ushort)(1*1024));
			BitParamsTable.Add("capturePointY",     (ushort)(1*2048));
        }
        /// <summary>
        /// Chooses tool type and counter mode together: 0 gives shape match, 1 gives angular
        /// distance match and 2 gives moments match. In each case COUNTER_MODE equals the mode and
        /// multipleViewFlag is turned on.
        /// </summary>
        public SVSShapeMatchTool(int mode)
        {
            // A mode outside 0 to 2 matches no case, so toolType, COUNTER_MODE and
            // multipleViewFlag keep their defaults while the bit table is still built.
            switch(mode)
            {
                case 0:
                    base.COUNTER_MODE = 0;
                    this.toolType = ToolType.SHAPE_MATCH_TOOL;
                    this.multipleViewFlag = true;
                    break;
                case 1:
                    base.COUNTER_MODE = 1;
                    this.toolType = ToolType.ANGULAR_DISTANCE_MATCH_TOOL;
                    this.multipleViewFlag = true;
                    break;
                case 2:
                    base.COUNTER_MODE = 2;
                    this.toolType = ToolType.MOMENTS_MATCH_TOOL;
                    this.multipleViewFlag = true;
                    break;
            }
            BitParamsTable = new Dictionary<string, ushort>();
            BitParamsTable.Add("toolName",			1);
            BitParamsTable.Add("logicResult",		2);
            BitParamsTable.Add("ROI_X",				(ushort)(1*4));
			BitParamsTable.Add("ROI_Y",				(ushort)(1*8));
			BitParamsTable.Add("ROI_alpha",			(ushort)(1*16));
			BitParamsTable.Add("objNumber",			(ushort)(1*32));
            BitParamsTable.Add("resX",				(ushort)(1*64));
			BitParamsTable.Add("resY",				(ushort)(1*128));
			BitParamsTable.Add("resAlpha",			(ushort)(1*256));
			BitParamsTable.Add("resScore",			(ushort)(1*512));
			BitParamsTable.Add("capturePointX",		(ushort)(1*1024));
			BitParamsTable.Add("capturePointY",     (ushort)(1*2048));
        }
        /// <summary>
        /// Returns the byte budget for this tool's parameter block and caches it in TOOLDIM;
        /// GetParamsAsStream checks the buffer against it and writes it as a provisional length.
        /// For version 3.0 or later the fixed terms add up to 248, plus the UTF-8 byte count of
        /// ToolName, 6 per removed point and 2 per input. Example: a name "Shape1" (6 bytes), 10
        /// removed points and 2 inputs give 248 + 6 + 60 + 4 = 318.
        /// </summary>
        public int GetToolDim(string version)
        {
			// Below 3.0 the budget is 0, so for those versions the length check in
			// GetParamsAsStream only rejects a null stream, and the provisional length written is
			// 0 until it is overwritten at the end.
			if (InspVersion.CompareVersions(version, "3.0") < 0)
				TOOLDIM = 0;
			else
				TOOLDIM = TOOLLENOFFSET +
					TOOLENDIM +
					1 + //tool type
					Encoding.UTF8.GetBytes(this.ToolName).Length +
					TOOLENDIM +
					1 + //_name_adjustable
					1 + //_roi_adjustable
					2 + //_toolRoi.RifLocation.X
					2 + //_toolRoi.RifLocation.Y
					5 + //_toolRoi.RifSize.Width
					5 + //_toolRoi.RifSize.Height
					9 + //_toolRoi.Alpha
					5 + //_toolRoi.Type
					2 + //_External_Roi_Adjustable
					5 + //_external_Roi.RifLocation.X
					5 + //_external_Roi.RifLocation.Y
					5 + //_external_Roi.RifSize.Width
					5 + //_external_Roi.RifSize.Height
					9 + //_external_Roi.Alpha
					5 + //_external_Roi.Type
					4 + //_NotGate_Adjustable + _NotGate
					7 + //_MinAngle_Adjustable + _base.MIN_ANGLE
					7 + //_MinAngle_Adjustable + _base.MAX_ANGLE
					7 + //_AngleStep_Adjustable + _base.ANGLE_STEP
					7 + //_MinScale_Adjustable + _base.MIN_SCALE
					7 + //_base.MaxScale_Adjustable + _base.MAX_SCALE
					7 + //_ScaleStep_Adjustable + _base.SCALE_STEP
					7 + //_PyramidDepth_Adjustable + _base.PYRAMID_DEPTH
					7 + //_LowestPyramidLevel_Adjustable + __base.LOWEST_PYRAMID_LEVEL
					7 + //_Optimization_Adjustable + _base.OPTIMIZATION
					7 + //_MatchThreshold_Adjustable + _base.MATCH_THRESHOLD
					7 + //_counterMode_Adjustable + _base.COUNTER_MODE
					7 + //_minCount_Adjustable + _base.MIN_COUNT
					7 + //_maxCount_Adjustable + _base.MAX_COUNT
					7 + //_distance_Adjustable + _base.MIN_OBJ_DISTANCE
					7 + //_contoursTh_Adjustable + _base.CONTOURS_THRESHOLD
					7 + //_areaTh_Adjustable + _base.AREA_THRESHOLD
					5 + //_graspingPoint_Adjustable + _base.CAPTURE_POINT.X
					5 + //_graspingPoint_Adjustable + _base.CAPTURE_POINT.Y
					7 + //_metric_Adjustable + _base.METRIC
					7 + //_graySensitivity_Adjustable + _base.GRAY_SENSITIVITY
					5 + //_base.N_REMOVED_POINTS
					2 * this.N_REMOVED_POINTS * 3 + //16 bit netti (2 byte) per ogni punto + 2 componenti 8bit (1 byte) per ogni punto rimosso
					4 + //Input_Adjustable + inputs.Count
                    2 * (this.inputs.Count) +  //_inputsPos[i] dove i va da 0 a this.inputs.Count - 1
					5 + //_text_x
					5 + //_text_y
					4 + //_getResult_Adjustable + true
					5 + //_includedParams_Adjustable +  cut illustration flags
					5;
            return TOOLDIM;
        }
		/// <summary>
		/// Returns 46 for any version string. The result is sent as one byte after the tool name
		/// and compared on read by SetParamsFromStream.
		/// </summary>
		private int GetInputParamsNumber(string version)
		{
			//Restituisce il numero di parametri per la versione corrente -- Nel caso cambino i parametri di ingresso, il numero di  
			//parametri è diverso per ogni versione
			//Le versioni vecchie hanno questa struttura regolata dal protocollo (se si rompe il protocollo non aggiorno il numero e si elimina la vecchia versione)
			TOOLINPUTPARAMSNUMBER = 46;
			return TOOLINPUTPARAMSNUMBER;
		}

		/// <summary>
		/// Writes the parameter block: a 4-byte length, the tool type byte, the name, the parameter
		/// count byte, then the version-specific fields. On success offset points just past the
		/// block. A null or too-small buffer and any failed write throw SVSToolException.
		/// </summary>
		public bool GetParamsAsStream(ref byte[] stream, ref int offset, string version)
        {
			// GetToolDim runs here and again below; nothing between the two calls changes the
			// name, inputs or removed points, so both give the same number. The check compares
			// against the whole stream length, so when offset is not 0 the caller must make sure
			// there is room after offset.
			if (stream == null || stream.Length < GetToolDim(version))
                throw (new SVSToolException("", this.ToolType));

            // init remembers where the length field starts so it can be overwritten once the real
            // size is known.
            int init = offset;
            
			// Provisional length from GetToolDim. It is replaced at the end with the count of
			// bytes actually written, so readers see the real size even if the budget differs from
			// it.
			if(!ByteStreamUtilities.WriteUInt32LI(Convert.ToUInt32(GetToolDim(version)), ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            
			// The type byte lets the stream readers reject blocks for other tool kinds.
			stream[offset++] = Convert.ToByte(ToolType);

			// GetToolDim sizes the name by its UTF-8 byte count, so non-ASCII letters take more
			// bytes than characters; "è" counts as 2.
			if (!ByteStreamUtilities.WriteString(this.ToolName, ref stream, ref offset, version))
                throw (new SVSToolException("", this.ToolType));
            
			// Convert.ToByte would throw OverflowException above 255; 46 fits.
			byte num_params = Convert.ToByte(this.GetInputParamsNumber(version));
			stream[offset++] = num_params;
            bool outcome = false;
			// Callers below 3.0 get the tagged ROI-only layout; 3.0 and later get the full layout
			// with adjustable flags.
			if (InspVersion.CompareVersions(version, "3.0") < 0)
				outcome = WriteToolInputParams_10(ref stream, ref offset);
			else
                outcome = WriteToolInputParams_30(ref stream, ref offset);
            if(!outcome)
				return false;

			// resultDim counts from the length field itself to the last byte written, so it
			// includes the 4 length bytes and the type, name and count bytes. Writing through the
			// copy int_offsetGPM leaves offset pointing after the block. Example: a 318-byte block
			// starting at init 100 leaves offset at 418 and stores 318 in the four bytes starting
			// at 100.
			int resultDim = offset - init;
			int int_offsetGPM = init;
			if (!ByteStreamUtilities.WriteInt32LI(resultDim, ref stream, ref int_offsetGPM))
				throw (new SVSToolException("", this.ToolType));
            return true;            
        }
        /// <summary>
        /// Reads a block written in the GetParamsAsStream layout for the same version. The leading
        /// length is read only to move offset past it. The type byte only has to be one of the
        /// three match types; it does not change this instance's ToolType.
        /// </summary>
        public bool SetParamsFromStream(ref byte[] stream, ref int offset, string version)
        {
            if(stream == null)
                throw (new SVSToolException("", this.ToolType));

            int stream_length = 0;
            if(!ByteStreamUtilities.ReadInt32LI(out stream_length, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            
            int type = Convert.ToInt32(stream[offset++]);

            // Any of the three match-tool type numbers is accepted, so a block from an
            // angular-distance tool loads into a shape-match instance without changing its
            // ToolType.
            if(type != Convert.ToInt32(ToolType.SHAPE_MATCH_TOOL) && type != Convert.ToInt32(ToolType.ANGULAR_DISTANCE_MATCH_TOOL) && type != Convert.ToInt32(ToolType.MOMENTS_MATCH_TOOL))
                throw (new SVSToolException("", this.ToolType));

            string name = "";
            if(!ByteStreamUtilities.ReadString(out name, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));

			// The name is applied before the parameter fields, so it stays changed even if a later
			// field read throws.
			ToolName = name;

			// A count other than 46 is logged and reading continues, so a block with a different
			// field set is still parsed by position.
			if (Convert.ToInt32(stream[offset++]) != this.GetInputParamsNumber(version))
				LogUtilities.PrintLogMessage("SVSShapeMatchTool: errore in SetParamsFromStream");

            bool outcome = false;
			// The version string must be the one used when writing; mixing versions misreads every
			// later field.
			if (InspVersion.CompareVersions(version, "3.0") < 0)
				outcome = ReadToolInputParams_10(ref stream, ref offset);
			else
                outcome = ReadToolInputParams_30(ref stream, ref offset);
            if(!outcome)
				return false;
           
			return true;
        }
        /// <summary>
        /// Fills the result state from a result block in a fixed order: header checks, outcome,
        /// external ROI reference position, template quality, the matches, contour points and a
        /// result frame. Any read that reports failure, and any inconsistent count, throws
        /// SVSToolException. The outcome is stored in IntResult only after everything else has been
        /// read.
        /// </summary>
        public bool SetResultFromStream(ref byte[] stream, ref int offset, string version)
        {
            if(stream == null)
                throw (new SVSToolException("", this.ToolType));

            int stream_length = 0;
            if(!ByteStreamUtilities.ReadInt32LI(out stream_length, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            
            int type = Convert.ToInt32(stream[offset++]);

            if(type != Convert.ToInt32(ToolType.SHAPE_MATCH_TOOL) && type != Convert.ToInt32(ToolType.ANGULAR_DISTANCE_MATCH_TOOL) && type != Convert.ToInt32(ToolType.MOMENTS_MATCH_TOOL))
                throw (new SVSToolException("", this.ToolType));

            string name = "";
            if(!ByteStreamUtilities.ReadString(out name, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));

            // string.Equals compares ordinally and case-sensitively, so a result addressed to
            // another tool is refused before any state is changed.
            if(!name.Equals(this.ToolName))
                throw (new SVSToolException("", this.ToolType));
			// Two bytes are skipped unread before the outcome value.
			offset++;
			offset++;
			int outcome;
			if (!ByteStreamUtilities.ReadInt32LI(out outcome, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			int rif_X;
			// One byte before each reference coordinate is skipped unread, and so is one before
			// the external alpha below.
			offset++;
			if (!ByteStreamUtilities.ReadInt32LI(out rif_X, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			int rif_Y;
			offset++;
			if (!ByteStreamUtilities.ReadInt32LI(out rif_Y, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));

			// From 2.1 on, the pair is used as the external ROI centre together with its angle.
			// Earlier streams give its reference location and no angle, so Alpha keeps its
			// previous value.
			if (InspVersion.CompareVersions(version, "2.1") >= 0)
			{
				offset++;
				double ext_alpha = 0.0;
				if (!ByteStreamUtilities.ReadDoubleLI(out ext_alpha, ref stream, ref offset))
					throw (new SVSToolException("", this.ToolType));
				//set external roi
				_externalROI.Alpha = ext_alpha;
				_externalROI.RifCenterLocation = new Point(rif_X, rif_Y);
			}
			else
			{
				_externalROI.RifLocation = new Point(rif_X, rif_Y);
			}
            
			//Reverse Stream From Vision System
			if(InspVersion.CompareVersions(version, "3.0") >= 0)
			{
				//dim
				offset += 5;
				//IdPart
				offset +=5;
			}
                

            // Stored before the matches are read; a value of 0 also raises the NoObject event at
            // the end.
            byte template_quality;
            if(!ByteStreamUtilities.BSRead(out template_quality, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));

            this.TEMPLATE_QUALITY = template_quality;

            int num_matches;
            if(!ByteStreamUtilities.BSRead(out num_matches, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            
            // Guards the array allocation. Each match takes at least one byte, so a count larger
            // than the bytes left after offset cannot be real, and a negative count is refused
            // too. This only bounds the allocation size; it does not prove every match is
            // complete.
            if (!FitsInStream(num_matches, stream, offset))
                throw (new SVSToolException("", this.ToolType));

            base.NUM_MATCH = num_matches;

            ShapeMatchTool.MatchResult[] results = new ShapeMatchTool.MatchResult[num_matches];

            // Each match holds x and y as int, alpha as float, scale and score as int, then the
            // capture point as two shorts. Results is replaced only after every match has been
            // read.
            for(int i=0; i<num_matches; i++)
            {
                int results_x;
                if(!ByteStreamUtilities.BSRead(out results_x, ref stream, ref offset))
                    throw (new SVSToolException("", this.ToolType));
                results[i].x = results_x;

                int results_y;
                if(!ByteStreamUtilities.BSRead(out results_y, ref stream, ref offset))
                    throw (new SVSToolException("", this.ToolType));
                results[i].y = results_y;

                float results_alpha;
                if(!ByteStreamUtilities.BSRead(out results_alpha, ref stream, ref offset))
                    throw (new SVSToolException("", this.ToolType));
                results[i].alpha = results_alpha;

                int results_scale;
				if (!ByteStreamUtilities.BSRead(out results_scale, ref stream, ref offset))
					throw (new SVSToolException("", this.ToolType));
				results[i].scale = results_scale;

                int results_score;
                if(!ByteStreamUtilities.BSRead(out results_score, ref stream, ref offset))
                    throw (new SVSToolException("", this.ToolType));
                results[i].score = results_score;

                short capturePointFoundX;
				if (!ByteStreamUtilities.BSRead(out capturePointFoundX, ref stream, ref offset))
					throw (new SVSToolException("", this.ToolType));

                short capturePointFoundY;
				if (!ByteStreamUtilities.BSRead(out capturePointFoundY, ref stream, ref offset))
					throw (new SVSToolException("", this.ToolType));

                // The short coordinates widen to int for the Point constructor.
                results[i].capturePointFound  = new Point(capturePointFoundX, capturePointFoundY);

            }
            base.Results = results;

            // Contour points are two ints each and replace CONTOUR_POINTS as a whole; the count
            // gets the same allocation bound as the matches.
            int contoursCount;
            if(!ByteStreamUtilities.BSRead(out contoursCount, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));

            if (!FitsInStream(contoursCount, stream, offset))
                throw (new SVSToolException("", this.ToolType));

            Point[] contourPoints = new Point[contoursCount];
            for(int i=0; i<contoursCount; i++)
            {
                int x_contour;
                if(!ByteStreamUtilities.BSRead(out x_contour, ref stream, ref offset))
                    throw (new SVSToolException("", this.ToolType));
                contourPoints[i].X = x_contour;

                int y_contour;
                if(!ByteStreamUtilities.BSRead(out y_contour, ref stream, ref offset))
                    throw (new SVSToolException("", this.ToolType));
                contourPoints[i].Y = y_contour;
            }
            base.CONTOUR_POINTS = contourPoints;

            int res_w = 0;
            if(!ByteStreamUtilities.BSRead(out res_w, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            
            int res_h = 0;
            if(!ByteStreamUtilities.BSRead(out res_h, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));

            // The product is computed as long so it cannot overflow before the check: 70000 x
            // 70000 is 4,900,000,000, beyond int range, and is refused instead of wrapping. A
            // width or height of zero is allowed and gives an empty frame.
            if (res_w < 0 || res_h < 0 || !FitsInStream((long)res_w * res_h, stream, offset))
                throw (new SVSToolException("", this.ToolType));

            int res_frame_size = res_w * res_h;
            // After the check the product is at most the bytes left in the stream, so this int
            // multiplication cannot overflow.
            byte[] pixels = new byte[res_frame_size];

            for (int i=0; i<res_frame_size; i++)
            {
                byte pixel;
                if(!ByteStreamUtilities.BSRead(out pixel, ref stream, ref offset))
                    throw (new SVSToolException("", this.ToolType));
                pixels[i] = pixel;                   
            }

			// The frame is built locally and assigned once. It sits at origin 0,0, with one byte
			// per pixel in the order received.
			ToolFrame tempResultFrame = default(ToolFrame);
			tempResultFrame.X = 0;
			tempResultFrame.Y = 0;
			tempResultFrame.Width = res_w;
			tempResultFrame.Height = res_h;
			tempResultFrame.pixels = pixels;

			ResultFrame = tempResultFrame;

			// The event fires before IntResult is updated, so handlers still see the previous
			// outcome.
			if (template_quality == 0)
				this.ActivateToolEvent(new ToolEventArgs(ToolEvents.NoObject, 2));
			this.IntResult = outcome;
            return true;
        }
        /// <summary>
        /// Reads the short result form: no length prefix, then type byte, name, outcome as int32
        /// and execution time as double. From 3.0 the device also sends part counters; before 3.0
        /// the counters are updated here.
        /// </summary>
        public bool SetFastResultFromStream(ref byte[] stream, ref int offset, string version)
        {
            if(stream == null)
                throw (new SVSToolException("", this.ToolType));

            int type = Convert.ToInt32(stream[offset++]);
            if(type != Convert.ToInt32(ToolType.SHAPE_MATCH_TOOL) && type != Convert.ToInt32(ToolType.ANGULAR_DISTANCE_MATCH_TOOL) && type != Convert.ToInt32(ToolType.MOMENTS_MATCH_TOOL))
                throw (new SVSToolException("", this.ToolType));

            string name = "";
            if(!ByteStreamUtilities.ReadString(out name, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));

            if(!name.Equals(this.ToolName))
                throw (new SVSToolException("", this.ToolType));

			int outcome;
			if (!ByteStreamUtilities.ReadInt32LI(out outcome, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));

			// IntResult is set before the time is read, so a failed time read still leaves the new
			// outcome in place.
			this.IntResult = outcome;

            // stima temporale all'interno del vision
            double tempMillisec;
			if (!ByteStreamUtilities.ReadDoubleLI(out tempMillisec, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));

			this.ExecutionTime = tempMillisec;
			if (InspVersion.CompareVersions(version, "3.0") >= 0)
				return ReadFastResult_30(ref stream, ref offset);
			// Counting below 3.0: outcome 0 counts as a pass and any other value as a fail. After
			// outcomes 0, 0, 3 the counters read 3 total, 2 pass, 1 fail.
			this.PartCounter++;
            if(this.IntResult == 0)
                this.PartPassCounter++;
            else
                this.PartFailCounter++;
            return true;            
        }
        /// <summary>
        /// Reads the three part counters sent by the device in the order total, pass, fail.
        /// </summary>
        public Boolean ReadFastResult_30(ref byte[] stream, ref int offset)
        {
			// The values replace the local counters instead of adding to them, so from 3.0 the
			// totals are whatever the device reports. Because each read goes straight into a
			// field, a failure part way through leaves the earlier counters already overwritten.
			if (!ByteStreamUtilities.ReadInt32LI(out PartCounter, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));

			if (!ByteStreamUtilities.ReadInt32LI(out PartPassCounter, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));

			if (!ByteStreamUtilities.ReadInt32LI(out PartFailCounter, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
            return true;
        }
        /// <summary>
        /// Picks the XML layout by version; 3.0 and later use GetParamsAsXmlNode_30.
        /// </summary>
        public bool GetParamsAsXmlNode(ref XmlDocument xmlDocument, ref XmlElement bToolNode, string version)
        {
			if (InspVersion.CompareVersions(version, "3.0") < 0)
				return GetParamsAsXmlNode_10(ref xmlDocument, ref bToolNode);
			return GetParamsAsXmlNode_30(ref xmlDocument, ref bToolNode);
        }
		public bool GetParamsAsXmlNode_10(ref XmlDocument xmlDocument, ref XmlElement bToolNode)
		{
			return false;
		}
		/// <summary>
		/// Rebuilds bToolNode from scratch: type, name and name_adjustable children, then a params
		/// element holding the ROI, the external ROI and one param per setting. Each param has a
		/// value and, for most settings, an adjustable flag. SetParamsFromXmlNode with a version of
		/// 3.0 or later reads this shape back.
		/// </summary>
		public bool GetParamsAsXmlNode_30(ref XmlDocument xmlDocument, ref XmlElement bToolNode)
		{
			if(xmlDocument == null || bToolNode == null)
				throw(new SVSToolException("", this.ToolType));

			// XmlElement.RemoveAll also drops the element's attributes, not only its children.
			if(bToolNode.ChildNodes.Count != 0)
				bToolNode.RemoveAll();

			// nodo del tipo                
			XmlElement xmlTypeNode = xmlDocument.CreateElement(TypeNodeName);
			// The type is written as text from ParamsTable. SetParamsFromXmlNode never reads it
			// back, so a loaded instance keeps its own ToolType.
			xmlTypeNode.InnerText = ParamsTable.GetToolTypeAsString(this.ToolType);
			bToolNode.AppendChild(xmlTypeNode);                

			// nodo del nome                
			XmlElement xmlNameNode = xmlDocument.CreateElement(NameNodeName);
			// The name element must come before params: SetParamsFromXmlNode takes the first
			// "name" element in the subtree, and every param also has a name child.
			xmlNameNode.InnerText = this._toolName;
			bToolNode.AppendChild(xmlNameNode);	

            // nodo del name adjustable
			XmlElement xmlAdjustableName = xmlDocument.CreateElement(NameAdjustableNodeName);
            // Convert.ToString(bool) gives "True" or "False", which Convert.ToBoolean parses
            // case-insensitively on read.
            xmlAdjustableName.InnerText = (Convert.ToString(Name_Adjustable));
			bToolNode.AppendChild(xmlAdjustableName);                

			// nodo dei parametri specifici
            XmlElement xmlParamNode = xmlDocument.CreateElement(ParamsNodeName);
			bToolNode.AppendChild(xmlParamNode);

			// nodo della roi
			XmlElement XmlParamRoi = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, System.Convert.ToString(this.Roi_Adjustable));
			xmlParamNode.AppendChild(XmlParamRoi);

			// nodo External roi
			XmlElement XmlExtRoi = ByteStreamUtilities.CreateExtRoiParamNode(xmlDocument, _externalROI, System.Convert.ToString(this.External_Roi_Adjustable));
			xmlParamNode.AppendChild(XmlExtRoi);

			// Reverse logic
			XmlElement XmlParamRevLogic = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ReversedNodeNameInnerText, Convert.ToString(this.NotGate), Convert.ToString(this.NotGate_Adjustable));
			xmlParamNode.AppendChild(XmlParamRevLogic);

			// nodo min_angle
			XmlElement XmlParamMinAngle = ByteStreamUtilities.CreateInputParamNode(xmlDocument, MinAngleNodeNameInnerText, Convert.ToString(base.MIN_ANGLE), Convert.ToString(this.MinAngle_Adjustable));
			xmlParamNode.AppendChild(XmlParamMinAngle);
			// nodo max_angle
			XmlElement XmlParamMaxAngle = ByteStreamUtilities.CreateInputParamNode(xmlDocument, MaxAngleNodeNameInnerText, Convert.ToString(base.MAX_ANGLE), Convert.ToString(this.MinAngle_Adjustable));
			xmlParamNode.AppendChild(XmlParamMaxAngle);
			// nodo angle_step
			XmlElement XmlParamAngleStep = ByteStreamUtilities.CreateInputParamNode(xmlDocument, AngleStepNodeNameInnerText, Convert.ToString(base.ANGLE_STEP), Convert.ToString(this.AngleStep_Adjustable));
			xmlParamNode.AppendChild(XmlParamAngleStep);
			// nodo min_scale
			XmlElement XmlParamMinScale = ByteStreamUtilities.CreateInputParamNode(xmlDocument, MinScaleNodeNameInnerText, Convert.ToString(base.MIN_SCALE), Convert.ToString(this.MinScale_Adjustable));
			xmlParamNode.AppendChild(XmlParamMinScale);
			// nodo max_scale
			XmlElement XmlParamMaxScale = ByteStreamUtilities.CreateInputParamNode(xmlDocument, MaxScaleNodeNameInnerText, Convert.ToString(base.MAX_SCALE), Convert.ToString(this.MaxScale_Adjustable));
			xmlParamNode.AppendChild(XmlParamMaxScale);
			// nodo scale_step
			XmlElement XmlParamScaleStep = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ScaleStepNodeNameInnerText, Convert.ToString(base.SCALE_STEP), Convert.ToString(this.ScaleStep_Adjustable));
			xmlParamNode.AppendChild(XmlParamScaleStep);
			// nodo pyr_depth
			XmlElement XmlParamPyrDepth = ByteStreamUtilities.CreateInputParamNode(xmlDocument, PyramidDepthNodeNameInnerText, Convert.ToString(base.PYRAMID_DEPTH), Convert.ToString(this.PyramidDepth_Adjustable));
			xmlParamNode.AppendChild(XmlParamPyrDepth);
			// nodo lowest_pyr_level
			XmlElement XmlParamLowestLevel = ByteStreamUtilities.CreateInputParamNode(xmlDocument, LowestPyramidLevelNodeNameInnerText, Convert.ToString(base.LOWEST_PYRAMID_LEVEL), Convert.ToString(this.LowestPyramidLevel_Adjustable));
			xmlParamNode.AppendChild(XmlParamLowestLevel);
			// nodo optimization
			XmlElement XmlParamOptimization = ByteStreamUtilities.CreateInputParamNode(xmlDocument, OptimizationNodeNameInnerText, Convert.ToString(base.OPTIMIZATION), Convert.ToString(this.Optimization_Adjustable));
			xmlParamNode.AppendChild(XmlParamOptimization);
			// nodo match_threshold
			XmlElement XmlParamMatchTh = ByteStreamUtilities.CreateInputParamNode(xmlDocument, MatchThresholdNodeNameInnerText, Convert.ToString(base.MATCH_THRESHOLD), Convert.ToString(this.MatchThreshold_Adjustable));
			xmlParamNode.AppendChild(XmlParamMatchTh);
			// nodo counter_mode
			XmlElement XmlCounterModeTh = ByteStreamUtilities.CreateInputParamNode(xmlDocument, CounterModeNodeNameInnerText, Convert.ToString(base.COUNTER_MODE), Convert.ToString(this.Mode_Adjustable));
			xmlParamNode.AppendChild(XmlCounterModeTh);
			// nodo min_count
			XmlElement XmlParamMinCount = ByteStreamUtilities.CreateInputParamNode(xmlDocument, MinCountNodeNameInnerText, Convert.ToString(base.MIN_COUNT), Convert.ToString(this.MinCount_Adjustable));
			xmlParamNode.AppendChild(XmlParamMinCount);
			// nodo max_count
			XmlElement XmlParamMaxCount = ByteStreamUtilities.CreateInputParamNode(xmlDocument, MaxCountNodeNameInnerText, Convert.ToString(base.MAX_COUNT), Convert.ToString(this.MinCount_Adjustable));
			xmlParamNode.AppendChild(XmlParamMaxCount);
			// nodo min_obj_distance
			XmlElement XmlParamMinObjDistance = ByteStreamUtilities.CreateInputParamNode(xmlDocument, MinObjDistanceNodeNameInnerText, Convert.ToString(base.MIN_OBJ_DISTANCE), Convert.ToString(this.MinObjDistance_Adjustable));
			xmlParamNode.AppendChild(XmlParamMinObjDistance);
			// nodo contours_th
			XmlElement XmlParamContoursTh = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ContoursThNodeNameInnerText, Convert.ToString(base.CONTOURS_THRESHOLD), Convert.ToString(this.ContoursTh_Adjustable));
			xmlParamNode.AppendChild(XmlParamContoursTh);
			// nodo area_th
			XmlElement XmlParamAreaTh = ByteStreamUtilities.CreateInputParamNode(xmlDocument, AreaThNodeNameInnerText, Convert.ToString(base.AREA_THRESHOLD), Convert.ToString(this.AreaTh_Adjustable));
			xmlParamNode.AppendChild(XmlParamAreaTh);
			// nodo grasping_point
			XmlElement XmlParamgraspingPoint = ByteStreamUtilities.CreateInputParamNode(xmlDocument, GraspingPointNodeNameInnerText, base.CAPTURE_POINT.ToString(System.Globalization.NumberFormatInfo.InvariantInfo), Convert.ToString(this.CapturePoint_Adjustable));
			xmlParamNode.AppendChild(XmlParamgraspingPoint);
			// nodo metric
			XmlElement XmlParamMetric = ByteStreamUtilities.CreateInputParamNode(xmlDocument, MetricNodeNameInnerText, Convert.ToString((int)base.METRIC), Convert.ToString(this.Metric_Adjustable));
			xmlParamNode.AppendChild(XmlParamMetric);
			// nodo gray_sensitivity
			XmlElement XmlParamGraySensitivity = ByteStreamUtilities.CreateInputParamNode(xmlDocument, GraySensitivityNodeNameInnerText, Convert.ToString(base.GRAY_SENSITIVITY), Convert.ToString(this.GraySensitivity_Adjustable));
			xmlParamNode.AppendChild(XmlParamGraySensitivity);
			// nodo degli ingressi
			foreach (LogicalTool lTool in this.inputs)
			{				
				if(this.allowedInputs.Contains(lTool))
				{
					int posInput = this.allowedInputs.IndexOf(lTool);
					XmlElement XmlParamInput = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText, Convert.ToString(posInput), Convert.ToString(this.Input_Adjustable));
					xmlParamNode.AppendChild(XmlParamInput);
				}
			}
			// punto top left ROI                
			XmlElement xmlShapeX = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, Convert.ToString(base.TopLeftX));
			xmlParamNode.AppendChild(xmlShapeX);
			// punto top left ROI
			XmlElement xmlShapeY = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, Convert.ToString(base.TopLeftY));
			xmlParamNode.AppendChild(xmlShapeY);
			// nodo visualizzazione parametri
			XmlElement XmlParamIncludedParamsView = ByteStreamUtilities.CreateInputParamNode(xmlDocument, GetResultsNodeNameInnerText, Convert.ToString(base.GetResults), Convert.ToString(this.GetResult_Adjustable));
			xmlParamNode.AppendChild(XmlParamIncludedParamsView);
			// nodo parametri inclusi in risultato
			XmlElement XmlParamIncludedParams = ByteStreamUtilities.CreateInputParamNode(xmlDocument, IncludedParamsNodeNameInnerText, Convert.ToString(this.GetBitMaskFromParamsList()), Convert.ToString(this.IncludedParams_Adjustable));
			xmlParamNode.AppendChild(XmlParamIncludedParams);
			// nodo rimozione punti da contorno immagine
			XmlElement XmlParamRem = xmlDocument.CreateElement(InputParamNodeName);
			XmlElement XmlParamRemName = xmlDocument.CreateElement(InputParamNameNodeName);
			XmlParamRemName.InnerText = RemovedContourPointsInnerText;
			XmlParamRem.AppendChild(XmlParamRemName);

			XmlElement XmlParamRemValue = xmlDocument.CreateElement(InputParamValueNodeName);
			foreach (PointCollection component in this.REMOVED_COMPONENTS)
			{
				XmlElement XmlRemComponent = xmlDocument.CreateElement(RemovedComponentNodeName);
				foreach(System.Windows.Point pt in component)
				{
					XmlElement XmlRemPoint = xmlDocument.CreateElement(RemovedPointNodeName);
					// Invariant formatting writes an x,y pair with a comma separator, which
					// Point.Parse reads back on any culture.
					string pointAsString = pt.ToString(System.Globalization.CultureInfo.InvariantCulture);
					XmlRemPoint.InnerText = pointAsString;
					XmlRemComponent.AppendChild(XmlRemPoint);
				}
				XmlParamRemValue.AppendChild(XmlRemComponent);
			}
			XmlParamRem.AppendChild(XmlParamRemValue); 

			xmlParamNode.AppendChild(XmlParamRem);

			return true;
		}

        /// <summary>
        /// Restores the tool from an element in the GetParamsAsXmlNode shape. Older versions carry
        /// fewer children: the ROI adjustable flag, the ROI angle and the external ROI appear from
        /// 2.0, the ROI shape and the complex ROI kind from 2.1, and name_adjustable from 3.0. If a
        /// required child is missing, Item(0) returns null and the following InnerText access
        /// throws NullReferenceException. Malformed numbers throw from int.Parse.
        /// </summary>
        public bool SetParamsFromXmlNode(ref XmlElement bToolNode, string version)
        {
            if(bToolNode == null)
                throw (new SVSToolException("", this.ToolType));

            // GetElementsByTagName searches the whole subtree in document order, so this finds the
            // tool's name only because that element comes before every param's name child.
            XmlElement XmlName = (XmlElement)bToolNode.GetElementsByTagName(NameNodeName).Item(0);
            this.ToolName = XmlName.InnerText;

            if (InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                // A missing name_adjustable is logged and the current flag is kept. The ROI
                // children below throw when absent instead.
                XmlElement XmlNameAdjustable = (XmlElement)bToolNode.GetElementsByTagName(NameAdjustableNodeName).Item(0);
                if (XmlNameAdjustable != null)
                    Name_Adjustable = System.Convert.ToBoolean(XmlNameAdjustable.InnerText);
                else
                    LogUtilities.NodeNotFoundMessage("Shape Match", NameAdjustableNodeName);
            }

            // params and roi are required for every version; without them the cast yields null and
            // the first child lookup throws.
            XmlElement XmlParams = (XmlElement)bToolNode.GetElementsByTagName(ParamsNodeName).Item(0);
            XmlElement XmlRoi = (XmlElement)XmlParams.GetElementsByTagName(RoiNodeName).Item(0);

            if(InspVersion.CompareVersions(version, "2.0") >= 0)
            {
                XmlElement XmlRoiAdjustable = (XmlElement)XmlRoi.GetElementsByTagName(InputParamAdjustableNodeName).Item(0);
                this.Roi_Adjustable = System.Convert.ToBoolean(XmlRoiAdjustable.InnerText);
            }
			// complexRoi is passed to both ROI factories, so XML from 2.1 on yields ROIs of the
			// complex kind and older XML the plain kind.
			bool complexRoi = false;
			if (InspVersion.CompareVersions(version, "2.1") >= 0)
				complexRoi = true;
			ROI toolRoi = SVSToolFactory.CreateToolRoi(this.ToolType, complexRoi);
			if (toolRoi == null)
                throw (new SVSToolException("", this.ToolType));

			// The shape child is parsed for every version, so it must exist even though it is
			// applied only from 2.1.
			int shape = int.Parse(((XmlElement)XmlRoi.GetElementsByTagName(ShapeRoiNodeName).Item(0)).InnerText);
			if (InspVersion.CompareVersions(version, "2.1") >= 0)
				toolRoi.Type = shape;
			int x = int.Parse(((XmlElement)XmlRoi.GetElementsByTagName(XRoiNodeName).Item(0)).InnerText);
			int y = int.Parse(((XmlElement)XmlRoi.GetElementsByTagName(YRoiNodeName).Item(0)).InnerText);
			int width = int.Parse(((XmlElement)XmlRoi.GetElementsByTagName(WRoiNodeName).Item(0)).InnerText);
			int height = int.Parse(((XmlElement)XmlRoi.GetElementsByTagName(HRoiNodeName).Item(0)).InnerText);
			toolRoi.RifSize = new Size(width, height);
			toolRoi.RifLocation = new Point(x, y);

			// Before 2.0 the ROI keeps whatever angle the factory gave it.
			if (InspVersion.CompareVersions(version, "2.0") >= 0)
			{
				double alpha = ByteStreamUtilities.DoubleParser(((XmlElement)XmlRoi.GetElementsByTagName(AlphaRoiNodeName).Item(0)).InnerText);
				toolRoi.Alpha = alpha;
			}

			// NOTA: fare attenzione che nell'sdk esterna e interna sono definite in maniera
			// duale (ovvero le è tra sè esterne, l'esterna interna invece)
			ToolRoi = toolRoi;

			// These stay 0 below 2.0, where no external ROI is read and ExternalToolRoi keeps its
			// previous value.
			XmlElement XmlExtRoi = null;
			int ext_x = 0;
			int ext_y = 0;
			int ext_width = 0;
			int ext_height = 0;
			if (InspVersion.CompareVersions(version, "2.0") >= 0)
			{
				XmlExtRoi = (XmlElement)XmlParams.GetElementsByTagName(extRoiNodeName).Item(0);
				XmlElement XmlExtRoiAdjustable = (XmlElement)XmlExtRoi.GetElementsByTagName(InputParamAdjustableNodeName).Item(0);
				// From 2.0 the ext_roi element and its adjustable, x, y, width, height and alpha
				// children are all required.
				External_Roi_Adjustable = System.Convert.ToBoolean(XmlExtRoiAdjustable.InnerText);
				ext_x = int.Parse(((XmlElement)XmlExtRoi.GetElementsByTagName(XRoiNodeName).Item(0)).InnerText);
				ext_y = int.Parse(((XmlElement)XmlExtRoi.GetElementsByTagName(YRoiNodeName).Item(0)).InnerText);
				ext_width = int.Parse(((XmlElement)XmlExtRoi.GetElementsByTagName(WRoiNodeName).Item(0)).InnerText);
				ext_height = int.Parse(((XmlElement)XmlExtRoi.GetElementsByTagName(HRoiNodeName).Item(0)).InnerText);


				// The external ROI is always created as a SHAPE_ROI; its element carries no shape
				// child to choose otherwise.
				ROI tempExtROI = SVSToolFactory.CreateRoi((int)Roi.ROI_TYPES.SHAPE_ROI, complexRoi);
				tempExtROI.RifSize = new Size(ext_width, ext_height);
				tempExtROI.RifLocation = new Point(ext_x, ext_y);
				if (InspVersion.CompareVersions(version, "2.0") >= 0)
				{
					double ext_alpha = ByteStreamUtilities.DoubleParser(((XmlElement)XmlExtRoi.GetElementsByTagName(AlphaRoiNodeName).Item(0)).InnerText);
					tempExtROI.Alpha = ext_alpha;
				}
				this.ExternalToolRoi = tempExtROI;

				//associa le due roi
				tempExtROI.InternalROI = toolRoi;
				toolRoi.ExternalROI = tempExtROI;
			}

			// Every param element under params is collected, in any order, and handed to the
			// loader for the version.
			XmlNodeList paramList = XmlParams.GetElementsByTagName(InputParamNodeName);
			if (InspVersion.CompareVersions(version, "3.0") < 0)
				return LoadXmlInputParams_10(paramList);
			return LoadXmlInputParams_30(paramList);
        }
		/// <summary>
		/// Each param must still have name and value children, since their InnerText is read; a
		/// missing one throws NullReferenceException.
		/// </summary>
		private bool LoadXmlInputParams_10(XmlNodeList paramList)
		{
			foreach (XmlNode node in paramList)
			{
				XmlElement XmlParam = (XmlElement)node;
				XmlElement XmlParamName = (XmlElement)XmlParam.GetElementsByTagName(InputParamNameNodeName).Item(0);
				XmlElement XmlParamValue = (XmlElement)XmlParam.GetElementsByTagName(InputParamValueNodeName).Item(0);

				string name = XmlParamName.InnerText;
				string val = XmlParamValue.InnerText;
			}
            return true;
		}
        /// <summary>
        /// Applies each param by its name text, so the order in the XML does not matter, and a
        /// repeated scalar setting is overwritten by its last occurrence. input_name and
        /// removed_points instead accumulate across repeats. Values go through int.Parse,
        /// Convert.ToBoolean or Point.Parse, which throw FormatException on text they cannot read.
        /// </summary>
        private bool LoadXmlInputParams_30(XmlNodeList paramList)
        {
			// Components are gathered here and assigned after the loop, so REMOVED_COMPONENTS is
			// replaced even when no removed_points param exists, and then ends up empty.
			List<PointCollection> removedComponents = new List<PointCollection>();
			foreach(XmlNode node in paramList)
			{
				XmlElement XmlParam = (XmlElement)node;
				XmlElement XmlParamName = (XmlElement)XmlParam.GetElementsByTagName(InputParamNameNodeName).Item(0);
				XmlElement XmlParamValue = (XmlElement)XmlParam.GetElementsByTagName(InputParamValueNodeName).Item(0);
				XmlElement XmlParamRoiAdjustable = (XmlElement)XmlParam.GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

				string name = XmlParamName.InnerText;
				string val = XmlParamValue.InnerText;
				// adjMode stays empty when the adjustable child is absent. Every branch checks the
				// node itself before converting, so the empty text is never parsed, and the
				// missing flag is only logged.
				string adjMode = "";
				if(XmlParamRoiAdjustable != null)
					adjMode = XmlParamRoiAdjustable.InnerText;

				if (name.Equals(ReversedNodeNameInnerText))
				{
					this.NotGate = System.Convert.ToBoolean(val);
					if(XmlParamRoiAdjustable != null)
						this.NotGate_Adjustable = System.Convert.ToBoolean(adjMode);
					else
						LogUtilities.NodeNotFoundMessage("Shape Match", name + InputParamAdjustableNodeName);
				} else if (name.Equals(MinAngleNodeNameInnerText))
				{
					// Angles, scales and the other numeric settings are whole numbers in XML,
					// parsed with int.Parse under the current culture.
					base.MIN_ANGLE = int.Parse(val);
					if (XmlParamRoiAdjustable != null)
						this.MinAngle_Adjustable = System.Convert.ToBoolean(adjMode);
					else
						LogUtilities.NodeNotFoundMessage("Shape Match", name + InputParamAdjustableNodeName);
				}
				else if (name.Equals(MaxAngleNodeNameInnerText))
				{
					base.MAX_ANGLE = int.Parse(val);
					if (XmlParamRoiAdjustable != null)
						this.MinAngle_Adjustable = System.Convert.ToBoolean(adjMode);
					else
						LogUtilities.NodeNotFoundMessage("Shape Match", name + InputParamAdjustableNodeName);
				}
				else if (name.Equals(AngleStepNodeNameInnerText))
				{
					base.ANGLE_STEP = int.Parse(val);
					if (XmlParamRoiAdjustable != null)
						this.AngleStep_Adjustable = System.Convert.ToBoolean(adjMode);
					else
						LogUtilities.NodeNotFoundMessage("Shape Match", name + InputParamAdjustableNodeName);
				}
				else if (name.Equals(MinScaleNodeNameInnerText))
				{
					base.MIN_SCALE = int.Parse(val);
					if (XmlParamRoiAdjustable != null)
						this.MinScale_Adjustable = System.Convert.ToBoolean(adjMode);
					else
						LogUtilities.NodeNotFoundMessage("Shape Match", name + InputParamAdjustableNodeName);
				}
				else if (name.Equals(MaxScaleNodeNameInnerText))
				{
					base.MAX_SCALE = int.Parse(val);
					if (XmlParamRoiAdjustable != null)
						this.MaxScale_Adjustable = System.Convert.ToBoolean(adjMode);
					else
						LogUtilities.NodeNotFoundMessage("Shape Match", name + InputParamAdjustableNodeName);
				}
				else if (name.Equals(ScaleStepNodeNameInnerText))
				{
					base.SCALE_STEP = int.Parse(val);
					if (XmlParamRoiAdjustable != null)
						this.ScaleStep_Adjustable = System.Convert.ToBoolean(adjMode);
					else
						LogUtilities.NodeNotFoundMessage("Shape Match", name + InputParamAdjustableNodeName);
				}
				else if (name.Equals(PyramidDepthNodeNameInnerText))
				{
					base.PYRAMID_DEPTH = int.Parse(val);
					if (XmlParamRoiAdjustable != null)
						this.PyramidDepth_Adjustable = System.Convert.ToBoolean(adjMode);
					else
						LogUtilities.NodeNotFoundMessage("Shape Match", name + InputParamAdjustableNodeName);
				}
				else if (name.Equals(LowestPyramidLevelNodeNameInnerText))
				{
					base.LOWEST_PYRAMID_LEVEL = int.Parse(val);
					if (XmlParamRoiAdjustable != null)
						this.LowestPyramidLevel_Adjustable = System.Convert.ToBoolean(adjMode);
					else
						LogUtilities.NodeNotFoundMessage("Shape Match", name + InputParamAdjustableNodeName);
				}
				else if (name.Equals(OptimizationNodeNameInnerText))
				{
					base.OPTIMIZATION = int.Parse(val);
					if (XmlParamRoiAdjustable != null)
						this.Optimization_Adjustable = System.Convert.ToBoolean(adjMode);
					else
						LogUtilities.NodeNotFoundMessage("Shape Match", name + InputParamAdjustableNodeName);
				}
				else if (name.Equals(MatchThresholdNodeNameInnerText))
				{
					base.MATCH_THRESHOLD = int.Parse(val);
					if (XmlParamRoiAdjustable != null)
						this.MatchThreshold_Adjustable = System.Convert.ToBoolean(adjMode);
					else
						LogUtilities.NodeNotFoundMessage("Shape Match", name + InputParamAdjustableNodeName);
				}
				else if (name.Equals(CounterModeNodeNameInnerText))
				{
					// The counter mode read here also selects the ToStringArray layout: 12 lines
					// for mode 1, 10 otherwise.
					base.COUNTER_MODE = int.Parse(val);
					if (XmlParamRoiAdjustable != null)
						this.Mode_Adjustable = System.Convert.ToBoolean(adjMode);
					else
						LogUtilities.NodeNotFoundMessage("Shape Match", name + InputParamAdjustableNodeName);
				}
				else if (name.Equals(MinCountNodeNameInnerText))
				{
					base.MIN_COUNT = int.Parse(val);
					if (XmlParamRoiAdjustable != null)
						this.MinCount_Adjustable = System.Convert.ToBoolean(adjMode);
					else
						LogUtilities.NodeNotFoundMessage("Shape Match", name + InputParamAdjustableNodeName);
				}
				else if (name.Equals(MaxCountNodeNameInnerText))
				{
					base.MAX_COUNT = int.Parse(val);
					if (XmlParamRoiAdjustable != null)
						this.MinCount_Adjustable = System.Convert.ToBoolean(adjMode);
					else
						LogUtilities.NodeNotFoundMessage("Shape Match", name + InputParamAdjustableNodeName);
				}
				else if (name.Equals(MinObjDistanceNodeNameInnerText))
				{
					base.MIN_OBJ_DISTANCE = int.Parse(val);
					if (XmlParamRoiAdjustable != null)
						this.MinObjDistance_Adjustable = System.Convert.ToBoolean(adjMode);
					else
						LogUtilities.NodeNotFoundMessage("Shape Match", name + InputParamAdjustableNodeName);
				}
				else if (name.Equals(ContoursThNodeNameInnerText))
				{
					base.CONTOURS_THRESHOLD = int.Parse(val);
					if (XmlParamRoiAdjustable != null)
						this.ContoursTh_Adjustable = System.Convert.ToBoolean(adjMode);
					else
						LogUtilities.NodeNotFoundMessage("Shape Match", name + InputParamAdjustableNodeName);
				}
				else if (name.Equals(AreaThNodeNameInnerText))
				{
					base.AREA_THRESHOLD = int.Parse(val);
					if (XmlParamRoiAdjustable != null)
						this.AreaTh_Adjustable = System.Convert.ToBoolean(adjMode);
					else
						LogUtilities.NodeNotFoundMessage("Shape Match", name + InputParamAdjustableNodeName);
				}
				else if (name.Equals(GraspingPointNodeNameInnerText))
				{
					base.CAPTURE_POINT = System.Windows.Point.Parse(val);
					if (XmlParamRoiAdjustable != null)
						this.CapturePoint_Adjustable = System.Convert.ToBoolean(adjMode);
					else
						LogUtilities.NodeNotFoundMessage("Shape Match", name + InputParamAdjustableNodeName);
				}
				else if (name.Equals(MetricNodeNameInnerText))
				{
					// Casting an int to the enum never throws, so a number with no named member is
					// stored as it is.
					base.METRIC = (ShapeMatchTool.SHAPE_QUALITY_METRIC)int.Parse(val);
					if (XmlParamRoiAdjustable != null)
						this.Metric_Adjustable = System.Convert.ToBoolean(adjMode);
					else
						LogUtilities.NodeNotFoundMessage("Shape Match", name + InputParamAdjustableNodeName);
				}
				else if (name.Equals(GraySensitivityNodeNameInnerText))
				{
					base.GRAY_SENSITIVITY = int.Parse(val);
					if (XmlParamRoiAdjustable != null)
						this.GraySensitivity_Adjustable = System.Convert.ToBoolean(adjMode);
					else
						LogUtilities.NodeNotFoundMessage("Shape Match", name + InputParamAdjustableNodeName);
				}
				else if (name.Equals(ConnectedInputNodeNameInnerText))
				{
					// Positions are appended to whatever inputsPositions already holds. The stream
					// reader clears the list first; this path does not.
					this.inputsPositions.Add(int.Parse(val)); //leggo la posizione dell'ingresso da collegare
					if (XmlParamRoiAdjustable != null)
						this.Input_Adjustable = System.Convert.ToBoolean(adjMode);
					else
						LogUtilities.NodeNotFoundMessage("Shape Match", name + InputParamAdjustableNodeName);
				}
				else if (name.Equals(ShapeXNodeNameInnertext))
				{
					// shape_X and shape_Y have no adjustable flag, so nothing is logged for them.
					base.TopLeftX = ByteStreamUtilities.DoubleParser(val);
				}
				else if (name.Equals(ShapeYNodeNameInnerText))
				{
					base.TopLeftY = ByteStreamUtilities.DoubleParser(val);
				}
				else if (name.Equals(GetResultsNodeNameInnerText))
				{
					base.GetResults = Convert.ToBoolean(val);
					if (XmlParamRoiAdjustable != null)
						this.GetResult_Adjustable = System.Convert.ToBoolean(adjMode);
					else
						LogUtilities.NodeNotFoundMessage("Shape Match", name + InputParamAdjustableNodeName);
				}
                else if (name.Equals(IncludedParamsNodeNameInnerText))
                {
                    // Convert.ToUInt16 accepts 0 to 65535 and throws OverflowException outside
                    // that range. The mask then rewrites all twelve table keys in ParamsList.
                    ushort maskIncludeParams = Convert.ToUInt16(val);
					this.SetParamsListFromBitMask(maskIncludeParams);
					if (XmlParamRoiAdjustable != null)
						this.IncludedParams_Adjustable = System.Convert.ToBoolean(adjMode);
					else
						LogUtilities.NodeNotFoundMessage("Shape Match", name + InputParamAdjustableNodeName);
				}
				else if (name.Equals(RemovedContourPointsInnerText))
				{
					// Each component element becomes one PointCollection with its points in
					// document order; an empty component gives an empty collection.
					foreach (XmlElement component in XmlParamValue.GetElementsByTagName(RemovedComponentNodeName))
					{
						PointCollection component_to_add = new PointCollection();
						foreach (XmlElement pt in component.GetElementsByTagName(RemovedPointNodeName))
						{
							System.Windows.Point point = System.Windows.Point.Parse(pt.InnerText);
							component_to_add.Add(point);
						}
						removedComponents.Add(component_to_add);
					}
				}
				else
				LogUtilities.UnknownNodeFoundMessage("Shape Match","3.0",name);
			}
			//assegna componenti rimosse
			this.REMOVED_COMPONENTS = removedComponents;
            return true;
        }
        /// <summary>
        /// Builds display lines: name, type, computed score, threshold, accuracy/speed mode, angle
        /// range and noise threshold. In COUNTER_MODE 1 it adds counting limits and object results
        /// (12 lines); otherwise it adds the first match's position and angle (10 lines). Labels
        /// come from the resource set for the given culture. A missing key gives null, which string
        /// concatenation treats as empty.
        /// </summary>
        public string[] ToStringArray(CultureInfo culture)
        {
            ResourceManager rm = new System.Resources.ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", this.GetType().Assembly);
            string[] tempStr = null;
            if(base.COUNTER_MODE == 1)
                tempStr = new string[12];
            else
                tempStr = new string[10];

            tempStr[0] = this.ToolName;
            tempStr[1] = rm.GetString("inspParams_toolType", culture) + " " + rm.GetString(ParamsTable.GetToolTypeAsString(this.ToolType), culture);

            tempStr[2] = rm.GetString("inspParams_toolCalc", culture) + " " + base.SCORE + "%";
            tempStr[3] = rm.GetString("inspParams_toolExp", culture) + " " + base.MATCH_THRESHOLD + "%";
            // PYRAMID_DEPTH 1 maps to high accuracy, 2 to accuracy, and any other value to speed.
            if(base.PYRAMID_DEPTH == 1)
                tempStr[4] = rm.GetString("inspParams_AccSpeed", culture) + " " + rm.GetString("inspParams_toolModeHighAccuracy", culture);
            else if(base.PYRAMID_DEPTH == 2)
                tempStr[4] = rm.GetString("inspParams_AccSpeed", culture) + " " + rm.GetString("inspParams_toolModeAccuracy", culture);
            else
                tempStr[4] = rm.GetString("inspParams_AccSpeed", culture) + " " + rm.GetString("inspParams_toolModeSpeed", culture);
			tempStr[5] = rm.GetString("inspParams_alphaMin", culture) + " " + base.MIN_ANGLE;
			tempStr[6] = rm.GetString("inspParams_alphaMax", culture) + " " + base.MAX_ANGLE;
			tempStr[7] = rm.GetString("inspParams_toolNoiseReject", culture) + " " + base.CONTOURS_THRESHOLD;
            if (base.COUNTER_MODE == 1)
            {
                tempStr[8] = rm.GetString("inspParams_toolExpMin", culture) + " " + base.MIN_COUNT;
                tempStr[9] = rm.GetString("inspParams_toolExpMax", culture) + " " + base.MAX_COUNT;
            }

            // When NUM_MATCH is positive, Results must hold at least one entry.
            // SetResultFromStream guarantees this by sizing Results to NUM_MATCH.
            if (base.NUM_MATCH > 0)
            {
                if (base.COUNTER_MODE == 1)
                {
					tempStr[10] = rm.GetString("inspParams_objFound", culture) + " " + base.NUM_MATCH;
					tempStr[11] = rm.GetString("inspParams_minObjDistance", culture) + " " + base.MIN_OBJ_DISTANCE;
                }
                else
                {
					tempStr[8] = rm.GetString("inspParams_posFound", culture) + " [" + base.Results[0].x + "," + base.Results[0].y + "]";
					// Shows the first match's angle minus the external ROI angle, rounded down.
					// Example: 37.8 against 10 gives 27.8, shown as 27; a difference of -2.5 is
					// shown as -3.
					tempStr[9] = rm.GetString("inspParams_alphaCalc", culture) + " " + Math.Floor(Convert.ToDecimal(base.Results[0].alpha - base.ExternalToolRoi.Alpha)) ?? "";
                }
            }
            else
            {
                // With no match, counting mode shows a "none" label for the count, and other modes
                // show "not found" for both position and angle.
                if (base.COUNTER_MODE == 1)
                {
                    tempStr[10] = rm.GetString("inspParams_objFound", culture) + " " + rm.GetString("inspParams_none", culture);
					tempStr[11] = rm.GetString("inspParams_minObjDistance", culture) + " " + base.MIN_OBJ_DISTANCE;
                }
                else
                {
                    tempStr[8] = rm.GetString("inspParams_posFound", culture) + " " + rm.GetString("inspParams_notFound", culture);
                    tempStr[9] = rm.GetString("inspParams_alphaCalc", culture) + " " + rm.GetString("inspParams_notFound", culture);
                }
            }


            return tempStr;

        }
		//Statistics
		public string[] ToStringArray(CultureInfo culture, Boolean statistics)
		{
			if (statistics == true)
			{
				ResourceManager rm = new System.Resources.ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", this.GetType().Assembly);
				string[] tempStr = null;
				if (base.COUNTER_MODE == 1)
					tempStr = new string[10];
				else
					tempStr = new string[8];

				tempStr[0] = this.ToolName;
				tempStr[1] = rm.GetString("inspParams_toolType", culture) + " " + rm.GetString(ParamsTable.GetToolTypeAsString(this.ToolType), culture);

				tempStr[2] = rm.GetString("inspParams_toolExp", culture) + " " + base.MATCH_THRESHOLD + "%";
				// Here high accuracy means PYRAMID_DEPTH 1 in COUNTER_MODE 1 and PYRAMID_DEPTH 3
				// in other modes. Depth 2 is accuracy, and any other depth is speed.
				if ((base.COUNTER_MODE == 1 && base.PYRAMID_DEPTH == 1) || (base.COUNTER_MODE != 1 && base.PYRAMID_DEPTH == 3))
					tempStr[3] = rm.GetString("inspParams_AccSpeed", culture) + " " + rm.GetString("inspParams_toolModeHighAccuracy", culture);
				else if (base.PYRAMID_DEPTH == 2)
					tempStr[3] = rm.GetString("inspParams_AccSpeed", culture) + " " + rm.GetString("inspParams_toolModeAccuracy", culture);
				else
					tempStr[3] = rm.GetString("inspParams_AccSpeed", culture) + " " + rm.GetString("inspParams_toolModeSpeed", culture);
				tempStr[4] = rm.GetString("inspParams_alphaMin", culture) + " " + base.MIN_ANGLE;
				tempStr[5] = rm.GetString("inspParams_alphaMax", culture) + " " + base.MAX_ANGLE;
				tempStr[6] = rm.GetString("inspParams_toolNoiseReject", culture) + " " + base.CONTOURS_THRESHOLD;
				if (base.COUNTER_MODE == 1)
				{
					tempStr[7] = rm.GetString("inspParams_toolExpMin", culture) + " " + base.MIN_COUNT;
					tempStr[8] = rm.GetString("inspParams_toolExpMax", culture) + " " + base.MAX_COUNT;
					tempStr[9] = rm.GetString("inspParams_minObjDistance", culture) + " " + base.MIN_OBJ_DISTANCE;
				}
				return tempStr;
			}
			else
			{
				return ToStringArray(culture);
			}
		}
		/// <summary>
        /// Setta il flag per la modifica della Roi
        /// </summary>
        public string[] TALRONOR_Flags
        {
            set
            {
                // Only value[0] is read, as a "label:bool" pair split on ':'. "Roi:False" clears
                // Roi_Adjustable, and text without exactly one colon is ignored. A bool part that
                // Convert.ToBoolean cannot read throws FormatException, and a null or empty array
                // throws before the split.
                string[] input_val = value[0].Split(new char[] { ':' });

                if (input_val.Length == 2)
                {
                    this.Roi_Adjustable = System.Convert.ToBoolean(input_val[1]);
                }
            }

            get
            {
                // Returns a single entry in the same "Roi:True" or "Roi:False" form the setter
                // accepts.
                return (new string[] { "Roi:" +  System.Convert.ToString(this.Roi_Adjustable)});
            }
        }
		#region version_conversion_methods
		/// <summary>
		/// Pre-3.0 parameter layout: only the tool ROI, written as six values, each preceded by a
		/// type byte from ParamsTable (INT for location, size and type, DOUBLE for the angle).
		/// ReadToolInputParams_10 checks those type bytes in the same order.
		/// </summary>
		private bool WriteToolInputParams_10(ref byte[] stream, ref int offset)
		{
			if (stream == null)
				throw (new SVSToolException("", this.ToolType));

			stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.X, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));

			stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.Y, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));

			stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));

			stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));

			stream[offset++] = ParamsTable.GetByte("DOUBLE");
			if (!ByteStreamUtilities.WriteDoubleLI(_toolRoi.Alpha, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));

			stream[offset++] = ParamsTable.GetByte("INT");
			if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			return true;
		}
		/// <summary>
		/// 3.0 parameter layout, read back by ReadToolInputParams_30 in exactly this order. Nearly
		/// every setting is written as its adjustable flag followed by its value, and ROI positions
		/// are written as centres. Inserting, removing or retyping a field here needs the same
		/// change in the reader and in GetToolDim.
		/// </summary>
		private bool WriteToolInputParams_30(ref byte[] stream, ref int offset)
		{
			if (stream == null)
				throw (new SVSToolException("", this.ToolType));

            if (!ByteStreamUtilities.BSWrite(Name_Adjustable, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));

            if (!ByteStreamUtilities.BSWrite(Roi_Adjustable, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
			if (!ByteStreamUtilities.BSWrite(_toolRoi.RifCenterLocation.X, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite(_toolRoi.RifCenterLocation.Y, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite(_toolRoi.RifSize.Width, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite(_toolRoi.RifSize.Height, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite(_toolRoi.Alpha, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite(_toolRoi.Type, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));

			// External ROI block, in the same order as the tool ROI and headed by its own
			// adjustable flag.
			if (!ByteStreamUtilities.BSWrite(this.External_Roi_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			if (!ByteStreamUtilities.BSWrite(_externalROI.RifCenterLocation.X, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			int ext_x = base.EXRoi;
			int ext_w = base.EWRoi;
			if (!ByteStreamUtilities.BSWrite(_externalROI.RifCenterLocation.Y, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			if (!ByteStreamUtilities.BSWrite(_externalROI.RifSize.Width, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			int ext_y = base.EYRoi;
			int ext_h = base.EHRoi;
			if (!ByteStreamUtilities.BSWrite(_externalROI.RifSize.Height, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			if (!ByteStreamUtilities.BSWrite(_externalROI.Alpha, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			if (!ByteStreamUtilities.BSWrite(_externalROI.Type, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));

            // NotGate goes out as a byte, and the reader turns it back into a bool with
            // Convert.ToBoolean, so any nonzero byte reads as true.
            if (!ByteStreamUtilities.BSWrite(NotGate_Adjustable, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite(Convert.ToByte(NotGate), ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite(MinAngle_Adjustable, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite((int)base.MIN_ANGLE, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite(MinAngle_Adjustable, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite((int)base.MAX_ANGLE, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite(this.AngleStep_Adjustable, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite((int)base.ANGLE_STEP, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite(this.MinScale_Adjustable, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite((int)base.MIN_SCALE, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite(this.MaxScale_Adjustable, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite((int)base.MAX_SCALE, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite(this.ScaleStep_Adjustable, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite((int)base.SCALE_STEP, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite(this.PyramidDepth_Adjustable, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite((int)base.PYRAMID_DEPTH, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite(this.LowestPyramidLevel_Adjustable, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite((int)base.LOWEST_PYRAMID_LEVEL, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite(this.Optimization_Adjustable, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite((int)base.OPTIMIZATION, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite(this.MatchThreshold_Adjustable, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite((int)base.MATCH_THRESHOLD, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite(this.Mode_Adjustable, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite((int)base.COUNTER_MODE, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite(this.MinCount_Adjustable, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite((int)base.MIN_COUNT, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite(this.MinCount_Adjustable, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite((int)base.MAX_COUNT, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite(this.MinObjDistance_Adjustable, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite((int)base.MIN_OBJ_DISTANCE, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite(this.ContoursTh_Adjustable, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite((int)base.CONTOURS_THRESHOLD, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite(this.AreaTh_Adjustable, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite((int)base.AREA_THRESHOLD, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
			// The capture point is sent as two flag-value pairs, with the same flag before each
			// coordinate. The reader reads that flag twice into one field.
			if (!ByteStreamUtilities.BSWrite(this.CapturePoint_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			// The cast to short truncates toward zero: an X of 12.9 is sent as 12, and -3.7 as -3.
			if (!ByteStreamUtilities.BSWrite((short)base.CAPTURE_POINT.X, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			if (!ByteStreamUtilities.BSWrite(this.CapturePoint_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			if (!ByteStreamUtilities.BSWrite((short)base.CAPTURE_POINT.Y, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			if (!ByteStreamUtilities.BSWrite(this.Metric_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			if (!ByteStreamUtilities.BSWrite((int)base.METRIC, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));

			if (!ByteStreamUtilities.BSWrite(this.GraySensitivity_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			if (!ByteStreamUtilities.BSWrite((int)base.GRAY_SENSITIVITY, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));

			// The reader uses this count to know how many coordinate pairs follow. It must equal
			// the total number of points across all REMOVED_COMPONENTS, or every later field goes
			// out of alignment.
			if (!ByteStreamUtilities.BSWrite(this.N_REMOVED_POINTS, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));

			foreach (PointCollection component in base.REMOVED_COMPONENTS)
			{
				foreach (System.Windows.Point p in component)
				{
					// Convert.ToInt16 rounds to the nearest value with ties to even (12.5 becomes
					// 12, 13.5 becomes 14) and throws OverflowException outside -32768 to 32767.
					// Component boundaries are not written; the reader regroups the flat list.
					if (!ByteStreamUtilities.BSWrite(Convert.ToInt16(p.X), ref stream, ref offset))
						throw (new SVSToolException("", this.ToolType));
					if (!ByteStreamUtilities.BSWrite(Convert.ToInt16(p.Y), ref stream, ref offset))
						throw (new SVSToolException("", this.ToolType));
				}
			}

            if (!ByteStreamUtilities.BSWrite(Input_Adjustable, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));

			// The count covers only inputs in allowedInputs, which are the ones that write a
			// position byte. Both are single bytes, so counts and indices above 255 wrap.
			if (!ByteStreamUtilities.BSWrite((byte)CountAllowedInputs(), ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			// Inputs are walked in inputs order, so positions go out in connection order, not
			// sorted.
			foreach (LogicalTool lTool in this.inputs)
			{
				if(this.allowedInputs.Contains(lTool))
					if (!ByteStreamUtilities.BSWrite((byte)this.allowedInputs.IndexOf(lTool), ref stream, ref offset))
						throw (new SVSToolException("", this.ToolType));
			}
			// TopLeftX and TopLeftY are doubles truncated to int here, so 12.9 arrives as 12; the
			// XML path keeps the fractional part.
			if (!ByteStreamUtilities.BSWrite((int)base.TopLeftX, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite((int)base.TopLeftY, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));

            // GetResults goes out as a bool after its adjustable flag.
            if (!ByteStreamUtilities.BSWrite(this.GetResult_Adjustable, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSWrite(base.GetResults, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));

			if (!ByteStreamUtilities.BSWrite(this.IncludedParams_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			// The mask comes from GetBitMaskFromParamsList, and the reader turns it back into
			// ParamsList entries with SetParamsListFromBitMask.
			if (!ByteStreamUtilities.BSWrite(this.GetBitMaskFromParamsList(), ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
            return true;
		}
		/// <summary>
		/// Reads the pre-3.0 layout written by WriteToolInputParams_10. It checks each type byte by
		/// its ParamsTable name before the value and throws SVSToolException on a mismatch. The ROI
		/// is rebuilt from its top-left location, size and angle.
		/// </summary>
		private bool ReadToolInputParams_10(ref byte[] stream, ref int offset)
		{
			if (stream == null)
				throw (new SVSToolException("", this.ToolType));
			// ---- INIZIALIZZA ROI DEL TOOL ----                
			if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
				throw (new SVSToolException("", this.ToolType));

			int roi_x = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out roi_x, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));

			if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
				throw (new SVSToolException("", this.ToolType));

			int roi_y = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out roi_y, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));

			if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
				throw (new SVSToolException("", this.ToolType));

			int roi_width = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out roi_width, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));

			if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
				throw (new SVSToolException("", this.ToolType));

			int roi_height = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out roi_height, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));

			if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("DOUBLE"))
				throw (new SVSToolException("", this.ToolType));
			double roi_alpha = 0;
			if (!ByteStreamUtilities.ReadDoubleLI(out roi_alpha, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));

			if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
				throw (new SVSToolException("", this.ToolType));

			// The type value is read so that offset stays aligned; the ROI built below takes its
			// kind from the factory.
			int roi_type = 0;
			if (!ByteStreamUtilities.ReadInt32LI(out roi_type, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));

			// This layout uses the plain ROI kind (complex flag false).
			ROI toolRoi = SVSToolFactory.CreateToolRoi(this.toolType, false);
			if (toolRoi == null)
				throw (new SVSToolException("", this.ToolType));
			toolRoi.RifSize = new Size(roi_width, roi_height);
			toolRoi.RifLocation = new Point(roi_x, roi_y);
			toolRoi.Alpha = roi_alpha;
			this.ToolRoi = toolRoi;
			return true;
		}
        /// <summary>
        /// Reads the layout written by WriteToolInputParams_30, field for field. Adjustable flags
        /// and several values are read straight into fields, so a failure part way through throws
        /// after earlier fields have already changed.
        /// </summary>
        private bool ReadToolInputParams_30(ref byte[] stream, ref int offset)
        {
            if (stream == null)
                throw (new SVSToolException("", this.ToolType));

            if (!ByteStreamUtilities.BSRead(out Name_Adjustable, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            if (!ByteStreamUtilities.BSRead(out Roi_Adjustable, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            int roi_x = 0;
            if (!ByteStreamUtilities.BSRead(out roi_x, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            int roi_y = 0;
            if (!ByteStreamUtilities.BSRead(out roi_y, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            int roi_width = 0;
            if (!ByteStreamUtilities.BSRead(out roi_width, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            int roi_height = 0;
            if (!ByteStreamUtilities.BSRead(out roi_height, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            double roi_alpha = 0;
            if (!ByteStreamUtilities.BSRead(out roi_alpha, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            int roi_type = 0;
            if (!ByteStreamUtilities.BSRead(out roi_type, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));
            // The tool ROI is placed by its centre, matching RifCenterLocation on the write side,
            // and uses the plain ROI kind.
            ROI toolRoi = SVSToolFactory.CreateToolRoi(this.ToolType, false);
            if (toolRoi == null)
                throw (new SVSToolException("", this.ToolType));
            toolRoi.RifSize = new Size(roi_width, roi_height);
            toolRoi.RifCenterLocation = new Point(roi_x, roi_y);
            toolRoi.Alpha = roi_alpha;
            this.ToolRoi = toolRoi;

			if (!ByteStreamUtilities.BSRead(out External_Roi_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			int ext_x = 0;
			if (!ByteStreamUtilities.BSRead(out ext_x, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			int ext_y = 0;
			if (!ByteStreamUtilities.BSRead(out ext_y, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			int ext_width = 0;
			if (!ByteStreamUtilities.BSRead(out ext_width, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			int ext_height = 0;
			if (!ByteStreamUtilities.BSRead(out ext_height, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			double ext_alpha = 0;
			if (!ByteStreamUtilities.BSRead(out ext_alpha, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			int ext_type = 0;
			if (!ByteStreamUtilities.BSRead(out ext_type, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			// The external ROI is always built as a complex SHAPE_ROI, whatever type value was
			// read.
			ROI tempExtROI = SVSToolFactory.CreateRoi((int)Roi.ROI_TYPES.SHAPE_ROI, true);
			if (tempExtROI == null)
				throw (new SVSToolException("", this.ToolType));
			tempExtROI.RifSize = new Size(ext_width, ext_height);
			tempExtROI.RifCenterLocation = new Point(ext_x, ext_y);
			tempExtROI.Alpha = ext_alpha;
			this.ExternalToolRoi = tempExtROI;

			//associa le due roi
			tempExtROI.InternalROI = toolRoi;
			toolRoi.ExternalROI = tempExtROI;

			// notgate
			if (!ByteStreamUtilities.BSRead(out NotGate_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			// NotGate arrives as a byte; Convert.ToBoolean maps 0 to false and any other value to
			// true.
			byte tempByte;
			if (!ByteStreamUtilities.BSRead(out tempByte, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			this.NotGate = Convert.ToBoolean(tempByte);

			if (!ByteStreamUtilities.BSRead(out MinAngle_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			int intAngle;
			if (!ByteStreamUtilities.BSRead(out intAngle, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			base.MIN_ANGLE = intAngle;
			if (!ByteStreamUtilities.BSRead(out MinAngle_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			int intMaxAngle;
			if (!ByteStreamUtilities.BSRead(out intMaxAngle, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			base.MAX_ANGLE = intMaxAngle;
			if (!ByteStreamUtilities.BSRead(out AngleStep_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			int intAngleStep;
			if (!ByteStreamUtilities.BSRead(out intAngleStep, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			base.ANGLE_STEP = intAngleStep;

			if (!ByteStreamUtilities.BSRead(out MinScale_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			int intMinScale;
			if (!ByteStreamUtilities.BSRead(out intMinScale, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			base.MIN_SCALE = intMinScale;
			if (!ByteStreamUtilities.BSRead(out MaxScale_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			int intMaxScale;
			if (!ByteStreamUtilities.BSRead(out intMaxScale, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			base.MAX_SCALE = intMaxScale;
			if (!ByteStreamUtilities.BSRead(out ScaleStep_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			int intScaleStep;
			if (!ByteStreamUtilities.BSRead(out intScaleStep, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			base.SCALE_STEP = intScaleStep;

			if (!ByteStreamUtilities.BSRead(out PyramidDepth_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			int intPyramidDepth;
			if (!ByteStreamUtilities.BSRead(out intPyramidDepth, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			base.PYRAMID_DEPTH = intPyramidDepth;

			if (!ByteStreamUtilities.BSRead(out LowestPyramidLevel_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			int intLowestPyramidLevel;
			if (!ByteStreamUtilities.BSRead(out intLowestPyramidLevel, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			base.LOWEST_PYRAMID_LEVEL = intLowestPyramidLevel;

			if (!ByteStreamUtilities.BSRead(out Optimization_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			int intOptimization;
			if (!ByteStreamUtilities.BSRead(out intOptimization, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			base.OPTIMIZATION = intOptimization;
			if (!ByteStreamUtilities.BSRead(out MatchThreshold_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			int int_MatchThreshold;
			if (!ByteStreamUtilities.BSRead(out int_MatchThreshold, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			base.MATCH_THRESHOLD = int_MatchThreshold;
			if (!ByteStreamUtilities.BSRead(out Mode_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			int int_counterMode;
			if (!ByteStreamUtilities.BSRead(out int_counterMode, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			base.COUNTER_MODE = int_counterMode;
			if (!ByteStreamUtilities.BSRead(out MinCount_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			int int_minCount;
			if (!ByteStreamUtilities.BSRead(out int_minCount, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			base.MIN_COUNT = int_minCount;
			if (!ByteStreamUtilities.BSRead(out MinCount_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			int int_maxCount;
			if (!ByteStreamUtilities.BSRead(out int_maxCount, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			base.MAX_COUNT = int_maxCount;
			if (!ByteStreamUtilities.BSRead(out MinObjDistance_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			int int_minObjDistance;
			if (!ByteStreamUtilities.BSRead(out int_minObjDistance, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			base.MIN_OBJ_DISTANCE = int_minObjDistance;
			if (!ByteStreamUtilities.BSRead(out ContoursTh_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			int int_contoursTh;
			if (!ByteStreamUtilities.BSRead(out int_contoursTh, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			base.CONTOURS_THRESHOLD = int_contoursTh;

			if (!ByteStreamUtilities.BSRead(out AreaTh_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			int int_areaTh;
			if (!ByteStreamUtilities.BSRead(out int_areaTh, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			base.AREA_THRESHOLD = int_areaTh;

			// Both flag reads land in CapturePoint_Adjustable, so the flag sent before Y decides
			// the final value.
			if (!ByteStreamUtilities.BSRead(out this.CapturePoint_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			short point_X;
			if (!ByteStreamUtilities.BSRead(out point_X, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			if (!ByteStreamUtilities.BSRead(out this.CapturePoint_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			short point_Y;
			if (!ByteStreamUtilities.BSRead(out point_Y, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			base.CAPTURE_POINT = new System.Windows.Point(point_X, point_Y);

			if (!ByteStreamUtilities.BSRead(out Metric_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			int int_metric;
			if (!ByteStreamUtilities.BSRead(out int_metric, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			base.METRIC = (ShapeMatchTool.SHAPE_QUALITY_METRIC)int_metric;

			if (!ByteStreamUtilities.BSRead(out GraySensitivity_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			int int_graySensitivity;
			if (!ByteStreamUtilities.BSRead(out int_graySensitivity, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			base.GRAY_SENSITIVITY = int_graySensitivity;

			// remPoints is the flat count of removed points, and FitsInStream bounds the
			// allocation before the loop.
			int remPoints;
			if (!ByteStreamUtilities.BSRead(out remPoints, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			if (!FitsInStream(remPoints, stream, offset))
				throw (new SVSToolException("", this.ToolType));
			Point[] contourPoints = new Point[remPoints];
			for (int i = 0; i < remPoints; i++)
			{
				short component_x;
				if (!ByteStreamUtilities.BSRead(out component_x, ref stream, ref offset))
					throw (new SVSToolException("", this.ToolType));
				short component_y;
				if (!ByteStreamUtilities.BSRead(out component_y, ref stream, ref offset))
					throw (new SVSToolException("", this.ToolType));
				contourPoints[i] = new Point(component_x, component_y);
			}
			// Components are not in the stream; the helper rebuilds them from the flat points
			// using SUBSAMPLING.
			base.REMOVED_COMPONENTS = ContoursUtil.PointArrayToConnectedComponentList(contourPoints, this.SUBSAMPLING);
            
			if (!ByteStreamUtilities.BSRead(out Input_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			// The count is a single byte, so at most 255 positions follow, each a byte widened to
			// int.
			byte tempInputsNumber;
			if (!ByteStreamUtilities.BSRead(out tempInputsNumber, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			this.inputsPositions.Clear(); //prima di inserire nuovi ingressi, svuoto la lista
			for (int i = 0; i < tempInputsNumber; i++)
			{
				byte input_pos;
				if (!ByteStreamUtilities.BSRead(out input_pos, ref stream, ref offset))
					throw (new SVSToolException("", this.ToolType));
				this.inputsPositions.Add(Convert.ToInt32(input_pos));
			}
			int point_topLeftX = 0;
			if (!ByteStreamUtilities.BSRead(out point_topLeftX, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			base.TopLeftX = point_topLeftX;
			int point_topLeftY = 0;
			if (!ByteStreamUtilities.BSRead(out point_topLeftY, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			base.TopLeftY = point_topLeftY;

			if (!ByteStreamUtilities.BSRead(out this.GetResult_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
            // Read straight into the getResults field, not through the GetResults property used on
            // the write side.
            if (!ByteStreamUtilities.BSRead(out getResults, ref stream, ref offset))
                throw (new SVSToolException("", this.ToolType));

			if (!ByteStreamUtilities.BSRead(out this.IncludedParams_Adjustable, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			ushort maskIncludedParams;
			if (!ByteStreamUtilities.BSRead(out maskIncludedParams, ref stream, ref offset))
				throw (new SVSToolException("", this.ToolType));
			// Rewrites all twelve table keys in ParamsList from the mask.
			this.SetParamsListFromBitMask(maskIncludedParams);

			return true;
		}
		/// <summary>
		/// Formats run statistics as five lines: name, last execution time, pass count with
		/// percentage, fail count with percentage, and total parts.
		/// </summary>
		public string[] Statistics(CultureInfo culture)
		{
			ResourceManager rm = new ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", this.GetType().Assembly);
			string[] tempStr = new string[5];
			double time = this.ExecutionTime;
			double passPerc = 0;
			double failPerc = 0;
			// With no parts counted, both percentages stay 0 instead of dividing by zero.
			if (this.PartCounter != 0)
			{
				passPerc = (Convert.ToDouble(this.PartPassCounter) / Convert.ToDouble(this.PartCounter)) * 100;
				failPerc = (Convert.ToDouble(this.PartFailCounter) / Convert.ToDouble(this.PartCounter)) * 100;
			}

			tempStr[0] = this.ToolName;
			// String.Format without a provider uses the current culture, so 3.456 shows as "3.46
			// ms" or "3,46 ms" depending on the decimal separator.
			tempStr[1] = (String.Format("{0:0.00}", time) ) + " ms";
			// Convert.ToInt32 rounds half to even: 2 passes out of 3 give 66.67 and show 67%,
			// while 1 out of 8 gives 12.5 and shows 12%.
			tempStr[2] = this.PartPassCounter + " " + rm.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(passPerc) + "% )";
			tempStr[3] = this.PartFailCounter + " " + rm.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(failPerc) + "% )";
			tempStr[4] = this.PartCounter + " " + rm.GetString("inspParams_partUnits", culture);

			return tempStr;
		}

		/// <summary>
		/// Returns true when newVersion compares at or above 4.0 and false otherwise, without
		/// changing any state.
		/// </summary>
		public bool ConvertVersion(string newVersion)
		{
			if (InspVersion.CompareVersions(newVersion, "4.0") >= 0)
				return true;
			return false;
		}

        /// <summary>
        /// Builds the ushort mask sent in streams and XML from ParamsList. Starting from 0xFFFF,
        /// each entry passes its table bit to MaskSet when true and to MaskUnSet when false. Bits
        /// no entry names, including 12 to 15, are never passed to either helper. A ParamsList key
        /// missing from BitParamsTable throws KeyNotFoundException.
        /// </summary>
        protected ushort GetBitMaskFromParamsList()
        {
            ushort mask = 0xFFFF;
            foreach (KeyValuePair<string, Boolean> paramToInclude in base.ParamsList)
            {
                if (paramToInclude.Value == true)
                    ByteStreamUtilities.MaskSet(ref mask, BitParamsTable[paramToInclude.Key]);
                else
                    ByteStreamUtilities.MaskUnSet(ref mask, BitParamsTable[paramToInclude.Key]);
            }
            return mask;
        }

		/// <summary>
		/// Checks that count items of at least one byte each could still be read from stream after
		/// offset. Example: length 100 and offset 90 allow counts 0 to 10. A count of 11, any
		/// negative count, or an offset outside 0 to 100 fails.
		/// </summary>
		private static bool FitsInStream(long count, byte[] stream, int offset)
		{
			return count >= 0 && offset >= 0 && offset <= stream.Length && count <= stream.Length - offset;
		}

		/// <summary>
		/// Sets each of the twelve table keys in ParamsList from its bit via MaskTest. The indexer
		/// adds keys that are missing and replaces existing values, and keys that are in ParamsList
		/// but not in the table are left alone.
		/// </summary>
		protected void SetParamsListFromBitMask(ushort mask)
		{
			foreach (string param in BitParamsTable.Keys)
			{
				base.ParamsList[param] = ByteStreamUtilities.MaskTest(mask, BitParamsTable[param]);
			}
		}
        #endregion  // version_conversion_methods
        #endregion  // public_methods
        /// <summary>
        /// Exposes base.ParamsList through the interface with no mapping, so callers see the same
        /// flags that the mask methods read and write.
        /// </summary>
        Dictionary<string, Boolean> SVSInspectionElement.ParamsList
        {
            get { return base.ParamsList; }
        }
    }
}
