/*
 * Keeps an inspection model's output settings in sync with a panel showing a checkbox tree of
 * inspection-level and per-tool result parameters, a one-character separator box, a no-read
 * message box, and Ethernet and serial preview boxes. Assigning Model fills the tree and text
 * boxes, then subscribes to the model's InspectionEvent, which either rebuilds the tree or enables
 * or disables it from the model's pre-run mode. User edits write straight back into the model's
 * ParamsList dictionaries, tool GetResults flags, Semicolon and NoReadString, and are announced
 * through ActivateUserEvent. Refreshes that may come from other threads re-enter on the control's
 * thread through Invoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;

using VisionToolLibrary5;
using InspManagerDLL;

namespace PelraLor
{
    /// <summary>
    /// Outputs control panel.
    /// </summary>
    public partial class OutputsPanelAdv : ControlPanel
    {
        #region Local variables
        /// <summary>
        /// Used for every resource lookup in this panel, for both the panel's own labels and the
        /// tree node names; replaced through the Culture property.
        /// </summary>
        CultureInfo culture = CultureInfo.CurrentCulture;   // Current system culture
        /// <summary>
        /// Holds only this panel's own caption strings; parameter display names come from a second
        /// resource set built in UpdateTreeView.
        /// </summary>
        ResourceManager rm;             // Resource manager
        SVSInspection inspectionModel;     // Inspection model
        /// <summary>
        /// Flipped by any node's expand or collapse; when false, a rebuild expands every node, so a
        /// rough open or closed state survives rebuilds.
        /// </summary>
        bool treeViewCollapsed = true;  // Tree view Collapsed/Expanded flag
        /// <summary>
        /// True only while UpdateTreeView repopulates the tree; both mouse-leave handlers skip
        /// writing to the model while it is set.
        /// </summary>
        bool _updatingModel = false;     // Updating model flag
        /// <summary>
        /// Set by every check change and cleared once the mouse leaves the tree, so a burst of
        /// check edits produces one notification.
        /// </summary>
        bool modelChanged = false;       // Changes have been made flag
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public OutputsPanelAdv()
        {
            _viewType = 1;
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            // The strings looked up here are only applied by UpdateCulture, which runs from the
            // Culture setter, so the designer texts stay until Culture is assigned.
            rm = new System.Resources.ResourceManager("PelraLor.Labels.OutputsPanelAdv.culture", this.GetType().Assembly);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Inspection model.
        /// </summary>
        public SVSInspection Model
        {
            get { return inspectionModel; }

            // The old model is unsubscribed first, so reassigning the same model still leaves
            // exactly one handler attached. Assigning null only detaches: the tree and text boxes
            // keep their previous contents.
            set
            {
                // Unsubscribe from the previous model
                if (inspectionModel != null)
                    inspectionModel.InspectionEvent -= new SVSInspection.InspectionEventHandler(inspectionModel_InspectionEvent);
                // Store Inspection model
                inspectionModel = value;

                if (inspectionModel != null)
                {
                    UpdateTreeView();
                    UpdateTextBoxes();
                    //Subscribe to events
                    inspectionModel.InspectionEvent += new SVSInspection.InspectionEventHandler(inspectionModel_InspectionEvent);
                }
            }
        }

        /// <summary>
        /// Event type 11 only toggles the tree's enabled state, type 6 is ignored, and every other
        /// type rebuilds the whole tree.
        /// </summary>
        void inspectionModel_InspectionEvent(object sender, InspectionEventArgs se)
        {
            if (se._eventType == 11)
                UpdatePreRunModeFlag();
            else if (se._eventType != 6)
                UpdateTreeView();
        }

        void UpdatePreRunModeFlag()
        {
            // Invoke is synchronous, so the caller waits until the control's thread has applied
            // the flag.
            if (this.InvokeRequired)
            {
                UpdatePreRunModeFlagCallBack cb = new UpdatePreRunModeFlagCallBack(UpdatePreRunModeFlag);
                this.Invoke(cb, new object[] { });
            }
            else
            {
                // The tree is editable only while PreRunMode equals 1; any other value disables
                // it.
                if (Model.PreRunMode == 1)
                    treeView1.Enabled = true;
                else
                    treeView1.Enabled = false;
            }
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Update screen culture
        /// </summary>
        void UpdateCulture()
        {
            if (this.InvokeRequired)        // Invoking required?
            {
                UpdateCultureCallBack cb = new UpdateCultureCallBack(UpdateCulture);
                this.Invoke(cb, new object[] { });
                // The return stops the body from running a second time on the calling thread after
                // Invoke has finished.
                return;
            }
            // Handle any layout logic while components invisible
            this.SuspendLayout();
            label1.Text = rm.GetString("label1", culture);
            tabPage1.Text = rm.GetString("tab1", culture);
            tabPage2.Text = rm.GetString("tab2", culture);
            inspResGroupBox.Text = rm.GetString("inspResGroupBox", culture);
            noReadLabel.Text = rm.GetString("noReadLabel", culture);

            // Rebuilding re-translates the node labels, because UpdateTreeView looks them up with
            // the new culture.
            if (Model != null)
                UpdateTreeView();       // Update the tree view
                                        // Handle any layout logic while components now visible
            this.ResumeLayout();
        }
        #endregion
        #region Public properties
        /// <summary>
        /// Screen culture
        /// </summary>
        public CultureInfo Culture
        {
            get { return culture; }
            // Assigning the culture relabels the panel at once.
            set
            {
                culture = value;            // Update culture
                UpdateCulture();
            }
        }
        #endregion

        #region Public methods
        public override string GetHelpFile()
        {
            return "Step3_OutputSetup_exp";
        }
        #endregion
        #region Event handlers
        /// <summary>
        /// Mouse has left tree view.  Check for changes made.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void treeView1_MouseLeave(object sender, EventArgs e)
        {
            // Fires only if a check changed since the last time the pointer left the tree.
            if (modelChanged)
            {
                // Every tree-change notification uses these arguments, while the text box edits
                // use (13, 8, 1).
                UserEventArgs ea = new UserEventArgs(13, 7, 1);
                ActivateUserEvent(ea);
                modelChanged = false;
            }
        }

        /// <summary>
        /// Tree view node was checked.  Update model.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void treeView1_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Get the check node
            TreeNode tn = e.Node;
            // Top-level node?
            if (tn.Level == 0)
            {
                //If it's the tool just by itself
                if (((string)tn.Tag).Equals("TOOL"))
                {
                    // Check/uncheck all children
                    foreach (TreeNode tnNext in tn.Nodes)
                        tnNext.Checked = tn.Checked;
                    // Update tool
                    foreach (LogicalTool tool in inspectionModel.InspectionToolsPool)
                    {
                        // Tool nodes carry the raw ToolName as their text, so matching by text
                        // works; every pool tool with that name is updated.
                        if (tool.ToolName.Equals(tn.Text))
                            tool.GetResults = tn.Checked;
                    }
                }
                else
                {   // Update model
                    // A top-level node whose tag is not "TOOL" holds an inspection ParamsList key;
                    // a key missing from the dictionary is ignored.
                    if (inspectionModel.ParamsList.ContainsKey((string)tn.Tag))
                        inspectionModel.ParamsList[(string)tn.Tag] = tn.Checked;
                }
            }
            else
            {
                // A child node is tied to its tool only through the parent node's text.
                foreach (LogicalTool tool in inspectionModel.InspectionToolsPool)
                {
                    // Update tool params
                    if (tool.ToolName.Equals(tn.Parent.Text))
                    {
                        if (tool.ParamsList.ContainsKey((string)tn.Tag))
                        {
                            tool.ParamsList[(string)tn.Tag] = tn.Checked;

                            // Checking a parameter switches its tool's GetResults on, but
                            // unchecking one leaves it unchanged. Checking a tool node first
                            // checks each child, whose handler sets GetResults to true, and then
                            // the tool loop above sets it to the tool node's own state.
                            if (tool.GetResults || !tn.Checked)
                                continue;
                            else
                                tool.GetResults = true;
                        }
                    }
                }
            }
            // Also set for the cascaded child checks made from a tool node.
            modelChanged = true;
        }
        #endregion
        #region Private methods
        /// <summary>
        /// Update text box controls
        /// </summary>
        void UpdateTextBoxes()
        {
            // Called from the Model setter, which may run off the control's thread.
            if (this.InvokeRequired)        // Invoking required?
            {
                UpdateTextBoxesCallBack cb = new UpdateTextBoxesCallBack(UpdateTextBoxes);
                this.Invoke(cb, new object[] { });
            }
            else
            {
                if (inspectionModel != null)        // Model attached?
                {
                    // The separator character is shown as a one-character string, which matches
                    // the box's MaxLength of 1.
                    semicolonTextBox.Text = inspectionModel.Semicolon.ToString();
                    noReadTextBox.Text = inspectionModel.NoReadString;
                    // The text is still filled in when the box is disabled, so the stored message
                    // stays visible.
                    if (inspectionModel.NoReadStringEnabled)
                    {
                        noReadTextBox.Enabled = true;
                    }
                    else
                    {
                        noReadTextBox.Enabled = false;
                    }
                }
                else
                {
                    semicolonTextBox.Text = "";
                    noReadTextBox.Text = "";
                }
            }
        }
        /// <summary>
        /// Update the tree view
        /// </summary>
        void UpdateTreeView()
        {
            // With no model this does nothing, so any old nodes stay in place.
            if (inspectionModel != null)
            {
                if (this.InvokeRequired)        // Invoking required?
                {
                    UpdateTreeViewCallBack cb = new UpdateTreeViewCallBack(UpdateTreeView);
                    this.Invoke(cb, new object[] { });
                }
                else
                {
                    // Prevent updates
                    _updatingModel = true;
                    treeView1.SuspendLayout();      // Pause updating
                    // All nodes and their check state are discarded, and the model is the only
                    // source used to rebuild them.
                    treeView1.Nodes.Clear();        // Clear the list
                    // Only parameter keys are translated, and tool names are shown as they are.
                    ResourceManager paramsRm = new ResourceManager("PelraLor.Labels.ToolParamsNames.culture", this.GetType().Assembly);
                    //Load all the inspection element(s)
                    foreach (KeyValuePair<string, bool> iteratorKeyPair in inspectionModel.ParamsList)
                    {
                        // The text is the localized name, while the tag keeps the raw key that the
                        // check handler uses to write back to the model.
                        TreeNode tn = new TreeNode(paramsRm.GetString(iteratorKeyPair.Key, culture));
                        tn.Tag = (object)iteratorKeyPair.Key;
                        // The check state is set before the node joins treeView1, so the rebuild
                        // does not run the check handler.
                        tn.Checked = iteratorKeyPair.Value;
                        treeView1.Nodes.Add(tn);
                    }

                    // Load tools
                    foreach (LogicalTool tool in inspectionModel.InspectionToolsPool)
                    {
                        TreeNode tn = new TreeNode(tool.ToolName);
                        tn.Checked = tool.GetResults;
                        // This marker tells tool nodes apart from inspection parameter nodes in
                        // the check handler.
                        tn.Tag = (object)"TOOL";
                        // The cast goes through object because LogicalTool and
                        // SVSInspectionElement are unrelated at compile time. It throws if a
                        // pool entry is not an element.
                        foreach (KeyValuePair<string, bool> paramValue in ((SVSInspectionElement)(object)tool).ParamsList)
                        {
                            TreeNode tnChild = new TreeNode(paramsRm.GetString(paramValue.Key, culture));    // Child node
                            tnChild.Tag = (object)paramValue.Key;               // Store parameter key
                            tnChild.Checked = paramValue.Value;                 // Check node
                            tn.Nodes.Add(tnChild);                          // Add child node
                        }
                        // Tool nodes are added after all inspection parameter nodes.
                        treeView1.Nodes.Add(tn);                            // Add tree node
                    }

                    // Collapsed status?
                    if (!treeViewCollapsed)
                        treeView1.ExpandAll();      // Expand all nodes
                                                    // Enable updates
                    treeView1.ResumeLayout();
                    // Cleared only at the end, after all nodes exist again.
                    _updatingModel = false;
                }
            }
        }
        /// <summary>
        /// Tree view collapsed
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void treeView1_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            // Collapsing any single node marks the whole tree as collapsed. For example, if one
            // tool is expanded and another is collapsed, the next rebuild shows every node closed.
            treeViewCollapsed = true;
        }

        /// <summary>
        /// Tree view expanded
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void treeView1_AfterExpand(object sender, TreeViewEventArgs e)
        {
            treeViewCollapsed = false;
        }

        private void semicolonTextBox_MouseClick(object sender, MouseEventArgs e)
        {
            // Selecting the whole text lets the next key replace the single character.
            semicolonTextBox.SelectAll();
        }

        /// <summary>
        /// Runs when the mouse leaves the box, not on loss of focus. An empty box is reset to
        /// "&amp;" before conversion, because Convert.ToChar needs exactly one character.
        /// </summary>
        private void semicolonTextBox_Leave(object sender, EventArgs e)
        {
            if (!_updatingModel)
            {
                if (semicolonTextBox.Text.Length == 0)
                {
                    semicolonTextBox.Text = "&";
                }
                inspectionModel.Semicolon = Convert.ToChar(semicolonTextBox.Text);
            }
        }

        private void semicolonTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only ASCII keys get through, and any other key is discarded below.
            if (e.KeyChar <= 127)
            {
                if (e.KeyChar == 13) // enter
                {
                    if (semicolonTextBox.Text.Length == 0)
                        semicolonTextBox.Text = "&";

                    inspectionModel.Semicolon = Convert.ToChar(semicolonTextBox.Text);
                    UserEventArgs ea = new UserEventArgs(13, 8, 1);
                    ActivateUserEvent(ea);
                }
                else if (e.KeyChar != (char)8)
                {
                    // Any printable key or other control key replaces the whole content with
                    // itself, so the box holds the last key pressed, and the model gets it at
                    // once.
                    semicolonTextBox.Text = e.KeyChar.ToString();
                    inspectionModel.Semicolon = Convert.ToChar(semicolonTextBox.Text);
                    UserEventArgs ea = new UserEventArgs(13, 8, 1);
                    ActivateUserEvent(ea);
                }
                else
                {
                    // KeyPress runs before the backspace is applied, so the model keeps the old
                    // character even though the box then empties; the mouse-leave handler later
                    // restores "&".
                    if (semicolonTextBox.Text.Length > 0)
                        inspectionModel.Semicolon = Convert.ToChar(semicolonTextBox.Text);
                    UserEventArgs ea = new UserEventArgs(13, 8, 1);
                    ActivateUserEvent(ea);
                }

            }
            else
            {
                e.Handled = true;
            }
        }
        private void noReadTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // KeyPress runs before the key is applied, so this stores the text as it was before
            // this key: typing "NR" stores "N" on the R press. The last character reaches the
            // model on the next key, Enter, or mouse leave.
            inspectionModel.NoReadString = noReadTextBox.Text;
            if (e.KeyChar <= 127)
            {
                // Enter only raises the change event, because the text was already stored above.
                if (e.KeyChar == 13) // enter
                {

                    UserEventArgs ea = new UserEventArgs(13, 8, 1);
                    ActivateUserEvent(ea);
                }
            }
            else
            {
                e.Handled = true;
            }
        }
        private void noReadTextBox_Leave(object sender, EventArgs e)
        {
            if (!_updatingModel)
            {

                // Writes the finished text, including the last character typed, which the key
                // handler has not yet stored.
                inspectionModel.NoReadString = noReadTextBox.Text;

            }

        }
        /// <summary>
        /// Sets the preview boxes directly without Invoke, so it has to be called on the control's
        /// thread.
        /// </summary>
        public void UpdateRichTextBox(string ethernetStringResult, string serialStringResult)
        {
            richTextBox1.Text = ethernetStringResult;
            richTextBox2.Text = serialStringResult;
        }

        #endregion

        /// <summary>
        /// These delegates let each updater pass itself to Invoke and re-enter on the control's
        /// thread.
        /// </summary>
        private delegate void UpdateTextBoxesCallBack();
        private delegate void UpdateTreeViewCallBack();
        private delegate void UpdateCultureCallBack();
        private delegate void UpdatePreRunModeFlagCallBack();
    }
}
