using System;
using System.Collections.Generic;
using BriteMex.Diagnostics;
using BriteMex.Kernel.DiContainer;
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
        class NoResources : IResourceDictionaryRegistrationHandler
        {
            public void Register(Uri resourceDictionaryUri) { }
        }

        static readonly string[] Stores =
        {
            "IxbeVel.Audiometry.LanmeLia.Interface.IToneDataStorage, IxbeVel.Audiometry.LanmeLia.Interface",
            "IxbeVel.Audiometry.TorviLin.Interface.ISpeechDataStorage, IxbeVel.Audiometry.TorviLin.Interface",
            "IxbeVel.Audiometry.ZalsaTo.Interface.IAblbDataStorage, IxbeVel.Audiometry.ZalsaTo.Interface",
            "IxbeVel.Audiometry.AlneNo.Interface.IDliDataStorage, IxbeVel.Audiometry.AlneNo.Interface",
            "IxbeVel.Audiometry.GndSiSiDataStore.Interface.ISiSiDataStorage, IxbeVel.Audiometry.GndSiSiDataStore.Interface",
            "IxbeVel.Session.GndSessionDataStore.Interface.ISessionDataStore, IxbeVel.Session.GndSessionDataStore.Interface",
        };

        [Test]
        public void TheKernelsReportTakesTheExternalReportingStores()
        {
            // As 397 DiContainer.CreateContainer and the 401 ServiceInterface constructor.
            var keys = new List<byte[]> { typeof(DiContainer).Assembly.GetName().GetPublicKey() };
            var container = new JalvetroUnityContainer(keys);
            container.Initialize(new NoResources(), JalvetroUnityContainer.GenerateImplementationCache(TestContext.CurrentContext.TestDirectory, keys));
            container.AddInstance(OdsTrace.Instance.Logger);

            Assert.IsNotNull(container.Resolve<IExternalReportingProvider>());
            foreach (var store in Stores)
                StringAssert.EndsWith(".ExternalReportingDataProvider", container.Resolve(Type.GetType(store, true)).GetType().Assembly.GetName().Name, store);
        }
    }
}
