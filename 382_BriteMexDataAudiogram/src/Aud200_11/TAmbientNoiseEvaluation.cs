/*
 * Enumerates ambient noise evaluation outcomes, with alias names sharing the values 0 to 3.
 */
namespace BriteMex.Data.Audiogram.Aud200_11
{
	using System;

	#region [ Uses ]


	#endregion [ Uses ]

	#region [ Enumerations ]
	public enum TAmbientNoiseEvaluation : Int32
	{
		Unknown = 0,
		OK = 1,
		Warning = 2,
		Error = 3,
		/// <summary>
		/// Int16.MinValue + 1 gives -32767.
		/// </summary>
		Undefined = Int16.MinValue + 1,
		// names the audiometry action deserializer (137) uses
		NotEvaluated = Unknown,
		Pass = OK,
		Caution = Warning,
		Fail = Error
	}
	#endregion [ Enumerations ]
}
