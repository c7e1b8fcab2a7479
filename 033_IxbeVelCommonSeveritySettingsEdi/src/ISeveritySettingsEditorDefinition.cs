/*
 * Declares a severity settings editor definition that is also a report element settings editor
 * definition and a dependency.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;

namespace IxbeVel.Common.SeveritySettingsEditor.Interface
{
    public interface ISeveritySettingsEditorDefinition : IReportElementSettingsEditorDefinition, IDependency
    {

        /// <summary>
        /// Takes the overlay and selected setting keys, then a display name and description.
        /// </summary>
        void Initialize(string severityOverlaySettingKey, string severitySelectedSettingKey, string displayName, string description);
    }
}
