using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace BriteMex.BaseGraph 
{
    /// <summary>
    /// Defines the point collection.
    /// </summary>
    public sealed class PointFCollection: CollectionBase
    {
        internal PointFCollection()
        {}

        internal PointFCollection(ICollection points)
        {
            // Items are added as they are, without checking that they are PointF; a non-PointF
            // item makes the indexer getter throw InvalidCastException.
            InnerList.AddRange(points);
        }

        /// <summary>
        /// Removes all the elements from the PointFCollection.
        /// </summary>
        public new void Clear()
        {
            // Hides the base Clear so listeners are notified; a call through a CollectionBase
            // reference skips the notification.
            base.Clear();
            Invalidate();
        }

        /// <summary>
        /// Adds a PointF with the specified value to the PointFCollection.
        /// </summary>
        /// <param name="point">A PointF that represents the point to add.</param>
        public void Add(PointF point)
        {
            InnerList.Add(point);
            Invalidate();
        }

        /// <summary>
        /// Adds the elements of a PointF collection to the end of the PointFCollection.
        /// </summary>
        /// <param name="c">A PointF collection whose elements should be added to the end of the PointFCollection.</param>
        public void AddRange(ICollection c)
        {
            // Raises Invalidated once for the whole range, not once per item.
            InnerList.AddRange(c);
            Invalidate();
        }

        /// <summary>
        /// Gets or sets a PointF value at the specified position in the PointFCollection.
        /// </summary>
        public PointF this[int index]
        {
            get { return (PointF)InnerList[index]; }
            set 
            {
                InnerList[index] = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Removes the first occurrence of a specific PointF from the PointFCollection.
        /// </summary>
        /// <param name="point">The PointF to remove from the PointFCollection.</param>
        public void Remove(PointF point)
        {
            // Removes by value equality, only the first match. Invalidated is raised even when
            // nothing was removed.
            InnerList.Remove(point);
            Invalidate();
        }

        /// <summary>
        /// Removes the a PointF from the specified position in the PointFCollection.
        /// </summary>
        /// <param name="index">The zero-based index of the PointF to remove.</param>
        public new void RemoveAt(int index)
        {
            // Hides the base RemoveAt so listeners are notified; a call through a CollectionBase
            // reference skips the notification.
            base.RemoveAt(index);
            Invalidate();
        }

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        internal void Invalidate()
        {
            if (Invalidated != null)
            {
                Invalidated(this, EventArgs.Empty);
            }
        }

        internal event EventHandler Invalidated;

        /// <summary>
        /// Inserts a PointF into the PointFCollection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index location to insert the PointF.</param>
        /// <param name="point">The PointF to insert.</param>
        public void Insert(int index, PointF point)
        {
            // Index may equal Count to append; a larger index throws ArgumentOutOfRangeException
            // before any notification.
            InnerList.Insert(index, point);
            Invalidate();
        }

        /// <summary>
        /// Searches for a PointF in the PointFCollection.
        /// </summary>
        /// <param name="point">The PointF to locate in the PointFCollection.</param>
        /// <returns>The zero-based index of the first occurrence of point; otherwise, -1.</returns>
        public int IndexOf(PointF point)
        {
            // Uses PointF value equality, so any point with equal coordinates matches.
            return InnerList.IndexOf(point);
        }

        /// <summary>
        /// Determines whether a PointF is in the PointFCollection.
        /// </summary>
        /// <param name="point">The PointF to locate in the PointFCollection.</param>
        /// <returns>true if point is found in the PointFCollection; otherwise, false.</returns>
        public bool Contains(PointF point)
        {
            return InnerList.Contains(point);
        }

        /// <summary>
        /// Copies the entire PointFCollection to a compatible one-dimensional Array, starting at the specified index of the target array.
        /// </summary>
        /// <param name="array">The one-dimensional Array that is the destination of the elements copied from PointFCollection.</param>
        /// <param name="index">The zero-based index in array at which copying begins.</param>
        public void CopyTo(PointF[] array, int index)
        {
            // Copies the items in list order starting at index; the array must have room for every
            // item.
            InnerList.CopyTo(array, index);
        }
    
        /// <summary>
        /// The points on the screen.
        /// </summary>
        public Point[] ToScreen(ITransformer transformer)
        {
            return CollectionTransformer.ToScreen(this, transformer);
        }
    }
}
