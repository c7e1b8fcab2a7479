namespace BriteMex.Kernel.Logic.Service
{

    /// <summary>
    /// The Strategy-Pattern interface
    /// </summary>
    internal interface IStrategy
    {
        /// <summary>
        /// Processes the specified notification.
        /// </summary>
        /// <param name="notificationEx">The notification ex.</param>
        /// <param name="nEngine">The notification engine.</param>
        void Process(ref NotificationEx notificationEx, NotificationEngine nEngine);
    }
}
