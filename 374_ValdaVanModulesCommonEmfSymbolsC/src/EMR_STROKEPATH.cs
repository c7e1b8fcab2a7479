namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
  using System.Windows.Data;
  using System.Windows.Media;
  using System.Windows.Shapes;

  /// <summary>
  /// The EMR_STROKEPATH record renders the specified path by using the current selected pen.
  /// <see cref="https://msdn.microsoft.com/en-us/library/cc231060.aspx"/>
  /// </summary>
  public class EMR_STROKEPATH : EMFRecord
  {
    /// <summary>
    /// Interprets the specified context.
    /// </summary>
    /// <param name="context">The context.</param>
    public override void Interpret(Context context)
    {
      // The pen brush is cast to a solid brush; a pen with any other brush type makes this cast
      // throw.
      var solid = (SolidColorBrush)context.pen.Brush;
      // Strokes in the marker colour are bound to the inherited text foreground, so the shape
      // follows the surrounding text colour instead of holding a fixed colour.
      if (solid.Color == context.symbolColor)
      {
        var textColorBinding = new Binding("(TextElement.Foreground)");
        // Binding to Self with the attached TextElement.Foreground property picks up the value the
        // Path inherits from its visual parents.
        textColorBinding.RelativeSource = new RelativeSource(RelativeSourceMode.Self);
        textColorBinding.Mode = BindingMode.OneWay;
        BindingOperations.SetBinding(context.currentPath, Shape.StrokeProperty, textColorBinding);
      }
      else
      {
        context.currentPath.Stroke = solid;
      }

      // Thickness is set in both branches, so a bound stroke still uses the pen width.
      context.currentPath.StrokeThickness = context.pen.Thickness;
    }
  }
}
