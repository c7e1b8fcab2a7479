using System.Collections.Generic;
using System.Threading;
using BriteMex.Plugin;
using BriteMex.Plugin.Immittance2;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
using NUnit.Framework;
using Tests.Shared;

namespace Imm.Tests
{
    /// <summary>
    /// The settings repository of the kernel's DI scan: the first read of the tymp measurement
    /// settings starts the tymp provider, which asks the kernel to make the tymp test modality.
    /// </summary>
    [TestFixture]
    public class Imm2SettingsRepositoryTests
    {
        [Test]
        public void TheTympMeasurementSettingsComeWithTheirProviderStarted()
        {
            var previous = SynchronizationContext.Current;
            // The providers are made on the program's UI thread, whose context they keep.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            try
            {
                using (var session = new ModuleSession("BriteMex.Plugin.Immittance2.dll", "IxbeVel.Immittance.MeasurementSettings.dll", "IxbeVel.Immittance.DeviceValues.dll", "IxbeVel.Immittance.TestModel.dll", "IxbeVel.Immittance.ConfigurationSettings.dll",
                    "BriteMex.Plugin.Immittance2.Configuration.ConfigurationProvider.dll"))
                using (var plugin = new Immittance2Plugin())
                {
                    var instantiated = new List<string>();
                    plugin.SendNotification += (s, e) => { if (e.Notification is InstantiateTmNotification n) instantiated.Add(n.TmName); };

                    var repository = session.Container.Resolve<ISettingsRepository>();
                    var settings = repository.GetSettings(TympMeasurementSettingsModelId.UniqueId) as ITympMeasurementSettings;

                    Assert.IsNotNull(settings);
                    Assert.AreEqual(new[] { "BriteMex.Plugin.Immittance2.ImmittanceTestModalities.TympScreeningTm" }, instantiated);
                    Assert.AreSame(settings, repository.GetSettings(TympMeasurementSettingsModelId.UniqueId));
                    Assert.AreEqual(1, instantiated.Count);
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }
    }
}
