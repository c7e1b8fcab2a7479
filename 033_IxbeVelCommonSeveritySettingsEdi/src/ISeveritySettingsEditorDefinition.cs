namespace IxbeVel.Common.SeveritySettingsEditor.Interface
{
    public interface ISeveritySettingsEditorDefinition
    {

        /// <summary>
        /// Takes the two stored-setting keys first, then the display name and description, all as
        /// plain strings.
        /// </summary>
        void Initialize(string severityOverlaySettingKey, string severitySelectedSettingKey, string displayName, string description);
    }
}
