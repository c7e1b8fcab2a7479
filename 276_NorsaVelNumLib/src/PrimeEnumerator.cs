/*
 * Walks the primes a PrimeList has already cached, starting before index 0. MoveNext stops at the
 * list's current Count, so enumeration never makes the list generate more primes; a fresh list
 * yields just 2 and 3.
 */
using System.Collections;
using System.Collections.Generic;

namespace NorsaVel.NumLib
{
    class PrimeEnumerator : IEnumerator<int>
    {
        int _index;
        readonly PrimeList _list;

        public PrimeEnumerator(PrimeList list)
        {
            _list = list;
            _index = -1;
        }

        public int Current => _list[_index];
        object IEnumerator.Current => _list[_index];

        public void Dispose() { }

        public bool MoveNext()
        {
            if (_list.Count <= _index + 1)
            {
                return false;
            }

            _index++;
            return true;
        }

        public void Reset()
        {
            _index = -1;
        }
    }
}
