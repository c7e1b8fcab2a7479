/*
 * Caches the loudness scaling data that an external data source delivers for one ear and serves it
 * as storage data. The generic model id type picks the one DataType it consumes, and the
 * constructor registers the instance as a consumer. The source pushes records through UpdateData
 * and then calls DataUpdated, which publishes SuppliedDataChangedEvent tagged with this supplier's
 * id. GetSuppliedData raises RequestDataUpdate while no update has been received yet. ResetAll
 * empties the cache and re-arms that request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.Audiometry.LoudnessScalingModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.DiDependentTypes;
using BriteMex.LoudnessScaling.DataUtil;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud.Logic;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    
    class LoudnessScalingStorageDataSupplier
    {
    }

    public interface ILoudnessScalingStorageDataSupplier<TModelId> : IStorageDataSupplier<LoudnessScalingDataContainer>
        where TModelId : AggregateId, new()
    {
    }

    [RegisterType(typeof(ILoudnessScalingStorageDataSupplier<>))]
    public class LoudnessScalingStorageDataSupplier<TModelId> : ILoudnessScalingStorageDataSupplier<TModelId>, IStorageDataSupplier<LoudnessScalingDataContainer>, IGlobalSingletonDependency, IExternalDataConsumer where TModelId : AggregateId, new()
    {
        private readonly IMessenger _messenger;
        /// <summary>
        /// Created once per instance. It is both the public DataStoreId and the id carried by every
        /// SuppliedDataChangedEvent this supplier sends.
        /// </summary>
        private Guid id = Guid.NewGuid();

        /// <summary>
        /// Holds at most one container per ActionId DateTime, because UpdateData replaces any entry
        /// with the same DataId.
        /// </summary>
        private List<LoudnessScalingDataContainer> _theData = new List<LoudnessScalingDataContainer>();

        /// <summary>
        /// Set by the first UpdateData call, even an empty one, and cleared only by ResetAll. It
        /// controls whether GetSuppliedData asks the source for data.
        /// </summary>
        private bool _initialised;

        private readonly List<DataType> _consumedDataTypes;
        private readonly DataType _consumedDataType;

        private EventHandler<EventArgs<IEnumerable<DataType>>> _requestDataUpdate;
        private readonly ILogger _logger;

        /// <summary>
        /// Creates a new instance of the LoudnessScalingStorageDataSupplier class.
        /// </summary>
        public LoudnessScalingStorageDataSupplier(IMessenger messenger, IExternalDataConsumers externalDataConsumers, ILogger logger)
        {
            _messenger = messenger;
            _logger = logger;

            // IsAssignableFrom holds when TModelId is the id type itself or a base of it. If
            // neither branch matches, _consumedDataType keeps the enum's default value.
            if (typeof(TModelId).IsAssignableFrom(typeof(LoudnessScalingLId)))
            {
                _consumedDataType = DataType.Avt1AbribLId;
            }
            else if (typeof(TModelId).IsAssignableFrom(typeof(LoudnessScalingRId)))
            {
                _consumedDataType = DataType.Avt1AbribRId;
            }

            _consumedDataTypes = new List<DataType> { _consumedDataType };
            // The list is filled before registration, so ConsumedDataTypes already returns the
            // chosen type when the instance is registered.
            externalDataConsumers.RegisterConsumer(this);
        }

        IEnumerable<DataType> IExternalDataConsumer.ConsumedDataTypes
        {
            get
            {
                return _consumedDataTypes;
            }
        }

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

            // Count(), Any() and ElementAt() each enumerate the incoming sequence, in addition to
            // the loop below.
            _logger.WriteVerbose($"Loudness Scaling UpdateData called. Count = {data.Count()}");

            if (data.Any())
            {
                // Only the first item is logged, and it is cast to LoudnessScalingData without
                // checking its data type.
                var lsData = (LoudnessScalingData)data.ElementAt(0).MeasurementData;
                _logger.WriteVerbose($"No of contour curves = {lsData.ContourCurves.Keys.Count()}, No of LoudnessScalingFunctions = {lsData.LoudnessScalingFunctions.Count()}");
            }

            // Set before filtering, so a batch holding no matching items still stops further
            // automatic requests.
            _initialised = true;
            foreach (var suppliedData in data)
            {
                // Items of any other data type are ignored.
                if (suppliedData.ActionData.ActionId.DataType == _consumedDataType)
                {
                    //Find the old version of the data if it exists.
                    LoudnessScalingDataContainer old = _theData.FirstOrDefault(x => x.DataId == suppliedData.ActionData.ActionId.DateTime);

                    //If there was an old version, then remove it.
                    if (old != null)
                        _theData.Remove(old);

                    // The action's DateTime becomes the container's DataId. For example, two
                    // updates stamped with the same DateTime leave one entry: the later one.
                    var value = new LoudnessScalingDataContainer((LoudnessScalingData)suppliedData.MeasurementData, suppliedData.ActionData.ActionId.DateTime);
         
                    _theData.Add(value);
                }
            }
        }

        void IExternalDataConsumer.DataUpdated()
        {
            // UpdateData sends no event itself. Subscribers are notified once, here, after the
            // source signals that its batch is complete.
            _messenger.Send(new SuppliedDataChangedEvent(id));
        }

        /// <summary>
        /// Requests/commands an update of data from the external data source.
        /// </summary>
        protected internal void RequestDataUpdate()
        {
            // Does nothing when no handler is attached. Handlers receive the consumed type list as
            // the event argument.
            if (_requestDataUpdate != null)
            {
                _requestDataUpdate(this, new EventArgs<IEnumerable<DataType>>(_consumedDataTypes));
            }
        }

        #region IStorageDataSupplier implementation

        public Guid DataStoreId
        {
            get
            {
                return id;
            }
        }
        /// <summary>
        /// Returns the loudness scaling data
        /// </summary>
        /// <returns>The loudness scaling data containers</returns>
        public IEnumerable<LoudnessScalingDataContainer> GetSuppliedData()
        {
            // Only requests while uninitialised. The list returned is the internal list as it
            // stands at that moment, not a copy, so it can be empty and later calls to UpdateData
            // or ResetAll change it.
            if (!_initialised)
            {
                RequestDataUpdate();
            }
            return _theData;
        }

        /// <summary>
        /// Clears the supplied data, and sets the supplier to raise an event on next request for the data.
        /// </summary>
        public void ResetAll()
        {
            // Clearing the flag makes the next GetSuppliedData call request data again. The event
            // tells subscribers that the cached data is now empty.
            _initialised = false;
            _theData.Clear();
            _messenger.Send(new SuppliedDataChangedEvent(id));
        }

        #endregion
    }
}
