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
    Backwards
  }
}
