// Stand-in for the outside ColorProgressBar library: a progress bar that paints the part
// Value / Maximum of its width in its ForeColor, inside a one-pixel border.
using System.Drawing;
using System.Windows.Forms;

namespace ColorProgressBar
{
    public class ColorProgressBar : Control
    {
        #region class variables
        private int _value;
        private int _maximum = 100;
        #endregion

        #region Constructors
        public ColorProgressBar()
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            this.ForeColor = Color.LimeGreen;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Kept within 0..Maximum.
        /// </summary>
        public int Value
        {
            get
            {
                return this._value;
            }
            set
            {
                this._value = value < 0 ? 0 : (value > this._maximum ? this._maximum : value);
                this.Invalidate();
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
                this._maximum = value < 1 ? 1 : value;
                if (this._value > this._maximum)
                {
                    this._value = this._maximum;
                }
                this.Invalidate();
            }
        }
        #endregion

        #region Methods
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle inner = new Rectangle(1, 1, this.Width - 2, this.Height - 2);
            int filled = (int)((long)inner.Width * this._value / this._maximum);
            if (filled > 0)
            {
                using (SolidBrush brush = new SolidBrush(this.ForeColor))
                {
                    e.Graphics.FillRectangle(brush, inner.X, inner.Y, filled, inner.Height);
                }
            }
            ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }
        #endregion
    }
}
