using System;
using System.Collections.Generic;
using System.Reflection;
using BriteMex.Diagnostics;
using Jalvetro.Applications.OtoDocs;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Plugin;
using BriteMex.Plugin.Immittance2;
using IxbeVel.Immittance.ExternalPort.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.TestModel;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.Zodiac.Interface;
using NUnit.Framework;
using Tests.Shared;
using ValdaVan.Modules.Common.EventProcessing.Interface;

namespace Imm.Tests
{
    /// <summary>
    /// Once the kernel hands the plug-in its resolver, the plug-in's event adapter takes the
    /// immittance modules' requests: a sequence's step to the reflex threshold (the measurement
    /// handler's external port) reaches the kernel as a test modality change.
    /// </summary>
    [TestFixture]
    public class Imm2EventAdapterTests
    {
        [Test]
        public void ASequencesStepToTheReflexThresholdChangesTheKernelsTestModality()
        {
            using (var session = new ModuleSession("BriteMex.Plugin.Immittance2.dll", "IxbeVel.Immittance.ExternalPort.dll",
                "ValdaVan.Modules.Common.EventProcessingPresentation.dll", "ValdaVan.Modules.Common.GuiSyncContext.dll"))
            using (var plugin = new Immittance2Plugin())
            {
                session.Container.AddInstance(new WinFormSyncObject());
                var requested = new List<string>();
                plugin.SendNotification += (s, e) => { if (e.Notification is RequestTestmodalityChangeNotification n) requested.Add(n.NewTestModality); };
                // The resolver the kernel's service hands each plug-in (as ModuleSession's).
                var resolver = new ContainerResolver(session.Container);
                ((IDiDependent)plugin).SetResolver(resolver);

                session.Container.Resolve<IExternalPort>().ActivateReflexThreshold();

                Assert.AreEqual(new[] { "BriteMex.Plugin.Immittance2.ImmittanceTestModalities.ReflexThresholdTm" }, requested);
            }
        }

        /// <summary>
        /// A Zodiac reports its screener probe taken up (the probe its firmware calls the high
        /// compliance one): 333's Zodiac status sink brings the kernel's tymp screening screen up.
        /// </summary>
        [Test]
        public void TheZodiacsScreenerProbeBringsUpTympScreening()
        {
            using (var session = new ModuleSession("BriteMex.Plugin.Immittance2.dll", "IxbeVel.Immittance.ExternalPort.dll", "IxbeVel.Immittance.DeviceValues.dll",
                "IxbeVel.Immittance.MeasurementSettings.dll", "IxbeVel.Immittance.ConfigurationSettings.dll", "IxbeVel.Immittance.TestModel.dll",
                "ValdaVan.Modules.Common.EventProcessingPresentation.dll", "ValdaVan.Modules.Common.GuiSyncContext.dll"))
            using (var plugin = new Immittance2Plugin())
            {
                session.Container.AddInstance(new WinFormSyncObject());
                var requested = new List<string>();
                plugin.SendNotification += (s, e) => { if (e.Notification is RequestTestmodalityChangeNotification n) requested.Add(n.NewTestModality); };
                ((IDiDependent)plugin).SetResolver(new ContainerResolver(session.Container));
                // 333's Zodiac status sink, as its device handler makes it for the Zodiac it holds
                // (the Zodiac devices themselves need WPF, which Mono lacks).
                var sink = (IZodiacDeviceStatusSink)Activator.CreateInstance(typeof(MeasurementHandler).Assembly.GetType("IxbeVel.Immittance.TestModel.ZodiacDeviceStatusSink"),
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { new DeviceHandlerId(), session.Container.Resolve<IMessenger>(),
                    OdsTrace.Instance.Logger, session.Container.Resolve<IExternalPort>(), session.Container.Resolve<ISettingsRepository>(), null }, null);

                sink.ActiveProbeChanged(ProbeType.ProbeHC);

                Assert.AreEqual(new[] { "BriteMex.Plugin.Immittance2.ImmittanceTestModalities.TympScreeningTm" }, requested);
            }
        }
    }
}
