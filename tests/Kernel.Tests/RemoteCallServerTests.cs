using NUnit.Framework;
using Tests.Shared;
using ValdaVan.Modules.Common.RemoteCall.Interface;
using ValdaVan.Modules.Common.RemoteCall.RebusServer.Interface;

namespace Kernel.Tests
{
    /// <summary>
    /// The remote-call server (379) that the kernel's service (401) starts performs a call another
    /// process sends it: it picks the target's method by the arguments the call carries.
    /// </summary>
    [TestFixture]
    public class RemoteCallServerTests
    {
        /// <summary>A target with a plain and a nullable overload, as the call's target type names it.</summary>
        public class Levels
        {
            public string Set(int level) { return "plain"; }
            public string Set(int? level) { return "nullable"; }
        }

        /// <summary>
        /// A null argument does not fit Set(int): the call reaches Set(int?) (the server returned
        /// Set(int), the overload it had just rejected).
        /// </summary>
        [Test]
        public void ANullArgumentReachesTheOverloadThatTakesNull()
        {
            using (var session = new ModuleSession("ValdaVan.Modules.Common.RemoteCall.RebusServer.dll"))
            {
                var server = session.Container.Resolve<IRemoteCallServer>();

                var response = server.PerformCall(new InternalRemoteCallArgument(7, new RemoteCallArgument(typeof(Levels), "Set", new object[] { null })));

                Assert.AreEqual(RemoteCallStatus.Success, response.RemoteCallStatus, response.Exception?.ToString());
                Assert.AreEqual("nullable", response.ReturnValue);
                Assert.AreEqual(7, response.CallIdentifier);
            }
        }
    }
}
