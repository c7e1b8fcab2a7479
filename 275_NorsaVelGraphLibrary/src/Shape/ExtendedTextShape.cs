/*
 * Extends text labels so each label sits a fixed distance off its curve point and, optionally,
 * fans apart labels that land on the same spot. ResetPoints converts each symbol to view
 * coordinates and shifts it vertically by the curve label offset. When spreading is on, it groups
 * points by exact view position. The first point of each group stays in place and the others move
 * onto a circle of radius _offset, at angles spread evenly inside _availableAngle.
 * SetPointSpreadFormatting only stores settings, so they take effect on the next ResetPoints.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorsaVel.GraphLibrary.Layers.Series;

namespace NorsaVel.GraphLibrary.Shape
{
    public class ExtendedTextShape : TextShape
    {
        private bool _pointSpreadingEnabled;
        private double _availableAngle;
        private double _offset;
        private double _curveLabelOffset;
        private bool _isYAxisInverted;

        public void SetPointSpreadFormatting(double availableAngle, double offset, double curveLabelOffset, bool isYAxisInverted = false, bool pointSpreadingEnabled = false)
        {
            _pointSpreadingEnabled = pointSpreadingEnabled;
            _availableAngle = availableAngle;
            _offset = offset;
            _curveLabelOffset = curveLabelOffset;
            _isYAxisInverted = isYAxisInverted;
        }

        protected override void ResetPoints()
        {
            var points = new List<GraphSymbolPoint>();
            if (Symbols != null)
            {
                foreach (var symbol in Symbols)
                {
                    double xViewConverted = XConverter.ConvertToView(symbol.X);
                    var yViewConverted = YConverter.ConvertToView(symbol.Y);

                    // The label moves toward larger view y when the axis is inverted and toward
                    // smaller view y otherwise.
                    yViewConverted = _isYAxisInverted
                        ? yViewConverted + _curveLabelOffset
                        : yViewConverted - _curveLabelOffset;

                    // Scalable labels get a size from the sum of both view ranges divided by
                    // defaultAspect + 10; otherwise the shape's SymbolSize is kept.
                    var point = new GraphSymbolPoint(xViewConverted, yViewConverted, symbol)
                    {
                        SymbolSize = IsScalable ? (XConverter.ViewRange + YConverter.ViewRange) / (defaultAspect + 10) : SymbolSize,
                    };

                    points.Add(point);
                }

                if (_pointSpreadingEnabled)
                {
                    points = RecalculatePoints(points);
                }

            }
            Points = points;
        }

        private List<GraphSymbolPoint> RecalculatePoints(IEnumerable<GraphSymbolPoint> points)
        {
            var outPoints = new List<GraphSymbolPoint>();


            foreach (var group in GroupPoints(points))
            {

                if (group.Points.Count() == 1)
                {
                    outPoints.AddRange(group.Points);
                    continue;
                }

                // The first label keeps the shared position. It is removed from the group's own
                // list copy so that only the labels to be moved get angles.
                outPoints.Add(group.Points.First());
                group.Points.RemoveAt(0);

                var anglesToText = GetAngles(group.Points.Count(), _availableAngle);

                if (!_isYAxisInverted)
                {
                    // Without an inverted axis the angles are negated and wrapped, for example 70
                    // becomes -70 and then 290, which sends the fan to the other side vertically.
                    anglesToText = GetMirroredAngles(anglesToText);
                }

                for (var i = 0; i < group.Points.Count(); i++)
                {
                    var radian = GetDegreeToRadian(anglesToText[i]);
                    var endPoint = GetEndPoint(group.Points[i], radian, _offset);

                    outPoints.Add(endPoint);
                }


            }
            return outPoints;
        }

        /// <summary>
        /// Anonymous-type keys compare ViewX and ViewY by exact double equality. Groups come out in
        /// the order their first point appears, and points keep their order inside each group.
        /// </summary>
        private static IEnumerable<SymbolPointGroups> GroupPoints(IEnumerable<GraphSymbolPoint> points)
        {
            return points.GroupBy(x => new {x.ViewX, x.ViewY}).Select(gcs => new SymbolPointGroups
            {
                X = gcs.Key.ViewX,
                Y = gcs.Key.ViewY,
                Points = gcs.ToList()
            });
        }

        /// <summary>
        /// Moves the point along the given angle in radians. An angle of 0 adds offset to x, and an
        /// angle of π/2 adds offset to y.
        /// </summary>
        private GraphSymbolPoint GetEndPoint(GraphSymbolPoint point, double angle, double offset)
        {
            var x = point.ViewX + Math.Cos(angle) * offset;
            var y = point.ViewY + Math.Sin(angle) * offset;
            var newPoint = new GraphSymbolPoint(x, y, point.Symbol)
            {
                SymbolSize = point.SymbolSize,
            };
            return newPoint;
        }

        private double GetDegreeToRadian(double angle)
        {
            // Multiplies by π/180.
            return angle * 0.017453292519;
        }

        private List<double> GetMirroredAngles(IEnumerable<double> angles)
        {
            var mirroredAngles = new List<double>();
            foreach (var angle in angles)
            {
                var mirroredAngle = GetMirrorAngle(angle);
                mirroredAngle = ConvertTo2PieScale(mirroredAngle);
                mirroredAngles.Add(mirroredAngle);
            }

            return mirroredAngles;
        }

        private double GetMirrorAngle(double angle)
        {
            return -1 * angle;
        }

        /// <summary>
        /// Returns count angles spread evenly and centred on 90 degrees. Example: count 2 and
        /// availableAngle 120 give a start of 30 and a step of 120/3 = 40, which yields 30, 70 and
        /// 110. Dropping the first leaves 70 and 110.
        /// </summary>
        private List<double> GetAngles(int count, double availableAngle)
        {
            // One extra slot is made so that, after the start angle is dropped, the requested
            // number of angles is left and none sits on the edge of the range.
            count += 1;

            var angles = new List<double>();
            var initialAngle = (0 - ((double)availableAngle - 180) / 2);
            var intervalAngle = (double)availableAngle / count;
            for (var i = 0; i < count; i++)
            {
                var angle = (i * intervalAngle) + (initialAngle);
                angle = ConvertTo2PieScale(angle);
                angles.Add(angle);
            }
            angles.RemoveAt(0);


            return angles;
        }

        private double ConvertTo2PieScale(double angle)
        {
            // Adds 360 once to a negative angle, for example -30 becomes 330. An angle below -360
            // stays negative, for example -400 becomes -40.
            return (angle < 0) ? (360 - Math.Abs(angle)) : angle;
        }

        /// <summary>
        /// Labels that share one view position, as built by GroupPoints.
        /// </summary>
        private class SymbolPointGroups
        {
            public double X { get; set; }
            public double Y { get; set; }
            public List<GraphSymbolPoint> Points { get; set; }
        }
    }

}
