using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;

namespace IxbeVel.Audiometry.TonePresentation.ReportElementDefinition
{
    /// <summary>
    /// The setting editors the tone report elements share (ear, transducer, graph view mode, level
    /// type), each stored under the given setting key.
    /// </summary>
    public interface IToneReportElementSettingsProvider : IDependency
    {
        IReportElementSettingsEditorDefinition GetTransducerReportElementSetting(string settingKey);
        IReportElementSettingsEditorDefinition GetEarStateReportElementSetting(string settingKey);
        IReportElementSettingsEditorDefinition GetToneGraphViewModeReportElementSetting(string settingKey);
        IReportElementSettingsEditorDefinition GetLevelTypeReportElementSetting(string settingKey);
    }
}
