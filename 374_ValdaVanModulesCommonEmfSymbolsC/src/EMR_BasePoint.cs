namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
  using System.IO;

  /// <summary>
  /// This record type defines common fields for the EMR_SETVIEWPORTORGEX and 
  /// EMR_SETWINDOWORGEX record types.
  /// To normalize naming with MS terminology I chose 'Base' for 'parent' class.
  /// </summary>
  public class EMR_BasePoint : EMFRecord
  {
    /// <summary>
    /// The coordinates of the W/Viewport origin.
    /// </summary>
    public PointL point;

    /// <summary>
    /// Read the object from the emfBinaryReader.
    /// </summary>
    /// <param name="emfBinaryReader"></param>
    protected void ReadIn(BinaryReader EMFBinaryReader)
    {
      // Reads eight bytes: two 32-bit coordinates.
      this.point = new PointL(EMFBinaryReader);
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
        "; point: {0}", this.point);
      return base.ToString() + s;
    }
  }
}
