/*
 * Serves Bekesy tests to consumers of IBekesyDataStorage by plugging BekesyParser into the shared
 * read-only storage base. Containers come from the supplier registered for BekesyId and are parsed
 * on extraction. The measurement date is the timestamp each container was stored under.
 */
using System;

using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Audiometry.BekesyModel.Interface;
using IxbeVel.Audiometry.WeltaBex.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    [RegisterType(typeof(IBekesyDataStorage))]
    public class ExternalReportingBekesyDataProvider : AudDataStorageBase<BekesyId, BekesyTest, IAudStorageDataSupplier<BekesyId>>,
        IBekesyDataStorage
    {
        /// <summary>
        /// Passed to the Bekesy parsers, which report unexpected ear or frequency update method
        /// values through it.
        /// </summary>
        IDebug _debug;

        public ExternalReportingBekesyDataProvider(IMessenger messenger, IAudStorageDataSupplier<BekesyId> dataSupplier, IDebug debug, ILogger logger) 
            : base(messenger, dataSupplier, logger)
        {
            _debug = debug;
        }

        protected override BekesyTest ExtractData(AudDataContainer suppliedData)
        {
            return BekesyParser.ParseBekesy(suppliedData.Content, _debug);
        }

        protected override DateTime ExtractDateOfMeasurement(AudDataContainer suppliedData)
        {
            return suppliedData.DateOfMeasurement;
        }
    }
}
