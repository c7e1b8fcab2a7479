/*
 * Collects audio measurements pushed from the external data source and hands them to the storages
 * as AudDataContainer items. On construction it registers itself as a consumer of DataType.Aud
 * only. Data arrives through UpdateData, which replaces entries keyed by each action's DateTime;
 * DataUpdated then broadcasts a SuppliedDataChangedEvent carrying this instance's id.
 * GetSuppliedData raises RequestDataUpdate until the first UpdateData has run. ResetAll clears
 * both the list and that flag, so the next read asks again.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using NorsaVel.DataStorage.Interface;
using NorsaVel.NoahDataTypeCodes;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;

using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    public interface IAudStorageDataSupplier<TModelId> : IStorageDataSupplier<AudDataContainer>
        where TModelId : AggregateId, new()
    {
    }

    /// <summary>
    /// Does not know what store it belongs
    /// </summary>
    [RegisterType(typeof(IAudStorageDataSupplier<>))]
    public class AudStorageDataSupplier<TModelId> : IAudStorageDataSupplier<TModelId>, IExternalDataConsumer
        where TModelId : AggregateId, new()
    {
        private readonly IMessenger _messenger;
        /// <summary>
        /// Created once per instance; it is returned as DataStoreId and sent as the id in every
        /// SuppliedDataChangedEvent.
        /// </summary>
        Guid id = Guid.NewGuid();
        /// <summary>
        /// Set by the first UpdateData, even one that carries no Aud actions, and cleared by
        /// ResetAll.
        /// </summary>
        private bool _initialised;
        private readonly List<DataType> _consumedDataTypes;
        private readonly DataType _consumedDataType;

        private EventHandler<EventArgs<IEnumerable<DataType>>> _requestDataUpdate;

        private List<AudDataContainer> _theData = new List<AudDataContainer>();

        public AudStorageDataSupplier(IMessenger messenger, IExternalDataConsumers externalDataConsumers)
        {
            _messenger = messenger;
            _consumedDataType = DataType.Aud;
            _consumedDataTypes = new List<DataType>() { _consumedDataType };
            externalDataConsumers.RegisterConsumer(this);
        }

        IEnumerable<DataType> IExternalDataConsumer.ConsumedDataTypes { get { return _consumedDataTypes; } }

        event EventHandler<EventArgs<IEnumerable<DataType>>> IExternalDataConsumer.RequestDataUpdate
        {
            add
            {
                _requestDataUpdate += value;
            }
            remove
            {
                _requestDataUpdate -= value;
            }
        }

        void IExternalDataConsumer.UpdateData(IEnumerable<IAction> data)
        {
            _initialised = true;

            foreach (IAction action in data)
            {
                if (action.ActionData.ActionId.DataType == _consumedDataType)
                {
                    // Removing any entry with the same timestamp before adding keeps one container
                    // per DateTime, so a repeated action replaces the older measurement instead of
                    // duplicating it.
                    AudDataContainer toRemove = _theData.FirstOrDefault(x => x.DataId == action.ActionData.ActionId.DateTime);
                    if (toRemove != null)
                    {
                        _theData.Remove(toRemove);
                    }

                    // MeasurementData is cast directly, so Aud actions are expected to carry an
                    // IAudioMeasurement.
                    _theData.Add(new AudDataContainer((IAudioMeasurement)action.MeasurementData, action.ActionData.ActionId.DateTime));
                }
            }
        }

        void IExternalDataConsumer.DataUpdated()
        {
            _messenger.Send(new SuppliedDataChangedEvent(id));
        }

        protected internal void RequestDataUpdate()
        {
            // Does nothing when no handler is subscribed.
            _requestDataUpdate?.Invoke(this, new EventArgs<IEnumerable<DataType>>(_consumedDataTypes));
        }

        /// <summary>
        /// Return the guid used as storageID and one part of SuppliedDataID when sending SupplierDataChangedEvent
        /// </summary>
        public Guid DataStoreId { get { return id; } }

        public IEnumerable<AudDataContainer> GetSuppliedData()
        {
            if (!_initialised)
            {
                RequestDataUpdate();
            }

            // Returns the live list rather than a copy, so it reflects later updates and may still
            // be empty if the requested update has not arrived yet.
            return _theData;
        }

        public void ResetAll()
        {
            _initialised = false;
            _theData.Clear();

            // Sent so listeners learn the data changed even though nothing new was added.
            _messenger.Send(new SuppliedDataChangedEvent(id));
        }
    }
}
