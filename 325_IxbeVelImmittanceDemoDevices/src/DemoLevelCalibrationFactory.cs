/*
 * Builds the single DemoLevelCalibration the demo devices read, filling its reflex, probe-tone and
 * coupler tables from the fixed constants and literals below. GetCalibration builds it on the
 * first call and returns that same instance afterwards, so a caller that edits its dictionaries
 * changes what every later caller sees. The reflex tables come from one shared builder called
 * three times, once per transducer key, each time with its own sensitivity set and noise RETSPLs.
 * The probe-tone tables come from two separate builders, one per probe. Every reflex table and
 * probe-tone coupler is tagged IEC318.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Zodiac.Interface.Calibration;

namespace IxbeVel.Immittance.DemoDevices
{
    /// <summary>
    ///     Create some levels calibrations for the demo device, taken from random
    ///     calibration from an actual, working Zodiac device.
    /// </summary>
    internal static class DemoLevelCalibrationFactory
    {
        /// <summary>
        /// Cache for GetCalibration; it stays null until the first call builds it and is never
        /// cleared.
        /// </summary>
        private static DemoLevelCalibration _calibration;

        #region reflex retspl values
        /// <summary>
        /// GetReflexTransducerCalibration reads the tone RETSPLs directly, so all three transducers
        /// share them. Only the noise values are passed in, as an ipsi set (BBN 6.5, LBN 7.5, HBN
        /// 4.0) and a contra set (6.0, 9.5, 5.0).
        /// </summary>
        private const double RetSpl250 = 14.5;
        private const double RetSpl500 = 6.0;
        private const double RetSpl1000 = 0;
        private const double RetSpl2000 = 2.5;
        private const double RetSpl3000 = 2.5;
        private const double RetSpl4000 = 0.0;
        private const double RetSpl6000 = -2.5;
        private const double RetSplBbn = 6.5;
        private const double RetSplLbn = 7.5;
        private const double RetSplHbn = 4.0;
        private const double RetSplBbnContra = 6.0;
        private const double RetSplLbnContra = 9.5;
        private const double RetSplHbnContra = 5.0;
        #endregion

        #region reflex sensitivities
        /// <summary>
        /// There is one sensitivity set per reflex transducer key: Qc for QuickCheckIpsi, Dia for
        /// DiagnosticIpsi and Contra for Contra. Each is ordered 250 to 6000 Hz, then BBN, LBN and
        /// HBN, which is the parameter order GetReflexTransducerCalibration expects.
        /// </summary>
        private const double QcSensitivity250 = 30.9152431;
        private const double QcSensitivity500 = 30.8290272;
        private const double QcSensitivity1000 = 27.9426098;
        private const double QcSensitivity2000 = 19.7141972;
        private const double QcSensitivity3000 = 13.3557606;
        private const double QcSensitivity4000 = 15.8022041;
        private const double QcSensitivity6000 = 3.41269064;
        private const double QcSensitivityBbn = 12.9573336;
        private const double QcSensitivityLbn = 25.2718716;
        private const double QcSensitivityHbn = 10.5760641;

        private const double DiaSensitivity250 = 28.7300758;
        private const double DiaSensitivity500 = 26.9399128;
        private const double DiaSensitivity1000 = 23.6919556;
        private const double DiaSensitivity2000 = 16.440958;
        private const double DiaSensitivity3000 = 13.316433;
        private const double DiaSensitivity4000 = 14.2001133;
        private const double DiaSensitivity6000 = 3.09531546;
        private const double DiaSensitivityBbn = 11.6737528;
        private const double DiaSensitivityLbn = 21.8677807;
        private const double DiaSensitivityHbn = 9.73653984;

        /// <summary>
        /// The contra set is larger than both ipsi sets for every signal; its 1000 and 2000 Hz
        /// values are also passed a second time as extra list entries.
        /// </summary>
        private const double ContraSensitivity250 = 93.2835236;
        private const double ContraSensitivity500 = 75.8194733;
        private const double ContraSensitivity1000 = 70.5985031;
        private const double ContraSensitivity2000 = 83.003746;
        private const double ContraSensitivity3000 = 37.320118;
        private const double ContraSensitivity4000 = 31.6257801;
        private const double ContraSensitivity6000 = 20.5224724;
        private const double ContraSensitivityBbn = 28.4660778;
        private const double ContraSensitivityLbn = 68.8365021;
        private const double ContraSensitivityHbn = 20.8404331;
        #endregion

        /// <summary>
        /// Lazy build: all three tables are assigned before the instance is returned, replacing the
        /// empty dictionaries its constructor made.
        /// </summary>
        internal static DemoLevelCalibration GetCalibration()
        {
            if (_calibration != null)
                return _calibration;

            _calibration = new DemoLevelCalibration();
            _calibration.ReflexLevels = GetReflexLeves();
            _calibration.ProbeToneLevels = GetProbeToneLevels();
            _calibration.ProbeToneCouplers = GetProbeToneCouplers();

            return _calibration;
        }

        /// <summary>
        /// Only Screener226 and Diagnostic226 get a coupler; any other probe falls through to
        /// CalibrationCoupler.None in GetProbeToneCoupler.
        /// </summary>
        private static Dictionary<ProbeType, CalibrationCoupler> GetProbeToneCouplers()
        {
            return new Dictionary<ProbeType, CalibrationCoupler>
            {
                {ProbeType.Screener226, CalibrationCoupler.IEC318},
                {ProbeType.Diagnostic226, CalibrationCoupler.IEC318},
            };
        }

        private static Dictionary<DemoReflexTransducerKey, DemoReflexTransducerCal> GetReflexLeves()
        {
            // There are three entries, one for each key ToReflexTransducerKey can return, so every
            // reflex lookup finds a table. The last four numbers in each call fill the extra slots
            // of the Sensitivities list; the Contra call reuses ContraSensitivity1000 and
            // ContraSensitivity2000 for two of them.
            return new Dictionary<DemoReflexTransducerKey, DemoReflexTransducerCal>
            {
                {
                    DemoReflexTransducerKey.QuickCheckIpsi,
                    GetReflexTransducerCalibration(
                    RetSplBbn, RetSplLbn, RetSplHbn,
                    QcSensitivity250, QcSensitivity500, QcSensitivity1000,
                    QcSensitivity2000, QcSensitivity3000, QcSensitivity4000,
                    QcSensitivity6000, QcSensitivityBbn, QcSensitivityLbn,
                    QcSensitivityHbn, 30.75, 4.55428982, 26.3562393, 0.743033886)
                },
                {
                    DemoReflexTransducerKey.DiagnosticIpsi,
                    GetReflexTransducerCalibration(
                    RetSplBbn, RetSplLbn, RetSplHbn,
                    DiaSensitivity250, DiaSensitivity500, DiaSensitivity1000,
                    DiaSensitivity2000, DiaSensitivity3000, DiaSensitivity4000,
                    DiaSensitivity6000, DiaSensitivityBbn, DiaSensitivityLbn,
                    DiaSensitivityHbn, 28.9255981, 4.55428982, 20.982357, 0.487442493)
                },
                {
                    DemoReflexTransducerKey.Contra,
                    GetReflexTransducerCalibration(
                    RetSplBbnContra, RetSplLbnContra, RetSplHbnContra,
                    ContraSensitivity250, ContraSensitivity500, ContraSensitivity1000,
                    ContraSensitivity2000, ContraSensitivity3000, ContraSensitivity4000,
                    ContraSensitivity6000, ContraSensitivityBbn, ContraSensitivityLbn,
                    ContraSensitivityHbn, 103.385155, ContraSensitivity1000, ContraSensitivity2000, 0.266119748)
                }
            };
        }
        /// <summary>
        /// Builds one transducer table in two forms. The RETSPLs and Sensitivities lists are
        /// parallel, with 14 entries each, and pair by index: index 1 is RetSpl250 with
        /// sensitivity250 and index 4 is RetSpl1000 with sensitivity1000. Indices 0, 3, 5 and 10
        /// pair the fixed RETSPLs 26.5, 2.0, 0 and -3.5 with the four extra sensitivities, which
        /// get no dictionary entry. DemoLevelCalibration reads the ten dictionary entries, keyed by
        /// signal, and Target_dBHL is left NaN in each. For QuickCheckIpsi, Tone1000Hz gets RETSPL
        /// 0 and sensitivity 27.9426098, the same pair as list index 4.
        /// </summary>
        private static DemoReflexTransducerCal GetReflexTransducerCalibration(
            double retSplBbn, double retSplLbn, double retSplHbn, // from notebook9
            double sensitivity250, double sensitivity500, double sensitivity1000, // from notebook9
            double sensitivity2000, double sensitivity3000, double sensitivity4000, // from notebook9
            double sensitivity6000, double sensitivityBbn, double sensitivityLbn, // from notebook9
            double sensitivityHbn, // from notebook9
            double extraSensitivity1, double extraSensitivity2, double extraSensitivity3, double extraSensitivity4) // from random calibration
        {
            // Property assignments and indexer initializers are mixed here. The indexer form
            // writes through the dictionary indexer, so a repeated signal key would overwrite
            // silently instead of throwing as Add would.
            return new DemoReflexTransducerCal
            {
                Coupler = CalibrationCoupler.IEC318,
                RETSPLs = new List<double>
                {
                    26.5,
                    RetSpl250,
                    RetSpl500,
                    2.0,
                    RetSpl1000,
                    0d,
                    RetSpl2000,
                    RetSpl3000,
                    RetSpl4000,
                    RetSpl6000,
                    -3.5,
                    retSplBbn,
                    retSplLbn,
                    retSplHbn
                },
                Sensitivities = new List<double>
                {
                    extraSensitivity1,
                    sensitivity250,
                    sensitivity500,
                    extraSensitivity2,
                    sensitivity1000,
                    extraSensitivity3,
                    sensitivity2000,
                    sensitivity3000,
                    sensitivity4000,
                    sensitivity6000,
                    extraSensitivity4,
                    sensitivityBbn,
                    sensitivityLbn,
                    sensitivityHbn
                },
                [ReflexSignalType.Tone250Hz] = new DemoReflexSignalCal(RetSpl250, sensitivity250, double.NaN),
                [ReflexSignalType.Tone500Hz] = new DemoReflexSignalCal(RetSpl500, sensitivity500, double.NaN),
                [ReflexSignalType.Tone1000Hz] = new DemoReflexSignalCal(RetSpl1000, sensitivity1000, double.NaN),
                [ReflexSignalType.Tone2000Hz] = new DemoReflexSignalCal(RetSpl2000, sensitivity2000, double.NaN),
                [ReflexSignalType.Tone3000Hz] = new DemoReflexSignalCal(RetSpl3000, sensitivity3000, double.NaN),
                [ReflexSignalType.Tone4000Hz] = new DemoReflexSignalCal(RetSpl4000, sensitivity4000, double.NaN),
                [ReflexSignalType.Tone6000Hz] = new DemoReflexSignalCal(RetSpl6000, sensitivity6000, double.NaN),
                [ReflexSignalType.BroadBandNoise] = new DemoReflexSignalCal(retSplBbn, sensitivityBbn, double.NaN),
                [ReflexSignalType.LowPassBandNoise] = new DemoReflexSignalCal(retSplLbn, sensitivityLbn, double.NaN),
                [ReflexSignalType.HighPassBandNoise] = new DemoReflexSignalCal(retSplHbn, sensitivityHbn, double.NaN)
            };
        }
        /// <summary>
        /// Same two probes as the coupler table; a probe missing here makes GetProbeToneSensitivity
        /// return NaN for any frequency.
        /// </summary>
        private static Dictionary<ProbeType, DemoProbetoneTransducerCal> GetProbeToneLevels()
        {
            return new Dictionary<ProbeType, DemoProbetoneTransducerCal>
            {
                {ProbeType.Screener226, GetScreenerProbeToneTransducerCalibration()},
                {ProbeType.Diagnostic226, GetDiagnosticProbeToneTransducerCalibration()}
            };
        }
        /// <summary>
        /// The keys are the probe-tone frequencies 226, 678, 800, 1000 and 21. In each args array,
        /// element 4 repeats the key, element 3 counts 0 to 4 in that order and element 1 is "0".
        /// Element 9 spells the same number as Sensitivity for that key, for example 9.73056793 and
        /// "9.73056793e+00" at 226.
        /// </summary>
        private static DemoProbetoneTransducerCal GetScreenerProbeToneTransducerCalibration()
        {
            var cal = new DemoProbetoneTransducerCal();

            // from notebook9
            cal.Sensitivity = new Dictionary<Int32, double>();
            // These values become the results of GetProbeToneSensitivity for Screener226; a
            // frequency outside these five keys gives NaN.
            cal.Sensitivity[226] = 9.73056793;
            cal.Sensitivity[678] = 9.6197319;
            cal.Sensitivity[800] = 9.61405373;
            cal.Sensitivity[1000] = 9.91358662;
            cal.Sensitivity[21] = 11.8749132;

            cal.EADMITTANCECAL_Args = new Dictionary<Int32, string[]>();

            // copied from random zodiac calibration
            cal.EADMITTANCECAL_Args[226] = new[] { "ADMITTANCECAL", "0", "0", "0", "226", "3.86076957e-01", "1.00255358e+00", "2.19952226e-01", "2.45535374e-01", "9.73056793e+00", "8.49769821e+01", "-5.22158630e-02", "3.34817879e-02", "1.73005555e-02" };
            cal.EADMITTANCECAL_Args[678] = new[] { "ADMITTANCECAL", "0", "0", "1", "678", "3.95617700e+00", "1.99067390e+00", "2.56603718e-01", "9.00950432e-02", "9.61973190e+00", "7.15576553e+01", "0.00000000e+00", "0.00000000e+00", "2.20052563e-02" };
            cal.EADMITTANCECAL_Args[800] = new[] { "ADMITTANCECAL", "0", "0", "2", "800", "4.66307116e+00", "-7.59371638e-01", "2.43498266e-01", "2.18400061e-01", "9.61405373e+00", "7.00370026e+01", "0.00000000e+00", "0.00000000e+00", "2.24375539e-02" };
            cal.EADMITTANCECAL_Args[1000] = new[] { "ADMITTANCECAL", "0", "0", "3", "1000", "3.71148896e+00", "-3.20607495e+00", "2.75346130e-01", "3.41284990e-01", "9.91358662e+00", "6.85715027e+01", "0.00000000e+00", "0.00000000e+00", "2.32023224e-02" };
            cal.EADMITTANCECAL_Args[21] = new[] { "ADMITTANCECAL", "0", "0", "4", "21", "-4.28418368e-02", "-9.11356583e-02", "6.85300976e-02", "4.32093143e-02", "1.18749132e+01", "7.13237228e+01", "0.00000000e+00", "0.00000000e+00", "2.04469860e-02" };

            return cal;
        }

        /// <summary>
        /// Same layout as the screener table, except that element 1 of each args array is "1"
        /// instead of "0". Element 9 again matches Sensitivity, for example 7.84809589 at 226.
        /// </summary>
        private static DemoProbetoneTransducerCal GetDiagnosticProbeToneTransducerCalibration()
        {
            var cal = new DemoProbetoneTransducerCal();
            // from notebook9
            cal.Sensitivity = new Dictionary<int, double>();
            cal.Sensitivity[226] = 7.84809589;
            cal.Sensitivity[678] = 7.7618618;
            cal.Sensitivity[800] = 7.82376194;
            cal.Sensitivity[1000] = 8.23220921;
            cal.Sensitivity[21] = 11.0817966;

            // copied from random zodiac calibration
            cal.EADMITTANCECAL_Args = new Dictionary<int, string[]>();
            cal.EADMITTANCECAL_Args[226] = new string[]
            {
                "ADMITTANCECAL",    // 0 command
                "1",                // 1
                "0",                // 2
                "0",

                "226",
                "-1.94131911e-01",
                "1.21593809e+00",
                "1.93444014e-01",
                "1.08775139e-01",
                "7.84809589e+00",
                "8.50708389e+01",
                "-6.10627159e-02",
                "5.35195842e-02",
                "1.71183888e-02"
            };
            cal.EADMITTANCECAL_Args[678] = new string[]
            {
                "ADMITTANCECAL",	// 0 command
                "1",                // 1
                "0",
                "1",

                "678",
                "3.43608570e+00",
                "1.25413907e+00",
                "2.21390486e-01",
                "1.75417900e-01",
                "7.76186180e+00",
                "7.14207001e+01",
                "0.00000000e+00",
                "0.00000000e+00",
                "2.27636863e-02"
            };
            cal.EADMITTANCECAL_Args[800] = new string[]
            {
                "ADMITTANCECAL",	// 0 command
                "1",                // 1
                "0",
                "2",

                "800",
                "3.55116248e+00",
                ".90520763e-01",
                "2.76745886e-01",
                "2.47720838e-01",
                "7.82376194e+00",
                "6.98691330e+01",
                "0.00000000e+00",
                "0.00000000e+00",
                "2.35208459e-02"
            };
            cal.EADMITTANCECAL_Args[1000] = new string[]
            {
                "ADMITTANCECAL",	// 0 command
                "1",                // 1
                "0",
                "3",

                "1000",
                "3.63975286e+00",
                "-1.65939438e+00",
                "3.12340379e-01",
                "3.52096677e-01",
                "8.23220921e+00",
                "6.83594818e+01",
                "0.00000000e+00",
                "0.00000000e+00",
                "2.46029366e-02"
            };
            cal.EADMITTANCECAL_Args[21] = new string[]
            {
                "ADMITTANCECAL",	// 0 command
                "1",                // 1
                "0",
                "4",

                "21",
                "-2.74806805e-02",
                "-3.59717384e-02",
                "9.34069455e-02",
                "9.73896384e-02",
                "1.10817966e+01",
                "7.12627106e+01",
                "0.00000000e+00",
                "0.00000000e+00",
                "2.49835830e-02"
            };

            return cal;
        }
    }
}
