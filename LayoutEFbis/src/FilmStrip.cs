using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using VisionToolLibrary5;

namespace LayoutEFbis
{
	/// <summary>
	/// The last BufferSize images acquired or loaded, as a column of thumbnails, one of them the
	/// image shown. UserEvent actions: NAVIGATION (0) after the images or the one shown changed
	/// (ShiftBEnabled / ShiftFEnabled may differ), SHOW_IMAGE (1) with the image to show,
	/// SHOW_BLACK (2) with the black image loaded in place of a missing one, CLEARED (5) when the
	/// strip was emptied by Clear, and UNLOADED (6) when unloading emptied it.
	/// A click on a thumbnail shows it, unless the strip is busy (live or a run feeding it) or
	/// darkened (Oscurated). LoadImage and Clear may be called from any thread; the strip moves
	/// them to its own.
	/// </summary>
	public class FilmStrip : UserControl
	{
		public const int NAVIGATION = 0;
		public const int SHOW_IMAGE = 1;
		public const int SHOW_BLACK = 2;
		public const int CLEARED = 5;
		public const int UNLOADED = 6;

		private List<Image> images = new List<Image>();
		private int current = -1;
		private Image referenceImage;
		private int bufferSize = 19;
		private bool liveEnabled;
		private bool running;
		private bool oscurated;

		public FilmStrip()
		{
			this.DoubleBuffered = true;
			this.BackColor = Color.Black;
		}

		/// <summary>
		/// Images kept; loading one more drops the oldest.
		/// </summary>
		public int BufferSize
		{
			get { return bufferSize; }
			set
			{
				bufferSize = Math.Max(1, value);
				while(images.Count > bufferSize)
					DropOldest();
				Invalidate();
			}
		}

		public bool IsEmpty
		{
			get { return images.Count == 0; }
		}

		/// <summary>
		/// An older image than the one shown exists.
		/// </summary>
		public bool ShiftBEnabled
		{
			get { return current > 0; }
		}

		/// <summary>
		/// A newer image than the one shown exists.
		/// </summary>
		public bool ShiftFEnabled
		{
			get { return current >= 0 && current < images.Count - 1; }
		}

		/// <summary>
		/// Live images are coming in: the thumbnails do not answer clicks.
		/// </summary>
		public bool LiveEnabled
		{
			get { return liveEnabled; }
			set { liveEnabled = value; }
		}

		/// <summary>
		/// A run is feeding the strip: the thumbnails do not answer clicks.
		/// </summary>
		public bool RUNNING
		{
			get { return running; }
			set { running = value; }
		}

		/// <summary>
		/// Darkened: shown but not in use, and the thumbnails do not answer clicks.
		/// </summary>
		public bool Oscurated
		{
			get { return oscurated; }
			set
			{
				oscurated = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Adds the image as the newest and shows it; a null image is loaded as a black one.
		/// </summary>
		public void LoadImage(Image image)
		{
			if(this.InvokeRequired)
			{
				this.Invoke(new LoadImageCallBack(LoadImage), new object[] { image });
				return;
			}
			int action = SHOW_IMAGE;
			if(image == null)
			{
				image = BlackImage();
				action = SHOW_BLACK;
			}
			images.Add(image);
			if(images.Count > bufferSize)
				DropOldest();
			current = images.Count - 1;
			Invalidate();
			ActivateUserEvent(new UserEventArgs(0, action, image));
			ActivateUserEvent(new UserEventArgs(0, NAVIGATION, null));
		}

		public void Clear()
		{
			if(this.InvokeRequired)
			{
				this.Invoke(new ClearCallBack(Clear));
				return;
			}
			images.Clear();
			current = -1;
			referenceImage = null;
			Invalidate();
			ActivateUserEvent(new UserEventArgs(0, CLEARED, null));
			ActivateUserEvent(new UserEventArgs(0, NAVIGATION, null));
		}

		/// <summary>
		/// Takes the image shown out of the strip and shows the one after it (or before, for the
		/// newest).
		/// </summary>
		public void UnloadImage()
		{
			if(current < 0)
				return;
			if(images[current] == referenceImage)
				referenceImage = null;
			images.RemoveAt(current);
			current = Math.Min(current, images.Count - 1);
			Invalidate();
			if(current < 0)
				ActivateUserEvent(new UserEventArgs(0, UNLOADED, null));
			else
				ActivateUserEvent(new UserEventArgs(0, SHOW_IMAGE, images[current]));
			ActivateUserEvent(new UserEventArgs(0, NAVIGATION, null));
		}

		/// <summary>
		/// Marks the image shown as the reference image; its thumbnail is framed.
		/// </summary>
		public void StoreReferenceImage()
		{
			referenceImage = (current >= 0) ? images[current] : null;
			Invalidate();
		}

		/// <summary>
		/// Shows the image n places newer, or the newest.
		/// </summary>
		public void ShiftForeward(int n)
		{
			Select(current + n);
		}

		/// <summary>
		/// Shows the image n places older, or the oldest.
		/// </summary>
		public void ShiftBackward(int n)
		{
			Select(current - n);
		}

		private void Select(int index)
		{
			if(images.Count == 0)
				return;
			index = Math.Max(0, Math.Min(images.Count - 1, index));
			if(index == current)
				return;
			current = index;
			Invalidate();
			ActivateUserEvent(new UserEventArgs(0, SHOW_IMAGE, images[current]));
			ActivateUserEvent(new UserEventArgs(0, NAVIGATION, null));
		}

		private void DropOldest()
		{
			if(images[0] == referenceImage)
				referenceImage = null;
			images.RemoveAt(0);
			current = Math.Max(-1, current - 1);
		}

		private Image BlackImage()
		{
			Size size = (images.Count > 0) ? images[images.Count - 1].Size : new Size(ToolContainer.CANVAS_WIDTH, ToolContainer.CANVAS_HEIGHT);
			Bitmap black = new Bitmap(size.Width, size.Height);
			using(Graphics g = Graphics.FromImage(black))
				g.Clear(Color.Black);
			return black;
		}

		#region Drawing
		/// <summary>
		/// Thumbnails are as wide as the strip, 4:3; the column scrolls so the image shown is in view.
		/// </summary>
		private int ThumbnailHeight
		{
			get { return Math.Max(1, (this.ClientSize.Width - 4) * 3 / 4 + 4); }
		}

		private int FirstVisible
		{
			get
			{
				int visible = Math.Max(1, this.ClientSize.Height / ThumbnailHeight);
				return Math.Max(0, current - visible + 1);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			int height = ThumbnailHeight;
			int first = FirstVisible;
			for(int i = first; i < images.Count; i++)
			{
				Rectangle box = new Rectangle(2, 2 + (i - first) * height, this.ClientSize.Width - 4, height - 4);
				if(box.Top > this.ClientSize.Height)
					break;
				e.Graphics.DrawImage(images[i], box);
				if(images[i] == referenceImage)
					e.Graphics.DrawRectangle(Pens.Yellow, box.X, box.Y, box.Width - 1, box.Height - 1);
				if(i == current)
					e.Graphics.DrawRectangle(Pens.DodgerBlue, box.X - 1, box.Y - 1, box.Width + 1, box.Height + 1);
			}
			if(oscurated)
			{
				using(Brush dark = new SolidBrush(Color.FromArgb(160, Color.Black)))
					e.Graphics.FillRectangle(dark, this.ClientRectangle);
			}
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			if(liveEnabled || running || oscurated)
				return;
			int index = FirstVisible + e.Y / ThumbnailHeight;
			if(index < images.Count)
				Select(index);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			Invalidate();
		}
		#endregion

		public delegate void UserEventHandler(object sender, UserEventArgs se);

		public event UserEventHandler UserEvent;

		public virtual void ActivateUserEvent(UserEventArgs eventArgs)
		{
			if (UserEvent != null)
			{
				UserEvent(this, eventArgs);
			}
		}

		private delegate void LoadImageCallBack(Image image);
		private delegate void ClearCallBack();
	}
}
