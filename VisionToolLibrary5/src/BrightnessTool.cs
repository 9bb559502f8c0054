/*
 * Holds the thresholds, limits, gain and measured value of a brightness check, and turns parameter
 * edits into tool events. The public setters store a value and refresh every non-null parameter
 * view. ParamChanged applies edits coming from those views and raises the matching event:
 * RoiChanged, NameChanged, ThresholdChanged, RoiTypeChanged, ParameterChanged, InvalidateResult or
 * InputChanged. The threshold, limit, ROI type and NotGate cases return without an event when the
 * value is unchanged. The ROI position and size, gain and input cases always raise one.
 */
using System;

namespace VisionToolLibrary5
{
	public class BrightnessTool : Tool
	{
        /// <summary>
        /// Defaults are a threshold of 127, a maximum threshold of 255, a value range from 0 (the
        /// field default) to 255, and a gain of 1.
        /// </summary>
        int brightnessThreshold = 127;
        int brightnessMaxThreshold = 255;
        int brightnessMinValue;
        int brightnessMaxValue = 255;
        int brightnessGain = 1;
        /// <summary>
        /// Last measured brightness. It is a float, and its setter logs it rounded to an integer.
        /// </summary>
        float brightnessValue;
        protected bool Threshold_Adjustable;
        protected bool MaxThreshold_Adjustable;
        protected bool Gain_Adjustable;
        protected bool GreyValue_Adjustable;
        protected bool MaxValue_Adjustable;
		
		/// <summary>
		/// Reports the tool name, the logic result, the ROI position and angle, and valPerc.
		/// Clearing first leaves only these keys in the list.
		/// </summary>
		public BrightnessTool() : base()
		{
            toolType = WPFResourceLibrary.Shared.ToolType.Brightness;
            base.multipleViewFlag = true;
			_toolName = "BrightnessTool";
            resultStringParameterList.Clear();
            resultStringParameterList.Add("toolName", true);
            resultStringParameterList.Add("logicResult", true);
            resultStringParameterList.Add("ROI_X", true);
            resultStringParameterList.Add("ROI_Y", true);
            resultStringParameterList.Add("ROI_alpha", true);
            resultStringParameterList.Add("valPerc", true);
		}

        /// <summary>
        /// Uses the same tool type and result fields as the parameterless constructor, built around
        /// an existing ROI and parameter views handed to the base constructor.
        /// </summary>
        public BrightnessTool(ROI roi, ParamView[] brightnessParams)
            : base(roi, brightnessParams)
        {
            toolType = WPFResourceLibrary.Shared.ToolType.Brightness;
            base.multipleViewFlag = true;
            _toolName = "BrightnessTool";
            resultStringParameterList.Clear();
            resultStringParameterList.Add("toolName", true);
            resultStringParameterList.Add("logicResult", true);
            resultStringParameterList.Add("ROI_X", true);
            resultStringParameterList.Add("ROI_Y", true);
            resultStringParameterList.Add("ROI_alpha", true);
            resultStringParameterList.Add("valPerc", true);
        }
        /// <summary>
        /// Returns the same three names whatever the tool's state or settings.
        /// </summary>
        public override string[] AdjustableFlags
        {
            get
            {
                return new string[] { "Roi_Adjustable", "Threshold_Adjustable", 
                "GreyValue_Adjustable" };
            }
        }

        #region Variables Set/Get
        /// <summary>
        /// Unlike the other setters, this one also writes the value to the console. Convert.ToInt32
        /// rounds it to the nearest integer, so 127.6 prints as 128.
        /// </summary>
        public float BrightnessValue
        {
            get { return brightnessValue; }
            set { brightnessValue = value;
                Console.WriteLine("VALORE BRIGHTNESS: " + Convert.ToInt32(brightnessValue)); 
                foreach (ParamView view in _toolParams)
                { 
                    if (view != null) view.UpdateValue(3);
                }
            }
        }
        /// <summary>
        /// This setter and the ones below refresh the views with UpdateValue(3) but raise no tool
        /// event. Events come only from ParamChanged.
        /// </summary>
        public int BrightnessThreshold
        {
            get { return brightnessThreshold; }
            set { brightnessThreshold = value;
                foreach (ParamView view in _toolParams)
                { if (view != null) view.UpdateValue(3); }
            }
        }

        public int BrightnessMaxThreshold
        {
            get { return brightnessMaxThreshold; }
            set
            {
                brightnessMaxThreshold = value;
                foreach (ParamView view in _toolParams)
                { if (view != null) view.UpdateValue(3); }
            }
        }


        public int BrightnessGain
        {
            get { return brightnessGain; }
            set { brightnessGain = value;
                foreach (ParamView view in _toolParams)
                { if (view != null) view.UpdateValue(3); }
            }
        }
        public int BrightnessMinValue
        {
            get { return brightnessMinValue; }
            set { brightnessMinValue = value; 
                foreach (ParamView view in _toolParams)
                { if (view != null) view.UpdateValue(3); }
            }
        } 
        public int BrightnessMaxValue
        {
            get { return brightnessMaxValue; } 
            set { brightnessMaxValue = value;
                foreach (ParamView view in _toolParams)
                { if (view != null) view.UpdateValue(3); }
            }
        }
        #endregion

		/// <summary>
		/// Writes the ROI rectangle and the settings to the console, then returns an empty string.
		/// </summary>
		public override string ToString()
		{
            Console.WriteLine("--------------Brightness tool------------------");
            Console.WriteLine("Roi: " + xRoi + " " + yRoi + " " + wRoi + " " + hRoi);
            Console.WriteLine ("Value: " + brightnessValue);
            Console.WriteLine ("Threshold: " + brightnessThreshold);
            Console.WriteLine("Gain: " + brightnessGain);
            Console.WriteLine("Gain max: " + brightnessMaxValue);
            Console.WriteLine("Gain min: " + brightnessMinValue);
            Console.WriteLine("---------------------------------------------");
			return "";
		}

        /// <summary>
        /// Applies an edit from a parameter view and raises the matching tool event. Event types
        /// not listed here are ignored.
        /// </summary>
        public override void ParamChanged(Object sender, ParamEventArgs pe)
        {
            switch ((ParamEventType)pe.type)
            {
                case ParamEventType.RoiPositionX:   //set Roi X position
                    // Parsing the text form of pe.value accepts a boxed int or a numeric string.
                    // Other text throws FormatException before any event is raised.
                    xRoi = int.Parse(pe.value.ToString());   
                    _toolRoi.UpdateValue((int)ParamEventType.RoiDimension);//Update view
                    ToolEventArgs e0 = new ToolEventArgs(ToolEventTypes.RoiChanged, null);
                    ActivateToolEvent(e0);          //Trigger RoiChanged Event on Tool
                    break;
                case ParamEventType.RoiPositionY:   //set Roi Y position
                   yRoi = int.Parse(pe.value.ToString()); 
                    _toolRoi.UpdateValue((int)ParamEventType.RoiDimension);//Update view
                    ToolEventArgs e1 = new ToolEventArgs(ToolEventTypes.RoiChanged, null);      
                    ActivateToolEvent(e1);          //Trigger RoiChanged Event on Tool
                    break;
                case ParamEventType.RoiWidth:       //set Roi Width 
                    wRoi = int.Parse(pe.value.ToString()); 
                    _toolRoi.UpdateValue((int)ParamEventType.RoiDimension);//Update view
                    ToolEventArgs e2 = new ToolEventArgs(ToolEventTypes.RoiChanged, null);
                    ActivateToolEvent(e2);          //Trigger RoiChanged Event on Tool
                    break;
                case ParamEventType.RoiHeight:      //set Roi Height
                    hRoi = int.Parse(pe.value.ToString()); 
                    _toolRoi.UpdateValue((int)ParamEventType.RoiDimension);//Update view
                    ToolEventArgs e3 = new ToolEventArgs(ToolEventTypes.RoiChanged, null);
                    ActivateToolEvent(e3);          //Trigger RoiChanged Event on Tool
                    break;
                case ParamEventType.ToolName:       //set Tool Name
                    string prec0 = ToolName;
                    ToolName = (string)pe.value;       //set Name
                    ToolEventArgs e4 = new ToolEventArgs(ToolEventTypes.NameChanged, prec0);     
                    ActivateToolEvent(e4);          //Trigger NameChanged Event on Tool
                    break;
                case ParamEventType.BrightnessThreshold:   //Change the brightness tool threshold
                    // Unlike the ROI cases, this cast unboxes pe.value directly, so it must be a
                    // boxed int; a string or another numeric type throws InvalidCastException.
                    // Sending the current threshold again raises nothing.
                    if (brightnessThreshold == ((int)pe.value))  
                    {
                        break;
                    }
                    brightnessThreshold = (int)pe.value; //val 
                    // The event argument is the new threshold. The min, max and max-threshold
                    // cases below pass their own new value the same way, under the same event
                    // type.
                    ToolEventArgs e5 = new ToolEventArgs(ToolEventTypes.ThresholdChanged, brightnessThreshold); 
                    ActivateToolEvent(e5);
                    break;
                case ParamEventType.BrightnessMinValue:
                    if (brightnessMinValue == ((int)pe.value))
                    {
                        break;
                    }
                    brightnessMinValue = (int)pe.value; 
                    ToolEventArgs e7 = new ToolEventArgs(ToolEventTypes.ThresholdChanged, brightnessMinValue);
                    ActivateToolEvent(e7);
                    break;
                case ParamEventType.BrightnessMaxValue:
                    if (brightnessMaxValue == ((int)pe.value))
                    {
                        break;
                    }
                    brightnessMaxValue = (int)pe.value; 
                    ToolEventArgs e8 = new ToolEventArgs(ToolEventTypes.ThresholdChanged, brightnessMaxValue);
                    ActivateToolEvent(e8);
                    break;
                case ParamEventType.RoiType:
                    int val1 = (int)pe.value;
                    // The new type is written to the ROI object, not to a field of the tool. Only
                    // a real change raises RoiTypeChanged, which carries the new type.
                    if (val1 == _toolRoi.Type)
                    {
                        break;
                    }
                    _toolRoi.Type = val1;
                    ToolEventArgs e6 = new ToolEventArgs(ToolEventTypes.RoiTypeChanged, val1);
                    ActivateToolEvent(e6);          //Trigger RoiTypeChanged Event on Tool
                    break;
                // The gain is stored here, then ParameterChanged is raised.
                case ParamEventType.BrightnessGain:
                    // There is no equality check here, so sending the same gain again still raises
                    // ParameterChanged.
                    brightnessGain = (int)pe.value;
                    ToolEventArgs e9 = new ToolEventArgs(ToolEventTypes.ParameterChanged, null);
                    ActivateToolEvent(e9);          //Trigger ParameterChanged Event on Tool
                    break;

                case ParamEventType.NotGate:
                    // Convert.ToBoolean accepts a bool, a number (non-zero is true) or the text
                    // "True"/"False". An unchanged value returns early, and a change raises
                    // InvalidateResult.
                    if (NotGate.Equals(Convert.ToBoolean(pe.value)))
                    {
                        break;
                    }
                    NotGate = Convert.ToBoolean(pe.value);
                    ToolEventArgs e10 = new ToolEventArgs(ToolEventTypes.InvalidateResult, null);
                    ActivateToolEvent(e10);
                    break;
                case ParamEventType.BrightnessMaxThreshold:
                    if (brightnessMaxThreshold == ((int)pe.value))
                    {
                        break;
                    }
                    brightnessMaxThreshold = (int)pe.value; //val  
                    ToolEventArgs e11 = new ToolEventArgs(ToolEventTypes.ThresholdChanged, brightnessMaxThreshold);
                    ActivateToolEvent(e11);
                    break;

                case ParamEventType.InputChanged:       //input added 
                    // Inputs are identified by the string form of pe.value, both when added and
                    // when removed.
                    string input = Convert.ToString(pe.value);
                    AddInput(input);
                    ToolEventArgs e50 = new ToolEventArgs(ToolEventTypes.InputChanged, null);
                    ActivateToolEvent(e50);    //Trigger InputChanged Event on Tool
                    break;
                case ParamEventType.RemoveInput:        //Remove input
                    string inputDel = Convert.ToString(pe.value);
                    RemoveInput(inputDel);
                    ToolEventArgs e51 = new ToolEventArgs(ToolEventTypes.InputChanged, null);
                    ActivateToolEvent(e51);    //Trigger InputChanged Event on Tool
                    break;
			}
        }
	}
}
