/*
 * Declares the shared types for DP point data: length constants, enums whose members carry -32767
 * as the undefined value, fixed-size array classes, and TDpPoint. TDpPoint's constructor sets
 * every scalar field to that value, and callers then fill fields through the properties. The
 * explicit IBaseElement.IsValid reports false while any required field still holds -32767. The
 * fixed-size arrays give their element count to their base classes only through GetSize overrides.
 */
using System;
using BriteMex.Data.Oae.DpCommon200_1;

namespace BriteMex.Data.Oae.DpCommon
{
	#region DpDefines
	/// <summary>
	/// Holds length constants; TitleLength is the length handed to the title attribute of the
	/// DpCommon200_1 setup class.
	/// </summary>
	public struct DpDefines
	{ 
	    public const int CurveCommentLength=81; 

	    public const int TitleLength=41; 
	}
	#endregion
	#region TMaskSignal
	public enum TMaskSignal
	{
		ms_Illegal	= 0,
		ms_NoSignal	= 1,
		ms_Tone		= 2,
		ms_NBN		= 3,
		ms_WN		= 4,
		ms_PN		= 5 ,
        /// <summary>
        /// -32767 is the same undefined value the point classes use for unset short fields, so enum
        /// and short fields share one sentinel.
        /// </summary>
        ms_UndefInt = -32767,
	}
	#endregion
	#region TSelectDp
	public enum TSelectDp
	{
		Illegal					= 0,
		sd_Frequency_2F1_F2		= 1, 
		sd_Frequency_2F2_F1		= 2,
		sd_Frequency_3F1_F2		= 3,
		sd_Frequency_3F2_F1		= 4,
		sd_Frequency_3F1_2F2	= 5,
		sd_Frequency_3F2_2F1	= 6,
        sd_UndefInt 		    = -32767,
	}
	#endregion

	#region TTimeWindow
	public enum TTimeWindow
	{ 
		Unknown				= 0,
		tw_Rectangle		= 1,
		tw_Triangular       = 2,
		tw_Gaussian         = 3,
		tw_Hanning          = 4,
		tw_Hamming          = 5,
		tw_Blackman         = 6,
		tw_Kaiser			= 7,
		tw_Bartlett			= 8,
		tw_Welch			= 9,
		tw_Riemann			= 10,
		tw_Cauchy			= 11,
		tw_Chebyshev		= 12,
		tw_Cos10Percent		= 13,
		tw_FlatTop			= 14,
		tw_Parzen			= 15,
		tw_User1			= 21,
		tw_User2			= 22,
		tw_User3			= 23,
		tw_User4			= 24,
		tw_User5			= 25,
        tw_UndefInt 		= -32767,
	}
	#endregion
	#region TDpNormName
	/// <summary>
	/// GetSize returns 32, the size this type reports to ByteCharString.
	/// </summary>
	public class TDpNormName : BriteMex.Data.Common.ByteCharString
	{
		/***********************************************************************************/
		protected override int GetSize()
		{
			return(32);
		}
	}
	#endregion
	#region TStimulusCorrection
	public enum TStimulusCorrection
	{
		NotCorrected	= 0,
		CavityCorrected	= 1,
		InSitu			= 2,
		Chirp			= 3,
		Undefined		= -32767,
	}
	#endregion
	#region TStimAdjust
	public enum TStimAdjust
	{ 
		sa_Unknown			= 0,
		sa_Coupler			= 1, 
		sa_VolumeCorrected	= 2,
		sa_Insitu			= 3,
        sa_UndefInt 		= -32767,
	}
	#endregion
	#region Samples512
	/// <summary>
	/// Array of Int16 whose GetSize reports 512; TDpPoint.DpNSamples holds the same number
	/// separately, so changing one does not change the other.
	/// </summary>
	public class Samples512 : BriteMex.Data.Common.ArrayOfInt16
	{
		/***********************************************************************************/
		protected override int GetSize()
		{
			return(512);
		}
	}
	#endregion
	#region TDpPoint
	public class TDpPoint  : BriteMex.Data.Common.IBaseElement
	{
		#region Constructors

		/// <summary>
		/// Default constructor: Class state is invalid.
		/// </summary>
		public TDpPoint()
		{
			StimAdj			= TStimAdjust.sa_UndefInt;		
			TimeWindow		= TTimeWindow.tw_UndefInt;
			F1				= -32767;				
			F2				= -32767;				
			F1Level			= -32767;			
			F2Level			= -32767;		
			SelectDP		= TSelectDp.sd_UndefInt;
			DP1Level		= -32767;			
			DP1Phase		= -32767;			
			DP1Noise		= -32767;			
			DP2Level		= -32767;			
			DP2Phase		= -32767;			
			DP2Noise		= -32767;			
			AccMeas			= -32767;			
			RejMeas			= -32767;			
			NRLevel			= -32767;			
			MinFreq			= -32767;			
			MaxFreq			= -32767;			
			ValidSamples	= -32767;	
		}
		#endregion
		#region Public Attributes
		public TStimAdjust			StimAdj			{ get; set; }							// Values for Type TStimAdjust
		public TTimeWindow			TimeWindow		{ get; set; }							// TTimeWindow Values 
		public short				F1				{ get; set; }				 			// Unit: Hz
		public short				F2				{ get; set; }				 			// Unit: Hz
		public short				F1Level			{ get; set; }							// Unit: dBSPL
		public short				F2Level			{ get; set; }							// Unit: dBSPL
		public TSelectDp			SelectDP		{ get; set; }							// Values for Type TSelectDp
		/// <summary>
		/// DP Level N (Unit: dBSPL)
		/// </summary>
		public short				DP1Level		{ get; set; } 
		public short				DP1Phase		{ get; set; }							
		public short				DP1Noise		{ get; set; }						
		public short				DP2Level		{ get; set; } 
		public short				DP2Phase		{ get; set; }							
		public short				DP2Noise		{ get; set; }						
		public short				AccMeas			{ get; set; }							
		public short				RejMeas			{ get; set; }							
		public short				NRLevel			{ get; set; } 
		public short				MinFreq			{ get; set; }							
		public short				MaxFreq			{ get; set; }							
		public short				ValidSamples	{ get; set; }					
		/// <summary>
		/// The setter stores the given reference itself, so the caller and the point share one
		/// Samples512.
		/// </summary>
		public Samples512 			Samples			{ get {return (samples);}
													 set {samples = value;} }
		#endregion
		#region Private Member Attributes
		public const int			DpNSamples = 512;
		private Samples512 			samples = new Samples512();
		#endregion
		#region Public Methods

		/// <summary>
		/// Class State
		/// </summary>
		bool BriteMex.Data.Common.IBaseElement.IsValid()
		{
			// Returns false when any listed field holds -32767. DP1Phase, DP2Phase, RejMeas,
			// NRLevel, StimAdj and TimeWindow are not checked, so a point can pass while they are
			// still undefined. For example, a point with every field set except DP2Phase returns
			// true.
			if ( (F1 == -32767)
			||   (F2 == -32767)
			||   (F1Level == -32767)
			||   (F2Level == -32767)
			||   (SelectDP == Oae.DpCommon.TSelectDp.sd_UndefInt)
			||	 (DP1Level == -32767)
			||   (DP1Noise == -32767)
			||   (DP2Level == -32767)
			||   (DP2Noise == -32767)
			||   (AccMeas == -32767)
			||   (MinFreq == -32767)
			||   (MaxFreq == -32767)
			||   (ValidSamples == -32767)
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
