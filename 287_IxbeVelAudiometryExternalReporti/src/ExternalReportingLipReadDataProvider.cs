/*
 * Adapts supplied lip-reading containers into LipRead models, parsing the content with
 * LipReadParser and taking the measurement date from the container; storage and id handling come
 * from AudDataStorageBase.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.GndLipReadDataStore.Interface;
using IxbeVel.Audiometry.LipReadModel.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    /// <summary>
    /// Registered with the DI container as the ILipReadDataStorage implementation.
    /// </summary>
    [RegisterType(typeof(ILipReadDataStorage))]
    public class ExternalReportingLipReadDataProvider :
        AudDataStorageBase<LipReadId, LipRead, IAudStorageDataSupplier<LipReadId>>, ILipReadDataStorage
    {
        public ExternalReportingLipReadDataProvider(IMessenger messenger, IAudStorageDataSupplier<LipReadId> dataSupplier, IDebug debug, ILogger logger)
            : base(messenger, dataSupplier, logger)
        {
            _debug = debug;
        }

        protected override LipRead ExtractData(AudDataContainer suppliedData)
        {
            // The debug sink from the constructor goes to the parser along with the raw content.
            return LipReadParser.ParseLipRead(suppliedData.Content, _debug);
        }

        protected override DateTime ExtractDateOfMeasurement(AudDataContainer suppliedData)
        {
            return suppliedData.DateOfMeasurement;
        }

        private readonly IDebug _debug;
    }
}
