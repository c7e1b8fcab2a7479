/*
 * Holds the battery drain measurement settings: whether it runs by default, the signal level and
 * the signal frequency. Setters go through the base class's SetAndNotify, and the numeric setters
 * also pass minimum and maximum bounds. Each field initializer equals its DefaultValue attribute.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Utility;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
	/// <summary>
	/// Settings related to battery drain measurements.
	/// </summary>
	[XmlRoot( Namespace = Namespace )]
	[TypeConverter( typeof( ExpandableObjectConverter<BatteryDrainParameters, MeasurementSettingsId> ) ), RefreshProperties( RefreshProperties.All )]
	public class BatteryDrainParameters : HitExpandableOption<MeasurementSettingsId>
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public BatteryDrainParameters()
			: base( MeasurementSettingsId.BatteryDrainParameters )
		{
		}

		/// <summary>
		/// Resource table name the GlobalizedProperty attributes use for this class's display
		/// strings.
		/// </summary>
		private const string StringTable = "BriteMex.Plugin.Hit.Logic.Configuration.BatteryDrainParametersStrings";

		private bool runBatteryDrainAsDefault = true;
		/// <summary>
		/// Determines if a battery drain measurement is run by default when starting measurements.
		/// </summary>
		[TypeConverter( typeof( YesNoConverter ) ), DefaultValue( true ), GlobalizedProperty( nameof( RunBatteryDrainAsDefault ), Table = StringTable )]
		public bool RunBatteryDrainAsDefault
		{
			get
			{
				return runBatteryDrainAsDefault;
			}
			set
			{
				SetAndNotify( ref runBatteryDrainAsDefault, value );
			}
		}

		[TypeConverter( typeof( int ) ), DefaultValue( 65 ), GlobalizedProperty( nameof( SignalLevel ), Table = StringTable ), PropertyIsReadOnly( typeof( IsReadOnlyWithAnsiAndIec ) )]
		public int SignalLevel
		{
			get
			{
				return signalLevel;
			}
			set
			{
				// Level bounds are the general minimum and the hearing-protector maximum, the same
				// pair AttackParameters.LowSignalLevel uses.
				SetAndNotify( ref signalLevel, value, MIN_SOUNDLEVEL, MAX_SOUNDLEVEL_HEARING_PROTECTORS );
			}
		}
		private int signalLevel = 65;

		[TypeConverter( typeof( int ) ), DefaultValue( 1000 ), GlobalizedProperty( nameof( SignalFrequency ), Table = StringTable ), PropertyIsReadOnly( typeof( IsReadOnlyWithAnsiAndIec ) )]
		public int SignalFrequency
		{
			get
			{
				return signalFrequency;
			}
			set
			{
				// Frequency is bounded by the tone-frequency limits, not the sound-level ones. The
				// default of 1000 must stay inside that range.
				SetAndNotify( ref signalFrequency, value, MIN_TONE_FREQUENCY, MAX_TONE_FREQUENCY );
			}
		}
		private int signalFrequency = 1000;

		/// <summary>
		/// Returns this object as an object
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			// Returns a plain object, so callers cast the result back to BatteryDrainParameters.
			return Clone( this );
		}
	}
}
