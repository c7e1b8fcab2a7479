/*
 * Names one 32-bit status code, held unsigned so its high bit fits.
 */
namespace BriteMex.Plugin.Rem.Logic.SoundControl
{
    enum Ns : uint
    {
        E_LICENSE_REQUIRED = 0xC00D0BBE,
    }
}
