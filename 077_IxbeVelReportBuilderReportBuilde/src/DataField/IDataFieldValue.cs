using System;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.DataField
{
    /// <summary>
    /// Runtime value of a data field. ValueChanged fires when Value changes.
    /// </summary>
    public interface IDataFieldValue
    {
        event EventHandler ValueChanged;

        object Value { get; }

        string DisplayName { get; }

        /// <summary>
        /// Initializes the value from the report settings.
        /// </summary>
        /// <param name="settings">Report Settings</param>
        void Initialize(ReportElementSettingsVO settings);

        /// <summary>
        /// Called when Report Setting updated.
        /// </summary>
        /// <param name="settings">Report Settings</param>
        void SettingsUpdated(ReportElementSettingsVO settings);
    }
}
