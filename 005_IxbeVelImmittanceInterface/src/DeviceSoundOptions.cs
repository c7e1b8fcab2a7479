/*
 * Groups three independently settable boolean flags with no logic of their own.
 */
namespace IxbeVel.Immittance.Interface
{
    public class DeviceSoundOptions 
    {
        public bool MeasurementCompleted { get; set; }

        public bool MeasurementFailed { get; set; }

        public bool System { get; set; }
    }
}
