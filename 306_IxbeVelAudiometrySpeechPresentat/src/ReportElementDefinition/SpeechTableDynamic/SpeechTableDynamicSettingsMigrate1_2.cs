/*
 * Settings migrator that moves dynamic speech table settings from version 1 to version 2. It reads
 * the rows configuration, appends a hidden StoreIndex column at display index 14, and writes the
 * configuration back under the same key.
 */
namespace IxbeVel.Audiometry.SpeechPresentation.ReportElementDefinition.SpeechTableDynamic
{
    using Jalvetro.Framework.DI.Interface.Register;
    using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Common;
    using IxbeVel.Audiometry.SpeechPresentation.SettingEditor;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Storage;

    [RegisterType(typeof(ISettingsMigrator))]
    public class SpeechTableDynamicSettingsMigrate1_2 : ISettingsMigrator
    {
        /// <summary>
        /// Must equal the provider's ELEMENT_TYPE, and ToVersion must equal its SETTING_VERSION,
        /// for this migrator to apply to the provider's settings.
        /// </summary>
        public string ElementType => "IxbeVel.Audiometry.Speech.Presentation.ReportElementDefinition.SpeechTableFull";
        public int FromVersion => 1;
        public int ToVersion => 2;

        public void Migrate(IMigratableReportElementSettings settings)
        {
            // Same key that the provider uses for the rows configuration in its defaults and its
            // editor.
            var speechTableRowsConfiguration = settings.GetComplexXmlSetting<SpeechTableRowsConfiguration>("SpeechTableWyswygSettingMode");
            // Same entry as the last one in the provider's default column list, so migrated
            // settings gain the column that new settings start with.
            speechTableRowsConfiguration.EditableColumnCollection.Add(new VisibleColumn(TableHeaders.StoreIndex, false, 14));
            settings.SetComplexXmlSetting("SpeechTableWyswygSettingMode", speechTableRowsConfiguration);
        }
    }
}
