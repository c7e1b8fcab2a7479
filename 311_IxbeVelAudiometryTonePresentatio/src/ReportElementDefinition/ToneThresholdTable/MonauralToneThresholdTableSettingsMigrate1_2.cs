/*
 * Upgrades stored settings of the monaural threshold table element from version 1 to version 2 by
 * rewriting old string values in place. An "EarState" of "Binural" becomes "Binaural", and
 * "SoundConductor" values "BoneConductor" and "AirConductor" become "Bone" and "Air".
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Storage;

namespace IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.ToneThresholdTable
{
    [RegisterType(typeof(ISettingsMigrator))]
    public class MonauralToneThresholdTableSettingsMigrate1_2 : ISettingsMigrator
    {
        private const string TYPE = "IxbeVel.Audiometry.Tone.Presentation.ReportElementDefinition.MonauralThresholdAudiogramTableElement";
        public string ElementType => TYPE;

        public int FromVersion => 1;

        public int ToVersion => 2;

        public void Migrate(IMigratableReportElementSettings settings)
        {
            // Only an exact, case-sensitive match is rewritten; any other value stays as stored.
            if (settings.GetStringSetting("EarState") == "Binural")
            {
                settings.SetStringSetting("EarState", "Binaural");
            }
            if (settings.GetStringSetting("SoundConductor") == "BoneConductor")
            {
                settings.SetStringSetting("SoundConductor", "Bone");
            }
            // This check reads the setting again after the previous step may have written it, but
            // "Bone" never equals "AirConductor", so the two conductor checks never interfere.
            if (settings.GetStringSetting("SoundConductor") == "AirConductor")
            {
                settings.SetStringSetting("SoundConductor", "Air");
            }
        }
    }
}
