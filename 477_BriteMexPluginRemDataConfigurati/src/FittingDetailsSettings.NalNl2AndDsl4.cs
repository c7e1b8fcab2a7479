/*
 * Exposes the NAL-NL2 and DSL 4.0 fitting inputs as properties of the fitting-details settings.
 * The values are not held in this class: each getter reads from the nalNl2InputParams or
 * dsl4InputParams object, and each setter writes back through SetAndNotify, tagged with the
 * FittingDetails notification ID. Most setters pass the value straight through. The channel count
 * and compression threshold setters range-check their input and show a warning dialog when it is
 * out of range. The transducer setter can clear the orientation, and the birth date setter
 * validates the date, copies it into BirthDate and stores it as an invariant-culture string.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using BriteMex.Diagnostics;

using BriteMex.Plugin.Rem.DataTypes;

using BriteMex.Utility;


namespace BriteMex.Plugin.Rem.Data.Configuration {
	#region Class FittingDetailsSettings.

	/*----------------------------------------------------------------------
	.
	===============
	Class Definition   FittingDetailsSettings
	----------------------------------------------------------------------*/
	/// <summary>
	/// Class definition for Measurement Options.
	/// </summary>

	public partial class FittingDetailsSettings : RemBaseOptions<MeasurementSettingsNotificationID>, IFittingDetailsCommon
	{
		#region NalNl2
		/// <summary>
		///   Fitting Options -> NAL-NL2 Inputs: ClientType
		/// </summary>
		[GlobalizedPropertyAttribute("ClientType", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[PropertyVisible(typeof(VisibleWithNalNl2))]
		[DefaultValue(NalNl2ClientType.Female)]
		[XmlIgnore()]
		[Browsable(false)]
		[XmlElement( Order = 57 )]
		public NalNl2ClientType NalNl2ClientType
		{
			// Reads the client type held in the NAL-NL2 parameter object, so the getter and setter
			// always act on that object.
			get
			{
				return nalNl2InputParams.NalNl2ClientType;
			}
			set
			{
				// SetAndNotify gets a reader and a writer lambda for the same field, so the base
				// helper can reach the stored value without knowing nalNl2InputParams; every
				// setter in this file uses this pattern.
				SetAndNotify(() => nalNl2InputParams.NalNl2ClientType, x => nalNl2InputParams.NalNl2ClientType = x, value, MeasurementSettingsNotificationID.FittingDetails);
			}
		}
		/// <summary>
		///   Fitting Options -> NAL-NL2 Inputs: Earpiece
		/// </summary>
		[GlobalizedPropertyAttribute("Earpiece", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[PropertyVisible(typeof(VisibleWithNalNl2))]
		[Browsable(false)]
		[DefaultValue(NalNl2Earpiece.NoTip)]
		[XmlElement( Order = 58 )]
		public NalNl2Earpiece NalNl2Earpiece
		{
			get
			{
				return nalNl2InputParams.NalNl2Earpiece;
			}
			set
			{
				// Stores the earpiece choice, tagged with the FittingDetails notification ID like
				// the other fitting inputs.
				SetAndNotify(() => nalNl2InputParams.NalNl2Earpiece, x => nalNl2InputParams.NalNl2Earpiece = x, value, MeasurementSettingsNotificationID.FittingDetails);
			}
		}
		/// <summary>
		///   Fitting Options -> NAL-NL2 Inputs: Coupler
		/// </summary>
		[GlobalizedPropertyAttribute("Coupler", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[PropertyVisible(typeof(VisibleWithNalNl2))]
		[Browsable(false)]
		[DefaultValue(NalNl2Coupler.IHA_2cc)]
		[XmlElement( Order = 59 )]
		public NalNl2Coupler NalNl2Coupler
		{
			get
			{
				return nalNl2InputParams.NalNl2Coupler;
			}
			set
			{
				// Stores the coupler choice through the same SetAndNotify path.
				SetAndNotify(() => nalNl2InputParams.NalNl2Coupler, x => nalNl2InputParams.NalNl2Coupler = x, value, MeasurementSettingsNotificationID.FittingDetails);
			}
		}
		/// <summary>
		///   Fitting Options -> NAL-NL2 Inputs: Transducer
		/// </summary>
		[GlobalizedPropertyAttribute("Transducer", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[PropertyVisible(typeof(VisibleWithNalNl2))]
		[Browsable(false)]
		[DefaultValue(NalNl2Transducer.NAL_None)]
		[XmlIgnore()]
		[XmlElement( Order = 60 )]
		public NalNl2Transducer NalNl2Transducer
		{
			get
			{
				return nalNl2InputParams.NalNl2Transducer;
			}
			set
			{
				// The Amphenol side-port insert is the only transducer that changes a second
				// field; any other transducer leaves the orientation as it was.
				if( value == NalNl2Transducer.NAL_Insert_AmphenolSidePorts )
				{
					// Orientation is written directly rather than through SetAndNotify, and before
					// the transducer itself is stored, so it already reads Invalid when the
					// transducer change is signalled.
					nalNl2InputParams.NalNl2Orientation = NalNl2Orientation.Invalid;
				}
				// Stores the transducer after any orientation reset above.
				SetAndNotify(() => nalNl2InputParams.NalNl2Transducer, x => nalNl2InputParams.NalNl2Transducer = x, value, MeasurementSettingsNotificationID.FittingDetails);
			}
		}
		/// <summary>
		///   Fitting Options -> NAL-NL2 Inputs: NumberOfChannels
		/// </summary>
		[GlobalizedPropertyAttribute("NumberOfChannels", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[PropertyVisible(typeof(VisibleWithNalNl2))]
		[DefaultValue(1)]
		[Browsable(false)]
		[XmlElement( Order = 61 )]
		public int NalNl2NumberOfChannels
		{
			get
			{
				return nalNl2InputParams.NalNl2NumberOfChannels;
			}
			set
			{
                // Accepted range is inclusive at both ends: 1 and 18 are stored, 0 and 19 are
                // rejected.
                const int minNumCh = 1;
                const int maxNumCh = 18;

				//NumOfChannels range is 1 - 18
				if( value > maxNumCh || value < minNumCh)
				{

					// A rejected value is only reported: the dialog gets the limits 1 and 18 for
					// its message, and the stored channel count keeps its previous value, with no
					// notification.
					ExceptionHandler.ShowWarningDialog(
						string.Format(
							StringResource.strNoChannelsError, minNumCh, maxNumCh),
						MessageBoxButtons.OK
					);
				}
				else
				{
					// Only reached for 1 to 18, so the parameter object never receives a channel
					// count outside that range from this setter.
					SetAndNotify(() => nalNl2InputParams.NalNl2NumberOfChannels, x => nalNl2InputParams.NalNl2NumberOfChannels = x, value, MeasurementSettingsNotificationID.FittingDetails);
                }
			}
		}
		/// <summary>
		///   Fitting Options -> NAL-NL2 Inputs: AppliedUcl
		/// </summary>
		[GlobalizedPropertyAttribute("AppliedUcl", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[PropertyVisible(typeof(VisibleWithNalNl2))]
		[DefaultValue(AppliedUcl.Adult)]
		[TypeConverter(typeof(BriteMex.Plugin.Rem.DataTypes.AppliedUCLEnumConverter))]
		[Browsable(false)]
		[XmlElement( Order = 62 )]
		public AppliedUcl NalNl2AppliedUcl
		{
			get
			{
				return nalNl2InputParams.NalNl2AppliedUcl;
			}
			set
			{
                // Stores the UCL choice for NAL-NL2, kept apart from the DSL 4.0 UCL in
                // dsl4InputParams.
                SetAndNotify(() => nalNl2InputParams.NalNl2AppliedUcl, x => nalNl2InputParams.NalNl2AppliedUcl = x, value, MeasurementSettingsNotificationID.FittingDetails);
			}
		}
		/// <summary>
		///   Fitting Options -> NAL-NL2 Inputs: CompressionThreshold
		/// </summary>
		[GlobalizedPropertyAttribute("CompressionThreshold", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[PropertyVisible(typeof(VisibleWithNalNl2))]
		[DefaultValue(52)]
		[Browsable(false)]
		[XmlElement( Order = 63 )]
		public int NalNl2CompressionThreshold
		{
			get
			{
				return nalNl2InputParams.NalNl2CompressionThreshold;
			}
			set
			{
                // Limits are inclusive: 1 and 100 are accepted, 0 and 101 are not.
                const int minThreshold = 1;
                const int maxThreshold = 100;
                // Unlike the channel count, an invalid threshold is replaced by this value instead
                // of keeping the old one; it matches the property's DefaultValue of 52.
                const int defaultThreshold = 52;

				if (value < minThreshold || value > maxThreshold)
				{
					// The warning is shown first, with the limits 1 and 100 filled into its
					// message, and the reset follows after the dialog.
					ExceptionHandler.ShowWarningDialog(
						string.Format(StringResource.strCompressionThrError, minThreshold, maxThreshold),
						MessageBoxButtons.OK);

                    // Example: entering 150 shows the warning and then stores 52 with a
                    // FittingDetails notification, even if the previous threshold was 70.
                    SetAndNotify(() => nalNl2InputParams.NalNl2CompressionThreshold, x => nalNl2InputParams.NalNl2CompressionThreshold = x, defaultThreshold, MeasurementSettingsNotificationID.FittingDetails);
                }
				else
				{
					// Values from 1 to 100 are stored unchanged.
					SetAndNotify(() => nalNl2InputParams.NalNl2CompressionThreshold, x => nalNl2InputParams.NalNl2CompressionThreshold = x, value, MeasurementSettingsNotificationID.FittingDetails);
				}
			}
		}
		/// <summary>
		///   Fitting Options -> NAL-NL2 Inputs: UseBoneConduction
		/// </summary>
		[GlobalizedPropertyAttribute("UseBoneConduction", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[TypeConverter(typeof(YesNoConverter))]
		[PropertyVisible(typeof(VisibleWithNalNl2))]
		[DefaultValue(false)]
		[XmlElement( Order = 64 )]
		[Browsable(false)]
		public bool NalNl2UseBoneConduction
		{
			get
			{
				// The property name says UseBoneConduction, but the backing field is
				// NalNl2BoneConduction.
				return nalNl2InputParams.NalNl2BoneConduction;
			}
			set
			{
				SetAndNotify(() => nalNl2InputParams.NalNl2BoneConduction, x => nalNl2InputParams.NalNl2BoneConduction = x, value, MeasurementSettingsNotificationID.FittingDetails);
			}
		}
		/// <summary>
		///   Fitting Options -> NAL-NL2 Inputs: AppliedRedd
		/// </summary>
		[GlobalizedPropertyAttribute("AppliedRedd", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[DefaultValue(AppliedRedd.None)]
		[XmlElement( Order = 65 )]
        [Browsable(false)]
        public AppliedRedd NalNl2AppliedRedd
        {
			get
			{
				return nalNl2InputParams.NalNl2AppliedRedd;
			}
			set
			{
                // Stores the REDD choice for NAL-NL2 through the same notification path.
                SetAndNotify(() => nalNl2InputParams.NalNl2AppliedRedd, x => nalNl2InputParams.NalNl2AppliedRedd = x, value, MeasurementSettingsNotificationID.FittingDetails);
			}
		}
		#endregion NalNl2

		#region Dsl 4.0

		/// <summary>
		///   Fitting Options -> DSL 4.0 Inputs: AppliedUcl
		/// </summary>
		[GlobalizedPropertyAttribute("AppliedUcl", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[PropertyVisible(typeof(VisibleWithDSL4))]
		[DefaultValue(BriteMex.Plugin.Rem.DataTypes.AppliedUcl.Adult)]
		[TypeConverter(typeof(BriteMex.Plugin.Rem.DataTypes.AppliedUCLEnumConverter))]
		[Browsable(false)]
		[XmlElement( Order = 66 )]
		public AppliedUcl Dsl4AppliedUcl
		{
			get
			{
				// Reads the DSL 4.0 UCL setting, which is held separately from the NAL-NL2 one.
				return dsl4InputParams.Dsl4AppliedUcl;
			}
			set
			{
				SetAndNotify(() => dsl4InputParams.Dsl4AppliedUcl, x => dsl4InputParams.Dsl4AppliedUcl = x, value, MeasurementSettingsNotificationID.FittingDetails);
			}
		}
		/// <summary>
		///   Fitting Options -> DSL 4.0 Inputs: BirthDate
		/// </summary>
		[GlobalizedPropertyAttribute("BirthDate", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[PropertyVisible(typeof(VisibleWithDSL4))]
		[DefaultValue("01/01/1990")]
		[XmlIgnore()]
		[Browsable(false)]
		[XmlElement( Order = 67 )]
		public DateTime Dsl4BirthDate
		{
			get
			{
				// The getter reads the DateTime form of the stored date and passes it through
				// ValidatedBirthDate again, so callers get a validated date.
				return ValidatedBirthDate(dsl4InputParams.Dsl4BirthDateTime);
			}
			set
			{
				// Validation happens first, so both BirthDate and the DSL 4.0 field receive the
				// same validated date.
				DateTime validatedDate = ValidatedBirthDate(value);
				// Runs before SetAndNotify, so BirthDate already holds the new date when the
				// fitting-details change is signalled.
				this.BirthDate = validatedDate; //keep BirthDate in sync

				// The date is stored as text using the invariant short-date pattern, so it does
				// not depend on the user's regional settings; for example 1 January 1990 becomes
				// "01/01/1990", the same form as the DefaultValue.
				SetAndNotify(() => dsl4InputParams.Dsl4BirthDate, x => dsl4InputParams.Dsl4BirthDate = x, validatedDate.ToString("d", CultureInfo.InvariantCulture), MeasurementSettingsNotificationID.FittingDetails);
			}
		}
		/// <summary>
		///   Fitting Options -> DSL 4.0 Inputs: Transducer
		/// </summary>
		[GlobalizedPropertyAttribute("Transducer", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[PropertyVisible(typeof(VisibleWithDSL4))]
		[DefaultValue(BriteMex.Plugin.Rem.DataTypes.Dsl4Transducer.Insert)]
		[XmlIgnore()]
		[Browsable(false)]
		[XmlElement( Order = 68 )]
		public Dsl4Transducer Dsl4Transducer
		{
			get
			{
				return dsl4InputParams.Dsl4Transducer;
			}
			set
			{
				// Stores the DSL 4.0 transducer. Unlike the NAL-NL2 setter, it does not touch
				// orientation.
				SetAndNotify(() => dsl4InputParams.Dsl4Transducer, x => dsl4InputParams.Dsl4Transducer = x, value, MeasurementSettingsNotificationID.FittingDetails);
			}
		}

		/// <summary>
		///   Fitting Options -> DSL 4.0 Inputs: HearingAidType
		/// </summary>
		[GlobalizedPropertyAttribute("HearingAidType", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[PropertyVisible(typeof(VisibleWithDSL4))]
		[DefaultValue(BriteMex.Plugin.Rem.DataTypes.Dsl4HearingAidType.CIC)]
		[Browsable(false)]
		[XmlElement( Order = 69 )]
		public Dsl4HearingAidType Dsl4HearingAidType
		{
			get
			{
				return dsl4InputParams.Dsl4HearingAidType;
			}
			set
			{
				// Stores the hearing aid type for DSL 4.0 through SetAndNotify.
				SetAndNotify(() => dsl4InputParams.Dsl4HearingAidType, x => dsl4InputParams.Dsl4HearingAidType = x, value, MeasurementSettingsNotificationID.FittingDetails);
			}
		}
		/// <summary>
		///   Fitting Options -> DSL 4.0 Inputs: PrescType
		/// </summary>
		[GlobalizedPropertyAttribute("PrescType", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[PropertyVisible(typeof(VisibleWithDSL4))]
		[DefaultValue(BriteMex.Plugin.Rem.DataTypes.Dsl4PrescType.PowerIn)]
		[Browsable(false)]
		[XmlElement( Order = 70 )]
		public Dsl4PrescType Dsl4PrescType
		{
			get
			{
				return dsl4InputParams.Dsl4PrescType;
			}
			set
			{
				// Stores the prescription type for DSL 4.0 through SetAndNotify.
				SetAndNotify(() => dsl4InputParams.Dsl4PrescType, x => dsl4InputParams.Dsl4PrescType = x, value, MeasurementSettingsNotificationID.FittingDetails);
			}
		}
		/// <summary>
		///   Fitting Options -> DSL 4.0 Inputs: LtassType
		/// </summary>
		[GlobalizedPropertyAttribute("LtassType", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[PropertyVisible(typeof(VisibleWithDSL4))]
		[DefaultValue(BriteMex.Plugin.Rem.DataTypes.Dsl4LtassType.T66)]
		[Browsable(false)]
		[XmlElement( Order = 71 )]
		public Dsl4LtassType Dsl4LtassType
		{
			get
			{
				return dsl4InputParams.Dsl4LtassType;
			}
			set
			{
				// Stores the LTASS type for DSL 4.0 through SetAndNotify.
				SetAndNotify(() => dsl4InputParams.Dsl4LtassType, x => dsl4InputParams.Dsl4LtassType = x, value, MeasurementSettingsNotificationID.FittingDetails);
			}
		}
		/// <summary>
		///   Fitting Options -> DSL 4.0 Inputs: RecdType
		/// </summary>
		[GlobalizedPropertyAttribute("RecdType", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[DefaultValue(BriteMex.Plugin.Rem.DataTypes.Dsl4RecdType.NoReDD)]
		[Browsable(false)]
		[XmlElement( Order = 72 )]
		public Dsl4RecdType Dsl4RecdType
		{
			get
			{
				return dsl4InputParams.Dsl4RecdType;
			}
			set
			{
				// Stores the RECD type. This property has no PropertyVisible rule, unlike the DSL
				// 4.0 inputs above it.
				SetAndNotify(() => dsl4InputParams.Dsl4RecdType, x => dsl4InputParams.Dsl4RecdType = x, value, MeasurementSettingsNotificationID.FittingDetails);
			}
		}
		/// <summary>
		///   Fitting Options -> DSL 4.0 Inputs: HAXformType
		/// </summary>
		[GlobalizedPropertyAttribute("HAXformType", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[DefaultValue(BriteMex.Plugin.Rem.DataTypes.Dsl4HAXformType.HAXformNone)]
		[Browsable(false)]
		[XmlElement( Order = 73 )]
		public Dsl4HAXformType Dsl4HAXformType
		{
			get
			{
				return dsl4InputParams.Dsl4HAXformType;
			}
			set
			{
				// Stores the hearing-aid transform type through the same notification path.
				SetAndNotify(() => dsl4InputParams.Dsl4HAXformType, x => dsl4InputParams.Dsl4HAXformType = x, value, MeasurementSettingsNotificationID.FittingDetails);
			}
		}
		/// <summary>
		///   Fitting Options -> DSL 4.0 Inputs: XformType
		/// </summary>
		[GlobalizedPropertyAttribute("XformType", Table = "BriteMex.Plugin.Rem.Data.Configuration.MeasurementOptions")]
		[DefaultValue(BriteMex.Plugin.Rem.DataTypes.Dsl4XformType.LIN)]
		[Browsable(false)]
		[XmlElement( Order = 74 )]
		public Dsl4XformType Dsl4XformType
		{
			get
			{
				return dsl4InputParams.Dsl4XformType;
			}
			set
			{
				// Stores the transform type, the last DSL 4.0 input, at XML order 74.
				SetAndNotify(() => dsl4InputParams.Dsl4XformType, x => dsl4InputParams.Dsl4XformType = x, value, MeasurementSettingsNotificationID.FittingDetails);
			}
		}
		#endregion DSL 4.0
	}
    #endregion
}
