/*
 * Adapts supplied tone containers into Tone models with ToneParser, taking the measurement date
 * from the container, unless a build-environment switch stands at a value other than Off.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.LanmeLia.Interface;
using IxbeVel.Audiometry.ToneModel.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    [RegisterType(typeof(IToneDataStorage))]
    public class ExternalReportingToneDataProvider :
        AudDataStorageBase<ToneId, Tone, IAudStorageDataSupplier<ToneId>>, IToneDataStorage
    {
        public ExternalReportingToneDataProvider(IMessenger messenger, IAudStorageDataSupplier<ToneId> dataSupplier, IDebug debug, ILogger logger)
            : base(messenger, dataSupplier, logger)
        {
            _debug = debug;
            // The constructor sets the switch to Off, and Off is the enum's only member, so as
            // shown the parser always runs.
            _buildEnvirontTest = BuildEnvironmentTest11.Off;
        }

        protected override Tone ExtractData(AudDataContainer suppliedData)
        {
            // Any switch value other than Off makes ExtractData return null instead of a parsed
            // Tone.
            if (_buildEnvirontTest != BuildEnvironmentTest11.Off)
            {
                return null;
            }

            return ToneParser.ParseTone(suppliedData.Content, _debug);
        }

        protected override DateTime ExtractDateOfMeasurement(AudDataContainer suppliedData)
        {
            return suppliedData.DateOfMeasurement;
        }

        private readonly IDebug _debug;
        private BuildEnvironmentTest11 _buildEnvirontTest;
    }

    enum BuildEnvironmentTest11 { Off }
}
