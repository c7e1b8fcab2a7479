/*
 * Upgrades stored ToneAudiogramGraph settings from version 1 to 2 by writing a graph symbol size
 * of 10, and reports the element type and version pair it handles.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Storage;

namespace IxbeVel.Audiometry.TonePresentation.ReportElementDefinition.ToneAudiogramGraph
{
    [RegisterType(typeof(ISettingsMigrator))]
    public class ToneAudiogramGraphSettingsMigrate1_2 : ISettingsMigrator
    {
        public string ElementType
        {
            get { return "IxbeVel.Audiometry.Tone.Presentation.ReportElementDefinition.ToneAudiogramGraph"; }
        }
        public int FromVersion { get { return 1; } }
        public int ToVersion { get { return 2; } }
        public void Migrate(IMigratableReportElementSettings settings)
        {
            // Writes 10 regardless of what the version-1 settings held; the int literal is
            // converted to double.
            settings.SetDoubleSetting("ToneGraphSymbolsSize", 10);
        }
    }
}
