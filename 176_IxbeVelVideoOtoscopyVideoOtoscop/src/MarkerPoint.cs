/*
 * Immutable X/Y coordinate pair for the point where a marker was clicked; both values are set only
 * by the constructor.
 */
using System.Runtime.Serialization;

namespace IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface
{
  [DataContract]
  public class MarkerPoint
  {
    [DataMember]
    public double X { get; }

    [DataMember]
    public double Y { get; }

    public MarkerPoint(double x, double y)
    {
      X = x;
      Y = y;
    }
  }
}
