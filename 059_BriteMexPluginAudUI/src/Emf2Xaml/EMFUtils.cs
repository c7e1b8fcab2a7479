/*
 * Builds an empty WPF Path whose PathGeometry holds exactly one PathFigure with an empty segment
 * list, so record handlers can address Figures[0] and set its start point or add segments
 * directly.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace BriteMex.Plugin.Aud.UI.Emf2Xaml
{
    public class EMFUtils
    {
        public static Path CreatePath()
        {
            PathSegmentCollection segmentCollection = new PathSegmentCollection();
            PathFigure pathFigure = new PathFigure();
            pathFigure.Segments = segmentCollection;
            PathFigureCollection pathFigureCollection = new PathFigureCollection();
            pathFigureCollection.Add(pathFigure);
            PathGeometry pathGeometry = new PathGeometry();
            pathGeometry.Figures = pathFigureCollection;
            return new Path { Data = pathGeometry };
        }
    }
}
