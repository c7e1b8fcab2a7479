/*
 * Holds one entry's basic settings and its points: mask signal, mask frequency and level, norm,
 * frequency, start levels and increments, plus a TDpIoPoint10 point array. Every short setting
 * starts at -32767, the same value that TDpIoMeasurementSetup.IsValid treats as not set.
 */
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Data.Common;
using BriteMex.Data.Oae.DpCommon;
namespace BriteMex.Data.Oae.DpIo200
{
	public class TDpIo : IBaseElement
	{
		/// <summary>
		/// Equals the size that TDpIoPoint10.GetSize returns, so it matches the capacity of Point.
		/// </summary>
		public const int DpIoNPoint = 10;
		public TMaskSignal MaskSignal
		{
			get
			{
				return maskSignal;
			}
			set
			{
				this.maskSignal = value;
			}
		}
		public short MaskFreq
		{
			get
			{
				return maskFreq;
			}
			set
			{
				this.maskFreq = value;
			}
		}
		public short MaskLevel
		{
			get
			{
				return maskLevel;
			}
			set
			{
				this.maskLevel = value;
			}
		}
		public TDpNormName Norm
		{
			get
			{
				return norm;
			}
			set
			{
				this.norm = value;
			}
		}
		public short Frequency
		{
			get
			{
				return frequency;
			}
			set
			{
				this.frequency = value;
			}
		}
		public short NoOfPoints
		{
			get
			{
				return noOfPoints;
			}
			set
			{
				this.noOfPoints = value;
			}
		}
		public short F1Startlevel
		{
			get
			{
				return f1Startlevel;
			}
			set
			{
				this.f1Startlevel = value;
			}
		}
		public short F2Startlevel
		{
			get
			{
				return f2Startlevel;
			}
			set
			{
				this.f2Startlevel = value;
			}
		}
		public short F1Inc
		{
			get
			{
				return f1Inc;
			}
			set
			{
				this.f1Inc = value;
			}
		}
		public short F2Inc
		{
			get
			{
				return f2Inc;
			}
			set
			{
				this.f2Inc = value;
			}
		}
		public TDpIoPoint10 Point
		{
			get
			{
				return point;
			}
			set
			{
				this.point = value;
			}
		}
		/// <summary>
		/// By default no masking signal is set.
		/// </summary>
		private TMaskSignal maskSignal = 
			TMaskSignal.ms_NoSignal ;
		/// <summary>
		/// Each short field below shares this default, and IsValid here never looks at them, so an
		/// entry can pass validation with every setting still at -32767.
		/// </summary>
		private short maskFreq = -32767 ; 
		private short maskLevel = -32767 ;
		/// <summary>
		/// Norm and Point start as new objects, so their getters never return null on a fresh
		/// instance unless a setter assigns null.
		/// </summary>
		private TDpNormName norm = new TDpNormName() ; 
		private short frequency = -32767 ;
		private short noOfPoints = -32767 ;
		private short f1Startlevel = -32767 ;
		private short f2Startlevel = -32767 ;
		private short f1Inc = -32767 ;
		private short f2Inc = -32767 ;
		private TDpIoPoint10 point = new TDpIoPoint10() ;

		// --------------
		// Private Part
		// --------------
		bool IBaseElement.IsValid()
		{
			// Only the point array is checked: the entry counts as valid once Point reports at
			// least one entry. The method is implemented explicitly, so it is reachable only
			// through an IBaseElement reference.
			return (point.Count > 0) ;
		}

	}
}
