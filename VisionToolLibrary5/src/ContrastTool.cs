/*
 * Holds a contrast tool's measured value and its settings: threshold, maximum threshold, gain and
 * gain bounds. It also carries ROI coordinates, type and NotGate, which come from the base Tool.
 * Property setters store a value and then ask each non-null entry of _toolParams to refresh, so
 * code that assigns through a property keeps the parameter views in step. ParamChanged handles
 * incoming ParamEventArgs differently. It writes backing fields or base members directly and
 * raises a tool event instead of refreshing the parameter views. Only the ROI view is told about
 * coordinate changes. ToString only prints the state to the console.
 */
using System;
using VisionToolLibrary5;
using WPFResourceLibrary.Shared;

namespace VisionToolLibrary5
{
    /// <summary>
    /// Contrast inspection on the ROI. Defaults are threshold 0.5, maximum threshold 1 and gain 1,
    /// with gain bounds 0 to 10.
    /// </summary>
    public class ContrastTool : Tool
    {
        /// <summary>
        /// Holds the measured contrast. It has no initializer, so it reads 0 until ContrastValue is
        /// set.
        /// </summary>
        private float contrastValue;
        private float contrastThreshold = 0.5f;
        private float maxContrastThreshold = 1f;
        private float contrastGain = 1f;
        private int contrastGainMax = 10;
        private int contrastGainMin;
        /// <summary>
        /// Of these five flags, only Threshold_Adjustable and Gain_Adjustable appear in
        /// AdjustableFlags.
        /// </summary>
        protected bool Threshold_Adjustable;
        protected bool MaxThreshold_Adjustable;
        protected bool Gain_Adjustable;
        protected bool MaxValue_Adjustable;
        protected bool MinValue_Adjustable;

        /// <summary>
        /// Relies on the base parameterless constructor, which has run by the time this body
        /// starts.
        /// </summary>
        public ContrastTool()
        {
            toolType = ToolType.Contrast_Tool;
            // A new tool starts with this name until a TOOL_NAME change replaces it.
            _toolName = "ContrastTool";
            multipleViewFlag = false;
            // Clearing first drops any keys the base constructor added, leaving exactly these six,
            // with valPerc as the tool-specific entry.
            resultStringParameterList.Clear();
            resultStringParameterList.Add("toolName", true);
            resultStringParameterList.Add("logicResult", true);
            resultStringParameterList.Add("ROI_X", true);
            resultStringParameterList.Add("ROI_Y", true);
            resultStringParameterList.Add("ROI_alpha", true);
            resultStringParameterList.Add("valPerc", true);
        }

        /// <summary>
        /// Builds the same six result keys as the parameterless constructor, so a change to one
        /// list must be made in both.
        /// </summary>
        public ContrastTool(ROI roi, ParamView[] contrastParams)
            : base(roi, contrastParams)
        {
            toolType = ToolType.Contrast_Tool;
            _toolName = "ContrastTool";
            multipleViewFlag = false;
            resultStringParameterList.Clear();
            resultStringParameterList.Add("toolName", true);
            resultStringParameterList.Add("logicResult", true);
            resultStringParameterList.Add("ROI_X", true);
            resultStringParameterList.Add("ROI_Y", true);
            resultStringParameterList.Add("ROI_alpha", true);
            resultStringParameterList.Add("valPerc", true);

        }



        /// <summary>
        /// A new array is built on each read. The names must match the protected bool fields, and
        /// Roi_Adjustable comes from the base.
        /// </summary>
        public override string[] AdjustableFlags
        {
            get { return new string[] { "Roi_Adjustable", "Threshold_Adjustable", "Gain_Adjustable" }; }
        }

        /// <summary>
        /// The measured value refreshes views with code 2. The settings below use code 3.
        /// </summary>
        public float ContrastValue
        {
            get { return contrastValue; }

            set
            {
                contrastValue = value;
                // Null entries are skipped, but a null _toolParams array would make foreach throw
                // NullReferenceException.
                foreach (ParamView m in _toolParams)
                {
                    if (m != null)
                    {
                        m.UpdateValue(2);
                    }
                }
            }
        }

        public float ContrastGain
        {
            get { return contrastGain; }

            set
            {
                // The value is stored as given and every non-null view is refreshed, even when the
                // value is unchanged.
                contrastGain = value;
                foreach (ParamView m in _toolParams)
                {
                    if (m != null)
                    {
                        m.UpdateValue(3);
                    }
                }
            }
        }

        public int ContrastGainMax
        {
            get { return contrastGainMax; }

            set
            {
                contrastGainMax = value;
                foreach (ParamView m in _toolParams)
                {
                    if (m != null)
                    {
                        m.UpdateValue(3);
                    }
                }
            }
        }

        public int ContrastGainMin
        {
            get { return contrastGainMin; }

            set
            {
                contrastGainMin = value;
                foreach (ParamView m in _toolParams)
                {
                    if (m != null)
                    {
                        m.UpdateValue(3);
                    }
                }
            }
        }

        public float ContrastThreshold
        {
            get { return contrastThreshold; }

            set
            {
                contrastThreshold = value;
                foreach (ParamView m in _toolParams)
                {
                    if (m != null)
                    {
                        m.UpdateValue(3);
                    }
                }
            }
        }

        public float MaxContrastThreshold
        {
            get { return maxContrastThreshold; }

            set
            {
                maxContrastThreshold = value;
                foreach (ParamView m in _toolParams)
                {
                    if (m != null)
                    {
                        m.UpdateValue(3);
                    }
                }
            }
        }

        public override string ToString()
        {
            Console.WriteLine("--------------Contrast tool------------------");
            Console.WriteLine("Roi: " + xRoi + " " + yRoi + " " + wRoi + " " + hRoi);
            Console.WriteLine("Value: " + contrastValue);
            Console.WriteLine("Threshold: " + contrastThreshold);
            Console.WriteLine("Gain: " + contrastGain);
            Console.WriteLine("Gain max: " + contrastGainMax);
            Console.WriteLine("Gain min: " + contrastGainMin);
            Console.WriteLine("---------------------------------------------");
            return "";
        }

        /// <summary>
        /// THRESHOLD, GAIN, TYPE_CHANGE, NOT_GATE and MAX_THRESHOLD return without an event when
        /// the value is unchanged. Repeated echoes from the views therefore raise nothing.
        /// </summary>
        public override void ParamChanged(Object sender, ParamEventArgs pe)
        {
            // Any pe.type not listed falls to the default case and is ignored without an event.
            switch (pe.type)
            {
                // Coordinates go through ToString and Int32.Parse, so any value printing as a
                // whole number works. A value such as "12.5" throws FormatException.
                case (int)(ParamChange.X_CHANGE):
                    // A null pe.value throws NullReferenceException at ToString before Int32.Parse
                    // runs.
                    xRoi = Int32.Parse(pe.value.ToString());
                    // The ROI view is told (code 1) before the event, so listeners see the moved
                    // ROI.
                    _toolRoi.UpdateValue(1);
                    // Each of the four coordinate cases raises ACTION_ROI_NEW with a null payload,
                    // so listeners read the new geometry from the tool.
                    ToolEventArgs xNewEventArgs = new ToolEventArgs((int)ToolPropertyChanged.ACTION_ROI_NEW, null);
                    ActivateToolEvent(xNewEventArgs);
                    break;
                case (int)(ParamChange.Y_CHANGE):
                    yRoi = Int32.Parse(pe.value.ToString());
                    _toolRoi.UpdateValue(1);
                    ToolEventArgs yNewEventArgs = new ToolEventArgs((int)ToolPropertyChanged.ACTION_ROI_NEW, null);
                    ActivateToolEvent(yNewEventArgs);
                    break;
                case (int)(ParamChange.W_CHANGE):
                    wRoi = Int32.Parse(pe.value.ToString());
                    _toolRoi.UpdateValue(1);
                    ToolEventArgs wNewEventArgs = new ToolEventArgs((int)ToolPropertyChanged.ACTION_ROI_NEW, null);
                    ActivateToolEvent(wNewEventArgs);
                    break;
                case (int)(ParamChange.H_CHANGE):
                    hRoi = Int32.Parse(pe.value.ToString());
                    _toolRoi.UpdateValue(1);
                    ToolEventArgs hNewEventArgs = new ToolEventArgs((int)ToolPropertyChanged.ACTION_ROI_NEW, null);
                    ActivateToolEvent(hNewEventArgs);
                    break;
                case (int)(ParamChange.TOOL_NAME):
                    // The old name is captured before the assignment so the event carries it,
                    // letting listeners find entries still keyed by that name.
                    string oldName = ToolName;
                    // The string cast lets null through and throws InvalidCastException for any
                    // other type.
                    ToolName = (string)pe.value;
                    ToolEventArgs nameeventArgs = new ToolEventArgs((int)ToolPropertyChanged.ACTION_TOOL_NAME, oldName);
                    ActivateToolEvent(nameeventArgs);
                    break;
                case (int)(ParamChange.THRESHOLD):
                    // The (float) cast unboxes only a boxed float. A boxed double throws
                    // InvalidCastException. The comparison is exact float equality.
                    if (contrastThreshold == (float)pe.value)
                        return;
                    // The value is unboxed a second time here. For example, a boxed 0.7f against
                    // the default 0.5f differs, so 0.7 is stored and sent as the event payload.
                    contrastThreshold = (float)pe.value;
                    ToolEventArgs thresholdEventArgs = new ToolEventArgs((int)ToolPropertyChanged.ACTION_PARAM_RESULT, contrastThreshold);
                    ActivateToolEvent(thresholdEventArgs);
                    break;
                case (int)(ParamChange.GAIN):
                    // Convert.ToSingle accepts int, double or numeric strings, unlike the
                    // THRESHOLD case.
                    if (contrastGain == Convert.ToSingle(pe.value))
                        return;
                    // Example: a boxed int 2 against the default gain 1f becomes 2f, so the gain
                    // is stored and an event is raised. A second 2 then returns early.
                    contrastGain = Convert.ToSingle(pe.value);
                    ToolEventArgs gainEventArgs = new ToolEventArgs((int)ToolPropertyChanged.ACTION_PARAM_RESULT, contrastGain);
                    ActivateToolEvent(gainEventArgs);
                    break;
                case (int)(ParamChange.TYPE_CHANGE):
                    // The int cast unboxes only a boxed int. Any other type throws
                    // InvalidCastException before the comparison.
                    int newType = (int)pe.value;
                    if (newType == _toolRoi.Type)
                        return;
                    // The type is written straight to the ROI. Unlike the coordinate cases, no
                    // UpdateValue(1) is sent to the ROI view.
                    _toolRoi.Type = newType;
                    // The event payload carries the new type, unlike the coordinate events.
                    ToolEventArgs typeNewEventArgs = new ToolEventArgs((int)ToolPropertyChanged.ACTION_ROI_TYPE_NEW, newType);
                    ActivateToolEvent(typeNewEventArgs);
                    break;
                // Only the event is raised, with a null payload. No threshold is changed here.
                case (int)ParamChange.AUTO_THRESHOLD:
                    ToolEventArgs autothresholdEventArgs = new ToolEventArgs((int)ToolPropertyChanged.ACTION_AUTO_THRESHOLD, null);
                    ActivateToolEvent(autothresholdEventArgs);
                    break;
                case (int)(ParamChange.NOT_GATE):
                    // Convert.ToBoolean accepts a bool or the strings "True" and "False".
                    if (NotGate.Equals(Convert.ToBoolean(pe.value)))
                        return;
                    // NotGate belongs to the base. The event has a null payload, so listeners read
                    // the new gate state from the tool.
                    NotGate = Convert.ToBoolean(pe.value);
                    ToolEventArgs notGateEventArgs = new ToolEventArgs((int)ToolPropertyChanged.ACTION_GATE_NOT, null);
                    ActivateToolEvent(notGateEventArgs);
                    break;
                case (int)(ParamChange.MAX_THRESHOLD):
                    // The same float unboxing rule as THRESHOLD applies. A boxed 1f against the
                    // default maximum of 1 returns with no event.
                    if (maxContrastThreshold == (float)pe.value)
                        return;
                    maxContrastThreshold = (float)pe.value;
                    ToolEventArgs maxthresholdEventArgs = new ToolEventArgs((int)ToolPropertyChanged.ACTION_PARAM_RESULT, maxContrastThreshold);
                    ActivateToolEvent(maxthresholdEventArgs);
                    break;
                case (int)ParamChange.INPUT_ADDED:
                    // Adding an input goes through the base AddInput. Its bool result is ignored,
                    // and the event is raised either way.
                    string inputName = Convert.ToString(pe.value);
                    AddInput(inputName);
                    ToolEventArgs inputAddedEventArgs = new ToolEventArgs((int)ToolPropertyChanged.ACTION_INPUT_ADDED, null);
                    ActivateToolEvent(inputAddedEventArgs);
                    break;
                case (int)ParamChange.INPUT_REMOVED:
                    string inputRemoved = Convert.ToString(pe.value);
                    RemoveInput(inputRemoved);
                    // A removal raises the same ACTION_INPUT_ADDED code as an addition, with a
                    // null payload, and the RemoveInput result is not checked.
                    ToolEventArgs inputRemovedEventArgs = new ToolEventArgs((int)ToolPropertyChanged.ACTION_INPUT_ADDED, null);
                    ActivateToolEvent(inputRemovedEventArgs);
                    break;
                default:
                    break;
            }
        }
    }
}
