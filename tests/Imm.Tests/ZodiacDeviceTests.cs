using System.Collections.Generic;
using System.Linq;
using BriteMex.Diagnostics;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.Zodiac;
using NorsaVel.Devices.ZodiacRaw;
using NUnit.Framework;
using Tests.Shared;

namespace Imm.Tests
{
    /// <summary>
    /// The Zodiac in the device selection: the kernel's DI scan brings 339's device provider among
    /// the immittance device providers 333's device manager scans. With no Zodiac on USB its scan
    /// finds no port and completes, and connecting finds no port: Connect answers false and the
    /// device stays disconnected and not present, as a Zodiac that is not attached. (ZodiacDevice
    /// itself names WPF's BitmapSource, which Mono lacks, so connecting is driven through the raw
    /// Zodiac driver it derives from, whose Connect it uses as it is.)
    /// </summary>
    [TestFixture]
    public class ZodiacDeviceTests
    {
        class ScanSink : IImmittanceDeviceDiscoverySink
        {
            public readonly List<int> Progress = new List<int>();
            public readonly List<System.Exception> Errors = new List<System.Exception>();
            public void ScanningProgress(int pct) { Progress.Add(pct); }
            public void ErrorOccurred(System.Exception exception) { Errors.Add(exception); }
        }

        [Test]
        public void TheDeviceSelectionHasAZodiacThatStaysDisconnectedWhenNoneIsAttached()
        {
            using (var session = new ModuleSession("IxbeVel.Immittance.Zodiac.dll", "IxbeVel.Immittance.MeasurementSettings.dll", "BriteMex.Kernel.ApplicationConfiguration.dll"))
            {
                session.Container.AddInstance(TrackingAnalyst.Instance.InnerTracker);
                var providers = session.Container.Resolve<Jalvetro.Framework.DI.LazyResolve.Interface.ILazyResolve>().ResolveComposition<IImmittanceDeviceProvider>();
                var zodiac = providers.OfType<ZodiacImmittanceDeviceProvider>().Single();

                var sink = new ScanSink();
                zodiac.SetDeviceDiscoverySink(sink);
                zodiac.StartScanning();
                Assert.AreEqual(new[] { 10, 100 }, sink.Progress.ToArray());
                Assert.IsEmpty(sink.Errors);
            }
            using (var device = new ZodiacDeviceRaw())
            {
                Assert.IsFalse(device.Connect());
                Assert.IsFalse(device.IsConnected);
                Assert.IsFalse(device.IsPresent);
            }
        }
    }
}
