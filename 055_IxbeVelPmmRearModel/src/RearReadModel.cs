/*
 * Exposes the rear test's measurements, referenced audiogram id and the AppliedReugCurve and
 * AppliedRecdCurve as read-only properties over the DataSet held by the ReadModel base.
 */
using NorsaVel.DataModel;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.RearModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System.Collections.Generic;
using System;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.Pmm.RearModel
{
    public class RearReadModel<TId> : ReadModel<TId, DateTime, RearTest>, IRearReadModel<TId>
        where TId : AggregateId
    {
        #region ===== CONSTRUCTORS =====

        public RearReadModel(TId id) : base(id)
        {
        }

        #endregion

        #region ==========  PMM DATA ACCESS ==========

        /// <summary>
        /// Falls back to an empty list when no data set is loaded, so callers can enumerate without
        /// a null check.
        /// </summary>
        public IEnumerable<RearMeasurement> Measurements => DataSet != null
            ? DataSet.Measurements
            : new List<RearMeasurement>();

        public DateTime? ReferencedAudiogramDataId => DataSet?.ReferencedAudiogramDataId;

        /// <summary>
        /// Unlike Measurements, both curve properties yield null when DataSet is null.
        /// </summary>
        public IEnumerable<MeasurementPoint> AppliedReugCurve => DataSet?.AppliedReugCurve;

        public IEnumerable<MeasurementPoint> AppliedRecdCurve => DataSet?.AppliedRecdCurve;

        #endregion
    }
}
