/*
 * Implements ISeOaeReportElementSettingsProvider with three methods that ignore their setting keys
 * and return null instead of an editor definition. Because the class is abstract, it cannot be
 * created directly, so any use goes through a derived type.
 */
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;

namespace IxbeVel.Oae.SePresentation.ReportElementDefinition
{
    internal abstract class ISeOaeReportElementSettingsProviderContract : ISeOaeReportElementSettingsProvider
    {
        /// <summary>
        /// Returns null for any set of the six curve keys, so a caller gets no editor definition to
        /// register.
        /// </summary>
        public IReportElementSettingsEditorDefinition GetCurveColorReportElementSetting(string curve1SettingKey, string curve2SettingKey, string curve3SettingKey, string curve4SettingKey, string curve5SettingKey, string curve6SettingKey)
        {
            return null;
        }

        public IReportElementSettingsEditorDefinition GetCurveVisibilityReportElementSetting(string curve1SettingKey, string curve2SettingKey, string curve3SettingKey, string curve4SettingKey, string curve5SettingKey, string curve6SettingKey)
        {
            return null;
        }

        public IReportElementSettingsEditorDefinition GetSoaeCriteriaReportElementSetting(string settingKey)
        {
            return null;
        }
    }
}
