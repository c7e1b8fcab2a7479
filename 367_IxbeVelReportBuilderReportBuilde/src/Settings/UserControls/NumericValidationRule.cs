/*
 * Validation rule that accepts text parsing to a double within the inclusive range MinValue to
 * MaxValue. It returns the message of the first failing check and keeps it in ErrorMessage.
 * Messages come from the nested Lang class, which reads them from the assembly's resources.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Resources;
using System.Windows.Controls;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.Settings.UserControls
{
	[GenerateLangText("ErrorEmpty", "Empty field.")]
	[GenerateLangText("InvalidValue", "Invalid value.")]
	[GenerateLangText("OutOfRange", "Out of range.")]
	public class NumericValidationRule: ValidationRule
	{
		private double mMinValue;
		private double mMaxValue;

		public string ErrorMessage { get; private set; }

		public double MaxValue
		{
			get { return mMaxValue; }
			set { mMaxValue = value; }
		}

		public double MinValue
		{
			get { return mMinValue; }
			set { mMinValue = value; }
		}

		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
			if (value == null)
			{
				// A null value fails with an empty message and leaves ErrorMessage as it was.
				return new ValidationResult(false, string.Empty);
			}

			var validationResult = new ValidationResult(true, null);

			if (string.IsNullOrEmpty(value.ToString()))
			{
				ErrorMessage = string.Format(Lang.ErrorEmpty());
				validationResult = new ValidationResult(false, ErrorMessage);
				return validationResult;
			}
			double val;
			// TryParse here uses the current thread's culture, not the cultureInfo argument.
			if (!double.TryParse(value.ToString(), out val))
			{
				ErrorMessage = string.Format(Lang.InvalidValue());
				validationResult = new ValidationResult(false, ErrorMessage);
				return validationResult;
			}
			// Both bounds are inclusive: with MinValue 0 and MaxValue 100, "100" passes and
			// "100.5" fails.
			if (val < mMinValue || val > mMaxValue)
			{
				ErrorMessage = string.Format("{0}", Lang.OutOfRange());
				validationResult = new ValidationResult(false, ErrorMessage);
			}
			// A passing value does not clear ErrorMessage left by an earlier failure.
			return validationResult;
		}

		[ExcludeFromCodeCoverage]
		private static class Lang
		{
			private static ResourceManager _rm = new ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.Settings.UserControls.NumericValidationRule", typeof(NumericValidationRule).Assembly);

			public static string ErrorEmpty()
			{
				return GetText("ErrorEmpty");
			}

			public static string InvalidValue()
			{
				return GetText("InvalidValue");
			}

			public static string OutOfRange()
			{
				return GetText("OutOfRange");
			}

			private static string GetText(string key)
			{
				string text = _rm.GetString(key);
				// A missing resource key throws instead of yielding a null message.
				if (text == null)
				{
					throw new InvalidOperationException("Could not find string resource with key: " + key);
				}
				return text;
			}
		}
	}
}
