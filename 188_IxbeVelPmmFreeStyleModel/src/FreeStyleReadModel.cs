/*
 * Read model for a free-style test that exposes the measurements and referenced audiogram time
 * from the DataSet held by the base ReadModel, with fallbacks for when no DataSet has been set
 * yet.
 */
namespace IxbeVel.Pmm.FreeStyleModel
{
    using System.Collections.Generic;
    using NorsaVel.DataModel;
    using NorsaVel.DataModel.Interface;
    using IxbeVel.Pmm.FreeStyleModel.Interface;
    using IxbeVel.Pmm.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    public class FreeStyleReadModel<TId> :
        ReadModel<TId, System.DateTime, FreeStyleTest>, IFreeStyleReadModel<TId> where TId : AggregateId
    {
        public FreeStyleReadModel(TId id) : base(id)
        {
        }

        public IEnumerable<FreeStyleMeasurement> Measurements
        {
            get
            {
                // With no DataSet an empty list comes back, so callers can enumerate the result
                // without a null check.
                if (DataSet == null)
                {
                    return new List<FreeStyleMeasurement>();
                }
                return DataSet.Measurements;
            }
        }

        public System.DateTime? ReferencedAudiogramDataId {
            get {
                // Unlike Measurements, a missing DataSet yields null here, so callers must treat
                // null as no referenced audiogram.
                if (DataSet == null)
                {
                    return null;
                }
                return DataSet.ReferencedAudiogramDataId;
            }
        }
    }
}
