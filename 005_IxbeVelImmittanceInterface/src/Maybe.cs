/*
 * Models an optional value as a sequence of zero or one items, so callers test for a value with
 * foreach or LINQ instead of a flag.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Immittance.Interface
{
    public sealed class Maybe<T> : IEnumerable<T>
    {
        private readonly IEnumerable<T> _values;

        public Maybe()
        {
            _values = new T[0];
        }

        /// <summary>
        /// A null value still makes a one-element sequence, so Any() is true even then.
        /// </summary>
        public Maybe(T value)
        {
            _values = new[] {value};
        }

        #region IEnumerable Members

        public IEnumerator<T> GetEnumerator()
        {
            return _values.GetEnumerator();
        }

        [ExcludeFromCodeCoverage]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
