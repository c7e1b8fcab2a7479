namespace BriteMex.Data.Audiogram.Aud200_5
{
	using System;
	using System.ComponentModel;
	using BriteMex.Data.Audiogram.Aud200_2;
	
	#region [ Uses ]
	#endregion [ Uses ]

	#region [ Enumerations ]
	[TypeConverter(typeof(Aud200_2EnumTypeConverter))]
	public enum ERAType : Int32
	{
		ABR = 0,
		ASSR = 1
	}
	[TypeConverter(typeof(Aud200_2EnumTypeConverter))]
	public enum ERAConversionSelection : Int32
	{
		None = 0,
		Default = 1,
		Custom = 2
	}

	/// <summary>
	/// No TypeConverter here, unlike the other enums in this file.
	/// </summary>
	public enum ManualEntryType
	{
		Standard = 0,
		ElectricResponse = 1
	}
	#endregion [ Enumerations ]
}
