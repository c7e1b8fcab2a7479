/*
 * Converts one Reor record entry into a ReorMeasurement. The presented level and fitting mode
 * become the measurement conditions, the SPL and gain curves are combined into input/output
 * points, and the measured level is converted to a double.
 */
using System.Collections.Generic;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.ReorModel.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using BriteMex.Plugin.Rem.Data.StateStore;
using static BriteMex.Plugin.Rem.Data.Storage;

namespace IxbeVel.Pmm.ExternalReportingDataProvider
{
    public class ReorMeasurementParser
    {
        private IEnumerable<MeasurementPoint> _curve;
        private readonly IDebug _debug;
        private readonly RecordEntry _recordEntry;

        public ReorMeasurementParser(RecordEntry recordEntry, IDebug debug)
        {
            _recordEntry = recordEntry;
            _debug = debug;
        }

        public ReorMeasurement ParseReorMeasurement()
        {
            var conditions = new MeasurementConditions(CommonParsers.ToDouble(_recordEntry.PresentedLevel),
                CommonParsers.ConverFittingMode(_recordEntry.FittingMode, _debug));

            // Input is SPL minus gain and output is the SPL itself, so a frequency with SPL 80 and
            // gain 25 gives input 55 and output 80. The parsed curve is cached on the instance for
            // later calls.
            var curve = _curve ??= new CurveParser<MeasurementPoint>(_recordEntry.Measurement[StorageCurveType.Spl],
                _recordEntry.Measurement[StorageCurveType.Gain], (f, spl, gain) => new MeasurementPoint(f, spl - gain, spl));
            var pmmCurve = new List<Pmm.Interface.MeasurementPoint>();
            foreach (var point in curve)
            {
                pmmCurve.Add(new Pmm.Interface.MeasurementPoint(point.Frequency, point.Input, point.Output));
            }
            
            return new ReorMeasurement(_recordEntry.ID, _recordEntry.Timestamp, conditions, _recordEntry.UserComment, pmmCurve, CommonParsers.ToDouble(_recordEntry.MeasuredLevel));
        }
    }
}
