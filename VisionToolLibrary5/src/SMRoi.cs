/*
 * Draws the results of the model's shape matcher on a WPF canvas and lets the user edit parts of
 * them. UpdateValue clears the held result frame and, for value type 2, takes the model's frame
 * before the base update runs. UpdateToolResults rebuilds the canvas from the model. It draws an
 * indexed bitmap at the first match and, for each match, a scaled outline, a score label and
 * reference arrows. It can also add a draggable grasping point and, in debug view, contour
 * polylines. The mouse handlers act only while the model's PreRunMode is 1: dragging the grasping
 * point writes CAPTURE_POINT, left-clicking a highlighted contour toggles it in
 * REMOVED_COMPONENTS, and right-clicking splits it on the canvas. Styles are looked up once from
 * application resources, and the shapes last drawn are kept in fields that the handlers read.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;
using WPFResourceLibrary;
using WPFResourceLibrary.Shared;
using VisionToolLibrary5.Utils;

namespace VisionToolLibrary5
{
    public class SMRoi : ROI
    {
        /// <summary>
        /// Source of the result bitmap. GenerateImage builds a bitmap only when its width and
        /// height are both positive.
        /// </summary>
        private ToolFrame resultFrame;
        private Image resultImage;
        /// <summary>
        /// Four-entry palette. Each byte of the frame's pixels picks an index: 0 transparent, 1
        /// green, 2 red, 3 yellow.
        /// </summary>
        private BitmapPalette customPallete;
        /// <summary>
        /// At 96 DPI one bitmap pixel spans one device-independent unit, so the image lines up with
        /// match coordinates used directly as canvas positions.
        /// </summary>
        private static double dpiX = 96;
        private static double dpiY = 96;
        private ShapeMatchTool.MatchResult[] matchResults;
        private System.Drawing.Point[] contourPoints;
        private Style resStyle;
        private Style badResStyle;
        /// <summary>
        /// Polylines drawn for removed components in pre-run mode. SplitLine takes them off the
        /// canvas and adds them back after the new halves, so they stay on top.
        /// </summary>
        private List<Polyline> removedLines;
        private Style _arrowStyle;
        private Style _pathStyle;
        private Style _contoursStyle;
        private Style _contoursDeletedStyle;
        private Style _contoursSelectionStyle;
        private Style _contoursDeletedSelectionStyle;
        private Style _graspingPointStyle;
        private Style _graspingPointSelectionStyle;
        /// <summary>
        /// Reassigned for every match, so after drawing these hold the arrows of the last match
        /// only.
        /// </summary>
        private Arrow absArrowRef;
        private Arrow ordArrowRef;
        //grasping point
        private Ellipse graspingPointEllipse;
        private ToolTip graspingPointToolTip;
        /// <summary>
        /// Turns rotation off and sizes the result control to the container canvas. Looking up the
        /// styles here means every later drawing pass reuses the same Style instances, which the
        /// contour handlers compare against.
        /// </summary>
        public SMRoi()
        {
            this._allowRotation = false;
            result.Height = ToolContainer.CANVAS_HEIGHT;
            result.Width = ToolContainer.CANVAS_WIDTH;
            result.IsEnabled = true;
            result.IsHitTestVisible = true;
            this._arrowStyle = Application.Current.Resources["ShapeMatchArrowStyle"] as Style;
            this._pathStyle = Application.Current.Resources["ShapeMatchArcStyle"] as Style;
            this._contoursStyle = Application.Current.Resources["ShapeMatchContoursFoundStyle"] as Style;
            this._contoursDeletedStyle = Application.Current.Resources["ShapeMatchContoursDeletedStyle"] as Style;
            this._contoursSelectionStyle = Application.Current.Resources["ShapeMatchFocusedContoursFoundStyle"] as Style;
            this._contoursDeletedSelectionStyle = Application.Current.Resources["ShapeMatchFocusedContoursDeletedStyle"] as Style;
            this._graspingPointStyle = Application.Current.Resources["GraspingPointStyle"] as Style;
            this._graspingPointSelectionStyle = Application.Current.Resources["GraspingPointSelectionStyle"] as Style;

            InitializeCustomPallete();
        }

        /// <summary>
        /// The order of colors matters, because pixel values in the result frame index into this
        /// list.
        /// </summary>
        private void InitializeCustomPallete()
        {
            List<System.Windows.Media.Color> Colors = new List<System.Windows.Media.Color>();
            Colors.Add(System.Windows.Media.Colors.Transparent);
            Colors.Add(System.Windows.Media.Colors.Green);
            Colors.Add(System.Windows.Media.Colors.Red);
            Colors.Add(System.Windows.Media.Colors.Yellow);
            customPallete = new BitmapPalette(Colors);
        }

        public ToolFrame ResultFrame
        {
            get { return resultFrame; }
            set { resultFrame = value; }
        }

        protected override string GetResultTemplateName()
        {
            return "ShapeMatchResultTemplate";
        }

        public override ROI InternalROI
        {
            get
            {
                return base.InternalROI;
            }
            // After the base stores the new ROI, the model's CAPTURE_POINT is set to that ROI's
            // center converted to a WPF point.
            set
            {
                base.InternalROI = value;
                (model as ShapeMatchTool).CAPTURE_POINT = GDI2WPFLib.ConvertPointToWPFPoint(InternalROI.RifCenterLocation);
            }
        }


        /// <summary>
        /// A new Image is always created, even for an empty frame, so UpdateToolResults can
        /// position and add it either way. The stride is bytes per row: for 8 bits per pixel,
        /// (Width * 8 + 7) / 8 equals Width, so width 101 gives a stride of 101. Any exception from
        /// building the bitmap is written to the console, and the image is left without a source.
        /// </summary>
        private void GenerateImage()
        {
            try
            {
            resultImage = new Image() ;

                if (resultFrame.Width > 0 && resultFrame.Height > 0)
                    {
                    BitmapSource bitmap = BitmapSource.Create(resultFrame.Width, resultFrame.Height, dpiX, dpiY,
                    PixelFormats.Indexed8, customPallete, resultFrame.pixels, (resultFrame.Width * PixelFormats.Indexed8.BitsPerPixel + 7) / 8);

                    resultImage.Source = bitmap;
                  }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// Returns early when there is no model. Otherwise it zeroes the held frame so an old
        /// bitmap is not reused, and only value type 2 replaces it with the model's current
        /// ResultFrame before the base update.
        /// </summary>
        public override void UpdateValue(int valueType)
        {
            Console.WriteLine("update value"+valueType);
            if (model == null)
                return;
            resultFrame.pixels = null;
            resultFrame.X = 0;
            resultFrame.Y = 0;
            resultFrame.Width = 0;
            resultFrame.Height = 0;
            if (valueType == 2)
                ResultFrame = (model as ShapeMatchTool).ResultFrame;
            //update base class
            base.UpdateValue(valueType);
        }

       /// <summary>
       /// The editable ROI is shown only when this ROI is visible and the model is in pre-run mode
       /// 1. The canvas is found by name in the result template and cleared, so every call rebuilds
       /// all shapes from scratch.
       /// </summary>
       protected override void UpdateToolResults()
        {
            InternalROI.Visible = (Visible && ((model as ShapeMatchTool).PreRunMode == 1));
            matchResults = (model as ShapeMatchTool).Results;
            ResultFrame = (Model as ShapeMatchTool).ResultFrame;
            Canvas canvas = result.Template.FindName("canvas", result) as Canvas;
            canvas.Children.Clear();

            if (Visible)
            {
                canvas.Visibility = Visibility.Visible;
                result.Visibility = Visibility.Visible;
            }
            else
            {
                canvas.Visibility = Visibility.Collapsed;
                result.Visibility = Visibility.Collapsed;
            }

            // Outline styles follow the ROI shape, so ellipse ROIs get ellipse outline styles and
            // every other type gets the rectangle styles.
            if (InternalROI.Type == VT5GlobalROI.ROI_TYPE.ELLIPSE)
            {
                resStyle = Application.Current.Resources["SMEllipseMatchResultStyle"] as Style;
                badResStyle = Application.Current.Resources["SMEllipseMatchBadResultStyle"] as Style;
            }
            else
            {
                resStyle = Application.Current.Resources["SMRectMatchResultStyle"] as Style;
                badResStyle = Application.Current.Resources["SMRectMatchBadResultStyle"] as Style;
            }


            // The bitmap is drawn only for the first match and is centered on it. For example, a
            // 100 by 60 frame at match (320, 240) gets left 270 and top 210.
            if (matchResults != null)
            {
                if (matchResults.Length != 0)
                {
                    GenerateImage();

                    Canvas.SetLeft(resultImage, matchResults[0].x - resultFrame.Width / 2);
                    Canvas.SetTop(resultImage, matchResults[0].y - resultFrame.Height / 2);

                    // RotateTransform takes degrees and turns the image about its own center.
                    if (matchResults[0].alpha != 0)
                    {
                        RotateTransform rotateTransform = new RotateTransform(matchResults[0].alpha, resultFrame.Width / 2, resultFrame.Height / 2);
                        resultImage.RenderTransform = rotateTransform;
                    }


                    canvas.Children.Add(resultImage);

                //match result
                foreach (ShapeMatchTool.MatchResult res in matchResults)
                {
                        // Each match gets a shape of the ROI's kind, sized by the match scale as a
                        // percentage. For example, an 80 by 40 ROI at scale 150 gives a 120 by 60
                        // outline centered on the match point.
                        Shape ellipse = null;
                        if (InternalROI.Type == VT5GlobalROI.ROI_TYPE.ELLIPSE)
                        {
                            ellipse = new Ellipse();
                        }
                        else
                        {
                            ellipse = new Rectangle();
                        }
                        double s = res.scale / 100d;
                        double w = InternalROI.CurrentSize.Width * s;
                        double h = InternalROI.CurrentSize.Height * s;
                        ellipse.Width = w;
                        ellipse.Height = h;
                        Canvas.SetLeft(ellipse, res.x - w / 2);
                        Canvas.SetTop(ellipse, res.y - h / 2);
                        double angleDeg = res.alpha;
                        if (res.alpha != 0)
                        {
                            RotateTransform rotateTransform = new RotateTransform(angleDeg, ellipse.Width / 2, ellipse.Height / 2);
                            ellipse.RenderTransform = rotateTransform;
                        }
                        // The style depends on the model's overall IntResult, not on each match,
                        // so all outlines share one style. A value of 0 picks the normal style and
                        // anything else the bad-result style.
                        if ((model as ShapeMatchTool).IntResult == 0)
                        {                      
                            ellipse.Style = resStyle;
                        }
                        else
                        {
                            ellipse.Style = badResStyle;
                        }
                        canvas.Children.Add(ellipse);

                        //draw text
                        TextBlock textBlock = new TextBlock();
                        // The score is converted to a whole number and drawn over the outline's
                        // box, and it is rotated about the same center so the label turns with the
                        // outline.
                        textBlock.Text = Convert.ToInt32(res.score) + "%";
                        textBlock.Width = w;
                        textBlock.Height = h;
                        textBlock.Padding = new Thickness(3, 2, 0, 0);
                        Canvas.SetLeft(textBlock, res.x - w / 2);
                        Canvas.SetTop(textBlock, res.y - h / 2);
                        if (res.alpha != 0)
                        {
                            RotateTransform rotateTransform = new RotateTransform(angleDeg, ellipse.Width / 2, ellipse.Height / 2);
                            textBlock.RenderTransform = rotateTransform;
                        }
                        textBlock.Style = Application.Current.Resources["SMMatchResultValueStyle"] as Style;
                        canvas.Children.Add(textBlock);

                        //rotation point
                        RotateTransform rotate = new RotateTransform(angleDeg, res.x, res.y);
                        Point p = new Point(res.x, res.y);
                        Point rotatedOrigin = rotate.Transform(p);
                        absArrowRef = new Arrow();
                        absArrowRef.X1 = rotatedOrigin.X - 30;
                        absArrowRef.Y1 = rotatedOrigin.Y;
                        absArrowRef.X2 = rotatedOrigin.X + 30;
                        absArrowRef.Y2 = rotatedOrigin.Y;
                        absArrowRef.Style = _arrowStyle;
                        canvas.Children.Add(absArrowRef);

                        ordArrowRef = new Arrow();
                        ordArrowRef.X1 = rotatedOrigin.X;
                        ordArrowRef.Y1 = rotatedOrigin.Y + 30;
                        ordArrowRef.X2 = rotatedOrigin.X;
                        ordArrowRef.Y2 = rotatedOrigin.Y - 30;
                        ordArrowRef.Style = _arrowStyle;
                        canvas.Children.Add(ordArrowRef);


                        //grasping point
                        if (res.capturePointFound.X > 0 && res.capturePointFound.Y > 0)
                        {
                            graspingPointEllipse = new Ellipse();
                            Point grp = GDI2WPFLib.ConvertPointToWPFPoint(res.capturePointFound);
                            graspingPointToolTip = new ToolTip();
                            graspingPointEllipse.ToolTip = graspingPointToolTip;
                            DrawGraspingPoint(grp);
                            graspingPointEllipse.Style = _graspingPointStyle;
                            graspingPointToolTip.IsOpen = false;
                            //events
                            graspingPointEllipse.MouseEnter += new System.Windows.Input.MouseEventHandler(HandCursor);
                            graspingPointEllipse.MouseLeave += new System.Windows.Input.MouseEventHandler(ArrowCursor);
                            graspingPointEllipse.MouseDown += new System.Windows.Input.MouseButtonEventHandler(MouseDown);
                            graspingPointEllipse.MouseUp += new System.Windows.Input.MouseButtonEventHandler(MouseUp);
                            graspingPointEllipse.MouseMove += new System.Windows.Input.MouseEventHandler(MouseMove);
                            canvas.Children.Add(graspingPointEllipse);
                        }


                        //UI pars
                        if (angleDeg != 0 && (model as ShapeMatchTool).PreRunMode == 0)
                        {
                            DoubleCollection points = new DoubleCollection(2);
                            points.Add(5);
                            points.Add(3);
                            //x parallel
                            Arrow xparallel = new Arrow();
                            xparallel.X1 = rotatedOrigin.X;
                            xparallel.Y1 = rotatedOrigin.Y;
                            // Rotating a point 30 units right of the center gives the tip of the
                            // match's own x axis. The y axis below uses a point 30 units up.
                            Point paral = new Point(p.X + 30, p.Y);
                            Point outpoint = rotate.Transform(paral);
                            xparallel.X2 = outpoint.X;
                            xparallel.Y2 = outpoint.Y;
                            xparallel.StrokeDashArray = points;
                            xparallel.Style = _arrowStyle;
                            canvas.Children.Add(xparallel);

                            //y parallel
                            Arrow yparallel = new Arrow();
                            yparallel.X1 = rotatedOrigin.X;
                            yparallel.Y1 = rotatedOrigin.Y;
                            Point paralY = new Point(p.X, p.Y - 30);
                            Point outpointY = rotate.Transform(paralY);
                            yparallel.X2 = outpointY.X;
                            yparallel.Y2 = outpointY.Y;
                            yparallel.StrokeDashArray = points;
                            yparallel.Style = _arrowStyle;
                            canvas.Children.Add(yparallel);

                            //angle path
                            Point startPoint = new Point(rotatedOrigin.X, rotatedOrigin.Y - 15);
                            RotateTransform rotate1 = new RotateTransform(angleDeg, rotatedOrigin.X, rotatedOrigin.Y);
                            Point endPoint = rotate1.Transform(startPoint);

                            PathFigure pathFigure = new PathFigure();
                            pathFigure.StartPoint = startPoint;
                            SweepDirection sweepDir = (angleDeg > 0) ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
                            // With isLargeArc false, the shorter of the two possible arcs between
                            // the endpoints is drawn.
                            ArcSegment segment = new ArcSegment(endPoint, new Size(15, 15), 0, false, sweepDir, true);
                            pathFigure.Segments.Add(segment);
                            PathGeometry pathGeometry = new PathGeometry();
                            pathGeometry.Figures.Add(pathFigure);

                            System.Windows.Shapes.Path path = new System.Windows.Shapes.Path();
                            path.Style = _pathStyle;
                            path.Data = pathGeometry;
                            canvas.Children.Add(path);
                        }
                    }
            }
          }
            //contours result
            if ((Model as ShapeMatchTool).DebugView)
            {
                contourPoints = (model as ShapeMatchTool).CONTOUR_POINTS;
                if (contourPoints != null)
                {
                    if (contourPoints.Length != 0)
                    {
                        List<PointCollection> clists = ContoursUtil.PointArrayToConnectedComponentList(contourPoints, (Model as ShapeMatchTool).SUBSAMPLING);
                        foreach (PointCollection points in clists)
                        {
                            Polyline pathPolyline = new Polyline();
                            pathPolyline.Style = _contoursStyle;
                            pathPolyline.Points = points;
                            pathPolyline.MouseEnter += new System.Windows.Input.MouseEventHandler(SelectLine);
                            pathPolyline.MouseLeave += new System.Windows.Input.MouseEventHandler(UnselectLine);
                            pathPolyline.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(DeleteLine);
                            pathPolyline.MouseRightButtonUp += new System.Windows.Input.MouseButtonEventHandler(SplitLine);
                            canvas.Children.Add(pathPolyline);
                        }
                    }
                }
                // Removed components are drawn only in pre-run mode 1, and the list is rebuilt
                // here so SplitLine works on the current set.
                if ((model as ShapeMatchTool).PreRunMode == 1)
                {
                    removedLines = new List<Polyline>();
                    foreach (PointCollection points in (model as ShapeMatchTool).REMOVED_COMPONENTS)
                    {
                        Polyline pathPolyline = new Polyline();
                        pathPolyline.Style = _contoursDeletedStyle;
                        pathPolyline.Points = points;
                        pathPolyline.MouseEnter += new System.Windows.Input.MouseEventHandler(SelectLine);
                        pathPolyline.MouseLeave += new System.Windows.Input.MouseEventHandler(UnselectLine);
                        pathPolyline.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(DeleteLine);
                        pathPolyline.MouseRightButtonUp += new System.Windows.Input.MouseButtonEventHandler(SplitLine);
                        removedLines.Add(pathPolyline);
                        canvas.Children.Add(pathPolyline);
                    }
                }
            }
        }

        /// <summary>
        /// Draws a 10 by 10 ellipse centered on the point. The tooltip shows the coordinates cast
        /// to int, so (123.7, 45.2) shows [123,45].
        /// </summary>
        private void DrawGraspingPoint(Point rotatedOrigin)
        {
            graspingPointEllipse.Width = 10;
            graspingPointEllipse.Height = 10;
            Canvas.SetTop(graspingPointEllipse, rotatedOrigin.Y - 5);
            Canvas.SetLeft(graspingPointEllipse, rotatedOrigin.X - 5);
            graspingPointToolTip.Content = "[" + (int) rotatedOrigin.X + "," + (int) rotatedOrigin.Y + "]";
        }

        /// <summary>
        /// Capturing the mouse keeps move and up events coming to the ellipse while the pointer
        /// leaves it. MouseMove acts only while this capture holds.
        /// </summary>
        private void MouseDown(Object sender, System.Windows.Input.MouseEventArgs mea)
        {
            if ((model as ShapeMatchTool).PreRunMode == 1)
            {
                graspingPointEllipse.CaptureMouse();
                graspingPointToolTip.IsOpen = true;
                graspingPointToolTip.Placement = System.Windows.Controls.Primitives.PlacementMode.RelativePoint;
                Console.WriteLine("ARROW: BUTTON DOWN");
            }
        }

        /// <summary>
        /// The release position is taken relative to the window root, then clamped and scaled by
        /// ContainmentTest before it becomes the model's CAPTURE_POINT. ActivateROIEvent is called
        /// after the model is updated.
        /// </summary>
        private void MouseUp(Object sender, System.Windows.Input.MouseEventArgs mea)
        {
            if ((model as ShapeMatchTool).PreRunMode == 1)
            {
                graspingPointEllipse.Style = _graspingPointStyle;
                graspingPointEllipse.Cursor = System.Windows.Input.Cursors.Arrow;
                graspingPointEllipse.ReleaseMouseCapture();
                graspingPointToolTip.IsOpen = false;
                Point p = mea.GetPosition(null);
                ContainmentTest(ref p);
                (model as ShapeMatchTool).CAPTURE_POINT = p;
                ActivateROIEvent();
            }
        }

        /// <summary>
        /// While dragging, the point is redrawn at the clamped and scaled position.
        /// </summary>
        private void MouseMove(Object sender, System.Windows.Input.MouseEventArgs mea)
        {
            if ((model as ShapeMatchTool).PreRunMode == 1 && graspingPointEllipse.IsMouseCaptured)
            {
                Point p = mea.GetPosition(null);
                ContainmentTest(ref p);
                DrawGraspingPoint(p);
            }
        }

        /// <summary>
        /// Clamps the point to 0 through 640 horizontally and 0 through 480 vertically. It then
        /// divides by 2 for adorner type 1 and by 4 for type 2; other types are not scaled. For
        /// example, (700, -10) with type 1 becomes (640, 0) and then (320, 0).
        /// </summary>
        private void ContainmentTest(ref Point newOrigin)
        {
            if (newOrigin.X < 0) { newOrigin.X = 0; }
            if (newOrigin.Y < 0) { newOrigin.Y = 0; }
            if (newOrigin.X > 640) { newOrigin.X = 640; }
            if (newOrigin.Y > 480) { newOrigin.Y = 480; }
            switch (_adornerType)
            {
                case 1:
                    newOrigin.X = newOrigin.X / 2;
                    newOrigin.Y = newOrigin.Y / 2;
                    return;
                case 2:
                    newOrigin.X = newOrigin.X / 4;
                    newOrigin.Y = newOrigin.Y / 4;
                    return;
            }
        }

        private void HandCursor(Object sender, System.Windows.Input.MouseEventArgs mea)
        {
            if ((model as ShapeMatchTool).PreRunMode == 1)
            {
                graspingPointEllipse.Style = _graspingPointSelectionStyle;
                graspingPointEllipse.Cursor = System.Windows.Input.Cursors.Hand;
            }
        }

        private void ArrowCursor(Object sender, System.Windows.Input.MouseEventArgs mea)
        {
            if ((model as ShapeMatchTool).PreRunMode == 1)
            {
                graspingPointEllipse.Style = _graspingPointStyle;
                graspingPointEllipse.Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        /// <summary>
        /// Hovering swaps a found contour to its highlighted style and a removed contour to its
        /// highlighted removed style. The other handlers rely on these exact style instances to
        /// know the line's state.
        /// </summary>
        private void SelectLine(object sender, System.Windows.Input.MouseEventArgs mea)
        {
            if ((model as ShapeMatchTool).PreRunMode == 1)
            {
                Polyline line = (Polyline) sender;
                Console.WriteLine("LINE SELECTED!!!");
                if (line.Style.Equals(_contoursStyle))
                {
                    line.Style = _contoursSelectionStyle;
                }
                else if (line.Style.Equals(_contoursDeletedStyle))
                {
                    line.Style = _contoursDeletedSelectionStyle;
                }
                ((Polyline)sender).Cursor = System.Windows.Input.Cursors.Hand;
            }
        }

        /// <summary>
        /// Restores the normal style that matches the highlighted one, so found and removed
        /// contours keep their kind.
        /// </summary>
        private void UnselectLine(object sender, System.Windows.Input.MouseEventArgs mea)
        {
            if ((model as ShapeMatchTool).PreRunMode == 1)
            {
                Polyline line = (Polyline) sender;
                Console.WriteLine("LINE UNSELECTED!!!");
                if (line.Style.Equals(_contoursSelectionStyle))
                {
                    line.Style = _contoursStyle;
                }
                else if (line.Style.Equals(_contoursDeletedSelectionStyle))
                {
                    line.Style = _contoursDeletedStyle;
                }
                ((Polyline)sender).Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        /// <summary>
        /// The line is highlighted because the pointer is over it. A highlighted found contour has
        /// its point collection added to the model's REMOVED_COMPONENTS, and a highlighted removed
        /// contour has it taken out. The canvas itself is not changed here.
        /// </summary>
        private void DeleteLine(object sender, System.Windows.Input.MouseButtonEventArgs mea)
        {
            if ((model as ShapeMatchTool).PreRunMode == 1)
            {
                Console.WriteLine("LINE DELETED!!!");
                Polyline line = (Polyline)sender;
                if (line.Style.Equals(_contoursSelectionStyle))
                {
                    (model as ShapeMatchTool).REMOVED_COMPONENTS.Add(line.Points);
                }
                else if (line.Style.Equals(_contoursDeletedSelectionStyle))
                {
                    (model as ShapeMatchTool).REMOVED_COMPONENTS.Remove(line.Points);
                }
                ActivateROIEvent();
                line.Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        /// <summary>
        /// Only a highlighted found contour in pre-run mode can be split. The click position is
        /// taken relative to the canvas, the same space as the contour points.
        /// </summary>
        private void SplitLine(object sender, System.Windows.Input.MouseButtonEventArgs mea)
        {
            Polyline line = (Polyline)sender;
            if ((model as ShapeMatchTool).PreRunMode == 1 && line.Style.Equals(_contoursSelectionStyle))
            {
                Console.WriteLine("LINE SPLITTED!!!");
                Canvas canvas = result.Template.FindName("canvas", result) as Canvas;
                // The removed polylines are taken off here so they can be added back after the two
                // halves.
                canvas.Children.Remove(line);
                foreach (Polyline remLine in removedLines)
                {
                    canvas.Children.Remove(remLine);
                }
                Point left = mea.GetPosition(canvas);
                Polyline newline1 = new Polyline();
                newline1.Style = _contoursStyle;
                newline1.MouseEnter += new System.Windows.Input.MouseEventHandler(SelectLine);
                newline1.MouseLeave += new System.Windows.Input.MouseEventHandler(UnselectLine);
                newline1.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(DeleteLine);
                newline1.MouseRightButtonUp += new System.Windows.Input.MouseButtonEventHandler(SplitLine);
                Polyline newline2 = new Polyline();
                newline2.Style = _contoursStyle;
                newline2.MouseEnter += new System.Windows.Input.MouseEventHandler(SelectLine);
                newline2.MouseLeave += new System.Windows.Input.MouseEventHandler(UnselectLine);
                newline2.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(DeleteLine);
                newline2.MouseRightButtonUp += new System.Windows.Input.MouseButtonEventHandler(SplitLine);
                bool firstSplit = true;
                // Points go to the first half until one lies within the SUBSAMPLING distance of
                // the click; from there on every point goes to the second half. If the first point
                // is already near the click, the first half stays empty.
                foreach (Point point in line.Points)
                {
                    if (!ContoursUtil.IsFarApart(point, left, (model as ShapeMatchTool).SUBSAMPLING))
                    {
                        firstSplit = false;
                    }
                    if (firstSplit)
                    {
                        newline1.Points.Add(point);
                    }
                    else
                    {
                        newline2.Points.Add(point);
                    }
                }
                // Only the canvas changes. The new halves are not added to the model, and
                // REMOVED_COMPONENTS is left as it was.
                canvas.Children.Add(newline1);
                canvas.Children.Add(newline2);
                foreach (Polyline remLine in removedLines)
                {
                    canvas.Children.Add(remLine);
                }
                canvas.Cursor = System.Windows.Input.Cursors.Arrow;
                // Marking the event handled stops the right-click from reaching elements further
                // up.
                mea.Handled = true;
            }
        }
    }
}
