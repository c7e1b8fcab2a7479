using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;

namespace IxbeVel.Oae.DpPresentation.ReportElementDefinition
{
    /// <summary>
    ///     Provides the available <see cref="IReportElementSettingsEditorDefinition" />s of the Dp Ae Report Element.
    /// </summary>
    public interface IDpOaeReportElementSettingsProvider : IGlobalSingletonDependency
    {
        /// <summary>
        ///     Gets the Report Element setting for the View Mode of a DpOaeReport.
        /// </summary>
        /// <param name="settingKey">The setting key.</param>
        /// <returns>The report element setting definition.</returns>
        IReportElementSettingsEditorDefinition GetViewModeReportElementSetting(string settingKey);

        /// <summary>
        ///     Gets the Report Element setting for the DP/Stimulus Plot Position.
        /// </summary>
        /// <param name="settingKey">The setting key.</param>
        /// <returns>The report element setting definition.</returns>
        IReportElementSettingsEditorDefinition GetDpPlotPositionElementSetting(string settingKey);

        /// <summary>
        ///     Gets the Report Element setting for the Normative Data Selection.
        /// </summary>
        /// <param name="settingKey">The setting key.</param>
        /// <returns>The report element setting definition.</returns>
        IReportElementSettingsEditorDefinition GetNormativeDataSelectionElementSetting(string settingKey);

        /// <summary>
        ///     Gets the Report Element setting for the Displayed Dp Type Selection.
        /// </summary>
        /// <param name="settingKey">The setting key.</param>
        /// <returns>The report element setting definition.</returns>
        IReportElementSettingsEditorDefinition GetDisplayedDpElementSetting(string settingKey);
    }
}
