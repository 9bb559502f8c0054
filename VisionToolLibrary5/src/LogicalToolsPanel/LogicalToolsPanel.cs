/*
 * Defines the WPF canvas elements that show logical tools on an output panel, and the lines that
 * connect them. OutputPanelUIElementBase is the shared base: it places an element from its tool's
 * TopLeftX/TopLeftY, lets it move by dragging a move adorner or by Ctrl+arrow keys, writes the new
 * position back to the tool and raises GotMoved. Its constructor subscribes the tool's
 * ResultChanged event to the virtual _tool_ResultChanged, which each subclass overrides to restyle
 * its own visual. Connectors keys connections by element Name (taken from LogicalToolGraphicID)
 * and listens to GotMoved and focus events to keep line endpoints and highlight colours current.
 * All elements share one static ElementBounds instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using VisionToolLibrary5.Utils;
using System.Windows;
using VisionToolLibrary5.Adorners;
using VisionToolLibrary5.ROIShapeChange;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Media;
using WPFResourceLibrary.LogicalVisuals;
using WPFResourceLibrary;
using System.Windows.Documents;


namespace VisionToolLibrary5.LogicalToolsPanel
{
        /// <summary>
        /// Shows a tool as a button whose text is the tool name mapped through
        /// ToolName.GetToolName, always drawn with one fixed style.
        /// </summary>
        public class OutputPanelOutputModeElement : OutputPanelUIElementBase
        {
            Button visualElement;

            static Style style;
            /// <summary>
            /// Runs once before first use, so Application.Current.Resources must already hold the
            /// style by then; a missing key or a non-Style value leaves the style null.
            /// </summary>
            static OutputPanelOutputModeElement()
            {
                InitializeStyles();
            }
            static void InitializeStyles()
            {
                style = Application.Current.Resources["LogicalOutputModeStyle"] as Style;
            }
            /// <summary>
            /// The base constructor runs first, so the tool is already stored and placed on the
            /// canvas before Content is built here.
            /// </summary>
            public OutputPanelOutputModeElement(LogicalTool tool, double aScaleFactor)
                : base(tool, true, aScaleFactor)
            {
                if (tool != null)
                {
                    // GetElement assigns visualElement as a side effect, so it must run before the
                    // focus handlers below are attached.
                    this.Content = GetElement(Utils.ToolName.GetToolName(Tool.ToolName));
                    this.visualElement.GotFocus += new RoutedEventHandler(visualElement_GotFocus);
                    this.visualElement.LostFocus += new RoutedEventHandler(visualElement_LostFocus);
                    SetStyle();
                }
                else
                {
                    throw new Exception("Null output tool passed");
                }
            }

            void visualElement_GotFocus(object sender, RoutedEventArgs e)
            {
                visualElement.Focus();
            }

            void visualElement_LostFocus(object sender, RoutedEventArgs e)
            {
               
            }
            void SetStyle()
            {
                visualElement.Style = style;
            }

            UIElement GetElement(String text)
            {
                this.visualElement = new Button()
                {
                    ToolTip = text,
                    Content = text
                };

                return visualElement;
            }
            /// <summary>
            /// The style here never depends on the result, so this only reapplies it before the
            /// base hook runs.
            /// </summary>
            protected override void _tool_ResultChanged()
            {
                this.SetStyle();
                base._tool_ResultChanged();
            }
        }

        /// <summary>
        /// Shows a tool as a LogicalElement whose state mirrors the tool's connection and boolean
        /// result, and whose Focused flag tracks keyboard focus.
        /// </summary>
        public class OutputPanelLogicalElement : OutputPanelUIElementBase
        {
            LogicalElement visualElement;

            protected override void _tool_ResultChanged()
            {
                UpdateResults();
                base._tool_ResultChanged();
            }


            /// <summary>
            /// Maps the tool to a three-valued state: a disconnected tool is Unknown whatever its
            /// Result, otherwise Result picks True or False. For example, Connected = true with
            /// Result = false gives LogicState.False. The type and text are refreshed on every call
            /// as well.
            /// </summary>
            void UpdateResults()
            {
                visualElement.Type = Tool.ToolType;
                if (!Tool.Connected)
                {
                    visualElement.State = LogicState.Unknown;
                }
                else
                {
                    visualElement.State = Tool.Result ? LogicState.True : LogicState.False;
                }

                visualElement.Text = Tool.ToolName;
            }

            public OutputPanelLogicalElement(LogicalTool tool, double aScaleFactor) :
                base(tool, true, aScaleFactor)
            {
                // The visual must exist before UpdateResults, which writes to it, and before it
                // becomes Content.
                visualElement = new LogicalElement();
                UpdateResults();
                this.Content = visualElement;
                visualElement.GotFocus += new RoutedEventHandler(visualElement_GotFocus);
                visualElement.LostFocus += new RoutedEventHandler(visualElement_LostFocus);

            }

            /// <summary>
            /// Focus is mirrored into the LogicalElement's own Focused property rather than being
            /// restyled here.
            /// </summary>
            void visualElement_LostFocus(object sender, RoutedEventArgs e)
            {
                visualElement.Focused = false;
            }

            void visualElement_GotFocus(object sender, RoutedEventArgs e)
            {
                visualElement.Focused = true;
            }
        }

        /// <summary>
        /// Shows a tool as a button that swaps between a pass style and a fail style depending on
        /// the tool's result.
        /// </summary>
        public class OutputPanelOutputElement : OutputPanelUIElementBase
        {
            Button visualElement;

            static Style failStyle;
            static Style passStyle;
            static OutputPanelOutputElement()
            {
                InitializeStyles();
            }
            /// <summary>
            /// Both styles are looked up once, in the static constructor, so the application
            /// resources must be loaded before the first instance is created.
            /// </summary>
            static void InitializeStyles()
            {
                failStyle = Application.Current.Resources["LogicalOutputFailStyle"] as Style;
                passStyle = Application.Current.Resources["LogicalOutputPassStyle"] as Style;
            }
            public OutputPanelOutputElement(LogicalTool tool, double aScaleFactor)
                : base(tool, true, aScaleFactor)
            {
                if (tool != null)
                {
                    // Unlike the output-mode element, the raw ToolName is shown here, without
                    // going through ToolName.GetToolName.
                    this.Content = GetElement(tool.ToolName);
                    this.visualElement.GotFocus += new RoutedEventHandler(visualElement_GotFocus);
                    this.visualElement.LostFocus += new RoutedEventHandler(visualElement_LostFocus);
                    SetStyle();
                }
                else
                {
                    throw new Exception("Null output tool passed");
                }
            }

            void visualElement_GotFocus(object sender, RoutedEventArgs e)
            {
                visualElement.Focus();
            }

            void visualElement_LostFocus(object sender, RoutedEventArgs e)
            {
               
            }
            /// <summary>
            /// Chooses the style from Result (true gives pass, false gives fail) and also refreshes
            /// the label and tooltip, so a renamed tool shows its new name on the next result
            /// change.
            /// </summary>
            void SetStyle()
            {
                visualElement.Style = Tool.Result ? passStyle : failStyle;
                visualElement.Content = Tool.ToolName;
                visualElement.ToolTip = Tool.ToolName;
            }

            UIElement GetElement(String text)
            {
                this.visualElement = new Button()
                {
                    ToolTip = text,
                    Content = text
                };
                
                return visualElement;
            }
            protected override void _tool_ResultChanged()
            {
                this.SetStyle();
                base._tool_ResultChanged();
            }
        }
       
        /// <summary>
        /// Base for every panel element. It owns canvas placement, bounded moving through an
        /// adorner or the keyboard, focus handling, and writing the position back to the tool.
        /// </summary>
        public abstract class OutputPanelUIElementBase : ContentControl
        {
            public delegate void GotMovedDelegate(OutputPanelUIElementBase sender);
            /// <summary>
            /// Raised after any move, including PretendMove and Move, so that listeners such as
            /// Connectors can redraw attached lines.
            /// </summary>
            public event GotMovedDelegate GotMoved;

            /// <summary>
            /// One bounds object is shared by every element and every move adorner, so changing it
            /// through LogicalUIElementsBoundingRectHeight affects all of them at once.
            /// </summary>
            static ElementBounds bound;

            MoveAdorner moveAdorner;
            LogicalTool _tool;
            bool moveSupported;
            bool moveEnabled = true;
            protected double _ScaleFactor = 1;

            public LogicalTool Tool
            {
                get { return _tool; }
            }
            /// <summary>
            /// Writes into the shared static bound, so setting it limits every element's movement,
            /// not just one.
            /// </summary>
            public static double LogicalUIElementsBoundingRectHeight
            {
                get { return bound.BoundingRectHeight; }
                set { bound.BoundingRectHeight = value; }
            }
           
            public string ToolName
            {
                get { return Tool.ToolName; }
            }

            public bool MoveEnabled
            {
                get { return moveEnabled; }
                set { moveEnabled = value; }
            }
          
            static OutputPanelUIElementBase()
            {
                SetBounds();
            }

            /// <summary>
            /// Order matters here. The Name is set before any connection can be keyed on it. The
            /// adorner is attempted before it is shown. The position is read from the tool last. If
            /// the element is not in a visual tree yet, no adorner layer exists and ApplyAdorner
            /// adds nothing; Element_GotFocus tries again later.
            /// </summary>
            public OutputPanelUIElementBase(LogicalTool tool, bool moveSupported, double aScaleFactor)
                : base()
            {
                _ScaleFactor = aScaleFactor;
                _tool = tool;
                this.moveSupported = moveSupported;
                this.IsTabStop = false;
                if (_tool != null)
                {
                    // Connectors uses this Name as its dictionary key, so two elements with the
                    // same graphic ID would share connection lists.
                    Name = _tool.LogicalToolGraphicID;
                    _tool.ResultChanged += new LogicalTool.ResultChangeHandler(_tool_ResultChanged);
                }
                if (moveSupported)
                {
                    ApplyAdorner();
                }
                ElementActivated();
                SetAdornerVisibility(Visibility.Visible, null);

                SetElementPosition();

                GotFocus += new RoutedEventHandler(Element_GotFocus);
                LostFocus += new RoutedEventHandler(Element_LostFocus);
                KeyDown += new KeyEventHandler(OutputPanelUIElementBase_KeyDown);
            }



            /// <summary>
            /// Called while the move adorner is being dragged. It scrolls the element into view,
            /// stores the new canvas position on the tool and notifies listeners.
            /// </summary>
            void moveAdorner_AdornerElementProperyChangeDragDelta()
            {
                this.BringIntoView();
                SetToolPosition();
                if (GotMoved != null)
                {
                    GotMoved(this);
                }
            }

            /// <summary>
            /// Only Ctrl on its own counts: the equality test means Ctrl+Shift or Ctrl+Alt with an
            /// arrow does not move the element.
            /// </summary>
            void OutputPanelUIElementBase_KeyDown(object sender, KeyEventArgs args)
            {
                if (!args.Handled)
                {
                    if (Keyboard.Modifiers == ModifierKeys.Control)
                    {
                        TryMoveElement(args);
                    }
                }
            }
            /// <summary>
            /// Empty hook, called on the tool's ResultChanged event; subclasses override it to
            /// refresh their visuals.
            /// </summary>
            protected virtual void _tool_ResultChanged() { }


            protected void Element_LostFocus(object sender, RoutedEventArgs e)
            {
                SetAdornerVisibility(Visibility.Hidden, null);
            }

            /// <summary>
            /// Each time the element gains focus, it retries adding the adorner, raises the tool's
            /// activation event and, only when MoveEnabled is true, shows the adorners.
            /// </summary>
            protected void Element_GotFocus(object sender, RoutedEventArgs e)
            {
                ApplyAdorner();
                ElementActivated();
                if (moveEnabled)
                {
                    SetAdornerVisibility(Visibility.Visible, null);
                }
            }
            /// <summary>
            /// Raises GotMoved without changing the position, so listeners recompute from where the
            /// element already is, for example after a layout change.
            /// </summary>
            public void PretendMove()
            {
                if (GotMoved != null)
                {
                    GotMoved(this);
                }
            }

            /// <summary>
            /// Removes this element's adorners from the layer. The focus and key handlers are
            /// unhooked only when a move adorner was created. A new delegate built from the same
            /// method compares equal, so the -= calls do remove the handlers added in the
            /// constructor.
            /// </summary>
            public void Dispose()
            {
                this.RemoveAdorners();
                if (moveAdorner != null)
                {
                    moveAdorner.AdornerElementProperyChangeDragDelta -= moveAdorner_AdornerElementProperyChangeDragDelta;

                    this.GotFocus -= new RoutedEventHandler(Element_GotFocus);
                    this.LostFocus -= new RoutedEventHandler(Element_LostFocus);
                    this.KeyDown -= new KeyEventHandler(OutputPanelUIElementBase_KeyDown);
                }

            }

            /// <summary>
            /// Arrow keys map to a one-unit step: Up gives (0,-1), Down (0,1), Left (-1,0), Right
            /// (1,0). Any other key leaves both deltas at zero, so the event stays unhandled and
            /// false is returned.
            /// </summary>
            bool TryMoveElement(KeyEventArgs args)
            {
                Key key = args.Key;
                double deltaX = 0;
                double deltaY = 0;
                switch (key)
                {
                    case Key.Up:
                        deltaX = 0;
                        deltaY = -1;
                        break;
                    case Key.Down:
                        deltaX = 0;
                        deltaY = 1;
                        break;
                    case Key.Left:
                        deltaX = -1;
                        deltaY = 0;
                        break;
                    case Key.Right:
                        deltaX = 1;
                        deltaY = 0;
                        break;
                }

                if (deltaX != 0 || deltaY != 0)
                {
                    // The key is consumed as soon as it is an arrow, even when the bounded move
                    // below is refused.
                    args.Handled = true;
                    if (TryMoveElement(deltaX, deltaY))
                    {
                        this.BringIntoView();
                        SetToolPosition();
                        if (GotMoved != null)
                        {
                            GotMoved(this);
                        }
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// MoveElement.UpdatePosition receives the shared bound, so keyboard moves obey the
            /// same limits as adorner drags; its return value decides whether the follow-up steps
            /// run.
            /// </summary>
            bool TryMoveElement(double deltaX, double deltaY)
            {
                return MoveElement.UpdatePosition(this, deltaX, deltaY, bound);
            }

            /// <summary>
            /// Places the element from the tool's stored coordinates. It dereferences _tool
            /// directly, so it relies on a non-null tool.
            /// </summary>
            void SetElementPosition()
            {
                Canvas.SetLeft(this, _tool.TopLeftX);
                Canvas.SetTop(this, _tool.TopLeftY);
            }
        
            /// <summary>
            /// Insets the bounding rectangle by 5 units on every side of the canvas. For example, a
            /// canvas 800 wide gives a rect from x = 5 with width 790, ending at 795.
            /// </summary>
            static void SetBounds()
            {
                bound = new ElementBounds();
                bound.BoundingRect = new Rect(
                    new System.Windows.Point(5, 5),
                    new System.Windows.Size(Constants.OutputPanel.CanvasWidth - 10, Constants.OutputPanel.CanvasHeight - 10));
            }
            /// <summary>
            /// Adds the move adorner only when moving is supported and the element has no adorners
            /// yet. GetAdorners returns null both when there is no layer and when the layer holds
            /// nothing for this element.
            /// </summary>
            void ApplyAdorner()
            {
                if (moveSupported && (GetAdorners() == null))
                {
                    ApplyMoveAdorner();
                }
            }
          
            /// <summary>
            /// Bails out while the element has no adorner layer, that is, before it is in a visual
            /// tree. After success, moveAdorner is non-null and no second adorner is ever created.
            /// </summary>
            void ApplyMoveAdorner()
            {
                AdornerLayer aLayer = AdornerLayer.GetAdornerLayer(this);
                if (aLayer == null) return;
                
                if (moveAdorner == null)
                {
                    moveAdorner = new MoveAdorner(this);
                    moveAdorner.SetStyle("LogicalMoveThumbStyle");
                    aLayer.Add(moveAdorner);

                    // Points the adorner at the shared bound and turns on RespectBoundingRect on
                    // that shared object, so the setting applies to every element.
                    moveAdorner.Bounds = bound;
                    moveAdorner.Bounds.RespectBoundingRect = true;
                    moveAdorner.AdornerElementProperyChangeDragDelta += new AdornerBase.AdornerElementPropertyChangeDragDeltaHandler(moveAdorner_AdornerElementProperyChangeDragDelta);
                }
            }

            /// <summary>
            /// Copies the canvas position back to the tool. A coordinate that is NaN (never set) or
            /// exactly 0 is skipped, and a negative one is clamped to 0. For example, Left = -3
            /// writes 0, Left = 0 leaves TopLeftX unchanged, and Left = 42 writes 42.
            /// </summary>
            void SetToolPosition()
            {
                double x = Canvas.GetLeft(this);
                double y = Canvas.GetTop(this);
                if ((x != 0) && (!Double.IsNaN(x)))
                {
                    Tool.TopLeftX = Math.Max(x, 0);
                }
                if ((y != 0) && (!Double.IsNaN(y)))
                {
                    Tool.TopLeftY = Math.Max(y, 0);
                }
            }
            
            void ElementActivated()
            {
                ActivateControlPanel();
            }

            /// <summary>
            /// Raises the tool's activation event with index 0 and the tool-parameter panel kind,
            /// so that whatever listens can show this tool's settings.
            /// </summary>
            void ActivateControlPanel()
            {
                if (_tool != null)
                {
                    ToolEventArgs tArgs = new ToolEventArgs(0, LogicalControlPanels.ToolParameterControlPanel);
                    _tool.ActivateToolEvent(tArgs);

                }
            }
           
            /// <summary>
            /// Sets the visibility of every adorner on this element except the one passed as
            /// exception; every call in this class passes null, so all of them change.
            /// </summary>
            void SetAdornerVisibility(Visibility visibility, AdornerBase exception)
            {
                Adorner[] adorners = GetAdorners();
                if (adorners != null)
                {
                    foreach (Adorner adorner in adorners)
                    {
                        if ((exception == null) || !adorner.Equals(exception))
                        {
                            adorner.Visibility = visibility;
                        }
                    }
                }
            }

            Adorner[] GetAdorners()
            {
                AdornerLayer layer = GetAdornerLayer();
                if (layer != null)
                {
                    return layer.GetAdorners(this);
                }
                return null;
            }

            AdornerLayer GetAdornerLayer()
            {
                return AdornerLayer.GetAdornerLayer(this);
            }
        
            /// <summary>
            /// The adorner array is fetched before removing, so the loop does not change the
            /// collection it is walking.
            /// </summary>
            void RemoveAdorners()
            {
                AdornerLayer layer = GetAdornerLayer();
                if (layer != null)
                {
                    Adorner[] adorners = GetAdorners();
                    if (adorners != null)
                    {
                        foreach (Adorner adorner in adorners)
                        {
                            layer.Remove(adorner);
                        }
                    }
                }
            }

            /// <summary>
            /// Sets the canvas position directly and raises GotMoved. Unlike keyboard and drag
            /// moves, it neither checks the bounds nor writes the position back to the tool.
            /// </summary>
            public void Move(double x, double y)
            {
                Canvas.SetLeft(this, x);
                Canvas.SetTop(this, y);

                if (GotMoved != null)
                {
                    GotMoved(this);
                }
            }
        }

        /// <summary>
        /// One straight line from a source element to a sink element, identified by the two element
        /// names.
        /// </summary>
        public class Connection
        {
            System.Windows.Shapes.Line path;
            string source;
            string sink;
            bool focused;
            public string Source
            {
                get { return source; }
                set { source = value; }
            }
            public string Sink
            {
                get { return sink; }
                set { sink = value; }
            }

            /// <summary>
            /// Setting this also recolours the line: dark blue when focused, light steel blue
            /// otherwise.
            /// </summary>
            public bool Focus
            {
                get { return focused; }
                set
                {
                    focused = value;
                    if (focused)
                    {
                        path.Stroke = Brushes.DarkBlue;
                    }
                    else
                    {
                        path.Stroke = Brushes.LightSteelBlue;
                    }
                }
            }
            /// <summary>
            /// The line's own Name is set to the source name, while Source and Sink keep both
            /// endpoint names for lookups.
            /// </summary>
            public Connection(double sourceX, double sourceY, double sinkX, double sinkY, string source, string sink)
            {
                path = GetLine();
                path.X1 = sourceX;
                path.Y1 = sourceY;
                path.Name = source;
                path.X2 = sinkX;
                path.Y2 = sinkY;
                Source = source;
                Sink = sink;
            }
            public void UpdateStartPoint(System.Windows.Point point)
            {
                path.X1 = point.X;
                path.Y1 = point.Y;
            }
            public void UpdateEndPoint(System.Windows.Point point)
            {
                path.X2 = point.X;
                path.Y2 = point.Y;
            }
            /// <summary>
            /// Returns the same Line instance on every call, wrapped in a fresh one-item list, so
            /// callers can add it to or remove it from a canvas.
            /// </summary>
            public IList<UIElement> GetVisuals()
            {
                return new List<UIElement>(1) { path };
            }
            System.Windows.Shapes.Line GetLine()
            {
                return new System.Windows.Shapes.Line()
                {
                    Stroke = Brushes.LightSteelBlue,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Center,
                    StrokeThickness = 2
                };
            }
        }
        /// <summary>
        /// Indexes connections twice, by source element Name and by sink Name, so that moving or
        /// focusing either endpoint can find the lines touching it. Add and Remove return the
        /// affected visuals; the caller adds them to or removes them from the canvas.
        /// </summary>
        public class Connectors
        {
            /// <summary>
            /// sourceList holds the connections leaving an element; sinkList holds the connections
            /// arriving at it. The 255 is only the initial capacity.
            /// </summary>
            Dictionary<string, List<Connection>> sourceList = new Dictionary<string, List<Connection>>(255);
            Dictionary<string, List<Connection>> sinkList = new Dictionary<string, List<Connection>>(255);
            /// <summary>
            /// The line runs from the source's right-middle to the sink's left-middle. The move and
            /// focus handlers are subscribed on every call, so an element with several connections
            /// gets one subscription per connection.
            /// </summary>
            public IList<UIElement> AddConnection(OutputPanelUIElementBase source, OutputPanelUIElementBase sink)
            {
                System.Windows.Point src = GetPoint(source, ResizeIndeces.Right);
                System.Windows.Point snk = GetPoint(sink, ResizeIndeces.Left);
                source.GotMoved += new OutputPanelUIElementBase.GotMovedDelegate(source_GotMoved);
                sink.GotMoved += new OutputPanelUIElementBase.GotMovedDelegate(sink_GotMoved);
                sink.GotFocus += new RoutedEventHandler(sink_GotFocus);
                sink.LostFocus += new RoutedEventHandler(sink_LostFocus);
                Connection conn = AddConnection(src.X, src.Y, snk.X, snk.Y, source.Name, sink.Name);
                AddToConnectionList(source.Name, sourceList, conn);
                AddToConnectionList(sink.Name, sinkList, conn);
                return conn.GetVisuals();
            }

            void sink_GotFocus(object sender, RoutedEventArgs args)
            {
                ChangeConnectionFocus(sender as OutputPanelUIElementBase, true);
            }

            /// <summary>
            /// Only the connections arriving at the element, found through sinkList, are
            /// highlighted when it gains or loses focus.
            /// </summary>
            void ChangeConnectionFocus(OutputPanelUIElementBase uiElement, bool focused)
            {
                if (uiElement != null)
                {
                    List<Connection> conn;
                    if (sinkList.TryGetValue(uiElement.Name, out conn))
                    {
                        foreach (Connection connection in conn)
                        {
                            connection.Focus = focused;
                        }
                    }
                }
            }

            void sink_LostFocus(object sender, RoutedEventArgs args)
            {
               ChangeConnectionFocus(sender as OutputPanelUIElementBase, false);
            }

            /// <summary>
            /// Gathers the lines where the element is either source or sink, then empties those two
            /// lists. The keys stay in the dictionaries as empty lists, and the lines are not
            /// removed from the other endpoint's lists.
            /// </summary>
            public IList<UIElement> RemoveConnection(OutputPanelUIElementBase element)
            {
                List<Connection> source;
                List<Connection> sink;
                List<UIElement> removedVisuals = new List<UIElement>();
                if (sourceList.TryGetValue(element.Name, out source))
                {
                    removedVisuals.AddRange(GetVisuals(source));
                    source.Clear();
                }
                if (sinkList.TryGetValue(element.Name, out sink))
                {
                    removedVisuals.AddRange(GetVisuals(sink));
                    sink.Clear();
                }
                return removedVisuals;
            }

            IList<UIElement> GetVisuals(IList<Connection> connectionList)
            {
                List<UIElement> visuals = new List<UIElement>();
                foreach (Connection connection in connectionList)
                {
                    visuals.AddRange(connection.GetVisuals());
                }

                return visuals;
            }
            /// <summary>
            /// Removes one specific line from both indexes and returns its visuals; it returns null
            /// when no matching connection exists.
            /// </summary>
            public IList<UIElement> RemoveConnection(OutputPanelUIElementBase source, OutputPanelUIElementBase sink)
            {
                Connection conn = GetConnection(source.Name, sink.Name);
                if (conn != null)
                {
                    RemoveConnection(source.Name, conn, sourceList);
                    RemoveConnection(sink.Name, conn, sinkList);
                    return conn.GetVisuals();
                }
                return null;
            }

            void AddToConnectionList(string sourceName, Dictionary<string, List<Connection>> connDict, Connection connection)
            {
                List<Connection> connList;
                GetList(sourceName, connDict, out connList);
                connList.Add(connection);
            }

            /// <summary>
            /// Returns the existing list for the name, or creates and stores an empty one, so
            /// callers can always add to the result.
            /// </summary>
            void GetList(string sourceName, Dictionary<string, List<Connection>> connectDic, out List<Connection> list)
            {
                if (!connectDic.TryGetValue(sourceName, out list))
                {
                    list = new List<Connection>();
                    connectDic.Add(sourceName, list);
                }
            }
            /// <summary>
            /// Recomputes the start point of every line leaving the moved element.
            /// </summary>
            void source_GotMoved(OutputPanelUIElementBase sender)
            {
                if (sender != null)
                {
                    if (sourceList.ContainsKey(sender.Name))
                    {
                        UpdateSourcePoint(sender, sourceList[sender.Name]);
                    }
                }
            }

            void UpdateSourcePoint(OutputPanelUIElementBase sender, IList<Connection> connectionList)
            {
                foreach (Connection conn in connectionList)
                {
                    conn.UpdateStartPoint(GetPoint(sender, ResizeIndeces.Right));
                }
            }
            /// <summary>
            /// Uses the left-middle point because every connection ends on the left edge of its
            /// sink.
            /// </summary>
            void UpdateSinkPoint(OutputPanelUIElementBase sender, IList<Connection> connectionList)
            {
                foreach (Connection conn in connectionList)
                {
                    conn.UpdateEndPoint(GetPoint(sender, ResizeIndeces.Left));
                }
            }

            /// <summary>
            /// Recomputes the end point of every line arriving at the moved element.
            /// </summary>
            void sink_GotMoved(OutputPanelUIElementBase sender)
            {
                if (sender != null)
                {
                    if (sinkList.ContainsKey(sender.Name))
                    {
                        UpdateSinkPoint(sender, sinkList[sender.Name]);
                    }
                }
            }

            Connection AddConnection(double sourceX, double sourceY, double sinkX, double sinkY, string source, string sink)
            {
                return new Connection(sourceX, sourceY, sinkX, sinkY, source, sink);
            }
            /// <summary>
            /// Takes the line out of the list under key in dict if it is there; a missing key or a
            /// missing connection changes nothing.
            /// </summary>
            void RemoveConnection(string key, Connection connection, Dictionary<string, List<Connection>> dict)
            {
                List<Connection> conns;
                if (dict.TryGetValue(key, out conns))
                {
                    if (conns != null)
                    {
                        conns.Remove(connection);
                    }
                }
            }

            /// <summary>
            /// Searches the source's outgoing list first and falls back to the sink's incoming list
            /// only when the source has no entry. Both names must then match. For example, with
            /// source "A" and sink "B", a line with Source "A" and Sink "C" is skipped.
            /// </summary>
            Connection GetConnection(string sourceName, string sinkName)
            {
                List<Connection> conns;
                if (!sourceList.TryGetValue(sourceName, out conns))
                {
                    sinkList.TryGetValue(sinkName, out conns);
                }
                if (conns != null)
                {
                    foreach (Connection conn in conns)
                    {
                        if (conn.Source == sourceName && conn.Sink == sinkName)
                        {
                            return conn;
                        }
                    }
                }
                return null;
            }
            /// <summary>
            /// Forces a layout pass so that ActualWidth and ActualHeight are current, then offsets
            /// from the canvas Left/Top. For example, Left 100, Top 40, width 60 and height 20 give
            /// Right = (160, 50) and Left = (100, 50). An unset Left or Top yields NaN.
            /// </summary>
            System.Windows.Point GetPoint(OutputPanelUIElementBase element, ResizeIndeces index)
            {
                element.UpdateLayout();
                System.Windows.Point p = new System.Windows.Point(Canvas.GetLeft(element), Canvas.GetTop(element));
                switch (index)
                {
                    case ResizeIndeces.Right:
                        p.X += element.ActualWidth;
                        p.Y += (element.ActualHeight / 2);
                        break;
                    case ResizeIndeces.Left:
                        p.Y += (element.ActualHeight / 2);
                        break;
                    default:
                        break;
                }
                return p;
            }
        }
    
}
