/*
 * Holds one measured response for serialization: the probe fit status, ear canal volume, stimulus
 * level and time and frequency spectra with their resolutions and start frequency, plus the
 * end-live copies of both spectra. The constructor fills every property, and private setters leave
 * no other way to change them from outside.
 */
using System.Runtime.Serialization;

namespace IxbeVel.Oae.Interface
{
	[DataContract]
	public class MeatalResponse
	{
		/// <summary>
		/// Each argument is assigned unchanged, with no checks. The four arrays are kept by
		/// reference, so the caller's later edits to them show through these properties.
		/// </summary>
		public MeatalResponse(ProbeFitStatus probeFitStatus, double earCanalVolume, double stimuluslevel,
			double[] timeSpectrum, double timeResolution, double frequencyResolution, double[] frequencySpectrum,
			double startFrequency, double[] timeSpectrumEndLive, double[] frequencySpectrumEndLive)
		{
			ProbeFitStatus = probeFitStatus;
			EarCanalVolume = earCanalVolume;
			Stimuluslevel = stimuluslevel;
			TimeSpectrum = timeSpectrum;
			TimeResolution = timeResolution;
			FrequencyResolution = frequencyResolution;
			FrequencySpectrum = frequencySpectrum;
			StartFrequency = startFrequency;
			TimeSpectrumEndLive = timeSpectrumEndLive;
			FrequencySpectrumEndLive = frequencySpectrumEndLive;
		}

		[DataMember]
		public ProbeFitStatus ProbeFitStatus { get; private set; }
		[DataMember]
		public double EarCanalVolume { get; private set; }
		[DataMember]
		public double Stimuluslevel { get; private set; }
		[DataMember]
		public double[] TimeSpectrum { get; private set; }
		[DataMember]
		public double TimeResolution { get; private set; }
		[DataMember]
		public double FrequencyResolution { get; private set; }
		[DataMember]
		public double StartFrequency { get; private set; }
		[DataMember]
		public double[] FrequencySpectrum { get; private set; }
		[DataMember]
		public double[] TimeSpectrumEndLive { get; private set; }
		[DataMember]
		public double[] FrequencySpectrumEndLive { get; private set; }
	}
}
