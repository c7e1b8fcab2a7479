/*
 * Base for immittance command models: it keeps the model id, read model and messenger, and turns
 * commands into events or messages. A SetDataOriginCommand is checked against the model's own id
 * and, if it matches, becomes a DataOriginUpdatedEvent pushed onto the event stream in a new
 * transaction. Derived models can check GetEditingAllowed before changing data. They can then call
 * CommitToStorage, which wraps the default read model in a CommitToStorageEvent and sends it
 * through the messenger.
 */
using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using IxbeVel.Immittance.DataStorage.Interface;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.DataModel
{

    public abstract class CommandModelBase<TModelId, TDataId, TIReadModel, TIDataItem, TTest, TITest> :
        CommandModel<TModelId, TDataId, TIReadModel, TIDataItem>, ICommandModel<TModelId, SetDataOriginCommand<TModelId>>
        where TModelId : AggregateId
        where TIReadModel : IImmittanceReadModel<TITest, TModelId, TDataId, TIDataItem>
        where TIDataItem : List<TTest>, new()
        where TTest : class, ICloneable, TITest
        where TITest : class, ITest, ICloneable
    {
        private readonly TModelId _id;
        private readonly ILogger _logger;          
        private TIReadModel _readModel;

        protected const int MinimumMillisecondsToNextUpdateEvent = 25;

        private readonly IMessenger _messenger;

        protected CommandModelBase(TModelId id, TIReadModel readModel, IEventStream<TModelId> stream, IMessenger messenger, ILogger logger, string debugString = "No debug string")
            : base(id, readModel, stream, logger)
        {
            _logger = logger;
            _messenger = messenger;
            _readModel = readModel;
            _id = id;
        }

        public TIReadModel Test
        {
            get { return _readModel; }
        }

        protected IMessenger Messenger { get { return _messenger; } }

        /// <summary>
        /// Commands change the model only while it is open for editing and its data is not
        /// read-only.
        /// </summary>
        protected bool GetEditingAllowed()
        {
            return DefaultReadModel.IsOpenForEdit && !DefaultReadModel.IsReadOnly;
        }

        protected void CommitToStorage(ImmittanceSubType subtype, DataModificationIndicator dataModificationIndicator, CommitScope scope = default(CommitScope))
        {
            // The cast through object lets the generic read model be passed where the event
            // expects a read model over List<TTest>. TIDataItem derives from List<TTest>, but the
            // compiler cannot convert between the two interface instantiations directly, and an
            // instance that implements neither fails at run time.
            CommitToStorageEvent<TModelId, TITest, TDataId, List<TTest>> commitMessage = new CommitToStorageEvent<TModelId, TITest, TDataId, List<TTest>>((IImmittanceReadModel<TITest, TModelId, TDataId, List<TTest>>)(object)DefaultReadModel, subtype, dataModificationIndicator, scope);

            Messenger.Send(commitMessage);
        }

        public void Process(SetDataOriginCommand<TModelId> cmd)
        {
            // Both sides are cast to AggregateId so the comparison uses whatever != AggregateId
            // defines; a command addressed to another model throws before any event is pushed.
            if ((AggregateId)cmd.AggregateId != (AggregateId)_id)
            {
                throw new ArgumentException(string.Format("Command ID was {0} Expected was {1}", cmd.AggregateId, _id));
            }

            LogVerbose("Received SetDataOriginCommand: " + cmd.DataOrigin);

            var evt = new DataOriginUpdatedEvent<TModelId>(_id, cmd.DataOrigin);
            // ReadModelBase handles this event type by setting its Origin.
            StreamPush(new TransactionId(), evt);
        }

        private static string EditingAllowedString(bool? editingAllowed)
        {
            // Null maps to EditUnknown, true to EditAllowed and false to NotEditable.
            return editingAllowed.HasValue ? (editingAllowed.Value ? "EditAllowed" : "NotEditable") : "EditUnknown";
        }
    }
}
