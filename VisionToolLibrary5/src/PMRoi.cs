/*
 * Draws the results of a PatternMatch model onto a canvas that sits inside the result control's
 * template, and lets the user edit the found contours there. UpdateToolResults reads the model's
 * matches, contour points and features, clears the canvas and rebuilds it. It adds one rectangle
 * per match and a cross with an angle marker at the first match. In debug view it adds one
 * polyline per connected contour component, and it adds a small square per feature. The polyline
 * mouse handlers act only when PreRunMode is 1. They use the line's current Style, compared
 * against the cached styles, as its state: hovering swaps plain and focused styles, a left click
 * moves the component in or out of the model's REMOVED_COMPONENTS list and raises
 * ActivateROIEvent, and a right click splits a line in two at the click.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

using WPFResourceLibrary.Shared;
using VisionToolLibrary5.Utils;

using WPFResourceLibrary;
using System.Windows.Input;
using System.Collections.Generic;

namespace VisionToolLibrary5
{
    /// <summary>
    /// Class describing the ROI for the PatternMatch Tool.
    /// </summary>
    public class PMRoi : ROI
    {
        /// <summary>
        /// Copies of the model's arrays, refreshed at the start of every UpdateToolResults call.
        /// </summary>
        private PatternMatch.MatchResult[] matchResults;
        private PatternMatch.Feature[] features;
        private System.Drawing.Point[] contourPoints;
        private System.Drawing.Point[] templateContourPoints;

        /// <summary>
        /// Polylines that SplitLine takes off the canvas and adds back after the two new halves.
        /// </summary>
        private List<Polyline> removedLines = new List<Polyline>();

        private Style _arrowStyle;
        private Style _pathStyle;

        /// <summary>
        /// The handlers compare a line's Style against these same instances, so a line's look also
        /// decides what hovering and clicking do to it.
        /// </summary>
        private Style _contoursStyle;
        private Style _contoursDeletedStyle;
        private Style _contoursSelectionStyle;
        private Style _contoursDeletedSelectionStyle;


        /// <summary>
        /// Constructor of Pattern Match ROI.
        /// </summary>
        public PMRoi()
        {
            _allowRotation = false;

            // The result control is sized to the whole tool canvas, so shapes placed at match and
            // feature coordinates fall inside it.
            result.Height = ToolContainer.CANVAS_HEIGHT;
            result.Width = ToolContainer.CANVAS_WIDTH;

            // An 'as' cast gives null if a key is missing or is not a Style; the lines then fall
            // back to default styling.
            _arrowStyle = Application.Current.Resources["PatternMatchArrowStyle"] as Style;
            _pathStyle = Application.Current.Resources["PatternMatchArcStyle"] as Style;

            _contoursStyle = Application.Current.Resources["PatternMatchContoursFoundStyle"] as Style;
            _contoursDeletedStyle = Application.Current.Resources["PatternMatchContoursDeletedStyle"] as Style;
            _contoursSelectionStyle = Application.Current.Resources["PatternMatchFocusedContoursFoundStyle"] as Style;
            _contoursDeletedSelectionStyle = Application.Current.Resources["PatternMatchFocusedContoursDeletedStyle"] as Style;
        }

        /// <summary>
        /// UpdateToolResults looks up an element named "canvas" inside this template, so the
        /// template must contain one or the refresh fails on a null canvas.
        /// </summary>
        protected override string GetResultTemplateName()
        {
            return "PatternMatchResultTemplate";
        }

        protected override void UpdateToolResults()
        {
            // Change result view by pre-run state
            InternalROI.Visible = Visible && model.PreRunMode == 1;

            // Each cast assumes the model is a PatternMatch; with any other model, 'as' yields
            // null and reading the property throws.
            matchResults = (model as PatternMatch).Results;
            contourPoints = (model as PatternMatch).CONTOUR_POINTS;
            templateContourPoints = (model as PatternMatch).TEMPLATE_CONTOUR_POINTS;
            features = (model as PatternMatch).Features;

            Canvas canvas = result.Template.FindName("canvas", result) as Canvas;
            // Every refresh rebuilds all shapes, so the old ones and their event handlers are
            // dropped here instead of piling up.
            canvas.Children.Clear();
            result.Visibility = (Visible) ? Visibility.Visible : Visibility.Hidden;

            if (matchResults != null)
            {
                foreach (PatternMatch.MatchResult match in matchResults)
                {
                    // Each match is drawn at the template's current size, with its top-left corner
                    // at the match position.
                    Rectangle r = new Rectangle();
                    r.Width = InternalROI.CurrentSize.Width;
                    r.Height = InternalROI.CurrentSize.Height;
                    Canvas.SetLeft(r, match.x);
                    Canvas.SetTop(r, match.y);
                    if (match.alpha != 0)
                    {
                        // A RotateTransform with no centre turns the rectangle about its own
                        // top-left corner, which is the match point; a positive alpha turns it
                        // clockwise on screen.
                        RotateTransform transform = new RotateTransform(match.alpha);
                        r.RenderTransform = transform;
                    }
                    // One tool-wide result picks the style, so all rectangles are shown as either
                    // good or bad together.
                    if (model.IntResult == Model.TOOL_OK)
                        r.Style = Application.Current.Resources["SVEPatternMatchResultStyle"] as Style;
                    else
                        r.Style = Application.Current.Resources["SVEPatternMatchBadResultStyle"] as Style;
                    canvas.Children.Add(r);
                }

                // On the main small rectangle, draw the offset
                if (matchResults.Length != 0)
                {
                    double alpha = matchResults[0].alpha;
                    // The pivot is the same corner the rectangle turns about, so p becomes the
                    // centre of the drawn rectangle. For example, x=100, y=50, size 40x20 and
                    // alpha 90 take the unrotated centre (120,60) to p=(90,70).
                    RotateTransform transform = new RotateTransform(alpha, matchResults[0].x, matchResults[0].y);
                    Point rotatedCenter = new Point(matchResults[0].x + InternalROI.CurrentSize.Width / 2, matchResults[0].y + InternalROI.CurrentSize.Height / 2);
                    Point p = transform.Transform(rotatedCenter);

                    // Horizontal Arrow
                    Arrow horizontal = new Arrow();
                    // The cross is always axis-aligned and 100 units long in each direction,
                    // centred on p, whatever the angle.
                    horizontal.X1 = p.X - 50;
                    horizontal.Y1 = p.Y;
                    horizontal.X2 = p.X + 50;
                    horizontal.Y2 = p.Y;
                    horizontal.Style = _arrowStyle;
                    canvas.Children.Add(horizontal);

                    // Vertical Arrow
                    Arrow vertical = new Arrow();
                    // The vertical arrow runs from bottom to top.
                    vertical.X1 = p.X;
                    vertical.Y1 = p.Y + 50;
                    vertical.X2 = p.X;
                    vertical.Y2 = p.Y - 50;
                    vertical.Style = _arrowStyle;
                    canvas.Children.Add(vertical);

                    // Add dashed lines to demonstrate Theta angle only in editing mode (not in pre-run)
                    if (alpha != 0 && model.PreRunMode == 0)
                    {
                        // Rotated dashed lines
                        DoubleCollection dashes = new DoubleCollection(2);
                        // Dash pattern of 5 on and 3 off, in stroke-thickness units, shared by
                        // both dashed arrows.
                        dashes.Add(5);
                        dashes.Add(3);

                        // Horizontal
                        Arrow dHorizontal = new Arrow();
                        dHorizontal.X1 = p.X; dHorizontal.Y1 = p.Y;
                        // A point 50 to the right of the unrotated centre, turned by the same
                        // transform, lies 50 from p along the match's own x axis, because rotation
                        // keeps distances.
                        Point x = new Point(rotatedCenter.X + 50, rotatedCenter.Y);
                        Point xRotated = transform.Transform(x);
                        dHorizontal.X2 = xRotated.X; dHorizontal.Y2 = xRotated.Y;
                        dHorizontal.StrokeDashArray = dashes;
                        dHorizontal.Style = _arrowStyle;
                        canvas.Children.Add(dHorizontal);

                        // Vertical
                        Arrow dVertical = new Arrow();
                        dVertical.X1 = p.X; dVertical.Y1 = p.Y;
                        // Same construction for the match's upward axis, using the minus sign
                        // because screen y grows downward.
                        Point y = new Point(rotatedCenter.X, rotatedCenter.Y - 50);
                        Point yRotated = transform.Transform(y);
                        dVertical.X2 = yRotated.X; dVertical.Y2 = yRotated.Y;
                        dVertical.StrokeDashArray = dashes;
                        dVertical.Style = _arrowStyle;
                        canvas.Children.Add(dVertical);

                        // Arc for theta
                        Point start = new Point(p.X, p.Y - 25);
                        // Turning the point 25 above p about p by alpha puts the arc's end on the
                        // same radius-25 circle. With alpha 45 it lands near (p.X+17.7, p.Y-17.7).
                        RotateTransform t = new RotateTransform(alpha, p.X, p.Y);
                        Point endRotated = t.Transform(start);

                        PathFigure pathFigure = new PathFigure();
                        pathFigure.StartPoint = start;

                        // Positive angles are clockwise in WPF, so the arc sweeps from the
                        // vertical toward the rotated vertical in the direction the match turned.
                        SweepDirection sweepDirection = (alpha > 0) ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
                        // isLargeArc is false, so the arc drawn is at most a half circle between
                        // the two points.
                        ArcSegment arcSegment = new ArcSegment(endRotated, new Size(25, 25), 0, false, sweepDirection, true);
                        pathFigure.Segments.Add(arcSegment);

                        PathGeometry pathGeometry = new PathGeometry();
                        pathGeometry.Figures.Add(pathFigure);

                        Path path = new Path();
                        path.Style = _pathStyle;
                        path.Data = pathGeometry;
                        canvas.Children.Add(path);
                    }
                }
            }

            int timeElapsed1 = DateTime.Now.Millisecond + DateTime.Now.Second * 1000;

            // Draw Contour Points
            if (model.DebugView)
                if (contourPoints != null && contourPoints.Length != 0)
                {
                    // Console timing of the contour drawing step.
                    int timeElapsed = DateTime.Now.Second * 1000 + DateTime.Now.Millisecond;
                    // Iterate over connected components
                    foreach (PointCollection pc in ContoursUtil.PointArrayToConnectedComponentList(contourPoints, (Model as PatternMatch).SUBSAMPLING))
                    {
                        // Create Polyline
                        Polyline line = new Polyline();
                        // Each connected component gets its own polyline, so it can be hovered,
                        // removed or split on its own.
                        line.Style = _contoursStyle;
                        // The line holds the very collection produced by ContoursUtil, and
                        // DeleteLine adds or removes this same object in the model's removal list.
                        line.Points = pc;
                        // All four handlers are wired here, and each of them does nothing unless
                        // PreRunMode is 1.
                        line.MouseEnter += SelectLine;
                        line.MouseLeave += UnselectLine;
                        line.MouseLeftButtonUp += DeleteLine;
                        line.MouseRightButtonUp += SplitLine;

                        canvas.Children.Add(line);
                    }

                    int timeElapsed2 = DateTime.Now.Second * 1000 + DateTime.Now.Millisecond;

                    System.Console.WriteLine("tempo" + (timeElapsed2 - timeElapsed));
                }

            int timeElapsed3 = DateTime.Now.Millisecond + DateTime.Now.Second * 1000;

            System.Console.WriteLine("elapsed time " + (timeElapsed3 - timeElapsed1));

            if (features != null)
            {
                // Investigating Pattern Match Errors/Misses
                int c = 0;
                foreach (PatternMatch.Feature feature in features)
                {
                    Rectangle r = new Rectangle();
                    r.Width = 3;
                    r.Height = 3;
                    // The 3x3 square is centred on the feature; a feature at (40,20) covers 38.5
                    // to 41.5 horizontally.
                    Canvas.SetLeft(r, (feature.x - r.Width / 2));
                    Canvas.SetTop(r, (feature.y - r.Height / 2));
                    r.Style = Application.Current.Resources["PatternMatchFirstTenCornerResultStyleDS"] as Style;
                    canvas.Children.Add(r);
                    c++;
                }
            }
        }

        /// <summary>
        /// Hover highlight: a plain kept line becomes focused kept, and a plain removed line
        /// becomes focused removed. Any other style is left unchanged.
        /// </summary>
        private void SelectLine(object sender, MouseEventArgs mea)
        {
            if (model.PreRunMode == 1)
            {
                Polyline pMatch = (Polyline)sender;

                System.Console.WriteLine("LINE SELECTED!!!");
                if (pMatch.Style.Equals(_contoursStyle))
                {
                    pMatch.Style = _contoursSelectionStyle;
                }
                else if (pMatch.Style.Equals(_contoursDeletedStyle))
                {
                    pMatch.Style = _contoursDeletedSelectionStyle;
                }
                (sender as Polyline).Cursor = Cursors.Hand;
            }
        }

        /// <summary>
        /// Reverses SelectLine, turning the focused styles back into their plain ones.
        /// </summary>
        private void UnselectLine(object sender, MouseEventArgs mea)
        {
            if (model.PreRunMode == 1)
            {
                Polyline pMatch = (Polyline)sender;

                System.Console.WriteLine("LINE UNSELECTED!!!");
                if (pMatch.Style.Equals(_contoursSelectionStyle))
                {
                    pMatch.Style = _contoursStyle;
                }
                else if (pMatch.Style.Equals(_contoursDeletedSelectionStyle))
                {
                    pMatch.Style = _contoursDeletedStyle;
                }
                (sender as Polyline).Cursor = Cursors.Arrow;
            }
        }

        private void DeleteLine(object sender, MouseButtonEventArgs mea)
        {
            if (model.PreRunMode == 1)
            {
                System.Console.WriteLine("LINE DELETED!!!");
                Polyline pMatch = (Polyline)sender;
                // Only the focused styles count here, so a line that was never hovered keeps its
                // list membership, although the view is still refreshed. The refresh clears the
                // canvas, so this polyline is replaced by a new one.
                if (pMatch.Style.Equals(_contoursSelectionStyle))
                {
                    // Case: from main model changes to removed model
                    (model as PatternMatch).REMOVED_COMPONENTS.Add(pMatch.Points);
                }
                else if (pMatch.Style.Equals(_contoursDeletedSelectionStyle))
                {
                    // Case: from removed model changes to main model
                    (model as PatternMatch).REMOVED_COMPONENTS.Remove(pMatch.Points);
                }

                // Update View
                ActivateROIEvent();

                // Update cursor due Canvas Updating
                (sender as Polyline).Cursor = Cursors.Arrow;
            }
        }

        private void SplitLine(object sender, MouseButtonEventArgs mea)
        {
            // The cast runs before the mode check, so the sender must be a Polyline even outside
            // PreRunMode 1.
            Polyline pMatch = (Polyline)sender;
            if (model.PreRunMode == 1)
                // If the selected line is valid for removal
                if (pMatch.Style.Equals(_contoursSelectionStyle))
                {
                    System.Console.WriteLine("LINE SPLITTED!!!");
                    // Only a hovered kept line can be split; removed lines are ignored.
                    Canvas canvas = result.Template.FindName("canvas", result) as Canvas;

                    // remove line
                    canvas.Children.Remove(pMatch);

                    // Remove old lines
                    foreach (Polyline l in removedLines)
                        canvas.Children.Remove(l);

                    // Where was clicked
                    Point p = mea.GetPosition(canvas);

                    // Generate Polylines
                    Polyline line1 = new Polyline();
                    // Both halves get the same four handlers, so each can be hovered, removed or
                    // split again.
                    line1.Style = _contoursStyle;
                    line1.MouseEnter += SelectLine;
                    line1.MouseLeave += UnselectLine;
                    line1.MouseLeftButtonUp += DeleteLine;
                    line1.MouseRightButtonUp += SplitLine;

                    // For points A, B, C, D with the click near C, A and B go to line1 and C and D
                    // go to line2. If no point is near the click, line2 stays empty; if the first
                    // point is near it, line1 stays empty.
                    Polyline line2 = new Polyline();
                    line2.Style = _contoursStyle;
                    line2.MouseEnter += SelectLine;
                    line2.MouseLeave += UnselectLine;
                    line2.MouseLeftButtonUp += DeleteLine;
                    line2.MouseRightButtonUp += SplitLine;

                    // Points go to the first half until the first point near the click; every
                    // later point goes to the second half, even one that moves away again.
                    bool line1Flag = true;
                    // Create points lists
                    foreach (Point point in pMatch.Points)
                    {
                        // Update line1 flag, if there are no more points, goes to line2
                        if (
                            !ContoursUtil.IsFarApart(point, p,
                            (Model as PatternMatch).SUBSAMPLING))
                            line1Flag = false;

                        // Add the point to proper line
                        if (line1Flag)
                            line1.Points.Add(point);
                        else
                            line2.Points.Add(point);
                    }

                    // Insert the lines
                    canvas.Children.Add(line1);
                    // The halves exist only on the canvas. The next UpdateToolResults rebuilds the
                    // lines from the model's contour points, and removing a half stores that
                    // half's own new collection.
                    canvas.Children.Add(line2);

                    // Adding these lines back after the halves places them later in Children, so
                    // they are drawn above them.
                    foreach (Polyline l in removedLines)
                        canvas.Children.Add(l);

                    canvas.Cursor = Cursors.Arrow;

                    // Mark the event used
                    mea.Handled = true;
                }
        }
    }
}
