/*
 * Supplies the fixed defaults and limits for reflex decay measurement settings, and wraps an
 * incoming settings dictionary for later checks. ReflexDecayDefaultValues answers single values
 * through getters. CreateDefaultSettings gathers several of those values, plus shared instances,
 * into one dictionary keyed by setting id. ReflexDecayMeasurementSettingsInfo splits such a
 * dictionary into single and non-single parts using IsSingle, and keeps a few old values beside
 * them. It uses the non-single part to tell whether a change turns off both ipsi and contra decay
 * in the auto sequence.
 */
using System.Linq;
using System.Collections.Generic;

using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.MeasurementSettings.Decay;
using MSI = IxbeVel.Immittance.MeasurementSettings.Interface;

namespace IxbeVel.Immittance.MeasurementSettings.Decay
{
    /// <summary>
    /// Holds constant defaults and limits. The public getters serve the interface, the internal
    /// ones serve the default builder, and CreateDefaultSettings collects a subset into a
    /// dictionary.
    /// </summary>
    [RegisterType(typeof(MSI.IReflexDecayDefaultValues))]
    public sealed class ReflexDecayDefaultValues : MSI.IReflexDecayDefaultValues, MSI.IReflexDefaultValuesBase, ISingletonInScopeDependency
    {
        /// <summary>
        /// Only 500 Hz is switched on here. CreateDefaultSettings puts this same instance into
        /// every dictionary it builds, so a change made through one dictionary shows up in all of
        /// them.
        /// </summary>
        readonly ReflexDecayAutoStimulus _reflexDecayAutoStimulus = new ReflexDecayAutoStimulus()
            { AutoStimulus500Hz = true };
        #region Single settings

        /// <summary>
        /// Several getters build on these values. ManualStimulusLevel (80) is the stimulus start
        /// minimum and a base for tonal start levels. DecayLevelRoof (100) caps both start level
        /// and stimulus maximum, and DecayLevelRoofMin (90) caps the noise start level.
        /// </summary>
        internal const double SequenceDecayLevel = 50;
        internal const double ManualStimulusLevel = 80;
        internal const double ManualStimulusLevelMin = 50;
        internal const double ManualStimulusLevelMax = 120;
        internal const bool PumpDuringStimulus = false;
        internal const int ProbeToneFrequency = 226;
        internal const StimulusOutput ManualStimulusOutput = StimulusOutput.Ipsi;
        internal const bool IncludeIpsiDecayInAutoSequence = true;
        internal const bool IncludeContraDecayInAutoSequence = false;
        internal const double DecayLevelRoof = 100;
        internal const double DecayLevelRoofMin = 90;
        internal const double DecayLevelRoofMax = 120;
        #endregion

        #region Call from interface

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public ReflexDecayDefaultValues()
        {
        }

        /// <summary>
        /// The stimulus time default is the same as its maximum, 10.0, and the minimum is 2.0.
        /// </summary>
        public double GetStimTimeDefault()
        {
            return 10.0;
        }

        public double GetStimTimeMin()
        {
            return 2.0;
        }

        public double GetStimTimeMax()
        {
            return 10.0;
        }

        /// <summary>
        /// The post time default of 1.5 sits inside the range 0.6 to 3.0.
        /// </summary>
        public double GetPostTimeDefault()
        {
            return 1.5;
        }

        public double GetPostTimeMin()
        {
            return 0.6;
        }

        public double GetPostTimeMax()
        {
            return 3.0;
        }

        /// <summary>
        /// The pre time default of 1.0 sits inside the range 0.4 to 2.0.
        /// </summary>
        public double GetPreTimeDefault()
        {
            return 1.0;
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public double GetPreTimeMin()
        {
            return 0.4;
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public double GetPreTimeMax()
        {
            return 2.0;
        }

        #endregion

        #region Call from internal defaultbuilder

        /// <summary>
        /// The pause may be zero; its range is 0.0 to 5.0 with a default of 1.0.
        /// </summary>
        internal double GetPauseTimeDefault()
        {
            return 1.0;
        }

        internal double GetPauseTimeMin()
        {
            return 0.0;
        }

        internal double GetPauseTimeMax()
        {
            return 5.0;
        }

        /// <summary>
        /// Reuses ManualStimulusLevel, so the minimum stimulus start level is 80.
        /// </summary>
        internal double GetStimulusStartLevelMin()
        {
            return ManualStimulusLevel;
        }
        
        internal double GetStimulusMaxLevelMax()
        {
            return DecayLevelRoof;
        }

        internal DbStepSize GetStimulusIncrementLevelDefault()
        {
            return DbStepSize.Three;
        }

        /// <summary>
        /// Tonal start levels range from 70 up to DecayLevelRoof, which is 100.
        /// </summary>
        internal double GetStartLevelMin()
        {
            return 70;
        }

        internal double GetStartLevelMax()
        {
            return DecayLevelRoof;
        }

        internal double GetStartLevel500HzDefault()
        {
            return ManualStimulusLevel;
        }

        /// <summary>
        /// 80 + 5 gives 85, the same as for 2000 Hz. The 500 Hz and 4000 Hz defaults stay at 80.
        /// </summary>
        internal double GetStartLevel1000HzDefault()
        {
            return ManualStimulusLevel + 5;
        }

        internal double GetStartLevel2000HzDefault()
        {
            return ManualStimulusLevel + 5;
        }

        internal double GetStartLevel4000HzDefault()
        {
            return ManualStimulusLevel;
        }

        /// <summary>
        /// Noise has its own band: a default of 70 between 50 and DecayLevelRoofMin. That gives 90,
        /// below the tonal ceiling of 100.
        /// </summary>
        internal double GetStartLevelNoiseDefault()
        {
            return 70;
        }

        internal double GetStartLevelNoiseMin()
        {
            return 50;
        }

        internal double GetStartLevelNoiseMax()
        {
            return DecayLevelRoofMin;
        }

        #endregion

        public double GetSequenceDecayLevel()
        {
            return SequenceDecayLevel;
        }

        /// <summary>
        /// This one static array goes into every default dictionary, so writing into it would
        /// change the default order for all callers.
        /// </summary>
        private static readonly ReflexSignalType[] DecaySequencePresentationOrder =
        {
            ReflexSignalType.Freq500Hz, ReflexSignalType.Freq1kHz
        };

        /// <summary>
        /// Returned as object so it fits the dictionary's value type directly.
        /// </summary>
        internal object GetManualSignalType()
        {
            return ReflexSignalType.Freq500Hz;
        }

        /// <summary>
        /// Builds a new dictionary on each call with 14 entries. Dictionary.Add throws on a
        /// repeated key, so each id may appear only once. The ids mix single and non-single
        /// settings as IsSingle sorts them; the two Include ids, for example, are non-single.
        /// </summary>
        internal Dictionary<MSI.ReflexDecayMeasurementSettingId, object> CreateDefaultSettings()
        {
            var dictionary = new Dictionary<MSI.ReflexDecayMeasurementSettingId, object>();
            dictionary.Add(MSI.ReflexDecayMeasurementSettingId.PreTime, GetPreTimeDefault());
            dictionary.Add(MSI.ReflexDecayMeasurementSettingId.StimTime, GetStimTimeDefault());
            dictionary.Add(MSI.ReflexDecayMeasurementSettingId.PostTime, GetPostTimeDefault());
            dictionary.Add(MSI.ReflexDecayMeasurementSettingId.PauseTime, GetPauseTimeDefault());
            dictionary.Add(MSI.ReflexDecayMeasurementSettingId.ManualSignalType, GetManualSignalType());
            // The literal Ipsi matches the ManualStimulusOutput constant.
            dictionary.Add(MSI.ReflexDecayMeasurementSettingId.ManualStimulusOutput, StimulusOutput.Ipsi);
            dictionary.Add(MSI.ReflexDecayMeasurementSettingId.StimulusIncrementLevel, GetStimulusIncrementLevelDefault());
            dictionary.Add(MSI.ReflexDecayMeasurementSettingId.ManualStimulusLevel, ManualStimulusLevel);
            dictionary.Add(MSI.ReflexDecayMeasurementSettingId.SequencePresentationOrder, DecaySequencePresentationOrder);
            // These literals match the IncludeIpsi and IncludeContra constants.
            dictionary.Add(MSI.ReflexDecayMeasurementSettingId.IncludeIpsiDecayInAutoSequence, true);
            dictionary.Add(MSI.ReflexDecayMeasurementSettingId.IncludeContraDecayInAutoSequence, false);
            dictionary.Add(MSI.ReflexDecayMeasurementSettingId.DecayLevelRoof, DecayLevelRoof);
            dictionary.Add(MSI.ReflexDecayMeasurementSettingId.SequenceSignalTypes, _reflexDecayAutoStimulus);
            dictionary.Add(MSI.ReflexDecayMeasurementSettingId.PumpDuringStimulus, PumpDuringStimulus);

            return dictionary;
        }
    }

    /// <summary>
    /// Takes a snapshot of one settings dictionary, split by IsSingle, together with old values
    /// passed in by the caller.
    /// </summary>
    internal sealed class ReflexDecayMeasurementSettingsInfo
    {
        private readonly Dictionary<MSI.ReflexDecayMeasurementSettingId, object> _singleSettings;
        private readonly Dictionary<MSI.ReflexDecayMeasurementSettingId, object> _nonSingleSettings;
        private readonly double _oldStimulusMaxLevel;
        private readonly double _oldStimulusStartLevel;
        private readonly DbStepSize _oldStimulusIncrementLevel;
        private readonly bool[] _oldScreeningUsage;
        private readonly ReflexSignalType[] _oldDecayPresentationOrder;

        #region constructors

        /// <summary>
        /// The two filters are exact opposites, so each key lands in exactly one of the two
        /// dictionaries. Only the key sets are split; the value objects themselves are shared with
        /// the caller's dictionary.
        /// </summary>
        private ReflexDecayMeasurementSettingsInfo(Dictionary<MSI.ReflexDecayMeasurementSettingId, object> settings, bool[] oldScreeningUsage, double oldStimulusStartLevel, double oldStimulusMaxLevel, DbStepSize oldStimulusIncrementLevel, ReflexSignalType[] oldDecayPresentationOrder)
        {
            _singleSettings = settings.Where((pair) => IsSingle(pair.Key)).ToDictionary(dict => dict.Key, dict => dict.Value);
            _nonSingleSettings = settings.Where((pair) => !IsSingle(pair.Key)).ToDictionary(dict => dict.Key, dict => dict.Value);

            _oldScreeningUsage = oldScreeningUsage;
            _oldStimulusStartLevel = oldStimulusStartLevel;
            _oldStimulusMaxLevel = oldStimulusMaxLevel;
            _oldStimulusIncrementLevel = oldStimulusIncrementLevel;
            _oldDecayPresentationOrder = oldDecayPresentationOrder;
        }

        /// <summary>
        /// Used when there are no old screening or level values: it passes an empty usage array and
        /// zero levels, and stores only the increment level and the presentation order.
        /// </summary>
        internal ReflexDecayMeasurementSettingsInfo(Dictionary<MSI.ReflexDecayMeasurementSettingId, object> settings, DbStepSize oldStimulusIncrementLevel, ReflexSignalType[] oldDecayPresentationOrder)
            : this(settings, new bool[0], 0, 0, oldStimulusIncrementLevel, oldDecayPresentationOrder)
        {
        }

        #endregion

        /// <summary>
        /// Non-single ids are the listed ones, and every other id, including any not listed, counts
        /// as single. SequencePresentationOrder therefore counts as single, while
        /// DecayPresentationOrder does not.
        /// </summary>
        internal static bool IsSingle(MSI.ReflexDecayMeasurementSettingId id)
        {
            switch (id)
            {
                case MSI.ReflexDecayMeasurementSettingId.SettingDecayMethodManualStimulusLevel:
                case MSI.ReflexDecayMeasurementSettingId.ManualStimulusLevel:
                case MSI.ReflexDecayMeasurementSettingId.IncludeIpsiDecayInAutoSequence:
                case MSI.ReflexDecayMeasurementSettingId.IncludeContraDecayInAutoSequence:
                case MSI.ReflexDecayMeasurementSettingId.DecayPresentationOrder:
                    return false;
                case MSI.ReflexDecayMeasurementSettingId.SettingDecayMethodSequenceIncludeIpsi:
                    return false;
                case MSI.ReflexDecayMeasurementSettingId.SettingDecayMethodSequenceIncludeContra:
                    return false;
                case MSI.ReflexDecayMeasurementSettingId.SettingDecayMethodSequencePresentationOrder:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Returns a new shallow copy on each call, so callers can add or remove entries without
        /// touching the stored split.
        /// </summary>
        internal Dictionary<MSI.ReflexDecayMeasurementSettingId, object> SingleSettings
        {
            get { return new Dictionary<MSI.ReflexDecayMeasurementSettingId, object>(_singleSettings); }
        }

        internal Dictionary<MSI.ReflexDecayMeasurementSettingId, object> NonSingleSettings
        {
            get { return new Dictionary<MSI.ReflexDecayMeasurementSettingId, object>(_nonSingleSettings); }
        }

        internal DbStepSize OldStimulusIncrementLevel
        {
            get { return _oldStimulusIncrementLevel; }
        }

        /// <summary>
        /// Returns the stored array itself, not a copy.
        /// </summary>
        internal bool[] OldScreeningUsage
        {
            get { return _oldScreeningUsage; }
        }

        internal ReflexSignalType[] OldDecayPresentationOrder
        {
            get { return _oldDecayPresentationOrder; }
        }

        /// <summary>
        /// Returns null when the key is missing. A stored null also gives null, and a stored value
        /// that is not a bool makes the cast throw InvalidCastException.
        /// </summary>
        internal bool? GetIncludeContraInSequenceForValidation()
        {
            object test = null;
            if (!NonSingleSettings.TryGetValue(MSI.ReflexDecayMeasurementSettingId.IncludeContraDecayInAutoSequence, out test))
                return null;

            return (bool?)test;
        }

        internal bool? GetIncludeIpsiInSequenceForValidation()
        {
            object test = null;
            if (!NonSingleSettings.TryGetValue(MSI.ReflexDecayMeasurementSettingId.IncludeIpsiDecayInAutoSequence, out test))
                return null;

            return (bool?)test;
        }

        /// <summary>
        /// True only when both flags are present and both are false. For example, ipsi false with
        /// contra missing gives false, and so does ipsi false with contra true.
        /// </summary>
        internal bool IsBothIpsiAndContraBeingDisabled()
        {
            var includeIpsi = GetIncludeIpsiInSequenceForValidation();
            var includeContra = GetIncludeContraInSequenceForValidation();

            if (includeIpsi != null && includeContra != null && !includeIpsi.Value && !includeContra.Value)
                return true;

            return false;
        }
    }
}
