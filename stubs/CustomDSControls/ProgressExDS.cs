// Stand-in for ProgressExDS of the outside CustomDSControls library: the same progress bar as the
// ProgressEx stand-in, with the same members (PercentageDrawingMode included).
namespace CustomDSControls
{
    public class ProgressExDS : global::ProgressEx.ProgressEx
    {
    }
}
