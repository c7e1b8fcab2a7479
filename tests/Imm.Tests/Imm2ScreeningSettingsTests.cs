/*
 * Tests that reflex screening settings commands sent through the messenger reach the screening
 * settings object held by the settings repository, and that device settings built from those
 * settings take the screening pre-time default. Each test opens its own module session with the
 * four settings modules, so no state carries between tests. The settings object is fetched before
 * any command is sent and checked afterwards, so the asserts rely on the repository handing out
 * the same live object that the commands change.
 */
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.TestModel.Reflex;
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
            using (var session = new ModuleSession("IxbeVel.Immittance.MeasurementSettings.dll", "IxbeVel.Immittance.DeviceValues.dll", "IxbeVel.Immittance.TestModel.dll", "IxbeVel.Immittance.ConfigurationSettings.dll"))
            {
                var settings = (IReflexScreeningMeasurementSettings)session.Container.Resolve<ISettingsRepository>().GetSettings(ReflexScreeningMeasurementSettingsModelId.UniqueId);

                session.Container.Resolve<IMessenger>().Send(new SetReflexScreeningMeasurementSettingsCommand(new TransactionId(), new Dictionary<ReflexScreeningMeasurementSettingId, object>
                {
                    { ReflexScreeningMeasurementSettingId.TympScreeningMsUse2000Hz, true },
                    { ReflexScreeningMeasurementSettingId.TympScreeningMsStartLevel1000Hz, 90.0 },
                }));

                // Only the 2000 Hz use flag is sent, so any other true entry in this five-entry
                // usage array comes from the defaults.
                Assert.AreEqual(new[] { false, true, true, false, false }, settings.GetUsage());
                // The level is written under the 1000 Hz start level id and read back by signal
                // type Sine1000_Screen, so this passes only if the id and the signal type map to
                // the same level.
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
                // The first command shows a plain value is stored, so the reset that follows is
                // seen as a change back from 2.
                Assert.AreEqual(2, settings.MaxNumberOfPresentations);

                messenger.Send(new SetReflexScreeningMeasurementSettingsCommand(new TransactionId(), new Dictionary<ReflexScreeningMeasurementSettingId, object>
                {
                    { ReflexScreeningMeasurementSettingId.MaxNumberOfPresentations, null },
                }));
                // A null value under the id is not kept and does not fail: the setting returns to
                // its default, which is 3 here.
                Assert.AreEqual(3, settings.MaxNumberOfPresentations);
            }
        }

        /// <summary>
        /// The pre-stimulus time of a screening run, as 333 builds the device settings from the
        /// screening settings, is the screening's pre-time default.
        /// </summary>
        [Test]
        public void TheScreeningRunsPreTimeIsThePreTimeDefault()
        {
            using (var session = new ModuleSession("IxbeVel.Immittance.MeasurementSettings.dll", "IxbeVel.Immittance.DeviceValues.dll", "IxbeVel.Immittance.TestModel.dll", "IxbeVel.Immittance.ConfigurationSettings.dll"))
            {
                var repository = session.Container.Resolve<ISettingsRepository>();
                var screening = (IReflexScreeningMeasurementSettings)repository.GetSettings(ReflexScreeningMeasurementSettingsModelId.UniqueId);

                // Built the way a screening run builds its device settings: no triggered input,
                // only the screening's manual stimulus output, reflex type Screening, and the TPP
                // left out of the target pressure.
                var settings = new ReflexDeviceSettings(screening, (IGeneralMeasurementSettings)repository.GetSettings(GeneralMeasurementSettingModelId.UniqueId), null, null,
                    false, new[] { screening.ManualStimulusOutput }, 50, ReflexType.Screening, excludeTppWhenCaluculatingTargetPressure: true);

                // The expected value comes from the default-values service in the same container,
                // so the test follows that service's default instead of a fixed number.
                Assert.AreEqual(session.Container.Resolve<IReflexScreeningDefaultValues>().GetPreTimeDefault(), settings.PreTime);
            }
        }
    }
}
