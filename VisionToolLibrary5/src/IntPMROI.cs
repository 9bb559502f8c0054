namespace VisionToolLibrary5
{
    /// <summary>
    /// The taught pattern of a match tool, inside its search region. It is not turned by hand and
    /// draws no results of its own: the search region (PMRoi, SVEPMRoi, SMRoi) shows them.
    /// </summary>
    public class IntPMROI : ROI
    {
        public IntPMROI()
            : base(false)
        {
            _drawBackground = false;
        }

        protected override void UpdateToolResults()
        {
        }
    }
}
