namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
  using System.IO;

  /// <summary>
  /// The EMR_SETTEXTALIGN record defines the text alignment for an EMR_EXTTEXTOUTW and EMR_EXTTEXTOUTA records for the current playback device context.
  /// <see cref="https://msdn.microsoft.com/en-us/library/cc231044.aspx"/>
  /// </summary>
  [System.CLSCompliant(false)]
  public class EMR_SETTEXTALIGN : EMFRecord
  {
    /// <summary>
    /// A 32-bit unsigned integer that defines the text-alignment mode. 
    /// This value MUST be constructed using one or more of the following text-alignment mode flags.
    /// </summary>
    public uint textAlignmentMode; //UINT32

    /// <summary>
    /// Read the object from the emfBinaryReader.
    /// </summary>
    /// <param name="emfBinaryReader"></param>
    protected void ReadIn(BinaryReader EMFBinaryReader)
    {
      // The raw flag set is kept as read; it is printed in hexadecimal and not applied to any
      // later text.
      this.textAlignmentMode = EMFBinaryReader.ReadUInt32();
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
        "; TextAlignmentMode: #{0:X}", this.textAlignmentMode);
      return base.ToString() + s;
    }

    /// <summary>
    /// Interprets the specified context.
    /// </summary>
    /// <param name="context">The context.</param>
    public override void Interpret(Context context)
    {
      // The value is read only to move the reader past this record; alignment is not stored on the
      // context.
      this.ReadIn(context.EMFBinaryReader);
    }
  }
}
