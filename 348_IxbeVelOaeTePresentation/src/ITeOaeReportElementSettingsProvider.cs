using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;

namespace IxbeVel.Oae.TePresentation
{
    /// <summary>
    /// Provider for ReportElementSettings for OAE Graph Element
    /// </summary>
    public interface ITeOaeReportElementSettingsProvider : IGlobalSingletonDependency
    {
        /// <summary>
        /// Gets the settings editor for view mode OAE Graph.
        /// </summary>
        /// <param name="settingKey">The setting key.</param>
        /// <returns></returns>
        IReportElementSettingsEditorDefinition GetViewModeReportElementSetting(string settingKey);

        /// <summary>
        /// Gets the settings editor for the shaded spectral response of the OAE Graph.
        /// </summary>
        /// <param name="settingKey">The setting key.</param>
        /// <returns></returns>
        IReportElementSettingsEditorDefinition GetShadedSpectralResponseSetting(string settingKey);
    }

}
