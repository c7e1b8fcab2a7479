using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BriteMex.DiDependentTypes;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Plugin;
using BriteMex.Plugin.Immittance2;
using BriteMex.Plugin.Immittance2.Configuration.TympScreening;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;
using NUnit.Framework;
using Tests.Shared;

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
        [Test]
        public void TheTympViewOptionsChosenForTheScreenAreTheRepositorysTympViewOptions()
        {
            using (var session = new ModuleSession("BriteMex.Plugin.Immittance2.dll", "IxbeVel.Immittance.ExternalPort.dll", "ValdaVan.Modules.Common.EventProcessingPresentation.dll",
                "ValdaVan.Modules.Common.GuiSyncContext.dll", "IxbeVel.Immittance.MeasurementSettings.dll", "IxbeVel.Immittance.DeviceValues.dll", "IxbeVel.Immittance.TestModel.dll",
                "IxbeVel.Immittance.ConfigurationSettings.dll", "IxbeVel.Immittance.ViewOptions.General.dll", "BriteMex.Plugin.Immittance2.Configuration.ConfigurationProvider.dll"))
            using (var plugin = new Immittance2Plugin())
            {
                session.Container.AddInstance(new WinFormSyncObject());
                ((IDiDependent)plugin).SetResolver((IDiResolver)Activator.CreateInstance(typeof(ModuleSession).GetNestedType("Resolver", BindingFlags.NonPublic), session.Container));
                var chosen = new TympScreeningViewOptions { ShowNormArea = false, VerticalTympScaleNotBaselined = VerticalTympScale.ClosedCavity };
                // The kernel answers a consumer's request with the user settings it asked for (401).
                session.Container.Resolve<IExternalConfigurationConsumers>().RequestConfigurationUpdate += (sender, e) =>
                    ((IExternalConfigurationConsumer)sender).UpdateConfigurations(
                        e.Value.Where(x => x == "BriteMex.Plugin.Immittance2.ImmittanceTestModalities.TympScreeningTm").Select(x => new KeyValuePair<string, object>(x, chosen)), true);

                var options = (ITympScreeningViewOptions)session.Container.Resolve<ISettingsRepository>().GetSettings(TympScreeningViewOptionsModelId.UniqueId);

                Assert.AreEqual(false, options.ShowNormArea);
                Assert.AreEqual(VerticalTympScale.ClosedCavity, options.VerticalTympScaleNotBaselined);
            }
        }
    }
}
