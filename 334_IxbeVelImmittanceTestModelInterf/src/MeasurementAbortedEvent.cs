/*
 * Event with no payload: its arrival alone signals that a measurement was aborted.
 */
namespace IxbeVel.Immittance.TestModel.Interface
{
    public class MeasurementAbortedEvent
    {
        public MeasurementAbortedEvent()
        {
        }
    }
}
