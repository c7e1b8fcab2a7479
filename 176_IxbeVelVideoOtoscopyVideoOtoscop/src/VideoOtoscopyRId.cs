/*
 * Identifier for a right-ear video otoscopy model; every constructor fixes the ear side to Right,
 * and the parameterless constructor and CreateId both use a fresh Guid.
 */
using IxbeVel.VideoOtoscopy.Interface;
using System;
using System.Runtime.Serialization;

namespace IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface
{
  [DataContract]
  public sealed class VideoOtoscopyRId : ModelIdWithEarSide
  {
    public VideoOtoscopyRId() : this(Guid.NewGuid())
    {
    }

    public VideoOtoscopyRId(Guid id) : base(id, Ear.Right)
    {
    }

    public static VideoOtoscopyRId CreateId()
    {
      return new VideoOtoscopyRId(Guid.NewGuid());
    }
  }
}
