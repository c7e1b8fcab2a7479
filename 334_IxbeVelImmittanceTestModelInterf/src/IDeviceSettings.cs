namespace IxbeVel.Immittance.Interface
{
    /// <summary>
    /// The settings of one measurement step as handed to a device (tymp, reflex, ETFP); devices
    /// tell the kinds apart by the derived interface.
    /// </summary>
    public interface IDeviceSettings
    {
    }
}
