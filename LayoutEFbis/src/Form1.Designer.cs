namespace LayoutEFbis
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Menu and tool strips on top, status strip at the bottom, the wizard steps on the left,
        /// the control panel host on the right, the film strip under the image area. The image
        /// area shows one of the image canvas, the logical-tool diagram and the statistics view.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openFromPCToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openFromSVSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveOnPCToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveOnPCMonitorCompatibilityModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveOnSVSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sensorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.connectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.findToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.downloadAllInspectionsToPCToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.downloadFromSensorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uploadToSensorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.factoryResetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.opmToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dataVS2OPMToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.talroNorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.newToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.openToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.saveToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.modelToolStripSplit = new System.Windows.Forms.ToolStripSplitButton();
            this.objBasicToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.objAdvancedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dmxToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.idToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.proToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sensorToolStripSplitButton = new System.Windows.Forms.ToolStripSplitButton();
            this.connectToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.findToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.openFromPCToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.openFromSVSToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.saveOnPCToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.saveOnPCMonitorCompatibilityModeToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.saveOnSVSToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.downloadAllInspectionsToPCToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripNameTextBox = new System.Windows.Forms.ToolStripTextBox();
            this.zoomInToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.zoomOutToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.FSUpToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.FSDownToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.FSLoadImage = new System.Windows.Forms.ToolStripButton();
            this.FSUnload = new System.Windows.Forms.ToolStripButton();
            this.saveImageButton = new System.Windows.Forms.ToolStripButton();
            this.scrImageButton = new System.Windows.Forms.ToolStripButton();
            this.focusingToolBtn = new System.Windows.Forms.ToolStripButton();
            this.helpToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.ipButton = new System.Windows.Forms.ToolStripButton();
            this.oButton = new System.Windows.Forms.ToolStripButton();
            this.sButton = new System.Windows.Forms.ToolStripButton();
            this.cButton = new System.Windows.Forms.ToolStripButton();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.fwVersionLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.guiVersionLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.frameRateLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.frameNbrLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.errorLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.leftPanel = new System.Windows.Forms.Panel();
            this.customLabel21 = new CustomLabel2();
            this.stepsPanel1 = new CustomSteps.StepsPanel();
            this.imagePanel = new System.Windows.Forms.Panel();
            this.toolContainer1 = new VisionToolLibrary5.ToolContainer();
            this.logicalToolContainer = new LogicalToolContainer();
            this.splitter221 = new Splitter221();
            this.filmStripContainer1 = new FilmStripContainer();
            this.jobExplorer = new SVSJobExplorer();
            this.welcomePanel = new VisionToolLibrary5.ControlPanel();
            this.livePanel2 = new PelraLor.LivePane();
            this.refImageSetupPanel = new PelraLor.RefImageSetupPane();
            this.runPanel2 = new PelraLor.RunPanel2();
            this.diagnosticPanel = new PelraLor.DiagnosticPanel();
            this.discoveryPanel = new PelraLor.DiscoveryPane();
            this.outputsPane = new PelraLor.OutputsPane2();
            this.outputsPanelAdv = new PelraLor.OutputsPanelAdv();
            this.runSettingsPanelAdv = new PelraLor.RunSettingsPanelAdv();
            this.workerWindow = new WorkerWindowVariableDim(this.culture, true, this);
            this.ipWorkerWindow = new IPWorkerWindow(this.culture, this);
            this.noSensorFoundWindow = new NoSensorFoundWindow(this.culture, this);
            this.startup = new StartupWindow(this.culture, this);
            this.connectionTimer = new System.Windows.Forms.Timer(this.components);
            this.discoveryTimer = new System.Windows.Forms.Timer(this.components);
            this.frameTimer = new System.Windows.Forms.Timer(this.components);
            this.liveTimer = new System.Windows.Forms.Timer(this.components);
            this.resetTimer = new System.Windows.Forms.Timer(this.components);
            this.settingsTimer = new System.Windows.Forms.Timer(this.components);
            this.simConnectionTimer = new System.Windows.Forms.Timer(this.components);
            this.simExecutionTimer = new System.Windows.Forms.Timer(this.components);
            this.settingsWorker = new System.ComponentModel.BackgroundWorker();
            this.diagnosticWorker = new System.ComponentModel.BackgroundWorker();
            this.fastDiagnosticWorker = new System.ComponentModel.BackgroundWorker();
            this.connectionWorker = new System.ComponentModel.BackgroundWorker();
            this.simConnectionWorker = new System.ComponentModel.BackgroundWorker();
            this.discoveryWorker = new System.ComponentModel.BackgroundWorker();
            this.commandWorker = new System.ComponentModel.BackgroundWorker();
            this.openFromPCWorker = new System.ComponentModel.BackgroundWorker();
            this.downloadAllInspectionsWorker = new System.ComponentModel.BackgroundWorker();
            this.uploadOnSensorWorker = new System.ComponentModel.BackgroundWorker();
            this.resetWorker = new System.ComponentModel.BackgroundWorker();
            this.menuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.leftPanel.SuspendLayout();
            this.imagePanel.SuspendLayout();
            this.SuspendLayout();
            //
            // menuStrip1
            //
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.fileToolStripMenuItem,
                this.sensorToolStripMenuItem,
                this.optionsToolStripMenuItem,
                this.helpToolStripMenuItem});
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Text = "menuStrip1";
            //
            // fileToolStripMenuItem
            //
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.newToolStripMenuItem,
                this.openToolStripMenuItem,
                this.saveToolStripMenuItem,
                this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Text = "File";
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.Text = "New";
            this.newToolStripMenuItem.Tag = 0;
            this.newToolStripMenuItem.Click += this.taskToolStripItem_Click;
            this.openToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.openFromPCToolStripMenuItem,
                this.openFromSVSToolStripMenuItem});
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Text = "Open";
            this.openFromPCToolStripMenuItem.Name = "openFromPCToolStripMenuItem";
            this.openFromPCToolStripMenuItem.Text = "Open from PC";
            this.openFromPCToolStripMenuItem.Tag = 1;
            this.openFromPCToolStripMenuItem.Click += this.taskToolStripItem_Click;
            this.openFromSVSToolStripMenuItem.Enabled = false;
            this.openFromSVSToolStripMenuItem.Name = "openFromSVSToolStripMenuItem";
            this.openFromSVSToolStripMenuItem.Text = "Open from sensor";
            this.openFromSVSToolStripMenuItem.Tag = 2;
            this.openFromSVSToolStripMenuItem.Click += this.taskToolStripItem_Click;
            this.saveToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.saveOnPCToolStripMenuItem,
                this.saveOnPCMonitorCompatibilityModeToolStripMenuItem,
                this.saveOnSVSToolStripMenuItem});
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Text = "Save";
            // The tool-strip Save button saves as this item does, so it follows its state.
            this.saveOnPCToolStripMenuItem.EnabledChanged += (sender, e) => this.saveToolStripButton.Enabled = this.saveOnPCToolStripMenuItem.Enabled;
            this.saveOnPCToolStripMenuItem.Enabled = false;
            this.saveOnPCToolStripMenuItem.Name = "saveOnPCToolStripMenuItem";
            this.saveOnPCToolStripMenuItem.Text = "Save on PC";
            this.saveOnPCToolStripMenuItem.Click += this.saveOnPCToolStripMenuItem_Click;
            this.saveOnPCMonitorCompatibilityModeToolStripMenuItem.Enabled = false;
            this.saveOnPCMonitorCompatibilityModeToolStripMenuItem.Name = "saveOnPCMonitorCompatibilityModeToolStripMenuItem";
            this.saveOnPCMonitorCompatibilityModeToolStripMenuItem.Text = "Save on PC (monitor compatibility mode)";
            this.saveOnPCMonitorCompatibilityModeToolStripMenuItem.Click += this.saveInspectionOnPCMonitorCompatibilityModeToolStripMenuItem_Click;
            this.saveOnSVSToolStripMenuItem.Enabled = false;
            this.saveOnSVSToolStripMenuItem.Name = "saveOnSVSToolStripMenuItem";
            this.saveOnSVSToolStripMenuItem.Text = "Save on sensor";
            this.saveOnSVSToolStripMenuItem.Click += this.saveOnSVSToolStripMenuItem_Click;
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += this.exitToolStripMenuItem_Click;
            //
            // sensorToolStripMenuItem
            //
            this.sensorToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.connectToolStripMenuItem,
                this.findToolStripMenuItem,
                this.settingsToolStripMenuItem,
                this.downloadAllInspectionsToPCToolStripMenuItem,
                this.factoryResetToolStripMenuItem});
            this.sensorToolStripMenuItem.Name = "sensorToolStripMenuItem";
            this.sensorToolStripMenuItem.Text = "Sensor";
            this.connectToolStripMenuItem.Name = "connectToolStripMenuItem";
            this.connectToolStripMenuItem.Text = "Connect";
            this.connectToolStripMenuItem.Click += this.connectToolStripMenuItem_Click;
            this.findToolStripMenuItem.Name = "findToolStripMenuItem";
            this.findToolStripMenuItem.Text = "Find sensors";
            this.findToolStripMenuItem.Click += this.findSVSToolStripMenuItem_Click;
            // Edit, download and upload of the settings: enabled with this item while connected.
            this.settingsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.editToolStripMenuItem,
                this.downloadFromSensorToolStripMenuItem,
                this.uploadToSensorToolStripMenuItem});
            this.settingsToolStripMenuItem.Enabled = false;
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Text = "Settings";
            this.settingsToolStripMenuItem.Click += this.settingsToolStripMenuItem_Click;
            this.editToolStripMenuItem.Enabled = false;
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Text = "Edit settings";
            this.editToolStripMenuItem.Click += this.editToolStripMenuItem_Click;
            this.downloadAllInspectionsToPCToolStripMenuItem.Enabled = false;
            this.downloadAllInspectionsToPCToolStripMenuItem.Name = "downloadAllInspectionsToPCToolStripMenuItem";
            this.downloadAllInspectionsToPCToolStripMenuItem.Text = "Download all inspections to PC";
            this.downloadAllInspectionsToPCToolStripMenuItem.Click += this.downloadAllInspectionsToPCToolStripMenuItem_Click;
            this.downloadFromSensorToolStripMenuItem.Enabled = false;
            this.downloadFromSensorToolStripMenuItem.Name = "downloadFromSensorToolStripMenuItem";
            this.downloadFromSensorToolStripMenuItem.Text = "Download settings from sensor";
            this.downloadFromSensorToolStripMenuItem.Click += this.downloadFromSensorToolStripMenuItem_Click;
            this.uploadToSensorToolStripMenuItem.Enabled = false;
            this.uploadToSensorToolStripMenuItem.Name = "uploadToSensorToolStripMenuItem";
            this.uploadToSensorToolStripMenuItem.Text = "Upload settings to sensor";
            this.uploadToSensorToolStripMenuItem.Click += this.uploadToSensorToolStripMenuItem_Click;
            this.factoryResetToolStripMenuItem.Enabled = false;
            this.factoryResetToolStripMenuItem.Name = "factoryResetToolStripMenuItem";
            this.factoryResetToolStripMenuItem.Text = "Factory reset";
            this.factoryResetToolStripMenuItem.Click += this.factoryResetToolStripMenuItem_Click;
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Text = "Options";
            this.optionsToolStripMenuItem.Click += this.optionsToolStripMenuItem_Click;
            //
            // helpToolStripMenuItem
            //
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.opmToolStripMenuItem,
                this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Text = "Help";
            this.opmToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.dataVS2OPMToolStripMenuItem,
                this.talroNorToolStripMenuItem});
            this.opmToolStripMenuItem.Name = "opmToolStripMenuItem";
            this.opmToolStripMenuItem.Text = "Manuals";
            this.dataVS2OPMToolStripMenuItem.Name = "dataVS2OPMToolStripMenuItem";
            this.dataVS2OPMToolStripMenuItem.Text = "Sensor manual";
            this.dataVS2OPMToolStripMenuItem.Click += this.dataVS2OPMToolStripMenuItem_Click;
            this.talroNorToolStripMenuItem.Name = "talroNorToolStripMenuItem";
            this.talroNorToolStripMenuItem.Text = "Unit manual";
            this.talroNorToolStripMenuItem.Click += this.talroNorToolStripMenuItem_Click;
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += this.aboutToolStripMenuItem_Click;
            //
            // toolStrip1
            //
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.newToolStripButton,
                this.openToolStripButton,
                this.saveToolStripButton,
                this.modelToolStripSplit,
                this.sensorToolStripSplitButton,
                this.toolStripLabel1,
                this.toolStripNameTextBox,
                this.zoomInToolStripButton,
                this.zoomOutToolStripButton,
                this.FSUpToolStripButton,
                this.FSDownToolStripButton,
                this.FSLoadImage,
                this.FSUnload,
                this.saveImageButton,
                this.scrImageButton,
                this.focusingToolBtn,
                this.helpToolStripButton,
                this.ipButton,
                this.oButton,
                this.sButton,
                this.cButton});
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Text = "toolStrip1";
            this.newToolStripButton.Name = "newToolStripButton";
            this.newToolStripButton.Text = "New";
            this.newToolStripButton.Tag = 0;
            this.newToolStripButton.Click += this.taskToolStripItem_Click;
            this.openToolStripButton.Name = "openToolStripButton";
            this.openToolStripButton.Text = "Open";
            this.openToolStripButton.Tag = 1;
            this.openToolStripButton.Click += this.taskToolStripItem_Click;
            this.saveToolStripButton.Name = "saveToolStripButton";
            this.saveToolStripButton.Text = "Save";
            this.saveToolStripButton.Click += this.saveOnPCToolStripMenuItem_Click;
            this.modelToolStripSplit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.objBasicToolStripMenuItem,
                this.objAdvancedToolStripMenuItem,
                this.dmxToolStripMenuItem,
                this.idToolStripMenuItem,
                this.proToolStripMenuItem});
            this.modelToolStripSplit.Name = "modelToolStripSplit";
            this.modelToolStripSplit.Text = "Model";
            this.objBasicToolStripMenuItem.Name = "objBasicToolStripMenuItem";
            this.objBasicToolStripMenuItem.Text = "Basic";
            this.objAdvancedToolStripMenuItem.Name = "objAdvancedToolStripMenuItem";
            this.objAdvancedToolStripMenuItem.Text = "Advanced";
            this.dmxToolStripMenuItem.Name = "dmxToolStripMenuItem";
            this.dmxToolStripMenuItem.Text = "DMX";
            this.idToolStripMenuItem.Name = "idToolStripMenuItem";
            this.idToolStripMenuItem.Text = "ID";
            this.proToolStripMenuItem.Name = "proToolStripMenuItem";
            this.proToolStripMenuItem.Text = "PRO";
            this.sensorToolStripSplitButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.connectToolStripMenuItem1,
                this.findToolStripMenuItem1,
                this.openFromPCToolStripMenuItem1,
                this.openFromSVSToolStripMenuItem1,
                this.saveOnPCToolStripMenuItem1,
                this.saveOnPCMonitorCompatibilityModeToolStripMenuItem1,
                this.saveOnSVSToolStripMenuItem1,
                this.downloadAllInspectionsToPCToolStripMenuItem1});
            this.sensorToolStripSplitButton.Name = "sensorToolStripSplitButton";
            this.sensorToolStripSplitButton.Text = "Sensor";
            this.connectToolStripMenuItem1.Name = "connectToolStripMenuItem1";
            this.connectToolStripMenuItem1.Text = "Connect";
            this.connectToolStripMenuItem1.Click += this.connectToolStripMenuItem_Click;
            this.findToolStripMenuItem1.Name = "findToolStripMenuItem1";
            this.findToolStripMenuItem1.Text = "Find sensors";
            this.findToolStripMenuItem1.Click += this.findSVSToolStripMenuItem_Click;
            this.openFromPCToolStripMenuItem1.Name = "openFromPCToolStripMenuItem1";
            this.openFromPCToolStripMenuItem1.Text = "Open from PC";
            this.openFromPCToolStripMenuItem1.Tag = 1;
            this.openFromPCToolStripMenuItem1.Click += this.taskToolStripItem_Click;
            this.openFromSVSToolStripMenuItem1.Enabled = false;
            this.openFromSVSToolStripMenuItem1.Name = "openFromSVSToolStripMenuItem1";
            this.openFromSVSToolStripMenuItem1.Text = "Open from sensor";
            this.openFromSVSToolStripMenuItem1.Tag = 2;
            this.openFromSVSToolStripMenuItem1.Click += this.taskToolStripItem_Click;
            this.saveOnPCToolStripMenuItem1.Enabled = false;
            this.saveOnPCToolStripMenuItem1.Name = "saveOnPCToolStripMenuItem1";
            this.saveOnPCToolStripMenuItem1.Text = "Save on PC";
            this.saveOnPCToolStripMenuItem1.Click += this.saveOnPCToolStripMenuItem_Click;
            this.saveOnPCMonitorCompatibilityModeToolStripMenuItem1.Enabled = false;
            this.saveOnPCMonitorCompatibilityModeToolStripMenuItem1.Name = "saveOnPCMonitorCompatibilityModeToolStripMenuItem1";
            this.saveOnPCMonitorCompatibilityModeToolStripMenuItem1.Text = "Save on PC (monitor compatibility mode)";
            this.saveOnPCMonitorCompatibilityModeToolStripMenuItem1.Click += this.saveInspectionOnPCMonitorCompatibilityModeToolStripMenuItem_Click;
            this.saveOnSVSToolStripMenuItem1.Enabled = false;
            this.saveOnSVSToolStripMenuItem1.Name = "saveOnSVSToolStripMenuItem1";
            this.saveOnSVSToolStripMenuItem1.Text = "Save on sensor";
            this.saveOnSVSToolStripMenuItem1.Click += this.saveOnSVSSensorToolStripMenuItem_Click;
            this.downloadAllInspectionsToPCToolStripMenuItem1.Enabled = false;
            this.downloadAllInspectionsToPCToolStripMenuItem1.Name = "downloadAllInspectionsToPCToolStripMenuItem1";
            this.downloadAllInspectionsToPCToolStripMenuItem1.Text = "Download all inspections to PC";
            this.downloadAllInspectionsToPCToolStripMenuItem1.Click += this.downloadAllInspectionsToPCToolStripMenuItem1_Click;
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Text = "Inspection";
            this.toolStripNameTextBox.Enabled = false;
            this.toolStripNameTextBox.Name = "toolStripNameTextBox";
            this.zoomInToolStripButton.Enabled = false;
            this.zoomInToolStripButton.Name = "zoomInToolStripButton";
            this.zoomInToolStripButton.Text = "Zoom in";
            this.zoomInToolStripButton.Click += this.zoomInToolStripButton_Click;
            this.zoomOutToolStripButton.Enabled = false;
            this.zoomOutToolStripButton.Name = "zoomOutToolStripButton";
            this.zoomOutToolStripButton.Text = "Zoom out";
            this.zoomOutToolStripButton.Click += this.zoomOutToolStripButton_Click;
            this.FSUpToolStripButton.Enabled = false;
            this.FSUpToolStripButton.Name = "FSUpToolStripButton";
            this.FSUpToolStripButton.Text = "Previous image";
            this.FSUpToolStripButton.Click += this.FSUpToolStripButton_Click;
            this.FSDownToolStripButton.Enabled = false;
            this.FSDownToolStripButton.Name = "FSDownToolStripButton";
            this.FSDownToolStripButton.Text = "Next image";
            this.FSDownToolStripButton.Click += this.FSDownToolStripButton_Click;
            this.FSLoadImage.Enabled = false;
            this.FSLoadImage.Name = "FSLoadImage";
            this.FSLoadImage.Text = "Load images";
            this.FSLoadImage.Click += this.FSLoadImage_Click;
            this.FSUnload.Enabled = false;
            this.FSUnload.Name = "FSUnload";
            this.FSUnload.Text = "Unload images";
            this.FSUnload.Click += this.FSUnload_Click;
            this.saveImageButton.Enabled = false;
            this.saveImageButton.Name = "saveImageButton";
            this.saveImageButton.Text = "Save image";
            this.scrImageButton.Name = "scrImageButton";
            this.scrImageButton.Text = "Screenshot";
            this.focusingToolBtn.CheckOnClick = true;
            this.focusingToolBtn.Name = "focusingToolBtn";
            this.focusingToolBtn.Text = "Focus";
            this.focusingToolBtn.CheckedChanged += this.focusingToolBtn_CheckedChanged;
            this.helpToolStripButton.Name = "helpToolStripButton";
            this.helpToolStripButton.Text = "Help";
            this.ipButton.Name = "ipButton";
            this.ipButton.Text = "Image";
            this.ipButton.Click += this.panelButton_Click;
            this.oButton.Name = "oButton";
            this.oButton.Text = "Outputs";
            this.oButton.Click += this.panelButton_Click;
            this.sButton.Name = "sButton";
            this.sButton.Text = "Statistics";
            this.sButton.Click += this.panelButton_Click;
            this.cButton.Name = "cButton";
            this.cButton.Text = "Console";
            //
            // statusStrip1
            //
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.fwVersionLabel,
                this.guiVersionLabel,
                this.frameRateLabel,
                this.frameNbrLabel,
                this.errorLabel});
            this.statusStrip1.Name = "statusStrip1";
            this.fwVersionLabel.Name = "fwVersionLabel";
            this.guiVersionLabel.Name = "guiVersionLabel";
            this.frameRateLabel.Name = "frameRateLabel";
            this.frameNbrLabel.Name = "frameNbrLabel";
            this.errorLabel.Name = "errorLabel";
            this.errorLabel.Text = "!";
            this.errorLabel.Visible = false;
            //
            // leftPanel: caption and wizard steps
            //
            this.leftPanel.Controls.Add(this.stepsPanel1);
            this.leftPanel.Controls.Add(this.customLabel21);
            this.leftPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.leftPanel.Name = "leftPanel";
            this.leftPanel.Size = new System.Drawing.Size(200, 600);
            this.customLabel21.Dock = System.Windows.Forms.DockStyle.Top;
            this.customLabel21.Name = "customLabel21";
            this.stepsPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.stepsPanel1.Name = "stepsPanel1";
            this.stepsPanel1.UserEvent += this.stepsPanel1_UserEvent;
            //
            // imagePanel: SetButtonSelected shows one of its views
            //
            this.imagePanel.Controls.Add(this.logicalToolContainer);
            this.imagePanel.Controls.Add(this.toolContainer1);
            this.imagePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.imagePanel.Name = "imagePanel";
            this.toolContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolContainer1.Name = "toolContainer1";
            this.toolContainer1.UserEvent += this.toolContainer2_UserEvent;
            this.toolContainer1.MouseLeave += this.toolContainer1_MouseLeave;
            this.logicalToolContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logicalToolContainer.Name = "logicalToolContainer";
            this.logicalToolContainer.Visible = false;
            this.logicalToolContainer.UserEvent += this.toolContainer2_UserEvent;
            //
            // splitter221: hosts the control panels below and the job explorer
            //
            this.splitter221.Dock = System.Windows.Forms.DockStyle.Right;
            this.splitter221.Name = "splitter221";
            this.splitter221.Size = new System.Drawing.Size(320, 600);
            this.splitter221.UserEvent += this.splitter221_UserEvent;
            this.filmStripContainer1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.filmStripContainer1.Name = "filmStripContainer1";
            this.filmStripContainer1.FilmStrip.UserEvent += this.filmStrip1_UserEvent;
            this.jobExplorer.Name = "jobExplorer";
            this.jobExplorer.UserEvent += this.jobExplorer_UserEvent;
            this.welcomePanel.Name = "welcomePanel";
            this.livePanel2.Name = "livePanel2";
            this.livePanel2.UserEvent += this.livePanel_UserEvent;
            this.refImageSetupPanel.Name = "refImageSetupPanel";
            this.refImageSetupPanel.UserEvent += this.refImageSetupPanel_UserEvent;
            this.runPanel2.Name = "runPanel2";
            this.runPanel2.UserEvent += this.runPanel2_UserEvent;
            this.diagnosticPanel.Name = "diagnosticPanel";
            this.diagnosticPanel.UserEvent += this.diagnosticPanel_UserEvent;
            this.discoveryPanel.Name = "discoveryPanel";
            this.discoveryPanel.UserEvent += this.discoveryPanel_UserEvent;
            this.outputsPane.Name = "outputsPane";
            this.outputsPane.UserEvent += this.outputPane_UserEvent;
            this.outputsPanelAdv.Name = "outputsPanelAdv";
            this.outputsPanelAdv.UserEvent += this.outputsAdvPanel_UserEvent;
            this.runSettingsPanelAdv.Name = "runSettingsPanelAdv";
            this.runSettingsPanelAdv.UserEvent += this.runSettingsPanel_UserEvent;
            this.ipWorkerWindow.UserEvent += this.ipWorkerWindow_UserEvent;
            this.noSensorFoundWindow.UserEvent += this.noSensorFoundWindow_UserEvent;
            this.startup.UserEvent += this.startup_UserEvent;
            //
            // timers (ms)
            //
            this.connectionTimer.Interval = 10000;
            this.connectionTimer.Tick += this.connectionTimer_Tick;
            this.discoveryTimer.Interval = DISCOVERY_TIMER_INTERVAL;
            this.discoveryTimer.Tick += this.discoveryTimer_Tick;
            this.frameTimer.Interval = 1000;
            this.frameTimer.Tick += this.frameTimer_Tick;
            this.liveTimer.Interval = 2000;
            this.liveTimer.Tick += this.liveTimer_Tick;
            this.resetTimer.Interval = 30000;
            this.resetTimer.Tick += this.resetTimer_Tick;
            this.settingsTimer.Interval = 10000;
            this.settingsTimer.Tick += this.settingsTimer_Tick;
            this.simConnectionTimer.Interval = 10000;
            this.simConnectionTimer.Tick += this.simConnectionTimer_Tick;
            this.simExecutionTimer.Interval = 10000;
            //
            // workers
            //
            this.settingsWorker.WorkerReportsProgress = true;
            this.settingsWorker.WorkerSupportsCancellation = true;
            this.settingsWorker.DoWork += this.settingsWorker_DoWork;
            this.settingsWorker.ProgressChanged += this.settingsWorker_ProgressChanged;
            this.settingsWorker.RunWorkerCompleted += this.settingsWorker_RunWorkerCompleted;
            this.diagnosticWorker.WorkerReportsProgress = true;
            this.diagnosticWorker.WorkerSupportsCancellation = true;
            this.diagnosticWorker.DoWork += this.diagnosticWorker_DoWork;
            this.diagnosticWorker.ProgressChanged += this.diagnosticWorker_ProgressChanged;
            this.diagnosticWorker.RunWorkerCompleted += this.diagnosticWorker_RunWorkerCompleted;
            this.fastDiagnosticWorker.WorkerReportsProgress = true;
            this.fastDiagnosticWorker.WorkerSupportsCancellation = true;
            this.fastDiagnosticWorker.DoWork += this.fastDiagnosticWorker_DoWork;
            this.fastDiagnosticWorker.ProgressChanged += this.fastDiagnosticWorker_ProgressChanged;
            this.fastDiagnosticWorker.RunWorkerCompleted += this.fastDiagnosticWorker_RunWorkerCompleted;
            this.connectionWorker.WorkerReportsProgress = true;
            this.connectionWorker.WorkerSupportsCancellation = true;
            this.connectionWorker.DoWork += this.connectionWorker_DoWork;
            this.connectionWorker.ProgressChanged += this.connectionWorker_ProgressChanged;
            this.connectionWorker.RunWorkerCompleted += this.connectionWorker_RunWorkerCompleted;
            this.simConnectionWorker.WorkerSupportsCancellation = true;
            this.simConnectionWorker.DoWork += this.simConnectionWorker_DoWork;
            this.simConnectionWorker.RunWorkerCompleted += this.simConnectionWorker_RunWorkerCompleted;
            this.discoveryWorker.WorkerReportsProgress = true;
            this.discoveryWorker.WorkerSupportsCancellation = true;
            this.discoveryWorker.DoWork += this.discoveryWorker_DoWork;
            this.discoveryWorker.ProgressChanged += this.discoveryWorker_ProgressChanged;
            this.discoveryWorker.RunWorkerCompleted += this.discoveryWorker_RunWorkerCompleted;
            this.commandWorker.WorkerReportsProgress = true;
            this.commandWorker.WorkerSupportsCancellation = true;
            this.commandWorker.DoWork += this.commandWorker_DoWork;
            this.commandWorker.ProgressChanged += this.commandWorker_ProgressChanged;
            this.commandWorker.RunWorkerCompleted += this.commandWorker_RunWorkerCompleted;
            this.openFromPCWorker.WorkerReportsProgress = true;
            this.openFromPCWorker.WorkerSupportsCancellation = true;
            this.openFromPCWorker.DoWork += this.openFromPCWorker_DoWork;
            this.openFromPCWorker.ProgressChanged += this.openFromPCWorker_ProgressChanged;
            this.openFromPCWorker.RunWorkerCompleted += this.openFromPCWorker_RunWorkerCompleted;
            this.downloadAllInspectionsWorker.WorkerReportsProgress = true;
            this.downloadAllInspectionsWorker.WorkerSupportsCancellation = true;
            this.downloadAllInspectionsWorker.DoWork += this.downloadAllInspectionsWorker_DoWork;
            this.downloadAllInspectionsWorker.ProgressChanged += this.downloadAllInspectionsWorker_ProgressChanged;
            this.downloadAllInspectionsWorker.RunWorkerCompleted += this.downloadAllInspectionsWorker_RunWorkerCompleted;
            this.uploadOnSensorWorker.WorkerReportsProgress = true;
            this.uploadOnSensorWorker.WorkerSupportsCancellation = true;
            this.uploadOnSensorWorker.DoWork += this.uploadOnSensorWorker_DoWork;
            this.uploadOnSensorWorker.ProgressChanged += this.uploadOnSensorWorker_ProgressChanged;
            this.uploadOnSensorWorker.RunWorkerCompleted += this.uploadOnSensorWorker_RunWorkerCompleted;
            this.resetWorker.WorkerReportsProgress = true;
            this.resetWorker.WorkerSupportsCancellation = true;
            this.resetWorker.DoWork += this.resetWorker_DoWork;
            this.resetWorker.ProgressChanged += this.resetWorker_ProgressChanged;
            this.resetWorker.RunWorkerCompleted += this.resetWorker_RunWorkerCompleted;
            //
            // Form1
            //
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this.imagePanel);
            this.Controls.Add(this.splitter221);
            this.Controls.Add(this.filmStripContainer1);
            this.Controls.Add(this.leftPanel);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Form1";
            this.Text = "Form1";
            this.Load += this.Form1_Load;
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.leftPanel.ResumeLayout(false);
            this.imagePanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openFromPCToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openFromSVSToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveOnPCToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveOnPCMonitorCompatibilityModeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveOnSVSToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sensorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem connectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem findToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem downloadAllInspectionsToPCToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem downloadFromSensorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem uploadToSensorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem factoryResetToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem opmToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dataVS2OPMToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem talroNorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton newToolStripButton;
        private System.Windows.Forms.ToolStripButton openToolStripButton;
        private System.Windows.Forms.ToolStripButton saveToolStripButton;
        private System.Windows.Forms.ToolStripSplitButton modelToolStripSplit;
        private System.Windows.Forms.ToolStripMenuItem objBasicToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem objAdvancedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dmxToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem idToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem proToolStripMenuItem;
        private System.Windows.Forms.ToolStripSplitButton sensorToolStripSplitButton;
        private System.Windows.Forms.ToolStripMenuItem connectToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem findToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem openFromPCToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem openFromSVSToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem saveOnPCToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem saveOnPCMonitorCompatibilityModeToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem saveOnSVSToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem downloadAllInspectionsToPCToolStripMenuItem1;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripTextBox toolStripNameTextBox;
        private System.Windows.Forms.ToolStripButton zoomInToolStripButton;
        private System.Windows.Forms.ToolStripButton zoomOutToolStripButton;
        private System.Windows.Forms.ToolStripButton FSUpToolStripButton;
        private System.Windows.Forms.ToolStripButton FSDownToolStripButton;
        private System.Windows.Forms.ToolStripButton FSLoadImage;
        private System.Windows.Forms.ToolStripButton FSUnload;
        private System.Windows.Forms.ToolStripButton saveImageButton;
        private System.Windows.Forms.ToolStripButton scrImageButton;
        private System.Windows.Forms.ToolStripButton focusingToolBtn;
        private System.Windows.Forms.ToolStripButton helpToolStripButton;
        private System.Windows.Forms.ToolStripButton ipButton;
        private System.Windows.Forms.ToolStripButton oButton;
        private System.Windows.Forms.ToolStripButton sButton;
        private System.Windows.Forms.ToolStripButton cButton;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel fwVersionLabel;
        private System.Windows.Forms.ToolStripStatusLabel guiVersionLabel;
        private System.Windows.Forms.ToolStripStatusLabel frameRateLabel;
        private System.Windows.Forms.ToolStripStatusLabel frameNbrLabel;
        private System.Windows.Forms.ToolStripStatusLabel errorLabel;
        private System.Windows.Forms.Panel leftPanel;
        private CustomLabel2 customLabel21;
        private CustomSteps.StepsPanel stepsPanel1;
        private System.Windows.Forms.Panel imagePanel;
        private VisionToolLibrary5.ToolContainer toolContainer1;
        private LogicalToolContainer logicalToolContainer;
        private Splitter221 splitter221;
        private FilmStripContainer filmStripContainer1;
        private SVSJobExplorer jobExplorer;
        private VisionToolLibrary5.ControlPanel welcomePanel;
        private PelraLor.LivePane livePanel2;
        private PelraLor.RefImageSetupPane refImageSetupPanel;
        private PelraLor.RunPanel2 runPanel2;
        private PelraLor.DiagnosticPanel diagnosticPanel;
        private PelraLor.DiscoveryPane discoveryPanel;
        private PelraLor.OutputsPane2 outputsPane;
        private PelraLor.OutputsPanelAdv outputsPanelAdv;
        private PelraLor.RunSettingsPanelAdv runSettingsPanelAdv;
        private WorkerWindowVariableDim workerWindow;
        private IPWorkerWindow ipWorkerWindow;
        private NoSensorFoundWindow noSensorFoundWindow;
        private StartupWindow startup;
        private System.Windows.Forms.Timer connectionTimer;
        private System.Windows.Forms.Timer discoveryTimer;
        private System.Windows.Forms.Timer frameTimer;
        private System.Windows.Forms.Timer liveTimer;
        private System.Windows.Forms.Timer resetTimer;
        private System.Windows.Forms.Timer settingsTimer;
        private System.Windows.Forms.Timer simConnectionTimer;
        private System.Windows.Forms.Timer simExecutionTimer;
        private System.ComponentModel.BackgroundWorker settingsWorker;
        private System.ComponentModel.BackgroundWorker diagnosticWorker;
        private System.ComponentModel.BackgroundWorker fastDiagnosticWorker;
        private System.ComponentModel.BackgroundWorker connectionWorker;
        private System.ComponentModel.BackgroundWorker simConnectionWorker;
        private System.ComponentModel.BackgroundWorker discoveryWorker;
        private System.ComponentModel.BackgroundWorker commandWorker;
        private System.ComponentModel.BackgroundWorker openFromPCWorker;
        private System.ComponentModel.BackgroundWorker downloadAllInspectionsWorker;
        private System.ComponentModel.BackgroundWorker uploadOnSensorWorker;
        private System.ComponentModel.BackgroundWorker resetWorker;
    }
}
