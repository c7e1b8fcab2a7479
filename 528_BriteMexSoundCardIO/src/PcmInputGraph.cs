using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using BriteMex.SoundUtility;
using MSVidCtlLib;

namespace BriteMex.SoundCardIO
{
    /// <summary>
    /// Records both channels of a sound card's input: the card's capture filter connected to the
    /// PCM input filter, whose sample blocks go to the Analyzer.
    /// </summary>
    public class PcmInputGraph : BaseGraphSync
    {
        private readonly IBaseFilter captureFilter;
        private readonly IGNOPcmInputFilter pcmInput;
        // Held here: the native filter keeps only a function pointer to it.
        private readonly PcmInputBufferCallback bufferCallback;
        private int samplerate;

        /// <param name="captureDevice">The sound card to record from.</param>
        /// <param name="samplerate">The requested sample rate; Samplerate gives the one in use.</param>
        /// <param name="timeWindowLength">Samples per spectrum.</param>
        /// <param name="timeWindowType">The window applied before each FFT.</param>
        /// <param name="samplesPerSpectrum">Samples between two spectra, e.g. 2400 at 48 kHz is 20 spectra a second.</param>
        [CLSCompliant(false)]
        public PcmInputGraph(DSDevice captureDevice, int samplerate, int timeWindowLength, DspLib.TimeWindowType timeWindowType, int samplesPerSpectrum)
            : base(CreateGraphBuilder(), null, null)
        {
            DSDevice capturer = GetCapturer(captureDevice);
            if (capturer == null)
                throw new NoHardwareException(captureDevice.FriendlyName);
            captureFilter = CreateAndAddFilter(graphBuilder, capturer);
            IBaseFilter filter = CreateAndAddFilter(graphBuilder, FilterGuids.GNOPCMInputFilter, "GNO PCM Input");
            pcmInput = (IGNOPcmInputFilter)filter;
            Check(pcmInput.RequestSamplerate(samplerate));
            Check(pcmInput.RequestBufferSize(samplesPerSpectrum));
            ConnectFilters(captureFilter, 0, filter, 0, true);
            int actualRate;
            Check(pcmInput.GetSamplerate(out actualRate));
            this.samplerate = actualRate > 0 ? actualRate : samplerate;

            Analyzer = new PcmInputAnalyzer(this.samplerate, timeWindowLength, timeWindowType, samplesPerSpectrum);
            bufferCallback = Analyzer.AddSamples;
            Check(pcmInput.SetBufferCallback(bufferCallback));
        }

        public PcmInputAnalyzer Analyzer { get; private set; }

        public int Samplerate
        {
            get { return samplerate; }
        }

        public override void Dispose()
        {
            if (pcmInput != null)
                pcmInput.ClearBufferCallback();
            Analyzer.CloseRecInputFile();
            base.Dispose();
            SafeRelease(captureFilter);
        }

        private static void Check(int hresult)
        {
            Marshal.ThrowExceptionForHR(hresult);
        }
    }

    /// <summary>
    /// Turns the recorded sample blocks into spectra: every SamplesPerSpectrum samples the last
    /// TimeWindowLengthSamples samples of each channel are windowed and transformed, scaled by the
    /// calibration and handed to FftEvent.
    /// </summary>
    public class PcmInputAnalyzer
    {
        private readonly int samplerate;
        private readonly int fftLength;
        private readonly int samplesPerSpectrum;
        private readonly DspLib.ITimeWindow window;
        private readonly double[] ch1History;
        private readonly double[] ch2History;
        private readonly object sync = new object();
        private int historyCount;
        private int samplesSinceSpectrum;
        private int ignored;
        private Func<double, Tuple<double, double>> calibration;

        /// <summary>
        /// Full scale of a sample; a block reaching ClipLevel of it is flagged as clipped.
        /// </summary>
        public const double ClipLevel = 0.99;

        public PcmInputAnalyzer(int samplerate, int timeWindowLength, DspLib.TimeWindowType timeWindowType, int samplesPerSpectrum)
        {
            this.samplerate = samplerate;
            this.samplesPerSpectrum = samplesPerSpectrum;
            TimeWindowLengthSamples = timeWindowLength;
            // The FFT needs a power of two: the window is zero-padded up to the next one.
            fftLength = DspLib.Pow2(DspLib.Log2IntCeil(timeWindowLength));
            window = DspLib.ConstructTimeWindow(timeWindowType, timeWindowLength);
            ch1History = new double[timeWindowLength];
            ch2History = new double[timeWindowLength];
            PcmDataQueue = new ConcurrentQueue<Tuple<double, double>>();
        }

        /// <summary>
        /// One spectrum of both channels.
        /// </summary>
        public event Action<FftData> FftEvent;

        public int TimeWindowLengthSamples { get; private set; }

        public double SpectraPerSec
        {
            get { return (double)samplerate / samplesPerSpectrum; }
        }

        /// <summary>
        /// Samples dropped at the start, e.g. the DC transient of a sound card.
        /// </summary>
        public int NumberOfSamplesToIgnore { get; set; }

        /// <summary>
        /// While true every recorded sample pair is also put into PcmDataQueue.
        /// </summary>
        public bool PcmRecordActive { get; set; }

        public ConcurrentQueue<Tuple<double, double>> PcmDataQueue { get; private set; }

        /// <summary>
        /// The calibration in dB of channel 1 and 2 at a frequency, added to each spectrum line;
        /// null for none.
        /// </summary>
        public void SetCalibration(Func<double, Tuple<double, double>> calibration)
        {
            this.calibration = calibration;
        }

        /// <summary>
        /// Also writes the recorded samples of both channels to this wave file (16 bits) until the graph is disposed.
        /// </summary>
        public void OpenRecInputFile(string fileName)
        {
            lock (sync)
            {
                recFile = new WAVFile();
                recFile.Create(fileName, true, samplerate, 16, true);
            }
        }

        internal void CloseRecInputFile()
        {
            lock (sync)
            {
                if (recFile != null)
                    recFile.Close();
                recFile = null;
            }
        }

        private WAVFile recFile;

        private static short To16Bit(float sample)
        {
            return (short)(Math.Max(-1f, Math.Min(1f, sample)) * 32767);
        }

        /// <summary>
        /// Drops the samples collected so far and the queued ones.
        /// </summary>
        public void ClearBuffer()
        {
            lock (sync)
            {
                historyCount = 0;
                samplesSinceSpectrum = 0;
                Tuple<double, double> item;
                while (PcmDataQueue.TryDequeue(out item)) { }
            }
        }

        /// <summary>
        /// A block of samples of both channels, as the PCM input filter delivers them.
        /// </summary>
        public void AddSamples(float[] ch1, float[] ch2, int size)
        {
            lock (sync)
            {
                int start = 0;
                if (ignored < NumberOfSamplesToIgnore)
                {
                    start = Math.Min(size, NumberOfSamplesToIgnore - ignored);
                    ignored += start;
                }
                double max1 = 0, max2 = 0;
                for (int i = start; i < size; i++)
                {
                    Push(ch1History, ch1[i]);
                    Push(ch2History, ch2[i]);
                    if (historyCount < TimeWindowLengthSamples)
                        historyCount++;
                    max1 = Math.Max(max1, Math.Abs(ch1[i]));
                    max2 = Math.Max(max2, Math.Abs(ch2[i]));
                    if (PcmRecordActive)
                        PcmDataQueue.Enqueue(new Tuple<double, double>(ch1[i], ch2[i]));
                    if (recFile != null)
                    {
                        recFile.AddSample_16bit(To16Bit(ch1[i]));
                        recFile.AddSample_16bit(To16Bit(ch2[i]));
                    }
                    samplesSinceSpectrum++;
                    if (samplesSinceSpectrum >= samplesPerSpectrum && historyCount == TimeWindowLengthSamples)
                    {
                        samplesSinceSpectrum = 0;
                        SendSpectrum(max1, max2);
                        max1 = max2 = 0;
                    }
                }
            }
        }

        private static void Push(double[] history, double sample)
        {
            Array.Copy(history, 1, history, 0, history.Length - 1);
            history[history.Length - 1] = sample;
        }

        private void SendSpectrum(double max1, double max2)
        {
            Action<FftData> fftEvent = FftEvent;
            if (fftEvent == null)
                return;
            double[] ch1Fft = Transform(ch1History);
            double[] ch2Fft = Transform(ch2History);
            double resolution = (double)samplerate / fftLength;
            Func<double, Tuple<double, double>> cal = calibration;
            if (cal != null)
                for (int n = 0; n < ch1Fft.Length; n++)
                {
                    Tuple<double, double> dB = cal(n * resolution);
                    ch1Fft[n] *= DspLib.dBToAbs(dB.Item1);
                    ch2Fft[n] *= DspLib.dBToAbs(dB.Item2);
                }
            fftEvent(new FftData
            {
                Ch1Fft = ch1Fft,
                Ch2Fft = ch2Fft,
                FrequencyResolution = resolution,
                NumberOfWindowSamples = TimeWindowLengthSamples,
                MaxPcmAmplitudeCh1 = max1,
                MaxPcmAmplitudeCh2 = max2,
                ClipWarningCh1 = max1 >= ClipLevel,
                ClipWarningCh2 = max2 >= ClipLevel
            });
        }

        private double[] Transform(double[] history)
        {
            double[] data = new double[fftLength];
            for (int i = 0; i < history.Length; i++)
                data[i] = window != null ? history[i] * window.Amplitude(i) : history[i];
            double[] freq = new double[fftLength / 2 + 1];
            DspLib.FFTPow2TimeToAbsFreq(data, freq, null);
            return freq;
        }
    }
}
