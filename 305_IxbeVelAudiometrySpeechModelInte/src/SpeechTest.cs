using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.SpeechModel.Interface
{
	[DataContract]
	public enum SpeechTestType
	{
		[EnumMember] SpeechDetectionThreshold,
		[EnumMember] SpeechRecognisionThreshold,
		[EnumMember] MostComfortableLevel,
		[EnumMember] UncomfortableLevel,
		[EnumMember] WordRecognitionScore,

		// The names of the audiometer data
		SDT = SpeechDetectionThreshold,
		SRT = SpeechRecognisionThreshold,
		MCL = MostComfortableLevel,
		UCL = UncomfortableLevel,
		DL = WordRecognitionScore,

		// The speech tests the tone audiogram graph (311) draws; no counterpart
		ThresholdTest = 49152,
		// Names the speech presentation (306) gives (Speech_In_Noise and Pb fill its WRS rows, SpeechDiscrimination is labelled SDT); LoudnessGrowth, Recorded, None have no counterpart
		SpeechReceptionThreshold = SpeechRecognisionThreshold,
		Srt = SpeechRecognisionThreshold,
		WRS = WordRecognitionScore,
		WordRecognition = WordRecognitionScore,
		Pb = WordRecognitionScore,
		Speech_In_Noise = WordRecognitionScore,
		SpeechDiscrimination = SpeechDetectionThreshold,
		LoudnessGrowth = 49212,
		Recorded = 49213,
		None = 49214,
		// Names the audiometry external reporting (287) uses (other version): the MCL and the loudness-matched MCL; TUST has no counterpart
		Mcl = MostComfortableLevel, Lmcl = MostComfortableLevel, Tust = 49215
	}

	[DataContract]
	public enum StimulusSource
	{
		[EnumMember] Unknown,
		[EnumMember] Live,
		[EnumMember] LineIn,
		[EnumMember] Cd,
		[EnumMember] File,

		// The sources of the audiometer data
		[EnumMember] Speech,
		[EnumMember] VariSpeechNoise,
		[EnumMember] VariSpeechNoiseHL,
		[EnumMember] Silence,
		NotSet = Unknown,
		// Names the speech presentation (306) gives; TestProcedure (its symbol-sample conditions) has no counterpart
		CD = Cd,
		TestProcedure = 49212,
		// Names the audiometry external reporting (287) uses (other version): unspecified; MLA, loudspeaker and PC audio have no counterpart
		Unspecified = Unknown, Mla = 49213, Loudspeaker = 49214, PcAudio = 49215
	}

	[DataContract]
	public class SpeechTest
	{
		[DataMember]
		public MeasurementConditions Conditions { get; protected set; }
		[DataMember]
		public IEnumerable<SpeechPoint> Points { get; protected set; }
		[DataMember]
		public SpeechSentence SpeechSentences { get; protected set; }

		public SpeechTest()
		{
		}

		public SpeechTest(MeasurementConditions measurementConditions, IEnumerable<SpeechPoint> points,
			SpeechSentence speechSentences)
		{
			Conditions = measurementConditions;
			// The points are copied, so the caller's collection can change without affecting this
			// test; null becomes an empty list.
			Points = points == null ? new List<SpeechPoint>() : new List<SpeechPoint>(points);
			SpeechSentences = speechSentences;
		}

		/// <summary>
		/// Clears only the points; conditions and sentences are kept.
		/// </summary>
		public void Reset()
		{
			Points = new List<SpeechPoint>();
		}
	}
}
