/*
 * Exposes an emptiness flag together with a concrete MeasCond value, not IMeasCond.
 */
namespace BriteMex.Plugin.Aud
{
    public interface IIsEmptyAndMeascond
    {
        bool IsEmpty { get; }
        MeasCond MeasCond { get; }
    }
}
