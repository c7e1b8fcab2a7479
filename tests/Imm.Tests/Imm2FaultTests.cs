/*
 * Checks fault paths of the immittance-2 jobs, each test building its own container or module
 * session and disposing it, with the plug-in, at the end. One test scans the output folder under
 * the kernel's key and resolves the ETFP store; one checks NumberUtil's baseline arithmetic on
 * complex values. Others drive a demo OTOflex sweep through a reflectively made tymp sink into the
 * tymp controller's active model, count the kernel's edit requests through the plug-in's
 * notifications, and map a sequence sink's states. In each test the messenger handlers are
 * registered before the device or sink acts, so no event is missed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Threading;
using BriteMex.Diagnostics;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Plugin;
using BriteMex.Plugin.Immittance2;
using BriteMex.Plugin.Immittance2.DataStorage;
using IxbeVel.Immittance.DataController.Interface.Tymp;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.DemoDevices;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface.ManualTymp;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
using IxbeVel.Immittance.TestModel;
using IxbeVel.Immittance.TestModel.Interface.Tymp;
using IxbeVel.Immittance.TestModel.Tymp;
using IxbeVel.Immittance.DataModel.Interface.ETFP;
using IxbeVel.Immittance.DataStorage.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.TestModel.Interface.Sequence;
using IxbeVel.Immittance.Utility;
using Jalvetro.Framework.DI.Interface.Initialize;
using Jalvetro.Framework.Libraries.UnityShell;
using NUnit.Framework;
using Tests.Shared;
using ValdaVan.Modules.Common.EventProcessing.Interface;

namespace Imm.Tests
{
    /// <summary>Faults on the immittance-2 jobs' paths.</summary>
    [TestFixture]
    public class Imm2FaultTests
    {
        /// <summary>
        /// Initialize requires a resource dictionary handler; this one drops every URI, so no WPF
        /// resources are needed.
        /// </summary>
        class NoResources : IResourceDictionaryRegistrationHandler
        {
            public void Register(Uri resourceDictionaryUri) { }
        }

        [Test]
        public void TheKernelsScanTakesThePluginsEtfpStoreNotTheOtoDocsOne()
        {
            // As 397 DiContainer.CreateContainer: the kernel's own key over the output folder.
            var keys = new List<byte[]> { typeof(BriteMex.Kernel.DiContainer.DiContainer).Assembly.GetName().GetPublicKey() };
            // The same key list goes to the container and to the scan below.
            var container = new JalvetroUnityContainer(keys);
            container.Initialize(new NoResources(), JalvetroUnityContainer.GenerateImplementationCache(TestContext.CurrentContext.TestDirectory, keys));
            // The logger is added before the Resolve below, which builds the ETFP store.
            container.AddInstance(OdsTrace.Instance.Logger);

            // The store is resolved by its interface, and the check is on the concrete class the
            // scan chose.
            Assert.IsInstanceOf<DataStorageAdapterETFP>(container.Resolve<IDataStorage<ETFPId>>());
        }

        [Test]
        public void TheReportsBaselineOperationsGiveTheHeightAboveTheBaseline()
        {
            // The magnitude of this point is 0.5 (a 3-4-5 triangle scaled by 0.1), and the
            // baseline's is 0.3.
            var point = new Complex(0.3, 0.4);
            var baseline = new Complex(0.3, 0);
            // Subtract expects 0.5 - 0.3 = 0.2.
            Assert.AreEqual(0.2, NumberUtil.Subtract(point, baseline, ComplexOperation.Subtract), 1e-9);
            // SubtractFromConst expects the reverse, 0.3 - 0.5 = -0.2.
            Assert.AreEqual(-0.2, NumberUtil.Subtract(point, baseline, ComplexOperation.SubtractFromConst), 1e-9);
            // DisplayComponents expects 0.4, which is both the imaginary part and the size of the
            // difference 0.4i.
            Assert.AreEqual(0.4, NumberUtil.Subtract(point, baseline, ComplexOperation.DisplayComponents), 1e-9);
        }

        /// <summary>The Immittance2 plug-in's modules with the tymp data controller, as the kernel loads them.</summary>
        static ModuleSession TympSession()
        {
            // The session loads only these assemblies into its container.
            return new ModuleSession("BriteMex.Plugin.Immittance2.dll", "IxbeVel.Immittance.DataModel.dll", "IxbeVel.Immittance.DataController.Tymp.dll",
                "ValdaVan.Modules.Common.EventProcessingPresentation.dll", "ValdaVan.Modules.Common.GuiSyncContext.dll", "IxbeVel.Immittance.MeasurementSettings.dll",
                "IxbeVel.Immittance.DeviceValues.dll", "IxbeVel.Immittance.TestModel.dll", "IxbeVel.Immittance.ConfigurationSettings.dll");
        }

        /// <summary>
        /// A tymp sweep stopped on the OTOflex demo (325) reaches the active tymp model through 333's
        /// tymp sink and the current-tymp adaptor (736) as an aborted curve, not a completed one.
        /// </summary>
        [Test]
        public void AnAbortedTympSweepOnTheDemoOtoflexIsNotStoredAsACompleteCurve()
        {
            using (var session = TympSession())
            using (var plugin = new Immittance2Plugin())
            {
                // The sync object is added before anything in the session is resolved that may
                // need it.
                session.Container.AddInstance(new WinFormSyncObject());
                // Every BeginEditingNotification is granted, so the new model can be opened for
                // edit; other notifications fall through the null check.
                plugin.SendNotification += (s, e) => (e.Notification as BeginEditingNotification)?.Response(true);
                var messenger = session.Container.Resolve<IMessenger>();
                var controller = session.Container.Resolve<ITympController>();
                var measurement = new MeasurementHandlerId();
                // The same MeasurementHandlerId goes to the controller here and to the sink made
                // below.
                controller.ConnectToModels(measurement);
                // Without an active model the aborted curve would have nowhere to land.
                Assert.IsTrue(controller.CreateNewActiveModel(DateTime.Now));
                var pointsMeasured = new ManualResetEvent(false);
                var aborted = new ManualResetEvent(false);
                // Counts completions, which must stay at zero for a stopped sweep.
                var completed = 0;
                messenger.Register<TympPointsMeasuredEvent>(this, e => pointsMeasured.Set());
                messenger.Register<TympCurveAbortedEvent>(this, e => aborted.Set());
                messenger.Register<TympCurveCompletedEvent>(this, e => completed++);

                var device = new OtoFlexDemoDevice(OdsTrace.Instance.Logger);
                // 333's tymp sink, as its measurement handler makes it and joins it to the device.
                var sinkType = typeof(MeasurementHandler).Assembly.GetType("IxbeVel.Immittance.TestModel.Tymp.TympDataSink");
                // The binding flags include NonPublic so that a non-public constructor is found;
                // the arguments follow its order.
                var sink = Activator.CreateInstance(sinkType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                    new object[] { measurement, messenger, OdsTrace.Instance.Logger }, null);
                sinkType.GetMethod("AssociateDevice").Invoke(sink, new object[] { device });
                var repository = session.Container.Resolve<ISettingsRepository>();
                // The device settings are built from the repository's tymp, manual tymp and
                // general settings models.
                device.StartTympMeasurement(TympDeviceSettings.CreateFrom((ITympMeasurementSettings)repository.GetSettings(TympMeasurementSettingsModelId.UniqueId),
                    (IManualTympMeasurementSettings)repository.GetSettings(ManualTympMeasurementSettingsModelId.UniqueId),
                    (IGeneralMeasurementSettings)repository.GetSettings(GeneralMeasurementSettingModelId.UniqueId), null, 1));

                // Waiting for the first points makes the stop below land mid-sweep, with a partial
                // curve.
                Assert.IsTrue(pointsMeasured.WaitOne(TimeSpan.FromSeconds(30)), "the sweep did not start");
                device.StopTympButKeepPressure();

                Assert.IsTrue(aborted.WaitOne(TimeSpan.FromSeconds(30)), "the curve was not aborted");
                // The stopped sweep must raise no completion at all, only the abort.
                Assert.AreEqual(0, completed);
                // Single also fails if the abort left a second test in the model.
                var test = controller.GetCurrentModel().Tests.Single();
                Assert.IsFalse(test.IsRunning);
                // The points measured before the stop are kept on the test.
                Assert.IsNotEmpty(test.Curve);
            }
        }

        /// <summary>
        /// A session group whose right ear the kernel refuses to open for editing is not open: opening
        /// it again asks the kernel again, and is refused again.
        /// </summary>
        [Test]
        public void AGroupTheKernelRefusedIsRefusedAgainWhenOpenedAgain()
        {
            using (var session = TympSession())
            using (var plugin = new Immittance2Plugin())
            {
                session.Container.AddInstance(new WinFormSyncObject());
                // Counts how many times the kernel is asked to begin editing.
                var asked = 0;
                plugin.SendNotification += (s, e) =>
                {
                    var begin = e.Notification as BeginEditingNotification;
                    if (begin == null)
                        return;
                    asked++;
                    // Only a request whose first action is for the right-ear OTOflex data type is
                    // refused; any other is granted.
                    begin.Response(begin.Actions[0].ActionData.ActionId.DataType != NorsaVel.NoahDataTypeCodes.DataType.DataTypeImmOtoflexRight);
                };
                var coordinator = session.Container.Resolve<BriteMex.Plugin.Immittance2.Interface.IDataStorageCoordinator>();
                var group = DateTime.Now;

                // The first call must fail because its right ear was refused.
                Assert.IsFalse(coordinator.OpenForEdit(group));
                // A refused group must not be remembered as open, so the second call must ask
                // again.
                Assert.IsFalse(coordinator.OpenForEdit(group));
                // Four requests in total means two per call, so the second call asked afresh
                // rather than reusing the first refusal.
                Assert.AreEqual(4, asked);
            }
        }

        [Test]
        public void TheDemoZodiacsSequenceStatesReachThePresentationAsRunningThenIdle()
        {
            // A session with no extra assemblies is enough for the messenger.
            using (var session = new ModuleSession())
            {
                var messenger = session.Container.Resolve<IMessenger>();
                var states = new List<SequenceStateEnum>();
                // The states are recorded in arrival order, and the assertion compares that order.
                messenger.Register<SequenceStateChangedEvent>(this, e => states.Add(e.SequenceState));
                // 333's sink, as its measurement handler makes it and hands it to the device.
                var sinkType = typeof(IxbeVel.Immittance.TestModel.MeasurementHandler).Assembly.GetType("IxbeVel.Immittance.TestModel.Sequence.SequenceDataSink");
                var sink = (ISequenceDataSink)Activator.CreateInstance(sinkType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                    new object[] { new MeasurementHandlerId(), messenger, OdsTrace.Instance.Logger }, null);

                // What the demo Zodiac's sequence worker (325) reports around a sequence (its
                // window is WPF, so the device itself cannot be made under Mono).
                sink.StatusChanged(SequenceStateEnum.Start);
                // The sink maps Start to AutoSequenceRunning and Complete to AutoSequenceIdle, as
                // asserted below.
                sink.StatusChanged(SequenceStateEnum.Complete);

                // What 331's play button and sequence panel wait for.
                Assert.AreEqual(new[] { SequenceStateEnum.AutoSequenceRunning, SequenceStateEnum.AutoSequenceIdle }, states.ToArray());
            }
        }
    }
}
