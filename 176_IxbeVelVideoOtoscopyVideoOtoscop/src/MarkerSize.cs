using System.Runtime.Serialization;

namespace IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface
{
  /// <summary>
  /// EnumMember serializes names, so renaming a member changes the stored values.
  /// </summary>
  [DataContract]
  public enum MarkerSize
  {
    [EnumMember]
    Big,
    
    [EnumMember]
    Medium,

    [EnumMember]
    Small,

    // The names the video otoscopy presentation (372) uses
    BIG = Big,
    MIDDLE = Medium,
    SMALL = Small,
    // The names the video-otoscopy reporting data provider (038) maps
    Large = Big
  }
}
