/*
 * Shows a small fixed window with the program's name and version and a button that closes it. The
 * name always comes from Application.ProductName. The title, the version caption and the button
 * text come from the LayoutEFbis.Labels.InfoWindow.culture resources when a culture is given,
 * either to the constructor or later through Culture.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Globalization;
using System.ComponentModel;

using DotNetSkin.SkinControls;

namespace LayoutEFbis
{
	/// <summary>
	/// The About box: the program's name and version.
	/// </summary>
	public class InfoWindow : Form
	{
		private CultureInfo culture;

		private IContainer components;
		private Label productLabel;
		private Label versionLabel;
		private SkinButton closeButton;

		public InfoWindow(CultureInfo culture, Form owner)
		{
			InitializeComponent();

			this.Owner = owner;
			productLabel.Text = Application.ProductName;

			// With no culture the designer texts stay in place.
			if(culture != null)
			{
				this.culture = culture;
				UpdateCulture();
			}
			else
				versionLabel.Text = "Version " + Application.ProductVersion;
		}

		private void UpdateCulture()
		{
			// Called off the UI thread, the method reruns itself on the window's thread through
			// Invoke, which waits until the labels are set.
			if(this.InvokeRequired)
			{
				UpdateCultureCallBack d = new UpdateCultureCallBack(this.UpdateCulture);
				this.Invoke(d);
			}
			else
			{
				ResourceManager resourceManager = new ResourceManager("LayoutEFbis.Labels.InfoWindow.culture", this.GetType().Assembly);

				this.SuspendLayout();
				this.Text = resourceManager.GetString("title", culture);
				// The version number is appended to the translated caption, so a caption Version
				// and a product version 1.2 give Version 1.2.
				versionLabel.Text = resourceManager.GetString("versionLabel", culture) + " " + Application.ProductVersion;
				closeButton.Text = resourceManager.GetString("closeButton", culture);
				this.ResumeLayout();
			}
		}

		public CultureInfo Culture
		{
			get { return culture; }
			set
			{
				culture = value;
				UpdateCulture();
			}
		}

		void closeButton_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.productLabel = new Label();
			this.versionLabel = new Label();
			this.closeButton = new SkinButton();
			this.SuspendLayout();

			this.productLabel.Font = new Font("Tahoma", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.productLabel.ForeColor = Color.DarkBlue;
			this.productLabel.Location = new Point(12, 12);
			this.productLabel.Name = "productLabel";
			this.productLabel.Size = new Size(280, 24);

			this.versionLabel.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.versionLabel.ForeColor = Color.DarkBlue;
			this.versionLabel.Location = new Point(12, 44);
			this.versionLabel.Name = "versionLabel";
			this.versionLabel.Size = new Size(280, 18);

			this.closeButton.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.closeButton.ForeColor = Color.DarkBlue;
			this.closeButton.Location = new Point(188, 76);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new Size(104, 21);
			this.closeButton.TabIndex = 0;
			this.closeButton.Text = "Close";
			this.closeButton.UseVisualStyleBackColor = true;
			this.closeButton.Click += new EventHandler(this.closeButton_Click);

			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.BackColor = Color.FromArgb(224, 235, 243);
			this.ClientSize = new Size(304, 108);
			this.Controls.AddRange(new Control[] { this.productLabel, this.versionLabel, this.closeButton });
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InfoWindow";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "About";
			this.ResumeLayout(false);
		}

		private delegate void UpdateCultureCallBack();
	}
}
