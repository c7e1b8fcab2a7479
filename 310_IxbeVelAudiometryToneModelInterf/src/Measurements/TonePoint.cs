using System.Runtime.Serialization;
using IxbeVel.Audiometry.Interface;

namespace IxbeVel.Audiometry.ToneModel.Interface.Measurements
{
	/// <summary>
	/// One measured point of a tone curve: the response at a stimulus frequency and level, the
	/// masking on the other channel, a secondary response, the masking threshold and the ambient
	/// noise at the time (null when not checked).
	/// </summary>
	[DataContract]
	public class TonePoint
	{
		[DataMember]
		public Response Response { get; private set; }
		[DataMember]
		public double Frequency { get; private set; }
		[DataMember]
		public Intensity Intensity { get; private set; }
		[DataMember]
		public double MaskingFrequency { get; private set; }
		[DataMember]
		public Intensity Masking { get; private set; }
		[DataMember]
		public Response SecondaryResponse { get; private set; }
		[DataMember]
		public Intensity SecondaryIntensity { get; private set; }
		[DataMember]
		public Intensity MaskingThreshold { get; private set; }
		[DataMember]
		public AmbientNoiseStatus AmbientNoise { get; private set; }

		/// <summary>
		/// Masking counts as applied when the point carries a masking intensity.
		/// </summary>
		public bool MaskingApplied
		{
			get { return Masking != null; }
		}

		public TonePoint(Response response, double frequency, Intensity intensity, double maskingFrequency, Intensity masking,
			Response secondaryResponse, Intensity secondaryIntensity, Intensity maskingThreshold, AmbientNoiseStatus ambientNoise)
		{
			Response = response;
			Frequency = frequency;
			Intensity = intensity;
			MaskingFrequency = maskingFrequency;
			Masking = masking;
			SecondaryResponse = secondaryResponse;
			SecondaryIntensity = secondaryIntensity;
			MaskingThreshold = maskingThreshold;
			AmbientNoise = ambientNoise;
		}

		// The short forms the Pmm presentations (349) use; no masking, no secondary response
		public TonePoint(Response response, double frequency, Intensity intensity, double maskingFrequency = double.NaN)
			: this(response, frequency, intensity, maskingFrequency, null, Response.Unknown, null, null, null)
		{
		}
	}
}
