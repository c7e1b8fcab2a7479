/*
 * Declares a parameterless callback type that supplies an ICdContent on request.
 */
namespace BriteMex.Plugin.Shared.Vsm.Data.Configuration
{
    using BriteMex.SoundUtility;

    public delegate ICdContent GetCdContentDelegate();
}
