using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Utility;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
	/// <summary>
	/// Settings related to EIN measurements.
	/// </summary>
	[XmlRoot( Namespace = Namespace )]
	[TypeConverter( typeof( ExpandableObjectConverter<EinParameters, MeasurementSettingsId> ) ), RefreshProperties( RefreshProperties.All )]
	public class EinParameters : HitExpandableOption<MeasurementSettingsId>
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public EinParameters()
			: base( MeasurementSettingsId.EinParameters )
		{
		}

		private const string StringTable = "BriteMex.Plugin.Hit.Logic.Configuration.EinParametersStrings";

		private bool runEinAsDefault = true;
		/// <summary>
		/// Determines if an EIN measurement is run by default when starting measurements.
		/// </summary>
		[TypeConverter( typeof( YesNoConverter ) ), DefaultValue( true ), GlobalizedProperty( nameof( RunEinAsDefault ), Table = StringTable )]
		public bool RunEinAsDefault
		{
			get
			{
				return runEinAsDefault;
			}
			set
			{
				SetAndNotify( ref runEinAsDefault, value );
			}
		}

		[TypeConverter( typeof( int ) ), DefaultValue( 500 ), GlobalizedProperty( nameof( AveragingTime ), Table = StringTable ), PropertyIsReadOnly( typeof( IsReadOnlyWithAnsiAndIec ) )]
		public int AveragingTime
		{
			get
			{
				return averagingTime;
			}
			set
			{
				// Clamped to MIN_EIN_AVERAGETIME..MAX_EIN_AVERAGETIME; the initialiser must match
				// DefaultValue(500).
				SetAndNotify( ref averagingTime, value, MIN_EIN_AVERAGETIME, MAX_EIN_AVERAGETIME );
			}
		}
		private int averagingTime = 500;

		/// <summary>
		/// Returns this object as an object
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			return Clone( this );
		}
	}
}
