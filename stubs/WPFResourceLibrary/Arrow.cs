// Stands in for WPFResourceLibrary.Arrow, the maker's WPF shape: a line from (X1,Y1) to (X2,Y2) with
// an arrow head at the end point.
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace WPFResourceLibrary
{
    public class Arrow : Shape
    {
        public static readonly DependencyProperty X1Property = Register("X1");
        public static readonly DependencyProperty Y1Property = Register("Y1");
        public static readonly DependencyProperty X2Property = Register("X2");
        public static readonly DependencyProperty Y2Property = Register("Y2");

        /// <summary>
        /// Length of each side of the head, in canvas units.
        /// </summary>
        private const double HeadLength = 8;

        public double X1 { get { return (double)GetValue(X1Property); } set { SetValue(X1Property, value); } }
        public double Y1 { get { return (double)GetValue(Y1Property); } set { SetValue(Y1Property, value); } }
        public double X2 { get { return (double)GetValue(X2Property); } set { SetValue(X2Property, value); } }
        public double Y2 { get { return (double)GetValue(Y2Property); } set { SetValue(Y2Property, value); } }

        private static DependencyProperty Register(string name)
        {
            return DependencyProperty.Register(name, typeof(double), typeof(Arrow),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));
        }

        /// <summary>
        /// The shaft, then two strokes from the tip going back at 30 degrees on either side.
        /// </summary>
        protected override Geometry DefiningGeometry
        {
            get
            {
                Point start = new Point(X1, Y1);
                Point tip = new Point(X2, Y2);
                double angle = Math.Atan2(Y1 - Y2, X1 - X2);
                StreamGeometry geometry = new StreamGeometry();
                using (StreamGeometryContext context = geometry.Open())
                {
                    context.BeginFigure(start, false, false);
                    context.LineTo(tip, true, true);
                    context.BeginFigure(HeadPoint(tip, angle + Math.PI / 6), false, false);
                    context.LineTo(tip, true, true);
                    context.LineTo(HeadPoint(tip, angle - Math.PI / 6), true, true);
                }
                geometry.Freeze();
                return geometry;
            }
        }

        private static Point HeadPoint(Point tip, double angle)
        {
            return new Point(tip.X + HeadLength * Math.Cos(angle), tip.Y + HeadLength * Math.Sin(angle));
        }
    }
}
