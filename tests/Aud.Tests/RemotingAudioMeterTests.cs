using System.Runtime.Remoting;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The remote audiometer client (545) as a COM/script host creates it: it reaches the kernel's RemoteKernel and
    /// RemoteAud through bin/RemotingAudioMeterRemote.Config (ipc://ZalriVio).
    /// </summary>
    [TestFixture]
    public class RemotingAudioMeterTests
    {
        [Test]
        public void WithNoKernelRunningItReportsItCannotConnect()
        {
            var meter = new RemotingAudioMeter.RemotingAudioMeter();

            Assert.IsFalse(meter.ZalriVioConnected);
            Assert.IsFalse(meter.DeviceConnected);
            Assert.Throws<RemotingException>(() => new BriteMex.Kernel.RemoteAud.RemoteAud());
        }
    }
}
