/*
 * A mutable ETFP test built on TestBase: a pressure-time curve, sweep speed and direction,
 * positive and negative pressure, and a list of tube openings. It can be created empty for an ear,
 * copied from any IETFPTest, or filled from TestBaseData through Apply. Copying builds a new
 * PressureTimePoint for each curve point and a new ETFPTubeOpening for each opening, in new lists.
 * Clone and TypedClone therefore return a copy whose lists are separate from this test's.
 */
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.ETFP
{
    public class ETFPTest : TestBase, IETFPTest
    {
        public ETFPTest(Ear ear = Ear.Right)
        {
            Ear = ear;
            TubeOpenings = new List<ETFPTubeOpening>();
        }

        public ETFPTest(IETFPTest source)
            : base(source)
        {
            // Field initializers run before the base constructor, so _curve is already an empty
            // list when Initialize adds the copied points.
            Initialize(source);
        }

        public ETFPTest(TestBaseData basedata)
            : this(Ear.Right)
        {
            // Chaining to the Ear.Right constructor creates TubeOpenings before Apply runs, so Ear
            // starts as Right.
            Apply(basedata);
        }

        private void Initialize(IETFPTest source)
        {
            foreach (var point in source.Curve)
            {
                _curve.Add(new PressureTimePoint(point.Pressure, point.Time));
            }

            Ear = source.Ear;
            SweepSpeed = source.SweepSpeed;
            SweepDirection = source.SweepDirection;
            PositivePressure = source.PositivePressure;
            NegativePressure = source.NegativePressure;

            TestId = source.TestId;
            TubeOpenings =
                source.TubeOpenings.Select(
                   to => new ETFPTubeOpening(to.Open, to.Close)
                    ).ToList();
        }

        /// <summary>
        /// Appends to the existing curve without clearing it or checking for duplicates, and stores
        /// the given point objects themselves, not copies.
        /// </summary>
        public void AddPointsToCurve(IEnumerable<PressureTimePoint> curve)
        {
            foreach (var pressureTimePoint in curve)
            {
                _curve.Add(pressureTimePoint);
            }
        }

        private List<PressureTimePoint> _curve = new List<PressureTimePoint>();

        public int SweepSpeed { get; set; }

        public SweepDirection SweepDirection { get; set; }

        public double PositivePressure { get; set; }
        public double NegativePressure { get; set; }

        public IEnumerable<PressureTimePoint> Curve
        {
            get { return _curve; }
            // The setter copies the sequence into a new list, so later changes to the caller's
            // collection do not reach the curve; the getter returns the live list.
            set { _curve = value.ToList(); }
        }

        public List<ETFPTubeOpening> TubeOpenings { get; set; }

        /// <summary>
        /// Explicit interface member that hands out the same list as a read-only sequence.
        /// </summary>
        IEnumerable<ETFPTubeOpening> IETFPTest.TubeOpenings
        {
            get { return TubeOpenings; }
        }

        public void AddMeasurementConditions(int sweepSpeed, SweepDirection sweepDirection, double positivePressure, double negativePressure)
        {
            SweepSpeed = sweepSpeed;
            SweepDirection = sweepDirection;
            PositivePressure = positivePressure;
            NegativePressure = negativePressure;
        }

        public object Clone()
        {
            return TypedClone();
        }

        /// <summary>
        /// Goes through the copy constructor, so curve points and tube openings are rebuilt rather
        /// than shared.
        /// </summary>
        public IETFPTest TypedClone()
        {
            return new ETFPTest(this);
        }
    }
}
