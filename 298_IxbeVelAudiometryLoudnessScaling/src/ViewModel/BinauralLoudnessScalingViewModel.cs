/*
 * Builds loudness-scaling curves from a single measurement. LoudnessScalingCalculator creates one
 * LoudnessScalingFunction per measured frequency on demand and keeps it in a dictionary keyed by
 * frequency. Each function fits a FunctionGraphFit over its non-excluded points the first time the
 * fit is needed. GetContourCurves inverts each fit at fixed categories to get contour points
 * across frequencies. GetFunctionGraphPoints exposes the seven points of one fit through
 * FunctionGraphPointsHelper.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using IxbeVel.Audiometry.LoudnessScalingModel.Interface;

namespace IxbeVel.Audiometry.LoudnessScalingPresentation.ViewModel
{
    public class LoudnessScalingCalculator
    {
        private readonly LoudnessScalingMeasurement _measuredData;
        private Dictionary<int, LoudnessScalingFunction> _loudnessScalingFunctions = new Dictionary<int, LoudnessScalingFunction>();

        public LoudnessScalingCalculator(LoudnessScalingMeasurement measuredData)
        {
            _measuredData = measuredData;
        }

        public IReadOnlyDictionary<int, IEnumerable<Point>> GetContourCurves()
        {
            return GetContourCurves(defaultCategories);
        }

        /// <summary>
        /// Lists only the frequencies cached so far. It is empty until GetContourCurves or
        /// GetFunctionGraphPoints has run, and after GetFunctionGraphPoints alone it holds only the
        /// frequencies that were asked for.
        /// </summary>
        public IEnumerable<int> GetFrequencyList()
        {
            return _loudnessScalingFunctions.Keys;
        }
        public IFunctionGraphPoints GetFunctionGraphPoints(int frequency)
        {
            // Returns null both when the frequency was not measured and when its points allow no
            // fit. Only the first entry with that frequency is used.
            var fMeasured = _measuredData.MeasurementData.FirstOrDefault(x => x.Frequency == frequency);
            if (fMeasured == null)
            {
                return null;
            }

            if (!_loudnessScalingFunctions.ContainsKey(frequency))
            {
                _loudnessScalingFunctions.Add(frequency, new LoudnessScalingFunction(fMeasured));
            }

            if (_loudnessScalingFunctions[frequency].DataFit == null)
            {
                return null;
            }
            return new FunctionGraphPointsHelper(frequency, _loudnessScalingFunctions[frequency].DataFit.SevenPoints);
        }
        private IReadOnlyDictionary<int, IEnumerable<Point>> GetContourCurves(IEnumerable<int> loudnessCategories)
        {
            var result = new Dictionary<int, List<Point>>();
            foreach (var category in loudnessCategories)
            {
                result.Add(category, new List<Point>());
            }

            foreach (var measuredFrequency in _measuredData.MeasurementData)
            {
                // The ContainsKey guard reuses functions and fits from earlier calls and keeps the
                // first entry when a frequency appears twice.
                if (!_loudnessScalingFunctions.ContainsKey(measuredFrequency.Frequency))
                {
                    _loudnessScalingFunctions.Add(measuredFrequency.Frequency, new LoudnessScalingFunction(measuredFrequency));
                }

            }

            foreach (var f in _loudnessScalingFunctions)
            {
                // Frequencies without a valid fit are skipped, so each contour has one point per
                // fitted frequency and may be empty.
                if (f.Value.DataFit == null)
                {
                    continue;
                }
                foreach (var loudnessCategory in loudnessCategories)
                {
                    // X is the frequency and Y is the value FInverse returns for the category.
                    result[loudnessCategory].Add(new Point(f.Key, f.Value.DataFit.FInverse(loudnessCategory)));
                }
            }

            var result2 = new Dictionary<int, IEnumerable<Point>>();
            foreach (int key in result.Keys)
            {
                // OrderBy is deferred, so the sort by frequency runs each time a caller enumerates
                // the sequence.
                result2[key] = result[key].OrderBy(x => x.X);
            }

            return result2;
        }

        /// <summary>
        /// These categories are passed to FInverse, and the fit's Y values come from
        /// Loudness50PointScale.
        /// </summary>
        private static readonly int[] defaultCategories = { 5, 15, 25, 35, 45 };

    }

    class FunctionGraphPointsHelper : IFunctionGraphPoints
    {
        public FunctionGraphPointsHelper(int frequency, Point[] sevenPoints)
        {
            Frequency = frequency;

            // Every Y is doubled, and sevenPoints must hold at least seven entries or indexing
            // throws. Example: the fit point (60, 12.5) becomes ScalingPoint(60, 25, false).
            FloorPoint = new ScalingPoint(sevenPoints[0].X, sevenPoints[0].Y * 2, false);
            StartPoint = new ScalingPoint(sevenPoints[1].X, sevenPoints[1].Y * 2, false);
            LowerBezierPoint = new ScalingPoint(sevenPoints[2].X, sevenPoints[2].Y * 2, false);
            BezierControlPoint = new ScalingPoint(sevenPoints[3].X, sevenPoints[3].Y * 2, false);
            UpperBezierPoint = new ScalingPoint(sevenPoints[4].X, sevenPoints[4].Y * 2, false);
            EndPoint = new ScalingPoint(sevenPoints[5].X, sevenPoints[5].Y * 2, false);
            CeilingPoint = new ScalingPoint(sevenPoints[6].X, sevenPoints[6].Y * 2, false);
        }

        public int Frequency { get; }
        public ScalingPoint FloorPoint { get; }
        public ScalingPoint StartPoint { get; }
        public ScalingPoint LowerBezierPoint { get; }
        public ScalingPoint BezierControlPoint { get; }
        public ScalingPoint UpperBezierPoint { get; }
        public ScalingPoint EndPoint { get; }
        public ScalingPoint CeilingPoint { get; }
    }

    public class LoudnessScalingFunction
    {
        private FunctionGraphFit _dataFitCache;
        private readonly MeasurementPrFrequency _measurement;

        public LoudnessScalingFunction(MeasurementPrFrequency measurement)
        {
            _measurement = measurement;
        }

        public FunctionGraphFit DataFit
        {
            get
            {
                // The fit is stored only when the points are valid. Otherwise the cache stays
                // null, so the filtering and the validity check run again on every access and each
                // access returns null.
                if (_dataFitCache == null)
                {
                    var dataPointList = _measurement.ScalingPoints
                        .Where(d => !d.Excluded)
                        .Select(d => new Point(d.Level, d.Loudness50PointScale));

                    if (FunctionGraphFit.ArePointsValid(dataPointList))
                    {
                        _dataFitCache = new FunctionGraphFit(dataPointList);
                    }
                }
                return _dataFitCache;
            }
        }
    }
}
