using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace VisionToolLibrary5
{
    /// <summary>
    /// Rectangular region of an edge tool, drawing the edges found in the last run as dots. kind
    /// tells the tools apart: 0 edge position (EdgeLocator), 1 edge count (EdgeCount), 2 caliper
    /// (Calibre).
    /// </summary>
    public class PosRectROI : ROI
    {
        private readonly int kind;

        public PosRectROI(int kind, bool allowRotation)
            : base(allowRotation)
        {
            this.kind = kind;
        }

        protected override string GetResultTemplateName()
        {
            return "EdgeResultTemplate";
        }

        protected override bool IsValidModel(Tool tool)
        {
            switch (kind)
            {
                case 0:
                    return tool is EdgeLocator;
                case 1:
                    return tool is EdgeCount;
                default:
                    return tool is Calibre;
            }
        }

        /// <summary>
        /// The overlay spans the canvas; the edges are in image coordinates and are drawn at the
        /// zoom of the adorner type.
        /// </summary>
        protected override void UpdateToolResults()
        {
            result.Height = ToolContainer.CANVAS_HEIGHT;
            result.Width = ToolContainer.CANVAS_WIDTH;
            base.UpdateToolResults();
            Canvas canvas = result.Template.FindName("canvas", result) as Canvas;
            canvas.Children.Clear();
            result.Visibility = Visible ? Visibility.Visible : Visibility.Hidden;
            int zoom = 1 << _adornerType;
            foreach (PointF edge in GetEdges())
            {
                Ellipse dot = new Ellipse();
                dot.Width = 6;
                dot.Height = 6;
                Canvas.SetLeft(dot, edge.X * zoom - 3);
                Canvas.SetTop(dot, edge.Y * zoom - 3);
                dot.Style = Application.Current.Resources["EdgeResultStyle"] as Style;
                canvas.Children.Add(dot);
            }
        }

        private PointF[] GetEdges()
        {
            PointF[] edges = null;
            switch (kind)
            {
                case 0:
                    PointF edge = ((EdgeLocator)model).EdgePosition;
                    if (edge.X >= 0 && edge.Y >= 0)
                        edges = new PointF[] { edge };
                    break;
                case 1:
                    edges = ((EdgeCount)model).EdgePositions;
                    break;
                default:
                    edges = ((Calibre)model).Positions;
                    break;
            }
            return edges ?? new PointF[0];
        }
    }
}
