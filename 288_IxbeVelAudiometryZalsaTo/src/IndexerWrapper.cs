/*
 * Presents a getter-by-index and a fixed count as a lazy sequence so LINQ can run over it, calling
 * the getter for indices 0 to count-1 on each enumeration.
 */
using System.Collections;
using System.Collections.Generic;

namespace IxbeVel.Audiometry.ZalsaTo
{
    public  class IndexerWrapper<T>: IEnumerable<T>
    {
        private readonly System.Func<int, T> _indexerGet;
        /// <summary>
        /// Fixed at construction, so later growth or shrinking of the source is not seen.
        /// </summary>
        private readonly int _count;
        public IndexerWrapper(System.Func<int, T> indexerGet, int count) {
            _indexerGet = indexerGet;
            _count = count;
        }
        public IEnumerator<T> GetEnumerator() {
            for(int i =0; i < _count; i++) {
                yield return _indexerGet(i);
            }
        }
        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }
}
