/*
 * Simulates an immittance device for the demo devices. It keeps connection, ear, probe and sink
 * state, and plays back generated measurements through the same sinks a real device reports to.
 * Tymp sweeps run in MakePressureSweep, which subclasses reach through StartTympMeasurementAsync.
 * Reflex runs go through RunReflexMeasurement on a task and hand each presentation to
 * BasicReflexMeasurementMaker. ETFP sweeps run on a task in StartMeasurement. All three share the
 * DevMeasurementStateMachine: Abort and the stop methods set flags on it, and the running loops
 * poll them between points. One sleeper paces all of them. Any sink may be null, and every report
 * checks first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.TestModel.Interface.ETFP;
using IxbeVel.Immittance.TestModel.Interface.Reflex;
using IxbeVel.Immittance.TestModel.Interface.Tymp;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.DemoDevices
{
    /// <summary>
    /// What the OtoFlex and Zodiac demo devices share: connection and sinks, the simulated tymp
    /// sweep (GenerateTympCurve), the reflex runs (BasicReflexMeasurementMaker) and the ETFP sweep
    /// (GenerateETFPCurve), each on its own task, reported through the data sinks like a device.
    /// </summary>
    public abstract class DemoDeviceBase
    {
        /// <summary>
        /// Paces all simulated runs: every delay between points goes through it, as does MySleep.
        /// </summary>
        private readonly DemoDeviceSleeper _sleeper = new DemoDeviceSleeper();
        /// <summary>
        /// Reflex samples not yet sent. AddReflexValue flushes them in packets;
        /// SendRemainingReflexValues sends the rest.
        /// </summary>
        private readonly List<AdmittanceTimePoint> _reflexValues = new List<AdmittanceTimePoint>();
        private readonly UnitTestLog _testLog = new UnitTestLog();
        private bool _isConnected;
        private bool _isSequence;
        /// <summary>
        /// Kept until SetProbeToneFrequency, or a tymp start with a frequency above zero, replaces
        /// it. The tymp curve generator and TympCurveStarted both use it.
        /// </summary>
        private int _probeToneFrequency = 226;
        /// <summary>
        /// Pressure reported with the reflex online values. UpdatePressure, SetTargetPressure or a
        /// manual tymp start sets it.
        /// </summary>
        private double _targetPressure;
        private MeasurementType _measurementType = MeasurementType.Idle;
        /// <summary>
        /// Admittance reported as the baseline in every CurrentValuesChanged call. Each tymp sweep
        /// replaces it with the base point of its generated curve.
        /// </summary>
        private Complex _baseline = new Complex(1.0, 0.0);

        protected DemoDeviceBase(ILogger logger)
        {
            Logger = logger;
            StateMachine = new DevMeasurementStateMachine(logger);
            // The probe starts sealed, and Connected reports this status to the status sink.
            CurrentProbeStatus = ProbeStatus.Sealed;
        }

        protected ILogger Logger { get; private set; }

        public string Name { get; protected set; }

        public Ear CurrentEar { get; protected set; }

        internal DevMeasurementStateMachine StateMachine { get; private set; }

        internal ITympDeviceSettings TympDeviceSettings { get; private set; }

        internal IReflexDeviceSettings ReflexDeviceSettings { get; private set; }

        internal IImmittanceStatusSink ImmittanceStatusSink { get; private set; }

        internal ITympDataSink TympDataSink { get; private set; }

        internal IReflexDataSink ReflexDataSink { get; private set; }

        internal IETFPDataSink ETFPDataSink { get; private set; }

        internal ProbeStatus CurrentProbeStatus { get; private set; }

        internal UnitTestLog TestLog { get { return _testLog; } }

        internal void MySleep(int ms)
        {
            _sleeper.Sleep(ms);
        }

        internal void LogVerbose(string text)
        {
            Logger.WriteVerbose(text);
        }

        #region IImmittanceDevice

        public bool IsConnected { get { return _isConnected; } }

        public bool IsPresent { get { return true; } }

        public virtual DeviceInfo DeviceInfo
        {
            get { return GetDemoDeviceInfo(Name, DeviceType.OtoFlex, DeviceSubType.OTOflexDemo); }
        }

        public virtual HardwareInfo HardwareInfo
        {
            get { return new HardwareInfo(null, null); }
        }

        protected static DeviceInfo GetDemoDeviceInfo(string name, DeviceType deviceType, DeviceSubType deviceSubType)
        {
            return new DeviceInfo(name, "DEMO", "DEMO", string.Empty, deviceType, deviceSubType);
        }

        public virtual bool Connect()
        {
            // Only the first call after a disconnect reports Connected. Repeated calls change
            // nothing and still return true.
            if (!_isConnected)
            {
                _isConnected = true;
                Connected();
            }
            return true;
        }

        /// <summary>
        /// Tells the status sink, as a device does once its link is up.
        /// </summary>
        protected virtual void Connected()
        {
            if (ImmittanceStatusSink != null)
            {
                ImmittanceStatusSink.Connected();
                ImmittanceStatusSink.ProbeStatusChanged(CurrentProbeStatus);
                ImmittanceStatusSink.EarChanged(CurrentEar);
            }
        }

        public virtual void Disconnect()
        {
            if (!_isConnected)
            {
                return;
            }
            // Abort runs while still connected. Running measurements are flagged to stop, and
            // MeasurementAborted is reported before Disconnected.
            Abort();
            _isConnected = false;
            if (ImmittanceStatusSink != null)
            {
                ImmittanceStatusSink.Disconnected();
            }
        }

        public void SetStatusSink(IImmittanceStatusSink sink)
        {
            ImmittanceStatusSink = sink;
        }

        public virtual void SetEar(Ear ear)
        {
            CurrentEar = ear;
        }

        public void SetProbeToneFrequency(int probeToneFrequency)
        {
            _probeToneFrequency = probeToneFrequency;
        }

        /// <summary>
        /// Stops whatever runs: the tymp sweep and ETFP at their next point, the reflex run at its
        /// next sample.
        /// </summary>
        public void Abort()
        {
            // The tymp and ETFP loops poll these flags after each delay, so they stop at the next
            // point and report their own abort to their sink.
            StateMachine.RequestFullTympMeasurementStop();
            StateMachine.IsEtfpRunning = false;
            StateMachine.StopReflexMeasurement();
            if (ImmittanceStatusSink != null)
            {
                ImmittanceStatusSink.MeasurementAborted();
            }
        }

        public void UpdateDeviceSoundOptions(DeviceSoundOptions deviceSoundOptions)
        {
        }

        public void UpdateAutoStartHighSensitivityEnabled(bool autoStartHighSensitivityEnabled)
        {
        }

        public virtual MeasurementType MeasurementType
        {
            get { return _measurementType; }
            set { _measurementType = value; }
        }

        /// <summary>
        /// The status is stored before the sink is told, so CurrentProbeStatus already holds it
        /// during the callback.
        /// </summary>
        internal virtual void SetProbeStatus(ProbeStatus status)
        {
            CurrentProbeStatus = status;
            if (ImmittanceStatusSink != null)
            {
                ImmittanceStatusSink.ProbeStatusChanged(status);
            }
        }

        /// <summary>
        /// Passed to every reflex presentation of the runs started after this call.
        /// </summary>
        internal void SetIsSequence(bool isSequence)
        {
            _isSequence = isSequence;
        }

        /// <summary>
        /// A demo device goes on with the next sequence step only when told; a single
        /// measurement has nothing to wait for.
        /// </summary>
        protected internal virtual void SequenceStepCompleted()
        {
        }

        protected void SetTargetPressure(double pressure)
        {
            _targetPressure = pressure;
        }

        #endregion

        #region ITympDevice

        public void SetTympDataSink(ITympDataSink sink)
        {
            TympDataSink = sink;
        }

        public void StartTympMeasurement(ITympDeviceSettings tympSettings, bool isManual = false, double? manualTympPressure = null)
        {
            TympDeviceSettings = tympSettings;
            CurrentEar = tympSettings.Ear;
            // A frequency of zero or below keeps the one already in use.
            if (tympSettings.ProbeToneFrequency > 0)
            {
                _probeToneFrequency = tympSettings.ProbeToneFrequency;
            }
            if (manualTympPressure.HasValue)
            {
                _targetPressure = manualTympPressure.Value;
            }
            // Clears any stop request left from an earlier sweep; otherwise that request would end
            // the new sweep at its first point.
            StateMachine.TympStopRequest = TympStopRequest.NoRequest;
            StartTympMeasurementAsync(isManual);
        }

        internal abstract void StartTympMeasurementAsync(bool isManual);

        public void StopTympButKeepPressure()
        {
            // The same stop as the tymp part of Abort, but without MeasurementAborted on the
            // status sink.
            StateMachine.RequestFullTympMeasurementStop();
        }

        public void UpdatePressure(double pressure)
        {
            _targetPressure = pressure;
            if (ImmittanceStatusSink != null)
            {
                // The current baseline is reported as the admittance at the new pressure.
                ImmittanceStatusSink.CurrentValuesChanged(_baseline, new AdmittancePressurePoint(pressure, _baseline), DateTime.Now);
            }
        }

        /// <summary>
        /// Sweeps the pressure from one end to the other, handing each point of a generated curve
        /// to the tymp sink at the pump's pace. A stop request ends the curve as aborted; a
        /// request for a new curve starts the sweep over.
        /// </summary>
        internal void MakePressureSweep(int pumpSpeed, SweepDirection sweepDirection, int minimumPressure, int maximumPressure,
            bool isManual, bool tympTypeCalculationEnabled, TympMeasurementStopCriteria stopCriteria)
        {
            var generator = new GenerateTympCurve(_probeToneFrequency, true);
            TympCurve curve = generator.GetNewTympCurve(minimumPressure, maximumPressure, sweepDirection, stopCriteria, pumpSpeed);
            // Set before the first point, so online values during this sweep use this curve's
            // baseline.
            _baseline = curve.GetBasePoint().AdmittancePressurePoint.Admittance;

            if (TympDataSink != null)
            {
                TympDataSink.TympCurveStarted(CurrentEar, _probeToneFrequency, ToSweepSpeed(pumpSpeed, isManual), sweepDirection, ProbeType.Screener, tympTypeCalculationEnabled);
            }
            for (int i = 0; i < curve.Count; i++)
            {
                TympAdmittancePressurePointInfo point = curve.GetPoint(i);
                // The delay comes before the stop check, so a stop requested during the delay
                // drops that point unsent.
                _sleeper.Sleep(point.Sleep);

                TympStopRequest request = StateMachine.PossiblyStopTympMeasurement();
                if (request == TympStopRequest.FullStopRequest)
                {
                    if (TympDataSink != null)
                    {
                        TympDataSink.TympCurveAborted();
                    }
                    // A full stop returns without TympCurveCompleted and without calling
                    // SequenceStepCompleted.
                    MeasurementType = MeasurementType.Idle;
                    return;
                }
                if (request == TympStopRequest.MakeNewCurveRequest)
                {
                    if (TympDataSink != null)
                    {
                        TympDataSink.TympCurveAborted();
                    }
                    // A new-curve request restarts the whole sweep with the same parameters and a
                    // freshly generated curve. Each restart nests one more call.
                    StateMachine.IsTympRunning = true;
                    MakePressureSweep(pumpSpeed, sweepDirection, minimumPressure, maximumPressure, isManual, tympTypeCalculationEnabled, stopCriteria);
                    return;
                }

                if (TympDataSink != null)
                {
                    TympDataSink.TympPointsMeasured(new List<AdmittancePressurePoint> { point.AdmittancePressurePoint });
                }
                if (ImmittanceStatusSink != null)
                {
                    ImmittanceStatusSink.CurrentValuesChanged(_baseline, point.AdmittancePressurePoint, DateTime.Now);
                }
            }

            // Reached only when every point was sent. The curve completes, the device goes idle,
            // and the sequence hook runs last.
            StateMachine.IsTympRunning = false;
            if (TympDataSink != null)
            {
                TympDataSink.TympCurveCompleted(false);
            }
            MeasurementType = MeasurementType.Idle;
            SequenceStepCompleted();
        }

        private static TympSweepSpeed ToSweepSpeed(int pumpSpeed, bool isManual)
        {
            if (isManual)
            {
                return TympSweepSpeed.Manual;
            }
            // The sign only gives the direction. E.g. -150 becomes 150 and maps to Speed200;
            // anything above 400 maps to Speed600.
            int speed = Math.Abs(pumpSpeed);
            if (speed <= 50) return TympSweepSpeed.Speed50;
            if (speed <= 100) return TympSweepSpeed.Speed100;
            if (speed <= 200) return TympSweepSpeed.Speed200;
            if (speed <= 400) return TympSweepSpeed.Speed400;
            return TympSweepSpeed.Speed600;
        }

        #endregion

        #region IReflexDevice

        public void SetReflexDataSink(IReflexDataSink sink)
        {
            ReflexDataSink = sink;
        }

        /// <summary>
        /// Runs every stimulus output / signal combination of the settings, level by level, on a
        /// task of its own.
        /// </summary>
        public void StartReflexMeasurement(IReflexDeviceSettings settings)
        {
            ReflexDeviceSettings = settings;
            CurrentEar = settings.Ear;
            // Each start gets a fresh state machine, which drops whatever an earlier run left
            // behind, including a paused measurement.
            StateMachine = new DevMeasurementStateMachine(Logger);
            StateMachine.ReflexMeasurementState = MeasurementState.Running;
            StateMachine.InitNumberOfRemainingThresholdChecks(settings);

            // Every output is paired with every signal, outputs outer. E.g. 2 outputs and 3
            // signals give 6 combos: (o1,s1), (o1,s2), (o1,s3), (o2,s1) and so on.
            var combos = (from output in settings.DeviceStimulusOutputs
                          from signal in settings.SignalTypes
                          select new Tuple<StimulusOutput, ReflexSignalType>(output, signal)).ToArray();
            var description = new ReflexMeasurementDescription(combos, settings.ThresholdStimulusStartLevel);
            // The run goes on in the background, and this call returns at once.
            Task.Factory.StartNew(() => RunReflexMeasurement(description));
        }

        /// <summary>
        /// Goes on with a paused run (resume) at its paused level, or ends it.
        /// </summary>
        public void ResumeReflexMeasurement(bool resume, bool isHighSoundPause)
        {
            ReflexMeasurementDescription? toResume = StateMachine.MeasurementToBeResumed;
            // Without resume, or with nothing paused to resume, the run ends as a stop.
            if (!resume || toResume == null)
            {
                StateMachine.StopReflexMeasurement();
                return;
            }
            // The new state machine is built from the current one before the completed combos are
            // asked for.
            StateMachine = new DevMeasurementStateMachine(StateMachine);
            StateMachine.ReflexMeasurementState = MeasurementState.MeasurementResumed;
            // Built from the paused description, leaving out the combos already completed and
            // keeping the paused TurnItUp.
            var remaining = new ReflexMeasurementDescription(toResume.Value, StateMachine.GetCompletedCombos(false), toResume.Value.TurnItUp);
            Task.Factory.StartNew(() => RunReflexMeasurement(remaining));
        }

        private void RunReflexMeasurement(ReflexMeasurementDescription description)
        {
            // Settings are read once per run. A later StartReflexMeasurement replaces the property
            // but not this run's copy.
            IReflexDeviceSettings settings = ReflexDeviceSettings;
            // One maker serves every combo of this run, with the state machine and reflex sink
            // current at its start.
            var maker = new BasicReflexMeasurementMaker(this, StateMachine, settings, ReflexDataSink, _sleeper, Logger, _testLog);
            Tuple<StimulusOutput, ReflexSignalType>[] combos = description.Combos;
            for (int c = 0; c < combos.Length; c++)
            {
                // Threshold finding starts over for each combo.
                StateMachine.InitThresholdFinding(settings.ReflexType);
                double level = description.FirstLevel;
                double maxLevel = settings.ThresholdStimulusMaxLevel;
                if (settings.ReflexType == ReflexType.Screening)
                {
                    // A screening plays each signal from its own start level, one step up per presentation.
                    level = settings.ReflexScreeningStartLevels[combos[c].Item2];
                    // E.g. start 80, 3 presentations and step 5 give a maximum of 90. Level 80 is
                    // not last (85 ≤ 90); level 90 is (95 > 90).
                    maxLevel = level + (settings.MaxNumberOfScreeningPresentations - 1) * settings.StimulusIncrementLevel;
                }
                // For a decay, level equals maxLevel, so with a positive step isLastLevel is true
                // at once and each combo gets one presentation. The combo index c selects the
                // level.
                if (settings.ReflexType == ReflexType.Decay)
                {
                    // A decay plays one level: the screen's, or in a sequence the one after the threshold found before.
                    level = maxLevel = settings.UseManualSettings ? settings.ManualDecayStimulusLevel : settings.GetStimulusLevelForDecay(c);
                }
                bool? turnItUp = description.TurnItUp;
                while (true)
                {
                    // Last when one more step would pass the maximum. A last level ends the combo
                    // even if the result asks for more.
                    bool isLastLevel = level + settings.StimulusIncrementLevel > maxLevel;
                    var input = new ReflexMeasurementInputValue(turnItUp, level, isLastLevel);
                    ReflexMeasurementReturnValue result = maker.MakeReflexMeasurement(CurrentEar, combos[c].Item2, combos[c].Item1,
                        settings.ReflexType, c == combos.Length - 1, input, _isSequence);
                    // The finding state carries over between presentations of one combo;
                    // InitThresholdFinding resets it for the next combo.
                    StateMachine.MyThresholdFinding = result.GetFindingState(settings, StateMachine.MyThresholdFinding);

                    if (result.NewState == MeasurementState.MeasurementPaused)
                    {
                        // The stored description holds all combos of this run, with the paused
                        // level and direction. ResumeReflexMeasurement later leaves out the
                        // completed ones.
                        StateMachine.MeasurementToBeResumed = new ReflexMeasurementDescription(combos, result.Level, result.TurnItUp);
                        StateMachine.ReflexMeasurementState = MeasurementState.Paused;
                        if (ReflexDataSink != null)
                        {
                            ReflexDataSink.ReflexMeasurementPaused(result.Level);
                        }
                        // Returns without Completed, so the state stays Paused until the run is
                        // resumed or stopped.
                        return;
                    }
                    if (result.NewState == MeasurementState.MeasurementStopped)
                    {
                        // A stop returns and leaves the reflex state as it is.
                        return;
                    }
                    if (result.NewState == MeasurementState.SequenceStepCompleted)
                    {
                        // A completed sequence step ends the whole run, remaining combos included.
                        StateMachine.ReflexMeasurementState = MeasurementState.Completed;
                        return;
                    }
                    if (result.NewState == MeasurementState.WaitForNextMeasurement || isLastLevel)
                    {
                        // Either way, the next combo starts again from the description's first
                        // level.
                        break;
                    }
                    turnItUp = result.TurnItUp;
                    // Otherwise the result sets the direction and the next level for the following
                    // presentation.
                    level = result.GetNextLevel(settings);
                }
            }
            // Reached only after every combo ran to its end.
            StateMachine.ReflexMeasurementState = MeasurementState.Completed;
        }

        /// <summary>
        /// The device's stimulus limits: the calibrated maximum of the demo calibration.
        /// </summary>
        public Dictionary<ReflexSignalType, int> GetMaxStimulusLevel(ContraPhoneType contraPhoneType, bool pulsedStimulus)
        {
            var result = new Dictionary<ReflexSignalType, int>();
            // A new dictionary on each call, with the same cap for all five signals. E.g. pulsed
            // through a TDH39 gives 100; continuous through any other phone gives 110.
            foreach (ReflexSignalType signal in new[] { ReflexSignalType.Freq500Hz, ReflexSignalType.Freq1kHz, ReflexSignalType.Freq2kHz, ReflexSignalType.Freq4kHz, ReflexSignalType.BBN })
            {
                // Pulsed tones are 5 dB lower; a TDH39 contra phone reaches 5 dB less than an insert.
                int max = 110 - (pulsedStimulus ? 5 : 0) - (contraPhoneType == ContraPhoneType.TDH39 ? 5 : 0);
                result[signal] = max;
            }
            return result;
        }

        internal void ClearReflexValues()
        {
            _reflexValues.Clear();
        }

        internal void AddReflexValue(double time, double admittance)
        {
            _reflexValues.Add(new AdmittanceTimePoint(time, admittance, 0));
            // Points go out in small packets, as the device sends them.
            if (_reflexValues.Count >= 8 && ReflexDataSink != null)
            {
                // The packet is a copy, because the buffer is cleared and reused. E.g. 20 samples
                // go out as two packets of 8, and the last 4 wait for SendRemainingReflexValues.
                ReflexDataSink.ReflexPointsMeasured(new List<AdmittanceTimePoint>(_reflexValues));
                _reflexValues.Clear();
            }
        }

        internal void SendRemainingReflexValues(ReflexSignalType signalType)
        {
            if (_reflexValues.Count > 0 && ReflexDataSink != null)
            {
                ReflexDataSink.ReflexPointsMeasured(new List<AdmittanceTimePoint>(_reflexValues));
            }
            // Cleared even without a sink, so no samples carry over into the next curve.
            _reflexValues.Clear();
        }

        internal void UpdateOnlineValues(double admittance, ReflexSignalType signalType)
        {
            if (ImmittanceStatusSink != null)
            {
                // Reflex admittance is sent as a real-only value at the target pressure, against
                // the tymp baseline.
                ImmittanceStatusSink.CurrentValuesChanged(_baseline, new AdmittancePressurePoint(_targetPressure, new Complex(admittance, 0)), DateTime.Now);
            }
        }

        internal void NotifyAboutReflexStop(ReflexSignalType signalType)
        {
            // On an abort, unsent samples are dropped rather than sent.
            _reflexValues.Clear();
            if (ReflexDataSink != null)
            {
                ReflexDataSink.ReflexCurveAborted();
            }
        }

        #endregion

        #region IETFPDevice

        public void SetETFPDataSink(IETFPDataSink sink)
        {
            ETFPDataSink = sink;
        }

        /// <summary>
        /// Runs a generated ETFP sweep (pressure over time with its tube openings) on a task.
        /// </summary>
        public void StartMeasurement(IETFPDeviceSettings etfpDeviceSettings)
        {
            // Set before the task starts, so a StopPump right after this call is already seen at
            // the first point.
            StateMachine.IsEtfpRunning = true;
            MeasurementType = MeasurementType.ETFP;
            Task.Factory.StartNew(() =>
            {
                // These values are fixed here. The same values go to the generator and to
                // ETFPCurveStarted, so the reported curve matches the generated one.
                const int sweepSpeed = 50;
                const double positivePressure = 400;
                const double negativePressure = -400;
                var generator = new GenerateETFPCurve(sweepSpeed, SweepDirection.Positive, positivePressure, negativePressure);
                List<KeyValuePair<PressureTimePoint, ETFPTubeOpening>> curve = generator.GetNewETFPCurve();
                if (ETFPDataSink != null)
                {
                    ETFPDataSink.ETFPCurveStarted(CurrentEar, sweepSpeed, SweepDirection.Positive, positivePressure, negativePressure);
                }
                var openings = new List<ETFPTubeOpening>();
                foreach (var point in curve)
                {
                    // Each point waits 100 ms first, so a stop takes effect within one point.
                    _sleeper.Sleep(100);
                    if (!StateMachine.IsEtfpRunning)
                    {
                        if (ETFPDataSink != null)
                        {
                            ETFPDataSink.ETFPCurveAborted();
                        }
                        return;
                    }
                    // Only points that carry a tube opening add to the list handed to
                    // ETFPCurveCompleted.
                    if (point.Value != null)
                    {
                        openings.Add(point.Value);
                    }
                    if (ETFPDataSink != null)
                    {
                        ETFPDataSink.ETFPPointsMeasured(new List<PressureTimePoint> { point.Key });
                    }
                }
                StateMachine.IsEtfpRunning = false;
                MeasurementType = MeasurementType.Idle;
                if (ETFPDataSink != null)
                {
                    ETFPDataSink.ETFPCurveCompleted(openings);
                }
            });
        }

        public void StopPump()
        {
            // The running sweep sees this after its current 100 ms wait and reports the curve as
            // aborted.
            StateMachine.IsEtfpRunning = false;
        }

        #endregion
    }
}
