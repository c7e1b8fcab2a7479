/*
 * Moves the audiometer to a requested frequency, snapped to the nearest one the current settings
 * accept, and sends it through FrequencyChange.SetFrequencyAndWarble. Tag carries the settings to
 * send, and a frequency already set in Tag wins over the one given to the constructor.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    internal class ChangeToSpecifiedFrequencyCommand : ServiceCommandEx, IAudiometerControlCommand
    {
        readonly IAudioDevice audiometer;
        readonly IConfiguration config;
        readonly short newFrequency1;
        readonly short newFrequency2;

        /// <summary>
        /// This constructor leaves Tag unset and both frequencies at 0, so the caller must put a
        /// MeasurementSettings into Tag before Execute runs.
        /// </summary>
        public ChangeToSpecifiedFrequencyCommand(AudService service) : base(service)
        {
            audiometer = service.Audiometer;
            config = service.Configuration;
        }

        /// <summary>
        /// Builds the command without a service: both channels get the same target frequency, and
        /// Tag starts as empty settings.
        /// </summary>
        public ChangeToSpecifiedFrequencyCommand(IAudioDevice audiometer, IConfiguration config, short newFrequency) :
            base(null)
        {
            this.audiometer = audiometer;
            this.config = config;
            newFrequency1 = newFrequency2 = newFrequency;
            Tag = new MeasurementSettings(false);
        }

        public override void Execute()
        {
            var newSettings = (MeasurementSettings)Tag;
            IMeasurementSettings settings;
            audiometer.GetMeasurementSettings(out settings);
            short newFreq1, newFreq2;
            
            // Example: Freq1 is null in Tag and newFrequency is 1000, so channel 1 gets
            // FindNearestValidFrequency(1000).
            newFreq1 = settings.FindNearestValidFrequency(newSettings.TonePoint.Freq1 == null ? newFrequency1 : newSettings.TonePoint.Freq1.Value);
            newFreq2 = settings.FindNearestValidFrequency(newSettings.TonePoint.Freq2 == null ? newFrequency2 : newSettings.TonePoint.Freq2.Value);
            FrequencyChange.SetFrequencyAndWarble(newSettings, config, settings.TonePoint.Freq1, newFreq1, settings.TonePoint.Freq2, newFreq2);
            audiometer.SetMeasurementSettings(newSettings);
        }

        /// <summary>
        /// Runs Execute and always returns false.
        /// </summary>
        public bool ExecuteCommand()
        {
            Execute();
            return false;
        }
    }
}
