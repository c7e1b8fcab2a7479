using System;
using System.Collections.Generic;
using System.IO;
using Jalvetro.Framework.DI.Interface.Initialize;
using Jalvetro.Framework.Libraries.UnityShell;
using NUnit.Framework;
using ValdaVan.Modules.Common.EventProcessing.Interface;

namespace Framework.Tests
{
    [TestFixture]
    public class ContainerTests
    {
        class ResourceHandler : IResourceDictionaryRegistrationHandler
        {
            public readonly List<Uri> Registered = new List<Uri>();
            public void Register(Uri resourceDictionaryUri) { Registered.Add(resourceDictionaryUri); }
        }

        [Test]
        public void ResolvesFromImplementationCache()
        {
            var dir = TestContext.CurrentContext.TestDirectory;
            var cache = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bin");
            JalvetroUnityContainer.SaveImplementationCache(null, dir, cache);
            var all = JalvetroUnityContainer.LoadImplementationCache(cache);
            File.Delete(cache);

            var container = new JalvetroUnityContainer(null);
            container.Initialize(new ResourceHandler(), all);
            var messenger = container.Resolve<IMessenger>();
            Assert.AreSame(messenger, container.Resolve<IMessenger>());
            string received = null;
            messenger.Register<string>(this, m => received = m);
            messenger.Send("hello");
            Assert.AreEqual("hello", received);
        }
    }
}
