/*
 * Wraps a Dictionary<object, object> and forwards every dictionary and collection operation to it.
 * It adds a constructor that pairs two lists and a Merge that combines two instances. Keys use
 * default equality, so two separately boxed 1s are the same key, but int 1 and long 1 are not.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Immittance.Interface
{
    public sealed class ObjectDictionary :
        IDictionary<object, object>,
        ICollection<KeyValuePair<object, object>>,
        IEnumerable<KeyValuePair<object, object>>
    {
        private readonly Dictionary<object, object> _dict = new Dictionary<object, object>();

        #region Initializers

        public ObjectDictionary()
        {
        }

        /// <summary>
        /// Pairs keys[i] with values[i] for each key. Extra values are ignored, too few values make
        /// the List indexer throw, and a duplicate or null key makes Add throw.
        /// </summary>
        public ObjectDictionary(List<object> keys, List<object> values)
        {
            for (int i = 0; i < keys.Count; i++)
            {
                Add(keys[i], values[i]);
            }
        }

        #endregion

        /// <summary>
        /// Copies od1 and then od2 through Add, which throws ArgumentException for a key present in
        /// both, so the second dictionary cannot override the first. Neither input is changed.
        /// </summary>
        public static ObjectDictionary Merge(ObjectDictionary od1, ObjectDictionary od2)
        {
            var od = new ObjectDictionary();

            foreach (var kvp in od1)
            {
                od.Add(kvp);
            }

            foreach (var kvp in od2)
            {
                od.Add(kvp);
            }

            return od;
        }

        #region IDictionary<object,object> Members

        public bool ContainsKey(object key)
        {
            return _dict.ContainsKey(key);
        }

        /// <summary>
        /// Throws on a duplicate key, unlike the indexer setter, which overwrites.
        /// </summary>
        public void Add(object key, object value)
        {
            _dict.Add(key, value);
        }

        public bool Remove(object key)
        {
            return _dict.Remove(key);
        }

        public bool TryGetValue(object key, out object value)
        {
            return _dict.TryGetValue(key, out value);
        }

        public object this[object key]
        {
            // Throws KeyNotFoundException for a missing key; TryGetValue avoids that.
            get { return _dict[key]; }
            set { _dict[key] = value; }
        }

        #endregion //IDictionary<object,object> Members

        #region ICollection<KeyValuePair<object,object>> Members

        public void Add(KeyValuePair<object, object> item)
        {
            _dict.Add(item.Key, item.Value);
        }

        public void Clear()
        {
            _dict.Clear();
        }

        /// <summary>
        /// Matches only when the key is present and its stored value equals item.Value.
        /// </summary>
        public bool Contains(KeyValuePair<object, object> item)
        {
            return ((ICollection<KeyValuePair<object, object>>) _dict).Contains(item);
        }

        public void CopyTo(KeyValuePair<object, object>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<object, object>>) _dict).CopyTo(array, arrayIndex);
        }

        [ExcludeFromCodeCoverage]
        public bool Remove(KeyValuePair<object, object> item)
        {
            // Removes the entry only when both the key and the value match, by the same rule as
            // Contains.
            return ((ICollection<KeyValuePair<object, object>>) _dict).Remove(item);
        }

        public int Count
        {
            get { return _dict.Count; }
        }

        public bool IsReadOnly
        {
            // Dictionary reports false here, so the wrapper is always writable.
            get { return ((ICollection<KeyValuePair<object, object>>) _dict).IsReadOnly; }
        }

        #endregion //ICollection<KeyValuePair<object,object>> Members

        [ExcludeFromCodeCoverage]
        public Dictionary<object, object>.KeyCollection Keys
        {
            get { return _dict.Keys; }
        }

        [ExcludeFromCodeCoverage]
        ICollection<object> IDictionary<object, object>.Values
        {
            get { return Values; }
        }

        [ExcludeFromCodeCoverage]
        ICollection<object> IDictionary<object, object>.Keys
        {
            get { return Keys; }
        }

        [ExcludeFromCodeCoverage]
        public Dictionary<object, object>.ValueCollection Values
        {
            get { return _dict.Values; }
        }

        #region IEnumerable<KeyValuePair<object,object>> Members

        public IEnumerator<KeyValuePair<object, object>> GetEnumerator()
        {
            return _dict.GetEnumerator();
        }

        [ExcludeFromCodeCoverage]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion //IEnumerable<KeyValuePair<object,object>> Members
    }
}
