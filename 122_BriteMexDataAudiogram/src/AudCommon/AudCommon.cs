using System;
using System.Xml.Serialization;
using System.ComponentModel;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Common;

namespace BriteMex.Data.Audiogram.AudCommon
{
	public interface IAudiogramCommon
	{
		IMeasCond MeasCond { get; }
		ListHelperBase Curve { get; }
	}

	public interface IMeasCond
	{
		TSignalType SignalType1 { get; set; }
		TSignalType SignalType2 { get; set; }
		Int16 WarbleModFreq1 { get; set; }
		Int16 WarbleModFreq2 { get; set; }
		Int16 WarbleModSize1 { get; set; }
		Int16 WarbleModSize2 { get; set; }
		TAUXParm AUXParm1 { get; set; }
		TAUXParm AUXParm2 { get; set; }
		TSignalOutput SignalOutput1 { get; set; }
		TSignalOutput SignalOutput2 { get; set; }
		TPresentType PresentType1 { get; set; }
		TPresentType PresentType2 { get; set; }
		Int16 PulseModFreq1 { get; set; }
		Int16 PulseModFreq2 { get; set; }
		Int16 PulseDutyCycle1 { get; set; }
		Int16 PulseDutyCycle2 { get; set; }
		Int16 AMModSize1 { get; set; }
		Int16 AMModSize2 { get; set; }
		Int16 FMModSize1 { get; set; }
		Int16 FMModSize2 { get; set; }
		Int16 OnTime1 { get; set; }
		Int16 OnTime2 { get; set; }
		Int16 OffTime1 { get; set; }
		Int16 OffTime2 { get; set; }
		Int16 SiSiParm1 { get; set; }
		Int16 SiSiParm2 { get; set; }
		TTransType TransType1 { get; set; }
		TTransType TransType2 { get; set; }
		TTransCalStand TransCalStand1 { get; set; }
		TTransCalStand TransCalStand2 { get; set; }
		TdBWeighting dBWeighting1 { get; set; }
		TdBWeighting dBWeighting2 { get; set; }
		THICondition Condition1 { get; set; }
		THICondition Condition2 { get; set; }
	}

	public struct AudDefines
	{
		/// <summary>
		/// This is the fixed format identifier for audiogram data. Stored records and other
		/// programs rely on this value, so it must stay the same.
		/// </summary>
		public const int	NOAHAud_ID					=	65538;
		public const string NameSpace					=	"urn:schemas-jaldera-com:audcommon";
	}

	/// <summary>
	/// These are byte sizes of single points in the binary records. Each audiogram record size in
	/// Aud100.Size is built from a multiple of the matching value here.
	/// </summary>
	internal struct Size
	{
		public const int	tonePoint					=	10;
		public const int	decayPoint					=	12;
		public const int	dlfPoint					=	12;
		public const int	dliPoint					=	12;
		public const int	siSiPoint					=	14;
		public const int	speechPoint					=	8;
	}

	public enum ToneAudiogramType
	{
		Undefined							=	0,
		Standard							=	1,
		Screening							=	2,
		PlayAudiometry						=	3,
		Vra									=	4,
		Amtas								=	5,
		AbrEhl								=	6,
		AssrEhl								=	7,
		Bekesy								=	8,
		AutoHw								=	9,
		AutoScreening						=  10,
		// names Aud200 uses for the members above
		None = Undefined,
		tatNormal = Standard,
		Conventional = Standard,
		// names the Aud plug-in (427 and the aud folders) uses
		ABR_EHL = AbrEhl,
		ASSR_EHL = AssrEhl,
		Auto_HW = AutoHw,
		Auto_Screening = AutoScreening,
		// names the audiometry data stores (288-296, 533-535) use
		Tracking = 16384,
		SISI = 16385,
		BekesyMLC = 16386,
		TEMP = 16387,
		SDT = 16388,
		ABLB = 16389,
		ULInt = 16390,
		LFF = 16391,
		EHF = 16392,
        // Names 423 uses (other version)
        ERA_ABR = 16393, Prothetic = 16394, Unknown = 16395,
        // Names 430's method box uses (other version), by its items vra/abrEhl/assrEhl/autoHw/autoScreening
        VisualReinforcementAudiometry = Vra, ABR = AbrEhl, ASSR = AssrEhl, HohnerHwTest = AutoHw, AutomaticScreening = AutoScreening,
        // Names the audiometry external reporting (287) uses (other version): the conventional method; the others have no counterpart
        Normal = Standard, SisiL = 45056, SisiR = 45057, TwoAttempt = 45058, TwoAttemptRaising = 45059, TwoAttemptLowering = 45060,
        TwoAttemptHigherThreshold = 45061, Ucl = 45062, Lcl = 45063, FixedLevel = 45064
    }

	/// <summary>
	/// The values are bit flags, so a tone average can name several frequencies at once. Each bit
	/// matches the TToneAvgFrequencies entry at the same place in the list.
	/// </summary>
	[Flags]
	public enum TToneAvg
	{
		pta_None							=	0,
		pta_125								=	1,
		pta_250								=	1<<1,
		pta_500								=	1<<2,
		pta_750								=	1<<3,
		pta_1000							=	1<<4,
		pta_1500							=	1<<5,
		pta_2000							=	1<<6,
		pta_3000							=	1<<7,
		pta_4000							=	1<<8,
		pta_6000							=	1<<9,
		pta_8000							=	1<<10,
		pta_12500							=	1<<11,
		pta_16000							=	1<<12,
		pta_User1							=	1<<13,
		pta_User2							=	1<<14,
		/// <summary>
		/// -32768 is 1&lt;&lt;15 inside a 16-bit field, so the mask fills exactly one Int16. If it
		/// were written as 1&lt;&lt;15 it would no longer fit in Int16 when cast.
		/// </summary>
		pta_User3							=	-32768,
		// names Aud200 uses for the members above
		Undefined = pta_None,
		None = pta_None,
		Off = pta_None,
		tavNone = pta_None
	}

	/// <summary>
	/// These values are the frequencies themselves in Hz. The User entries start at 30000 so they
	/// cannot clash with a real frequency.
	/// </summary>
	public enum TToneAvgFrequencies
	{
		ptaFreq_None						= 0,
		ptaFreq_125							= 125,
		ptaFreq_250							= 250,
		ptaFreq_500							= 500,
		ptaFreq_750							= 750,
		ptaFreq_1000						= 1000,
		ptaFreq_1500						= 1500,
		ptaFreq_2000						= 2000,
		ptaFreq_3000						= 3000,
		ptaFreq_4000						= 4000,
		ptaFreq_6000						= 6000,
		ptaFreq_8000						= 8000,
		ptaFreq_12500						= 12500,
		ptaFreq_16000						= 16000,
		ptaFreq_User1						= 30000,
		ptaFreq_User2						= 30001,
		ptaFreq_User3						= 30002,
        // Names 423 uses (other version)
        FREQ_1000 = 30003, FREQ_2000 = 30004, FREQ_500 = 30005
    }

	public enum AmtasSymmetry
	{
		NotSpecified	= 0,
		Symmetrical		= 1,
		Asymmetrical	= 2,
		// names Aud200 uses for the members above
		Default = NotSpecified
	}

	public enum AmtasSeverity
	{
		NotSpecified	=  0,
		Normal			=  1,
		Mild			=  2,
		Moderate		=  3,
		Severe			=  4,
		Profound		=  5,
		NormalMild		=  6,
		NormalModerate	=  7,
		NormalSevere	=  8,
		MildModerate	=  9,
		MildSevere		= 10,
		ModerateSevere	= 11,
		SevereProfound	= 12,
		MildNormal		= 13,
		ModerateNormal	= 14,
		ModerateMild	= 15,
		SevereNormal	= 16,
		SevereMild		= 17,
		SevereModerate	= 18,
		ProfoundSevere	= 19,
		// names Aud200 uses for the members above
		Default = NotSpecified
	}

	public enum AmtasIndication
	{
		NotSpecified			= 0,
		Conductive				= 1,
		Sensorineural			= 2,
		Mixed					= 3,
		SensorineuralOrMixed	= 4,
		// names Aud200 uses for the members above
		Default = NotSpecified
	}

	public enum AmtasConfiguration
	{
		NotSpecified	= 0,
		Normal			= 1,
		Flat			= 2,
		Sloping			= 3,
		Rising			= 4,
		Trough			= 5,
		Peaked			= 6,
		Other			= 7,
		// names Aud200 uses for the members above
		Default = NotSpecified
	}

	public enum AirBoneFreefield
	{
		Air			= 0,
		Bone		= 1,
		FreeField	= 2,
		// names the Aud plug-in (427 and the aud folders) uses
		Freefield = FreeField,
		// name 422 ToneMeasurements uses
		AirPhones = Air
	}

	public enum TSignalType
	{
		/// <summary>
		/// In this enum and the ones after it, Unknown is 0 and the "no value" entry is 1, so a
		/// field that was never set reads differently from one that was deliberately left empty.
		/// The User entries take 21 to 23.
		/// </summary>
		st_Unknown		= 0,
		st_NoSignal		= 1,
		st_Tone			= 2,
		st_Warble		= 3,
		st_NBN			= 4,
		st_SN			= 5,
		st_WN			= 6,
		st_PN			= 7,
		st_AUX			= 8,
		st_MIC			= 9,
		st_User1		= 21,
		st_User2		= 22,
		st_User3		= 23,
		/// <summary>
		/// Values from 1024 up are extensions that sit above the User range, so every value in 0 to
		/// 23 keeps its meaning.
		/// </summary>
		st_NBN_Stimulus = 1024,
		st_FileStream_Stimulus = 1025,
		st_CdStream_Stimulus = 1026,
		st_TEN			= 1027,
		st_ISTS			= 1028,
		st_FileStream_NoEq = 1029,
		// names Aud200 uses for the members above
		Unknown = st_Unknown,
		Undefined = st_Unknown,
		Pure = st_Tone,
		// names Aurical_Aud100_8 uses
		SignalType_Undefined = st_Unknown,
		SIG_UNKNOWN = st_Unknown,
		Warble = st_Warble,
		Narrow_Band = st_NBN,
		White = st_WN,
		Select = st_SN,
		CarouselSpeech = st_AUX,
		ContralateralSpeech = st_MIC,
		Null = st_PN,
		// names the Aud plug-in (427 and the aud folders) uses
		Tone = st_Tone,
		ToneStimulus = st_Tone,
		PURE_TONE = st_Tone,
		Warbletone = st_Warble,
		WarbleTone = st_Warble,
		NBN = st_NBN,
		NBN_Masking = st_NBN,
		NarrowBandNoise = st_NBN,
		NbNoise = st_NBN,
		NBN_Stimulus = st_NBN_Stimulus,
		SpeechNoise = st_SN,
		WhiteNoise = st_WN,
		WbNoise = st_WN,
		PsmNoise = st_PN,
		Mic = st_MIC,
		Microphone = st_MIC,
		SpeechFromMicrophone = st_MIC,
		None = st_NoSignal,
		Empty = st_NoSignal,
		NoSignal = st_NoSignal,
		Silence = st_NoSignal,
		SWITCH_OFF = st_NoSignal,
		WAV_File = st_FileStream_Stimulus,
		SpeechStimulus = st_FileStream_Stimulus,
		CD_Reader = st_CdStream_Stimulus,
		AudioCD = st_CdStream_Stimulus,
		LineIn = st_AUX,
		InputStimulus = st_AUX,
		TEN = st_TEN,
		ISTS = st_ISTS,
		BBNoiseStimulus = 4096,
		Contralateral = 4097,
		Crosschanneltone = 4098,
		DISCOMFORT = 4099,
		EnvironmentStimulus = 4100,
		Ext_WAVFile_1 = 4101,
		Ext_WAVFile_2 = 4102,
		InputNoise = 4103,
		InputUsb1Stimulus = 4104,
		InputUsb2Stimulus = 4105,
		InputUsb3Stimulus = 4106,
		InputUsb4Stimulus = 4107,
		Ipsilateral = 4108,
		LongWillowTone = 4109,
		MasterHearingAid = 4110,
		MusicStimulus = 4111,
		NORMAL_RECEIVER_CONFIGURATION = 4112,
		Noise = 4113,
		OPEN_SET_PHONEMIC_BALANCE = 4114,
		PichelPa2 = 4115,
		PichelPa2Tr = 4116,
		PichelPa2TrCh1 = 4117,
		PichelPa2TrCh2 = 4118,
		PlayBack = 4119,
		PsdStimulus = 4120,
		SPEECH_DISCOMFORT_MASKED = 4121,
		SourceA_2522Hz = 4122,
		SpeechFromSourceA = 4123,
		SpeechFromSourceB = 4124,
		SpeechFromSourceC = 4125,
		SpeechStimuliGenerator = 4126,
		SweepStimulus = 4127,
		WORD_RECOGNITION = 4128,
		WillowTone = 4129,
		TLineIn = 4130,
		TMicrophone = 4131,
		TWAV = 4132,
		TWavLoudnessScaling = 4133,
		TWavLoudnessScalingLoudness = 4134,
		TWavLoudnessScalingLoudnessDiscomfort = 4135,
		TWhiteNoise = 4136,
		TuserFile = 4137,
		TuserMp3 = 4138,
		// names 408 LoudnessScaling.DataUtil uses (codes from 8192 up: the loudness scaling outputs and signals)
		Pure1996 = 8192,
		Noise_BB = 8193,
		Noise_NB1 = 8194,
		Noise_NB2 = 8195,
		Noise_NB3 = 8196,
		HistandardISOSpeech = 8197,
		HistandardMCLDSpeech = 8198,
		WorldStandardSpeech = 8199,
		WorldStandardMCLDSpeech = 8200,
		Puretone_1000S = 8201,
		Puretone_1000SC = 8202,
		Puretone_2900S = 8203,
		Puretone_2900SC = 8204,
		Puretone_3000S = 8205,
		Puretone_3000SC = 8206,
		Puretone_4000S = 8207,
		SingleInterval_125 = 8208,
		SingleInterval_250 = 8209,
		SingleInterval_500 = 8210,
		SingleInterval_750 = 8211,
		SingleInterval_1000 = 8212,
		SingleInterval_1500 = 8213,
		SingleInterval_2000 = 8214,
		SingleInterval_3000 = 8215,
		SingleInterval_4000 = 8216,
		SingleInterval_6000 = 8217,
		SingleInterval_8000 = 8218,
		Spondee = 8219,
		ActiveMotorsMCLDSpeech = 8220,
		ActiveMotorsISO7029Speech = 8221,
		ActiveMotorsNoise = 8222,
		EvemoDifferenceSpeech = 8223,
		PatCanalMCL = 8224,
		// names 416 Data.Configuration uses (codes from 12288 up)
		SpeechMic = st_MIC,
		StenPulsed = 12288,
		StenCont = 12289,
		// names 417 (demo and manual devices) uses: either CD track is the CD stream, a pulsed tone the tone
		CdTrack1 = st_CdStream_Stimulus,
		CdTrack2 = st_CdStream_Stimulus,
		Pulsed = st_Tone,
		SteadyState = st_Tone,
		// names 235's MeasurementSettingsUnitTestFactory uses (the masking noise as 509's; SAM from 12288 up)
		stMask = st_NBN,
		stNone = st_NoSignal,
		stSAM = 12294,
		// names the audiometry action deserializer (137) uses
		Narrowband = st_NBN,
		SpeechIntelligibility = 16384,
		SpeechMessage = 16385,
		SpeechLTASpectrum = 16386,
		UtSignalLTASpeechMasker = 16387,
		UtSignalLTASS30Masker = 16388,
		SpeechNoiseNoMasking = 16389,
		UtCrtListIntelSpeechNoise = 16390,
		ClarusText = 16391,
		ToneNoDelay = 16392,
		// names the audiometry data stores (288-296, 533-535) use
		VariSpeechNoise = 16393,
		VariSpeechNoiseHL = 16394,
		VariSpeechNoiseSPL = 16395,
		VariSpeechNoiseOff = 16396,
		RandomNoise = 16397,
		Speech = 16398,
		SIGNAL_CONTINUOUS = 16399,
		SIGNAL_CONTINUOUS_L = 16400,
		SIGNAL_CONTINUOUS_R = 16401,
		SIGNAL_CONTINUOUS_LR_SAME = 16402,
		SIGNAL_CONTINUOUS_INTERAURAL_PHASE_DIFFERENCE = 16403,
		SIGNAL_SHORT_CONTINUOUS = 16404,
		SIGNAL_ECHO_BURST_HIGH_LEVEL = 16405,
		SIGNAL_ECHO_BURST_LOW_LEVEL = 16406,
		SIGNAL_ECHO_BURST_MIDDLE_LEVEL = 16407,
		SIGNAL_PULSATING_TONE = 16408,
		SIGNAL_PULSING = 16409,
		SIGNAL_PURETONE = st_Tone,
		SIGNAL_SHORT = 16411,
		SIGNAL_BURST = 16412,
		SIGNAL_LONG = 16413,
		SIGNAL_LONG_PERIODIC = 16414,
		SIGNAL_SUBJECTIVE = 16415,
        // names of the version 424 uses
        npt = 12295, rec_L_R = 12296, soundFile = 12297, streaming_Left = 12298, streaming_Mix = 12299, streaming_Right = 12300,
        // Names 423 uses (other version)
        ContinuouslyFrequencyScanning = 16416, InVivo = 16417, LD_Noise = 16418, Nb = 16419, Off = 16420, PTone = 16421, Wobble = 16422, cdMono = 16423, fileMono = 16424, fileMonoFilt = 16425, fileStereo = 16426, fileStereoFilt = 16427, lineMono = 16428, liveMono = 16429,
		// Names the audiometer driver (413) uses
		PureTone = st_Tone,
		NarrowbandNoise = st_NBN,
		NarrowbandNoiseStimulus = st_NBN_Stimulus,
		OperatorMicrophone = st_MIC,
		Cd = st_CdStream_Stimulus,
		WavAudio = st_FileStream_Stimulus,
		WavNoAdaptiveEqAudio = st_FileStream_NoEq,
		ttISTS = st_ISTS,
		ttTEN_emIn = st_TEN,
		File = 20480,
		SpeechIn = 20481,
		SensaBW = 20482,
		WavNoAdaptiveEqFreeSoundFieldAudio = 20483,
		WavNoAdaptiveEqOneMeterAudio = 20484,
		ttNoise_FF_On = 20485,
		ttNoise_IP_On = 20486,
		tt_FreshenEnv = 20487,
		Fresh = tt_FreshenEnv,
		// Names the Itera/Xeta driver (418) uses
		PT = st_Tone,
		WB = st_Warble,
		WN = st_WN,
		MIC = st_MIC,
		CD = st_CdStream_Stimulus,
		NotSelected = st_NoSignal,
		FT = 20488,
		// Names the audio device (421) uses
		DemoMultiToneSweep = 20489,
        // names the vsm state store (509) uses (area vsm): the masking noise
        Masking = st_NBN,
        // Names 432's panel signal texts and calibration use (other version): microphone input, the noises, the user signals, the NBN stimulus, ISTS, TEN, the wave file and speech-shaped noise as stored; the modulated and low-pass signals have no counterpart
        InputCalibration = st_MIC, Nbn = st_NBN, Pn = st_PN, Spn = st_SN, User1 = st_User1, User2 = st_User2, User3 = st_User3, Wn = st_WN, NbStim = st_NBN_Stimulus, IsTs = st_ISTS, Ten = st_TEN, WaveForm = st_FileStream_Stimulus, NoiseSpeechShape = st_SN, FreqModPea = 28672, AmRemote = 28673, AmFile = 28674, FreqModFile = 28675, LowPassNoise = 28676,
        // Names 433's tinnitus view and graph extensions use (other version): no counterpart
        stSpeech = 22683, LOCAL_LATERALIZATION = 22684,
        // The channel-1 signal types 432's input condition command gives (other version): tone, speech file, CD, line in
        tstNonLinguistic = st_Tone, tstLiveVoice = st_FileStream_Stimulus, tstLiveVoiceCD = st_CdStream_Stimulus, tstTalker = st_AUX,
        // The fresh noise 432's tone menu checks the 1 Hz resolution against (other version): the fresh noise 413 streams
        FreshNoise = tt_FreshenEnv,
        // Names the remote audiometer (402) uses: the streamed (file) source and the line-in source
        CB_STR = st_FileStream_Stimulus, CB_PLAY = st_AUX,
        // Names the remote audiometer (402) uses: the continuous tone, the sweep; the AR tag has no counterpart
        CW = st_Tone, Sweep = SweepStimulus, ARTag = 22760,
        // Names the audiometry external reporting (287) uses (other version): the warble tones, the lowpass
        // speech noise; the filtered noises, filtered speech and wideband noise bursts have no counterpart
        Warble2nd = st_Warble, Warble3rd = st_Warble, LowpassFilteredSpeechNoise = st_SN, FiltNoise90dbd = 45056,
        Filtnoise14ndbd = 45057, FiltSpeech = 45058, WidebandNoise1ms = 45059, WidebandNoiseparallel = 45060, WidebandNoiseserial = 45061, WidebandNoiseAlternating = 45062,
        // Names the audiometry external reporting (287) uses (other version): speech from the CD stream, live voice (microphone),
        // unspecified; the random/open speech sets and the loudspeaker signals have no counterpart
        DigitalAudioPlayback = st_CdStream_Stimulus, Live = st_MIC, Unspecified = st_Unknown, SphRnd = 45063, SphOpn = 45064, Loudspk = 45065, PcLoudspk = 45066
    }

	public enum TSpeechThresholdType
	{
		th_Unknown		= 0,
		th_NotUsed		= 1,
		th_SRT			= 2,
		th_SDT			= 3,
		th_SAT			= 4,
		th_User1		= 21,
		th_User2		= 22,
		th_User3		= 23,
		// names Aud200 uses for the members above
		SRT = th_SRT,
		SpeechDetectionThreshold = th_SDT,
		PlateauAvg = th_NotUsed,
		Invalid = th_Unknown,
		// names Aurical_Aud100_8 uses
		SRT_ITM_QSIN = th_SRT,
		FIDID_DIOTICCORD = th_SDT,
		SRT_DIOTICCORD = th_NotUsed,
		// names the Aud plug-in (427 and the aud folders) uses
		DirectSrt = 4096,
		IndirectSrt = 4097,
		ThresholdManual = 4098,
		// names 416 Data.Configuration uses (codes from 12288 up)
		SpeechThresholdTypeBinaural = 12288,
		SpeechThresholdTypeSingleLeft = 12289,
		SpeechThresholdTypeBinauralSNR = 12290,
        // Names 423 uses (other version)
        ASHA = 12291, Mcl = 12292, SpeechAudiometery = 12293, SpeechThresUnknown = 12294
    }

	public enum TAUXParm
	{
		ta_Unknown			= 0,
		ta_NoAUXParm		= 1,
		ta_MonoSyllabicWords = 2,
		ta_MultiSyllabicWords = 3,
		ta_DichoticWords	= 4,
		ta_Freiburger		= 5,
		ta_Reim				= 6,
		ta_Numerals			= 7,
		ta_SpondaicWords	= 8,
		ta_ConversationalSpeech = 9,
		ta_PhoneticallyBalanced = 10,
		ta_SentenceMaterial = 11,
		ta_BodyParts		= 12,
		ta_User1			= 21,
		ta_User2			= 22,
		ta_User3			= 23,
		// names Aud200 uses for the members above
		Unknown = ta_Unknown,
		NotUsed = ta_NoAUXParm,
		// names the Aud plug-in (427 and the aud folders) uses
		AUX_MONOSYLLABIC = ta_MonoSyllabicWords,
		AUX_MULTISYLLABIC = ta_MultiSyllabicWords,
		AUX_DICHOTIC = ta_DichoticWords,
		AUX_FREIBUERGER = ta_Freiburger,
		AUX_REIM = ta_Reim,
		AUX_NUMERALS = ta_Numerals,
		AUX_SPONDAIC = ta_SpondaicWords,
		AUX_CONVERSATIONALSPEECH = ta_ConversationalSpeech,
		AUX_PHONETICALLYBALANCED = ta_PhoneticallyBalanced,
		AUX_SENTENCEMATERIAL = ta_SentenceMaterial,
		AUX_BODYPARTS = ta_BodyParts,
		None = ta_NoAUXParm,
		NoiseAndTalkOver = 4096,
		UserDefined = 4097,
		// names 414 Data.Configuration uses (codes from 12288 up)
		PERCENT_75 = 12288,
        // names of the version 424 uses
        aux_Speech = 12289
    };

	public enum SpeechMeasurementType
	{
		SpeechDetectionThreshold		= 0,
		SpeechRecognisionThreshold		= 1,
		MostComfortableLevel			= 2,
		UncomfortableLevel				= 3,
		WordRecognitionScore			= 4,
		GenericSpeechMeasurement		= 5,
		Unspecified						= 6,
		// names Aud200 uses for the members above
		High50 = Unspecified,
		SIS = SpeechDetectionThreshold,
		SRT = SpeechRecognisionThreshold,
		SpeechReceptionThreshold = SpeechRecognisionThreshold,
		smtSRT = SpeechRecognisionThreshold,
		MCL = MostComfortableLevel,
		smtMCL = MostComfortableLevel,
		UCL = UncomfortableLevel,
		smtUCL = UncomfortableLevel,
		Speech = WordRecognitionScore,
		DiscriminationLoss = WordRecognitionScore,
		smtDL = WordRecognitionScore,
		Above50 = GenericSpeechMeasurement,
		// names the Aud plug-in (427 and the aud folders) uses
		Srt = SpeechRecognisionThreshold,
		Mcl = MostComfortableLevel,
		Ucl = UncomfortableLevel,
		WRS = WordRecognitionScore,
		Undefined = Unspecified,
		SrtPhonemic = 4096,
		SpeechInNoise = 4097,
		Identification = 4098,
		Repetition = 4099,
		SNR = 4100,
		MLD = 4101,
		MCLRefProc = 4102,
		EmptyCredit = 4103,
		ReversedMD = 4104,
		// names 416 Data.Configuration uses (the word test is the word recognition score; the others from 12288 up)
		Word = WordRecognitionScore,
		UluPhrase = 12289,
		UluSentence = 12290,
		UluSentenceInNoise = 12291,
		DoubleStairsWords = 12292,
		DoubleStairsSentences = 12293,
		DoubleStairsAuditoryVisual = 12294,
		SingleStairsWords = 12295,
		SingleStairsSentences = 12296,
		// names 414 Data.Configuration uses: speech perception in noise
		SPIN = SpeechInNoise,
		// names 417 (demo and manual devices) uses (codes from 12288 up; the PB-50 word list is the word recognition score)
		ManualMeasurement = 12298,
		PhoneticallyBalanced50WordList = WordRecognitionScore,
		// names the audiometry data stores (288-296, 533-535) use
		TSpeechSDT = SpeechDetectionThreshold,
		TSpeechSRT = SpeechRecognisionThreshold,
		TSpeechMCL = MostComfortableLevel,
		TSpeechUCL = UncomfortableLevel,
		TSpeechDiscriminationInNoise = WordRecognitionScore,
		TSpeechMeasurementTypeRESERVED2 = 16385,
        // Names 423 uses (other version)
        AdaptiveSitology = 16386, CustomSpeechAudiometry = 16387, HINT_25ipWWW = 16388, Live = 16389, None = 16390, OnlineSpeechList = 16391, Recording = 16392, S2_13Percent = 16393, S3_23Percent = 16394, S4_36Percent = 16395, SRT2 = 16396, Sisi = 16397, SpeechAudiometry = 16398, SpeechInNoise_SRT = 16399, SrtNoise = 16400, Standard = 16401, UC = 16402,
        // Name the logic's test support (095) uses (connected speech test)
        CST = 16403,
		// Names the audiometer driver (413) uses
		FreeField = 20480,
        // Names 423 uses (other version)
        CI22 = 20481, CNC = 20482, LDL = 20483, Noisy = 20484, Quiet = 20485,
        // Names the speech symbol provider (059) uses (codes from 22528 up)
        WeightedSpeechTest = 22528, WeightedMidTone = 22529, SpeechReception80 = 22530, OptionalText = 22531,
        // Name 433's score list uses (its list header also shows the score percentage)
        AutoMock = 28672,
        // Names 433's speech panels, graphs and tables use (other version): the simple SDT/SRT/WRS/MCL/UCL tests, the score test (word recognition), the SNR loss; the material cycles and the other tests have no counterpart
        SDT = SpeechDetectionThreshold, Sdt = SpeechDetectionThreshold, sdt = SpeechDetectionThreshold, SpeechDetectionSimple = SpeechDetectionThreshold,
        srt = SpeechRecognisionThreshold, SpeechRecognitionSimple = SpeechRecognisionThreshold,
        mcl = MostComfortableLevel, MostComfortableListening = MostComfortableLevel, ucl = UncomfortableLevel, UncomfortableListening = UncomfortableLevel,
        Wrs = WordRecognitionScore, wrsSrs = WordRecognitionScore, WordRecognitionScoreInSpeechShape = WordRecognitionScore, Score = WordRecognitionScore, SpeechDiscTest = WordRecognitionScore,
        SnrLoss = SNR, SISI = Sisi, MLD_experimental = MLD,
        SpeechRecognitionScoreTest = 22646, Barra = 22647, DLI_experimental = 22648, Dix4_60Full = 22649, Dix4_60Half = 22650, Oticon = 22651, Sis = 22652,
        SpeechPresentationLevelDependentScore = 22653, SpeechPresentationLevelIndependentScore = 22654, WordRecognitionPhones1 = 22655, WordRecognitionPhones2 = 22656, WrsIne = 22657, Wtn = 22658,
        // The PB (phonetically balanced) word list score 432's speech process sets its level for
        PBList = WordRecognitionScore,
        // Names the remote audiometer (402) uses; the speech bars have no counterpart
        WordRecognition = WordRecognitionScore, Unknown = Unspecified, SpeechBarA = 22760, SpeechBarB = 22761,
        // Names 431's speech report uses (other version): discomfort is the uncomfortable level; lip-reading and
        // masker tests have no counterpart
        Discomfort = UncomfortableLevel, LipRead = 30976, Maskers = 30977,
        // Names the audiometry external reporting (287) uses (other version): the word recognition score (form 203); the
        // loudness-matched MCL and TUST have no counterpart
        WrsForm203 = WordRecognitionScore, Lmcl = 45056, Tust = 45057
    }

	public enum TPointStatus
	{
		ps_Unknown			= 0,
		ps_NoStatus			= 1,
		ps_AlwaysResponse	= 2,
		ps_NoResponse		= 3,
		ps_NotMeasureable	= 4,
		ps_DidNotTest		= 5,
		ps_CouldNotTest		= 6,
		ps_User1			= 21,
		ps_User2			= 22,
		ps_User3			= 23,
		// names Aud200 uses for the members above
		psNormal = ps_Unknown,
		// names the Aud plug-in (427 and the aud folders) uses
		psUnknown = ps_Unknown,
		psNone = ps_NoStatus,
		psNoResponse = ps_NoResponse,
		psNoResponseBC = 4096,
		psNoResponsePrimary = 4097,
		psDefinedPrimary = 4098,
		psDefinedPrimaryBC = 4099,
		psDefinedPrimarySecondary = 4100,
		// names 417 (demo and manual devices) uses (codes from 12288 up)
		Normal = ps_Unknown,
		Subthreshold = 12288,
		// names the audiometry data stores (288-296, 533-535) use
		NotHeard = ps_NoResponse,
		nrcNoResponse = ps_NoResponse,
		nrcProblem = ps_CouldNotTest,
		ResponseTooLoud = 16384,
		nrcTooUncomfortable = ResponseTooLoud,
		HighPowerLimitReached = 16385,
		UnmaskableNoResponse = 16386,
		Invalid = 16387,
		// names the audiometry data stores (288-296, 533-535) use
		NoResponse = ps_NoResponse,
		Unknown = ps_Unknown,
		Sarting = 16388,
        // Names 423 uses (other version)
        AtClipping = 16389, AtHearingDevice = 16390, AtInputLimiting = 16391, AtMaskingDjusted = 16392, AtMeasured = 16393, AtOutputLimiting = 16394, Cant = 16395, ClearHughsonWestlakeTestData = 16396, ClearOperationalData = 16397, DataStored = 16398, DeletePlotData = 16399, DeleteStimulus = 16400, Dont = 16401, Heard = 16402, IgnorePresentation = 16403, IgnorePressed = 16404, IncLevelTooHigh = 16405, MaskedNotAllowed = 16406, Measured = 16407, None = 16408, Nr = 16409, PresentHighOk = 16412, PresentMediumPoor = 16413, PresentedNoResponse = 16414, PresentedResponse = 16415, Tested = 16416, UpperExceedingLimit = 16417,
        // The statuses PtaCalculation counts are those a stored tone point carries: a threshold (Normal) and no response
        PT_PT = ps_Unknown, PT_NO_RESPONSE = ps_NoResponse,
		// Names the audiometer driver (413) uses
		Presenting = 20480,
		// Names the Itera/Xeta driver (418) uses
		AlwaysResponse = ps_AlwaysResponse,
		Unoptainable = ps_NotMeasureable,
		// names the vsm state store (509) uses (area vsm; codes from 24576 up)
		OK = ps_Unknown,
		NoMeasurement = ps_DidNotTest,
		Overflow = ps_NotMeasureable,
		NoChange = 24576,
		ShortFilled = 24577,
        // Names 423 uses (other version)
        PresentButAbsent = 20481,
        // Names 410 uses (other version): no point to store is the point with no status
        EmptyPoint = ps_NoStatus,
        // Names the symbol providers (059) use (codes from 22528 up)
        OnLimit = 22528, ManualResponse = 22529, NotCalculated = 22530, bSISI = 22531, NotClearableSpeech = 22532, DoERA2Suspected = 22533,
        // Names the unusable-area overlay (428) uses
        NoResponsePoint = ps_NoResponse, UnmeasuredPoint = ps_DidNotTest, UnreachablePoint = ps_NotMeasureable, EquipmentMalfunctionPoint = ps_CouldNotTest, FlaggedPoint = 22534, UndefinedPoint = ps_Unknown,
        // Names 430's tone and MLD views use (other version): did not / could not test and the response at the limit as stored; the secondary-copy mark and the MLD active point have no counterpart
        DidNotTest = ps_DidNotTest, CouldNotTest = ps_CouldNotTest, ResponseAtLimit = OnLimit, SpecOrient2 = 28673, active_point = 28674,
        // Names 433's speech and pediatric views use (other version): did/could not test, no response (also "not reached" and the inserted no-response point), the response at the limit, the normal point; the adaptive-run outcomes have no counterpart
        DNT = ps_DidNotTest, Dnt = ps_DidNotTest, CNT = ps_CouldNotTest, Cnt = ps_CouldNotTest, NR = ps_NoResponse, Nreached = ps_NoResponse, NoResponseDone = ps_NoResponse, Limit = OnLimit, ValidResponse = ps_Unknown,
        psOutsideRange = 22659, psInsufficientResponses = 22660, psNotComplete = 22661,
        // Names 430's DLI and MLD store buttons give the stored point (a normal point)
        Valid = ps_Unknown, TMPointStatusNormal = ps_Unknown,
        // Names 431's speech report uses (other version): could not test (CNT), did not test (DNT), no response (NR)
        RETRYMEAS = ps_CouldNotTest, DIFFSIGN = ps_DidNotTest, NOTTESTABLE = ps_NoResponse,
        // Names the audiometry external reporting (287) uses (other version): the normal point, the uncomfortable (too loud)
        // point; the others have no counterpart
        Ok = ps_Unknown, Dep = ResponseTooLoud, TiMasked = 45056, Catch = 45057, Nots = 45058, Unspecified = 45059, Skipped = 45060, SkippedNe = 45061, SkippedDep = 45062
    };

	
	public enum TSignalOutput
	{
		so_Unknown					= 0,
		so_NoSignalOutput			= 1,
		so_ACL						= 2,
		so_ACR						= 3,
		so_ACBin					= 4,
		so_BCL						= 5,
		so_BCR						= 6,
		so_BCBin					= 7,
		so_FFL						= 8,
		so_FFR						= 9,
		so_FFBin					= 10,
		so_IPL						= 11,
		so_IPR						= 12,
		so_IPBin					= 13,
		so_User1					= 21,
		so_User2					= 22,
		so_User3					= 23,
		/// <summary>
		/// The codes from 1024 up name a second air transducer and outputs without a side. Code
		/// that switches only on the sides from 2 to 13 will not handle them.
		/// </summary>
		so_AC2L						= 1024,
		so_AC2R						= 1025,
		so_AC2Bin					= 1026,
		so_IP						= 1027,
		so_AC						= 1028,
		so_AC2						= 1029,
		so_BC						= 1030,
		so_FF						= 1031,
		// names Aud200 uses for the members above
		Unknown = so_Unknown,
		Carry = so_NoSignalOutput,
		soDA21 = so_NoSignalOutput,
		FreeField = so_FF,
		Undefined = so_Unknown,
		SpeakerLeft = so_FFL,
		// names Aurical_Aud100_8 uses
		Unspecified = so_Unknown,
		NoOutput = so_NoSignalOutput,
		OUT_NOTAPPL = so_NoSignalOutput,
		Left = so_ACL,
		Right = so_ACR,
		OUT_LEFT = so_ACL,
		OUT_RIGHT = so_ACR,
		OUT_BOTH = so_ACBin,
		LeftIPSI = so_IPL,
		RightIPSI = so_IPR,
		LeftCONTRA = so_BCL,
		RightCONTRA = so_BCR,
		LeftFREE_FIELD = so_FFL,
		RightFREE_FIELD = so_FFR,
		// names the Aud plug-in (427 and the aud folders) uses
		PhoneLeft = so_ACL,
		LeftPhone = so_ACL,
		AC_L = so_ACL,
		HeadphonesLeft = so_ACL,
		PhoneRight = so_ACR,
		RightPhone = so_ACR,
		AC_R = so_ACR,
		HeadphonesRight = so_ACR,
		PhoneBinaural = so_ACBin,
		Both = so_ACBin,
		AC_B = so_ACBin,
		PhoneLeftToPhoneRight = so_ACBin,
		BcLeft = so_BCL,
		BoneLeft = so_BCL,
		BCL = so_BCL,
		BcRight = so_BCR,
		BoneRight = so_BCR,
		BcBinaural = so_BCBin,
		BoneBoth = so_BCBin,
		BoneLeftToBoneRight = so_BCBin,
		SfLeft = so_FFL,
		Soundfield = so_FFL,
		Speaker1Left = so_FFL,
		SfRight = so_FFR,
		SoundfieldRight2 = so_FFR,
		Speaker1Right = so_FFR,
		Binaural = so_FFBin,
		SoundfieldLeftToSoundfieldRight2 = so_FFBin,
		InsertLeft = so_IPL,
		LeftInsert = so_IPL,
		IP_L = so_IPL,
		InsertRight = so_IPR,
		RightInsert = so_IPR,
		IP_R = so_IPR,
		InsertBinaural = so_IPBin,
		InsertBoth = so_IPBin,
		IP_B = so_IPBin,
		Hf_Left = so_AC2L,
		LeftHigherFrequencyPhone = so_AC2L,
		Hf_Right = so_AC2R,
		RightHigherFrequencyPhone = so_AC2R,
		Hf_Binaural = so_AC2Bin,
		PhoneHLeftToHPhoneRight = so_AC2Bin,
		InsertEarbud = so_IP,
		AcEarbud = so_AC,
		Hf_Earbud = so_AC2,
		BOA = so_BC,
		Bone = so_BC,
		BoneConductor = so_BC,
		Socket1 = so_FF,
		NoSignalOutput = so_NoSignalOutput,
		None = so_NoSignalOutput,
		OFF = so_NoSignalOutput,
		Empty = so_Unknown,
		User1 = so_User1,
		User2 = so_User2,
		User3 = so_User3,
		AC_CLP_L = 4096,
		AC_CLP_R = 4097,
		AC_CLP_B = 4098,
		PhLeftToInsertLeft = 4099,
		BoneSumOnTogether = 4100,
		BoneBothInSeries = 4101,
		NBN_Masking = 4102,
		LowNoiseNoise = 4103,
		HighNoiseNoise = 4104,
		ABR_Ears_interchange = 4105,
		SumOutputSources = 4106,
		ExtLeft = 4107,
		ExtRight = 4108,
		ExtBoth = 4109,
		ExtInsertLeft = 4110,
		ExtInsertRight = 4111,
		ExtInsertBoth = 4112,
		DIR = 4113,
		MNR = 4114,
		TDH_OUTPUT = 4115,
		ACIndustrial = 4116,
		ACIndustrial_Left = 4117,
		ACIndustrial_Right = 4118,
		TDF = 4119,
		TDF22 = 4120,
		TDF22_Left = 4121,
		TDF22_Right = 4122,
		TDF_Left = 4123,
		TDF_Right = 4124,
		TDH = 4125,
		TDH49 = 4126,
		TDH49_Left = 4127,
		TDH49_Right = 4128,
		TDH_Left = 4129,
		TDH_Right = 4130,
		// names 408 LoudnessScaling.DataUtil uses (codes from 8192 up: the loudness scaling outputs and signals)
		LeftPhone2 = so_AC2L,
		RightPhone2 = so_AC2R,
		BinauralPhone2 = so_AC2Bin,
		BinauralTotal = 8192,
		BinauralPhone2Total = 8193,
		LeftMasked = 8194,
		RightMasked = 8195,
		BinauralMasked = 8196,
		BinauralMaskedTotal = 8197,
		LeftAlternate = 8198,
		RightAlternate = 8199,
		BinauralAlternate = 8200,
		BinauralAlternateTotal = 8201,
		LeftActive = 8202,
		RightActive = 8203,
		BinauralActive = 8204,
		BinauralActiveTotal = 8205,
		Past = 8206,
		TIP_Empty = 8207,
		TIP_None = 8208,
		TIP_Phone = 8209,
		TIP_HFphone = 8210,
		TIP_HDA13 = 8211,
		TIP_HDA13_HFphone = 8212,
		TIP_HDA13_HDA13 = 8213,
		TIP_HDA13_HFphone_HDA13_HFphone = 8214,
		TIP_Phone_HFphone = 8215,
		TIP_HFphone_Phone = 8216,
		TIP_None_None = 8217,
		TIP_None_TwoMonosWithTwoPhones = 8218,
		TIP_ActiveMotorsPatCanalMode = 8219,
		TIP_Splitter = 8220,
		TIP_SplitterWithPhone = 8221,
		TIP_SplitterWithPhoneWithPhone = 8222,
		TIP_ActiveMotorsPatCanalMode2 = 8223,
		TIP_BP10_PH10 = 8224,
		TIP_BP10_PH10_Phone = 8225,
		TIP_Phone_BP10_PH10 = 8226,
		TIP_BP10_PH10_HFphone = 8227,
		// names 416 Data.Configuration uses (codes from 12288 up)
		Telephone = 12288,
		InsertEar = 12289,
		// names 422 ToneMeasurements uses
		TDH50PhonesLeftEar = so_ACL,
		TDH50PhonesRightEar = so_ACR,
		S1 = 12290,
		S2 = 12291,
		FreefieldLeft = so_FFL,
		FreefieldRight = so_FFR,
		BC300LeftMastoid = so_BCL,
		BC300RightMastoid = so_BCR,
		// names 417 (demo and manual devices) uses (codes from 12288 up)
		Headphones = so_AC,
		TDH39Headphones = so_AC,
		// names 235's MeasurementSettingsUnitTestFactory uses (codes from 12288 up)
		soLeft = so_ACL,
		soLouder = 12292,
		// names the audiometry action deserializer (137) uses
		ACCondA = so_ACR,
		ACCondB = so_ACL,
		AirConducted = so_ACBin,
		BcCondA = so_BCR,
		BcCondB = so_BCL,
		BoneConducted = so_BCBin,
		IntConvA = so_FFR,
		IntConvB = so_FFL,
		InternalConvertor = so_FFBin,
		IPodAirCondA = 16384,
		IPodAirCondB = 16385,
		IPodAirConducted = 16386,
		VonBekesyCondA = 16387,
		AuriFone = 16388,
		SpeakerPixel = 16389,
		auriFone1ChIpodAC = 16390,
		auriFone2ChIpodAC = 16391,
		auriFoneNOAHMobile = 16392,
		auriFoneNOAHFit = 16393,
		// names the audiometry data stores (288-296, 533-535) use
		soLeftAid = 16394,
        // names of the version 424 uses; its earphone, bone and speaker outputs are the sides above
        sgnout_BC = so_BCBin, sgnout_BinauralEarphone = so_ACBin, sgnout_BinauralHP = 12295, sgnout_BinauralMSpkr = 12296, sgnout_BinauralSpeaker = so_FFBin, sgnout_LeftBC = so_BCL, sgnout_LeftEarphone = so_ACL, sgnout_LeftHP = 12300, sgnout_LeftMSpkr = 12301, sgnout_LeftSpeaker = so_FFL, sgnout_RightBC = so_BCR, sgnout_RightEarphone = so_ACR, sgnout_RightHP = 12305, sgnout_RightMSpkr = 12306, sgnout_RightSpeaker = so_FFR, sgnout_Unknown = so_Unknown, soBoneHighHead = 12309, soHeadphone = 12310, soHighHeadphone1 = 12311, soHighHeadphone2 = 12312, soHighHeadphone4 = 12313, soInsert = 12314,
        // Names 423 uses (other version)
        A02 = 16395, ATE = 16396, AirLeft = 16397, AirRight = 16398, Bone_Left_Mastoid = 16399, Bone_Right_Mastoid = 16400, FieldLeft = 16401, FieldRight = 16402, Hi100_Both = 16403, Insert = 16404, Left_IEC = 16405, Mask_Left = 16406, Mask_Right = 16407, OneToOne = 16408, Rit = 16409, Surface_Masking = 16410, TDH39 = 16411, TDH49P = 16412, TDH50 = 16413, TDH51 = 16414, TDH58 = 16415, Tdh = TDH, signalOutputTransducer2Speaker = 16417,
		// Names the audiometer driver (413) uses
		NoSignal = so_NoSignalOutput,
		AcCap = 20480,
		AcExtHigh1 = 20481,
		AcExtHigh2 = 20482,
		AcFont = 20483,
		AcHigh = 20484,
		AcNormHum = 20485,
		BcForhead = 20486,
		BcMastoid = 20487,
		BcMatroid = 20488,
		FfBoth = 20489,
		FfFrontal = 20490,
		FfSurround = 20491,
		Ins1 = 20492,
		Ins2 = 20493,
		Ins3 = 20494,
		LeftEar = so_ACL,
		RightEar = so_ACR,
		// Names the Itera/Xeta driver (418) uses
		ACLeft = so_ACL,
		ACRight = so_ACR,
		BCLeft = so_BCL,
		BCRight = so_BCR,
		BinauralAC = so_ACBin,
		BinauralBC = so_BCBin,
		BinauralInsert = so_IPBin,
		BinauralSpeaker = so_FFBin,
		LeftEarInsert = so_IPL,
		RightEarInsert = so_IPR,
		LeftEarSpeaker = so_FFL,
		RightEarSpeaker = so_FFR,
		NotSelected = so_NoSignalOutput,
		// Names the audio device (421) uses
		eBC = 20495,
		eRef33 = 20496,
		eRef34 = 20497,
		eRef35 = 20498,
		eTDH = 20499,
        // names the vsm state store (509) uses (area vsm; codes from 24576 up)
        LeftRight = so_ACBin,
        LeftRightInsert = so_IPBin,
        LeftBone = so_BCL,
        RightBone = so_BCR,
        CenterBone = so_BCBin,
        LeftInsert3A = 24576,
        RightInsert3A = 24577,
        LeftRightInsert3A = 24578,
        // Names 432 uses (other version), no counterpart: the symbol routing of a lone free-field stimulus, the multi-speaker insert, the ABR phone, the calibration outputs of channel 1 and 2
        Phone1 = 28672, InsertMultiSpkr = 28673, APC20 = 28674, Channel1 = 28675, Channel2 = 28676,
        // Names 430's tone views use (other version): the headphone, insert, external and free-field sides as stored; the masking-noise, ABR and speech outputs and the LRA1 external phones have no counterpart
        HeadPhoneLeft = so_ACL, HeadPhoneRight = so_ACR, TDHLeft = so_ACL, TDHRight = so_ACR, InsertLeftLRA1 = so_IPL, InsertRightLRA1 = so_IPR, ExtTDHLeft = ExtLeft, ExtTDHRight = ExtRight, FreeFieldLeft = so_FFL, FreeFieldRight = so_FFR, FreeFieldFront = so_FF, LeftMaskingNoise = 28677, RightMaskingNoise = 28678, ABRLeft = 28679, ABRRight = 28680, ABRLeftMaskingNoise = 28681, ABRRightMaskingNoise = 28682, SpeechMcLeft = 28683, SpeechMcRight = 28684, ExtTDHLeftLRA1 = 28685, ExtTDHRightLRA1 = 28686,
        // Names 433's speech table handler uses (other version): the Ac family is the phones (left 3, right 4, both 5; the Otheraudio member its sideless form); the other transducer families and sideless outputs have no counterpart
        Ac3 = so_ACL, Ac4 = so_ACR, Ac5 = so_ACBin, OtheraudioAc3 = so_AC,
        Ac3bc = 22662, Ac4bc = 22663, Bingabg6bc = 22664, OtheraudioAc5 = 22665, Abg1 = 22666, Abg2 = 22667, Abg3 = 22668, OtheraudioAcbonecontour7 = 22669,
        Aar1 = 22670, Aar2 = 22671, Aar3 = 22672, OtheraudioAR1 = 22673, Spl1 = 22674, Spl2 = 22675, Spl3 = 22676, OtheraudioSPL3343 = 22677,
        Spr1 = 22678, Dfpl = 22679, Dfpl_Row_Base = 22680, Aa = 22681, Ffl = 22682,
        // Names 432's tone and speech processes use (other version): the threshold outputs of each side as its
        // PTA reads them (OD with the left ear, OS with the right), the sideless receiver/bone/loudspeaker, no output;
        // the external and PIMO receivers and the two/three loudspeaker set-ups have no counterpart
        THR_OD = so_ACL, THR_LEFT_EAR = so_ACL, THR_OS = so_ACR, THR_RIGHT_EAR = so_ACR, BCR = so_BCR,
        Receiver = so_AC, Bone_21 = so_BC, Loudspeaker = so_FF, off = so_NoSignalOutput,
        External = 30720, PIMOReceiver = 30721, TwoLoudspeakers = 30722, ThreeLoudspeakers = 30723,
        // Name the remote audiometer (402) replaces in poor AuditBase data: no counterpart
        BuiltIn = 22760,
        // Names 431's print objects use (other version): no output; headphone (phone) and bone sides; inserts;
        // the speaker-channel, text-telephone and alternate-mastoid outputs have no counterpart
        SoNone = so_NoSignalOutput, SoOff = so_NoSignalOutput, meNull = so_NoSignalOutput, SoHpLeft = so_ACL, SoHpRight = so_ACR,
        soRight = so_ACR, soPhoneL = so_ACL, soPhoneR = so_ACR, SoBCAltL = so_BCL, SoBCAltR = so_BCR, SoBc = so_BC, Inserts = so_IP,
        soTextTelephone = 30976, SoBCAltMastoid = 30977, BoneInS3 = 30978, DigitalInputInS3 = 30979, MaskingInS2 = 30980, MaskingInS3 = 30981, Masking = 30982,
        // Names the audiometry external reporting (287) uses (other version): phone, insert, bone and free-field sides,
        // mono = both ears, midline = the front speaker; the unmasked and multi-channel outputs have no counterpart
        SignalOutNone = so_NoSignalOutput, SignalOutRightEarphone = so_ACR, SignalOutLeftEarphone = so_ACL, SignalOutMonoEarphone = so_ACBin,
        SignalOutRightInsertEarphone = so_IPR, SignalOutLeftInsertEarphone = so_IPL, SignalOutMonoInsertEarphone = so_IPBin,
        SignalOutRightBoneConductor = so_BCR, SignalOutLeftBoneConductor = so_BCL, SignalOutMonoBoneConductor = so_BCBin,
        SignalOutRightFreeField = so_FFR, SignalOutLeftFreeField = so_FFL, SignalOutMidlineFreeField = so_FF,
        SignalOutRightEarphoneUnmasked = 45056, SignalOutLeftEarphoneUnmasked = 45057, SignalOutMonoEarphoneUnmasked = 45058, SignalOutRightInsertEarphoneUnmasked = 45059,
        SignalOutLeftInsertEarphoneUnmasked = 45060, SignalOutMonoInsertEarphoneUnmasked = 45061, SignalOutMonoBoneConductorUnmasked = 45062,
        SignalOutMidlineFreeFieldUnmasked = 45063, SignalOutMultiChannel = 45064
    } ;

	public enum TPresentType
	{
		pt_Unknown			= 0,
		pt_NoPresentType		= 1,
		pt_Continuos			= 2,
		pt_Pulse				= 3,
		pt_ABLB				= 4,
		pt_AM					= 5,
		pt_FM					= 6,
		pt_Impulse			= 7,
		pt_SiSi				= 8,
		pt_User1				= 21,
		pt_User2				= 22,
		pt_User3				= 23,
		// names Aud200 uses for the members above
		Unknown = pt_Unknown,
		Continuous = pt_Continuos,
		Unpulsed = pt_Continuos,
		ptPulsed = pt_Pulse,
		// names Aurical_Aud100_8 uses
		PresentType_None = pt_NoPresentType,
		PresentType_Continuous = pt_Continuos,
		// names the Aud plug-in (427 and the aud folders) uses
		None = pt_NoPresentType,
		WarbleTone = 4096,
		// names 416 Data.Configuration uses (codes from 12288 up)
		Off = pt_NoPresentType,
        // names of the version 424 uses
        pres_Alternating = 12288, pres_Burst = 12289, pres_Continuous = 12290, pres_Manual = 12291, pres_PulseInverted = 12292, pres_Pulsed = 12293,
        // Names 423 uses (other version)
        ContinuousBeat = 12294, ManualPip = 12295, Pulsed = pt_Pulse, Steady = 12297,
		// Names the Itera/Xeta driver (418) uses
		CONT = pt_Continuos,
		PULS = pt_Pulse,
		WARB = WarbleTone,
		Mix = 20480,
        // Names 432's panel texts and calibration use (other version): the continuous and alternating presentations as stored; the others have no counterpart
        Continous = pt_Continuos, Alternating = pres_Alternating, ContinousWidebandMasking = 28672, Pst70 = 28673, Speech = 28674, Weber = 28675, Interrupted = 28676, PedestalCheck = 28677, Sweep = 28678, Modulated = 28679, Both = 28680,
        // Name 433's easy panel uses (other version)
        pulsed = pt_Pulse,
        // Name the remote audiometer (402) uses
        Cont = pt_Continuos
    } ;

	// Inline Transducer types

	[TypeConverter(typeof(TTransType_EnumTypeConverter))]
	public enum TTransType
	{
		tt_Unknown			= 0,
		tt_NoTransType		= 1,
		tt_TDH39				= 2,
		tt_HDA200			= 3,
		tt_EARTONE3A			= 4,
		tt_DT48				= 5,
		tt_TDH49				= 6,
		tt_B71				= 7,
		tt_B72				= 8,
		tt_Beoton 			= 9,
		tt_Holmberg			= 10,
		tt_User1				= 21,
		tt_User2				= 22,
		tt_User3				= 23,
		tt_TDH50				= 1024,
		tt_KOSS_HV_1A		= 1025,
		tt_InsertsER2		= 1026,
		tt_ME70				= 1027,
		tt_InsertFoamTip		= 1028,
		tt_InsertEarMold		= 1029,
		tt_HDA300			= 1030,
		tt_OTOinsert			= 1031,
		tt_NB71				= 1032,
		// names Aud200 uses for the members above
		Unknown = tt_Unknown,
		NotUsed = tt_NoTransType,
		TDH39 = tt_TDH39,
		HaVFR003 = tt_HDA200,
		ER3A = tt_EARTONE3A,
		DT48 = tt_DT48,
		TDH49 = tt_TDH49,
		B71 = tt_B71,
		B72 = tt_B72,
		Bentone = tt_Beoton,
		Holmco = tt_Holmberg,
		User1 = tt_User1,
		User2 = tt_User2,
		User3 = tt_User3,
		rOtoPro = tt_TDH50,
		K_HV1A = tt_KOSS_HV_1A,
		rER2 = tt_InsertsER2,
		rME70 = tt_ME70,
		rInsFoam = tt_InsertFoamTip,
		rInsMold = tt_InsertEarMold,
		rHD300 = tt_HDA300,
		rOtoIns31 = tt_OTOinsert,
		rNB71 = tt_NB71,
		None = tt_NoTransType,
		// names Aurical_Aud100_8 uses
		NotSpecified = tt_NoTransType,
		TR_UNKNOWN = tt_Unknown,
		Headphones = tt_TDH39,
		// names the Aud plug-in (427 and the aud folders) uses
		HDA200 = tt_HDA200,
		HDA300 = tt_HDA300,
		TDH50 = tt_TDH50,
		KOSS = tt_KOSS_HV_1A,
		InsertsER2 = tt_InsertsER2,
		ME70 = tt_ME70,
		InsertFoamTip = tt_InsertFoamTip,
		InsertEarMold = tt_InsertEarMold,
		OTOinsert = tt_OTOinsert,
		NB71 = tt_NB71,
		Beoton = tt_Beoton,
		Holmberg = tt_Holmberg,
		Inserts3A = tt_EARTONE3A,
		NoTransType = tt_NoTransType,
		// probe/output transducer names the REM fitting details (477) use
		otEm3A = 32768,
		otERm3A = 32769,
		otELm3A = 32770,
		otEm3A_wo_oto = 32771,
		otEm3A_GN = 32772,
		otEm3A_WS = 32773,
		otELm3A_WS = 32774,
		otELm3A_GN = 32775,
		otERm3A_GN = 32776,
		otTAB = 32777,
		otWideBand = 32778,
		otKA05 = 32779,
		otKA06 = 32780,
		otKA11 = 32781,
		otEB3A = 32782,
		otEC3A = 32783,
		otEB3AP = 32784,
		otEC3AP = 32785,
		NoTransducer = tt_NoTransType,
		Empty = tt_Unknown,
		AirConduction = 4096,
		Andy = 4097,
		CircumAural = 4098,
		DefaultEarCalibratedPhone = 4099,
		DefaultPhone = 4100,
		EarCalibratedPhone = 4101,
		ForeheadBcl = 4102,
		Hfs = 4103,
		HighFrequencyHeadphone = 4104,
		Insert = 4105,
		InsertAndRotatableMicrophone = 4106,
		InsertEarbud = 4107,
		InsertPhone = 4108,
		Insert_ER3C = 4109,
		MasToidBone = 4110,
		Phone = 4111,
		PhonePlusHF = 4112,
		SupraAural = 4113,
		VibrationBinaural = 4114,
		// names 417 (demo and manual devices) uses (codes from 12288 up)
		EAR3A = tt_EARTONE3A,
		TDH39P = tt_TDH39,
		Normal = tt_Unknown,
		// names 235's MeasurementSettingsUnitTestFactory uses (codes from 12288 up)
		ttHeadphone = tt_TDH39,
		// names the audiometry action deserializer (137) uses
		Hda200 = tt_HDA200,
		BEOTON = tt_Beoton,
		Otoins = tt_OTOinsert,
		UserSelectedTransType1 = tt_User1,
		UserSelectedTransType2 = tt_User2,
		UserSelectedTransType3 = tt_User3,
		UserSelectedTransType10 = 16384,
		UserSelectedTransType12 = 16385,
		UserSelectedTransType13 = 16386,
		Soft20 = 16387,
		K69 = 16388,
		OTODynPlus = 16389,
		ER13 = 16390,
		// names the audiometry data stores (288-296, 533-535) use
		ttRecorded = 16391,
        // Names 423 uses (other version)
        E = 16392, Masking_signal = 16393, Stimulus_signal = 16394, ttAccel = 16395, ttBCLabBox = 16396, ttBoneFi = 16397, ttEar3A = 16398, ttFA23 = 16399, ttHDA300 = tt_HDA300, ttHH2 = 16401, ttHifiMan_HE_400SE_2020 = 16402, ttIP3 = 16403, ttIP30 = 16404, ttKoss75HJCBBA9 = 16405, ttMasker = 16406, ttPlasticTIP = 16407, ttPlasticTIPHeadPhone = 16408, ttRadioEar = 16409, ttSRL = 16410, ttTDH39 = tt_TDH39, ttTDH39P = 16412, ttTester = 16413, ttUnknown = tt_Unknown, ttUser03 = 16415, ttUser06 = 16416, ttVibration = 16417,
		// Names the audiometer driver (413) uses
		UNKNOWN = tt_Unknown,
		ttB71 = tt_B71,
		ttB72 = tt_B72,
		ttBeoton = tt_Beoton,
		ttDT48 = tt_DT48,
		ttHDA200 = tt_HDA200,
		ttHolmberg = tt_Holmberg,
		ttInserts3A = tt_EARTONE3A,
		ttKossHV1A = tt_KOSS_HV_1A,
		ttME70 = tt_ME70,
		ttNB71 = tt_NB71,
		ttOTOinsert = tt_OTOinsert,
		ttTDH49 = tt_TDH49,
		ttTDH50 = tt_TDH50,
		ttInserts = tt_InsertsER2,
		ER2 = tt_InsertsER2,
		IP30 = 20481,
		BCL = tt_B71,
		EARBUDS = 20483,
		EARINSERTS = tt_EARTONE3A,
		PREMIUM95 = 20485,
		SOUNDFIELDLEFT = 20486,
		TIPHONEINSERTS = 20487,
		ttDD45 = 20488,
		ttDD45_FF = 20489,
		ttInsert = 20490,
		ttInsertCalbr = 20491,
		ttInsertRetest = 20492,
		ttInsert_485 = 20493,
		ttInsert_485calbr = 20494,
		ttTDH39_78_24_53 = 20495,
		ttTDH39_pnula = 20496,
		// Names the Sparc/Dragonfly driver (420) uses
		B71_Mastoid = tt_B71,
		EAR3_3A = tt_EARTONE3A,
		ME70_RSPL = tt_ME70,
		OTO_Insert = tt_OTOinsert,
		PD_95 = PREMIUM95,
		ME70_NBN = tt_NB71,
		// Names the Itera/Xeta driver (418) uses
		NotSelected = tt_NoTransType,
		EarTone = tt_EARTONE3A,
		B71BC = tt_B71,
		B72BC = tt_B72,
		Custom = tt_User1,
        // Names the Alligator uploader (411) uses
        EAR_TDH39 = tt_TDH39, EAR_TDH49 = tt_TDH49, EAR_DT48 = tt_DT48, EAR_HDA200 = tt_HDA200, INSERT_ER3A = tt_EARTONE3A, EAR_ETY_IEC711 = tt_InsertsER2, BONE_B71 = tt_B71,
        BONE_B81 = 12288, BONE_B70PLUS = 12289, AUD_E123_1034 = 12290, EAR_UNKNOWN = 12291,
        // Names 432 uses (other version): no transducer text, the headphones; the IP20 insert has no counterpart
        TransOff = tt_NoTransType, HEAD_PHONES = Headphones, IP20 = 28672,
        // Names the remote audiometer (402) replaces in poor AuditBase data: no counterpart
        Sweep = 22760, Spirit = 22761,
        // transducer kinds 431's report names (other version): none, supra-aural, the high-frequency circumaural,
        // the bone vibrator and the user transducers; the others have no counterpart
        ttNone = tt_NoTransType, ttSupraAural = tt_TDH39, ttHighFrequencyCircumAural = tt_HDA200, ttBoneVibrator = tt_B71,
        ttUserDefined1 = tt_User1, ttUserDefined2 = tt_User2, ttUserDefined3 = tt_User3,
        ttHeadSet = 30976, ttCircumAural = 30977, ttSpeaker = 30978, ttExtendedHumanSpeechHeadPhone = 30979, ttExtendedHumanSpeechInSert = 30980,
        // Names the audiometry external reporting (287) uses (other version): the TDH39 and DD45 phones; the others have no counterpart
        PhTDH39 = tt_TDH39, PhDD45 = ttDD45, Audiotester = 45056, DouApLG161D = 45057, Telephonix = 45058, PD40Left = 45059, PD40Right = 45060,
        UNKNOWN7LBArray = 45061, KH = 45062, TelephoneLeft = 45063, TelephoneRight = 45064, Telephone = 45065, UNUSED4 = 45066, PSE35LB = 45067,
        PSE35RB = 45068, PSE35SF = 45069, PH324AmpLeft = 45070, PH324AmpRight = 45071, PH324Amp = 45072, IER211LInsert = 45073, IER211RInsert = 45074, IER211Insert = 45075
    }


	public enum TTransCalStand
	{
		tc_Unknown			= 0,
		tc_NoTransCalStand	= 1,
		tc_ISO389			= 2,
		tc_ISO389_FFEQ			= 3,
		tc_ISO7566			= 4,
		tc_ISO7566_FFEQ			= 5,
		tc_ISO8798		= 6,
		tc_ISO8798_FFEQ			= 7,
		tc_ISO226		= 8,
		tc_ISO226_FFEQ			= 9,
		tc_ANSIS36			= 10,
		tc_ANSIS36_FFEQ		= 11,
		tc_User1				= 21,
		tc_User2				= 22,
		tc_User3				= 23,
		// names Aud200 uses for the members above
		Unknown = tc_Unknown,
		NotUsed = tc_NoTransCalStand,
		// names the Aud plug-in (427 and the aud folders) uses
		None = tc_NoTransCalStand
	}

	public enum TdBWeighting
	{
		dw_Unknown			= 0,
		dw_NodBWeighting		= 1,
		dw_HTL				= 2,
		dw_SPL				= 3,
		dw_ABS				= 4,
		dw_CSL				= 5,
		dw_User1				= 21,
		dw_User2				= 22,
		dw_User3				= 23,
		// names Aud200 uses for the members above
		Unknown = dw_Unknown,
		NotUsed = dw_NodBWeighting,
		// names the Aud plug-in (427 and the aud folders) uses
		None = dw_NodBWeighting,
		// names 417 (demo and manual devices) uses (codes from 12288 up)
		Auto = 12288,
		Digital = 12289,
		// names the audiometry action deserializer (137) uses
		Hl = dw_HTL,
		// names the audiometry data stores (288-296, 533-535) use
		A = 16384,
		// names the audiometry data stores (288-296, 533-535) use
		SPL = dw_SPL,
        // Names 423 uses (other version)
        Z = 16385, dBHL = 16386, dBWeighting_OFF = 16387,
		// names the vsm state store (509) uses (area vsm; codes from 24576 up): ISO 389 is the HTL reference, KR another one
		HearingLevel = dw_HTL,
		UnspecifiedUnavailable = dw_Unknown,
		ISO389_85 = dw_HTL,
		KR = 24576,
		// Names the remote audiometer (402) uses: A-weighted and flat (Z)
		dBA = A, dBFlat = Z,
		// Names the audiometry external reporting (287) uses (other version): sensation level, hearing level
		DbSl = dw_CSL, HL = dw_HTL
	}

	public enum THICondition
	{
		hc_Unknown			= 0,
		hc_NoCondition		= 1,
		hc_UnAided			= 2,
		hc_Aided1			= 3,
		hc_Aided2			= 4,
		hc_User1				= 21,
		hc_User2				= 22,
		hc_User3				= 23,
		// names Aud200 uses for the members above
		Unknown = hc_Unknown,
		NoCondition = hc_NoCondition,
		Aided = hc_Aided1,
		UnAidedContralateralOccluded = hc_User1,
		EarplugContralateralOccluded = hc_User2,
		// names Aurical_Aud100_8 uses
		THCondition_Normal = hc_NoCondition,
		CO_UNAID = hc_UnAided,
		CO_AID = hc_Aided1,
		// names the Aud plug-in (427 and the aud folders) uses
		Unaided = hc_UnAided,
		Aided2 = hc_Aided2,
		AidedInsert = 4096,
		AidedSound = 4097,
		UnaidedInsert = 4098,
		HeatingAid = 4099,
		HeatinfAidFm = 4100,
		// names 408 LoudnessScaling.DataUtil uses (codes from 8192 up: the loudness scaling outputs and signals)
		Unknown2 = 8192,
		// names 416 Data.Configuration uses: the threshold condition (2) is unaided
		THICBinarschwelle = hc_UnAided,
		// names 235's MeasurementSettingsUnitTestFactory uses (codes from 12288 up)
		hiCondSinister = 12289,
		// names the audiometry action deserializer (137) uses
		UnAidedPacket = hc_UnAided,
		AidedPacket = hc_Aided1,
		BinauralPacket = hc_Aided2,
		UnAided_A = 16384,
		UnAided_B = 16385,
		utCondUnaided1 = 16386,
		utCondUnaided2 = 16387,
		// names the audiometry data stores (288-296, 533-535) use
		AID1 = hc_Aided1,
		AID2 = hc_Aided2,
        // Names 423 uses (other version)
        AidedHA2 = 16388, AidedHA3 = 16389, BilateralHi100Masked = 16390, BimodalLeftHi100Masked = 16391, BimodalRightHi100Masked = 16392, Binaural_Aided = 16393, Binaural_Unaided = 16394, CONDITIONUNKNOWN = 16395, Monaural_Aided = 16396, Monaural_Unaided = 16397, NotAided = 16398, TestGroup = 16399,
		// names the vsm state store (509) uses (area vsm)
		HearingLevel = hc_NoCondition,
		// Names the symbol providers (059) use (codes from 22528 up)
		USS = 22528, USSSpin = 22529,
        // Names 432 uses (other version): the unaided ear; the manual condition of stored ABR points has no counterpart
        UnaidedEar = hc_UnAided, Manual = 28672,
		// Names 430's tone view compares (other version): aided right/left/both and the assistive listening device condition have no counterpart
		Right = 28673, Left = 28674, Both = 28675, AssistiveListeningDevice = 28676,
        // Names 433's panels use (other version): unaided and the two aided conditions
        unaided = hc_UnAided, aided1 = hc_Aided1, aided2 = hc_Aided2, B_Aid_1 = hc_Aided1, C_Aid_2 = hc_Aided2, SpeakerAided = hc_Aided1, SpeakerAided2 = hc_Aided2,
        // Names 430's DLI and SISI views look for: the normal (no condition) threshold; the SISI start condition has no counterpart
        Normal = hc_NoCondition, Start = 30720,
        // The threshold conditions 432's PTA and SII count: no SI is the normal threshold; SI and error have no counterpart
        ThrNoSi = hc_NoCondition, ThrSi = 30721, ThrError = 30722,
        // Names the remote audiometer (402) replaces in poor AuditBase data: no counterpart
        Rolling = 22760, ReverseRolling = 22761,
        // The threshold conditions 431's PTA/SII count (other version): without hearing instrument the normal
        // threshold (as 432's); the phone microphone condition has no counterpart
        HiUnaided = hc_NoCondition, PhoneMic = 30976,
        // Names the audiometry external reporting (287) uses (other version): no hearing instrument (the normal threshold),
        // the first and second aid; the two named belt aids have no counterpart
        HINormal = hc_NoCondition, HIAssistedBelt = hc_Aided1, HIAssistedReceiver = hc_Aided2, HIAssistedBeltMicroCochlear = 45056, HIAssistedBeltOtikon = 45057
    }

	public enum MldPresentationMode
	{
		S0N0	= 0,
		SpiN0	= 1,
		S0Npi	= 2,
		// names 414 Data.Configuration uses (codes from 12288 up)
		Magnitude = 12288,
		// names 417 (demo and manual devices) uses (codes from 12288 up)
		Delta = 12289,
		PresentationFullBoost = 12290,
		// names the audiometry data stores (288-296, 533-535) use
		Simultaneous = 3,
		MaskingGreaterSignal = 4,
		SignalGreaterMasking = 5,
        // Names 423 uses (other version)
        A12M = 12291, A1M = 12292, A2M = 12293,
		// Names the audiometer driver (413) uses
		Ipsi = 20480,
        // Names 432 cycles through (other version): first signal, second signal, both at once, as 423's A1M/A2M/A12M; Hits (only fills a point to delete) has no counterpart
        PresentationOrder_FixedSPCondition_FirstSignal = A1M, PresentationOrder_FixedSPCondition_SecondSignal = A2M, Simultaneously_FixedSPCondition = A12M, Hits = 28672
    }
	public enum LipReadDisplayMode
	{
		VideoWithStandardMessage			= 0,
		VideoWithCategory			= 1,
		VideoWithoutTrailer				= 2,
		NoVideo		= 3,
		// names Aud200 uses for the members above
		DummyLipRead = VideoWithStandardMessage,
		// names the Aud plug-in (427 and the aud folders) uses
		Triple = 4096,
		FaceOnlyLeft = 4097,
		FaceOnlyRight = 4098
	}

	/// <summary>
	/// This uses the shared AudCommon converter and not a converter of its own.
	/// </summary>
	[TypeConverter(typeof(AudCommon_EnumTypeConverter))]
	public enum LipReadTrailer
	{
		ShowStandardMessage			= 0,
		ShowCategory			= 1,
		NoShow				= 2,
		// names 414 Data.Configuration uses: no trailer
		None = NoShow
	}
}
