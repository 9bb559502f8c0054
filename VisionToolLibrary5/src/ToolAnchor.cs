/*
 * A Windows Forms control that paints a white box with a one-pixel black border. OnPaint draws
 * into a cached bitmap the size of the client area and then copies it to the screen in one step.
 * The cached bitmap is dropped on resize and rebuilt at the next paint. Background painting is
 * suppressed.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;


namespace VisionToolLibrary5
{
    public class ToolAnchor : UserControl
    {
        #region CONSTRUCTOR
        public ToolAnchor()
        {
            InitializeComponent();
        }
        #endregion CONSTRUCTOR

        #region DRAW RECTANGLE

        /// <summary>
        /// Created lazily in OnPaint at the client size. It lives until the next size change.
        /// </summary>
        private Bitmap _backBuffer;

        protected override void OnPaint(PaintEventArgs e)
        {
            if (_backBuffer == null)
                _backBuffer = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);
            Graphics g = Graphics.FromImage(_backBuffer);
            Brush b = System.Drawing.Brushes.White;
            g.FillRectangle(b, this.ClientRectangle);
           
            // GDI+ draws a one-pixel rectangle one pixel wider and taller than the given size, so
            // width - 1 and height - 1 keep the right and bottom edges inside the control.
            g.DrawRectangle(new Pen(Color.Black, 1.0f), this.ClientRectangle.X, this.ClientRectangle.Y, this.ClientRectangle.Width - 1, this.ClientRectangle.Height-1);
            g.Dispose();
            e.Graphics.DrawImageUnscaled(_backBuffer, 0, 0);
            
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            //Necessary to avoid flickering
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // The bitmap of the old size is disposed, so the next OnPaint builds one that matches
            // the new client area.
            if (_backBuffer != null)
            {
                _backBuffer.Dispose();
                _backBuffer = null;
            }
            base.OnSizeChanged(e);
        }

        #endregion DRAW RECTANGLE

        #region OVERRIDE FROM BASE

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ToolAnchor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Name = "ToolAnchor";
            this.ResumeLayout(false);

        }


        #endregion

        #endregion OVERRIDE FROM BASE
    }
}
