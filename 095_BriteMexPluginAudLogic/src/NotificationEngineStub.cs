
/*
 * Answers only MyGetActionInfoNotification, by calling Response(true, false); any other
 * notification is ignored, and NotifyKernel is never raised.
 */
namespace BriteMex.Plugin.Aud.Logic
{
    public sealed class NotificationEngineStub : INotificationEngine
    {
        #region Implementation of INotificationEngine

        public event NotificationEventHandler NotifyKernel;
        
        public void Execute(INotification notification)
        {
            {
                if (notification is MyGetActionInfoNotification n)
                {
                    n.Response(true, false);
                }
            }
        }

        #endregion
    }
}
