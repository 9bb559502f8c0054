using System;
using System.Drawing;
using System.Windows.Controls;

namespace VisionToolLibrary5
{
    /// <summary>
    /// Region of interest of a tool. Its geometry is kept in image coordinates of the sensor (Rif*);
    /// on the 640x480 canvas (Current*) it is scaled by 1, 2 or 4 according to the adorner type, that
    /// is the image resolution. The WPF visuals, the region shape and the result overlay, are made
    /// only when a canvas asks for them and are kept in object fields, so the model works where WPF
    /// is missing.
    /// </summary>
    public class ROI
    {
        #region CONSTANTS
        /// <summary>
        /// UpdateValue codes: take the position from the tool, draw the results.
        /// </summary>
        public const int RIFERIMENTO_LOCATION = 1;
        public const int RESULT = 2;
        /// <summary>
        /// UpdateValue code for an external region: take its position from the tool's EXRoi/EYRoi.
        /// </summary>
        private const int EXTERNAL_LOCATION = 3;
        /// <summary>
        /// Region event raised when a drag on the canvas ends.
        /// </summary>
        public const int END_EDIT = 4;

        /// <summary>
        /// Region codes of the inspection's tool factory (CreateRoi) that the tools name: 6 is the
        /// shape-match region.
        /// </summary>
        public enum ROI_TYPES
        {
            SHAPE_ROI = 6
        }
        #endregion

        #region FIELDS
        protected Tool model;
        protected bool _allowRotation;
        protected bool _drawBackground = true;
        protected bool _allowShapeChange = true;
        /// <summary>
        /// 0, 1 or 2 for full, quarter and sixteenth resolution: one image pixel is 1, 2 or 4 canvas
        /// units.
        /// </summary>
        protected int _adornerType;

        private int type;
        private Point rifLocation;
        private Size rifSize = new Size(50, 50);
        private double alpha;
        private bool visible = true;
        private bool isFocused;
        private ROI internalROI;
        private ROI externalROI;

        // WPF visuals: the region shape, the result overlay and the move adorner.
        private object shape;
        private object resultControl;
        private object moveAdorner;
        #endregion

        #region CONSTRUCTORS
        public ROI()
            : this(true)
        {
        }

        public ROI(bool allowRotation)
        {
            _allowRotation = allowRotation;
        }
        #endregion

        public delegate void ROIEventHandler(object sender, ROIEventArgs re);

        public event ROIEventHandler ROIEvent;

        #region PROPERTIES
        /// <summary>
        /// Shape of the region: 0 rectangle, 1 circle, 2 ellipse (RoiTypes).
        /// </summary>
        public int Type
        {
            get { return type; }
            set { type = value; Refresh(); }
        }

        public Point RifLocation
        {
            get { return rifLocation; }
            set { rifLocation = value; Refresh(); }
        }

        public Size RifSize
        {
            get { return rifSize; }
            set { rifSize = value; Refresh(); }
        }

        /// <summary>
        /// Setting the centre moves the region and keeps its size; e.g. size 20x10 with centre
        /// (50,50) puts the corner at (40,45).
        /// </summary>
        public Point RifCenterLocation
        {
            get { return new Point(rifLocation.X + rifSize.Width / 2, rifLocation.Y + rifSize.Height / 2); }
            set { RifLocation = new Point(value.X - rifSize.Width / 2, value.Y - rifSize.Height / 2); }
        }

        /// <summary>
        /// Position on the canvas: the image position times the zoom of the adorner type.
        /// </summary>
        public Point CurrentLocation
        {
            get { return new Point(rifLocation.X * Zoom, rifLocation.Y * Zoom); }
            set { RifLocation = new Point(value.X / Zoom, value.Y / Zoom); }
        }

        public Size CurrentSize
        {
            get { return new Size(rifSize.Width * Zoom, rifSize.Height * Zoom); }
            set { RifSize = new Size(value.Width / Zoom, value.Height / Zoom); }
        }

        /// <summary>
        /// Rotation in degrees, clockwise on the canvas.
        /// </summary>
        public double Alpha
        {
            get { return alpha; }
            set { alpha = value; Refresh(); }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; Refresh(); }
        }

        /// <summary>
        /// True while the region shows its editing handles.
        /// </summary>
        public bool IsFocused
        {
            get { return isFocused; }
        }

        /// <summary>
        /// The tool this region belongs to. A tool the region cannot draw is refused.
        /// </summary>
        public Tool Model
        {
            get { return model; }
            set
            {
                if (value != null && !IsValidModel(value))
                    throw new ArgumentException(GetType().Name + " cannot show a " + value.GetType().Name);
                model = value;
            }
        }

        /// <summary>
        /// The region inside this one, e.g. the taught pattern inside the search region.
        /// </summary>
        public virtual ROI InternalROI
        {
            get { return internalROI; }
            set { internalROI = value; }
        }

        /// <summary>
        /// The region this one must stay inside.
        /// </summary>
        public ROI ExternalROI
        {
            get { return externalROI; }
            set { externalROI = value; }
        }

        /// <summary>
        /// The WPF shape drawn for the region, made on first use; a canvas adds it to its children.
        /// </summary>
        public object ROIShape
        {
            get
            {
                if (shape == null)
                {
                    shape = CreateShape();
                    DrawShape();
                }
                return shape;
            }
        }

        /// <summary>
        /// The overlay that shows the tool's results, built from the template GetResultTemplateName
        /// names. It is made on first use.
        /// </summary>
        protected Control result
        {
            get
            {
                if (resultControl == null)
                    resultControl = CreateResult();
                return (Control)resultControl;
            }
        }

        private int Zoom
        {
            get { return 1 << _adornerType; }
        }
        #endregion

        #region PUBLIC METHODS
        /// <summary>
        /// RIFERIMENTO_LOCATION takes the region's place from its tool, 3 does so for an external
        /// region, and RESULT redraws the results once the region is on a canvas.
        /// </summary>
        public virtual void UpdateValue(int valueType)
        {
            if (model == null)
                return;
            switch (valueType)
            {
                case RIFERIMENTO_LOCATION:
                    if (model.ToolRoi == this)
                    {
                        rifSize = new Size(model.WRoi, model.HRoi);
                        RifLocation = new Point(model.XRoi, model.YRoi);
                    }
                    break;
                case EXTERNAL_LOCATION:
                    rifSize = new Size(model.EWRoi, model.EHRoi);
                    RifLocation = new Point(model.EXRoi, model.EYRoi);
                    break;
                case RESULT:
                    if (shape != null)
                    {
                        UpdateToolResults();
                        ApplyStyle();
                    }
                    break;
            }
        }

        /// <summary>
        /// For example "X: 10  Y: 20  W: 100  H: 50  Angle: 0".
        /// </summary>
        public string GetROIInfo()
        {
            return String.Format("X: {0}  Y: {1}  W: {2}  H: {3}  Angle: {4}",
                rifLocation.X, rifLocation.Y, rifSize.Width, rifSize.Height, alpha);
        }

        /// <summary>
        /// Shows the editing handles; a region that is not on a canvas only takes the state.
        /// </summary>
        public void Focus()
        {
            isFocused = true;
            if (shape != null)
            {
                ShowAdorners();
                ApplyStyle();
            }
        }

        public void ShowAdorners()
        {
            if (shape != null)
                AttachMoveAdorner();
        }

        public void HideAdorners()
        {
            isFocused = false;
            if (moveAdorner != null)
                DetachMoveAdorner();
        }

        /// <summary>
        /// Moves the region to a canvas position and tells its tool, as a drag does.
        /// </summary>
        public void UpdateRoiPosition(System.Windows.Point canvasPosition)
        {
            CurrentLocation = new Point((int)canvasPosition.X, (int)canvasPosition.Y);
            RaiseROIEvent(0);
        }

        /// <summary>
        /// Sets the resolution (0 full, 1 quarter, 2 sixteenth); the region keeps its image
        /// coordinates and is redrawn at the new zoom.
        /// </summary>
        public void changeAdorner(int adornerType)
        {
            _adornerType = adornerType;
            Refresh();
        }
        #endregion

        #region PROTECTED METHODS
        protected virtual string GetResultTemplateName()
        {
            return "ROIResultTemplate";
        }

        protected virtual bool IsValidModel(Tool tool)
        {
            return true;
        }

        /// <summary>
        /// Puts the result overlay on the canvas of the region shape the first time. Overrides draw
        /// the tool's results into it.
        /// </summary>
        protected virtual void UpdateToolResults()
        {
            System.Windows.FrameworkElement element = shape as System.Windows.FrameworkElement;
            Panel canvas = element == null ? null : element.Parent as Panel;
            if (canvas != null && result.Parent == null)
                canvas.Children.Add(result);
        }

        /// <summary>
        /// Tells the tool that the region or what it shows was edited (region event 0).
        /// </summary>
        protected void ActivateROIEvent()
        {
            RaiseROIEvent(0);
        }

        /// <summary>
        /// Styles the region shape by its state: focused, failed, or plain.
        /// </summary>
        protected void ApplyStyle()
        {
            System.Windows.Shapes.Shape roiShape = (System.Windows.Shapes.Shape)ROIShape;
            string styleName = isFocused ? "ROIFocusedStyle" : (model != null && !model.Result ? "ROIFailStyle" : "ROIStyle");
            roiShape.Style = System.Windows.Application.Current.Resources[styleName] as System.Windows.Style;
            if (!_drawBackground)
                roiShape.Fill = System.Windows.Media.Brushes.Transparent;
        }
        #endregion

        #region PRIVATE METHODS
        private void RaiseROIEvent(int eventType)
        {
            if (ROIEvent != null)
                ROIEvent(this, new ROIEventArgs(eventType));
        }

        /// <summary>
        /// Redraws the shape if a canvas has asked for it; nothing of WPF is touched otherwise.
        /// </summary>
        private void Refresh()
        {
            if (shape != null)
                DrawShape();
        }

        private object CreateShape()
        {
            System.Windows.Shapes.Path path = new System.Windows.Shapes.Path();
            path.MouseLeftButtonDown += Shape_MouseLeftButtonDown;
            return path;
        }

        /// <summary>
        /// Places the shape on the canvas: its geometry by Type, the zoomed position and size, the
        /// rotation about its centre and the visibility.
        /// </summary>
        private void DrawShape()
        {
            System.Windows.Shapes.Path path = (System.Windows.Shapes.Path)shape;
            Size size = CurrentSize;
            Point location = CurrentLocation;
            System.Windows.Rect bounds = new System.Windows.Rect(0, 0, size.Width, size.Height);
            if (type == (int)RoiTypes.RECTANGULAR || type == (int)RoiTypes.PARALELLOGRAM)
                path.Data = new System.Windows.Media.RectangleGeometry(bounds);
            else
                path.Data = new System.Windows.Media.EllipseGeometry(bounds);
            path.Width = size.Width;
            path.Height = size.Height;
            Canvas.SetLeft(path, location.X);
            Canvas.SetTop(path, location.Y);
            path.RenderTransform = new System.Windows.Media.RotateTransform(alpha, size.Width / 2.0, size.Height / 2.0);
            path.Visibility = visible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
        }

        private Control CreateResult()
        {
            Control control = new ContentControl();
            control.Template = System.Windows.Application.Current.Resources[GetResultTemplateName()] as ControlTemplate;
            control.IsHitTestVisible = false;
            control.ApplyTemplate();
            return control;
        }

        /// <summary>
        /// A click focuses the region (event 1); a double click asks to edit it (event 2).
        /// </summary>
        private void Shape_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                RaiseROIEvent(2);
                return;
            }
            Focus();
            RaiseROIEvent(1);
        }

        /// <summary>
        /// The move handle keeps the region on the canvas, inside its external region and around
        /// its internal region.
        /// </summary>
        private void AttachMoveAdorner()
        {
            System.Windows.FrameworkElement element = (System.Windows.FrameworkElement)shape;
            System.Windows.Documents.AdornerLayer layer = System.Windows.Documents.AdornerLayer.GetAdornerLayer(element);
            if (layer == null || moveAdorner != null)
                return;
            Adorners.MoveAdorner adorner = new Adorners.MoveAdorner(element);
            ROIShapeChange.ElementBounds bounds = new ROIShapeChange.ElementBounds();
            bounds.BoundingRect = new System.Windows.Rect(0, 0, Constants.CanvasWidth, Constants.CanvasHeight);
            bounds.RespectBoundingRect = true;
            if (externalROI != null)
                bounds.OuterElement = externalROI.ROIShape as System.Windows.FrameworkElement;
            if (internalROI != null)
                bounds.InnerElement = internalROI.ROIShape as System.Windows.FrameworkElement;
            adorner.Bounds = bounds;
            adorner.AdornerElementProperyChangeDragDelta += Adorner_DragDelta;
            adorner.AdornerElementPropertyChangeDragCompleted += Adorner_DragCompleted;
            layer.Add(adorner);
            moveAdorner = adorner;
        }

        private void DetachMoveAdorner()
        {
            Adorners.MoveAdorner adorner = (Adorners.MoveAdorner)moveAdorner;
            System.Windows.Documents.AdornerLayer layer = System.Windows.Documents.AdornerLayer.GetAdornerLayer(adorner.AdornedElement);
            if (layer != null)
                layer.Remove(adorner);
            moveAdorner = null;
        }

        /// <summary>
        /// Takes the dragged canvas position back into the model, keeping the shape where the drag
        /// put it.
        /// </summary>
        private void Adorner_DragDelta()
        {
            System.Windows.FrameworkElement element = (System.Windows.FrameworkElement)shape;
            rifLocation = new Point((int)Canvas.GetLeft(element) / Zoom, (int)Canvas.GetTop(element) / Zoom);
            RaiseROIEvent(0);
        }

        private void Adorner_DragCompleted()
        {
            RaiseROIEvent(END_EDIT);
        }
        #endregion
    }
}
