using System;
using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Data.Common;
using NorsaVel.BinarySerializer;

namespace BriteMex.Data.Oae.ProbeFit200
{
	/// <summary>
	/// This class contains the measurements for number of stimuli levels.
	/// </summary>
	public class Int1024: ArrayOfInt16
	{
		/// <summary>
		/// Implementation of fixed array size
		/// </summary>
		/// <returns></returns>
		protected override int GetSize()
		{
			// Room for the 2*512 microphone samples; entries from ValidSamples onward hold
			// NoValue.
			return 1024; 
		}
	}
	public class Float128: ArrayOfFloat
	{
		/// <summary>
		/// Implementation of fixed array size
		/// </summary>
		/// <returns></returns>
		protected override int GetSize()
		{
			// 128 entries, one per stimulus rate; by the formula on Sample, 32*2^(0/16)/32 = 1, so
			// the first entry is 1/32000.
			return 128; 
		}
	}
	public class TProbeMicCurve
	{
		private const short NoValue = -32767;

		[DefaultValue(NoValue)]
		public short MinFreq
		{
			get{return minFreq;}
			set{minFreq = value;}
		}
		private short minFreq = NoValue;

		
		[DefaultValue(NoValue)]
		public short MaxFreq
		{
			get{return maxFreq;}
			set{maxFreq = value;}
		}
		private short maxFreq = NoValue;


		[DefaultValue(NoValue)]
		public short ValidSamples
		{
			get{return validSamples;}
			set{validSamples = value;}
		}
		private short validSamples = NoValue;
	
		
		//INT[2*512] The microphone impulse response. A TProbeMicCurve contains MinFreq, 
		//MaxFreq and ValidSamples based on frequency response. From ValidSamples:9: 
		//("2*512-ValidSamples") equals the number of invalid samples at the end of 
		//TProbeMicCurve.Sample due to getting the time response from the frequency response. 
		//``TProbeMicCurve.Sample has the unit 32000*sqrt(Pascal*Volt) (e.g. for a sensitivity 
		//of 1 Vs/Pa and a sampling frequency of 32kHz, a delta peak with amplitude 1 yields one peak 
		//of amplitude 1 in Sample).``
		public Int1024 Sample
		{
			get{return sample;}
			set{sample = value;}
		}
		private Int1024 sample = new Int1024();
		public bool ShouldSerializeSample()	
		{
			// The microphone curve is written only when its first sample holds a value.
			return sample[0] != NoValue;
		}
		//////////////////////////////////////////////////////////////////////////	
		//												METHODS
		//////////////////////////////////////////////////////////////////////////
		public bool IsValid()
		{
			// Any real sample count, even zero, counts as valid; only NoValue does not.
			return ValidSamples != NoValue;

		}
	}
	/// <summary>
	/// This is the Measurement object that will hold the measurement values.
	/// </summary>
	[XmlTypeAttribute(Namespace="urn:schemas-jaldera-com:ProbeFit200")]
	[XmlRootAttribute(Namespace="urn:schemas-jaldera-com:ProbeFit200")]
	[Compression(NorsaVel.BinarySerializer.Compression.DoNotCompress)]
	public class ProbeFitSession
	{
		public const string nameSpace = "urn:schemas-jaldera-com:ProbeFit200";
		/// <summary>
		/// Shared sentinel for unmeasured scalar fields and their XML defaults.
		/// </summary>
		private const short NoValue = -32767;

		//TBool. This field tells whether the recorded responses in TProbeFitCurve.TimeSamples are corrected with respect
		//to the time response in TProbeFitSession.ProbeMic.Sample.
		[DefaultValue(TBool.Undefined)]
		public TBool TimeCurvesCorr
		{
			get{return timeCurvesCorr;}
			set{timeCurvesCorr = value;}
		}
		private TBool timeCurvesCorr = TBool.Undefined;

		//TProbeMicCurve. This structure contains minimum and maximum frequency from frequency response. 
		//It also contains the valid time response samples (i.e. Sample[0 .. ValidSamples-1] are valid while 
		//Sample[ValidSamples .. 2*512-1] are filled with NoValue). The time response is unit-amplitude, i.e. for 
		//a delta peak as stimulus a unit amplitude peak is returned. The ambient noise is not included in the response.
		public TProbeMicCurve ProbeMic
		{
			get{return probeMic;}
			set{probeMic = value;}
		}
		private TProbeMicCurve probeMic = new TProbeMicCurve();
		public bool ShouldSerializeProbeMic()	
		{
			// The microphone block is left out of XML when its valid-sample count is unset.
			return probeMic.IsValid();
		}
		//INT[*] List of presented level in the same sequence as the TimeSamples and FrequencySamples. The Level has the unit 0.1 dB.
		[DefaultValue(NoValue)]
		public short Level
		{
			get{return level;}
			set{level = value;}
		}
		private short level = NoValue;

		[DefaultValue(NoValue)]
//INT[*] Number of accepted measurements in this ringstore of two ProbeFitSession structures. An accepted measurement has 
//an error lower than the current rejection limit. The error is the sum of the difference between from each samples before 
//a certain frequency and a rejection limit. AccMeas has the unit sample period
		public short AccMeas
		{
			get{return accMeas;}
			set{accMeas = value;}
		}
		private short accMeas = NoValue;

		// The number of rejected measurements. A rejected measurement has an error equal or higher than the 
		//current rejection limit.  AccMeas has the unit sample period
		[DefaultValue(NoValue)]
		public short RejMeas
		{
			get{return rejMeas;}
			set{rejMeas = value;}
		}
		private short rejMeas = NoValue;

		//CX17[*] The sampling period, i.e. the time between two sampling points with the unit second.

		[DefaultValue(NoValue)]
		public float SamplePeriod
		{
			get{return samplePeriod;}
			set{samplePeriod = value;}
		}
		private float samplePeriod = NoValue;

		// CX17[128] Array of sample rate used to transform the input data to stimulus tone. These sample rates results in the 
		//frequencies in an ascending geometrically progression starting with about 524 Hz, ending with about 8148HZ 
		//(sr := (round(32*2^((0:127)/16))/32)/FS; where FS = 32000.0). Dividing the Sampling frequency with the sample rate 
		//gives the frequency.
		public Float128 Sample
		{
			get{return sample;}
			set{sample = value;}
		}
		private Float128 sample = new Float128();
		public bool ShouldSerializeSample()	
		{
			// The rate array is written only when its first entry is not NaN.
			return !float.IsNaN(sample[0]);
		}

		#region Initialization
		/// <summary>
		/// Derived formats override this to upgrade older sessions; this base version copies only
		/// the elements defined on this type.
		/// </summary>
		protected internal virtual void Initialize(ProbeFitSession format200)
		{
			Helper.CopyElements(this, format200, typeof(ProbeFitSession));
		}
		#endregion
	}
}
