/*
 * Lets callers execute notifications and subscribe to the NotifyKernel event.
 */
using BriteMex.Plugin.Aud.Data;

namespace BriteMex.Plugin.Aud.Logic {
    public interface INotificationEngine {
        event NotificationEventHandler NotifyKernel;
        void Execute(INotification notification);
    }
}
