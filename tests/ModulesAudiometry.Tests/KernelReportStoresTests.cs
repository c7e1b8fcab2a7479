/*
 * Builds a DI container the way the kernel's start does and checks which implementations it hands
 * out for report data. KernelContainer gives the container the public key of the DiContainer
 * assembly and generates its implementation cache from the test output directory. It also ignores
 * resource dictionaries and registers the trace logger. One test resolves the external reporting
 * provider and then every storage interface in Stores. Each implementation must come from an
 * assembly whose name ends in .ExternalReportingDataProvider. The other test checks the concrete
 * type of the tone repository.
 */
using System;
using System.Collections.Generic;
using BriteMex.Diagnostics;
using BriteMex.Kernel.DiContainer;
using IxbeVel.Audiometry.ToneModel;
using IxbeVel.Audiometry.ToneModel.Interface;
using Jalvetro.Framework.DI.Interface.Initialize;
using Jalvetro.Framework.Libraries.UnityShell;
using NUnit.Framework;

namespace ModulesAudiometry.Tests
{
    /// <summary>
    /// The kernel's report (401 ServiceInterface.ExternalReportingProvider over 367's IReporting; a
    /// template's audiogram element takes 015's tone repository, which resolves IToneDataStorage, its
    /// session data fields the session repository, ...) in the container the kernel's start builds:
    /// it takes the external-reporting stores (287, 224), not the session-file viewer's (Gnd) ones.
    /// </summary>
    [TestFixture]
    public class KernelReportStoresTests
    {
        /// <summary>
        /// Register does nothing with the URI it receives, so resource dictionaries the container
        /// reports during initialization are dropped.
        /// </summary>
        class NoResources : IResourceDictionaryRegistrationHandler
        {
            public void Register(Uri resourceDictionaryUri) { }
        }

        /// <summary>
        /// Assembly-qualified names of the storage interfaces the report data reaches. Generic
        /// entries name their closed type argument in double brackets, the form Type.GetType
        /// accepts. The first test resolves every entry in turn, so an entry added here must name
        /// an interface the container can resolve.
        /// </summary>
        static readonly string[] Stores =
        {
            "IxbeVel.Audiometry.LanmeLia.Interface.IToneDataStorage, IxbeVel.Audiometry.LanmeLia.Interface",
            "IxbeVel.Audiometry.TorviLin.Interface.ISpeechDataStorage, IxbeVel.Audiometry.TorviLin.Interface",
            "IxbeVel.Audiometry.ZalsaTo.Interface.IAblbDataStorage, IxbeVel.Audiometry.ZalsaTo.Interface",
            "IxbeVel.Audiometry.AlneNo.Interface.IDliDataStorage, IxbeVel.Audiometry.AlneNo.Interface",
            "IxbeVel.Audiometry.GndSiSiDataStore.Interface.ISiSiDataStorage, IxbeVel.Audiometry.GndSiSiDataStore.Interface",
            "IxbeVel.Session.GndSessionDataStore.Interface.ISessionDataStore, IxbeVel.Session.GndSessionDataStore.Interface",
            "IxbeVel.SessionComment.GndSessionCommentDataStore.Interface.ISessionCommentDataStore, IxbeVel.SessionComment.GndSessionCommentDataStore.Interface",
            "IxbeVel.VideoOtoscopy.PrineDex.Interface.IVideoOtoscopyDataStorage`1[[IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface.VideoOtoscopyLId, IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface]], IxbeVel.VideoOtoscopy.PrineDex.Interface",
            "IxbeVel.Hit.CynoNo.Interface.IFreeStyleDataStorage`1[[IxbeVel.Hit.FreeStyleModel.Interface.FreeStyleLId, IxbeVel.Hit.FreeStyleModel.Interface]], IxbeVel.Hit.CynoNo.Interface",
            "IxbeVel.Hit.JaltaLio.Interface.IStandardTestDataStorage`1[[IxbeVel.Hit.StandardTestModel.Interface.StandardTestLId, IxbeVel.Hit.StandardTestModel.Interface]], IxbeVel.Hit.JaltaLio.Interface",
            "IxbeVel.Oae.DrariTor.Interface.IDpIoDataStorage`1[[IxbeVel.Oae.DpModel.Interface.DpIo.DpIoLId, IxbeVel.Oae.DpModel.Interface]], IxbeVel.Oae.DrariTor.Interface",
            "IxbeVel.Oae.DrariTor.Interface.IDpGramDataStorage`1[[IxbeVel.Oae.DpModel.Interface.DpGram.DpGramLId, IxbeVel.Oae.DpModel.Interface]], IxbeVel.Oae.DrariTor.Interface",
            "IxbeVel.Oae.DraveTo.Interface.ITeSeDataStorage`1[[IxbeVel.Oae.TeSeModel.Interface.TeOae.TeOaeLId, IxbeVel.Oae.TeSeModel.Interface]], IxbeVel.Oae.DraveTo.Interface",
            "IxbeVel.Oae.DraveTo.Interface.ISeDataStorage`1[[IxbeVel.Oae.TeSeModel.Interface.SeOae.SeOaeLId, IxbeVel.Oae.TeSeModel.Interface]], IxbeVel.Oae.DraveTo.Interface",
            "IxbeVel.Pmm.DorreFen.Interface.ISpeechMappingDataStorage`1[[IxbeVel.Pmm.SpeechMappingModel.Interface.SpeechMappingLId, IxbeVel.Pmm.SpeechMappingModel.Interface]], IxbeVel.Pmm.DorreFen.Interface",
            "IxbeVel.Pmm.CynoNo.Interface.IFreeStyleDataStorage`1[[IxbeVel.Pmm.FreeStyleModel.Interface.FreeStyleLId, IxbeVel.Pmm.FreeStyleModel.Interface]], IxbeVel.Pmm.CynoNo.Interface",
            "IxbeVel.Pmm.GndNoiseReductionDataStore.Interface.INoiseReductionDataStorage`1[[IxbeVel.Pmm.NoiseReductionModel.Interface.NoiseReductionLId, IxbeVel.Pmm.NoiseReductionModel.Interface]], IxbeVel.Pmm.GndNoiseReductionDataStore.Interface",
            "IxbeVel.Pmm.GndRecdDataStore.Interface.IRecdDataStorage`1[[IxbeVel.Pmm.RecdModel.Interface.RecdLId, IxbeVel.Pmm.RecdModel.Interface]], IxbeVel.Pmm.GndRecdDataStore.Interface",
            "IxbeVel.Pmm.FendeMex.Interface.IReorDataStorage`1[[IxbeVel.Pmm.ReorModel.Interface.ReorLId, IxbeVel.Pmm.ReorModel.Interface]], IxbeVel.Pmm.FendeMex.Interface",
            "IxbeVel.Pmm.TelbeNix.Interface.IReurDataStorage`1[[IxbeVel.Pmm.ReurModel.Interface.ReurLId, IxbeVel.Pmm.ReurModel.Interface]], IxbeVel.Pmm.TelbeNix.Interface",
            "IxbeVel.Pmm.GndTubeCalibrationDataStore.Interface.ITubeCalibrationDataStorage`1[[IxbeVel.Pmm.TubeCalibrationModel.Interface.TubeCalibrationLId, IxbeVel.Pmm.TubeCalibrationModel.Interface]], IxbeVel.Pmm.GndTubeCalibrationDataStore.Interface",
            "IxbeVel.Pmm.GndRearDataStore.Interface.IRearDataStorage`1[[IxbeVel.Pmm.RearModel.Interface.RearLId, IxbeVel.Pmm.RearModel.Interface]], IxbeVel.Pmm.GndRearDataStore.Interface",
        };

        /// <summary>
        /// Each call builds a fresh container, so the tests share no registrations.
        /// </summary>
        static JalvetroUnityContainer KernelContainer()
        {
            // As 397 DiContainer.CreateContainer and the 401 ServiceInterface constructor.
            var keys = new List<byte[]> { typeof(DiContainer).Assembly.GetName().GetPublicKey() };
            // The same key list is handed to the constructor and to the cache generator, so both
            // work from the public key of the assembly holding DiContainer.
            var container = new JalvetroUnityContainer(keys);
            // Initialization, with the cache generated from the test output directory, happens
            // before anything is resolved.
            container.Initialize(new NoResources(), JalvetroUnityContainer.GenerateImplementationCache(TestContext.CurrentContext.TestDirectory, keys));
            // The trace logger is added as an instance, so components that take it as a dependency
            // can be built.
            container.AddInstance(OdsTrace.Instance.Logger);
            return container;
        }

        [Test]
        public void TheKernelsReportTakesTheExternalReportingStores()
        {
            var container = KernelContainer();
            // The reporting provider must resolve before the stores are checked one by one.
            Assert.IsNotNull(container.Resolve<IExternalReportingProvider>());
            foreach (var store in Stores)
                StringAssert.EndsWith(".ExternalReportingDataProvider", container.Resolve(Type.GetType(store, true)).GetType().Assembly.GetName().Name, store);
        }

        [Test]
        public void TheReportsAudiogramTakesTheToneRepository()
        {
            // The audiogram element takes 015's tone repository, whose event-stream factory is the
            // first closed form of the open IObjectFactory<> registration this container makes.
            Assert.IsInstanceOf<ToneRepository>(KernelContainer().Resolve<IToneRepository>());
        }
    }
}
