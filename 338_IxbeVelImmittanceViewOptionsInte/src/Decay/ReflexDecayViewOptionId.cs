/*
 * Keys for the reflex decay settings maps. Each alias at the end equals an earlier member, so both
 * names select the same dictionary entry.
 */
namespace IxbeVel.Immittance.ViewOptions.Interface.Decay
{
    public enum ReflexDecayViewOptionId
    {
        Unknown,
        DeflectionScale,
        AlwaysShowDecayFrequency,
        // Members of the version the callers use.
        AlwaysShowFrequencies = AlwaysShowDecayFrequency,
        AlwaysShowDecayFrequencies = AlwaysShowDecayFrequency,
        DisplayScale = DeflectionScale,
    }
}
