/*
 * Builds one combined firmware SEQUENCE command from an optional tymp setting and up to three
 * reflex settings (screening, threshold, decay), sends it, then follows the run through firmware
 * callbacks. StartSequenceMeasurement picks out the settings and stores the reflex ones in fields.
 * It also resets the shared ReflexMeasurementHandler's current signal type. Handle_REFSTART later
 * looks those fields up to announce each reflex curve, Handle_REFVERITH marks threshold
 * verification, and Handle_ENDMEASSEQ or StopMeasurement closes the run. The sequence sink must be
 * set before starting, and Dev.Started at start is matched by Dev.Stopped on rejection, stop or
 * end.
 */
using System.Collections.Generic;
using System.Linq;
using NorsaVel.Devices.ZodiacRaw;
using NorsaVel.Devices.ZodiacRaw.Commands;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.TestModel.Interface.Reflex;
using IxbeVel.Immittance.TestModel.Interface.Sequence;
using IxbeVel.Immittance.TestModel.Interface.Tymp;
using IxbeVel.Immittance.Zodiac.Commands;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.Zodiac.Handlers
{
    internal class SequenceMeasurementHandler : HandlerBase
    {
        /// <summary>
        /// The sequence sink is required, since StartSequenceMeasurement refuses to start while it
        /// is null; the tymp and reflex sinks receive the per-curve events.
        /// </summary>
        private ISequenceDataSink _sequenceDataSink;
        private ITympDataSink _tympDataSink;
        private IReflexDataSink _reflexDataSink;

        /// <summary>
        /// Overwritten on every StartSequenceMeasurement call, null when that reflex type was not
        /// requested, and read later by Handle_REFSTART to pick the settings that match the
        /// measurement type the firmware reports.
        /// </summary>
        private IReflexDeviceSettings _reflexScreeningDeviceSettings;
        private IReflexDeviceSettings _reflexThresholdDeviceSettings;
        private IReflexDeviceSettings _reflexDecayDeviceSettings;

        /// <summary>
        /// Shared reflex handler, used here for stimulus-time rounding, the current signal type and
        /// the ThresholdDetected flag.
        /// </summary>
        private readonly ReflexMeasurementHandler _reflexMeasurementHandler;
        /// <summary>
        /// True from a start attempt until the start fails, StopMeasurement runs or the firmware
        /// reports the end of the sequence.
        /// </summary>
        public bool SequenceIsRunning { get; private set; }

        /// <summary>
        /// _isSequence picks the Ended or SinglePerformEnded status at the end; _doReflexScreening
        /// decides whether the end handler also calls Dev.Abort.
        /// </summary>
        private bool _isSequence;
        private bool _doReflexScreening;

        public SequenceMeasurementHandler(ReflexMeasurementHandler reflexMeasurementHandler, ZodiacDevice dev, ILogger logger) : base(dev, logger)
        {
            _reflexMeasurementHandler = reflexMeasurementHandler;
        }

        /// <summary>
        /// Returns true only when the device is connected and ready, a sequence sink is set and the
        /// device accepts the command; any part the settings list lacks is sent with default or
        /// zero values.
        /// </summary>
        public bool StartSequenceMeasurement(IList<IDeviceSettings> deviceSettings, int probeToneFrequency, bool isSequence)
        {
            _isSequence = isSequence;
            SequenceIsRunning = true;

            // SingleOrDefault throws if the list holds more than one tymp setting, or more than
            // one reflex setting of the same type; a missing entry becomes null.
            var tympDeviceSettings = deviceSettings.Where(dev => dev is ITympDeviceSettings).SingleOrDefault() as ITympDeviceSettings;
            var reflexDeviceSettings = deviceSettings.Where(dev => dev is IReflexDeviceSettings).Cast<IReflexDeviceSettings>().ToList();
            _reflexScreeningDeviceSettings = reflexDeviceSettings.Where(dev => dev.ReflexType == ReflexType.ScreeningReflex).SingleOrDefault();
            _reflexThresholdDeviceSettings = reflexDeviceSettings.Where(dev => dev.ReflexType == ReflexType.ThresholdReflex).SingleOrDefault();
            _reflexDecayDeviceSettings = reflexDeviceSettings.Where(dev => dev.ReflexType == ReflexType.DecayReflex).SingleOrDefault();

            var doTymp = tympDeviceSettings != null;
            _doReflexScreening = _reflexScreeningDeviceSettings != null;
            // The settings fields are already overwritten when this check fails, so a refused
            // start still replaces the previous run's reflex settings.
            if (!Dev.IsConnected || _sequenceDataSink == null || !Dev.ReadyForMeasurement)
            {
                SequenceIsRunning = false;
                return false;
            }

            // Paired with Dev.Stopped further down if the device rejects the command.
            Dev.Started();
            // ProbeB selects the screener set of tymp values, any other probe the diagnostic set.
            bool useScreener = Dev.ActiveProbe == ProbeType.ProbeB;

            //-----------------------
            //  Tymp
            //-----------------------

            int tp1 = 0;
            int tp2 = 0;

            // The two pressure limits are ordered by sweep direction: with PositiveSweep tp1 takes
            // the maximum and tp2 the minimum, otherwise the reverse. For example minimum -400 and
            // maximum 200 with a positive sweep give tp1 = 200 and tp2 = -400. Without tymp both
            // stay 0.
            if (doTymp)
            {
                if (useScreener)
                {
                    if (tympDeviceSettings.SweepDirectionScreener == SweepDirection.PositiveSweep)
                    {
                        tp1 = tympDeviceSettings.MaximumPressureScreener;
                        tp2 = tympDeviceSettings.MinimumPressureScreener;
                    }
                    else
                    {
                        tp1 = tympDeviceSettings.MinimumPressureScreener;
                        tp2 = tympDeviceSettings.MaximumPressureScreener;
                    }
                }
                else
                {
                    if (tympDeviceSettings.SweepDirectionDiagnostic == SweepDirection.PositiveSweep)
                    {
                        tp1 = tympDeviceSettings.MaximumPressureDiagnostic;
                        tp2 = tympDeviceSettings.MinimumPressureDiagnostic;
                    }
                    else
                    {
                        tp1 = tympDeviceSettings.MinimumPressureDiagnostic;
                        tp2 = tympDeviceSettings.MaximumPressureDiagnostic;
                    }
                }
            }

            // Pump speed and stop criteria follow the same probe choice and fall back to 0 when no
            // tymp is requested.
            int tp3 = doTymp && useScreener ? tympDeviceSettings.PumpSpeedScreener : doTymp && !useScreener ? tympDeviceSettings.PumpSpeedDiagnostic : 0;
            int tp4 = doTymp && useScreener ? (int)tympDeviceSettings.TympMeasurementStopCriteriaScreener : doTymp && !useScreener ? (int)tympDeviceSettings.TympMeasurementStopCriteriaDiagnostic : 0;

            // Seven stimulus-type slots are sent as they stand, so an unused slot goes out as -1.
            // Screening and then threshold signal types are written by position, which means a
            // threshold type overwrites a screening type in the same slot.
            var stimTypes = new[]
                {
                    -1,
                    -1,
                    -1,
                    -1,
                    -1,
                    -1,
                    -1
                };

            // Screening start levels stay 0 when screening is off or a level is missing from the
            // dictionary; rp2 keeps 0.05 only when screening is off.
            double dp1 = 0;
            double dp2 = 0;
            double dp3 = 0;
            double dp4 = 0;
            double dp5 = 0;
            int rp1 = 0;
            double rp2 = 0.05;

            //----------------
            //  Reflex screening
            //----------------

            if (_doReflexScreening)
            {
                // Ipsi1 goes into dp4 and Ipsi2 into dp3. The command receives dp1, dp2, dp4, dp3,
                // dp5, which sends the levels in the order Cont1, Cont2, Ipsi1, Ipsi2, Ipsi4.
                _reflexScreeningDeviceSettings.ReflexScreeningStartLevels.TryGetValue(ReflexSignalType.Cont1, out dp1);
                _reflexScreeningDeviceSettings.ReflexScreeningStartLevels.TryGetValue(ReflexSignalType.Cont2, out dp2);
                _reflexScreeningDeviceSettings.ReflexScreeningStartLevels.TryGetValue(ReflexSignalType.Ipsi1, out dp4);
                _reflexScreeningDeviceSettings.ReflexScreeningStartLevels.TryGetValue(ReflexSignalType.Ipsi2, out dp3);
                _reflexScreeningDeviceSettings.ReflexScreeningStartLevels.TryGetValue(ReflexSignalType.Ipsi4, out dp5);

                rp1 = _reflexScreeningDeviceSettings.MaxNumberOfScreeningPresentations;
                rp2 = _reflexScreeningDeviceSettings.ReflexCriterion;

                // A signal type the converter maps to -1 leaves its slot unchanged; for example
                // two convertible types fill slots 0 and 1, and slots 2 to 6 stay at -1.
                for (int i = 0; i < _reflexScreeningDeviceSettings.SignalTypes.Length; i++)
                {
                    var type = _reflexScreeningDeviceSettings.SignalTypes[i];
                    var fwValue = FwConvertTypes.ToFwValue(type);

                    if (fwValue != -1)
                    {
                        stimTypes[i] = fwValue;
                    }
                }
            }

            //----------------
            //  Reflex threshold
            //----------------

            double rtp1 = 0.05;
            // These defaults are sent whenever no threshold settings were given.
            ThresholdVerification rtp2 = ThresholdVerification.NoThresholdVerification;
            double rtp3 = 480;
            double rtp4 = 960;
            double rtp5 = 720;
            double rtp6 = 70;
            double rtp7 = 60;
            double rtp8 = 100;
            bool rtp9 = false;
            bool rtp10 = false;
            double rtp11 = 0;

            if (_reflexThresholdDeviceSettings != null)
            {
                rtp1 = _reflexThresholdDeviceSettings.ReflexCriterion;
                rtp2 = _reflexThresholdDeviceSettings.DeviceThresholdVerification;
                // Stimulus times pass through the reflex handler's rounding for the threshold
                // reflex before they are sent.
                rtp3 = _reflexMeasurementHandler.RoundStimTime(_reflexThresholdDeviceSettings.PreTime, StimulusTiming.PreStim, ReflexType.ThresholdReflex);
                rtp4 = _reflexMeasurementHandler.RoundStimTime(_reflexThresholdDeviceSettings.StimTime, StimulusTiming.Stim, ReflexType.ThresholdReflex);
                rtp5 = _reflexMeasurementHandler.RoundStimTime(_reflexThresholdDeviceSettings.PostTime, StimulusTiming.PostStim, ReflexType.ThresholdReflex);
                rtp6 = _reflexThresholdDeviceSettings.ThresholdStimulusStartLevel;
                rtp7 = _reflexThresholdDeviceSettings.ThresholdStimulusStartLevelNoise;
                rtp8 = _reflexThresholdDeviceSettings.ThresholdStimulusMaxLevel;
                // Each output port becomes a separate flag that is true when the settings list
                // that port.
                rtp9 = _reflexThresholdDeviceSettings.DeviceStimulusOutputs.Contains(StimulusOutput.Port1);
                rtp10 = _reflexThresholdDeviceSettings.DeviceStimulusOutputs.Contains(StimulusOutput.Port2);
                rtp11 = _reflexThresholdDeviceSettings.TargetPressure;
                // Same slot filling as for screening: a threshold run with three convertible types
                // replaces slots 0 to 2 and keeps any screening values in slots 3 to 6.
                for (int i = 0; i < _reflexThresholdDeviceSettings.SignalTypes.Length; i++)
                {
                    var type = _reflexThresholdDeviceSettings.SignalTypes[i];
                    var fwValue = FwConvertTypes.ToFwValue(type);

                    if (fwValue != -1)
                    {
                        stimTypes[i] = fwValue;
                    }
                }
            }

            //----------------
            //  Reflex decay
            //----------------

            bool rdp1 = false;
            bool rdp2 = false;
            bool rdp3 = false;
            bool rdp4 = false;
            int rdp5 = 2000;
            int rdp6 = 10000;
            int rdp7 = 3000;
            double rdp8 = 0;

            if (_reflexDecayDeviceSettings != null)
            {
                rdp1 = _reflexDecayDeviceSettings.DeviceStimulusOutputs.Contains(StimulusOutput.Port1);
                rdp2 = _reflexDecayDeviceSettings.DeviceStimulusOutputs.Contains(StimulusOutput.Port2);
                rdp3 = _reflexDecayDeviceSettings.SignalTypes.Contains(ReflexSignalType.Cont1);
                rdp4 = _reflexDecayDeviceSettings.SignalTypes.Contains(ReflexSignalType.Cont2);
                rdp5 = _reflexMeasurementHandler.RoundStimTime(_reflexDecayDeviceSettings.PreTime, StimulusTiming.PreStim, ReflexType.DecayReflex);
                rdp6 = _reflexMeasurementHandler.RoundStimTime(_reflexDecayDeviceSettings.StimTime, StimulusTiming.Stim, ReflexType.DecayReflex);
                rdp7 = _reflexMeasurementHandler.RoundStimTime(_reflexDecayDeviceSettings.PostTime, StimulusTiming.PostStim, ReflexType.DecayReflex);
                rdp8 = _reflexDecayDeviceSettings.TargetPressure;
            }

            // The firmware constructor depends on argument order. For doTymp and screening, each
            // boolean is turned into the firmware string form and then parsed into a short, so
            // Convert.ToInt16 throws if that form is not numeric. Threshold levels are cast to
            // int, which truncates toward zero: a start level of 70.9 is sent as 70.
            var command = new SEQUENCE_Command(
                probeToneFrequency,
                System.Convert.ToInt16(FwConvert.ToFwString(doTymp)),
                tp1, tp2, tp3, tp4,
                System.Convert.ToInt16(FwConvert.ToFwString(_doReflexScreening)),
                rp1, rp2,
                dp1, dp2, dp4, dp3, dp5,
                FwConvert.ToFwString(rtp9), FwConvert.ToFwString(rtp10), rtp1,
                FwConvertTypes.ToFwInt(rtp2),
                (int)rtp3, (int)rtp4, (int)rtp5, rtp11, 0, (int)rtp6, (int)rtp8, (int)rtp7, (int)rtp8,
                stimTypes[0], stimTypes[1], stimTypes[2], stimTypes[3], stimTypes[4], stimTypes[5], stimTypes[6],
                FwConvert.ToFwString(rdp1), FwConvert.ToFwString(rdp2), FwConvert.ToFwString(rdp3), FwConvert.ToFwString(rdp4),
                rdp5, rdp6, rdp7, rdp8, 0, 0, 0);

            // On acceptance the status reports either a full sequence or a single perform,
            // according to isSequence.
            if (Dev.ExecuteCommand(command, false))
            {
                _sequenceDataSink.StatusChanged(isSequence ? SequenceStateEnum.Started : SequenceStateEnum.SinglePerformStarted);
                // Resetting to None makes the first REFSTART of this run count as a signal-type
                // change, which clears ThresholdDetected and starts a new reflex group.
                _reflexMeasurementHandler.CurrentReflexSignalType = ReflexSignalType.None;

                if (doTymp)
                {
                    // The sweep speed reported to the sink is always Fast here, whatever pump
                    // speed was sent.
                    _tympDataSink.TympCurveStarted(tympDeviceSettings.Ear, tympDeviceSettings.ProbeToneFrequency, TympSweepSpeed.Fast, useScreener ? tympDeviceSettings.SweepDirectionScreener : tympDeviceSettings.SweepDirectionDiagnostic, Dev.ActiveProbe, useScreener ? tympDeviceSettings.TympTypeCalculationEnabledScreener : tympDeviceSettings.TympTypeCalculationEnabledDiagnostic);
                    _sequenceDataSink.StepChanged(SequenceMeasurementEnum.Tymp);
                }

                // Set even when no tymp was requested, so a stop before the first REFSTART reports
                // a completed tymp curve rather than an aborted reflex curve.
                Dev.MeasurementType = MeasurementType.Tymp;

                return true;
            }

            // The command was rejected, so the running flag and the earlier Dev.Started call are
            // undone.
            SequenceIsRunning = false;
            Dev.Stopped();
            return false;
        }


        /// <summary>
        /// The current measurement type decides which sink is told: a tymp curve is completed, a
        /// reflex curve is aborted, and any other type notifies no curve sink. The sequence status
        /// then goes to Aborting and the device is marked stopped. Each sink is null-checked, so
        /// this can run before the setters.
        /// </summary>
        public void StopMeasurement()
        {
            switch (Dev.MeasurementType)
            {
                case MeasurementType.Tymp:
                    {
                        if (_tympDataSink != null)
                        {
                            _tympDataSink.TympCurveCompleted(false);
                        }
                        break;
                    }
                case MeasurementType.ReflexIpsiScreening:
                case MeasurementType.ReflexContralateralScreening:
                case MeasurementType.ReflexIpsiThreshold:
                case MeasurementType.ReflexContralateralThreshold:
                case MeasurementType.ReflexDecay:
                    {
                        if (_reflexDataSink != null)
                        {
                            _reflexDataSink.ReflexCurveAborted();
                        }
                        break;
                    }
            }

            if (_sequenceDataSink != null)
            {
                _sequenceDataSink.StatusChanged(SequenceStateEnum.Aborting);
            }

            SequenceIsRunning = false;
            Dev.Stopped();
        }

        /// <summary>
        /// The setters only store the sink, which is used from the next start or callback on.
        /// </summary>
        public void SetSequenceDataSink(ISequenceDataSink sequenceDataSink)
        {
            _sequenceDataSink = sequenceDataSink;
        }

        public void SetTympDataSink(ITympDataSink tympDataSink)
        {
            _tympDataSink = tympDataSink;
        }

        public void SetReflexDataSink(IReflexDataSink reflexDataSink)
        {
            _reflexDataSink = reflexDataSink;
        }

        /// <summary>
        /// Firmware callback for the start of one reflex curve. Tokens: 0 measurement type, 1
        /// signal type, 2 eliciting frequency, 3 pressure, 4 stimulus-output flag.
        /// </summary>
        public void Handle_REFSTART(string arg)
        {
            var tokens = FwStringParser.SplitQuoted(arg, true);

            var measurementType = FwConvertTypes.ToMeasurementType(tokens[0]);
            var reflexSignalType = FwConvertTypes.ToReflexSignalType(tokens[1]);
            var elicitingFrequency = FwConvert.ToDouble(tokens[2]);
            // Decay, threshold and screening types are matched, ipsi or contralateral; any other
            // type gets null settings and is ignored.
            var deviceSettings = measurementType == MeasurementType.ReflexDecay ? _reflexDecayDeviceSettings :
                measurementType == MeasurementType.ReflexIpsiThreshold || measurementType == MeasurementType.ReflexContralateralThreshold ? _reflexThresholdDeviceSettings :
                measurementType == MeasurementType.ReflexIpsiScreening || measurementType == MeasurementType.ReflexContralateralScreening ? _reflexScreeningDeviceSettings : null;

            if (deviceSettings != null)
            {
                // A new signal type starts a new data group and clears the threshold flag, while
                // repeated REFSTARTs with the same type keep both.
                if (reflexSignalType != _reflexMeasurementHandler.CurrentReflexSignalType)
                {
                    _reflexMeasurementHandler.ThresholdDetected = false;
                    _reflexMeasurementHandler.CurrentReflexSignalType = reflexSignalType;
                    _reflexDataSink.UpdateGroupId();
                }

                // The matched settings become the reflex handler's current settings before the
                // measurement condition is built from them.
                _reflexMeasurementHandler.SetMeasurementSettings(deviceSettings);
                var reflexMeasCond = deviceSettings.ToReflexMeasCond(0, elicitingFrequency, reflexSignalType);
                // Reflex type, pressure and stimulus output are then set from the callback tokens
                // rather than from the settings.
                reflexMeasCond.ReflexType = FwConvertTypes.ToReflexType(tokens[0]);
                reflexMeasCond.Pressure = FwConvert.ToDouble(tokens[3]);
                reflexMeasCond.StimulusOutput = FwConvertTypes.ToStimulusOutput(FwConvert.ToBool(tokens[4]));

                _reflexDataSink.ReflexCurveStarted(Dev.Cache.Ear, Dev.ActiveProbe, reflexMeasCond);

                // Screening and threshold map to their own steps, and every other reflex type is
                // reported as the decay step.
                var sequenceMeasurementEnum = reflexMeasCond.ReflexType == ReflexType.ScreeningReflex ? SequenceMeasurementEnum.Screening :
                    reflexMeasCond.ReflexType == ReflexType.ThresholdReflex ? SequenceMeasurementEnum.Threshold : SequenceMeasurementEnum.Decay;
                _sequenceDataSink.StepChanged(sequenceMeasurementEnum);
                // Recording the type lets StopMeasurement abort the reflex curve instead of
                // completing a tymp curve.
                Dev.MeasurementType = measurementType;
            }
        }

        /// <summary>
        /// Firmware callback for the end of the whole run; the status tells a sequence from a
        /// single perform using the flag saved at start.
        /// </summary>
        public void Handle_ENDMEASSEQ(string arg)
        {
            SequenceIsRunning = false;
            if (_sequenceDataSink != null)
            {
                _sequenceDataSink.StatusChanged(_isSequence ? SequenceStateEnum.Ended : SequenceStateEnum.SinglePerformEnded);
            }

            // Dev.Abort is issued only when screening was part of this run, and always before
            // Dev.Stopped.
            if (_doReflexScreening)
            {
                Dev.Abort();
            }

            Dev.Stopped();
        }

        /// <summary>
        /// Tokens: 0 stimulus-output flag, 1 signal type, 2 eliciting frequency. ThresholdDetected
        /// stays true until a REFSTART with a different signal type clears it, and the verification
        /// mode forwarded comes from the current run's threshold settings.
        /// </summary>
        public void Handle_REFVERITH(string arg)
        {
            var tokens = FwStringParser.SplitQuoted(arg, true);
            var stimulusOutput = FwConvertTypes.ToStimulusOutput(FwConvert.ToBool(tokens[0]));
            var reflexSignalType = FwConvertTypes.ToReflexSignalType(tokens[1]);
            var elicitingFrequency = FwConvert.ToDouble(tokens[2]);

            _reflexMeasurementHandler.ThresholdDetected = true;

            if (_reflexDataSink != null)
            {
                _reflexDataSink.ThresholdVerification(stimulusOutput, reflexSignalType, elicitingFrequency, _reflexThresholdDeviceSettings.DeviceThresholdVerification);
            }
        }

    }
}
