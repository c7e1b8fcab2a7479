using BriteMex.Data.Common;

namespace BriteMex.Data.Oae.TeOae200
{
	/// <summary>
	/// 	<para>Defines the type of stimulation (oaest_ )</para>
	/// </summary>
	/// <remarks>CAUTION !!! These are different values than in oae_measurement.h</remarks>
	public enum TTEOAEStimType
	{
		/// <summary>
		/// Zero is kept apart from every real stimulus type, so an unset field does not read as a
		/// click.
		/// </summary>
		Illegal				= 0,   
		oaest_Click			= 1,
		oaest_ToneBurst	= 2,
		/// <summary>
		/// Shares the UndefinedShort sentinel with the other fields, so undefined checks use a
		/// single constant.
		/// </summary>
		oaest_UndefInt     = (int) ValueHelper.UndefinedShort
	}

	/// <summary>
	/// Indicates the condensations or rarefaction phase in DPOAE
	/// CAUTION !!! These values differ from the measurement classes enum values !!!
	/// </summary>
	public enum Polarity : short
	{
		Unknown			= 0,
		Condensation	= 1,
		Rarefaction		= 2,
		/// <summary>
		/// Undefined differs from Unknown (0): Unknown is a stored value, while Undefined means the
		/// field was never set.
		/// </summary>
		Undefined       = ValueHelper.UndefinedShort
	};

	/// <summary> 
	/// Is indicated the used clicks in TEOAEs
	/// CAUTION !!! These values differ from the measurement classes enum values !!!
	/// </summary> 
	public enum ClickType : short
	{
		Unknown		 = 0,
		HalfWaveclick= 1,
		FullWaveclick= 2,
		FilteredClick= 3,		
		Undefined    = ValueHelper.UndefinedShort
	};

	/// <summary>Indicates how adjusted (calibrated)</summary>
	public enum TStimAdjust
	{				  
		sa_Unknown			= 0,	
		sa_Coupler			= 1,	
		sa_VolumeCorrected	= 2,
		sa_Insitu			= 3,			
		/// <summary>
		/// Default of TTeOAECurve.StimAdj, and one of the conditions IsValid checks.
		/// </summary>
		sa_UndefInt         = (int) ValueHelper.UndefinedShort
	}
}
