/*
 * Shows and edits the settings of a shape-match vision tool: its name, the expected match score
 * against the calculated one, a contour noise threshold and a contour-metric choice. The Update
 * overrides copy model state into the controls, and the control handlers send each user edit back
 * as a ParamEventArgs through ActivateParamEvent. UpdateParams and UpdateCulture raise
 * _updatingParams while they write controls, so handlers that fire during those writes send
 * nothing back. UpdateResult draws the score bar green once the calculated score reaches the
 * expected-score slider, and red otherwise.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace CustomSteps
{
    public class SMQualityParams : VisionToolLibrary5.ParamView
    {
        /// <summary>
        /// Shared by both sliders; each slider's hover and move handlers rewrite its text with the
        /// current value.
        /// </summary>
        private ToolTip ToolTip1;
        /// <summary>
        /// True only while UpdateParams or UpdateCulture is writing controls; every handler that
        /// sends a ParamEventArgs checks it first, so values copied from the model are not sent
        /// back to it.
        /// </summary>
        private bool _updatingParams;

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
        private DotNetSkin.SkinControls.SkinButton skinButton1;
        private GroupBox groupBox1;
        private Label label3;
        private Label label4;
        private TextBox textBox1;
        private Led led1;
        private PictureBox pictureBox3;
        private Label errorLabel;
        private GroupBox groupBox3;
        private PictureBox pictureBox1;
        private ProgressEx.ProgressEx progressEx2;
        private Label label6;
        private MyColorSlider colorSlider1;
        private Label label2;
        private GroupBox contoursGroupBox;
        private Button addAllButton;
        private Label label7;
        private Button removeAllButton;
        private Label label5;
        private MyColorSlider colorSlider6;
        private Label label1;
        private Label label11;
        private Label label21;
        private CheckBox checkBox1;

        public SMQualityParams()
        {
            ToolTip1 = new ToolTip();
            //  This call is required by the Windows Form Designer.
            InitializeComponent();
            _viewType = ViewType.eIndependentApp;

            // A zero delay makes the value tip appear as soon as the pointer is over a slider, and
            // ShowAlways keeps it visible when the form is not active.
            ToolTip1.InitialDelay = 0;
            ToolTip1.ShowAlways = true;
            ToolTip1.ForeColor = Color.DarkBlue;
        }

        #region "Event Handlers"

        /// <summary>
        /// Reads the tool's SCORE and caps it at the bar's Maximum, which InitializeComponent sets
        /// to 100, so a score of 130 shows as 100. The bar colour then compares the shown score
        /// with the expected-score slider: a score of 75 against a slider at 80 is drawn red, and
        /// 80 or more is drawn green.
        /// </summary>
        public override void UpdateResult()
        {
            base.UpdateResult();

            int score = ((VisionToolLibrary5.ShapeMatchTool)_model).SCORE;
            if (score > progressEx2.Maximum)
            {
                score = progressEx2.Maximum;
            }
            progressEx2.Value = score;

            if (progressEx2.Value >= colorSlider1.Value)
            {
                progressEx2.DrawingColor = Color.Chartreuse;
            }
            else
            {
                progressEx2.DrawingColor = Color.Red;
            }

            // The LED follows the model's overall Result, not the score comparison above, so the
            // bar and the LED can disagree.
            if (_model.Result == true)
            {
                led1.setColor(Led.LedColor.GREEN2);
            }
            else
            {
                led1.setColor(Led.LedColor.GRAY2);
            }
        }

        /// <summary>
        /// Match threshold is capped at the slider's Maximum before it is assigned, but the contour
        /// threshold is assigned as is. Setting checkBox1.Checked raises CheckedChanged, and the
        /// flag set here stops that event from sending ACCURACY_MODE back to the model.
        /// </summary>
        public override void UpdateParams()
        {
            _updatingParams = true;

            textBox1.Text = ((VisionToolLibrary5.ShapeMatchTool)_model).ToolName;
            int matchThreshold = ((VisionToolLibrary5.ShapeMatchTool)_model).MATCH_THRESHOLD;
            if (matchThreshold > colorSlider1.Maximum)
            {
                matchThreshold = colorSlider1.Maximum;
            }
            colorSlider1.Value = matchThreshold;

            int contourThreshold = ((VisionToolLibrary5.ShapeMatchTool)_model).CONTOURS_THRESHOLD;
            colorSlider6.Value = contourThreshold;

            if (((VisionToolLibrary5.ShapeMatchTool)_model).METRIC == VisionToolLibrary5.ShapeMatchTool.SHAPE_QUALITY_METRIC.VARIATION)
                checkBox1.Checked = true;
            else
            {
                checkBox1.Checked = false;
            }

            _updatingParams = false;
        }

        /// <summary>
        /// Texts come from the "CustomSteps.Labels.SMQualityParams.culture" resources in this
        /// assembly, looked up in the model's culture. SuspendLayout holds layout until every text
        /// is set, so the panel is laid out once at ResumeLayout.
        /// </summary>
        public override void UpdateCulture()
        {
            _updatingParams = true;

            System.Globalization.CultureInfo ci = _model.Culture;
            ResourceManager resourceManager = new ResourceManager("CustomSteps.Labels.SMQualityParams.culture", this.GetType().Assembly);

            SuspendLayout();

            groupBox1.Text = resourceManager.GetString("groupBox1", ci);
            groupBox3.Text = resourceManager.GetString("groupBox3", ci);
            label2.Text = resourceManager.GetString("label2", ci);
            label3.Text = resourceManager.GetString("label3", ci);
            label4.Text = resourceManager.GetString("label4", ci);
            label5.Text = resourceManager.GetString("label5", ci);
            label6.Text = resourceManager.GetString("label6", ci);
            label7.Text = resourceManager.GetString("label7", ci);
            contoursGroupBox.Text = resourceManager.GetString("contoursGroupBox", ci);
            label5.Text = resourceManager.GetString("label5", ci);
            label7.Text = resourceManager.GetString("label7", ci);
            label21.Text = resourceManager.GetString("label21", ci);
            checkBox1.Text = resourceManager.GetString("checkBox1", ci);
            _updatingParams = false;

            ResumeLayout();
        }

        /// <summary>
        /// Every editing control is enabled only when the model's pre-run mode is AUTO; the score
        /// bar and the LED stay live in every mode.
        /// </summary>
        public override void UpdatePreRunModeFlag()
        {
            if (base.Model.PreRunMode == VisionToolLibrary5.EPreRunMode.AUTO)
            {
                textBox1.Enabled = true;
                skinButton1.Enabled = true;
                colorSlider1.Enabled = true;
                addAllButton.Enabled = true;
                removeAllButton.Enabled = true;
                colorSlider6.Enabled = true;
                checkBox1.Enabled = true;
            }
            else
            {
                textBox1.Enabled = false;
                skinButton1.Enabled = false;
                colorSlider1.Enabled = false;
                addAllButton.Enabled = false;
                removeAllButton.Enabled = false;
                colorSlider6.Enabled = false;
                checkBox1.Enabled = false;
            }
        }

        public override void UpdateName()
        {
            this.textBox1.Text = this._model.ToolName;
        }

        /// <summary>
        /// The expected score is shown as a percentage, for example "80%"; Refresh repaints the
        /// slider as the thumb moves.
        /// </summary>
        private void colorSlider1_MouseMove(object sender, MouseEventArgs e)
        {
            ToolTip1.SetToolTip(colorSlider1, colorSlider1.Value + "%");
            colorSlider1.Refresh();
        }

        private void colorSlider1_MouseHover(object sender, EventArgs e)
        {
            ToolTip1.SetToolTip(colorSlider1, colorSlider1.Value + "%");
            colorSlider1.Refresh();
        }

        /// <summary>
        /// The threshold is sent only when the mouse button is released, so one drag produces one
        /// event carrying the final value.
        /// </summary>
        private void colorSlider1_MouseUp(object sender, MouseEventArgs e)
        {
            int match = colorSlider1.Value;
            VisionToolLibrary5.ParamEventArgs paramEventArgs = new VisionToolLibrary5.ParamEventArgs((int)SMQualityParamDlgResource.MATCH_THRESHOLD, match);
            if (_updatingParams == false)
            {
                ActivateParamEvent(paramEventArgs);
            }
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            VisionToolLibrary5.ParamEventArgs paramEventArgs = new VisionToolLibrary5.ParamEventArgs((int)SMQualityParamDlgResource.TOOL_NAME, this.textBox1.Text);
            if (_updatingParams == false)
            {
                ActivateParamEvent(paramEventArgs);
            }
        }

        /// <summary>
        /// Hides the non-ASCII marker and rewrites the box with the model's current name, so typed
        /// text that was never committed with Enter is replaced on leaving the box.
        /// </summary>
        private void textBox1_LostFocus(object sender, EventArgs e)
        {
            errorLabel.Visible = false;
            UpdateName();
        }

        /// <summary>
        /// DELETE_TOOL carries no value; the event itself is the request.
        /// </summary>
        private void skinButton1_Click(object sender, EventArgs e)
        {
            VisionToolLibrary5.ParamEventArgs paramEventArgs = new VisionToolLibrary5.ParamEventArgs((int)SMQualityParamDlgResource.DELETE_TOOL, null);
            if (_updatingParams == false)
            {
                ActivateParamEvent(paramEventArgs);
            }
        }

        /// <summary>
        /// When the model allows ASCII only, any character above 127 (for example 'é', code 233) is
        /// blocked by setting Handled and the red "!" marker appears. The next accepted key hides
        /// the marker again.
        /// </summary>
        private void textBox1_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (base.Model.ASCIIOnly == true && (int)(e.KeyChar) > 127)
            {
                errorLabel.Visible = true;
                e.Handled = true;
            }
            else
            {
                errorLabel.Visible = false;
            }

            // Enter commits the whole current text as the tool name. The text box does not report
            // its text on other keystrokes.
            if (e.KeyChar == '\r')
            {
                VisionToolLibrary5.ParamEventArgs paramEventArgs = new VisionToolLibrary5.ParamEventArgs((int)SMQualityParamDlgResource.TOOL_NAME, this.textBox1.Text);
                if (_updatingParams == false)
                {
                    ActivateParamEvent(paramEventArgs);
                }
            }
        }

        /// <summary>
        /// SELECT_ALL_CHANGED carries 1 here and 0 from removeAllButton, so one id covers both
        /// buttons.
        /// </summary>
        private void addAllButton_Click(object sender, EventArgs e)
        {
            VisionToolLibrary5.ParamEventArgs paramEventArgs = new VisionToolLibrary5.ParamEventArgs((int)SMQualityParamDlgResource.SELECT_ALL_CHANGED, 1);
            if (_updatingParams == false)
            {
                ActivateParamEvent(paramEventArgs);
            }
        }

        private void removeAllButton_Click(object sender, EventArgs e)
        {
            VisionToolLibrary5.ParamEventArgs paramEventArgs = new VisionToolLibrary5.ParamEventArgs((int)SMQualityParamDlgResource.SELECT_ALL_CHANGED, 0);
            if (_updatingParams == false)
            {
                ActivateParamEvent(paramEventArgs);
            }
        }

        #endregion

        /// <summary>
        /// Unlike the expected-score slider, this tip shows the bare number with no percent sign.
        /// </summary>
        private void colorSlider6_MouseHover(object sender, EventArgs e)
        {
            ToolTip1.SetToolTip(colorSlider6, System.Convert.ToString(colorSlider6.Value));
            colorSlider6.Refresh();
        }

        private void colorSlider6_MouseMove(object sender, MouseEventArgs e)
        {
            ToolTip1.SetToolTip(colorSlider6, System.Convert.ToString(colorSlider6.Value));
            colorSlider6.Refresh();
        }

        /// <summary>
        /// As with the score slider, the contour threshold is sent only on release.
        /// </summary>
        private void colorSlider6_MouseUp(object sender, MouseEventArgs e)
        {
            int threshold = colorSlider6.Value;
            VisionToolLibrary5.ParamEventArgs paramEventArgs = new VisionToolLibrary5.ParamEventArgs((int)SMQualityParamDlgResource.CONTOURS_THRESHOLD, threshold);
            if (_updatingParams == false)
            {
                ActivateParamEvent(paramEventArgs);
            }
        }

        /// <summary>
        /// A checked box sends 0 and an unchecked box sends 2 as ACCURACY_MODE. UpdateParams checks
        /// the box only when the model's METRIC is VARIATION.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            int variater;
            if (checkBox1.Checked == true)
                variater = 0;
            else
                variater = 2;

            VisionToolLibrary5.ParamEventArgs paramEventArgs = new VisionToolLibrary5.ParamEventArgs((int)SMQualityParamDlgResource.ACCURACY_MODE, variater);
            if (_updatingParams == false)
            {
                ActivateParamEvent(paramEventArgs);
            }
        }

        /// <summary>
        /// The container is disposed only during explicit disposal and only if it was created; the
        /// base class then releases the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The outer table gives the parameter group every spare row height and keeps a fixed
        /// 23-pixel row for the icon and Delete button. The initial values set here are checkBox1
        /// checked, colorSlider6 at 20 and the score bar from 0 to 100. They show until
        /// UpdateParams runs. colorSlider1 gets no Maximum here, so the cap in UpdateParams uses
        /// the slider's own default.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SMQualityParams));
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.pictureBox3 = new PictureBox();
            this.skinButton1 = new DotNetSkin.SkinControls.SkinButton();
            this.groupBox1 = new GroupBox();
            this.contoursGroupBox = new GroupBox();
            this.checkBox1 = new CheckBox();
            this.colorSlider6 = new MyColorSlider();
            this.label1 = new Label();
            this.label11 = new Label();
            this.label21 = new Label();
            this.label7 = new Label();
            this.removeAllButton = new Button();
            this.label5 = new Label();
            this.addAllButton = new Button();
            this.groupBox3 = new GroupBox();
            this.pictureBox1 = new PictureBox();
            this.progressEx2 = new ProgressEx.ProgressEx();
            this.label6 = new Label();
            this.colorSlider1 = new MyColorSlider();
            this.label2 = new Label();
            this.led1 = new Led();
            this.errorLabel = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.textBox1 = new TextBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.contoursGroupBox.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.groupBox1, 0, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Margin = new Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
            this.tableLayoutPanel1.Size = new Size(302, 284);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 26F));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 89F));
            this.tableLayoutPanel2.Controls.Add(this.pictureBox3, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.skinButton1, 2, 0);
            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.tableLayoutPanel2.Location = new Point(0, 261);
            this.tableLayoutPanel2.Margin = new Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new Size(302, 23);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // pictureBox3
            // 
            this.pictureBox3.Dock = DockStyle.Fill;
            this.pictureBox3.Image = CustomSteps.Properties.Resources.detect_finder_trans;
            this.pictureBox3.Location = new Point(0, 0);
            this.pictureBox3.Margin = new Padding(0);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new Size(26, 23);
            this.pictureBox3.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox3.TabIndex = 3;
            this.pictureBox3.TabStop = false;
            // 
            // skinButton1
            // 
            this.skinButton1.Dock = DockStyle.Fill;
            this.skinButton1.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.skinButton1.ForeColor = Color.DarkRed;
            this.skinButton1.Location = new Point(214, 1);
            this.skinButton1.Margin = new Padding(1);
            this.skinButton1.Name = "skinButton1";
            this.skinButton1.Size = new Size(87, 21);
            this.skinButton1.TabIndex = 0;
            this.skinButton1.Text = "Delete";
            this.skinButton1.UseVisualStyleBackColor = true;
            this.skinButton1.Click += new EventHandler(this.skinButton1_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.contoursGroupBox);
            this.groupBox1.Controls.Add(this.groupBox3);
            this.groupBox1.Controls.Add(this.led1);
            this.groupBox1.Controls.Add(this.errorLabel);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.textBox1);
            this.groupBox1.Dock = DockStyle.Fill;
            this.groupBox1.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.ForeColor = Color.DarkBlue;
            this.groupBox1.Location = new Point(0, 0);
            this.groupBox1.Margin = new Padding(0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(302, 261);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Adv Contour Match Parameters";
            // 
            // contoursGroupBox
            // 
            this.contoursGroupBox.Controls.Add(this.checkBox1);
            this.contoursGroupBox.Controls.Add(this.colorSlider6);
            this.contoursGroupBox.Controls.Add(this.label1);
            this.contoursGroupBox.Controls.Add(this.label11);
            this.contoursGroupBox.Controls.Add(this.label21);
            this.contoursGroupBox.Controls.Add(this.label7);
            this.contoursGroupBox.Controls.Add(this.removeAllButton);
            this.contoursGroupBox.Controls.Add(this.label5);
            this.contoursGroupBox.Controls.Add(this.addAllButton);
            this.contoursGroupBox.ForeColor = Color.DarkBlue;
            this.contoursGroupBox.Location = new Point(4, 133);
            this.contoursGroupBox.Name = "contoursGroupBox";
            this.contoursGroupBox.Size = new Size(290, 122);
            this.contoursGroupBox.TabIndex = 86;
            this.contoursGroupBox.TabStop = false;
            this.contoursGroupBox.Text = "Contours Selection";
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Checked = true;
            this.checkBox1.CheckState = CheckState.Checked;
            this.checkBox1.Font = new Font("Tahoma", 8.25F);
            this.checkBox1.Location = new Point(15, 99);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new Size(162, 17);
            this.checkBox1.TabIndex = 114;
            this.checkBox1.Text = "Considers additional contour";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new EventHandler(this.checkBox1_CheckedChanged);
            // 
            // colorSlider6
            // 
            this.colorSlider6.BackColor = Color.Transparent;
            this.colorSlider6.BarInnerColor = Color.Gainsboro;
            this.colorSlider6.BarOuterColor = Color.WhiteSmoke;
            this.colorSlider6.BorderRoundRectSize = new Size(8, 8);
            this.colorSlider6.LargeChange = ((uint)(5u));
            this.colorSlider6.Location = new Point(89, 52);
            this.colorSlider6.Name = "colorSlider6";
            this.colorSlider6.Size = new Size(190, 19);
            this.colorSlider6.SmallChange = ((uint)(1u));
            this.colorSlider6.TabIndex = 111;
            this.colorSlider6.Text = "colorSlider6";
            this.colorSlider6.ThumbRoundRectSize = new Size(8, 8);
            this.colorSlider6.ThumbSize = 6;
            this.colorSlider6.Value = 20;
            this.colorSlider6.MouseHover += new EventHandler(this.colorSlider6_MouseHover);
            this.colorSlider6.MouseMove += new MouseEventHandler(this.colorSlider6_MouseMove);
            this.colorSlider6.MouseUp += new MouseEventHandler(this.colorSlider6_MouseUp);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = Color.Transparent;
            this.label1.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = Color.DarkBlue;
            this.label1.Location = new Point(265, 74);
            this.label1.Name = "label1";
            this.label1.RightToLeft = RightToLeft.Yes;
            this.label1.Size = new Size(25, 13);
            this.label1.TabIndex = 113;
            this.label1.Text = "100";
            this.label1.TextAlign = ContentAlignment.TopRight;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label11.ForeColor = Color.DarkBlue;
            this.label11.Location = new Point(84, 74);
            this.label11.Name = "label11";
            this.label11.Size = new Size(13, 13);
            this.label11.TabIndex = 112;
            this.label11.Text = "0";
            // 
            // label21
            // 
            this.label21.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label21.ForeColor = Color.DarkBlue;
            this.label21.Location = new Point(1, 49);
            this.label21.Name = "label21";
            this.label21.Size = new Size(94, 22);
            this.label21.TabIndex = 110;
            this.label21.Text = "Noise Rejection";
            this.label21.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label7.ForeColor = Color.DarkBlue;
            this.label7.Location = new Point(224, 23);
            this.label7.Name = "label7";
            this.label7.Size = new Size(59, 13);
            this.label7.TabIndex = 3;
            this.label7.Text = "Remove all";
            // 
            // removeAllButton
            // 
            this.removeAllButton.BackColor = Color.Transparent;
            this.removeAllButton.BackgroundImage = ((Image)(resources.GetObject("removeAllButton.BackgroundImage")));
            this.removeAllButton.BackgroundImageLayout = ImageLayout.Stretch;
            this.removeAllButton.FlatAppearance.BorderColor = Color.White;
            this.removeAllButton.Location = new Point(182, 17);
            this.removeAllButton.Margin = new Padding(0);
            this.removeAllButton.Name = "removeAllButton";
            this.removeAllButton.Size = new Size(36, 24);
            this.removeAllButton.TabIndex = 2;
            this.removeAllButton.UseVisualStyleBackColor = true;
            this.removeAllButton.Click += new EventHandler(this.removeAllButton_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label5.ForeColor = Color.DarkBlue;
            this.label5.Location = new Point(84, 24);
            this.label5.Name = "label5";
            this.label5.Size = new Size(39, 13);
            this.label5.TabIndex = 1;
            this.label5.Text = "Add all";
            // 
            // addAllButton
            // 
            this.addAllButton.BackColor = Color.Transparent;
            this.addAllButton.BackgroundImage = ((Image)(resources.GetObject("addAllButton.BackgroundImage")));
            this.addAllButton.BackgroundImageLayout = ImageLayout.Stretch;
            this.addAllButton.FlatAppearance.BorderColor = Color.White;
            this.addAllButton.Location = new Point(43, 17);
            this.addAllButton.Name = "addAllButton";
            this.addAllButton.Size = new Size(36, 24);
            this.addAllButton.TabIndex = 0;
            this.addAllButton.UseVisualStyleBackColor = false;
            this.addAllButton.Click += new EventHandler(this.addAllButton_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.BackColor = Color.Transparent;
            this.groupBox3.Controls.Add(this.pictureBox1);
            this.groupBox3.Controls.Add(this.progressEx2);
            this.groupBox3.Controls.Add(this.label6);
            this.groupBox3.Controls.Add(this.colorSlider1);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.ForeColor = Color.DarkBlue;
            this.groupBox3.Location = new Point(4, 47);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(290, 84);
            this.groupBox3.TabIndex = 84;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Match score";
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = Color.Transparent;
            this.pictureBox1.BackgroundImage = ((Image)(resources.GetObject("pictureBox1.BackgroundImage")));
            this.pictureBox1.BackgroundImageLayout = ImageLayout.Stretch;
            this.pictureBox1.Location = new Point(81, 17);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(212, 14);
            this.pictureBox1.TabIndex = 74;
            this.pictureBox1.TabStop = false;
            // 
            // progressEx2
            // 
            this.progressEx2.BackColor = Color.GhostWhite;
            this.progressEx2.BorderStyle = BorderStyle.Fixed3D;
            this.progressEx2.DrawingColor = Color.Red;
            this.progressEx2.Font = new Font("Tahoma", 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.progressEx2.Location = new Point(85, 58);
            this.progressEx2.Maximum = 100;
            this.progressEx2.Minimum = 0;
            this.progressEx2.Name = "progressEx2";
            this.progressEx2.PercentageMode = ProgressEx.ProgressEx.PercentageDrawingMode.Center;
            this.progressEx2.Size = new Size(194, 18);
            this.progressEx2.Step = 1;
            this.progressEx2.TabIndex = 73;
            this.progressEx2.Value = 0;
            // 
            // label6
            // 
            this.label6.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label6.ForeColor = Color.DarkBlue;
            this.label6.Location = new Point(0, 60);
            this.label6.Name = "label6";
            this.label6.Size = new Size(81, 23);
            this.label6.TabIndex = 71;
            this.label6.Text = "Calculated";
            this.label6.TextAlign = ContentAlignment.TopRight;
            // 
            // colorSlider1
            // 
            this.colorSlider1.BackColor = Color.Transparent;
            this.colorSlider1.BarInnerColor = Color.Chartreuse;
            this.colorSlider1.BarOuterColor = Color.DarkGreen;
            this.colorSlider1.BarPenColor = Color.FromArgb(224, 235, 243);
            this.colorSlider1.BorderRoundRectSize = new Size(8, 8);
            this.colorSlider1.ElapsedInnerColor = Color.Red;
            this.colorSlider1.ElapsedOuterColor = Color.DarkRed;
            this.colorSlider1.LargeChange = ((uint)(1u));
            this.colorSlider1.Location = new Point(84, 34);
            this.colorSlider1.MouseWheelBarPartitions = 100;
            this.colorSlider1.Name = "colorSlider1";
            this.colorSlider1.RightToLeft = RightToLeft.No;
            this.colorSlider1.Size = new Size(195, 19);
            this.colorSlider1.SmallChange = ((uint)(1u));
            this.colorSlider1.TabIndex = 73;
            this.colorSlider1.Text = "colorSlider1";
            this.colorSlider1.ThumbRoundRectSize = new Size(8, 8);
            this.colorSlider1.ThumbSize = 6;
            this.colorSlider1.MouseHover += new EventHandler(this.colorSlider1_MouseHover);
            this.colorSlider1.MouseMove += new MouseEventHandler(this.colorSlider1_MouseMove);
            this.colorSlider1.MouseUp += new MouseEventHandler(this.colorSlider1_MouseUp);
            // 
            // label2
            // 
            this.label2.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = Color.DarkBlue;
            this.label2.Location = new Point(0, 21);
            this.label2.Name = "label2";
            this.label2.Size = new Size(81, 28);
            this.label2.TabIndex = 70;
            this.label2.Text = "Expected";
            this.label2.TextAlign = ContentAlignment.BottomRight;
            // 
            // led1
            // 
            this.led1.BackColor = Color.Transparent;
            this.led1.BackgroundImage = ((Image)(resources.GetObject("led1.BackgroundImage")));
            this.led1.BackgroundImageLayout = ImageLayout.Stretch;
            this.led1.Location = new Point(249, 17);
            this.led1.Name = "led1";
            this.led1.Size = new Size(23, 23);
            this.led1.TabIndex = 60;
            // 
            // errorLabel
            // 
            this.errorLabel.AutoSize = true;
            this.errorLabel.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.errorLabel.ForeColor = Color.Red;
            this.errorLabel.Location = new Point(195, 21);
            this.errorLabel.Name = "errorLabel";
            this.errorLabel.Size = new Size(10, 13);
            this.errorLabel.TabIndex = 71;
            this.errorLabel.Text = "!";
            this.errorLabel.Visible = false;
            // 
            // label3
            // 
            this.label3.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = Color.DarkBlue;
            this.label3.Location = new Point(6, 17);
            this.label3.Name = "label3";
            this.label3.Size = new Size(42, 25);
            this.label3.TabIndex = 63;
            this.label3.Text = "Name";
            this.label3.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label4
            // 
            this.label4.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = Color.DarkBlue;
            this.label4.Location = new Point(203, 15);
            this.label4.Name = "label4";
            this.label4.Size = new Size(44, 26);
            this.label4.TabIndex = 62;
            this.label4.Text = "Status";
            this.label4.TextAlign = ContentAlignment.MiddleRight;
            // 
            // textBox1
            // 
            this.textBox1.AcceptsReturn = true;
            this.textBox1.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBox1.ForeColor = Color.DarkBlue;
            this.textBox1.Location = new Point(54, 17);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new Size(139, 21);
            this.textBox1.TabIndex = 61;
            this.textBox1.KeyPress += new KeyPressEventHandler(this.textBox1_KeyPress);
            this.textBox1.LostFocus += new EventHandler(this.textBox1_LostFocus);
            // 
            // SMQualityParams
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "SMQualityParams";
            this.Size = new Size(302, 284);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            ((ISupportInitialize)(this.pictureBox3)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.contoursGroupBox.ResumeLayout(false);
            this.contoursGroupBox.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
