/*
 * Keys for the ETFP settings maps; Unknown is zero, the enum default.
 */
namespace IxbeVel.Immittance.ViewOptions.Interface.ETFP
{
    public enum ETFPViewOptionId
    {
        Unknown,
        PressureScale,
    }
}
