/*
 * Builds a ReurTest from a stored Record. The referenced audiogram id is resolved once in the
 * constructor through CommonParsers, and ParseReurTest maps every Reur entry through
 * ReurMeasurementParser.ParseMeasurement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.ReurModel.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using BriteMex.Plugin.Rem.Data.StateStore;
using static BriteMex.Plugin.Rem.Data.Storage;

namespace IxbeVel.Pmm.ExternalReportingDataProvider
{
    public class ReurDataParser
    {
        private readonly IDebug _debug;
        private readonly DateTime? _referencedAudiogramDataId;
        private readonly Record _source;
        private IEnumerable<ReurMeasurement> _measurements;

        public ReurDataParser(Record source, DateTime? referencedAudiogramDataId, IDebug debug)
        {
            _source = source;
            _referencedAudiogramDataId = CommonParsers.ParseReferenceAudiogram(source, referencedAudiogramDataId);
            _debug = debug;
        }

        public ReurTest ParseReurTest()
        {
            // Only the first call assigns the query. Because it stays deferred, each enumeration
            // runs the measurement parsers again.
            return new ReurTest(_referencedAudiogramDataId, _measurements ??= _source[TestType.Reur]
                .Select(x => new ReurMeasurementParser(x.Value, _debug).ParseMeasurement()));
        }
    }
}
