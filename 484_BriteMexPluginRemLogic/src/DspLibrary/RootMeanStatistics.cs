using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Rem.Data.StateStore;

namespace BriteMex.Plugin.Rem.Logic.DspLibrary
{
    /// <summary>
    /// This statistics is logarithmic of linear results. It has a predefined buffer.
    /// Warning: To increase performance, a temporary result is used in UpdateStatistics_dB, and in GetRootMean.
    ///		These are lists that are returned as references. If you need to keep a record of the list, you
    ///		need to do a copy of the result before continuing.
    /// </summary>
    public class RootMeanStatistics
    {
        /// <summary>
        /// Mean power per point over a ring of the most recent curves, kept in dB. Access is
        /// guarded by locking on the instance.
        /// </summary>
        private const int NoContent = -32767;
        private const double NoContent_dB = -32767d;

        readonly bool _endless;

        // data length 2-10 ms
        readonly double[] _data_dB;

        readonly int[] _result_cB;
        readonly double[] _result_dB;

        /// <summary>
        /// One buffer per sample. 0.1-2sek
        /// When full, and we overwrite, we use collect used calculation method to get correct RMS output by
        /// adding from the to change.
        /// </summary>
        readonly List<double[]> _buffer_dB;
        List<double[]> _pool;

        /// <summary>
        /// Null when cache is not valid.
        /// </summary>
        double[] _rootMean_dB;
        bool _stopUpdating;
        int currentIx;

        public RootMeanStatistics(int bufferSize, int curveSize, string debugString = "No debug string")
        {
            _endless = bufferSize <= 0;
            if (_endless)
            {
                throw new NotSupportedException("endless not supported at the moment. The previous iimplementation was required that a buffer was created and kept for each sample. That takes up too many resources");
            }

            DebugString = debugString;

            // The list capacity serves as the ring size. FullAverage and GetCurve compare Count
            // against it, so the list must never grow past it.
            _buffer_dB = new List<double[]>(bufferSize);

            _data_dB = new double[curveSize];
            _result_cB = new int[curveSize];
            _result_dB = new double[curveSize];

            _rootMean_dB = null;
            _stopUpdating = false;
        }

        public void Clear()
        {
            lock (this)
            {
                foreach (var buffer in _buffer_dB)
                {
                    Pool.Add(buffer);
                }
                _buffer_dB.Clear();
                _rootMean_dB = null;
            }
        }

        public bool Valid => _buffer_dB.Count > 0;

        /// <summary>
        /// True once the ring holds bufferSize curves.
        /// </summary>
        public bool FullAverage => _buffer_dB.Count == _buffer_dB.Capacity;

        public int BufferSize => _buffer_dB.Capacity;

        /// <summary>
        /// Do not keep the array of data, we copy it!
        /// </summary>
        public void UpdateStatistics_cB(int[] data, bool logData = false)
        {
            if (_stopUpdating)
                return;

            if (logData)
            {
                OdsTrace.Instance.WriteVerbose("UpdateStatistics_cB says: Array dump begins. Length = " + data.Length);
                for (int i = 0; i < data.Length; i++)
                {
                    if (data[i] != NoContent)
                    {
                        OdsTrace.Instance.WriteVerbose(i + " *** " + data[i]);
                    }
                }
                OdsTrace.Instance.WriteVerbose("UpdateStatistics_cB says: Array dump ends.");
            }

            for (int i = 0; i < data.Length; i++)
            {
                // Centibel input is divided by 10 to give dB. The shared scratch array is copied
                // into the ring by UpdateStatistics_dB.
                _data_dB[i] = data[i] / 10.0;
            }
            UpdateStatistics_dB(_data_dB);
        }

        /// <summary>
        /// Do not keep the array of data, we copy it!
        /// </summary>
        public void UpdateStatistics_dB(double[] data_dB)
        {
            if (_stopUpdating)
                return;

            lock (this)
            {
                // Adding a sample invalidates the cached mean, so the next read recalculates it.
                _rootMean_dB = null;

                var list = GetCurve();
                // Checking the length after GetCurve has already added or advanced a slot means a
                // rejected curve still leaves that slot in the ring.
                if (list.Length != data_dB.Length)
                {
                    throw new ArgumentException("Length of data does not match the buffers of this statistics");
                }

                for (int i = 0; i < list.Length; i++)
                {
                    list[i] = data_dB[i];
                }
            }
        }

        /// <summary>
        /// This is THE buffer
        /// </summary>
        private double[] GetCurve()
        {
            if (!_endless)
            {
                // When the ring is full, the oldest slot at currentIx is reused and the index
                // wraps at the capacity.
                if (_buffer_dB.Count == _buffer_dB.Capacity)
                {
                    var result = _buffer_dB[currentIx];
                    currentIx++;
                    if (currentIx >= _buffer_dB.Capacity)
                    {
                        currentIx = 0;
                    }

                    return result;
                }
                else
                {
                    double[] temp = null;
                    // Arrays released by Clear are reused before new ones are allocated.
                    if (Pool.Count > 0)
                    {
                        temp = Pool[0];
                        Pool.RemoveAt(0);
                    }
                    else
                    {
                        temp = new double[_result_dB.Length];
                    }
                    _buffer_dB.Add(temp);

                    return temp;
                }
            }

            throw new NotSupportedException("We cannot create and keep a buffer for each sample in endless mode!");
        }

        private List<double[]> Pool
        {
            get
            {
                if (_pool == null)
                {
                    _pool = new List<double[]>();
                }
                return _pool;
            }
        }

        // To achieve extended resolution we have to make sure that the calculation is not
        // performed while we transform the result into the inner resolution
        public bool StopUpdating
        {
            get { return _stopUpdating; }
            set { _stopUpdating = value; }
        }

        /// <summary>
        /// Return root mean of curve. This is also buffered, to we only calculate if a new sample is
        /// added to the buffer. If you clear, you need to request a new calculation.
        /// </summary>
        public int[] GetRootMean_cB()
        {
            double[] _rootMean_dB = GetRootMean_dB();
            for (int i = 0; i < _rootMean_dB.Length; i++)
            {
                // This overload converts no-content dB values as plain numbers, unlike the
                // overload that fills a caller's array.
                _result_cB[i] = (int)(_rootMean_dB[i] * 10);
            }
            return _result_cB;
        }

        public void GetRootMean_cB(int[] result)
        {
            var rootMean_dB = GetRootMean_dB();
            for (int i = 0; i < rootMean_dB.Length; i++)
            {
                // The no-content dB marker maps to the integer marker instead of being scaled by
                // 10.
                result[i] = rootMean_dB[i] == NoContent_dB ? NoContent : (int)(rootMean_dB[i] * 10);
            }
        }

        /// <summary>
        /// This ref-priority is not so good. Because the user can add data between two
        /// reads. The first will be returned and it won't correct. Now we calculate before
        /// this is returned. There is not performance problemes. Dear user, do not keep
        /// a reference. It is unepected behaviour you can get.
        /// </summary>
        public double[] GetRootMean_dB(bool recordCache = false)
        {
            lock (this)
            {
                // The cached array is the same _result_dB instance that every calculation
                // overwrites.
                if (_rootMean_dB != null)
                {
                    if (recordCache)
                    {
                        LastRecordedRootMeanCache = new RootMeanCalculationInfo(false, _rootMean_dB, null);
                    }

                    return _rootMean_dB;
                }

                OdsTrace.Instance.WriteVerbose("GetRootMean_dB says: Calculating.");
                for (int i = 0; i < _result_dB.Length; i++)
                {
                    double sum = 0;
                    foreach (var data_dB in _buffer_dB)
                    {
                        // Power is averaged linearly. For example, 60 dB and 70 dB average to
                        // 10·log10((10^6+10^7)/2), about 67.4 dB.
                        sum += Math.Pow(10, data_dB[i] / 10.0);
                    }

                    // A point with zero summed power, including an empty ring, gets the no-content
                    // dB marker.
                    _result_dB[i] = sum > 0 ? 10 * Math.Log10(sum / _buffer_dB.Count) : NoContent_dB;
                }

                LastRecordedRootMeanCalculation = new RootMeanCalculationInfo(true, _result_dB, _buffer_dB);

                _rootMean_dB = _result_dB;
                return _rootMean_dB;
            }
        }

        /// <summary>
        /// Returns the root mean square.
        /// </summary>
        public double GetRMS_dB(int startindex, int endindex, bool getExactRms = false, bool recordCache = false)
        {
            lock (this)
            {
                double[] mean = GetRootMean_dB(recordCache);

                if (getExactRms)
                {
                    return GetExactRMS(mean, startindex, endindex);
                }

                return GetRMS(mean, startindex, endindex);
            }
        }

        /// <summary>
        /// The range is inclusive at both ends. If every point in it has no content, the result is
        /// log of 0/0, which is NaN.
        /// </summary>
        internal static double GetRMS(double[] mean_dB, int startindex, int endindex)
        {
            double sum = 0;
            int numCb = 0;
            for (int i = startindex; i <= endindex; i++)
            {
                if ((int)mean_dB[i] != NoContent)
                {
                    double cbRMS = Math.Pow(10, (mean_dB[i]) / 10);
                    sum += cbRMS;
                    numCb++;
                }
            }
            return 10 * Math.Log10(sum / numCb);
        }

        /// <summary>
        /// This is the quadratic mean of the dB values themselves, not of their powers.
        /// </summary>
        internal static double GetExactRMS(double[] mean_dB, int startindex, int endindex)
        {
            double sum = 0;
            int numCb = 0;
            for (int i = startindex; i <= endindex; i++)
            {
                if ((int)mean_dB[i] != NoContent)
                {
                    double cbRMS = Math.Pow(mean_dB[i], 2);
                    sum += cbRMS;
                    numCb++;
                }
            }
            return Math.Pow(sum / numCb, 0.5);
        }

        // used to check the error, then noise should be removed with new implementation
        public double GetMaxDeviation_dB(int startIndex = 1)
        {
            lock (this)
            {
                double[] mean = GetRootMean_dB();
                double max = 0;
                // Gives the largest absolute dB difference from the mean across all buffered
                // curves. Points with no content are skipped, and so is everything below
                // startIndex.
                for (int i = startIndex; i < mean.Length; i++)
                {
                    if (mean[i] != NoContent_dB)
                    {
                        foreach (var data in _buffer_dB)
                        {
                            var local = Math.Abs(data[i] - mean[i]);
                            if (local > max)
                            {
                                max = local;
                            }
                        }    
                    }
                }
                return max;
            }
        }

        public RootMeanCalculationInfo LastRecordedRootMeanCalculation { get; private set; }
        public RootMeanCalculationInfo LastRecordedRootMeanCache { get; private set; }

        public string DebugString { get; private set; }
    }

    /// <summary>
    /// This is used in diagnostics. To create function that spwan over several cycles
    /// Called by RootMeanStatistics if info is requested
    /// </summary>
    public sealed class RootMeanCalculationInfo
    {
        private readonly bool _resultWasCalculated;
        private readonly List<double> _rootMean;

        // in calc mode, this is cloned. Because it will be a reference from the calculation code
        private readonly List<List<double>> _buffer;

        /// <summary>
        /// Only a calculated result snapshots the buffer. A cached result records just the mean.
        /// </summary>
        public RootMeanCalculationInfo(bool resultWasCalculated, double[] rootMean, List<double[]> buffer)
        {
            _resultWasCalculated = resultWasCalculated;
            _rootMean = rootMean.ToList();
            _buffer = _resultWasCalculated ? GetClone(buffer) : new List<List<double>>();
        }

        private List<List<double>> GetClone(List<double[]> original)
        {
            var result = new List<List<double>>();
            foreach (var origin in original)
            {
                var temp = origin.ToList();
                result.Add(temp);
            }
            return result;
        }

        public string GetStringFromData()
        {
            var sb = new StringBuilder();

            sb.AppendLine(_resultWasCalculated ? "CalculationInfo: CALCULATED" : "CalculationInfo: Cached");

            AddTo(sb, _rootMean, "Result");
            if (_resultWasCalculated)
            {
                var lastIndex = _buffer.Count - 1;
                for (int i = 0; i <= lastIndex; i++)
                {
                    AddTo(sb, _buffer.ElementAt(i), $"_buffer {i}/{lastIndex}");
                }
            }

            return sb.ToString();
        }

        private static void AddTo(StringBuilder sb, List<double> ds, string name)
        {
            sb.AppendLine(string.Format("{0} begins. The count is {1}", name, ds.Count));
            for (int i = 0; i < ds.Count; i++)
            {
                // Only positive values are listed. Zero, negative and no-content entries are left
                // out.
                if (ds[i] > 0)
                {
                    sb.AppendLine(i + " *** " + ds[i]);
                }
            }
            sb.AppendLine(string.Format("{0} ends.", name));
        }
    }
}
