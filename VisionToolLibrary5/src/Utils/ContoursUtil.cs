using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace VisionToolLibrary5.Utils
{
    /// <summary>
    /// Splits a traced outline into runs of consecutive points, starting a new run wherever two
    /// neighbours are far apart (IsFarApart).
    /// </summary>
    public class ContoursUtil
    {
        private const int sampling = 1;

        public static List<PointCollection> PointArrayToConnectedComponentList(System.Drawing.Point[] pointArray, int subsampling)
        {
            List<PointCollection> connectedComponenteList = new List<PointCollection>();
            int pointArrayStart = 0;

            // Null or empty input gives an empty list, never null.
            if (pointArray == null || pointArray.Length == 0)
                return connectedComponenteList;

            int pointArrayStop = pointArray.Length - 1;

            do
            {
                PointCollection connectedComponent = new PointCollection();
                Point p1 = new Point(pointArray[pointArrayStart].X, pointArray[pointArrayStart].Y);

                connectedComponent.Add(p1);
                pointArrayStart++;

                // The loop leaves pointArrayStart on the first point of the next run, so the outer
                // do-while picks up exactly there and no point is skipped or repeated.
                for (; pointArrayStart <= pointArrayStop; pointArrayStart++)
                {
                    Point p2 = new Point(pointArray[pointArrayStart].X, pointArray[pointArrayStart].Y);
                    if (IsFarApart(p1, p2, subsampling))
                        break;
                    connectedComponent.Add(p2);
                    p1 = p2;
                }

                //controllo per evitare di avere connectedComponent con un solo punto
                //in tal caso duplico il punto di estremo dell'array connectedComponent
                if (connectedComponent.Count == 1)
                    connectedComponent.Add(new Point(p1.X, p1.Y + 1));

                // Every run has at least two points; a lone point gets a partner one unit below
                // it.
                connectedComponenteList.Add(connectedComponent);
            }

            while (pointArrayStart <= pointArrayStop);

            return connectedComponenteList;
        }

        /// <summary>
        /// Same splitting as the System.Drawing overload, for WPF points.
        /// </summary>
        public static List<PointCollection> PointArrayToConnectedComponentList(Point[] pointArray, int subsampling)
        {
            List<PointCollection> connectedComponenteList = new List<PointCollection>();
            int pointArrayStart = 0;

            if (pointArray == null || pointArray.Length == 0)
                return connectedComponenteList;

            int pointArrayStop = pointArray.Length - 1;

            do
            {
                PointCollection connectedComponent = new PointCollection();
                Point p1 = new Point(pointArray[pointArrayStart].X, pointArray[pointArrayStart].Y);

                connectedComponent.Add(p1);
                pointArrayStart++;

                for (; pointArrayStart <= pointArrayStop; pointArrayStart++)
                {
                    Point p2 = new Point(pointArray[pointArrayStart].X, pointArray[pointArrayStart].Y);
                    if (IsFarApart(p1, p2, subsampling))
                        break;
                    connectedComponent.Add(p2);
                    p1 = p2;
                }

                //controllo per evitare di avere connectedComponent con un solo punto
                //in tal caso duplico il punto di estremo dell'array connectedComponent
                if (connectedComponent.Count == 1)
                    connectedComponent.Add(new Point(p1.X, p1.Y + 1));

                connectedComponenteList.Add(connectedComponent);
            }

            while (pointArrayStart <= pointArrayStop);

            return connectedComponenteList;
        }

        /// <summary>
        /// Returns true when the points are far apart, i.e. a break. With
        /// subsampling 2 the limit is (1+2)*1*1.5 = 4.5, so a gap of 5 splits and 4 does not.
        /// </summary>
        public static Boolean IsFarApart(Point p1, Point p2, int subsampling)
        {
            double distance = Math.Sqrt((p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y));

            //discontinuita' = 1.5 * numero di punti eliminati (subsampling)
            //+ 1(punto originario)
            if (distance > (1 + subsampling) * sampling * 1.5)
                return true;
            else
                return false;
        }

    }
}
