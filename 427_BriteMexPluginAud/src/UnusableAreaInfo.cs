/*
 * Holds two curves over eleven fixed frequencies from 125 to 8000: the inaudible intensity and the
 * too-loud intensity in dB at each point. The constructor reads both curves by position from lists
 * of tone points. The two properties turn the stored values back into lists of WPF points, with
 * the frequency as X and the intensity as Y.
 */
using System.Collections.Generic;
using System.Windows;

namespace BriteMex.Plugin.Aud
{
    public struct UnusableAreaInfo
    {
        /// <summary>
        /// There is one field per frequency and curve, and each field's suffix is the frequency
        /// that becomes the point's X.
        /// </summary>
        public double TooLoud125;
        public double Inaudible125;
        public double TooLoud250;
        public double Inaudible250;
        public double TooLoud500;
        public double Inaudible500;
        public double TooLoud750;
        public double Inaudible750;
        public double TooLoud1000;
        public double Inaudible1000;
        public double TooLoud1500;
        public double Inaudible1500;
        public double TooLoud2000;
        public double Inaudible2000;
        public double TooLoud3000;
        public double Inaudible3000;
        public double TooLoud4000;
        public double Inaudible4000;
        public double TooLoud6000;
        public double Inaudible6000;
        public double TooLoud8000;
        public double Inaudible8000;

        /// <summary>
        /// Each list needs at least eleven entries, ordered so that index 0 is 125, index 3 is 750
        /// and index 10 is 8000. A shorter list makes the indexer throw, and entries after index 10
        /// are ignored. Only Intensity1dB is read from each point.
        /// </summary>
        public UnusableAreaInfo(IList<ITonePoint> inaudiblePoints, IList<ITonePoint> tooLoudPoints)
        {
            Inaudible125 = inaudiblePoints[0].Intensity1dB;
            Inaudible250 = inaudiblePoints[1].Intensity1dB;
            Inaudible500 = inaudiblePoints[2].Intensity1dB;
            Inaudible750 = inaudiblePoints[3].Intensity1dB;
            Inaudible1000 = inaudiblePoints[4].Intensity1dB;
            Inaudible1500 = inaudiblePoints[5].Intensity1dB;
            Inaudible2000 = inaudiblePoints[6].Intensity1dB;
            Inaudible3000 = inaudiblePoints[7].Intensity1dB;
            Inaudible4000 = inaudiblePoints[8].Intensity1dB;
            Inaudible6000 = inaudiblePoints[9].Intensity1dB;
            Inaudible8000 = inaudiblePoints[10].Intensity1dB;
            TooLoud125 = tooLoudPoints[0].Intensity1dB;
            TooLoud250 = tooLoudPoints[1].Intensity1dB;
            TooLoud500 = tooLoudPoints[2].Intensity1dB;
            TooLoud750 = tooLoudPoints[3].Intensity1dB;
            TooLoud1000 = tooLoudPoints[4].Intensity1dB;
            TooLoud1500 = tooLoudPoints[5].Intensity1dB;
            TooLoud2000 = tooLoudPoints[6].Intensity1dB;
            TooLoud3000 = tooLoudPoints[7].Intensity1dB;
            TooLoud4000 = tooLoudPoints[8].Intensity1dB;
            TooLoud6000 = tooLoudPoints[9].Intensity1dB;
            TooLoud8000 = tooLoudPoints[10].Intensity1dB;
        }

        /// <summary>
        /// Builds a new list on every read, so changing the returned list does not alter the
        /// struct; the points run from 125 up to 8000.
        /// </summary>
        public List<Point> TooLoudLimit
        {
            get
            {
                return new List<Point> {
                    new Point(125, TooLoud125),
                    new Point(250, TooLoud250),
                    new Point(500, TooLoud500),
                    new Point(750, TooLoud750),
                    new Point(1000, TooLoud1000),
                    new Point(1500, TooLoud1500),
                    new Point(2000, TooLoud2000),
                    new Point(3000, TooLoud3000),
                    new Point(4000, TooLoud4000),
                    new Point(6000, TooLoud6000),
                    new Point(8000, TooLoud8000)
                };
            }
        }

        /// <summary>
        /// Same layout and ordering as TooLoudLimit, but using the inaudible values.
        /// </summary>
        public List<Point> InaudibleLimit
        {
            get
            {
                return new List<Point> {
                    new Point(125, Inaudible125),
                    new Point(250, Inaudible250),
                    new Point(500, Inaudible500),
                    new Point(750, Inaudible750),
                    new Point(1000, Inaudible1000),
                    new Point(1500, Inaudible1500),
                    new Point(2000, Inaudible2000),
                    new Point(3000, Inaudible3000),
                    new Point(4000, Inaudible4000),
                    new Point(6000, Inaudible6000),
                    new Point(8000, Inaudible8000)
                };
            }
        }
    }
}
