/*
 * Fills a two-column list from the root's child elements and places it, through the LayoutContent
 * hook, between the inherited message and buttons. The inherited constructor has already labelled
 * and laid out the window by then, so this constructor does both again once the list is filled,
 * which also makes the window tall enough to show it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Globalization;
using System.Xml;

namespace LayoutEFbis
{
	/// <summary>
	/// The question asked before a settings file is uploaded to the sensor: under the message it
	/// lists the settings the file holds (each element under the root, with its text). Answers as
	/// QuestionWindowVariableDim.
	/// </summary>
	public class QuestionWindowUploadSettings : QuestionWindowVariableDim
	{
		private ListView settingsListView;
		private ColumnHeader settingColumn;
		private ColumnHeader valueColumn;

		public QuestionWindowUploadSettings(CultureInfo culture, Form owner, XmlDocument settings)
			: base(culture, owner)
		{
			InitializeComponent();

			foreach(XmlNode node in settings.DocumentElement.ChildNodes)
			{
				// Comments, whitespace and other non-element children get no row; for
				// <a>1</a><!--x--><b><c>2</c></b> the rows are a 1 and b 2, InnerText joining
				// nested text.
				if(node is XmlElement)
					settingsListView.Items.Add(new ListViewItem(new string[] { node.Name, node.InnerText }));
			}

			if(culture != null)
				UpdateCulture();
			AdjustLayout();
		}

		protected override void UpdateCulture()
		{
			// Off the UI thread, the base call re-enters this override through Invoke and labels
			// the list there, so the caller's own run stops at the check below.
			base.UpdateCulture();
			// The base window labels itself before this one has made its list.
			if(settingsListView == null || this.InvokeRequired)
				return;

			ResourceManager resourceManager = new ResourceManager("LayoutEFbis.Labels.QuestionWindowUploadSettings.culture", this.GetType().Assembly);
			this.Text = resourceManager.GetString("title", culture);
			settingColumn.Text = resourceManager.GetString("settingColumn", culture);
			valueColumn.Text = resourceManager.GetString("valueColumn", culture);
		}

		protected override int LayoutContent(int top)
		{
			if(settingsListView == null)
				return top;
			settingsListView.Top = top;
			// Example: message top 12 and height 15 give top 43, so the list spans 43 to 203 and
			// the buttons go to 215.
			return settingsListView.Bottom + 12;
		}

		private void InitializeComponent()
		{
			this.settingsListView = new ListView();
			this.settingColumn = new ColumnHeader();
			this.valueColumn = new ColumnHeader();
			this.SuspendLayout();

			this.settingColumn.Text = "Setting";
			this.settingColumn.Width = 150;
			this.valueColumn.Text = "Value";
			this.valueColumn.Width = 186;

			this.settingsListView.Columns.AddRange(new ColumnHeader[] { this.settingColumn, this.valueColumn });
			this.settingsListView.FullRowSelect = true;
			this.settingsListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this.settingsListView.Location = new Point(12, 40);
			this.settingsListView.Name = "settingsListView";
			this.settingsListView.Size = new Size(360, 160);
			this.settingsListView.TabIndex = 4;
			this.settingsListView.View = View.Details;

			this.Controls.Add(this.settingsListView);
			this.Name = "QuestionWindowUploadSettings";
			this.Text = "Upload settings";
			this.ResumeLayout(false);
		}
	}
}
