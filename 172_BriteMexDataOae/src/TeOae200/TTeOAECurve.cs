/*
 * Holds one TEOAE curve record: stimulus parameters, level, calibration mode, rejection level,
 * acquisition mode, counts, sample period, two 512-sample buffers and a qualifier. Every scalar
 * field starts at a ValueHelper undefined value, and each object member starts as a new instance,
 * so an untouched curve reads as empty. The explicit IBaseElement.IsValid combines these fields to
 * decide whether the curve carries any data.
 */
using System.ComponentModel;

using BriteMex.Data.Common;
using BriteMex.Data.Oae.TeSeCommon;

namespace BriteMex.Data.Oae.TeOae200
{
	public class TTeOAECurve: TTeSOAECurve, IBaseElement
	{
		/// <summary>
		/// Callable only through an IBaseElement reference. It returns false only when the first
		/// test fails, every field in the inner test is still undefined and SamplePeriod is
		/// undefined too. RejMeas and Qualifier are not checked.
		/// </summary>
		bool IBaseElement.IsValid() 
		{
			if ( ( !sampleA.IsValid() && !sampleB.IsValid() ) || StimLevel == ValueHelper.UndefinedShort )
			{
				// If any one of these fields is defined, the inner test fails and the method falls
				// through to true.
				if ( !StimPar.IsValid() && StimAdj == TStimAdjust.sa_UndefInt && StimSuppress == ValueHelper.UndefinedFloat && 
					LinAquisMode == ValueHelper.UndefinedBool && AccMeas == ValueHelper.UndefinedShort && NrLevel == ValueHelper.UndefinedShort )
				return SamplePeriod != ValueHelper.UndefinedFloat;
			}

			// Reached when a sample buffer is valid and StimLevel is set, or when some field in
			// the inner test is defined.
			return true;
		}
	
		public TTEOAEStimPar StimPar 
		{ 
			get { return stimPar; } 
			set { stimPar = value; }
		}
		/// <summary>
		/// Created up front so IsValid can call StimPar.IsValid() on a freshly constructed curve.
		/// </summary>
		private TTEOAEStimPar stimPar = new TTEOAEStimPar();

		/// <summary> Stimulation Level</summary>
		[DefaultValueAttribute( ValueHelper.UndefinedShort )]
		public short StimLevel { get { return stimLevel; } set { stimLevel = value; }} 
		private short stimLevel = ValueHelper.UndefinedShort;
	
		/// <summary> Adjust mode</summary>
		public TStimAdjust StimAdj { get { return stimAdj; } set { stimAdj = value;}}
		private TStimAdjust stimAdj = TStimAdjust.sa_UndefInt;
		
		/// <summary> Rejection level in dB</summary>
		[DefaultValueAttribute( ValueHelper.UndefinedShort )]
		public float StimSuppress { get { return stimSuppress; } set { stimSuppress = value; }}
		private float stimSuppress = ValueHelper.UndefinedFloat;

		/// <summary> Linear(true) or non linear (false) aquitisition mode.</summary>
		[DefaultValueAttribute(  ValueHelper.UndefinedBool )]
		public TBool LinAquisMode { get { return linAquisMode; } set { linAquisMode = value; }}
		private TBool linAquisMode = ValueHelper.UndefinedBool;

		/// <summary> Number of averages</summary>
		[DefaultValueAttribute( ValueHelper.UndefinedShort )]
		public short AccMeas { get { return accMeas; } set { accMeas = value; } } 
		private short accMeas = ValueHelper.UndefinedShort;

		/// <summary> Number of rejections</summary>
		[DefaultValueAttribute( ValueHelper.UndefinedShort )]
		public short RejMeas { get { return rejMeas; } set { rejMeas = value; } } 
		private short rejMeas = ValueHelper.UndefinedShort;

		/// <summary> Number of levels</summary>
		public short NrLevel { get { return nrLevel;} set { nrLevel = value; } } 
		private short nrLevel = ValueHelper.UndefinedShort;

		/// <summary> Sample period in nsec</summary>
		[DefaultValueAttribute( ValueHelper.UndefinedShort )]
		public float SamplePeriod { get { return samplePeriod; }  set { samplePeriod = value; } }
		private float samplePeriod = ValueHelper.UndefinedFloat;
		
		/// <summary> all samples of bufferA</summary>
		public Samples512 SampleA { get { return sampleA; } set { sampleA = value; } }
		/// <summary>
		/// Both buffers start as instances for the same reason: IsValid calls IsValid() on each of
		/// them.
		/// </summary>
		private Samples512 sampleA = new Samples512();

		/// <summary> all samples of bufferB</summary>
		public Samples512 SampleB { get { return sampleB; }  set { sampleB = value; } }
		private Samples512 sampleB = new Samples512();

		public Qualifier Qualifier { get { return qualifier; } set { qualifier = value; }}
		private Qualifier qualifier = new Qualifier();
	}
}
