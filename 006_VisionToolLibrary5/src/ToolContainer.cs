using System.Windows.Forms;

namespace VisionToolLibrary5
{
    /// <summary>
    /// The image panel: the canvas the tool regions are drawn on, over the sensor image.
    /// </summary>
    public class ToolContainer : UserControl
    {
        public const int CANVAS_WIDTH = 640;
        public const int CANVAS_HEIGHT = 480;
        public const int CANVAS_MINIMUM_MARGIN = 1;
    }
}
