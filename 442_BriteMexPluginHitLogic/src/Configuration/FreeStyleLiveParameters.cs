using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Utility;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
	/// <summary>
	/// Settings related to live measurements.
	/// </summary>
	[XmlRoot( Namespace = Namespace )]
	[RefreshProperties( RefreshProperties.All )]
	public class FreeStyleLiveParameters : HitExpandableOption<MeasurementSettingsId>, IFreeStyleParameters
	{
		public FreeStyleLiveParameters()
			: base( MeasurementSettingsId.FreeStyleSetup)
		{
		}
		private const string stringTableFreeStyle = "BriteMex.Plugin.Hit.Logic.Configuration.FreeStyleStrings";

		private double duration = 10.0;
		/// <summary>
		/// Duration of the live measurement.
		/// </summary>
		[DefaultValue( 10 ), GlobalizedProperty( nameof( Duration ), Table = stringTableFreeStyle )]
		public double Duration
		{
			get
			{
				return duration;
			}
			set
			{
				// Clamped to MIN_DURATION..MAX_DURATION.
				SetAndNotify( ref duration, value, MIN_DURATION, MAX_DURATION );
			}
		}

		/// <summary>
		/// Returns this object as an object
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			return Clone( this );
		}
		/// <summary>
		/// Returns short description
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return ToShortString();
		}

		/// <summary>
		/// For Live.
		/// </summary>
		/// <returns></returns>
		public string ToShortString()
		{
			return string.Format( FreeStyleStrings.LiveShort, Duration );
		}

		/// <summary>
		/// For Live.
		/// </summary>
		/// <returns></returns>
		public string ToLongString()
		{
			return string.Format( FreeStyleStrings.LiveLong, Duration );
		}	
	}
}
