/*
 * Wraps a set of dictionary entries as a read-only, typed list of NoahBinaryAction values, held in
 * reverse of their enumeration order.
 */
using System;
using System.Collections;
using IxbeVel.MeasurementMetaData.Interface;

namespace BriteMex.Kernel.Data.Noah
{
    /// <summary>
    /// Provides a collection of <see cref="NoahBinaryAction"/> entities.
    /// </summary>
    public sealed class NoahBinaryActionCollection : ReadOnlyCollectionBase
    {
        internal NoahBinaryActionCollection(ICollection sourceList)
        {
            // Each element must be a DictionaryEntry or the cast throws; inserting at 0 turns
            // entries enumerated A, B, C into C, B, A.
            foreach (DictionaryEntry entry in sourceList)
            {
                //Require latest first!!!!!
                InnerList.Insert(0, entry.Value);
            }
        }

        public NoahBinaryAction this[int i]
        {
            get { return (NoahBinaryAction)InnerList[i]; }
        }

        public void CopyTo(NoahBinaryAction[] array, int index)
        {
            InnerList.CopyTo(array, index);
        }
    }
}
