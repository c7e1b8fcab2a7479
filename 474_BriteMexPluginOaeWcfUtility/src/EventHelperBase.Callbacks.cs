using System;

namespace BriteMex.Plugin.Oae.WcfUtility
{
    /// <summary>
    /// The part of EventHelperBase that passes the server's heartbeat and unhandled exceptions on to the client's callback.
    /// </summary>
    public partial class EventHelperBase<TEventSource, TCallBack>
    {
        private void server_HeartBeatEvent(object sender, EventArgs e)
        {
            var target = callback;
            if (target != null)
            {
                SafeCallBack(new System.Action(target.HeartBeatEvent));
            }
        }

        private void SendException(Exception e)
        {
            var target = callback;
            if (target != null)
            {
                SafeCallBack(target.HandleUnhandledException, GetExceptionInfo(e));
            }
        }
    }
}
