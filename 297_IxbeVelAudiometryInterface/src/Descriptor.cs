/*
 * Pairs a generic identifier with a session start time and flags itself Immutable. Reflect hands
 * both values, Id first, to the EquatableObject base.
 */
using System;
using System.Collections.Generic;

using NorsaVel.Utilities;

namespace IxbeVel.Audiometry.Interface
{
    public class Descriptor<T> : EquatableObject<Descriptor<T>>
    {
        public T Id { get; private set; }

        public DateTime SessionStartTime { get; private set; }

        public Descriptor(T id, DateTime sessionStartTime)
        {
            Id = id;
            SessionStartTime = sessionStartTime;
        }

        protected override IEnumerable<object> Reflect()
        {
            return new List<object> { Id, SessionStartTime };
        }

        protected override bool Immutable => true;
    }
}
