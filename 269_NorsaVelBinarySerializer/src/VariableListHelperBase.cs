/*
 * Base for lists that grow. A derived class stores items through get and set and reports Count,
 * and the IList indexer and Add reach storage only through these.
 */
using System;
using System.Collections;

namespace NorsaVel.BinarySerializer
{
	public abstract class VariableListHelperBase : IList, IVariableList
	{
		#region abstract

		protected abstract object get(int index);
		protected abstract void set(int index, object value);

		public abstract int Count { get; }
		#endregion

		#region IList
		/// <summary>
		/// The indexer is explicit, so it is reached only through an IList reference. Derived
		/// classes hide it with a typed indexer.
		/// </summary>
		object IList.this[int index]
		{
			get { return get(index); }
			set { set(index, value); }
		}
		public int Add(object value)
		{
			// Add relies on set appending when given index Count, as VarList and VarListByValue
			// do.
			int index = Count;
			set(index, value);
			// Count is read before the append, so this returns the added item's index.
			return index;
		}
		public virtual void Clear()
		{
			throw new NotImplementedException();
		}
		public virtual bool Contains(object value)
		{
			throw new NotImplementedException();
		}
		public virtual int IndexOf(object value)
		{
			throw new NotImplementedException();
		}
		public virtual void Insert(int index, object value)
		{
			throw new NotImplementedException();
		}
		public bool IsFixedSize { get { return false; } }
		public bool IsReadOnly { get { return false; } }
		public virtual void Remove(object value)
		{
			throw new NotImplementedException();
		}
		public virtual void RemoveAt(int index)
		{
			throw new NotImplementedException();
		}
		#endregion

		#region ICollection
		public virtual void CopyTo(Array array, int index)
		{
			throw new NotImplementedException();
		}
		public bool IsSynchronized { get { return false; } }

		public object SyncRoot { get { return this; } }
		#endregion

		#region IEnumerable
		public virtual IEnumerator GetEnumerator()
		{
			throw new NotImplementedException();
		}
		#endregion
	}
}
