namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
  using System.IO;

  /// <summary>
  /// This record type defines common fields for the EMR_ARC, EMR_CHORD, EMR_ELLIPSE, EMR_PIE, and EMR_RECTANGLE record types.
  /// To normalize naming with MS terminology I chose 'Base' for 'parent' class.
  /// </summary>
  public class EMR_BaseBounds : EMFRecord
  {
    /// <summary>
    /// The bounding rectangle.
    /// </summary>
    public RectL Bounds;

    /// <summary>
    /// Read the object from the emfBinaryReader.
    /// </summary>
    /// <param name="emfBinaryReader"></param>
    protected void ReadIn(BinaryReader EMFBinaryReader)
    {
      // Reads only the rectangle; record types deriving from this read any further fields
      // themselves.
      this.Bounds = new RectL(EMFBinaryReader);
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
        "; Bounds({0})", 
        this.Bounds);
      return base.ToString() + s;
    }
  }
}
