/*
 * Builds a RearTest from a stored Record. Every REAR entry in the record is parsed into a
 * RearMeasurement, the applied RECD and REUG curves become points with zero input, and the
 * reference audiogram id is resolved when the parser is constructed. Results are cached on the
 * instance, so repeated calls reuse the same parsers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.RearModel.Interface;
using static BriteMex.Plugin.Rem.Data.Storage;
using BriteMex.Plugin.Rem.Data.StateStore;

namespace IxbeVel.Pmm.ExternalReportingDataProvider
{
    public class RearDataParser
    {
        private readonly Record _source;
        private readonly DateTime? _referencedAudiogramDataId;
        private readonly IDebug _debug;

        private IEnumerable<MeasurementPoint> _appliedRecdCurve;
        private IEnumerable<MeasurementPoint> _appliedReugCurve;
        private IEnumerable<RearMeasurement> _measurements;

        public RearDataParser(Record source, DateTime? referencedAudiogramDataId, IDebug debug)
        {
            _source = source;
            // The audiogram id is worked out once, from both the record and the id passed in.
            _referencedAudiogramDataId = CommonParsers.ParseReferenceAudiogram(source, referencedAudiogramDataId);
            _debug = debug;
        }

        public RearTest ParseRearTest()
        {
            // Select is deferred, so each entry is parsed only when the RearTest's consumer
            // enumerates the measurements. It is parsed again on every further enumeration.
            _measurements = _measurements ?? (_measurements = _source[TestType.Rear].Select(x => new RearMeasurementParser(x.Value, _debug).ParseRearMeasurement()));

            // Applied curves carry only an output value, so each point's input is fixed at 0. For
            // example, a value of 12 at 1000 Hz becomes the point (1000, 0, 12).
            _appliedRecdCurve = _appliedRecdCurve ?? (_appliedRecdCurve =
                                    new CurveParser<MeasurementPoint>(_source.AppliedRecdCurve,
                                        (f, output) => new MeasurementPoint(f, 0, output))
            );

            var appliedRecdCurveData = new List<Interface.MeasurementPoint>();
            foreach (var item in _appliedRecdCurve)
            {
                appliedRecdCurveData.Add(new Interface.MeasurementPoint(item.Frequency, item.Input, item.Output));
            }

            _appliedReugCurve = _appliedReugCurve ?? (_appliedReugCurve =
                                    new CurveParser<MeasurementPoint>(_source.AppliedReugCurve,
                                        (f, output) => new MeasurementPoint(f, 0, output)));

            var appliedReugCurveData = new List<Interface.MeasurementPoint>();
            foreach (var item in _appliedReugCurve)
            {
                appliedReugCurveData.Add(new Interface.MeasurementPoint(item.Frequency, item.Input, item.Output));
            }

            // RearTest takes the REUG data before the RECD data, the reverse of the order they are
            // built in above.
            return new RearTest(_referencedAudiogramDataId, _measurements, appliedReugCurveData, appliedRecdCurveData);
        }
    }
}
