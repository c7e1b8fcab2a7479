/*
 * Holds demo calibration tables in three dictionaries and answers ILevelCalibration lookups from
 * them. A missing probe, transducer, signal or frequency gives CalibrationCoupler.None or
 * double.NaN instead of an exception. Reflex lookups first map the probe and the ipsi/contra
 * choice to one of three transducer keys through ToReflexTransducerKey, then read the per-signal
 * entry from that transducer's dictionary. The factory fills the tables; the parameterless
 * constructor leaves them empty, so every lookup on a fresh instance returns the fallback.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Zodiac.Interface.Calibration;

namespace IxbeVel.Immittance.DemoDevices
{
    internal class DemoLevelCalibration : ILevelCalibration
    {
        public Dictionary<DemoReflexTransducerKey, DemoReflexTransducerCal> ReflexLevels { get; internal set; }
        public Dictionary<ProbeType, DemoProbetoneTransducerCal> ProbeToneLevels { get; internal set; }
        public Dictionary<ProbeType, CalibrationCoupler> ProbeToneCouplers { get; internal set; }

        public DemoLevelCalibration()
        {
            ReflexLevels = new Dictionary<DemoReflexTransducerKey, DemoReflexTransducerCal>();
            ProbeToneLevels = new Dictionary<ProbeType, DemoProbetoneTransducerCal>();
            ProbeToneCouplers = new Dictionary<ProbeType, CalibrationCoupler>();
        }

        public CalibrationCoupler GetProbeToneCoupler(ProbeType probe)
        {
            CalibrationCoupler coupler;
            if (ProbeToneCouplers.TryGetValue(probe, out coupler))
                return coupler;
            return CalibrationCoupler.None;
        }

        public double GetProbeToneSensitivity(ProbeType probe, Int32 probetone)
        {
            DemoProbetoneTransducerCal val;
            double cal;
            // Both the probe and the exact tone frequency must be present; a frequency with no
            // entry under a known probe still gives NaN.
            if (ProbeToneLevels.TryGetValue(probe, out val) && val.Sensitivity.TryGetValue(probetone, out cal))
                return cal;
            return double.NaN;
        }

        public CalibrationCoupler GetReflexStimulusCoupler(ProbeType probe, bool contra)
        {
            DemoReflexTransducerCal transducerLevels;
            // The coupler is stored per transducer, not per signal, so every signal on one
            // transducer reports the same coupler.
            if (ReflexLevels.TryGetValue(ToReflexTransducerKey(probe, contra), out transducerLevels))
                return transducerLevels.Coupler;
            return CalibrationCoupler.None;
        }

        public double GetReflexStimulusRETSPL(ProbeType probe, bool contra, ReflexSignalType signal)
        {
            DemoReflexTransducerCal transducer;
            DemoReflexSignalCal cal;
            if (ReflexLevels.TryGetValue(ToReflexTransducerKey(probe, contra), out transducer) && transducer.TryGetValue(signal, out cal))
            {
                return cal.RETSPL;
            }
            return double.NaN;
        }

        public double GetReflexStimulusSensitivity(ProbeType probe, bool contra, ReflexSignalType signal)
        {
            DemoReflexTransducerKey key = ToReflexTransducerKey(probe, contra);
            DemoReflexTransducerCal val;
            DemoReflexSignalCal cal;
            if (ReflexLevels.TryGetValue(key, out val) && val.TryGetValue(signal, out cal))
            {
                return cal.Sensitivity;
            }
            return double.NaN;
        }
        /// <summary>
        /// Screener226 always maps to QuickCheckIpsi whatever contra says, so a contra request for
        /// that probe reads the ipsi table; every other probe picks Contra or DiagnosticIpsi from
        /// the flag.
        /// </summary>
        internal static DemoReflexTransducerKey ToReflexTransducerKey(ProbeType probe, bool contra)
        {
            if (probe == ProbeType.Screener226)
                return DemoReflexTransducerKey.QuickCheckIpsi;
            return contra ? DemoReflexTransducerKey.Contra : DemoReflexTransducerKey.DiagnosticIpsi;
        }
    }

    /// <summary>
    /// The per-signal entries live in the dictionary itself. The getters above read only those
    /// entries and Coupler; RETSPLs and Sensitivities are extra lists that they do not touch.
    /// </summary>
    internal class DemoReflexTransducerCal : Dictionary<ReflexSignalType, DemoReflexSignalCal>
    {
        public CalibrationCoupler Coupler { get; set; }
        public IList<double> RETSPLs { get; set; }
        public IList<double> Sensitivities { get; set; }
    }
    internal class DemoReflexSignalCal
    {
        /// <summary>
        /// NaN marks an unset value, the same NaN the lookups return for a missing entry.
        /// </summary>
        public DemoReflexSignalCal()
        {
            RETSPL = double.NaN;
            Sensitivity = double.NaN;
            Target_dBHL = double.NaN;
        }

        public DemoReflexSignalCal(double retspl, double sensitivity, double targetDbHl)
        {
            RETSPL = retspl;
            Sensitivity = sensitivity;
            Target_dBHL = targetDbHl;
        }

        public double RETSPL { get; set; }
        public double Sensitivity { get; set; }
        public double Target_dBHL { get; set; }
    }
    internal class DemoProbetoneTransducerCal
    {
        public DemoProbetoneTransducerCal()
        {
            Sensitivity = new Dictionary<int, double>();
            EADMITTANCECAL_Args = new Dictionary<int, string[]>();
        }

        /// <summary>
        /// Keyed by probe-tone frequency, like Sensitivity; nothing in this class reads these
        /// arrays.
        /// </summary>
        public Dictionary<Int32, string[]> EADMITTANCECAL_Args { get; set; }
        public Dictionary<Int32, double> Sensitivity { get; set; }
    }
}
