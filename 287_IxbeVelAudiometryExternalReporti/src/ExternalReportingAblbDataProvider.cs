/*
 * Serves ABLB tests to consumers of IAblbDataStorage by plugging AblbParser into the shared
 * read-only storage base. The base pulls AudDataContainer items from the supplier registered for
 * AblbId and parses each one on extraction. Its measurement date is the timestamp the container
 * was stored under.
 */
using System;

using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Audiometry.AblbModel.Interface;
using IxbeVel.Audiometry.ZalsaTo.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    [RegisterType(typeof(IAblbDataStorage))]
    public class ExternalReportingAblbDataProvider : AudDataStorageBase<AblbId, AblbTest, IAudStorageDataSupplier<AblbId>>, 
        IAblbDataStorage
    {
        /// <summary>
        /// Passed to AblbParser, which reports unexpected ear values through it.
        /// </summary>
        IDebug _debug;

        public ExternalReportingAblbDataProvider(IMessenger messenger, IAudStorageDataSupplier<AblbId> dataSupplier, IDebug debug, ILogger logger) : 
            base(messenger,  dataSupplier, logger)
        {
            _debug = debug;
        }

        protected override AblbTest ExtractData(AudDataContainer suppliedData)
        {
            // Null content yields a test with null curves and conditions rather than an exception.
            return AblbParser.ParseAblb(suppliedData.Content, _debug);
        }

        protected override DateTime ExtractDateOfMeasurement(AudDataContainer suppliedData)
        {
            return suppliedData.DateOfMeasurement;
        }
    }
}
