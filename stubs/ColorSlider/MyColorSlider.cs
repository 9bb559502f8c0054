// Stand-in for MyColorSlider, the outside colour slider control (the "ColorSlider" member set):
// a bar from Minimum to Maximum with a thumb at Value. Dragging or clicking with the left button,
// the mouse wheel and the arrow/page keys move the thumb and raise Scroll; setting Value from
// code raises nothing. The part up to the thumb is painted in the Elapsed colours, the rest in
// the Bar colours.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

public class MyColorSlider : Control
{
    #region class variables
    private int _value = 50;
    private int _minimum;
    private int _maximum = 100;
    #endregion

    #region Events
    public event ScrollEventHandler Scroll;
    #endregion

    #region Constructors
    public MyColorSlider()
    {
        this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
            | ControlStyles.UserPaint | ControlStyles.Selectable | ControlStyles.SupportsTransparentBackColor, true);
    }
    #endregion

    #region Properties
    /// <summary>
    /// Kept within Minimum..Maximum.
    /// </summary>
    public int Value
    {
        get
        {
            return this._value;
        }
        set
        {
            this._value = Math.Max(this._minimum, Math.Min(this._maximum, value));
            this.Invalidate();
        }
    }

    public int Minimum
    {
        get
        {
            return this._minimum;
        }
        set
        {
            this._minimum = value;
            this.Value = this._value;
        }
    }

    public int Maximum
    {
        get
        {
            return this._maximum;
        }
        set
        {
            this._maximum = value;
            this.Value = this._value;
        }
    }

    /// <summary>
    /// Step of the arrow keys.
    /// </summary>
    public uint SmallChange { get; set; } = 1;

    /// <summary>
    /// Step of the PageUp/PageDown keys.
    /// </summary>
    public uint LargeChange { get; set; } = 5;

    /// <summary>
    /// One wheel notch moves the thumb by (Maximum - Minimum) / MouseWheelBarPartitions.
    /// </summary>
    public int MouseWheelBarPartitions { get; set; } = 10;

    /// <summary>
    /// Width of the thumb in pixels.
    /// </summary>
    public int ThumbSize { get; set; } = 15;

    public Size ThumbRoundRectSize { get; set; } = new Size(8, 8);

    public Size BorderRoundRectSize { get; set; } = new Size(8, 8);

    public Color BarInnerColor { get; set; } = Color.SaddleBrown;

    public Color BarOuterColor { get; set; } = Color.SkyBlue;

    public Color BarPenColor { get; set; } = Color.Gainsboro;

    public Color ElapsedInnerColor { get; set; } = Color.Chartreuse;

    public Color ElapsedOuterColor { get; set; } = Color.DarkGreen;
    #endregion

    #region Methods
    private Rectangle BarRectangle
    {
        get
        {
            int height = Math.Max(2, this.Height / 3);
            return new Rectangle(this.ThumbSize / 2, (this.Height - height) / 2, Math.Max(1, this.Width - this.ThumbSize - 1), height);
        }
    }

    private int ThumbCenter
    {
        get
        {
            Rectangle bar = this.BarRectangle;
            int range = this._maximum - this._minimum;
            return bar.Left + (range > 0 ? (int)((long)bar.Width * (this._value - this._minimum) / range) : 0);
        }
    }

    /// <summary>
    /// Moves the thumb by the user's action and raises Scroll.
    /// </summary>
    private void ScrollTo(int newValue, ScrollEventType type)
    {
        int oldValue = this._value;
        this.Value = newValue;
        if (this.Scroll != null)
        {
            this.Scroll(this, new ScrollEventArgs(type, oldValue, this._value));
        }
    }

    private int ValueAt(int x)
    {
        Rectangle bar = this.BarRectangle;
        int offset = Math.Max(0, Math.Min(bar.Width, x - bar.Left));
        return this._minimum + (int)Math.Round((double)offset * (this._maximum - this._minimum) / bar.Width);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        if (e.Button == MouseButtons.Left)
        {
            this.Focus();
            this.Capture = true;
            this.ScrollTo(this.ValueAt(e.X), ScrollEventType.ThumbTrack);
        }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        if (this.Capture && e.Button == MouseButtons.Left)
        {
            this.ScrollTo(this.ValueAt(e.X), ScrollEventType.ThumbTrack);
        }
        base.OnMouseMove(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        if (this.Capture && e.Button == MouseButtons.Left)
        {
            this.Capture = false;
            this.ScrollTo(this._value, ScrollEventType.EndScroll);
        }
        base.OnMouseUp(e);
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
        base.OnMouseWheel(e);
        int step = (this._maximum - this._minimum) / Math.Max(1, this.MouseWheelBarPartitions);
        this.ScrollTo(this._value + e.Delta / 120 * Math.Max(1, step), e.Delta > 0 ? ScrollEventType.SmallIncrement : ScrollEventType.SmallDecrement);
    }

    protected override bool IsInputKey(Keys keyData)
    {
        return keyData == Keys.Left || keyData == Keys.Right || keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        switch (e.KeyCode)
        {
            case Keys.Left:
            case Keys.Down:
                this.ScrollTo(this._value - (int)this.SmallChange, ScrollEventType.SmallDecrement);
                break;
            case Keys.Right:
            case Keys.Up:
                this.ScrollTo(this._value + (int)this.SmallChange, ScrollEventType.SmallIncrement);
                break;
            case Keys.PageDown:
                this.ScrollTo(this._value - (int)this.LargeChange, ScrollEventType.LargeDecrement);
                break;
            case Keys.PageUp:
                this.ScrollTo(this._value + (int)this.LargeChange, ScrollEventType.LargeIncrement);
                break;
        }
    }

    private static GraphicsPath RoundRect(Rectangle rect, Size corner)
    {
        GraphicsPath path = new GraphicsPath();
        int w = Math.Min(corner.Width, rect.Width);
        int h = Math.Min(corner.Height, rect.Height);
        if (w <= 0 || h <= 0)
        {
            path.AddRectangle(rect);
            return path;
        }
        path.AddArc(rect.Left, rect.Top, w, h, 180, 90);
        path.AddArc(rect.Right - w, rect.Top, w, h, 270, 90);
        path.AddArc(rect.Right - w, rect.Bottom - h, w, h, 0, 90);
        path.AddArc(rect.Left, rect.Bottom - h, w, h, 90, 90);
        path.CloseFigure();
        return path;
    }

    private static void FillGradient(Graphics g, GraphicsPath path, Rectangle rect, Color outer, Color inner)
    {
        using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(rect.X, rect.Y, Math.Max(1, rect.Width), Math.Max(1, rect.Height)), outer, inner, LinearGradientMode.Vertical))
        {
            g.FillPath(brush, path);
        }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        Graphics g = e.Graphics;
        g.SmoothingMode = SmoothingMode.AntiAlias;
        Rectangle bar = this.BarRectangle;
        int thumbCenter = this.ThumbCenter;
        Color barOuter = this.Enabled ? this.BarOuterColor : SystemColors.ControlDark;
        Color barInner = this.Enabled ? this.BarInnerColor : SystemColors.Control;
        Color elapsedOuter = this.Enabled ? this.ElapsedOuterColor : SystemColors.ControlDark;
        Color elapsedInner = this.Enabled ? this.ElapsedInnerColor : SystemColors.Control;
        using (GraphicsPath barPath = RoundRect(bar, this.BorderRoundRectSize))
        {
            FillGradient(g, barPath, bar, barOuter, barInner);
            Rectangle elapsed = new Rectangle(bar.Left, bar.Top, thumbCenter - bar.Left, bar.Height);
            if (elapsed.Width > 0)
            {
                using (GraphicsPath elapsedPath = RoundRect(elapsed, this.BorderRoundRectSize))
                {
                    FillGradient(g, elapsedPath, elapsed, elapsedOuter, elapsedInner);
                }
            }
            using (Pen pen = new Pen(this.BarPenColor))
            {
                g.DrawPath(pen, barPath);
            }
        }
        Rectangle thumb = new Rectangle(thumbCenter - this.ThumbSize / 2, 1, Math.Max(1, this.ThumbSize), Math.Max(1, this.Height - 3));
        using (GraphicsPath thumbPath = RoundRect(thumb, this.ThumbRoundRectSize))
        {
            FillGradient(g, thumbPath, thumb, SystemColors.ControlLightLight, this.Enabled ? barOuter : SystemColors.Control);
            using (Pen pen = new Pen(barOuter))
            {
                g.DrawPath(pen, thumbPath);
            }
        }
    }
    #endregion
}
