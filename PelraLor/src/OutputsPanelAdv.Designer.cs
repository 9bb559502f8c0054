namespace PelraLor
{
    partial class OutputsPanelAdv
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutputsPanelAdv));
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            gradientTab1 = new System.Windows.Forms.TabControl();
            tabPage1 = new System.Windows.Forms.TabPage();
            tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            panel2 = new System.Windows.Forms.Panel();
            noReadTextBox = new System.Windows.Forms.TextBox();
            noReadLabel = new System.Windows.Forms.Label();
            inspResGroupBox = new System.Windows.Forms.GroupBox();
            treeView1 = new System.Windows.Forms.TreeView();
            panel1 = new System.Windows.Forms.Panel();
            semicolonTextBox = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            tabPage2 = new System.Windows.Forms.TabPage();
            richTextBox2 = new System.Windows.Forms.RichTextBox();
            label3 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            richTextBox1 = new System.Windows.Forms.RichTextBox();
            tableLayoutPanel1.SuspendLayout();
            gradientTab1.SuspendLayout();
            tabPage1.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            panel2.SuspendLayout();
            inspResGroupBox.SuspendLayout();
            panel1.SuspendLayout();
            tabPage2.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(gradientTab1, 0, 0);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 284F));
            tableLayoutPanel1.Size = new System.Drawing.Size(302, 284);
            tableLayoutPanel1.TabIndex = 1;
            // 
            // gradientTab1
            // 
            gradientTab1.Controls.Add(tabPage1);
            gradientTab1.Controls.Add(tabPage2);
            gradientTab1.Dock = System.Windows.Forms.DockStyle.Fill;
            gradientTab1.Location = new System.Drawing.Point(3, 3);
            gradientTab1.Name = "gradientTab1";
            gradientTab1.SelectedIndex = 0;
            gradientTab1.Size = new System.Drawing.Size(296, 278);
            gradientTab1.TabIndex = 79;
            // 
            // tabPage1
            // 
            tabPage1.BackgroundImage = (System.Drawing.Image)resources.GetObject("tabPage1.BackgroundImage");
            tabPage1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            tabPage1.Controls.Add(tableLayoutPanel2);
            tabPage1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            tabPage1.Location = new System.Drawing.Point(4, 22);
            tabPage1.Margin = new System.Windows.Forms.Padding(0);
            tabPage1.Name = "tabPage1";
            tabPage1.Padding = new System.Windows.Forms.Padding(3);
            tabPage1.Size = new System.Drawing.Size(288, 252);
            tabPage1.TabIndex = 0;
            tabPage1.Text = "Data Formatting";
            tabPage1.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.BackColor = System.Drawing.Color.Transparent;
            tableLayoutPanel2.ColumnCount = 1;
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel2.Controls.Add(panel2, 0, 2);
            tableLayoutPanel2.Controls.Add(inspResGroupBox, 0, 0);
            tableLayoutPanel2.Controls.Add(panel1, 0, 1);
            tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel2.Location = new System.Drawing.Point(3, 3);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 3;
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            tableLayoutPanel2.Size = new System.Drawing.Size(282, 246);
            tableLayoutPanel2.TabIndex = 1;
            // 
            // panel2
            // 
            panel2.BackColor = System.Drawing.Color.FromArgb(224, 235, 243);
            panel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            panel2.Controls.Add(noReadTextBox);
            panel2.Controls.Add(noReadLabel);
            panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            panel2.Location = new System.Drawing.Point(3, 219);
            panel2.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(276, 27);
            panel2.TabIndex = 9;
            // 
            // noReadTextBox
            // 
            noReadTextBox.ForeColor = System.Drawing.Color.DarkBlue;
            noReadTextBox.Location = new System.Drawing.Point(137, 2);
            noReadTextBox.MaxLength = 255;
            noReadTextBox.Name = "noReadTextBox";
            noReadTextBox.Size = new System.Drawing.Size(126, 21);
            noReadTextBox.TabIndex = 18;
            noReadTextBox.WordWrap = false;
            noReadTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(noReadTextBox_KeyPress);
            noReadTextBox.MouseLeave += new System.EventHandler(noReadTextBox_Leave);
            // 
            // noReadLabel
            // 
            noReadLabel.AutoSize = true;
            noReadLabel.Location = new System.Drawing.Point(15, 5);
            noReadLabel.Name = "noReadLabel";
            noReadLabel.Size = new System.Drawing.Size(100, 13);
            noReadLabel.TabIndex = 19;
            noReadLabel.Text = "No Read Message: ";
            // 
            // inspResGroupBox
            // 
            inspResGroupBox.Controls.Add(treeView1);
            inspResGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            inspResGroupBox.ForeColor = System.Drawing.Color.DarkBlue;
            inspResGroupBox.Location = new System.Drawing.Point(0, 0);
            inspResGroupBox.Margin = new System.Windows.Forms.Padding(0);
            inspResGroupBox.Name = "inspResGroupBox";
            inspResGroupBox.Size = new System.Drawing.Size(282, 186);
            inspResGroupBox.TabIndex = 1;
            inspResGroupBox.TabStop = false;
            inspResGroupBox.Text = "Inspection Results";
            // 
            // treeView1
            // 
            treeView1.CheckBoxes = true;
            treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            treeView1.ForeColor = System.Drawing.Color.DarkBlue;
            treeView1.Location = new System.Drawing.Point(3, 17);
            treeView1.Name = "treeView1";
            treeView1.Size = new System.Drawing.Size(276, 166);
            treeView1.TabIndex = 0;
            treeView1.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(treeView1_AfterCheck);
            treeView1.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(treeView1_AfterCollapse);
            treeView1.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(treeView1_AfterExpand);
            treeView1.MouseLeave += new System.EventHandler(treeView1_MouseLeave);
            // 
            // panel1
            // 
            panel1.BackColor = System.Drawing.Color.FromArgb(224, 235, 243);
            panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            panel1.Controls.Add(semicolonTextBox);
            panel1.Controls.Add(label1);
            panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(3, 189);
            panel1.Margin = new System.Windows.Forms.Padding(3, 3, 3, 1);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(276, 26);
            panel1.TabIndex = 8;
            // 
            // semicolonTextBox
            // 
            semicolonTextBox.ForeColor = System.Drawing.Color.DarkBlue;
            semicolonTextBox.Location = new System.Drawing.Point(137, 2);
            semicolonTextBox.MaxLength = 1;
            semicolonTextBox.Name = "semicolonTextBox";
            semicolonTextBox.Size = new System.Drawing.Size(26, 21);
            semicolonTextBox.TabIndex = 18;
            semicolonTextBox.Text = "&";
            semicolonTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            semicolonTextBox.WordWrap = false;
            semicolonTextBox.MouseClick += new System.Windows.Forms.MouseEventHandler(semicolonTextBox_MouseClick);
            semicolonTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(semicolonTextBox_KeyPress);
            semicolonTextBox.MouseLeave += new System.EventHandler(semicolonTextBox_Leave);
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(15, 6);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(62, 13);
            label1.TabIndex = 19;
            label1.Text = "Separator: ";
            // 
            // tabPage2
            // 
            tabPage2.BackgroundImage = (System.Drawing.Image)resources.GetObject("tabPage2.BackgroundImage");
            tabPage2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            tabPage2.Controls.Add(richTextBox2);
            tabPage2.Controls.Add(label3);
            tabPage2.Controls.Add(label2);
            tabPage2.Controls.Add(richTextBox1);
            tabPage2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            tabPage2.Location = new System.Drawing.Point(4, 22);
            tabPage2.Margin = new System.Windows.Forms.Padding(0);
            tabPage2.Name = "tabPage2";
            tabPage2.Padding = new System.Windows.Forms.Padding(3);
            tabPage2.Size = new System.Drawing.Size(288, 252);
            tabPage2.TabIndex = 1;
            tabPage2.Text = "Output String Preview";
            tabPage2.UseVisualStyleBackColor = true;
            // 
            // richTextBox2
            // 
            richTextBox2.Font = new System.Drawing.Font("Tahoma", 8F);
            richTextBox2.ForeColor = System.Drawing.Color.DarkBlue;
            richTextBox2.Location = new System.Drawing.Point(3, 144);
            richTextBox2.Name = "richTextBox2";
            richTextBox2.Size = new System.Drawing.Size(282, 100);
            richTextBox2.TabIndex = 68;
            richTextBox2.Text = "";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            label3.ForeColor = System.Drawing.Color.DarkBlue;
            label3.Location = new System.Drawing.Point(6, 128);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(93, 13);
            label3.TabIndex = 67;
            label3.Text = "Serial interface";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            label2.ForeColor = System.Drawing.Color.DarkBlue;
            label2.Location = new System.Drawing.Point(6, 6);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(110, 13);
            label2.TabIndex = 66;
            label2.Text = "Ethernet interface";
            // 
            // richTextBox1
            // 
            richTextBox1.BackColor = System.Drawing.Color.WhiteSmoke;
            richTextBox1.Font = new System.Drawing.Font("Tahoma", 8F);
            richTextBox1.ForeColor = System.Drawing.Color.DarkBlue;
            richTextBox1.Location = new System.Drawing.Point(3, 25);
            richTextBox1.Name = "richTextBox1";
            richTextBox1.ReadOnly = true;
            richTextBox1.Size = new System.Drawing.Size(282, 100);
            richTextBox1.TabIndex = 65;
            richTextBox1.Text = " ";
            // 
            // OutputsPanelAdv
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            BackColor = System.Drawing.Color.FromArgb(224, 235, 243);
            Controls.Add(tableLayoutPanel1);
            Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            ForeColor = System.Drawing.Color.DarkBlue;
            Name = "OutputsPanelAdv";
            Size = new System.Drawing.Size(302, 284);
            tableLayoutPanel1.ResumeLayout(false);
            gradientTab1.ResumeLayout(false);
            tabPage1.ResumeLayout(false);
            tableLayoutPanel2.ResumeLayout(false);
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            inspResGroupBox.ResumeLayout(false);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            tabPage2.ResumeLayout(false);
            tabPage2.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox semicolonTextBox;
        private System.Windows.Forms.TabControl gradientTab1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.GroupBox inspResGroupBox;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TextBox noReadTextBox;
        private System.Windows.Forms.Label noReadLabel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RichTextBox richTextBox2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
    }
}
