/*
 * Presents the trigger options of a control panel (a mode list and two spin boxes for delay and
 * duration in ms) and two buttons, and reports the user's changes as user events through
 * ActivateUserEvent, each carrying an EventAction code and, for trigger changes, the new int
 * value. The host writes values back through the public properties, which set _updating around
 * each write so the change handlers stay silent, and clamp numbers into the spin boxes' range.
 * Labels come from a culture resource set once the handle exists, and again each time Culture is
 * set.
 */
namespace PelraLor
{
	using System;
	using System.Windows.Forms;
	using VisionToolLibrary5;

	/// <summary>
	/// Reference-image step: the trigger options of the live pane (mode, delay, and the duration of
	/// the hardware trigger), loading images into the film strip and taking the image shown as the
	/// reference.
	/// </summary>
	public class RefImageSetupPane : VisionToolLibrary5.ControlPanel
	{
		/// <summary>
		/// Actions of the user events this pane raises (UserEventArgs._action); the trigger
		/// events carry the new value as an int.
		/// </summary>
		public enum EventAction
		{
			/// <summary>
			/// Values start at 1 and are sent as the event's int action code, so renumbering them
			/// changes what listeners receive.
			/// </summary>
			LOAD_IMAGES = 1,
			SET_REF_IMAGE = 2,
			TRIGGER_INDEX = 3,
			TRIGGER_DELAY = 4,
			TRIGGER_DURATION = 5
		}

		private System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		/// <summary>
		/// Last mode the pane knows of, from TriggerIndex or a user pick; starts at 0, matching the
		/// combo's first selection.
		/// </summary>
		private int triggerComboBoxIndex;
		/// <summary>
		/// True only while a property setter writes into a control, so the handlers that write
		/// fires do not echo the host's own value back as a user event.
		/// </summary>
		private bool _updating = false;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox comboBox1;
		private System.Windows.Forms.NumericUpDown numericUpDown1;
		private System.Windows.Forms.NumericUpDown numericUpDown2;
		private DotNetSkin.SkinControls.SkinButton loadButton;
		private DotNetSkin.SkinControls.SkinButton refImageButton;

		public RefImageSetupPane()
		{
			InitializeComponent();
		}

		#region						Public properties

		public System.Globalization.CultureInfo Culture
		{
			set
			{
				// Relabels at once if the handle exists; otherwise OnHandleCreated applies the
				// stored culture later.
				this.culture = value;
				UpdateCulture();
			}
			get
			{
				return this.culture;
			}
		}

		/// <summary>
		/// Trigger mode: 0 continuous, 1 hardware rising, 2 hardware falling, 3 software, 4 software
		/// burst. Setting it raises no event.
		/// </summary>
		public int TriggerIndex
		{
			set
			{
				_updating = true;
				// Stored before the combo changes, so the handler would also see the index as
				// unchanged.
				triggerComboBoxIndex = value;
				this.comboBox1.SelectedIndex = value;
				_updating = false;
			}
			get
			{
				return triggerComboBoxIndex;
			}
		}

		public bool TriggerIndexEnabled
		{
			set { this.comboBox1.Enabled = value; }
			get { return this.comboBox1.Enabled; }
		}

		/// <summary>
		/// Trigger delay in ms. Setting it raises no event.
		/// </summary>
		public int TriggerDelay
		{
			set
			{
				_updating = true;
				// Clamped to the spin box range of 0 to 1000: 1500 becomes 1000 and -5 becomes 0.
				this.numericUpDown1.Value = Math.Max(this.numericUpDown1.Minimum, Math.Min(this.numericUpDown1.Maximum, value));
				_updating = false;
			}
			get
			{
				return Convert.ToInt32(this.numericUpDown1.Value);
			}
		}

		public bool TriggerDelayEnabled
		{
			set { this.numericUpDown1.Enabled = value; }
			get { return this.numericUpDown1.Enabled; }
		}

		/// <summary>
		/// Duration of the hardware trigger in ms. Setting it raises no event.
		/// </summary>
		public int TriggerDuration
		{
			set
			{
				_updating = true;
				this.numericUpDown2.Value = Math.Max(this.numericUpDown2.Minimum, Math.Min(this.numericUpDown2.Maximum, value));
				_updating = false;
			}
			get
			{
				return Convert.ToInt32(this.numericUpDown2.Value);
			}
		}

		public bool TriggerDurationEnabled
		{
			set { this.numericUpDown2.Enabled = value; }
			get { return this.numericUpDown2.Enabled; }
		}
		#endregion

		#region						Private methods

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// Applies a culture that was set before the handle existed.
			UpdateCulture();
		}

		private void UpdateCulture()
		{
			if (this.IsHandleCreated)
			{
				// Keys are the control names; the list items use comboBox1_item0 to
				// comboBox1_item4.
				System.Resources.ResourceManager res_man = new System.Resources.ResourceManager("PelraLor.Labels.RefImageSetupPane.culture", this.GetType().Assembly);
				this.groupBox1.Text = res_man.GetString("groupBox1", this.culture);
				this.label1.Text = res_man.GetString("label1", this.culture);
				this.label2.Text = res_man.GetString("label2", this.culture);
				this.label3.Text = res_man.GetString("label3", this.culture);
				this.loadButton.Text = res_man.GetString("loadButton", this.culture);
				this.refImageButton.Text = res_man.GetString("refImageButton", this.culture);
				// The items are replaced in place, so the selection stays.
				for (int i = 0; i < this.comboBox1.Items.Count; i++)
					this.comboBox1.Items[i] = res_man.GetString("comboBox1_item" + i, this.culture);
			}
		}

		private void comboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Skips host writes, an empty selection (-1) and a pick of the mode already stored;
			// picking 3 while 0 is stored raises TRIGGER_INDEX with 3.
			if (!_updating && this.comboBox1.SelectedIndex != -1 && this.comboBox1.SelectedIndex != triggerComboBoxIndex)
			{
				triggerComboBoxIndex = this.comboBox1.SelectedIndex;
				ActivateUserEvent(new UserEventArgs(0, (int)EventAction.TRIGGER_INDEX, triggerComboBoxIndex));
			}
		}

		private void numericUpDown1_ValueChanged(object sender, System.EventArgs e)
		{
			// Reached for user edits only, since TriggerDelay sets _updating around its own write.
			if (!_updating)
				ActivateUserEvent(new UserEventArgs(0, (int)EventAction.TRIGGER_DELAY, TriggerDelay));
		}

		private void numericUpDown2_ValueChanged(object sender, System.EventArgs e)
		{
			if (!_updating)
				ActivateUserEvent(new UserEventArgs(0, (int)EventAction.TRIGGER_DURATION, TriggerDuration));
		}

		private void loadButton_Click(object sender, System.EventArgs e)
		{
			// Both buttons only raise their action with no payload; the host does the loading and
			// the selection.
			ActivateUserEvent(new UserEventArgs(0, (int)EventAction.LOAD_IMAGES, null));
		}

		private void refImageButton_Click(object sender, System.EventArgs e)
		{
			ActivateUserEvent(new UserEventArgs(0, (int)EventAction.SET_REF_IMAGE, null));
		}

		/// <summary>
		/// Handlers are attached before SelectedIndex is set to 0, so that assignment runs the
		/// combo handler, which raises nothing because 0 equals the stored index. The spin boxes
		/// start disabled with range 0 to 1000 until the host enables them through the Enabled
		/// properties.
		/// </summary>
		private void InitializeComponent()
		{
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
			this.numericUpDown2 = new System.Windows.Forms.NumericUpDown();
			this.loadButton = new DotNetSkin.SkinControls.SkinButton();
			this.refImageButton = new DotNetSkin.SkinControls.SkinButton();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.comboBox1);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.numericUpDown1);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.numericUpDown2);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox1.Text = "Trigger options";
			this.label1.Location = new System.Drawing.Point(8, 22);
			this.label1.Size = new System.Drawing.Size(110, 20);
			this.label1.Text = "Mode";
			this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox1.Items.AddRange(new object[] { "Continuous", "Hardware Rising", "Hardware Falling", "Software", "Software Burst" });
			this.comboBox1.Location = new System.Drawing.Point(120, 20);
			this.comboBox1.Size = new System.Drawing.Size(150, 21);
			this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
			this.comboBox1.SelectedIndex = 0;
			this.label2.Location = new System.Drawing.Point(8, 50);
			this.label2.Size = new System.Drawing.Size(110, 20);
			this.label2.Text = "Delay (ms)";
			this.numericUpDown1.Enabled = false;
			this.numericUpDown1.Maximum = 1000;
			this.numericUpDown1.Location = new System.Drawing.Point(120, 48);
			this.numericUpDown1.Size = new System.Drawing.Size(70, 21);
			this.numericUpDown1.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
			this.label3.Location = new System.Drawing.Point(8, 78);
			this.label3.Size = new System.Drawing.Size(110, 20);
			this.label3.Text = "Duration (ms)";
			this.numericUpDown2.Enabled = false;
			this.numericUpDown2.Maximum = 1000;
			this.numericUpDown2.Location = new System.Drawing.Point(120, 76);
			this.numericUpDown2.Size = new System.Drawing.Size(70, 21);
			this.numericUpDown2.ValueChanged += new System.EventHandler(this.numericUpDown2_ValueChanged);
			// 
			// buttons
			// 
			this.loadButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.loadButton.Text = "Load images";
			this.loadButton.Click += new System.EventHandler(this.loadButton_Click);
			this.refImageButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.refImageButton.Text = "Set reference image";
			this.refImageButton.Click += new System.EventHandler(this.refImageButton_Click);
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.RowCount = 3;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 110F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.tableLayoutPanel1.Controls.Add(this.groupBox1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.loadButton, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.refImageButton, 0, 2);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			// 
			// RefImageSetupPane
			// 
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "RefImageSetupPane";
			this.Size = new System.Drawing.Size(302, 284);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
