/*
 * Turns an Impedance100_2 session into a version-3 ImpedanceSession. It first builds the
 * Impedance100_2_XPort form through FromNoah. It then walks the tympanometry, reflex and
 * perforated Eustachian-tube arrays, skipping any test that is invalid or whose key sub-part is
 * invalid, and converts the rest. While it goes, it picks one measurement date from the valid
 * timestamps of the tests it keeps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Data.Impedance100_2_XPort; // noah 2 
using BriteMex.Data.Impedance100;
using NorsaVel.BinarySerializer;
using System.Xml.Serialization;

namespace BriteMex.Data.Impedance100_3
{
    internal static class ConvertFrom100_2
    {

        #region from Impedance100_2

        internal static Impedance100_3.ImpedanceSession From_Impedance100_2(Impedance100_2.TImpedanceSession imp_2)
        {
            Impedance100_2_XPort.TImpedanceSession imp2X = new Impedance100_2_XPort.TImpedanceSession();
            // FromNoah fills imp2X from imp_2. Every loop below reads imp2X, never imp_2 directly.
            Impedance100_2_XPort.TImpedanceSession.FromNoah(imp2X, imp_2);

            Impedance100_3.ImpedanceSession session = new Impedance100_3.ImpedanceSession();
            // Starts without a value. If no kept test has a valid timestamp it stays that way, and
            // the session keeps its own default date.
            DateTime? dateOfMeasurement = new DateTime?();

            for (int i = 0; i < imp2X.TympTest.Count; ++i)
            {
                Impedance100_2_XPort.TTympTest tt2 = imp2X.TympTest[i];

                if (!tt2.IsValid())
                    continue;

                // A tympanometry test is dropped unless both the test and its compliance curve are
                // valid.
                if (!tt2.ComplCrv.IsValid())
                    continue;

                session.TympTests.Add(From2XTTympTest(tt2));

                // Only tests that passed both checks and were added can affect the date.
                if (tt2.MeasInfo.TimeStamp.IsValid())
                    dateOfMeasurement = DateOfMeasurement(dateOfMeasurement, tt2.MeasInfo.TimeStamp.DateAndTime);
            }
            for (int i = 0; i < imp2X.ReflexTest.Count; ++i)
            {
                Impedance100_2_XPort.TReflexTest t2 = imp2X.ReflexTest[i];

                if (!t2.IsValid())
                    continue;

                // A reflex test is dropped unless both the test and its measurement conditions are
                // valid.
                if (!t2.ImpMeasCond.IsValid())
                    continue;

                session.ReflexTests.Add(From2XTReflexTest(t2));

                if (t2.MeasInfo.TimeStamp.IsValid())
                    dateOfMeasurement = DateOfMeasurement(dateOfMeasurement, t2.MeasInfo.TimeStamp.DateAndTime);
            }
            for (int i = 0; i < imp2X.EtfPerforatedTest.Count; ++i)
            {
                Impedance100_2_XPort.TEtfPerfTest t2 = imp2X.EtfPerforatedTest[i];

                if (!t2.IsValid())
                    continue;

                // A perforated test is dropped unless both the test and its pressure trace are
                // valid, and From2XTTEtfPerfTest depends on that trace.
                if (!t2.PressurePoint.IsValid())
                    continue;

                session.ETFPTests.Add(From2XTTEtfPerfTest(t2));

                if (t2.MeasInfo.TimeStamp.IsValid())
                    dateOfMeasurement = DateOfMeasurement(dateOfMeasurement, t2.MeasInfo.TimeStamp.DateAndTime);
            }

            if (dateOfMeasurement.HasValue)
                session.DateOfMeasurement = dateOfMeasurement.Value;

            return session;
        }

        /// <summary>
        /// Takes the first date it sees unconditionally. After that it moves only to a later date
        /// that is also before today's midnight (DateTime.Today). For example, if the current date
        /// is from last week, a test from yesterday replaces it, but a test stamped this morning
        /// does not.
        /// </summary>
        private static DateTime? DateOfMeasurement(DateTime? dateOfMeasurement, DateTime testDate)
        {
            if (!dateOfMeasurement.HasValue)
                return testDate;
            if (dateOfMeasurement < testDate && testDate < DateTime.Today)
                return testDate;
            return dateOfMeasurement;
        }

        #region From Impedance100_2 to spec structures

        private static Impedance100_3.TympTest From2XTTympTest(Impedance100_2_XPort.TTympTest tt2)
        {
            Impedance100_3.TympTest tt = new Impedance100_3.TympTest
            {
                // Process parameters
                RecordMode = ConvertFrom.FromTRecordMode(tt2.MeasCond.RecordMode),
                ProbeToneFrequency = tt2.MeasCond.ProbeFreq,
                SweepDirection = tt2.MeasCond.SweepSpeed > 0 ? Impedance100_3.SweepDirection.Rising : Impedance100_3.SweepDirection.Falling,
                SweepSpeed = Math.Abs(ConvertFrom.FromShortToInt(tt2.MeasCond.SweepSpeed)),

                Tpp = ConvertFrom.FromShortToDouble(tt2.Pressure),
                Ecv = ConvertFrom.FromTCompliance(tt2.CanalVolume, false).Magnitude,
                StaticAdmittance = ConvertFrom.FromTCompliance(tt2.MaxCompl, true).Magnitude,
                TympType = ConvertFrom.FromTTympResult(tt2.Result),
                Ratio = ConvertFrom.FromTGradient(tt2.Gradient),
                Included = true,
                TympTypeUser = false,
                Tw = ConvertFrom.FromShortToDouble(tt2.TW),

                DataLevel = 0, Device = "OTOflex",
            };

            // Fills the curve data and Baseline. This must run before the next line, which reads
            // Baseline.
            ConvertFrom.UpdateFromTComplCrv(tt, tt2.ComplCrv);

            // Makes static admittance relative to the baseline, so this value is the peak
            // magnitude minus the baseline magnitude.
            tt.StaticAdmittance -= tt.Baseline.Magnitude;

            return tt;
        }
        private static Impedance100_3.ReflexTest From2XTReflexTest(Impedance100_2_XPort.TReflexTest t2)
        {
            Impedance100_3.ReflexTest rt = new Impedance100_3.ReflexTest
            {
                // Process parameters
                StimulusStartLevel = ConvertFrom.FromTdB10(t2.ImpMeasCond.StartLevel),
                StimulusLevel = ConvertFrom.FromTdB10(t2.ImpMeasCond.SignalLevel),
                SignalType = ConvertFrom.FromTSignalType(t2.ImpMeasCond.SignalType, t2.ImpMeasCond.Frequency),
                ReflexType = ConvertFrom.FromTRflxTestType(t2.ImpMeasCond.TestType),
                StimulusOutput = ConvertFrom.FromTSignalOutput(t2.ImpMeasCond.SignalOutput),
                StimulusMaxLevel = ConvertFrom.FromTdB10(t2.ImpMeasCond.MaxLevel),
                StimulusIncrementLevel = ConvertFrom.FromTdB10(t2.ImpMeasCond.IncrementLevel),
                Pressure = t2.ImpMeasCond.Pressure,
                ProbeToneFrequency = t2.ImpMeasCond.ProbeFreq,
                PreTime = ConvertFrom.FromTTime1000(t2.ImpMeasCond.PreTime),
                StimTime = ConvertFrom.FromTTime1000(t2.ImpMeasCond.StimTime),
                PostTime = ConvertFrom.FromTTime1000(t2.ImpMeasCond.PostTime),

                ThresholdStatus = ThresholdStatusUtil.ToStatus(
                    (t2.AutoDetected == Impedance100_2_XPort.TBool.True), (ConvertFrom.FromTReflexResult(t2.Result))),

                Curve = ConvertFrom.FromTReflexCrv(t2.ReflexCrv),

                DataLevel = 0, Device = "OTOflex",
            };

            List<Double> risingTimes = ConvertFrom.FromTDeflectionMark5ToTimes(t2.Marks.Rising);
            // Both deflection-mark lists are turned into times, but only the falling times are
            // read below.
            List<Double> fallingTimes = ConvertFrom.FromTDeflectionMark5ToTimes(t2.Marks.Falling);
            switch (rt.ReflexType)
            {
                case ReflexType.Decay:
                    // Only Decay tests get a half-deflection time, taken from the first falling
                    // mark. With no falling marks it is NaN. Other reflex types leave the property
                    // unchanged.
                    rt.HalfDeflectionTime = fallingTimes.Count > 0 ? fallingTimes[0] : Double.NaN;
                    break;
                default:
                    break;
            }

            return rt;
        }
        private static Impedance100_3.ETFPTest From2XTTEtfPerfTest(Impedance100_2_XPort.TEtfPerfTest t2)
        {
            Impedance100_3.ETFPTest etf = new Impedance100_3.ETFPTest
            {
                SweepSpeed = -32767,

                Curve = ConvertFrom.FromTPressurePoint200(t2.PressurePoint),
                TubeOpenings = new List<Impedance100_3.TubeOpening>(),

                DataLevel = 0, Device = "OTOflex",
            };
            // Min and Max need at least one curve point. This method is only called for tests
            // whose pressure trace passed IsValid.
            etf.NegativePressure = etf.Curve.Min(p => p.Pressure);
            etf.PositivePressure = etf.Curve.Max(p => p.Pressure);
            // Negative-pressure results are added before positive ones, and TubeOpenings keeps
            // that order.
            etf.TubeOpenings.AddRange(ConvertFrom.FromTPressurePointNUM_OF_ETFP_RESULTS(t2.NegativeResults));
            etf.TubeOpenings.AddRange(ConvertFrom.FromTPressurePointNUM_OF_ETFP_RESULTS(t2.PositiveResults));

            return etf;
        }

        #endregion

        #endregion
    }
}
