/*
 * Base for a fixed-capacity list. The derived class stores items through get and set and reports
 * Count and Capacity, while Add fills slots in order from 0 and refuses once Capacity is reached.
 */
using System.Collections;

namespace NorsaVel.BinarySerializer
{
	public abstract class ListHelperBase : IList, IConstantList
	{
		/// <summary>
		/// Counts the items appended by Add. Writes through the indexer do not move it, so Add can
		/// overwrite slots already set that way.
		/// </summary>
		private int usedCapacity = 0;
		
		#region abstract
		protected abstract object get(int index);
		protected abstract void set(int index, object value);

		public abstract int Count { get; }

		public abstract int Capacity { get; }
		#endregion
		
		#region IList
		object IList.this[int index]
		{
			get { return get(index); }
			set { set(index, value); }
		}

		/// <summary>
		/// Example with Capacity 2: the first Add writes slot 0 and returns 0, the second writes
		/// slot 1 and returns 1, and the third throws OutOfMemoryException.
		/// </summary>
		public int Add(object value)
		{
			if (usedCapacity < Capacity)
			{
				set(usedCapacity, value);
				return usedCapacity++;
			}
			throw new System.OutOfMemoryException("Capacity reached for array");
		}

		public bool IsReadOnly { get { return false; } }
			
		public void RemoveAt(int index)
		{
			throw new System.NotImplementedException();
		}
		
		public void Insert(int index, object value)
		{
			throw new System.NotImplementedException();
		}
		public void Remove(object value)
		{
			throw new System.NotImplementedException();
		}

		public bool Contains(object value)
		{			
			return false;
		}

		public void Clear()
		{
			throw new System.NotImplementedException();
		}

		public int IndexOf(object value)
		{
			throw new System.NotImplementedException();
		}
		#endregion
		#region ICollection
		public bool IsFixedSize { get { return false; } }
		public bool IsSynchronized { get { return false; } }


		public void CopyTo(System.Array array, int index)
		{
			throw new System.NotImplementedException();
		}

		public object SyncRoot { get { return this; } }

	
		#endregion
		#region IEnumerable
		public virtual System.Collections.IEnumerator GetEnumerator()
		{
			throw new System.NotImplementedException();
		}
		#endregion
		
		
		
	}
}
