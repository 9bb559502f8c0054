/*
 * Network-settings dialog for a sensor, with its controls built in code rather than by a designer.
 * UpdateCulture replaces the static texts from a resource set, either once from the constructor or
 * whenever Culture is assigned. The text boxes are read back through trimmed properties, and
 * paired setters keep the two "address / mask" labels in step. Apply checks both entries and
 * raises UserEvent without closing, so the handler can run the change, report it through
 * UpdateProgress and close the window itself. Cancel raises its event and then closes.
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
	/// Window that changes a sensor's name, IP address and mask. It shows this PC's address and the
	/// one suggested for the sensor, and the progress of the change. UserEvent: APPLY (0) with valid
	/// values, CANCEL (1), or INVALID (2) with the refused address or mask as value: an IP address
	/// starting with 0 or ending with 255, or 127.0.0.1, a mask 255.255.255.255, or text that is
	/// not four numbers 0-255.
	/// </summary>
	public class IPWorkerWindow : Form
	{
		public const int APPLY = 0;
		public const int CANCEL = 1;
		public const int INVALID = 2;

		private CultureInfo culture;
		private string currentIP = "";
		private string currentMask = "";
		private string suggestedIP = "";
		private string suggestedMask = "";

		private IContainer components;
		private Label nameLabel;
		private Label ipLabel;
		private Label maskLabel;
		private Label currentLabel;
		private Label suggestedLabel;
		private Label currentValueLabel;
		private Label suggestedValueLabel;
		private TextBox nameTextBox;
		private TextBox ipTextBox;
		private TextBox maskTextBox;
		private ProgressBar progressBar1;
		private SkinButton applyButton;
		private SkinButton cancelButton;

		public IPWorkerWindow(CultureInfo culture, Form owner)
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
			// Culture may be assigned from a worker thread, and controls can only be touched on
			// the thread that owns them. Invoke re-enters this same method on the UI thread and
			// blocks until it returns.
			if(this.InvokeRequired)
			{
				UpdateCultureCallBack d = new UpdateCultureCallBack(this.UpdateCulture);
				this.Invoke(d);
			}
			else
			{
				// A null culture in GetString falls back to the thread's current UI culture. A
				// missing key yields null, which leaves that control's text empty.
				ResourceManager resourceManager = new ResourceManager("LayoutEFbis.Labels.IPWorkerWindow.culture", this.GetType().Assembly);

				// Suspending layout makes all the text changes reflow the form once instead of
				// once per control.
				this.SuspendLayout();
				this.Text = resourceManager.GetString("title", culture);
				nameLabel.Text = resourceManager.GetString("nameLabel", culture);
				ipLabel.Text = resourceManager.GetString("ipLabel", culture);
				maskLabel.Text = resourceManager.GetString("maskLabel", culture);
				currentLabel.Text = resourceManager.GetString("currentLabel", culture);
				suggestedLabel.Text = resourceManager.GetString("suggestedLabel", culture);
				applyButton.Text = resourceManager.GetString("applyButton", culture);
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

		public string SensorName
		{
			get { return nameTextBox.Text; }
			set { nameTextBox.Text = value; }
		}

		public string IP
		{
			get { return ipTextBox.Text.Trim(); }
			set { ipTextBox.Text = value; }
		}

		public string Mask
		{
			get { return maskTextBox.Text.Trim(); }
			set { maskTextBox.Text = value; }
		}

		/// <summary>
		/// This PC's address and mask.
		/// </summary>
		public string CURRENT_IP
		{
			get { return currentIP; }
			set { currentIP = value; currentValueLabel.Text = currentIP + " / " + currentMask; }
		}

		public string CURRENT_MASK
		{
			get { return currentMask; }
			set { currentMask = value; currentValueLabel.Text = currentIP + " / " + currentMask; }
		}

		/// <summary>
		/// The address and mask suggested for the sensor.
		/// </summary>
		public string SUGGESTED_IP
		{
			get { return suggestedIP; }
			set { suggestedIP = value; suggestedValueLabel.Text = suggestedIP + " / " + suggestedMask; }
		}

		public string SUGGESTED_MASK
		{
			get { return suggestedMask; }
			set { suggestedMask = value; suggestedValueLabel.Text = suggestedIP + " / " + suggestedMask; }
		}

		/// <summary>
		/// Progress of the change in percent.
		/// </summary>
		public void UpdateProgress(int value)
		{
			// ProgressBar throws outside its Minimum..Maximum range, which defaults to 0..100, so
			// 150 shows as 100 and -5 as 0.
			progressBar1.Value = Math.Max(0, Math.Min(100, value));
		}

		/// <summary>
		/// The four numbers of a dotted address, or null when the text is not one.
		/// </summary>
		private static int[] ParseAddress(string address)
		{
			string[] parts = address.Split('.');
			if(parts.Length != 4)
				return null;
			int[] values = new int[4];
			for(int i = 0; i < 4; i++)
			{
				if(!int.TryParse(parts[i], NumberStyles.None, CultureInfo.InvariantCulture, out values[i]) || values[i] > 255)
					return null;
			}
			return values;
		}

		void applyButton_Click(object sender, EventArgs e)
		{
			int[] ip = ParseAddress(this.IP);
			int[] mask = ParseAddress(this.Mask);
			// The address is judged first, and only one INVALID event is raised per click, so a
			// bad mask is not reported while the address is also refused. The value sent is the
			// trimmed text.
			if(ip == null || ip[0] == 0 || ip[3] == 255 ||
			   (ip[0] == 127 && ip[1] == 0 && ip[2] == 0 && ip[3] == 1))
			{
				ActivateUserEvent(new UserEventArgs(0, INVALID, this.IP));
			}
			else if(mask == null || (mask[0] == 255 && mask[1] == 255 && mask[2] == 255 && mask[3] == 255))
			{
				ActivateUserEvent(new UserEventArgs(0, INVALID, this.Mask));
			}
			else
			{
				// Apply does not close the window. That is left to the event handler.
				ActivateUserEvent(new UserEventArgs(0, APPLY, null));
			}
		}

		void cancelButton_Click(object sender, EventArgs e)
		{
			// The event is raised before Close, so handlers still see an open window and its
			// values.
			ActivateUserEvent(new UserEventArgs(0, CANCEL, null));
			this.Close();
		}

		public delegate void UserEventHandler(object sender, UserEventArgs se);

		public event UserEventHandler UserEvent;

		/// <summary>
		/// Handlers run synchronously on the calling thread. Nothing happens when none are
		/// attached.
		/// </summary>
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
		/// All labels share one font, one colour and a height of 18. Only position, width and text
		/// vary.
		/// </summary>
		private static Label NewLabel(string name, string text, int x, int y, int width)
		{
			Label label = new Label();
			label.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			label.ForeColor = Color.DarkBlue;
			label.Location = new Point(x, y);
			label.Name = name;
			label.Size = new Size(width, 18);
			label.Text = text;
			return label;
		}

		/// <summary>
		/// Tab order runs name, IP, mask, then the buttons. Dpi scaling against 96 keeps the fixed
		/// pixel layout in proportion on other screen settings.
		/// </summary>
		private void InitializeComponent()
		{
			this.nameLabel = NewLabel("nameLabel", "Sensor name", 12, 15, 110);
			this.ipLabel = NewLabel("ipLabel", "IP address", 12, 43, 110);
			this.maskLabel = NewLabel("maskLabel", "Subnet mask", 12, 71, 110);
			this.currentLabel = NewLabel("currentLabel", "PC address", 12, 99, 110);
			this.currentValueLabel = NewLabel("currentValueLabel", "", 128, 99, 200);
			this.suggestedLabel = NewLabel("suggestedLabel", "Suggested", 12, 121, 110);
			this.suggestedValueLabel = NewLabel("suggestedValueLabel", "", 128, 121, 200);
			this.nameTextBox = new TextBox();
			this.ipTextBox = new TextBox();
			this.maskTextBox = new TextBox();
			this.progressBar1 = new ProgressBar();
			this.applyButton = new SkinButton();
			this.cancelButton = new SkinButton();
			this.SuspendLayout();

			this.nameTextBox.Location = new Point(128, 12);
			this.nameTextBox.Name = "nameTextBox";
			this.nameTextBox.Size = new Size(200, 20);
			this.nameTextBox.TabIndex = 0;

			this.ipTextBox.Location = new Point(128, 40);
			this.ipTextBox.Name = "ipTextBox";
			this.ipTextBox.Size = new Size(200, 20);
			this.ipTextBox.TabIndex = 1;

			this.maskTextBox.Location = new Point(128, 68);
			this.maskTextBox.Name = "maskTextBox";
			this.maskTextBox.Size = new Size(200, 20);
			this.maskTextBox.TabIndex = 2;

			this.progressBar1.Location = new Point(12, 147);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new Size(316, 14);
			this.progressBar1.TabIndex = 3;

			this.applyButton.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.applyButton.ForeColor = Color.DarkBlue;
			this.applyButton.Location = new Point(12, 172);
			this.applyButton.Name = "applyButton";
			this.applyButton.Size = new Size(104, 21);
			this.applyButton.TabIndex = 4;
			this.applyButton.Text = "Apply";
			this.applyButton.UseVisualStyleBackColor = true;
			this.applyButton.Click += new EventHandler(this.applyButton_Click);

			this.cancelButton.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.cancelButton.ForeColor = Color.DarkBlue;
			this.cancelButton.Location = new Point(224, 172);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new Size(104, 21);
			this.cancelButton.TabIndex = 5;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new EventHandler(this.cancelButton_Click);

			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.BackColor = Color.FromArgb(224, 235, 243);
			this.ClientSize = new Size(340, 204);
			this.Controls.AddRange(new Control[] {
				this.nameLabel, this.ipLabel, this.maskLabel, this.currentLabel, this.currentValueLabel,
				this.suggestedLabel, this.suggestedValueLabel, this.nameTextBox, this.ipTextBox,
				this.maskTextBox, this.progressBar1, this.applyButton, this.cancelButton });
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "IPWorkerWindow";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Network settings";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private delegate void UpdateCultureCallBack();
	}
}
