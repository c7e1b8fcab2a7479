using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors
{
    /// <summary>
    /// Editor definition for a plain string setting, under the name the definition providers ask
    /// the container for; it has the base editor's overloads.
    /// </summary>
    public interface IStringSettingEditorDefinition : IStringSettingBaseEditorDefinition
    {
    }
}
