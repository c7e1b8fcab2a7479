using BriteMex.Plugin.Aud;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    /// <summary>
    /// Measurement settings raise ConfigUpdated as their default notification.
    /// </summary>
    public abstract class BaseMeasurementSettings : BaseOptions<AudNotificationID>, IBaseMeasurementOptions
    {
        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseMeasurementSettings"/> class.
        /// </summary>
        protected BaseMeasurementSettings()
            : base(AudNotificationID.ConfigUpdated)
        {
        }
        #endregion
    }
}
