using System.Windows.Forms;
using System.Drawing;

namespace CustomSteps
{
    public class CustomPictureBox : PictureBox
    {
        #region class variables

        private string stringToDraw = "";
        private bool oscurated;        
        #endregion

        #region Constructors
        public CustomPictureBox()
        {
            InitializeComponent();
        }
        #endregion 

        #region Properties
        /// <summary>
        /// A null or empty value draws no caption.
        /// </summary>
        public string TextToDraw
        {
            set 
            {
                this.stringToDraw = value;
            }
            get
            {
                return this.stringToDraw;
            }
        }

        /// <summary>
        /// Setting this does not invalidate the control, so the overlay changes only on the next
        /// repaint.
        /// </summary>
        public bool Oscurated
        {
            set
            {
                this.oscurated = value;
            }
            get
            {
                return this.oscurated;
            }
        }
        #endregion

        #region Methods
        protected override void OnPaint(PaintEventArgs pe)
        {
            // The caption is drawn after base.OnPaint, so the image does not cover it.
            base.OnPaint(pe);

            if (!string.IsNullOrEmpty(this.stringToDraw))
            {
                PointF nuevoPunto = new PointF(5, 5);
                using (Font drawFont = new Font("Tahoma", 6, FontStyle.Bold, GraphicsUnit.Point, (byte)0))
                using (Brush drawBrush = new SolidBrush(Color.Red))
                {
                    pe.Graphics.DrawString(this.stringToDraw, drawFont, drawBrush, nuevoPunto);
                }
            }

            // The overlay follows so that it covers the image as well as the caption.

            if (this.oscurated)
            {
                // An alpha of 200 out of 255 makes the overlay about 78% opaque, so the picture
                // stays faintly visible.
                using (Brush drawBrush = new SolidBrush(Color.FromArgb(200, Color.WhiteSmoke)))
                {
                    pe.Graphics.FillRectangle(drawBrush, this.ClientRectangle);
                }
            }
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Limpiar los recursos que se estén usando.
        /// </summary>
        /// <param name="disposing">true si los recursos administrados se deben desechar; false en caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código generado por el Diseñador de componentes

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        #endregion
    }
}
