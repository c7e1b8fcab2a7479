namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
  using System.IO;
  using System.Windows.Controls;
  using System.Windows.Media;

  /// <summary>
  /// The EMR_EXTTEXTOUTW specifies character glyphs based using the current font, text color and background color.
  /// <see cref="https://msdn.microsoft.com/en-us/library/cc231040.aspx"/>
  /// </summary>
  public class EMR_EXTTEXTOUTW : EMFRecord 
  {
    /// <summary>
    /// The stored field is a raw 32-bit value, so this cast can yield a number outside the named
    /// GraphicsMode members; ToString then prints the number.
    /// </summary>
    private GraphicsMode IGraphicsMode { get { return (GraphicsMode)this.iGraphicsMode; } }

    /// <summary>
    /// A RectL object that defines the bounding rectangle of the text output.
    /// </summary>
    public RectL bounds;

    /// <summary>
    /// A 32-bit unsigned integer that defines how to interpret the eXScale and eYScale fields. 
    /// It MUST have one of the values from the GraphicsMode enumeration that is defined as follows. 
    /// The enumeration defines how to use the coordinate space defined by the world transform in 
    /// combination with the page-to-device transform for the playback device context.
    /// </summary>
    public int iGraphicsMode; // 32 bit

    /// <summary>
    /// A 32-bit floating-point number that defines a scale factor from page space units to .01mm units 
    /// in the x-axis direction. This scale factor SynthesizeS page space to logical (.01mm) units.
    /// </summary>
    public float exScale;

    /// <summary>
    /// A 32-bit floating-point number that defines a scale factor from page space units to .01mm 
    /// units in the y-axis direction. This scale factor SynthesizeS page space to logical (.01mm) units.
    /// </summary>
    public float eyScale;

    /// <summary>
    /// An EmrText object that defines the text output properties.
    /// </summary>
    public EmrText wEmrText;

    /// <summary>
    /// Read the object from the emfBinaryReader.
    /// </summary>
    /// <param name="emfBinaryReader"></param>
    protected void ReadIn(BinaryReader EMFBinaryReader)
    {
      // Field order must match the record layout: bounds, graphics mode, two scale factors, then
      // the EmrText block. Reordering these reads shifts every later field.
      this.bounds = new RectL(EMFBinaryReader);
      this.iGraphicsMode = EMFBinaryReader.ReadInt32();
      this.exScale = EMFBinaryReader.ReadSingle();
      this.eyScale = EMFBinaryReader.ReadSingle();
      // EmrText seeks back to this record's start plus its string offset, so the reader is left
      // after the string, not after the fixed fields.
      this.wEmrText = new EmrText(EMFBinaryReader, this.Seek);
    }

    /// <summary>
    /// Interprets the specified context.
    /// </summary>
    /// <param name="context">The context.</param>
    public override void Interpret(Context context)
    {
      // The record body is read only when it is interpreted, so every field below is unset until
      // Interpret has run.
      this.ReadIn(context.EMFBinaryReader);

      // Only the string, font size and family are applied here; the text colour, alignment, scale
      // factors and clip rectangle read above do not reach the TextBlock.
      var textBlock = new TextBlock();
      textBlock.Text = this.wEmrText.outputString;
      // The font height is used directly as the WPF font size, with no unit conversion.
      textBlock.FontSize = context.font.height;
      textBlock.FontFamily = new FontFamily(context.font.FontFamilyName);

      context.canvas.Children.Add(textBlock);
      // The text is placed at the record's bounding rectangle rather than at the EmrText reference
      // point.
      Canvas.SetLeft(textBlock, this.bounds.Left);
      Canvas.SetTop(textBlock, this.bounds.Top);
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
        "; Bounds:{0}; GraphicsMode:({1}); exScale:{2}; eyScale:{3}; wEmrText({4})  )",
        bounds, this.IGraphicsMode, this.exScale, this.eyScale, this.wEmrText);
      // Fields are appended after the base description so every record logs in the same form.
      return base.ToString() + s;
    }
  }
}
