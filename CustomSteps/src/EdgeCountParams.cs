/*
 * Shows and edits the settings of one edge-count step inside a ParamView. The host pushes model
 * state into the controls through UpdateParams, UpdateResult, UpdateName, UpdateCulture and
 * UpdatePreRunModeFlag. User input goes the other way only as ParamEventArgs passed to
 * ActivateParamEvent, which happens on mouse release, on Enter in the name box and on the delete
 * click. While dragging, the two count sliders keep the minimum at or below the maximum. The
 * sensitivity slider holds the search threshold inverted as 100 minus its value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using VisionToolLibrary5;
using DotNetSkin.SkinControls;
using System.Resources;
using System.Globalization;

using CustomDSControls;






namespace CustomSteps
{
	#region params view

	/// <summary>
	/// Settings view for one edge-count step. It mirrors the model into the sliders and sends each
	/// operator change back as a ParamEventArgs.
	/// </summary>
	public class EdgeCountParams : ParamView
	{
        /// <summary>
        /// One tooltip serves all three sliders. Each SetToolTip call replaces the text only for
        /// the slider it names.
        /// </summary>
        private ToolTip ToolTip1 = new ToolTip();

        public EdgeCountParams()
        {  
            InitializeComponent();

            _viewType = ViewType.HEADER_FOOTER;

            // Zero delay with ShowAlways lets the value tooltip appear at once, even when the
            // hosting form is not active.
            ToolTip1.InitialDelay = 0;

            ToolTip1.ShowAlways = true;

            ToolTip1.ForeColor = Color.DarkBlue;



        }
      

        bool _updatingParams;

 
        void pictureBox2_Click(object sender, EventArgs e)
        {
           
        }

        /// <summary>
        /// The model is cast to EdgeCount, so a model of any other type throws InvalidCastException
        /// here and in UpdateParams.
        /// </summary>
        public override void UpdateResult()
        {
            _updatingParams = true;
            // The base update runs before this view sets the bar and LED, so the values set below
            // are the ones left showing.
            base.UpdateResult();

            // The bar's Maximum is 100, so larger counts are capped before assignment. A count of
            // 130 shows as a full bar.
            int PixelCount = ((EdgeCount)_model).EDGE_COUNT;
            if (PixelCount > progressExDS1.Maximum)
            {
                PixelCount = progressExDS1.Maximum;
            }
            progressExDS1.Value = PixelCount;
            // The bar colour and the LED both follow the step's pass/fail result, so they always
            // change together.
            if (_model.Result) progressExDS1.DrawingColor = Color.Chartreuse;
            else progressExDS1.DrawingColor = Color.Red;
            if (_model.Result)led1.setColor(Led.LedColor.GREEN);
            else led1.setColor(Led.LedColor.RED);
            _updatingParams = false;
        }

        /// <summary>
        /// Nothing is sent back to the model here. The model is written only from the MouseUp,
        /// KeyPress and Click handlers, so loading values from code raises no ParamEventArgs.
        /// </summary>
        public override void UpdateParams()
        {
            _updatingParams = true;

            colorSlider1.Value = ((EdgeCount)_model).COUNT_MIN;
            colorSlider2.Value = ((EdgeCount)_model).COUNT_MAX;

            // The slider shows sensitivity, the inverse of the search threshold. A threshold of 40
            // shows as 60, and searchSlider_MouseUp applies the same 100 - x on the way back.
            searchSlider.Value = 100 - ((EdgeCount)_model).THRESHOLD_SEARCH;


            _updatingParams = false;
        }

        /// <summary>
        /// This is also the undo path for an unfinished edit, because customTextBox1_LostFocus
        /// calls it to restore the model's name.
        /// </summary>
        public override void UpdateName()
        {
            customTextBox1.Text = _model.ToolName;
        }
  
        /// <summary>
        /// SuspendLayout batches the relayout caused by the text changes. GetString returns null
        /// for a key missing from the resources.
        /// </summary>
        public override void UpdateCulture()
        {
            _updatingParams = true;
            CultureInfo CI = _model.Culture;
            // A new ResourceManager is built on every call and is looked up by its base name in
            // this assembly.
            ResourceManager resManager = new ResourceManager("CustomSteps.Labels.EdgeCountParams.culture", GetType().Assembly);
            SuspendLayout();
            // Only the text captions are localised. The 0 and 100 scale labels and the "!" mark
            // keep their designer text.
            this.groupBox1.Text = resManager.GetString("groupBox1", CI);
            this.groupBox2.Text = resManager.GetString("groupBox2", CI);
            this.label1.Text = resManager.GetString("label1", CI);
            this.label2.Text = resManager.GetString("label2", CI);
            this.label3.Text = resManager.GetString("label3", CI);
            this.label4.Text = resManager.GetString("label4", CI);
            this.label9.Text = resManager.GetString("label9", CI);
            this.label10.Text = resManager.GetString("label10", CI);
            this.skinButton1.Text = resManager.GetString("skinButton1", CI);

            _updatingParams = false;
            ResumeLayout();
        }

        /// <summary>
        /// This adds nothing to the base layout step.
        /// </summary>
        public override void UpdateLayout()
        {
            base.UpdateLayout();
        }

        public override void UpdatePreRunModeFlag()
        {
            // Only the value 1 unlocks editing. Any other mode disables renaming, deleting and all
            // three sliders.
            if (Model.PreRunMode == 1)
            {
                skinButton1.Enabled = true;
                colorSlider1.Enabled = true;
                colorSlider2.Enabled = true;
                searchSlider.Enabled = true;
                customTextBox1.Enabled = true;
            }
            else
            {
                skinButton1.Enabled = false;
                colorSlider1.Enabled = false;
                colorSlider2.Enabled = false;
                searchSlider.Enabled = false;
                customTextBox1.Enabled = false;
            }
        }

        #region slider functions
        private void colorSlider1_MouseMove(object sender, MouseEventArgs e)
        {
            // The tooltip is rewritten on every move so it follows the thumb while dragging.
            ToolTip1.SetToolTip(colorSlider1, "" + colorSlider1.Value);
            colorSlider1.Refresh();
        }

        /// <summary>
        /// Hover sets the same tooltip as a move does, so the value shows even before the thumb is
        /// dragged.
        /// </summary>
        private void colorSlider1_MouseHover(object sender, EventArgs e)
        {
            ToolTip1.SetToolTip(colorSlider1, "" + colorSlider1.Value);
            colorSlider1.Refresh();
        }


        private void colorSlider2_MouseMove(object sender, MouseEventArgs e)
        {
            ToolTip1.SetToolTip(colorSlider2, "" + colorSlider2.Value);
            colorSlider2.Refresh();
        }

        private void colorSlider2_MouseHover(object sender, EventArgs e)
        {
            ToolTip1.SetToolTip(colorSlider2, "" + colorSlider2.Value);
            colorSlider2.Refresh();
        }


        private void searchSlider_MouseMove(object sender, MouseEventArgs e)
        {
            // The percent sign is added only here. The count sliders show bare numbers.
            ToolTip1.SetToolTip(searchSlider, "" + searchSlider.Value + "%");
            searchSlider.Refresh();
        }

        private void searchSlider_MouseHover(object sender, EventArgs e)
        {
            ToolTip1.SetToolTip(searchSlider, "" + searchSlider.Value + "%");
            searchSlider.Refresh();
        }
        #endregion slider functions


        /// <summary>
        /// Leaving the box reloads the model's name. Text that was not committed with Enter is
        /// thrown away, and the error mark is cleared.
        /// </summary>
        private void customTextBox1_LostFocus(object sender, EventArgs e)
        {
            errorLabel.Visible = false;
            UpdateName();
        }
        /// <summary>
        /// This clamps while dragging only. UpdateParams writes both values directly and does not
        /// pass through this check.
        /// </summary>
        private void colorSlider2_Scroll(object sender, ScrollEventArgs e)
        {
            // Keeps max at least min, so equal limits are allowed. colorSlider1_Scroll enforces
            // the matching rule from the other side.
            if (colorSlider2.Value <= colorSlider1.Value) colorSlider2.Value = colorSlider1.Value;
        }

        private void colorSlider2_MouseUp(object sender, MouseEventArgs e)
        {
            // The limit goes to the model only on mouse release, giving one change per drag rather
            // than one per scroll step.
            ParamEventArgs newParams = new ParamEventArgs((int)ParamTypes.MAX_COUNT_CHANGE, colorSlider2.Value);
            ActivateParamEvent(newParams);
        }

        private void customTextBox1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Setting Handled drops the character, so a non-ASCII key never reaches the box when
            // the model demands ASCII.
            if (Model.ASCIIOnly && e.KeyChar > 127)
            {
                errorLabel.Visible = true;
                e.Handled = true;
            }
            else errorLabel.Visible = false;
            // Enter commits the whole current text as the new name. Its code is 13, so the ASCII
            // check above never blocks it.
            if (e.KeyChar == '\r')
            {
               
                // The text goes out as it stands, empty or unchanged included. No check is made
                // here.
                ParamEventArgs newParams = new ParamEventArgs((int)ParamTypes.TOOL_NAME_CHANGE, customTextBox1.Text);
                ActivateParamEvent(newParams);
            }
        }

        /// <summary>
        /// This clamps min down to max. With max at 10, dragging min to 14 leaves it at 10.
        /// </summary>
        private void colorSlider1_Scroll(object sender, ScrollEventArgs e)
        {
            if (colorSlider1.Value >= colorSlider2.Value) colorSlider1.Value = colorSlider2.Value;
        }

        private void colorSlider1_MouseUp(object sender, MouseEventArgs e)
        {
            // The minimum is sent on release, in the same way as the maximum.
            ParamEventArgs newParams = new ParamEventArgs((int)ParamTypes.MIN_COUNT_CHANGE, colorSlider1.Value);
            ActivateParamEvent(newParams);
        }
        private void searchSlider_MouseUp(object sender, MouseEventArgs e)
        {
            // The value is inverted back to a threshold here. A slider at 75 sends 25, which
            // UpdateParams shows as 75 again.
            ParamEventArgs newParams = new ParamEventArgs((int)ParamTypes.THRESHOLD_SEARCH_CHANGE, 100 - searchSlider.Value);
            ActivateParamEvent(newParams);
        }

        private void skinButton1_Click(object sender, EventArgs e)
        {
            // Delete carries no payload. The step is identified by whoever handles the event.
            ParamEventArgs newParams = new ParamEventArgs((int)ParamTypes.DELETE_TOOL, null);
            ActivateParamEvent(newParams);
        }

        #region designer

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
        private GroupBox groupBox1;
        private CustomTextBox customTextBox1;
        private Led led1;
        private Label label3;
        private GroupBox groupBox2;
        private Label label4;
        private Label label2;
        private Label label1;
        private MyColorSlider colorSlider1;
        private MyColorSlider colorSlider2;
        private Label label9;
        private Label label10;
        private MyColorSlider searchSlider;
        private SkinButton skinButton1;
        private Label label6;
        private Label label7;
        private Label label8;
        private Label label5;
        private ProgressExDS progressExDS1;
        private PictureBox pictureBox1;
        private PictureBox pictureBox3;
        private Label errorLabel;

        /// <summary>
        /// Only the components container is disposed here. The child controls are released by the
        /// base Dispose.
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
        /// The designer builds a full-size table with the parameter group above a 23-pixel row that
        /// holds the icon and the delete button. The sliders start at min 1, max 10 and sensitivity
        /// 60 until UpdateParams loads the model, and every handler above is wired here.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(EdgeCountParams));
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.skinButton1 = new SkinButton();
            this.pictureBox1 = new PictureBox();
            this.groupBox1 = new GroupBox();
            this.errorLabel = new Label();
            this.pictureBox3 = new PictureBox();
            this.label10 = new Label();
            this.searchSlider = new MyColorSlider();
            this.groupBox2 = new GroupBox();
            this.progressExDS1 = new ProgressExDS();
            this.label5 = new Label();
            this.label8 = new Label();
            this.label7 = new Label();
            this.label6 = new Label();
            this.label9 = new Label();
            this.colorSlider2 = new MyColorSlider();
            this.colorSlider1 = new MyColorSlider();
            this.label1 = new Label();
            this.label2 = new Label();
            this.label4 = new Label();
            this.label3 = new Label();
            this.led1 = new Led();
            this.customTextBox1 = new CustomTextBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.groupBox2.SuspendLayout();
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
            this.tableLayoutPanel2.Controls.Add(this.skinButton1, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.pictureBox1, 0, 0);
            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.tableLayoutPanel2.Location = new Point(0, 261);
            this.tableLayoutPanel2.Margin = new Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new Size(302, 23);
            this.tableLayoutPanel2.TabIndex = 0;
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
            // pictureBox1
            // 
            this.pictureBox1.Dock = DockStyle.Fill;
            this.pictureBox1.Image = ((Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new Point(0, 0);
            this.pictureBox1.Margin = new Padding(0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(26, 23);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.errorLabel);
            this.groupBox1.Controls.Add(this.pictureBox3);
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Controls.Add(this.searchSlider);
            this.groupBox1.Controls.Add(this.groupBox2);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.led1);
            this.groupBox1.Controls.Add(this.customTextBox1);
            this.groupBox1.Dock = DockStyle.Fill;
            this.groupBox1.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.ForeColor = Color.DarkBlue;
            this.groupBox1.Location = new Point(0, 0);
            this.groupBox1.Margin = new Padding(0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(302, 261);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Count Tool Parameters";
            // 
            // errorLabel
            // 
            this.errorLabel.AutoSize = true;
            this.errorLabel.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.errorLabel.ForeColor = Color.Red;
            this.errorLabel.Location = new Point(204, 29);
            this.errorLabel.Name = "errorLabel";
            this.errorLabel.Size = new Size(10, 13);
            this.errorLabel.TabIndex = 71;
            this.errorLabel.Text = "!";
            this.errorLabel.Visible = false;
            // 
            // pictureBox3
            // 
            this.pictureBox3.BackColor = Color.Transparent;
            this.pictureBox3.BackgroundImage = ((Image)(resources.GetObject("pictureBox3.BackgroundImage")));
            this.pictureBox3.BackgroundImageLayout = ImageLayout.Stretch;
            this.pictureBox3.Location = new Point(67, 183);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new Size(232, 14);
            this.pictureBox3.TabIndex = 76;
            this.pictureBox3.TabStop = false;
            // 
            // label10
            // 
            this.label10.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label10.ForeColor = Color.DarkBlue;
            this.label10.Location = new Point(3, 193);
            this.label10.Name = "label10";
            this.label10.Size = new Size(71, 27);
            this.label10.TabIndex = 72;
            this.label10.Text = "Sensitivity";
            this.label10.TextAlign = ContentAlignment.MiddleRight;
            // 
            // searchSlider
            // 
            this.searchSlider.BackColor = Color.Transparent;
            this.searchSlider.BarInnerColor = Color.Gainsboro;
            this.searchSlider.BarOuterColor = Color.WhiteSmoke;
            this.searchSlider.BorderRoundRectSize = new Size(8, 8);
            this.searchSlider.LargeChange = 1u;
            this.searchSlider.Location = new Point(76, 198);
            this.searchSlider.Name = "searchSlider";
            this.searchSlider.Size = new Size(209, 19);
            this.searchSlider.SmallChange = 1u;
            this.searchSlider.TabIndex = 71;
            this.searchSlider.Text = "colorSlider1";
            this.searchSlider.ThumbRoundRectSize = new Size(8, 8);
            this.searchSlider.ThumbSize = 6;
            this.searchSlider.Value = 60;
            this.searchSlider.MouseHover += new EventHandler(this.searchSlider_MouseHover);
            this.searchSlider.MouseMove += new MouseEventHandler(this.searchSlider_MouseMove);
            this.searchSlider.MouseUp += new MouseEventHandler(this.searchSlider_MouseUp);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.progressExDS1);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.colorSlider2);
            this.groupBox2.Controls.Add(this.colorSlider1);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.groupBox2.ForeColor = Color.DarkBlue;
            this.groupBox2.Location = new Point(8, 56);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(284, 111);
            this.groupBox2.TabIndex = 69;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Count limits";
            // 
            // progressExDS1
            // 
            this.progressExDS1.BackColor = Color.WhiteSmoke;
            this.progressExDS1.BorderStyle = BorderStyle.Fixed3D;
            this.progressExDS1.DrawingColor = Color.Chartreuse;
            this.progressExDS1.Location = new Point(67, 49);
            this.progressExDS1.Maximum = 100;
            this.progressExDS1.Minimum = 0;
            this.progressExDS1.Name = "progressExDS1";
            this.progressExDS1.PercentageMode = ProgressExDS.PercentageDrawingMode.Center;
            this.progressExDS1.Size = new Size(203, 18);
            this.progressExDS1.Step = 1;
            this.progressExDS1.TabIndex = 90;
            this.progressExDS1.Value = 0;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = Color.Transparent;
            this.label5.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label5.ForeColor = Color.DarkBlue;
            this.label5.Location = new Point(251, 89);
            this.label5.Name = "label5";
            this.label5.RightToLeft = RightToLeft.Yes;
            this.label5.Size = new Size(25, 13);
            this.label5.TabIndex = 89;
            this.label5.Text = "100";
            this.label5.TextAlign = ContentAlignment.TopRight;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.BackColor = Color.Transparent;
            this.label8.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label8.ForeColor = Color.DarkBlue;
            this.label8.Location = new Point(250, 15);
            this.label8.Name = "label8";
            this.label8.RightToLeft = RightToLeft.Yes;
            this.label8.Size = new Size(25, 13);
            this.label8.TabIndex = 88;
            this.label8.Text = "100";
            this.label8.TextAlign = ContentAlignment.TopRight;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label7.ForeColor = Color.DarkBlue;
            this.label7.Location = new Point(67, 89);
            this.label7.Name = "label7";
            this.label7.Size = new Size(13, 13);
            this.label7.TabIndex = 87;
            this.label7.Text = "0";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label6.ForeColor = Color.DarkBlue;
            this.label6.Location = new Point(67, 15);
            this.label6.Name = "label6";
            this.label6.Size = new Size(13, 13);
            this.label6.TabIndex = 86;
            this.label6.Text = "0";
            // 
            // label9
            // 
            this.label9.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label9.ForeColor = Color.DarkBlue;
            this.label9.Location = new Point(2, 44);
            this.label9.Name = "label9";
            this.label9.Size = new Size(64, 24);
            this.label9.TabIndex = 76;
            this.label9.Text = "Found";
            this.label9.TextAlign = ContentAlignment.MiddleRight;
            // 
            // colorSlider2
            // 
            this.colorSlider2.BackColor = Color.Transparent;
            this.colorSlider2.BarInnerColor = Color.Red;
            this.colorSlider2.BarOuterColor = Color.DarkRed;
            this.colorSlider2.BorderRoundRectSize = new Size(8, 8);
            this.colorSlider2.LargeChange = 5u;
            this.colorSlider2.Location = new Point(66, 69);
            this.colorSlider2.Name = "colorSlider2";
            this.colorSlider2.Size = new Size(205, 19);
            this.colorSlider2.SmallChange = 1u;
            this.colorSlider2.TabIndex = 71;
            this.colorSlider2.Text = "colorSlider2";
            this.colorSlider2.ThumbRoundRectSize = new Size(8, 8);
            this.colorSlider2.ThumbSize = 6;
            this.colorSlider2.Value = 10;
            this.colorSlider2.Scroll += new ScrollEventHandler(this.colorSlider2_Scroll);
            this.colorSlider2.MouseHover += new EventHandler(this.colorSlider2_MouseHover);
            this.colorSlider2.MouseMove += new MouseEventHandler(this.colorSlider2_MouseMove);
            this.colorSlider2.MouseUp += new MouseEventHandler(this.colorSlider2_MouseUp);
            // 
            // colorSlider1
            // 
            this.colorSlider1.BackColor = Color.Transparent;
            this.colorSlider1.BarInnerColor = Color.Chartreuse;
            this.colorSlider1.BarOuterColor = Color.DarkGreen;
            this.colorSlider1.BorderRoundRectSize = new Size(8, 8);
            this.colorSlider1.ElapsedInnerColor = Color.Red;
            this.colorSlider1.ElapsedOuterColor = Color.DarkRed;
            this.colorSlider1.LargeChange = 1u;
            this.colorSlider1.Location = new Point(66, 29);
            this.colorSlider1.Name = "colorSlider1";
            this.colorSlider1.Size = new Size(205, 19);
            this.colorSlider1.SmallChange = 1u;
            this.colorSlider1.TabIndex = 70;
            this.colorSlider1.Text = "colorSlider1";
            this.colorSlider1.ThumbRoundRectSize = new Size(8, 8);
            this.colorSlider1.ThumbSize = 6;
            this.colorSlider1.Value = 1;
            this.colorSlider1.Scroll += new ScrollEventHandler(this.colorSlider1_Scroll);
            this.colorSlider1.MouseHover += new EventHandler(this.colorSlider1_MouseHover);
            this.colorSlider1.MouseMove += new MouseEventHandler(this.colorSlider1_MouseMove);
            this.colorSlider1.MouseUp += new MouseEventHandler(this.colorSlider1_MouseUp);
            // 
            // label1
            // 
            this.label1.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = Color.DarkBlue;
            this.label1.Location = new Point(2, 15);
            this.label1.Name = "label1";
            this.label1.Size = new Size(64, 29);
            this.label1.TabIndex = 69;
            this.label1.Text = "Min";
            this.label1.TextAlign = ContentAlignment.BottomRight;
            // 
            // label2
            // 
            this.label2.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = Color.DarkBlue;
            this.label2.Location = new Point(0, 71);
            this.label2.Name = "label2";
            this.label2.Size = new Size(66, 33);
            this.label2.TabIndex = 68;
            this.label2.Text = "Max";
            this.label2.TextAlign = ContentAlignment.TopRight;
            // 
            // label4
            // 
            this.label4.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = Color.DarkBlue;
            this.label4.Location = new Point(211, 20);
            this.label4.Name = "label4";
            this.label4.Size = new Size(44, 29);
            this.label4.TabIndex = 68;
            this.label4.Text = "Status";
            this.label4.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            this.label3.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = Color.DarkBlue;
            this.label3.Location = new Point(8, 23);
            this.label3.Name = "label3";
            this.label3.Size = new Size(66, 26);
            this.label3.TabIndex = 66;
            this.label3.Text = "Name";
            this.label3.TextAlign = ContentAlignment.MiddleRight;
            // 
            // led1
            // 
            this.led1.BackColor = Color.Transparent;
            this.led1.BackgroundImage = ((Image)(resources.GetObject("led1.BackgroundImage")));
            this.led1.BackgroundImageLayout = ImageLayout.Stretch;
            this.led1.Location = new Point(258, 23);
            this.led1.Name = "led1";
            this.led1.Size = new Size(23, 23);
            this.led1.TabIndex = 65;
            // 
            // customTextBox1
            // 
            this.customTextBox1.AcceptsReturn = true;
            this.customTextBox1.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.customTextBox1.ForeColor = Color.DarkBlue;
            this.customTextBox1.Location = new Point(80, 25);
            this.customTextBox1.Name = "customTextBox1";
            this.customTextBox1.Size = new Size(122, 21);
            this.customTextBox1.TabIndex = 63;
            this.customTextBox1.KeyPress += new KeyPressEventHandler(this.customTextBox1_KeyPress);
            this.customTextBox1.LostFocus += new EventHandler(this.customTextBox1_LostFocus);
            // 
            // EdgeCountParams
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "EdgeCountParams";
            this.Size = new Size(302, 284);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((ISupportInitialize)(this.pictureBox3)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion designer
	}
	#endregion params view


}
