/*
 * Declares builders of setting editor definitions shared by noise reduction report elements. Each
 * method takes the key or keys under which the editor stores its value. The interface extends
 * IGlobalSingletonDependency, and the data table provider receives it through its constructor.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;

namespace IxbeVel.Pmm.NoiseReductionPresentation.ReportElementDefinition
{
    public interface INoiseReductionElementSettingsProvider : IGlobalSingletonDependency
    {
        IReportElementSettingsEditorDefinition GetEarSetting(string settingKey);

        /// <summary>
        /// Takes any number of keys so that one editor can cover several curves, e.g. the data
        /// table passes six color keys.
        /// </summary>
        IReportElementSettingsEditorDefinition GetCurveColorSetting(params string[] settingKey);

        IReportElementSettingsEditorDefinition GetCurveVisibilitySetting(params string[] settingKey);

        IReportElementSettingsEditorDefinition GetScaleSetting(string settingKey);

        IReportElementSettingsEditorDefinition GetViewModeSetting(string settingKey);

        IReportElementSettingsEditorDefinition GetCurveStyleSetting(string settingKey);

        IReportElementSettingsEditorDefinition GetFittingModeSetting(string settingKey);
    }
}
