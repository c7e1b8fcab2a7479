using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Oae.SePresentation.ReportElementDefinition
{
    /// <summary>
    /// Registered as a global singleton, so one instance builds the editor definitions for every
    /// element that uses it.
    /// </summary>
    public interface ISeOaeReportElementSettingsProvider : IGlobalSingletonDependency
    {
        /// <summary>
        /// Gets the editor definition for the curve color settings
        /// </summary>
        IReportElementSettingsEditorDefinition GetCurveColorReportElementSetting(string curve1SettingKey, string curve2SettingKey, string curve3SettingKey, string curve4SettingKey, string curve5SettingKey, string curve6SettingKey);

        /// <summary>
        /// Gets the editor definition for the curve visibility settings
        /// </summary>
        IReportElementSettingsEditorDefinition GetCurveVisibilityReportElementSetting(string curve1SettingKey, string curve2SettingKey, string curve3SettingKey, string curve4SettingKey, string curve5SettingKey, string curve6SettingKey);


        /// <summary>
        /// Builds the editor for the level above the noise floor that counts as a spontaneous
        /// emission, stored under the given key.
        /// </summary>
        IReportElementSettingsEditorDefinition GetSoaeCriteriaReportElementSetting(string settingKey);
    }
}
