/*
 * Maps each tool type to the image that stands for it in the user interface. One method builds a
 * 32-by-32 Windows Forms cursor from an embedded bitmap, and the other returns a smaller label
 * image for a temporary tool button. Both methods are stateless switches over the same enumeration
 * and read images from the generated Properties.Resources class, so they can be called in any
 * order. Several tool types share one image through stacked case labels. Types without a case get
 * the standard crosshair cursor or a null image.
 */
namespace LayoutEFbis
{
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;

    /// <summary>
    /// Static with no fields, so calls share no state and need no instance or setup beforehand.
    /// </summary>
    internal static class CursorsFactory
    {
        /// <summary>
        /// Create a resolution specific cursor.
        /// </summary>
        /// <param name="cursorType">Specifies which cursor should be referred.</param>
        /// <returns>The extracted cursor.</returns>
        public static System.Windows.Forms.Cursor CreateToolCursor(WPFResourceLibrary.Shared.ToolType cursorType)
        {
            var resourceManager = new ResourceManager("ToolGUI.Resources", typeof(Form1).Assembly);
            // Each branch copies the resource image into a new Bitmap scaled to exactly 32 by 32
            // pixels, whatever size it was stored at. GetHicon then turns that bitmap into a
            // native icon handle, and the Cursor constructor wraps the handle, so every returned
            // custom cursor has the same dimensions.
            switch (cursorType)
            {
                case WPFResourceLibrary.Shared.ToolType.FxBrightness:
                    return new System.Windows.Forms.Cursor(new Bitmap(Properties.Resources.brightness_32x32, new Size(32, 32)).GetHicon());
                case WPFResourceLibrary.Shared.ToolType.FxContrast:
                    return new System.Windows.Forms.Cursor(new Bitmap(Properties.Resources.contrast_32x32, new Size(32, 32)).GetHicon());
                case WPFResourceLibrary.Shared.ToolType.FxFinderPattern:
                    return new System.Windows.Forms.Cursor(new Bitmap(Properties.Resources.detect_finder_trans, new Size(32, 32)).GetHicon());
                case WPFResourceLibrary.Shared.ToolType.FxMatching:
                    return new System.Windows.Forms.Cursor(new Bitmap(Properties.Resources.contour_match_trans, new Size(32, 32)).GetHicon());
                case WPFResourceLibrary.Shared.ToolType.FxCounter:
                    return new System.Windows.Forms.Cursor(new Bitmap(Properties.Resources.contour_counter_trans, new Size(32, 32)).GetHicon());
                case WPFResourceLibrary.Shared.ToolType.FxGeoMatching:
                    return new System.Windows.Forms.Cursor(new Bitmap(Properties.Resources.contourmatch_32x32, new Size(32, 32)).GetHicon());
                case WPFResourceLibrary.Shared.ToolType.FxRakeEdge:
                    return new System.Windows.Forms.Cursor(new Bitmap(Properties.Resources.edgecount_32x32, new Size(32, 32)).GetHicon());
                case WPFResourceLibrary.Shared.ToolType.FxOpenCV:
                    return new System.Windows.Forms.Cursor(new Bitmap(Properties.Resources.ocv_32x32, new Size(32, 32)).GetHicon());
                case WPFResourceLibrary.Shared.ToolType.FxPosition:
                    return new System.Windows.Forms.Cursor(new Bitmap(Properties.Resources.position_32x32, new Size(32, 32)).GetHicon());
                case WPFResourceLibrary.Shared.ToolType.FxWidth:
                    return new System.Windows.Forms.Cursor(new Bitmap(Properties.Resources.width_32x32, new Size(32, 32)).GetHicon());
                case WPFResourceLibrary.Shared.ToolType.FxEdge:
                    return new System.Windows.Forms.Cursor(new Bitmap(Properties.Resources.position_32x32, new Size(32, 32)).GetHicon());
                // Stacked labels let FxPM360 and MFFraming fall through to the same pm360 image;
                // GetToolLabel groups these two the same way.
                case WPFResourceLibrary.Shared.ToolType.FxPM360:
                case WPFResourceLibrary.Shared.ToolType.MFFraming:
                    return new System.Windows.Forms.Cursor(new Bitmap(Properties.Resources.pm360_32x32, new Size(32, 32)).GetHicon());
                case WPFResourceLibrary.Shared.ToolType.FxPM:
                    return new System.Windows.Forms.Cursor(new Bitmap(Properties.Resources.patternmatch_32x32, new Size(32, 32)).GetHicon());
                // FxCPM gets the same patternmatch image as FxPM, but through its own case rather
                // than a stacked label.
                case WPFResourceLibrary.Shared.ToolType.FxCPM:
                    return new System.Windows.Forms.Cursor(new Bitmap(Properties.Resources.patternmatch_32x32, new Size(32, 32)).GetHicon());

                // Both barcode tool types share one cursor here, while GetToolLabel maps only
                // FxBarCode to a barcode image.
                case WPFResourceLibrary.Shared.ToolType.FxBarCode:
                case WPFResourceLibrary.Shared.ToolType.FxBarCodeReader:
                    return new System.Windows.Forms.Cursor(new Bitmap(Properties.Resources.barcode_32x32, new Size(32, 32)).GetHicon());

                case WPFResourceLibrary.Shared.ToolType.FxDataMatrix:
                case WPFResourceLibrary.Shared.ToolType.FxLSISO2DCodeReader:
                    return new System.Windows.Forms.Cursor(new Bitmap(Properties.Resources.datamatrix_32x32, new Size(32, 32)).GetHicon());

                case WPFResourceLibrary.Shared.ToolType.FxQRCodeReader:
                case WPFResourceLibrary.Shared.ToolType.FxQRCode:
                    return new System.Windows.Forms.Cursor(new Bitmap(Properties.Resources.qrcode_32x32, new Size(32, 32)).GetHicon());
            }
            // Any tool type not matched above, including values outside the named enumeration
            // members, gets the stock crosshair cursor, so this method never returns null.
            return Cursors.Cross;
        }

        /// <summary>
        /// Create a resolution specific resource for the temporary toolButton.
        /// </summary>
        public static Image GetToolLabel(WPFResourceLibrary.Shared.ToolType toolType)
        {
            // Unlike CreateToolCursor, each branch returns the stored resource image directly with
            // no rescaling. The images named 23x23 and the trans images therefore come back at
            // whatever size they were stored.
            switch (toolType)
            {
                case WPFResourceLibrary.Shared.ToolType.FxBrightness:
                    return Properties.Resources.brightness_23x23;
                case WPFResourceLibrary.Shared.ToolType.FxContrast:
                    return Properties.Resources.contrast_23x23;
                case WPFResourceLibrary.Shared.ToolType.FxFinderPattern:
                    return Properties.Resources.detect_finder_trans;
                case WPFResourceLibrary.Shared.ToolType.FxMatching:
                    return Properties.Resources.contour_match_trans;
                case WPFResourceLibrary.Shared.ToolType.FxCounter:
                    return Properties.Resources.contour_counter_trans;
                case WPFResourceLibrary.Shared.ToolType.FxGeoMatching:
                    return Properties.Resources.contourmatch_23x23;
                case WPFResourceLibrary.Shared.ToolType.FxRakeEdge:
                    return Properties.Resources.edgecount_23x23;
                case WPFResourceLibrary.Shared.ToolType.FxPosition:
                    return Properties.Resources.position_23x23;
                case WPFResourceLibrary.Shared.ToolType.FxWidth:
                    return Properties.Resources.width_23x23;
                case WPFResourceLibrary.Shared.ToolType.FxEdge:
                    return Properties.Resources.edgecount_23x23;
                // FxPM360 and MFFraming share the pm360 label, matching their shared cursor above.
                case WPFResourceLibrary.Shared.ToolType.FxPM360:
                case WPFResourceLibrary.Shared.ToolType.MFFraming:
                    return Properties.Resources.pm360_23x23;
                case WPFResourceLibrary.Shared.ToolType.FxPM:
                    return Properties.Resources.patternmatch_23x23;
                case WPFResourceLibrary.Shared.ToolType.FxCPM:
                    return Properties.Resources.patternmatch_23x23;
                // Only FxBarCode has a case here, so FxBarCodeReader falls through to the default
                // below even though it has a barcode cursor.
                case WPFResourceLibrary.Shared.ToolType.FxBarCode:
                    return Properties.Resources.barcode_23x23;
                // FxDataMatrix and FxLSISO2DCodeReader share one label, as they share one cursor.
                case WPFResourceLibrary.Shared.ToolType.FxDataMatrix:
                case WPFResourceLibrary.Shared.ToolType.FxLSISO2DCodeReader:
                    return Properties.Resources.datamatrix_23x23;
                case WPFResourceLibrary.Shared.ToolType.FxQRCodeReader:
                case WPFResourceLibrary.Shared.ToolType.FxQRCode:
                    return Properties.Resources.qrcode_23x23;
            }
            // Unlisted tool types, FxOpenCV and FxBarCodeReader among them, yield null rather than
            // a fallback image, so a caller must check the result before drawing it on a button.
            return null;
        }
    }
}
