/*
 * Simulates a tympanogram as a bell-shaped admittance curve over a pressure range. Peak height,
 * peak pressure, sharpness, phase and baseline come from fixed defaults, from random values, or
 * from the GetFrom factories. GetNewTympCurve samples the bell every 5 pressure units and gives
 * each point a delay derived from the pump speed. It then shifts the curve to the desired
 * baseline, applies the sweep direction and cuts the curve to the length the stop criterion calls
 * for.
 */
using System;
using System.Numerics;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
using NorsaVel.NumLib;
using IxbeVel.Immittance.Utility;
using System.Collections.Generic;
using System.Linq;

namespace IxbeVel.Immittance.DemoDevices
{
    /// <summary>
    /// Generates a dictionary to simulate the action of a tympanometer during a test.
    /// </summary>
    public sealed class GenerateTympCurve
    {
        #region Consts/Static
        private const int DesiredStepSizeConst = 5;

        #endregion

        #region Public Properties
        public double DesiredSa { get; private set; }
        public double DesiredMep { get; private set; }
        public int DesiredStepSize { get { return DesiredStepSizeConst; } }
        public double DesiredEcv { get; private set; }
        public double DesiredQ { get; private set; }
        public double DesiredPhase { get; private set; }
        #endregion

        #region Private Variables
        private readonly Random _random = new Random();
        #endregion

        public GenerateTympCurve(double probeToneFrequency, bool randomize = false)
        {
            SetupNonRandomValues();

            if (randomize)
            {
                RandomizeCurve(probeToneFrequency);
                return;
            }
            SetupDefaultCurve();
        }

        /// <summary>
        /// Each factory starts from the fixed default curve at a probe-tone frequency of 226 and
        /// overrides one target, leaving the other defaults in place.
        /// </summary>
        public static GenerateTympCurve GetFromMep(double desiredMep)
        {
            var instance = new GenerateTympCurve(226);
            instance.DesiredMep = desiredMep;

            return instance;
        }

        public static GenerateTympCurve GetFromSa(double desiredSa)
        {
            var instance = new GenerateTympCurve(226);
            instance.DesiredSa = desiredSa;

            return instance;
        }

        public static GenerateTympCurve GetFromEcv(double desiredEcv)
        {
            var instance = new GenerateTympCurve(226);
            instance.DesiredEcv = desiredEcv;

            return instance;
        }

        private void SetupNonRandomValues()
        {
            DesiredPhase = 1.4;
        }

        private void SetupDefaultCurve()
        {
            DesiredMep = -100;
            DesiredSa = 1.4;
            DesiredEcv = 2;
            DesiredQ = 20;
        }

        private void RandomizeCurve(double probeToneFrequency)
        {
            DesiredMep = _random.NextDouble() * 300 - 200; // -200ish to 100ish
            var tmp1 = _random.NextDouble() * 1.1 + 0.3; // 0.3 to 1.4
            // Peak height and baseline scale with the probe-tone frequency: at 1000 the peak
            // ranges from about 1.33 to 6.19 instead of 0.3 to 1.4.
            DesiredSa = tmp1 * probeToneFrequency / 226; // (0.3 to 1.4) * probeToneFrequency / 226;
            var tmp2 = _random.NextDouble() * 1.5 + 0.5; // .5 to 2.0
            DesiredEcv = tmp2 * probeToneFrequency / 226; 
            DesiredQ = _random.NextDouble() * 30 + 10; //10 to 40
        }

        public TympCurve GetNewTympCurve(int minimumPressure, int maximumPressure, SweepDirection sweepDirection,
            TympMeasurementStopCriteria tympMeasurementStopCriteria, int pumpSpeed)
        {
            if (minimumPressure > maximumPressure)
            {
                throw new ArgumentException("MinimumPressure is greater than Maximumpressure!");
            }
            var pressureRange = maximumPressure - minimumPressure;
            
            var numberOfSteps = NumberUtil.GetNumberOfSteps(minimumPressure, maximumPressure, DesiredStepSize, false);

            // pressureRange / 2 is integer division, so an odd range rounds down. For example,
            // -400 to 200 gives a midpoint of -100, and a DesiredMep of -100 then gives an offset
            // of 0.
            double minMaxMean = minimumPressure + pressureRange / 2;

            double meanPressureOffset = DesiredMep - minMaxMean;
            var curve = new TympCurve();
            const int STEP_TIME = 1000; // milis

            // Both delays are integer milliseconds. A pump speed of 200 gives 5000 / 200 = 25 and
            // a speed of 600 gives 8, while the inner delay always uses 200.
            var tympStepTime = (DesiredStepSize * STEP_TIME) / Math.Abs(pumpSpeed);
            var innerRaceStepTime = (DesiredStepSize * STEP_TIME) / 200;

            var denominator = numberOfSteps - 1;

            var ys = new List<double>();
            for (var i = 0; i < numberOfSteps; i++)
            {
                // x runs from -π to π across the steps and is shifted by the offset so that the
                // peak at x = 0 falls at DesiredMep. Shifted points beyond a full circle are
                // clamped to plus or minus π, where the curve is 0.
                var x = 2 * Math.PI * i / denominator - 2 * Math.PI * meanPressureOffset / pressureRange - Math.PI;
                //Limit x to one full circle, + and -
                if (x < -Math.PI) x = -Math.PI;
                if (x > Math.PI) x = Math.PI;

                // (1 + cos x)^Q / 2^Q is 1 at x = 0 and 0 at plus or minus π, so the peak equals
                // DesiredSa for a whole-number Q, and a larger Q narrows the bell. The exponent on
                // top is truncated to int, while the one in 2^Q is not.
                var y = (Math.Pow(1 + Math.Cos(x), (int) DesiredQ) * DesiredSa) / Math.Pow(2, DesiredQ);
                ys.Add(y);
                var real = y * Math.Cos(DesiredPhase);
                var imag = y * Math.Sin(DesiredPhase);

                var pressure = minimumPressure + i * DesiredStepSize;
                // At pump speed 600, points whose admittance rounds to nonzero at three decimals
                // get the 200-based delay (25 instead of 8), so the sweep slows around the peak.
                // All other points use the pump-speed delay.
                if (pumpSpeed == 600 && Math.Round(y, 3) != 0)
                {
                    curve.AddPoint(new TympAdmittancePressurePointInfo
                    {
                        AdmittancePressurePoint = new AdmittancePressurePoint(pressure, new Complex(real, imag)),
                        Sleep = innerRaceStepTime
                    });
                    continue;
                }
                curve.AddPoint(new TympAdmittancePressurePointInfo
                {
                    AdmittancePressurePoint = new AdmittancePressurePoint(pressure, new Complex(real, imag)),
                    Sleep = tympStepTime
                });
            }

            //shift values
            var curveBuilder = new TympCurveBuilder(curve.Curve);
            var basePoint = curve.GetBasePoint().AdmittancePressurePoint;

            // Shifts the whole curve along the phase direction by the gap between DesiredEcv and
            // the base point's magnitude.
            var deltaY = (DesiredEcv - basePoint.Admittance.Magnitude) * Math.Cos(DesiredPhase);
            var deltaB = (DesiredEcv - basePoint.Admittance.Magnitude) * Math.Sin(DesiredPhase);
            curveBuilder.AddOffset(deltaY, deltaB);

            curveBuilder.SetDirection(sweepDirection);

            int localTympCurveCount = GetTympCurveCount(sweepDirection, tympMeasurementStopCriteria, ys);
            curveBuilder.PrunePoints(localTympCurveCount);
            
            return curveBuilder.Build();
        }

        /// <summary>
        /// DefaultPressureRange keeps every sampled point. YEqualsZero keeps points until the curve
        /// has passed its peak and returned to about zero. Any other criterion throws.
        /// </summary>
        internal static int GetTympCurveCount(SweepDirection sweepDirection, TympMeasurementStopCriteria tympMeasurementStopCriteria, List<double> ys)
        {
            switch (tympMeasurementStopCriteria)
            {
                case TympMeasurementStopCriteria.DefaultPressureRange:
                    {
                        return ys.Count;
                    }
                case TympMeasurementStopCriteria.YEqualsZero:
                    {
                        return GetTympCurveCountWhereYIsZero(sweepDirection, ys);
                    }
                default:
                    {
                        throw new ArgumentOutOfRangeException("Unknown TympMeasurementStopCriteria: " + tympMeasurementStopCriteria);
                    }
            }
        }

        private static int GetTympCurveCountWhereResultIsFound(SweepDirection sweepDirection, List<double> ys)
        {
            if (sweepDirection == SweepDirection.Positive)
            {
                return GetTympCurveCountWhereResultIsFound_PositiveSweep(ys);
            }
            return GetTympCurveCountWhereResultIsFound_NegativeSweep(ys);
        }

        /// <summary>
        /// Counts points up to and including the first one below half the peak, once a point above
        /// half has been seen; e.g. [0, 0.2, 1, 0.2, 0] gives 4. It returns 0 if the curve never
        /// falls back below half.
        /// </summary>
        private static int GetTympCurveCountWhereResultIsFound_PositiveSweep(List<double> ys)
        {
            var minmax = ys.Max()/2;
            bool foundMoreThanMinmax = false;
            int pointCount = 0;
            for (var i = 0; i < ys.Count; i++)
            {
                if (minmax < ys[i] && !foundMoreThanMinmax)
                {
                    foundMoreThanMinmax = true;
                }
                if (minmax > ys[i] && foundMoreThanMinmax)
                {
                    pointCount = i + 1;
                    break;
                }
            }

            return pointCount;
        }

        /// <summary>
        /// Finds the first point above half the peak, steps back two points (never below index 0)
        /// and returns how many points lie from there to the end. For example, ten points that
        /// first exceed half at index 5 give 10 - 3 = 7.
        /// </summary>
        private static int GetTympCurveCountWhereResultIsFound_NegativeSweep(List<double> ys)
        {
            var minmax = ys.Max()/2;
            int backSetup = 0;

            for (var i = 0; i < ys.Count; i++)
            {
                if (minmax < ys[i])
                {
                    backSetup = Math.Max(i - 2, 0);
                    break;
                }
            }

            return ys.Count - backSetup;
        }

        private static int GetTympCurveCountWhereYIsZero(SweepDirection sweepDirection, List<double> ys)
        {
            int numberOfSweepPoints = GetTympCurveCountWhereResultIsFound(sweepDirection, ys);

            if (sweepDirection == SweepDirection.Positive)
            {
                return PositiveSearchForZero(ys, numberOfSweepPoints);
            }
            return NegativeSearchForZero(ys, numberOfSweepPoints);
        }

        private static int PositiveSearchForZero(List<double> ys, int startIndex)
        {
            int pointCount = startIndex;
            // Starting at the count found by the half-peak search, advances until a value is
            // within 0.001 of zero or the list ends, and returns that position as the point count.
            for (; pointCount < ys.Count && !Functions.EqualsApproximately(ys[pointCount], 0, 0.001); pointCount++)
            { }
            return pointCount;
        }

        private static int NegativeSearchForZero(List<double> ys, int startIndex)
        {
            int pointCount = startIndex;
            // Reads from the end of the list at index Count - pointCount, so the walk moves toward
            // the start until it finds a near-zero value. The result is one less than the position
            // where the loop stopped.
            var y = ys[ys.Count - pointCount];
            for (; pointCount < ys.Count && !Functions.EqualsApproximately(y, 0, 0.001); pointCount++, y = ys[ys.Count - pointCount])
            { }
            return pointCount - 1;
        }
    }
}
