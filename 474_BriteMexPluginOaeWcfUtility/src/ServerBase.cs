/*
 * Base for a duplex service object. It keeps one IEventHelper per WCF session, which the derived
 * service adds, removes and disposes. A timer started in the constructor raises HeartBeatEvent
 * every 5000 ms. The SafeCall and SafeCallFunc wrappers keep any exception from reaching WCF: the
 * exception is passed to the current EventHelper and logged, and the call returns normally or with
 * a default result.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Timers;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Oae.WcfUtility
{
    public abstract class ServerBase
    {
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so HeartBeatEvent handlers
        /// run there.
        /// </summary>
        private Timer heartBeatTimer;

        public ServerBase()
        {
            // Runs before the derived constructor body, so the heartbeat is already ticking while
            // the derived service initializes.
            StartHeartBeat();
        }

        /// <summary>
        /// May be null, in which case exception reports are only logged.
        /// </summary>
        protected abstract IEventHelper EventHelper { get; }

        /// <summary>
        /// The event helper of each connected client, by its WCF session (set by the server's EnableEvents).
        /// </summary>
        private readonly Dictionary<string, IEventHelper> sessionHelpers = new Dictionary<string, IEventHelper>();

        /// <summary>
        /// The calling client's session id.
        /// </summary>
        protected static string CurrentSessionId
        {
            // Needs an active OperationContext, so it is valid only inside a service operation;
            // sessionless calls all share the empty-string key.
            get { return OperationContext.Current.SessionId ?? string.Empty; }
        }

        protected void AddSessionHelper(IEventHelper helper)
        {
            // The indexer assignment replaces any helper already stored for this session without
            // disposing it.
            sessionHelpers[CurrentSessionId] = helper;
        }

        /// <summary>
        /// Disconnects the calling client: its event helper is removed and disposed; returns it (null when it had none).
        /// </summary>
        protected IEventHelper RemoveSessionHelper()
        {
            IEventHelper helper;
            if (!sessionHelpers.TryGetValue(CurrentSessionId, out helper))
            {
                return null;
            }

            // The helper is removed before it is disposed, so the map no longer holds it even if
            // Dispose throws.
            sessionHelpers.Remove(CurrentSessionId);
            ((IDisposable)helper).Dispose();
            return helper;
        }

        protected void DisposeSessionHelpers()
        {
            // Iterates a copy of the values, so the dictionary is not being enumerated while the
            // helpers are disposed.
            foreach (IEventHelper helper in new List<IEventHelper>(sessionHelpers.Values))
            {
                ((IDisposable)helper).Dispose();
            }

            sessionHelpers.Clear();
        }

        /// <summary>
        /// A plain flag that the client sets and reads over IServerSurveilance; ClientBase treats
        /// true as proof that the service is still answering.
        /// </summary>
        public bool Initialized { get; set; }

        #region  ************ Hearbeat ************

        private void StartHeartBeat()
        {
            // The interval comes from GetExpectedHeartBeat, 5000 ms, and AutoReset defaults to
            // true, so the timer keeps firing every 5 s.
            heartBeatTimer = new Timer(GetExpectedHeartBeat());
            heartBeatTimer.Elapsed += new ElapsedEventHandler(heartBeatTimer_Elapsed);
            heartBeatTimer.Start();
        }

        public event EventHandler HeartBeatEvent;

        private void heartBeatTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (HeartBeatEvent != null)
            {
                HeartBeatEvent(this, EventArgs.Empty);
            }
        }

        #endregion

        #region  ************ Utility ************

        /// <summary>
        /// Not virtual, so every derived service reports 5000 ms, which ClientBase turns into a
        /// 7000 ms surveillance timeout.
        /// </summary>
        public int GetExpectedHeartBeat()
        {
            return 5000;
        }

        /// <summary>
        /// Any exception is swallowed: it is reported to EventHelper, then the delegate's ToString
        /// (its type name) plus " Failed" and the full trace are logged, and default(TResult) is
        /// returned, e.g. 0 for int.
        /// </summary>
        protected TResult SafeCallFunc<TResult>(Func<TResult> func)
        {
            try
            {
                return func();
            }
            catch (Exception e)
            {
                ReportUnhandledException(e);
                OdsTrace.Instance.WriteError(func.ToString() + " Failed");
                OdsTrace.Instance.TraceException(e);

            }

            return default(TResult);
        }

        protected TResult SafeCallFunc<T1, TResult>(Func<T1, TResult> func, T1 arg1)
        {
            try
            {
                return func(arg1);

            }
            catch (Exception e)
            {
                ReportUnhandledException(e);
                OdsTrace.Instance.WriteError(func.ToString() + " Failed");
                OdsTrace.Instance.TraceException(e);

            }

            return default(TResult);
        }

        /// <summary>
        /// Reads EventHelper once, so the null check and the call see the same helper.
        /// </summary>
        private void ReportUnhandledException(Exception e)
        {
            IEventHelper eventHelper = EventHelper;

            if (eventHelper != null)
            {
                eventHelper.UnhandledExceptionOccured(e);
            }
        }

        protected TResult SafeCallFunc<T1, T2, TResult>(Func<T1, T2, TResult> func, T1 arg1, T2 arg2)
        {
            try
            {
                return func(arg1, arg2);

            }
            catch (Exception e)
            {
                ReportUnhandledException(e);
                OdsTrace.Instance.WriteError(func.ToString() + " Failed");
                OdsTrace.Instance.TraceException(e);

            }

            return default(TResult);
        }

        protected TResult SafeCallFunc<T1, T2, T3, TResult>(Func<T1, T2, T3, TResult> func, T1 arg1, T2 arg2, T3 arg3)
        {
            try
            {
                return func(arg1, arg2, arg3);
            }
            catch (Exception e)
            {
                ReportUnhandledException(e);
                OdsTrace.Instance.WriteError(func.ToString() + " Failed");
                OdsTrace.Instance.TraceException(e);

            }

            return default(TResult);
        }

        /// <summary>
        /// Void counterpart of SafeCallFunc, with the same report-and-log handling.
        /// </summary>
        protected void SafeCall(Action action)
        {
            try
            {
                action();

            }
            catch (Exception e)
            {
                ReportUnhandledException(e);
                OdsTrace.Instance.WriteError(action.ToString() + " Failed");
                OdsTrace.Instance.TraceException(e);

            }
        }

        protected void SafeCall<T1>(Action<T1> action, T1 arg1)
        {
            try
            {
                action(arg1);

            }
            catch (Exception e)
            {
                ReportUnhandledException(e);
                OdsTrace.Instance.WriteError(action.ToString() + " Failed");
                OdsTrace.Instance.TraceException(e);

            }
        }

        protected void SafeCall<T1, T2>(Action<T1, T2> action, T1 arg1, T2 arg2)
        {
            try
            {
                action(arg1, arg2);

            }
            catch (Exception e)
            {
                ReportUnhandledException(e);
                OdsTrace.Instance.WriteError(action.ToString() + " Failed");
                OdsTrace.Instance.TraceException(e);

            }
        }

        /// <summary>
        /// Nested delegate that shadows System.Action in this class and its derived classes, so
        /// SafeCall(Action) takes this type.
        /// </summary>
        protected delegate void Action();
        #endregion
    }
}
