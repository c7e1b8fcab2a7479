using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Jalvetro.Framework.DI;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Initialize;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using Jalvetro.Framework.Libraries.UnityShell;
using NUnit.Framework;
using ValdaVan.Modules.Common.ApplicationServices.Interface;

namespace Framework.Tests
{
    /// <summary>
    /// The DI cache as the kernel uses it: 214 BuildDependencyCache.exe writes dependencyCache.bin
    /// in the output folder, and the container is made from it as 397 DiContainer.CreateContainer
    /// does.
    /// </summary>
    [TestFixture]
    public class ContainerTests
    {
        class ResourceHandler : IResourceDictionaryRegistrationHandler
        {
            public void Register(Uri resourceDictionaryUri) { }
        }

        static string Dir => TestContext.CurrentContext.TestDirectory;

        static JalvetroUnityContainer ContainerFromCache(List<byte[]> keys)
        {
            var container = new JalvetroUnityContainer(keys);
            container.Initialize(new ResourceHandler(), JalvetroUnityContainer.GenerateImplementationCache(Dir, keys));
            return container;
        }

        [Test]
        public void BuildDependencyCacheWritesTheCacheTheContainerResolvesFrom()
        {
            var cache = Path.Combine(Dir, "dependencyCache.bin");
            File.Delete(cache);
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(Dir, "BriteMex.Kernel.BuildDependencyCache.exe") + "\"") { UseShellExecute = false };
            using (var process = Process.Start(start))
            {
                // On an error 214 shows the exception dialog of a non-release build; the test does not wait for it.
                if (!process.WaitForExit(120000))
                    process.Kill();
                Assert.AreEqual(0, process.ExitCode);
            }

            // The kernel accepts its own key; this build is unsigned, so the key is empty as there.
            var keys = new List<byte[]> { typeof(ContainerTests).Assembly.GetName().GetPublicKey() };
            var container = new JalvetroUnityContainer(keys);
            container.Initialize(new ResourceHandler(), JalvetroUnityContainer.LoadImplementationCache(cache));

            Assert.IsInstanceOf<Scope>(container.Resolve<IScope>());
            Assert.IsFalse(container.Resolve<IRestartService>().CanRestartApplication);
        }

        [Test]
        public void LifetimeFollowsTheMarkerInterface()
        {
            var container = ContainerFromCache(null);

            // IGlobalSingletonDependency: one instance for the container.
            Assert.AreSame(container.Resolve<IRestartService>(), container.Resolve<IRestartService>());
            // ISingletonInScopeDependency: one per scope, a child container has its own.
            var scope = container.Resolve<IScope>();
            Assert.AreSame(scope, container.Resolve<IScope>());
            Assert.AreNotSame(scope, ((JalvetroUnityContainer)container.CreateChildContainer()).Resolve<IScope>());
            // IDependency: a new instance each time.
            var optional = container.Resolve<IOptionalParameter<IRestartService>>();
            Assert.AreNotSame(optional, container.Resolve<IOptionalParameter<IRestartService>>());
            Assert.AreSame(container.Resolve<IRestartService>(), optional.Resolve());
        }

        [Test]
        public void AChildContainerResolvesATypeTheParentHasNotResolvedYet()
        {
            var container = ContainerFromCache(null);
            var child = (JalvetroUnityContainer)container.CreateChildContainer();

            Assert.IsNotNull(child.TryResolve<IRestartService>());
        }

        [Test]
        public void OnlyAssembliesWithAnAcceptedKeyAreRegistered()
        {
            var container = ContainerFromCache(new List<byte[]> { new byte[] { 1, 2, 3 } });

            Assert.IsNull(container.TryResolve<IRestartService>());
            Assert.IsNull(container.Resolve<IOptionalParameter<IRestartService>>().Resolve());
        }
    }
}
