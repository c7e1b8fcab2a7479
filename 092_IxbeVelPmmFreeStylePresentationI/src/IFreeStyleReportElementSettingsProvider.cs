/*
 * Declares a provider, marked as IGlobalSingletonDependency, that looks up a report element
 * settings editor definition by its string key.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;

namespace IxbeVel.Pmm.FreeStylePresentation.Interface
{
    public interface IFreeStyleReportElementSettingsProvider : IGlobalSingletonDependency
    {
        IReportElementSettingsEditorDefinition GetEarReportElementSetting(string settingKey);
    }
}
