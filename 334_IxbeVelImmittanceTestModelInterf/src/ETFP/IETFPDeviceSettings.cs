using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.TestModel.Interface.ETFP
{
    /// <summary>
    /// Settings sent to the device for one curve; pressures are in daPa.
    /// </summary>
    public interface IETFPDeviceSettings : IDeviceSettings
    {
        /// <summary>
        /// The Ear 
        /// </summary>
        Ear Ear { get; }

        /// <summary>
        /// SweepSpeed to support different resolutions in the receiver
        /// </summary>
        int SweepSpeed { get; }

        /// <summary>
        /// UpToDown = 0,
        /// DownToUp = 1
        /// </summary>
        SweepDirection SweepDirection { get; }
        /// <summary>
        /// Level of negative pressure (in daPA)
        /// </summary>
        double NegativePressure { get; }
        /// <summary>
        /// Level of positive pressure (in daPA)
        /// </summary>
        double PositivePressure { get; }

        /// <summary>
        /// Clone this instance to an IETFPDeviceSettings
        /// </summary>
        /// <returns></returns>
        IETFPDeviceSettings TypedClone();
    }
}
