using System;
using System.Collections.Generic;

namespace BriteMex.Utility
{
    /// <summary>
    /// A dictionary of dictionaries: the value under two keys. The outer key gives the inner
    /// dictionary (base indexer), the two-key indexer the value; a missing key throws
    /// KeyNotFoundException.
    /// </summary>
    [Serializable]
    public class DoubleDictionary<TKey1, TKey2, TValue> : Dictionary<TKey1, Dictionary<TKey2, TValue>>
    {
        public DoubleDictionary()
        {
        }

        protected DoubleDictionary(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Adds a value under the two keys; throws ArgumentException when the pair is taken.
        /// </summary>
        public void Add(TKey1 key1, TKey2 key2, TValue value)
        {
            Dictionary<TKey2, TValue> inner;
            if (!TryGetValue(key1, out inner))
            {
                inner = new Dictionary<TKey2, TValue>();
                Add(key1, inner);
            }
            inner.Add(key2, value);
        }

        /// <summary>
        /// The value under the two keys; setting adds or replaces it.
        /// </summary>
        public virtual TValue this[TKey1 key1, TKey2 key2]
        {
            get { return this[key1][key2]; }
            set
            {
                Dictionary<TKey2, TValue> inner;
                if (!TryGetValue(key1, out inner))
                {
                    inner = new Dictionary<TKey2, TValue>();
                    Add(key1, inner);
                }
                inner[key2] = value;
            }
        }

        public bool ContainsKey(TKey1 key1, TKey2 key2)
        {
            Dictionary<TKey2, TValue> inner;
            return TryGetValue(key1, out inner) && inner.ContainsKey(key2);
        }

        public bool TryGetValue(TKey1 key1, TKey2 key2, out TValue value)
        {
            Dictionary<TKey2, TValue> inner;
            if (TryGetValue(key1, out inner))
                return inner.TryGetValue(key2, out value);
            value = default(TValue);
            return false;
        }
    }
}
