/*
 * Shows a small dialog in which the user picks between seeking a sensor and connecting to a known
 * address, and reports the choice to listeners through UserEvent as a SENSOR_TO_CONNECT event. The
 * OK button sends CAM_SEEK, or CAM_CONNECT with the address held in IPText, while Cancel and
 * closing the form send CAM_CANCEL. Captions are read from a localized resource set whenever
 * Culture is set, and setting IPText rewrites only the second option's caption. The form starts
 * hidden, so the caller must show it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Globalization;
using System.ComponentModel;

using DotNetSkin.SkinControls;
using VisionToolLibrary5;

namespace LayoutEFbis
{
	public class ConnectWindow : Form
	{	
		/// <summary>
		/// Null when the parameterless constructor is used; ResourceManager.GetString then falls
		/// back to the current UI culture.
		/// </summary>
		private CultureInfo culture;
		private string ipText = "";
		
		private IContainer components;
		private SkinRadioButton skinRadioButton1;
		private SkinRadioButton skinRadioButton2;
		private SkinButton skinButton1;
		private SkinButton skinButton2;
		private PictureBox pictureBox1;
		
		public ConnectWindow()
		{
			InitializeComponent();
			this.Visible = false;
		}

		public ConnectWindow(CultureInfo culture, Form owner)
		{
			InitializeComponent();
			
			this.Owner = owner;
			
			if(culture != null)
			{
				this.culture = culture;
				UpdateCulture();
			}
			
			this.Visible = false;
		}
		
		/// <summary>
		/// Can be reached from any thread through the Culture setter, so it re-enters itself on the
		/// UI thread through Invoke before touching controls.
		/// </summary>
		private void UpdateCulture()
		{
			if(this.InvokeRequired)
			{
				UpdateCultureCallBack d = new UpdateCultureCallBack(this.UpdateCulture);
				this.Invoke(d);
			}
			else
			{	
				ResourceManager resourceManager = new ResourceManager("LayoutEFbis.Labels.ConnectWindow.culture", this.GetType().Assembly);
			
				this.SuspendLayout();
			
				this.Text = resourceManager.GetString("title", culture);
				
				skinRadioButton1.Text = resourceManager.GetString("skinRadioButton1", culture);
				skinRadioButton2.Text = resourceManager.GetString("skinRadioButton2", culture);
				skinButton1.Text = resourceManager.GetString("skinButton1", culture);
				skinButton2.Text = resourceManager.GetString("skinButton2", culture);
				
				this.ResumeLayout();
			}
		}
		
		/// <summary>
		/// Rebuilds the caption from the resource string each time instead of appending to the
		/// current text, so setting IPText twice shows only the latest address.
		/// </summary>
		private void UpdateLabel()
		{
			if(skinRadioButton2.InvokeRequired)
			{
				UpdateLabelCallBack d = new UpdateLabelCallBack(this.UpdateLabel);
				this.Invoke(d);
			}
			else
			{	
				ResourceManager resourceManager = new ResourceManager("LayoutEFbis.Labels.ConnectWindow.culture", this.GetType().Assembly);
			
				this.SuspendLayout();
	
				skinRadioButton2.Text = resourceManager.GetString("skinRadioButton2", culture) + " " + ipText;
				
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

		public string IPText
		{
		  get { return ipText; }
		  set 
		  { 
		  	ipText = value;
		  	UpdateLabel(); 
		  }
		}
		
		/// <summary>
		/// If neither option is checked, no event is raised.
		/// </summary>
		void skinButton1_Click(object sender, EventArgs e)
		{		
			if(skinRadioButton1.Checked)
			{
				ActivateUserEvent(new UserEventArgs((int)UserEvents.SENSOR_TO_CONNECT, (int)complementary_user_events.CAM_SEEK, null));
			}
			else if(skinRadioButton2.Checked)
			{
				ActivateUserEvent(new UserEventArgs((int)UserEvents.SENSOR_TO_CONNECT, (int)complementary_user_events.CAM_CONNECT, ipText));
			}
		}
		
		void skinButton2_Click(object sender, EventArgs e)
		{
			ActivateUserEvent(new UserEventArgs((int)UserEvents.SENSOR_TO_CONNECT, (int)complementary_user_events.CAM_CANCEL, null));
		}
		
		/// <summary>
		/// Runs for every close of the form, so listeners get CAM_CANCEL even when the close was
		/// not started by the Cancel button.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{	
            ActivateUserEvent(new UserEventArgs((int)UserEvents.SENSOR_TO_CONNECT, (int)complementary_user_events.CAM_CANCEL, null));
			base.OnClosing(e);
		}
		
		public delegate void UserEventHandler(object sender, UserEventArgs se);

        public event UserEventHandler UserEvent;

        public virtual void ActivateUserEvent(UserEventArgs eventArgs)
        {
            if (UserEvent != null)
            {
                UserEvent(this, eventArgs);
            }
        }
		
		void ConnectWindow_Load(object sender, EventArgs e)
		{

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
			this.skinRadioButton1 = new SkinRadioButton();
			this.skinRadioButton2 = new SkinRadioButton();
			this.skinButton1 = new SkinButton();
			this.skinButton2 = new SkinButton();
			this.pictureBox1 = new PictureBox();
			((ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			
			this.skinRadioButton1.BackColor = Color.Transparent;
			this.skinRadioButton1.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.skinRadioButton1.ForeColor = Color.DarkBlue;
			this.skinRadioButton1.Location = new Point(109, 38);
			this.skinRadioButton1.Name = "skinRadioButton1";
			this.skinRadioButton1.Size = new Size(201, 18);
			this.skinRadioButton1.TabIndex = 0;
			this.skinRadioButton1.TabStop = true;
			this.skinRadioButton1.Text = "Find SVS";
			this.skinRadioButton1.UseVisualStyleBackColor = true;
			
			this.skinRadioButton2.BackColor = Color.Transparent;
			this.skinRadioButton2.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.skinRadioButton2.ForeColor = Color.DarkBlue;
			this.skinRadioButton2.Location = new Point(108, 62);
			this.skinRadioButton2.Name = "skinRadioButton2";
			this.skinRadioButton2.Size = new Size(202, 18);
			this.skinRadioButton2.TabIndex = 1;
			this.skinRadioButton2.TabStop = true;
			this.skinRadioButton2.Text = "Connect to ";
			this.skinRadioButton2.UseVisualStyleBackColor = true;
			
			this.skinButton1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.skinButton1.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.skinButton1.ForeColor = Color.DarkBlue;
			this.skinButton1.Location = new Point(10, 163);
			this.skinButton1.Name = "skinButton1";
			this.skinButton1.Size = new Size(104, 19);
			this.skinButton1.TabIndex = 2;
			this.skinButton1.Text = "OK";
			this.skinButton1.UseVisualStyleBackColor = true;
			this.skinButton1.Click += new EventHandler(this.skinButton1_Click);
			
			this.skinButton2.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.skinButton2.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.skinButton2.ForeColor = Color.DarkBlue;
			this.skinButton2.Location = new Point(203, 163);
			this.skinButton2.Name = "skinButton2";
			this.skinButton2.Size = new Size(107, 19);
			this.skinButton2.TabIndex = 3;
			this.skinButton2.Text = "Cancel";
			this.skinButton2.UseVisualStyleBackColor = true;
			this.skinButton2.Click += new EventHandler(this.skinButton2_Click);
			
			this.pictureBox1.BackgroundImageLayout = ImageLayout.Center;
			this.pictureBox1.Image = LayoutEFbis.Properties.Resources.profiloVS;
			this.pictureBox1.Location = new Point(10, 11);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new Size(85, 89);
			this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
			this.pictureBox1.TabIndex = 5;
			this.pictureBox1.TabStop = false;
			
			this.AllowDrop = true;
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.AutoValidate = AutoValidate.EnableAllowFocusChange;
			this.BackColor = Color.FromArgb(224, 235, 243);
			this.ClientSize = new Size(322, 188);
			this.ControlBox = false;
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.skinButton2);
			this.Controls.Add(this.skinButton1);
			this.Controls.Add(this.skinRadioButton2);
			this.Controls.Add(this.skinRadioButton1);
			this.DoubleBuffered = true;
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConnectWindow";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = SizeGripStyle.Hide;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Connection mode selection";
			this.Load += new EventHandler(this.ConnectWindow_Load);
			((ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
		}
		
		private delegate void UpdateCultureCallBack();
		private delegate void UpdateLabelCallBack();
	}
}
