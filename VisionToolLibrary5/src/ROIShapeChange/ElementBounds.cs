/*
 * Holds the limits that a region-of-interest element must keep on a Canvas: an optional outer
 * element, an optional inner element, a rectangle checked only when RespectBoundingRect is set,
 * and minimum width and height. IsInBounds combines the inner check with the enclosing check. The
 * move and resize helpers call IsInBounds after changing an element and undo the change when it
 * returns false; rotation calls only IsContainedInEnclosingElement.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using VisionToolLibrary5.Adorners;

namespace VisionToolLibrary5.ROIShapeChange
{
    public class ElementBounds
    {
        FrameworkElement outerElement;
        FrameworkElement innerElement;
        Rect boundingRect;
        bool respectBoundingRect;
        double minHeight, minWidth;

        public double MinHeight
        {
            get { return minHeight; }
            set { minHeight = value; }
        }

        public double MinWidth
        {
            get { return minWidth; }
            set { minWidth = value; }
        }

        public FrameworkElement OuterElement
        {
            get { return outerElement; }
            set { outerElement = value; }
        }

        public FrameworkElement InnerElement
        {
            get { return innerElement; }
            set { innerElement = value; }
        }

        public Rect BoundingRect
        {
            get { return boundingRect; }
            set { boundingRect = value; }
        }

        /// <summary>
        /// Writes Height on the stored Rect field itself, so the change sticks; setting Height on
        /// the copy returned by BoundingRect would leave the stored value unchanged.
        /// </summary>
        public double BoundingRectHeight
        {
            get { return boundingRect.Height; }
            set { boundingRect.Height = value; }
        }

        public bool RespectBoundingRect
        {
            get { return respectBoundingRect; }
            set { respectBoundingRect = value; }
        }

        /// <summary>
        /// By default the bounding rectangle is ignored, and the minimum sizes come from Constants,
        /// which the resize helper uses to clamp width and height.
        /// </summary>
        public ElementBounds()
        {
            RespectBoundingRect = false;
            MinWidth = Constants.RoiMinWidth;
            MinHeight = Constants.RoiMinHeight;
        }

        /// <summary>
        /// With no OuterElement the outer check passes, and BoundingRect is ANDed in only when
        /// RespectBoundingRect is true. An instance with neither set therefore accepts any
        /// position. The Console lines only print the two elements' Canvas positions and sizes.
        /// </summary>
        public bool IsContainedInEnclosingElement(FrameworkElement AdornedFrameworkElement)
        {
            bool outerBool = true;
            if (null != OuterElement)
            {
                Console.WriteLine("OuterElement:\nleft " + Canvas.GetLeft(OuterElement) + "\ntop " + Canvas.GetTop(OuterElement) + "\nwidth " + OuterElement.Width + "\nheight " + OuterElement.Height);
                Console.WriteLine("adornedElement: \nleft " + Canvas.GetLeft(AdornedFrameworkElement) + "\ntop " + Canvas.GetTop(AdornedFrameworkElement) + "\nwidth " + AdornedFrameworkElement.Width + "\nheight " + AdornedFrameworkElement.Height);

                outerBool = Shared.Contains(OuterElement, AdornedFrameworkElement);
            }
            if (RespectBoundingRect)
                outerBool = outerBool && Shared.Contains(BoundingRect, AdornedFrameworkElement);
            return outerBool;
        }

        /// <summary>
        /// Passes when no inner element is set, so only bounds that have one can reject a change
        /// here.
        /// </summary>
        protected bool IsInnerElementContained(FrameworkElement AdornedFrameworkElement)
        {
            if (null != innerElement)
            {
                Console.WriteLine("innerElement:left " + Canvas.GetLeft(innerElement) + "top " + Canvas.GetTop(innerElement) + "width " + innerElement.Width + "height " + innerElement.Height);
                Console.WriteLine("adornedElement: left " + Canvas.GetLeft(AdornedFrameworkElement) + "top " + Canvas.GetTop(AdornedFrameworkElement) + "width " + AdornedFrameworkElement.Width + "height " + AdornedFrameworkElement.Height);
                return Shared.IsContained(innerElement, AdornedFrameworkElement);
            }
            return true;
        }

        public bool IsInBounds(FrameworkElement AdornedFrameworkElement)
        {
            // The inner check runs first, and && short-circuits, so when it fails the enclosing
            // check and its console output are skipped.
            return IsInnerElementContained(AdornedFrameworkElement) && IsContainedInEnclosingElement(AdornedFrameworkElement);
        }

    }
}
