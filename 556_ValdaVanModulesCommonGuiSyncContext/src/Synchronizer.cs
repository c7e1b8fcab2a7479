/*
 * Post and Send marshal a delegate to the stored synchronization context. With no context, Post
 * uses the thread pool and Send uses the calling thread. Incoming actions go through them, sync or
 * async. Outgoing actions run directly on the calling thread, or with Task.Run when async. The
 * Func overloads simply call the function. Run wraps every path except synchronous outgoing
 * actions and the Funcs, and offers an exception to UnhandledException listeners before
 * rethrowing.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.GuiSyncContext.Interface;

namespace ValdaVan.Modules.Common.GuiSyncContext
{
    /// <summary>
    /// Keeps the GUI thread and the calls to and from other processes apart: incoming actions run
    /// on the GUI thread (through the synchronization context of ISyncObject), outgoing calls run
    /// on the calling thread, or on a worker thread when asynchronous. An exception of an incoming
    /// action is raised as UnhandledException and thrown on unless a listener marks it handled.
    /// </summary>
    [RegisterType(typeof(ISynchronizer))]
    public class Synchronizer : ISynchronizer, IGlobalSingletonDependency
    {
        /// <summary>
        /// Taken from ISyncObject at construction and replaceable through the setter. Null selects
        /// the thread-pool and calling-thread fallbacks.
        /// </summary>
        private SynchronizationContext _synchronizationContext;

        public Synchronizer(ISyncObject syncObject)
        {
            _synchronizationContext = syncObject.SynchronizationContext;
        }

        public SynchronizationContext SynchronizationContext
        {
            set { _synchronizationContext = value; }
        }

        public event EventHandler<SynchronizerExceptionEventArgs> UnhandledException;

        public void Post(Action<object> action, object state)
        {
            // Either way, Post returns before the action runs.
            if (_synchronizationContext == null)
                ThreadPool.QueueUserWorkItem(s => Run(() => action(s)), state);
            else
                _synchronizationContext.Post(s => Run(() => action(s)), state);
        }

        public void Send(Action<object> action, object state)
        {
            // Runs inline when there is no context or the caller is already on it, which skips
            // marshalling to the current thread.
            if (_synchronizationContext == null || _synchronizationContext == SynchronizationContext.Current)
                Run(() => action(state));
            else
                _synchronizationContext.Send(s => Run(() => action(s)), state);
        }

        public void ExecuteIncomingAction(Action action, bool asyncOperation = false)
        {
            // Asynchronous calls return at once. Synchronous calls block until the action has run,
            // and an unhandled exception reaches the caller.
            if (asyncOperation)
                Post(s => action(), null);
            else
                Send(s => action(), null);
        }

        public void ExecuteIncomingAction<T1>(Action<T1> action, T1 arg1, bool asyncOperation = false)
        {
            // The arguments are captured when this is called, so later changes to a variable the
            // caller passed do not affect the queued call.
            ExecuteIncomingAction(() => action(arg1), asyncOperation);
        }

        public void ExecuteIncomingAction<T1, T2>(Action<T1, T2> action, T1 arg1, T2 arg2, bool asyncOperation = false)
        {
            ExecuteIncomingAction(() => action(arg1, arg2), asyncOperation);
        }

        public void ExecuteIncomingAction<T1, T2, T3>(Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3, bool asyncOperation = false)
        {
            ExecuteIncomingAction(() => action(arg1, arg2, arg3), asyncOperation);
        }

        public void ExecuteOutgoingAction(Action action, bool asyncOperation = false)
        {
            // The async path returns without waiting for the task. The synchronous path calls the
            // action without Run, so its exceptions go straight to the caller and
            // UnhandledException is not raised.
            if (asyncOperation)
                Task.Run(() => Run(action));
            else
                action();
        }

        public void ExecuteOutgoingAction<T1>(Action<T1> action, T1 arg1, bool asyncOperation = false)
        {
            ExecuteOutgoingAction(() => action(arg1), asyncOperation);
        }

        public void ExecuteOutgoingAction<T1, T2>(Action<T1, T2> action, T1 arg1, T2 arg2, bool asyncOperation = false)
        {
            ExecuteOutgoingAction(() => action(arg1, arg2), asyncOperation);
        }

        public void ExecuteOutgoingAction<T1, T2, T3>(Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3, bool asyncOperation = false)
        {
            ExecuteOutgoingAction(() => action(arg1, arg2, arg3), asyncOperation);
        }

        /// <summary>
        /// Functions always run on the calling thread, bypassing the context and the exception
        /// event.
        /// </summary>
        public TResult ExecuteOutgoingFunc<TResult>(Func<TResult> func)
        {
            return func();
        }

        public TResult ExecuteOutgoingFunc<T1, TResult>(Func<T1, TResult> func, T1 arg1)
        {
            return func(arg1);
        }

        public TResult ExecuteOutgoingFunc<T1, T2, TResult>(Func<T1, T2, TResult> func, T1 arg1, T2 arg2)
        {
            return func(arg1, arg2);
        }

        public TResult ExecuteOutgoingFunc<T1, T2, T3, TResult>(Func<T1, T2, T3, TResult> func, T1 arg1, T2 arg2, T3 arg3)
        {
            return func(arg1, arg2, arg3);
        }

        private void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                // Listeners share one RefHandled, and any of them can set Handled. If one does,
                // the exception is swallowed and the call completes normally; otherwise throw;
                // rethrows it with its original stack trace.
                var handled = new RefHandled();
                UnhandledException?.Invoke(this, new SynchronizerExceptionEventArgs(e, handled));
                if (!handled.Handled)
                    throw;
            }
        }
    }
}
