/*
 * Gives derived classes value equality based on the ordered components each returns from Reflect.
 * Two objects are equal when their runtime types match and their component sequences are
 * element-wise equal. Hash codes XOR the components, and they are cached only when the type
 * reports itself immutable.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorsaVel.Utilities
{
    [Serializable]
    public abstract class EquatableObject<T> : IEquatable<T> where T : EquatableObject<T>
    {
        protected abstract IEnumerable<object> Reflect();

        protected abstract bool Immutable { get; }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Objects of different runtime types are never equal here, even when their components
            // match.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals(obj as T);
        }

        public bool Equals(T other)
        {
            if ((object)other == null)
            {
                return false;
            }

            if ((object)this == (object)other)
            {
                return true;
            }

            return Reflect().SequenceEqual(other.Reflect());
        }

        public static bool operator ==(EquatableObject<T> a, EquatableObject<T> b)
        {
            if ((object)a == null)
            {
                return (object)b == null;
            }

            return a.Equals(b);
        }

        public static bool operator !=(EquatableObject<T> a, EquatableObject<T> b)
        {
            return !(a == b);
        }

        public override int GetHashCode()
        {
            if (_hashCode == null || !Immutable)
            {
                // The seed is 36 and null components are skipped; for example, components 5 and
                // null give 36 ^ 5 = 33.
                _hashCode = Reflect().Aggregate(36, (i, value) =>
                {
                    return value == null ? i : i ^ value.GetHashCode();
                });
            }
            return _hashCode.Value;
        }


        public override string ToString()
        {
            return "{ " + Reflect().Aggregate((l, r) => l + ", " + r) + " }";
        }

        /// <summary>
        /// Reused across calls only when Immutable is true; otherwise the hash is recomputed on
        /// every call.
        /// </summary>
        private int? _hashCode;
    }
    
    /// <summary>
    /// A minimal implementation with no components that reports itself immutable, so its hash is
    /// always the seed 36.
    /// </summary>
    abstract class ContractsForEquatableObject<T> : EquatableObject<T>
        where T : EquatableObject<T>
    {
        protected override IEnumerable<object> Reflect()
        {
            return new List<object>();
        }

        protected override bool Immutable
        {
            get { return true; }
        }
    }
}
