/*
 * Holds the settings and last result of a character-reading tool and refreshes its parameter views
 * when a setting changes. The constructor fixes the tool's type and name and rebuilds the list of
 * result fields it reports. Each setting property stores its value and then calls
 * UpdateParamsViews; the font, read characters and result frame are plain stores that trigger no
 * refresh. ParamChanged handles the not gate itself and hands every other parameter event to
 * NameOrInputChanged.
 */
using System;

namespace VisionToolLibrary5
{
    /// <summary>
    /// The font an OCR tool was taught, as the sensor sends it: FontSize bytes in FontBytestream.
    /// </summary>
    public struct OCRFontData
    {
        public int FontSize;
        public byte[] FontBytestream;
    }

    /// <summary>
    /// Character-reading tool. It binarizes the ROI with brightness thresholds, boxes the characters
    /// within the size and continuity limits and reads them against the taught font. Reading runs on
    /// the sensor; the tool holds the settings and the last result.
    /// </summary>
    public class OcrTool : Tool
    {
        /// <summary>
        /// Only these five brightness fields, the gain and the two strings get explicit defaults;
        /// every other numeric setting starts at zero.
        /// </summary>
        private int brightnessThreshold = 127;
        private int brightnessMaxThreshold = 255;
        private int brightnessMinValue;
        private int brightnessMaxValue = 255;
        /// <summary>
        /// Gain starts at 1, not 0 like the other unset settings.
        /// </summary>
        private int brightnessGain = 1;
        private float brightnessValue;
        private int lightDarkCharacterValue;
        private int charBoxingModeValue;
        private int minCharWidthValue;
        private int maxCharWidthValue;
        private int minCharHeightValue;
        private int maxCharHeightValue;
        private int horContinuityValue;
        private int verContinuityValue;
        /// <summary>
        /// 0 untaught, 1 to be taught on the next run, 2 taught.
        /// </summary>
        private int trainValue;
        /// <summary>
        /// Starts empty rather than null, so reading TrainString or ReadCharsString before anything
        /// is set yields "".
        /// </summary>
        private string trainString = "";
        /// <summary>
        /// Until FontData is set, this is the default struct: FontSize is 0 and FontBytestream is
        /// null.
        /// </summary>
        private OCRFontData fontData;
        private string readCharsString = "";
        /// <summary>
        /// Null until ResultFrame is assigned.
        /// </summary>
        private ToolFrame resultFrame;

        /// <summary>
        /// AdjustableFlags names only four of these fields, Threshold, LightDarkCharacterValue,
        /// CharBoxingModeValue and TrainValue, plus Roi_Adjustable, which is not one of them; the
        /// others appear in no list here.
        /// </summary>
        protected bool Threshold_Adjustable;
        protected bool MaxThreshold_Adjustable;
        protected bool Gain_Adjustable;
        protected bool MinValue_Adjustable;
        protected bool MaxValue_Adjustable;
        protected bool LightDarkCharacterValue_Adjustable;
        protected bool CharBoxingModeValue_Adjustable;
        protected bool MinCharWidthValue_Adjustable;
        protected bool MaxCharWidthValue_Adjustable;
        protected bool MinCharHeightValue_Adjustable;
        protected bool MaxCharHeightValue_Adjustable;
        protected bool HorContinuityValue_Adjustable;
        protected bool VerContinuityValue_Adjustable;
        protected bool TrainValue_Adjustable;

        /// <summary>
        /// The base constructor runs first, so the values set here replace whatever it set.
        /// </summary>
        public OcrTool()
            : base()
        {
            toolType = WPFResourceLibrary.Shared.ToolType.OCR;
            multipleViewFlag = true;
            _toolName = "OcrTool";
            // Cleared before adding so the list holds exactly these five entries, whatever the
            // base constructor put in it.
            resultStringParameterList.Clear();
            resultStringParameterList.Add("toolName", true);
            resultStringParameterList.Add("logicResult", true);
            resultStringParameterList.Add("ROI_X", true);
            resultStringParameterList.Add("ROI_Y", true);
            resultStringParameterList.Add("ROI_alpha", true);
        }

        public override string[] AdjustableFlags
        {
            get
            {
                // A new array is built on each call, so a caller changing it does not change what
                // the next call returns.
                return new string[] { "Roi_Adjustable", "Threshold_Adjustable", "LightDarkCharacterValue_Adjustable",
                    "CharBoxingModeValue_Adjustable", "TrainValue_Adjustable" };
            }
        }

        #region Variables Set/Get
        public float BrightnessValue
        {
            get { return brightnessValue; }
            // The view refresh runs after the field is stored, so it sees the new value; it runs
            // even if the value did not change.
            set { brightnessValue = value; UpdateParamsViews(); }
        }

        public int BrightnessThreshold
        {
            get { return brightnessThreshold; }
            set { brightnessThreshold = value; UpdateParamsViews(); }
        }

        public int BrightnessMaxThreshold
        {
            get { return brightnessMaxThreshold; }
            set { brightnessMaxThreshold = value; UpdateParamsViews(); }
        }

        public int BrightnessGain
        {
            get { return brightnessGain; }
            set { brightnessGain = value; UpdateParamsViews(); }
        }

        public int BrightnessMinValue
        {
            get { return brightnessMinValue; }
            set { brightnessMinValue = value; UpdateParamsViews(); }
        }

        public int BrightnessMaxValue
        {
            get { return brightnessMaxValue; }
            set { brightnessMaxValue = value; UpdateParamsViews(); }
        }

        /// <summary>
        /// Whether the characters are lighter or darker than the background.
        /// </summary>
        public int LightDarkCharacterValue
        {
            get { return lightDarkCharacterValue; }
            set { lightDarkCharacterValue = value; UpdateParamsViews(); }
        }

        public int CharBoxingModeValue
        {
            get { return charBoxingModeValue; }
            set { charBoxingModeValue = value; UpdateParamsViews(); }
        }

        public int MinCharWidthValue
        {
            get { return minCharWidthValue; }
            set { minCharWidthValue = value; UpdateParamsViews(); }
        }

        public int MaxCharWidthValue
        {
            get { return maxCharWidthValue; }
            set { maxCharWidthValue = value; UpdateParamsViews(); }
        }

        public int MinCharHeightValue
        {
            get { return minCharHeightValue; }
            set { minCharHeightValue = value; UpdateParamsViews(); }
        }

        public int MaxCharHeightValue
        {
            get { return maxCharHeightValue; }
            set { maxCharHeightValue = value; UpdateParamsViews(); }
        }

        public int HorContinuityValue
        {
            get { return horContinuityValue; }
            set { horContinuityValue = value; UpdateParamsViews(); }
        }

        public int VerContinuityValue
        {
            get { return verContinuityValue; }
            set { verContinuityValue = value; UpdateParamsViews(); }
        }

        /// <summary>
        /// No range check: any int is stored, not only the three codes on the field.
        /// </summary>
        public int TrainValue
        {
            get { return trainValue; }
            set { trainValue = value; UpdateParamsViews(); }
        }

        /// <summary>
        /// The characters the font is taught with.
        /// </summary>
        public string TrainString
        {
            get { return trainString; }
            set { trainString = value; UpdateParamsViews(); }
        }

        /// <summary>
        /// The getter returns a copy of the struct, but the copy shares the same byte array, so
        /// writing into FontBytestream changes the stored font.
        /// </summary>
        public OCRFontData FontData
        {
            get { return fontData; }
            // Unlike the settings, the font, read characters and result frame setters do not
            // refresh the parameter views.
            set { fontData = value; }
        }

        /// <summary>
        /// The characters read in the last run.
        /// </summary>
        public string ReadCharsString
        {
            get { return readCharsString; }
            set { readCharsString = value; }
        }

        /// <summary>
        /// The binarized ROI of the last run, one palette index per pixel.
        /// </summary>
        public ToolFrame ResultFrame
        {
            get { return resultFrame; }
            set { resultFrame = value; }
        }
        #endregion

        /// <summary>
        /// Returns an empty string rather than any name or setting of the tool.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Takes a rename, the not gate and the inputs (ParamEventType codes) and tells the
        /// listeners.
        /// </summary>
        public override void ParamChanged(object sender, ParamEventArgs pe)
        {
            // Convert.ToBoolean turns a numeric value of 0 into false and any other number into
            // true; a string must read True or False.
            if (pe.type == (int)ParamEventType.NotGate)
            {
                NotGate = Convert.ToBoolean(pe.value);
                // The stored result was produced under the old gate setting, so listeners are told
                // to invalidate it.
                ActivateToolEvent(new ToolEventArgs(ToolEventTypes.InvalidateResult, null));
            }
            else
                NameOrInputChanged(pe);
        }
    }
}
