/*
 * Mutable record of one acoustic reflex test, plus extension helpers that classify ThresholdStatus
 * values. A test gets defaults from its constructors, takes its settings from
 * SetMeasurementConditions, gathers points through AddPointsToCurve or the Curve setter, and
 * stores its results through UpdateOnCompletion, which also clears IsRunning. Clone and TypedClone
 * go through the copy constructor, which copies every listed value and rebuilds each curve point.
 * Order and the debugger text are computed from the current properties each time they are read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Numerics;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
    /// <summary>
    /// The debugger shows the ToString text through DebuggerDisplayString.
    /// </summary>
    [DebuggerDisplay("{DebuggerDisplayString}")]
    public class ReflexTest : TestBase, IReflexTest, ITest, ICloneable, IDependency
    {
        #region fields

        private DateTime _measurementStart;

        #endregion

        /// <summary>
        /// Chains to the main constructor with test id 0, the left ear and the Threshold type.
        /// </summary>
        public ReflexTest()
            : this(0, Ear.Left, ReflexType.Threshold)
        {
        }

        /// <summary>
        /// Runs the default constructor first, so Apply(basedata) works on an object whose defaults
        /// are already set, and anything it assigns replaces them.
        /// </summary>
        public ReflexTest(TestBaseData basedata) 
            : this()
        {
            Apply(basedata);
        }

        /// <summary>
        /// Field initializers run before any constructor body, so every constructor, including the
        /// copy constructor, starts with an empty list.
        /// </summary>
        private List<DeflectionTimePoint> _curve = new List<DeflectionTimePoint>();

        #region constructors

        /// <summary>
        /// Sets fixed defaults: probe ES3, start time from the local clock, NoStatus, a NaN
        /// deflection and group 0. The other settings declared here stay at zero until
        /// SetMeasurementConditions or a direct assignment changes them.
        /// </summary>
        public ReflexTest(int testId, Ear ear, ReflexType reflexType)
        {
            TestId = testId;
            Ear = ear;
            ProbeType = ProbeType.ES3;
            ReflexType = reflexType;
            MeasurementStart = DateTime.Now;
            ThresholdStatus = ThresholdStatus.NoStatus;
            Deflection = new Complex(double.NaN, double.NaN);
            GroupId = 0;
        }

        /// <summary>
        /// The base constructor runs first with source, then Initialize copies the reflex-specific
        /// values and the curve.
        /// </summary>
        public ReflexTest(IReflexTest source)
            : base(source)
        {
            Initialize(source);
        }

        #endregion

        #region IReflexTest interface

        public int GroupId { get; set; }

        public int ProbeToneFrequency { get; set; }

        public ReflexType ReflexType { get; set; }

        public ReflexSignalType StimulusType { get; set; }

        public Complex Baseline { get; set; }

        public double ReflexCriterion { get; set; }

        public double Pressure { get; set; }

        public double StimulusLevel { get; set; }

        public double StimulusStartLevel { get; set; }

        public double StimulusIncrementLevel { get; set; }

        public double StimulusMaxLevel { get; set; }

        public StimulusOutput StimulusOutput { get; set; }

        public double PreTime { get; set; }

        public double StimTime { get; set; }

        public double PostTime { get; set; }

        public double HalfDeflectionTime { get; set; }

        public ThresholdStatus ThresholdStatus { get; set; }

        public Complex Deflection { get; set; }

        /// <summary>
        /// The setter is protected, so only this class and derived classes can change it; the main
        /// constructor and Initialize fill it.
        /// </summary>
        public DateTime MeasurementStart
        {
            get { return _measurementStart; }
            protected set { _measurementStart = value; }
        }

        public bool IsRunning { get; set; }

        /// <summary>
        /// The getter returns a read-only view over the live list, so readers cannot change it but
        /// do see points added later by AddPointsToCurve. The setter copies its input, and a null
        /// value throws ArgumentNullException.
        /// </summary>
        public IEnumerable<DeflectionTimePoint> Curve { get { return _curve.AsReadOnly(); } 
            set { _curve = value.ToList(); } }

        /// <summary>
        /// Appends in the given order with no check for duplicates or time order; a null argument
        /// throws ArgumentNullException.
        /// </summary>
        public void AddPointsToCurve(IEnumerable<DeflectionTimePoint> points)
        {
            _curve.AddRange(points);
        }

        /// <summary>
        /// Computed on each read from StimulusType, so it is neither stored nor copied.
        /// </summary>
        public int Order => StimulusType.GetOrder();

        #endregion

        #region private methods

        /// <summary>
        /// Copies each listed value from source and builds a new DeflectionTimePoint from each
        /// point's time, deflection and phase, so the copy shares no points with source. It appends
        /// to _curve, which is still empty when the copy constructor calls it.
        /// </summary>
        private void Initialize(IReflexTest source)
        {
            TestId = source.TestId;
            GroupId = source.GroupId;
            Ear = source.Ear;
            ProbeToneFrequency = source.ProbeToneFrequency;
            ReflexType = source.ReflexType;
            StimulusType = source.StimulusType;
            ReflexCriterion = source.ReflexCriterion;
            Pressure = source.Pressure;
            StimulusLevel = source.StimulusLevel;
            StimulusStartLevel = source.StimulusStartLevel;
            StimulusIncrementLevel = source.StimulusIncrementLevel;
            StimulusMaxLevel = source.StimulusMaxLevel;
            StimulusOutput = source.StimulusOutput;
            PreTime = source.PreTime;
            StimTime = source.StimTime;
            PostTime = source.PostTime;
            MeasurementStart = source.MeasurementStart;
            HalfDeflectionTime = source.HalfDeflectionTime;
            Deflection = source.Deflection;
            Baseline = source.Baseline;
            ThresholdStatus = source.ThresholdStatus;

            IsRunning = source.IsRunning;

            ProbeType = source.ProbeType;

            ThresholdStatusDuringMeasurement = source.ThresholdStatusDuringMeasurement;

            foreach (DeflectionTimePoint point in source.Curve)
            {
                _curve.Add(new DeflectionTimePoint(point.Time, point.Deflection, point.DeflectionPhase));
            }
        }
        #endregion

        #region ICloneable interface

        /// <summary>
        /// Returns TypedClone's result as object for ICloneable.
        /// </summary>
        public object Clone()
        {
            return TypedClone();
        }

        #endregion

        /// <summary>
        /// Deep copy made through the copy constructor, including a rebuilt curve.
        /// </summary>
        public IReflexTest TypedClone()
        {
            return new ReflexTest(this);
        }

        /// <summary>
        /// Copies the condition values. ReflexType, Ear, TestId and the curve are left untouched,
        /// and GroupId is reset to 0 on every call.
        /// </summary>
        public void SetMeasurementConditions(IReflexMeasCond reflexMeasCond)
        {
            ProbeToneFrequency = reflexMeasCond.ProbeToneFrequency;
            PreTime = reflexMeasCond.PreTime;
            StimTime = reflexMeasCond.StimTime;
            PostTime = reflexMeasCond.PostTime;
            StimulusOutput = reflexMeasCond.StimulusOutput;
            StimulusLevel = reflexMeasCond.StimulusLevel;
            StimulusStartLevel = reflexMeasCond.StimulusStartLevel;
            StimulusIncrementLevel = reflexMeasCond.StimulusIncrementLevel;
            StimulusMaxLevel = reflexMeasCond.StimulusMaxLevel;
            StimulusType = reflexMeasCond.StimulusType;
            Pressure = reflexMeasCond.Pressure;
            ReflexCriterion = reflexMeasCond.ReflexCriterion;
            GroupId = 0;
        }

        /// <summary>
        /// Example: thresholdStatus Auto with verificationNeeded true gives ThresholdStatus
        /// NoStatus and ThresholdStatusDuringMeasurement Auto; with verificationNeeded false both
        /// are Auto. IsRunning is cleared in either case.
        /// </summary>
        public void UpdateOnCompletion(Complex deflection, ThresholdStatus thresholdStatus, Complex baseline, double halfDeflectionTime, bool verificationNeeded)
        {
            Deflection = deflection;
            ThresholdStatus = verificationNeeded ? ThresholdStatus.NoStatus : thresholdStatus;
            ThresholdStatusDuringMeasurement = thresholdStatus;
            Baseline = baseline;
            HalfDeflectionTime = halfDeflectionTime;
            IsRunning = false;
        }

        [ExcludeFromCodeCoverage]
        public string DebuggerDisplayString => ToString();
        /// <summary>
        /// Keeps the status passed to UpdateOnCompletion, even when ThresholdStatus was cleared
        /// because verification was needed.
        /// </summary>
        public ThresholdStatus ThresholdStatusDuringMeasurement { get; set; }

        /// <summary>
        /// Joins ear, group and test id, reflex type, stimulus type, output and level, so a
        /// left-ear test 3 in group 0 starts "Left- 0:3: Threshold - ". The status is appended only
        /// for Threshold or Screening; for any other type the text ends after "dB. ".
        /// </summary>
        public override string ToString()
        {
            return Ear + "- " + GroupId + ":" + TestId + ": " + ReflexType + " - " + StimulusType + " - " + StimulusOutput + " - " + StimulusLevel + " dB. "+
                ((ReflexType == ReflexType.Threshold || ReflexType == ReflexType.Screening) ? ThresholdStatus.ToString() : "");
        }

    }

    /// <summary>
    /// Extension methods that sort ThresholdStatus values into groups.
    /// </summary>
    public static class ThresholdStatusUtil
    {
        /// <summary>
        /// True only for Auto and Manuel.
        /// </summary>
        public static bool IsThreshold(this ThresholdStatus status)
        {
            return status == ThresholdStatus.Auto || status == ThresholdStatus.Manuel;
        }

        /// <summary>
        /// True only for AutoNR and ManuelNR.
        /// </summary>
        public static bool IsNR(this ThresholdStatus status)
        {
            return status == ThresholdStatus.AutoNR || status == ThresholdStatus.ManuelNR;
        }
        
        /// <summary>
        /// True for every value except NoStatus and NotTested, so both the threshold values and the
        /// NR values pass.
        /// </summary>
        public static bool IsTheOne(this ThresholdStatus status)
        {
            return status != ThresholdStatus.NoStatus && status != ThresholdStatus.NotTested;
        }
    }
}
