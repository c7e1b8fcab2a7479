/*
 * Turns a requested settings change into the dictionary carried by an updated event. Each ordinary
 * setting is checked by id: a missing value is replaced by a fixed default, and other values go
 * through ValidationUtil. Any setting whose check yields null is dropped rather than applied. The
 * stimulus order is then checked against the current order, either as a full reorder or as a
 * single-position change.
 */
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.Utility;
using ValdaVan.Modules.Common.Logger.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeVel.Immittance.MeasurementSettings.General
{
    internal sealed class GeneralMeasurementSettingsValidator
    {
        private readonly ILogger _log;

        internal GeneralMeasurementSettingsValidator(ILogger log)
        {
            _log = log;
        }

        private object ValidatedEar(object newValue)
        {
            if (newValue == null) { return Ear.Both; }

            return ValidationUtil.EnsureValidValue(ValidationUtil.SafeCast(newValue, Ear.Both, _log), new List<Ear> { Ear.Both, Ear.Left }, Ear.Both);
        }

        private object ValidatedProbeToneFrequency(object newValue)
        {
            // A null frequency falls back to 226, which is also the fallback given to SafeCast and
            // EnsureValidValue; the allowed set is 226, 678, 800 and 1000.
            if (newValue == null) { return 226; }

            return ValidationUtil.EnsureValidValue(ValidationUtil.SafeCast(newValue, 226, _log), new List<int>() { 226, 678, 800, 1000 }, 226);
        }

        private double? ValidatedPressureOffset(object newValueObject)
        {
            if (newValueObject == null) { return 0.0; }

            // A PressureOffset object is converted first; any other non-null value must already be
            // a boxed double, or the cast throws.
            if (newValueObject is PressureOffset) { newValueObject = ((PressureOffset)newValueObject).Convert(); }

            return ValidatePressureOffset((double)newValueObject);
        }

        private double ValidatePressureOffset(double newDouble)
        {
            double defaultVal = 0;

            // The default 0 given to SafeCast matches the 0.0 returned for a null request; -50 and
            // 50 are the bounds given to EnsureRange.
            return ValidationUtil.EnsureRange(ValidationUtil.SafeCast(newDouble, defaultVal, _log), -50, 50);
        }

        private ReflexSignalType[] ValidatedStimulusPresentationOrder(object newValueObject, ReflexSignalType[] oldOrder)
        {
            var newValue = newValueObject as ObjectDictionary;
            // A value that is not an ObjectDictionary yields null, so ValidateSettings leaves the
            // order out of the update.
            if (newValue == null) { return null; }

            // A count equal to the current order's length is a full reorder, with the keys passed
            // as indexes to SortWithIndexes. A count of 1 is a single change passed to
            // GetSwappedArray with the current order. Any other count throws.
            if (newValue.Count == oldOrder.Count())
            {
                var keys = newValue.Keys.Cast<int>().ToArray();
                return newValue.Values.Cast<ReflexSignalType>().ToArray().SortWithIndexes(keys);
            }

            if (newValue.Count == 1)
            {
                var key = (int)newValue.Keys.Single();
                var value = (ReflexSignalType)newValue.Values.Single();
                return LinqUtil.GetSwappedArray(key, value, oldOrder);
            }

            throw new NotImplementedException("No handling of this count: " + newValue.Count);
        }

        internal Dictionary<GeneralMeasurementSettingId, Object> ValidateSettings(GeneralMeasurementSettingsInfo msInfo)
        {
            var validatedSingle = ValidateSingleSettings(msInfo.SingleSettings);

            foreach (var item in msInfo.NonSingleSettings)
            {
                var validatedValue = ValidateNonSingleSetting(item, msInfo);
                // Add cannot meet a duplicate key here, because GeneralMeasurementSettingsInfo
                // puts StimulusPresentationOrder only in the non-single group.
                if (validatedValue != null) { validatedSingle.Add(item.Key, validatedValue); }
            }
            return validatedSingle;
        }

        internal Dictionary<GeneralMeasurementSettingId, Object> ValidateSingleSettings(Dictionary<GeneralMeasurementSettingId, Object> singleSettings)
        {
            var validatedDict = new Dictionary<GeneralMeasurementSettingId, Object>();

            foreach (var item in singleSettings)
            {
                var validatedValue = ValidateSingleSetting(item);
                if (validatedValue != null) { validatedDict.Add(item.Key, validatedValue); }
            }

            return validatedDict;
        }

        private object ValidateSingleSetting(KeyValuePair<GeneralMeasurementSettingId, Object> item)
        {
            switch (item.Key)
            {
                case GeneralMeasurementSettingId.NoSetting: return null;
                case GeneralMeasurementSettingId.Ear: return ValidatedEar(item.Value);
                case GeneralMeasurementSettingId.ProbeToneFrequency: return ValidatedProbeToneFrequency(item.Value);
                case GeneralMeasurementSettingId.PressureOffset: return ValidatedPressureOffset(item.Value);
                case GeneralMeasurementSettingId.AutoSequence: return ValidatedAutoSequence(item.Value);
                case GeneralMeasurementSettingId.StartSequenceFromShoulderBox: return ValidationUtil.SafeCast(item.Value, false, _log);
                // Ids without a case are passed through unchecked.
                default: return item.Value;
            }
        }

        private object ValidatedAutoSequence(object newValueObject)
        {
            if (newValueObject == null) { return GeneralDefaultValues._autoSequence; }

            var autoSeq = ValidationUtil.SafeCast(newValueObject, GeneralDefaultValues._autoSequence, _log);

            // If all three flags are false the result is null, so the setting is dropped. For
            // example, Tymp, Threshold and Decay all false leaves the query model's auto-sequence
            // flags unchanged.
            return (autoSeq.IncludeTymp || autoSeq.IncludeThreshold || autoSeq.IncludeDecay) ? autoSeq : null;
        }

        private object ValidateNonSingleSetting(KeyValuePair<GeneralMeasurementSettingId, Object> item, GeneralMeasurementSettingsInfo msInfo)
        {
            switch (item.Key)
            {
                case GeneralMeasurementSettingId.StimulusPresentationOrder: return ValidatedStimulusPresentationOrder(item.Value, msInfo.OldStimulusPresentationOrder);
                // Only StimulusPresentationOrder reaches here, since
                // GeneralMeasurementSettingsInfo sorts every other id into the single group.
                default: throw new ArgumentOutOfRangeException("I cannot handle this value: " + item.Key);
            }
        }
    }
}
