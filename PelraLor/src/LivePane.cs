/*
 * Presents the camera's basic settings (exposure, gain, resolution, trigger mode and delay,
 * internal and external illuminator, live start and stop) as a ControlPanel, and turns each user
 * edit into a CAMERACONFIG user event through ActivateUserEvent. The host pushes device state back
 * through public properties such as ExposureTime, Gain, TriggerIndex and IntIll, which update the
 * controls. Several setters raise an _updating flag before changing a control from code, so the
 * control's change handler clears the flag instead of sending the value back as an event. Exposure
 * and gain are kept as integers in fields and converted to the decimal values shown, in both
 * directions. Captions and combo item texts are localized from resources once the handle exists or
 * when Culture changes, with calls from other threads marshalled through Invoke.
 */
namespace PelraLor
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Globalization;
	using VisionToolLibrary5;

	/// <summary>
	/// Summary description for LivePane.
	/// </summary>
	public class LivePane : VisionToolLibrary5.ControlPanel
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Exposure in thousandths of the millisecond value shown in numericUpDown1; 15000 displays
		/// as 15.00.
		/// </summary>
		private int exposureTime;
		/// <summary>
		/// Upper exposure limit in the same units; the default 100000 gives numericUpDown1 a
		/// Maximum of 100 ms.
		/// </summary>
		private int maximumExpTime=100000;
		/// <summary>
		/// Raw gain value; the control shows floor((8+gain)/24*10)/10, so 16 shows 1.0 and 64 shows
		/// 3.0, the control's limits.
		/// </summary>
		private int gain;
		/// <summary>
		/// Last illuminator states, stored as upper-case strings; the external one is checked by
		/// the radio handlers to decide whether an event is sent.
		/// </summary>
		private string intIllStatus = "";
		private string extIllStatus = "";
		private bool illButtonsEnabled=true;
		private int triggerComboBoxIndex;
		private int triggerDelay;
		/// <summary>
		/// Guard flags: a setter raises one before changing a control from code, and that control's
		/// change handler clears it instead of sending a CAMERACONFIG event.
		/// </summary>
		private bool _updatingTriggerSelection=false;
		private bool _updatingTriggerDelay=false;
		private bool _updatingIntIll = false;
		private bool _updatingExtIll = false;
		private bool _updatingExposureTime = false;
		private bool _updatingGain = false;
		private int resolutionComboBoxIndex;
		private bool _updatingResolutionSelection = false;
		private delegate void UpdateTriggerComboBoxCallBack();
		private delegate void UpdateResolutionComboBoxCallBack();
		private delegate void UpdateIllButtonsCallBack();
		private System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		private delegate void UpdateCultureCallback();
		/// <summary>
		/// Current, possibly localized, captions of the live button; skinButton1_Click and
		/// UpdateCulture compare the button text against them to tell its state.
		/// </summary>
		private string skinButton1_start="Start Live";
		private string skinButton1_stop="Stop Live";
		private string skinButton1_execute="Execute";
		/// <summary>
		/// Source list for the trigger combo; it holds three or four items depending on
		/// SetTriggerSoftwareEnabled and is re-added by UpdateTriggerComboBox.
		/// </summary>
		private ImageComboBox.ImageComboBoxItem[] triggerItemCollection;
		private ImageComboBox.ImageComboBoxItem imageComboBoxItem1;
		private ImageComboBox.ImageComboBoxItem imageComboBoxItem2;
		private ImageComboBox.ImageComboBoxItem imageComboBoxItem3;
		private ImageComboBox.ImageComboBoxItem imageComboBoxItem7;
		/// <summary>
		/// Source list for the resolution combo, re-added by UpdateResolutionComboBox.
		/// </summary>
		private ImageComboBox.ImageComboBoxItem[] resolutionItemCollection;
		private ImageComboBox.ImageComboBoxItem imageComboBoxItem4;
		private ImageComboBox.ImageComboBoxItem imageComboBoxItem5;
		private ImageComboBox.ImageComboBoxItem imageComboBoxItem6;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.GroupBox groupBox1;
		private DotNetSkin.SkinControls.SkinButton skinButton1;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.GroupBox groupBox3;
		private DotNetSkin.SkinControls.SkinRadioButton skinRadioButton2;
		private DotNetSkin.SkinControls.SkinRadioButton skinRadioButton1;
		private System.Windows.Forms.GroupBox groupBox5;
		private DotNetSkin.SkinControls.SkinButton skinButton3;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.NumericUpDown numericUpDown2;
		private System.Windows.Forms.NumericUpDown numericUpDown1;
		private System.Windows.Forms.GroupBox groupBox2;
		private DotNetSkin.SkinControls.SkinRadioButton skinRadioButton5;
		private DotNetSkin.SkinControls.SkinRadioButton skinRadioButton6;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label1;
		private CustomSteps.Led led1;
		private System.Windows.Forms.GroupBox groupBox6;
		private System.Windows.Forms.NumericUpDown numericUpDown3;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label5;
		private ImageComboBox.ImageComboBox imageComboBox1;
		private ImageComboBox.ImageComboBox imageComboBox2;
		private DotNetSkin.SkinControls.SkinButton skinButton2;
		private DotNetSkin.SkinControls.SkinRadioButton skinRadioButton7;
		private System.Windows.Forms.Label label8;
		private DotNetSkin.SkinControls.SkinButton triggerButton;

		#region						Public Methods

		/// <summary>
		/// Constructor
		/// </summary>
		public LivePane()
		{
			this._viewType = ControlPanel.ViewType.UserView;
			InitializeComponent();

			// Fill trigger selection combobox
			
			this.imageComboBoxItem1 = new ImageComboBox.ImageComboBoxItem();
			// These field items are the ones UpdateCulture renames and the combo lists are rebuilt
			// from; the designer's local items with the same names are separate objects.
			this.imageComboBoxItem1.Font = null;
			this.imageComboBoxItem1.Image = "(none)";
			this.imageComboBoxItem1.ImageIndex = -1;
			this.imageComboBoxItem1.IndentLevel = 0;
			this.imageComboBoxItem1.Item = null;
			this.imageComboBoxItem1.Text = "Continuous";
			this.imageComboBoxItem2 = new ImageComboBox.ImageComboBoxItem();
			this.imageComboBoxItem2.Font = null;
			this.imageComboBoxItem2.Image = "(none)";
			this.imageComboBoxItem2.ImageIndex = -1;
			this.imageComboBoxItem2.IndentLevel = 0;
			this.imageComboBoxItem2.Item = null;
			this.imageComboBoxItem2.Text = "Hardware Rising";
			this.imageComboBoxItem3 = new ImageComboBox.ImageComboBoxItem();
			this.imageComboBoxItem3.Font = null;
			this.imageComboBoxItem3.Image = "(none)";
			this.imageComboBoxItem3.ImageIndex = -1;
			this.imageComboBoxItem3.IndentLevel = 0;
			this.imageComboBoxItem3.Item = null;
			this.imageComboBoxItem3.Text = "Hardware Falling";
			this.imageComboBoxItem7 = new ImageComboBox.ImageComboBoxItem();
			this.imageComboBoxItem7.Font = null;
			this.imageComboBoxItem7.Image = "(none)";
			this.imageComboBoxItem7.ImageIndex = -1;
			this.imageComboBoxItem7.IndentLevel = 0;
			this.imageComboBoxItem7.Item = null;
			this.imageComboBoxItem7.Text = "Ethernet-Serial";
			this.triggerItemCollection = new ImageComboBox.ImageComboBoxItem[] {
																				   this.imageComboBoxItem1,
																				   this.imageComboBoxItem2,
																				   this.imageComboBoxItem3,
																				   this.imageComboBoxItem7};
			this.imageComboBox1.Items.AddRange(this.triggerItemCollection);
			// triggerComboBoxIndex is still 0 here, so the SelectedIndexChanged handler finds the
			// stored and selected index equal and sends no event.
			this.imageComboBox1.SelectedIndex = triggerComboBoxIndex;

			// Fill resolution selection combobox
			this.imageComboBoxItem4 = new ImageComboBox.ImageComboBoxItem();
			this.imageComboBoxItem4.Font = null;
			this.imageComboBoxItem4.Image = "(none)";
			this.imageComboBoxItem4.ImageIndex = -1;
			this.imageComboBoxItem4.IndentLevel = 0;
			this.imageComboBoxItem4.Item = null;
			this.imageComboBoxItem4.Text = "640x480";
			this.imageComboBoxItem5 = new ImageComboBox.ImageComboBoxItem();
			this.imageComboBoxItem5.Font = null;
			this.imageComboBoxItem5.Image = "(none)";
			this.imageComboBoxItem5.ImageIndex = -1;
			this.imageComboBoxItem5.IndentLevel = 0;
			this.imageComboBoxItem5.Item = null;
			this.imageComboBoxItem5.Text = "320x240";
			this.imageComboBoxItem6 = new ImageComboBox.ImageComboBoxItem();
			this.imageComboBoxItem6.Font = null;
			this.imageComboBoxItem6.Image = "(none)";
			this.imageComboBoxItem6.ImageIndex = -1;
			this.imageComboBoxItem6.IndentLevel = 0;
			this.imageComboBoxItem6.Item = null;
			this.imageComboBoxItem6.Text = "160x120";
			this.resolutionItemCollection = new ImageComboBox.ImageComboBoxItem[] {
																					  this.imageComboBoxItem4,
																					  this.imageComboBoxItem5,
																					  this.imageComboBoxItem6};
			this.imageComboBox2.Items.AddRange(this.resolutionItemCollection);
			// resolutionComboBoxIndex is still 0, so the resolution handler finds the indices
			// equal and sends nothing.
			this.imageComboBox2.SelectedIndex = resolutionComboBoxIndex;

			this.skinButton1.Text=skinButton1_start;
			this.led1.setColor((int)CustomSteps.Led.colors.DARKRED);

			// 100000 / 1000 = 100, so exposure above 100 ms can't be entered until MaximumExpTime
			// moves this limit.
			numericUpDown1.Maximum=Convert.ToDecimal((decimal)maximumExpTime/1000);
		}
		#endregion
		#region						Protected methods

		/// <summary>
		/// OnHandleCreated
		/// </summary>
		/// <param name="e"></param>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated (e);
			// UpdateCulture does nothing until the handle exists, so the first localization
			// happens here; a Culture set earlier is only stored until now.
			UpdateCulture();
		}
		#endregion
		#region						Component Designer generated code
		/// <summary> 
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LivePane));
			ImageComboBox.ImageComboBoxItem imageComboBoxItem1 = new ImageComboBox.ImageComboBoxItem();
			ImageComboBox.ImageComboBoxItem imageComboBoxItem2 = new ImageComboBox.ImageComboBoxItem();
			ImageComboBox.ImageComboBoxItem imageComboBoxItem3 = new ImageComboBox.ImageComboBoxItem();
			ImageComboBox.ImageComboBoxItem imageComboBoxItem4 = new ImageComboBox.ImageComboBoxItem();
			ImageComboBox.ImageComboBoxItem imageComboBoxItem5 = new ImageComboBox.ImageComboBoxItem();
			ImageComboBox.ImageComboBoxItem imageComboBoxItem6 = new ImageComboBox.ImageComboBoxItem();
			ImageComboBox.ImageComboBoxItem imageComboBoxItem7 = new ImageComboBox.ImageComboBoxItem();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.led1 = new CustomSteps.Led();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.triggerButton = new DotNetSkin.SkinControls.SkinButton();
			this.label8 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.imageComboBox1 = new ImageComboBox.ImageComboBox();
			this.numericUpDown3 = new System.Windows.Forms.NumericUpDown();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.skinRadioButton7 = new DotNetSkin.SkinControls.SkinRadioButton();
			this.skinRadioButton5 = new DotNetSkin.SkinControls.SkinRadioButton();
			this.skinRadioButton6 = new DotNetSkin.SkinControls.SkinRadioButton();
			this.skinButton1 = new DotNetSkin.SkinControls.SkinButton();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.skinButton2 = new DotNetSkin.SkinControls.SkinButton();
			this.label4 = new System.Windows.Forms.Label();
			this.numericUpDown2 = new System.Windows.Forms.NumericUpDown();
			this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.skinButton3 = new DotNetSkin.SkinControls.SkinButton();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.imageComboBox2 = new ImageComboBox.ImageComboBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.skinRadioButton2 = new DotNetSkin.SkinControls.SkinRadioButton();
			this.skinRadioButton1 = new DotNetSkin.SkinControls.SkinRadioButton();
			this.tableLayoutPanel1.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBox6.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown3)).BeginInit();
			this.groupBox2.SuspendLayout();
			this.groupBox5.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
			this.groupBox4.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(235)), ((System.Byte)(243)));
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.groupBox1, 0, 0);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 1;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 284F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(302, 284);
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.led1);
			this.groupBox1.Controls.Add(this.groupBox6);
			this.groupBox1.Controls.Add(this.groupBox2);
			this.groupBox1.Controls.Add(this.skinButton1);
			this.groupBox1.Controls.Add(this.groupBox5);
			this.groupBox1.Controls.Add(this.groupBox4);
			this.groupBox1.Controls.Add(this.groupBox3);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBox1.ForeColor = System.Drawing.Color.DarkBlue;
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.Margin = new System.Windows.Forms.Padding(0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(302, 284);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Basic Settings";
			// 
			// label1
			// 
			this.label1.ForeColor = System.Drawing.Color.DarkBlue;
			this.label1.Location = new System.Drawing.Point(172, 263);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(92, 13);
			this.label1.TabIndex = 10;
			this.label1.Text = "Live Status";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// led1
			// 
			this.led1.BackColor = System.Drawing.Color.Transparent;
			this.led1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("led1.BackgroundImage")));
			this.led1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.led1.Location = new System.Drawing.Point(267, 260);
			this.led1.Name = "led1";
			this.led1.Size = new System.Drawing.Size(20, 20);
			this.led1.TabIndex = 9;
			// 
			// groupBox6
			// 
			this.groupBox6.Controls.Add(this.triggerButton);
			this.groupBox6.Controls.Add(this.label8);
			this.groupBox6.Controls.Add(this.label6);
			this.groupBox6.Controls.Add(this.label5);
			this.groupBox6.Controls.Add(this.imageComboBox1);
			this.groupBox6.Controls.Add(this.numericUpDown3);
			this.groupBox6.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBox6.ForeColor = System.Drawing.Color.DarkBlue;
			this.groupBox6.Location = new System.Drawing.Point(11, 174);
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.Size = new System.Drawing.Size(280, 82);
			this.groupBox6.TabIndex = 8;
			this.groupBox6.TabStop = false;
			this.groupBox6.Text = "Trigger options";
			// 
			// triggerButton
			// 
			this.triggerButton.Enabled = false;
			this.triggerButton.ForeColor = System.Drawing.Color.DarkBlue;
			this.triggerButton.Location = new System.Drawing.Point(6, 59);
			this.triggerButton.Name = "triggerButton";
			this.triggerButton.Size = new System.Drawing.Size(121, 19);
			this.triggerButton.TabIndex = 16;
			this.triggerButton.Text = "Trigger";
			this.triggerButton.UseVisualStyleBackColor = true;
			this.triggerButton.Click += new System.EventHandler(this.triggerButton_Click);
			// 
			// label8
			// 
			this.label8.BackColor = System.Drawing.Color.Transparent;
			this.label8.ForeColor = System.Drawing.Color.DarkBlue;
			this.label8.Location = new System.Drawing.Point(194, 34);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(20, 15);
			this.label8.TabIndex = 15;
			this.label8.Text = "ms";
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label6
			// 
			this.label6.ForeColor = System.Drawing.Color.DarkBlue;
			this.label6.Location = new System.Drawing.Point(143, 15);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(107, 15);
			this.label6.TabIndex = 13;
			this.label6.Text = "Delay (ms)";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label5
			// 
			this.label5.ForeColor = System.Drawing.Color.DarkBlue;
			this.label5.Location = new System.Drawing.Point(7, 16);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(120, 15);
			this.label5.TabIndex = 12;
			this.label5.Text = "Mode";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// imageComboBox1
			// 
			this.imageComboBox1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.imageComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.imageComboBox1.ForeColor = System.Drawing.Color.DarkBlue;
			this.imageComboBox1.ImageList = null;
			this.imageComboBox1.Indent = 0;
			this.imageComboBox1.ItemHeight = 15;
			imageComboBoxItem1.Font = null;
			imageComboBoxItem1.Image = "(none)";
			imageComboBoxItem1.ImageIndex = -1;
			imageComboBoxItem1.IndentLevel = 0;
			imageComboBoxItem1.Item = null;
			imageComboBoxItem1.Text = "Continuous";
			imageComboBoxItem2.Font = null;
			imageComboBoxItem2.Image = "(none)";
			imageComboBoxItem2.ImageIndex = -1;
			imageComboBoxItem2.IndentLevel = 0;
			imageComboBoxItem2.Item = null;
			imageComboBoxItem2.Text = "Hardware Rising";
			imageComboBoxItem3.Font = null;
			imageComboBoxItem3.Image = "(none)";
			imageComboBoxItem3.ImageIndex = -1;
			imageComboBoxItem3.IndentLevel = 0;
			imageComboBoxItem3.Item = null;
			imageComboBoxItem3.Text = "Hardware Falling";
			imageComboBoxItem7.Font = null;
			imageComboBoxItem7.Image = "(none)";
			imageComboBoxItem7.ImageIndex = -1;
			imageComboBoxItem7.IndentLevel = 0;
			imageComboBoxItem7.Item = null;
			imageComboBoxItem7.Text = "Software";
			this.imageComboBox1.Items.AddRange(new object[] {
																imageComboBoxItem1,
																imageComboBoxItem2,
																imageComboBoxItem3,
																imageComboBoxItem7});
			this.imageComboBox1.Location = new System.Drawing.Point(8, 33);
			this.imageComboBox1.Name = "imageComboBox1";
			this.imageComboBox1.Size = new System.Drawing.Size(119, 21);
			this.imageComboBox1.TabIndex = 11;
			this.imageComboBox1.SelectedIndexChanged += new System.EventHandler(this.imageComboBox1_SelectedIndexChanged);
			// 
			// numericUpDown3
			// 
			this.numericUpDown3.Enabled = false;
			this.numericUpDown3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.numericUpDown3.ForeColor = System.Drawing.Color.DarkBlue;
			this.numericUpDown3.Location = new System.Drawing.Point(143, 33);
			this.numericUpDown3.Maximum = new System.Decimal(new int[] {
																		   1000,
																		   0,
																		   0,
																		   0});
			this.numericUpDown3.Name = "numericUpDown3";
			this.numericUpDown3.Size = new System.Drawing.Size(50, 21);
			this.numericUpDown3.TabIndex = 9;
			this.numericUpDown3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.numericUpDown3.ValueChanged += new System.EventHandler(this.numericUpDown3_ValueChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.skinRadioButton7);
			this.groupBox2.Controls.Add(this.skinRadioButton5);
			this.groupBox2.Controls.Add(this.skinRadioButton6);
			this.groupBox2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBox2.ForeColor = System.Drawing.Color.DarkBlue;
			this.groupBox2.Location = new System.Drawing.Point(11, 133);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(280, 40);
			this.groupBox2.TabIndex = 7;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Internal Illuminator";
			// 
			// skinRadioButton7
			// 
			this.skinRadioButton7.AutoSize = true;
			this.skinRadioButton7.BackColor = System.Drawing.Color.Transparent;
			this.skinRadioButton7.ForeColor = System.Drawing.Color.DarkBlue;
			this.skinRadioButton7.Location = new System.Drawing.Point(169, 19);
			this.skinRadioButton7.Name = "skinRadioButton7";
			this.skinRadioButton7.Size = new System.Drawing.Size(84, 17);
			this.skinRadioButton7.TabIndex = 2;
			this.skinRadioButton7.Text = "Power Mode";
			this.skinRadioButton7.UseVisualStyleBackColor = true;
			this.skinRadioButton7.CheckedChanged += new System.EventHandler(this.skinRadioButton7_CheckedChanged);
			// 
			// skinRadioButton5
			// 
			this.skinRadioButton5.AutoSize = true;
			this.skinRadioButton5.BackColor = System.Drawing.Color.Transparent;
			this.skinRadioButton5.Checked = true;
			this.skinRadioButton5.ForeColor = System.Drawing.Color.DarkBlue;
			this.skinRadioButton5.Location = new System.Drawing.Point(10, 19);
			this.skinRadioButton5.Name = "skinRadioButton5";
			this.skinRadioButton5.Size = new System.Drawing.Size(41, 17);
			this.skinRadioButton5.TabIndex = 1;
			this.skinRadioButton5.TabStop = true;
			this.skinRadioButton5.Text = "Off";
			this.skinRadioButton5.UseVisualStyleBackColor = true;
			this.skinRadioButton5.CheckedChanged += new System.EventHandler(this.skinRadioButton5_CheckedChanged);
			// 
			// skinRadioButton6
			// 
			this.skinRadioButton6.AutoSize = true;
			this.skinRadioButton6.BackColor = System.Drawing.Color.Transparent;
			this.skinRadioButton6.ForeColor = System.Drawing.Color.DarkBlue;
			this.skinRadioButton6.Location = new System.Drawing.Point(95, 19);
			this.skinRadioButton6.Name = "skinRadioButton6";
			this.skinRadioButton6.Size = new System.Drawing.Size(39, 17);
			this.skinRadioButton6.TabIndex = 0;
			this.skinRadioButton6.Text = "On";
			this.skinRadioButton6.UseVisualStyleBackColor = true;
			this.skinRadioButton6.CheckedChanged += new System.EventHandler(this.skinRadioButton6_CheckedChanged);
			// 
			// skinButton1
			// 
			this.skinButton1.ForeColor = System.Drawing.Color.DarkBlue;
			this.skinButton1.Location = new System.Drawing.Point(12, 262);
			this.skinButton1.Name = "skinButton1";
			this.skinButton1.Size = new System.Drawing.Size(154, 19);
			this.skinButton1.TabIndex = 0;
			this.skinButton1.Text = "Start Live";
			this.skinButton1.UseVisualStyleBackColor = true;
			this.skinButton1.Click += new System.EventHandler(this.skinButton1_Click);
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add(this.skinButton2);
			this.groupBox5.Controls.Add(this.label4);
			this.groupBox5.Controls.Add(this.numericUpDown2);
			this.groupBox5.Controls.Add(this.numericUpDown1);
			this.groupBox5.Controls.Add(this.label3);
			this.groupBox5.Controls.Add(this.label2);
			this.groupBox5.Controls.Add(this.skinButton3);
			this.groupBox5.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBox5.ForeColor = System.Drawing.Color.DarkBlue;
			this.groupBox5.Location = new System.Drawing.Point(11, 14);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(152, 118);
			this.groupBox5.TabIndex = 6;
			this.groupBox5.TabStop = false;
			this.groupBox5.Text = "Sensor Settings";
			// 
			// skinButton2
			// 
			this.skinButton2.ForeColor = System.Drawing.Color.DarkBlue;
			this.skinButton2.Location = new System.Drawing.Point(5, 95);
			this.skinButton2.Name = "skinButton2";
			this.skinButton2.Size = new System.Drawing.Size(135, 19);
			this.skinButton2.TabIndex = 15;
			this.skinButton2.Text = "Autoexposure";
			this.skinButton2.UseVisualStyleBackColor = true;
			this.skinButton2.Click += new System.EventHandler(this.skinButton2_Click_1);
			// 
			// label4
			// 
			this.label4.BackColor = System.Drawing.Color.Transparent;
			this.label4.ForeColor = System.Drawing.Color.DarkBlue;
			this.label4.Location = new System.Drawing.Point(131, 26);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(20, 15);
			this.label4.TabIndex = 10;
			this.label4.Text = "ms";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// numericUpDown2
			// 
			this.numericUpDown2.DecimalPlaces = 1;
			this.numericUpDown2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.numericUpDown2.ForeColor = System.Drawing.Color.DarkBlue;
			this.numericUpDown2.Increment = new System.Decimal(new int[] {
																			 1,
																			 0,
																			 0,
																			 65536});
			this.numericUpDown2.Location = new System.Drawing.Point(69, 47);
			this.numericUpDown2.Maximum = new System.Decimal(new int[] {
																		   3,
																		   0,
																		   0,
																		   0});
			this.numericUpDown2.Minimum = new System.Decimal(new int[] {
																		   1,
																		   0,
																		   0,
																		   0});
			this.numericUpDown2.Name = "numericUpDown2";
			this.numericUpDown2.Size = new System.Drawing.Size(61, 21);
			this.numericUpDown2.TabIndex = 9;
			this.numericUpDown2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.numericUpDown2.Value = new System.Decimal(new int[] {
																		 1,
																		 0,
																		 0,
																		 0});
			this.numericUpDown2.ValueChanged += new System.EventHandler(this.numericUpDown2_ValueChanged);
			this.numericUpDown2.LostFocus += new System.EventHandler(this.numericUpDown2_LostFocus);
			// 
			// numericUpDown1
			// 
			this.numericUpDown1.DecimalPlaces = 2;
			this.numericUpDown1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.numericUpDown1.ForeColor = System.Drawing.Color.DarkBlue;
			this.numericUpDown1.Increment = new System.Decimal(new int[] {
																			 1,
																			 0,
																			 0,
																			 131072});
			this.numericUpDown1.Location = new System.Drawing.Point(69, 20);
			this.numericUpDown1.Minimum = new System.Decimal(new int[] {
																		   1,
																		   0,
																		   0,
																		   65536});
			this.numericUpDown1.Name = "numericUpDown1";
			this.numericUpDown1.Size = new System.Drawing.Size(61, 21);
			this.numericUpDown1.TabIndex = 8;
			this.numericUpDown1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.numericUpDown1.Value = new System.Decimal(new int[] {
																		 15,
																		 0,
																		 0,
																		 0});
			this.numericUpDown1.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
			this.numericUpDown1.LostFocus += new System.EventHandler(this.numericUpDown1_LostFocus);
			// 
			// label3
			// 
			this.label3.ForeColor = System.Drawing.Color.DarkBlue;
			this.label3.Location = new System.Drawing.Point(2, 43);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(65, 27);
			this.label3.TabIndex = 7;
			this.label3.Text = "Gain";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label2
			// 
			this.label2.ForeColor = System.Drawing.Color.DarkBlue;
			this.label2.Location = new System.Drawing.Point(6, 16);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(61, 27);
			this.label2.TabIndex = 6;
			this.label2.Text = "Exposure Time";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// skinButton3
			// 
			this.skinButton3.ForeColor = System.Drawing.Color.DarkBlue;
			this.skinButton3.Location = new System.Drawing.Point(6, 73);
			this.skinButton3.Name = "skinButton3";
			this.skinButton3.Size = new System.Drawing.Size(135, 19);
			this.skinButton3.TabIndex = 4;
			this.skinButton3.Text = "Apply";
			this.skinButton3.UseVisualStyleBackColor = true;
			this.skinButton3.Click += new System.EventHandler(this.skinButton3_Click);
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.imageComboBox2);
			this.groupBox4.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBox4.ForeColor = System.Drawing.Color.DarkBlue;
			this.groupBox4.Location = new System.Drawing.Point(170, 14);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(120, 49);
			this.groupBox4.TabIndex = 3;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Image Resolution";
			// 
			// imageComboBox2
			// 
			this.imageComboBox2.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.imageComboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.imageComboBox2.ForeColor = System.Drawing.Color.DarkBlue;
			this.imageComboBox2.ImageList = null;
			this.imageComboBox2.Indent = 0;
			this.imageComboBox2.ItemHeight = 15;
			imageComboBoxItem4.Font = null;
			imageComboBoxItem4.Image = "(none)";
			imageComboBoxItem4.ImageIndex = -1;
			imageComboBoxItem4.IndentLevel = 0;
			imageComboBoxItem4.Item = null;
			imageComboBoxItem4.Text = "640x480";
			imageComboBoxItem5.Font = null;
			imageComboBoxItem5.Image = "(none)";
			imageComboBoxItem5.ImageIndex = -1;
			imageComboBoxItem5.IndentLevel = 0;
			imageComboBoxItem5.Item = null;
			imageComboBoxItem5.Text = "320x240";
			imageComboBoxItem6.Font = null;
			imageComboBoxItem6.Image = "(none)";
			imageComboBoxItem6.ImageIndex = -1;
			imageComboBoxItem6.IndentLevel = 0;
			imageComboBoxItem6.Item = null;
			imageComboBoxItem6.Text = "188x120";
			this.imageComboBox2.Items.AddRange(new object[] {
																imageComboBoxItem4,
																imageComboBoxItem5,
																imageComboBoxItem6});
			this.imageComboBox2.Location = new System.Drawing.Point(9, 20);
			this.imageComboBox2.Name = "imageComboBox2";
			this.imageComboBox2.Size = new System.Drawing.Size(102, 21);
			this.imageComboBox2.TabIndex = 12;
			this.imageComboBox2.SelectedIndexChanged += new System.EventHandler(this.imageComboBox2_SelectedIndexChanged);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.skinRadioButton2);
			this.groupBox3.Controls.Add(this.skinRadioButton1);
			this.groupBox3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.groupBox3.ForeColor = System.Drawing.Color.DarkBlue;
			this.groupBox3.Location = new System.Drawing.Point(170, 82);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(120, 50);
			this.groupBox3.TabIndex = 2;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "External Illuminator";
			// 
			// skinRadioButton2
			// 
			this.skinRadioButton2.AutoSize = true;
			this.skinRadioButton2.BackColor = System.Drawing.Color.Transparent;
			this.skinRadioButton2.Checked = true;
			this.skinRadioButton2.ForeColor = System.Drawing.Color.DarkBlue;
			this.skinRadioButton2.Location = new System.Drawing.Point(11, 29);
			this.skinRadioButton2.Name = "skinRadioButton2";
			this.skinRadioButton2.Size = new System.Drawing.Size(41, 17);
			this.skinRadioButton2.TabIndex = 1;
			this.skinRadioButton2.TabStop = true;
			this.skinRadioButton2.Text = "Off";
			this.skinRadioButton2.UseVisualStyleBackColor = true;
			this.skinRadioButton2.CheckedChanged += new System.EventHandler(this.skinRadioButton2_CheckedChanged);
			// 
			// skinRadioButton1
			// 
			this.skinRadioButton1.AutoSize = true;
			this.skinRadioButton1.BackColor = System.Drawing.Color.Transparent;
			this.skinRadioButton1.ForeColor = System.Drawing.Color.DarkBlue;
			this.skinRadioButton1.Location = new System.Drawing.Point(68, 29);
			this.skinRadioButton1.Name = "skinRadioButton1";
			this.skinRadioButton1.Size = new System.Drawing.Size(39, 17);
			this.skinRadioButton1.TabIndex = 0;
			this.skinRadioButton1.Text = "On";
			this.skinRadioButton1.UseVisualStyleBackColor = true;
			this.skinRadioButton1.CheckedChanged += new System.EventHandler(this.skinRadioButton1_CheckedChanged);
			// 
			// LivePane
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "LivePane";
			this.Size = new System.Drawing.Size(302, 284);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox6.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown3)).EndInit();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox5.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
			this.groupBox4.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
		#region						Private methods

		/// <summary>
		/// Code executed when click the live button
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void skinButton1_Click(object sender, System.EventArgs e)
		{
			// The caption tells the live state: it is compared case-insensitively with the stored
			// start and stop captions, and any other text, such as the execute caption, does
			// nothing. The caption itself changes only through SetLiveButtonText or UpdateCulture.
			if (((DotNetSkin.SkinControls.SkinButton)sender).Text.ToUpper().Equals(this.skinButton1_start.ToUpper()))
			{
				ActivateUserEvent(new VisionToolLibrary5.UserEventArgs((int)SVSGUILib.Events.CAMERACONFIG,(int)SVSGUILib.Camera.STARTLIVE, null));
				// The trigger button is usable only while live runs.
				this.triggerButton.Enabled=true;
			}
			else if (((DotNetSkin.SkinControls.SkinButton)sender).Text.ToUpper().Equals(this.skinButton1_stop.ToUpper()))
			{
				ActivateUserEvent(new VisionToolLibrary5.UserEventArgs((int)SVSGUILib.Events.CAMERACONFIG,(int)SVSGUILib.Camera.STOPLIVE, null));
				this.triggerButton.Enabled=false;
			}
		}

		/// <summary>
		/// Update culture
		/// </summary>
		private void UpdateCulture()
		{
			if(this.IsHandleCreated)
			{
				// Controls must be touched on the thread that owns the handle; from any other
				// thread the same method is re-run there through Invoke.
				if (this.InvokeRequired) 
				{
					UpdateCultureCallback d = new UpdateCultureCallback(UpdateCulture);
					this.Invoke(d);
				}
				else
				{
					System.Resources.ResourceManager res_man;     // declare Resource manager to access to specific cultureinfo
                    // Strings come from the PelraLor.Labels.LivePane.culture resources in this
                    // assembly, looked up for the culture field.
                    res_man = new System.Resources.ResourceManager("PelraLor.Labels.LivePane.culture",this.GetType().Assembly);
					this.SuspendLayout();
					this.label4.Text=res_man.GetString("label4", this.culture);
					// The second "ms" label reuses the label4 resource string.
					this.label8.Text = res_man.GetString("label4", this.culture);
					// The button's state is found by matching its text against the captions of the
					// previous culture, so these checks must run before the three fields are
					// overwritten below; afterwards the fields hold the new captions for
					// skinButton1_Click and SetLiveButtonText.
					if(this.skinButton1.Text.Equals(skinButton1_start))
					{
						this.skinButton1.Text=res_man.GetString("skinButton1_start", this.culture);
					}
					else if(this.skinButton1.Text.Equals(skinButton1_stop))
					{
						this.skinButton1.Text=res_man.GetString("skinButton1_stop", this.culture);
					}
					else if(this.skinButton1.Text.Equals(skinButton1_execute))
					{
						this.skinButton1.Text=res_man.GetString("skinButton1_execute", this.culture);
					}
					this.skinButton1_start=res_man.GetString("skinButton1_start", this.culture);
					this.skinButton1_stop=res_man.GetString("skinButton1_stop", this.culture);
					this.skinButton1_execute=res_man.GetString("skinButton1_execute", this.culture);
					this.skinButton3.Text = res_man.GetString("skinButton3", this.culture);
                    this.triggerButton.Text = res_man.GetString("triggerButton", this.culture);
					this.skinRadioButton1.Text = res_man.GetString("skinRadioButton1", this.culture);
					this.skinRadioButton2.Text = res_man.GetString("skinRadioButton2", this.culture);
					this.skinRadioButton5.Text = res_man.GetString("skinRadioButton5", this.culture);
					this.skinRadioButton6.Text = res_man.GetString("skinRadioButton6", this.culture);
					this.skinRadioButton7.Text = res_man.GetString("skinRadioButton7", this.culture);
					this.groupBox5.Text = res_man.GetString("groupBox5", this.culture);
					this.groupBox4.Text = res_man.GetString("groupBox4", this.culture);
					this.groupBox3.Text = res_man.GetString("groupBox3", this.culture);
					this.groupBox2.Text = res_man.GetString("groupBox2", this.culture);
					this.groupBox1.Text = res_man.GetString("groupBox1", this.culture);
					this.label2.Text = res_man.GetString("label2", this.culture);
					this.label3.Text = res_man.GetString("label3", this.culture);
					this.label1.Text = res_man.GetString("label1", this.culture);
					// Update trigger combobox
					this.imageComboBoxItem1.Text = res_man.GetString("imageComboBox1_item0", this.culture);
					this.imageComboBoxItem2.Text = res_man.GetString("imageComboBox1_item1", this.culture);
					this.imageComboBoxItem3.Text = res_man.GetString("imageComboBox1_item2", this.culture);
					this.imageComboBoxItem7.Text = res_man.GetString("imageComboBox1_item5", this.culture);
					// The item texts change in place, so the combo list is rebuilt to show them
					// while keeping the selection.
					this.UpdateTriggerComboBox();
					// Update resolution combobox
					this.imageComboBoxItem4.Text = res_man.GetString("imageComboBox2_item0", this.culture);
					this.imageComboBoxItem5.Text = res_man.GetString("imageComboBox2_item1", this.culture);
					this.imageComboBoxItem6.Text = res_man.GetString("imageComboBox2_item2", this.culture);
					this.UpdateResolutionComboBox();
					this.groupBox6.Text = res_man.GetString("groupBox6", this.culture);
					this.label5.Text = res_man.GetString("label5", this.culture);
					this.label6.Text = res_man.GetString("label6", this.culture);
					this.skinButton2.Text = res_man.GetString("skinButton2", this.culture);
					this.ResumeLayout();
				}
			}
		}

		/// <summary>
		/// Update trigger combobox
		/// </summary>
		private void UpdateTriggerComboBox()
		{
			if (this.InvokeRequired) 
			{
				UpdateTriggerComboBoxCallBack d = new UpdateTriggerComboBoxCallBack(UpdateTriggerComboBox);
				this.Invoke(d);
			}
			else
			{
				// The selection is read before Items.Clear, which empties it. If the collection
				// just shrank to three items, a former index 3 falls back to 0.
				triggerComboBoxIndex=this.imageComboBox1.SelectedIndex;
				if(triggerComboBoxIndex>=triggerItemCollection.Length)
				{
					triggerComboBoxIndex=0;
				}
				this.imageComboBox1.Items.Clear();
				this.imageComboBox1.Items.AddRange(triggerItemCollection);
				try
				{
					if(triggerComboBoxIndex!=-1)
						this.imageComboBox1.SelectedIndex=triggerComboBoxIndex;
					// Index 3, the fourth trigger item, is the only one that shows the trigger
					// button.
					if(triggerComboBoxIndex>2)
					{
						this.triggerButton.Visible=true;
					}
					else
					{
						this.triggerButton.Visible=false;
					}
				}
				catch
				{

				}
			}
		}

		/// <summary>
		/// Update resolution combobox
		/// </summary>
		private void UpdateResolutionComboBox()
		{
			if (this.InvokeRequired) 
			{
				UpdateResolutionComboBoxCallBack d = new UpdateResolutionComboBoxCallBack(UpdateResolutionComboBox);
				this.Invoke(d);
			}
			else
			{
				// Read before Clear so the same selection can be restored after the refill.
				resolutionComboBoxIndex=this.imageComboBox2.SelectedIndex;
				this.imageComboBox2.Items.Clear();
				this.imageComboBox2.Items.AddRange(resolutionItemCollection);
				try
				{
					if(resolutionComboBoxIndex!=-1)
						this.imageComboBox2.SelectedIndex=resolutionComboBoxIndex;
				}
				catch
				{

				}
			}
		}
		#endregion
		#region						Public properties

		/// <summary>
		/// Culture Info 
		/// </summary>
		public System.Globalization.CultureInfo Culture
		{
			set
			{
				// Setting Culture relabels the panel at once if the handle exists.
				this.culture=value;
				this.UpdateCulture();
			}
			get
			{
				return this.culture;
			}
		}

		public void SetLiveButtonText(string text)
		{
			// The argument is matched case-insensitively against the English captions, but the
			// localized caption is shown. "START LIVE" means live has stopped, so the trigger
			// button is disabled.
			if(text.ToUpper().Equals("START LIVE"))
			{
				this.skinButton1.Text=this.skinButton1_start;
				if(this.triggerButton.Enabled)
				{
					this.triggerButton.Enabled=false;
				}
			}
			else if(text.ToUpper().Equals("STOP LIVE"))
			{
				this.skinButton1.Text=this.skinButton1_stop;
			}
		}

		public void SetLedColor(int value)
		{
			this.led1.setColor(value);
		}

		/// <summary>
		/// Enable or disable the illuminator controls
		/// </summary>
		public bool IllButtonEnabled
		{
			set
			{
				illButtonsEnabled = value;
				this.UpdateIllButtons();
			}
			get
			{
				return illButtonsEnabled;
			}
		}

		/// <summary>
		/// Update Illuminator Buttons
		/// </summary>
		private void UpdateIllButtons()
		{
			if (this.InvokeRequired) 
			{
				UpdateIllButtonsCallBack d = new UpdateIllButtonsCallBack(UpdateIllButtons);
				this.Invoke(d);
			}
			else
			{
				// Both illuminator group boxes follow the one flag.
				this.groupBox2.Enabled=illButtonsEnabled;
				this.groupBox3.Enabled=illButtonsEnabled;
			}
		}
		
		/// <summary>
		/// Internal illuminator state
		/// </summary>
		public string IntIll
		{
			set
			{
				// NONE and OFF select Off, STROBE and NORMAL select On, PWR selects Power Mode.
				// When the target button is already checked no CheckedChanged follows, so the flag
				// is cleared here; otherwise the newly checked button's handler clears it and
				// skips the event.
				_updatingIntIll = true;
				if(value.ToUpper().Equals("NONE"))
				{
					if(!skinRadioButton5.Checked)
						skinRadioButton5.Checked=true;
					else
						_updatingIntIll = false;
				}
				else if(value.ToUpper().Equals("STROBE"))
				{
					if(!skinRadioButton6.Checked)
						skinRadioButton6.Checked=true;
					else
						_updatingIntIll = false;
				}
                else if (value.ToUpper().Equals("NORMAL"))
                {
                    if (!skinRadioButton6.Checked)
                        skinRadioButton6.Checked = true;
                    else
                        _updatingIntIll = false;
                }
                else if (value.ToUpper().Equals("OFF"))
				{
					if(!skinRadioButton5.Checked)
						skinRadioButton5.Checked=true;
					else
						_updatingIntIll = false;
				}
				else if(value.ToUpper().Equals("PWR"))
				{
					if(!skinRadioButton7.Checked)
						skinRadioButton7.Checked=true;
					else
						_updatingIntIll = false;
				}
				// The given string is stored after the radio change, replacing the NORMAL, OFF or
				// PWR the handler wrote; a string matching none of the cases changes no button but
				// is stored too.
				this.intIllStatus=value.ToUpper();
			}
			get
			{
				return intIllStatus;
			}
		}
		/// <summary>
		/// External Illuminator state
		/// </summary>
		public string ExtIll
		{
			set
			{
				// OFF checks the Off button; ON and NORMAL check the On button.
				_updatingExtIll=true;
				if(value.ToUpper().Equals("OFF"))
				{
					if(!skinRadioButton2.Checked)
						skinRadioButton2.Checked=true;
					else
						_updatingExtIll = false;
				}
				else if(value.ToUpper().Equals("ON")||value.ToUpper().Equals("NORMAL"))
				{
					if(!skinRadioButton1.Checked)
						skinRadioButton1.Checked=true;
					else
						_updatingExtIll = false;
				}
				// extIllStatus is written only after the radio change, so the CheckedChanged
				// handler still sees the previous status; for example ExtIll = "OFF" while the
				// status is ON raises EXTILLOFF.
				this.extIllStatus=value.ToUpper();
			}
			get
			{
				return this.extIllStatus;
			}
		}

		/// <summary>
		/// Exposure time
		/// </summary>
		public int ExposureTime
		{
			set
			{
				// An equal value skips all work, even if the control shows something else.
				if(value!=exposureTime)
				{
					_updatingExposureTime = true;
					exposureTime=value;
					decimal exposureTimeMS = Convert.ToDecimal((decimal)exposureTime/1000);
					// Clamping matters because NumericUpDown throws when Value is set outside
					// Minimum..Maximum, and the field follows the clamped value: 200000 becomes
					// 100 ms and 100000, and 50 becomes 0.1 ms and 100.
					if(exposureTimeMS>this.numericUpDown1.Maximum)
					{
						exposureTimeMS=this.numericUpDown1.Maximum;
						exposureTime=Convert.ToInt32(exposureTimeMS*1000);
					}
					if(exposureTimeMS<this.numericUpDown1.Minimum)
					{
						exposureTimeMS=this.numericUpDown1.Minimum;
						exposureTime=Convert.ToInt32(exposureTimeMS*1000);
					}
					// ValueChanged fires only if the shown value changes; that handler then sees
					// the flag and clears it.
					this.numericUpDown1.Value=exposureTimeMS;
				}
                // Also cleared here for the case where the control value didn't change and no
                // handler ran.
                _updatingExposureTime = false;
			}
			get
			{
				return exposureTime;
			}
		}

		/// <summary>
		/// Maximum exposure time
		/// </summary>
		public int MaximumExpTime
		{
			set
			{
				if(value!=maximumExpTime)
				{
					maximumExpTime=value;
					// The exposure is lowered to the new limit before numericUpDown1.Maximum
					// shrinks, so the shown value already fits within the new range.
					_updatingExposureTime = true;
					if(ExposureTime>maximumExpTime)
					{
						ExposureTime=maximumExpTime;
					}
					_updatingExposureTime = false;
					// Example: 50000 gives a Maximum of 50 ms.
					this.numericUpDown1.Maximum=Convert.ToDecimal((decimal)maximumExpTime/1000);
				}
			}
			get
			{
				return maximumExpTime;
			}
		}

		/// <summary>
		/// Gain
		/// </summary>
		public int Gain
		{
			set
			{
				if(value!=gain)
				{
					_updatingGain = true;
					gain = value;
					// Example: gain 20 gives (8+20)/24 = 1.166, times 10 floored to 11, so 1.1 is
					// shown; converting 1.1 back gives 1.1*24-8 = 18.4, rounded to 18, so the
					// round trip is not exact.
					decimal gainDB = Convert.ToDecimal(Math.Floor(((double)8+gain)/24*10)/10);
					// Values outside 1.0..3.0 are clamped and the field becomes 16 or 64; gain 0
					// gives 0.3, which is raised to 1.0, and the field becomes 16.
					if(gainDB>numericUpDown2.Maximum)
					{
						gainDB=numericUpDown2.Maximum;
						gain=Convert.ToInt32(numericUpDown2.Maximum*24-8);
					}
					if(gainDB<numericUpDown2.Minimum)
					{
						gainDB=numericUpDown2.Minimum;
						gain=Convert.ToInt32(numericUpDown2.Minimum*24-8);
					}
					numericUpDown2.Value = gainDB;
				}
                _updatingGain = false;
			}
			get
			{
				return gain;
			}
		}

		/// <summary>
		/// Tigger index
		/// </summary>
		public int TriggerIndex
		{
			set
			{
				if(value!=triggerComboBoxIndex)
				{
					triggerComboBoxIndex=value;
					_updatingTriggerSelection=true;
					// The SelectedIndexChanged handler finds the stored index already equal to the
					// selection and clears the flag without sending an event; an index outside the
					// item list makes the ComboBox throw.
					imageComboBox1.SelectedIndex = triggerComboBoxIndex;
					if(triggerComboBoxIndex>2)
					{
						this.triggerButton.Visible=true;
					}
					else
					{
						this.triggerButton.Visible=false;
					}
				}
			}
			get
			{
				return triggerComboBoxIndex;
			}
		}

		/// <summary>
		/// Resolution index
		/// </summary>
		public int ResolutionIndex
		{
			set
			{
				if(value!=resolutionComboBoxIndex)
				{
					// The handler finds resolutionComboBoxIndex already equal and does nothing, so
					// the flag is cleared here.
					_updatingResolutionSelection=true;
					resolutionComboBoxIndex=value;
					imageComboBox2.SelectedIndex=resolutionComboBoxIndex;
					_updatingResolutionSelection=false;
				}
			}
			get
			{
				return resolutionComboBoxIndex;
			}
		}

		/// <summary>
		/// Trigger index enabled
		/// </summary>
		public bool TriggerIndexEnabled
		{
			set
			{
				imageComboBox1.Enabled = value;
			}
			get
			{
				return imageComboBox1.Enabled;
			}
		}

		/// <summary>
		/// Resolution index enabled
		/// </summary>
		public bool ResolutionIndexEnabled
		{
			set
			{
				imageComboBox2.Enabled = value;
			}
			get
			{
				return imageComboBox2.Enabled;
			}
		}

		/// <summary>
		/// Trigger delay
		/// </summary>
		public int TriggerDelay
		{
			set
			{
				if(value!=triggerDelay)
				{
					triggerDelay=value;
					_updatingTriggerDelay=true;
					// The value must lie within the control's 0..1000 range; the ValueChanged
					// handler stores it and clears the flag.
					this.numericUpDown3.Value=Convert.ToDecimal(triggerDelay);
				}
			}
			get
			{
				return triggerDelay;
			}
		}

		/// <summary>
		/// Trigger delay enabled
		/// </summary>
		public bool TriggerDelayEnabled
		{
			set
			{
				this.numericUpDown3.Enabled=value;
			}
			get
			{
				return this.numericUpDown3.Enabled;
			}
		}

		/// <summary>
		/// Power illuminator mode enabled
		/// </summary>
		public bool PowerIllEnabled
		{
			set
			{
				this.skinRadioButton7.Enabled=value;
			}
			get
			{
				return this.skinRadioButton7.Enabled;
			}
		}

		/// <summary>
		/// Enables or disables the Autoexposure button
		/// </summary>
		public bool AutoExposureEnabled
		{
			get
			{
				return this.skinButton2.Enabled;
			}
			set
			{
				this.skinButton2.Enabled = value;
			}
		}

		/// <summary>
		/// Reset
		/// </summary>
		public void Reset()
		{
			// Fields are zeroed without touching the controls, so the next non-zero ExposureTime
			// or Gain differs from the field and refreshes the control; Gain = 40 after Reset
			// passes the value != gain check. The status strings become OFF without changing the
			// radio buttons.
			this.exposureTime = 0;
			this.gain = 0;
			this.intIllStatus = "OFF";
			this.extIllStatus = "OFF";
			// Restores the 100 ms limit on numericUpDown1 when a different maximum was set; with
			// exposure now 0, no clamping happens.
			this.MaximumExpTime = 100000;
        }
		#endregion

		private void skinButton3_Click(object sender, System.EventArgs e)
		{
			// Apply sends only the APPLY command and carries no value.
			ActivateUserEvent(new VisionToolLibrary5.UserEventArgs((int)SVSGUILib.Events.CAMERACONFIG, (int)SVSGUILib.Camera.APPLY, null));
		}

		private void skinButton2_Click(object sender, System.EventArgs e)
		{
			ActivateUserEvent(new VisionToolLibrary5.UserEventArgs((int)SVSGUILib.Events.CAMERACONFIG, (int)SVSGUILib.Camera.AUTOEXPOSURE, null));
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void numericUpDown1_ValueChanged(object sender, System.EventArgs e)
		{
			if(!_updatingExposureTime)
			{
				// Converts the shown milliseconds back to the stored units, so 15.25 becomes
				// 15250, and sends that number with EXPOSURETIME. Programmatic changes take the
				// else branch instead.
				int exposureTimeMS = Convert.ToInt32(this.numericUpDown1.Value*1000);
				exposureTime=exposureTimeMS;
				ActivateUserEvent(new VisionToolLibrary5.UserEventArgs((int)SVSGUILib.Events.CAMERACONFIG, (int)SVSGUILib.Camera.EXPOSURETIME, exposureTimeMS));
				Console.WriteLine("LIVE PANEL: EVENTO SETEXPTIME");
			}
            else
                _updatingExposureTime = false;
		}

		private void numericUpDown2_ValueChanged(object sender, System.EventArgs e)
		{
			if(!_updatingGain)
			{
				// Inverse of the Gain setter's mapping: 1.5 gives 1.5*24-8 = 28.
				int gainValD = Convert.ToInt32(this.numericUpDown2.Value*24-8);
				gain = gainValD;
				ActivateUserEvent(new VisionToolLibrary5.UserEventArgs((int)SVSGUILib.Events.CAMERACONFIG, (int)SVSGUILib.Camera.GAIN, gainValD));
			}
            else
                _updatingGain = false;
		}

		/// <summary>
		/// Only resyncs the field with the shown value; no event is sent.
		/// </summary>
		private void numericUpDown1_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			int exposureTimeMS = Convert.ToInt32(this.numericUpDown1.Value*1000);
			if(exposureTimeMS!=exposureTime)
			{
				exposureTime=exposureTimeMS;
			}
		}

		private void numericUpDown2_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			int gainValD = Convert.ToInt32(this.numericUpDown2.Value*24-8);
			if(gainValD!=gain)
			{
				gain=gainValD;
			}
		}

		/// <summary>
		/// Like the KeyUp handlers, it keeps the field equal to the shown value without sending an
		/// event.
		/// </summary>
		private void numericUpDown2_LostFocus(object sender, System.EventArgs e)
		{
			int gainValD = Convert.ToInt32(this.numericUpDown2.Value*24-8);
			if(gainValD!=gain)
			{
				gain=gainValD;
			}
		}

		private void numericUpDown1_LostFocus(object sender, System.EventArgs e)
		{
			int exposureTimeMS = Convert.ToInt32(this.numericUpDown1.Value*1000);
			if(exposureTimeMS!=exposureTime)
			{
				exposureTime=exposureTimeMS;
			}
		}

		private void skinRadioButton2_CheckedChanged(object sender, System.EventArgs e)
		{
			// Acts only on the button that became checked, and only when the stored status
			// differs, so checking Off twice sends one EXTILLOFF.
			if(((DotNetSkin.SkinControls.SkinRadioButton)sender).Checked && !extIllStatus.ToUpper().Equals("OFF"))
			{
				extIllStatus="OFF";
				ActivateUserEvent(new VisionToolLibrary5.UserEventArgs((int)SVSGUILib.Events.CAMERACONFIG, (int)SVSGUILib.Camera.EXTILLOFF, extIllStatus));
			}
		}

		private void skinRadioButton1_CheckedChanged(object sender, System.EventArgs e)
		{
			if(((DotNetSkin.SkinControls.SkinRadioButton)sender).Checked && !extIllStatus.ToUpper().Equals("ON"))
			{
				extIllStatus="ON";
				ActivateUserEvent(new VisionToolLibrary5.UserEventArgs((int)SVSGUILib.Events.CAMERACONFIG, (int)SVSGUILib.Camera.EXTILLON, extIllStatus));
			}
		}

		private void skinRadioButton6_CheckedChanged(object sender, System.EventArgs e)
		{
			// CheckedChanged fires on both the button losing the check and the one gaining it;
			// only the newly checked one acts. The status is set even when the event is skipped.
			if(((DotNetSkin.SkinControls.SkinRadioButton)sender).Checked)
			{
                intIllStatus = "NORMAL";
			
				if(!this._updatingIntIll)
					ActivateUserEvent(new VisionToolLibrary5.UserEventArgs((int)SVSGUILib.Events.CAMERACONFIG, (int)SVSGUILib.Camera.INTILLNORMAL, intIllStatus));
				else
					this._updatingIntIll = false;
			}
		}

		private void skinRadioButton7_CheckedChanged(object sender, System.EventArgs e)
		{
			if(((DotNetSkin.SkinControls.SkinRadioButton)sender).Checked)
			{
				intIllStatus="PWR";
				if(!this._updatingIntIll)
					ActivateUserEvent(new VisionToolLibrary5.UserEventArgs((int)SVSGUILib.Events.CAMERACONFIG, (int)SVSGUILib.Camera.INTILLPWR, intIllStatus));
				else
					this._updatingIntIll = false;
			}
		}

		private void skinRadioButton5_CheckedChanged(object sender, System.EventArgs e)
		{
			if(((DotNetSkin.SkinControls.SkinRadioButton)sender).Checked)
			{
				intIllStatus="OFF";
				if(!this._updatingIntIll)
					ActivateUserEvent(new VisionToolLibrary5.UserEventArgs((int)SVSGUILib.Events.CAMERACONFIG, (int)SVSGUILib.Camera.INTILLOFF, intIllStatus));
				else
					this._updatingIntIll = false;
			}
		}

		/// <summary>
		/// Trigger mode selection changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void imageComboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Runs for user picks and programmatic ones alike; when the stored index already
			// matches, as after TriggerIndex, nothing is sent and the guard is cleared.
			if(this.triggerComboBoxIndex!=((ImageComboBox.ImageComboBox)sender).SelectedIndex)
			{
				triggerComboBoxIndex=((ImageComboBox.ImageComboBox)sender).SelectedIndex;
				if(triggerComboBoxIndex>2)
				{
					this.triggerButton.Visible=true;
				}
				else
				{
					this.triggerButton.Visible=false;
				}
				// An index of -1, meaning no selection, is stored but never sent.
				if(triggerComboBoxIndex!=-1 && !_updatingTriggerSelection)
				{
					ActivateUserEvent(new VisionToolLibrary5.UserEventArgs((int)SVSGUILib.Events.CAMERACONFIG, (int)SVSGUILib.Camera.TRIGGERINDEX, triggerComboBoxIndex));
				}
				else
				{
					_updatingTriggerSelection=false;
				}
			}
			else
			{
				_updatingTriggerSelection=false;
			}
		}

		private void imageComboBox2_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Same pattern as the trigger combo; equal indices do nothing.
			if(this.resolutionComboBoxIndex!=((ImageComboBox.ImageComboBox)sender).SelectedIndex)
			{
				resolutionComboBoxIndex=((ImageComboBox.ImageComboBox)sender).SelectedIndex;
				if(resolutionComboBoxIndex!=-1 && !this._updatingResolutionSelection)
				{
					ActivateUserEvent(new VisionToolLibrary5.UserEventArgs((int)SVSGUILib.Events.CAMERACONFIG, (int)SVSGUILib.Camera.RESOLUTIONINDEX, this.resolutionComboBoxIndex));
				}
				else
				{
					_updatingResolutionSelection=false;
				}
			}
		}

		private void numericUpDown3_ValueChanged(object sender, System.EventArgs e)
		{
			// The field is updated on every change, user or programmatic, before deciding whether
			// to send TRIGGERDELAY.
			this.triggerDelay = Convert.ToInt32(this.numericUpDown3.Value);
			if(!_updatingTriggerDelay)
			{
				ActivateUserEvent(new VisionToolLibrary5.UserEventArgs((int)SVSGUILib.Events.CAMERACONFIG, (int)SVSGUILib.Camera.TRIGGERDELAY, this.triggerDelay));
			}
			else
			{
				_updatingTriggerDelay=false;
			}
		}

		private void skinButton2_Click_1(object sender, System.EventArgs e)
		{
            // The Autoexposure button is wired here and sends AUTOEXPOSUREONCE with no value.
            ActivateUserEvent(new VisionToolLibrary5.UserEventArgs((int)SVSGUILib.Events.CAMERACONFIG, (int)SVSGUILib.Camera.AUTOEXPOSUREONCE, null));
		}

		#region						ControlPanel methods
		public override string GetHelpFile()
		{
			// Name of the help topic for this panel.
			return "Step1_BasicSettings";
		}
		#endregion	//ControlPanel methods(Public)
		#region						Trigger options
		/// <summary>
		/// The fourth trigger item is offered only when enabled; if it is removed while selected,
		/// UpdateTriggerComboBox falls back to index 0.
		/// </summary>
		public void SetTriggerSoftwareEnabled(bool enabled)
		{
			if(enabled)
			{
				this.triggerItemCollection = new ImageComboBox.ImageComboBoxItem[] {
																				   this.imageComboBoxItem1,
																				   this.imageComboBoxItem2,
																				   this.imageComboBoxItem3,
																				   this.imageComboBoxItem7};
			}
			else
			{
				this.triggerItemCollection = new ImageComboBox.ImageComboBoxItem[] {
																					   this.imageComboBoxItem1,
																					   this.imageComboBoxItem2,
																					   this.imageComboBoxItem3};
			}
			UpdateTriggerComboBox();
		}
		#endregion

		private void triggerButton_Click(object sender, System.EventArgs e)
		{
			// The button is visible only for trigger index 3 and enabled only while live runs.
			ActivateUserEvent(new VisionToolLibrary5.UserEventArgs((int)SVSGUILib.Events.CAMERACONFIG, (int)SVSGUILib.Camera.SOFTWARETRIGGER, null));
		}
	}
}
