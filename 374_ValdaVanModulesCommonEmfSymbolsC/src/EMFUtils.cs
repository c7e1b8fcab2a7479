namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
  using System.Windows.Media;
  using System.Windows.Shapes;

  /// <summary>
  /// Class EMFUtils.
  /// </summary>
  public class EMFUtils
  {
    /// <summary>
    /// Creates the path.
    /// </summary>
    /// <returns>A Path</returns>
    public static Path CreatePath()
    {
      // The path is built with one figure holding an empty segment collection; the segment and
      // close records use the last figure, so at least this one must exist.
      var path = new Path();
      var ps = new PathSegmentCollection();
      var pf = new PathFigure();
      pf.Segments = ps;
      var pfCol = new PathFigureCollection();
      pfCol.Add(pf);
      var lpath = new PathGeometry();
      lpath.Figures = pfCol;
      path.Data = lpath;

      return path;
    }
  }
}
