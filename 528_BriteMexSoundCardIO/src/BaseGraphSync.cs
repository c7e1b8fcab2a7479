/*
 * Ties a graph object to the thread that built it. The constructor records that thread and its
 * SynchronizationContext. SyncSend then runs a callback directly on that thread or marshals it
 * there, and DisposeSynced uses this path to run Dispose.
 */
using System;
using System.Threading;
using MSVidCtlLib;
using BriteMex.SoundUtility;

namespace BriteMex.SoundCardIO
{
    public abstract class BaseGraphSync : BaseGraph
    {
        private int creatorThreadId;
        private SynchronizationContext synchronizationContext;

        [CLSCompliant(false)]
        public BaseGraphSync(IGraphBuilder existingFilterGraph, DSDevice renderId, BriteMex.SoundUtility.MixerControl.MixerPreferences mixerPreferences)
            :base(existingFilterGraph,renderId,mixerPreferences)
        {
            this.creatorThreadId = Thread.CurrentThread.ManagedThreadId;
            // Null when the constructing thread has no context installed, which later makes
            // cross-thread SyncSend calls throw.
            this.synchronizationContext = SynchronizationContext.Current;
        }

        protected bool CanAccess
        {
            get { return creatorThreadId == Thread.CurrentThread.ManagedThreadId; }
        }

        protected void SyncSend(SendOrPostCallback callback, object arg)
        {
            if (CanAccess)
            {
                callback(arg);
            }
            else if (synchronizationContext != null)
            {
                // Send blocks the caller until the callback has run on the context's thread.
                synchronizationContext.Send(callback, arg);
            }
            else
            {
                throw new InvalidOperationException("Method cannot be acccessed. No SynchronizationContext available");
            }
        }

        void disposeArg(object arg) {
            Dispose();
        }

        public void DisposeSynced() {
            this.SyncSend(new SendOrPostCallback(disposeArg), null);
        }
    }
}
