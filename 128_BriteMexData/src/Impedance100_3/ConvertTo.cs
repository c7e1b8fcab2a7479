#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Data.Impedance100;
using BriteMex.Data.Impedance100_2_XPort;
using BriteMex.Data.Impedance100_1;
using TTympTest = BriteMex.Data.Impedance100_2_XPort.TTympTest;
using TReflexTest = BriteMex.Data.Impedance100_2_XPort.TReflexTest;
using TImpMeasCond = BriteMex.Data.Impedance100_2_XPort.TImpMeasCond;
using TImpedanceSession = BriteMex.Data.Impedance100_2_XPort.TImpedanceSession;
using TEtfPerfTest = BriteMex.Data.Impedance100_2_XPort.TEtfPerfTest;
using TBool = BriteMex.Data.Impedance100_2_XPort.TBool;

#endregion

namespace BriteMex.Data.Impedance100_3
{
    /// <summary>
    /// Transformation from Noah 4.81 data records to Noah 3.x XPort compatible format
    /// </summary>
    public static class ConvertTo
    {

        /// <summary>
        /// Fills a Noah 3.x XPort interface record with data from Noah 4.81 session record
        /// </summary>
        /// <param name="tses">Noah 4.81 interface</param>
        /// <param name="ses2x">Noah 3.x interface with actual data from tses</param>
        public static void To_Impedance100_2_XPort(TImpedanceSessionNoah tses, TImpedanceSession ses2x)
        {
            // The Noah 4.81 record is turned into its XML session object first, so the one fill
            // routine below serves both this public entry and the internal callers.
            FillFormat100_2X(tses.XmlSession(), ses2x);
        }

        /// <summary>
        /// Fills a Noah 3.x XPort interface record with data from Noah 4.81 session record
        /// </summary>
        /// <param name="ses">interface dto (header + test data) for Noah 4.81</param>
        /// <param name="ses2x">Noah 3.x interface with actual data from tses</param>
        internal static void FillFormat100_2X(ImpedanceSession ses, TImpedanceSession ses2x)
        {
            // These header fields are fixed markers rather than values taken from the session; the
            // device id is an all-zero placeholder in MAC-address form.
            ses2x.ClientNote = "Imported from BriteMex.Data.Impedance100_3.TImpedanceSessionNoah";
            ses2x.DeviceID = "00:00:00:00:00:00";

            // The legacy layout always has three tympanometry slots: tests beyond the third are
            // dropped, and missing ones are filled with invalid records so that every slot is
            // written.
            for (int ind = 0; ind < 3; ind++)
            {
                ses2x.TympTest[ind] = ind < ses.TympTests.Count ? ToTTympTest2X(ses.TympTests[ind]) : ToInvalidTTympTest2X();
            }

            // There are always sixteen reflex slots; extra reflex tests are dropped, and empty
            // slots get the invalid marker record.
            for (int ind = 0; ind < 16; ind++)
            {
                ses2x.ReflexTest[ind] = ind < ses.ReflexTests.Count ? ToTReflexTest2X(ses.ReflexTests[ind]) : ToInvalidTReflexTest2X();
            }

            // Only the first tube-function test is carried over; with none present, a default
            // record goes into slot zero.
            ses2x.EtfPerforatedTest[0] = 0 < ses.ETFPTests.Count ? ToTTEtfPerfTest2X(ses.ETFPTests[0]) : ToInvalidTTEtfPerfTest2X();
        }

        /// <summary>
        /// Converts session from Noah 4.81 format to Noah 3.x version 100 format.
        /// </summary>
        /// <param name="session">Session with Noah 4.81 format</param>
        /// <param name="tses">Noah 3.x "out" parameter</param>
        internal static void FillFormat100(ImpedanceSession session, Impedance100.TImpedanceSessionBase tses)
        {
            for (int ind = 0; ind < 3; ind++)
            {
                // The same three-slot rule as the XPort path, but using the plain Impedance100
                // record types.
                tses.TympTest[ind] = ind < session.TympTests.Count ? ToTTympTest(session.TympTests[ind]) : ToInvalidTTympTest();
            }

            for (int ind = 0; ind < 16; ind++)
            {
                tses.ReflexTest[ind] = ind < session.ReflexTests.Count ? ToTReflexTest(session.ReflexTests[ind]) : ToInvalidTReflexTest();
            }
        }

        /// <summary>
        /// Converts session record containing tympanogram and reflex data into "BriteMex.Data.Impedance100_2.TImpedanceSession" record
        /// </summary>
        /// <param name="session">session containing test data</param>
        /// <param name="tses2">current session in Noah 3 format</param>
        internal static void FillFormat100_2(ImpedanceSession session, Impedance100_2.TImpedanceSession tses2)
        {
            // The XPort record serves as an intermediate, so the slot filling and invalid markers
            // stay identical between the two legacy formats.
            TImpedanceSession tses2x = new TImpedanceSession();
            FillFormat100_2X(session, tses2x);

            TImpedanceSession.ToNoah(tses2, tses2x);
        }

        #region Impedance100_2.XPort Translations

        /// <summary>
        /// Converts tympanometry data into Noah 3.x XPort structure
        /// </summary>
        /// <param name="t">tympanometry test record</param>
        /// <returns>tympanometry test record in XPort format</returns>
        private static TTympTest ToTTympTest2X(TympTest t)
        {
            TTympTest ttt = new TTympTest
            {
                CanalVolume = ToTCompliance(t.Ecv),
                MaxCompl = ToTCompliance(t.StaticAdmittance + (t.Ecv * t.ProbeToneFrequency / 226.0)),
                MeasCond =
                {
                    ProbeFreq = (short)t.ProbeToneFrequency,
                    SweepSpeed = (short)t.SweepSpeed,
                    RecordMode = ToTRecordMode(t.RecordMode)
                },
                Pressure = ToShort(t.Tpp),
                Gradient = ToTGradient(t.Tw),
                ComplCrv = ToTComplCrv(t.Curve),
                Result = ToTTympResult(t.TympType),
                TW = ToShort(t.Tw)
            };

            // These overwrite the mmho units set by ToTCompliance, so the XPort canal volume is
            // always labelled in the millilitre unit, even when NaN had marked it Undefined.
            ttt.CanalVolume.ComplUnit.ArgUnit1 = TUnit.MilliLitre_100;
            ttt.CanalVolume.ComplUnit.ArgUnit2 = TUnit.MilliLitre_100;

            return ttt;
        }

        /// <summary>
        /// Converts reflex test data into Noah 3.x XPort structure
        /// </summary>
        /// <param name="r">reflex test record from Noah 4.81 session</param>
        /// <returns>reflex test record in Noah 3.x XPort structure</returns>
        private static TReflexTest ToTReflexTest2X(ReflexTest r)
        {
            var rt = new TReflexTest();

            var ts = r;

            // "FILL" DATA
            rt.ImpMeasCond.SignalLevel = ToShort(r.StimulusLevel, 10);
            // The stimulus level is stored in tenths, so 85.5 becomes 855.
            rt.ImpMeasCond.SignalType = ToTSignalType(r.SignalType);
            rt.ImpMeasCond.SignalOutput = ToTSignalOutput(r.StimulusOutput);
            // The frequency is derived from the signal type; noise stimuli get the -32767 invalid
            // marker.
            rt.ImpMeasCond.Frequency = ToFrequency(r.SignalType);
            rt.ImpMeasCond.Pressure = (short)r.Pressure;
            rt.ImpMeasCond.ProbeFreq = (short)r.ProbeToneFrequency;

            rt.ImpMeasCond.TestType = ToTRflxTestType(r.ReflexType);
            rt.ImpMeasCond.CanalVol = new TCompliance();
            // Any threshold status other than a threshold maps to ABSENT, so an unknown status is
            // reported as an absent reflex.
            rt.Result = ThresholdStatusUtil.IsThreshold(r.ThresholdStatus) ? TReflexResult.PRESENT : TReflexResult.ABSENT;
            rt.ReflexCrv = ToTReflexCrv(r.Curve);
            rt.AutoDetected = ThresholdStatusUtil.IsAuto(r.ThresholdStatus) ? TBool.True : TBool.False;
            rt.ImpMeasCond.StartLevel = ToShort(r.StimulusStartLevel, 10);
            rt.ImpMeasCond.MaxLevel = ToShort(ts.StimulusMaxLevel, 10);
            rt.ImpMeasCond.IncrementLevel = ToShort(ts.StimulusIncrementLevel, 10);

            rt.ImpMeasCond.TestType = ToTRflxTestType(ts.ReflexType);
            // Times are stored in thousandths of the source unit, so 0.25 becomes 250; values
            // beyond the short range are clamped by ToShort.
            rt.ImpMeasCond.PreTime = ToShort(ts.PreTime, 1000);
            rt.ImpMeasCond.StimTime = ToShort(ts.StimTime, 1000);
            rt.ImpMeasCond.PostTime = ToShort(ts.PostTime, 1000);

            return rt;
        }

        #endregion

        #region Impedance100 Translations

        /// <summary>
        /// Converts tympanometry data into Noah 3.x structure
        /// </summary>
        /// <param name="t">tympanometry test record</param>
        /// <returns>tympanometry test record in Noah 3.x structure</returns>
        private static Impedance100.TTympTest ToTTympTest(TympTest t)
        {
            Impedance100.TTympTest ttt = new Impedance100.TTympTest
            {
                CanalVolume = ToTCompliance(t.Ecv * t.ProbeToneFrequency / 226.0),
                MaxCompl = ToTCompliance(t.StaticAdmittance + (t.Ecv * t.ProbeToneFrequency / 226.0)),
                MeasCond =
                {
                    ProbeFreq = (short)t.ProbeToneFrequency,
                    SweepSpeed = (short)t.SweepSpeed,
                    RecordMode = ToTRecordMode(t.RecordMode)
                },
                Pressure = ToShort(t.Tpp),
                Gradient = ToTGradient(t.Tw),
                ComplCrv = ToTComplCrv(t.Curve),
                Result = ToTTympResult(t.TympType)
            };

            return ttt;
        }

        /// <summary>
        /// Converts reflex test data into Noah 3.x structure
        /// </summary>
        /// <param name="r">reflex test record from Noah 4.81 session</param>
        /// <returns>reflex test record in Noah 3.x structure</returns>
        private static Impedance100.TReflexTest ToTReflexTest(ReflexTest r)
        {
            // This format has no start, maximum or increment level, no timing and no auto-detected
            // flag, so only the base conditions are copied.
            Impedance100.TReflexTest rt = new Impedance100.TReflexTest
            {
                ImpMeasCond =
                    {
                        SignalLevel = ToShort(r.StimulusLevel,10),
                        SignalType = ToTSignalType(r.SignalType),
                        SignalOutput = ToTSignalOutput(r.StimulusOutput),
                        Frequency = ToFrequency(r.SignalType),
                        Pressure = (short)r.Pressure,
                        ProbeFreq = (short)r.ProbeToneFrequency,
                        TestType = ToTRflxTestType(r.ReflexType),
                        CanalVol = new Impedance100.TCompliance()
                    },
                Result = ThresholdStatusUtil.IsThreshold(r.ThresholdStatus) ? TReflexResult.PRESENT : TReflexResult.ABSENT,
                ReflexCrv = ToTReflexCrv(r.Curve)
            };
            return rt;
        }

        #endregion

        #region helpers

        #region frequency

        /// <summary>
        /// convert reflex test signal type to its frequency in Hz
        /// </summary>
        /// <param name="signalType">signal type</param>
        /// <returns>reflex test signal frequency in Hertz (Hz)</returns>
        private static short ToFrequency(this ReflexSignalType signalType)
        {
            switch (signalType)
            {
                case ReflexSignalType.Freq250Hz:
                    return 250;
                case ReflexSignalType.Freq500Hz:
                    return 500;
                case ReflexSignalType.Freq1kHz:
                    return 1000;
                case ReflexSignalType.Freq2kHz:
                    return 2000;
                case ReflexSignalType.Freq3kHz:
                    return 3000;
                case ReflexSignalType.Freq4kHz:
                    return 4000;
                case ReflexSignalType.Freq6kHz:
                    return 6000;
                default:
                    // -32767 is the invalid-value marker used throughout these records, and it is
                    // also the lower clamp in ToShort.
                    return -32767;
            }
        }

        #endregion

        #region TTympTest

        /// <summary>
        /// Wrong data record for unused TTympTest records
        /// </summary>
        /// <returns>invalid/wrong tympanometry record as TTympTest</returns>
        private static Impedance100.TTympTest ToInvalidTTympTest()
        {
            // An unused slot is marked by an undefined unit, a -32767 probe frequency, and all 250
            // curve points set to -32767.
            Impedance100.TTympTest invalidTTympTest = new Impedance100.TTympTest
            {
                ComplCrv =
                {
                    ComplUnit =
                        {
                            ArgUnit1 = TUnit.Undefined,
                            ArgUnit2 = TUnit.Undefined
                        }
                },
                MeasCond =
                {
                    ProbeFreq = -32767
                }
            };



            // 250 is the fixed point capacity of the legacy compliance curve; the same limit
            // drives the resampling in ToTComplCrv.
            for (int ind = 0; ind < 250; ind++)
            {
                invalidTTympTest.ComplCrv.ComplPoint[ind].Compliance.ArgCompl1 = -32767;
                invalidTTympTest.ComplCrv.ComplPoint[ind].Compliance.ArgCompl2 = -32767;
            }

            return invalidTTympTest;
        }

        /// <summary>
        /// Wrong data record for unused TTympTest records
        /// </summary>
        /// <returns>invalid/wrong tympanometry record as TTympTest</returns>
        private static TTympTest ToInvalidTTympTest2X()
        {
            TTympTest invalidTTympTest = new TTympTest
            {
                ComplCrv =
                {
                    ComplUnit =
                        {
                            ArgUnit1 = TUnit.Undefined,
                            ArgUnit2 = TUnit.Undefined
                        }
                },
                MeasCond =
                {
                    ProbeFreq = -32767
                }
            };



            for (int ind = 0; ind < 250; ind++)
            {
                invalidTTympTest.ComplCrv.ComplPoint[ind].Compliance.ArgCompl1 = -32767;
                invalidTTympTest.ComplCrv.ComplPoint[ind].Compliance.ArgCompl2 = -32767;
            }

            return invalidTTympTest;
        }

        #endregion

        #region TReflexTest

        /// <summary>
        /// A wrong record indicating a test not performed
        /// </summary>
        /// <returns>invalid/wrong data object for reflex test</returns>
        private static Impedance100.TReflexTest ToInvalidTReflexTest()
        {
            Impedance100.TReflexTest invalidTReflexTest = new Impedance100.TReflexTest
            {
                ReflexCrv =
                    {
                        ComplUnit =
                            {
                                ArgUnit1 = TUnit.Undefined,
                                ArgUnit2 = TUnit.Undefined
                            }
                    },
                ImpMeasCond = new Impedance100.TImpMeasCond()
            };

            // 128 is the fixed point capacity of the legacy reflex curve, matching the resampling
            // limit in ToTReflexCrv.
            for (int ind = 0; ind < 128; ind++)
            {
                invalidTReflexTest.ReflexCrv.ReflexPoint[ind].Compliance.ArgCompl1 = -32767;
                invalidTReflexTest.ReflexCrv.ReflexPoint[ind].Compliance.ArgCompl2 = -32767;
            }

            return invalidTReflexTest;
        }

        /// <summary>
        /// A wrong record indicating a test not performed
        /// </summary>
        /// <returns>invalid/wrong data object for reflex test</returns>
        private static TReflexTest ToInvalidTReflexTest2X()
        {
            TReflexTest invalidTReflexTest = new TReflexTest
            {
                ReflexCrv =
                    {
                        ComplUnit =
                            {
                                ArgUnit1 = TUnit.Undefined,
                                ArgUnit2 = TUnit.Undefined
                            }
                    },
                ImpMeasCond = new TImpMeasCond()
            };

            for (int ind = 0; ind < 128; ind++)
            {
                invalidTReflexTest.ReflexCrv.ReflexPoint[ind].Compliance.ArgCompl1 = -32767;
                invalidTReflexTest.ReflexCrv.ReflexPoint[ind].Compliance.ArgCompl2 = -32767;
            }

            return invalidTReflexTest;
        }

        #endregion

        #region TEtfPerfTest

        /// <summary>
        /// A wrong record indicating a test not performed
        /// </summary>
        /// <returns>invalid/wrong data object for reflex test</returns>
        private static TEtfPerfTest ToInvalidTTEtfPerfTest2X()
        {
            return new TEtfPerfTest();
        }

        #endregion

        /// <summary>
        /// Indicates if a tube opening is positive or negative
        /// </summary>
        /// <param name="o">an float opening in daPa</param>
        /// <returns>true if positive</returns>
        private static bool IsPositive(this TubeOpening o)
        {
            // An opening counts as positive if either its close or its open pressure is zero or
            // above; zero counts as positive.
            return (o.Close != null && o.Close.Pressure >= 0.0) || (o.Open != null && o.Open.Pressure >= 0.0);
        }

        /// <summary>
        /// Translates Float ETFP test to Integer ETFP test
        /// </summary>
        /// <param name="e">Floating point Noah 4.81 ETT test</param>
        /// <returns>Integer Noah 3 x Port ETFP test</returns>
        private static TEtfPerfTest ToTTEtfPerfTest2X(ETFPTest e)
        {
            // Each sign is capped at six openings, taken in source order; each opening contributes
            // up to two pressure points, one for open and one for close.
            return new TEtfPerfTest
            {
                TimeBase = 100,
                PositiveResults =
                    e.TubeOpenings.Where(t => t.IsPositive()).Take(6).ToList().ToETFPResult(),
                NegativeResults =
                    e.TubeOpenings.Where(t => !t.IsPositive()).Take(6).ToList().ToETFPResult(),
                PressurePoint =
                    e.Curve.ToTPressurePoint200()
            };
        }

        #region TRecordMode

        /// <summary>
        /// Converts a Noah 4.81 tympanometry record mode to a Noah 3.x record mode
        /// </summary>
        /// <param name="recordMode">Noah 4.81 compensation record mode</param>
        /// <returns>Noah 3.x compensation record mode</returns>
        private static TRecordMode ToTRecordMode(this TympRecordMode recordMode)
        {
            switch (recordMode)
            {
                case TympRecordMode.Compensated:
                    return TRecordMode.Compensated;
                case TympRecordMode.NonCompensated:
                    return TRecordMode.Non_Compensated;
                // Unknown and unlisted modes both map to UndefInt.
                case TympRecordMode.Unknown:
                default:
                    return TRecordMode.UndefInt;
            }
        }

        #endregion

        #region TTympResult

        /// <summary>
        /// Converts a Tympanometry type from Noah 4.81 to Noah 3.x
        /// </summary>
        /// <param name="type">Noah 4.81 tympanometry type</param>
        /// <returns>Noah 3.x tympanometry type</returns>
        private static TTympResult ToTTympResult(this TympType type)
        {
            switch (type)
            {
                case TympType.A:
                    return TTympResult.TYPE_A;
                case TympType.AD:
                    return TTympResult.TYPE_AD;
                case TympType.AS:
                    return TTympResult.TYPE_AS;
                case TympType.B:
                    return TTympResult.TYPE_B;
                case TympType.C:
                    return TTympResult.TYPE_C;
                case TympType.D:
                    return TTympResult.TYPE_D;
                case TympType.E:
                    return TTympResult.TYPE_E;
                case TympType.Unknown:
                    return TTympResult.TYPE_UNKNOWN;
                default:
                    return TTympResult.Undefined;
            }
        }

        #endregion

        #region TSignalType

        /// <summary>
        /// Converts signal type from Noah 4.81 to Noah 3.x
        /// </summary>
        /// <param name="signalType">signal type in Noah 4.81</param>
        /// <returns>signal type in Noah 3.x</returns>
        private static TSignalType ToTSignalType(this ReflexSignalType signalType)
        {
            switch (signalType)
            {
                // All pure-tone frequencies collapse to a single PureTone type; the actual
                // frequency is kept separately by ToFrequency.
                case ReflexSignalType.Freq250Hz:
                case ReflexSignalType.Freq500Hz:
                case ReflexSignalType.Freq1kHz:
                case ReflexSignalType.Freq2kHz:
                case ReflexSignalType.Freq3kHz:
                case ReflexSignalType.Freq4kHz:
                case ReflexSignalType.Freq6kHz:
                    return TSignalType.PureTone;
                case ReflexSignalType.BBN:
                    return TSignalType.BroadBandNoise;
                case ReflexSignalType.LBN:
                    return TSignalType.LowPassNoise;
                case ReflexSignalType.HBN:
                    return TSignalType.HighPassNoise;
                default:
                    return TSignalType.Undefined;
            }
        }

        #endregion

        #region TSignalOutput

        /// <summary>
        /// Converts signal output from Noah 4.81 to Noah 3.x
        /// </summary>
        /// <param name="stimulusOutput">signal output</param>
        /// <returns>signal output in Noah 3,x format</returns>
        private static TSignalOutput ToTSignalOutput(this StimulusOutput stimulusOutput)
        {
            switch (stimulusOutput)
            {
                case StimulusOutput.Ipsi:
                    return TSignalOutput.Ipsilateral;
                case StimulusOutput.Contra:
                    return TSignalOutput.Contralateral;
                default:
                    return TSignalOutput.Undefined;
            }
        }

        #endregion

        #region TRflxTestType

        /// <summary>
        /// Converts reflex test type from Noah 4.81 to Noah 3.x
        /// </summary>
        /// <param name="reflexType">reflex test type</param>
        /// <returns>reflex test type in Noah 3.x format</returns>
        private static TRflxTestType ToTRflxTestType(this ReflexType reflexType)
        {
            switch (reflexType)
            {
                case ReflexType.Screening:
                    return TRflxTestType.FixedLevel;
                case ReflexType.Threshold:
                    return TRflxTestType.AutoThresholdSearch;
                case ReflexType.Decay:
                    return TRflxTestType.Decay;
                default:
                    return TRflxTestType.Undefined;
            }
        }

        #endregion

        #region TComplCrv

        /// <summary>
        /// Converts compliance curve of tympanometry record from Noah 4.81 to Noah 3.x
        /// </summary>
        /// <param name="curve">compliance curve from Noah 4.81 tympanometry record</param>
        /// <returns>compliance curve in Noah 3.x format</returns>
        private static TComplCrv ToTComplCrv(this List<AdmittancePressurePoint> curve)
        {
            TComplCrv tcc = new TComplCrv
            {
                ComplUnit =
                    {
                        ArgUnit1 = TUnit.Milli_mho,
                        ArgUnit2 = TUnit.Milli_mho
                    }
            };

            // Longer curves are decimated to 250 points by taking the index at the ceiling of i
            // times step. For example, with 500 points the step is 2, giving indices 0, 2, 4 and
            // so on; the largest index, ceil(249 times step), stays below Count.
            if (curve.Count > 250)
            {
                double step = curve.Count / 250.0;
                double current = 0;
                for (int ind = 0; ind < 250; ind++)
                {
                    // Index zero is handled separately so the first sample is always kept; the
                    // accumulator then starts at one step.
                    if (ind > 0)
                    {
                        int position = (int)Math.Ceiling(current);
                        AdmittancePressurePoint entry = curve[position];
                        tcc.ComplPoint.Add(entry.ToTComplPoint());
                        current += step;
                    }
                    else
                    {
                        AdmittancePressurePoint start = curve[0];
                        current += step;
                        tcc.ComplPoint.Add(curve[0].ToTComplPoint());
                    }
                }
            }
            else
            {
                foreach (AdmittancePressurePoint entry in curve)
                {
                    tcc.ComplPoint.Add(entry.ToTComplPoint());
                }
            }

            return tcc;
        }

        /// <summary>
        /// Converts AdmittancePressurePoint from Noah 4.81 to TComplPoint for Noah 3.x
        /// </summary>
        /// <param name="app">Noah 4.81 Admittance over pressure point</param>
        /// <returns>pressure point for tympanometry in Noah 3.x format</returns>
        private static TComplPoint ToTComplPoint(this AdmittancePressurePoint app)
        {
            return new TComplPoint
            {
                Compliance = ToTComplVal(app.GetAdmittance(), 100),
                Pressure = (short)app.Pressure
            };
        }

        /// <summary>
        /// Converts a Noah 4.81 deflection time record to TReflexPoint entry for Noah 3.x
        /// </summary>
        /// <param name="dtp">Noah 4.81 DeflectionTime Point</param>
        /// <returns>TReflexPoint as single point of a reflex curve in Noah 3.x</returns>
        private static TReflexPoint ToTReflexPoint(this DeflectionTimePoint dtp)
        {
            return new TReflexPoint
            {
                Time = dtp.Time.ToShort(1000),
                Compliance = ToTComplVal(dtp.Deflection.ToShort(100), 1)
            };
        }

        #endregion

        #region TComplVal

        /// <summary>
        /// Converts a complex number into a Noah 3.x compliance value record
        /// </summary>
        /// <param name="z">complex number</param>
        /// <param name="factor">a scaling value to adapt to internal format</param>
        /// <returns>compliance value in Noah 3.x format</returns>
        private static TComplVal ToTComplVal(this System.Numerics.Complex z, double factor)
        {
            TComplVal tcv = new TComplVal
            {
                ArgCompl1 = z.Real.ToShort(factor),
                ArgCompl2 = z.Imaginary.ToShort(factor)
            };
            return tcv;
        }

        /// <summary>
        /// Converts a Noah 4.81 compliance value in TubeOpening on pressure time Noah 4.81 tracing to Noah 3.x TPressurePoint "structure"
        /// </summary>
        /// <param name="openings">list of Noah 4.81 TubeOpening</param>
        /// <returns>wrapper structure for "array" of pressures and times</returns>
        private static TPressurePointNUM_OF_ETFP_RESULTS ToETFPResult(this List<TubeOpening> openings)
        {
            TPressurePointNUM_OF_ETFP_RESULTS result = new TPressurePointNUM_OF_ETFP_RESULTS();
            foreach (TubeOpening o in openings)
            {
                if (o.Open != null)
                {
                    TPressurePoint tpp = new TPressurePoint
                    {
                        Pressure = (short)(o.Open.Pressure),
                        Time = Convert.ToInt16(o.Open.Time * 100)
                    };
                    result.Add(tpp);
                }
                if (o.Close != null)
                {
                    TPressurePoint tpp = new TPressurePoint
                    {
                        Pressure = (short)(o.Close.Pressure),
                        Time = Convert.ToInt16(o.Close.Time * 100)
                    };
                    result.Add(tpp);
                }
            }
            return result;
        }

        /// <summary>
        /// Converts a list of PressureTimePoint records from Noah 4.81 ETFP test curve into Noah 3.x TPressurePoint "structure"
        /// </summary>
        /// <param name="curve">list of Noah 4.81 PressureTimePoints from ETFP test curve</param>
        /// <returns>wrapper structure for "array" of pressures and times</returns>
        private static TPressurePoint200 ToTPressurePoint200(this List<PressureTimePoint> curve)
        {
            TPressurePoint200 result = new TPressurePoint200();

            // This uses the same ceiling-index decimation as the compliance curve, here limited to
            // 200 points.
            if (curve.Count > 200)
            {
                double step = curve.Count / 200.0;
                double current = 0;
                for (int ind = 0; ind < 200; ind++)
                {
                    if (ind > 0)
                    {
                        int position = (int)Math.Ceiling(current);
                        PressureTimePoint entry = curve[position];
                        result.Add(new TPressurePoint
                        {
                            Pressure = entry.Pressure.ToShort(),
                            Time = entry.Time.ToShort(100)
                        });
                        current += step;
                    }
                    else
                    {
                        PressureTimePoint start = curve[0];
                        current += step;
                        result.Add(new TPressurePoint
                        {
                            Pressure = start.Pressure.ToShort(),
                            Time = start.Time.ToShort(100)
                        });
                    }
                }
            }
            else
            {
                foreach (PressureTimePoint entry in curve)
                {
                    result.Add(new TPressurePoint
                    {
                        Pressure = entry.Pressure.ToShort(),
                        Time = entry.Time.ToShort(100)
                    });
                }
            }
            return result;
        }
        #endregion

        #region TCompliance

        /// <summary>
        /// Converts a Noah 4.81 complex number in mmho to Noah 3.x compliance
        /// </summary>
        /// <param name="z_mmho">complex number in mmho</param>
        /// <returns>Noah 3.x compliance record in mmho</returns>
        private static TCompliance ToTCompliance(this Complex z_mmho)
        {
            TCompliance tc = new TCompliance();
            // If either part is NaN, the whole value is marked invalid, with units Undefined and
            // both parts set to -32767.
            if (double.IsNaN(z_mmho.Re) || double.IsNaN(z_mmho.Im))
            {
                tc.ComplUnit.ArgUnit1 = TUnit.Undefined;
                tc.ComplUnit.ArgUnit2 = TUnit.Undefined;
                tc.ComplVal.ArgCompl1 = -32767;
                tc.ComplVal.ArgCompl2 = -32767;
            }
            else
            {
                tc.ComplUnit.ArgUnit1 = TUnit.Milli_mho;
                tc.ComplUnit.ArgUnit2 = TUnit.Milli_mho;
                tc.ComplVal.ArgCompl1 = z_mmho.Re.ToShort(100);
                tc.ComplVal.ArgCompl2 = z_mmho.Im.ToShort(100);
            }

            return tc;
        }

        /// <summary>
        /// Converts a Noah 4.81 pure float value in mho to Noah 3.x compliance
        /// </summary>
        /// <param name="y_mmho">float number in mmho</param>
        /// <returns>Noah 3.x compliance record in mmho</returns>
        private static TCompliance ToTCompliance(this double y_mmho)
        {
            TCompliance tc = new TCompliance();
            if (double.IsNaN(y_mmho))
            {
                tc.ComplUnit.ArgUnit1 = TUnit.Undefined;
                tc.ComplUnit.ArgUnit2 = TUnit.Undefined;
                tc.ComplVal.ArgCompl1 = -32767;
                tc.ComplVal.ArgCompl2 = -32767;
            }
            else
            {
                tc.ComplUnit.ArgUnit1 = TUnit.Milli_mho;
                tc.ComplUnit.ArgUnit2 = TUnit.Milli_mho;
                // A real-valued input is stored only in the second argument, with the first
                // argument set to zero.
                tc.ComplVal.ArgCompl1 = 0;
                tc.ComplVal.ArgCompl2 = y_mmho.ToShort(100);
            }

            return tc;
        }

        #endregion

        #region TGradient
        /// <summary>
        /// Converts a Noah 4.81 tympanometry width to a Noah 3.x gradient record (with invalid values)
        /// </summary>
        /// <param name="tw">tympanometry width</param>
        /// <returns>Noah 3.x tympanometry gradient record</returns>
        private static TGradient ToTGradient(this double tw)
        {
            // The width argument is not used; the gradient is always written as invalid.
            TGradient tg = new TGradient
            {
                GradientUnit = TUnit.Undefined,
                GradientVal =
                    {
                        ArgCompl1 = -32767,
                        ArgCompl2 = -32767
                    }
            };

            return tg;
        }

        #endregion

        #region TReflexCrv

        /// <summary>
        /// Converts a Noah 4.81 deflection curve to a Noah 3.x reflex curve
        /// </summary>
        /// <param name="curve">deflection curve from Noah 4.81 session</param>
        /// <returns>reflex curve for reflex test DB records (Noah 3.x)</returns>
        private static TReflexCrv ToTReflexCrv(this List<DeflectionTimePoint> curve)
        {
            TReflexCrv trc = new TReflexCrv();

            // This uses the same ceiling-index decimation as the compliance curve, here limited to
            // 128 points.
            if (curve.Count > 128)
            {
                double step = curve.Count / 128.0;
                double current = 0;
                for (int ind = 0; ind < 128; ind++)
                {
                    if (ind > 0)
                    {
                        int position = (int)Math.Ceiling(current);
                        DeflectionTimePoint entry = curve[position];
                        trc.ReflexPoint.Add(entry.ToTReflexPoint());
                        current += step;
                    }
                    else
                    {
                        DeflectionTimePoint start = curve[0];
                        current += step;
                        trc.ReflexPoint.Add(start.ToTReflexPoint());
                    }
                }
            }
            else
            {
                foreach (DeflectionTimePoint entry in curve)
                {
                    trc.ReflexPoint.Add(entry.ToTReflexPoint());
                }
            }

            return trc;
        }

        #endregion

        #region misc

        /// <summary>
        /// Converts a double into a short (internal format)
        /// </summary>
        /// <param name="d">a double to be converted</param>
        /// <param name="factor">a scaling value to adapt to internal format</param>
        /// <returns>a short value as impedeance internal format</returns>
        private static short ToShort(this double d, double factor = 1)
        {
            // NaN maps to the -32767 invalid marker. Scaled values are clamped to the range -32767
            // to 32766, so 32767 is never produced. Convert.ToInt16 rounds halves to even, so 2.5
            // becomes 2.
            if (double.IsNaN(d))
            {
                return -32767;
            }

            double x = d * factor;
            if (x > 32766)
            {
                return 32766;
            }

            if (x < -32767)
            {
                return -32767;
            }

            return Convert.ToInt16(x);
        }

        private static TBool ToTBool(this bool boolValue)
        {
            return boolValue ? TBool.True : TBool.False;
        }

        #endregion

        /// <summary>
        /// Converts double deflection into TComplVal for Reflex test
        /// </summary>
        /// <param name="deflection">deflection value</param>
        /// <returns>TComplVal with deflection equals InternalCalculationFormat Deflection</returns>
        internal static TComplVal ToTComplVal(double deflection)
        {
            // Unlike ToShort, there is no NaN handling or clamping here: Convert.ToInt16 throws
            // OverflowException outside the short range.
            return new TComplVal() { ArgCompl1 = Convert.ToInt16(deflection), ArgCompl2 = 0 };
        }

        #endregion

    }
}
