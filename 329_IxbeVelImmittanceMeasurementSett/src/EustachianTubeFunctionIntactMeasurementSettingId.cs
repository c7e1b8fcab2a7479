/*
 * Key enum with a single member, Unknown, whose value is zero.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    public enum EustachianTubeFunctionIntactMeasurementSettingId
    {
        Unknown
    }
}
