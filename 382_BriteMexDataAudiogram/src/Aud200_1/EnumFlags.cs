namespace BriteMex.Data.Audiogram.Aud200_1
{
	using BriteMex.Data.Audiogram.Aud200_2;

	#region [ Uses ]
	#endregion [ Uses ]

	#region [ Enumerations ]
	#endregion [ Enumerations ]
}
