using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.VideoOtoscopy.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin;
using BriteMex.Plugin.Cam.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeVel.VideoOtoscopy.ExternalReportingDataProvider
{
    public interface IVoStorageDataSupplier<TModelId> : IStorageDataSupplier<VoDataContainer>
        where TModelId : ModelIdWithEarSide, new()
    {
    }

    /// <summary>
    /// Propagates <see cref="VoDataContainer"/> to <see cref="VoDataStorageBase{TModelId, TIdataItem}"/>.
    /// </summary>
    [RegisterType(typeof(IVoStorageDataSupplier<>))]
    public class VoStorageDataSupplier<TModelId> : ExternalDataConsumerBase<TModelId, VoDataContainer>, IVoStorageDataSupplier<TModelId>
        where TModelId : ModelIdWithEarSide, new()
    {
        /// <summary>
        /// Subscribes to exactly one data type chosen by the ear side of a fresh TModelId; Left
        /// takes the left type and any other side the right type. (The video-otoscopy types: the
        /// tympanometry raw-data types stood here, whose data is no VideoOtoscopyData.)
        /// </summary>
        public VoStorageDataSupplier(IMessenger messenger, IExternalDataConsumers externalDataConsumers)
            : base(messenger, externalDataConsumers, new List<DataType>
            {
                new TModelId().EarSide == Ear.Left ? DataType.VideoOtoscopy_L :DataType.VideoOtoscopy_R
            })
        { }

        /// <summary>
        /// Actions whose data type is not consumed are skipped; the rest are wrapped with their
        /// action time as the id.
        /// </summary>
        protected override IEnumerable<VoDataContainer> UpdateTheData(IEnumerable<IAction> data, IEnumerable<DataType> consumedDataTypes)
        {
            var vo = new List<VoDataContainer>();
            foreach (var action in data)
            {
                // The cast assumes every consumed action carries VideoOtoscopyData; other content
                // throws InvalidCastException.
                if (consumedDataTypes.Contains(action.ActionData.ActionId.DataType))
                    vo.Add(new VoDataContainer((VideoOtoscopyData)action.MeasurementData, action.ActionData.ActionId.DateTime));
            }
            return vo;
        }

        #region IStorageDataSupplier<VoDataContainer> Members

        /// <summary>
        /// Explicit members forward to the base class so the supplier meets IStorageDataSupplier
        /// without new behaviour.
        /// </summary>
        Guid IStorageDataSupplier<VoDataContainer>.DataStoreId
        {
            get { return DataStoreId; }
        }

        IEnumerable<VoDataContainer> IStorageDataSupplier<VoDataContainer>.GetSuppliedData()
        {
            return GetSuppliedData();
        }

        #endregion
    }
}
