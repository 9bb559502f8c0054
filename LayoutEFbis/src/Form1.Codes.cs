/*
 * Gathers the numeric codes and the state fields that Form1's methods share. Many enum members and
 * constants take their numbers from library codes (SVSGUILib.Camera, CustomSteps.StepEvents, the
 * PelraLor discovery and outputs panes), so they follow those libraries. The rest are fixed here
 * and must match what the panes, workers and sensor use. Several names carry the same number, such
 * as IDLE, Panel.Settings and TriggerParams.HardwareTrigger (all 1), so a bare value does not show
 * which meaning is meant. Nested types named Panel and Debug hide the library types of the same
 * name inside Form1.
 */
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using InspManagerDLL;
using VisionToolLibrary5;

namespace LayoutEFbis
{
    public partial class Form1
    {
        #region Constants

        // Worker arguments: connectionWorker and simConnectionWorker take 0 to connect and 1 to
        // disconnect.
        private const int CONNECT_TO_SVS = 0;
        private const int DISCONNECT_FROM_SVS = 1;
        /// <summary>
        /// These share the numbers of the sensor pair, so an argument of 0 or 1 means the same to
        /// both workers.
        /// </summary>
        private const int SIMULATOR_CONNECT = 0;
        private const int SIMULATOR_DISCONNECT = 1;

        // Wizard steps (_step): 1 acquisition of the reference image, 2 teach, 3 run.
        private const int STEP_ACQUISITION = 1;
        private const int STEP_REFIMAGE = 1;

        // Tasks (_currentTask): -1 none, 0 new inspection, 1 open from PC, 2 open from the sensor.
        private const int TASK_NULL = -1;
        private const int TASK_NONE = -1;
        private const int TOOLTASK = 0;

        // _state: 0 off line, 1 connected, 2 running on the sensor.
        private const int IDLE = 1;
        private const int LIVE = 2;

        // Panel in the image area (_activePanel): 0 image, 1 outputs, 2 statistics, 3 console.
        private const int OUTPUT_PANE_SELECTED = 1;

        // diagnosticWorker result of a run that failed.
        private const int VID_ERROR = 0;

        // Hardware revisions: 3 is the VGA sensor with power illumination, 4 the SXGA one.
        private const int HW_PWR = 3;
        private const int HW_4MP = 4;

        // Exposure ceiling (us) outside power illumination.
        private const int NORMAL_MaximumExpTime = 100000;

        // Live watchdog ticks without a frame before live is checked.
        private const int FILTERING_TIMES_LIVE = 3;

        // Discovery time limit (ms); each broadcast waits up to 6 s for answers.
        private const int DISCOVERY_TIMER_INTERVAL = 15000;

        // DPI menu.
        private const string WIN7_OS_NAME = "Microsoft Windows 7";
        private const string WIN10_OS_NAME = "Microsoft Windows 10";
        private const string NEW_MENU_ITEM_TEXT = "DPI";
        private const string WIN7_SUBMENU_ITEM_SMALL = "100%";
        private const string WIN7_SUBMENU_ITEM_MEDIUM = "125%";
        private const string WIN7_SUBMENU_ITEM_LARGE = "150%";
        private const string STD_DEF = "default";

        #endregion

        #region Enumerations

        /// <summary>
        /// Live pane events: the SVSGUILib.Camera action codes the pane sends, and the codes of the
        /// actions it has none for.
        /// </summary>
        private enum USEREVENT_ENUM
        {
            /// <summary>
            /// Members cast from SVSGUILib.Camera keep that library's numbers, so codes from the
            /// pane compare to them directly. The four with literal numbers (16 to 19) are fixed
            /// here and do not follow the library.
            /// </summary>
            START_LIVE = (int)SVSGUILib.Camera.STARTLIVE,
            STOP_LIVE = (int)SVSGUILib.Camera.STOPLIVE,
            EXPOSURE_TIME_CHANGED = (int)SVSGUILib.Camera.EXPOSURETIME,
            GAIN_CHANGED = (int)SVSGUILib.Camera.GAIN,
            UPDATE_LIVE_VALUES = (int)SVSGUILib.Camera.APPLY,
            NORMAL = (int)SVSGUILib.Camera.INTILLNORMAL,
            OFF = (int)SVSGUILib.Camera.INTILLOFF,
            PWR = (int)SVSGUILib.Camera.INTILLPWR,
            EXT_OFF = (int)SVSGUILib.Camera.EXTILLOFF,
            EXT_ON = (int)SVSGUILib.Camera.EXTILLON,
            SET_TRIGGER_MODE = (int)SVSGUILib.Camera.TRIGGERINDEX,
            SET_TRIGGER_DELAY = (int)SVSGUILib.Camera.TRIGGERDELAY,
            SET_RESOLUTION = (int)SVSGUILib.Camera.RESOLUTIONINDEX,
            AUTO_EXPOSURE = (int)SVSGUILib.Camera.AUTOEXPOSUREONCE,
            SOFTWARE_TRIGGER = (int)SVSGUILib.Camera.SOFTWARETRIGGER,
            SAVE_REF_IMAGE = 16,
            CONNECT = 17,
            DISCONNECT = 18,
            SET_TRIGGER_DURATION = 19
        }

        /// <summary>
        /// Trigger index base of each inspection trigger mode (ParamsTable CONTINUOUS, HARDWARE,
        /// SOFTWARE); external adds the polarity, software adds one.
        /// </summary>
        private static class TriggerModeCode
        {
            /// <summary>
            /// Worked from the rule above, a software trigger gives an index of 2 + 1 = 3.
            /// </summary>
            public const int TRIGGER_INTERNAL = 0;
            public const int TRIGGER_EXTERNAL = 1;
            public const int TRIGGER_BURST = 2;
        }

        private static class TriggerParams
        {
            public enum TriggerModes
            {
                /// <summary>
                /// Same number as TriggerModeCode.TRIGGER_EXTERNAL.
                /// </summary>
                HardwareTrigger = 1
            }
        }

        /// <summary>
        /// DisplayMessage types: 2 error and 3 information in the worker window.
        /// </summary>
        private enum LogMessageType
        {
            ERROR_MSG = 2,
            INFO_MSG = 3
        }

        /// <summary>
        /// The numbers line up with the _state codes above: 0, 1 and 2.
        /// </summary>
        private enum SystemState
        {
            NOT_CONNECTED = 0,
            SETTINGS = 1,
            LIVE = 2
        }

        private static class State
        {
            /// <summary>
            /// OFFLINE matches the 0 of _state.
            /// </summary>
            public const int OFFLINE = 0;
            public const int RESCUE_15 = 3;
        }

        private static class Steps
        {
            public const int Open = 1;
            public const int RefImage = 2;
            public const int TeachIP = 3;
        }

        private enum WIZARD_STEPS
        {
            SETUP = 2,
            RUN = 3
        }

        private enum MainStep
        {
            OUTPUTS = 3
        }

        private enum eLayoutManagerState
        {
            Reading = 2
        }

        private static class PanelInFocus
        {
            /// <summary>
            /// Same numbering as _activePanel, so STATISTICS (2) stands for the statistics pane.
            /// </summary>
            public const int INPUTS = 0;
            public const int OUTPUTS = 1;
            public const int STATISTICS = 2;
        }

        private static class Panel
        {
            /// <summary>
            /// Takes OUTPUT_PANE_SELECTED, so it is 1, the outputs panel in _activePanel numbering.
            /// Inside Form1 this class hides the WinForms Panel control, which must then be written
            /// with its namespace.
            /// </summary>
            public const int Settings = OUTPUT_PANE_SELECTED;
        }

        private enum PANEL
        {
            /// <summary>
            /// Resolves to 0, the image panel in _activePanel numbering.
            /// </summary>
            CONFIGURATION = PanelInFocus.INPUTS
        }

        private static class ExplorerPanel
        {
            public enum UserEvents
            {
                /// <summary>
                /// selected follows CustomSteps.StepEvents.UITool_Selection, while right_click is
                /// fixed at 3 here.
                /// </summary>
                selected = (int)CustomSteps.StepEvents.UITool_Selection,
                right_click = 3
            }
        }

        private enum DISCOVERYUSEREVENT_ENUM
        {
            CONNECT = (int)PelraLor.DiscoveryPane.EventAction.CONNECT,
            START_BROADCAST = (int)PelraLor.DiscoveryPane.EventAction.START_BROADCAST,
            CONFIGURE_IP = (int)PelraLor.DiscoveryPane.EventAction.CONFIGURE_IP
        }

        private enum OUTPUTSPANEL_ENUM
        {
            SAVING_OPTIONS = (int)PelraLor.OutputsPane2.EventAction.SAVING_OPTIONS,
            IN4_MODE = (int)PelraLor.OutputsPane2.EventAction.IN4_MODE,
            PASS_FAIL = (int)PelraLor.OutputsPane2.EventAction.PASS_FAIL
        }

        private enum SVSPROPERTIESPANEL_ENUM
        {
            /// <summary>
            /// The value comes from the outputs pane's action codes, although it sits in the
            /// properties panel enum.
            /// </summary>
            OUTPUT4_MODE = (int)PelraLor.OutputsPane2.EventAction.OUTPUT4_MODE
        }

        private enum TaskType
        {
            TASK_LOAD_CLOSE_SETTINGS = 2
        }

        /// <summary>
        /// Model types as the sensor reports them (ParamsTable OBJ_BASIC, OBJ_ADVANCED, ID, PRO).
        /// </summary>
        private enum Model
        {
            /// <summary>
            /// Inside Form1, Model names this enum.
            /// </summary>
            OR_MODEL = 0,
            AOR_MODEL = 1,
            ID_MODEL = 2,
            PRO_MODEL = 255
        }

        private static class ModelTypeCode
        {
            /// <summary>
            /// Cast from Model.OR_MODEL, so it is 0 and changes with that member.
            /// </summary>
            public const int MODEL_FREE = (int)Model.OR_MODEL;
        }

        /// <summary>
        /// Values of sensorSettingsWindow.DHCP_STATUS.
        /// </summary>
        private enum DHCP_STATUS
        {
            DHCP_OFF = 0,
            DHCP_ON = 1,
            DHCP_ERROR = 2,
            DHCP_UNKNOWN = 3
        }

        /// <summary>
        /// Values of sensorSettingsWindow.TURBO_STATUS.
        /// </summary>
        private enum ClockMode
        {
            NORMAL = 0,
            TURBO = 1,
            UNKNOWN = 2
        }

        /// <summary>
        /// _debugMODE: 1 when config.ini says DEBUG.
        /// </summary>
        private enum Debug
        {
            /// <summary>
            /// Inside Form1 this enum hides System.Diagnostics.Debug, imported above, which must be
            /// written in full there.
            /// </summary>
            DEBUG_OFF = 0,
            DEBUG_ON = 1
        }

        /// <summary>
        /// Limits of the inspections built here.
        /// </summary>
        private class InspectionSettings
        {
            /// <summary>
            /// One shared instance, created when the class is first used. Because maxTools is a
            /// plain public field, a change made through INSTANCE is seen by every later reader.
            /// </summary>
            public static readonly InspectionSettings INSTANCE = new InspectionSettings();

            public int maxTools = 32;
        }

        #endregion

        #region State

        private InspManagerDLL.SVSInspection _curInspection;
        private InspManagerDLL.SVSInspection _tempInspection;
        /// <summary>
        /// These initializers run before the constructor body, so each form gets its own managers
        /// already in place when InitializeComponent and later code run.
        /// </summary>
        private SVSConnectionHandler svsConnManager = new SVSConnectionHandler();
        private SVSSimConnectionHandler2 simCommManager = new SVSSimConnectionHandler2();
        private SVSDiscoveryManager discoveryManager = new SVSDiscoveryManager();
        private ClassScreenDPI m_ClassScreenDPI = new ClassScreenDPI();
        private SVSDiscoveryManager.DISCOVERY_COMMANDS _discoveryCommand;
        private Process SVSsimulator;
        /// <summary>
        /// Returns the form itself, so code that names the form through this property acts on the
        /// current instance.
        /// </summary>
        private Form1 _LayoutEFbis { get { return this; } }

        private PelraLor.SensorSettingsWindow sensorSettingsWindow;
        private QuestionWindowVariableDim questionWindow;
        private QuestionWindowUploadSettings questionWindowUploadSettings;
        private ConnectWindow connectionWindow;
        private TALRONORSettingsWindow talronorSettingsWindow;
        private System.Windows.Forms.Form modelSelection;
        private DiagnosticView diagnosticView;
        private InfoWindow infoWindow;
        private OptionsWindow optionsWindow;
        private PDFWindow manualWindow;
        private PDFWindow talronor_manualWindow;

        private VisionToolLibrary5.LogicalTool _curToolFocused;
        private WPFResourceLibrary.Shared.ToolType _curToolType;
        private LayoutEFbis.Clone.CloneCollection cloneCollection;
        private Point locationWhereToolIsToBePasted;

        private Image _refImage;
        private Image _curImage;
        private BitmapUtilities.SVSFrame _imageFrame;
        private BitmapUtilities.SVSFrame _refImageFrame;
        private byte[] _loadResult;
        private byte[] stream;
        private XmlDocument _xmlDoc;
        private PelraLor.SerialParam _serialPar;

        /// <summary>
        /// Integer state starts at 0, so before anything is read the trigger mode equals
        /// TRIGGER_INTERNAL, a model type of 0 equals OR_MODEL, and the active panel is the image
        /// panel.
        /// </summary>
        private int _currentTriggerMode;
        private int _modelType;
        private int _currentExpTime;
        private int _currentResolution;
        private int _currentModelType;
        private int _currentTriggerDelay;
        private int _activePanel;
        private int _zoomCounter;
        private int _nTimesLive;
        private int _toolCounter;
        private int _dhcpStatus;
        private int _savingSlot;
        private int _currentTriggerDuration;
        private int _currentGain;
        private int _nLocators;
        private int absoluteFrameCounter;
        private int _imageSavingCounter;
        private int frameRateCounter;
        private int _imagesToLoad;
        private int _digIODuration;

        /// <summary>
        /// Every flag starts false, so each firmware flag reads as not matched until it is set.
        /// </summary>
        private bool FW_114;
        private bool FW_113;
        private bool FW_12;
        private bool FW_130;
        private bool FW_140;
        private bool RESCUE_FW;
        private bool SIM_140;
        private bool TALRONOR;
        private bool FwSynchronizable;
        private bool _live;
        private bool _mouseCapture;
        private bool _autoReboot;
        private bool _2reboot;
        private bool compatible;
        private bool hwCompatible;
        private bool fwCompatible;
        private bool rescueEnabled;
        private bool bootEnabled;
        private bool IsConnectingToSVS;
        private bool IsConnectingToSimulator;
        private bool IsHandshakingWithSensor;
        private bool IsClosing;
        private bool ClosingConnectionWithSimulator;
        private bool diagnosticPending;
        private bool Teaching;
        private bool ToolModified;
        private bool Updating;
        private bool _outputsPanelEnabled;
        private bool _statisticsPanelEnabled;
        private bool _consoleEnabled;
        private bool _disableWarnings;
        private bool _lenghtResStringEnabled;
        private bool _okResStringEnabled;
        private bool _loading;
        private bool displaySimMessage;
        private bool eraseInspectionPerformed;
        private bool gaddonataEnabled;
        private bool startingUp;
        private bool _adornerChanged;
        private bool _notifyChanges;
        private bool modelSelected;
        private bool _updatingCulture;
        private bool focusingToolVisible;
        private bool oButtonPressed;
        private bool performedOperation;
        private bool _discovery;
        private bool debugUpdate;
        private bool _convertingInspection;
        private bool _invisibleROI;

        /// <summary>
        /// The DPI menu items stay null until they are created.
        /// </summary>
        private ToolStripMenuItem newMenuItem;
        private ToolStripMenuItem newSubMenuItemWin7Small;
        private ToolStripMenuItem newSubMenuItemWin7Medium;
        private ToolStripMenuItem newSubMenuItemWin7Large;

        /// <summary>
        /// Starts empty, unlike the other strings here, which start null.
        /// </summary>
        private string _triggerString = "";
        private string _curHelpUri;
        private string _curHelpPage;
        private string _restoreDir;

        #endregion
    }
}
