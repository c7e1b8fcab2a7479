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

    // The names the video otoscopy presentation (372) uses
    CIRCLE = Circle,
    WEDGE = Wedge,
    LineMarker = 3,
    // The names the video-otoscopy reporting data provider (038) maps (a full marker is the circle); Half and Quarter have no counterpart
    Full = Circle,
    Half = 49212,
    Quarter = 49213
  }
}
