namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>Descriptor for the groups of diagnostics that are put in the test configuration</summary>
    public interface IDebugValidation
    {
        /// <summary>Gets a value indicating whether FFT signals shall be generated or if the FFT result shall be used as feedback signals.</summary>
        bool GenerateNoFft { get; }

        /// <summary>Gets a value indicating whether FFT result shall be signalled on EventStore or not.</summary>
        bool DontSignalFft { get; }

        /// <summary>Gets a value indicating whether VU-Meter signals shall be generated or if the real data result shall be used as feedback signals.</summary>
        bool GenerateNoVu { get; }

        /// <summary>Gets a value indicating whether VU-Meter result shall be signalled on EventStore or not.</summary>
        bool DontSignalVu { get; }

        /// <summary>Gets a value indicating whether Fft analysis shall be forced also for test in simulation mode.</summary>
        bool ForceFftAfterSimulator { get; }

        /// <summary>Gets a value indicating whether Fft analysis shall be forced prior to simulation.</summary>
        bool ForceFftBeforeSimulator { get; }

        /// <summary>Gets a value indicating whether the calibration debugger is visible in Rem or not.</summary>
        bool ShowCalibrationDebugger { get; set; }
    }
}
