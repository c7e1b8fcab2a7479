/*
 * Kinds of stimulus signal: pure tone, click or chirp.
 */
namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Calibration
{
    public enum SignalType
    {
        PureTone,
        Click,
        Chirp
    }
}
