/*
 * Upgrades text element settings from version 3 to 4 by setting TYPE to Text, so settings stored
 * at version 3 load as the plain text entry rather than the box one.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Storage;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.TextElement
{
    [RegisterType(typeof(ISettingsMigrator))]
    public class TextElementSettingsMigrator3_4 : ISettingsMigrator, ICompositionDependency
    {
        public string ElementType {
            get { return "JalvetroReportBuilder.ElementDefinitions.TextElement"; }
        }

        public int FromVersion {
            get { return 3; }
        }

        public int ToVersion {
            get { return 4; }
        }

        public void Migrate(IMigratableReportElementSettings settings)
        {
            // Overwrites any TYPE value already present.
            settings.SetStringSetting("TYPE", "Text");
        }
    }
}
