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
		RECD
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
		Right2RightLeft
	}

	/// <summary>
	/// Enum for the measurement mode.
	/// </summary>
	public enum MeasurementMode
	{
		FFT,
		Sweep,
		MultiTone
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
		Probe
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
		// rem-476: names the REM DSP library (484) and device manager (481) use: an averaged
		// spectrum, and the linear FFT spectrum
		Average = 32770,
		Lin = Fft,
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
		MeasMlAP_CP,				// Measured RECD coupler curve of a loud and a quiet entry (504 CurveHelpers.GetRecdCurve)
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
