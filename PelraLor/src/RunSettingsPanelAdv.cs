/*
 * Keeps four inspection settings in step with check boxes. The Model setter copies the model's
 * values into the boxes, and user clicks write back to the model and raise a user event. A shared
 * _updating flag stops the setter's own Checked changes from being sent back. Box labels are
 * localized only once the window handle exists.
 */
namespace PelraLor
{
	using System;
	using System.Windows.Forms;
	using InspManagerDLL;
	using VisionToolLibrary5;

	/// <summary>
	/// Run settings, expert view: the inspection's double buffering, windowing, teach mode and
	/// results mode, each a check box named as in the adjustable-flags labels.
	/// </summary>
	public class RunSettingsPanelAdv : VisionToolLibrary5.ControlPanel
	{
		/// <summary>
		/// Actions of the user events this panel raises (UserEventArgs._action), one per setting
		/// changed; the value is the new state.
		/// </summary>
		public enum EventAction
		{
			/// <summary>
			/// The order of these values is the index into checkBoxes and flagNames, and
			/// checkBox_CheckedChanged casts a box's index back to this enum.
			/// </summary>
			DOUBLE_BUFFERING,
			WINDOWING,
			TEACH_MODE,
			RESULTS_MODE
		}

		private System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		private SVSInspection model;
		/// <summary>
		/// This is true while the Model setter fills the boxes, so checkBox_CheckedChanged neither
		/// writes back to the model nor raises events.
		/// </summary>
		private bool _updating = false;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox[] checkBoxes = new System.Windows.Forms.CheckBox[4];
		private static readonly string[] flagNames = { "DoubleBuffering_Adjustable", "Windowing_Adjustable", "TeachMode_Adjustable", "ResultsMode_Adjustable" };

		public RunSettingsPanelAdv()
		{
			_viewType = 1;
			InitializeComponent();
		}

		#region						Public properties

		public System.Globalization.CultureInfo Culture
		{
			set
			{
				this.culture = value;
				UpdateCulture();
			}
			get
			{
				return this.culture;
			}
		}

		public SVSInspection Model
		{
			get { return model; }
			set
			{
				model = value;
				if (model == null)
					return;
				_updating = true;
				checkBoxes[(int)EventAction.DOUBLE_BUFFERING].Checked = model.DoubleBuffering;
				checkBoxes[(int)EventAction.WINDOWING].Checked = model.Windowing;
				// TeachMode and ResultsMode are integers, and only the value 1 ticks the box. For
				// example, 2 clears it, and a later click would then write 1 or 0.
				checkBoxes[(int)EventAction.TEACH_MODE].Checked = model.TeachMode == 1;
				checkBoxes[(int)EventAction.RESULTS_MODE].Checked = model.ResultsMode == 1;
				_updating = false;
			}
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
			// Until a handle exists the boxes keep their designer text, and OnHandleCreated runs
			// this again.
			if (this.IsHandleCreated)
			{
				System.Resources.ResourceManager res_man = new System.Resources.ResourceManager("PelraLor.Labels.AdjustableFlagsNames.culture", this.GetType().Assembly);
				for (int i = 0; i < checkBoxes.Length; i++)
					checkBoxes[i].Text = res_man.GetString(flagNames[i], this.culture);
			}
		}

		private void checkBox_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_updating || model == null)
				return;
			// For example, the third box gives index 2, which is TEACH_MODE.
			EventAction setting = (EventAction)Array.IndexOf(checkBoxes, sender);
			bool on = ((System.Windows.Forms.CheckBox)sender).Checked;
			switch (setting)
			{
				case EventAction.DOUBLE_BUFFERING:
					model.DoubleBuffering = on;
					break;
				case EventAction.WINDOWING:
					model.Windowing = on;
					break;
				case EventAction.TEACH_MODE:
					model.TeachMode = on ? 1 : 0;
					break;
				case EventAction.RESULTS_MODE:
					model.ResultsMode = on ? 1 : 0;
					break;
			}
			// This is raised only after the model holds the new value.
			ActivateUserEvent(new UserEventArgs(0, (int)setting, on));
		}

		/// <summary>
		/// A box's position in checkBoxes fixes which setting it drives, and the boxes are stacked
		/// 24 pixels apart.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox1.Text = "Run settings";
			string[] texts = { "Double Buffering", "Windowing", "Teach mode", "Use Results mode" };
			for (int i = 0; i < checkBoxes.Length; i++)
			{
				checkBoxes[i] = new System.Windows.Forms.CheckBox();
				checkBoxes[i].Location = new System.Drawing.Point(8, 20 + i * 24);
				checkBoxes[i].Size = new System.Drawing.Size(260, 20);
				checkBoxes[i].Text = texts[i];
				checkBoxes[i].CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
				this.groupBox1.Controls.Add(checkBoxes[i]);
			}
			// 
			// RunSettingsPanelAdv
			// 
			this.Controls.Add(this.groupBox1);
			this.Name = "RunSettingsPanelAdv";
			this.Size = new System.Drawing.Size(302, 284);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
