/*
 * Wraps an output signal mode as a logical tool with no inputs. The tool takes its name from the
 * mode, and it turns an integer result into a boolean Result.
 */
namespace VisionToolLibrary5
{
    /// <summary>
    /// this class represents the logical tool in charge to show the MODE of the output signal.
    /// </summary>
    public class LogicalOutputMode : LogicalTool
    {
        //the mode of this output pin
        protected OUTPUT_MODES _mode;

        /// <summary>
        /// With both the minimum and maximum input counts at zero, this tool can take no upstream
        /// connections. Its name comes from GetModeName, so BUSY_READY gives the name "BUSYREADY".
        /// </summary>
        public LogicalOutputMode(OUTPUT_MODES mode)
        {
            this.toolType = WPFResourceLibrary.Shared.ToolType.LOGICALOUTPUTMODE;
            this.multipleViewFlag = false;
            this._mode = mode;
            this._toolName = GetModeName(mode);
            this.maxNumberOfInputs = 0;
            this.minNumberOfInputs = 0;
        }

        public OUTPUT_MODES MODE
        {
            get { return _mode; }
        }

        public override int IntResult
        {
            get
            {
                return this.intResult;
            }
            // Only the exact value 1 sets Result to true. Every other value, such as 0, 2 or -1,
            // sets it to false.
            set
            {
                this.intResult = value;
                if (this.intResult == 1)
                    this.Result = true;
                else
                    this.Result = false;
            }
        }

        public override void ParamChanged(object sender, ParamEventArgs pe)
        {
            int c = pe.type;
        }

        #region static functions
        /// <summary>
        /// Maps each of the three listed modes to a fixed name. Any other mode gets an empty name.
        /// </summary>
        public static string GetModeName(OUTPUT_MODES mode)
        {
            switch (mode)
            {
                case OUTPUT_MODES.BUSY_READY:
                    return "BUSYREADY";
                case OUTPUT_MODES.ERROR:
                    return "ERROR";
                case OUTPUT_MODES.TOGGLE:
                    return "TOGGLE";
                default:
                    return "";
            }
        }
        #endregion
    }
}
