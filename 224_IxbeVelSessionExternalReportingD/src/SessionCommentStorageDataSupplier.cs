/*
 * Collects session-comment records pushed by the host and hands them to the comment store. The
 * constructor registers the instance as an external data consumer. The host then calls UpdateData
 * with actions, keeps only the comment type and stores one container per date. It calls
 * DataUpdated to announce the change under this supplier's id. GetSuppliedData asks the host for
 * data until the first UpdateData arrives, and ResetAll empties the list and starts that cycle
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using NorsaVel.NoahDataTypeCodes;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin;

namespace IxbeVel.Session.ExternalReportingDataProvider
{
    /// <summary>
    /// The SessionCommentContainer records the kernel hands over, as the store reads them.
    /// </summary>
    public interface ISessionCommentStorageDataSupplier : IStorageDataSupplier<SessionCommentContainer>
    {
    }

    [RegisterType( typeof( ISessionCommentStorageDataSupplier ) )]
    public class SessionCommentStorageDataSupplier : ISessionCommentStorageDataSupplier, IExternalDataConsumer
    {
        private readonly IMessenger _messenger;

        /// <summary>
        /// Only actions with this data type are kept; ConsumedDataTypes and the update request both
        /// report this one type.
        /// </summary>
        private static DataType                _consumedDataType  = DataType.DataCollectorId_SessionComment;
        private static IEnumerable<DataType> _consumedDataTypes = new List<DataType> { _consumedDataType };

        IEnumerable<DataType> IExternalDataConsumer.ConsumedDataTypes
        {
            get { return _consumedDataTypes; }
        }


        /// <summary>
        /// Becomes true only in UpdateData and false again in ResetAll, so until the host delivers
        /// data, each read asks for it again.
        /// </summary>
        private bool _initialised;

        private          EventHandler<EventArgs<IEnumerable<DataType>>> _requestDataUpdate;
        /// <summary>
        /// This id is used as DataStoreId and travels in every SuppliedDataChangedEvent, so
        /// listeners can tell which supplier changed.
        /// </summary>
        private readonly Guid                                           id = Guid.NewGuid();

        /// <summary>
        /// Holds at most one container per DataId date, because UpdateData removes any earlier
        /// match before adding.
        /// </summary>
        private readonly List<SessionCommentContainer> _theData = new List<SessionCommentContainer>();


        public SessionCommentStorageDataSupplier( IMessenger messenger, IExternalDataConsumers externalDataConsumers )
        {
            _messenger = messenger;
            // Registration happens during construction, so the host can push data before anyone
            // reads from this supplier.
            externalDataConsumers.RegisterConsumer( this );
        }


        event EventHandler<EventArgs<IEnumerable<DataType>>> IExternalDataConsumer.RequestDataUpdate
        {
            add { _requestDataUpdate += value; }
            remove { _requestDataUpdate -= value; }
        }

        void IExternalDataConsumer.UpdateData( IEnumerable<IAction> data )
        {
            // Set even if the batch is empty or holds no comments, which stops later reads from
            // asking for data again.
            _initialised = true;
            foreach( var action in data )
            {
                if( action.ActionData.ActionId.DataType != _consumedDataType ) continue;

                // A date already held is replaced, not doubled. If two actions in one batch share
                // a date, only the later one's comment is kept.
                var existing = _theData.FirstOrDefault( x => x.DataId == action.ActionData.ActionId.DateTime );
                if( existing != null ) _theData.Remove( existing );

                // The comment is cloned so later changes by the host do not reach the stored copy; its
                // text is the clone's (the journal's data gives its note).
                _theData.Add( new SessionCommentContainer( ( (ICloneable)action.MeasurementData ).Clone().ToString(), action.ActionData.ActionId.DateTime ) );
            }
        }

        void IExternalDataConsumer.DataUpdated()
        {
            // The change is announced only here, not in UpdateData, so a batch is reported once
            // after it is complete.
            _messenger.Send( new SuppliedDataChangedEvent( this.id ) );
        }

        protected internal void RequestDataUpdate()
        {
            // With no subscriber, nothing is requested and the caller simply gets whatever list is
            // held, possibly empty.
            if( _requestDataUpdate != null )
            {
                _requestDataUpdate( this, new EventArgs<IEnumerable<DataType>>( _consumedDataTypes ) );
            }
        }


        public Guid DataStoreId
        {
            get { return id; }
        }

        public IEnumerable<SessionCommentContainer> GetSuppliedData()
        {
            // The request is raised before returning. If the host answers at once, the list may
            // already be filled when it is returned.
            if( !_initialised ) RequestDataUpdate();

            // The live list is returned, not a copy, so later updates or a reset change what the
            // caller sees.
            return _theData;
        }


        public void ResetAll()
        {
            // Clearing the flag makes the next GetSuppliedData ask the host for data again;
            // listeners are told at once that the data changed.
            _initialised = false;
            _theData.Clear();

            _messenger.Send( new SuppliedDataChangedEvent( id ) );
        }
    }
}
