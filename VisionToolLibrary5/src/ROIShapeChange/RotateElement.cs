/*
 * Rotates an element by a delta angle through its RotateTransform and undoes the rotation if the
 * element no longer fits its enclosing element or bounding rectangle. If the element's Resources
 * hold an element under the key "internal", that element is carried along. Its centre is moved to
 * the point rotated about the outer element's centre, and its angle is set to match the outer one.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using VisionToolLibrary5.Adorners;

namespace VisionToolLibrary5.ROIShapeChange
{
    public class RotateElement
    {
        public static bool Rotate(FrameworkElement adornedElement, double deltaDegree, ElementBounds bounds)
        {
            RotateTransform rt = Shared.TransformUtils.GetRotateTransform(adornedElement, true);

            rt.Angle += deltaDegree;
            Shared.NormalizeAngle(adornedElement);
            // rt is fetched again after NormalizeAngle, so the undo below and the angle copied to
            // the internal element use the transform as it stands after normalizing.
            rt = Shared.TransformUtils.GetRotateTransform(adornedElement);

            // Only the outer element and the bounding rectangle are checked here;
            // bounds.InnerElement is not consulted for rotation.
            if (!bounds.IsContainedInEnclosingElement(adornedElement))
            {
                rt.Angle -= deltaDegree;
                return false;
            }

            FrameworkElement internalElement = null;
            double internalDeltaCX = 0;
            double internalDeltaCY = 0;

            // if there is an internal element
            IDictionaryEnumerator enumerator = adornedElement.Resources.GetEnumerator();
            while (enumerator.MoveNext())
                if (enumerator.Key.Equals("internal"))
                    internalElement = (FrameworkElement)enumerator.Value;

            if (null != internalElement)
            {
                Point intCenterNew = Shared.GetRotatedPoint(Shared.GetCenter(internalElement), deltaDegree, Shared.GetCenter(adornedElement));

                // The delta is the rotated centre minus the current centre. For example, a rotated
                // centre of (130,80) from (120,80) gives a move of 10 and 0.
                internalDeltaCX = intCenterNew.X - Shared.GetCenter(internalElement).X;
                internalDeltaCY = intCenterNew.Y - Shared.GetCenter(internalElement).Y;

                // This instance keeps RespectBoundingRect false and has no outer or inner element,
                // so the UpdatePosition call below accepts any move.
                ElementBounds eleBound = new ElementBounds();

                eleBound.BoundingRect = new Rect(Canvas.GetLeft(adornedElement), Canvas.GetTop(adornedElement), adornedElement.Width, adornedElement.Height);

                MoveElement.UpdatePosition(internalElement, internalDeltaCX, internalDeltaCY, eleBound); 

                // The internal element takes the outer element's current angle instead of adding
                // deltaDegree, so both stay at the same angle.
                Shared.TransformUtils.GetRotateTransform(internalElement, true).Angle = rt.Angle;
                Shared.NormalizeAngle(internalElement);
                RotateTransform rt_ = Shared.TransformUtils.GetRotateTransform(internalElement);               

                double internalElement_left = Canvas.GetLeft(internalElement);
                double internalElement_top = Canvas.GetTop(internalElement);

                Canvas.SetLeft(internalElement, internalElement_left);
                Canvas.SetTop(internalElement, internalElement_top);
                internalElement.InvalidateArrange();

            }

            // Requests a new layout pass so the changed transform is shown.
            adornedElement.InvalidateArrange();
            return true;
        }
    }
}
