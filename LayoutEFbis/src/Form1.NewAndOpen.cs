/*
 * Handles the answers to the save-first prompts and builds or tears down the inspection being
 * edited. Each ManageRequestForSaving* handler reads the chosen button from UserEventArgs._action
 * and stores the follow-up work in _newTaskPending: -1 for none, and 0, 1, 2 or 3 as set by the
 * new-inspection, open-from-PC, open-from-sensor and handshake handlers. It calls PreSavingOnPC
 * when saving was chosen, and on failure or cancel puts _newTaskPending, the task box and the
 * menus back. NewInspection, OpenFromPC and OpenFromSVS install a fresh SVSInspection and set the
 * _savedOnPC/_savedOnSensor flags, while ResetState returns panels, flags and images to the empty
 * state. PrepareLogicalToolContainer registers the output tools, whose events reach
 * paramOut_ToolEvent and bring up the outputs pane.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace LayoutEFbis
{
	public partial class Form1 
	{
		private void ManageRequestForSaving(object sender, VisionToolLibrary5.UserEventArgs se)
		{
			// Action 0 saves, action 1 carries on with the pending task without saving, and any
			// other action does nothing.
			switch ( se._action )
			{
				case 0:				// yes
					
					// While closing or handshaking, the save runs whatever the current task is;
					// otherwise it depends on _currentTask.
					if ( IsClosing ||  IsHandshakingWithSensor )
					{
						PreSavingOnPC( ); 
					}
					else
					{
						switch ( _currentTask )
						{
							case 0:
								// newInspection
								PreSavingOnPC( );
								break;

							case 1:
								PreSavingOnPC( );
								break;
							
							case 2:
								// Not Changed
								PreSavingOnPC( );
								break;
														
							// After ResetState, _currentTask is -1 and lands here, so nothing is
							// saved.
							default:
								break;
						}
					}
					break;

				case 1:				// No
					// A negative _newTaskPending means no task is waiting, so answering No does
					// nothing more.
					if ( _newTaskPending >= 0 )
					{
						if ( !IsClosing )
						{
							// A new task (0) with no model chosen yet opens the model dialog
							// first; its answer arrives in modelSelection_UserEvent. Any other
							// pending value is passed straight to StartNewTask.
							if ( _newTaskPending == 0 && !modelSelected )
							{
								// The field is cast to ModelWindowPRO to subscribe to UserEvent;
								// ShowDialog blocks until the dialog closes.
								modelSelection = new ModelWindowPRO(_currentModelType, culture, this);
								((ModelWindowPRO)modelSelection).UserEvent += new ModelWindowPRO.UserEventHandler(modelSelection_UserEvent);
								modelSelection.ShowDialog();
							}
							else
								StartNewTask(_newTaskPending);
						}
						else 
						{
							// StartNewTask is not called while the form is closing; the attempt is
							// only logged.
							VisionToolLibrary5.Utils.LogUtilities.PrintLogMessage("Errore: chiamata a StartNewTask in chiusura");
						}
					}
					break;
			}
		}

		private void ManageRequestForSavingOnClosing(object sender, VisionToolLibrary5.UserEventArgs se)
		{
			// Only action 0 does any work; No, Cancel and unknown values all end the method
			// without saving.
			switch ( se._action )
			{
				case 0:		// yes
					PreSavingOnPC( );
					break;
				
				case 1:		// No
					break;				// Do not call preSaving procedures

				case 2:		// Cancel
					return;				// cancel
			
				default:
					return;				// Inconsistent
			}
		}
		
		private void ManageRequestForSavingOnChangeResolution( object sender, VisionToolLibrary5.UserEventArgs se )
		{
			// The prompt is closed before any branch runs, so every answer dismisses it.
			questionWindow.Close( );
			switch( se._action ) 
			{
				case 0:
					// Not Changed
					_newTaskPending = 0;
					// The new resolution and _firstImg are set before saving, so they are in place
					// if the save succeeds; the old values are kept to undo the switch if it
					// fails.
					int oldResolution = _currentResolution;
					bool oldFirstImg = _firstImg;				// first time a live image arrives after switching new<->open
					_currentResolution = newResolution;
					_firstImg = true;
					
					// On a failed save all of _currentResolution, the live panel's resolution
					// index, _firstImg, _newTaskPending and the task box go back to their values
					// before the prompt.
					if( !PreSavingOnPC( ) ) 
					{
						// Go to the beginning of the current TaskBox
						_currentResolution = oldResolution;
						livePanel2.ResolutionIndex = _currentResolution;
						_firstImg = oldFirstImg;				// first time a live image arrives after switching new<->open
						_newTaskPending = -1;
						stepsPanel1.TaskBoxIndex = _currentTask;
					}
					break;
				
				case 1: // yes
					// This answer takes the new resolution and starts a new inspection (task 0)
					// directly, with no save.
					_currentResolution = newResolution;
					_firstImg = true;
					if ( !IsClosing ) 
						StartNewTask(0);
					else VisionToolLibrary5.Utils.LogUtilities.PrintLogMessage("Errore: chiamata a StartNewTask in chiusura");
					break;
				
				case 2: // cancel
					// Cancel keeps the current resolution and pushes it back into livePanel2, so
					// the control shows the resolution still in use.
					_newTaskPending = -1;
					stepsPanel1.TaskBoxIndex = _currentTask;
					livePanel2.ResolutionIndex = _currentResolution;
					break;
			}
		}
		private void ManageRequestForSavingOnConnectionHandshake( object sender , VisionToolLibrary5.UserEventArgs se )
		{
			questionWindow.Close( );
			switch( se._action ) 
			{
				case 0:// Yes - save and then do handshake
					// Setting 3 before saving tells the code that runs after the save that a
					// handshake is waiting.
					_newTaskPending = 3;                   // TASK = CONNECT_HANDSHAKE_SAVE
					if ( !PreSavingOnPC() )			// Starts saving PC -> 
					{
						// NOT saved => cancel handshake
						_newTaskPending = -1;
						stepsPanel1.TaskBoxIndex = _currentTask;
						// A failed save cancels the handshake, so the sensor connection is
						// dropped.
						DisconnectFromSVS();
					}
					else
					{
						// saving on PC done => 
						_currentResolution = 0;
						
						if ( _hwVersion < 2 )
						{
							outputsPane.OUT4ENABLED = false;
						}
					}
					break;
				case 1:// No - Do handshake ( do now or later )
					// This is the ResetState overload that takes an int; the parameterless version
					// is further down.
					ResetState(1);
					_currentResolution = 0;
					if ( _hwVersion < 2 )
					{
						outputsPane.OUT4ENABLED = false ;
					}
					break;
				case 2: // cancel - dont do handshake
					_newTaskPending = -1;
					
					stepsPanel1.TaskBoxIndex = _currentTask;
					
					DisconnectFromSVS( );
					break;

			}
		}
		
		
		
		/// <summary>
		/// Unlike the other prompts, this one never touches _newTaskPending or the task box; each
		/// answer either goes on to ManageConnectionHandshake or disconnects.
		/// </summary>
		private void ManageRequestForSavingOnSynchronizeModels (object sender, VisionToolLibrary5.UserEventArgs se)
		{		// The models on the sensor are different from the ones on the PC, what do you want to do with the one on the PC?
			questionWindow.Close( );
			switch( se._action ) 
			{
				case 0:// Yes - save and then do handshake
					// The handshake goes on only once the PC copy has been saved; a failed save
					// disconnects instead.
					if (!PreSavingOnPC())			// Starts saving PC
					{
						// NOT saved => cancel 
						DisconnectFromSVS();
					}
					else
					{
						// saving on PC done => go
						ManageConnectionHandshake();
					}
					break;
				case 1:// No - Do handshake ( do now or later )
					ManageConnectionHandshake();
					break;
				case 2: // cancel - dont do ANYTHING 
					DisconnectFromSVS();
					break;
			}
		}
		
		private void ManageRequestForSavingOnNewInspection( object sender, VisionToolLibrary5.UserEventArgs se ) 
		{
			questionWindow.Close( );
			switch( se._action ) 
			{
				case 0:				// yes
					// The new-task marker (0) is set before saving so the code after the save
					// knows a new inspection should follow.
					_newTaskPending = 0;
					if ( !PreSavingOnPC( ) )
					{
						_newTaskPending = -1;
						stepsPanel1.TaskBoxIndex = _currentTask;
						
						//If saving not complete, cancel
						return;
					}
					break;
				case 1:				// No
					if ( !IsClosing ) {
						// Same model-selection rule as in ManageRequestForSaving: the dialog opens
						// first if no model is chosen yet.
						if ( !modelSelected )
						{
							modelSelection = new ModelWindowPRO(_currentModelType, culture, this);
							((ModelWindowPRO)modelSelection).UserEvent += new ModelWindowPRO.UserEventHandler(modelSelection_UserEvent);
							modelSelection.ShowDialog();
						}
						else
							StartNewTask( 0 );
					}
					else VisionToolLibrary5.Utils.LogUtilities.PrintLogMessage("Errore: chiamata a StartNewTask in chiusura");
					break;
				case 2:				// Cancel
					// Cancel goes back one step: the pending task is dropped and the task box
					// returns to the current task.
					_newTaskPending = -1;
					
					stepsPanel1.TaskBoxIndex = _currentTask;
					//Indietro di uno step
					return;
			}
		}
		private void ManageRequestForSavingOnOpenFromPC( object sender, VisionToolLibrary5.UserEventArgs se ) 
		{
			questionWindow.Close( );
			switch( se._action ) 
			{
				case 0:				// yes
					// The open-from-PC marker (1) is set before saving; on failure it is cleared
					// and the menus, toolbar and Open step turned back on.
					_newTaskPending = 1;
					if ( !PreSavingOnPC( ) )
					{
						_newTaskPending = -1;
						stepsPanel1.TaskBoxIndex = _currentTask;

						// Re-enabling the menu, toolbar and Open step is repeated in each failure
						// and cancel branch here, so the UI is usable again after an aborted open.
						menuStrip1.Enabled = true;
						toolStrip1.Enabled = true;
						stepsPanel1.SetStepEnabled(Steps.Open,true);
						
						//If saving not complete, cancel
						return;
					}
					break;
				case 1:				// No
					if ( !IsClosing )
						StartNewTask( 1 );
					else VisionToolLibrary5.Utils.LogUtilities.PrintLogMessage("Errore: chiamata a StartNewTask in chiusura");
					break;
				case 2:				// Cancel
					_newTaskPending = -1;
					
					stepsPanel1.TaskBoxIndex = _currentTask;

					menuStrip1.Enabled = true;
					toolStrip1.Enabled = true;
					stepsPanel1.SetStepEnabled(Steps.Open,true);
					
					//Indietro di uno step
					return;
			}
		}
		private void ManageRequestForSavingOnOpenFromSVS( object sender, VisionToolLibrary5.UserEventArgs se ) 
		{
			questionWindow.Close( );
			switch( se._action ) 
			{
				case 0:				// yes
					// The open-from-sensor marker (2) is set before saving; on success the
					// download window takes over.
					_newTaskPending = 2;
					if ( !PreSavingOnPC( ) )
					{
						_newTaskPending = -1;
						
						stepsPanel1.TaskBoxIndex = _currentTask;

						menuStrip1.Enabled = true;
						toolStrip1.Enabled = true;
						stepsPanel1.SetStepEnabled(Steps.Open,true);

						//If saving not complete, cancel
						return;
					}
					else
					{
						// The task box moves to index 2 now, but StartNewTask runs only once the
						// download answers, according to the comment here.
						stepsPanel1.TaskBoxIndex = 2 ; // Chiamata a StartNewTask posposta alla risposta di Download
						// The settings window is shown modeless with only the open work enabled
						// and DOWNLOAD requested; if initSettingsWindow returns false, the UI is
						// put back as for a cancel.
						if ( initSettingsWindow() )
						{
							sensorSettingsWindow.OPEN_ONLY_ENABLED = true;
							sensorSettingsWindow.WORK = PelraLor.WorkRequested.DOWNLOAD;
							sensorSettingsWindow.Show();
						}
						else
						{
							_newTaskPending = -1;
							
							stepsPanel1.TaskBoxIndex = _currentTask;
							
							menuStrip1.Enabled = true;
							toolStrip1.Enabled = true;
							stepsPanel1.SetStepEnabled(Steps.Open,true);

							//Indietro di uno step
							return;
						}
					}
					break;
				// Answering No leaves _newTaskPending as it was, unlike the Yes branch, which sets
				// it to 2 before the download window opens.
				case 1:				// No
					if ( !IsClosing )
					{
						stepsPanel1.TaskBoxIndex = 2 ; // Chiamata a StartNewTask posposta alla risposta di Download
						if ( initSettingsWindow() )
						{
							sensorSettingsWindow.OPEN_ONLY_ENABLED = true;
							sensorSettingsWindow.WORK = PelraLor.WorkRequested.DOWNLOAD;
							sensorSettingsWindow.Show();
						}
						else
						{
							_newTaskPending = -1;
						
							stepsPanel1.TaskBoxIndex = _currentTask;
							
							menuStrip1.Enabled = true;
							toolStrip1.Enabled = true;
							stepsPanel1.SetStepEnabled(Steps.Open,true);

							//Indietro di uno step
							return;
						}
					}
					else VisionToolLibrary5.Utils.LogUtilities.PrintLogMessage("Errore: chiamata a StartNewTask in chiusura");
					break;
				case 2:				// Cancel
					_newTaskPending = -1;
					
					stepsPanel1.TaskBoxIndex = _currentTask;
					//Indietro di uno step
					
					menuStrip1.Enabled = true;
					toolStrip1.Enabled = true;
					stepsPanel1.SetStepEnabled(Steps.Open,true);

					return;
			}
		}

		private void NewInspection()
		{
			
			// Builds a blank inspection for the current model and resolution, then prepares either
			// the offline reference-image setup (_state 0) or the sensor-backed live view.
			VisionToolLibrary5.Utils.LogUtilities.PrintLogMessage("NEW INSPECTION");

			_imagePanelEnabled  =  true;

			// Outputs and statistics stay disabled until an output tool event turns them on in
			// paramOut_ToolEvent.
			SetEnableOutputs( false );
			SetEnableStatistics( false );
			if ( _activePanel != 0 )
				SetButtonSelected( ipButton, toolContainer1 );


            // Every branch builds the inspection the same way, with the bytestream version mapped
            // from _simVersion.
            switch (_state)
            {
				case 0:
					_curInspection = new InspManagerDLL.SVSInspection( InspManagerDLL.Versions.GetBytestreamVersionFromFwVersion(_simVersion) );
					break;
				case 1:
					_curInspection = new InspManagerDLL.SVSInspection( InspManagerDLL.Versions.GetBytestreamVersionFromFwVersion(_simVersion) );
					break;
				default:
					_curInspection = new InspManagerDLL.SVSInspection( InspManagerDLL.Versions.GetBytestreamVersionFromFwVersion(_simVersion) );
					break;
			}
			
			_curInspection.ModelType = _currentModelType;
			// Convert.ToByte throws OverflowException if _currentResolution is outside 0 to 255.
			_curInspection.InspectionCmosParams.FrameResolution = Convert.ToByte(_currentResolution) ;

			toolStripNameTextBox.Enabled = true;

			_curInspection.InspectionName  = _defaultInspName ;
			
			// Sets the inspection name in all the relevant panels
			SynchronizeForm1WithInspection();

			splitter221.JobPanel = jobExplorer;
			
			// With _state 0 the images come from the film strip; otherwise the sensor is
			// synchronised and the live stream feeds the view.
			if ( _state == 0 )
			{
				// States ' panel init'
				AdjustControlPanel(refImageSetupPanel);
				stepsPanel1.RefImageButtonEnabled = false;   
				AdjustHelpFile();
				if ( !LoadImagesIntoFilmStrip())
				{
					// Both saved flags are set true before ResetState, so the abandoned blank
					// inspection is not left marked as unsaved.
					_savedOnPC = _savedOnSensor = true; 
					ResetState(); 
					return;
				}
			}
			else
			{
				runPanel2.ReferenceImage = null;
				diagnosticPanel.ReferenceImage = null;
				// Synchronize the sensor with form1 variables			
				if ( !SynchronizeSensorWithInspection( )) 
				{
					DisplayMessage(PelraLor.MessageImportance.Error,  workerWindow_message58);
					ResetState(); 
					// ResetState does not touch _currentResolution, so it is cleared here
					// separately.
					_currentResolution = 0;	// the resolution was not selected
					return;
				}
				// Live is started only if it is not already running, so the stream is not
				// restarted.
				if ( !_live ) 	StartLive();

				// States' panel init
				AdjustControlPanel(livePanel2);			
				AdjustHelpFile();
			}

			if ( (object)_curInspection != null)
				FSLoadImage.Enabled = true;

			// A fresh inspection exists nowhere yet, so both saved flags are false and there is no
			// file path or sensor id (-1).
			_savedOnPC = false;
			_savedOnSensor = false;
			_curSVSInspPath = "";
			_curSVSInspId = -1;
		}

		private void PrepareLogicalToolContainer()
		{
			// The container is emptied first, so each call rebuilds the tool list from the current
			// inspection.
			logicalToolContainer.Reset();

			if (  (object)_curInspection != null )
			{
				if(  _curInspection.InspectionOutputParams != null )
				{
					// Model types 2 and 255 get outputs at indexes 0, 1 and 3 only; other models
					// get all four. Each tool's name is its ToolType text followed by its 1-based
					// number, e.g. index 3 is named from ToolType plus "4", and paramOut_ToolEvent
					// relies on these names.
					if ( _curInspection.ModelType == 2 ||  
						 _curInspection.ModelType == 255  )
					{
						logicalToolContainer.AddTool( (VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[0]));
						((VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[0])).ToolEvent += 
							new VisionToolLibrary5.LogicalTool.ToolEventHandler( paramOut_ToolEvent );
						((VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[0])).ToolName = VisionToolLibrary5.Utils.ToolName.GetToolName( ((VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[0])).ToolType + "" + 1 );
							
						logicalToolContainer.AddTool( (VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[1]));
						((VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[1])).ToolEvent += 
							new VisionToolLibrary5.LogicalTool.ToolEventHandler( paramOut_ToolEvent );
						((VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[1])).ToolName = VisionToolLibrary5.Utils.ToolName.GetToolName( ((VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[1])).ToolType + "" + 2 );
					
						logicalToolContainer.AddTool( (VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[3]));
						((VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[3])).ToolEvent += 
							new VisionToolLibrary5.LogicalTool.ToolEventHandler( paramOut_ToolEvent );
						((VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[3])).ToolName = VisionToolLibrary5.Utils.ToolName.GetToolName( ((VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[3])).ToolType + "" + 4 );
					}
					else 
					{
						logicalToolContainer.AddTool( (VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[0]));
						((VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[0])).ToolEvent += 
							new VisionToolLibrary5.LogicalTool.ToolEventHandler( paramOut_ToolEvent );
						((VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[0])).ToolName = 
							VisionToolLibrary5.Utils.ToolName.GetToolName( ((VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[0])).ToolType + "" + 1 );
							
						logicalToolContainer.AddTool( (VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[1]));
						((VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[1])).ToolEvent += 
							new VisionToolLibrary5.LogicalTool.ToolEventHandler( paramOut_ToolEvent );
						((VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[1])).ToolName = 
							VisionToolLibrary5.Utils.ToolName.GetToolName( ((VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[1])).ToolType + "" + 2 );
	
						logicalToolContainer.AddTool( (VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[2]));
						((VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[2])).ToolEvent += 
							new VisionToolLibrary5.LogicalTool.ToolEventHandler( paramOut_ToolEvent );
						((VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[2])).ToolName = 
							VisionToolLibrary5.Utils.ToolName.GetToolName( ((VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[2])).ToolType + "" + 3 );
					
						logicalToolContainer.AddTool( (VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[3]));
						((VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[3])).ToolEvent += 
							new VisionToolLibrary5.LogicalTool.ToolEventHandler( paramOut_ToolEvent );
						((VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[3])).ToolName = 
							VisionToolLibrary5.Utils.ToolName.GetToolName( ((VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[3])).ToolType + "" + 4 );
					}
				}

				// The image-saving tool is added only when it exists and CompareVersions finds the
				// inspection version is 4.0 or later.
				if ( _curInspection.ImageSavingMode != null  && 
					 InspManagerDLL.InspVersion.CompareVersions(_curInspection.InspectionVersion.ToString(),"4.0") >= 0  )
				{
					logicalToolContainer.AddTool( (VisionToolLibrary5.LogicalTool)(_curInspection.ImageSavingMode));
					((VisionToolLibrary5.LogicalTool)(_curInspection.ImageSavingMode)).ToolEvent += 
						new VisionToolLibrary5.LogicalTool.ToolEventHandler( paramOut_ToolEvent );
					((VisionToolLibrary5.LogicalTool)(_curInspection.ImageSavingMode)).ToolName = VisionToolLibrary5.Utils.ToolName.GetToolName( (WPFResourceLibrary.Shared.ToolType)36 );
				}
			

				// The outputs pane gets the inspection whether or not any output tools were added.
				outputsPane.Model = _curInspection;
			}
		}

		/// <summary>
		/// Unlike PrepareLogicalToolContainer, this neither resets the container nor subscribes
		/// events or sets names; it appends every OUTPUTMODES tool and then the image-saving tool
		/// to what is already there.
		/// </summary>
		private void UpdateLogicalToolContainer()
		{
			if (  (object)_curInspection != null && _curInspection.InspectionOutputParams != null )
			{// Tool recreated from reference image
				foreach ( VisionToolLibrary5.LogicalTool item in _curInspection.OUTPUTMODES )
				{
					logicalToolContainer.AddTool( item );
				}

				logicalToolContainer.AddTool( (VisionToolLibrary5.LogicalTool)(_curInspection.ImageSavingMode));
			}
		}

		private void paramOut_ToolEvent( object sender, VisionToolLibrary5.ToolEventArgs re) 			
		{
			// Events are ignored entirely while _step is 3.
			if (_step == 3) return;

			// During an inspection conversion the event is dropped, so outputs are not updated
			// mid-conversion.
			if  ( !_convertingInspection )
			{
				// Outside step 1 an event from an output tool also switches the UI to the outputs
				// pane, selecting the matching output or the image-saving page.
				if ( _step != 1 ) // different from 1 = not in outputParams panel
                { // sender = inspOutputParam or InspImgSavingParams
                    if (sender is InspManagerDLL.InspOutputParams)
                    {
                        // Each output's name is rebuilt from its own tool type and number, as
                        // PrepareLogicalToolContainer gave it.
                        if (((VisionToolLibrary5.LogicalTool)sender).ToolName.Equals(VisionToolLibrary5.Utils.ToolName.GetToolName(((VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[0])).ToolType + "" + 1)))
                        {
                            outputsPane.SelectOutput(1);
                        }
                        else if (((VisionToolLibrary5.LogicalTool)sender).ToolName.Equals(VisionToolLibrary5.Utils.ToolName.GetToolName(((VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[1])).ToolType + "" + 2)))
                        {
                            outputsPane.SelectOutput(2);
                        }
                        else if (((VisionToolLibrary5.LogicalTool)sender).ToolName.Equals(VisionToolLibrary5.Utils.ToolName.GetToolName(((VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[2])).ToolType + "" + 3)))
                        {
                            outputsPane.SelectOutput(3);
                        }
                        else if (((VisionToolLibrary5.LogicalTool)sender).ToolName.Equals(VisionToolLibrary5.Utils.ToolName.GetToolName(((VisionToolLibrary5.LogicalTool)(_curInspection.InspectionOutputParams[3])).ToolType + "" + 4)))
                        {
                            outputsPane.SelectOutput(4);
                        }
					}
					else if ( sender is InspManagerDLL.InspImgSavingParams )
					{
						outputsPane.SelectImgSaving();
					}

					// The outputs pane is swapped in only if it is not already the control panel,
					// so the pane is not rebuilt on every event.
					if ( (object)splitter221.ControlPanel != (object)outputsPane )
						AdjustControlPanel( outputsPane );

					if ( (object)_curInspection != null)
						FSLoadImage.Enabled = true;
				
					// The unload button is enabled only when the film strip holds images.
					if (filmStripContainer1.FilmStrip.IsEmpty) 
						FSUnload.Enabled = false;
					else FSUnload.Enabled = true;
					AdjustHelpFile();

					if ( !_outputsPanelEnabled )
						SetEnableOutputs( true );
		
					if ( !_statisticsPanelEnabled )
						SetEnableStatistics( true );

					// The outputs button is selected only when that panel is not already active
					// and the model type is not 0.
					if ( _activePanel != 1 && _currentModelType != 0 && _step != 1 )
						SetButtonSelected( oButton, logicalToolContainer );
				}

				// Image-saving events refresh the image-saving settings; any other type except
				// Nothing refreshes the outputs.
				if ( re.valueType == (int)VisionToolLibrary5.ToolEventType.ImgSaving )
				{
					UpdateImgSaving();
				}
				else
					if ( re.valueType != (int)VisionToolLibrary5.ToolEventType.Nothing)
				{
					UpdateOutputs( );
				}
			}
		}

		private void OpenFromPC( )
		{
			// A busy worker is cancelled and replaced by a new one with the same three handlers,
			// and this call then returns without opening anything.
			if ( openFromPCWorker.IsBusy )
			{
				openFromPCWorker.CancelAsync();
				openFromPCWorker.Dispose();
				openFromPCWorker = new System.ComponentModel.BackgroundWorker();
				openFromPCWorker.WorkerReportsProgress = true;
				openFromPCWorker.WorkerSupportsCancellation = true;
				openFromPCWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.openFromPCWorker_DoWork);
				openFromPCWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.openFromPCWorker_ProgressChanged);
				openFromPCWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.openFromPCWorker_RunWorkerCompleted);
				VisionToolLibrary5.Utils.LogUtilities.PrintLogMessage("Open From PC: openFromPCWorker is Busy. ");
				return;
			}

			// An empty inspection is installed before the dialog; if the dialog is cancelled,
			// ResetState clears it again.
			_curInspection = new InspManagerDLL.SVSInspection( );
			toolStripNameTextBox.Enabled = true;

			OpenFileDialog openFD = new OpenFileDialog();
			openFD.InitialDirectory = _projectDir ;
			// The filter has three entries: .svs2, .svs and .out, in that order.
			string projectFilesFilter = "DataVS2GUI Project Files (*.svs2)|*.svs2|DataVS2GUI Project Files (*.svs)|*.svs" ; 

			openFD.Multiselect = false;

			openFD.Title = "Load Inspection";
			projectFilesFilter += "|DataVS2GUI Project Files (*.out)|*.out" ;

			openFD.Filter = projectFilesFilter;
			
			
			
			if ( openFD.ShowDialog( ) == DialogResult.OK ) 
			{
				string selectedFile = openFD.FileName;
				// FilterIndex is 1-based, so 3 means the .out filter was chosen; that file goes to
				// OpenBSFromPC, the others to the background worker. The choice follows the
				// selected filter, not the file's extension.
				if (openFD.FilterIndex ==3)
				{
					OpenBSFromPC(selectedFile);
				}
				else
				{

					// The load runs in the background; the path and project folder below are set
					// right away, before the worker finishes.
					openFromPCWorker.RunWorkerAsync(selectedFile);
				
					_curSVSInspPath 	= openFD.FileName;
					_projectDir		= System.IO.Path.GetDirectoryName(openFD.FileName);
				}
			}
			else
			{
				// Cancelling the dialog turns the menus and the Open step back on and returns the
				// GUI to the empty state.
				menuStrip1.Enabled = true;
				toolStrip1.Enabled = true;
				stepsPanel1.SetStepEnabled(Steps.Open,true);
		
				ResetState();
				return;
			}

			// This runs after both open branches, but not when the dialog was cancelled.
			_savedOnPC = true;
			// A file just read from the PC counts as saved there but not on the sensor, so the
			// save-on-PC menu items are enabled.
			_savedOnSensor = false;
			

			saveOnPCToolStripMenuItem.Enabled = true;
			saveOnPCToolStripMenuItem1.Enabled = true;
			saveOnPCMonitorCompatibilityModeToolStripMenuItem.Enabled=true;
			saveOnPCMonitorCompatibilityModeToolStripMenuItem1.Enabled=true;



		}
		private void OpenFromSVS( )
		{
			VisionToolLibrary5.Utils.LogUtilities.PrintLogMessage("Open inspection from SVS");
			// Only one settings job may run at a time; a busy worker makes the request fail with a
			// message and a log entry naming the previous job.
			if ( settingsWorker.IsBusy )
			{
				DisplayMessage(PelraLor.MessageImportance.Error,   workerWindow_message32);
				VisionToolLibrary5.Utils.LogUtilities.PrintLogMessage("SettingsWorker busy. \nWork request: OPEN INSPECTION \nPrevious work: " + PelraLor.SensorSettingsWindow.GetWork(settingsWorkerWork));
				return;
			}

			// The empty inspection is installed before the connection check, so a missing
			// connection returns with it already replaced.
			_curInspection = new InspManagerDLL.SVSInspection( );

			toolStripNameTextBox.Enabled = true;

			if ( !svsConnManager.IsConnected )
				return ;


			// Live is stopped before the download is started.
			if ( _live  )	StopLive() ;

			settingsWorker.RunWorkerAsync( PelraLor.WorkRequested.DOWNLOAD );
			
			_savedOnPC = false;
			// A downloaded inspection matches the sensor but has no PC file, hence the flags and
			// the empty path.
			_savedOnSensor = true;

			_curSVSInspPath = "";

			saveOnPCToolStripMenuItem.Enabled = true;
			saveOnPCToolStripMenuItem1.Enabled = true;
			saveOnPCMonitorCompatibilityModeToolStripMenuItem.Enabled = true;
			saveOnPCMonitorCompatibilityModeToolStripMenuItem1.Enabled = true;

		}

		// Resyncs the GUI with the init (empty) inspection
		//
		private void ResetState( )
		{
			
			VisionToolLibrary5.Utils.LogUtilities.PrintLogMessage("Reset state");
			// Dropping the pending task and the model choice means the next new inspection asks
			// for a model again.
			_newTaskPending = -1;
			modelSelected = false;

			if ( _live  ) StopLive();

			//Handshake enabled in wdw livepanel
			stepsPanel1.TestButtonEnabled = true;

			stepsPanel1.SettingsButtonEnabled = true;

			// The start button follows RunEnabled at the time of the reset.
			if ( RunEnabled() )
				stepsPanel1.StartButtonEnabled = true;
			else stepsPanel1.StartButtonEnabled = false;

			stepsPanel1.ResetTaskBox();


			/** Manage correctly the SVS flags even though the handshake
				with the sensor isn't completed.
				*/
			#region addedcode
			// !!!
			// Attenzione, per evitare che il reset del GUI avenga troppo velocemente
			// inserisco il ciclo successivo per attendere la fine di un eventuale operazione LIVE
			do
			{}
			while ( svsConnManager.IsLiveEnabled ) ;
			#endregion

            // This loop needs _curInspection, which is set to null further down, so the tools must
            // be removed from the container first.
            if ((object)_curInspection != null)
            {
                // Removes tools from TC
                foreach (VisionToolLibrary5.LogicalTool iterLt in _curInspection.InspectionToolsPool)
                {
                    // Only image tools have ROIs in toolContainer1; logical tools are skipped here
                    // and cleared with logicalToolContainer below.
                    if ( !InspManagerDLL.SVSToolFactory.IsLogicalTool( iterLt.ToolType ) )
                    {
                        toolContainer1.RemoveTool( ( (VisionToolLibrary5.Tool) iterLt ).ToolRoi );
                        toolContainer1.RemoveToolToMenu( (VisionToolLibrary5.Tool) iterLt );

                        // Each tool may carry inner and outer ROIs besides its main one; each
                        // present one is removed as well.
                        if ((((VisionToolLibrary5.Tool)(iterLt)).ToolRoi).InternalROI != null)
                        {
                            toolContainer1.RemoveTool(((VisionToolLibrary5.Tool)(iterLt)).ToolRoi.InternalROI);
                        }

                        if ((((VisionToolLibrary5.Tool)(iterLt)).ToolRoi).ExternalROI != null)
                        {
                            toolContainer1.RemoveTool(((VisionToolLibrary5.Tool)(iterLt)).ToolRoi.ExternalROI);
                        }
                    }
                }
                toolContainer1.Invalidate();
            }

			stepsPanel1.ResetLocatorComboBox() ;
			stepsPanel1.ResetToolComboBox() ;
			if ( logicalToolContainer != null )
			{
				logicalToolContainer.ResetLogicalToolComboBoxIndex();
				logicalToolContainer.Reset() ;
			}

			SetImage( null );
			zoomOutToolStripButton.Enabled = false;
			zoomInToolStripButton.Enabled = false;
			_zoomCounter = 0;
			_zoomValue = 1.0f;
			_firstImg = true;
			_curHeight = 480;
			_curWidth = 640;
			_mouseCapture = false;
			// A tool type of -1 stands for no tool selected.
			_curToolType = (WPFResourceLibrary.Shared.ToolType) (- 1) ;
			_curToolName = "";
			_toolCounter = 0;
			_curToolFocused = null;		
			_currentTask = -1 ;
			
			// The reference image is disposed and the run and diagnostic panels let go of it, so
			// they do not keep a disposed bitmap.
			if ( _refImage != null )
			{
				_refImage.Dispose();
				runPanel2.ReferenceImage = null;
				diagnosticPanel.ReferenceImage = null;
			}
			_refImage = null; 

			if ( _curImage != null )
			{
				_curImage.Dispose();
			}
			_curImage = null;
			
			_imageFrame = new BitmapUtilities.SVSFrame() ;
			_refImageFrame = new BitmapUtilities.SVSFrame() ;

			_curInspection = null ;
			_nLocators = 0;
			toolStripNameTextBox.Text = "";
			toolStripNameTextBox.Enabled = false;
			errorLabel.Visible = false;
			jobExplorer.Model = null;
			outputsPane.Model = null ;
			outputsPanelAdv.Model = null ;
			runSettingsPanelAdv.Model = null ;
			runPanel2.Model = null ;
			diagnosticPanel.Model = null ;

			if (diagnosticView != null) 
			{
				diagnosticView.Dispose(); 
				diagnosticView = null;
			}

			// The GUI goes back to step 1, the first step after a reset.
			_step = 1;
			Teaching = false;

			livePanel2.Reset();
			filmStripContainer1.FilmStrip.LiveEnabled = false;

			filmStripContainer1.FilmStrip.Clear();
			filmStripContainer1.FilmStrip.Visible = true;
			filmStripContainer1.FilmStrip.Oscurated = false;


			FSLoadImage.Enabled = false;
			FSUnload.Enabled = false;
			FSUpToolStripButton.Enabled = false;
			FSDownToolStripButton.Enabled = false;
			
			newToolStripButton.Enabled = true;
			newToolStripMenuItem.Enabled = true;
			modelToolStripSplit.Enabled = true;
			
			saveOnPCToolStripMenuItem.Enabled = false;
			saveOnPCToolStripMenuItem1.Enabled = false;
			saveOnPCMonitorCompatibilityModeToolStripMenuItem.Enabled = false;
			saveOnPCMonitorCompatibilityModeToolStripMenuItem1.Enabled = false;
			saveOnSVSToolStripMenuItem.Enabled = false;
			saveOnSVSToolStripMenuItem1.Enabled = false;
			
			saveOnPCToolStripMenuItem.Enabled = false;
			saveOnPCToolStripMenuItem1.Enabled = false;
			saveOnPCMonitorCompatibilityModeToolStripMenuItem.Enabled=false;
			saveOnPCMonitorCompatibilityModeToolStripMenuItem1.Enabled=false;
			
			FSUpToolStripButton.Enabled = false; 
			FSDownToolStripButton.Enabled = false;
						 
			_curSVSInspId = -1;
			_curSVSInspPath = "";
			// gaddonataEnabled skips the splitter reset and welcome panel for one reset only,
			// since it is cleared right after.
			if ( !gaddonataEnabled ) 
			{
				splitter221.Reset();
				AdjustControlPanel( welcomePanel );
			}
			gaddonataEnabled = false;
			AdjustHelpFile();
			RestorePaths();


			// The task box is re-enabled at step 1 with the reference image, teach and output
			// steps locked until a new inspection exists.
			stepsPanel1.TaskBoxEnabled = true;
			stepsPanel1.StepSelected = 1;
			stepsPanel1.SetStepEnabled(Steps.RefImage,false);
			stepsPanel1.SetStepEnabled(Steps.TeachIP,false);
			stepsPanel1.OutputButtonEnabled = false;

			SetButtonSelected( ipButton, toolContainer1 );
			SetEnableOutputs( false );
			SetEnableStatistics( false );

			// ChangeStep(1) runs last, after every flag and panel above is back in its empty
			// state.
			ChangeStep( 1 );

		}
	}
}
