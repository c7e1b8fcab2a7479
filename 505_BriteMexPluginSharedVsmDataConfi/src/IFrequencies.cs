/*
 * Indexed read-only list of integer frequencies, with its size in length.
 */
namespace BriteMex.Plugin.Shared.Vsm.Data.Configuration
{
    public interface IFrequencies
    {
        int this[int index] { get; }

        int length { get; }
    }
}
