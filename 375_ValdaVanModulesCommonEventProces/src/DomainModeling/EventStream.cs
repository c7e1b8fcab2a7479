/*
 * Keeps one aggregate's events as an ordered list of batches and feeds them to registered query
 * models, the messenger and remote receivers, with undo and redo by transaction. Initialize seeds
 * the stream and subscribes to undo, redo and clear-redo commands; AggregateId, RegisterQueryModel
 * and Push throw until it has run. Push files each batch under its TransactionId in
 * KnownTransactions. While that transaction is in the stream, Push also processes, stores,
 * publishes and remotely sends the batch. Undo pulls a transaction's batches out and rebuilds
 * every model by reset and replay. Redo puts them back and replays everything only when they land
 * before the stream's end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.RemoteCall.RebusClient.Interface;
using Jalvetro.Framework.DI.LazyResolve.Interface;

namespace ValdaVan.Modules.Common.EventProcessing.DomainModeling
{
    /// <summary>
    /// Instances serve a single aggregate: the id and reset event are fixed by the one allowed
    /// Initialize call.
    /// </summary>
    [RegisterType(typeof(IEventStream<>))]
    public class EventStream<TModelId> : IEventStream<TModelId>
        where TModelId : AggregateId
    {
        /// <summary>
        /// Groups the events of one Push; the UTC timestamp taken at construction, then SeqNumber,
        /// decide where the batch sits in the stream.
        /// </summary>
        private class EventBatch
        {
            public DateTime TimeStampUTC { get; private set; }
            public ulong SeqNumber { get; private set; }
            public TransactionId TransactionId { get; private set; }
            public IEnumerable<IEvent<TModelId>> Events { get; private set; }

            public EventBatch(TransactionId id, ulong seqnumber, IEnumerable<IEvent<TModelId>> events)
            {
                SeqNumber = seqnumber;
                TimeStampUTC = DateTime.UtcNow;
                TransactionId = id;
                Events = events;
            }
        }
        /// <summary>
        /// Holds batches sorted by timestamp and then sequence number; every replay walks it in
        /// that order.
        /// </summary>
        private class Stream
        {
            public enum AddResult
            {
                AddedToEnd,
                AddRequiresReset
            }

            private readonly List<EventBatch> _stream = new List<EventBatch>();

            public IEnumerable<EventBatch> AllEvents { get { return _stream; } }

            /// <summary>
            /// Inserts batches in order and reports whether any landed before the current end.
            /// Example: with batches at t=10 and t=30 present, redoing one stamped t=20 fails the
            /// last-batch check and is inserted before the t=30 batch. The call then returns
            /// AddRequiresReset, so the caller replays everything.
            /// </summary>
            public AddResult Add(params EventBatch[] batch)
            {
                var result = AddResult.AddedToEnd;
                // Sorting the incoming batches first lets several of them append in sequence when
                // they all come after the current end.
                foreach (var eventBatch in batch.OrderBy(x => x.TimeStampUTC).ThenBy(x => x.SeqNumber))
                {
                    if (_stream.Count == 0 || FirstBatchIsBeforeSecondBatch(_stream.Last(), eventBatch))
                        _stream.Add(eventBatch);
                    else
                    {
                        result = AddResult.AddRequiresReset;
                        // The new batch goes in front of the first existing batch that orders
                        // after it.
                        var firstOrDefault = _stream.First(x => FirstBatchIsBeforeSecondBatch(eventBatch, x));
                        if (firstOrDefault != null)
                        {
                            var index = _stream.IndexOf(firstOrDefault);
                            _stream.Insert(index, eventBatch);
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// Strict ordering: equal timestamps fall back to the sequence number, and identical
            /// time and number count as not before.
            /// </summary>
            private bool FirstBatchIsBeforeSecondBatch(EventBatch first, EventBatch second)
            {
                return (first.TimeStampUTC < second.TimeStampUTC) ||
                        (first.TimeStampUTC == second.TimeStampUTC && first.SeqNumber < second.SeqNumber);
            }

            public void Remove(EventBatch batch)
            {
                _stream.Remove(batch);
            }
        }

        /// <summary>
        /// Maps each TransactionId to the batches pushed under it, so undo and redo can move them
        /// as a unit.
        /// </summary>
        private class KnownTransactions
        {
            private Dictionary<TransactionId, Transaction> _transactions = new Dictionary<TransactionId, Transaction>();
            public Transaction AddBatch(EventBatch batch)
            {
                Transaction transaction;
                // The first batch for an id creates its Transaction; later batches with the same
                // id join it, even while it is undone.
                if (!_transactions.TryGetValue(batch.TransactionId, out transaction) || transaction == null)
                {
                    transaction = new Transaction();
                    _transactions[batch.TransactionId] = transaction;
                }
                transaction.Batches.Add(batch);
                return transaction;
            }

            public bool TryGet(TransactionId id, out Transaction eventTransaction)
            {
                return _transactions.TryGetValue(id, out eventTransaction);
            }

            /// <summary>
            /// Only undone transactions are forgotten; one still in the stream is kept so it can be
            /// undone. After removal, a Push with the same id starts a new transaction.
            /// </summary>
            public void ClearTransaction(TransactionId transactionId)
            {
                Transaction transaction;
                if (_transactions.TryGetValue(transactionId, out transaction))
                {
                    if (transaction != null && !transaction.IsInStream)
                    {
                        _transactions.Remove(transactionId);
                    }
                }
            }
        }

        private class Transaction
        {
            public List<EventBatch> Batches { get; private set; }
            public bool IsInStream { get; set; }

            public Transaction()
            {
                Batches = new List<EventBatch>();
                // A transaction begins live because it is created by its first pushed batch.
                IsInStream = true;
            }
        }

        private readonly IMessenger _messenger;
        private bool _isInitialized = false;
        private TModelId _aggregateId;
        
        /// <summary>
        /// Weak references, so registration does not keep a query model alive; dead entries are
        /// pruned in DoOnAllModels.
        /// </summary>
        private readonly List<WeakReference> _processors = new List<WeakReference>();
        private readonly List<RemoteStreamReceiver<TModelId>> _remoteProcessors = new List<RemoteStreamReceiver<TModelId>>();
        
        private readonly Stream _stream = new Stream();
        private readonly KnownTransactions _knownTransactions = new KnownTransactions();
        private EventBatch _batchWithInitializeEvents;
        private IEvent<TModelId> _resetEvent;
        /// <summary>
        /// Incremented for every batch, including the initial one, so batches with equal timestamps
        /// still have a fixed order.
        /// </summary>
        private ulong _nextBatchSequenceNumber;

        public TModelId AggregateId 
        {
            get
            {
                if (!_isInitialized)
                    throw new InvalidOperationException("Initialize EventStream first");
                return _aggregateId; 
            }
        }

        public EventStream(IMessenger messenger, ILazyResolve lazyResolver)
        {
            _messenger = messenger;
            // Resolution is deferred to the first remote send; if TryResolve gives null, the
            // null-conditional call in RemoteProcessBatch sends nothing.
            _lazyRemoteCallClient = new Lazy<IRemoteCallClient>(() => lazyResolver.TryResolve<IRemoteCallClient>());
        }

        public void Initialize(TModelId aggregateId, IEnumerable<IEvent<TModelId>> events, IEvent<TModelId> resetEvent)
        {
            if (_isInitialized)
                throw new InvalidOperationException("EventStream cannot be initialized more than once");
            _resetEvent = resetEvent;
            _aggregateId = aggregateId;
            // Seed events form one batch under a fresh TransactionId that is not entered in
            // KnownTransactions, so they cannot be undone; with no events the stream starts empty.
            if (events.Any())
            {
                _batchWithInitializeEvents = new EventBatch(new TransactionId(), _nextBatchSequenceNumber++, events);
                _stream.Add(_batchWithInitializeEvents);
            }
            _isInitialized = true;

            // Command handlers are registered only after the flag is set, so their initialization
            // checks pass when they are called.
            _messenger.Register<UndoCommitInStreamCommand>(this, HandleUndoCommitInStreamCommand);
            _messenger.Register<RedoCommitInStreamCommand>(this, HandleRedoCommitInStreamCommand);
            _messenger.Register<ClearRedoStackInStreamCommand>(this, HandleClearRedoStackInStreamCommand);
        }

        public void RegisterQueryModel(IQueryModel<IEvent<TModelId>> queryModel)
        {
            if (!_isInitialized)
                throw new InvalidOperationException("Initialize EventStream first");
            _processors.Add(new WeakReference(queryModel));
            // Replays the whole current stream into the new model so it catches up before
            // receiving live batches.
            foreach (var batch in _stream.AllEvents)
            {
                foreach (var @event in batch.Events)
                {
                    FindHandlerAndProcess(queryModel, @event);
                }
            }
        }

        public void ReqisterRemoteStream(RemoteStreamReceiver<TModelId> remoteReceiver)
        {
            _remoteProcessors.Add(remoteReceiver);

            // A new receiver is sent every batch already in the stream, one synchronous call each.
            foreach (var batch in _stream.AllEvents)
            {
                RemoteProcessBatch(batch, remoteReceiver);
            }
        }

        private readonly Lazy<IRemoteCallClient> _lazyRemoteCallClient;

        private void RemoteProcessBatch(EventBatch transaction, RemoteStreamReceiver<TModelId> remoteStreamReceiver)
        {
            // Sends the batch as RemoteStreamEvents with the sequence number cast to long; reading
            // AggregateId throws if Initialize has not run.
            _lazyRemoteCallClient.Value?.CallSync(
                    remoteStreamReceiver.RemoteQueue,
                    remoteStreamReceiver.Interface,
                    remoteStreamReceiver.Method,
                    new object[]
                    { new RemoteStreamEvents<TModelId>(AggregateId,transaction.TransactionId, (long)transaction.SeqNumber, transaction.TimeStampUTC, transaction.Events )});
        }

        private void RemoteProcessBatch(EventBatch transaction)
        {
            // Calls every remote receiver concurrently; Parallel.ForEach returns only after all
            // calls finish.
            Parallel.ForEach(_remoteProcessors, (item) =>
            {
                RemoteProcessBatch(transaction, item);
            });
        }

        public void Push(TransactionId transactionId, params IEvent<TModelId>[] events)
        {
            if (!_isInitialized)
                throw new InvalidOperationException("Initialize EventStream first");
            EventBatch batch = new EventBatch(transactionId, _nextBatchSequenceNumber++, events);
            // When the transaction has been undone, the batch is only recorded in it and reaches
            // the stream and models on redo.
            if (_knownTransactions.AddBatch(batch).IsInStream)
            {
                // Local models see the batch before it is stored, published on the messenger and
                // sent to remote receivers.
                ProcessBatch(batch);
                StoreBatch(batch);
                PublishBatch(batch);
                RemoteProcessBatch(batch);
            }
        }

        private void HandleUndoCommitInStreamCommand(UndoCommitInStreamCommand cmd)
        {
            if (!_isInitialized)
                throw new InvalidOperationException("Initialize EventStream first");

            Transaction eventTransaction;
            if (_knownTransactions.TryGet(cmd.TransactionId, out eventTransaction) &&
                eventTransaction != null &&
                eventTransaction.IsInStream)
            {
                foreach (var batch in eventTransaction.Batches)
                {
                    _stream.Remove(batch);
                }
                eventTransaction.IsInStream = false;

                // Every model is reset and rebuilt from the remaining batches; messenger listeners
                // get the single reset event rather than per-event messages.
                DoOnAllModels(x => x.Reset());

                foreach (var batch in _stream.AllEvents)
                {
                    ProcessBatch(batch);
                }

                _messenger.Send(_resetEvent);
            }
        }

        private void HandleRedoCommitInStreamCommand(RedoCommitInStreamCommand cmd)
        {
            if (!_isInitialized)
                throw new InvalidOperationException("Initialize EventStream first");

            Transaction eventTransaction;
            if (_knownTransactions.TryGet(cmd.TransactionId, out eventTransaction) &&
                eventTransaction != null &&
                !eventTransaction.IsInStream)
            {
                // Batches landing before the stream's end force a full reset and replay, as in
                // undo.
                if (_stream.Add(eventTransaction.Batches.ToArray()) == Stream.AddResult.AddRequiresReset)
                {
                    DoOnAllModels(x => x.Reset());
                    foreach (var batch in _stream.AllEvents)
                    {
                        ProcessBatch(batch);
                    }
                    _messenger.Send(_resetEvent);
                }
                else
                {
                    // Add already appended these batches at the end, so here they are only
                    // processed and published, in stream order.
                    foreach (var batch in eventTransaction.Batches.OrderBy(x => x.TimeStampUTC).ThenBy(x => x.SeqNumber))
                    {
                        ProcessBatch(batch);
                        PublishBatch(batch);
                    }
                }
                eventTransaction.IsInStream = true;
            }
        }

        private void HandleClearRedoStackInStreamCommand(ClearRedoStackInStreamCommand cmd)
        {
            if (!_isInitialized)
                throw new InvalidOperationException("Initialize EventStream first");

            // Forgets the transaction only if it is currently undone, after which it can no longer
            // be redone.
            _knownTransactions.ClearTransaction(cmd.TransactionId);
        }

        private void DoOnAllModels(Action<IQueryModel<IEvent<TModelId>>> doOnModel)
        {
            // Iterates a copy because dead references are removed from _processors inside the
            // loop.
            foreach (WeakReference reference in _processors.ToList())
            {
                if (reference.IsAlive)
                {
                    var processor = reference.Target as IQueryModel<IEvent<TModelId>>;
                    if (processor != null)
                    {
                        doOnModel(processor);
                        continue;
                    }
                }
                _processors.Remove(reference);
            }
        }

        private void ProcessBatch(EventBatch item)
        {
            foreach (var ev in item.Events)
            {
                // Each event goes to every live model before the next event starts.
                DoOnAllModels(x => FindHandlerAndProcess(x, ev));
            }
        }

        private static void FindHandlerAndProcess(IQueryModel<IEvent<TModelId>> model, IEvent<TModelId> @event)
        {
            var type = @event.GetType();
            try
            {
                // Prefers the most specific handler: if the model implements IQueryModel of the
                // event's concrete type, that interface's Process is called by reflection;
                // otherwise the general Process is used.
                if (type != typeof(IEvent<TModelId>))
                {
                    var closedGenericDef = typeof(IQueryModel<>).MakeGenericType(type);
                    if (closedGenericDef.IsAssignableFrom(model.GetType()))
                    {
                        closedGenericDef.InvokeMember("Process", System.Reflection.BindingFlags.InvokeMethod, null, model, new[] { @event });
                        return;
                    }
                }
                model.Process(@event);
            }
            catch (System.Reflection.TargetInvocationException ex)
            {
                // Reflection wraps handler exceptions in TargetInvocationException; the inner
                // exception is rethrown inside QueryModelException.
                throw new QueryModelException(ex.InnerException); ;
            }
        }

        private void StoreBatch(EventBatch batch)
        {
            _stream.Add(batch);
        }

        private void PublishBatch(EventBatch batch)
        {
            foreach (var ev in batch.Events)
            {
                // Each event is sent separately on the messenger, in batch order.
                _messenger.Send(ev);
            }
        }
    }
}
