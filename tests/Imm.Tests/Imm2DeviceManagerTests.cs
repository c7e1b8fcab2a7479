using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BriteMex.Diagnostics;
using BriteMex.Kernel.DiContainer;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Plugin;
using BriteMex.Plugin.Immittance2;
using BriteMex.Plugin.Immittance2.DiContainer;
using IxbeVel.Immittance.ConfigurationSettings.Interface;
using IxbeVel.Immittance.DataController.Interface.Patient;
using IxbeVel.Immittance.DemoDevices;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.OtoFlex.Interface;
using IxbeVel.Immittance.Presentation.Wizard;
using IxbeVel.Immittance.TestModel.Interface;
using Jalvetro.Framework.DI.Interface.Initialize;
using Jalvetro.Framework.Libraries.UnityShell;
using NUnit.Framework;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace Imm.Tests
{
    /// <summary>
    /// Immittance-2's device manager as the plug-in's container builds it: the kernel's scan of the
    /// output folder and the resolver 401's service hands the plug-in. Its OtoFlex provider takes the
    /// Bluetooth serial providers (732), the demo provider the patient controller, whose repository
    /// takes the clock (641). The OTOflex the plug-in's configuration knows is made through the OTOflex
    /// factory, here the program's demo OTOflex (325) behind IOtoFlexDevice; chosen on the device
    /// selection page (331) it becomes the manager's device and connects.
    /// </summary>
    [TestFixture]
    public class Imm2DeviceManagerTests
    {
        class NoResources : IResourceDictionaryRegistrationHandler
        {
            public void Register(Uri resourceDictionaryUri) { }
        }

        [Test]
        public void TheKnownOtoflexIsOfferedByThePluginsDeviceManagerAndConnects()
        {
            // As 397 DiContainer.CreateContainer: the kernel's own key over the output folder.
            var keys = new List<byte[]> { typeof(DiContainer).Assembly.GetName().GetPublicKey() };
            var scan = JalvetroUnityContainer.GenerateImplementationCache(TestContext.CurrentContext.TestDirectory, keys);
            // The two Zodiac providers' devices implement IZodiacDevice, whose screen dump is WPF's
            // BitmapSource: Mono cannot load them (on Windows they are offered too).
            scan.Item1[typeof(IImmittanceDeviceProvider).FullName].Registrations.RemoveAll(r =>
                r.Implementation.TypeFullName == "IxbeVel.Immittance.Zodiac.ZodiacImmittanceDeviceProvider" ||
                r.Implementation.TypeFullName == typeof(DemoDevicesProvider).FullName);
            // The demo OTOflex stands behind the OTOflex interface in place of the Bluetooth one.
            var otoflex = scan.Item1[typeof(IOtoFlexDevice).FullName].Registrations;
            var real = otoflex.Single();
            otoflex[0] = new SimpleRegistrationInfo(real.Interface, new TypeImplementation(typeof(OtoFlexDemoDevice).Assembly.Location, typeof(OtoFlexDemoDevice).FullName));

            using (var container = new JalvetroUnityContainer(keys))
            using (var plugin = new Immittance2Plugin())
            {
                // As 401 ServiceInterface builds the kernel's container and hands its resolver on.
                container.Initialize(new NoResources(), scan);
                container.AddInstance(TrackingAnalyst.Instance.InnerTracker);
                container.AddInstance(OdsTrace.Instance.Logger);
                container.AddInstance(new WinFormSyncObject());
                container.Resolve<IDomainCommandProcessor>();
                var resolver = (IDiResolver)Activator.CreateInstance(typeof(ServiceInterface).Assembly.GetType("BriteMex.Kernel.Logic.Service.ResolverClass"),
                    BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { container }, null);
                ((LazyResolver)container.Resolve<Jalvetro.Framework.DI.Interface.ILazyResolve>()).SetResolver(resolver);
                ((IDiDependent)plugin).SetResolver(resolver);

                var messenger = DiContainerClass.Instance.Resolve<IMessenger>();
                // The OTOflex the plug-in's configuration remembers (455 ConfigurationSettings).
                messenger.Send(new SetConfigurationSettingsCommand(new TransactionId(), new Dictionary<ConfigurationSettingId, object>
                    { { ConfigurationSettingId.KnownDevices, new PersistedDeviceList { new PersistedDeviceInfo("OTOflex 100", "DEMO", "1234", "0017E9000001", ImmittanceProvider.OtoFlex) } } }));
                var connected = new List<bool>();
                messenger.Register<DeviceConnectionStateChangedEvent>(this, e => connected.Add(e.Connected));

                var manager = DiContainerClass.Instance.Resolve<IImmittanceDeviceManager>();
                DiContainerClass.Instance.Resolve<IDeviceHandler>();
                Assert.IsNotNull(DiContainerClass.Instance.Resolve<IPatientController>());
                // The device selection page the plug-in's event adapter opens (made here: Mono's scan
                // cannot read 331, whose WPF views do not load), then the control panel's connect command.
                var selection = new DeviceSelectionVM(manager);
                var device = selection.Devices.Single();
                Assert.IsInstanceOf<OtoFlexDemoDevice>(device);
                selection.SelectedDevice = device;
                Assert.IsTrue(selection.Finish());
                manager.CurrentDevice.Connect();

                Assert.IsTrue(device.IsConnected);
                CollectionAssert.Contains(connected, true);
            }
        }
    }
}
