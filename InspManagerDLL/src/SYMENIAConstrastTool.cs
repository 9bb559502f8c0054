/*
 * Saves and loads a contrast inspection tool's settings and results as a tagged byte stream and as
 * an XML element. Each format version has its own layout, chosen by comparing the version string.
 * GetParamsAsStream writes a length placeholder, the type byte, the name and a count byte, hands
 * the body to that version's writer, then overwrites the length. SetParamsFromStream reads the
 * same header, calls the matching reader and checks the bytes consumed. Separate readers apply
 * results and fast results. The class also builds XML, display strings, ROI version conversion and
 * a one-byte included-params mask.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Xml;
using System.Globalization;
using System.Resources;
using System.Reflection;
using VisionToolLibrary5;
using VisionToolLibrary5.Utils;
using WPFResourceLibrary.Shared;
using SYMENIAToolFactory = InspManagerDLL.SVSToolFactory;
using SYMENIAInspectionElement = InspManagerDLL.SVSInspectionElement;

namespace InspManagerDLL
{
   /// <summary>
   /// Contrast-check tool that persists its ROI, thresholds, gain limits, adjustable flags and
   /// linked inputs. It uses one byte-stream layout and one XML layout per format version, selected
   /// by the version string passed to each call.
   /// </summary>
   public class SYMENIAConstrastTool : ContrastTool, SYMENIAInspectionElement
   {
      #region Member Variables
      /// <summary>
      /// Every GetToolDim call overwrites this field and then returns it. No code in this class
      /// reads the starting value, so the number it starts with has no effect on any size check or
      /// written length. Treat the field as scratch space for the most recent size calculation, not
      /// as a stored property of the tool.
      /// </summary>
      private int TOOLDIM=402;      // Da calcolare per ogni versione
      /// <summary>
      /// The stream writer and reader both set this to 4 or 0 just before they use it. The value is
      /// subtracted from the measured node span, so it decides whether the stored length counts the
      /// four length bytes at the start of the node. It must hold the same value on both sides for
      /// a given version string.
      /// </summary>
      private int TOOLLENDIM=4;
      /// <summary>
      /// GetToolInputParamsNumber resets this to 10 on every call. That value is written as the
      /// single count byte after the tool name, and on load it is compared with the byte found
      /// there.
      /// </summary>
      private int TOOLINPUTPARAMSNBR=10;

      // 1.2 - Names of tool xml and binary nodes - to be used for tool parameters/results persistency
      private const string NameNodeName            = "name";
      private const string TypeNodeName            = "type";
      private const string ParamsNodeName          = "params";
      private const string RoiNodeName             = "roi";
      /// <summary>
      /// The x, y, width, height and shape tags are looked up as children of the roi element.
      /// SetParamsFromXmlNode reads them by these exact names for every version. Only
      /// GetParamsAsXmlNode_10 writes them by hand; the later layouts build the roi element through
      /// CreateRoiParamNode.
      /// </summary>
      private const string XRoiNodeName            = "x";
      private const string YRoiNodeName            = "y";
      private const string WRoiNodeName            = "width";
      private const string HRoiNodeName            = "height";
      private const string AlphaRoiNodeName        = "alpha"; 
      private const string ShapeRoiNodeName        = "shape"; 
      /// <summary>
      /// Each XML parameter is a param element with name and value children. From 2.0 it may also
      /// have an adjustable child. The loaders find these children with GetElementsByTagName inside
      /// each param, so their order within a param does not matter, but they must be present. The
      /// 1.x loader never looks for adjustable.
      /// </summary>
      private const string InputParamNodeName      = "param";
      private const string InputParamNameNodeName  = "name";
      private const string InputParamValueNodeName = "value";
      private const string InputParamAdjustableNodeName = "adjustable";

      // "1.2" - Names of input parameters xml nodes - to be used for tool parameters persistency as xml strings
      private const string GainNodeNameInnerText          = "gain";
      private const string MaxIntensityNodeNameInnerText  = "max_intensity";
      private const string MinIntensityNodeNameInnerText  = "min_intensity";
      private const string ThresholdNodeNameInnerText     = "threshold";
	  /// <summary>
	  /// max_threshold is written by every XML layout from 2.0 and by the byte layouts from 2.1. No
	  /// 1.x layout and not the 2.0 byte layout carry it. When an older layout is loaded,
	  /// MaxContrastThreshold keeps whatever value it held before the load.
	  /// </summary>
	  private const string MaxThresholdNodeNameInnerText		= "max_threshold";
      /// <summary>
      /// reversed_logic carries NotGate. The 1.x XML writer never emits it, but
      /// LoadXmlInputParams_10 still accepts it if a file contains it.
      /// </summary>
      private const string ReversedNodeNameInnerText      = "reversed_logic";

      // 3.0 Name customizable
      private const string NameAdjustableNodeName = "name_adjustable";

      // 3.0 - Connected input nodes stored
      private const string ConnectedInputNodeNameInnerText = "input_name";
 
      // 3.0 - ShapeX and ShapeY added
      private const string ShapeXNodeNameInnertext = "shape_X"; 
      /// <summary>
      /// shape_X and shape_Y carry TopLeftX and TopLeftY. They are written by the 2.0, 2.2 and 3.0
      /// XML layouts and by the byte layouts from 2.1. They are absent from both 1.x layouts and
      /// from the 2.0 byte layout.
      /// </summary>
      private const string ShapeYNodeNameInnerText = "shape_Y"; 

      // 3.0 - get results added
      private const string GetResultsNodeNameInnerText = "get_results";

      // 3.0 - included params added
      private const string IncludedParamsNodeNameInnerText = "included_params";

      // Node offset
      private const int TOOLLENOFFSET = 0;
      private const int TOOLNAMEDIM = 256;

      /// <summary>
      /// Maps each included-params key to a single bit of the one-byte mask stored in 3.0 streams
      /// and XML. The constructor fills it, and GetBitMaskFromParamsList and
      /// SetParamsListFromBitMask both depend on it. Adding or removing a key changes which
      /// ParamsList entries survive a save and load.
      /// </summary>
      protected Dictionary<string, byte> BitParamsTable;
  
      #endregion Member Variables


      #region Constructors

      // 1.2 - Constructor
      public SYMENIAConstrastTool()
      {
          // toolType is written as the byte that follows the node length, and it is checked on
          // every load. It is also passed to each SYMENIAToolException thrown here and to
          // CreateToolRoi when an ROI is built, so the factory returns the ROI kind for this tool.
          toolType = ToolType.CONTRASTINSP;
          // Each parameter owns one distinct bit, and the same values are used to write and read
          // the mask. Changing a value reassigns the meaning of masks already saved.
          BitParamsTable = new Dictionary<string, byte>();
          // GetBitMaskFromParamsList looks up every ParamsList key in this table. These keys must
          // therefore match the keys ParamsList uses, or saving the mask throws.
          BitParamsTable.Add("toolName", 1);
          BitParamsTable.Add("logicResult", 2);
          BitParamsTable.Add("ROI_X", 4);
          BitParamsTable.Add("ROI_Y", 8);
          BitParamsTable.Add("ROI_alpha", 16);
          BitParamsTable.Add("valPerc", 32);
      }

      #endregion

      #region Logic of persistency - Bytestream

      // 2.2
      public int GetToolDim(string version)
      {
          // 1.0 And 1.2
          if (InspVersion.CompareVersions(version, "1.2") <= 0)
          {
              // Each 5 is one type-tag byte plus a 4-byte int or float, and the 9 is a tag byte
              // plus an 8-byte double. The 10 and the 1 after the name cover the header and the
              // name terminator. With a 5-byte name: 10 + 5 + 1 + 34 (ROI) + 20 = 70.
              TOOLDIM = 10 +
                  System.Text.Encoding.ASCII.GetBytes(ToolName).Length + 1 +
                  5 + 5 + 5 + 5 + 9 + 5 + // ROI
                  5 + // Threshold
                  5 + // Gain
                  5 + // MaxValue
                  5;  // MinValue
          }

          // 2.0
          else if (InspVersion.CompareVersions(version, "2.0") == 0)
          {
              // Unlike 1.2, this layout has no ROI type field. Each value takes 6 bytes because it
              // carries an adjustable flag byte before its type tag and data.
              TOOLDIM = 10 +
                  System.Text.Encoding.ASCII.GetBytes(ToolName).Length + 1 + 1 +
                  5 + 5 + 5 + 5 + 9 + // ROI
                  6 + // Threshold
                  6 + // Gain
                  6 + // MaxValue
                  6;  // MinValue
          }

          // 2.1
          else if (InspVersion.CompareVersions(version, "2.1") == 0)
          {
              // From 2.1 the name is sized as UTF-8, so a non-ASCII name adds more than one byte
              // per character. The 3 is flag, tag and value for the reversed-logic byte. Shape X
              // and Y are raw 4-byte ints with no tag.
              TOOLDIM = 10 +
                  System.Text.Encoding.UTF8.GetBytes(ToolName).Length + 1 + 1 +
                  5 + 5 + 5 + 5 + 9 + 5 + // ROI
                  3 + // Reversed
                  6 + // Threshold
                  6 + // MaxThreshold
                  6 + // Gain
                  6 + // MaxValue
                  6 + // MinValue
                  4 + // Shape X
                  4;  // Shape Y
          }

          // 2.2
          else if (InspVersion.CompareVersions(version, "2.2") == 0)
          {
              // Adds one count byte plus one byte per linked input. With 3 inputs that is 4 more
              // bytes than 2.1.
              TOOLDIM = 10 +
                  System.Text.Encoding.UTF8.GetBytes(ToolName).Length + 1 + 1 +
                  5 + 5 + 5 + 5 + 9 + 5 + // ROI
                  3 + // Reversed
                  6 + // Threshold
                  6 + // MaxThreshold
                  6 + // Gain
                  6 + // MaxValue
                  6 + // MinValue
                  4 + // Shape X
                  4 + // Shape Y
                  1 + inputs.Count; // Number of inputs + ever input position
          }

          // 3.0
          else if (InspVersion.CompareVersions(version, "3.0") >= 0)
          {
              // Layout used by every version from 3.0 up. With a 5-byte name and 2 inputs:
              // 10+5+1+2+2=20, +34 ROI = 54, +4 = 58, +35 = 93, +14 = 107, +4 = 111, +8 = 119.
              TOOLDIM = 10 +
                  System.Text.Encoding.UTF8.GetBytes(ToolName).Length + 1 + 2 + 2 +
                  5 + 5 + 5 + 5 + 9 + 5 + // ROI
                  4 + // Reversed
                  7 + // Threshold
                  7 + // MaxThreshold
                  7 + // Gain
                  7 + // MaxValue
                  7 + // MinValue
                  5 + // input adjustable
                  5 + // getresults adjustable
                  4 + // number of inputs
                  2 * inputs.Count + // inputs
                  4 + // shape x
                  4; // shape y
          }

          else
          {
              // Only reached when the version matches none of the ranges above. A size of 0 lets
              // the length check in GetParamsAsStream pass for any non-null buffer.
              TOOLDIM = 0;
          }

        // Callers use this size twice: as the minimum buffer length and as the placeholder length.
        // It is recomputed on every call because the name's byte count changes it, and from 2.2
        // the number of inputs changes it too. As a 2.0 example with a 5-byte name: 10+5+1+1=17,
        // plus a 29-byte ROI gives 46, plus four 6-byte values gives 70.
        return TOOLDIM;
      }

      // 2.1
      private int GetToolInputParamsNumber(string version)
      {
          // Fixed for every version, so the version argument does not change the result.
          // SetParamsFromStream compares the stored count byte against this value.
          TOOLINPUTPARAMSNBR = 10;
          // Calling this also rewrites TOOLINPUTPARAMSNBR. After construction, this method is the
          // only place that changes it.
          return TOOLINPUTPARAMSNBR;
       }

      // 2.2
      public bool GetParamsAsStream(ref byte[] stream, ref int offset, string version)
      {
          // The buffer must already hold the full node for this version. The writers index into it
          // directly and do not grow it.
          if (stream == null || stream.Length < GetToolDim(version))
          {
            // Both checks run before anything is written, so when this throws the caller's offset
            // and buffer are untouched. Each later writer fills bytes by direct indexing and
            // relies on the buffer already being long enough.
            throw new SYMENIAToolException("",toolType);
          }

          // The node start is kept so the real length can be written back over the placeholder
          // once the body is written.
          int tempOffset = offset;    
          // Writes the predicted size as a placeholder. It is overwritten below with the measured
          // size.
          if (!ByteStreamUtilities.WriteUInt32LI( Convert.ToUInt32(GetToolDim(version)), ref stream, ref offset))
          {
              // When a ByteStreamUtilities write fails, the failure is raised as an exception here
              // instead of being returned as false. From this point on, any throw leaves offset
              // moved past the bytes already written.
              throw new SYMENIAToolException("", toolType);
          }

          // The type byte follows the length. SetParamsFromStream rejects the node unless this
          // byte is CONTRASTINSP.
          stream[offset++] = Convert.ToByte(toolType);
          // The version is passed through, so the name is written under that version's rules.
          // GetToolDim sizes the name as ASCII up to 1.2 and as UTF-8 from 2.1, plus one byte, and
          // the two must agree.
          if (!ByteStreamUtilities.WriteString(_toolName, ref stream, ref offset, version))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Convert.ToByte would throw OverflowException above 255. The count is always 10, so it
          // fits.
          byte toolInputParamsNumber = Convert.ToByte(GetToolInputParamsNumber(version));
          // The count byte sits between the name and the version body. Every reader consumes it
          // before parsing the body, so dropping it would shift every field that follows by one
          // byte.
          stream[offset++] = toolInputParamsNumber;
          
          // Stays false for a version string that matches no branch, so such a call returns false
          // after the header has been written.
          bool status = false;

          // 1.0, 1.1, 1.2
          if (InspVersion.CompareVersions(version, "1.2") <= 0)
          {
            // Every 1.x version, 1.0 and 1.1 included, uses the 1.0 body. The branches are tested
            // from top to bottom, so once a version is at most 1.2 the later comparisons are never
            // made.
            status = WriteToolInputParams_10(ref stream, ref offset);
          }

          // 2.0
          else if (InspVersion.CompareVersions(version, "2.0") == 0)
          {
            // Only an exact 2.0 match selects this body. It is the first layout that puts an
            // adjustable flag byte before each value.
            status = WriteToolInputParams_20(ref stream, ref offset);
          }
      
          // 2.1
          else if (InspVersion.CompareVersions(version, "2.1") == 0)
          {
            // 2.1 adds the ROI type, reversed logic, max threshold and raw shape coordinates to
            // the 2.0 body. With a 5-byte name its size is 17 header bytes, plus 34 for the ROI,
            // plus 3, plus five 6-byte values, plus 8, which gives 92.
            status = WriteToolInputParams_21(ref stream, ref offset);
          }

          // 2.2
          else if (InspVersion.CompareVersions(version, "2.2") == 0)
          {
            // 2.2 is the 2.1 body with a count byte and one position byte per input, placed before
            // the shape coordinates. With a 5-byte name and two inputs that is 92+1+2=95 bytes.
            status = WriteToolInputParams_22(ref stream, ref offset);
          }

          // 3.0
          else if (InspVersion.CompareVersions(version, "3.0") >= 0)
          {
              // Every version from 3.0 upward shares the BSWrite body. In that body
              // ByteStreamUtilities decides how each field is framed, instead of this class
              // writing explicit tag bytes.
              status = WriteToolInputParams_30(ref stream, ref offset);
          }

          // When the body writer reports false, the header has already been written and offset
          // already advanced. The placeholder length stays in the buffer and is never corrected.
          if (!status)
          {
            return false;
          }

          // The 4-byte length field is left out of the stored length only when the version string
          // is exactly "1.0" or "1.2". For a 70-byte 1.2 node the stored value is 66. Every other
          // version, "1.1" included, stores the full span.
          if (version.Equals("1.0") || version.Equals("1.2"))
          {
            TOOLLENDIM = 4;
          }

          else
          {
            TOOLLENDIM = 0;
          }

          // Write node lenght
          int toolLen = offset - tempOffset - TOOLLENDIM;
          // A copy of the start offset is used so writing the length does not move the caller's
          // offset past the body.
          int actual = tempOffset;
          // Overwrites the placeholder at the node start. The caller's offset stays at the end of
          // the node.
          if (!ByteStreamUtilities.WriteInt32LI(toolLen, ref stream, ref actual))
          {
            throw new SYMENIAToolException("", toolType);
          }

          // On success, offset points just past this node, where the caller can write the next
          // tool's node.
          return true;
      }

      // 2.2
      public bool SetParamsFromStream(ref byte[] stream, ref int offset, string version)
      {
          if (stream == null)
          {
            // A null buffer is the only thing rejected up front. A read past the end fails inside
            // ByteStreamUtilities, or throws IndexOutOfRangeException on the direct
            // stream[offset++] reads.
            throw new SYMENIAToolException("",toolType);
          }

          // The start offset is kept to measure the bytes consumed and compare them with the
          // stored length.
          int tempOffset = offset;

          // Read node len
          int nodeLen = 0;
          // The stored length is read first. It is not compared until the whole body has been
          // parsed and applied.
          if (!ByteStreamUtilities.ReadInt32LI(out nodeLen, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          } 

          // Read node type
          if (Convert.ToInt32(stream[offset++]) != (int)ToolType.CONTRASTINSP)
          {
            // offset has already moved past the length and the type byte when this throws, so the
            // caller cannot simply retry at the same position.
            throw new SYMENIAToolException("", toolType);
          }

          // Read node name
          string toolName = "";
          // ReadString must leave offset exactly where WriteString stopped, because the count byte
          // and the whole body are read from that point.
          if (!ByteStreamUtilities.ReadString(out toolName, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          } 

          // The name is applied before the body is parsed. It stays changed even if a later read
          // throws.
          ToolName = toolName;

          // Read input params number
          if (Convert.ToInt32(stream[offset++]) != GetToolInputParamsNumber(version))
          {
            // A count mismatch is only logged. Parsing goes on with the layout chosen by the
            // version string, not by this byte.
            LogUtilities.PrintLogMessage("Error reading tool params number: " + toolType);
          }

          // status stays false when the version matches no branch. In that case the method returns
          // false after ToolName has already been replaced.
          bool status = false;
          
          // 1.0
          if (InspVersion.CompareVersions(version, "1.2") <= 0)
          {
            // Each reader must consume exactly the bytes its matching writer produced. Otherwise
            // the length check below throws, even though the fields have already been applied.
            status = ReadToolInputParams_10(ref stream, ref offset);
          }

          // 2.0
          else if (InspVersion.CompareVersions(version, "2.0") == 0)
          {
            status = ReadToolInputParams_20(ref stream, ref offset);
          }

          // 2.1
          else if (InspVersion.CompareVersions(version, "2.1") == 0)
          {
            status = ReadToolInputParams_21(ref stream, ref offset);
          }
        
          // 2.2
          else if (InspVersion.CompareVersions(version, "2.2") == 0)
          {
            status = ReadToolInputParams_22(ref stream, ref offset);
          }

          // 3.0
          else if (InspVersion.CompareVersions(version, "3.0") >= 0)
          {
              // Versions from 3.0 up read the BSRead body, which also rebuilds the input positions
              // and the included-params list.
              status = ReadToolInputParams_30(ref stream, ref offset);
          }


          if (!status)
          {
            // Any values the reader set before returning stay set on the tool when this method
            // returns false.
            return false;
          }

          // This must match the writer's rule exactly, or every 1.0/1.2 node fails the length
          // check by 4 bytes.
          if (version.Equals("1.0") || version.Equals("1.2"))
          {
            TOOLLENDIM = 4;
          }

          else
          {
            TOOLLENDIM = 0;
          }

          // Check node lenght
          if (offset - tempOffset - TOOLLENDIM != nodeLen)
          {
            // For a 1.2 node that spans 70 bytes, the consumed count is 70, and 70 minus 4 must
            // equal the stored 66. For a 2.0 node of 70 bytes the stored value must be 70 itself.
            throw new SYMENIAToolException("",toolType);
          }

          return true;
      }

      // 2.2
      public bool SetResultFromStream(ref byte[] stream, ref int offset, string version)
      {
          if (stream == null)
          {
              throw new SYMENIAToolException("", toolType);
          }

          // tempOffset marks the start of the node so the final check can measure everything this
          // method consumed.
          int tempOffset = offset;

          // Read node len
          int nodeLen = 0;
          if (!ByteStreamUtilities.ReadInt32LI(out nodeLen, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Read node type
          if (Convert.ToInt32(stream[offset++]) != (int)ToolType.CONTRASTINSP)
          {
              // Result nodes use the same type byte as parameter nodes, so a parameter node passed
              // in here gets past this check and fails later.
              throw new SYMENIAToolException("", toolType);
          }

          // Read node name
          string toolName = "";
          if (!ByteStreamUtilities.ReadString(out toolName, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // The result must belong to this very tool. A node for another tool of the same type is
          // rejected by name.
          if (!toolName.Equals(ToolName))
          {
            throw new SYMENIAToolException("", toolType);
          }

          // Read input params number
          int toolInputsNumber = Convert.ToInt32(stream[offset++]);

          // Read intResult + tlogRoi + expectedValue
          int intResult = 0;
          // Skips the type tag without checking it. The same applies before xRoi and yRoi.
          offset++;
          // intResult is read before the ROI position. It is copied to IntResult only after the
          // expected value has been parsed.
          if (!ByteStreamUtilities.ReadInt32LI(out intResult, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          int xRoi = 0;
          offset++;
          // The result's ROI position is read as x then y. Each value has a one-byte tag ahead of
          // it, which is skipped with offset++.
          if (!ByteStreamUtilities.ReadInt32LI(out xRoi, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }
        
          int yRoi = 0;
          offset++;
          if (!ByteStreamUtilities.ReadInt32LI(out yRoi, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // From 2.1 the position is a centre and an alpha follows. Older results carry a top-left
          // position and no angle.
          if (InspVersion.CompareVersions(version,"2.1") >= 0)
          {
            // This skipped byte is the alpha's type tag. The double itself follows.
            offset++;
            double alpha = 0;
            if (!ByteStreamUtilities.ReadDoubleLI(out alpha, ref stream, ref offset))
            {
                throw new SYMENIAToolException("", toolType);
            }

            // Update roi
            _toolRoi.RifCenterLocation = new System.Drawing.Point(xRoi, yRoi);
            // The result changes the existing _toolRoi in place rather than building a new ROI, so
            // the ROI's size and type are kept.
            _toolRoi.Alpha = alpha;
          }

          else
          {
            // Update roi
            _toolRoi.RifLocation = new System.Drawing.Point(xRoi, yRoi);
          }

          // For version > 3.0, present only for compatibility reasons
          if (InspVersion.CompareVersions(version, "3.0") >= 0)
          {
              // Skips two 5-byte fields that 3.0 results still carry but this tool does not use.
              offset = offset + 5;
              offset = offset + 5;
          }

          // Only the expected value's tag is checked. Any other type throws before the float is
          // read.
          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("FLOAT"))
          {
            throw new SYMENIAToolException("",toolType);
          }

          float expectedValue = 0;
          if (!ByteStreamUtilities.ReadFloatLI(out expectedValue, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Update result
          ContrastValue = expectedValue;
          // Both values are set only after every read has succeeded. An earlier throw therefore
          // leaves the previous result in place, although the ROI position may already have moved.
          IntResult = intResult;

          // The length field is included here, unlike in the params check for 1.0/1.2. The stored
          // value must cover the whole node.
          if (offset - tempOffset != nodeLen)
          {
            // This check runs after the new values are assigned, so a length mismatch throws with
            // those values already in the tool.
            throw new SYMENIAToolException("",toolType);
          }

          return true;
      }

      // 3.0
      public bool SetFastResultFromStream(ref byte[] stream, ref int offset, string version)
      {
          if (stream == null)
          {
              // Unlike the other readers, a fast result has no length field. The node starts
              // directly with the type byte, so nothing checks the total bytes consumed.
              throw new SYMENIAToolException("", toolType);
          }

          // Read node type
          if (Convert.ToInt32(stream[offset++]) != (int)ToolType.CONTRASTINSP)
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Read node name
          string toolName = "";
          if (!ByteStreamUtilities.ReadString(out toolName, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // As in SetResultFromStream, the name must equal this tool's name exactly, and a
          // different name throws.
          if (!toolName.Equals(ToolName))
          {
              throw new SYMENIAToolException("", toolType);
          }


          int intResult = 0;
          // The result code follows the name with no type tag. It is applied at once, before the
          // execution time is read.
          if (!ByteStreamUtilities.ReadInt32LI(out intResult, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }
          IntResult = intResult;

          double executionTime = 0;
          // The execution time is a double that comes right after the result code. It is also
          // applied before the version branch runs.
          if (!ByteStreamUtilities.ReadDoubleLI(out executionTime, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }
          ExecutionTime = executionTime;


          // From 3.0 the counters come from the stream and replace the local values. Older
          // versions instead count this result locally, one call per part.
          if (InspVersion.CompareVersions(version, "3.0") >= 0)
          {
              // On the 3.0 path the counters are read from the stream by ReadFastResult_30, and
              // its result is returned as is.
              return ReadFastResult_30(ref stream, ref offset);
          }

          else
          {
              PartCounter++;
              // Any result other than PASS counts as a fail.
              if (IntResult == (int)VisionProcessing.ProcessingResult.PASS)
                  PartPassCounter++;
              else
                  PartFailCounter++;

              return true;
          }
      }

      // 3.0
      public bool ReadFastResult_30(ref byte[] stream, ref int offset)
      {
          // The three counters are read straight into the fields, in the order total, pass, fail.
          // A throw part way through leaves the counters already read overwritten.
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

      // 1.2
      private bool WriteToolInputParams_10(ref byte[] stream, ref int offset)
      {
          // 54 = ROI (4 ints at 5 bytes, alpha at 9, type at 5 = 34) + threshold, gain, max and
          // min at 5 bytes each.
          int totalParamsLen = 54;
          // Unlike the later writers, this one checks the space left after offset before writing.
          // It needs room for 54 bytes from the current position.
          if (stream == null || offset > stream.Length - totalParamsLen)
          {
            throw new SYMENIAToolException("",toolType);
          }

          // ROI
          stream[offset++] = ParamsTable.GetByte("INT");
          // Format 1.x stores the top-left corner. From 2.1 the centre is stored instead.
          if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.X, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Each value is written as a one-byte tag from ParamsTable followed by the value.
          // ReadToolInputParams_10 turns each tag back into a type name and throws on a mismatch,
          // so a tag and its value must change together.
          stream[offset++] = ParamsTable.GetByte("INT");
          if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.Y, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          stream[offset++] = ParamsTable.GetByte("INT");
          if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width, ref stream, ref offset))
          {
            throw new SYMENIAToolException("",toolType);
          }

          stream[offset++] = ParamsTable.GetByte("INT");
          if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Alpha takes a DOUBLE tag and 8 bytes. This keeps the node the same width that
          // GetToolDim counts, even though the 1.x reader does not apply the value.
          stream[offset++] = ParamsTable.GetByte("DOUBLE");
          if (!ByteStreamUtilities.WriteDoubleLI(_toolRoi.Alpha, ref stream, ref offset))
          {
            throw new SYMENIAToolException("",toolType);
          }

          stream[offset++] = ParamsTable.GetByte("INT");
          if (!ByteStreamUtilities.WriteInt32LI(ToolRoi.Type, ref stream, ref offset))
          {
            throw new SYMENIAToolException("",toolType);
          }

          // Threshold
          stream[offset++] = ParamsTable.GetByte("FLOAT");
          // ContrastThreshold is written as a float with a FLOAT tag. The reader requires that
          // exact tag.
          if (!ByteStreamUtilities.WriteFloatLI(ContrastThreshold, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Gain
          stream[offset++] = ParamsTable.GetByte("FLOAT");
          if (!ByteStreamUtilities.WriteFloatLI(ContrastGain, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Prints the gain to the console each time a 1.x node is saved. It has no effect on the
          // stream.
          Console.WriteLine("Valore GAIN contrast : " + ContrastGain);

          // Gain MaxValue
          stream[offset++] = ParamsTable.GetByte("INT");
          // The gain limits are ints with INT tags, unlike the threshold and gain, which are
          // floats. The reader checks each of them with the matching type name.
          if (!ByteStreamUtilities.WriteInt32LI(this.ContrastGainMax, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Gain MinValue
          stream[offset++] = ParamsTable.GetByte("INT");
          if (!ByteStreamUtilities.WriteInt32LI(this.ContrastGainMin, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          return true;
      }

      // 2.0
      private bool WriteToolInputParams_20(ref byte[] stream, ref int offset)
      {
          // Only a null buffer is checked here. GetParamsAsStream has already compared the buffer
          // length with GetToolDim for this version.
          if (stream == null)
          {
              throw new SYMENIAToolException("", toolType);
          }

          // ROI
          stream[offset++] = Convert.ToByte(this.Roi_Adjustable);
          // From 2.0 each field is written as an adjustable byte, then the type tag, then the
          // value. The ROI has one shared flag ahead of its five values, and Convert.ToByte turns
          // each flag into 1 or 0.
          stream[offset++] = ParamsTable.GetByte("INT");
          // The 2.0 body still stores the top-left corner through RifLocation, as 1.x does.
          // ReadToolInputParams_20 applies it the same way.
          if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.X, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          stream[offset++] = ParamsTable.GetByte("INT");
          if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifLocation.Y, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          stream[offset++] = ParamsTable.GetByte("INT");
          if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          stream[offset++] = ParamsTable.GetByte("INT");
          if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // No ROI type follows the alpha in 2.0. That is why GetToolDim counts the 2.0 ROI as 29
          // bytes: four ints of 5 and one double of 9.
          stream[offset++] = ParamsTable.GetByte("DOUBLE");
          if (!ByteStreamUtilities.WriteDoubleLI(_toolRoi.Alpha, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Threshold
          stream[offset++] = Convert.ToByte(Threshold_Adjustable);
          stream[offset++] = ParamsTable.GetByte("FLOAT");
          if (!ByteStreamUtilities.WriteFloatLI(ContrastThreshold, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Gain
          stream[offset++] = Convert.ToByte(Gain_Adjustable);
          stream[offset++] = ParamsTable.GetByte("FLOAT");
          if (!ByteStreamUtilities.WriteFloatLI(ContrastGain, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          Console.WriteLine("Valore GAIN contrast : " + ContrastGain);

          // Gain MaxValue
          stream[offset++] = Convert.ToByte(MaxValue_Adjustable);
          stream[offset++] = ParamsTable.GetByte("INT");
          if (!ByteStreamUtilities.WriteInt32LI(ContrastGainMax, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Gain MinValue
          stream[offset++] = Convert.ToByte(MinValue_Adjustable);
          stream[offset++] = ParamsTable.GetByte("INT");
          if (!ByteStreamUtilities.WriteInt32LI(ContrastGainMin, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          return true;
      }

      // 2.1
      private bool WriteToolInputParams_21(ref byte[] stream, ref int offset)
      {
          if (stream == null)
          {
              throw new SYMENIAToolException("", toolType);
          }

          // ROI
          stream[offset++] = Convert.ToByte(this.Roi_Adjustable);
          stream[offset++] = ParamsTable.GetByte("INT");
          // These centre coordinates pair with RifCenterLocation in ReadToolInputParams_21 and
          // ReadToolInputParams_22.
          if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.X, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          stream[offset++] = ParamsTable.GetByte("INT");
          if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.Y, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          stream[offset++] = ParamsTable.GetByte("INT");
          if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          stream[offset++] = ParamsTable.GetByte("INT");
          if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          stream[offset++] = ParamsTable.GetByte("DOUBLE");
          if (!ByteStreamUtilities.WriteDoubleLI(_toolRoi.Alpha, ref stream, ref offset))
          {
            throw new SYMENIAToolException("",toolType);
          }

          // The ROI type is new in 2.1. It has its own INT tag but no adjustable flag, because the
          // ROI's single flag was already written.
          stream[offset++] = ParamsTable.GetByte("INT");
          if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Reverse
          stream[offset++] = Convert.ToByte(this.NotGate_Adjustable);
          // Convert.ToByte turns NotGate into 1 or 0 for the value byte.
          stream[offset++] = ParamsTable.GetByte("UCHAR");
          stream[offset++] = Convert.ToByte(this.NotGate);

          // Threshold
          stream[offset++] = Convert.ToByte(Threshold_Adjustable);
          stream[offset++] = ParamsTable.GetByte("FLOAT");
          if (!ByteStreamUtilities.WriteFloatLI(ContrastThreshold, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // MaxThreshold
          stream[offset++] = Convert.ToByte(MaxThreshold_Adjustable);
          stream[offset++] = ParamsTable.GetByte("FLOAT");
          // MaxContrastThreshold is new in 2.1 and comes directly after the threshold. Readers
          // expect it in that position.
          if (!ByteStreamUtilities.WriteFloatLI(MaxContrastThreshold, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Gain
          stream[offset++] = Convert.ToByte(Gain_Adjustable);
          stream[offset++] = ParamsTable.GetByte("FLOAT");
          if (!ByteStreamUtilities.WriteFloatLI(ContrastGain, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Gain MaxValue
          stream[offset++] = Convert.ToByte(MaxValue_Adjustable);
          stream[offset++] = ParamsTable.GetByte("INT");
          if (!ByteStreamUtilities.WriteInt32LI(ContrastGainMax, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Gain MinValue
          stream[offset++] = Convert.ToByte(MinValue_Adjustable);
          stream[offset++] = ParamsTable.GetByte("INT");
          if (!ByteStreamUtilities.WriteInt32LI(ContrastGainMin, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Shape X
          if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftX, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Shape Y
          if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftY, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          return true;
      }

      // 2.2
      private bool WriteToolInputParams_22(ref byte[] stream, ref int offset)
      {
          if (stream == null)
          {
              throw new SYMENIAToolException("", toolType);
          }

          // ROI
          stream[offset++] = Convert.ToByte(this.Roi_Adjustable);
          stream[offset++] = ParamsTable.GetByte("INT");
          if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.X, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          stream[offset++] = ParamsTable.GetByte("INT");
          if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifCenterLocation.Y, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          stream[offset++] = ParamsTable.GetByte("INT");
          if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Width, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          stream[offset++] = ParamsTable.GetByte("INT");
          if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.RifSize.Height, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          stream[offset++] = ParamsTable.GetByte("DOUBLE");
          if (!ByteStreamUtilities.WriteDoubleLI(_toolRoi.Alpha, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          stream[offset++] = ParamsTable.GetByte("INT");
          if (!ByteStreamUtilities.WriteInt32LI(_toolRoi.Type, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Reverse
          stream[offset++] = Convert.ToByte(this.NotGate_Adjustable);
          stream[offset++] = ParamsTable.GetByte("UCHAR");
          stream[offset++] = Convert.ToByte(this.NotGate);

          // Threshold
          stream[offset++] = Convert.ToByte(Threshold_Adjustable);
          stream[offset++] = ParamsTable.GetByte("FLOAT");
          if (!ByteStreamUtilities.WriteFloatLI(ContrastThreshold, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // MaxThreshold
          stream[offset++] = Convert.ToByte(MaxThreshold_Adjustable);
          stream[offset++] = ParamsTable.GetByte("FLOAT");
          if (!ByteStreamUtilities.WriteFloatLI(MaxContrastThreshold, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Gain
          stream[offset++] = Convert.ToByte(Gain_Adjustable);
          stream[offset++] = ParamsTable.GetByte("FLOAT");
          if (!ByteStreamUtilities.WriteFloatLI(ContrastGain, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Gain MaxValue
          stream[offset++] = Convert.ToByte(MaxValue_Adjustable);
          stream[offset++] = ParamsTable.GetByte("INT");
          if (!ByteStreamUtilities.WriteInt32LI(ContrastGainMax, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Gain MinValue
          stream[offset++] = Convert.ToByte(MinValue_Adjustable);
          stream[offset++] = ParamsTable.GetByte("INT");
          if (!ByteStreamUtilities.WriteInt32LI(ContrastGainMin, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Inputs 
          stream[offset++] = Convert.ToByte(CountAllowedInputs());
          // Each linked input is stored as its index in allowedInputs, not by name. Reordering
          // allowedInputs changes which tools a saved file links to.
          foreach (LogicalTool temp in inputs)
          {
              // Inputs that are not in allowedInputs are skipped and leave no byte behind.
              if (allowedInputs.Contains(temp))
              {
                  int position = allowedInputs.IndexOf(temp);
                  // Convert.ToByte throws OverflowException if an index goes beyond 255.
                  stream[offset++] = Convert.ToByte(position);
              }
          }

          // Shape X
          if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftX, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Shape Y
          if (!ByteStreamUtilities.WriteInt32LI((int)TopLeftY, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          return true;
      }

      // 3.0
      private bool WriteToolInputParams_30(ref byte[] stream, ref int offset)
      {
          if (stream == null)
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Name Adjustable
          if (!ByteStreamUtilities.BSWrite(Name_Adjustable, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // ROI
          if (!ByteStreamUtilities.BSWrite(Roi_Adjustable, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Each BSWrite call is chosen by the static type of its argument. ReadToolInputParams_30
          // must call BSRead with the same types in the same order, so changing a cast here
          // changes the layout on disk.
          if (!ByteStreamUtilities.BSWrite(_toolRoi.RifCenterLocation.X, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          if (!ByteStreamUtilities.BSWrite(_toolRoi.RifCenterLocation.Y, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          if (!ByteStreamUtilities.BSWrite(_toolRoi.RifSize.Width, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          if (!ByteStreamUtilities.BSWrite(_toolRoi.RifSize.Height, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Alpha is written as a double, matching the double that ReadToolInputParams_30 reads.
          if (!ByteStreamUtilities.BSWrite(_toolRoi.Alpha, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // From 3.0 the ROI type is written here and applied again on load.
          if (!ByteStreamUtilities.BSWrite(_toolRoi.Type, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Not gate
          if (!ByteStreamUtilities.BSWrite(NotGate_Adjustable, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }
          // NotGate is written as a byte because the reader takes it back with a byte BSRead.
          if (!ByteStreamUtilities.BSWrite(Convert.ToByte(NotGate), ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Threshold
          if (!ByteStreamUtilities.BSWrite(Threshold_Adjustable, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }
          if (!ByteStreamUtilities.BSWrite(ContrastThreshold, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }


          // MaxThreshold
          if (!ByteStreamUtilities.BSWrite(MaxThreshold_Adjustable, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }
          if (!ByteStreamUtilities.BSWrite(MaxContrastThreshold, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Gain
          if (!ByteStreamUtilities.BSWrite(Gain_Adjustable, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }
          if (!ByteStreamUtilities.BSWrite(ContrastGain, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Max Value
          if (!ByteStreamUtilities.BSWrite(MaxValue_Adjustable, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }
          if (!ByteStreamUtilities.BSWrite(ContrastGainMax, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Min Value
          if (!ByteStreamUtilities.BSWrite(MinValue_Adjustable, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }
          if (!ByteStreamUtilities.BSWrite(ContrastGainMin, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

  
          // Inputs - adjustable
          if (!ByteStreamUtilities.BSWrite(Input_Adjustable, ref stream, ref offset))
          {
              // Input_Adjustable comes before the count and the positions, in the same order the
              // reader expects.
              throw new SYMENIAToolException("", toolType);
          }

          // Inputs - number
          if (!ByteStreamUtilities.BSWrite((byte)CountAllowedInputs(), ref stream, ref offset))
          {
              // The count is cast to byte, and the reader loops that many times over one-byte
              // positions.
              throw new SYMENIAToolException("", toolType);
          }

          // Inputs - positions
          foreach (LogicalTool temp in inputs)
          {
              if (allowedInputs.Contains(temp))
              {
                  // Each position is the index in allowedInputs, written as one byte, in the order
                  // the tools appear in inputs.
                  if (!ByteStreamUtilities.BSWrite((byte)allowedInputs.IndexOf(temp), ref stream, ref offset))
                  {
                      throw new SYMENIAToolException("", toolType);
                  }
              }
          }

          // Shape X
          if (!ByteStreamUtilities.BSWrite((int)TopLeftX, ref stream, ref offset))
          {
              // The shape coordinates follow the input positions and are cast to int before they
              // are written.
              throw new SYMENIAToolException("", toolType);
          }

          // Shape Y
          if (!ByteStreamUtilities.BSWrite((int)TopLeftY, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Get Results
          if (!ByteStreamUtilities.BSWrite(GetResult_Adjustable, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // GetResults is written with its own type. The reader reads it back into the getResults
          // field.
          if (!ByteStreamUtilities.BSWrite(GetResults,ref stream,ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Included parameters
          if (!ByteStreamUtilities.BSWrite(IncludedParams_Adjustable, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // A single byte holds the included-params set. See GetBitMaskFromParamsList.
          if (!ByteStreamUtilities.BSWrite(GetBitMaskFromParamsList(), ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          } 

          return true;
      }

      // 1.2
      private bool ReadToolInputParams_10(ref byte[] stream, ref int offset)
      {
          if (stream == null)
          {
            throw new SYMENIAToolException("",toolType);
          }

          // ROI
          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
          {
            // Each tag is turned into a name through ParamsTable and compared. A mismatch throws
            // before the value is read, so a misaligned stream fails at the first field that is
            // out of place.
            throw new SYMENIAToolException("",toolType);
          }

          int xRoi = 0;
          if ( !ByteStreamUtilities.ReadInt32LI( out xRoi, ref stream, ref offset) )
          {
              throw new SYMENIAToolException("", toolType);
          }

          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
          {
              throw new SYMENIAToolException("", toolType);
          }

          int yRoi = 0;
          if ( !ByteStreamUtilities.ReadInt32LI(out yRoi, ref stream, ref offset) )
          {
              throw new SYMENIAToolException("", toolType);
          }

          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
          {
            throw new SYMENIAToolException("",toolType);
          }

          int wRoi = 0;
          if ( !ByteStreamUtilities.ReadInt32LI( out wRoi, ref stream, ref offset) )
          {
              throw new SYMENIAToolException("", toolType);
          }

          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
          {
            throw new SYMENIAToolException("",toolType);
          }

          int hRoi = 0;
          if ( !ByteStreamUtilities.ReadInt32LI( out hRoi, ref stream, ref offset) )
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Skips the tag byte and the 8-byte alpha. A 1.x ROI is not rotated, so the stored angle
          // is not used.
          offset = offset + 9; // Discard alpha

          // The INT tag of the ROI type is still checked, even though the value read after it is
          // not used.
          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
          {
            throw new SYMENIAToolException("",toolType);
          }

          // The type is read to stay aligned with the stream but is not applied to the ROI.
          int type = 0;
          if ( !ByteStreamUtilities.ReadInt32LI( out type, ref stream, ref offset) )
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Create proper roi
          ROI rifRoi = SYMENIAToolFactory.CreateToolRoi(toolType,false);    
          
          // Passing false requests the non-rotated ROI kind. When the factory returns null, the
          // method throws before the tool's ROI is replaced.
          if (rifRoi == null)
          {
            throw new SYMENIAToolException("",toolType);
          }

          rifRoi.RifSize = new System.Drawing.Size(wRoi, hRoi);
          // Read as a top-left location, matching how 1.x was written.
          rifRoi.RifLocation = new System.Drawing.Point(xRoi, yRoi);

          // Update roi
          this.ToolRoi = rifRoi;

          // Read Threshold
          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("FLOAT"))
          {
            throw new SYMENIAToolException("",toolType);
          }

          float threshold = 0;
          if (!ByteStreamUtilities.ReadFloatLI(out threshold, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          ContrastThreshold = threshold;

          // Read Gain
          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("FLOAT"))
          {
              throw new SYMENIAToolException("", toolType);
          }

          float gain = 0;
          if (!ByteStreamUtilities.ReadFloatLI(out gain, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          ContrastGain = gain;
          
          // Read MaxValue
          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
          {
              throw new SYMENIAToolException("", toolType);
          }

          int maxValue = 0;
          if (!ByteStreamUtilities.ReadInt32LI(out maxValue, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          ContrastGainMax = maxValue;

          // Read MinValue
          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
          {
              throw new SYMENIAToolException("", toolType);
          }

          int minValue = 0;
          if (!ByteStreamUtilities.ReadInt32LI(out minValue, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          ContrastGainMin = minValue;
    
          return true;
      }

      // 2.0
      private bool ReadToolInputParams_20(ref byte[] stream, ref int offset)
      {
          if (stream == null)
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Roi Adjustable flag
          Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

          // ROI
          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
          {
              throw new SYMENIAToolException("", toolType);
          }

          int xRoi = 0;
          if (!ByteStreamUtilities.ReadInt32LI(out xRoi, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
          {
              throw new SYMENIAToolException("", toolType);
          }

          int yRoi = 0;
          if (!ByteStreamUtilities.ReadInt32LI(out yRoi, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
          {
              throw new SYMENIAToolException("", toolType);
          }

          int wRoi = 0;
          if (!ByteStreamUtilities.ReadInt32LI(out wRoi, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
          {
              throw new SYMENIAToolException("", toolType);
          }

          int hRoi = 0;
          if (!ByteStreamUtilities.ReadInt32LI(out hRoi, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("DOUBLE"))
          {
              throw new SYMENIAToolException("", toolType);
          }

          double alpha = 0;
          if (!ByteStreamUtilities.ReadDoubleLI(out alpha, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Create proper roi
          ROI rifRoi = SYMENIAToolFactory.CreateToolRoi(toolType, false);

          if (rifRoi == null)
          {
              throw new SYMENIAToolException("", toolType);
          }

          rifRoi.RifSize = new System.Drawing.Size(wRoi, hRoi);
          // The ROI is placed by its top-left corner.
          rifRoi.RifLocation = new System.Drawing.Point(xRoi, yRoi);
          // The alpha is applied here, even though the 2.0 ROI is created non-rotated.
          rifRoi.Alpha = alpha;

          // Update roi
          this.ToolRoi = rifRoi;

          // Read Threshold
          Threshold_Adjustable = Convert.ToBoolean(stream[offset++]);
          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("FLOAT"))
          {
              throw new SYMENIAToolException("", toolType);
          }

          float threshold = 0;
          if (!ByteStreamUtilities.ReadFloatLI(out threshold, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          ContrastThreshold = threshold;

          // Read Gain
          Gain_Adjustable = Convert.ToBoolean(stream[offset++]);
          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("FLOAT"))
          {
              throw new SYMENIAToolException("", toolType);
          }

          float gain = 0;
          if (!ByteStreamUtilities.ReadFloatLI(out gain, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          ContrastGain = gain;

          // Read MaxValue
          MaxValue_Adjustable = Convert.ToBoolean(stream[offset++]);
          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
          {
              throw new SYMENIAToolException("", toolType);
          }

          int maxValue = 0;
          if (!ByteStreamUtilities.ReadInt32LI(out maxValue, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          ContrastGainMax = maxValue;

          // Read MinValue
          MinValue_Adjustable = Convert.ToBoolean(stream[offset++]);
          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
          {
              throw new SYMENIAToolException("", toolType);
          }

          int minValue = 0;
          if (!ByteStreamUtilities.ReadInt32LI(out minValue, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }
          ContrastGainMin = minValue;

          return true;
      }

      // 2.1
      private bool ReadToolInputParams_21(ref byte[] stream, ref int offset)
      {
          if (stream == null )
          {
            throw new SYMENIAToolException("",toolType);
          }

          // Roi Adjustable flag
          Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

          // ROI
          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
          {
            throw new SYMENIAToolException("",toolType);
          }

          int xRoi = 0;
          if ( !ByteStreamUtilities.ReadInt32LI( out xRoi, ref stream, ref offset) )
          {
              throw new SYMENIAToolException("", toolType);
          }

          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
          {
            throw new SYMENIAToolException("",toolType);
          }

          int yRoi = 0;
          if ( !ByteStreamUtilities.ReadInt32LI( out yRoi, ref stream, ref offset) )
          {
              throw new SYMENIAToolException("", toolType);
          }

          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
          {
            throw new SYMENIAToolException("",toolType);
          }

          int wRoi = 0;
          if ( !ByteStreamUtilities.ReadInt32LI( out wRoi, ref stream, ref offset) )
          {
              throw new SYMENIAToolException("", toolType);
          }

          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
          {
            throw new SYMENIAToolException("",toolType);
          }

          int hRoi = 0;
          if (!ByteStreamUtilities.ReadInt32LI(out hRoi, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // The alpha's DOUBLE tag is checked, while the ROI type's tag that follows is skipped.
          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("DOUBLE"))
          {
              throw new SYMENIAToolException("", toolType);
          }

          double alpha = 0;
          if (!ByteStreamUtilities.ReadDoubleLI(out alpha, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Skips the INT tag of the ROI type without checking it.
          offset++;
          int type = 0;
          if (!ByteStreamUtilities.ReadInt32LI(out type, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Create proper roi
          ROI rifRoi = SYMENIAToolFactory.CreateToolRoi(toolType,true);    
          
          // Passing true requests the rotated ROI kind that every reader from 2.1 uses.
          if (rifRoi == null)
          {
            throw new SYMENIAToolException("",toolType);
          }

          rifRoi.RifSize = new System.Drawing.Size(wRoi, hRoi);
          // From 2.1 the stored point is the centre, matching the writer.
          rifRoi.RifCenterLocation = new System.Drawing.Point(xRoi, yRoi);
          rifRoi.Alpha = alpha;
          // The type is applied from 2.1 on, unlike the 1.x reader, which reads it and then drops
          // it.
          rifRoi.Type = type;

          // Update roi
          this.ToolRoi = rifRoi;

          // Reverse Adjustable flag
          NotGate_Adjustable = Convert.ToBoolean(stream[offset++]);

          // Reverse
          offset++;
          // The UCHAR tag is skipped without a check. Any non-zero value byte makes NotGate true.
          NotGate = Convert.ToBoolean(stream[offset++]); 

          // Threshold Adjustable flag
          Threshold_Adjustable = Convert.ToBoolean(stream[offset++]);

          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("FLOAT"))
          {
            throw new SYMENIAToolException("",toolType);
          }

          float threshold = 0;
          if (!ByteStreamUtilities.ReadFloatLI(out threshold, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          ContrastThreshold = threshold;

          // MaxThreshold Adjustable flag
          MaxThreshold_Adjustable = Convert.ToBoolean(stream[offset++]);

          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("FLOAT"))
          {
              throw new SYMENIAToolException("", toolType);
          }

          float maxThreshold = 0;
          if (!ByteStreamUtilities.ReadFloatLI(out maxThreshold, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          MaxContrastThreshold = maxThreshold;
          
          // Gain Adjustable flag
          Gain_Adjustable = Convert.ToBoolean(stream[offset++]);
      
          // Read Gain
          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("FLOAT"))
          {
              throw new SYMENIAToolException("", toolType);
          }

          float gain = 0;
          if (!ByteStreamUtilities.ReadFloatLI(out gain, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          ContrastGain = gain;
          
          // MaxParam Adjustable flag
          MaxValue_Adjustable = Convert.ToBoolean(stream[offset++]);
      
          // Read MaxValue
          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
          {
              throw new SYMENIAToolException("", toolType);
          }

          int maxValue = 0;
          if (!ByteStreamUtilities.ReadInt32LI(out maxValue, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          ContrastGainMax = maxValue;
          
          // MinParam Adjustable flag
          MinValue_Adjustable = Convert.ToBoolean(stream[offset++]);

          // Read maxValue
          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
          {
              throw new SYMENIAToolException("", toolType);
          }

          int minValue = 0;
          if (!ByteStreamUtilities.ReadInt32LI(out minValue, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          ContrastGainMin = minValue;

          // Read Shape
          int shapeX = 0;
          // The shape values are raw ints with no flag and no tag, so no byte is skipped before
          // they are read.
          if (!ByteStreamUtilities.ReadInt32LI(out shapeX, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          this.TopLeftX = shapeX;

          int shapeY = 0;
          if (!ByteStreamUtilities.ReadInt32LI(out shapeY, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }
          this.TopLeftY = shapeY;

          return true;
      }

      // 2.2
      private bool ReadToolInputParams_22(ref byte[] stream, ref int offset)
      {
          if (stream == null)
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Roi Adjustable flag
          Roi_Adjustable = Convert.ToBoolean(stream[offset++]);

          // ROI
          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
          {
              throw new SYMENIAToolException("", toolType);
          }

          int xRoi = 0;
          if (!ByteStreamUtilities.ReadInt32LI(out xRoi, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
          {
              throw new SYMENIAToolException("", toolType);
          }

          int yRoi = 0;
          if (!ByteStreamUtilities.ReadInt32LI(out yRoi, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
          {
              throw new SYMENIAToolException("", toolType);
          }

          int wRoi = 0;
          if (!ByteStreamUtilities.ReadInt32LI(out wRoi, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
          {
              throw new SYMENIAToolException("", toolType);
          }

          int hRoi = 0;
          if (!ByteStreamUtilities.ReadInt32LI(out hRoi, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("DOUBLE"))
          {
              throw new SYMENIAToolException("", toolType);
          }

          double alpha = 0;
          if (!ByteStreamUtilities.ReadDoubleLI(out alpha, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // As in the 2.1 reader, the ROI type's INT tag is skipped without a check.
          offset++;
          int type = 0;
          if (!ByteStreamUtilities.ReadInt32LI(out type, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Create proper roi
          ROI rifRoi = SYMENIAToolFactory.CreateToolRoi(toolType, true);

          if (rifRoi == null)
          {
              throw new SYMENIAToolException("", toolType);
          }

          rifRoi.RifSize = new System.Drawing.Size(wRoi, hRoi);
          rifRoi.RifCenterLocation = new System.Drawing.Point(xRoi, yRoi);
          rifRoi.Alpha = alpha;
          rifRoi.Type = type;

          // Update roi
          this.ToolRoi = rifRoi;

          // Reverse Adjustable flag
          NotGate_Adjustable = Convert.ToBoolean(stream[offset++]);

          // Reverse
          offset++;
          NotGate = Convert.ToBoolean(stream[offset++]);

          // Threshold Adjustable flag
          Threshold_Adjustable = Convert.ToBoolean(stream[offset++]);

          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("FLOAT"))
          {
              throw new SYMENIAToolException("", toolType);
          }

          float threshold = 0;
          if (!ByteStreamUtilities.ReadFloatLI(out threshold, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }
          ContrastThreshold = threshold;

          // MaxThreshold Adjustable flag
          MaxThreshold_Adjustable = Convert.ToBoolean(stream[offset++]);

          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("FLOAT"))
          {
              throw new SYMENIAToolException("", toolType);
          }

          float maxThreshold = 0;
          if (!ByteStreamUtilities.ReadFloatLI(out maxThreshold, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          MaxContrastThreshold = maxThreshold;

          // Gain Adjustable flag
          Gain_Adjustable = Convert.ToBoolean(stream[offset++]);

          // Read Gain
          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("FLOAT"))
          {
              throw new SYMENIAToolException("", toolType);
          }

          float gain = 0;
          if (!ByteStreamUtilities.ReadFloatLI(out gain, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          ContrastGain = gain;

          // MaxParam Adjustable flag
          MaxValue_Adjustable = Convert.ToBoolean(stream[offset++]);

          // Read MaxValue
          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
          {
              throw new SYMENIAToolException("", toolType);
          }

          int maxValue = 0;
          if (!ByteStreamUtilities.ReadInt32LI(out maxValue, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          ContrastGainMax = maxValue;

          // MinParam Adjustable flag
          MinValue_Adjustable = Convert.ToBoolean(stream[offset++]);

          // Read maxValue
          if (!ParamsTable.GetParamsTypeAsString(Convert.ToInt32(stream[offset++])).Equals("INT"))
          {
              throw new SYMENIAToolException("", toolType);
          }

          int minValue = 0;
          if (!ByteStreamUtilities.ReadInt32LI(out minValue, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          ContrastGainMin = minValue;

          // Read inputs
          int inputsNumber = Convert.ToInt32(stream[offset++]);
          // Cleared first so reloading does not append to positions from an earlier load.
          inputsPositions.Clear();
          // Each loop pass consumes one byte, so the shape values start inputsNumber bytes after
          // the count byte. With a count of 3, the three bytes 0, 2, 5 become the positions [0, 2,
          // 5].
          for (int i = 0; i < inputsNumber; i++)
          {
              // These are indexes into allowedInputs. They are kept as positions here and not
              // resolved to tools.
              inputsPositions.Add(Convert.ToInt32(stream[offset++]));
          }

          // Read Shape
          int shapeX = 0;
          if (!ByteStreamUtilities.ReadInt32LI(out shapeX, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }
          this.TopLeftX = shapeX;

          int shapeY = 0;
          if (!ByteStreamUtilities.ReadInt32LI(out shapeY, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }
          this.TopLeftY = shapeY;

          return true;
      }

      // 3.0
      private bool ReadToolInputParams_30(ref byte[] stream, ref int offset)
      {
          if (stream == null)
          {
              throw new SYMENIAToolException("", toolType);
          }
  
          // Node name adjustable
          if (!ByteStreamUtilities.BSRead(out Name_Adjustable, ref stream, ref offset))
          {
              // BSRead writes straight into the Name_Adjustable field through out, so the flag
              // changes before the rest of the node has been read.
              throw new SYMENIAToolException("", toolType);
          }
   
          // Roi Adjustable flag
          if (!ByteStreamUtilities.BSRead(out Roi_Adjustable, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // xRoi
          int xRoi = 0;
          // The ROI values are read in the order the writer used: centre x, centre y, width,
          // height, alpha, type. The type is read last.
          if (!ByteStreamUtilities.BSRead(out xRoi, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // yRoi
          int yRoi = 0;
          if (!ByteStreamUtilities.BSRead(out yRoi, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // wRoi
          int wRoi = 0;
          if (!ByteStreamUtilities.BSRead(out wRoi, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // hRoi
          int hRoi = 0;
          if (!ByteStreamUtilities.BSRead(out hRoi, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // alpha
          double alpha = 0;
          if (!ByteStreamUtilities.BSRead(out alpha, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // type
          int type = 0;
          if (!ByteStreamUtilities.BSRead(out type, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Cretae Roi 
          ROI rifRoi = SYMENIAToolFactory.CreateToolRoi(toolType, true);

          if (rifRoi == null)
          {
              throw new SYMENIAToolException("", toolType);
          }

          rifRoi.RifSize = new System.Drawing.Size(wRoi, hRoi);
          rifRoi.RifCenterLocation = new System.Drawing.Point(xRoi, yRoi);
          rifRoi.Alpha = alpha;
          rifRoi.Type = type;

          // Update roi
          this.ToolRoi = rifRoi;

          // Reverse Adjustable flag
          if (!ByteStreamUtilities.BSRead(out NotGate_Adjustable, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Reverse
          byte notGate = 0;
          // NotGate is read as a byte, matching the byte that was written, and then converted. Any
          // non-zero byte means true.
          if (!ByteStreamUtilities.BSRead(out notGate, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          NotGate = Convert.ToBoolean(notGate);


          // Threshold Adjustable flag
          if (!ByteStreamUtilities.BSRead(out Threshold_Adjustable, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Threshold
          float threshold = 0;
          if (!ByteStreamUtilities.BSRead(out threshold, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          ContrastThreshold = threshold;

          // Max Treshold Adjustable flag
          if (!ByteStreamUtilities.BSRead(out MaxThreshold_Adjustable, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Max Treshold
          float maxThreshold = 0;
          if (!ByteStreamUtilities.BSRead(out maxThreshold, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          MaxContrastThreshold = maxThreshold;

          // Gain Adjustable flag
          if (!ByteStreamUtilities.BSRead(out Gain_Adjustable, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Read Gain
          float gain = 0;
          if (!ByteStreamUtilities.BSRead(out gain, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          ContrastGain = gain;

          // MaxParam Adjustable flag
          if (!ByteStreamUtilities.BSRead(out MaxValue_Adjustable, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Read MaxValue
          int maxValue = 0;
          if (!ByteStreamUtilities.BSRead(out maxValue, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          ContrastGainMax = maxValue;

          // MinParam Adjustable flag
          if (!ByteStreamUtilities.BSRead(out MinValue_Adjustable, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Read maxValue
          int minValue = 0;
          if (!ByteStreamUtilities.BSRead(out minValue, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          ContrastGainMin = minValue;

          // Read Properties
          if (!ByteStreamUtilities.BSRead(out Input_Adjustable, ref stream, ref offset))
          {
              // Input_Adjustable comes before the count, in the same order as in
              // WriteToolInputParams_30.
              throw new SYMENIAToolException("", toolType);
          }

          // Read number of inputs
          byte inputsNumber = 0;
          // A byte count limits the list to 255 positions.
          if (!ByteStreamUtilities.BSRead(out inputsNumber, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          inputsPositions.Clear();
          for (int i = 0; i < inputsNumber; i++)
          {
              byte inputPosition = 0;
              if (!ByteStreamUtilities.BSRead(out inputPosition, ref stream, ref offset))
              {
                  throw new SYMENIAToolException("", toolType);
              }
              // The positions are stored as ints and are not resolved to tools, as in the 2.2
              // reader.
              inputsPositions.Add(Convert.ToInt32(inputPosition));
          }

          // Read Shape
          int shapeX = 0;
          if (!ByteStreamUtilities.BSRead(out shapeX, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }
          this.TopLeftX = shapeX;

          int shapeY = 0;
          if (!ByteStreamUtilities.BSRead(out shapeY, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }
          this.TopLeftY = shapeY;

          // Get results properties
          if (!ByteStreamUtilities.BSRead(out GetResult_Adjustable, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          // The field is written directly rather than through the GetResults property.
          if (!ByteStreamUtilities.BSRead(out getResults , ref stream, ref offset) )
          {
              throw new SYMENIAToolException("", toolType);
          }

          // Included params properties
          if (!ByteStreamUtilities.BSRead(out IncludedParams_Adjustable, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }

          byte paramsMask = 0;
          // The mask is the last field in the 3.0 body. The length check runs right after this
          // reader returns.
          if (!ByteStreamUtilities.BSRead(out paramsMask, ref stream, ref offset))
          {
              throw new SYMENIAToolException("", toolType);
          }
          // Only keys present in BitParamsTable are updated from the mask.
          SetParamsListFromBitMask(paramsMask);
          
          return true;
      }


      /// <summary>
      /// Dispatches on version. 2.0 and 2.1 share one XML layout, 2.2 has its own, and anything
      /// from 3.0 up uses the 3.0 layout.
      /// </summary>
      public bool GetParamsAsXmlNode(ref XmlDocument xmlDocument, ref XmlElement bToolNode, string version)
      {
        // 1.0 e 1.2
        if (InspVersion.CompareVersions(version, "1.2") <= 0)
        {
          // Every version up to 1.2 uses the 1.x layout, which has no adjustable flags.
          return GetParamsAsXmlNode_10(ref xmlDocument, ref bToolNode);
        }

          // 2.0
        else if (InspVersion.CompareVersions(version, "2.1") <= 0)
        {
            return GetParamsAsXmlNode_20(ref xmlDocument, ref bToolNode);
        }

        // 2.2
        else if (InspVersion.CompareVersions(version, "2.2") <= 0)
        {
            return GetParamsAsXmlNode_22(ref xmlDocument, ref bToolNode);
        }
        
        // 3.0
        else 
        {
            if (InspVersion.CompareVersions(version, "3.0") >= 0)
                return GetParamsAsXmlNode_30(ref xmlDocument, ref bToolNode);
        }

        // Only reached for a version between 2.2 and 3.0.
        return false;
      }

      public bool GetParamsAsXmlNode_20(ref XmlDocument xmlDocument, ref XmlElement ctoolNode)
      {
        // Both the document and the target element are required. The element is filled in place
        // and never appended to the document here.
        if (xmlDocument == null || ctoolNode == null)
        {
          throw new SYMENIAToolException("", toolType);
        }

        // RemoveAll also drops the element's attributes, so the node is rebuilt from scratch each
        // time.
        if (ctoolNode.ChildNodes.Count != 0)
        {
           ctoolNode.RemoveAll();
        }

        // Type
        XmlElement type = xmlDocument.CreateElement(TypeNodeName) as XmlElement;
        // SetParamsFromXmlNode never reads this type element back. The tool type on load comes
        // from the instance.
        type.InnerText = ParamsTable.GetToolTypeAsString(toolType);
        ctoolNode.AppendChild(type);

        // Name node
        XmlElement name = xmlDocument.CreateElement(NameNodeName) as XmlElement;
        // The name element written here is read back into ToolName by SetParamsFromXmlNode.
        name.InnerText = _toolName;
        ctoolNode.AppendChild(name);

        XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName) as XmlElement;
        // All parameters go under one params element. The loader takes the first params element
        // found under the tool node.
        ctoolNode.AppendChild(paramsNode);

        // Roi
        XmlElement roiNode = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi,Convert.ToString(this.Roi_Adjustable));
        // CreateRoiParamNode builds the roi element from _toolRoi. From 2.0 the loader needs x, y,
        // width, height, shape, alpha and adjustable children inside it.
        paramsNode.AppendChild(roiNode);

        // Reversed
        XmlElement reversedNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ReversedNodeNameInnerText, Convert.ToString(NotGate), Convert.ToString(this.NotGate_Adjustable));
        // Values and flags are passed as strings made by Convert.ToString. Booleans therefore
        // appear as True or False, and numbers appear in the current culture's format.
        paramsNode.AppendChild(reversedNode);

        // Threshold
        XmlElement thresholdNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ThresholdNodeNameInnerText, Convert.ToString(ContrastThreshold), Convert.ToString(this.Threshold_Adjustable));
        paramsNode.AppendChild(thresholdNode);

        // MaxThreshold
        XmlElement maxThresholdNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, MaxThresholdNodeNameInnerText, Convert.ToString(MaxContrastThreshold), Convert.ToString(this.MaxThreshold_Adjustable));
        paramsNode.AppendChild(maxThresholdNode);

        // Gain
        XmlElement gainNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, GainNodeNameInnerText, Convert.ToString(ContrastGain), Convert.ToString(this.Gain_Adjustable));
        paramsNode.AppendChild(gainNode);

        // MaxValue
        XmlElement maxValueNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, MaxIntensityNodeNameInnerText, Convert.ToString(ContrastGainMax), Convert.ToString(this.MaxValue_Adjustable));
        paramsNode.AppendChild(maxValueNode);

        // MinValue
        XmlElement minValueNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, MinIntensityNodeNameInnerText, Convert.ToString(ContrastGainMin), Convert.ToString(this.MinValue_Adjustable));
        paramsNode.AppendChild(minValueNode);

        // Shape X
        XmlElement shapeXNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, Convert.ToString(TopLeftX), Convert.ToString(this.Input_Adjustable));
        // Shape X and Y carry Input_Adjustable as their flag. The 2.0 loader ignores flags on
        // shape nodes.
        paramsNode.AppendChild(shapeXNode);

        // Shape Y
        XmlElement shapeYNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, Convert.ToString(TopLeftY), Convert.ToString(this.Input_Adjustable));
        paramsNode.AppendChild(shapeYNode);

        return true;
      }

      public bool GetParamsAsXmlNode_22(ref XmlDocument xmlDocument, ref XmlElement ctoolNode)
      {
          if (xmlDocument == null || ctoolNode == null)
          {
              throw new SYMENIAToolException("", toolType);
          }

          if (ctoolNode.ChildNodes.Count != 0)
          {
              ctoolNode.RemoveAll();
          }

          // Type
          XmlElement type = xmlDocument.CreateElement(TypeNodeName) as XmlElement;
          type.InnerText = ParamsTable.GetToolTypeAsString(toolType);
          ctoolNode.AppendChild(type);

          // Name node
          XmlElement name = xmlDocument.CreateElement(NameNodeName) as XmlElement;
          name.InnerText = _toolName;
          ctoolNode.AppendChild(name);

          XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName) as XmlElement;
          ctoolNode.AppendChild(paramsNode);

          // Roi
          XmlElement roiNode = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(this.Roi_Adjustable));
          paramsNode.AppendChild(roiNode);

          // Reversed
          XmlElement reversedNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ReversedNodeNameInnerText, Convert.ToString(NotGate), Convert.ToString(this.NotGate_Adjustable));
          paramsNode.AppendChild(reversedNode);

          // Threshold
          XmlElement thresholdNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ThresholdNodeNameInnerText, Convert.ToString(ContrastThreshold), Convert.ToString(this.Threshold_Adjustable));
          paramsNode.AppendChild(thresholdNode);

          // MaxThreshold
          XmlElement maxThresholdNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, MaxThresholdNodeNameInnerText, Convert.ToString(MaxContrastThreshold), Convert.ToString(this.MaxThreshold_Adjustable));
          paramsNode.AppendChild(maxThresholdNode);

          // Gain
          XmlElement gainNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, GainNodeNameInnerText, Convert.ToString(ContrastGain), Convert.ToString(this.Gain_Adjustable));
          paramsNode.AppendChild(gainNode);

          // MaxValue
          XmlElement maxValueNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, MaxIntensityNodeNameInnerText, Convert.ToString(ContrastGainMax), Convert.ToString(this.MaxValue_Adjustable));
          paramsNode.AppendChild(maxValueNode);

          // MinValue
          XmlElement minValueNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, MinIntensityNodeNameInnerText, Convert.ToString(ContrastGainMin), Convert.ToString(this.MinValue_Adjustable));
          paramsNode.AppendChild(minValueNode);

          // Inputs 
          foreach (LogicalTool temp in inputs)
          {
              // Inputs that are not in allowedInputs are left out of the XML as well.
              if (allowedInputs.Contains(temp))
              {
                  int position = allowedInputs.IndexOf(temp);
                  // Input nodes here carry no adjustable flag. The 2.2 loader reads only their
                  // value.
                  XmlElement inputNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText, Convert.ToString(position));
                  paramsNode.AppendChild(inputNode);                    
              }
          }

          // Shape X
          XmlElement shapeXNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, Convert.ToString(TopLeftX), Convert.ToString(this.Input_Adjustable));
          paramsNode.AppendChild(shapeXNode);

          // Shape Y
          XmlElement shapeYNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, Convert.ToString(TopLeftY), Convert.ToString(this.Input_Adjustable));
          paramsNode.AppendChild(shapeYNode);

          return true;
      }

      /// <summary>
      /// 1.x layout. The ROI holds position, size and shape but no alpha or adjustable node, and
      /// parameters carry only name and value.
      /// </summary>
      private bool GetParamsAsXmlNode_10(ref XmlDocument xmlDocument, ref XmlElement ctoolNode)
      {
        if (xmlDocument == null || ctoolNode == null)
        {
          throw new SYMENIAToolException("", toolType);
        }

        if (ctoolNode.ChildNodes.Count != 0)
        {
          ctoolNode.RemoveAll();
        }

        // Type
        XmlElement type = xmlDocument.CreateElement(TypeNodeName) as XmlElement;
        type.InnerText = ParamsTable.GetToolTypeAsString(toolType);
        ctoolNode.AppendChild(type);

        // Name node
        XmlElement name = xmlDocument.CreateElement(NameNodeName) as XmlElement; 
        name.InnerText = _toolName;
        ctoolNode.AppendChild(name);

        XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName) as XmlElement;
        ctoolNode.AppendChild(paramsNode);

        XmlElement roiNode = xmlDocument.CreateElement(RoiNodeName) as XmlElement;
        paramsNode.AppendChild(roiNode);

        XmlElement xRoiNode = xmlDocument.CreateElement(XRoiNodeName) as XmlElement;
        // The 1.x layout stores the top-left corner, which SetParamsFromXmlNode applies through
        // RifLocation.
        xRoiNode.InnerText = _toolRoi.RifLocation.X.ToString();
        roiNode.AppendChild(xRoiNode);

        XmlElement yRoiNode = xmlDocument.CreateElement(YRoiNodeName) as XmlElement;
        yRoiNode.InnerText = _toolRoi.RifLocation.Y.ToString();
        roiNode.AppendChild(yRoiNode);

        XmlElement widthRoiNode = xmlDocument.CreateElement(WRoiNodeName) as XmlElement;
        widthRoiNode.InnerText = _toolRoi.RifSize.Width.ToString();
        roiNode.AppendChild(widthRoiNode);

        XmlElement heightRoiNode = xmlDocument.CreateElement(HRoiNodeName) as XmlElement;
        heightRoiNode.InnerText = _toolRoi.RifSize.Height.ToString();
        roiNode.AppendChild(heightRoiNode);

        XmlElement shapeRoiNode = xmlDocument.CreateElement(ShapeRoiNodeName) as XmlElement;
        // The shape is written here, but SetParamsFromXmlNode applies it only from 2.1.
        shapeRoiNode.InnerText = _toolRoi.Type.ToString();
        roiNode.AppendChild(shapeRoiNode);

        // Threshold
        XmlElement thresholdNode = xmlDocument.CreateElement(InputParamNodeName) as XmlElement;

        // Each parameter is a param element with a name child and a value child, and no adjustable
        // child.
        XmlElement thresholdNameNode = xmlDocument.CreateElement(InputParamNameNodeName) as XmlElement;
        thresholdNameNode.InnerText = ThresholdNodeNameInnerText;
        thresholdNode.AppendChild(thresholdNameNode);

        XmlElement thresholdValueNode = xmlDocument.CreateElement(InputParamValueNodeName) as XmlElement;
        // ToString uses the current culture, so the decimal separator depends on the machine that
        // writes the file.
        thresholdValueNode.InnerText = ContrastThreshold.ToString();
        thresholdNode.AppendChild(thresholdValueNode);

        paramsNode.AppendChild(thresholdNode);

        // Gain
        XmlElement gainNode = xmlDocument.CreateElement(InputParamNodeName) as XmlElement;

        XmlElement gainNameNode = xmlDocument.CreateElement(InputParamNameNodeName) as XmlElement;
        gainNameNode.InnerText = GainNodeNameInnerText;
        gainNode.AppendChild(gainNameNode);

        XmlElement gainValueNode = xmlDocument.CreateElement(InputParamValueNodeName) as XmlElement;
        // The gain uses the same current-culture ToString as the threshold, and is read back with
        // FloatParser.
        gainValueNode.InnerText = ContrastGain.ToString();
        gainNode.AppendChild(gainValueNode);

        paramsNode.AppendChild(gainNode);

        // MaxValue
        XmlElement maxValueNode = xmlDocument.CreateElement(InputParamNodeName) as XmlElement;

        XmlElement maxValueNameNode = xmlDocument.CreateElement(InputParamNameNodeName) as XmlElement;
        maxValueNameNode.InnerText = MaxIntensityNodeNameInnerText;
        maxValueNode.AppendChild(maxValueNameNode);

        XmlElement maxValueValueNode = xmlDocument.CreateElement(InputParamValueNodeName) as XmlElement;
        // The gain limits are ints, so their text never has a decimal separator.
        maxValueValueNode.InnerText = ContrastGainMax.ToString();
        maxValueNode.AppendChild(maxValueValueNode);

        paramsNode.AppendChild(maxValueNode);

        // MinValue
        XmlElement minValueNode = xmlDocument.CreateElement(InputParamNodeName) as XmlElement;

        XmlElement minValueNameNode = xmlDocument.CreateElement(InputParamNameNodeName) as XmlElement;
        minValueNameNode.InnerText = MinIntensityNodeNameInnerText;
        minValueNode.AppendChild(minValueNameNode);

        XmlElement minValueValueNode = xmlDocument.CreateElement(InputParamValueNodeName) as XmlElement;
        minValueValueNode.InnerText = ContrastGainMin.ToString();
        minValueNode.AppendChild(minValueValueNode);

        paramsNode.AppendChild(minValueNode);

        return true;
      }

      /// <summary>
      /// 3.0 layout. It adds name_adjustable beside the name, and get_results and included_params
      /// inside params.
      /// </summary>
      public bool GetParamsAsXmlNode_30(ref XmlDocument xmlDocument, ref XmlElement ctoolNode)
      {
          if (xmlDocument == null || ctoolNode == null)
          {
              throw new SYMENIAToolException("", toolType);
          }

          if (ctoolNode.ChildNodes.Count != 0)
          {
              ctoolNode.RemoveAll();
          }

          // Type
          XmlElement type = xmlDocument.CreateElement(TypeNodeName) as XmlElement;
          type.InnerText = ParamsTable.GetToolTypeAsString(toolType);
          ctoolNode.AppendChild(type);

          // Name node value
          XmlElement name = xmlDocument.CreateElement(NameNodeName) as XmlElement;
          name.InnerText = _toolName;
          ctoolNode.AppendChild(name);

          // Name node adjustable
          XmlElement nameAdjustable = xmlDocument.CreateElement(NameAdjustableNodeName) as XmlElement;
          // Written as "True"/"False". The reader parses it with Convert.ToBoolean.
          nameAdjustable.InnerText = Name_Adjustable.ToString();
          // name_adjustable sits next to name, directly under the tool element and outside params.
          ctoolNode.AppendChild(nameAdjustable);


          XmlElement paramsNode = xmlDocument.CreateElement(ParamsNodeName) as XmlElement;
          ctoolNode.AppendChild(paramsNode);

          // Roi
          XmlElement roiNode = ByteStreamUtilities.CreateRoiParamNode(xmlDocument, _toolRoi, Convert.ToString(this.Roi_Adjustable));
          paramsNode.AppendChild(roiNode);

          // Reversed
          XmlElement reversedNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ReversedNodeNameInnerText, Convert.ToString(NotGate), Convert.ToString(this.NotGate_Adjustable));
          paramsNode.AppendChild(reversedNode);

          // Threshold
          XmlElement thresholdNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ThresholdNodeNameInnerText, Convert.ToString(ContrastThreshold), Convert.ToString(this.Threshold_Adjustable));
          paramsNode.AppendChild(thresholdNode);

          // MaxThreshold
          XmlElement maxThresholdNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, MaxThresholdNodeNameInnerText, Convert.ToString(MaxContrastThreshold), Convert.ToString(this.MaxThreshold_Adjustable));
          paramsNode.AppendChild(maxThresholdNode);

          // Gain
          XmlElement gainNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, GainNodeNameInnerText, Convert.ToString(ContrastGain), Convert.ToString(this.Gain_Adjustable));
          paramsNode.AppendChild(gainNode);

          // MaxValue
          XmlElement maxValueNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, MaxIntensityNodeNameInnerText, Convert.ToString(ContrastGainMax), Convert.ToString(this.MaxValue_Adjustable));
          paramsNode.AppendChild(maxValueNode);

          // MinValue
          XmlElement minValueNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, MinIntensityNodeNameInnerText, Convert.ToString(ContrastGainMin), Convert.ToString(this.MinValue_Adjustable));
          paramsNode.AppendChild(minValueNode);

          // Inputs 
          foreach (LogicalTool temp in inputs)
          {
              if (allowedInputs.Contains(temp))
              {
                  int position = allowedInputs.IndexOf(temp);
                  // Every input node carries the same Input_Adjustable flag. On load, the last
                  // input read sets it.
                  XmlElement inputNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ConnectedInputNodeNameInnerText, Convert.ToString(position), Convert.ToString(this.Input_Adjustable));
                  paramsNode.AppendChild(inputNode);
              }
          }

          // Shape X
          XmlElement shapeXNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeXNodeNameInnertext, Convert.ToString(TopLeftX));
          // In 3.0 the shape nodes have no adjustable child, unlike the 2.0 and 2.2 layouts.
          paramsNode.AppendChild(shapeXNode);

          // Shape Y
          XmlElement shapeYNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, ShapeYNodeNameInnerText, Convert.ToString(TopLeftY));
          paramsNode.AppendChild(shapeYNode);

          // Get Results
          XmlElement getResultsNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, GetResultsNodeNameInnerText, Convert.ToString(GetResults), Convert.ToString(GetResult_Adjustable));
          // GetResults and its flag are written as True or False text and read back with
          // Convert.ToBoolean.
          paramsNode.AppendChild(getResultsNode);

          // Included params
          XmlElement paramsMaskNode = ByteStreamUtilities.CreateInputParamNode(xmlDocument, IncludedParamsNodeNameInnerText, Convert.ToString(GetBitMaskFromParamsList()), Convert.ToString(IncludedParams_Adjustable));
          // The mask is written as its decimal byte value, from 0 to 255. With all six keys true
          // and bits 64 and 128 set, it reads 255.
          paramsNode.AppendChild(paramsMaskNode);

          return true;
      }
      /// <summary>
      /// Loads name, ROI and input parameters from a tool element. Parameters read before a failure
      /// stay applied.
      /// </summary>
      public bool SetParamsFromXmlNode(ref XmlElement ctoolNode, string version)
      {
        if (ctoolNode == null)
        {
          throw new SYMENIAToolException("",toolType);
        }

        // Read name node
        XmlElement nameNode = (XmlElement) ctoolNode.GetElementsByTagName(NameNodeName).Item(0);
        // GetElementsByTagName searches every descendant, and every param also has a name child.
        // The tool's own name is picked only because it comes before params. A tool element with
        // no name element at all throws NullReferenceException here.
        ToolName = nameNode.InnerText;

        // 3.0 - Node name adjustable
        if (InspVersion.CompareVersions(version, "3.0") >= 0)
        {
            XmlElement nameAdjustableNode = (XmlElement)ctoolNode.GetElementsByTagName(NameAdjustableNodeName).Item(0);
            // A missing name_adjustable is tolerated and only logged.
            if (nameAdjustableNode != null)
            {
                // Convert.ToBoolean accepts True or False in any letter case and throws on any
                // other text.
                Name_Adjustable = Convert.ToBoolean(nameAdjustableNode.InnerText);
            }
            else
            {
                LogUtilities.NodeNotFoundMessage("Contrast", NameAdjustableNodeName);
            }
        }

        // Roi
        XmlElement paramsNode = (XmlElement) ctoolNode.GetElementsByTagName(ParamsNodeName).Item(0);
        
        // Read Roi node
        XmlElement roiNode = (XmlElement) paramsNode.GetElementsByTagName(RoiNodeName).Item(0);    
    
        // 2.0, 2.1 ,3.0
        if (InspVersion.CompareVersions(version, "2.0") >= 0)
        {
          // From 2.0 the roi node must contain an adjustable child, or this dereference throws.
          XmlElement roiAdjustableNode = (XmlElement)roiNode.GetElementsByTagName(InputParamAdjustableNodeName).Item(0);
          Roi_Adjustable = Convert.ToBoolean(roiAdjustableNode.InnerText);
        }

        // Create ROI
        bool rotated = false;
        // From 2.1 the ROI is rotated, and its stored point is treated as a centre when the
        // version is 2.1 or later.
        if (InspVersion.CompareVersions(version, "2.1") >= 0)
        {
            rotated = true;
        }    
        // Up to 2.0 the non-rotated ROI kind is created.
        ROI rifRoi = SYMENIAToolFactory.CreateToolRoi(toolType, rotated); 
        
        if (rifRoi == null)
        {
          throw new SYMENIAToolException("",toolType);
        }

        // Type
        int type = Int32.Parse(((XmlElement)roiNode.GetElementsByTagName(ShapeRoiNodeName).Item(0)).InnerText);
        // The shape element is parsed for every version, so even a 1.x file must contain one. The
        // type is only applied from 2.1 on.
        if (InspVersion.CompareVersions(version, "2.1") >= 0)
        {
            rifRoi.Type = type;
        }

        // Int32.Parse uses the current culture and throws on empty or non-integer text. A missing
        // coordinate element gives null and throws when InnerText is read.
        int xRoi = Int32.Parse(((XmlElement) roiNode.GetElementsByTagName(XRoiNodeName).Item(0)).InnerText);
        int yRoi = Int32.Parse(((XmlElement) roiNode.GetElementsByTagName(YRoiNodeName).Item(0)).InnerText);
        int wRoi = Int32.Parse(((XmlElement) roiNode.GetElementsByTagName(WRoiNodeName).Item(0)).InnerText);
        int hRoi = Int32.Parse(((XmlElement) roiNode.GetElementsByTagName(HRoiNodeName).Item(0)).InnerText);

        // 2.0, 2.1
        if (InspVersion.CompareVersions(version, "2.0") >= 0)
        {
          // From 2.0 an alpha node is required. 1.x files keep the factory's default angle.
          XmlElement alphaNode = (XmlElement) roiNode.GetElementsByTagName(AlphaRoiNodeName).Item(0);
          // DoubleParser is the same parser used for the shape coordinates.
          double alpha = ByteStreamUtilities.DoubleParser(alphaNode.InnerText);
          rifRoi.Alpha = alpha;
        }
            
        // Encapsulate data in rois
        rifRoi.RifSize = new System.Drawing.Size(wRoi, hRoi);
        // Applied as a top-left location for every version. This is the only place the XML path
        // sets the position.
        rifRoi.RifLocation = new System.Drawing.Point(xRoi, yRoi);
         
        // Update roi
        this.ToolRoi = rifRoi;
    
        // Nodes list
        XmlNodeList nodesList = paramsNode.GetElementsByTagName(InputParamNodeName); 
        
        // 1.0 e 1.2
        if (InspVersion.CompareVersions(version, "1.2") <= 0)
        {
          // The dispatch mirrors GetParamsAsXmlNode: up to 1.2, up to 2.1, 2.2, then 3.0 and
          // later.
          return LoadXmlInputParams_10( nodesList ); 
        }

        // 2.0
        if (InspVersion.CompareVersions(version, "2.1") <= 0)
        {
          return LoadXmlInputParams_20( nodesList ); 
        }

        // 2.2
        if (InspVersion.CompareVersions(version, "2.2") <= 0)
        {
          return LoadXmlInputParams_22(nodesList);
        }

        
        else if (InspVersion.CompareVersions(version, "3.0") >= 0)
        {
            return LoadXmlInputParams_30(nodesList);
        }

        // A version between 2.2 and 3.0 returns false after the name and ROI have already been
        // applied.
        return false;
      }

      /// <summary>
      /// 1.x parameters have no adjustable flags. Unknown names are logged and skipped, not
      /// rejected.
      /// </summary>
      private bool LoadXmlInputParams_10(XmlNodeList paramList)
      {
        // Threshold, Reverse, Gain, MaxValue, MinValue
        foreach (XmlNode curr in paramList)
        {
          // Each param must have name and value children. A missing one gives null and throws when
          // its InnerText is read.
          XmlElement paramName = (XmlElement) ((XmlElement) curr).GetElementsByTagName(InputParamNameNodeName).Item(0);
          XmlElement paramValue = (XmlElement) ((XmlElement) curr).GetElementsByTagName(InputParamValueNodeName).Item(0);

          string nameValue = paramName.InnerText;
          string paramValueValue = paramValue.InnerText;

          // Threshold
          if (nameValue.Equals(ThresholdNodeNameInnerText))
          {
            // FloatParser is used for the stored decimal text. Ints go through Int32.Parse, which
            // uses the current culture.
            ContrastThreshold = ByteStreamUtilities.FloatParser(paramValueValue);
          }
          
          // NotGate
          else if (nameValue.Equals(ReversedNodeNameInnerText))
          {
            NotGate = Convert.ToBoolean(paramValueValue);
          }   
          
          // Gain
          else if (nameValue.Equals(GainNodeNameInnerText))
          {
            ContrastGain = ByteStreamUtilities.FloatParser(paramValueValue);
          }   

          // MaxValue
          else if (nameValue.Equals(MaxIntensityNodeNameInnerText))
          {
            // Int32.Parse throws on text that has a decimal part.
            ContrastGainMax = Int32.Parse(paramValueValue);
          }   
 
          // MinValue
          else if (nameValue.Equals(MinIntensityNodeNameInnerText))
          {
            ContrastGainMin = Int32.Parse(paramValueValue);
          }   

          else
          {
            // Unknown names are logged with the version text 1.0, even when the file is 1.1 or
            // 1.2.
            LogUtilities.UnknownNodeFoundMessage("Contrast","1.0",nameValue);         
          }
        }

        // Always returns true. Errors come out as exceptions, never as false.
        return true;
      }

      // 2.0
      private bool LoadXmlInputParams_20(XmlNodeList paramList)
      {
        foreach (XmlNode curr in paramList)
        {
          XmlElement paramName = (XmlElement) ((XmlElement) curr).GetElementsByTagName(InputParamNameNodeName).Item(0);
          XmlElement paramValue = (XmlElement) ((XmlElement) curr).GetElementsByTagName(InputParamValueNodeName).Item(0);
          // The adjustable child is optional. When it is missing, the matching flag keeps its
          // current value and the absence is logged.
          XmlElement paramAdjustable = (XmlElement) ((XmlElement) curr).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);
         
          string nameValue = paramName.InnerText;
          string paramValueValue = paramValue.InnerText;

          // An empty string is kept when the node is absent. It is only parsed after the null
          // check, because Convert.ToBoolean("") throws.
          string paramAdjustableValue = "";
          if (paramAdjustable != null)
          {
            paramAdjustableValue = paramAdjustable.InnerText;
          }

          // Threshold
          if (nameValue.Equals(ThresholdNodeNameInnerText))
          {
            ContrastThreshold = ByteStreamUtilities.FloatParser(paramValueValue);
            if (paramAdjustable != null)
            {
              Threshold_Adjustable = Convert.ToBoolean(paramAdjustableValue);
            }

            else
            {
              LogUtilities.NodeNotFoundMessage("Contrast", nameValue + InputParamAdjustableNodeName);
            }
          }

          // MaxThreshold
          else if (nameValue.Equals(MaxThresholdNodeNameInnerText))
          {
              MaxContrastThreshold = ByteStreamUtilities.FloatParser(paramValueValue);
            if (paramAdjustable != null)
            {
              MaxThreshold_Adjustable = Convert.ToBoolean(paramAdjustableValue);
            }

            else
            {
              LogUtilities.NodeNotFoundMessage("Contrast", nameValue + InputParamAdjustableNodeName);
            }
          }  
          
          // Reverse
          else if (nameValue.Equals(ReversedNodeNameInnerText))
          {
              NotGate = Convert.ToBoolean(paramValueValue);
              if (paramAdjustable != null)
              {
                  NotGate_Adjustable = Convert.ToBoolean(paramAdjustableValue);
              }

              else
              {
                  LogUtilities.NodeNotFoundMessage("Contrast", nameValue + InputParamAdjustableNodeName);
              }
          }   
          
          // Gain
          else if (nameValue.Equals(GainNodeNameInnerText))
          {
            ContrastGain = ByteStreamUtilities.FloatParser(paramValueValue);
            if (paramAdjustable != null)
            {
              Gain_Adjustable = Convert.ToBoolean(paramAdjustableValue);
            }

            else
            {
              LogUtilities.NodeNotFoundMessage("Contrast", nameValue + InputParamAdjustableNodeName);
            }
          }   

          // MaxValue
          else if (nameValue.Equals(MaxIntensityNodeNameInnerText))
          {
            ContrastGainMax = Int32.Parse(paramValueValue);
            if (paramAdjustable != null)
            {
              MaxValue_Adjustable = Convert.ToBoolean(paramAdjustableValue);
            }

            else
            {
              LogUtilities.NodeNotFoundMessage("Contrast", nameValue + InputParamAdjustableNodeName);
            }
          }   
 
          // MinValue
          else if (nameValue.Equals(MinIntensityNodeNameInnerText))
          {
            ContrastGainMin = Int32.Parse(paramValueValue);
            if (paramAdjustable != null)
            {
              MinValue_Adjustable = Convert.ToBoolean(paramAdjustableValue);
            }

            else
            {
              LogUtilities.NodeNotFoundMessage("Contrast", nameValue + InputParamAdjustableNodeName);
            }
          }

          // Shape X
          else if (nameValue.Equals(ShapeXNodeNameInnertext))
          {            
            // Shape coordinates keep their fraction in XML, unlike the byte stream.
            TopLeftX = ByteStreamUtilities.DoubleParser(paramValueValue);
          }

          // Shape Y
          else if (nameValue.Equals(ShapeYNodeNameInnerText))
          {            
            TopLeftY = ByteStreamUtilities.DoubleParser(paramValueValue);
          }

          else
          {
            // Any other name, including input_name, get_results and included_params, is logged and
            // ignored.
            LogUtilities.UnknownNodeFoundMessage("Contrast", "2.0", nameValue);
          }
        }

        return true;
      }

      // 2.2
      private bool LoadXmlInputParams_22(XmlNodeList paramList)
      {
          foreach (XmlNode curr in paramList)
          {
              XmlElement paramName = (XmlElement)((XmlElement)curr).GetElementsByTagName(InputParamNameNodeName).Item(0);
              XmlElement paramValue = (XmlElement)((XmlElement)curr).GetElementsByTagName(InputParamValueNodeName).Item(0);
              XmlElement paramAdjustable = (XmlElement)((XmlElement)curr).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

              // Apart from the input_name branch, this loader works the same way as the 2.0
              // loader.
              string nameValue = paramName.InnerText;
              string paramValueValue = paramValue.InnerText;

              string paramAdjustableValue = "";
              if (paramAdjustable != null)
              {
                  paramAdjustableValue = paramAdjustable.InnerText;
              }

              // Threshold
              if (nameValue.Equals(ThresholdNodeNameInnerText))
              {
                  ContrastThreshold = ByteStreamUtilities.FloatParser(paramValueValue);
                  if (paramAdjustable != null)
                  {
                      Threshold_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                  }

                  else
                  {
                      LogUtilities.NodeNotFoundMessage("Contrast", nameValue + InputParamAdjustableNodeName);
                  }
              }

              // MaxThreshold
              else if (nameValue.Equals(MaxThresholdNodeNameInnerText))
              {
                  MaxContrastThreshold = ByteStreamUtilities.FloatParser(paramValueValue);
                  if (paramAdjustable != null)
                  {
                      MaxThreshold_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                  }

                  else
                  {
                      LogUtilities.NodeNotFoundMessage("Contrast", nameValue + InputParamAdjustableNodeName);
                  }
              }

              // Reverse
              else if (nameValue.Equals(ReversedNodeNameInnerText))
              {
                  NotGate = Convert.ToBoolean(paramValueValue);
                  if (paramAdjustable != null)
                  {
                      NotGate_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                  }

                  else
                  {
                      LogUtilities.NodeNotFoundMessage("Contrast", nameValue + InputParamAdjustableNodeName);
                  }
              }

              // Gain
              else if (nameValue.Equals(GainNodeNameInnerText))
              {
                  ContrastGain = ByteStreamUtilities.FloatParser(paramValueValue);
                  if (paramAdjustable != null)
                  {
                      Gain_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                  }

                  else
                  {
                      LogUtilities.NodeNotFoundMessage("Contrast", nameValue + InputParamAdjustableNodeName);
                  }
              }

              // MaxValue
              else if (nameValue.Equals(MaxIntensityNodeNameInnerText))
              {
                  ContrastGainMax = Int32.Parse(paramValueValue);
                  if (paramAdjustable != null)
                  {
                      MaxValue_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                  }

                  else
                  {
                      LogUtilities.NodeNotFoundMessage("Contrast", nameValue + InputParamAdjustableNodeName);
                  }
              }

              // MinValue
              else if (nameValue.Equals(MinIntensityNodeNameInnerText))
              {
                  ContrastGainMin = Int32.Parse(paramValueValue);
                  if (paramAdjustable != null)
                  {
                      MinValue_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                  }

                  else
                  {
                      LogUtilities.NodeNotFoundMessage("Contrast", nameValue + InputParamAdjustableNodeName);
                  }
              }

              // Connected Input
              else if (nameValue.Equals(ConnectedInputNodeNameInnerText))
              {
                  // Positions are appended and the list is not cleared here. Loading twice into
                  // the same tool adds duplicates.
                  inputsPositions.Add(Int32.Parse(paramValueValue));
              }

              // Shape X
              else if (nameValue.Equals(ShapeXNodeNameInnertext))
              {
                  TopLeftX = ByteStreamUtilities.DoubleParser(paramValueValue);
              }

              // Shape Y
              else if (nameValue.Equals(ShapeYNodeNameInnerText))
              {
                  TopLeftY = ByteStreamUtilities.DoubleParser(paramValueValue);
              }

              else
              {
                  LogUtilities.UnknownNodeFoundMessage("Contrast", "2.2", nameValue);
              }
          }

          return true;
      }

      // 3.0
      private bool LoadXmlInputParams_30(XmlNodeList paramList)
      {
          foreach (XmlNode curr in paramList)
          {
              XmlElement paramName = (XmlElement)((XmlElement)curr).GetElementsByTagName(InputParamNameNodeName).Item(0);
              XmlElement paramValue = (XmlElement)((XmlElement)curr).GetElementsByTagName(InputParamValueNodeName).Item(0);
              XmlElement paramAdjustable = (XmlElement)((XmlElement)curr).GetElementsByTagName(InputParamAdjustableNodeName).Item(0);

              // This loader differs from the 2.2 loader in two ways: it reads the input flag, and
              // it handles get_results and included_params.
              string nameValue = paramName.InnerText;
              string paramValueValue = paramValue.InnerText;

              string paramAdjustableValue = "";
              if (paramAdjustable != null)
              {
                  paramAdjustableValue = paramAdjustable.InnerText;
              }

              // Threshold
              if (nameValue.Equals(ThresholdNodeNameInnerText))
              {
                  ContrastThreshold = ByteStreamUtilities.FloatParser(paramValueValue);
                  if (paramAdjustable != null)
                  {
                      Threshold_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                  }

                  else
                  {
                      LogUtilities.NodeNotFoundMessage("Contrast", nameValue + InputParamAdjustableNodeName);
                  }
              }

              // MaxThreshold
              else if (nameValue.Equals(MaxThresholdNodeNameInnerText))
              {
                  MaxContrastThreshold = ByteStreamUtilities.FloatParser(paramValueValue);
                  if (paramAdjustable != null)
                  {
                      MaxThreshold_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                  }

                  else
                  {
                      LogUtilities.NodeNotFoundMessage("Contrast", nameValue + InputParamAdjustableNodeName);
                  }
              }

              // Reverse
              else if (nameValue.Equals(ReversedNodeNameInnerText))
              {
                  NotGate = Convert.ToBoolean(paramValueValue);
                  if (paramAdjustable != null)
                  {
                      NotGate_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                  }

                  else
                  {
                      LogUtilities.NodeNotFoundMessage("Contrast", nameValue + InputParamAdjustableNodeName);
                  }
              }

              // Gain
              else if (nameValue.Equals(GainNodeNameInnerText))
              {
                  ContrastGain = ByteStreamUtilities.FloatParser(paramValueValue);
                  if (paramAdjustable != null)
                  {
                      Gain_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                  }

                  else
                  {
                      LogUtilities.NodeNotFoundMessage("Contrast", nameValue + InputParamAdjustableNodeName);
                  }
              }

              // MaxValue
              else if (nameValue.Equals(MaxIntensityNodeNameInnerText))
              {
                  ContrastGainMax = Int32.Parse(paramValueValue);
                  if (paramAdjustable != null)
                  {
                      MaxValue_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                  }

                  else
                  {
                      LogUtilities.NodeNotFoundMessage("Contrast", nameValue + InputParamAdjustableNodeName);
                  }
              }

              // MinValue
              else if (nameValue.Equals(MinIntensityNodeNameInnerText))
              {
                  ContrastGainMin = Int32.Parse(paramValueValue);
                  if (paramAdjustable != null)
                  {
                      MinValue_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                  }

                  else
                  {
                      LogUtilities.NodeNotFoundMessage("Contrast", nameValue + InputParamAdjustableNodeName);
                  }
              }

              // Connected Input
              else if (nameValue.Equals(ConnectedInputNodeNameInnerText))
              {
                  // Each input node overwrites Input_Adjustable, so the last one wins.
                  inputsPositions.Add(Int32.Parse(paramValueValue));
                  if (paramAdjustable != null)
                  {
                      Input_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                  }

                  else
                  {
                      LogUtilities.NodeNotFoundMessage("Contrast", nameValue + InputParamAdjustableNodeName);
                  }
              }

              // Shape X
              else if (nameValue.Equals(ShapeXNodeNameInnertext))
              {
                  TopLeftX = ByteStreamUtilities.DoubleParser(paramValueValue);
              }

              // Shape Y
              else if (nameValue.Equals(ShapeYNodeNameInnerText))
              {
                  TopLeftY = ByteStreamUtilities.DoubleParser(paramValueValue);
              }

              // Get results
              else if (nameValue.Equals(GetResultsNodeNameInnerText))
              {
                  // GetResults is set through the property here, while the byte reader writes the
                  // getResults field directly.
                  GetResults = Convert.ToBoolean(paramValueValue);
                  if (paramAdjustable != null)
                  {
                      GetResult_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                  }

                  else
                  {
                      LogUtilities.NodeNotFoundMessage("Contrast", nameValue + InputParamAdjustableNodeName);
                  }
              }

              // Included params
              else if (nameValue.Equals(IncludedParamsNodeNameInnerText))
              {
                  // Convert.ToByte throws for text outside 0–255 or not an integer.
                  byte paramsMask = Convert.ToByte(paramValueValue);
                  // The mask is applied at once, so ParamsList has already changed if the
                  // adjustable text then fails to parse.
                  SetParamsListFromBitMask(paramsMask);
                  if (paramAdjustable != null)
                  {
                      IncludedParams_Adjustable = Convert.ToBoolean(paramAdjustableValue);
                  }

                  else
                  {
                      LogUtilities.NodeNotFoundMessage("Contrast", nameValue + InputParamAdjustableNodeName);
                  }
              }

              else
              {
                  LogUtilities.UnknownNodeFoundMessage("Contrast", "3.0", nameValue);
              }
          }

          return true;
      }
      #endregion

      #region SYMENIAInspectionElement interface implementation

      /// <summary>
      /// Builds six display lines for the tool, using labels looked up in the requested culture.
      /// </summary>
      public string[] ToStringArray(CultureInfo culture)
      {
          // The labels come from the resource set embedded in this assembly. GetString returns
          // null for a missing key, and null concatenates as empty text.
          ResourceManager rm = new ResourceManager("InspmanagerDLL.Labels.DS.SYMENIAInspection.culture", GetType().Assembly);

          // Six entries: name, type, measured value, expected min, expected max, sensitivity.
          string[] toolParams = new string[6];
          // The name is shown as stored, with no label in front of it.
          toolParams[0] = ToolName;
          // The type label is followed by the localized text whose resource key is the type's
          // string from ParamsTable.
          toolParams[1] = rm.GetString("inspParams_toolType", culture) + " " + rm.GetString(ParamsTable.GetToolTypeAsString(toolType), culture);
          // Shown as a percentage and capped at 100, but not floored at 0. For ContrastValue 0.734
          // the text is 73%. Convert.ToInt32 rounds halves to even.
          int valuePerc = Convert.ToInt32(100 * ContrastValue);
          if (valuePerc > 100)
              valuePerc = 100;
          toolParams[2] = rm.GetString("inspParams_toolCalc", culture) + " " + valuePerc + "%";
          // The thresholds are scaled by 100 without the cap used for the measured value. A
          // threshold of 0.35 shows 35%.
          toolParams[3] = rm.GetString("inspParams_toolExpMin", culture) + " " + Convert.ToInt32(100 * ContrastThreshold) + "%";
          toolParams[4] = rm.GetString("inspParams_toolExpMax", culture) + " " + Convert.ToInt32(100 * MaxContrastThreshold) + "%";
          // Sensitivity is gain over 2, so gain 1.5 shows 75% and gain 2 shows 100%.
          toolParams[5] = rm.GetString("inspParams_toolSensitivity", culture) + " " + Convert.ToInt32(100 * ContrastGain / 2) + "%";

          return toolParams;
      }

      /// <summary>
      /// With statistics requested, the measured value is left out, giving five entries. Otherwise
      /// it is the same as the one-argument form.
      /// </summary>
      public string[] ToStringArray(CultureInfo culture, bool statistics)
      {
          if (statistics)
          {
              // Each call creates a new ResourceManager over the same base name.
              ResourceManager rm = new ResourceManager("InspmanagerDLL.Labels.DS.SYMENIAInspection.culture", GetType().Assembly);

              string[] toolParams = new string[5];
              toolParams[0] = ToolName;
              toolParams[1] = rm.GetString("inspParams_toolType", culture) + " " + rm.GetString(ParamsTable.GetToolTypeAsString(toolType), culture);
              // Index 2 holds the minimum here, where the other overload puts the measured value.
              toolParams[2] = rm.GetString("inspParams_toolExpMin", culture) + " " + Convert.ToInt32(100 * ContrastThreshold) + "%";
              toolParams[3] = rm.GetString("inspParams_toolExpMax", culture) + " " + Convert.ToInt32(100 * MaxContrastThreshold) + "%";
              toolParams[4] = rm.GetString("inspParams_toolSensitivity", culture) + " " + Convert.ToInt32(100 * ContrastGain / 2) + "%";

              return toolParams;
          }
          else
              return ToStringArray(culture);
      }

      /// <summary>
      /// Five entries: name, execution time, pass count with %, fail count with %, total count.
      /// </summary>
      public string[] Statistics(CultureInfo culture)
      {
          ResourceManager rm = new ResourceManager("InspmanagerDLL.Labels.DS.SYMENIAInspection.culture", GetType().Assembly);

          string[] toolParams = new string[5];
          // execTime is shown as given, with ms appended. No unit conversion takes place.
          double execTime = ExecutionTime;
          double passPerc = 0;
          double failPerc = 0;
          // With no parts counted, both percentages stay 0 instead of dividing by zero.
          if (PartCounter != 0)
          {
              // For 45 passes out of 60 parts, passPerc is 75. Pass and fail percentages need not
              // add up to 100 when the counters come from the stream.
              passPerc = (System.Convert.ToDouble(PartPassCounter) / System.Convert.ToDouble(PartCounter)) * 100;
              failPerc = (System.Convert.ToDouble(PartFailCounter) / System.Convert.ToDouble(PartCounter)) * 100;
          }

          toolParams[0] = ToolName;
          // Two decimals in the current culture. An execution time of 3.456 shows as "3.46 ms".
          toolParams[1] = string.Format("{0:0.00}", execTime) + " ms";
          // Percentages are rounded with Convert.ToInt32, so 2 passes out of 3 parts shows 67%.
          toolParams[2] = PartPassCounter + " " + rm.GetString("inspParams_partUnits", culture) + " (" + " " + Convert.ToInt32(passPerc) + "%" + " )";
          toolParams[3] = PartFailCounter + " " + rm.GetString("inspParams_partUnits", culture) + " (" + " " + Convert.ToInt32(failPerc) + "%" + " )";
          // The total count is shown without a percentage.
          toolParams[4] = PartCounter + " " + rm.GetString("inspParams_partUnits", culture);

          return toolParams;
      }

      /// <summary>
      /// Exactly three "Label:value" entries in fixed order: ROI, threshold, gain.
      /// </summary>
      public string[] TALRONOR_Flags
      {
          get
          {
              // The labels are fixed English text, not resource strings, and the setter ignores
              // them.
              return (new string[] {"Roi:" + Convert.ToString(this.Roi_Adjustable),
                                 "Threshold (Expected):" + Convert.ToString(this.Threshold_Adjustable),
								 "Gain (Sensitivity):" + Convert.ToString(this.Gain_Adjustable)}
                    );
          }

          set
          {
              string[] flags = value;
              // The setter relies on position, not on the label, and needs at least three entries
              // or it throws IndexOutOfRangeException. An entry is used only if it splits into
              // exactly two parts around one colon.
              string[] roiF = flags[0].Split(new char[] { ':' });
              if (roiF.Length == 2)
              {
                  // Convert.ToBoolean throws when the text after the colon is not a boolean
                  // string. The flags already set stay set.
                  this.Roi_Adjustable = Convert.ToBoolean(roiF[1]);
              }

              string[] expMinF = flags[1].Split(new char[] { ':' });
              if (expMinF.Length == 2)
              {
                  // The second entry sets Threshold_Adjustable, whatever its label says.
                  this.Threshold_Adjustable = Convert.ToBoolean(expMinF[1]);
              }

              string[] gainF = flags[2].Split(new char[] { ':' });
              if (gainF.Length == 2)
              {
                  this.Gain_Adjustable = Convert.ToBoolean(gainF[1]);
              }
          }
      }

      /// <summary>
      /// This is an explicit interface implementation, so the property can only be reached through
      /// a SYMENIAInspectionElement reference.
      /// </summary>
      Dictionary<string, bool> SYMENIAInspectionElement.ParamsList
      {
          get
          {
              // Exposes the base class dictionary itself, so changes made through the interface
              // change this tool's list.
              return base.ParamsList;
          }
      }
      #endregion

      #region Conversion between versions
      /// <summary>
      /// Converts the ROI to the kind a target version expects, keeping size and centre. It returns
      /// false when the factory yields no ROI or no branch matches.
      /// </summary>
      public bool ConvertVersion(string newVersion)
      {
          // Up to 2.0 - not rotated ROI, alpha set to 0.0
          if (InspVersion.CompareVersions(newVersion, "2.0") <= 0)
          {
              ROI convertedRoi = SYMENIAToolFactory.CreateToolRoi(toolType, false);
              if (convertedRoi == null)
                  return false;

              // Formats up to 2.0 have no rotation, so the angle is dropped. MaxContrastThreshold
              // is reset to 1 because those formats do not store it.
              convertedRoi.Alpha = 0.0;
              convertedRoi.RifSize = ToolRoi.RifSize;
              // The centre is copied, so the ROI stays where it was on the image even though older
              // formats save a top-left corner.
              convertedRoi.RifCenterLocation = ToolRoi.RifCenterLocation;
              // The old ROI object is replaced, not changed in place.
              ToolRoi = convertedRoi;
              MaxContrastThreshold = 1f;
              return true;
          }
          // 2.1 and 2.2 - rotated ROI, alpha kept
          else if (InspVersion.CompareVersions(newVersion, "2.1") == 0 || InspVersion.CompareVersions(newVersion, "2.2") == 0)
          {
              ROI convertedRoi = SYMENIAToolFactory.CreateToolRoi(toolType, true);
              if (convertedRoi == null)
                  return false;

              // 2.1 and 2.2 keep the angle but not the ROI type. The new ROI keeps the factory's
              // default type.
              convertedRoi.Alpha = ToolRoi.Alpha;
              convertedRoi.RifSize = ToolRoi.RifSize;
              convertedRoi.RifCenterLocation = ToolRoi.RifCenterLocation;
              ToolRoi = convertedRoi;
              return true;
          }
          // 3.0 - rotated ROI, alpha and ROI type kept
          else if (InspVersion.CompareVersions(newVersion, "3.0") >= 0)
          {
              // Every version from 3.0 up is treated the same. Only 2.1, 2.2 and this branch carry
              // the angle across.
              ROI convertedRoi = SYMENIAToolFactory.CreateToolRoi(toolType, true);
              if (convertedRoi == null)
                  return false;
              convertedRoi.Alpha = ToolRoi.Alpha;
              convertedRoi.RifSize = ToolRoi.RifSize;
              convertedRoi.RifCenterLocation = ToolRoi.RifCenterLocation;
              convertedRoi.Type = ToolRoi.Type;
              ToolRoi = convertedRoi;
              return true;
          }
          
          // Reached for versions above 2.0 and below 3.0 other than 2.1 and 2.2.
          return false;
      }
      #endregion
 
      #region Params list - bit mask conversion
      /// <summary>
      /// Builds the persisted included-params mask. Each ParamsList key must exist in
      /// BitParamsTable, or the lookup throws KeyNotFoundException.
      /// </summary>
      protected byte GetBitMaskFromParamsList()
      {
          // Starts with all bits set, so bits not named in ParamsList (64 and 128) are always 1.
          // With only "valPerc" false the mask is 0xFF minus 32, which is 223.
          byte mask = 0xFF;
          // The order of ParamsList does not matter, because each key owns its own bit.
          foreach (KeyValuePair<string, bool> temp in ParamsList)
          {
              if (temp.Value == true)
                  ByteStreamUtilities.MaskSet(ref mask, BitParamsTable[temp.Key]);
              else
                  ByteStreamUtilities.MaskUnSet(ref mask, BitParamsTable[temp.Key]);
          }
          // The result is written as one byte in the 3.0 stream and as decimal text in the 3.0
          // XML.
          return mask;
      }

      /// <summary>
      /// Reverses GetBitMaskFromParamsList for the six known keys. For mask 223, every key is true
      /// except valPerc.
      /// </summary>
      protected void SetParamsListFromBitMask(byte mask)
      {
          // Only keys defined in BitParamsTable are set. Other ParamsList entries keep their
          // current values.
          foreach (string key in BitParamsTable.Keys)
          {
              // The indexer adds a key that is missing from ParamsList instead of throwing.
              ParamsList[key] = ByteStreamUtilities.MaskTest(mask, BitParamsTable[key]);
          }
      }
      #endregion
   }
}
