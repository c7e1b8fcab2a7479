/*
 * Turns raw reflex decay setting values, keyed by ReflexDecayMeasurementSettingId, into validated
 * values. ValidateSettings first runs ValidateSingleSettings, which sends each id that can stand
 * alone through ValidateSingleSetting to its own validator. It then adds the ids that depend on
 * other settings through ValidateNonSingleSetting, which reads old values and pending choices from
 * the ReflexDecayMeasurementSettingsInfo. Most validators return the ReflexDecayDefaultValues
 * default for null; otherwise they SafeCast with that default and then apply EnsureRange or
 * EnsureValidEnum. A null result leaves the setting out of the returned dictionary, and
 * UpdatedMaxAllowedStimulusLevel derives the stimulus ceiling from the device limits for the
 * chosen output and signal type.
 */
namespace IxbeVel.Immittance.MeasurementSettings.Decay
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using IxbeVel.Immittance.DeviceValues.Interface;
    using IxbeVel.Immittance.Interface;
    using IxbeVel.Immittance.Interface.Reflex;
    using IxbeVel.Immittance.MeasurementSettings.Interface;
    using IxbeVel.Immittance.Utility;
    using ValdaVan.Modules.Common.Logger.Interface;

    /// <summary>
    /// Reads the injected current settings and device details when validating but never writes to
    /// them, so repeated validation calls do not affect one another through this object.
    /// </summary>
    internal sealed class ReflexDecayMeasurementSettingsValidator
    {
        private readonly ILogger _log;
        private readonly ReflexDecayDefaultValues _defaultValues;
        private readonly IReflexDecayMeasurementSettings _reflexMeasurementSettings;
        private readonly IDeviceDetails _deviceDetails;
        /// <summary>
        /// Passed as the SafeCast default when validating ReflexDecayAutoStimulus, and returned as
        /// is for null; only the 500 Hz flag is set on it.
        /// </summary>
        private readonly ReflexDecayAutoStimulus _reflexDecayAutoStimulusDefault = new ReflexDecayAutoStimulus { AutoStimulus500Hz = true };

        internal ReflexDecayMeasurementSettingsValidator(ILogger log, IReflexDecayMeasurementSettings reflexMeasurementSettings, IDeviceDetails deviceDetails)
        {
            _log = log;
            _reflexMeasurementSettings = reflexMeasurementSettings;
            _deviceDetails = deviceDetails;

            // Created here rather than injected, so every default, min and max used below comes
            // from ReflexDecayDefaultValues.
            _defaultValues = new ReflexDecayDefaultValues();
        }

        /// <summary>
        /// Validate the PreTime value
        /// </summary>
        /// <param name="newValueObject">Potential value</param>
        /// <returns>Valid value</returns>
        private object ValidatePreTime(object newValueObject)
        {
            // A missing value yields the default directly, skipping both the cast and the range
            // step; the other time validators follow the same pattern.
            if (newValueObject == null)
            {
                return _defaultValues.GetPreTimeDefault();
            }
            var value = newValueObject.SafeCast(_defaultValues.GetPreTimeDefault(), _log);
            var minValue = _defaultValues.GetPreTimeMin();
            var maxValue = _defaultValues.GetPreTimeMax();
            return value.EnsureRange(minValue, maxValue);
        }

        private object ValidateStimTime(object newValueObject)
        {
            // Read up front so the same default serves both the null case and the SafeCast
            // fallback.
            var def = _defaultValues.GetStimTimeDefault();
            var min = _defaultValues.GetStimTimeMin();
            var max = _defaultValues.GetStimTimeMax();

            if (newValueObject == null)
            {
                return def;
            }

            return newValueObject.SafeCast(def, _log)
                                 .EnsureRange(min, max);
        }

        private object ValidatePostTime(object newValueObject)
        {
            var def = _defaultValues.GetPostTimeDefault();
            var min = _defaultValues.GetPostTimeMin();
            var max = _defaultValues.GetPostTimeMax();

            if (newValueObject == null)
            {
                return def;
            }

            return newValueObject.SafeCast(def, _log)
                                 .EnsureRange(min, max);
        }

        private object ValidatePauseTime(object newValueObject)
        {
            var def = _defaultValues.GetPauseTimeDefault();
            var min = _defaultValues.GetPauseTimeMin();
            var max = _defaultValues.GetPauseTimeMax();

            if (newValueObject == null)
            {
                return def;
            }

            return newValueObject.SafeCast(def, _log)
                                 .EnsureRange(min, max);
        }




        private object ValidateDecayPresentationOrder(object newValueObject, ReflexSignalType[] oldOrder)
        {
            // Anything that is not an ObjectDictionary yields null, which ValidateSettings drops,
            // so no order is returned for this setting.
            var value = newValueObject as ObjectDictionary;
            if (value == null)
            {
                return null;
            }
            // Full list case: with two old entries and two incoming entries, the keys become the
            // index array that SortWithIndexes receives along with the values. This test runs
            // first, so a one-entry old order with a one-entry update also lands here.
            if (value.Count == oldOrder.Count())
            {
                // Ensure that we get exactly the same list of enums the same length of the old one
                int[] oldIndexes = value.Keys.Cast<int>().ToArray();
                return value.Values.Cast<ReflexSignalType>().ToArray().SortWithIndexes(oldIndexes);
            }
            // Single changed position, for example key 0 with one signal type, which
            // GetSwappedArray applies against the old order.
            if (value.Count == 1)
            {
                // We need to swap the ipsi/contra around
                int index = (int)value.Keys.Single();
                ReflexSignalType type = (ReflexSignalType)value.Values.Single();

                return LinqUtil.GetSwappedArray(index, type, oldOrder);
            }
            // Any other count, such as zero entries against a two-entry old order, throws instead
            // of returning a value.
            throw new NotImplementedException("No handling of this count: " + value.Count);
        }

        /// <summary>
        /// Takes the output and signal type from the settings being validated when present, and
        /// otherwise from the current settings. It then looks up the device limit for that pair,
        /// returns it through maxStimulusLevel, and reports whether it differs from the stored
        /// MaxAllowedStimulusLevel.
        /// </summary>
        internal bool UpdatedMaxAllowedStimulusLevel(Dictionary<ReflexDecayMeasurementSettingId, object> validatedSettings, out int maxStimulusLevel)
        {
            var stimOut = StimulusOutput.Ipsi;
            maxStimulusLevel = (int)_defaultValues.GetStimulusMaxLevelMax();
            if (validatedSettings != null && validatedSettings.ContainsKey(ReflexDecayMeasurementSettingId.ManualStimulusOutput))
            {
                // The unboxing casts rely on the validators in this class having stored a
                // StimulusOutput and a ReflexSignalType under these ids.
                stimOut = (StimulusOutput)validatedSettings[ReflexDecayMeasurementSettingId.ManualStimulusOutput];
            }
            else
            {
                stimOut = _reflexMeasurementSettings.ManualStimulusOutput;
            }
            ReflexSignalType sig;
            if (validatedSettings != null && validatedSettings.ContainsKey(ReflexDecayMeasurementSettingId.ManualSignalType))
            {
                sig = (ReflexSignalType)validatedSettings[ReflexDecayMeasurementSettingId.ManualSignalType];
            }
            else
            {
                sig = _reflexMeasurementSettings.ManualSignalType;
            }

            // Ipsi reads the steady ipsi limit table and any other output reads the contra table;
            // both are keyed by signal type.
            if (stimOut == StimulusOutput.Ipsi)
            {
                _deviceDetails.MaxStimulusLevelIpsiSteady.TryGetValue(sig, out maxStimulusLevel);
            }
            else
            {
                _deviceDetails.MaxStimulusLevelContra.TryGetValue(sig, out maxStimulusLevel);
            }
            // True tells the caller there is a new limit to store; CreateDefaultSettings ignores
            // this flag and always adds the limit.
            return _reflexMeasurementSettings.MaxAllowedStimulusLevel != maxStimulusLevel;
        }

        private object ValidateDecayLevelRoof(object newValueObject)
        {
            double def = 80;
            double min = 90;
            double max = 120;

            if (newValueObject == null)
            {
                return def;
            }

            return newValueObject.SafeCast(def, _log)
                                 .EnsureRange(min, max);
        }

        private object ValidateStimulusIncrementLevel(object newValueObject)
        {
            if (newValueObject == null)
            {
                return _defaultValues.GetStimulusIncrementLevelDefault();
            }

            // Unlike the time settings, the increment gets no range or enum step after the cast.
            return newValueObject.SafeCast(_defaultValues.GetStimulusIncrementLevelDefault(), _log);
        }

        private bool ShouldWeValidateStartLevels()
        {
            return false;
        }

        private object ValidateManualSignalType(object newValueObject)
        {
            // A null return here would drop the setting from the validated dictionary, but
            // ShouldWeValidateManualSettings returns true, so the three manual validators always
            // continue past this check.
            if (!ShouldWeValidateManualSettings())
            {
                return null;
            }

            if (newValueObject == null)
            {
                return _defaultValues.GetManualSignalType();
            }

            return ValidateManualSignalType_Decay(newValueObject);
        }

        /// <summary>
        /// Uses the default manual signal type both as the SafeCast fallback and as the value
        /// EnsureValidEnum receives.
        /// </summary>
        private ReflexSignalType ValidateManualSignalType_Decay(object newValueObject)
        {
            var defVal = (ReflexSignalType)_defaultValues.GetManualSignalType();

            return newValueObject.SafeCast(defVal, _log)
                                 .EnsureValidEnum(defVal);
        }

        private object ValidateManualStimulusOutput(object newValueObject)
        {
            if (!ShouldWeValidateManualSettings())
            {
                return null;
            }

            if (newValueObject == null)
            {
                // Ipsi serves as the null default, the cast fallback and the enum fallback for the
                // output.
                return StimulusOutput.Ipsi;
            }

            return newValueObject.SafeCast(StimulusOutput.Ipsi, _log)
                                 .EnsureValidEnum(StimulusOutput.Ipsi);
        }

        /// <summary>
        /// oldStimulusIncrementLevel is the increment in force before this update, taken from the
        /// settings info, not the increment being validated in the same call.
        /// </summary>
        private object ValidateManualStimulusLevel(object newValueObject, double oldStimulusIncrementLevel)
        {
            if (!ShouldWeValidateManualSettings())
            {
                return null;
            }

            double def = 80;
            double min = 50;
            double max = 120;

            if (newValueObject == null)
            {
                return def;
            }

            // The range step with 50 and 120 runs before PossiblyRoundDown, so rounding sees the
            // ranged value rather than the raw one.
            return newValueObject.SafeCast(def, _log)
                                 .EnsureRange(min, max)
                                 .PossiblyRoundDown(oldStimulusIncrementLevel);
        }

        /// <summary>
        /// Rounds to nearest 5.
        /// </summary>
        private static double RoundNearestFive(double value)
        {
            // Midpoints go to the even multiple: 12.5 gives 2.5, rounded to 2, so 10; 17.5 gives
            // 3.5, rounded to 4, so 20.
            return Math.Round(value / 5, MidpointRounding.ToEven) * 5;
        }


        private bool ShouldWeValidateManualSettings()
        {
            return true;
        }

        private ReflexDecayAutoStimulus ValidateReflexDecayAutoStimulus(object newValue)
        {
            if (newValue == null)
            {
                return _reflexDecayAutoStimulusDefault;
            }
            return newValue.SafeCast(_reflexDecayAutoStimulusDefault, _log);
        }

        /// <summary>
        /// Validate all settings but take into consideration that some values
        /// must have values calculated from other values.
        /// </summary>
        internal Dictionary<ReflexDecayMeasurementSettingId, object> ValidateSettings(ReflexDecayMeasurementSettingsInfo msInfo)
        {
            // Single settings form the result and dependent settings are then added to the same
            // dictionary, so an id present in both collections would make Dictionary.Add throw.
            var validated = ValidateSingleSettings(msInfo.SingleSettings);

            foreach (var item in msInfo.NonSingleSettings)
            {
                var value = ValidateNonSingleSetting(item, msInfo);
                // Null means there is no value for this id, so the key is left out instead of
                // stored as null.
                if (value != null)
                {
                    validated.Add(item.Key, value);
                }
            }

            return validated;
        }

        internal Dictionary<ReflexDecayMeasurementSettingId, object> ValidateSingleSettings(Dictionary<ReflexDecayMeasurementSettingId, object> singleSettings)
        {
            var validated = new Dictionary<ReflexDecayMeasurementSettingId, object>();

            foreach (var item in singleSettings)
            {
                var value = ValidateSingleSetting(item);
                if (value != null)
                {
                    validated.Add(item.Key, value);
                }
            }

            return validated;
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "It is important that we get all exceptions and have analyzed them")]
        private object ValidateSingleSetting(KeyValuePair<ReflexDecayMeasurementSettingId, object> item)
        {
            // Rejects dependent ids here, because on this path they would be validated without the
            // related settings they need.
            if (!ReflexDecayMeasurementSettingsInfo.IsSingle(item.Key))
            {
                throw new Exception("ValidateSingleSetting says: This MeasurementSettingId cannot be validated in isolation : " + item.Key);
            }
            var s = item.Key; // Shorthand
            switch (s)
            {
                // These settings are never stored, because null is filtered out by the caller. The
                // decay options dialog (331) sends its chosen tones both as this list and as the
                // auto stimulus, which is stored.
                case ReflexDecayMeasurementSettingId.MeasureReflexDecayOperations:
                case ReflexDecayMeasurementSettingId.SelectedStimulusTypes:
                    return null;
                case ReflexDecayMeasurementSettingId.PreTime:
                    return ValidatePreTime(item.Value);
                case ReflexDecayMeasurementSettingId.StimTime:
                    return ValidateStimTime(item.Value);
                case ReflexDecayMeasurementSettingId.PostTime:
                    return ValidatePostTime(item.Value);
                case ReflexDecayMeasurementSettingId.PauseTime:
                    return ValidatePauseTime(item.Value);
                case ReflexDecayMeasurementSettingId.StimulusIncrementLevel:
                    return ValidateStimulusIncrementLevel(item.Value);
                case ReflexDecayMeasurementSettingId.ManualSignalType:
                    return ValidateManualSignalType(item.Value);
                case ReflexDecayMeasurementSettingId.ManualStimulusOutput:
                    return ValidateManualStimulusOutput(item.Value);
                case ReflexDecayMeasurementSettingId.DecayLevelRoof:
                    return ValidateDecayLevelRoof(item.Value);
                case ReflexDecayMeasurementSettingId.AutoStimulus500Hz:
                case ReflexDecayMeasurementSettingId.AutoStimulus1000Hz:
                    return ValidateBool(item.Key, item.Value);
                case ReflexDecayMeasurementSettingId.ReflexDecayAutoStimulus:
                    return ValidateReflexDecayAutoStimulus(item.Value);
                // The plug-in's options' (455) pump choice, and the mark they set once they have
                // handed over their settings.
                case ReflexDecayMeasurementSettingId.PumpDuringStimulus:
                case ReflexDecayMeasurementSettingId.InitializedFromProvider:
                    // Both are plain flags that use false as the SafeCast default.
                    return item.Value.SafeCast(false, _log);
                default:
                    throw new ArgumentOutOfRangeException("ValidateSingleSetting says: Unexpected MeasurementSettingId: " + item.Key);
            }
        }

        /// <summary>
        /// Only the two AutoStimulus ids are handled; any other id throws.
        /// </summary>
        private object ValidateBool(ReflexDecayMeasurementSettingId id, object value)
        {
            // All the settings updated by this method are booleans. If they should true by default or not is set here.
            switch (id)
            {
                case ReflexDecayMeasurementSettingId.AutoStimulus500Hz:
                    // 500 Hz uses false as its SafeCast default while 1000 Hz uses true.
                    return value.SafeCast(false, _log);
                case ReflexDecayMeasurementSettingId.AutoStimulus1000Hz:
                    return value.SafeCast(true, _log);
                default:
                    throw new ArgumentOutOfRangeException("ValidateBool says: Unexpected MeasurementSettingId: " + id);
            }
        }

        /// <summary>
        /// Validate a settings that might depend on other settings
        /// </summary>
        private object ValidateNonSingleSetting(KeyValuePair<ReflexDecayMeasurementSettingId, object> item, ReflexDecayMeasurementSettingsInfo msInfo)
        {
            var k = item.Key;
            switch (k)
            {
                case ReflexDecayMeasurementSettingId.ManualStimulusLevel:
                    // The old increment is passed through Convert before reaching
                    // ValidateManualStimulusLevel as a double.
                    return ValidateManualStimulusLevel(item.Value, msInfo.OldStimulusIncrementLevel.Convert());
                case ReflexDecayMeasurementSettingId.DecayPresentationOrder:
                    return ValidateDecayPresentationOrder(item.Value, msInfo.OldDecayPresentationOrder);
                case ReflexDecayMeasurementSettingId.IncludeIpsiDecayInAutoSequence:
                    {
                        // The opposite side is read from msInfo when it is changing in the same
                        // update and otherwise from the current settings, so ipsi and contra
                        // changed together are checked against each other.
                        var isContraEnabled = msInfo.GetIncludeContraInSequenceForValidation() ?? _reflexMeasurementSettings.IncludeContraDecayInAutoSequence;
                        return ValidateIncludeStimulusOutputInSequence(item.Value, isContraEnabled, true, msInfo);
                    }
                case ReflexDecayMeasurementSettingId.IncludeContraDecayInAutoSequence:
                    {
                        var isIpsiEnabled = msInfo.GetIncludeIpsiInSequenceForValidation() ?? _reflexMeasurementSettings.IncludeIpsiDecayInAutoSequence;
                        return ValidateIncludeStimulusOutputInSequence(item.Value, isIpsiEnabled, false, msInfo);
                    }
                default:
                    throw new Exception("ValidateNonSingleSetting says: Unexpected MeasurementSettingId: " + item.Key);
            }
        }

        /// <summary>
        /// Stops both sides from ending up disabled. The fallback cast default and the value
        /// returned when both are being disabled follow isIpsi, so ipsi is the side kept.
        /// </summary>
        private object ValidateIncludeStimulusOutputInSequence(object value, bool oppositeStimulusEnabled, bool isIpsi, ReflexDecayMeasurementSettingsInfo msInfo)
        {
            if (value == null)
            {
                // A null request counts as included.
                return true;
            }
            bool include = value.SafeCast(isIpsi, _log);
            // Example: contra is set to false while ipsi is also off. If both are being switched
            // off together, contra returns false and ipsi returns true; otherwise contra is forced
            // back to true.
            if (!include && !oppositeStimulusEnabled)
            {
                if (msInfo.IsBothIpsiAndContraBeingDisabled())
                {
                    return isIpsi; // This decides which become enabled
                }
                return true;
            }
            return include;
        }

        internal Dictionary<ReflexDecayMeasurementSettingId, object> CreateDefaultSettings()
        {
            int maxStimulusLevel;
            // The defaults dictionary is passed in, so the output and signal type are taken from
            // it when it holds them and from the current settings otherwise.
            var ret = _defaultValues.CreateDefaultSettings();
            UpdatedMaxAllowedStimulusLevel(ret, out maxStimulusLevel);
            ret.Add(ReflexDecayMeasurementSettingId.MaxAllowedStimulusLevel, maxStimulusLevel);
            return ret;
        }

    }
}
