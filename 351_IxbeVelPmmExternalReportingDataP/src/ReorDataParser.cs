/*
 * Builds a ReorTest from a stored Record by parsing each Reor entry with ReorMeasurementParser. It
 * attaches the referenced audiogram id, which the constructor resolves once through CommonParsers
 * from the record and the id passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Pmm.ReorModel.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using BriteMex.Plugin.Rem.Data.StateStore;
using static BriteMex.Plugin.Rem.Data.Storage;

namespace IxbeVel.Pmm.ExternalReportingDataProvider
{
    public class ReorDataParser
    {
        private readonly IDebug _debug;
        private IEnumerable<ReorMeasurement> _measurements;
        private readonly Record _source;
        private readonly DateTime? _referencedAudiogramDataId;

        public ReorDataParser(Record source, DateTime? referencedAudiogramDataId, IDebug debug)
        {
            _source = source;
            _referencedAudiogramDataId = CommonParsers.ParseReferenceAudiogram(source, referencedAudiogramDataId);
            _debug = debug;
        }

        public ReorTest ParseReorTest()
        {
            // The ??= stores the deferred query on the first call, so repeated calls share it.
            // Every enumeration still parses the entries anew.
            return new ReorTest(_referencedAudiogramDataId, _measurements ??= _source[TestType.Reor]
                .Select(x => new ReorMeasurementParser(x.Value, _debug).ParseReorMeasurement()));
        }
    }
}
