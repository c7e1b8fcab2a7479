/*
 * Builds reflex device settings from the reflex and general measurement settings and a list of
 * device stimulus outputs, reading different values by reflex type. Screening, threshold, decay
 * and latency each cast the reflex settings to their own interface and fill the signal types plus
 * their own levels. After construction, the public properties have only private setters.
 * GetNumberOfStimulusLevels, GetStimulusLevelForDecay and ToReflexMeasCond turn that state into a
 * step count, a decay stimulus level and a per-output measurement condition. Equality and hashing
 * compare a fixed subset of the properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Immittance.ConfigurationSettings.Interface;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.TestModel.Interface.Reflex;
using IxbeVel.Immittance.Utility;

namespace IxbeVel.Immittance.TestModel.Reflex
{
    public sealed class ReflexDeviceSettings : IReflexDeviceSettings, IDeviceSettings
    {
        /// <summary>
        /// Source of earlier reflex tests, read only by the decay lookup and only when
        /// _probeToneFrequency has a value.
        /// </summary>
        private readonly IReflexReadModel _reflexReadModel;
        /// <summary>
        /// When null, the decay level skips the lookup and uses the capped fallback level.
        /// </summary>
        private readonly int? _probeToneFrequency;
        /// <summary>
        /// Cap on every decay stimulus level returned; it is set only for the Decay type and stays
        /// 0 otherwise.
        /// </summary>
        private readonly double _decayLevelRoof;
        /// <summary>
        /// A private copy of the caller's array, so later writes to that array do not reach these
        /// settings.
        /// </summary>
        private readonly StimulusOutput[] _deviceStimulusOutputs;
        /// <summary>
        /// These three threshold levels are set only for the Threshold type and stay 0 for every
        /// other type.
        /// </summary>
        private readonly double _thresholdStimulusStartLevel;
        private readonly double _thresholdStimulusStartLevelNoise;
        private readonly double _thresholdStimulusMaxLevel;
        private double _manualDecayStimulusLevel;
        private readonly double _decayFallbackLevel;

        public ReflexDeviceSettings(IReflexMeasurementSettings reflexMs, IGeneralMeasurementSettings generalMs, IDeviceDetails deviceDetails, IConfigurationSettings configuration, bool useManualSettings, StimulusOutput[] stimpulusOutputs, double decayFallBackLevel, ReflexType reflexType, bool isSequence = false, IReflexReadModel reflexReadModel = null, int? probeToneFrequency = null,
                                     IOnlineValues onlineValues = null, bool excludeTppWhenCaluculatingTargetPressure = false)
        {
            UseManualSettings = useManualSettings;

            Ear = generalMs.Ear;

            ReflexType = reflexType;
            // Decay always runs at 226 Hz, whatever probe tone the general settings hold.
            ProbeToneFrequency = ReflexType == ReflexType.Decay ? 226 : generalMs.ProbeToneFrequency;
            PreTime = reflexMs.PreTime;
            StimTime = reflexMs.StimTime;
            PostTime = reflexMs.PostTime;
            PauseTime = reflexMs.PauseTime;

            // Adds the current TPP only when online values are given and the exclusion flag is
            // off, then rounds to a whole number. For example, TPP -12.6 with offset 0 gives -13.
            // A midpoint such as 2.5 gives 2, because Math.Round rounds to even by default.
            double tpp = onlineValues is { } && excludeTppWhenCaluculatingTargetPressure == false ? onlineValues.CurrentTpp : 0.0;
            TargetPressure = Math.Round(tpp + generalMs.PressureOffset, 0);

            _deviceStimulusOutputs = (StimulusOutput[])stimpulusOutputs.Clone();

            // Each type branch casts reflexMs to its matching interface, so a mismatched settings
            // object throws InvalidCastException here.
            if (ReflexType == ReflexType.Screening)
            {
                var reflexScreeningMs = (IReflexScreeningMeasurementSettings)reflexMs;
                var signalTypes = reflexScreeningMs.GetSignalTypesToPlay().Sort(generalMs.StimulusPresentationOrder);
                SignalTypes = signalTypes;
                // Start levels are stored for all five signal types, not only the ones being
                // played.
                ReflexScreeningStartLevels = GetReflexScreeningStartLevels(reflexScreeningMs);
            }

            if (ReflexType == ReflexType.Threshold)
            {
                var reflexThresholdMs = (IReflexThresholdMeasurementSettings)reflexMs;
                _thresholdStimulusStartLevel = reflexThresholdMs.GetStimulusStartLevel(useManualSettings, false);
                // The second argument is true only for the level kept as the noise start level.
                _thresholdStimulusStartLevelNoise = reflexThresholdMs.GetStimulusStartLevel(useManualSettings, true);
                _thresholdStimulusMaxLevel = reflexThresholdMs.GetStimulusMaxLevel(useManualSettings);

                DeviceThresholdVerification = reflexThresholdMs.ThresholdVerification;

                SignalTypes = reflexThresholdMs.GetSignalTypesRt(isSequence).Sort(generalMs.StimulusPresentationOrder);
                UseThresholdContraPulsing = reflexThresholdMs.TheContraStimulus == ContraStimulus.ContraOn;
            }

            if (ReflexType == ReflexType.Decay)
            {
                var reflexDecayMs = (IReflexDecayMeasurementSettings)reflexMs;
                ManualDecayStimulusLevel = reflexDecayMs.ManualStimulusLevel;
                _decayLevelRoof = reflexDecayMs.DecayLevelRoof;
                // Unlike the screening and threshold branches, the decay signal types are not
                // passed through Sort.
                SignalTypes = reflexDecayMs.GetSignalTypesRd(isSequence);
            }

            if (ReflexType == ReflexType.Latency)
            {
                var reflexMeasurementSettings = (IReflexLatencyMeasurementSettings)reflexMs;
                // Latency plays just the one manual signal type. Types with no branch here, such
                // as Manual, keep the default one-element SignalTypes.
                SignalTypes = new[] { reflexMeasurementSettings.ManualSignalType };
            }

            // Manual settings fix the increment at 5; otherwise the configured increment is
            // converted.
            StimulusIncrementLevel = useManualSettings ? 5 : reflexMs.StimulusIncrementLevel.Convert();
            ReflexCriterion = GetThresholdCriterion(reflexMs);

            _reflexReadModel = reflexReadModel;
            _probeToneFrequency = probeToneFrequency;
            _decayFallbackLevel = decayFallBackLevel;

            MaxNumberOfScreeningPresentations = GetMaxNumberOfPresentations(reflexMs);
        }

        public Ear Ear { get; private set; }

        public int ProbeToneFrequency { get; private set; }

        public ReflexType ReflexType { get; private set; }

        public double PreTime { get; private set; }

        public double StimTime { get; private set; }

        public double PostTime { get; private set; }

        public double PauseTime { get; private set; }

        public int MaxNumberOfScreeningPresentations { get; private set; }

        public ThresholdVerification DeviceThresholdVerification { get; private set; }

        public double ReflexCriterion { get; private set; }

        public bool UseThresholdContraPulsing { get; private set; }

        /// <summary>
        /// This default array holds one element with the enum's default value, and it stays for
        /// types that set no signal types.
        /// </summary>
        public ReflexSignalType[] SignalTypes { get; private set; } = new ReflexSignalType[1];

        public Dictionary<ReflexSignalType, double> ReflexScreeningStartLevels { get; private set; }

        public StimulusOutput[] DeviceStimulusOutputs => _deviceStimulusOutputs;
        public bool UseManualSettings { get; private set; }

        /// <summary>
        /// Only threshold settings carry a criterion; every other type gets 0.02.
        /// </summary>
        private static double GetThresholdCriterion(IReflexMeasurementSettings reflexMs)
        {
            if (reflexMs is IReflexThresholdMeasurementSettings thresholdMs)
            {
                return thresholdMs.ThresholdCriterion;
            }

            return 0.02;
        }

        /// <summary>
        /// Only screening settings carry a presentation limit; every other type gets 3.
        /// </summary>
        private static int GetMaxNumberOfPresentations(IReflexMeasurementSettings reflexMs)
        {
            if (reflexMs is IReflexScreeningMeasurementSettings screeningMs)
            {
                return screeningMs.MaxNumberOfPresentations;
            }

            return 3;
        }

        public double TargetPressure { get; private set; }

        public double ThresholdStimulusStartLevel => _thresholdStimulusStartLevel;

        public double ThresholdStimulusStartLevelNoise => _thresholdStimulusStartLevelNoise;

        public double ThresholdStimulusMaxLevel => _thresholdStimulusMaxLevel;

        public double ManualDecayStimulusLevel { get => _manualDecayStimulusLevel; private set => _manualDecayStimulusLevel = value; }

        public double StimulusIncrementLevel { get; private set; }

        /// <summary>
        /// Screening returns its presentation limit, and Decay and Manual return 1. Every other
        /// type counts steps from the given start level up to ThresholdStimulusMaxLevel, using
        /// StimulusIncrementLevel. The argument is used only in that last case.
        /// </summary>
        public int GetNumberOfStimulusLevels(double thresholdStimulusStartLevel)
        {
            if (ReflexType == ReflexType.Screening)
            {
                return MaxNumberOfScreeningPresentations;
            }

            if (ReflexType == ReflexType.Decay || ReflexType == ReflexType.Manual)
            {
                return 1;
            }

            return NumberUtil.GetNumberOfSteps(thresholdStimulusStartLevel, ThresholdStimulusMaxLevel, StimulusIncrementLevel, UseManualSettings);
        }

        /// <summary>
        /// Picks the output and signal-type pair at position numberOfPreviousMeasurements in the
        /// cartesian product. For example, 2 outputs and 3 signal types give 6 pairs, valid
        /// positions 0 to 5. A larger position makes ElementAt throw ArgumentOutOfRangeException.
        /// </summary>
        public double GetStimulusLevelForDecay(int numberOfPreviousMeasurements)
        {
            if (_probeToneFrequency is null)
            {
                // For example, a fallback of 100 with a roof of 95 returns 95.
                return Math.Min(_decayFallbackLevel, _decayLevelRoof);
            }

            var outAndSignaltype = DeviceStimulusOutputs.GetCartesianProduct(SignalTypes).ElementAt(numberOfPreviousMeasurements);

            var isRe = Ear == Ear.Right;
            var reflexTestInfo = GetReflexTestInfo(isRe, probetoneFrequency: _probeToneFrequency.Value, outAndSignaltype);

            return GetStimulusLevelForDecayInSequence(reflexTestInfo);
        }

        private double GetStimulusLevelForDecayInSequence(ReflexTestInfo reflexTestInfo)
        {
            // The lookup matches side, probe tone, ipsi or contra, and stimulus type against
            // stored tests that have a threshold.
            Maybe<IReflexTest> test = _reflexReadModel.ReflexTests.GetTestWithThreshold(reflexTestInfo);

            if (test.Any() == false)
            {
                return Math.Min(_decayFallbackLevel, _decayLevelRoof);
            }

            // Starts 10 above the stored threshold, capped by the roof. For example, a threshold
            // of 85 with a roof of 100 gives 95, and a threshold of 95 gives 100.
            return Math.Min(test.Single().StimulusLevel + 10, _decayLevelRoof);
        }

        /// <summary>
        /// isRed is the right-ear flag passed in by GetStimulusLevelForDecay.
        /// </summary>
        private static ReflexTestInfo GetReflexTestInfo(bool isRed, int probetoneFrequency, Tuple<StimulusOutput, ReflexSignalType> stimulusOutputAndSignalType)
        {
            // Only the output decides ipsi or contra. The reflex type is the Stimulus type that the
            // threshold look-up matches.
            bool isIpsi = stimulusOutputAndSignalType.Item1.IsIpsi();

            return new ReflexTestInfo(
                    isRed: isRed,
                    probeToneFrequency: probetoneFrequency,
                    stimulusType: stimulusOutputAndSignalType.Item2,
                    isIpsi: isIpsi,
                    reflexType: ReflexType.Stimulus);
        }

        /// <summary>
        /// MemberwiseClone shares the arrays and the dictionary. Only SignalTypes is copied into a
        /// new array, so the clone still shares DeviceStimulusOutputs and
        /// ReflexScreeningStartLevels with the source.
        /// </summary>
        public IReflexDeviceSettings TypedClone()
        {
            var clone = (ReflexDeviceSettings)MemberwiseClone();

            clone.SignalTypes = new ReflexSignalType[SignalTypes.Length];
            for (int i = 0; i < SignalTypes.Length; i++)
            {
                clone.SignalTypes[i] = SignalTypes[i];
            }

            return clone;
        }

        public override bool Equals(Object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != typeof(ReflexDeviceSettings))
            {
                return false;
            }

            return Equals((ReflexDeviceSettings)obj);
        }

        /// <summary>
        /// Equality checks SignalTypes element by element and in order, then the properties listed
        /// below. TargetPressure, UseManualSettings, the noise start level, the screening values,
        /// contra pulsing, the criterion of verification and the decay level do not affect
        /// equality.
        /// </summary>
        public bool Equals(ReflexDeviceSettings other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // pairwise comparison of elements
            if (SignalTypes.Length != other.SignalTypes.Length || SignalTypes.Where((t, index) => (t != other.SignalTypes[index])).Any())
            {
                return false;
            }

            return (Equals(other.Ear, Ear) &&
                    Equals(other.ProbeToneFrequency, ProbeToneFrequency) &&
                    Equals(other.ReflexType, ReflexType) &&
                    other.PreTime.Equals(PreTime) &&
                    other.StimTime.Equals(StimTime) &&
                    other.PostTime.Equals(PostTime) &&
                    other.PauseTime.Equals(PauseTime) &&
                    Equals(other.DeviceStimulusOutputs, DeviceStimulusOutputs) &&
                    other.ThresholdStimulusStartLevel.Equals(ThresholdStimulusStartLevel) &&
                    other.ThresholdStimulusMaxLevel.Equals(ThresholdStimulusMaxLevel) &&
                    other.StimulusIncrementLevel.Equals(StimulusIncrementLevel) &&
                    other.ReflexCriterion.Equals(ReflexCriterion));
        }

        /// <summary>
        /// Mixes the same properties as Equals, apart from SignalTypes, so equal instances always
        /// hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int result = Ear.GetHashCode();
                result = (result * 397) ^ ProbeToneFrequency.GetHashCode();
                result = (result * 397) ^ ReflexType.GetHashCode();
                result = (result * 397) ^ PreTime.GetHashCode();
                result = (result * 397) ^ StimTime.GetHashCode();
                result = (result * 397) ^ PostTime.GetHashCode();
                result = (result * 397) ^ PauseTime.GetHashCode();
                result = (result * 397) ^ DeviceStimulusOutputs.GetHashCode();
                result = (result * 397) ^ ThresholdStimulusStartLevel.GetHashCode();
                result = (result * 397) ^ ThresholdStimulusMaxLevel.GetHashCode();
                result = (result * 397) ^ StimulusIncrementLevel.GetHashCode();
                result = (result * 397) ^ ReflexCriterion.GetHashCode();

                return result;
            }
        }

        /// <summary>
        /// The keys cover all five signal types, so a lookup for any of these types succeeds.
        /// </summary>
        private static Dictionary<ReflexSignalType, double> GetReflexScreeningStartLevels(IReflexScreeningMeasurementSettings reflexMs)
        {
            return new Dictionary<ReflexSignalType, double>
            {
                { ReflexSignalType.Freq500Hz, reflexMs.GetScreeningStartLevel(ReflexSignalType.Freq500Hz) },
                { ReflexSignalType.Freq1kHz, reflexMs.GetScreeningStartLevel(ReflexSignalType.Freq1kHz) },
                { ReflexSignalType.Freq2kHz, reflexMs.GetScreeningStartLevel(ReflexSignalType.Freq2kHz) },
                { ReflexSignalType.Freq4kHz, reflexMs.GetScreeningStartLevel(ReflexSignalType.Freq4kHz) },
                { ReflexSignalType.BBN, reflexMs.GetScreeningStartLevel(ReflexSignalType.BBN) }
            };
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public ReflexMeasCond ToReflexMeasCond(int index, double stimulusLevel, ReflexSignalType reflexSignalType)
        {
            return new ReflexMeasCond
            {
                ReflexType = ReflexType,
                ProbeToneFrequency = ProbeToneFrequency,
                PreTime = PreTime,
                StimTime = StimTime,
                PostTime = PostTime,
                StimulusLevel = stimulusLevel,
                StimulusIncrementLevel = StimulusIncrementLevel,
                StimulusType = reflexSignalType,
                StimulusOutput = DeviceStimulusOutputs[index],
                StimulusMaxLevel = ThresholdStimulusMaxLevel,
                StimulusStartLevel = ThresholdStimulusStartLevel,
                Pressure = TargetPressure
            };
        }
    }
}
