/*
 * Checks timpanometry measurement settings before they are used. ValidateSettings first runs every
 * single setting through its own check: null inputs get a fixed default, and other values go
 * through SafeCast and EnsureValidValue, each with a list of allowed values and a fallback. It
 * then decides about the non-single use-screening and use-tymp flags. For each flag it looks at
 * the new value of the other flag and the old measurement type held by
 * TympMeasurementSettingsInfo. Settings whose check returns null are left out of the result, and
 * any id without a case throws ArgumentOutOfRangeException.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
using IxbeVel.Immittance.Utility;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Immittance.MeasurementSettings;

internal sealed class TympMeasurementSettingsValidator
{
    /// <summary>
    /// Handed to every SafeCast call.
    /// </summary>
    private readonly ILogger _log;

    internal TympMeasurementSettingsValidator(ILogger log)
    {
        _log = log;
    }

    #region Validated values single settings

    private const SweepDirection DefaultSweepDirection = SweepDirection.SweepForward;

    /// <summary>
    /// A null input returns 400 without any cast. Otherwise 400 serves as the cast fallback and as
    /// the EnsureValidValue fallback.
    /// </summary>
    private object ValidatedSweepSpeed(object? newValueObject)
    {
        if (newValueObject == null)
            return 400;

        var newValue = newValueObject.SafeCast(400, _log);
        // Five speeds are allowed; 400 is both the default and one of them.
        var validValues = new List<int> { 50, 100, 200, 400, 600 };
        return newValue.EnsureValidValue(validValues, 400);
    }

    private object ValidatedSweepDirection(object? newValueObject)
    {
        if (newValueObject == null)
            return DefaultSweepDirection;

        var newValue = newValueObject.SafeCast(DefaultSweepDirection, _log);
        var validValues = new List<SweepDirection> { SweepDirection.SweepForward, SweepDirection.SweepBackward };
        return newValue.EnsureValidValue(validValues, SweepDirection.SweepForward);
    }

    /// <summary>
    /// Allows 11 steps of 50, from -600 to -100. The screening variant below allows only the upper
    /// part, -400 to -100, and both use -400 as the default.
    /// </summary>
    private object ValidatedDiagnosticMinimumPressure(object? newValueObject)
    {
        if (newValueObject == null)
            return -400;

        var newValue = newValueObject.SafeCast(-400, _log);
        var validValues = new List<int>
        {
            -600, -550, -500, -450, -400, -350, -300, -250, -200, -150, -100
        };
        return newValue.EnsureValidValue(validValues, -400);
    }

    private object ValidatedScreeningMinimumPressure(object? newValueObject)
    {
        if (newValueObject == null)
            return -400;

        var newValue = newValueObject.SafeCast(-400, _log);
        var validValues = new List<int> { -400, -350, -300, -250, -200, -150, -100 };
        return newValue.EnsureValidValue(validValues, -400);
    }

    /// <summary>
    /// Allows 100 to 400 in steps of 50, 7 values. The screening variant stops at 200, and both
    /// default to 200.
    /// </summary>
    private object ValidatedDiagnosticEndPressure(object? newValueObject)
    {
        if (newValueObject == null)
            return 200;

        var newValue = newValueObject.SafeCast(200, _log);
        var validValues = new List<int> { 100, 150, 200, 250, 300, 350, 400 };
        return newValue.EnsureValidValue(validValues, 200);
    }

    private object ValidatedScreeningEndPressure(object? newValueObject)
    {
        if (newValueObject == null)
            return 200;

        var newValue = newValueObject.SafeCast(200, _log);
        var validValues = new List<int> { 100, 150, 200 };
        return newValue.EnsureValidValue(validValues, 200);
    }

    /// <summary>
    /// Screening and diagnostic allow the same two criteria but differ in default: screening uses
    /// OneResult and diagnostic uses TwoOfThreeResults.
    /// </summary>
    private object ValidatedStopCriteriumScreening(object? newValueObject)
    {
        if (newValueObject == null)
            return TympMeasurementStopCriteria.OneResult;

        var newValue = newValueObject.SafeCast(TympMeasurementStopCriteria.OneResult, _log);
        var validValues = new List<TympMeasurementStopCriteria>
            { TympMeasurementStopCriteria.TwoOfThreeResults, TympMeasurementStopCriteria.OneResult };
        return newValue.EnsureValidValue(validValues, TympMeasurementStopCriteria.OneResult);
    }

    private object ValidatedStopCriteriumDiagnostic(object? newValueObject)
    {
        if (newValueObject == null)
            return TympMeasurementStopCriteria.TwoOfThreeResults;

        var newValue = newValueObject.SafeCast(TympMeasurementStopCriteria.TwoOfThreeResults, _log);
        var validValues = new List<TympMeasurementStopCriteria>
            { TympMeasurementStopCriteria.TwoOfThreeResults, TympMeasurementStopCriteria.OneResult };
        return newValue.EnsureValidValue(validValues, TympMeasurementStopCriteria.TwoOfThreeResults);
    }

    /// <summary>
    /// Used for two ids, the tone peak switch and the tymp type switch. Both default to false.
    /// </summary>
    private object ValidatedDisableTympTypeCalculation(object? newValueObject)
    {
        if (newValueObject == null)
            return false;

        var newValue = newValueObject.SafeCast(false, _log);
        var validValues = new List<bool> { true, false };
        return newValue.EnsureValidValue(validValues, false);
    }

    #endregion

    #region Validated and updated

    /// <summary>
    /// The single settings are validated first, because the non-single results are added into that
    /// same dictionary. A non-single key that is already present would make Add throw.
    /// </summary>
    internal Dictionary<TympMeasurementSettingId, object> ValidateSettings(TympMeasurementSettingsInfo msInfo)
    {
        var singleSettings = ValidateSingleSettings(msInfo.SingleSettings);

        foreach (var item in msInfo.NonSingleSettings)
        {
            var value = ValidateNonSingleSetting(item, msInfo, singleSettings);
            if (value != null)
                singleSettings.Add(item.Key, value);
        }

        return singleSettings;
    }

    /// <summary>
    /// Builds and returns a new dictionary, so the input is left unchanged.
    /// </summary>
    internal Dictionary<TympMeasurementSettingId, object> ValidateSingleSettings(
        Dictionary<TympMeasurementSettingId, object> singleSettings)
    {
        var updatedSingleSettings = new Dictionary<TympMeasurementSettingId, object>();

        foreach (var item in singleSettings)
        {
            var value = ValidateSingleSetting(item);
            if (value != null)
                updatedSingleSettings.Add(item.Key, value);
        }

        return updatedSingleSettings;
    }

    /// <summary>
    /// Returns null for the sweep usage id, which keeps it out of the result.
    /// </summary>
    private object? ValidateSingleSetting(KeyValuePair<TympMeasurementSettingId, object> item)
    {
        switch (item.Key)
        {
            case TympMeasurementSettingId.SettingStimulusProbeTonePressureSweepUsage:
                return null;
            case TympMeasurementSettingId.SettingStimulusProbeTonePressureSweepSpeed:
                return ValidatedSweepSpeed(item.Value);
            case TympMeasurementSettingId.SettingStimulusProbeTonePressureSweepSpeedCommon:
                return ValidatedSweepSpeed(item.Value);
            case TympMeasurementSettingId.SettingStimulusProbeTonePressureSweepDirection:
                return ValidatedSweepDirection(item.Value);
            case TympMeasurementSettingId.SettingStimulusProbeTonePressureSweepDirectionCommon:
                return ValidatedSweepDirection(item.Value);
            case TympMeasurementSettingId.SettingDiagnosticMethodMinPressure:
                return ValidatedDiagnosticMinimumPressure(item.Value);
            case TympMeasurementSettingId.SettingScreeningMethodMinPressure:
                return ValidatedScreeningMinimumPressure(item.Value);
            case TympMeasurementSettingId.SettingDiagnosticMethodEndPressure:
                return ValidatedDiagnosticEndPressure(item.Value);
            case TympMeasurementSettingId.SettingScreeningMethodEndPressure:
                return ValidatedScreeningEndPressure(item.Value);
            case TympMeasurementSettingId.SettingDiagnosticMethodStopCriterium:
                return ValidatedStopCriteriumDiagnostic(item.Value);
            case TympMeasurementSettingId.SettingScreeningMethodStopCriterium:
                return ValidatedStopCriteriumScreening(item.Value);
            case TympMeasurementSettingId.SettingScreeningMethodCdTonepeakDisabled:
                return ValidatedDisableTympTypeCalculation(item.Value);
            case TympMeasurementSettingId.SwitchOffTympTypeCalculation:
                return ValidatedDisableTympTypeCalculation(item.Value);
            // This setting gets only a cast with true as the fallback; there is no list of allowed
            // values.
            case TympMeasurementSettingId.OutOfRangeContinueToNextMeas:
                return item.Value.SafeCast(true, _log);
            // The mark the plug-in's options (455) set once they have handed over their settings.
            case TympMeasurementSettingId.SettingsInitialized:
                return item.Value.SafeCast(false, _log);
            // Any id without a case stops validation with an exception instead of being passed
            // through.
            default:
                throw new ArgumentOutOfRangeException("ValidateSingleSetting says: I cannot handle this TympMeasurementSettingId: " + item.Key);
        }
    }

    /// <summary>
    /// Returns true, false, or null. A null means the flag is left out of the result.
    /// </summary>
    private object? ValidateNonSingleSetting(
        KeyValuePair<TympMeasurementSettingId, object> item,
        TympMeasurementSettingsInfo msInfo,
        Dictionary<TympMeasurementSettingId, object> validatedSingleSettings)
    {
        switch (item.Key)
        {
            case TympMeasurementSettingId.SettingUseScreening:
            {
                // An enabled flag is always kept. A disabled flag is kept as false only when the
                // other one stays in use; otherwise it is dropped, so one of the two is always used.
                if ((bool)item.Value)
                    return true;

                var useTympNew = msInfo.GetNewUseTymp();
                // An explicit new choice of the other flag overrides the old measurement type.
                // When that choice is off, the flag is dropped.
                if (useTympNew.HasValue)
                    return !useTympNew.Value ? null : (bool?)false;

                // With no new choice of tymp, false is kept only when the old measurement type
                // was a tymp type.
                return !msInfo.OldMeasurementType.IsTymp() ? null : (bool?)false;
            }
            // Follows the same steps as the screening case, with the roles swapped. When there is
            // no new screening choice, false is kept only if the old measurement type answers true
            // to IsReflex.
            case TympMeasurementSettingId.SettingUseTymp:
            {
                if ((bool)item.Value)
                    return true;

                var useScreeningNew = msInfo.GetNewUseScreening();
                if (useScreeningNew.HasValue)
                    return !useScreeningNew.Value ? null : (bool?)false;

                return !msInfo.OldMeasurementType.IsReflex() ? null : (bool?)false;
            }
            // Only the two use flags are handled here; any other non-single id throws.
            default:
                throw new ArgumentOutOfRangeException("ValidateNonSingleSetting says: I cannot handle this TympMeasurementSettingId: " + item.Key);
        }
    }

    #endregion
}
