/*
 * Keeps a growable List<T> behind the index-based IList access of VariableListHelperBase, so code
 * that fills lists by index can grow it one element at a time. Reading or writing the index equal
 * to Count appends; a read adds a new T() to be filled in place. Conversions to and from arrays
 * copy the elements into a new container, and == compares lists element by element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DH = NorsaVel.DeepClone.Clone;

namespace NorsaVel.BinarySerializer
{
	public class VarList<T> : VariableListHelperBase, IEnumerable<T>, ICloneable
		where T : new()
	{
		readonly List<T> list = new List<T>();

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		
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
			// Only the index one past the end grows the list. Any larger index throws, as List<T>
			// does.
			if (index == list.Count)
				list.Add(new T()); // create new entry if needed
			return this[index];
		}

		protected override void set(int index, object value)
		{
			if (index == list.Count)
			{
				list.Add((T)value);
				return;
			}
			// value must be a T, or the cast throws InvalidCastException.
			this[index] = (T)value;
		}

		public T[] ToArray()
		{
			return list.ToArray();
		}

		public void FromArray(T[] array)
		{
			// Replaces the contents, so earlier items are dropped.
			list.Clear();
			foreach (var item in array)
				list.Add(item);
		}

		public static explicit operator T[](VarList<T> tList)
		{
			return tList.ToArray();
		}

		public static explicit operator VarList<T>(T[] t)
		{
			var temp = new VarList<T>();
			temp.FromArray(t);
			return temp;
		}

		public override int Count { get { return list.Count; } }

		public object Clone()
		{
			var temp = new VarList<T>();
			if (typeof(T) is ICloneable)
			{
				foreach (var subst in list)
				{
					temp.Add(((ICloneable)(object)subst).Clone());
				}
			}
			else
			{
				foreach (var subst in list)
				{
					temp.Add(DH.DeepClone(subst));
				}

			}
			return temp;
		}
		
		IEnumerator<T> IEnumerable<T>.GetEnumerator()
		{
			return list.GetEnumerator();
		}

		public override IEnumerator GetEnumerator()
		{
			return list.GetEnumerator();
		}

		public override void RemoveAt(int index)
		{
			list.RemoveAt(index);
		}

		public override int IndexOf(object value)
		{
			return list.IndexOf((T)value);
		}

		public override void Remove(object value)
		{
			list.Remove((T)value);
		}

		public override void Clear()
		{
			list.Clear();
		}

		public override bool Contains(object value)
		{
			return list.Contains((T)value);
		}

		public override void CopyTo(Array array, int index)
		{
			// array must really be a T[], or the cast throws.
			list.CopyTo((T[])array, index);
		}

		public override void Insert(int index, object value)
		{
			list.Insert(index, (T)value);
		}

		public void RemoveAll(Predicate<T> match)
		{
			list.RemoveAll(match);
		}

		public void Sort()
		{
			list.Sort();
		}



		public static bool operator ==(VarList<T> x, VarList<T> y)
		{
			// The same reference, including both null, counts as equal. Otherwise the counts must
			// match and each pair at the same index must be Equal, so order matters.
			if ((object)x == (object)y)
				return true;

			if ((object)x == null || (object)y == null)
				return false;

			if (x.Count != y.Count)
				return false;

			for (int i = 0; i < x.Count; i++)
			{
				if (!x[i].Equals(y[i]))
					return false;
			}


			return true;
		}

		public static bool operator !=(VarList<T> x, VarList<T> y)
		{
			return !(x == y);
		}

		public override bool Equals(object obj)
		{
			return (obj is VarList<T>) && (this == (VarList<T>)obj);
		}


	}
}
