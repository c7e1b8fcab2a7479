/*
 * Adapts supplied tinnitus containers into Tinnitus models, parsing the content with
 * TinnitusParser and taking the measurement date from the container; storage and id handling come
 * from AudDataStorageBase.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.LorvaLor.Interface;
using IxbeVel.Audiometry.TinnitusModel.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    /// <summary>
    /// Registered with the DI container as the ITinnitusDataStorage implementation.
    /// </summary>
    [RegisterType(typeof(ITinnitusDataStorage))]
    public class ExternalReportingTinnitusDataProvider : 
        AudDataStorageBase<TinnitusId, Tinnitus, IAudStorageDataSupplier<TinnitusId>>, ITinnitusDataStorage
    {
        public ExternalReportingTinnitusDataProvider(IMessenger messenger, IAudStorageDataSupplier<TinnitusId> dataSupplier, IDebug debug, ILogger logger)
            : base(messenger, dataSupplier, logger)
        {
            _debug = debug;
        }

        protected override Tinnitus ExtractData(AudDataContainer suppliedData)
        {
            // The debug sink from the constructor goes to the parser along with the raw content.
            return TinnitusParser.ParseTinnitus(suppliedData.Content, _debug);
        }

        protected override DateTime ExtractDateOfMeasurement(AudDataContainer suppliedData)
        {
            return suppliedData.DateOfMeasurement;
        }

        private readonly IDebug _debug;
    }
}
