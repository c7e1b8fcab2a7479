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
		ASSR = 1,
		// names 414 Data.Configuration uses (codes from 12288 up)
		ElectrocochleographyClicks = 12288,
		// names 414 Data.Configuration uses
		AuditoryBrainstemResponse = ABR,
        // Names 423 uses (other version)
        Automatic = 12289, Prothetic = 12290,
		// names the vsm state store (509) uses (area vsm): the zero value, no electric response type set
		None = ABR
	}
	[TypeConverter(typeof(Aud200_2EnumTypeConverter))]
	public enum ERAConversionSelection : Int32
	{
		None = 0,
		Default = 1,
		Custom = 2,
		// names 414 Data.Configuration uses (codes from 12288 up)
		Clinical = Default,
		Manual = Custom
	}

	/// <summary>
	/// No TypeConverter here, unlike the other enums in this file.
	/// </summary>
	public enum ManualEntryType
	{
		Standard = 0,
		ElectricResponse = 1,
		// names 414 Data.Configuration uses: audiometry is the standard entry
		Audiometer = Standard,
		ERA = ElectricResponse,
		// no manual entry: the standard audiogram (HasStandardAudiogram asks for None)
		Other = Standard,
		None = Standard,
		NoEntery = Standard,
        // Names 423 uses (other version)
        Level = 12289, dBERA = 12290,
		// names the vsm state store (509) uses (area vsm; codes from 24576 up)
		Manual = 24576,
		// Names 430's tone view uses (other version): the tone (standard) audiogram and the ABR (electric response) entry; Ahsogram has no counterpart
		Tone = Standard, Abr = ElectricResponse, Ahsogram = 28672,
        // Names 433's manual entry panel uses (other version): the standard (tone/UCL/PTA) entry and the auditory (electric) response entry
        StandardUhlPta = Standard, AuditoryResponseTransducer = ElectricResponse,
        // The entry type 430's tone menu hides the masking assistant and range button for (other version), no counterpart
        Thresholds = 30720,
        // The earphone manual entry mode 432's tone panel names (other version), no counterpart
        EarphoneManualEntryMode = 30721
	}
	#endregion [ Enumerations ]
}
