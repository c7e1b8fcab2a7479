namespace BriteMex.Plugin.Aud.UI
{
    using BriteMex.Plugin.Aud;
    using BriteMex.Plugin.Aud.Data.Configuration;

    /// <summary>
    /// A control implements this interface to receive audiometry settings updates.
    /// </summary>
    public interface IUpdateControl
    {
        /// <summary>
        /// Updates a control with the received measurement and uses user settings.
        /// </summary>
        /// <param name="measSettings">The measurement settings.</param>
        /// <param name="deltaMeasSettings">The delta measurement settings.</param>
        void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings);

        /// <summary>
        /// Updates a control with the received configuration.
        /// </summary>
        /// <param name="config">The configuration.</param>
        void UpdateControl(IConfiguration config);
    }
}
