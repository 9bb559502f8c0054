#region Using Directives

using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Controls.Primitives;
using VisionToolLibrary5.ROIShapeChange;

#endregion Using Directives

namespace VisionToolLibrary5.Adorners
{
	/// <summary>
	/// Adorner that covers the adorned element with one Thumb. Dragging the thumb moves the element
	/// and reports each accepted step.
	/// </summary>
	public class MoveAdorner : AdornerBase
	{
		#region Private Members

		private Thumb visualElement;
		private VisualCollection visualChildren;

		#endregion Private Members


		#region Constructor

		public MoveAdorner(UIElement adornedElement) : base(adornedElement)
		{
			InitializeAdorner(adornedElement, "MoveThumbStyle");
		}

		public MoveAdorner(UIElement adornedElement, string styleName) : base(adornedElement)
		{
			InitializeAdorner(adornedElement, styleName);
		}
		#endregion Constructor

		#region Public Methods
		public void SetStyle(string styleName)
		{
			if (visualElement != null)
			{
				// If the style key is missing, the lookup gives null and the thumb goes back to
				// its default style.
				visualElement.Style = Application.Current.Resources[styleName.ToString()] as Style;
			}
		}
		#endregion

		#region Private Methods
		private void InitializeAdorner(UIElement adornedElement, string styleName)
		{
			if (adornedElement == null)
			{
				// Checked before any visual is created, so a failed construction leaves no
				// half-built thumb.
				throw new Exception("adornedElement cannot be null");
			}
		
			// Owning the thumb through a VisualCollection puts it in this adorner's visual tree.
			// VisualChildrenCount and GetVisualChild expose it to layout and hit testing.
			visualChildren = new VisualCollection(this);

			visualElement = new Thumb();
			visualElement.Style = Application.Current.Resources[styleName] as Style;
			// Add thumb control to visual tree
			visualChildren.Add(visualElement);

			visualElement.DragDelta += new DragDeltaEventHandler (VisualElement_DragDelta);

			visualElement.DragStarted += new DragStartedEventHandler(DragStarted);
			visualElement.DragCompleted += new DragCompletedEventHandler(DragCompleted);
		}

		private void EnforceSize(FrameworkElement adornedElement)
		{
			if (adornedElement.Width.Equals(Double.NaN))
			{
				adornedElement.Width = adornedElement.DesiredSize.Width;
			}

			if (adornedElement.Height.Equals(Double.NaN))
			{
				adornedElement.Height = adornedElement.DesiredSize.Height;
			}
		}
		#endregion

		#region Protected Methods
		protected override void DragStarted(object sender, DragStartedEventArgs args)
		{
			base.DragStarted(sender, args);
		}

		private void VisualElement_DragDelta(object sender, DragDeltaEventArgs args)
		{
			FrameworkElement visualElement = AdornedFrameworkElement;

			double dragHorizontal = args.HorizontalChange;
			double dragVertical = args.VerticalChange;
		
			// Get the angle in radians from the adorned element's RenderTransform
			double angle = Shared.GetAngle(visualElement);

			// Turns the screen-space drag into the element's rotated frame before applying it.
			Shared.NormalizeDragDelta(ref dragHorizontal, ref dragVertical, angle);

			// Listeners are notified only when the move was accepted within Bounds. A refused step
			// raises no delta event.
			if (MoveElement.UpdatePosition(visualElement, dragHorizontal, dragVertical, Bounds))
			{
				// Notify about element shape change
				ElementShapeChanged();

				System.Console.WriteLine("Move triggered. dragLeft " + dragHorizontal + " dragTop " + dragVertical);
			}
		}

		/// <summary>
		/// Do the layout logic of this adorner.
		/// </summary>
		/// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
		/// <returns>The actual size that is used after the element is arranged in layout.</returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
			// This gives us the location of the top left corner of the AdornedElement
			// relative to this Adorner
			Rect location = new Rect(AdornedElement.DesiredSize);

			// The thumb fills the whole adorner, so any point on the element starts a move.
			visualElement.Width = finalSize.Width;
			visualElement.Height = finalSize.Height;
			visualElement.Arrange(new Rect(new Point(0, 0), finalSize));

			return finalSize;
		}

		/// <summary>
		/// Get the number of children in the collection.
		/// </summary>
		protected override int VisualChildrenCount
		{
			get { return visualChildren.Count; }
		}

		/// <summary>
		/// Get the Visual child at the specified index.
		/// </summary>
		/// <param name="index">The index of the desired child.</param>
		/// <returns>The Visual child at the specified index, or null if an element with the
		/// specified index does not exist.</returns>
		protected override Visual GetVisualChild(int index)
		{
			// Return the visual child at the requested index
			return visualChildren[index];
		}
		#endregion Protected Methods

	}

}
