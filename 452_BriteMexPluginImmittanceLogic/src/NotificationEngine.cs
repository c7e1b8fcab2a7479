using System;

using BriteMex.Plugin;

namespace BriteMex.Plugin.Immittance.Logic
{
    /// <summary>
    /// The immittance plug-in's notification engine: every notification the logic executes goes to the
    /// kernel through NotifyKernel, which the plug-in (ImmittancePlugin) turns into a sent, a synchronized
    /// (GUI thread) or a posted notification.
    /// </summary>
    public sealed class NotificationEngine
    {
        /// <summary>A notification with the way it is to be delivered.</summary>
        public class NotificationEx
        {
            private readonly INotification myNotification;
            private readonly bool myPost;
            private readonly bool myGuiNotification;

            public NotificationEx(INotification notification, bool post, bool guiNotification)
            {
                myNotification = notification;
                myPost = post;
                myGuiNotification = guiNotification;
            }

            public INotification Notification
            {
                get { return myNotification; }
            }

            /// <summary>Delivered later (posted) rather than at once.</summary>
            public bool Post
            {
                get { return myPost; }
            }

            /// <summary>Delivered on the GUI thread.</summary>
            public bool GuiNotification
            {
                get { return myGuiNotification; }
            }
        }

        private static readonly NotificationEngine _instance = new NotificationEngine();

        private NotificationEngine()
        {
        }

        public static NotificationEngine Instance
        {
            get { return _instance; }
        }

        public event EventHandler<EventArgs<NotificationEx>> NotifyKernel;

        /// <summary>Sends the notification at once, on the calling thread.</summary>
        public void Execute(INotification notification)
        {
            Execute(notification, false, false);
        }

        public void Execute(INotification notification, bool post, bool guiNotification)
        {
            if (notification == null)
                throw new ArgumentNullException("notification");

            EventHandler<EventArgs<NotificationEx>> handler = NotifyKernel;
            if (handler != null)
            {
                handler(this, new EventArgs<NotificationEx>(new NotificationEx(notification, post, guiNotification)));
            }
        }
    }
}
