/*
 * Holds calibration tables for probe-tone and reflex stimulus transducers and answers lookups by
 * probe, side, signal and frequency. Lookups do not throw for missing entries: a missing coupler
 * gives CalibrationCoupler.NN, and a missing level or sensitivity gives NaN. Reflex tables are
 * keyed by a transducer derived from the probe and the contra flag; probe-tone tables are keyed by
 * probe type and then frequency.
 */
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Zodiac.Interface;
using IxbeVel.Immittance.Zodiac.Interface.Calibration;

namespace IxbeVel.Immittance.Zodiac.Handlers
{
	internal class LevelCalibration : ILevelCalibration
	{
		public LevelCalibration()
		{
			ReflexLevels = new Dictionary<ReflexTransducerKey, ReflexTransducerCal>();
			ProbeToneLevels = new Dictionary<ProbeType, ProbetoneTransducerCal>();
			ProbeToneCouplers = new Dictionary<ProbeType, CalibrationCoupler>();
		}
		
		public CalibrationCoupler GetProbeToneCoupler(ProbeType probe)
		{
			return (ProbeToneCouplers.TryGetValue(probe, out CalibrationCoupler c)) ? c : CalibrationCoupler.NN;
		}

		public double GetProbeToneSensitivity(ProbeType probe, int probetone)
		{
			if (ProbeToneLevels.TryGetValue(probe, out ProbetoneTransducerCal ca))
			{
				// Both the probe entry and the probe-tone frequency must be present; otherwise the
				// result is NaN.
				if (ca.Sensitivity.TryGetValue(probetone, out double s))
					return s;
			}
			return double.NaN;
		}

		public CalibrationCoupler GetReflexStimulusCoupler(ProbeType probe, bool contra)
		{
			if (ReflexLevels.TryGetValue(ToReflexTransducerKey(probe, contra), out ReflexTransducerCal ca))
				return ca.Coupler;
			return CalibrationCoupler.NN;
		}

		public double GetReflexStimulusRETSPL(ProbeType probe, bool contra, ReflexSignalType signal)
		{
			if (ReflexLevels.TryGetValue(ToReflexTransducerKey(probe, contra), out ReflexTransducerCal ca))
			{
				if (ca.TryGetValue(signal, out ReflexSignalCal sl))
					return sl.RETSPL;
			}
			return double.NaN;
		}

		public double GetReflexStimulusSensitivity(ProbeType probe, bool contra, ReflexSignalType signal)
		{
			// Uses the same key mapping and two-level lookup as the RETSPL getter, but returns the
			// sensitivity.
			var key = ToReflexTransducerKey(probe, contra);
			if (ReflexLevels.TryGetValue(key, out ReflexTransducerCal ca))
			{
				if (ca.TryGetValue(signal, out ReflexSignalCal sl))
					return sl.Sensitivity;
			}
			return double.NaN;
		}

		/// <summary>
		/// QuickCheck always maps to QuickCheckIpsi, whatever the contra flag; for example,
		/// (QuickCheck, true) gives QuickCheckIpsi. Other probes map to Contra or DiagnosticIpsi.
		/// </summary>
		internal static ReflexTransducerKey ToReflexTransducerKey(ProbeType probe, bool contra)
		{
			if (probe == ProbeType.QuickCheck)
				return ReflexTransducerKey.QuickCheckIpsi;
			return (contra) ? ReflexTransducerKey.Contra : ReflexTransducerKey.DiagnosticIpsi;
		}

		public Dictionary<ReflexTransducerKey, ReflexTransducerCal> ReflexLevels { get; private set; }
		public Dictionary<ProbeType, ProbetoneTransducerCal> ProbeToneLevels { get; private set; }
		public Dictionary<ProbeType, CalibrationCoupler> ProbeToneCouplers { get; private set; }
	}

	/// <summary>
	/// Maps each reflex signal type to its values and adds a coupler. The RETSPLs and Sensitivities
	/// lists are separate and are not read by the lookups above.
	/// </summary>
	internal class ReflexTransducerCal : Dictionary<ReflexSignalType, ReflexSignalCal>
	{
		public CalibrationCoupler Coupler { get; set; }
		public IList<double> RETSPLs { get; set; }
		public IList<double> Sensitivities { get; set; }
	}

	internal class ReflexSignalCal
	{
		/// <summary>
		/// Values start as NaN, so an unset field reads the same as a failed lookup.
		/// </summary>
		public ReflexSignalCal()
		{
			RETSPL = double.NaN;
			Sensitivity = double.NaN;
			Target_dBHL = double.NaN;
		}
		public double RETSPL { get; set; }
		public double Sensitivity { get; set; }
		public double Target_dBHL { get; set; }
	}

	internal class ProbetoneTransducerCal
	{
		public ProbetoneTransducerCal()
		{
			Sensitivity = new Dictionary<int, double>();
			EADMITTANCECAL_Args = new Dictionary<int, string[]>();
		}
		/// <summary>
		/// Dictionary.Add throws if this frequency is already present; Set_EADMITTANCECAL_Reading
		/// overwrites instead. Both keep the sensitivity and argument tables keyed by the same
		/// frequencies.
		/// </summary>
		public void Add_EADMITTANCECAL_Reading(Commands.EADMITTANCECAL_Command cmd)
		{
			int freq = cmd.Frequency;
			Sensitivity.Add(freq, cmd.SpeakerSensitivity);
			EADMITTANCECAL_Args.Add(freq, cmd.Args);
		}
		public void Set_EADMITTANCECAL_Reading(Commands.EADMITTANCECAL_Command cmd)
		{
			int freq = cmd.Frequency;
			Sensitivity[freq] = cmd.SpeakerSensitivity;
			EADMITTANCECAL_Args[freq] = cmd.Args;
		}
		public Dictionary<int, string[]> EADMITTANCECAL_Args { get; set; }
		public Dictionary<int, double> Sensitivity { get; set; }
	}
}
