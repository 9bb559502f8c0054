namespace PelraLor
{
    using System.Drawing;
    using System.Windows.Forms;
    using DotNetSkin.SkinControls;

    public partial class SensorSettingsWindow
    {
        /// <summary>
        /// Sends the serial parameters of the communication tab (user event 25/16).
        /// </summary>
        private SkinButton serialConfigurationButton;

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds the five tabs: network, memory slots, firmware, general settings (protocol,
        /// speed, teach button) and communication (serial, result strings, control characters).
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SensorSettingsWindow));
            this.SuspendLayout();

            this.tableLayoutPanel1 = Grid("tableLayoutPanel1", 1, 0);
            this.gradientTab1 = new GradientTabControl.GradientTab();
            this.gradientTab1.Name = "gradientTab1";
            this.tabPage1 = new TabPage("Network");
            this.tabPage2 = new TabPage("Memory");
            this.tabPage3 = new TabPage("Firmware");
            this.tabPage4 = new TabPage("General");
            this.tabPage6 = new TabPage("Communication");
            this.gradientTab1.TabPages.AddRange(new TabPage[] { this.tabPage1, this.tabPage2, this.tabPage3, this.tabPage4, this.tabPage6 });
            Cell(this.tableLayoutPanel1, this.gradientTab1, 0, 0);

            //
            // tabPage1: network
            //
            this.tableLayoutPanel6 = Grid("tableLayoutPanel6", 1, 0, 34);
            this.tableLayoutPanel7 = Grid("tableLayoutPanel7", 2, 0);
            this.panel1 = new Panel();
            this.curConfigGroupBox = Place(new GroupBox(), this.panel1, 6, 6, 260, 140, "Current configuration");
            this.nameLabel = Place(new Label(), this.curConfigGroupBox, 8, 22, 70, 20, "Name");
            this.textBox19 = Place(new TextBox(), this.curConfigGroupBox, 85, 20, 160, 20, null);
            this.MACLabel = Place(new Label(), this.curConfigGroupBox, 8, 50, 70, 20, "MAC");
            this.textBox3 = Place(new TextBox(), this.curConfigGroupBox, 85, 48, 160, 20, null);
            this.IPLabel = Place(new Label(), this.curConfigGroupBox, 8, 78, 70, 20, "IP");
            this.textBox18 = Place(new TextBox(), this.curConfigGroupBox, 85, 76, 36, 20, null);
            this.textBox17 = Place(new TextBox(), this.curConfigGroupBox, 126, 76, 36, 20, null);
            this.textBox16 = Place(new TextBox(), this.curConfigGroupBox, 167, 76, 36, 20, null);
            this.textBox15 = Place(new TextBox(), this.curConfigGroupBox, 208, 76, 36, 20, null);
            this.maskLabel = Place(new Label(), this.curConfigGroupBox, 8, 106, 70, 20, "Mask");
            this.textBox14 = Place(new TextBox(), this.curConfigGroupBox, 85, 104, 36, 20, null);
            this.textBox13 = Place(new TextBox(), this.curConfigGroupBox, 126, 104, 36, 20, null);
            this.textBox2 = Place(new TextBox(), this.curConfigGroupBox, 167, 104, 36, 20, null);
            this.textBox1 = Place(new TextBox(), this.curConfigGroupBox, 208, 104, 36, 20, null);
            foreach (Control box in this.curConfigGroupBox.Controls)
            {
                if (box is TextBox)
                    ((TextBox)box).ReadOnly = true;
            }
            this.desiredConfigGroupBox = Place(new GroupBox(), this.panel1, 272, 6, 330, 252, "Desired configuration");
            this.nameLabel2 = Place(new Label(), this.desiredConfigGroupBox, 8, 22, 70, 20, "Name");
            this.nameTextBox = Place(new TextBox(), this.desiredConfigGroupBox, 85, 20, 200, 20, null);
            this.nameTextBox.MaxLength = 20;
            this.nameTextBox.KeyPress += new KeyPressEventHandler(this.nameTextBox_KeyPress);
            this.nameTextBox.Leave += new System.EventHandler(this.nameTextBox_Leave);
            this.nameLabel3 = Place(new Label(), this.desiredConfigGroupBox, 85, 42, 230, 16, this.nameShort);
            this.nameErrorLabel = Place(new Label(), this.desiredConfigGroupBox, 85, 58, 230, 16, "ASCII characters only");
            this.nameErrorLabel.ForeColor = Color.Red;
            this.nameErrorLabel.Visible = false;
            this.skinRadioButton1 = Place(new SkinRadioButton(), this.desiredConfigGroupBox, 8, 80, 140, 20, "DHCP");
            this.skinRadioButton2 = Place(new SkinRadioButton(), this.desiredConfigGroupBox, 160, 80, 140, 20, "Static IP");
            this.skinRadioButton2.Checked = true;
            this.skinRadioButton1.CheckedChanged += new System.EventHandler(this.skinRadioButton1_CheckedChanged);
            this.skinRadioButton2.CheckedChanged += new System.EventHandler(this.skinRadioButton2_CheckedChanged);
            this.pictureBox1 = Place(new PictureBox(), this.desiredConfigGroupBox, 8, 106, 16, 16, null);
            this.pictureBox1.Image = (Image)resources.GetObject("pictureBox1.Image");
            this.pictureBox1.Visible = false;
            this.serverLabel = Place(new Label(), this.desiredConfigGroupBox, 28, 104, 290, 30, "DHCP server not found");
            this.serverLabel.Visible = false;
            this.IPLabel2 = Place(new Label(), this.desiredConfigGroupBox, 8, 142, 70, 20, "IP");
            this.sIp0 = Place(new NumericUpDown(), this.desiredConfigGroupBox, 85, 140, 46, 20, null);
            this.sIp1 = Place(new NumericUpDown(), this.desiredConfigGroupBox, 136, 140, 46, 20, null);
            this.sIp2 = Place(new NumericUpDown(), this.desiredConfigGroupBox, 187, 140, 46, 20, null);
            this.sIp3 = Place(new NumericUpDown(), this.desiredConfigGroupBox, 238, 140, 46, 20, null);
            this.maskLabel2 = Place(new Label(), this.desiredConfigGroupBox, 8, 172, 70, 20, "Mask");
            this.sMask0 = Place(new NumericUpDown(), this.desiredConfigGroupBox, 85, 170, 46, 20, null);
            this.sMask1 = Place(new NumericUpDown(), this.desiredConfigGroupBox, 136, 170, 46, 20, null);
            this.sMask2 = Place(new NumericUpDown(), this.desiredConfigGroupBox, 187, 170, 46, 20, null);
            this.sMask3 = Place(new NumericUpDown(), this.desiredConfigGroupBox, 238, 170, 46, 20, null);
            foreach (NumericUpDown octet in new NumericUpDown[] { this.sIp0, this.sIp1, this.sIp2, this.sIp3, this.sMask0, this.sMask1, this.sMask2, this.sMask3 })
            {
                octet.Maximum = 255;
            }
            this.suggIPButton = Place(new SkinButton(), this.desiredConfigGroupBox, 85, 206, 200, 26, "Suggest IP");
            this.suggIPButton.Click += new System.EventHandler(this.suggIPButton_Click);
            this.networkChangesButton = new SkinButton();
            this.networkChangesButton.Text = "Apply";
            this.networkChangesButton.Click += new System.EventHandler(this.networkChangesButton_Click);
            this.networkProgressBar = new ColorProgressBar.ColorProgressBar();
            Cell(this.tableLayoutPanel7, this.networkChangesButton, 0, 0);
            Cell(this.tableLayoutPanel7, this.networkProgressBar, 1, 0);
            Cell(this.tableLayoutPanel6, this.panel1, 0, 0);
            Cell(this.tableLayoutPanel6, this.tableLayoutPanel7, 0, 1);
            this.tabPage1.Controls.Add(this.tableLayoutPanel6);

            //
            // tabPage2: memory slots
            //
            this.tableLayoutPanel3 = Grid("tableLayoutPanel3", 1, 0, 28, 34, 34, 24);
            this.dataGridView1 = new DataGridView();
            this.SlotNumber = new DataGridViewTextBoxColumn();
            this.SlotNumber.HeaderText = "Slot";
            this.InspName = new DataGridViewTextBoxColumn();
            this.InspName.HeaderText = "Inspection";
            this.InspName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.ImageCol = new DataGridViewImageColumn();
            this.ImageCol.HeaderText = "Status";
            this.runStatus = new DataGridViewCheckBoxColumn();
            this.runStatus.HeaderText = "Running";
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] { this.SlotNumber, this.InspName, this.ImageCol, this.runStatus });
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.SelectionChanged += new System.EventHandler(this.dataGridView1_SelectionChanged);
            this.tableLayoutPanel5 = Grid("tableLayoutPanel5", 3, 0);
            this.noImgRadioButton = new SkinRadioButton();
            this.noImgRadioButton.Text = "No images";
            this.noImgRadioButton.Checked = true;
            this.noImgRadioButton.Enabled = false;
            this.noLoadImgRadioButton = new SkinRadioButton();
            this.noLoadImgRadioButton.Text = "Do not load images";
            this.noLoadImgRadioButton.Enabled = false;
            this.noLoadImgRadioButton.CheckedChanged += new System.EventHandler(this.noLoadImgRadioButton_CheckedChanged);
            this.loadImgRadioButton = new SkinRadioButton();
            this.loadImgRadioButton.Text = "Load images";
            this.loadImgRadioButton.Enabled = false;
            this.loadImgRadioButton.CheckedChanged += new System.EventHandler(this.loadImgRadioButton_CheckedChanged);
            Cell(this.tableLayoutPanel5, this.noImgRadioButton, 0, 0);
            Cell(this.tableLayoutPanel5, this.noLoadImgRadioButton, 1, 0);
            Cell(this.tableLayoutPanel5, this.loadImgRadioButton, 2, 0);
            this.tableLayoutPanel4 = Grid("tableLayoutPanel4", 4, 0);
            this.changeInspectionButton = new SkinButton();
            this.changeInspectionButton.Text = "Run selected";
            this.changeInspectionButton.Enabled = false;
            this.changeInspectionButton.Click += new System.EventHandler(this.changeInspectionButton_Click);
            this.openButton = new SkinButton();
            this.openButton.Text = "Open";
            this.openButton.Enabled = false;
            this.openButton.Click += new System.EventHandler(this.openButton_Click);
            this.eraseSelectedButton = new SkinButton();
            this.eraseSelectedButton.Text = "Erase selected";
            this.eraseSelectedButton.Click += new System.EventHandler(this.eraseSelectedButton_Click);
            this.eraseAllButton = new SkinButton();
            this.eraseAllButton.Text = "Erase all";
            this.eraseAllButton.Click += new System.EventHandler(this.eraseAllButton_Click);
            Cell(this.tableLayoutPanel4, this.changeInspectionButton, 0, 0);
            Cell(this.tableLayoutPanel4, this.openButton, 1, 0);
            Cell(this.tableLayoutPanel4, this.eraseSelectedButton, 2, 0);
            Cell(this.tableLayoutPanel4, this.eraseAllButton, 3, 0);
            this.tableLayoutPanel2 = Grid("tableLayoutPanel2", 2, 0);
            this.tableLayoutPanel2.ColumnStyles[0].Width = 75F;
            this.tableLayoutPanel2.ColumnStyles[1].Width = 25F;
            this.panel3 = new Panel();
            this.inspNameLabel = Place(new Label(), this.panel3, 0, 6, 110, 20, "Inspection name");
            this.inspNameTextBox = Place(new TextBox(), this.panel3, 115, 4, 200, 20, null);
            this.inspNameTextBox.Enabled = false;
            this.inspNameTextBox.KeyPress += new KeyPressEventHandler(this.inspNameTextBox_KeyPress);
            this.inspNameTextBox.Leave += new System.EventHandler(this.inspNameTextBox_Leave);
            this.errorLabel = Place(new Label(), this.panel3, 320, 6, 130, 20, "ASCII characters only");
            this.errorLabel.ForeColor = Color.Red;
            this.errorLabel.Visible = false;
            this.saveButton = new SkinButton();
            this.saveButton.Text = "Save";
            this.saveButton.Enabled = false;
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            Cell(this.tableLayoutPanel2, this.panel3, 0, 0);
            Cell(this.tableLayoutPanel2, this.saveButton, 1, 0);
            this.memoryProgressBar = new ColorProgressBar.ColorProgressBar();
            Cell(this.tableLayoutPanel3, this.dataGridView1, 0, 0);
            Cell(this.tableLayoutPanel3, this.tableLayoutPanel5, 0, 1);
            Cell(this.tableLayoutPanel3, this.tableLayoutPanel4, 0, 2);
            Cell(this.tableLayoutPanel3, this.tableLayoutPanel2, 0, 3);
            Cell(this.tableLayoutPanel3, this.memoryProgressBar, 0, 4);
            this.tabPage2.Controls.Add(this.tableLayoutPanel3);

            //
            // tabPage3: firmware
            //
            this.tableLayoutPanel11 = Grid("tableLayoutPanel11", 1, 64, 0, 34, 24);
            this.tableLayoutPanel12 = Grid("tableLayoutPanel12", 3, 30, 30);
            this.curFWLabel = new Label();
            this.curFWLabel.Text = "Current firmware";
            this.curFWTextBox = new TextBox();
            this.curFWTextBox.ReadOnly = true;
            this.desiredFWLabel = new Label();
            this.desiredFWLabel.Text = "New firmware";
            this.newFWTextBox = new TextBox();
            this.newFWTextBox.ReadOnly = true;
            this.chooseFileButton = new SkinButton();
            this.chooseFileButton.Text = "Choose file";
            this.chooseFileButton.Click += new System.EventHandler(this.chooseFileButton_Click);
            Cell(this.tableLayoutPanel12, this.curFWLabel, 0, 0);
            Cell(this.tableLayoutPanel12, this.curFWTextBox, 1, 0);
            Cell(this.tableLayoutPanel12, this.desiredFWLabel, 0, 1);
            Cell(this.tableLayoutPanel12, this.newFWTextBox, 1, 1);
            Cell(this.tableLayoutPanel12, this.chooseFileButton, 2, 1);
            this.infoFWLabel = new Label();
            this.tableLayoutPanel13 = Grid("tableLayoutPanel13", 3, 0);
            this.updateFWButton = new SkinButton();
            this.updateFWButton.Text = "Update firmware";
            this.updateFWButton.Enabled = false;
            this.updateFWButton.Click += new System.EventHandler(this.updateFWButton_Click);
            this.updateRescueButton = new SkinButton();
            this.updateRescueButton.Text = "Update rescue";
            this.updateRescueButton.Enabled = false;
            this.updateRescueButton.Click += new System.EventHandler(this.updateRescueButton_Click);
            this.updateBootButton = new SkinButton();
            this.updateBootButton.Text = "Update boot";
            this.updateBootButton.Enabled = false;
            this.updateBootButton.Click += new System.EventHandler(this.updateBootButton_Click);
            Cell(this.tableLayoutPanel13, this.updateFWButton, 0, 0);
            Cell(this.tableLayoutPanel13, this.updateRescueButton, 1, 0);
            Cell(this.tableLayoutPanel13, this.updateBootButton, 2, 0);
            this.firmwareProgressBar = new ColorProgressBar.ColorProgressBar();
            Cell(this.tableLayoutPanel11, this.tableLayoutPanel12, 0, 0);
            Cell(this.tableLayoutPanel11, this.infoFWLabel, 0, 1);
            Cell(this.tableLayoutPanel11, this.tableLayoutPanel13, 0, 2);
            Cell(this.tableLayoutPanel11, this.firmwareProgressBar, 0, 3);
            this.tabPage3.Controls.Add(this.tableLayoutPanel11);

            //
            // tabPage4: general settings
            //
            this.panel2 = new Panel();
            this.panel2.Dock = DockStyle.Fill;
            this.tableLayoutPanel9 = Grid("tableLayoutPanel9", 1, 80, 76, 0, 34);
            this.protocolGroupBox = new GroupBox();
            this.protocolGroupBox.Text = "Inspection selection";
            this.protocolLabel = Place(new Label(), this.protocolGroupBox, 8, 22, 110, 20, "Protocol");
            this.protocolComboBox = Place(new ComboBox(), this.protocolGroupBox, 125, 20, 220, 21, null);
            this.protocolComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.protocolComboBox.Items.AddRange(new object[] { "Basic", "Advanced", "Advanced and teach-in", "Teach-in only" });
            this.durationLabel = Place(new Label(), this.protocolGroupBox, 8, 50, 110, 20, "Pulse duration");
            this.pulseNumericUpDown = Place(new NumericUpDown(), this.protocolGroupBox, 125, 48, 70, 20, null);
            this.pulseNumericUpDown.Minimum = 1;
            this.pulseNumericUpDown.Maximum = 1000;
            this.pulseNumericUpDown.ValueChanged += new System.EventHandler(this.pulseNumericUpDown_ValueChanged);
            this.msLabel = Place(new Label(), this.protocolGroupBox, 200, 50, 40, 20, "ms");
            this.speedGroupBox = new GroupBox();
            this.speedGroupBox.Text = "Speed";
            this.normalSpeedRadioButton = Place(new SkinRadioButton(), this.speedGroupBox, 8, 20, 140, 20, "Normal");
            this.turboSpeedRadioButton = Place(new SkinRadioButton(), this.speedGroupBox, 160, 20, 140, 20, "Turbo");
            this.normalSpeedRadioButton.Enabled = false;
            this.turboSpeedRadioButton.Enabled = false;
            this.turboSpeedRadioButton.CheckedChanged += new System.EventHandler(this.turboSpeedRadioButton_CheckedChanged);
            this.pictureBox2 = Place(new PictureBox(), this.speedGroupBox, 8, 48, 16, 16, null);
            this.pictureBox2.Image = (Image)resources.GetObject("pictureBox2.Image");
            this.speedWarning = Place(new Label(), this.speedGroupBox, 28, 46, 560, 20, this.speedLabel);
            this.tableLayoutPanel10 = Grid("tableLayoutPanel10", 1, 0);
            this.teachButtonGroupBox = new GroupBox();
            this.teachButtonGroupBox.Text = "Teach button";
            this.enableTeachRadioButton = Place(new SkinRadioButton(), this.teachButtonGroupBox, 8, 20, 140, 20, "Enabled");
            this.disableTeachRadioButton = Place(new SkinRadioButton(), this.teachButtonGroupBox, 160, 20, 140, 20, "Disabled");
            this.teachImg = Place(new PictureBox(), this.teachButtonGroupBox, 8, 48, 16, 16, null);
            this.teachImg.Image = (Image)resources.GetObject("teachImg.Image");
            this.teachImg.Visible = false;
            this.teachWarning = Place(new Label(), this.teachButtonGroupBox, 28, 46, 560, 20, "The teach button cannot be changed on this sensor");
            this.teachWarning.Visible = false;
            Cell(this.tableLayoutPanel10, this.teachButtonGroupBox, 0, 0);
            this.tableLayoutPanel8 = Grid("tableLayoutPanel8", 2, 0);
            this.generalSettingsButton = new SkinButton();
            this.generalSettingsButton.Text = "Apply";
            this.generalSettingsButton.Click += new System.EventHandler(this.generalSettingsButton_Click);
            this.generalSettingsProgressBar = new ColorProgressBar.ColorProgressBar();
            Cell(this.tableLayoutPanel8, this.generalSettingsButton, 0, 0);
            Cell(this.tableLayoutPanel8, this.generalSettingsProgressBar, 1, 0);
            Cell(this.tableLayoutPanel9, this.protocolGroupBox, 0, 0);
            Cell(this.tableLayoutPanel9, this.speedGroupBox, 0, 1);
            Cell(this.tableLayoutPanel9, this.tableLayoutPanel10, 0, 2);
            Cell(this.tableLayoutPanel9, this.tableLayoutPanel8, 0, 3);
            this.panel2.Controls.Add(this.tableLayoutPanel9);
            this.tabPage4.Controls.Add(this.panel2);

            //
            // tabPage6: communication
            //
            this.panel4 = new Panel();
            this.panel4.Dock = DockStyle.Fill;
            this.tableLayoutPanel14 = Grid("tableLayoutPanel14", 2, 0, 34);
            this.tableLayoutPanel14.ColumnStyles[0].Width = 60F;
            this.tableLayoutPanel14.ColumnStyles[1].Width = 40F;
            this.tableLayoutPanel15 = Grid("tableLayoutPanel15", 2, 106, 106, 0);
            this.groupBox2 = new GroupBox();
            this.groupBox2.Text = "Serial";
            this.comProtocolLabel = Place(new Label(), this.groupBox2, 6, 22, 70, 20, "Port");
            this.comProtocolComboBox = Place(new ComboBox(), this.groupBox2, 78, 20, 80, 21, null);
            this.comProtocolComboBox.Items.AddRange(new object[] { "RS232", "RS422" });
            this.baudRateLabel = Place(new Label(), this.groupBox2, 6, 48, 70, 20, "Baud rate");
            this.baudRateComboBox = Place(new ComboBox(), this.groupBox2, 78, 46, 80, 21, null);
            this.baudRateComboBox.Items.AddRange(new object[] { "1200", "2400", "4800", "9600", "19200", "38400", "57600", "115200" });
            this.dataBitsLabel = Place(new Label(), this.groupBox2, 6, 74, 70, 20, "Data bits");
            this.dataBitComboBox = Place(new ComboBox(), this.groupBox2, 78, 72, 80, 21, null);
            this.dataBitComboBox.Items.AddRange(new object[] { "7", "8" });
            this.parityLabel = Place(new Label(), this.groupBox2, 166, 22, 60, 20, "Parity");
            this.parityComboBox = Place(new ComboBox(), this.groupBox2, 228, 20, 80, 21, null);
            this.parityComboBox.Items.AddRange(new object[] { "None", "Even", "Odd" });
            this.stopBitLabel = Place(new Label(), this.groupBox2, 166, 48, 60, 20, "Stop bits");
            this.stopBitComboBox = Place(new ComboBox(), this.groupBox2, 228, 46, 80, 21, null);
            this.stopBitComboBox.Items.AddRange(new object[] { "1", "2" });
            foreach (ComboBox combo in new ComboBox[] { this.comProtocolComboBox, this.baudRateComboBox, this.dataBitComboBox, this.parityComboBox, this.stopBitComboBox })
            {
                combo.DropDownStyle = ComboBoxStyle.DropDownList;
            }
            this.serialConfigurationButton = Place(new SkinButton(), this.groupBox2, 228, 72, 80, 24, "Apply");
            this.serialConfigurationButton.Click += new System.EventHandler(this.serialConfigurationButton_Click);
            this.groupBox1 = new GroupBox();
            this.groupBox1.Text = "Result strings";
            this.triggerStringRadioButton = Place(new RadioButton(), this.groupBox1, 6, 20, 20, 20, null);
            this.triggerStringRadioButton.Checked = true;
            this.triggerLabel = Place(new Label(), this.groupBox1, 28, 22, 80, 20, "Trigger");
            this.triggerStringTextBox = Place(new TextBox(), this.groupBox1, 110, 20, 140, 20, null);
            this.headerStringRadioButton = Place(new RadioButton(), this.groupBox1, 6, 46, 20, 20, null);
            this.headerLabel = Place(new Label(), this.groupBox1, 28, 48, 80, 20, "Header");
            this.headerStringTextBox = Place(new TextBox(), this.groupBox1, 110, 46, 140, 20, null);
            this.terminatorStringRadioButton = Place(new RadioButton(), this.groupBox1, 6, 72, 20, 20, null);
            this.terminatorLabel = Place(new Label(), this.groupBox1, 28, 74, 80, 20, "Terminator");
            this.terminatorStringTextBox = Place(new TextBox(), this.groupBox1, 110, 72, 140, 20, null);
            this.triggerStringRadioButton.CheckedChanged += new System.EventHandler(this.triggerStringRadioButton_CheckedChanged);
            this.headerStringRadioButton.CheckedChanged += new System.EventHandler(this.headerStringRadioButton_CheckedChanged);
            this.terminatorStringRadioButton.CheckedChanged += new System.EventHandler(this.terminatorStringRadioButton_CheckedChanged);
            this.triggerStringTextBox.KeyDown += new KeyEventHandler(this.triggerStringTextBox_KeyDown);
            this.headerStringTextBox.KeyDown += new KeyEventHandler(this.headerStringTextBox_KeyDown);
            this.terminatorStringTextBox.KeyDown += new KeyEventHandler(this.terminatorStringTextBox_KeyDown);
            this.okResStringCheckBox = new CheckBox();
            this.okResStringCheckBox.Text = "OK in result string";
            this.okResStringCheckBox.Checked = true;
            this.lenghtResStringCheckBox = new CheckBox();
            this.lenghtResStringCheckBox.Text = "Length in result string";
            this.lenghtResStringCheckBox.Checked = true;
            Cell(this.tableLayoutPanel15, this.groupBox2, 0, 0);
            this.tableLayoutPanel15.SetColumnSpan(this.groupBox2, 2);
            Cell(this.tableLayoutPanel15, this.groupBox1, 0, 1);
            this.tableLayoutPanel15.SetColumnSpan(this.groupBox1, 2);
            Cell(this.tableLayoutPanel15, this.okResStringCheckBox, 0, 2);
            Cell(this.tableLayoutPanel15, this.lenghtResStringCheckBox, 1, 2);
            // Control characters: the code (DEC) and its name (SYM) both add the character to the
            // selected string.
            this.tableLayoutPanel16 = new TableLayoutPanel();
            this.tableLayoutPanel16.Name = "tableLayoutPanel16";
            this.tableLayoutPanel16.Dock = DockStyle.Fill;
            this.tableLayoutPanel16.AutoScroll = true;
            this.tableLayoutPanel16.ColumnCount = 4;
            for (int i = 0; i < 4; i++)
                this.tableLayoutPanel16.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            this.tableLayoutPanel16.RowCount = 17;
            this.DEC_label1 = new Label();
            this.DEC_label1.Text = "DEC";
            this.SYM_label1 = new Label();
            this.SYM_label1.Text = "SYM";
            this.DEC_label2 = new Label();
            this.DEC_label2.Text = "DEC";
            this.SYM_label2 = new Label();
            this.SYM_label2.Text = "SYM";
            this.tableLayoutPanel16.Controls.Add(this.DEC_label1, 0, 0);
            this.tableLayoutPanel16.Controls.Add(this.SYM_label1, 1, 0);
            this.tableLayoutPanel16.Controls.Add(this.DEC_label2, 2, 0);
            this.tableLayoutPanel16.Controls.Add(this.SYM_label2, 3, 0);
            this.label_0 = Link("0", this.label_0_LinkClicked); this.label_NUL = Link("NUL", this.label_0_LinkClicked);
            this.label_1 = Link("1", this.label_1_LinkClicked); this.label_SOH = Link("SOH", this.label_1_LinkClicked);
            this.label_2 = Link("2", this.label_2_LinkClicked); this.label_STX = Link("STX", this.label_2_LinkClicked);
            this.label_3 = Link("3", this.label_3_LinkClicked); this.label_ETX = Link("ETX", this.label_3_LinkClicked);
            this.label_4 = Link("4", this.label_4_LinkClicked); this.label_EOT = Link("EOT", this.label_4_LinkClicked);
            this.label_5 = Link("5", this.label_5_LinkClicked); this.label_ENQ = Link("ENQ", this.label_5_LinkClicked);
            this.label_6 = Link("6", this.label_6_LinkClicked); this.label_ACK = Link("ACK", this.label_6_LinkClicked);
            this.label_7 = Link("7", this.label_7_LinkClicked); this.label_BEL = Link("BEL", this.label_7_LinkClicked);
            this.label_8 = Link("8", this.label_8_LinkClicked); this.label_BS = Link("BS", this.label_8_LinkClicked);
            this.label_9 = Link("9", this.label_9_LinkClicked); this.label_HT = Link("HT", this.label_9_LinkClicked);
            this.label_10 = Link("10", this.label_10_LinkClicked); this.label_LF = Link("LF", this.label_10_LinkClicked);
            this.label_11 = Link("11", this.label_11_LinkClicked); this.label_VT = Link("VT", this.label_11_LinkClicked);
            this.label_12 = Link("12", this.label_12_LinkClicked); this.label_FF = Link("FF", this.label_12_LinkClicked);
            this.label_13 = Link("13", this.label_13_LinkClicked); this.label_CR = Link("CR", this.label_13_LinkClicked);
            this.label_14 = Link("14", this.label_14_LinkClicked); this.label_SO = Link("SO", this.label_14_LinkClicked);
            this.label_15 = Link("15", this.label_15_LinkClicked); this.label_SI = Link("SI", this.label_15_LinkClicked);
            this.label_16 = Link("16", this.label_16_LinkClicked); this.label_DLE = Link("DLE", this.label_16_LinkClicked);
            this.label_17 = Link("17", this.label_17_LinkClicked); this.label_DC1 = Link("DC1", this.label_17_LinkClicked);
            this.label_18 = Link("18", this.label_18_LinkClicked); this.label_DC2 = Link("DC2", this.label_18_LinkClicked);
            this.label_19 = Link("19", this.label_19_LinkClicked); this.label_DC3 = Link("DC3", this.label_19_LinkClicked);
            this.label_20 = Link("20", this.label_20_LinkClicked); this.label_DC4 = Link("DC4", this.label_20_LinkClicked);
            this.label_21 = Link("21", this.label_21_LinkClicked); this.label_NAK = Link("NAK", this.label_21_LinkClicked);
            this.label_22 = Link("22", this.label_22_LinkClicked); this.label_SYN = Link("SYN", this.label_22_LinkClicked);
            this.label_23 = Link("23", this.label_23_LinkClicked); this.label_ETB = Link("ETB", this.label_23_LinkClicked);
            this.label_24 = Link("24", this.label_24_LinkClicked); this.label_CAN = Link("CAN", this.label_24_LinkClicked);
            this.label_25 = Link("25", this.label_25_LinkClicked); this.label_EM = Link("EM", this.label_25_LinkClicked);
            this.label_26 = Link("26", this.label_26_LinkClicked); this.label_SUB = Link("SUB", this.label_26_LinkClicked);
            this.label_27 = Link("27", this.label_27_LinkClicked); this.label_ESC = Link("ESC", this.label_27_LinkClicked);
            this.label_28 = Link("28", this.label_28_LinkClicked); this.label_FS = Link("FS", this.label_28_LinkClicked);
            this.label_29 = Link("29", this.label_29_LinkClicked); this.label_GS = Link("GS", this.label_29_LinkClicked);
            this.label_30 = Link("30", this.label_30_LinkClicked); this.label_RS = Link("RS", this.label_30_LinkClicked);
            this.label_31 = Link("31", this.label_31_LinkClicked); this.label_US = Link("US", this.label_31_LinkClicked);
            LinkLabel[] codes = { this.label_0, this.label_1, this.label_2, this.label_3, this.label_4, this.label_5, this.label_6, this.label_7,
                this.label_8, this.label_9, this.label_10, this.label_11, this.label_12, this.label_13, this.label_14, this.label_15,
                this.label_16, this.label_17, this.label_18, this.label_19, this.label_20, this.label_21, this.label_22, this.label_23,
                this.label_24, this.label_25, this.label_26, this.label_27, this.label_28, this.label_29, this.label_30, this.label_31 };
            LinkLabel[] names = { this.label_NUL, this.label_SOH, this.label_STX, this.label_ETX, this.label_EOT, this.label_ENQ, this.label_ACK, this.label_BEL,
                this.label_BS, this.label_HT, this.label_LF, this.label_VT, this.label_FF, this.label_CR, this.label_SO, this.label_SI,
                this.label_DLE, this.label_DC1, this.label_DC2, this.label_DC3, this.label_DC4, this.label_NAK, this.label_SYN, this.label_ETB,
                this.label_CAN, this.label_EM, this.label_SUB, this.label_ESC, this.label_FS, this.label_GS, this.label_RS, this.label_US };
            for (int i = 0; i < codes.Length; i++)
            {
                this.tableLayoutPanel16.Controls.Add(codes[i], (i / 16) * 2, 1 + i % 16);
                this.tableLayoutPanel16.Controls.Add(names[i], (i / 16) * 2 + 1, 1 + i % 16);
            }
            this.tableLayoutPanel17 = Grid("tableLayoutPanel17", 2, 0);
            this.communicationButton = new SkinButton();
            this.communicationButton.Text = "Apply";
            this.communicationButton.Click += new System.EventHandler(this.communicationButton_Click);
            this.communicationProgressBar = new ColorProgressBar.ColorProgressBar();
            Cell(this.tableLayoutPanel17, this.communicationButton, 0, 0);
            Cell(this.tableLayoutPanel17, this.communicationProgressBar, 1, 0);
            Cell(this.tableLayoutPanel14, this.tableLayoutPanel15, 0, 0);
            Cell(this.tableLayoutPanel14, this.tableLayoutPanel16, 1, 0);
            Cell(this.tableLayoutPanel14, this.tableLayoutPanel17, 0, 1);
            this.tableLayoutPanel14.SetColumnSpan(this.tableLayoutPanel17, 2);
            this.panel4.Controls.Add(this.tableLayoutPanel14);
            this.tabPage6.Controls.Add(this.panel4);

            //
            // SensorSettingsWindow
            //
            this.ClientSize = new Size(660, 470);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SensorSettingsWindow";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Sensor settings";
            this.FormClosing += new FormClosingEventHandler(this.SensorSettingsWindow_FormClosing);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// A grid docked in its parent, columns of equal share; a row height of 0 takes the space
        /// left.
        /// </summary>
        private static TableLayoutPanel Grid(string name, int columns, params int[] rowHeights)
        {
            TableLayoutPanel grid = new TableLayoutPanel();
            grid.Name = name;
            grid.Dock = DockStyle.Fill;
            grid.ColumnCount = columns;
            for (int i = 0; i < columns; i++)
                grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F / columns));
            grid.RowCount = rowHeights.Length;
            foreach (int height in rowHeights)
                grid.RowStyles.Add(height > 0 ? new RowStyle(SizeType.Absolute, height) : new RowStyle(SizeType.Percent, 100F));
            return grid;
        }

        private static void Cell(TableLayoutPanel grid, Control control, int column, int row)
        {
            control.Dock = DockStyle.Fill;
            grid.Controls.Add(control, column, row);
        }

        private static T Place<T>(T control, Control parent, int x, int y, int width, int height, string text) where T : Control
        {
            control.Location = new Point(x, y);
            control.Size = new Size(width, height);
            if (text != null)
                control.Text = text;
            parent.Controls.Add(control);
            return control;
        }

        private static LinkLabel Link(string text, LinkLabelLinkClickedEventHandler clicked)
        {
            LinkLabel link = new LinkLabel();
            link.Text = text;
            link.AutoSize = true;
            link.LinkClicked += clicked;
            return link;
        }

        #endregion
    }
}
