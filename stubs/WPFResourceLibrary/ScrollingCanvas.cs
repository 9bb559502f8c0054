// Stands in for WPFResourceLibrary.EditableCanvas.ScrollingCanvas, the maker's WPF canvas that asks
// for as much room as its children cover, so that a ScrollViewer around it can scroll to all of them.
using System;
using System.Windows;
using System.Windows.Controls;

namespace WPFResourceLibrary.EditableCanvas
{
    public class ScrollingCanvas : Canvas
    {
        protected override Size MeasureOverride(Size constraint)
        {
            base.MeasureOverride(constraint);
            double width = 0, height = 0;
            foreach (UIElement child in InternalChildren)
            {
                if (child == null)
                    continue;
                double left = GetLeft(child), top = GetTop(child);
                width = Math.Max(width, (double.IsNaN(left) ? 0 : left) + child.DesiredSize.Width);
                height = Math.Max(height, (double.IsNaN(top) ? 0 : top) + child.DesiredSize.Height);
            }
            return new Size(width, height);
        }
    }
}
