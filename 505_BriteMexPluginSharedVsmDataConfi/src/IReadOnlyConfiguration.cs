/*
 * Gathers the read-only configuration sections behind one interface: the speech banana curve,
 * speech letters and pictures, simulator setup, curve and GUI colours, calibration, debug
 * switches, audio preferences and audiogram settings.
 */
namespace BriteMex.Plugin.Shared.Vsm.Data.Configuration
{
    using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
    using BriteMex.Plugin.Shared.Vsm.Types;

    public interface IReadOnlyConfiguration
    {
        IToneAudiogramCurve SpeechBanana { get; }

        ISymbolPoints SpeechLetters { get; }

        ISymbolPoints Pictures { get; }

        IInstrumentSimulatorSetup InstrumentSimulatorSetup { get; }

        ICurveColors CurveColors { get; }

        IGuiColors GuiColors { get; }

        ICalibration Calibration { get; }

        IDebugValidation DebugValidation { get; }

        IAudioPreferences AudioPreferences { get; }

        IAudiogramConfiguration AudiogramConfiguration { get; }
    }
}
