/*
 * Converts impedance measurement sessions stored in several formats into the ImpedanceSession
 * model. ToImpedanceSession picks a converter from the runtime type of its argument. The oldest
 * format goes through From_Impedance100, which filters its tympanometry, ETF perforated and reflex
 * tests and passes each kept test to its own builder. These builders share stateless extension
 * helpers that map enums, scale raw Int16 fields to doubles, and read -Int16.MaxValue (and in
 * several helpers Int16.MaxValue) as "no value", giving NaN, zero or a default instead. Compliance
 * values are scaled by unit and may have their real and imaginary parts swapped before they enter
 * a curve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Data.Common;

namespace BriteMex.Data.Impedance100_3
{
    /// <summary>
    /// Holds only static conversion methods and no state, so the methods can be called in any
    /// order.
    /// </summary>
    public static class ConvertFrom
    {
        /// <summary>
        /// Type tests run top to bottom and the first match wins. Input of format 100_1 is first
        /// lifted to 100_2 and then converted by the 100_2 converter. A null argument matches no
        /// `is` test, so it gets the same empty session as an unknown type.
        /// </summary>
        public static ImpedanceSession ToImpedanceSession(Object publicData)
        {
            if (publicData is IxbeVel.XmlActionSerializer.Interface.XmlMeasurementData)
            {
                var xmlMd = publicData as IxbeVel.XmlActionSerializer.Interface.XmlMeasurementData;
                // The XML payload is deserialized straight into the target model with no field
                // mapping.
                var session =
                   NorsaVel.GenericXmlSerializer.GenericXmlSerializer.XmlStringToObject<ImpedanceSession>(xmlMd.XmlData, null);
                return session;
            }
            else if (publicData is BriteMex.Data.Impedance100_Zodiac.TImpedanceSession)
                return ConvertFrom100_ZodiLink.From_Impedance100_ZodiLink(publicData as BriteMex.Data.Impedance100_Zodiac.TImpedanceSession);
            else if (publicData is BriteMex.Data.Impedance100_2.TImpedanceSession)
                return ConvertFrom100_2.From_Impedance100_2(publicData as BriteMex.Data.Impedance100_2.TImpedanceSession);
            else if (publicData is TImpedanceSessionNoah)
                return ((TImpedanceSessionNoah)(publicData)).XmlSession();
            else if (publicData is BriteMex.Data.Impedance100_1.TImpedanceSession)
                return ConvertFrom100_2.From_Impedance100_2(BriteMex.Data.Impedance100_2.TImpedanceSession.FromFormat100_X(publicData as BriteMex.Data.Impedance100_1.TImpedanceSession));
            else if (publicData is BriteMex.Data.Impedance100.TImpedanceSession)
                return From_Impedance100(publicData as BriteMex.Data.Impedance100.TImpedanceSession);
            // Any unrecognized input yields an empty session rather than an exception.
            return new ImpedanceSession();
        }

        /// <summary>
        /// Builds a new session and copies only the tests that pass each list's checks, keeping
        /// their original order.
        /// </summary>
        internal static ImpedanceSession From_Impedance100(BriteMex.Data.Impedance100.TImpedanceSession imp100)
        {
            var session = new ImpedanceSession();

            for (int i = 0; i < imp100.TympTest.Count; i++)
            {
                var tt1 = imp100.TympTest[i];
                // The first compliance point is indexed directly, so a kept tympanometry test must
                // have a valid point at index 0.
                if (tt1.IsValid() && tt1.ComplCrv.IsValid() && tt1.ComplCrv.ComplPoint[0].IsValid())
                {
                    var tt = ConvertFrom.FromTTympTest(tt1);
                    session.TympTests.Add(tt);
                }
            }

            for (int i = 0; i < imp100.EtfPerforatedTest.Count; i++)
            {
                var tt1 = imp100.EtfPerforatedTest[i];
                // AreAllValues0 is true for an empty list, so this check also drops tests with no
                // pressure points. FromTEtfPerfTest relies on that, because its Min and Max calls
                // throw on an empty curve.
                if (tt1.IsValid() && tt1.PressurePoint.IsValid() && !AreAllValues0(tt1.PressurePoint))
                {
                    var tt = ConvertFrom.FromTEtfPerfTest(tt1);
                    session.ETFPTests.Add(tt);
                }
            }

            for (int i = 0; i < imp100.ReflexTest.Count; i++)
            {
                var tt1 = imp100.ReflexTest[i];
                // The reflex curve must be valid and hold at least one nonzero compliance or time
                // value. As with pressure points, an empty curve counts as all zero.
                if (tt1.IsValid() && tt1.ImpMeasCond.IsValid() && tt1.ReflexCrv.ReflexPoint.IsValid() && !AreAllValues0(tt1.ReflexCrv)
                     )
                {
                    var test = ConvertFrom.FromTReflexTest(tt1);
                    session.ReflexTests.Add(test);
                }
            }
            return session;
        }

        /// <summary>
        /// Int16.MaxValue (32767) and -Int16.MaxValue (-32767) mark a missing value and are
        /// replaced by the fallback. For example, a stored ProbeFreq of 32767 becomes 226.
        /// Int16.MinValue (-32768) is passed through unchanged.
        /// </summary>
        private static Int32 ValueWithFallback(Int32 v, Int32 fallback)
        {
            if (v == Int16.MaxValue)
                return fallback;
            if (v == -Int16.MaxValue)
                return fallback;
            return v;
        }
        /// <summary>
        /// This overload applies the same sentinel rule to Int16 values. It casts the fallback to
        /// Int16, so the fallback must fit in that range.
        /// </summary>
        private static Int16 ValueWithFallback(Int16 v, Int32 fallback)
        {
            if (v == Int16.MaxValue)
                return (Int16)fallback;
            if (v == -Int16.MaxValue)
                return (Int16)fallback;
            return v;
        }
        /// <summary>
        /// Builds one reflex test from the measurement conditions and the curve. All timing and
        /// stimulus-range fields start as NaN and are only set again when the curve has points.
        /// </summary>
        internal static ReflexTest FromTReflexTest(BriteMex.Data.Impedance100.TReflexTest t1)
        {
            var reflexTest = new ReflexTest()
            {
                PreTime = Double.NaN, // bugfix for Noah3 default values
                StimTime = Double.NaN,
                PostTime = Double.NaN,// bugfix for Noah3 default values
                StimulusStartLevel = Double.NaN,
                StimulusMaxLevel = Double.NaN,
                StimulusIncrementLevel = Double.NaN,
                HalfDeflectionTime = Double.NaN,
                StimulusLevel = 0.1 * t1.ImpMeasCond.SignalLevel,
                SignalType = t1.ImpMeasCond.SignalType.FromTSignalType(t1.ImpMeasCond.Frequency),
                ReflexType = t1.ImpMeasCond.TestType.FromTRflxTestType(),
                StimulusOutput = t1.ImpMeasCond.SignalOutput.FromTSignalOutput(),
                Pressure = t1.ImpMeasCond.Pressure,
                ProbeToneFrequency = ValueWithFallback(t1.ImpMeasCond.ProbeFreq, 226),
                Curve = t1.ReflexCrv.FromTReflexCrv(),
                ThresholdStatus = (t1.Result == BriteMex.Data.Impedance100.TReflexResult.ImpTRUE ? ThresholdStatus.Manuel :ThresholdStatus.NoStatus)
            };

            // When the curve has points, pre and post times are set to zero and the stimulus time
            // is the largest point time in seconds. For example, points at 0.2, 1.5 and 0.9 give a
            // StimTime of 1.5, even if 1.5 is not the last point.
            if (reflexTest.Curve.Count != 0)
            {
                reflexTest.PreTime = 0.0;
                reflexTest.PostTime = 0.0;
                reflexTest.StimTime = reflexTest.Curve.Select(p => p.Time).Max();
            }
            return reflexTest;
        }

        /// <summary>
        /// Returns false at the first point whose first compliance argument or pressure is nonzero.
        /// The second compliance argument is not examined. An empty curve returns true.
        /// </summary>
        private static bool AreAllValues0(BriteMex.Data.Impedance100.TComplCrv curve)
        {
            for (int i = 0; i < curve.ComplPoint.Count; i++)
            {
                if (curve.ComplPoint[i].Compliance.ArgCompl1 != 0)
                    return false;
                if (curve.ComplPoint[i].Pressure != 0)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// The reflex version tests the first compliance argument and the time of each point. It
        /// returns true for an empty curve.
        /// </summary>
        private static bool AreAllValues0(BriteMex.Data.Impedance100.TReflexCrv curve)
        {
            for (int i = 0; i < curve.ReflexPoint.Count; i++)
            {
                if (curve.ReflexPoint[i].Compliance.ArgCompl1 != 0)
                    return false;
                if (curve.ReflexPoint[i].Time != 0)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// The pressure-point version tests pressure and time. It returns true for an empty list.
        /// </summary>
        private static bool AreAllValues0(BriteMex.Data.Impedance100.TPressurePoint200 curve)
        {
            for (int i = 0; i < curve.Count; i++)
            {
                if (curve[i].Pressure != 0)
                    return false;
                if (curve[i].Time != 0)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Produces one TympTest for each compliance curve that is valid, non-empty and not all
        /// zero. The test takes its peak pressure from Pressure at the same index as the curve.
        /// Static admittance, ratio and width stay NaN, and the type stays Unknown.
        /// </summary>
        internal static List<TympTest> FromTEtfIntactTest(BriteMex.Data.Impedance100.TEtfIntactTest tt1)
        {
            var trace = new List<TympTest>();
            for (int i = 0; i < tt1.ComplCrv.Count; i++)
            {
                if (tt1.ComplCrv[i].IsValid() && tt1.ComplCrv[i].ComplPoint.Count != 0 && !AreAllValues0(tt1.ComplCrv[i]))
                {
                    var tt = new TympTest()
                                 {
                                     RecordMode = tt1.MeasCond.RecordMode.FromTRecordMode(),
                                     ProbeToneFrequency = tt1.MeasCond.ProbeFreq,
                                     SweepDirection = (tt1.MeasCond.SweepSpeed > 0) ? SweepDirection.Positive : SweepDirection.Negative,
                                     SweepSpeed = Math.Abs(tt1.MeasCond.SweepSpeed.FromShortToInt()),
                                     Tpp = tt1.Pressure[i],
                                     Ecv = tt1.CanalVolume.FromTCompliance(false).Magnitude,

                                     StaticAdmittance = double.NaN,
                                     TympType = TympType.Unknown,
                                     Ratio = double.NaN,
                                     Tw = Double.NaN,
                                     Included = true,
                                     TympTypeUser = false,
                                 };
                    // This must run after the initializer, because the curve conversion reads
                    // RecordMode and Ecv from the test.
                    tt.UpdateFromTComplCrv(tt1.ComplCrv[i]);
                    trace.Add(tt);
                }
            }
            return trace;
        }
        /// <summary>
        /// Rebuilds the curve from the compliance points and stops at the first invalid point, so
        /// every point after it is dropped. Each value is converted with the real/imaginary swap
        /// turned on.
        /// </summary>
        internal static void UpdateFromTComplCrv(this TympTest t, BriteMex.Data.Impedance100.TComplCrv tcc)
        {
            var arr = tcc.ComplPoint;
            var cu = tcc.ComplUnit;
            t.Curve = new List<AdmittancePressurePoint>(arr.Count);
            for (int i = 0; i < arr.Count; i++)
            {
                var tp = arr[i];
                if (!tp.IsValid())
                    break;

                var v = tp.Compliance.FromTComplVal(cu, true).SystemComplex;
                // Hvis red skjerm, normaliseres det i Noah3
                if (t.RecordMode == TympRecordMode.NonCompensated)
                    v += new System.Numerics.Complex(0, t.Ecv);

                t.Curve.Add(new AdmittancePressurePoint(tp.Pressure, v));
            }
            // The baseline is the G and B of the point with the highest pressure. Because the
            // comparison is strict, the first point at that pressure wins; pressures 200, 400, 400
            // select the first 400. If the curve is empty, Baseline keeps its previous value.
            if (t.Curve.Count > 0)
            {
                double pMax = Double.MinValue;
                foreach (var p in t.Curve)
                {
                    if (p.Pressure > pMax)
                    {
                        t.Baseline = new Complex(p.G, p.B);
                        pMax = p.Pressure;
                    }
                }
            }
        }

        /// <summary>
        /// Every pressure point goes into the curve with no validity filter. Sentinel pressures or
        /// times therefore become NaN rather than being skipped.
        /// </summary>
        internal static ETFPTest FromTEtfPerfTest(BriteMex.Data.Impedance100.TEtfPerfTest tt1)
        {
            var etfp = new ETFPTest();
            etfp.Curve = new List<PressureTimePoint>();
            for (int i = 0; i < tt1.PressurePoint.Count; i++)
            {
                var p = tt1.PressurePoint[i];
                var ptp = new PressureTimePoint()
                    {
                        Pressure = p.Pressure.FromShortToDouble(),
                        Time = Math.Round(0.01 * p.Time.FromShortToDouble(), 4)
                    };
                etfp.Curve.Add(ptp);
            }
            etfp.TubeOpenings = new List<TubeOpening>();
            // OpenPoint must be of same length as ClosePoints, unlike Noah3
            for (int i = 0; i < tt1.OpenPoint.Count && i < tt1.ClosePoint.Count; i++)
            {
                var open = tt1.OpenPoint[i];
                var close = tt1.ClosePoint[i];

                double tOpen = 0.0;
                double tClose = 0.0;
                // Looks for a segment where pressure rises through the open or close value and
                // records that segment's start time. The loop does not stop at a match, so the
                // last crossing wins. If there is no crossing, the time stays 0.0.
                for (int j = 1; j < etfp.Curve.Count; j++)
                {
                    var p1 = etfp.Curve[j-1];
                    var p2 = etfp.Curve[j];
                    if (p1.Pressure <= open && p2.Pressure >= open)
                        tOpen = p1.Time;
                    if (p1.Pressure <= close && p2.Pressure >= close)
                        tClose = p1.Time;
                }
                var to = new TubeOpening(new PressureTimePoint()
                {
                    Time = tOpen,
                    Pressure = open,
                },
                new PressureTimePoint()
                {
                    Time= tClose,
                    Pressure = close,
                });

                etfp.TubeOpenings.Add(to);
            }

            // Enumerable.Min and Max throw on an empty curve. From_Impedance100 only calls this
            // method after AreAllValues0 has rejected empty lists.
            etfp.NegativePressure = etfp.Curve.Min(tp => tp.Pressure);
            etfp.PositivePressure= etfp.Curve.Max(tp => tp.Pressure);
            // These sweep values are fixed and are not read from the stored test.
            etfp.SweepSpeed = 0;
            etfp.SweepDirection = SweepDirection.Negative;

            return etfp;
        }

        /// <summary>
        /// Builds a tympanometry test. Peak pressure and sweep speed pass through the sentinel
        /// helpers. Static admittance is the magnitude of the swapped MaxCompl, rounded to 4
        /// decimals.
        /// </summary>
        internal static TympTest FromTTympTest(BriteMex.Data.Impedance100.TTympTest t1)
        {
            var tt = new TympTest()
                         {
                             RecordMode = t1.MeasCond.RecordMode.FromTRecordMode(),
                             ProbeToneFrequency = t1.MeasCond.ProbeFreq,
                             SweepDirection = (t1.MeasCond.SweepSpeed > 0) ? SweepDirection.Positive : SweepDirection.Negative,
                             SweepSpeed = System.Math.Abs(t1.MeasCond.SweepSpeed.FromShortToInt()),
                             Tpp = t1.Pressure.FromShortToDouble(),
                             Ecv = t1.CanalVolume.FromTCompliance(false).Magnitude,
                             StaticAdmittance = System.Math.Round(t1.MaxCompl.FromTCompliance(true).SystemComplex.Magnitude, 4),
                             TympType = t1.Result.FromTTympResult(),
                             Included = true,
                             TympTypeUser = false,
                         };
            // A gradient stored in Deka_Pascal is a width and goes to Tw. Any other unit is
            // treated as a ratio. Whichever field is not set stays NaN.
            if (t1.Gradient.GradientUnit == BriteMex.Data.Impedance100.TUnit.Deka_Pascal)
            {
                tt.Ratio = double.NaN;
                tt.Tw = FromTGradient(t1.Gradient);
            }
            else
            {
                tt.Ratio = FromTGradient(t1.Gradient);
                tt.Tw = double.NaN;
            }
            // The curve is built before the Ecv and probe-tone corrections below, so any
            // non-compensated offset added to the curve uses the raw Ecv.
            tt.UpdateFromTComplCrv(t1.ComplCrv);
            // An Ecv of zero is read as "not measured".
            if (tt.Ecv == 0.0)
                tt.Ecv = Double.NaN;
            // A missing probe tone, stored as zero or as either sentinel, defaults to 226 Hz.
            if (tt.ProbeToneFrequency == 0 || tt.ProbeToneFrequency == Int16.MaxValue || tt.ProbeToneFrequency == -Int16.MaxValue)
                tt.ProbeToneFrequency = 226;
            // For other tones Ecv is scaled by 226/frequency. For example, at 1000 Hz an Ecv of
            // 2.0 becomes 0.452. NaN stays NaN.
            if (tt.ProbeToneFrequency != 226)// Correct Ecv to real tone
                tt.Ecv *= 226.0 / tt.ProbeToneFrequency;
            return tt;
        }
        /// <summary>
        /// Every value other than Non_Compensated, Undefined included, maps to Compensated.
        /// </summary>
        internal static TympRecordMode FromTRecordMode(this BriteMex.Data.Impedance100.TRecordMode recordMode)
        {
            switch (recordMode)
            {
                case BriteMex.Data.Impedance100.TRecordMode.Compensated:
                    return TympRecordMode.Compensated;
                case BriteMex.Data.Impedance100.TRecordMode.Non_Compensated:
                    return TympRecordMode.NonCompensated;
                default:
                    return TympRecordMode.Compensated;
            }
        }
        /// <summary>
        /// Undefined and any unlisted result map to Unknown.
        /// </summary>
        internal static TympType FromTTympResult(this BriteMex.Data.Impedance100.TTympResult tympResult)
        {
            if (tympResult != BriteMex.Data.Impedance100.TTympResult.Undefined)
            {
                switch (tympResult)
                {
                    case BriteMex.Data.Impedance100.TTympResult.TYPE_A:
                        return TympType.A;
                    case BriteMex.Data.Impedance100.TTympResult.TYPE_AD:
                        return TympType.AD;
                    case BriteMex.Data.Impedance100.TTympResult.TYPE_AS:
                        return TympType.AS;
                    case BriteMex.Data.Impedance100.TTympResult.TYPE_B:
                        return TympType.B;
                    case BriteMex.Data.Impedance100.TTympResult.TYPE_C:
                        return TympType.C;
                    case BriteMex.Data.Impedance100.TTympResult.TYPE_D:
                        return TympType.D;
                    case BriteMex.Data.Impedance100.TTympResult.TYPE_E:
                        return TympType.E;
                    case BriteMex.Data.Impedance100.TTympResult.TYPE_UNKNOWN:
                        return TympType.Unknown;
                    default:
                        break;
                }
            }
            return TympType.Unknown;
        }
        /// <summary>
        /// Unlisted test types fall back to Threshold.
        /// </summary>
        internal static ReflexType FromTRflxTestType(this BriteMex.Data.Impedance100.TRflxTestType reflexType)
        {
            switch (reflexType)
            {
                case BriteMex.Data.Impedance100.TRflxTestType.FixedLevel:
                    return ReflexType.Screening;
                case BriteMex.Data.Impedance100.TRflxTestType.AutoThresholdSearch:
                    return ReflexType.Threshold;
                case BriteMex.Data.Impedance100.TRflxTestType.Decay:
                    return ReflexType.Decay;
                case BriteMex.Data.Impedance100.TRflxTestType.Latency:
                    return ReflexType.Latency;
                default:
                    return ReflexType.Threshold;
            }
        }
        /// <summary>
        /// Undefined and unlisted signal types give None. NarrowBandNoise, and a pure tone at any
        /// frequency other than the six listed ones, give Unknown.
        /// </summary>
        internal static ReflexSignalType FromTSignalType(this BriteMex.Data.Impedance100.TSignalType signalType, Int16 frequency)
        {
            if (signalType != BriteMex.Data.Impedance100.TSignalType.Undefined)
            {
                switch (signalType)
                {
                    case BriteMex.Data.Impedance100.TSignalType.NarrowBandNoise:
                        return ReflexSignalType.Unknown;
                    case BriteMex.Data.Impedance100.TSignalType.PureTone:
                        {
                            // The frequency must match exactly. For example, 750 Hz falls to the
                            // default branch.
                            switch (frequency)
                            {
                                case 250:
                                    return ReflexSignalType.Freq250Hz;
                                case 500:
                                    return ReflexSignalType.Freq500Hz;
                                case 1000:
                                    return ReflexSignalType.Freq1kHz;
                                case 2000:
                                    return ReflexSignalType.Freq2kHz;
                                case 3000:
                                    return ReflexSignalType.Freq3kHz;
                                case 4000:
                                    return ReflexSignalType.Freq4kHz;
                                default:
                                    return ReflexSignalType.Unknown;
                            }
                        }
                    case BriteMex.Data.Impedance100.TSignalType.BroadBandNoise:
                        return ReflexSignalType.BBN;
                    case BriteMex.Data.Impedance100.TSignalType.LowPassNoise:
                        return ReflexSignalType.LBN;
                    case BriteMex.Data.Impedance100.TSignalType.HighPassNoise:
                        return ReflexSignalType.HBN;
                    default:
                        break;
                }
            }
            return ReflexSignalType.None;
        }

        /// <summary>
        /// Every value other than Ipsilateral maps to Contra.
        /// </summary>
        internal static StimulusOutput FromTSignalOutput(this BriteMex.Data.Impedance100.TSignalOutput signalOutput)
        {
            switch (signalOutput)
            {
                case BriteMex.Data.Impedance100.TSignalOutput.Ipsilateral:
                    return StimulusOutput.Ipsi;
                case BriteMex.Data.Impedance100.TSignalOutput.Contralateral:
                    return StimulusOutput.Contra;
                default:
                    return StimulusOutput.Contra;
            }
        }
        /// <summary>
        /// Both compliance arguments are scaled with the first unit only. Invalid points are
        /// skipped, whereas UpdateFromTComplCrv stops at the first invalid point.
        /// </summary>
        internal static List<DeflectionTimePoint> FromTReflexCrv(this BriteMex.Data.Impedance100.TReflexCrv curve)
        {
            var dtps = new List<DeflectionTimePoint>();
            var du = curve.ComplUnit.ArgUnit1;
            for (int i = 0; i < curve.ReflexPoint.Count; i++)
            {
                var tp = curve.ReflexPoint[i];
                if (tp.IsValid())
                {
                    var dtp = new DeflectionTimePoint()
                    {
                        Time = Math.Round(0.001 * tp.Time, 4),
                        Deflection = tp.Compliance.FromTComplValToSigned(du),
                        DeflectionPhase = 0.0,
                    };
                    dtps.Add(dtp);
                }
            }
            return dtps;
        }


        /// <summary>
        /// Reads the results as alternating open and close entries: index 2i opens and 2i+1 closes.
        /// An invalid entry gives a null Open or Close, and the pair is still added.
        /// </summary>
        internal static List<TubeOpening> FromTPressurePointNUM_OF_ETFP_RESULTS(
            this BriteMex.Data.Impedance100_1.TPressurePointNUM_OF_ETFP_RESULTS results)
        {
            var tubeOpenings = new List<TubeOpening>();
            if (!results.IsValid() || results.Count == 0)// Must be data
                return tubeOpenings;

            // The pair count is half of Count, rounded up when Count is odd. For example, 6
            // entries give 3 pairs.
            var n = results.Count / 2; // NUM_OF_ETFP_RESULTS/2
            if (results.Count % 2 != 0) // Move one, if odd number of pressure points
                ++n;
            for (int i = 0; i < n; i++)
            {
                var tpOpen = results[2 * i];
                var tpClose = results[2 * i + 1];
                tubeOpenings.Add(new TubeOpening
                {
                    Open = tpOpen.IsValid()
                        ? new PressureTimePoint()
                        {
                            Time = Math.Round(0.01 * tpOpen.Time, 4),
                            Pressure = tpOpen.Pressure,
                        } : null,
                    Close = tpClose.IsValid()
                        ? new PressureTimePoint()
                        {
                            Time = Math.Round(0.01 * tpClose.Time, 4),
                            Pressure = tpClose.Pressure,
                        } : null,
                });
            }

            return tubeOpenings;
        }
        /// <summary>
        /// Skips invalid points and copies pressure without conversion. Times are scaled from
        /// hundredths, so 125 becomes 1.25.
        /// </summary>
        internal static List<PressureTimePoint> FromTPressurePoint200(this BriteMex.Data.Impedance100.TPressurePoint200 tPressurePoint200)
        {
            var curve = new List<PressureTimePoint>();
            foreach (BriteMex.Data.Impedance100.TPressurePoint tp in tPressurePoint200)
            {
                if (tp.IsValid())
                {
                    var el = new PressureTimePoint()
                    {
                        Time = Math.Round(0.01 * tp.Time, 4),
                        Pressure = tp.Pressure,
                    };
                    curve.Add(el);
                }
            }
            return curve;
        }
        /// <summary>
        /// An invalid compliance becomes (NaN, NaN). Callers then take Magnitude, which gives NaN.
        /// </summary>
        internal static Complex FromTCompliance(this BriteMex.Data.Impedance100.TCompliance tc, bool correctReIm)
        {
            if (!tc.IsValid())
                return new Complex(Double.NaN, Double.NaN);
            return tc.ComplVal.FromTComplVal(tc.ComplUnit, correctReIm); ;
        }
        /// <summary>
        /// Both sentinels become NaN. Any other value is widened unchanged.
        /// </summary>
        internal static double FromShortToDouble(this Int16 v)
        {
            if (v == Int16.MaxValue || v == -Int16.MaxValue)
                return double.NaN;
            return v;
        }
        /// <summary>
        /// Both sentinels become 0, so the result can be used directly as a speed.
        /// </summary>
        internal static int FromShortToInt(this Int16 v)
        {
            if (v == Int16.MaxValue || v == -Int16.MaxValue)
                return 0;
            return v;
        }
        /// <summary>
        /// Each argument is scaled with its own unit. Because -Int16.MaxValue already became 0 in
        /// FromTComplValTo_mmho, a missing second argument can trigger the swap.
        /// </summary>
        internal static Complex FromTComplVal(this BriteMex.Data.Impedance100.TComplVal tv, BriteMex.Data.Impedance100.TComplUnit cu, bool correctReIm)
        {
            if (!tv.IsValid())
                return new Complex(Double.NaN, Double.NaN);
            double re = FromTComplValTo_mmho(tv.ArgCompl1, cu.ArgUnit1);
            double im = FromTComplValTo_mmho(tv.ArgCompl2, cu.ArgUnit2);
            // Hvis skjerm = rød: Normaliser respons med EF-vektor
            if (correctReIm && re != 0.0 && im == 0.0)
            {
                return new Complex(im, re);
            }
            return new Complex(re, im);
        }
        /// <summary>
        /// Returns the magnitude with a minus sign if either component is negative. For example,
        /// raw -300 and 400 at a factor of 0.01 give -3 and 4, so the result is -5.
        /// </summary>
        internal static double FromTComplValToSigned(this BriteMex.Data.Impedance100.TComplVal tv, BriteMex.Data.Impedance100.TUnit cu)
        {
            double re = FromTComplValTo_mmho(tv.ArgCompl1, cu);
            double im = FromTComplValTo_mmho(tv.ArgCompl2, cu);
            if (Double.IsNaN(re) || Double.IsNaN(im))
                return Double.NaN;
            System.Numerics.Complex c = new System.Numerics.Complex(re, im);
            if (re < 0 || im < 0)
                return -c.Magnitude;
            return c.Magnitude;
        }
        /// <summary>
        /// Only -Int16.MaxValue is read as "no value" here, and it gives 0. For example, 123 in
        /// Micro_mho gives 0.123.
        /// </summary>
        internal static double FromTComplValTo_mmho(Int16 v, BriteMex.Data.Impedance100.TUnit unit)
        {
            if (v == -Int16.MaxValue)
                return 0;
            return Math.Round(v * FromTUnitTo_mmho(unit), 6);
        }
        /// <summary>
        /// Unlike the curve builders, this method applies no validity check to the point itself.
        /// </summary>
        public static AdmittancePressurePoint FromTComplPoint(this BriteMex.Data.Impedance100.TComplPoint p,
            BriteMex.Data.Impedance100.TComplUnit cu, bool correctReIm)
        {
            return new AdmittancePressurePoint(p.Pressure,
                p.Compliance.FromTComplVal(cu, correctReIm).SystemComplex);
        }
        /// <summary>
        /// Undefined and unlisted units use a factor of 1.0.
        /// </summary>
        internal static double FromTUnitTo_mmho(BriteMex.Data.Impedance100.TUnit unit)
        {
            if (unit != BriteMex.Data.Impedance100.TUnit.Undefined)
            {
                switch (unit)
                {
                    case BriteMex.Data.Impedance100.TUnit.CubicCentiMetre_100:
                        return 0.01;
                    case BriteMex.Data.Impedance100.TUnit.MilliLitre_100:
                        return 0.01;
                    case BriteMex.Data.Impedance100.TUnit.Milli_mho:
                        return 0.01;
                    case BriteMex.Data.Impedance100.TUnit.Degree_3600:
                        return 1.0;
                    case BriteMex.Data.Impedance100.TUnit.Deka_Pascal:
                        return 1.0;
                    case BriteMex.Data.Impedance100.TUnit.MicroLitre:
                        return 0.001;
                    case BriteMex.Data.Impedance100.TUnit.Micro_mho:
                        return 0.001;
                    default:
                        break;
                }
            }
            return 1.0;
        }
        /// <summary>
        /// Missing values give 0.0. The scaled value is not rounded, unlike FromTComplValTo_mmho.
        /// </summary>
        internal static double FromTGradient(short v, BriteMex.Data.Impedance100.TUnit unit)
        {
            if (v == -Int16.MaxValue)
                return 0.0;
            return v * FromTUnitTo_Gradient(unit);
        }
        /// <summary>
        /// This gradient table differs from the mmho table only for Milli_mho and Degree_3600,
        /// which both use 0.1 here.
        /// </summary>
        internal static double FromTUnitTo_Gradient(BriteMex.Data.Impedance100.TUnit unit)
        {
            if (unit != BriteMex.Data.Impedance100.TUnit.Undefined)
            {
                switch (unit)
                {
                    case BriteMex.Data.Impedance100.TUnit.CubicCentiMetre_100:
                        return 0.01;
                    case BriteMex.Data.Impedance100.TUnit.MilliLitre_100:
                        return 0.01;
                    case BriteMex.Data.Impedance100.TUnit.Milli_mho:
                        return 0.1;
                    case BriteMex.Data.Impedance100.TUnit.Degree_3600:
                        return 0.1;
                    case BriteMex.Data.Impedance100.TUnit.Deka_Pascal:
                        return 1.0;
                    case BriteMex.Data.Impedance100.TUnit.MicroLitre:
                        return 0.001;
                    case BriteMex.Data.Impedance100.TUnit.Micro_mho:
                        return 0.001;
                    default:
                        break;
                }
            }
            return 1.0;
        }
        /// <summary>
        /// Returns the magnitude of both scaled arguments. For example, 30 and 40 in Deka_Pascal
        /// give 50. An invalid gradient gives NaN.
        /// </summary>
        internal static double FromTGradient(BriteMex.Data.Impedance100.TGradient tg)
        {
            if (!tg.IsValid())
                return Double.NaN;
            var re = FromTGradient(tg.GradientVal.ArgCompl1, tg.GradientUnit);
            var im = FromTGradient(tg.GradientVal.ArgCompl2, tg.GradientUnit);
            return new Complex(re, im).SystemComplex.Magnitude;
        }
        internal static bool FromTReflexResult(this BriteMex.Data.Impedance100.TReflexResult result)
        {
            return result == BriteMex.Data.Impedance100.TReflexResult.ImpTRUE;
        }
        internal static bool FromTBool(this BriteMex.Data.Common.TBool b)
        {
            return b == TBool.True;
        }
        /// <summary>
        /// Invalid marks are skipped, so the list can be shorter than the mark array.
        /// </summary>
        internal static List<double> FromTDeflectionMark5ToTimes(this BriteMex.Data.Impedance100_1.TDeflectionMark5 marks)
        {
            var tm = new List<double>();
            foreach (BriteMex.Data.Impedance100_1.TDeflectionMark mark in marks)
            {
                if (mark.IsValid())
                    tm.Add(FromTTime1000(mark.Time));
            }
            return tm;
        }
        /// <summary>
        /// Values are stored in tenths of a dB, so 655 becomes 65.5. The missing-value sentinel
        /// gives NaN.
        /// </summary>
        internal static double FromTdB10(this Int16 val)
        {
            if (val == -Int16.MaxValue)
                return Double.NaN;
            return Math.Round(0.1 * val, 1);
        }
        /// <summary>
        /// Stored in thousandths and rounded to 3 decimals, so 1500 becomes 1.5.
        /// </summary>
        internal static double FromTTime1000(this Int16 val)
        {
            if (val == -Int16.MaxValue)
                return Double.NaN;
            return Math.Round(0.001 * val, 3);
        }
        /// <summary>
        /// Stored in hundredths and rounded to 2 decimals, so 250 becomes 2.5.
        /// </summary>
        internal static double FromTTime100(this Int16 val)
        {
            if (val == -Int16.MaxValue)
                return Double.NaN;
            return Math.Round(0.01 * val, 2);
        }
    }
}
