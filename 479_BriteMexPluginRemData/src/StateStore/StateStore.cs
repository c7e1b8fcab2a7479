using NorsaVel.BinarySerializer;
using BriteMex.Modules.FftCurve.Interface;

namespace BriteMex.Plugin.Rem.Data.StateStore
{
	public interface IHasCurves
	{
		/// <summary>
		/// Index selects one stored curve of the given test type and should stay below
		/// GetCurveCount for that type.
		/// </summary>
		Curve GetCurve(TestType testType, int index, StorageCurveType curveType);
		int GetCurveCount(TestType testType);
	}

	/// <summary>
	/// Enum for Test Modalities
	/// </summary>
	public enum TestType
	{
		/// <summary>
		/// Helpers.TM2Test maps test modalities onto these names, and Live has no modality that
		/// maps to it.
		/// </summary>
		Unaided,
		Occluded,
		Aided,
		Live,
		HIFeatNR,
		FreeStyle,
		RECD,
		// records the REM device manager (481) names; EarAfit bounds the record's own
		// entries (Record builds one per member below it); LeftEar, the ear's earlier open-ear record
		// its insertion gain subtracts, is the unaided one
		EarAfit = 32768,
		LeftEar = Unaided,
		SPL = 32770,
		ongoingSTAS = 32771,
		// Names the IMC command handler (486) uses
		LiveData = Live,
		Recd = RECD,
		Reur = Unaided,
		// The REM Noah converters' (075) names: the aided, occluded, noise-reduction and free-style records and the recorded coupler, the RECD record (coupler entry 1, real-ear entry 0, as 489 saves it)
		Rear = Aided,
		Reor = Occluded,
		NoiseReduction = HIFeatNR,
		FreelyStyled = FreeStyle,
		RecordedCoupler = RECD,
		// The REM graph's (494) names: the live record (also the live curve's, the target symbols' and the peak overlay's records, which the graph's live update reads as the target overlay reads the live one; 489 hands the target rules the live entry where 491's fixture uses Fitting), the stored unaided and aided records, the aided fitting and the free-style screen's test; the others have no counterpart (entries on first use)
		Unknown = Live,
		RecordedUnaided = Unaided,
		RecordedAided = Aided,
		REUG = Unaided,
		REAR = Aided,
		HearingAidFitting = Aided,
		Absolute = 49152,
		Evaluate = 49153,
		Feddersen = 49154,
		Fitting = Live,
		FreestyleREfreestyleUserREUG = FreeStyle,
		SpeechMap = Live,
		SpeechMapping = 49158,
		TargetSymbol = Live,
		// The service interface's names: the current (live) entry it stamps before saving, and the REUR/REOR/REAR records
		Current = Live,
		REUR = Unaided,
		REOR = Occluded,
		RealEarAided = Aided,
		// The REM print objects' (498) names: the aided (REAG) and unaided records, the noise-reduction and coupler records
		RealEarAidedGain = Aided,
		RealEarUnaidedGain = Unaided,
		Rem = Aided,
		MeasureWithOutNoiseReduction = HIFeatNR,
		Coupler = RecordedCoupler,
		// The REM service interface's (489) other-version records (no counterpart; entries on first use), but for the stored coupler response it reads back (ResponseIp20: the RECD record, whose entry 1 489 saves it in), the aided records whose fitting details a RECD type change updates (Reig), and the live entry its sound level meter and probe-tube assistant read while measuring (Spectrum, CalibrationRecord)
		FrequencyResponseMeasurement = 53248,
		Headroom = 53249,
		Reig = Aided,
		Spectrum = Live,
		ResponseIp20 = RECD,
		CalibrationRecord = Live,
		FM200 = 53254,
		Waveform = 53255,
		// The PMM external reporting data's (351) names: the aided (REAR), occluded (REOR), unaided (REUR), noise-reduction and RECD records
		WxReflex = Aided,
		WxTymp = Occluded,
		WxAr = Unaided,
		AphaTest = HIFeatNR,
		RecdTest = RECD,
		// The REM process's (500) names: the RECD record (its colour), the standard (aided) measurement
		RecordedRealEar = RECD,
		Standard = Aided,
	}

	/// <summary>
	/// Enum for the measurement routing.
	/// </summary>
	public enum MeasurementRouting
	{
		/// <summary>
		/// NotDefined is the first member, so a default-initialised routing value reads as
		/// NotDefined.
		/// </summary>
		NotDefined,
		Normal,
		Left2Left,
		Right2Right,
		Left2Right,
		Right2Left,
		Left2RightLeft,
		Right2RightLeft,
		// The REM device manager's (481) names for the six probe routings
		RemLeftToLeftEar = Left2Left,
		RemRightToRightEar = Right2Right,
		RemLeftToRightEar = Left2Right,
		RemRightToLeftEar = Right2Left,
		RemLeftToBothEars = Left2RightLeft,
		RemRightToBothEars = Right2RightLeft,
		// routings of the REM device manager with no counterpart above
		Free = 32768,
		FastLeftToBoth = 32769,
		FastRightToBoth = 32770,
		RefMic = 32771,
		DosJeModTellerMic = 32772,
		EnModTellerMic = 32773,
		DosJeMicroSweepMic = 32774,
		EnMicroSweepMic = 32775,
		DosJeMicroSweepMicAndRefMic = 32776,
		EnMicroSweepMicAndRefMic = 32777,
		LCalGP2CLGP2CalGP1C = 32778,
		LGP1CalGP1LGP2CalGP2 = 32779,
		LGP1LGP1CalCGP2LGP2CalC = 32780,
		LiveCalGP1LiveCalGP2 = 32781
	}

	/// <summary>
	/// Enum for the measurement mode.
	/// </summary>
	public enum MeasurementMode
	{
		FFT,
		Sweep,
		MultiTone,
		// modes the REM device manager (481) names
		MainMeasurementMode = 32768,
		VSM = 32769,
		manual = 32770,
		// The REM service interface's (489) names: the main mode; speech and calibration modes no counterpart
		Normal = MainMeasurementMode,
		Speech = 53248,
		Calibration = 53249,
	}

	/// <summary>
	/// Enum for specifying which of the two matched curves to work with as "Input" and "Ouput"
	/// </summary>
	public enum MicIndex
	{
		/// <summary>
		/// The calibrated head mic curve - synonymous with "Input"
		/// </summary>
		Ref,
		/// <summary>
		/// The probetube mic curve - synonymous with "Output"
		/// </summary>
		Probe,
		// The REM device manager's (481) name of the reference microphone
		Reference = Ref,
		// Names the IMC command handler (486) uses: the input (reference) and output (probe) microphone
		Mic1 = Ref,
		Mic2 = Probe,
		// The service interface's names: the ear (probe-tube) mic and the reference mic
		ErMic = Probe,
		ErmRef = Ref
	};

	/// <summary>
	/// Enum for specifying the spectrum type
	/// </summary>
	public enum SpectrumType
	{
		LTASS, STASS, Peak,
		// names the REM configuration (477) uses
		Fft = 32768,
		Tob = 32769,
		// Names the REM DSP library (484) and device manager (481) use: an averaged
		// spectrum, and the linear FFT spectrum
		Average = 32770,
		Lin = Fft,
		// spectrum types the REM device manager (481) names
		FFT = Fft,
		BNT = 32771,
		ReScope = 32772,
		TEOAE = 32773,
		// Names the IMC command handler (486) uses
		Continues = 40960,
		Transient = 40961,
		// The automatic speech-envelope spectrum of the REM Noah converters (075) (no counterpart)
		Automatic = 36864,
		// The REM print objects' (498) name (no counterpart)
		Data = 49152,
		// The REM service interface's (489) names: the short-term spectrum, the third-octave
		// bands, its save spectra (the frequency spectrum its LTASS run sets = LTASS, the time spectrum = STASS, UTTFOT = the peak, as
		// its save flags pair them); the other spectra of that version have no counterpart (new values)
		Stass = STASS,
		OneThirdOctaveSpectrum = Tob,
		Broadband = 53248,
		Measured = 53249,
		Free = 53250,
		EffectiveSpectrum = 53251,
		OctaveSpectrum = 53252,
		A_Weighted_LoudSpeakerDb = 53253,
		Oth_SpectrumTime = STASS,
		Otoplan_SpectrumFrequency = LTASS,
		UTTFOT = Peak,
		// The REM process's (500) single (not looped) spectrum; REAR's names for the spectrum of
		// the unlooped and the looped signal (as free style's Single/Continues on the same setting)
		Single = Transient,
		BeforeAmplification = Transient,
		AfterAmplification = Continues,
		// The noise-reduction test's label spectrum (500; no counterpart)
		LABEL = 57344,
	};

	/// <summary>
	/// The Probe and Ref pairs hold the low and high percentile of the presentation level for each
	/// microphone.
	/// </summary>
	public enum StorageCurveType
	{
		ProbePercentileLow,			// Probe presentation level - low percentile
		ProbePercentileHigh,		// Probe presentation level - high percentile
		RefPercentileLow,			// Reference presentation level - low percentile
		RefPercentileHigh,			// Reference presentation level - high percentile
		ASS_SPL,					// Aided Sound Scourser - Low level send to headset
		ASS_GAIN,					// Aided Sound Scourser - High level, i.e. gain in dB
		ASS_REIG,					// Aided Sound Scourser - Real Ear Insertion Gain in dB
		FallingPeak_SPL,			// Aided Pinknoise Peak Level in the ear-canal
		Peak_SPL,					// Aided Pinknoise Peak Level measured on the head mic
		AidedResponse,				// Aided response; the target curves follow it (Storage.IsTargetCurve)
		Target_SPL,					// Target SPL [Menu - Targetfitting]
		Target_GAIN,				// Target GAIN [Menu - Targetfitting]
		Target_REIG,				// Target REIG [Menu - Targetfitting]
		UnaidedStimTarget,			// Unaided stimulus target, the last of the target curves
		MeasMlAP_CP,				// The measured (probe SPL) curve; in the RECD record the real-ear and coupler entries (504 CurveHelpers.GetRecdCurve subtracts them)
		// curves the REM device manager (481) stores (a table's curves on first use);
		// the falling peak it seeds from the stored MaxSound is FallingPeak, and the output LTASS
		// it takes the measured level of (Ltass) is the one it writes (ltass)
		CurrentGain = 32768,
		CurrentProbe = 32769,
		FallingPeak = 32770,
		FallingPeakRef = 32771,
		Gain2meas = 32772,
		Ltass = 32773,
		MaxSound = FallingPeak,
		Peak = 32775,
		PeakRef = 32776,
		Reference = 32777,
		SPL2meas = 32778,
		gain = 32779,
		ltass = Ltass,
		// names the manual target rule (491) stores its targets under: insertion gain, aided gain, SPL
		InsertionGain = Target_REIG,
		AidedGain = Target_GAIN,
		DesiredSL = Target_SPL,
		// Names the IMC command handler (486) uses
		Percentile05 = ProbePercentileLow,
		Percentile95 = ProbePercentileHigh,
		BeforeSmoothing = 40960,
		MicSys = 40961,
		// The REM Noah converters' (075) curves: the targets, the aided response, the dynamics percentiles and peaks of probe and reference, the measured SPL (also the RECD entries' real-ear and coupler curves); the others no counterpart
		SPLTarget161 = Target_SPL,
		AGTarget161 = Target_GAIN,
		ITarget161 = Target_REIG,
		Rear161 = AidedResponse,
		DynaMin = ProbePercentileLow,
		DynaMax = ProbePercentileHigh,
		DynaPeak = Peak,
		RefMicDynaMin = RefPercentileLow,
		RefMicDynaPeak = PeakRef,
		Reur161 = 36864,
		Reig161 = 36865,
		Coupler161 = MeasMlAP_CP,
		Recd161 = MeasMlAP_CP,
		NoiseReduction = 36868,
		NRRef = 36869,
		// The REM graph's (494) names: the live range's low and high percentile, the aided response in SPL, the peak overlay's peak and falling peak (as 481 writes them); the others have no counterpart (curves on first use)
		RangeEar1 = ProbePercentileLow,
		RangeEar2 = ProbePercentileHigh,
		AidedSpl = AidedResponse,
		AidedInsertionGain = 49152,
		AidedProfile = 49153,
		AidedThreshold = 49154,
		FittingFallingPeak = FallingPeak,
		FittingPeak = Peak,
		FlatEarSpl = 49157,
		HlAutoFuncGainCurve = 49158,
		InputLevelRECD = 49159,
		OutputLevel = 49160,
		RECD = 49161,
		ReOut = 49162,
		ReUr = 49163,
		RetspCurve = 49164,
		Spl = 49165,
		Spl90 = 49166,
		Store27 = 49167,
		Store40 = 49168,
		Store60 = 49169,
		Store65 = 49170,
		Store75 = 49171,
		Store78 = 49172,
		Store81 = 49173,
		TargetABAWideSPL = 49174,
		TargetWBCFHTL = 49175,
		TargetWBCFSPL = 49176,
		TestInputLevel = 49177,
		WidebandInputLevelRECD = 49178,
		WidebandRECD = 49179,
		// The REM print objects' (498) names of the insertion- and aided-gain targets; the others have no counterpart
		TargetForInsertionGain = Target_REIG,
		TargetForAcousticGain = Target_GAIN,
		TargetForRealEarUnaided = 49180,
		LupeEndOutput = 49181,
		LinearWithEarCanalSimulator = 49182,
		TargetForSpeechNoise = 49183,
		// The REM service interface's (489) names: the measured SPL and gain (as 481 stores them), the probe and reference percentiles, the peak, the targets, the measured REIG, the entered RECD (the RECD record's coupler-curve pair); the stored coupler response it reads back (Passout, the RECD coupler entry's curve); the curves of its other-version records have no counterpart (curves on first use)
		ProbeMic = Recd161,
		Gain = Reig161,
		ProbeMeasuredLow = ProbePercentileLow,
		ProbeMeasuredHigh = ProbePercentileHigh,
		RefLow = RefPercentileLow,
		RefHigh = RefPercentileHigh,
		MeasuredPeakCurve = Peak,
		RearTarget = Target_SPL,
		ReagTarget = Target_GAIN,
		ReigTarget = Target_REIG,
		REIG = ASS_REIG,
		MeasuredEnteredRecd = MeasMlAP_CP,
		Reug = 53248,
		RecdSpl = 53249,
		FreeField = 53250,
		Passout = MeasMlAP_CP,
		Rec = 53252,
		cIeg = 53253,
		cOeg = 53254,
		segHP_SPECTRUM = 53255,
		Target = 53256,
		TargetUpper = 53257,
		TargetLower = 53258,
		// The PMM external reporting data's (351) names: the measured SPL and gain as 481 stores them (Recd161/Reig161), the probe and reference percentiles and peaks (low, high, peak of each dynamics curve), the targets, the insertion response
		Probe2RefMic = Recd161,
		ProbeInputLevel = Reig161,
		InputOverallGain = Recd161,
		OutputOverallGain = Reig161,
		ArrayResult_SPL = Recd161,
		ActualGain = Reig161,
		Reir = Reig161,
		ArTarget = Target_SPL,
		AgTarget = Target_GAIN,
		IgTarget = Target_REIG,
		LowProbeMic = ProbePercentileLow,
		HighProbeMic = ProbePercentileHigh,
		PeakProbeMic = Peak,
		LowRefMic = RefPercentileLow,
		PeakRefMic = PeakRef,
		ProbeMicDynamicCurveScreenLowSplData = ProbePercentileLow,
		ProbeMicDynamicCurveScreenHighSplData = ProbePercentileHigh,
		ProbeMicDynamicCurveScreenPeakSplData = Peak,
		ProbemicDynGain = ProbePercentileLow,
		ProbemicDynSpl = ProbePercentileHigh,
		OutputDynInGain = Peak,
		RefmicDynGain = RefPercentileLow,
		RefmicDynSpl = RefPercentileHigh,
		ProbeMic_LE = ProbePercentileLow,
		ProbeMic_RE = ProbePercentileHigh,
		ProbeMic_TRC = Peak,
	}

	/// <summary>
	/// Enumx (the plug-in base's enum texts) is passed here rather than typeof(TestType), so conversions follow that type's
	/// members.
	/// </summary>
	public class TestTypeConverter : EnumTypeConverter
	{
		public TestTypeConverter() : base(typeof(Enumx)) { }
	}
}
