/*
 * Declares the ANL side, aided-mode and transducer enums.
 */
namespace BriteMex.Data.Audiogram.Aud200_12XML
{
	using System;

	#region [ Uses ]
	#endregion [ Uses ]

	#region [ Enumerations ]
	/// <summary>
	/// UNDEF is the empty set; None has its own bit, so Left | Right is 6.
	/// </summary>
	[Flags]
	public enum ANLSide
	{
		UNDEF		= 0,
		None		= 1,
		Left		= 2,
		Right		= 4,
		Binaural	= 8,
	}
	public enum ANLAidedMode
	{
		UnAided      = 0,
		Aided1       = 1,
		Aided2       = 2
	}
	public enum ANLTransducer
	{
		AC           = 0,
		BC           = 1,
		SF           = 2
	}
	#endregion [ Enumerations ]
}
