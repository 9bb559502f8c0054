using System;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel;

using VisionToolLibrary5;
using VisionToolLibrary5.LogicalToolsPanel;
using WPFResourceLibrary.Shared;
using LayoutEFbis.Labels;

namespace LayoutEFbis
{
	/// <summary>
	/// The logic panel: a list of the logical tools (AND ... MAJORITY) over the logic diagram, 006's
	/// OutputPanelContainer, which shows every tool, output and image saving of the inspection with
	/// their connections. After a logical tool is picked from the list, a click on the diagram raises
	/// UserEvent with the tool type's name as value (e.g. "AND") and the click's position, for the
	/// host to add the tool there.
	/// The diagram is WPF; it is made when first needed and held as a Control, so the panel loads
	/// where WPF is missing.
	/// </summary>
	public class LogicalToolContainer : UserControl
	{
		private CultureInfo culture;
		private bool moveEnabled = true;

		private IContainer components;
		private Label label1;
		private ComboBox logicalToolComboBox;
		private Label label2;
		private Panel diagramPanel;
		private Control diagram;

		public LogicalToolContainer()
		{
			InitializeComponent();
		}

		private void UpdateCulture()
		{
			LogicalToolContainer_culture.Culture = culture;

			this.SuspendLayout();
			label1.Text = LogicalToolContainer_culture.label1;
			label2.Text = LogicalToolContainer_culture.label2;
			int index = logicalToolComboBox.SelectedIndex;
			logicalToolComboBox.Items.Clear();
			logicalToolComboBox.Items.AddRange(new object[] {
				LogicalToolContainer_culture.item0, LogicalToolContainer_culture.item1,
				LogicalToolContainer_culture.item2, LogicalToolContainer_culture.item3,
				LogicalToolContainer_culture.item4, LogicalToolContainer_culture.item5,
				LogicalToolContainer_culture.item6, LogicalToolContainer_culture.item7 });
			logicalToolComboBox.SelectedIndex = index;
			this.ResumeLayout();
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

		public bool LogicalToolSelectionEnabled
		{
			get { return logicalToolComboBox.Enabled; }
			set { logicalToolComboBox.Enabled = value; }
		}

		/// <summary>
		/// Whether the boxes on the diagram can be dragged.
		/// </summary>
		public bool MoveEnabled
		{
			get { return moveEnabled; }
			set
			{
				moveEnabled = value;
				if(diagram != null)
					SetDiagramMoveEnabled();
			}
		}

		/// <summary>
		/// No logical tool picked: the next click on the diagram places nothing.
		/// </summary>
		public void ResetLogicalToolComboBoxIndex()
		{
			logicalToolComboBox.SelectedIndex = -1;
			if(diagram != null)
				ArmDiagram(null);
		}

		public void AddTool(LogicalTool tool)
		{
			Diagram.AddTool(tool);
		}

		/// <summary>
		/// Moves a tool's box to the column of its level.
		/// </summary>
		public void SetXPos(LogicalTool tool)
		{
			Diagram.SetXPos(tool);
		}

		/// <summary>
		/// Empties the diagram.
		/// </summary>
		public void Reset()
		{
			if(diagram != null)
				ResetDiagram();
		}

		/// <summary>
		/// A shown diagram draws the connections it holds.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if(this.Visible && diagram != null)
				ActivateDiagram();
		}

		/// <summary>
		/// The logical tool picked, as its tool type name, or null.
		/// </summary>
		private string SelectedToolName
		{
			get
			{
				if(logicalToolComboBox.SelectedIndex < 0)
					return null;
				// The list shows each tool by its name in the language in use; the resources take
				// that name back to the tool type's name (e.g. MAYORÍA to MAJORITY).
				string shown = (string)logicalToolComboBox.SelectedItem;
				string name = LogicalToolContainer_culture.ResourceManager.GetString(shown, culture);
				return name != null ? name : shown;
			}
		}

		void logicalToolComboBox_SelectionChangeCommitted(object sender, EventArgs e)
		{
			string name = SelectedToolName;
			if(name != null)
				ArmDiagram(name);
		}

		void diagram_ToolPlaced(string toolName, int x, int y)
		{
			ResetLogicalToolComboBoxIndex();
			ActivateUserEvent(new UserEventArgs(0, 0, toolName), new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
		}

		public delegate void UserEventHandler(object sender, UserEventArgs se, MouseEventArgs mouseArgs);

		public event UserEventHandler UserEvent;

		public virtual void ActivateUserEvent(UserEventArgs eventArgs, MouseEventArgs mouseArgs)
		{
			if (UserEvent != null)
			{
				UserEvent(this, eventArgs, mouseArgs);
			}
		}

		// The methods below use the WPF diagram.

		private LogicDiagram Diagram
		{
			get
			{
				if(diagram == null)
				{
					LogicDiagram logicDiagram = new LogicDiagram();
					logicDiagram.Dock = DockStyle.Fill;
					logicDiagram.MoveEnabled = moveEnabled;
					logicDiagram.ToolPlaced += new LogicDiagram.ToolPlacedHandler(diagram_ToolPlaced);
					diagramPanel.Controls.Add(logicDiagram);
					diagram = logicDiagram;
				}
				return (LogicDiagram)diagram;
			}
		}

		private void SetDiagramMoveEnabled()
		{
			Diagram.MoveEnabled = moveEnabled;
		}

		private void ResetDiagram()
		{
			Diagram.Reset();
		}

		private void ActivateDiagram()
		{
			Diagram.Activated();
		}

		private void ArmDiagram(string toolName)
		{
			Diagram.Arm(toolName);
		}

		/// <summary>
		/// The logic diagram, told to place a logical tool at the next click on its canvas.
		/// </summary>
		private class LogicDiagram : OutputPanelContainer
		{
			private string armedToolName;

			public delegate void ToolPlacedHandler(string toolName, int x, int y);

			public event ToolPlacedHandler ToolPlaced;

			public LogicDiagram()
			{
				canvas.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(canvas_MouseLeftButtonDown);
			}

			/// <summary>
			/// Null disarms.
			/// </summary>
			public void Arm(string toolName)
			{
				armedToolName = toolName;
				if(toolName == null)
					SetCursorTypeOnCanvas(null);
				else
					SetCursorTypeOnCanvas((ToolType)Enum.Parse(typeof(ToolType), toolName));
			}

			private void canvas_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
			{
				if(armedToolName == null)
					return;
				string toolName = armedToolName;
				Arm(null);
				System.Windows.Point position = e.GetPosition(canvas);
				if(ToolPlaced != null)
					ToolPlaced(toolName, (int)position.X, (int)position.Y);
			}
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
			this.label1 = new Label();
			this.logicalToolComboBox = new ComboBox();
			this.label2 = new Label();
			this.diagramPanel = new Panel();
			this.SuspendLayout();

			this.label1.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.label1.ForeColor = Color.DarkBlue;
			this.label1.Location = new Point(6, 9);
			this.label1.Name = "label1";
			this.label1.Size = new Size(100, 18);
			this.label1.Text = "Logical tools";

			this.logicalToolComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.logicalToolComboBox.Items.AddRange(new object[] { "AND", "OR", "NOT", "NAND", "NOR", "XOR", "XNOR", "MAJORITY" });
			this.logicalToolComboBox.Location = new Point(110, 6);
			this.logicalToolComboBox.Name = "logicalToolComboBox";
			this.logicalToolComboBox.Size = new Size(130, 21);
			this.logicalToolComboBox.TabIndex = 0;
			this.logicalToolComboBox.SelectionChangeCommitted += new EventHandler(this.logicalToolComboBox_SelectionChangeCommitted);

			this.label2.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.label2.ForeColor = Color.DarkBlue;
			this.label2.Location = new Point(250, 9);
			this.label2.Name = "label2";
			this.label2.Size = new Size(380, 18);
			this.label2.Text = "Pick a logical tool, then click on the diagram where it goes.";

			this.diagramPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.diagramPanel.Location = new Point(0, 34);
			this.diagramPanel.Name = "diagramPanel";
			this.diagramPanel.Size = new Size(640, 446);

			this.BackColor = Color.WhiteSmoke;
			this.Controls.AddRange(new Control[] { this.label1, this.logicalToolComboBox, this.label2, this.diagramPanel });
			this.Name = "LogicalToolContainer";
			this.Size = new Size(640, 480);
			this.ResumeLayout(false);
		}
	}
}
