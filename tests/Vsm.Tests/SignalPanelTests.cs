/*
 * Drives a Signal through its properties and PlayPauseClick alone. It checks, by the events raised
 * and by PlayPauseBtnEnabled, how the play/pause key and the play button depend on transport state
 * and sound source.
 */
using System.Collections.Generic;
using BriteMex.Plugin;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Plugin.Shared.Vsm.UI.ControlPanelComponents;
using NUnit.Framework;

namespace Vsm.Tests
{
    [TestFixture]
    public class SignalPanelTests
    {
        // The play/pause key (F5, media key) starts playing when stopped, pauses while playing,
        // and while recording pauses the recording instead.
        [Test, RequiresSTA]
        public void PlayPauseKeyActsOnTheCurrentTransportState()
        {
            using (var signal = new Signal())
            {
                var raised = new List<string>();
                signal.PlayChange += (s, e) => raised.Add("Play " + e.Value);
                signal.PauseChange += (s, e) => raised.Add("Pause " + e.Value);
                signal.RecordPauseChange += (s, e) => raised.Add("RecordPause " + e.Value);

                // The expected list has exactly three entries, so setting Play, Record and the
                // other properties directly raises none of these events; only the clicks do.
                signal.PlayPauseClick();
                signal.Play = true;
                signal.PlayPauseClick();

                // The third click comes with a live source, play-record enabled, playback off and
                // recording on, and it must raise RecordPauseChange rather than PlayChange.
                signal.SoundSource = SoundSource.Live;
                signal.PlayRecordEnabled = true;
                signal.Play = false;
                signal.Record = true;
                signal.PlayPauseClick();

                CollectionAssert.AreEqual(new[] { "Play True", "Pause True", "RecordPause True" }, raised);
            }
        }

        // A recording source without a recording cannot be played back.
        [Test, RequiresSTA]
        public void RecordingSourcePlaysOnlyWhenARecordingExists()
        {
            using (var signal = new Signal())
            {
                // With the recording source chosen, only RecordedFileExists changes between the
                // two checks, so the button's enabled state follows it alone.
                signal.SoundSource = SoundSource.Record;
                signal.RecordedFileExists = false;
                Assert.IsFalse(signal.PlayPauseBtnEnabled);
                signal.RecordedFileExists = true;
                Assert.IsTrue(signal.PlayPauseBtnEnabled);
            }
        }
    }
}
