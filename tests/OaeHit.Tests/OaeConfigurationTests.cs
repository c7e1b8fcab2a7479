using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.ServiceModel;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.Configuration;
using NUnit.Framework;

namespace OaeHit.Tests
{
    /// <summary>
    /// The OAE configuration service the "Oae.Configuration" host serves (463 ConfigurationServer),
    /// in-process: Mono's WCF has no named pipes. The screens' options (ClientType.Client) and the
    /// kernel adapter's (ClientType.Plugin) are built over the server as they are over their clients;
    /// a client connects by calling EnableEvents inside an OperationContext over its channel, whose
    /// callback Mono's OperationContext hands out as the channel itself.
    /// </summary>
    [TestFixture]
    public class OaeConfigurationTests
    {
        private ConfigurationServer server;

        [SetUp]
        public void CreateServer()
        {
            server = new ConfigurationServer();
        }

        [TearDown]
        public void DisposeServer()
        {
            server.Dispose();
        }

        /// <summary>
        /// Job: a DP-gram screen changes the output scale; the server keeps it, another screen reads
        /// it back and both screens' callbacks are told, the kernel adapter's connection is not.
        /// The screens read their norm-data lists from the server.
        /// </summary>
        [Test]
        public void ScreenSetIsReadBackAndReachesTheConnectedScreens()
        {
            var screenA = Connect("screen A", typeof(IConfigurationServer));
            var screenB = Connect("screen B", typeof(IConfigurationServer));
            var kernel = Connect("kernel", typeof(IKernelConfigurationServer));

            new DpOaeViewOptions(server, ClientType.Client, null).DpOutputScaleMaximum = 60;

            var screenBOptions = new DpOaeViewOptions(server, ClientType.Client, null);
            Assert.AreEqual(60, screenBOptions.DpOutputScaleMaximum);
            // The DP-gram and DP-I/O screens' norm data: the server's list for their language.
            Assert.IsNotNull(screenBOptions.AvailableNormaData);
            Assert.IsNotNull(new DpIoViewOptions(server, ClientType.Client, null).AvailableNormaData);
            foreach (var screen in new[] { screenA, screenB })
            {
                Assert.AreEqual(1, screen.Received.Count);
                Assert.AreEqual(ConfigurationId.DpOutputMax, screen.Received[0].ConfigurationId);
                Assert.AreEqual(60, screen.Received[0].NewValue);
            }
            Assert.IsEmpty(kernel.Received);
        }

        /// <summary>
        /// The kernel adapter hands in its view options whole (PluginAdapter.ViewOptions); the screens
        /// read the values and are told; Reset puts back the defaults.
        /// </summary>
        [Test]
        public void KernelOptionsReachTheScreensAndResetGivesTheDefaults()
        {
            var screen = Connect("screen", typeof(IConfigurationServer));
            var fromKernel = new OaeViewOptions { ViewMode = ViewMode.Binaural };

            new OaeViewOptions(server, ClientType.Plugin, null).SetRemoteProperty(fromKernel, PropertyId.oaeViewOptions);

            var screenOptions = new OaeViewOptions(server, ClientType.Client, null);
            Assert.AreEqual(ViewMode.Binaural, screenOptions.ViewMode);
            Assert.That(screen.Received.Exists(p => p.ConfigurationId == ConfigurationId.ViewMode && (ViewMode)p.NewValue == ViewMode.Binaural));

            server.Reset();
            Assert.AreEqual(new OaeViewOptions().ViewMode, screenOptions.ViewMode);
        }

        /// <summary>
        /// A refused value comes back to the setting client as its exception, the server keeps the
        /// old value and tells no one: the options' own range, the server-only DP-I/O point limit
        /// (at most 20 steps) and an index no option has.
        /// </summary>
        [Test]
        public void RefusedValuesComeBackAsTheClientsExceptions()
        {
            var screen = Connect("screen", typeof(IConfigurationServer));
            var viewOptions = new DpOaeViewOptions(server, ClientType.Client, null);
            var dpIoButton = new DpIoMeasurementOptions(server, ClientType.Client, null).DpIoButtonCollection[0];

            var range = Assert.Throws<ArgumentOutOfRangeException>(() => viewOptions.DpOutputScaleMaximum = 90);
            StringAssert.Contains("80", range.Message);
            var points = Assert.Throws<Exception>(() => dpIoButton.L1Step = 1);
            StringAssert.StartsWith("Maximum number of points", points.Message);
            var index = server.SetProperty(new ConfigPropertyInfo(ConfigurationId.DpOutputMax, 50, "", 3));

            Assert.AreEqual(ErrorCategory.IndexOutOfRangeError, index.Error);
            Assert.AreEqual(0, index.MaxValue);
            Assert.AreEqual(45, viewOptions.DpOutputScaleMaximum);
            Assert.AreEqual(5, dpIoButton.L1Step);
            Assert.IsEmpty(screen.Received);
        }

        private ConnectedClient Connect(string sessionId, Type endpoint)
        {
            var client = new ConnectedClient(sessionId, endpoint);
            using (new OperationContextScope((IContextChannel)client.GetTransparentProxy()))
            {
                server.EnableEvents();
            }
            return client;
        }

        /// <summary>
        /// A client's channel as the server sees it during EnableEvents (session, endpoint address)
        /// and its callback, recording the configuration changes it is sent.
        /// </summary>
        private class ConnectedClient : RealProxy, IRemotingTypeInfo
        {
            private readonly string sessionId;
            private readonly Type endpoint;
            public readonly List<ConfigPropertyInfo> Received = new List<ConfigPropertyInfo>();

            public ConnectedClient(string sessionId, Type endpoint)
                : base(typeof(IContextChannel))
            {
                this.sessionId = sessionId;
                this.endpoint = endpoint;
            }

            public string TypeName { get; set; }

            public bool CanCastTo(Type fromType, object o)
            {
                return true;
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object result = null;
                switch (call.MethodName)
                {
                    case "get_SessionId":
                        result = sessionId;
                        break;
                    case "get_LocalAddress":
                        result = new EndpointAddress("net.pipe://localhost/Oae.Configuration/" + endpoint);
                        break;
                    case "ConfigurationPropertyChanged":
                        Received.Add((ConfigPropertyInfo)call.Args[0]);
                        break;
                    case "ConfigurationPropertyListChanged":
                        Received.AddRange((List<ConfigPropertyInfo>)call.Args[0]);
                        break;
                }
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
