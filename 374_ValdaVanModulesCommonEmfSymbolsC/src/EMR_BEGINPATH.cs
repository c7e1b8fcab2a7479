namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
  /// <summary>
  /// The EMR_BEGINPATH record initiates the definition of a path bracket.
  /// <see cref="https://msdn.microsoft.com/en-us/library/cc231030.aspx"/>
  /// </summary>
  public class EMR_BEGINPATH : EMFRecord
  {
    /// <summary>
    /// Interprets the specified context.
    /// </summary>
    /// <param name="context">The context.</param>
    public override void Interpret(Context context)
    {
      // A fresh empty path replaces the current one, so figures from an earlier path bracket are
      // not carried forward.
      context.currentPath = EMFUtils.CreatePath();
      context.IsCurrentPathOpen = true;
    }
  }
}
