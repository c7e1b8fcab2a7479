using System;
using System.Collections.Generic;
using Jalvetro.Applications.OtoDocs;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Plugin;
using BriteMex.Plugin.Immittance2;
using BriteMex.Plugin.Immittance2.Configuration.TympScreening;
using BriteMex.Plugin.Immittance2.SettingsAdapters;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using NUnit.Framework;
using Tests.Shared;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace Imm.Tests
{
    /// <summary>
    /// The screen's reflex screening toggles (331) switch a signal on, and the tymp screening
    /// options page (455 over 458's adapter, as 456 TympScreeningTm makes it) shows it switched on.
    /// </summary>
    [TestFixture]
    public class Imm2ScreeningToggleTests
    {
        [Test]
        public void ASignalToggledOnTheScreenIsOnInTheOptions()
        {
            using (var session = new ModuleSession("BriteMex.Plugin.Immittance2.dll", "IxbeVel.Immittance.ExternalPort.dll", "ValdaVan.Modules.Common.EventProcessingPresentation.dll", "ValdaVan.Modules.Common.GuiSyncContext.dll",
                "IxbeVel.Immittance.MeasurementSettings.dll", "IxbeVel.Immittance.DeviceValues.dll", "IxbeVel.Immittance.TestModel.dll", "IxbeVel.Immittance.ConfigurationSettings.dll"))
            using (var plugin = new Immittance2Plugin())
            {
                session.Container.AddInstance(new WinFormSyncObject());
                ((IDiDependent)plugin).SetResolver(new ContainerResolver(session.Container));
                var options = new TympScreeningMeasurementSettings(new TympScreeningMeasurementSettingsAdapter());

                // What ReflexButtonPanelVmScreening's toggle command sends for the 500 Hz and the
                // noise button, both off by default (its view model needs WPF's collection views).
                foreach (var toggled in new[] { ReflexSignalType.Band500, ReflexSignalType.Noise })
                    session.Container.Resolve<IGUIMessenger>().Send(new SetReflexScreeningMeasurementSettingsCommand(new TransactionId(),
                        new Dictionary<ReflexScreeningMeasurementSettingId, object> { { MeasEnumUtil.ConvertToScreeningId(toggled), true } }));

                Assert.IsTrue(options.ReflexScreeningSignalTypes.Use500Hz);
                Assert.IsTrue(options.ReflexScreeningSignalTypes.UseNoise);
                Assert.AreEqual(60, options.ReflexScreeningStartLevels.StartLevelNoise);
            }
        }
    }
}
