/*
 * Immutable notification carrying the MeasurementType that has become active; the value is fixed
 * at construction because its setter is private.
 */
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.TestModel.Interface
{
    public class ActiveMeasurementTypeChangedEvent
    {
        public ActiveMeasurementTypeChangedEvent(MeasurementType measurementType)
        {
            MeasurementType = measurementType;
        }

        public MeasurementType MeasurementType { get; private set; }
    }
}
