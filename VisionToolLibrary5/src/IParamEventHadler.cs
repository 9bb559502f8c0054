namespace VisionToolLibrary5
{
    /// <summary>
    /// Implemented by a tool to take the changes its parameter views send.
    /// </summary>
    public interface IParamEventHadler
    {
        void ParamChanged(object sender, ParamEventArgs pe);
    }
}
