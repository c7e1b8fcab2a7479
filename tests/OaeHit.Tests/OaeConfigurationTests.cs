/*
 * Drives the in-process configuration server the way its clients do: option objects built over the
 * server read and write their values through it, and fake connected clients record the change
 * notifications the server sends them. Every test gets a new server in SetUp and has it disposed
 * in TearDown, so no values or connections carry over from one test to the next. Connect registers
 * the recording clients before any option is set, so the notifications those sets cause are
 * captured. ConnectedClient is a remoting proxy that answers the few channel members the server
 * reads during EnableEvents and turns the callback calls into entries in its Received list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.ServiceModel;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.Configuration;
using BriteMex.Utility;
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
        /// <summary>
        /// Used by every test and by Connect; a new instance is made before each test.
        /// </summary>
        private ConfigurationServer server;

        [SetUp]
        public void CreateServer()
        {
            // A new server per test starts with no connected clients and holds no values set by an
            // earlier test.
            server = new ConfigurationServer();
        }

        [TearDown]
        public void DisposeServer()
        {
            // TearDown runs even after a failed assertion, so each server is disposed whatever the
            // outcome.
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
            // Two clients register on the screen endpoint and one on the kernel endpoint; each
            // gets its own session id, and the endpoint type ends up in the local address the
            // server reads.
            var screenA = Connect("screen A", typeof(IConfigurationServer));
            var screenB = Connect("screen B", typeof(IConfigurationServer));
            var kernel = Connect("kernel", typeof(IKernelConfigurationServer));

            // The options object that sets the value is discarded at once, so the value can only
            // come back through the server.
            new DpOaeViewOptions(server, ClientType.Client, null).DpOutputScaleMaximum = 60;

            var screenBOptions = new DpOaeViewOptions(server, ClientType.Client, null);
            // A second, independent options object reads 60, which shows the set went to the
            // server and was kept there.
            Assert.AreEqual(60, screenBOptions.DpOutputScaleMaximum);
            // The DP-gram and DP-I/O screens' norm data: the server's list for their language.
            Assert.IsNotNull(screenBOptions.AvailableNormaData);
            Assert.IsNotNull(new DpIoViewOptions(server, ClientType.Client, null).AvailableNormaData);
            foreach (var screen in new[] { screenA, screenB })
            {
                // Exactly one notification per screen: a single property set must not also send
                // unrelated values.
                Assert.AreEqual(1, screen.Received.Count);
                Assert.AreEqual(ConfigurationId.DpOutputMax, screen.Received[0].ConfigurationId);
                Assert.AreEqual(60, screen.Received[0].NewValue);
            }
            // The kernel-endpoint connection is sent nothing for this screen-side change.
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
            // The parameterless constructor gives a plain holder of values, not connected to the
            // server, standing for the object the kernel adapter hands in.
            var fromKernel = new OaeViewOptions { ViewMode = ViewMode.Binaural };

            // SetRemoteProperty sends the whole options object under one property id, replacing
            // all of its values in a single call instead of one property at a time.
            new OaeViewOptions(server, ClientType.Plugin, null).SetRemoteProperty(fromKernel, PropertyId.oaeViewOptions);

            var screenOptions = new OaeViewOptions(server, ClientType.Client, null);
            Assert.AreEqual(ViewMode.Binaural, screenOptions.ViewMode);
            // Exists is used instead of an exact list because the whole-object set may notify
            // several ids; only the view-mode one with the new value is required among them.
            Assert.That(screen.Received.Exists(p => p.ConfigurationId == ConfigurationId.ViewMode && (ViewMode)p.NewValue == ViewMode.Binaural));

            server.Reset();
            // After Reset, the screen's existing options object must read the same view mode as a
            // freshly constructed default one, so it must not keep the earlier Binaural value.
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
            // Button 0 of the DP-I/O measurement options; its L1Step starts at 5, which the last
            // assertions read back.
            var dpIoButton = new DpIoMeasurementOptions(server, ClientType.Client, null).DpIoButtonCollection[0];

            // 90 lies outside the scale's own range, and the exception's message must mention 80.
            var range = Assert.Throws<ArgumentOutOfRangeException>(() => viewOptions.DpOutputScaleMaximum = 90);
            StringAssert.Contains("80", range.Message);
            // A step of 1 needs more points than the server allows; Assert.Throws wants the exact
            // type, so a plain Exception must come back, not a subclass.
            var points = Assert.Throws<Exception>(() => dpIoButton.L1Step = 1);
            StringAssert.StartsWith("Maximum number of points", points.Message);
            // Sent straight to the server with index 3, which this option does not have; the
            // server reports the problem in its reply instead of throwing.
            var index = server.SetProperty(new ConfigPropertyInfo(ConfigurationId.DpOutputMax, 50, "", 3));

            Assert.AreEqual(ErrorCategory.IndexOutOfRangeError, index.Error);
            Assert.AreEqual(0, index.MaxValue);
            // 45 is still read, so neither the out-of-range set nor the 50 sent with a bad index
            // was applied.
            Assert.AreEqual(45, viewOptions.DpOutputScaleMaximum);
            // The refused step left the earlier 5 in place.
            Assert.AreEqual(5, dpIoButton.L1Step);
            // No refused value was passed on to the connected screen.
            Assert.IsEmpty(screen.Received);
        }

        /// <summary>
        /// Job: a screen changes an option; every screen's handler (466-473, WPF: Mono cannot run
        /// them) switches on the ConfigurationId the change comes under. Each row below is a case
        /// a handler reads, keyed by that case's id, with the option the screen shows there set
        /// through the server; the connected screen must be sent exactly that id. The whole option
        /// groups the screens' commands, menus and the kernel adapters ask for by id are there.
        /// </summary>
        [Test]
        public void EachOptionReachesTheScreensUnderTheIdTheirHandlersRead()
        {
            var screen = Connect("screen", typeof(IConfigurationServer));
            var view = new OaeViewOptions(server, ClientType.Client, null);
            var general = new OaeMeasurementOptions(server, ClientType.Client, null, null);
            var dpOae = new DpOaeViewOptions(server, ClientType.Client, null);
            // Button index 2 is used for every measurement type, so each button collection must
            // hold at least three entries.
            var dpOaeButton = new DpOaeMeasurementOptions(server, ClientType.Client, null, null).DpOaeButtonCollection[2];
            var dpIo = new DpIoViewOptions(server, ClientType.Client, null);
            var dpIoButton = new DpIoMeasurementOptions(server, ClientType.Client, null).DpIoButtonCollection[2];
            var te = new TeViewOptions(server, ClientType.Client, null);
            var teButton = new TeMeasurementOptions(server, ClientType.Client, null, null).TeButtonCollection[2];
            var se = new SeViewOptions(server, ClientType.Client, null);
            var seButton = new SeMeasurementOptions(server, ClientType.Client, null, null).SeButtonCollection[2];
            var red = new SerializableColor(System.Drawing.Color.Red);
            // One array is reused for every curve-visibility set, left and right on each screen
            // alike.
            var hidden = new[] { false, true, true, true, true, true };
            // Maps each id a screen handler switches on to the one set that must cause it; the
            // collection initializer adds through Add, which throws on a duplicate key, so no id
            // can be listed twice. Similar properties on different screens must stay apart: the
            // DP-gram's output maximum comes under DpOutputMax, the DP-I/O's under
            // DpOutputScaleMaximum. The TE results entry builds a new criteria object with
            // StopWhenAccepted flipped from the current one, so that set always carries a changed
            // value.
            var joins = new Dictionary<ConfigurationId, Action>
            {
                // 473 ProcessBase; the button and curve colours: 466 DpViewBase, 472 TeSeViewBase, the control panels
                { ConfigurationId.DualGraphView, () => view.DualGraphView = DualGraphView.RightLeft },
                { ConfigurationId.ViewMode, () => view.ViewMode = ViewMode.Binaural },
                { ConfigurationId.EarViewMode, () => view.SelectedEar = Ear.Right },
                { ConfigurationId.Curve1Color, () => view.CurveColors.Curve1Color = red },
                { ConfigurationId.Curve2Color, () => view.CurveColors.Curve2Color = red },
                { ConfigurationId.Curve3Color, () => view.CurveColors.Curve3Color = red },
                { ConfigurationId.Curve4Color, () => view.CurveColors.Curve4Color = red },
                { ConfigurationId.Curve5Color, () => view.CurveColors.Curve5Color = red },
                { ConfigurationId.Curve6Color, () => view.CurveColors.Curve6Color = red },
                { ConfigurationId.HistoricalDataVisibility, () => view.HistoricalDataVisibility = true },
                { ConfigurationId.DpSymbolPresentation, () => view.DpSymbolPresentation = DpSymbolPresentation.StatusSpecific },
                { ConfigurationId.PresentedDPs, () => view.PresentedDPs = DpType.Frequency_2F2_F1 },
                { ConfigurationId.F2F1Ratio, () => general.F2F1Ratio = 1.2 },
                { ConfigurationId.ArtifactRejectLevel, () => general.ArtifactRejectLevel = 30 },
                // 468 DpOaeProcess, DpOaeView, DpOaeMenu, DpOaeControlPanel
                { ConfigurationId.DpLeftCurveVisibility, () => dpOae.CurveVisibilityLeft = hidden },
                { ConfigurationId.DpRightCurveVisibility, () => dpOae.CurveVisibilityRight = hidden },
                { ConfigurationId.DpPlotPosition, () => dpOae.DpPlotPosition = DpPlotPosition.DP },
                { ConfigurationId.DpOutputMin, () => dpOae.DpOutputScaleMinimum = -20 },
                { ConfigurationId.DpOutputMax, () => dpOae.DpOutputScaleMaximum = 40 },
                { ConfigurationId.DpNormData, () => dpOae.NormData = "Gorga" },
                { ConfigurationId.DpOaeOverlaySelection_NormativeData, () => dpOae.DpOaeOverlaySelection.NormativeData = false },
                { ConfigurationId.DpOaeOverlaySelection_L1L2, () => dpOae.DpOaeOverlaySelection.L1L2 = false },
                { ConfigurationId.DpOaeOverlaySelection_NoiseFloor, () => dpOae.DpOaeOverlaySelection.NoiseFloor = false },
                { ConfigurationId.DpOaeOverlaySelection_OneStandardDeviation, () => dpOae.DpOaeOverlaySelection.OneStandardDeviation = true },
                { ConfigurationId.DpOaeOverlaySelection_TwoStandardDeviation, () => dpOae.DpOaeOverlaySelection.TwoStandardDeviation = true },
                { ConfigurationId.DpOaeOverlaySelection_InternalNoiseLevel, () => dpOae.DpOaeOverlaySelection.InternalNoiseLevel = true },
                { ConfigurationId.ME_BUTTON_TITLE, () => dpOaeButton.Title = "DP 3" },
                { ConfigurationId.ME_ACTIVE_IN_SEQUENCE, () => dpOaeButton.ActiveInSequence = true },
                { ConfigurationId.ME_L1, () => dpOaeButton.L1 = 60 },
                { ConfigurationId.ME_L2, () => dpOaeButton.L2 = 50 },
                { ConfigurationId.ME_MIN_FREQUENCY, () => dpOaeButton.MinimumFrequency = 1000 },
                { ConfigurationId.ME_MAX_FREQUENCY, () => dpOaeButton.MaximumFrequency = 6000 },
                { ConfigurationId.ME_POINTS_PER_OCTAVE, () => dpOaeButton.PointsPerOctave = PointsPerOctave.Two },
                { ConfigurationId.ME_SWEEP_DIRECTION, () => dpOaeButton.SweepDirection = SweepDirection.Descending },
                { ConfigurationId.ME_USE_ADVANCED_FREQUENCY_SELECTION, () => dpOaeButton.UseAdvandedFrequencySelection = true },
                { ConfigurationId.incorporateAbsoluteAmplitudeDP, () => dpOaeButton.AcceptanceCriteriaPoint.AbsoluteDpAmplitude = -3 },
                { ConfigurationId.incorporateAbsoluteAmplitudeEvaluationDP, () => dpOaeButton.AcceptanceCriteriaPoint.AbsoluteDpAmplitudeEvaluation = false },
                { ConfigurationId.incorporateSNRatioDP, () => dpOaeButton.AcceptanceCriteriaPoint.SNRatio = 8 },
                { ConfigurationId.incorporateSNRatioEvaluationDP, () => dpOaeButton.AcceptanceCriteriaPoint.SNRatioEvaluation = false },
                { ConfigurationId.incorporateSNRatioStdDevDP, () => dpOaeButton.AcceptanceCriteriaPoint.SNRatioStdDev = 2 },
                { ConfigurationId.incorporateSNRatioStdDevEvaluationDP, () => dpOaeButton.AcceptanceCriteriaPoint.SNRatioStdDevEvaluation = true },
                { ConfigurationId.stopWhenPointAccepted, () => dpOaeButton.AcceptanceCriteriaPoint.StopWhenPointAccepted = false },
                { ConfigurationId.DpOae_MeasurementOptions_PercentPassedAllFrequencies, () => dpOaeButton.AcceptanceCriteriaOverall.PercentPassedAllFrequencies = 60 },
                { ConfigurationId.DpOae_MeasurementOptions_PercentPassedAllFrequenciesEnabled, () => dpOaeButton.AcceptanceCriteriaOverall.PercentPassedAllFrequenciesEnabled = true },
                { ConfigurationId.DpOae_MeasurementOptions_PercentPassedEachOctave, () => dpOaeButton.AcceptanceCriteriaOverall.PercentPassedEachOctave = 60 },
                { ConfigurationId.DpOae_MeasurementOptions_PercentPassedEachOctaveEnabled, () => dpOaeButton.AcceptanceCriteriaOverall.PercentPassedEachOctaveEnabled = false },
                { ConfigurationId.DpOae_MeasurementOptions_StopWhenPassed, () => dpOaeButton.AcceptanceCriteriaOverall.StopWhenPassed = true },
                { ConfigurationId.DpOae_MeasurementOptions_StopWhenNoChanceToPass, () => dpOaeButton.AcceptanceCriteriaOverall.StopWhenNoChanceToPass = true },
                // 467 DpIoProcess, DpIoView, DpIoMenu, DpIoControlPanel
                { ConfigurationId.CurveVisibilityLeft, () => dpIo.CurveVisibilityLeft = hidden },
                { ConfigurationId.CurveVisibilityRight, () => dpIo.CurveVisibilityRight = hidden },
                { ConfigurationId.NormData, () => dpIo.NormData = "Gorga" },
                { ConfigurationId.InputScaleMinimum, () => dpIo.InputScaleMinimum = 40 },
                { ConfigurationId.InputScaleMaximum, () => dpIo.InputScaleMaximum = 70 },
                { ConfigurationId.DpOutputScaleMinimum, () => dpIo.DpOutputScaleMinimum = -20 },
                { ConfigurationId.DpOutputScaleMaximum, () => dpIo.DpOutputScaleMaximum = 20 },
                { ConfigurationId.NormativeDataOverlayVisible, () => dpIo.DpIoOverlaySelection.NormativeData = false },
                { ConfigurationId.NoiseFloorOverlayVisible, () => dpIo.DpIoOverlaySelection.NoiseFloor = false },
                { ConfigurationId.OneStandardDeviationOverlayVisible, () => dpIo.DpIoOverlaySelection.OneStandardDeviation = true },
                { ConfigurationId.TwoStandardDeviationOverlayVisible, () => dpIo.DpIoOverlaySelection.TwoStandardDeviation = true },
                { ConfigurationId.InternalNoiseOverlayVisible, () => dpIo.DpIoOverlaySelection.InternalNoiseLevel = true },
                { ConfigurationId.DpIoButtonTitle, () => dpIoButton.Title = "IO 3" },
                { ConfigurationId.DpIoActiveInSequence, () => dpIoButton.ActiveInSequence = true },
                { ConfigurationId.MeasurementSweepDirection, () => dpIoButton.SweepDirection = SweepDirection.LowToHigh },
                { ConfigurationId.MeasurementL1Minimum, () => dpIoButton.L1Minimum = 45 },
                { ConfigurationId.MeasurementL1Maximum, () => dpIoButton.L1Maximum = 70 },
                { ConfigurationId.MeasurementL1Step, () => dpIoButton.L1Step = 10 },
                { ConfigurationId.MeasurementL2Minimum, () => dpIoButton.L2Minimum = 45 },
                { ConfigurationId.MeasurementL2Maximum, () => dpIoButton.L2Maximum = 70 },
                { ConfigurationId.MeasurementL2Step, () => dpIoButton.L2Step = 10 },
                { ConfigurationId.MeasurementFrequency, () => dpIoButton.Frequency = 1000 },
                { ConfigurationId.incorporateAbsoluteAmplitudeDpIo, () => dpIoButton.AcceptanceCriteriaPoint.AbsoluteDpAmplitude = -3 },
                { ConfigurationId.incorporateAbsoluteAmplitudeEvaluationDpIo, () => dpIoButton.AcceptanceCriteriaPoint.AbsoluteDpAmplitudeEvaluation = false },
                { ConfigurationId.incorporateSNRatioDpIo, () => dpIoButton.AcceptanceCriteriaPoint.SNRatio = 8 },
                { ConfigurationId.incorporateSNRatioEvaluationDpIo, () => dpIoButton.AcceptanceCriteriaPoint.SNRatioEvaluation = false },
                { ConfigurationId.incorporateSNRatioStdDevDpIo, () => dpIoButton.AcceptanceCriteriaPoint.SNRatioStdDev = 2 },
                { ConfigurationId.incorporateSNRatioStdDevEvaluationDpIo, () => dpIoButton.AcceptanceCriteriaPoint.SNRatioStdDevEvaluation = true },
                { ConfigurationId.stopWhenPointAcceptedDpIo, () => dpIoButton.AcceptanceCriteriaPoint.StopWhenPointAccepted = false },
                // 471 TeProcess, TeView, TeMenu, TeControlPanel
                { ConfigurationId.TEViewCurveVisibilityLeft, () => te.CurveVisibilityLeft = hidden },
                { ConfigurationId.TEViewCurveVisibilityRight, () => te.CurveVisibilityRight = hidden },
                { ConfigurationId.TemporalViewMode, () => te.TemporalViewMode = TemporalViewMode.SignalAndNoise },
                { ConfigurationId.GraphType, () => te.GraphType = GraphType.BarGraph },
                { ConfigurationId.OaeOverlayShadedSpectralResponseCurves, () => te.TeOverlaySelection.ShadedSpectralResponseCurves = true },
                { ConfigurationId.MeasurementTitle, () => teButton.Title = "TE 3" },
                { ConfigurationId.MeasurementActiveInSequence, () => teButton.ActiveInSequence = true },
                { ConfigurationId.Te_MeasurementOptions_ButtonMeasurementMode, () => teButton.MeasurementMode = MeasurementMode.Linear },
                { ConfigurationId.MeasurementStimulusType, () => teButton.StimulusType = StimulusType.Chirp },
                { ConfigurationId.MeasurementLevel, () => teButton.Level = 70 },
                { ConfigurationId.MeasurementAcceptedSweeps, () => teButton.AcceptedSweeps = 1024 },
                { ConfigurationId.MeasurementTimeOut, () => teButton.Timeout = 60 },
                { ConfigurationId.MeasurementTimeoutEnabled, () => teButton.TimeoutEnabled = true },
                { ConfigurationId.MeasurementTeResults, () => teButton.AcceptanceCriteria = new TeAcceptanceCriteria { StopWhenAccepted = !teButton.AcceptanceCriteria.StopWhenAccepted } },
                // 470 SeProcess, SeView, SeMenu, SeControlPanel
                { ConfigurationId.SEViewCurveVisibilityLeft, () => se.CurveVisibilityLeft = hidden },
                { ConfigurationId.SEViewCurveVisibilityRight, () => se.CurveVisibilityRight = hidden },
                { ConfigurationId.SETemporalViewMode, () => se.TemporalViewMode = TemporalViewMode.AandBBuffers },
                { ConfigurationId.SoaeSelectCriteria, () => se.SoaeSelectCriteria = 8 },
                { ConfigurationId.ShadedSpectralResponseCurves, () => se.SeOverlaySelection.ShadedSpectralResponseCurves = true },
                { ConfigurationId.SeButtonTitle, () => seButton.Title = "SE 3" },
                { ConfigurationId.SeActiveInSequence, () => seButton.ActiveInSequence = true },
                { ConfigurationId.SeAcceptedSweepsButton, () => seButton.AcceptedSweeps = 512 },
                { ConfigurationId.SeTimeoutButton, () => seButton.Timeout = 60 },
                { ConfigurationId.SeTimeoutEnableButton, () => seButton.TimeoutEnabled = true },
            };

            // Each set is checked on its own: the record is cleared, one set runs, and then only
            // its id may have arrived.
            foreach (var join in joins)
            {
                screen.Received.Clear();
                join.Value();
                // Only the ids are compared; list notifications are flattened into Received, so a
                // set that sends a second id, or its own id twice, fails here, and the failure
                // message names the key.
                CollectionAssert.AreEqual(new[] { join.Key }, screen.Received.ConvertAll(p => p.ConfigurationId), join.Key.ToString());
            }

            // The groups: the start commands' general options, the DP-gram and TE menus' view
            // options, the kernel adapters' option groups.
            Assert.IsInstanceOf<OaeMeasurementOptions>(general.GetRemoteObject(ConfigurationId.GeneralMeasuremenOptions));
            // GetRemoteObject fetches a whole option group by id, and the group's type is all that
            // is checked; the asking object need not be of that group, since dpOae asks for the
            // measurement options and general for its own.
            Assert.IsInstanceOf<DpOaeViewOptions>(dpOae.GetRemoteObject(ConfigurationId.DpOaeViewOptions));
            Assert.IsInstanceOf<TeViewOptions>(te.GetRemoteObject(ConfigurationId.TeViewOptions));
            Assert.IsInstanceOf<DpOaeMeasurementOptions>(dpOae.GetRemoteObject(ConfigurationId.DpOaeMeasuremenOptions));
            Assert.IsInstanceOf<DpIoMeasurementOptions>(dpIo.GetRemoteObject(ConfigurationId.DpIoMeasuremenOptions));
            Assert.IsInstanceOf<SeMeasurementOptions>(se.GetRemoteObject(ConfigurationId.SeMeasuremenOptions));
        }

        /// <summary>
        /// Registers one client: EnableEvents finds its caller through the current
        /// OperationContext, so it is called inside a scope over the client's proxy.
        /// </summary>
        private ConnectedClient Connect(string sessionId, Type endpoint)
        {
            var client = new ConnectedClient(sessionId, endpoint);
            // The transparent proxy was created for IContextChannel, so this cast holds; disposing
            // the scope restores the previous operation context.
            using (new OperationContextScope((IContextChannel)client.GetTransparentProxy()))
            {
                server.EnableEvents();
            }
            // Sets made after the scope has ended still reach Received, so the server keeps this
            // proxy as the client's callback.
            return client;
        }

        /// <summary>
        /// A client's channel as the server sees it during EnableEvents (session, endpoint address)
        /// and its callback, recording the configuration changes it is sent.
        /// </summary>
        private class ConnectedClient : RealProxy, IRemotingTypeInfo
        {
            /// <summary>
            /// Returned as the channel's session id; each Connect call within a test passes a
            /// different one.
            /// </summary>
            private readonly string sessionId;
            /// <summary>
            /// Only its full type name is used, at the end of the local address.
            /// </summary>
            private readonly Type endpoint;
            /// <summary>
            /// Filled by the server's callback calls in arrival order; tests clear it between
            /// checks.
            /// </summary>
            public readonly List<ConfigPropertyInfo> Received = new List<ConfigPropertyInfo>();

            public ConnectedClient(string sessionId, Type endpoint)
                : base(typeof(IContextChannel))
            {
                this.sessionId = sessionId;
                this.endpoint = endpoint;
            }

            /// <summary>
            /// Required by IRemotingTypeInfo; the proxy itself never reads it.
            /// </summary>
            public string TypeName { get; set; }

            /// <summary>
            /// Answering true for every type lets one proxy pass as the channel and as whatever
            /// callback contract the server casts it to.
            /// </summary>
            public bool CanCastTo(Type fromType, object o)
            {
                return true;
            }

            /// <summary>
            /// Every call made on the transparent proxy arrives here as a message, and the method
            /// name picks the answer.
            /// </summary>
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object result = null;
                // Any other member gets null back and changes nothing.
                switch (call.MethodName)
                {
                    case "get_SessionId":
                        result = sessionId;
                        break;
                    case "get_LocalAddress":
                        // Adding the Type to a string uses its full name, so the address ends with
                        // the endpoint interface's namespace-qualified name.
                        result = new EndpointAddress("net.pipe://localhost/Oae.Configuration/" + endpoint);
                        break;
                    case "ConfigurationPropertyChanged":
                        Received.Add((ConfigPropertyInfo)call.Args[0]);
                        break;
                    case "ConfigurationPropertyListChanged":
                        // A batch is flattened into the same list, so tests see one entry per
                        // change whether the server sends changes singly or as a list.
                        Received.AddRange((List<ConfigPropertyInfo>)call.Args[0]);
                        break;
                }
                // The reply carries the result, no out arguments and the call's logical context; a
                // void callback gets null.
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
