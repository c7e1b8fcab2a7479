/*
 * Converts impedance session data read from a Noah XML model into the plugin's immittance test
 * objects, producing separate lists of tympanometry, reflex and ETFP tests. Each public Get method
 * walks one collection of the session and hands every item to a private per-test converter. The
 * converter fills a new test through an object initializer, then calls FromNoahBaseTest to copy
 * the metadata that all test kinds share. Private Convert extension methods translate each file
 * enum into its matching interface enum, and most of them throw on a value they do not list. Tymp
 * and reflex tests share a caller-owned running curve number passed by ref, so the order in which
 * the caller invokes GetTympTests and GetReflexTests decides which test IDs each kind receives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Immittance.DataModel.Interface.ETFP;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.Interface.Tymp;
using BriteMex.Data.Impedance100_3;
using AdmittancePressurePoint = IxbeVel.Immittance.Interface.AdmittancePressurePoint;
using DeflectionTimePoint = IxbeVel.Immittance.DataModel.Interface.Reflex.DeflectionTimePoint;
using ETFPTest = IxbeVel.Immittance.DataModel.Interface.ETFP.ETFPTest;
using PressureTimePoint = IxbeVel.Immittance.Interface.PressureTimePoint;
using ProbeType = IxbeVel.Immittance.Interface.ProbeType;
using ReflexSignalType = IxbeVel.Immittance.Interface.ReflexSignalType;
using ReflexTest = IxbeVel.Immittance.DataModel.Interface.Reflex.ReflexTest;
using ReflexType = IxbeVel.Immittance.Interface.ReflexType;
using StimulusOutput = IxbeVel.Immittance.Interface.Reflex.StimulusOutput;
using Ear = IxbeVel.Immittance.Interface.Ear;
using SweepDirection = IxbeVel.Immittance.Interface.SweepDirection;
using ThresholdStatus = IxbeVel.Immittance.DataModel.Interface.Reflex.ThresholdStatus;
using TympRecordMode = BriteMex.Data.Impedance100_3.TympRecordMode;
using TympTest = IxbeVel.Immittance.DataModel.Interface.Tymp.TympTest;
using TympType = IxbeVel.Immittance.Interface.Tymp.TympType;

namespace BriteMex.Plugin.Immittance2.Libraries.ToFromNoah
{
    /// <summary>
    /// Stateless static mapper; its only field is a constant, so calls can run in any order apart
    /// from the shared curve counter the caller passes in.
    /// </summary>
    public static class FromNoah
    {
        /// <summary>
        /// Converts degrees to radians, since System.Numerics.Complex works with phase in radians;
        /// 90 degrees times this factor gives about 1.5708.
        /// </summary>
        private const double _degToRad = Math.PI / 180.0;

        /// <summary>
        /// Each test is numbered from the current curveNumber, and the ref parameter is left one
        /// past the last number used so a following reflex import continues the sequence.
        /// </summary>
        public static List<ITympTest> GetTympTests(ImpedanceSession noahXml, 
            ref int curveNumber, Ear ear, DataOrigin dataOrigin)
        {
            var result = new List<ITympTest>();
            foreach (var noahTympTest in noahXml.TympTests)
            {
                var test = FromNoahTympTest(noahTympTest, curveNumber, ear, dataOrigin);
                result.Add(test);
                // With curveNumber 5 and three tymp tests the IDs become 5, 6 and 7, and the
                // caller's counter ends at 8.
                curveNumber++;
            }
            // Reversal happens after numbering, so the IDs stay tied to file order while the
            // returned list runs from the last test read to the first; in the example above the
            // order is 7, 6, 5.
            result.Reverse();
            return result;
        }

        /// <summary>
        /// Same numbering scheme as GetTympTests, but the list keeps file order and is not
        /// reversed.
        /// </summary>
        public static List<IReflexTest> GetReflexTests(ImpedanceSession noahXml, 
            ref int curveNumber, Ear ear, DataOrigin dataOrigin)
        {
            var reflexTests = new List<IReflexTest>();
            foreach (var noahReflexTest in noahXml.ReflexTests)
            {
                var test = FromNoahReflexTest(noahReflexTest, curveNumber, ear, dataOrigin);
                reflexTests.Add(test);
                curveNumber++;
            }
            return reflexTests;
        }

        /// <summary>
        /// ETFP tests take no curve number, and each test is built from the session's ETFP
        /// collection in file order; an empty collection gives an empty list.
        /// </summary>
        public static List<IETFPTest> GetETFPTests(ImpedanceSession noahXml, Ear ear, DataOrigin dataOrigin)
        {
            return noahXml.ETFPTests.Select(test => FromNoahETFPTest(test, ear)).ToList();
        }

        /// <summary>
        /// Builds one tympanogram whose curve points are the stored admittances shifted by an
        /// offset that depends on the data origin and record mode.
        /// </summary>
        private static ITympTest FromNoahTympTest( Data.Impedance100_3.TympTest noahTest, int curveNumber, 
            Ear ear, DataOrigin dataOrigin)
        {
            // The offset is zero for Gsi data and for Render mode, so those curves are used as
            // stored; every other case adds the baseline as a complex value to each point.
            var offset = (dataOrigin == DataOrigin.Gsi || 
                         noahTest.RecordMode == TympRecordMode.Render)
                ? System.Numerics.Complex.Zero
                // ReSharper disable once PossibleNullReferenceException
                : noahTest.Baseline.SystemComplex;

            // The curve is copied into a new read-only list, so the test does not share the file
            // model's collection.
            var tympTest = new TympTest
            {
                Curve = (from p in noahTest.Curve
                    select new AdmittancePressurePoint(p.Pressure, p.GetAdmittance() + offset)).ToList().AsReadOnly(),
                Ear = ear,
                ProbeToneFrequency = noahTest.ProbeToneFrequency,
                SweepDirection = noahTest.SweepDirection.Convert(),
                SweepSpeed = noahTest.SweepSpeed.ToSpeedEnum(false),
                TestId = curveNumber,
                Included = noahTest.Included,
                TympTypeUser = !noahTest.TympTypeUser ? (TympType?) null : noahTest.TympType.Convert(),
                HighSpeedWarning = noahTest.HighSpeedWarning
            };
            // Runs after the initializer, so the shared device and probe fields are filled in once
            // the test object exists.
            FromNoahBaseTest(noahTest, tympTest);
            // Keeps the values stored in the file; the baseline here is the raw file baseline, not
            // the offset applied to the curve above.
            var derivedValues = new TympTestDerivedValues
            {
                Baseline = noahTest.Baseline.SystemComplex,
                StaticAdmittance = noahTest.StaticAdmittance,
                Tpp = noahTest.Tpp,
                Tw = noahTest.Tw,
                Ratio = noahTest.Ratio,
                ECV = noahTest.Ecv,
                TympType = noahTest.TympType.Convert()
            };
            tympTest.OriginalDerivedValues = derivedValues;
            // The file's Tpp becomes the user-modified value only when the file marks it as
            // changed by the user; otherwise TppModifiedByUser keeps the value TympTest gives it.
            if (noahTest.TppModifiedByUser)
                tympTest.TppModifiedByUser = derivedValues.Tpp;
            return tympTest;
        }

        /// <summary>
        /// Works out which ear the probe sat in: for In and Ipsi stimulation it is the given ear,
        /// and for any other output value it is the opposite ear.
        /// </summary>
        private static Ear GetProbeEar(Data.Impedance100_3.ReflexTest test, Ear noahActionEar)
        {
            return test.StimulusOutput == Data.Impedance100_3.StimulusOutput.In || test.StimulusOutput == Data.Impedance100_3.StimulusOutput.Ipsi
                ? noahActionEar
                : noahActionEar.GetOtherEar();
        }

        /// <summary>
        /// Copies the device and probe metadata that the tymp, reflex and ETFP tests share; the
        /// probe type goes through the Convert that falls back to T226.
        /// </summary>
        private static void FromNoahBaseTest(BaseTest source, TestBase dest)
        {
            dest.DataLevel = source.DataLevel;
            dest.DeviceName = source.Device;
            dest.ProbeType = source.Probe.Convert();
            dest.SerialNo = source.SerialNo;
        }

        /// <summary>
        /// Builds one reflex test; the ear comes from GetProbeEar rather than being passed through
        /// unchanged as it is for tymp and ETFP tests.
        /// </summary>
        private static IReflexTest FromNoahReflexTest(
            Data.Impedance100_3.ReflexTest noahReflexTest, int curveNumber, Ear ear, 
            DataOrigin dataOrigin)
        {
            var reflexTest = new ReflexTest
            {
                Curve = (from p in noahReflexTest.Curve
                    select new DeflectionTimePoint(p.Time, p.Deflection, p.DeflectionPhase)).ToList().AsReadOnly(),
                Ear = GetProbeEar(noahReflexTest, ear),
                TestId = curveNumber,
                ProbeToneFrequency = noahReflexTest.ProbeToneFrequency,
                StimulusType = noahReflexTest.SignalType.Convert(),
                ReflexType = noahReflexTest.ReflexType.Convert(),
                ReflexCriterion = noahReflexTest.ReflexCriterion,
                Pressure = noahReflexTest.Pressure,
                StimulusLevel = noahReflexTest.StimulusLevel,
                StimulusStartLevel = noahReflexTest.StimulusStartLevel,
                StimulusIncrementLevel = noahReflexTest.StimulusIncrementLevel,
                StimulusMaxLevel = noahReflexTest.StimulusMaxLevel,
                StimulusOutput = noahReflexTest.StimulusOutput.Convert(),
                PreTime = noahReflexTest.PreTime,
                StimTime = noahReflexTest.StimTime,
                PostTime = noahReflexTest.PostTime,
                HalfDeflectionTime = noahReflexTest.HalfDeflectionTime,
                ThresholdStatus = noahReflexTest.ThresholdStatus.Convert(),
                Baseline = (noahReflexTest.Baseline != null) ? noahReflexTest.Baseline.SystemComplex : new System.Numerics.Complex(double.NaN, double.NaN),
                GroupId = noahReflexTest.GroupId
            };
            FromNoahBaseTest(noahReflexTest, reflexTest);
         
            // With a baseline, the stored deflection and its phase in degrees are treated as polar
            // offsets from the baseline vector, and the result is the complex change from that
            // baseline.
            if (noahReflexTest.Baseline != null)
            {
                var phase = _degToRad * noahReflexTest.DeflectionPhase + noahReflexTest.Baseline.SystemComplex.Phase;
                var magnitude = noahReflexTest.Deflection + noahReflexTest.Baseline.Magnitude;
                // With a baseline of magnitude 1 at phase 0 and a deflection of 0.2 at 0 degrees,
                // the point is 1.2 at 0 and the result is 0.2+0i; at 90 degrees the point is 1.2i
                // and the result is -1+1.2i.
                reflexTest.Deflection = System.Numerics.Complex.FromPolarCoordinates(magnitude, phase) - noahReflexTest.Baseline.SystemComplex;
            }
            else
            {
                // Without a baseline, no phase can be applied, so only the scalar deflection is
                // kept and DeflectionPhase is ignored.
                reflexTest.Deflection = noahReflexTest.Deflection;
            }
            return reflexTest;
        }

        /// <summary>
        /// Builds one ETFP test, passing the ear to the constructor and setting it again in the
        /// initializer; sweep speed is copied as stored, with no enum conversion.
        /// </summary>
        private static IETFPTest FromNoahETFPTest(
            Data.Impedance100_3.ETFPTest noahEtfpTest, Ear ear)
        {
            var etfpTest = new ETFPTest(ear)
            {
                Curve = noahEtfpTest.Curve.Select(p => new PressureTimePoint(p.Pressure, p.Time)).ToList().AsReadOnly(),
                Ear = ear,
                SweepSpeed = noahEtfpTest.SweepSpeed,
                SweepDirection = noahEtfpTest.SweepDirection.Convert(),
                PositivePressure = noahEtfpTest.PositivePressure,
                NegativePressure = noahEtfpTest.NegativePressure,
                TubeOpenings = noahEtfpTest.TubeOpenings.Convert()
            };
            FromNoahBaseTest(noahEtfpTest, etfpTest);
            return etfpTest;
        }

        /// <summary>
        /// Unlike the other enum converters, an unlisted probe type does not throw but falls back
        /// to T226.
        /// </summary>
        private static ProbeType Convert(this Data.Impedance100_3.ProbeType probetype)
        {
            switch (probetype)
            {
                case Data.Impedance100_3.ProbeType.T226:
                    return ProbeType.T226;
                case Data.Impedance100_3.ProbeType.T230:
                    return ProbeType.T230;
                case Data.Impedance100_3.ProbeType.T325:
                    return ProbeType.T325;
                default:
                    return ProbeType.T226;
            }
        }

        /// <summary>
        /// Only Positive and Negative are accepted; any other value throws
        /// ArgumentOutOfRangeException, which stops the whole import of that session.
        /// </summary>
        private static SweepDirection Convert(this Data.Impedance100_3.SweepDirection sweep)
        {
            switch (sweep)
            {
                case Data.Impedance100_3.SweepDirection.Positive:
                    return SweepDirection.Positive;
                case Data.Impedance100_3.SweepDirection.Negative:
                    return SweepDirection.Negative;
                default:
                    throw new ArgumentOutOfRangeException(sweep.ToString());
            }
        }

        /// <summary>
        /// Maps the tympanogram types one to one, including None; a value outside the list throws.
        /// </summary>
        private static TympType Convert(this Data.Impedance100_3.TympType type)
        {
            switch (type)
            {
                case Data.Impedance100_3.TympType.A:
                    return TympType.A;
                case Data.Impedance100_3.TympType.As:
                    return TympType.As;
                case Data.Impedance100_3.TympType.Ad:
                    return TympType.Ad;
                case Data.Impedance100_3.TympType.B:
                    return TympType.B;
                case Data.Impedance100_3.TympType.C:
                    return TympType.C;
                case Data.Impedance100_3.TympType.AD:
                    return TympType.AD;
                case Data.Impedance100_3.TympType.CAs:
                    return TympType.CAs;
                case Data.Impedance100_3.TympType.None:
                    return TympType.None;
                default:
                    throw new ArgumentOutOfRangeException(type.ToString());
            }
        }

        /// <summary>
        /// Maps every listed reflex kind by name; an unlisted value throws and stops the conversion
        /// of that session.
        /// </summary>
        private static ReflexType Convert(this Data.Impedance100_3.ReflexType reflexType)
        {
            switch (reflexType)
            {
                case Data.Impedance100_3.ReflexType.Reflex:
                    return ReflexType.Reflex;
                case Data.Impedance100_3.ReflexType.Difference:
                    return ReflexType.Difference;
                case Data.Impedance100_3.ReflexType.DPOAE:
                    return ReflexType.DPOAE;
                case Data.Impedance100_3.ReflexType.Threshold:
                    return ReflexType.Threshold;
                case Data.Impedance100_3.ReflexType.Screening:
                    return ReflexType.Screening;
                case Data.Impedance100_3.ReflexType.Decay:
                    return ReflexType.Decay;
                case Data.Impedance100_3.ReflexType.YMonitoring:
                    return ReflexType.YMonitoring;
                case Data.Impedance100_3.ReflexType.Latency:
                    return ReflexType.Latency;
                case Data.Impedance100_3.ReflexType.None:
                    return ReflexType.None;
                default:
                    throw new ArgumentOutOfRangeException(reflexType.ToString());
            }
        }

        /// <summary>
        /// Listed signals map by name; for any other value the default branch either casts it
        /// across or falls back to WBN.
        /// </summary>
        private static ReflexSignalType Convert(this Data.Impedance100_3.ReflexSignalType signalType)
        {
            switch (signalType)
            {
                case Data.Impedance100_3.ReflexSignalType.Pure500:
                    return ReflexSignalType.Pure500;
                case Data.Impedance100_3.ReflexSignalType.Pure1000:
                    return ReflexSignalType.Pure1000;
                case Data.Impedance100_3.ReflexSignalType.Pure2000:
                    return ReflexSignalType.Pure2000;
                case Data.Impedance100_3.ReflexSignalType.Pure4000:
                    return ReflexSignalType.Pure4000;
                case Data.Impedance100_3.ReflexSignalType.Narrow500:
                    return ReflexSignalType.Narrow500;
                case Data.Impedance100_3.ReflexSignalType.Narrow1000:
                    return ReflexSignalType.Narrow1000;
                case Data.Impedance100_3.ReflexSignalType.Narrow2000:
                    return ReflexSignalType.Narrow2000;
                case Data.Impedance100_3.ReflexSignalType.Narrow4000:
                    return ReflexSignalType.Narrow4000;
                case Data.Impedance100_3.ReflexSignalType.DPOAE:
                    return ReflexSignalType.DPOAE;
                case Data.Impedance100_3.ReflexSignalType.FMTone:
                    return ReflexSignalType.FMTone;
                case Data.Impedance100_3.ReflexSignalType.WBN:
                    return ReflexSignalType.WBN;
                case Data.Impedance100_3.ReflexSignalType.None:
                    return ReflexSignalType.None;
                default:
                    // The test model's own signals (None .. Unknown) have the same names and codes there.
                    return signalType <= Data.Impedance100_3.ReflexSignalType.Unknown ? (ReflexSignalType)signalType : ReflexSignalType.WBN;
            }
        }

        /// <summary>
        /// Contralateral and Contra map to separate values, and GetProbeEar treats both of them as
        /// the opposite ear.
        /// </summary>
        private static StimulusOutput Convert(this Data.Impedance100_3.StimulusOutput output)
        {
            switch (output)
            {
                case Data.Impedance100_3.StimulusOutput.In:
                    return StimulusOutput.In;
                case Data.Impedance100_3.StimulusOutput.Contralateral:
                    return StimulusOutput.Contralateral;
                case Data.Impedance100_3.StimulusOutput.Ipsi:
                    return StimulusOutput.Ipsi;
                case Data.Impedance100_3.StimulusOutput.Contra:
                    return StimulusOutput.Contra;
                default:
                    throw new ArgumentOutOfRangeException(output.ToString());
            }
        }
        
        /// <summary>
        /// Maps the reflex threshold outcomes one to one; any other value throws ArgumentException.
        /// </summary>
        private static ThresholdStatus Convert(this Data.Impedance100_3.ThresholdStatus thresholdStatus)
        {
            switch (thresholdStatus)
            {
                case Data.Impedance100_3.ThresholdStatus.None:
                    return ThresholdStatus.None;
                case Data.Impedance100_3.ThresholdStatus.ReflexPresent:
                    return ThresholdStatus.ReflexPresent;
                case Data.Impedance100_3.ThresholdStatus.ReflexAbsent:
                    return ThresholdStatus.ReflexAbsent;
                case Data.Impedance100_3.ThresholdStatus.ThresholdValid:
                    return ThresholdStatus.ThresholdValid;
                case Data.Impedance100_3.ThresholdStatus.NoThresholdFound:
                    return ThresholdStatus.NoThresholdFound;
                case Data.Impedance100_3.ThresholdStatus.NoContraRefThreshold:
                    return ThresholdStatus.NoContraRefThreshold;
                default:
                    throw new ArgumentException("Invalid thresholdStatus value: {0}", thresholdStatus.ToString());
            }
        }

        /// <summary>
        /// Each opening keeps its own open and close points; a missing point in the file becomes a
        /// null nullable point, so a tube opening can be recorded with only one end present.
        /// </summary>
        private static List<ETFPTubeOpening> Convert(this List<TubeOpening> tubeOpenings)
        {
            return tubeOpenings.Select(to => new ETFPTubeOpening(
                to.Open == null ? (PressureTimePoint?)null : new PressureTimePoint(to.Open.Pressure, to.Open.Time),
                to.Close == null ? (PressureTimePoint?)null : new PressureTimePoint(to.Close.Pressure, to.Close.Time))).ToList();
        }
    }

}
