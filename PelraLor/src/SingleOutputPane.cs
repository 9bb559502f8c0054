/*
 * Shows one logical output's settings as a two-column grid of names and tick boxes, and writes the
 * user's choice back to the model. UpdateInputsView rebuilds the grid from the model: first the
 * fixed output modes, chosen by the layout version, then one row per tool the output may follow.
 * When a box is ticked, the dirty-state handler clears the other ticked rows and raises a removed
 * event for each. The content-click handler then maps the ticked row's text to an output mode,
 * stores it on the model and raises an added event. The localized, upper-cased mode names are
 * shared state: they serve as both row text and lookup keys, so UpdateCulture must rebuild the
 * rows whenever it replaces them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using VisionToolLibrary5;
using System.Resources;
using System.Globalization;

namespace PelraLor
{
    /// <summary>
    /// Every cast of Model in this class is to LogicalOutput, so a model of any other type throws
    /// InvalidCastException as soon as rows are built or clicked.
    /// </summary>
    public class SingleOutputPane : VisionToolLibrary5.ParamView
    {
        public SingleOutputPane()
        {
            // Must run before the handlers below are attached, because it is what creates
            // dataGridView1.
            InitializeComponent();
            rm = new System.Resources.ResourceManager("PelraLor.Labels.OutputsPane2.culture", GetType().Assembly);
            _viewType = ViewType.DETAIL_VIEW;
            this.dataGridView1.CurrentCellDirtyStateChanged += dataGridView1_CurrentCellDirtyStateChanged;
            this.dataGridView1.CellContentClick += dataGridView1_CellContentClick;
        }

        #region Attributes

        /// <summary>
        /// Looks up the localized column headers and mode names for the current culture.
        /// </summary>
        private System.Resources.ResourceManager rm;
        private System.ComponentModel.IContainer components;
        private DataGridView dataGridView1;

        private DataGridViewTextBoxColumn IP;

        private DataGridViewCheckBoxColumn checkbox_col;
        private CultureInfo culture = CultureInfo.CurrentCulture;
        /// <summary>
        /// These start as upper-case defaults, and UpdateCulture replaces them with localized
        /// upper-case text. Each one is both a row's visible text and the key that maps a clicked
        /// row back to an output mode.
        /// </summary>
        private string outputMode_disabled = "DISABLED";
        private string outputMode_toggle = "TOGGLE";
        private string outputMode_partDetect = "PART_DETECT";
        private string outputMode_partPass = "PART_PASS";
        private string outputMode_partFail = "PART_FAIL";
        private string outputMode_busyReady = "BUSY_READY";
        private string outputMode_error = "ERROR";
        private string outputMode_trigger_overrun = "TRIGGER_OVERRUN";
        private string outputMode_delay_overrun = "DELAY_OVERRUN";

        #endregion

        #region Types

        private delegate void AutoSizeGridColumnsCallBack();

        private delegate void UpdateCultureCallBack();

        #endregion

        #region Properties

        public CultureInfo Culture
        {
            get
            {
                return culture;
            }
            set
            {
                culture = value;
                // This has no visible effect until the control's handle exists, because
                // UpdateCulture returns early before then.
                UpdateCulture(); // update texts
            }
        }

        #endregion

#region Methods

        public override void UpdatePreRunModeFlag()
        {
            // With no model the grid keeps whatever Enabled state it already had.
            if (this.Model != null)
            {
                if (this.Model.PreRunMode == (int) PreRunModes.CONFIGURABLE)
                {
                    this.dataGridView1.Enabled = true;
                }
                else
                {
                    this.dataGridView1.Enabled = false;
                }
            }
        }

        public override void UpdateParams()
        {
            // Only the tick column is refreshed here; the rows themselves are left as they are.
            // For example, with mode PART_PASS only the row whose upper-cased text is "PART_PASS"
            // is ticked.
            if (Model != null)
            {
                foreach (DataGridViewRow item in this.dataGridView1.Rows)
                {
                    // Assumes that column 0 holds a string and is never null; a null value would
                    // make ToUpper throw.
                    string cellValue = (string) item.Cells[0].Value;
                    bool flag = false;
                    OUTPUT_MODES oMode = ((LogicalOutput) this.Model).Mode;
                    switch (oMode)
                    {
                        case OUTPUT_MODES.DISABLED:
                            if (outputMode_disabled.Equals(cellValue.ToUpper()))
                            {
                                flag = true;
                            }
                            break;

                        case OUTPUT_MODES.TOGGLE:
                            if (outputMode_toggle.Equals(cellValue.ToUpper()))
                            {
                                flag = true;
                            }
                            break;

                        case OUTPUT_MODES.PART_DETECT:
                            flag = outputMode_partDetect.Equals(cellValue.ToUpper());
                            break;

                        case OUTPUT_MODES.PART_PASS:
                            flag = outputMode_partPass.Equals(cellValue.ToUpper());
                            break;

                        case OUTPUT_MODES.PART_FAIL:
                            flag = outputMode_partFail.Equals(cellValue.ToUpper());
                            break;

                        case OUTPUT_MODES.BUSY_READY:
                            if (outputMode_busyReady.Equals(cellValue.ToUpper()))
                            {
                                flag = true;
                            }
                            break;

                        case OUTPUT_MODES.ERROR:
                            if (outputMode_error.Equals(cellValue.ToUpper()))
                            {
                                flag = true;
                            }
                            break;

                        case OUTPUT_MODES.TRIGGER_OVERRUN:
                            if (outputMode_trigger_overrun.Equals(cellValue.ToUpper()))
                            {
                                flag = true;
                            }
                            break;

                        case OUTPUT_MODES.DELAY_OVERRUN:
                            if (outputMode_delay_overrun.Equals(cellValue.ToUpper()))
                            {
                                flag = true;
                            }
                            break;

                        // In input mode no mode row is ticked; instead, every row whose text
                        // matches a tool name in Model.Inputs is ticked. The match is exact and
                        // case-sensitive.
                        case OUTPUT_MODES.INPUT:
                            foreach (LogicalTool input in this.Model.Inputs)
                            {
                                if (input.ToolName.Equals(cellValue))
                                {
                                    flag = true;
                                    break;
                                }
                                continue;
                            }
                            break;
                    }
                    if (flag)
                    {
                        item.Cells[1].Value = true;
                    }
                    else
                    {
                        item.Cells[1].Value = false;
                    }
                }
            }
        }

        public override void UpdateCulture()
        {
            // Before the handle exists there is nothing to update, and Invoke would fail without
            // one.
            if (IsHandleCreated)
            {
                UpdateCultureCallBack uCulture = new UpdateCultureCallBack(UpdateCulture);
                if (this.InvokeRequired)
                {
                    // Runs this same method again on the UI thread, where InvokeRequired is false.
                    this.Invoke(uCulture);
                    return;
                }
                this.SuspendLayout();
                IP.HeaderText = rm.GetString("label3", culture);// "Mode:";
                checkbox_col.HeaderText = rm.GetString("checked", culture);// "Checked";
                // The names are upper-cased so that they can be compared with the upper-cased cell
                // text in UpdateParams.
                outputMode_disabled = rm.GetString("imageComboBox123_item0", culture).ToUpper();
                outputMode_toggle = rm.GetString("imageComboBox123_item1", culture).ToUpper();
                outputMode_partDetect = rm.GetString("imageComboBox123_item2", culture).ToUpper();
                outputMode_partPass = rm.GetString("imageComboBox123_item3", culture).ToUpper();
                outputMode_partFail = rm.GetString("imageComboBox123_item4", culture).ToUpper();
                outputMode_busyReady = rm.GetString("imageComboBox123_item5", culture).ToUpper();
                outputMode_error = rm.GetString("imageComboBox123_item6", culture).ToUpper();
                outputMode_trigger_overrun = rm.GetString("imageComboBox123_item7", culture).ToUpper();
                outputMode_delay_overrun = rm.GetString("imageComboBox123_item8", culture).ToUpper();
                // The rows are rebuilt because their text was copied from the old names; matching
                // them against the new names would otherwise fail.
                UpdateInputsView();
                this.ResumeLayout();
            }
        }

        public override void UpdateLayout()
        {
            UpdateInputsView(); 
            GridAutoResizeColumns();
        }

        /// <summary>
        /// Update the visible properties.
        /// </summary>
        protected override void UpdateInputsView()
        {
            // The rows are cleared even when Model is null, so a pane without a model shows an
            // empty grid.
            dataGridView1.Rows.Clear();
            if (this.Model != null)
            {
                // Layout version 0 lists seven modes, version 2 lists six (it drops PART_DETECT),
                // and any other version lists only four: disabled, toggle, busy/ready and error.
                // None of them shows the two overrun modes.
                if (_layoutVersion == 0)
                {
                    // Define the rows.
                    dataGridView1.Rows.Add(new object[] { this.outputMode_disabled, ((LogicalOutput)this.Model).Mode == OUTPUT_MODES.DISABLED });
                    dataGridView1.Rows.Add(new object[] { this.outputMode_toggle, ((LogicalOutput)this.Model).Mode == OUTPUT_MODES.TOGGLE });
                    dataGridView1.Rows.Add(new object[] { this.outputMode_partDetect, ((LogicalOutput)this.Model).Mode == OUTPUT_MODES.PART_DETECT });
                    dataGridView1.Rows.Add(new object[] { this.outputMode_partPass, ((LogicalOutput)this.Model).Mode == OUTPUT_MODES.PART_PASS });
                    dataGridView1.Rows.Add(new object[] { this.outputMode_partFail, ((LogicalOutput)this.Model).Mode == OUTPUT_MODES.PART_FAIL });
                    dataGridView1.Rows.Add(new object[] { this.outputMode_busyReady, ((LogicalOutput)this.Model).Mode == OUTPUT_MODES.BUSY_READY });
                    dataGridView1.Rows.Add(new object[] { this.outputMode_error, ((LogicalOutput)this.Model).Mode == OUTPUT_MODES.ERROR });
                }
                else if (_layoutVersion == 2) // output does not have: PART DETECT
                {
                    dataGridView1.Rows.Add(new object[] { this.outputMode_disabled, ((LogicalOutput)this.Model).Mode == OUTPUT_MODES.DISABLED });
                    dataGridView1.Rows.Add(new object[] { this.outputMode_toggle, ((LogicalOutput)this.Model).Mode == OUTPUT_MODES.TOGGLE });
                    dataGridView1.Rows.Add(new object[] { this.outputMode_partPass, ((LogicalOutput)this.Model).Mode == OUTPUT_MODES.PART_PASS });
                    dataGridView1.Rows.Add(new object[] { this.outputMode_partFail, ((LogicalOutput)this.Model).Mode == OUTPUT_MODES.PART_FAIL });
                    dataGridView1.Rows.Add(new object[] { this.outputMode_busyReady, ((LogicalOutput)this.Model).Mode == OUTPUT_MODES.BUSY_READY });
                    dataGridView1.Rows.Add(new object[] { this.outputMode_error, ((LogicalOutput)this.Model).Mode == OUTPUT_MODES.ERROR });
                }
                else
                {
                    // Define the rows.
                    dataGridView1.Rows.Add(new object[] { this.outputMode_disabled, ((LogicalOutput)this.Model).Mode == OUTPUT_MODES.DISABLED });
                    dataGridView1.Rows.Add(new object[] { this.outputMode_toggle, ((LogicalOutput)this.Model).Mode == OUTPUT_MODES.TOGGLE });
                    dataGridView1.Rows.Add(new object[] { this.outputMode_busyReady, ((LogicalOutput)this.Model).Mode == OUTPUT_MODES.BUSY_READY });
                    dataGridView1.Rows.Add(new object[] { this.outputMode_error, ((LogicalOutput)this.Model).Mode == OUTPUT_MODES.ERROR });
                }
                // Each allowed input gets its own row after the mode rows, ticked when the output
                // already follows that input.
                foreach (LogicalTool logicalTool in Model.AllowedInputs)
                {
                    dataGridView1.Rows.Add(new object[] { logicalTool.ToolName, Model.Inputs.Contains(logicalTool) });
                }
                // Repaints the grid right away.
                Update(); 
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // The grid is rebuilt on every visibility change, both shown and hidden, so the ticks
            // always reflect the model.
            UpdateInputsView();
        }

        /// <summary>
        /// When user clicks on checkbox 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Only the tick column reacts, and only when the box ends up ticked. The value may be
            // a bool True or the column's string "true", so it is compared by upper-cased text.
            if (dataGridView1.CurrentCell.ColumnIndex == 1) // mode col
            {
                if (dataGridView1.CurrentCell.Value.ToString().ToUpper().Equals("TRUE"))
                {
                    string modeName = dataGridView1.CurrentRow.Cells[0].Value.ToString();
                    OUTPUT_MODES mode;
                    // Rows are matched against the same strings that built them, so an exact
                    // comparison is enough. Any text that matches no mode name must come from an
                    // input row.
                    if (modeName.Equals(outputMode_disabled))
                        mode = OUTPUT_MODES.DISABLED;
                    else if (modeName.Equals(outputMode_toggle))
                        mode = OUTPUT_MODES.TOGGLE;
                    else if (modeName.Equals(outputMode_partPass))
                        mode = OUTPUT_MODES.PART_PASS;
                    else if (modeName.Equals(outputMode_partDetect))
                        mode = OUTPUT_MODES.PART_DETECT;
                    else if (modeName.Equals(outputMode_partFail))
                        mode = OUTPUT_MODES.PART_FAIL;
                    else if (modeName.Equals(outputMode_busyReady))
                        mode = OUTPUT_MODES.BUSY_READY;
                    else if (modeName.Equals(outputMode_error))
                        mode = OUTPUT_MODES.ERROR;
                    else if (modeName.Equals(outputMode_trigger_overrun))
                        mode = OUTPUT_MODES.TRIGGER_OVERRUN;
                    else if (modeName.Equals(outputMode_delay_overrun))
                        mode = OUTPUT_MODES.DELAY_OVERRUN;
                    else mode = OUTPUT_MODES.INPUT; // function name
                    // Choosing an input always raises the event, even when the output is already
                    // in input mode, because a different input may have been picked. Clicking the
                    // mode that is already set does nothing.
                    if (mode == OUTPUT_MODES.INPUT ||
                        ((LogicalOutput)this.Model).Mode != mode)
                    {
                        ((LogicalOutput)this.Model).Mode = mode;
                        string modename = LogicalOutputMode.GetModeName(((LogicalOutput)this.Model).Mode);
                        // An empty name from GetModeName falls back to the row's own text.
                        if (modename.Equals(""))
                        {
                            modename = dataGridView1.CurrentRow.Cells[0].Value.ToString();
                        }
                        ParamEventArgs parameter = new ParamEventArgs((int)ParamEventHandling.PARAM_ADDED, modename);
                        ActivateParamEvent(parameter);
                    }
                }
            }
        }

        /// <summary>
        /// When a cell is dirty, act according
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridView1_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Check for changes to the cell(s) in the "Select" column.
            if (dataGridView1.CurrentCell.ColumnIndex == 1)
            {
                // Looks for a ticked box on any row other than the current one.
                bool anyChecked = false;
                foreach (DataGridViewRow row in this.dataGridView1.Rows)
                {
                    if ((!row.Equals(dataGridView1.CurrentRow)) && row.Cells[1].Value.ToString().ToUpper().Equals("TRUE"))
                    {
                        anyChecked = true;
                    }
                }
                // If no other row is ticked and the current box was ticked, the user is unticking
                // the only selection, so the edit is undone to keep one row ticked.
                if (!anyChecked && dataGridView1.CurrentCell.Value.ToString().ToUpper().Equals("TRUE"))
                {
                    //Cancel current cell
                    dataGridView1.CancelEdit();
                    return;
                }
                else
                {
                    // Commit change to cells in the "Select" column.
                    dataGridView1.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
                foreach (DataGridViewRow row in this.dataGridView1.Rows)
                {
                    if (((!row.Equals(dataGridView1.CurrentRow)) && row.Cells[1].Value.ToString().ToUpper().Equals("TRUE")))
                    {
                        //uncheck remaining boxes/radio buttons
                        row.Cells[1].Value = false;
                        // The removed event is named from the model's mode as it stands now, or
                        // from the row's text when GetModeName returns an empty name.
                        string modeName = LogicalOutputMode.GetModeName(((LogicalOutput)this.Model).Mode);
                        if (modeName.Equals(""))
                        {
                            modeName = row.Cells[0].Value.ToString();
                        }
                        ParamEventArgs parameter = new ParamEventArgs((int)ParamEventHandling.PARAM_REMOVED,modeName);
                        ActivateParamEvent(parameter);
                    }
                }
            }
        }


        /// <summary>
        /// User Disabled the outputs
        /// Set mode to outputs
        /// Uncheck all the rerst
        /// </summary>
        public void DisableOutput()
        {
            // Ticks the disabled row and clears every other row, raising one added event and one
            // removed event per other row. The mode is set last, so the removed events carry the
            // previous mode.
            foreach (DataGridViewRow row in this.dataGridView1.Rows)
            {
                // An exact comparison is enough here, because the row texts were built from these
                // same fields.
                if (row.Cells[0].Value.ToString().Equals(outputMode_disabled)){
                    row.Cells[1].Value = true;
                    // Update original params
                    ParamEventArgs parameter = new ParamEventArgs((int)ParamEventHandling.PARAM_ADDED, outputMode_disabled);
                    ActivateParamEvent(parameter);
                }
                else
                {
                    row.Cells[1].Value = false;
                    string modeName = LogicalOutputMode.GetModeName(((LogicalOutput)this.Model).Mode);
                    if (modeName.Equals(""))
                    {
                        modeName = row.Cells[0].Value.ToString();
                    }
                    ParamEventArgs parameter = new ParamEventArgs((int)ParamEventHandling.PARAM_REMOVED, modeName);
                    ActivateParamEvent(parameter);
                }
            }
            ((LogicalOutput)this.Model).Mode = OUTPUT_MODES.DISABLED;
        }

        private void SingleOutputPane_EnabledChanged(object sender, EventArgs e)
        {
            // Only the default cell colours change; the grid's own Enabled state is set by
            // UpdatePreRunModeFlag.
            if (base.Enabled)
            {
                // Set the selection background color for all the cells.
                dataGridView1.DefaultCellStyle.BackColor = Color.White;
                dataGridView1.DefaultCellStyle.ForeColor = Color.DarkBlue;
                dataGridView1.DefaultCellStyle.SelectionBackColor = Color.White;
                dataGridView1.DefaultCellStyle.SelectionForeColor = Color.DarkBlue;
            }
            else
            {
                // Set the selection background color for all the cells.
                dataGridView1.DefaultCellStyle.BackColor = Color.LightGray;
                dataGridView1.DefaultCellStyle.ForeColor = SystemColors.GrayText;
                dataGridView1.DefaultCellStyle.SelectionBackColor = Color.LightGray;
                dataGridView1.DefaultCellStyle.SelectionForeColor = SystemColors.GrayText;
            }
        }

        private void GridAutoResizeColumns()
        {
            // Marshals the call to the UI thread, where this same method runs again.
            if (this.InvokeRequired)
            {
                AutoSizeGridColumnsCallBack cb = new AutoSizeGridColumnsCallBack(GridAutoResizeColumns);
                this.Invoke(cb);
            }
            else
            {
                // Sizes columns to their content, then gives the tick column the leftover width
                // less 30 for the scrollbar. For example, in a 255-pixel grid with columns of 150
                // and 57, the tick column grows by 255 - 207 - 30 = 18, to 75.
                dataGridView1.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
                int total = 0;
                foreach (DataGridViewColumn col in dataGridView1.Columns)
                {
                    total += col.Width;
                }
                dataGridView1.Columns[1].Width += (dataGridView1.Width - total - 30); // 30 for srollbar
                this.dataGridView1.Refresh();
            }
        }

        /// <summary>
        /// Columns are fitted again once a resize has completed.
        /// </summary>
        public override void Adjust4ResizeWhenCompleted()
        {
            GridAutoResizeColumns();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The tick column stores the strings "true" and "false" rather than bools, which is why
        /// the handlers compare cell values by their upper-cased text. The name column is
        /// read-only, so the tick boxes are the only cells a user can edit.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.IP = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.checkbox_col = new DataGridViewCheckBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            //
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeColumns = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.BackgroundColor = System.Drawing.Color.WhiteSmoke;
            this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridView1.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.DarkBlue;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.IP, 
            this.checkbox_col});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.DarkBlue;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.DarkBlue;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView1.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnKeystroke;
            this.dataGridView1.EnableHeadersVisualStyles = false;
            this.dataGridView1.GridColor = System.Drawing.Color.WhiteSmoke;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Sunken;
            this.dataGridView1.RowHeadersVisible = false;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.White;
            this.dataGridView1.RowsDefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(255, 110);
            this.dataGridView1.TabIndex = 56;
            // 
            // IP
            //
            dataGridViewCellStyle4.NullValue = null;
            this.IP.DefaultCellStyle = dataGridViewCellStyle4;
            this.IP.HeaderText = "Mode";
            this.IP.Name = "IP";
            this.IP.ReadOnly = true;
            this.IP.Resizable = DataGridViewTriState.True;
            this.IP.Width = 195;
            // 
            // checkbox_col
            // 
            this.checkbox_col.FalseValue = "false";
            this.checkbox_col.HeaderText = "Checked";
            this.checkbox_col.Name = "checkbox_col";
            this.checkbox_col.TrueValue = "true";
            this.checkbox_col.Width = 57;
            // 
            // SingleOutputPane
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.dataGridView1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.DarkBlue;
            this.Name = "SingleOutputPane";
            this.Size = new System.Drawing.Size(255, 110);
            this.EnabledChanged += SingleOutputPane_EnabledChanged;
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

        }

#endregion

    }
}
