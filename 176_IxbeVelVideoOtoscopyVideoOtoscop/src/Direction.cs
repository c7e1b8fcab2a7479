using System.Runtime.Serialization;

namespace IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface
{
  /// <summary>
  /// EnumMember serializes names, so renaming a member changes the stored values.
  /// </summary>
  [DataContract]
  public enum Direction
  {
    [EnumMember]
    Up,

    [EnumMember]
    Down,

    [EnumMember]
    Forwards,

    [EnumMember]
    Backwards,

    // modules-audiometry: the names the video otoscopy presentation (372) uses; LEFT and
    // RIGHT are the horizontal wedge directions it draws
    UP = Up,
    DOWN = Down,
    LEFT = 4,
    RIGHT = 5
  }
}
