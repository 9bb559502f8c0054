/*
 * Lays out the three wizard steps side by side and turns user actions into UserEvent calls. The
 * main window drives the panel back through the Enabled and Checked properties, StepSelected and
 * SetStepEnabled. The middle step is a ConfigurationStep2: its StepEvent codes are translated
 * here, and its enabled, selected, culture and combo-box state are forwarded to it.
 * _updatingTaskSelection links the TaskBoxIndex setter to the combo's change handler so that one
 * change made from code is swallowed. Every change to selection or enablement ends in
 * UpdateStepImages so the step pictures stay in line with the state.
 */
using CustomSteps.Properties;
using System;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using VisionToolLibrary5;
using WPFResourceLibrary.Shared;

namespace CustomSteps
{
  /// <summary>
  /// The wizard of the main window: step 1 (task box, off-line/on-line choice, reference image),
  /// step 2 (ConfigurationStep2: locator, tool, output setup) and step 3 (test, start, run
  /// settings). Every choice is raised as UserEvent(step, action, value), with the actions that
  /// the main window switches on: 0 step click (value: the step), 1 task (value: its index),
  /// 2 off-line, 3 on-line, 5 tool and 6 locator (value: the type name), 7 test, 9 start,
  /// 10 output setup, 11 set reference image, 12 run settings. Values set from code raise no
  /// event, except checking off-line or on-line, which the main window acts on as a choice.
  /// </summary>
  public class StepsPanel : UserControl
  {
    /// <summary>
    /// This is 0 until the main window sets it. It is read by the step images and by the click
    /// guards on the step panels.
    /// </summary>
    private int _stepSelected = 0;
    private bool _step1Enabled = true;
    /// <summary>
    /// Step 3 starts disabled, which matches step3Controls.Enabled being false in the designer.
    /// Step 2 keeps its own flag inside ConfigurationStep2.
    /// </summary>
    private bool _step3Enabled = false;
    private bool _advancedMode = true;
    /// <summary>
    /// The TaskBoxIndex setter sets this only when the index will change. The else branch of
    /// taskComboBox_SelectedIndexChanged clears it.
    /// </summary>
    private bool _updatingTaskSelection = false;
    /// <summary>
    /// UpdateCulture is not run in the constructor, so the designer and constructor texts show
    /// until Culture is set.
    /// </summary>
    private CultureInfo culture = new CultureInfo("en");

    public StepsPanel()
    {
      InitializeComponent();
      // These English items are replaced wholesale whenever UpdateCulture runs.
      this.taskComboBox.Items.AddRange(new object[] { "New", "Open from PC", "Open from Sensor" });
      this.configurationStep2.StepEnabled = false;
      this.UpdateStepImages();
    }

    #region Public properties

    public bool AdvancedMode
    {
      get { return _advancedMode; }
      // The setter changes only visibility. Whether the button can be pressed is set separately
      // through SettingsButtonEnabled.
      set
      {
        // Only the advanced mode offers the run settings.
        _advancedMode = value;
        this.settingsButton.Visible = value;
      }
    }

    public CultureInfo Culture
    {
      get { return culture; }
      // This panel's texts are updated before step 2 receives the culture. With a null culture,
      // ResourceManager.GetString falls back to the current UI culture.
      set
      {
        culture = value;
        UpdateCulture();
        this.configurationStep2.Culture = value;
      }
    }

    public bool LocatorBoxEnabled
    {
      get { return this.configurationStep2.LocatorBoxEnabled; }
      set { this.configurationStep2.LocatorBoxEnabled = value; }
    }

    public bool OffLineChecked
    {
      get { return this.offLineRadioButton.Checked; }
      // Setting true raises CheckedChanged and so the off-line UserEvent. Setting false raises
      // nothing, because the handler acts only on a checked button.
      set { this.offLineRadioButton.Checked = value; }
    }

    public bool OffLineEnabled
    {
      get { return this.offLineRadioButton.Enabled; }
      set { this.offLineRadioButton.Enabled = value; }
    }

    public bool OnLineChecked
    {
      get { return this.onLineRadioButton.Checked; }
      // This works in the same way as OffLineChecked: only a change to checked produces action 3.
      set { this.onLineRadioButton.Checked = value; }
    }

    public bool OnLineEnabled
    {
      get { return this.onLineRadioButton.Enabled; }
      set { this.onLineRadioButton.Enabled = value; }
    }

    public bool OutputButtonEnabled
    {
      get { return this.configurationStep2.OutputsButtonEnabled; }
      set { this.configurationStep2.OutputsButtonEnabled = value; }
    }

    public bool RefImageButtonEnabled
    {
      get { return this.refImageButton.Enabled; }
      set { this.refImageButton.Enabled = value; }
    }

    public bool SettingsButtonEnabled
    {
      get { return this.settingsButton.Enabled; }
      set { this.settingsButton.Enabled = value; }
    }

    public bool StartButtonEnabled
    {
      get { return this.startButton.Enabled; }
      set { this.startButton.Enabled = value; }
    }

    public bool TestButtonEnabled
    {
      get { return this.testButton.Enabled; }
      set { this.testButton.Enabled = value; }
    }

    public bool TaskBoxEnabled
    {
      get { return this.taskComboBox.Enabled; }
      set { this.taskComboBox.Enabled = value; }
    }

    /// <summary>
    /// 0 new inspection, 1 open from the PC, 2 open from the sensor, -1 none.
    /// </summary>
    public int TaskBoxIndex
    {
      get { return this.taskComboBox.SelectedIndex; }
      // For example, with index 0, setting 2 sets the flag. The change event then sees the flag,
      // clears it and raises nothing.
      set
      {
        // As in ConfigurationStep2: the flag is set only when a change event follows.
        if (value != this.taskComboBox.SelectedIndex)
        {
          _updatingTaskSelection = true;
        }
        this.taskComboBox.SelectedIndex = value;
      }
    }

    /// <summary>
    /// The selected step, 1 to 3 (0 none). Setting it only shows the selection.
    /// </summary>
    public int StepSelected
    {
      get { return _stepSelected; }
      set
      {
        // There is no range check. Any value other than 1 to 3 leaves all three steps shown as not
        // selected.
        _stepSelected = value;
        UpdateStepImages();
      }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Any step number other than 1 to 3 reports disabled.
    /// </summary>
    public bool StepEnabled(int step)
    {
      switch (step)
      {
        case 1:
          return _step1Enabled;
        case 2:
          return this.configurationStep2.StepEnabled;
        case 3:
          return _step3Enabled;
        default:
          return false;
      }
    }

    /// <summary>
    /// A disabled step keeps the enabled state of each of its controls and gives it back when
    /// enabled again.
    /// </summary>
    public void SetStepEnabled(int step, bool enabled)
    {
      // An unknown step number changes nothing, but the images are still refreshed.
      switch (step)
      {
        case 1:
          _step1Enabled = enabled;
          this.step1Controls.Enabled = enabled;
          break;
        case 2:
          this.configurationStep2.StepEnabled = enabled;
          break;
        case 3:
          _step3Enabled = enabled;
          this.step3Controls.Enabled = enabled;
          break;
      }
      UpdateStepImages();
    }

    /// <summary>
    /// Because this goes through TaskBoxIndex, clearing the selection raises no task event. If
    /// nothing is selected, nothing happens.
    /// </summary>
    public void ResetTaskBox()
    {
      TaskBoxIndex = -1;
    }

    public void ResetLocatorComboBox()
    {
      this.configurationStep2.ResetLocatorComboBox();
    }

    public void ResetToolComboBox()
    {
      this.configurationStep2.ResetToolComboBox();
    }

    public void SetLocatorComboBoxIndex(ToolType type)
    {
      this.configurationStep2.SetLocatorComboBoxIndex(type);
    }

    public void SetToolComboBoxIndex(ToolType type)
    {
      this.configurationStep2.SetToolComboBoxIndex(type);
    }

    #endregion

    #region Private methods

    /// <summary>
    /// A disabled step wins over a selected one. With step 3 disabled and _stepSelected at 3, the
    /// disabled image shows.
    /// </summary>
    private void UpdateStepImages()
    {
      if (!_step1Enabled) this.step1Panel.BackgroundImage = Resources.step1disattivo;
      else if (_stepSelected == 1) this.step1Panel.BackgroundImage = Resources.step1sel;
      else this.step1Panel.BackgroundImage = Resources.step1attivo;

      // Step 2 draws its own image and receives only whether it is the selected step.
      this.configurationStep2.StepSelected = (_stepSelected == 2);

      if (!_step3Enabled) this.step3Panel.BackgroundImage = Resources.step3disattivo;
      else if (_stepSelected == 3) this.step3Panel.BackgroundImage = Resources.step3sel;
      else this.step3Panel.BackgroundImage = Resources.step3attivo;
    }

    private void UpdateCulture()
    {
      // A call from another thread is passed to the UI thread with Invoke, which blocks until the
      // update finishes. The method then returns so the body runs only once.
      if (this.InvokeRequired)
      {
        this.Invoke(new UpdateCultureCallBack(UpdateCulture));
        return;
      }
      ResourceManager rm = new ResourceManager("CustomSteps.Labels.StepsPanel.culture", this.GetType().Assembly);
      this.step1Label.Text = rm.GetString("step1Label", culture);
      this.step3Label.Text = rm.GetString("step3Label", culture);
      this.offLineRadioButton.Text = rm.GetString("offLineRadioButton", culture);
      this.onLineRadioButton.Text = rm.GetString("onLineRadioButton", culture);
      this.refImageButton.Text = rm.GetString("refImageButton", culture);
      this.testButton.Text = rm.GetString("testButton", culture);
      this.startButton.Text = rm.GetString("startButton", culture);
      this.settingsButton.Text = rm.GetString("settingsButton", culture);
      // The task items are replaced, and the shown task is put back without an event.
      int selectedIndex = this.taskComboBox.SelectedIndex;
      // Clearing through TaskBoxIndex first keeps the refill silent. With "Open from PC" selected,
      // the index goes to -1 without an event, the items are replaced, and 1 is set back without
      // an event.
      TaskBoxIndex = -1;
      this.taskComboBox.Items.Clear();
      this.taskComboBox.Items.AddRange(new object[] {
        rm.GetString("taskComboBox_item0", culture),
        rm.GetString("taskComboBox_item1", culture),
        rm.GetString("taskComboBox_item2", culture) });
      TaskBoxIndex = selectedIndex;
    }

    /// <summary>
    /// An index of -1 always takes the else branch. Clearing the selection never raises, and it
    /// also resets a pending flag.
    /// </summary>
    private void taskComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (this.taskComboBox.SelectedIndex != -1 && !_updatingTaskSelection)
      {
        ActivateUserEvent(new UserEventArgs(1, 1, this.taskComboBox.SelectedIndex));
      }
      else
      {
        _updatingTaskSelection = false;
      }
    }

    private void offLineRadioButton_CheckedChanged(object sender, EventArgs e)
    {
      if (this.offLineRadioButton.Checked) ActivateUserEvent(new UserEventArgs(1, 2, null));
    }

    private void onLineRadioButton_CheckedChanged(object sender, EventArgs e)
    {
      if (this.onLineRadioButton.Checked) ActivateUserEvent(new UserEventArgs(1, 3, null));
    }

    private void refImageButton_Click(object sender, EventArgs e)
    {
      ActivateUserEvent(new UserEventArgs(1, 11, null));
    }

    private void testButton_Click(object sender, EventArgs e)
    {
      ActivateUserEvent(new UserEventArgs(3, 7, null));
    }

    private void startButton_Click(object sender, EventArgs e)
    {
      ActivateUserEvent(new UserEventArgs(3, 9, null));
    }

    private void settingsButton_Click(object sender, EventArgs e)
    {
      ActivateUserEvent(new UserEventArgs(3, 12, null));
    }

    /// <summary>
    /// step1Panel sits outside step1Controls, so disabling the controls does not block clicks on
    /// the image. That is why _step1Enabled is checked here. A click on the step that is already
    /// selected is ignored.
    /// </summary>
    private void step1Panel_MouseUp(object sender, MouseEventArgs e)
    {
      if (_step1Enabled && _stepSelected != 1) ActivateUserEvent(new UserEventArgs(1, 0, 1));
    }

    /// <summary>
    /// This applies the same guard as step 1. step3Panel is not inside step3Controls.
    /// </summary>
    private void step3Panel_MouseUp(object sender, MouseEventArgs e)
    {
      if (_step3Enabled && _stepSelected != 3) ActivateUserEvent(new UserEventArgs(3, 0, 3));
    }

    /// <summary>
    /// ConfigurationStep2 codes to main-window actions: click (2, 1) is step 2, tool (2, 3) is 5,
    /// locator (2, 4) is 6 and the output button (3, 2) is 10.
    /// </summary>
    private void configurationStep2_StepEvent(object sender, StepEventArgs se)
    {
      // Any other pair of type and action is dropped without an event.
      if (se._type == 2 && se._action == 1)
      {
        ActivateUserEvent(new UserEventArgs(2, 0, 2));
        // The step shows as selected only once the main window has moved to it, so a refused
        // move leaves the next click reported again.
        this.configurationStep2.StepSelected = (_stepSelected == 2);
      }
      else if (se._type == 2 && se._action == 3)
      {
        ActivateUserEvent(new UserEventArgs(2, 5, se._value));
      }
      else if (se._type == 2 && se._action == 4)
      {
        ActivateUserEvent(new UserEventArgs(2, 6, se._value));
      }
      else if (se._type == 3 && se._action == 2)
      {
        ActivateUserEvent(new UserEventArgs(2, 10, null));
      }
    }

    #endregion

    #region ActivateUserEvent

    public delegate void UserEventHandler(object sender, UserEventArgs se);

    public event UserEventHandler UserEvent = null;

    /// <summary>
    /// Handlers run synchronously on the caller's thread. With no subscribers, this does nothing.
    /// </summary>
    public virtual void ActivateUserEvent(UserEventArgs eventArgs)
    {
      if (UserEvent != null)
      {
        UserEvent(this, eventArgs);
      }
    }

    /// <summary>
    /// This is used only to marshal UpdateCulture onto the UI thread.
    /// </summary>
    private delegate void UpdateCultureCallBack();

    #endregion

    #region Designer generated code

    private System.ComponentModel.IContainer components = null;
    private TableLayoutPanel tableLayoutPanel1;
    private TableLayoutPanel step1Layout;
    private Panel step1Panel;
    private TableLayoutPanel step1Controls;
    private Label step1Label;
    private ComboBox taskComboBox;
    private DotNetSkin.SkinControls.SkinRadioButton offLineRadioButton;
    private DotNetSkin.SkinControls.SkinRadioButton onLineRadioButton;
    private DotNetSkin.SkinControls.SkinButton refImageButton;
    private ConfigurationStep2 configurationStep2;
    private TableLayoutPanel step3Layout;
    private Panel step3Panel;
    private TableLayoutPanel step3Controls;
    private Label step3Label;
    private DotNetSkin.SkinControls.SkinButton testButton;
    private DotNetSkin.SkinControls.SkinButton startButton;
    private DotNetSkin.SkinControls.SkinButton settingsButton;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// There are three equal columns, one for each step. The reference image, test, start and
    /// settings buttons start disabled, and step3Controls starts disabled as a whole.
    /// </summary>
    private void InitializeComponent()
    {
      this.tableLayoutPanel1 = new TableLayoutPanel();
      this.step1Layout = new TableLayoutPanel();
      this.step1Panel = new Panel();
      this.step1Controls = new TableLayoutPanel();
      this.step1Label = new Label();
      this.taskComboBox = new ComboBox();
      this.offLineRadioButton = new DotNetSkin.SkinControls.SkinRadioButton();
      this.onLineRadioButton = new DotNetSkin.SkinControls.SkinRadioButton();
      this.refImageButton = new DotNetSkin.SkinControls.SkinButton();
      this.configurationStep2 = new ConfigurationStep2();
      this.step3Layout = new TableLayoutPanel();
      this.step3Panel = new Panel();
      this.step3Controls = new TableLayoutPanel();
      this.step3Label = new Label();
      this.testButton = new DotNetSkin.SkinControls.SkinButton();
      this.startButton = new DotNetSkin.SkinControls.SkinButton();
      this.settingsButton = new DotNetSkin.SkinControls.SkinButton();
      this.tableLayoutPanel1.SuspendLayout();
      this.step1Layout.SuspendLayout();
      this.step1Controls.SuspendLayout();
      this.step3Layout.SuspendLayout();
      this.step3Controls.SuspendLayout();
      this.SuspendLayout();
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel1.ColumnCount = 3;
      this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
      this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
      this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
      this.tableLayoutPanel1.Controls.Add(this.step1Layout, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.configurationStep2, 1, 0);
      this.tableLayoutPanel1.Controls.Add(this.step3Layout, 2, 0);
      this.tableLayoutPanel1.Dock = DockStyle.Fill;
      this.tableLayoutPanel1.Margin = new Padding(0);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 1;
      this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
      this.tableLayoutPanel1.Size = new Size(693, 127);
      // 
      // step1Layout: the step image on the left, the controls on the right
      // 
      this.step1Layout.BackgroundImage = Resources.rettangolo2;
      this.step1Layout.BackgroundImageLayout = ImageLayout.Stretch;
      this.step1Layout.ColumnCount = 2;
      this.step1Layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
      this.step1Layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 75F));
      this.step1Layout.Controls.Add(this.step1Panel, 0, 0);
      this.step1Layout.Controls.Add(this.step1Controls, 1, 0);
      this.step1Layout.Dock = DockStyle.Fill;
      this.step1Layout.Margin = new Padding(0);
      this.step1Layout.Name = "step1Layout";
      this.step1Layout.RowCount = 1;
      this.step1Layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
      // 
      // step1Panel
      // 
      this.step1Panel.BackgroundImageLayout = ImageLayout.Stretch;
      this.step1Panel.Dock = DockStyle.Fill;
      this.step1Panel.Margin = new Padding(2, 5, 2, 5);
      this.step1Panel.Name = "step1Panel";
      this.step1Panel.MouseUp += new MouseEventHandler(this.step1Panel_MouseUp);
      // 
      // step1Controls
      // 
      this.step1Controls.ColumnCount = 2;
      this.step1Controls.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
      this.step1Controls.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
      this.step1Controls.Controls.Add(this.step1Label, 0, 0);
      this.step1Controls.Controls.Add(this.taskComboBox, 0, 1);
      this.step1Controls.Controls.Add(this.offLineRadioButton, 0, 2);
      this.step1Controls.Controls.Add(this.onLineRadioButton, 1, 2);
      this.step1Controls.Controls.Add(this.refImageButton, 0, 3);
      this.step1Controls.SetColumnSpan(this.step1Label, 2);
      this.step1Controls.SetColumnSpan(this.taskComboBox, 2);
      this.step1Controls.SetColumnSpan(this.refImageButton, 2);
      this.step1Controls.Dock = DockStyle.Fill;
      this.step1Controls.Margin = new Padding(0);
      this.step1Controls.Name = "step1Controls";
      this.step1Controls.RowCount = 4;
      this.step1Controls.RowStyles.Add(new RowStyle(SizeType.Absolute, 18F));
      this.step1Controls.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
      this.step1Controls.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
      this.step1Controls.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
      // 
      // step1Label
      // 
      this.step1Label.Dock = DockStyle.Bottom;
      this.step1Label.Font = new Font("Tahoma", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
      this.step1Label.ForeColor = Color.DarkBlue;
      this.step1Label.Name = "step1Label";
      this.step1Label.Text = "Setup";
      // 
      // taskComboBox
      // 
      this.taskComboBox.Dock = DockStyle.Fill;
      this.taskComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
      this.taskComboBox.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
      this.taskComboBox.ForeColor = Color.DarkBlue;
      this.taskComboBox.Name = "taskComboBox";
      this.taskComboBox.SelectedIndexChanged += new EventHandler(this.taskComboBox_SelectedIndexChanged);
      // 
      // offLineRadioButton
      // 
      this.offLineRadioButton.Dock = DockStyle.Fill;
      this.offLineRadioButton.ForeColor = Color.DarkBlue;
      this.offLineRadioButton.Name = "offLineRadioButton";
      this.offLineRadioButton.Text = "Off Line";
      this.offLineRadioButton.CheckedChanged += new EventHandler(this.offLineRadioButton_CheckedChanged);
      // 
      // onLineRadioButton
      // 
      this.onLineRadioButton.Dock = DockStyle.Fill;
      this.onLineRadioButton.ForeColor = Color.DarkBlue;
      this.onLineRadioButton.Name = "onLineRadioButton";
      this.onLineRadioButton.Text = "On Line";
      this.onLineRadioButton.CheckedChanged += new EventHandler(this.onLineRadioButton_CheckedChanged);
      // 
      // refImageButton
      // 
      this.refImageButton.Dock = DockStyle.Fill;
      this.refImageButton.Enabled = false;
      this.refImageButton.ForeColor = Color.DarkBlue;
      this.refImageButton.Name = "refImageButton";
      this.refImageButton.Text = "Set Reference Image";
      this.refImageButton.Click += new EventHandler(this.refImageButton_Click);
      // 
      // configurationStep2
      // 
      this.configurationStep2.Dock = DockStyle.Fill;
      this.configurationStep2.Margin = new Padding(0);
      this.configurationStep2.Name = "configurationStep2";
      this.configurationStep2.StepEvent += new ConfigurationStep2.StepEventHandler(this.configurationStep2_StepEvent);
      // 
      // step3Layout
      // 
      this.step3Layout.BackgroundImage = Resources.rettangolo2;
      this.step3Layout.BackgroundImageLayout = ImageLayout.Stretch;
      this.step3Layout.ColumnCount = 2;
      this.step3Layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
      this.step3Layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 75F));
      this.step3Layout.Controls.Add(this.step3Panel, 0, 0);
      this.step3Layout.Controls.Add(this.step3Controls, 1, 0);
      this.step3Layout.Dock = DockStyle.Fill;
      this.step3Layout.Margin = new Padding(0);
      this.step3Layout.Name = "step3Layout";
      this.step3Layout.RowCount = 1;
      this.step3Layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
      // 
      // step3Panel
      // 
      this.step3Panel.BackgroundImageLayout = ImageLayout.Stretch;
      this.step3Panel.Dock = DockStyle.Fill;
      this.step3Panel.Margin = new Padding(2, 5, 2, 5);
      this.step3Panel.Name = "step3Panel";
      this.step3Panel.MouseUp += new MouseEventHandler(this.step3Panel_MouseUp);
      // 
      // step3Controls
      // 
      this.step3Controls.ColumnCount = 1;
      this.step3Controls.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      this.step3Controls.Controls.Add(this.step3Label, 0, 0);
      this.step3Controls.Controls.Add(this.testButton, 0, 1);
      this.step3Controls.Controls.Add(this.startButton, 0, 2);
      this.step3Controls.Controls.Add(this.settingsButton, 0, 3);
      this.step3Controls.Dock = DockStyle.Fill;
      this.step3Controls.Enabled = false;
      this.step3Controls.Margin = new Padding(0);
      this.step3Controls.Name = "step3Controls";
      this.step3Controls.RowCount = 4;
      this.step3Controls.RowStyles.Add(new RowStyle(SizeType.Absolute, 18F));
      this.step3Controls.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
      this.step3Controls.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
      this.step3Controls.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
      // 
      // step3Label
      // 
      this.step3Label.Dock = DockStyle.Bottom;
      this.step3Label.Font = new Font("Tahoma", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
      this.step3Label.ForeColor = Color.DarkBlue;
      this.step3Label.Name = "step3Label";
      this.step3Label.Text = "Run";
      // 
      // testButton
      // 
      this.testButton.Dock = DockStyle.Fill;
      this.testButton.Enabled = false;
      this.testButton.ForeColor = Color.DarkBlue;
      this.testButton.Name = "testButton";
      this.testButton.Text = "Test";
      this.testButton.Click += new EventHandler(this.testButton_Click);
      // 
      // startButton
      // 
      this.startButton.Dock = DockStyle.Fill;
      this.startButton.Enabled = false;
      this.startButton.ForeColor = Color.DarkBlue;
      this.startButton.Name = "startButton";
      this.startButton.Text = "Start";
      this.startButton.Click += new EventHandler(this.startButton_Click);
      // 
      // settingsButton
      // 
      this.settingsButton.Dock = DockStyle.Fill;
      this.settingsButton.Enabled = false;
      this.settingsButton.ForeColor = Color.DarkBlue;
      this.settingsButton.Name = "settingsButton";
      this.settingsButton.Text = "Settings";
      this.settingsButton.Click += new EventHandler(this.settingsButton_Click);
      // 
      // StepsPanel
      // 
      this.AutoScaleDimensions = new SizeF(96F, 96F);
      this.AutoScaleMode = AutoScaleMode.Dpi;
      this.BackColor = Color.Transparent;
      this.Controls.Add(this.tableLayoutPanel1);
      this.Name = "StepsPanel";
      this.Size = new Size(693, 127);
      this.step3Controls.ResumeLayout(false);
      this.step3Layout.ResumeLayout(false);
      this.step1Controls.ResumeLayout(false);
      this.step1Layout.ResumeLayout(false);
      this.tableLayoutPanel1.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion
  }
}
