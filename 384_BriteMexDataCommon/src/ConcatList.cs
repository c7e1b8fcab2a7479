using System;
using System.Collections;
using System.Collections.Generic;
using NorsaVel.BinarySerializer;

namespace BriteMex.Data.Common
{
	/// <summary>
	/// One list over two fixed arrays of T, the second (the extra slots of a later version)
	/// following the first. Prepare sets the two arrays; reads and writes go to them.
	/// </summary>
	public class ConcatList<T> : IMaxList<T>
	{
		private IList first;
		private IList second;

		public void Prepare(IList firstList, IList secondList)
		{
			first = firstList;
			second = secondList;
		}

		private int FirstCapacity { get { return ((IConstantList)first).Capacity; } }

		private int SecondCount { get { return second == null ? 0 : second.Count; } }

		public int Capacity { get { return FirstCapacity + (second == null ? 0 : ((IConstantList)second).Capacity); } }

		/// <summary>
		/// Up to the last used slot: the used part of the first array, or all of it and the used
		/// part of the second.
		/// </summary>
		public int Count { get { return SecondCount > 0 ? FirstCapacity + SecondCount : first.Count; } }

		public T this[int index]
		{
			get { return (T)(index < FirstCapacity ? first[index] : second[index - FirstCapacity]); }
			set
			{
				if (index < FirstCapacity) first[index] = value;
				else second[index - FirstCapacity] = value;
			}
		}

		public bool IsReadOnly { get { return false; } }

		public void Add(T item)
		{
			if (Count >= Capacity) throw new InvalidOperationException("Capacity reached for array");
			this[Count] = item;
		}

		public int IndexOf(T item)
		{
			for (int i = 0; i < Count; i++) if (Equals(this[i], item)) return i;
			return -1;
		}

		public bool Contains(T item) { return IndexOf(item) >= 0; }

		public void CopyTo(T[] array, int arrayIndex)
		{
			for (int i = 0; i < Count; i++) array[arrayIndex + i] = this[i];
		}

		public void Insert(int index, T item) { throw new NotSupportedException(); }
		public void RemoveAt(int index) { throw new NotSupportedException(); }
		public bool Remove(T item) { throw new NotSupportedException(); }
		public void Clear() { throw new NotSupportedException(); }

		public IEnumerator<T> GetEnumerator()
		{
			int count = Count;
			for (int i = 0; i < count; i++) yield return this[i];
		}

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
