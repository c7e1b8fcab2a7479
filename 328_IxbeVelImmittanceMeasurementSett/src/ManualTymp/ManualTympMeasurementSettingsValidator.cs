/*
 * Validates manual tymp measurement settings in two passes. Single settings are first checked one
 * by one, each against its own list of allowed values with a fallback. Then DesiredPressure, the
 * only non-single id handled, is clamped between the validated minimum and maximum pressure, or
 * between the info's old values when none were validated. ValidateSettings must run the passes in
 * that order, because the clamp reads the results of the first pass. Settings that validate to
 * null are dropped, and unknown ids throw ArgumentOutOfRangeException.
 */
using System.Collections.Generic;
using IxbeVel.Immittance.MeasurementSettings.Interface.ManualTymp;
using IxbeVel.Immittance.Utility;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.MeasurementSettings.ManualTymp
{
    /// <summary>
    ///     MeasurementSettingsValidator.
    /// </summary>
    // ReSharper disable once ClassNeverInstantiated.Global
    public class ManualTympMeasurementSettingsValidator
    {
        private readonly ILogger _log;

        internal ManualTympMeasurementSettingsValidator(ILogger log)
        {
            _log = log;
        }

        private object ValidatedMinimumPressure(object newValueObject)
        {
            // A null value becomes -400. Otherwise the value goes through SafeCast and then
            // EnsureValidValue against the allowed steps of 50 from -600 to -50, with -400 given
            // to both as the fallback.
            return newValueObject == null
                ? -400
                : ValidationUtil.EnsureValidValue(ValidationUtil.SafeCast(newValueObject, -400, _log),
                    new List<int>{-600, -550, -500, -450, -400, -350, -300, -250, -200, -150, -100, -50},
                    -400);
        }

        private object ValidatedMaximumPressure(object newValueObject)
        {
            // The same pattern as the minimum: null becomes 200, and the allowed list runs in
            // steps of 50 from 50 to 400, with 200 as the fallback.
            return newValueObject == null
                ? 200
                : ValidationUtil.EnsureValidValue(ValidationUtil.SafeCast(newValueObject, 200, _log),
                    new List<int>{50, 100, 150, 200, 250, 300, 350, 400},
                    200);
        }

        private object ValidateDesiredManualTympPressure(object newValueObject, ManualTympMeasurementSettingsInfo msInfo, Dictionary<ManualTympMeasurementSettingId, object> validatedSingleSettings)
        {
            // The as-cast to int? yields null both for a null value and for any boxed value that
            // is not an int, such as a boxed long. Either case returns 0.
            var desiredPressure = newValueObject as int?;

            // Nullable lose if given null.
            if (desiredPressure == null)
            {
                return 0;
            }

            // Pick up the validated single values to compare with the (possibly) incoming value.
            // If there's no validated values, use the current (old) values.
            object value;
            // The old value is used when the key is absent or is present with a null value.
            int newMinimumPressure = validatedSingleSettings.TryGetValue(ManualTympMeasurementSettingId.MinimumPressure, out value)
                ? (value != null ? (int)value : msInfo.OldMinimumPressure)
                : msInfo.OldMinimumPressure;
            object value2;
            int newMaximumPressure = validatedSingleSettings.TryGetValue(ManualTympMeasurementSettingId.MaximumPressure, out value2)
                ? (value2 != null ? (int)value2 : msInfo.OldMaximumPressure)
                : msInfo.OldMaximumPressure;

            // The maximum is checked first. With min -400 and max 200, a desired 300 returns 200,
            // -500 returns -400, and -100 is returned unchanged.
            if (desiredPressure.Value > newMaximumPressure)
            {
                return newMaximumPressure;
            }

            return desiredPressure.Value < newMinimumPressure
                ? newMinimumPressure
                : desiredPressure.Value;
        }

        private object ValidatedResetPressure(object newValueObject)
        {
            // value is optional
            if (newValueObject == null)
            {
                // When no value is given, reset defaults to true.
                return true;
            }
            var resetPressure = ValidationUtil.SafeCast(newValueObject, true, _log);
            return ValidationUtil.EnsureValidValue(resetPressure,
                new List<bool> {true, false}, true);
        }

        internal Dictionary<ManualTympMeasurementSettingId, object> ValidateSettings(ManualTympMeasurementSettingsInfo msInfo)
        {
            // Single settings are validated first so that ValidateNonSingleSetting can see the
            // validated min and max pressure.
            var singleSettings = ValidateSingleSettings(msInfo.SingleSettings);
            foreach (var nonSingleSetting in msInfo.NonSingleSettings)
            {
                var validatedValue = ValidateNonSingleSetting(nonSingleSetting, msInfo, singleSettings);
                if (validatedValue != null)
                {
                    // Validated non-single values are merged into the same dictionary that is
                    // returned.
                    singleSettings.Add(nonSingleSetting.Key, validatedValue);
                }
            }
            return singleSettings;
        }

        internal Dictionary<ManualTympMeasurementSettingId, object> ValidateSingleSettings(Dictionary<ManualTympMeasurementSettingId, object> singleSettings)
        {
            // The result is a new dictionary; the input is only read.
            var dict = new Dictionary<ManualTympMeasurementSettingId, object>();
            foreach (var singleSetting in singleSettings)
            {
                var validatedValue = ValidateSingleSetting(singleSetting);
                if (validatedValue != null)
                {
                    dict.Add(singleSetting.Key, validatedValue);
                }
            }
            return dict;
        }

        private object ValidateSingleSetting(KeyValuePair<ManualTympMeasurementSettingId, object> item)
        {
            switch (item.Key)
            {
                // Returning null here makes ValidateSingleSettings leave MeasurementSequence out
                // of the result.
                case ManualTympMeasurementSettingId.MeasurementSequence:
                    return null;
                case ManualTympMeasurementSettingId.MinimumPressure:
                    return ValidatedMinimumPressure(item.Value);
                case ManualTympMeasurementSettingId.MaximumPressure:
                    return ValidatedMaximumPressure(item.Value);
                case ManualTympMeasurementSettingId.ResetPressure:
                    return ValidatedResetPressure(item.Value);
                // Any other id throws, including DesiredPressure if it arrives among the single
                // settings.
                default:
                    throw new System.ArgumentOutOfRangeException("ValidateSingleSetting says: I cannot handle this ManualTympMeasurementSettingId: " + item.Key);
            }
        }

        private object ValidateNonSingleSetting(KeyValuePair<ManualTympMeasurementSettingId, object> item, ManualTympMeasurementSettingsInfo msInfo, Dictionary<ManualTympMeasurementSettingId, object> validatedSingleSettings)
        {
            switch (item.Key)
            {
                case ManualTympMeasurementSettingId.DesiredPressure:
                    return ValidateDesiredManualTympPressure(item.Value, msInfo, validatedSingleSettings);
                // Only DesiredPressure is accepted as a non-single setting; any other id throws.
                default:
                    throw new System.ArgumentOutOfRangeException("ValidateNonSingleSetting says: I cannot handle this ManualTympMeasurementSettingId: " + item.Key);
            }
        }
    }
}
