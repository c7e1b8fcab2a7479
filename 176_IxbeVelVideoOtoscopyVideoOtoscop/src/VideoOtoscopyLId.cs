/*
 * Identifier for a left-ear video otoscopy model; every constructor fixes the ear side to Left,
 * and the parameterless constructor and CreateId both use a fresh Guid.
 */
using IxbeVel.VideoOtoscopy.Interface;
using System;
using System.Runtime.Serialization;

namespace IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface
{
  [DataContract]
  public sealed class VideoOtoscopyLId : ModelIdWithEarSide
  {
    public VideoOtoscopyLId() : this(Guid.NewGuid())
    {
    }

    public VideoOtoscopyLId(Guid id) : base(id, Ear.Left)
    {
    }

    public static VideoOtoscopyLId CreateId()
    {
      return new VideoOtoscopyLId(Guid.NewGuid());
    }
  }
}
