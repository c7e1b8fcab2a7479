/*
 * Feeds HIT measurements for one ear into the report data stores. The constructor registers
 * interest in a single data type chosen from TModelId's ear side. UpdateTheData keeps only actions
 * of consumed types and wraps each one as a HitDataContainer keyed by the action's date and time.
 * The explicit interface members expose the base class's DataStoreId and GetSuppliedData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.Hit.Interface;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin;
using BriteMex.Plugin.Hit.Logic.Data;
using IDebug = ValdaVan.Modules.Common.EnvironmentServices.Interface.IDebug;

namespace IxbeVel.Hit.ExternalReportingDataProvider
{
    class HitStorageDataSupplier
    {
    }

    /// <summary>
    /// Supplies the HIT measurements of one ear (TModelId's ear side) to the report data stores.
    /// </summary>
    public interface IHitStorageDataSupplier<TModelId> : IStorageDataSupplier<HitDataContainer>
        where TModelId : ModelIdWithEarSide, new()
    {
    }

    [RegisterType(typeof(IHitStorageDataSupplier<>))]
    public class HitStorageDataSupplier<TModelId> : ExternalDataConsumerBase<TModelId, HitDataContainer>,
        IHitStorageDataSupplier<TModelId> where TModelId : ModelIdWithEarSide, new()
    {
        public HitStorageDataSupplier(ValdaVan.Modules.Common.EventProcessing.Interface.IMessenger messenger,
            IExternalDataConsumers externalDataConsumers) : base(messenger, externalDataConsumers, new List<DataType>()
                {
                   new TModelId().EarSide == Ear.Left? DataType.HIT_L : DataType.HIT_R

                })
        {
        }

        protected override IEnumerable<HitDataContainer> UpdateTheData(IEnumerable<IAction> data, IEnumerable<DataType> consumedDataTypes)
        {
            var result = new List<HitDataContainer>();
            foreach (var action in data)
            {
                // Filtering keeps the input order and skips actions of other data types.
                if (consumedDataTypes.Contains(action.ActionData.ActionId.DataType))
                {
                    // The explicit cast throws InvalidCastException if a matching action's
                    // measurement data is a non-null object that is not HitData. A null value
                    // passes through as null content.
                    result.Add(new HitDataContainer((HitData)action.MeasurementData, action.ActionData.ActionId.DateTime));
                }
            }
            return result;
        }

        Guid IStorageDataSupplier<HitDataContainer>.DataStoreId => DataStoreId;

        IEnumerable<HitDataContainer> IStorageDataSupplier<HitDataContainer>.GetSuppliedData()
        {
            return GetSuppliedData();
        }
    }
}
