/*
 * Read-only view of the audiogram limit check level, which AudiogramConfiguration implements.
 */
namespace BriteMex.Plugin.Shared.Vsm.Data.Configuration
{
    public interface IAudiogramConfiguration
    {
        int LimitCheckLevel { get; }
    }
}
