/*
 * Drives the test step of a control panel: buttons start or stop the run, send a software trigger,
 * load the current image and clear the counters, and two check boxes toggle the outputs and
 * counters; each raises a user event with an EventAction code. The host sets State to enable the
 * run and load buttons, RunButtonText to choose which of start or stop the run button asks for,
 * TriggerSoftware to show the trigger button, and Model and ReferenceImage for what is displayed.
 * Counter texts come from the culture resource set, like the other labels.
 */
namespace PelraLor
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using InspManagerDLL;
	using VisionToolLibrary5;

	/// <summary>
	/// Test step: starts and stops the inspection on the sensor, sends a software trigger, loads
	/// the current image, and shows the reference image and the part counters.
	/// </summary>
	public class RunPanel2 : VisionToolLibrary5.ControlPanel
	{
		/// <summary>
		/// Actions of the user events this panel raises (UserEventArgs._action).
		/// </summary>
		public enum EventAction
		{
			/// <summary>
			/// No explicit values, so the codes follow this order from 0; reordering changes what
			/// listeners receive.
			/// </summary>
			START_RUN,
			STOP_RUN,
			RUNTRIGGER,
			CLEARCOUNT,
			GROUPS_VISIBLE,
			COUNTERS_VISIBLE,
			LOAD_CURRENT
		}

		private System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		/// <summary>
		/// Last value given to State; only its being zero or not affects the buttons.
		/// </summary>
		private int state;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.GroupBox groupBox1;
		private DotNetSkin.SkinControls.SkinButton runButton;
		private DotNetSkin.SkinControls.SkinButton triggerButton;
		private DotNetSkin.SkinControls.SkinButton loadButton;
		private System.Windows.Forms.CheckBox groupsCheckBox;
		private System.Windows.Forms.CheckBox countersCheckBox;
		private CountersBox countersBox;
		private DotNetSkin.SkinControls.SkinButton clearButton;
		private System.Windows.Forms.PictureBox pictureBox1;

		public RunPanel2()
		{
			InitializeComponent();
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
			// Passed straight to the counters box, which shows that inspection's counts.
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
			// UpdateCulture never sets this text, so only the host decides it.
			set { this.runButton.Text = value; }
			get { return this.runButton.Text; }
		}

		/// <summary>
		/// The trigger button is shown in the software trigger modes.
		/// </summary>
		public bool TriggerSoftware
		{
			set { this.triggerButton.Visible = value; }
			get { return this.triggerButton.Visible; }
		}

		/// <summary>
		/// The view options (outputs and counters shown) are locked while the run is on.
		/// </summary>
		public bool OutputsEnabled
		{
			set
			{
				this.groupsCheckBox.Enabled = value;
				this.countersCheckBox.Enabled = value;
			}
			get { return this.groupsCheckBox.Enabled; }
		}

		/// <summary>
		/// The main window's state; 0 (off-line, no sensor) leaves nothing to run.
		/// </summary>
		public int State
		{
			set
			{
				state = value;
				// With 0 the run and load buttons are disabled; any other value enables both.
				this.runButton.Enabled = state != 0;
				this.loadButton.Enabled = state != 0;
			}
			get { return state; }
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
			if (this.IsHandleCreated)
			{
				System.Resources.ResourceManager res_man = new System.Resources.ResourceManager("PelraLor.Labels.RunPanel2.culture", this.GetType().Assembly);
				this.groupBox1.Text = res_man.GetString("groupBox1", this.culture);
				this.triggerButton.Text = res_man.GetString("triggerButton", this.culture);
				this.loadButton.Text = res_man.GetString("loadButton", this.culture);
				this.groupsCheckBox.Text = res_man.GetString("groupsCheckBox", this.culture);
				this.countersCheckBox.Text = res_man.GetString("countersCheckBox", this.culture);
				this.clearButton.Text = res_man.GetString("clearButton", this.culture);
				this.countersBox.SetTexts(res_man.GetString("countersBox", this.culture), res_man.GetString("parts", this.culture),
					res_man.GetString("passed", this.culture), res_man.GetString("failed", this.culture));
			}
		}

		private void runButton_Click(object sender, System.EventArgs e)
		{
			// Compared case-insensitively, so "Stop" raises STOP_RUN; any text other than start or
			// stop makes the click do nothing.
			if (this.runButton.Text.ToUpper().Equals("START"))
				ActivateUserEvent(new UserEventArgs(0, (int)EventAction.START_RUN, null));
			else if (this.runButton.Text.ToUpper().Equals("STOP"))
				ActivateUserEvent(new UserEventArgs(0, (int)EventAction.STOP_RUN, null));
		}

		private void triggerButton_Click(object sender, System.EventArgs e)
		{
			ActivateUserEvent(new UserEventArgs(0, (int)EventAction.RUNTRIGGER, null));
		}

		private void loadButton_Click(object sender, System.EventArgs e)
		{
			ActivateUserEvent(new UserEventArgs(0, (int)EventAction.LOAD_CURRENT, null));
		}

		private void clearButton_Click(object sender, System.EventArgs e)
		{
			// The shown counts are reset here before the host is told to clear its own.
			this.countersBox.Clear();
			ActivateUserEvent(new UserEventArgs(0, (int)EventAction.CLEARCOUNT, null));
		}

		private void groupsCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// The payload is the new checked state as a bool.
			ActivateUserEvent(new UserEventArgs(0, (int)EventAction.GROUPS_VISIBLE, this.groupsCheckBox.Checked));
		}

		private void countersCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// Hiding keeps the fixed row heights of 84 and 28, so the picture below does not move
			// up.
			this.countersBox.Visible = this.countersCheckBox.Checked;
			this.clearButton.Visible = this.countersCheckBox.Checked;
			ActivateUserEvent(new UserEventArgs(0, (int)EventAction.COUNTERS_VISIBLE, this.countersCheckBox.Checked));
		}

		/// <summary>
		/// Both check boxes are set checked before their handlers are attached, so no event fires
		/// during setup. Run and load start disabled until State is non-zero, and the trigger
		/// button hidden until TriggerSoftware is set; rows are 96, 84 and 28 pixels, the zoomed
		/// picture taking the rest.
		/// </summary>
		private void InitializeComponent()
		{
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.runButton = new DotNetSkin.SkinControls.SkinButton();
			this.triggerButton = new DotNetSkin.SkinControls.SkinButton();
			this.loadButton = new DotNetSkin.SkinControls.SkinButton();
			this.groupsCheckBox = new System.Windows.Forms.CheckBox();
			this.countersCheckBox = new System.Windows.Forms.CheckBox();
			this.countersBox = new CountersBox();
			this.clearButton = new DotNetSkin.SkinControls.SkinButton();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.runButton);
			this.groupBox1.Controls.Add(this.triggerButton);
			this.groupBox1.Controls.Add(this.loadButton);
			this.groupBox1.Controls.Add(this.groupsCheckBox);
			this.groupBox1.Controls.Add(this.countersCheckBox);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox1.Text = "Test";
			this.runButton.Enabled = false;
			this.runButton.Location = new System.Drawing.Point(8, 18);
			this.runButton.Size = new System.Drawing.Size(130, 22);
			this.runButton.Text = "Start";
			this.runButton.Click += new System.EventHandler(this.runButton_Click);
			this.triggerButton.Location = new System.Drawing.Point(146, 18);
			this.triggerButton.Size = new System.Drawing.Size(130, 22);
			this.triggerButton.Text = "Trigger";
			this.triggerButton.Visible = false;
			this.triggerButton.Click += new System.EventHandler(this.triggerButton_Click);
			this.loadButton.Enabled = false;
			this.loadButton.Location = new System.Drawing.Point(8, 44);
			this.loadButton.Size = new System.Drawing.Size(130, 22);
			this.loadButton.Text = "Load current image";
			this.loadButton.Click += new System.EventHandler(this.loadButton_Click);
			this.groupsCheckBox.Location = new System.Drawing.Point(8, 70);
			this.groupsCheckBox.Size = new System.Drawing.Size(130, 20);
			this.groupsCheckBox.Text = "Show outputs";
			this.groupsCheckBox.Checked = true;
			this.groupsCheckBox.CheckedChanged += new System.EventHandler(this.groupsCheckBox_CheckedChanged);
			this.countersCheckBox.Location = new System.Drawing.Point(146, 70);
			this.countersCheckBox.Size = new System.Drawing.Size(130, 20);
			this.countersCheckBox.Text = "Show counters";
			this.countersCheckBox.Checked = true;
			this.countersCheckBox.CheckedChanged += new System.EventHandler(this.countersCheckBox_CheckedChanged);
			// 
			// counters
			// 
			this.countersBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.countersBox.SetTexts("Counters", "Parts", "Passed", "Failed");
			this.clearButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.clearButton.Text = "Clear counters";
			this.clearButton.Click += new System.EventHandler(this.clearButton_Click);
			this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.RowCount = 4;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 96F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 84F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.groupBox1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.countersBox, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.clearButton, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.pictureBox1, 0, 3);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// RunPanel2
			// 
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "RunPanel2";
			this.Size = new System.Drawing.Size(302, 400);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
