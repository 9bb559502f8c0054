/*
 * Draws the result of an OCV tool as a coloured overlay that follows its region of interest.
 * UpdateToolResults reads the Ocv model's ResultFrame, shows or hides the result element, and
 * places and rotates it at the ROI's top-left corner. GenerateImage then wraps the frame's bytes
 * in an 8-bit indexed bitmap coloured by a fixed palette. UpdateValue is the entry point from the
 * model: it zeroes the cached frame, then either moves the reference location or re-reads the
 * result and redraws.
 */
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows;
using System;
using VisionToolLibrary5.Adorners;

namespace VisionToolLibrary5
{
    public class OcvROI : ROI
    {
        /// <summary>
        /// At 96 DPI WPF maps one bitmap pixel to one device-independent unit, so the overlay keeps
        /// the frame's pixel size.
        /// </summary>
        private static double dpiX = 96;
        private static double dpiY = 96;

        private ToolFrame resultFrame;
        private Image resultImage;
        private System.Windows.Media.Imaging.BitmapPalette customPallete;

        public OcvROI()
        {
            this._drawBackground = false;
            InitializeCustomPallete();
        }
        

        /// <summary>
        /// Pixel value n in the result frame takes colour n: 0 and 3 are transparent, 1 green, 2
        /// red, 4 cyan.
        /// </summary>
        private void InitializeCustomPallete()
        {
            List<System.Windows.Media.Color> colors = new List<System.Windows.Media.Color>();
            colors.Add(System.Windows.Media.Colors.Transparent);
            colors.Add(System.Windows.Media.Colors.Green);
            colors.Add(System.Windows.Media.Colors.Red);
            colors.Add(System.Windows.Media.Colors.Transparent);
            colors.Add(System.Windows.Media.Colors.Cyan);
            customPallete = new System.Windows.Media.Imaging.BitmapPalette(colors);
        }

        protected override string GetResultTemplateName()
        {
            return "OCVToolResultTemplate";
        }

        protected override void UpdateToolResults()
        {
            // The frame is re-read from the model on every update, so a frame replaced on the Ocv
            // is picked up here.
            ResultFrame = (model as Ocv).ResultFrame;

            // The image is looked up in the applied template once and cached. If the template has
            // no element named resultImage, a detached Image stands in so later steps still have a
            // target, though what it shows never appears on screen.
            if (resultImage == null)
            {
                resultImage = result.Template.FindName("resultImage", result) as Image;
                if (resultImage == null)
                    resultImage = new Image();
            }


            if (Visible)
            {
                result.Visibility = Visibility.Visible;
                resultImage.Visibility = Visibility.Visible;
            }
            else
            {
                // Hidden keeps the element's layout space, unlike Collapsed.
                result.Visibility = Visibility.Hidden;
                resultImage.Visibility = Visibility.Hidden;
            }

            // Any exception in this block is written to the console and ends the update, so
            // base.UpdateToolResults is skipped for that call. This includes one from
            // BitmapSource.Create when the frame is empty or its pixel array too short.
            try
            {
                // The result element is pinned to the shape's rotated top-left corner and turned
                // by the ROI's angle, so the overlay stays aligned when the ROI is rotated.
                Point p = Shared.GetRotatedPoint(ResizeIndeces.TopLeft, ROIShape as FrameworkElement);
                Canvas.SetTop(result, p.Y);
                Canvas.SetLeft(result, p.X);
                Shared.SetAngle(result, this.Alpha);


                GenerateImage();

                base.UpdateToolResults();
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message + exp.StackTrace);
            }
        }

        private void GenerateImage() {

            // Indexed8 uses one byte per pixel, so the stride equals the width: for width 100,
            // (100 * 8 + 7) / 8 = 807 / 8 = 100 bytes per row. pixels must hold at least stride
            // times height bytes.
            var rawStride = (ResultFrame.Width * PixelFormats.Indexed8.BitsPerPixel + 7) / 8;
            System.Windows.Media.Imaging.BitmapSource bitmapSource = System.Windows.Media.Imaging.BitmapSource.Create(ResultFrame.Width, ResultFrame.Height, dpiX, dpiY, System.Windows.Media.PixelFormats.Indexed8,
                                                customPallete, ResultFrame.pixels, rawStride);
            resultImage.Source = bitmapSource;
        }

        public ToolFrame ResultFrame
        {
            get { return resultFrame; }
            set
            {
                resultFrame = value;
            }
        }

        /// <summary>
        /// Called by the model with a ROI code. Every call first clears the cached frame's pixels
        /// and geometry, and codes other than the two below do nothing more.
        /// </summary>
        public override void UpdateValue(int valueType)
        {

            Console.WriteLine("update value" + valueType);
            // Without a model there is nothing to read, so the frame is left untouched.
            if (model == null)
                return;


            resultFrame.pixels = null;
            resultFrame.X = 0;
            resultFrame.Y = 0;
            resultFrame.Width = 0;
            resultFrame.Height = 0;


            switch (valueType)
            {
                case ROI.RIFERIMENTO_LOCATION:
                    // Moves the reference point and angle to the model's current ROI placement.
                    RifLocation = new System.Drawing.Point(model.XRoi, model.YRoi);
                    this.Alpha = model.Angle;
                    break;
                case ROI.RESULT:
                    // Re-reads the frame from the model, then redraws the overlay and reapplies
                    // the style.
                    ResultFrame = (model as Ocv).ResultFrame;
                    this.UpdateToolResults();
                    this.ApplyStyle();
                    break;
            }

        }
        
    }
}
