using BriteMex.Plugin.Immittance.ImmittanceSettings;
using NUnit.Framework;

namespace Imm.Tests
{
    /// <summary>
    /// The old plug-in's reflex threshold frequencies: chosen in its view options, read back as the
    /// logic reads them through the local settings it is handed.
    /// </summary>
    [TestFixture]
    public class OldImmittanceSettingsTests
    {
        [Test]
        public void TheThresholdFrequencyChosenIsTheOneReadBack()
        {
            var threshold = SettingsManager.View.Threshold;
            threshold.ErfmTMRxThrFrqMask.AsInt = 0;
            threshold.ErfmTMRxThrFrqMask.Val0 = true; // 500 Hz

            bool[] frequencies = threshold.GetReflexThresholdFrequencies(SettingsManager.SettingsFacade);

            Assert.IsTrue(frequencies[0], "500 Hz");
            Assert.IsFalse(frequencies[1], "1 kHz");
        }
    }
}
