/*
 * Gives the run step its controls: a button that asks for a run to start or stop, a box choosing
 * whether the run shows images, a trigger button, the part counters and the reference image. Each
 * control only raises a UserEventArgs whose action is an EventAction value. The panel's state
 * comes back in through RunButtonText, RunButtonEnabled and TriggerSoftware. runButton_Click reads
 * the button's text to pick start or stop, and the graphic box to pick the kind of run. Localized
 * texts are applied once the handle exists.
 */
namespace PelraLor
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using InspManagerDLL;
	using VisionToolLibrary5;

	/// <summary>
	/// Run step: runs the inspection on the sensor with the images shown (graphic) or with the
	/// statistics view only, interrupts a run waiting for a software trigger, and shows the
	/// reference image and the part counters.
	/// </summary>
	public class DiagnosticPanel : VisionToolLibrary5.ControlPanel
	{
		/// <summary>
		/// Actions of the user events this panel raises (UserEventArgs._action). START_RUN_G and
		/// STOP_RUN_G are the runs with the images shown; UPDATE_VIEW asks for the statistics view
		/// and RESIZE_VIEW for the image view.
		/// </summary>
		public enum EventAction
		{
			START_RUN,
			STOP_RUN,
			START_RUN_G,
			STOP_RUN_G,
			UPDATE_VIEW,
			RESIZE_VIEW,
			INTERRUPT_RUN
		}

		private System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.GroupBox groupBox1;
		private DotNetSkin.SkinControls.SkinButton runButton;
		private DotNetSkin.SkinControls.SkinButton triggerButton;
		private System.Windows.Forms.CheckBox graphicCheckBox;
		private CountersBox countersBox;
		private System.Windows.Forms.PictureBox pictureBox1;

		public DiagnosticPanel()
		{
			InitializeComponent();
		}

		/// <summary>
		/// True when the run shows its images.
		/// </summary>
		public bool IsGraphicEnabled()
		{
			return this.graphicCheckBox.Checked;
		}

		#region						Public properties

		public System.Globalization.CultureInfo Culture
		{
			set
			{
				this.culture = value;
				UpdateCulture();
			}
			get
			{
				return this.culture;
			}
		}

		/// <summary>
		/// The inspection whose counters are shown.
		/// </summary>
		public SVSInspection Model
		{
			// The counters box drops the previous inspection's events and follows this one's, so
			// setting null stops the updates and shows zeros.
			set { this.countersBox.Model = value; }
			get { return this.countersBox.Model; }
		}

		public Image ReferenceImage
		{
			set { this.pictureBox1.Image = value; }
			get { return this.pictureBox1.Image; }
		}

		/// <summary>
		/// "Start" or "Stop": the button asks for the run to start or to stop accordingly.
		/// </summary>
		public string RunButtonText
		{
			// The compare ignores case, so "stop" also locks the graphic box, and any other text
			// unlocks it.
			set
			{
				this.runButton.Text = value;
				// The kind of run is chosen before it starts.
				this.graphicCheckBox.Enabled = !value.ToUpper().Equals("STOP");
			}
			get { return this.runButton.Text; }
		}

		public bool RunButtonEnabled
		{
			set { this.runButton.Enabled = value; }
			get { return this.runButton.Enabled; }
		}

		/// <summary>
		/// The trigger button is shown in the software trigger modes.
		/// </summary>
		public bool TriggerSoftware
		{
			set { this.triggerButton.Visible = value; }
			get { return this.triggerButton.Visible; }
		}
		#endregion

		#region						Private methods

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			UpdateCulture();
		}

		private void UpdateCulture()
		{
			// Before the handle exists nothing is set; OnHandleCreated calls this again, so a
			// Culture set early still takes effect.
			if (this.IsHandleCreated)
			{
				// runButton's text is not set here: runButton_Click matches it against Start and
				// Stop, and RunButtonText sets it.
				System.Resources.ResourceManager res_man = new System.Resources.ResourceManager("PelraLor.Labels.DiagnosticPanel.culture", this.GetType().Assembly);
				this.groupBox1.Text = res_man.GetString("groupBox1", this.culture);
				this.triggerButton.Text = res_man.GetString("triggerButton", this.culture);
				this.graphicCheckBox.Text = res_man.GetString("graphicCheckBox", this.culture);
				this.countersBox.SetTexts(res_man.GetString("countersBox", this.culture), res_man.GetString("parts", this.culture),
					res_man.GetString("passed", this.culture), res_man.GetString("failed", this.culture));
			}
		}

		private void runButton_Click(object sender, System.EventArgs e)
		{
			bool graphic = this.graphicCheckBox.Checked;
			// Any other text raises nothing. Example: "Stop" with the box checked raises
			// STOP_RUN_G, because the box keeps the state it had when the run started.
			if (this.runButton.Text.ToUpper().Equals("START"))
				ActivateUserEvent(new UserEventArgs(0, (int)(graphic ? EventAction.START_RUN_G : EventAction.START_RUN), null));
			else if (this.runButton.Text.ToUpper().Equals("STOP"))
				ActivateUserEvent(new UserEventArgs(0, (int)(graphic ? EventAction.STOP_RUN_G : EventAction.STOP_RUN), null));
		}

		private void triggerButton_Click(object sender, System.EventArgs e)
		{
			ActivateUserEvent(new UserEventArgs(0, (int)EventAction.INTERRUPT_RUN, null));
		}

		private void graphicCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// Checking asks for the image view and clearing asks for the statistics view. This
			// fires on every change, including one made in code.
			ActivateUserEvent(new UserEventArgs(0, (int)(this.graphicCheckBox.Checked ? EventAction.RESIZE_VIEW : EventAction.UPDATE_VIEW), null));
		}

		private void InitializeComponent()
		{
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.runButton = new DotNetSkin.SkinControls.SkinButton();
			this.triggerButton = new DotNetSkin.SkinControls.SkinButton();
			this.graphicCheckBox = new System.Windows.Forms.CheckBox();
			this.countersBox = new CountersBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.runButton);
			this.groupBox1.Controls.Add(this.triggerButton);
			this.groupBox1.Controls.Add(this.graphicCheckBox);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox1.Text = "Run";
			this.runButton.Location = new System.Drawing.Point(8, 18);
			this.runButton.Size = new System.Drawing.Size(130, 22);
			this.runButton.Text = "Start";
			this.runButton.Click += new System.EventHandler(this.runButton_Click);
			this.triggerButton.Location = new System.Drawing.Point(146, 18);
			this.triggerButton.Size = new System.Drawing.Size(130, 22);
			this.triggerButton.Text = "Trigger";
			this.triggerButton.Visible = false;
			this.triggerButton.Click += new System.EventHandler(this.triggerButton_Click);
			this.graphicCheckBox.Location = new System.Drawing.Point(8, 46);
			this.graphicCheckBox.Size = new System.Drawing.Size(200, 20);
			this.graphicCheckBox.Text = "Show images";
			this.graphicCheckBox.CheckedChanged += new System.EventHandler(this.graphicCheckBox_CheckedChanged);
			// 
			// counters and reference image
			// 
			this.countersBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.countersBox.SetTexts("Counters", "Parts", "Passed", "Failed");
			this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.RowCount = 3;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 76F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 84F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.groupBox1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.countersBox, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.pictureBox1, 0, 2);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// DiagnosticPanel
			// 
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "DiagnosticPanel";
			this.Size = new System.Drawing.Size(302, 400);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
