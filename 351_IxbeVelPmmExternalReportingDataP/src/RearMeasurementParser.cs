/*
 * Builds a RearMeasurement from one stored record entry. Each stored curve series is parsed,
 * copied into the interface point types and passed to the RearMeasurement constructor along with
 * the record's levels, comment, stimulus file, SII score and rule name. The parsed curves and the
 * fitting rule are cached in fields that ParseRearMeasurement and the public properties share.
 * Whichever runs first creates a parser and later calls reuse it, so the properties can be read
 * before or after parsing.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.RearModel.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using BriteMex.Plugin.Rem.Data.Configuration;
using static BriteMex.Plugin.Rem.Data.Storage;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;

namespace IxbeVel.Pmm.ExternalReportingDataProvider
{
    using RearMeasurement = IxbeVel.Pmm.RearModel.Interface.RearMeasurement;

    internal class RearMeasurementParser
    {
        private IEnumerable<TargetCurvePoint> _agTargetCurve;
        private IEnumerable<TargetCurvePoint> _arTargetCurve;
        /// <summary>
        /// Holds the cached parser object itself, not a copied list, so each loop over it
        /// enumerates the parser again.
        /// </summary>
        private IEnumerable<MeasurementPoint> _curve;
        private IDebug _debug;
        private FittingRuleSetting _fittingRuleSetting;
        private IEnumerable<TargetCurvePoint> _igTargetCurve;
        private IEnumerable<DynamicCurvePoint> _probeMicDynamicCurve;
        private RecordEntry _recordEntry;
        private IEnumerable<DynamicCurvePoint> _refMicDynamicCurve;
        private IEnumerable<MeasurementPoint> _reirCurve;
        /// <summary>
        /// Set before the fitting details are fetched, so the fetch is tried at most once even when
        /// it yields no setting.
        /// </summary>
        private bool _hasFetchedFittingDetails;
        /// <summary>
        /// Keeps the SII score from the most recent ParseRearMeasurement call; the SiiValue
        /// property computes its value again instead of reading this.
        /// </summary>
        private double siiValue;

        public RearMeasurementParser(RecordEntry recordEntry, IDebug debug)
        {
            _recordEntry = recordEntry;
            _debug = debug;
        }

        public RearMeasurement ParseRearMeasurement()
        {
            // The fitting mode is converted with the debug sink, and the presented level becomes
            // the stimulus level of the conditions.
            var measurementConditions = new MeasurementConditions(_recordEntry.PresentedLevel.ToDouble(), _recordEntry.FittingMode.ConverFittingMode(_debug));

            // The factory stores the second argument minus the third as input and the second as
            // output. With spl 80 and gain 20 the point gets input 60 and output 80.
            _curve = _curve ??
                     new CurveParser<MeasurementPoint>(_recordEntry.Measurement[StorageCurveType.Probe2RefMic],
                         _recordEntry.Measurement[StorageCurveType.ProbeInputLevel],
                         (f, spl, gain) => new MeasurementPoint(f, spl - gain, spl));

            // The parser's points are copied into the interface MeasurementPoint type that the
            // RearMeasurement constructor takes, keeping frequency, input and output.
            var curve = new List<IxbeVel.Pmm.Interface.MeasurementPoint>();

            foreach (var item in _curve)
            {
                curve.Add(new IxbeVel.Pmm.Interface.MeasurementPoint(item.Frequency, item.Input, item.Output));
            }

            // Uses the same caching rule as the IgTargetCurve property, so either one may create
            // the parser first.
            _igTargetCurve = _igTargetCurve ?? new TargetCurveParser(_recordEntry.Measurement[StorageCurveType.IgTarget]);

            var igTargetCurve = new List<IxbeVel.Pmm.RearModel.Interface.TargetCurvePoint>();

            foreach (var item in _igTargetCurve)
            {
                igTargetCurve.Add(new IxbeVel.Pmm.RearModel.Interface.TargetCurvePoint(item.TargetFreq, item.TargetValue));
            }

            // The probe mic curve is built from three series: low, high and peak.
            _probeMicDynamicCurve = _probeMicDynamicCurve ??
                                    new DynamicCurveParser(_recordEntry.Measurement[StorageCurveType.LowProbeMic],
                                        _recordEntry.Measurement[StorageCurveType.HighProbeMic],
                                        _recordEntry.Measurement[StorageCurveType.PeakProbeMic]);

            var probeMicDynamicCurves = new List<IxbeVel.Pmm.Interface.DynamicCurvePoint>();

            foreach (var item in _probeMicDynamicCurve)
            {
                probeMicDynamicCurves.Add(new IxbeVel.Pmm.Interface.DynamicCurvePoint(item.Frequency, item.Low, item.High, item.Peak));
            }

            // Only the low and peak series are passed here, unlike the three series used for the
            // probe mic curve.
            _refMicDynamicCurve = _refMicDynamicCurve ??
                                  new DynamicCurveParser(_recordEntry.Measurement[StorageCurveType.LowRefMic],
                                      _recordEntry.Measurement[StorageCurveType.PeakRefMic]);

            var refMicDynamicCurves = new List<IxbeVel.Pmm.Interface.DynamicCurvePoint>();

            foreach (var item in _refMicDynamicCurve)
            {
                refMicDynamicCurves.Add(new IxbeVel.Pmm.Interface.DynamicCurvePoint(item.Frequency, item.Low, item.High, item.Peak));
            }

            // The AR and AG targets are parsed the same way as the IG target, each from its own
            // stored series.
            _arTargetCurve = _arTargetCurve ?? new TargetCurveParser(_recordEntry.Measurement[StorageCurveType.ArTarget]);

            var arTargetCurve = new List<IxbeVel.Pmm.RearModel.Interface.TargetCurvePoint>();

            foreach (var item in _arTargetCurve)
            {
                arTargetCurve.Add(new IxbeVel.Pmm.RearModel.Interface.TargetCurvePoint(item.TargetFreq, item.TargetValue));
            }

            _agTargetCurve = _agTargetCurve ?? new TargetCurveParser(_recordEntry.Measurement[StorageCurveType.AgTarget]);

            var agTargetCurve = new List<IxbeVel.Pmm.RearModel.Interface.TargetCurvePoint>();

            foreach (var item in _agTargetCurve)
            {
                agTargetCurve.Add(new IxbeVel.Pmm.RearModel.Interface.TargetCurvePoint(item.TargetFreq, item.TargetValue));
            }

            // Each REIR value becomes the output of a point with input fixed at 0.
            _reirCurve = _reirCurve ??
                         new CurveParser<MeasurementPoint>(_recordEntry.Measurement[StorageCurveType.Reir],
                             (f, reig) => new MeasurementPoint(f, 0, reig));

            var rearCurve = new List<IxbeVel.Pmm.Interface.MeasurementPoint>();

            foreach (var item in _reirCurve)
            {
                rearCurve.Add(new IxbeVel.Pmm.Interface.MeasurementPoint(item.Frequency, item.Input, item.Output));
            }

            // -32767 marks a missing SII, which is reported as NaN instead of being scaled.
            if (_recordEntry.SII == -32767d)
            {
                siiValue = Double.NaN;
            }
            else
            {
                // The stored SII is multiplied by 100, so 0.45 is reported as 45.
                siiValue = _recordEntry.SII * 100;
            }

            // Reading the FittingRuleSetting property inside this call triggers the one-time fetch
            // of the fitting details if no earlier read has done it.
            var rearMeasurement = new RearMeasurement(_recordEntry.ID,
                _recordEntry.Timestamp,
                measurementConditions,
                _recordEntry.UserComment,
                curve,
                _recordEntry.MeasuredLevel.ToDouble(),
                rearCurve,
                FittingRuleSetting,
                igTargetCurve,
                arTargetCurve,
                agTargetCurve,
                probeMicDynamicCurves,
                refMicDynamicCurves,
                _recordEntry.File,
                siiValue,
                _recordEntry.FittingDetailsPublic.RuleName);

            return rearMeasurement;
        }

        public FittingRuleSetting FittingRuleSetting
        {
            get
            {
                // The setting is looked up only when nothing is cached and no fetch has been tried
                // yet; after a fetch that returned null, this keeps returning null.
                if (_fittingRuleSetting == null && !_hasFetchedFittingDetails)
                {
                    _hasFetchedFittingDetails = true;
                    // Fitting details are read from the record entry. When they are null, no
                    // parser runs and the field stays null.
                    FittingDetailsSettings fittingDetailsSettings = DataHandler.GetFittingDetailsFromRecordEntry(_recordEntry);

                    if (fittingDetailsSettings != null)
                    {
                        _fittingRuleSetting = new FittingRuleParser(fittingDetailsSettings, _debug).ParseFittingRuleSetting();
                    }
                }

                return _fittingRuleSetting;
            }
        }

        public IEnumerable<TargetCurvePoint> IgTargetCurve
        {
            get
            {
                // The assignment inside the null-coalescing expression caches the parser on the
                // first read and returns the same object afterwards.
                return _igTargetCurve ?? (_igTargetCurve = new TargetCurveParser(_recordEntry.Measurement[StorageCurveType.IgTarget]));
            }
        }

        public double MeasuredSignalLevel
        {
            get
            {
                // Reads the level directly on every call without caching, just as
                // ParseRearMeasurement does.
                return _recordEntry.MeasuredLevel.ToDouble();
            }
        }

        /// <summary>
        /// Probe mic curve from low, high and peak series, cached once parsed.
        /// </summary>
        public IEnumerable<DynamicCurvePoint> ProbeMicDynamicCurve
        {
            get
            {
                return _probeMicDynamicCurve ??
                       (_probeMicDynamicCurve = new DynamicCurveParser(_recordEntry.Measurement[StorageCurveType.LowProbeMic],
                           _recordEntry.Measurement[StorageCurveType.HighProbeMic],
                           _recordEntry.Measurement[StorageCurveType.PeakProbeMic]));
            }
        }

        public IEnumerable<DynamicCurvePoint> RefMicDynamicCurve
        {
            get
            {
                // Shares its cached field with ParseRearMeasurement and is built from the low and
                // peak reference mic series only.
                return _refMicDynamicCurve ??
                       (_refMicDynamicCurve = new DynamicCurveParser(_recordEntry.Measurement[StorageCurveType.LowRefMic],
                           _recordEntry.Measurement[StorageCurveType.PeakRefMic]));
            }
        }

        public IEnumerable<MeasurementPoint> ReirCurve
        {
            get
            {
                // Uses the same factory as ParseRearMeasurement: input 0, output taken from the
                // stored value.
                return _reirCurve ??
                       (_reirCurve = new CurveParser<MeasurementPoint>(_recordEntry.Measurement[StorageCurveType.Reir],
                           (f, reig) => new MeasurementPoint(f, 0, reig)));
            }
        }

        public string RuleName
        {
            get
            {
                // Reads the public fitting details of the record directly; this does not depend on
                // the fitting rule fetch above.
                return _recordEntry.FittingDetailsPublic.RuleName;
            }
        }

        public DateTime? TimeOfMeasurement
        {
            get
            {
                return _recordEntry.Timestamp;
            }
        }

        public double SiiValue
        {
            get
            {
                // Same rule as in ParseRearMeasurement: the -32767 sentinel gives NaN and any
                // other value is scaled by 100. This property neither reads nor writes the
                // siiValue field.
                if (_recordEntry.SII == -32767d)
                {
                    return Double.NaN;
                }

                return _recordEntry.SII * 100;
            }
        }

        public string StimulusFile
        {
            get
            {
                return _recordEntry.File;
            }
        }
    }
}
