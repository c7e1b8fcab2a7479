/*
 * Turns incoming commands into domain events and pushes them onto the model's event stream. The
 * read model given to the constructor is registered on that stream at construction, so events
 * pushed later reach it. Every event goes out through StreamPush, which pairs it with a
 * ModelContentChangedEvent for the event's aggregate. Only the open-for-edit and data-updated
 * overloads produce events; the generic domain-command overload throws.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using NorsaVel.DataModel.Interface;
using NorsaVel.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace NorsaVel.DataModel
{
    public abstract class CommandModel<TModelId, TDataId, TIReadModel, TIDataItem>
        : ICommandModelAccess<TModelId, TDataId, TIReadModel, TIDataItem>,
          ICommandModel<TModelId, IDomainCommand<TModelId>>,
          ICommandModel<TModelId, OpenForEditCommand<TModelId>>,
          ICommandModel<TModelId, DataUpdatedInDataStorageCommand<TModelId, TDataId, TIDataItem>>
        where TModelId : AggregateId
        where TIReadModel: IReadModel<TModelId, TDataId, TIDataItem>
        where TIDataItem : class
    {
        private readonly IEventStream<TModelId> _stream;
        private readonly TIReadModel _readModel;
        private readonly ILogger _log;
        private readonly TModelId _id;

        protected void LogVerbose(string text)
        {
            _log.WriteVerbose($"CmdModel {_id} {text}");
        }

        [ExcludeFromCodeCoverage]
        protected void LogError(string text)
        {
            _log.WriteError($"CmdModel {_id} {text}");
        }

        protected CommandModel(TModelId id, TIReadModel readModel, IEventStream<TModelId> stream, ILogger log)
        {
            _stream = stream;
            _log = log;
            _id = id;
            _readModel = readModel;
            // Registration happens before any Process call can push, so the default read model
            // sees every event from the first one on.
            stream.RegisterQueryModel(_readModel);
            LogVerbose("Constructed");
        }

        public void RegisterReadModel(IQueryModel<IEvent<TModelId>> queryModel)
        {
            _stream.RegisterQueryModel(queryModel);
        }

        public void RegisterRemoteStream(RemoteStreamReceiver<TModelId> remoteStreamReceiver)
        {
            // Attaches a remote receiver to this model's stream.
            _stream.ReqisterRemoteStream(remoteStreamReceiver);
        }

        protected IEventStream<TModelId> Stream => _stream;

        protected TModelId Id => _id;

        protected ILogger Logger => _log;

        protected void StreamPush(TransactionId transActionId, IEvent<TModelId> ev)
        {
            // The companion ModelContentChangedEvent takes its id from the event's AggregateId,
            // not from _id, so the two match even if an event names another aggregate.
            Stream.Push(transActionId, ev, new ModelContentChangedEvent<TModelId>(ev.AggregateId));
        }

        public TIReadModel DefaultReadModel => _readModel;

        public void Process(OpenForEditCommand<TModelId> cmd)
        {
            LogVerbose($"Received OpenForEditCommand: {cmd.OpenForEdit}");
            var ev = new OpenForEditUpdatedEvent<TModelId>(_id, cmd.OpenForEdit);
            StreamPush(cmd.TransactionId, ev);
        }

        /// <summary>
        /// Virtual so derived models can replace how storage updates become events.
        /// </summary>
        public virtual void Process(DataUpdatedInDataStorageCommand<TModelId, TDataId, TIDataItem> cmd)
        {
            // A null DataSet is logged as "<Empty>" instead of failing the interpolation.
            LogVerbose($"Process(DataUpdatedInDataStorageCommand): {cmd.DataSet?.ToString() ?? "<Empty>"} {cmd.TransactionId.Id}");
            var ev = new DataModelUpdatedEvent<TModelId, TDataId, TIDataItem>(_id, cmd.MeasurementId, cmd.DataSet,
                cmd.DateOfMeasurement, cmd.ReadOnly);
            StreamPush(cmd.TransactionId, ev);
        }

        public void Process(IDomainCommand<TModelId> cmd)
        {
            // Generic commands are rejected here with InvalidOperationException; only the two
            // specific Process overloads produce events.
            throw new InvalidOperationException();
        }
    }
}
