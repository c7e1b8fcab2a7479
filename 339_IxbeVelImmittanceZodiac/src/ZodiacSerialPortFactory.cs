/*
 * Registered factory for IZodiacSerialPortFactory; each CreateSerialPort call returns a new,
 * separate ZodiacSerialPort, so callers never share a port object.
 */
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Zodiac.Interface;

namespace IxbeVel.Immittance.Zodiac
{
    [RegisterType(typeof(IZodiacSerialPortFactory))]
    [ExcludeFromCodeCoverage]
    public class ZodiacSerialPortFactory : IZodiacSerialPortFactory, IDependency
    {
        public IZodiacSerialPort CreateSerialPort()
        {
            return new ZodiacSerialPort();
        }
    }
}
