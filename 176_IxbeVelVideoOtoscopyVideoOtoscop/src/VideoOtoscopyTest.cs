/*
 * Holds the images of one video otoscopy test; the sequence is stored as passed, and nothing stops
 * it from being empty.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface
{
  [DataContract]
  public class VideoOtoscopyTest
  {
    [DataMember]
    public IEnumerable<VideoOtoscopyImage> Images { get; }

    public VideoOtoscopyTest(IEnumerable<VideoOtoscopyImage> images)
    {
      Images = images;
    }
  }
}
