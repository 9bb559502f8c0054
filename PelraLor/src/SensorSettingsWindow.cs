/*
 * Backs a sensor settings form: each public property pairs a backing field with the WinForms
 * controls it mirrors, so a caller sets up the form by assigning properties and reads values back
 * through the getters, several of which read the controls directly. The network setters pass an
 * index from 0 to 6 to UpdateNetworkSettings, while the IP, Mask, SVSName, S_IP and S_MASK getters
 * rebuild their strings from text boxes or numeric boxes. The enable properties cascade:
 * SAVE_ONLY_ENABLED and OPEN_ONLY_ENABLED switch whole tabs through the per-tab properties, and
 * MEMORY_TAB_ENABLED defers to DELETE_ENABLED. Setters write straight to controls, so every
 * constructor calls InitializeComponent first.
 */
using System;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Security.Permissions;
using VisionToolLibrary5;
using System.ComponentModel;
using System.Drawing;
using PelraLor.Properties;
using System.Collections.Generic;

namespace PelraLor
{
    public partial class SensorSettingsWindow : Form
   {
        /// <summary>
        /// Stays null when a culture-taking constructor receives null; only the parameterless
        /// constructor fills it, with CurrentUICulture.
        /// </summary>
        private System.Globalization.CultureInfo culture;

        /// <summary>
        /// Builds the form for the current UI culture, fills both protocol combo boxes and leaves
        /// the form hidden.
        /// </summary>
        public SensorSettingsWindow()
        {

            InitializeComponent();


            // Every constructor creates a fresh SerialParam, so paramSelected is non-null once any
            // of them finishes.
            paramSelected = new SerialParam();

            greenSlot = Resources.bullet_square_green;
            redSlot = Resources.bullet_square_red;

            // UpdateCulture runs before the item lists are built below, so the combo boxes get
            // whatever the protocolComboBoxItem and commComboBoxItem strings hold after it; their
            // initializers leave them empty.
            culture = System.Globalization.CultureInfo.CurrentUICulture;
            UpdateCulture();

            protocolComboBox.Items.Clear();

            // Four items, enough for INSPECTION_SELECTION_PROTOCOL to select any index from 0 to
            // 3.
            protocolComboBox.Items.AddRange(new string[] { protocolComboBoxItem1, protocolComboBoxItem2, protocolComboBoxItem3, protocolComboBoxItem4});

            // Only the inspection protocol combo gets a selection here; comProtocolComboBox is
            // filled but left unselected.
            protocolComboBox.SelectedIndex = 0;
            comProtocolComboBox.Items.Clear();
            comProtocolComboBox.Items.AddRange(new string[] { commComboBoxItem1, commComboBoxItem2 });

            Visible = false;

        }
        /// <summary>
        /// Same setup as the parameterless constructor except that the combo box item lists are
        /// left as InitializeComponent made them and the culture is the caller's.
        /// </summary>
        public SensorSettingsWindow(System.Globalization.CultureInfo culture)
        {

            InitializeComponent();
            // With a null culture UpdateCulture is skipped and the Culture property reads back as
            // null.
            if (culture != null)
            {

                this.culture = culture;

                UpdateCulture();

            }

            paramSelected = new SerialParam();

            greenSlot = Resources.bullet_square_green;
            redSlot = Resources.bullet_square_red;

            Visible = false;

        }
        /// <summary>
        /// Sets Owner first and, unlike the other constructors, does not assign Visible.
        /// </summary>
        public SensorSettingsWindow(System.Globalization.CultureInfo culture, bool oldVersion, Form form)
        {
            InitializeComponent();

            Owner = form;

            if (culture != null)
            {

                this.culture = culture;

                UpdateCulture();

            }

            paramSelected = new SerialParam();

            greenSlot = Resources.bullet_square_green;
            redSlot = Resources.bullet_square_red;
            // The old-version path goes through the property setters, which touch controls and so
            // must follow InitializeComponent. MEMORY_TAB_ENABLED false disables the erase buttons
            // only while deleteEnable is true, which it is by default.
            if (oldVersion)
            {
                DHCP_ENABLED = false;
                MEMORY_TAB_ENABLED = false;
            }
                
        }

        public System.Globalization.CultureInfo Culture
        {
            get { return culture; }
            // UpdateCulture runs on every assignment, null included.
            set { culture = value; UpdateCulture(); }
        }


        #region Fields

        /// <summary>
        /// Set only by the DHCP_STATUS setter, from status values 2 and 3.
        /// </summary>
        private bool dhcpErrLabelVisible;
        private bool dhcpRescueLabelText;
        private bool dhcpEnabled = true;
        private bool memoryTabEnabled = true;
        private bool tab1Enabled = true;
        private bool tab4Enabled = true;
        private bool tab5Enabled = true;
        private bool deleteEnable = true;
        private bool saveOnlyEnabled = false;
        private bool openOnlyEnabled = false;
        /// <summary>
        /// True by default, so the InspectionName setter strips characters above 127 unless
        /// ASCII_Only is set false first.
        /// </summary>
        private bool _ASCIIonly = true;
        private string ip = "";
        private string sIp = "";
        private string mask = "";
        private string sMask = "";
        private string name = "";
        private string mac = "";
        private bool _inspSelProtEnabled;
        /// <summary>
        /// -1 means no row. Both checkedRow and _selectedRow start at -1, so the ImagesToLoad
        /// setter treats them as equal until one changes.
        /// </summary>
        private int checkedRow = -1;
        private string inspectionName = "";
        private string curFwVersion = "";
        private string newFwVersion = "";
        private string firmwareFile = "";
        private string rescueFirmwareFile = "";
        private string bootFirmwareFile = "";
        private Protocol _protocol;
        private bool _canClose = true;
        private bool _fwUpdateEnable;
        private bool dhcpOn = false;
        private Image greenSlot;
        private Image redSlot;
        private string _firmwareDir;
        private int _imagesToLoad;
        private int _selectedRow = -1;
        /// <summary>
        /// While false, the ImagesToLoad getter reports 0 whatever count was stored.
        /// </summary>
        private bool _loadIm = false;
        /// <summary>
        /// Starts at 2, the value the TURBO_STATUS setter answers by disabling both speed buttons;
        /// the initializer alone does not touch the controls.
        /// </summary>
        private int _turboStatus = 2;
        private bool _userInput = false;
        /// <summary>
        /// False while the turbo setters change the speed radio buttons in code; the turbo setters
        /// are where it is set back to true.
        /// </summary>
        private bool _userCheck = false;
        private int _teachButtonStatus;
        private bool _teachButtonEnabled = true;
        private bool _okResString = true;
        private bool _lenghtResString = true;
        private bool _longName;
        /// <summary>
        /// Cleared by every DigitalIOPulse assignment.
        /// </summary>
        private bool _ioPulseChanged;
        private SerialParam paramSelected;
        WorkRequested _work = WorkRequested.NONE;
        /// <summary>
        /// Default English texts; speedError is shown by TURBO_ENABLED false, speedLabel by
        /// TURBO_STATUS 2 or an unknown status.
        /// </summary>
        private string nameLong = "(20 characters at most)";
        private string nameShort = "(4 characters at most)";
        private string speedError = "Turbo mode not allowed!";
        private string speedLabel = "ATTENTION: chaging the Speed will require a Sensor's restart!";
        /// <summary>
        /// Empty until assigned; the parameterless constructor copies these six strings into the
        /// two protocol combo boxes.
        /// </summary>
        private string protocolComboBoxItem1 = "";
        private string protocolComboBoxItem2 = "";
        private string protocolComboBoxItem3 = "";
        private string protocolComboBoxItem4 = "";
        private string commComboBoxItem1 = "";
        private string commComboBoxItem2 = "";

        /// <summary>
        /// Controls created by InitializeComponent; the property setters write to them directly, so
        /// none of those setters may run before it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private GradientTabControl.GradientTab gradientTab1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private TableLayoutPanel tableLayoutPanel3;
        private DataGridView dataGridView1;
        private TableLayoutPanel tableLayoutPanel4;
        private DotNetSkin.SkinControls.SkinButton eraseAllButton;
        private DotNetSkin.SkinControls.SkinButton changeInspectionButton;
        private DotNetSkin.SkinControls.SkinButton eraseSelectedButton;
        private TableLayoutPanel tableLayoutPanel6;
        private TableLayoutPanel tableLayoutPanel7;
        private DotNetSkin.SkinControls.SkinButton networkChangesButton;
        private Panel panel1;
        private GroupBox desiredConfigGroupBox;
        private GroupBox curConfigGroupBox;
        private TextBox textBox18;
        private Label IPLabel;
        private TextBox textBox1;
        private Label maskLabel;
        private TextBox textBox2;
        private TextBox textBox17;
        private TextBox textBox13;
        private TextBox textBox16;
        private TextBox textBox14;
        private TextBox textBox15;
        private TextBox textBox19;
        private Label nameLabel;
        private DotNetSkin.SkinControls.SkinButton suggIPButton;
        private DotNetSkin.SkinControls.SkinRadioButton skinRadioButton1;
        private DotNetSkin.SkinControls.SkinRadioButton skinRadioButton2;
        private Label nameLabel2;
        private TextBox nameTextBox;
        private NumericUpDown sIp1;
        private Label maskLabel2;
        private Label IPLabel2;
        private NumericUpDown sMask3;
        private NumericUpDown sMask2;
        private NumericUpDown sIp0;
        private NumericUpDown sMask1;
        private NumericUpDown sIp2;
        private NumericUpDown sMask0;
        private NumericUpDown sIp3;
        private TextBox textBox3;
        private Label MACLabel;
        private Label nameLabel3;
        private ColorProgressBar.ColorProgressBar networkProgressBar;
        private ColorProgressBar.ColorProgressBar memoryProgressBar;
        private TabPage tabPage3;
        private Label desiredFWLabel;
        private Label curFWLabel;
        private DotNetSkin.SkinControls.SkinButton chooseFileButton;
        private TextBox newFWTextBox;
        private TextBox curFWTextBox;
        private DotNetSkin.SkinControls.SkinButton updateFWButton;
        private Label infoFWLabel;
        private ColorProgressBar.ColorProgressBar firmwareProgressBar;
        private TabPage tabPage4;
        private Panel panel2;
        private DotNetSkin.SkinControls.SkinRadioButton skinRadioButton3;
        private DotNetSkin.SkinControls.SkinRadioButton skinRadioButton4;
        private Label serverLabel;
        private PictureBox pictureBox1;
        private DotNetSkin.SkinControls.SkinButton saveButton;
        private ColorProgressBar.ColorProgressBar colorProgressBar3;
        private DataGridViewCheckBoxColumn runInsp2;
        private DataGridViewImageColumn slotStatus2;
        private DataGridViewTextBoxColumn inspName2;
        private DataGridViewTextBoxColumn slotNbr2;
        private DotNetSkin.SkinControls.SkinButton openButton;
        private TableLayoutPanel tableLayoutPanel2;
        private TableLayoutPanel tableLayoutPanel5;
        private DotNetSkin.SkinControls.SkinRadioButton loadImgRadioButton;
        private DotNetSkin.SkinControls.SkinRadioButton noLoadImgRadioButton;
        private DotNetSkin.SkinControls.SkinRadioButton noImgRadioButton;
        private TableLayoutPanel tableLayoutPanel8;
        private DotNetSkin.SkinControls.SkinButton generalSettingsButton;
        private ColorProgressBar.ColorProgressBar generalSettingsProgressBar;
        private GroupBox protocolGroupBox;
        private Label msLabel;
        private Label durationLabel;
        private NumericUpDown pulseNumericUpDown;
        private GroupBox speedGroupBox;
        private Label speedWarning;
        private DotNetSkin.SkinControls.SkinRadioButton normalSpeedRadioButton;
        private DotNetSkin.SkinControls.SkinRadioButton turboSpeedRadioButton;
        private PictureBox pictureBox2;
        private Panel panel3;
        private TextBox inspNameTextBox;
        private Label errorLabel;
        private Label inspNameLabel;
        private Label nameErrorLabel;
        private DataGridViewTextBoxColumn SlotNumber;
        private DataGridViewTextBoxColumn InspName;
        private DataGridViewImageColumn ImageCol;
        private DataGridViewCheckBoxColumn runStatus;
        private DotNetSkin.SkinControls.SkinButton updateRescueButton;
        private TableLayoutPanel tableLayoutPanel11;
        private TableLayoutPanel tableLayoutPanel12;
        private TableLayoutPanel tableLayoutPanel13;
        private TabPage tabPage6;
        private TableLayoutPanel tableLayoutPanel14;
        private TableLayoutPanel tableLayoutPanel16;
        private Label DEC_label1;
        private Label SYM_label2;
        private Label DEC_label2;
        private Label SYM_label1;
        private LinkLabel label_US;
        private LinkLabel label_31;
        private LinkLabel label_SI;
        private LinkLabel label_15;
        private LinkLabel label_RS;
        private LinkLabel label_30;
        private LinkLabel label_SO;
        private LinkLabel label_14;
        private LinkLabel label_GS;
        private LinkLabel label_29;
        private LinkLabel label_CR;
        private LinkLabel label_13;
        private LinkLabel label_FS;
        private LinkLabel label_28;
        private LinkLabel label_FF;
        private LinkLabel label_12;
        private LinkLabel label_ESC;
        private LinkLabel label_27;
        private LinkLabel label_VT;
        private LinkLabel label_11;
        private LinkLabel label_SUB;
        private LinkLabel label_26;
        private LinkLabel label_LF;
        private LinkLabel label_10;
        private LinkLabel label_EM;
        private LinkLabel label_25;
        private LinkLabel label_HT;
        private LinkLabel label_9;
        private LinkLabel label_CAN;
        private LinkLabel label_24;
        private LinkLabel label_BS;
        private LinkLabel label_8;
        private LinkLabel label_ETB;
        private LinkLabel label_23;
        private LinkLabel label_BEL;
        private LinkLabel label_7;
        private LinkLabel label_SYN;
        private LinkLabel label_22;
        private LinkLabel label_ACK;
        private LinkLabel label_6;
        private LinkLabel label_NAK;
        private LinkLabel label_21;
        private LinkLabel label_ENQ;
        private LinkLabel label_5;
        private LinkLabel label_DC4;
        private LinkLabel label_20;
        private LinkLabel label_EOT;
        private LinkLabel label_4;
        private LinkLabel label_DC3;
        private LinkLabel label_19;
        private LinkLabel label_ETX;
        private LinkLabel label_3;
        private LinkLabel label_DC2;
        private LinkLabel label_18;
        private LinkLabel label_STX;
        private LinkLabel label_2;
        private LinkLabel label_DC1;
        private LinkLabel label_17;
        private LinkLabel label_SOH;
        private LinkLabel label_1;
        private LinkLabel label_DLE;
        private LinkLabel label_16;
        private LinkLabel label_NUL;
        private LinkLabel label_0;
        private TableLayoutPanel tableLayoutPanel17;
        private ColorProgressBar.ColorProgressBar communicationProgressBar;
        private DotNetSkin.SkinControls.SkinButton communicationButton;
        private Panel panel4;
        private TableLayoutPanel tableLayoutPanel15;
        private GroupBox groupBox1;
        private RadioButton terminatorStringRadioButton;
        private RadioButton headerStringRadioButton;
        private RadioButton triggerStringRadioButton;
        private Label terminatorLabel;
        private Label headerLabel;
        private TextBox terminatorStringTextBox;
        private TextBox headerStringTextBox;
        private TextBox triggerStringTextBox;
        private Label triggerLabel;
        private TableLayoutPanel tableLayoutPanel9;
        private DotNetSkin.SkinControls.SkinButton updateBootButton;
        private Label protocolLabel;
        private ComboBox protocolComboBox;
        private TableLayoutPanel tableLayoutPanel10;
        private GroupBox teachButtonGroupBox;
        private DotNetSkin.SkinControls.SkinRadioButton enableTeachRadioButton;
        private DotNetSkin.SkinControls.SkinRadioButton disableTeachRadioButton;
        private PictureBox teachImg;
        private Label teachWarning;
        private GroupBox groupBox2;
        private Label comProtocolLabel;
        private ComboBox comProtocolComboBox;
        private Label stopBitLabel;
        private Label parityLabel;
        private Label dataBitsLabel;
        private Label baudRateLabel;
        private ComboBox stopBitComboBox;
        private ComboBox parityComboBox;
        private ComboBox dataBitComboBox;
        private ComboBox baudRateComboBox;
        private CheckBox lenghtResStringCheckBox;
        private CheckBox okResStringCheckBox;

        #endregion

        #region Properties

        /// <summary>
        /// The current address; the setter stores the string and hands display to
        /// UpdateNetworkSettings with index 0 (S_IP is the desired address).
        /// </summary>
        public string IP
        {
            get
            {
                // The getter rebuilds the address from the four current-config boxes the setter
                // fills.
                ip = textBox18.Text + "." + textBox17.Text + "." + textBox16.Text + "." + textBox15.Text;
                return ip;
            }
            set { ip = value; UpdateNetworkSettings(0); }
        }
        /// <summary>
        /// The current mask, from the boxes the setter fills (S_MASK is the desired mask).
        /// </summary>
        public string Mask
        {
            get
            {
                // Octets come from textBox14, textBox13, textBox2 and textBox1 in that order; each
                // read overwrites mask, so the field keeps the setter's string only until the next
                // read.
                mask = textBox14.Text + "." + textBox13.Text + "." + textBox2.Text + "." + textBox1.Text;
                return mask;
            }
            set { mask = value; UpdateNetworkSettings(1); }
        }
        public string SVSName
        {
            get
            {
                // The getter overwrites name with the text box contents on every read.
                name = nameTextBox.Text;
                return name;
            }
            set { name = value; UpdateNetworkSettings(2); }
        }
        public string MAC
        {
            get
            {
                // Unlike the other network getters, MAC returns the stored string and reads no
                // control.
                return mac;
            }
            set { mac = value; UpdateNetworkSettings(3); }
        }

        public int DHCP_STATUS
        {
            get
            {
                // Any DHCP-on status reads back as 1: setting 2 or 3 and then reading gives 1, and
                // the two flags those values set are not exposed here.
                if (dhcpOn)
                {
                    return 1;
                }
                return 0;
            }
            set
            {
                // 0 turns DHCP off, 1 turns it on, 2 adds the error-label flag, 3 adds both flags.
                // Values outside 0 to 3 leave all three fields as they were but still reach
                // UpdateNetworkSettings(4).
                switch (value)
                {
                    case 0:
                        dhcpOn = false;
                        dhcpErrLabelVisible = false;
                        dhcpRescueLabelText = false;
                        break;
                    case 1:
                        dhcpOn = true;
                        dhcpErrLabelVisible = false;
                        dhcpRescueLabelText = false;
                        break;
                    case 2:
                        dhcpOn = true;
                        dhcpErrLabelVisible = true;
                        dhcpRescueLabelText = false;
                        break;
                    case 3:
                        dhcpOn = true;
                        dhcpErrLabelVisible = true;
                        dhcpRescueLabelText = true;
                        break;
                }
                UpdateNetworkSettings(4);
            }
        }
        public string S_IP
        {
            get
            {
                sIp = Convert.ToString(sIp0.Value) + "." + Convert.ToString(sIp1.Value) + "."
                + Convert.ToString(sIp2.Value) + "." + Convert.ToString(sIp3.Value);
                return sIp;
            }
            set { sIp = value; UpdateNetworkSettings(5); }
        }
        public string S_MASK
        {
            get
            {
                // Built the same way as S_IP from the four mask boxes, overwriting sMask on each
                // read.
                sMask = Convert.ToString(sMask0.Value) + "." + Convert.ToString(sMask1.Value) + "."
                + Convert.ToString(sMask2.Value) + "." + Convert.ToString(sMask3.Value);
                return sMask;
            }
            set { sMask = value; UpdateNetworkSettings(6); }
        }
        public bool DHCP_ENABLED
        {
            get
            {
                return dhcpEnabled;
            }
            set
            {
                dhcpEnabled = value;
                // Only the two DHCP radio buttons follow this flag.
                skinRadioButton1.Enabled = dhcpEnabled;
                skinRadioButton2.Enabled = dhcpEnabled;
            }
        }
        public bool MEMORY_TAB_ENABLED
        {
            get
            {
                return memoryTabEnabled;
            }
            set
            {
                memoryTabEnabled = value;
                // The erase buttons follow the memory tab only while deletion is allowed; with
                // DELETE_ENABLED false, setting MEMORY_TAB_ENABLED true leaves both disabled.
                if (deleteEnable)
                {
                    eraseAllButton.Enabled = memoryTabEnabled;
                    eraseSelectedButton.Enabled = memoryTabEnabled;
                }
            }
        }
        public bool DELETE_ENABLED
        {
            get
            {
                return deleteEnable;
            }
            set
            {
                deleteEnable = value;
                // Sets the erase buttons regardless of memoryTabEnabled, so assigning
                // DELETE_ENABLED true after MEMORY_TAB_ENABLED false enables them again; the order
                // of assignment decides the result.
                eraseAllButton.Enabled = deleteEnable;
                eraseSelectedButton.Enabled = deleteEnable;
            }
        }
        public bool SAVE_ONLY_ENABLED
        {
            get
            {
                return saveOnlyEnabled;
            }
            set
            {
                saveOnlyEnabled = value;
                // saveButton and the inspection name box follow the flag in both branches.
                saveButton.Enabled = value;
                inspNameTextBox.Enabled = value;
                // Save-only mode turns off every other action, including the three image radio
                // buttons, and switches gradientTab1 to tab index 1.
                if (saveOnlyEnabled)
                {
                    MEMORY_TAB_ENABLED = false;
                    NETWORK_TAB_ENABLED = false;
                    FW_TAB_ENABLED = false;
                    GENERAL_TAB_ENABLED = false;
                    changeInspectionButton.Enabled = false;
                    openButton.Enabled = false;
                    noImgRadioButton.Enabled = false;
                    noLoadImgRadioButton.Enabled = false;
                    loadImgRadioButton.Enabled = false;
                    gradientTab1.SelectedIndex = 1;
                }
                else
                {
                    // Leaving save-only mode clears the typed name and re-enables the tabs, but it
                    // does not touch the three image radio buttons or the selected tab.
                    inspNameTextBox.Text = "";
                    MEMORY_TAB_ENABLED = true;
                    changeInspectionButton.Enabled = true;
                    openButton.Enabled = true;
                    NETWORK_TAB_ENABLED = true;
                    FW_TAB_ENABLED = true;
                    GENERAL_TAB_ENABLED = true;
                }
            }
        }
        public bool OPEN_ONLY_ENABLED
        {
            get
            {
                return openOnlyEnabled;
            }
            set
            {
                openOnlyEnabled = value;
                // Like save-only mode, except that saveButton, openButton and the image radio
                // buttons are left as they are; the false branch re-enables only what the true
                // branch disabled.
                if (openOnlyEnabled)
                {
                    MEMORY_TAB_ENABLED = false;
                    changeInspectionButton.Enabled = false;
                    NETWORK_TAB_ENABLED = false;
                    FW_TAB_ENABLED = false;
                    GENERAL_TAB_ENABLED = false;
                    gradientTab1.SelectedIndex = 1;
                }
                else
                {

                    MEMORY_TAB_ENABLED = true;
                    changeInspectionButton.Enabled = true;
                    NETWORK_TAB_ENABLED = true;
                    FW_TAB_ENABLED = true;
                    GENERAL_TAB_ENABLED = true;
                }
            }
        }
        public bool NETWORK_TAB_ENABLED
        {
            get
            {
                return tab1Enabled;
            }
            set
            {
                // tab1Enabled backs this flag and gates panel1 and networkChangesButton together.
                tab1Enabled = value;
                panel1.Enabled = value;
                networkChangesButton.Enabled = value;
            }
        }
        public bool FW_TAB_ENABLED
        {
            get
            {
                return tab4Enabled;
            }
            set
            {
                tab4Enabled = value;
                // Only chooseFileButton follows this flag; updateFWButton, updateRescueButton and
                // updateBootButton are not touched here.
                chooseFileButton.Enabled = value;
            }
        }
        public bool GENERAL_TAB_ENABLED
        {
            get
            {
                return tab5Enabled;
            }
            set
            {
                tab5Enabled = value;
                // tab5Enabled backs this flag; panel2 follows it.
                panel2.Enabled = value;
            }
        }
        public string CURRENT_FW
        {
            get
            {
                // Returns the stored string, not the current contents of curFWTextBox.
                return curFwVersion;
            }
            set
            {
                curFwVersion = value;
                curFWTextBox.Text = curFwVersion;
            }
        }
        public string NEW_FW
        {
            get
            {
                return newFwVersion;
            }
            set
            {
                newFwVersion = value;
                newFWTextBox.Text = newFwVersion;
            }
        }
        public string FW_DIR
        {
            get
            {
                return _firmwareDir;
            }
            set
            {
                _firmwareDir = value;
            }
        }

        public int ImagesToLoad
        {
            get
            {
                // Returns 0 while _loadIm is false even after a nonzero count was set.
                if (!_loadIm)
                {
                    return 0;
                }
                else
                {
                    return _imagesToLoad;
                }
            }
            set
            {
                _imagesToLoad = value;
                // Example: with both rows still at -1, setting 4 passes 1 to
                // SetButtonImagesChecked; setting 0, or any value while the rows differ, passes 3.
                if (checkedRow == _selectedRow)
                {
                    if (_imagesToLoad != 0)
                    {
                        SetButtonImagesChecked(1);
                    }
                    else
                    {
                        SetButtonImagesChecked(3);
                    }
                }
                else
                {
                    SetButtonImagesChecked(3);
                }
            }
        }

        public bool DIG_PROTOCOL_ENABLED
        {
            set
            {
                if (value)
                {
                    protocolGroupBox.Enabled = true;
                }
                else
                {
                    protocolGroupBox.Enabled = false;
                }
            }
        }

        public bool DIGITAL_IO_PULSE_ENABLED
        {
            set
            {
                pulseNumericUpDown.Enabled = value;
            }
            get
            {
                // No backing field: the getter reports the numeric box's own Enabled state.
                return pulseNumericUpDown.Enabled;
            }
        }

        public bool INSP_SEL_PROT_ENABLED
        {
            get
            {
                return _inspSelProtEnabled;
            }
            set
            {
                _inspSelProtEnabled = value;
                // Disabling forces Protocol.OLD through the protocol setter, then selects index 0
                // directly, so the combo shows its first item whatever OLD maps to, and it stays
                // locked until this flag is set true.
                if (!_inspSelProtEnabled)
                {
                    INSPECTION_SELECTION_PROTOCOL = Protocol.OLD;
                    protocolComboBox.SelectedIndex = 0;
                    protocolComboBox.Enabled = false;
                }
                else
                {
                    protocolComboBox.Enabled = true;
                }
            }
        }

        /// <summary>
        /// gets or sets insp selection protocol
        /// </summary>
        public Protocol INSPECTION_SELECTION_PROTOCOL
        {
            get { return _protocol; }
            set
            {
                _protocol = value;
                // The enum's integer value is used as the combo index for 0 to 3; any other value
                // selects index 0 while _protocol keeps the unmatched value. SelectedIndex beyond
                // the item count throws ArgumentOutOfRangeException, so the combo needs four items
                // before case 3 is reached.
                switch ((int)_protocol)
                {
                    case 0:
                        protocolComboBox.SelectedIndex = 0;

                        break;
                    case 1:
                        protocolComboBox.SelectedIndex = 1;

                        break;
                    case 2:
                        protocolComboBox.SelectedIndex = 2;

                        break;
                    case 3:
                        protocolComboBox.SelectedIndex = 3;

                        break;
                    default:
                        protocolComboBox.SelectedIndex = 0;

                        break;
                }
            }
        }

        public int DigitalIOPulse
        {
            get
            {
                // _longName chooses between the box value as is and a value scaled by 0.7.
                if (_longName)
                {
                    return Convert.ToInt32(pulseNumericUpDown.Value);
                }
                else
                {
                    // Scaled mode multiplies the box value by 0.7 and rounds with Math.Round's
                    // default to-even rule. 0.7f widened to double is 0.69999998..., so box 10
                    // gives 6.9999998, read as 7, while box 5 gives 3.4999999, read as 3.
                    return Convert.ToInt32((Convert.ToInt32(Math.Round(Convert.ToDouble(pulseNumericUpDown.Value) * 0.7f))));

                }
            }
            set
            {
                if (_longName)
                {
                    // Unscaled mode clamps the value to the box's Minimum and Maximum, so an
                    // out-of-range value lands on the nearest limit instead of throwing.
                    if (value < pulseNumericUpDown.Minimum)
                    {
                        pulseNumericUpDown.Value = pulseNumericUpDown.Minimum;
                    }
                    else if (value > pulseNumericUpDown.Maximum)
                    {
                        pulseNumericUpDown.Value = pulseNumericUpDown.Maximum;
                    }
                    else
                    {
                        pulseNumericUpDown.Value = value;
                    }
                }
                else
                {
                    // Inverse of the getter: 7 / 0.7f is about 10, so the box shows 10 and the
                    // getter reads back 7. The division happens before clamping, so the limits
                    // apply to the box value, not to the value passed in.
                    int temp = Convert.ToInt32((value / 0.7f));
                    if (temp < Convert.ToInt32(pulseNumericUpDown.Minimum))
                    {
                        temp = Convert.ToInt32(pulseNumericUpDown.Minimum);
                    }
                    else if (temp > Convert.ToInt32(pulseNumericUpDown.Maximum))
                    {
                        temp = Convert.ToInt32(pulseNumericUpDown.Maximum);
                    }
                    pulseNumericUpDown.Value = Convert.ToDecimal(temp);
                }
                // Every assignment, clamped or not, clears _ioPulseChanged.
                _ioPulseChanged = false;
            }
        }

        public int TEACH_BTN_STATUS
        {
            get
            {
                return _teachButtonStatus;
            }
            set
            {
                _teachButtonStatus = value;
                // Only 1 checks the enable button; 0 and every other value check the disable
                // button, yet the getter still returns the raw value stored, for example 7.
                switch (_teachButtonStatus)
                {
                    case 0:
                    default:
                        disableTeachRadioButton.Checked = true;
                        enableTeachRadioButton.Checked = false;
                        break;
                    case 1:
                        disableTeachRadioButton.Checked = false;
                        enableTeachRadioButton.Checked = true;
                        break;

                }
                
            }
        }
        public bool OK_RES_STRING
        {
            get
            {
                return _okResString;
            }
            set
            {
                _okResString = value;
                // The getter returns this field, not the check box's current state.
                okResStringCheckBox.Checked = value;
            }
        }
        public bool LENGHT_RES_STRING
        {
            get
            {
                return _lenghtResString;
            }
            set
            {
                _lenghtResString = value;
                // Same pattern as OK_RES_STRING: the getter returns the field, not the check box.
                lenghtResStringCheckBox.Checked = value;
            }
        }
        public bool TEACH_BTN_ENABLED
        {
            get
            {
                return _teachButtonEnabled;
            }
            set
            {
                _teachButtonEnabled = value;
                disableTeachRadioButton.Enabled = value;
                enableTeachRadioButton.Enabled = value;
                // When the choice is disabled, the warning text and its image are shown; enabling
                // it hides both.
                if (!_teachButtonEnabled)
                {
                    teachWarning.Visible = true;
                    teachImg.Visible = true;
                }
                else
                {
                    teachWarning.Visible = false;
                    teachImg.Visible = false;
                }
            }
        }

        public int TURBO_STATUS
        {
            get
            {
                return _turboStatus;
            }
            set
            {
                _turboStatus = value;

                // Cases 0 and 1 set the radio pair with _userCheck false and then set it true, so
                // anything reading _userCheck during those Checked changes sees false. Status 2
                // and unknown values disable both buttons and show speedLabel without touching
                // _userCheck; only TURBO_ENABLED enables them again.
                switch (_turboStatus)
                {
                    case 0:
                        _userCheck = false;
                        turboSpeedRadioButton.Checked = false;
                        normalSpeedRadioButton.Checked = true;
                        _userCheck = true;
                        break;
                    case 1:
                        _userCheck = false;
                        turboSpeedRadioButton.Checked = true;
                        normalSpeedRadioButton.Checked = false;
                        _userCheck = true;
                        break;
                    case 2:

                        turboSpeedRadioButton.Checked = false;
                        normalSpeedRadioButton.Checked = false;
                        turboSpeedRadioButton.Enabled = false;
                        normalSpeedRadioButton.Enabled = false;
                        pictureBox2.Visible = true;
                        speedWarning.Text = speedLabel;
                        break;
                    default:

                        turboSpeedRadioButton.Checked = false;
                        normalSpeedRadioButton.Checked = false;
                        turboSpeedRadioButton.Enabled = false;
                        normalSpeedRadioButton.Enabled = false;
                        pictureBox2.Visible = true;
                        speedWarning.Text = speedLabel;
                        break;
                }

            }
        }
        public bool TURBO_ENABLED
        {
            set
            {
                // _userCheck stays false for the whole setter and ends true. The true branch only
                // enables the buttons and picks no speed, so TURBO_STATUS 2 followed by
                // TURBO_ENABLED true leaves both enabled and unchecked; the false branch forces
                // normal speed and shows speedError.
                _userCheck = false;
                if (value)
                {
                    pictureBox2.Visible = false;
                    speedWarning.Text = "";
                    turboSpeedRadioButton.Enabled = true;
                    normalSpeedRadioButton.Enabled = true;

                }
                else
                {
                    turboSpeedRadioButton.Checked = false;
                    normalSpeedRadioButton.Checked = true;
                    pictureBox2.Visible = true;
                    speedWarning.Text = speedError;
                    turboSpeedRadioButton.Enabled = false;
                    normalSpeedRadioButton.Enabled = false;
                }
                _userCheck = true;
            }
        }
        public bool ASCII_Only
        {
            get
            {
                return _ASCIIonly;
            }
            set
            {
                // Read only by the InspectionName setter at assignment time, so changing it later
                // does not filter a name already shown.
                _ASCIIonly = value;
            }
        }
        public string InspectionName
        {
            set
            {
                string temp = value;
                bool changed = false;
                // Walks the original string and removes the first matching character from temp
                // each time: "Café" becomes "Caf", and "ééa" becomes "a" after two removals. A
                // null value throws at ToCharArray.
                foreach (char tempChar in value.ToCharArray())
                {
                    if (tempChar > 127 && _ASCIIonly)
                    {
                        changed = true;
                        temp = temp.Remove(temp.IndexOf(tempChar), 1);
                    }
                }
                // Shows errorLabel when a character was stripped; this setter never hides it, so
                // it stays visible after a later name that needed no stripping.
                if (_ASCIIonly & changed)
                {
                    errorLabel.Visible = true;
                }
                // When ASCII_Only is false the value is copied to the box unchanged.
                inspNameTextBox.Text = temp;



            }

        }
        public WorkRequested WORK
        {
            // Plain stored value with no control behind it; starts as WorkRequested.NONE.
            get { return _work; }
            set { _work = value; }
        }

        #endregion
    }

}
