/*
 * Moves an element on a Canvas by a horizontal and vertical delta and keeps the move only when the
 * bounds accept it. Otherwise it restores the old Left and Top and returns false; a null element
 * also returns false.
 */
using System.Windows;
using System.Windows.Controls;

namespace VisionToolLibrary5.ROIShapeChange
{
    public class MoveElement
    {
        // This translates the element by dX and dY
        public static bool UpdatePosition(FrameworkElement adornedElement, double horizontalChange, double verticalChange, ElementBounds bounds)
        {
            if (null == adornedElement)
            {
                return false;
            }
            else
            {
                double left = Canvas.GetLeft(adornedElement), top = Canvas.GetTop(adornedElement);
                double deltaX = horizontalChange, deltaY = verticalChange;
                // The new position is written before checking because IsInBounds reads Canvas.Left
                // and Top from the element itself. For example, a left of 10 with a delta of 5
                // becomes 15, and returns to 10 if rejected.
                Canvas.SetLeft(adornedElement, left + deltaX);
                Canvas.SetTop(adornedElement, top + deltaY);
                if (bounds.IsInBounds(adornedElement))
                {
                    return true;
                }
                else
                {
                    Canvas.SetLeft(adornedElement, left);
                    Canvas.SetTop(adornedElement, top);
                    return false;
                }
            }
        }
    }
}
