/*
 * Adapts supplied QuickSin containers into QuickSin models, parsing the content with
 * QuickSinParser and taking the measurement date from the container; storage and id handling come
 * from AudDataStorageBase.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.ZenriNo.Interface;
using IxbeVel.Audiometry.QuickSinModel.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    /// <summary>
    /// Registered with the DI container as the IQuickSinDataStorage implementation.
    /// </summary>
    [RegisterType(typeof(IQuickSinDataStorage))]
    public class ExternalReportingQuickSinDataProvider :
        AudDataStorageBase<QuickSinId, QuickSin, IAudStorageDataSupplier<QuickSinId>>, IQuickSinDataStorage
    {
        public ExternalReportingQuickSinDataProvider(IMessenger messenger, IAudStorageDataSupplier<QuickSinId> dataSupplier, IDebug debug, ILogger logger)
            : base(messenger, dataSupplier, logger)
        {
            _debug = debug;
        }

        protected override QuickSin ExtractData(AudDataContainer suppliedData)
        {
            // The debug sink from the constructor goes to the parser along with the raw content.
            return QuickSinParser.ParseQuickSin(suppliedData.Content, _debug);
        }

        protected override DateTime ExtractDateOfMeasurement(AudDataContainer suppliedData)
        {
            return suppliedData.DateOfMeasurement;
        }

        private readonly IDebug _debug;
    }
}
