/*
 * Turns a dictionary of requested reflex screening setting changes into the values that may be
 * applied. ValidateSettings sends each single entry through a per-id check and each usage flag
 * through a check against the old usage array; a null result removes the key from the output.
 * Values are usually cast with SafeCast, given the configured default as fallback, optionally
 * rounded to a multiple of five, and passed to EnsureRange with limits from
 * ReflexScreeningDefaultValues. The same table supplies the defaults the model uses to seed its
 * stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.Utility;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.MeasurementSettings.Screening
{
    internal sealed class ReflexScreeningMeasurementSettingsValidator
    {
        #region Fields

        private readonly ILogger _log;
        /// <summary>
        /// Source of every default, minimum and maximum used below, and of the initial settings
        /// dictionary.
        /// </summary>
        private readonly ReflexScreeningDefaultValues _defaultValues;

        #endregion

        #region Public ctor

        internal ReflexScreeningMeasurementSettingsValidator(ILogger log)
        {
            _log = log;
            _defaultValues = new ReflexScreeningDefaultValues();
        }

        #endregion

        #region Value validation functions

        #region Supra settings

        /// <summary>
        /// Null yields the default. Any other value goes through SafeCast with the default as
        /// fallback, then EnsureRange with the configured minimum and maximum. The stim, post and
        /// pause time validators below follow the same pattern with their own limits.
        /// </summary>
        private object ValidatePreTime(object newValueObject)
        {
            return newValueObject == null
                ? _defaultValues.GetPreTimeDefault()
                : ValidationUtil.EnsureRange(
                    ValidationUtil.SafeCast<double>(newValueObject, _defaultValues.GetPreTimeDefault(), _log),
                    _defaultValues.GetPreTimeMin(),
                    _defaultValues.GetPreTimeMax());
        }

        private object ValidateStimTime(object newValueObject)
        {
            var defaultValue = _defaultValues.GetStimTimeDefault();
            var minValue = _defaultValues.GetStimTimeMin();
            var maxValue = _defaultValues.GetStimTimeMax();

            return newValueObject == null
                ? defaultValue
                : ValidationUtil.EnsureRange(
                    ValidationUtil.SafeCast<double>(newValueObject, defaultValue, _log),
                    minValue,
                    maxValue);
        }

        private object ValidatePostTime(object newValueObject)
        {
            var defaultValue = _defaultValues.GetPostTimeDefault();
            var minValue = _defaultValues.GetPostTimeMin();
            var maxValue = _defaultValues.GetPostTimeMax();

            return newValueObject == null
                ? defaultValue
                : ValidationUtil.EnsureRange(
                    ValidationUtil.SafeCast<double>(newValueObject, defaultValue, _log),
                    minValue,
                    maxValue);
        }

        private object ValidatePauseTime(object newValueObject)
        {
            var defaultValue = _defaultValues.GetPauseTimeDefault();
            var minValue = _defaultValues.GetPauseTimeMin();
            var maxValue = _defaultValues.GetPauseTimeMax();

            return newValueObject == null
                ? defaultValue
                : ValidationUtil.EnsureRange(
                    ValidationUtil.SafeCast<double>(newValueObject, defaultValue, _log),
                    minValue,
                    maxValue);
        }

        #endregion

        #region DecayPresentationOrder

        /// <summary>
        /// Accepts only an ObjectDictionary mapping int positions to ReflexSignalType values; any
        /// other type, including null, gives null, and the key is dropped from the result.
        /// </summary>
        private object ValidateDecayPresentationOrder(object newValueObject, ReflexSignalType[] oldOrder)
        {
            if (!(newValueObject is ObjectDictionary newValue))
            {
                return null;
            }

            // When the dictionary has as many entries as the old order, it is taken as a full new
            // order: its keys and values go, as parallel arrays, to LinqUtil.SortWithIndexes.
            if (newValue.Count == oldOrder.Count())
            {
                var indexes = newValue.Keys.Cast<int>().ToArray();
                var values = newValue.Values.Cast<ReflexSignalType>().ToArray();
                return LinqUtil.SortWithIndexes(values, indexes);
            }

            // With one entry, the position and the chosen signal type go, together with the old
            // order, to LinqUtil.GetSwappedArray, so the rest of the order is kept.
            if (newValue.Count == 1)
            {
                var keyValuePair = newValue.Keys.Cast<int>().Zip(
                    newValue.Values.Cast<ReflexSignalType>(), (id, select) => new {id, select}).Single();
                return LinqUtil.GetSwappedArray(keyValuePair.id, keyValuePair.select, oldOrder);
            }

            // Any other count, for example two entries against a four-element old order, throws.
            throw new NotImplementedException("No handling of this count: " + newValue.Count);
        }

        #endregion

        #region Screening settings

        /// <summary>
        /// Decides whether a usage flag may be applied. Returning null drops it, so a change that
        /// would disable every screening type is not applied.
        /// </summary>
        private static object ValidateUseScreening(
            ReflexScreeningMeasurementSettingId id, 
            object newValueObject, 
            bool[] oldScreeningUsage,
            bool isFullUpdate)
        {
            // A full update replaces all five flags at once, so each value is returned as given,
            // without a type check or a check against the old flags.
            if (isFullUpdate)
            {
                return newValueObject;
            }

            // A partial update must carry a bool; anything else, null included, drops this key.
            if (!(newValueObject is bool))
            {
                return null;
            }

            var newValue = (bool) newValueObject;
            // Example: old flags [true, false, false, false, false] with the first flag turned off
            // gives an all-false array, so the change returns null. Turning a second flag on
            // passes.
            if (!GetNewScreeningUsage(id, newValue, oldScreeningUsage).Any(myBool => myBool))
            {
                return null;
            }

            return newValueObject;
        }

        private static bool[] GetNewScreeningUsage(ReflexScreeningMeasurementSettingId id, bool newBool, bool[] oldScreeningUsage)
        {
            var index = MeasEnumUtil.GetIndex(id);
            // The old array belongs to the settings info, and through it to the query model's
            // answer; cloning lets this check change one element without touching it.
            var newArray = (bool[])oldScreeningUsage.Clone();
            newArray[index] = newBool;

            return newArray;
        }

        /// <summary>
        /// The upper bound is the smaller of the configured maximum and the current maximum level,
        /// so a start level cannot exceed the maximum. Example: a configured ceiling of 100 with
        /// maxLevel 90 gives an upper bound of 90.
        /// </summary>
        private object ValidateStimulusStartLevel(object newValueObject, double maxLevel)
        {
            if (!ShouldWeValidateStartAndMaxLevel())
            {
                return null;
            }

            var defaultValue = _defaultValues.GetStimulusStartLevelDefault();
            var minValue = _defaultValues.GetStimulusStartLevelMin();
            var maxValue = Math.Min(_defaultValues.GetStimulusStartLevelMax(), maxLevel);

            return newValueObject == null
                ? defaultValue
                : ValidationUtil.EnsureRange(
                    ValidationUtil.SafeCast<double>(newValueObject, defaultValue, _log),
                    minValue,
                    maxValue);
        }

        private object ValidateStimulusMaxLevel(object newValueObject, double startLevel)
        {
            if (!ShouldWeValidateStartAndMaxLevel())
            {
                return null;
            }

            var defaultValue = _defaultValues.GetStimulusMaxLevelDefault();
            // Mirrors the start-level check: the lower bound is the larger of the configured
            // minimum and the start level. Example: a configured floor of 50 with startLevel 70
            // gives a lower bound of 70.
            var minValue = Math.Max(_defaultValues.GetStimulusMaxLevelMin(), startLevel);
            var maxValue = _defaultValues.GetStimulusMaxLevelMax();

            return newValueObject == null
                ? defaultValue
                : ValidationUtil.EnsureRange(
                    ValidationUtil.SafeCast<double>(newValueObject, defaultValue, _log),
                    minValue,
                    maxValue);
        }

        /// <summary>
        /// Null gives the default step size; other values are only cast, with the default as
        /// fallback, and no range is applied.
        /// </summary>
        private object ValidateStimulusIncrementLevel(object newValueObject)
        {
            if (newValueObject == null)
            {
                return _defaultValues.GetStimulusIncrementLevelDefault();
            }

            var value = ValidationUtil.SafeCast<DbStepSize>(newValueObject, _defaultValues.GetStimulusIncrementLevelDefault(), _log);

            return value;
        }

        private bool ShouldWeValidateStartAndMaxLevel()
        {
            return true;
        }

        private bool ShouldWeValidateStartLevels()
        {
            return true;
        }

        #region Start levels

        /// <summary>
        /// Unlike the time validators, there is no null branch: null reaches SafeCast and relies on
        /// its fallback to the default for this frequency.
        /// </summary>
        private object ValidateScreeningStartLevel(object newValueObject, ReflexScreeningMeasurementSettingId key)
        {
            if (!ShouldWeValidateStartLevels())
            {
                return null;
            }

            // Used as the fallback only for a key that the switch below does not list.
            const double invalidValue = 80;
            double defaultValue = invalidValue;
            switch (key)
            {
                case ReflexScreeningMeasurementSettingId.StartLevel500Hz:
                    defaultValue = _defaultValues.GetStartLevel500HzDefault();
                    break;
                case ReflexScreeningMeasurementSettingId.StartLevel1000Hz:
                    defaultValue = _defaultValues.GetStartLevel1000HzDefault();
                    break;
                case ReflexScreeningMeasurementSettingId.StartLevel2000Hz:
                    defaultValue = _defaultValues.GetStartLevel2000HzDefault();
                    break;
                case ReflexScreeningMeasurementSettingId.StartLevel4000Hz:
                    defaultValue = _defaultValues.GetStartLevel4000HzDefault();
                    break;
            }

            // Rounding happens before EnsureRange, so the configured limits have the final say
            // over the rounded value.
            return ValidationUtil.EnsureRange(
                RoundNearestFive(ValidationUtil.SafeCast<double>(newValueObject, defaultValue, _log)),
                _defaultValues.GetStartLevelMin(), _defaultValues.GetStartLevelMax());
        }


        /// <summary>
        /// Same steps as the frequency start levels, but with the noise default and the noise
        /// limits.
        /// </summary>
        private object ValidateScreeningStartLevelNoise(object newValueObject)
        {
            if (!ShouldWeValidateStartLevels())
            {
                return null;
            }

            return ValidationUtil.EnsureRange(
                RoundNearestFive(ValidationUtil.SafeCast<double>(newValueObject, _defaultValues.GetStartLevelNoiseDefault(), _log)),
                _defaultValues.GetStartLevelNoiseMin(), _defaultValues.GetStartLevelNoiseMax());
        }

        #endregion

        #region Max number of presentations

        private object ValidateMaxNumberOfPresentations(object newValueObject)
        {
            if (!ShouldWeValidateMaxNumberOfPresentations())
            {
                return null;
            }

            // Null returns the configured default, while a non-null value is cast to int and
            // clamped.
            return newValueObject == null
                ? (object)_defaultValues.GetMaxNumberOfPresentationsDefault()
                : ValidationUtil.EnsureRange(
                    ValidationUtil.SafeCast<int>(newValueObject, _defaultValues.GetMaxNumberOfPresentationsDefault(),
                        _log),
                    _defaultValues.GetMaxNumberOfPresentationsMin(), _defaultValues.GetMaxNumberOfPresentationsMax());
        }

        private bool ShouldWeValidateMaxNumberOfPresentations()
        {
            return true;
        }

        #endregion

        #region Common methods

        /// <summary>
        /// Divides by five, rounds half to even, and multiplies back. Examples: 73 becomes 14.6,
        /// then 15, then 75; 72.5 becomes 14.5, then 14, then 70; 77.5 becomes 15.5, then 16, then
        /// 80.
        /// </summary>
        private static double RoundNearestFive(double value)
        {
            return Math.Round(value / 5, MidpointRounding.ToEven) * 5;
        }

        #endregion

        #endregion

        #endregion
        #region Validation & defaults

        /// <summary>
        /// Single settings are validated first into a new dictionary, and the accepted usage flags
        /// are added to it afterwards. The keys come from two disjoint partitions of one
        /// dictionary, so Add never meets a key twice. The returned dictionary may be empty.
        /// </summary>
        internal Dictionary<ReflexScreeningMeasurementSettingId, object> ValidateSettings(ReflexScreeningMeasurementSettingsInfo msInfo)
        {
            var validatedSettings = ValidateSingleSettings(msInfo.SingleSettings);

            foreach (var item in msInfo.NonSingleSettings)
            {
                var validatedValue = ValidateNonSingleSetting(item, msInfo);

                // A null result means the value was rejected, so its key is left out rather than
                // stored as null.
                if (validatedValue != null)
                {
                    validatedSettings.Add(item.Key, validatedValue);
                }
            }

            return validatedSettings;
        }

        internal Dictionary<ReflexScreeningMeasurementSettingId, object> ValidateSingleSettings(Dictionary<ReflexScreeningMeasurementSettingId, object> singleSettings)
        {
            var validatedSettings = new Dictionary<ReflexScreeningMeasurementSettingId, object>();

            foreach (var item in singleSettings)
            {
                var validatedValue = ValidateSingleSetting(item);

                if (validatedValue != null)
                {
                    validatedSettings.Add(item.Key, validatedValue);
                }
            }

            return validatedSettings;
        }


        /// <summary>
        /// Throws for a non-single id. Among single ids, an id that IsSingle accepts through its
        /// default branch but this switch does not list also throws.
        /// </summary>
        private object ValidateSingleSetting(System.Collections.Generic.KeyValuePair<ReflexScreeningMeasurementSettingId, object> item)
        {
            if (!ReflexScreeningMeasurementSettingsInfo.IsSingle(item.Key))
            {
                throw new Exception("ValidateSingleSetting says: This MeasurementSettingId cannot be validated in isolation : " + item.Key);
            }

            switch (item.Key)
            {
                // DecayPresentationOrder is classed as single but always yields null here, so a
                // requested order never reaches the result through this path.
                case ReflexScreeningMeasurementSettingId.DecayPresentationOrder:
                    return null;
                case ReflexScreeningMeasurementSettingId.StartLevel500Hz:
                case ReflexScreeningMeasurementSettingId.StartLevel1000Hz:
                case ReflexScreeningMeasurementSettingId.StartLevel2000Hz:
                case ReflexScreeningMeasurementSettingId.StartLevel4000Hz:
                    return ValidateScreeningStartLevel(item.Value, item.Key);
                case ReflexScreeningMeasurementSettingId.StartLevelNoise:
                    return ValidateScreeningStartLevelNoise(item.Value);
                case ReflexScreeningMeasurementSettingId.MaxNumberOfPresentations:
                    return ValidateMaxNumberOfPresentations(item.Value);
                default:
                    throw new ArgumentOutOfRangeException("ValidateSingleSetting says: Unexpected MeasurementSettingId: " + item.Key);
            }
        }
        
        private object ValidateBool(ReflexScreeningMeasurementSettingId id, object value)
        {
            throw new ArgumentOutOfRangeException("ValidateBool says: Unexpected MeasurementSettingId: " + id);
        }

        /// <summary>
        /// The settings info puts only the five UseScreeningOf ids into its non-single partition,
        /// so when called from ValidateSettings the default branch is never reached.
        /// </summary>
        private object ValidateNonSingleSetting(System.Collections.Generic.KeyValuePair<ReflexScreeningMeasurementSettingId, object> item, ReflexScreeningMeasurementSettingsInfo msInfo)
        {
            switch (item.Key)
            {
                case ReflexScreeningMeasurementSettingId.UseScreeningOfAcoustic:
                case ReflexScreeningMeasurementSettingId.UseScreeningOfIpsilateral:
                case ReflexScreeningMeasurementSettingId.UseScreeningOfContraLateral:
                case ReflexScreeningMeasurementSettingId.UseScreeningOfPosterior:
                case ReflexScreeningMeasurementSettingId.UseScreeningOfPistol:
                    return ValidateUseScreening(item.Key, item.Value, msInfo.OldScreeningUsage, msInfo.IsFullUpdateOfScreeningUsage);
                default:                   
                    throw new Exception("ValidateNonSingleSetting says: Unexpected MeasurementSettingId: " + item.Key);
            }
        }

        /// <summary>
        /// The model builds its initial reset event from this dictionary.
        /// </summary>
        internal Dictionary<ReflexScreeningMeasurementSettingId, object> CreateDefaultSettings()
        {
            return _defaultValues.CreateDefaultSettings();
        }
        #endregion
    }
}
