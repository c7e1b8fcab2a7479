/*
 * Adapts supplied minor-test containers into MinorTests models, parsing the content with
 * MinorTestsParser and taking the measurement date from the container; storage and id handling
 * come from AudDataStorageBase.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.RenveRel.Interface;
using IxbeVel.Audiometry.MinorTestsModel.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    /// <summary>
    /// Registered with the DI container as the IMinorTestsDataStorage implementation.
    /// </summary>
    [RegisterType(typeof(IMinorTestsDataStorage))]
    public class ExternalReportingMinorTestsDataProvider :
        AudDataStorageBase<MinorTestsId, MinorTests, IAudStorageDataSupplier<MinorTestsId>>, IMinorTestsDataStorage
    {
        public ExternalReportingMinorTestsDataProvider(IMessenger messenger, IAudStorageDataSupplier<MinorTestsId> dataSupplier, IDebug debug, ILogger logger)
            : base(messenger, dataSupplier, logger)
        {
            _debug = debug;
        }

        protected override MinorTests ExtractData(AudDataContainer suppliedData)
        {
            // The parser is called with the content alone; no debug sink is passed.
            return MinorTestsParser.ParseMinorTests(suppliedData.Content);
        }

        protected override DateTime ExtractDateOfMeasurement(AudDataContainer suppliedData)
        {
            return suppliedData.DateOfMeasurement;
        }

        private readonly IDebug _debug;
    }
}
