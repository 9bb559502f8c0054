namespace VisionToolLibrary5
{
    public partial class ControlPanel
    {
        /// <summary>
        /// View kinds a panel puts in _viewType besides the standard view (0). Each of these panels
        /// is the detail view of what it shows, the kind the expert view (1) stands for.
        /// </summary>
        public static class ViewType
        {
            public const int DETAIL_VIEW = 1;
            public const int UserView = DETAIL_VIEW;
            public const int HEADER_FOOTER = DETAIL_VIEW;
            public const int eIndependentApp = DETAIL_VIEW;
        }

        public const int SHOW_TOOL_SETTINGS = ViewType.DETAIL_VIEW;

        /// <summary>
        /// What ParamView.UpdateValue refreshes. Tool calls it with the plain numbers 1, 2, 3 and 6.
        /// </summary>
        public enum UpdateType
        {
            UPDATE_LAYOUT = 0,
            UPDATE_ROI = 1,
            UPDATE_RESULT = 2,
            UPDATE_PARAMS = 3,
            UPDATE_TOOL_NAME = 4,
            UPDATE_CULTURE = 5,
            UPDATE_PRE_RUN_MODE_FLAG = 6,
            UPDATE_INPUT_VIEW = 7
        }

        /// <summary>
        /// Parameter codes of the OCV views (see ParamCodes.cs). Constants, because they label cases
        /// of an int switch.
        /// </summary>
        public static class ParamValueType
        {
            public const int TOOL_NAME = 4;
            public const int NOT_GATE = 26;
            public const int PEAK_MIN_DIST = 44;
            public const int COEFF_PERCENTILE = 45;
            public const int MIN_SIZE_CLUSTER = 46;
            public const int CICLI_DILATION = 47;
            public const int NUM_ISTO = 48;
            public const int UPDATE_SOGLIA_PER_SCARTO_CARATTERE_DEF = 49;
            public const int ADD_INPUT = 50;
            public const int REMOVE_INPUT = 51;
            public const int SOGLIA_PER_SCARTO_CARATTERE = 52;
            public const int SOGLIA_PER_SCARTO_GLOBALE = 53;
            public const int SOGLIA_MANUALE = 54;
        }
    }
}
