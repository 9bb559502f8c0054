namespace VisionToolLibrary5
{
    /// <summary>
    /// Implemented by a tool to follow the changes of its own region and of its external region.
    /// </summary>
    public interface IRoiEventHandler
    {
        void RoiChanged(object sender, ROIEventArgs re);
        void ExternalRoiChanged(object sender, ROIEventArgs re);
    }
}
