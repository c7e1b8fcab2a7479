using System.Linq;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// Job 4, the SISI test on the audiometer of 417: the right ear (on the SISI default, the insert
    /// earphones) at 1000 Hz, 20 increments of which the patient hears 15 (the SISI screen's hit
    /// button), stored with its Store button; the session saved and opened again keeps the result.
    /// </summary>
    [TestFixture, RequiresSTA]
    public class SisiJobTests
    {
        [Test]
        public void ASisiResultIsSavedAndOpenedAgain()
        {
            using (var k = new AudJobKernel())
            {
                var sisi = new MeasurementSettings(false);
                sisi.MeasCond.TestMode = AudiometerTestMode.Sisi;
                sisi.TonePoint.Intensity1 = 500;
                k.Service.Audiometer.SetMeasurementSettings(sisi);
                k.Command(TM.SISI, CPCommandID.Routing, RoutingSelection.Right, VirtualChannel.Ch1);
                k.Command(TM.SISI, CPCommandID.SpecifyFrequencyChange, 1000);
                var increments = new MeasurementSettings(false);
                increments.SisiPoint.NoOfIncrements = 20;
                k.Service.Audiometer.SetMeasurementSettings(increments);
                for (int hit = 0; hit < 15; hit++)
                    k.Command(TM.SISI, CPCommandID.SiSiScore, PlayerButtonID.Playback5);
                k.Command(TM.SISI, CPCommandID.StoreSisi);

                AudioMeasurement read = k.Open(k.Save());

                var point = read.SisiAudiograms[EarStates.Right].Curve.Values.Single();
                Assert.AreEqual(1000, (int)point.Freq1);
                Assert.AreEqual(15, (int)point.NoOfHits);
                Assert.AreEqual(20, (int)point.NoOfIncrements);
                CollectionAssert.IsEmpty(k.Dialogs);
            }
        }
    }
}
