/*
 * Keeps a rolling pass/fail record of one inspection's results and draws it as a step trace under
 * two counters. Setting Model moves the InspectionEvent subscription to the new inspection,
 * refills the input list and clears the record. After that, each results or production event reads
 * the chosen input's result and appends it, and tool-pool changes refill the list. The counters
 * count every result since the last reset, so they can exceed the number of points drawn. Culture
 * reloads the texts from resources, and a null culture keeps the built-in English texts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;

using InspManagerDLL;
using VisionToolLibrary5;

namespace LayoutEFbis
{
	/// <summary>
	/// Statistics view of a run: for the input chosen (the whole inspection or one of its tools) it
	/// plots pass (up) or fail (down) of each result the inspection (Model) receives, the last
	/// MAX_POINTS of them, and counts passes and fails. Choosing an input raises UserEvent
	/// INPUT_SELECTED (0) with the tool as value (null for the inspection).
	/// </summary>
	public class DiagnosticView : UserControl
	{
		public const int INPUT_SELECTED = 0;
		public const int MAX_POINTS = 200;

		private CultureInfo culture;
		private SVSInspection model;
		/// <summary>
		/// Holds true for pass and false for fail, oldest first, never more than MAX_POINTS
		/// entries.
		/// </summary>
		private List<bool> points = new List<bool>();
		/// <summary>
		/// These totals are not trimmed when old points drop out: after 250 results since a reset,
		/// 200 points are drawn but the counters add up to 250.
		/// </summary>
		private int passCount;
		private int failCount;
		private string passText = "Pass";
		private string failText = "Fail";

		private Label inputLabel;
		private ComboBox inputComboBox;
		private Label countersLabel;
		private Panel graphPanel;

		public DiagnosticView(CultureInfo culture)
		{
			InitializeComponent();
			this.culture = culture;
			UpdateCulture();
		}

		private void UpdateCulture()
		{
			if(culture == null)
				return;
			ResourceManager resourceManager = new ResourceManager("LayoutEFbis.Labels.DiagnosticView.culture", this.GetType().Assembly);
			inputLabel.Text = resourceManager.GetString("inputLabel", culture);
			passText = resourceManager.GetString("passLabel", culture);
			failText = resourceManager.GetString("failLabel", culture);
			// Item 0 is always the inspection entry that FillInputs puts first, so it can be
			// renamed in place without changing the selection.
			if(inputComboBox.Items.Count > 0)
				inputComboBox.Items[0] = resourceManager.GetString("inspectionItem", culture);
			// The counter text embeds passText and failText, so it is rebuilt once they change.
			UpdateCounters();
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

		/// <summary>
		/// The inspection whose results are plotted.
		/// </summary>
		public SVSInspection Model
		{
			get { return model; }
			set
			{
				// A new delegate on the same method and target equals the one added earlier, so
				// this removes it and the old inspection stops feeding this view.
				if(model != null)
					model.InspectionEvent -= new SVSInspection.InspectionEventHandler(model_InspectionEvent);
				model = value;
				if(model != null)
					model.InspectionEvent += new SVSInspection.InspectionEventHandler(model_InspectionEvent);
				// Points are cleared after the refill so nothing from the previous inspection
				// stays in the graph or the counters.
				FillInputs();
				ResetGraphPoints();
			}
		}

		public bool EnableInputSelection
		{
			get { return inputComboBox.Enabled; }
			set { inputComboBox.Enabled = value; }
		}

		public void ResetGraphPoints()
		{
			points.Clear();
			passCount = failCount = 0;
			UpdateCounters();
			graphPanel.Invalidate();
		}

		/// <summary>
		/// The tool chosen, or null for the whole inspection.
		/// </summary>
		private LogicalTool SelectedTool
		{
			// Item 0 is a string, so the cast gives null for the inspection entry and also when
			// nothing is selected.
			get { return inputComboBox.SelectedItem as LogicalTool; }
		}

		private void FillInputs()
		{
			// The choice is saved before Clear, then found again by IndexOf. A tool no longer in
			// the pool gives -1, which Math.Max turns into 0, the inspection. Setting
			// SelectedIndex in code does not raise SelectionChangeCommitted, so a refill neither
			// resets points nor raises UserEvent.
			LogicalTool selected = SelectedTool;
			inputComboBox.Items.Clear();
			string inspection = "Inspection";
			if(culture != null)
				inspection = new ResourceManager("LayoutEFbis.Labels.DiagnosticView.culture", this.GetType().Assembly).GetString("inspectionItem", culture);
			inputComboBox.Items.Add(inspection);
			if(model != null)
			{
				foreach(LogicalTool tool in model.InspectionToolsPool)
					inputComboBox.Items.Add(tool);
			}
			int index = (selected != null) ? inputComboBox.Items.IndexOf(selected) : 0;
			inputComboBox.SelectedIndex = Math.Max(0, index);
		}

		private void AddPoint()
		{
			LogicalTool tool = SelectedTool;
			bool pass = (tool != null) ? tool.Result : model.CurExecutionResult;
			points.Add(pass);
			// The 201st result removes the first one, so the list stays at 200 and the trace
			// scrolls left.
			if(points.Count > MAX_POINTS)
				points.RemoveAt(0);
			if(pass)
				passCount++;
			else
				failCount++;
			UpdateCounters();
			graphPanel.Invalidate();
		}

		private void UpdateCounters()
		{
			countersLabel.Text = passText + ": " + passCount + "   " + failText + ": " + failCount;
		}

		/// <summary>
		/// Results come from the run's worker thread; the view takes them on its own.
		/// </summary>
		void model_InspectionEvent(object sender, InspectionEventArgs se)
		{
			// The handler posts itself with the same arguments to the control's thread without
			// waiting, then returns; the posted call runs with InvokeRequired false.
			if(this.InvokeRequired)
			{
				this.BeginInvoke(new SVSInspection.InspectionEventHandler(model_InspectionEvent), new object[] { sender, se });
				return;
			}
			if(se._eventType == InspectionChanged.ResultsMsg || se._eventType == InspectionChanged.ProdMsg)
				AddPoint();
			else if(se._eventType == InspectionChanged.ToolsPoolList)
				FillInputs();
		}

		void inputComboBox_SelectionChangeCommitted(object sender, EventArgs e)
		{
			ResetGraphPoints();
			ActivateUserEvent(new UserEventArgs(0, INPUT_SELECTED, SelectedTool));
		}

		void graphPanel_Paint(object sender, PaintEventArgs e)
		{
			Rectangle area = graphPanel.ClientRectangle;
			// Leaves an 8-pixel margin on each side; a panel 16 pixels wide or high or smaller has
			// nothing to draw.
			area.Inflate(-8, -8);
			if(area.Width <= 0 || area.Height <= 0)
				return;
			e.Graphics.DrawRectangle(Pens.LightGray, area);
			if(points.Count == 0)
				return;
			// The step depends on MAX_POINTS, not on the current count, so the trace grows from
			// the left and fills the width only at 200 points. For example, a width of 608 gives
			// 3.04 pixels per point.
			float step = (float)area.Width / MAX_POINTS;
			// Each result gives two points, a flat segment at the top for pass or at the bottom
			// for fail. DrawLines joins consecutive segments with vertical edges, and a single
			// result still yields the two points it needs.
			PointF[] line = new PointF[points.Count * 2];
			for(int i = 0; i < points.Count; i++)
			{
				float y = points[i] ? area.Top : area.Bottom;
				line[2 * i] = new PointF(area.Left + i * step, y);
				line[2 * i + 1] = new PointF(area.Left + (i + 1) * step, y);
			}
			e.Graphics.DrawLines(Pens.DarkBlue, line);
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

		/// <summary>
		/// Clearing Model removes the event subscription, so the inspection no longer holds this
		/// disposed control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
				this.Model = null;
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.inputLabel = new Label();
			this.inputComboBox = new ComboBox();
			this.countersLabel = new Label();
			this.graphPanel = new Panel();
			this.SuspendLayout();

			this.inputLabel.ForeColor = Color.DarkBlue;
			this.inputLabel.Location = new Point(8, 11);
			this.inputLabel.Name = "inputLabel";
			this.inputLabel.Size = new Size(60, 18);
			this.inputLabel.Text = "Input";

			this.inputComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.inputComboBox.DisplayMember = "ToolName";
			this.inputComboBox.Location = new Point(72, 8);
			this.inputComboBox.Name = "inputComboBox";
			this.inputComboBox.Size = new Size(180, 21);
			this.inputComboBox.SelectionChangeCommitted += new EventHandler(this.inputComboBox_SelectionChangeCommitted);

			this.countersLabel.ForeColor = Color.DarkBlue;
			this.countersLabel.Location = new Point(270, 11);
			this.countersLabel.Name = "countersLabel";
			this.countersLabel.Size = new Size(300, 18);

			this.graphPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.graphPanel.BackColor = Color.White;
			this.graphPanel.Location = new Point(8, 38);
			this.graphPanel.Name = "graphPanel";
			this.graphPanel.Size = new Size(624, 420);
			this.graphPanel.Paint += new PaintEventHandler(this.graphPanel_Paint);

			this.Controls.AddRange(new Control[] { this.inputLabel, this.inputComboBox, this.countersLabel, this.graphPanel });
			this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.Name = "DiagnosticView";
			this.Size = new Size(640, 466);
			this.ResumeLayout(false);
		}
	}
}
