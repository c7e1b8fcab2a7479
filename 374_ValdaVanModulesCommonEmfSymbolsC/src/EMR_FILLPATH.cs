namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
  using System.Windows.Data;
  using System.Windows.Media;
  using System.Windows.Shapes;

  /// <summary>
  /// The EMR_FILLPATH record fills the interior of the current path by using the brush and polygon-filling mode defined in the playback device context.
  /// <see cref="https://msdn.microsoft.com/en-us/library/cc230976.aspx"/>
  /// </summary>
  public class EMR_FILLPATH : EMFRecord
  {
    /// <summary>
    /// Interprets the specified context.
    /// </summary>
    /// <param name="context">The context.</param>
    public override void Interpret(Context context)
    {
      // An "as"-style null check is used here: a non-solid brush, like a null brush, falls through
      // to the plain assignment.
      var solid = context.brush as SolidColorBrush;
      // Fills in the marker colour get the same foreground binding as marked strokes, so the whole
      // symbol takes on the text colour.
      if (solid != null && solid.Color == context.symbolColor)
      {
        var textColorBinding = new Binding("(TextElement.Foreground)");
        textColorBinding.RelativeSource = new RelativeSource(RelativeSourceMode.Self);
        textColorBinding.Mode = BindingMode.OneWay;
        BindingOperations.SetBinding(context.currentPath, Shape.FillProperty, textColorBinding);
      }
      else
      {
        // The context brush is assigned as is; a null brush leaves the path unfilled.
        context.currentPath.Fill = context.brush;
      }

      foreach (var figure in ((PathGeometry)context.currentPath.Data).Figures)
      {
        figure.IsFilled = true;
        figure.IsClosed = true;
      }
    }
  }
}
