/*
 * Draws a fitted loudness curve as one path through five points: a straight line from the first to
 * the second, then a cubic Bezier whose two control points both sit at the third and which ends at
 * the fourth, then a straight line to the fifth. Fewer than five points use the base class's line
 * drawing, and points after the fifth are ignored.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using NorsaVel.GraphLibrary.Shape;

namespace IxbeVel.Audiometry.LoudnessScalingPresentation.ViewModel.LSTable
{
    public class FunctionGraphShape : LineShape
    {
        public override Geometry BuildLineGeometryPath( List<Point> linePoints )
        {
            if ( linePoints.Count() < 5 )
            {
                return base.BuildLineGeometryPath( linePoints );
            }
            var points = ( from x in linePoints select new Point( x.X, x.Y ) ).ToArray();

            PathGeometry pathGeometry = new PathGeometry();
            PathFigure pathFigure = new PathFigure { StartPoint = points[ 0 ] };
            var ps = new PathSegmentCollection();
            ps.Add( new LineSegment( points[ 1 ], true ) );// line to x15
            ps.Add( new BezierSegment( points[ 2 ], points[ 2 ], points[ 3 ], true ) );
            ps.Add( new LineSegment( points[ 4 ], true ) );
            pathFigure.Segments = ps;
            pathGeometry.Figures = new PathFigureCollection { pathFigure };
            return pathGeometry;
        }
    }
}
