/*
 * Upgrades stored ToneAudiogramGraph settings from version 2 to 3 by adding a frequency range of
 * "Standard" and setting both axis captions to null.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Storage;

namespace IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.ToneAudiogramGraph
{
    [RegisterType(typeof(ISettingsMigrator))]
    public class ToneAudiogramGraphSettingsMigrate2_3 : ISettingsMigrator
    {
        public string ElementType
        {
            get { return "IxbeVel.Audiometry.Tone.Presentation.ReportElementDefinition.ToneAudiogramGraph"; }
        }
        public int FromVersion { get { return 2; } }
        public int ToVersion { get { return 3; } }
        public void Migrate(IMigratableReportElementSettings settings)
        {
            settings.SetStringSetting("ToneGraphFrequencyRange", "Standard");
            // The cast gives the null literal the type string for overload resolution, so both
            // captions are written as an explicit null string.
            settings.SetTranslatableSetting("ToneGraphXAxisCaption", (string)null);
            settings.SetTranslatableSetting("ToneGraphYAxisCaption", (string)null);
        }
    }
}
