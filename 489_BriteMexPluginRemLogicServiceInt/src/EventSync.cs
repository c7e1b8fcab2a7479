using System;
using System.ComponentModel;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    /// <summary>
    /// Base of the REM event senders (the service interface and its player control): each event goes
    /// synchronously to its Sync handlers, then to its Async handlers, on the thread of SyncObject.
    /// The same scheme as the VSM service interface's EventSync (523), whose Disposing is internal to it.
    /// </summary>
    public abstract class EventSync
    {
        public abstract ISynchronizeInvoke SyncObject { get; set; }

        internal abstract bool Disposing { get; }

        public abstract void SupplySyncObject();

        /// <summary>The sender's part of a teardown: the sync object is let go, so nothing is marshalled to it afterwards.</summary>
        protected void Dispose()
        {
            SyncObject = null;
        }

        protected internal void SendEvent(Delegate syncEventHandler, Delegate asyncEventHandler, object sender, EventArgs e, ref IAsyncResult asyncResult)
        {
            if (this.Disposing)
            {
                return;
            }
            object[] eventParams = new object[] { sender, e };
            try
            {
                if (syncEventHandler != null)
                {
                    SupplySyncObject();
                    if (SyncObject == null)
                    {
                        OdsTrace.Instance.WriteWarning(string.Format("Event '{0}' Suppressed. No Main thread control available.", syncEventHandler.Method.Name));
                    }
                    else if (SyncObject.InvokeRequired)
                    {
                        try { SyncObject.Invoke(syncEventHandler, eventParams); } catch (Exception) { }
                    }
                    else
                    {
                        Invoke(syncEventHandler, eventParams);
                    }
                }
            }
            finally
            {
                if (asyncResult != null && asyncResult.IsCompleted && SyncObject != null)
                {
                    SyncObject.EndInvoke(asyncResult);
                    asyncResult = null;
                }
                if (asyncEventHandler != null)
                {
                    SupplySyncObject();
                    if (SyncObject == null)
                    {
                        OdsTrace.Instance.WriteWarning(string.Format("Event '{0}' Suppressed. No Main thread control available.", asyncEventHandler.Method.Name));
                    }
                    else if (SyncObject.InvokeRequired)
                    {
                        SyncObject.BeginInvoke(asyncEventHandler, eventParams);
                    }
                    else
                    {
                        Invoke(asyncEventHandler, eventParams);
                    }
                }
            }
        }

        private static void Invoke(Delegate handler, object[] eventParams)
        {
            try
            {
                handler.DynamicInvoke(eventParams);
            }
            catch (System.Reflection.TargetInvocationException tie)
            {
                throw tie.InnerException;
            }
        }
    }
}
