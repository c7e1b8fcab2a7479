/*
 * Stores the standard test results for one ear, built on HitDataStorageBase. It overrides the
 * base's two extraction hooks: one turns a HitDataContainer into a StandardTestSet through
 * StandardTestDataParser, and the other reads the measurement date. The ear side is fixed once per
 * instance from the model id type.
 */
using System;
using IxbeVel.Hit.JaltaLio.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Hit.Interface;
using IxbeVel.Hit.StandardTestModel.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.Plugin.Hit.Logic.Data;

namespace IxbeVel.Hit.ExternalReportingDataProvider
{
    /// <summary>
    /// Registers the open generic storage interface with the DI framework, so that each closed
    /// TModelId gets this implementation.
    /// </summary>
    [RegisterType(typeof(IStandardTestDataStorage<>))]
    public class StandardTestDataStore<TModelId> :
        HitDataStorageBase<TModelId, StandardTestSet>, IStandardTestDataStorage<TModelId>
        where TModelId : ModelIdWithEarSide, new()
    {
        private readonly IDebug _debug;
        private readonly Ear _ear;

        public StandardTestDataStore(IMessenger messenger, IHitStorageDataSupplier<TModelId> dataSupplier, IDebug debug, ILogger logger)
            : base(messenger, dataSupplier, logger)
        {
            _debug = debug;
            // The new() constraint makes it possible to read the ear side from a freshly built
            // TModelId; the value stays fixed for the life of the store.
            _ear = new TModelId().EarSide;
        }

        protected override StandardTestSet ExtractData(HitDataContainer suppliedData)
        {
            // Unlike the date hook, this does not check Content for null before parsing.
            return StandardTestDataParser.ParseStandardTestData(suppliedData.Content, _ear, _debug);
        }

        protected override DateTime ExtractDateOfMeasurement(HitDataContainer suppliedData)
        {
            // Returns DateTime.MinValue when either the container or its content is null.
            return suppliedData?.Content?.DateTime ?? DateTime.MinValue;
        }
    }
}
