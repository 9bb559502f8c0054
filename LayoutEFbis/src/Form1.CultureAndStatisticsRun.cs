/*
 * Handles two jobs for the main form: switching the interface language and running the statistics
 * diagnostic against the sensor. UpdateCulture reloads every menu text, tooltip and cached message
 * string from the form's resource set for the current culture, then hands that culture to the
 * child panels, dialogs and inspection tools. A BackgroundWorker puts the sensor into run mode and
 * polls fast-diagnostic results in a loop. Each result is parsed on the UI thread, and when the
 * loop ends the sensor returns to live mode. The completion handler then re-enables the interface.
 * The worker and its handlers share _state (2 while the run is active), _curInspection and
 * svsConnManager. The last handlers drive discovery progress and its timeout.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using VisionToolLibrary5;
using VisionToolLibrary5.Utils;
using Utils = VisionToolLibrary5.Utils;
using InspManagerDLL;
using WPFResourceLibrary.Shared;
using System.IO.Compression;
using System.Drawing.Imaging;
using ColorProgressBar;
using System.Reflection;

namespace LayoutEFbis
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Reapplies the current culture to the whole form and to the message strings cached in
        /// fields, which later dialogs and status updates read. When called from a non-UI thread it
        /// re-runs itself through Invoke, so the body only ever runs on the UI thread.
        /// </summary>
        private void UpdateCulture()
        {
            if (this.InvokeRequired)
            {
                // Invoke is synchronous, so the caller waits until the UI-thread pass has
                // finished, and the return stops the body from running a second time on the
                // calling thread.
                UpdateCultureCallBack d = new UpdateCultureCallBack(UpdateCulture);
                this.Invoke(d);
                return;
            }
            // _updatingCulture stays true from here until the final statement, so it covers every
            // control and tool change made below.
            _updatingCulture = true;
            Utils.Culture.SetCulture(culture);
            // ResourceManager.GetString returns null for a key missing from the resource set, and
            // that null is assigned as-is to the texts below. Only the path values further down
            // are given an empty-string fallback.
            System.Resources.ResourceManager resources
                        = new System.Resources.ResourceManager("LayoutEFbis.Labels.Form1.culture", this.GetType().Assembly);
            

            // Layout stays suspended until ResumeLayout at the end, so the many text changes lead
            // to one layout pass instead of one per control.
            this.SuspendLayout();
            this.aboutToolStripMenuItem.Text = resources.GetString("aboutToolStripMenuItem", culture);
            // The current menu text is compared, ignoring case, against connectMenuItem_connect
            // while that field still holds the previous language's text. That is why the field is
            // refreshed only afterwards: refreshing it first would make a menu reading the old
            // "connect" text get the new "disconnect" text. Any text other than the connect label
            // is treated as the disconnect state.
            if (connectToolStripMenuItem.Text.ToUpper().Equals(connectMenuItem_connect.ToUpper()))
            {
                this.connectToolStripMenuItem.Text = resources.GetString("connectToolStripMenuItem_connect", culture);
                this.connectToolStripMenuItem1.Text = resources.GetString("connectToolStripMenuItem_connect", culture);
            }
            else
            {
                this.connectToolStripMenuItem.Text = resources.GetString("connectToolStripMenuItem_disconnect", culture);
                this.connectToolStripMenuItem1.Text = resources.GetString("connectToolStripMenuItem_disconnect", culture);
            }

            // The cached connect and disconnect labels are updated only after they have been used
            // for the comparison above.
            connectMenuItem_connect = resources.GetString("connectToolStripMenuItem_connect", culture);
            connectMenuItem_disconnect = resources.GetString("connectToolStripMenuItem_disconnect", culture);

            this.opmToolStripMenuItem.Text = resources.GetString("opmToolStripMenuItem", culture);
            this.dataVS2OPMToolStripMenuItem.Text = resources.GetString("opmToolStripMenuItem_DataVS2", culture);
            this.talroNorToolStripMenuItem.Text = resources.GetString("opmToolStripMenuItem_TALRONOR", culture);

            // The control-panel splitter carries its own set of labels, which are pushed to it
            // here as separate properties instead of a Text.
            this.splitter221.Label = resources.GetString("controlPanel_label", culture);
            this.splitter221.StdLabel = resources.GetString("controlPanel_stdLabel", culture);
            this.splitter221.ExpLabel = resources.GetString("controlPanel_expLabel", culture);
            this.exitToolStripMenuItem.Text = resources.GetString("exitToolStripMenuItem", culture);
            this.fileToolStripMenuItem.Text = resources.GetString("fileToolStripMenuItem", culture);
            this.findToolStripMenuItem.Text = resources.GetString("findToolStripMenuItem", culture);
            this.findToolStripMenuItem1.Text = resources.GetString("findToolStripMenuItem", culture);
            this.FSDownToolStripButton.ToolTipText = resources.GetString("FSDownToolStripButton", culture);
            this.FSLoadImage.ToolTipText = resources.GetString("FSLoadImage", culture);
            this.FSUnload.ToolTipText = resources.GetString("FSUnload", culture);
            this.FSUpToolStripButton.ToolTipText = resources.GetString("FSUpToolStripButton", culture);
            this.FSDownToolStripButton.ToolTipText = resources.GetString("FSDownToolStripButton", culture);
            this.splitter221.HelpPanelLabel = resources.GetString("helpPanel_label", culture);
            this.helpToolStripButton.ToolTipText = resources.GetString("helpToolStripButton", culture);
            this.helpToolStripMenuItem.Text = resources.GetString("helpToolStripMenuItem", culture);
            this.filmStripContainer1.Label = resources.GetString("imageBuffer_label", culture);
            this.splitter221.IExpLabel = resources.GetString("inspectionExplorer_label", culture);
            this.newToolStripButton.ToolTipText = resources.GetString("newToolStripButton", culture);
            this.newToolStripMenuItem.Text = resources.GetString("newToolStripMenuItem", culture);
            this.openFromPCToolStripMenuItem.Text = resources.GetString("openFromPCToolStripMenuItem", culture);
            this.openFromPCToolStripMenuItem1.Text = resources.GetString("openFromPCToolStripMenuItem1", culture);
            this.openFromSVSToolStripMenuItem.Text = resources.GetString("openFromSVSToolStripMenuItem", culture);
            this.openFromSVSToolStripMenuItem1.Text = resources.GetString("openFromSVSToolStripMenuItem1", culture);
            this.openToolStripButton.ToolTipText = resources.GetString("openToolStripButton", culture);
            this.openToolStripMenuItem.Text = resources.GetString("openToolStripMenuItem", culture);
            this.optionsToolStripMenuItem.Text = resources.GetString("optionsToolStripMenuItem", culture);
            this.saveImageButton.ToolTipText = resources.GetString("saveImageButton", culture);
            this.saveOnPCToolStripMenuItem.Text = resources.GetString("saveOnPCToolStripMenuItem", culture);
            this.saveOnPCToolStripMenuItem1.Text = resources.GetString("saveOnPCToolStripMenuItem1", culture);
            this.saveOnPCMonitorCompatibilityModeToolStripMenuItem.Text = resources.GetString("saveOnPCMonitorCompatibilityModeToolStripMenuItem", culture);
            this.saveOnPCMonitorCompatibilityModeToolStripMenuItem1.Text = resources.GetString("saveOnPCMonitorCompatibilityModeToolStripMenuItem", culture);
            this.saveOnSVSToolStripMenuItem.Text = resources.GetString("saveOnSVSToolStripMenuItem", culture);
            this.saveOnSVSToolStripMenuItem1.Text = resources.GetString("saveOnSVSToolStripMenuItem1", culture);
            this.saveToolStripButton.ToolTipText = resources.GetString("saveToolStripButton", culture);
            this.saveToolStripMenuItem.Text = resources.GetString("saveToolStripMenuItem", culture);
            this.downloadAllInspectionsToPCToolStripMenuItem.Text = resources.GetString("downloadAllInspectionsToPCToolStripMenuItem", culture);
            this.downloadAllInspectionsToPCToolStripMenuItem1.Text = resources.GetString("downloadAllInspectionsToPCToolStripMenuItem", culture);
            this.downloadFromSensorToolStripMenuItem.Text = resources.GetString("downloadFromSensorToolStripMenuItem", culture);
            this.uploadToSensorToolStripMenuItem.Text = resources.GetString("uploadOnSensorToolStripMenuItem", culture);
            this.editToolStripMenuItem.Text = resources.GetString("editToolStripMenuItem", culture);
            this.scrImageButton.ToolTipText = resources.GetString("scrImageButton", culture);
            this.sensorToolStripSplitButton.ToolTipText = resources.GetString("sensorToolStripButton", culture);
            this.sensorToolStripMenuItem.Text = resources.GetString("sensorToolStripButton", culture);
            this.settingsToolStripMenuItem.Text = resources.GetString("settingsToolStripMenuItem", culture);
            this.factoryResetToolStripMenuItem.Text = resources.GetString("factoryResetToolStripMenuItem", culture);
            this.customLabel21.Etichetta = resources.GetString("stepsPabel_label", culture);
            this.Text = resources.GetString("title_label", culture);
            this.zoomInToolStripButton.ToolTipText = resources.GetString("zoomInToolStripButton", culture);
            this.zoomOutToolStripButton.ToolTipText = resources.GetString("zoomOutToolStripButton", culture);
            this.modelToolStripSplit.ToolTipText = resources.GetString("modelToolStripSplit", culture);
            this.objBasicToolStripMenuItem.Text = resources.GetString("basicLabel", culture);
            this.objAdvancedToolStripMenuItem.Text = resources.GetString("advancedLabel", culture);
            this.dmxToolStripMenuItem.Text = resources.GetString("dmxLabel", culture);
            this.idToolStripMenuItem.Text = resources.GetString("idLabel", culture);
            this.proToolStripMenuItem.Text = resources.GetString("proLabel", culture);
            this.toolStripNameTextBox.ToolTipText = resources.GetString("toolStripLabelToolTip", culture);
            this.toolStripLabel1.Text = resources.GetString("toolStripLabel1", culture);
            this.ipButton.Text = resources.GetString("ipButton", culture);
            this.oButton.Text = resources.GetString("oButton", culture);
            this.sButton.Text = resources.GetString("sButton", culture);
            this.cButton.Text = resources.GetString("cButton", culture);
            this.downloadAllInspectionsToPCToolStripMenuItem.Text = resources.GetString("downloadAllInspectionsToPCToolStripMenuItem", culture);
            this.downloadAllInspectionsToPCToolStripMenuItem1.Text = resources.GetString("downloadAllInspectionsToPCToolStripMenuItem", culture);
            

            // These panels and windows are assigned without a null check, so they must already
            // exist whenever the culture changes. The ones after outputsPane are checked first.
            this.stepsPanel1.Culture = culture;
            this.refImageSetupPanel.Culture = culture;
            this.jobExplorer.Culture = culture;
            this.discoveryPanel.Culture = culture;
            this.livePanel2.Culture = culture;
            this.runPanel2.Culture = culture;
            this.diagnosticPanel.Culture = culture;
            this.outputsPane.Culture = culture;
            if (outputsPanelAdv != null)
            {
                this.outputsPanelAdv.Culture = culture;
            }
            this.ipWorkerWindow.Culture = culture;
            this.noSensorFoundWindow.Culture = culture;
            this.workerWindow.Culture = culture;
            if (connectionWindow != null) connectionWindow.Culture = culture;
            if (questionWindow != null) questionWindow.Culture = culture;
            // The info and sensor-settings windows are relabeled only while visible. Hidden
            // instances keep the culture they already had.
            if (infoWindow != null && infoWindow.Visible) infoWindow.Culture = culture;
            if (sensorSettingsWindow != null && sensorSettingsWindow.Visible) sensorSettingsWindow.Culture = culture;
            if (optionsWindow != null) optionsWindow.Culture = culture;

            if (logicalToolContainer != null) logicalToolContainer.Culture = culture;
            if (runSettingsPanelAdv != null) runSettingsPanelAdv.Culture = culture;
            
            // These status strings are only stored here. The three status labels below are rebuilt
            // straight away only if they already show a message.
            status_message0 = resources.GetString("status_message0", culture);
            status_message1 = resources.GetString("status_message1", culture);
            status_message2 = resources.GetString("status_message2", culture);
            status_message3 = resources.GetString("status_message3", culture);
            status_message4 = resources.GetString("status_message4", culture);
            status_message5 = resources.GetString("status_message5", culture);
            status_message6 = resources.GetString("status_message6", culture);
            status_message7 = resources.GetString("status_message7", culture);
            status_message8 = resources.GetString("status_message8", culture);
            status_message9 = resources.GetString("status_message9", culture);
            status_message10 = resources.GetString("status_message10", culture);
            status_message11 = resources.GetString("status_message11", culture);
            status_message12 = resources.GetString("status_message12", culture);
            status_svsip = resources.GetString("status_svsip", culture);
            status_simulator = resources.GetString("status_simulator", culture);
            status_sensor_disconnect = resources.GetString("status_sensor_disconnect", culture);
            status_sensor_connect = resources.GetString("status_sensor_connect", culture);
            // An empty status_sensor_message means no sensor status has been shown yet, so nothing
            // is written. Otherwise the stored suffix is kept and only the prefix changes
            // language. _state 1 selects the connected prefix, and any other value selects the
            // disconnected one.
            if (status_sensor_message.Length > 0)
            {
                if (_state == 1) UpdateStatus(fwVersionLabel, status_sensor_connect + status_sensor_message);
                else UpdateStatus(fwVersionLabel, status_sensor_disconnect + status_sensor_message);
            }
            status_gui = resources.GetString("status_gui", culture);
            // The GUI version label is rebuilt only if a version message was stored before, using
            // the new prefix with the unchanged suffix.
            if (status_gui_message.Length > 0)
            {
                UpdateStatus(guiVersionLabel, status_gui + status_gui_message);
            }
            // The frame-rate label follows the same rule: it is refreshed only when a frame-rate
            // message already exists.
            status_frameRate = resources.GetString("status_frameRate", culture);
            if (status_frameRate_message.Length > 0)
            {
                UpdateStatus(frameRateLabel, status_frameRate + status_frameRate_message);
            }

            //WorkerWindow
            workerWindow_message0 = resources.GetString("workerWindow_message0", culture);
            // The worker-window texts are only cached in fields here. Windows pick them up when
            // code assigns one of them as a message, so a window that is already open keeps its
            // current text.
            workerWindow_message1 = resources.GetString("workerWindow_message1", culture);
            workerWindow_message2 = resources.GetString("workerWindow_message2", culture);
            workerWindow_message3 = resources.GetString("workerWindow_message3", culture);
            workerWindow_message4 = resources.GetString("workerWindow_message4", culture);
            workerWindow_message5 = resources.GetString("workerWindow_message5", culture);
            workerWindow_message6 = resources.GetString("workerWindow_message6", culture);
            workerWindow_message7 = resources.GetString("workerWindow_message7", culture);
            workerWindow_message8 = resources.GetString("workerWindow_message8", culture);
            workerWindow_message9 = resources.GetString("workerWindow_message9", culture);
            workerWindow_message10 = resources.GetString("workerWindow_message10", culture);
            workerWindow_message11 = resources.GetString("workerWindow_message11", culture);
            workerWindow_message12 = resources.GetString("workerWindow_message12", culture);
            workerWindow_message13 = resources.GetString("workerWindow_message13", culture);
            workerWindow_message14 = resources.GetString("workerWindow_message14", culture);
            workerWindow_message15 = resources.GetString("workerWindow_message15", culture);
            workerWindow_message16 = resources.GetString("workerWindow_message16", culture);
            workerWindow_message17 = resources.GetString("workerWindow_message17", culture);
            workerWindow_message18 = resources.GetString("workerWindow_message18", culture);
            workerWindow_message18bis = resources.GetString("workerWindow_message18bis", culture);
            workerWindow_message19 = resources.GetString("workerWindow_message19", culture);
            workerWindow_message20 = resources.GetString("workerWindow_message20", culture);
            workerWindow_message21 = resources.GetString("workerWindow_message21", culture);
            workerWindow_message21b = resources.GetString("workerWindow_message21b", culture);
            workerWindow_message22 = resources.GetString("workerWindow_message22", culture);
            workerWindow_message23 = resources.GetString("workerWindow_message23", culture);
            workerWindow_message23b = resources.GetString("workerWindow_message23b", culture);
            workerWindow_message23ter = resources.GetString("workerWindow_message23ter", culture);
            workerWindow_message24 = resources.GetString("workerWindow_message24", culture);
            workerWindow_message25 = resources.GetString("workerWindow_message25", culture);
            workerWindow_message26 = resources.GetString("workerWindow_message26", culture);
            workerWindow_message27 = resources.GetString("workerWindow_message27", culture);
            workerWindow_message28 = resources.GetString("workerWindow_message28", culture);
            workerWindow_message29 = resources.GetString("workerWindow_message29", culture);
            workerWindow_message30 = resources.GetString("workerWindow_message30", culture);
            workerWindow_message31 = resources.GetString("workerWindow_message31", culture);
            workerWindow_message32 = resources.GetString("workerWindow_message32", culture);
            workerWindow_message33 = resources.GetString("workerWindow_message33", culture);
            workerWindow_message34 = resources.GetString("workerWindow_message34", culture);
            workerWindow_message35 = resources.GetString("workerWindow_message35", culture);
            workerWindow_message36 = resources.GetString("workerWindow_message36", culture);
            workerWindow_message37 = resources.GetString("workerWindow_message37", culture);
            workerWindow_message38 = resources.GetString("workerWindow_message38", culture);
            workerWindow_message44 = resources.GetString("workerWindow_message44", culture);
            workerWindow_message45 = resources.GetString("workerWindow_message45", culture);
            workerWindow_message47 = resources.GetString("workerWindow_message47", culture);
            workerWindow_message48 = resources.GetString("workerWindow_message48", culture);
            workerWindow_message49 = resources.GetString("workerWindow_message49", culture);
            workerWindow_message49a = resources.GetString("workerWindow_message49a", culture);
            workerWindow_message49b = resources.GetString("workerWindow_message49b", culture);
            workerWindow_message49c = resources.GetString("workerWindow_message49c", culture);
            workerWindow_message50 = resources.GetString("workerWindow_message50", culture);
            workerWindow_message501 = resources.GetString("workerWindow_message501", culture);
            workerWindow_message502 = resources.GetString("workerWindow_message502", culture);
            workerWindow_message51 = resources.GetString("workerWindow_message51", culture);
            workerWindow_message52 = resources.GetString("workerWindow_message52", culture);
            workerWindow_message53 = resources.GetString("workerWindow_message53", culture);
            workerWindow_message54 = resources.GetString("workerWindow_message54", culture);
            workerWindow_message55 = resources.GetString("workerWindow_message55", culture);
            workerWindow_message56 = resources.GetString("workerWindow_message56", culture);
            workerWindow_message57 = resources.GetString("workerWindow_message57", culture);
            workerWindow_message58 = resources.GetString("workerWindow_message58", culture);
            workerWindow_message59 = resources.GetString("workerWindow_message59", culture);
            workerWindow_message60 = resources.GetString("workerWindow_message60", culture);
            workerWindow_message60b = resources.GetString("workerWindow_message60b", culture);
            workerWindow_message61 = resources.GetString("workerWindow_message61", culture);
            workerWindow_message62 = resources.GetString("workerWindow_message62", culture);
            workerWindow_message63 = resources.GetString("workerWindow_message63", culture);
            workerWindow_message64 = resources.GetString("workerWindow_message64", culture);
            workerWindow_message65 = resources.GetString("workerWindow_message65", culture);
            workerWindow_message66 = resources.GetString("workerWindow_message66", culture);
            workerWindow_message67 = resources.GetString("workerWindow_message67", culture);
            workerWindow_message68a = resources.GetString("workerWindow_message68a", culture);
            workerWindow_message68b = resources.GetString("workerWindow_message68b", culture);
            workerWindow_message69 = resources.GetString("workerWindow_message69", culture);
            workerWindow_message70 = resources.GetString("workerWindow_message70", culture);
            workerWindow_message71 = resources.GetString("workerWindow_message71", culture);
            workerWindow_message72 = resources.GetString("workerWindow_message72", culture);
            workerWindow_message73 = resources.GetString("workerWindow_message73", culture);
            workerWindow_message74 = resources.GetString("workerWindow_message74", culture);
            workerWindow_message75 = resources.GetString("workerWindow_message75", culture);
            workerWindow_message75b = resources.GetString("workerWindow_message75b", culture);
            workerWindow_message76 = resources.GetString("workerWindow_message76", culture);
            workerWindow_message77 = resources.GetString("workerWindow_message77", culture);
            workerWindow_message78 = resources.GetString("workerWindow_message78", culture);
            workerWindow_message79 = resources.GetString("workerWindow_message79", culture);
            workerWindow_message80 = resources.GetString("workerWindow_message80", culture);
            workerWindow_message81 = resources.GetString("workerWindow_message81", culture);
            workerWindow_message82 = resources.GetString("workerWindow_message82", culture);
            workerWindow_message83 = resources.GetString("workerWindow_message83", culture);
            workerWindow_message84 = resources.GetString("workerWindow_message84", culture);
            workerWindow_message86 = resources.GetString("workerWindow_message86", culture);
            workerWindow_message87 = resources.GetString("workerWindow_message87", culture);
            workerWindow_message88 = resources.GetString("workerWindow_message88", culture);
            workerWindow_message88b = resources.GetString("workerWindow_message88b", culture);
            workerWindow_message250 = resources.GetString("workerWindow_message250", culture);
            workerWindow_message89 = resources.GetString("workerWindow_message89", culture);
            workerWindow_message90 = resources.GetString("workerWindow_message90", culture);
            workerWindow_message90b = resources.GetString("workerWindow_message90b", culture);

            // Texts for the upload-settings questions, cached like the other dialog strings.
            questionWindowUploadSettings_message1 = resources.GetString("questionWindowUploadSettings_message1", culture);
            questionWindowUploadSettings_message2 = resources.GetString("questionWindowUploadSettings_message2", culture);
            questionWindowUploadSettings_message3 = resources.GetString("questionWindowUploadSettings_message3", culture);

            // Question-window texts, held for dialogs that are opened after this call.
            questionWindow_message0 = resources.GetString("questionWindow_message0", culture);
            questionWindow_message1 = resources.GetString("questionWindow_message1", culture);
            questionWindow_message2 = resources.GetString("questionWindow_message2", culture);
            questionWindow_message3 = resources.GetString("questionWindow_message3", culture);
            questionWindow_message4 = resources.GetString("questionWindow_message4", culture);
            questionWindow_message5a = resources.GetString("questionWindow_message5a", culture);
            questionWindow_message5b = resources.GetString("questionWindow_message5b", culture);
            questionWindow_message6 = resources.GetString("questionWindow_message6", culture);
            questionWindow_message7 = resources.GetString("questionWindow_message7", culture);
            questionWindow_message8a = resources.GetString("questionWindow_message8a", culture);
            questionWindow_message8b = resources.GetString("questionWindow_message8b", culture);
            questionWindow_message8c = resources.GetString("questionWindow_message8c", culture);
            questionWindow_message9 = resources.GetString("questionWindow_message9", culture);
            questionWindow_message10 = resources.GetString("questionWindow_message10", culture);
            questionWindow_message11 = resources.GetString("questionWindow_message11", culture);
            questionWindow_message12 = resources.GetString("questionWindow_message12", culture);

            // Settings label texts, stored for later use like the groups above.
            settingsLabel_message0 = resources.GetString("settingsLabel_message0", culture);
            settingsLabel_message1 = resources.GetString("settingsLabel_message1", culture);
            settingsLabel_message2 = resources.GetString("settingsLabel_message2", culture);
            settingsLabel_message3 = resources.GetString("settingsLabel_message3", culture);
            settingsLabel_message4 = resources.GetString("settingsLabel_message4", culture);
            settingsLabel_message5b = resources.GetString("settingsLabel_message5b", culture);
            settingsLabel_message5a = resources.GetString("settingsLabel_message5a", culture);
            settingsLabel_message6 = resources.GetString("settingsLabel_message6", culture);
            settingsLabel_message8 = resources.GetString("settingsLabel_message8", culture);
            settingsLabel_message9 = resources.GetString("settingsLabel_message9", culture);
            settingsLabel_message10 = resources.GetString("settingsLabel_message10", culture);
            settingsLabel_message11 = resources.GetString("settingsLabel_message11", culture);
            settingsLabel_message12 = resources.GetString("settingsLabel_message12", culture);

            // The help folder is relative to _initialDir. The ?? "" keeps Path.Combine from
            // receiving null when the key is missing, and in that case the folder falls back to
            // _initialDir itself.
            helpPath = Path.Combine(_initialDir, resources.GetString("helpPath", culture) ?? "");
            _curHelpUri = @"file://" + helpPath + @"/" + _curHelpPage + ".html";
            splitter221.WebBrowserURI = _curHelpUri;

            // Both manual paths use the same _initialDir plus resource-folder rule, with the same
            // empty fallback as the help path.
            dataVS2manualPath = Path.Combine(_initialDir, resources.GetString("manualPath", culture) ?? "");
            vSMmanualPath = Path.Combine(_initialDir, resources.GetString("talronor_manualPath", culture) ?? "");
            dataVSOPMText = resources.GetString("dataVSOPMToolStripMenuItem", culture);
            talronorOPMText = resources.GetString("talronorOPMToolStripMenuItem", culture);
            // These two menu texts were already set near the top of the method from different
            // keys. These assignments run later, so these values are the ones that remain.
            this.dataVS2OPMToolStripMenuItem.Text = dataVSOPMText;
            this.talroNorToolStripMenuItem.Text = talronorOPMText;

            // A manual window that is open is pointed at the new-language PDF and retitled. Any
            // exception is logged and swallowed so that a failing PDF load does not stop the rest
            // of the relabeling.
            if (manualWindow != null && manualWindow.Visible)
            {
                try
                {
                    manualWindow.PDFFile = dataVS2manualPath;
                    manualWindow.WindowTitle = dataVSOPMText;
                    manualWindow.Show();
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                }
            }

            // Same handling for the second manual window, using its own path and title.
            if (talronor_manualWindow != null && talronor_manualWindow.Visible)
            {
                try
                {
                    talronor_manualWindow.PDFFile = vSMmanualPath;
                    talronor_manualWindow.WindowTitle = talronorOPMText;
                    talronor_manualWindow.Show();
                }
                catch (Exception ex)
                {
                    LogUtilities.PrintLogMessage(ex);
                }
            }

            // Aggiunta culture al pannello di startUp
            if (startup != null && startup.Visible) startup.Culture = culture;

            #region Modifica stringhe del logical tool lista

            // Every tool in the current inspection's pool gets the culture. When no inspection is
            // loaded, this step is skipped.
            if(_curInspection != null)
            { 
                foreach (LogicalTool tool in _curInspection.InspectionToolsPool)
                {
                    tool.Culture = culture;
                }
            }

            #endregion

            #region Modifica stringa diagnosticView

            if (diagnosticView != null)
            {
                diagnosticView.Culture = culture;
            }

            #endregion

            #region Modifica stringhe logical tool output lista

            // Output tools are renamed in list order with a 1-based position counter. The first
            // entry's key is its ToolType followed by "1", the third entry's key ends in "3", and
            // so on. The counter follows the position in the whole list, not a count per type.
            // Every entry must be a LogicalTool, or the cast throws.
            if (_curInspection != null && _curInspection.InspectionOutputParams != null)
            {
                int counterIDToolOutput = 1;
                foreach (InspOutputParams outputParams in _curInspection.InspectionOutputParams)
                {
                    LogicalTool paramTool = (LogicalTool)outputParams;
                    // The tool type is joined as text to the counter, and the result is used as
                    // the lookup key for the localized tool name.
                    paramTool.ToolName = Utils.ToolName.GetToolName(paramTool.ToolType + counterIDToolOutput.ToString());

                    counterIDToolOutput++;
                }

                ((LogicalTool)_curInspection.ImageSavingMode).ToolName = Utils.ToolName.GetToolName(ToolType.IMAGE_AND_FEATURE_SAVING);
            }

            #endregion

            // Ends the layout suspension started above. The flag is lowered only after every
            // update has been applied.
            this.ResumeLayout();
            _updatingCulture = false;
        }

        
        
        #region Events handlers
        /// <summary>
        /// Progress reports from the diagnostic worker are not used, so this handler does nothing.
        /// </summary>
        private void fastDiagnosticWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs when the statistics worker ends, whether it succeeded, failed or was cancelled. It
        /// lowers _state from 2 to 1 only if it is still 2, so a state set elsewhere during the run
        /// is not overwritten. Then it re-enables the controls that were locked for the run.
        /// </summary>
        private void fastDiagnosticWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_state == 2)
            {
                _state = 1;
            }
            
            saveImageButton.Enabled = true;
            SetConsoleEnabled(_consoleEnabled);
            SetEnableImagePanel(true);
            SetEnableOutputs(true);
            
            diagnosticPanel.RunButtonText = "Start";
            stepsPanel1.TestButtonEnabled = true;
            stepsPanel1.SettingsButtonEnabled = true;

            stepsPanel1.OutputButtonEnabled = true;
            stepsPanel1.TaskBoxEnabled = true;
            diagnosticView.EnableInputSelection = true;
            toolStrip1.Enabled = true;
            menuStrip1.Enabled = true;

            // Steps 1 and 2 of the steps panel are switched back on if they were disabled, and
            // left alone otherwise.
            bool isStepInspectionEnabled = stepsPanel1.StepEnabled(1);
            if (!isStepInspectionEnabled)
            {
                stepsPanel1.SetStepEnabled(1, true);
            }

            bool isStepOutputEnabled = stepsPanel1.StepEnabled(2);
            if (!isStepOutputEnabled)
            {
                stepsPanel1.SetStepEnabled(2, true);
            }

            // When the inspection has a locator, the locator box stays disabled even though the
            // other step controls were just enabled.
            if (_curInspection != null && _curInspection.HasLocator)
                stepsPanel1.LocatorBoxEnabled = false;

            diagnosticPanel.RunButtonEnabled = true;

            // The order of the checks matters. RunWorkerCompletedEventArgs.Result throws when the
            // run was cancelled or ended with an error, so Result is read only after both of those
            // have been ruled out. A run that returned 0 is handled like a failure.
            if (e.Cancelled || e.Error != null || (int)e.Result == 0)
            {
                // An exception that escaped DoWork is shown to the user as an info message.
                // Failures that only set Result to 0 show no message here.
                if (e.Error != null)
                {
                    workerWindowMessage = e.Error.Message;
                    this.DisplayMessage((int)LogMessageType.INFO_MSG, workerWindowMessage);
                }
                // On failure, statistics are re-enabled, and the image-browse tab is selected
                // unless the user is in the Settings panel. A run that ended with result 1 skips
                // both steps.
                SetEnableStatistics(true);
                //abilita la tab dell'image browse se non stavi navigando nei settings
                if (_activePanel != Panel.Settings)
                    SetButtonSelected(ipButton, toolContainer1);
            }
            // The sensor menu and split button are re-enabled on every path, including success.
            sensorToolStripMenuItem.Enabled = true;
            sensorToolStripSplitButton.Enabled = true;
        }

        

        /// <summary>
        /// Runs on the worker thread. It marks _state as 2, checks that a sensor is connected and
        /// an inspection is loaded, selects the script slot _savingSlot, then switches the sensor
        /// to run mode and polls fast-diagnostic results until cancelled or failed. Result 1 means
        /// the run finished normally, and 0 means a failed step. Any failure before run mode is set
        /// returns at once, without touching the sensor mode.
        /// </summary>
        private void fastDiagnosticWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            LogUtilities.PrintLogMessage("Start RUN - statistiche. ");
            // Records whether run mode was actually entered, so the catch block tries to restore
            // live mode only in that case.
            bool runStatusSet = false;
            try
            {
                _state = 2;
                ManageFastDiagnosticStatus();

                // The worker itself is needed only to read CancellationPending inside the polling
                // loop.
                BackgroundWorker w = sender as BackgroundWorker;

                if (!svsConnManager.IsConnected || _curInspection == null)
                {
                    e.Result = 0;
                    LogUtilities.PrintLogMessage("ERRORE BW DIAGNOSTICA (statistiche): sensore non connesso. ");
                    return;
                }

                // Selecting the script slot must succeed before run mode is requested. Otherwise
                // the run stops with result 0.
                if (!svsConnManager.SetCurrentScriptIP(_savingSlot))
                {
                    e.Result = 0;
                    LogUtilities.PrintLogMessage("BW DIAGNOSTICA (statistiche): ERRORE in SetCurrentScriptIP. ");
                    return;
                }
                LogUtilities.PrintLogMessage("BW DIAGNOSTICA (statistiche) - SetCurrentScriptIP: correct! ");

                if (!svsConnManager.SetRunStatus())
                {
                    e.Result = 0;
                    LogUtilities.PrintLogMessage("BW DIAGNOSTICA (statistiche): ERRORE in SetRunStatus. ");
                    return;
                }
                LogUtilities.PrintLogMessage("BW DIAGNOSTICA (statistiche) - SetRunStatus: correct! ");
                runStatusSet = true;

                bool keepRun = true;

                byte[] results;
                string message = "";

                // The result defaults to success from here on. Any failure later in the run
                // overwrites it with 0.
                e.Result = 1;

                int result;
                int diagErrors = 0;
                // Return codes from GetFastDiagnosticResult: 0 delivers data, which is parsed. 1
                // delivers nothing but counts as healthy. 2 is an error that is tolerated once,
                // and two in a row end the run. Any other code ends it at once. For example, the
                // sequence 2, 0, 2 keeps running because the 0 resets the counter, while 2, 2
                // stops with result 0.
                while (keepRun)
                {
                    result = svsConnManager.GetFastDiagnosticResult(out results, out message);
                    switch (result)
                    {
                        case 2:
                            {
                                diagErrors++;
                                if (diagErrors >= 2)
                                {
                                    e.Result = 0;
                                    keepRun = false;
                                    LogUtilities.PrintLogMessage("BW DIAGNOSTICA (statistiche) - ERRORE in GetFastDiagnosticResult: " + message);
                                }
                            }
                            break;
                        case 0:
                            {
                                diagErrors = 0;
                                LoadFastInspectionResultFromStream(results, _curInspection);
                            }
                            break;
                        case 1:
                            {
                                diagErrors = 0;
                            }
                            break;
                        default:
                            e.Result = 0;
                            keepRun = false;
                            break;
                    }

                    // Cancellation is checked only after each poll returns, so a cancel request
                    // takes effect after the current call. A cancelled run keeps Result 1 unless
                    // an error occurred.
                    if (w.CancellationPending)
                    {
                        keepRun = false;
                    }
                }

                // After the loop, live mode is requested only while the sensor is still connected.
                // If it fails, Result becomes 0, but no exception is raised.
                if (svsConnManager.IsConnected)
                {
                    if (!svsConnManager.SetLiveStatus())
                    {
                        e.Result = 0;
                        LogUtilities.PrintLogMessage("BW DIAGNOSTICA (statistiche): ERRORE in SetLiveStatus. ");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the run with result 0. If run mode was set, live mode is put
                // back while the sensor is still connected.
                e.Result = 0;
                LogUtilities.PrintLogMessage("ECCEZIONE BW DIAGNOSTICA (statistiche)");
                LogUtilities.PrintLogMessage(ex);
                if (runStatusSet)
                    PutLiveBackAfterFailedRun("statistiche");
            }
            
        }

        /// <summary>
        /// Applies one diagnostic result buffer to the inspection on the UI thread. Invoke blocks
        /// the worker until the parsing is done, so the next poll starts only after the previous
        /// result has been applied.
        /// </summary>
        private void LoadFastInspectionResultFromStream(byte[] results, SVSInspection inspection)
        {
            if (this.InvokeRequired)
            {
                LoadFastInspectionResultFromStreamCallback d = new LoadFastInspectionResultFromStreamCallback(LoadFastInspectionResultFromStream);
                this.Invoke(d, new object[] { results, inspection });
                return;
            }
            inspection.LoadFastInspectionResultFromStream(results);
        }






        /// <summary>
        /// Locks the tool strip and menu bar, marshalling to the UI thread when called from another
        /// thread. The fast-diagnostic completion handler turns both back on.
        /// </summary>
        private void ManageLoadingInspection()
        {
            if (this.InvokeRequired)
            {
                ManageLoadingInspCallBack d = new ManageLoadingInspCallBack(ManageLoadingInspection);
                this.Invoke(d);
                return;
            }
            toolStrip1.Enabled = false;
            menuStrip1.Enabled = false;
        }

        /// <summary>
        /// Adds one to frameRateCounter on every tick of the frame timer.
        /// </summary>
        private void frameTimer_Tick(object sender, EventArgs e)
        {
            frameRateCounter++;
        }

        /// <summary>
        /// Events raised by the discovery manager are not handled here.
        /// </summary>
        private void discoveryManager_SVSEvent(object sender, SVSEventArgs re)
        {

        }

        /// <summary>
        /// Serves as the discovery timeout. The timer stops itself first so it fires only once,
        /// enables the close button, then cancels the discovery worker and stops the manager for
        /// that worker. Each object is null-checked, so a timeout after cleanup does nothing.
        /// </summary>
        private void discoveryTimer_Tick(object sender, EventArgs e)
        {
            discoveryTimer.Stop();
            if(workerWindow != null)
                workerWindow.CloseButtonEnabled = true;

            if (discoveryWorker != null)
                discoveryWorker.CancelAsync();
            if (discoveryManager != null)
                discoveryManager.Stop(discoveryWorker);
            Console.WriteLine("Discovery fermato");
        }

        /// <summary>
        /// The progress display depends on which discovery command is running. For FINDSVS, the
        /// first report opens the worker window with progress 0 and the current
        /// workerWindowMessage, and later reports only move the bar. For CHANGEIPCONFIG, the
        /// percentage goes to the IP worker window. Any other command is ignored.
        /// </summary>
        private void discoveryWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            switch (_discoveryCommand)
            {
                case SVSDiscoveryManager.DISCOVERY_COMMANDS.FINDSVS:
                    // workerWindow is used here without the null check the timeout handler
                    // applies, so it must exist while a FINDSVS discovery reports progress.
                    if (!workerWindow.Visible)
                    {
                        workerWindow.Message = workerWindowMessage;
                        workerWindow.ProgressValue = 0;
                        workerWindow.BringToFront();
                        workerWindow.Show();
                    }
                    workerWindow.ProgressValue = e.ProgressPercentage;
                    break;

                case SVSDiscoveryManager.DISCOVERY_COMMANDS.CHANGEIPCONFIG:
                    ipWorkerWindow.UpdateProgress(e.ProgressPercentage);
                    break;
                default: break;
            }
        }

        #endregion
    }
}
