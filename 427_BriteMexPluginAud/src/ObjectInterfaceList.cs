/*
 * Exposes a List<O> as a read-only IList<I>, so a list of a richer type can be handed out under an
 * interface it implements. Reads through the interface view go to the underlying list, and every
 * mutating interface member throws NotSupportedException. The public List<O> members stay writable
 * for the owner.
 */
using System;
using System.Collections.Generic;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// A generic list type used for holding a list of objects of type O where type I (interface) includes t type O.
    /// Used for presenting list of AudiogramPoints (which includes Left and Right ears) as type APoints (which is only a single ear).
    /// </summary>
    public class ObjectInterfaceList<O, I> : List<O>, IList<I> where O : I
    {
        /// <summary>
        /// Derived classes share this as the message for each rejected mutation.
        /// </summary>
        protected static readonly string ReadonlyErrText = "The collection is read only";

        int IList<I>.IndexOf(I item)
        {
            // An item that is not an O, including null, is rejected with ArgumentException rather
            // than answered with -1 or false.
            if (item is O)
                return base.IndexOf((O)item);
            else
                throw new ArgumentException(string.Format(AudStringResources.MustBeOfTypeFormatString, typeof(O).Name), "item");
        }

        void IList<I>.Insert(int index, I item)
        {
            throw new NotSupportedException(ReadonlyErrText);
        }

        void IList<I>.RemoveAt(int index)
        {
            throw new NotSupportedException(ReadonlyErrText);
        }
        I IList<I>.this[int index]
        {
            get { return base[index]; }
            set { throw new NotSupportedException(ReadonlyErrText); }
        }

        void ICollection<I>.Add(I item)
        {
            throw new NotSupportedException(ReadonlyErrText);
        }

        void ICollection<I>.Clear()
        {
            throw new NotSupportedException(ReadonlyErrText);
        }

        bool ICollection<I>.Contains(I item)
        {
            if (item is O)
                return base.Contains((O)item);
            else
                throw new ArgumentException(string.Format(AudStringResources.MustBeOfTypeFormatString, typeof(O).Name), "item");
        }

        /// <summary>
        /// There is no bounds check, so an array shorter than arrayIndex plus Count throws
        /// IndexOutOfRangeException partway through the copy.
        /// </summary>
        void ICollection<I>.CopyTo(I[] array, int arrayIndex)
        {
            var count = Count;
            for (int i = 0; i < count; ++i)
                array[arrayIndex + i] = base[i];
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
            var count = Count;
            for (int index = 0; index < count; ++index)
                yield return (I)base[index];
        }

        /// <summary>
        /// This resolves to List&lt;O&gt;.GetEnumerator, so non-generic enumeration yields the O
        /// items directly.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
