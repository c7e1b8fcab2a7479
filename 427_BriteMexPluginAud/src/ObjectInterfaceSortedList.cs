using System;
using System.Linq;
using System.Collections.Generic;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// A generic SortedList type used for holding a list of objects of type O where type I (interface) includes t type O.
    /// Used for presenting SortedList of AudiogramPoints (which includes Left and Right ears) as type APoints (which is only a single ear).
    /// </summary>
	public class ObjectInterfaceSortedList<K, O, I> : SortedList<K, O>, IList<I>, IDictionary<K, I> where O : I
	{
        private const string ReadonlyErrText = "The collection is read only";

        /// <summary>
        /// Returns a new List of I. When the input is this type it takes the snapshot of Values. A
        /// null input returns null instead of throwing.
        /// </summary>
        public static List<I2> ToList<K2,O2,I2>(IEnumerable<I2> inputEnumerable) where O2: I2
        {
            var objectInterfaceSortedList = inputEnumerable as ObjectInterfaceSortedList<K2, O2, I2>;
            if (objectInterfaceSortedList != null)
                return objectInterfaceSortedList.InterfaceList;

            if (inputEnumerable == null)
                return null;

            return inputEnumerable.ToList<I2>();
        }


        /// <summary>
        /// Builds a new list on every read, so changes made to it never reach the sorted list.
        /// </summary>
        public List<I> InterfaceList
        {
            get { return Values.Cast<I>().ToList(); }
        }

        /// <summary>
        /// Adding goes through this method or the class's own SortedList members. The interface Add
        /// methods throw.
        /// </summary>
        public void MyAdd(K key, O value)
        {
            base.Add(key, value);
        }

        void ICollection<I>.Add(I item)
        {
            throw new NotSupportedException(ReadonlyErrText);
        }

        void ICollection<I>.Clear()
        {
            throw new NotSupportedException(ReadonlyErrText);
        }

        /// <summary>
        /// A value that is not an O is turned into an ArgumentException. A null item passes the
        /// cast and is looked up as a null value.
        /// </summary>
        bool ICollection<I>.Contains(I item)
        {
            try
            {
                return base.ContainsValue((O)item);
            }
            catch (InvalidCastException e)
            {
                throw new ArgumentException(string.Format("item is not of type {0}", typeof(O)), "IndexOf", e);
            }
        }

        void ICollection<I>.CopyTo(I[] array, int arrayIndex)
        {
            var count = Count;
            // Values is indexed in key order, so the copied array follows the sort order of the
            // keys.
            for (int i = 0; i < count; ++i)
                array[arrayIndex + i] = Values[i];
        }

        int ICollection<I>.Count
        {
            get { return Count; }
        }

        bool ICollection<I>.IsReadOnly
        {
            get { return true; }
        }

        bool ICollection<I>.Remove(I item)
        {
            throw new NotSupportedException(ReadonlyErrText);
        }

        IEnumerator<I> IEnumerable<I>.GetEnumerator()
        {
            foreach (var val in Values)
                yield return (I)val;
        }

        /// <summary>
        /// The non-generic enumerator yields O values, unlike the generic SortedList enumerator,
        /// which yields key-value pairs.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return Values.GetEnumerator();
        }


        #region Implementation of IList<I>
        /// <summary>
        /// Determines the index of a specific item in the System.Collections.Generic.IList`1.
        /// </summary>
        /// <returns>
        /// The index of item if found in the list; otherwise, -1.
        /// </returns>
        /// <param name="item">The object to locate in the System.Collections.Generic.IList`1.</param>
        int IList<I>.IndexOf(I item)
        {
            return base.IndexOfValue((O)(object)item);
        }

        /// <summary>
        /// Inserts an item to the System.Collections.Generic.IList`1 at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        /// <param name="item">TThe object to insert into the System.Collections.Generic.IList`1.</param>
        void IList<I>.Insert(int index, I item)
        {
            throw new NotSupportedException(ReadonlyErrText);
        }

        /// <summary>
        /// Removes the System.Collections.Generic.IList`1 item at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        void IList<I>.RemoveAt(int index)
        {
            throw new NotSupportedException(ReadonlyErrText);
        }

        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        /// <returns>
        /// The element at the specified index.
        /// </returns>
        /// <param name="index">The zero-based index of the element to get or set.</param>
        I IList<I>.this[int index]
        {
            get { return (I)(object)Values[index]; }
            set { throw new NotSupportedException(ReadonlyErrText); }
        }



        #endregion

        #region Implementation of IDictionary<K, I>

        void IDictionary<K, I>.Add(K key, I value)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Passes the base key collection through unchanged, so keys stay sorted.
        /// </summary>
        ICollection<K> IDictionary<K, I>.Keys
        {
            get { return base.Keys; }
        }

        bool IDictionary<K, I>.TryGetValue(K key, out I value)
        {
            O oValue;
            if (((SortedList<K, O>)this).TryGetValue(key, out oValue))
            {
                value = oValue;
                return true;
            }
            value = default(I);
            return false;
        }

        ICollection<I> IDictionary<K, I>.Values
        {
            get { return (ICollection<I>) this; }
        }

        I IDictionary<K, I>.this[K key]
        {
            // A missing key throws KeyNotFoundException from the base indexer.
            get { return (I)(object)base[key]; }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        void ICollection<KeyValuePair<K, I>>.Add(KeyValuePair<K, I> item)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        bool ICollection<KeyValuePair<K, I>>.Contains(KeyValuePair<K, I> item)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        void ICollection<KeyValuePair<K, I>>.CopyTo(KeyValuePair<K, I>[] array, int arrayIndex)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        bool ICollection<KeyValuePair<K, I>>.IsReadOnly
        {
            get { return true; }
        }

        bool ICollection<KeyValuePair<K, I>>.Remove(KeyValuePair<K, I> item)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Each pair is yielded with its value as I, in key order.
        /// </summary>
        IEnumerator<KeyValuePair<K, I>> IEnumerable<KeyValuePair<K, I>>.GetEnumerator()
        {
            foreach (var objectEnum in this)
                yield return new KeyValuePair<K, I>(objectEnum.Key, objectEnum.Value);
        }

        #endregion
    }

    /// <summary>
    /// A generic SortedList type used for holding a list of objects of type O where type I (interface) includes t type O.
    /// Used for presenting SortedList of AudiogramPoints (which includes Left and Right ears) as type APoints (which is only a single ear).
    /// </summary>
    [Obsolete("Use ObjectInterfaceSortedList instead. It also implements IDictionary")]
    public class ObjectInterfaceDictionarySortedList<K, O, I> : SortedList<K, O>, IDictionary<K, I> where O : I
	{
        private const string ReadonlyErrText = "The collection is read only";

        #region Implementation of IDictionary<K,I>

        /// <summary>
        /// Adds an element with the specified key and value to the System.Collections.Generic.IDictionary`2.
        /// </summary>
        /// <param name="key">The key of the element to add.</param>
        /// <param name="value">The value of the element to add. The value can be null for reference types.</param>
        void IDictionary<K, I>.Add(K key, I value)
        {
            throw new NotSupportedException(ReadonlyErrText);
        }

        /// <summary>
        /// Determines whether the System.Collections.Generic.IDictionary`2 contains an element with the specified key.
        /// </summary>
        /// <returns>
        /// true if the System.Collections.Generic.IDictionary`2 contains an element with the key; otherwise, false.
        /// </returns>
        /// <param name="key">The key to locate in the System.Collections.Generic.IDictionary`2.</param>
        bool IDictionary<K, I>.ContainsKey(K key)
        {
            return base.ContainsKey(key);
        }

        /// <summary>
        /// Gets an System.Collections.Generic.ICollection`1 containing the keys of the System.Collections.Generic.IDictionary`2.
        /// </summary>
        /// <returns>
        /// An System.Collections.Generic.ICollection`1 containing the keys of the object that implements System.Collections.Generic.IDictionary`2.
        /// </returns>
        ICollection<K> IDictionary<K, I>.Keys
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }
        
        /// <summary>
        /// Removes the element with the specified key from the System.Collections.Generic.IDictionary`2.
        /// </summary>
        /// <returns>
        /// true if the element is successfully removed; otherwise, false.  This method also returns false if key was not found in the original System.Collections.Generic.IDictionary`2.
        /// </returns>
        /// <param name="key">The key of the element to remove.</param>
        /// <exception cref="T:System.NotSupportedException">The System.Collections.Generic.IDictionary`2 is read-only.</exception>
        bool IDictionary<K, I>.Remove(K key)
        {
            throw new NotSupportedException(ReadonlyErrText);
        }

        /// <summary>
        /// Gets the value associated with the specified key.
        /// </summary>
        /// <returns>
        /// true if the object that implements System.Collections.Generic.IDictionary`2 contains an element with the specified key; otherwise, false.
        /// </returns>
        /// <param name="key">The key whose value to get.</param>
        /// <param name="value">When this method returns, the value associated with the specified key, if the key is found; otherwise, the default value for the type of the value parameter. This parameter is passed uninitialized.</param>
        bool IDictionary<K, I>.TryGetValue(K key, out I value)
        {
            O oValue;
            if (((SortedList<K, O>)this).TryGetValue(key, out oValue))
            {
                value = oValue;
                return true;
            }
            value = default(I);
            return false;
        }

        /// <summary>
        /// Gets an System.Collections.Generic.ICollection`1 containing the values in the System.Collections.Generic.IDictionary`2.
        /// </summary>
        /// <returns>
        /// An System.Collections.Generic.ICollection`1 containing the values in the object that implements System.Collections.Generic.IDictionary`2.
        /// </returns>
        ICollection<I> IDictionary<K, I>.Values
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }
                
        /// <summary>
        /// Gets or sets the element with the specified key.
        /// </summary>
        /// <returns>
        /// The element with the specified key.
        /// </returns>
        /// <param name="key">The key of the element to get or set.</param>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        /// The property is retrieved and key does not exist in the collection.
        /// </exception>
        /// <exception cref="T:System.NotSupportedException">
        /// The property is set and the System.Collections.Generic.IDictionary`2 is read-only.
        /// </exception>
        I IDictionary<K, I>.this[K key]
        {
            get { return (I)(object)base[key]; }
            set { throw new NotSupportedException(ReadonlyErrText);}
        }

        void ICollection<KeyValuePair<K, I>>.Add(KeyValuePair<K, I> item)
        {
            throw new NotSupportedException(ReadonlyErrText);
        }

        void ICollection<KeyValuePair<K, I>>.Clear()
        {
            throw new NotSupportedException(ReadonlyErrText);
        }

        /// <summary>
        /// For a missing key, temp is the default of O, so a pair with a null value reports a match
        /// only when the value type allows null. A null item value throws NullReferenceException.
        /// </summary>
        bool ICollection<KeyValuePair<K, I>>.Contains(KeyValuePair<K, I> item)
        {
            O temp;
            base.TryGetValue(item.Key, out temp);
            return item.Value.Equals(temp);
        }

        void ICollection<KeyValuePair<K, I>>.CopyTo(KeyValuePair<K, I>[] array, int arrayIndex)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        int ICollection<KeyValuePair<K,I>>.Count
        {
            get { return Count; }
        }

        bool ICollection<KeyValuePair<K, I>>.IsReadOnly
        {
            get { return true; }
        }

        bool ICollection<KeyValuePair<K, I>>.Remove(KeyValuePair<K, I> item)
        {
            throw new NotSupportedException(ReadonlyErrText);
        }

        IEnumerator<KeyValuePair<K, I>> IEnumerable<KeyValuePair<K, I>>.GetEnumerator()
        {
            foreach (var objectEnum in this)
                yield return new KeyValuePair<K, I>(objectEnum.Key, objectEnum.Value);
        }

        #endregion
    }
}
