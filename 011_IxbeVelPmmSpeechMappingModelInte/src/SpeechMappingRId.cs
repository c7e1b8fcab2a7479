/*
 * Identifies a right-ear speech-mapping item by pairing a Guid with Ear.Right in the
 * ModelIdWithEarSide base, so every instance is fixed to the right side.
 */
namespace IxbeVel.Pmm.SpeechMappingModel.Interface
{
    using System;
    using System.Runtime.Serialization;

    using IxbeVel.Pmm.Interface;

    [DataContract]
    public sealed class SpeechMappingRId : ModelIdWithEarSide
    {
        /// <summary>
        /// Draws a fresh Guid, giving the same result as CreateId.
        /// </summary>
        public SpeechMappingRId() 
			: this(Guid.NewGuid())
        {
        }

        public SpeechMappingRId(Guid Id) 
			: base(Id, Ear.Right)
        {   
        }

        public static SpeechMappingRId CreateId()
        {
            return new SpeechMappingRId(Guid.NewGuid());
        }
    }
}
