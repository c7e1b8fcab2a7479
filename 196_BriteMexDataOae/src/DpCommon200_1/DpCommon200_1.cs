/*
 * Defines the newer DP point layout: a result enum, fixed-count arrays of 14 Int16 near-bin values
 * and of 6 TDpSubPoint entries, a measurement setup record, and TDpPointEx. TDpPointEx groups a
 * result, two corrections, six sub-points, a noise floor and a time. Every short or enum field
 * starts at -32767, the undefined value, and the IBaseElement.IsValid implementations test for it
 * to decide whether an element is complete. The setup class carries serializer and ComponentModel
 * attributes on its title members, and it derives the title length from the title string instead
 * of storing it.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;
using NorsaVel.BinarySerializer;

namespace BriteMex.Data.Oae.DpCommon200_1
{
	#region DpPointResult
	public enum DpPointResult
	{
		Unknown	= 0,
		Accepted	= 1,
		Rejected	= 2,
		Noisy	= 3,
		/// <summary>
		/// Undefined uses -32767 like the other enums, and TDpPointEx.IsValid treats it as unset.
		/// </summary>
		Undefined = -32767,
	}
	#endregion
	#region NearBin14
	public  class NearBin14 : BriteMex.Data.Common.ArrayOfInt16
	{
		/***********************************************************************************/
		protected override int GetSize()
		{
			return(14);
		}
	}
	#endregion
	#region TDpSubPoint6
	/// <summary>
	/// GetSize reports 6 sub-point slots, the same count as TDpPointEx.NoOfDpSubPoints, though
	/// neither value reads the other.
	/// </summary>
	public  class TDpSubPoint6 : BriteMex.Data.Common.ArrayOf<TDpSubPoint>
	{
		/***********************************************************************************/
		protected override int GetSize()
		{
			return(6);
		}
	}
	#endregion
	#region TDpSubPoint
	public class TDpSubPoint : BriteMex.Data.Common.IBaseElement
	{
        private const short NearBinResolution=976;		// Unit: Hz

		#region Member Variables
		private short				dp					= -32767;
		private short				freq				= -32767;
		private short				bin					= -32767;
		private short				snr					= -32767;
		private short				noise				= -32767;
		private short				noiseStdDeviation	= -32767;
		/// <summary>
		/// Each sub-point creates its own NearBin14, so sub-points share a near-bin array only if
		/// the NearBins setter assigns the same one.
		/// </summary>
		private NearBin14			nearBins			= new NearBin14();
		#endregion
		#region Properties
		public short Dp
		{
			set {dp = value;}
			get {return (dp);}
		}
		public short Freq
		{
			set {freq = value;}
			get {return (freq);}
		}
		public short Bin
		{
			set {bin = value;}
			get {return (bin);}
		}
		public short Snr
		{
			set {snr = value;}
			get {return (snr);}
		}
		public short Noise
		{
			set {noise = value;}
			get {return (noise);}
		}
		public short NoiseStdDeviation
		{
			set {noiseStdDeviation = value;}
			get {return (noiseStdDeviation);}
		}
		public NearBin14 NearBins
		{
			set {nearBins = value;}
			get {return (nearBins);}
		}

		/// <summary>
		/// Class State
		/// </summary>
		bool BriteMex.Data.Common.IBaseElement.IsValid()
		{
			// Returns false if any of dp, freq, snr, noise or noiseStdDeviation is still -32767.
			// Bin and nearBins are not checked, so a sub-point with an undefined bin can still be
			// valid.
			if ( (dp == -32767)
			||   (freq == -32767)
			||   (snr == -32767)
			||   (noise == -32767)
			||   (noiseStdDeviation == -32767) )
			{
				return(false);
			}
			else
			{
				return(true);
			}
		}
		#endregion
	}
	#endregion
	#region TDpCommonMeasurementSetup
	public class TDpCommonMeasurementSetup
    {
       #region Member Variables
       /// <summary>
       /// Each field starts at -32767 so an unset setup value can be told apart from a real one.
       /// The class has no IsValid, so nothing here checks these fields.
       /// </summary>
       private int							deviceSerialNo		= -32767;
       private BriteMex.Data.Oae.DpCommon.TStimulusCorrection	
								            stimulusCorrection	= BriteMex.Data.Oae.DpCommon.TStimulusCorrection.Undefined;
       private short						maxLevelCorrection	= -32767;
       private short						f2F1Ratio			= -32767;
       private short						sweepsPerBlock		= -32767;
       private short						sweeps				= -32767;
       private short						blocks				= -32767;
       private short						retry				= -32767;
       private short						noiseRejectLevel	= -32767;
       private BriteMex.Data.Common.TBool 					
								            responseAutoStop	= (BriteMex.Data.Common.TBool)(-32767);
       private short						responseDpIndex		= -32767;
       private short						absoluteDpAmplitude	= -32767;
       private short						snRatio				= -32767;
       private short						snRatioStdDev		= -32767;
       private string						measurementTitle	= string.Empty;
       #endregion
       #region Properties
       public int DeviceSerialNo
       {
           set {deviceSerialNo = value;}
           get {return (deviceSerialNo);}
       }
       public BriteMex.Data.Oae.DpCommon.TStimulusCorrection StimulusCorrection
       {
           set {stimulusCorrection = value;}
           get {return (stimulusCorrection);}
       }
       public short MaxLevelCorrection
       {
           set {maxLevelCorrection = value;}
           get {return (maxLevelCorrection);}
       }
       public short F2F1Ratio
       {
           set {f2F1Ratio = value;}
           get {return (f2F1Ratio);}
       }
       public short SweepsPerBlock
       {
           set {sweepsPerBlock = value;}
           get {return (sweepsPerBlock);}
       }
       public short Sweeps
       {
           set {sweeps = value;}
           get {return (sweeps);}
       }
       public short Blocks
       {
           set {blocks = value;}
           get {return (blocks);}
       }
       public short Retry
       {
           set {retry = value;}
           get {return (retry);}
       }
       public short NoiseRejectLevel
       {
           set {noiseRejectLevel = value;}
           get {return (noiseRejectLevel);}
       }
       public BriteMex.Data.Common.TBool ResponseAutoStop
       {
           set {responseAutoStop = value;}
           get {return (responseAutoStop);}
       }
       public short ResponseDpIndex
       {
           set {responseDpIndex = value;}
           get {return (responseDpIndex);}
       }
       public short AbsoluteDpAmplitude
       {
           set {absoluteDpAmplitude = value;}
           get {return (absoluteDpAmplitude);}
       }
       public short SnRatio
       {
           set {snRatio = value;}
           get {return (snRatio);}
       }
       public short SnRatioStdDev
       {
           set {snRatioStdDev = value;}
           get {return (snRatioStdDev);}
       }
       /// <summary>
       /// The attribute receives TitleLength (41) and CharSet.Unicode. The setter does not enforce
       /// that length, so a longer string is stored as given.
       /// </summary>
       [ConstantStringAttribute(BriteMex.Data.Oae.DpCommon.DpDefines.TitleLength, CharSet.Unicode)]
       [DefaultValue("")]
       public string MeasurementTitle
       {
           set {measurementTitle = value;}
           get {return (measurementTitle);}
       }
	   /// <summary>
	   /// Computed from measurementTitle, and the setter discards its value, so writing this
	   /// property has no effect. With a title of "Left" it reads 4; if MeasurementTitle was set to
	   /// null, reading it throws NullReferenceException.
	   /// </summary>
	   [DefaultValue((short)0)]
	   public short LenDpGramTitle
	   {
			set{}
			get	{return ((short)measurementTitle.Length);}
	   }
       #endregion
   }
   #endregion
   #region TDpPointEx
   public class TDpPointEx : BriteMex.Data.Common.IBaseElement
   {
        /// <summary>
        /// Matches TDpSubPoint6's GetSize of 6; no code here checks the sub-point array against it.
        /// </summary>
        public const int NoOfDpSubPoints=6;

		#region Members
		private DpPointResult		dpPointResult	= BriteMex.Data.Oae.DpCommon200_1.DpPointResult.Undefined;
		private short				f1Correction	= -32767;
		private short				f2Correction	= -32767;
		private TDpSubPoint6   		dp				= new TDpSubPoint6();
		private short				noiseFloor		= -32767;
		private short				pointTime		= -32767;
		#endregion
		#region Properties
		public DpPointResult DpPointResult
		{
			set {dpPointResult= value;}
			get {return(dpPointResult);}
		}
		public short F1Correction
		{
			set {f1Correction= value;}
			get {return(f1Correction);}
		}
		public short F2Correction
		{
			set {f2Correction= value;}
			get {return(f2Correction);}
		}
		public TDpSubPoint6 DpSubPoints
		{
			set {dp= value;}
			get {return(dp);}
		}
		public short NoiseFloor
		{
			set {noiseFloor= value;}
			get {return(noiseFloor);}
		}
		public short PointTime
		{
			set {pointTime= value;}
			get {return(pointTime);}
		}

		/***********************************************************************************/
		/// <summary>
		/// Class State
		/// </summary>
		bool BriteMex.Data.Common.IBaseElement.IsValid()
		{
			// Returns false while the result or any of the four shorts is undefined, or when the
			// sub-point array has a Count of 0. The sub-points' own IsValid is not called, so
			// individual sub-points are not validated here.
			if (
					(dpPointResult == DpPointResult.Undefined)
					||  (f1Correction == -32767)
					||	(f2Correction == -32767)
					||	(noiseFloor == -32767)
					||	(pointTime == -32767)
					||  (dp.Count == 0)
			)
			{
				return(false);
			}
			else
			{
				return(true);
			}
		}
		#endregion
	}
	#endregion
}
