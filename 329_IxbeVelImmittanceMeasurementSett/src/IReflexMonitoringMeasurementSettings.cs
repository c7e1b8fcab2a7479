namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    /// <summary>
    /// The reflex settings of a Y monitoring (reflex monitoring) measurement.
    /// </summary>
    public interface IReflexMonitoringMeasurementSettings : IReflexMeasurementSettings
    {
    }
}
