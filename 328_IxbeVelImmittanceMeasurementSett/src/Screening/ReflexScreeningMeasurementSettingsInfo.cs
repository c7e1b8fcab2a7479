/*
 * Splits one requested settings change into entries that can be validated alone and the five
 * screening-usage flags, which must be judged against the usage flags in effect before the change.
 * The model builds one instance per set command, passing the new values and the current flags from
 * its query model. The validator then reads the two partitions, the old flags and
 * IsFullUpdateOfScreeningUsage. The instance is not changed after construction, but
 * OldScreeningUsage hands out the stored array itself.
 */
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;

namespace IxbeVel.Immittance.MeasurementSettings.Screening
{
    /// <summary>
    /// Encapsulate a MeasurementSettingsCommand.
    /// Make it easier to separate singles (which can be updated in isolation) and non-singles.
    /// </summary>
    internal sealed class ReflexScreeningMeasurementSettingsInfo
    {
        /// <summary>
        /// Entries whose key IsSingle accepts, filled only in the constructor; callers get copies
        /// through SingleSettings, so these entries stay as they were built.
        /// </summary>
        private readonly Dictionary<ReflexScreeningMeasurementSettingId, object> _singleSettings;
        /// <summary>
        /// Entries whose key IsSingle rejects, which are exactly the five UseScreeningOf ids;
        /// IsFullUpdateOfScreeningUsage looks only in this dictionary.
        /// </summary>
        private readonly Dictionary<ReflexScreeningMeasurementSettingId, object> _nonSingleSettings;
        /// <summary>
        /// The fields from here down are set only by the private constructor; through the internal
        /// constructor they get ReflexType.None, 0.0, 0.0, DbStepSize.NotSet and an empty array.
        /// </summary>
        private readonly ReflexType _reflexType;
        private readonly double _oldStimulusMaxLevel;
        private readonly double _oldStimulusStartLevel;
        private readonly DbStepSize _oldStimulusIncrementLevel;
        private readonly bool[] _oldScreeningUsage;
        private readonly ReflexSignalType[] _oldDecayPresentationOrder;

        private ReflexScreeningMeasurementSettingsInfo(
            ReflexType reflexType,
            Dictionary<ReflexScreeningMeasurementSettingId, object> settings,
            bool[] oldScreeningUsage,
            double oldStimulusStartLevel,
            double oldStimulusMaxLevel,
            DbStepSize oldStimulusIncrementLevel,
            ReflexSignalType[] oldDecayPresentationOrder)
        {
            // Each key lands in exactly one of the two dictionaries, because IsSingle depends on
            // the key alone. ToDictionary meets no duplicate keys, since its source is itself a
            // dictionary. Example: {StartLevel500Hz, UseScreeningOfPistol} puts one entry in each
            // partition.
            _singleSettings = settings.Where(pair => IsSingle(pair.Key)).ToDictionary(dict => dict.Key, dict => dict.Value);

            _nonSingleSettings = settings.Where(pair => !IsSingle(pair.Key)).ToDictionary(dict => dict.Key, dict => dict.Value);

            _oldScreeningUsage = oldScreeningUsage;
            _oldStimulusStartLevel = oldStimulusStartLevel;
            _oldStimulusMaxLevel = oldStimulusMaxLevel;
            _oldStimulusIncrementLevel = oldStimulusIncrementLevel;
            _oldDecayPresentationOrder = oldDecayPresentationOrder;
            _reflexType = reflexType;
        }

        /// <summary>
        /// The model calls this for each set command, supplying only the new values and the current
        /// usage flags; the remaining fields get the neutral values passed here.
        /// </summary>
        internal ReflexScreeningMeasurementSettingsInfo(Dictionary<ReflexScreeningMeasurementSettingId, object> settings, bool[] oldScreeningUsage)
            : this(ReflexType.None, settings, oldScreeningUsage, 0.0, 0.0, DbStepSize.NotSet, new ReflexSignalType[0])
        { }

        /// <summary>
        /// Only the five UseScreeningOf ids return false. Every other id, listed or not, reaches
        /// default and counts as single, so an id added later goes to the validator's
        /// single-setting path.
        /// </summary>
        internal static bool IsSingle(ReflexScreeningMeasurementSettingId id)
        {
            // singles are the ones that can be validated in isolation.
            switch (id)
            {
                case ReflexScreeningMeasurementSettingId.UseScreeningOfAcoustic:
                case ReflexScreeningMeasurementSettingId.UseScreeningOfIpsilateral:
                case ReflexScreeningMeasurementSettingId.UseScreeningOfContraLateral:
                case ReflexScreeningMeasurementSettingId.UseScreeningOfPosterior:
                case ReflexScreeningMeasurementSettingId.UseScreeningOfPistol:
                    //This setting is validated during full update of screening usage, which is simulated by checking all screening usages
                    return false;
                case ReflexScreeningMeasurementSettingId.StartLevel500Hz:
                case ReflexScreeningMeasurementSettingId.StartLevel1000Hz:
                case ReflexScreeningMeasurementSettingId.StartLevel2000Hz:
                case ReflexScreeningMeasurementSettingId.StartLevel4000Hz:
                case ReflexScreeningMeasurementSettingId.DecayPresentationOrder:
                case ReflexScreeningMeasurementSettingId.StartLevelNoise:
                case ReflexScreeningMeasurementSettingId.MaxNumberOfPresentations:
                default:
                    return true;
            }
        }

        /// <summary>
        /// Both properties build a new dictionary on each read, so callers can add or remove keys
        /// without changing this object's partitions; the value objects are shared.
        /// </summary>
        internal Dictionary<ReflexScreeningMeasurementSettingId, object> SingleSettings { get { return new Dictionary<ReflexScreeningMeasurementSettingId, object>(_singleSettings); } }
        internal Dictionary<ReflexScreeningMeasurementSettingId, object> NonSingleSettings { get { return new Dictionary<ReflexScreeningMeasurementSettingId, object>(_nonSingleSettings); } }
        internal DbStepSize OldStimulusIncrementLevel { get { return _oldStimulusIncrementLevel; } }
        /// <summary>
        /// Returns the stored array itself, not a copy; GetNewScreeningUsage in the validator
        /// clones it before changing an element.
        /// </summary>
        internal bool[] OldScreeningUsage { get { return _oldScreeningUsage; } }

        /// <summary>
        /// True only when the command carries all five usage flags at once, and the validator then
        /// accepts them without comparing them to the old flags. Four of the five still counts as a
        /// partial update.
        /// </summary>
        internal bool IsFullUpdateOfScreeningUsage
        {
            get
            {
                return (_nonSingleSettings.ContainsKey(ReflexScreeningMeasurementSettingId.UseScreeningOfAcoustic)
                        && _nonSingleSettings.ContainsKey(ReflexScreeningMeasurementSettingId.UseScreeningOfIpsilateral)
                        && _nonSingleSettings.ContainsKey(ReflexScreeningMeasurementSettingId.UseScreeningOfContraLateral)
                        && _nonSingleSettings.ContainsKey(ReflexScreeningMeasurementSettingId.UseScreeningOfPosterior)
                        && _nonSingleSettings.ContainsKey(ReflexScreeningMeasurementSettingId.UseScreeningOfPistol));
            }
        }

        internal ReflexSignalType[] OldDecayPresentationOrder { get { return _oldDecayPresentationOrder; } }
    }
}
