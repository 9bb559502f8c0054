/*
 * Draws an OCR tool's result frame as a colour overlay over its ROI. UpdateValue clears the held
 * frame, then either moves the ROI (code 1) or takes the model's new frame and redraws it (code
 * 2). UpdateToolResults places the result element at the rotated top-left corner and applies the
 * ROI angle. It then converts the frame's 8-bit pixels into an indexed bitmap with the custom
 * palette.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using VisionToolLibrary5;
using VisionToolLibrary5.Adorners;
using WPFResourceLibrary.Shared;

namespace VisionToolLibrary5
{
    public class OcrROI : ROI
    {
        private static double dpiX = 96.0;
        private static double dpiY = 96.0;
        private ToolFrame resultFrame;

        private Image resultImage;

        private BitmapPalette customPallete;

        public OcrROI()
            : base()
        {
            _drawBackground = false;
            InitializeCustomPallete();
        }

        private void InitializeCustomPallete()
        {
            // Pixel values index this list, so 1 draws green, 2 red, 4 cyan, and both 0 and 3 stay
            // transparent.
            List<Color> imgColorPalette = new List<Color>();
            imgColorPalette.Add(Colors.Transparent);
            imgColorPalette.Add(Colors.Green);
            imgColorPalette.Add(Colors.Red);
            imgColorPalette.Add(Colors.Transparent);
            imgColorPalette.Add(Colors.Cyan);
            this.customPallete = new BitmapPalette(imgColorPalette);
        }

        protected override string GetResultTemplateName()
        {
            return "OCVToolResultTemplate";
        }

        protected override void UpdateToolResults()
        {
            ResultFrame = ((OcrTool)Model).ResultFrame;
            // The template lookup runs only once; if no "resultImage" element is found, a new
            // Image is used, and it is not placed in the template.
            if (resultImage == null)
            {
                if((resultImage = result.Template.FindName("resultImage",result) as Image)==null)
                {
                    resultImage= new Image();
                }
            }

            // In pre-run mode 1 the overlay shows only while the tool has focus.
            if (model.PreRunMode == 1 && model.HasFocus == false)
            {
                result.Visibility = Visibility.Hidden;
                resultImage.Visibility = Visibility.Hidden;
            }
            else
            {
                result.Visibility = Visibility.Visible;
                resultImage.Visibility = Visibility.Visible;
            }

            try
            {
                Point tlPoint = Shared.GetRotatedPoint(ResizeIndeces.TopLeft, ROIShape as FrameworkElement);
                Canvas.SetTop(result, tlPoint.Y);
                Canvas.SetLeft(result, tlPoint.X);
                Shared.SetAngle(result, this.Alpha);
                GenerateImage();
                base.UpdateToolResults();
            }
            catch (Exception e)
            {
                // Any failure in placing or drawing is only written to the console, so the base
                // update is skipped without raising further.
                Console.WriteLine(e.Message + e.StackTrace);
            }
        }

        private void GenerateImage()
        {
            // The stride is the byte count per row: for Width 100, (100*8+7)/8 = 100, since
            // Indexed8 uses one byte per pixel.
            BitmapSource bmp = BitmapSource.Create(ResultFrame.Width, ResultFrame.Height, dpiX, dpiY, PixelFormats.Indexed8, customPallete, ResultFrame.pixels, (ResultFrame.Width * PixelFormats.Indexed8.BitsPerPixel + 7) / 8);
            resultImage.Source = bmp;
        }


        public ToolFrame ResultFrame
        {
            get { return resultFrame; }
            set { resultFrame = value; }
        }

        public override void UpdateValue(int valueType)
        {
            Console.WriteLine("update value" + valueType);
            if (model == null)
                return;
            // The held frame is emptied before the switch, so with any code other than 2 it stays
            // empty until the next update.
            resultFrame.pixels = null;
            resultFrame.X = 0;
            resultFrame.Y = 0;
            resultFrame.Width = 0;
            resultFrame.Height = 0;
            switch (valueType)
            {
                case 1:
                    RifLocation = new System.Drawing.Point(model.XRoi, model.YRoi);
                    Alpha = model.Angle;
                    break;
                case 2:
                    ResultFrame = ((OcrTool)model).ResultFrame;
                    UpdateToolResults();
                    ApplyStyle();
                    break;
                default:
                    break;
            }
        }
    }
}
