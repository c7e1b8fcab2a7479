/*
 * Wraps an aid number as a serializable value flagged Immutable; Number is the only value that
 * Reflect hands to the EquatableObject base.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using NorsaVel.Utilities;

namespace IxbeVel.Audiometry.Interface
{
    [DataContract]
    public class Aid : EquatableObject<Aid>
    {
        [DataMember]
        public int Number { get; private set; }

        public Aid(int number)
        {
            Number = number;
        }

        protected override IEnumerable<object> Reflect()
        {
            return new List<object> { Number };
        }

        protected override bool Immutable => true;
    }
}
