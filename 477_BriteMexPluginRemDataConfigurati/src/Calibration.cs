/*
 * Holds calibration settings as plain get/set properties that do no checks and have no side
 * effects. A new instance starts with a 12-month probe calibration interval and full-scale levels
 * of 110 dB RMS and 113 dB peak. Every file name starts as null, and every other double starts at
 * 0.0, until a setter assigns them. ReadOnly keeps one instance and exposes it through its
 * Calibration property.
 */
using BriteMex.Plugin.Rem.Data.StateStore;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
	public class Calibration : ICalibration
	{
		/// <summary>
		/// The setter stores any int as given, so zero or negative intervals are kept.
		/// </summary>
		private int probeCalibrationIntervalInMonths = 12;

		private double fullScaleLevelRMS = 110.0;             // Reference level [dBSPL_RMS] for input signal amplitudes at  -1.0 (BriteMex.Rem)
		private double fullScaleLevelPeak = 113.0;            // Reference level [dBSPL_Peak] for input signal corresponding to -1.0 after iFFT (BriteMex.Rem)

		/// <summary>
		/// This has no initializer, so it is 0.0 until it is set.
		/// </summary>
		private double recommendedAmplificationReserve;
		
		/// <summary>
		/// Each calibration file name is paired with a DbOfFullScale value. The two are stored
		/// separately, so changing the name leaves the level as it was, and nothing here checks
		/// that the file exists.
		/// </summary>
		private string headphoneCalibrationFile;
		private double headphoneCalibrationFileDbOfFullScale;
		private double headphoneCalibrationReferenceLevel;
		
		private string refMicCalibrationFile;
		private double refMicCalibrationFileDbOfFullScale;
		
		private string speakerCalibrationFile;
		private double speakerCalibrationFileDbOfFullScale;
		
		private string chirpCalibrationFile;
		private double chirpCalibrationFileDbOfFullScale;
		
		private string tubeCalibrationFile;
		private double tubeCalibrationFileDbOfFullScale;

		/// <summary>
		/// These are created when the object is built, so the getters return a value even if no
		/// setter is ever called.
		/// </summary>
		private IntVector161 roomCalibrationReferenceSpeakerCalibration = new IntVector161();
		private IntVector21 roomCalibrationReferenceTubeCalibration = new IntVector21();
		private IntVector161 chirpCalibrationReferenceSpectrum = new IntVector161();

		public int ProbeCalibrationIntervalInMonths
		{
			get
			{
				return probeCalibrationIntervalInMonths;
			}
			set
			{
				probeCalibrationIntervalInMonths = value;
			}
		}
		/// <summary>
		/// The default RMS and peak levels differ by 3 dB (113 - 110), but the two setters are
		/// independent and do not keep that gap.
		/// </summary>
		public double FullScaleLevelRMS
		{
			get
			{
				return fullScaleLevelRMS;
			}
			set
			{
				fullScaleLevelRMS = value;
			}
		}

		public double FullScaleLevelPeak
		{
			get
			{
				return fullScaleLevelPeak;
			}
			set
			{
				fullScaleLevelPeak = value;
			}
		}

		public double RecommendedAmplificationReserve
		{
			get
			{
				return recommendedAmplificationReserve;
			}
			set
			{
				recommendedAmplificationReserve = value;
			}
		}
		
		public string HeadphoneCalibrationFile
		{
			get
			{
				return headphoneCalibrationFile;
			}
			set
			{
				headphoneCalibrationFile = value;
			}
		}
		public double HeadphoneCalibrationFileDbOfFullScale
		{
			get
			{
				return headphoneCalibrationFileDbOfFullScale;
			}
			set
			{
				headphoneCalibrationFileDbOfFullScale = value;
			}
		}

		public double HeadphoneCalibrationReferenceLevel
		{
			get
			{
				return headphoneCalibrationReferenceLevel;
			}
			set
			{
				headphoneCalibrationReferenceLevel = value;
			}
		}
		public string RefMicCalibrationFile
		{
			get
			{
				return refMicCalibrationFile;
			}
			set
			{
				refMicCalibrationFile = value;
			}
		}
		public double RefMicCalibrationFileDbOfFullScale
		{
			get
			{
				return refMicCalibrationFileDbOfFullScale;
			}
			set
			{
				refMicCalibrationFileDbOfFullScale = value;
			}
		}

		public string SpeakerCalibrationFile
		{
			get
			{
				return speakerCalibrationFile;
			}
			set
			{
				speakerCalibrationFile = value;
			}
		}
		public double SpeakerCalibrationFileDbOfFullScale
		{
			get
			{
				return speakerCalibrationFileDbOfFullScale;
			}
			set
			{
				speakerCalibrationFileDbOfFullScale = value;
			}
		}
		public string ChirpCalibrationFile
		{
			get
			{
				return chirpCalibrationFile;
			}
			set
			{
				chirpCalibrationFile = value;
			}
		}
		public double ChirpCalibrationFileDbOfFullScale
		{
			get
			{
				return chirpCalibrationFileDbOfFullScale;
			}
			set
			{
				chirpCalibrationFileDbOfFullScale = value;
			}
		}

		public string TubeCalibrationFile
		{
			get
			{
				return tubeCalibrationFile;
			}
			set
			{
				tubeCalibrationFile = value;
			}
		}

		public double TubeCalibrationFileDbOfFullScale
		{
			get
			{
				return tubeCalibrationFileDbOfFullScale;
			}
			set
			{
				tubeCalibrationFileDbOfFullScale = value;
			}
		}

		public IntVector161 RoomCalibrationReferenceSpeakerCalibration
		{
			get
			{
				return roomCalibrationReferenceSpeakerCalibration;
			}
			set
			{
				roomCalibrationReferenceSpeakerCalibration = value;
			}
		}

		public IntVector21 RoomCalibrationReferenceTubeCalibration
		{
			get
			{
				return roomCalibrationReferenceTubeCalibration;
			}
			set
			{
				roomCalibrationReferenceTubeCalibration = value;
			}
		}

		public IntVector161 ChirpCalibrationReferenceSpectrum
		{
			get
			{
				return chirpCalibrationReferenceSpectrum;
			}
			set
			{
				chirpCalibrationReferenceSpectrum = value;
			}
		}
	}
}
