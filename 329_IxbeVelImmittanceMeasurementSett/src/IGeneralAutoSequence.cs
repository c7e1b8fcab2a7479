/*
 * Three flags that choose whether tymp, threshold and decay join the auto sequence.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    public interface IGeneralAutoSequence
    {
        bool IncludeTymp { get; }
        bool IncludeThreshold { get; }
        bool IncludeDecay { get; }
    }
}
