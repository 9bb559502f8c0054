using CustomSteps;
using VisionToolLibrary5;
using WPFResourceLibrary.Shared;

namespace LayoutEFbis
{
    /// <summary>
    /// Builds the parameter views of a tool kind: standard, expert and detail view, null where the
    /// kind has none.
    /// </summary>
    internal static class ParamViewFactory
    {
        public static ParamView[] CreateParamView(ToolType toolType)
        {
            ParamView[] views = new ParamView[3];
            switch (toolType)
            {
                case ToolType.EDGECOUNT:
                    views[0] = new EdgeCountParams();
                    break;
                case ToolType.SHAPEMATCHCOUNTER:
                    views[0] = new SMCounterParams();
                    break;
                case ToolType.SHAPEMATCHQUALITY:
                    views[0] = new SMQualityParams();
                    break;
            }
            return views;
        }
    }
}
