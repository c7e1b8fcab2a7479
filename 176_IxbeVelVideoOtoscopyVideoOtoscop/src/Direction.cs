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

    // The names the video otoscopy presentation (372) uses; LEFT and
    // RIGHT are the horizontal wedge directions it draws
    UP = Up,
    DOWN = Down,
    LEFT = 4,
    RIGHT = 5,
    // The names the video-otoscopy reporting data provider (038) maps (compass directions on the picture: south is down, east and west the horizontal wedges); NoWedge has no counterpart
    South = Down,
    East = RIGHT,
    West = LEFT,
    NoWedge = 49212
  }
}
