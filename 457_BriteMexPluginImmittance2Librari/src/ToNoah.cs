/*
 * Converts immittance test results (acoustic reflex, tympanometry and ETFP tests) from the IxbeVel
 * interface model into the matching BriteMex.Data.Impedance100_3 record types. Each public
 * per-item converter builds a new record, copies the measured fields and maps enums through the
 * private Convert extension overloads. It then calls ToNoahBaseTest to fill the header fields
 * every test type shares. The list overloads convert item by item, and only the tympanometry list
 * comes back in reversed order. The class holds no state, so the methods can be called in any
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Noah = BriteMex.Data.Impedance100_3;
using IxbeVel.Immittance.DataModel.Interface;
using IE100M = IxbeVel.Immittance.DataModel.Interface;
using IM = IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.Interface.Tymp;
using System.Numerics;
using Noah100M = BriteMex.Data.Impedance100_3;
using IxbeVel.Immittance.DataModel.Interface.ETFP;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.DataModel.Interface.ETFP;

namespace BriteMex.Plugin.Immittance2.Libraries.ToFromNoah
{
    public static class ToNoah
    {
        /// <summary>
        /// Multiplier from radians to degrees, about 57.2958. For example, π/2 rad × 57.2958 = 90°.
        /// </summary>
        private const double _radToDeg = 180 / Math.PI;

        /// <summary>
        /// Fills the header fields shared by reflex, tymp and ETFP records. It is called after each
        /// record's own fields are set. A probe type outside the three known frequencies is written
        /// as Probe226Hz, not rejected.
        /// </summary>
        private static void ToNoahBaseTest(IE100M.ITest source, Noah.BaseTest dest)
        {
            dest.DataLevel = source.DataLevel;
            dest.Device = source.DeviceName;
            dest.Probe = Convert(source.ProbeType);
            dest.SerialNo = source.SerialNo;
        }

        /// <summary>
        /// One output per input, in the same order. A null list makes the LINQ Select throw
        /// ArgumentNullException.
        /// </summary>
        public static  List<Noah.ReflexTest> ToNoahReflexTest(List<IReflexTest> tests)
        {
            return tests.Select(t => ToNoahReflexTest(t)).ToList();
        }

        public static Noah.ReflexTest ToNoahReflexTest(IReflexTest item)
        {
            var o = new Noah.ReflexTest();
            // Each curve point keeps its time, deflection and deflection phase unchanged. Only the
            // test's summary deflection below is recomputed.
            o.Curve = item.Curve.Select(p => new Noah.DeflectionTimePoint(p.Time, p.Deflection, p.DeflectionPhase)).ToList();
            o.ProbeToneFrequency = item.ProbeToneFrequency;
            // Reflex types outside the ten mapped cases throw ArgumentOutOfRangeException, which
            // aborts the whole list conversion.
            o.ReflexType = Convert(item.ReflexType);
            o.SignalType = Convert(item.StimulusType);
            o.ReflexCriterion = item.ReflexCriterion;
            o.Pressure = item.Pressure;
            o.StimulusLevel = item.StimulusLevel;
            o.StimulusStartLevel = item.StimulusStartLevel;
            o.StimulusIncrementLevel = item.StimulusIncrementLevel;
            o.StimulusMaxLevel = item.StimulusMaxLevel;
            // Outputs other than HighFrequencyRange, Ipsi and Contra are written as HighAccuracy.
            o.StimulusOutput = Convert(item.StimulusOutput);
            o.PreTime = item.PreTime;
            o.StimTime = item.StimTime;
            o.PostTime = item.PostTime;
            o.HalfDeflectionTime = item.HalfDeflectionTime;
            // Unmapped threshold statuses throw ArgumentException rather than falling back to a
            // default.
            o.ThresholdStatus = Convert(item.ThresholdStatus);
            o.Baseline = new Noah.Complex(item.Baseline);
            // The source deflection is a complex offset from the baseline, so adding the baseline
            // gives the absolute value during the reflex.
            var v = item.Deflection + item.Baseline;
            // Stored deflection is the change in magnitude, not the magnitude of the offset. For
            // example, with baseline 1+0i and deflection 0+1i, v = 1+1i and the result is 1.4142 −
            // 1 = 0.4142.
            o.Deflection = v.Magnitude - item.Baseline.Magnitude;
            // Phase change in degrees. For the same example, (π/4 − 0) × 57.2958 = 45°.
            // Complex.Phase lies in (−π, π], and the difference is not wrapped, so the result can
            // fall anywhere between −360° and 360°.
            o.DeflectionPhase = _radToDeg * (v.Phase - item.Baseline.Phase);
            o.GroupId = item.GroupId;
            ToNoahBaseTest(item, o);
            return o;
        }

        public static List<Noah.TympTest> ToNoahTympTests(List<ITympTest> tests)
        {
            // Each test is converted individually, then the list order is flipped. For example,
            // input [t1, t2, t3] is returned as [t3, t2, t1].
            var result = tests.Select(t => ToNoahTympTest(t)).ToList();
            result.Reverse();
            return result;
        }

        public static Noah.TympTest ToNoahTympTest(ITympTest test)
        {
            // ECV, ratio, static admittance, TPP, width and the automatic tymp type all come from
            // these derived values.
            var origResults = test.OriginalDerivedValues;
            // A test with no baseline derived (NaN) is stored against a zero baseline.
            var baseline = origResults.HasBaseline ? origResults.Baseline : Complex.Zero;
            // For example, a point with admittance 1.2+0.3i and baseline 0.2+0.1i is stored as
            // 1.0+0.2i. With no baseline, points are stored unchanged.
            var noahTest = new Noah.TympTest()
            {
                // Stored relative to the baseline: FromNoah adds the stored baseline back to every
                // point of a record in this mode.
                Curve = test.Curve.Select(p => new Noah.AdmittancePressurePoint(p.Pressure, p.Admittance - baseline)).ToList(),
                Baseline = new Noah.Complex(baseline),
                Ecv = origResults.ECV,
                Ratio = origResults.Ratio,
                ProbeToneFrequency = test.ProbeToneFrequency,
                RecordMode = Noah.TympRecordMode.Admittance, // always used
                StaticAdmittance = origResults.StaticAdmittance,
                SweepDirection = Convert(test.SweepDirection),
                SweepSpeed = test.SweepSpeed.Convert(),
                Tpp = origResults.Tpp,
                Tw = origResults.Tw,
                Included = test.Included,
                HighSpeedWarning = test.HighSpeedWarning
            };
            ToNoahBaseTest(test, noahTest);
            // A type chosen by the user wins over the derived type. TympTypeUser records which of
            // the two was written, so the choice survives the round trip.
            if (test.TympTypeUser.HasValue)
            {
                noahTest.TympType = Convert(test.TympTypeUser.Value);
                noahTest.TympTypeUser = true;
            }
            else
            {
                noahTest.TympType = Convert(origResults.TympType);
                noahTest.TympTypeUser = false;
            }
            // The flag becomes true whenever the source carries any non-null value, whatever that
            // value is.
            noahTest.TppModifiedByUser = test.TppModifiedByUser == null ? false : true;
            return noahTest;
        }

        /// <summary>
        /// One output per input, in input order. Unlike ToNoahTympTests, this overload does not
        /// reverse the list.
        /// </summary>
        public static List<Noah.ETFPTest> ToNoahETFPTest(List<IETFPTest> tests)
        {
            return tests.Select(t => ToNoahETFPTest(t)).ToList();
        }

        /// <summary>
        /// Sweep speed is copied as-is here, whereas the tymp converter passes it through a Convert
        /// call. Tube openings go through the list overload at the end of the class.
        /// </summary>
        public static Noah.ETFPTest ToNoahETFPTest(IETFPTest immittanceTest)
        {
            var noahTest = new Noah.ETFPTest
            {
                Curve = immittanceTest.Curve.Select(p => new Noah.PressureTimePoint(p.Time, p.Pressure)).ToList(),
                SweepDirection = Convert(immittanceTest.SweepDirection),
                SweepSpeed = immittanceTest.SweepSpeed,
                PositivePressure = immittanceTest.PositivePressure,
                NegativePressure = immittanceTest.NegativePressure,
                TubeOpenings = Convert(immittanceTest.TubeOpenings)
            };
            ToNoahBaseTest(immittanceTest, noahTest);
            return noahTest;
        }
        /// <summary>
        /// Six statuses map one to one, with the underscore names becoming the joined names, for
        /// example Reverse_Slope to ReverseSlope. Any other value throws ArgumentException.
        /// </summary>
        private static Noah100M.ThresholdStatus Convert(this IE100M.Reflex.ThresholdStatus thresholdStatus)
        {
            switch (thresholdStatus)
            {
                case IE100M.Reflex.ThresholdStatus.Normal:
                    return Noah100M.ThresholdStatus.Normal;
                case IE100M.Reflex.ThresholdStatus.None:
                    return Noah100M.ThresholdStatus.None;
                case IE100M.Reflex.ThresholdStatus.NotPresent:
                    return Noah100M.ThresholdStatus.NotPresent;
                case IE100M.Reflex.ThresholdStatus.Reverse_Singular:
                    return Noah100M.ThresholdStatus.ReverseSingular;
                case IE100M.Reflex.ThresholdStatus.Reverse_Slope:
                    return Noah100M.ThresholdStatus.ReverseSlope;
                case IE100M.Reflex.ThresholdStatus.Unreliable:
                    return Noah100M.ThresholdStatus.Unreliable;
                default:
                    throw new ArgumentException("Invalid thresholdStatus value: {0}", thresholdStatus.ToString());
            }
        }

        /// <summary>
        /// Wraps a System.Numerics value in the record's complex type, the same construction used
        /// directly for the reflex baseline.
        /// </summary>
        private static Noah100M.Complex Convert(this Complex z)
        {
            return new Noah100M.Complex(z);
        }

        /// <summary>
        /// Only 226, 678 and 1000 Hz probes are mapped. Every other value falls back to Probe226Hz,
        /// so unknown probes never stop an export.
        /// </summary>
        private static Noah.ProbeType Convert(this IM.ProbeType propetype)
        {
            switch (propetype)
            {
                case IM.ProbeType.Probe226Hz:
                    return Noah.ProbeType.Probe226Hz;
                case IM.ProbeType.Probe678Hz:
                    return Noah.ProbeType.Probe678Hz;
                case IM.ProbeType.Probe1000Hz:
                    return Noah.ProbeType.Probe1000Hz;
                default:
                    return Noah.ProbeType.Probe226Hz;
            }
        }

        /// <summary>
        /// Only Ascending and Descending are accepted. Any other value throws
        /// ArgumentOutOfRangeException with the value's name as the message.
        /// </summary>
        private static Noah.SweepDirection Convert(this IM.SweepDirection sweep)
        {
            switch (sweep)
            {
                case IM.SweepDirection.Ascending:
                    return Noah.SweepDirection.Ascending;
                case IM.SweepDirection.Descending:
                    return Noah.SweepDirection.Descending;
                default:
                    throw new ArgumentOutOfRangeException(sweep.ToString());
            }
        }

        /// <summary>
        /// Types A, As, Ad, AA, C, B, Cs, N and None map by name. Any other value throws
        /// ArgumentOutOfRangeException, which stops the tymp export.
        /// </summary>
        private static Noah.TympType Convert(this IM.Tymp.TympType type)
        {
            switch (type)
            {
                case IM.Tymp.TympType.A:
                    return Noah.TympType.A;
                case IM.Tymp.TympType.As:
                    return Noah.TympType.As;
                case IM.Tymp.TympType.Ad:
                    return Noah.TympType.Ad;
                case IM.Tymp.TympType.AA:
                    return Noah.TympType.AA;
                case IM.Tymp.TympType.C:
                    return Noah.TympType.C;
                case IM.Tymp.TympType.B:
                    return Noah.TympType.B;
                case IM.Tymp.TympType.Cs:
                    return Noah.TympType.Cs;
                case IM.Tymp.TympType.N:
                    return Noah.TympType.N;
                // A type never worked out is stored as None, which FromNoah reads back as None.
                case IM.Tymp.TympType.None:
                    return Noah.TympType.None;
                default:
                    throw new ArgumentOutOfRangeException(type.ToString());
            }
        }

        /// <summary>
        /// Names match except Tone6dB, which becomes SixdB. A reflex type not listed here throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static Noah.ReflexType Convert(this IM.ReflexType reflexType)
        {
            switch (reflexType)
            {
                case IM.ReflexType.Contralateral:
                    return BriteMex.Data.Impedance100_3.ReflexType.Contralateral;
                case IM.ReflexType.ContinuousIpsi:
                    return BriteMex.Data.Impedance100_3.ReflexType.ContinuousIpsi;
                case IM.ReflexType.Ipsilateral:
                    return BriteMex.Data.Impedance100_3.ReflexType.Ipsilateral;
                case IM.ReflexType.PureTone:
                    return BriteMex.Data.Impedance100_3.ReflexType.PureTone;
                case IM.ReflexType.Tone6dB:
                    return BriteMex.Data.Impedance100_3.ReflexType.SixdB;
                // The test types the test model (333) measures.
                case IM.ReflexType.Screening:
                    return BriteMex.Data.Impedance100_3.ReflexType.Screening;
                case IM.ReflexType.Threshold:
                    return BriteMex.Data.Impedance100_3.ReflexType.Threshold;
                case IM.ReflexType.Decay:
                    return BriteMex.Data.Impedance100_3.ReflexType.Decay;
                case IM.ReflexType.YMonitoring:
                    return BriteMex.Data.Impedance100_3.ReflexType.YMonitoring;
                case IM.ReflexType.Latency:
                    return BriteMex.Data.Impedance100_3.ReflexType.Latency;
                default:
                    throw new ArgumentOutOfRangeException(reflexType.ToString());
            }
        }

        /// <summary>
        /// The four sine tones and four wideband signals listed map by name.
        /// </summary>
        private static Noah100M.ReflexSignalType Convert(this IM.ReflexSignalType signalType)
        {
            switch (signalType)
            {
                case IM.ReflexSignalType.SineTone125Hz:
                    return Noah100M.ReflexSignalType.SineTone125Hz;
                case IM.ReflexSignalType.SineTone250Hz:
                    return Noah100M.ReflexSignalType.SineTone250Hz;
                case IM.ReflexSignalType.SineTone500Hz:
                    return Noah100M.ReflexSignalType.SineTone500Hz;
                case IM.ReflexSignalType.SineTone1000Hz:
                    return Noah100M.ReflexSignalType.SineTone1000Hz;
                case IM.ReflexSignalType.SineTone2000Hz:
                    return Noah100M.ReflexSignalType.SineTone2000Hz;
                case IM.ReflexSignalType.SineTone4000Hz:
                    return Noah100M.ReflexSignalType.SineTone4000Hz;
                case IM.ReflexSignalType.Wideband100Hz8000Hz:
                    return Noah100M.ReflexSignalType.Wideband100Hz8000Hz;
                case IM.ReflexSignalType.Wideband200Hz4000Hz:
                    return Noah100M.ReflexSignalType.Wideband200Hz4000Hz;
                case IM.ReflexSignalType.Wideband500Hz3000Hz:
                    return Noah100M.ReflexSignalType.Wideband500Hz3000Hz;
                case IM.ReflexSignalType.Wideband1000Hz4000Hz:
                    return Noah100M.ReflexSignalType.Wideband1000Hz4000Hz;
                default:
                    // The test model's own signals (None .. Unknown) have the same names and codes here.
                    return signalType <= IM.ReflexSignalType.Unknown ? (Noah.ReflexSignalType)signalType : Noah.ReflexSignalType.PureTone;
            }
        }

        /// <summary>
        /// HighFrequencyRange, Ipsi and Contra keep their values. Every other output, including ones
        /// added later, becomes HighAccuracy.
        /// </summary>
        private static Noah100M.StimulusOutput Convert(this IM.Reflex.StimulusOutput stimulusOutput)
        {
            if (stimulusOutput == IM.Reflex.StimulusOutput.HighFrequencyRange)
                return Noah100M.StimulusOutput.HighFrequencyRange;
            else if (stimulusOutput == IM.Reflex.StimulusOutput.Ipsi)
                return Noah100M.StimulusOutput.Ipsi;
            else if (stimulusOutput == IM.Reflex.StimulusOutput.Contra)
                return Noah100M.StimulusOutput.Contra;
            else
                return Noah100M.StimulusOutput.HighAccuracy;
        }
        /// <summary>
        /// Produces one TubeOpening per input, in the same order. A missing Open or Close time
        /// stays null, so a half-recorded opening is kept rather than dropped.
        /// </summary>
        private static List<Noah100M.TubeOpening> Convert(this IEnumerable<ETFPTubeOpening> tubeOpenings)
        {
            return tubeOpenings.Select(o => new Noah100M.TubeOpening(
                                                    o.Open == null ? null : new BriteMex.Data.Impedance100_3.PressureTimePoint(o.Open.Value.Time, o.Open.Value.Pressure), 
                                                    o.Close == null ? null : new BriteMex.Data.Impedance100_3.PressureTimePoint(o.Close.Value.Time, o.Close.Value.Pressure)
                                                        )).ToList();
        }
    }
}
