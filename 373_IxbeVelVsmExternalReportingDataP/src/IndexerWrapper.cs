/*
 * Turns an index-based getter plus a fixed count into a lazy sequence, calling the getter for 0
 * through count minus one on each enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace IxbeVel.Vsm.ExternalReportingDataProvider
{
    public class IndexerWrapper<T> : IEnumerable<T>
    {
        private readonly Func<int, T> _indexerGet;
        private readonly int _count;


        public IndexerWrapper(Func<int, T> indexerGet, int count)
        {
            _indexerGet = indexerGet;
            _count = count;
        }


        public IEnumerator<T> GetEnumerator()
        {
            for (var i = 0; i < _count; i++)
            {
                // Nothing is cached, so a second enumeration calls the getter again for every
                // index.
                yield return _indexerGet(i);
            }
        }


        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
