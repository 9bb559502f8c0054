namespace VisionToolLibrary5
{
    /// <summary>
    /// A view of a tool: it tells the tool what the user changed through ParamEvent.
    /// </summary>
    public interface IToolObserver
    {
        event ParamView.ParamEventHandler ParamEvent;
        void ActivateParamEvent(ParamEventArgs paramArgs);
    }
}
