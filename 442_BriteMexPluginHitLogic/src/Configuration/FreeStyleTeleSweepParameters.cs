using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Drivers.AuricalHit;
using BriteMex.Utility;

namespace BriteMex.Plugin.Hit.Logic.Configuration
{
	/// <summary>
	/// Settings related to telephone sweep measurements.
	/// </summary>
	[XmlRoot( Namespace = Namespace )]
	public class FreeStyleTeleSweepParameters : HitExpandableOption<MeasurementSettingsId>, IFreeStyleParameters
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public FreeStyleTeleSweepParameters()
			: base( MeasurementSettingsId.FreeStyleSetup)
		{
		}

		/// <summary>
		/// Frequency-response labels are reused for the sweep properties, and the FreeStyle table
		/// is used for the magnetic level.
		/// </summary>
		private const string stringTable = "BriteMex.Plugin.Hit.Logic.Configuration.FreqRespParametersStrings";
		private const string stringTableFreeStyle = "BriteMex.Plugin.Hit.Logic.Configuration.FreeStyleStrings";

		/// <summary>
		/// Sounds per octave, 3,4,6, or 12
		/// </summary>
		[TypeConverter( typeof( PointsPerOctaveConverter ) ), DefaultValue( PointsPerOctave._12 ), GlobalizedProperty( nameof( FreqsPerOctave ), Table = stringTable )]
		public PointsPerOctave FreqsPerOctave
		{
			get
			{
				return freqsPerOctave;
			}
			set
			{
				SetAndNotify( ref freqsPerOctave, value );
			}
		}
		private PointsPerOctave freqsPerOctave = PointsPerOctave._12;

		/// <summary>
		/// DefaultValue matches the field's starting value of 125, so a start frequency equal
		/// to that default is omitted when serialized and restored on reload.
		/// </summary>
		[TypeConverter( typeof( int ) ), DefaultValue( 125 ), GlobalizedProperty( nameof( StartFrequency ), Table = stringTable )]
		public int StartFrequency
		{
			get
			{
				return startFrequency;
			}
			set
			{
				// Start and stop are clamped only to the sweep range, not against each other, so
				// start may end up above stop.
				SetAndNotify( ref startFrequency, value, MIN_SWEEP_FREQUENCY, MAX_SWEEP_FREQUENCY );
			}
		}
		private int startFrequency = 125;

		[TypeConverter( typeof( int ) ), DefaultValue( 8000 ), GlobalizedProperty( nameof( StopFrequency ), Table = stringTable )]
		public int StopFrequency
		{
			get
			{
				return stopFrequency;
			}
			set
			{
				SetAndNotify( ref stopFrequency, value, MIN_SWEEP_FREQUENCY, MAX_SWEEP_FREQUENCY );
			}
		}
		private int stopFrequency=8000;

		[TypeConverter( typeof( double ) ), DefaultValue( 31.6 ), GlobalizedProperty( nameof( MagneticInputLevel ), Table = stringTableFreeStyle )]
		public double MagneticInputLevel
		{
			get
			{
				return magneticInputLevel;
			}
			set
			{
				// Clamped to 0.0..MAX_MAGNETIC_VALUE, so negative levels become 0.
				SetAndNotify( ref magneticInputLevel, value, 0.0, MAX_MAGNETIC_VALUE );
			}
		}
		private double magneticInputLevel=31.6;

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
		/// For Telecoil Sweep.
		/// </summary>
		/// <returns></returns>
		public string ToShortString()
		{
			return string.Format( FreeStyleStrings.TeleSweepShort, MagneticInputLevel );
		}

		/// <summary>
		/// For Telecoil Sweep.
		/// </summary>
		/// <returns></returns>
		public string ToLongString()
		{
			// Start is read through the property and stop through the field, which give the same
			// value here; the points-per-octave text is appended after a comma.
			return string.Format( FreeStyleStrings.TeleSweepLong, MagneticInputLevel, StartFrequency, stopFrequency )+", "+FreeStyleStringHelper.ToMyString(FreqsPerOctave);
		}
	}
}
