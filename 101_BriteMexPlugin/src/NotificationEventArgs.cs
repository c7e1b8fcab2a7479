namespace BriteMex.Plugin
{
    /// <summary>
    /// Event args for handling event
    /// Threadsaftyness:ECommandType.ThreadSafe
    /// </summary>
    public class NotificationEventArgs : System.EventArgs
    {
        private readonly INotification m_notification;
        /// <summary>
        /// Module id that command notifications return as DestinationModuleId, so they are
        /// addressed to the kernel rather than to a plugin.
        /// </summary>
        public const int KernelId = 9651;
        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationEventArgs"/> class.
        /// </summary>
        /// <param name="notification">The notification.</param>
        public NotificationEventArgs(INotification notification)
        {
            m_notification = notification;
        }

        /// <summary>
        /// Gets the notification.
        /// </summary>
        /// <value>The notification.</value>
        public INotification Notification
        {
            get { return m_notification; }
        }
    }
}
