/*
 * Five graph view choices: three real-ear modes and two coupler modes.
 */
namespace IxbeVel.Pmm.RearPresentation
{
    public enum GraphViewMode
    {
        RealEarResponse,
        RealEarGain,
        RealEarInsertionGain,
        CouplerResponse,
        CouplerGain
    }
}
