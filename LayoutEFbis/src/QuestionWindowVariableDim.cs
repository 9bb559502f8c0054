/*
 * Sizes the question window from its message each time that text changes. AdjustLayout measures
 * the wrapped label, lets a derived window place its own controls through LayoutContent, then
 * moves the three buttons and resizes the client area under them. Titles and button texts come
 * from a resource set chosen by culture, and every button click sets the dialog result before
 * UserEvent fires.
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
	/// Yes / No / Cancel question, as tall as its message. The answer is raised through UserEvent as
	/// action YES (0), NO (1) or CANCEL (2), after the dialog result is set: OK for yes and no,
	/// Cancel for cancel. NO_VISIBLE false leaves only yes and cancel.
	/// </summary>
	public class QuestionWindowVariableDim : Form
	{
		public const int YES = 0;
		public const int NO = 1;
		public const int CANCEL = 2;
		/// <summary>
		/// The label's maximum width; with AutoSize on, longer text wraps at this width and grows
		/// in height instead.
		/// </summary>
		private const int MESSAGE_WIDTH = 360;

		/// <summary>
		/// Stays null when the constructor gets none; a later null through Culture makes GetString
		/// use the thread's current UI culture.
		/// </summary>
		protected CultureInfo culture;

		private IContainer components;
		private Label messageLabel;
		private SkinButton yesButton;
		private SkinButton noButton;
		private SkinButton cancelButton;

		public QuestionWindowVariableDim(CultureInfo culture, Form owner)
		{
			InitializeComponent();

			this.Owner = owner;

			// With no culture the designer texts stay in place.
			if(culture != null)
			{
				this.culture = culture;
				// Both calls reach virtual members, so a derived override runs here before the
				// derived constructor has built its controls and must cope with them still being
				// null.
				UpdateCulture();
			}
			AdjustLayout();
		}

		protected virtual void UpdateCulture()
		{
			if(this.InvokeRequired)
			{
				UpdateCultureCallBack d = new UpdateCultureCallBack(this.UpdateCulture);
				this.Invoke(d);
			}
			else
			{
				// Loaded from this class's own assembly rather than GetType(), so derived windows
				// in other assemblies still find these texts.
				ResourceManager resourceManager = new ResourceManager("LayoutEFbis.Labels.QuestionWindowVariableDim.culture", typeof(QuestionWindowVariableDim).Assembly);

				this.SuspendLayout();
				this.Text = resourceManager.GetString("title", culture);
				yesButton.Text = resourceManager.GetString("yesButton", culture);
				noButton.Text = resourceManager.GetString("noButton", culture);
				cancelButton.Text = resourceManager.GetString("cancelButton", culture);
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

		public string Message
		{
			get { return messageLabel.Text; }
			set
			{
				messageLabel.Text = value;
				AdjustLayout();
			}
		}

		public bool NO_VISIBLE
		{
			get { return noButton.Visible; }
			set { noButton.Visible = value; }
		}

		/// <summary>
		/// Lays out what a derived window shows between the message and the buttons, from top;
		/// returns where the buttons go.
		/// </summary>
		protected virtual int LayoutContent(int top)
		{
			return top;
		}

		/// <summary>
		/// The buttons go under the message (and content), and the window ends under them.
		/// </summary>
		protected void AdjustLayout()
		{
			// Example: a message wrapping to two lines of 15 pixels gives y = 12 + 30 + 16 = 58
			// with no derived content, and the client height becomes 58 + 21 + 12 = 91; the width
			// is kept.
			int y = LayoutContent(messageLabel.Top + messageLabel.PreferredSize.Height + 16);
			yesButton.Top = noButton.Top = cancelButton.Top = y;
			this.ClientSize = new Size(this.ClientSize.Width, y + yesButton.Height + 12);
		}

		void yesButton_Click(object sender, EventArgs e)
		{
			// Set before the event so handlers already see the result; on a form shown with
			// ShowDialog this also closes it.
			this.DialogResult = DialogResult.OK;
			ActivateUserEvent(new UserEventArgs(0, YES, null));
		}

		void noButton_Click(object sender, EventArgs e)
		{
			// Yes and no both give OK, so only the event's action tells them apart.
			this.DialogResult = DialogResult.OK;
			ActivateUserEvent(new UserEventArgs(0, NO, null));
		}

		void cancelButton_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			ActivateUserEvent(new UserEventArgs(0, CANCEL, null));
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
			this.yesButton = new SkinButton();
			this.noButton = new SkinButton();
			this.cancelButton = new SkinButton();
			this.SuspendLayout();

			this.messageLabel.AutoSize = true;
			this.messageLabel.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.messageLabel.ForeColor = Color.DarkBlue;
			this.messageLabel.Location = new Point(12, 12);
			this.messageLabel.MaximumSize = new Size(MESSAGE_WIDTH, 0);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.TabIndex = 0;

			this.yesButton.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.yesButton.ForeColor = Color.DarkBlue;
			this.yesButton.Location = new Point(36, 40);
			this.yesButton.Name = "yesButton";
			this.yesButton.Size = new Size(100, 21);
			this.yesButton.TabIndex = 1;
			this.yesButton.Text = "Yes";
			this.yesButton.UseVisualStyleBackColor = true;
			this.yesButton.Click += new EventHandler(this.yesButton_Click);

			this.noButton.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.noButton.ForeColor = Color.DarkBlue;
			this.noButton.Location = new Point(142, 40);
			this.noButton.Name = "noButton";
			this.noButton.Size = new Size(100, 21);
			this.noButton.TabIndex = 2;
			this.noButton.Text = "No";
			this.noButton.UseVisualStyleBackColor = true;
			this.noButton.Click += new EventHandler(this.noButton_Click);

			this.cancelButton.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.cancelButton.ForeColor = Color.DarkBlue;
			this.cancelButton.Location = new Point(248, 40);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new Size(100, 21);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new EventHandler(this.cancelButton_Click);

			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.BackColor = Color.FromArgb(224, 235, 243);
			this.ClientSize = new Size(384, 72);
			this.ControlBox = false;
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.noButton);
			this.Controls.Add(this.yesButton);
			this.Controls.Add(this.messageLabel);
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "QuestionWindowVariableDim";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Question";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private delegate void UpdateCultureCallBack();
	}
}
