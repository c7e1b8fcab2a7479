using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxbeVel.Pmm.RecdModel.Interface
{
    [DataContract]
    public class RecdTest
    {
        [DataMember]
        public DateTime? ReferencedAudiogramDataId { get; private set; }
        [DataMember]
        public RecdCouplerType CouplerType { get; private set; }
        /// <summary>
        /// Not a DataMember, so this adapter is lost on serialization, and no constructor sets it,
        /// so it stays Unknown.
        /// </summary>
        public CouplerAdapter RecdCouplerAdapter { get; private set; }
        /// <summary>
        /// Also not serialized and never assigned here, so it always reads Unknown.
        /// </summary>
        public Earpiece RecdEarpiece { get; private set; }
        [DataMember]
        public DateTime? CouplerMeasurementDateTime { get; private set; }
        [DataMember]
        public IEnumerable<RecdMeasurement> Measurements { get; private set; }


        /// <summary>
        /// Adapter and earpiece cannot be passed in; only the four serialized values are set.
        /// </summary>
        public RecdTest(
            DateTime? referencedAudiogramDataId,
            RecdCouplerType couplerType,
            DateTime? couplerMeasurementDateTime,
            IEnumerable<RecdMeasurement> measurements
            )
        {
            ReferencedAudiogramDataId = referencedAudiogramDataId;
            CouplerType = couplerType;
            CouplerMeasurementDateTime = couplerMeasurementDateTime;
            Measurements = measurements;
        }
    }

    /// <summary>
    /// Unknown is first, so it is the default value of an unset field.
    /// </summary>
    public enum CouplerAdapter
    {
        Unknown,
        HA1,
        HA2,
        // The PMM external reporting data's (351) names, in the order its RECD parser pairs them with the PMM RECD model's (unknown, HA1, HA2)
        _WP = Unknown,
        _IS = HA1,
        _DS = HA2,
    }

    public enum Earpiece
    {
        Unknown,
        Tip,
        Mold,
        EarpieceNotSet = Unknown,
        // The PMM external reporting data's (351) names, in the order its RECD parser pairs them with the PMM RECD model's (unknown, tip, mold)
        _any = Unknown,
        _Cerumshield = Tip,
        _1_13 = Mold,
    }
}
