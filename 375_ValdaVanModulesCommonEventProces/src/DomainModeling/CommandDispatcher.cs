/*
 * Runs domain commands either inline on the thread that created the dispatcher or on one
 * background worker that drains a queue. EnqueueCommand makes that choice under threadStartlock.
 * It runs inline only when called from the creation thread, the queue is empty and the worker is
 * not inside a handler call. Otherwise it starts the worker on first need, enqueues the command
 * and signals the AutoResetEvent. Both paths call the handler given to Initialize and report its
 * exceptions as an ErrorEvent through the messenger. Dispose raises a flag and wakes the worker so
 * its loop ends.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;

namespace ValdaVan.Modules.Common.EventProcessing.DomainModeling
{
    [RegisterType(typeof(ICommandDispatcher))]
    public class CommandDispatcher : ICommandDispatcher, IDependency, IDisposable
    {
        /// <summary>
        /// Supplied by Initialize and called by both the inline path and the worker, so it has to
        /// be set before the first command arrives.
        /// </summary>
        private Action<IDomainCommand> _handler;
        private ILogger _logger;

        private readonly IMessenger _messenger;

        private readonly ConcurrentQueue<IDomainCommand> _cmdQueue = new ConcurrentQueue<IDomainCommand>();
        /// <summary>
        /// A Set with no waiting thread leaves the event signalled once. Several Sets before the
        /// next WaitOne count as a single wakeup, which is why the worker empties the whole queue
        /// each time it wakes.
        /// </summary>
        private AutoResetEvent _commandReceivedEvent = new AutoResetEvent(false);
        /// <summary>
        /// Guards the worker-started flag, the dispatcher-level counter and the inline-or-queue
        /// decision together. This keeps the emptiness check and the enqueue consistent with the
        /// worker's counter updates.
        /// </summary>
        private readonly object threadStartlock = new object();

        private bool _disposing;
        /// <summary>
        /// Set under the lock before the thread starts, so concurrent callers cannot start a second
        /// worker while it is true.
        /// </summary>
        private bool commmandDispatcherThreadRunning;

        /// <summary>
        /// Depth of inline handler calls on the creation thread. A handler that enqueues another
        /// command while the queue is empty and the worker is idle nests one level deeper.
        /// </summary>
        private int _executingCommandLevelOnMainThread;
        /// <summary>
        /// Nonzero while the worker is inside a handler call. The inline path requires zero, so a
        /// command from the creation thread is queued behind work in progress instead of overtaking
        /// it.
        /// </summary>
        private int _executingCommandLevelOnDispatcherThread;
        private readonly int _creationThreadId;
        
        public CommandDispatcher(ILogger logger, IMessenger messenger)
        {
            _logger = logger;
            _messenger = messenger;
            // Only calls made later from this same thread can take the inline path.
            _creationThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        private void StartDispatcherThread()
        {
            // A background thread does not keep the process alive at shutdown.
            var dispatcherThread = new Thread(CommandDispatcherThread) {Name = "CommandDispatcherThread", IsBackground = true};
            dispatcherThread.Start();
        }

        public void EnqueueCommand(IDomainCommand cmd)
        {
            // After Dispose, commands are dropped without any notice.
            if (_disposing)
                return;

            // avoid deadlock when _commandReceivedEvent is not read by thread and event is full
            bool commandIsExecutedOnMainThread = false;

            lock (threadStartlock)
            {
                // Example: on the creation thread with an empty queue and an idle worker, command
                // B runs inline at once. If the worker is still handling command A, B is enqueued
                // instead and runs after A.
                if ((Thread.CurrentThread.ManagedThreadId == _creationThreadId) &&
                    _cmdQueue.IsEmpty &&
                    _executingCommandLevelOnDispatcherThread == 0)
                {
                    commandIsExecutedOnMainThread = true;
                    _executingCommandLevelOnMainThread++;
                }
                else
                {
                    // check threadIsRunning and start thread if not the case. - note locked
                    if (!commmandDispatcherThreadRunning)
                    {
                        // Raised before StartDispatcherThread, so the next caller to take the lock
                        // sees a worker as already started.
                        commmandDispatcherThreadRunning = true;
                        StartDispatcherThread();
                    }

                    // enqueue command andd signal commandReceivedEvent
                    _cmdQueue.Enqueue(cmd);
                    // The signal follows the enqueue, so the woken worker finds the command.
                    _commandReceivedEvent.Set();
                }
            }

            if (commandIsExecutedOnMainThread)
            {
                try
                {
                    // Runs after the lock is released, so other threads can enqueue while this
                    // handler works.
                    _handler(cmd);    
                }
                catch (Exception e)
                {
                    _messenger.Send(new ErrorEvent(e));
                }

                _executingCommandLevelOnMainThread--;
            }
        }

        public void Initialize(Action<IDomainCommand> handler)
        {
            _handler = handler;
        }

        private void CommandDispatcherThread()
        {
            try
            {
                _logger.WriteInfo("CommandDispatcherThread started");

                while (!_disposing)
                {
                    // Blocks until EnqueueCommand or Dispose calls Set.
                    _commandReceivedEvent.WaitOne(); // Wait until something is put into commandquery

                    // Empties everything queued since the last wakeup and stops early once
                    // disposing.
                    while(!_disposing && !_cmdQueue.IsEmpty)
                    {
                        // increment executing commands (thread safe)
                        lock (threadStartlock)
                        {
                            // Raised under the lock so EnqueueCommand sees the worker as busy and
                            // queues new commands instead of running them inline.
                            _executingCommandLevelOnDispatcherThread++;
                        }

                        try
                        {
                            IDomainCommand cmd;
                            if (_cmdQueue.TryDequeue(out cmd))
                            {
                                _handler(cmd);
                            }
                            else
                            {
                                // Handled by the catch below and reported as an ErrorEvent like
                                // any handler failure.
                                throw new Exception("Could not dequeue command queue");
                            }
                        }
                        catch (Exception e)
                        {
                            // Failures that occur after Dispose are not reported.
                            if (!_disposing)
                                _messenger.Send(new ErrorEvent(e));
                        }

                        // decrement executing commands (thread safe)
                        lock (threadStartlock)
                        {
                            if (_executingCommandLevelOnDispatcherThread == 0)
                            {
                                // Thrown outside the inner try, so it reaches the outer catch, is
                                // logged and ends the worker thread.
                                throw new Exception("Another thread has decremented _executingCommandLevelOnDispatcherThread");
                            }

                            _executingCommandLevelOnDispatcherThread--;
                        }

                    }
                }

                // Reached only when the loop ends because of disposal.
                commmandDispatcherThreadRunning = false;
                _logger.WriteInfo("CommandDispatcherThread ended successfully");
            }
            catch (Exception e)
            {
                // Logging is wrapped as well, so no exception escapes the thread method.
                try
                {
                    _logger.WriteInfo("CommandDispatcherThread ended with error: " + e.Message);
                }
                catch
                {
                }
            }
        }

        public void Dispose()
        {
            // The worker finishes its current handler call, sees the flag and exits. Commands
            // still in the queue are never run.
            _disposing = true;
            _commandReceivedEvent.Set();
        }
    }
}
