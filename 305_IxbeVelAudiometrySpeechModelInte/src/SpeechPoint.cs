using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using NorsaVel.Utilities;
using IxbeVel.Audiometry.Interface;

namespace IxbeVel.Audiometry.SpeechModel.Interface
{
	[DataContract]
	public enum Response
	{
		[EnumMember]
		Normal,
		[EnumMember]
		NoResponse,
		[EnumMember]
		CouldNotTest,
		[EnumMember]
		DidNotTest,
		[EnumMember]
		AlwaysResponse,

		// The responses of the audiometer data
		[EnumMember]
		TooUncomfortable,
		[EnumMember]
		Problem,
		[EnumMember]
		NotSet,
		// Names the speech presentation (306) gives: the pairs it shows as response text (NN/Literal, NoUnmaskedResponse/SoundDephNotReached, Masking/Beyond) are the two that have one (CNT, DNT); NR and AmbientNoiseEvaluation set the no-response indicator; FAR/CLOSE stand where NoResponse/NoResponse_Sat stand in the other table; NoResponse_Sat and Hl have no counterpart
		Present = Normal,
		NR = NoResponse,
		AmbientNoiseEvaluation = NoResponse,
		NN = CouldNotTest,
		Literal = DidNotTest,
		NoUnmaskedResponse = CouldNotTest,
		SoundDephNotReached = DidNotTest,
		Masking = CouldNotTest,
		Beyond = DidNotTest,
		FAR = NoResponse,
		NoResponse_Sat = 49212,
		CLOSE = NoResponse_Sat,
		Hl = 49213,
		// Names the audiometry external reporting (287) uses (other version): too uncomfortable, not set; masked has no counterpart
		Discomfort = TooUncomfortable, Unspecified = NotSet, Masked = 49214
	}

	[DataContract]
	public class SpeechPoint : EquatableObject<SpeechPoint>, IComparable<SpeechPoint>
	{
		[DataMember]
		public Response Response { get; protected set; }

		[DataMember]
		public Intensity Intensity { get; protected set; }

		[DataMember]
		private Intensity _maskingIntensity;
		[DataMember]
		public Intensity MaskingIntensity
		{
			get 
			{
				// Without masking, an empty Intensity is returned instead of null; use
				// MaskingApplied to tell the cases apart.
				return _maskingIntensity == null ? new Intensity() : _maskingIntensity;
			}
			private set { }
		}

		[DataMember]
		public bool MaskingApplied
		{			
			// Masking counts as applied only when a masking intensity was passed to the
			// constructor, even if its level is zero.
			get { return _maskingIntensity != null; }
			private set { }
		}

		[DataMember]
		public SpecialSignals? SpecialSignalsApplied { get; protected set; }

		[DataMember]
		public double ScorePct { get; protected set; }

		[DataMember]
		public double AllCorrectScore { get; protected set; }

		[DataMember]
		public int Words { get; protected set; }

		[DataMember]
		public AmbientNoiseStatus AmbientNoiseStatus { get; protected set; }

		[DataMember]
		public SpeechPointMethod Method
		{
			// Always MetricA; there is no way to set another method.
			get { return SpeechPointMethod.MetricA; }
			private set { }
		}

		public SpeechPoint(){}

		// Score, words and special signals are optional: the speech presentation (306) builds
		// sample points for its symbols from levels and a response only (no score).

		public SpeechPoint(Intensity intensity, Intensity maskingIntensity, Response response, double scorePct = double.NaN, int words = 0, SpecialSignals? specialSignalsApplied = null, AmbientNoiseStatus ambientNoiseStatus = null, double allCorrectScore = double.NaN)
		{
			Intensity = intensity;
			_maskingIntensity = maskingIntensity;
			ScorePct = scorePct;
			Words = words;
			AmbientNoiseStatus = ambientNoiseStatus;
			// NaN by default, meaning no all-correct score was given.
			AllCorrectScore = allCorrectScore;
			Response = response;
			SpecialSignalsApplied = specialSignalsApplied;
		}

		protected override IEnumerable<object> Reflect()
		{
			// Two points at the same intensity are equal even when scores or responses differ.
			return new List<object> {Intensity}; // only intensity is used in comparance between SpeechPoint objects
		}

		protected override bool Immutable
		{
			get
			{
				return true;
			}
		}

		int IComparable<SpeechPoint>.CompareTo(SpeechPoint other)
		{
			// The level difference is scaled by 100 and truncated, so levels closer than 0.01
			// compare as equal; a negative difference gives a negative result.
			return (int)(100 * (Intensity.Level - (other.Intensity.Level)));
		}
	}

	
}
