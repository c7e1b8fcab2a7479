/*
 * Accepts element settings only when there is a provider for the same element type whose
 * ElementVersion equals the settings' Version.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.CopyPaste
{
    using System.Linq;
    using Jalvetro.Framework.DI.Interface.Register;
    using ReportBuilderModel.Interface;

    [RegisterType(typeof(ISettingsValidator))]
    public class SettingsValidator : ISettingsValidator
    {
        private readonly IReportElementSettingsProvider[] _settingsProviders;

        public SettingsValidator(IReportElementSettingsProvider[] settingsProviders)
        {
            _settingsProviders = settingsProviders;
        }

        public bool IsValid(ReportElementSettingsVO settings)
        {
            // When several providers share a type, only the first one is compared. If no provider
            // matches, the settings are invalid.
            IReportElementSettingsProvider provider = _settingsProviders.FirstOrDefault(x => x.ElementType == settings.ElementType);
            return provider != null && provider.ElementVersion == settings.Version;
        }
    }
}
