/*
 * Turns raw setting values into checked ones and builds the default settings for reflex latency.
 * ValidateSettings sends settings that stand alone through ValidateSingleSetting, and settings
 * that need context, such as the old stimulus increment level, through ValidateNonSingleSetting.
 * Each per-setting validator replaces null with a default or converts the value and checks its
 * range or enum, and a null result drops the key. UpdatedMaxAllowedStimulusLevel derives the
 * stimulus roof from the device tables, taking output and signal type from new settings or from
 * the live settings object, and reports whether the roof changed.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Latency
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using IxbeVel.Immittance.DeviceValues.Interface;
    using IxbeVel.Immittance.Interface;
    using IxbeVel.Immittance.Interface.Reflex;
    using IxbeVel.Immittance.MeasurementSettings.Interface;
    using IxbeVel.Immittance.Utility;
    using ValdaVan.Modules.Common.Logger.Interface;

    internal sealed class ReflexLatencyMeasurementSettingsValidator
    {
        private readonly ILogger _log;
        private readonly ReflexLatencyDefaultValues _defaultValues;
        /// <summary>
        /// Live reference to the current settings, read for output, signal type and stored maximum
        /// when no new value is supplied.
        /// </summary>
        private readonly IReflexLatencyMeasurementSettings _reflexMeasurementSettings;
        private readonly IDeviceDetails _deviceDetails;

        internal ReflexLatencyMeasurementSettingsValidator(
            ILogger log,
            IReflexLatencyMeasurementSettings reflexMeasurementSettings,
            IDeviceDetails deviceDetails)
        {
            _log = log;
            _reflexMeasurementSettings = reflexMeasurementSettings;
            _deviceDetails = deviceDetails;
            _defaultValues = new ReflexLatencyDefaultValues();
        }

        /// <summary>
        /// Null yields the default directly. Any other value goes to SafeCast with the default and
        /// logger, and the result is clamped by EnsureRange to the default values' minimum and
        /// maximum. The stim, post and pause time validators below follow the same pattern with
        /// their own limits.
        /// </summary>
        private object ValidatePreTime(object newValueObject)
        {
            if (newValueObject == null)
            {
                return _defaultValues.GetPreTimeDefault();
            }
                
            var preTimeCasted = newValueObject.SafeCast(_defaultValues.GetPreTimeDefault(), _log);
            var min = _defaultValues.GetPreTimeMin();
            var max = _defaultValues.GetPreTimeMax();
            return preTimeCasted.EnsureRange(min, max);
        }

        // ReSharper disable once UnusedMember.Local
        private object ValidateStimTime(object newValueObject)
        {
            var defaultValue = _defaultValues.GetStimTimeDefault();
            var min = _defaultValues.GetStimTimeMin();
            var max = _defaultValues.GetStimTimeMax();

            if (newValueObject == null)
            {
                return defaultValue;
            }

            var stimTimeCasted = newValueObject.SafeCast(defaultValue, _log);
            return stimTimeCasted.EnsureRange(min, max);
        }

        private object ValidatePostTime(object newValueObject)
        {
            var defaultValue = _defaultValues.GetPostTimeDefault();
            var min = _defaultValues.GetPostTimeMin();
            var max = _defaultValues.GetPostTimeMax();

            if (newValueObject == null)
            {
                return defaultValue;
            }

            var postTimeCasted = newValueObject.SafeCast(defaultValue, _log);
            return postTimeCasted.EnsureRange(min, max);
        }

        private object ValidatePauseTime(object newValueObject)
        {
            var defaultValue = _defaultValues.GetPauseTimeDefault();
            var min = _defaultValues.GetPauseTimeMin();
            var max = _defaultValues.GetPauseTimeMax();

            if (newValueObject == null)
            {
                return defaultValue;
            }

            var pauseTimeCasted = newValueObject.SafeCast(defaultValue, _log);
            return pauseTimeCasted.EnsureRange(min, max);
        }

        /// <summary>
        /// A value that is not an ObjectDictionary gives null, which drops the key. A dictionary as
        /// long as the old order is passed to SortWithIndexes with its keys as indexes, and a
        /// single entry goes to GetSwappedArray with its key as index. Any other count throws
        /// NotImplementedException.
        /// </summary>
        private object ValidateDecayPresentationOrder(object newValueObject, ReflexSignalType[] oldOrder)
        {
            var newOrder = newValueObject as ObjectDictionary;
            if (newOrder == null)
            {
                return null;
            }

            if (newOrder.Count == oldOrder.Count())
            {
                var indexes = newOrder.Keys.Cast<int>().ToArray();
                var orderNewAsSignalType = newOrder.Values.Cast<ReflexSignalType>().ToArray();
                return orderNewAsSignalType.SortWithIndexes(indexes);
            }

            if (newOrder.Count == 1)
            {
                var index = (int)newOrder.Keys.Single();
                var st = (ReflexSignalType)newOrder.Values.Single();
                return oldOrder.GetSwappedArray(index, st);
            }

            throw new NotImplementedException("No handling of this count: " + newOrder.Count);
        }

        private object ValidateDecayLevelRoof(object newValueObject)
        {
            const double Default = 80d;
            const double Min = 90d;
            const double Max = 120d;

            return newValueObject == null 
                ? (object)Default 
                : newValueObject.SafeCast(Default, _log).EnsureRange(Min, Max);
        }

        /// <summary>
        /// Only converted with SafeCast; no range check is applied to the increment level.
        /// </summary>
        private object ValidateStimulusIncrementLevel(object newValueObject)
        {
            return newValueObject == null
                ? _defaultValues.GetStimulusIncrementLevelDefault()
                : newValueObject.SafeCast(_defaultValues.GetStimulusIncrementLevelDefault(), _log);
        }

        private object ValidateManualSignalType(object newValueObject)
        {
            if (!ShouldWeValidateManualSettings())
            {
                return null;
            }

            // Null yields the configured default signal type, and other values go through SafeCast
            // and EnsureValidEnum with that default.
            return newValueObject == null 
                ? _defaultValues.GetManualSignalType()             
                : ValidateManualSignalType_Latency(newValueObject);
        }

        private ReflexSignalType ValidateManualSignalType_Latency(object newValueObject)
        {
            var defaultValue = (ReflexSignalType)_defaultValues.GetManualSignalType();
            return newValueObject
                .SafeCast(defaultValue, _log)
                .EnsureValidEnum(defaultValue);
        }

        private object ValidateManualStimulusOutput(object newValueObject)
        {
            if (!ShouldWeValidateManualSettings())
            {
                return null;
            }

            const StimulusOutput defaultValue = StimulusOutput.Ipsilateral;
           
            // Null yields Ipsilateral, and other values are converted and enum-checked with
            // Ipsilateral as the default.
            return newValueObject == null ? (object)defaultValue : newValueObject.SafeCast(defaultValue, _log).EnsureValidEnum(defaultValue);
        }

        private object ValidateManualStimulusLevel(object newValueObject, double oldStimulusIncrementLevel)
        {
            if (!ShouldWeValidateManualSettings())
            {
                return null;
            }

            const double Default = 80d;
            const double Min = 50d;
            const double Max = 120d;

            // Null yields 80. Other values are clamped to 50..120 before PossiblyRoundDown is
            // applied with the old increment level, so 130 enters rounding as 120 and 40 as 50.
            return newValueObject == null
                ? (object)Default
                : (object)newValueObject
                    .SafeCast(Default, _log)
                    .EnsureRange(Min, Max)
                    .PossiblyRoundDown(oldStimulusIncrementLevel);
        }

        /// <summary>
        /// Divides by 5, rounds with banker's rounding and multiplies back. For example, 13 gives
        /// 2.6, rounds to 3 and returns 15; 12.5 gives 2.5, rounds to the even 2 and returns 10;
        /// 17.5 gives 3.5, rounds to 4 and returns 20.
        /// </summary>
        private static double RoundNearestFive(double value)
        {
            return Math.Round(value / 5d, MidpointRounding.ToEven) * 5d;
        }

        /// <summary>
        /// Returns true, so the manual validators always go on to validate.
        /// </summary>
        private bool ShouldWeValidateManualSettings()
        {
            return true;
        }

        /// <summary>
        /// Single settings are validated first and non-single ones are added after them. Keys whose
        /// validator returns null are left out, so an empty result means there is nothing to apply.
        /// </summary>
        internal Dictionary<ReflexLatencyMeasurementSettingId, object> ValidateSettings(ReflexLatencyMeasurementSettingsInfo msInfo)
        {
            var ret = ValidateSingleSettings(msInfo.SingleSettings);
            foreach (var item in msInfo.NonSingleSettings)
            {
                var value = ValidateNonSingleSetting(item, msInfo);
                if (value != null)
                {
                    ret.Add(item.Key, value);
                }
            }

            return ret;
        }

        internal Dictionary<ReflexLatencyMeasurementSettingId, object> ValidateSingleSettings(Dictionary<ReflexLatencyMeasurementSettingId, object> singleSettings)
        {
            var ret = new Dictionary<ReflexLatencyMeasurementSettingId, object>();
            foreach (var item in singleSettings)
            {
                object value = ValidateSingleSetting(item);
                if (value != null)
                {
                    ret.Add(item.Key, value);
                }
            }

            return ret; 
        }

        private object ValidateSingleSetting(KeyValuePair<ReflexLatencyMeasurementSettingId, object> item)
        {
            // Ids that need context are rejected here with a plain Exception before the switch is
            // reached.
            if (!ReflexLatencyMeasurementSettingsInfo.IsSingle(item.Key))
            {
                throw new Exception("ValidateSingleSetting says: This MeasurementSettingId cannot be validated in isolation : " + item.Key);
            }
            // Only None, ManualSignalType and ManualStimulusOutput are handled; None is dropped
            // and any other id throws ArgumentOutOfRangeException.
            switch (item.Key)
            {
                case ReflexLatencyMeasurementSettingId.None:
                    return null;

                case ReflexLatencyMeasurementSettingId.ManualSignalType:
                    return ValidateManualSignalType(item.Value);
                case ReflexLatencyMeasurementSettingId.ManualStimulusOutput:
                    return ValidateManualStimulusOutput(item.Value);

                default:
                    throw new ArgumentOutOfRangeException("ValidateSingleSetting says: Unexpected MeasurementSettingId: " + item.Key);
            }
        }

        private object ValidateBool(ReflexLatencyMeasurementSettingId id, object value)
        {
            switch (id)
            {
                default:
                    throw new ArgumentOutOfRangeException("ValidateBool says: Unexpected MeasurementSettingId: " + id);
            }
        }

        private object ValidateNonSingleSetting(KeyValuePair<ReflexLatencyMeasurementSettingId, object> item, ReflexLatencyMeasurementSettingsInfo msInfo)
        {
            var key = item.Key;
            // ManualStimulusLevel is the only non-single id handled, and it needs the old
            // increment level, converted to double, for rounding. Any other id throws.
            switch (key)
            {
                case ReflexLatencyMeasurementSettingId.ManualStimulusLevel:
                    return ValidateManualStimulusLevel(item.Value, msInfo.OldStimulusIncrementLevel.Convert()); 
                default:
                    throw new Exception("ValidateNonSingleSetting says: Unexpected MeasurementSettingId: " + item.Key);
            }
        }

        public bool UpdatedMaxAllowedStimulusLevel(Dictionary<ReflexLatencyMeasurementSettingId, object> validatedSettings, out int maxStimulusLevel)
        {
            StimulusOutput stimulusOutput;
            // Fallback roof, used when the device table has no entry for the signal type.
            maxStimulusLevel = (int)_defaultValues.GetStimulusMaxLevelMax();

            // A new output and signal type in the validated settings take precedence. Without
            // them, or when the dictionary is null, the current settings are read.
            if (validatedSettings != null && validatedSettings.ContainsKey(ReflexLatencyMeasurementSettingId.ManualStimulusOutput))
            {
                stimulusOutput = (StimulusOutput)validatedSettings[ReflexLatencyMeasurementSettingId.ManualStimulusOutput];
            }
            else
            {
                stimulusOutput = _reflexMeasurementSettings.ManualStimulusOutput;
            }

            ReflexSignalType st;
            if (validatedSettings != null && validatedSettings.ContainsKey(ReflexLatencyMeasurementSettingId.ManualSignalType))
            {
                st = (ReflexSignalType)validatedSettings[ReflexLatencyMeasurementSettingId.ManualSignalType];
            }
            else
            {
                st = _reflexMeasurementSettings.ManualSignalType;
            }

            int deviceMaxLevel;
            bool found;
            // Ipsilateral output uses the steady ipsilateral table, and every other output uses
            // the contralateral table.
            if (stimulusOutput == StimulusOutput.Ipsilateral)
            {
                found = _deviceDetails.MaxStimulusLevelIpsiSteady.TryGetValue(st, out deviceMaxLevel);
            }
            else
            {
                found = _deviceDetails.MaxStimulusLevelContra.TryGetValue(st, out deviceMaxLevel);
            }

            if (found)
            {
                maxStimulusLevel = deviceMaxLevel;
            }

            // True when the derived roof differs from the stored maximum. For example, a stored
            // 100 and a table entry of 105 set the out value to 105 and return true, while a
            // missing entry falls back to the default roof.
            return _reflexMeasurementSettings.MaxAllowedStimulusLevel != maxStimulusLevel;
        }

        internal Dictionary<ReflexLatencyMeasurementSettingId, object> CreateDefaultSettings()
        {
            int maxStimulusLevel;
            var ret = _defaultValues.CreateDefaultSettings();
                      
            // The change flag is ignored and only the out value is used, so the defaults always
            // carry a MaximumAllowedStimulusLevel. Output and signal type come from the defaults
            // when present there, and otherwise from the current settings.
            UpdatedMaxAllowedStimulusLevel(ret, out maxStimulusLevel);
            ret.Add(ReflexLatencyMeasurementSettingId.MaximumAllowedStimulusLevel, maxStimulusLevel);
            return ret;
        }
    }
}
