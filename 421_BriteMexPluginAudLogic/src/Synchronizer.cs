namespace BriteMex.Plugin.Aud.Logic
{
    using System;
    using System.Threading;
    using BriteMex.Diagnostics;

    /// <summary>
    /// Brings device events onto the thread of the user interface: the synchronization context of
    /// the thread that first asks for the instance (the UI thread when the plug-in starts) receives
    /// the callbacks. Without a context (tests, services) callbacks run on the calling thread.
    /// Errors raised in a callback are reported through ErrorReceived.
    /// </summary>
    public sealed class Synchronizer
    {
        private static readonly object instanceLock = new object();
        private static Synchronizer instance;
        private readonly SynchronizationContext context;

        private Synchronizer(SynchronizationContext context)
        {
            this.context = context;
        }

        /// <summary>Raised with an exception that a synchronized callback threw.</summary>
        public event ThreadExceptionEventHandler ErrorReceived;

        public static Synchronizer GetInstance()
        {
            return GetInstance(null);
        }

        /// <summary>The one instance; caller names the asker for the trace.</summary>
        public static Synchronizer GetInstance(string caller)
        {
            lock (instanceLock)
            {
                if (instance == null)
                {
                    instance = new Synchronizer(SynchronizationContext.Current);
                    OdsTrace.Instance.WriteVerbose("Synchronizer created" + (caller == null ? "" : " for " + caller));
                }
                return instance;
            }
        }

        /// <summary>Runs callback on the UI thread without waiting for it.</summary>
        public void Synchronize(SendOrPostCallback callback)
        {
            Synchronize(callback, null);
        }

        public void Synchronize(SendOrPostCallback callback, object state)
        {
            if (context == null || context == SynchronizationContext.Current)
            {
                Run(callback, state);
            }
            else
            {
                context.Post(s => Run(callback, s), state);
            }
        }

        /// <summary>Runs action on the UI thread and returns when it has run.</summary>
        public void Invoke(ThreadStart action)
        {
            if (context == null || context == SynchronizationContext.Current)
            {
                Run(s => action(), null);
            }
            else
            {
                context.Send(s => Run(x => action(), s), null);
            }
        }

        /// <summary>Reports an error of a device or callback to the ErrorReceived listeners.</summary>
        public void OnErrorReceived(Exception exception)
        {
            ThreadExceptionEventHandler handler = ErrorReceived;
            if (handler != null)
            {
                handler(this, new ThreadExceptionEventArgs(exception));
            }
            else
            {
                OdsTrace.Instance.WriteError("Unhandled device error: " + exception);
            }
        }

        private void Run(SendOrPostCallback callback, object state)
        {
            try
            {
                callback(state);
            }
            catch (Exception ex)
            {
                OnErrorReceived(ex);
            }
        }
    }
}
