/*
 * Turns a stored Record into a FreeStyleTest. The constructor resolves the referenced audiogram id
 * once through CommonParsers, and ParseFreeStyleTest maps every FreeStyle entry of the record
 * through FreeStyleMeasurementParser, pairing the results with that id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Pmm.FreeStyleModel.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using BriteMex.Plugin.Rem.Data.StateStore;
using static BriteMex.Plugin.Rem.Data.Storage;

namespace IxbeVel.Pmm.ExternalReportingDataProvider
{
    public class FreeStyleDataParser
    {
        private readonly IDebug _debug;
        private IEnumerable<FreeStyleMeasurement> _measurements;
        private readonly Record _source;
        private readonly DateTime? _referencedAudiogramDataId;

        public FreeStyleDataParser(Record source, DateTime? referencedAudiogramDataId, IDebug debug)
        {
            _source = source;
            _referencedAudiogramDataId = CommonParsers.ParseReferenceAudiogram(source, referencedAudiogramDataId);
            _debug = debug;
        }

        public FreeStyleTest ParseFreeStyleTest()
        {
            // The ??= assigns the query only on the first call, and later calls reuse it. The
            // query stays deferred, so each enumeration of the measurements runs
            // FreeStyleMeasurementParser on every entry again.
            return new FreeStyleTest(_referencedAudiogramDataId, _measurements ??= _source[TestType.FreeStyle]
                .Select(x => new FreeStyleMeasurementParser(x.Value, _debug).ParseFreeStyleMeasurement()));
        }
    }
}
