/*
 * Enums for the REM UI components. Gender and the two hearing-aid presentation enums name a
 * TypeConverter for turning values into text, and most presentation members carry a
 * LocalDescription holding a text and a LocalDescriptionId.
 */
using System.ComponentModel;

namespace BriteMex.Plugin.Rem.UI.Components
{
	[TypeConverter(typeof(GenderTypeConverter))]
	public enum Gender : short
	{
		/// <summary>
		/// Unknown is 0, so an unset Gender reads as Unknown, and its Description text differs from
		/// the member name.
		/// </summary>
		[Description("NotSpecified")]
		Unknown = 0,
		Male = 1,
		Female = 2
	}

	public enum CalibrationState
	{
		/// <summary>
		/// None comes first and is 0, so default(CalibrationState) is None; Running is 1, Failed 2
		/// and Success 3.
		/// </summary>
		None,
		Running,
		Failed,
		/// <summary>
		/// Because MeasuringTube below shares value 1 with Running, turning that value back into a
		/// name may give either one.
		/// </summary>
		Success,
		// The REM process's (500) name of the running (tube measuring) state
		MeasuringTube = Running
	}

	[TypeConverter(typeof(BriteMex.Plugin.Rem.LocalEnumTypeConverter))]
	public enum NalNl1HearingAidTypePresentation
	{
		[LocalDescription("BTE - N13", LocalDescriptionId.Str_Rem_EnumNalNl1HearingAidTypeBte)]
		BTE_N13,
		[LocalDescription("Cic", LocalDescriptionId.Str_Rem_EnumNalNl1HearingAidTypeCic)]
		CIC,
		[LocalDescription("Itc", LocalDescriptionId.Str_Rem_EnumNalNl1HearingAidTypeItc)]
		ITC,
		[LocalDescription("Ite", LocalDescriptionId.Str_Rem_EnumNalNl1HearingAidTypeIte)]
		ITE,
		[LocalDescription("BTE - Libby3", LocalDescriptionId.Str_Rem_EnumNalNl1HearingAidTypeLibby3)]
		BTE_Libby3,
		[LocalDescription("BTE - Libby4", LocalDescriptionId.Str_Rem_EnumNalNl1HearingAidTypeLibby4)]
		BTE_Libby4,
		/// <summary>
		/// This member and the three after it carry no LocalDescription attribute.
		/// </summary>
		BTE_Cfa2Horn,
		BTE_Cfa3SteppedBore,
		BTE_6C5,
		BTE_6C10
	}

	[TypeConverter(typeof(BriteMex.Plugin.Rem.LocalEnumTypeConverter))]
	public enum NalNl2HearingAidTypePresentation
	{
		[LocalDescription("Bte-RITC", LocalDescriptionId.Str_Rem_EnumNalNl2HearingAidTypeBte)]
		BTE_RITC,
		[LocalDescription("Bte-ThinTube", LocalDescriptionId.Str_Rem_EnumNalNl2HearingAidThinTube)]
		BTE_ThinTube,
		[LocalDescription("Bte", LocalDescriptionId.Str_Rem_EnumNalNl2HearingAidTypeN13)]
		BTE_N13,
		[LocalDescription("Cic", LocalDescriptionId.Str_Rem_EnumNalNl2HearingAidTypeCic)]
		CIC,
		[LocalDescription("Itc", LocalDescriptionId.Str_Rem_EnumNalNl2HearingAidTypeItc)]
		ITC,
		[LocalDescription("Ite", LocalDescriptionId.Str_Rem_EnumNalNl2HearingAidTypeIte)]
		ITE,
		[LocalDescription("BTE - Libby3", LocalDescriptionId.Str_Rem_EnumNalNl2HearingAidTypeLibby3)]
		BTE_Libby3,
		[LocalDescription("BTE - Libby4", LocalDescriptionId.Str_Rem_EnumNalNl2HearingAidTypeLibby4)]
		BTE_Libby4
	}
}
