/*
 * Aggregate identifier for report element settings, wrapping a Guid that is either supplied or
 * newly generated.
 */
using System;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel
{
    public class ReportElementSettingsId : AggregateId
    {
        #region Constructors

        public ReportElementSettingsId()
            : this(Guid.NewGuid())
        {
        }

        public ReportElementSettingsId(Guid internalId)
            : base(internalId)
        {
        }

        #endregion Constructors


        /// <summary>
        /// Created once when the type is initialized, so every use in one process shares the same
        /// random Guid.
        /// </summary>
        public static ReportElementSettingsId UniqueId = new ReportElementSettingsId();

    }
}
