using System;
using System.Collections;
using System.Collections.Generic;
using NorsaVel.BinarySerializer;

namespace BriteMex.Data.Common
{
	/// <summary>
	/// Fixed-size list of data elements. The size comes from GetSize; every slot is filled with a
	/// new element, so a slot is never null. Count is the position after the last valid slot, so
	/// the binary record always holds Capacity elements and the XML only the used ones.
	/// </summary>
	public abstract class ArrayOf<T> : ListHelperBase, IMaxList<T>, IArray<T>, IBaseElement where T : IBaseElement, new()
	{
		protected readonly T[] array;

		protected ArrayOf()
		{
			array = new T[GetSize()];
			for (int i = 0; i < array.Length; i++) array[i] = new T();
		}

		protected abstract int GetSize();

		public T this[int index]
		{
			get { return array[index]; }
			set { array[index] = value; }
		}

		public override int Count
		{
			get
			{
				for (int i = Capacity - 1; i >= 0; i--) if (IsValid(array[i])) return i + 1;
				return 0;
			}
		}

		public override int Capacity { get { return array.Length; } }

		protected virtual bool IsValid(T element)
		{
			return element != null && element.IsValid();
		}

		public virtual bool IsValid()
		{
			return Count > 0;
		}

		protected override object get(int index) { return this[index]; }
		protected override void set(int index, object value) { this[index] = (T)value; }

		public void Add(T item) { ((IList)this).Add(item); }

		public int IndexOf(T item) { return Array.IndexOf(array, item); }
		public void Insert(int index, T item) { throw new NotSupportedException(); }
		public bool Contains(T item) { return IndexOf(item) >= 0; }
		public void CopyTo(T[] target, int index) { Array.Copy(array, 0, target, index, Count); }
		public bool Remove(T item) { throw new NotSupportedException(); }

		public new IEnumerator<T> GetEnumerator()
		{
			int count = Count;
			for (int i = 0; i < count; i++) yield return array[i];
		}
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>
	/// A curve of points: Count is the number of valid points from the start, so a curve ends at
	/// its first invalid point.
	/// </summary>
	public abstract class CurveOf<T> : ArrayOf<T> where T : IBaseElement, new()
	{
		public override int Count
		{
			get
			{
				int i = 0;
				while (i < Capacity && IsValid(array[i])) i++;
				return i;
			}
		}
	}

	/// <summary>
	/// Fixed-size list of values; every slot counts.
	/// </summary>
	public abstract class ArrayOfValue<T> : ListHelperBase, IArray<T> where T : struct
	{
		protected readonly T[] array;

		protected ArrayOfValue()
		{
			array = new T[GetSize()];
			Initialize();
		}

		/// <summary>
		/// Sets the start values; the values start at zero.
		/// </summary>
		protected virtual void Initialize()
		{
		}

		protected abstract int GetSize();

		public T this[int index]
		{
			get { return array[index]; }
			set { array[index] = value; }
		}

		public override int Count { get { return array.Length; } }
		public override int Capacity { get { return array.Length; } }

		protected override object get(int index) { return this[index]; }
		protected override void set(int index, object value) { this[index] = (T)value; }

		public void Add(T item) { ((IList)this).Add(item); }

		public override IEnumerator GetEnumerator() { return array.GetEnumerator(); }
	}

	public abstract class ArrayOfInt16 : ArrayOfValue<Int16>, IBaseElement
	{
		public const Int16 NoValue = -32767;

		/// <summary>
		/// Valid once a value is set: neither zero nor the mark of a value not measured.
		/// </summary>
		public bool IsValid()
		{
			return Array.Exists(array, value => value != 0 && value != NoValue);
		}
	}

	public abstract class ArrayOfFloat : ArrayOfValue<float>, IBaseElement
	{
		/// <summary>
		/// Valid once a value is set, as for ArrayOfInt16.
		/// </summary>
		public bool IsValid()
		{
			return Array.Exists(array, value => value != 0 && value != ArrayOfInt16.NoValue);
		}
	}
}

namespace BriteMex.Data.Common
{
	/// <summary>
	/// Extension data for the elements of another array, its master, slot by slot: it counts
	/// as many slots as the master does, so slot i stays paired with the master's slot i even
	/// where the extension itself holds nothing.
	/// </summary>
	public abstract class ArrayWithMaster<T, TMasterArray, TMaster> : ArrayOf<T>
		where T : IBaseElement, new()
		where TMasterArray : ArrayOf<TMaster>
		where TMaster : IBaseElement, new()
	{
		private TMasterArray master;

		public void SetMaster(TMasterArray masterArray)
		{
			master = masterArray;
		}

		public override int Count
		{
			get { return master == null ? base.Count : Math.Max(base.Count, Math.Min(master.Count, Capacity)); }
		}
	}
}
