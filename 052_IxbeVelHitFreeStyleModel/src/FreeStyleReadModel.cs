/*
 * Read-side view of one FreeStyleTestSet held by the ReadModel base as DataSet. Each property
 * reads one field of that data set and returns null or default instead of throwing while no data
 * set is present. String and collection properties use the null-conditional operator, and the
 * others go through SafeValue.
 */
using NorsaVel.DataModel;
using IxbeVel.Hit.FreeStyleModel.Interface;
using IxbeVel.Hit.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;
using System.Collections.Generic;

namespace IxbeVel.Hit.FreeStyleModel
{
    /// <inheritdoc />
    public class FreeStyleReadModel<TId>
        : ReadModel<TId, DateTime, FreeStyleTestSet>
        , IFreeStyleReadModel<TId>
        where TId : AggregateId
    {
        public FreeStyleReadModel(TId id)
            : base(id)
        {
        }

        /// <inheritdoc />
        public IEnumerable<FreeStyleTest> Measurements
        {
            // Yields null, not an empty sequence, while DataSet is null.
            get { return base.DataSet?.Measurements; }
        }

        /// <inheritdoc />
        public HearingInstrumentData HearingInstrumentData
        {
            // Goes through SafeValue, so a missing DataSet gives default(HearingInstrumentData)
            // rather than a NullReferenceException inside the lambda.
            get { return SafeValue<HearingInstrumentData>(() => base.DataSet.HearingInstrumentData); }
        }

        /// <inheritdoc />
        public string HitBoxCouplerMicSerialNumber
        {
            get { return base.DataSet?.HitBoxCouplerMicSerialNumber; }
        }

        /// <inheritdoc />
        public string HitBoxSerialNumber
        {
            get { return base.DataSet?.HitBoxSerialNumber; }
        }

        /// <inheritdoc />
        public Battery Battery
        {
            get { return SafeValue<Battery>(() => base.DataSet.Battery); }
        }

        /// <inheritdoc />
        public CouplerType CouplerType
        {
            get { return SafeValue<CouplerType>(() => base.DataSet.CouplerType); }
        }

        /// <summary>
        /// Checks DataSet for null first and only then runs func, which reads DataSet again; with
        /// no data set the result is default(T), null for a reference type and the zero value for a
        /// value type.
        /// </summary>
        private T SafeValue<T>(Func<T> func)
        {
            if (base.DataSet == null)
                return default(T);

            return func();
        }
    }
}
