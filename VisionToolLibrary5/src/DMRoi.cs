/*
 * Draws the results of a DataMatrixTool over its region of interest. UpdateToolResults clears the
 * canvas inside the result template and, for each found code, adds a styled polygon through its
 * four corners. It also adds a 30 by 30 square with the code's 1-based number, centred on the
 * bounding box of those corners.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls.Primitives;
using WPFResourceLibrary.Shared;

namespace VisionToolLibrary5
{
    public class DMRoi : ROI
    {
        #region Constructor
        public DMRoi()
        {
            // Rotation and background drawing are switched off through fields inherited from ROI.
            _allowRotation = false;
            _drawBackground = false;
        }

        public DMRoi(bool allowRotation)
            : this()
        {
            _allowRotation = false;
        }
        #endregion Constructor
        #region Tool Creation
        protected override string GetResultTemplateName()
        {
            return "DataMatrixResultTemplate";
        }

        protected override void UpdateToolResults()
        {
            // The result template must contain a Canvas named canvas; otherwise the as-cast yields
            // null and the Clear call below throws.
            Canvas rsltCanvas = result.Template.FindName("canvas", result) as Canvas;
            // Clearing first makes every update redraw from scratch instead of stacking shapes
            // from earlier results.
            rsltCanvas.Children.Clear();
            // Hidden keeps the result element's layout space while not drawing it.
            result.Visibility = (Visible ? Visibility.Visible : Visibility.Hidden);
            // model must be a DataMatrixTool for the casts to work; a null CORNERS array leaves
            // the canvas empty.
            if ((model as DataMatrixTool).CORNERS != null)
            {
                // Corners are stored four per code, so code k uses indices 4k to 4k+3; for example
                // code 1 reads entries 4 to 7. CORNERS must hold at least 4 × DM_FOUND points.
                for (int k = 0; k < (model as DataMatrixTool).DM_FOUND; k++)
                {
                    Polygon poly = new Polygon();
                    PointCollection pts = new PointCollection();
                    // Each corner is copied from the tool's integer System.Drawing point into a
                    // WPF point.
                    pts.Add(new Point((model as DataMatrixTool).CORNERS[4 * k].X, (model as DataMatrixTool).CORNERS[4 * k].Y));
                    pts.Add(new Point((model as DataMatrixTool).CORNERS[4 * k + 1].X, (model as DataMatrixTool).CORNERS[4 * k + 1].Y));
                    pts.Add(new Point((model as DataMatrixTool).CORNERS[4 * k + 2].X, (model as DataMatrixTool).CORNERS[4 * k + 2].Y));
                    pts.Add(new Point((model as DataMatrixTool).CORNERS[4 * k + 3].X, (model as DataMatrixTool).CORNERS[4 * k + 3].Y));
                    poly.Points = pts;
                    poly.Style = Application.Current.Resources["DataMatrixResultPolygonStyleDS"] as Style;
                    rsltCanvas.Children.Add(poly);

                    // Starting from the extreme double values lets the first corner set all four
                    // bounds.
                    double lowX = Double.MaxValue, highX = Double.MinValue, lowY = Double.MaxValue, highY = Double.MinValue;
                    foreach (Point p in pts)
                    {
                        if (p.X < lowX)
                            lowX = p.X;
                        if (p.X > highX)
                            highX = p.X;
                        if (p.Y < lowY)
                            lowY = p.Y;
                        if (p.Y > highY)
                            highY = p.Y;
                    }


                    // Subtracting half of the 30-unit size centres the square. Corners spanning x
                    // 100 to 160 give a centre of 130 and a left edge of 115.
                    double squareX = lowX + (highX - lowX) / 2 - 15;
                    double squareY = lowY + (highY - lowY) / 2 - 15;
                    Rectangle rect = new Rectangle();
                    rect.Width = 30;
                    rect.Height = 30;
                    Canvas.SetLeft(rect, squareX);
                    Canvas.SetTop(rect, squareY);
                    rect.Style = Application.Current.Resources["DataMatrixResultRectStyleDS"] as Style;
                    rsltCanvas.Children.Add(rect);
                    // The label is added after the square, so it is drawn on top of it.
                    TextBlock val = new TextBlock();
                    val.Width = 30;
                    val.Height = 30;
                    val.Text = (k + 1) + "";
                    Canvas.SetLeft(val, squareX);
                    Canvas.SetTop(val, squareY);
                    val.Style = Application.Current.Resources["DataMatrixResultValueStyleDS"] as Style;
                    rsltCanvas.Children.Add(val);
                }
            }
        }
        #endregion Tool Creation
    }
}
