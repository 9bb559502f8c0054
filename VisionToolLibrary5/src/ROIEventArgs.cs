using System;

namespace VisionToolLibrary5
{
    /// <summary>
    /// Carries what happened to a region on the canvas. _eventType is 0 for a move or resize, 1 when
    /// the region gains the focus, 2 when editing is asked for (double click), 3 when the focus is lost
    /// and ROI.END_EDIT when a drag ends.
    /// </summary>
    public class ROIEventArgs : EventArgs
    {
        public int _eventType;

        public ROIEventArgs(int eventType)
        {
            _eventType = eventType;
        }
    }
}
