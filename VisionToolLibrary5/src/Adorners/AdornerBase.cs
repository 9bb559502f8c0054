/*
 * Base for adorners that edit an ROI element: it gives the adorner a minimum size, holds the
 * bounds that changes are checked against, and turns thumb drag start, drag progress and drag
 * completion into three public events. Derived adorners connect their thumbs' DragStarted and
 * DragCompleted to the virtual handlers here, and call ElementShapeChanged after each accepted
 * change.
 */
#region Using Directives

using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls.Primitives;
using VisionToolLibrary5.ROIShapeChange;

#endregion Using Directives

namespace VisionToolLibrary5.Adorners
{
	public abstract class AdornerBase : Adorner
	{

		public delegate void AdornerElementPropertyChangeDragCompletedHandler();
		public event AdornerElementPropertyChangeDragCompletedHandler AdornerElementPropertyChangeDragCompleted;

		/// <summary>
		/// The started event passes the adorner itself, so one subscriber can tell which of several
		/// adorners began a drag.
		/// </summary>
		public delegate void AdornerElementPropertyChangeDragStartedHandler(AdornerBase source);
		public event AdornerElementPropertyChangeDragStartedHandler AdornerElementPropertyChangeDragStarted;

		public delegate void AdornerElementPropertyChangeDragDeltaHandler();
		public event AdornerElementPropertyChangeDragDeltaHandler AdornerElementProperyChangeDragDelta;

		#region Private Members

		/// <summary>
		/// Null until a caller sets Bounds; derived adorners pass it on when they check a move.
		/// </summary>
		private ElementBounds bounds;

		#endregion Private Members

		#region Constructor

		protected AdornerBase(UIElement adornedElement)
			: base(adornedElement) 
		{
			MinWidth = Constants.RoiMinWidth;
			MinHeight = Constants.RoiMinHeight;
		}

		#endregion Constructor

		#region Public Members



		public ElementBounds Bounds
		{
			get
			{
				return bounds;
			}

			set
			{
				bounds = value;
			}
		}
		#endregion

		#region Protected Members
		protected FrameworkElement AdornedFrameworkElement
		{
			get
			{
				// Null when the adorned element is not a FrameworkElement.
				return AdornedElement as FrameworkElement;
			}
		}
	
		protected void OnAdornerElementPropertyChangeDragCompletedHandler()
		{
			if (AdornerElementPropertyChangeDragCompleted != null)
			{
				AdornerElementPropertyChangeDragCompleted();
			}
		}

		protected void OnAdornerElementPropertyChangeDragStartedHandler()
		{
			if (AdornerElementPropertyChangeDragStarted != null)
			{
				AdornerElementPropertyChangeDragStarted(this);
			}
		}


		protected void ElementShapeChanged()
		{
			if (AdornerElementProperyChangeDragDelta != null)
			{
				AdornerElementProperyChangeDragDelta();
			}
		}
		#endregion Protected Members

		#region Protected Methods
		/// <summary>
		/// An override must call this base method, or the completed event is not raised.
		/// </summary>
		protected virtual void DragCompleted(object sender, DragCompletedEventArgs args)
		{
		
			OnAdornerElementPropertyChangeDragCompletedHandler();
		}

		protected virtual void DragStarted (object sender, DragStartedEventArgs args)
		{
			OnAdornerElementPropertyChangeDragStartedHandler();
		}

		#endregion Protected Methods

	}

}
