/*
 * Adds a sample period, 512-point A and B sample arrays, 256-point signal and noise arrays, a
 * result, a timestamp, an elapsed time and a comment to the masking fields inherited from
 * TTeSOAECurve. These fields are declared here rather than taken from TTeSeCommonCurveExt, which
 * uses 1024-point sample arrays. Listing IBaseElement again makes this class's public IsValid
 * answer interface calls in place of the base's explicit implementation, so the masking fields
 * play no part in validity.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Common;
using BriteMex.Data.Oae.TeSeCommon;
using BriteMex.Data.Oae.TeSeCommon200_1;

namespace BriteMex.Data.Oae.TeSeCommon200_1XML
{
	/// <summary>
	/// Test curve for DPOAE
	/// </summary>
	public class TeSOAECurve : TTeSOAECurve, IBaseElement
	{
		private float samplePeriod = BinarySerializerGlobal.FloatUnassigned;
		private float frequencyResolution = BinarySerializerGlobal.FloatUnassigned;
		/// <summary>
		/// Samples512 comes from the TeSeCommon namespace, while signal and noise use the 256-entry
		/// Int16 array from TeSeCommon200_1.
		/// </summary>
		private Samples512 sampleA = new Samples512();
		private Samples512 sampleB = new Samples512();
		private Samples256 signal = new Samples256();
		private Samples256 noise = new Samples256();
		private TTeSeCurveResult teSOaeResult = TTeSeCurveResult.Undefined;
		private TNOAHDateAndTime timestamp = new TNOAHDateAndTime();
		private Int16 time = BinarySerializerGlobal.Int16Unassigned;
		private string curveComment = String.Empty;

		[DefaultValue(BinarySerializerGlobal.Int16Unassigned)]
		public float SamplePeriod
		{
			get { return this.samplePeriod; }
			set { this.samplePeriod = value; }
		}

		[DefaultValue(BinarySerializerGlobal.Int16Unassigned)]
		public float FrequencyResolution
		{
			get { return this.frequencyResolution; }
			set { this.frequencyResolution = value; }
		}

		public Samples512 SampleA
		{
			get { return this.sampleA; }
			set { this.sampleA = value; }
		}

		public Samples512 SampleB
		{
			get { return this.sampleB; }
			set { this.sampleB = value; }
		}

		public BriteMex.Data.Oae.TeSeCommon200_1.Samples256 Signal
		{
			get { return this.signal; }
			set { this.signal = value; }
		}

		public BriteMex.Data.Oae.TeSeCommon200_1.Samples256 Noise
		{
			get { return this.noise; }
			set { this.noise = value; }
		}

		public BriteMex.Data.Oae.TeSeCommon200_1.TTeSeCurveResult TeSOaeResult
		{
			get { return this.teSOaeResult; }
			set { this.teSOaeResult = value; }
		}

		public TNOAHDateAndTime Timestamp
		{
			get { return this.timestamp; }
			set { this.timestamp = value; }
		}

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
			// Derived from CurveComment on every read, so a value set during deserialization is
			// dropped; an empty comment gives 0.
			get { return (Int16)this.curveComment.Length; }
			set { /* needed for serialization!*/}
		}

		/// <summary>
		/// True as soon as any of the four sample arrays reports valid, whatever the masking
		/// fields, result or timestamp hold.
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
