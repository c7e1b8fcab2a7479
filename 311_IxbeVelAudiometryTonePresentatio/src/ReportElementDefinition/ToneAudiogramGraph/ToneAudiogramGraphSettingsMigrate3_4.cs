/*
 * Upgrades stored ToneAudiogramGraph settings from version 3 to 4 by adding the masking table
 * placement, for the same element type string as the 1-to-2 and 2-to-3 migrators.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.ToneConfigurationModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Storage;

namespace IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.ToneAudiogramGraph
{
    [RegisterType(typeof(ISettingsMigrator))]
    public class ToneAudiogramGraphSettingsMigrate3_4 : ISettingsMigrator
    {
        public void Migrate(IMigratableReportElementSettings settings)
        {
            // ToString stores the enum member's name, the text "Audiogram", so the setting holds a
            // string and not a number.
            settings.SetStringSetting("ToneGraphMaskingTablePlacementKey",
                                        MaskingEarPlacement.Audiogram.ToString());
        }

        public string ElementType { get { return "IxbeVel.Audiometry.Tone.Presentation.ReportElementDefinition.ToneAudiogramGraph"; } }
        public int FromVersion { get { return 3; } }
        public int ToVersion { get { return 4; } }
    }
}
