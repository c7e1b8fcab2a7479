/*
 * Turns raw setting dictionaries into validated ones. Each recognized id goes to a per-setting
 * validator that substitutes a default for null and casts the value to its expected type, falling
 * back to the default. For the two pressures, the cast result is also passed to a range check.
 * Defaults come from running the same pipeline over a dictionary whose values are all null, so
 * defaults and updates share one path. The Unknown and Invalid ids are dropped from the result
 * instead of failing.
 */
using System.Linq;

namespace IxbeVel.Immittance.MeasurementSettings.ETFP
{
    using System;
    using System.Collections.Generic;
    using ValdaVan.Modules.Common.Logger.Interface;
    using IxbeVel.Immittance.MeasurementSettings.Interface;
    using Utility;

    /// <summary>
	/// This class contains shared code for validating ETFP measurement settings.
	/// </summary>
    internal class ETFPMeasurementSettingsValidator
    {
	    private readonly ILogger _log;
	    private readonly ETFPDefaultValues _defaultValues;

	    internal ETFPMeasurementSettingsValidator(ILogger log)
        {
            _log = log;
			_defaultValues = new ETFPDefaultValues();
        }

		#region Validate functions

		//SweepSpeed should be of type int
		private object ValidateSweepSpeed(object newValueObject)
		{
			// Null means "use the default", and this is how CreateDefaultSettings obtains each
			// default value.
			if (newValueObject == null)
				return _defaultValues.SweepSpeedDefault();

			// SafeCast receives the default and the logger to use when the value cannot be cast to
			// int.
			return ValidationUtil.SafeCast<int>(newValueObject, _defaultValues.SweepSpeedDefault(), _log);
		}

        private object ValidateSweepDirection(object newValueObject)
        {
            if (newValueObject == null)
                return _defaultValues.GetSweepDirectionDefault();

            return ValidationUtil.SafeCast<IxbeVel.Immittance.Interface.SweepDirection>(newValueObject, _defaultValues.GetSweepDirectionDefault(), _log);
        }

        private object ValidateNegativePressure(object newValueObject)
        {
            if (newValueObject == null)
                return _defaultValues.GetNegativePressureDefault();

            // Negative pressure is bounded by -450 and 0, and positive pressure by 0 and 450, so
            // the two ranges meet only at 0.
            return ValidationUtil.EnsureRange(ValidationUtil.SafeCast<double>(newValueObject, _defaultValues.GetNegativePressureDefault(), _log), -450, 0);
            
        }

        private object ValidatePositivePressure(object newValueObject)
        {
            if (newValueObject == null)
                return _defaultValues.GetPositivePressureDefault();

            return ValidationUtil.EnsureRange(ValidationUtil.SafeCast<double>(newValueObject, _defaultValues.GetPositivePressureDefault(), _log), 0, 450);
        }


		internal Dictionary<ETFPMeasurementSettingId, object> CreateDefaultSettings()
		{
			var nullsettings = GetNullSettings();

			// Each null entry is mapped to its default and the Unknown entry is dropped, leaving
			// one default per supported id.
			return ValidateSettings(nullsettings);
		}

		private static Dictionary<ETFPMeasurementSettingId, object> GetNullSettings()
		{
			// Every enum member except Invalid is included, Unknown too. A member with no case in
			// ValidateSetting would make CreateDefaultSettings, and so the model constructor,
			// throw.
			var settings = from v in Enum.GetValues(typeof(ETFPMeasurementSettingId)).Cast<ETFPMeasurementSettingId>() where v != ETFPMeasurementSettingId.Invalid select v;
			var s = new Dictionary<ETFPMeasurementSettingId, object>();
			foreach (var setting in settings)
			{
				s.Add(setting, null);
			}

			return s;
		}

        internal Dictionary<ETFPMeasurementSettingId, object> ValidateSettings(Dictionary<ETFPMeasurementSettingId, object> newSettings)
        {
            // A null newSettings dictionary makes the foreach below throw NullReferenceException.
            var validatedSettings = new Dictionary<ETFPMeasurementSettingId, object>();

            // Loop through the new settings
            foreach (var item in newSettings)
            {
                var validatedSetting = ValidateSetting(item);

                // A null result marks a dropped id. Because the input keys are unique, Add never
                // sees a duplicate.
                if (validatedSetting != null)
                    validatedSettings.Add(item.Key, validatedSetting);
            }

			return validatedSettings;
        }

		private object ValidateSetting(KeyValuePair<ETFPMeasurementSettingId, object> item)
		{
			switch(item.Key)
			{
				case ETFPMeasurementSettingId.Unknown:
				case ETFPMeasurementSettingId.Invalid:
					return null;

				case ETFPMeasurementSettingId.SweepSpeed:
					return ValidateSweepSpeed(item.Value);

				case ETFPMeasurementSettingId.SweepDirection:
				    return ValidateSweepDirection(item.Value);

				case ETFPMeasurementSettingId.NegativePressure:
				    return ValidateNegativePressure(item.Value);

                case ETFPMeasurementSettingId.PositivePressure:
					return ValidatePositivePressure(item.Value);

					// An id with no case here throws, and the whole ValidateSettings call fails
					// with no partial result returned.
					default:
					throw new ArgumentOutOfRangeException(string.Format("ValidateSetting says: Unknown ETFPMeasurementSettingId: {0}", item.Key));
			}
		}
		#endregion
    }
}
