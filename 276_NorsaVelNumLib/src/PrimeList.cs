/*
 * Holds a lazily grown, cached sequence of primes that starts as {2, 3}. The indexer takes a lock
 * on the list and extends it up to the requested index, while Count reports only how many primes
 * are cached so far.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorsaVel.NumLib
{
    class PrimeList : IReadOnlyList<int>
    {
        readonly List<int> _list = new List<int> { 2, 3 };

        int Get(int index)
        {
            lock (_list)
            {
                if (_list.Count <= index)
                {
                    Generate(index + 1);
                }

                return _list[index];
            }
        }

        /// <summary>
        /// Tries odd candidates after the last cached prime: a candidate is dropped at the first
        /// cached prime that divides it, and added once a prime's square exceeds it. For 9, 3
        /// divides it, so it is skipped; for 11, no prime up to 3 divides it and 5 squared is 25,
        /// so 11 is added.
        /// </summary>
        void Generate(int n)
        {
            int trial = _list.Last() + 2;

            while (_list.Count < n)
            {
                foreach (var crt in _list)
                {
                    if (trial % crt == 0)
                    {
                        break;
                    }
                    if (crt * crt > trial)
                    {
                        _list.Add(trial);
                        break;
                    }
                }

                trial += 2;
            }
        }

        public int this[int index] => Get(index);
        public IEnumerator<int> GetEnumerator() => new PrimeEnumerator(this);
        public int Count => _list.Count;
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            => new PrimeEnumerator(this);
    }
}
