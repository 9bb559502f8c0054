using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace VisionToolLibrary5.Adorners
{
    /// <summary>
    /// Corners and side midpoints of an element on the canvas.
    /// </summary>
    public enum ResizeIndeces
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Left,
        Right
    }

    /// <summary>
    /// Geometry of rotated elements on a canvas. An element sits at Canvas.Left/Top with its Width and
    /// Height and turns about its centre by the angle of its RotateTransform.
    /// </summary>
    public static class Shared
    {
        public static class TransformUtils
        {
            /// <summary>
            /// The element's rotation, found directly or in a TransformGroup. With create, an element
            /// without one gets a rotation of 0 about its centre.
            /// </summary>
            public static RotateTransform GetRotateTransform(FrameworkElement element, bool create = false)
            {
                RotateTransform rotate = element.RenderTransform as RotateTransform;
                TransformGroup group = element.RenderTransform as TransformGroup;
                if (rotate == null && group != null)
                {
                    foreach (Transform transform in group.Children)
                    {
                        if (transform is RotateTransform)
                            rotate = (RotateTransform)transform;
                    }
                }
                if (rotate == null && create)
                {
                    rotate = new RotateTransform(0, element.Width / 2, element.Height / 2);
                    element.RenderTransform = rotate;
                }
                return rotate;
            }
        }

        /// <summary>
        /// The element's rotation in radians.
        /// </summary>
        public static double GetAngle(this FrameworkElement element)
        {
            RotateTransform rotate = TransformUtils.GetRotateTransform(element);
            return rotate == null ? 0 : rotate.Angle * Math.PI / 180;
        }

        public static void SetAngle(UIElement element, double degrees)
        {
            RotateTransform rotate = element.RenderTransform as RotateTransform;
            if (rotate == null)
                element.RenderTransform = new RotateTransform(degrees);
            else
                rotate.Angle = degrees;
        }

        /// <summary>
        /// Brings the element's angle into 0 to 360 degrees, e.g. -90 becomes 270.
        /// </summary>
        public static void NormalizeAngle(FrameworkElement element)
        {
            RotateTransform rotate = TransformUtils.GetRotateTransform(element);
            if (rotate != null)
                rotate.Angle = ((rotate.Angle % 360) + 360) % 360;
        }

        /// <summary>
        /// Turns a drag measured in the rotated element's own axes into canvas axes.
        /// </summary>
        public static void NormalizeDragDelta(ref double horizontal, ref double vertical, double angle)
        {
            double x = horizontal * Math.Cos(angle) - vertical * Math.Sin(angle);
            double y = horizontal * Math.Sin(angle) + vertical * Math.Cos(angle);
            horizontal = x;
            vertical = y;
        }

        public static Point GetCenter(FrameworkElement element)
        {
            return new Point(Canvas.GetLeft(element) + element.Width / 2, Canvas.GetTop(element) + element.Height / 2);
        }

        /// <summary>
        /// Turns point about center by angle degrees, clockwise on the canvas.
        /// </summary>
        public static Point GetRotatedPoint(Point point, double degrees, Point center)
        {
            return new RotateTransform(degrees, center.X, center.Y).Transform(point);
        }

        /// <summary>
        /// Canvas position of a corner or side midpoint of a box at topLeft with size, turned by
        /// angle radians about its centre.
        /// </summary>
        public static Point GetRotatedPoint(ResizeIndeces index, double angle, Size size, Point topLeft)
        {
            Point point = topLeft;
            switch (index)
            {
                case ResizeIndeces.TopRight:
                    point.X += size.Width;
                    break;
                case ResizeIndeces.BottomLeft:
                    point.Y += size.Height;
                    break;
                case ResizeIndeces.BottomRight:
                    point.X += size.Width;
                    point.Y += size.Height;
                    break;
                case ResizeIndeces.Left:
                    point.Y += size.Height / 2;
                    break;
                case ResizeIndeces.Right:
                    point.X += size.Width;
                    point.Y += size.Height / 2;
                    break;
            }
            Point center = new Point(topLeft.X + size.Width / 2, topLeft.Y + size.Height / 2);
            return GetRotatedPoint(point, angle * 180 / Math.PI, center);
        }

        public static Point GetRotatedPoint(ResizeIndeces index, FrameworkElement element)
        {
            return GetRotatedPoint(index, element.GetAngle(), new Size(element.Width, element.Height),
                new Point(Canvas.GetLeft(element), Canvas.GetTop(element)));
        }

        /// <summary>
        /// True when all four corners of the element lie inside the rectangle.
        /// </summary>
        public static bool Contains(Rect rect, FrameworkElement element)
        {
            foreach (Point corner in GetCorners(element))
            {
                if (!rect.Contains(corner))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// True when all four corners of inner lie inside outer, both possibly rotated.
        /// </summary>
        public static bool Contains(FrameworkElement outer, FrameworkElement inner)
        {
            Point outerCenter = GetCenter(outer);
            double outerDegrees = outer.GetAngle() * 180 / Math.PI;
            Rect outerRect = new Rect(Canvas.GetLeft(outer), Canvas.GetTop(outer), outer.Width, outer.Height);
            foreach (Point corner in GetCorners(inner))
            {
                if (!outerRect.Contains(GetRotatedPoint(corner, -outerDegrees, outerCenter)))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// True when inner still lies inside the element being changed.
        /// </summary>
        public static bool IsContained(FrameworkElement inner, FrameworkElement element)
        {
            return Contains(element, inner);
        }

        private static Point[] GetCorners(FrameworkElement element)
        {
            return new Point[] {
                GetRotatedPoint(ResizeIndeces.TopLeft, element), GetRotatedPoint(ResizeIndeces.TopRight, element),
                GetRotatedPoint(ResizeIndeces.BottomLeft, element), GetRotatedPoint(ResizeIndeces.BottomRight, element) };
        }
    }
}
