using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.SpeechModel.Interface
{
	[DataContract]
	public enum SpeechTestType
	{
		SpeechDetectionThreshold,
		SpeechRecognisionThreshold,
		MostComfortableLevel,
		UncomfortableLevel,
		WordRecognitionScore,

		// The names of the audiometer data
		SDT = SpeechDetectionThreshold,
		SRT = SpeechRecognisionThreshold,
		MCL = MostComfortableLevel,
		UCL = UncomfortableLevel,
		DL = WordRecognitionScore,

		// report-367b: the speech tests the tone audiogram graph (311) draws; no counterpart
		ThresholdTest = 49152
	}

	[DataContract]
	public enum StimulusSource
	{
		Unknown,
		Live,
		LineIn,
		Cd,
		File,

		// The sources of the audiometer data
		Speech,
		VariSpeechNoise,
		VariSpeechNoiseHL,
		Silence,
		NotSet = Unknown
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
