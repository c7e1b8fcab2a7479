/*
 * Registers as an external data consumer for one measurement data type, chosen by the model id's
 * ear side. It hands the latest received measurement to the data store as a one-item list. On the
 * first GetSuppliedData call, or after a reset, it raises RequestDataUpdate so the host can push
 * data through UpdateData. DataUpdated then announces the change through the messenger under this
 * supplier's id. ResetAll clears the cached container and sends the same announcement.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using NorsaVel.NoahDataTypeCodes;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using BriteMex.DiDependentTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Pmm.Interface;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Plugin;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;

namespace IxbeVel.Vsm.ExternalReportingDataProvider
{
    [RegisterType(typeof(IVsmStorageDataSupplier<>))]
    public class VsmStorageDataSupplier<TModelId> : IVsmStorageDataSupplier<TModelId>, IExternalDataConsumer
        where TModelId : ModelIdWithEarSide, new()
    {
        private readonly IMessenger _messenger;
        private bool _initialised;
        private readonly List<DataType> _consumedDataTypes;
        private readonly DataType _consumedDataType;
        private VsmDataContainer _theData;

        private EventHandler<global::BriteMex.Plugin.EventArgs<IEnumerable<DataType>>> _requestDataUpdate;
        private Guid id  = Guid.NewGuid();
        
        public VsmStorageDataSupplier(IMessenger messenger, IExternalDataConsumers externalDataConsumers)
        {
            _messenger = messenger;
            // A throwaway model id is created only to read its ear side. Left uses CdthrMeas; any
            // other ear side uses CdsMeas.
            _consumedDataType = new TModelId().EarSide == Pmm.Interface.Ear.Left ? DataType.CdthrMeas : DataType.CdsMeas;
            _consumedDataTypes = new List<DataType> {_consumedDataType};

            externalDataConsumers.RegisterConsumer(this);
        }
        
        public IEnumerable<DataType> ConsumedDataTypes
        {
            get { return _consumedDataTypes; }
        }

        event EventHandler<global::BriteMex.Plugin.EventArgs<IEnumerable<DataType>>> IExternalDataConsumer.RequestDataUpdate
        {
            add { _requestDataUpdate += value; }
            remove { _requestDataUpdate -= value; }
        }

        void IExternalDataConsumer.UpdateData(IEnumerable<global::BriteMex.Plugin.IAction> data)
        {
            // Set even when no item matches, so GetSuppliedData will not request again until a
            // reset.
            _initialised = true;
            foreach (var item in data)
            {
                ActionData refActh = null;
                if (item.ActionData.ReferencedActions != null)
                {
                    refActh =
                        item.ActionData.ReferencedActions.Where(x => x.ActionId.DataType == DataType.ActhOldMeasDataHl)
                            .FirstOrDefault();
                } 
                // Null when there are no referenced actions or none of type ActhOldMeasDataHl.
                var audiogramId = refActh?.ActionId.DateTime;

                if (item.ActionData.ActionId.DataType == _consumedDataType)
                {
                    // A later matching item overwrites an earlier one, so only the last match in a
                    // batch is kept. Items of other types leave the cached data as it was.
                    _theData = new VsmDataContainer((RecordedFftDataOneEar)item.MeasurementData, item.ActionData.ActionId.DateTime, audiogramId);
                }

            }
        }

       void IExternalDataConsumer.DataUpdated()
        {
            _messenger.Send(new SuppliedDataChangedEvent(this.id));
        }

        protected internal void RequestDataUpdate()
        {
            _requestDataUpdate?.Invoke(this, new EventArgs<IEnumerable<DataType>>(ConsumedDataTypes));
        }

        public Guid DataStoreId
        {
            get { return id; }
        }

        public IEnumerable<VsmDataContainer> GetSuppliedData()
        {

            if (!_initialised)
            {
                // The event is invoked synchronously. If a handler pushes data within that call,
                // it is already in _theData for the check below.
                RequestDataUpdate();
            }

            if (_theData != null)
            {
                return new List<VsmDataContainer>() {_theData};
            }

            return new List<VsmDataContainer>();
        }

        public void ResetAll()
        {
            _initialised = false;
            _theData = null;
            _messenger.Send(new SuppliedDataChangedEvent(this.id));
        }

        /// <summary>
        /// The given data types are ignored; any reset clears everything.
        /// </summary>
        public void Reset(IEnumerable<DataType> dataTypes)
        {
            ResetAll();
        }
    }
}
