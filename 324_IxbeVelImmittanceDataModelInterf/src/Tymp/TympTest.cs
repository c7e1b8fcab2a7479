/*
 * Mutable tymp test: a TestBase holding an admittance/pressure curve, the measurement conditions
 * and user overrides. It can be built empty with defaults, from a TestBaseData, from a curve
 * number and ear, or as a copy of another ITympTest. AddPointsToCurve merges new points by
 * pressure and keeps the list sorted. BaselineWhenRunning caches the first point's admittance on
 * its first non-empty read. Clone and TypedClone both go through the copy constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;

namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    [System.Diagnostics.DebuggerDisplay("ProbeTone: {ProbeToneFrequency}. Ear: {Ear}. TestId: {TestId}.")]
    public class TympTest : TestBase, ITympTest
    {
        /// <summary>
        /// Backing list for Curve. AddPointsToCurve edits it in place, while the Curve setter swaps
        /// in a new list.
        /// </summary>
        private List<AdmittancePressurePoint> _curve = new List<AdmittancePressurePoint>();
        /// <summary>
        /// Null until BaselineWhenRunning is first read on a non-empty curve; nothing resets it
        /// afterwards, not even the Curve setter.
        /// </summary>
        private Complex? _baseLineWhenRunning;

        public TympTest()
        {
            TympTypeUser = null;
            IsRunning = false;
            // New tests start included, with no user tymp type or TPP, and every derived value set
            // to NaN or Unknown.
            Included = true;
            OriginalDerivedValues = new TympTestDerivedValues();
            TppModifiedByUser = null;
        }

        /// <summary>
        /// The base copies TestId, device, probe, data level and serial number. Initialize then
        /// copies the tymp fields and rebuilds each point.
        /// </summary>
        public TympTest(ITympTest source) : base(source)
        {
            Initialize(source);
        }

        public TympTest(TestBaseData basedata) : this()
        {   
            Apply(basedata);
        }

        public TympTest(int curveNumber, Ear ear)
            : this()
        {
            TestId = curveNumber;
            Ear = ear;
        }

        private void Initialize(ITympTest source)
        {
            foreach (AdmittancePressurePoint pressurePoint in source.Curve)
            {
                // Builds a new point from pressure and admittance, so the copy shares no point
                // objects with the source.
                _curve.Add(new AdmittancePressurePoint(pressurePoint.Pressure, pressurePoint.Admittance));
            }

            TestId = source.TestId;
            Ear = source.Ear;
            TympTypeUser = source.TympTypeUser;
            ProbeToneFrequency = source.ProbeToneFrequency;
            SweepSpeed = source.SweepSpeed;
            SweepDirection = source.SweepDirection;
            Included = source.Included;
            IsRunning = source.IsRunning;
            ProbeType = source.ProbeType;
            HighSpeedWarning = source.HighSpeedWarning;
            // A member-by-member copy that is independent of the source, because every member of
            // TympTestDerivedValues is a value; a null source value stays null.
            OriginalDerivedValues = TympTestDerivedValues.GetTypedClone(source.OriginalDerivedValues);
            TppModifiedByUser = source.TppModifiedByUser;
        }

        public int ProbeToneFrequency { get; set; }

        public IEnumerable<AdmittancePressurePoint> Curve
        {
            get { return _curve; }
            // Copies the assigned sequence into a new list; a null value throws
            // ArgumentNullException.
            set { _curve = value.ToList(); }
        }

        public int NoOfPoints
        {
            get { return _curve.Count; }
        }

        public TympType? TympTypeUser { get; set; }

        public SweepDirection SweepDirection { get; set; }

        public TympSweepSpeed SweepSpeed { get; set; }

        public TympTestDerivedValues OriginalDerivedValues { get; set; }

        public bool IsRunning { get; set; }

        public bool Included { get; set; }

        public bool HighSpeedWarning { get; set; }

        public double? TppModifiedByUser { get; set; }

        public Complex BaselineWhenRunning
        {
            get
            {                
                // An empty curve gives 0+0i and leaves the cache unset, so the first read after
                // points arrive fills it.
                if (Curve.Count() == 0)
                {
                    return new Complex(0.0, 0.0);
                }

                if (_baseLineWhenRunning == null)
                {
                    // Caches the current first point's admittance. Later merges do not refresh it:
                    // after adding a point at a lower pressure, the baseline stays on the old
                    // first point.
                    _baseLineWhenRunning = Curve.First().Admittance;
                }

                return _baseLineWhenRunning.Value;
            }
        }

        public void AddPointsToCurve(IEnumerable<AdmittancePressurePoint> curve)
        {
            foreach (AdmittancePressurePoint newPoint in curve)
            {
                bool pointHasBeenAdded = false;
                // Linear search for an existing point at the same pressure: a match is replaced,
                // otherwise the point is appended. A repeated pressure within the batch therefore
                // replaces the earlier one from that batch.
                for (int i = 0; i < _curve.Count; i++)
                {
                    if (_curve[i].Pressure == newPoint.Pressure)
                    {
                        _curve[i] = newPoint; // Last wins
                        pointHasBeenAdded = true;
                        break;
                    }
                }

                if (!pointHasBeenAdded)
                {
                    _curve.Add(newPoint);
                }
            }

            // Sorts ascending by pressure after the merge. For example, [-200, 0] merged with [0,
            // -100] gives [-200, -100, 0], holding the new point at 0.
            _curve.Sort((AdmittancePressurePoint p1, AdmittancePressurePoint p2) => p1.Pressure.CompareTo(p2.Pressure));
        }

        public void SetMeasurementConditions(int probeToneFrequency, TympSweepSpeed sweepSpeed, SweepDirection sweepDirection)
        {
            ProbeToneFrequency = probeToneFrequency;
            SweepSpeed = sweepSpeed;

            // With a Single sweep the direction argument is ignored and the previous direction
            // stays.
            if (sweepSpeed != TympSweepSpeed.Single)
            {
                SweepDirection = sweepDirection;
            }
        }

        public object Clone()
        {
            return TypedClone();
        }

        public ITympTest TypedClone()
        {
            // Deep copy through the copy constructor. The baseline cache is not carried over and
            // is recomputed from the copied curve's first point.
            return new TympTest(this);
        }
    }
}
