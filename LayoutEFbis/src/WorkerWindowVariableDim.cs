using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Globalization;
using System.ComponentModel;

using DotNetSkin.SkinControls;
using VisionToolLibrary5;

namespace LayoutEFbis
{
	/// <summary>
	/// Window that tells the user what the program is doing: a message (info or error) beside an
	/// image, an optional progress bar and "do not show again" box, and a close button. Its height
	/// follows the message. The close button raises UserEvent and closes the window; with AutoHide
	/// the window also closes by itself AUTO_HIDE_DELAY ms after it is shown.
	/// </summary>
	public class WorkerWindowVariableDim : Form
	{
		/// <summary>
		/// Message type of Form1.DisplayMessage that shows an information message in this window.
		/// </summary>
		public const int MESSAGE_WITH_ONLY_MESSAGE = 3;
		public const int AUTO_HIDE_DELAY = 5000;
		private const int MESSAGE_WIDTH = 360;

		private CultureInfo culture;
		private bool autoHide;

		private IContainer components;
		private PictureBox pictureBox1;
		private Label messageLabel;
		private ProgressBar progressBar1;
		private CheckBox doNotShowAgainCheckBox;
		private SkinButton closeButton;
		private Timer hideTimer;

		public WorkerWindowVariableDim(CultureInfo culture, bool autoHide, Form owner)
		{
			InitializeComponent();

			this.Owner = owner;
			this.autoHide = autoHide;

			// With no culture the designer texts stay in place.
			if(culture != null)
			{
				this.culture = culture;
				UpdateCulture();
			}
			AdjustLayout();
		}

		private void UpdateCulture()
		{
			if(this.InvokeRequired)
			{
				UpdateCultureCallBack d = new UpdateCultureCallBack(this.UpdateCulture);
				this.Invoke(d);
			}
			else
			{
				ResourceManager resourceManager = new ResourceManager("LayoutEFbis.Labels.WorkerWindowVariableDim.culture", this.GetType().Assembly);

				this.SuspendLayout();
				this.Text = resourceManager.GetString("title", culture);
				closeButton.Text = resourceManager.GetString("closeButton", culture);
				doNotShowAgainCheckBox.Text = resourceManager.GetString("doNotShowAgainCheckBox", culture);
				this.ResumeLayout();
			}
		}

		public CultureInfo Culture
		{
			get { return culture; }
			set
			{
				culture = value;
				UpdateCulture();
			}
		}

		/// <summary>
		/// The message shown; setting it shows it as information.
		/// </summary>
		public string Message
		{
			get { return messageLabel.Text; }
			set
			{
				messageLabel.ForeColor = Color.DarkBlue;
				messageLabel.Text = value;
				AdjustLayout();
			}
		}

		/// <summary>
		/// The message shown as an error.
		/// </summary>
		public string ErrorMessage
		{
			get { return messageLabel.Text; }
			set
			{
				messageLabel.ForeColor = Color.Red;
				messageLabel.Text = value;
				AdjustLayout();
			}
		}

		public Image WindowImage
		{
			get { return pictureBox1.Image; }
			set { pictureBox1.Image = value; }
		}

		/// <summary>
		/// Progress of the work in percent; the bar shows from the first value set.
		/// </summary>
		public int ProgressValue
		{
			get { return progressBar1.Value; }
			set
			{
				progressBar1.Value = Math.Max(0, Math.Min(100, value));
				if(!progressBar1.Visible)
				{
					progressBar1.Visible = true;
					AdjustLayout();
				}
			}
		}

		public bool AutoHide
		{
			get { return autoHide; }
			set
			{
				autoHide = value;
				hideTimer.Stop();
				if(autoHide && this.Visible)
					hideTimer.Start();
			}
		}

		public bool ButtonVisible
		{
			get { return closeButton.Visible; }
			set
			{
				closeButton.Visible = value;
				AdjustLayout();
			}
		}

		public bool CloseButtonEnabled
		{
			get { return closeButton.Enabled; }
			set { closeButton.Enabled = value; }
		}

		public bool DoNotShowAgainVisible
		{
			get { return doNotShowAgainCheckBox.Visible; }
			set
			{
				doNotShowAgainCheckBox.Visible = value;
				AdjustLayout();
			}
		}

		public bool DoNotShowAgainChecked
		{
			get { return doNotShowAgainCheckBox.Checked; }
			set { doNotShowAgainCheckBox.Checked = value; }
		}

		/// <summary>
		/// Each showing lays the window out again, now that its controls tell whether they show,
		/// and starts the delay of an auto-hiding window again.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if(this.Visible)
				AdjustLayout();
			hideTimer.Stop();
			if(this.Visible && autoHide)
				hideTimer.Start();
		}

		/// <summary>
		/// The window is as tall as its message, the image and the controls that are visible.
		/// </summary>
		private void AdjustLayout()
		{
			int y = Math.Max(messageLabel.Top + messageLabel.PreferredSize.Height, pictureBox1.Bottom) + 12;
			if(progressBar1.Visible)
			{
				progressBar1.Top = y;
				y += progressBar1.Height + 8;
			}
			if(doNotShowAgainCheckBox.Visible)
			{
				doNotShowAgainCheckBox.Top = y;
				y += doNotShowAgainCheckBox.Height + 8;
			}
			if(closeButton.Visible)
			{
				closeButton.Top = y;
				y += closeButton.Height + 8;
			}
			this.ClientSize = new Size(this.ClientSize.Width, y + 4);
		}

		void closeButton_Click(object sender, EventArgs e)
		{
			ActivateUserEvent(new UserEventArgs(0, 0, null));
			if(!this.IsDisposed)
				this.Close();
		}

		void hideTimer_Tick(object sender, EventArgs e)
		{
			hideTimer.Stop();
			this.Close();
		}

		public delegate void UserEventHandler(object sender, UserEventArgs se);

		/// <summary>
		/// Raised when the close button is pressed, before the window closes.
		/// </summary>
		public event UserEventHandler UserEvent;

		public virtual void ActivateUserEvent(UserEventArgs eventArgs)
		{
			if (UserEvent != null)
			{
				UserEvent(this, eventArgs);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this.pictureBox1 = new PictureBox();
			this.messageLabel = new Label();
			this.progressBar1 = new ProgressBar();
			this.doNotShowAgainCheckBox = new CheckBox();
			this.closeButton = new SkinButton();
			this.hideTimer = new Timer(this.components);
			((ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();

			this.pictureBox1.Location = new Point(12, 12);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new Size(48, 48);
			this.pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;

			this.messageLabel.AutoSize = true;
			this.messageLabel.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.messageLabel.ForeColor = Color.DarkBlue;
			this.messageLabel.Location = new Point(72, 12);
			this.messageLabel.MaximumSize = new Size(MESSAGE_WIDTH, 0);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.TabIndex = 1;

			this.progressBar1.Location = new Point(72, 70);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new Size(MESSAGE_WIDTH, 16);
			this.progressBar1.TabIndex = 2;
			this.progressBar1.Visible = false;

			this.doNotShowAgainCheckBox.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.doNotShowAgainCheckBox.ForeColor = Color.DarkBlue;
			this.doNotShowAgainCheckBox.Location = new Point(72, 94);
			this.doNotShowAgainCheckBox.Name = "doNotShowAgainCheckBox";
			this.doNotShowAgainCheckBox.Size = new Size(MESSAGE_WIDTH, 18);
			this.doNotShowAgainCheckBox.TabIndex = 3;
			this.doNotShowAgainCheckBox.Text = "Do not show again";
			this.doNotShowAgainCheckBox.Visible = false;

			this.closeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.closeButton.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.closeButton.ForeColor = Color.DarkBlue;
			this.closeButton.Location = new Point(328, 120);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new Size(104, 21);
			this.closeButton.TabIndex = 4;
			this.closeButton.Text = "Close";
			this.closeButton.UseVisualStyleBackColor = true;
			this.closeButton.Click += new EventHandler(this.closeButton_Click);

			this.hideTimer.Interval = AUTO_HIDE_DELAY;
			this.hideTimer.Tick += new EventHandler(this.hideTimer_Tick);

			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.BackColor = Color.FromArgb(224, 235, 243);
			this.ClientSize = new Size(444, 150);
			this.ControlBox = false;
			this.Controls.Add(this.closeButton);
			this.Controls.Add(this.doNotShowAgainCheckBox);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.messageLabel);
			this.Controls.Add(this.pictureBox1);
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WorkerWindowVariableDim";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Working";
			((ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private delegate void UpdateCultureCallBack();
	}
}
