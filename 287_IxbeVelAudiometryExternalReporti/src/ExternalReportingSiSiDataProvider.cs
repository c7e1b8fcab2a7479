/*
 * Adapts supplied SiSi containers into SiSiTest models, parsing the content with SiSiParser and
 * taking the measurement date from the container; storage and id handling come from
 * AudDataStorageBase.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.GndSiSiDataStore.Interface;
using IxbeVel.Audiometry.SiSiModel.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    /// <summary>
    /// Registered with the DI container as the ISiSiDataStorage implementation.
    /// </summary>
    [RegisterType(typeof(ISiSiDataStorage))]
    public class ExternalReportingSiSiDataProvider : 
        AudDataStorageBase<SiSiId, SiSiTest, IAudStorageDataSupplier<SiSiId>>, ISiSiDataStorage
    {
        public ExternalReportingSiSiDataProvider(IMessenger messenger, IAudStorageDataSupplier<SiSiId> dataSupplier, IDebug debug, ILogger logger)
            : base(messenger, dataSupplier, logger)
        {
            _debug = debug;
        }

        protected override SiSiTest ExtractData(AudDataContainer suppliedData)
        {
            // The debug sink from the constructor goes to the parser along with the raw content.
            return SiSiParser.ParseSiSi(suppliedData.Content, _debug);
        }

        protected override DateTime ExtractDateOfMeasurement(AudDataContainer suppliedData)
        {
            return suppliedData.DateOfMeasurement;
        }

        private readonly IDebug _debug;
    }
}
