/*
 * ETFP settings add a sweep speed, a sweep direction, and a negative and a positive pressure to
 * ISettings.
 */
#region Using Directives

using IxbeVel.Immittance.Interface;

#endregion

namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    public interface IETFPMeasurementSettings
        : ISettings
    {
        int SweepSpeed { get; }

        SweepDirection SweepDirection { get; }
        double NegativePressure { get; }

        double PositivePressure { get; }
    }
}
