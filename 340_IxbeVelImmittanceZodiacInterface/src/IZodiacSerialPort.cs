using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.Zodiac.Interface
{
    /// <summary>
    /// The serial port that talks to a Zodiac; the implementation also is the raw port
    /// (NorsaVel.Devices.ZodiacRaw.ISerialPortRaw) that the device driver casts it to.
    /// </summary>
    public interface IZodiacSerialPort : IDependency
    {
    }
}
