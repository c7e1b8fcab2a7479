using System;

namespace BriteMex.Data.RemHit.RemHit200 {

public enum TSignalOutput
{
	so_InternalBox = 1, so_ExternalBox, so_FF,
	so_InternalBoxCoil, so_ExternalBoxCoil, so_FFCoil, so_AC,
	so_User1, so_User2, so_User3,
	/// <summary>
	/// Not-used marker is -32767, which fits in a 16-bit value.
	/// </summary>
	so_NU = Int16.MinValue + 1,
	// The output the REM Noah converters (075) write (no counterpart)
	Output3 = 28672,
};

public enum TSignalType
{
	st_Tone = 1, st_Warble, st_NarrNoise, st_TwoTone, st_WhiteNoise, st_PinkNoise, 
	/// <summary>
	/// st_Speech equals st_User1 (9) and st_SpeechLike equals st_User2 (10); they compare as equal.
	/// </summary>
	st_SpeechNoise, st_Patient, st_User1, st_User2, st_User3, st_Speech = 9, st_SpeechLike,
	st_NU = Int16.MinValue + 1,
	// The REM Noah converters' (075) names: undefined, white/pink and speech-weighted noise; the others no counterpart
	Undefined = st_NU,
	WhiteNoise = st_WhiteNoise,
	PinkNoise = st_PinkNoise,
	SpeechWeighted = st_SpeechNoise,
	CarrotMoose = 28672,
	Unknown = 28673,
	ISO1996 = 28674,
	ISTSPeak = 28675,
	ISTSAverage = 28676,
	NationalIS = 28677,
	NationalISIPD = 28678,
};

}
