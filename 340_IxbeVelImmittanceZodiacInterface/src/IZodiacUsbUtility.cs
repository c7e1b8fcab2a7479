using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.Zodiac.Interface
{
    /// <summary>
    /// Declares the IZodiacUsbUtility interface.
    /// Exposes usb device functions.
    /// </summary>
    public interface IZodiacUsbUtility : IDependency
    {
        /// <summary>Gets corresponding COM port name to identified by usdVid and usbPid</summary>
        string GetComPortName(int usbVid, int usbPid);
    }
}
