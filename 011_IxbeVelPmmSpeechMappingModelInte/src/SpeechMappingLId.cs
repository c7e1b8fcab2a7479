/*
 * Identifies a left-ear speech-mapping item by pairing a Guid with Ear.Left in the
 * ModelIdWithEarSide base, so every instance is fixed to the left side.
 */
namespace IxbeVel.Pmm.SpeechMappingModel.Interface
{
    using System;
    using System.Runtime.Serialization;

    using IxbeVel.Pmm.Interface;

    [DataContract]
    public sealed class SpeechMappingLId : ModelIdWithEarSide
    {
        /// <summary>
        /// Draws a fresh Guid, giving the same result as CreateId.
        /// </summary>
        public SpeechMappingLId()
            : this(Guid.NewGuid())
        {
        }

        public SpeechMappingLId(Guid Id)
            : base(Id, Ear.Left)
        {
        }

        public static SpeechMappingLId CreateId()
        {
            return new SpeechMappingLId(Guid.NewGuid());
        }
    }
}
