/*
 * Identifies an MLD aggregate by a Guid handed to the AggregateId base.
 */
namespace IxbeVel.Audiometry.MldModel.Interface
{
    using System;

    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    public class MldId : AggregateId
    {
        #region Constructors

        /// <summary>
        /// Both this constructor and CreateId build an identifier from a fresh Guid.NewGuid value.
        /// </summary>
        public MldId()
            : this(Guid.NewGuid())
        {
        }

        public MldId(Guid id)
            : base(id)
        {
        }

        #endregion

        #region Methods

        public static MldId CreateId()
        {
            return new MldId(Guid.NewGuid());
        }

        #endregion
    }
}
