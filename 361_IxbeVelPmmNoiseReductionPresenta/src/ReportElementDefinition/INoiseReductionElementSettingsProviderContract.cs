/*
 * Defines an abstract class that implements INoiseReductionElementSettingsProvider with methods
 * that ignore their keys and return default, which is null for the interface return type. It adds
 * no state and no logic of its own.
 */
#region

using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;

#endregion


namespace IxbeVel.Pmm.NoiseReductionPresentation.ReportElementDefinition
{
    /// <summary>
    /// Contract class for the interface coresponding to the settings provider for <see cref="INoiseReductionDataTableViewModel"/>
    /// </summary>
    abstract class INoiseReductionElementSettingsProviderContract : INoiseReductionElementSettingsProvider
    {
        /// <inheritdoc />
        public IReportElementSettingsEditorDefinition GetCurveColorSetting(params string[] settingKey)
        {
            // The params array lets callers pass any number of keys, including none; the array is
            // not read here.
            return default;
        }

        /// <inheritdoc />
        public IReportElementSettingsEditorDefinition GetCurveVisibilitySetting(params string[] settingKey)
        {
            return default;
        }

        /// <inheritdoc />
        public IReportElementSettingsEditorDefinition GetEarSetting(string settingKey)
        {
            // Single-key methods ignore their key in the same way, so every getter in this class
            // yields null.
            return default;
        }

        /// <inheritdoc />
        public IReportElementSettingsEditorDefinition GetViewModeSetting(string settingKey)
        {
            return default;
        }

        /// <inheritdoc />
        public IReportElementSettingsEditorDefinition GetScaleSetting(string settingKey)
        {
            return default;
        }

        /// <inheritdoc />
        public IReportElementSettingsEditorDefinition GetCurveStyleSetting(string settingKey)
        {
            return default;
        }

        /// <inheritdoc />
        public IReportElementSettingsEditorDefinition GetFittingModeSetting(string settingKey)
        {
            return default;
        }
    }
}
