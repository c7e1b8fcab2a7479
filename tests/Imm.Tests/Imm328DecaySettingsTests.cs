/*
 * Each test starts a session with only the measurement settings, device values, test model and
 * configuration settings modules, so no plug-in is involved. Each test fetches the decay settings
 * object from the repository first, then sends decay commands through the messenger. Reading that
 * same object afterwards shows the model's state after the commands, so the asserts need no second
 * lookup.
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
    /// The decay sides of the auto sequence as the plug-in's decay options (455, one setting at a
    /// time through 458's adapter) and the sequence dialog's decay options (331, both sides in one
    /// command) write them: the decay settings model (328) never leaves both sides off.
    /// </summary>
    [TestFixture]
    public class Imm328DecaySettingsTests
    {
        static ModuleSession Session()
        {
            return new ModuleSession("IxbeVel.Immittance.MeasurementSettings.dll", "IxbeVel.Immittance.DeviceValues.dll", "IxbeVel.Immittance.TestModel.dll", "IxbeVel.Immittance.ConfigurationSettings.dll");
        }

        /// <summary>
        /// All pairs go into one dictionary and so into a single command, which the model judges as
        /// a whole; passing the same side twice would make Dictionary.Add throw.
        /// </summary>
        static void Send(ModuleSession session, params KeyValuePair<ReflexDecayMeasurementSettingId, object>[] sides)
        {
            var settings = new Dictionary<ReflexDecayMeasurementSettingId, object>();
            foreach (var side in sides)
                settings.Add(side.Key, side.Value);
            session.Container.Resolve<IMessenger>().Send(new SetReflexDecayMeasurementSettingsCommand(new TransactionId(), settings));
        }

        static KeyValuePair<ReflexDecayMeasurementSettingId, object> Ipsi(bool include)
        {
            return new KeyValuePair<ReflexDecayMeasurementSettingId, object>(ReflexDecayMeasurementSettingId.IncludeIpsiDecayInAutoSequence, include);
        }

        static KeyValuePair<ReflexDecayMeasurementSettingId, object> Contra(bool include)
        {
            return new KeyValuePair<ReflexDecayMeasurementSettingId, object>(ReflexDecayMeasurementSettingId.IncludeContraDecayInAutoSequence, include);
        }

        /// <summary>
        /// Contra is turned on first, so turning ipsi off leaves contra only; turning contra off
        /// would then leave both off, so the model keeps contra on.
        /// </summary>
        [Test]
        public void ContraTurnedOffWhileIpsiIsOffStaysOn()
        {
            using (var session = Session())
            {
                var decay = (IReflexDecayMeasurementSettings)session.Container.Resolve<ISettingsRepository>().GetSettings(ReflexDecayMeasurementSettingsModelId.UniqueId);

                Send(session, Contra(true));
                Send(session, Ipsi(false));
                Send(session, Contra(false));

                Assert.IsFalse(decay.IncludeIpsiDecayInAutoSequence);
                Assert.IsTrue(decay.IncludeContraDecayInAutoSequence);
            }
        }

        /// <summary>
        /// Each command carries both sides; the asserts after it show the model's result for the
        /// pair, not for either side sent alone.
        /// </summary>
        [Test]
        public void TheSequenceDialogsSidesAreJudgedTogether()
        {
            using (var session = Session())
            {
                var decay = (IReflexDecayMeasurementSettings)session.Container.Resolve<ISettingsRepository>().GetSettings(ReflexDecayMeasurementSettingsModelId.UniqueId);

                // Both cleared in one command: ipsi is kept.
                Send(session, Contra(false), Ipsi(false));
                Assert.IsTrue(decay.IncludeIpsiDecayInAutoSequence);
                Assert.IsFalse(decay.IncludeContraDecayInAutoSequence);

                // From ipsi only to contra only in one command.
                Send(session, Contra(true), Ipsi(false));
                // Sent alone in this order, ipsi off would have left both off; judged together
                // with contra on, the ipsi-only state becomes contra-only.
                Assert.IsFalse(decay.IncludeIpsiDecayInAutoSequence);
                Assert.IsTrue(decay.IncludeContraDecayInAutoSequence);
            }
        }
    }
}
