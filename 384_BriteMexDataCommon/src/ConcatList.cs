using System;
using System.Collections;
using System.Collections.Generic;

namespace BriteMex.Data.Common
{
	/// <summary>
	/// One list over two fixed arrays, the second (the extra slots of a later version) following
	/// the first. Prepare sets the two arrays; reads and writes go to them.
	/// </summary>
	public class ConcatList<T> : IMaxList<T>
	{
		private IMaxList<T> first;
		private IMaxList<T> second;

		public void Prepare(IMaxList<T> firstList, IMaxList<T> secondList)
		{
			first = firstList;
			second = secondList;
		}

		private int SecondCount { get { return second == null ? 0 : second.Count; } }

		public int Capacity { get { return first.Capacity + (second == null ? 0 : second.Capacity); } }

		/// <summary>
		/// Up to the last used slot: the used part of the first array, or all of it and the used
		/// part of the second.
		/// </summary>
		public int Count { get { return SecondCount > 0 ? first.Capacity + SecondCount : first.Count; } }

		public T this[int index]
		{
			get { return index < first.Capacity ? first[index] : second[index - first.Capacity]; }
			set
			{
				if (index < first.Capacity) first[index] = value;
				else second[index - first.Capacity] = value;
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
