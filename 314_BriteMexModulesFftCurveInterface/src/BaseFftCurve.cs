/*
 * Holds a fixed-size array of integer FFT levels together with a validity flag, calibration and
 * view offsets and a VU value. It exposes the levels through a bounds-checked integer indexer and
 * through the IFftCurve indexer. Writes through the integer indexer or InitializeCurve mark the
 * curve valid, and ClearCurve marks it invalid. Subclasses supply Frequency and Clone. The
 * IFftCurve view adds both offsets to each raw level on every read and leaves the stored array
 * untouched.
 */
namespace BriteMex.Modules.FftCurve.Interface
{
    using System;

    public abstract class BaseFftCurve : IFftCurve, ICloneable
    {
        /// <summary>
        /// Added, together with viewOffset, to each level read through the IFftCurve indexer; the
        /// integer indexer and FftPoints return levels without it.
        /// </summary>
        private int calibrationOffset;
        [CLSCompliant(false)]
        protected readonly int[] fftpoints;
        protected BaseFftCurve(int size)
        {
            this.fftpoints = new int[size];
        }

        protected BaseFftCurve(int[] fftPoints, bool valid, int vuValue)
        {
            // Keeps the caller's array itself, so later changes by the caller show in this curve,
            // and the curve length is that array's length.
            this.fftpoints = fftPoints;
            this.valid = valid;
            this.vuValue = vuValue;
        }

        public void ClearCurve()
        {
            // Marks the curve invalid before zeroing; the array length stays as it was.
            this.valid = false;
            for (int i = 0; i < this.fftpoints.Length; i++)
            {
                this.fftpoints[i] = 0;
            }
        }

        /// <summary>
        /// Same as ClearCurve() but fills every point with value, for example an undefined marker,
        /// and also marks the curve invalid.
        /// </summary>
        public void ClearCurve(int value)
        {
            this.valid = false;
            for (int i = 0; i < this.fftpoints.Length; i++)
            {
                this.fftpoints[i] = value;
            }
        }

        public abstract object Clone();
        public void InitializeCurve(BaseFftCurve initialCurve)
        {
            // The copy and the flag update run under a lock on this instance; only the two
            // InitializeCurve overloads take it.
            lock (this)
            {
                if (initialCurve != null)
                {
                    // Copies initialCurve.Length raw points, so the source must not be longer than
                    // this curve or the write throws IndexOutOfRangeException; a shorter source
                    // leaves the remaining points unchanged.
                    for (int i = 0; i < initialCurve.Length; i++)
                    {
                        this.fftpoints[i] = initialCurve[i];
                    }
                    this.valid = true;
                }
                else
                {
                    // A null source marks the curve invalid and leaves the points as they were.
                    this.valid = false;
                }
            }
        }

        public void InitializeCurve(IFftCurve initialCurve)
        {
            lock (this)
            {
                if (initialCurve != null)
                {
                    for (int i = 0; i < initialCurve.Length; i++)
                    {
                        // If the source is a BaseFftCurve, its IFftCurve indexer has already added
                        // its offsets, so a source with calibration offset 3 stores each point 3
                        // higher than its raw value.
                        this.fftpoints[i] = initialCurve[i].Level;
                    }
                    this.valid = true;
                }
                else
                {
                    this.valid = false;
                }
            }
        }

        FftPoint IFftCurve.this[int index]
        {
            get
            {
                FftPoint point;
                // Raw level plus both offsets, e.g. raw 100 with calibration -5 and view 10 gives
                // Level 105; this[index] throws for an out-of-range index before the sum.
                point.Level = this[index] + this.calibrationOffset + this.viewOffset;
                point.Frequency = this.Frequency(index);
                return point;
            }
        }

        public abstract int Frequency(int index);

        public int[] FftPoints
        {
            get
            {
                // Returns the internal array itself, so writes through it change the curve without
                // touching the valid flag.
                return this.fftpoints;
            }
        }

        public int this[int index]
        {
            get
            {
                if ((index >= 0) && (index < this.fftpoints.Length))
                {
                    return this.fftpoints[index];
                }
                throw new IndexOutOfRangeException();
            }
            set
            {
                if ((index >= 0) && (index < this.fftpoints.Length))
                {
                    // Any successful write marks the whole curve valid, even if other points were
                    // never set.
                    this.valid = true;
                    this.fftpoints[index] = value;
                }
                else
                {
                    throw new IndexOutOfRangeException();
                }
            }
        }

        public int Length
        {
            get
            {
                return this.fftpoints.Length;
            }
        }

        private bool valid;
        public bool Valid
        {
            get
            {
                return this.valid;
            }
            set
            {
                this.valid = value;
            }
        }
        
        public int CalibrationOffset
        {
            get
            {
                return this.calibrationOffset;
            }
            set
            {
                this.calibrationOffset = value;
            }
        }

        private int viewOffset;
        public int ViewOffset
        {
            get
            {
                return this.viewOffset;
            }
            set
            {
                this.viewOffset = value;
            }
        }

        private int vuValue;
        public int VuValue
        {
            get
            {
                return this.vuValue;
            }
            set
            {
                this.vuValue = value;
            }
        }

    }
}
