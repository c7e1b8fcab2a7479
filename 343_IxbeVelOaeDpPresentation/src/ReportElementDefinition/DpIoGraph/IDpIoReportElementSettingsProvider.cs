/*
 * Declares the settings a DPIO graph report element offers and their defaults. Each
 * Get...ElementSetting method builds an editor definition from setting keys the caller supplies.
 * Each GetDefault... method supplies the starting value for a matching setting. Grouped settings
 * (overlays, curve visibility and graph scales) take several keys at once. The interface extends
 * IGlobalSingletonDependency.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Oae.DpIoConfigurationModel.Interface.NormData;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.Oae.DpPresentation.ReportElementDefinition.DpIoGraph
{
    /// <summary>
    ///     This interface is used to get the report element settings inside the DPIO report element definition
    /// </summary>
    public interface IDpIoReportElementSettingsProvider : IGlobalSingletonDependency
    {
        IReportElementSettingsEditorDefinition GetXAxisCaptionReportElementSetting(
            string settingKey);

        IReportElementSettingsEditorDefinition GetYAxisCaptionReportElementSetting(
            string settingKey);

        IReportElementSettingsEditorDefinition GetViewModeReportElementSetting(string settingKey);

        IReportElementSettingsEditorDefinition GetNormativeDataSelectionElementSetting(
            string settingKey);

        /// <summary>
        /// curveId selects which curve's color is edited, and GetDefaultCurveColor takes the same
        /// id for its default.
        /// </summary>
        IReportElementSettingsEditorDefinition GetCurveColorElementSetting(string settingKey,
            int curveId);

        IReportElementSettingsEditorDefinition GetDisplayedDpElementSetting(string settingKey);

        /// <summary>
        /// Its six keys match, in order, the parameters of GetDefaultOverlaySelectionData, which
        /// returns bool items as the defaults.
        /// </summary>
        IReportElementSettingsEditorDefinition GetOverlaySelectionElementSetting(
            string normativeDataKey,
            string noiseFloorKey, string oneStdDeviationKey, string twoStdDeviationKey, string internalNoiseLvKey, string showHistoricDataKey);

        /// <summary>
        /// Besides the group key it takes six curve keys, the same six that
        /// GetDefaultCurveVisibiltyData takes for its bool defaults.
        /// </summary>
        IReportElementSettingsEditorDefinition GetCurveVisibilityElementSetting(string curveVisibilityKey,
            string curve1Key,
            string curve2Key, string curve3Key, string curve4Key, string curve5Key, string curve6Key);

        /// <summary>
        /// The four scale keys recur in GetDefaultGraphSettingsData, whose defaults are int items
        /// rather than bool.
        /// </summary>
        IReportElementSettingsEditorDefinition GetGraphSettingsElementSetting(string graphSettingsKey,
            string dpoutputScaleMax, string dpoutputScaleMin, string inputScaleMax, string inputScaleMin);

        string GetDefaultXAxisCaption();

        string GetDefaultYAxisCaption();

        string GetDefaultNormativeData();

        /// <summary>
        /// Returns an IDpIoNormativeData object, unlike GetDefaultNormativeData, which returns a
        /// string.
        /// </summary>
        IDpIoNormativeData GetDefaultNormative();

        string GetDefaultViewMode();

        string GetDefaultCurveColor(int curveId);

        string GetDefaultDPType();

        SettingEditorItem<bool>[] GetDefaultOverlaySelectionData(string normativeDataKey, string noiseFloorKey, string oneStdDeviationKey,
            string twoStdDeviationKey, string internalNoiseLvKey, string showHistoricDataKey);

        SettingEditorItem<bool>[] GetDefaultCurveVisibiltyData(string curve1Key, string curve2Key, string curve3Key, string curve4Key,
            string curve5Key, string curve6Key);

        SettingEditorItem<int>[] GetDefaultGraphSettingsData(string dpoutputScaleMax, string dpoutputScaleMin, string inputScaleMax,
            string inputScaleMin);


    }
}
