using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using BriteMex.Diagnostics;
using BriteMex.Kernel.DiContainer;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Plugin;
using BriteMex.Plugin.Immittance2;
using BriteMex.Plugin.Immittance2.DiContainer;
using IxbeVel.Immittance.ConfigurationSettings.Interface;
using IxbeVel.Immittance.DataController.Interface;
using IxbeVel.Immittance.DataController.Interface.ETFP;
using IxbeVel.Immittance.DataController.Interface.Patient;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.DataModel.Interface.ETFP;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.DemoDevices;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.ExternalPort.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
using IxbeVel.Immittance.OtoFlex.Interface;
using IxbeVel.Immittance.Presentation;
using IxbeVel.Immittance.Presentation.TympScreening;
using IxbeVel.Immittance.Presentation.Wizard;
using IxbeVel.Immittance.TestModel.Interface;
using Jalvetro.Framework.DI.Interface.Initialize;
using Jalvetro.Framework.Libraries.UnityShell;
using NUnit.Framework;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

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

        /// <summary>
        /// The plug-in's container as the kernel builds it (397's scan of the output folder, 401's
        /// instances and resolver handed to the plug-in), with the demo OTOflex behind the OTOflex
        /// interface, and the OTOflex the plug-in's configuration remembers (455 ConfigurationSettings).
        /// </summary>
        static JalvetroUnityContainer PluginContainer(Immittance2Plugin plugin)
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

            var container = new JalvetroUnityContainer(keys);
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

            DiContainerClass.Instance.Resolve<IMessenger>().Send(new SetConfigurationSettingsCommand(new TransactionId(), new Dictionary<ConfigurationSettingId, object>
                { { ConfigurationSettingId.KnownDevices, new PersistedDeviceList { new PersistedDeviceInfo("OTOflex 100", "DEMO", "1234", "0017E9000001", ImmittanceProvider.OtoFlex) } } }));
            return container;
        }

        /// <summary>
        /// The device selection page (331), as the plug-in's wizard pages (GetWizardPages) and its
        /// event adapter show it (made here: Mono's scan cannot read 331, whose WPF views do not
        /// load), finished with the one device offered.
        /// </summary>
        static IImmittanceDevice ChooseOnTheWizardPage(IImmittanceDeviceManager manager)
        {
            var selection = new DeviceSelectionVM(manager);
            var device = selection.Devices.Single();
            selection.SelectedDevice = device;
            Assert.IsTrue(selection.Finish());
            return device;
        }

        [Test]
        public void TheKnownOtoflexIsOfferedByThePluginsDeviceManagerAndConnects()
        {
            using (var plugin = new Immittance2Plugin())
            using (PluginContainer(plugin))
            {
                var messenger = DiContainerClass.Instance.Resolve<IMessenger>();
                var connected = new List<bool>();
                messenger.Register<DeviceConnectionStateChangedEvent>(this, e => connected.Add(e.Connected));

                var manager = DiContainerClass.Instance.Resolve<IImmittanceDeviceManager>();
                DiContainerClass.Instance.Resolve<IDeviceHandler>();
                Assert.IsNotNull(DiContainerClass.Instance.Resolve<IPatientController>());
                var device = ChooseOnTheWizardPage(manager);
                Assert.IsInstanceOf<OtoFlexDemoDevice>(device);
                Assert.AreSame(device, manager.CurrentDevice);
                // The control panel's connect command.
                manager.CurrentDevice.Connect();

                Assert.IsTrue(device.IsConnected);
                CollectionAssert.Contains(connected, true);
            }
        }

        /// <summary>
        /// The screen made active (activate: as its 456 test modality does), the demo OTOflex chosen
        /// on the wizard page and connected, then the screen's control panel used (measure), with no
        /// exception dialog on the way.
        /// </summary>
        static void OnTheChosenDevice(Action<IDiResolver, IMessenger> activate, Action<IDiResolver> measure)
        {
            var previous = SynchronizationContext.Current;
            // The plug-in's settings providers are made on the program's UI thread, whose context they keep.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            // The exception dialogs of the plug-in's event adapter, handed to the test instead.
            var errors = new List<Exception>();
            ExceptionEventHandler error = errors.Add;
            ExceptionHandler.DispatchDialogs = true;
            ExceptionHandler.ExceptionReceived += error;
            try
            {
                using (var plugin = new Immittance2Plugin())
                using (PluginContainer(plugin))
                {
                    plugin.SendNotification += (s, e) => (e.Notification as BeginEditingNotification)?.Response(true);
                    var resolver = DiContainerClass.Instance;
                    var messenger = resolver.Resolve<IMessenger>();
                    activate(resolver, messenger);
                    ChooseOnTheWizardPage(resolver.Resolve<IImmittanceDeviceManager>()).Connect();
                    // Only a Zodiac reports itself controllable, through 333's Zodiac status sink; the
                    // demo Zodiac (325) is a WPF window Mono cannot make, so its report is sent here.
                    messenger.Send(new UpdateControllableCommand(new TransactionId(), true));
                    measure(resolver);
                    CollectionAssert.IsEmpty(errors);
                }
            }
            finally
            {
                ExceptionHandler.ExceptionReceived -= error;
                ExceptionHandler.DispatchDialogs = false;
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        /// <summary>
        /// The tymp screening screen made active (456 TympScreeningTm: the tymp settings, then its
        /// platform event), and the control panel's play button (331 TympButtonPanelVm's
        /// PlayButtonVm) pressed: 333's measurement handler starts a tymp on the device (tymp alone,
        /// the default selection), and the curve ends in the tymp model.
        /// </summary>
        [Test]
        public void TheControlPanelsPlayButtonMeasuresATympOnTheChosenDeviceAndStoresIt()
        {
            var completed = new ManualResetEvent(false);
            OnTheChosenDevice((resolver, messenger) =>
            {
                messenger.Register<TympCurveCompletedEvent>(this, e => completed.Set());
                messenger.Send(new SetActiveMeasurementSettingsCommand(new TransactionId(), TympMeasurementSettingsModelId.UniqueId));
                resolver.Resolve<IPlatformClient>().Process(PlatformEventId.Wakeup);
            }, resolver =>
            {
                var panel = new TympButtonPanelVm(resolver.Resolve<IGUIMessenger>(), resolver.Resolve<ISettingsRepository>(), resolver.Resolve<IDeviceDetailsProvider>(),
                    null, OdsTrace.Instance.Logger, resolver.Resolve<IOnlineValues>());

                panel.PlayButtonVm.StartMeasurementCommand.Execute(null);

                Assert.IsTrue(completed.WaitOne(TimeSpan.FromSeconds(60)), "no tymp was measured");
                var tymp = resolver.Resolve<ITympController>().GetCurrentModel().Tests.Single();
                Assert.IsFalse(tymp.IsRunning);
                Assert.IsNotEmpty(tymp.Curve);
            });
        }

        /// <summary>
        /// The ETFP screen made active (456 ETFPTm: the ETFP settings, then its platform event) and
        /// its control panel's play button pressed (made as 331 ButtonPanelVm makes it; the panel's
        /// pressure pickers take WPF's event arguments, which Mono lacks): the start makes the ETFP
        /// model the device's sweep is stored in (its adaptor drops a sweep with no model), in the
        /// tymp model's action group, whose editing stays open (a group of its own would end it).
        /// The demo OTOflex runs no ETFP; the demo's sweep into the model is DemoEtfpTests'.
        /// </summary>
        [Test]
        public void TheEtfpPlayButtonMakesTheEtfpModelInTheTympsGroup()
        {
            var made = new ManualResetEvent(false);
            OnTheChosenDevice((resolver, messenger) =>
            {
                messenger.RegisterSpecificType<ActiveModelChangedEvent<ETFPId>>(this, e => made.Set());
                messenger.Send(new SetActiveMeasurementSettingsCommand(new TransactionId(), ETFPMeasurementSettingsModelId.UniqueId));
                resolver.Resolve<IPlatformClient>().Process(PlatformEventId.CheckProbeTones);
            }, resolver =>
            {
                var playButton = new PlayButtonVm(resolver.Resolve<IGUIMessenger>(), null, new PlayButtonVmConstructorInfo(PlayButtonStateEnum.STOPPED, false),
                    OdsTrace.Instance.Logger, resolver.Resolve<IOnlineValues>(), resolver.Resolve<ISettingsRepository>());

                playButton.StartMeasurementCommand.Execute(null);

                Assert.IsTrue(made.WaitOne(TimeSpan.FromSeconds(30)), "no ETFP model was made");
                var tymp = resolver.Resolve<ITympController>().GetCurrentModel();
                Assert.AreEqual(tymp.Id, resolver.Resolve<IETFPController>().GetCurrentModel().Id);
                Assert.IsTrue(tymp.IsOpenForEdit);
            });
        }
    }
}
