/*
 * Exposes the raw Zodiac serial port as IZodiacSerialPort, registered through the RegisterType
 * attribute, adding no behavior.
 */
using NorsaVel.Devices.ZodiacRaw;
using IxbeVel.Immittance.Zodiac.Interface;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.Zodiac
{
    [RegisterType(typeof(IZodiacSerialPort))]
    public class ZodiacSerialPort : ZodiacSerialPortRaw, IZodiacSerialPort, IDependency
    {
        public ZodiacSerialPort() : base()
        {
        }
    }
}
