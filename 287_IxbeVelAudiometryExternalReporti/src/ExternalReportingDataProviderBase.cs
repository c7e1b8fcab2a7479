/*
 * Caches audiogram actions that arrive from an external data source and exposes them as dated
 * descriptors keyed by ids that derived classes create. The constructor registers the instance as
 * a consumer of audiogram data. Until the first UpdateData call, each GetDescriptors call raises
 * RequestDataUpdate. Each update keeps matching actions in a store keyed by action id, then
 * rebuilds the descriptor list and the id-to-action map from that whole store. ResetAll clears all
 * three collections and the initialised flag; derived classes supply id creation, restore and the
 * storage-reset notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.Audiometry.Interface;
using IxbeVel.MeasurementMetaData.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud.Logic;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    public abstract class ExternalReportingDataProviderBase<T> : IExternalDataConsumer, IDataStore<T>, ICompositionDependency
        where T : AggregateId
    {
        #region Private
        /// <summary>
        /// Rebuilt on every update; callers only ever receive an array copy, so later rebuilds do
        /// not change an array already handed out.
        /// </summary>
        private readonly List<Descriptor<T>> _currentDescriptors = new List<Descriptor<T>>();
        /// <summary>
        /// Cleared and refilled on every update with new ids, so an id from an earlier update no
        /// longer resolves to an action.
        /// </summary>
        private readonly Dictionary<T, IAction> _id2SpeechAction = new Dictionary<T, IAction>();
        /// <summary>
        /// Not cleared by UpdateData, only by ResetAll, so actions from earlier updates stay; an
        /// action whose ActionId is already present replaces the older one.
        /// </summary>
        private readonly Dictionary<ActionId, IAction> _audActionStore = new Dictionary<ActionId, IAction>();

        private event EventHandler<EventArgs<IEnumerable<DataType>>> _requestDataUpdate;
        private readonly IMessenger _messenger;
        private bool _initialised;
        #endregion
        #region constructors
        protected ExternalReportingDataProviderBase(IMessenger messenger, IExternalDataConsumers externalDataConsumers)
        {
            _messenger = messenger;
            externalDataConsumers.RegisterConsumer(this);
        }
        #endregion
        #region abstracts
        protected internal abstract void SendStorageResetEvent();
        protected internal abstract void Restore(T id);
        protected internal abstract T CreateId();
        #endregion
        #region support data
        protected internal Dictionary<T, IAction> Id2SpeechAction => _id2SpeechAction;

        protected internal IMessenger Messenger => _messenger;
        #endregion
        #region IExternalDataConsumer
        IEnumerable<DataType> IExternalDataConsumer.ConsumedDataTypes => _consumedDataTypes;

        event EventHandler<EventArgs<IEnumerable<DataType>>> IExternalDataConsumer.RequestDataUpdate
        {
            add { _requestDataUpdate += value; }
            remove { _requestDataUpdate -= value; }
        }

        void IExternalDataConsumer.UpdateData(IEnumerable<IAction> data)
        {
            // Set before the rebuild, so later GetDescriptors calls stop requesting data even if
            // the update held no audiograms.
            _initialised = true;
            UpdateCurrentDescriptors(data);
        }

        void IExternalDataConsumer.DataUpdated()
        {
            SendStorageResetEvent();
        }

        protected internal void RequestDataUpdate()
        {
            if (_requestDataUpdate != null)
            {
                _requestDataUpdate(this, new EventArgs<IEnumerable<DataType>>(_consumedDataTypes));
            }
        }

        void IExternalDataConsumer.ResetAll()
        {
            ResetAll();
        }

        private void ResetAll()
        {
            _initialised = false;
            _currentDescriptors.Clear();
            _id2SpeechAction.Clear();
            _audActionStore.Clear();

            SendStorageResetEvent();
        }
        #endregion
        #region IAudDataStore
        IEnumerable<Descriptor<T>> IDataStore<T>.GetDescriptors()
        {
            if (!_initialised)
            {
                // The request only raises the event; whether the returned array already holds new
                // data depends on a subscriber calling UpdateData before the event returns.
                RequestDataUpdate();
            }

            return _currentDescriptors.ToArray();
        }

        void IDataStore<T>.Restore(T id)
        {
            Restore(id);
        }

        #endregion
        #region Audiometry DataItem Update handling
        private void UpdateCurrentDescriptors(IEnumerable<IAction> actions)
        {
            _currentDescriptors.Clear();
            _id2SpeechAction.Clear();

            foreach (var action in actions)
            {
                // Keeps only audiogram actions whose measurement is an IAudioMeasurement; every
                // other action is ignored.
                if (action.ActionData.ActionId.DataType == DataType.ActionDataItemAudiogram && action.MeasurementData != null && action.MeasurementData is IAudioMeasurement)
                {
                    _audActionStore[action.ActionData.ActionId] = action;
                }
            }

            // Example: an update with A and B, then one with B' (same ActionId as B) and C, leaves
            // A, B' and C stored and yields three descriptors.
            foreach (var action in _audActionStore.Values)
            {
                // A new id per action per update, so the same action gets a different id after
                // each update.
                var audId = CreateId();
                _id2SpeechAction.Add(audId, action);
                _currentDescriptors.Add(new Descriptor<T>(audId, action.ActionData.ActionId.DateTime));
            }
        }

        private static IEnumerable<DataType> _consumedDataTypes = new List<DataType> { DataType.ActionDataItemAudiogram };
        #endregion
    }
}
