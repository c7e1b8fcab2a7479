/*
 * Runs reflex measurements on the connected device and turns the device's reply strings into
 * admittance points and completion events for a data sink. StartReflexMeasurement stores the
 * settings and picks a threshold, decay or Y-recorder start. Each start creates a fresh curve
 * list, which Handle_REFD fills point by point and Handle_REFEND reads, reports and resets before
 * marking the device stopped. The sink must be set through SetReflexDataSink first, or nothing
 * starts. A non-null settings field marks a run as active; StopMeasurement clears it, after which
 * REFD replies are dropped and REFEND only logs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using NorsaVel.Devices.ZodiacRaw;
using NorsaVel.Devices.ZodiacRaw.Commands;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.TestModel.Interface.Reflex;
using IxbeVel.Immittance.Zodiac.Commands;
using ValdaVan.Modules.Common.Logger.Interface;
using static System.Math;

namespace IxbeVel.Immittance.Zodiac.Handlers
{
    internal class ReflexMeasurementHandler : HandlerBase
    {
        /// <summary>
        /// Non-null means a run is active. StartReflexMeasurement and SetMeasurementSettings set
        /// it, StopMeasurement clears it, and the REFD and REFEND handlers check it before using
        /// any data.
        /// </summary>
        private IReflexDeviceSettings _deviceSettings;
        /// <summary>
        /// While this is null, StartReflexMeasurement sends nothing.
        /// </summary>
        private IReflexDataSink _reflexDataSink;
        private ReflexType _currentReflexType;
        /// <summary>
        /// Holds the points of the current run in arrival order. The first point supplies the
        /// baseline reported at REFEND. A new list is created at each start, after each REFEND and
        /// in SetMeasurementSettings.
        /// </summary>
        private List<AdmittanceTimePoint> _reflexDataCurve;
        private readonly IReflexThresholdDefaultValues _reflexThresholdDefaultValues;
        private readonly IReflexDecayDefaultValues _reflexDecayDefaultValues;
        /// <summary>
        /// Set by callers together with ThresholdDetected. Handle_REFEND compares it with the
        /// reply's signal type to decide whether to force a Normal threshold status.
        /// </summary>
        private ReflexSignalType _currentReflexSignalType = ReflexSignalType.Unknown;

        public ReflexSignalType CurrentReflexSignalType
        {
            get { return _currentReflexSignalType; }
            set { _currentReflexSignalType = value; }
        }

        private bool _thresholdDetected;
        public bool ThresholdDetected
        {
            get { return _thresholdDetected; }
            set { _thresholdDetected = value; }
        }

        public IReflexDataSink ReflexDataSink
        {
            get { return _reflexDataSink; }
        }

        public ReflexMeasurementHandler(ZodiacDevice dev, ILogger logger,
            IReflexThresholdDefaultValues reflexThresholdDefaultValues, IReflexDecayDefaultValues reflexDecayDefaultValues)
            : base(dev, logger)
        {
            _reflexThresholdDefaultValues = reflexThresholdDefaultValues;
            _reflexDecayDefaultValues = reflexDecayDefaultValues;
        }

        public void StartReflexMeasurement(IReflexDeviceSettings settings)
        {
            // The settings are kept even when the checks below reject the start.
            _deviceSettings = settings;
            LogVerbose("StartReflexMeasurement(" + settings.ReflexType + ")");

            // Only one stimulus output and one signal type are supported, because the start
            // methods read index 0 of each array.
            if (settings.DeviceStimulusOutputs.Length != 1 || settings.SignalTypes.Length != 1)
            {
                SendError(new NotImplementedException("ZodiacDevice.StartReflexMeasurement() is NotImplemented for multiple settings"));
                return;
            }

            // All four conditions must hold, including the device reaching idle within the 1000
            // wait passed in. If any fails, the method returns without sending an error.
            if (Dev.IsConnected && _reflexDataSink != null &&
                Dev.ReadyForMeasurement && Dev.WaitForIdleState(1000))
            {
                // Started is called before dispatch. The threshold and decay paths call
                // Dev.Stopped again if their command fails.
                Dev.Started();
                _currentReflexType = settings.ReflexType;
                _reflexDataSink.UpdateGroupId();

                Dev.TrackFeature("PcReflex", _currentReflexType.ToString());
                switch (_currentReflexType)
                {
                    case ReflexType.Threshold:
                        // When UseManualSettings is false, no command is sent here, although
                        // Dev.Started has already been called.
                        if (settings.UseManualSettings) { StartManuelReflexThresholdMeasurement(settings); }
                        break;
                    case ReflexType.Decay:
                        StartReflexDecayMeasurement(settings);
                        break;
                    case ReflexType.YRecorder:
                        StartYRecorder(settings);
                        break;
                    default:
                        SendError(new NotImplementedException("ZodiacDevice.StartReflexMeasurement() " + _currentReflexType.ToString()));
                        break;
                }
            }
        }

        /// <summary>
        /// A high-sound pause (raised by Handle_REFHIGHSOUND) is answered with REFLEXTHCONTINUE.
        /// Any other pause goes through SEQUENCEPAUSE, and only a successful resume tells the sink
        /// with a NaN level.
        /// </summary>
        public void ResumeReflexMeasurement(bool resume, bool isHighSoundPause)
        {
            if (Dev.IsConnected && Dev.ReadyForMeasurement)
            {
                if (isHighSoundPause)
                {
                    Dev.ExecuteCommand(
                        new REFLEXTHCONTINUE_Command(FwConvert.ToFwString(resume)));
                }
                else
                {
                    if (Dev.ExecuteCommand(
                            new SEQUENCEPAUSE_Command(FwConvert.ToFwString(resume))))
                    {
                        if (resume)
                        {
                            _reflexDataSink.ReflexMeasurementPaused(double.NaN);
                        }
                    }
                }
                // Re-enables the heartbeat check that Handle_REFHIGHSOUND turned off.
                Dev.HeartBeatTimeout = true;
            }
        }

        /// <summary>
        /// Does nothing when no run is active. A Y-recorder run is reported as completed with a
        /// zero level and the device's Y-recorder baseline; any other run is reported as aborted.
        /// Clearing the settings makes later REFD replies be ignored.
        /// </summary>
        public void StopMeasurement()
        {
            if (_deviceSettings != null)
            {
                if (_currentReflexType == ReflexType.YRecorder)
                {
                    _reflexDataSink.ReflexCurveCompleted(Complex.Zero, true, true, ThresholdStatus.Normal, Dev.YRecorderBaseline, 0);
                }
                else
                {
                    _reflexDataSink.ReflexCurveAborted();
                }

                _deviceSettings = null;
            }
        }

        public void SetReflexDataSink(IReflexDataSink sink)
        {
            _reflexDataSink = sink;
        }

        /// <summary>
        /// Unlike the threshold path, the pre, stim and post times are not passed through
        /// RoundStimTime. They are converted from seconds to ms with Convert.ToInt32, so 0.25 s
        /// becomes 250. The final 100 matches the decay step used in RoundStimTime.
        /// </summary>
        private void StartReflexDecayMeasurement(IReflexDeviceSettings settings)
        {
            _reflexDataCurve = new List<AdmittanceTimePoint>();
            // The probe is read before the command runs, so ReflexCurveStarted reports the probe
            // that was active when the command was sent.
            var probe = Dev.ActiveProbe;
            int iStim = 0;
            var command = new REFLEXDECAY_Command(Dev.Cache.Ear,
                                settings.DeviceStimulusOutputs[iStim] == StimulusOutput.Left_LowFrequency,
                                settings.ProbeToneFrequency,
                                Convert.ToInt32(settings.ManualDecayStimulusLevel),
                                FwConvertTypes.ToFwValue(settings.SignalTypes[iStim]),
                                Convert.ToInt32(settings.PreTime * 1000),
                                Convert.ToInt32(settings.StimTime * 1000),
                                Convert.ToInt32(settings.PostTime * 1000),
                                Convert.ToInt32(settings.TargetPressure),
                                100);

            // On success the sink is told the curve started and the measurement type is set. On
            // failure Dev.Stopped undoes the earlier Dev.Started.
            if (Dev.ExecuteCommand(command))
            {
                var measurement = settings.ToReflexMeasCond(iStim, settings.ManualDecayStimulusLevel, settings.SignalTypes[iStim]);
                _reflexDataSink.ReflexCurveStarted(Dev.Cache.Ear, probe, measurement);
                Dev.MeasurementType = MeasurementType.ReflexMeasurementDecay;
            }
            else
            {
                Dev.Stopped();
            }
        }

        /// <summary>
        /// No device command is sent here. The curve starts at once and uses
        /// ManualDecayStimulusLevel and the first signal type for the measurement condition.
        /// </summary>
        private void StartYRecorder(IReflexDeviceSettings settings)
        {
            Dev.YRecorderStartedNow();
            var measurement = settings.ToReflexMeasCond(0, settings.ManualDecayStimulusLevel, settings.SignalTypes[0]);
            _reflexDataSink.ReflexCurveStarted(Dev.Cache.Ear, Dev.ActiveProbe, measurement);
            Dev.MeasurementType = MeasurementType.ReflexMeasurementYRecorder;
        }

        /// <summary>
        /// Returns a time in ms. A value inside the inclusive min/max range is rounded to the
        /// nearest multiple of the step: 100 ms for Decay, 120 ms for Threshold. A value outside
        /// the range is replaced by the default for that timing. For example, a 0.5 s Threshold
        /// stim time gives 500/120 = 4.17, which rounds to 4, so 480. Any type other than Threshold
        /// or Decay throws.
        /// </summary>
        public int RoundStimTime(double stimeTimeInSeconds, StimulusTiming stimulusTiming, ReflexType reflexType)
        {
            // YRecorder never uses this step, because the switch below throws for it.
            var reflexTimeStep = reflexType == ReflexType.Decay ? 100 : 120;

            var stimTimeMin = 0d;
            var stimTimeMax = 0d;

            switch (reflexType)
            {
                case ReflexType.Threshold:
                    stimTimeMin = stimulusTiming == StimulusTiming.Pre ? _reflexThresholdDefaultValues.GetPreTimeMin() :
                        (stimulusTiming == StimulusTiming.Stim ? _reflexThresholdDefaultValues.GetStimTimeMin() : _reflexThresholdDefaultValues.GetPostTimeMin());
                    stimTimeMax = stimulusTiming == StimulusTiming.Pre ? _reflexThresholdDefaultValues.GetPreTimeMax() :
                        (stimulusTiming == StimulusTiming.Stim ? _reflexThresholdDefaultValues.GetStimTimeMax() : _reflexThresholdDefaultValues.GetPostTimeMax());
                    break;
                case ReflexType.Decay:
                    stimTimeMin = stimulusTiming == StimulusTiming.Pre ? _reflexDecayDefaultValues.GetPreTimeMin() :
                        (stimulusTiming == StimulusTiming.Stim ? _reflexDecayDefaultValues.GetStimTimeMin() : _reflexDecayDefaultValues.GetPostTimeMin());
                    stimTimeMax = stimulusTiming == StimulusTiming.Pre ? _reflexDecayDefaultValues.GetPreTimeMax() :
                        (stimulusTiming == StimulusTiming.Stim ? _reflexDecayDefaultValues.GetStimTimeMax() : _reflexDecayDefaultValues.GetPostTimeMax());
                    break;
                default:
                    throw new Exception(string.Format("Minimum and max levels not defined for reflextype: {0}", reflexType.ToString()));
            }

            // The default is converted to ms by truncation and is not snapped to the step.
            if (stimeTimeInSeconds < stimTimeMin || stimeTimeInSeconds > stimTimeMax)
            {
                var stimDefaultValue = 0d;

                switch (reflexType)
                {
                    case ReflexType.Threshold:
                        stimDefaultValue = stimulusTiming == StimulusTiming.Pre ? _reflexThresholdDefaultValues.GetPreTimeDefault() :
                            (stimulusTiming == StimulusTiming.Stim ? _reflexThresholdDefaultValues.GetStimTimeDefault() : _reflexThresholdDefaultValues.GetPostTimeDefault());
                        break;
                    case ReflexType.Decay:
                        stimDefaultValue = stimulusTiming == StimulusTiming.Pre ? _reflexDecayDefaultValues.GetPreTimeDefault() :
                            (stimulusTiming == StimulusTiming.Stim ? _reflexDecayDefaultValues.GetStimTimeDefault() : _reflexDecayDefaultValues.GetPostTimeDefault());
                        break;
                    default:
                        throw new Exception(string.Format("Minimum and max levels not defined for reflextype: {0}", reflexType.ToString()));
                }

                return (int)(stimDefaultValue * 1000);
            }

            // Math.Round rounds halves to even. A Decay time of 0.25 s gives 250/100 = 2.5, which
            // rounds to 2, so 200 ms rather than 300.
            return (int)Round(stimeTimeInSeconds * 1000 / reflexTimeStep) * reflexTimeStep;
        }

        private void StartManuelReflexThresholdMeasurement(IReflexDeviceSettings settings)
        {
            _reflexDataCurve = new List<AdmittanceTimePoint>();
            var probe = Dev.ActiveProbe;
            int iStim = 0;
            // The start level comes from ThresholdStimulusStartLevel, and all three times are
            // bounded and snapped to 120 ms by RoundStimTime.
            var command = new REFLEXMAN_Command(Dev.Cache.Ear,
                                settings.DeviceStimulusOutputs[iStim] == StimulusOutput.Left_LowFrequency,
                                settings.ProbeToneFrequency,
                                Convert.ToInt32(settings.ThresholdStimulusStartLevel),
                                FwConvertTypes.ToFwValue(settings.SignalTypes[iStim]),
                                RoundStimTime(settings.PreTime, StimulusTiming.Pre, ReflexType.Threshold), //round to 120 ms
                                RoundStimTime(settings.StimTime, StimulusTiming.Stim, ReflexType.Threshold), //round to 120 ms
                                RoundStimTime(settings.PostTime, StimulusTiming.Post, ReflexType.Threshold), //round to 120 ms
                                Convert.ToInt32(settings.TargetPressure),
                                120);

            if (Dev.ExecuteCommand(command))
            {
                var measurement = settings.ToReflexMeasCond(iStim, settings.ThresholdStimulusStartLevel, settings.SignalTypes[iStim]);
                _reflexDataSink.ReflexCurveStarted(Dev.Cache.Ear, probe, measurement);
                Dev.MeasurementType = MeasurementType.ReflexMeasurementManThreshold;
            }
            else
            {
                Dev.Stopped();
            }
        }

        /// <summary>
        /// Parses one measured point. The reply is split before the active-run check, so an
        /// inactive run just returns. The time field is converted from ms to seconds with 4
        /// decimals, for example 1234.56 becomes 1.2346. Any NaN in the time or in either complex
        /// pair drops the point. A kept point is appended to the curve and sent to the sink alone.
        /// </summary>
        public void Handle_REFD(string arg)
        {
            string[] p = FwStringParser.SplitQuoted(arg);
            if (_deviceSettings == null) return;
            var timeA = FwConvert.ToDouble(p[(int)REFDPositions.TimeRefA]);
            var imagA = FwConvert.ToDouble(p[(int)REFDPositions.ImagYl]);
            var timeR = FwConvert.ToDouble(p[(int)REFDPositions.TimeRefR]);
            var imagR = FwConvert.ToDouble(p[(int)REFDPositions.ImagYr]);
            var levelLeft = FwConvert.ToDouble(p[(int)REFDPositions.PrLeft]);
            var levelRight = FwConvert.ToDouble(p[(int)REFDPositions.PrRight]);
            var timeRef = Math.Round(0.001 * FwConvert.ToDouble(p[(int)REFDPositions.TimeRef]), 4);
            if (double.IsNaN(timeA) || double.IsNaN(imagA) || double.IsNaN(timeR) || double.IsNaN(imagR) || double.IsNaN(timeRef))
                return;
            // The TimeRefA/ImagYl fields form Ya, and the TimeRefR/ImagYr fields form Yr.
            var Ya = new Complex(timeA, imagA);
            var Yr = new Complex(timeR, imagR);

            var admittance = new AdmittanceTimePoint(timeRef, Ya, Yr);
            _reflexDataCurve.Add(admittance);
            _reflexDataSink.ReflexPointsMeasured(new List<AdmittanceTimePoint> { admittance });
        }

        /// <summary>
        /// Finishes a run: works out the baseline, threshold level, status and decay time, reports
        /// them, and starts an empty curve. Dev.Stopped is called whether or not a run was active.
        /// </summary>
        public void Handle_REFEND(string arg)
        {
            string[] p = FwStringParser.SplitQuoted(arg);
            if (_deviceSettings != null && _reflexDataCurve != null)
            {
                // An empty curve gives a NaN baseline, so the list is not read when it has no
                // points.
                var baseline = (_reflexDataCurve.Count > 0) ? _reflexDataCurve.First().Baseline.Value : new Complex(double.NaN, double.NaN);
                var signalType = FwConvertTypes.ToReflexSignalType(p[(int)REFENDPositions.SignalType]);
                var isThresholdVerified = _deviceSettings.DeviceThresholdVerification != ThresholdVerification.None;
                var threshholdStatus = FwConvertTypes.ToThresholdStatus_REFEND(p[(int)REFENDPositions.ThresholdStatus], _currentReflexType);
                var thresholdLevel = FwConvert.ToDouble(p[(int)REFENDPositions.ThresholdLevel]);

                // With no curve detected, the level is reported as NaN whatever the reply
                // contained.
                if (threshholdStatus == ThresholdStatus.NoCurveDetected)
                {
                    thresholdLevel = double.NaN;
                }

                // There is no threshold calculation if manual measurement or same signal type and a threshold has already been detected
                if ((_deviceSettings.UseManualSettings == true) || (signalType == CurrentReflexSignalType && ThresholdDetected == true))
                {
                    threshholdStatus = ThresholdStatus.Normal;
                }

                // Decay time is computed only for Decay runs where the raw value is not -1. The
                // raw value is converted from ms to seconds and PreTime is subtracted. For
                // example, 1500 with PreTime 0.5 gives 1.0. Any other case reports NaN.
                var preTime = _deviceSettings.PreTime;
                var paramDecayTimeValuePre = FwConvert.ToDouble(p[(int)REFENDPositions.DecayTimePre]);
                var paramDecayTimeValuePost = (_currentReflexType == ReflexType.Decay)
                                              && (paramDecayTimeValuePre != -1)
                                                  ? Round(0.001 * paramDecayTimeValuePre - preTime, 4)
                                                  : double.NaN;
                _reflexDataSink.ReflexCurveCompleted(thresholdLevel, true, isThresholdVerified, threshholdStatus, baseline, paramDecayTimeValuePost);

                _reflexDataCurve = new List<AdmittanceTimePoint>();
            }
            else
            {
                LogVerbose("Received REFEND without active Reflex measurement (REFSTART not received)");
            }

            Dev.Stopped();
        }

        public void Handle_REFHIGHSOUND(string arg)
        {
            // Turns off the heartbeat check until ResumeReflexMeasurement turns it back on. The
            // first reply field is the noise threshold given to the sink.
            Dev.HeartBeatTimeout = false;
            var parameters = FwStringParser.SplitQuoted(arg);
            var reflexNoiseThreshold = FwConvert.ToDouble(parameters[0]);
            if (_reflexDataSink != null)
            {
                _reflexDataSink.ReflexMeasurementPaused(reflexNoiseThreshold);
            }
        }

        /// <summary>
        /// Marks a run as active without sending any command, so later REFD and REFEND replies are
        /// processed into a new curve.
        /// </summary>
        public void SetMeasurementSettings(IReflexDeviceSettings measurementSettings)
        {
            _deviceSettings = measurementSettings;
            _reflexDataCurve = new List<AdmittanceTimePoint>();
        }
    }
}
