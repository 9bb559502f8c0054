/*
 * Copies and pastes tools inside the tool container, and declares the form's static file paths and
 * callback delegate types. SetCopyPasteProperties wires the container's copy and paste events to
 * handlers that share cloneCollection and locationWhereToolIsToBePasted. Copy stores a clone of a
 * non-locator tool and remembers its ROI position. Paste, allowed only in the Reading step, takes
 * the clone, gives it a unique name through the shared _toolCounter, then adds it and moves its
 * ROI. The wiring must run before either event fires, although copy also creates the collection if
 * it is missing.
 */
namespace LayoutEFbis
{
    #region Usings

    using static BitmapUtilities;
    using InspManagerDLL;
    using System;
    using System.Drawing;
    using System.IO;
    using System.IO.Compression;
    using System.IO.Ports;
    using System.Security.Cryptography;
    using System.Threading;
    using System.Windows;
    using System.Windows.Forms;
    using System.Xml;
    using VisionToolLibrary5;
    using VisionToolLibrary5.Utils;
    using WPFResourceLibrary.Shared;
    using Point = System.Drawing.Point;
    using ThreadState = System.Threading.ThreadState;

    #endregion

    public partial class Form1 : Form
    {
        private void SetToolContainerProperties()
        {
            // At present the only container setup is the copy and paste wiring.
            SetCopyPasteProperties();
        }

        private void SetCopyPasteProperties()
        {
            // A new collection is created here, so any clone stored before this call is dropped.
            cloneCollection = new LayoutEFbis.Clone.CloneCollection();
            toolContainer1.ToolCopyFired += new ToolContainer.ToolCopyEventHandler(toolContainer1_ToolCopy);
            toolContainer1.ToolPasteFired += new ToolContainer.ToolPasteEventHandler(toolContainer1_ToolPaste);
        }

        private void toolContainer1_ToolCopy(Tool tool)
        {
            // Created on demand so that a copy works even if the wiring step has not created the
            // collection.
            if (cloneCollection == null)
            {
                cloneCollection = new LayoutEFbis.Clone.CloneCollection();
            }

            // The clone is tagged with the current inspection version string. The copied tool's
            // ROI location is the starting point from which later pastes are offset.
            if (tool != null && !SVSToolFactory.IsLocator((tool as LogicalTool).ToolType))
            {
                cloneCollection.Store(new LayoutEFbis.Clone.ToolCloneElement(tool, _curInspection.InspectionVersion.ToString()));
                locationWhereToolIsToBePasted = new Point(tool.ToolRoi.RifLocation.X, tool.ToolRoi.RifLocation.Y);
            }
            else if (tool != null && SVSToolFactory.IsLocator((tool as LogicalTool).ToolType))
            {
                // Locators are not stored. Copying one clears whatever clone was stored before and
                // shows an information message instead.
                cloneCollection.Reset();

                DisplayMessage((int)LogMessageType.INFO_MSG, workerWindow_message73);
            }
        }

        private void toolContainer1_ToolPaste()
        {
            Tool pastedTool = null;
            if (cloneCollection != null)
            {
                SVSInspectionElement clonedElement = cloneCollection.Retrieve();
                // Outside the Reading step, or with nothing stored, a paste does nothing.
                if (clonedElement != null && _step == (int)eLayoutManagerState.Reading)
                {
                    pastedTool = clonedElement as Tool;
                    if (pastedTool != null)
                    {
                        // Inspections of version "1.0" or "1.2" get ASCII-only tools. Every other
                        // version clears the flag, so the clone follows the target inspection and
                        // not its source.
                        if (_curInspection.InspectionVersion.ToString().Equals("1.2") || _curInspection.InspectionVersion.ToString().Equals("1.0"))
                        {
                            (pastedTool as LogicalTool).ASCIIOnly = true;
                        }
                        else
                        {
                            (pastedTool as LogicalTool).ASCIIOnly = false;
                        }

                        // Renaming and repositioning happen before AddTool, so the tool joins the
                        // inspection with a name that no tool in the pool already uses.
                        ResetToolState(pastedTool);

                        // The change event and the ROI move happen only if the add succeeds. The
                        // event carries the new name, not the copied tool's name.
                        if (AddTool(clonedElement))
                        {
                            (pastedTool as LogicalTool).ActivateToolEvent(new ToolEventArgs((int)ToolEventArgs.EventType.TOOL_CHANGED, (clonedElement as LogicalTool).ToolName));

                            // The position is worked out from the stored location and the ROI's
                            // current height and width, then passed as a WPF point.
                            Point positionWhereToolIsToBePasted = GetToolPosition(locationWhereToolIsToBePasted, pastedTool.ToolRoi.CurrentSize.Height, pastedTool.ToolRoi.CurrentSize.Width);

                            pastedTool.ToolRoi.UpdateRoiPosition(new System.Windows.Point(positionWhereToolIsToBePasted.X, positionWhereToolIsToBePasted.Y));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Order matters here: the unique name must be built into _curToolName before it is
        /// assigned, and the stored paste location moves on each time a paste is made.
        /// </summary>
        private void ResetToolState(Tool clonedTool)
        {
            string localName = GetToolName(clonedTool);

            // localName is replaced by the unique name, and the same value is left in
            // _curToolName, which the next line reads.
            PerformPreToolAdditionSteps(ref localName, (clonedTool as LogicalTool).ToolType);

            (clonedTool as LogicalTool).ToolName = _curToolName;

            // Each paste moves the location first, so the first paste of a tool copied at (100,
            // 50) is positioned from (110, 60) and the next from (120, 70).
            IncrementLastPastedToolPosition(clonedTool);
            ResetCorrespondingLogicalToolPosition(clonedTool);
        }

        /// <summary>
        /// Sets both logical corner coordinates to -10, away from the copied tool's values. The ROI
        /// is moved separately after the add.
        /// </summary>
        private void ResetCorrespondingLogicalToolPosition(LogicalTool clonedTool)
        {
            clonedTool.TopLeftX = -10;
            clonedTool.TopLeftY = -10;
        }

        private void IncrementLastPastedToolPosition(Tool clonedTool)
        {
            locationWhereToolIsToBePasted.X += 10;
            locationWhereToolIsToBePasted.Y += 10;

            // Wraps around when the next location would leave too little room for the ROI plus two
            // margins. For example, with a container 400 wide, an ROI 100 wide and a margin of 5,
            // any X of 290 or more sends both X and Y back to 10.
            if (locationWhereToolIsToBePasted.X >= toolContainer1.Width - clonedTool.ToolRoi.RifSize.Width - 2 * ToolContainer.CANVAS_MINIMUM_MARGIN
                || locationWhereToolIsToBePasted.Y >= toolContainer1.Height - clonedTool.ToolRoi.RifSize.Height - 2 * ToolContainer.CANVAS_MINIMUM_MARGIN)
            {
                locationWhereToolIsToBePasted.X = 10;
                locationWhereToolIsToBePasted.Y = 10;
            }
        }

        private string GetToolName(Tool tool)
        {
            // The base name comes from the tool type. If the type has no name, the clone's own
            // name is used, so a pasted tool gets a new number added to its old name.
            string localName = VisionToolLibrary5.Utils.ToolName.GetToolName((tool as LogicalTool).ToolType);

            if (localName == null)
            {
                localName = (tool as LogicalTool).ToolName;
            }

            return localName;
        }

        private void PerformPreToolAdditionSteps(ref string toolName, ToolType toolType)
        {
            _curToolType = toolType;
            // The counter goes up before the first check and is never reset here, so numbers are
            // shared across all additions. With a base of "Blob" and a counter of 2, the first try
            // is "Blob3". If that name is taken, the next try is "Blob4", and the whole pool is
            // scanned again from the start.
            _toolCounter++;
            _curToolName = toolName + _toolCounter.ToString();
            bool conflict = true;
            while (conflict)
            {
                conflict = false;
                foreach (LogicalTool lt in _curInspection.InspectionToolsPool)
                {
                    if (lt.ToolName.Equals(_curToolName))
                    {
                        _toolCounter++;
                        _curToolName = toolName + _toolCounter.ToString();
                        conflict = true;
                        break;
                    }
                }
            }
            toolName = _curToolName;
            // Every addition marks the inspection as not saved, both on the PC and on the sensor.
            _savedOnPC = false;
            _savedOnSensor = false;
        }

        #region Variables

        /// <summary>
        /// These static paths are fixed once, from the current directory when the type is first
        /// used. Changing the working directory later does not move them.
        /// </summary>
        private static string _initialDir = Environment.CurrentDirectory;

        private static string _systemsIntialDir = Environment.CurrentDirectory;

        private static string _logFileName = Path.Combine(_initialDir, "LogFile.txt");

        private static string _curImageName = Path.Combine(_initialDir, @"SYSTEM/CurImage.bmp");

        private static string _curRefImageName = Path.Combine(_initialDir, @"SYSTEM/RefImage.bmp");

        private static string _setupImagesDir = Path.Combine(_initialDir, "Images");

        /// <summary>
        /// The image-loading folder starts out equal to the setup images folder and can be changed
        /// on its own later.
        /// </summary>
        private static string _loadImagesDir = _setupImagesDir;

        private static string _userImagesDir = Path.Combine(_initialDir, "MyImages");

        private static string _downLoadImagesDir = Path.Combine(_initialDir, "DLoadImages");

        private static string _diagnDir = Path.Combine(_initialDir, "Diagnosys");

        private static string _configPath = Path.Combine(_initialDir, @"SYSTEM/config.ini");

        private static string _sensorConfigPath = Path.Combine(_initialDir, @"SYSTEM/sensorconfig.ini");

        private static string _projectDir = Path.Combine(_initialDir, "Projects");

        private static string _settingsDir = Path.Combine(_initialDir, "Settings");

        private static string _backupDir = Path.Combine(_initialDir, "Projects/Backup");

        private static string _tempPath = Path.Combine(_projectDir, "TMP");

        private static string _tempImgPath = Path.Combine(_tempPath, "tempImg.bmp");

        private static string _firmwareDir = Path.Combine(_initialDir, "Firmware");

        private static string _tempFWPath = Path.Combine(_firmwareDir, "TMP");

        private static string helpPath = Path.Combine(_initialDir, "Help");

        private static string dataVS2manualPath = Path.Combine(_initialDir, @"Help/en_00.pdf");

        private static string vSMmanualPath = Path.Combine(_initialDir, @"Help/talronor_en_00.pdf");

        private static string _disposedImageFile = Path.Combine(_initialDir, @"SYSTEM/disposed.bmp");

        /// <summary>
        /// Images saved during runs go to the user images folder by default.
        /// </summary>
        private static string _savingRunImagesDir = _userImagesDir;

        private static string _rescueInsp = Path.Combine(_initialDir, @"Projects/ORRescueInspection.svs");

        /// <summary>
        /// The OR entries use the .svs extension, and the AOR, ID and PRO entries use .svs2.
        /// </summary>
        private static string _OR_collaudoInsp = Path.Combine(_initialDir, @"Projects/ORRescueInspection.svs");

        private static string _AOR_collaudoInsp = Path.Combine(_initialDir, @"Projects/AORRescueInspection.svs2");

        private static string _ID_collaudoInsp = Path.Combine(_initialDir, @"Projects/IDRescueInspection.svs2");

        private static string _PRO_collaudoInsp = Path.Combine(_initialDir, @"Projects/PRORescueInspection.svs2");

        #endregion

        #region Enumerations

        /// <summary>
        /// File kinds the form tells apart: bitmap images and inspection projects.
        /// </summary>
        private enum FILE_EXTENSIONS
        {
            BMP,

            SVS
        }

        #endregion

        #region Delegates

        /// <summary>
        /// Delegate types that match the form's callback methods. The ref parameters let the called
        /// method replace the byte stream, document or inspection it was given.
        /// </summary>
        private delegate void AdjustLayoutCallBack();

        private delegate void DisplayMessageCallBack(int messageType, string message, bool autoHide);

        private delegate byte[] GetSVSInspectionAsStreamCallBack();

        private delegate XmlDocument GetSVSInspectionAsXmlDocumentCallBack();

        private delegate void LoadFastInspectionResultFromStreamCallback(byte[] results, SVSInspection inspection);

        private delegate void LoadImagesCallBack(string[] images);

        private delegate void LoadInspectionResultFromStreamCallback(byte[] results, SVSInspection inspection);

        private delegate byte[] LoadSVSInspectionFromStreamCallBack(ref byte[] inspectionStream);

        private delegate void LoadSVSInspectionFromXmlDocumentCallBack(ref XmlDocument doc);

        private delegate bool ManageChangeStepCallBack(int stepNbr);

        private delegate void ManageDiagnosticStatusCallBack();

        private delegate void ManageFSUpdatesCallBack(VisionToolLibrary5.UserEventArgs evt);

        private delegate void ManageFastDiagnosticStatusCallBack();

        /// <summary>
        /// Returns bytes and may also hand back a replaced inspection through tempInspection. The
        /// rescue variant also takes a version string.
        /// </summary>
        private delegate byte[] ManageLoadCollaudoInspectionCallBack(XmlDocument inspectionDocument, ref SVSInspection tempInspection);

        private delegate void ManageLoadFromPCCallBack(XmlDocument inspectionDocument);

        private delegate byte[] ManageLoadRescueInspectionCallBack(XmlDocument inspectionDocument, string bsVersion, ref SVSInspection tempInspection);

        private delegate void ManageLoadToolsCallBack();

        private delegate void ManageLoadingInspCallBack();

        private delegate void ManageResolutionCallBack(Bitmap img);

        private delegate void ManageSaveInspectionCallBack();

        private delegate XmlDocument ManageSaveOnPCCallBack();

        private delegate bool RestoreInspectionCallback(int slot, string inspectionPath, string version);

        private delegate void SetCursorCallBack(Cursor cusror);

        private delegate void SetDiagramCallBack(SVSFrame imageFrame);

        private delegate void SetImageCallBack(Image image);

        private delegate void UpdateAfterCrashCallBack();

        private delegate void UpdateCultureCallBack();

        private delegate void UpdateImgSavingCallBack();

        private delegate void UpdateOutputPanelAdvCallBack(string ethernetStringResult, string serialStringResult);

        /// <summary>
        /// Takes the status label to update as well as the text, so one callback can serve several
        /// labels.
        /// </summary>
        private delegate void UpdateStatuscallBack(ToolStripStatusLabel label, string statusMessage);

        #endregion
    }
}
