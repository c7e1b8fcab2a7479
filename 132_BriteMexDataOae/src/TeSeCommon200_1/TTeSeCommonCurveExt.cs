/*
 * Declares the records for an extended curve: fixed-size sample arrays, result enums, per-band
 * statistics, measurement setup, and the curve that aggregates them. Every scalar starts at the
 * serializer's unassigned sentinel and every sub-object is created up front, so validity tests can
 * tell unset values from real ones. The ShouldSerialize methods decide which parts are written:
 * arrays by their Count, statistics and timestamp by their own IsValid. The curve's IsValid looks
 * only at its four sample arrays, not at statistics, result, timestamp or setup.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Common;
using BriteMex.Data.Oae.TeSeCommon;

namespace BriteMex.Data.Oae.TeSeCommon200_1
{
	public class Samples1024 : ArrayOfFloat
	{
		protected override int GetSize()
		{
			return 1024;
		}
	}

	/// <summary>
	/// Unlike the float sample arrays, this one holds Int16 values and is fixed at 256 entries.
	/// </summary>
	public class Samples256 : ArrayOfInt16
	{
		protected override int GetSize()
		{
			return 256;
		}
	}

	public enum TAcceptanceCriteriaResult
	{
		NoAcceptanceCriteria = 0,
		NotAccepted = 1,
		Accepted = 2,
		/// <summary>
		/// Shares the unassigned Int16 sentinel and is the starting value of
		/// TBandStatistics.Accepted.
		/// </summary>
		Undefined = BinarySerializerGlobal.Int16Unassigned
	} ;

	public enum TStimulusType
	{
		Unknown = 0,
		Click = 1,
		PureTone = 2
	} ;

	public class TBandStatistics : IBaseElement
	{
		private Int16 frequency = BinarySerializerGlobal.Int16Unassigned;
		private Int16 emissionStrength = BinarySerializerGlobal.Int16Unassigned;
		private Int16 sNRatio = BinarySerializerGlobal.Int16Unassigned;
		private Int16 correlation = BinarySerializerGlobal.Int16Unassigned;
		private TAcceptanceCriteriaResult accepted = TAcceptanceCriteriaResult.Undefined;

		[DefaultValue(BinarySerializerGlobal.Int16Unassigned)]
		public Int16 Frequency
		{
			get { return this.frequency; }
			set { this.frequency = value; }
		}

		public Int16 EmissionStrength
		{
			get { return this.emissionStrength; }
			set { this.emissionStrength = value; }
		}

		[DefaultValue(BinarySerializerGlobal.Int16Unassigned)]
		public Int16 SNRatio
		{
			get { return this.sNRatio; }
			set { this.sNRatio = value; }
		}
		[DefaultValue(BinarySerializerGlobal.Int16Unassigned)]
		public Int16 Correlation
		{
			get { return this.correlation; }
			set { this.correlation = value; }
		}

		[DefaultValue(TAcceptanceCriteriaResult.Undefined)]
		public TAcceptanceCriteriaResult Accepted
		{
			get { return this.accepted; }
			set { this.accepted = value; }
		}

		/// <summary>
		/// Requires SNRatio, Correlation and EmissionStrength all to be assigned, while Frequency
		/// and Accepted are not consulted. A band with every field set except Correlation is
		/// therefore invalid.
		/// </summary>
		public bool IsValid() 
		{ 
			return (
						(this.SNRatio != BinarySerializerGlobal.Int16Unassigned)
						&& ( this.Correlation != BinarySerializerGlobal.Int16Unassigned)
						&& (this.EmissionStrength != BinarySerializerGlobal.Int16Unassigned)
					); 
		}
	}

	/// <summary>
	/// Eight band-statistics entries, the size being set by GetSize.
	/// </summary>
	public class TBandStatistics8 : ArrayOf<TBandStatistics>
	{
		protected override int GetSize()
		{
			return 8;
		}
	}

	public enum TTeSeCurveResult
	{
		Unknown = 0,
		Pass = 1,
		Refer = 2,
		ProbeFitBad = 3,
		MeatalContamination = 4,
		Undefined = BinarySerializerGlobal.Int16Unassigned
	} ;

	public class TTeSeCommonMeasurementSetup : IBaseElement
	{
		private DateTime calibrationDate;
		/// <summary>
		/// The Int16 sentinel is widened into an Int32 here, and IsValid compares against the same
		/// constant, so an unset serial number is still recognised.
		/// </summary>
		private Int32 deviceSerialNo = BinarySerializerGlobal.Int16Unassigned;
		private Int16 maxLevelCorrection = BinarySerializerGlobal.Int16Unassigned;
		private Int16 artifactRejectLevel = BinarySerializerGlobal.Int16Unassigned;
		private Int16 noOfAcceptedSweeps = BinarySerializerGlobal.Int16Unassigned;
		private Int16 sweepRate = BinarySerializerGlobal.Int16Unassigned;
		/// <summary>
		/// The sentinel is cast to TBool so an unset flag uses the same marker as the numeric
		/// fields.
		/// </summary>
		private TBool timeoutEnabled = (TBool)BinarySerializerGlobal.Int16Unassigned; 
		private Int16 timeout = BinarySerializerGlobal.Int16Unassigned;
		private string measurementTitle = String.Empty;

		public Int32 DeviceSerialNo
		{
			get { return this.deviceSerialNo; }
			set { this.deviceSerialNo = value; }
		}

		public DateTime CalibrationDate
		{
			get
			{
				return this.calibrationDate;
			}
			set { this.calibrationDate = value; }
		}

		public Int16 MaxLevelCorrection
		{
			get { return this.maxLevelCorrection; }
			set { this.maxLevelCorrection = value; }
		}

		public Int16 ArtifactRejectLevel
		{
			get { return this.artifactRejectLevel; }
			set { this.artifactRejectLevel = value; }
		}

		public Int16 NoOfAcceptedSweeps
		{
			get { return this.noOfAcceptedSweeps; }
			set { this.noOfAcceptedSweeps = value; }
		}

		public Int16 SweepRate
		{
			get { return this.sweepRate; }
			set { this.sweepRate = value; }
		}

		public TBool TimeoutEnabled
		{
			get { return this.timeoutEnabled; }
			set { this.timeoutEnabled = value; }
		}

		public Int16 Timeout
		{
			get { return this.timeout; }
			set { this.timeout = value; }
		}

		/// <summary>
		/// Hands TeSeDefines.TitleLength and a Unicode character set to the serializer for this
		/// string.
		/// </summary>
		[ConstantString(TeSeDefines.TitleLength, CharSet.Unicode)]
		[DefaultValue("")]
		public string MeasurementTitle
		{
			get { return this.measurementTitle; }
			set { this.measurementTitle = value; }
		}

		[DefaultValue((Int16)0)]
		public Int16 LenMeasurementTitle
		{
			// Always derived from the current title, so any value assigned through the setter is
			// discarded; a title of "Left ear" gives 8.
			get { return (Int16)this.measurementTitle.Length; }
			set { /* needed for serialization! */}
		}

		/// <summary>
		/// Valid only when the serial number and accepted-sweep count are assigned and the title is
		/// non-empty. Calibration date, levels, sweep rate and timeout settings are not checked.
		/// </summary>
		public bool IsValid()
		{
			return (
						(this.DeviceSerialNo != BinarySerializerGlobal.Int16Unassigned)
						&& ( this.noOfAcceptedSweeps != BinarySerializerGlobal.Int16Unassigned)
						&& ( this.measurementTitle != String.Empty )
					);
		}
		
	}

	/// <summary>
	/// Analysis files and Transfer of Measured Curves
	/// Since SW A5.20(and A6.08) the DTA and DDC files uses a larger datatypes. Absent from these versions, 
	/// the SW needs this new struct in order to handle the data.
	/// </summary>
	public class TTeSeCommonCurveExt : IBaseElement
	{
		/// <summary>
		/// Every sub-object is constructed here, so the ShouldSerialize methods can call Count or
		/// IsValid directly. Assigning null through a setter would make the matching method throw.
		/// </summary>
		private TBandStatistics8 bandStatistics = new TBandStatistics8();
		private TBandStatistics overAllStatistics = new TBandStatistics();
		private float frequencyResolution = BinarySerializerGlobal.FloatUnassigned;
		private Samples1024 sampleA = new Samples1024();
		private Samples1024 sampleB = new Samples1024();
		private Samples256 signal = new Samples256();
		private Samples256 noise = new Samples256();
		private TTeSeCurveResult teSOaeResult = TTeSeCurveResult.Undefined;
		private TNOAHDateAndTime timestamp = new TNOAHDateAndTime(); 
		private Int16 time = BinarySerializerGlobal.Int16Unassigned;
		private string curveComment = String.Empty;
		private TTeSeCommonMeasurementSetup teSeCommonMeasurementSetup = new TTeSeCommonMeasurementSetup();

		public TBandStatistics8 BandStatistics
		{
			get {return this.bandStatistics;}
			set
			{
				bandStatistics = value;
			}
		}

		/// <summary>
		/// True only when the array reports at least one entry through Count.
		/// </summary>
		public bool ShouldSerializeTECurveBandStatistics()
		{
			return this.bandStatistics.Count > 0;
		}

		public TBandStatistics OverAllStatistics
		{
			get { return this.overAllStatistics; }
			set { this.overAllStatistics = value; }
		}

		public bool ShouldSerializeTECurveOverAllStatistics()
		{
			// The overall statistics are written only when they hold SNRatio, Correlation and
			// EmissionStrength, as required by TBandStatistics.IsValid.
			return this.overAllStatistics.IsValid();
		}

		[DefaultValue(BinarySerializerGlobal.Int16Unassigned)]
		public float FrequencyResolution
		{
			get { return this.frequencyResolution; }
			set { this.frequencyResolution = value; }
		}

		public Samples1024 SampleA
		{
			get { return this.sampleA; }
			set { this.sampleA = value; }
		}

		public bool ShouldSerializeTECurveSampleA()
		{
			return this.sampleA.Count > 0;
		}

		public Samples1024 SampleB
		{
			get { return this.sampleB; }
			set { this.sampleB = value; }
		}

		public bool ShouldSerializeTECurveSampleB()
		{
			return this.sampleB.Count > 0;
		}

		public Samples256 Signal
		{
			get { return this.signal; }
			set { this.signal = value; }
		}

		public bool ShouldSerializeTECurveSignal()
		{
			return this.signal.Count > 0;
		}

		public Samples256 Noise
		{
			get { return this.noise; }
			set { this.noise = value; }
		}

		public bool ShouldSerializeTECurveNoise()
		{
			return this.noise.Count > 0;
		}

		[DefaultValue(TTeSeCurveResult.Undefined)]
		public TTeSeCurveResult TeSOaeResult
		{
			get { return this.teSOaeResult; }
			set { this.teSOaeResult = value; }
		}

		public TNOAHDateAndTime Timestamp
		{
			get { return this.timestamp; }
			set { this.timestamp = value; }
		}
		/// <summary>
		/// The timestamp is written only when its own IsValid holds.
		/// </summary>
		public bool ShouldSerializeTimestamp()
		{
			return this.timestamp.IsValid();
		}

		[DefaultValue(BinarySerializerGlobal.Int16Unassigned)]
		public Int16 Time
		{
			get { return this.time; }
			set { this.time = value; }
		}

		[ConstantString(TeSeDefines.CurveCommentLength, CharSet.Unicode)]
		[DefaultValue("")]
		public string CurveComment
		{
			get { return this.curveComment; }
			set { this.curveComment = value; }
		}

		[DefaultValue((Int16)0)]
		public Int16 LenCurveComment
		{
			// Computed from CurveComment in the same way as LenMeasurementTitle; "abc" yields 3,
			// and assigned values are ignored.
			get { return (Int16)this.curveComment.Length; }
			set { /* needed for serialization! */}
		}


		public TTeSeCommonMeasurementSetup TeSeMeasurementSetup
		{
			set
			{
				this.teSeCommonMeasurementSetup = value;
			}
			get
			{
				return this.teSeCommonMeasurementSetup;
			}
		}

		/// <summary>
		/// Delegates to each sample array's IsValid and returns true as soon as one of them does.
		/// </summary>
		public bool IsValid()
		{
			return this.sampleA.IsValid()
				|| this.sampleB.IsValid()
				|| this.signal.IsValid()
				|| this.noise.IsValid()
				;
		}
	}
}
