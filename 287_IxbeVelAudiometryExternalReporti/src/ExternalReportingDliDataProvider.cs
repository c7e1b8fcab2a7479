/*
 * Serves DLI tests to consumers of IDliDataStorage by plugging DliParser into the shared read-only
 * storage base. Each supplied container is parsed into a DliTest when extracted, and its
 * measurement date is the timestamp it was stored under.
 */
using System;

using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Audiometry.DliModel.Interface;
using IxbeVel.Audiometry.AlneNo.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    [RegisterType(typeof(IDliDataStorage))]
    public class ExternalReportingDliDataProvider : AudDataStorageBase<DliId, DliTest, IAudStorageDataSupplier<DliId>>, 
        IDliDataStorage
    {
        /// <summary>
        /// Passed through to DliParser on every extraction.
        /// </summary>
        IDebug _debug;

        /// <summary>
        /// Containers come from the supplier registered for DliId; the base class handles change
        /// events and read-only state.
        /// </summary>
        public ExternalReportingDliDataProvider(IMessenger messenger, IAudStorageDataSupplier<DliId> dataSupplier, IDebug debug, ILogger logger) 
            : base(messenger, dataSupplier, logger)
        {
            _debug = debug;
        }

        protected override DliTest ExtractData(AudDataContainer suppliedData)
        {
            return DliParser.ParseDli(suppliedData.Content, _debug);
        }

        protected override DateTime ExtractDateOfMeasurement(AudDataContainer suppliedData)
        {
            return suppliedData.DateOfMeasurement;
        }
    }
}
