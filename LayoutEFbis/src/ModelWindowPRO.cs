/*
 * Lets the user pick the sensor model of a new inspection from four radio buttons, each carrying
 * its model code in Tag. The constructor checks the button whose code equals the model passed in,
 * and falls back to the first. OK reads the code of the checked button back out of Tag and reports
 * it through UserEvent, while Cancel reports without a value. Both buttons set DialogResult, which
 * ends a modal ShowDialog, so a host can rely on either the result or the event. Texts come from
 * the designer or, when a culture is given, from the LayoutEFbis.Labels.ModelWindowPRO.culture
 * resources.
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
	/// <summary>
	/// Asks which sensor model a new inspection is for: object basic (0), object advanced (1), ID (2)
	/// or PRO (255), starting from the model given. UserEvent: MODEL_SELECTED (0) with the model
	/// code (int) as value and dialog result OK, or CANCEL (1) with dialog result Cancel.
	/// </summary>
	public class ModelWindowPRO : Form
	{
		public const int MODEL_SELECTED = 0;
		public const int CANCEL = 1;

		private CultureInfo culture;

		private IContainer components;
		private Label messageLabel;
		private SkinRadioButton objBasicRadioButton;
		private SkinRadioButton objAdvancedRadioButton;
		private SkinRadioButton idRadioButton;
		private SkinRadioButton proRadioButton;
		private SkinButton okButton;
		private SkinButton cancelButton;

		public ModelWindowPRO(int modelType, CultureInfo culture, Form owner)
		{
			InitializeComponent();

			this.Owner = owner;

			// The model codes are those of the sensor (ParamsTable.GetModelType); any other starts on
			// the first.
			foreach(SkinRadioButton button in new SkinRadioButton[] { objBasicRadioButton, objAdvancedRadioButton, idRadioButton, proRadioButton })
			{
				// Tag is unboxed as int, so it must hold a boxed int, which is how NewRadioButton
				// stores it.
				if((int)button.Tag == modelType)
					button.Checked = true;
			}
			// When nothing matched, the three other buttons are still unchecked, so a model of 7
			// ends on object basic.
			if(!objAdvancedRadioButton.Checked && !idRadioButton.Checked && !proRadioButton.Checked)
				objBasicRadioButton.Checked = true;

			// With no culture the designer texts stay in place.
			if(culture != null)
			{
				this.culture = culture;
				UpdateCulture();
			}
		}

		private void UpdateCulture()
		{
			ResourceManager resourceManager = new ResourceManager("LayoutEFbis.Labels.ModelWindowPRO.culture", this.GetType().Assembly);

			this.SuspendLayout();
			this.Text = resourceManager.GetString("title", culture);
			messageLabel.Text = resourceManager.GetString("messageLabel", culture);
			objBasicRadioButton.Text = resourceManager.GetString("objBasicRadioButton", culture);
			objAdvancedRadioButton.Text = resourceManager.GetString("objAdvancedRadioButton", culture);
			idRadioButton.Text = resourceManager.GetString("idRadioButton", culture);
			proRadioButton.Text = resourceManager.GetString("proRadioButton", culture);
			okButton.Text = resourceManager.GetString("okButton", culture);
			cancelButton.Text = resourceManager.GetString("cancelButton", culture);
			this.ResumeLayout();
		}

		void okButton_Click(object sender, EventArgs e)
		{
			// With no button checked the code stays 0; if several are checked, the last one in the
			// array wins.
			int modelType = 0;
			foreach(SkinRadioButton button in new SkinRadioButton[] { objBasicRadioButton, objAdvancedRadioButton, idRadioButton, proRadioButton })
			{
				if(button.Checked)
					modelType = (int)button.Tag;
			}
			// The result is set before the event is raised, so handlers already see OK.
			this.DialogResult = DialogResult.OK;
			ActivateUserEvent(new UserEventArgs(0, MODEL_SELECTED, modelType));
		}

		void cancelButton_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			// The value is null on cancel; only MODEL_SELECTED carries a model code.
			ActivateUserEvent(new UserEventArgs(0, CANCEL, null));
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

		private static SkinRadioButton NewRadioButton(string name, string text, int modelType, int y)
		{
			SkinRadioButton button = new SkinRadioButton();
			button.BackColor = Color.Transparent;
			button.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			button.ForeColor = Color.DarkBlue;
			button.Location = new Point(24, y);
			button.Name = name;
			button.Size = new Size(220, 18);
			// The model code travels in Tag, and both the constructor and okButton_Click read it
			// back from there.
			button.Tag = modelType;
			button.Text = text;
			button.UseVisualStyleBackColor = true;
			return button;
		}

		private void InitializeComponent()
		{
			this.messageLabel = new Label();
			this.objBasicRadioButton = NewRadioButton("objBasicRadioButton", "Object basic", 0, 40);
			this.objAdvancedRadioButton = NewRadioButton("objAdvancedRadioButton", "Object advanced", 1, 64);
			this.idRadioButton = NewRadioButton("idRadioButton", "ID", 2, 88);
			this.proRadioButton = NewRadioButton("proRadioButton", "PRO", 255, 112);
			this.okButton = new SkinButton();
			this.cancelButton = new SkinButton();
			this.SuspendLayout();

			this.messageLabel.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.messageLabel.ForeColor = Color.DarkBlue;
			this.messageLabel.Location = new Point(12, 12);
			this.messageLabel.Name = "messageLabel";
			this.messageLabel.Size = new Size(250, 18);
			this.messageLabel.Text = "Sensor model of the new inspection";

			this.okButton.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.okButton.ForeColor = Color.DarkBlue;
			this.okButton.Location = new Point(12, 146);
			this.okButton.Name = "okButton";
			this.okButton.Size = new Size(104, 21);
			this.okButton.TabIndex = 4;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new EventHandler(this.okButton_Click);

			this.cancelButton.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.cancelButton.ForeColor = Color.DarkBlue;
			this.cancelButton.Location = new Point(158, 146);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new Size(104, 21);
			this.cancelButton.TabIndex = 5;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new EventHandler(this.cancelButton_Click);

			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.BackColor = Color.FromArgb(224, 235, 243);
			this.ClientSize = new Size(274, 178);
			this.ControlBox = false;
			this.Controls.AddRange(new Control[] {
				this.messageLabel, this.objBasicRadioButton, this.objAdvancedRadioButton, this.idRadioButton,
				this.proRadioButton, this.okButton, this.cancelButton });
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ModelWindowPRO";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Sensor model";
			this.ResumeLayout(false);
		}
	}
}
