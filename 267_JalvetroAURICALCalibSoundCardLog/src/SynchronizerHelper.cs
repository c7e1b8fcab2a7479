using System.ComponentModel;
using System.Linq;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin;

namespace Jalvetro.AURICALCalibSoundCard.Logic
{
    /// <summary>
    /// The Synchronizer object is used for marshalling call from the drivers thread to the calling thread.
    /// This object must be initialized on the plugin side from the calling thread itself. The only way to do it is
    /// to get it the first time the driver make a SyncInvoke call. This is simply done by registering this callback
    /// to the notification system.
    /// </summary>
    public class SynchronizerHelper
    {
        /// <summary>
        /// Static, so one synchronizer is shared by every caller in the process; it stays null
        /// until SyncObject is set.
        /// </summary>
        private static ISynchronizeInvoke _syncObject;

        // This property is only visible to the project
        // We don't want it to be visible outside to avoid any conflicts
        // with the notification system.
        internal static ISynchronizeInvoke SyncObject
        {
            set { _syncObject = value; }
        }

        static SynchronizerHelper()
        {
            // The handler is attached once, when the class is first touched, so SyncObject must be
            // set before the driver asks for the value or the reply carries null.
            NotificationEngine.Instance.NotifyKernel += new NotificationEventHandler(Instance_NotifyKernel);
        }

        private static void Instance_NotifyKernel(object sender, NotificationEventArgs e)
        {
            if (e.Notification is GetGlobalValueNotification)
            {
                var notification = (GetGlobalValueNotification)e.Notification;
                // Only the SyncObject key is answered here; other global value requests are left
                // for other listeners.
                if (notification.Key == GlobalValue.SyncObject)
                    notification.Value = _syncObject;
            }
        }
    }
}
