/*
 * Supplies an abstract, internal implementation of the settings-provider interface whose four
 * methods ignore settingKey and return null instead of building editors.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;

namespace IxbeVel.Oae.DpPresentation.ReportElementDefinition
{
    /// <summary>
    /// Being abstract, this class cannot be instantiated itself. Only a subclass can be created,
    /// and it inherits these null-returning bodies.
    /// </summary>
    internal abstract class IDpOaeReportElementSettingsProviderContract : IDpOaeReportElementSettingsProvider, IGlobalSingletonDependency
    {
        #region IDpOaeReportElementSettingsProvider

        public IReportElementSettingsEditorDefinition GetViewModeReportElementSetting(string settingKey)
        {
            return null;
        }

        public IReportElementSettingsEditorDefinition GetDpPlotPositionElementSetting(string settingKey)
        {
            return null;
        }

        public IReportElementSettingsEditorDefinition GetNormativeDataSelectionElementSetting(string settingKey)
        {
            return null;
        }

        public IReportElementSettingsEditorDefinition GetDisplayedDpElementSetting(string settingKey)
        {
            return null;
        }

        #endregion
    }
}
