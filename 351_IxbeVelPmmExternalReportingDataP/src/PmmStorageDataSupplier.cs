/*
 * Supplies tabletop recordings for one ear by acting as an external data consumer. On construction
 * it picks the left or right recording type from TSupplierId and registers itself. UpdateData
 * keeps at most one PmmDataContainer, and GetSuppliedData asks for an update until the first one
 * arrives. DataUpdated and the reset methods announce changes through the messenger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.DiDependentTypes;
using static BriteMex.Plugin.Rem.Data.Storage;
using BriteMex.Plugin;
using IxbeVel.MeasurementMetaData.Interface;
using IxbeVel.Pmm.Interface;

namespace IxbeVel.Pmm.ExternalReportingDataProvider
{
    [RegisterType(typeof(IPmmStorageDataSupplier<>))]
    public class PmmStorageDataSupplier<TSupplierId> : IPmmStorageDataSupplier<TSupplierId>, IStorageDataSupplier<PmmDataContainer>, IGlobalSingletonDependency, IExternalDataConsumer where TSupplierId : AggregateId
    {
        private readonly IMessenger _messenger;
        private bool _initialised;
        private readonly List<DataType> _consumedDataTypes;
        private readonly DataType _consumedDataType;
        /// <summary>
        /// A new Guid per instance. It is exposed as DataStoreId and sent in every
        /// SuppliedDataChangedEvent.
        /// </summary>
        private readonly Guid id = Guid.NewGuid();
        private PmmDataContainer _theData;
        private EventHandler<EventArgs<IEnumerable<DataType>>> _requestDataUpdate;

        public PmmStorageDataSupplier(IMessenger messenger, IExternalDataConsumers externalDataConsumers)
        {
            _messenger = messenger;
            // Left is chosen when TSupplierId is LeftSupplierId or one of its base types. Every
            // other type gets the right recording.
            _consumedDataType = typeof (TSupplierId).IsAssignableFrom(typeof (LeftSupplierId))
                ? DataType.TabletopRecordingLeft
                : DataType.TabletopRecordingRight;

            _consumedDataTypes = new List<DataType> {_consumedDataType};
            externalDataConsumers.RegisterConsumer(this);
        }

        public IEnumerable<DataType> ConsumedDataTypes
        {
            get { return _consumedDataTypes; }
        }

        event EventHandler<EventArgs<IEnumerable<DataType>>> IExternalDataConsumer.RequestDataUpdate
        {
            add { _requestDataUpdate += value; }
            remove { _requestDataUpdate -= value; }
        }

        /// <summary>
        /// The supplier counts as initialised as soon as any update arrives, even one without a
        /// matching action. After that, GetSuppliedData stops requesting data until a reset.
        /// </summary>
        void IExternalDataConsumer.UpdateData(IEnumerable<IAction> data)
        {
            _initialised = true;
            foreach (var item in data)
            {
                ActionData referencedActionData = null;
                if (item.ActionData.ReferencedActions != null)
                {
                    // Only the first referenced action of Audiogram type is used, and its
                    // timestamp becomes the referenced audiogram id.
                    referencedActionData =
                        (from actionData in item.ActionData.ReferencedActions
                         where actionData.ActionId.DataType == DataType.Audiogram
                         select actionData).FirstOrDefault();
                }
                DateTime? referencedAudiogramData = referencedActionData?.ActionId.DateTime;
                // Actions of other data types are skipped. When several actions match, the last
                // one overwrites the earlier ones. The measurement data is cast to Record.
                if (item.ActionData.ActionId.DataType == _consumedDataType)
                {
                    _theData = new PmmDataContainer((Record)item.MeasurementData, item.ActionData.ActionId.DateTime, referencedAudiogramData);
                }
            }
        }

        void IExternalDataConsumer.DataUpdated()
        {
            _messenger.Send(new SuppliedDataChangedEvent(id));
        }

        protected internal void RequestDataUpdate()
        {
            // The request is raised only if a handler is subscribed, and it names the single
            // consumed data type.
            if (_requestDataUpdate != null)
            {
                _requestDataUpdate(this, new EventArgs<IEnumerable<DataType>>(ConsumedDataTypes));
            }
        }

        public Guid DataStoreId { get { return id; } }

        /// <summary>
        /// Returns an empty list or a list of one container. Whether data arrives during this call
        /// depends on the RequestDataUpdate handler.
        /// </summary>
        public IEnumerable<PmmDataContainer> GetSuppliedData()
        {
            if (!_initialised)
            {
                RequestDataUpdate();
            }
            if (_theData != null)
            {
                return new List<PmmDataContainer> {_theData };
            }
            return new List<PmmDataContainer>();
        }

        /// <summary>
        /// After clearing the data, the next GetSuppliedData call requests data again.
        /// </summary>
        public void ResetAll()
        {
            _initialised = false;
            _theData = null;
            _messenger.Send(new SuppliedDataChangedEvent(id));
        }

        /// <summary>
        /// The given data types are ignored, and everything is reset.
        /// </summary>
        public void Reset(IEnumerable<DataType> dataTypes)
        {
            ResetAll();
        }
    }
}
