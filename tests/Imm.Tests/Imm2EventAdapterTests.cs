using System;
using System.Collections.Generic;
using Jalvetro.Applications.OtoDocs;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Plugin;
using BriteMex.Plugin.Immittance2;
using IxbeVel.Immittance.ExternalPort.Interface;
using NUnit.Framework;
using Tests.Shared;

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
    }
}
