/*
 * Read-only collection of severity bands, counted and indexed.
 */
namespace BriteMex.Plugin.Shared.Vsm.Data.Configuration
{
    public interface ISeverityBands
    {
        int Count { get; }

        ISeverityBand this[int index] { get; }
    }
}
