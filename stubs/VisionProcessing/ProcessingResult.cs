// Stand-in for the result codes of the outside VisionProcessing library: the code a tool's
// result carries when the part passes (0, as the tools' own IntResult == 0 tests read it).
namespace VisionProcessing
{
    public enum ProcessingResult
    {
        PASS = 0
    }
}
