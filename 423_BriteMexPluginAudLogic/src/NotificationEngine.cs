using System;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// The audiometry plug-in's notification engine: a notification addressed to this module
    /// (PluginNumber.Aud) goes to the plug-in's own listeners (NotifyAud), every other one,
    /// e.g. the undoable command notifications the kernel runs, goes to the kernel (NotifyKernel).
    /// </summary>
    public sealed class NotificationEngine : INotificationEngine
    {
        private static readonly NotificationEngine _instance = new NotificationEngine();

        public static NotificationEngine Instance
        {
            get { return _instance; }
        }

        public event NotificationEventHandler NotifyKernel;
        public event NotificationEventHandler NotifyAud;

        public void Execute(INotification notification)
        {
            if (notification == null)
                throw new ArgumentNullException("notification");

            var args = new NotificationEventArgs(notification);
            var handler = notification.DestinationModuleId == PluginNumber.Aud ? NotifyAud : NotifyKernel;
            if (handler != null)
                handler(this, args);
        }
    }
}
