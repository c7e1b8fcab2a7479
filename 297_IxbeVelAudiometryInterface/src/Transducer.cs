using NorsaVel.Utilities;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.Interface
{
    /// <summary>
    /// KnownType entries let DataContractSerializer handle the concrete subclasses through a
    /// base-type reference; a new subclass needs its own entry.
    /// </summary>
    [KnownType(typeof(AirTransducer))]
    [KnownType(typeof(BoneTransducer))]
    [KnownType(typeof(SoundFieldTransducer))]
    [KnownType(typeof(UnknownTransducer))]
    [DataContract]
    public abstract class Transducer : EquatableObject<Transducer>
    {
        /// <summary>
        /// Factory methods matching the public constructors of each subclass.
        /// </summary>
        public static AirTransducer AirTransducer(string transducerIdentifier, AirTransducer.AirTransducerType transducerType)
        {
            return new AirTransducer(transducerIdentifier, transducerType);
        }

        public static BoneTransducer BoneTransducer(string transducerIdentifier)
        {
            return new BoneTransducer(transducerIdentifier);
        }

        public static SoundFieldTransducer SoundFieldTransducer(string transducerIdentifier)
        {
            return new SoundFieldTransducer(transducerIdentifier);
        }

        public static UnknownTransducer UnknownTransducer(string transducerIdentifier)
        {
            return new UnknownTransducer(transducerIdentifier);
        }

        [DataMember]
        public TransducerType Type { get; private set; }

        [DataMember]
        public string TransducerIdentifier { get; private set; }

        protected Transducer(string transducerIdentifier, TransducerType type)
        {
            TransducerIdentifier = transducerIdentifier;
            Type = type;
        }

        /// <summary>
        /// Equality uses the runtime class and Type only; TransducerIdentifier is not compared, so
        /// two transducers with different identifiers can still be equal.
        /// </summary>
        protected override IEnumerable<object> Reflect()
        {
            return new List<object> { GetType(), Type };
        }

        [DataContract]
        public enum TransducerType
        {
            [EnumMember]
            Air,
            [EnumMember]
            Bone,
            [EnumMember]
            SoundField,
            [EnumMember]
            Unknown,
            // names the speech configuration model (304) uses
            Headphone = Air,
            Freefield = SoundField,

            // The names the Pmm presentations (349) use
            SupraAural = Air,
            Insert = Air,

            // The name the sentence test presentation (302) uses
            Sound = SoundField,

            // The pediatric front page (301) tells insert earphones apart
            // and skips responses without a transducer
            InsertEarphone = 4,
            NotApplicable = 5,

            // The names the loudness scaling presentation (298) uses
            AcMono = Air,
            BcBilateral = Bone,
            Undefined = Unknown,

            // The names the tone presentation (311) uses; its settings migrators
            // rewrite the stored AirConductor/BoneConductor to Air/Bone
            AC = Air,
            BC = Bone,
            AirConduction = Air,
            BoneConduction = Bone,
            AirConductor = Air,
            BoneConductor = Bone,
            AirConductorTransducer = Air,
            BoneConductorTransducer = Bone,
            OpenFieldTransducer = SoundField,
            // Names the speech presentation (306) gives (None: its rows "with no transducer")
            None = NotApplicable,
            FreeField = SoundField,
            InsertPhone = InsertEarphone,
            // The default transducer of the tone data field (311), an insert earphone, an air
            // transducer as the tone parser types every air transducer
            ER3A = Air
        }

        [IgnoreDataMember]
        protected override bool Immutable => true;
    }
}
