/*
 * Draws the result of a contour match over its region of interest. The stored contour appears as a
 * translucent yellow filled shape, and the found contour as an outline that is green when the
 * tool's result is true and red otherwise. Both contours come from the ContourMatchTool as arrays
 * of drawing points and are turned into closed WPF path geometries.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Win32;
using WPFResourceLibrary.Shared;


namespace VisionToolLibrary5
{
    public class CMRectROI : ROI
    {
        /// <summary>
        /// Copies of the tool's stored (PerMem) and found (PerTrov) contour arrays, re-read at the
        /// start of each UpdateToolResults.
        /// </summary>
        System.Drawing.Point[] PuntiMem;
        System.Drawing.Point[] PuntiTrov;

        /// <summary>
        /// Both constructors turn off shape changes and the background; only the second one sets
        /// rotation.
        /// </summary>
        public CMRectROI()
        {
            _allowShapeChange = false;
            _drawBackground = false;
        }

        public CMRectROI(bool allowRotation)
        {
            _allowShapeChange = false;
            _drawBackground = false;
            _allowRotation = allowRotation;
        }

        protected override string GetResultTemplateName()
        {
            return "ContourMatchResultTemplateDS";
        }

        protected override void UpdateToolResults()
        {
            PuntiMem = ((ContourMatchTool)model).PerMem;
            PuntiTrov = ((ContourMatchTool)model).PerTrov;
            System.Windows.Controls.ControlTemplate ct = result.Template;
            Path pathMem = ct.FindName("pathMem", result) as Path;
            Path pathTrov = ct.FindName("pathTrov", result) as Path;

            // A null contour hides its path even while the overlay as a whole is visible.
            if (Visible)
            {
                result.Visibility = System.Windows.Visibility.Visible;
                pathMem.Visibility = PuntiMem == null ? Visibility.Hidden : Visibility.Visible;
                pathTrov.Visibility = PuntiTrov == null ? Visibility.Hidden : Visibility.Visible;
            }
            else
            {
                result.Visibility = System.Windows.Visibility.Hidden;
                pathMem.Visibility = Visibility.Hidden;
                pathTrov.Visibility = Visibility.Hidden;
            }

            // Data is replaced only when the array has at least one point, because GetPathGeometry
            // reads points[0].
            if ((PuntiMem != null) && (PuntiMem.Length != 0))
            {
                pathMem.Data = GetPathGeometry(PuntiMem);
                pathMem.Fill = Brushes.Yellow;
                pathMem.Opacity = 0.4;
            }

            if ((PuntiTrov != null) && (PuntiTrov.Length != 0))
            {
                pathTrov.Data = GetPathGeometry(PuntiTrov);
                pathTrov.Stroke = (model.Result ? Brushes.Green : Brushes.Red);
            }
        }

        /// <summary>
        /// Starts the figure at the first point and adds the remaining points as one polyline. The
        /// figure is closed, so points A, B, C give the path A to B to C and back to A.
        /// </summary>
        private PathGeometry GetPathGeometry(System.Drawing.Point[] points)
        {
            PolyLineSegment[] lineSegments = new PolyLineSegment[]
            {
                ConvertPointsToPolyLineSegment(points, true),
            };

            PathFigure pathFigure = new PathFigure(GDI2WPFLib.ConvertPointToWPFPoint(points[0]), lineSegments, true);
            PathGeometry pathGeometry = new PathGeometry(new PathFigure[]{pathFigure});
            return pathGeometry;
        }
        /// <summary>
        /// The flag is cleared after the first skip, so only element 0 is dropped; that point is
        /// already the figure's start.
        /// </summary>
        private PolyLineSegment ConvertPointsToPolyLineSegment(System.Drawing.Point [] points, bool skipFirstPoint)
        {
            List<System.Windows.Point> wpfPoints = new List<System.Windows.Point>();
            foreach (System.Drawing.Point point in points)
            {
                if (skipFirstPoint)
                {
                    skipFirstPoint = false;
                    continue;
                }
                wpfPoints.Add(GDI2WPFLib.ConvertPointToWPFPoint(point));
            }

            return new PolyLineSegment(wpfPoints, true);
        }

        /// <summary>
        /// Accepts only ContourMatchTool models, which the casts in UpdateToolResults rely on.
        /// </summary>
        protected override bool IsValidModel(Tool model)
        {
            return model is ContourMatchTool;
        }

    }
}
