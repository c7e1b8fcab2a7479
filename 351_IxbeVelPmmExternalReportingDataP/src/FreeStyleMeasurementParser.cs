/*
 * Turns one stored free-style record into a FreeStyleMeasurement. The record's overall-gain curves
 * become level points, its probe and reference microphone dynamic curves become dynamic points,
 * and its level, mode and SII value are carried across. The parser types read from the record are
 * rebuilt as the Interface model types before being handed on.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Pmm.FreeStyleModel.Interface;
using IxbeVel.Pmm.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using static BriteMex.Plugin.Rem.Data.Storage;
using BriteMex.Plugin.Rem.Data.StateStore;

namespace IxbeVel.Pmm.ExternalReportingDataProvider
{
    public class FreeStyleMeasurementParser
    {
        private readonly IDebug _debug;
        private readonly RecordEntry _recordEntry;
        /// <summary>
        /// These cached parsers are built on the first ParseFreeStyleMeasurement call and reused
        /// afterwards. Later calls on the same instance enumerate the same parser objects instead
        /// of building new ones.
        /// </summary>
        private IEnumerable<MeasurementPoint> _curve;
        private IEnumerable<DynamicCurvePoint> _probeMicDynamicCurve;
        private IEnumerable<DynamicCurvePoint> _refMicDynamicCurve;
        private double _siiValue;

        public FreeStyleMeasurementParser(RecordEntry recordEntry, IDebug debug)
        {
            _recordEntry = recordEntry;
            _debug = debug;
        }

        public FreeStyleMeasurement ParseFreeStyleMeasurement()
        {
            // Presented level and fitting mode form the conditions. ConverFittingMode receives the
            // debug service along with the mode.
            var measurementConditions = new MeasurementConditions(_recordEntry.PresentedLevel.ToDouble(),
                _recordEntry.FittingMode.ConverFittingMode(_debug));

            // Each point's input is spl minus gain and its output is spl. For example, spl 90 with
            // gain 30 gives input 60 and output 90.
            _curve = _curve ?? (_curve = new CurveParser<MeasurementPoint>(_recordEntry.Measurement[StorageCurveType.InputOverallGain],
                _recordEntry.Measurement[StorageCurveType.OutputOverallGain],
                (f, spl, gain) => new MeasurementPoint(f, spl - gain, spl)
            ));

            // The points are copied into the Interface MeasurementPoint type, which is the one the
            // returned FreeStyleMeasurement is built from.
            var measurementsCurve = new List<Interface.MeasurementPoint>();
            foreach (var item in _curve)
            {
                measurementsCurve.Add(new Interface.MeasurementPoint(item.Frequency, item.Input, item.Output));
            }

            // The probe microphone curve is parsed from three stored curves. The reference
            // microphone curve below uses only gain and SPL.
            _probeMicDynamicCurve = _probeMicDynamicCurve ?? (_probeMicDynamicCurve =
                                    new DynamicCurveParser(_recordEntry.Measurement[StorageCurveType.ProbemicDynGain],
                                        _recordEntry.Measurement[StorageCurveType.ProbemicDynSpl],
                                        _recordEntry.Measurement[StorageCurveType.OutputDynInGain]));

            var probeCurveData = new List<Interface.DynamicCurvePoint>();
            foreach (var item in _probeMicDynamicCurve)
            {
                probeCurveData.Add(new Interface.DynamicCurvePoint(item.Frequency, item.Low, item.High, item.Peak));
            }

            _refMicDynamicCurve = _refMicDynamicCurve ?? (_refMicDynamicCurve =
                                  new DynamicCurveParser(
                                      _recordEntry.Measurement[StorageCurveType.RefmicDynGain],
                                      _recordEntry.Measurement[StorageCurveType.RefmicDynSpl]));
            
            var refMicCurveData = new List<Interface.DynamicCurvePoint>();
            foreach (var item in _refMicDynamicCurve)
            {
                refMicCurveData.Add(new Interface.DynamicCurvePoint(item.Frequency, item.Low, item.High, item.Peak));
            }

            // An SII of exactly -32767 becomes NaN. Any other value is multiplied by 100, so 0.45
            // becomes 45.
            _siiValue = _recordEntry.SII != -32767d ? _recordEntry.SII * 100d : Double.NaN;

            return new FreeStyleMeasurement(_recordEntry.ID, _recordEntry.Timestamp, measurementConditions,
                _recordEntry.UserComment, measurementsCurve, _recordEntry.MeasuredLevel, probeCurveData, refMicCurveData,
                _recordEntry.File, _siiValue);
        }
    }
}
