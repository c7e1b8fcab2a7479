using System.Reflection;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.UI;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The tone view's notes line (432 ToneProcess, as its UpdateNotes builds it): the conditions of the
    /// stored curves (compared the ear-less Receiver/Insert/Bone outputs no curve of an ear has, so the
    /// note never named a transducer; naming it read 122's TTransType texts, which were not shipped).
    /// </summary>
    [TestFixture, RequiresSTA]
    public class ToneNotesTests
    {
        [Test]
        public void TheToneNoteNamesTheEarphonesOfAStoredThreshold()
        {
            using (var k = new AudJobKernel())
            {
                var ms = new MeasurementSettings(false);
                ms.MeasCond.TestMode = AudiometerTestMode.Tone;
                ms.TonePoint.Intensity1 = 200;
                k.Service.Audiometer.SetMeasurementSettings(ms);
                k.Command(TM.Tone, CPCommandID.ToneMeasurementType, ToneMeasurementType.THR);
                k.Service.Ear = EarStates.Right;
                k.Command(TM.Tone, CPCommandID.SpecifyFrequencyChange, 1000);
                k.Command(TM.Tone, CPCommandID.StoreToneTrackPrimary, TPointStatus.ps_NoStatus);
                var process = new ToneProcess();
                k.Container.Add(process, "ToneProcess");

                var notes = (string)typeof(ProcessBase).GetMethod("NotesPrefixString", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(process, null);

                StringAssert.EndsWith(", ACTDH39", notes);
            }
        }
    }
}
