/*
 * Hosts a WPF scrolling canvas inside a Windows Forms control and shows one visual element per
 * logical tool, plus connector lines from each tool's inputs to that tool. Tools arrive through
 * AddTool, which routes them by tool type, or through the mediator's image-panel add and remove
 * events. Each element is stored in toolList, and name lookups go through toolNameMapping.
 * Placement uses two running cursors: one near the top-left for control and output-mode elements,
 * and one near the right edge for output and image-saving elements. The canvas grows as the left
 * cursor moves down. Connections are drawn in bulk on the first Activated call and only after that
 * kept in step with input changes; Reset clears everything and re-enables that bulk pass.
 */
#region Using Directives

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Forms.Integration;
using System.Collections.Generic;
using System.Timers;
using VisionToolLibrary5.LogicalTools;
using WPFResourceLibrary.Shared;
using WPFResourceLibrary.EditableCanvas;
using VisionToolLibrary5.Utils;

#endregion Using Directives

namespace VisionToolLibrary5.LogicalToolsPanel
{
	public class OutputPanelContainer : System.Windows.Forms.UserControl
	{
		#region Data Members

		// Canvas size settings
		private static readonly double CANVAS_WIDTH  = Constants.OutputPanel.CanvasWidth;
		private static readonly double CANVAS_HEIGHT = Constants.OutputPanel.CanvasHeight;
		/// <summary>
		/// This value is both the vertical step between stacked elements and the extra room kept
		/// below the lowest one; for example, a tool at Y 5 moves the next slot to 55.
		/// </summary>
		private static readonly double CanvasHeightChangeOnROIUpdates = 50f;
		private static double CANVAS_MINIMUM_MARGIN = Constants.CanvasMinimumMargin;

		/// <summary>
		/// Maps each key to itself, as AddToToolList writes it. GetUIElementFromToolList and
		/// UIElementExistInToolList look names up through this map, so an element that is in
		/// toolList but not here is not found by them.
		/// </summary>
		private Dictionary<string, string> toolNameMapping = new Dictionary<string, string> (255);
		protected double _ScaleFactor;
		protected ElementHost _canvasHost;
		protected ScrollingCanvas canvas;
		protected Dictionary<string, OutputPanelUIElementBase> toolList;
		private ScrollViewer scrollViewer;
		private Connectors connectors = new Connectors();
		/// <summary>
		/// Next free slot for control and output-mode elements. X stays at 5; Y advances through
		/// IncrementNextROIPosition, is overwritten by SetNextPositions and is reset by Reset.
		/// </summary>
		private Point nextROIUIElementPosition;

		/// <summary>
		/// Next free slot for output and image-saving elements, moved down 70 units for each
		/// element added.
		/// </summary>
		private Point nextOutputElementPosition;

		// done arranging connection endpoints.
		private bool connectionRearranged;
		#endregion

		#region Constructors
		/// <summary>
		/// Builds the chain canvas, scroll viewer, ElementHost, control, in that order, because
		/// each step needs the object built before it. The mediator subscription comes last because
		/// its handlers read toolList.
		/// </summary>
		public OutputPanelContainer(double aScaleFactor)
		{
			_ScaleFactor = aScaleFactor;

			InitializeCanvas();
			InitializeCanvasHost();
			InitializeScrollViewer();

			scrollViewer.Content = canvas;

			_canvasHost.Child = scrollViewer;
			Controls.Add(_canvasHost);

			toolList = new Dictionary<string, OutputPanelUIElementBase>(255);

			ResetNextROIUIElementPosition();
			ResetNextOutputUIElementPosition();

			ToolContainerAndLogicalToolContainerMediator.Instance.ToolAddedOnImagePanel += new ToolContainerAndLogicalToolContainerMediator.OnToolAddedOnImagePanel(Instance_ToolAddedOnImagePanel);
			ToolContainerAndLogicalToolContainerMediator.Instance.ToolRemovedOnImagePanel += new ToolContainerAndLogicalToolContainerMediator.OnToolRemovedOnImagePanel(Instance_ToolRemovedOnImagePanel);
		}


		/// <summary>
		/// Uses a scale factor of 1, so the canvas takes the unscaled constant size.
		/// </summary>
		public OutputPanelContainer()
			:this(1f)
		{

		}
		#endregion

		#region Private Methods

		private void ResetNextOutputUIElementPosition()
		{
			// For example, if the canvas width constant were 600, the first output would go at X
			// 500, Y 20 and the next at Y 90.
			nextOutputElementPosition.X = Constants.OutputPanel.CanvasWidth - 100d;
			nextOutputElementPosition.Y = 20d;
		}
		private void ResetNextROIUIElementPosition()
		{
			nextROIUIElementPosition.X = 5d;
			nextROIUIElementPosition.Y = 5d;
		}

		/// <summary>
		/// Only coordinates at or below zero are replaced from the output cursor, so a tool with a
		/// stored position keeps it; the cursor still moves down 70 either way. The cast to
		/// LogicalOutput below depends on AddTool sending only output tool types here, because any
		/// other type makes the cast throw.
		/// </summary>
		private void AddOutputElement(LogicalTool tool)
		{
			if (tool.TopLeftX <= 0d)
			{
				tool.TopLeftX = nextOutputElementPosition.X;
			}

			if (tool.TopLeftY <= 0d)
			{
				tool.TopLeftY = nextOutputElementPosition.Y;
			}

			// output
			OutputPanelOutputElement outputElement = new OutputPanelOutputElement(tool, _ScaleFactor);

			AddToToolList(tool.LogicalToolGraphicID, outputElement);
			canvas.Children.Add(outputElement);
			nextOutputElementPosition.Y += 70;

			tool.InputChanged += new LogicalTool.InputChangeHandler(tool_InputChanged);
			((LogicalOutput)tool).ModeChanged += new LogicalOutput.ModeChangeHandler(tool_InputChanged);
		}

		/// <summary>
		/// Placement matches AddOutputElement, but the mode event comes from LogicalImgSaving, so
		/// only image-saving tools can pass the cast.
		/// </summary>
		private void AddImgSavingElement(LogicalTool tool)
		{
			if (tool.TopLeftX <= 0d)
			{
				tool.TopLeftX = nextOutputElementPosition.X;
			}

			if (tool.TopLeftY <= 0d)
			{
				tool.TopLeftY = nextOutputElementPosition.Y;
			}

			// output
			OutputPanelOutputElement outputElement = new OutputPanelOutputElement(tool, _ScaleFactor);

			AddToToolList(tool.LogicalToolGraphicID, outputElement);
			canvas.Children.Add(outputElement);
			nextOutputElementPosition.Y += 70;

			tool.InputChanged += new LogicalTool.InputChangeHandler(tool_InputChanged);
			((LogicalImgSaving)tool).ModeChanged += new LogicalImgSaving.ModeChangeHandler(tool_InputChanged);
		}

		/// <summary>
		/// Placed from the left-hand cursor. The cursor and the canvas height advance from the
		/// tool's final Y before the element is registered, and focus is requested once the element
		/// is on the canvas.
		/// </summary>
		private void AddOutputModeElement(LogicalTool tool)
		{
			if (tool.TopLeftX <= 0d)
			{
				tool.TopLeftX = nextROIUIElementPosition.X;
			}

			if (tool.TopLeftY <= 0d)
			{
				tool.TopLeftY = nextROIUIElementPosition.Y;
			}

			// output
			OutputPanelOutputModeElement outputModeElement = new OutputPanelOutputModeElement(tool, _ScaleFactor);
			IncrementNextROIPosition(tool);
			IncrementHostingElements(tool);
			AddToToolList(tool.LogicalToolGraphicID, outputModeElement);
			canvas.Children.Add(outputModeElement);

			// adding this here to notify mode change
			tool.InputChanged += new LogicalTool.InputChangeHandler(tool_InputChanged);

			outputModeElement.Focus();
		}

		/// <summary>
		/// Indexer assignment replaces an existing entry with the same key instead of throwing.
		/// </summary>
		private void AddToToolList(string key, OutputPanelUIElementBase uiElement)
		{
			toolList[key] = uiElement;
			toolNameMapping[key] = key;
		}
		private void InitializeCanvas()
		{
			canvas = new ScrollingCanvas();
			// Each time the canvas captures the mouse, the cursor goes back to the arrow.
			canvas.GotMouseCapture += new System.Windows.Input.MouseEventHandler(canvas_GotMouseCapture);
			// Scaled size; for example, a scale of 1.5 makes the canvas 1.5 times the constant
			// width and height.
			canvas.Height = CANVAS_HEIGHT * _ScaleFactor;
			canvas.Width = CANVAS_WIDTH * _ScaleFactor;
			canvas.Background = System.Windows.Media.Brushes.White;
			canvas.Margin = new Thickness(0, 0, 0, 0);
		}

		private void InitializeScrollViewer()
		{
			scrollViewer = new ScrollViewer();
			// With horizontal scrolling disabled, only the height growth that
			// IncrementHostingElements drives can make the view scroll.
			scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
			scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;

			scrollViewer.KeyDown += new System.Windows.Input.KeyEventHandler(scrollViewer_KeyDown);

			// We don't want to pan/scroll at current time
		
			scrollViewer.CanContentScroll = false;
		}
		private void InitializeCanvasHost()
		{
			_canvasHost = new ElementHost();
			_canvasHost.Dock = System.Windows.Forms.DockStyle.Fill;
			_canvasHost.BackColorTransparent = true;
			_canvasHost.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
			_canvasHost.Location = new System.Drawing.Point(0,0);
		}

		private void scrollViewer_KeyDown(object sender, System.Windows.Input.KeyEventArgs args)
		{
			// Marks Ctrl+V as handled so the routed key event is not processed further; all other
			// keys pass through.
			if (System.Windows.Input.Keyboard.Modifiers == System.Windows.Input.ModifierKeys.Control && args.Key == System.Windows.Input.Key.V)
			{
				args.Handled = true;
			}
		}
		#endregion Private Methods

		#region Event Handling

		/// <summary>
		/// Ignores null tools and keys already listed. Only negative coordinates are replaced here,
		/// unlike the at-or-below-zero checks in the output adders, so a tool at exactly 0 keeps
		/// that position.
		/// </summary>
		private void Instance_ToolAddedOnImagePanel(LogicalTool tool)
		{
			if (tool != null && !toolList.ContainsKey(tool.LogicalToolGraphicID))
			{
				if (tool.TopLeftX < 0d)
				{
					tool.TopLeftX = nextROIUIElementPosition.X;
				}

				if (tool.TopLeftY < 0d)
				{
					tool.TopLeftY = nextROIUIElementPosition.Y;
				}

				AddROITool(tool);
			}
		}

		/// <summary>
		/// Removal goes by key through RemoveROITool, which also removes the tool's connector lines
		/// and returns the canvas height to automatic sizing.
		/// </summary>
		private void Instance_ToolRemovedOnImagePanel(LogicalTool tool)
		{
			RemoveROITool(tool.LogicalToolGraphicID);
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Sets the Y of the left-hand cursor; the next control or output-mode element without a
		/// stored Y starts there.
		/// </summary>
		public void SetNextPositions(double x, double y)
		{
			nextROIUIElementPosition.Y = y;
		}

		/// <summary>
		/// For a tool that is already listed, moves its element to the current cursor Y (and to the
		/// cursor X if its X is negative), then advances the cursor past it. Calling this for each
		/// remaining tool in turn restacks them from wherever the cursor was set.
		/// </summary>
		public void RilocateToolAfterRemove(LogicalTool tool)
		{
			if (tool != null && toolList.ContainsKey(tool.LogicalToolGraphicID))
			{
				if (tool.TopLeftX < 0d)
				{
					tool.TopLeftX = nextROIUIElementPosition.X;
				}
		
				tool.TopLeftY = nextROIUIElementPosition.Y;
			
				IncrementNextROIPosition(tool);
				IncrementHostingElements(tool);

				OutputPanelUIElementBase outputPanelUIElementBase;
				if (toolList.TryGetValue(tool.LogicalToolGraphicID, out outputPanelUIElementBase))
				{
					outputPanelUIElementBase.Move(tool.TopLeftX, tool.TopLeftY);
				}
			}

		}
		
		/// <summary>
		/// Indents a listed tool by its level: X becomes 5 + 80 * Level, so level 2 gives 165. This
		/// happens only when X is negative or still equals the cursor's column of 5; any other X is
		/// kept.
		/// </summary>
		public void SetXPos(LogicalTool tool)
		{
			
			if (tool != null && toolList.ContainsKey(tool.LogicalToolGraphicID))
			{
				if (tool.TopLeftX < 0d || tool.TopLeftX == nextROIUIElementPosition.X)
				{
					
					
					tool.TopLeftX = 5 + 80 * tool.Level;
					
					OutputPanelUIElementBase outputPanelUIElementBase;
					if (toolList.TryGetValue(tool.LogicalToolGraphicID, out outputPanelUIElementBase))
					{
						outputPanelUIElementBase.Move(tool.TopLeftX, tool.TopLeftY);
						
					}
				}
			}
		}
		private void canvas_GotMouseCapture(object sender, System.Windows.Input.MouseEventArgs e)
		{
			// on change of mouse mode setting
			SetCursorTypeOnCanvas(null);
		}

		/// <summary>
		/// Does nothing until ReArrangeConnectionEndPoints has run, because that bulk pass draws
		/// every connection from the tools' Inputs. After it, each input added or removed adds or
		/// removes one source-to-sink line. The same handler also receives the mode-change events
		/// of output and image-saving tools.
		/// </summary>
		private void tool_InputChanged(LogicalTool tool, LogicalTool changedInputTool, LogicalToolAction action)
		{
			if (connectionRearranged)
			{
				OutputPanelUIElementBase sourceUIElementBase = GetUIElementFromToolList(changedInputTool.LogicalToolGraphicID);
                OutputPanelUIElementBase sinkUIElementBase = GetUIElementFromToolList(tool.LogicalToolGraphicID);

				if (sourceUIElementBase != null && sinkUIElementBase != null)
				{
					if (action == LogicalToolAction.InputAdded)
					{
						AddConnection(sourceUIElementBase, sinkUIElementBase);
					}
					else if (action == LogicalToolAction.InputRemoved)
					{
						RemoveConnection(sourceUIElementBase, sinkUIElementBase);
					}
				}
			}
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Creates an ElementHost on first access if none exists; the constructor already sets one,
		/// so normally that one is returned.
		/// </summary>
		protected ElementHost CanvasHost
		{
			get
			{
				if (_canvasHost == null)
				{
					_canvasHost = new ElementHost();
				}

				return _canvasHost;
			}
		}

		/// <summary>
		/// Affects only the elements listed when the value is set; elements added later are not
		/// changed.
		/// </summary>
		public bool MoveEnabled
		{
			set
			{
				foreach (OutputPanelUIElementBase element  in toolList.Values)
				{
					element.MoveEnabled = value;
				}
			}
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// A null tool type gives the arrow cursor; otherwise CursorFactory supplies the cursor for
		/// that type.
		/// </summary>
		protected void SetCursorTypeOnCanvas(ToolType? toolType)
		{
			if (toolType != null)
			{
				canvas.Cursor = CursorFactory.GetCursor((ToolType) toolType);
			}
			else
			{
				canvas.Cursor = System.Windows.Input.Cursors.Arrow;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Tests the tool type in a fixed order: control, logical, output, output mode, image
		/// saving. The first match wins, and a tool that matches none is ignored.
		/// </summary>
		public void AddTool(LogicalTool tool)
		{
			if (tool != null)
			{
				if (ToolUtils.IsControl(tool.ToolType))
				{
					AddROITool(tool as Tool);
				}
				else if (ToolUtils.IsLogicalTool(tool.ToolType))
				{
					AddLogicalTool(tool);
				}
				else if (ToolUtils.IsOutput(tool.ToolType))
				{
					AddOutputElement(tool);
				}
				else if (ToolUtils.IsOutputMode(tool.ToolType))
				{
					AddOutputModeElement(tool);
				}
				else if (ToolUtils.IsImageSaving(tool.ToolType))
				{
					AddImgSavingElement(tool);
				}
			}
		}
        /* remove tool */
        public void RemoveTool(LogicalTool tool)
        {
            // Takes the element off the canvas and out of toolList, disposes it, then removes each
            // connector line that the connector set returns for it.
            OutputPanelUIElementBase outputPanelUIElementBase;
            if (tool != null && toolList.TryGetValue(tool.LogicalToolGraphicID, out outputPanelUIElementBase))
            {
                canvas.Children.Remove(outputPanelUIElementBase);
                toolList.Remove(tool.LogicalToolGraphicID);
                outputPanelUIElementBase.Dispose();

                // now remove the connection lines
                IList<UIElement> elements = connectors.RemoveConnection(outputPanelUIElementBase);
                if (elements != null)
                {
                    foreach (UIElement element in elements)
                    {
                        canvas.Children.Remove(element);
                    }
                }
            }
        }

        /// <summary>
        /// Draws all connections on the first call after construction or Reset; later calls do
        /// nothing because the flag stays set.
        /// </summary>
        public void Activated()
		{
			ReArrangeConnectionEndPoints();
		}

		/// <summary>
		/// Clears the canvas children, both cursors, the canvas size, both maps and the connector
		/// set, and clears connectionRearranged so the next Activated draws connections again.
		/// </summary>
		public void Reset()
		{
			if (canvas != null)
			{
				canvas.Children.Clear();
				canvas.Height = CANVAS_HEIGHT * _ScaleFactor;
			}

			ResetNextROIUIElementPosition();
			ResetNextOutputUIElementPosition();
			ResetCanvasSize();

			if (toolList != null)
			{
				toolList.Clear();
			}

			if (toolNameMapping != null)
			{
				toolNameMapping.Clear();
			}

			connectionRearranged = false;

			connectors = new Connectors();
		}
		#endregion

		#region More Private Methods
		private void ReArrangeConnectionEndPoints()
		{
			if (!connectionRearranged)
			{
				// For each listed sink, a line is added from each of its inputs that also has an
				// element; inputs without an element are skipped.
				foreach (OutputPanelUIElementBase sink in toolList.Values)
				{
					if (sink.Tool != null && sink.Tool.Inputs != null)
					{
						foreach (LogicalTool source in sink.Tool.Inputs)
						{
							OutputPanelUIElementBase sourceElement = GetUIElementFromToolList(source.LogicalToolGraphicID);

							if (sourceElement != null)
							{
								AddConnection(sourceElement, sink);
							}
						}
					}
				}

				connectionRearranged = true;
			}
		}

		private void ResetCanvasSize()
		{
			canvas.Height = CANVAS_HEIGHT * _ScaleFactor;
			// The bounding height on OutputPanelUIElementBase is static, so this reset applies to
			// all elements at once.
			OutputPanelUIElementBase.LogicalUIElementsBoundingRectHeight = CANVAS_HEIGHT * _ScaleFactor;
		}

		private void AddConnection(string sourceName, OutputPanelUIElementBase sink)
		{
		
			OutputPanelUIElementBase source;
			if (TryGetOutPanelElement(sourceName, out source))
			{
				AddConnection(source, sink);
			}
		}

		/// <summary>
		/// Looks the name up directly in toolList rather than through toolNameMapping.
		/// </summary>
		private bool TryGetOutPanelElement(string toolName, out OutputPanelUIElementBase uiElement)
		{
			return (toolList.TryGetValue(toolName, out uiElement) || toolList.TryGetValue(toolName, out uiElement));
		}


		/// <summary>
		/// Skips tools that the name mapping already finds. Otherwise it creates the element,
		/// advances the cursor and canvas height from the tool's Y, and subscribes to the tool's
		/// input changes.
		/// </summary>
		private void AddROITool(LogicalTool  tool)
		{
			if (!UIElementExistInToolList(tool.LogicalToolGraphicID)) 
			{
				OutputPanelLogicalElement logicalVisualElement = GetLogicalVisualElement(tool);
			
				IncrementNextROIPosition(tool);
				IncrementHostingElements(tool);

				AddToToolList(tool.LogicalToolGraphicID, logicalVisualElement);
				canvas.Children.Add(logicalVisualElement);

				tool.InputChanged += new LogicalTool.InputChangeHandler(tool_InputChanged);
			}
		}

		/// <summary>
		/// Sets no coordinates and does not move the left-hand cursor; it only grows the canvas
		/// from the cursor's current value.
		/// </summary>
		private void AddLogicalTool(LogicalTool tool)
		{
			OutputPanelLogicalElement logicalVisualElement = GetLogicalVisualElement(tool);

			if (logicalVisualElement != null && !toolList.ContainsKey(tool.LogicalToolGraphicID))
			{
				AddToToolList(tool.LogicalToolGraphicID, logicalVisualElement);
				canvas.Children.Add(logicalVisualElement);
				IncrementHostingElements(tool);
			}

			tool.InputChanged += new LogicalTool.InputChangeHandler(tool_InputChanged);
		}

		private void RemoveROITool(string toolName)
		{
			OutputPanelUIElementBase outputPanelUIElementBase = GetUIElementFromToolList(toolName);
		
			if (outputPanelUIElementBase != null)
			{
				canvas.Children.Remove(outputPanelUIElementBase);
				
				toolList.Remove(toolName);
				toolNameMapping.Remove(toolName);
				// now remove the connection lines
				IList<UIElement> elements = connectors.RemoveConnection(outputPanelUIElementBase);
				if (elements != null)
				{
					foreach (UIElement element in elements)
					{
						canvas.Children.Remove(element);
					}
				}
			}

			// NaN is WPF's automatic size, so the canvas no longer keeps the height set by
			// IncrementHostingElements. This runs even when nothing was removed.
			canvas.Height = double.NaN;
		}

		private bool UIElementExistInToolList(string toolName)
		{
			bool uiElementExistInToolList = false;
		
			if (!String.IsNullOrEmpty(toolName))
			{
				string actualToolName;
				// A name counts as present only when the map has it and toolList holds the mapped
				// key; null or empty names are never found.
				uiElementExistInToolList = toolNameMapping.TryGetValue(toolName, out actualToolName) ? toolList.ContainsKey(actualToolName) : false;
			}

			return uiElementExistInToolList;
		}

		private OutputPanelUIElementBase GetUIElementFromToolList(string toolName)
		{
			
			OutputPanelUIElementBase output;
			{
				if (!String.IsNullOrEmpty(toolName))
				{
					string actualToolName;
					if (toolNameMapping.TryGetValue(toolName, out actualToolName))
					{
						if (toolList.TryGetValue(actualToolName, out output))
						{
							return output;
						}
					}

				}

			}
			return null;
		}

		private OutputPanelLogicalElement GetLogicalVisualElement(LogicalTool tool)
		{
			return new OutputPanelLogicalElement(tool, _ScaleFactor);
		}
		private void IncrementHostingElements(LogicalTool lastToolPos)
		{
			// Canvas height is the cursor Y plus 50, but never less than the scaled base height;
			// for example, with the cursor at 655 and a base of 600 it becomes 705. The shared
			// bounding height only ever grows, to the tool's Y plus 50.
			canvas.Height = Math.Max(nextROIUIElementPosition.Y + CanvasHeightChangeOnROIUpdates,
				CANVAS_HEIGHT * _ScaleFactor);
			
			OutputPanelUIElementBase.LogicalUIElementsBoundingRectHeight = Math.Max(lastToolPos.TopLeftY + CanvasHeightChangeOnROIUpdates,
				OutputPanelUIElementBase.LogicalUIElementsBoundingRectHeight);
		}

		private void IncrementNextROIPosition(LogicalTool lastTool)
		{
			// Takes the larger of the tool's Y plus 50 and the current cursor, so the cursor never
			// moves up; for example, a tool at 300 with the cursor at 400 leaves it at 400.
			nextROIUIElementPosition.Y = Math.Max(
				lastTool.TopLeftY + CanvasHeightChangeOnROIUpdates,
				nextROIUIElementPosition.Y);
		}
		#endregion
		#region Windows.Form management

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// OutputPanelContainer
			// 
			this.Name = "OutputPanelContainer";
			this.ResumeLayout(false);

		}
		#endregion Windows.Form management

		#region Connection related management
		private void RemoveConnection(OutputPanelUIElementBase source, OutputPanelUIElementBase sink)
		{
			// Removes the lines that the connector set returns for this source and sink pair,
			// refreshing the control after each one.
			IList<UIElement> elements = connectors.RemoveConnection(source, sink);
			if (elements != null)
			{
				foreach (UIElement element in elements)
				{
					canvas.Children.Remove(element);

					System.Console.WriteLine(string.Format("Connection line removed. source: {0}, sink: {1}", source.ToolName, sink.ToolName));
					this.Refresh();
				}
			}
		}

		private void AddConnection(OutputPanelUIElementBase source, OutputPanelUIElementBase sink)
		{
			IList<UIElement> elements = connectors.AddConnection(source, sink);

			if (elements != null)
			{
				foreach (UIElement element in elements)
				{
					canvas.Children.Add(element);
					// A z-index of -1 draws each line below elements that keep the default z-index
					// of 0.
					Canvas.SetZIndex(element, -1);

					System.Console.WriteLine(string.Format("Connection added. source:{0}, sink{1}", source.ToolName, sink.ToolName));
				}
			}
		}


		#endregion Connection related management

	}
}
