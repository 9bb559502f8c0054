using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace LayoutEFbis
{
	/// <summary>
	/// Window of a PDF manual. The PDF viewer it held is outside code that cannot be had, so this
	/// plain window keeps the file and its title and shows the file's name.
	/// </summary>
	public class PDFWindow : Form
	{
		private string pdfFile = "";

		private Label fileLabel;

		public PDFWindow()
		{
			InitializeComponent();
		}

		public string PDFFile
		{
			get { return pdfFile; }
			set
			{
				pdfFile = value;
				fileLabel.Text = Path.GetFileName(pdfFile);
			}
		}

		public string WindowTitle
		{
			get { return this.Text; }
			set { this.Text = value; }
		}

		private void InitializeComponent()
		{
			this.fileLabel = new Label();
			this.SuspendLayout();

			this.fileLabel.Dock = DockStyle.Fill;
			this.fileLabel.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.fileLabel.ForeColor = Color.DarkBlue;
			this.fileLabel.Name = "fileLabel";
			this.fileLabel.TextAlign = ContentAlignment.MiddleCenter;

			this.ClientSize = new Size(600, 400);
			this.Controls.Add(this.fileLabel);
			this.Name = "PDFWindow";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
		}
	}
}
