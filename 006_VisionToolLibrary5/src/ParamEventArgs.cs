namespace VisionToolLibrary5
{
    /// <summary>
    /// Carries one change from a parameter view. type is a ParamView.ParamValueType code, and value
    /// is converted by whoever receives it.
    /// </summary>
    public class ParamEventArgs
    {
        public int type;
        public object value;
        public string text;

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
