namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
  using System.Windows.Media;

  /// <summary>
  /// The EMR_CLOSEFIGURE record closes an open figure in a path.
  /// <see cref="https://msdn.microsoft.com/en-us/library/cc230987.aspx"/>
  /// </summary>
  public class EMR_CLOSEFIGURE : EMFRecord
  {
    /// <summary>
    /// Interprets the specified context.
    /// </summary>
    /// <param name="context">The context.</param>
    public override void Interpret(Context context)
    {
      var figures = ((PathGeometry)context.currentPath.Data).Figures;
      figures[figures.Count - 1].IsClosed = true;
    }
  }
}
