using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Plugin.Hit.Common;
using BriteMex.Utility;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
	/// <summary>
	/// Settings related to input/output measurements.
	/// </summary>
	[XmlRoot( Namespace = Namespace )]
	[TypeConverter( typeof( ExpandableObjectConverter<InputOutputParameters, MeasurementSettingsId> ) ), RefreshProperties( RefreshProperties.All )]
	public class FreeStyleInputOutputParameters : HitExpandableOption<MeasurementSettingsId>, IFreeStyleParameters
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public FreeStyleInputOutputParameters()
			: base( MeasurementSettingsId.FreeStyleSetup)
		{
			// StopLevel is set after StartLevel, and each setter clamps against the other's
			// current value, so this order decides what is kept.
			StartLevel = 50;
			StopLevel = 90;
			Frequency = StandardIoFrequency._1000_Hz;
			// The constructor sets StepSize to 2, matching the field and DefaultValue, so a step
			// size left out of the serialized data loads as the value that was saved.
			StepSize = 2;
		}

		private const string stringTable = "BriteMex.Plugin.Hit.Logic.Configuration.InputOutputParametersStrings";

		[TypeConverter( typeof( int ) ), DefaultValue( 50 ), GlobalizedProperty( nameof( StartLevel ), Table = stringTable )]
		public int StartLevel
		{
			get
			{
				return startLevel;
			}
			set
			{
				// The upper bound is the current StopLevel, which keeps start at or below stop;
				// assigning a start above stop clamps it to stop. While a whole object is copied in
				// (Initialize), start is copied before stop, so the bound is the highest stop.
				SetAndNotify( ref startLevel, value, MIN_SOUNDLEVEL, initializing ? MAX_SOUNDLEVEL_NO_HEARING_PROTECTORS : StopLevel );
			}
		}
		private int startLevel = 50;

		[TypeConverter( typeof( int ) ), DefaultValue( 90 ), GlobalizedProperty( nameof( StopLevel ), Table = stringTable )]
		public int StopLevel
		{
			get
			{
				return stopLevel;
			}
			set
			{
				// The lower bound is the current StartLevel; when deserializing, a stop below the
				// loaded start is raised to that start.
				SetAndNotify( ref stopLevel, value, StartLevel, MAX_SOUNDLEVEL_NO_HEARING_PROTECTORS );
			}
		}
		private int stopLevel = 90;

		[TypeConverter( typeof( int ) ), DefaultValue( 2 ), GlobalizedProperty( nameof( StepSize ), Table = stringTable )]
		public int StepSize
		{
			get
			{
				return stepSize;
			}
			set
			{
				// Clamped to MIN_STEP_SIZE..MAX_STEP_SIZE.
				SetAndNotify( ref stepSize, value, MIN_STEP_SIZE, MAX_STEP_SIZE );
			}
		}
		private int stepSize = 2;

		[TypeConverter( typeof( HitEnumConverter ) ), DefaultValue( StandardIoFrequency._1000_Hz ), GlobalizedProperty( nameof( StandardIoFrequency ), Table = stringTable )]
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
		private StandardIoFrequency frequency = StandardIoFrequency._1000_Hz;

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
		/// For Input Output.
		/// </summary>
		/// <returns></returns>
		public string ToShortString()
		{
			return string.Format( FreeStyleStrings.InputOutputShort, StartLevel, StopLevel );
		}

		/// <summary>
		/// For Input Output.
		/// </summary>
		/// <returns></returns>
		public string ToLongString()
		{
			return string.Format( FreeStyleStrings.InputOutputLong, StartLevel, StopLevel, StepSize );
		}	
	}
}
