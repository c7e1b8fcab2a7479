using System;
using BriteMex.Diagnostics;
using System.ComponentModel;

namespace BriteMex.Plugin.Vsm.Logic.ServiceInterface
{
	public abstract class EventSync
	{
    /// <summary>
    /// SyncObject is needed for invoking synchonisation by the Shared code. The property is set by the concrete AbstractController, where
    /// SupplySyncObject is called.
    /// </summary>
    public abstract ISynchronizeInvoke SyncObject {
      get;
      set;
    }

    internal abstract bool Disposing {
      get;
    }

    #region Public methods

    public abstract void SupplySyncObject();

    #endregion

    /// <summary>
    /// Delivers an event synchronously through syncEventHandler, then asynchronously through
    /// asyncEventHandler; the asynchronous part runs in finally so it is still sent when the
    /// synchronous handler throws. asyncResult is passed by ref so a completed earlier BeginInvoke
    /// can be ended and cleared here.
    /// </summary>
    protected internal void SendEvent(Delegate syncEventHandler, Delegate asyncEventHandler, object sender, EventArgs e, ref IAsyncResult asyncResult) {
      //Release all memory and resources before the GC in case the application is being terminated.
      if (this.Disposing) {
        return;
      }

      object[] eventParams = new object[] {sender, e};

      try {
        if (syncEventHandler != null) {
          //Optional synchronous part
          //Optionally supply sync object
          SupplySyncObject();

          //Check object availability
          if (SyncObject != null) {
            //Send thread synchronized to testgui
            if (SyncObject.InvokeRequired) {
              // Exceptions from a marshalled call are swallowed, so a handler failure on the UI
              // thread never reaches the sender, unlike the direct call below.
              try {
                // Aanroepen werkt NIET in het geval de device uitgeschakeld is/wordt tijdens nog lopende events.
                SyncObject.Invoke(syncEventHandler, eventParams);
              } catch (Exception) {
              }
            } else {
              // Dynamic invoke
              try {
                // DynamicInvoke wraps handler exceptions; the inner one is rethrown so callers see
                // the handler's own exception type, though its original stack trace is lost.
                syncEventHandler.DynamicInvoke(eventParams);
              } catch (System.Reflection.TargetInvocationException tie) {
                // Trow inner exception so it is the received by the caller
                throw tie.InnerException;
              }
            }
          } else {
            // Without a sync object the event is dropped with only a trace warning, so handlers
            // can silently miss events.
            OdsTrace.Instance.WriteWarning(string.Format("Event '{0}' Suppressed. No Main thread control available.", syncEventHandler.Method.Name));
          }
        }
      } finally {
        //End the asynchronous BeginInvoke in case of an unhandled exception
        if (asyncResult != null && asyncResult.IsCompleted && SyncObject != null) {
          // EndInvoke is called only when the earlier call has already completed, so this never
          // blocks waiting for the UI thread.
          SyncObject.EndInvoke(asyncResult);
          asyncResult = null;
        }

        if (asyncEventHandler != null) {
          //Optional asynchronous part
          //Optionally supply sync object
          SupplySyncObject();

          //Check object availability
          if (SyncObject != null) {
            if (SyncObject.InvokeRequired) {
              //Send thread asynchronous to testgui
              SyncObject.BeginInvoke(asyncEventHandler, eventParams);
            } else {
              // Dynamic invoke
              try {
                asyncEventHandler.DynamicInvoke(eventParams);
              } catch (System.Reflection.TargetInvocationException tie) {
                // Trow inner exception so it is the received by the caller
                throw tie.InnerException;
              }
            }
          } else {
            OdsTrace.Instance.WriteWarning(string.Format("Event '{0}' Suppressed. No Main thread control available.", asyncEventHandler.Method.Name));
          }
        }
      }
    }
	}
}
