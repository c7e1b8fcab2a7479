/*
 * Serializable records of a pediatric session. A Pediatric holds two read-only lists of responses,
 * and an audiogram response is a speech response plus the tone frequency.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using IxbeVel.Audiometry.Interface;

namespace IxbeVel.Audiometry.ToneModel.Interface.Pediatric
{
	/// <summary>
	/// The responses of a pediatric (play or visual reinforcement) session.
	/// </summary>
	[DataContract]
	public class Pediatric
	{
		[DataMember]
		public ReadOnlyCollection<AudiogramResponse> AudiogramResponses { get; private set; }
		[DataMember]
		public ReadOnlyCollection<SpeechResponse> SpeechResponses { get; private set; }

		public Pediatric(IEnumerable<AudiogramResponse> audiogramResponses, IEnumerable<SpeechResponse> speechResponses)
		{
			// The input is copied into a new list before wrapping, so later changes to the
			// caller's collection do not show here. A null input becomes an empty list, so neither
			// property is null after this constructor.
			AudiogramResponses = new ReadOnlyCollection<AudiogramResponse>(audiogramResponses == null ? new List<AudiogramResponse>() : new List<AudiogramResponse>(audiogramResponses));
			SpeechResponses = new ReadOnlyCollection<SpeechResponse>(speechResponses == null ? new List<SpeechResponse>() : new List<SpeechResponse>(speechResponses));
		}
	}

	/// <summary>
	/// The child's response to a speech stimulus.
	/// </summary>
	[DataContract]
	public class SpeechResponse
	{
		[DataMember]
		public Aided AidedCondition { get; private set; }
		[DataMember]
		public Ears Ear { get; private set; }
		[DataMember]
		public Transducer Transducer { get; private set; }
		[DataMember]
		public Intensity Intensity { get; private set; }
		[DataMember]
		public Intensity MaskingIntensity { get; private set; }
		[DataMember]
		public PediatricResponseType Response { get; private set; }

		/// <summary>
		/// Stores every argument as given, with no checks.
		/// </summary>
		public SpeechResponse(Aided aid, Ears ear, Transducer transducer, Intensity intensity, Intensity masking, PediatricResponseType response)
		{
			AidedCondition = aid;
			Ear = ear;
			Transducer = transducer;
			Intensity = intensity;
			MaskingIntensity = masking;
			Response = response;
		}
	}

	/// <summary>
	/// The child's response to a tone at a frequency.
	/// </summary>
	[DataContract]
	public class AudiogramResponse : SpeechResponse
	{
		/// <summary>
		/// Frequency is the only value not shared with speech responses; it is stored exactly as
		/// passed, with no range check.
		/// </summary>
		[DataMember]
		public double Frequency { get; private set; }

		public AudiogramResponse(Aided aid, Ears ear, Transducer transducer, Intensity intensity, Intensity masking, PediatricResponseType response, double frequency)
			: base(aid, ear, transducer, intensity, masking, response)
		{
			Frequency = frequency;
		}
	}
}
