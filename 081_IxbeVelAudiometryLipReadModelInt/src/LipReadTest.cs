/*
 * Describes one lip-read test run as a data-contract record whose properties are set once by the
 * constructor, with private setters leaving no other public way to change them, while Clone builds
 * a copy by feeding the current values back through that same constructor.
 */
using System;
using IxbeVel.Audiometry.LipReadModel.Interface.Enums;
using IxbeVel.Audiometry.Interface;
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.LipReadModel.Interface
{
    [DataContract]
    public class LipReadTest : ICloneable
    {
        /// <summary>
        /// No argument is checked: null strings, null references and any DateTime are stored as
        /// given.
        /// </summary>
        public LipReadTest(
            LipReadDisplayMode lipReadDisplayMode,
            bool isMasked,
            bool isStimulusOn,
            string comment,
            string materialName,
            DateTime dateTime,
            Intensity intensity,
            Intensity maskingIntensity,
            bool useMultiSpeaker,
            Transducer transducer,
            PotentialSentenceList sentencesList,
            string listName,
            Ears targetEar
            )
        {
            DisplayMode = lipReadDisplayMode;
            Masked = isMasked;
            IsStimulusOn = isStimulusOn;
            Comment = comment;
            MaterialName = materialName;
            LipReadDateTime = dateTime;
            Intensity = intensity;
            MaskingIntensity = maskingIntensity;
            UseMultiSpeaker = useMultiSpeaker;
            Transducer = transducer;
            SentencesList = sentencesList;
            ListName = listName;
            TargetEar = targetEar;
        }

        /// <summary>
        /// Private setters keep values fixed after construction, yet DataContractSerializer can
        /// still fill them when deserializing.
        /// </summary>
        [DataMember]
        public LipReadDisplayMode DisplayMode
        {
            get;
            private set;
        }
        [DataMember]
        public bool Masked
        {
            get;
            private set;
        }
        [DataMember]
        public bool IsStimulusOn
        {
            get;
            private set;
        }
        [DataMember]
        public string Comment
        {
            get;
            private set;
        }
        [DataMember]
        public string MaterialName
        {
            get;
            private set;
        }
        [DataMember]
        public DateTime LipReadDateTime
        {
            get;
            private set;
        }
        [DataMember]
        public Intensity Intensity { get; private set; }
        [DataMember]
        public Intensity MaskingIntensity { get; private set; }
        [DataMember]
        public bool UseMultiSpeaker { get; private set; }
        /// <summary>
        /// TargetEar is declared here but is the constructor's last parameter, so property order
        /// does not match argument order.
        /// </summary>
        [DataMember]
        public Ears TargetEar { get; private set; }
        [DataMember]
        public Transducer Transducer { get; private set; }
        [DataMember]
        public PotentialSentenceList SentencesList { get; private set; }
        [DataMember]
        public string ListName { get; private set; }

        /// <summary>
        /// Returns a new LipReadTest with the same values; SentencesList and any other
        /// reference-type values are shared with the source, not duplicated.
        /// </summary>
        public object Clone()
        {
            // Arguments must follow the constructor's parameter order, not the property order;
            // swapping the two bool or two Intensity arguments would compile but mix up the
            // values.
            return new LipReadTest(
                DisplayMode,
                Masked,
                IsStimulusOn,
                Comment,
                MaterialName,
                LipReadDateTime,
                Intensity,
                MaskingIntensity,
                UseMultiSpeaker,
                Transducer,
                SentencesList,
                ListName,
                TargetEar);
        }
    }
}
