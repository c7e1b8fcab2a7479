/*
 * Defines three command arguments numbered 0 to 2: start, abort and save.
 */
namespace IxbeVel.Immittance.Zodiac.Commands
{
    internal enum ADMITTANCECALIBSTART_Arg
    {
        Start = 0,
        Abort = 1,
        Save = 2
    }
}
