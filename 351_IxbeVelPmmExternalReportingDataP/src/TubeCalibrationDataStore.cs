/*
 * Converts a tube calibration record into a TubeCalibrationTest and stores it per ear side. The
 * parser reads the calibration curve point by point, copies each point into the interface
 * measurement type and wraps the points in one Measurement dated by the tube calibration date. The
 * generic store calls this parser from its data hook, and its date hook reads the same calibration
 * date directly. Unlike the other stores, these take no debug service.
 */
using System;
using System.Collections.Generic;

using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Pmm.GndTubeCalibrationDataStore.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.TubeCalibrationModel.Interface;
using static BriteMex.Plugin.Rem.Data.Storage;
using ValdaVan.Modules.Common.Logger.Interface;
using InterfaceMeasurementPoint = IxbeVel.Pmm.Interface.MeasurementPoint;

namespace IxbeVel.Pmm.ExternalReportingDataProvider
{
    /// <summary>
    /// Holds one record and its referenced audiogram id; ParseTubeCalibrationTest reads them
    /// without changing them, so repeated calls rebuild the same test from the same record.
    /// </summary>
    public class TubeCalibrationDataParser
    {
        private Record _source;
        private DateTime? _referencedAudiogramDataId;

        public TubeCalibrationDataParser(Record source, DateTime? referencedAudiogramDataId)
        {
            _source = source;
            _referencedAudiogramDataId = referencedAudiogramDataId;
        }

        public TubeCalibrationTest ParseTubeCalibrationTest()
        {
            // The same curve is passed as both of CurveParser's curve arguments, and the factory
            // builds a storage-side MeasurementPoint for each frequency, input and output triple
            // it yields.
            var curveParser = new CurveParser<MeasurementPoint>(
                _source.TubeCalibrationCurve, 
                _source.TubeCalibrationCurve, 
                (freq, input, output) => new MeasurementPoint(freq, input, output));

            // Each storage point is copied field by field into the interface MeasurementPoint
            // type, the one the Measurement takes.
            var points = new List<InterfaceMeasurementPoint>();
            foreach (var mp in curveParser)
            {
                points.Add(new InterfaceMeasurementPoint(mp.Frequency, mp.Input, mp.Output));
            }
            // The volume list always holds exactly one measurement, carrying every curve point and
            // dated by TubeCalibrationDate.
            var volume = new List<Measurement>();
            var vm = new Measurement(0, _source.TubeCalibrationDate, null, null, points, double.NaN);
            volume.Add(vm);
            // The test combines the referenced audiogram id, the single measurement and the
            // reference microphone calibration date from the record.
            return new TubeCalibrationTest(
                _referencedAudiogramDataId,
                volume,
                _source.RefMicCalibrationDate);
        }
    }

    /// <summary>
    /// Abstract base for the two ear-side tube calibration stores; it needs no debug service
    /// because the parser takes none.
    /// </summary>
    public abstract class TubeCalibrationDataStore<TModelId, TSupplierId>
        : PmmDataStorageBase<TModelId, TSupplierId, TubeCalibrationTest>, ITubeCalibrationDataStorage<TModelId>
        where TModelId : ModelIdWithEarSide, new()
        where TSupplierId : AggregateId
    {
        public TubeCalibrationDataStore(IMessenger messenger, IPmmStorageDataSupplier<TSupplierId> dataSupplier, ILogger logger)
            : base(messenger, dataSupplier, logger)
        {
        }

        /// <summary>
        /// A new parser per container, built from the record and the referenced audiogram id.
        /// </summary>
        protected override TubeCalibrationTest ExtractData(PmmDataContainer suppliedData)
        {
            var tubeCalibrationDataParser = new TubeCalibrationDataParser(suppliedData.Content, suppliedData.ReferencedAudiogramDataId);
            return tubeCalibrationDataParser.ParseTubeCalibrationTest();
        }

        protected override DateTime ExtractDateOfMeasurement(PmmDataContainer suppliedData)
        {
            // A null record gives DateTime.MinValue; otherwise the record's tube calibration date
            // is used, the same date the parser puts on the measurement.
            if (suppliedData.Content != null)
                return suppliedData.Content.TubeCalibrationDate;

            return default(DateTime);
        }
    }

    /// <summary>
    /// Pairs TubeCalibrationLId with LeftSupplierId and registers as
    /// ITubeCalibrationDataStorage&lt;TubeCalibrationLId&gt;; the right-side class mirrors this
    /// with TubeCalibrationRId.
    /// </summary>
    [RegisterType(typeof(ITubeCalibrationDataStorage<TubeCalibrationLId>))]
    public class GndTubeCalibrationLDataStore
        : TubeCalibrationDataStore<TubeCalibrationLId, LeftSupplierId>
    {
        public GndTubeCalibrationLDataStore(IMessenger messenger, IPmmStorageDataSupplier<LeftSupplierId> dataSupplier, ILogger logger)
            : base(messenger, dataSupplier, logger)
        {
        }
    }

    [RegisterType(typeof(ITubeCalibrationDataStorage<TubeCalibrationRId>))]
    public class GndTubeCalibrationRDataStore
        : TubeCalibrationDataStore<TubeCalibrationRId, RightSupplierId>
    {
        public GndTubeCalibrationRDataStore(IMessenger messenger, IPmmStorageDataSupplier<RightSupplierId> dataSupplier, ILogger logger)
            : base(messenger, dataSupplier, logger)
        {
        }
    }
}
