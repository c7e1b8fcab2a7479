/*
 * Runs measurements step by step on a System.Timers.Timer: each Start* method installs a new
 * measurement maker, built with this device, and each tick asks it for one more step. The run ends
 * when the maker reports finished, an abort or stop is requested, or the port disconnects.
 * StatusChanged reports Started and then Done, Aborted or Failed, and the internal On* methods
 * raise the public data events. Separately, StartOutput plays a file through an equalizing FIR
 * player, and StartFftSpectra passes FFT results from the first capture soundcard to
 * NewFftSpectrum. Calibration and identity values live either on the port or in static tables
 * shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using BriteMex.Diagnostics;
using BriteMex.SoundCardIO;
using BriteMex.SoundUtility;
using BriteMex.GuiTools;

namespace BriteMex.Drivers.AuricalHit
{
    public class AuricalHitDemoDevice : SharedDeviceBase<AuricalHitDemoPort, DemoPortOptions>, IAuricalHitDevice<DemoPortOptions>
    {
        #region public events...
        /// <summary>
        /// These events start with an empty handler, so the On* methods can raise them without a
        /// null check. The events declared without an initializer are checked for null before they
        /// are raised.
        /// </summary>
        public event Action<FrequencyPoint> NewFrequencyPoint = _ => {};
        public event Action<IEnumerable<FrequencyPoint>> NewFrequencyPoints = _ => { };
        public event Action<InputOutputPoint> NewInputOutputPoint = _ => { };
        public event Action<DistortionPoint> NewDistortionPoint = _ => { };
        public event Action<double> NewBatteryDrainValue;
        public event Action<double> NewAttackValue;
        public event Action<double> NewReleaseValue;
        public event Action<double, double> NewEINValue;
        public event Action<double> NewSweepAvgValue = _ => { };
        #endregion

        /// <summary>
        /// Tick interval in milliseconds for the sweep-style measurements. THD, battery drain and
        /// EIN use 100 ms, and attack/release uses 2000 ms.
        /// </summary>
        const int pauseDuration = 50;

        /// <summary>
        /// The maker of the measurement that is running now. Every Start* method replaces it, and
        /// each timer tick steps it once.
        /// </summary>
        private IMeasurementMaker measurementMaker;
        private PcmInputGraph pcmInputGraph;
        private SignalOutputGraph signalOutputGraph;
        private Timer timer;
        /// <summary>
        /// Guards the timer, measurementDone and the request flags between callers and the timer's
        /// pool-thread callbacks.
        /// </summary>
        private readonly object demoDeviceLock = new object();
        /// <summary>
        /// True while no timer-driven run is active. It starts true so a stray tick does nothing,
        /// startTimer sets it false, and a tick that finishes, aborts or stops the run sets it true
        /// again.
        /// </summary>
        private bool measurementDone = true;
        /// <summary>
        /// abortRequest and stopRequest are only raised by callers and are acted on later, by the
        /// next timer tick or FFT callback. In the timer path, an abort ends the run with Aborted
        /// and a stop ends it with Done.
        /// </summary>
        private bool abortRequest;
        private bool stopRequest;
        private EqFilePlayer eqFilePlayer;

        public AuricalHitDemoDevice()
            : base(new DemoPortOptions(DemoType.Hit1, "AURICAL HIT Demo", 0), true, "NA")
        {
            ValidationMode = false;
            // The context is only captured when constructed on a thread that has one;
            // StartFftSpectra later marshals to it from threads without one, and if none was
            // captured it runs on the calling thread.
            if (System.Threading.SynchronizationContext.Current != null)
                SetSynchronizationContextToCurrent();
        }

        public bool ValidationMode { get; set; }

        #region implementations of public interface........
        public IDeviceOptions Options { get { return base.Options; } }

        public System.Exception FailedException { get; private set; }

        /// <summary>
        /// Gives the analyzer the same pair of values for every frequency.
        /// </summary>
        private Tuple<double, double> micCalibrationCallback(double frequency)
        {
            return new Tuple<double, double>(150, 150);
        }



        /// <summary>
        /// Per-instance values returned by the note, version and agile-number getters. Those
        /// accessors do not look at their microphone argument.
        /// </summary>
        private string note;
        private string productionSwVersion = "1.00";
        private string agileNumber = "1234";



        public event Action<DeviceStatus> StatusChanged;
        private void onStatusFailed(string message)
        {
            onStatusFailed(new System.ApplicationException(message));
        }
        /// <summary>
        /// FailedException is assigned before Failed goes out, so a StatusChanged handler can
        /// already read it.
        /// </summary>
        private void onStatusFailed(System.Exception ex)
        {
            FailedException = ex; 
            sendStatusChanged(DeviceStatus.Failed);
        }

        private void sendStatusChanged(DeviceStatus status)
        {
            if (StatusChanged != null)
                StatusChanged(status);
        }

        #region timer related rubbish...
        /// <summary>
        /// Does nothing when there is no timer. Clearing the field makes the re-enable at the end
        /// of timerTick skip, which is how a finished run stays stopped.
        /// </summary>
        private void stopTimer()
        {
            logVerbose("stopTimer begin");
            if (timer != null)
            {
                lock (demoDeviceLock)
                {
                    timer.Stop();
                    timer.Dispose();
                    timer = null;
                }
            }
            logVerbose("stopTimer end");
        }
        /// <summary>
        /// Replaces any running timer and resets all three flags under the lock, so a new run
        /// starts clean. The nested lock taken in stopTimer is allowed because Monitor locks are
        /// reentrant on the same thread.
        /// </summary>
        private void startTimer(double interval)
        {
            logVerbose("startTimer(" + interval + ") begin");
            lock (demoDeviceLock)
            {
                stopTimer();
                timer = new Timer(interval);
                timer.Elapsed += timerTick;
                measurementDone = false;
                abortRequest = false;
                stopRequest = false;
                timer.Start();
            }
            logVerbose("startTimer(" + interval + ") end");
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on pool threads, and ticks can overlap, so the timer
        /// is disabled for the length of a tick. It is re-enabled only if it still exists at the
        /// end. The checks run in a fixed order: disposed, already done, abort, stop, disconnected,
        /// and only then one measurement step.
        /// </summary>
        private void timerTick(object sender, ElapsedEventArgs e)
        {
            if (timer != null)
                timer.Enabled = false;
            lock (demoDeviceLock)
            {
                if (disposed)
                    return;

                if (measurementDone)
                {
                    logVerbose("timerTick says: Measurement already done");
                    return;
                }

                // Checked before stopRequest, so an abort wins when both flags are set.
                if (abortRequest)
                {
                    stopTimer();
                    sendStatusChanged(DeviceStatus.Aborted);
                    measurementDone = true;
                    logVerbose("timerTick says: Aborting");
                    return;
                }

                if (stopRequest)
                {
                    stopTimer();
                    sendStatusChanged(DeviceStatus.Done);
                    measurementDone = true;
                    logVerbose("timerTick says: Stopped");
                    return;
                    
                }

                // A lost connection ends the run with Failed and a FailedException whose message
                // is Disconnected.
                if (!Connected)
                {
                    stopTimer();
                    onStatusFailed("Disconnected");
                    return;
                }

                // Because the timer is re-enabled only after this step, consecutive steps are
                // spaced by the step's own duration plus the interval.
                measurementMaker.MakeSingleMeasurement();
                if (measurementMaker.IsFinished())
                {
                    logVerbose("freqSweepTimer_Elapsed done now");
                    measurementDone = true;
                    stopTimer();
                    sendStatusChanged(DeviceStatus.Done);
                    return;
                }
            }
            // Skipped when a branch above has already disposed the timer.
            if (timer != null)
                timer.Enabled = true;
        }

        /// <summary>
        /// Starting the timer and sending Started happen under one lock. An early first tick
        /// therefore waits, and it cannot report an end status before Started is sent.
        /// </summary>
        private void StartMeasurements(double interval)
        {
            lock (demoDeviceLock)
            {
                startTimer(interval);
                sendStatusChanged(DeviceStatus.Started);
            }
        }

        internal void OnNewFrequencyPoint(FrequencyPoint fp)
        {
            NewFrequencyPoint(fp);
        }

        internal void OnNewFrequencyPoints(IEnumerable<FrequencyPoint> fps)
        {
            NewFrequencyPoints(fps);
        }

        /// <summary>
        /// Every Start* method follows this pattern: replace measurementMaker, then start the
        /// timer. Calling one while another is running replaces both the maker and the timer.
        /// </summary>
        public void StartFrequencySweep(double startFreq, double stopFreq, double signalLevel,
            HitBoxTransducer transducer, int pointsPerOctave)
        {
            logVerbose("StartFrequencySweep begin");
            measurementMaker = new FrequencySweepMaker(this, startFreq, stopFreq, signalLevel, transducer,
                pointsPerOctave, ValidationMode);
            StartMeasurements(pauseDuration);
            logVerbose("StartFrequencySweep end");
        }

        public void StartBroadbandPinkNoise(double startFreq, double stopFreq, double signalLevel, 
            HitBoxTransducer transducer, int pointsPerOctave, double adaptationTime_sec, double measureTime_sec)
        {
            logVerbose("AuricalHitDemoDevice.StartBroadbandPinkNoise says hello");

            // samples holds the total time in milliseconds. For 2.5 s of adaptation plus 3.25 s of
            // measuring, (2.5 + 3.25) * 1000 = 5750, which gives a 5.75 s TimeSpan.
            int samples = (int)Math.Round((adaptationTime_sec + measureTime_sec) * 1000);
            TimeSpan ts = new TimeSpan(0, 0, 0, 0, samples);
            measurementMaker = new BroadbandFrequencySweepMaker(this, startFreq, stopFreq, signalLevel, transducer,
                pointsPerOctave, ts);
            StartMeasurements(pauseDuration);

            logVerbose("AuricalHitDemoDevice.StartBroadbandPinkNoise says goodbye");
        }

        internal void OnNewInputOutputPoint(InputOutputPoint iop)
        {
            NewInputOutputPoint(iop);
        }

        public void StartInputOutputSweep(double startLevel, double stopLevel, double stepSize, double frequency)
        {
            logVerbose("StartInputOutputSweep begin");
            measurementMaker = new InputOutputSweepMaker(this, startLevel, stopLevel, stepSize, frequency);
            StartMeasurements(pauseDuration);
            logVerbose("StartInputOutputSweep end");
        }

        internal void OnNewDistortionPoint(DistortionPoint dp)
        {
            NewDistortionPoint(dp);
        }

        public void StartThdMeasurements(double signalLevel, HitBoxTransducer transducer, List<double> frequencies)
        {
            logVerbose("StartThdMeasurements begin");
            measurementMaker = new ThdMeasurementMaker(this);
            StartMeasurements(100);
            logVerbose("StartThdMeasurements end");
        }
        internal void OnNewBatteryDrainValue(double value)
        {
            if (NewBatteryDrainValue != null)
                NewBatteryDrainValue(value);
        }
        internal void OnNewAttackValue(double value)
        {
            if (NewAttackValue != null)
                NewAttackValue(value);
        }
        internal void OnNewReleaseValue(double value)
        {
            if (NewReleaseValue != null)
                NewReleaseValue(value);
        }

        internal void OnNewEINValue(double L0, double value)
        {
            if (NewEINValue != null)
                NewEINValue(L0, value);
        }

        public void StartBatteryDrainMeasurement(double level, HitBoxTransducer transducer, double frequency)
        {
            measurementMaker = new BatteryDrainValueMaker(this);
            StartMeasurements(100);
        }

        public void StartEINMeasurement(int averageTimeMilliSec)
        {
            measurementMaker = new EINValueMaker(this);
            StartMeasurements(100);
        }

        public void StartAttackReleaseMeasurement(double lowLevel, double highLevel, double frequency)
        {
            logVerbose("StartAttackReleaseMeasurement begin");
            measurementMaker = new AttackReleaseMaker(this, lowLevel, highLevel, frequency);
            StartMeasurements(2000);
            logVerbose("StartAttackReleaseMeasurement end");
        }

        /// <summary>
        /// The first call only raises the flag, for the next tick or FFT callback to act on. A
        /// further call while the flag is still set sends Aborted at once. The flag stays set until
        /// the next startTimer or StartFftSpectra clears it.
        /// </summary>
        public void AbortMeasurement()
        {
            if (!abortRequest)
                abortRequest = true;
            else
                sendStatusChanged(DeviceStatus.Aborted);
        }

        internal void OnNewSweepAvgValue(double value)
        {
            NewSweepAvgValue(value);
        }

        public void StartSweepAvg(double level, HitBoxTransducer transducer, List<double> frequencies, bool repeat)
        {
            logVerbose("StartSweepAvg begin");
            measurementMaker = new SweepAvgMaker(this, level, transducer, frequencies, repeat);
            StartMeasurements(pauseDuration);
            logVerbose("StartSweepAvg end");
        }

        /// <summary>
        /// Only raises the flag. The next tick then ends the sweep with Done rather than Aborted.
        /// </summary>
        public void StopSweepAvg()
        {
            stopRequest = true;
        }

        /// <summary>
        /// Returns the first enumerated render device, or null when the list is empty. StartOutput
        /// uses it only as a presence check.
        /// </summary>
        private DSDevice GetRenderDev()
        {
            DSDevice dev = null;
            List<DSDevice> devices = DSDev.EnumerateRenderDevices();
            if (devices.Count > 0)
                dev = devices[0];    // Pick the first - whatever it is 
            return dev;
        }
        /// <summary>
        /// Same as GetRenderDev, but for capture devices. StartFftSpectra opens whichever capture
        /// device comes first.
        /// </summary>
        private DSDevice GetCaptureDev()
        {
            DSDevice dev = null;
            List<DSDevice> devices = DSDev.EnumerateCaptureDevices();
            if (devices.Count > 0)
                dev = devices[0];    // Pick the first - whatever it is 
            return dev;
        }

        /// <summary>
        /// The player is built once and then reused, so filePath only matters on the first call
        /// after construction or after StopOutput. Volume, mono output and the equalization curve
        /// are reapplied on every call, before Run.
        /// </summary>
        public void StartOutput(HitBoxTransducer transducer, double level_dBFS, string filePath, double[] eqLevels161)
        {
            if (eqFilePlayer == null)
            {
                // This check comes first because SoundCardFriendlyName indexes the first render
                // device. Both failures only log and return, with no status change.
                if (GetRenderDev() == null)
                {
                    logInfo("Render soundcard is not present");
                    return;
                }
                DSDevice dsdev = DSDev.GetRenderDevice(SoundCardFriendlyName, SoundCardUsbId);
                if (dsdev == null)
                {
                    logInfo("Render soundcard is not present");
                    return;
                }

                // Plays at 44100 Hz instead of the player's 48000 Hz default.
                eqFilePlayer = new EqFilePlayer(dsdev, filePath, 44100);
            }

            double absValue = DspLib.dBToAbs(level_dBFS);
            eqFilePlayer.FirFilterControl.SetOutputVolumes(absValue, absValue);
            eqFilePlayer.FirFilterControl.SetMonoOutput(true);

            // A null curve becomes 161 zeros, which is a flat response.
            if (eqLevels161 == null)
                eqLevels161 = new double[161];

            // The 161 levels sit at indexes 2..162 against DspLib.IsoR80Fm_161. Two anchors are
            // added at each end: 10 Hz gets the first level minus 100 and 90 Hz the first level,
            // while 11000 Hz gets the last level and 15000 Hz the last level minus 100. For
            // example, a first level of 3 gives -97 at 10 Hz and 3 at 90 Hz.
            double[] levels165 = new double[165];
            double[] freqs165 = new double[165];
            freqs165[0] = 10;
            levels165[0] = eqLevels161[0] - 100;
            freqs165[1] = 90;
            levels165[1] = eqLevels161[0];
            freqs165[163] = 11000;
            levels165[163] = eqLevels161[160];
            freqs165[164] = 15000;
            levels165[164] = eqLevels161[160] - 100;
            for (int i = 0; i < 161; i++)
            {
                freqs165[i + 2] = DspLib.IsoR80Fm_161[i];
                levels165[i + 2] = eqLevels161[i];
            }

            eqFilePlayer.FirFilterControl.SetFreqRespInterpolatedBoth(freqs165, levels165,
                true, DspLib.TimeWindowType.Blackman);

            eqFilePlayer.Run();
        }

        public void StartOutputTone(HitBoxTransducer transducer, double frequency, double level_dBFS)
        {
        }

        /// <summary>
        /// Stops and disposes each player that exists, then nulls the field so StartOutput can
        /// build a new one with a new file. A field that is already null is skipped.
        /// </summary>
        public void StopOutput()
        {
            if (signalOutputGraph != null)
            {
                signalOutputGraph.Stop();
                signalOutputGraph.Dispose();
                signalOutputGraph = null;
            }
            if (eqFilePlayer != null)
            {
                eqFilePlayer.Stop();
                eqFilePlayer.Dispose();
                eqFilePlayer = null;
            }
        }       

        public void EnterSoundcardUsage(bool autoAdjustCouplerGain, MicrophoneGainStep? initialCouplerGainStep, 
            MicrophoneGainStep setRefMicGainStep = MicrophoneGainStep.Plus18dB)
        {
        }

        public void ExitSoundcardUsage()
        {
        }

        public void EnableOrDisableFftDataLogging(bool enable)
        {
        }

        /// <summary>
        /// Releases the output players first, then the capture graph, then the base class.
        /// </summary>
        public override void Dispose()
        {
            StopOutput();

            if (pcmInputGraph != null)
            {
                pcmInputGraph.Dispose();
                pcmInputGraph = null;
            }
            base.Dispose();
        }
        #endregion

        #region private utility...
        /// <summary>
        /// Both log helpers prefix every message with the device name.
        /// </summary>
        private void logInfo(string message)
        {
            OdsTrace.Instance.WriteInfo("AuricalHitDemo: " + message);
        }
        private void logVerbose(string message)
        {
            OdsTrace.Instance.WriteVerbose("AuricalHitDemo: " + message);
        }

        /// <summary>
        /// Supplies the port for the base class. That port's Values back the calibration and
        /// serial-number properties below.
        /// </summary>
        protected override AuricalHitDemoPort CreatePort(DemoPortOptions portOptions)
        {
            return new AuricalHitDemoPort(portOptions);
        }
        #endregion

        /// <summary>
        /// These properties read and write straight through to Port.Values.
        /// </summary>
        public DateTime DateOfRefMicCalibration
        {
            get { return Port.Values.DateOfRefMicCalibration; }
            set { Port.Values.DateOfRefMicCalibration = value; }
        }

        public DateTime DateOfCouplerMicCalibration
        {
            get { return Port.Values.DateOfCouplerMicCalibration; }
            set { Port.Values.DateOfCouplerMicCalibration = value; }
        }

        public string IdentityOfRefMicCalibTechnician
        {
            get { return Port.Values.IdentityOfRefMicCalibTechnician; }
            set { Port.Values.IdentityOfRefMicCalibTechnician = value; }
        }

        public string IdentityOfCouplerMicCalibTechnician
        {
            get { return Port.Values.IdentityOfCouplerMicCalibTechnician; }
            set { Port.Values.IdentityOfCouplerMicCalibTechnician = value; }
        }

        public double CalibrationLevelOfCouplerMic
        {
            get { return Port.Values.CalibrationLevelOfCouplerMic; }
            set { Port.Values.CalibrationLevelOfCouplerMic = value; }
        }

        public string GetPeNote(HitBoxMicrophone mic) { return note; }

        public void SetPeNote(HitBoxMicrophone mic, string note)
        {
            this.note = note;
        }

        public string GetProdSwVersion(HitBoxMicrophone mic) { return productionSwVersion; }

        public void SetProdSwVersion(HitBoxMicrophone mic, string productionSwVersion)
        {
            this.productionSwVersion = productionSwVersion;
        }

        public string GetProdSwAgileNumber(HitBoxMicrophone mic) { return agileNumber; }

        public void SetProdSwAgileNumber(HitBoxMicrophone mic, string agileNumber)
        {
            this.agileNumber = agileNumber;
        }

        /// <summary>
        /// Any microphone other than CouplerMic maps to the reference serial number.
        /// </summary>
        public long GetMicSerialNumber(HitBoxMicrophone mic)
        {
            if (mic == HitBoxMicrophone.CouplerMic)
                return Port.Values.CouplerMicSerialNumber;

            return Port.Values.ReferenceMicSerialNumber;
        }

        public void SetMicSerialNumber(HitBoxMicrophone mic, long serialNumber)
        {
            if (mic == HitBoxMicrophone.CouplerMic)
                Port.Values.CouplerMicSerialNumber = serialNumber;
            else
                Port.Values.ReferenceMicSerialNumber = serialNumber;
        }

        public event Action<Battery> BatterySimulatorChanged;
        public Battery BatterySimulator { get { return Port.Values.BatterySimulator; } }

        static AuricalHitDemoDevice()
        {
        }

        /// <summary>
        /// Both tables are static, so every demo device instance shares them. Each is created
        /// lazily on first use: both microphones start with the same two-point frequency table and
        /// fixed 1 kHz offsets.
        /// </summary>
        private static Dictionary<HitBoxMicrophone, Tuple<double[], double[]>> micFreqCals;
        private static Dictionary<HitBoxMicrophone, double> mic1kHzOffsets;

        private static void EnsureMicFreqCals()
        {
            if (micFreqCals == null)
            {
                var dict = new Dictionary<HitBoxMicrophone, Tuple<double[], double[]>>();
                dict.Add(HitBoxMicrophone.ReferenceMic, new Tuple<double[], double[]>(new double[2] { 125, 340 }, new double[2] { 12, 0 }));
                dict.Add(HitBoxMicrophone.CouplerMic, new Tuple<double[], double[]>(new double[2] { 125, 340 }, new double[2] { 12, 0 }));

                micFreqCals = dict;
            }
        }

        private static Dictionary<HitBoxMicrophone, Tuple<double[], double[]>> MicFreqCals
        {
            get { EnsureMicFreqCals(); return micFreqCals; }
        }

        /// <summary>
        /// Returns the stored arrays themselves, not copies.
        /// </summary>
        public void GetMicFreqCalibration(HitBoxMicrophone mic, out double[] frequencies, out double[] levels)
        {
            var tuple = MicFreqCals[mic];
            frequencies = tuple.Item1;
            levels = tuple.Item2;
        }

        public void SetMicFreqCalibration(HitBoxMicrophone mic, double[] frequencies, double[] levels)
        {
            EnsureMicFreqCals();

            // The arrays are cloned, so later edits by the caller do not reach the table. A null
            // argument throws here, because Clone is called on it.
            micFreqCals[mic] = new Tuple<double[], double[]>(frequencies.Clone() as double[], levels.Clone() as double[]);
        }

        private static void EnsureMic1kHzOffsets()
        {
            if (mic1kHzOffsets == null)
            {
                mic1kHzOffsets = new Dictionary<HitBoxMicrophone, double>
                {
                    { HitBoxMicrophone.ReferenceMic, 140 },
                    { HitBoxMicrophone.CouplerMic, 150 }
                };
            }
        }

        private static Dictionary<HitBoxMicrophone, double> Mic1kHzOffsets
        {
            get { EnsureMic1kHzOffsets(); return mic1kHzOffsets; }
        }

        public void SetMic1kHzOffset(HitBoxMicrophone mic, double offsetAt1kHz)
        {
            EnsureMic1kHzOffsets();
            mic1kHzOffsets[mic] = offsetAt1kHz;

        }

        public double GetMic1kHzOffset(HitBoxMicrophone mic)
        {
            return Mic1kHzOffsets[mic];
        }

        public string FirmwareVersion { get { return Port.Values.FirmwareVersion; } }
        #endregion

        #region IAuricalHitFftSpectra implementations...

        /// <summary>
        /// Bundles StartFftSpectra's arguments into one object, because SynchronizationContext.Send
        /// passes a single state argument.
        /// </summary>
        class FftSpectraParams
        {
            internal double WindowLengthRequest;
            internal DspLib.TimeWindowType WindowType;
            internal bool AutoAdjustCouplerGain;
            internal MicrophoneGainStep? InitialCouplerGainStep;
        }

        /// <summary>
        /// The Send callback: it unpacks the bundle and calls StartFftSpectra again on the captured
        /// context.
        /// </summary>
        void StartFftSpectraObj(object argObj)
        {
            FftSpectraParams arg = argObj as FftSpectraParams;
            StartFftSpectra(arg.WindowLengthRequest, arg.WindowType, arg.AutoAdjustCouplerGain, arg.InitialCouplerGainStep);
        }

        /// <summary>
        /// Throws when the current thread has no context, which is why the constructor checks
        /// first.
        /// </summary>
        private void SetSynchronizationContextToCurrent()
        {
            if (System.Threading.SynchronizationContext.Current == null)
                throw new Exception("System.Threading.SynchronizationContext.Current == null");
            synchronizationContext = System.Threading.SynchronizationContext.Current;
        }

        System.Threading.SynchronizationContext synchronizationContext;
        public void StartFftSpectra(double windowLengthRequest, DspLib.TimeWindowType windowType, bool autoAdjustCouplerGain, MicrophoneGainStep? initialCouplerGainStep)
        {
            // Called from a thread without a context, the method sends the whole call to the
            // captured context. Send is synchronous, so this returns only after that call
            // completes.
            if (System.Threading.SynchronizationContext.Current == null && synchronizationContext != null)
            {
                FftSpectraParams arg = new FftSpectraParams { WindowLengthRequest = windowLengthRequest, WindowType = windowType, AutoAdjustCouplerGain = autoAdjustCouplerGain, InitialCouplerGainStep = initialCouplerGainStep };
                synchronizationContext.Send(StartFftSpectraObj, arg);
                return;
            }



            // The capture graph is created once and reused until StopFftSpectra clears it.
            if (pcmInputGraph == null)
            {
                DSDevice dsdev = GetCaptureDev();
                if (dsdev != null)
                {
                    logInfo("Using capture soundcard: " + dsdev.FriendlyName);

                    int samplerateRequest = 48000;
                    // Rounds the window to whole samples: 100 ms gives 100 * 48000 / 1000 + 0.5 =
                    // 4800.5, which truncates to 4800.
                    int twSamplesRequest = (int)(windowLengthRequest * samplerateRequest / 1000.0 + 0.5);
                    // The last argument is 0.05 s worth of samples, 2400 at 48000 Hz.
                    pcmInputGraph = new PcmInputGraph(dsdev, samplerateRequest, twSamplesRequest, windowType, (int)(0.05 * samplerateRequest));
                    pcmInputGraph.Analyzer.SetCalibration(micCalibrationCallback);
                }
                else
                {
                    logInfo("Can not create pcmInputGraph when no capture soundcard is present");
                }
            }
            // Covers the case where no capture device was found. FailedException is set before
            // Failed is sent, as in onStatusFailed.
            if (pcmInputGraph == null)
            {
                FailedException = new System.ApplicationException("StartFftSpectra failed, since soundcard is null");
                sendStatusChanged(DeviceStatus.Failed);
                return;
            }

            pcmInputGraph.Run();
            pcmInputGraph.Analyzer.FftEvent += analyzer_fftAction;
            // Both flags are cleared, so an abort or stop left over from an earlier run does not
            // end this capture at its first spectrum.
            abortRequest = false;
            stopRequest = false;
        }

        public double FftSpectraWindowLength
        {
            get
            {
                // Computed from the graph's window sample count and rate: 4800 samples at 48000 Hz
                // gives 4800 * 1000 / 48000 = 100 ms. This and FftSpectraPerSec need a capture
                // graph to exist.
                return (pcmInputGraph.Analyzer.TimeWindowLengthSamples * 1000.0 / pcmInputGraph.Samplerate);
            }
        }

        public double FftSpectraPerSec
        {
            get { return (pcmInputGraph.Analyzer.SpectraPerSec); }
        }

        /// <summary>
        /// Returns with no status when no capture is running. Otherwise the handler is detached,
        /// the graph is disposed and the field cleared, and Aborted or Done is reported depending
        /// on abortRequest.
        /// </summary>
        public void StopFftSpectra()
        {
            if (pcmInputGraph == null)
                return;
            logVerbose("StopFftSpectra Begin");
            pcmInputGraph.Stop();
            pcmInputGraph.Analyzer.FftEvent -= analyzer_fftAction;
            pcmInputGraph.DisposeSynced();
            pcmInputGraph = null;
            sendStatusChanged(abortRequest ? DeviceStatus.Aborted : DeviceStatus.Done);
            logVerbose("StopFftSpectra End");
        }

        /// <summary>
        /// Runs for every FFT result, on the thread that raises the event. An abort or stop ends
        /// the capture at the next spectrum after the flag is set.
        /// </summary>
        private void analyzer_fftAction(FftData arg)
        {
            if (abortRequest || stopRequest)
            {
                StopFftSpectra();
                return;
            }

            if (NewFftSpectrum != null)
                NewFftSpectrum(arg);
        }
        #endregion

        #region IAuricalHitSoundCard implementations...
        public event Action<FftData> NewFftSpectrum;

        /// <summary>
        /// Reads the first enumerated render device, the same one GetRenderDev picks.
        /// </summary>
        public string SoundCardFriendlyName { get { return DSDev.EnumerateRenderDevices()[0].FriendlyName; } }

        public USB_ID SoundCardUsbId { get { return DSDev.GetDefaultRenderDevice().USB_ID; } }

        /// <summary>
        /// Fixed channel assignments. HitBoxEqFilePlayer uses the speaker channels to decide which
        /// output gets the volume.
        /// </summary>
        public int SoundCardRefMicChannel { get { return 2; } }

        public int SoundCardCouplerMicChannel { get { return 1; } }

        public SpeakerChannels SoundCardFrontSpeakerChannel { get { return SpeakerChannels.Left; } }

        public SpeakerChannels SoundCardBackSpeakerChannel { get { return SpeakerChannels.Right; } }
        #endregion

        #region IDevice implementations...

        /// <summary>
        /// Releasing the port only requests an abort and reports success at once. The running
        /// measurement ends on its next tick or FFT callback.
        /// </summary>
        protected override bool OnPleaseReleaseYourPort()
        {
            AbortMeasurement();
            return true;
        }
        #endregion

        #region IStandaloneDevice implementations...
        public void UpgradeFirmware()
        {
            throw new NotSupportedException();
        }

        public void DisconnectLocal()
        {
            Disconnect();
        }

        /// <summary>
        /// Returns true whenever Connect returns without throwing.
        /// </summary>
        public bool ConnectLocal()
        {
            Connect();
            return true;
        }

        public bool IsBatteryLow()
        {
            return false;
        }

        public event DisconnectedCommonEventHandler LocalOnDisconnectSync;

        public event NewFWAvailableCommonEventHandler NewFirmwareAvailableSync;

        public event UpgradeFirmwareProgressEventHandler UpgradeFirmwareProgressSync;

        public event DeviceBatteryLowHandler DeviceBatteryLowSync;

        public bool FwUpgrNeeded()
        {
            return false;
        }

        public string FirmwareVersionOnDisk { get { return "0.00.0000"; } }

        #endregion
    }
}
