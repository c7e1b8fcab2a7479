/*
 * Upgrades a text element's stored settings from version 1 to 2 by gathering the flat text format
 * values into one nested settings set. It reads the nine old keys and copies them into a new value
 * object tagged with the text format settings type at version 1. It then removes the old flat keys
 * and stores the new set under TEXTFORMAT. The old values must be read before the removals,
 * because the new set is built from them.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Storage;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.TextElement
{
    //И для текстового элемента
    [RegisterType(typeof(ISettingsMigrator))]
    public class TextElementSettingsMigrator1_2 : ISettingsMigrator, ICompositionDependency
    {
        public string ElementType {
            get { return "JalvetroReportBuilder.ElementDefinitions.TextElement"; }
        }

        public int FromVersion {
            get { return 1; }
        }

        public int ToVersion {
            get { return 2; }
        }

        /// <summary>
        /// Changes the passed settings in place; nothing is returned.
        /// </summary>
        public void Migrate(IMigratableReportElementSettings settings)
        {
            // Each Set call returns the value object, so the chain builds the whole set in one
            // expression; values are copied exactly as read, with no defaults substituted.
            var textFormatSettings = new ReportElementSettingsVO("IxbeVel.ReportBuilder.ReportBuilder.Settings.TextFormatSettings", 1)
                .SetStringSetting("FONT_TEXTFORMATSETTING", settings.GetStringSetting("FONT_TEXTFORMATSETTING"))
                .SetDoubleSetting("FONTSIZE_TEXTFORMATSETTING", settings.GetDoubleSetting("FONTSIZE_TEXTFORMATSETTING"))
                .SetStringSetting("COLOR_TEXTFORMATSETTING", settings.GetStringSetting("COLOR_TEXTFORMATSETTING"))
                .SetStringSetting("BACKGROUNDCOLOR_TEXTFORMATSETTING", settings.GetStringSetting("BACKGROUNDCOLOR_TEXTFORMATSETTING"))
                .SetStringSetting("BORDERCOLOR_TEXTFORMATSETTING", settings.GetStringSetting("BORDERCOLOR_TEXTFORMATSETTING"))
                .SetDoubleSetting("BORDERTHICKNESS_TEXTFORMATSETTING", settings.GetDoubleSetting("BORDERTHICKNESS_TEXTFORMATSETTING"))
                .SetStringSetting("STYLE_TEXTFORMATSETTING", settings.GetStringSetting("STYLE_TEXTFORMATSETTING"))
                .SetStringSetting("HALIGN_TEXTFORMATSETTING", settings.GetStringSetting("HALIGN_TEXTFORMATSETTING"))
                .SetStringSetting("VALIGN_TEXTFORMATSETTING", settings.GetStringSetting("VALIGN_TEXTFORMATSETTING"));

            //Удаляем старые настройки
            settings.RemoveSetting("VALIGN_TEXTFORMATSETTING");
            settings.RemoveSetting("HALIGN_TEXTFORMATSETTING");
            settings.RemoveSetting("STYLE_TEXTFORMATSETTING");
            settings.RemoveSetting("BORDERTHICKNESS_TEXTFORMATSETTING");
            settings.RemoveSetting("BORDERCOLOR_TEXTFORMATSETTING");
            settings.RemoveSetting("BACKGROUNDCOLOR_TEXTFORMATSETTING");
            settings.RemoveSetting("COLOR_TEXTFORMATSETTING");
            settings.RemoveSetting("FONTSIZE_TEXTFORMATSETTING");
            settings.RemoveSetting("COLOR_TEXTFORMATSETTING");
            settings.RemoveSetting("FONT_TEXTFORMATSETTING");

            //Устанавливаем новые
            settings.SetSettingsSet("TEXTFORMAT", textFormatSettings);
        }
    }
}
