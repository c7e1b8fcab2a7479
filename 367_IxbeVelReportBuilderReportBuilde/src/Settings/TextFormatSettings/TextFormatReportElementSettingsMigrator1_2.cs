/*
 * Migrates stored text format settings from version 1 to version 2 by deleting three setting keys.
 * The element type is taken from TextFormatReportElementSettingDefinition, so the migrator matches
 * that definition.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Storage;

namespace IxbeVel.ReportBuilder.ReportBuilder.Settings.TextFormatSettings
{
    /// <summary>
    ///     This class migrates TextFormatSettings from version 1 to version 2.
    /// </summary>
    [RegisterType(typeof(ISettingsMigrator))]
    public class TextFormatReportElementSettingsMigrator1_2 : ISettingsMigrator
    {
        #region ISettingsMigrator Members

        public string ElementType
        {
            get { return TextFormatReportElementSettingDefinition.TEXTFORMAT_SETTINGS_ELEMENT_TYPE; }
        }

        public int FromVersion
        {
            get { return 1; }
        }

        public int ToVersion
        {
            get { return 2; }
        }

        /// <summary>
        /// Other keys are left as they were; nothing is renamed or converted.
        /// </summary>
        public void Migrate(IMigratableReportElementSettings settings)
        {
            // 1 -> 2: remove the border thickness, background color and border color settings.
            settings.RemoveSetting("BORDERTHICKNESS_TEXTFORMATSETTING");
            settings.RemoveSetting("BACKGROUNDCOLOR_TEXTFORMATSETTING");
            settings.RemoveSetting("BORDERCOLOR_TEXTFORMATSETTING");
        }

        #endregion
    }
}
