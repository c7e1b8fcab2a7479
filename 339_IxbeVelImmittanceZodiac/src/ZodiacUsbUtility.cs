/*
 * Thin registered wrapper for IZodiacUsbUtility that forwards COM port lookups by usbVid and
 * usbPid to the static UsbUtility.GetComPortName, letting callers depend on an interface.
 */
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.UsbUtility;
using IxbeVel.Immittance.Zodiac.Interface;

namespace IxbeVel.Immittance.Zodiac
{
    [RegisterType(typeof(IZodiacUsbUtility))]
    [ExcludeFromCodeCoverage]
    public class ZodiacUsbUtility : IZodiacUsbUtility, IDependency
    {
        public string GetComPortName(int usbVid, int usbPid)
        {
            return UsbUtility.GetComPortName(usbVid, usbPid);
        }
    }
}
