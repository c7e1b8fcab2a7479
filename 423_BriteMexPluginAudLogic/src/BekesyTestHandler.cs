/*
 * Runs an automatic Bekesy threshold test on a connected audiometer through one process-wide
 * instance. StartTest reads the device's current side and frequency, fits the start frequency to
 * the sorted frequency list, sends a Bekesy setup and starts a dedicated runner thread. That
 * thread blocks on one shared ManualResetEvent, which is set by patient-response and sound-status
 * events from the device, by a 400 ms level timer, or by AbortTest. On each wake it records a
 * curve point if the response toggled, and when a level step is due it calls GetNextSetup, which
 * moves the frequency and steps the intensity by 10 against the response. The test ends when the
 * frequency cycle closes (optionally after the second ear), on a single-frequency limit, at
 * sustained maximum level, on a pause for loud level, on abort or on error; results go to
 * BekesyDataHandler, and the setting setters throw while the runner thread is alive.
 */
using System;
using System.Linq;
using System.Threading;
using System.Timers;
using BriteMex.Data.Audiogram.Aud200_8;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Utility;
using Math = System.Math;
using Timer = System.Timers.Timer;
using System.Diagnostics;
using System.Runtime;

namespace BriteMex.Plugin.Aud.Logic
{
    public class BekesyTestHandler : IBekesyTestHandler
    {
        #region Private properties

        /// <summary>
        /// Static lock used for singleton creation, the test state, the settings and the flags
        /// passed between the runner thread and the event and timer threads.
        /// </summary>
        private static readonly object dataLock = new object();

        /// <summary>
        /// In FrequencyInFixedIntervals mode, the number of curve points (patient-response toggles)
        /// recorded at one frequency before moving on; exposed as ReversalsPerFixedFrequency.
        /// </summary>
        private int maxPointsStoredPerFixedFrequency = 6;
        /// <summary>
        /// While true, GetNextSetup pauses the test instead of raising the intensity above 1000;
        /// RestartTest clears it so a resumed test may go louder.
        /// </summary>
        private bool warnIfLoudFixedFrequency = true;
        private Thread bekesyTestRunnerThread;
        /// <summary>
        /// Set after the runner thread starts and cleared as that thread exits; the setters and
        /// ControlPanelSupport refuse changes or a new test while it is set.
        /// </summary>
        private bool runnerThreadIsRunning;
        private bool testSingleFrequency;
        /// <summary>
        /// Tells the runner loop to leave, and also marks that the data has already been stored and
        /// the device set idle, so the cleanup paths do not repeat that work.
        /// </summary>
        private bool aborting;
        /// <summary>
        /// Manual-reset event the runner waits on; it is reset at the top of each loop pass and set
        /// by every event that needs the runner to act.
        /// </summary>
        private readonly ManualResetEvent gotReply = new ManualResetEvent(false);
        private BekesyTestState currentState;

        // A variable or two that help us remember everything needed (in a structured way) to do the measurement.
        private EarStates startSide;
        /// <summary>
        /// Frequency the test started at, after fitting to the list; coming back to it once
        /// frequencyChanged is set marks one full cycle.
        /// </summary>
        private short startFrequency;
        /// <summary>
        /// Becomes true once the device frequency has moved away from startFrequency, and is
        /// cleared again only when the test switches ears.
        /// </summary>
        private bool frequencyChanged;
        /// <summary>
        /// Counts the points stored at the current frequency; compared against
        /// maxPointsStoredPerFixedFrequency in fixed-interval mode and reset on each frequency
        /// change.
        /// </summary>
        private int pointsStoredAtCurrentFreq;
        private FixedFrequencySteadyPulsed audiogramSource = FixedFrequencySteadyPulsed.Pulsed;
        private bool includeBothEars;
        private FrequencyUpdateMethod frequencyUpdateMethod;
        /// <summary>
        /// Kept sorted ascending by the Frequencies setter; the fitting and stepping code treats
        /// index 0 as the lowest and the last entry as the highest.
        /// </summary>
        int[] frequencies = new int[0];
        /// <summary>
        /// Last response seen from either ear; GetNewIntensity lowers the level while it is on and
        /// raises it while it is off.
        /// </summary>
        private bool savedPatientResponseOn;
        /// <summary>
        /// Set when the response toggles, and consumed by the runner loop when it stores a point.
        /// </summary>
        private bool newPatientResponderState;
        /// <summary>
        /// Set by a SoundStopped event or by a level-timer tick, and consumed by the runner, which
        /// then calls GetNextSetup.
        /// </summary>
        private bool readyForNextLevel;
        /// <summary>
        /// Set by every response toggle and every frequency-timer tick; the two sweep modes of
        /// UpdateFrequency consume it to take one frequency step.
        /// </summary>
        private bool readyForNextFrequency;
        /// <summary>
        /// Measures how long the requested intensity has stayed at or above the channel maximum.
        /// </summary>
        Stopwatch WhenMaxLevelWasHit = new Stopwatch();
        /// <summary>
        /// Ticks every 2500 ms once GetFirstSetup has started it, and only sets
        /// readyForNextFrequency.
        /// </summary>
        private readonly Timer frequencyTimer = new Timer();
        /// <summary>
        /// Set just before UpdateFrequency switches ears, so that the resulting settings change is
        /// not treated as outside interference and does not abort the test.
        /// </summary>
        private bool automaticallySwichingSide;
        /// <summary>
        /// Lets the runner accept one wait timeout after any settings change instead of failing the
        /// test.
        /// </summary>
        private bool hasSettingsChanged;
        private bool isTalkForwardOn;
        /// <summary>
        /// State to return to when RestartTest resumes a test paused for high intensity.
        /// </summary>
        private BekesyTestState stateWhenPaused;
        /// <summary>
        /// Created only when the device cannot pulse the tone itself; it stops itself once the
        /// runner thread has ended.
        /// </summary>
        private Timer levelTimer;
        /// <summary>
        /// Re-entry guards, because System.Timers.Timer can raise Elapsed again on another pool
        /// thread before the previous call has returned.
        /// </summary>
        private bool insideFrequencyTimeMethod;
        private bool insideLevelTimerMethod;

        #endregion  // End of "Private properties"

        #region Constructor for Singleton, and communication methods

        /// <summary>
        /// Private, so the three device event subscriptions are made once, when Instance first
        /// creates the object.
        /// </summary>
        private BekesyTestHandler()
        {
            // Subscribe to reply from platform (tone presented).
            AudService.Instance.Audiometer.PatientResponse += Audiometer_PatientResponse;
            AudService.Instance.Audiometer.SoundStatusChanged += Audiometer_SoundStatusChanged;
            AudService.Instance.Audiometer.MeasurementSettingsChanged += Audiometer_MeasurementSettingsChanged;
        }

        #endregion End of "Constructor for Singleton, and communication methods"

        #region Singleton

        private static BekesyTestHandler instance;

        public static BekesyTestHandler Instance
        {
            get
            {
                lock (dataLock)
                {
                    // Creation happens under the lock, so concurrent first callers all get the
                    // same instance.
                    return instance ?? (instance = new BekesyTestHandler());
                }
            }
        }

        public static bool IsInitialized
        {
            // Lets callers check for an instance without creating one, since creating it
            // subscribes to device events.
            get { return instance != null; }
        }

        /// <summary>
        /// Retrieves, and stores current teststate and raises appropriate
        /// events
        /// </summary>
        private BekesyTestState CurrentState
        {
            get
            {
                lock (dataLock)
                {
                    return currentState;
                }
            }
            set { this.ChangeTestState(value); }
        }

        /// <summary>
        /// changes current test-state, and raises corresponding events
        /// </summary>
        private void ChangeTestState(BekesyTestState newState)
        {
            lock (dataLock)
            {
                // Compare-and-set under the lock, so the event fires only on a real change; the
                // event itself is raised after the lock is released.
                if (this.currentState == newState)
                {
                    return;
                }
                this.currentState = newState;
            }
            var handler = TestStateChanged;
            if (handler != null)
            {
                // On the runner thread, subscribers run on the thread pool so they cannot block
                // the runner, and an exception from them is logged instead of reaching the
                // runner's catch block, which would end the test.
                if (Thread.CurrentThread == this.bekesyTestRunnerThread)
                {
                    ThreadPool.QueueUserWorkItem(a =>
                    {
                        try
                        {
                            handler.Invoke(this, new EventArgs<BekesyTestState>(newState));
                        }
                        catch (Exception ex)
                        {
                            OdsTrace.Instance.WriteError("BekesyTestHandler - TestStateChanged event gave exception: " + ex);
                        }
                    });
                }
                else
                {
                    // On any other thread the handler runs synchronously, and its exceptions reach
                    // the caller.
                    handler.Invoke(this, new EventArgs<BekesyTestState>(newState));
                }
            }
        }


        #endregion // End of "Singleton"

        #region Public interface

        public Aud.ControlPanelSupport ControlPanelSupport
        {
            get
            {
                // The checks run in order and the first failing one decides the result; a free
                // device of a supported model gives Ok.
                lock (dataLock)
                {
                    IAudioDevice device = AudService.Instance.Audiometer;

                    if (!device.Connected)
                    {
                        return Aud.ControlPanelSupport.DeviceNotConnected;
                    }
                    if (!device.DeviceCapabilities.CanBeControlled)
                    {
                        return Aud.ControlPanelSupport.DeviceCanNotBeControlled;
                    }
                    
                    // Any model other than Aud100 or Aud200 gets the Aud100And200CanBeControlled
                    // result.
                    if ((device.DeviceCapabilities.Audiometer != Audiometers.Aud100 )&&
                        (device.DeviceCapabilities.Audiometer != Audiometers.Aud200))
                    {
                        return Aud.ControlPanelSupport.Aud100And200CanBeControlled;
                    }
                    
                    if (this.runnerThreadIsRunning)
                    {
                        return Aud.ControlPanelSupport.OtherTestIsRunning;
                    }
                    return Aud.ControlPanelSupport.Ok;
                }
            }
        }

        public bool CanTest
        {
            get
            {
                return ControlPanelSupport.ControlPanelSupport2Bool();
            }
        }

        public bool IsTestRunning
        {
            get
            {
                // Reads the field without taking dataLock.
                return ServiceTypesEnumUtil.IsTestRunning(this.currentState);
            }
        }

        public void StartTest(bool singleFrequencyParam)
        {
            testSingleFrequency = singleFrequencyParam;

            lock (dataLock)
            {
                // Returns quietly when the device cannot test, so the state stays unchanged.
                if (!this.CanTest)
                {
                    return;
                }

                // Throws before any state change when no frequencies are selected, because the
                // setup code indexes the first and last entries.
                if (frequencies == null || frequencies.Length == 0)
                {
                    throw new Exception("Test cannot be started, there is no frequencies selected");
                }

                this.aborting = false;
                // Order matters: the state is set first, GetFirstSetup then reads the device's
                // current side and frequency and resets the flags, CorrectIntensity caps the
                // level, and the runner thread is started last so it begins with fresh flags.
                this.CurrentState = this.testSingleFrequency ? BekesyTestState.TestRunningSingleFrequency : BekesyTestState.TestRunning;

                // We must first quickly get all settings the way we want, before we start saying the first tone.

                this.GetFirstSetup();
                this.CorrectIntensity();
                this.StartTestRunnerThread();
            }
        }

        public void RestartTest()
        {
            lock (dataLock)
            {
                // Only a test paused for high intensity can resume; GetFirstSetup is not called,
                // so start frequency, start side, frequencyChanged and counters carry over.
                if (this.CurrentState != BekesyTestState.Paused)
                {
                    return;
                }

                this.aborting = false;
                // Without this, the same above-1000 step that caused the pause would pause the
                // test again at once.
                this.WarnIfLoudFixedFrequency = false;
                this.CurrentState = this.stateWhenPaused;
                // The previous level timer stopped itself when the runner thread exited on pause,
                // so a new one is needed in timer-driven setups.
                this.PossiblyStartLevelTimer();
                this.StartTestRunnerThread();
            }
        }

        private void CorrectIntensity()
        {
            IMeasurementSettings ms2;
            AudService.Instance.Audiometer.GetMeasurementSettings(out ms2);
            
            // 800 is 80 dB on the same scale on which the sweep cap of 1000 stands for 100 dB HL;
            // a starting level of 900 is brought down to 800, while 800 or less is left alone.
            if (ms2.TonePoint.Intensity1 <= 80 * 10)
            {
                return;
            }
            var tmpMs = new MeasurementSettings(false);
            tmpMs.TonePoint.Intensity1 = 80 * 10;
            AudService.Instance.Audiometer.SetMeasurementSettings(tmpMs);
        }

        private void PossiblyStartLevelTimer()
        {
            IMeasurementSettings ms;
            AudService.Instance.Audiometer.GetMeasurementSettings(out ms);
            // Same test as in GetFirstSetup: device-side pulsing replaces the timer only for a
            // pulsed presentation on Aud100 or Aud100A.
            bool audiometerSupportsSignalTime = AudService.Instance.Audiometer.DeviceCapabilities.Audiometer == Audiometers.Aud100 ||
                                                AudService.Instance.Audiometer.DeviceCapabilities.Audiometer == Audiometers.Aud100A;
            if (ms.MeasCond.PresentType1 != TPresentType.Pulsed || !audiometerSupportsSignalTime)
            {
                this.StartLevelTimer();
            }
        }

        private void StartTestRunnerThread()
        {
            this.bekesyTestRunnerThread = new Thread(this.BekesyTestRunnerThread);
            this.bekesyTestRunnerThread.Name = "BekesyTestRunnerThread";
            this.bekesyTestRunnerThread.Start();
            // Set after Start; the thread clears it as its last step, or earlier on the pause
            // path.
            this.runnerThreadIsRunning = true;
        }

        /// <summary>
        /// Abort current test (set to a state that tries to shut-off any Aud100 output immediatly).
        /// </summary>
        public void AbortTest()
        {
            OdsTrace.Instance.WriteVerbose("BekesyTestHandler - AbortTest begin");

            // Does nothing unless the state is a running state.
            if (!this.IsTestRunning)
            {
                OdsTrace.Instance.WriteVerbose("BekesyTestHandler - AbortTest end (was not running)");
                return;
            }

            // Kill running thread if any.
            lock (dataLock)
            {
                // The flag is set under the same lock in which the runner resets gotReply, so this
                // Set cannot fall between the reset and the check and get lost; the woken runner
                // sees aborting and leaves its loop.
                if (this.runnerThreadIsRunning)
                {
                    this.aborting = true;
                    this.gotReply.Set();
                }
            }

            // The device is set idle and the data is stored here; because aborting is set, the
            // runner skips its own storing.
            AudService.Instance.Audiometer.ChangeMeasurementSetting(MeasurementSettingsChange.Idle);
            this.ClearCurrentFrequencyForBekesyCurve();

            BekesyDataHandler.Instance.StoreBekesyData(this.frequencyUpdateMethod, this.audiogramSource, this.maxPointsStoredPerFixedFrequency);
            this.CurrentState = BekesyTestState.Idle;

            OdsTrace.Instance.WriteVerbose("BekesyTestHandler - AbortTest end");
        }

        public bool WarnIfLoudFixedFrequency
        {
            get { return this.warnIfLoudFixedFrequency; }
            set
            {
                // The change event fires only on a real change; its empty default delegate means
                // it is never null.
                if (value == this.warnIfLoudFixedFrequency)
                {
                    return;
                }
                this.warnIfLoudFixedFrequency = value;
                this.WarnIfLoudFixedFrequencyChanged(this, EventArgs.Empty);
            }
        }

        public int[] Frequencies
        {
            get
            {
                lock (dataLock)
                {
                    return this.frequencies;
                }
            }
            set
            {
                lock (dataLock)
                {
                    // Throws while the runner is alive, because the runner reads the list without
                    // the lock.
                    if (this.runnerThreadIsRunning)
                    {
                        throw new Exception("Cannot change frequencies while test is running");
                    }
                    this.frequencies = value;
                    // Array.Sort sorts the given array in place, so the caller's array ends up
                    // sorted too.
                    Array.Sort(frequencies);
                }
            }
        }

        public FrequencyUpdateMethod FrequencyUpdateMethod
        {
            get
            {
                lock (dataLock)
                {
                    return frequencyUpdateMethod;
                }
            }
            set
            {
                lock (dataLock)
                {
                    if (this.runnerThreadIsRunning)
                    {
                        throw new Exception("Cannot change frequency update method while test is running");
                    }
                    this.frequencyUpdateMethod = value;
                }
            }
        }

        public bool IncludeBothEars
        {
            get
            {
                lock (BekesyTestHandler.dataLock)
                {
                    return includeBothEars;
                }

            }
            set
            {
                lock (dataLock)
                {
                    if (this.runnerThreadIsRunning)
                    {
                        throw new Exception("Cannot change \"Include Both Ears\" while test is running");
                    }
                    this.includeBothEars = value;
                }
            }
        }

        public int ReversalsPerFixedFrequency
        {
            get
            {
                lock (dataLock)
                {
                    return maxPointsStoredPerFixedFrequency;
                }
            }
            set
            {
                lock (dataLock)
                {
                    if (this.runnerThreadIsRunning)
                    {
                        throw new Exception("Cannot change \"Reversals per Fixed Frequency\" while test is running");
                    }
                    this.maxPointsStoredPerFixedFrequency = value;
                }
            }

        }

        public FixedFrequencySteadyPulsed AudiogramSource
        {
            get
            {
                lock (dataLock)
                {
                    return this.audiogramSource;
                }
            }
            set
            {
                lock (dataLock)
                {
                    if (this.runnerThreadIsRunning)
                    {
                        throw new Exception("Cannot change \"AudiogramSource\" while test is running");
                    }
                    this.audiogramSource = value;
                }
            }

        }

        #endregion // End of "Public interface"

        #region Events

        public event System.EventHandler<EventArgs<BekesyTestState>> TestStateChanged;
        public event ThreadExceptionEventHandler ErrorReceived;
        public event System.EventHandler<System.EventArgs> WarnIfLoudFixedFrequencyChanged = delegate { };
        /// <summary>
        /// Raised from the runner's catch block, on the runner thread, after the test has been
        /// stopped.
        /// </summary>
        protected void OnErrorReceived(Exception ex)
        {
            if (ErrorReceived != null)
            {
                ErrorReceived(this, new ThreadExceptionEventArgs(ex));
            }
        }

        #endregion

        #region Private methods

        private void BekesyTestRunnerThread()
        {
            try
            {
                OdsTrace.Instance.WriteVerbose("BekesyTestHandler - BekesyTestRunnerThread begin");

                OdsTrace.Instance.WriteVerbose("BekesyTestRunnerThread says: Entering the while(true) loop");
                while (true)
                {
                    lock (dataLock)
                    {
                        // Reset and abort check share one lock, so a Set from AbortTest always
                        // comes after the reset and is never lost.
                        this.gotReply.Reset();
                        if (this.aborting)
                        {
                            break;
                        }
                    }

                    // A wait that reports no signal within 1000 ms means no response, sound or
                    // timer event arrived.
                    if (!ThreadUtil.WaitOneWithDebugRetry(this.gotReply, 1000))
                    {
                        // A timeout is forgiven once after a settings change, or for as long as
                        // the intercom talk-forward is on; otherwise the exception ends the test
                        // through the catch block.
                        if (this.hasSettingsChanged || this.isTalkForwardOn)
                        {
                            // Someone is talking using the intercom, we should not worry about what is 
                            // happening in the device, just retry
                            this.hasSettingsChanged = false;
                            continue;
                        }
                        throw new Exception("Timeout waiting for pulsing/timer event");
                    }
                    // Cleared after every wake, so only a timeout that directly follows a change
                    // is forgiven.
                    this.hasSettingsChanged = false;
                    if (this.aborting)
                    {
                        break;
                    }

                    if (this.isTalkForwardOn)  // Intercom is on, do nothing.
                    {
                        continue;
                    }

                    // Store a point at each peak in the Bekesy curve
                    bool newPoint;
                    lock (dataLock)
                    {
                        // A point is stored on a toggle in every mode except fixed-interval mode
                        // once the count is full; for example, with 6 allowed and 6 stored, the
                        // toggle stores nothing and the flag stays set until the count is reset at
                        // the next frequency.
                        newPoint = this.newPatientResponderState &&
                                   (pointsStoredAtCurrentFreq < this.maxPointsStoredPerFixedFrequency
                                   || this.frequencyUpdateMethod != FrequencyUpdateMethod.FrequencyInFixedIntervals);

                        // Each toggle is also a frequency-step trigger for the sweep modes;
                        // fixed-interval mode steps on the point count instead.
                        if (this.newPatientResponderState)
                        {
                            // the event for a new point is the same as the event for the frequency to change in the Fixed Frequency Mode
                            // (After having stored the required number of points)
                            this.readyForNextFrequency = true;
                        }

                        if (newPoint)
                        {
                            // Prepare for the next point
                            this.newPatientResponderState = false;
                        }
                    }

                    if (newPoint)
                    {
                        IMeasurementSettings ms;
                        AudService.Instance.Audiometer.GetMeasurementSettings(out ms);
                        // Works on a copy so that the mask level can be blanked without touching
                        // the device settings.
                        TonePoint tonePoint = new TonePoint(ms.TonePoint);
                        if (!ms.IsMaskingOn(ms.MeasCond.GetStimulusChannel().GetOtherChannel()))
                        {
                            // Remove the meeaningless mask level from the tone point.
                            tonePoint.Intensity2 = -32767;
                        }
                        BekesyDataHandler.Instance.UpdateBekesyCurves(ms.MeasCond, tonePoint, this.frequencyUpdateMethod);
                        // Count number of stored points
                        this.pointsStoredAtCurrentFreq++; // used in Fixed Frequency Mode
                    }

                    // Check if we are ready to go to next level
                    bool shallWeResetLevel;
                    lock (dataLock)
                    {
                        // Reads and clears the flag in one locked step, so a timer tick is
                        // consumed once.
                        shallWeResetLevel = this.readyForNextLevel;
                        if (this.readyForNextLevel)
                        {
                            // Prepare for next timing event
                            this.readyForNextLevel = false;
                        }
                    }

                    if (shallWeResetLevel)
                    {
                        // GetNextSetup returns true when the test is finished, paused, or has sat
                        // at maximum level too long.
                        if (this.GetNextSetup())
                        {
                            break;
                        }
                    }
                }
                OdsTrace.Instance.WriteVerbose("BekesyTestRunnerThread says: I have left the while(true) loop");

                // A pause leaves without storing data or going idle, so RestartTest can resume the
                // same run.
                if (this.currentState == BekesyTestState.Paused)
                {
                    this.runnerThreadIsRunning = false;
                    return;
                }

                // Normal end: store the data, go idle, then idle the device; skipped when
                // AbortTest already did this.
                if (!this.aborting)
                {
                    this.aborting = true;

                    BekesyDataHandler.Instance.StoreBekesyData(this.frequencyUpdateMethod, this.audiogramSource, maxPointsStoredPerFixedFrequency);
                    this.CurrentState = BekesyTestState.Idle;
                    AudService.Instance.Audiometer.ChangeMeasurementSetting(MeasurementSettingsChange.Idle);

                    OdsTrace.Instance.WriteVerbose("BekesyTestHandler - BekesyTestRunnerThread end (success)");
                }
            }
            catch (Exception ex)
            {
                try
                {
                    OdsTrace.Instance.WriteError("BekesyTestHandler - BekesyTestRunnerThread sequence ends with error: " + ex);
                    // The same cleanup runs on error unless an abort already did it; then
                    // ErrorReceived reports the exception.
                    if (!this.aborting)
                    {
                        this.aborting = true;
                        AudService.Instance.Audiometer.ChangeMeasurementSetting(MeasurementSettingsChange.Idle);
                        BekesyDataHandler.Instance.StoreBekesyData(this.frequencyUpdateMethod, this.audiogramSource, maxPointsStoredPerFixedFrequency);
                        this.CurrentState = BekesyTestState.Idle;
                    }
                    this.OnErrorReceived(ex);
                }
                catch
                {
                    // nothing much to do..., we are already in trouble....
                }
            }

            // Reached on the normal, abort and error paths alike.
            this.runnerThreadIsRunning = false;
        }

        /// <summary>
        /// Send initial settings; mode, tone point selector, common frequencies...
        /// </summary>
        private void GetFirstSetup()
        {
            IMeasurementSettings ms;
            AudService.Instance.Audiometer.GetMeasurementSettings(out ms);

            lock (BekesyTestHandler.dataLock)
            {
                // The start side and frequency are read from the device as the user left it.
                this.startSide = ms.MeasCond.GetSide();
                this.startFrequency = ms.TonePoint.Freq1;
                this.frequencyChanged = false;
                this.pointsStoredAtCurrentFreq = 0;
                this.newPatientResponderState = false;
                this.frequencyTimer.Elapsed += this.FrequencyTimerElapsed;
                // Frequency steps in the sweep modes come at most every 2.5 s from this timer,
                // plus each response toggle.
                this.frequencyTimer.Interval = 2500;
                this.frequencyTimer.Start();
                this.readyForNextLevel = false;
                this.readyForNextFrequency = false;
                WhenMaxLevelWasHit.Reset();
            }

            var measSetting = new MeasurementSettings(false);
            measSetting.State = MeasurementState.Testing;
            measSetting.MeasCond.ToneMeasurementType = ToneMeasurementType.BekesyPT;
            measSetting.MeasCond.SignalType1 = TSignalType.PTone;
            // Fixed-interval mode uses the frequency-scanning signal type, and every other mode
            // uses Wobble.
            measSetting.MeasCond.SignalType2 = this.FrequencyUpdateMethod == FrequencyUpdateMethod.FrequencyInFixedIntervals ?
                                                    TSignalType.ContinuouslyFrequencyScanning : TSignalType.Wobble;
            var audiometerSupportsSignalTime = AudService.Instance.Audiometer.DeviceCapabilities.Audiometer == Audiometers.Aud100 ||
                                               AudService.Instance.Audiometer.DeviceCapabilities.Audiometer == Audiometers.Aud100A;
            // In the pulsed case the device pulses the tone, and level steps come from its
            // SoundStopped events through Audiometer_SoundStatusChanged; otherwise the 400 ms
            // timer drives them.
            if (ms.MeasCond.PresentType1 == TPresentType.Pulsed && audiometerSupportsSignalTime)
            {
                // On Aud100A there is no counter for turning the tone on and off so we 
                // do this with the SignalOutput pulse modulation instead.
                measSetting.MeasCond.PulseModFreq1 = 25;
                measSetting.MeasCond.PulseModFreq2 = 25;
            }
            else
            {
                this.StartLevelTimer();
            }
            measSetting.Channel1Reverse = true;

            switch (this.frequencyUpdateMethod)
            {
                case FrequencyUpdateMethod.FrequencySmoothing:
                    {
                        // Smoothing sweeps upward, so the start is kept between the lowest entry
                        // and half the highest to leave room for an octave; with a list from 250
                        // to 8000, a start of 6000 becomes 4000 and a start of 125 becomes 250.
                        var f = this.startFrequency;
                        if (f > this.frequencies[this.frequencies.Length - 1] / 2)
                        {
                            f = (short)(this.frequencies[this.frequencies.Length - 1] / 2);
                        }
                        if (f < this.frequencies[0])
                        {
                            f = (short)this.frequencies[0];
                        }
                        this.startFrequency = f;
                        break;
                    }
                case FrequencyUpdateMethod.FrequencyInOctaves:
                    {
                        // Octave mode sweeps downward, so the start is kept between double the
                        // lowest entry and the highest; with a list from 250 to 8000, a start of
                        // 250 becomes 500.
                        var f = this.startFrequency;
                        if (f > this.frequencies[this.frequencies.Length - 1])
                        {
                            f = (short)this.frequencies[this.frequencies.Length - 1];
                        }
                        if (f < this.frequencies[0] * 2)
                        {
                            f = (short)(this.frequencies[0] * 2);
                        }
                        this.startFrequency = f;
                        break;
                    }
                case FrequencyUpdateMethod.FrequencyInFixedIntervals:
                    {
                        if (testSingleFrequency)
                        {
                            var localMs = new MeasurementSettings(ms);
                            localMs.FrequencyResolution = FrequencyResolution.Coarse;
                            // A single-frequency test snaps the start to the nearest valid
                            // frequency at coarse resolution.
                            startFrequency = localMs.FindNearestValidFrequency(this.startFrequency);
                        }
                        else
                        {
                            // Find first frequency in list after (or equal to) the start frequency.
                            if (Array.IndexOf(this.frequencies, (int) startFrequency) < 0)
                            {
                                int f;
                                // Picks the first entry at or above the start, or the last entry
                                // if none is; with {500, 1000, 2000}, a start of 1500 gives 2000
                                // and a start of 3000 gives 2000.
                                for (f = 0; this.frequencies[f] < this.startFrequency && f < this.frequencies.Length - 1; f++)
                                {}
                                this.startFrequency = (short) this.frequencies[f];
                            }
                        }
                        break;
                    }
                case FrequencyUpdateMethod.Tracking:
                    // Semi-automatic tracking (432's Semi frequency control): the user moves the
                    // frequency, the test only tracks the level, so it starts where it is.
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Both channels get the same frequency.
            measSetting.TonePoint.Freq1 = this.startFrequency;
            measSetting.TonePoint.Freq2 = this.startFrequency;

            AudService.Instance.Audiometer.SetMeasurementSettings(measSetting);
            // Runs after the settings are sent, so it reads and clears the curve data at the
            // frequency the test really starts on.
            this.ClearCurrentFrequencyForBekesyCurve();
        }

        private void ClearCurrentFrequencyForBekesyCurve()
        {
            // Only fixed-interval mode keeps per-frequency points that must be cleared, along with
            // the count.
            if (this.frequencyUpdateMethod == FrequencyUpdateMethod.FrequencyInFixedIntervals)
            {
                IMeasurementSettings ms;
                AudService.Instance.Audiometer.GetMeasurementSettings(out ms);
                BekesyDataHandler.Instance.ClearFrequencyForBekesyCurve(ms.MeasCond, ms.TonePoint, this.frequencyUpdateMethod);
                this.pointsStoredAtCurrentFreq = 0;
            }
        }

        private void StartLevelTimer()
        {
            // Level timer should be used for devices that do not support the SignalTime
            this.levelTimer = new Timer();
            this.levelTimer.Elapsed += this.LevelTimer_Elapsed;
            this.levelTimer.Interval = 400;
            this.levelTimer.Start();
        }

        /// <summary>
        /// Prepare next step; change frequency if needed and raise level or attenuation.
        /// Should only be called from BekesyTestRunnerThread.
        /// </summary>
        private bool GetNextSetup()
        {
            IMeasurementSettings ms;
            AudService.Instance.Audiometer.GetMeasurementSettings(out ms);
            // The frequency is read back from the device rather than from a field, so frequency
            // changes from elsewhere are noticed.
            short currentFrequency = ms.TonePoint.Freq1;

            if (this.testSingleFrequency)
            {
                if (this.ShouldWeStopSingleFreqMeasurement(currentFrequency))
                {
                    return true;
                }
            }
            // In semi-automatic tracking the user moves the frequency, so coming back to the start
            // frequency does not end the test.
            if (currentFrequency != this.startFrequency && this.frequencyUpdateMethod != FrequencyUpdateMethod.Tracking)
            {
                this.frequencyChanged = true;
            }

            var newMeasurementSettings = new MeasurementSettings(false);

            // Update the frequency and report that we are done if we are. This method will return
            // true when we are done.

            if (this.UpdateFrequency(ms, newMeasurementSettings))
            {
                AudService.Instance.Audiometer.SetMeasurementSettings(newMeasurementSettings);
                return true;
            }

            // Update attenuation and check ranges
            var newIntensity = this.GetNewIntensity(ms);
            
            // Pauses without sending the new level; the state is saved so RestartTest can restore
            // it.
            if (this.CheckForHighIntensity(newIntensity))
            {
                this.stateWhenPaused = this.CurrentState;
                this.CurrentState = BekesyTestState.Paused;
                return true;
            }

            newMeasurementSettings.TonePoint.Intensity1 = newIntensity;

            // The stopwatch starts at the first step at or above the channel maximum and resets on
            // any step below it; at 400 ms steps the 5000 ms check first passes on about the 14th
            // step in a row, and then the test ends without sending settings.
            if (newIntensity >= ms.Channel1MaxLevel)
            {
                if (this.WhenMaxLevelWasHit.IsRunning)
                {
                    if (WhenMaxLevelWasHit.ElapsedMilliseconds > 5000)
                    {
                        // Max level was hit continuously the last 5 sec - abort
                        this.WhenMaxLevelWasHit.Reset();
                        return true;
                    }
                }
                else
                {
                    this.WhenMaxLevelWasHit.Start();
                }
            }
            else
            {
                this.WhenMaxLevelWasHit.Reset();
            }

            AudService.Instance.Audiometer.SetMeasurementSettings(newMeasurementSettings);
            return false;
        }

        private short? GetNewIntensity(IMeasurementSettings ms)
        {
            // The level goes down 10 while the patient responds and up 10 otherwise; for example,
            // 500 becomes 490 with the response on and 510 with it off.
            var newIntensity = (short)(ms.TonePoint.Intensity1 + (this.savedPatientResponseOn ? -10 : 10));

            // In sweep modes the level is capped at 1000, so CheckForHighIntensity never pauses a
            // sweep; only the other modes can pause.
            if (this.frequencyUpdateMethod.IsSweep() && newIntensity > 1000)
            {
                // We may proceed from sweep with level up to 100 dB HL without warning, else
                // return and request a change in mode.
                newIntensity = 1000;
            }
            return newIntensity;
        }

        private bool CheckForHighIntensity(short? intensity)
        {
            // A null intensity never counts as high.
            if (this.WarnIfLoudFixedFrequency &&
                intensity != null && intensity > 1000)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Update and return new frequency parameters
        /// </summary>
        /// <returns>True if all frequencies have been measured</returns>
        private bool UpdateFrequency(IMeasurementSettings currentMs, MeasurementSettings newMs)
        {
            short currentFrequency = currentMs.TonePoint.Freq1;
            var side = currentMs.MeasCond.GetSide();
            switch (this.frequencyUpdateMethod)
            {
                case FrequencyUpdateMethod.FrequencyInFixedIntervals:
                    // When the count is full, the points become an audiogram entry and the count
                    // restarts; a single-frequency test ends here.
                    if (this.pointsStoredAtCurrentFreq == this.maxPointsStoredPerFixedFrequency)
                    {
                        // We have enough points for this frequency, proceed to the next.
                        BekesyDataHandler.Instance.ConvertToToneAudiogram(this.audiogramSource);
                        this.pointsStoredAtCurrentFreq = 0;

                        if (this.testSingleFrequency)
                        {
                            // test is done
                            return true;
                        }

                        if (currentFrequency < this.frequencies[this.frequencies.Length - 1])
                        {
                            int index;
                            // Finds the first entry above the current frequency, which must exist
                            // because the current one is below the last; with {500, 1000, 2000},
                            // 1000 goes to 2000, 700 goes to 1000, and 2000 wraps to 500.
                            for (index = 0; currentFrequency >= this.frequencies[index]; index++)
                            {}
                            currentFrequency = (short)this.frequencies[index];
                        }
                        else
                        {
                            // start over with the first frequency in the list.
                            currentFrequency = (short)this.frequencies[0];
                        }
                    }
                    break;
                case FrequencyUpdateMethod.FrequencySmoothing:
                    lock (BekesyTestHandler.dataLock)
                    {
                        // One upward step per trigger, using the device's frequency steps; past
                        // the highest selected frequency it wraps to the lowest. The Frequencies
                        // getter takes dataLock again, which Monitor allows on the same thread.
                        if (this.readyForNextFrequency)
                        {
                            // Prepare for next timing event
                            this.readyForNextFrequency = false;

                            if (currentMs.GetNextFrequency(currentFrequency) <= this.Frequencies[this.Frequencies.Length - 1])
                            {
                                currentFrequency = currentMs.GetNextFrequency(currentMs.TonePoint.Freq1);
                            }
                            else
                            {
                                currentFrequency = (short)this.Frequencies[0];
                            }
                        }
                    }
                    break;
                case FrequencyUpdateMethod.FrequencyInOctaves:
                    lock (BekesyTestHandler.dataLock)
                    {
                        // One downward step per trigger; below the lowest selected frequency it
                        // wraps to the highest.
                        if (this.readyForNextFrequency)
                        {
                            // Prepare for next timing event
                            this.readyForNextFrequency = false;

                            if (currentMs.GetPreviousFrequency(currentMs.TonePoint.Freq1) >= this.Frequencies[0])
                            {
                                currentFrequency = currentMs.GetPreviousFrequency(currentMs.TonePoint.Freq1);
                            }
                            else
                            {
                                currentFrequency = (short)this.Frequencies[this.Frequencies.Length - 1];
                            }
                        }
                    }
                    break;
                case FrequencyUpdateMethod.Tracking:
                    // The user moves the frequency in semi-automatic tracking.
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The new settings always carry the frequency, even when it did not change.
            newMs.TonePoint.Freq1 = newMs.TonePoint.Freq2 = currentFrequency;

            // A cycle has closed: the test ends unless both ears are wanted and the current side
            // is still the starting side, so a closed cycle on the second side ends it.
            if (this.frequencyChanged && currentFrequency == this.startFrequency)
            {
                if (!this.IncludeBothEars ||
                    this.startSide != side)
                {
                    return true;
                }
            }

            // The first ear's cycle has closed with both ears wanted: the output is moved to the
            // other side, and the flag keeps the settings-changed handler from aborting over it.
            if (this.frequencyChanged && currentFrequency == this.startFrequency &&
                this.startSide == side)
            {
                // Should not get here if we are paused, we should have returned to RunningTest first.
                if (!this.IncludeBothEars)
                {
                    throw new Exception("Sequence Stop test failed");
                }

                this.automaticallySwichingSide = true;
                var newSide = MeasCondHelper.GetOtherSide(currentMs.MeasCond.SignalOutput1);
                newMs.MeasCond.SignalOutput1 = currentMs.MeasCond.SignalOutput1.ChangeToSide(newSide);

                // When the new side differs from the starting side, frequencyChanged is cleared,
                // so the second ear must leave and come back to the start frequency before the
                // test can end.
                if (newSide != this.startSide)
                {
                    this.frequencyChanged = false;
                }
            }

            return false;
        }

        private bool ShouldWeStopSingleFreqMeasurement(short currentFrequency)
        {
            switch (this.frequencyUpdateMethod)
            {
                case FrequencyUpdateMethod.FrequencySmoothing:
                    // Integer division: with a start of 1000, 1999 gives 1 and 2000 gives 2, so
                    // the upward sweep stops once it reaches an octave above the start or falls
                    // below the start after a wrap.
                    if ((currentFrequency / this.startFrequency >= 2) || (currentFrequency < this.startFrequency))
                    {
                        return true;
                    }
                    break;
                case FrequencyUpdateMethod.FrequencyInOctaves:
                    // The mirror image for the downward sweep: it stops an octave below the start,
                    // or when the frequency rises above the start after a wrap.
                    if ((this.startFrequency / currentFrequency >= 2) || (currentFrequency > this.startFrequency))
                    {
                        return true;
                    }
                    break;
                case FrequencyUpdateMethod.FrequencyInFixedIntervals:
                // Fixed-interval single tests end on the point count in UpdateFrequency instead;
                // tracking never ends here.
                case FrequencyUpdateMethod.Tracking:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Unknown FrequencyUpdateMethod " + this.frequencyUpdateMethod);
            }

            return false;
        }

        /// <summary>
        /// Handler for Tone Presented event (only used in Bekesy mode).
        /// </summary>
        private void Audiometer_SoundStatusChanged(object sender, SoundStatusEventArgs e)
        {
            // Only channel 1's SoundStopped counts, and it requests one level step and wakes the
            // runner.
            if (e.SoundStatus1 == SoundStatus.SoundStopped)
            {
                lock (dataLock)
                {
                    this.readyForNextLevel = true;
                    this.gotReply.Set();
                }
            }
        }

        private void FrequencyTimerElapsed(object sender, ElapsedEventArgs e)
        {
            if (this.insideFrequencyTimeMethod)
            {
                // Do not allow to be called many simultaneous times if we are interrupted by high prioity things on the platform for a long time.
                return;
            }
            this.insideFrequencyTimeMethod = true;
            try
            {
                lock (dataLock)
                {
                    // Only flags the request; the runner acts on it at its next level step.
                    this.readyForNextFrequency = true;
                }
            }
            catch
            {}
            finally
            {
                this.insideFrequencyTimeMethod = false;
            }
        }

        private void LevelTimer_Elapsed(object sender, EventArgs e)
        {
            if (this.insideLevelTimerMethod)
            {
                // Do not allow to be called many simultaneous times if we are interrupted by high prioity things on the platform for a long time.  
                return;
            }
            this.insideLevelTimerMethod = true;
            try
            {
                lock (dataLock)
                {
                    // Once the runner has ended, including on pause, the timer stops itself;
                    // otherwise each tick requests a level step and wakes the runner.
                    if (!this.runnerThreadIsRunning)
                    {
                        this.levelTimer.Stop();
                    }
                    else
                    {
                        this.readyForNextLevel = true;
                        this.gotReply.Set();
                    }
                }
            }
            catch
            {}
            finally
            {
                this.insideLevelTimerMethod = false;
            }
        }

        private void Audiometer_PatientResponse(object sender, PatientResponseEventArgs e)
        {
            // A response from either ear counts as on.
            bool patientResponseOn = (e.RightResponseOn | e.LeftResponseOn) == true;
            // Only a change of state counts, so repeated reports of the same state neither store
            // points nor wake the runner.
            if (this.savedPatientResponseOn != patientResponseOn)
            {
                this.savedPatientResponseOn = patientResponseOn;
                this.newPatientResponderState = true;
                OdsTrace.Instance.WriteInfo("BekesyTestHandler - Audiometer_PatientResponse(" + (patientResponseOn ? "On)" : "Off)"));
                this.gotReply.Set();
            }
        }

        private void Audiometer_MeasurementSettingsChanged(object sender, MeasurementSettingsEventArgs e)
        {
            // Updated on every settings change, even when no test is running, so the runner knows
            // when the intercom is in use.
            isTalkForwardOn = e.Full.InterCom.TalkForwardOn;
            hasSettingsChanged = true;
            if (this.runnerThreadIsRunning && !this.aborting)
            {
                // During a test, a change to the outputs, channel reverse, channel on or present
                // type aborts the test, unless it is the ear switch made by UpdateFrequency.
                if (!this.automaticallySwichingSide &&
                    (e.Delta.MeasCond.SignalOutput1 != null ||
                     e.Delta.MeasCond.SignalOutput2 != null ||
                     e.Delta.Channel1Reverse != null ||
                     e.Delta.Channel1On != null ||
                     e.Delta.MeasCond.PresentType1 != null))
                {
                    // Maybe someone else changed signal in the middle of our test. Abort!
                    this.AbortTest();
                }
                // In fixed-interval mode any frequency change clears the curve data at the new
                // frequency and restarts the point count.
                if (e.Delta.TonePoint.Freq1 != null && 
                    this.frequencyUpdateMethod == FrequencyUpdateMethod.FrequencyInFixedIntervals)
                {
                    // Frequency has changed without telling us. Clear frequency
                    BekesyDataHandler.Instance.ClearFrequencyForBekesyCurve(e.Full.MeasCond, e.Full.TonePoint, this.frequencyUpdateMethod);
                    this.pointsStoredAtCurrentFreq = 0;
                }
            }
            // Cleared after each event, so the ear-switch exemption covers only the next settings
            // change.
            this.automaticallySwichingSide = false;
        }
    }

    #endregion // End of "Private methods"
}
