using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.CopyPaste
{
    /// <summary>
    /// Validates whether copied information is compatible with the element's settings.
    /// </summary>
    public interface ISettingsValidator : IDependency
    {
        /// <summary>
        /// Checks whether copied settings are compatible before they are pasted.
        /// </summary>
        bool IsValid(ReportElementSettingsVO settings);
    }
}
