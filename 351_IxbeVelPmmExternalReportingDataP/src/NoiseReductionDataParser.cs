/*
 * Turns stored noise-reduction test records into NoiseReductionTest reporting objects. An abstract
 * data store has left-ear and right-ear subclasses registered for dependency injection. It hands
 * supplied content to NoiseReductionDataParser, which maps every entry under TestType.AphaTest to
 * a measurement through NoiseReductionMeasurementParser. Each measurement gets conditions built
 * from the presented level and fitting mode, a probe-mic dynamic curve, and an input/output curve
 * built from SPL and actual gain. All of these are copied into IxbeVel.Pmm.Interface types. The
 * store's measurement date is the newest AphaTest timestamp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.GndNoiseReductionDataStore.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.NoiseReductionModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using static BriteMex.Plugin.Rem.Data.Storage;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Modules.FftCurve.Interface;

namespace IxbeVel.Pmm.ExternalReportingDataProvider
{

    /// <summary>
    /// Overrides the data and date extraction members of PmmDataStorageBase. The two ear variants
    /// differ only in their id and supplier type arguments.
    /// </summary>
    public abstract class NoiseReductionDataStore<TModelId, TSupplierId> : PmmDataStorageBase<TModelId, TSupplierId, NoiseReductionTest>, INoiseReductionDataStorage<TModelId> where TModelId : ModelIdWithEarSide, new() where TSupplierId : AggregateId
    {
        private readonly IDebug _debug;

        public NoiseReductionDataStore(IMessenger messenger, IPmmStorageDataSupplier<TSupplierId> dataSupplier, IDebug debug, ILogger logger) :
            base(messenger, dataSupplier, logger)
        {
            _debug = debug;
        }

        protected override NoiseReductionTest ExtractData(PmmDataContainer suppliedData)
        {
            // A new parser is built on every call. The supplied ReferencedAudiogramDataId is used
            // only when the record itself holds no referenced audiogram.
            return new NoiseReductionDataParser(suppliedData.Content, suppliedData.ReferencedAudiogramDataId, _debug).ParseNoiseReductionTest();
        }

        protected override DateTime ExtractDateOfMeasurement(PmmDataContainer suppliedData)
        {
            // Picks the entry with the latest Timestamp. With no AphaTest entries, or a null entry
            // value, the result is default(DateTime).
            if (suppliedData.Content[TestType.AphaTest].Any())
            {
                var matchingMeasurement = suppliedData.Content[TestType.AphaTest].OrderByDescending<KeyValuePair<int, RecordEntry>, DateTime>((Func<KeyValuePair<int, RecordEntry>, DateTime>)(x => x.Value.Timestamp)).FirstOrDefault<KeyValuePair<int, RecordEntry>>();
                if (matchingMeasurement.Value != null)
                {
                    return matchingMeasurement.Value.Timestamp;
                }
            }
            return default(DateTime);
        }
    }

    /// <summary>
    /// Registers this store for left-ear model ids. The right-ear class below mirrors it.
    /// </summary>
    [RegisterTypeAttribute(typeof(INoiseReductionDataStorage<NoiseReductionLId>))]
    public class GndNoiseReductionLDataStore : NoiseReductionDataStore<NoiseReductionLId, LeftSupplierId>
    {
        public GndNoiseReductionLDataStore(IMessenger messenger, IPmmStorageDataSupplier<LeftSupplierId> dataSupplier, IDebug debug, ILogger logger)
            : base(messenger, dataSupplier, debug, logger)
        {
        }
    }
    [RegisterTypeAttribute(typeof(INoiseReductionDataStorage<NoiseReductionRId>))]
    public class GndNoiseReductionRDataStore : NoiseReductionDataStore<NoiseReductionRId, RightSupplierId>
    {
        public GndNoiseReductionRDataStore(IMessenger messenger, IPmmStorageDataSupplier<RightSupplierId> dataSupplier, IDebug debug, ILogger logger)
            : base(messenger, dataSupplier, debug, logger)
        {
        }
    }
    public class NoiseReductionDataParser
    {
        private readonly IDebug _debug;
        /// <summary>
        /// Holds the deferred Select query, not its results. Each enumeration of the returned
        /// measurements runs new measurement parsers again.
        /// </summary>
        private IEnumerable<NoiseReductionMeasurement> _measurements;

        private readonly DateTime? _referencedAudiogramDataId;

        private readonly Record _source;

        /// <summary>
        /// The fallback audiogram date is resolved once, here, so every parse of this instance
        /// returns the same id.
        /// </summary>
        public NoiseReductionDataParser(Record source, DateTime? referencedAudiogramDataId, IDebug debug)
        {
            _source = source;
            _referencedAudiogramDataId = CommonParsers.ParseReferenceAudiogram(source, referencedAudiogramDataId);
            _debug = debug;
        }
        public NoiseReductionTest ParseNoiseReductionTest()
        {
            return new NoiseReductionTest
            (
                referencedAudiogramDataId: _referencedAudiogramDataId,
                measurements: _measurements ?? (_measurements = _source[TestType.AphaTest].Select(x => new NoiseReductionMeasurementParser(x.Value, _debug).ParseNoiseReductionMeasurement()))
            );
        }
    }
    /// <summary>
    /// Converts one RecordEntry into a NoiseReductionMeasurement. The two curve fields keep their
    /// first parsed result, so later calls on the same instance reuse them.
    /// </summary>
    public class NoiseReductionMeasurementParser
    {
        private IEnumerable<MeasurementPoint> _curve;
        private readonly IDebug _debug;
        private IEnumerable<DynamicCurvePoint> _probeMicDynamicCurve;

        private readonly RecordEntry _recordEntry;

        public NoiseReductionMeasurementParser(RecordEntry recordEntry, IDebug debug)
        {
            _recordEntry = recordEntry;
            _debug = debug;
        }

        public NoiseReductionMeasurement ParseNoiseReductionMeasurement()
        {
            // A presented level equal to the marker becomes NaN. An unknown fitting mode is
            // reported through _debug and falls back to the default mode.
            var measurementConditions = new MeasurementConditions(CommonParsers.ToDouble(_recordEntry.PresentedLevel), CommonParsers.ConverFittingMode(_recordEntry.FittingMode, _debug));
            // The three probe-mic curves are combined by DynamicCurveParser. Its result is stored,
            // so it is parsed only on the first call.
            _probeMicDynamicCurve = _probeMicDynamicCurve ?? (_probeMicDynamicCurve = new DynamicCurveParser(_recordEntry.Measurement[StorageCurveType.ProbeMic_LE], _recordEntry.Measurement[StorageCurveType.ProbeMic_RE], _recordEntry.Measurement[StorageCurveType.ProbeMic_TRC]));
            // Points are copied into the interface's DynamicCurvePoint type, keeping frequency,
            // low, high and peak.
            var pmmDynamicCurve = new List<IxbeVel.Pmm.Interface.DynamicCurvePoint>();
            foreach (var item in _probeMicDynamicCurve)
            {
                pmmDynamicCurve.Add(new IxbeVel.Pmm.Interface.DynamicCurvePoint
                (
                    frequency: item.Frequency,
                    low: item.Low,
                    high: item.High,
                    peak: item.Peak
                ));
            }
            // SPL is passed as curve1 and actual gain as curve2, so both must share resolution and
            // length. Input is SPL minus gain, and output is the SPL itself. For example, raw SPL
            // 900 and gain 200 give input 700 and output 900.
            IEnumerable<MeasurementPoint> curve = _curve ?? (_curve = new CurveParser<MeasurementPoint>(_recordEntry.Measurement[StorageCurveType.ArrayResult_SPL], _recordEntry.Measurement[StorageCurveType.ActualGain], (f, spl, gain) => new MeasurementPoint(f, spl - gain, spl)));
            var pmmMeasurement = new List<IxbeVel.Pmm.Interface.MeasurementPoint>();
            foreach (var item in curve)
            {
                pmmMeasurement.Add(new IxbeVel.Pmm.Interface.MeasurementPoint
                (
                    frequency: item.Frequency,
                    input: item.Input,
                    output: item.Output
                ));
            }
            var pmmData = new NoiseReductionMeasurement
            (
                curveId: _recordEntry.ID,
                timeOfMeasurement: _recordEntry.Timestamp,
                conditions: measurementConditions,
                comment: _recordEntry.UserComment,
                curve: pmmMeasurement,
                measuredSignalLevel: CommonParsers.ToDouble(_recordEntry.MeasuredLevel)
            );
            return pmmData;
        }
    }
}
