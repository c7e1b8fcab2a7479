/*
 * Converts one Reur record entry into a ReurMeasurement. The conditions, input/output curve and
 * measured level are handled as in the Reor parser, and a probe-microphone dynamic curve is added,
 * built from separate low, high and peak SPL curves. Both parsed curves are cached on the
 * instance, so repeated calls reuse them.
 */
using System.Collections.Generic;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.ReurModel.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using BriteMex.Plugin.Rem.Data.StateStore;
using static BriteMex.Plugin.Rem.Data.Storage;

namespace IxbeVel.Pmm.ExternalReportingDataProvider
{
    public class ReurMeasurementParser
    {
        private IEnumerable<MeasurementPoint> _curve;
        private readonly IDebug _debug;
        private IEnumerable<DynamicCurvePoint> _probeMicDynamicCurve;
        private readonly RecordEntry _recordEntry;

        public ReurMeasurementParser(RecordEntry recordEntry, IDebug debug)
        {
            _recordEntry = recordEntry;
            _debug = debug;
        }

        public ReurMeasurement ParseMeasurement()
        {
            var conditions = new MeasurementConditions(CommonParsers.ToDouble(_recordEntry.PresentedLevel), CommonParsers.ConverFittingMode(_recordEntry.FittingMode, _debug));
            
            // Each point's input is SPL minus gain and its output is SPL, so SPL 72 with gain 20
            // gives input 52 and output 72.
            var curve = _curve ??= new CurveParser<MeasurementPoint>(_recordEntry.Measurement[StorageCurveType.Spl],
                _recordEntry.Measurement[StorageCurveType.Gain], (f, spl, gain) => new MeasurementPoint(f, spl - gain, spl));
            var pmmCurve = new List<Pmm.Interface.MeasurementPoint>();   
            foreach (var point in curve)
            {
                pmmCurve.Add(new Pmm.Interface.MeasurementPoint(point.Frequency, point.Input, point.Output));
            }
            
            // The three curves are read by their storage keys for low, high and peak data.
            // DynamicCurveParser combines them into points that carry all three values together
            // with the frequency.
            var probeMicCurve = _probeMicDynamicCurve ??= new DynamicCurveParser(_recordEntry.Measurement[StorageCurveType.ProbeMicDynamicCurveScreenLowSplData],
                _recordEntry.Measurement[StorageCurveType.ProbeMicDynamicCurveScreenHighSplData],
                _recordEntry.Measurement[StorageCurveType.ProbeMicDynamicCurveScreenPeakSplData]);
            var pmmProbeMicCurve = new List<Pmm.Interface.DynamicCurvePoint>();
            foreach (var point in probeMicCurve)
            {
                // Each point is copied field by field into the Pmm.Interface point type that
                // ReurMeasurement takes.
                pmmProbeMicCurve.Add(new Pmm.Interface.DynamicCurvePoint(point.Frequency, point.Low, point.High, point.Peak));
            }
            
            return new ReurMeasurement(_recordEntry.ID, _recordEntry.Timestamp, conditions, _recordEntry.UserComment, pmmCurve, CommonParsers.ToDouble(_recordEntry.MeasuredLevel), pmmProbeMicCurve);
        }
    }
}
