namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
  /// <summary>
  /// The EMR_ENDPATH record closes a path bracket and selects the path defined by that path bracket into the playback device context.
  /// <see cref="https://msdn.microsoft.com/en-us/library/cc230994.aspx"/>
  /// </summary>
  public class EMR_ENDPATH : EMFRecord
  {
    /// <summary>
    /// Interprets the specified context.
    /// </summary>
    /// <param name="context">The context.</param>
    public override void Interpret(Context context)
    {
      context.IsCurrentPathOpen = false;
      // The path joins the canvas when the bracket ends; stroke and fill records after this still
      // change the same Path object, so their settings show up on it.
      context.canvas.Children.Add(context.currentPath);
    }
  }
}
