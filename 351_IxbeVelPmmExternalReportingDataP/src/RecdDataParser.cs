/*
 * Builds a RecdTest from a stored record. The constructor takes the real-ear entry (key 0) and the
 * coupler entry (key 1) from the RecdTest test type. ParseRecdTest then joins their SPL curves
 * point by point into one RecdMeasurement, together with the coupler type and date read from the
 * record. The joined curve is built once, lazily, and only when both curves are detected with the
 * same R21 status. Otherwise _debug.Fail is called and the point list stays empty. Helper mappings
 * turn source coupler type, adapter and earpiece enums into the reporting ones.
 */
using IxbeVel.Pmm.RecdModel.Interface;
using System;
using System.Collections.Generic;
using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Data.RemHit.Rem200_4;
using BriteMex.Modules.FftCurve.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using static BriteMex.Plugin.Rem.Data.Storage;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.Utility;

namespace IxbeVel.Pmm.ExternalReportingDataProvider
{
    public class RecdDataParser
    {
        private RecordEntry _couplerData;

        private readonly IDebug _debug;

        private RecordEntry _realEarData;

        private readonly DateTime? _referencedAudiogramDataId;

        private Record _source;

        private bool _hasFetchedCurve;

        private IEnumerable<RecdMeasurementPointHelper> _curve;

        public RecdDataParser(Record source, DateTime? referencedAudiogramDataId, IDebug debug)
        {
            _source = source;
            // TryGetValue leaves the field null when the key is absent, so either entry may be
            // missing. Later code handles that with null-conditional access.
            _source[TestType.RecdTest].TryGetValue(1, out _couplerData);
            _source[TestType.RecdTest].TryGetValue(0, out _realEarData);
            _referencedAudiogramDataId = CommonParsers.ParseReferenceAudiogram(source, referencedAudiogramDataId);
            _debug = debug;
        }

        public RecdTest ParseRecdTest()
        {
            DateTime? recdCouplerDate = ((_source != null) ? new DateTime?(_source.CouplerCurveMeasurementDate) : null);
            IEnumerable<RecdMeasurementPointHelper> curve = GetCurve();
            var recdMeasurementPoints = new List<RecdMeasurementPoint>();
            // A null curve, left after a resolution mismatch, yields an empty point list rather
            // than an exception.
            foreach (var item in curve ?? new List<RecdMeasurementPointHelper>())
            {
                recdMeasurementPoints.Add(new RecdMeasurementPoint(item.Frequency, item.CouplerValue, item.RealEarValue));
            }
            // The measurement id is always 0. Without a real-ear entry, the timestamp and comment
            // are null and the measured level is NaN.
            var recdMeasurement = new RecdMeasurement(0, _realEarData?.Timestamp, recdMeasurementPoints, _realEarData == null ? double.NaN : CommonParsers.ToDouble(_realEarData.MeasuredLevel), _realEarData?.UserComment);
            return new RecdTest(_referencedAudiogramDataId, ParseCouplerType(_source.CouplerCurveCouplerType), recdCouplerDate, new List<RecdMeasurement> { recdMeasurement });
        }

        /// <summary>
        /// Maps the record's coupler adapter each time it is read. Nothing is cached.
        /// </summary>
        public CouplerAdapter RecdCouplerAdapter => ParseCouplerAdapter(_source.CouplerCurveCouplerAdapter);

        private IEnumerable<RecdMeasurementPointHelper> GetCurve()
        {
            // _hasFetchedCurve makes the build run only once, even when _curve stays null after a
            // mismatch. This stops _debug.Fail being repeated on later calls.
            if (_curve == null && !_hasFetchedCurve)
            {
                _hasFetchedCurve = true;
                Curve realEearMeasurement = _realEarData?.Measurement[StorageCurveType.ArrayResult_SPL];
                Curve couplerMeasurement = _couplerData?.Measurement[StorageCurveType.ArrayResult_SPL];
                var realEarR21 = DetectCurveType.IsCurveR21(realEearMeasurement);
                var couplerR21 = DetectCurveType.IsCurveR21(couplerMeasurement);
                // The coupler curve is passed as curve1 and the real-ear curve as curve2. So the
                // factory gets the coupler value second and the real-ear value third, and the
                // frequency table follows the coupler curve's resolution.
                if(realEarR21 == couplerR21)
                    _curve = new CurveParser<RecdMeasurementPointHelper>(_couplerData?.Measurement[StorageCurveType.ArrayResult_SPL], _realEarData?.Measurement[StorageCurveType.ArrayResult_SPL], (f, couplerValue, realEarValue) => new RecdMeasurementPointHelper(f, couplerValue, realEarValue));
                else
                    _debug.Fail("Real ear and coupler does not have same resolution");
            }
            return _curve;
        }

        private RecdCouplerType ParseCouplerType(TCouplerType couplerCurveCouplerType)
        {
            // _nr maps directly, and each listed coupler type maps one to one. Any other value
            // falls through the switch to _debug.Fail and then returns _nr.
            if (couplerCurveCouplerType != BriteMex.Data.RemHit.RemHit200.TCouplerType._nr)
            {
                switch (couplerCurveCouplerType)
                {
                    case BriteMex.Data.RemHit.RemHit200.TCouplerType._2AC:
                        return RecdCouplerType._2AC;
                    case BriteMex.Data.RemHit.RemHit200.TCouplerType._2BA:
                        return RecdCouplerType._2BA;
                    case BriteMex.Data.RemHit.RemHit200.TCouplerType._2CA:
                        return RecdCouplerType._2CA;
                    case BriteMex.Data.RemHit.RemHit200.TCouplerType._2C:
                        return RecdCouplerType._2C;
                    case BriteMex.Data.RemHit.RemHit200.TCouplerType._2CC:
                        return RecdCouplerType._2CC;
                    case BriteMex.Data.RemHit.RemHit200.TCouplerType._2CM:
                        return RecdCouplerType._2CM;
                    case BriteMex.Data.RemHit.RemHit200.TCouplerType._kb_50b_10_16:
                        return RecdCouplerType._kb_50b_10_16;
                    case BriteMex.Data.RemHit.RemHit200.TCouplerType._kb_50b_10_16_tube:
                        return RecdCouplerType._kb_50b_10_16_tube;
                    case BriteMex.Data.RemHit.RemHit200.TCouplerType._kb_50b_8_11:
                        return RecdCouplerType._kb_50b_8_11;
                }
            }
            else
            {
                return RecdCouplerType._nr;
            }

            _debug.Fail("Unexpected coupler type");
            return RecdCouplerType._nr;
        }

        /// <summary>
        /// Unlisted adapters map to default(CouplerAdapter).
        /// </summary>
        private CouplerAdapter ParseCouplerAdapter(TCouplerAdapter couplerAdapter) => couplerAdapter switch
        {
            TCouplerAdapter._WP => CouplerAdapter._WP,
            TCouplerAdapter._IS => CouplerAdapter._IS,
            TCouplerAdapter._DS => CouplerAdapter._DS,
            _ => default(CouplerAdapter),
        };

        /// <summary>
        /// TEarpiece._one_13 maps to Earpiece._1_13, and any unlisted earpiece maps to _any.
        /// </summary>
        private Earpiece ParseRecdEarpiece(TEarpiece earpiece) => earpiece switch
        {
            TEarpiece._any => Earpiece._any,
            TEarpiece._Cerumshield => Earpiece._Cerumshield,
            TEarpiece._one_13 => Earpiece._1_13,
            _ => Earpiece._any,
        };
    }
}
