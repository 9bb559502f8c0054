/*
 * Draws the decoding results of a barcode tool over its region of interest. Each found code gets
 * an outline polygon built from its four corner points and a small numbered box at its centre. The
 * result control, the Visible flag and the model are inherited from ROI. This class only picks the
 * result template and fills the template's canvas from the model's CORNERS and BC_FOUND values.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Win32;
using WPFResourceLibrary.Shared;

namespace VisionToolLibrary5
{
    public class BCRoi : ROI
    {
        public BCRoi()
        {
        }

        /// <summary>
        /// Only this constructor turns the background off; the parameterless one keeps the defaults
        /// of ROI.
        /// </summary>
        public BCRoi(bool allowRotation)
        {
            _allowRotation = allowRotation;
            _drawBackground = false;
        }

        protected override string GetResultTemplateName()
        {
            return "DataMatrixResultTemplate";
        }

        /// <summary>
        /// Rebuilds the canvas from scratch on each call, so shapes from an earlier result never
        /// pile up. model must be a BarcodeTool, otherwise the casts throw InvalidCastException.
        /// </summary>
        protected override void UpdateToolResults()
        {
            Canvas cvs = result.Template.FindName("canvas", result) as Canvas;
            cvs.Children.Clear();
            result.Visibility = Visible ? Visibility.Visible : Visibility.Hidden;

            // CORNERS is read as consecutive groups of four points, one group per found code, so
            // it needs at least 4 * BC_FOUND entries. With BC_FOUND of 0 the canvas is only
            // cleared.
            if (((BarcodeTool)model).CORNERS != null) 
            {
                for (int i = 0; i < ((BarcodeTool)model).BC_FOUND; i++)
                {
                    Polygon polygon = new Polygon();
                    PointCollection points = new PointCollection();

                    points.Add(new System.Windows.Point(((BarcodeTool)model).CORNERS[i * 4 + 0].X,
                        ((BarcodeTool)model).CORNERS[i * 4 + 0].Y));
                    points.Add(new System.Windows.Point(((BarcodeTool)model).CORNERS[i * 4 + 1].X,
                        ((BarcodeTool)model).CORNERS[i * 4 + 1].Y));
                    points.Add(new System.Windows.Point(((BarcodeTool)model).CORNERS[i * 4 + 2].X,
                        ((BarcodeTool)model).CORNERS[i * 4 + 2].Y));
                    points.Add(new System.Windows.Point(((BarcodeTool)model).CORNERS[i * 4 + 3].X,
                        ((BarcodeTool)model).CORNERS[i * 4 + 3].Y));

                    polygon.Points = points;
                    polygon.Style = Application.Current.Resources["DataMatrixResultPolygonStyleDS"] as Style;

                    cvs.Children.Add(polygon);

                    double XMin = double.MaxValue;
                    double YMin = double.MaxValue;
                    double XMax = double.MinValue;
                    double YMax = double.MinValue;

                    foreach (Point p in points)
                    {
                        if (p.X < XMin)
                            XMin = p.X;
                        if (p.X > XMax)
                            XMax = p.X;
                        if (p.Y < YMin)
                            YMin = p.Y;
                        if (p.Y > YMax)
                            YMax = p.Y;
                    }

                    // Centres the 30-pixel label box on the polygon's bounding box. Corners
                    // spanning X 100..200 and Y 50..90 give a centre of (150, 70), so left = 135
                    // and top = 55.
                    double left = XMin + (XMax - XMin) / 2 - 15;
                    double top = YMin + (YMax - YMin) / 2 - 15;

                    Rectangle _rect = new Rectangle();
                    _rect.Width = 30;
                    _rect.Height = 30;
                    Canvas.SetLeft(_rect, left);
                    Canvas.SetTop(_rect, top);
                    _rect.Style = System.Windows.Application.Current.Resources["DataMatrixResultRectStyleDS"] as System.Windows.Style;
                    cvs.Children.Add(_rect);

                    TextBlock _txt = new TextBlock();
                    _txt.Width = 30;
                    _txt.Height = 30;
                    // Labels count from 1, so the first code in the arrays shows "1".
                    _txt.Text = "" + (i + 1);
                    Canvas.SetLeft(_txt, left);
                    Canvas.SetTop(_txt, top);
                    _txt.Style = System.Windows.Application.Current.Resources["DataMatrixResultValueStyleDS"] as System.Windows.Style;
                    cvs.Children.Add(_txt);
                }
            }
        }
    }
}
