/*
 * An immutable bundle of the transducer, coupler, earpiece, orientation and birth date that a rear
 * measurement carries. The constructor sets each value once, and the get-only properties then
 * expose them.
 */
using System;
using System.Runtime.Serialization;

namespace IxbeVel.Pmm.RearModel.Interface
{
    [DataContract]
    public class FittingRuleSetting
    {
        [DataMember]
        public Transducer Transducer { get; }
        [DataMember]
        public Coupler Coupler { get; }
        [DataMember]
        public Earpiece Earpiece { get; }
        [DataMember]
        public ReugOrientation ReugOrientation { get; }
        [DataMember]
        public DateTime BirthDate { get; }

        /// <summary>
        /// Stores each argument as given, with no checks; the enum arguments may be any value,
        /// including Unknown.
        /// </summary>
        public FittingRuleSetting(Transducer transducer, Coupler coupler, Earpiece earpiece, ReugOrientation reugOrientation, DateTime birthDate)
        {
            Transducer = transducer;
            Coupler = coupler;
            Earpiece = earpiece;
            ReugOrientation = reugOrientation;
            BirthDate = birthDate;
        }
    }
}
