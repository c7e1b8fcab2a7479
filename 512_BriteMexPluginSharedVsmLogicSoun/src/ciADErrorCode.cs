/*
 * Unsigned error codes: 0 for no error, 1–6 for kinds of failure, and two COM HRESULTs that need
 * uint's high bit.
 */
using System;

namespace BriteMex.Plugin.Shared.Vsm.Logic.SoundControl
{
	/// <summary>
	/// Copied from ADFDL
	/// </summary>
	[System.CLSCompliant(false)]
	public enum ciADErrorCode : uint { 
		NoError = 0,
		UnknownError = 1,
		InvalidParameter = 2,
		FunctionCallNotAllowed = 3,
		FilterError = 4,
		DatabaseError = 5,
		LibraryError = 6,
		REGDB_E_CLASSNOTREG = 0x80040154,
		E_NOINTERFACE = 0x80004002
	}
}
