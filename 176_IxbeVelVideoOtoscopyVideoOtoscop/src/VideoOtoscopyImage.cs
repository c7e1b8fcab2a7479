/*
 * Immutable record of one captured otoscopy image: its date, the image bytes, a comment and the
 * markers drawn on it. The constructor stores each argument as passed, with no null checks.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface
{
  [DataContract]
  public class VideoOtoscopyImage
  {
    [DataMember]
    public DateTime Date { get; }

    [DataMember]
    public byte[] Image { get; }

    [DataMember]
    public string Comment { get; }

    [DataMember]
    public IEnumerable<MarkerState> Markers { get; } 

    public VideoOtoscopyImage(DateTime date, byte[] image, string comment, IEnumerable<MarkerState> markers)
    {
      Date = date;
      Image = image;
      Comment = comment;
      Markers = markers;
    }
  }
}
