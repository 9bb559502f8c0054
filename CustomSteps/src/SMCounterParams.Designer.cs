using System.Drawing;
using System.Windows.Forms;

namespace CustomSteps
{
    partial class SMCounterParams
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SMCounterParams));
            tableLayoutPanel1 = new TableLayoutPanel();
            tableLayoutPanel2 = new TableLayoutPanel();
            pictureBox3 = new PictureBox();
            skinButton1 = new DotNetSkin.SkinControls.SkinButton();
            groupBox1 = new GroupBox();
            label1 = new Label();
            label5 = new Label();
            colorSlider2 = new MyColorSlider();
            label20 = new Label();
            led1 = new Led();
            groupBox3 = new GroupBox();
            pictureBox1 = new PictureBox();
            progressEx2 = new ProgressEx.ProgressEx();
            label6 = new Label();
            colorSlider1 = new MyColorSlider();
            label2 = new Label();
            errorLabel = new Label();
            label3 = new Label();
            label4 = new Label();
            textBox1 = new TextBox();
            groupBox2 = new GroupBox();
            colorSlider5 = new MyColorSlider();
            label9 = new Label();
            label13 = new Label();
            label10 = new Label();
            label12 = new Label();
            label8 = new Label();
            label11 = new Label();
            progressExDS1 = new CustomDSControls.ProgressExDS();
            label7 = new Label();
            colorSlider4 = new MyColorSlider();
            tableLayoutPanel1.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBox3).BeginInit();
            groupBox1.SuspendLayout();
            groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            groupBox2.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 0, 1);
            tableLayoutPanel1.Controls.Add(groupBox1, 0, 0);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Margin = new Padding(0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 23F));
            tableLayoutPanel1.Size = new Size(302, 284);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.ColumnCount = 3;
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 26F));
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 89F));
            tableLayoutPanel2.Controls.Add(pictureBox3, 0, 0);
            tableLayoutPanel2.Controls.Add(skinButton1, 2, 0);
            tableLayoutPanel2.Dock = DockStyle.Fill;
            tableLayoutPanel2.Location = new Point(0, 261);
            tableLayoutPanel2.Margin = new Padding(0);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 1;
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel2.Size = new Size(302, 23);
            tableLayoutPanel2.TabIndex = 0;
            // 
            // pictureBox3
            // 
            pictureBox3.Dock = DockStyle.Fill;
            pictureBox3.Image = Properties.Resources.contour_counter_trans;
            pictureBox3.Location = new Point(0, 0);
            pictureBox3.Margin = new Padding(0);
            pictureBox3.Name = "pictureBox3";
            pictureBox3.Size = new Size(26, 23);
            pictureBox3.SizeMode = PictureBoxSizeMode.StretchImage;
            pictureBox3.TabIndex = 3;
            pictureBox3.TabStop = false;
            // 
            // skinButton1
            // 
            skinButton1.Dock = DockStyle.Fill;
            skinButton1.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            skinButton1.ForeColor = Color.DarkRed;
            skinButton1.Location = new Point(214, 1);
            skinButton1.Margin = new Padding(1);
            skinButton1.Name = "skinButton1";
            skinButton1.Size = new Size(87, 21);
            skinButton1.TabIndex = 0;
            skinButton1.Text = "Delete";
            skinButton1.UseVisualStyleBackColor = true;
            skinButton1.Click += skinButton1_Click;
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(label1);
            groupBox1.Controls.Add(label5);
            groupBox1.Controls.Add(colorSlider2);
            groupBox1.Controls.Add(label20);
            groupBox1.Controls.Add(led1);
            groupBox1.Controls.Add(groupBox3);
            groupBox1.Controls.Add(errorLabel);
            groupBox1.Controls.Add(label3);
            groupBox1.Controls.Add(label4);
            groupBox1.Controls.Add(textBox1);
            groupBox1.Controls.Add(groupBox2);
            groupBox1.Dock = DockStyle.Fill;
            groupBox1.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            groupBox1.ForeColor = Color.DarkBlue;
            groupBox1.Location = new Point(0, 0);
            groupBox1.Margin = new Padding(0);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(302, 261);
            groupBox1.TabIndex = 1;
            groupBox1.TabStop = false;
            groupBox1.Text = "Adv Contour Counter Parameters";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label1.ForeColor = Color.DarkBlue;
            label1.Location = new Point(90, 215);
            label1.Name = "label1";
            label1.Size = new Size(13, 13);
            label1.TabIndex = 113;
            label1.Text = "0";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.BackColor = Color.Transparent;
            label5.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label5.ForeColor = Color.DarkBlue;
            label5.Location = new Point(266, 216);
            label5.Name = "label5";
            label5.RightToLeft = RightToLeft.Yes;
            label5.Size = new Size(25, 13);
            label5.TabIndex = 114;
            label5.Text = "100";
            label5.TextAlign = ContentAlignment.TopRight;
            // 
            // colorSlider2
            // 
            colorSlider2.BackColor = Color.Transparent;
            colorSlider2.BarInnerColor = Color.Chartreuse;
            colorSlider2.BarOuterColor = Color.DarkGreen;
            colorSlider2.BorderRoundRectSize = new Size(8, 8);
            colorSlider2.ElapsedInnerColor = Color.Red;
            colorSlider2.ElapsedOuterColor = Color.DarkRed;
            colorSlider2.LargeChange = (uint)1L;
            colorSlider2.Location = new Point(90, 226);
            colorSlider2.Name = "colorSlider2";
            colorSlider2.Size = new Size(198, 19);
            colorSlider2.SmallChange = (uint)1L;
            colorSlider2.TabIndex = 91;
            colorSlider2.Text = "colorSlider2";
            colorSlider2.ThumbRoundRectSize = new Size(8, 8);
            colorSlider2.ThumbSize = 6;
            colorSlider2.Value = 1;
            colorSlider2.MouseHover += colorSlider2_MouseHover;
            colorSlider2.MouseMove += colorSlider2_MouseMove;
            colorSlider2.MouseUp += colorSlider2_MouseUp;
            // 
            // label20
            // 
            label20.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label20.ForeColor = Color.DarkBlue;
            label20.Location = new Point(9, 210);
            label20.Name = "label20";
            label20.Size = new Size(77, 44);
            label20.TabIndex = 112;
            label20.Text = "Min Object Distance";
            label20.TextAlign = ContentAlignment.MiddleRight;
            // 
            // led1
            // 
            led1.BackColor = Color.Transparent;
            led1.BackgroundImage = (Image)resources.GetObject("led1.BackgroundImage");
            led1.BackgroundImageLayout = ImageLayout.Stretch;
            led1.Location = new Point(249, 17);
            led1.Name = "led1";
            led1.Size = new Size(23, 23);
            led1.TabIndex = 60;
            // 
            // groupBox3
            // 
            groupBox3.BackColor = Color.Transparent;
            groupBox3.Controls.Add(pictureBox1);
            groupBox3.Controls.Add(progressEx2);
            groupBox3.Controls.Add(label6);
            groupBox3.Controls.Add(colorSlider1);
            groupBox3.Controls.Add(label2);
            groupBox3.ForeColor = Color.DarkBlue;
            groupBox3.Location = new Point(4, 41);
            groupBox3.Name = "groupBox3";
            groupBox3.Size = new Size(290, 71);
            groupBox3.TabIndex = 72;
            groupBox3.TabStop = false;
            groupBox3.Text = "Match score";
            // 
            // pictureBox1
            // 
            pictureBox1.BackColor = Color.Transparent;
            pictureBox1.BackgroundImage = (Image)resources.GetObject("pictureBox1.BackgroundImage");
            pictureBox1.BackgroundImageLayout = ImageLayout.Stretch;
            pictureBox1.Location = new Point(81, 13);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(209, 14);
            pictureBox1.TabIndex = 74;
            pictureBox1.TabStop = false;
            // 
            // progressEx2
            // 
            progressEx2.BackColor = Color.GhostWhite;
            progressEx2.BorderStyle = BorderStyle.Fixed3D;
            progressEx2.DrawingColor = Color.Red;
            progressEx2.Font = new Font("Tahoma", 6.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            progressEx2.Location = new Point(84, 47);
            progressEx2.Maximum = 100;
            progressEx2.Minimum = 0;
            progressEx2.Name = "progressEx2";
            progressEx2.PercentageMode = ProgressEx.ProgressEx.PercentageDrawingMode.WithPercentSign;
            progressEx2.Size = new Size(200, 18);
            progressEx2.Step = 1;
            progressEx2.TabIndex = 73;
            progressEx2.Value = 0;
            // 
            // label6
            // 
            label6.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label6.ForeColor = Color.DarkBlue;
            label6.Location = new Point(0, 49);
            label6.Name = "label6";
            label6.Size = new Size(81, 33);
            label6.TabIndex = 71;
            label6.Text = "Calculated";
            label6.TextAlign = ContentAlignment.TopRight;
            // 
            // colorSlider1
            // 
            colorSlider1.BackColor = Color.Transparent;
            colorSlider1.BarInnerColor = Color.Chartreuse;
            colorSlider1.BarOuterColor = Color.DarkGreen;
            colorSlider1.BarPenColor = Color.FromArgb(224, 235, 243);
            colorSlider1.BorderRoundRectSize = new Size(8, 8);
            colorSlider1.ElapsedInnerColor = Color.Red;
            colorSlider1.ElapsedOuterColor = Color.DarkRed;
            colorSlider1.LargeChange = (uint)1L;
            colorSlider1.Location = new Point(84, 25);
            colorSlider1.MouseWheelBarPartitions = 100;
            colorSlider1.Name = "colorSlider1";
            colorSlider1.RightToLeft = RightToLeft.No;
            colorSlider1.Size = new Size(200, 19);
            colorSlider1.SmallChange = (uint)1L;
            colorSlider1.TabIndex = 73;
            colorSlider1.Text = "colorSlider1";
            colorSlider1.ThumbRoundRectSize = new Size(8, 8);
            colorSlider1.ThumbSize = 6;
            colorSlider1.MouseHover += colorSlider1_MouseHover;
            colorSlider1.MouseMove += colorSlider1_MouseMove;
            colorSlider1.MouseUp += colorSlider1_MouseUp;
            // 
            // label2
            // 
            label2.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label2.ForeColor = Color.DarkBlue;
            label2.Location = new Point(1, 12);
            label2.Name = "label2";
            label2.Size = new Size(80, 28);
            label2.TabIndex = 70;
            label2.Text = "Expected";
            label2.TextAlign = ContentAlignment.BottomRight;
            // 
            // errorLabel
            // 
            errorLabel.AutoSize = true;
            errorLabel.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            errorLabel.ForeColor = Color.Red;
            errorLabel.Location = new Point(195, 21);
            errorLabel.Name = "errorLabel";
            errorLabel.Size = new Size(10, 13);
            errorLabel.TabIndex = 71;
            errorLabel.Text = "!";
            errorLabel.Visible = false;
            // 
            // label3
            // 
            label3.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label3.ForeColor = Color.DarkBlue;
            label3.Location = new Point(6, 17);
            label3.Name = "label3";
            label3.Size = new Size(41, 25);
            label3.TabIndex = 63;
            label3.Text = "Name";
            label3.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label4
            // 
            label4.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label4.ForeColor = Color.DarkBlue;
            label4.Location = new Point(203, 15);
            label4.Name = "label4";
            label4.Size = new Size(44, 26);
            label4.TabIndex = 62;
            label4.Text = "Status";
            label4.TextAlign = ContentAlignment.MiddleRight;
            // 
            // textBox1
            // 
            textBox1.AcceptsReturn = true;
            textBox1.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            textBox1.ForeColor = Color.DarkBlue;
            textBox1.Location = new Point(53, 17);
            textBox1.Name = "textBox1";
            textBox1.Size = new Size(140, 21);
            textBox1.TabIndex = 61;
            textBox1.KeyPress += textBox1_KeyPress;
            textBox1.LostFocus += textBox1_LostFocus;
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(colorSlider5);
            groupBox2.Controls.Add(label9);
            groupBox2.Controls.Add(label13);
            groupBox2.Controls.Add(label10);
            groupBox2.Controls.Add(label12);
            groupBox2.Controls.Add(label8);
            groupBox2.Controls.Add(label11);
            groupBox2.Controls.Add(progressExDS1);
            groupBox2.Controls.Add(label7);
            groupBox2.Controls.Add(colorSlider4);
            groupBox2.ForeColor = Color.DarkBlue;
            groupBox2.Location = new Point(4, 116);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(290, 92);
            groupBox2.TabIndex = 83;
            groupBox2.TabStop = false;
            groupBox2.Text = "Count Limits";
            // 
            // colorSlider5
            // 
            colorSlider5.BackColor = Color.Transparent;
            colorSlider5.BarInnerColor = Color.Chartreuse;
            colorSlider5.BarOuterColor = Color.DarkGreen;
            colorSlider5.BorderRoundRectSize = new Size(8, 8);
            colorSlider5.ElapsedInnerColor = Color.Red;
            colorSlider5.ElapsedOuterColor = Color.DarkRed;
            colorSlider5.LargeChange = (uint)1L;
            colorSlider5.Location = new Point(86, 20);
            colorSlider5.Name = "colorSlider5";
            colorSlider5.Size = new Size(198, 19);
            colorSlider5.SmallChange = (uint)1L;
            colorSlider5.TabIndex = 70;
            colorSlider5.Text = "colorSlider5";
            colorSlider5.ThumbRoundRectSize = new Size(8, 8);
            colorSlider5.ThumbSize = 6;
            colorSlider5.Value = 1;
            colorSlider5.Scroll += colorSlider5_Scroll;
            colorSlider5.MouseHover += colorSlider5_MouseHover;
            colorSlider5.MouseMove += colorSlider5_MouseMove;
            colorSlider5.MouseUp += colorSlider5_MouseUp;
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label9.ForeColor = Color.DarkBlue;
            label9.Location = new Point(79, 76);
            label9.Name = "label9";
            label9.Size = new Size(13, 13);
            label9.TabIndex = 87;
            label9.Text = "0";
            // 
            // label13
            // 
            label13.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label13.ForeColor = Color.DarkBlue;
            label13.Location = new Point(1, 65);
            label13.Name = "label13";
            label13.Size = new Size(81, 30);
            label13.TabIndex = 68;
            label13.Text = "Max";
            label13.TextAlign = ContentAlignment.TopRight;
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label10.ForeColor = Color.DarkBlue;
            label10.Location = new Point(83, 8);
            label10.Name = "label10";
            label10.Size = new Size(13, 13);
            label10.TabIndex = 86;
            label10.Text = "0";
            // 
            // label12
            // 
            label12.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label12.ForeColor = Color.DarkBlue;
            label12.Location = new Point(1, 12);
            label12.Name = "label12";
            label12.Size = new Size(81, 24);
            label12.TabIndex = 69;
            label12.Text = "Min";
            label12.TextAlign = ContentAlignment.BottomRight;
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.BackColor = Color.Transparent;
            label8.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label8.ForeColor = Color.DarkBlue;
            label8.Location = new Point(259, 9);
            label8.Name = "label8";
            label8.RightToLeft = RightToLeft.Yes;
            label8.Size = new Size(25, 13);
            label8.TabIndex = 88;
            label8.Text = "100";
            label8.TextAlign = ContentAlignment.TopRight;
            // 
            // label11
            // 
            label11.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label11.ForeColor = Color.DarkBlue;
            label11.Location = new Point(1, 36);
            label11.Name = "label11";
            label11.Size = new Size(81, 31);
            label11.TabIndex = 76;
            label11.Text = "Found";
            label11.TextAlign = ContentAlignment.MiddleRight;
            // 
            // progressExDS1
            // 
            progressExDS1.BackColor = Color.WhiteSmoke;
            progressExDS1.BorderStyle = BorderStyle.Fixed3D;
            progressExDS1.DrawingColor = Color.Chartreuse;
            progressExDS1.Location = new Point(86, 42);
            progressExDS1.Maximum = 101;
            progressExDS1.Minimum = 0;
            progressExDS1.Name = "progressExDS1";
            progressExDS1.PercentageMode = CustomDSControls.ProgressExDS.PercentageDrawingMode.WithPercentSign;
            progressExDS1.Size = new Size(198, 18);
            progressExDS1.Step = 1;
            progressExDS1.TabIndex = 90;
            progressExDS1.Value = 0;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.BackColor = Color.Transparent;
            label7.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label7.ForeColor = Color.DarkBlue;
            label7.Location = new Point(263, 76);
            label7.Name = "label7";
            label7.RightToLeft = RightToLeft.Yes;
            label7.Size = new Size(25, 13);
            label7.TabIndex = 89;
            label7.Text = "100";
            label7.TextAlign = ContentAlignment.TopRight;
            // 
            // colorSlider4
            // 
            colorSlider4.BackColor = Color.Transparent;
            colorSlider4.BarInnerColor = Color.Red;
            colorSlider4.BarOuterColor = Color.DarkRed;
            colorSlider4.BorderRoundRectSize = new Size(8, 8);
            colorSlider4.LargeChange = (uint)5L;
            colorSlider4.Location = new Point(86, 62);
            colorSlider4.Name = "colorSlider4";
            colorSlider4.Size = new Size(198, 19);
            colorSlider4.SmallChange = (uint)1L;
            colorSlider4.TabIndex = 71;
            colorSlider4.Text = "colorSlider4";
            colorSlider4.ThumbRoundRectSize = new Size(8, 8);
            colorSlider4.ThumbSize = 6;
            colorSlider4.Value = 10;
            colorSlider4.Scroll += colorSlider4_Scroll;
            colorSlider4.MouseHover += colorSlider4_MouseHover;
            colorSlider4.MouseMove += colorSlider4_MouseMove;
            colorSlider4.MouseUp += colorSlider4_MouseUp;
            // 
            // SMCounterParams
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            BackColor = Color.Transparent;
            Controls.Add(tableLayoutPanel1);
            Name = "SMCounterParams";
            Size = new Size(302, 284);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)pictureBox3).EndInit();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
        private DotNetSkin.SkinControls.SkinButton skinButton1;
        private GroupBox groupBox1;
        private Label label3;
        private Label label4;
        private TextBox textBox1;
        private Led led1;
        private ProgressEx.ProgressEx progressEx2;
        private Label label6;
        private Label label2;
        private MyColorSlider colorSlider1;
        private PictureBox pictureBox1;
        private PictureBox pictureBox3;
        private CustomDSControls.ProgressExDS progressExDS1;
        private Label label7;
        private Label label8;
        private Label label9;
        private Label label10;
        private Label label11;
        private MyColorSlider colorSlider4;
        private MyColorSlider colorSlider5;
        private Label label12;
        private Label label13;
        private Label errorLabel;
        private GroupBox groupBox3;
        private GroupBox groupBox2;
        private Label label1;
        private Label label5;
        private MyColorSlider colorSlider2;
        private Label label20;
    }
}
