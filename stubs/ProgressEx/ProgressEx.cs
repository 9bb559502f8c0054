// Stand-in for the outside ProgressEx library: a progress bar that fills the part of its width
// given by Value between Minimum and Maximum in DrawingColor and writes the percentage on it.
using System.Drawing;
using System.Windows.Forms;

namespace ProgressEx
{
    public class ProgressEx : Control
    {
        #region Nested types
        public enum PercentageDrawingMode
        {
            /// <summary>
            /// The percentage as a bare number in the middle.
            /// </summary>
            Center,
            /// <summary>
            /// The percentage followed by "%" in the middle.
            /// </summary>
            WithPercentSign
        }
        #endregion

        #region class variables
        private int _value;
        private int _minimum;
        private int _maximum = 100;
        private Color _drawingColor = Color.Green;
        private BorderStyle _borderStyle = BorderStyle.None;
        private PercentageDrawingMode _percentageMode = PercentageDrawingMode.WithPercentSign;
        #endregion

        #region Constructors
        public ProgressEx()
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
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
                this._value = value < this._minimum ? this._minimum : (value > this._maximum ? this._maximum : value);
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

        public int Step { get; set; } = 10;

        public Color DrawingColor
        {
            get
            {
                return this._drawingColor;
            }
            set
            {
                this._drawingColor = value;
                this.Invalidate();
            }
        }

        public BorderStyle BorderStyle
        {
            get
            {
                return this._borderStyle;
            }
            set
            {
                this._borderStyle = value;
                this.Invalidate();
            }
        }

        public PercentageDrawingMode PercentageMode
        {
            get
            {
                return this._percentageMode;
            }
            set
            {
                this._percentageMode = value;
                this.Invalidate();
            }
        }
        #endregion

        #region Methods
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int range = this._maximum - this._minimum;
            int percent = range > 0 ? (this._value - this._minimum) * 100 / range : 0;
            Rectangle inner = this.ClientRectangle;
            if (this._borderStyle != BorderStyle.None)
            {
                inner.Inflate(-2, -2);
            }
            int filled = range > 0 ? (int)((long)inner.Width * (this._value - this._minimum) / range) : 0;
            if (filled > 0)
            {
                using (SolidBrush brush = new SolidBrush(this._drawingColor))
                {
                    e.Graphics.FillRectangle(brush, inner.X, inner.Y, filled, inner.Height);
                }
            }
            string text = this._percentageMode == PercentageDrawingMode.WithPercentSign ? percent + "%" : percent.ToString();
            TextRenderer.DrawText(e.Graphics, text, this.Font, inner, this.ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            if (this._borderStyle == BorderStyle.Fixed3D)
            {
                ControlPaint.DrawBorder3D(e.Graphics, this.ClientRectangle, Border3DStyle.Sunken);
            }
            else if (this._borderStyle == BorderStyle.FixedSingle)
            {
                ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, Color.Black, ButtonBorderStyle.Solid);
            }
        }
        #endregion
    }
}
