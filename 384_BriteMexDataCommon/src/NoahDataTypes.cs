/*
 * Defines shared value types: a content kind, an integer-backed manufacturer code with display
 * descriptions, a three-state boolean, a data-part selector and two read-only indexable array
 * contracts. The enums give several names to one value so callers can use either spelling. The
 * number -32767 marks an undefined value in both the manufacturer code and the boolean.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace BriteMex.Data.Common
{
	/// <summary>
	/// Binary is 0 and Xml is 1, so a default ContentType reads as Binary.
	/// </summary>
	public enum ContentType { Binary, Xml }; // Types of content

	#region TManfCode

	/// <summary>
	/// The type converter and Serializable apply to the whole enum; each described code carries
	/// display text through EnumDescription, while the alias names further down carry none.
	/// </summary>
	[System.ComponentModel.TypeConverter(typeof(BriteMex.Data.Common.LocalTypeConverter))]
	[Serializable]
	public enum TManufCode : int
	{
		/// <summary>
		/// Values are not contiguous: 39, 52, 55 and 58 to 60 have no member, so casting such an
		/// integer still yields a TManufCode, but Enum.IsDefined reports false for it.
		/// </summary>
		[EnumDescription("HIMSA")]
		mfc_HIMSA = 1,
		[EnumDescription("GN Danavox")]
		mfc_GNDanavox = 2,
		[EnumDescription("Oticon")]
		mfc_Oticon = 3,
		[EnumDescription("Widex")]
		mfc_Widex = 4,
		[EnumDescription("Phonak")]
		mfc_Phonak = 5,
		[EnumDescription("Siemens")]
		mfc_Siemens = 6,
		[EnumDescription("Rexton")]
		mfc_Rexton = 7,
		[EnumDescription("Philips")]
		mfc_Philips = 8,
		[EnumDescription("Starkey")]
		mfc_Starkey = 9,
		[EnumDescription("Resound (Viennatone)")]
		mfc_ResoundViennatone = 10,
		[EnumDescription("Intrason")]
		mfc_Intrason = 11,
		[EnumDescription("Bernafon")]
		mfc_Bernafon = 12,
		[EnumDescription("Resound")]
		mfc_Resound = 13,
		[EnumDescription("Unitron")]
		mfc_Unitron = 14,
		[EnumDescription("3M")]
		mfc_3M = 15,
		[EnumDescription("Argosy")]
		mfc_Argosy = 16,
		[EnumDescription("Hansaton")]
		mfc_Hansaton = 17,
		[EnumDescription("Interton")]
		mfc_Interton = 18,
		[EnumDescription("Qualitone")]
		mfc_Qualitone = 19,
		[EnumDescription("Madsen Electronics")]
		mfc_MadsenElectronics = 20,
		[EnumDescription("Rexton/Danplex")]
		mfc_RextonDanplex = 21,
		[EnumDescription("Interacoustics")]
		mfc_Interacoustics = 22,
		[EnumDescription("AMHearing (AMAtelier Médical)")]
		mfc_AMHearing = 23,
		[EnumDescription("Audio Service")]
		mfc_AudioService = 24,
		[EnumDescription("RION")]
		mfc_RION = 25,
		[EnumDescription("Groeneveld & Winkelbedrijven")]
		mfc_GroeneveldWinkelbedrijven = 26,
		[EnumDescription("Acousticon")]
		mfc_Acousticon = 27,
		[EnumDescription("Geers")]
		mfc_Geers = 28,
		[EnumDescription("Audis Informatik")] 
		mfc_AudisInformatik = 29,
		[EnumDescription("Kind")]
		mfc_Kind = 30,
		[EnumDescription("Maico")]
		mfc_MAICO = 31,
		[EnumDescription("GSI")]
		mfc_GSI = 32,
		[EnumDescription("Hoermann")]
		mfc_HOERMANNaudifon = 33,
		[EnumDescription("GIPA/2Entendre")]
		mfc_GIPA2Entendre = 34,
		[EnumDescription("Beltone Electronics")]
		mfc_BeltoneElectronics = 35,
		[EnumDescription("Dahlberg")] 
		mfc_Dahlberg = 36,
		[EnumDescription("Graehnert/Praecitronic")] 
		mfc_GRAEHNERTPRAECITRONIC = 37,
		[EnumDescription("Amplifon")]
		mfc_Amplifon = 38,
		[EnumDescription("ISO Sonic")]
		mfc_ISOSonic = 40,
		[EnumDescription("OMNI")]
		mfc_Omni = 41,
		[EnumDescription("NU-EAR")]
		mfc_NuEar = 42,
		[EnumDescription("Australian Hearing Services")] 
		mfc_AustralianHearingServices = 43,
		[EnumDescription("Audina Hearing Instruments")] 
		mfc_AudinaHearingInstruments = 44,
		[EnumDescription("MicroTech Hearing Instruments")] 
		mfc_MicroTechHearingInstruments = 45,
		[EnumDescription("TELEX")]
		mfc_TELEX = 46,
		[EnumDescription("Audioscan")]
		mfc_Audioscan = 47,
		[EnumDescription("Magnatone")]
		mfc_Magnatone = 48,
		[EnumDescription("SONIC Innovations")]
		mfc_SONICInnovations = 49,
		[EnumDescription("MedRX")]
		mfc_MedRX = 50,
		[EnumDescription("Coselgi")]
		mfc_Coselgi = 51,
		[EnumDescription("Electone")]
		mfc_Electone = 53,
		[EnumDescription("LORIMED ICAL ABORATORIES")]
		mfc_LORIMEDICALLABORATORIES = 54,
		[EnumDescription("PURETONE")]
		mfc_PURETONE = 56,
		[EnumDescription("General Hearing Instrument")] 
		mfc_GeneralHearingInstrument = 57,
		[EnumDescription("Authorized Hearing Systems")] 
		mfc_AuthorizedHearingSystems = 61,
		[EnumDescription("GN Resound")]
		mfc_GNResound = 79,
		[EnumDescription("Symphonix Devices")] 
		mfc_SymphonixDevices = 93,
		[EnumDescription("Frye Electronics")] 
		mfc_FryeElectronics = 95,
		[EnumDescription("GN Jaltatec")]
		mfc_GNJaltatec = 96,
		[EnumDescription("United Hearing Systems")]
		mfc_UnitedHearingSystems = 130,
		[EnumDescription("Otologics")]
		mfc_Otologics = 131,
		[EnumDescription("Viennatone")]
		mfc_Viennatone = 132,
		[EnumDescription("HEAR-WEAR")]
		mfc_HearWear = 133,
		[EnumDescription("Amplivox")]
		mfc_Amplivox = 134,
		[EnumDescription("Audilux")] 
		mfc_Audilux = 135,
		[EnumDescription("ICS")]
		mfc_ICS = 136,
		[EnumDescription("Apherma")]
		mfc_Apherma = 141,
		[EnumDescription("Inmedico")]
		mfc_Inmedico = 142,
		[EnumDescription("Lavis")]
		mfc_Lavis = 143,
		[EnumDescription("Tympany")]
		mfc_Tympany = 144,
		[EnumDescription("Beltone")]
		mfc_Beltone = 145,
		[EnumDescription("Dynamic Hearing")] 
		mfc_DynamicHearing = 146,
		[EnumDescription("Vivatone")]
		mfc_Vivatone = 147,
		[EnumDescription("MICROSON")]
		mfc_MICROSON = 148,
		[EnumDescription("Arix Telecom")]
		mfc_ArixTelecom = 149,
		[EnumDescription("Varibel")]
		mfc_Varibel = 150,
		[EnumDescription("SoundID")]
		mfc_SoundID = 151,
		[EnumDescription("Panasonic")]
		mfc_Panasonic = 152,
		[EnumDescription("NetAkustik")]
		mfc_NetAkustik = 153,
		[EnumDescription("Audibel")]
		mfc_Audibel = 154,
		[EnumDescription("Decos Systems")] 
		mfc_DecosSystems = 155,
		/// <summary>
		/// 255 is the largest described code; default(TManufCode) is 0, which names no member.
		/// </summary>
		[EnumDescription("Reserved")]
		mfc_Reserved = 255,
		/// <summary>
		/// Outside the 1 to 255 range of the described codes, and the same number TBool uses for
		/// BOOL_Undefined.
		/// </summary>
		UndefInt = -32767,
		// Names the callers use for the members above.
		IntUndef = UndefInt,
		/// <summary>
		/// Four names share the value 5, so Enum.ToString or Enum.GetName on it may return any of
		/// them; compare values, not names.
		/// </summary>
		PHONAK = mfc_Phonak,
		PHONAK_TARGET = mfc_Phonak,
		PHONAK_FR = mfc_Phonak,
		// This program's own code, written on the curves and targets it creates.
		ChambersWireless = mfc_GNJaltatec,
		Human = mfc_GNJaltatec,
		DEMO = mfc_GNJaltatec,
		GalroLia = mfc_GNJaltatec,
		ManufCodeNAL = mfc_GNJaltatec,
		// The code the REM Noah converters (075) put for the known bad code 2002 (no counterpart)
		SpeechTherapyAid = 28672,
	};
	#endregion

	#region IBinaryData
	/// <summary>
	/// Read-only indexed access with a count, typed by T; implementers need no setter or
	/// enumeration.
	/// </summary>
	public interface IArray<T>
	{
		T this[int index]
		{
			get;
		}

		int Count
		{
			get;
		}
	}
	/// <summary>
	/// Untyped twin of IArray&lt;T&gt;: the indexer returns object, so value-type elements come
	/// back boxed and callers must cast them.
	/// </summary>
	public interface IArray
	{
		object this[int index]
		{
			get;
		}

		int Count
		{
			get;
		}
	}
	#endregion

	#region Boolean 
	/// <summary>
	/// XmlType gives the type the name Common.TBool for XmlSerializer, which writes enum values by
	/// member name rather than number.
	/// </summary>
	[System.Xml.Serialization.XmlType(TypeName = "Common.TBool")]
	[Serializable]
	public enum TBool : int
	{
		/// <summary>
		/// Only 1 is true; default(TBool) is 0, which is BOOL_FALSE, so an unset field reads as
		/// false, not undefined.
		/// </summary>
		[EnumDescription("TRUE")]BOOL_TRUE = 1,
		[EnumDescription("FALSE")]BOOL_FALSE = 0,
		BOOL_Undefined = -32767,
		// Names the callers use for the members above.
		True = BOOL_TRUE,
		False = BOOL_FALSE,
		Undefined = BOOL_Undefined,
		/// <summary>
		/// True and false each have four names and undefined has three; all are interchangeable at
		/// run time.
		/// </summary>
		TTrue = BOOL_TRUE,
		TFalse = BOOL_FALSE,
		bTrue = BOOL_TRUE,
		bFalse = BOOL_FALSE,
		bl_Undefined = BOOL_Undefined
	};
	#endregion

	#region NoahDataPart
	/// <summary>
	/// Options for data requested or to be saved.
	/// </summary>
	public enum NoahDataPart
	{
		/// <summary>
		/// PrivateData and FriendlyData take 1 and 2 by counting up from 0; the aliases reuse those
		/// numbers, so Xml is 2.
		/// </summary>
		PublicData = 0, PrivateData, FriendlyData,
		// names the kernel uses
		Public = PublicData, Private = PrivateData, Xml = FriendlyData
	}
	#endregion
}
