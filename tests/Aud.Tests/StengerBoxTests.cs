using System;
using BriteMex.Data.Audiogram.Aud200_2;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.NoahDataTypeCodes;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The tone view's Stenger box shows the results 432's Stenger toggle stores (not passed, then
    /// passed) as the '+' and '-' of a positive and a negative Stenger.
    /// </summary>
    [TestFixture]
    public class StengerBoxTests
    {
        [Test]
        public void TheToggledStengerResultsAreShown()
        {
            DiContainerClass.SetResolver(new DiResolverStub());
            var deviceInfo = new DeviceInfo("DUT", "0", DateTime.MinValue);
            var actionData = new ActionData(new ActionId(DataType.AudioGram), DateTime.Now, 200, 3, 9651, 1,
                                            DateTime.Now, "Test", new Actions());
            var measurement = new AudioMeasurement(actionData, deviceInfo, new ToneAudiogramSortedList(), new SpeechMeasurementAll(deviceInfo));
            var box = new StengerBoxForms(TM.Tone);
            var button = box.Controls[0].Controls[0];

            measurement.StengerTone = StengerResult.NotPassed;
            box.UpdateControl(measurement);
            Assert.AreEqual("+", button.Text);

            measurement.StengerTone = StengerResult.Passed;
            box.UpdateControl(measurement);
            Assert.AreEqual("-", button.Text);
        }
    }
}
