/*
 * Hosts panels supplied by the main window in three stacked regions, each under a caption strip: a
 * scrolling control panel area, the inspection explorer area and a web browser for help. Callers
 * swap panels through properties that empty an area before docking the new control into it, and
 * the two toggle buttons on the top caption keep their checked state by hand and report clicks
 * through UserEvent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using VisionToolLibrary5;

namespace LayoutEFbis
{
	/// <summary>
	/// The main window's side area, split in three: the control panel (the settings of the step or
	/// tool in use) with its standard / expert buttons, the inspection explorer (JobPanel) and the
	/// help page (WebBrowserURI). Pressing a view button selects it (ButtonSelected 0 standard,
	/// 1 expert) and raises UserEvent with action SPLITEVENT and the button as value.
	/// </summary>
	public class Splitter221 : UserControl
	{
		public const int SPLITEVENT = 0;
		public const int BUTTON_STD = 0;
		public const int BUTTON_EXP = 1;

		private Control controlPanel;
		private Control jobPanel;
		private string webBrowserURI = "";
		/// <summary>
		/// Kept apart from the buttons' Visible, which reads false whenever this control or a
		/// parent is hidden, so the getter returns what was last set.
		/// </summary>
		private bool buttonsVisible;

		private IContainer components;
		private SplitContainer splitContainer1;
		private SplitContainer splitContainer2;
		private CustomLabel2 controlPanelLabel;
		private RadioButton stdButton;
		private RadioButton expButton;
		private Panel controlPanelArea;
		private CustomLabel2 jobPanelLabel;
		private Panel jobPanelArea;
		private CustomLabel2 helpPanelLabel;
		private WebBrowser webBrowser1;

		public Splitter221()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The panel shown in the control panel area, filling it but never smaller than its own
		/// size: the area scrolls to the rest. Null empties the area.
		/// </summary>
		public Control ControlPanel
		{
			get { return controlPanel; }
			set
			{
				if(controlPanel == value)
					return;
				// Clear only detaches the old panel; it is not disposed here, so it stays the
				// caller's to reuse or dispose.
				controlPanelArea.Controls.Clear();
				controlPanel = value;
				// Read before Dock fills the area and resizes the panel: a 280 by 500 panel in the
				// 300 by 374 area is still laid out 500 pixels tall, and the area scrolls to the
				// last 126.
				controlPanelArea.AutoScrollMinSize = (controlPanel != null) ? controlPanel.Size : Size.Empty;
				if(controlPanel != null)
				{
					controlPanel.Dock = DockStyle.Fill;
					controlPanelArea.Controls.Add(controlPanel);
				}
			}
		}

		/// <summary>
		/// The inspection explorer.
		/// </summary>
		public Control JobPanel
		{
			get { return jobPanel; }
			set
			{
				if(jobPanel == value)
					return;
				jobPanelArea.Controls.Clear();
				jobPanel = value;
				if(jobPanel != null)
				{
					jobPanel.Dock = DockStyle.Fill;
					jobPanelArea.Controls.Add(jobPanel);
				}
			}
		}

		/// <summary>
		/// The view button pressed: BUTTON_STD or BUTTON_EXP.
		/// </summary>
		public int ButtonSelected
		{
			get { return expButton.Checked ? BUTTON_EXP : BUTTON_STD; }
			set
			{
				// Both buttons are set because AutoCheck is off: they never check themselves nor
				// clear each other. Any value but BUTTON_EXP, such as 5, selects standard.
				expButton.Checked = (value == BUTTON_EXP);
				stdButton.Checked = (value != BUTTON_EXP);
			}
		}

		public bool ButtonsVisible
		{
			get { return buttonsVisible; }
			set { buttonsVisible = stdButton.Visible = expButton.Visible = value; }
		}

		/// <summary>
		/// The help page shown.
		/// </summary>
		public string WebBrowserURI
		{
			get { return webBrowserURI; }
			set
			{
				webBrowserURI = value;
				// Null or empty keeps the last page on show, though the getter then returns the
				// new value.
				if(!String.IsNullOrEmpty(webBrowserURI))
					webBrowser1.Navigate(webBrowserURI);
			}
		}

		public string Label
		{
			get { return controlPanelLabel.Etichetta; }
			set { controlPanelLabel.Etichetta = value; }
		}

		public string StdLabel
		{
			get { return stdButton.Text; }
			set { stdButton.Text = value; }
		}

		public string ExpLabel
		{
			get { return expButton.Text; }
			set { expButton.Text = value; }
		}

		public string IExpLabel
		{
			get { return jobPanelLabel.Etichetta; }
			set { jobPanelLabel.Etichetta = value; }
		}

		public string HelpPanelLabel
		{
			get { return helpPanelLabel.Etichetta; }
			set { helpPanelLabel.Etichetta = value; }
		}

		/// <summary>
		/// Back to the start: no control panel nor inspection explorer, the view buttons hidden and
		/// standard selected.
		/// </summary>
		public void Reset()
		{
			ControlPanel = null;
			JobPanel = null;
			ButtonsVisible = false;
			ButtonSelected = BUTTON_STD;
		}

		void viewButton_Click(object sender, EventArgs e)
		{
			// The clicked button is checked through ButtonSelected first, so the value raised is
			// already 0 or 1 and matches the getter.
			ButtonSelected = (sender == expButton) ? BUTTON_EXP : BUTTON_STD;
			ActivateUserEvent(new UserEventArgs(0, SPLITEVENT, ButtonSelected));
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

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private static RadioButton NewViewButton(string name, string text)
		{
			RadioButton button = new RadioButton();
			button.Appearance = Appearance.Button;
			// Off so a click does not toggle the button itself; viewButton_Click decides the
			// checked state.
			button.AutoCheck = false;
			button.Dock = DockStyle.Right;
			button.Name = name;
			button.Size = new Size(70, 20);
			button.Text = text;
			button.TextAlign = ContentAlignment.MiddleCenter;
			button.Visible = false;
			return button;
		}

		/// <summary>
		/// Each area is added to its panel before its Top-docked caption: docking lays out the
		/// last-added control first, so the caption takes the top strip and the Fill area gets the
		/// rest. The control panel gets 396 of the 700 pixels, and splitContainer2 splits what is
		/// left, giving 150 to the explorer.
		/// </summary>
		private void InitializeComponent()
		{
			this.splitContainer1 = new SplitContainer();
			this.splitContainer2 = new SplitContainer();
			this.controlPanelLabel = new CustomLabel2();
			this.stdButton = NewViewButton("stdButton", "Standard");
			this.expButton = NewViewButton("expButton", "Expert");
			this.controlPanelArea = new Panel();
			this.jobPanelLabel = new CustomLabel2();
			this.jobPanelArea = new Panel();
			this.helpPanelLabel = new CustomLabel2();
			this.webBrowser1 = new WebBrowser();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.splitContainer2.Panel1.SuspendLayout();
			this.splitContainer2.Panel2.SuspendLayout();
			this.splitContainer2.SuspendLayout();
			this.SuspendLayout();

			this.stdButton.Checked = true;
			this.stdButton.Click += new EventHandler(this.viewButton_Click);
			this.expButton.Click += new EventHandler(this.viewButton_Click);

			this.controlPanelLabel.Controls.Add(this.stdButton);
			this.controlPanelLabel.Controls.Add(this.expButton);
			this.controlPanelLabel.Dock = DockStyle.Top;
			this.controlPanelLabel.Name = "controlPanelLabel";
			this.controlPanelLabel.Size = new Size(300, 22);
			this.controlPanelLabel.Text = "Control panel";

			this.controlPanelArea.AutoScroll = true;
			this.controlPanelArea.Dock = DockStyle.Fill;
			this.controlPanelArea.Name = "controlPanelArea";

			this.jobPanelLabel.Dock = DockStyle.Top;
			this.jobPanelLabel.Name = "jobPanelLabel";
			this.jobPanelLabel.Size = new Size(300, 22);
			this.jobPanelLabel.Text = "Inspection explorer";

			this.jobPanelArea.Dock = DockStyle.Fill;
			this.jobPanelArea.Name = "jobPanelArea";

			this.helpPanelLabel.Dock = DockStyle.Top;
			this.helpPanelLabel.Name = "helpPanelLabel";
			this.helpPanelLabel.Size = new Size(300, 22);
			this.helpPanelLabel.Text = "Help";

			this.webBrowser1.Dock = DockStyle.Fill;
			this.webBrowser1.Name = "webBrowser1";

			this.splitContainer2.Dock = DockStyle.Fill;
			this.splitContainer2.Name = "splitContainer2";
			this.splitContainer2.Orientation = Orientation.Horizontal;
			this.splitContainer2.Panel1.Controls.Add(this.jobPanelArea);
			this.splitContainer2.Panel1.Controls.Add(this.jobPanelLabel);
			this.splitContainer2.Panel2.Controls.Add(this.webBrowser1);
			this.splitContainer2.Panel2.Controls.Add(this.helpPanelLabel);
			this.splitContainer2.Size = new Size(300, 300);
			this.splitContainer2.SplitterDistance = 150;

			this.splitContainer1.Dock = DockStyle.Fill;
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Orientation = Orientation.Horizontal;
			this.splitContainer1.Panel1.Controls.Add(this.controlPanelArea);
			this.splitContainer1.Panel1.Controls.Add(this.controlPanelLabel);
			this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
			this.splitContainer1.Size = new Size(300, 700);
			this.splitContainer1.SplitterDistance = 396;

			this.Controls.Add(this.splitContainer1);
			this.Name = "Splitter221";
			this.Size = new Size(300, 700);
			this.splitContainer2.Panel1.ResumeLayout(false);
			this.splitContainer2.Panel2.ResumeLayout(false);
			this.splitContainer2.ResumeLayout(false);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
