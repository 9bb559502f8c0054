// Stands in for WPFResourceLibrary.LogicalVisuals.LogicalElement and LogicState, the maker's WPF box
// that shows one logic gate of the logic diagram: its name, coloured by the gate's state, with a
// thicker frame while it has the focus.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WPFResourceLibrary.Shared;

namespace WPFResourceLibrary.LogicalVisuals
{
    public enum LogicState
    {
        Unknown,
        True,
        False
    }

    public class LogicalElement : ContentControl
    {
        private readonly Border frame = new Border();
        private readonly TextBlock label = new TextBlock();
        private ToolType type;
        private LogicState state;
        private bool focused;

        public LogicalElement()
        {
            Focusable = true;
            label.Margin = new Thickness(4, 2, 4, 2);
            frame.Child = label;
            frame.BorderBrush = Brushes.DarkBlue;
            Content = frame;
            Refresh();
        }

        public ToolType Type
        {
            get { return type; }
            set { type = value; ToolTip = value.ToString(); }
        }

        public LogicState State
        {
            get { return state; }
            set { state = value; Refresh(); }
        }

        public string Text
        {
            get { return label.Text; }
            set { label.Text = value; }
        }

        public bool Focused
        {
            get { return focused; }
            set { focused = value; Refresh(); }
        }

        private void Refresh()
        {
            frame.Background = state == LogicState.True ? Brushes.LightGreen
                : state == LogicState.False ? Brushes.LightCoral : Brushes.LightGray;
            frame.BorderThickness = new Thickness(focused ? 2 : 1);
        }
    }
}
