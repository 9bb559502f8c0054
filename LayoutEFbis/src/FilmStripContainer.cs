/*
 * Wraps a FilmStrip with a title and two buttons that shift it by one image. Both buttons start
 * disabled and are switched only through ButtonBackEnabled and ButtonFwEnabled, so the owner must
 * keep them in step with the strip.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace LayoutEFbis
{
	/// <summary>
	/// The film strip under its title, with the buttons that show the older and the newer image.
	/// </summary>
	public class FilmStripContainer : UserControl
	{
		private IContainer components;
		private CustomLabel2 titleLabel;
		private Button backButton;
		private Button forwardButton;
		private FilmStrip filmStrip1;

		public FilmStripContainer()
		{
			InitializeComponent();
		}

		public FilmStrip FilmStrip
		{
			get { return filmStrip1; }
		}

		public string Label
		{
			get { return titleLabel.Etichetta; }
			set { titleLabel.Etichetta = value; }
		}

		public bool ButtonBackEnabled
		{
			get { return backButton.Enabled; }
			set { backButton.Enabled = value; }
		}

		public bool ButtonFwEnabled
		{
			get { return forwardButton.Enabled; }
			set { forwardButton.Enabled = value; }
		}

		void backButton_Click(object sender, EventArgs e)
		{
			filmStrip1.ShiftBackward(1);
		}

		void forwardButton_Click(object sender, EventArgs e)
		{
			filmStrip1.ShiftForeward(1);
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Docking runs from the last control added to the first. The title and the back button
		/// stack at the top, the forward button takes the bottom, and the strip, added first, fills
		/// what remains.
		/// </summary>
		private void InitializeComponent()
		{
			this.titleLabel = new CustomLabel2();
			this.backButton = new Button();
			this.forwardButton = new Button();
			this.filmStrip1 = new FilmStrip();
			this.SuspendLayout();

			this.titleLabel.Dock = DockStyle.Top;
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Size = new Size(120, 22);
			this.titleLabel.Text = "Images";

			this.backButton.Dock = DockStyle.Top;
			this.backButton.Enabled = false;
			this.backButton.Name = "backButton";
			this.backButton.Size = new Size(120, 20);
			this.backButton.Text = "\u25B2";
			this.backButton.Click += new EventHandler(this.backButton_Click);

			this.forwardButton.Dock = DockStyle.Bottom;
			this.forwardButton.Enabled = false;
			this.forwardButton.Name = "forwardButton";
			this.forwardButton.Size = new Size(120, 20);
			this.forwardButton.Text = "\u25BC";
			this.forwardButton.Click += new EventHandler(this.forwardButton_Click);

			this.filmStrip1.Dock = DockStyle.Fill;
			this.filmStrip1.Name = "filmStrip1";

			this.Controls.Add(this.filmStrip1);
			this.Controls.Add(this.forwardButton);
			this.Controls.Add(this.backButton);
			this.Controls.Add(this.titleLabel);
			this.Name = "FilmStripContainer";
			this.Size = new Size(120, 500);
			this.ResumeLayout(false);
		}
	}
}
