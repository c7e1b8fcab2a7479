/*
 * Migrates stored text format settings from version 2 to version 3 by adding a text rotation
 * setting.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Storage;

namespace IxbeVel.ReportBuilder.ReportBuilder.Settings.TextFormatSettings
{
    /// <summary>
    ///     This class migrates TextFormatSettings from version 2 to version 3.
    /// </summary>
    [RegisterType(typeof(ISettingsMigrator))]
    public class TextFormatReportElementSettingsMigrator2_3 : ISettingsMigrator
    {
        #region ISettingsMigrator Members

        public string ElementType
        {
            get { return TextFormatReportElementSettingDefinition.TEXTFORMAT_SETTINGS_ELEMENT_TYPE; }
        }

        public int FromVersion
        {
            get { return 2; }
        }

        public int ToVersion
        {
            get { return 3; }
        }

        /// <summary>
        /// The settings object must also implement IReportElementSettings, or the cast throws
        /// InvalidCastException. "Zero" is the TextRotation.Zero name, which TextFormatSettings
        /// maps to an angle of 0.
        /// </summary>
        public void Migrate(IMigratableReportElementSettings settings)
        {
            // 2 -> 3: add text rotation
            ((IReportElementSettings)settings).SetStringSetting("TEXTROTATION_TEXTFORMATSETTING", "Zero");
        }

        #endregion
    }
}
