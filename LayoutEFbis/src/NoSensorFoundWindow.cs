/*
 * Offers a retry after a failed sensor search: the user types an IP address and a mask. Each Retry
 * raises UserEvent without closing the window, so the host reads IP and Mask and may try again
 * while the window stays up. Abort raises its event and then closes the window. The control box is
 * hidden, so the two buttons are the only way out. Texts come from the designer or from the
 * LayoutEFbis.Labels.NoSensorFoundWindow.culture resources, on the UI thread even when the culture
 * is set from another thread.
 */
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
	/// Shown when the search finds no sensor: the user may type the sensor's address and mask and
	/// retry, or give up. UserEvent: RETRY (0) with IP and Mask to use, or ABORT (1), after which the
	/// window closes.
	/// </summary>
	public class NoSensorFoundWindow : Form
	{
		public const int RETRY = 0;
		public const int ABORT = 1;

		private CultureInfo culture;

		private IContainer components;
		private Label messageLabel;
		private Label ipLabel;
		private Label maskLabel;
		private TextBox ipTextBox;
		private TextBox maskTextBox;
		private SkinButton retryButton;
		private SkinButton abortButton;

		public NoSensorFoundWindow(CultureInfo culture, Form owner)
		{
			InitializeComponent();

			this.Owner = owner;

			// With no culture the designer texts stay in place.
			if(culture != null)
			{
				this.culture = culture;
				UpdateCulture();
			}
		}

		private void UpdateCulture()
		{
			// Invoke waits for the UI thread to finish the relabelling.
			if(this.InvokeRequired)
			{
				UpdateCultureCallBack d = new UpdateCultureCallBack(this.UpdateCulture);
				this.Invoke(d);
			}
			else
			{
				ResourceManager resourceManager = new ResourceManager("LayoutEFbis.Labels.NoSensorFoundWindow.culture", this.GetType().Assembly);

				this.SuspendLayout();
				this.Text = resourceManager.GetString("title", culture);
				messageLabel.Text = resourceManager.GetString("messageLabel", culture);
				ipLabel.Text = resourceManager.GetString("ipLabel", culture);
				maskLabel.Text = resourceManager.GetString("maskLabel", culture);
				retryButton.Text = resourceManager.GetString("retryButton", culture);
				abortButton.Text = resourceManager.GetString("abortButton", culture);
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

		public string IP
		{
			// Leading and trailing blanks are trimmed; the text is not checked to be an address.
			get { return ipTextBox.Text.Trim(); }
			set { ipTextBox.Text = value; }
		}

		public string Mask
		{
			get { return maskTextBox.Text.Trim(); }
			set { maskTextBox.Text = value; }
		}

		void retryButton_Click(object sender, EventArgs e)
		{
			// No value travels with the event; the handler reads IP and Mask from the window.
			ActivateUserEvent(new UserEventArgs(0, RETRY, null));
		}

		void abortButton_Click(object sender, EventArgs e)
		{
			// The event comes before Close, so handlers still see the window and its text boxes.
			ActivateUserEvent(new UserEventArgs(0, ABORT, null));
			this.Close();
		}

		public delegate void UserEventHandler(object sender, UserEventArgs se);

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
			this.messageLabel = new Label();
			this.ipLabel = new Label();
			this.maskLabel = new Label();
			this.ipTextBox = new TextBox();
			this.maskTextBox = new TextBox();
			this.retryButton = new SkinButton();
			this.abortButton = new SkinButton();
			this.SuspendLayout();

			this.messageLabel.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.messageLabel.ForeColor = Color.DarkBlue;
			this.messageLabel.Location = new Point(12, 12);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new Size(300, 36);
			this.messageLabel.Text = "No sensor found. Type the sensor's address to try again.";

			this.ipLabel.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.ipLabel.ForeColor = Color.DarkBlue;
			this.ipLabel.Location = new Point(12, 57);
			this.ipLabel.Name = "ipLabel";
			this.ipLabel.Size = new Size(100, 18);
			this.ipLabel.Text = "IP address";

			this.maskLabel.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.maskLabel.ForeColor = Color.DarkBlue;
			this.maskLabel.Location = new Point(12, 85);
			this.maskLabel.Name = "maskLabel";
			this.maskLabel.Size = new Size(100, 18);
			this.maskLabel.Text = "Subnet mask";

			this.ipTextBox.Location = new Point(118, 54);
			this.ipTextBox.Name = "ipTextBox";
			this.ipTextBox.Size = new Size(194, 20);
			this.ipTextBox.TabIndex = 0;

			this.maskTextBox.Location = new Point(118, 82);
			this.maskTextBox.Name = "maskTextBox";
			this.maskTextBox.Size = new Size(194, 20);
			this.maskTextBox.TabIndex = 1;

			this.retryButton.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.retryButton.ForeColor = Color.DarkBlue;
			this.retryButton.Location = new Point(12, 116);
			this.retryButton.Name = "retryButton";
			this.retryButton.Size = new Size(104, 21);
			this.retryButton.TabIndex = 2;
			this.retryButton.Text = "Retry";
			this.retryButton.UseVisualStyleBackColor = true;
			this.retryButton.Click += new EventHandler(this.retryButton_Click);

			this.abortButton.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.abortButton.ForeColor = Color.DarkBlue;
			this.abortButton.Location = new Point(208, 116);
			this.abortButton.Name = "abortButton";
			this.abortButton.Size = new Size(104, 21);
			this.abortButton.TabIndex = 3;
			this.abortButton.Text = "Abort";
			this.abortButton.UseVisualStyleBackColor = true;
			this.abortButton.Click += new EventHandler(this.abortButton_Click);

			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.BackColor = Color.FromArgb(224, 235, 243);
			this.ClientSize = new Size(324, 148);
			this.ControlBox = false;
			this.Controls.AddRange(new Control[] {
				this.messageLabel, this.ipLabel, this.maskLabel, this.ipTextBox, this.maskTextBox,
				this.retryButton, this.abortButton });
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NoSensorFoundWindow";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "No sensor found";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private delegate void UpdateCultureCallBack();
	}
}
