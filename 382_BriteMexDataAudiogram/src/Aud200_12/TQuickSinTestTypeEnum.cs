/*
 * Enumerates the TQuickSinTestTypeEnum test types as int codes 0 to 5; no value repeats.
 */
namespace BriteMex.Data.Audiogram.Aud200_12
{
	#region [ Uses ]
	#endregion [ Uses ]

	#region [ Enumerations ]
	public enum TQuickSinTestTypeEnum
	{
		Standard    = 0,
		Omni        = 1,
		Directional = 2,
		HFE         = 3,
		HFELP       = 4,
		Practice    = 5
	}
	#endregion [ Enumerations ]
}
