/*
 * Holds the attack/release measurement settings: whether the measurement runs by default, a low
 * and a high signal level, and a test frequency. Each setter hands its field to the base class's
 * SetAndNotify, and the two level setters also pass a minimum and maximum bound. The low and high
 * levels each have their own fixed range, and neither setter looks at the other level's current
 * value. Clone passes this instance to the base class's Clone helper.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Plugin.Hit.Common;
using BriteMex.Utility;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
	/// <summary>
	/// Settings related to attack measurements.
	/// </summary>
	[XmlRoot( Namespace = Namespace )]
	[TypeConverter( typeof( ExpandableObjectConverter<AttackParameters, MeasurementSettingsId> ) ), RefreshProperties( RefreshProperties.All )]
	public class AttackParameters : HitExpandableOption<MeasurementSettingsId>
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public AttackParameters()
			: base( MeasurementSettingsId.AttackParameters )
		{
		}

		/// <summary>
		/// Resource table name that every GlobalizedProperty attribute in this class uses to look
		/// up its display text.
		/// </summary>
		private const string stringTable = "BriteMex.Plugin.Hit.Logic.Configuration.AttackParametersStrings";

		/// <summary>
		/// Starts true, which matches DefaultValue(true) on the property.
		/// </summary>
		private bool runAttackReleaseAsDefault = true;
		/// <summary>
		/// Determines if an attack release measurement is run by default when starting measurements.
		/// </summary>
		[TypeConverter( typeof( YesNoConverter ) ), DefaultValue( true ), GlobalizedProperty( nameof( RunAttackReleaseAsDefault ), Table = stringTable )]
		public bool RunAttackReleaseAsDefault
		{
			get
			{
				return runAttackReleaseAsDefault;
			}
			set
			{
				SetAndNotify( ref runAttackReleaseAsDefault, value );
			}
		}

		/// <summary>
		/// The DefaultValue of 55 must stay equal to the field initializer below. Otherwise the
		/// default that property tools show would differ from the value a new object actually
		/// holds.
		/// </summary>
		[TypeConverter( typeof( int ) ), DefaultValue( 55 ), GlobalizedProperty( nameof( LowSignalLevel ), Table = stringTable ), PropertyIsReadOnly( typeof( IsReadOnlyWithAnsiAndIec ) )]
		public int LowSignalLevel
		{
			get
			{
				return lowSignalLevel;
			}
			set
			{
				// The bounds run from the general minimum up to the hearing-protector maximum.
				SetAndNotify( ref lowSignalLevel, value, MIN_SOUNDLEVEL, MAX_SOUNDLEVEL_HEARING_PROTECTORS );
			}
		}
		private int lowSignalLevel = 55;

		[TypeConverter( typeof( int ) ), DefaultValue( 90 ), GlobalizedProperty( nameof( HighSignalLevel ), Table = stringTable ), PropertyIsReadOnly( typeof( IsReadOnlyWithAnsiAndIec ) )]
		public int HighSignalLevel
		{
			get
			{
				return highSignalLevel;
			}
			set
			{
				// The bounds run from the hearing-protector minimum up to the general maximum, a
				// different pair from the one LowSignalLevel uses.
				SetAndNotify( ref highSignalLevel, value, MIN_SOUNDLEVEL_HEARING_PROTECTORS, MAX_SOUNDLEVEL );
			}
		}
		private int highSignalLevel = 90;

		[TypeConverter( typeof( HitEnumConverter ) ), DefaultValue( StandardIoFrequency._1000_Hz ), GlobalizedProperty( nameof( StandardIoFrequency ), Table = stringTable ), PropertyIsReadOnly( typeof( IsReadOnlyWithAnsiAndIec ) )]
		public StandardIoFrequency Frequency
		{
			get
			{
				return frequency;
			}
			set
			{
				SetAndNotify( ref frequency, value );
			}
		}
		/// <summary>
		/// Starts at 1000 Hz, which matches the DefaultValue attribute.
		/// </summary>
		private StandardIoFrequency frequency = StandardIoFrequency._1000_Hz;

		/// <summary>
		/// Returns this object as an object
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			// Returns a plain object, so callers cast the result back to AttackParameters.
			return Clone( this );
		}
	}
}
