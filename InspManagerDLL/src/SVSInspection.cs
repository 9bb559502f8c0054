/*
 * Holds one vision inspection: its name, version, model type, camera, trigger, illuminator and
 * output parameters, a set of flags and an ordered pool of tools. It converts all of this to and
 * from a versioned binary stream and an XML document, and it reads per-run result messages back
 * into the tools. Both loaders first reset defaults with _loadingInspection set, so AddTool and
 * the pool and output setters stay quiet, and they raise one Loading event at the end. The stream
 * holds a header (magic number, CRC-32, length), then the version and common parameters, then a
 * flag block picked by the write/read *_21, *_30 or *_40 helpers, then each tool, so every
 * writer's field order must match its reader's. Most setters raise InspectionEvent synchronously,
 * so subscribers see each change as it happens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Resources;
using System.Text;
using System.Xml;
using System.Reflection;
using WPFResourceLibrary.Shared;
using VisionToolLibrary5.Utils;
using VisionToolLibrary5;
using SVSException = InspManagerDLL.SYMENIAException;

namespace InspManagerDLL {
    /// <summary>
    /// Inspection class that facilitates data exchange with parent application.
    /// </summary>
    public class SVSInspection
    {

        #region DELEGATES, ENUMS
        /// <summary>
        /// Signature for InspectionEvent subscribers; the InspectionEventArgs tells them which
        /// InspectionChanged part was touched, so one handler can serve every kind of change.
        /// </summary>
        public delegate void InspectionEventHandler(object sender, InspectionEventArgs se);

        public event InspectionEventHandler InspectionEvent;
        /// <summary>
        /// Raises InspectionEvent synchronously on the caller's thread, with this instance as
        /// sender, and does nothing when no handler is attached. It is virtual, so a subclass can
        /// intercept every notification the setters, loaders and result readers send.
        /// </summary>
        public virtual void ActivateInspectionEvent(InspectionEventArgs eventArgs) {
            if(InspectionEvent != null) {
                InspectionEvent(this, eventArgs);
            }
        }
        #endregion

        #region FIELDS
        /// <summary>
        /// Recreated on every CreateCrc32 call, so no checksum state carries over from one stream
        /// build or load to the next.
        /// </summary>
        private ICSharpCode.SharpZipLib.Checksum.Crc32 CrcManager;

        private string InspName;
        /// <summary>
        /// One shared object behind the InspectionVersion property. GetSVSInspectionAsStream and
        /// the version-taking LoadFastInspectionResultFromStream overwrite its
        /// MinVersion/MaxVersion for the length of the call and restore them at the end, so
        /// anything that reads the version during those calls sees the temporary value.
        /// </summary>
        private InspVersion InspVersion;

        /// <summary>
        /// Holds the int of a Model_Type value. Streams from 2.1 store it as one byte, so
        /// Convert.ToByte throws when writing a value above 255.
        /// </summary>
        private int modelType;

        /// <summary>
        /// These three parameter blocks are never replaced by the loaders. They reset themselves
        /// through InitializeDefaultParams and then fill in from the stream or XML, so references
        /// handed out earlier stay valid across a load.
        /// </summary>
        private InspCmosParams CmosParams;
        private InspTriggerParams TriggerParams;
        private InspIllParams IllParams;
        /// <summary>
        /// Always four entries, named OUTPUT1 to OUTPUT4. Streams and XML before 3.0 carry only the
        /// first three, so after loading an older inspection the fourth keeps its reset defaults.
        /// </summary>
        private InspOutputParams[] OutputParams;

        /// <summary>
        /// Ordered tool list. AddTool keeps the logical tool after the other tools, and both stream
        /// methods re-sort it with CompareToolLevel. After a load this same list instance becomes
        /// every tool's and output's AllowedInputs, so replacing it through the setter leaves those
        /// references on the old list.
        /// </summary>
        private ArrayList ToolsPool;
        /// <summary>
        /// Three LogicalOutputMode entries at fixed indexes: 0 TOGGLE, 1 BUSY_RDY, 2 ERROR. The
        /// shape readers and writers address them by index, so their order must not change. The
        /// same list is also every output's AllowedModes.
        /// </summary>
        private ArrayList OutputModes;
        /// <summary>
        /// locator is the first locator added and backs HasLocator. control is the most recently
        /// added non-logical tool, and RemoveTool refills it from the remaining pool when it is
        /// removed.
        /// </summary>
        private Tool control, locator;
        /// <summary>
        /// The most recently added logical tool. AddTool inserts every other non-locator tool just
        /// before it, so it stays after them in the pool.
        /// </summary>
        private LogicalTool logicaltool;
        /// <summary>
        /// Result of the first locator in the pool after the last LoadInspectionResultFromStream;
        /// it is true when no main locator is inserted.
        /// </summary>
        private bool locatorResult;

        /// <summary>
        /// Pushed into each tool on AddTool and into every tool and output by the PreRunMode
        /// setter. Setting the value 1 through that setter also clears the timing and part
        /// statistics.
        /// </summary>
        private int FlagPreRunMode = 1;
        /// <summary>
        /// Written as a byte in every stream version and as teach_mode_button text in XML. The
        /// stream readers assign it directly, while the XML loader goes through the TeachMode
        /// property.
        /// </summary>
        private int FlagTeachMode = 1;
        private int FlagResultsMode;
        /// <summary>
        /// Image-saving settings object. It is never recreated on load; its own SetParams methods
        /// overwrite it from the stream or XML.
        /// </summary>
        private InspImgSavingParams FlagImageSaving;
        /// <summary>
        /// Written to streams from 2.1: after an INT type byte in 2.x layouts, or by BSWrite in 3.0
        /// and later. Older streams keep the current value.
        /// </summary>
        private int InspTimeoutValue = 4000;

        /// <summary>
        /// Character written to 3.0 and later streams and XML, default '&amp;'. XML loading parses
        /// it with Convert.ToChar, which throws unless the text is exactly one character.
        /// </summary>
        private char semicolon = '&';
        private bool windowing;
        /// <summary>
        /// The 640x480 defaults match what InitializeDefaultParams picks for FrameResolution 0 or
        /// any unlisted value.
        /// </summary>
        private int windowX, windowY, windowW = 640, windowH = 480;
        private bool doubleBuffering = true;
        /// <summary>
        /// Hardware revision, written as one byte in 3.0 and later streams, so values above 255
        /// make Convert.ToByte throw.
        /// </summary>
        private int HWrev = 0;

        /// <summary>
        /// Each *_Adjustable flag is written and read only in 3.0 and later streams and XML.
        /// Because SetAdjustableFlag and GetAdjustableFlag find them by field name through
        /// reflection, renaming one of these fields breaks every caller that passes the old name.
        /// </summary>
        private bool Name_Adjustable = false;
        private bool TeachMode_Adjustable = false;
        private bool ResultsMode_Adjustable = false;
        private bool semicolon_Adjustable = false;
        private bool Windowing_Adjustable = false;
        private bool DoubleBuffering_Adjustable = false;
        protected bool IncludedParams_Adjustable = false;

        /// <summary>
        /// True while a main locator is set. It is cleared when that locator is removed or when the
        /// pool is cleared.
        /// </summary>
        private bool LocatorInserted;
        public bool LocatorResult { get { return locatorResult; } }
        public Tool Control { get { return control; } }
        public Tool Locator { get { return locator; } }
        public LogicalTool LogicalTool { get { return logicaltool; } }

        /// <summary>
        /// Set for the whole of both load methods so that AddTool and the InspectionToolsPool and
        /// InspectionOutputParams setters skip their per-item events. Setters such as TeachMode and
        /// ResultsMode still fire during a load.
        /// </summary>
        private bool _loadingInspection;

        /// <summary>
        /// Raw execution status taken from result messages. CurExecutionResult treats only 0 as a
        /// pass, so the starting value -1 reads as a fail until a message arrives.
        /// </summary>
        private int ExecutionResult = -1;

        /// <summary>
        /// Times that the fast result messages fill; Statistics prints them with a millisecond
        /// unit. WorstExecutionTime changes only when Statistics runs or PreRunMode resets it.
        /// </summary>
        private double ExecutionTime;
        private double WorstExecutionTime;
        private double GrabTime;
        private double OutputTime;

        /// <summary>
        /// Part counters. Fast results from 3.0 overwrite them, older versions count locally, and
        /// setting PreRunMode to 1 zeroes them.
        /// </summary>
        private int PartCounter;
        private int PartPassCounter;
        private int PartFailCounter;


        /// <summary>
        /// Byte count from TOTLENOFFSET to the end of the inspection. The header length field and
        /// the CRC range both use this value.
        /// </summary>
        int inspectionDim;
        /// <summary>
        /// Size of the outgoing array; each GetSVSInspectionAsStream call replaces it with
        /// GetBytestreamDimension's result.
        /// </summary>
        int INSPECTIONDIM = 10240;
        /// <summary>
        /// Four bytes that open every inspection stream; the loader rejects a stream whose first
        /// four bytes do not equal them.
        /// </summary>
        byte[] MAGICNUMBER = { 0xCA, 0xFE, 0xBA, 0xBE };
        /// <summary>
        /// Header layout: magic number at 0, CRC-32 at CRC32OFFSET (4), total length at
        /// TOTLENOFFSET (8). The CRC covers the bytes from the length field to the end of the
        /// inspection, not the magic number or itself.
        /// </summary>
        private const int CRC32OFFSET = 4;
        private const int TOTLENOFFSET = 8;
        private const int AFTERCRC32OFFSET = 8;

        private const int DONTCARELENBYTES = 8;

        private const int NAMEDIM = 256;
        /// <summary>
        /// Cursor state shared by the stream writer and loader. The helpers get both by ref and
        /// advance the offset themselves. In the loader ByteStream is the caller's array, kept by
        /// reference.
        /// </summary>
        byte[] ByteStream;
        int ByteStreamOffset;


        /// <summary>
        /// XML element names. The loader finds most of them with GetElementsByTagName over the
        /// whole document and takes the first match in document order.
        /// </summary>
        static readonly string RootNodeName = "svs_inspection_script";
        static readonly string NameNodeName = "name";
        static readonly string NameAdjustableNodeName = "name_adjustable";
        static readonly string VersionNodeName = "version";
        static readonly string ModelTypeNodeName = "model_type";

        static readonly string ParamsNodeName = "params";
        static readonly string CmosNodeName = "cmos_params";
        static readonly string TriggerNodeName = "trigger_params";
        static readonly string IlluminatrosNodeName = "illuminators_params";
        static readonly string OutputsNodeName = "outputs_params";
        static readonly string OutputNodeName = "output"; //versioni fino a 2.x
        static readonly string OutputNodeName1 = "output_1";
        static readonly string OutputNodeName2 = "output_2";
        static readonly string OutputNodeName3 = "output_3";
        static readonly string OutputNodeName4 = "output_4";

        static readonly string TeachModeNodeName = "teach_mode_button";
        static readonly string TeachModeAdjustableNodeName = "teach_mode_adjustable";
        // Fino alla versione 2.0  TeachMode_Adjustable e' un byte e viene salvato insieme
        // a TeachMode. A partire dalla versione 3.0 viene salvato come flag in InspInfo
        static readonly string ImageSavingModeNodeName = "image_saving_mode";
        static readonly string ImageSavingModeAdjustableNodeName = "image_saving_mode_adjustable";
        //ImageSavingMode_Adjustable è contenuto in ImageSavingMode visto che è un oggetto apposito e non un byte, sia in versione 2 che 3
        static readonly string ResultsModeNodeName = "results_mode";
        static readonly string ResultsModeAdjustableNodeName = "results_mode_adjustable"; //ResultsMode_Adjustable è nuovo per la ver 3.0
        static readonly string SemicolonNodeName = "semicolon";
        static readonly string SemicolonAdjustableNodeName = "semicolon_adjustable"; //Semicolon_Adjustable è nuovo per la ver 3.0
        static readonly string ToggleShapeXNodeName = "toggle_shape_X";
        static readonly string ToggleShapeYNodeName = "toggle_shape_Y";
        static readonly string BusyReadyShapeXNodeName = "busy_ready_shape_X";
        static readonly string BusyReadyShapeYNodeName = "busy_ready_shape_Y";
        static readonly string ErrorShapeXNodeName = "error_shape_X";
        static readonly string ErrorShapeYNodeName = "error_shape_Y";
        static readonly string TriggerOverrunShapeXNodeName = "trigger_overrun_shape_X";
        static readonly string TriggerOverrunShapeYNodeName = "trigger_overrun_shape_Y";
        static readonly string DelayOverrunShapeXNodeName = "delay_overrun_shape_X";
        static readonly string DelayOverrunShapeYNodeName = "delay_overrun_shape_Y";
        //Le shapes se non configurate, in versioni >= 3.0, vengono impostate a -1
        static readonly string WindowingNodeName = "windowing";
        static readonly string WindowingAdjustableNodeName = "windowing_adjustable"; //nuovo per la ver 3.0
        static readonly string WindowXNodeName = "window_x";
        static readonly string WindowYNodeName = "window_y";
        static readonly string WindowWNodeName = "window_w";
        static readonly string WindowHNodeName = "window_h";
        static readonly string DoubleBufferingNodeName = "double_buffering";
        static readonly string DoubleBufferingAdjustableNodeName = "double_buffering_adjustable"; //nuovo per la ver 3.0
        static readonly string HWRevisionNodeName = "hw_revision";
        static readonly string IncludedParamsNodeName = "included_params";
        static readonly string IncludedParamsAdjustableNodeName = "included_params_adjustable"; //nuovo per la ver 3.0
        static readonly string NoReadStringNodeName = "noread_string";

        /// <summary>
        /// Each child of the tools element is one tool element. The type child inside it picks the
        /// tool class through ParamsTable.GetToolTypeFromString.
        /// </summary>
        static readonly string ToolsNodeName = "tools";
        static readonly string ToolTypeNodeName = "type";
        static readonly string ToolParamNodeName = "tool";

        /// <summary>
        /// XML nodes shared between the two XML methods and their *_30 and *_40 helpers. The
        /// helpers append to or search XmlDocument and XmlParams, so both must be set before a
        /// helper runs.
        /// </summary>
        XmlDocument XmlDocument;
        XmlElement XmlRoot;
        XmlElement XmlName;
        XmlElement XmlVersion;
        XmlElement XmlModelType;
        XmlElement XmlParams;
        XmlElement XmlCmos;
        XmlElement XmlTrigger;
        XmlElement XmlIlluminators;
        XmlElement XmlOutputs;
        XmlElement XmlTools;

        /// <summary>
        /// Maps each result-string parameter key to its own bit in the included_params byte.
        /// GetBitMaskFromParamsList looks up every ParamsList key here, so both tables must hold
        /// the same keys.
        /// </summary>
        protected Dictionary<string, byte> BitParamsTable;
        /// <summary>
        /// Per-key on/off switches, exposed as ParamsList and packed into included_params when an
        /// inspection is saved.
        /// </summary>
        protected Dictionary<string, bool> resultStringParameterList;
        private string resultString = "";
        /// <summary>
        /// Written to and read from 4.0 and later streams and XML.
        /// </summary>
        private string noReadString = "NO READ";

        /// <summary>
        /// Set to true only for version 4.0 or later, by the version-taking constructor and by both
        /// loaders; callers can still change it through NoReadStringEnabled.
        /// </summary>
        private bool noReadStringEnabled;

        /// <summary>
        /// Procedure to initialize empty inspection
        /// </summary>
        public SVSInspection() {
            // Builds the same default object graph as the version-taking constructor. It keeps
            // InspVersion's own defaults, accepts no version string, and starts resultString equal
            // to the no-read text with noReadStringEnabled false.
            InspName = "DataVS2Inspection";
            InspVersion = new InspVersion();
            modelType = (int)WPFResourceLibrary.Shared.Model_Type.NONE;
            CmosParams = new InspCmosParams();
            TriggerParams = new InspTriggerParams();
            IllParams = new InspIllParams();
            OutputModes = new ArrayList();
            // TOGGLE, BUSY_RDY, ERROR is the index order 0, 1, 2 that every shape reader and
            // writer uses.
            OutputModes.Add(new LogicalOutputMode(VisionToolLibrary5.OUTPUT_MODES.TOGGLE));
            OutputModes.Add(new LogicalOutputMode(VisionToolLibrary5.OUTPUT_MODES.BUSY_RDY));
            OutputModes.Add(new LogicalOutputMode(VisionToolLibrary5.OUTPUT_MODES.ERROR));
            FlagImageSaving = new InspImgSavingParams();
            // All four outputs get the same OutputModes list as AllowedModes, so a shape change
            // made through one output's list is seen by the others.
            OutputParams = new InspOutputParams[4];
            for(int i = 0; i < 4; i++) {
                OutputParams[i] = new InspOutputParams();
                OutputParams[i].ToolName = "OUTPUT" + (i + 1);
                OutputParams[i].AllowedModes = OutputModes;
            }

            ToolsPool = new ArrayList();

            // Bit param table
            BitParamsTable = new Dictionary<string, byte>();
            // Each key owns one bit of included_params: 0x01 and 0x02. Adding a key needs an
            // unused bit here and the same key in resultStringParameterList, or saving throws
            // KeyNotFoundException.
            BitParamsTable.Add("inspName", 0x01);
            BitParamsTable.Add("inspLogicResult", 0x02);

            //String builder parameter list
            resultStringParameterList = new Dictionary<string, bool>();
            resultStringParameterList.Add("inspName", true);
            resultStringParameterList.Add("inspLogicResult", true);

            resultString = noReadString;
            this.noReadStringEnabled = false;
        } //SVSInspection

        /// <summary>
        /// Procedure to initialize an empty inspection from a known VisionScript version
        /// </summary>
        public SVSInspection(string version) {
            InspName = "DataVS2Inspection";
            InspVersion = new InspVersion();

            // Only the exact strings IsKnownVersion lists get past this check: "3" or "3.00" throw
            // here, and a null version throws NullReferenceException inside IsKnownVersion.
            if(!IsKnownVersion(version))
                throw new SVSException("Version " 
                                + version 
                                + ": UNKNOWN VERSION");

            // Splits "major.minor" into MaxVersion (the major part) and MinVersion (the minor
            // part). For example, "4.0" gives MaxVersion 4 and MinVersion 0. The fields are set on
            // the object directly, so no Version event fires while the object is being built.
            string[] VersionArray = version.Split('.');
            if(VersionArray.Length >= 2) {
                InspectionVersion.MinVersion = Convert.ToByte(VersionArray[1]);
                InspectionVersion.MaxVersion = Convert.ToByte(VersionArray[0]);
            }

            modelType = (int)WPFResourceLibrary.Shared.Model_Type.NONE;
            CmosParams = new InspCmosParams();
            TriggerParams = new InspTriggerParams();
            IllParams = new InspIllParams();
            OutputModes = new ArrayList();
            OutputModes.Add(new LogicalOutputMode(VisionToolLibrary5.OUTPUT_MODES.TOGGLE));
            OutputModes.Add(new LogicalOutputMode(VisionToolLibrary5.OUTPUT_MODES.BUSY_RDY));
            OutputModes.Add(new LogicalOutputMode(VisionToolLibrary5.OUTPUT_MODES.ERROR));
            FlagImageSaving = new InspImgSavingParams();
            OutputParams = new InspOutputParams[4];
            for(int i = 0; i < 4; i++) {
                OutputParams[i] = new InspOutputParams();
                OutputParams[i].ToolName = "OUTPUT" + (i + 1);
                OutputParams[i].AllowedModes = OutputModes;
            }

            ToolsPool = new ArrayList();

            // Bit param table
            BitParamsTable = new Dictionary<string, byte>();
            BitParamsTable.Add("inspName", 0x01);
            BitParamsTable.Add("inspLogicResult", 0x02);

            //String builder parameter list
            resultStringParameterList = new Dictionary<string, bool>();
            resultStringParameterList.Add("inspName", true);
            resultStringParameterList.Add("inspLogicResult", true);

            // Unlike the default constructor, resultString starts empty, and noReadStringEnabled
            // is true only for versions 4.0 and later.
            resultString = "";
            noReadString = "NO READ";
            if(InspVersion.CompareVersions(version, "4.0") >= 0) {
                this.noReadStringEnabled = true;
            }
            else {
                this.noReadStringEnabled = false;
            }
        } //SVSInspection
        #endregion

        #region PROPERTIES
        public int CurPartCounter {
            get { return PartCounter; }
            set { PartCounter = value; }
        }
        public int CurPartPassCounter {
            get { return PartPassCounter; }
            set { PartPassCounter = value; }
        }
        public int CurPartFailCounter {
            get { return PartFailCounter; }
            set { PartFailCounter = value; }
        }
        public double CurGrabTime {
            get { return GrabTime; }
            set { GrabTime = value; }
        }
        public double CurExecutionTime {
            get { return ExecutionTime; }
            set { ExecutionTime = value; }
        }
        public double CurOutputTime {
            get { return OutputTime; }
            set { OutputTime = value; }
        }
        public double CurWorstExecutionTime {
            get { return WorstExecutionTime; }
            set { WorstExecutionTime = value; }
        }
        /// <summary>
        /// Sum of the three phase times from the last fast result; for example 5 + 10 + 5 gives 20.
        /// </summary>
        public double TotalTime {
            get { return GrabTime + ExecutionTime + OutputTime; }
        }
        /// <summary>
        /// True only when ExecutionResult is exactly 0. The starting value -1 and any other status
        /// read as false.
        /// </summary>
        public bool CurExecutionResult {
            get { return (ExecutionResult == 0) ? true : false; }
        }
        /// <summary>
        /// Raw status, for callers that need the exact nonzero code.
        /// </summary>
        public int IntResult {
            get { return ExecutionResult; }
        }
        public char Semicolon {
            set {  semicolon = value; }
            get {  return semicolon; }
        }
        public bool Windowing {
            set { windowing = value; }
            get { return windowing; }
        }
        public int WindowX {
            set { windowX = value; }
            get { return windowX; }
        }
        public int WindowY {
            set { windowY = value; }
            get { return windowY; }
        }
        public int WindowWidth {
            set { windowW = value; }
            get { return windowW; }
        }
        public int WindowHeight {
            set { windowH = value; }
            get { return windowH; }
        }
        public bool DoubleBuffering {
            set { doubleBuffering = value; }
            get { return  doubleBuffering; }
        }
        /// <summary>
        /// The setter raises HWRev. Both loaders assign HWrev directly, so loading an inspection
        /// fires no HWRev event.
        /// </summary>
        public int HW_Revision {
            set {
                this.HWrev = value;
                ActivateInspectionEvent(new InspectionEventArgs(InspectionChanged.HWRev));
            }
            get { return HWrev; }
        }

    	/// <summary>
    	/// The setter raises InspName every time, even during a load; the loaders assign InspName
    	/// directly and skip it.
    	/// </summary>
    	public string InspectionName {
    		get {return InspName;}
    		set { InspName = value;
                  ActivateInspectionEvent(new InspectionEventArgs(InspectionChanged.InspName));}
    	}
        /// <summary>
        /// Swapping the object here changes what every stream and XML method compares against,
        /// because they all read the InspVersion field.
        /// </summary>
        public InspVersion InspectionVersion {
    		get {return InspVersion;}
    		set {InspVersion  = value;
                 ActivateInspectionEvent(new InspectionEventArgs(InspectionChanged.Version));}
    	}
        public int ModelType {
    		get {return modelType;}
    		set {modelType = value;
                ActivateInspectionEvent(new InspectionEventArgs(InspectionChanged.ModelType));}
    	}
        public InspCmosParams InspectionCmosParams {
    		get {return CmosParams;}
    		set {CmosParams = value;
                 ActivateInspectionEvent(new InspectionEventArgs(InspectionChanged.InspCmos));}
    	}
        public InspTriggerParams InspectionTriggerParams {
    		get {return TriggerParams;}
    		set {TriggerParams = value;
                 ActivateInspectionEvent(new InspectionEventArgs(InspectionChanged.InspTrigger));}
    	}
        public InspIllParams InspectionIlluminatorParams {
    		get {return IllParams;}
    		set {IllParams = value;
                 ActivateInspectionEvent(new InspectionEventArgs(InspectionChanged.InspIlluminators));}
    	}
        /// <summary>
        /// Equals here compares references, so assigning the same array only raises the event
        /// again. While _loadingInspection is set the event is suppressed.
        /// </summary>
        public InspOutputParams[] InspectionOutputParams {
    		get {return OutputParams;}
    		set {
                if(!OutputParams.Equals(value))
                    OutputParams = value;

                if(!_loadingInspection)
                    ActivateInspectionEvent(new InspectionEventArgs(InspectionChanged.Output));
    		}
    	}
        public ArrayList OUTPUTMODES {
            get { return OutputModes; }
        }
        /// <summary>
        /// Replacing the list does not update control, locator or logicaltool, nor the
        /// AllowedInputs references that earlier loads set to the old list.
        /// </summary>
        public ArrayList InspectionToolsPool {
            get { return ToolsPool; }
            set {
                ToolsPool = value;
                if(!_loadingInspection) {
                    ActivateInspectionEvent(new InspectionEventArgs(InspectionChanged.ToolsPoolList));
                }
            }
        }
        /// <summary>
        /// Live dictionary: changes made through it are what the next stream or XML save packs into
        /// included_params.
        /// </summary>
        public Dictionary<string, bool> ParamsList {
            get { return resultStringParameterList; }
        }

        /// <summary>
        /// Plain storage: no method here reads or builds it after construction, and setting it
        /// raises no event.
        /// </summary>
        public string ResultString {
            get {
                return resultString;
            }
            set {
                resultString = value;
            }
        }
        public string NoReadString {
            get {
                return noReadString;
            }
            set {
                noReadString = value;
            }
        }
        public bool NoReadStringEnabled {
            get {
                return this.noReadStringEnabled;
            }
            set {
                this.noReadStringEnabled = value;
            }
        }
        #endregion

        #region METHODS
        /// <summary>
        /// Method used to add an SVSTool in the pool
        /// </summary>
        /// <param name="tool">tool to be added</param>
        public void AddTool(SVSInspectionElement tool)
        {
            // Every element passed in is cast to LogicalTool, and its ToolType picks one of three
            // placements: locator, logical tool, or other tool.
            if (SVSToolFactory.IsLocator(((LogicalTool)tool).ToolType))
            {
                // Locators go to the end of the pool. Only the first one becomes the main locator,
                // but each newly added locator becomes the current control.
                ToolsPool.Add(tool);

                if (locator == null) //if there aren't any locator in the pool, set this tool as main locator
                {
                    LocatorInserted = true;
                    locator = (Tool)tool;
                }
                control = (Tool)tool;

            }
            else if (SVSToolFactory.IsLogicalTool(((LogicalTool)tool).ToolType))
            {
                // Logical tools go to the end and replace logicaltool, so with several logical
                // tools only the last one added is tracked.
                ToolsPool.Add(tool);
                logicaltool = (LogicalTool)tool;

            }
            else
            {
                // Other tools are inserted at the tracked logical tool's index, which pushes it
                // back one place. For example, pool [Loc, C1, Logic] plus C2 gives [Loc, C1, C2,
                // Logic]. With no logical tool, they are appended.
                if (logicaltool != null)
                    ToolsPool.Insert(ToolsPool.IndexOf(logicaltool), tool);
                else
                    ToolsPool.Add(tool);

                // Control tracks the most recently added non-logical tool, whether it was a
                // locator or not.
                control = (Tool)tool;
            }
            ((LogicalTool)tool).PreRunMode = this.FlagPreRunMode;

            // Each added tool takes the inspection's prerun flag before any listener sees it.
            // Per-tool events are skipped during a load because the loader raises one Loading
            // event at the end.
            if (!_loadingInspection)
                ActivateInspectionEvent(new InspectionEventArgs(InspectionChanged.ToolsPoolList));
        }

        /// <summary>
        /// Method used to remove an SVSTool from the tool pool
        /// </summary>
        /// <param name="tool">tool to be removed</param>
        public void RemoveTool(SVSInspectionElement tool)
        {
            // When a locator is removed, the main-locator slot is cleared if it held this tool.
            // Then every non-logical tool whose first input is the removed locator gets
            // ROIVisibleEnabled set back to true, so none of them stays hidden by a locator that
            // is gone.
            if (SVSToolFactory.IsLocator(((LogicalTool)tool).ToolType)) //check if the tool is a locator
            {
                if (ToolsPool.Contains(tool))
                {
                    if (locator != null && locator.Equals(tool)) // if the removed tool was the main locator
                    {
                        LocatorInserted = false;
                        locator = null;
                    }

                    // Search for tools under the removed locator's effect
                    foreach (SVSInspectionElement element in ToolsPool)
                    {
                        if (!SVSToolFactory.IsLogicalTool(((LogicalTool)element).ToolType)) //escludo le logiche
                        {
                            if (((LogicalTool)element).Inputs.Count > 0 && ((LogicalTool)element).Inputs[0].Equals(tool))
                            {
                                ((Tool)element).ROIVisibleEnabled = true; //just a patch
                            }
                        }
                    }
                }
            }

            // ArrayList.Remove does nothing when the tool is not in the pool, so the reference
            // clean-up below runs either way.
            ToolsPool.Remove(tool);

            // Clears whichever tracked reference pointed at the removed tool before the pool is
            // scanned for replacements.
            if (tool.Equals(control))
                control = null;
            else if (tool.Equals(logicaltool))
                logicaltool = null;

            // Refills an empty control or logicaltool from the first matching tools in pool order.
            // locator is not refilled here, so HasLocator stays false until AddTool sees another
            // locator while the slot is empty.
            foreach (LogicalTool item in ToolsPool)
            {

                if (SVSToolFactory.IsLocator(item.ToolType) && control == null) {
                    control = (Tool)item;    
                }
                else if (SVSToolFactory.IsControl(item.ToolType) && control == null) {
                    control = (Tool)item;    
                }
                else if (SVSToolFactory.IsLogicalTool(item.ToolType) && logicaltool == null)
                {
                    logicaltool = item;
                }
            }
            // Raised even during a load, unlike the event in AddTool.
            ActivateInspectionEvent(new InspectionEventArgs(InspectionChanged.ToolsPoolList));
        }

        /// <summary>
        /// Method used to remove all tools inserted
        /// </summary>
        public void RemoveAllTools()
        {
            // Clears the pool and every tracked reference. It also clears every output's inputs
            // and sets it to EXECUTION_STATUS, so no output keeps pointing at a removed tool.
            ToolsPool.Clear();
            LocatorInserted = false;
            control = null;
            logicaltool = null;
            locator = null;

            foreach (InspOutputParams output in OutputParams)
            {
                output.Inputs.Clear();
                output.Mode = VisionToolLibrary5.OUTPUT_MODES.EXECUTION_STATUS;
            }

            ActivateInspectionEvent(new InspectionEventArgs(InspectionChanged.ToolsPoolList));
        }

        /// <summary>
        /// Method used to get an SVSTool from a defined index in the tool pool
        /// </summary>
        public SVSInspectionElement GetToolAt(int index)
        {
            // Walks the pool's enumerator index steps forward and returns the same element
            // ToolsPool[index] would. index must be within 0..Count-1: past the end, or on an
            // empty pool, ArrayList's enumerator throws InvalidOperationException on Current.
            IEnumerator enumerator = ToolsPool.GetEnumerator();
            int myInt = 0;
            enumerator.MoveNext();
            SVSInspectionElement tool = (SVSInspectionElement)enumerator.Current;
            while (myInt != index)
            {
                enumerator.MoveNext();
                myInt++;
                tool = (SVSInspectionElement)enumerator.Current;
            }
            return tool;
        }

        /// <summary>
        /// property used to activate/deactivate the insp. prerun mode (getimage)
        /// </summary>
        public int PreRunMode {
            get { return FlagPreRunMode; }
            set
            {
                // The new value goes to every tool and every output, so they all run in the same
                // mode.
                FlagPreRunMode = value;

                foreach (LogicalTool item in ToolsPool)
                {
                    item.PreRunMode = value;
                }

                // Entering mode 1 zeroes all timing and part statistics, so Statistics and the
                // counters start fresh.
                if (FlagPreRunMode == 1) //azzero i conteggi
                {
                    WorstExecutionTime = 0;
                    GrabTime = 0;
                    ExecutionTime = 0;
                    OutputTime = 0;
                    PartCounter = 0;
                    PartFailCounter = 0;
                    PartPassCounter = 0;
                }

                foreach (InspOutputParams output in OutputParams)
                    output.PreRunMode = value;

                // ProdInsp is raised only after tools, outputs and counters are updated, so
                // listeners see a consistent state.
                ActivateInspectionEvent(new InspectionEventArgs(InspectionChanged.ProdInsp));
            }

        }

        /// <summary>
        /// property used to activate/deactivate the teach mode (tuning)
        /// </summary>
        public int TeachMode {
            set
            {
                // Raises TeachMode every time, including during XML loading, which sets teach mode
                // through this property.
                FlagTeachMode = value;
                ActivateInspectionEvent(new InspectionEventArgs(InspectionChanged.TeachMode));
            }
            get { return FlagTeachMode; }
        }

        /// <summary>
        /// property used to set the image saving mode
        /// </summary>
        public InspImgSavingParams ImageSavingMode {
            get { return FlagImageSaving; }
            set
            {
                FlagImageSaving = value;
                ActivateInspectionEvent(new InspectionEventArgs(InspectionChanged.InspImageSaving));
            }
        }

        /// <summary>
        /// property used to set the results send mode
        /// </summary>
        public int ResultsMode {
            get { return FlagResultsMode; }
            set
            {
                // Raises ResultsMode. The 2.x stream reader and LoadXmlInspectionParams_30 go
                // through this setter, while readInspectionParams_30 writes the field directly
                // without an event.
                FlagResultsMode = value;
                ActivateInspectionEvent(new InspectionEventArgs(InspectionChanged.ResultsMode));
            }
        }

        /// <summary>
        /// Return if the inspection have a locator
        /// </summary>
        public bool HasLocator
        {
            // Reflects only the main locator slot that AddTool fills and RemoveTool or
            // RemoveAllTools clear.
            get { return LocatorInserted; }
        }

        /// <summary>
        /// Property used to pass the inspection timeout value for multicast sent
        /// </summary>
        public int TimeoutValue
        {
            set
            {
                // Stored without any range check; the 3.0 and later stream layouts write the value
                // as it stands.
                InspTimeoutValue = value;
            }
            get { return InspTimeoutValue; }
        }

        /// <summary>
        /// Property used to obtain the flags that are adjustable
        /// </summary>
        public String[] AdjustableFlags
        {
            get
            {
                // Always an empty array. Callers read and set individual flags by field name with
                // GetAdjustableFlag and SetAdjustableFlag.
                return new String[0];
            }
        }

        /// <summary>
        /// Method used to set one flag adjustable
        /// </summary>
        public void SetAdjustableFlag(String flagName, Boolean value)
        {
            // Finds the flag by exact field name among the instance fields of the runtime type,
            // public or not, for example "Windowing_Adjustable". An unknown name leaves fieldInfo
            // null and the next line throws. A value the field's type cannot hold makes SetValue
            // throw ArgumentException. No change event is raised.
            Type type = this.GetType();
            FieldInfo fieldInfo = type.GetField(flagName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            fieldInfo.SetValue(this, value);
        }

        /// <summary>
        /// Method used to get one flag adjustable by the flag name 
        /// </summary>
        public Boolean GetAdjustableFlag(String flagName)
        {
            // Same lookup as SetAdjustableFlag. The cast requires the field to hold a bool, and an
            // unknown name throws NullReferenceException.
            Type type = this.GetType();
            FieldInfo fieldInfo = type.GetField(flagName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            return ((Boolean)fieldInfo.GetValue(this));
        }


        /// <summary>
        /// Method used to check whether a version is a known Vision Script version
        /// </summary>
        private bool IsKnownVersion(string version)
        {
            // Exact, case-sensitive match against the eight supported strings, with no numeric
            // parsing, so "2.10" or "4" are rejected.
            if(version.Equals("1.0")
                            || version.Equals("1.2")
                            || version.Equals("2.0")
                            || version.Equals("2.1")
                            || version.Equals("2.2")
                            || version.Equals("3.0") 
                            || version.Equals("4.0")
                            || version.Equals("5.0"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Method used to compute CRC-32 a sequence of byte of the given length
        /// </summary>
        /// <param name="buffer">Buffer of byte to be processed</param>
        /// <param name="offset">Starting point in the buffer to be processed</param>
        /// <param name="len">Length of the sequence to process</param>
        private Int64 CreateCrc32(byte[] buffer, int offset, int len) {
            // Computes the standard CRC-32 over buffer[offset, offset+len) with a fresh
            // SharpZipLib Crc32. The ArraySegment constructor throws if that range does not fit
            // inside the buffer.
            CrcManager = new ICSharpCode.SharpZipLib.Checksum.Crc32();
            CrcManager.Update(new ArraySegment<byte>(buffer, offset, len));

            return CrcManager.Value;
        }

        /// <summary>
        /// Method used to create an SVSTool of the specified type and load its parameters from xml
        /// </summary>
        /// <param name="toolType">Type of the SVS to create</param>
        /// <param name="toolNode">Xml node associated to the SVSTool</param>
        /// <param name="version">SVS version</param>
        private bool LoadToolFromXml(ToolType toolType,
                                    XmlElement toolNode,
                                    string version)
        {
            // Create an SVStool
            SVSInspectionElement element = SVSToolFactory.CreateSVSTool(toolType);

            // Text mode follows the inspection's own version rather than the version argument: up
            // to 1.2 the tool is ASCII-only. Both loaders set InspVersion before reading tools, so
            // the two versions agree on those paths.
            if(InspVersion.CompareVersions(
                this.InspectionVersion.ToString(),
                "1.2") <= 0) {
                ((LogicalTool)element).ASCIIOnly = true;
            }
            else {
                ((LogicalTool)element).ASCIIOnly = false;
            }

            // Set tool parameters
            if(!element.SetParamsFromXmlNode(ref toolNode, version))
                throw new SVSException("Error in tool.SetParamsFromXmlNode ("
                        + VisionToolLibrary5.Utils.ToolName.GetToolName(((LogicalTool)element).ToolType)
                        + "tool, version "
                        + version
                        + ")");

            // Add tool to the tools pool
            AddTool(element);

            // Failures end in an exception, so callers only ever see true.
            return true;
        }

        /// <summary>
        /// Method used to create an SVSTool of the specified type and load its parameters from byte stream
        /// </summary>
        /// <param name="toolType">Type of the SVS to create</param>
        /// <param name="stream">Bytestream of the inspection</param>
        /// <param name="offset">Offset in the bytestream</param>
        /// <param name="version">SVS version</param>
        private bool LoadToolFromStream(int toolType,
                                        ref byte[] stream,
                                        ref int offset,
                                        string version)
        {
            // Create an SVStool
            SVSInspectionElement element = SVSToolFactory.CreateSVSTool(toolType);

            // Same ASCII-only rule as the XML path. SetParamsFromStream advances offset through
            // the whole tool record, leaving it at the next record.
            if(InspVersion.CompareVersions(
                this.InspectionVersion.ToString(),
                "1.2") <= 0) {
                ((LogicalTool)element).ASCIIOnly = true;
            }
            else {
                ((LogicalTool)element).ASCIIOnly = false;
            }

            // Set tool parameters
            if(!element.SetParamsFromStream(ref stream, ref offset, version))
                throw new SVSException("Error in tool.SetParamsFromStream ("
                        + VisionToolLibrary5.Utils.ToolName.GetToolName(((LogicalTool)element).ToolType)
                        + "tool, version "
                        + version
                        + ")");

            // Add tool to the tools pool
            AddTool(element);

            return true;
        }

        /// <summary>
        /// Method used to initialize SVS parameters to default values
        /// </summary>
        private void InitializeDefaultParams() {
            // Resets the name, version, parameter blocks and outputs, and clears the pool without
            // raising an event. It leaves the flags, image saving, results mode, semicolon,
            // shapes, windowing flags, model type and counters as they were, so a load keeps the
            // earlier values wherever the source omits them.
            InspName = "DataVS2Inspection";
            InspVersion.InitializeDefaultParams();
            CmosParams.InitializeDefaultParams();
            TriggerParams.InitializeDefaultParams();
            IllParams.InitializeDefaultParams();
            foreach(InspOutputParams item in OutputParams) {
                item.InitializeDefaultParams();
            }
            windowX = 0;
            windowY = 0;
            // The window size follows the freshly reset CmosParams.FrameResolution: 0 gives
            // 640x480, 1 gives 320x240, 2 gives 160x120, and any other value 640x480. The origin
            // is reset to 0,0.
            switch (CmosParams.FrameResolution) {
                case 0: windowW = 640; windowH = 480; break;
                case 1: windowW = 320; windowH = 240; break;
                case 2: windowW = 160; windowH = 120; break;
                default: windowW = 640; windowH = 480; break;
            }

            ToolsPool.Clear();
            LocatorInserted = false;
            control = null;
            logicaltool = null;
            locator = null;
        } //InitializeDefaultParams
  
        /// <summary>
        /// Method used to compute Byte Stream dimension for a specific version
        /// </summary>
        private int GetBytestreamDimension(string version) {

            // Returns the byte count the writer emits for a version: fixed parts plus each tool's
            // GetToolDim. This size becomes the output array's length, so a field added to a
            // writer must be counted here too. A version that fits no branch, such as "3.5",
            // returns 0.
            int size = 0;

            // Versions 1.0 and 1.2 count the name in ASCII bytes; the other terms are fixed byte
            // counts of the parts written before the tools.
            if(InspVersion.CompareVersions(
                version, "1.2") <= 0) {
                int fixedInspectionDim = 14+
                                         System.Text.Encoding.ASCII.GetBytes(this.InspName).Length+// Inspection name
                                         4+
                                         1+
                                         9+
                                         10+
                                         2+
                                         33+
                                         1+
                                         1+
                                         1+
                                         1;

                int dyn_size = 0;
                int tNum = 0;
                // Tool sizes are added in pool order. The console line logs each size, which calls
                // GetToolDim a second time.
                foreach (SVSInspectionElement tool in ToolsPool) {
                        
                    dyn_size += tool.GetToolDim(version);
                    System.Console.WriteLine ("***** Dimensione tool " + tNum.ToString () + " (" + ((LogicalTool)tool).ToolName + "): "+ tool.GetToolDim(version));
                    tNum++;
                }

                size = fixedInspectionDim + dyn_size;
            }
            else if (InspVersion.CompareVersions(version, "2.0") == 0) {
                // Version 2.0 is one byte longer than the 1.x layout and still counts the name in
                // ASCII.
                int fixedInspectionDim = 14+
                                         System.Text.Encoding.ASCII.GetBytes(this.InspName).Length+// Inspection name
                                         4+
                                         1+
                                         9+
                                         10+
                                         2+
                                         33+
                                         1+
                                         1+
                                         1+
                                         1+
                                         1;

                int dyn_size = 0;
                int tNum = 0;
                foreach (SVSInspectionElement tool in ToolsPool) {
                        
                    dyn_size += tool.GetToolDim(version);
                    System.Console.WriteLine ("***** Dimensione tool " + tNum.ToString () + " (" + ((LogicalTool)tool).ToolName + "): "+ tool.GetToolDim(version));
                    tNum++;
                }

                size = fixedInspectionDim + dyn_size;
            }
            else if(InspVersion.CompareVersions(
                version, "2.2") <= 0) {
                // Versions 2.1 and 2.2 count the name in UTF-8 bytes, so a non-ASCII character
                // adds more than one byte: "Ab" counts 2, while "è" alone also counts 2.
                int fixedInspectionDim = 15+
                                         System.Text.Encoding.UTF8.GetBytes(this.InspName).Length+// Inspection name
                                         4+
                                         1+
                                         9+
                                         10+
                                         2+
                                         57+
                                         1+
                                         1+
                                         1+
                                         5+
                                         1;

                int dyn_size = 0;
                int tNum = 0;
                foreach (SVSInspectionElement tool in ToolsPool) {
                        
                    dyn_size += tool.GetToolDim(version);
                    System.Console.WriteLine ("***** Dimensione tool " + tNum.ToString () + " (" + ((LogicalTool)tool).ToolName + "): "+ tool.GetToolDim(version));
                    tNum++;
                }

                size = fixedInspectionDim + dyn_size;
            }
            else if(InspVersion.CompareVersions(
                version, "3.0") == 0) {
                // From 3.0 the parameter blocks report their own sizes through GetDim. The outputs
                // count as four times the first output's size, so all four outputs must have the
                // same size for the version.
                int fixedInspectionDim = 15+
                                         System.Text.Encoding.UTF8.GetBytes(this.InspName).Length+// Inspection name
                                         4+
                                         1+
                                         CmosParams.GetDim(version)+
                                         TriggerParams.GetDim(version)+
                                         IllParams.GetDim(version)+
                                         4*OutputParams[0].GetDim(version)+// Output 1, 2, 3, 4
                                         2+
                                         2+
                                         ImageSavingMode.GetDim(version)+//Image saving 
                                         2+2+5+2+5+5+5+5+2+1+
                                         2+2+2+2+2+2+
                                         5+5+5+5+5+5+5+5+5+5+
                                         2+
                                         4;
                int dyn_size = 0;
                int tNum = 0;
                foreach (SVSInspectionElement tool in ToolsPool) {
                        
                    dyn_size += tool.GetToolDim(version);
                    System.Console.WriteLine ("***** Dimensione tool " + tNum.ToString () + " (" + ((LogicalTool)tool).ToolName + "): "+ tool.GetToolDim(version));
                    tNum++;
                }

                size = fixedInspectionDim + dyn_size;
            }
            else if(InspVersion.CompareVersions(
                version, "4.0") >= 0) {
                // 4.0 and later use the 3.0 layout plus the no-read string's UTF-8 bytes and
                // further fixed bytes.
                int fixedInspectionDim = 15+
                                         System.Text.Encoding.UTF8.GetBytes(this.InspName).Length+// Inspection name
                                         4+
                                         1+
                                         CmosParams.GetDim(version)+
                                         TriggerParams.GetDim(version)+
                                         IllParams.GetDim(version)+
                                         4*OutputParams[0].GetDim(version)+// Output 1, 2, 3, 4
                                         2+
                                         2+
                                         ImageSavingMode.GetDim(version)+//Image saving 
                                         2+2+5+2+5+5+5+5+2+1+
                                         2+2+2+2+2+2+
                                         5+5+5+5+5+5+5+5+5+5+
                                         2+
                                         4+
                                         System.Text.Encoding.UTF8.GetBytes(this.noReadString).Length + //noReadString
                                         4+
                                         1;
                int dyn_size = 0;
                int tNum = 0;
                foreach (SVSInspectionElement tool in ToolsPool) {
                        
                    dyn_size += tool.GetToolDim(version);
                    System.Console.WriteLine ("***** Dimensione tool " + tNum.ToString () + " (" + ((LogicalTool)tool).ToolName + "): "+ tool.GetToolDim(version));
                    tNum++;
                }

                size = fixedInspectionDim + dyn_size;
            }
            return size;
        } //GetBytestreamDimension

        /// <summary>
        /// Method used to obtain SVS inspection as a byte stream
        /// </summary>
        public byte[] GetSVSInspectionAsStream(string desiredVersion) {
            // Every part the writer needs must exist. A null part stops the build before the pool
            // is sorted or the version is changed.
            if(InspName == null 
                        || InspectionVersion == null
                        || CmosParams == null 
                        || TriggerParams == null 
                        || IllParams == null
                        || OutputParams == null
                        || ToolsPool == null) 
                throw new SVSException("Null element");

            // Tools are written in CompareToolLevel order, and the sort reorders the live pool
            // too.
            if(ToolsPool != null)
                ToolsPool.Sort(new CompareToolLevel());

            // Take off of stream the minor if conversion is required
            string version = InspectionVersion.ToString();

            // The current version was saved just above. InspVersion now switches to
            // desiredVersion, so InspVersion.GetParamsAsStream writes the target version, and it
            // is switched back before returning.
            string[] VersionArray = desiredVersion.Split('.');
            if(VersionArray.Length >= 2) {
                InspectionVersion.MinVersion = Convert.ToByte(VersionArray[1]);
                InspectionVersion.MaxVersion = Convert.ToByte(VersionArray[0]);
            }


            // Compute inspection dimension (chk+ver+name+cmos+trig+ill+out+tools) in bytes
            INSPECTIONDIM = GetBytestreamDimension(desiredVersion);
            System.Console.WriteLine ("********** SvSInspection -> INSPECTIONDIM = " + INSPECTIONDIM );
            // The array length comes from GetBytestreamDimension, so it must cover every byte the
            // writers below emit. A new zero-filled array is made on each call.
            ByteStream = new byte[INSPECTIONDIM];

            // Prepare stream
            for(int j=0; j<INSPECTIONDIM; j++)
                ByteStream[j] = 0;
            // The header starts at 0: four magic bytes, then four 0xFF bytes at CRC32OFFSET, then
            // the length at TOTLENOFFSET.
            ByteStreamOffset = 0;

            // Insert Magic Number
            ByteStream[ByteStreamOffset++] = MAGICNUMBER[0];
            ByteStream[ByteStreamOffset++] = MAGICNUMBER[1];
            ByteStream[ByteStreamOffset++] = MAGICNUMBER[2];
            ByteStream[ByteStreamOffset++] = MAGICNUMBER[3];

            // Insert nope8 (fixed value)
            ByteStream[ByteStreamOffset++] = (byte)0xFF;
            // These four bytes are replaced by the CRC at the end. The CRC is computed only from
            // offset 8 onward, so their value here does not affect it.
            ByteStream[ByteStreamOffset++] = (byte)0xFF;
            ByteStream[ByteStreamOffset++] = (byte)0xFF;
            ByteStream[ByteStreamOffset++] = (byte)0xFF;

            // Insert inspectionDim (dummy value)
            if(!ByteStreamUtilities.WriteInt32LI(INSPECTIONDIM, 
                                                 ref ByteStream,
                                                 ref ByteStreamOffset))
                throw new SVSException("Error writing dummyLen");
            
            // Get version as stream
            if(!InspVersion.GetParamsAsStream(ref ByteStream, 
                                              ref ByteStreamOffset))
                throw new SVSException("Error in InspVersion.GetParamsAsStream");

            // The model type byte exists only from 2.1 and Name_Adjustable only from 3.0. The
            // stream loader applies the same thresholds, so writer and reader stay aligned.
            if(InspVersion.CompareVersions(desiredVersion, "2.1") >= 0)
                ByteStream[ByteStreamOffset++] = Convert.ToByte(modelType);

            if(InspVersion.CompareVersions(desiredVersion, "3.0") >= 0)
            {
                if(!ByteStreamUtilities.BSWrite(Name_Adjustable, 
                                                 ref ByteStream,
                                                 ref ByteStreamOffset))
                    throw new SVSException("Error writing Name_Adjustable");
            }
            // Get inspection name as stream
            if(!ByteStreamUtilities.WriteString(InspName, 
                                                ref ByteStream, 
                                                ref ByteStreamOffset,
                                                desiredVersion))
                throw new SVSException("Error writing InspName");

            // Get pcam as stream
            if(!CmosParams.GetParamsAsStream(   ref ByteStream, 
                                                ref ByteStreamOffset,
                                                desiredVersion))
                throw new SVSException("Error in CmosParams.GetParamsAsStream");

            // Get tcam as stream
            if(!TriggerParams.GetParamsAsStream(   ref ByteStream, 
                                                ref ByteStreamOffset,
                                                desiredVersion))
                throw new SVSException("Error in TriggerParams.GetParamsAsStream");

            // Get icam as stream
            if(!IllParams.GetParamsAsStream(    ref ByteStream, 
                                                ref ByteStreamOffset,
                                                desiredVersion))
                throw new SVSException("Error in IllParams.GetParamsAsStream");
            
            // Get outcam as stream
            int i = 0;
            // The fourth output is written only for 3.0 and later. For older targets i reaches 3,
            // and that output is skipped, so the stream holds three outputs.
            foreach (InspOutputParams output in OutputParams)
            {
                if(i < 3 || InspVersion.CompareVersions(desiredVersion, "3.0") >= 0)
                {
                    if(!output.GetParamsAsStream(ref ByteStream,
                                             ref ByteStreamOffset,
                                             desiredVersion))
                        throw new SVSException("Error in output.GetParamsAsStream (output " + i + ")");
                }
                i++;
            }
            
            // Exactly one flag-block writer is picked: below 3.0, exactly 3.0, or 4.0 and later. A
            // version between 3.0 and 4.0 matches none, leaves res false and throws.
            bool res = false;
            if(InspVersion.CompareVersions(
                desiredVersion, "3.0") < 0) {
                res = writeInspectionParams_21( ref ByteStream,
                                                ref ByteStreamOffset,
                                                desiredVersion);
            }
            else if(InspVersion.CompareVersions(
                desiredVersion, "3.0") == 0) {
                res = writeInspectionParams_30 (ref ByteStream,
                                                ref ByteStreamOffset,
                                                desiredVersion);
            }
            else if(InspVersion.CompareVersions(
                desiredVersion, "4.0") >= 0) {
                res = writeInspectionParams_40 (ref ByteStream,
                                                ref ByteStreamOffset,
                                                desiredVersion);
            }
            if(!res)
                throw new SVSException("Error in writeInspectionParams (Version " + desiredVersion + ")");

            // Get number of tools and tools pool as stream
            byte toolNum = Convert.ToByte(ToolsPool.Count);
            // The tool count is one byte, so Convert.ToByte on the line above throws
            // OverflowException with more than 255 tools.
            ByteStream[ByteStreamOffset++] = toolNum;
            // Tools append their records in sorted pool order. The loader expects each record to
            // start with a four-byte length and a one-byte type.
            foreach (SVSInspectionElement tool in ToolsPool) {
                System.Console.WriteLine ("***** " + ((LogicalTool)tool).ToolName + " *****");
                if(!tool.GetParamsAsStream(         ref ByteStream, 
                                                    ref ByteStreamOffset,
                                                    desiredVersion))
                    throw new SVSException("Error in tool.GetParamsAsStream ("
                                + VisionToolLibrary5.Utils.ToolName.GetToolName(((LogicalTool)tool).ToolType)
                                + "tool, version "
                                + desiredVersion
                                + ")");

            }			

            // Insert inspectionDim
            inspectionDim = ByteStreamOffset - TOTLENOFFSET;
            // The length counts from TOTLENOFFSET to the last written byte. For example, if
            // writing ends at offset 500, inspectionDim is 492 and is stored at bytes 8 to 11.
            ByteStreamOffset = TOTLENOFFSET;
            if(!ByteStreamUtilities.WriteInt32LI(inspectionDim, 
                                                 ref ByteStream,
                                                 ref ByteStreamOffset))
                throw new SVSException("Error writing inspectionDim");

            // Insert checksum
            long _crc = CreateCrc32(ByteStream, TOTLENOFFSET, inspectionDim);
            // The CRC covers those same 492 bytes starting at offset 8, including the length field
            // written just before, so the length must be written before the CRC is computed.
            ByteStreamOffset = CRC32OFFSET;
            if(!ByteStreamUtilities.WriteCRC32LI(_crc, 
                                                 ref ByteStream,
                                                 ref ByteStreamOffset))
                throw new SVSException("Error writing crc");

            // Restore the original version
            VersionArray = version.Split('.');
            // Puts back the version saved at the start, so the in-memory inspection keeps its own
            // version after exporting to another one.
            if(VersionArray.Length >= 2) {
                InspectionVersion.MinVersion = Convert.ToByte(VersionArray[1]);
                InspectionVersion.MaxVersion = Convert.ToByte(VersionArray[0]);
            }
            
            // The returned array has GetBytestreamDimension's length. The header's length field
            // tells readers how many bytes from offset 8 belong to the inspection.
            return ByteStream;
        } //GetSVSInspectionAsStream

        /// <summary>
        /// Method used to write inspection-specific parameters in SVS stream up to version 2.1
        /// </summary>
        private bool writeInspectionParams_21( ref byte[] ByteStream,
                                               ref int ByteStreamOffset,
                                               string desiredVersion) {
            // Insert preRun flag byte
            ByteStream[ByteStreamOffset++] = Convert.ToByte(FlagPreRunMode);

            // Insert teachMode flag byte
            ByteStream[ByteStreamOffset++] = Convert.ToByte(FlagTeachMode);
            
            // Get image save params as stream
            FlagImageSaving.GetParamsAsStream(  ref ByteStream, 
                                                ref ByteStreamOffset,
                                                desiredVersion);

            // Get inspection timeout and type as stream
            if(InspVersion.CompareVersions(
                desiredVersion, "2.1") >= 0) {
                // From 2.1 the timeout follows a ParamsTable type byte for INT;
                // readInspectionParams_21 checks that byte before reading the four-byte value.
                ByteStream[ByteStreamOffset++] = ParamsTable.GetByte("INT");
                if(!ByteStreamUtilities.WriteInt32LI(InspTimeoutValue, 
                                                        ref ByteStream,
                                                        ref ByteStreamOffset))
                    throw new SVSException("Error writing timeout");
            }

            //Get teach mode as stream
            if(InspVersion.CompareVersions(desiredVersion, "2.0") == 0) {
                // Version 2.0 writes the teach-mode byte a second time here. The 2.0 reader reads
                // both, and the second value replaces the first.
                byte teachMode = Convert.ToByte(FlagTeachMode);
                ByteStream[ByteStreamOffset++] = teachMode;
            }

            //Get results mode as stream
            if(InspVersion.CompareVersions(desiredVersion, "3.0") >= 0) {

                byte resultsMode = Convert.ToByte(FlagResultsMode);
                ByteStream[ByteStreamOffset++] = resultsMode;

                byte semicolon = Convert.ToByte(Semicolon);
                ByteStream[ByteStreamOffset++] = semicolon;
            }

            return true;
        } //writeInspectionParams_21

        /// <summary>
        /// Method used to write inspection-specific parameters in SVS stream in version 3.0
        /// </summary>
        private bool writeInspectionParams_30( ref byte[] ByteStream,
                                               ref int ByteStreamOffset,
                                               string version) {

            // PreRunMode flag
            if(!ByteStreamUtilities.BSWrite(Convert.ToByte(FlagPreRunMode), 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error writing FlagPreRunMode");

            //TeachMode_Adjustable
            if(!ByteStreamUtilities.BSWrite(TeachMode_Adjustable, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error writing TeachMode_Adjustable");

            // TeachMode flag
            if(!ByteStreamUtilities.BSWrite(Convert.ToByte(FlagTeachMode), 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error writing FlagTeachMode");

            // Get image save params as stream
            FlagImageSaving.GetParamsAsStream(  ref ByteStream, 
                                                ref ByteStreamOffset,
                                                version);

            // Get inspection timeout and type as stream
            if(!ByteStreamUtilities.BSWrite(InspTimeoutValue, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error writing InspTimeoutValue");

            //ResultsMode_Adjustable
            if(!ByteStreamUtilities.BSWrite(ResultsMode_Adjustable, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error writing ResultsMode_Adjustable");

            // ResultsMode
            if(!ByteStreamUtilities.BSWrite(Convert.ToByte(FlagResultsMode), 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error writing FlagResultsMode");

            //Semicolon_Adjustable
            if(!ByteStreamUtilities.BSWrite(semicolon_Adjustable, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error writing semicolon_Adjustable");

            // Semicolon point
            if(!ByteStreamUtilities.BSWrite(semicolon, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error writing semicolon");

            // ShapeTog
            if(!ByteStreamUtilities.BSWrite((int)((LogicalOutputMode)OutputModes[0]).TopLeftX, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error writing toggle shape x");

            // Shapes are cast to int before writing, so any fraction in TopLeftX or TopLeftY is
            // dropped. The order toggle, busy-ready, error follows OutputModes indexes 0, 1, 2 and
            // must match readInspectionParams_30.
            if(!ByteStreamUtilities.BSWrite((int)((LogicalOutputMode)OutputModes[0]).TopLeftY, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error writing toggle shape y");

            // ShapeBusy-Ready
            if(!ByteStreamUtilities.BSWrite((int)((LogicalOutputMode)OutputModes[1]).TopLeftX, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error writing busy-ready shape x");

            if(!ByteStreamUtilities.BSWrite((int)((LogicalOutputMode)OutputModes[1]).TopLeftY, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error writing busy-ready shape y");

            // ShapeError
            if(!ByteStreamUtilities.BSWrite((int)((LogicalOutputMode)OutputModes[2]).TopLeftX, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error writing error shape x");

            if(!ByteStreamUtilities.BSWrite((int)((LogicalOutputMode)OutputModes[2]).TopLeftY, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error writing error shape y");

            // ShapeTrigOver
            if(!ByteStreamUtilities.BSWrite(0, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error writing trigger overrun shape x");

            // The trigger-overrun and delay-overrun shapes are always written as 0. The 3.0 reader
            // reads and discards them, so their four int slots stay in the layout.
            if(!ByteStreamUtilities.BSWrite(0, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error writing trigger overrun shape y");

            // ShapeOutOver
            if(!ByteStreamUtilities.BSWrite(0, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error writing delay overrun shape x");
            
            if(!ByteStreamUtilities.BSWrite(0, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error writing delay overrun shape y");

            //Windowing_Adjustable
            if(!ByteStreamUtilities.BSWrite(Windowing_Adjustable, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error writing Windowing_Adjustable");

            // Windowing
            if(!ByteStreamUtilities.BSWrite(windowing,
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error writing windowing");

            // WindowingX
            if(!ByteStreamUtilities.BSWrite(windowX, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error writing windowX");

            // WindowingY
            if(!ByteStreamUtilities.BSWrite(windowY, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error writing windowY");

            // WindowingW
            if(!ByteStreamUtilities.BSWrite(windowW, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error writing windowW");

            // WindowingH
            if(!ByteStreamUtilities.BSWrite(windowH, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error writing windowH");

            //Doublebuffering_Adjustable
            if(!ByteStreamUtilities.BSWrite(DoubleBuffering_Adjustable, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error writing DoubleBuffering_Adjustable");

            // Doublebuffering
            if(!ByteStreamUtilities.BSWrite(doubleBuffering, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error writing doubleBuffering");

            //HW rev
            if(!ByteStreamUtilities.BSWrite(Convert.ToByte(HWrev), 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error writing HWrev");

            //IncludedParams_Adjustable
            if(!ByteStreamUtilities.BSWrite(IncludedParams_Adjustable, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error writing IncludedParams_Adjustable");

            //included params
            if(!ByteStreamUtilities.BSWrite(GetBitMaskFromParamsList(), 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error writing includedParams");

            // readInspectionParams_30 mirrors this field order one to one. Inserting or moving a
            // field needs the same change there and in GetBytestreamDimension's 3.0 and 4.0 sums.
            return true;
        }

        /// <summary>
        /// Method used to write inspection-specific parameters in SVS stream in version 4.0
        /// </summary>
        private bool writeInspectionParams_40( ref byte[] ByteStream,
                                               ref int ByteStreamOffset,
                                               string version) {
            // The 4.0 layout is the whole 3.0 block followed by the no-read string.
            // readInspectionParams_40 reads them in the same order.
            if(!writeInspectionParams_30( ref ByteStream,
                                                        ref ByteStreamOffset,
                                                        version))
                throw new SVSException("Error in writeInspectionParams_30");

            if(!ByteStreamUtilities.WriteString(NoReadString, 
                                                ref ByteStream, 
                                                ref ByteStreamOffset,
                                                version))
                throw new SVSException("Error in WriteString NoReadString");

            return true;
        }

        /// <summary>
        /// Method used to load SVS from a byte stream
        /// </summary>
        public void LoadSVSInspectionFromStream(byte[] stream) {
            // Checks that the target parts exist before anything is reset.
            if(InspName == null 
                            || InspectionVersion == null
                            || CmosParams == null 
                            || TriggerParams == null 
                            || IllParams == null
                            || ToolsPool == null) 
                throw new SVSException("Null element");

            // From here until the end no per-tool or output events fire. InitializeDefaultParams
            // then clears the pool and parameter blocks, so the stream fully replaces them.
            _loadingInspection = true;
            InitializeDefaultParams();

            // Prepare parsing pointers
            ByteStream = stream;
            // The caller's array is parsed in place, and the instance keeps a reference to it in
            // ByteStream.
            ByteStreamOffset = 0;
            
            // Read Magic Number
            int actualMagicNumber = 0;
            // The first four bytes must equal MAGICNUMBER, or loading stops before any other field
            // is read.
            if(!ByteStreamUtilities.ReadInt32BI(out actualMagicNumber, 
                                                   ref ByteStream,
                                                   ref ByteStreamOffset))
                throw new SVSException("Error reading magicNumber");
            
            if(actualMagicNumber != BitConverter.ToInt32(MAGICNUMBER, 0))
                throw new SVSException("Error converting magicNumber");

            // Read crc32
            Int64 actualcrc32 = 0;
            // The CRC at offset 4 and the length at offset 8 follow, the same header
            // GetSVSInspectionAsStream writes.
            if(!ByteStreamUtilities.ReadCRC32LI(out actualcrc32,
                                                     ref ByteStream,
                                                     ref ByteStreamOffset))
                throw new SVSException("Error reading crc32");

            // Read inspectionLen
            inspectionDim = 0;
            if(!ByteStreamUtilities.ReadInt32LI( out inspectionDim,
                                                    ref ByteStream,
                                                    ref ByteStreamOffset))
                throw new SVSException("Error reading inspectionDim");

            // A local TOTLENOFFSET of 4 steps back from the cursor, now at 12, to the length field
            // at 8, the same start the writer used. For example, with inspectionDim 492 the CRC is
            // checked over bytes 8 to 499.
            int TOTLENOFFSET = 4;
            int startOffset = ByteStreamOffset - TOTLENOFFSET;

            // Rejects a negative length or one that runs past the end of the array before any
            // bytes are checksummed.
            if(inspectionDim < 0 || inspectionDim > ByteStream.Length - startOffset)
                throw new SVSException("Error reading inspectionDim");


            // Check crc32
            if(actualcrc32 != CreateCrc32(ByteStream, startOffset, inspectionDim))
                throw new SVSException("Error checking crc32");

            // Get version
            if(!InspVersion.SetParamsFromStream(ref ByteStream, 
                                                ref ByteStreamOffset))
                throw new SVSException("LoadSVSInspectionFromStream: error in InspVersion.SetParamsFromStream");
            
            // The version read from the stream drives every layout choice below, and an unknown
            // version stops the load here.
            string version = InspVersion.ToString();
            if(!IsKnownVersion(version))
                throw new SVSException("Unknown version");

            //Get model type
            if(InspVersion.CompareVersions(version, "2.1") >= 0)
                modelType = Convert.ToInt32(ByteStream[ByteStreamOffset++]);

            //Name_Adjutable
            if(InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                // The Name_Adjustable byte exists only from 3.0, matching the writer's threshold.
                if(!ByteStreamUtilities.BSRead(  out Name_Adjustable,
                                                 ref ByteStream,
                                                 ref ByteStreamOffset))
                    throw new SVSException("Error reading Name_Adjustable");
            }
            //Get inspection name
            if(!ByteStreamUtilities.ReadString( out InspName,
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading InspName");
        
            // Get pcam
            if(!CmosParams.SetParamsFromStream( ref ByteStream,
                                                ref ByteStreamOffset,
                                                version))
                throw new SVSException("Error in CmosParams.SetParamsFromStream");

            // Get tcam
            if(!TriggerParams.SetParamsFromStream(  ref ByteStream,
                                                ref ByteStreamOffset,
                                                version))
                throw new SVSException("Error in TriggerParams.SetParamsFromStream");

            // Get icam
            if(!IllParams.SetParamsFromStream(   ref ByteStream,
                                                ref ByteStreamOffset,
                                                version))
                throw new SVSException("Error in IllParams.SetParamsFromStream");

            // Get outcam
            int i = 0;
            // Three outputs before 3.0 and four from 3.0; for older streams the fourth keeps its
            // reset defaults.
            foreach (InspOutputParams output in OutputParams)
            {
                if(i < 3 || InspVersion.CompareVersions(version, "3.0") >= 0)
                {
                    if(!output.SetParamsFromStream(ref ByteStream,
                                                   ref ByteStreamOffset,
                                                   version))
                        throw new SVSException("Error in output.SetParamsFromStream (output " + i + ")");
                }
                i++;
            }

            // Read inspection params
            bool res = false;
            // Same three-way choice as the writer. A version with no matching reader leaves res
            // false, and the load throws.
            if(InspVersion.CompareVersions(
                version, "3.0") < 0) {
                res = readInspectionParams_21(  ref ByteStream,
                                                ref ByteStreamOffset,
                                                version);
            }
            else if(InspVersion.CompareVersions(
                version, "3.0") == 0) {
                res = readInspectionParams_30 ( ref ByteStream,
                                                ref ByteStreamOffset,
                                                version);
            }
            else if(InspVersion.CompareVersions(
                version, "4.0") >= 0) {
                res = readInspectionParams_40 ( ref ByteStream,
                                                ref ByteStreamOffset,
                                                version);
            }
            
            if(!res)
                throw new SVSException("Error in readInspectionParams (version " + version + ")");

            //Check version for noReadStringEnabled
            if(InspVersion.CompareVersions(
                this.InspectionVersion.ToString(),
                "4.0") >= 0)
            {
                // Later code can tell whether the loaded inspection uses a no-read string from its
                // version alone; streams below 4.0 carry none.
                this.noReadStringEnabled = true;
            }
            else
            {
                this.noReadStringEnabled = false;
            }

            // Read number of tools
            int actualToolNum = Convert.ToInt32(ByteStream[ByteStreamOffset++]);

            // Read tools
            for(int j=0; j<actualToolNum; j++) {

                // Read toolLen
                int toolLen = 0;
                // Each tool record starts with a four-byte length and a one-byte type. Only the
                // type is needed here, so after reading both the cursor moves back five bytes and
                // LoadToolFromStream parses the whole record from its start.
                if(!ByteStreamUtilities.ReadInt32LI(  out toolLen,
                                                    ref ByteStream,
                                                    ref ByteStreamOffset))
                    throw new SVSException("Error reading toolLen (tool number " + j + ")");

                // Stops the load when the length field ends exactly at the end of the array,
                // before the type byte read would go out of range.
                if(ByteStreamOffset >= ByteStream.Length)
                    throw new SVSException("Error reading toolType (tool number " + j + ")");

                // Read tool type
                int toolType = Convert.ToInt32(ByteStream[ByteStreamOffset++]);
                // For example, a record at offset 300: reading the length moves to 304, reading
                // the type moves to 305, and 305 minus 5 puts the cursor back at 300.
                ByteStreamOffset = ByteStreamOffset - 5;

                // Assign tool from the value in the byte stream
                if(!LoadToolFromStream(toolType,
                                       ref ByteStream,
                                       ref ByteStreamOffset,
                                       version))
                    throw new SVSException("Error in LoadToolFromStream ("
                                            + VisionToolLibrary5.Utils.ToolName.GetToolName((ToolType)toolType)
                                            + " tool)");
            }

            // Assign output to each tool allowed input tools
            if(ToolsPool != null) {
                // Every tool and output gets the pool list itself as AllowedInputs, so later
                // AddTool and RemoveTool changes appear in those lists without reassigning them.
                foreach(LogicalTool tool in ToolsPool) {
                    tool.AllowedInputs = ToolsPool;
                }

                foreach(InspOutputParams output in InspectionOutputParams)
                {
                    output.AllowedInputs = ToolsPool;
                }

                // The final order is by CompareToolLevel and overrides the order AddTool produced
                // while loading.
                ToolsPool.Sort(new CompareToolLevel());
            }

            // The loading flag is cleared before the single Loading event, so handlers that react
            // to it get normal per-change events from then on.
            _loadingInspection = false;

            ActivateInspectionEvent(new InspectionEventArgs(InspectionChanged.Loading));
        } //LoadSVSInspectionFromStream

        /// <summary>
        /// Method used to read inspection-specific parameters from SVS stream up to version 2.1
        /// </summary>
        private bool readInspectionParams_21( ref byte[] ByteStream,
                                               ref int ByteStreamOffset,
                                               string version) {
            // Read preRun flag byte
            FlagPreRunMode = Convert.ToInt32(ByteStream[ByteStreamOffset++]);

            // Read teachMode flag byte
            FlagTeachMode = Convert.ToInt32(ByteStream[ByteStreamOffset++]);
            
            // Get image save params
            FlagImageSaving.SetParamsFromStream(  ref ByteStream, 
                                                ref ByteStreamOffset,
                                                version);
            // Get inspection timeout and type
            if(InspVersion.CompareVersions(
                version, "2.1") >= 0) {
                // From 2.1 the type byte must name INT before the four-byte timeout; any other
                // type throws.
                if(!ParamsTable.GetParamsTypeAsString(
                    Convert.ToInt32(ByteStream[ByteStreamOffset++])).Equals("INT"))
                    throw new SVSException("Error reading timeout");
                int rTimeout = 0;
                if(!ByteStreamUtilities.ReadInt32LI(out rTimeout,
                                                    ref ByteStream,
                                                    ref ByteStreamOffset))
                    throw new SVSException("Error reading timeout");
                InspTimeoutValue = rTimeout;
            }

            //Teach mode
            if(InspVersion.CompareVersions(
                version, "2.0") == 0) {
                // Version 2.0 stores teach mode twice, and this second byte overwrites the value
                // read at the start of the block.
                FlagTeachMode = Convert.ToInt32(ByteStream[ByteStreamOffset++]);
            }
            if(InspVersion.CompareVersions(
                version, "3.0") >= 0) {
                ResultsMode = Convert.ToInt32(ByteStream[ByteStreamOffset++]);
                Semicolon = Convert.ToChar(ByteStream[ByteStreamOffset++]);
            }

            return true;
        } //readInspectionParams_21

        /// <summary>
        /// Method used to read inspection-specific parameters from SVS stream, in version 3.0
        /// </summary>
        private bool readInspectionParams_30( ref byte[] ByteStream,
                                               ref int ByteStreamOffset,
                                               string version)
        {
            // PreRunMode flag
            byte preRun;
            // The field order mirrors writeInspectionParams_30 exactly. Single-byte fields are
            // read into byte locals and then widened into the int flags.
            if(!ByteStreamUtilities.BSRead(out preRun, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading FlagPreRunMode");
            FlagPreRunMode = preRun;

            //TeachMode_Adjustable
            if(!ByteStreamUtilities.BSRead(out TeachMode_Adjustable, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading TeachMode_Adjustable");
           
            // TeachMode flag
            byte teach;
            if(!ByteStreamUtilities.BSRead(out teach, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading FlagTeachMode");
            FlagTeachMode = teach;

            // Get image save params as stream
            FlagImageSaving.SetParamsFromStream(  ref ByteStream, 
                                                ref ByteStreamOffset,
                                                version);

            // Get inspection timeout and type as stream
            if(!ByteStreamUtilities.BSRead( out InspTimeoutValue,
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading InspTimeoutValue");

            //ResultsMode_Adjustable
            if(!ByteStreamUtilities.BSRead(out ResultsMode_Adjustable, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading ResultsMode_Adjustable");

            // ResultsMode
            byte resMode;
            if(!ByteStreamUtilities.BSRead(out resMode, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading FlagResultsMode");
            FlagResultsMode = resMode;

            //Semicolon_Adjustable
            if(!ByteStreamUtilities.BSRead(out semicolon_Adjustable, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading semicolon_Adjustable");

            // Semicolon point
            if(!ByteStreamUtilities.BSRead(out semicolon, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading semicolon");

            // ShapeTog
            int shape;
            // Shapes are read as ints into the OutputModes entries 0, 1 and 2, the same entries
            // every output uses through AllowedModes.
            if(!ByteStreamUtilities.BSRead(out shape,
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading toggle shape x");
            ((LogicalOutputMode)OutputModes[0]).TopLeftX = shape;

            if(!ByteStreamUtilities.BSRead(out shape, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading toggle shape y");
            ((LogicalOutputMode)OutputModes[0]).TopLeftY = shape;

            // ShapeBusy-Ready
            if(!ByteStreamUtilities.BSRead(out shape, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading busy-ready shape x");
            ((LogicalOutputMode)OutputModes[1]).TopLeftX = shape;

            if(!ByteStreamUtilities.BSRead(out shape, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading busy-ready shape y");
            ((LogicalOutputMode)OutputModes[1]).TopLeftY = shape;

            // ShapeError
            if(!ByteStreamUtilities.BSRead(out shape, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading error shape x");
            ((LogicalOutputMode)OutputModes[2]).TopLeftX = shape;

            if(!ByteStreamUtilities.BSRead(out shape, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading error shape y");
            ((LogicalOutputMode)OutputModes[2]).TopLeftY = shape;

            // ShapeTrigOver
            if(!ByteStreamUtilities.BSRead(out shape, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading trigger overrun shape x");

            // The overrun shape values are read into shape and then ignored, only to move past
            // their slots.
            if(!ByteStreamUtilities.BSRead(out shape, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading trigger overrun shape y");

            // ShapeOutOver
            if(!ByteStreamUtilities.BSRead(out shape, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading delay overrun shape x");
                       
            if(!ByteStreamUtilities.BSRead(out shape, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading delay overrun shape y");

            //Windowing_Adjustable
            if(!ByteStreamUtilities.BSRead(out Windowing_Adjustable, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading Windowing_Adjustable");
    
            // Windowing
            if(!ByteStreamUtilities.BSRead(out windowing, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading windowing");

            // WindowingX
            if(!ByteStreamUtilities.BSRead(out windowX, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading windowX");

            // WindowingY
            if(!ByteStreamUtilities.BSRead(out windowY, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading windowY");

            // WindowingW
            if(!ByteStreamUtilities.BSRead(out windowW, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading windowW");

            // WindowingH
            if(!ByteStreamUtilities.BSRead(out windowH, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading windowH");

            //Doublebuffering_Adjustable
            if(!ByteStreamUtilities.BSRead(out DoubleBuffering_Adjustable, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading DoubleBuffering_Adjustable");

            // Doublebuffering
            if(!ByteStreamUtilities.BSRead(out doubleBuffering, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading doubleBuffering");
            
            //HW rev
            byte rev;
            if(!ByteStreamUtilities.BSRead(out rev, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading hw_rev");
            // HWrev is assigned directly, so no HWRev event fires during the load.
            HWrev = rev;

            //IncludedParams_Adjustable
            if(!ByteStreamUtilities.BSRead(out IncludedParams_Adjustable, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading IncludedParams_Adjustable");

            //included_params
            byte included_params;
            if(!ByteStreamUtilities.BSRead(out included_params, 
                                                ref ByteStream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading includedParams");

            // The included_params bits set the ParamsList flags through BitParamsTable; bits that
            // no key owns are ignored.
            SetParamsListFromBitMask(included_params);
            return true;
        } //readInspectionParams_30

        /// <summary>
        /// Method used to read inspection-specific parameters from SVS stream, in version 4.0
        /// </summary>
        private bool readInspectionParams_40( ref byte[] ByteStream,
                                               ref int ByteStreamOffset,
                                               string version)
        {
            // Reads the 3.0 block first and then the no-read string, in the order
            // writeInspectionParams_40 wrote them.
            if(!readInspectionParams_30(    ref ByteStream,
                                            ref ByteStreamOffset,
                                            version))
                throw new SVSException("Error in readInspectionParams_30");

            //NoReadString
            this.noReadString = "";
            if(!ByteStreamUtilities.ReadString(  out this.noReadString,
                                            ref ByteStream,
                                            ref ByteStreamOffset,
                                            version))
                throw new SVSException("Error in ReadString noReadString");
            
            return true;
        }

        /// <summary>
        /// Method used to obtain SVS inspection as XmlDocument
        /// </summary>
        public XmlDocument GetSVSInspectionAsXmlDocument() { 
            // Every part needed for XML must exist, or nothing is built.
            if(InspName == null 
                            || InspectionVersion == null
                            || CmosParams == null 
                            || TriggerParams == null 
                            || IllParams == null
                            || ToolsPool == null) 
                            throw new SVSException("Null element");
    
            // XML is always written in the inspection's own version; unlike the stream path, this
            // method does no conversion to another target version.
            string version = InspectionVersion.ToString();

            // Each call makes a new document in the XmlDocument field, and the *_30 and *_40
            // helpers append into it through that field and XmlParams.
            XmlDocument = new XmlDocument();

            // Insert xml declaration
            XmlDeclaration xmlDeclaration = XmlDocument.CreateXmlDeclaration("1.0", "UTF-8", "yes");
            XmlDocument.AppendChild(xmlDeclaration);

            // Create root xml element            
            XmlRoot = XmlDocument.CreateElement(RootNodeName);
            XmlDocument.AppendChild(XmlRoot);

            // Create version xml element
            XmlVersion = XmlDocument.CreateElement(VersionNodeName);
            if(!InspVersion.GetParamsAsXmlNode( ref XmlDocument,
                                                ref XmlVersion))
                throw new SVSException("Error in InspVersion.GetParamsAsXmlNode");
            XmlRoot.AppendChild(XmlVersion);

            // Create model_type xml element
            XmlModelType = XmlDocument.CreateElement(ModelTypeNodeName);
            // model_type is written for every version, though the XML loader reads it only from
            // 2.1 on.
            XmlModelType.InnerText = modelType.ToString();
            XmlRoot.AppendChild(XmlModelType);

            // Create name xml element
            XmlName = XmlDocument.CreateElement(NameNodeName);
            XmlName.InnerText = InspName;
            XmlRoot.AppendChild(XmlName);

            // Create params xml element
            XmlParams = XmlDocument.CreateElement(ParamsNodeName);
            XmlRoot.AppendChild(XmlParams);

            // Create params/cmos xml element
            XmlCmos = XmlDocument.CreateElement(CmosNodeName);
            if(!CmosParams.GetParamsAsXmlNode(ref XmlDocument, ref XmlCmos, version))
                throw new SVSException("Error in CmosParams.GetParamsAsXmlNode");
            XmlParams.AppendChild(XmlCmos);

            // Create params/trigger xml element
            XmlTrigger = XmlDocument.CreateElement(TriggerNodeName);
            if(!TriggerParams.GetParamsAsXmlNode(ref XmlDocument, ref XmlTrigger, version))
                throw new SVSException("Error in TriggerParams.GetParamsAsXmlNode");
            XmlParams.AppendChild(XmlTrigger);

            // Create params/illuminators xml element
            XmlIlluminators = XmlDocument.CreateElement(IlluminatrosNodeName);
            if(!IllParams.GetParamsAsXmlNode(ref XmlDocument, ref XmlIlluminators, version))
                throw new SVSException("Error in IllParams.GetParamsAsXmlNode");
            XmlParams.AppendChild(XmlIlluminators);

            // Create params/outputs xml element
            XmlOutputs = XmlDocument.CreateElement(OutputsNodeName);
            XmlParams.AppendChild(XmlOutputs);

            // Create params/outputs/output{1,2,3} xml element
            XmlElement xmlTmpElement = XmlDocument.CreateElement(OutputNodeName1);
            if(!OutputParams[0].GetParamsAsXmlNode(ref XmlDocument, ref xmlTmpElement, version))
                throw new SVSException("Error in OutputParams.GetParamsAsXmlNode (output 0)");
            XmlOutputs.AppendChild(xmlTmpElement);

            xmlTmpElement = XmlDocument.CreateElement(OutputNodeName2);
            if(!OutputParams[1].GetParamsAsXmlNode(ref XmlDocument, ref xmlTmpElement, version))
                throw new SVSException("Error in OutputParams.GetParamsAsXmlNode (output 1)");
            XmlOutputs.AppendChild(xmlTmpElement);

            xmlTmpElement = XmlDocument.CreateElement(OutputNodeName3);
            if(!OutputParams[2].GetParamsAsXmlNode(ref XmlDocument, ref xmlTmpElement, version))
                throw new SVSException("Error in OutputParams.GetParamsAsXmlNode (output 2)");
            XmlOutputs.AppendChild(xmlTmpElement);

            // output_4 is written only from 3.0, the same threshold the XML loader uses.
            if(InspVersion.CompareVersions(version, "3.0") >= 0) {
                xmlTmpElement = XmlDocument.CreateElement(OutputNodeName4);
                if(!OutputParams[3].GetParamsAsXmlNode(ref XmlDocument, ref xmlTmpElement, version))
                    throw new SVSException("Error in OutputParams.GetParamsAsXmlNode (output 3)");
                XmlOutputs.AppendChild(xmlTmpElement);
            }

            // Create params/teach_mode xml element
            XmlElement xmlTeachMode = XmlDocument.CreateElement(TeachModeNodeName);
            xmlTeachMode.InnerText = TeachMode.ToString();
            XmlParams.AppendChild(xmlTeachMode);

            //Create params/teach_mode_adjustable xml element
            if(InspVersion.CompareVersions(version, "3.0") >= 0) {
                // teach_mode_adjustable exists only from 3.0.
                XmlElement xmlTeachModeAdjustable = 
                    XmlDocument.CreateElement(TeachModeAdjustableNodeName);
                xmlTeachModeAdjustable.InnerText=TeachMode_Adjustable.ToString();
                XmlParams.AppendChild(xmlTeachModeAdjustable);
            }

            // Create params/image_saving xml element
            bool res = true;
            // Up to 3.0 the image-saving nodes go straight into params. From 4.0 they are wrapped
            // in an image_saving_mode element. Versions below 3.0 get no further flag nodes.
            if(InspVersion.CompareVersions(version, "3.0") <= 0)
                FlagImageSaving.GetParamsAsXmlNode( ref XmlDocument, 
                                                    ref XmlParams,
                                                    version);
            if(InspVersion.CompareVersions(version, "3.0") == 0)
                res = GetXmlInspectionParams_30();
            else if (InspVersion.CompareVersions(version, "4.0") >= 0)
            {
                XmlElement imageSavingModeElement = XmlDocument.CreateElement(ImageSavingModeNodeName);
                FlagImageSaving.GetParamsAsXmlNode(  ref XmlDocument, 
                                                    ref imageSavingModeElement,
                                                    version);
                XmlParams.AppendChild(imageSavingModeElement);
                res = GetXmlInspectionParams_40();
            }

            if(!res)
                throw new SVSException("Error in GetXmlInspectionParams_30");

            // Create tools xml element
            XmlTools = XmlDocument.CreateElement(ToolsNodeName);
            XmlRoot.AppendChild(XmlTools);

            // Create tools/tool{1,2,...} xml element
            foreach (SVSInspectionElement tool in ToolsPool) {
                // Each tool writes its own element. The loader later expects a type child inside
                // each tool element to pick the tool class.
                XmlElement xmlToolParam = XmlDocument.CreateElement(ToolParamNodeName);
                if(!tool.GetParamsAsXmlNode(ref XmlDocument, ref xmlToolParam, version))
                    throw new SVSException("Error in tool.GetParamsAsXmlNode ("
                                + VisionToolLibrary5.Utils.ToolName.GetToolName(((LogicalTool)tool).ToolType)
                                + " tool, version "
                                + version
                                + ")");
                XmlTools.AppendChild(xmlToolParam);
            }

            return XmlDocument;
        } //GetSVSInspectionAsXmlDocument
        /// <summary>
        /// Appends the 3.0 flag nodes to XmlParams. The loader finds them by tag name, so their
        /// order here carries no meaning. Overrun shapes are not written at all. XmlDocument and
        /// XmlParams must already be set by GetSVSInspectionAsXmlDocument.
        /// </summary>
        private bool GetXmlInspectionParams_30() {

            // ResultsMode
            XmlElement xmlResultsMode = XmlDocument.CreateElement(ResultsModeNodeName);
            xmlResultsMode.InnerText = ResultsMode.ToString();
            XmlParams.AppendChild(xmlResultsMode);

            XmlElement xmlResultsModeAdjustable = XmlDocument.CreateElement(ResultsModeAdjustableNodeName);
            xmlResultsModeAdjustable.InnerText = ResultsMode_Adjustable.ToString();
            XmlParams.AppendChild(xmlResultsModeAdjustable);

            // Semicolon
            XmlElement xmlSemicolon = XmlDocument.CreateElement(SemicolonNodeName);
            xmlSemicolon.InnerText = Semicolon.ToString();
            XmlParams.AppendChild(xmlSemicolon);

            XmlElement xmlSemicolonAdjustable = XmlDocument.CreateElement(SemicolonAdjustableNodeName);
            xmlSemicolonAdjustable.InnerText = semicolon_Adjustable.ToString();
            XmlParams.AppendChild(xmlSemicolonAdjustable);

            // ShapeTog
            XmlElement xmlShapeTogX = XmlDocument.CreateElement(ToggleShapeXNodeName);
            // Shapes are written with their own ToString, unlike the stream path, which truncates
            // them to int.
            xmlShapeTogX.InnerText = ((LogicalOutputMode)OutputModes[0]).TopLeftX.ToString();
            XmlParams.AppendChild(xmlShapeTogX);

            XmlElement xmlShapeTogY = XmlDocument.CreateElement(ToggleShapeYNodeName);
            xmlShapeTogY.InnerText = ((LogicalOutputMode)OutputModes[0]).TopLeftY.ToString();
            XmlParams.AppendChild(xmlShapeTogY);

            // ShapeBusy-Ready
            XmlElement xmlShapeBusyReadyX = XmlDocument.CreateElement(BusyReadyShapeXNodeName);
            xmlShapeBusyReadyX.InnerText = ((LogicalOutputMode)OutputModes[1]).TopLeftX.ToString();
            XmlParams.AppendChild(xmlShapeBusyReadyX);

            XmlElement xmlShapeBusyReadyY = XmlDocument.CreateElement(BusyReadyShapeYNodeName);
            xmlShapeBusyReadyY.InnerText = ((LogicalOutputMode)OutputModes[1]).TopLeftY.ToString();
            XmlParams.AppendChild(xmlShapeBusyReadyY);

            // ShapeError
            XmlElement xmlShapeErrorX = XmlDocument.CreateElement(ErrorShapeXNodeName);
            xmlShapeErrorX.InnerText = ((LogicalOutputMode)OutputModes[2]).TopLeftX.ToString();
            XmlParams.AppendChild(xmlShapeErrorX);

            XmlElement xmlShapeErrorY = XmlDocument.CreateElement(ErrorShapeYNodeName);
            xmlShapeErrorY.InnerText = ((LogicalOutputMode)OutputModes[2]).TopLeftY.ToString();
            XmlParams.AppendChild(xmlShapeErrorY);

            // Windowing
            XmlElement xmlWindowing = XmlDocument.CreateElement(WindowingNodeName);
            xmlWindowing.InnerText = windowing.ToString();
            XmlParams.AppendChild(xmlWindowing);

            XmlElement xmlWindowingAdjustable = XmlDocument.CreateElement(WindowingAdjustableNodeName);
            xmlWindowingAdjustable.InnerText = Windowing_Adjustable.ToString();
            XmlParams.AppendChild(xmlWindowingAdjustable);

            // WindowingX
            XmlElement xmlwindowingX = XmlDocument.CreateElement(WindowXNodeName);
            xmlwindowingX.InnerText = windowX.ToString();
            XmlParams.AppendChild(xmlwindowingX);

            // WindowingY
            XmlElement xmlwindowingY = XmlDocument.CreateElement(WindowYNodeName);
            xmlwindowingY.InnerText = windowY.ToString();
            XmlParams.AppendChild(xmlwindowingY);

            // WindowingW
            XmlElement xmlwindowingW = XmlDocument.CreateElement(WindowWNodeName);
            xmlwindowingW.InnerText = windowW.ToString();
            XmlParams.AppendChild(xmlwindowingW);

            // WindowingH
            XmlElement xmlwindowingH = XmlDocument.CreateElement(WindowHNodeName);
            xmlwindowingH.InnerText = windowH.ToString();
            XmlParams.AppendChild(xmlwindowingH);

            XmlElement xmlDoubleBuffering = XmlDocument.CreateElement(DoubleBufferingNodeName);
            xmlDoubleBuffering.InnerText = doubleBuffering.ToString();
            XmlParams.AppendChild(xmlDoubleBuffering);

            XmlElement xmlDoubleBufferingAdjustable = XmlDocument.CreateElement(DoubleBufferingAdjustableNodeName);
            xmlDoubleBufferingAdjustable.InnerText = DoubleBuffering_Adjustable.ToString();
            XmlParams.AppendChild(xmlDoubleBufferingAdjustable);

            //HW rev
            XmlElement xmlHWRev = XmlDocument.CreateElement(HWRevisionNodeName);
            xmlHWRev.InnerText = HWrev.ToString();
            XmlParams.AppendChild(xmlHWRev);

            //included params
            XmlElement xmlIncludedParams = XmlDocument.CreateElement(IncludedParamsNodeName);
            // included_params holds the packed mask as decimal text; the loader parses it back
            // with Convert.ToByte.
            xmlIncludedParams.InnerText = GetBitMaskFromParamsList().ToString();
            XmlParams.AppendChild(xmlIncludedParams);

            XmlElement xmlIncludedParamsAdjustable = XmlDocument.CreateElement(IncludedParamsAdjustableNodeName);
            xmlIncludedParamsAdjustable.InnerText = IncludedParams_Adjustable.ToString();
            XmlParams.AppendChild(xmlIncludedParamsAdjustable);

            return true;
        }

        /// <summary>
        /// 4.0 adds noread_string after the 3.0 nodes. The 3.0 helper's result is not checked
        /// because it only returns true.
        /// </summary>
        private bool GetXmlInspectionParams_40() {
            GetXmlInspectionParams_30();

            // noReadString
            XmlElement xmlNoReadString = XmlDocument.CreateElement(NoReadStringNodeName);
            xmlNoReadString.InnerText = NoReadString;
            XmlParams.AppendChild(xmlNoReadString);

            return true;
        }

        /// <summary>
        /// Metodo che permette di caricare un'ispezione da un file xml
        /// </summary>
        /// <param name="xmlDocument">Documento xml con l'ispezione</param>
        public void LoadSVSInspectionFromXmlDocument(XmlDocument xmlDocument) {
            // Every target part must exist before the load resets anything.
            if(InspName == null 
                        || InspectionVersion == null
                        || CmosParams == null 
                        || TriggerParams == null 
                        || IllParams == null
                        || ToolsPool == null) 
                        throw new SVSException("Null element");

            // Suppresses per-item events and resets defaults, as the stream loader does.
            _loadingInspection = true;
            InitializeDefaultParams();

            // Read document
            XmlDocument = xmlDocument;

            //Read version xml element
            XmlVersion = (XmlElement)xmlDocument.GetElementsByTagName(VersionNodeName).Item(0);
            // The first version element in the document sets InspVersion, and every later read
            // uses that version. A missing element gives a null XmlVersion.
            if(!InspVersion.SetParamsFromXmlNode(ref XmlVersion))
                throw new SVSException("Error in InspVersion.SetParamsFromXmlNode");

            // Unknown versions stop the load before any parameter is read.
            if(!IsKnownVersion(InspVersion.ToString()))
                throw new SVSException("BAD_VERSION");

            //Read model_type xml element if any
            if(InspVersion.CompareVersions(
                        this.InspectionVersion.ToString(),
                        "2.1") >= 0) {
                // From 2.1 a missing model_type becomes Model_Type.ANY. Older documents keep
                // whatever model type the instance already had.
                XmlNodeList nodes = XmlDocument.GetElementsByTagName(ModelTypeNodeName);
                if(nodes.Count > 0) {
                    XmlModelType = (XmlElement)nodes.Item(0);
                    modelType = Convert.ToInt32(XmlModelType.InnerText);
                }
                else
                    this.modelType = (int)Model_Type.ANY;
            }

            // Read name xml element
            XmlName = (XmlElement)XmlDocument.GetElementsByTagName(NameNodeName).Item(0);
            // Takes the first name element in document order. A missing one makes XmlName null,
            // and this line throws.
            InspName = XmlName.InnerText;
    
            // Read params xml element
            XmlParams = (XmlElement)xmlDocument.GetElementsByTagName(ParamsNodeName).Item(0);

            // Read params/cmos xml element
            XmlCmos = (XmlElement)XmlDocument.GetElementsByTagName(CmosNodeName).Item(0);
            if(!CmosParams.SetParamsFromXmlNode(ref XmlCmos, this.InspectionVersion.ToString()))
                throw new SVSException("Error in CmosParams.SetParamsFromXmlNode");

            // Read params/trigger xml element
            XmlTrigger = (XmlElement)XmlDocument.GetElementsByTagName(TriggerNodeName).Item(0);
            if(!TriggerParams.SetParamsFromXmlNode(ref XmlTrigger, this.InspectionVersion.ToString()))
                throw new SVSException("Error in TriggerParams.SetParamsFromXmlNode");

            // Read params/illuminators xml element
            XmlIlluminators = (XmlElement)XmlDocument.GetElementsByTagName(IlluminatrosNodeName).Item(0);
            if(!IllParams.SetParamsFromXmlNode(ref XmlIlluminators, this.InspectionVersion.ToString()))
                throw new SVSException("Error in IllParams.SetParamsFromXmlNode");
                        
            // Read params/outputs xml element
            XmlOutputs = (XmlElement)XmlDocument.GetElementsByTagName(OutputsNodeName).Item(0);

            // Read params/outputs/output{1,2,3} xml element
            XmlElement xmlTmpElement = (XmlElement)XmlOutputs.GetElementsByTagName(OutputNodeName1).Item(0);
            // output_1 to output_3 are searched only inside the outputs element, so tags with the
            // same name elsewhere are not picked up.
            if(!OutputParams[0].SetParamsFromXmlNode(ref xmlTmpElement, this.InspectionVersion.ToString()))
                throw new SVSException("Error in OutputParams.SetParamsFromXmlNode (output 0)");
            xmlTmpElement = (XmlElement)XmlOutputs.GetElementsByTagName(OutputNodeName2).Item(0);
            if(!OutputParams[1].SetParamsFromXmlNode(ref xmlTmpElement, this.InspectionVersion.ToString()))
                throw new SVSException("Error in OutputParams.SetParamsFromXmlNode (output 1)");
            xmlTmpElement = (XmlElement)XmlOutputs.GetElementsByTagName(OutputNodeName3).Item(0);
            if(!OutputParams[2].SetParamsFromXmlNode(ref xmlTmpElement, this.InspectionVersion.ToString()))
                throw new SVSException("Error in OutputParams.SetParamsFromXmlNode (output 2)");

            if(InspVersion.CompareVersions(this.InspectionVersion.ToString(), "3.0") >= 0) {
                xmlTmpElement = (XmlElement)XmlOutputs.GetElementsByTagName(OutputNodeName4).Item(0);
                // In a 3.0 or later document, a missing output_4 is logged and that output keeps
                // its reset defaults.
                if(xmlTmpElement != null) {
                    if(!OutputParams[3].SetParamsFromXmlNode(ref xmlTmpElement, this.InspectionVersion.ToString()))
                        throw new SVSException("Error in OutputParams.SetParamsFromXmlNode (output 3)");
                }
                else {
                    LogUtilities.NodeNotFoundMessage("SVSInspection", OutputNodeName4);
                }
            }

            // Default names for outputs without a name
            for(int i=0; i< OutputParams.Length; i++)
            {
                // Outputs with an empty name get a name from their index: index 2 becomes OUTPUT3.
                if(OutputParams[i].ToolName.Equals(""))
                    OutputParams[i].ToolName ="OUTPUT"+(i+1);
            }

            // Read params/teach_mode xml element
            XmlElement xmlTeachMode = (XmlElement)XmlDocument.GetElementsByTagName(TeachModeNodeName).Item(0);
            // Teach mode goes through the TeachMode setter, so a TeachMode event fires in the
            // middle of the load.
            TeachMode = Convert.ToInt32(xmlTeachMode.InnerText);
            
            //Read param/teach_mode_adjustable xml element
            if(InspVersion.CompareVersions(this.InspVersion.ToString(), "3.0") >= 0)
            {
                XmlElement xmlTeachModeAdjustable=
                   (XmlElement)XmlDocument.GetElementsByTagName(TeachModeAdjustableNodeName).Item(0);
                if(xmlTeachModeAdjustable == null)
                {
                    LogUtilities.NodeNotFoundMessage("SVSInspection", TeachModeAdjustableNodeName);
                }
                else
                {
                    // Convert.ToBoolean accepts True or False in any case, which matches what
                    // bool.ToString wrote.
                    this.TeachMode_Adjustable = Convert.ToBoolean(xmlTeachModeAdjustable.InnerText);
                }
            }

            // Read params/image_saving and results_mode xml element
            FlagImageSaving.SetParamsFromXmlNode(ref XmlDocument, this.InspectionVersion.ToString());

            // The 3.0 flags come from LoadXmlInspectionParams_30, and 4.0 or later also reads the
            // no-read string. Below 3.0 these fields keep their earlier values.
            bool res = true;
            if(InspVersion.CompareVersions(this.InspectionVersion.ToString(), "3.0") == 0)
                res = LoadXmlInspectionParams_30(ref XmlDocument);
            else if(InspVersion.CompareVersions(this.InspectionVersion.ToString(), "4.0") >= 0)
                res = LoadXmlInspectionParams_40(ref XmlDocument);

            if(!res)
                throw new SVSException("Error in LoadXmlInspectionParams_30");

            //Check version for noReadStringEnabled
            if(InspVersion.CompareVersions(
                this.InspectionVersion.ToString(),
                "4.0") >= 0)
            {
                this.noReadStringEnabled = true;
            }
            else
            {
                this.noReadStringEnabled = false;
            }

            // Read tools/{tool1, tool2, ...} xml element
            XmlTools = (XmlElement)XmlDocument.GetElementsByTagName(ToolsNodeName).Item(0);

            // Read tools/{tool1, tool2, ...}/tool* and assign its parameters
            foreach (XmlElement tmpnode in XmlTools.ChildNodes) {

                // Read tool type and create it
                ToolType toolType = (ToolType)ParamsTable.GetToolTypeFromString(
                                                tmpnode.GetElementsByTagName(ToolTypeNodeName).Item(0).InnerText);

                // Assign tool from the value in the xml document
                if(!LoadToolFromXml(toolType, tmpnode, this.InspectionVersion.ToString()))
                    throw new SVSException("Error in LoadToolFromXml ("
                                + VisionToolLibrary5.Utils.ToolName.GetToolName(toolType)
                                + "tool, version "
                                + this.InspVersion.ToString()
                                + ")");
            }

            // Assign output to each tool allowed input tools
            foreach(LogicalTool tool in ToolsPool)
                tool.AllowedInputs = ToolsPool;
            // As in the stream loader, tools and outputs share the pool list as AllowedInputs.
            // Unlike the stream loader, the pool is not re-sorted here, so tools keep the order
            // AddTool gave them. Every child of tools must be an element, or the foreach cast
            // above throws.
            foreach(InspOutputParams output in InspectionOutputParams)
                output.AllowedInputs = ToolsPool;

            // The loading flag is cleared before the single Loading event, as in the stream
            // loader.
            _loadingInspection = false;

            ActivateInspectionEvent(new InspectionEventArgs(InspectionChanged.Loading));
        } //LoadSVSInspectionFromXmlDocument

        /// <summary>
        /// Reads each 3.0 flag node by tag name. A missing node is logged, and its field keeps its
        /// earlier value, except the shapes, which become -1.
        /// </summary>
        private bool LoadXmlInspectionParams_30(ref XmlDocument XmlDocument) {
            if(XmlDocument == null) throw new SVSException("Null element");

            // Read params/results_mode xml element
            XmlElement xmlResultsMode = (XmlElement)XmlDocument.GetElementsByTagName(ResultsModeNodeName).Item(0);
            // ResultsMode is set through its property, so a ResultsMode event fires here.
            if(xmlResultsMode != null) ResultsMode = Convert.ToInt32(xmlResultsMode.InnerText);
            else LogUtilities.NodeNotFoundMessage("SVSInspection", ResultsModeNodeName);

            XmlElement xmlResultsModeAdjustable = (XmlElement)XmlDocument.GetElementsByTagName(ResultsModeAdjustableNodeName).Item(0);
            if(xmlResultsModeAdjustable != null) ResultsMode_Adjustable = Convert.ToBoolean(xmlResultsModeAdjustable.InnerText);
            else LogUtilities.NodeNotFoundMessage("SVSInspection", ResultsModeAdjustableNodeName);

            // Read params/semicolon xml element
            XmlElement xmlSemicolon = (XmlElement)XmlDocument.GetElementsByTagName(SemicolonNodeName).Item(0);
            // Convert.ToChar on text needs exactly one character; empty or longer text throws
            // FormatException.
            if(xmlSemicolon != null) Semicolon = Convert.ToChar(xmlSemicolon.InnerText);
            else LogUtilities.NodeNotFoundMessage("SVSInspection", SemicolonNodeName);

            XmlElement xmlSemicolonAdjustable = (XmlElement)XmlDocument.GetElementsByTagName(SemicolonAdjustableNodeName).Item(0);
            if(xmlSemicolonAdjustable != null) semicolon_Adjustable = Convert.ToBoolean(xmlSemicolonAdjustable.InnerText);
            else LogUtilities.NodeNotFoundMessage("SVSInspection", SemicolonAdjustableNodeName);
            
            // Read params/shapeTog xml element
            XmlElement xmlShapeTogX = (XmlElement)XmlDocument.GetElementsByTagName(ToggleShapeXNodeName).Item(0);
            // Shape text is parsed with ByteStreamUtilities.DoubleParser, so values written with a
            // fraction load back whole.
            if(xmlShapeTogX != null) ((LogicalOutputMode)OutputModes[0]).TopLeftX = ByteStreamUtilities.DoubleParser(xmlShapeTogX.InnerText);
            else {
                ((LogicalOutputMode)OutputModes[0]).TopLeftX = -1;
                LogUtilities.NodeNotFoundMessage("SVSInspection", ToggleShapeXNodeName);
            }

            XmlElement xmlShapeTogY = (XmlElement)XmlDocument.GetElementsByTagName(ToggleShapeYNodeName).Item(0);
            if(xmlShapeTogY != null) ((LogicalOutputMode)OutputModes[0]).TopLeftY = ByteStreamUtilities.DoubleParser(xmlShapeTogY.InnerText);
            else {
                ((LogicalOutputMode)OutputModes[0]).TopLeftY = -1;
                LogUtilities.NodeNotFoundMessage("SVSInspection", ToggleShapeYNodeName);
            }

            // Read params/shapeBusyReady xml element
            XmlElement xmlShapeBusyReadyX = (XmlElement)XmlDocument.GetElementsByTagName(BusyReadyShapeXNodeName).Item(0);
            if(xmlShapeBusyReadyX != null) ((LogicalOutputMode)OutputModes[1]).TopLeftX = ByteStreamUtilities.DoubleParser(xmlShapeBusyReadyX.InnerText);
            else {
                ((LogicalOutputMode)OutputModes[1]).TopLeftX = -1;
                LogUtilities.NodeNotFoundMessage("SVSInspection", BusyReadyShapeXNodeName);
            }

            XmlElement xmlShapeBusyReadyY = (XmlElement)XmlDocument.GetElementsByTagName(BusyReadyShapeYNodeName).Item(0);
            if(xmlShapeBusyReadyY != null) ((LogicalOutputMode)OutputModes[1]).TopLeftY = ByteStreamUtilities.DoubleParser(xmlShapeBusyReadyY.InnerText);
            else {
                ((LogicalOutputMode)OutputModes[1]).TopLeftY = -1;
                LogUtilities.NodeNotFoundMessage("SVSInspection", BusyReadyShapeYNodeName);
            }

            // Read params/shapeError xml element
            XmlElement xmlShapeErrorX = (XmlElement)XmlDocument.GetElementsByTagName(ErrorShapeXNodeName).Item(0);
            if(xmlShapeErrorX != null) ((LogicalOutputMode)OutputModes[2]).TopLeftX = ByteStreamUtilities.DoubleParser(xmlShapeErrorX.InnerText);
            else {
                ((LogicalOutputMode)OutputModes[2]).TopLeftX = -1;
                LogUtilities.NodeNotFoundMessage("SVSInspection", ErrorShapeXNodeName);
            }

            XmlElement xmlShapeErrorY = (XmlElement)XmlDocument.GetElementsByTagName(ErrorShapeYNodeName).Item(0);
            if(xmlShapeErrorY != null) ((LogicalOutputMode)OutputModes[2]).TopLeftY = ByteStreamUtilities.DoubleParser(xmlShapeErrorY.InnerText);
            else {
                ((LogicalOutputMode)OutputModes[2]).TopLeftY = -1;
                LogUtilities.NodeNotFoundMessage("SVSInspection", ErrorShapeYNodeName);
            }
            
            // Read params/windowing xml element
            XmlElement xmlWindowing = (XmlElement)XmlDocument.GetElementsByTagName(WindowingNodeName).Item(0);
            // Boolean nodes accept True or False in any case, matching the bool.ToString output
            // that GetXmlInspectionParams_30 writes.
            if(xmlWindowing != null) windowing = Convert.ToBoolean(xmlWindowing.InnerText);
            else LogUtilities.NodeNotFoundMessage("SVSInspection", WindowingNodeName);

            XmlElement xmlWindowingAdjustable = (XmlElement)XmlDocument.GetElementsByTagName(WindowingAdjustableNodeName).Item(0);
            if(xmlWindowingAdjustable != null) Windowing_Adjustable = Convert.ToBoolean(xmlWindowingAdjustable.InnerText);
            else LogUtilities.NodeNotFoundMessage("SVSInspection", WindowingAdjustableNodeName);

            // Read params/windowing/x xml element
            XmlElement xmlwindowingX = (XmlElement)XmlDocument.GetElementsByTagName(WindowXNodeName).Item(0);
            if(xmlwindowingX != null) windowX = Convert.ToInt32(xmlwindowingX.InnerText);
            else LogUtilities.NodeNotFoundMessage("SVSInspection", WindowXNodeName);
            
            // Read params/windowing/y xml element
            XmlElement xmlwindowingY = (XmlElement)XmlDocument.GetElementsByTagName(WindowYNodeName).Item(0);
            if(xmlwindowingY != null) windowY = Convert.ToInt32(xmlwindowingY.InnerText);
            else LogUtilities.NodeNotFoundMessage("SVSInspection", WindowYNodeName);

            // Read params/windowing/w xml element
            XmlElement xmlwindowingW = (XmlElement)XmlDocument.GetElementsByTagName(WindowWNodeName).Item(0);
            if(xmlwindowingW != null) windowW = Convert.ToInt32(xmlwindowingW.InnerText);
            else LogUtilities.NodeNotFoundMessage("SVSInspection", WindowWNodeName);
            
            // Read params/windowing/h xml element
            XmlElement xmlwindowingH = (XmlElement)XmlDocument.GetElementsByTagName(WindowHNodeName).Item(0);
            if(xmlwindowingH != null) windowH = Convert.ToInt32(xmlwindowingH.InnerText);
            else LogUtilities.NodeNotFoundMessage("SVSInspection", WindowHNodeName);

            // Read params/windowing/double_buffering xml element
            XmlElement xmlDoubleBuffering = (XmlElement)XmlDocument.GetElementsByTagName(DoubleBufferingNodeName).Item(0);
            if(xmlDoubleBuffering != null) doubleBuffering = Convert.ToBoolean(xmlDoubleBuffering.InnerText);
            else LogUtilities.NodeNotFoundMessage("SVSInspection", DoubleBufferingNodeName);

            XmlElement xmlDoubleBufferingAdjustable = (XmlElement)XmlDocument.GetElementsByTagName(DoubleBufferingAdjustableNodeName).Item(0);
            if(xmlDoubleBufferingAdjustable != null) DoubleBuffering_Adjustable = Convert.ToBoolean(xmlDoubleBufferingAdjustable.InnerText);
            else LogUtilities.NodeNotFoundMessage("SVSInspection", DoubleBufferingAdjustableNodeName);

            //HW rev
            XmlElement xmlHWRev = (XmlElement)XmlDocument.GetElementsByTagName(HWRevisionNodeName).Item(0);
            // HWrev is assigned directly, so no HWRev event fires.
            if(xmlHWRev != null) HWrev = Convert.ToInt32(xmlHWRev.InnerText);
            else LogUtilities.NodeNotFoundMessage("SVSInspection", HWRevisionNodeName);
            
            //included params
            XmlElement xmlIncludedParams = (XmlElement)XmlDocument.GetElementsByTagName(IncludedParamsNodeName).Item(0);
            // Convert.ToByte limits the mask text to 0 to 255, and the bits then set the
            // ParamsList flags.
            if(xmlIncludedParams != null) SetParamsListFromBitMask(Convert.ToByte(xmlIncludedParams.InnerText));
            else LogUtilities.NodeNotFoundMessage("SVSInspection", IncludedParamsNodeName);

            XmlElement xmlIncludedParamsAdjustable = (XmlElement)XmlDocument.GetElementsByTagName(IncludedParamsAdjustableNodeName).Item(0);
            if(xmlIncludedParamsAdjustable != null) IncludedParams_Adjustable = Convert.ToBoolean(xmlIncludedParamsAdjustable.InnerText);
            else LogUtilities.NodeNotFoundMessage("SVSInspection", IncludedParamsAdjustableNodeName);

            return true;
        }

        private bool LoadXmlInspectionParams_40(ref XmlDocument XmlDocument) {
            // The 3.0 loader's result is ignored because it only returns true. A missing
            // noread_string is logged and the current text stays.
            LoadXmlInspectionParams_30(ref XmlDocument);

            XmlElement xmlNoReadString = 
                           (XmlElement)XmlDocument.GetElementsByTagName(NoReadStringNodeName).Item(0);
            if(xmlNoReadString != null)
                noReadString = xmlNoReadString.InnerText;
            else LogUtilities.NodeNotFoundMessage("SVSInspection", NoReadStringNodeName);

            return true;
        }
        /// <summary>
        /// One-shot switch: when false, the next LoadInspectionResultFromStream skips the output
        /// bytes instead of storing them and then sets the switch back to true.
        /// </summary>
        private bool _updateOutputs = true;
        /// <summary>
        /// Property to refresh the logicalOutputMode
        /// Whether otherelse have to call the SetInspectionResult() method, where this flag is set to "true"
        /// </summary>
        public bool UpdateOutputs { set { _updateOutputs = value; } }

        /// <summary>
        /// Method used to load SVS Raw data info from a byte stream
        /// </summary>
        public void LoadInspectionResultFromStream(byte[] stream) {
            // Reads this layout: a four-byte length, one byte per output (four from 3.0, else
            // three), a four-byte ExecutionResult when the major version is 2 or more, a tool
            // count byte, then one record per tool.
            string version = this.InspectionVersion.ToString();

            int ByteStreamOffset= 0;

            int resultDim = 0;
            // The length is read only to move past it; its value is not used afterward.
            if(!ByteStreamUtilities.ReadInt32LI(out resultDim,
                                                    ref stream,
                                                ref ByteStreamOffset)) {
                throw new SVSException("Error reading resLen");
            }
                        
            // devo aggiornarmi sempre: con il presell l'inspvs ha versione 1.2, la versione dell'inspection invece è 2.1
                if(_updateOutputs) {
                    // Each output's result byte goes into IntResult, with the fourth present from
                    // 3.0 of the inspection's own version.
                    OutputParams[0].IntResult = stream[ByteStreamOffset++];
                    OutputParams[1].IntResult = stream[ByteStreamOffset++];
                    OutputParams[2].IntResult = stream[ByteStreamOffset++];
                    if(InspVersion.CompareVersions(        version,            "3.0") >= 0) {
                       OutputParams[3].IntResult = stream[ByteStreamOffset++];
                    }

                }
                else {
                    // When outputs are not being updated, the same number of bytes is skipped, so
                    // the fields after them stay aligned.
                    if(InspVersion.CompareVersions(version, "3.0") >= 0) {
                        ByteStreamOffset += 4;
                    }
                    else {
                        ByteStreamOffset += 3;
                    }
                }
            _updateOutputs = true;

            // The check uses MaxVersion directly, so 1.x messages carry no execution result and
            // ExecutionResult keeps its earlier value.
            if(InspectionVersion.MaxVersion >= 2) {
                if(!ByteStreamUtilities.ReadInt32LI(out ExecutionResult,
                                                    ref stream,
                                                    ref ByteStreamOffset))
                    throw new SVSException("Error reading ExecutionResult");
            }
            
            // Get tools and pool as stream
            int toolNum = Convert.ToInt32(stream[ByteStreamOffset++]);
            for(int i=0; i<toolNum; i++) {

                // Read toolLen
                int actualOffset = ByteStreamOffset;
                // Each record holds a four-byte length, one skipped byte, then the tool name. The
                // name is read only to find the matching tool.
                int toolLen = 0;
                if(!ByteStreamUtilities.ReadInt32LI(  out toolLen,
                                                    ref stream,
                                                    ref ByteStreamOffset))
                    throw new SVSException("Error reading toolLen (tool number " + i + ")");
                               
               // Read toolName
                ByteStreamOffset++;

                string tName = "";
                if(!ByteStreamUtilities.ReadString(  out tName,
                                                    ref stream,
                                                    ref ByteStreamOffset)) {
                    Console.WriteLine("ERRORE IN LETTURA STRINGA ASCII");
                }
                // For example, a record at offset 40 with toolLen 25 puts the cursor at 65, so a
                // name that matches no tool just moves the cursor to the next record.
                ByteStreamOffset = actualOffset + toolLen;

                foreach (SVSInspectionElement tool in ToolsPool) {
                    // The first pool tool whose name matches exactly, case included, parses the
                    // record from its start, and the cursor then stays wherever
                    // SetResultFromStream leaves it.
                    if(((LogicalTool)tool).ToolName.Equals(tName)) {

                        ByteStreamOffset = actualOffset;

                        // Assign tool result the value in the byte stream   
                        tool.SetResultFromStream(   ref stream,
                                                    ref ByteStreamOffset,
                                                    InspectionVersion.ToString());    

                        break;
                    }
                }
            }

            // The locator result comes from the first locator in pool order, and stays true when
            // no main locator is inserted.
            locatorResult = true;
            if(LocatorInserted) {
                foreach (SVSInspectionElement tool in ToolsPool) {
                    if(SVSToolFactory.IsLocator(((LogicalTool)tool).ToolType)) {
                        locatorResult = ((LogicalTool)tool).Result;
                        break;
                    }
                }
            }

            // Update Execution status for each tool: if locator isn't found, disable tools that was under is control
            foreach(SVSInspectionElement tool in ToolsPool) {
                // Each non-logical tool with inputs shows its ROI only when its first input's
                // Result is true, so tools behind a failed locator are hidden.
                if(!SVSToolFactory.IsLogicalTool(((LogicalTool)tool).ToolType))
                    if(((LogicalTool)tool).Inputs.Count > 0) {
                       ((Tool)tool).ROIVisibleEnabled = ((LogicalTool)((LogicalTool)tool).Inputs[0]).Result;
                    }
            }

            // Raised once after all tools are updated, so listeners read a complete result.
            ActivateInspectionEvent(new InspectionEventArgs(InspectionChanged.ResultsMsg));
        } //LoadInspectionResultFromStream

        /// <summary>
        /// Method used to load SVS Raw data info from a byte stream with a defined version
        /// </summary>
        public void LoadInspectionResultFromStream(byte[] stream, 
                                                   string version) {

            // Parses like the overload above, but the layout follows the given version, held in a
            // separate InspVersion so the inspection's own version is never touched.
            string[] VersionArray = version.Split('.');
            InspVersion customVersion = new InspVersion();
            if(VersionArray.Length >= 2) {
                customVersion.MinVersion = Convert.ToByte(VersionArray[1]);
                customVersion.MaxVersion = Convert.ToByte(VersionArray[0]);
            }
        
            int ByteStreamOffset= 0;

            int resultDim = 0;
            if(!ByteStreamUtilities.ReadInt32LI(out resultDim,
                                                    ref stream,
                                                ref ByteStreamOffset)) {
                throw new SVSException("Error reading resLen");
            }
            
            // devo aggiornarmi sempre: con il presell l'inspvs ha versione 1.2, la versione dell'inspection invece è 2.1

                if(_updateOutputs) {
                    OutputParams[0].IntResult = stream[ByteStreamOffset++];
                    OutputParams[1].IntResult = stream[ByteStreamOffset++];
                    OutputParams[2].IntResult = stream[ByteStreamOffset++];
                    // The fourth output byte is present from 3.0 of the given version.
                    if(InspVersion.CompareVersions(version, "3.0") >= 0) {
                       OutputParams[3].IntResult = stream[ByteStreamOffset++];
                    }
                }
                else {
                    if(InspVersion.CompareVersions(version,  "3.0") >= 0) {
                        ByteStreamOffset += 4;
                    }
                    else {
                        ByteStreamOffset += 3;
                    }
                }
            _updateOutputs = true;

            // The major number of the given version decides whether ExecutionResult is present.
            if(customVersion.MaxVersion >= 2) {
                if(!ByteStreamUtilities.ReadInt32LI(out ExecutionResult,
                                                    ref stream,
                                                    ref ByteStreamOffset))
                    throw new SVSException("Error reading ExecutionResult");
            }
            
            // Get tools and pool as stream
            int toolNum = Convert.ToInt32(stream[ByteStreamOffset++]);
            for(int i=0; i<toolNum; i++) {

                // Read toolLen
                int actualOffset = ByteStreamOffset;
                int toolLen = 0;
                if(!ByteStreamUtilities.ReadInt32LI(  out toolLen,
                                                    ref stream,
                                                    ref ByteStreamOffset))
                    throw new SVSException("Error reading toolLen (tool number " + i + ")");
                
                // Read toolName
                ByteStreamOffset++;

                string tName = "";
                if(!ByteStreamUtilities.ReadString(  out tName,
                                                    ref stream,
                                                    ref ByteStreamOffset)) {
                    Console.WriteLine("ERRORE IN LETTURA STRINGA ASCII");
                }
                // As above, the cursor jumps to the next record whether or not a tool matches.
                ByteStreamOffset = actualOffset + toolLen;

                foreach (SVSInspectionElement tool in ToolsPool) {
                    if(((LogicalTool)tool).ToolName.Equals(tName)) {

                        // The matching tool parses the record with the given version rather than
                        // the inspection's own version.
                        ByteStreamOffset = actualOffset;

                        // Assign tool result the value in the byte stream   
                        tool.SetResultFromStream(   ref stream,
                                                    ref ByteStreamOffset,
                                                    version);    

                        break;
                    }
                }
            }

            // Locator and ROI visibility updates work as in the first overload.
            locatorResult = true;
            if(LocatorInserted) {
                foreach (SVSInspectionElement tool in ToolsPool) {
                    if(SVSToolFactory.IsLocator(((LogicalTool)tool).ToolType)) {
                        locatorResult = ((LogicalTool)tool).Result;
                        break;
                    }
                }
            }

            // Update Execution status for each tool: if locator isn't found, disable tools that was under is control
            foreach(SVSInspectionElement tool in ToolsPool) {
                if(!SVSToolFactory.IsLogicalTool(((LogicalTool)tool).ToolType))
                    if(((LogicalTool)tool).Inputs.Count > 0) {
                       ((Tool)tool).ROIVisibleEnabled = ((LogicalTool)((LogicalTool)tool).Inputs[0]).Result;
                    }
            }
        
            ActivateInspectionEvent(new InspectionEventArgs(InspectionChanged.ResultsMsg));
        }
        
        /// <summary>
        /// Method used to load SVS Raw data info from a byte stream
        /// </summary>
        public void LoadFastInspectionResultFromStream(byte[] stream)
        {
            // Reads this layout: a length, the inspection name, output bytes (four from 3.0),
            // ExecutionResult, grab time from 2.1, execution time, output time from 2.1, a tool
            // count and tool records, then part counters from 3.0. Every version check uses the
            // inspection's own version.
            int ByteStreamOffset= 0;
            int resultDim = 0;
            if(!ByteStreamUtilities.ReadInt32LI(out resultDim,
                                                    ref stream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading resLen");

            string name = "";
            // The name is only printed to the console; nothing is compared against it.
            if(!ByteStreamUtilities.ReadString(out name, ref stream, ref ByteStreamOffset))
				throw new SVSException("Error reading name");
            
            System.Console.WriteLine("Nome ispezione: "+name);
            
            // Unlike LoadInspectionResultFromStream, this always stores the output bytes and
            // ignores _updateOutputs.
            OutputParams[0].IntResult = stream[ByteStreamOffset++];
            OutputParams[1].IntResult = stream[ByteStreamOffset++];
            OutputParams[2].IntResult = stream[ByteStreamOffset++];
            if(InspVersion.CompareVersions(InspectionVersion.ToString(), "3.0") >= 0)
            {
                OutputParams[3].IntResult = stream[ByteStreamOffset++];
            }

            if(!ByteStreamUtilities.ReadInt32LI(                  out ExecutionResult,
                                                    ref stream,
                                                    ref ByteStreamOffset))
                throw new SVSException("Error reading ExecutionResult");
            
            if(InspVersion.CompareVersions(
                InspectionVersion.ToString(),
                "2.1") >= 0) {
                // Versions before 2.1 carry only the execution time, and the grab and output times
                // keep their earlier values.
                if(!ByteStreamUtilities.ReadDoubleLI(out GrabTime,
                                                        ref stream,
                                                        ref ByteStreamOffset))
                    throw new SVSException("Error reading GrabTime");
            
            }
            if(!ByteStreamUtilities.ReadDoubleLI(  out ExecutionTime,
                                                    ref stream,
                                                    ref ByteStreamOffset))
                throw new SVSException("Error reading ExecutionTime");
            
            if(InspVersion.CompareVersions(
                InspectionVersion.ToString(),
                "2.1") >= 0) {
                if(!ByteStreamUtilities.ReadDoubleLI(out OutputTime,
                                                        ref stream,
                                                        ref ByteStreamOffset))
                    throw new SVSException("Error reading OutputTime");
            }
            System.Console.WriteLine("Grab: "+GrabTime+"ms   Exec: "+ExecutionTime+"ms   Out: "+OutputTime+"ms");

            // Get tools and pool as stream
            int toolNum = Convert.ToInt32(stream[ByteStreamOffset++]);
            for(int i=0; i<toolNum; i++) {

                // Fast tool records have no length prefix: one skipped byte, then the name. The
                // matching tool gets the record from its start and must read all of it so that the
                // next record lines up.
                int actualOffset = ByteStreamOffset;
                ByteStreamOffset++;

                // Read toolName
                string toolName = "";
                if(!ByteStreamUtilities.ReadString(out toolName,
                                                   ref stream,
                                                   ref ByteStreamOffset))
                    throw new SVSException("Error reading toolName (tool number " + i + ")");

                foreach (SVSInspectionElement tool in ToolsPool) {
                    if(((LogicalTool)tool).ToolName.Equals(toolName)) {
                        ByteStreamOffset = actualOffset;

                        // Assign tool result the value in the byte stream   
                        tool.SetFastResultFromStream(   ref stream,
                                                        ref ByteStreamOffset,
                                                        InspectionVersion.ToString());
                        break;
                    }
                }
            }
            
            // Messages from 3.0 carry the counters. For older ones they are counted here, a pass
            // when ExecutionResult is 0: counters 10/8/2 and a result of 3 become 11/8/3.
            if(InspVersion.CompareVersions(
                InspectionVersion.ToString(),
                "3.0") >= 0) {
                if(!ByteStreamUtilities.ReadInt32LI(  out PartCounter,
                                                    ref stream,
                                                    ref ByteStreamOffset))
                    throw new SVSException("Error reading PartCounter");
                if(!ByteStreamUtilities.ReadInt32LI(  out PartPassCounter,
                                                    ref stream,
                                                    ref ByteStreamOffset))
                    throw new SVSException("Error reading PartPassCounter");
                if(!ByteStreamUtilities.ReadInt32LI(  out PartFailCounter,
                                                    ref stream,
                                                    ref ByteStreamOffset))
                    throw new SVSException("Error reading PartFailCounter");
            }
            else {
                PartCounter++;
                if(ExecutionResult == 0)
                    PartPassCounter++;
                else
                    PartFailCounter++;
            }

            // ProdMsg is raised once, after the counters are updated.
            ActivateInspectionEvent(new InspectionEventArgs(InspectionChanged.ProdMsg));
        } //LoadFastInspectionResultFromStream

        /// <summary>
        /// Method used to load SVS Raw data info from a byte stream with a defined version
        /// </summary>
        public void LoadFastInspectionResultFromStream( byte[] stream, 
                                                        string version) {
            // Saves the inspection's version and switches InspVersion to the given one until the
            // end of the call. Tools therefore also parse with the given version, since
            // InspectionVersion.ToString() returns it.
            string thisVersion = InspectionVersion.ToString();
            string[] VersionArray = version.Split('.');
            if(VersionArray.Length >= 2) {
                InspectionVersion.MinVersion = Convert.ToByte(VersionArray[1]);
                InspectionVersion.MaxVersion = Convert.ToByte(VersionArray[0]);
            }

            int ByteStreamOffset= 0;
            int resultDim = 0;
            if(!ByteStreamUtilities.ReadInt32LI(out resultDim,
                                                    ref stream,
                                                ref ByteStreamOffset))
                throw new SVSException("Error reading resLen");

            string name = "";
            if(!ByteStreamUtilities.ReadString(out name, ref stream, ref ByteStreamOffset))
				throw new SVSException("Error reading name");
            
            System.Console.WriteLine("Nome ispezione: "+name);
            
            OutputParams[0].IntResult = stream[ByteStreamOffset++];
            OutputParams[1].IntResult = stream[ByteStreamOffset++];
            OutputParams[2].IntResult = stream[ByteStreamOffset++];
            // Layout choices from here on follow the given version string.
            if(InspVersion.CompareVersions(version, "3.0") >= 0)
            {
                OutputParams[3].IntResult = stream[ByteStreamOffset++];
            }

            if(!ByteStreamUtilities.ReadInt32LI(                  out ExecutionResult,
                                                    ref stream,
                                                    ref ByteStreamOffset))
                throw new SVSException("Error reading ExecutionResult");
            
            if(InspVersion.CompareVersions(version, "2.1") >= 0) {
                if(!ByteStreamUtilities.ReadDoubleLI(out GrabTime,
                                                        ref stream,
                                                        ref ByteStreamOffset))
                    throw new SVSException("Error reading GrabTime");
            
            }
            if(!ByteStreamUtilities.ReadDoubleLI(  out ExecutionTime,
                                                    ref stream,
                                                    ref ByteStreamOffset))
                throw new SVSException("Error reading ExecutionTime");
            
            if(InspVersion.CompareVersions(
                version,
                "2.1") >= 0) {
                if(!ByteStreamUtilities.ReadDoubleLI(out OutputTime,
                                                        ref stream,
                                                        ref ByteStreamOffset))
                    throw new SVSException("Error reading OutputTime");
            }

            // Get tools and pool as stream
            int toolNum = Convert.ToInt32(stream[ByteStreamOffset++]);
            for(int i=0; i<toolNum; i++) {

                int actualOffset = ByteStreamOffset;
                ByteStreamOffset++;

                // Read toolName
                string toolName = "";
                if(!ByteStreamUtilities.ReadString(out toolName,
                                                   ref stream,
                                                   ref ByteStreamOffset))
                    throw new SVSException("Error reading toolName (tool number " + i + ")");

                foreach (SVSInspectionElement tool in ToolsPool) {
                    if(((LogicalTool)tool).ToolName.Equals(toolName)) {
                        ByteStreamOffset = actualOffset;

                        // Assign tool result the value in the byte stream   
                        tool.SetFastResultFromStream(   ref stream,
                                                        ref ByteStreamOffset,
                                                        InspectionVersion.ToString());
                        break;
                    }
                }
            }
            
            // The counters work as in the overload above, using the given version.
            if(InspVersion.CompareVersions(version, "3.0") >= 0) {
                if(!ByteStreamUtilities.ReadInt32LI(  out PartCounter,
                                                    ref stream,
                                                    ref ByteStreamOffset))
                    throw new SVSException("Error reading PartCounter");
                if(!ByteStreamUtilities.ReadInt32LI(  out PartPassCounter,
                                                    ref stream,
                                                    ref ByteStreamOffset))
                    throw new SVSException("Error reading PartPassCounter");
                if(!ByteStreamUtilities.ReadInt32LI(  out PartFailCounter,
                                                    ref stream,
                                                    ref ByteStreamOffset))
                    throw new SVSException("Error reading PartFailCounter");
            }
            else {
                PartCounter++;
                if(ExecutionResult == 0)
                    PartPassCounter++;
                else
                    PartFailCounter++;
            }

            // Puts back the saved version before the event, so listeners see the inspection's own
            // version.
            VersionArray = thisVersion.Split('.');
            if(VersionArray.Length >= 2) {
                InspectionVersion.MinVersion = Convert.ToByte(VersionArray[1]);
                InspectionVersion.MaxVersion = Convert.ToByte(VersionArray[0]);
            }
            
            ActivateInspectionEvent(new InspectionEventArgs(InspectionChanged.ProdMsg));
        } //LoadFastInspectionResultFromStream

        /// <summary>
        /// Method used to obtain the inspection statistics as label/value strings
        /// </summary>
        public string[] Statistics(System.Globalization.CultureInfo culture)
        {
            // Labels come from the named resource set in this assembly and are looked up for the
            // given culture on each call.
            System.Resources.ResourceManager r = new ResourceManager("InspmanagerDLL.Labels.DS.SVSInspection.culture", this.GetType().Assembly);
            // Fixed 30-slot layout: label and value pairs separated by empty slots. Callers read
            // it by position, so no slot may move.
            string[] stat = new string[30];

            double pExecTime = GrabTime + ExecutionTime + OutputTime;
            // Calling Statistics also updates WorstExecutionTime, so the worst time only grows
            // when this method runs.
            if (pExecTime > WorstExecutionTime) WorstExecutionTime = pExecTime;
            
            double passPercent = 0;
            double failPercent = 0;
            // Percentages stay 0 when no parts were counted, so there is no division by zero. For
            // example, 8 passes out of 10 give 80 and 20.
            if (PartCounter != 0)
            {
                passPercent = Convert.ToDouble(PartPassCounter) / Convert.ToDouble(PartCounter) * 100;
                failPercent = Convert.ToDouble(PartFailCounter) / Convert.ToDouble(PartCounter) * 100;
            }

            stat[0] = r.GetString("inspParams_grab", culture);
            stat[1] = GrabTime.ToString("0.00")+" "+r.GetString("inspParams_exTimeUnits", culture);
            stat[2] = "";
            stat[3] = "";
            stat[4] = "";

            stat[5] = r.GetString("inspParams_outDel", culture);
            stat[6] = OutputParams[0].Delay.ToString("0.00") + " " + r.GetString("inspParams_exTimeUnits", culture);
            stat[7] = "";
            stat[8] = "";
            stat[9] = "";

            stat[10] = r.GetString("inspParams_outDur", culture);
            stat[11] = OutputTime.ToString("0.00") + " " + r.GetString("inspParams_exTimeUnits", culture);
            stat[12] = "";
            stat[13] = "";
            stat[14] = "";

            stat[15] = r.GetString("inspParams_totalTime", culture);
            stat[16] = pExecTime.ToString("0.00") + " ms";

            // Convert.ToInt32 rounds to the nearest integer, with halves going to the even one, so
            // 62.5 shows as 62.
            stat[17] = PartPassCounter.ToString() + " " + r.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(passPercent).ToString() + "% )";
            stat[18] = PartFailCounter.ToString() + " " + r.GetString("inspParams_partUnits", culture) + " ( " + Convert.ToInt32(failPercent).ToString() + "% )";
            stat[19] = PartCounter.ToString() + " " + r.GetString("inspParams_partUnits", culture);
            double pDelayExecTime = GrabTime + ExecutionTime;
            // The rate uses the full cycle time unless the first output's delay is longer than
            // grab plus execution; then the delay plus output time sets it. For example, times
            // 5/10/5 with no delay give 1000/20 = 50.00; a delay of 30 gives 1000/(30+5) = 28.57.
            if(OutputParams[0].Delay == 0 || (OutputParams[0].Delay != 0 && pDelayExecTime > OutputParams[0].Delay))
            {
                stat[20] = r.GetString("inspParams_InspPerSec", culture);
                stat[21] = "";
                stat[22] = "";
                stat[23] = "";
                // A total time of zero shows 0.00 instead of dividing by it.
                stat[24] = (pExecTime != 0) ? (1000 / pExecTime).ToString("0.00") + " " + r.GetString("inspParams_InspPerSecUnits", culture) : (0).ToString("0.00") + " " + r.GetString("inspParams_InspPerSecUnits", culture);
            }
            else
            {
                stat[20] = r.GetString("inspParams_InspPerSec", culture);
                stat[21] = "";
                stat[22] = "";
                stat[23] = "";
                stat[24] = (pExecTime != 0) ? (1000 / (OutputParams[0].Delay + OutputTime)).ToString("0.00") + " " + r.GetString("inspParams_InspPerSecUnits", culture) : (0).ToString("0.00") + " " + r.GetString("inspParams_InspPerSecUnits", culture);
            }

            stat[25] = r.GetString("inspParams_worstTime", culture);
            stat[26] = WorstExecutionTime.ToString("0.00") + " ms";
            stat[27] = "";
            stat[28] = "";
            stat[29] = "";

            return stat;
        } //Statistics

        /// <summary>
        /// Method used to convert a SVS inspection from a known version to another known version
        /// </summary>
        public bool ConvertVersion(string newVersion){

            // Setting InspectionVersion raises a Version event before any adjustment. Below 3.0, a
            // SOFTWARE trigger mode then becomes CONTINUOUS.
            InspectionVersion = InspVersion.GetVersionFromString(newVersion);

            //se versione < 3.0 e trigger mode == SOFTWARE pongo a CONTINUOUS
            if(InspVersion.CompareVersions(InspectionVersion.ToString(), "3.0") < 0 &&
                ParamsTable.GetTriggerModeAsString(TriggerParams.TriggerMode).Equals("SOFTWARE"))
               TriggerParams.TriggerMode = ParamsTable.GetByte("CONTINUOUS");

            //La versione 3.0 non supporta i nuovi modi
            if(InspVersion.CompareVersions(InspectionVersion.ToString(), "4.0") < 0){
                // Below 4.0, SAVE_NO_OVERRUN becomes SAVE_NEVER.
                VisionToolLibrary5.IMG_SAVING_MODES mode = this.ImageSavingMode.Mode;
                if(mode.Equals(VisionToolLibrary5.IMG_SAVING_MODES.SAVE_NO_OVERRUN))
                   this.ImageSavingMode.Mode = VisionToolLibrary5.IMG_SAVING_MODES.SAVE_NEVER;
            }

            //Se versione 4.0 o superiore allora il save_imm contiene solo il valore corretto
            if(InspVersion.CompareVersions(InspectionVersion.ToString(), "4.0") >= 0){
                // From 4.0 only SAVE_NO_OVERRUN and SAVE_NEVER are kept; any other mode becomes
                // SAVE_NEVER.
                VisionToolLibrary5.IMG_SAVING_MODES mode = this.ImageSavingMode.Mode;
                if(!mode.Equals(VisionToolLibrary5.IMG_SAVING_MODES.SAVE_NO_OVERRUN)){
                    mode = this.ImageSavingMode.Mode;
                    if(!mode.Equals(VisionToolLibrary5.IMG_SAVING_MODES.SAVE_NEVER))
                        this.ImageSavingMode.Mode = VisionToolLibrary5.IMG_SAVING_MODES.SAVE_NEVER;
                }
            }

            //Rimuovo i tool che non sono più supportati dalla versione
            ArrayList toolRemoved = new ArrayList();
            // Tools whose own ConvertVersion returns false are collected first, because removing
            // items from ToolsPool while enumerating it would throw.
            foreach (SVSInspectionElement tool in ToolsPool) {
                if(!tool.ConvertVersion(newVersion))
                    toolRemoved.Add(tool);
            }

            foreach (LogicalTool rtool in toolRemoved) {
                //rimuovo dagli ingressi dei tool
                foreach (LogicalTool tool in ToolsPool) {
                    // Each dropped tool is taken out of every other tool's inputs. Logical outputs
                    // that used it lose it and fall back to EXECUTION_STATUS.
                    if(!tool.Equals(rtool) && tool.Inputs.Contains(rtool))
                        tool.RemoveInput(rtool);
                }

                //rimuovo dagli ingressi delle uscite logiche
                foreach(InspOutputParams output in this.InspectionOutputParams)
                {
                    if(output.Mode == VisionToolLibrary5.OUTPUT_MODES.LOGICAL_OUTPUT && output.Inputs.Contains(rtool))
                    {
                        output.RemoveInput(rtool);
                        output.Mode = VisionToolLibrary5.OUTPUT_MODES.EXECUTION_STATUS;
                    }
                }
            }

            //Rimuovo i tool
            foreach (SVSInspectionElement rtool in toolRemoved) {
                // RemoveTool updates the tracked references and raises ToolsPoolList once for each
                // removed tool.
                RemoveTool(rtool);
            }

            // Always returns true, so the dropped tools are the only sign that the conversion lost
            // something.
            return true;
        } //ConvertVersion

        /// <summary>
        /// Returns the bitmask assigned to the params list
        /// </summary>
        protected byte GetBitMaskFromParamsList() {
            // Starts from 0xFF and, for each key, sets or clears that key's bit from
            // BitParamsTable, so bits that no key owns stay set. A ParamsList key missing from
            // BitParamsTable throws KeyNotFoundException.
            byte mask = 0xFF;
            foreach (KeyValuePair<string, bool> item in ParamsList) {
                if(item.Value)
                    ByteStreamUtilities.MaskSet(ref mask,
                        BitParamsTable[item.Key]);
                else
                    ByteStreamUtilities.MaskUnSet(ref mask, BitParamsTable[item.Key]);
            }

            return mask;
        }

        /// <summary>
        /// Assing the corresponding boolean value to each flag in the params list
        /// </summary>
        protected void SetParamsListFromBitMask(byte mask) {
            // Only BitParamsTable keys are updated. Assigning through the indexer adds the key to
            // ParamsList if it was not there.
            foreach(string key in BitParamsTable.Keys)
            {
                ParamsList[key] = ByteStreamUtilities.MaskTest(mask, BitParamsTable[key]);
            }
        }
        #endregion
    } //SVSInspection
} //InspManagerDLL
