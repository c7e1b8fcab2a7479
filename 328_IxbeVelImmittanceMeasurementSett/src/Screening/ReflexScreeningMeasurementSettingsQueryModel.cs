/*
 * Keeps the current reflex screening settings in memory by applying settings-updated and
 * settings-reset events, and answers queries about them through
 * IReflexScreeningMeasurementSettings. Both handled event types pass their dictionary to
 * SetSettings. SetSettings writes the per-frequency start levels, the per-frequency enable flags
 * and MaxNumberOfPresentations, and keys that an event leaves out keep their earlier values. The
 * query methods read those fields and map each signal type onto one of five slots: 500 Hz, 1000
 * Hz, 2000 Hz, 4000 Hz and noise. The timing values and the step size are not stored; they are
 * read from ReflexScreeningDefaultValues on every access.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.MeasurementSettings.Screening
{
    public sealed class ReflexScreeningMeasurementSettingsQueryModel
        : IReflexScreeningMeasurementSettings,
            IQueryModel<IEvent<SettingsModelId>>,
            IQueryModel<ReflexScreeningMeasurementSettingsUpdatedEvent>,
            IQueryModel<ReflexScreeningMeasurementSettingsResetEvent>
    {
        /// <summary>
        /// Start levels and enable flags for the five slots. Until an event sets them they hold the
        /// type defaults of 0.0 and false.
        /// </summary>
        private double _startLevel500Hz;
        private double _startLevel1000Hz;
        private double _startLevel2000Hz;
        private double _startLevel4000Hz;
        private double _startLevelNoise;
        private bool _use500Hz;
        private bool _use1000Hz;
        private bool _use2000Hz;
        private bool _use4000Hz;
        private bool _useNoise;

        /// <summary>
        /// Only ManualStimulusOutput is given a value here. Its setter is private and nothing else
        /// in the class assigns it, so it stays PulsedBothEars.
        /// </summary>
        public ReflexScreeningMeasurementSettingsQueryModel()
        {
            ManualStimulusOutput = StimulusOutput.PulsedBothEars;
        }

        #region Implementation of IQueryModel<out IEvent<IdType>>

        /// <summary>
        /// The generic event overload does not handle events. Only the two concrete event types
        /// below update the model, and an event routed here throws NotSupportedException.
        /// </summary>
        public void Process(IEvent<SettingsModelId> ev)
        {
            throw new NotSupportedException();
        }

        #endregion

        [ExcludeFromCodeCoverage]
        public void Reset()
        {
        }

        /// <summary>
        /// The payload is cast to the concrete Dictionary type, so a payload of any other runtime
        /// type fails with InvalidCastException before any field changes.
        /// </summary>
        public void Process(ReflexScreeningMeasurementSettingsUpdatedEvent ev)
        {
            SetSettings((Dictionary<ReflexScreeningMeasurementSettingId, object>)ev.NewSettings);
        }

        /// <summary>
        /// A reset takes the same path as an update. A defaults dictionary that lacks a key
        /// therefore leaves that setting unchanged rather than resetting it.
        /// </summary>
        public void Process(ReflexScreeningMeasurementSettingsResetEvent ev)
        {
            SetSettings((Dictionary<ReflexScreeningMeasurementSettingId, object>)ev.DefaultValues);
        }

        /// <summary>
        /// Applies each entry in enumeration order. Each value is unboxed to the exact type of its
        /// field, so a boxed int under a start-level key, or a null value, throws. Entries applied
        /// before the throwing one stay applied, and an unknown key throws
        /// ArgumentOutOfRangeException in the same way.
        /// </summary>
        private void SetSettings(
            Dictionary<ReflexScreeningMeasurementSettingId, object> newSettings
        )
        {
            foreach (KeyValuePair<ReflexScreeningMeasurementSettingId, object> kvp in newSettings)
            {
                switch (kvp.Key)
                {
                    case ReflexScreeningMeasurementSettingId.StartLevel500Hz:
                        _startLevel500Hz = (double)kvp.Value;
                        break;
                    case ReflexScreeningMeasurementSettingId.StartLevel1000Hz:
                        _startLevel1000Hz = (double)kvp.Value;
                        break;
                    case ReflexScreeningMeasurementSettingId.StartLevel2000Hz:
                        _startLevel2000Hz = (double)kvp.Value;
                        break;
                    case ReflexScreeningMeasurementSettingId.StartLevel4000Hz:
                        _startLevel4000Hz = (double)kvp.Value;
                        break;
                    case ReflexScreeningMeasurementSettingId.StartLevelNoise:
                        _startLevelNoise = (double)kvp.Value;
                        break;
                    case ReflexScreeningMeasurementSettingId.Use500Hz:
                        _use500Hz = (bool)kvp.Value;
                        break;
                    case ReflexScreeningMeasurementSettingId.Use1000Hz:
                        _use1000Hz = (bool)kvp.Value;
                        break;
                    case ReflexScreeningMeasurementSettingId.Use2000Hz:
                        _use2000Hz = (bool)kvp.Value;
                        break;
                    case ReflexScreeningMeasurementSettingId.Use4000Hz:
                        _use4000Hz = (bool)kvp.Value;
                        break;
                    case ReflexScreeningMeasurementSettingId.UseNoise:
                        _useNoise = (bool)kvp.Value;
                        break;
                    case ReflexScreeningMeasurementSettingId.MaxNumberOfPresentations:
                        MaxNumberOfPresentations = (int)kvp.Value;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(
                            "Unexpected Measuremement Setting Id: " + kvp.Key
                        );
                }
            }
        }

        #region Implementation of IReflexMeasurementSettings

        /// <summary>
        /// These four timing properties ignore event state and return whatever
        /// ReflexScreeningDefaultValues supplies on each read.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public double PreTime
        {
            get
            {
                return ReflexScreeningDefaultValues.GetPreTimeDefaultx();
            }
        }
        [ExcludeFromCodeCoverage]
        public double StimTime
        {
            get
            {
                return ReflexScreeningDefaultValues.GetStimTimeDefaultx();
            }
        }
        [ExcludeFromCodeCoverage]
        public double PostTime
        {
            get
            {
                return ReflexScreeningDefaultValues.GetPostTimeDefaultx();
            }
        }
        [ExcludeFromCodeCoverage]
        public double PauseTime
        {
            get
            {
                return ReflexScreeningDefaultValues.GetPauseTimeDefaultx();
            }
        }

        public double PressureOffset { get; private set; }

        public StimulusOutput ManualStimulusOutput { get; private set; }

        #endregion

        #region Implementation of IReflexScreeningMeasurementSettings

        /// <summary>
        /// Each frequency slot answers both its _Screen signal type and its plain frequency type.
        /// The noise slot answers NarrowBandNoise_Screen, HighPassNoise and BBN. Any other signal
        /// type throws ArgumentException.
        /// </summary>
        public double GetScreeningStartLevel(ReflexSignalType signalType)
        {
            switch (signalType)
            {
                case ReflexSignalType.Sine500_Screen:
                case ReflexSignalType.Frequency500:
                    return _startLevel500Hz;
                case ReflexSignalType.Sine1000_Screen:
                case ReflexSignalType.Frequency1000:
                    return _startLevel1000Hz;
                case ReflexSignalType.Sine2000_Screen:
                case ReflexSignalType.Frequency2000:
                    return _startLevel2000Hz;
                case ReflexSignalType.Sine4000_Screen:
                case ReflexSignalType.Frequency4000:
                    return _startLevel4000Hz;
                case ReflexSignalType.NarrowBandNoise_Screen:
                case ReflexSignalType.HighPassNoise:
                case ReflexSignalType.BBN:
                    return _startLevelNoise;
                default:
                    throw new ArgumentException("Illegal signal type");
            }
        }

        /// <summary>
        /// Uses the same slot mapping as GetScreeningStartLevel except for noise. Only
        /// NarrowBandNoise_Screen and HighPassNoise reach _useNoise, so BBN, like any other
        /// unlisted type, throws ArgumentOutOfRangeException.
        /// </summary>
        public bool UseScreening(ReflexSignalType signalType)
        {
            switch (signalType)
            {
                case ReflexSignalType.Sine500_Screen:
                case ReflexSignalType.Frequency500:
                    return _use500Hz;
                case ReflexSignalType.Sine1000_Screen:
                case ReflexSignalType.Frequency1000:
                    return _use1000Hz;
                case ReflexSignalType.Sine2000_Screen:
                case ReflexSignalType.Frequency2000:
                    return _use2000Hz;
                case ReflexSignalType.Sine4000_Screen:
                case ReflexSignalType.Frequency4000:
                    return _use4000Hz;
                case ReflexSignalType.NarrowBandNoise_Screen:
                case ReflexSignalType.HighPassNoise:
                    return _useNoise;
                default:
                    throw new ArgumentOutOfRangeException("unknown ReflexSignalTypeConf: " + signalType);
            }
        }

        /// <summary>
        /// Returns a newly built five-element array in the fixed order 500, 1000, 2000, 4000 Hz,
        /// noise. Changing the returned array does not affect the model.
        /// </summary>
        public bool[] GetUsage()
        {
            return new[] { _use500Hz, _use1000Hz, _use2000Hz, _use4000Hz, _useNoise };
        }
        
        /// <summary>
        /// Builds the play list in ascending frequency order with noise last, using the Freq* and
        /// BBN members rather than the _Screen ones. For example, with only 1000 Hz and noise
        /// enabled the result is { Freq1kHz, BBN }. With nothing enabled the result is an empty
        /// array.
        /// </summary>
        public ReflexSignalType[] GetSignalTypesToPlay()
        {
            var list = new List<ReflexSignalType>();
            if (_use500Hz)
            {
                list.Add(ReflexSignalType.Freq500Hz);
            }
            if (_use1000Hz)
            {
                list.Add(ReflexSignalType.Freq1kHz);
            }
            if (_use2000Hz)
            {
                list.Add(ReflexSignalType.Freq2kHz);
            }
            if (_use4000Hz)
            {
                list.Add(ReflexSignalType.Freq4kHz);
            }
            if (_useNoise)
            {
                list.Add(ReflexSignalType.BBN);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Like the timing properties, the step size comes from ReflexScreeningDefaultValues, and
        /// no event changes it.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public DbStepSize StimulusIncrementLevel
        {
            get
            {
                return ReflexScreeningDefaultValues.GetStimulusIncrementLevelDefaultx();
            }
        }
        /// <summary>
        /// Set only through the MaxNumberOfPresentations key in SetSettings, and zero until such an
        /// event arrives.
        /// </summary>
        public int MaxNumberOfPresentations { get; private set; }
        #endregion

        #region Implementation of IReflexMeasurementSettings

        /// <summary>
        /// Unlike the other members, this property has a public setter, and no event key touches
        /// it.
        /// </summary>
        public ReflexSignalType ManualSignalType { get; set; }


        #endregion
    }
}
