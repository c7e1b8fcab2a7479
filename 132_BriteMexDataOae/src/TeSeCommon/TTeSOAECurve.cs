/*
 * Defines the masking-signal enum, fixed-length sample arrays whose size comes only from an
 * overridden GetSize (512 floats, 1024 Int16 values, 1024 floats), a masking-parameter element,
 * and two string lengths that the other files' ConstantString attributes use.
 */
using System;
using System.ComponentModel;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Common;


namespace BriteMex.Data.Oae.TeSeCommon
{
	public enum TMaskSignal
	{ 
		ms_Illegal   = 0,
		ms_NoSignal  = 1,
		ms_Tone      = 2,
		ms_NBN       = 3,
		ms_WN        = 4,
		ms_PN        = 5,
		/// <summary>
		/// Shares the serializer's unassigned Int16 sentinel, which is the value IsValid compares
		/// MaskSignal against.
		/// </summary>
		ms_UndefInt  = BinarySerializerGlobal.Int16Unassigned
	} ;

	public class Samples512 : ArrayOfFloat
	{
		protected override int GetSize()
		{
			return 512;
		}
	}

	public class Int1024 : ArrayOfInt16
	{
		protected override int GetSize()
		{
			return 1024;
		}
	}

	public class Samples1024 : ArrayOfFloat
	{
		protected override int GetSize()
		{
			return 1024;
		}
	}

	/// <summary>
	/// Test curve for DPOAE
	/// </summary>
	public class TTeSOAECurve : IBaseElement
	{
		/// <summary>
		/// Starts at ms_NoSignal rather than ms_UndefInt, so a freshly constructed curve already
		/// passes the third test in IsValid.
		/// </summary>
		private TMaskSignal maskSignal      = TMaskSignal.ms_NoSignal;
		private Int16 maskFreq              = BinarySerializerGlobal.Int16Unassigned;
		private Int16 maskLevel             = BinarySerializerGlobal.Int16Unassigned;
		
		public TMaskSignal MaskSignal
		{
			get { return this.maskSignal; }
			set { this.maskSignal = value; }
		}
		
		[DefaultValue(BinarySerializerGlobal.Int16Unassigned)]
		public Int16 MaskFreq
		{
			get { return this.maskFreq; }
			set { this.maskFreq = value; }
		}
		
		[DefaultValue(BinarySerializerGlobal.Int16Unassigned)]
		public Int16 MaskLevel
		{
			get { return this.maskLevel; }
			set { this.maskLevel = value; }
		}
		
		#region IBaseElement Members

		/// <summary>
		/// True when any one of the three masking fields differs from its unassigned value; for
		/// example, with only MaskLevel set the result is still true.
		/// </summary>
		bool IBaseElement.IsValid()
		{
			return   (MaskFreq != BinarySerializerGlobal.Int16Unassigned)
				  || (MaskLevel != BinarySerializerGlobal.Int16Unassigned)
				  || (MaskSignal != TMaskSignal.ms_UndefInt)
				;
		}

		#endregion
	}

	/// <summary>
	/// defines from file TeSeCommon.h
	/// </summary>
	public struct TeSeDefines
	{
		/// <summary>
		/// Used as the ConstantString length for CurveComment and, through TitleLength, for
		/// MeasurementTitle.
		/// </summary>
		public const int CurveCommentLength = 81;
		public const int TitleLength = 41;
	}
}
