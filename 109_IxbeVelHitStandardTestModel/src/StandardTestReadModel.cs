/*
 * Read-only view over a StandardTestSet: each property forwards to a field of DataSet, and while
 * DataSet is null every property returns a default instead of throwing.
 */
using System;
using System.Collections.Generic;
using NorsaVel.DataModel;
using IxbeVel.Hit.StandardTestModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Hit.Interface;

namespace IxbeVel.Hit.StandardTestModel
{
    public class StandardTestReadModel<TId> : ReadModel<TId, DateTime, StandardTestSet>, IStandardTestReadModel<TId>
        where TId : AggregateId
    {
        public StandardTestReadModel(TId id)
            : base(id)
        { }

        public AttackReleaseMeasurement AttackReleaseMeasurement => SafeValue(() => DataSet.AttackReleaseMeasurement);

        public Battery Battery => SafeValue(() => DataSet.Battery);

        public CouplerType CouplerType => SafeValue(() => DataSet.CouplerType);

        public CurrentComptionMeasurement CurrentComptionMeasurement => SafeValue(() => DataSet.CurrentComptionMeasurement);

        /// <summary>
        /// With no DataSet this yields 0, since SafeValue returns default(int).
        /// </summary>
        public int DirectionalityAdaptationTime => SafeValue(() => DataSet.DirectionalityAdaptationTime);

        /// <summary>
        /// The ?. form works here because these members are reference types; it gives null when
        /// DataSet is null, matching what SafeValue would return.
        /// </summary>
        public DistortionMeasurement DistortionMeasurement => DataSet?.DistortionMeasurement;

        public double EquivalentInputNoise => SafeValue(() => DataSet.EquivalentInputNoise);

        public HearingInstrumentData HearingInstrumentData => SafeValue(() => DataSet.HearingInstrumentData);

        public string HitBoxCouplerMicSerialNumber => DataSet?.HitBoxCouplerMicSerialNumber;

        public string HitBoxSerialNumber => DataSet?.HitBoxSerialNumber;

        public IEnumerable<StandardSweepMeasurement> MeasurementCurves => DataSet?.MeasurementCurves;

        public double ReferenceTestGain => SafeValue(() => DataSet.ReferenceTestGain);

        public MeasurementPoint TeleCoilMasl => SafeValue(() => DataSet.TeleCoilMasl);

        public TestStandard TestStandard => SafeValue(() => DataSet.TestStandard);

        /// <summary>
        /// The lambda runs only when DataSet is non-null; otherwise default(T) is returned, which
        /// is null for reference types and zero for numbers.
        /// </summary>
        private T SafeValue<T>(Func<T> func)
        {
            if (DataSet == null)
                return default(T);

            return func.Invoke();
        }
    }
}
