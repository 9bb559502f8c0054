/*
 * Resizes a Canvas element around its centre, which can also be shifted by deltaCX and deltaCY,
 * and clamps the size to the bounds' minimums. It then checks the result against the bounds and,
 * if rejected, restores the old position and size and returns false.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace VisionToolLibrary5.ROIShapeChange
{
    public class ResizeElement
    {
        public static bool RepositionElementAfterResize(double deltaCX, double deltaCY, double deltaHeight, double deltaWidth, FrameworkElement element, ElementBounds bounds)
        {
            double element_oldLeft = Canvas.GetLeft(element);
            double element_oldTop = Canvas.GetTop(element);

            // Equals is used because NaN == NaN is false while Double.NaN.Equals(Double.NaN) is
            // true. An unset size becomes the measured DesiredSize so that the arithmetic below
            // works, and it stays that way even after a rollback.
            if (element.Width.Equals(Double.NaN))
                element.Width = element.DesiredSize.Width;

            if (element.Height.Equals(Double.NaN))
                element.Height = element.DesiredSize.Height;

            // The centre is taken after NaN sizes are replaced by the measured ones.
            double element_oldCenterX = element_oldLeft + element.Width / 2 + deltaCX;
            double element_oldCenterY = element_oldTop + element.Height / 2 + deltaCY;

            double oldHeight = element.Height;
            double oldWidth = element.Width;

            // If MinHeight were 20, a height of 50 with deltaHeight -40 would give 20, not 10.
            element.Height = Math.Max(bounds.MinHeight, element.Height + deltaHeight);
            element.Width = Math.Max(bounds.MinWidth, element.Width + deltaWidth);

            // Example: left 100 and width 40 give centre 120 when deltaCX is 0. Growing to width
            // 60 gives a new left of 90, keeping the centre at 120.
            double element_newLeft = element_oldCenterX - element.Width / 2;
            double element_newTop = element_oldCenterY - element.Height / 2;

            Canvas.SetLeft(element, element_newLeft);
            Canvas.SetTop(element, element_newTop);

            if (bounds.IsInBounds(element))
            {
                return true;
            }
            else
            {
                Canvas.SetLeft(element, element_oldLeft);
                Canvas.SetTop(element, element_oldTop);
                element.Height = oldHeight;
                element.Width = oldWidth;
                return false;
            }
        }
    }
}
