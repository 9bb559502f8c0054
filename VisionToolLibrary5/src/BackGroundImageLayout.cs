using System.Windows.Forms;

namespace VisionToolLibrary5
{
    /// <summary>
    /// How the image panel lays out its background image (ToolContainer.BackgroundimageLayout); the
    /// names stand for the Windows Forms layouts, NORMAL being the image drawn from the top left
    /// corner at the panel's zoom.
    /// </summary>
    public static class BackGroundImageLayout
    {
        public const ImageLayout NORMAL = ImageLayout.None;
    }
}
