using System;
using System.Collections.Generic;
using System.Numerics;
using System.Reflection;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Immittance2.DataStorage;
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
        class NoResources : IResourceDictionaryRegistrationHandler
        {
            public void Register(Uri resourceDictionaryUri) { }
        }

        [Test]
        public void TheKernelsScanTakesThePluginsEtfpStoreNotTheOtoDocsOne()
        {
            // As 397 DiContainer.CreateContainer: the kernel's own key over the output folder.
            var keys = new List<byte[]> { typeof(BriteMex.Kernel.DiContainer.DiContainer).Assembly.GetName().GetPublicKey() };
            var container = new JalvetroUnityContainer(keys);
            container.Initialize(new NoResources(), JalvetroUnityContainer.GenerateImplementationCache(TestContext.CurrentContext.TestDirectory, keys));
            container.AddInstance(OdsTrace.Instance.Logger);

            Assert.IsInstanceOf<DataStorageAdapterETFP>(container.Resolve<IDataStorage<ETFPId>>());
        }

        [Test]
        public void TheReportsBaselineOperationsGiveTheHeightAboveTheBaseline()
        {
            var point = new Complex(0.3, 0.4);
            var baseline = new Complex(0.3, 0);
            Assert.AreEqual(0.2, NumberUtil.Subtract(point, baseline, ComplexOperation.Subtract), 1e-9);
            Assert.AreEqual(-0.2, NumberUtil.Subtract(point, baseline, ComplexOperation.SubtractFromConst), 1e-9);
            Assert.AreEqual(0.4, NumberUtil.Subtract(point, baseline, ComplexOperation.DisplayComponents), 1e-9);
        }

        [Test]
        public void TheDemoZodiacsSequenceStatesReachThePresentationAsRunningThenIdle()
        {
            using (var session = new ModuleSession())
            {
                var messenger = session.Container.Resolve<IMessenger>();
                var states = new List<SequenceStateEnum>();
                messenger.Register<SequenceStateChangedEvent>(this, e => states.Add(e.SequenceState));
                // 333's sink, as its measurement handler makes it and hands it to the device.
                var sinkType = typeof(IxbeVel.Immittance.TestModel.MeasurementHandler).Assembly.GetType("IxbeVel.Immittance.TestModel.Sequence.SequenceDataSink");
                var sink = (ISequenceDataSink)Activator.CreateInstance(sinkType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                    new object[] { new MeasurementHandlerId(), messenger, OdsTrace.Instance.Logger }, null);

                // What the demo Zodiac's sequence worker (325) reports around a sequence (its
                // window is WPF, so the device itself cannot be made under Mono).
                sink.StatusChanged(SequenceStateEnum.Start);
                sink.StatusChanged(SequenceStateEnum.Complete);

                // What 331's play button and sequence panel wait for.
                Assert.AreEqual(new[] { SequenceStateEnum.AutoSequenceRunning, SequenceStateEnum.AutoSequenceIdle }, states.ToArray());
            }
        }
    }
}
