using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Jalvetro.Applications.OtoDocs;
using BriteMex.DiDependentTypes;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Plugin;
using BriteMex.Plugin.Immittance2;
using BriteMex.Plugin.Immittance2.Configuration.ETFP;
using BriteMex.Plugin.Immittance2.Configuration.General;
using BriteMex.Plugin.Immittance2.Configuration.ManualTymp;
using BriteMex.Plugin.Immittance2.Configuration.Monitor;
using BriteMex.Plugin.Immittance2.Configuration.ReflexDecay;
using BriteMex.Plugin.Immittance2.Configuration.ReflexThreshold;
using BriteMex.Plugin.Immittance2.Configuration.TympScreening;
using BriteMex.Plugin.Immittance2.SettingsAdapters;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.Presentation.TympScreening;
using IxbeVel.Immittance.UIElements;
using IxbeVel.Immittance.ViewOptions.Interface.Decay;
using IxbeVel.Immittance.ViewOptions.Interface.ETFP;
using IxbeVel.Immittance.ViewOptions.Interface.General;
using IxbeVel.Immittance.ViewOptions.Interface.ManualTymp;
using IxbeVel.Immittance.ViewOptions.Interface.Monitor;
using IxbeVel.Immittance.ViewOptions.Interface.Threshold;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;
using NUnit.Framework;
using Tests.Shared;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace Imm.Tests
{
    /// <summary>
    /// The tymp view options of the tymp screening test modality, as the kernel hands them to the
    /// plug-in's view options provider (257) on its request, reach the settings repository's tymp
    /// view options, which the screens and the report's tymp graph (printing with the screen's
    /// settings) read.
    /// </summary>
    [TestFixture]
    public class Imm2ViewOptionsTests
    {
        static ModuleSession Session()
        {
            return new ModuleSession("BriteMex.Plugin.Immittance2.dll", "IxbeVel.Immittance.ExternalPort.dll", "ValdaVan.Modules.Common.EventProcessingPresentation.dll",
                "ValdaVan.Modules.Common.GuiSyncContext.dll", "IxbeVel.Immittance.MeasurementSettings.dll", "IxbeVel.Immittance.DeviceValues.dll", "IxbeVel.Immittance.TestModel.dll",
                "IxbeVel.Immittance.ConfigurationSettings.dll", "IxbeVel.Immittance.ViewOptions.General.dll", "BriteMex.Plugin.Immittance2.Configuration.ConfigurationProvider.dll");
        }

        /// <summary>
        /// The plug-in joined to the session as the kernel joins it; the kernel answers a consumer's
        /// request with the user settings of the test modalities it asked for (401).
        /// </summary>
        static Immittance2Plugin Plugin(ModuleSession session, Dictionary<string, object> chosen)
        {
            var plugin = new Immittance2Plugin();
            session.Container.AddInstance(new WinFormSyncObject());
            ((IDiDependent)plugin).SetResolver(new ContainerResolver(session.Container));
            session.Container.Resolve<IExternalConfigurationConsumers>().RequestConfigurationUpdate += (sender, e) =>
                ((IExternalConfigurationConsumer)sender).UpdateConfigurations(
                    e.Value.Where(chosen.ContainsKey).Select(x => new KeyValuePair<string, object>(x, chosen[x])), true);
            return plugin;
        }

        const string Tm = "BriteMex.Plugin.Immittance2.ImmittanceTestModalities.";

        [Test]
        public void TheTympViewOptionsChosenForTheScreenAreTheRepositorysTympViewOptions()
        {
            var chosen = new TympScreeningViewOptions { ShowNormArea = false, VerticalTympScaleNotBaselined = VerticalTympScale.ClosedCavity };
            using (var session = Session())
            using (Plugin(session, new Dictionary<string, object> { { Tm + "TympScreeningTm", chosen } }))
            {

                var options = (ITympScreeningViewOptions)session.Container.Resolve<ISettingsRepository>().GetSettings(TympScreeningViewOptionsModelId.UniqueId);

                Assert.AreEqual(false, options.ShowNormArea);
                Assert.AreEqual(VerticalTympScale.ClosedCavity, options.VerticalTympScaleNotBaselined);
            }
        }

        /// <summary>
        /// The general view options over 458's adapter give the unit the repository's general view
        /// options hold, not their own default.
        /// </summary>
        [Test]
        public void TheGeneralViewOptionsUnitIsTheRepositorysUnit()
        {
            using (var session = Session())
            using (Plugin(session, new Dictionary<string, object>()))
            {
                session.Container.Resolve<IMessenger>().Send(new SetGeneralViewOptionsCommand(new TransactionId(),
                    new Dictionary<GeneralViewOptionId, object> { { GeneralViewOptionId.Unit, AdmittanceUnit.Ml } }));

                Assert.AreEqual(AdmittanceUnit.Ml, new GeneralViewOptions(new GeneralViewOptionsAdapter()).Unit);
            }
        }

        /// <summary>
        /// Tymp view options whose curve presentation and baselined scale the user never changed
        /// give the screens their declared defaults, not the enums' first members.
        /// </summary>
        [Test]
        public void TheTympViewOptionsLeftAtTheirDefaultsGiveTheDefaultPresentationAndScale()
        {
            var chosen = new TympScreeningViewOptions { ShowNormArea = false };
            using (var session = Session())
            using (Plugin(session, new Dictionary<string, object> { { Tm + "TympScreeningTm", chosen } }))
            {
                var options = TympOptions(session);

                Assert.AreEqual(TympCurvePresentation.CurveWithErrors, options.TympCurvePresentation);
                Assert.AreEqual(VerticalTympScale.ClosedCavity, options.VerticalTympScaleBaselined);
            }
        }

        /// <summary>
        /// The decay, threshold, ETFP, manual tymp and monitor screens' view options (337's models,
        /// which the screens and the plug-in's options read from the repository) carry what was
        /// chosen for their test modalities.
        /// </summary>
        [Test]
        public void TheOtherScreensViewOptionsChosenAreTheRepositorysViewOptions()
        {
            var decay = new ReflexDecayViewOptions { DeflectionScale = -0.6 };
            decay.AlwaysShowFrequencies.AlwaysShow500Hz = false;
            decay.AlwaysShowFrequencies.AlwaysShow1000Hz = true;
            var threshold = new ReflexThresholdViewOptions { DeflectionScale = -0.3 };
            threshold.AlwaysShowFrequencies.AlwaysShowBBN = true;
            var chosen = new Dictionary<string, object>
            {
                { Tm + "ReflexDecayTm", decay }, { Tm + "ReflexThresholdTm", threshold },
                { Tm + "ETFPTm", new ETFPViewOptions { PressureScale = BriteMex.Plugin.Immittance2.Configuration.ETFP.ETFPPressureScale.ETFPNegative } },
                { Tm + "ManualTympTm", new ManualTympViewOptions { UseBinauralView = false, TympCurvePresentation = TympCurvePresentation.BandG } },
                { Tm + "MonitoringTm", new MonitorViewOptions { DeflectionScale = 0.3 } },
            };
            using (var session = Session())
            using (Plugin(session, chosen))
            {
                var repository = session.Container.Resolve<ISettingsRepository>();

                var decayOptions = (IReflexDecayViewOptions)repository.GetSettings(ReflexDecayViewOptionModelId.UniqueId);
                Assert.AreEqual(-0.6, decayOptions.DeflectionScale);
                Assert.AreEqual(new[] { false, true }, new[] { ReflexSignalType.Freq500Hz, ReflexSignalType.Freq1kHz }.Select(x => decayOptions.AlwaysShowDecayFrequencies[x]).ToArray());
                var thresholdOptions = (IReflexThresholdViewOptions)repository.GetSettings(ReflexThresholdViewOptionModelId.UniqueId);
                Assert.AreEqual(-0.3, thresholdOptions.DeflectionScale);
                Assert.IsTrue(thresholdOptions.AlwaysShowThresholdFrequencies[ReflexSignalType.BBN]);
                Assert.AreEqual(IxbeVel.Immittance.ViewOptions.Interface.ETFP.ETFPPressureScale.Negative, ((IETFPViewOptions)repository.GetSettings(ETFPViewOptionModelId.UniqueId)).PressureScale);
                var manual = (IManualTympViewOptions)repository.GetSettings(ManualTympViewOptionsModelId.UniqueId);
                Assert.IsFalse(manual.UseBinauralView);
                Assert.AreEqual(TympCurvePresentation.BandG, manual.TympCurvePresentation);
                Assert.AreEqual(0.3, ((IMonitorViewOptions)repository.GetSettings(MonitorViewOptionModelId.UniqueId)).DeflectionScale);
            }
        }

        /// <summary>
        /// A manual tymp view option changed (331's menu sends it as the binaural view): the update
        /// event the screens receive names the manual tymp view options, not the tymp screening's.
        /// </summary>
        [Test]
        public void TheManualTympViewOptionsUpdateNamesTheManualTympViewOptions()
        {
            using (var session = Session())
            using (Plugin(session, new Dictionary<string, object>()))
            {
                var messenger = session.Container.Resolve<IMessenger>();
                var updates = new List<ManualTympViewOptionsUpdatedEvent>();
                messenger.Register<ManualTympViewOptionsUpdatedEvent>(this, updates.Add);

                messenger.Send(new SetManualTympViewOptionsCommand(new TransactionId(), new Dictionary<ManualTympViewOptionId, object> { { ManualTympViewOptionId.UseBinauralView, true } }));

                Assert.AreEqual(ManualTympViewOptionsModelId.UniqueId, updates.Single().AggregateId);
            }
        }

        /// <summary>
        /// The top of the first Y axis a screen's tymp graph updater (331) gives the graph its view
        /// model adds (AddTarget: the options' scales and compensation, auto scaling off), as 335
        /// GetDoubles takes it. Making the updater needs WPF (its graph list), which Mono lacks, so
        /// an updater whose constructor has not run applies the scale.
        /// </summary>
        static double FirstAxisTop(Type updater, ITympScreeningViewOptions options)
        {
            var scale = typeof(TympGraphUpdaterBase).GetMethod("GetAppliedScale", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(FormatterServices.GetUninitializedObject(updater), new object[]
            {
                options.VerticalTympScaleBaselined ?? DefaultValueConstants.VerticalTympScaleBaselined,
                options.VerticalTympScaleNotBaselined ?? DefaultValueConstants.VerticalTympScaleNotBaselined,
                (options.BaselineCompensation ?? DefaultValueConstants.BaselineCompensation).IsInUse(), false, 0.0, 0.0
            });
            return (double)typeof(UiEnumUtil).GetMethod("GetTop", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new[] { scale });
        }

        static ITympScreeningViewOptions TympOptions(ModuleSession session)
        {
            return (ITympScreeningViewOptions)session.Container.Resolve<ISettingsRepository>().GetSettings(TympScreeningViewOptionsModelId.UniqueId);
        }

        /// <summary>
        /// On a first start the kernel has no tymp view options to give, so the repository's hold
        /// no baseline compensation: the tymp screen's graph updater (TympScreeningVm's, given the
        /// repository's options) takes 335's default, 455's DynamicAndStatic, and draws the
        /// baselined default scale.
        /// </summary>
        [Test]
        public void OnAFirstStartTheTympScreensGraphTakesTheDefaultBaselinedScale()
        {
            using (var session = Session())
            using (Plugin(session, new Dictionary<string, object>()))
            {
                Assert.IsNull(TympOptions(session).BaselineCompensation);

                Assert.AreEqual(1.5, FirstAxisTop(typeof(TympScreeningTympGraphUpdater), TympOptions(session)));
            }
        }

        /// <summary>
        /// The Y-monitor screen's tymp graph (MonitorVM's), before any curve, has the greatest scale
        /// its updater's options give.
        /// </summary>
        [Test]
        public void TheYMonitorsTympGraphOpensOnTheGreatestScale()
        {
            using (var session = Session())
            using (Plugin(session, new Dictionary<string, object>()))
            {
                // The options YMonitorTympGraphUpdater's constructor gives its base.
                var options = (ITympScreeningViewOptions)Activator.CreateInstance(typeof(YMonitorTympGraphUpdater).Assembly.GetType("IxbeVel.Immittance.Presentation.TympScreening.YMonitorTympViewOptionsHelper"), TympOptions(session));

                Assert.AreEqual(9, FirstAxisTop(typeof(YMonitorTympGraphUpdater), options));
            }
        }

        /// <summary>
        /// The reflex threshold screen's tymp graph, before any tymp is measured, opens on the
        /// greatest range: its updater's scale, Dpapa, has no range of its own.
        /// </summary>
        [Test]
        public void TheReflexThresholdsTympGraphOpensBeforeATympIsMeasured()
        {
            using (var session = Session())
            using (Plugin(session, new Dictionary<string, object>()))
            {
                // The options ThresholdTympGraphUpdater's constructor gives its base.
                var options = (ITympScreeningViewOptions)Activator.CreateInstance(typeof(ThresholdTympGraphUpdater).Assembly.GetType("IxbeVel.Immittance.Presentation.TympScreening.ThresholdTympViewOptionsHelper"), TympOptions(session));

                Assert.AreEqual(9, FirstAxisTop(typeof(ThresholdTympGraphUpdater), options));
            }
        }
    }
}
