/*
 * Drives the form's three-step workflow (setup, teach, run) and its offline/online state, and
 * turns results from the simulator connection into output and image-saving flags. ChangeStep runs
 * on the UI thread. It asks VerifyStepPreconditions for permission, then reconfigures panels, the
 * film strip, menus and help for the target step, and can call UpdateInspectionResults on the way
 * into teach or run. UpdateInspectionResults sends the inspection to simCommManager, teaches or
 * executes, reads back the result bytes and formats the result strings. It then loads the results
 * into _curInspection and calls UpdateOutputs and UpdateImgSaving, which derive IntResult flags
 * from the tools' results. The fields _step, _state, Teaching, ToolModified and _curInspection
 * carry state between these methods.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;//Process


using WPFResourceLibrary;
using VisionToolLibrary5;
using VisionToolLibrary5.Utils;

using InspManagerDLL;
using DotNetSkin.SkinControls;
using Microsoft.Win32;



namespace LayoutEFbis
{
    /// <summary>
    /// Summary description for Form1.
    /// </summary>
    public partial class Form1 : Form
    {
        /// <summary> 
        /// Manage change step functions
        /// </summary>
        private bool ChangeStep(int step)
        {
            // When called off the UI thread, the method re-enters itself through a synchronous
            // Invoke on the form's thread and returns that call's bool, so every control update
            // below runs on the UI thread.
            if (InvokeRequired)
            {
                ManageChangeStepCallBack d = new ManageChangeStepCallBack(ChangeStep);
                return (bool)Invoke(d, new object[] { step });

            }

            else
            {
                // Asking for the step that is already current does nothing and returns true, so
                // repeated selection of the same step does not reset panels or reload images.
                if (_step != step) // only if is a reale step change
                {
                    // Both the current and the requested step go to the precondition check. A code
                    // of 0 lets the switch run. Codes 1 and 2 show the error messages in the else
                    // branch. Any other nonzero code returns false with no message.
                    int returnCode = VerifyStepPreconditions(_step, step);
                    if (returnCode == 0)
                    {
                        // A step value other than 1, 2 or 3 that passes the precondition check
                        // matches no case, so _step stays as it was and the method still returns
                        // true.
                        switch (step)
                        {
                            case 1: //Setup
                                VisionToolLibrary5.Utils.LogUtilities.PrintLogMessage("CHANGE STEP: 1");
                                // Steps 1 and 2 store _step before doing their work. Step 3 stores
                                // it only after its results block, which reads the previous value
                                // of _step.
                                _step = 1;
                                Teaching = false;

                                // Each step stops live acquisition before changing panels, so no
                                // live stream keeps running into setup, teach or run.
                                if (_live)
                                    StopLive();
                                stepsPanel1.TestButtonEnabled = true;
                                stepsPanel1.SettingsButtonEnabled = true;

                                // This only ever enables the start button. When RunEnabled returns
                                // false the button keeps whatever state it already had.
                                // UpdateInspectionResults is the place that sets it both ways.
                                if (RunEnabled())
                                    stepsPanel1.StartButtonEnabled = true;

                                stepsPanel1.StepSelected = 1;
                                splitter221.ButtonsVisible = false;

                                // Setup uses pre-run mode 1 and hides all ROIs. The focused tool
                                // loses its focus and its adorners, so nothing on the canvas stays
                                // editable-looking.
                                if (_curInspection != null)
                                {
                                    _curInspection.PreRunMode = 1;
                                    SetROIVisible(false);
                                    // Only entries that are concrete Tool instances carry a
                                    // ToolRoi with adorners. The type test skips null and purely
                                    // logical entries.
                                    if (_curToolFocused != null && _curToolFocused is Tool)
                                    {
                                        ((Tool)_curToolFocused).HasFocus = false;
                                        ((Tool)_curToolFocused).ToolRoi.HideAdorners();
                                    }

                                    //ToolContainer has no adorners
                                    toolContainer1.Invalidate();

                                    // If either the configured or the current model type is 0 or
                                    // 2, resolution index 0 is forced and locked. Any other
                                    // combination, for example 1 and 1, leaves the resolution
                                    // selector enabled.
                                    if (_modelType == 0 || _currentModelType == 0 || _modelType == 2 || _currentModelType == 2)	// SV640
                                    {
                                        livePanel2.ResolutionIndex = 0;
                                        livePanel2.ResolutionIndexEnabled = false;
                                    }
                                    else
                                        livePanel2.ResolutionIndexEnabled = true;
                                }

                                // An empty film strip gets the current image loaded into it, so
                                // setup shows at least the frame last displayed when one exists.
                                if (filmStripContainer1.FilmStrip.IsEmpty && _curImage != null)
                                    filmStripContainer1.FilmStrip.LoadImage(_curImage);

                                // Teach sets Oscurated to true, while setup and run set it back to
                                // false.
                                filmStripContainer1.FilmStrip.Oscurated = false;

                                //TOOL STRIP
                                FSUpToolStripButton.Enabled = filmStripContainer1.FilmStrip.ShiftBEnabled;
                                // The navigation buttons mirror whether the film strip can shift
                                // backward or forward. The same pairing is used again in step 3.
                                FSDownToolStripButton.Enabled = filmStripContainer1.FilmStrip.ShiftFEnabled;

                                filmStripContainer1.ButtonBackEnabled = filmStripContainer1.FilmStrip.ShiftBEnabled;
                                filmStripContainer1.ButtonFwEnabled = filmStripContainer1.FilmStrip.ShiftFEnabled;


                                if (_curInspection != null)
                                    FSLoadImage.Enabled = true;

                                // Unloading is offered only when the film strip holds images.
                                if (!filmStripContainer1.FilmStrip.IsEmpty)
                                    FSUnload.Enabled = true;
                                else
                                    FSUnload.Enabled = false;

                                // A pending mouse capture is abandoned: the default cursor is
                                // restored, both combo boxes are reset and the flag is cleared.
                                // Step 3 repeats the same sequence.
                                if (_mouseCapture)
                                {
                                    SetCursor(Cursors.Default);
                                    stepsPanel1.ResetToolComboBox();
                                    stepsPanel1.ResetLocatorComboBox();
                                    _mouseCapture = false;
                                }

                                //Menu
                                saveImageButton.Enabled = true;
                                scrImageButton.Enabled = true;

                                // _state 0 is offline and shows the reference-image setup panel.
                                // Any other state shows the live panel.
                                if (_state == 0) // offline
                                    AdjustControlPanel(refImageSetupPanel);
                                else
                                    AdjustControlPanel(livePanel2);

                                AdjustHelpFile();
                                filmStripContainer1.FilmStrip.Oscurated = false;

                                SetEnableOutputs(true);
                                SetEnableStatistics(true);

                                // The inputs button and the tool container are selected unless the
                                // inputs panel already has focus.
                                if (_activePanel != PanelInFocus.INPUTS)
                                    SetButtonSelected(ipButton, toolContainer1);

                                // The outputs button follows _outputsPanelEnabled in every step.
                                stepsPanel1.OutputButtonEnabled = _outputsPanelEnabled;

                                //Focusing
                                focusingToolBtn.Enabled = true;

                                break;
                            // Teach works only on the reference image, so film strip navigation
                            // and loading are turned off further down in this case.
                            case 2: //Teach
                                VisionToolLibrary5.Utils.LogUtilities.PrintLogMessage("CHANGE STEP: 2");
                                _step = 2;
                                // Without an SVS connection the UI is forced to offline and _state
                                // is set to 0 directly, bypassing SetState. This means no
                                // simulator connect or SVS disconnect is attempted here.
                                if (!svsConnManager.IsConnected)
                                {
                                    stepsPanel1.OffLineChecked = true;
                                    stepsPanel1.OnLineChecked = false;
                                    _state = 0;
                                }

                                if (_live)
                                    StopLive();
                                stepsPanel1.TestButtonEnabled = true;
                                stepsPanel1.SettingsButtonEnabled = true;
                                if (RunEnabled())
                                    stepsPanel1.StartButtonEnabled = true;

                                // The step-2 button may still be disabled, so it is enabled before
                                // it is selected.
                                if (!stepsPanel1.StepEnabled(2))
                                    stepsPanel1.SetStepEnabled(2, true);
                                if (stepsPanel1.StepSelected != 2)
                                    stepsPanel1.StepSelected = 2;
                                // Teaching must be true before UpdateInspectionResults runs below.
                                // With it set, that call re-sends the inspection and teaches on
                                // the reference frame instead of executing on the current frame.
                                Teaching = true;
                                if (_curInspection != null)
                                    _curInspection.PreRunMode = 1;

                                filmStripContainer1.FilmStrip.Oscurated = true;

                                // refresh the ReferenceImage and the VideoControllerImage
                                if (_refImage != null && _curInspection != null)
                                {
                                    // The layout is set to None before a new background is
                                    // assigned, the same as in step 3.
                                    if (toolContainer1.BackgroundimageLayout != ImageLayout.None)
                                        toolContainer1.BackgroundimageLayout = ImageLayout.None;

                                    // The background and _curImage each get their own clone of
                                    // _refImage. Disposing or changing either one therefore leaves
                                    // the reference image and the other copy untouched.
                                    toolContainer1.BackgroundImage = (Image)(_refImage.Clone());
                                    _curImage = (Image)(_refImage.Clone());
                                    // The zoom is recomputed for the newly assigned background
                                    // image.
                                    AdjustZoomResolution();

                                    // With at least one tool, ROIs are shown and focus is
                                    // restored. With an empty pool the control panel is cleared
                                    // instead.
                                    if (_curInspection.InspectionToolsPool.Count > 0)
                                    {
                                        SetROIVisible(true);
                                        // When the focused entry is not a concrete Tool (null or
                                        // logical), focus falls back to the inspection's Control
                                        // entry. Adorners are shown only when the focused entry's
                                        // type is not a logical tool.
                                        if (!(_curToolFocused is Tool))
                                            _curToolFocused = _curInspection.Control;

                                        //update focused on tool
                                        if (_curToolFocused != null && !SVSToolFactory.IsLogicalTool(_curToolFocused.ToolType))
                                        {
                                            ((Tool)_curToolFocused).HasFocus = true;
                                            ((Tool)_curToolFocused).ToolRoi.ShowAdorners();
                                        }

                                        // When oButtonPressed is true the current control panel
                                        // stays. Otherwise the first view of the focused tool is
                                        // shown.
                                        if (!oButtonPressed)
                                            AdjustControlPanel(_curToolFocused.GetView(0));
                                    }
                                    else
                                        splitter221.ControlPanel = null;

                                    // The teach pass runs here, so the results shown in step 2
                                    // come from teaching on the reference frame.
                                    UpdateInspectionResults();
                                }

                                // Tools can be moved only in teach. Step 3 sets MoveEnabled back
                                // to false.
                                logicalToolContainer.MoveEnabled = true;
                                // Once an inspection exists, the reference-image button stays
                                // disabled in both teach and run.
                                if (_curInspection != null)
                                    stepsPanel1.RefImageButtonEnabled = false;

                                saveOnPCToolStripMenuItem.Enabled = true;
                                saveOnPCToolStripMenuItem1.Enabled = true;
                                saveOnPCMonitorCompatibilityModeToolStripMenuItem.Enabled = true;
                                saveOnPCMonitorCompatibilityModeToolStripMenuItem1.Enabled = true;

                                //TOOL STRIP
                                FSUpToolStripButton.Enabled = false;
                                // Film strip navigation and image loading or unloading are all
                                // disabled while teaching.
                                FSDownToolStripButton.Enabled = false;

                                filmStripContainer1.ButtonFwEnabled = false;
                                filmStripContainer1.ButtonBackEnabled = false;

                                FSLoadImage.Enabled = false;
                                FSUnload.Enabled = false;

                                //Menu
                                scrImageButton.Enabled = true;
                                saveImageButton.Enabled = true;
                                // This only enables the save-on-SVS items. UpdateInspectionResults
                                // later turns them on or off according to SaveOnSVSEnabled.
                                if (SaveOnSVSEnabled())
                                {
                                    saveOnSVSToolStripMenuItem.Enabled = true;
                                    saveOnSVSToolStripMenuItem1.Enabled = true;
                                }

                                logicalToolContainer.LogicalToolSelectionEnabled = true;

                                if (_menuMode == 0)//Standard
                                {
                                    _curHelpUri = "file://" + helpPath + "/step2Std.html";
                                    _curHelpPage = "step2Std";
                                }
                                else//Expert
                                {
                                    _curHelpUri = "file://" + helpPath + "/step2Exp.html";
                                    _curHelpPage = "step2Exp";
                                }
                                splitter221.WebBrowserURI = _curHelpUri;

                                // Outputs are re-enabled unless the outputs panel already has
                                // focus. If the statistics panel had focus, selection moves back
                                // to the inputs panel.
                                if (_activePanel != PanelInFocus.OUTPUTS)
                                    SetEnableOutputs(true);
                                SetEnableStatistics(true);

                                if (_activePanel == PanelInFocus.STATISTICS)
                                    SetButtonSelected(ipButton, toolContainer1);

                                stepsPanel1.OutputButtonEnabled = _outputsPanelEnabled;

                                // The focusing tool is unchecked and disabled in teach and run.
                                // Only setup enables it.
                                focusingToolBtn.Checked = false;
                                focusingToolBtn.Enabled = false;

                                break;
                            // Run uses pre-run mode 0 and hides every adorner, so tools are shown
                            // but cannot be edited.
                            case 3: //Run
                                VisionToolLibrary5.Utils.LogUtilities.PrintLogMessage("CHANGE STEP: 3");
                                // This is the same offline fallback as in teach: with no SVS
                                // connection, _state becomes 0 without going through SetState.
                                if (!svsConnManager.IsConnected)
                                {
                                    stepsPanel1.OffLineChecked = true;
                                    stepsPanel1.OnLineChecked = false;
                                    _state = 0;
                                }

                                // Live acquisition is stopped, and the test, settings and start
                                // buttons are enabled as in the other steps.
                                if (_live)
                                    StopLive();
                                stepsPanel1.TestButtonEnabled = true;
                                stepsPanel1.SettingsButtonEnabled = true;
                                if (RunEnabled())
                                    stepsPanel1.StartButtonEnabled = true;

                                if (stepsPanel1.StepSelected != 3)
                                    stepsPanel1.StepSelected = 3;

                                if (_curInspection != null)
                                {
                                    // UpdateInspectionResults saves run images only when
                                    // PreRunMode is 0, so entering run is what makes image saving
                                    // possible.
                                    _curInspection.PreRunMode = 0;
                                    SetROIVisible(true);
                                    // The loop casts every pool entry to LogicalTool. Only entries
                                    // whose type is not a logical tool are cast to Tool to hide
                                    // their adorners.
                                    foreach (LogicalTool lt in _curInspection.InspectionToolsPool)
                                    {
                                        if (!SVSToolFactory.IsLogicalTool(lt.ToolType))
                                            ((Tool)lt).ToolRoi.HideAdorners();
                                    }

                                    logicalToolContainer.LogicalToolSelectionEnabled = false;

                                    // _step still holds the previous step here, because step 3
                                    // assigns it further down. Results are therefore refreshed
                                    // only on a direct move from setup with tools present and the
                                    // simulator connected. Teaching is false at that point, so the
                                    // refresh takes the execute path.
                                    if (_step == 1 && _curInspection.InspectionToolsPool.Count != 0 && simCommManager.IsConnected)
                                        UpdateInspectionResults();

                                    //compile workspace
                                    switch (_step3ButtonClicked)
                                    {
                                        // _step3ButtonClicked selects the workspace panel. Value
                                        // 1, and any value outside 0 to 3, leaves the current
                                        // control panel unchanged.
                                        case 0: // Tools Panel
                                            AdjustControlPanel(_curToolFocused.GetView(0));
                                            break;
                                        case 1: // File System
                                            //DO NOTHING
                                            break;
                                        case 2: // Run Panel
                                            AdjustControlPanel(runPanel2);
                                            break;
                                        case 3: // Diagnostic
                                            AdjustControlPanel(diagnosticPanel);
                                            break;
                                    }
                                }

                                // _step is assigned only now, after the refresh check above has
                                // compared against the step being left.
                                _step = 3;
                                Teaching = false;
                                filmStripContainer1.FilmStrip.Oscurated = false;

                                if (_curInspection != null)
                                    stepsPanel1.RefImageButtonEnabled = false;

                                //TOOL STRIP
                                FSUpToolStripButton.Enabled = filmStripContainer1.FilmStrip.ShiftBEnabled;
                                FSDownToolStripButton.Enabled = filmStripContainer1.FilmStrip.ShiftFEnabled;

                                filmStripContainer1.ButtonBackEnabled = filmStripContainer1.FilmStrip.ShiftBEnabled;
                                filmStripContainer1.ButtonFwEnabled = filmStripContainer1.FilmStrip.ShiftFEnabled;

                                if (_curInspection != null)
                                    FSLoadImage.Enabled = true;

                                // With an empty film strip, both the background and _curImage are
                                // reset to fresh clones of the reference image, so run shows the
                                // reference frame.
                                if (!filmStripContainer1.FilmStrip.IsEmpty)
                                    FSUnload.Enabled = true;
                                else
                                {
                                    FSUnload.Enabled = false;
                                    if (toolContainer1.BackgroundimageLayout != ImageLayout.None)
                                        toolContainer1.BackgroundimageLayout = ImageLayout.None;

                                    toolContainer1.BackgroundImage = (Image)(_refImage.Clone());
                                    _curImage = (Image)(_refImage.Clone());
                                }

                                // Tool moving is turned off for run, and any pending mouse capture
                                // is abandoned as in setup.
                                logicalToolContainer.MoveEnabled = false;
                                if (_mouseCapture)
                                {
                                    SetCursor(Cursors.Default);
                                    stepsPanel1.ResetToolComboBox();
                                    stepsPanel1.ResetLocatorComboBox();
                                    _mouseCapture = false;
                                }

                                //Menu
                                scrImageButton.Enabled = true;
                                // When _state is 2 the save-image button keeps whatever state it
                                // had. In every other state it is enabled.
                                if (_state != 2)
                                    saveImageButton.Enabled = true;

                                // The reference bitmap is loaded from _curRefImageName, and the
                                // same instance is handed to both the run panel and the diagnostic
                                // panel.
                                Bitmap refBitmap = null;
                                LoadBitmap(out refBitmap, _curRefImageName);
                                runPanel2.ReferenceImage = refBitmap;
                                diagnosticPanel.ReferenceImage = refBitmap;

                                // Run has a single help page for both menu modes.
                                _curHelpUri = "file://" + helpPath + "/Step3.html";
                                _curHelpPage = "Step3";
                                splitter221.WebBrowserURI = _curHelpUri;

                                SetEnableStatistics(true);

                                stepsPanel1.OutputButtonEnabled = _outputsPanelEnabled;

                                focusingToolBtn.Checked = false;
                                focusingToolBtn.Enabled = false;

                                break;

                        } // end switch
                    }// end if ok
                    else
                    {
                        // Only codes 1 and 2 produce a message, shown as an error-type log
                        // message.
                        switch (returnCode)
                        {
                            case 1:
                                DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message26); //I've not received an image after the last statement
                                break;
                            case 2:
                                DisplayMessage((int)LogMessageType.ERROR_MSG, workerWindow_message27); //I've not received a result after the last execution
                                break;
                        }
                        // Returning false leaves _step unchanged, so the caller can tell the
                        // switch did not happen.
                        return false;
                    }
                }
            }
            // True is returned both after a completed change and when the requested step was
            // already current.
            return true;
        }

        /// <summary>
        /// Manage online/offline states
        /// </summary>
        private void SetState(int state)
        {
            // Setting the current state again is a no-op, so no reconnects or disconnects are
            // triggered.
            if (_state != state)
            {
                switch (state)
                {
                    // Offline keeps or opens the simulator connection and drops the SVS
                    // connection. _state is updated before either call.
                    case 0: //Offline
                        _state = state;
                        if (!simCommManager.IsConnected)
                            ConnectToSVSSimulator();

                        if (svsConnManager.IsConnected)
                            DisconnectFromSVS();

                        break;
                    // Online needs both the simulator connection and the SVS connection.
                    case 1: //Online   
                        _state = state;
                        if (!simCommManager.IsConnected)
                            ConnectToSVSSimulator();

                        if (!svsConnManager.IsConnected)
                        {
                            // With no stored SVS address the discovery panel is shown and the
                            // break leaves the switch, so _state stays 1 while no SVS is
                            // connected. A later ChangeStep into teach or run then drops _state
                            // back to 0.
                            if (_currentSVSIP.Equals(""))
                            {
                                AdjustControlPanel(discoveryPanel);
                                break;
                            }
                            else
                                ConnectToSVS(_currentSVSIP);
                        }
                        break;
                }
            }
        }
        #region socketTCP
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }
        #endregion
        /// <summary>
        /// Update the advanced outputs panel
        /// </summary>
        private void UpdateOutputPanelAdv(string ethernetStringResult, string serialStringResult)
        {
            // Result text may arrive off the UI thread, so the update is marshalled through a
            // synchronous Invoke before the rich text boxes are touched.
            if (InvokeRequired)
            {
                UpdateOutputPanelAdvCallBack d = new UpdateOutputPanelAdvCallBack(UpdateOutputPanelAdv);
                this.Invoke(d, new object[] { ethernetStringResult, serialStringResult });
            }
            else
                outputsPanelAdv.UpdateRichTextBox(ethernetStringResult, serialStringResult);
        }
        /// <summary>
        /// Update Results and Images Saving
        /// </summary>
        private void UpdateImgSaving()
        {
            // This is marshalled to the UI thread with a synchronous Invoke, so the caller
            // continues only after the flag has been computed.
            if (InvokeRequired)
            {
                UpdateImgSavingCallBack d = new UpdateImgSavingCallBack(UpdateImgSaving);
                Invoke(d);

            }

            else
            {
                if (_curInspection != null)
                {

                    // The overall result is the AND of every tool's Result. An empty pool gives
                    // true, which counts as a pass for the PASS and NOK modes.
                    bool result = true;
                    foreach (LogicalTool lt in _curInspection.InspectionToolsPool)
                        result = result && lt.Result;

                    // IntResult set on this object is what UpdateInspectionResults later reads
                    // through the LogicalImgSaving cast: 1 means save the current run image, 0
                    // means skip it.
                    InspImgSavingParams imgSavingParams = _curInspection.ImageSavingMode;

                    //diagnostic mode
                    switch (((LogicalImgSaving)imgSavingParams).Mode)
                    {
                        // OFF always yields 0 and ON always yields 1, whatever the tools returned.
                        case IMG_SAVING_MODES.OFF:
                            imgSavingParams.IntResult = 0;
                            break;
                        case IMG_SAVING_MODES.ON:
                            imgSavingParams.IntResult = 1;
                            break;
                        case IMG_SAVING_MODES.LOC:
                            // Only the first locator in the pool decides: the image is saved when
                            // it passed and is connected. With no locator in the pool, IntResult
                            // keeps its previous value.
                            foreach (LogicalTool lt in _curInspection.InspectionToolsPool)
                                if (SVSToolFactory.IsLocator(lt.ToolType))
                                {
                                    if (lt.Result && lt.Connected)
                                        imgSavingParams.IntResult = 1;
                                    else
                                        imgSavingParams.IntResult = 0;
                                    break;
                                }
                            break;
                        // With PASS an image is saved only when all tools passed. NOK is the
                        // inverse and saves only when at least one tool failed.
                        case IMG_SAVING_MODES.PASS:
                            if (result)
                                imgSavingParams.IntResult = 1;
                            else
                                imgSavingParams.IntResult = 0;
                            break;
                        case IMG_SAVING_MODES.NOK:
                            if (result)
                                imgSavingParams.IntResult = 0;
                            else
                                imgSavingParams.IntResult = 1;
                            break;
                        case IMG_SAVING_MODES.TOOL:
                            // InputPosition names the single tool that decides. The image is saved
                            // when that tool's Result and Connected are both true.
                            int position = imgSavingParams.InputPosition;
                            LogicalTool lt1 = (LogicalTool)_curInspection.GetToolAt(position);
                            if (lt1.Result && lt1.Connected)
                                imgSavingParams.IntResult = 1;
                            else
                                imgSavingParams.IntResult = 0;
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Update Outputs
        /// </summary>
        private void UpdateOutputs()
        {
            // Outputs are not computed when _state is 2 or when there is no inspection.
            if (_state != 2 && _curInspection != null)
            {

                // This is the same overall result as in UpdateImgSaving: the AND of all tool
                // results, true for an empty pool.
                bool result = true;
                foreach (LogicalTool lt in _curInspection.InspectionToolsPool)
                    result = result && lt.Result;

                InspOutputParams[] vars = _curInspection.InspectionOutputParams;

                // Exactly four outputs are processed, using array indices 0 to 3. The loop counter
                // runs from 1 to 4, so each access subtracts one.
                for (int i = 1; i <= 4; i++)
                {
                    // ActivationLogic 0 makes IntResult 1 when the mode's condition holds. Any
                    // other value inverts the level. For example, PASS with every tool passing
                    // gives 1 under logic 0 and 0 under logic 1.
                    switch (vars[i - 1].Mode)
                    {
                        // OFF yields the inactive level: 0 under logic 0, and 1 otherwise.
                        case OUTPUT_MODES.OFF:
                            if (vars[i - 1].ActivationLogic == 0)
                                vars[i - 1].IntResult = 0;
                            else
                                vars[i - 1].IntResult = 1;
                            break;
                        // ON depends on the previous IntResult. Under logic 0 the value flips on
                        // each call, so 0 becomes 1 and 1 becomes 0. Under any other logic the
                        // previous value is kept, so 0 stays 0 and 1 stays 1.
                        case OUTPUT_MODES.ON:
                            if (vars[i - 1].IntResult == 0)
                            {
                                if (vars[i - 1].ActivationLogic == 0)
                                    vars[i - 1].IntResult = 1;
                                else
                                    vars[i - 1].IntResult = 0;
                            }
                            else
                            {
                                if (vars[i - 1].ActivationLogic == 0)
                                    vars[i - 1].IntResult = 0;
                                else
                                    vars[i - 1].IntResult = 1;
                            }
                            break;
                        // Only the first locator found decides, using Result and Connected. With
                        // no locator in the pool, this output keeps its previous IntResult.
                        case OUTPUT_MODES.LOC: // locator
                            foreach (LogicalTool lt in _curInspection.InspectionToolsPool)
                                if (SVSToolFactory.IsLocator(lt.ToolType))
                                {
                                    if (lt.Result && lt.Connected)
                                    {
                                        if (vars[i - 1].ActivationLogic == 0)
                                            vars[i - 1].IntResult = 1;
                                        else
                                            vars[i - 1].IntResult = 0;
                                    }
                                    else
                                    {
                                        if (vars[i - 1].ActivationLogic == 0)
                                            vars[i - 1].IntResult = 0;
                                        else
                                            vars[i - 1].IntResult = 1;
                                    }
                                    break;
                                }
                            break;
                        // PASS is active when all tools passed. NOK below is active when at least
                        // one tool failed. Both are inverted for a nonzero ActivationLogic.
                        case OUTPUT_MODES.PASS: // pass
                            if (result)
                            {
                                if (vars[i - 1].ActivationLogic == 0)
                                    vars[i - 1].IntResult = 1;
                                else
                                    vars[i - 1].IntResult = 0;
                            }
                            else
                            {
                                if (vars[i - 1].ActivationLogic == 0)
                                    vars[i - 1].IntResult = 0;
                                else
                                    vars[i - 1].IntResult = 1;
                            }
                            break;
                        case OUTPUT_MODES.NOK: // fail
                            if (result)
                            {
                                if (vars[i - 1].ActivationLogic == 0)
                                    vars[i - 1].IntResult = 0;
                                else
                                    vars[i - 1].IntResult = 1;
                            }
                            else
                            {
                                if (vars[i - 1].ActivationLogic == 0)
                                    vars[i - 1].IntResult = 1;
                                else
                                    vars[i - 1].IntResult = 0;
                            }
                            break;
                        // BUSY, READY, GOODA and WARN all get the same inactive level as OFF in
                        // this computation.
                        case OUTPUT_MODES.BUSY: // Busy
                            if (vars[i - 1].ActivationLogic == 0)
                                vars[i - 1].IntResult = 0;
                            else
                                vars[i - 1].IntResult = 1;
                            break;
                        case OUTPUT_MODES.READY: // Ready
                            if (vars[i - 1].ActivationLogic == 0)
                                vars[i - 1].IntResult = 0;
                            else
                                vars[i - 1].IntResult = 1;
                            break;
                        case OUTPUT_MODES.GOODA: // Good A
                            if (vars[i - 1].ActivationLogic == 0)
                                vars[i - 1].IntResult = 0;
                            else
                                vars[i - 1].IntResult = 1;
                            break;
                        case OUTPUT_MODES.WARN: // Warning
                            if (vars[i - 1].ActivationLogic == 0)
                                vars[i - 1].IntResult = 0;
                            else
                                vars[i - 1].IntResult = 1;
                            break;
                        // Any other mode value is treated as a tool output. The tool at
                        // InputPosition is active when it passed and is connected, and the result
                        // is inverted for a nonzero ActivationLogic.
                        default: // Tool output
                            int position = vars[i - 1].InputPosition;
                            LogicalTool lt1 = (LogicalTool)_curInspection.GetToolAt(position);
                            if (lt1.Result && lt1.Connected)
                            {
                                if (vars[i - 1].ActivationLogic == 0)
                                    vars[i - 1].IntResult = 1;
                                else
                                    vars[i - 1].IntResult = 0;
                            }
                            else
                            {
                                if (vars[i - 1].ActivationLogic == 0)
                                    vars[i - 1].IntResult = 0;
                                else
                                    vars[i - 1].IntResult = 1;
                            }
                            break;
                    }
                }
                // The modified array is assigned back to InspectionOutputParams after all four
                // entries are computed.
                _curInspection.InspectionOutputParams = vars;
            }
        }
        /// <summary>
        /// Test offline
        /// </summary>
        private void TestOffline()
        {
            // Testing offline is a plain results refresh, and the success flag is discarded.
            UpdateInspectionResults();
        }
        /// <summary>
        /// Update inspections results
        /// </summary>
        private bool UpdateInspectionResults()
        {
            // With no inspection or an empty tool pool the method returns false at once, before
            // the timer is started or any flag is set.
            if (_curInspection == null)
                return false;

            if (_curInspection.InspectionToolsPool.Count == 0)
                return false;

            // The separator is read from the inspection on every refresh and is used below as the
            // prefix separator in the ethernet result string.
            semicolon = _curInspection.Semicolon;

            // The execution timer runs from here until the end of a successful refresh.
            simExecutionTimer.Start();

            Updating = true;

            // Each tool is marked as updating until the new results are loaded. The flag is
            // cleared in the loop after LoadInspectionResultFromStream.
            foreach (LogicalTool lt in _curInspection.InspectionToolsPool)
                lt._updatingResult = true;

            // Teaching always re-sends the inspection and teaches on the reference frame.
            // Otherwise the inspection is re-sent only when ToolModified is set, and then executed
            // on the current frame. The byte stream format follows the simulator version.
            if (Teaching)
            {
                _curInspection.PreRunMode = 1;
                byte[] inspString = _curInspection.GetSVSInspectionAsStream(Versions.GetBytestreamVersion(_simVersion));
                if (!simCommManager.SetInspection(inspString))
                {
                    // Each simulator failure logs the command that failed, clears _mouseCapture
                    // and returns false.
                    LogUtilities.PrintLogMessage("Errore SETINSP");
                    _mouseCapture = false;
                    return false;
                }
                if (!simCommManager.Teach(_refImageFrame.FramePixel))
                {
                    LogUtilities.PrintLogMessage("Errore TEACH");
                    _mouseCapture = false;
                    return false;
                }
                // After a successful teach the simulator holds the current inspection, so
                // ToolModified is cleared.
                Console.WriteLine("-------------RETEACH--------------");
                ToolModified = false;
            }
            else
            {
                // PreRunMode is 1 while a modified inspection is re-sent, and 0 for the execution
                // that follows.
                if (ToolModified)
                {
                    _curInspection.PreRunMode = 1;
                    byte[] inspString = _curInspection.GetSVSInspectionAsStream(Versions.GetBytestreamVersion(_simVersion));
                    if (!simCommManager.SetInspection(inspString))
                    {
                        LogUtilities.PrintLogMessage("Errore SETINSP");
                        _mouseCapture = false;
                        return false;
                    }
                    ToolModified = false;
                }

                _curInspection.PreRunMode = 0;
                // Execution runs on the current image frame, while teaching above uses the
                // reference frame.
                if (!simCommManager.Execute(_imageFrame.FramePixel))
                {
                    LogUtilities.PrintLogMessage("Errore EXECUTE");
                    _mouseCapture = false;
                    return false;
                }

            }

            byte[] result = null;
            // The raw result bytes are kept and are parsed into the inspection only after the
            // result strings below are built.
            if (!simCommManager.GetResult(out result))
            {
                LogUtilities.PrintLogMessage("Errore GETRESULT");
                _mouseCapture = false;
                return false;
            }

            // Result strings are built only when SIM_140 is set. Otherwise ResultString is cleared
            // and the advanced outputs panel is not updated.
            if (SIM_140)
            {
                string ethernetString = "";
                string resultHeaderString = "";
                string serialString = "";
                if (simCommManager.GetResultString(out ethernetString))
                {
                    // Only the text before the first NUL character is used as the result data.
                    string[] resArray = ethernetString.Split(new Char[] { '\0' });

                    if (resArray[0].Length > 0)
                    {
                        //Trasforma il campo ethernetString, visualizzato su outputPanelAdv, in modo che i caratteri non stampabili (es carattere ascii 139) diventino "?"
                        string adjustedString = "";
                        // For example, a character such as 'é' becomes "?", while plain ASCII
                        // characters are copied through unchanged.
                        foreach (char b in resArray[0])
                        {
                            if (b < 128)
                                adjustedString = adjustedString + b.ToString();
                            else
                                adjustedString = adjustedString + "?";
                        }
                        // The length is taken after the '?' replacement but before any prefix is
                        // added, and is zero-padded to five digits. For example, with ';' as
                        // separator and both flags on, "12.5;OK" (7 characters) becomes
                        // "OK;00007;12.5;OK".
                        string tempStr = adjustedString.Length.ToString();
                        if (_lenghtResString)
                            adjustedString = tempStr.PadLeft(5, '0') + semicolon.ToString() + adjustedString;
                        if (_okResString)
                            adjustedString = "OK" + semicolon.ToString() + adjustedString;

                        // The display form ends with "<0>", which is the same <code> notation used
                        // below for control characters.
                        ethernetString = adjustedString + "<0>";

                        // Header characters below space are shown as their decimal code in angle
                        // brackets, so a carriage return appears as "<13>". Other characters are
                        // copied as they are.
                        if (_headerString != null)
                        {
                            char[] stringToformat = _headerString.ToCharArray();
                            for (int i = 0; i < stringToformat.Length; i++)
                            {
                                if (stringToformat[i] < ' ') //CTRL characters
                                    resultHeaderString += "<" + (int)stringToformat[i] + ">";
                                else
                                    resultHeaderString += stringToformat[i].ToString();
                            }
                        }
                        // The serial string is made of header, data and terminator. ResultString
                        // stores only the data with its prefixes, without header, terminator or
                        // "<0>".
                        resultHeaderString += adjustedString;
                        if (_terminatorString != null)
                        {
                            char[] stringToformat = _terminatorString.ToCharArray();
                            for (int i = 0; i < stringToformat.Length; i++)
                            {
                                if (stringToformat[i] < ' ') //CTRL characters
                                    resultHeaderString += "<" + (int)stringToformat[i] + ">";
                                else
                                    resultHeaderString += stringToformat[i].ToString();
                            }
                        }
                        serialString = resultHeaderString;
                        _curInspection.ResultString = adjustedString;
                    }
                    else
                    {
                        // With empty data both strings carry "NODATA&", the serial one wrapped in
                        // header and terminator. ResultString is not changed in this branch and
                        // keeps its previous value.
                        if (_headerString != null)
                        {
                            char[] stringToformat = _headerString.ToCharArray();
                            for (int i = 0; i < stringToformat.Length; i++)
                            {
                                if (stringToformat[i] < ' ') //CTRL characters
                                    resultHeaderString += "<" + (int)stringToformat[i] + ">";
                                else
                                    resultHeaderString += stringToformat[i].ToString();
                            }
                        }
                        resultHeaderString += "NODATA&";
                        if (_terminatorString != null)
                        {
                            char[] stringToformat = _terminatorString.ToCharArray();
                            for (int i = 0; i < stringToformat.Length; i++)
                            {
                                if (stringToformat[i] < ' ') //CTRL characters
                                    resultHeaderString += "<" + (int)stringToformat[i] + ">";
                                else
                                    resultHeaderString += stringToformat[i].ToString();
                            }
                        }

                        ethernetString = "NODATA&<0>";
                        serialString = resultHeaderString;
                    }

                    // The panel is updated only when GetResultString succeeded. If that call
                    // fails, the panel keeps its old text.
                    UpdateOutputPanelAdv(ethernetString, serialString);
                }
            }
            else
            {
                _curInspection.ResultString = "";
            }
            // UpdateOutputs is set to false on the inspection before the new results are loaded
            // from the byte stream.
            _curInspection.UpdateOutputs = false;
            _curInspection.LoadInspectionResultFromStream(result, Versions.GetBytestreamVersion(_simVersion));
            // ACM_teach_ok stays true unless some ShapeMatchTool reports a TEMPLATE_QUALITY of 0.
            // The same loop clears each tool's updating flag.
            ACM_teach_ok = true;
            foreach (LogicalTool lt in _curInspection.InspectionToolsPool)
            {
                lt._updatingResult = false;

                if (lt is ShapeMatchTool)
                {
                    ShapeMatchTool acmTool = (ShapeMatchTool)lt;
                    if (acmTool.TEMPLATE_QUALITY == 0)
                        ACM_teach_ok = false;
                }
            }

            // Unlike ChangeStep, this sets the start button both ways from RunEnabled.
            stepsPanel1.StartButtonEnabled = RunEnabled();

            if (SaveOnSVSEnabled())
            {
                saveOnSVSToolStripMenuItem1.Enabled = true;
                saveOnSVSToolStripMenuItem.Enabled = true;
            }
            else
            {
                saveOnSVSToolStripMenuItem1.Enabled = false;
                saveOnSVSToolStripMenuItem.Enabled = false;
            }

            // Outputs and then image saving are computed after the results are loaded, because
            // both read each tool's Result.
            UpdateOutputs();
            UpdateImgSaving();

            // Images are saved only when PreRunMode is 0, as left by the execute path above, and
            // the image-saving flag is 1. Teaching sets PreRunMode to 1 and so never saves.
            if (_curInspection.PreRunMode == 0)
                if (((LogicalImgSaving)_curInspection.ImageSavingMode).IntResult == 1)
                {
                    // save runtime image
                    try
                    {
                        using (Image tempImage = (Image)(toolContainer1.BackgroundImage.Clone()))
                        {
                            // Files are named image<counter>.bmp in _savingRunImagesDir. With
                            // _nRunImagesSaving at 3 the counter goes 0, 1, 2, 3 and then back to
                            // 0, giving four files. With 0 it keeps increasing.
                            tempImage.Save(_savingRunImagesDir + "/image" + _imageSavingCounter + ".bmp");
                            if (_nRunImagesSaving != 0 && (_imageSavingCounter == _nRunImagesSaving))
                                _imageSavingCounter = 0;
                            else
                                _imageSavingCounter++;
                        }
                    }
                    catch (Exception e)
                    {
                        // A save failure is logged and the refresh goes on. The counter is not
                        // advanced, because the exception is raised before the counter update.
                        LogUtilities.PrintLogMessage(e);
                        Console.WriteLine("ECCEZIONE IN SALVATAGGIO IMMAGINI: " + e.Message + " " + e.StackTrace);
                    }

                }
            // Updating is cleared and the timer stopped only here, after a successful result load.
            Updating = false;
            simExecutionTimer.Stop();
            // An inspection IntResult of 250 shows message workerWindow_message250 with message
            // type 4.
            if (_curInspection.IntResult == 250)
                DisplayMessage(4, workerWindow_message250);

            return true;
        }
        /// <summary>
        /// Return true if at least one of the files has the accepted extension 
        /// </summary>
        /// <param name="fileNames"></param>
        /// <returns></returns>
        private bool CheckFileNamesExtensions(string[] fileNames, FILE_EXTENSIONS extensionAccepted)
        {
            // The result starts false and is set to true on any match without being reset
            // afterward, so one matching name is enough. An empty array returns false.
            bool toReturn = false;
            foreach (string s in fileNames)
            {
                // The extension is the text after the last '.'. A name with no dot is compared as
                // a whole.
                string[] splittedFileName = s.Split(new Char[] { '.' });
                string extension = splittedFileName[splittedFileName.Length - 1];
                // The comparison ignores case, so "a.bmp" and "A.BMP" both match BMP, and "x.Svs2"
                // matches SVS.
                switch (extensionAccepted)
                {
                    case FILE_EXTENSIONS.BMP:
                        if (extension.ToUpper().Equals("BMP"))
                            toReturn = true;
                        break;
                    case FILE_EXTENSIONS.SVS:
                        if (extension.ToUpper().Equals("SVS2"))
                            toReturn = true;
                        break;
                    // Any other accepted-extension value gives false for every name.
                    default:
                        toReturn = false;
                        break;
                }
            }
            return toReturn;

        }
        /// <summary>
        /// Method that manages start of New Task.
        /// </summary>
        /// <param name="newTask"></param>
        private void StartNewTask(int newTask)
        {
            // The form is reset first, so a new, PC or SVS task always starts from a cleared
            // state.
            ResetState(1);

            _currentTask = newTask;
            // 0 creates a new inspection, 1 opens from the PC and 2 opens from the SVS, each also
            // setting the task box index. Any other value only resets the form and records
            // _currentTask.
            switch (newTask)
            {
                case 0: // new project
                    stepsPanel1.TaskBoxIndex = 0;
                    NewInspection();
                    break;
                case 1: // open from PC
                    stepsPanel1.TaskBoxIndex = 1;
                    OpenFromPC();
                    break;
                case 2: // open from SVS      
                    stepsPanel1.TaskBoxIndex = 2;
                    OpenFromSVS();
                    break;
            }
        }
    }

}
