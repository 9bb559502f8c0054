/*
 * Scrolls an element hosted on a canvas into the visible part of the viewer, allowing for its
 * rotation and the view's scale. BringToView reads the element's canvas position, size and angle,
 * then adjusts the horizontal offset before the vertical one. Each axis computes four rotated
 * corners, checks that their spread plus a margin fits the viewport, and tries the corners in a
 * fixed order until one needs a scroll. GetScrollOffsetDelta does the arithmetic for each
 * coordinate.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using VisionToolLibrary5.Adorners;

namespace VisionToolLibrary5.Utils
{
    public class ExtendedScrollViewer : ScrollViewer 
    {
        public ExtendedScrollViewer()
        {
            // Tab navigation and keyboard focus pass over the viewer itself.
            this.IsTabStop = false;
            this.Focusable = false;
        }
        /// <summary>
        /// With both scales at or below 0.1 the framework's own BringIntoView is used; otherwise
        /// the offsets are computed from Canvas.Left/Top, the actual size and the angle. A scale of
        /// 0.1 on one axis with 0.5 on the other still takes the computed path.
        /// </summary>
        public void BringToView(FrameworkElement element , double scaleX, double scaleY)
        {
            if(element!=null )
            {
                if(scaleX<=0.1 && scaleY <= 0.1)
                {
                    element.BringIntoView();
                }
                else
                {
                    Size size = new Size(element.ActualWidth , element.ActualHeight);
                    Point topLeft = new Point(Canvas.GetLeft(element), Canvas.GetTop(element));
                    double angle = element.GetAngle();

                    SetHorizontalScrollOffset(size, topLeft, angle, scaleX, scaleY);
                    SetVerticalScrollOffset(size, topLeft, angle, scaleX, scaleY);
                }
            }
        }

        private void SetVerticalScrollOffset(Size size, Point topLeft, double angle, double scaleX, double scaleY)
        {
            Point topLeftRotated = Shared.GetRotatedPoint(ResizeIndeces.TopLeft, angle, size, topLeft);
            Point topRightRotated = Shared.GetRotatedPoint(ResizeIndeces.TopRight, angle, size, topLeft);
            Point bottomLeftRotated = Shared.GetRotatedPoint(ResizeIndeces.BottomLeft, angle, size, topLeft);
            Point bottomRightRotated = Shared.GetRotatedPoint(ResizeIndeces.BottomRight , angle , size , topLeft);
            // Nothing scrolls unless the corners' vertical spread plus the margin is smaller than
            // the viewer height; then corners are tried top-left, top-right, bottom-left,
            // bottom-right, and only the first that yields a nonzero shift is applied.
            if(CanDisplayInVisibleVerticalLength(topLeftRotated, topRightRotated, bottomLeftRotated, bottomRightRotated))
            {
                if (!TrySetElementInVisibleVerticalArea(topLeftRotated.Y, size, scaleX, scaleY))
                    if (!TrySetElementInVisibleVerticalArea(topRightRotated.Y, size, scaleX, scaleY))
                        if (!TrySetElementInVisibleVerticalArea(bottomLeftRotated.Y, size, scaleX, scaleY))
                            TrySetElementInVisibleVerticalArea(bottomRightRotated.Y, size, scaleX, scaleY);
            }
        }

        private void SetHorizontalScrollOffset(Size size, Point topLeft, double angle, double scaleX, double scaleY)
        {
            Point topLeftRotated = Shared.GetRotatedPoint(ResizeIndeces.TopLeft, angle, size, topLeft);
            Point topRightRotated = Shared.GetRotatedPoint(ResizeIndeces.TopRight, angle, size, topLeft);
            Point bottomLeftRotated = Shared.GetRotatedPoint(ResizeIndeces.BottomLeft, angle, size, topLeft);
            Point bottomRightRotated = Shared.GetRotatedPoint(ResizeIndeces.BottomRight, angle, size, topLeft);
            // Same corner order and stop-at-first-scroll rule as the vertical case, applied to X
            // and the viewer width.
            if (CanDisplayInVisibleHorizontalLength(topLeftRotated, topRightRotated, bottomLeftRotated, bottomRightRotated))
            {
                if (!TrySetElementInVisibleHorizontalArea(topLeftRotated.X, size, scaleX))
                    if (!TrySetElementInVisibleHorizontalArea(topRightRotated.X, size, scaleX))
                        if (!TrySetElementInVisibleHorizontalArea(bottomLeftRotated.X, size, scaleX))
                            TrySetElementInVisibleHorizontalArea(bottomRightRotated.X, size, scaleX);
            }
        }

        /// <summary>
        /// Returns true only when it actually changed HorizontalOffset, which is what ends the
        /// corner chain in the caller.
        /// </summary>
        private Boolean TrySetElementInVisibleHorizontalArea(double xCoordinate, Size size, double scaleX)
        {
            Console.WriteLine("ROI X " + xCoordinate);

            double offsetDelta = GetScrollOffsetDelta(scaleX, size.Width, ActualWidth,
                                xCoordinate, HorizontalOffset);
            if (offsetDelta != 0)
            {
                Console.WriteLine("ROI X " + xCoordinate + "offset happened");
                this.ScrollToHorizontalOffset(HorizontalOffset + offsetDelta);
                return true;
            }
            return false;
        }
        private Boolean TrySetElementInVisibleVerticalArea(double yCoordinate, Size size , double scaleX,double scaleY)
        {
            Console.WriteLine("ROI Y " + yCoordinate);
            double offsetDelta = GetScrollOffsetDelta(scaleY,  size.Height, ActualHeight,
                    yCoordinate , VerticalOffset);
            if(offsetDelta != 0)
            {
                Console.WriteLine("ROI Y " + yCoordinate + "offset happened");
                this.ScrollToVerticalOffset(VerticalOffset + offsetDelta);
                return true;
            }
            return false;
        }
        /// <summary>
        /// The span is compared in unscaled corner coordinates, and the test is strict, so a span
        /// equal to ActualWidth minus the margin is rejected.
        /// </summary>
        private Boolean CanDisplayInVisibleHorizontalLength(Point topLeft , Point topRight , Point bottomLeft , Point bottomRight)
        {
            double minX = Math.Min(Math.Min(topLeft.X, topRight.X), Math.Min(bottomLeft.X, bottomRight.X));
                double maxX = Math.Max(Math.Max(topLeft.X, topRight.X), Math.Max(bottomLeft.X, bottomRight.X));
            if (maxX - minX + Constants.CanvasMinimumMargin < ActualWidth)
                return true;
            return false;
        }
        private Boolean CanDisplayInVisibleVerticalLength(Point topLeft, Point topRight, Point bottomLeft, Point bottomRight)
        {
            double minY = Math.Min(Math.Min(topLeft.Y, topRight.Y), Math.Min(bottomLeft.Y, bottomRight.Y));
            double maxY = Math.Max(Math.Max(topLeft.Y, topRight.Y), Math.Max(bottomLeft.Y, bottomRight.Y));
            if (maxY - minY + Constants.CanvasMinimumMargin < ActualHeight)
                return true;
            return false;
        }
        /// <summary>
        /// Returns a shift only when the scaled element length is shorter than the viewport. A
        /// coordinate of 30 at scale 2 becomes 60; with offset 100 the result is -40, scrolling
        /// back to 60. The visible band ends 4 margins before offset plus length, so with offset
        /// 100 and length 400 a scaled 600 yields 600 - (500 - 4 × margin). Inside the band, or
        /// when the element is too large, it returns 0.
        /// </summary>
        private double GetScrollOffsetDelta(double scale, double elementLength, double scrollLength, double coordinate, double scrollOffset)
        {
            if(scale*elementLength < scrollLength)
            {
                double rescaledCoordinate = coordinate * scale;
                if (rescaledCoordinate < scrollOffset)
                    return (rescaledCoordinate - scrollOffset);
                else if (rescaledCoordinate > scrollOffset + scrollLength - 4 * Constants.CanvasMinimumMargin)
                    return (rescaledCoordinate - (scrollOffset + scrollLength - 4 * Constants.CanvasMinimumMargin));
            }
            return 0;
        }


    }
    
}
