/*
 * Adapts supplied speech containers into Speech models, parsing the content with SpeechParser and
 * taking the measurement date from the container; storage and id handling come from
 * AudDataStorageBase.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.TorviLin.Interface;
using IxbeVel.Audiometry.SpeechModel.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    /// <summary>
    /// Registered with the DI container as the ISpeechDataStorage implementation.
    /// </summary>
    [RegisterType(typeof(ISpeechDataStorage))]
    public class ExternalReportingSpeechDataProvider :
        AudDataStorageBase<SpeechId, Speech, IAudStorageDataSupplier<SpeechId>>, ISpeechDataStorage
    {
        public ExternalReportingSpeechDataProvider(IMessenger messenger, IAudStorageDataSupplier<SpeechId> dataSupplier, IDebug debug, ILogger logger)
            : base(messenger, dataSupplier, logger)
        {
            _debug = debug;
        }

        protected override Speech ExtractData(AudDataContainer suppliedData)
        {
            // The parser is called with the content alone; no debug sink is passed.
            return SpeechParser.ParseSpeech(suppliedData.Content);
        }

        protected override DateTime ExtractDateOfMeasurement(AudDataContainer suppliedData)
        {
            return suppliedData.DateOfMeasurement;
        }

        private readonly IDebug _debug;
    }
}
