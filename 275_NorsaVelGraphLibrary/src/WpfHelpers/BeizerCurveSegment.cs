/*
 * Holds one cubic Bézier segment: its start and end points plus the two control points between
 * them.
 */
using System.Windows;

namespace NorsaVel.GraphLibrary.WpfHelpers
{
    public class BeizerCurveSegment
    {
        #region PROPERTIES

        public Point StartPoint { get; set; }
        public Point EndPoint { get; set; }
        public Point FirstControlPoint { get; set; }
        public Point SecondControlPoint { get; set; }
        #endregion
    }
}
