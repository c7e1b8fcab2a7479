using System.Runtime.Serialization;

namespace IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface
{
  /// <summary>
  /// None is the default value, so an unset MarkerType reads as None.
  /// </summary>
  [DataContract]
  public enum MarkerType
  {
    [EnumMember]
    None,

    [EnumMember]
    Circle,

    [EnumMember]
    Wedge,

    // modules-audiometry: the names the video otoscopy presentation (372) uses
    CIRCLE = Circle,
    WEDGE = Wedge,
    LineMarker = 3
  }
}
