namespace BriteMex.Plugin.Rem.Data.Configuration
{
    using BriteMex.Plugin.Rem.DataTypes;

    /// <summary>
    /// Interface for a value editor.
    /// </summary>
    public interface IValueEditor
    {
        /// <summary>
        /// Edits a value in the configuration.
        /// </summary>
        /// <param name="id">Identifier of the setting</param>
        /// <param name="value">The value.</param>
        /// <param name="index">The index of the object if the setting is an indexable array; otherwise, null.</param>
        /// <returns>The modified value.</returns>
        object EditValue(MeasurementSettingsNotificationID id, object value, int? index = null);
    }
}
