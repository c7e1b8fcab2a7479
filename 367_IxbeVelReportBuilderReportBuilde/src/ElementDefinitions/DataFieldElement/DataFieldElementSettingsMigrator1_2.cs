using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Storage;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.DataFieldElement
{

    /// <summary>
    /// Migrates datafield settings from version 1 to 2. 
    /// Moves border and background settings from the text formatting settings to the box formatting settings.
    /// </summary>
    [RegisterType(typeof(ISettingsMigrator))]
    public class DataFieldElementSettingsMigrator1_2 : ISettingsMigrator
    {
        public string ElementType { get { return DataFieldElementDefinitionProvider.ELEMENT_TYPE; } }
        public int FromVersion { get { return 1; } }
        public int ToVersion { get { return 2; } }


        public void Migrate(IMigratableReportElementSettings settings)
        {


            // These are the fallbacks: transparent border and background with zero thickness, used
            // whenever the old text settings are absent or not at version 1.
            ReportElementSettingsVO boxSettings = new ReportElementSettingsVO("IxbeVel.ReportBuilder.ReportBuilder.Settings.BoxFormatSettings", 1)
                .SetStringSetting("BORDERCOLOR_BOXFORMATSETTING", "Transparent")
                .SetStringSetting("BACKGROUNDCOLOR_BOXFORMATSETTING", "Transparent")
                .SetDoubleSetting("BORDERTHICKNESS_BOXFORMATSETTING", 0d);


            ReportElementSettingsVO oldTextSettings = settings.GetSettingsSet("Formatting");
            if (oldTextSettings != null && oldTextSettings.Version == 1)  // the version check to ensure we do not migate twice since settingsupdater does NOT update version 
            {
                // Migrate colors and borderthickness and set new, corresponding values in new boxsettings
                double? oldThickness = oldTextSettings.GetDoubleSetting("BORDERTHICKNESS_TEXTFORMATSETTING");
                // Thickness is copied only when stored. Both colours are copied as read and
                // replace the transparent defaults.
                if(oldThickness.HasValue)
                    boxSettings =boxSettings.SetDoubleSetting("BORDERTHICKNESS_BOXFORMATSETTING", oldThickness.Value);
                boxSettings = boxSettings.SetStringSetting("BACKGROUNDCOLOR_BOXFORMATSETTING", oldTextSettings.GetStringSetting("BACKGROUNDCOLOR_TEXTFORMATSETTING"));
                boxSettings = boxSettings.SetStringSetting("BORDERCOLOR_BOXFORMATSETTING", oldTextSettings.GetStringSetting("BORDERCOLOR_TEXTFORMATSETTING"));
            }

            // BoxFormatting is always written, even when nothing was migrated. The old keys are
            // left in the text settings.
            settings.SetSettingsSet("BoxFormatting", boxSettings);
        }


       
    }
}
