/*
 * Read-only view of six debug switches covering FFT and VU generation, signalling and simulator
 * ordering.
 */
namespace BriteMex.Plugin.Shared.Vsm.Data.Configuration
{
    public interface IDebugValidation
    {
        bool GenerateNoFft { get; }

        bool DontSignalFft { get; }

        bool GenerateNoVu { get; }

        bool DontSignalVu { get; }

        bool ForceFftAfterSimulator { get; }

        bool ForceFftBeforeSimulator { get; }
    }
}
