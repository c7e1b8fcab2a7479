/*
 * Describes the conditions under which a speech result is drawn with a given symbol: ear,
 * transducer type, test type, response, aid, masking, and the IsSnr flag. SpeechSymbolDefinitions
 * uses it as the key of each condition-to-appearance pair.
 */
namespace IxbeVel.Audiometry.SpeechConfigurationModel.Interface
{
    using System;
    using System.Runtime.Serialization;

    using IxbeVel.Audiometry.Interface;
    using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Common;

    /// <summary>
    /// Declares no Equals override and no base class, so two conditions with equal values still
    /// compare as different objects.
    /// </summary>
    [DataContract]
    public class SpeechSymbolCondition
    {
        [DataMember]
        public Ears Ears { get; private set; }

        [DataMember]
        public Transducer.TransducerType TransducerType { get; private set; }
            
        [DataMember]
        public SpeechTestType SpeechTestType { get; private set; }

        [DataMember]
        public Response Response { get; private set; }

        [DataMember]
        public Aided Aid { get; private set; }

        [DataMember]
        public Boolean IsMaskingApplied { get; private set; }

        [DataMember]
        public Boolean IsSnr { get; private set; }

        /// <summary>
        /// Takes the values in property order and stores them without checks.
        /// </summary>
        public SpeechSymbolCondition(Ears ears, Transducer.TransducerType transducerType, SpeechTestType speechTestType, Response response, Aided aid, Boolean isMaskingApplied, Boolean isSnr)
        {
            Ears = ears;
            TransducerType = transducerType;
            SpeechTestType = speechTestType;
            Response = response;
            Aid = aid;
            IsMaskingApplied = isMaskingApplied;
            IsSnr = isSnr;
        }
    }
}
