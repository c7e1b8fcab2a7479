using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.Zodiac.Interface
{
    /// <summary> Sink to report status updates of Zodiac</summary> 
    public interface IZodiacDeviceStatusSink
    {
	    /// <summary> Reports change in active probe</summary>
        void ActiveProbeChanged(ProbeType probe);

    /// <summary> Reports change in controllability of device</summary>
		void ControllableChanged(bool controllable);
    }
}
