namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
  using System.Collections.Generic;
  using System.IO;

  /// <summary>
  /// This record type defines common fields for the EMR_POLYLINE16, EMR_POLYLINETO16, 
  /// EMR_POLYBEZIER16, EMR_POLYBEZIERTO16, EMR_POLYGON16, EMR_POLYPOLYLINE16, 
  /// and EMR_POLYPOLYGON16 records.
  /// To normalize naming with MS terminology I chose 'Base' for 'parent' class.
  /// </summary>
  public class EMR_BasePOLY16 : EMFRecord 
  {

    /// <summary>
    /// Enclosing rectangle of resultant .EMF for the pointS in the aPoints array.
    /// </summary>
    public RectL Bounds;

    /// <summary>
    /// Number of PointS
    /// </summary>
    public int Count;

    /// <summary>
    /// List of pointS.
    /// </summary>
    public List<PointS> aPoints = new List<PointS>();

    /// <summary>
    /// Read the object from the EMFBinaryReader.
    /// </summary>
    /// <param name="EMFBinaryReader"></param>
    protected void ReadIn(BinaryReader EMFBinaryReader)
    {
      // Clearing first means that reading the same instance again does not append a second copy of
      // the points.
      this.aPoints.Clear();

      this.Bounds = new RectL(EMFBinaryReader);
      // The count comes straight from the stream; a zero or negative value reads no points, and a
      // count larger than the data causes a read past the end of the stream.
      this.Count = EMFBinaryReader.ReadInt32();
      for (int i = 0; i < Count; i++)
      {
        // Each point takes four bytes, two 16-bit coordinates, so Count of 3 consumes 12 bytes
        // after the header.
        this.aPoints.Add(new PointS(EMFBinaryReader));
      }
    }

    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      string arrayOfPointS = "";
      bool first = true;
      foreach (PointS s in this.aPoints)
      {
        // Points are joined with semicolons, so two points print as {1,2};{3,4}.
        arrayOfPointS = arrayOfPointS + (first?"":";") + "{" + s.ToString()+"}";
        first = false;
      }

      string s2 = string.Format(
        "; Bounds({0}); Count {1}; aPoints({2})", 
        this.Bounds, this.Count, arrayOfPointS);
      return base.ToString() + s2;
    }
  }
}
