/*
 * Runs one measurement stream at a time on a connected ZodiacOaeDevice: two speaker outputs and
 * one microphone input. Each Start* method builds a stream processor, converts its target levels
 * to dBFS through the probe calibrator and hands it to Play. Play stops any running stream and
 * splits each channel level into a firmware gain and a sample damping. It then uploads one
 * interleaved 16-bit play period, starts a background ProcessFrames thread and sends the streaming
 * command. OnMicPresData drops the initial latency samples and queues the rest, and ProcessFrames
 * cuts the queue into whole periods for the processor under a lock. Stop ends device streaming,
 * clears the processor and wakes the worker, and the shared _state field gates both loops.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using NorsaVel.Devices.ZodiacRaw;
using NorsaVel.NumLib;
using NorsaVel.NumLib.FFT;
using NorsaVel.SignalProcessing.Signals;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Calibration;
using BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Commands;
using BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Processors;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice
{
    #region Streaming Control

    /// <summary>
    /// Holds at most one active IStreamProcessor in _processor, and every Start* call goes through
    /// Play, which replaces whatever measurement was running.
    /// </summary>
    public class StreamingControl
    {
        #region State management

        /// <summary>
        /// Initialize sets Idle and Play sets Playing. Stop passes through Stopping to Idle, or to
        /// Error if the device does not acknowledge. A ProcessFrames exception ends in Error, and
        /// Disconnected() sets Disconnected.
        /// </summary>
        public enum State
        {
            Disconnected,
            Playing,
            Stopping,
            Idle,
            Error
        }

        #endregion State management

        #region Fields and Constructors

        #region combined playback and recordings

        // zodia latency in samples when stopping playback and recordings
        private const int ZodiaLatency_n = 2197;

        /// <summary>
        /// Subtracted from the skip count in Play when subtractFilterLatency is true, which only
        /// StartLogSweep requests.
        /// </summary>
        public const int ZodiaLatencyFilter_n = 10;

        // sampling frequency of in and output streams
        public const double Samplerate = 24e3;

        // signals written to output stream
        private MemorySignal _signal1;
        private MemorySignal _signal2;

        // bytes sent to output stream at last period start
        private byte[] _bytesAlreadySent;

        // number of samples skipped in record process
        private int _skipped_n;

        /// <summary>
        /// Recomputed on every Play call, and OnMicPresData compares _skipped_n against it.
        /// </summary>
        private int _latencySamplesToSkip_n = ZodiaLatency_n; // At least, but adjusted in Play

        /// <summary>
        /// Guards _processor between the worker's ProcessFrame calls and Stop's clearing, so no
        /// frame is processed after Stop has dropped the processor.
        /// </summary>
        private readonly object _processorMutex = new object();

        /// <summary>
        /// Written from the caller's thread and the worker thread without a lock; ProcessFrames and
        /// OnMicPresData both read it to decide whether to continue.
        /// </summary>
        private State _state;

        private IStreamProcessor _processor;

        private readonly ZodiacOaeDevice _dev;

        /// <summary>
        /// Replaced by Initialize; Play and the Start* methods read it for latency, polarity and
        /// dBSPL-to-dBFS conversions.
        /// </summary>
        private ProbeCalibrator _probecal;

        // data pool from OnMicPresData
        private ConcurrentQueue<float> _pcm;
        /// <summary>
        /// Auto-reset event set once per microphone packet and by Stop; each Set releases one
        /// WaitOne in ProcessFrames. Play recreates it together with _pcm.
        /// </summary>
        private AutoResetEvent _pcmSignal;

        // number of samples chunks to be sent for processing
        private int _period_n;

        #endregion combined playback and recordings

        #region constructor

        /// <summary>
        /// Starts with a default calibrator from ProbeCalibrationData(true), so Probecalibrator has
        /// a value before Initialize supplies real calibration data.
        /// </summary>
        public StreamingControl(ZodiacOaeDevice dev)
        {
            _dev = dev;
            _probecal = new ProbeCalibrator(new ProbeCalibrationData(true), 
                3.014,
                3.014, 0.2142);
            Logging.Instance.WriteVerbose("StreamingControl Constructed");
        }
        #endregion constructor

        #endregion Fields and Constructors

        #region Public Properties and methods

        /// <summary>
        /// Only Playing counts; Stopping, Idle, Error and Disconnected all report false.
        /// </summary>
        public bool IsRunning
        {
            get { return _state == State.Playing; }
        }

        public ProbeCalibrator Probecalibrator { get { return _probecal; } }

        #endregion Public Properties and methods

        #region Streaming Handling

        /// <summary>
        /// _skipped_n persists across packets, so the latency skip can span several of them. With a
        /// skip count of 2297 and 1000-sample packets, the first two packets are dropped whole,
        /// along with the first 297 samples of the third.
        /// </summary>
        internal void OnMicPresData(MicPresData data)
        {
            if (_state != State.Playing)
                return;

            foreach (float v in data.Mic)
            {
                // skipping Zodia delay initial samples
                if (_skipped_n < _latencySamplesToSkip_n)
                {
                    _skipped_n++;
                    continue;
                }

                // The sign is flipped here when the calibration marks the microphone phase as
                // inverted, so processors receive corrected polarity.
                _pcm.Enqueue(_probecal.MicPhaseInvert ? -v : v);
            }
            // Set once per packet, even when every sample was skipped; the worker rechecks the
            // queue count before taking anything.
            _pcmSignal.Set();
        }

        // normally run in its own thread
        private void ProcessFrames()
        {
            try
            {
                Logging.Instance.WriteVerbose("ProcessFrames started");
                while (_state == State.Playing)
                {
                    // Blocks until a packet arrives or Stop sets the event; after Stop's Set the
                    // loop rereads _state and exits.
                    _pcmSignal.WaitOne();

                    // Reset per wake-up, not per period, so when several periods are drained in
                    // one pass the logged maximum covers all of them so far.
                    double pref = 0.0 ;

                    // Drains as many whole periods as the queue holds; a partial period stays
                    // queued until later packets complete it.
                    lock (_processorMutex)
                        while (_state == State.Playing && _processor != null && _pcm.Count >= _period_n)
                        {
                            // compose next period to be processed
                            double[] d = new double[_period_n];
                            for (int i = 0; i < _period_n; i++)
                            {
                                float v;
                                // A failed dequeue after the Count check throws, which ends the
                                // stream through the catch block.
                                if(!_pcm.TryDequeue(out v)) throw new Exception("Could not dequeue pcm");
                                d[i] = v;
                                if (Math.Abs(v) > pref) pref = Math.Abs(v) ;
                            }
              
                            // Process this data
                            if(pref < 0.99999)
                                Logging.Instance.WriteVerbose("Process frame max [dBFS] = " + Functions.AmpTo_dB(pref, -1e100));
                            else
                                Logging.Instance.WriteWarning("Process frame max [dBFS] = " + Functions.AmpTo_dB(pref, -1e100));
                            // Runs under the lock, so Stop waits for the current frame to finish
                            // before clearing the processor.
                            _processor.ProcessFrame(d);
                        }
                }
            }
            catch (Exception e)
            {
                Logging.Instance.SendException(e, "ProcessFrames Exception");
                // Stop only acts while Playing, so the device is told to stop streaming before the
                // state is forced to Error.
                Stop();
                _state = State.Error;
            }

            Logging.Instance.WriteVerbose("ProcessFrames ended");
        }

        #endregion Streaming Handling

        #region Start/Stop

        // -------- Live streaming stuff ------------

        public void Disconnected()
        {
            // Only changes the state; no device command is sent and the worker thread is not
            // signalled.
            _state = State.Disconnected;
        }

        public void Initialize(ProbeCalibrationData data)
        {
            // Clearing the cache forces the next SetSignals call to upload, even when the signal
            // bytes are unchanged.
            _bytesAlreadySent = null;

            // Throws before replacing the calibrator or the state when the device is not
            // connected.
            if (!_dev.IsConnected)
                throw new Exception("StreamingControl cannot initialize: Not connected");

            _probecal = new ProbeCalibrator(data, 3.014,
                                                  3.014,
                                                  0.2142);

            _state = State.Idle;
        }

        /// <summary>
        /// Sending stimuli to both channels [16 bit resolution]
        /// and then start recording with sampling frequency 24kHz
        /// </summary>
        private void SetSignals(MemorySignal signal1, MemorySignal signal2, double damping1, double damping2, bool invert1,
                                bool invert2, int periodPlay_n)
        {
            _signal1 = signal1;
            _signal2 = signal2;

            // Channels are interleaved sample by sample, so both signals must have equal lengths.
            if (signal1.Memory.Length != signal2.Memory.Length)
                throw new ArgumentException("Signals does not have same length");

            // Four bytes per output sample, one 16-bit value per channel; for example,
            // periodPlay_n 19664 gives a 78656-byte buffer.
            byte[] totalBuffer = new byte[periodPlay_n * 2 * 2];
            short invert_multiplier1 = (short) (invert1 ? -1 : 1);
            short invert_multiplier2 = (short) (invert2 ? -1 : 1);
            // Indexing with i % len repeats the signal when the play period is a doubled multiple
            // of it, which is what Play produces for periods that are not multiples of 16.
            int len = signal1.Memory.Length;
            //------ damping to the Zodia OAE spec range of 16 bit
            for (int i = 0; i < periodPlay_n; i++)
            {
                // Clip runs after damping, so levels above 0 dBFS saturate at full scale, and the
                // clipped range keeps the product inside short. Convert.ToInt16 rounds to nearest,
                // so 0.25 × 32767 = 8191.75 becomes 8192.
                byte[] convertedData1 = BitConverter.GetBytes(Convert.ToInt16(Clip(signal1.Memory[i % len] * damping1) * 32767.0 * invert_multiplier1));
                byte[] convertedData2 = BitConverter.GetBytes(Convert.ToInt16(Clip(signal2.Memory[i % len] * damping2) * 32767.0 * invert_multiplier2));

                // Per-sample layout is channel 1 low then high byte, followed by channel 2, in
                // BitConverter's machine byte order.
                int j = 4 * i;
                totalBuffer[j] = convertedData1[0];
                totalBuffer[j + 1] = convertedData1[1];
                totalBuffer[j + 2] = convertedData2[0];
                totalBuffer[j + 3] = convertedData2[1];
            }

            // Ongoing recordings with exactly the same bytes as previously
            if (!Equals(_bytesAlreadySent, totalBuffer))
                SendBytesToDevice(totalBuffer);
        }

        /// <summary>
        /// Limits a damped sample to the [-1, 1] full-scale range before the 16-bit conversion.
        /// </summary>
        private static double Clip(double v)
        {
            if (v < -1.0) return -1.0;
            if (v > 1.0) return 1.0;
            return v;
        }

        private void SendBytesToDevice(byte[] bytes)
        {
            // send byte data to device
            _dev.DDRUpload("0x0", bytes);
            // Cached so SetSignals can skip the upload when the next buffer is byte-for-byte
            // identical; the Equals call there resolves to the byte[] overload below, not
            // object.Equals.
            _bytesAlreadySent = bytes;
        }

        public void Stop()
        {
            // A no-op from any state other than Playing, including Stopping, which lets Play call
            // it unconditionally.
            if (_state != State.Playing)
            {
                return;
            }
            _state = State.Stopping;

            // The device is told to stop streaming first. If it gives no acknowledgement within
            // the 1000 timeout argument, the state becomes Error and the method returns before the
            // processor block.
            if (_dev.ExecuteTextAck("MICPRESSTREAM 0 1 2 0 127 127 1024 0", 1000, false) == false)
            {
                _state = State.Error;
                return;
            }
            
            // Close down processor [stopping timer as well]
            lock (_processorMutex)
            {
                if (_processor != null)
                {
                    // Stops the timer that Play started, then drops the reference so the worker
                    // loop's null check ends processing.
                    _processor.Timer.Stop();
                    _processor = null;
                }
                _pcmSignal.Set(); // end ProcessFrames loop that requires data in _pcm
            }

            // Set only after the worker has been signalled.
            _state = State.Idle;
        }

        /// <summary>
        /// A processor passed in is reused, and the returned one can be handed back on a later
        /// call. setup is modified: frequencies, dBFS targets and possibly play levels.
        /// </summary>
        public DpOaeProcessor StartDpOae(DpOaeSetup setup, DpMeasurementSetup measSetup, Action<DpOaeResponse> handleData
            , LogSweepResponse probeFitResponse1, LogSweepResponse probeFitResponse2, DpOaeProcessor processor = null)
        {
            double nf = measSetup.NoiseRejectLevel;
            StimulusCorrection sc = measSetup.StimulusCorrection;

            // 24000 / 4916 ≈ 4.882 Hz is the spacing given to AdjustFrequencies, and the same 4916
            // goes to DpOaeProcessor.
            double periodFrequency_Hz = (double) Samplerate/4916;
            setup.AdjustFrequencies(periodFrequency_Hz);

            if (processor == null)
                processor = new DpOaeProcessor(setup, Samplerate, 4916, _probecal, handleData, nf);

            // Recalculate target to digital full scale
            setup.Target1_dBFS = setup.Target1_dBSPL + CalibrationConstants.PureToneCrestFactor_dB + _probecal.Spk1_dBSPL_To_dBFS(setup.F1);
            // Each dBSPL target is raised by the pure-tone crest factor plus the speaker's
            // frequency-dependent dBSPL-to-dBFS offset, the same way for both tones.
            setup.Target2_dBFS = setup.Target2_dBSPL + CalibrationConstants.PureToneCrestFactor_dB + _probecal.Spk2_dBSPL_To_dBFS(setup.F2);

            switch (sc)
            {
                // Plays the calibrator-derived targets directly.
                case StimulusCorrection.None:
                    setup.SetPlay_dBFS(setup.Target1_dBFS, setup.Target2_dBFS);
                    break;
                case StimulusCorrection.ChirpCalculation:
                case StimulusCorrection.ChirpInSitu:

                    // Play levels already set, for example by an in-situ step, are kept, and no
                    // chirp lookup happens.
                    if (setup.HasPlay_dBFS_BeenSet())
                        Logging.Instance.WriteVerbose("StartDpOae using InSitu dBFS");
                    else
                    {
                        Logging.Instance.WriteVerbose("StartDpOae calculation chirp dBFS");
                        // Maps each primary to the nearest bin of its probe-fit response; for
                        // example, F1 = 2000 Hz at 4.8828 Hz resolution gives 409.6, rounded to
                        // bin 410.
                        int i1 = Functions.RoundToInt(setup.F1/probeFitResponse1.FrequencyResolution, MidpointRounding.AwayFromZero);
                        int i2 = Functions.RoundToInt(setup.F2/probeFitResponse2.FrequencyResolution, MidpointRounding.AwayFromZero);

                        // Play level = target dBSPL + crest factor − the measured dBSPL per dBFS
                        // at that bin, so the probe-fit response replaces the calibrator's
                        // conversion.
                        double play1_dBFS = setup.Target1_dBSPL + CalibrationConstants.PureToneCrestFactor_dB - probeFitResponse1.P_dBSPL_per_dBFS[i1];
                        double play2_dBFS = setup.Target2_dBSPL + CalibrationConstants.PureToneCrestFactor_dB - probeFitResponse2.P_dBSPL_per_dBFS[i2];

                        setup.SetPlay_dBFS(play1_dBFS, play2_dBFS);
                    }
                    break;
                default:
                    throw new ArgumentException("StartDpOae unsupported stimulus correction: " + sc);
            }

            Logging.Instance.WriteVerbose("StartDpOae(" + setup + " with NF [dB] = " + nf + ")");
            // Skips 100 extra samples; exactLevel stays false, so levels between -63 and 0 dBFS go
            // entirely to the firmware gain.
            Play(processor, setup.Play1_dBFS, setup.Play2_dBFS, extraSamplesToSkip: 100);
            return processor;
        }

        public void StartLogSweep(bool spk1, int period_n, double level_dB, Action<LogSweepResponse> handleData, int frameavg)
        {
            LogSweepProcessor proc = new LogSweepProcessor(spk1, Samplerate, period_n, _probecal, handleData, frameavg);

            // Uses the processor's own crest factor for the chosen speaker plus the calibrator's
            // chirp offset, and the result is stored on the processor as its output level.
            double play_dBFS = spk1
                                   ? level_dB + proc.CrestFactor1_dB + _probecal.Spk1_dBSPL_To_dBFS(SignalType.Chirp)
                                   : level_dB + proc.CrestFactor2_dB + _probecal.Spk2_dBSPL_To_dBFS(SignalType.Chirp);
            proc.SignalOutput_dBFS = play_dBFS;

            if (spk1)
            {
                Logging.Instance.WriteVerbose("StartLogSweep spk1( " + play_dBFS.ToString("F1") +  " )");
                // The other speaker is muted with double.MinValue, and subtractFilterLatency
                // removes ZodiaLatencyFilter_n from the skip count.
                Play(proc, play_dBFS, double.MinValue, subtractFilterLatency: true);
            }
            else
            {
                Logging.Instance.WriteVerbose("StartLogSweep spk2( " + play_dBFS.ToString("F1") +  " )");
                Play(proc, double.MinValue, play_dBFS, subtractFilterLatency: true);
            }
        }

        internal void SetRejectLevel(double rejectLevel_dB)
        {
            // Has no effect when no processor is set.
            if (_processor != null)
                _processor.RejectLevel_dB = rejectLevel_dB;
        }

        public void StartSOAERecording(SOAESetup tes, Action<SOAEResponse> handleData, double noisefloorLimit_dB)
        {
            // check if period_n is "feasible" and adjust candidate
            int period_n = Functions.RoundToInterval(tes.Period_s * Samplerate, 16, MidpointRounding.AwayFromZero);

            // Written back so the caller sees the period actually used.
            tes.Period_s = period_n/Samplerate;

            SOAEProcessor processor = new SOAEProcessor(Samplerate, period_n, _probecal, handleData, noisefloorLimit_dB);
            Logging.Instance.WriteVerbose("StartSOAERecording period_n = " + period_n);
            // At exactly -63 dBFS, SplitSignalDamping pins the firmware at -63 with damping
            // dBToAmp(0).
            Play(processor, -63.0, -63.0);
        }

        public void StartTeOaeClick(TeOaeClickSetup tes, Action<TeOaeClickResponse> handleData, double noisefloorLimit_dB)
        {
            // Example: Period_s 0.02 gives 4 × 0.02 × 24000 / 16 = 120. The next prime, 127, times
            // 16 gives 2032 samples, about 0.0847 s, so the period comes out as a multiple of 16
            // and Play needs no doubling.
            int p = PrimeUtil.FirstPrimeAbove(4d*tes.Period_s*Samplerate/16.0)*16;
            tes.Period_s = p/Samplerate;

            TeOaeClickProcessor processor = new TeOaeClickProcessor(tes.ClickLength_s, Samplerate, p,tes.Polarity, _probecal, handleData,
                                                                    noisefloorLimit_dB);

            // The click level in peSPL uses the calibrator's click offset, with no crest factor
            // added, unlike the pure-tone paths.
            double dbfs = tes.Level_dB_peSPL + _probecal.Spk1_dBSPL_To_dBFS(SignalType.Click);

            Logging.Instance.WriteVerbose("StartTeOaeClick [dBFS]: " + dbfs.ToString("F0") + " period_n = " + p);
            Play(processor, dbfs, -63.0);
        }

        public void StartTeOaeSingleClick(TeOaeClickSetup tes, Action<TeOaeClickResponse> handleData, double noisefloorLimit_dB)
        {
            int period_n = Functions.RoundToInterval(tes.Period_s * Samplerate, 16, MidpointRounding.AwayFromZero);
            tes.Period_s = period_n/Samplerate;

            TeOaeSingleClickProcessor processor = new TeOaeSingleClickProcessor(tes.ClickLength_s,Samplerate, period_n, tes.Polarity, _probecal, handleData,
                                                                                noisefloorLimit_dB);
            double dbfs = tes.Level_dB_peSPL + _probecal.Spk1_dBSPL_To_dBFS(SignalType.Click);

            Logging.Instance.WriteVerbose("StartTeOaeSingleClick [dBFS]: " + dbfs.ToString("F0"));
            // Channel 2 is muted, and the period is only rounded, not made prime as in
            // StartTeOaeClick.
            Play(processor, dbfs, double.MinValue);
        }

        public double GetClick_Peak_to_PeakEquivalent_Ratio(TeOaeClickSetup tes)
        {
            int period_n = Functions.RoundToInterval(tes.Period_s * Samplerate, 16, MidpointRounding.AwayFromZero);
            tes.Period_s = period_n / Samplerate;

            new TeOaeSingleClickProcessor(tes.ClickLength_s, Samplerate, period_n, tes.Polarity, _probecal, null,
                                          30.0);
            // Returns the fixed 1.6, while still rewriting tes.Period_s to the rounded period.
            return 1.6;
        }
                
        public void StartPuretone(double frequency, double level_dBSPL, bool ch1)
        {
            double samplerateFrequency = Samplerate / 4916;

            // Snaps the frequency onto the 24000 / 4916 ≈ 4.88 Hz spacing; the snapped value is
            // used by the processor and by the calibration lookup.
            frequency = ResponseAnalyzer.ClosestFrequency(frequency, samplerateFrequency);
            SingleToneProcessor processor = new SingleToneProcessor(Samplerate, 4916, frequency, ch1, _probecal);

            double play_dBFS1 = ch1
                                   ? level_dBSPL + CalibrationConstants.PureToneCrestFactor_dB + _probecal.Spk1_dBSPL_To_dBFS(frequency)
                                   : double.MinValue;
            double play_dBFS2 = ch1
                                   ? double.MinValue
                                   : level_dBSPL + CalibrationConstants.PureToneCrestFactor_dB + _probecal.Spk2_dBSPL_To_dBFS(frequency);

            // The positional arguments are 100 extra skipped samples and exactLevel true, so the
            // level is split into 0.5 dB firmware steps plus a small sample damping.
            Play(processor, play_dBFS1, play_dBFS2, 100, true);
        }

        // Splitting dBFS into 16-bit scale and full hard wired decibel gain
        private static void SplitSignalDamping(double dBFS, out double signalDamping, out double fw_dBFS, bool exactLevel)
        {
            // These defaults cover muting: any dBFS below -1000, such as double.MinValue, passes
            // through unchanged with damping 1.
            signalDamping = 1.0;
            fw_dBFS = dBFS;

            if (dBFS < -1e3)
                return;
            // Above 0 dBFS the firmware stays at 0 and the excess becomes a damping factor above
            // 1, which Clip later saturates.
            if (dBFS > 0.0)
            {
                fw_dBFS = 0.0;
                signalDamping = Functions.dBToAmp(dBFS);
                return;
            }
            if (dBFS > -63.0)
            {
                // Without exactLevel, the whole level from -63 to 0 dBFS goes to the firmware
                // gain.
                if (!exactLevel)
                {
                    return;
                }

                // Example: -20.3 gives 2 × -20.3 + 1 = -39.6, rounded to -40, so the firmware gets
                // -20.0 and the damping dBToAmp(-0.3). -20.8 gives -40.6, rounded to -41, so the
                // firmware gets -20.5 and the remainder is again -0.3.
                fw_dBFS = (0.5 * (dBFS * 2.0 + 1.0).RoundToInt(MidpointRounding.AwayFromZero));
                signalDamping = Functions.dBToAmp(dBFS - fw_dBFS);
                return;
            }
            // Below -63 dBFS the firmware is pinned at -63 and the rest is applied to the samples;
            // for example, -70 gives damping dBToAmp(-7).
            fw_dBFS = -63.0;
            signalDamping = Functions.dBToAmp(dBFS - fw_dBFS);
        }

        public void StartSpectrumRecording(double period_s, int nAvg, Action<SpectrumResponse> handleData, TimeWindowType timewindowtype, int micGainStep)
        {
            // check if period_n is "feasible" and adjust candidate
            int period_n = Functions.RoundToInterval(period_s * Samplerate, 16, MidpointRounding.AwayFromZero);
            ITimeWindow tw = TimeWindows.Construct(timewindowtype, period_n, null);
             // Remove incompensated signal loss when using windowing with long integration time
             tw.CorrectForRms = true;

            SpectrumProcessor processor = new SpectrumProcessor(Samplerate, period_n, _probecal, handleData, nAvg, tw, micGainStep);
            Logging.Instance.WriteVerbose("StartSpectrumRecording period_n = " + period_n);
            // Both speakers are muted, and the mic gain step reaches both the processor and the
            // streaming command.
            Play(processor, double.MinValue, double.MinValue, micGainStep: micGainStep);
        }
        
        #endregion Start process

        #region Playback and Recording

        /// <summary>
        /// Returns the result of the streaming command; an oversized play period throws before any
        /// upload.
        /// </summary>
        public bool Play(IStreamProcessor processor, double ch1_dBFS, double ch2_dBFS, int extraSamplesToSkip = 0, bool exactLevel = false, 
                         bool subtractFilterLatency = false, int micGainStep = 2, int recordingChannel = 1)
        {
            // stop processing if already processing
            Stop();

            // start timer, speed measured at first precandidate termination
            processor.Timer.Start();

            // Set before the worker thread starts, so its first pass finds the processor.
            _processor = processor;

            // Remove the Zodia 10 sample latency when using +-3.9 kHz ADC filtering
            _latencySamplesToSkip_n = ZodiaLatency_n + extraSamplesToSkip + _probecal.Data.Latency_n;
            // Example: extraSamplesToSkip 100 with calibration latency 0 gives 2197 + 100 = 2297
            // skipped samples, while a log sweep with latency 0 gives 2197 − 10 = 2187.
            if (subtractFilterLatency) _latencySamplesToSkip_n -= ZodiaLatencyFilter_n;

            double signalDamping1, signalDamping2, fw_dBFS1, fw_dBFS2;
            SplitSignalDamping(ch1_dBFS, out signalDamping1, out fw_dBFS1, exactLevel);
            SplitSignalDamping(ch2_dBFS, out signalDamping2, out fw_dBFS2, exactLevel);

            _period_n = processor.Period_n;

            // Quick solution to non multiple sample issue, can be long 8 ms, for quick solution, play
            // at a two-times period [Maximum it being 24000 samples in Zodia]
            int periodPlay = _period_n;
            // Example: 4916 → 9832 → 19664, the first multiple of 16; any positive period reaches
            // one within four doublings.
            while (periodPlay % 16 != 0)
                periodPlay *= 2;

            // The limit is one second of samples, 24000.
            if (periodPlay > Samplerate)
                throw new ArgumentException(
                    "StreamingControl.Play says: Period to large = " + _period_n + " (" + processor.Period_n + ")");

            SetSignals(processor.Signal1, processor.Signal2, signalDamping1, signalDamping2, _probecal.Data.PolarityInvertSpk1, 
                       _probecal.Data.PolarityInvertSpk2, periodPlay);

            // A fresh queue, event and skip counter are made for each run, before the state
            // becomes Playing, so samples from an earlier run are not carried over.
            _pcm = new ConcurrentQueue<float>();
            _pcmSignal = new AutoResetEvent(false);
            _skipped_n = 0;

            // Running processing in its own thread
            _state = State.Playing;
            // Resets the device's packet numbering before streaming is commanded.
            _dev.ResetMICPRESDNumber();
            // A background thread, so it does not keep the process alive; it runs until _state
            // leaves Playing.
            Thread streamingProcessFramesThread = new Thread(ProcessFrames) {IsBackground = true};
            streamingProcessFramesThread.Name = "StreamingControlProcessFrames";
            streamingProcessFramesThread.Start();

            // Sending out play data
            Logging.Instance.WriteVerbose("Play [dBFS]: "  + To_dBFS_String(ch1_dBFS, signalDamping1, fw_dBFS1) + " and "  + To_dBFS_String(ch2_dBFS, signalDamping2, fw_dBFS2));
            // periodPlay, not _period_n, is sent, matching the length of the uploaded buffer.
            MICPRESSTREAM_Command cmd = new MICPRESSTREAM_Command(true, recordingChannel, true, micGainStep, fw_dBFS1, fw_dBFS2, periodPlay, false);

            return _dev.ExecuteCommand(cmd, true);
        }
        #endregion

        #region Private helper methods

        private static string To_dBFS_String(double dBFS, double signalDamping, double fw_dBFS)
        {
            if (dBFS < -1e3)
                return "Muted";
            // Example: -20.3 split as firmware -20.0 and damping -0.3 dB prints "-20.3 = -0.3 -
            // 20.0".
            return dBFS.ToString("F1") + " = " + Functions.AmpTo_dB(signalDamping, -1e100).ToString("F1") + (fw_dBFS >= 0.0?" + ":" - ") + Math.Abs(fw_dBFS).ToString("F1");
        }

        // Some helper functions for byte arrays comparisons
        private static bool Equals(byte[] a, byte[] b)
        {
            // Two nulls count as equal and one null as different; otherwise lengths and every byte
            // must match. The first call after Initialize compares against null, so it always
            // uploads.
            if (b == null && a == null)
                return true;
            if (b != null && a == null)
                return false;
            if (b == null)
                return false;
            if (a.Length != b.Length)
                return false;
            for (int i = 0; i < a.Length; i++)
                if (a[i] != b[i])
                    return false;
            return true;
        }

        #endregion Private helper methods
    }
    #endregion Streamin Control
}
