/*
 * Carries one parameter edit from a view to its listener: an int code naming the setting, the new
 * value as an object, and an optional text. Ocv.ParamChanged switches on type and converts value
 * to the setting's own type.
 */
namespace VisionToolLibrary5
{
    public class ParamEventArgs
    {
        // Parameter codes of the pattern-match views (see ParamCodes.cs).
        public const int TOOLNAME = 4;
        public const int QUALITYSPEED = 7;
        public const int MINCOUNT = 8;
        public const int MAXCOUNT = 9;
        public const int NCOUNTERMODE = 11;
        public const int FTHR = 15;
        public const int NFEATUREMAX = 16;
        public const int FELECTIONTHRESHOLD = 17;
        public const int FCORRELATIONTHRESHOLD = 18;
        public const int NHARRIS = 19;
        public const int NHARRISMAXMODEL = 20;
        public const int MAXANGLE = 21;
        public const int MINANGLE = 22;
        public const int GRAYINPUT = 50;
        public const int REMOVEGRAYINPUT = 51;

        /// <summary>
        /// Ocv.ParamChanged compares this with ParamView.ParamValueType codes, not only with the
        /// constants above.
        /// </summary>
        public int type;
        public object value;
        public string text;

        /// <summary>
        /// Leaves text null.
        /// </summary>
        public ParamEventArgs(int type, object value)
        {
            this.type = type;
            this.value = value;
        }
        public ParamEventArgs(int type, object value, string text)
        {
            this.type = type;
            this.value = value;
            this.text = text;
        }

    }
}
