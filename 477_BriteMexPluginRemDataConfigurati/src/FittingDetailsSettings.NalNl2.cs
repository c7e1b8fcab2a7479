/*
 * Exposes NAL-NL1 and NAL-NL2 fitting parameters as XML-serializable properties of the settings
 * container, each reading from and writing to the nalNl1InputParams or nalNl2InputParams objects.
 * Every setter passes a getter lambda, a setter lambda, the new value and the FittingDetails
 * notification ID to SetAndNotify instead of assigning directly. Birth dates go through
 * ValidatedBirthDate on both read and write. A write also copies the date into BirthDate and
 * stores it as an invariant-culture short-date string.
 */
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Utility;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Serialization;


namespace BriteMex.Plugin.Rem.Data.Configuration
{
	/// <summary>
	/// Container for the FittingDetails file
	/// </summary>
	public partial class FittingDetailsSettings : RemBaseOptions<MeasurementSettingsNotificationID>, IFittingDetailsCommon
	{
		#region Members used for serialization

		/// <summary>
		/// XmlIgnore makes XmlSerializer skip this property, so the persisted form is the string
		/// held in nalNl1InputParams.NalNl1BirthDate rather than this DateTime.
		/// </summary>
		[GlobalizedProperty("BirthDate", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[PropertyVisible(typeof(VisibleWithNalNl1))]
		[XmlIgnore]
		[XmlElement(Order = 38)]
		[Browsable(false)]
		public DateTime NalNl1BirthDate
        {
			// Validation runs on every read, so an unset or future stored date reads back as the
			// 18-years-ago fallback, and that read can also reset a client type (see
			// ValidatedBirthDate).
			get { return ValidatedBirthDate(nalNl1InputParams.NalNl1BirthDateTime); }
			set
			{
				// The validated value, not the raw input, is what reaches both BirthDate and the
				// stored string.
				var number = ValidatedBirthDate(value);
				BirthDate = number;
				// The "d" format with InvariantCulture yields MM/dd/yyyy, so the stored text does
				// not depend on the machine's regional settings.
				SetAndNotify(() => nalNl1InputParams.NalNl1BirthDate, x => nalNl1InputParams.NalNl1BirthDate = x, number.ToString("d", CultureInfo.InvariantCulture), MeasurementSettingsNotificationID.FittingDetails);
			}
		}

		[GlobalizedProperty("BirthDate", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[PropertyVisible(typeof(VisibleWithNalNl2))]
		[XmlIgnore]
		[XmlElement(Order = 40)]
		[Browsable(false)]
		public DateTime NalNl2BirthDate
        {
			// Same read-time validation as the NAL-NL1 birth date, applied to the NAL-NL2
			// parameter set.
			get { return ValidatedBirthDate(nalNl2InputParams.NalNl2BirthDateTime); }
			set
			{
				var number = ValidatedBirthDate(value);
				BirthDate = number;
				// Stored in the same invariant MM/dd/yyyy form as the NAL-NL1 birth date.
				SetAndNotify(() => nalNl2InputParams.NalNl2BirthDate, x => nalNl2InputParams.NalNl2BirthDate = x, number.ToString("d", CultureInfo.InvariantCulture), MeasurementSettingsNotificationID.FittingDetails);
			}
		}

		/// <summary>
		/// Returns the input unchanged if it is a real past date; otherwise returns today's month
		/// and day 18 years back and, as a side effect, resets the client type for the active
		/// target rule.
		/// </summary>
		DateTime ValidatedBirthDate(DateTime date)
		{
			// Three cases count as not set or invalid: DateTime.MinValue (year 1, January 1),
			// today's date, and anything with more ticks than today's midnight, i.e. any future
			// date.
			if ((date.Year == 1 && date.Month == 1 && date.Day == 1) || date.Year == DateTime.Today.Year && date.Month == DateTime.Today.Month && date.Day == DateTime.Today.Day || date.Ticks > DateTime.Today.Ticks)
			{
				// Date should be handled as not set or invalid input. Setting this to 18 years ago.
				int day = DateTime.Today.Day;
				int month = DateTime.Today.Month;
				int year = DateTime.Today.Year;
				// Only the year is shifted; month and day are kept from today.
				year -= 18;

				// Fix impossible dates
				try
				{
					// The DateTime constructor throws when the day does not exist in that month
					// and year. Keeping today's month means this only happens on a leap day whose
					// year 18 back is not a leap year.
					date = new DateTime(year, month, day);
				}
				catch
				{
					// Falling back to day 28 turns such a 29 February into 28 February, which
					// exists in every year.
					day = 28;
					date = new DateTime(year, month, day);
				}

				// This runs only on the fallback path: DSL5 and Custom switch to ClientType.Child,
				// NAL2 switches to NalNl2ClientType.Adult, and any other rule leaves all client
				// types alone.
				switch (TargetRule.Rule)
				{
					case BriteMex.Plugin.Rem.DataTypes.TargetRule.DSL5:
						dslInputParams.DslClientType = ClientType.Child;
						break;

					case BriteMex.Plugin.Rem.DataTypes.TargetRule.NAL2:
						nalNl2InputParams.NalNl2ClientType = NalNl2ClientType.Adult;
						break;

					case BriteMex.Plugin.Rem.DataTypes.TargetRule.Custom:
						CustomInputParams.CustomClientType = ClientType.Child;
						break;
				}
			}

			return date;
		}

		/// <summary>
		/// XmlSerializer omits an element whose value equals its DefaultValue, so changing a
		/// DefaultValue here changes how existing files are read back when the element is absent.
		/// </summary>
		[GlobalizedProperty("Limiting", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[PropertyVisible(typeof(VisibleWithNalNl2))]
		[DefaultValue(NalNl2Limiting.On)]
		[XmlElement(Order = 41)]
		[Browsable(false)]
		public NalNl2Limiting NalNl2Limiting
		{
			// Read straight from the NAL-NL2 parameter object with no validation, unlike the birth
			// dates.
			get { return nalNl2InputParams.NalNl2Limiting; }
			set { SetAndNotify(() => nalNl2InputParams.NalNl2Limiting, x => nalNl2InputParams.NalNl2Limiting = x, value, MeasurementSettingsNotificationID.FittingDetails); }
		}

		[GlobalizedProperty("Orientation", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[PropertyVisible(typeof(VisibleWithNalNl2))]
		[DefaultValue(NalNl2Orientation.Seated)]
		[XmlElement(Order = 42)]
		[Browsable(false)]
		public NalNl2Orientation NalNl2Orientation
		{
			get { return nalNl2InputParams.NalNl2Orientation; }
			set { SetAndNotify(() => nalNl2InputParams.NalNl2Orientation, x => nalNl2InputParams.NalNl2Orientation = x, value, MeasurementSettingsNotificationID.FittingDetails); }
		}

		/// <summary>
		/// The XmlElement Order values run in sequence through this partial class, and
		/// XmlSerializer requires every serialized member of the class to have an Order once any
		/// member uses it.
		/// </summary>
		[GlobalizedProperty("ReferencePosition", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[Browsable(false)]
		[DefaultValue(NalNl2ReferencePosition.BTE)]
		[XmlElement(Order = 43)]
		public NalNl2ReferencePosition NalNl2ReferencePosition
		{
			get { return nalNl2InputParams.NalNl2ReferencePosition; }
			set { SetAndNotify(() => nalNl2InputParams.NalNl2ReferencePosition, x => nalNl2InputParams.NalNl2ReferencePosition = x, value, MeasurementSettingsNotificationID.FittingDetails); }
		}

		[GlobalizedProperty("Fitting", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[PropertyVisible(typeof(VisibleWithNalNl2))]
		[DefaultValue(NalNl2Fitting.NAL)]
		[XmlElement(Order = 44)]
		[Browsable(false)]
		public NalNl2Fitting NalNl2Fitting
		{
			get { return nalNl2InputParams.NalNl2Fitting; }
			set { SetAndNotify(() => nalNl2InputParams.NalNl2Fitting, x => nalNl2InputParams.NalNl2Fitting = x, value, MeasurementSettingsNotificationID.FittingDetails); }
		}

		[GlobalizedProperty("TargetType", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[Browsable(false)]
		[PropertyVisible(typeof(VisibleWithNalNl2))]
		[DefaultValue(NalNL2TargetType.Prescription)]
		[XmlElement(Order = 45)]
		public NalNL2TargetType NalNl2TargetType
		{
			// The enum type is spelled NalNL2TargetType while the property is NalNl2TargetType;
			// keep both spellings as they are when referring to them.
			get { return nalNl2InputParams.NalNl2TargetType; }
			set { SetAndNotify(() => nalNl2InputParams.NalNl2TargetType, x => nalNl2InputParams.NalNl2TargetType = x, value, MeasurementSettingsNotificationID.FittingDetails); }
		}

		[GlobalizedProperty("HearingAidType", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[PropertyVisible(typeof(VisibleWithNalNl2))]
		[DefaultValue(NalNl2HearingAidType.CIC)]
		[XmlElement(Order = 46)]
		[Browsable(false)]
		public NalNl2HearingAidType NalNl2HearingAidType
		{
			get { return nalNl2InputParams.NalNl2HearingAidType; }
			set { SetAndNotify(() => nalNl2InputParams.NalNl2HearingAidType, x => nalNl2InputParams.NalNl2HearingAidType = x, value, MeasurementSettingsNotificationID.FittingDetails); }
		}

		[GlobalizedProperty("Tubing", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[PropertyVisible(typeof(VisibleWithNalNl2))]
		[DefaultValue(NalNl2Tubing.None)]
		[XmlElement(Order = 47)]
		[Browsable(false)]
		public NalNl2Tubing NalNl2Tubing
		{
			get { return nalNl2InputParams.NalNl2Tubing; }
			set { SetAndNotify(() => nalNl2InputParams.NalNl2Tubing, x => nalNl2InputParams.NalNl2Tubing = x, value, MeasurementSettingsNotificationID.FittingDetails); }
		}

		[GlobalizedProperty("VentingType", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[PropertyVisible(typeof(VisibleWithNalNl2))]
		[DefaultValue(NalNl2VentingType.Closed)]
		[XmlElement(Order = 48)]
		[Browsable(false)]
		public NalNl2VentingType NalNl2VentingType
		{
			get { return nalNl2InputParams.NalNl2VentingType; }
			set { SetAndNotify(() => nalNl2InputParams.NalNl2VentingType, x => nalNl2InputParams.NalNl2VentingType = x, value, MeasurementSettingsNotificationID.FittingDetails); }
		}

		/// <summary>
		/// Serialized like its neighbours but without GlobalizedProperty or PropertyVisible
		/// attributes.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(NalNl2RECDMeasurement.Nonmeasured)]
		[XmlElement(Order = 49)]
		public NalNl2RECDMeasurement NalNl2RECDMeasurement
		{
			get { return nalNl2InputParams.NalNl2RECDMeasurement; }
			set { SetAndNotify(() => nalNl2InputParams.NalNl2RECDMeasurement, x => nalNl2InputParams.NalNl2RECDMeasurement = x, value, MeasurementSettingsNotificationID.FittingDetails); }
		}

		/// <summary>
		/// Same pass-through pattern as the other NAL-NL2 enums, with Optimized written only when
		/// it differs from the default.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(NalNl2DefValues.Optimized)]
		[XmlElement(Order = 50)]
		public NalNl2DefValues NalNl2DefValues
		{
			get { return nalNl2InputParams.NalNl2DefValues; }
			set { SetAndNotify(() => nalNl2InputParams.NalNl2DefValues, x => nalNl2InputParams.NalNl2DefValues = x, value, MeasurementSettingsNotificationID.FittingDetails); }
		}

		[Browsable(false)]
		[DefaultValue(NalNl2BandWidth.NarrowBand)]
		[XmlElement(Order = 51)]
		public NalNl2BandWidth NalNl2BandWidth
		{
			get { return nalNl2InputParams.NalNl2BandWidth; }
			set { SetAndNotify(() => nalNl2InputParams.NalNl2BandWidth, x => nalNl2InputParams.NalNl2BandWidth = x, value, MeasurementSettingsNotificationID.FittingDetails); }
		}

		/// <summary>
		/// The enum type name uses NalNL2Selection, while the property uses NalNl2Selection.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(NalNL2Selection.None)]
		[XmlElement(Order = 52)]
		public NalNL2Selection NalNl2Selection
		{
			get { return nalNl2InputParams.NalNl2Selection; }
			set { SetAndNotify(() => nalNl2InputParams.NalNl2Selection, x => nalNl2InputParams.NalNl2Selection = x, value, MeasurementSettingsNotificationID.FittingDetails); }
		}

		[GlobalizedProperty("FittingDepth", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[PropertyVisible(typeof(VisibleWithNalNl2))]
		[DefaultValue(NalNl2FittingDepth.Deep)]
		[XmlElement(Order = 53)]
		[Browsable(false)]
		public NalNl2FittingDepth NalNl2FittingDepth
		{
			// Forwarded to the parameter object under the FittingDetails notification ID, the same
			// ID every other property in this file uses.
			get { return nalNl2InputParams.NalNl2FittingDepth; }
			set { SetAndNotify(() => nalNl2InputParams.NalNl2FittingDepth, x => nalNl2InputParams.NalNl2FittingDepth = x, value, MeasurementSettingsNotificationID.FittingDetails); }
		}

		[GlobalizedProperty("Language", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[PropertyVisible(typeof(VisibleWithNalNl2))]
		[DefaultValue(NalNl2Language.English)]
		[XmlElement(Order = 54)]
		[Browsable(false)]
		public NalNl2Language NalNl2Language
		{
			get { return nalNl2InputParams.NalNl2Language; }
			set { SetAndNotify(() => nalNl2InputParams.NalNl2Language, x => nalNl2InputParams.NalNl2Language = x, value, MeasurementSettingsNotificationID.FittingDetails); }
		}

		[GlobalizedProperty("CompSpeed", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[PropertyVisible(typeof(VisibleWithNalNl2))]
		[DefaultValue(NalNl2CompSpeed.Medium)]
		[XmlElement(Order = 55)]
		[Browsable(false)]
		public NalNl2CompSpeed NalNl2CompSpeed
		{
			get { return nalNl2InputParams.NalNl2CompSpeed; }
			set { SetAndNotify(() => nalNl2InputParams.NalNl2CompSpeed, x => nalNl2InputParams.NalNl2CompSpeed = x, value, MeasurementSettingsNotificationID.FittingDetails); }
		}

		[GlobalizedProperty("Experience", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[PropertyVisible(typeof(VisibleWithNalNl2))]
		[DefaultValue(NalNl2Experience.New)]
		[XmlElement(Order = 56)]
		[Browsable(false)]
		public NalNl2Experience NalNl2Experience
		{
			// Order 56 is the last element in this run, so a new NAL-NL2 setting needs an Order
			// value not already used by another member of the class.
			get { return nalNl2InputParams.NalNl2Experience; }
			set { SetAndNotify(() => nalNl2InputParams.NalNl2Experience, x => nalNl2InputParams.NalNl2Experience = x, value, MeasurementSettingsNotificationID.FittingDetails); }
		}

        #endregion
    }
}
