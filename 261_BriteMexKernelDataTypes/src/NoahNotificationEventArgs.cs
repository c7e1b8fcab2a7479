/*
 * Cancelable event data for a Noah notification. CanCancel and Notification are fixed at
 * construction, while the inherited Cancel flag stays settable.
 */
namespace BriteMex.Kernel.Data.Types
{
    using System.ComponentModel;

    public class NoahNotificationEventArgs : CancelEventArgs
    {
        public NoahNotificationEventArgs(bool canCancel, NoahNotification notification)
        {
            this.CanCancel = canCancel;
            this.Notification = notification;
        }

        public bool CanCancel { get; private set; }

        public NoahNotification Notification { get; private set; }
    }
}
