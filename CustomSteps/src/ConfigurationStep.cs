/*
 * Builds one wizard step as a user control: a clickable left panel with a cut-off edge, and two
 * owner-drawn combo boxes, one for the trigger and one for the tool. The constructor creates the
 * item objects, groups them into fixed arrays by model code, and saves each item's first text in
 * itemKeyTexts. ModelType picks which array fills the tool combo. SetToolComboBoxIndex and
 * SetTriggerComboBoxIndex select items from code and set the _updating flags so the
 * SelectedIndexChanged handlers stay silent. A user choice turns the saved text into a resource
 * key and passes the looked-up string through ActivateStepEvent, and assigning Culture reloads
 * every text on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using WPFResourceLibrary.Shared;
using ImageComboBox;

namespace CustomSteps
{
	/// <summary>
	/// Wizard step for the trigger and tool choice. imageComboBox1 holds the trigger list and
	/// imageComboBox2 the tools for the current ModelType; choices and clicks on the left panel are
	/// reported through StepEvent.
	/// </summary>
	public class ConfigurationStep : UserControl
	{
		/// <summary>
		/// Whether the step is shown as selected. The first accepted MouseUp or StepSelected sets
		/// it, and only StepSelected clears it.
		/// </summary>
		private bool _selected = false;
		/// <summary>
		/// Set by MouseDown when the press lands in a cut-off corner of panel1, so the matching
		/// MouseUp is swallowed instead of selecting the step.
		/// </summary>
		private bool _returned;
		/// <summary>
		/// Model code that chooses the tool list. The rebuild methods and SetToolComboBoxIndex read
		/// it, and only ModelType both stores it and reloads the list.
		/// </summary>
		private int _modelType = 0;
        /// <summary>
        /// When false, both mouse handlers return at once and StepSelected ignores assignments.
        /// </summary>
        private bool _enabled = true;

		/// <summary>
		/// Tool arrays, one for each model code. ModelType, the Enter handler, UpdateToolsComboBox
		/// and ResetToolComboBox pick one by _modelType and load it into imageComboBox2.
		/// </summary>
		private ImageComboBoxItem[] toolItemCollectionBasic;
		private ImageComboBoxItem[] toolItemCollectionAdv;
		private ImageComboBoxItem[] toolItemCollectionId;
		private ImageComboBoxItem[] toolItemCollectionSVS1;
		private ImageComboBoxItem[] toolItemCollectionDmx;
		private ImageComboBoxItem[] toolItemCollectionPro;

		/// <summary>
		/// Trigger items in display order. Its positions are the indexes that
		/// SetTriggerComboBoxIndex and ResetTriggerComboBox select.
		/// </summary>
		private ImageComboBoxItem[] triggerItemCollection;

		// Original item texts, kept as resource keys so a culture change does not alter them.
		private Dictionary<ImageComboBoxItem, string> itemKeyTexts = new Dictionary<ImageComboBoxItem, string>();

        /// <summary>
        /// Culture passed to every GetString call. The constructor replaces this initial value with
        /// English.
        /// </summary>
        private CultureInfo culture = CultureInfo.CurrentCulture;
        /// <summary>
        /// Resource manager for the step's texts. It is created in the constructor and again on
        /// each UpdateCulture.
        /// </summary>
        private ResourceManager rm;

		/// <summary>
		/// Set before a programmatic index change so the SelectedIndexChanged handler raises no
		/// StepEvent; the handler clears them again in its else branch.
		/// </summary>
		private bool _updatingToolSelection;
		private bool _updatingTriggerSelection;

		// Evento Associato
		public delegate void StepEventHandler(object sender, StepEventArgs se);
		/// <summary>
		/// Raised synchronously on the thread that calls ActivateStepEvent.
		/// </summary>
		public event StepEventHandler StepEvent;

		/// <summary>
		/// InitializeComponent runs first so both combo boxes exist before items are added and an
		/// index is selected below.
		/// </summary>
		public ConfigurationStep()
		{
			this.InitializeComponent();
            // rm and culture must be set before the SelectedIndex assignment below, because its
            // handler reads both. Labels keep their designer texts until Culture is assigned,
            // since only that setter calls UpdateCulture.
            this.rm = new ResourceManager("CustomSteps.Labels.ConfigurationStep.culture", this.GetType().Assembly);
            this.culture = new CultureInfo("en");


			// Creates the item objects that the trigger and tool arrays below refer to.
			this.imageComboBoxItem1 = new ImageComboBoxItem();
			this.imageComboBoxItem2 = new ImageComboBoxItem();
			this.imageComboBoxItem3 = new ImageComboBoxItem();
			this.imageComboBoxItem4 = new ImageComboBoxItem();
			this.imageComboBoxItem5 = new ImageComboBoxItem();
			this.imageComboBoxItem6 = new ImageComboBoxItem();
			this.imageComboBoxItem7 = new ImageComboBoxItem();
			this.imageComboBoxItem8 = new ImageComboBoxItem();
			this.imageComboBoxItem9 = new ImageComboBoxItem();
            this.imageComboBoxItem10 = new ImageComboBoxItem();
            this.imageComboBoxItem11 = new ImageComboBoxItem();
            this.imageComboBoxItem12 = new ImageComboBoxItem();
            this.imageComboBoxItem13 = new ImageComboBoxItem();
            this.imageComboBoxItem14 = new ImageComboBoxItem();
            this.imageComboBoxItem15 = new ImageComboBoxItem();
            this.imageComboBoxItem16 = new ImageComboBoxItem();
            this.imageComboBoxItem17 = new ImageComboBoxItem();
            this.imageComboBoxItem18 = new ImageComboBoxItem();
            this.imageComboBoxItem19 = new ImageComboBoxItem();
            this.imageComboBoxItem20 = new ImageComboBoxItem();
            this.imageComboBoxItem21 = new ImageComboBoxItem();
            this.imageComboBoxItem22 = new ImageComboBoxItem();



			// Trigger items carry no image; imageComboBox1 has no ImageList.
			this.imageComboBoxItem3.Font = null;
			this.imageComboBoxItem3.Image = "(none)";
			// ImageIndex -1 selects no image, matching the trigger combo having no ImageList.
			this.imageComboBoxItem3.ImageIndex = -1;
			this.imageComboBoxItem3.IndentLevel = 0;
			this.imageComboBoxItem3.Item = null;
			this.imageComboBoxItem3.Text = "Hardware Rising";

			this.imageComboBoxItem20.Font = null;
			this.imageComboBoxItem20.Image = "(none)";
			this.imageComboBoxItem20.ImageIndex = -1;
			this.imageComboBoxItem20.IndentLevel = 0;
			this.imageComboBoxItem20.Item = null;
			this.imageComboBoxItem20.Text = "Hardware Falling";

			this.imageComboBoxItem4.Font = null;
			this.imageComboBoxItem4.Image = "(none)";
			this.imageComboBoxItem4.ImageIndex = -1;
			this.imageComboBoxItem4.IndentLevel = 0;
			this.imageComboBoxItem4.Item = null;
			this.imageComboBoxItem4.Text = "Continuous";

            // ImageIndex points into imageList1 of imageComboBox2, whose key names are set in
            // InitializeComponent; for example 1 is brightness.gif and 0 is contrast.gif.
            this.imageComboBoxItem11.Font = null;
            this.imageComboBoxItem11.Image = "1";
            this.imageComboBoxItem11.ImageIndex = 1;
            this.imageComboBoxItem11.IndentLevel = 0;
            this.imageComboBoxItem11.Item = null;
            this.imageComboBoxItem11.Text = "Brightness";

            this.imageComboBoxItem12.Font = null;
            this.imageComboBoxItem12.Image = "0";
            this.imageComboBoxItem12.ImageIndex = 0;
            this.imageComboBoxItem12.IndentLevel = 0;
            this.imageComboBoxItem12.Item = null;
            this.imageComboBoxItem12.Text = "Contrast";

            this.imageComboBoxItem13.Font = null;
            this.imageComboBoxItem13.Image = "2";
            this.imageComboBoxItem13.ImageIndex = 2;
            this.imageComboBoxItem13.IndentLevel = 0;
            this.imageComboBoxItem13.Item = null;
            this.imageComboBoxItem13.Text = "Contour Match";

            this.imageComboBoxItem14.Font = null;
            this.imageComboBoxItem14.Image = "3";
            this.imageComboBoxItem14.ImageIndex = 3;
            this.imageComboBoxItem14.IndentLevel = 0;
            this.imageComboBoxItem14.Item = null;
            this.imageComboBoxItem14.Text = "Edge Count";

            this.imageComboBoxItem15.Font = null;
            this.imageComboBoxItem15.Image = "4";
            this.imageComboBoxItem15.ImageIndex = 4;
            this.imageComboBoxItem15.IndentLevel = 0;
            this.imageComboBoxItem15.Item = null;
            this.imageComboBoxItem15.Text = "Width";

            this.imageComboBoxItem16.Font = null;
            this.imageComboBoxItem16.Image = "6";
            this.imageComboBoxItem16.ImageIndex = 6;
            this.imageComboBoxItem16.IndentLevel = 0;
            this.imageComboBoxItem16.Item = null;
            this.imageComboBoxItem16.Text = "Pattern Match";

            this.imageComboBoxItem17.Font = null;
            this.imageComboBoxItem17.Image = "5";
            this.imageComboBoxItem17.ImageIndex = 5;
            this.imageComboBoxItem17.IndentLevel = 0;
            this.imageComboBoxItem17.Item = null;
            this.imageComboBoxItem17.Text = "Position";

            this.imageComboBoxItem18.Font = null;
            this.imageComboBoxItem18.Image = "7";
            this.imageComboBoxItem18.ImageIndex = 7;
            this.imageComboBoxItem18.IndentLevel = 0;
            this.imageComboBoxItem18.Item = null;
            this.imageComboBoxItem18.Text = "OCV";

            this.imageComboBoxItem19.Font = null;
            // Uses image 6, the same image as imageComboBoxItem16.
            this.imageComboBoxItem19.Image = "6";
            this.imageComboBoxItem19.ImageIndex = 6;
            this.imageComboBoxItem19.IndentLevel = 0;
            this.imageComboBoxItem19.Item = null;
            this.imageComboBoxItem19.Text = "Gmc Pattern Match";


            // Image and ImageIndex are not set for this item or the next one, so they keep the
            // item's defaults.
            this.imageComboBoxItem21.Font = null;
            this.imageComboBoxItem21.Item = null;
            this.imageComboBoxItem21.Text = "MatrixReader";

            this.imageComboBoxItem22.Font = null;
            this.imageComboBoxItem22.Item = null;
            this.imageComboBoxItem22.Text = "BarcodeReader";

            // The same item instances appear in several collections, so a text change in
            // UpdateCulture shows in every list. The position of an item in each array is the
            // index that SetToolComboBoxIndex selects for that model.
            this.toolItemCollectionBasic = new ImageComboBoxItem[] {
				this.imageComboBoxItem11,
				this.imageComboBoxItem12,
				this.imageComboBoxItem13,
				this.imageComboBoxItem14,
				this.imageComboBoxItem15,
				this.imageComboBoxItem16,
				this.imageComboBoxItem17};

			// Same order as the basic array, so SetToolComboBoxIndex gives models 0 and 1 the same
			// indexes.
			this.toolItemCollectionAdv = new ImageComboBoxItem[] {
				this.imageComboBoxItem11,
				this.imageComboBoxItem12,
				this.imageComboBoxItem13,
				this.imageComboBoxItem14,
				this.imageComboBoxItem15,
				this.imageComboBoxItem16,
				this.imageComboBoxItem17};

			// Model 2 array of three items. SetToolComboBoxIndex uses indexes 0 to 2 for it.
			this.toolItemCollectionId = new ImageComboBoxItem[] {
				this.imageComboBoxItem18,
				this.imageComboBoxItem21,
				this.imageComboBoxItem22};

			// Model 3 array lacks imageComboBoxItem13 and ends with imageComboBoxItem18. So
			// imageComboBoxItem14 to 17 sit one position lower than in the basic array.
			this.toolItemCollectionSVS1 = new ImageComboBoxItem[] {
				this.imageComboBoxItem11,
				this.imageComboBoxItem12,
				this.imageComboBoxItem14,
				this.imageComboBoxItem15,
				this.imageComboBoxItem16,
				this.imageComboBoxItem17,
				this.imageComboBoxItem18};

			// Model 4 array holds only imageComboBoxItem21, so 0 is its only valid index.
			this.toolItemCollectionDmx = new ImageComboBoxItem[] {
				this.imageComboBoxItem21};

			// Model 255 array: the seven basic items, then imageComboBoxItem18 at 7, 21 at 8 and
			// 22 at 9. Every item in the other tool arrays also appears here, so the key loop
			// below covers each item any tool list can show.
			this.toolItemCollectionPro = new ImageComboBoxItem[] {
				this.imageComboBoxItem11,
				this.imageComboBoxItem12,
				this.imageComboBoxItem13,
				this.imageComboBoxItem14,
				this.imageComboBoxItem15,
				this.imageComboBoxItem16,
				this.imageComboBoxItem17,
				this.imageComboBoxItem18,
				this.imageComboBoxItem21,
				this.imageComboBoxItem22};
			
			// Starts with the list for model 0, matching the initial _modelType.
			this.imageComboBox2.Items.AddRange(toolItemCollectionBasic);

			// Order here sets the index of each trigger: 0 is Continuous, 1 Hardware Rising, 2
			// Hardware Falling.
			this.triggerItemCollection = new ImageComboBoxItem[] {
				this.imageComboBoxItem4,
				this.imageComboBoxItem3,
				this.imageComboBoxItem20};

			// Runs before any culture change, so the stored texts are the constructor texts above,
			// trimmed. Both SelectedIndexChanged handlers look up the selected item here, so an
			// item shown in a list but missing from this dictionary makes the Dictionary indexer
			// throw KeyNotFoundException.
			foreach (ImageComboBoxItem item in this.toolItemCollectionPro)
				this.itemKeyTexts[item] = item.ToString().Trim();
			foreach (ImageComboBoxItem item in this.triggerItemCollection)
				this.itemKeyTexts[item] = item.ToString().Trim();

			this.imageComboBox1.Items.AddRange(triggerItemCollection);
			// This fires comboBox1_SelectedIndexChanged while the constructor is still running,
			// before anyone can subscribe to StepEvent, so the initial choice is never reported.
			this.imageComboBox1.SelectedIndex = 0;
			
			// The mouse handlers go on tableLayoutPanel2 because it fills panel1 and receives the
			// clicks. It sits at (0,0), so its coordinates match panel1's.
			this.tableLayoutPanel2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
			this.tableLayoutPanel2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseUp);
		}

        
        /// <summary>
        /// Codes 0 to 4 and 255 each have a list, and any other value falls back to the basic list.
        /// Set this before SetToolComboBoxIndex, because the indexes there refer to the list loaded
        /// here.
        /// </summary>
        public int ModelType
        {
            get { return this._modelType; }
            // The list is cleared and refilled on every assignment, even with an unchanged value,
            // and no item is selected afterwards.
            set
            {
                this._modelType = value;

                this.imageComboBox2.Items.Clear();
                // The same model-to-array table appears in imageComboBox2_KeyPress,
                // UpdateToolsComboBox and ResetToolComboBox. A new model code must be added to all
                // four places and to SetToolComboBoxIndex.
                switch (this._modelType)
                {
                    case 0:
                        this.imageComboBox2.Items.AddRange(this.toolItemCollectionBasic);
                        break;
                    case 1:
                        this.imageComboBox2.Items.AddRange(this.toolItemCollectionAdv);
                        break;
                    case 2:
                        this.imageComboBox2.Items.AddRange(this.toolItemCollectionId);
                        break;
                    case 3:
                        this.imageComboBox2.Items.AddRange(this.toolItemCollectionSVS1);
                        break;
                    case 4:
                        this.imageComboBox2.Items.AddRange(this.toolItemCollectionDmx);
                        break;
                    case 255:
                        this.imageComboBox2.Items.AddRange(this.toolItemCollectionPro);
                        break;
                    default:
                        // Codes such as 5 or 254 show the basic list. SetToolComboBoxIndex has no
                        // case for them, so it leaves -1 for every tool and only rebuilds.
                        this.imageComboBox2.Items.AddRange(this.toolItemCollectionBasic);
                        break;
                }
            }
        }

		/// <summary>
		/// Only user choices reach the event. A programmatic change flagged by
		/// SetToolComboBoxIndex, or a change to no selection, goes to the else branch.
		/// </summary>
		private void comboBox2_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (imageComboBox2.SelectedIndex != -1 && !_updatingToolSelection)
			{
				// The resource key is the original item text with spaces removed; for example
				// "Contour Match" gives "ContourMatch". The original text is kept in itemKeyTexts,
				// so the key does not follow a culture change. GetString returns null when no key
				// matches.
				string item1 = this.itemKeyTexts[(ImageComboBoxItem)imageComboBox2.SelectedItem];
				string[] splitted =	item1.Split(' ');
				item1 = "";
				for (int i = 0; i< splitted.Length; i++)
				{
					item1+= splitted[i];
				}
				var translatedString = rm.GetString(item1, culture);

				// ATE_TOOLS_TYPE marks a tool choice. The trigger handler sends ATE_TOOLS_TRIGGER
				// with the same kind of payload.
				this.ActivateStepEvent(new StepEventArgs(StepArgsType.ATE_STEP_TOOLSEVENT, AteToolsEvents.ATE_TOOLS_TYPE, translatedString));
				// Runs after ActivateStepEvent returns, so subscribers see the selected item while
				// they handle the event.
				this.imageComboBox2.ResetText();
			}
			else
			{
				// Consumes the flag set by SetToolComboBoxIndex for this programmatic change. A
				// change to index -1 also lands here and clears the flag.
				_updatingToolSelection = false;
			}
		}

		/// <summary>
		/// Enter rebuilds the tool list for the current model, which drops the current selection.
		/// </summary>
		private void imageComboBox2_KeyPress(object sender, KeyPressEventArgs e)
		{
			// '\r' is the character the Enter key produces. Unlike UpdateToolsComboBox, this
			// rebuild does not restore the previous index.
			if (e.KeyChar == '\r')
			{
				imageComboBox2.Items.Clear();

                switch (this._modelType)
                {
                    case 0:
                        this.imageComboBox2.Items.AddRange(this.toolItemCollectionBasic);
                        break;
                    case 1:
                        this.imageComboBox2.Items.AddRange(this.toolItemCollectionAdv);
                        break;
                    case 2:
                        this.imageComboBox2.Items.AddRange(this.toolItemCollectionId);
                        break;
                    case 3:
                        this.imageComboBox2.Items.AddRange(this.toolItemCollectionSVS1);
                        break;
                    case 4:
                        this.imageComboBox2.Items.AddRange(this.toolItemCollectionDmx);
                        break;
                    case 255:
                        this.imageComboBox2.Items.AddRange(this.toolItemCollectionPro);
                        break;
                    default:
                        this.imageComboBox2.Items.AddRange(this.toolItemCollectionBasic);
                        break;
                }
			}
		}

		/// <summary>
		/// Handles the trigger list the same way comboBox2_SelectedIndexChanged handles the tool
		/// list, with ATE_TOOLS_TRIGGER as the event type. It does not reset the displayed text
		/// afterwards.
		/// </summary>
		private void comboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (imageComboBox1.SelectedIndex != -1 && !_updatingTriggerSelection)
			{
				// For example, "Hardware Rising" gives the key "HardwareRising", and "Continuous"
				// stays as it is.
				string item1 = this.itemKeyTexts[(ImageComboBoxItem)imageComboBox1.SelectedItem];
				string[] splitted =	item1.Split(' ');
				item1 = "";
				for (int i = 0; i< splitted.Length; i++)
				{
					item1+= splitted[i];
				}
				var translatedString = rm.GetString(item1, culture);

				this.ActivateStepEvent(new StepEventArgs(StepArgsType.ATE_STEP_TOOLSEVENT, AteToolsEvents.ATE_TOOLS_TRIGGER, translatedString));
			}
			else
			{
				// Consumes the flag set by SetTriggerComboBoxIndex, or lets a change to -1 pass
				// silently.
				_updatingTriggerSelection = false;
			}
		}

		/// <summary>
		/// Enter rebuilds the trigger list, which drops the current selection.
		/// </summary>
		private void imageComboBox1_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				imageComboBox1.Items.Clear();
				imageComboBox1.Items.AddRange(triggerItemCollection);
			}
		}
	
		/// <summary>
		/// Disabled steps ignore clicks. A press that MouseDown marked as outside the shape only
		/// clears the mark here.
		/// </summary>
		private void panel1_MouseUp(object sender, MouseEventArgs e)
		{
			if (!_enabled)
				return;

			if (_returned)
			{
				// Cleared here so the next press is tested anew in MouseDown.
				_returned = false;
				return;
			}
			// ATE_MOUSE_UP is raised only on the first valid click; later clicks while selected
			// only repaint.
			if(!_selected)
			{
				// Set before the event is raised, so a handler that reads StepSelected already
				// sees true.
				_selected = true;
				this.ActivateStepEvent(new StepEventArgs(StepArgsType.ATE_STEP_MOUSEEVENT, (int) Clicks.ATE_MOUSE_UP, null));
			}
			// Replaces the pressed image that MouseDown showed, on every accepted release, whether
			// or not the step was already selected.
			this.panel1.BackgroundImage = global::CustomSteps.Properties.Resources.step2sel;
		}

		/// <summary>
		/// The cursor position is read relative to panel1. The panel's left edge is cut into two
		/// triangles, and a press inside either one sets _returned.
		/// </summary>
		private void panel1_MouseDown(object sender, MouseEventArgs e)
		{
			if (!_enabled)
				return;

			// Both are ints, so each division in the tests below truncates.
			int Witdh = panel1.Size.Width;
			int Hight = panel1.Size.Height;
			// Uses the global cursor position converted to panel1 coordinates rather than
			// e.Location.
			Point p = panel1.PointToClient(Cursor.Position);
			// The slope is integer arithmetic. With the designer size 53 x 117, 117/2/53 is 1, so
			// the upper test is p.Y < p.X and the lower test is p.Y > 117 - p.X.
			if(p.Y <= panel1.Size.Height/2)
			{
				// With the designer size, a press at (20, 10) gives 10 < 1 * 20, so it falls in
				// the upper cut and is ignored.
				if(p.Y < Hight/2/Witdh * (p.X))
				{
					_returned = true;
				}
			}
			else
			{
				// With the designer size, a press at (20, 110) gives 117 - 20 = 97 and 110 > 97,
				// so it falls in the lower cut.
				if(p.Y > Hight - Hight/2/Witdh * p.X)
				{
					_returned = true;
				}
			}
			if(_returned) 
				return;

			// The pressed image is shown whether or not the step is already selected.
			if (!_selected)
			{
				this.panel1.BackgroundImage = global::CustomSteps.Properties.Resources.step2premuto;
            }
			else
			{
				this.panel1.BackgroundImage = global::CustomSteps.Properties.Resources.step2premuto;
            }
		}

		/// <summary>
		/// Recreates rm and reloads every label and item text for the current culture. Calls from
		/// other threads are marshalled to the UI thread.
		/// </summary>
		private void UpdateCulture()
		{
			if (this.InvokeRequired)
			{
				UpdateCultureCallBack updateCultureCallBack = new UpdateCultureCallBack(UpdateCulture);
				this.Invoke(updateCultureCallBack);
				return;
			}

            // A new manager is built on each call. Lookups then use the culture field that the
            // Culture setter stored just before.
            this.rm = new ResourceManager("CustomSteps.Labels.ConfigurationStep.culture", this.GetType().Assembly);

			// Layout is suspended while labels and lists change, and ResumeLayout at the end
			// applies them together.
			this.SuspendLayout();
			// The trigger keys imageComboBox1_item0..2 follow the order of triggerItemCollection.
			// The tool keys item0..6 follow the basic list order.
			this.label1.Text = this.rm.GetString("label1", this.culture);
            this.label2.Text = this.rm.GetString("label2", this.culture);
            this.label3.Text = this.rm.GetString("label3", this.culture);

			/*********************************************************************
			* Trigger
			**********************************************************************/
			this.imageComboBoxItem4.Text = this.rm.GetString("imageComboBox1_item0", this.culture);
			this.imageComboBoxItem3.Text = this.rm.GetString("imageComboBox1_item1", this.culture);
			this.imageComboBoxItem20.Text = this.rm.GetString("imageComboBox1_item2", this.culture);

			// Both lists are rebuilt so the owner-drawn combos pick up the new item texts, and the
			// previous index is restored.
			this.UpdateTriggerComboBox();

			/*********************************************************************
			* Tools
			**********************************************************************/
			this.imageComboBoxItem11.Text = this.rm.GetString("imageComboBox2_item0", this.culture);
			this.imageComboBoxItem12.Text = this.rm.GetString("imageComboBox2_item1", this.culture);
			this.imageComboBoxItem13.Text = this.rm.GetString("imageComboBox2_item2", this.culture);
			this.imageComboBoxItem14.Text = this.rm.GetString("imageComboBox2_item3", this.culture);
			this.imageComboBoxItem15.Text = this.rm.GetString("imageComboBox2_item4", this.culture);
			this.imageComboBoxItem16.Text = this.rm.GetString("imageComboBox2_item5", this.culture);
			this.imageComboBoxItem17.Text = this.rm.GetString("imageComboBox2_item6", this.culture);
			this.imageComboBoxItem19.Text = this.rm.GetString("imageComboBox2_item7", this.culture);

			this.imageComboBoxItem21.Text = this.rm.GetString("imageComboBox2_item21", this.culture);
			this.imageComboBoxItem22.Text = this.rm.GetString("imageComboBox2_item22", this.culture);

			// Runs after all tool texts are set, so the rebuilt list draws the new texts.
			this.UpdateToolsComboBox();

			this.ResumeLayout();
		}

		/// <summary>
		/// Rebuilds the trigger list and keeps the selected index. Calls from other threads are
		/// marshalled to the UI thread.
		/// </summary>
		private void UpdateTriggerComboBox()
		{
			if (this.InvokeRequired)
			{
				UpdateTriggerComboBoxCallBack updateTriggerComboBoxCallBack = new UpdateTriggerComboBoxCallBack(UpdateTriggerComboBox);
				this.Invoke(updateTriggerComboBoxCallBack);
				return;
			}

			// Read before Clear, because clearing the items leaves no selection.
			int selectedIndex = imageComboBox1.SelectedIndex;

			this.imageComboBox1.Items.Clear();
			this.imageComboBox1.Items.AddRange(this.triggerItemCollection);

			// If the saved index cannot be set on the rebuilt list, the exception is ignored and
			// the list stays without a selection.
			try
			{
				if (selectedIndex != -1)
				{
					// No flag is set here. If this assignment raises SelectedIndexChanged, the
					// trigger handler reports the choice through StepEvent.
					this.imageComboBox1.SelectedIndex = selectedIndex;
				}
			}
			catch
			{

			}
		}

		/// <summary>
		/// Rebuilds the tool list for _modelType and tries to keep the selected index. After a
		/// model change the same index may point at a different tool or be past the end, for
		/// example index 6 with the single-item list of model 4.
		/// </summary>
		private void UpdateToolsComboBox()
		{
			if (this.InvokeRequired)
			{
				UpdateToolsComboBoxCallBack updateToolsComboBoxCallBack = new UpdateToolsComboBoxCallBack(UpdateToolsComboBox);
				this.Invoke(updateToolsComboBoxCallBack);
				return;
			}

			// Saved for the same reason as in UpdateTriggerComboBox, and restored below on the
			// list for the current model.
			int selectedIndex = imageComboBox2.SelectedIndex;

			this.imageComboBox2.Items.Clear();

            switch (this._modelType)
            {
                case 0:
                    this.imageComboBox2.Items.AddRange(this.toolItemCollectionBasic);
                    break;
                case 1:
                    this.imageComboBox2.Items.AddRange(this.toolItemCollectionAdv);
                    break;
                case 2:
                    this.imageComboBox2.Items.AddRange(this.toolItemCollectionId);
                    break;
                case 3:
                    this.imageComboBox2.Items.AddRange(this.toolItemCollectionSVS1);
                    break;
                case 4:
                    this.imageComboBox2.Items.AddRange(this.toolItemCollectionDmx);
                    break;
                case 255:
                    this.imageComboBox2.Items.AddRange(this.toolItemCollectionPro);
                    break;
                default:
                    this.imageComboBox2.Items.AddRange(this.toolItemCollectionBasic);
                    break;
            }

			try
			{
				if (selectedIndex != -1)
				{
					this.imageComboBox2.SelectedIndex = selectedIndex;
				}
			}
			catch
			{

			}
		}
		#region - Property -

		/// <summary>
		/// Exposes panel2's children, the layout that holds both labels and both combo boxes.
		/// Callers can add or remove controls through it.
		/// </summary>
		public Control.ControlCollection StepControls
		{
			get { return panel2.Controls; }
		}

		/// <summary>
		/// Setting this reloads all texts at once.
		/// </summary>
		public CultureInfo Culture
		{
			get
			{
				return this.culture;
			}
			set
			{
				// Stored before UpdateCulture runs, because UpdateCulture reads the field for
				// every lookup.
				this.culture = value;
				this.UpdateCulture();
			}
		}

		/// <summary>
		/// Ignored while the step is disabled, and the image changes only when the value actually
		/// changes.
		/// </summary>
		public bool StepSelected
		{
			get
			{
                return _selected;
			}
			set
			{
				if (_selected != value && _enabled)
				{
					_selected = value;

                    if (_selected)
                    {
                        this.panel1.BackgroundImage = global::CustomSteps.Properties.Resources.step2sel;
                    }
                    else
                    {
                        // Deselecting restores step2attivo, the image panel1 starts with in
                        // InitializeComponent.
                        this.panel1.BackgroundImage = global::CustomSteps.Properties.Resources.step2attivo;
                    } 
				}	
			}	
		}

        /// <summary>
        /// Disabling keeps _selected as is. Re-enabling always shows the step2attivo image.
        /// </summary>
        public bool StepEnabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;

                    if (!_enabled)
                    {
                        this.panel1.BackgroundImage = global::CustomSteps.Properties.Resources.step2disattivo;
                    }
                    else
                    {
                        this.panel1.BackgroundImage = global::CustomSteps.Properties.Resources.step2attivo;
                    }

                    // Only the two combo boxes follow the enabled state. The labels and the rest
                    // of panel2 stay as they are.
                    this.imageComboBox1.Enabled = _enabled;
                    this.imageComboBox2.Enabled = _enabled;
                }
            }
        }

        #endregion

		/// <summary>
		/// Rebuilds the tool list for _modelType without restoring any index and clears
		/// SelectedText. Unlike SetToolComboBoxIndex, it sets no _updating flag.
		/// </summary>
		public void ResetToolComboBox()
		{
			this.imageComboBox2.Items.Clear();
            switch (this._modelType)
            {
                case 0:
                    this.imageComboBox2.Items.AddRange(this.toolItemCollectionBasic);
                    break;
                case 1:
                    this.imageComboBox2.Items.AddRange(this.toolItemCollectionAdv);
                    break;
                case 2:
                    this.imageComboBox2.Items.AddRange(this.toolItemCollectionId);
                    break;
                case 3:
                    this.imageComboBox2.Items.AddRange(this.toolItemCollectionSVS1);
                    break;
                case 4:
                    this.imageComboBox2.Items.AddRange(this.toolItemCollectionDmx);
                    break;
                case 255:
                    this.imageComboBox2.Items.AddRange(this.toolItemCollectionPro);
                    break;
                default:
                    this.imageComboBox2.Items.AddRange(this.toolItemCollectionBasic);
                    break;
            }
			this.imageComboBox2.SelectedText = "";
		}

		/// <summary>
		/// The reset to index 0 goes through SetTriggerComboBoxIndex, so it raises no StepEvent
		/// when the index changes.
		/// </summary>
		public void ResetTriggerComboBox()
		{
			this.imageComboBox1.Items.Clear();
			this.imageComboBox1.Items.AddRange(triggerItemCollection);
			this.SetTriggerComboBoxIndex(0);
		}

		/// <summary>
		/// Maps a ToolType to its position in the list of the current model. Reordering or
		/// inserting items in a collection means updating this table. For example, model 3 lacks
		/// imageComboBoxItem13, so Width is 5 for model 0 but 4 for model 3.
		/// </summary>
		public void SetToolComboBoxIndex(ToolType type)
		{
			// A model code with no case here, or a ToolType with no entry, leaves -1. That
			// rebuilds the list instead of selecting an item.
			int selectedIndex = -1; 

			// The outer switch picks the tool and the inner switch the model code. Each number is
			// the tool's position in that model's array, and an unlisted model code leaves -1.
			switch (type)
			{
				// Gives 2 for model 2 and 9 for model 255, the last position of its ten-item
				// array.
				case ToolType.OCV:
                    switch (this._modelType)
                    {
                        case 0:
                            selectedIndex = -1;
                            break;
                        case 1:
                            selectedIndex = -1;
                            break;
                        case 2:
                            selectedIndex = 2;
                            break;
                        case 3:
                            selectedIndex = -1;
                            break;
                        case 4:
                            selectedIndex = -1;
                            break;
                        case 255:
                            selectedIndex = 9;
                            break;
                    }
					break;

				case ToolType.Brightness:
					switch (this._modelType)
					{
						case 0:
							selectedIndex = 0;
							break;
						case 1:
							selectedIndex = 0;
							break;
						case 2:
							selectedIndex = -1;
							break;
						case 3:
							selectedIndex = 0;
							break;
                        case 4:
                            selectedIndex = -1;
                            break;
						case 255:
							selectedIndex = 0;
							break;
					}
					break;

				case ToolType.ContourMatch:
					switch (this._modelType)
					{
						case 0:
							selectedIndex = 2;
							break;
						case 1:
							selectedIndex = 2;
							break;
						case 2:
							selectedIndex = -1;
							break;
						case 3:
							selectedIndex = -1;
							break;
                        case 4:
                            selectedIndex = -1;
                            break;
						case 255:
							selectedIndex = 2;
							break;
					}
					break;

				case ToolType.Contrast:
					switch (this._modelType)
					{
						case 0:
							selectedIndex = 1;
							break;
						case 1:
							selectedIndex = 1;
							break;
						case 2:
							selectedIndex = -1;
							break;
						case 3:
							selectedIndex = 1;
							break;
                        case 4:
                            selectedIndex = -1;
                            break;
						case 255:
							selectedIndex = 1;
							break;
					}
					break;

				// Model 4 gives 0, its only item, model 2 gives 1, and model 255 gives 8.
				case ToolType.Gmc:
					switch (this._modelType)
					{
						case 0:
							selectedIndex = -1;
							break;
						case 1:
							selectedIndex = -1;
							break;
						case 2:
							selectedIndex = 1;
							break;
						case 3:
							selectedIndex = -1;
							break;
                        case 4:
                            selectedIndex = 0;
                            break;
						case 255:
							selectedIndex = 8;
							break;
					}
					break;


				// Model 3 gives one less than models 0, 1 and 255, as for every tool past position
				// 1 in the basic order, because model 3 lacks imageComboBoxItem13.
				case ToolType.PositionSearch:
					switch (this._modelType)
					{
						case 0:
							selectedIndex = 3;
							break;
						case 1:
							selectedIndex = 3;
							break;
						case 2:
							selectedIndex = -1;
							break;
						case 3:
							selectedIndex = 2;
							break;
                        case 4:
                            selectedIndex = -1;
                            break;
						case 255:
							selectedIndex = 3;
							break;
					}
					break;


				case ToolType.RotationSearch:
					switch (this._modelType)
					{
						case 0:
							selectedIndex = 6;
							break;
						case 1:
							selectedIndex = 6;
							break;
						case 2:
							selectedIndex = -1;
							break;
						case 3:
							selectedIndex = 5;
							break;
                        case 4:
                            selectedIndex = -1;
                            break;
						case 255:
							selectedIndex = 6;
							break;
					}
					break;

				// Every model code gives -1 here.
				case ToolType.NoTool:
					switch (this._modelType)
					{
						case 0:
							selectedIndex = -1;
							break;
						case 1:
							selectedIndex = -1;
							break;
						case 2:
							selectedIndex = -1;
							break;
						case 3:
							selectedIndex = -1;
							break;
                        case 4:
                            selectedIndex = -1;
                            break;
						case 255:
							selectedIndex = -1;
							break;
					}
					break;

				case ToolType.Width:
					switch (this._modelType)
					{
						case 0:
							selectedIndex = 5;
							break;
						case 1:
							selectedIndex = 5;
							break;
						case 2:
							selectedIndex = -1;
							break;
						case 3:
							selectedIndex = 4;
							break;
                        case 4:
                            selectedIndex = -1;
                            break;
						case 255:
							selectedIndex = 5;
							break;
					}
					break;

				case ToolType.EdgeCount:
					switch (this._modelType)
					{
						case 0:
							selectedIndex = 4;
							break;
						case 1:
							selectedIndex = 4;
							break;
						case 2:
							selectedIndex = -1;
							break;
						case 3:
							selectedIndex = 3;
							break;
                        case 4:
                            selectedIndex = -1;
                            break;
						case 255:
							selectedIndex = 4;
							break;
					}
					break;

				// Models 0 and 1 give -1, model 3 gives 6, its last position, and model 255 gives
				// 7.
				case ToolType.PatternMatch:
					switch (this._modelType)
					{
						case 0:
							selectedIndex = -1;
							break;
						case 1:
							selectedIndex = -1;
							break;
						case 2:
							selectedIndex = 0;
							break;
                        case 3:
                            selectedIndex = 6;
                            break;
                        case 4:
                            selectedIndex = -1;
                            break;
						case 255:
							selectedIndex = 7;
							break;
					}
					break;
			}

			// Set only when the index will change, because assigning the same index raises no
			// SelectedIndexChanged, and a flag left set would swallow the next user choice.
			if (selectedIndex != imageComboBox2.SelectedIndex)
			{
				_updatingToolSelection = true;
			}

			if (selectedIndex >= 0)
			{
				this.imageComboBox2.SelectedIndex = selectedIndex;
			}
			else
			{
				// UpdateToolsComboBox saves and restores the current index, so a -1 result keeps
				// the existing selection when the restore succeeds rather than clearing it.
				this.UpdateToolsComboBox();
			}
		}

		/// <summary>
		/// Valid indexes are 0 to 2, the positions in triggerItemCollection; a negative value keeps
		/// the current selection through UpdateTriggerComboBox. The flag rule matches
		/// SetToolComboBoxIndex.
		/// </summary>
		public void SetTriggerComboBoxIndex(int selectedIndex)
		{
			if (selectedIndex != imageComboBox1.SelectedIndex)
			{
				_updatingTriggerSelection = true;
			}

			if (selectedIndex >= 0)
			{
				this.imageComboBox1.SelectedIndex = selectedIndex;
			}
			else
			{
				// As with tools, the rebuild restores the index that was selected before.
				this.UpdateTriggerComboBox();
			}
		}

		/// <summary>
		/// Does nothing when there are no subscribers.
		/// </summary>
		public virtual void ActivateStepEvent(StepEventArgs stepArgs)
		{						
				if (this.StepEvent != null)
				{
					// Handlers run in subscription order and finish before this method returns.
					this.StepEvent(this, stepArgs);
				}
		}

		protected override void Dispose(bool disposing)
		{
			// components owns imageList1, so the image list is disposed here. The base call then
			// disposes the child controls.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		#region Windows Form Designer generated code

        private TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
        private TableLayoutPanel tableLayoutPanel2;
        private TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Panel panel2;
		private ImageComboBox.ImageComboBox imageComboBox2;
		private ImageComboBox.ImageComboBox imageComboBox1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Tool images. Each tool item's ImageIndex refers to a position in this list.
		/// </summary>
		private ImageList imageList1;

		private Label label2;

		private ImageComboBoxItem imageComboBoxItem1;
		private ImageComboBoxItem imageComboBoxItem2;
		private ImageComboBoxItem imageComboBoxItem3;
		private ImageComboBoxItem imageComboBoxItem4;
		private ImageComboBoxItem imageComboBoxItem5;
		private ImageComboBoxItem imageComboBoxItem6;
		private ImageComboBoxItem imageComboBoxItem7;
		private ImageComboBoxItem imageComboBoxItem8;
		private ImageComboBoxItem imageComboBoxItem9;
        private ImageComboBoxItem imageComboBoxItem10;
        private ImageComboBoxItem imageComboBoxItem11;
        private ImageComboBoxItem imageComboBoxItem12;
        private ImageComboBoxItem imageComboBoxItem13;
        private ImageComboBoxItem imageComboBoxItem14;
        private ImageComboBoxItem imageComboBoxItem15;
        private ImageComboBoxItem imageComboBoxItem16;
        private ImageComboBoxItem imageComboBoxItem17;
        private ImageComboBoxItem imageComboBoxItem18;
        private ImageComboBoxItem imageComboBoxItem19;
        private ImageComboBoxItem imageComboBoxItem20;
        private ImageComboBoxItem imageComboBoxItem21;
        private ImageComboBoxItem imageComboBoxItem22;
        private TableLayoutPanel tableLayoutPanel4;
        private Label label1;
        private Label label3;

		/// <summary>
		/// Builds the layout. tableLayoutPanel1 splits the control 25/75 between panel1, the
		/// clickable step shape, and tableLayoutPanel3, whose middle cell holds panel2. panel2
		/// holds tableLayoutPanel4, with label1 over the trigger combo and label3 over the tool
		/// combo. It also wires both SelectedIndexChanged and KeyPress handlers and loads
		/// imageList1 from the resources.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigurationStep));
			this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.tableLayoutPanel3 = new TableLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel4 = new TableLayoutPanel();
			this.imageComboBox1 = new ImageComboBox.ImageComboBox();
			this.imageComboBox2 = new ImageComboBox.ImageComboBox();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();

			this.tableLayoutPanel1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.tableLayoutPanel3.SuspendLayout();
			this.panel2.SuspendLayout();
			this.tableLayoutPanel4.SuspendLayout();




			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 75));

			tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
			tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 1, 0);

			tableLayoutPanel1.ColumnCount = 2;
			tableLayoutPanel1.RowCount = 1;

			tableLayoutPanel1.Dock = DockStyle.Fill;
			tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.Margin = new Padding(0, 0, 0, 0);
			tableLayoutPanel1.Size = new System.Drawing.Size(231, 127);
			tableLayoutPanel1.TabIndex = 0;
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));


			// 
			// panel1
			// 
			this.panel1.BackgroundImage = global::CustomSteps.Properties.Resources.step2attivo;
			this.panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.panel1.Controls.Add(this.tableLayoutPanel2);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(2, 5);
			this.panel1.Margin = new System.Windows.Forms.Padding(2, 5, 2, 5);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(53, 117);
			this.panel1.TabIndex = 0;

            // 
            // tableLayoutPanel2
            // 
            tableLayoutPanel2.ColumnCount = 2;
            tableLayoutPanel2.Dock = DockStyle.Fill;
            tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 3;

            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 30F));
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 40F));
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 30F));

            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 80F));
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));

            tableLayoutPanel2.Size = new System.Drawing.Size(53, 117);
            tableLayoutPanel2.TabIndex = 0;

			// 
			// tableLayoutPanel3
			// 
			tableLayoutPanel3.ColumnCount = 3;
			tableLayoutPanel3.Controls.Add(this.panel2, 1, 1);
			tableLayoutPanel3.Controls.Add(this.label2, 1, 0);
			tableLayoutPanel3.Dock = DockStyle.Fill;
			tableLayoutPanel3.Name = "tableLayoutPanel3";
            tableLayoutPanel3.Location = new System.Drawing.Point(60, 3);
            tableLayoutPanel3.RowCount = 3;

            tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Absolute, 18F));
            tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));

            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F - 100F / 12.25F));
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F / 12.25F));

            tableLayoutPanel3.Size = new System.Drawing.Size(168, 121);
            tableLayoutPanel3.TabIndex = 1;

            // 
            // label2
            // 
            this.label2.Dock = DockStyle.Bottom;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.DarkBlue;
            this.label2.Location = new Point(11, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(140, 18);
            this.label2.TabIndex = 1;
            this.label2.Text = "Teach";
            this.label2.TextAlign = System.Drawing.ContentAlignment.BottomLeft;

            // 
            // tableLayoutPanel4
            // 
            tableLayoutPanel4.ColumnCount = 1;
            tableLayoutPanel4.Controls.Add(this.imageComboBox1, 0, 2);
            tableLayoutPanel4.Controls.Add(this.imageComboBox2, 0, 4);
            tableLayoutPanel4.Controls.Add(this.label1, 0, 1);
            tableLayoutPanel4.Controls.Add(this.label3, 0, 3);
            tableLayoutPanel4.Dock = DockStyle.Fill;
            tableLayoutPanel4.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel4.Margin = new Padding(0, 0, 0, 0);
            tableLayoutPanel4.Name = "tableLayoutPanel4";
            tableLayoutPanel4.RowCount = 5;

            tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));

            tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Absolute, 7F));
            tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Absolute, 12F));
            tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Percent, 100F / 2F));
            tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Absolute, 12F));
            tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Percent, 100F / 2F));

            tableLayoutPanel4.Size = new System.Drawing.Size(146, 95);
            tableLayoutPanel4.TabIndex = 4;

            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = DockStyle.Bottom;
            this.label1.Font = new System.Drawing.Font("Tahoma", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.DarkBlue;
            this.label1.Location = new System.Drawing.Point(3, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(140, 11);
            this.label1.TabIndex = 4;
            this.label1.Text = "Select Trigger";

            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Dock = DockStyle.Bottom;
            this.label3.Font = new System.Drawing.Font("Tahoma", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.DarkBlue;
            this.label3.Location = new System.Drawing.Point(3, 52);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(140, 11);
            this.label3.TabIndex = 5;
            this.label3.Text = "Select Control "; 





			// 
			// panel2
			//
            panel2.Controls.Add(tableLayoutPanel4);
            panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            panel2.Location = new System.Drawing.Point(8, 18);
            panel2.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(146, 95);
            panel2.TabIndex = 0;

            // 
            // imageComboBox1
            // 
            this.imageComboBox1.Dock = DockStyle.Top;
			this.imageComboBox1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.imageComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.imageComboBox1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.imageComboBox1.ForeColor = System.Drawing.Color.DarkBlue;
			this.imageComboBox1.ImageList = null;
			this.imageComboBox1.Indent = 0;
			this.imageComboBox1.ItemHeight = 15;
			this.imageComboBox1.Location = new System.Drawing.Point(3, 22);
			this.imageComboBox1.Name = "imageComboBox1";
			this.imageComboBox1.Size = new System.Drawing.Size(140, 21);
			this.imageComboBox1.TabIndex = 2;
			this.imageComboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
			this.imageComboBox1.KeyPress += new KeyPressEventHandler(this.imageComboBox1_KeyPress);
			// 
			// imageComboBox2
			// 
            this.imageComboBox2.Dock = DockStyle.Top;
            this.imageComboBox2.DrawMode = DrawMode.OwnerDrawFixed;
			this.imageComboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.imageComboBox2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.imageComboBox2.ForeColor = System.Drawing.Color.DarkBlue;
			this.imageComboBox2.ImageList = imageList1;
			this.imageComboBox2.Indent = 0;
			this.imageComboBox2.ItemHeight = 15;
			this.imageComboBox2.Location = new System.Drawing.Point(3, 66);
			this.imageComboBox2.Name = "imageComboBox2";
			this.imageComboBox2.Size = new System.Drawing.Size(140, 21);
			this.imageComboBox2.TabIndex = 3;
			this.imageComboBox2.SelectedIndexChanged += new System.EventHandler(this.comboBox2_SelectedIndexChanged);
			this.imageComboBox2.KeyPress += new KeyPressEventHandler(this.imageComboBox2_KeyPress);



			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "contrast.gif");
			this.imageList1.Images.SetKeyName(1, "brightness.gif");
			this.imageList1.Images.SetKeyName(2, "CONTOUR.GIF");
			this.imageList1.Images.SetKeyName(3, "edgeCount.gif");
			this.imageList1.Images.SetKeyName(4, "width.gif");
			this.imageList1.Images.SetKeyName(5, "position.gif");
			this.imageList1.Images.SetKeyName(6, "patternMatch.gif");
			this.imageList1.Images.SetKeyName(7, "ocv.GIF");



			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.Transparent;
			this.BackgroundImage = global::CustomSteps.Properties.Resources.rettangolo2;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "ConfigurationStep";

			this.Size = new System.Drawing.Size(231, 127);

			tableLayoutPanel1.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.tableLayoutPanel3.ResumeLayout(false);
			panel2.ResumeLayout(false);
			tableLayoutPanel4.ResumeLayout(false);
			tableLayoutPanel4.PerformLayout();

			this.ResumeLayout(false);
		}

		#endregion


		#region CallBack

		/// <summary>
		/// Parameterless delegates that the three update methods use to call themselves again on
		/// the UI thread through Control.Invoke.
		/// </summary>
		private delegate void UpdateTriggerComboBoxCallBack();

		private delegate void UpdateToolsComboBoxCallBack();

		private delegate void UpdateCultureCallBack();

		#endregion
	}
}
