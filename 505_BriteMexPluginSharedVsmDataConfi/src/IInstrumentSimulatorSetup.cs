/*
 * Read-only instrument simulator settings: input level, HaType, limiting, microphone reference
 * position, orientation, target type, channel count, tubing, vent and rear type. It also covers
 * discrimination and wideband compression threshold, plus cross-over and test frequencies read
 * through IFrequencies.
 */
using BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary;

namespace BriteMex.Plugin.Shared.Vsm.Data.Configuration
{
    public interface IInstrumentSimulatorSetup
    {
        int InputLevel { get; }

        HAType HaType { get; }

        Limiting Limiting { get; }

        MicrophoneReferencePosition MicrophoneReferencePosition { get; }

        Orientation Orientation { get; }

        TargetType TargetType { get; }

        int NumberOfChannels { get; }

        Tubing Tubing { get; }

        Vent Vent { get; }

        bool IsRearType { get; }

        bool UseDiscrimination { get; }

        int WidebandCompressionThreshold { get; }

        bool UseStaticCrossOverFrequencies { get; }

        IFrequencies CrossOverFrequencies { get; }

        IFrequencies TestFrequencies { get; }
    }
}
