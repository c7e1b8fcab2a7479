/*
 * Checks that reflex screening settings sent as a SetReflexScreeningMeasurementSettingsCommand
 * change the settings object already taken from the repository, and that a null value returns the
 * maximum number of presentations to its default. The settings object is fetched once, before any
 * command is sent. The assertions read that same instance afterwards, so the repository must
 * update it in place instead of replacing it.
 */
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using NUnit.Framework;
using Tests.Shared;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace Imm.Tests
{
    /// <summary>
    /// The reflex screening settings as the plug-in's screening options (455, through 458's adapter)
    /// write them, under their ids, reach the screening settings of the settings repository (328).
    /// </summary>
    [TestFixture]
    public class Imm2ScreeningSettingsTests
    {
        [Test]
        public void TheScreeningFrequencyAndStartLevelChosenInTheOptionsAreTheSettingsUsed()
        {
            // Only the settings, device-value, test-model and configuration assemblies are loaded;
            // no plug-in or controller is needed.
            using (var session = new ModuleSession("IxbeVel.Immittance.MeasurementSettings.dll", "IxbeVel.Immittance.DeviceValues.dll", "IxbeVel.Immittance.TestModel.dll", "IxbeVel.Immittance.ConfigurationSettings.dll"))
            {
                var settings = (IReflexScreeningMeasurementSettings)session.Container.Resolve<ISettingsRepository>().GetSettings(ReflexScreeningMeasurementSettingsModelId.UniqueId);

                session.Container.Resolve<IMessenger>().Send(new SetReflexScreeningMeasurementSettingsCommand(new TransactionId(), new Dictionary<ReflexScreeningMeasurementSettingId, object>
                {
                    { ReflexScreeningMeasurementSettingId.TympScreeningMsUse2000Hz, true },
                    { ReflexScreeningMeasurementSettingId.TympScreeningMsStartLevel1000Hz, 90.0 },
                }));

                // Only the 2000 Hz flag was sent, so every other true entry in the expected
                // five-element usage array comes from the defaults.
                Assert.AreEqual(new[] { false, true, true, false, false }, settings.GetUsage());
                // The 1000 Hz start level set to 90 is the one the 1 kHz screening signal reports.
                Assert.AreEqual(90, settings.GetScreeningStartLevel(ReflexSignalType.Sine1000_Screen));
            }
        }

        [Test]
        public void AMaxNumberOfPresentationsSentWithoutAValueGoesBackToTheDefault()
        {
            using (var session = new ModuleSession("IxbeVel.Immittance.MeasurementSettings.dll", "IxbeVel.Immittance.DeviceValues.dll", "IxbeVel.Immittance.TestModel.dll", "IxbeVel.Immittance.ConfigurationSettings.dll"))
            {
                var settings = (IReflexScreeningMeasurementSettings)session.Container.Resolve<ISettingsRepository>().GetSettings(ReflexScreeningMeasurementSettingsModelId.UniqueId);
                var messenger = session.Container.Resolve<IMessenger>();

                messenger.Send(new SetReflexScreeningMeasurementSettingsCommand(new TransactionId(), new Dictionary<ReflexScreeningMeasurementSettingId, object>
                {
                    { ReflexScreeningMeasurementSettingId.MaxNumberOfPresentations, 2 },
                }));
                // A non-null value is applied as sent.
                Assert.AreEqual(2, settings.MaxNumberOfPresentations);

                messenger.Send(new SetReflexScreeningMeasurementSettingsCommand(new TransactionId(), new Dictionary<ReflexScreeningMeasurementSettingId, object>
                {
                    { ReflexScreeningMeasurementSettingId.MaxNumberOfPresentations, null },
                }));
                // Sending null for this id restores 3, the default, instead of keeping 2 or
                // storing null.
                Assert.AreEqual(3, settings.MaxNumberOfPresentations);
            }
        }
    }
}
