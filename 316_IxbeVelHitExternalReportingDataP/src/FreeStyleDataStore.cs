/*
 * Provides the free-style report data for one ear on top of the HIT storage base. It overrides
 * ExtractData and ExtractDateOfMeasurement to turn a supplied HitDataContainer into a
 * FreeStyleTestSet and its measurement date, and it hands parsing to FreeStyleDataParser.
 */
using System;
using IxbeVel.Hit.FreeStyleModel.Interface;
using IxbeVel.Hit.CynoNo.Interface;
using IxbeVel.Hit.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.Plugin.Hit.Logic.Data;

namespace IxbeVel.Hit.ExternalReportingDataProvider
{
    [Jalvetro.Framework.DI.Interface.Register.RegisterType(typeof(IFreeStyleDataStorage<>))]
    public class FreeStyleDataStore<TModelId> :
        HitDataStorageBase<TModelId, FreeStyleTestSet>,
        IFreeStyleDataStorage<TModelId>where TModelId : ModelIdWithEarSide, new()
    {
        readonly IDebug _debug;
        readonly Ear _ear;

        public FreeStyleDataStore(
            IMessenger messenger,
            IHitStorageDataSupplier<TModelId> dataSupplier,
            IDebug debug,
            ILogger logger
            ): base(messenger, dataSupplier, logger)
        {
            _debug = debug;
            // The ear side is read once from a newly built TModelId, so each closed generic type
            // serves a single ear.
            _ear = new TModelId().EarSide;
        }

        protected override FreeStyleTestSet ExtractData(HitDataContainer suppliedData)
        {
            return FreeStyleDataParser.ParseFreeStyleData(suppliedData.Content,_ear, _debug);
        }

        protected override DateTime ExtractDateOfMeasurement(HitDataContainer suppliedData)
        {
            // A missing container or missing content gives default(DateTime), which is
            // DateTime.MinValue, instead of throwing.
            return suppliedData?.Content?.DateTime ?? default(DateTime);
        }
    }
}
