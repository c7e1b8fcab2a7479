/*
 * Checks and normalizes requested reflex threshold measurement settings, turning a
 * ReflexThresholdMeasurementSettingsInfo into a dictionary of accepted values keyed by setting id.
 * ValidateSettings first handles the settings that can be checked alone. It then handles those
 * whose limits depend on other settings in the same request or on the stored settings, such as the
 * start and max stimulus levels and the ipsi and contra sequence flags. Most per-setting helpers
 * follow one pattern: null yields the default, and any other value is cast with the default as
 * fallback and then range- or enum-checked through ValidationUtil. A helper that returns null
 * drops that key from the result. UpdatedMaxAllowedStimulusLevel and CreateDefaultSettings take
 * the maximum allowed stimulus level from device details for the chosen output and signal type.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.Utility;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.MeasurementSettings.Threshold
{
    internal sealed class ReflexThresholdMeasurementSettingsValidator
    {
        private readonly ILogger _log;
        /// <summary>
        /// Source of defaults and ranges for most settings. The constructor builds it; it is not
        /// injected.
        /// </summary>
        private readonly ReflexThresholdDefaultValues _defaultValues;
        private const ThresholdSearch ThresholdSearchDefault = ThresholdSearch.Two_Of_Three_Average;
        /// <summary>
        /// The stored settings. They supply the opposite sequence flag when a request lacks it, and
        /// UpdatedMaxAllowedStimulusLevel reads them for output, signal type and the current
        /// maximum level.
        /// </summary>
        private readonly IReflexThresholdMeasurementSettings _reflexMeasurementSettings;
        /// <summary>
        /// Holds per-signal-type maximum levels for ipsi pulsed and contra output, used by
        /// UpdatedMaxAllowedStimulusLevel.
        /// </summary>
        private readonly IDeviceDetails _deviceDetails;
        private const ThresholdVerification ThresholdVerificationDefault = ThresholdVerification.NoThresholdVerification;

        /// <summary>
        /// Default auto-stimulus with 500, 1000 and 2000 Hz enabled. One instance per validator is
        /// returned by reference whenever the incoming value is null, and is also the cast
        /// fallback. Changing a returned object therefore changes later defaults too.
        /// </summary>
        private readonly IReflexAutoStimulus _reflexThresholdAutoStimulusDefault = new ReflexThresholdAutoStimulus
        {
            AutoStimulus500Hz = true,
            AutoStimulus1000Hz = true,
            AutoStimulus2000Hz = true
        };
        internal ReflexThresholdMeasurementSettingsValidator(
            ILogger log,
            IReflexThresholdMeasurementSettings reflexMeasurementSettings,
            IDeviceDetails deviceDetails
        )
        {
            _log = log;
            _reflexMeasurementSettings = reflexMeasurementSettings;
            _deviceDetails = deviceDetails;
            _defaultValues = new ReflexThresholdDefaultValues();
        }

        /// <summary>
        /// Null yields the default without a cast. Any other value is cast with the same default as
        /// fallback and then passed through EnsureRange with the PreTime min and max. The other
        /// time validators below follow the same steps in one expression.
        /// </summary>
        private object ValidatePreTime(object newValueObject)
        {
            if (null == newValueObject)
            {
                return _defaultValues.GetPreTimeDefault();
            }
            var value = ValidationUtil.SafeCast(
                newValueObject,
                _defaultValues.GetPreTimeDefault(),
                _log);
            var rangeLow = _defaultValues.GetPreTimeMin();
            var rangeHigh = _defaultValues.GetPreTimeMax();
            return ValidationUtil.EnsureRange(value, rangeLow, rangeHigh);
        }

        /// <summary>
        /// The (object) cast gives both branches of the conditional one type, so the range-checked
        /// double is boxed and returned alongside the default.
        /// </summary>
        private object ValidateStimTime(object newValueObject)
        {
            var defaultValue = _defaultValues.GetStimTimeDefault();
            var rangeLow = _defaultValues.GetStimTimeMin();
            var rangeHigh = _defaultValues.GetStimTimeMax();
            return newValueObject != null
                ? (object)ValidationUtil.EnsureRange(ValidationUtil.SafeCast(newValueObject, defaultValue, _log), rangeLow, rangeHigh)
                : defaultValue;
        }

        private object ValidatePostTime(object newValueObject)
        {
            var defaultValue = _defaultValues.GetPostTimeDefault();
            var rangeLow = _defaultValues.GetPostTimeMin();
            var rangeHigh = _defaultValues.GetPostTimeMax();
            return newValueObject != null
                ? (object)ValidationUtil.EnsureRange(ValidationUtil.SafeCast(newValueObject, defaultValue, _log),
                    rangeLow, rangeHigh)
                : defaultValue;
        }
        private object ValidatePauseTime(object newValueObject)
        {
            var defaultValue = _defaultValues.GetPauseTimeDefault();
            var rangeLow = _defaultValues.GetPauseTimeMin();
            var rangeHigh = _defaultValues.GetPauseTimeMax();
            return newValueObject != null
                ? (object)ValidationUtil.EnsureRange(ValidationUtil.SafeCast(newValueObject, defaultValue, _log),
                    rangeLow, rangeHigh)
                : defaultValue;
        }

        /// <summary>
        /// The range passed to EnsureRange ends at the smaller of the configured maximum and
        /// maxLevel. For example, if maxLevel is below the configured maximum, maxLevel becomes the
        /// upper bound, so a start level is checked against the requested max level.
        /// </summary>
        private object ValidateStimulusStartLevel(object newValueObject, double maxLevel)
        {
            var defaultValue = _defaultValues.GetStimulusStartLevelDefault();
            var rangeLow = _defaultValues.GetStimulusStartLevelMin();
            var rangeHigh = Math.Min(_defaultValues.GetStimulusStartLevelMax(), maxLevel);
            return newValueObject != null
                ? (object)ValidationUtil.EnsureRange(ValidationUtil.SafeCast(newValueObject, defaultValue, _log),
                    rangeLow, rangeHigh)
                : defaultValue;
        }

        /// <summary>
        /// Counterpart of ValidateStimulusStartLevel. The lower bound is raised to startLevel when
        /// that is above the configured minimum, so the two checks together keep the start level at
        /// or below the max level.
        /// </summary>
        private object ValidateStimulusMaxLevel(object newValueObject, double startLevel)
        {
            var defaultValue = _defaultValues.GetStimulusMaxLevelDefault();
            var rangeLow = Math.Max(_defaultValues.GetStimulusMaxLevelMin(), startLevel);
            var rangeHigh = _defaultValues.GetStimulusMaxLevelMax();
            return newValueObject != null
                ? (object)ValidationUtil.EnsureRange(ValidationUtil.SafeCast(newValueObject, defaultValue, _log),
                    rangeLow, rangeHigh)
                : defaultValue;
        }

        /// <summary>
        /// No range check is done here. The value is only cast, with the default step size as
        /// fallback.
        /// </summary>
        private object ValidateStimulusIncrementLevel(object newValueObject)
        {
            if (null == newValueObject)
            {
                return _defaultValues.GetStimulusIncrementLevelDefault();
            }
            return ValidationUtil.SafeCast(
                newValueObject,
                _defaultValues.GetStimulusIncrementLevelDefault(),
                _log);
        }

        /// <summary>
        /// This method is public and typed double, unlike the other helpers. Null gives 0.02. Any
        /// other value is cast with 0.02 as fallback and checked against the range 0.01 to 0.1.
        /// </summary>
        public double ValidateThresholdCriterion(object newValueObject)
        {
            if (null == newValueObject)
            {
                return 0.02;
            }

            double value = ValidationUtil.SafeCast(
                newValueObject,
                0.02,
                _log);
            var rangeLow = 0.01;
            var rangeHigh = 0.1;
            return ValidationUtil.EnsureRange(value, rangeLow, rangeHigh);
        }
        /// <summary>
        /// When ShouldWeValidateManualSettings reports false, this returns null and
        /// ValidateSingleSettings leaves the key out. As shown that method returns true, so the
        /// null check and enum check always run.
        /// </summary>
        private object ValidateManualSignalType(object newValueObject)
        {
            if (!ShouldWeValidateManualSettings())
                return null;

            if (null == newValueObject)
            {
                return _defaultValues.GetManualSignalType();
            }
            return ValidateManualSignalType_Threshold(newValueObject);
        }

        /// <summary>
        /// After the cast, EnsureValidEnum checks the value against ReflexSignalType, with the
        /// default supplied for a value that is not valid.
        /// </summary>
        private ReflexSignalType ValidateManualSignalType_Threshold(object newValueObject)
        {
            var defaultValue = _defaultValues.GetManualSignalType();
            var valueObject = ValidationUtil.SafeCast(
                    newValueObject,
                    defaultValue,
                    _log);
            return ValidationUtil.EnsureValidEnum(valueObject, defaultValue);
        }

        /// <summary>
        /// Uses the same guard as the manual signal type. PulsedBothEars serves as the null result,
        /// the cast fallback and the EnsureValidEnum fallback.
        /// </summary>
        private object ValidateManualStimulusOutput(object newValueObject)
        {
            if (!ShouldWeValidateManualSettings())
                return null;

            if (null == newValueObject)
            {
                return StimulusOutput.PulsedBothEars;
            }
            return ValidationUtil.EnsureValidEnum(
                ValidationUtil.SafeCast(
                    newValueObject,
                    StimulusOutput.PulsedBothEars,
                    _log),
                StimulusOutput.PulsedBothEars);
        }

        /// <summary>
        /// Null gives 80.0. Any other value is cast with 80.0 as fallback, checked against 50 to
        /// 120, and then handed to NumberUtil.PossiblyRoundDown with the previous step size
        /// converted in ValidateNonSingleSetting.
        /// </summary>
        private object ValidateManualStimulusLevel(
            object newValueObject,
            double oldStimulusIncrementLevel)
        {
            if (!ShouldWeValidateManualSettings())
                return null;

            if (null == newValueObject)
            {
                return 80.0;
            }

            var stimulusLevel = ValidationUtil.SafeCast(
                newValueObject,
                80.0,
                _log);
            const double rangeLow = 50.0;
            const double rangeHigh = 120.0;
            return NumberUtil.PossiblyRoundDown(
                ValidationUtil.EnsureRange(stimulusLevel, rangeLow, rangeHigh),
                oldStimulusIncrementLevel);
        }

        /// <summary>
        /// There is no null check here. A null value goes straight to SafeCast, with Disabled as
        /// the fallback.
        /// </summary>
        private ContraStimulus ValidateContraStimulus(object newValueObject)
        {
            var contraStimulus = ValidationUtil.SafeCast(
                newValueObject,
                ContraStimulus.Disabled,
                _log);
            return contraStimulus;
        }

        private bool ShouldWeValidateMaxNumberOfPresentations()
        {
            return false;
        }

        private static double RoundNearestFive(double value)
        {
            return Math.Round((value / 5), MidpointRounding.ToEven) * 5;
        }

        /// <summary>
        /// Gate for the three manual-setting validators. If it returned false, each of them would
        /// yield null, which drops the key from the result.
        /// </summary>
        private bool ShouldWeValidateManualSettings()
        {
            return true;
        }

        /// <summary>
        /// Null is replaced by the default before the cast, so the cast always sees a non-null
        /// value. NoThresholdVerification is also the cast fallback.
        /// </summary>
        private ThresholdVerification ValidateThresholdVerification(object newValue)
        {
            var valueObject = (null == newValue) ? ThresholdVerificationDefault : newValue;
            return ValidationUtil.SafeCast(valueObject, ThresholdVerificationDefault, _log);
        }

        /// <summary>
        /// A cast result whose SignalTypes array is empty returns null, so ValidateSingleSettings
        /// omits the key instead of storing an auto-stimulus that selects nothing.
        /// </summary>
        private IReflexAutoStimulus ValidateReflexThresholdAutoStimulus(object newValue)
        {
            if (null == newValue)
            {
                return _reflexThresholdAutoStimulusDefault;
            }
            var retVal = ValidationUtil.SafeCast(newValue, _reflexThresholdAutoStimulusDefault, _log);

            if (retVal.SignalTypes.Length == 0)
            {
                return null;
            }
            return retVal;
        }

        /// <summary>
        /// Same null handling as ValidateThresholdVerification, with Two_Of_Three_Average as the
        /// default.
        /// </summary>
        private ThresholdSearch ValidateThresholdSearch(object newValue)
        {
            var valueObject = (null == newValue) ? ThresholdSearchDefault : newValue;
            return ValidationUtil.SafeCast(valueObject, ThresholdSearchDefault, _log);
        }

        /// <summary>
        /// Single settings go first into a new dictionary, and each non-single setting is then
        /// validated and added to it. Null results are skipped. Dictionary.Add throws
        /// ArgumentException if a key in NonSingleSettings was already added from SingleSettings.
        /// </summary>
        internal Dictionary<ReflexThresholdMeasurementSettingId, object> ValidateSettings(ReflexThresholdMeasurementSettingsInfo msInfo)
        {
            var validatedSettings = ValidateSingleSettings(msInfo.SingleSettings);

            foreach (var item in msInfo.NonSingleSettings)
            {
                var itemValue = ValidateNonSingleSetting(item, msInfo);
                if (itemValue != null)
                    validatedSettings.Add(item.Key, itemValue);
            }

            return validatedSettings;
        }

        /// <summary>
        /// Each entry is validated on its own. Entries whose validator returns null, such as
        /// NotSet, are left out.
        /// </summary>
        internal Dictionary<ReflexThresholdMeasurementSettingId, object> ValidateSingleSettings(Dictionary<ReflexThresholdMeasurementSettingId, object> singleSettings)
        {
            var validatedSettings = new Dictionary<ReflexThresholdMeasurementSettingId, object>();
            foreach (var item in singleSettings)
            {
                var itemValue = ValidateSingleSetting(item);
                if (itemValue != null)
                    validatedSettings.Add(item.Key, itemValue);
            }
            return validatedSettings;
        }

        private object ValidateSingleSetting(
            KeyValuePair<ReflexThresholdMeasurementSettingId, object> item
        )
        {
            // Ids that IsSingle rejects cannot be checked without the other settings, so they must
            // go through ValidateNonSingleSetting instead.
            if (!ReflexThresholdMeasurementSettingsInfo.IsSingle(item.Key))
                throw new Exception("ValidateSingleSetting says: This MeasurementSettingId cannot be validated in isolation : " + item.Key);
            switch (item.Key)
            {
                case ReflexThresholdMeasurementSettingId.NotSet :
                    return null;
                // The value is copied through unchanged, without a cast or a check.
                case ReflexThresholdMeasurementSettingId.MaxAllowedStimulusLevel:
                    return item.Value;

                case ReflexThresholdMeasurementSettingId.PreTime:
                    return ValidatePreTime(item.Value);
                case ReflexThresholdMeasurementSettingId.StimTime:
                    return ValidateStimTime(item.Value);
                case ReflexThresholdMeasurementSettingId.PostTime:
                    return ValidatePostTime(item.Value);
                case ReflexThresholdMeasurementSettingId.PauseTime:
                    return ValidatePauseTime(item.Value);
                case ReflexThresholdMeasurementSettingId.StimulusIncrementLevel:
                    return ValidateStimulusIncrementLevel(item.Value);
                case ReflexThresholdMeasurementSettingId.CriterionValue:
                    return ValidateThresholdCriterion(item.Value);
                case ReflexThresholdMeasurementSettingId.ManualSignalType:
                    return ValidateManualSignalType(item.Value);
                case ReflexThresholdMeasurementSettingId.ManualStimulusOutput:
                    return ValidateManualStimulusOutput(item.Value);
                case ReflexThresholdMeasurementSettingId.ContraStimulus:
                    return ValidateContraStimulus(item.Value);
                // When these flags arrive as single settings they get only the plain boolean check
                // of ValidateBool, without the cross-check against the opposite flag done in
                // ValidateNonSingleSetting.
                case ReflexThresholdMeasurementSettingId.IncludeIpsiHearingLossInSequencer:
                case ReflexThresholdMeasurementSettingId.IncludeContraHearingLossInSequencer:
                    return ValidateBool(item.Key, item.Value);
                case ReflexThresholdMeasurementSettingId.ThresholdVerification:
                    return ValidateThresholdVerification(item.Value);
                case ReflexThresholdMeasurementSettingId.ReflexThresholdAutoStimulus:
                    return ValidateReflexThresholdAutoStimulus(item.Value);
                case ReflexThresholdMeasurementSettingId.ThresholdSearch:
                    return ValidateThresholdSearch(item.Value);
                case ReflexThresholdMeasurementSettingId.IncludePulsedBilateralInSequencer:
                    return ValidateBool(ReflexThresholdMeasurementSettingId.IncludePulsedBilateralInSequencer, item.Value);
                // The mark the plug-in's options (455) set once they have handed over their settings.
                case ReflexThresholdMeasurementSettingId.InitializedFromProvider:
                    return ValidationUtil.SafeCast(item.Value, false, _log);
                default:
                    throw new ArgumentOutOfRangeException("ValidateSingleSetting says: Unexpected MeasurementSettingId: " + item.Key);
            }
        }

        /// <summary>
        /// Each flag has its own fallback: true for ipsi, false for contra and true for pulsed
        /// bilateral. Only ipsi returns true for null without a cast; contra and pulsed bilateral
        /// pass null straight to SafeCast.
        /// </summary>
        private object ValidateBool(ReflexThresholdMeasurementSettingId id, object value)
        {
            switch (id)
            {
                case ReflexThresholdMeasurementSettingId.IncludeIpsiHearingLossInSequencer:
                    if (value == null)
                    {
                        return true;
                    }
                    return ValidationUtil.SafeCast(value, true, _log);

                case ReflexThresholdMeasurementSettingId.IncludeContraHearingLossInSequencer:
                    return ValidationUtil.SafeCast(value, false, _log);
                case ReflexThresholdMeasurementSettingId.IncludePulsedBilateralInSequencer:
                    return ValidationUtil.SafeCast(value, true, _log);
                default:
                    throw new ArgumentOutOfRangeException("ValidateBool says: Unexpected MeasurementSettingId: " + id);
            }
        }

        /// <summary>
        /// Handles the settings whose limits depend on other values in msInfo or on the stored
        /// settings.
        /// </summary>
        private object ValidateNonSingleSetting(
            KeyValuePair<ReflexThresholdMeasurementSettingId, object> item, 
            ReflexThresholdMeasurementSettingsInfo msInfo)
        {
            var key = item.Key;
            switch (key)
            {
                case ReflexThresholdMeasurementSettingId.HighRangeStimulusStartLevel:
                case ReflexThresholdMeasurementSettingId.LowRangeStimulusStartLevel:
                    // Both start levels are bounded by the max level that msInfo supplies for
                    // validation, and the max level is bounded below by the start level, which
                    // keeps the pair consistent.
                    return ValidateStimulusStartLevel(item.Value, msInfo.GetMaxLevelForValidation());
                case ReflexThresholdMeasurementSettingId.StimulusMaxLevel:
                    return ValidateStimulusMaxLevel(item.Value, msInfo.GetStartLevelForValidation());
                case ReflexThresholdMeasurementSettingId.ManualStimulusLevel:
                    // The previous step-size enum is converted to a number for the rounding in
                    // ValidateManualStimulusLevel.
                    var minDbStep = EnumUtil.Convert(msInfo.OldStimulusIncrementLevel);
                    return ValidateManualStimulusLevel(item.Value, minDbStep);
                case ReflexThresholdMeasurementSettingId.IncludeIpsiHearingLossInSequencer:
                    // The opposite flag comes from this request when msInfo holds one, and
                    // otherwise from the stored settings. A request that changes only one flag is
                    // therefore still checked against the current value of the other.
                    return ValidateIncludeStimulusOutputInSequence(
                        value: item.Value,
                        oppositeStimulusEnabled: msInfo.GetIncludeContraInSequenceForValidation() ??
                                                 _reflexMeasurementSettings.IncludeContraThresholdInAutoSequence,
                        isIpsi: true,
                        msInfo: msInfo);
                case ReflexThresholdMeasurementSettingId.IncludeContraHearingLossInSequencer:
                    return ValidateIncludeStimulusOutputInSequence(
                        value: item.Value,
                        oppositeStimulusEnabled: msInfo.GetIncludeIpsiInSequenceForValidation() ??
                                                 _reflexMeasurementSettings.IncludeIpsiThresholdInAutoSequence,
                        isIpsi: false,
                        msInfo: msInfo);
                default:
                    throw new Exception("ValidateNonSingleSetting says: Unexpected MeasurementSettingId: " + item.Key);
            }
        }

        /// <summary>
        /// Null means include. Any other value is cast with true as fallback for ipsi and false for
        /// contra. A request to exclude is accepted only while the opposite output stays enabled.
        /// </summary>
        private object ValidateIncludeStimulusOutputInSequence(
            object value, 
            bool oppositeStimulusEnabled, 
            bool isIpsi,
            ReflexThresholdMeasurementSettingsInfo msInfo)
        {
            if (value == null)
            {
                return true;
            }
            var include = ValidationUtil.SafeCast(value, isIpsi, _log);

            if (!include && !oppositeStimulusEnabled)
            {
                if (msInfo.IsBothIpsiAndContraBeingDisabled())
                {
                    // Not allowing that.
                    // If both ipsi and contra are being disabled in this run, include ipsi.
                    // If both ipsi and contra *was* disabled, but ipsi isn't being asked to change, include contra to be nice.
                    return isIpsi;
                }
                // The opposite output is already off and msInfo does not report both being
                // disabled in this run, so this output is forced back on and at least one output
                // stays included.
                return true;
            }
            return include;
        }

        /// <summary>
        /// Takes the manual stimulus output and signal type from validatedSettings when present,
        /// and otherwise from the stored settings. It then looks up the device maximum for that
        /// signal type: the ipsi pulsed table for PulsedBothEars, and the contra table for any
        /// other output. It returns true when the looked-up level differs from the stored
        /// MaxAllowedStimulusLevel, and the level itself comes back through maxStimulusLevel in
        /// either case.
        /// </summary>
        public bool UpdatedMaxAllowedStimulusLevel(
                Dictionary<ReflexThresholdMeasurementSettingId, object> validatedSettings,
                out int maxStimulusLevel
            )
        {
            var stimulusOutput = StimulusOutput.PulsedBothEars;
            maxStimulusLevel = (int)_defaultValues.GetStimulusMaxLevelMax();
            if (validatedSettings != null && validatedSettings.ContainsKey(ReflexThresholdMeasurementSettingId.ManualStimulusOutput))
            {
                // Unboxing requires the stored value to be a StimulusOutput, which is what
                // ValidateManualStimulusOutput produces.
                stimulusOutput = (StimulusOutput)validatedSettings[ReflexThresholdMeasurementSettingId.ManualStimulusOutput];
            }
            else
            {
                stimulusOutput = ((IReflexMeasurementSettings)_reflexMeasurementSettings).ManualStimulusOutput;
            }
            ReflexSignalType signalType;
            if (validatedSettings != null && validatedSettings.ContainsKey(ReflexThresholdMeasurementSettingId.ManualSignalType))
            {
                signalType = (ReflexSignalType)validatedSettings[ReflexThresholdMeasurementSettingId.ManualSignalType];
            }
            else
            {
                signalType = ((IReflexMeasurementSettings)_reflexMeasurementSettings).ManualSignalType;
            }

            if (stimulusOutput == StimulusOutput.PulsedBothEars)
            {
                _deviceDetails.MaxStimulusLevelIpsiPulsed.TryGetValue(signalType, out maxStimulusLevel);
            }
            else
            {
                _deviceDetails.MaxStimulusLevelContra.TryGetValue(signalType, out maxStimulusLevel);
            }

            return _reflexMeasurementSettings.MaxAllowedStimulusLevel != maxStimulusLevel;
        }

        /// <summary>
        /// Builds the default dictionary, derives the maximum allowed level from its manual output
        /// and signal type, and adds that level under MaxAllowedStimulusLevel. The changed-or-not
        /// result is not used here. Add throws if the defaults already contain that key.
        /// </summary>
        internal Dictionary<ReflexThresholdMeasurementSettingId, object> CreateDefaultSettings()
        {
            int maxStimLevel;
            var values = _defaultValues.CreateDefaultSettings();
            UpdatedMaxAllowedStimulusLevel(values, out maxStimLevel);
            values.Add(ReflexThresholdMeasurementSettingId.MaxAllowedStimulusLevel, maxStimLevel);
            return values;
        }
    }
}
