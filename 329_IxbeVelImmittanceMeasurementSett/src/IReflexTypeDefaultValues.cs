namespace IxbeVel.Immittance.MeasurementSettings.Interface
{
    // The reflex defaults of one reflex type each, registered one implementation per type.

    public interface IReflexThresholdDefaultValues : IReflexDefaultValuesBase
    {
    }

    public interface IReflexScreeningDefaultValues : IReflexDefaultValuesBase
    {
    }

    public interface IReflexLatencyDefaultValues : IReflexDefaultValuesBase
    {
    }

    public interface IReflexDecayDefaultValues : IReflexDefaultValuesBase
    {
    }
}
