/*
 * Describes one speech test row: target ear, transducer, aid, test type, stimulus source, whether
 * the test runs in noise, and any special signals. It derives from EquatableObject and overrides
 * Reflect, which lists the values that make up a definition, and Immutable.
 */
namespace IxbeVel.Audiometry.SpeechConfigurationModel.Interface
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using global::IxbeVel.Audiometry.Interface;
    using global::IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Common;
    using global::NorsaVel.Utilities;

    [DataContract]
    public class SpeechTestDefinition : EquatableObject<SpeechTestDefinition>
    {
        [DataMember]
        public Ears TargetEar { get; private set; }

        [DataMember]
        public Transducer Transducer { get; private set; }

        [DataMember]
        public Aid Aid { get; private set; }

        [DataMember]
        public Boolean InNoise { get; private set; }

        [DataMember]
        public SpeechTestType SpeechTestType { get; private set; }

        [DataMember]
        public SpeechTestStimulusSource StimulusSource { get; private set; }

        [DataMember]
        public SpecialSignals? SpecialSignalsApplied { get; private set; }

        /// <summary>
        /// In the argument order, inNoise comes after stimulusSource, not after aid as it does in
        /// the property list.
        /// </summary>
        public SpeechTestDefinition(Ears targetEar, Transducer transducer, Aid aid, SpeechTestType speechTestType, SpeechTestStimulusSource stimulusSource, Boolean inNoise, SpecialSignals? specialSignalsApplied)
        {
            TargetEar = targetEar;
            Transducer = transducer;
            Aid = aid;
            InNoise = inNoise;
            SpeechTestType = speechTestType;
            StimulusSource = stimulusSource;
            SpecialSignalsApplied = specialSignalsApplied;
        }

        /// <summary>
        /// Lists all seven properties, with InNoise after StimulusSource. A SpecialSignalsApplied
        /// with no value is boxed as null.
        /// </summary>
        protected override IEnumerable<Object> Reflect()
        {
            return new List<Object> { TargetEar, Transducer, Aid,  SpeechTestType, StimulusSource, InNoise, SpecialSignalsApplied };
        }

        /// <summary>
        /// Always returns true; every property has a private setter and is set only here or by
        /// deserialization.
        /// </summary>
        protected override bool Immutable
        {
            get { return true; }
        }
    }
}
