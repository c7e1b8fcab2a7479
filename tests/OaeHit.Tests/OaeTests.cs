using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.Configuration;
using BriteMex.Plugin;
using BriteMex.Plugin.Oae.Logic.DeviceControl;
using BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice;
using BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Calibration;
using BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Processors;
using BriteMex.Plugin.Oae.UI.KernelAdapter;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Utility;
using NUnit.Framework;

namespace OaeHit.Tests
{
    /// <summary>
    /// The OAE plug-in's device control (464) on its simulated USB-Lite device, which runs when
    /// OaeTestDevice.xml lies in the install folder, and its configuration (460, 103).
    /// </summary>
    [TestFixture]
    public class OaeTests
    {
        private string testDeviceFile;

        [SetUp]
        public void WriteTestDeviceFile()
        {
            testDeviceFile = Path.Combine(InstalledInfo.BaseDirectory, "OaeTestDevice.xml");
            var config = new TestDeviceConfig { DpGramPointMeasureTime = 20, CalibrationDate = new DateTime(2020, 5, 4) };
            using (var stream = File.Create(testDeviceFile))
                new XmlSerializer(typeof(TestDeviceConfig)).Serialize(stream, config);
        }

        [TearDown]
        public void RemoveTestDeviceFile()
        {
            File.Delete(testDeviceFile);
        }

        /// <summary>
        /// Job: a DP-gram on the simulated device; it connects, measures one point per third of an
        /// octave over 1 to 4 kHz, and each point carries the stimulus frequencies and a measured
        /// 2F1-F2 product.
        /// </summary>
        [Test]
        public void DpGramOnTheTestDeviceMeasuresEachPointAndEnds()
        {
            using (var device = new UsbLiteDeviceControl(new UsbLiteDeviceHandler()))
            {
                var ended = new ManualResetEvent(false);
                device.MeasurementEnded += (s, e) => ended.Set();
                Assert.IsTrue(WaitFor(() => device.DeviceState == DeviceState.Idle, 20000), "device state " + device.DeviceState);
                Assert.AreEqual(new DateTime(2020, 5, 4), device.GetDeviceInfo().CalibrationDate);

                var setup = new DpGramMeasurementSetup
                {
                    F2F1Ratio = 1.22, Blocks = 1, SweepsPerBlock = 4, Sweeps = 4,
                    L1 = 65, L2 = 55, LowerFrequency = 1000, UpperFrequency = 4000,
                    PointsPerOctave = PointsPerOctave.Fr_3, SweepDirection = SweepDirection.LowToHigh,
                    AbsoluteDpAmplitude = -99, SNRatio = -99, SNRatioStdDev = -99,
                    PercentPassedAllFrequencies = -99, PercentPassedEachOctave = -99,
                };
                Assert.AreEqual(0, device.StartDpGramMeasurement(setup, false));
                Assert.IsTrue(ended.WaitOne(60000), "measurement did not end");

                DpCurve curve = device.GetDpCurve();
                Assert.AreEqual(7, curve.DpPoints.Count());
                foreach (var point in curve.DpPoints)
                {
                    Assert.AreEqual(1.22, point.F2 / point.F1, 0.01);
                    Assert.AreNotEqual(0.0, point[DpType.Dp1].Freq);
                }
            }
        }

        /// <summary>
        /// Job: the OAE plug-in (469) writes a DP-gram measured on the simulated device to its Noah
        /// session and reads it back, as the kernel saves and opens an OAE action.
        /// </summary>
        [Test]
        public void DpGramOnTheTestDeviceGoesToNoahAndBackThroughThePlugin()
        {
            DpCurve measured;
            using (var device = new UsbLiteDeviceControl(new UsbLiteDeviceHandler()))
            {
                var ended = new ManualResetEvent(false);
                device.MeasurementEnded += (s, e) => ended.Set();
                Assert.IsTrue(WaitFor(() => device.DeviceState == DeviceState.Idle, 20000), "device state " + device.DeviceState);
                var setup = new DpGramMeasurementSetup
                {
                    F2F1Ratio = 1.22, Blocks = 1, SweepsPerBlock = 4, Sweeps = 4,
                    L1 = 65, L2 = 55, LowerFrequency = 1000, UpperFrequency = 4000,
                    PointsPerOctave = PointsPerOctave.Fr_3, SweepDirection = SweepDirection.LowToHigh,
                    AbsoluteDpAmplitude = -99, SNRatio = -99, SNRatioStdDev = -99,
                    PercentPassedAllFrequencies = -99, PercentPassedEachOctave = -99,
                };
                Assert.AreEqual(0, device.StartDpGramMeasurement(setup, false));
                Assert.IsTrue(ended.WaitOne(60000), "measurement did not end");
                measured = device.GetDpCurve();
            }

            var container = new CurveContainer<DpCurve>();
            container[0] = measured;
            var actionData = new ActionData(new ActionId(DataType.DPGram_L), DateTime.Now, 200, 2, 9658, 0, DateTime.Now, "");
            var plugin = new PluginAdapter();
            NoahAction noah = plugin.ToNoah(new BriteMex.Plugin.Action(actionData, container));
            IAction back = plugin.FromNoah(noah);

            DpCurve read = ((CurveContainer<DpCurve>)back.MeasurementData)[0];
            Assert.AreEqual(measured.DpPoints.Count, read.DpPoints.Count);
            Assert.AreEqual(PointsPerOctave.Fr_3, ((DpGramMeasurementSetup)read.MeasurementSetup).PointsPerOctave);
            Assert.AreEqual(measured.DpPoints[2].F2, read.DpPoints[2].F2, 1);
            Assert.AreEqual(measured.DpPoints[2][DpType.Dp1].Dp, read.DpPoints[2][DpType.Dp1].Dp, 0.1);
        }

        /// <summary>
        /// Job: a DP-I/O test on the simulated device; at one F2 it steps the levels upward
        /// (L1 40..70, L2 30..60 in 10 dB steps), one point per level pair.
        /// </summary>
        [Test]
        public void DpIoOnTheTestDeviceMeasuresOnePointPerLevelPair()
        {
            using (var device = new UsbLiteDeviceControl(new UsbLiteDeviceHandler()))
            {
                var ended = new ManualResetEvent(false);
                device.MeasurementEnded += (s, e) => ended.Set();
                Assert.IsTrue(WaitFor(() => device.DeviceState == DeviceState.Idle, 20000), "device state " + device.DeviceState);

                var setup = new DpIoMeasurementSetup
                {
                    F2F1Ratio = 1.22, Blocks = 1, SweepsPerBlock = 4, Sweeps = 4, TestFrequency = 2000,
                    L1Minimum = 40, L1Maximum = 70, L1Step = 10, L2Minimum = 30, L2Maximum = 60, L2Step = 10,
                    SweepDirection = SweepDirection.LowToHigh, AbsoluteDpAmplitude = -99, SNRatio = -99, SNRatioStdDev = -99,
                };
                Assert.AreEqual(0, device.StartDpIoMeasurement(setup, false));
                Assert.IsTrue(ended.WaitOne(60000), "measurement did not end");

                var points = device.GetDpCurve().DpPoints;
                Assert.AreEqual(4, points.Count);
                Assert.AreEqual(2000, points[0].F2, 1);
            }
        }

        /// <summary>
        /// Job: a TE (transient-evoked OAE) test on the simulated device, refreshed at the
        /// configuration's default rate (2 per second); it counts the accepted sweeps up to the
        /// setup's number, reports the five bands from 1 to 4 kHz and the overall strength, and ends
        /// Completed.
        /// </summary>
        [Test]
        public void TeOnTheTestDeviceAveragesTheSweepsAndReportsTheBands()
        {
            using (var device = new UsbLiteDeviceControl(new UsbLiteDeviceHandler()))
            {
                var ended = new ManualResetEvent(false);
                MeasurementStatus? status = null;
                device.MeasurementEnded += (s, e) => { status = e.Value; ended.Set(); };
                Assert.IsTrue(WaitFor(() => device.DeviceState == DeviceState.Idle, 20000), "device state " + device.DeviceState);

                var setup = new TeMeasurementSetup
                {
                    NoOfAcceptedSweeps = 40, StimulusLevel = 80, SweepRate = 20.0, StimulusDuration = 80,
                    ArtifactRejectLevel = 40.0, NonLinearStimulus = true,
                    MeasurementRefreshRate = new OaeMeasurementOptions().MeasurementRefreshRate,
                };
                Assert.AreEqual(0, device.StartTeMeasurement(setup, false));
                Assert.IsTrue(ended.WaitOne(30000), "measurement did not end");

                TeSeOaeData data = device.GetTeSeData();
                Assert.AreEqual(MeasurementStatus.Completed, status);
                Assert.AreEqual(40, data.AcceptedSweeps);
                Assert.AreEqual(1000, data.Statistics[TeSeBand.f1kHz].Frequency, 100);
                Assert.AreEqual(4000, data.Statistics[TeSeBand.f4kHz].Frequency, 400);
                // The overall emission strength is the energy of the signal spectrum over the
                // overall range, 500 to 5500 Hz.
                double energy = 0;
                for (int i = (int)(500 / data.FrequencyResolution); i < (int)(5500 / data.FrequencyResolution); i++)
                    energy += Math.Pow(10, data.SignalSpectrum[i] / 10);
                Assert.AreEqual(10 * Math.Log10(energy), data.Statistics[TeSeBand.Overall].EmissionStrength, 1e-6);
            }
        }

        /// <summary>
        /// Job: the OAE plug-in (469) writes a TE test measured on the simulated device to its Noah
        /// session and reads it back; its own session keeps its title and band statistics.
        /// </summary>
        [Test]
        public void TeOnTheTestDeviceGoesToNoahAndBackThroughThePlugin()
        {
            TeSeOaeData measured;
            using (var device = new UsbLiteDeviceControl(new UsbLiteDeviceHandler()))
            {
                var ended = new ManualResetEvent(false);
                device.MeasurementEnded += (s, e) => ended.Set();
                Assert.IsTrue(WaitFor(() => device.DeviceState == DeviceState.Idle, 20000), "device state " + device.DeviceState);
                var setup = new TeMeasurementSetup
                {
                    NoOfAcceptedSweeps = 40, StimulusLevel = 80, SweepRate = 20.0, StimulusDuration = 80,
                    ArtifactRejectLevel = 40.0, NonLinearStimulus = true,
                    MeasurementRefreshRate = new OaeMeasurementOptions().MeasurementRefreshRate,
                };
                Assert.AreEqual(0, device.StartTeMeasurement(setup, false));
                Assert.IsTrue(ended.WaitOne(30000), "measurement did not end");
                measured = device.GetTeSeData();
            }
            measured.MeasurementSetup.Title = "TE 1";

            var container = new CurveContainer<TeSeOaeData>();
            container[0] = measured;
            var actionData = new ActionData(new ActionId(DataType.TEOAE_L), DateTime.Now, 200, 2, 9658, 0, DateTime.Now, "");
            var plugin = new PluginAdapter();
            NoahAction noah = plugin.ToNoah(new BriteMex.Plugin.Action(actionData, container));
            TeSeOaeData read = ((CurveContainer<TeSeOaeData>)plugin.FromNoah(noah).MeasurementData)[0];

            Assert.AreEqual("TE 1", read.MeasurementSetup.Title);
            Assert.AreEqual(measured.Statistics[TeSeBand.f2kHz].SNRatio, read.Statistics[TeSeBand.f2kHz].SNRatio, 0.1);
        }

        /// <summary>
        /// Job: an SE (spontaneous OAE) test on the simulated device; it ends Completed and is
        /// reported as SOAE data.
        /// </summary>
        [Test]
        public void SeOnTheTestDeviceEndsAsSoaeData()
        {
            using (var device = new UsbLiteDeviceControl(new UsbLiteDeviceHandler()))
            {
                var ended = new ManualResetEvent(false);
                MeasurementStatus? status = null;
                OaeDataType? dataType = null;
                device.MeasurementEnded += (s, e) => { status = e.Value; dataType = e.Value1; ended.Set(); };
                Assert.IsTrue(WaitFor(() => device.DeviceState == DeviceState.Idle, 20000), "device state " + device.DeviceState);

                var setup = new SeMeasurementSetup
                {
                    NoOfAcceptedSweeps = 40, StimulusLevel = 80, SweepRate = 20.0, StimulusDuration = 80,
                    ArtifactRejectLevel = 40.0, MeasurementMode = SpontaneousMeasurementMode.Async,
                    MeasurementRefreshRate = new OaeMeasurementOptions().MeasurementRefreshRate,
                };
                Assert.AreEqual(0, device.StartSeMeasurement(setup, false));
                Assert.IsTrue(ended.WaitOne(30000), "measurement did not end");

                Assert.AreEqual(MeasurementStatus.Completed, status);
                Assert.AreEqual(OaeDataType.SOAE, dataType);
                Assert.AreEqual(40, device.GetTeSeData().AcceptedSweeps);
            }
        }

        /// <summary>
        /// Job: a slow TE (one sweep a second) on the simulated device; the live data shown before
        /// the first accepted sweep holds numbers, not NaN.
        /// </summary>
        [Test]
        public void TeOnTheTestDeviceShowsNumbersBeforeTheFirstSweep()
        {
            using (var device = new UsbLiteDeviceControl(new UsbLiteDeviceHandler()))
            {
                var ended = new ManualResetEvent(false);
                device.MeasurementEnded += (s, e) => ended.Set();
                int updatesBeforeFirstSweep = 0, updatesWithNaN = 0;
                device.LiveTeSeDataChanged += (s, e) =>
                {
                    if (e.Value.AcceptedSweeps != 0)
                        return;
                    updatesBeforeFirstSweep++;
                    if (e.Value.SignalSpectrum.Any(double.IsNaN) || e.Value.NoiseSpectrum.Any(double.IsNaN))
                        updatesWithNaN++;
                };
                Assert.IsTrue(WaitFor(() => device.DeviceState == DeviceState.Idle, 20000), "device state " + device.DeviceState);

                var setup = new TeMeasurementSetup
                {
                    NoOfAcceptedSweeps = 2, StimulusLevel = 80, SweepRate = 1.0, StimulusDuration = 80,
                    ArtifactRejectLevel = 40.0, NonLinearStimulus = true,
                    MeasurementRefreshRate = new OaeMeasurementOptions().MeasurementRefreshRate,
                };
                Assert.AreEqual(0, device.StartTeMeasurement(setup, false));
                Assert.IsTrue(ended.WaitOne(30000), "measurement did not end");

                Assert.Greater(updatesBeforeFirstSweep, 0);
                Assert.AreEqual(0, updatesWithNaN);
            }
        }

        /// <summary>
        /// Job: the SOAE peak search (461 MathUtil) over the whole spectrum, from 0 Hz up to a
        /// frequency a few bins below its end; it finds both peaks.
        /// </summary>
        [Test]
        public void SoaePeaksAreFoundFrom0HzToTheSpectrumEnd()
        {
            var data = new TeSeOaeData();
            for (int i = 0; i < data.NoiseSpectrum.Length; i++)
                data.NoiseSpectrum[i] = -20;
            data.SignalSpectrum[40] = 20;
            data.SignalSpectrum[200] = 20;

            CollectionAssert.AreEqual(new[] { 40, 200 }, MathUtil.CalculateSOAEPeaks(data, 6, 0, 9700));
        }

        /// <summary>
        /// Job: a DP point analysed for the Zodiac OAE device (465 ResponseAnalyzer); the bin given
        /// for the 2F1-F2 product marks that product in the point's spectrum.
        /// </summary>
        [Test]
        public void ZodiacDpSubPointBinMarksTheDpInThePointSpectrum()
        {
            const double resolution = 10, f1 = 1640, f2 = 2000;
            const int binOffset = 100;
            double[] fft = Enumerable.Repeat(1e-6, 1000).ToArray();
            fft[128] = 1e-2;

            FrequencySpectrum spectrum = ResponseAnalyzer.GetFrequencySpectrum(fft, resolution, binOffset, 300);
            var dp = ResponseAnalyzer.DpSubPoints(fft, resolution, fft, resolution, binOffset, f1, f2).Single(p => p.Freq == 2 * f1 - f2);

            Assert.AreEqual(spectrum.Amplitudes.Max(), spectrum.Amplitudes[dp.Bin]);
        }

        /// <summary>
        /// Job: a spectrum recording on the Zodiac OAE device (465 SpectrumProcessor, with the
        /// uncalibrated probe data the device starts with); each processed frame's response
        /// carries the time since the recording started, in seconds.
        /// </summary>
        [Test]
        public void ZodiacSpectrumResponseGivesItsTimeInSeconds()
        {
            SpectrumResponse response = null;
            var probecal = new ProbeCalibrator(new ProbeCalibrationData(true), 3.014, 3.014, 0.2142);
            var processor = new SpectrumProcessor(24000, 64, probecal, r => response = r, 1, null, 2);
            processor.Timer.Start();
            Thread.Sleep(200);
            processor.ProcessFrame(new double[64]);

            Assert.That(response.Time_s, Is.InRange(0.2, 10.0));
        }

        /// <summary>
        /// Job: the OAE clipboard copies (466, 471) write the measurement's mode and sweep direction
        /// through the 461 enum converters, which read their texts from the OAE enum resources.
        /// </summary>
        [Test]
        public void TheClipboardsModeAndSweepTextsComeFromTheOaeEnumTexts()
        {
            Assert.AreEqual("Non-Linear", NorsaVel.BinarySerializer.EnumTypeConverter.ConvertToString(MeasurementMode.NonLinear));
            Assert.AreEqual("Low to High", NorsaVel.BinarySerializer.EnumTypeConverter.ConvertToString(SweepDirection.LowToHigh));
        }

        /// <summary>
        /// Job: the OAE configuration as the options dialog builds it; a new configuration holds the
        /// six DP-gram buttons with the options' defaults (65/55 dB, 65 % per octave).
        /// </summary>
        [Test]
        public void NewConfigurationHoldsTheDefaultDpGramButtons()
        {
            var configuration = new OaeConfiguration(null, null, null);
            DpOaeButtonCollection buttons = configuration.DpOaeMeasurementOptions.DpOaeButtonCollection;
            Assert.AreEqual(6, buttons.Count);
            DpOaeButtonConfig first = buttons[0];
            Assert.AreEqual(65, first.L1);
            Assert.AreEqual(55, first.L2);
            Assert.AreEqual(65, first.AcceptanceCriteriaOverall.PercentPassedEachOctave);
        }

        private static bool WaitFor(Func<bool> condition, int milliseconds)
        {
            var until = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (DateTime.Now > until)
                    return false;
                Thread.Sleep(50);
            }
            return true;
        }
    }
}
