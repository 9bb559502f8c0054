using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using VisionToolLibrary5;

namespace LayoutEFbis
{
    public partial class Form1
    {
        #region Control panel and image area

        /// <summary>
        /// Shows a control panel in the splitter: its expert view in advanced menu mode, else its
        /// standard view. The splitter's view buttons show only for panels with two views.
        /// </summary>
        private void AdjustControlPanel(ControlPanel panel)
        {
            if (panel != null)
            {
                ControlPanel view = (_menuMode == 1) ? panel.GetExpertView() : panel.GetStandardView();
                if (view == null)
                    view = panel;
                splitter221.ButtonsVisible = panel.HasMultipleView();
                splitter221.ButtonSelected = view.CurrentViewType;
                panel = view;
                panel.Dock = DockStyle.Fill;
            }
            splitter221.ControlPanel = panel;
        }

        /// <summary>
        /// Points the help browser at the page of the panel shown in the splitter. Panels without
        /// a page keep the current one.
        /// </summary>
        private void AdjustHelpFile()
        {
            ControlPanel panel = splitter221.ControlPanel as ControlPanel;
            string helpFile = panel != null ? panel.GetHelpFile() : "";
            if (string.IsNullOrEmpty(helpFile))
                return;
            _curHelpPage = Path.GetFileNameWithoutExtension(helpFile);
            _curHelpUri = @"file://" + helpPath + @"/" + _curHelpPage + ".html";
            splitter221.WebBrowserURI = _curHelpUri;
        }

        /// <summary>
        /// Shows one view in the image area and checks its button: image (0), outputs (1),
        /// statistics (2) or console (3); _activePanel keeps the number.
        /// </summary>
        private void SetButtonSelected(ToolStripButton button, Control panel)
        {
            ToolStripButton[] buttons = { ipButton, oButton, sButton, cButton };
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].Checked = buttons[i] == button;
                if (buttons[i] == button)
                    _activePanel = i;
            }
            if (!imagePanel.Controls.Contains(panel))
            {
                panel.Dock = DockStyle.Fill;
                imagePanel.Controls.Add(panel);
            }
            foreach (Control view in imagePanel.Controls)
                view.Visible = view == panel;
        }

        private void SetEnableImagePanel(bool enable)
        {
            _imagePanelEnabled = enable;
            ipButton.Enabled = enable;
        }

        private void SetEnableOutputs(bool enable)
        {
            _outputsPanelEnabled = enable;
            oButton.Enabled = enable;
        }

        private void SetEnableStatistics(bool enable)
        {
            _statisticsPanelEnabled = enable;
            sButton.Enabled = enable;
        }

        private void SetConsoleEnabled(bool enable)
        {
            cButton.Enabled = enable;
        }

        /// <summary>
        /// Shows or hides the regions of every image tool; a hidden set is shown again by the next
        /// image outside step 1 (SetImage).
        /// </summary>
        private void SetROIVisible(bool visible)
        {
            _invisibleROI = !visible;
            if (_curInspection == null)
                return;
            foreach (LogicalTool lt in _curInspection.InspectionToolsPool)
            {
                Tool tool = lt as Tool;
                if (tool == null)
                    continue;
                tool.ToolRoi.Visible = visible && tool.ROIVisibleEnabled;
                if (tool.ExternalToolRoi != null)
                    tool.ExternalToolRoi.Visible = visible && tool.ROIVisibleEnabled;
            }
            toolContainer1.Invalidate();
        }

        /// <summary>
        /// 0, 1 and 2 for images of 640x480, 320x240 and 160x120; -1 for any other size.
        /// </summary>
        private int getResolutionFromImage(Image img)
        {
            if (img.Width == 640 && img.Height == 480)
                return 0;
            if (img.Width == 320 && img.Height == 240)
                return 1;
            if (img.Width == 160 && img.Height == 120)
                return 2;
            return -1;
        }

        #endregion

        #region Model and steps

        /// <summary>
        /// Makes modelType the model of the work in progress and checks its menu entry.
        /// </summary>
        private void SelectModelType(int modelType)
        {
            _currentModelType = modelType;
            ToolStripMenuItem[] items = { objBasicToolStripMenuItem, objAdvancedToolStripMenuItem, idToolStripMenuItem, proToolStripMenuItem, dmxToolStripMenuItem };
            int[] models = { (int)Model.OR_MODEL, (int)Model.AOR_MODEL, (int)Model.ID_MODEL, (int)Model.PRO_MODEL, InspManagerDLL.ParamsTable.GetByte("DMX") };
            for (int i = 0; i < items.Length; i++)
            {
                items[i].Checked = models[i] == modelType;
                if (items[i].Checked)
                    modelToolStripSplit.Text = items[i].Text;
            }
        }

        /// <summary>
        /// Step 2 controls follow a loaded inspection: menu mode, locator and tool boxes.
        /// </summary>
        private void AdjustSteps2Controls()
        {
            AdjustMenu();
        }

        #endregion

        #region Film strip

        /// <summary>
        /// Asks for bitmap files and loads them into the film strip. Returns false when none was
        /// chosen.
        /// </summary>
        private bool LoadImagesIntoFilmStrip()
        {
            OpenFileDialog openFD = new OpenFileDialog();
            openFD.InitialDirectory = _loadImagesDir;
            openFD.Filter = "Bitmap Files (*.bmp)|*.bmp";
            openFD.Multiselect = true;
            if (openFD.ShowDialog() != DialogResult.OK || !CheckFileNamesExtensions(openFD.FileNames, FILE_EXTENSIONS.BMP))
                return false;
            _loadImagesDir = Path.GetDirectoryName(openFD.FileNames[0]);
            LoadImages(openFD.FileNames);
            return true;
        }

        /// <summary>
        /// The run panel's and the tool bar's load buttons: images from the PC into the film strip.
        /// </summary>
        private void FSLoad()
        {
            LoadImagesIntoFilmStrip();
        }

        #endregion

        #region Tool events

        /// <summary>
        /// A tool of the inspection changed: the inspection is sent again with the next results
        /// and counts as unsaved. Events raised while a tool is being added or results are being
        /// loaded are its own and are left alone.
        /// </summary>
        private void Form1_ToolEvent(object sender, ToolEventArgs re)
        {
            if (debugUpdate || Updating || re.valueType == (int)ToolEventType.Nothing)
                return;
            ToolModified = true;
            _savedOnPC = false;
            _savedOnSensor = false;
            if (re.valueType == (int)ToolEventTypes.InputChanged)
                UpdateLists();
            UpdateInspectionResults();
        }

        #endregion
    }
}
