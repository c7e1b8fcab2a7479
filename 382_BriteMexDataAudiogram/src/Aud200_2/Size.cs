/*
 * Size gives this namespace's fixed sizes as compile-time Int32 constants, with the same values as
 * the Aud200_1 namespace's Size.
 */
using System;

namespace BriteMex.Data.Audiogram.Aud200_2
{
	/// <summary>
	/// Internal, so only this assembly sees it; each const is copied into callers when they
	/// compile.
	/// </summary>
	internal struct Size
	{
		/// <summary>
		/// Sums to 206.
		/// </summary>
		public const Int32 measCond = 200 + 2 + 2 + 2;
		/// <summary>
		/// Sums to 36196.
		/// </summary>
		public const Int32 audioSession = 35648 + 480 + 68;
		public const Int32 noahDateAndTime = 64 + 2 + 2;
		public const Int32 measurementNotes = 398 + 2 + 2 + 2;
		public const Int32 toneAvgCalcValues = 4 + 4;
		public const Int32 toneTHRAudiogram = 446;
		public const Int32 toneMCLAudiogram = 446;
		public const Int32 toneUCLAudiogram = 446;
		public const Int32 ablbAudiogram = 2126;
		public const Int32 stengerAudiogram = 446;
		public const Int32 dliAudiogram = 494;
		public const Int32 dlfAudiogram = 494;
		public const Int32 siSiAudiogram = 542;
		public const Int32 decayAudiogram = 806;
		public const Int32 speechDLAudiogram = 398;
		public const Int32 speechSRTAudiogram = 398;
		public const Int32 speechMCLAudiogram = 214;
		public const Int32 speechUCLAudiogram = 214;
		public const Int32 Int16 = 2;
	}
}
