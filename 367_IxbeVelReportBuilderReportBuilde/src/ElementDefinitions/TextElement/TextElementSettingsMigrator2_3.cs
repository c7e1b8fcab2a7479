/*
 * Upgrades text element settings from version 2 to 3 by adding a BOXFORMAT set. The set starts
 * with a transparent border and background and a thickness of 0. When a version 1 TEXTFORMAT set
 * exists, its background colour, its border colour and, if present, its border thickness are
 * carried over. The TEXTFORMAT set itself is left in place.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Storage;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.TextElement
{
    [RegisterType(typeof(ISettingsMigrator))]
    public class TextElementSettingsMigrator2_3 : ISettingsMigrator, ICompositionDependency
    {
        public string ElementType {
            get { return "JalvetroReportBuilder.ElementDefinitions.TextElement"; }
        }

        public int FromVersion {
            get { return 2; }
        }

        public int ToVersion {
            get { return 3; }
        }

        public void Migrate(IMigratableReportElementSettings settings)
        {
            var boxFormatSettings = new ReportElementSettingsVO("IxbeVel.ReportBuilder.ReportBuilder.Settings.BoxFormatSettings", 1)
                .SetStringSetting("BORDERCOLOR_BOXFORMATSETTING", "Transparent")
                .SetStringSetting("BACKGROUNDCOLOR_BOXFORMATSETTING", "Transparent")
                .SetDoubleSetting("BORDERTHICKNESS_BOXFORMATSETTING", 0);

            var oldFormatSettings = settings.GetSettingsSet("TEXTFORMAT");
            // Only a version 1 TEXTFORMAT set is read; a missing set or any other version keeps
            // the transparent, zero-thickness defaults.
            if (oldFormatSettings != null && oldFormatSettings.Version == 1)
            {
                var bordertickness = oldFormatSettings.GetDoubleSetting("BORDERTHICKNESS_TEXTFORMATSETTING");
                // Thickness is nullable, and a missing value keeps the default 0; the two colours
                // below are copied without such a check.
                if (bordertickness != null)
                {
                    boxFormatSettings = boxFormatSettings.SetDoubleSetting("BORDERTHICKNESS_BOXFORMATSETTING", (double)bordertickness);
                }
                boxFormatSettings = boxFormatSettings.SetStringSetting("BACKGROUNDCOLOR_BOXFORMATSETTING", oldFormatSettings.GetStringSetting("BACKGROUNDCOLOR_TEXTFORMATSETTING"));
                boxFormatSettings = boxFormatSettings.SetStringSetting("BORDERCOLOR_BOXFORMATSETTING", oldFormatSettings.GetStringSetting("BORDERCOLOR_TEXTFORMATSETTING"));
            }

            settings.SetSettingsSet("BOXFORMAT", boxFormatSettings);
        }
    }
}
