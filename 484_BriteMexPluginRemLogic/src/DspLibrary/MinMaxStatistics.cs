/*
 * Keeps a rolling window of the most recent curves, up to bufferSize of them, and reports the
 * per-index minimum and maximum across the window. Each update copies its data into a slot from
 * GetCurve: a pooled or new array while the window fills, then the oldest slot in rotation once it
 * is full. Clear moves the arrays into a pool for reuse. cB inputs are divided by 10 on the way
 * in, and cB results are multiplied by 10 on the way out. The tests below exercise filling and
 * wrap-around.
 */
namespace BriteMex.Plugin.Rem.Logic.DspLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using NUnit.Framework;

    public class MinMaxStatistics
    {
        #region Fields
        /// <summary>
        /// Stored curves. The list's Capacity, set from bufferSize, is the window size. Nothing is
        /// added once Count reaches Capacity, so the capacity does not grow.
        /// </summary>
        private List<double[]> buffer;
        /// <summary>
        /// Arrays released by Clear; GetCurve reuses them before allocating. The list is created
        /// lazily by the Pool property.
        /// </summary>
        private List<double[]> pool;
        /// <summary>
        /// Scratch array for UpdateStatistics_cB's conversion. It is reused between calls and
        /// written outside the lock.
        /// </summary>
        private double[] data_dB;

        /// <summary>
        /// The result arrays are reused and handed out directly, so a later GetMinMax call
        /// overwrites what earlier callers hold.
        /// </summary>
        private int[] result_min_cB;
        private int[] result_max_cB;
        private double[] result_min;
        private double[] result_max;

        /// <summary>
        /// Next slot to overwrite once the window is full. Slots fill in order from 0, so this is
        /// the oldest curve.
        /// </summary>
        private int currentIx;
        #endregion Fields

        #region Init/shutdown
        public MinMaxStatistics(int bufferSize, int curveSize)
        {
            this.buffer = new List<double[]>(bufferSize);
            this.data_dB = new double[curveSize];

            this.result_min_cB = new int[curveSize];
            this.result_max_cB = new int[curveSize];
            this.result_min = new double[curveSize];
            this.result_max = new double[curveSize];

            for (int i = 0; i < curveSize; i++)
            {
                // Sentinels, so that any real value replaces them.
                result_min[i] = double.MaxValue;
                result_max[i] = double.MinValue;

                result_min_cB[i] = Int32.MaxValue;
                result_max_cB[i] = Int32.MinValue;
            }
        }
        #endregion Init/shutdown

        #region Methods
        public void Clear()
        {
            // Clear, UpdateStatistics_dB and GetMinMax_dB all lock on the instance itself.
            lock (this)
            {
                foreach (var b in buffer)
                {
                    this.Pool.Add(b);
                }

                this.buffer.Clear();

                for (int i = 0; i < this.data_dB.Length; i++)
                {
                    result_min[i] = double.MaxValue;
                    result_max[i] = double.MinValue;

                    result_min_cB[i] = Int32.MaxValue;
                    result_max_cB[i] = Int32.MinValue;
                }

                // Refilling starts at slot 0 again, which keeps currentIx pointing at the oldest
                // curve once the window is full.
                currentIx = 0;
            }
        }

        /// <summary>
        /// Gets whether at least one curve has been collected.
        /// </summary>
        public bool Valid
        {
            get
            {
                return this.buffer.Count > 0;
            }
        }

        public bool FullSampleSet
        {
            get
            {
                // True once bufferSize curves are held, and it stays true until Clear.
                return this.buffer.Count == this.buffer.Capacity;
            }
        }

        public void UpdateStatistics_cB(int[] data)
        {
            // data must have curveSize entries. This loop indexes data_dB by data's length, while
            // the later length check compares against data_dB, which always has curveSize entries.
            // Example: 35 becomes 3.5.
            for (int i = 0; i < data.Length; i++)
            {
                this.data_dB[i] = ((double)data[i]) / 10.0;
            }

            this.UpdateStatistics_dB(this.data_dB);
        }

        public void UpdateStatistics_dB(double[] data)
        {
            lock (this)
            {
                var curve = this.GetCurve();

                if (curve.Length != data.Length)
                {
                    throw new ArgumentException("Length of data does not macth the buffers of this statistsics");
                }

                for (int i = 0; i < curve.Length; i++)
                {
                    curve[i] = data[i];
                }
            }

            return;
        }

        private double[] GetCurve()
        {
            // If buffer is full already, replace and return the capacitys next element
            if (this.buffer.Count == this.buffer.Capacity)
            {
                // The oldest slot is reused and currentIx wraps to 0 after the last slot. Example
                // with capacity 5: after five curves currentIx is 0, so the sixth update
                // overwrites slot 0 and sets currentIx to 1.
                var ret = this.buffer[this.currentIx];

                this.currentIx++;

                if (this.currentIx >= this.buffer.Capacity)
                {
                    this.currentIx = 0;
                }

                return ret;
            }

            // Take a curve from the pool if there is one, otherwise create a new one
            double[] curve = null;
            // Pooled arrays are taken from the front.
            if (this.Pool.Count > 0)
            {
                curve = this.Pool[0];
                this.Pool.RemoveAt(0);
            }
            else
            {
                // New arrays take their length from result_min, which is curveSize.
                curve = new double[this.result_min.Length];
            }

            this.buffer.Add(curve);

            return curve;
        }

        private List<double[]> Pool
        {
            get
            {
                if (this.pool == null)
                {
                    this.pool = new List<double[]>();
                }

                return this.pool;
            }
        }

        public void GetMinMax_cB(out int[] min, out int[] max)
        {
            // The method passes its own result fields as the out targets, so they are filled and
            // then reassigned to themselves. Scaling by 10 casts to int, which truncates toward
            // zero.
            this.GetMinMax_dB(out this.result_min, out this.result_max);

            for (int i = 0; i < this.result_min_cB.Length; i++)
            {
                this.result_min_cB[i] = (int)(this.result_min[i] * 10);
                this.result_max_cB[i] = (int)(this.result_max[i] * 10);
            }

            min = this.result_min_cB;
            max = this.result_max_cB;
        }

        public void GetMinMax_dB(out double[] min, out double[] max)
        {
            lock (this)
            {
                // Minimum and maximum are recomputed from every stored curve on each call, so
                // replaced curves drop out. With an empty window, the sentinels are returned.
                for (int i = 0; i < data_dB.Length; i++)
                {
                    result_min[i] = double.MaxValue;
                    result_max[i] = double.MinValue;

                    foreach (var curve in buffer)
                    {
                        if (curve[i] < result_min[i])
                        {
                            result_min[i] = curve[i];
                        }

                        if (curve[i] > result_max[i])
                        {
                            result_max[i] = curve[i];
                        }
                    }
                }
            }

            min = this.result_min;
            max = this.result_max;
        }
        #endregion Methods
    }

    [TestFixture]
    public class UnitTestMinMaxStatistics
    {
        [Test]
        public void TestMinMax()
        {
            // Window of 5 curves with one value per curve.
            MinMaxStatistics statistics = new MinMaxStatistics(5, 1);

            statistics.UpdateStatistics_cB(new int[]{3});
            statistics.UpdateStatistics_cB(new int[]{4});
            statistics.UpdateStatistics_cB(new int[]{5});
            statistics.UpdateStatistics_cB(new int[]{6});
            statistics.UpdateStatistics_cB(new int[]{7});

            // Initial fill
            int[] min, max;
            statistics.GetMinMax_cB(out min, out max);
            Assert.AreEqual(min[0], 3);
            Assert.AreEqual(max[0], 7);

            // Fill and replace oldest
            statistics.UpdateStatistics_cB(new int[]{8});
            statistics.GetMinMax_cB(out min, out max);
            // The sixth update replaced the oldest value, 3, leaving 4 to 8.
            Assert.AreEqual(min[0], 4);
            Assert.AreEqual(max[0], 8);

            // Fill, replace again
            statistics.UpdateStatistics_cB(new int[]{18});
            statistics.UpdateStatistics_cB(new int[]{21});
            statistics.UpdateStatistics_cB(new int[]{5});
            statistics.UpdateStatistics_cB(new int[]{1});
            // Slots 1 to 4 now hold 18, 21, 5 and 1, and slot 0 holds 8, so the minimum is 1 and
            // the maximum is 21.
            statistics.GetMinMax_cB(out min, out max);
            Assert.AreEqual(min[0], 1);
            Assert.AreEqual(max[0], 21);
        }

        [Test]
        public void TestMinMaxRotation()
        {
            // Set up stats with capacity 5 and two elements per curve
            MinMaxStatistics statistics = new MinMaxStatistics(5, 2);

            // Initial fill
            statistics.UpdateStatistics_cB(new int[]{1, 1});
            statistics.UpdateStatistics_cB(new int[]{2, 2});
            statistics.UpdateStatistics_cB(new int[]{3, 3});
            statistics.UpdateStatistics_cB(new int[]{4, 4});
            statistics.UpdateStatistics_cB(new int[]{5, 5});

            // No assertions follow. The test passes as long as wrapping onto slot 0 with a
            // two-value curve throws nothing.
            statistics.UpdateStatistics_cB(new int[]{6, 8});
        }
    }
}
