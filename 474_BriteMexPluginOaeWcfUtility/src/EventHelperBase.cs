/*
 * Server-side helper that holds one client's callback and an event source for a session. Derived
 * classes wrap each callback call in SafeCallBack or SafeCallBackFunc. If the channel is disposed,
 * aborted or faulted, the exception is logged, RemoveMe fires with the session id, and the call
 * returns normally (with a default result for functions); any other exception is rethrown. The
 * constructor subscribes to the server's HeartBeatEvent, so Dispose must run to remove that
 * subscription and release the callback and source.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.WcfUtility
{
    using Action = System.Action;

    public partial class EventHelperBase<TEventSource, TCallBack> : IEventHelper, IDisposable
        where TEventSource : class
        where TCallBack : class, ICallBack
    {
        protected TCallBack callback;
        protected TEventSource eventSource;
        /// <summary>
        /// Subscribers to RemoveMe receive this value as the event argument.
        /// </summary>
        protected string SessionId { get; set; }
        private IWcfServer server;

        #region  ************ Remove event ************
        public event EventHandler<EventArgs<string>> RemoveMe;
        #endregion

        /// <summary>
        /// Exceptions meaning the callback channel is gone; subclasses of these also match.
        /// </summary>
        private List<Type> unrecoverableExceptions
            = new List<Type>
                  {
                      typeof (ObjectDisposedException),
                      typeof (CommunicationObjectAbortedException),
                      typeof (CommunicationObjectFaultedException),};

        protected EventHelperBase(string sessionId, TEventSource eventSource, TCallBack callback, IWcfServer server)
        {
            this.callback = callback;
            this.eventSource = eventSource;
            SessionId = sessionId;
            this.server = server;

            // From here on the server holds a reference to this helper until Dispose removes it.
            server.HeartBeatEvent += this.server_HeartBeatEvent;

        }

        protected bool ExceptionIsUnrecoverable(Exception e)
        {
            Type type = e.GetType();
            foreach (Type exceptionType in unrecoverableExceptions)
            {
                // The exact type or a derived type matches. A subclass of ObjectDisposedException
                // counts, while a plain CommunicationException does not.
                if (type == exceptionType || type.IsSubclassOf(exceptionType))
                {
                    return true;
                }
            }

            return false;
        }

        protected void SafeCallBack(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                // A swallowed exception ends the call with no result, and throw; rethrows the
                // original with its stack trace intact.
                if (!HandleException(e))
                {
                    throw;
                }
            }
        }

        protected void SafeCallBack<T1>(Action<T1> action, T1 arg1)
        {
            try
            {
                action(arg1);
            }
            catch (Exception e)
            {
                if (!HandleException(e))
                {
                    throw;
                }
            }
        }

   

        /// <summary>
        /// Returns true only for unrecoverable exceptions, after asking subscribers to drop this
        /// helper; the warning is written for every exception.
        /// </summary>
        private bool HandleException(Exception e)
        {
            OdsTrace.Instance.WriteWarning(string.Format("Exception occurred - EventHelperBase/HandleException. Exception was {0}", e.Message));
            
            if (ExceptionIsUnrecoverable(e))
            {
                lock (this)
                {
                    if (RemoveMe != null)
                    {
                        OdsTrace.Instance.WriteError(string.Format("The EventHelper: {0} Removed due to the exception {1} with message {2}", GetType().ToString(), e.ToString(), e.Message));
                        RemoveMe(this, new EventArgs<string>(SessionId));
                    }
                }

                return true;
            }

            return false;
        }


        /// <summary>
        /// IEventHelper entry point that ServerBase.ReportUnhandledException calls when a server
        /// operation throws; it hands the exception to SendException.
        /// </summary>
        public void UnhandledExceptionOccured(Exception e)
        {
            SendException(e);
        }
        
        /// <summary>
        /// Flattens an exception and its inner chain into a list, outermost first, which is the
        /// order ClientBase.HandleUnhandledException nests them back in.
        /// </summary>
        private List<ExceptionInfo> GetExceptionInfo(Exception e)
        {
            int exceptionCount = 0;
            List<ExceptionInfo> exceptionList = new List<ExceptionInfo>();

            GetExceptionInfo(e, exceptionCount, exceptionList);

            return exceptionList;
        }

        private void GetExceptionInfo(Exception e, int exceptionCount, List<ExceptionInfo> exceptionList)
        {
            ExceptionInfo exceptionInfo;

            // TargetSite is null for an exception that was never thrown, and an empty name is sent
            // in that case.
            exceptionInfo = new ExceptionInfo(e.Source, e.Message, (e.TargetSite != null) ? e.TargetSite.Name : "", e.StackTrace);

            exceptionList.Add(exceptionInfo);

            if (e.InnerException != null)
            {
                // The post-increment compares the old count. With innerExceptionMaxCount 2, levels
                // 0, 1 and 2 are added and the third inner exception is dropped, so the list holds
                // at most innerExceptionMaxCount + 1 entries.
                if (exceptionCount++ < ExceptionInfo.innerExceptionMaxCount)
                {
                    // Recursive call for inner exceptions
                    GetExceptionInfo(e.InnerException, exceptionCount, exceptionList);
                }
            }
        }


        protected void SafeCallBack<T1, T2>(Action<T1, T2> action, T1 arg1, T2 arg2)
        {
            try
            {
                action(arg1, arg2);
            }
            catch (Exception e)
            {
                if (!HandleException(e))
                {
                    throw;
                }
            }
        }

        protected void SafeCallBack<T1, T2, T3>(Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3)
        {
            try
            {
                action(arg1, arg2, arg3);
            }
            catch (Exception e)
            {
                if (!HandleException(e))
                {
                    throw;
                }
            }
        }

        protected void SafeCallBack<T1, T2, T3, T4>(Action<T1, T2, T3,T4> action, T1 arg1, T2 arg2, T3 arg3,T4 arg4)
        {
            try
            {
                action(arg1, arg2, arg3, arg4);
            }
            catch (Exception e)
            {
                if (!HandleException(e))
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// When the exception is swallowed, the caller gets default(TResult), e.g. false or null,
        /// and cannot tell it apart from a real result.
        /// </summary>
        protected TResult SafeCallBackFunc<TResult>(Func<TResult> func)
        {
            try
            {
                return func();
            }
            catch (Exception e)
            {
                if (!HandleException(e))
                {
                    throw;
                }
            }
            return default(TResult);
        }

        protected TResult SafeCallBackFunc<T1, TResult>(Func<T1, TResult> func, T1 arg1)
        {
            try
            {
                return func(arg1);
            }
            catch (Exception e)
            {
                if (!HandleException(e))
                {
                    throw;
                }
            }

            return default(TResult);
        }

        protected TResult SafeCallBackFunc<T1, T2, TResult>(Func<T1, T2, TResult> func, T1 arg1,T2 arg2)
        {
            try
            {
                return func(arg1, arg2);
            }
            catch (Exception e)
            {
                if (!HandleException(e))
                {
                    throw;
                }
            }

            return default(TResult);
        }

        /// <summary>
        /// This overload is named SafeCallBack although it returns a value; overload resolution
        /// picks it from the Func argument.
        /// </summary>
        protected TResult SafeCallBack<T1, T2, T3, TResult>(Func<T1, T2, T3, TResult> func, T1 arg1,T2 arg2, T3 arg3)
        {
            try
            {
                return func(arg1, arg2, arg3);
            }
            catch (Exception e)
            {
                if (!HandleException(e))
                {
                    throw;
                }
            }

            return default(TResult);
        }

        /// <summary>
        /// Removes the subscription made in the constructor, so the server no longer keeps this
        /// helper reachable; RemoveMe subscribers are dropped too.
        /// </summary>
        public virtual void Dispose()
        {
            callback = null;
            eventSource = null;
            RemoveMe = null;
            server.HeartBeatEvent -= this.server_HeartBeatEvent;
        }
    }
}
