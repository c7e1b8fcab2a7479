/*
 * Read-only access to the ETFP pressure scale that is currently set.
 */
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.ViewOptions.Interface.ETFP
{
    public interface IETFPViewOptions : ISettings
    {
        ETFPPressureScale PressureScale { get; }
    }
}
