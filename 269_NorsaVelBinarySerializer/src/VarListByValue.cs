/*
 * Plays the same growable-list role as VarList<T> but for any T. A read at index Count appends
 * default(T), and writes and lookups first convert values that are not T with Convert.ChangeType.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace NorsaVel.BinarySerializer
{
	public class VarListByValue<T> : VariableListHelperBase
	{
		readonly List<T> list = new List<T>();

		public new T this[int index]
		{
			get
			{
				return list[index];
			}
			set
			{
				list[index] = value;
			}
		}

		protected override object get(int index)
		{
			if (index == list.Count ) list.Add(default(T));
			return this[index];
		}

		protected override void set(int index, object value)
		{
			// Example: in a VarListByValue<long>, a boxed int 5 becomes 5L. A value that cannot be
			// converted throws from ChangeType.
			var val = (value is T) ? (T)value : (T)Convert.ChangeType(value, typeof(T));
			if (index == list.Count)
			{
				list.Add(val);
				return;
			}
			this[index] = val;
		}

		public T[] ToArray()
		{
			return list.ToArray();
		}

		public void FromArray(T[] array)
		{
			list.Clear();
			foreach (var item in array)
				list.Add(item);
		}

		public static explicit operator T[](VarListByValue<T> TList)
		{
			return TList.ToArray();
		}

		public static explicit operator VarListByValue<T>(T[] Ts)
		{
			var temp = new VarListByValue<T>();
			temp.FromArray(Ts);
			return temp;
		}

		public override int Count { get { return list.Count; } }


		/// <summary>
		/// Copies through an array, so the clone has its own list but shares reference-type
		/// elements with the original.
		/// </summary>
		public virtual VarListByValue<T> CloneTyped()
		{
			var clone = new VarListByValue<T>();
			var a = ToArray();
			clone.FromArray(a);
			return clone;
		}

		public object Clone()
		{
			return CloneTyped();
		}

		public bool IsEmpty { get { return Count == 0; } }

		/// <summary>
		/// Treats a null list and a list with no items alike.
		/// </summary>
		public static bool IsNullOrEmpty(VarListByValue<T> obj)
		{
			return (obj == null || obj.Count == 0);
		}

		public bool GenericContains(T b)
		{
			return list.Contains(b);
		}

		public override bool Contains(object value)
		{
			// Compares after the same conversion as set, so a boxed int 5 is found in a list of
			// long that holds 5.
			var val = (value is T) ? (T)value : (T)Convert.ChangeType(value, typeof(T));
			return list.Contains(val);
		}

		public override void RemoveAt(int index)
		{
			list.RemoveAt(index);
		}

		public override int IndexOf(object value)
		{
			var val = (value is T) ? (T)value : (T)Convert.ChangeType(value, typeof(T));
			return list.IndexOf(val);
		}

		public override void Remove(object value)
		{
			var val = (value is T) ? (T)value : (T)Convert.ChangeType(value, typeof(T));
			list.Remove(val);
		}

		public override IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}
	}
}
