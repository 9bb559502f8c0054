namespace PelraLor
{
	using System;
	using System.Windows.Forms;
	using InspManagerDLL;
	using VisionToolLibrary5;

	/// <summary>
	/// Outputs step, standard view: one SingleOutputPane per output of the inspection (each the
	/// view of its output, so a choice there changes the output) and the image-saving mode.
	/// </summary>
	public class OutputsPane2 : VisionToolLibrary5.ControlPanel
	{
		/// <summary>
		/// Actions of the user events the main window handles (UserEventArgs._action): this pane
		/// raises SAVING_OPTIONS when the image-saving mode changes and OUTPUT4_MODE when the mode
		/// of the fourth output does.
		/// </summary>
		public enum EventAction
		{
			SAVING_OPTIONS,
			IN4_MODE,
			PASS_FAIL,
			OUTPUT4_MODE
		}

		private System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		private SVSInspection model;
		private bool _updating = false;
		private bool out4Enabled = true;
		private SingleOutputPane[] outputPanes = new SingleOutputPane[4];
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage[] outputPages = new System.Windows.Forms.TabPage[4];
		private System.Windows.Forms.TabPage tabPage5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ComboBox imageComboBox4;

		public OutputsPane2()
		{
			InitializeComponent();
		}

		#region						Public Methods

		/// <summary>
		/// Shows the output numbered from 1.
		/// </summary>
		public void SelectOutput(int output)
		{
			this.tabControl1.SelectedIndex = output - 1;
		}

		public void SelectImgSaving()
		{
			this.tabControl1.SelectedTab = this.tabPage5;
		}
		#endregion

		#region						Public properties

		public System.Globalization.CultureInfo Culture
		{
			set
			{
				this.culture = value;
				foreach (SingleOutputPane pane in outputPanes)
				{
					if (pane != null)
						pane.Culture = value;
				}
				UpdateCulture();
			}
			get
			{
				return this.culture;
			}
		}

		/// <summary>
		/// The inspection whose outputs and image saving are edited; each output gets a new pane
		/// as its view.
		/// </summary>
		public SVSInspection Model
		{
			get { return model; }
			set
			{
				model = value;
				if (model == null)
					return;
				for (int i = 0; i < outputPanes.Length; i++)
				{
					if (outputPanes[i] != null)
						outputPanes[i].Dispose();
					outputPanes[i] = new SingleOutputPane();
					outputPanes[i].Dock = System.Windows.Forms.DockStyle.Fill;
					outputPanes[i].Culture = culture;
					model.InspectionOutputParams[i].SetView(outputPanes[i], 0);
					outputPages[i].Controls.Add(outputPanes[i]);
				}
				outputPanes[3].ParamEvent += new ParamView.ParamEventHandler(output4_ParamEvent);
				outputPanes[3].Enabled = out4Enabled;
				_updating = true;
				this.imageComboBox4.Enabled = model.ImageSavingMode != null;
				int mode = model.ImageSavingMode == null ? -1 : (int)model.ImageSavingMode.Mode;
				this.imageComboBox4.SelectedIndex = mode < this.imageComboBox4.Items.Count ? mode : -1;
				_updating = false;
			}
		}

		/// <summary>
		/// The fourth output can be locked (its line then serves the external illuminator).
		/// </summary>
		public bool OUT4ENABLED
		{
			set
			{
				out4Enabled = value;
				if (outputPanes[3] != null)
					outputPanes[3].Enabled = value;
			}
			get { return out4Enabled; }
		}

		/// <summary>
		/// Locks every choice, e.g. while live images run.
		/// </summary>
		public bool ControlsEnabled
		{
			set { this.tabControl1.Enabled = value; }
			get { return this.tabControl1.Enabled; }
		}
		#endregion

		#region						Private methods

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			UpdateCulture();
		}

		private void UpdateCulture()
		{
			if (this.IsHandleCreated)
			{
				System.Resources.ResourceManager res_man = new System.Resources.ResourceManager("PelraLor.Labels.OutputsPane2.culture", this.GetType().Assembly);
				for (int i = 0; i < outputPages.Length; i++)
					outputPages[i].Text = res_man.GetString("label1" + (i + 1), this.culture);
				this.tabPage5.Text = res_man.GetString("label15", this.culture);
				this.label6.Text = res_man.GetString("label16", this.culture);
				// The items are replaced in place, so the selection stays.
				for (int i = 0; i < this.imageComboBox4.Items.Count; i++)
					this.imageComboBox4.Items[i] = res_man.GetString("imageComboBox4_item" + i, this.culture);
			}
		}

		private void output4_ParamEvent(object sender, ParamEventArgs re)
		{
			ActivateUserEvent(new UserEventArgs(0, (int)EventAction.OUTPUT4_MODE, null));
		}

		private void imageComboBox4_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!_updating && model != null && model.ImageSavingMode != null && this.imageComboBox4.SelectedIndex != -1)
			{
				model.ImageSavingMode.Mode = (IMG_SAVING_MODES)this.imageComboBox4.SelectedIndex;
				ActivateUserEvent(new UserEventArgs(0, (int)EventAction.SAVING_OPTIONS, null));
			}
		}

		private void InitializeComponent()
		{
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage5 = new System.Windows.Forms.TabPage();
			this.label6 = new System.Windows.Forms.Label();
			this.imageComboBox4 = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// tabControl1: one page per output, then image saving
			// 
			for (int i = 0; i < outputPages.Length; i++)
			{
				outputPages[i] = new System.Windows.Forms.TabPage("Output " + (i + 1));
				this.tabControl1.TabPages.Add(outputPages[i]);
			}
			this.tabPage5.Text = "Image saving";
			this.tabPage5.Controls.Add(this.label6);
			this.tabPage5.Controls.Add(this.imageComboBox4);
			this.tabControl1.TabPages.Add(this.tabPage5);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label6.Location = new System.Drawing.Point(8, 14);
			this.label6.Size = new System.Drawing.Size(100, 20);
			this.label6.Text = "Save images";
			// Items follow IMG_SAVING_MODES: off, all, on part detect, on part pass, on part fail.
			this.imageComboBox4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.imageComboBox4.Items.AddRange(new object[] { "None", "All", "On part detect", "On part pass", "On part fail" });
			this.imageComboBox4.Location = new System.Drawing.Point(110, 12);
			this.imageComboBox4.Size = new System.Drawing.Size(140, 21);
			this.imageComboBox4.Enabled = false;
			this.imageComboBox4.SelectedIndexChanged += new System.EventHandler(this.imageComboBox4_SelectedIndexChanged);
			// 
			// OutputsPane2
			// 
			this.Controls.Add(this.tabControl1);
			this.Name = "OutputsPane2";
			this.Size = new System.Drawing.Size(302, 284);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
