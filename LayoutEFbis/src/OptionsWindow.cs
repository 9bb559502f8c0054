/*
 * Edits the program's settings in one window. Each public property reads or writes a control
 * directly, so values set before showing appear in the window, and values read afterwards are
 * whatever the user left. The two kinds of radio buttons carry their meaning differently: language
 * buttons hold a culture name in Tag, such as it-IT, while menu mode is told by which of two
 * buttons is checked. Setting Culture relabels the window through OptionsWindow_culture and checks
 * the matching language button, so the chosen language starts out as the current one. Numeric
 * setters clamp their values into the ranges the designer gives the spin boxes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel;

using DotNetSkin.SkinControls;
using VisionToolLibrary5;
using LayoutEFbis.Labels;

namespace LayoutEFbis
{
	/// <summary>
	/// The program's options: debug view, keeping the film strip, warnings, film strip buffer size,
	/// language, menu mode (standard 0, expert 1), and the folder and number of run images saved.
	/// The host fills the properties before showing it. Apply sets the dialog result OK, raises
	/// UserEvent APPLY (0) with the language chosen (a CultureInfo) as value, for the host to read
	/// the properties back and relabel itself when the language changed, and closes the window;
	/// Cancel closes it with nothing changed.
	/// </summary>
	public class OptionsWindow : Form
	{
		public const int APPLY = 0;

		private CultureInfo culture;

		private IContainer components;
		private GroupBox generalGroupBox;
		private CheckBox debugViewCheckBox;
		private CheckBox saveFilmStripCheckBox;
		private CheckBox warningsCheckBox;
		private Label bufferLabel;
		private NumericUpDown bufferNumericUpDown;
		private Label warningLabel;
		private GroupBox languageGroupBox;
		private RadioButton enRadioButton;
		private RadioButton itRadioButton;
		private RadioButton deRadioButton;
		private RadioButton frRadioButton;
		private RadioButton esRadioButton;
		private RadioButton zhRadioButton;
		private GroupBox menuModeGroupBox;
		private RadioButton stdRadioButton;
		private RadioButton expRadioButton;
		private GroupBox folderGroupBox;
		private TextBox folderTextBox;
		private SkinButton chooseButton;
		private Label nImagesLabel;
		private NumericUpDown nImagesNumericUpDown;
		private SkinButton applyButton;
		private SkinButton cancelButton;

		public OptionsWindow(CultureInfo culture, Form owner)
		{
			InitializeComponent();

			this.Owner = owner;

			// With no culture the designer texts stay in place.
			if(culture != null)
				this.Culture = culture;
		}

		private void UpdateCulture()
		{
			// OptionsWindow_culture is given the culture before any text is read from it.
			OptionsWindow_culture.Culture = culture;

			this.SuspendLayout();
			this.Text = OptionsWindow_culture.title;
			generalGroupBox.Text = OptionsWindow_culture.generalGroupBox;
			debugViewCheckBox.Text = OptionsWindow_culture.debugViewCheckBox;
			saveFilmStripCheckBox.Text = OptionsWindow_culture.saveFilmStripCheckBox;
			warningsCheckBox.Text = OptionsWindow_culture.warningsCheckBox;
			bufferLabel.Text = OptionsWindow_culture.bufferLabel;
			warningLabel.Text = OptionsWindow_culture.warningLabel;
			languageGroupBox.Text = OptionsWindow_culture.languageGroupBox;
			enRadioButton.Text = OptionsWindow_culture.enRadioButton;
			itRadioButton.Text = OptionsWindow_culture.itRadioButton;
			deRadioButton.Text = OptionsWindow_culture.deRadioButton;
			frRadioButton.Text = OptionsWindow_culture.frRadioButton;
			esRadioButton.Text = OptionsWindow_culture.esRadioButton;
			zhRadioButton.Text = OptionsWindow_culture.zhRadioButton;
			menuModeGroupBox.Text = OptionsWindow_culture.menuModeGroupBox;
			stdRadioButton.Text = OptionsWindow_culture.stdRadioButton;
			expRadioButton.Text = OptionsWindow_culture.expRadioButton;
			folderGroupBox.Text = OptionsWindow_culture.folderGroupBox;
			chooseButton.Text = OptionsWindow_culture.chooseButton;
			nImagesLabel.Text = OptionsWindow_culture.nImagesLabel;
			applyButton.Text = OptionsWindow_culture.applyButton;
			cancelButton.Text = OptionsWindow_culture.cancelButton;
			this.ResumeLayout();
		}

		/// <summary>
		/// The window's language; it is also the language selected until the user picks another.
		/// </summary>
		public CultureInfo Culture
		{
			get { return culture; }
			set
			{
				// The culture is stored before the buttons are set and the texts are loaded, since
				// both steps read it.
				culture = value;
				foreach(RadioButton button in LanguageButtons)
					button.Checked = ((string)button.Tag).StartsWith(culture.TwoLetterISOLanguageName + "-");
				UpdateCulture();
			}
		}

		/// <summary>
		/// The language selected, e.g. it-IT for Italiano.
		/// </summary>
		public CultureInfo Language
		{
			get
			{
				// The first checked button in LanguageButtons order wins; with none checked, the
				// window's own culture is returned.
				foreach(RadioButton button in LanguageButtons)
				{
					if(button.Checked)
						return CultureInfo.CreateSpecificCulture((string)button.Tag);
				}
				return culture;
			}
		}

		public bool DebugView
		{
			get { return debugViewCheckBox.Checked; }
			set { debugViewCheckBox.Checked = value; }
		}

		public bool SaveFilmStrip
		{
			get { return saveFilmStripCheckBox.Checked; }
			set { saveFilmStripCheckBox.Checked = value; }
		}

		public bool DisableWarnings
		{
			get { return warningsCheckBox.Checked; }
			set { warningsCheckBox.Checked = value; }
		}

		/// <summary>
		/// Images the film strip keeps, 19 to 100.
		/// </summary>
		public int BufferSize
		{
			get { return (int)bufferNumericUpDown.Value; }
			// NumericUpDown throws when Value leaves its range, so the value is first clamped to
			// 19 to 100; for example, 5 becomes 19 and 250 becomes 100.
			set { bufferNumericUpDown.Value = Math.Max(bufferNumericUpDown.Minimum, Math.Min(bufferNumericUpDown.Maximum, value)); }
		}

		public int MenuMode
		{
			// Only the expert button yields 1; everything else reads as standard, 0.
			get { return expRadioButton.Checked ? 1 : 0; }
			set
			{
				// Both buttons are set explicitly, so any value other than 1, such as 2, selects
				// standard.
				expRadioButton.Checked = (value == 1);
				stdRadioButton.Checked = (value != 1);
			}
		}

		public string RunImagesDir
		{
			get { return folderTextBox.Text; }
			set { folderTextBox.Text = value; }
		}

		/// <summary>
		/// Run images saved before the names start over; 0 never starts over.
		/// </summary>
		public int RunImagesCount
		{
			get { return (int)nImagesNumericUpDown.Value; }
			// The value is clamped to the spin box range of 0 to 10000, so -3 becomes 0.
			set { nImagesNumericUpDown.Value = Math.Max(nImagesNumericUpDown.Minimum, Math.Min(nImagesNumericUpDown.Maximum, value)); }
		}

		private RadioButton[] LanguageButtons
		{
			// A new array is built on each call, and its order decides which checked button
			// Language reports.
			get { return new RadioButton[] { enRadioButton, itRadioButton, deRadioButton, frRadioButton, esRadioButton, zhRadioButton }; }
		}

		void chooseButton_Click(object sender, EventArgs e)
		{
			using(FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				// The browser opens at the folder typed so far; cancelling it leaves the text as
				// it was.
				dialog.SelectedPath = folderTextBox.Text;
				if(dialog.ShowDialog(this) == DialogResult.OK)
					folderTextBox.Text = dialog.SelectedPath;
			}
		}

		void applyButton_Click(object sender, EventArgs e)
		{
			// DialogResult is set and the language is captured before Close, so handlers see OK
			// and the language picked at this moment.
			this.DialogResult = DialogResult.OK;
			ActivateUserEvent(new UserEventArgs(0, APPLY, this.Language));
			this.Close();
		}

		void cancelButton_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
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

		private static CheckBox NewCheckBox(string name, string text, int y)
		{
			CheckBox box = new CheckBox();
			box.ForeColor = Color.DarkBlue;
			box.Location = new Point(12, y);
			box.Name = name;
			box.Size = new Size(250, 20);
			box.Text = text;
			return box;
		}

		/// <summary>
		/// Places a radio button at x, y inside its group box; radio buttons sharing a group box
		/// uncheck each other when one is checked.
		/// </summary>
		private static RadioButton NewRadioButton(string name, string text, string tag, int x, int y)
		{
			RadioButton button = new RadioButton();
			button.ForeColor = Color.DarkBlue;
			button.Location = new Point(x, y);
			button.Name = name;
			button.Size = new Size(120, 20);
			// Language buttons store their culture name here, while the menu mode buttons get null
			// and are kept out of LanguageButtons, whose Tag values Culture calls StartsWith on.
			button.Tag = tag;
			button.Text = text;
			return button;
		}

		private static Label NewLabel(string name, string text, int x, int y, int width)
		{
			Label label = new Label();
			label.ForeColor = Color.DarkBlue;
			label.Location = new Point(x, y);
			label.Name = name;
			label.Size = new Size(width, 20);
			label.Text = text;
			return label;
		}

		private void InitializeComponent()
		{
			this.generalGroupBox = new GroupBox();
			this.debugViewCheckBox = NewCheckBox("debugViewCheckBox", "Debug view", 20);
			this.saveFilmStripCheckBox = NewCheckBox("saveFilmStripCheckBox", "Save the film strip", 44);
			this.warningsCheckBox = NewCheckBox("warningsCheckBox", "Do not show warnings", 68);
			this.bufferLabel = NewLabel("bufferLabel", "Film strip buffer", 12, 96, 150);
			this.bufferNumericUpDown = new NumericUpDown();
			this.warningLabel = NewLabel("warningLabel", "The buffer size applies from the next connection.", 12, 122, 260);
			this.languageGroupBox = new GroupBox();
			this.enRadioButton = NewRadioButton("enRadioButton", "English", "en-US", 12, 20);
			this.itRadioButton = NewRadioButton("itRadioButton", "Italiano", "it-IT", 12, 44);
			this.deRadioButton = NewRadioButton("deRadioButton", "Deutsch", "de-DE", 12, 68);
			this.frRadioButton = NewRadioButton("frRadioButton", "Français", "fr-FR", 140, 20);
			this.esRadioButton = NewRadioButton("esRadioButton", "Español", "es-ES", 140, 44);
			this.zhRadioButton = NewRadioButton("zhRadioButton", "中文", "zh-CN", 140, 68);
			this.menuModeGroupBox = new GroupBox();
			this.stdRadioButton = NewRadioButton("stdRadioButton", "Standard", null, 12, 20);
			this.expRadioButton = NewRadioButton("expRadioButton", "Expert", null, 140, 20);
			this.folderGroupBox = new GroupBox();
			this.folderTextBox = new TextBox();
			this.chooseButton = new SkinButton();
			this.nImagesLabel = NewLabel("nImagesLabel", "Number of images", 12, 52, 150);
			this.nImagesNumericUpDown = new NumericUpDown();
			this.applyButton = new SkinButton();
			this.cancelButton = new SkinButton();
			((ISupportInitialize)(this.bufferNumericUpDown)).BeginInit();
			((ISupportInitialize)(this.nImagesNumericUpDown)).BeginInit();
			this.SuspendLayout();

			this.bufferNumericUpDown.Location = new Point(170, 94);
			this.bufferNumericUpDown.Maximum = 100;
			this.bufferNumericUpDown.Minimum = 19;
			this.bufferNumericUpDown.Name = "bufferNumericUpDown";
			this.bufferNumericUpDown.Size = new Size(70, 20);
			this.bufferNumericUpDown.Value = 19;

			this.generalGroupBox.Controls.AddRange(new Control[] {
				this.debugViewCheckBox, this.saveFilmStripCheckBox, this.warningsCheckBox,
				this.bufferLabel, this.bufferNumericUpDown, this.warningLabel });
			this.generalGroupBox.ForeColor = Color.DarkBlue;
			this.generalGroupBox.Location = new Point(12, 12);
			this.generalGroupBox.Name = "generalGroupBox";
			this.generalGroupBox.Size = new Size(280, 150);
			this.generalGroupBox.Text = "General";

			this.languageGroupBox.Controls.AddRange(new Control[] {
				this.enRadioButton, this.itRadioButton, this.deRadioButton,
				this.frRadioButton, this.esRadioButton, this.zhRadioButton });
			this.languageGroupBox.ForeColor = Color.DarkBlue;
			this.languageGroupBox.Location = new Point(304, 12);
			this.languageGroupBox.Name = "languageGroupBox";
			this.languageGroupBox.Size = new Size(280, 96);
			this.languageGroupBox.Text = "Language";

			this.stdRadioButton.Checked = true;
			this.menuModeGroupBox.Controls.AddRange(new Control[] { this.stdRadioButton, this.expRadioButton });
			this.menuModeGroupBox.ForeColor = Color.DarkBlue;
			this.menuModeGroupBox.Location = new Point(304, 114);
			this.menuModeGroupBox.Name = "menuModeGroupBox";
			this.menuModeGroupBox.Size = new Size(280, 48);
			this.menuModeGroupBox.Text = "Menu mode";

			this.folderTextBox.Location = new Point(12, 22);
			this.folderTextBox.Name = "folderTextBox";
			this.folderTextBox.Size = new Size(440, 20);

			this.chooseButton.ForeColor = Color.DarkBlue;
			this.chooseButton.Location = new Point(460, 21);
			this.chooseButton.Name = "chooseButton";
			this.chooseButton.Size = new Size(104, 21);
			this.chooseButton.Text = "Choose...";
			this.chooseButton.UseVisualStyleBackColor = true;
			this.chooseButton.Click += new EventHandler(this.chooseButton_Click);

			this.nImagesNumericUpDown.Location = new Point(170, 50);
			this.nImagesNumericUpDown.Maximum = 10000;
			this.nImagesNumericUpDown.Name = "nImagesNumericUpDown";
			this.nImagesNumericUpDown.Size = new Size(70, 20);

			this.folderGroupBox.Controls.AddRange(new Control[] {
				this.folderTextBox, this.chooseButton, this.nImagesLabel, this.nImagesNumericUpDown });
			this.folderGroupBox.ForeColor = Color.DarkBlue;
			this.folderGroupBox.Location = new Point(12, 170);
			this.folderGroupBox.Name = "folderGroupBox";
			this.folderGroupBox.Size = new Size(572, 82);
			this.folderGroupBox.Text = "Run images";

			this.applyButton.ForeColor = Color.DarkBlue;
			this.applyButton.Location = new Point(370, 262);
			this.applyButton.Name = "applyButton";
			this.applyButton.Size = new Size(104, 21);
			this.applyButton.Text = "Apply";
			this.applyButton.UseVisualStyleBackColor = true;
			this.applyButton.Click += new EventHandler(this.applyButton_Click);

			this.cancelButton.ForeColor = Color.DarkBlue;
			this.cancelButton.Location = new Point(480, 262);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new Size(104, 21);
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new EventHandler(this.cancelButton_Click);

			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.BackColor = Color.FromArgb(224, 235, 243);
			this.ClientSize = new Size(596, 294);
			this.Controls.AddRange(new Control[] {
				this.generalGroupBox, this.languageGroupBox, this.menuModeGroupBox, this.folderGroupBox,
				this.applyButton, this.cancelButton });
			this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OptionsWindow";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Options";
			((ISupportInitialize)(this.bufferNumericUpDown)).EndInit();
			((ISupportInitialize)(this.nImagesNumericUpDown)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
