/*
 * Orderable aggregate id: identity stays a Guid, while ids sharing a timestamp sort by an integer
 * index.
 */
using System;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    public sealed class TympCompareId : AggregateId, IComparable
    {
        private readonly DateTime _dateTime;
        private readonly int _index;

        public TympCompareId(DateTime dateTime, int index, Guid guid)
            : base(guid)
        {
            _dateTime = dateTime;
            _index = index;
        }

        public TympCompareId(DateTime dateTime, int index)
            : this(dateTime, index, Guid.NewGuid())
        {
        }

        /// <summary>
        /// Compares only the Guids and ignores timestamp and index; a null otherId throws.
        /// </summary>
        public bool GuidEquality(TympCompareId otherId)
        {
            return Id.Equals(otherId.Id);
        }

        /// <summary>
        /// Anything that is not a TympCompareId, including null, gives 1. Ids with different
        /// timestamps throw ArgumentException. Otherwise the indexes decide: index 2 against 5
        /// gives -1, 5 against 2 gives 1, and equal indexes give 0.
        /// </summary>
        public int CompareTo(object obj)
        {
            TympCompareId id = obj as TympCompareId;
            if (id == null)
            {
                return 1;
            }

            if (id._dateTime != _dateTime)
            {
                throw new ArgumentException("We can only compare two TympCompareIds if they have the same dateTime");
            }

            if (id._index == _index)
            {
                return 0;
            }

            return _index <= id._index ? -1 : 1;
        }
    }
}
