/*
 * Builds a simulated ETFP pressure trace as a time-ordered list of pressure points, each 0.1 later
 * than the one before. The trace ramps from zero to the first pressure limit, then steps back
 * toward plus or minus 50 in random drops. It then ramps to the opposite limit and steps back
 * toward the opposite 50 in the same way. After every drop a flat stretch is added, and one point
 * in that stretch carries an ETFPTubeOpening spanning the drop.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DemoDevices
{
    /// <summary>
    /// Generates a dictionary to simulate the action of a tympanometer during a test.
    /// </summary>
    internal sealed class GenerateETFPCurve
    {
        private readonly Random _random = new Random();
        private int _sweepSpeed;
        private readonly SweepDirection _sweepDirection;
        private readonly double _positivePressure;
        private readonly double _negativePressure;
        private PressureTimePoint _currentPressureTimePoint;
        /// <summary>
        /// This output list is shared state. The constructor seeds it with a point at pressure 0
        /// and time 0, and each call to GetNewETFPCurve appends to it and returns this same list.
        /// </summary>
        private readonly List<KeyValuePair<PressureTimePoint, ETFPTubeOpening>> _list;

        public GenerateETFPCurve(int sweepSpeed, SweepDirection sweepDirection, double positivePressure, double negativePressure)
        {
            _sweepSpeed = sweepSpeed;
            _sweepDirection = sweepDirection;
            _positivePressure = positivePressure;
            _negativePressure = negativePressure;
            _currentPressureTimePoint = new PressureTimePoint(0, 0);
            _list = new List<KeyValuePair<PressureTimePoint, ETFPTubeOpening>>();
            _list.Add(new KeyValuePair<PressureTimePoint, ETFPTubeOpening>(_currentPressureTimePoint, null));
        }

        public List<KeyValuePair<PressureTimePoint, ETFPTubeOpening>> GetNewETFPCurve()
        {
            var posFirst = _sweepDirection == SweepDirection.Positive;
            // The step is one thirtieth of the starting limit, so the ramp reaches that limit in
            // 30 points; e.g. a positive limit of 300 gives steps of 10 and reaches 300 at time
            // 3.0.
            var step = _sweepDirection == SweepDirection.Positive ? _positivePressure / 30 : _negativePressure / 30;

            for (int i = 1; i <= 30; i++)
            {
                _currentPressureTimePoint = new PressureTimePoint(i * step, i * 0.1);
                _list.Add(new KeyValuePair<PressureTimePoint, ETFPTubeOpening>(_currentPressureTimePoint, null));
            }
            do
            {
                Sweep(posFirst);

            } while ((_currentPressureTimePoint.Pressure > 50 && step > 0) ||
                    (_currentPressureTimePoint.Pressure < -50 && step < 0));

            // This step spans from the current pressure to the opposite limit in 30 points. For
            // example, with positive first, ending at 50 and a negative limit of -300, it is (300
            // + 50) * -1 / 30, about -11.67 per point.
            step = _sweepDirection == SweepDirection.Positive ? ((System.Math.Abs(_negativePressure) + _currentPressureTimePoint.Pressure) * -1) / 30 : (_positivePressure + System.Math.Abs(_currentPressureTimePoint.Pressure)) / 30;

            for (int i = 1; i <= 30; i++)
            {
                _currentPressureTimePoint = new PressureTimePoint(_currentPressureTimePoint.Pressure + step, _currentPressureTimePoint.Time + 0.1);
                _list.Add(new KeyValuePair<PressureTimePoint, ETFPTubeOpening>(_currentPressureTimePoint,null));
            }
            do
            {
                Sweep(!posFirst);
            } while (((int)_currentPressureTimePoint.Pressure > 50 && (int)step > 0) ||
            ((int)_currentPressureTimePoint.Pressure < -50 && (int)step < 0));

            return _list;
        }

        private void Sweep(bool isPositivePressureFirst)
        {
            int pressureChange = GetPressureChange(isPositivePressureFirst);

            int numberOfSteps = _random.Next(1, 3); //1 or 2 steps.
            // Rounding away from zero can overshoot slightly: a change of 75 split into 2 steps
            // becomes 38 each, a total drop of 76.
            var decreasingPressureChange = Math.Round((double)pressureChange / (double)numberOfSteps, MidpointRounding.AwayFromZero);

            var previousTimePressurePoint = _currentPressureTimePoint;
            for (int i = 1; i <= numberOfSteps; i++)
            {
                _currentPressureTimePoint = new PressureTimePoint(_currentPressureTimePoint.Pressure - decreasingPressureChange, _currentPressureTimePoint.Time + 0.1);
                _list.Add(new KeyValuePair<PressureTimePoint, ETFPTubeOpening>(_currentPressureTimePoint, null));
            }
            Horizontal(new ETFPTubeOpening(previousTimePressurePoint,_currentPressureTimePoint));
        }

        /// <summary>
        /// Random.Next needs half of each limit to be at least 50. When a drop would leave less
        /// than 80 from zero, it is cut to land exactly on plus or minus 50, which ends the sweep
        /// loop. For example, at 120 the change becomes 70 and the pressure ends at 50; at -120 it
        /// becomes -70 and the pressure ends at -50.
        /// </summary>
        private int GetPressureChange(bool isPositivePressureFirst)
        {
            //returns positive or negative. positive is for positive pressures
            int pressureChange = isPositivePressureFirst ? _random.Next(50, (int)_positivePressure / 2) : _random.Next(50, Math.Abs((int)_negativePressure / 2));

            if (Math.Abs(_currentPressureTimePoint.Pressure) - pressureChange < 80) //makes sure it is within the range shown
            {
                pressureChange = isPositivePressureFirst ? (int)_currentPressureTimePoint.Pressure - 50 : Math.Abs((int)_currentPressureTimePoint.Pressure + 50);
            }

            if (!isPositivePressureFirst) pressureChange *= -1;
            return pressureChange;
        }

        private void Horizontal(ETFPTubeOpening tubeOpening)
        {
            var numberOfSteps = _random.Next(2, 5); //2 to 4 s
            // Integer division puts the marked point at position 10 for 2 or 3 seconds and at
            // position 20 for 4, which is 1.0 or 2.0 after the plateau starts.
            var lineNumber = (numberOfSteps) / 2 * 10;

            for (int i = 1; i <= numberOfSteps * 10; i++)
            {
                _currentPressureTimePoint = new PressureTimePoint(_currentPressureTimePoint.Pressure,_currentPressureTimePoint.Time + 0.1);


                if (i != lineNumber)
                {
                    _list.Add(new KeyValuePair<PressureTimePoint, ETFPTubeOpening>(_currentPressureTimePoint, null));
                }
                else
                {
                    _list.Add(new KeyValuePair<PressureTimePoint, ETFPTubeOpening>(_currentPressureTimePoint, new ETFPTubeOpening(tubeOpening.Open,tubeOpening.Close)));
                }
            }
        }
    }
}
