/*
 * NUnit tests for four measurement configuration classes. Each test sets properties on a new
 * instance and asserts two things: that the value reads back as set, and that the matching change
 * event reported the same value. Every event handler at the bottom copies its event's value into
 * one field of the fixture, and the asserts read those fields. So each event is expected to fire
 * during the setter call, before the next statement runs. A handler must be subscribed before the
 * setter it watches is called.
 */
using System;

using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using SoundControl = BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.SoundUtility;
using BriteMex.Utility;

using NUnit.Framework;


namespace BriteMex.Plugin.Vsm.Data.Configuration
{
    [TestFixture]
    public class MeasurementUnitTest
    {
        /// <summary>
        /// Last volume received from CurrentVolumeChanged. It is overwritten on each event, so it
        /// only reflects the most recent change.
        /// </summary>
        Volume volumeEventValue;
        double microphoneEventValue;
        string fileSelectionEventValue;
        OutputSelection outputDestinationEventValue;
        SoundControl.SoundSource sourceSelectionEventValue;

        /// <summary>
        /// Covers microphone sensitivity and per-channel volume on VsmMeasurement, including that a
        /// volume event carries both channel levels.
        /// </summary>
        [Test]
        public void VsmMeasurementTest()
        {
            VsmMeasurement measurement = new VsmMeasurement();
            measurement.CurrentVolumeChanged += new EventHandler<EventArgs<Volume>>(vsmMeasurement_CurrentVolumeChanged);
            measurement.MicrophoneSensitivityChanged += new EventHandler<EventArgs<double>>(vsmMeasurement_MicrophoneSensitivityChanged);

            measurement.MicrophoneSensitivity = 0.1;
            Assert.AreEqual(0.1, measurement.MicrophoneSensitivity);
            Assert.AreEqual(0.1, microphoneEventValue);
            // Only the event value is checked here. The new sensitivity of 1.0 must replace the
            // earlier 0.1 in microphoneEventValue.
            measurement.MicrophoneSensitivity = 1.0;
            Assert.AreEqual(1.0, microphoneEventValue);

            // The volume keeps each level as it is set.
            measurement.CurrentVolume.LeftVolume = -100;
            // Left is set before right, so by this point the event field already holds LeftVolume
            // -100. This assignment must report RightVolume 0 while keeping that left level.
            measurement.CurrentVolume.RightVolume = 0;
            Assert.AreEqual(-100, measurement.CurrentVolume.LeftVolume);
            Assert.AreEqual(0, measurement.CurrentVolume.RightVolume);
            Assert.AreEqual(-100, volumeEventValue.LeftVolume);
            Assert.AreEqual(0, volumeEventValue.RightVolume);

            // Changing only the right channel from 0 to -250 must leave the left at -100, both on
            // the object and in the volume delivered by the event.
            measurement.CurrentVolume.RightVolume = -250;
            Assert.AreEqual(-100, measurement.CurrentVolume.LeftVolume);
            Assert.AreEqual(-250, measurement.CurrentVolume.RightVolume);
            Assert.AreEqual(-100, volumeEventValue.LeftVolume);
            Assert.AreEqual(-250, volumeEventValue.RightVolume);
        }

        /// <summary>
        /// Covers file selection, output routing and the Live source on HlsMeasurement.
        /// HlsMeasurement throws InvalidOperationException if Live is chosen while output goes
        /// through the receiver.
        /// </summary>
        [Test]
        public void HlsMeasurementTest()
        {
            HlsMeasurement measurement = new HlsMeasurement();
            measurement.FileSelectionChanged +=
                new StringEventHandler(xxxMeasurement_FileSelectionChanged);
            measurement.OutputDestinationChanged +=
                new CommonMeasurement.OutputDestinationChangedEventHandler(xxxMeasurement_OutputDestinationChanged);
            measurement.SoundSourceSelectionChanged +=
                new SoundControl.SoundSourceSelectionChangedEventHandler(xxxMeasurement_SoundSourceSelectionChanged);

            // A bare file name is expected to come back combined with InstalledInfo.BaseDirectory,
            // and the event must carry that same combined string.
            measurement.FileSelection = "BriteMex.Plugin.Vsm.Data.Configuration.dll";
            Assert.AreEqual(
                System.IO.Path.Combine(InstalledInfo.BaseDirectory, "BriteMex.Plugin.Vsm.Data.Configuration.dll"),
                measurement.FileSelection);
            // CompareTo returns 0 only for equal strings, so this checks that the event text
            // matches the stored path exactly.
            Assert.AreEqual(0,
                measurement.FileSelection.CompareTo(fileSelectionEventValue));

            // An absolute path is expected to be kept unchanged.
            measurement.FileSelection = @"C:\WINDOWS\system32\notepad.exe";
            Assert.AreEqual(@"C:\WINDOWS\system32\notepad.exe",
                measurement.FileSelection);
            Assert.AreEqual(0,
                measurement.FileSelection.CompareTo(fileSelectionEventValue));

            // The HlsMeasurement constructor already sets ThroughReceiver. Switching to
            // ThroughSpeaker first makes the next ThroughReceiver assignment a real change from
            // the previous value.
            measurement.OutputDestination = OutputSelection.ThroughSpeaker;
            measurement.OutputDestination = OutputSelection.ThroughReceiver;
            Assert.AreEqual(OutputSelection.ThroughReceiver, measurement.OutputDestination);
            Assert.AreEqual(OutputSelection.ThroughReceiver, outputDestinationEventValue);
            // This must come before selecting Live. With ThroughReceiver still set, the
            // HlsMeasurement setter throws when given SoundSource.Live.
            measurement.OutputDestination = OutputSelection.ThroughSpeaker;
            Assert.AreEqual(OutputSelection.ThroughSpeaker, measurement.OutputDestination);
            Assert.AreEqual(OutputSelection.ThroughSpeaker, outputDestinationEventValue);

            measurement.SoundSourceSelection = SoundControl.SoundSource.Live;
            Assert.AreEqual(SoundControl.SoundSource.Live, measurement.SoundSourceSelection);
            Assert.AreEqual(SoundControl.SoundSource.Live, sourceSelectionEventValue);
        }

        /// <summary>
        /// The same file and output checks as the HLS test, here run against HisMeasurement, ending
        /// with the LineIn source.
        /// </summary>
        [Test]
        public void HisMeasurementTest()
        {
            HisMeasurement measurement = new HisMeasurement();
            measurement.FileSelectionChanged +=
                new StringEventHandler(xxxMeasurement_FileSelectionChanged);
            measurement.OutputDestinationChanged +=
                new CommonMeasurement.OutputDestinationChangedEventHandler(xxxMeasurement_OutputDestinationChanged);
            measurement.SoundSourceSelectionChanged +=
                new SoundControl.SoundSourceSelectionChangedEventHandler(xxxMeasurement_SoundSourceSelectionChanged);

            measurement.FileSelection = "BriteMex.Plugin.Vsm.Data.Configuration.dll";
            Assert.AreEqual(
                System.IO.Path.Combine(InstalledInfo.BaseDirectory, "BriteMex.Plugin.Vsm.Data.Configuration.dll"),
                measurement.FileSelection);
            Assert.AreEqual(0,
                measurement.FileSelection.CompareTo(fileSelectionEventValue));

            measurement.FileSelection = @"C:\WINDOWS\system32\notepad.exe";
            Assert.AreEqual(@"C:\WINDOWS\system32\notepad.exe",
                measurement.FileSelection);
            Assert.AreEqual(0,
                measurement.FileSelection.CompareTo(fileSelectionEventValue));

            // The order is reversed from the HLS test: receiver, then speaker, then receiver
            // again. Each later assignment therefore differs from the value before it.
            measurement.OutputDestination = OutputSelection.ThroughReceiver;
            measurement.OutputDestination = OutputSelection.ThroughSpeaker;
            Assert.AreEqual(OutputSelection.ThroughSpeaker, measurement.OutputDestination);
            Assert.AreEqual(OutputSelection.ThroughSpeaker, outputDestinationEventValue);
            measurement.OutputDestination = OutputSelection.ThroughReceiver;
            Assert.AreEqual(OutputSelection.ThroughReceiver, measurement.OutputDestination);
            Assert.AreEqual(OutputSelection.ThroughReceiver, outputDestinationEventValue);

            measurement.SoundSourceSelection = SoundControl.SoundSource.LineIn;
            Assert.AreEqual(SoundControl.SoundSource.LineIn, measurement.SoundSourceSelection);
            Assert.AreEqual(SoundControl.SoundSource.LineIn, sourceSelectionEventValue);
        }

        /// <summary>
        /// The same sequence run against SpeechMappingMeasurement, ending with the File source.
        /// </summary>
        [Test]
        public void SpeechMappingMeasurementTest()
        {
            SpeechMappingMeasurement measurement = new SpeechMappingMeasurement();
            measurement.FileSelectionChanged +=
                new StringEventHandler(xxxMeasurement_FileSelectionChanged);
            measurement.OutputDestinationChanged +=
                new CommonMeasurement.OutputDestinationChangedEventHandler(xxxMeasurement_OutputDestinationChanged);
            measurement.SoundSourceSelectionChanged +=
                new SoundControl.SoundSourceSelectionChangedEventHandler(xxxMeasurement_SoundSourceSelectionChanged);

            measurement.FileSelection = "BriteMex.Plugin.Vsm.Data.Configuration.dll";
            Assert.AreEqual(
                System.IO.Path.Combine(InstalledInfo.BaseDirectory, "BriteMex.Plugin.Vsm.Data.Configuration.dll"),
                measurement.FileSelection);
            Assert.AreEqual(0,
                measurement.FileSelection.CompareTo(fileSelectionEventValue));

            measurement.FileSelection = @"C:\WINDOWS\system32\notepad.exe";
            Assert.AreEqual(@"C:\WINDOWS\system32\notepad.exe",
                measurement.FileSelection);
            Assert.AreEqual(0,
                measurement.FileSelection.CompareTo(fileSelectionEventValue));

            // Unlike the other two tests, there is no earlier assignment here. The first
            // OutputDestination event is checked directly after this single set.
            measurement.OutputDestination = OutputSelection.ThroughSpeaker;
            Assert.AreEqual(OutputSelection.ThroughSpeaker, measurement.OutputDestination);
            Assert.AreEqual(OutputSelection.ThroughSpeaker, outputDestinationEventValue);
            measurement.OutputDestination = OutputSelection.ThroughReceiver;
            Assert.AreEqual(OutputSelection.ThroughReceiver, measurement.OutputDestination);
            Assert.AreEqual(OutputSelection.ThroughReceiver, outputDestinationEventValue);

            measurement.SoundSourceSelection = SoundControl.SoundSource.File;
            Assert.AreEqual(SoundControl.SoundSource.File, measurement.SoundSourceSelection);
            Assert.AreEqual(SoundControl.SoundSource.File, sourceSelectionEventValue);
        }

        /// <summary>
        /// Stores the Volume passed with the event. The assert reads its channel levels right after
        /// each change.
        /// </summary>
        private void vsmMeasurement_CurrentVolumeChanged(object sender, EventArgs<Volume> e)
        {
            volumeEventValue = e.Value;
        }

        private void vsmMeasurement_MicrophoneSensitivityChanged(object sender, EventArgs<double> e)
        {
            microphoneEventValue = e.Value;
        }

        /// <summary>
        /// Stores the string carried by StringEventArgs. All three file-selection tests share this
        /// handler and the field it writes.
        /// </summary>
        private void xxxMeasurement_FileSelectionChanged(object sender, StringEventArgs e)
        {
            fileSelectionEventValue = e.TheString;
        }

        private void xxxMeasurement_OutputDestinationChanged(object sender, OutputDestinationEventArgs e)
        {
            outputDestinationEventValue = e.OutputDestination;
        }

        /// <summary>
        /// Stores the source reported by the event, which the tests compare against the value they
        /// just assigned.
        /// </summary>
        private void xxxMeasurement_SoundSourceSelectionChanged(object sender, SoundSourceSelectionEventArgs e)
        {
            sourceSelectionEventValue = e.SoundSourceSelection;
        }
    }
}
