/*
 * Holds one probe-fit curve: the level, status, ear canal volume, and time and frequency samples
 * in fixed arrays of 256. Each scalar starts at NoValue and carries it as its DefaultValue. The
 * two arrays use ShouldSerialize methods that test only element 0: NaN for the float time samples,
 * NoValue for the short frequency samples.
 */
using System.ComponentModel;
using BriteMex.Data.Common;

namespace BriteMex.Data.Oae.ProbeFit200_1
{
	/// <summary>
	/// This class is needed by the friendly converter.
	/// </summary>
	public class TProbeFitCurve: IBaseElement
	{
		/// <summary>
		/// Marks unset values. Because the DefaultValue attributes use the same number, members
		/// still at -32767 count as defaults during serialization.
		/// </summary>
		private const short NoValue = -32767;

		[DefaultValue(NoValue)]
		public short Level
		{
			get{return level;}
			set{level = value;}
		}
		private short level = NoValue;

		[DefaultValue(TProbeFitStatus.Undefined)]
		public TProbeFitStatus ProbeFitStatus
		{
			get{return probeFitStatus;}
			set{probeFitStatus = value;}
		}
		private TProbeFitStatus probeFitStatus = TProbeFitStatus.Undefined;
	
		[DefaultValue(NoValue)]
		public short EarCanalVolume
		{
			get{return earCanalVolume;}
			set{earCanalVolume = value;}
		}
		private short earCanalVolume = NoValue;

		[DefaultValue(NoValue)]
		public short NoOfTimeSamples
		{
			get{return noOfTimeSamples;}
			set{noOfTimeSamples = value;}
		}
		private short noOfTimeSamples = NoValue;

		[DefaultValue(NoValue)]
		public double TimeResolution
		{
			get{return timeResolution;}
			set{timeResolution = value;}
		}
		private double timeResolution = NoValue;

		public Float256 TimeSamples
		{
			get{return timeSamples;}
			set{timeSamples = value;}
		}
		private Float256 timeSamples = new Float256();
		public bool ShouldSerializeTimeSamples()	
		{
			// Only element 0 is checked, so a NaN there leaves out the whole array even if later
			// samples are set.
			return !float.IsNaN(timeSamples[0]);
		}
		
		[DefaultValue(NoValue)]
		public float FrequencyResolution
		{
			get{return frequencyResolution;}
			set{frequencyResolution = value;}
		}
		private float frequencyResolution = NoValue;

		[DefaultValue(NoValue)]
		public float StartFrequency
		{
			get{return startFrequency;}
			set{startFrequency = value;}
		}
		private float startFrequency = NoValue;

		public Int256 FrequencySamples
		{
			get{return frequencySamples;}
			set{frequencySamples = value;}
		}
		private Int256 frequencySamples = new Int256();
		public bool ShouldSerializeFrequencySamples()	
		{
			return frequencySamples[0] != NoValue;
		}

		//////////////////////////////////////////////////////////////////////////	
		//												METHODS
		//////////////////////////////////////////////////////////////////////////
		public bool IsValid()
		{
			// The default -32767 and zero both make the curve invalid, while a count such as 256
			// makes it valid.
			return NoOfTimeSamples > 0;
		}
	}
}
