/*
 * Main window of the inspection layout tool. It ties the sensor, simulator and discovery links to
 * the form's status handlers and keeps the settings file SYSTEM/config.ini in step with its
 * fields. ReadConfig and WriteConfig use one fixed order of thirteen lines, so a line added to one
 * must be added at the same place in the other. On Windows 7 or Windows 10 it adds a DPI menu that
 * changes display scaling and then closes the window. It also undoes a pending tool placement when
 * the mouse leaves the canvas.
 */
using System.IO;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;
using System.Security.Cryptography;

using WPFResourceLibrary.Shared;


// From NETFramework 
using DialogResult = System.Windows.Forms.DialogResult;
using Cursors = System.Windows.Forms.Cursors;
using IAsyncResult = System.IAsyncResult;
using TextBox = System.Windows.Forms.TextBox;
using Vector = System.Windows.Vector;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using Control = System.Windows.Forms.Control;

// From ICSharpCode
using ICSharpCode.SharpZipLib.Zip;

// From CustomSteps
using CustomSteps;

using TextDataFormat       = System.Windows.Forms.TextDataFormat;
using VisionToolLibrary5;
using VisionToolLibrary5.Utils;
using Timer                = System.Windows.Forms.Timer;
using InspManagerDLL;
using PelraLor;
using ToolStripMenuItem    = System.Windows.Forms.ToolStripMenuItem;

namespace LayoutEFbis
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public partial class Form1 : System.Windows.Forms.Form
	{
		#region Variables declaration

		private System.Globalization.CultureInfo culture;
		/// <summary>
		/// Upper bound on tools per inspection, taken from the shared inspection settings when the
		/// form is built.
		/// </summary>
		private int MAXTOOLS = InspectionSettings.INSTANCE.maxTools;
		private bool ACM_teach_ok = false;
		private string           curGuiVersion;
		private string _guiVersion;
		private string _guiVersionCODE;
		private string _guiVersionX;
		private string _guiVersionY;
		private string _guiVersionZ;
		private int    _hwVersion;
		private string _fwVersion;
		private string _fwVersionCode;
		private string _fwVersionY;
		private string _fwVersionW;
		private string _fwVersionR;
		private string _fwVersionT;
		private string _simVersion;
		private string svsName;

		private int              _menuMode;		// SYS-USER
		private int              _currentTask;	// LIVE-RECORD-SIMULATOR
		private int              _state;	// TEACHING-RUNNING
		private int              _step;	// 1-...-N
		private bool             _saveFilmStrip;
		private bool             _debugView;
		/// <summary>
		/// Starts at the connection handler's default; ReadConfig replaces it with the file value
		/// kept within 19..100.
		/// </summary>
		private int              _bufferSize               = SVSConnectionHandler.DEFAULT_BUFFERSIZE;
		private int              _nRunImagesSaving;
		private int              _pingTimeout;
		private string           _currentIntIllStatus 	   = "0;1000;0;0;0";	// status of the internal illuminator (updated at the first step)
		private string			 _currentExtIllStatus 	   = "0;1000;0;0;0";	// status of the optional external illuminator (updated at the first step)
		private float			 _zoomValue;
		private int				 _curWidth;
		private int				 _curHeight;
		private bool             _firstImg;            
		private string			 _curToolName;
		private int				 PWR_MaximumExpTime;
		private bool 		     _imagePanelEnabled;
		private int              _step3ButtonClicked; 
		private string status_message0;
		private string status_message1;
		private string status_message2;
		private string status_message3;
		private string status_message4;
		private string status_message5;
		private string status_message6;
		private string status_message7;
		private string status_message8;
		private string status_message9;
		private string status_message10;
		private string status_message11;
		private string status_message12;
		private string status_svsip;
		private string status_frameRate;
		private string status_gui;
		private string status_simulator;
		private string status_sensor_connect;
		private string status_sensor_disconnect;
		private string status_frameRate_message;
		private string status_gui_message;
		private string status_simulator_message;
		private string status_sensor_message;
		private string workerWindow_message0;
		private string workerWindow_message1;
		private string workerWindow_message2;
		private string workerWindow_message3;
		private string workerWindow_message4;
		private string workerWindow_message5;
		private string workerWindow_message6;
		private string workerWindow_message7;
		private string workerWindow_message8;
		private string workerWindow_message9;
		private string workerWindow_message10;
		private string workerWindow_message11;
		private string workerWindow_message12;
		private string workerWindow_message13;
		private string workerWindow_message14;
		private string workerWindow_message15;
		private string workerWindow_message16;
		private string workerWindow_message17;
		private string workerWindow_message18;
		private string workerWindow_message18bis;
		private string workerWindow_message60b;
		private string workerWindow_message23ter;
		private string workerWindow_message19;
		private string workerWindow_message20;
		private string workerWindow_message21;
		private string workerWindow_message21b;
		private string workerWindow_message22;
		private string workerWindow_message23;
		private string workerWindow_message23b;
		private string workerWindow_message24;
		private string workerWindow_message25;
		private string workerWindow_message26;
		private string workerWindow_message27;
		private string workerWindow_message28;
		private string workerWindow_message29;
		private string workerWindow_message30;
		private string workerWindow_message31;
		private string workerWindow_message32;
		private string workerWindow_message33;
		private string workerWindow_message34;
		private string workerWindow_message35;
		private string workerWindow_message36;
		private string workerWindow_message37;
		private string workerWindow_message38;
		private string workerWindow_message44; 
		private string workerWindow_message45; 
		private string workerWindow_message47;
		private string workerWindow_message48;
		private string workerWindow_message49;
		private string workerWindow_message49a;
		private string workerWindow_message49b;
		private string workerWindow_message49c;
		private string workerWindow_message50;
		private string workerWindow_message501;
		private string workerWindow_message502;
		private string workerWindow_message51;
		private string workerWindow_message52;
		private string workerWindow_message53;
		private string workerWindow_message54;
		private string workerWindow_message55;
		private string workerWindow_message56;
		private string workerWindow_message57;
		private string workerWindow_message58;
		private string workerWindow_message59;
		private string workerWindow_message60;
		private string workerWindow_message61;
		private string workerWindow_message62;
		private string workerWindow_message63;
		private string workerWindow_message64;
		private string workerWindow_message65;
		private string workerWindow_message66;
		private string workerWindow_message67;
		private string workerWindow_message68a;
		private string workerWindow_message68b;
		private string workerWindow_message69;
		private string workerWindow_message70;
		private string workerWindow_message71;
		private string workerWindow_message72;
		private string workerWindow_message73;
		private string workerWindow_message74;
		private string workerWindow_message75;
		private string workerWindow_message75b;
		private string workerWindow_message76;
		private string workerWindow_message77;
		private string workerWindow_message78;
		private string workerWindow_message79;
		private string workerWindow_message80;
		private string workerWindow_message81;
		private string workerWindow_message82;
		private string workerWindow_message83;
		private string workerWindow_message84; 
		private string workerWindow_message86;
		private string workerWindow_message87;
		private string workerWindow_message88;
		private string workerWindow_message88b;
		private string workerWindow_message250;
		private string workerWindow_message89;
		private string workerWindow_message90; 
		private string workerWindow_message90b; 
		private string questionWindow_message0;
		private string questionWindow_message1;
		private string questionWindow_message2;
		private string questionWindow_message3;
		private string questionWindow_message4;
		private string questionWindow_message5a;
		private string questionWindow_message5b;
		private string questionWindow_message6;
		private string questionWindow_message7;
		private string questionWindow_message8a;
		private string questionWindow_message8b;
		private string questionWindow_message8c;
		private string questionWindow_message9;
		private string questionWindow_message10;
		private string questionWindow_message11;
		private string questionWindow_message12;
		private string questionWindowUploadSettings_message1;
		private string questionWindowUploadSettings_message2;
		private string questionWindowUploadSettings_message3;
		private string settingsLabel_message0;
		private string settingsLabel_message1;
		private string settingsLabel_message2;
		private string settingsLabel_message3;
		private string settingsLabel_message4;
		private string settingsLabel_message5a;
		private string settingsLabel_message5b;
		private string settingsLabel_message6;
		private string settingsLabel_message8;
		private string settingsLabel_message9;
		private string settingsLabel_message10;
		private string settingsLabel_message11;
		private string settingsLabel_message12;
		private string connectMenuItem_connect;
		private string connectMenuItem_disconnect;
		private string                   dataVSOPMText;
		private string                   talronorOPMText;
		private string _defaultInspName;	
		private string _inspSavingExtension;
		private string _114Extension;
		private string _12Extension;
		private string _simulatorName;
		private string _currentSVSIP;
		private string _currentSVSMask;
		private string _currentSVSName;
		/// <summary>
		/// Port used for the sensor link unless other code changes it.
		/// </summary>
		private int    _SVSPort = 5092;
		private string _currentDiscoveryData;
		private int    _debugMODE;
		private bool _chooseOnLineOption;
		private int _curSVSInspId;
		private string _curSVSInspPath;
		private bool _savedOnPC;
		private bool _savedOnSensor;
		private string _inspSelProt;
		private string _headerString;
		private string _terminatorString;
		private bool _okResString;
		private bool _lenghtResString;
		private char semicolon = ';';
		private object monitor = new object();
		private int _frameCounter;
		private string workerWindowMessage;

		#endregion

		#region Constructors

		/// <summary>
		/// Makes the window and its links, reads SYSTEM/config.ini, labels everything in its
		/// culture and empties the inspection; the start-up window shows with it (Form1_Load).
		/// </summary>
		public Form1()
		{
			InitializeComponent();
			// The three links are subscribed before ReadConfig runs, so any event they raise from
			// here on reaches the form's handlers.
			svsConnManager.SVSEvent += new SVSConnectionHandler.SVSEventHandler(SVSStatusChanged);
			simCommManager.SVSEvent += new SVSSimConnectionHandler2.SVSEventHandler(SVSSimStatusChanged);
			discoveryManager.SVSEvent += new SVSDiscoveryManager.SVSEventHandler(discoveryManager_SVSEvent);

			// The running build's version; ReadConfig uses it instead of the version stored in the
			// file.
			curGuiVersion = Application.ProductVersion;
			// getOSInfo names the system "Windows 7", "Windows 10"...; the DPI menu is offered on both.
			m_MyOSInfo = "Microsoft " + ClassScreenDPI.getOSInfo(string.Empty);
			m_ListOSEnabled4ChangeDPI = new List<string> { WIN7_OS_NAME, WIN10_OS_NAME };
			// Started again when its link closes; the build copies it beside the program.
			_simulatorName = Path.Combine(_initialDir, "SimulatorStandIn.exe");
			_defaultInspName = "Inspection";
			// Status lines start empty; the connect item starts with its connect text.
			status_sensor_message = status_gui_message = status_frameRate_message = "";
			connectMenuItem_connect = connectToolStripMenuItem.Text;

			// ReadConfig must come before UpdateCulture, because it sets the culture that
			// UpdateCulture labels the controls with.
			ReadConfig();
			// Set here so that Form1_Load shows the start-up window; the project-path constructor
			// clears it before Load runs.
			startingUp = true;
			UpdateCulture();
			SetToolContainerProperties();
			ResetState();
		}
		
		/// <summary>
		/// Opens a project file straight away without the start-up window: the parameterless
		/// constructor runs first, then this one closes the window and starts loading the file in
		/// the background.
		/// </summary>
		public Form1(string projectPath) : this()
		{
			this.stepsPanel1.OnLineEnabled = true;
			this.stepsPanel1.OffLineEnabled = true;
			this.toolStrip1.Enabled = true;
			// The start-up window built by the base constructor is closed, and startingUp is
			// cleared, so Form1_Load does not show it again.
			this.startup.Close();
			this.stepsPanel1.OffLineChecked = true;
			this.startingUp = false;
			// An empty inspection is in place while openFromPCWorker reads the file on another
			// thread.
			this._curInspection = new SVSInspection();
			this.toolStripNameTextBox.Enabled = true;
			this.openFromPCWorker.RunWorkerAsync(projectPath);
			// The file counts as saved on the PC and not on the sensor, which is why the
			// save-on-PC menu items are enabled below.
			this._curSVSInspPath = projectPath;
			_projectDir = Path.GetDirectoryName(projectPath);
			this._savedOnPC = true;
			this._savedOnSensor = false;
			this.saveOnPCToolStripMenuItem.Enabled = true;
			this.saveOnPCToolStripMenuItem1.Enabled = true;
			this.saveOnPCMonitorCompatibilityModeToolStripMenuItem.Enabled = true;
			this.saveOnPCMonitorCompatibilityModeToolStripMenuItem1.Enabled = true;
		}
        #endregion

		#region DPI management
        private string m_MyOSInfo;
        private string m_ForcedOS4DpiMenu;

        private List<string>         m_ListOSEnabled4ChangeDPI;
        private float                m_ScaleResolution4MultiDisplay;
        private int                  newResolution;
		private int                  _newTaskPending;
		private object[,]			 _svsInspStatus;
		private int                  commandWorkerWork;
		private string			     newIP;
		private string			     newMask;
		private string			     newName;
		private int				 _deletingSlot;
		private string           _clockMode;
	    private bool             knownVer;
        private PelraLor.WorkRequested settingsWorkerWork;
		private string newFw;

        /// <summary>
        /// Builds the DPI menu, shows the start-up window only in the normal start path, and
        /// records the primary-to-current DPI ratio.
        /// </summary>
        private void Form1_Load(object sender, System.EventArgs e)
        {
            AddItemsToMenu();
            // Shown once the window is, so that it lies above it.
            if (startingUp)
            {
                startup.Culture = culture;
                startup.Show();
            }
            m_ScaleResolution4MultiDisplay = getScaleResolution4MultiDisplay();
        }

        /// <summary>
        /// True when the OS string begins with any name in m_ListOSEnabled4ChangeDPI; the
        /// constructor fills that list with the Windows 7 and Windows 10 names.
        /// </summary>
        private bool IsEnabled4ChangeDPI(string myOSInfo) {

            foreach(string OSEnabledInfo in m_ListOSEnabled4ChangeDPI) {
                if(myOSInfo.StartsWith(OSEnabledInfo)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Picks the menu variant by OS prefix; any other OS gets no DPI menu. On Windows 10 the
        /// display data is refreshed first so the menu lists the DPI values of the screen that
        /// holds the form.
        /// </summary>
        private void AddItemsToMenu() {

            if(m_MyOSInfo.StartsWith(WIN7_OS_NAME) && IsEnabled4ChangeDPI(m_MyOSInfo)) { // Windows 7
                AddItemsToMenu4Win7();
            } else if(m_MyOSInfo.StartsWith(WIN10_OS_NAME) && IsEnabled4ChangeDPI(m_MyOSInfo)) { // Windows 10
                CCDRefresh_DPI(null, null);
                AddItemsToMenu4Win10();
            }
        }

        private void AddItemsToMenu4Win7() {

            newMenuItem = new ToolStripMenuItem(Form1.NEW_MENU_ITEM_TEXT);
            // The position comes from toolStrip1's item count but the menu goes into menuStrip1:
            // index 3 with four or more toolbar items, index 1 otherwise.
            int posMenuDPI = this.toolStrip1.Items.Count >= 4 ? 3 : 1; // GUI with or without offline group
            this.menuStrip1.Items.Insert(posMenuDPI, newMenuItem);

            newSubMenuItemWin7Small = new ToolStripMenuItem(Form1.WIN7_SUBMENU_ITEM_SMALL);
            newSubMenuItemWin7Small.Click += new System.EventHandler(this.MenuSubItemWin7Clicked);

            newSubMenuItemWin7Medium = new ToolStripMenuItem(Form1.WIN7_SUBMENU_ITEM_MEDIUM);
            newSubMenuItemWin7Medium.Click += new System.EventHandler(this.MenuSubItemWin7Clicked);

            newSubMenuItemWin7Large = new ToolStripMenuItem(Form1.WIN7_SUBMENU_ITEM_LARGE);
            newSubMenuItemWin7Large.Click += new System.EventHandler(this.MenuSubItemWin7Clicked);

            // menu item 'set DPI'
            newMenuItem.DropDownItems.Add(newSubMenuItemWin7Small);
            newMenuItem.DropDownItems.Add(newSubMenuItemWin7Medium);
            newMenuItem.DropDownItems.Add(newSubMenuItemWin7Large);

            // The factor is rounded to two places and turned into a percentage; for example a
            // factor of 1.25 becomes 125, which checks the medium item.
            decimal currentScalingFactor = Math.Round((decimal) ClassScreenDPI.getScalingFactor4Win7(), 2, MidpointRounding.AwayFromZero);

            CompleteItemsMenu4Win7();
            SetCheckedItemMenu4Win7(Convert.ToInt32(currentScalingFactor * 100));
        }

        /// <summary>
        /// Fills each Windows 7 item's Tag with the DPI that MenuSubItemWin7Clicked passes on: 96,
        /// 120 and 144, which are 100%, 125% and 150% of 96.
        /// </summary>
        private void CompleteItemsMenu4Win7() {

            // 100%
            newMenuItem.DropDownItems[0].Tag = 96;
            // Only the 100% item gets the standard-default label appended to its text.
            newMenuItem.DropDownItems[0].Text += String.Format(" ({0})", Form1.STD_DEF);

            // 125%
            newMenuItem.DropDownItems[1].Tag = 120;

            // 150%
            newMenuItem.DropDownItems[2].Tag = 144;
        }

        /// <summary>
        /// Asks for confirmation, applies the DPI stored in the clicked item's Tag, updates the
        /// check marks, then closes the window and ends the user session so the new scaling takes
        /// effect.
        /// </summary>
        private void MenuSubItemWin7Clicked(object sender, EventArgs e) {

            string message  = "Do you really want to change DPI ?\r\n" +
                              "To make changes effective, the user session will be closed.";
            string title    = "ATTENTION";
            MessageBoxButtons buttons = MessageBoxButtons.YesNo;

            if (MessageBox.Show(message, title, buttons) == DialogResult.No) {
                return;
            }

            // The Tag is read back through ToString and Convert, so it must hold one of the
            // integers set in CompleteItemsMenu4Win7.
            ClassScreenDPI.ChangeDPI4Win7(Convert.ToInt32(((ToolStripMenuItem) sender).Tag.ToString()));

            decimal currentScalingFactor = Math.Round((decimal) ClassScreenDPI.getScalingFactor4Win7(), 2, MidpointRounding.AwayFromZero);
            SetCheckedItemMenu4Win7(Convert.ToInt32(currentScalingFactor * 100));

            this.Close();
            ClassScreenDPI.DisconnectUserFromSession();
        }

        /// <summary>
        /// Checks the item that matches a percentage of 100, 125 or 150; any other value, such as
        /// 175, leaves every check mark unchanged.
        /// </summary>
        private void SetCheckedItemMenu4Win7(int scalingFactor) {

            switch (scalingFactor) {

                case 100: {
                    newSubMenuItemWin7Small.Checked  = true;
                    newSubMenuItemWin7Medium.Checked = false;
                    newSubMenuItemWin7Large.Checked  = false;
                    break;
                }

                case 125: {
                    newSubMenuItemWin7Small.Checked  = false;
                    newSubMenuItemWin7Medium.Checked = true;
                    newSubMenuItemWin7Large.Checked  = false;
                    break;
                }

                case 150: {
                    newSubMenuItemWin7Small.Checked  = false;
                    newSubMenuItemWin7Medium.Checked = false;
                    newSubMenuItemWin7Large.Checked  = true;
                    break;
                }
            }

        }

        /// <summary>
        /// Rebuilds the Windows 10 DPI menu from the current display's list of available values. An
        /// existing menu is removed first, so calling it again does not add a second one.
        /// </summary>
        private void AddItemsToMenu4Win10() {

            if (this.newMenuItem != null) {
                menuStrip1.Items.Remove(newMenuItem);
            }

            newMenuItem = new ToolStripMenuItem(Form1.NEW_MENU_ITEM_TEXT);
            int posMenuDPI = this.toolStrip1.Items.Count >= 4 ? 3 : 1; // GUI with or without offline group
            this.menuStrip1.Items.Insert(posMenuDPI, newMenuItem);
            DisplayData currentDisplay = m_ClassScreenDPI.CurrentDisplay;
            // With no current display data the menu just inserted is taken out again and nothing
            // is offered.
            if (currentDisplay == null) { menuStrip1.Items.Remove(newMenuItem); return; }

            foreach (uint item in currentDisplay.listAvailableDPI) {
                // The recommended value is marked "(default)" and the current one is checked; for
                // example 150 when recommended reads "150% (default)".
                string defaultString = item == currentDisplay.recommendedDPI ? "(default)" : string.Empty;
                ToolStripMenuItem subMenuItem = new ToolStripMenuItem(string.Format("{0}% {1}", item, defaultString));
                subMenuItem.Checked = currentDisplay.currentDPI == item;
                subMenuItem.Click += new System.EventHandler(this.MenuSubItemWin10Clicked);

                // menu subitem 'set DPI'
                newMenuItem.DropDownItems.Add(subMenuItem);
            }
        }

        /// <summary>
        /// Reloads display data for the screen that holds the form; the Windows 10 menu and the
        /// multi-display ratio both read from it.
        /// </summary>
        private void CCDRefresh_DPI(object sender, EventArgs e) {
            m_ClassScreenDPI.Refresh(Screen.FromControl(this));
        }

        /// <summary>
        /// Reads the chosen DPI from the item text and applies it to the current display, then
        /// closes the window.
        /// </summary>
        private void MenuSubItemWin10Clicked(object sender, EventArgs e) {

            DisplayData currentDisplay = m_ClassScreenDPI.CurrentDisplay;

            string strNumber = ((ToolStripMenuItem) sender).Text;
            // The number is the text before "%", so this parse relies on the "{0}% {1}" format
            // used in AddItemsToMenu4Win10; "125% " gives 125.
            int index = strNumber.IndexOf("%");
            uint DPItoSet = Convert.ToUInt32(strNumber.Substring(0, index));

            // Picking the DPI already in use only shows a message and changes nothing.
            if (currentDisplay.currentDPI == DPItoSet) {
                string message1 = string.Format("Nothing TODO: DPI is already {0}%", currentDisplay.currentDPI.ToString());
                MessageBox.Show(message1);
                return;
            }

            string message  = string.Format("Do you really want to change DPI ?\r\n" +
                                            "To make changes effective, the application will be closed.");
            string title    = "ATTENTION";
            MessageBoxButtons buttons = MessageBoxButtons.YesNo;

            if (MessageBox.Show(message, title, buttons) == DialogResult.No) {
                return;
            }

            this.SuspendLayout();
            // A failed change shows a message and returns, and the window stays open.
            if (!m_ClassScreenDPI.SetDPIScaling(currentDisplay.adapterId, currentDisplay.sourceID, DPItoSet)) {
                MessageBox.Show("SetDPIScaling() failed");
                return;
            }

            this.Close();
        }

        /// <summary>
        /// Returns primary DPI divided by current-display DPI on Windows 10 when the
        /// EnableScaleResolution4MultiDisplay app setting is not "0"; for example 150 over 100
        /// gives 1.5. It returns 1 when the form is on the primary display or in every other case.
        /// </summary>
        private float getScaleResolution4MultiDisplay() {

            if (m_MyOSInfo.StartsWith(Form1.WIN10_OS_NAME) && ConfigurationManager.AppSettings["EnableScaleResolution4MultiDisplay"].Trim().CompareTo("0") != 0) {
                // Windows 10 and multimonitor managed:
                float scaleResolution = 1;
                DisplayData primaryDisplayDevice = m_ClassScreenDPI.PrimaryDisplay;
                DisplayData currentDisplayDevice = m_ClassScreenDPI.CurrentDisplay;
                if (primaryDisplayDevice.targetID != currentDisplayDevice.targetID) {
                    scaleResolution = (float) primaryDisplayDevice.currentDPI / (float) currentDisplayDevice.currentDPI;
                }
                return scaleResolution;
            } else {
                // Not Windows 10 or no multimonitor:
                return 1.0f;
            }
        }
		#endregion

		#region Configuration file

		/// <summary>
		/// Reads the settings file line by line in a fixed order: IP, mask, GUI version, culture,
		/// DEBUG flag, film strip, warnings, debug view, buffer size, model type, run-images
		/// folder, run-images count and ping timeout. Any exception, including one from a missing
		/// line, is logged and ends the reading; fields set before it keep their new values and the
		/// rest keep their defaults.
		/// </summary>
		private void ReadConfig()
		{
			try
			{
				// FileShare.ReadWrite lets the file be opened while another handle, such as
				// WriteConfig's, also has it open.
				using (FileStream configStream = File.Open(_configPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					using (StreamReader reader = new StreamReader(configStream))
					{
						_currentSVSIP = reader.ReadLine();
						_currentSVSMask = reader.ReadLine();
						_guiVersion = reader.ReadLine();
						// The stored version is always replaced by the running build's version, so
						// the version that gets written back is always the current one.
						if (!_guiVersion.Equals(curGuiVersion))
						{
							_guiVersion = curGuiVersion;
						}

						string[] versionParts = _guiVersion.Split('.');
						if (versionParts.Length >= 4)
						{
							_guiVersionCODE = versionParts[0];
							_guiVersionX = versionParts[1];
							_guiVersionY = versionParts[2];
							_guiVersionZ = versionParts[3];
						}
						else if (versionParts.Length >= 3)
						{
							_guiVersionCODE = "ST";
							_guiVersionX = versionParts[0];
							_guiVersionY = versionParts[1];
							_guiVersionZ = versionParts[2];
							_guiVersion = _guiVersionCODE + "." + _guiVersionX + "." + _guiVersionY + "." + _guiVersionZ;
						}
						else
						{
							_guiVersionCODE = "ST";
							_guiVersionX = "1";
							_guiVersionY = "2";
							_guiVersionZ = "X";
							_guiVersion = _guiVersionCODE + "." + _guiVersionX + "." + _guiVersionY + "." + _guiVersionZ;
						}
						status_gui_message = " [" + _guiVersion + "]";

						string cultureName = reader.ReadLine();
						// Only the exact text "DEBUG" turns debug mode on; any other text means
						// release mode.
						bool debugEnabled = reader.ReadLine().Equals("DEBUG");
						_consoleEnabled = debugEnabled;
						_debugMODE = debugEnabled ? 1 : 0;

						this.saveOnPCMonitorCompatibilityModeToolStripMenuItem.Visible = true;
						this.saveOnPCMonitorCompatibilityModeToolStripMenuItem1.Visible = true;

						culture = CultureInfo.CreateSpecificCulture(cultureName);
						VisionToolLibrary5.Utils.Culture.SetCulture(culture);

						// The three flags are stored as 0 or 1; any nonzero number reads as true.
						_saveFilmStrip = Convert.ToBoolean(Convert.ToInt32(reader.ReadLine()));
						_disableWarnings = Convert.ToBoolean(Convert.ToInt32(reader.ReadLine()));
						_debugView = Convert.ToBoolean(Convert.ToInt32(reader.ReadLine()));

						_bufferSize = Convert.ToInt32(reader.ReadLine());
						// Sizes outside 19..100 fall back to 19, for example 150 becomes 19. The
						// connection handler and the film strip then share the same value.
						if (_bufferSize < 19 || _bufferSize > 100)
						{
							_bufferSize = 19;
						}
						SVSConnectionHandler.Buffer = _bufferSize;
						this.filmStripContainer1.FilmStrip.BufferSize = SVSConnectionHandler.Buffer;

						_currentModelType = Convert.ToInt32(reader.ReadLine());
						// Applies the model type as soon as it is read; WriteConfig stores 0 in
						// place of any type other than 0, 1, 2 or 255.
						SelectModelType(_currentModelType);

						string runImagesDir = reader.ReadLine();
						// A folder that does not exist is ignored, and the previous folder is
						// kept.
						if (Directory.Exists(runImagesDir))
						{
							_savingRunImagesDir = runImagesDir;
						}

						string runImagesCount = reader.ReadLine();
						if (runImagesCount != null)
						{
							_nRunImagesSaving = Convert.ToInt32(runImagesCount);
							// 0 is accepted; values from 1 to 18 or above 10000 become 30. For
							// example 5 gives 30 and 500 is kept.
							if ((_nRunImagesSaving < 19 && _nRunImagesSaving != 0) || _nRunImagesSaving > 10000)
							{
								_nRunImagesSaving = 30;
							}
						}

						string pingTimeout = reader.ReadLine();
						if (pingTimeout != null)
						{
							_pingTimeout = Convert.ToInt32(pingTimeout);
							// Timeouts under 100 are raised to 100, so 50 becomes 100.
							if (_pingTimeout < 100)
							{
								_pingTimeout = 100;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				LogUtilities.PrintLogMessage(ex);
			}
		}

		/// <summary>
		/// Overwrites the settings file (FileMode.Create truncates it) with the current fields in
		/// the same order ReadConfig reads them, so the file can be read back line for line.
		/// </summary>
		private void WriteConfig()
		{
			using (FileStream configStream = File.Open(_configPath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
			{
				using (StreamWriter writer = new StreamWriter(configStream))
				{
					writer.WriteLine(_currentSVSIP);
					writer.WriteLine(_currentSVSMask);
					writer.WriteLine(_guiVersion);
					writer.WriteLine(culture.ToString());
					// Written as the exact "DEBUG" text that ReadConfig checks for.
					writer.WriteLine(_debugMODE == 1 ? "DEBUG" : "RELEASE");
					writer.WriteLine(Convert.ToInt32(_saveFilmStrip));
					writer.WriteLine(Convert.ToInt32(_disableWarnings));
					writer.WriteLine(Convert.ToInt32(_debugView));
					writer.WriteLine(_bufferSize);

					// Model types other than 0, 1, 2 and 255 are saved as 0.
					bool knownModelType = _currentModelType == 0 || _currentModelType == 1 || _currentModelType == 2 || _currentModelType == 255;
					writer.WriteLine(knownModelType ? _currentModelType : 0);

					writer.WriteLine(_savingRunImagesDir);
					writer.WriteLine(_nRunImagesSaving);
					writer.WriteLine(_pingTimeout);
				}
			}
		}

		#endregion

		#region Tool container

		/// <summary>
		/// Cancels a tool placement when the mouse leaves the canvas while it is captured. It
		/// resets the matching combo box, undoes the tool-count increment and gives focus to the
		/// last tool in the pool, or to none if the pool is empty.
		/// </summary>
		private void toolContainer1_MouseLeave()
		{
			if (!_mouseCapture)
			{
				return;
			}

			// Locator tools and other tools are picked from different combo boxes, so only the one
			// in use is reset.
			if (SVSToolFactory.IsLocator(_curToolType))
			{
				this.stepsPanel1.ResetLocatorComboBox();
			}
			else
			{
				this.stepsPanel1.ResetToolComboBox();
			}
			// Counts back the tool that was being placed.
			_toolCounter--;

			if (_curInspection.InspectionToolsPool.Count > 0)
			{
				if (_curToolFocused is VisionToolLibrary5.Tool)
				{
					((VisionToolLibrary5.Tool)_curToolFocused).HasFocus = false;
				}
				// The tool at the last index of the pool receives focus and becomes the current
				// tool name and type.
				_curToolFocused = (VisionToolLibrary5.LogicalTool)_curInspection.GetToolAt(_curInspection.InspectionToolsPool.Count - 1);
				_curToolName = _curToolFocused.ToolName;
				_curToolType = _curToolFocused.ToolType;
				if (_curToolFocused is VisionToolLibrary5.Tool)
				{
					((VisionToolLibrary5.Tool)_curToolFocused).HasFocus = true;
				}
			}
			else
			{
				// With an empty pool there is no focused tool and the name is cleared;
				// _curToolType keeps its last value.
				_curToolFocused = null;
				_curToolName = "";
			}

			SetCursor(Cursors.Default);
			// Releasing the capture here makes a second MouseLeave return early at the first
			// check.
			_mouseCapture = false;
			// A null tool type returns the canvas cursor to its plain form.
			this.toolContainer1.SetCursorTypeOnCanvas(default(ToolType?));
		}

		#endregion
	}
}
