using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using VisionToolLibrary5.Utils;
using WPFResourceLibrary.Shared;

namespace VisionToolLibrary5
{
    /// <summary>
    /// The image panel: the canvas the tool regions are drawn on, over the sensor image. The regions
    /// are WPF shapes (ROI.ROIShape) on a 640x480 WPF canvas, scaled to the zoom in use, in an
    /// ElementHost that is made when the first region, tool cursor or focus diagram needs it; until
    /// then the panel paints the image itself. The WPF objects are held in Control and object fields,
    /// so the panel loads where WPF is missing.
    /// The context menu copies one of the tools on the panel (ToolCopyFired) and pastes the copy
    /// (ToolPasteFired). While a tool type is armed with SetCursorTypeOnCanvas, a click on the canvas
    /// asks the host to add a tool of that type there (UserEvent, value the tool type's name).
    /// </summary>
    public class ToolContainer : UserControl
    {
        #region CONSTANTS
        public const int CANVAS_WIDTH = 640;
        public const int CANVAS_HEIGHT = 480;
        public const int CANVAS_MINIMUM_MARGIN = 1;
        #endregion

        #region FIELDS
        private ImageLayout backgroundimageLayout = BackGroundImageLayout.NORMAL;
        private int maxWidth = CANVAS_WIDTH;
        private int maxHeight = CANVAS_HEIGHT;
        private float zoom = 1f;
        private float resolutionScale = 1f;
        private ToolType? armedToolType;

        private ContextMenuStrip toolMenu;
        private ToolStripMenuItem copyMenuItem;
        private ToolStripMenuItem pasteMenuItem;

        // WPF: the ElementHost, the canvas in it and the focus diagram drawn on the canvas.
        private Control canvasHost;
        private object canvas;
        private object diagram;
        #endregion

        #region CONSTRUCTORS
        public ToolContainer()
        {
            copyMenuItem = new ToolStripMenuItem("Copy");
            pasteMenuItem = new ToolStripMenuItem("Paste");
            pasteMenuItem.Click += new EventHandler(pasteMenuItem_Click);
            toolMenu = new ContextMenuStrip();
            toolMenu.Items.AddRange(new ToolStripItem[] { copyMenuItem, pasteMenuItem });
            toolMenu.Opening += new System.ComponentModel.CancelEventHandler(toolMenu_Opening);
            ContextMenuStrip = toolMenu;
            DoubleBuffered = true;
            Size = new Size(CANVAS_WIDTH, CANVAS_HEIGHT);
        }
        #endregion

        #region EVENTS
        public delegate void ToolCopyEventHandler(Tool tool);
        public delegate void ToolPasteEventHandler();
        public delegate void UserEventHandler(object sender, UserEventArgs se, MouseEventArgs mouseArgs);
        public delegate void MouseLeaveEventHandler();

        public event ToolCopyEventHandler ToolCopyFired;
        public event ToolPasteEventHandler ToolPasteFired;
        /// <summary>
        /// A click on the canvas while a tool type is armed: value the tool type's name (ToolName.GetToolKey),
        /// the mouse position in canvas units.
        /// </summary>
        public event UserEventHandler UserEvent;
        /// <summary>
        /// The mouse left the canvas.
        /// </summary>
        public new event MouseLeaveEventHandler MouseLeave;
        #endregion

        #region PROPERTIES
        /// <summary>
        /// The panel paints the background image itself: NORMAL draws it from the top left corner at
        /// the zoom in use; other layouts are the Windows Forms ones, unzoomed.
        /// </summary>
        public ImageLayout BackgroundimageLayout
        {
            get { return backgroundimageLayout; }
            set
            {
                backgroundimageLayout = value;
                Invalidate();
            }
        }

        public override Image BackgroundImage
        {
            get { return base.BackgroundImage; }
            set
            {
                base.BackgroundImage = value;
                if (canvasHost != null)
                    ShowImageOnCanvas();
            }
        }
        #endregion

        #region PUBLIC METHODS
        /// <summary>
        /// Puts a region on the canvas; a region already there stays once.
        /// </summary>
        public void AddTool(ROI roi)
        {
            if (roi != null)
                AddShape(roi);
        }

        public void RemoveTool(ROI roi)
        {
            if (roi != null && canvas != null)
                RemoveShape(roi);
        }

        /// <summary>
        /// Lists the tool under Copy in the context menu and shows it to the logic panel (through the
        /// mediator).
        /// </summary>
        public void AddToolToMenu(Tool tool)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(tool.ToolName);
            item.Tag = tool;
            item.Click += new EventHandler(copyMenuItem_Click);
            copyMenuItem.DropDownItems.Add(item);
            ToolContainerAndLogicalToolContainerMediator.Instance.AddImagePanelROITool(tool);
        }

        public void RemoveToolToMenu(Tool tool)
        {
            for (int i = copyMenuItem.DropDownItems.Count - 1; i >= 0; i--)
            {
                if (copyMenuItem.DropDownItems[i].Tag == tool)
                    copyMenuItem.DropDownItems.RemoveAt(i);
            }
            ToolContainerAndLogicalToolContainerMediator.Instance.RemoveImagePanelROITool(tool);
        }

        /// <summary>
        /// Arms the canvas for placing a tool of the type, with its cursor; null disarms it.
        /// </summary>
        public void SetCursorTypeOnCanvas(ToolType? toolType)
        {
            armedToolType = toolType;
            if (toolType.HasValue || canvas != null)
                ShowCanvasCursor();
        }

        /// <summary>
        /// Size of the image shown, in image pixels (e.g. 320x240).
        /// </summary>
        public void SetMaxDim(int width, int height)
        {
            maxWidth = width;
            maxHeight = height;
        }

        /// <summary>
        /// Shows the image at zoom times scale, scale being how many display pixels one image pixel
        /// takes at zoom 1 (2 for a 320x240 image, times the display's own factor). The panel takes
        /// that size; e.g. 320x240 at zoom 1.5 and scale 2 gives 960x720.
        /// </summary>
        public void zoomScaleWithDiffResolution(float zoom, float scale)
        {
            this.zoom = zoom;
            resolutionScale = scale;
            Size = new Size((int)(maxWidth * zoom * scale), (int)(maxHeight * zoom * scale));
            if (canvasHost != null)
                ScaleCanvas();
            Invalidate();
        }

        /// <summary>
        /// Draws the grey levels of pixels[x1..x2) across the canvas, 0 at the bottom and 255 at the
        /// top, with the text in the top left corner (the focusing aid). A new diagram replaces the
        /// last one.
        /// </summary>
        public void DrawDiagram(byte[] pixels, int x1, int x2, string text)
        {
            ClearCanvas();
            DrawDiagramOnCanvas(pixels, x1, x2, text);
        }

        /// <summary>
        /// Takes the diagram off the canvas; the regions stay.
        /// </summary>
        public void ClearCanvas()
        {
            if (diagram != null)
                RemoveDiagram();
        }
        #endregion

        #region PROTECTED METHODS
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (BackgroundImage == null || backgroundimageLayout != BackGroundImageLayout.NORMAL)
            {
                base.OnPaintBackground(e);
                return;
            }
            e.Graphics.Clear(BackColor);
            e.Graphics.DrawImage(BackgroundImage, 0, 0, maxWidth * zoom * resolutionScale, maxHeight * zoom * resolutionScale);
        }
        #endregion

        #region PRIVATE METHODS
        private void toolMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Tools may have been renamed since they were listed.
            foreach (ToolStripItem item in copyMenuItem.DropDownItems)
                item.Text = ((LogicalTool)item.Tag).ToolName;
            copyMenuItem.Enabled = copyMenuItem.DropDownItems.Count > 0;
        }

        private void copyMenuItem_Click(object sender, EventArgs e)
        {
            if (ToolCopyFired != null)
                ToolCopyFired((Tool)((ToolStripItem)sender).Tag);
        }

        private void pasteMenuItem_Click(object sender, EventArgs e)
        {
            if (ToolPasteFired != null)
                ToolPasteFired();
        }

        // The methods below use WPF; they run only once the panel has something to show on its canvas.

        private System.Windows.Controls.Canvas Canvas
        {
            get
            {
                if (canvas == null)
                    CreateCanvas();
                return (System.Windows.Controls.Canvas)canvas;
            }
        }

        /// <summary>
        /// The canvas sits in an adorner decorator (the regions' move handles are adorners), which
        /// carries the zoom, in an ElementHost filling the panel.
        /// </summary>
        private void CreateCanvas()
        {
            // The region styles are looked up in the application's resources.
            if (System.Windows.Application.Current == null)
                new System.Windows.Application().ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;

            System.Windows.Controls.Canvas roiCanvas = new System.Windows.Controls.Canvas();
            roiCanvas.Width = CANVAS_WIDTH;
            roiCanvas.Height = CANVAS_HEIGHT;
            roiCanvas.ClipToBounds = true;
            roiCanvas.MouseLeftButtonDown += canvas_MouseLeftButtonDown;
            roiCanvas.MouseRightButtonUp += canvas_MouseRightButtonUp;
            roiCanvas.MouseLeave += canvas_MouseLeave;

            System.Windows.Documents.AdornerDecorator decorator = new System.Windows.Documents.AdornerDecorator();
            decorator.Child = roiCanvas;
            decorator.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            decorator.VerticalAlignment = System.Windows.VerticalAlignment.Top;

            System.Windows.Forms.Integration.ElementHost host = new System.Windows.Forms.Integration.ElementHost();
            host.Dock = DockStyle.Fill;
            host.Child = decorator;

            canvas = roiCanvas;
            canvasHost = host;
            Controls.Add(host);
            ScaleCanvas();
            ShowImageOnCanvas();
        }

        private void AddShape(ROI roi)
        {
            System.Windows.UIElement shape = (System.Windows.UIElement)roi.ROIShape;
            if (!Canvas.Children.Contains(shape))
                Canvas.Children.Add(shape);
        }

        private void RemoveShape(ROI roi)
        {
            Canvas.Children.Remove((System.Windows.UIElement)roi.ROIShape);
        }

        private void ShowCanvasCursor()
        {
            Canvas.Cursor = armedToolType.HasValue ? CursorFactory.GetCursor(armedToolType.Value) : null;
        }

        private void ScaleCanvas()
        {
            double scale = maxWidth * zoom * resolutionScale / CANVAS_WIDTH;
            System.Windows.FrameworkElement decorator = (System.Windows.FrameworkElement)Canvas.Parent;
            decorator.LayoutTransform = new System.Windows.Media.ScaleTransform(scale, scale);
        }

        /// <summary>
        /// Over the canvas the image is its background, stretched over the 640x480 units.
        /// </summary>
        private void ShowImageOnCanvas()
        {
            Image image = BackgroundImage;
            if (image == null)
            {
                Canvas.Background = System.Windows.Media.Brushes.Black;
                return;
            }
            System.Windows.Media.Imaging.BitmapImage source = new System.Windows.Media.Imaging.BitmapImage();
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
                stream.Position = 0;
                source.BeginInit();
                source.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                source.StreamSource = stream;
                source.EndInit();
            }
            Canvas.Background = new System.Windows.Media.ImageBrush(source);
        }

        private void DrawDiagramOnCanvas(byte[] pixels, int x1, int x2, string text)
        {
            System.Windows.Shapes.Polyline line = new System.Windows.Shapes.Polyline();
            line.Stroke = System.Windows.Media.Brushes.Lime;
            line.StrokeThickness = 1;
            for (int i = x1; i < x2; i++)
                line.Points.Add(new System.Windows.Point((i - x1) * (double)CANVAS_WIDTH / (x2 - x1), CANVAS_HEIGHT - pixels[i] * (double)CANVAS_HEIGHT / 256));

            System.Windows.Controls.TextBlock label = new System.Windows.Controls.TextBlock();
            label.Text = text;
            label.Foreground = System.Windows.Media.Brushes.Lime;
            System.Windows.Controls.Canvas.SetLeft(label, 5);
            System.Windows.Controls.Canvas.SetTop(label, 5);

            System.Windows.Controls.Canvas group = new System.Windows.Controls.Canvas();
            group.IsHitTestVisible = false;
            group.Children.Add(line);
            group.Children.Add(label);
            Canvas.Children.Add(group);
            diagram = group;
        }

        private void RemoveDiagram()
        {
            Canvas.Children.Remove((System.Windows.UIElement)diagram);
            diagram = null;
        }

        private void canvas_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!armedToolType.HasValue)
                return;
            System.Windows.Point position = e.GetPosition(Canvas);
            string toolKey = ToolName.GetToolKey(armedToolType.Value);
            SetCursorTypeOnCanvas(null);
            if (UserEvent != null)
                UserEvent(this, new UserEventArgs(0, 0, toolKey), new MouseEventArgs(MouseButtons.Left, 1, (int)position.X, (int)position.Y, 0));
        }

        /// <summary>
        /// The WPF canvas takes the right button itself, so it opens the panel's menu.
        /// </summary>
        private void canvas_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            toolMenu.Show(this, PointToClient(Cursor.Position));
        }

        private void canvas_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (MouseLeave != null)
                MouseLeave();
        }
        #endregion
    }
}
