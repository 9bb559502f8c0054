/*
 * Offers three ways to start as radio choices and, on OK, reports the checked one through
 * UserEvent, with the typed address for a connection. The window neither closes itself nor sets a
 * dialog result, which leaves that to the handler. Texts come from a culture-specific resource set
 * when a culture is given.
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
	/// First window of the program: how to start. UserEvent on OK: FIND_SENSORS (0), CONNECT (1)
	/// with the address typed as value, or OFFLINE (2).
	/// </summary>
	public class StartupWindow : Form
	{
		public const int FIND_SENSORS = 0;
		public const int CONNECT = 1;
		public const int OFFLINE = 2;

		/// <summary>
		/// Null until a culture is given; setting Culture to null reloads the texts for the
		/// thread's current UI culture rather than restoring the designer texts.
		/// </summary>
		private CultureInfo culture;

		private IContainer components;
		private Label messageLabel;
		private SkinRadioButton findRadioButton;
		private SkinRadioButton connectRadioButton;
		private SkinRadioButton offlineRadioButton;
		private TextBox ipTextBox;
		private SkinButton okButton;

		public StartupWindow(CultureInfo culture, Form owner)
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
			// Invoke runs the same method again on the UI thread and waits for it, so Culture may
			// be set from another thread.
			if(this.InvokeRequired)
			{
				UpdateCultureCallBack d = new UpdateCultureCallBack(this.UpdateCulture);
				this.Invoke(d);
			}
			else
			{
				ResourceManager resourceManager = new ResourceManager("LayoutEFbis.Labels.StartupWindow.culture", this.GetType().Assembly);

				this.SuspendLayout();
				this.Text = resourceManager.GetString("title", culture);
				messageLabel.Text = resourceManager.GetString("messageLabel", culture);
				findRadioButton.Text = resourceManager.GetString("findRadioButton", culture);
				connectRadioButton.Text = resourceManager.GetString("connectRadioButton", culture);
				offlineRadioButton.Text = resourceManager.GetString("offlineRadioButton", culture);
				okButton.Text = resourceManager.GetString("okButton", culture);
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

		void okButton_Click(object sender, EventArgs e)
		{
			// Checked order decides: find, then connect, else offline. The address is only
			// trimmed, so leading or trailing spaces are dropped and an empty box sends an empty
			// string.
			if(findRadioButton.Checked)
				ActivateUserEvent(new UserEventArgs(0, FIND_SENSORS, null));
			else if(connectRadioButton.Checked)
				ActivateUserEvent(new UserEventArgs(0, CONNECT, ipTextBox.Text.Trim()));
			else
				ActivateUserEvent(new UserEventArgs(0, OFFLINE, null));
		}

		void ipTextBox_TextChanged(object sender, EventArgs e)
		{
			// Typing an address picks Connect, so OK sends it without first clicking that choice.
			connectRadioButton.Checked = true;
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

		/// <summary>
		/// Rows sit 24 pixels apart (40, 64, 88); the address box at y 63 lines up with the Connect
		/// row.
		/// </summary>
		private static SkinRadioButton NewRadioButton(string name, string text, int y)
		{
			SkinRadioButton button = new SkinRadioButton();
			button.BackColor = Color.Transparent;
			button.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			button.ForeColor = Color.DarkBlue;
			button.Location = new Point(24, y);
			button.Name = name;
			button.Size = new Size(150, 18);
			button.Text = text;
			button.UseVisualStyleBackColor = true;
			return button;
		}

		private void InitializeComponent()
		{
			this.messageLabel = new Label();
			this.findRadioButton = NewRadioButton("findRadioButton", "Find sensors", 40);
			this.connectRadioButton = NewRadioButton("connectRadioButton", "Connect to", 64);
			this.offlineRadioButton = NewRadioButton("offlineRadioButton", "Work off-line", 88);
			this.ipTextBox = new TextBox();
			this.okButton = new SkinButton();
			this.SuspendLayout();

			this.messageLabel.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.messageLabel.ForeColor = Color.DarkBlue;
			this.messageLabel.Location = new Point(12, 12);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new Size(300, 18);
			this.messageLabel.Text = "How do you want to start?";

			this.findRadioButton.Checked = true;

			this.ipTextBox.Location = new Point(180, 63);
			this.ipTextBox.Name = "ipTextBox";
			this.ipTextBox.Size = new Size(130, 20);
			this.ipTextBox.TabIndex = 4;
			this.ipTextBox.TextChanged += new EventHandler(this.ipTextBox_TextChanged);

			this.okButton.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.okButton.ForeColor = Color.DarkBlue;
			this.okButton.Location = new Point(206, 120);
			this.okButton.Name = "okButton";
			this.okButton.Size = new Size(104, 21);
			this.okButton.TabIndex = 5;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new EventHandler(this.okButton_Click);

			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.BackColor = Color.FromArgb(224, 235, 243);
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.ClientSize = new Size(322, 152);
			this.ControlBox = false;
			this.Controls.AddRange(new Control[] {
				this.messageLabel, this.findRadioButton, this.connectRadioButton, this.offlineRadioButton,
				this.ipTextBox, this.okButton });
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "StartupWindow";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Start";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private delegate void UpdateCultureCallBack();
	}
}
