/*
 * Shows and edits the settings of the `ShapeMatchTool` held in `_model`. `UpdateParams` copies the
 * model's values into the name box and the four sliders. `UpdateResult` shows the latest score and
 * match count, coloured by whether they meet those settings. `UpdateCulture` reloads the caption
 * texts and `UpdatePreRunModeFlag` turns editing on or off. User edits go back as a
 * `ParamEventArgs` with a numeric code through `ActivateParamEvent`; sliders send theirs on mouse
 * release and the name box on Enter.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using VisionToolLibrary5;

namespace CustomSteps
{
    public partial class SMCounterParams : ParamView
    {
        /// <summary>
        /// One tooltip serves all four sliders; each hover or move replaces that slider's text with
        /// its current value.
        /// </summary>
        private ToolTip ToolTip1;
        /// <summary>
        /// Set while `UpdateParams` and `UpdateCulture` write into the controls; every handler that
        /// raises a parameter event checks it and stays silent while it is set.
        /// </summary>
        private bool _updatingParams = false;

        public SMCounterParams()
        {
            ToolTip1 = new ToolTip();
            InitializeComponent();
            _viewType = SHOW_TOOL_SETTINGS;
            // Zero delay plus ShowAlways makes the value tip appear at once, even when the parent
            // form is not the active window.
            ToolTip1.InitialDelay = 0;
            ToolTip1.ShowAlways = true;
            ToolTip1.ForeColor = Color.DarkBlue;
        }

        public override void UpdateResult()
        {
            base.UpdateResult();
            // Only the upper end is clamped, to the bar's maximum of 100; a score of 130 is shown
            // as 100.
            int score = ((ShapeMatchTool)_model).SCORE;

            if (score > progressEx2.Maximum)
            {
                score = progressEx2.Maximum;
            }
            progressEx2.Value = score;
            // The clamped score is compared with the threshold slider: with a threshold of 70, a
            // score of 75 draws green and 65 draws red.
            if (progressEx2.Value >= colorSlider1.Value)
            {
                progressEx2.DrawingColor = Color.Chartreuse;
            }
            else
            {
                progressEx2.DrawingColor = Color.Red;
            }
            // Stays 0 when there are no results, so `NUM_MATCH` is read only after a run has
            // produced some.
            int findings = 0;
            if (((ShapeMatchTool)_model).Results != null)
            { 
                findings = ((ShapeMatchTool)_model).NUM_MATCH;
            }
            progressExDS1.Value = findings;
            // Pass range is inclusive at both ends: with min 1 and max 10, counts 1 and 10 draw
            // green, while 0 and 11 draw red. The count is assigned without clamping.
            if (findings >= colorSlider5.Value && findings <= colorSlider4.Value)
            {
                progressExDS1.DrawingColor = Color.Chartreuse;
            }
            else
            {
                progressExDS1.DrawingColor = Color.Red;
            }

            // The LED takes one of two colour codes, chosen by the model's overall result.
            if (_model.Result)
            {
                led1.setColor(4);
            }
            else
            {
                led1.setColor(0);
            }
        }

        public override void UpdateParams()
        {
            // Raised first so the values written below are not taken as user edits.
            _updatingParams = true;
            textBox1.Text = ((ShapeMatchTool)_model).ToolName;
            // The threshold is clamped only to the slider's maximum before it is assigned.
            int score = ((ShapeMatchTool)_model).MATCH_THRESHOLD;
            if (score > colorSlider1.Maximum)
            {
                score = colorSlider1.Maximum;
            }
            colorSlider1.Value = score;
            int minimumHit = ((ShapeMatchTool)_model).MIN_COUNT;
            // The minimum count is assigned as is, with no clamping.
            colorSlider5.Value = minimumHit;
            int maximumHit = ((ShapeMatchTool)_model).MAX_COUNT;
            if (maximumHit > colorSlider4.Maximum)
            {
                maximumHit = colorSlider4.Maximum;
            }
            // Direct assignment here skips the Scroll handlers, so a model whose minimum exceeds
            // its maximum is shown as it is.
            colorSlider4.Value = maximumHit;
            int distance = ((ShapeMatchTool)_model).MIN_OBJ_DISTANCE;
            // The distance is clamped at both ends, so an out-of-range model value lands on the
            // nearest end of the slider.
            if (distance < colorSlider2.Minimum)
            {
                distance = colorSlider2.Minimum;
            }
            if (distance > colorSlider2.Maximum)
            {
                distance = colorSlider2.Maximum;
            }
            colorSlider2.Value = distance;
            _updatingParams = false;
        }

        public override void UpdateCulture()
        {
            _updatingParams = true;
            CultureInfo culture = _model.Culture;
            // The texts come from the resource set `CustomSteps.Labels.SMCounterParams.culture` in
            // this assembly and are looked up in the model's culture.
            ResourceManager resources = 
                new ResourceManager("CustomSteps.Labels.SMCounterParams.culture", GetType().Assembly);
            // Layout is suspended so the relabelled controls are laid out once, at `ResumeLayout`,
            // rather than after each text change.
            SuspendLayout();
            groupBox1.Text = resources.GetString("groupBox1", culture);
            groupBox3.Text = resources.GetString("groupBox3", culture);
            label2.Text = resources.GetString("label2", culture);
            label3.Text = resources.GetString("label3", culture);
            label4.Text = resources.GetString("label4", culture);
            label6.Text = resources.GetString("label6", culture);
            groupBox2.Text = resources.GetString("groupBox2", culture);
            label11.Text = resources.GetString("label11", culture);
            label12.Text = resources.GetString("label12", culture);
            label13.Text = resources.GetString("label13", culture);
            label20.Text = resources.GetString("label20", culture);
            skinButton1.Text = resources.GetString("skinButton1", culture);
            _updatingParams = false;
            ResumeLayout();
        }

        public override void UpdatePreRunModeFlag()
        {
            // Editing is allowed only when `PreRunMode` is exactly 1; any other value disables the
            // name box, the delete button and all four sliders.
            if (Model.PreRunMode == 1)
            {
                textBox1.Enabled = true;
                skinButton1.Enabled = true;
                colorSlider1.Enabled = true;
                colorSlider4.Enabled = true;
                colorSlider5.Enabled = true;
                colorSlider2.Enabled = true;
            }
            else
            {
                textBox1.Enabled = false;
                skinButton1.Enabled = false;
                colorSlider1.Enabled = false;
                colorSlider4.Enabled = false;
                colorSlider5.Enabled = false;
                colorSlider2.Enabled = false;
            }
        }

        public override void UpdateName()
        {
            // Restores the name from the model, discarding any text typed but not committed.
            textBox1.Text = _model.ToolName;
        }

        #region Form events

        private void colorSlider1_MouseMove(object sender, MouseEventArgs e)
        {
            // The threshold tip carries a percent sign; the count and distance tips show the bare
            // number.
            ToolTip1.SetToolTip(colorSlider1, colorSlider1.Value + "%");
            colorSlider1.Refresh();
        }

        private void colorSlider1_MouseHover(object sender, EventArgs e)
        {
            ToolTip1.SetToolTip(colorSlider1, colorSlider1.Value + "%");
            colorSlider1.Refresh();
        }

        private void colorSlider1_MouseUp(object sender, MouseEventArgs e)
        {
            // The value is read on release, so intermediate positions during a drag are never
            // sent; code 9 carries the match threshold.
            int value = colorSlider1.Value;
            ParamEventArgs args = new ParamEventArgs(9, value);
            if (!_updatingParams)
            {
                ActivateParamEvent(args);
            }
        }

        private void colorSlider5_MouseMove(object sender, MouseEventArgs e)
        {
            ToolTip1.SetToolTip(colorSlider5, colorSlider5.Value + "");
            colorSlider5.Refresh();

        }

        private void colorSlider5_MouseHover(object sender, EventArgs e)
        {
            ToolTip1.SetToolTip(colorSlider5, colorSlider5.Value + "");
            colorSlider5.Refresh();
        }

        private void colorSlider4_MouseMove(object sender, MouseEventArgs e)
        {
            ToolTip1.SetToolTip(colorSlider4, colorSlider4.Value + "");
            colorSlider4.Refresh();

        }

        private void colorSlider4_MouseHover(object sender, EventArgs e)
        {
            ToolTip1.SetToolTip(colorSlider4, colorSlider4.Value + "");
            colorSlider4.Refresh();
        }

        private void colorSlider4_Scroll(object sender, ScrollEventArgs e)
        {
            // Keeps max ≥ min while dragging: with min at 5, moving max down to 3 snaps it back to
            // 5.
            if (colorSlider4.Value < colorSlider5.Value)
            {
                colorSlider4.Value = colorSlider5.Value;
            }
        }

        private void colorSlider5_Scroll(object sender, ScrollEventArgs e)
        {
            // Mirror rule for the minimum: with max at 8, dragging min to 9 snaps it back to 8.
            if (colorSlider5.Value > colorSlider4.Value)
            {
                colorSlider5.Value = colorSlider4.Value;
            }
        }

        private void colorSlider5_MouseUp(object sender, MouseEventArgs e)
        {
            int low = colorSlider5.Value;
            // Code 12 carries the minimum count and code 13 the maximum; each is sent on its own
            // release.
            ParamEventArgs args = new ParamEventArgs(12, low);
            if (!_updatingParams)
            {
                ActivateParamEvent(args);
            }
        }

        private void colorSlider4_MouseUp(object sender, MouseEventArgs e)
        {
            int high = colorSlider4.Value;
            ParamEventArgs args = new ParamEventArgs(13, high);
            if (!_updatingParams)
            {
                ActivateParamEvent(args);
            }
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            // Code 4 carries the tool name, the same code used when Enter is pressed in the box.
            ParamEventArgs args = new ParamEventArgs(4, textBox1.Text);
            if (!_updatingParams)
            {
                ActivateParamEvent(args);
            }
        }

        private void textBox1_LostFocus(object sender, EventArgs e)
        {
            // Leaving the box hides the error mark and reloads the model's name, so text not
            // committed with Enter is dropped.
            errorLabel.Visible = false;
            UpdateName();
        }

        private void skinButton1_Click(object sender, EventArgs e)
        {
            // Code 10 asks for this tool's deletion and carries no value.
            ParamEventArgs args = new ParamEventArgs(10, null);
            if (!_updatingParams)
            {
                ActivateParamEvent(args);
            }
        }

        private void textBox1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // When the model allows ASCII only, any character above 127 is swallowed and the red
            // mark is shown; any other key hides the mark.
            if (Model.ASCIIOnly && e.KeyChar > 127)
            {
                errorLabel.Visible = true;
                e.Handled = true;
            }
            else
            {
                errorLabel.Visible = false;
            }
            // Enter commits the current text as the name under code 4.
            if (e.KeyChar == '\r')
            {
                ParamEventArgs args = new ParamEventArgs(4, textBox1.Text);
                if (!_updatingParams)
                {
                    ActivateParamEvent(args);
                }
            }
        }

        private void colorSlider2_MouseHover(object sender, EventArgs e)
        {
            ToolTip1.SetToolTip(colorSlider2, colorSlider2.Value + "");
            colorSlider2.Refresh();
        }

        private void colorSlider2_MouseMove(object sender, MouseEventArgs e)
        {
            ToolTip1.SetToolTip(colorSlider2, colorSlider2.Value + "");
            colorSlider2.Refresh();
        }

        private void colorSlider2_MouseUp(object sender, MouseEventArgs e)
        {
            int distance = colorSlider2.Value;
            // Code 14 carries the minimum object distance, read when the mouse is released.
            ParamEventArgs args = new ParamEventArgs(14, distance);
            if (!_updatingParams)
            {
                ActivateParamEvent(args);
            }
        }

        #endregion
    }
}
