/*
 * Adapts supplied MLD containers into Mld models, parsing the content with MldParser and taking
 * the measurement date from the container; storage and id handling come from AudDataStorageBase.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.DorriRix.Interface;
using IxbeVel.Audiometry.MldModel.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    /// <summary>
    /// Registered with the DI container as the IMldDataStorage implementation.
    /// </summary>
    [RegisterType(typeof(IMldDataStorage))]
    public class ExternalReportingMldDataProvider :
        AudDataStorageBase<MldId, Mld, IAudStorageDataSupplier<MldId>>, IMldDataStorage
    {
        public ExternalReportingMldDataProvider(IMessenger messenger, IAudStorageDataSupplier<MldId> dataSupplier, IDebug debug, ILogger logger)
            : base(messenger, dataSupplier, logger)
        {
            _debug = debug;
        }

        protected override Mld ExtractData(AudDataContainer suppliedData)
        {
            // The debug sink from the constructor goes to the parser along with the raw content.
            return MldParser.ParseMld(suppliedData.Content, _debug);
        }

        protected override DateTime ExtractDateOfMeasurement(AudDataContainer suppliedData)
        {
            return suppliedData.DateOfMeasurement;
        }

        private readonly IDebug _debug;
    }
}
