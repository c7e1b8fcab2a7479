/*
 * Holds the current reflex threshold measurement settings and updates them from updated and reset
 * events, each carrying a dictionary keyed by setting id. Both event kinds feed one SetSettings
 * switch, so ids missing from an event keep their previous values. Stimulus levels sit in private
 * fields and are read through getters that choose between the automatic, noise and manual values,
 * while the signal type getters return either the automatic stimulus list or the single manual
 * type. Unlike the other settings, ManualSignalType can also be changed directly through its
 * public setter.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.MeasurementSettings.Interface;

namespace IxbeVel.Immittance.MeasurementSettings.Threshold
{
    public class ReflexThresholdMeasurementSettingsQueryModel : IReflexThresholdMeasurementSettings,
        IQueryModel<IEvent<SettingsModelId>>, IQueryModel<ReflexThresholdMeasurementSettingsUpdatedEvent>, IQueryModel<ReflexThresholdMeasurementSettingsResetEvent>
    {
        /// <summary>
        /// Shared by both level getters: in manual mode it is returned as the start level and as
        /// the maximum level.
        /// </summary>
        private double _manualStimulusLevel;
        private double _stimulusStartLevel;
        private double _stimulusStartLevelNoise;
        private double _stimulusMaxLevel;
        private ReflexSignalType _manualSignalType;

        /// <summary>
        /// Events arriving through the base interface are rejected; only the two typed overloads
        /// apply settings.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public void Process(IEvent<SettingsModelId> ev)
        {
            throw new NotSupportedException();
        }

        public void Reset()
        {
            //Nothing to do here
        }

        public void Process(ReflexThresholdMeasurementSettingsUpdatedEvent ev)
        {
            SetSettings(ev.NewSettings);
        }

        public void Process(ReflexThresholdMeasurementSettingsResetEvent ev)
        {
            SetSettings(ev.DefaultValues);
        }

        /// <summary>
        /// Each value is unboxed to the exact type of its target, so a boxed value of another type,
        /// such as an int under PreTime, throws InvalidCastException. Entries handled before a
        /// failing one stay applied, since nothing is rolled back.
        /// </summary>
        private void SetSettings(Dictionary<ReflexThresholdMeasurementSettingId, object> newSettings)
        {
            foreach (var setting in newSettings)
            {
                switch (setting.Key)
                {
                    case ReflexThresholdMeasurementSettingId.PreTime:
                        PreTime = (double)setting.Value;
                        break;
                    case ReflexThresholdMeasurementSettingId.StimTime:
                        StimTime = (double)setting.Value;
                        break;
                    case ReflexThresholdMeasurementSettingId.PostTime:
                        PostTime = (double)setting.Value;
                        break;
                    case ReflexThresholdMeasurementSettingId.PauseTime:
                        PauseTime = (double)setting.Value;
                        break;
                    case ReflexThresholdMeasurementSettingId.StimulusStartLevel:
                        _stimulusStartLevel = (double)setting.Value;
                        break;
                    case ReflexThresholdMeasurementSettingId.StimulusStartLevelNoise:
                        _stimulusStartLevelNoise = (double)setting.Value;
                        break;
                    case ReflexThresholdMeasurementSettingId.StimulusMaxLevel:
                        _stimulusMaxLevel = (double)setting.Value;
                        break;
                    case ReflexThresholdMeasurementSettingId.StimulusIncrementLevel:
                        StimulusIncrementLevel = (DbStepSize)setting.Value;
                        break;
                    case ReflexThresholdMeasurementSettingId.ThresholdCriterion:
                        var dboffset = (double)setting.Value;
                        ThresholdCriterion = dboffset;
                        break;
                    case ReflexThresholdMeasurementSettingId.ManualSignalType:
                        ManualSignalType = (ReflexSignalType)setting.Value;
                        break;
                    case ReflexThresholdMeasurementSettingId.ManualStimulusLevel:
                        _manualStimulusLevel = (double)setting.Value;
                        break;
                    case ReflexThresholdMeasurementSettingId.ManualStimulusOutput:
                        ManualStimulusOutput = (StimulusOutput)setting.Value;
                        break;
                    case ReflexThresholdMeasurementSettingId.IncludeIpsiThresholdInAutoSequence:
                        IncludeIpsiThresholdInAutoSequence = (bool)setting.Value;
                        break;
                    case ReflexThresholdMeasurementSettingId.IncludeContraThresholdInAutoSequence:
                        IncludeContraThresholdInAutoSequence = (bool)setting.Value;
                        break;
                    case ReflexThresholdMeasurementSettingId.ThresholdVerification:
                        ThresholdVerification = (ThresholdVerification)setting.Value;
                        break;
                    // Both ids write the same property, so if an event carries both, the one
                    // enumerated later wins.
                    case ReflexThresholdMeasurementSettingId.ReflexThresholdAutoStimulus:
                    case ReflexThresholdMeasurementSettingId.ReflexThresholdStimulus:
                        ReflexThresholdAutoStimulus = (IReflexAutoStimulus)setting.Value;
                        break;
                    case ReflexThresholdMeasurementSettingId.ThresholdSearch:
                        ThresholdSearch = (ThresholdSearch)setting.Value;
                        break;
                    // Both ids write TheContraStimulus; when both are present, the later one
                    // enumerated wins.
                    case ReflexThresholdMeasurementSettingId.ContraStimulus:
                    case ReflexThresholdMeasurementSettingId.ContraStimulusType:
                        TheContraStimulus = (ContraStimulus)setting.Value;
                        break;
                    // Unboxed as int, unlike the double stimulus levels, so a double value here
                    // throws InvalidCastException.
                    case ReflexThresholdMeasurementSettingId.MaxAllowedStimulusLevel:
                        MaxAllowedStimulusLevel = (int)setting.Value;
                        break;
                    // The device bump of the defaults has no setting here.
                    case ReflexThresholdMeasurementSettingId.DevicedBump:
                        break;
                    case ReflexThresholdMeasurementSettingId.InitializedFromProvider:
                        InitializedFromProvider = (bool)setting.Value;
                        break;
                    // None is treated as an error just like an unknown id, whereas the manual
                    // tympanometry query model skips None.
                    case ReflexThresholdMeasurementSettingId.None:
                    default:
                        throw new ArgumentOutOfRangeException($"Unexpected Measuremement Setting Id: {setting.Key}");
                }
            }
        }

        public double PreTime { get; private set; }

        public double StimTime { get; private set; }

        public double PostTime { get; private set; }

        public double PauseTime { get; private set; }

        /// <summary>
        /// manualMeasurement takes precedence over the noise flag: (true, any) returns the manual
        /// level, (false, true) the noise start level and (false, false) the normal start level.
        /// </summary>
        public double GetStimulusStartLevel(bool manualMeasurement = false, bool isReflexSignalTypeNoise = false)
        {
            return !manualMeasurement ? isReflexSignalTypeNoise ? _stimulusStartLevelNoise : _stimulusStartLevel : _manualStimulusLevel;
        }

        /// <summary>
        /// Depends only on the manual signal type: Reflex_520Hz, Reflex_1k2kHz and
        /// Reflex_220Hz_to_1k2kHz give true, and every other value gives false.
        /// </summary>
        public bool IsReflexSignalTypeNoise
        {
            get
            {
                var result = false;

                switch (_manualSignalType)
                {
                    case ReflexSignalType.Reflex_520Hz:
                    case ReflexSignalType.Reflex_1k2kHz:
                    case ReflexSignalType.Reflex_220Hz_to_1k2kHz:
                        result = true;
                        break;
                }

                return result;
            }
        }

        /// <summary>
        /// In manual mode this returns the same value as the manual start level, so the start and
        /// maximum levels coincide.
        /// </summary>
        public double GetStimulusMaxLevel(bool manualMeasurement = false)
        {
            return !manualMeasurement ? _stimulusMaxLevel : _manualStimulusLevel;
        }

        public DbStepSize StimulusIncrementLevel { get; private set; }

        public double ThresholdCriterion { get; private set; }

        /// <summary>
        /// A public setter lets callers change the manual type outside of events; doing so also
        /// changes IsReflexSignalTypeNoise and what both signal type getters return outside
        /// sequence mode.
        /// </summary>
        public ReflexSignalType ManualSignalType
        {
            get { return _manualSignalType; }
            set { _manualSignalType = value; }
        }

        public int MaxAllowedStimulusLevel { get; private set; }

        /// <summary>
        /// Sequence mode returns the SignalTypes of the automatic stimulus and throws
        /// NullReferenceException if no automatic stimulus has been set yet; otherwise a new
        /// one-element array with the manual type is returned.
        /// </summary>
        public ReflexSignalType[] GetSignalTypes(bool isSequence)
        {
            ReflexSignalType[] result;

            if (isSequence)
            {
                result = ReflexThresholdAutoStimulus.SignalTypes;
            }
            else
            {
                result = new[] { ManualSignalType };
            }

            return result;
        }

        /// <summary>
        /// Gives the same result as GetSignalTypes in both modes.
        /// </summary>
        public ReflexSignalType[] GetSignalTypesRt(bool isSequence)
        {
            ReflexSignalType[] result;

            if (isSequence)
            {
                var signals = ReflexThresholdAutoStimulus.SignalTypes;
                result = signals;
            }
            else
            {
                result = new[] { ManualSignalType };
            }

            return result;
        }

        public StimulusOutput ManualStimulusOutput { get; private set; }
        public bool IncludeIpsiThresholdInAutoSequence { get; private set; }
        public bool IncludeContraThresholdInAutoSequence { get; private set; }
        public ThresholdVerification ThresholdVerification { get; private set; }

        /// <summary>
        /// Set under either the ReflexThresholdAutoStimulus or the ReflexThresholdStimulus id, and
        /// read by both signal type getters in sequence mode.
        /// </summary>
        public IReflexAutoStimulus ReflexThresholdAutoStimulus { get; private set; }

        public ThresholdSearch ThresholdSearch { get; private set; }
        public ContraStimulus TheContraStimulus { get; private set; }
        public bool InitializedFromProvider { get; private set; }
    }
}
