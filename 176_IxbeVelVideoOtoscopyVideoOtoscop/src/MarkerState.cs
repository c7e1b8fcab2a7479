/*
 * Immutable description of one marker on an otoscopy image: its id, wedge direction, optional
 * letter, click point, size and type, each set once by the public constructor.
 */
using System.Runtime.Serialization;

namespace IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface
{
  [DataContract]
  public class MarkerState
  {
    [DataMember]
    public int Id { get; }

    [DataMember]
    public Direction WedgeDirection { get; }

    [DataMember]
    public char? Letter { get; }

    [DataMember]
    public MarkerPoint ClickPoint { get; }

    [DataMember]
    public MarkerSize MarkerSize { get; }

    [DataMember]
    public MarkerType MarkerType { get; }

    /// <summary>
    /// Leaves every property at its default: Id 0, Direction.Up, null letter and click point,
    /// MarkerSize.Big and MarkerType.None.
    /// </summary>
    private MarkerState()
    {
    }

    public MarkerState(int id, Direction wedgeDirection, char? letter, MarkerPoint clickPoint, MarkerSize markerSize, MarkerType markerType)
    {
      Id = id;
      WedgeDirection = wedgeDirection;
      Letter = letter;
      ClickPoint = clickPoint;
      MarkerSize = markerSize;
      MarkerType = markerType;
    }
  }
}
