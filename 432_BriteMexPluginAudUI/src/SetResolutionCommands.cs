/*
 * Six commands, one per frequency resolution, each assigning a fixed FrequencyResolution value to
 * the general measurement settings passed at construction. None of them reads Tag or checks the
 * current value. Running one twice is the same as running it once, and the last command run
 * decides the setting.
 */
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.UI {
    /// <summary>
    /// Selects the STANDARD resolution, which uses the standard frequency set.
    /// </summary>
    class SetResolutionStandardFrequenciesCommand : Command<IGeneralMeasurementSettings> {
        public SetResolutionStandardFrequenciesCommand(IGeneralMeasurementSettings options) : base(options) {}
        public override void Execute() {
            cmdObject.FrequencyResolution = Aud.FrequencyResolution.STANDARD;
        }
    }
    
    /// <summary>
    /// The octave variants differ only in the FrequencyResolution member they assign; the number in
    /// each class name matches that member's suffix, here 6.
    /// </summary>
    class SetResolutionOctave6Command : Command<IGeneralMeasurementSettings> {
        public SetResolutionOctave6Command(IGeneralMeasurementSettings options) : base(options) {}
        public override void Execute() {
            cmdObject.FrequencyResolution = Aud.FrequencyResolution._1_OCTAVE_PLUS_6;
        }
    }

    /// <summary>
    /// Same pattern as the 6 variant, assigning the member with suffix 12.
    /// </summary>
    class SetResolutionOctave12Command : Command<IGeneralMeasurementSettings> {
        public SetResolutionOctave12Command(IGeneralMeasurementSettings options) : base(options) {}
        public override void Execute() {
            cmdObject.FrequencyResolution = Aud.FrequencyResolution._1_OCTAVE_PLUS_12;
        }
    }

    /// <summary>
    /// Same pattern, assigning the member with suffix 24.
    /// </summary>
    class SetResolutionOctave24Command : Command<IGeneralMeasurementSettings> {
        public SetResolutionOctave24Command(IGeneralMeasurementSettings options) : base(options) {}
        public override void Execute() {
            cmdObject.FrequencyResolution = Aud.FrequencyResolution._1_OCTAVE_PLUS_24;
        }
    }

    /// <summary>
    /// Same pattern, assigning the member with suffix 48.
    /// </summary>
    class SetResolutionOctave48Command : Command<IGeneralMeasurementSettings> {
        public SetResolutionOctave48Command(IGeneralMeasurementSettings options) : base(options) {}
        public override void Execute() {
            cmdObject.FrequencyResolution = Aud.FrequencyResolution._1_OCTAVE_PLUS_48;
        }
    }

    /// <summary>
    /// Assigns the _1_HZ member; it is the only resolution here named in hertz rather than by
    /// octave division.
    /// </summary>
    class SetResolution1HzCommand : Command<IGeneralMeasurementSettings> {
        public SetResolution1HzCommand(IGeneralMeasurementSettings options) : base(options) {}
        public override void Execute() {
            cmdObject.FrequencyResolution = Aud.FrequencyResolution._1_HZ;
        }
    }
}
