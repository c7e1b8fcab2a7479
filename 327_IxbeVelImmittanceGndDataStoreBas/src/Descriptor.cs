/*
 * Holds an id and a session start time that cannot change after construction, since both setters
 * are private. Reflect gives the EquatableObject base exactly these two values, and Immutable
 * reports true to it.
 */
using System;
using System.Collections.Generic;
using NorsaVel.Utilities;

namespace IxbeVel.Immittance.GndDataStoreBase {
    public class Descriptor<T> : EquatableObject<Descriptor<T>> {
        public T Id {
            get;
            private set;
        }

        public DateTime SessionStartTime {
            get;
            private set;
        }

        public Descriptor(T id, DateTime sessionStartTime) {
            Id = id;
            SessionStartTime = sessionStartTime;
        }

        protected override IEnumerable<object> Reflect() {
            return new List<object> {
                Id,
                SessionStartTime
            };
        }

        protected override bool Immutable {
            get {
                return true;
            }
        }
    }
}
