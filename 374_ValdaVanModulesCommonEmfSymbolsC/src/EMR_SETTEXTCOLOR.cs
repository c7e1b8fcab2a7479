namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
  using System.IO;
  using System.Windows.Media;

  /// <summary>
  /// The EMR_SETTEXTCOLOR record defines the text foreground color in the playback device context.
  /// <see cref="https://msdn.microsoft.com/en-us/library/cc231041.aspx"/>
  /// </summary>
  public class EMR_SETTEXTCOLOR : EMFRecord
  {
    /// <summary>
    /// Raw 32-bit colour value exactly as stored in the record; Converters.IntToColor turns it into
    /// a WPF Color on each read.
    /// </summary>
    private int color;

    /// <summary>
    /// Gets the color.
    /// </summary>
    /// <value>
    /// The color.
    /// </value>
    public Color Color
    {
      get { return Converters.IntToColor(this.color); }
    }

    /// <summary>
    /// Read the object from the emfBinaryReader.
    /// </summary>
    /// <param name="emfBinaryReader"></param>
    protected void ReadIn(BinaryReader emfBinaryReader)
    {
      this.color = emfBinaryReader.ReadInt32();
    }

    /// <summary>
    /// Interprets the specified context.
    /// </summary>
    /// <param name="context">The context.</param>
    public override void Interpret(Context context)
    {
      // The four-byte colour follows the record header, so this read must happen before the colour
      // is used.
      this.ReadIn(context.EMFBinaryReader);

      // The colour goes through the context's substitution first, so a marker colour can be
      // swapped before later text picks it up.
      context.TextColor = context.SubstituteColor(this.Color);
    }

    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      string s = string.Format(
        "; Color: {0}", this.Color);
      return base.ToString() + s;
    }
  }
}
